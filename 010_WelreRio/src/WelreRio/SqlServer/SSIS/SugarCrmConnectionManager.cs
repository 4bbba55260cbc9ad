/*
 * Exposes a SugarCRM connection to SSIS packages as a connection manager that keeps every setting
 * in one wrapped Connection object. Package persistence goes through SaveToXML and LoadFromXML.
 * They write the connection string as an attribute and the two passwords as separate entries. At
 * run time AcquireConnection hands the caller either that shared Connection or a fresh copy built
 * from its full settings, depending on RetainSameConnection. ReleaseConnection closes the object
 * it is given, or the shared one when given null.
 */
using System;
using System.ComponentModel;
using System.Xml;
using Microsoft.SqlServer.Dts.Runtime;

namespace WelreRio.SqlServer.SSIS
{
    [DtsConnection(ConnectionType = "SUGARCRM",
        LocalizationType = typeof(SugarCrmConnectionManager),
        ConnectionContact = "WELRERIO LLC",
        IconResource = "Connections.SugarCRM.ico"
    , UITypeName = "WelreRio.SqlServer.SSIS.SugarCrmConnectionManagerUI, WelreRio.SSISPlus.UI.2014, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea"
    )]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class SugarCrmConnectionManager : ConnectionManagerBase, IDTSComponentPersist
    {
        /// <summary>
        /// Sole holder of settings and session state; every public property below reads and writes
        /// straight through to it, so the manager keeps no copy of its own.
        /// </summary>
        private WelreRio.SugarCrm.Connection m_connection = new WelreRio.SugarCrm.Connection();

        public SugarCrmConnectionManager()
        { }

        #region IDTSComponentPersist Members

        public void LoadFromXML(XmlElement rootElement, IDTSInfoEvents events)
        {
            // Only an element named ConnectionManager, as written by SaveToXML, is accepted;
            // anything else throws before any setting changes.
            if (rootElement.Name != "ConnectionManager")
                throw new Exception(Res.Connections.SugarCrmInvalidDataNode);

            ConnectionString = rootElement.GetAttribute("ConnectionString", string.Empty);

            // Passwords are applied after the connection string because assigning that string
            // re-parses all settings, and the persisted string carries no passwords.
            m_connection.ServerPassword = WelreRio.SqlServer.SSIS.Utils.LoadPassword(rootElement, "ServerPassword");
            m_connection.ProxyPassword = WelreRio.SqlServer.SSIS.Utils.LoadPassword(rootElement, "ProxyPassword");
        }

        public void SaveToXML(XmlDocument doc, IDTSInfoEvents events)
        {
            // The root element is appended directly to the document, and an XmlDocument allows
            // only one root, so the document passed in must be empty.
            XmlElement root = doc.CreateElement(string.Empty, "ConnectionManager", string.Empty);
            doc.AppendChild(root);

            // The ConnectionString getter leaves out both passwords; they are stored through
            // SavePassword instead.
            XmlAttribute typeAttribute = doc.CreateAttribute("ConnectionString");
            typeAttribute.Value = ConnectionString;
            root.Attributes.Append(typeAttribute);

            WelreRio.SqlServer.SSIS.Utils.SavePassword(root, "ServerPassword", m_connection.ServerPassword);
            WelreRio.SqlServer.SSIS.Utils.SavePassword(root, "ProxyPassword", m_connection.ProxyPassword);
        }

        #endregion

        #region PublicMethods

        public override object AcquireConnection(object txn)
        {
            // The license check runs on every acquire, before any object is returned.
            License.Check(Res.Connections.SugarCrmDisplayName);

            // With retention on, every caller gets the same Connection and so shares its session;
            // Connect on it creates the web-service client only once.
            WelreRio.SugarCrm.Connection res = m_connection;
            if (!RetainSameConnection)
            {
                res = new WelreRio.SugarCrm.Connection();
                // Read only for its side effect: the getter rebuilds m_connectionString with both
                // passwords appended, and the next line copies that full text.
                string ignored = m_connection.ConnectionString;
                res.ConnectionString = m_connection.m_connectionString;
                // Passwords are also set directly, after the parse that the string assignment
                // triggers.
                res.ServerPassword = m_connection.ServerPassword;
                res.ProxyPassword = m_connection.ProxyPassword;
            }
            return res;
        }

        public override void ReleaseConnection(object connection)
        {
            if (null == connection)
            {
                // A null argument refers to the shared instance, which is closed only if a client
                // exists.
                if (m_connection.IsConnected())
                {
                    bool bak = m_connection.RetainSameConnection;
                    // Forcing the flag to false lets the shared session be logged out even when
                    // retention is on; the setter itself already runs Close at this point.
                    m_connection.RetainSameConnection = false;
                    try
                    {
                        m_connection.Close();
                    }
                    finally
                    {
                        // Restored in finally so that a failing logout does not leave the user's
                        // retention choice changed.
                        m_connection.RetainSameConnection = bak;
                    }
                }
            }
            else
            {
                WelreRio.SugarCrm.Connection conn = (WelreRio.SugarCrm.Connection)connection;
                // A copy from AcquireConnection was parsed with RetainSameConnection False, so
                // Close logs it out; the shared instance passed here stays open while retention is
                // on, because Close then does nothing.
                conn.Close();
            }
        }
        #endregion

        #region PublicProperties

        /// <summary>
        /// Hides the base member with a static one that returns the localized text;
        /// Browsable(false) keeps it out of the property grid.
        /// </summary>
        [Browsable(false)]
        public static new string ConnectionDescription
        {
            get { return Res.Connections.SugarCrmConnectionDescription; }
        }

        [Browsable(false)]
        public static new string ConnectionDisplayName
        {
            get { return Res.Connections.SugarCrmDisplayName; }
        }

        /// <summary>
        /// Get returns the settings without passwords; set re-parses the settings from the given
        /// text, so assigning it can replace earlier property edits.
        /// </summary>
        public override string ConnectionString
        {
            get { return m_connection.ConnectionString; }
            set { m_connection.ConnectionString = value; }
        }

        public string ServerHost
        {
            get { return m_connection.ServerHost; }
            set { m_connection.ServerHost = value; }
        }

        public string ServerUser
        {
            get { return m_connection.ServerUser; }
            set { m_connection.ServerUser = value; }
        }

        [PasswordPropertyText(true)]
        public string ServerPassword
        {
            get { return m_connection.ServerPassword; }
            set { m_connection.ServerPassword = value; }
        }

        public int ServerTimeout
        {
            get { return m_connection.ServerTimeout; }
            set { m_connection.ServerTimeout = value; }
        }

        /// <summary>
        /// Setting this to false closes an open shared session through the Connection setter.
        /// </summary>
        public bool RetainSameConnection
        {
            get { return m_connection.RetainSameConnection; }
            set { m_connection.RetainSameConnection = value; }
        }

        public bool Compression
        {
            get { return m_connection.Compression; }
            set { m_connection.Compression = value; }
        }

        public string ProxyHost
        {
            get { return m_connection.ProxyHost; }
            set { m_connection.ProxyHost = value; }
        }

        public int ProxyPort
        {
            get { return m_connection.ProxyPort; }
            set { m_connection.ProxyPort = value; }
        }

        public string ProxyUser
        {
            get { return m_connection.ProxyUser; }
            set { m_connection.ProxyUser = value; }
        }

        [PasswordPropertyText(true)]
        public string ProxyPassword
        {
            get { return m_connection.ProxyPassword; }
            set { m_connection.ProxyPassword = value; }
        }
        #endregion
    }
}
