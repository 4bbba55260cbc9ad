/*
 * Exposes an Exchange connection as an SSIS connection manager. Every property forwards to one
 * ExchangeConnection held in m_connection, so the designer, the XML persistence methods and
 * AcquireConnection all read and write the same state. LoadFromXML and SaveToXML keep the
 * connection string as a plain attribute and the secret values through the Utils password helpers.
 * AcquireConnection hands out either that shared instance or a fresh copy, depending on
 * RetainSameConnection. ReleaseConnection disposes the copies but leaves the shared instance
 * alone.
 */
using System;
using Microsoft.SqlServer.Dts.Runtime;
using System.ComponentModel;
using System.Xml;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Registers the class with SSIS as the connection type "EXCHANGE", with its icon and designer
    /// UI type. It also points LocalizationType at this class, whose static description and
    /// display-name properties supply the localized strings.
    /// </summary>
    [DtsConnection(ConnectionContact = "WELRERIO LLC", ConnectionType = "EXCHANGE", IconResource = "Connections.Exchange.ico", LocalizationType = typeof(ExchangeConnectionManager), UITypeName = "WelreRio.SqlServer.SSIS.ExchangeConnectionManagerUI, WelreRio.SSISPlus.UI.2014, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea")]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class ExchangeConnectionManager : ConnectionManagerBase, IDTSComponentPersist
    {
        public enum DeploymentTypes
        {
            Premise, Online,
            /// <summary>
            /// Not given: InitConnectionProperties keeps the current type.
            /// </summary>
            Unknown
        }

        /// <summary>
        /// Created together with the manager and never replaced. All property getters and setters,
        /// persistence and acquisition go through this one object.
        /// </summary>
        readonly ExchangeConnection m_connection = new ExchangeConnection();

        public ExchangeConnectionManager()
        {
        }

        public void LoadFromXML(XmlElement rootElement, IDTSInfoEvents events)
        {
            // The root name must match the element name SaveToXML writes. Otherwise the method
            // throws before any state is changed.
            if (rootElement.Name != "ExchangeConnectionManager")
                throw new Exception(Res.Connections.ExchangeInvalidDataNode);

            ConnectionString = rootElement.GetAttribute("ConnectionString", string.Empty);

            // The passwords are persisted in their own encrypted attributes, separate from the
            // connection string.
            m_connection.ServerPassword = Utils.LoadPassword(rootElement, "ServerPasswordEncrypted");

            var proxyUser = Utils.LoadPassword(rootElement, "ProxyUserEncrypted");
            // A missing or empty value leaves the current user as it is. The two password values,
            // by contrast, are assigned whatever LoadPassword returns.
            if (!string.IsNullOrEmpty(proxyUser))
                m_connection.ServerUser = proxyUser;

            m_connection.ProxyPassword = Utils.LoadPassword(rootElement, "ProxyPasswordEncrypted");
        }

        public void SaveToXML(XmlDocument doc, IDTSInfoEvents events)
        {
            // The element has an empty prefix and namespace and is appended directly to the
            // document as its root. An XmlDocument accepts only one document element, so the
            // document passed in must not already have one.
            var metadataElement = doc.CreateElement(string.Empty, "ExchangeConnectionManager", string.Empty);
            doc.AppendChild(metadataElement);

            var attribute = doc.CreateAttribute("ConnectionString");
            attribute.Value = ConnectionString;
            metadataElement.Attributes.Append(attribute);

            Utils.SavePassword(metadataElement, "ServerPasswordEncrypted", m_connection.ServerPassword);
            Utils.SavePassword(metadataElement, "ProxyUserEncrypted", m_connection.ServerUser);
            Utils.SavePassword(metadataElement, "ProxyPasswordEncrypted", m_connection.ProxyPassword);
        }

        public override object AcquireConnection(object txn)
        {
            // The license check runs on every acquisition, before either branch is taken.
            License.Check(Res.Connections.ExchangeDisplayName);

            ExchangeConnection conn;
            if (RetainSameConnection)
            {
                conn = m_connection;
            }
            else
            {
                // Only the stored connection-string field and the two passwords are copied onto
                // the new instance. The caller owns it and gives it back through
                // ReleaseConnection, which disposes it.
                conn = new ExchangeConnection();
                var cs = m_connection.ConnectionString;
                conn.ConnectionString = m_connection.m_connectionString;
                conn.ServerPassword = m_connection.ServerPassword;
                conn.ProxyPassword = m_connection.ProxyPassword;
            }
            return conn;
        }

        /// <summary>
        /// Disposes whatever disposable object is passed in, except the shared instance handed out
        /// when RetainSameConnection is set.
        /// </summary>
        public override void ReleaseConnection(object connection)
        {
            if (connection is IDisposable disposableConnection && !ReferenceEquals(connection, m_connection))
                disposableConnection.Dispose();
        }

        /// <summary>
        /// These are static and hidden from the property grid, and are read through the
        /// LocalizationType named in the class attribute.
        /// </summary>
        [Browsable(false)]
        public static string ConnectionDescription
        {
            get { return Res.Connections.ExchangeConnectionDescription; }
        }

        [Browsable(false)]
        public static string ConnectionDisplayName
        {
            get { return Res.Connections.ExchangeDisplayName; }
        }

        public override string ConnectionString
        {
            get { return m_connection.ConnectionString; }
            set { m_connection.ConnectionString = value; }
        }

        public DeploymentTypes DeploymentType
        {
            get { return m_connection.DeploymentType; }
            set { m_connection.DeploymentType = value; }
        }

        public bool AutoDiscover
        {
            get { return m_connection.AutoDiscover; }
            set { m_connection.AutoDiscover = value; }
        }

        public string ServerHost
        {
            get { return m_connection.ServerHost; }
            set { m_connection.ServerHost = value; }
        }

        public string TokenStoreType
        {
            get { return m_connection.TokenStoreType; }
            set { m_connection.TokenStoreType = value; }
        }

        /// <summary>
        /// This property is write-only and masked in the property grid. The value lives in
        /// m_connection and is written to XML by SaveToXML.
        /// </summary>
        [PasswordPropertyText(true)]
        public string ServerUser
        {
            set { m_connection.ServerUser = value; }
        }

        public string TokenId
        {
            get { return m_connection.TokenId; }
            set { m_connection.TokenId = value; }
        }

        [PasswordPropertyText(true)]
        public string ServerPassword
        {
            set { m_connection.ServerPassword = value; }
        }

        public string Mailbox
        {
            get { return m_connection.Mailbox; }
            set { m_connection.Mailbox = value; }
        }

        public int ServerTimeout
        {
            get { return m_connection.ServerTimeout; }
            set { m_connection.ServerTimeout = value; }
        }

        /// <summary>
        /// AcquireConnection reads this flag to decide between the shared and the copied
        /// connection.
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

        public string ImpersonatedUser
        {
            get { return m_connection.ImpersonatedUser; }
            set { m_connection.ImpersonatedUser = value; }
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
    }
}
