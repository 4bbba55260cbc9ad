using System;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Writes grouped rows to a data file; dispose it to close the file.
    /// </summary>
    public interface IDataFileWriter : IDisposable
    {
        /// <summary>
        /// Write a data row
        /// </summary>
        /// <param name="dataRowGroup">data row to write</param>
        /// <exception cref="OutputWriteException">when output cell value has process exception</exception>
        void WriteData(DataFileRowGroup dataRowGroup);
    }
}
