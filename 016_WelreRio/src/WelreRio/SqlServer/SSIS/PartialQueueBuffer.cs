/*
 * Tracks one slice of a queued pipeline buffer, the rows from StartRow to EndRow, so that slices
 * of the same buffer can be processed separately. Slices built with the same ProcessedRows share
 * one count, and the buffer is disposed once that count reaches its row count.
 */
using Microsoft.SqlServer.Dts.Pipeline;

namespace WelreRio.SqlServer.SSIS
{
    internal sealed class PartialQueueBuffer
    {
        private QueueBuffer _buffer;

        private int _start;

        private int _end;

        private ProcessedRows _processedRows;

        public PartialQueueBuffer(
            QueueBuffer buffer,
            int start,
            int end,
            ProcessedRows processedRows)
        {
            _buffer = buffer;
            _start = start;
            _end = end;
            _processedRows = processedRows;
        }

        /// <summary>
        /// Adds the size of the slice; for example, start 100 and end 250 add 150. LockObject
        /// returns this shared counter, so it can guard this update.
        /// </summary>
        public void RowsProcessed()
        {
            _processedRows.ProcessedRowsCnt += _end - _start;
        }

        /// <summary>
        /// The buffer is disposed only when the count equals the buffer's row count exactly.
        /// </summary>
        public void DisposeWhenProcessed()
        {
            // If all rows are processed the dispose currently held buffer;
            if (_processedRows.ProcessedRowsCnt == _buffer.Buffer.RowCount)
            {
                _buffer.Dispose();
            }
        }

        public PipelineBuffer Buffer
        {
            get
            {
                return _buffer.Buffer;
            }
        }

        public int StartRow
        {
            get
            {
                return _start;
            }
        }

        public int EndRow
        {
            get
            {
                return _end;
            }
        }

        public object LockObject
        {
            get
            {
                return _processedRows;
            }
        }

        internal sealed class ProcessedRows
        {
            public int ProcessedRowsCnt
            {
                get;
                set;
            }
        }
    }
}
