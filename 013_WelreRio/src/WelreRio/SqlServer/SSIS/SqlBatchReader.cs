/*
 * Streams rows from SSIS pipeline buffers into a SQL Server table through SqlBulkCopy, one batch
 * at a time. SqlBatchReader is the data reader that the bulk copy pulls from: Process binds a
 * buffer and calls WriteToServer, and Read hands out rows until the batch count is reached. Reset
 * must be called before the next batch. SqlServerBulkCopyAdapter wraps SqlBulkCopy behind
 * delegates and accepts only a SqlConnection.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using Microsoft.SqlServer.Dts.Pipeline;
using System.Data.Common;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;

namespace WelreRio.SqlServer.SSIS
{
    internal sealed class SqlBatchReader : ComponentDataReader, IBatchReader
    {
        private readonly SqlServerBulkCopyAdapter bulkCopy;

        public SqlBatchReader(DatabaseDestination destination, string[] columnNames, string destinationTableName, bool keepIdentity)
        {
            bulkCopy = SqlServerCommands.CreateBulkCopy(destination.Connection, keepIdentity, false, false);
            bulkCopy.DestinationTableName = destinationTableName;
            bulkCopy.BatchSize = destination.BatchSize;

            // Source ordinal i is mapped to the destination column named columnNames[i].
            for (int i = 0; i < columnNames.Length; ++i)
            {
                bulkCopy.AddColumnMapping(i, columnNames[i]);
            }
        }

        public override bool Read()
        {
            bool read = false;

            // Stops returning rows once this batch has written m_batchSize rows, which ends the
            // current WriteToServer call.
            if (m_rowsWritten < m_batchSize)
            {
                // Rows are read while the rowset is still open, or at its end while the buffer
                // still holds rows.
                if (!m_buffer.EndOfRowset || m_buffer.RowCount > 0)
                {
                    read = m_buffer.NextRow();

                    if (read)
                        m_rowsWritten++;
                }
            }

            return read;
        }

        public void Process(PipelineBuffer buffer)
        {
            InitBuffer(buffer);
            bulkCopy.WriteToServer(this);
        }

        /// <summary>
        /// Clears the row count so the next Process call can write a fresh batch.
        /// </summary>
        public void Reset()
        {
            m_rowsWritten = 0;
        }

        protected override void _Dispose()
        {
            bulkCopy?.Dispose();
        }
    }

    #region SqlServerBulkCopyAdapter

    sealed class SqlServerBulkCopyAdapter : IDisposable
    {
        private readonly IDisposable bulkCopy;
        private readonly Action<string> setDestinationTableName;
        private readonly Action<int> setBatchSize;
        private readonly Action<int, string> addColumnMapping;
        private readonly Action<IDataReader> writeToServer;

        public SqlServerBulkCopyAdapter(DbConnection connection, bool keepIdentity, bool keepNulls, bool fireTriggers)
        {
            // Only SqlConnection is supported; any other connection type throws
            // NotSupportedException.
            if (connection is SqlConnection conn)
            {
                var options = SqlBulkCopyOptions.Default;
                if (keepIdentity) options |= SqlBulkCopyOptions.KeepIdentity;
                if (keepNulls) options |= SqlBulkCopyOptions.KeepNulls;
                if (fireTriggers) options |= SqlBulkCopyOptions.FireTriggers;

                // No external transaction is passed. The delegates capture this instance, so the
                // setters and WriteToServer forward to it.
                var bc = new SqlBulkCopy(conn, options, null);
                bulkCopy = bc;
                setDestinationTableName = v => bc.DestinationTableName = v;
                setBatchSize = v => bc.BatchSize = v;
                addColumnMapping = (s, d) => bc.ColumnMappings.Add(s, d);
                writeToServer = bc.WriteToServer;
                return;
            }

            throw new NotSupportedException(Res.DatabaseDestination.UnsupportedDatabase);
        }

        public string DestinationTableName { set => setDestinationTableName(value); }
        public int BatchSize { set => setBatchSize(value); }

        public void AddColumnMapping(int source, string destination) => addColumnMapping(source, destination);
        public void WriteToServer(IDataReader reader) => writeToServer(reader);

        public void Dispose()
        {
            bulkCopy.Dispose();
        }
    }
    #endregion
}
