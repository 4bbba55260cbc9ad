/*
 * Registers a connection manager whose settings all live on one Connection object, m_bindingObj,
 * with each property reading and writing straight through to it. SaveToXML and LoadFromXML persist
 * its connection string as an attribute and its two secrets through the Utils password helpers.
 * AcquireConnection hands out either that shared object, when RetainSameConnection is set, or a
 * new Connection filled from it. ReleaseConnection disposes only objects other than the shared
 * one.
 */
using System;
using System.ComponentModel;
using System.Xml;
using Microsoft.SqlServer.Dts.Runtime;
using WelreRio.Intuit.QuickBooks;

namespace WelreRio.SqlServer.SSIS
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    [DtsConnection(
        ConnectionType = "QUICKBOOKS",
        LocalizationType = typeof(QbConnectionManager),
        UITypeName = "WelreRio.SqlServer.SSIS.QbConnectionManagerUI, WelreRio.SSISPlus.UI.2014, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea",
        ConnectionContact = "WELRERIO LLC",
        IconResource = "Connections.QuickBooks.ico")]
    public class QbConnectionManager : ConnectionManagerBase, IDTSComponentPersist
    {
        public enum DeploymentTypes
        {
            Online,
            Premise
        }

        /// <summary>
        /// Created with the manager, so every property accessor has a target before any load. It is
        /// also the object returned when connections are retained.
        /// </summary>
        Connection m_bindingObj = new Connection();

        public QbConnectionManager()
        {
        }

        #region IDTSComponentPersist Members

        public void LoadFromXML(XmlElement rootElement, IDTSInfoEvents events)
        {
            // Must match the element name SaveToXML writes. Any other root throws before a single
            // setting is changed.
            if (rootElement.Name != nameof(QbConnectionManager))
                throw new Exception(Res.Connections.QbInvalidDataNode);
            // GetAttribute returns an empty string when the attribute is missing, so a node
            // without it leaves ConnectionString empty, not null.
            ConnectionString = rootElement.GetAttribute(nameof(ConnectionString), string.Empty);
            // ServerKey and ProxyPassword have setters only, so both are loaded onto m_bindingObj
            // directly, using the same names SaveToXML writes.
            m_bindingObj.ServerKey = Utils.LoadPassword(rootElement, nameof(ServerKey));
            m_bindingObj.ProxyPassword = Utils.LoadPassword(rootElement, nameof(ProxyPassword));
        }

        public void SaveToXML(XmlDocument doc, IDTSInfoEvents events)
        {
            // Appended as the document element, so doc must not already have a root. XmlDocument
            // refuses a second one.
            XmlElement rootElement = doc.CreateElement(string.Empty, nameof(QbConnectionManager), string.Empty);
            doc.AppendChild(rootElement);

            XmlAttribute attr;

            attr = doc.CreateAttribute(nameof(ConnectionString));
            attr.Value = ConnectionString;
            rootElement.Attributes.Append(attr);

            // The secrets go through Utils.SavePassword rather than plain attributes, and are read
            // back with Utils.LoadPassword under the same names.
            Utils.SavePassword(rootElement, nameof(ServerKey), m_bindingObj.ServerKey);

            Utils.SavePassword(rootElement, nameof(ProxyPassword), m_bindingObj.ProxyPassword);
        }

        #endregion

        #region methods

        public override Object AcquireConnection(Object txn)
        {
            // Runs on every acquisition, before either the shared or a new connection is returned.
            License.Check(Res.Connections.QbDisplayName);

            // When RetainSameConnection is true, every caller gets this same object, and
            // ReleaseConnection leaves it undisposed.
            Connection conn = m_bindingObj;
            if (!RetainSameConnection)
            {
                // Create new.
                conn = new Connection();
                string connStr = m_bindingObj.ConnectionString;
                // The new connection takes its settings from m_bindingObj's m_connectionString
                // field. The two secrets are then copied one by one, just as the XML methods
                // handle them apart from the connection string.
                conn.ConnectionString = m_bindingObj.m_connectionString;
                // Set encrypted properties.
                conn.ServerKey = m_bindingObj.ServerKey;
                conn.ProxyPassword = m_bindingObj.ProxyPassword;
            }

            return conn;
        }

        /// <summary>
        /// Whatever is passed in is disposed, except the shared object handed out when
        /// RetainSameConnection is set.
        /// </summary>
        public override void ReleaseConnection(Object connection)
        {
            if (!ReferenceEquals(connection, m_bindingObj))
                (connection as IDisposable)?.Dispose();
        }

        #endregion

        #region properties

        /// <summary>
        /// Static and hidden from the property grid. This and ConnectionDisplayName only return
        /// resource strings.
        /// </summary>
        [Browsable(false)]
        public static string ConnectionDescription
        {
            get
            {
                return Res.Connections.QbConnectionDescription;
            }
        }

        [Browsable(false)]
        public static string ConnectionDisplayName
        {
            get
            {
                return Res.Connections.QbDisplayName;
            }
        }

        /// <summary>
        /// Writes through to m_bindingObj, so a change affects the shared connection at once and
        /// each new connection acquired afterwards.
        /// </summary>
        public override string ConnectionString
        {
            get
            {
                return m_bindingObj.ConnectionString;
            }
            set
            {
                m_bindingObj.ConnectionString = value;
            }
        }

        public DeploymentTypes DeploymentType
        {
            get
            {
                return m_bindingObj.DeploymentType;
            }
            set
            {
                m_bindingObj.DeploymentType = value;
            }
        }

        public string ServerHost
        {
            get
            {
                return m_bindingObj.ServerHost;
            }
            set
            {
                m_bindingObj.ServerHost = value;
            }
        }

        public string ServerLogin
        {
            get
            {
                return m_bindingObj.ServerLogin;
            }
            set
            {
                m_bindingObj.ServerLogin = value;
            }
        }

        /// <summary>
        /// No getter, so callers and property editors cannot read the key back, and
        /// PasswordPropertyText masks it while it is being entered.
        /// </summary>
        [PasswordPropertyText(true)]
        public string ServerKey
        {
            set
            {
                m_bindingObj.ServerKey = value;
            }
        }

        public string ApplicationID
        {
            get
            {
                return m_bindingObj.ApplicationID;
            }
            set
            {
                m_bindingObj.ApplicationID = value;
            }
        }

        public int ServerTimeout
        {
            get
            {
                return m_bindingObj.ServerTimeout;
            }
            set
            {
                m_bindingObj.ServerTimeout = value;
            }
        }

        /// <summary>
        /// Read by AcquireConnection on each call. Switching it between calls changes whether
        /// callers get the shared object or a new one.
        /// </summary>
        public bool RetainSameConnection
        {
            get
            {
                return m_bindingObj.RetainSameConnection;
            }
            set
            {
                m_bindingObj.RetainSameConnection = value;
            }
        }

        public bool Compression
        {
            get
            {
                return m_bindingObj.Compression;
            }
            set
            {
                m_bindingObj.Compression = value;
            }
        }

        public bool ConnectionSharing
        {
            get
            {
                return m_bindingObj.ConnectionSharing;
            }
            set
            {
                m_bindingObj.ConnectionSharing = value;
            }
        }

        public string QBXMLVersion
        {
            get
            {
                return m_bindingObj.QBXMLVersion;
            }
            set
            {
                m_bindingObj.QBXMLVersion = value;
            }
        }

        public string ProxyHost
        {
            get
            {
                return m_bindingObj.ProxyHost;
            }
            set
            {
                m_bindingObj.ProxyHost = value;
            }
        }

        public int ProxyPort
        {
            get
            {
                return m_bindingObj.ProxyPort;
            }
            set
            {
                m_bindingObj.ProxyPort = value;
            }
        }

        public string ProxyUser
        {
            get
            {
                return m_bindingObj.ProxyUser;
            }
            set
            {
                m_bindingObj.ProxyUser = value;
            }
        }

        /// <summary>
        /// Write-only and masked like ServerKey. It is also copied onto each new connection in
        /// AcquireConnection.
        /// </summary>
        [PasswordPropertyText(true)]
        public string ProxyPassword
        {
            set
            {
                m_bindingObj.ProxyPassword = value;
            }
        }

        #endregion
    }
}
