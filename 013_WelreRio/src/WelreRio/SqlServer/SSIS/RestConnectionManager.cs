/*
 * Exposes a REST connection to SQL Server Integration Services as a connection manager. A single
 * Connection instance holds all the settings, and most properties simply forward to it.
 * LoadFromXML and SaveToXML persist the connection string, the embedded configuration and the
 * secret values in the package XML. AcquireConnection hands out either that instance or a fresh
 * copy of its settings. The embedded configuration is stored as plain text or as Base64 of
 * Deflate-compressed UTF-8, and a checksum taken at load time decides which form is written back.
 */
using WelreRio.Rest;
using WelreRio.Rest.Configuration;
using Microsoft.SqlServer.Dts.Runtime;
using System;
using System.ComponentModel;
using System.IO;
using System.IO.Compression;
using System.Security.Cryptography;
using System.Text;
using System.Xml;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Registers the type with the runtime as connection type REST and loads its editor UI by
    /// assembly-qualified name.
    /// </summary>
    [DtsConnection(ConnectionType = @"REST", 
        LocalizationType = typeof(RestConnectionManager), 
        ConnectionContact = @"WELRERIO LLC",
        IconResource = @"Connections.Rest.ico",
        UITypeName = @"WelreRio.SqlServer.SSIS.RestConnectionManagerUI, WelreRio.SSISPlus.UI.2014, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea")]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class RestConnectionManager : ConnectionManagerBase, IDTSComponentPersist
    {
        /// <summary>
        /// Carries configuration text into the write-only EmbeddedConfiguration property.
        /// </summary>
        public class ConfigurationWrapper
        {
            public string ConfigurationText;
            public ConfigurationWrapper(string configurationText)
            {
                ConfigurationText = configurationText;
            }
        }

        /// <summary>
        /// Backs every forwarded property, and is the instance handed out when RetainSameConnection
        /// is set.
        /// </summary>
        private Connection restConnection = new Connection(true);
        /// <summary>
        /// Base64 SHA-1 of the EmbeddedConfiguration attribute exactly as it was read, or empty
        /// when none was read.
        /// </summary>
        private string configurationChecksum = string.Empty;

        public RestConnectionManager() { }

        public void LoadFromXML(XmlElement rootElement, IDTSInfoEvents events)
        {
            // Any element other than the one SaveToXML writes is refused before any state changes.
            if (rootElement.Name != @"RestConnectionManager")
                throw new Exception(Res.Connections.RestInvalidDataNode);

            ConnectionString = rootElement.GetAttribute(@"ConnectionString", string.Empty);
            string embeddedValue = rootElement.GetAttribute(@"EmbeddedConfiguration", string.Empty);
            // Taken before decompression, so it describes the stored form, which SaveToXML
            // compares the current text against.
            configurationChecksum = CreateConfigurationChecksum(embeddedValue);
            // Text that contains the root element name is treated as plain configuration. Any
            // other non-empty text is treated as Base64 Deflate data, and if decoding throws, the
            // text is kept as read.
            if (!embeddedValue.Contains(@"RestConnectionManager") && embeddedValue.Length > 0)
            {
                try
                {
                    embeddedValue = DecompressString(embeddedValue);
                }
                catch (Exception)
                {
                }
            }
            // Goes through the setter, so empty text leaves the current configuration unchanged
            // and a prebuilt configuration throws.
            EmbeddedConfiguration = new ConfigurationWrapper(embeddedValue);
            restConnection.UserConfiguration = Utils.LoadPassword(rootElement, @"User");
            restConnection.TokenPassword = Utils.LoadPassword(rootElement, @"TokenPassword");
            string connectionTokenStore = Utils.LoadPassword(rootElement, @"TokenStore");
            // Only a non-empty stored value replaces the token store; otherwise the Connection
            // keeps its own value.
            if (!string.IsNullOrEmpty(connectionTokenStore))
                restConnection.TokenStore = connectionTokenStore;
            restConnection.ProxyPassword = Utils.LoadPassword(rootElement, @"ProxyPassword");
            restConnection.ClientCertificatePassword = Utils.LoadPassword(rootElement, @"ClientCertificatePassword");
        }

        /// <summary>
        /// Hashes the UTF-8 bytes with SHA-1 and Base64-encodes the result, giving a 28-character
        /// string. Empty input gives an empty string.
        /// </summary>
        private static string CreateConfigurationChecksum(string configuration)
        {
            if (string.IsNullOrEmpty(configuration)) return string.Empty;
            byte[] bytes = Encoding.UTF8.GetBytes(configuration);
            return Convert.ToBase64String(SHA1.Create().ComputeHash(bytes));
        }

        public void SaveToXML(XmlDocument doc, IDTSInfoEvents events)
        {
            XmlElement rootElement = doc.CreateElement(string.Empty, @"RestConnectionManager", string.Empty);
            // The element becomes the document root, so the document passed in must not already
            // have one.
            doc.AppendChild(rootElement);

            XmlAttribute connectionStringAttribute = doc.CreateAttribute(@"ConnectionString");
            connectionStringAttribute.Value = ConnectionString;
            rootElement.Attributes.Append(connectionStringAttribute);

            // No attribute is written when there is no embedded configuration, and LoadFromXML
            // then reads an empty string.
            if (!string.IsNullOrEmpty(restConnection.EmbeddedConfiguration))
            {
                XmlAttribute embeddedConfigurationAttribute = doc.CreateAttribute(@"EmbeddedConfiguration");

                // Equal checksums mean the text is the same plain text that was loaded, so it is
                // written back unchanged. Anything else is written compressed, including text
                // loaded in compressed form, whose checksum covers the compressed string.
                if (configurationChecksum == CreateConfigurationChecksum(restConnection.EmbeddedConfiguration))
                {
                    embeddedConfigurationAttribute.Value = restConnection.EmbeddedConfiguration;
                }
                else
                {
                    // save compressed configuration
                    embeddedConfigurationAttribute.Value = CompressString(restConnection.EmbeddedConfiguration);
                }

                rootElement.Attributes.Append(embeddedConfigurationAttribute);
            }

            // The attribute names used here match the Utils.LoadPassword calls in LoadFromXML.
            Utils.SavePassword(rootElement, @"User", restConnection.UserConfiguration);
            Utils.SavePassword(rootElement, @"TokenPassword", restConnection.TokenPassword);
            Utils.SavePassword(rootElement, @"TokenStore", restConnection.TokenStore);
            Utils.SavePassword(rootElement, @"ProxyPassword", restConnection.ProxyPassword);
            Utils.SavePassword(rootElement, @"ClientCertificatePassword", restConnection.ClientCertificatePassword);
        }

        public override object AcquireConnection(object txn)
        {
            // The licence check runs before any connection is returned.
            License.Check(Res.Connections.RestDisplayName, null);
            Connection connection = restConnection;

            // With RetainSameConnection every caller shares restConnection. Otherwise each call
            // gets a new Connection with the settings copied over.
            if (!RetainSameConnection)
            {
                connection = new Connection(true);
                string crConnStr = restConnection.ConnectionString;
                connection.ConnectionString = restConnection.m_connectionString;
                // Configuration text is copied only for embedded sources; for other sources no
                // configuration text is set.
                if (restConnection.SourceType == ConfigurationSourceType.Embedded)
                {
                    connection.Configuration = restConnection.EmbeddedConfiguration;
                }
                connection.UserConfiguration = restConnection.UserConfiguration;
                connection.TokenStore = restConnection.TokenStore;
                connection.TokenPassword = restConnection.TokenPassword;
                connection.ProxyPassword = restConnection.ProxyPassword;
                connection.ClientCertificatePassword = restConnection.ClientCertificatePassword;
            }

            return connection;
        }

        /// <summary>
        /// Disposes the object if it implements IDisposable and does nothing for null or other
        /// objects.
        /// </summary>
        public override void ReleaseConnection(object connection)
        {
            (connection as IDisposable)?.Dispose();
        }

        /// <summary>
        /// The inverse of DecompressString: UTF-8 bytes are compressed with raw Deflate at the
        /// fastest level, then Base64-encoded so the result fits in an XML attribute.
        /// </summary>
        private static string CompressString(string value)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(value);

            using (MemoryStream stream = new MemoryStream())
            {
                using (DeflateStream deflate = new DeflateStream(stream, CompressionLevel.Fastest))
                {
                    deflate.Write(bytes, 0, bytes.Length);
                }

                // The Deflate stream is disposed first so that its final block is flushed into the
                // memory stream before ToArray.
                return Convert.ToBase64String(stream.ToArray());
            }
        }

        private static string DecompressString(string value)
        {
            // Throws FormatException for text that is not Base64.
            byte[] compressedValue = Convert.FromBase64String(value);

            using (MemoryStream stream = new MemoryStream(compressedValue))
            {
                using (DeflateStream deflate = new DeflateStream(stream, CompressionMode.Decompress))
                {
                    using (MemoryStream output = new MemoryStream())
                    {
                        deflate.CopyTo(output);
                        byte[] uncompressedValue = output.ToArray();
                        return Encoding.UTF8.GetString(uncompressedValue);
                    }
                }
            }
        }

        [Browsable(false)]
        public static string ConnectionDescription { get { return Res.Connections.RestConnectionDescription; } }

        [Browsable(false)]
        public static string ConnectionDisplayName { get { return Res.Connections.RestDisplayName; } }

        public override string ConnectionString { get { return restConnection.ConnectionString; } set { restConnection.ConnectionString = value; } }

        public string ConfigurationFile { get { return restConnection.ConfigurationFile; } set { restConnection.Configuration = value; } }

        [Browsable(false)]
        public ConfigurationWrapper EmbeddedConfiguration
        {
            // A null wrapper throws when dereferenced, and empty text is ignored.
            set
            {
                string configurationText = value.ConfigurationText;
                if (!string.IsNullOrEmpty(configurationText))
                {
                    // Check for prebuilt configurationText.
                    WelreRio.Rest.Configuration.ConnectionManager configuration = Connection.LoadXmlConfiguration(configurationText);
                    // The check runs before the assignment, so rejected text leaves the existing
                    // configuration in place.
                    if (Connection.DoesConfigurationLookLikePrebuilt(configurationText, configuration))
                        throw new Exception(@"Prebuilt configuration cannot be stored in the embedded configuration. Please select a prebuilt configuration in the ConfigurationFile.");

                    restConnection.Configuration = configurationText;
                }
            }
        }
        public string ServerHost { get { return restConnection.ServerHost; } set { restConnection.ServerHost = value; } }
        public string Authentication { get { return restConnection.Authentication; } set { restConnection.Authentication = value; } }
        /// <summary>
        /// The secret properties are write-only, except ClientCertificatePassword, and
        /// PasswordPropertyText masks them in property grids.
        /// </summary>
        [PasswordPropertyText(true)]
        public string UserConfiguration { set { restConnection.UserConfiguration = value; } }
        public string TokenStoreType { get { return restConnection.TokenStoreType; } set { restConnection.TokenStoreType = value; } }
        [PasswordPropertyText(true)]
        public string TokenStore { set { restConnection.TokenStore = value; } }
        public string TokenId { get { return restConnection.TokenId; } set { restConnection.TokenId = value; } }
        [PasswordPropertyText(true)]
        public string TokenPassword { set { restConnection.TokenPassword = value; } }
        public string UserAgent { get { return restConnection.UserAgent; } set { restConnection.UserAgent = value; } }
        public int ServerTimeout { get { return restConnection.ServerTimeout; } set { restConnection.ServerTimeout = value; } }
        public bool RetainSameConnection { get { return restConnection.RetainSameConnection; } set { restConnection.RetainSameConnection = value; } }
        public string LogFile { get { return restConnection.LogFile; } set { restConnection.LogFile = value; } }
        public int RequestsPerMinute { get { return restConnection.RequestsPerMinute; } set { restConnection.RequestsPerMinute = value; } }
        public int Retry { get { return restConnection.Retry; } set { restConnection.Retry = value; } }
        public int RetryPause { get { return restConnection.RetryPause; } set { restConnection.RetryPause = value; } }
        public string RetryError { get { return restConnection.RetryError; } set { restConnection.RetryError = value; } }
        public bool IgnoreCertificateErrors { get { return restConnection.IgnoreCertificateErrors; } set { restConnection.IgnoreCertificateErrors = value; } }
        public string ProxyHost { get { return restConnection.ProxyHost; } set { restConnection.ProxyHost = value; } }
        public int ProxyPort { get { return restConnection.ProxyPort; } set { restConnection.ProxyPort = value; } }
        public string ProxyUser { get { return restConnection.ProxyUser; } set { restConnection.ProxyUser = value; } }
        [PasswordPropertyText(true)]
        public string ProxyPassword { set { restConnection.ProxyPassword = value; } }
        public string ProxyBypassList { get { return restConnection.ProxyBypassList; } set { restConnection.ProxyBypassList = value; } }
        public bool ProxyBypassLocal { get { return restConnection.ProxyBypassLocal; } set { restConnection.ProxyBypassLocal = value; } }
        public CertificateStorageType ClientCertificateStorageType { get { return restConnection.ClientCertificateStorageType; } set { restConnection.ClientCertificateStorageType = value; } }
        public string ClientCertificateStorage { get { return restConnection.ClientCertificateStorage; } set { restConnection.ClientCertificateStorage = value; } }
        [PasswordPropertyText(true)]
        public string ClientCertificatePassword { get { return restConnection.ClientCertificatePassword; } set { restConnection.ClientCertificatePassword = value; } }
    }
}
