/*
 * Exposes the Jabber connection to SSIS as a connection manager. Every property forwards to one
 * JabberConnection created with the manager, and AcquireConnection returns either that shared
 * object or a fresh copy of its settings. Persistence writes the password-free connection string
 * as an XML attribute and stores the two passwords separately through Utils.SavePassword. Loading
 * reads the string first and the passwords after it. The object handed out is not connected here.
 */
using System;
using System.Xml;
using Microsoft.SqlServer.Dts.Runtime;
using System.ComponentModel;
using jabber.client;
using jabber.protocol.client;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// SSIS loads the designer UI from the strong name given in UITypeName, so its assembly name,
    /// version and public key token must match that assembly exactly.
    /// </summary>
    [DtsConnection(
        ConnectionType = "JABBER",
        LocalizationType = typeof(JabberConnectionManager),
        ConnectionContact = "WELRERIO LLC",
        IconResource = "Connections.Jabber.ico",
        UITypeName = "WelreRio.SqlServer.SSIS.JabberConnectionManagerUI" +
        ", WelreRio.SSISPlus.UI" +
        ", Version=1.0.0.0" +
        ", Culture=Neutral" +
        ", PublicKeyToken=16cf490bb80c34ea"
        )]
    [EditorBrowsableAttribute(EditorBrowsableState.Never)]
    public class JabberConnectionManager : ConnectionManagerBase, IDTSComponentPersist
    {
        /// <summary>
        /// Member order fixes the integer values (Socket 0 to HTTP_Binding 2, None 0 to HTTP 3)
        /// carried by the int-typed IJabberConnection properties.
        /// </summary>
        public enum ConnectionTypes { Socket, HTTP_Polling, HTTP_Binding };
        public enum ProxyTypes { None, SOCKS4, SOCKS5, HTTP };

        /// <summary>
        /// Shared by every property below; retained connections hand out this same object.
        /// </summary>
        private JabberConnection m_connection = new JabberConnection();

        #region Life
        public JabberConnectionManager()
        {
        }
        #endregion

        #region Persistence
        public void LoadFromXML(XmlElement rootElement, IDTSInfoEvents events)
        {
            // Only a ConnectionManager element is accepted, matching what SaveToXML writes.
            if (rootElement.Name != "ConnectionManager")
                throw new Exception(Res.Connections.JabberInvalidDataNode);

            // The persisted string carries no passwords, so they are read separately right after
            // it.
            this.ConnectionString = rootElement.GetAttribute("ConnectionString");
            m_connection.ServerPassword = Utils.LoadPassword(rootElement, "ServerPassword");
            m_connection.ProxyPassword = Utils.LoadPassword(rootElement, "ProxyPassword");
        }

        public void SaveToXML(XmlDocument doc, IDTSInfoEvents events)
        {
            // Appended directly as the document's root, so doc is expected to have no root element
            // yet.
            XmlElement rootElement = doc.CreateElement(string.Empty, "ConnectionManager", string.Empty);
            doc.AppendChild(rootElement);
            XmlAttribute connectionStringAttribute = doc.CreateAttribute("ConnectionString");
            // The getter omits passwords and, as a side effect, refreshes the connection's
            // internal full string.
            connectionStringAttribute.Value = this.ConnectionString;
            rootElement.Attributes.Append(connectionStringAttribute);
            Utils.SavePassword(rootElement, "ServerPassword", m_connection.ServerPassword);
            Utils.SavePassword(rootElement, "ProxyPassword", m_connection.ProxyPassword);
        }
        #endregion

        #region Connection Manager

        public override object AcquireConnection(object txn)
        {
            // License.Check runs on every acquire, before any connection object is returned.
            License.Check(Res.Connections.JabberDisplayName);

            JabberConnection connection = m_connection;
            // With retention off, each acquire builds an independent JabberConnection, so callers
            // do not share one client.
            if (!this.RetainSameConnection)
            {
                connection = new JabberConnection();
                // Reading the getter refreshes m_connection.m_connectionString with the current
                // settings and passwords. The next line copies that internal string, so the new
                // object parses the same values.
                string cs = m_connection.ConnectionString;
                connection.ConnectionString = m_connection.m_connectionString;
                // Passwords are also assigned directly on the copy.
                connection.ServerPassword = m_connection.ServerPassword;
                connection.ProxyPassword = m_connection.ProxyPassword;
            }
            return connection;
        }

        [Browsable(false)]
        public static string ConnectionDescription
        {
            get
            {
                return Res.Connections.JabberConnectionDescription;
            }
        }

        [Browsable(false)]
        public static string ConnectionDisplayName
        {
            get
            {
                return Res.Connections.JabberDisplayName;
            }
        }

        /// <summary>
        /// Returns the password-free string; setting it reparses all settings on the shared
        /// connection.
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

        [PasswordPropertyText(true)]
        public string ServerPassword
        {
            get
            {
                return m_connection.ServerPassword;
            }
            set
            {
                m_connection.ServerPassword = value;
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
        public string NetworkHost
        {
            get
            {
                return m_connection.NetworkHost;
            }
            set
            {
                m_connection.NetworkHost = value;
            }
        }
        public bool UsePlainText
        {
            get
            {
                return m_connection.UsePlainText;
            }
            set
            {
                m_connection.UsePlainText = value;
            }
        }
        public bool UseSSL
        {
            get
            {
                return m_connection.UseSSL;
            }
            set
            {
                m_connection.UseSSL = value;
            }
        }
        public JabberConnectionManager.ConnectionTypes ConnectionType
        {
            get
            {
                return m_connection.ConnectionType;
            }
            set
            {
                m_connection.ConnectionType = value;
            }
        }
        public string PollingURL
        {
            get
            {
                return m_connection.PollingURL;
            }
            set
            {
                m_connection.PollingURL = value;
            }
        }

        /// <summary>
        /// The JabberConnection setter closes an open client when this becomes false.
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

        public JabberConnectionManager.ProxyTypes ProxyType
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
        [PasswordPropertyText(true)]
        public string ProxyPassword
        {
            get
            {
                return m_connection.ProxyPassword;
            }
            set
            {
                m_connection.ProxyPassword = value;
            }
        }
        #endregion
    }
}
