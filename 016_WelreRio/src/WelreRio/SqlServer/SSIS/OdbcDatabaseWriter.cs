/*
 * Adapts a DatabaseDestination to OdbcDataWriter: Init stores the component and takes the format
 * culture from its locale ID. It copies the connection, batch size and timeouts into the writer
 * parameters with bulk operations off, then runs the shared _Init.
 */
using System.Data.Odbc;
using System.Globalization;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;

namespace WelreRio.SqlServer.SSIS
{
	sealed class OdbcDatabaseWriter : OdbcDataWriter
	{
		public OdbcDatabaseWriter() : base() { }

		public void Init(DatabaseDestination destination, string tableName, bool identityInsert, bool replaceStartingAt)
		{
			this.m_destinationComponent = destination;
			this.m_formatProvider = CultureInfo.GetCultureInfo(destination.ComponentMetaData.LocaleID);

			m_parameters.Connection = (OdbcConnection)destination.Connection;
			m_parameters.DestinationTableName = tableName;
			m_parameters.BatchSize = destination.BatchSize;
			m_parameters.BulkCopyTimeout = destination.Timeout;
			// Bulk copy and row commands share the destination's single Timeout.
			m_parameters.UseBulkOperations = false;
			m_parameters.CommandTimeout = destination.Timeout;
			m_parameters.IdentityInsert = identityInsert;
			m_parameters.ReplaceStartingAt = replaceStartingAt;

			base._Init();
		}
	}
}
