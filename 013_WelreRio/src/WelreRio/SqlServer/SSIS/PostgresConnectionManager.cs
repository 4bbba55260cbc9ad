/*
 * Exposes a PostgreSQL connection to SSIS as a connection manager whose settings all live in one
 * held Connection object, m_connection. Nearly every designer property reads or writes straight
 * through to that object, so the connection string and the typed fields share state. LoadFromXML
 * restores the connection string from the package XML, then restores the password separately
 * according to the auth mode. SaveToXML writes the connection string and, for modes that use a
 * secret, the password. AcquireConnection builds a new Connection from the held string and
 * password for each caller, and ReleaseConnection disposes either that object or the held one.
 */
using System;
using System.Linq;
using System.Xml;
using Microsoft.SqlServer.Dts.Runtime;
using System.ComponentModel;
using System.Data.Common;
using System.Data.SqlClient;
using WelreRio.PostgreSQL;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Registers the class with SSIS under the connection type POSTGRESQL and names the designer
    /// editor class loaded from another assembly; EditorBrowsable hides the type from code
    /// completion.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    [DtsConnection(
        ConnectionType = "POSTGRESQL",
        IconResource = "Connections.PostgreSQL.ico",
        LocalizationType = typeof(PostgresConnectionManager),
        ConnectionContact = "WELRERIO LLC",
        UITypeName = "WelreRio.SqlServer.SSIS.PostgreSQLConnectionManagerUI, WelreRio.SSISPlus.UI.2014, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea"
        )]

    public class PostgresConnectionManager : ConnectionManagerBase, IDTSComponentPersist
    {
        /// <summary>Names of the element, attribute and password entry in the saved connection XML.</summary>
        internal static class DataElements
        {
            /// <summary>
            /// Root element name that SaveToXML writes and LoadFromXML requires; any other root
            /// name makes loading throw.
            /// </summary>
            public const string ConnectionElement = "PostgresConnectionManager";
            public const string ConnectionStringAttribute = "ConnectionString";
            /// <summary>
            /// Used both as the key of the saved password entry and as the connection-string
            /// parameter that LoadFromXML falls back to.
            /// </summary>
            public const string Password = "Password";
        }

        /// <summary>
        /// Runs once, before the first instance is created or a static member is used, so the
        /// resolver is set up before any instance's Connection field is initialized.
        /// </summary>
        static PostgresConnectionManager()
        {
            AssemblyResolver.InitLoadingFromInstallFolder();
        }

        /// <summary>
        /// Holds every design-time setting; the properties below forward to it, and
        /// ReleaseConnection(null) disposes it.
        /// </summary>
        private Connection m_connection = new Connection();

        public PostgresConnectionManager()
            : base()
        {
        }

        /// <summary>
        /// Overrides the base connection string with m_connection's string; LoadFromXML sets it
        /// before the password is restored, and SaveToXML persists it as an attribute.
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
        #region properties

        /// <summary>
        /// Auth Mode
        /// </summary>
        public PostgresAuthMode AuthMode
        {
            get
            {
                return m_connection.AuthMode;
            }
            set
            {
                m_connection.AuthMode = value;
            }
        }

        /// <summary>
        /// Server name.
        /// </summary>
        public string Host
        {
            get
            {
                return m_connection.Host;
            }
            set
            {
                m_connection.Host = value;
            }
        }

        /// <summary>
        /// Server Port.
        /// </summary>
        public int Port
        {
            get
            {
                return m_connection.Port;
            }
            set
            {
                m_connection.Port = value;
            }
        }
        /// <summary>
        /// Database name.
        /// </summary>
        public string Database
        {
            get
            {
                return m_connection.Database;
            }
            set
            {
                m_connection.Database = value;
            }
        }
        /// <summary>
        /// Username.
        /// </summary>
        public string Username
        {
            get
            {
                return m_connection.Username;
            }
            set
            {
                m_connection.Username = value;
            }
        }
        /// <summary>
        /// Password.
        /// </summary>
        [PasswordPropertyText(true)]
        public string Password
        {
            // Having only a setter means the value cannot be read back through this property;
            // PasswordPropertyText masks it in the property grid.
            set
            {
                m_connection.Password = value;
            }
        }

        /// <summary>
        /// Microsoft Entra Client ID.
        /// </summary>
        public string Entra_ClientID
        {
            get
            {
                // ClientID is shared with GC_ClientEmail, so this returns empty unless the mode is
                // AzureEntra, keeping a Google client email from showing as an Entra client ID.
                if (m_connection.AuthMode != PostgresAuthMode.AzureEntra)
                    return string.Empty;
                return m_connection.ClientID;
            }
            set
            {
                m_connection.ClientID = value;
            }
        }

        /// <summary>
        /// Microsoft Entra Tenant ID.
        /// </summary>
        public string Entra_TenantID
        {
            get
            {
                return m_connection.TenantID;
            }
            set
            {
                m_connection.TenantID = value;
            }
        }

        /// <summary>
        /// Microsoft Entra Client Secret.
        /// </summary>
        [PasswordPropertyText(true)]
        public string Entra_ClientSecret
        {
            set
            {
                // Writes the same Password field as Password and AWS_SecretKey, so whichever of
                // the three is set last wins; it is persisted under the Password entry.
                m_connection.Password = value;
            }
        }

        /// <summary>
        /// Google Cloud service account json configuration file full name.
        /// </summary>
        public string GC_KeyFile
        {
            get
            {
                return m_connection.KeyFile;
            }
            set
            {
                m_connection.KeyFile = value;
            }
        }
        /// <summary>
        /// Google Cloud client email.
        /// </summary>
        public string GC_ClientEmail
        {
            get
            {
                // Mirrors Entra_ClientID: the shared ClientID is shown only when the mode is
                // GoogleCloudIam, otherwise empty.
                if (m_connection.AuthMode != PostgresAuthMode.GoogleCloudIam)
                    return string.Empty;
                return m_connection.ClientID;
            }
            set
            {
                m_connection.ClientID = value;
            }
        }

        /// <summary>
        /// AWS IAM secret key.
        /// </summary>
        [PasswordPropertyText(true)]
        public string AWS_SecretKey
        {
            set
            {
                m_connection.Password = value;
            }
        }
        /// <summary>
        /// AWS IAM access key.
        /// </summary>
        public string AWS_AccessKey
        {
            get
            {
                return m_connection.AccessKey;
            }
            set
            {
                m_connection.AccessKey = value;
            }
        }
        /// <summary>
        /// AWS region.
        /// </summary>
        public string AWS_Region
        {
            // Has no setter, so the region can only come from m_connection, not be set through
            // this property.
            get
            {
                return m_connection.Region;
            }
        }

        /// <summary>
        /// Specifies the connection timeout in seconds.
        /// </summary>
        public int TimeoutSeconds
        {
            get
            {
                return m_connection.TimeoutSeconds;
            }
            set
            {
                m_connection.TimeoutSeconds = value;
            }
        }

        /// <summary>
        /// Specifies the command timeout in seconds.
        /// </summary>
        public int CommandTimeoutSeconds
        {
            get
            {
                return m_connection.CommandTimeoutSeconds;
            }
            set
            {
                m_connection.CommandTimeoutSeconds = value;
            }
        }

        /// <summary>
        /// Specifies if this connection is shared across package.
        /// </summary>
        public bool RetainSameConnection
        {
            // ReleaseConnection turns this flag off for the duration of its Dispose call and then
            // restores it.
            get
            {
                return m_connection.RetainSameConnection;
            }
            set
            {
                m_connection.RetainSameConnection = value;
            }
        }

        /// <summary>
        /// Specifies whether pooling is enabled or disabled.
        /// </summary>
        public bool Pooling
        {
            get
            {
                return m_connection.Pooling;
            }
            set
            {
                m_connection.Pooling = value;
            }
        }
        /// <summary>
        /// Minimum pool size.
        /// </summary>
        public int MinPoolSize
        {
            get
            {
                return m_connection.MinPoolSize;
            }
            set
            {
                m_connection.MinPoolSize = value;
            }
        }
        /// <summary>
        /// Maximum pool size.
        /// </summary>
        public int MaxPoolSize
        {
            get
            {
                return m_connection.MaxPoolSize;
            }
            set
            {
                m_connection.MaxPoolSize = value;
            }
        }

        /// <summary>
        /// SSL Mode.
        /// </summary>
        public string SslMode
        {
            get
            {
                return m_connection.SslMode;
            }
            set
            {
                m_connection.SslMode = value;
            }
        }

        /// <summary>
        /// Specifies the keep alive packet send interval in seconds.
        /// </summary>
        public int KeepAliveSeconds
        {
            get
            {
                return m_connection.KeepAliveSeconds;
            }
            set
            {
                m_connection.KeepAliveSeconds = value;
            }
        }

        /// <summary>
        /// Static and hidden from the property grid; returns localized text from the resource
        /// class.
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
        #endregion
        #region IDTSComponentPersist Members

        public void LoadFromXML(System.Xml.XmlElement rootElement, IDTSInfoEvents events)
        {
            // Rejects XML that was not written by SaveToXML, throwing with a localized message.
            if (rootElement.Name != DataElements.ConnectionElement)
            {
                throw new System.Exception(Res.Connections.PostgreSQLInvalidDataNode);
            }

            // XmlElement.GetAttribute returns an empty string when the attribute is missing, so
            // the connection string then becomes empty rather than null.
            string form_ConnectionString = rootElement.GetAttribute(DataElements.ConnectionStringAttribute, string.Empty);
            ConnectionString = form_ConnectionString;

            // Mode is read from the PostgresAuthMode parameter of the string, defaulting to 0.
            // Enum values follow declaration order: Password 0, GoogleCloudIam 1,
            // AmazonWebServicesIam 2, AzureEntra 3. A string without the parameter yields 0, i.e.
            // Password, so a password is loaded; a value of 3 selects AzureEntra.
            PostgresAuthMode savedIntegratedSecurity = (PostgresAuthMode)Convert.ToInt32(Utils.GetParameter(form_ConnectionString, "PostgresAuthMode", 0));
            switch (savedIntegratedSecurity)
            {
                case PostgresAuthMode.Password:
                case PostgresAuthMode.AzureEntra:
                case PostgresAuthMode.AmazonWebServicesIam:
                    // The password entry saved in the XML takes priority; only when it is null or
                    // empty is the Password parameter inside the connection string used instead.
                    m_connection.Password = Utils.LoadPassword(rootElement, DataElements.Password);

                    if (String.IsNullOrEmpty(m_connection.Password))
                        m_connection.Password = Utils.GetParameter(form_ConnectionString, DataElements.Password, string.Empty);
                    break;
                default:
                    // GoogleCloudIam and any unlisted number clear the password so no earlier
                    // secret is kept.
                    m_connection.Password = string.Empty;
                    break;
            }
        }

        public void SaveToXML(System.Xml.XmlDocument doc, IDTSInfoEvents events)
        {
            // The element has no prefix or namespace and becomes the document's root, so doc must
            // not already have a document element, since XmlDocument allows only one.
            System.Xml.XmlElement connectionManagerElement = doc.CreateElement(string.Empty, DataElements.ConnectionElement, string.Empty);
            doc.AppendChild(connectionManagerElement);

            System.Xml.XmlAttribute connectionStringAttr = doc.CreateAttribute(DataElements.ConnectionStringAttribute);
            connectionStringAttr.Value = ConnectionString;
            connectionManagerElement.Attributes.Append(connectionStringAttr);

            // Saves a password only for the same three modes LoadFromXML restores one for, so load
            // and save stay symmetric.
            if (m_connection.AuthMode == PostgresAuthMode.Password ||
                m_connection.AuthMode == PostgresAuthMode.AzureEntra ||
                m_connection.AuthMode == PostgresAuthMode.AmazonWebServicesIam)
                Utils.SavePassword(connectionManagerElement, DataElements.Password, m_connection.Password);
        }

        #endregion

        public override object AcquireConnection(object txn)
        {
            // Checked on every acquisition, before any Connection is created.
            License.Check(Res.Connections.PostgresSQLDisplayName, null);

            // Create and return client reference object
            Connection conn = new Connection();
            // Each call gets a new Connection, so callers never receive m_connection itself; the
            // password is copied separately, and only for the modes that use one, matching
            // SaveToXML.
            conn.ConnectionString = m_connection.m_connectionString;

            if (m_connection.AuthMode == PostgresAuthMode.Password ||
                m_connection.AuthMode == PostgresAuthMode.AzureEntra ||
                m_connection.AuthMode == PostgresAuthMode.AmazonWebServicesIam)
                conn.Password = m_connection.Password;

            // The caller owns the returned object and hands it back to ReleaseConnection, which
            // disposes it.
            return conn;
        }

        /// <summary>
        /// A non-null argument must be a Connection, as returned by AcquireConnection; anything
        /// else throws InvalidCastException at the cast.
        /// </summary>
        public override void ReleaseConnection(object connection)
        {
            // Null means release everything held here, which is only m_connection, and only when
            // it reports being connected.
            if (connection == null)
            {
                // Release all connections
                if (m_connection.IsConnected())
                {
                    bool retainSameConnection = m_connection.RetainSameConnection;
                    // Dispose runs with the flag off. The finally block restores the saved value
                    // even if Dispose throws, so the user's setting survives the release.
                    m_connection.RetainSameConnection = false;
                    try
                    {
                        m_connection.Dispose();
                    }
                    finally
                    {
                        m_connection.RetainSameConnection = retainSameConnection;
                    }
                }
            }
            else
            {
                ((Connection)connection).Dispose();
            }
        }

        /// <summary>
        /// Specifies authentication mode for the connection.
        /// </summary>
        public enum PostgresAuthMode
        {
            /// <summary>
            /// Password
            /// </summary>
            [Description("Password")]
            Password,
            /// <summary>
            /// Google Cloud IAM.
            /// </summary>
            [Description("Google Cloud IAM")]
            GoogleCloudIam,
            /// <summary>
            /// AWS IAM.
            /// </summary>
            [Description("AWS IAM")]
            AmazonWebServicesIam,
            /// <summary>
            /// Microsoft Entra ID
            /// </summary>
            [Description("Microsoft Entra ID")]
            AzureEntra,
        }

        /// <summary>
        /// Values are 0, 1 and 2 in declaration order, so Disable is the default of an
        /// uninitialized field of this type.
        /// </summary>
        public enum SSLMode
        {
            Disable,
            Prefer,
            Require
        }
    }
}
