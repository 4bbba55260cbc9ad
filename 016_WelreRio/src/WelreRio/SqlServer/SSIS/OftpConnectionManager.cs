/*
 * Exposes OftpConnection to SSIS as an "OFTP" connection manager. Every setting property forwards
 * to one internal OftpConnection, and the password properties are write-only. Persistence stores
 * the password-free connection string as an XML attribute, with each password saved separately
 * through Utils. At runtime AcquireConnection hands out either that internal instance or an
 * unconnected copy, depending on RetainSameConnection, and ReleaseConnection closes what was
 * handed out.
 */
using Microsoft.SqlServer.Dts.Runtime;
using OftpConnector;
using System.ComponentModel;
using System.Net;
using System.Xml;

namespace WelreRio.SqlServer.SSIS
{
    [DtsConnectionAttribute(
        ConnectionType = "OFTP",
        Description = "Connection manager for OFTP connections",
        LocalizationType = typeof(OftpConnectionManager),
        ConnectionContact = "WELRERIO LLC",
        IconResource = "Connections.Odette.ico",
        UITypeName = "WelreRio.SqlServer.SSIS.OftpConnectionManagerUI, WelreRio.SSISPlus.UI.2016, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea")]
    public class OftpConnectionManager : ConnectionManagerBase, IDTSComponentPersist
    {
        /// <summary>
        /// Holds the design-time settings and, when RetainSameConnection is set, is itself the
        /// runtime connection given to every caller.
        /// </summary>
        private OftpConnection connectionManager = new OftpConnection();

        public OftpConnectionManager() { }

        #region IConnectionManager members
        [Browsable(false)]
        public string ConnectionDescription => Res.Connections.OftpConnectionDescription;
        [Browsable(false)]
        public static string ConnectionDisplayName => Res.Connections.OftpDisplayName;
        #endregion

        #region OSSF Connection Manager extented members
        public override string ConnectionString
        {
            // The getter yields a string without passwords, so anything saved or copied through it
            // needs the passwords applied separately.
            get => connectionManager.ConnectionString;
            set => connectionManager.ConnectionString = value;
        }

        public IPAddress ServerHost
        {
            get => connectionManager.ServerHost;
            set => connectionManager.ServerHost = value;
        }

        public int ServerPort
        {
            get => connectionManager.ServerPort;
            set => connectionManager.ServerPort = value;
        }

        public int ServerTimeout
        {
            get => connectionManager.ServerTimeout;
            set => connectionManager.ServerTimeout = value;
        }

        public bool RetainSameConnection
        {
            get => connectionManager.RetainSameConnection;
            set => connectionManager.RetainSameConnection = value;
        }

        public string TLSCertPath
        {
            get => connectionManager.TLSCertPath;
            set => connectionManager.TLSCertPath = value;
        }

        [PasswordPropertyText(true)]
        public string TLSCertPassword { set => connectionManager.TLSCertPass = value; }

        public IPAddress ProxyHost
        {
            get => connectionManager.ProxyHost;
            set => connectionManager.ProxyHost = value;
        }

        public int ProxyPort
        {
            get => connectionManager.ProxyPort;
            set => connectionManager.ProxyPort = value;
        }

        public string SSIDCode
        {
            get => connectionManager.SSIDCode;
            set => connectionManager.SSIDCode = value;
        }

        [PasswordPropertyText(true)]
        public string SSIDPassword { set => connectionManager.SSIDPassword = value; }

        public string LocalCertPath
        {
            get => connectionManager.LocalCertPath;
            set => connectionManager.LocalCertPath = value;
        }

        [PasswordPropertyText(true)]
        public string LocalCertPass { set => connectionManager.LocalCertPass = value; }

        public string RemoteCertPath
        {
            get => connectionManager.RemoteCertPath;
            set => connectionManager.RemoteCertPath = value;
        }

        [PasswordPropertyText(true)]
        public string RemoteCertPass { set => connectionManager.RemoteCertPass = value; }

        public void SaveToXML(XmlDocument doc, IDTSInfoEvents events)
        {
            // The element name must match the check in LoadFromXML.
            var rootNode = doc.CreateElement(string.Empty, "OSSFConnectionManager", string.Empty);
            doc.AppendChild(rootNode);

           
            // Stores the getter's output, which carries no passwords; those follow as separate
            // entries.
            rootNode.SetAttribute("m_connectionString", null, ConnectionString);
            Utils.SavePassword(rootNode, "TLSCertPass", connectionManager.TLSCertPass);
            Utils.SavePassword(rootNode, "SSIDPassword", connectionManager.SSIDPassword);
            Utils.SavePassword(rootNode, "LocalCertPass", connectionManager.LocalCertPass);
            Utils.SavePassword(rootNode, "RemoteCertPass", connectionManager.RemoteCertPass);
        }

        public void LoadFromXML(XmlElement rootElement, IDTSInfoEvents events)
        {
            if (rootElement.Name != "OSSFConnectionManager")
            {
                throw new System.Exception(Res.Connections.OftpInvalidDataNode);
            }
            // Applied before the passwords because the ConnectionString setter also reassigns the
            // password properties while parsing; setting them afterwards makes the loaded values
            // win.
            ConnectionString = rootElement.GetAttribute("m_connectionString", string.Empty);
            connectionManager.TLSCertPass = Utils.LoadPassword(rootElement, "TLSCertPass");
            connectionManager.SSIDPassword = Utils.LoadPassword(rootElement, "SSIDPassword");
            connectionManager.LocalCertPass = Utils.LoadPassword(rootElement, "LocalCertPass");
            connectionManager.RemoteCertPass = Utils.LoadPassword(rootElement, "RemoteCertPass");
        }

        #endregion

        #region ConnectionManagerBase Override Methods
        public override object AcquireConnection(object txn)
        {
            License.Check(Res.Connections.OftpDisplayName, null);

            // If the package retains the connections, return the init one.
            // Otherwise return a new connection with the init properties values.
            var conn = connectionManager;
            // The copy gets the password-free string and then the four passwords, which come after
            // because the ConnectionString setter reassigns them too. The copy is not connected,
            // so the caller still calls Connect or ReceiveSingleFile on it.
            if (!RetainSameConnection)
            {
                conn = new OftpConnection();
                conn.ConnectionString = connectionManager.ConnectionString;
                conn.TLSCertPass = connectionManager.TLSCertPass;
                conn.SSIDPassword = connectionManager.SSIDPassword;
                conn.LocalCertPass = connectionManager.LocalCertPass;
                conn.RemoteCertPass = connectionManager.RemoteCertPass;
            }

            return conn;
        }

        public override void ReleaseConnection(object connection)
        {
            // A null argument means releasing the internal instance: RetainSameConnection is
            // cleared so Close really disconnects, and the finally block restores it even if Close
            // throws.
            if (connection == null)
            {
                if (connectionManager.IsConnected)
                {
                    var retainSameConnection = connectionManager.RetainSameConnection;
                    connectionManager.RetainSameConnection = false;

                    try
                    {
                        connectionManager.Close();
                    }
                    finally
                    {
                        connectionManager.RetainSameConnection = retainSameConnection;
                    }
                }
                return;
            }
            // Any other object must be an OftpConnection or the cast throws InvalidCastException;
            // its Close still honours its own RetainSameConnection.
            OftpConnection ossfConn = (OftpConnection)connection;
            ossfConn.Close();
        }
        #endregion
    }
}
