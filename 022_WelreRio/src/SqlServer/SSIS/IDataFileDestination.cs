using System.Collections.Generic;
using WelreRio.MongoDb;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Interface of a data file destination adapter
    /// </summary>
    internal interface IDataFileDestination : IDataFileHelper
    {
        /// <summary>
        /// Get the output-specific writer instance
        /// </summary>
        /// <param name="path">Output file path for the writer</param>
        /// <param name="columns">Output columns</param>
        /// <returns>Writer</returns>
        IDataFileWriter GetDataFileWriterInstance(string path, List<SchemaNode> columns);

        /// <summary>
        /// Gets the destination-specific input processor instance
        /// </summary>
        /// <param name="path">Path</param>
        /// <param name="inputColumns">Input columns</param>
        /// <param name="sortedColumns">Sorted columns</param>
        /// <returns>Destination Input Processor</returns>
        DataFileInputProcessor GetInputProcessor(
            CompositePath path,
            List<DestinationColumnInfo> inputColumns,
            List<SchemaNode> sortedColumns);
    }
}
