namespace WelreRio.SqlServer.SSIS;

/// <summary>
/// This is the interface for the writer of each Data File Destination
/// </summary>
public interface IDataFileWriter: IDisposable
{
    /// <summary>
    /// Write one row group according to the format into the document to output
    /// </summary>
    /// <param name="dataRowGroup">The row group to write</param>
    void WriteData(DataFileRowGroup dataRowGroup);
}
