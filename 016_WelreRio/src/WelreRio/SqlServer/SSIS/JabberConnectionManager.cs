/*
 * Exposes the Jabber settings to SSIS as a connection manager of type JABBER by forwarding every
 * property to one shared JabberConnection. Package persistence writes the connection string, which
 * carries no passwords, as an attribute of a ConnectionManager element, and stores the two
 * passwords separately through Utils.SavePassword. Loading reverses this in the same order.
 * AcquireConnection checks the license and hands out either the shared JabberConnection, when
 * RetainSameConnection is set, or a fresh copy built from its full settings. The caller still has
 * to connect it.
 */
namespace WelreRio.SqlServer.SSIS
{
    #region Using...
    using System;
    using System.Windows.Forms;
    using System.Xml;
    using System.ComponentModel;
    using Microsoft.SqlServer.Dts.Runtime;
    #endregion
    /// <summary>
    /// This class extends standard SSIS connection manager to provide
    /// Jabber (XMPP) connection functionality with specified connection string.
    /// It saves and loads the password parameters of the connection string
    /// separately from the connection string.
    /// </summary>
    [DtsConnection(
        ConnectionType = "JABBER",
        LocalizationType = typeof(JabberConnectionManager),
        ConnectionContact = "WELRERIO LLC",
        IconResource = @"Connections.Jabber.ico", 
        UITypeName = @"WelreRio.SqlServer.SSIS.JabberConnectionManagerUI, WelreRio.SSISPlus.UI.2016, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea")]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class JabberConnectionManager : ConnectionManagerBase, IDTSComponentPersist
    {
        #region Enumerations...
        /// <summary>
        /// The numeric values matter: the IJabberConnection int properties cast to and from them,
        /// and SetConnectionAttributes treats 0 as "not given".
        /// </summary>
        public enum ConnectionTypes
        {
            Socket = 0,
            HTTP_Polling = 1,
            HTTP_Binding = 2
        };

        public enum ProxyTypes
        {
            None = 0,
            SOCKS4 = 1,
            SOCKS5 = 2,
            HTTP = 3
        };
        #endregion

        #region Variables...
        /// <summary>
        /// Single settings holder for this manager. Every property below reads and writes it, and
        /// with RetainSameConnection set it is also the object handed out.
        /// </summary>
        private JabberConnection m_jabberConnection = new JabberConnection();
        #endregion
        #region Constructor...

        public JabberConnectionManager()
        {
        }

        #endregion
        #region IDTSComponentPersist

        #region LoadFromXML...
        public void LoadFromXML(XmlElement rootElement, IDTSInfoEvents events)
        {
            // Only a root element named ConnectionManager, as SaveToXML writes it, is accepted.
            if (rootElement.Name != @"ConnectionManager")
                throw new Exception(Res.Connections.JabberInvalidDataNode);

            // Load connection string
            ConnectionString = rootElement.GetAttribute(@"ConnectionString", string.Empty);
            // Load password
            m_jabberConnection.ServerPassword = Utils.LoadPassword(rootElement, @"PWD");
            // The passwords are assigned after ConnectionString, whose setter re-reads all
            // settings from the string, so the values loaded from XML are the ones that remain.
            m_jabberConnection.ProxyPassword = Utils.LoadPassword(rootElement, @"PROXY_PWD");
        }
        #endregion

        #region SaveToXML...
        public void SaveToXML(XmlDocument doc, IDTSInfoEvents events)
        {
            // Creates the ConnectionManager element that LoadFromXML checks for and appends it as
            // the document's root.
            XmlElement connMgr = doc.CreateElement(string.Empty, @"ConnectionManager", string.Empty);
            doc.AppendChild(connMgr);

            // Save connection string
            XmlAttribute attConnectionString = doc.CreateAttribute(@"ConnectionString");
            // The getter leaves out PWD and PROXY_PWD, so the passwords reach the XML only through
            // Utils.SavePassword below.
            attConnectionString.Value = ConnectionString;
            connMgr.Attributes.Append(attConnectionString);
            // Save password
            Utils.SavePassword(connMgr, @"PWD", m_jabberConnection.ServerPassword);
            Utils.SavePassword(connMgr, @"PROXY_PWD", m_jabberConnection.ProxyPassword);
        }
        #endregion

        #endregion
        #region AcquireConnection...
        public override object AcquireConnection(object txn)
        {
            // The license is checked on every acquisition, before any connection object is
            // returned.
            License.Check(Res.Connections.JabberDisplayName, null);
            JabberConnection connection = m_jabberConnection;
            // Without retention each call gets its own JabberConnection, so Close on it actually
            // closes. With retention all callers share the one instance and its single client.
            if (!RetainSameConnection)
            {
                connection = new JabberConnection();
                // Reading ConnectionString rebuilds m_connectionString with both passwords from
                // the current settings. The next line copies that full string, and its setter
                // parses it into the new instance.
                string s = m_jabberConnection.ConnectionString;
                connection.ConnectionString = m_jabberConnection.m_connectionString;
                // The passwords are then assigned directly as well.
                connection.ServerPassword = m_jabberConnection.ServerPassword;
                connection.ProxyPassword = m_jabberConnection.ProxyPassword;
            }
            // Returns the JabberConnection itself, not yet connected; calling Connect on it yields
            // the JabberClient.
            return connection;
        }
        #endregion
        #region Properties

        #region ConnectionDescription...
        /// <summary>
        /// Hidden from the property grid. SSIS reads this static text through the LocalizationType
        /// named in the DtsConnection attribute, as it does ConnectionDisplayName.
        /// </summary>
        [Browsable(false)]
        public static string ConnectionDescription
        {
            get
            {
                return Res.Connections.JabberConnectionDescription;
            }
        }
        #endregion

        #region ConnectionDisplayName...
        [Browsable(false)]
        public static string ConnectionDisplayName
        {
            get
            {
                return Res.Connections.JabberDisplayName;
            }
        }
        #endregion

        #region ConnectionString...
        /// <summary>
        /// Reading returns the password-free string. Setting it replaces the settings with those
        /// parsed from the value.
        /// </summary>
        public override string ConnectionString
        {
            get
            {
                return m_jabberConnection.ConnectionString;
            }
            set
            {
                m_jabberConnection.ConnectionString = value;
            }
        }
        #endregion

        #region ServerPort...
        public int ServerPort
        {
            get
            {
                return m_jabberConnection.ServerPort;
            }
            set
            {
                m_jabberConnection.ServerPort = value;
            }
        }
        #endregion

        #region ServerUser...
        public string ServerUser
        {
            get
            {
                return m_jabberConnection.ServerUser;
            }
            set
            {
                m_jabberConnection.ServerUser = value;
            }
        }
        #endregion

        #region ServerPassword...
        /// <summary>
        /// Write-only, so the password can be entered but not read back through this manager.
        /// PasswordPropertyText masks it in property editors.
        /// </summary>
        [PasswordPropertyText(true)]
        public string ServerPassword
        {
            set
            {
                m_jabberConnection.ServerPassword = value;
            }
        }
        #endregion

        #region ServerTimeout...
        public int ServerTimeout
        {
            get
            {
                return m_jabberConnection.ServerTimeout;
            }
            set
            {
                m_jabberConnection.ServerTimeout = value;
            }
        }
        #endregion

        #region NetworkHost...
        public string NetworkHost
        {
            get
            {
                return m_jabberConnection.NetworkHost;
            }
            set
            {
                m_jabberConnection.NetworkHost = value;
            }
        }
        #endregion

        #region UsePlainText...
        public bool UsePlainText
        {
            get
            {
                return m_jabberConnection.UsePlainText;
            }
            set
            {
                m_jabberConnection.UsePlainText = value;
            }
        }
        #endregion

        #region UseSSL...
        public bool UseSSL
        {
            get
            {
                return m_jabberConnection.UseSSL;
            }
            set
            {
                m_jabberConnection.UseSSL = value;
            }
        }
        #endregion

        #region ConnectionType...
        public ConnectionTypes ConnectionType
        {
            get
            {
                return m_jabberConnection.ConnectionType;
            }
            set
            {
                m_jabberConnection.ConnectionType = value;
            }
        }
        #endregion

        #region PollingURL...
        public string PollingURL
        {
            get
            {
                return m_jabberConnection.PollingURL;
            }
            set
            {
                m_jabberConnection.PollingURL = value;
            }
        }
        #endregion

        #region RetainSameConnection...
        /// <summary>
        /// Forwards to JabberConnection, whose setter closes a running shared client when the value
        /// is set to false.
        /// </summary>
        public bool RetainSameConnection
        {
            get
            {
                return m_jabberConnection.RetainSameConnection;
            }
            set
            {
                m_jabberConnection.RetainSameConnection = value;
            }
        }
        #endregion

        #region ProxyType...
        public ProxyTypes ProxyType
        {
            get
            {
                return m_jabberConnection.ProxyType;
            }
            set
            {
                m_jabberConnection.ProxyType = value;
            }
        }
        #endregion

        #region ProxyHost...
        public string ProxyHost
        {
            get
            {
                return m_jabberConnection.ProxyHost;
            }
            set
            {
                m_jabberConnection.ProxyHost = value;
            }
        }
        #endregion

        #region ProxyPort...
        public int ProxyPort
        {
            get
            {
                return m_jabberConnection.ProxyPort;
            }
            set
            {
                m_jabberConnection.ProxyPort = value;
            }
        }
        #endregion

        #region ProxyUser...
        public string ProxyUser
        {
            get
            {
                return m_jabberConnection.ProxyUser;
            }
            set
            {
                m_jabberConnection.ProxyUser = value;
            }
        }
        #endregion

        #region ProxyPassword...
        /// <summary>
        /// Write-only and masked like ServerPassword; the value is stored on the shared
        /// JabberConnection and persisted separately as PROXY_PWD.
        /// </summary>
        [PasswordPropertyText(true)]
        public string ProxyPassword
        {
            set
            {
                m_jabberConnection.ProxyPassword = value;
            }
        }
        #endregion
        #endregion
    }
}
