/*
 * Represents the row range StartRow to EndRow of one shared QueueBuffer. All slices of a buffer
 * share one ProcessedRows counter, which also serves as their lock object. For example, slices
 * 0–50 and 50–100 of a 100-row buffer add 50 each, and the buffer is disposed once the total
 * reaches 100.
 */
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;

namespace WelreRio.SqlServer.SSIS
{
    internal sealed class PartialQueueBuffer
    {
        internal sealed class ProcessedRows
        {
            public int ProcessedRowsCnt { get; set; }
        }

        private readonly QueueBuffer m_queueBuffer;
        private readonly int m_startRow;
        private readonly int m_endRow;
        private readonly ProcessedRows m_processedRows;

        public PartialQueueBuffer(QueueBuffer queueBuffer, int startRow, int endRow, ProcessedRows processedRows)
        {
            m_queueBuffer = queueBuffer;
            m_startRow = startRow;
            m_endRow = endRow;
            m_processedRows = processedRows;
        }

        public void RowsProcessed()
        {
            // Adds EndRow minus StartRow, so EndRow is exclusive. The counter is shared by all
            // slices, so callers should hold LockObject while updating it.
            m_processedRows.ProcessedRowsCnt += m_endRow - m_startRow;
        }

        public void DisposeWhenProcessed()
        {
            // The buffer is disposed only when the processed count equals its row count exactly.
            if (m_processedRows.ProcessedRowsCnt == m_queueBuffer.Buffer.RowCount)
            {
                m_queueBuffer.Dispose();
            }
        }

        public PipelineBuffer Buffer => m_queueBuffer.Buffer;
        public int StartRow => m_startRow;
        public int EndRow => m_endRow;

        public object LockObject => m_processedRows;
    }
}
