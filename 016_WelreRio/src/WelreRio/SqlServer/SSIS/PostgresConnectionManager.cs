/*
 * Builds an SSIS connection manager for PostgreSQL that keeps its settings in one private
 * connection object and exposes them as package properties. LoadFromXML and SaveToXML persist the
 * connection string as an attribute of a single root element. The password is stored separately
 * through Utils, but only in password, Entra and AWS modes. AcquireConnection gives each caller a
 * fresh connection built from the stored string and password, after a license check.
 * ReleaseConnection disposes the object it is given, or the shared object when given null.
 */
using Microsoft.SqlServer.Dts.Runtime;
using System;
using System.ComponentModel;
using System.Xml;


namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// ConnectionType is the name SSIS uses to find this manager, and UITypeName names the editor
    /// type by its full strong name in another assembly.
    /// </summary>
    [DtsConnection(
    ConnectionType = "POSTGRESQL",
    LocalizationType = typeof(PostgresConnectionManager),
    ConnectionContact = "WELRERIO LLC",
    IconResource = "Connections.PostgreSQL.ico",
    UITypeName = "WelreRio.SqlServer.SSIS.PostgreSQLConnectionManagerUI, WelreRio.SSISPlus.UI.2016, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea"
    ), EditorBrowsable(EditorBrowsableState.Never)]
    public class PostgresConnectionManager : ConnectionManagerBase, Microsoft.SqlServer.Dts.Runtime.IDTSComponentPersist
    {
        /// <summary>
        /// The numeric order matters: LoadFromXML converts the stored integer from the connection
        /// string back to this enum, so a stored 2 reads as AmazonWebServicesIam and reordering
        /// would change what saved packages mean.
        /// </summary>
        public enum PostgresAuthMode
        {
            [Description("Password")]Password, 
            [Description("Google Cloud IAM")]GoogleCloudIam, 
            [Description("AWS IAM")]AmazonWebServicesIam, 
            [Description("Microsoft Entra ID")]AzureEntra
        };
        public enum SSLMode
        {
            Disable,
            Prefer,
            Require
        };

        /// <summary>
        /// A static constructor runs before any instance field initializer, so assembly loading
        /// from the install folder is set up before m_connection is created.
        /// </summary>
        static PostgresConnectionManager()
        {
            AssemblyResolver.InitLoadingFromInstallFolder();
        }

        /// <summary>
        /// Every property accessor, the persistence methods and AcquireConnection read or write
        /// this one object.
        /// </summary>
        private WelreRio.PostgreSQL.Connection m_connection = new WelreRio.PostgreSQL.Connection();

        #region IDTSComponentPersist Members

        public PostgresConnectionManager()
        {
        }

        public void LoadFromXML(XmlElement rootElement, IDTSInfoEvents events)
        {
            // A wrong root element throws before any state is changed.
            if (rootElement.Name != Res.Connections.PostgresXMLNode)
                throw new Exception(Res.Connections.PostgreSQLInvalidDataNode);
            // GetAttribute returns an empty string when the attribute is absent, so a missing
            // value clears the connection string.
            var cs = rootElement.GetAttribute(Res.Connections.PostgresConnectionStringProperty, string.Empty);
            ConnectionString = cs;
            // The mode is parsed from the connection string itself, and defaults to Password when
            // the parameter is absent.
            var mode = (PostgresAuthMode)Convert.ToInt32(Utils.GetParameter(cs, Res.Connections.PostgresAuthenticationModeProperty, PostgresAuthMode.Password));
            switch (mode)
            {
                case PostgresAuthMode.Password:
                case PostgresAuthMode.AzureEntra:
                case PostgresAuthMode.AmazonWebServicesIam:
                    // The separately saved password wins. If it is empty, the password embedded in
                    // the connection string is used instead.
                    m_connection.Password = Utils.LoadPassword(rootElement, Res.Connections.PostgresPasswordProperty);
                    if (string.IsNullOrEmpty(m_connection.Password))
                        m_connection.Password = Utils.GetParameter(cs, Res.Connections.PostgresPasswordProperty, string.Empty);
                    break;
                // GoogleCloudIam, and any integer without a named member, leaves the password
                // empty.
                default:
                    m_connection.Password = string.Empty;
                    break;
            }
        }

        public void SaveToXML(XmlDocument doc, IDTSInfoEvents events)
        {
            XmlElement rootElement = doc.CreateElement(string.Empty, Res.Connections.PostgresXMLNode, string.Empty);
            doc.AppendChild(rootElement);

            XmlAttribute attribute = doc.CreateAttribute(Res.Connections.PostgresConnectionStringProperty);
            attribute.Value = ConnectionString;
            rootElement.Attributes.Append(attribute);

            // This branch uses the current AuthMode property rather than the parsed string. Modes
            // not listed, such as GoogleCloudIam, write no password element.
            switch (m_connection.AuthMode)
            {
                case PostgresAuthMode.Password:
                case PostgresAuthMode.AzureEntra:
                case PostgresAuthMode.AmazonWebServicesIam:
                    Utils.SavePassword(rootElement, Res.Connections.PostgresPasswordProperty, m_connection.Password);
                    break;
            }
        }
        #endregion

        public override object AcquireConnection(object txn)
        {
            License.Check(Res.Connections.PostgresSQLDisplayName, null);

            // The caller owns this new object and should return it through ReleaseConnection.
            var c = new WelreRio.PostgreSQL.Connection();

            c.ConnectionString = m_connection.m_connectionString;

            // For GoogleCloudIam no password is copied onto the new connection.
            switch (m_connection.AuthMode)
            {
                case PostgresAuthMode.Password:
                case PostgresAuthMode.AzureEntra:
                case PostgresAuthMode.AmazonWebServicesIam:
                    c.Password = m_connection.Password;
                    break;
            }

            return c;
        }

        public override void ReleaseConnection(object connection)
        {
            // A null argument means the shared object, which is disposed only if it is connected.
            if (connection == null)
            {
                if (m_connection.IsConnected())
                {
                    var b = m_connection.RetainSameConnection;
                    // RetainSameConnection is cleared around Dispose and restored in finally, so
                    // the user's setting survives even if Dispose throws.
                    m_connection.RetainSameConnection = false;
                    try
                    {
                        m_connection.Dispose();
                    }
                    finally 
                    {
                        m_connection.RetainSameConnection = b;
                    }
                }
            }
            else
            {
                ((WelreRio.PostgreSQL.Connection)connection).Dispose();
            }
        }

        /// <summary>
        /// Hidden from the property grid; these static strings supply the manager's description and
        /// display name.
        /// </summary>
        [Browsable(false)]
        public static string ConnectionDescription
        {
            get
            {
                return Res.Connections.PostgreSQLConnectionDescription;
            }
        }
        [Browsable(false)]
        public static string ConnectionDisplayName
        {
            get
            {
                return Res.Connections.PostgresSQLDisplayName;
            }
        }

        #region Connection properties
        public override string ConnectionString { get { return m_connection.ConnectionString; } set { m_connection.ConnectionString = value; } }

        public PostgresAuthMode AuthMode { get { return m_connection.AuthMode; } set { m_connection.AuthMode = value; } }
        
        public string Host { get { return m_connection.Host; } set { m_connection.Host = value; } }
        
        public int Port { get { return m_connection.Port; } set { m_connection.Port = value; } }
        
        public string Database { get { return m_connection.Database; } set { m_connection.Database = value; } }
        
        public string Username { get { return m_connection.Username; } set { m_connection.Username = value; } }
        
        /// <summary>
        /// This property is write-only, so the value is never readable from the property grid.
        /// Password, Entra_ClientSecret and AWS_SecretKey all write the same field, and the last
        /// one set wins.
        /// </summary>
        [PasswordPropertyText(true)]
        public string Password { set { m_connection.Password = value; } }
        
        /// <summary>
        /// ClientID is shared with GC_ClientEmail, so each getter shows it only in its own mode. In
        /// GoogleCloudIam mode, GC_ClientEmail returns the value and Entra_ClientID returns empty.
        /// </summary>
        public string Entra_ClientID { get { return m_connection.AuthMode != PostgresAuthMode.AzureEntra ? string.Empty : m_connection.ClientID; } set { m_connection.ClientID = value; } }
        
        public string Entra_TenantID { get { return m_connection.TenantID; } set { m_connection.TenantID = value; } }

        [PasswordPropertyText(true)]
        public string Entra_ClientSecret { set { m_connection.Password = value; } }

        public string GC_KeyFile { get { return m_connection.KeyFile; } set { m_connection.KeyFile = value; } }

        public string GC_ClientEmail { get { return m_connection.AuthMode != PostgresAuthMode.GoogleCloudIam ? string.Empty : m_connection.ClientID; } set { m_connection.ClientID = value; } }
        

        [PasswordPropertyText(true)]
        public string AWS_SecretKey { set { m_connection.Password = value; } }
        
        public string AWS_AccessKey { get { return m_connection.AccessKey; } set { m_connection.AccessKey = value; } }
        
        /// <summary>
        /// Region has no setter here, so it cannot be set through this manager's properties.
        /// </summary>
        public string AWS_Region { get { return m_connection.Region; } }
        
        public int TimeoutSeconds { get { return m_connection.TimeoutSeconds; } set { m_connection.TimeoutSeconds = value; } }
        
        public int CommandTimeoutSeconds { get { return m_connection.CommandTimeoutSeconds; } set { m_connection.CommandTimeoutSeconds = value; } }
        
        public bool RetainSameConnection { get { return m_connection.RetainSameConnection; } set { m_connection.RetainSameConnection = value; } }
        
        public bool Pooling { get { return m_connection.Pooling; } set { m_connection.Pooling = value; } }
        
        public int MinPoolSize { get { return m_connection.MinPoolSize; } set { m_connection.MinPoolSize = value; } }
        
        public int MaxPoolSize { get { return m_connection.MaxPoolSize; } set { m_connection.MaxPoolSize = value; } }
        
        /// <summary>
        /// SSL mode is passed through as a free string, not as the SSLMode enum.
        /// </summary>
        public string SslMode { get { return m_connection.SslMode; } set { m_connection.SslMode = value; } }
        
        public int KeepAliveSeconds { get { return m_connection.KeepAliveSeconds; } set { m_connection.KeepAliveSeconds = value; } }
        #endregion
    }
}
