/*
 * Bulk-copy writer for OracleDestination: Init copies the component's connection, table,
 * partition, batch size, timeout and locale into the base writer, then builds the column mappings
 * through _Init, using whatever connection AcquireConnections stored.
 */
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using DTSBackCompatibility;
using System.Globalization;

namespace WelreRio.SqlServer.SSIS
{
	sealed class OracleDestinationWriter : OracleDataWriter
	{
		public OracleDestinationWriter() : base()
		{
		}

		public void Init(OracleDestination oracleDestination)
		{
			m_destinationComponent = oracleDestination;
			m_formatProvider = CultureInfo.GetCultureInfo(oracleDestination.ComponentMetaData.LocaleID);
			// fill in the struct
			m_parameters.Connection = oracleDestination.Connection;
			m_parameters.DestinationTableName = oracleDestination.Table;
			m_parameters.DestinationPartitionName = oracleDestination.Partition;
			m_parameters.BatchSize = oracleDestination.BatchSize;
			m_parameters.BulkCopyTimeout = oracleDestination.Timeout;
			// call the parent's init
			_Init();
		}
	}
}
