/*
 * Exposes SSH connection settings to SSIS as a connection manager by forwarding each settings
 * property to one private SshClientConnection2 held in m_connection. SaveToXML and LoadFromXML
 * persist the connection string as an attribute and store the three secrets (server password, key
 * passphrase, proxy password) separately through Utils helpers. AcquireConnection returns either
 * that shared object or, when RetainSameConnection is false, a new one filled from it.
 * ReleaseConnection disposes whatever it is handed. The password properties are set-only, so this
 * class only reads the secrets back during persistence and acquisition.
 */
using System;
using System.Xml;
using System.Runtime.Remoting.Messaging;
using System.ComponentModel;
using Microsoft.SqlServer.Dts.Runtime;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// ConnectionType "SSH" is the same value SaveToXML writes as CreationName, and the designer UI
    /// type is named here by its assembly-qualified name.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    [DtsConnection(
        ConnectionType = "SSH",
        LocalizationType = typeof(SshConnectionManager),
        ConnectionContact = "WELRERIO LLC",
        IconResource = "Connections.Ssh.ico",
        UITypeName = "WelreRio.SqlServer.SSIS.SshConnectionManagerUI, WelreRio.SSISPlus.UI.2014, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea")]
    public class SshConnectionManager
        : ConnectionManagerBase, IDTSComponentPersist
    {
        /// <summary>
        /// The one settings holder behind the properties of this class. When RetainSameConnection
        /// is true, AcquireConnection returns this same instance, so later property changes reach
        /// that shared connection.
        /// </summary>
        private SshClientConnection2 m_connection = new SshClientConnection2();

        public enum ServerTypes
        {
            Unknown,
            Windows,
            Unix,
        }

        /// <summary>
        /// Proxy modes exposed through ProxyType. None has value 0, and the proxy host, port, user
        /// and password properties are forwarded alongside it.
        /// </summary>
        public enum ProxyTypes
        {
            None,
            Tunnel,
            SOCKS4,
            SOCKS5,
        }

        public SshConnectionManager()
        {
        }

        #region ConnectionManagerBase Overrides

        /// <summary>
        /// Rebuilds the settings written by SaveToXML. The root element must have exactly the name
        /// that method writes, or an exception with a resource message is thrown before anything is
        /// assigned. The connection string is assigned first and the three secrets afterwards, each
        /// read under the attribute name SaveToXML uses. The events argument is not used.
        /// </summary>
        public void LoadFromXML(XmlElement rootElement, IDTSInfoEvents events)
        {
            if (rootElement.Name != "SshConnectionManager")
                throw new Exception(Res.Connections.SshInvalidDataNode);

            ConnectionString = rootElement.GetAttribute("ConnectionString", string.Empty);

            m_connection.ServerPassword = Utils.LoadPassword(rootElement, "Password");
            m_connection.ServerPassphrase = Utils.LoadPassword(rootElement, "PassPhrase");
            m_connection.ProxyPassword = Utils.LoadPassword(rootElement, "ProxyPassword");
        }

        /// <summary>
        /// Appends a new element directly to the given document, so the document must not already
        /// have a root, since XmlDocument allows only one. The secrets are written as separate
        /// attributes through Utils.SavePassword rather than inside the connection string, and
        /// their attribute names must match LoadFromXML.
        /// </summary>
        public void SaveToXML(XmlDocument doc, IDTSInfoEvents events)
        {
            XmlElement connectionMgr = doc.CreateElement(
                string.Empty, "SshConnectionManager", string.Empty);
            doc.AppendChild(connectionMgr);

            // Set the needed attributes
            connectionMgr.SetAttribute("CreationName", null,
                "SSH");

            connectionMgr.SetAttribute("ConnectionString", null, ConnectionString);

            Utils.SavePassword(connectionMgr, "Password", m_connection.ServerPassword);
            Utils.SavePassword(connectionMgr, "PassPhrase", m_connection.ServerPassphrase);
            Utils.SavePassword(connectionMgr, "ProxyPassword", m_connection.ProxyPassword);
        }

        /// <summary>
        /// Returns an SshClientConnection2 without connecting it; the txn argument is ignored.
        /// License.Check runs first with the connection display name, so an exception from it stops
        /// acquisition. With RetainSameConnection true, every caller gets the same m_connection
        /// instance.
        /// </summary>
        public override object AcquireConnection(object txn)
        {
            License.Check(Res.Connections.SshDisplayName, null);

            SshClientConnection2 connection = m_connection;

            // If not retaining, hand out a copy of the connection instead of the shared one
            if (!this.RetainSameConnection)
            {
                // A separate object for each call, so disposing it through ReleaseConnection does
                // not dispose the m_connection object itself.
                connection = new SshClientConnection2();

                // Copy the properties over to the new connection
                var temp = m_connection.ConnectionString; // assure the connection string is resolved
                connection.ConnectionString = m_connection.m_connectionString; // bypass the raising of the property change event
                // The three secrets are copied one by one after the connection string, in the same
                // order LoadFromXML applies them.
                connection.ServerPassword = m_connection.ServerPassword;
                connection.ServerPassphrase = m_connection.ServerPassphrase;
                connection.ProxyPassword = m_connection.ProxyPassword;
            }

            return connection;
        }

        /// <summary>
        /// Disposes the object if it implements IDisposable and ignores anything else, including
        /// null, because the is test is false for null.
        /// </summary>
        public override void ReleaseConnection(object connection)
        {
            if (connection is IDisposable)
                ((IDisposable)connection).Dispose();
        }

        [Browsable(false)]
        public static string ConnectionDescription
        {
            get { return Res.Connections.SshConnectionDescription; }
        }

        [Browsable(false)]
        public static string ConnectionDisplayName
        {
            get { return Res.Connections.SshDisplayName; }
        }

        #endregion

        #region Exposed Properties

        /// <summary>
        /// Reads and writes go straight through m_connection, so both LoadFromXML's assignment and
        /// the property grid use the connection object's own ConnectionString handling.
        /// </summary>
        public override string ConnectionString
        {
            get
            {
                return m_connection.ConnectionString;
            }
            set
            {
                m_connection.ConnectionString = value;
            }
        }

        public string ServerHost
        {
            get
            {
                return m_connection.ServerHost;
            }
            set
            {
                m_connection.ServerHost = value;
            }
        }

        public int ServerPort
        {
            get
            {
                return m_connection.ServerPort;
            }
            set
            {
                m_connection.ServerPort = value;
            }
        }

        public string ServerUser
        {
            get
            {
                return m_connection.ServerUser;
            }
            set
            {
                m_connection.ServerUser = value;
            }
        }

        /// <summary>
        /// Set-only, with no getter, so callers and the masked property grid cannot read the
        /// password back. It is kept on m_connection and persisted by SaveToXML under the Password
        /// attribute.
        /// </summary>
        [PasswordPropertyText(true)]
        public string ServerPassword
        {
            set
            {
                m_connection.ServerPassword = value;
            }
        }

        public string ServerKeyFile
        {
            get
            {
                return m_connection.ServerKeyFile;
            }
            set
            {
                m_connection.ServerKeyFile = value;
            }
        }

        /// <summary>
        /// The same set-only pattern as ServerPassword, for the key passphrase persisted under the
        /// PassPhrase attribute.
        /// </summary>
        [PasswordPropertyText(true)]
        public string ServerPassphrase
        {
            set
            {
                m_connection.ServerPassphrase = value;
            }
        }

        public int ServerTimeout
        {
            get
            {
                return m_connection.ServerTimeout;
            }
            set
            {
                m_connection.ServerTimeout = value;
            }
        }

        /// <summary>
        /// Stored on m_connection rather than here. AcquireConnection reads it on each call to
        /// choose between the shared object and a fresh copy.
        /// </summary>
        public bool RetainSameConnection
        {
            get
            {
                return m_connection.RetainSameConnection;
            }
            set
            {
                m_connection.RetainSameConnection = value;
            }
        }

        public string LogFile
        {
            get
            {
                return m_connection.LogFile;
            }
            set
            {
                m_connection.LogFile = value;
            }
        }

        public bool TransferBinary
        {
            get
            {
                return m_connection.TransferBinary;
            }
            set
            {
                m_connection.TransferBinary = value;
            }
        }

        public ServerTypes ServerType
        {
            get
            {
                return m_connection.ServerType;
            }
            set
            {
                m_connection.ServerType = value;
            }
        }

        public string ServerFingerprint
        {
            get
            {
                return m_connection.ServerFingerprint;
            }
            set
            {
                m_connection.ServerFingerprint = value;
            }
        }

        public bool Compression
        {
            get
            {
                return m_connection.Compression;
            }
            set
            {
                m_connection.Compression = value;
            }
        }

        public ProxyTypes ProxyType
        {
            get
            {
                return m_connection.ProxyType;
            }
            set
            {
                m_connection.ProxyType = value;
            }
        }

        public string ProxyHost
        {
            get
            {
                return m_connection.ProxyHost;
            }
            set
            {
                m_connection.ProxyHost = value;
            }
        }

        public int ProxyPort
        {
            get
            {
                return m_connection.ProxyPort;
            }
            set
            {
                m_connection.ProxyPort = value;
            }
        }

        public string ProxyUser
        {
            get
            {
                return m_connection.ProxyUser;
            }
            set
            {
                m_connection.ProxyUser = value;
            }
        }

        /// <summary>
        /// The same set-only pattern, persisted under the ProxyPassword attribute and copied into
        /// each connection that is not retained.
        /// </summary>
        [PasswordPropertyText(true)]
        public string ProxyPassword
        {
            set
            {
                m_connection.ProxyPassword = value;
            }
        }

        #endregion
    }
}
