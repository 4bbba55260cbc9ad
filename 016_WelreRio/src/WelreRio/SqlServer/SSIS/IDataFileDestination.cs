/*
 * Extends IDataFileHelper for writing: builds a writer from a file name and schema nodes, and an
 * input processor from prepared destination columns.
 */
namespace WelreRio.SqlServer.SSIS
{
    using System.Collections.Generic;

    interface IDataFileDestination : IDataFileHelper
    {
        IDataFileWriter GetDataFileWriterInstance(string fileName, List<SchemaNode> schemaNodes);

        DataFileInputProcessor GetInputProcessor(CompositePath root, List<MongoDb.DestinationColumnInfo> preparedColumns, List<SchemaNode> nodes);
    }
}
