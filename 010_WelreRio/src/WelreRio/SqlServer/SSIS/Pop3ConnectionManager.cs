/*
 * Exposes the POP3 connection to SQL Server Integration Services as a connection manager. Every
 * property forwards to one Pop3Connection held for the manager's lifetime. The package stores it
 * as XML: the connection string goes into an attribute and the two passwords are written
 * separately through Utils. At run time AcquireConnection hands out that shared instance while
 * RetainSameConnection is on, or a fresh copy built from its settings otherwise. ReleaseConnection
 * calls Close on what was handed out, which leaves a retained session open, and with null forces
 * the shared session closed.
 */
namespace WelreRio.SqlServer.SSIS
{
	using System;
    using System.ComponentModel;
	using System.Windows.Forms;
    using System.Xml;
	using Microsoft.SqlServer.Dts.Runtime;

    [
    EditorBrowsable(EditorBrowsableState.Never),
    DtsConnection(
        ConnectionType="POP3",
        LocalizationType=typeof(WelreRio.SqlServer.SSIS.Pop3ConnectionManager),
		ConnectionContact = "WELRERIO LLC",
        IconResource="Connections.Pop3.ico",
        UITypeName = "WelreRio.SqlServer.SSIS.Pop3ConnectionManagerUI, WelreRio.SSISPlus.UI, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea"
        )
    ]
    public class Pop3ConnectionManager : ConnectionManagerBase, IDTSComponentPersist
	{
        #region ConnectionManager Constructor

        public Pop3ConnectionManager()
        {
        }

        #endregion

        #region ConnectionManager Public Methods

        /// <summary>
        /// Requires an element named ConnectionManager. The connection string is parsed first and
        /// the passwords assigned afterwards, so the separately stored passwords are the final
        /// values; the saved string holds none.
        /// </summary>
        public void LoadFromXML(XmlElement rootElement, IDTSInfoEvents events)
        {
            if(rootElement.Name != "ConnectionManager")
                throw new Exception(Res.Connections.Pop3InvalidDataNode);

            ConnectionString = rootElement.GetAttribute("ConnectionString", string.Empty);
            m_connection.ServerPassword = Utils.LoadPassword(rootElement, "ServerPassword");
            m_connection.ProxyPassword = Utils.LoadPassword(rootElement, "ProxyPassword");
        }

        /// <summary>
        /// Appends the element as the document's root, so doc must not already have a root element,
        /// since XmlDocument allows only one. The ConnectionString getter omits passwords, so they
        /// are persisted only through Utils.SavePassword.
        /// </summary>
        public void SaveToXML(XmlDocument doc, IDTSInfoEvents events)
        {
            XmlElement connectionManagerNode = doc.CreateElement(string.Empty, "ConnectionManager", string.Empty);
            doc.AppendChild(connectionManagerNode);

            XmlAttribute node;
            node = doc.CreateAttribute("ConnectionString");
            node.Value = ConnectionString;
            connectionManagerNode.Attributes.Append(node);

            Utils.SavePassword(connectionManagerNode, "ServerPassword", m_connection.ServerPassword);
            Utils.SavePassword(connectionManagerNode, "ProxyPassword", m_connection.ProxyPassword);
        }

        #endregion

        #region ConnectionManager Overrides

        /// <summary>
        /// With RetainSameConnection on, every caller gets the same instance and so the same
        /// session. Otherwise a copy is made: reading ConnectionString refreshes m_connectionString
        /// including passwords, the copy parses that text, and the passwords are then set again
        /// directly. The parsed text carries RetainSameConnection=False, so the copy's Close really
        /// disconnects. The returned object connects only when the caller calls Connect, unless the
        /// shared one was already open.
        /// </summary>
        public override object AcquireConnection(object txn)
        {
            License.Check(Res.Connections.Pop3DisplayName);
            Pop3Connection conn = m_connection;
            if(!RetainSameConnection)
            {
                conn = new Pop3Connection();
                string cs = m_connection.ConnectionString; // trigger sync from properties
                conn.ConnectionString = m_connection.m_connectionString;
                conn.ServerPassword = m_connection.ServerPassword;
                conn.ProxyPassword = m_connection.ProxyPassword;
            }
            return conn;
        }

        /// <summary>
        /// Null means: close the shared session even if it is retained. Setting
        /// RetainSameConnection to false already closes it through that setter, so the explicit
        /// Close then finds nothing left to do. The finally restores the flag even if closing
        /// throws. Any other argument must be a Pop3Connection or the cast throws
        /// InvalidCastException; for the shared instance with retention on, Close leaves the
        /// session open.
        /// </summary>
        public override void ReleaseConnection(object connection)
        {
            if(connection == null)
            {
                if(m_connection.IsConnected())
                {
                    bool savedRetainSameConnection = m_connection.RetainSameConnection;
                    m_connection.RetainSameConnection = false;
                    try
                    {
                        m_connection.Close();
                    }
                    finally
                    {
                        m_connection.RetainSameConnection = savedRetainSameConnection;
                    }
                }
            }
            else
            {
                Pop3Connection conn = (Pop3Connection)connection;
                conn.Close();
            }
        }

        [
        Browsable(false)
        ]
        public static string ConnectionDescription
        {
            get
            {
                return Res.Connections.Pop3ConnectionDescription;
            }
        }

        [
        Browsable(false)
        ]
        public static string ConnectionDisplayName
        {
            get
            {
                return Res.Connections.Pop3DisplayName;
            }
        }

        /// <summary>
        /// The getter leaves out the passwords, and the setter reparses the whole string into the
        /// held connection.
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

        public Pop3ConnectionManager.ConnectionTypes ConnectionType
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

        [
        PasswordPropertyText(true)
        ]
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

        public Pop3ConnectionManager.AuthenticationTypes AuthenticationType
        {
            get
            {
                return m_connection.AuthenticationType;
            }

            set
            {
                m_connection.AuthenticationType = value;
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
        /// Switching this off through the forwarded setter closes an open shared session
        /// immediately.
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

        [
        PasswordPropertyText(true)
        ]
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

        #region ConnectionManager Types

        /// <summary>
        /// These numbers are what the int-typed IPop3Connection properties carry, while the
        /// connection string stores the names; Enum.Parse accepts either.
        /// </summary>
        public enum ConnectionTypes
        {
            Unsecure = 0,
            ExplicitSSL = 1,
            ImplicitSSL = 2,
            ExplicitTLS = 3,
            ImplicitTLS = 4,
        }

        public enum AuthenticationTypes
        {
            Auto = 0,
            Plain = 1,
            DigestMD5 = 2,
            CramMD5 = 3,
            Login = 4,
            ClearText = 5,
            APop = 6,
            Ntlm = 7,
            GssApi = 8,
        }

        #endregion

        /// <summary>
        /// Created with the manager and never replaced, so all properties and any retained session
        /// belong to this one object.
        /// </summary>
        private Pop3Connection m_connection = new Pop3Connection();
    }
}
