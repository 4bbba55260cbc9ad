/*
 * Exposes the Jabber connection to SSIS as a connection manager of type "JABBER", forwarding every
 * property to one JabberConnection kept for the manager's lifetime. Saving writes the connection
 * string, which leaves out the passwords, as an attribute and stores the two passwords through
 * Utils.SavePassword. Loading reverses those steps. AcquireConnection returns either the shared
 * wrapper or, when RetainSameConnection is off, a fresh copy built from the full settings. Callers
 * receive the wrapper, not an open client, and must call Connect themselves.
 */
using System;
using System.ComponentModel;
using System.Xml;
using Microsoft.SqlServer.Dts.Runtime;

namespace WelreRio.SqlServer.SSIS
{
    [DtsConnection(
    ConnectionType = "JABBER",
    LocalizationType = typeof(JabberConnectionManager),
    ConnectionContact = "WELRERIO LLC",
    IconResource = "Connections.Jabber.ico",
    UITypeName = "WelreRio.SqlServer.SSIS.JabberConnectionManagerUI, WelreRio.SSISPlus.UI.2014, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea"
    )]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class JabberConnectionManager : ConnectionManagerBase, IDTSComponentPersist
    {
        #region Enumerations
        /// <summary>
        /// Member order fixes the ints used through IJabberConnection and the zero that
        /// SetProperties tests: Socket and None are 0.
        /// </summary>
        public enum ConnectionTypes
        {
            Socket,
            HTTP_Polling,
            HTTP_Binding
        }

        public enum ProxyTypes
        {
            None,
            SOCKS4,
            SOCKS5,
            HTTP
        }
        #endregion

        #region Fields
        /// <summary>
        /// Created with the manager and shared by all property accessors and by every
        /// AcquireConnection call while RetainSameConnection is on.
        /// </summary>
        private JabberConnection m_connection = new JabberConnection();
        #endregion

        #region Constructors
        public JabberConnectionManager() : base()
        {
        }
        #endregion

        #region Methods

        #region IDTSComponentPersist
        public void LoadFromXML(System.Xml.XmlElement rootElement, IDTSInfoEvents events)
        {
            // Only an element named "Connection", as written by SaveToXML, is accepted.
            if(rootElement.Name != "Connection")
            {
                throw new Exception(Res.Connections.JabberInvalidDataNode);
            }

            ConnectionString = rootElement.GetAttribute("String", string.Empty);
            // Passwords are assigned after the string, so parsing it cannot overwrite them.
            m_connection.ServerPassword = Utils.LoadPassword(rootElement, "Password");
            m_connection.ProxyPassword = Utils.LoadPassword(rootElement, "ProxyPassword");
        }

        public void SaveToXML(XmlDocument doc, IDTSInfoEvents events)
        {
            XmlElement rootElement = doc.CreateElement(string.Empty, "Connection", string.Empty);
            // An XmlDocument may hold only one root element, so this expects an empty document.
            doc.AppendChild(rootElement);

            XmlAttribute connAttr = doc.CreateAttribute("String");
            // The getter leaves out both passwords, which are stored separately below.
            connAttr.Value = this.ConnectionString;
            rootElement.Attributes.Append(connAttr);

            Utils.SavePassword(rootElement, "Password", m_connection.ServerPassword);
            Utils.SavePassword(rootElement, "ProxyPassword", m_connection.ProxyPassword);
        }
        #endregion

        public override object AcquireConnection(object txn)
        {
            // The license check runs on every call, before either path hands out a connection.
            License.Check(Res.Connections.JabberDisplayName, null);

            JabberConnection connection = m_connection;
            if (!RetainSameConnection)
            {
                connection = new JabberConnection();

                // Reading the getter refreshes m_connectionString with the current settings and
                // both passwords before it is copied.
                string currentConnectionString = this.m_connection.ConnectionString; 
                // The copy parses the full string through its own setter. The passwords are then
                // set directly as well, so they match the shared connection.
                connection.ConnectionString = this.m_connection.m_connectionString;
                connection.ServerPassword = m_connection.ServerPassword;
                connection.ProxyPassword = m_connection.ProxyPassword;
            }

            return connection;
        }

        #endregion

        #region Properties
        [Browsable(false)]
        public static string ConnectionDescription
        {
            get { return Res.Connections.JabberConnectionDescription; }
        }

        [Browsable(false)]
        public static string ConnectionDisplayName
        {
            get { return Res.Connections.JabberDisplayName; }
        }

        public override string ConnectionString
        {
            get { return m_connection.ConnectionString; }
            set { m_connection.ConnectionString = value; }
        }

        public int ServerPort
        {
            get { return m_connection.ServerPort; }
            set { m_connection.ServerPort = value; }
        }

        public string ServerUser
        {
            get { return m_connection.ServerUser; }
            set { m_connection.ServerUser = value; }
        }

        /// <summary>
        /// Setter only, so this class never reads the secret back out; ProxyPassword follows the
        /// same pattern.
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

        public string NetworkHost
        {
            get { return m_connection.NetworkHost; }
            set { m_connection.NetworkHost = value; }
        }

        public bool UsePlainText
        {
            get { return m_connection.UsePlainText; }
            set { m_connection.UsePlainText = value; }
        }

        public bool UseSSL
        {
            get { return m_connection.UseSSL; }
            set { m_connection.UseSSL = value; }
        }

        public ConnectionTypes ConnectionType
        {
            get { return m_connection.ConnectionType; }
            set { m_connection.ConnectionType = value; }
        }

        public string PollingURL
        {
            get { return m_connection.PollingURL; }
            set { m_connection.PollingURL = value; }
        }

        public bool RetainSameConnection
        {
            get { return m_connection.RetainSameConnection; }
            set { m_connection.RetainSameConnection = value; }
        }

        public ProxyTypes ProxyType
        {
            get { return m_connection.ProxyType; }
            set { m_connection.ProxyType = value; }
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
        #endregion
    }
}
