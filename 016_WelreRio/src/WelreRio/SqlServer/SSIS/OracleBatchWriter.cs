/*
 * Counts rows taken from the inherited buffer and stops handing out rows once a batch is full,
 * until Reset starts the next batch.
 */
namespace WelreRio.SqlServer.SSIS
{
	internal sealed class
	OracleBatchWriter : OracleDatabaseWriter, IBatchReader
	{
		private int m_nCount;

		public OracleBatchWriter()
		{
		}

		public override bool Read()
		{
			bool bRead = false;

			// Returns false at BatchSize rows.
			if (m_nCount < m_parameters.BatchSize)
			{
				if (!m_buffer.EndOfRowset || m_buffer.RowCount > 0)
				{
					bRead = m_buffer.NextRow();

					if (bRead)
						m_nCount++;
				}
			}

			return bRead;
		}

		public void Reset()
		{
			m_nCount = 0;
		}

		public int RowsWritten
		{
			get	{ return m_nCount;	}
		}
	}
}
