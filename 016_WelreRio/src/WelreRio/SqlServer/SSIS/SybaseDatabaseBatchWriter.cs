/*
 * Writes at most BatchSize rows per WriteToServer pass. Read counts each row it advances and
 * returns false once the count reaches the bulk copy's BatchSize, so the rest of the buffer waits
 * for a later pass. Reset zeroes the count before the next pass, and RowsWritten reports how many
 * rows the last pass read. Init copies settings from the destination and calls _Init.
 */
using Microsoft.SqlServer.Dts.Pipeline;

namespace WelreRio.SqlServer.SSIS
{
    sealed class SybaseDatabaseBatchWriter : SybaseDataWriter, IBatchReader
    {
        private int m_rowsRead;
        
        public SybaseDatabaseBatchWriter()
        {
        }

        internal void Init(DatabaseDestination dest, string destinationTableName)
        {
            m_componentMetadata = dest.ComponentMetaData;
            m_parameters.Connection = dest.Connection;
            m_parameters.DestinationTableName = destinationTableName;
            m_parameters.BatchSize = dest.BatchSize;
            m_parameters.BulkCopyTimeout = dest.Timeout;
            m_parameters.BufferManager = dest.BufferManager;
            m_parameters.ReplaceStartingAt = true;

            _Init();
        }

        public override bool Read()
        {
            bool hasRow = false;
            // For example, with BatchSize 1000, the 1001st call returns false even if the buffer
            // still holds rows, until Reset is called.
            if (this.m_rowsRead < base.m_bulkCopy.BatchSize)
            {
                if (!m_buffer.EndOfRowset || m_buffer.RowCount > 0)
                {
                    hasRow = m_buffer.NextRow();
                    if (hasRow)
                        this.m_rowsRead++;
                }
            }
            return hasRow;
        }

        /// <summary>
        /// Must be called between passes; otherwise Read keeps returning false once the limit is
        /// reached.
        /// </summary>
        public void Reset()
        {
            this.m_rowsRead = 0;
        }

        public int RowsWritten
        {
            get
            {
                return this.m_rowsRead;
            }
        }
    }
}
