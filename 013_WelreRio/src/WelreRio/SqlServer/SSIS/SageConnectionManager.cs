/*
 * An SSIS connection manager that keeps all its settings in one WelreRio.Sage.Connection instance,
 * and every property reads or writes straight through to it. Package XML persists the connection
 * string as an attribute and saves the two passwords separately through Utils. AcquireConnection
 * returns either that shared instance or a fresh copy, depending on RetainSameConnection.
 * ReleaseConnection disposes only the copies. The password properties are write-only, so passwords
 * reach the object only through those setters or through LoadFromXML.
 */
using Microsoft.SqlServer.Dts.Runtime;
using System;
using System.ComponentModel;
using System.Xml;

namespace WelreRio.SqlServer.SSIS
{
    [DtsConnection(
        ConnectionType = "SAGE",
        LocalizationType = typeof(SageConnectionManager),
        ConnectionContact = "WELRERIO LLC",
        IconResource = "Connections.Sage.ico",
        UITypeName = "WelreRio.SqlServer.SSIS.SageConnectionManagerUI, WelreRio.SSISPlus.UI.2014, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea")]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class SageConnectionManager : ConnectionManagerBase, IDTSComponentPersist
    {
        /// <summary>
        /// This is the backing object for every property. It is also the exact instance
        /// AcquireConnection returns while RetainSameConnection is true, so all callers share it in
        /// that mode.
        /// </summary>
        private WelreRio.Sage.Connection connection = new Sage.Connection();

        public SageConnectionManager()
            : base()
        {

        }

        #region IDTSComponentPersist Members

        public void LoadFromXML(XmlElement rootElement, IDTSInfoEvents events)
        {
            // Rejects any XML whose root element name differs from the one SaveToXML writes.
            if (rootElement.Name != af.S.A.bme(-516198587))
                throw new Exception(Res.Connections.SageInvalidDataNode);

            ConnectionString = rootElement.GetAttribute(af.S.A.bme(-516198547), string.Empty);
            // Passwords are read through Utils.LoadPassword, using the same names SaveToXML passes
            // to Utils.SavePassword.
            connection.ServerPassword = Utils.LoadPassword(rootElement, af.S.A.bme(-516177631));
            connection.ProxyPassword = Utils.LoadPassword(rootElement, af.S.A.bme(-516174607));
        }

        public void SaveToXML(XmlDocument doc, IDTSInfoEvents events)
        {
            // Writes a single root element that holds the connection string as an attribute, then
            // adds both passwords through Utils.SavePassword.
            XmlElement rootElement = doc.CreateElement(string.Empty, af.S.A.bme(-516198587), string.Empty);
            doc.AppendChild(rootElement);
            var attr = doc.CreateAttribute(af.S.A.bme(-516198547));
            attr.Value = ConnectionString;
            rootElement.Attributes.Append(attr);

            Utils.SavePassword(rootElement, af.S.A.bme(-516177631), connection.ServerPassword);
            Utils.SavePassword(rootElement, af.S.A.bme(-516174607), connection.ProxyPassword);
        }

        #endregion

        #region ConnectionManagerBase Members

        public override object AcquireConnection(object txn)
        {
            // The license check runs on every acquire, before either the shared instance or a copy
            // is returned.
            License.Check(Res.Connections.SageDisplayName);

            WelreRio.Sage.Connection conn = connection;
            // When not retaining, the code builds a new object from the m_connectionString field
            // and both passwords. Callers therefore never receive the shared instance, and
            // ReleaseConnection may dispose what they return.
            if (!RetainSameConnection)
            {
                conn = new WelreRio.Sage.Connection();

                conn.ConnectionString = connection.m_connectionString;
                conn.ServerPassword = connection.ServerPassword;
                conn.ProxyPassword = connection.ProxyPassword;
            }

            return conn;
        }

        /// <summary>
        /// Disposes whatever is released, except the shared instance, which later acquires return
        /// again when RetainSameConnection is set.
        /// </summary>
        public override void ReleaseConnection(object connection)
        {
            if (!ReferenceEquals(connection, this.connection))
                (connection as IDisposable)?.Dispose();
        }

        #endregion

        [Browsable(false)]
        public static string ConnectionDescription { get { return Res.Connections.SageConnectionDescription; } }

        [Browsable(false)]
        public static string ConnectionDisplayName { get { return Res.Connections.SageDisplayName; } }


        public override string ConnectionString
        {
            get { return connection.ConnectionString; }
            set { connection.ConnectionString = value; }
        }

        public string ServerHost
        {
            get { return connection.ServerHost; }
            set { connection.ServerHost = value; }
        }

        public string ServerUser
        {
            get { return connection.ServerUser; }
            set { connection.ServerUser = value; }
        }

        /// <summary>
        /// There is no getter, so the password can be set but never read back through this
        /// property.
        /// </summary>
        [PasswordPropertyText(true)]
        public string ServerPassword
        {
            set { connection.ServerPassword = value; }
        }

        public int ServerTimeout
        {
            get { return connection.ServerTimeout; }
            set { connection.ServerTimeout = value; }
        }

        public string ApplicationName
        {
            get { return connection.ApplicationName; }
            set { connection.ApplicationName = value; }
        }

        public string ContractName
        {
            get { return connection.ContractName; }
            set { connection.ContractName = value; }
        }

        public string DataSet
        {
            get { return connection.DataSet; }
            set { connection.DataSet = value; }
        }

        /// <summary>
        /// AcquireConnection reads this flag to choose between the shared instance and a fresh
        /// copy.
        /// </summary>
        public bool RetainSameConnection
        {
            get { return connection.RetainSameConnection; }
            set { connection.RetainSameConnection = value; }
        }

        public string VirtualDirectory
        {
            get { return connection.VirtualDirectory; }
            set { connection.VirtualDirectory = value; }
        }

        public string ProxyHost
        {
            get { return connection.ProxyHost; }
            set { connection.ProxyHost = value; }
        }

        public int ProxyPort
        {
            get { return connection.ProxyPort; }
            set { connection.ProxyPort = value; }
        }

        public string ProxyUser
        {
            get { return connection.ProxyUser; }
            set { connection.ProxyUser = value; }
        }

        [PasswordPropertyText(true)]
        public string ProxyPassword
        {
            set { connection.ProxyPassword = value; }
        }
    }
}
