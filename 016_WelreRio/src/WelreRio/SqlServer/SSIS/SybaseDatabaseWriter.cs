/*
 * Copies connection, table name, batch size, timeout and buffer manager from the destination,
 * turns on destination name rewriting, then calls _Init. It keeps the base Read, so each
 * WriteToServer call drains the whole buffer.
 */
using Microsoft.SqlServer.Dts.Pipeline;

namespace WelreRio.SqlServer.SSIS
{
    sealed class SybaseDatabaseWriter : SybaseDataWriter
    {
        public SybaseDatabaseWriter()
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
    }
}
