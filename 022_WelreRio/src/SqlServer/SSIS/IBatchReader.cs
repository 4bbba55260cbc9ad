namespace WelreRio.SqlServer.SSIS
{
    using Microsoft.SqlServer.Dts.Pipeline;

    /// <summary>
    /// Reader that fills pipeline buffers in batches.
    /// </summary>
    public interface IBatchReader
    {
        /// <summary>
        /// Gets the number of rows written.
        /// </summary>
        int RowsWritten { get; }

        /// <summary>
        /// Processes the pipeline buffer.
        /// </summary>
        /// <param name="buffer">Pipeline buffer.</param>
        void Process(PipelineBuffer buffer);

        /// <summary>
        /// Resets the reader.
        /// </summary>
        void Reset();
    }
}
