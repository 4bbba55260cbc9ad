/*
 * Limits how many rows each batch reads: Read moves the inherited buffer to its next row only
 * while fewer than BatchSize rows have been counted since the last Reset, so a new batch needs a
 * Reset first.
 */
namespace WelreRio.SqlServer.SSIS
{
    internal sealed class OracleBatchWriter : OracleDatabaseWriter, IBatchReader
    {
        int recordCount;

        #region Constructors

        public OracleBatchWriter()
        {
        }

        #endregion

        #region Overridden Methods

        public override bool Read()
        {
            bool result = false;

            // Stops once the cap is reached, or when the rowset has ended and no rows remain.
            if (recordCount < m_parameters.BatchSize && (!m_buffer.EndOfRowset || m_buffer.RowCount > 0))
            {
                result = m_buffer.NextRow();
                if (result)
                    recordCount++;
            }

            return result;
        }

        #endregion

        #region IBatchReader

        public void Reset()
        {
            recordCount = 0;
        }

        public int RowsWritten
        {
            get { return recordCount; }
        }

        #endregion
    }
}
