/*
 * Extends IDataFileHelper for writing: it creates a writer for a path and schema nodes, and builds
 * an input processor from path, column info and schema nodes.
 */
using System.Collections.Generic;

namespace WelreRio.SqlServer.SSIS
{
	interface IDataFileDestination : IDataFileHelper
	{
		IDataFileWriter GetDataFileWriterInstance(string path, List<SchemaNode> schemaNodes);

		DataFileInputProcessor GetInputProcessor(CompositePath compositePath, List<WelreRio.MongoDb.DestinationColumnInfo> columnsInfo, List<SchemaNode> schemaNodes);
	}
}
