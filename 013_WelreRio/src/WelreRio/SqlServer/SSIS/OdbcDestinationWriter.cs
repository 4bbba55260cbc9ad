/*
 * Configures the inherited OdbcDataWriter from an OdbcDestination. It copies the component's
 * culture, connection, table, batch size, timeout and batch mode into m_parameters, then calls
 * _Init to finish setup.
 */
namespace WelreRio.SqlServer.SSIS
{
    using System.Globalization;

    sealed class OdbcDestinationWriter : OdbcDataWriter
    {
        public OdbcDestinationWriter()
        {
        }

        public void Init( OdbcDestination component )
        {
            m_destinationComponent = component;
            m_formatProvider = CultureInfo.GetCultureInfo( component.ComponentMetaData.LocaleID );

            m_parameters.Connection = component.Connection;
             
            m_parameters.DestinationTableName = component.Table;
            m_parameters.BatchSize = component.BatchSize;
            m_parameters.BulkCopyTimeout = component.Timeout;
             
            // The ArrayParameter mode turns bulk operations off.
            m_parameters.UseBulkOperations = ( component.BatchMode == OdbcDestination.BatchModes.BulkOperations );

            m_parameters.CommandTimeout = component.Timeout;

            _Init();
        }
    }
}
