/*
 * Defines an SSIS connection manager for MongoDB whose settings are all held in one inner
 * connection object. Each designer property reads and writes that object, and the two passwords
 * are write-only properties. Package XML stores the connection string and both passwords, with
 * passwords going through the Utils save and load helpers. At run time AcquireConnection checks
 * the license and returns a new connection object built from the stored connection string and
 * passwords.
 */
using System;
using System.ComponentModel;
using System.Xml;
using Microsoft.SqlServer.Dts.Runtime;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Registers the class with SSIS under the MONGODB connection type, with its icon and the
    /// designer UI type named here.
    /// </summary>
    [DtsConnection(ConnectionType = ConnectionTypeName, LocalizationType = typeof(MongoDbConnectionManager),
     ConnectionContact = "WELRERIO LLC", IconResource = "Connections.MongoDb.ico",
     UITypeName = "WelreRio.SqlServer.SSIS.MongoDbConnectionManagerUI, WelreRio.SSISPlus.UI.2016, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea")]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class MongoDbConnectionManager : ConnectionManagerBase, IDTSComponentPersist
    {
        public const string ConnectionTypeName = "MONGODB";

        /// <summary>
        /// Single store for every setting; the public properties are views onto it, and
        /// AcquireConnection copies from it.
        /// </summary>
        private WelreRio.MongoDb.Connection welreRioConnection = new WelreRio.MongoDb.Connection();

        /// <summary>
        /// Runs before the class is first used, so assembly loading from the install folder is set
        /// up before any dependent type is needed.
        /// </summary>
        static MongoDbConnectionManager()
        {
            AssemblyResolver.InitLoadingFromInstallFolder();
        }

        public MongoDbConnectionManager()
        {
        }

        #region IDTSComponentPersist Members

        /// <summary>
        /// The element must be named MongoDbConnectionManager or an exception is thrown; a missing
        /// ConnectionString attribute gives an empty string.
        /// </summary>
        public void LoadFromXML(XmlElement rootElement, IDTSInfoEvents events)
        {
            if (rootElement.Name != "MongoDbConnectionManager")
                throw new Exception(Res.Connections.MongoDbInvalidDataNode);

            this.ConnectionString = rootElement.GetAttribute("ConnectionString", string.Empty);
            // Passwords are stored apart from the connection string, so they are loaded separately
            // from their own entries.
            this.welreRioConnection.Password = Utils.LoadPassword(rootElement, "Password");
            this.welreRioConnection.ClientCertificatePassword = Utils.LoadPassword(rootElement, "ClientCertificatePassword");
        }


        /// <summary>
        /// Appends the root element directly to doc, so doc must not already have a root element,
        /// since an XML document allows only one.
        /// </summary>
        public void SaveToXML(XmlDocument doc, IDTSInfoEvents infoEvents)
        {
            XmlElement rootElement = doc.CreateElement(string.Empty, "MongoDbConnectionManager", string.Empty);
            doc.AppendChild(rootElement);

            XmlAttribute attr = doc.CreateAttribute("ConnectionString");
            attr.Value = this.ConnectionString;
            rootElement.Attributes.Append(attr);

            Utils.SavePassword(rootElement, "Password", this.welreRioConnection.Password);
            Utils.SavePassword(rootElement, "ClientCertificatePassword", this.welreRioConnection.ClientCertificatePassword);
        }

        #endregion

        /// <summary>
        /// Each call returns a new connection object; only the connection string and the two
        /// passwords are copied, so any other setting reaches it through the connection string.
        /// </summary>
        public override object AcquireConnection(object txn)
        {
            License.Check(Res.Connections.MongoDbDisplayName);

            return new WelreRio.MongoDb.Connection
            {
                ConnectionString = welreRioConnection.ConnectionString,
                Password = welreRioConnection.Password,
                ClientCertificatePassword = welreRioConnection.ClientCertificatePassword
            };
        }

        [Browsable(false)]
        public static string ConnectionDescription 
        {
            get { return Res.Connections.MongoDbConnectionDescription; } 
        }

        [Browsable(false)]
        public static string ConnectionDisplayName 
        {
            get { return Res.Connections.MongoDbDisplayName; } 
        }

        /// <summary>
        /// Reads and writes the inner connection's string, which is what SaveToXML persists.
        /// </summary>
        public override string ConnectionString
        {
            get { return this.welreRioConnection.ConnectionString; }
            set { this.welreRioConnection.ConnectionString = value; }
        }

        /// <summary>
        /// MongoDB host.
        /// </summary>
        [Category("General")]
        public string Host
        {
            // Like the other properties, this only forwards to the inner connection; the Category
            // attribute groups it in the property grid.
            get { return this.welreRioConnection.Host; }
            set { this.welreRioConnection.Host = value; }
        }

        /// <summary>
        /// Name of the database.
        /// </summary>
        [Category("General")]
        public string Database
        {
            get { return this.welreRioConnection.Database; }
            set { this.welreRioConnection.Database = value; }
        }

        /// <summary>
        /// User authentication type.
        /// </summary>
        [Category("General")]
        public AuthenticationTypes AuthenticationType
        {
            get { return this.welreRioConnection.AuthenticationType; }
            set { this.welreRioConnection.AuthenticationType = value; }
        }

        /// <summary>
        /// Username.
        /// </summary>
        [Category("General")]
        public string Username
        {
            get { return this.welreRioConnection.Username; }
            set { this.welreRioConnection.Username = value; }
        }

        /// <summary>
        /// User password.
        /// </summary>
        [Category("General")]
        [PasswordPropertyText(true)]
        public string Password
        {
            // No getter, so the designer can set the password but never show it.
            set { this.welreRioConnection.Password = value; }
        }

        /// <summary>
        /// Databasse to authenticate against.
        /// </summary>
        [Category("General")]
        public string AuthenticationDatabase
        {
            get { return this.welreRioConnection.AuthenticationDatabase; }
            set { this.welreRioConnection.AuthenticationDatabase = value; }
        }

        /// <summary>
        /// Timeout for completing operations against the server.
        /// </summary>
        [Category("General")]
        public int ServerTimeout
        {
            get { return this.welreRioConnection.ServerTimeout; }
            set { this.welreRioConnection.ServerTimeout = value; }
        }

        /// <summary>
        /// Specifies whethere the connections will use SSL or not.
        /// </summary>
        [Category("SSL")]
        public bool UseSSL
        {
            get { return this.welreRioConnection.UseSSL; }
            set { this.welreRioConnection.UseSSL = value; }
        }

        /// <summary>
        /// Specifies if SSL server connections with invalid hostnames are allowed.
        /// </summary>
        [Category("SSL")]
        public bool AllowInvalidHostnames
        {
            get { return this.welreRioConnection.AllowInvalidHostnames; }
            set { this.welreRioConnection.AllowInvalidHostnames = value; }
        }

        /// <summary>
        /// The path to a PEM file containing the client's private key and certificate for SSL connections.
        /// </summary>
        [Category("SSL")]
        public string ClientCertificatePath
        {
            get { return this.welreRioConnection.ClientCertificatePath; }
            set { this.welreRioConnection.ClientCertificatePath = value; }
        }

        /// <summary>
        /// Password for the encrypted client's private key.
        /// </summary>
        [Category("SSL")]
        [PasswordPropertyText(true)]
        public string ClientCertificatePassword {
            // Write-only for the same reason as Password; the value still persists through
            // SaveToXML.
            set { this.welreRioConnection.ClientCertificatePassword = value; }
        }

        /// <summary>
        /// Specifies whether or not the certificate revocation list is checked for client connections.
        /// </summary>
        [Category("SSL")]
        public bool CheckClientCertificateRevocation
        {
            get { return this.welreRioConnection.CheckClientCertificateRevocation; }
            set { this.welreRioConnection.CheckClientCertificateRevocation = value; }
        }

        /// <summary>
        /// MongoDB options.
        /// </summary>
        [Category("Advanced")]
        public string Options
        {
            get { return this.welreRioConnection.Options; }
            set { this.welreRioConnection.Options = value; }
        }

        /// <summary>
        /// MongoDB authentication types.
        /// </summary>
        public enum AuthenticationTypes
        {
            Anonymous,
            Basic,
            X509,
            Ldap,
            Kerberos
        }
    }
}
