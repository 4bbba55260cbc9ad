namespace WelreRio.SqlServer.SSIS;

using Microsoft.SqlServer.Dts.Pipeline;

/// <summary> 
///  The interface to return in the GetFileDirectBufferWriter method of the Data File Source interface, 
///  when that source file is capable of directly writing a buffer
///  </summary> 
public interface IDataFileDirectBufferWriter: IDisposable
{
    /// <summary> 
    ///  This method writes a row or a row group from a PipelineBuffer 
    ///  </summary> 
    /// <param name="buffer"> The buffer to write. Either a row or a row group will be written </param> 
    /// <returns> The count of rows written. Should be 1 in case of a row, or the row count in the group, in case of a row group </returns> 
    int WriteBuffer(PipelineBuffer buffer);
}
