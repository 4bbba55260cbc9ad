namespace WelreRio.SqlServer.SSIS
{
    using System.Collections.Generic;

    /// <summary>
    /// Added to the AmazonS3Source readers
    /// </summary>
    internal interface IDataFileColumnProjectionReader
    {
        /// <summary>
        /// Sets the mapped columns
        /// </summary>
        /// <param name="columnNames">Mapped columns</param>
        void SetMappedColumns(IEnumerable<string> columnNames);
    }
}
