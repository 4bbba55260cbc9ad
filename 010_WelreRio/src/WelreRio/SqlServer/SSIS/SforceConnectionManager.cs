/*
 * SSIS connection manager for the SFORCE connection type that wraps a single SforceConnection held
 * in m_connection, with every instance property delegating to it. Package persistence saves the
 * public ConnectionString, which holds no passwords, and stores both passwords separately through
 * Utils.SavePassword; loading parses the string first and then applies the passwords.
 * AcquireConnection returns the shared SforceConnection while RetainSameConnection is true, and
 * otherwise builds a new one from the full internal connection string so each caller gets its own
 * login.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms.Design;
using System.Xml;
using WelreRio.Sforce;
using Microsoft.SqlServer.Dts.Runtime;

namespace WelreRio.SqlServer.SSIS
{
    [DtsConnection(
        ConnectionType="SFORCE",
        LocalizationType=typeof(SforceConnectionManager),
        ConnectionContact="WELRERIO LLC",
        IconResource= "Connections.Sforce.ico",
        UITypeName="WelreRio.SqlServer.SSIS.SforceConnectionManagerUI, WelreRio.SSISPlus.UI, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea")]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class SforceConnectionManager : ConnectionManagerBase, IDTSComponentPersist
    {
        #region Constructor

        public SforceConnectionManager()
            : base()
        {
        }

        #endregion
        #region IDTSComponentPersist Members

        public void LoadFromXML(XmlElement rootElement, IDTSInfoEvents events)
        {
            // The element name has to match the "ConnectionManager" element that SaveToXML
            // creates; any other root is rejected.
            if (rootElement.Name != "ConnectionManager")
                throw new Exception(Res.Connections.SforceInvalidDataNode);

            // The ConnectionString setter parses every key, keeping current values for keys that
            // are absent, such as the passwords in a saved public string; the passwords are then
            // set from their own entries.
            ConnectionString     = rootElement.GetAttribute("ConnectionString", string.Empty);
            //
            // Handle password
            //
            m_connection.ServerPassword = Utils.LoadPassword(rootElement, "ServerPassword");
            m_connection.ProxyPassword  = Utils.LoadPassword(rootElement, "ProxyPassword");
        }

        public void SaveToXML(XmlDocument doc, IDTSInfoEvents events)
        {
            // The new element becomes the document element, so doc must not already have a root;
            // XmlDocument accepts only one.
            XmlElement rootElement                    = doc.CreateElement(string.Empty, "ConnectionManager", string.Empty);
            doc.AppendChild(rootElement);

            XmlAttribute attrConnectionString           = doc.CreateAttribute("ConnectionString");
            // The public getter omits both passwords, so they are written separately just below.
            attrConnectionString.Value                  = ConnectionString;
            rootElement.Attributes.Append(attrConnectionString);

            //
            // Handle password
            //
            Utils.SavePassword(rootElement, "ServerPassword", m_connection.ServerPassword);
            Utils.SavePassword(rootElement, "ProxyPassword" , m_connection.ProxyPassword);
        }
        #endregion

        #region ConnectionManagerBase Members

        public override object AcquireConnection(object txn)
        {
            // The license check runs before any connection is handed out.
            License.Check(Res.Connections.SforceDisplayName);

            SforceConnection connection = m_connection;

            if (!RetainSameConnection)
            {
                // A new SforceConnection starts with its own defaults and no service, so it logs
                // in on its own when Connect is called.
                connection                 = new SforceConnection();
                // Reading the connection string refreshes the full internal one.
                string publicConnectionString = m_connection.ConnectionString;
                // The getter call just above has refreshed m_connectionString with the passwords,
                // and parsing it here also copies RetainSameConnection=False, so the new
                // connection's Close really disposes its service.
                connection.ConnectionString = m_connection.m_connectionString;
                connection.ServerPassword   = m_connection.ServerPassword;
                connection.ProxyPassword    = m_connection.ProxyPassword;
            }

            // Callers get the SforceConnection itself and call Connect on it to obtain the
            // logged-in service.
            return connection;
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Static text from resources that SSIS reads for the connection type; Browsable(false)
        /// hides it from the property grid.
        /// </summary>
        [Browsable(false)]
        public static string ConnectionDescription
        {
            get { return Res.Connections.SforceConnectionDescription; }
        }

        [Browsable(false)]
        public static string ConnectionDisplayName
        {
            get { return Res.Connections.SforceDisplayName; }
        }

        public override string ConnectionString
        {
            get { return m_connection.ConnectionString; }
            set { m_connection.ConnectionString = value; }
        }

        public string ServerUser
        {
            get { return m_connection.ServerUser; }
            set { m_connection.ServerUser = value; }
        }

        /// <summary>
        /// PasswordPropertyText masks the value when it is shown in a property grid.
        /// </summary>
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

        public string ServerUrl
        {
            get { return m_connection.ServerUrl; }
            set { m_connection.ServerUrl = value; }
        }

        /// <summary>
        /// Setting false passes through to SforceConnection, whose setter closes any open shared
        /// service at once.
        /// </summary>
        public bool RetainSameConnection
        {
            get { return m_connection.RetainSameConnection; }
            set { m_connection.RetainSameConnection = value; }
        }

        public string OrganizationId
        {
            get { return m_connection.OrganizationId; }
            set { m_connection.OrganizationId = value; }
        }

        public string PortalId
        {
            get { return m_connection.PortalId; }
            set { m_connection.PortalId = value; }
        }

        public bool AllowDuplicatesSave
        {
            get { return m_connection.AllowDuplicatesSave; }
            set { m_connection.AllowDuplicatesSave = value; }
        }

        public bool AllowFieldTruncation
        {
            get { return m_connection.AllowFieldTruncation; }
            set { m_connection.AllowFieldTruncation = value; }
        }

        public bool CommitAllOrNone
        {
            get { return m_connection.CommitAllOrNone; }
            set { m_connection.CommitAllOrNone = value; }
        }

        public string AssignmentRule
        {
            get { return m_connection.AssignmentRule; }
            set { m_connection.AssignmentRule = value; }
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

        #region Fields

        /// <summary>
        /// Created together with the manager and never replaced; it holds every setting and, while
        /// retaining, the shared login.
        /// </summary>
        SforceConnection m_connection = new SforceConnection();

        #endregion
    }
}
