/*
 * Bulk-copy writer for a DatabaseDestination component: Init takes the component's connection,
 * batch size, timeout and locale, uses the caller's table name with no partition, and then builds
 * the column mappings through _Init.
 */
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using DTSBackCompatibility;
using System.Globalization;

namespace WelreRio.SqlServer.SSIS
{
	class OracleDatabaseWriter : OracleDataWriter
	{

		public OracleDatabaseWriter()
		{
		}

		public void Init(DatabaseDestination databaseDestination, string destinationTable)
		{
			m_destinationComponent = databaseDestination;
			m_formatProvider = CultureInfo.GetCultureInfo(databaseDestination.ComponentMetaData.LocaleID);
			// fill in the struct
			m_parameters.Connection = databaseDestination.Connection;
			m_parameters.DestinationTableName = destinationTable;
			m_parameters.DestinationPartitionName = string.Empty;
			m_parameters.BatchSize = databaseDestination.BatchSize;
			m_parameters.BulkCopyTimeout = databaseDestination.Timeout;
			// call the parent's init
			_Init();
		}
	}
}
