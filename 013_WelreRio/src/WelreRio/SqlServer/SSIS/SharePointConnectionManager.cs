/*
 * Exposes a SharePoint connection to SSIS by keeping every setting on one Connection instance,
 * which the public properties read and write directly. Saving stores the connection string as one
 * attribute and stores the server password, token and proxy password as separate entries through
 * Utils. Loading restores them with the same split. AcquireConnection returns either that shared
 * instance or a fresh copy of its settings, and ReleaseConnection disposes only the copies.
 */
using System;
using System.ComponentModel;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Xml;
using Microsoft.SqlServer.Dts.Runtime;

namespace WelreRio.SqlServer.SSIS
{
    [DtsConnection(
        ConnectionType = "SHAREPOINT",
        ConnectionContact = "WELRERIO LLC",
        LocalizationType = typeof(SharePointConnectionManager),
        IconResource = "Connections.SharePoint.ico",
        UITypeName = "WelreRio.SqlServer.SSIS.SharePointConnectionManagerUI, WelreRio.SSISPlus.UI.2014, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea")]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class SharePointConnectionManager : ConnectionManagerBase, IDTSComponentPersist
    {
        /// <summary>
        /// This is the only holder of all settings. It is also the instance returned while
        /// RetainSameConnection is on, so callers see later changes made to it.
        /// </summary>
        private WelreRio.SharePoint.Connection m_connection = new WelreRio.SharePoint.Connection();

        public SharePointConnectionManager()
          : base()
        {
        }

        public void LoadFromXML(XmlElement rootElement, IDTSInfoEvents events)
        {
            // Any other root element name is rejected with an exception before any setting
            // changes.
            if (rootElement.Name != "DTS:SharePointConnection")
            {
                throw new Exception(Res.Connections.SharePointInvalidDataNode);
            }

            // GetAttribute returns an empty string when the attribute is absent. The secrets are
            // not part of this value; they are restored afterwards from their own entries.
            this.ConnectionString = rootElement.GetAttribute("ConnectionString", string.Empty);

            m_connection.ServerPassword = Utils.LoadPassword(rootElement, "ServerPassword");
            m_connection.Token = Utils.LoadPassword(rootElement, "Token");
            m_connection.ProxyPassword = Utils.LoadPassword(rootElement, "ProxyPassword");
        }

        public void SaveToXML(XmlDocument doc, IDTSInfoEvents events)
        {
            XmlElement element = doc.CreateElement(string.Empty, "DTS:SharePointConnection", string.Empty);
            // The element is appended as the document root, so the XmlDocument passed in must not
            // already have a document element.
            doc.AppendChild(element);

            XmlAttribute attribute = doc.CreateAttribute("ConnectionString");
            attribute.Value = this.ConnectionString;
            element.Attributes.Append(attribute);

            Utils.SavePassword(element, "ServerPassword", m_connection.ServerPassword);
            Utils.SavePassword(element, "Token", m_connection.Token);
            Utils.SavePassword(element, "ProxyPassword", m_connection.ProxyPassword);
        }

        public override object AcquireConnection(object txn)
        {
            // The license check runs before any connection is returned, for shared and fresh
            // instances alike.
            License.Check(Res.Connections.SharePointDisplayName);

            WelreRio.SharePoint.Connection conn = m_connection;

            // When connections are not retained, each call gets a new Connection with the
            // connection string and the three secrets copied over, so callers do not receive the
            // manager's own instance.
            if (!this.RetainSameConnection)
            {
                conn = new WelreRio.SharePoint.Connection();
                string cs = m_connection.ConnectionString;
                conn.ConnectionString = m_connection.m_connectionString;
                conn.ServerPassword = m_connection.ServerPassword;
                conn.Token = m_connection.Token;
                conn.ProxyPassword = m_connection.ProxyPassword;
            }

            return conn;
        }

        public override void ReleaseConnection(object connection)
        {
            // Disposes any connection it is handed, except the retained shared instance, which
            // stays available for later acquires.
            IDisposable conn = connection as IDisposable;
            if (null != conn && !ReferenceEquals(connection, m_connection))
                conn.Dispose();
        }

        /// <summary>
        /// These properties are static and hidden from the property grid. They return localized
        /// resource text, and the DtsConnection attribute names this class as its LocalizationType.
        /// </summary>
        [Browsable(false)]
        public static string ConnectionDescription
        {
            get { return Res.Connections.SharePointConnectionDescription; }
        }

        [Browsable(false)]
        public static string ConnectionDisplayName
        {
            get { return Res.Connections.SharePointDisplayName; }
        }

        public override string ConnectionString
        {
            get { return m_connection.ConnectionString; }
            set { m_connection.ConnectionString = value; }
        }

        public SharePointConnectionManager.DeploymentTypes DeploymentType
        {
            get { return m_connection.DeploymentType; }
            set { m_connection.DeploymentType = value; }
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

        /// <summary>
        /// This property is write-only, like Token and ProxyPassword, so the secret can be set but
        /// not read back through the manager.
        /// </summary>
        [PasswordPropertyText(true)]
        public string ServerPassword
        {
            set { m_connection.ServerPassword = value; }
        }

        public int ServerTimeout
        {
            get { return m_connection.ServerTimeout; }
            set { m_connection.ServerTimeout = value; }
        }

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

        public bool ConnectionSharing
        {
            get { return m_connection.ConnectionSharing; }
            set { m_connection.ConnectionSharing = value; }
        }

        [PasswordPropertyText(true)]
        public string Token
        {
            set
            {
                // Null becomes empty. Regex.Unescape turns escapes such as \n into a bare line
                // feed. A literal backslash-n left after unescaping becomes @@, and then every @@,
                // including one already in the value, becomes Environment.NewLine before trimming.
                // Example: the input a\\nb becomes a, NewLine, b.
                m_connection.Token = Regex.Unescape(value ?? string.Empty)
                    .Replace(@"\n", @"@@")
                    .Replace(@"@@", Environment.NewLine).Trim();
            }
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
            set { m_connection.ProxyPassword = value; }
        }

        public string ProxyBypassList
        {
            get { return m_connection.ProxyBypassList; }
            set { m_connection.ProxyBypassList = value; }
        }

        public bool ProxyBypassLocal
        {
            get { return m_connection.ProxyBypassLocal; }
            set { m_connection.ProxyBypassLocal = value; }
        }

        /// <summary>
        /// These are the deployment kinds that DeploymentType passes straight to the connection.
        /// Each kind has a fixed number: Premise is 0 and Online is 1.
        /// </summary>
        public enum DeploymentTypes
        {
            Premise = 0,
            Online = 1,
        }
    }
}
