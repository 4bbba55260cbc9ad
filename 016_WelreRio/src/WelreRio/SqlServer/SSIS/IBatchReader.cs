/*
 * Consumes SSIS pipeline buffers through Process, exposes a RowsWritten count and can be Reset.
 */
namespace WelreRio.SqlServer.SSIS
{
    public interface IBatchReader
    {
        int RowsWritten { get; }
        void Process(Microsoft.SqlServer.Dts.Pipeline.PipelineBuffer buffer);
        void Reset();
    }
}
