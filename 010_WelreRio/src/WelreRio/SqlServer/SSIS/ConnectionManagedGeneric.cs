/*
 * Provides the generic ADO.NET form of a managed connection. On first use it finds the
 * DbProviderFactory whose connections have the same runtime type as the wrapped raw connection.
 * Data adapters and parameters are then created from that factory. XML execution and XML results
 * are switched off, and UseParameterSize answers true.
 */
using System;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using System.Data;
using System.Data.Common;
using System.ComponentModel;
using Microsoft.SqlServer.Dts.Tasks.ExecuteSQLTask.Connections;

namespace WelreRio.SqlServer.SSIS
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class ConnectionManagedGeneric : ConnectionManaged
    {
        DbProviderFactory m_providerFactory;

        #region Protected Methods
        /// <summary>
        /// Creates a new data adapter for the driver.
        /// </summary>
        /// <param name="command">A Command instance to use as the adapter's SelectComand.</param>
        /// <returns>A Data Adapter created by the provider factory.</returns>
        protected override System.Data.IDbDataAdapter CreateDataAdapter(System.Data.IDbCommand command)
        {
            DbDataAdapter adapter = null;

            // A DbDataAdapter can only take a DbCommand, so any other IDbCommand is rejected with
            // the resource message.
            DbCommand sqlclientCommand = command as DbCommand;
            if (sqlclientCommand == null)
            {
                throw new Exception(Res.Connections.UnableToCastToDbCommand);
            }
            adapter = ProviderFactory.CreateDataAdapter();
            adapter.SelectCommand = sqlclientCommand;
            return adapter;
        }

        /// <summary>
        /// Creates a new data parameter.
        /// </summary>
        /// <returns>Parameter for this command.</returns>
        protected override DbParameter CreateDataParameter()
        {
            DbParameter param = null;

            try
            {
                // A provider failure is rethrown as a plain Exception that carries only the
                // original message, so the inner exception and its type are not kept.
                param = ProviderFactory.CreateParameter();
            }
            catch (Exception ex)
            {
                throw new Exception(String.Format(Res.Connections.ParameterCreationException_1P, ex.Message));
            }

            return param;
        }

        protected override bool ExecuteXML()
        {
            return false;
        }

        /// <summary>
        /// Scans every registered provider, creates a throwaway connection from each and compares
        /// its exact runtime type with that of m_rawConnection; the first equal type wins. A
        /// provider whose factory or connection cannot be created is reported through
        /// PostDiagnosticMessage and skipped. If none matches, the exception names the raw
        /// connection type.
        /// </summary>
        private DbProviderFactory GetDbFactory()
        {
            Type t1 = m_rawConnection.GetType();

            DataTable dtable = DbProviderFactories.GetFactoryClasses();
            DataColumn dcol = dtable.Columns["InvariantName"];

            string name = null;
            foreach (DataRow r in dtable.Rows)
            {
                try
                {
                    name = (string)r[dcol];
                    DbProviderFactory factoryHolder = DbProviderFactories.GetFactory(r);

                    DbConnection conn = factoryHolder.CreateConnection();
                    // Type equality requires the exact class, so a subclass of a provider's
                    // connection type does not match.
                    if (conn.GetType().Equals(t1))
                    {
                        conn.Dispose();
                        dtable.Clear();
                        return factoryHolder;
                    }
                    conn.Dispose();
                }
                catch (Exception ex1)
                {
                    // interface, abstract type exceptions..
                    PostDiagnosticMessage(string.Format(Res.Connections.ProviderFactoryException_2P, name, ex1.Message));
                }
            }

            dtable.Clear();
            throw new Exception(String.Format(Res.Connections.UnableToFindFactory_1P, t1.ToString()));
        }

        protected override bool UseParameterSize()
        {
            return true;
        }
        #endregion

        #region Public Properties

        public override object ExecutionValue
        {
            get { return null; }
        }

        /// <summary>
        /// Does this ControlFlow Connection Manager support GetXMLSchema?
        /// </summary>
        public override bool IsXMLSupported
        {
            get { return false; }
        }

        private DbProviderFactory ProviderFactory
        {
            get
            {
                // The factory is resolved lazily and cached, so the provider scan runs once per
                // instance. If the scan throws, the field stays null and the next access scans
                // again.
                if (m_providerFactory == null)
                {
                    m_providerFactory = GetDbFactory();
                }
                return m_providerFactory;
            }
        }

        public override object XmlResult
        {
            get
            {
                return null;
            }
        }
        #endregion
    }
}
