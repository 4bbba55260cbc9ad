/*
 * Exposes the Business Connector connection as an SSIS connection manager. The DtsConnection
 * attribute registers it, and every setting property forwards to the single ConnectionLegacy held
 * in m_connection. Package persistence writes the connection string as an attribute and saves the
 * proxy password separately through Utils.SavePassword, since the ConnectionString value leaves
 * the password out. LoadFromXML reads both back. AcquireConnection checks the license and then
 * returns either the shared ConnectionLegacy or a fresh copy, depending on RetainSameConnection.
 * The returned object logs on only in its Connect.
 */
using System;
using System.ComponentModel;
using Microsoft.SqlServer.Dts.Runtime;
using WelreRio.SqlServer.SSIS;
using System.Xml;

namespace WelreRio.SqlServer.SSIS
{
    [DtsConnection(
        ConnectionType = "DYNAMICS-AX",
        LocalizationType = typeof(AxConnectionManager),
        ConnectionContact = "WELRERIO LLC",
        IconResource = "Connections.Dynamics.ico",
        UITypeName = "WelreRio.SqlServer.SSIS.AxConnectionManagerUI, WelreRio.SSISPlus.UI, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea")
    ]
    [EditorBrowsableAttribute(EditorBrowsableState.Never)]
    public class AxConnectionManager : ConnectionManagerBase, IDTSComponentPersist
    {
        /// <summary>
        /// Holds all settings. With RetainSameConnection true, it is also the object that every
        /// AcquireConnection call returns.
        /// </summary>
        private WelreRio.Dynamics.AX.ConnectionLegacy m_connection = new WelreRio.Dynamics.AX.ConnectionLegacy();

        public AxConnectionManager()
            : base()
        {
        }

        #region IDTSComponentPersist Members

        public void LoadFromXML(System.Xml.XmlElement rootElement, IDTSInfoEvents events)
        {
            // Only an element named ConnectionManager, as written by SaveToXML, is accepted.
            if (rootElement.Name != "ConnectionManager")
            {
                throw new Exception(Res.Connections.AxInvalidDataNode);
            }

            // Assigning ConnectionString parses the attribute into m_connection's properties.
            ConnectionString = rootElement.GetAttribute("ConnectionString", string.Empty);
            // The password comes from the data Utils.SavePassword stored under ProxyPassword,
            // because the saved connection string does not contain it.
            m_connection.ProxyPassword = Utils.LoadPassword(rootElement, "ProxyPassword");
        }

        public void SaveToXML(System.Xml.XmlDocument doc, IDTSInfoEvents events)
        {
            System.Xml.XmlElement connMgrElement = doc.CreateElement(string.Empty, "ConnectionManager", string.Empty);

            // The element is appended to the document itself as its root.
            doc.AppendChild(connMgrElement);

            XmlAttribute connStringAttribute = doc.CreateAttribute("ConnectionString");
            // This value omits ProxyPassword, which is saved on its own below.
            connStringAttribute.Value = ConnectionString;
            connMgrElement.Attributes.Append(connStringAttribute);

            Utils.SavePassword(connMgrElement, "ProxyPassword", m_connection.ProxyPassword);
        }

        #endregion

        #region MC implementation

        public override object AcquireConnection(object txn)
        {
            // The license check runs on every acquisition, before any connection object is handed
            // out.
            License.Check(Res.Connections.AxDisplayName);

            WelreRio.Dynamics.AX.ConnectionLegacy conn = m_connection;

            if (!RetainSameConnection)
            {
                // The fresh ConnectionLegacy gets its own session. Since the copied settings have
                // RetainSameConnection false, its Close ends that session.
                conn = new WelreRio.Dynamics.AX.ConnectionLegacy();
                // Reading ConnectionString matters for its side effect: it rebuilds
                // m_connectionString with ProxyPassword included, so the next line copies the
                // current settings along with the password.
                string cs = m_connection.ConnectionString;
                conn.ConnectionString = m_connection.m_connectionString;
                // The password is also set directly on the copy.
                conn.ProxyPassword = m_connection.ProxyPassword;
            }

            return conn;
        }

        /// <summary>
        /// Resource text used as the connection type's description. Browsable(false) keeps it out
        /// of the property grid.
        /// </summary>
        [Browsable(false)]
        public static string ConnectionDescription
        {
            get
            {
                return Res.Connections.AxConnectionDescription;
            }
        }

        [Browsable(false)]
        public static string ConnectionDisplayName
        {
            get
            {
                return Res.Connections.AxDisplayName;
            }
        }

        /// <summary>
        /// Reads and writes go straight to m_connection, including the parsing done by its setter.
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

        public string ServerDomain
        {
            get
            {
                return m_connection.ServerDomain;
            }
            set
            {
                m_connection.ServerDomain = value;
            }
        }

        public bool RetainSameConnection
        {
            get
            {
                return m_connection.RetainSameConnection;
            }
            set
            {
                // Setting false also closes any session that m_connection holds, through its
                // setter.
                m_connection.RetainSameConnection = value;
            }
        }

        public string ConnectorAssembly
        {
            get
            {
                return m_connection.ConnectorAssembly;
            }
            set
            {
                m_connection.ConnectorAssembly = value;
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
        /// Masked in the property grid, and persisted apart from the connection string.
        /// </summary>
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

        public string ProxyDomain
        {
            get
            {
                return m_connection.ProxyDomain;
            }
            set
            {
                m_connection.ProxyDomain = value;
            }
        }

        public string Company
        {
            get
            {
                return m_connection.Company;
            }
            set
            {
                m_connection.Company = value;
            }
        }

        public string Language
        {
            get
            {
                return m_connection.Language;
            }
            set
            {
                m_connection.Language = value;
            }
        }

        public string ObjectServer
        {
            get
            {
                return m_connection.ObjectServer;
            }
            set
            {
                m_connection.ObjectServer = value;
            }
        }

        public string Configuration
        {
            get
            {
                return m_connection.Configuration;
            }
            set
            {
                m_connection.Configuration = value;
            }
        }
        #endregion
    }
}
