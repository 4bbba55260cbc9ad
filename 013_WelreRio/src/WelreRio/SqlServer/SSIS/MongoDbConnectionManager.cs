/*
 * Registers a MongoDB connection type with SSIS and keeps its settings in one private Connection
 * object. Each designer-visible property reads or writes a field of that object, and the
 * properties are grouped into General, SSL and Advanced categories. The two password properties
 * have setters only. LoadFromXML and SaveToXML persist the connection string under a MongoDb
 * element and store the passwords through the Utils helpers. At run time AcquireConnection checks
 * the license and returns a new Connection built from the stored string and passwords.
 */
using WelreRio.MongoDb;
using Microsoft.SqlServer.Dts.Runtime;
using System;
using System.ComponentModel;
using System.Xml;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// ConnectionType must match ConnectionTypeName. LocalizationType points SSIS at this class's
    /// static description and display-name properties, and UITypeName names the editor type, which
    /// is loaded from a separate assembly.
    /// </summary>
    [DtsConnection
        (
            ConnectionType = MongoDbConnectionManager.ConnectionTypeName,
            LocalizationType = typeof(MongoDbConnectionManager),
            ConnectionContact = "WELRERIO LLC",
            IconResource = "Connections.MongoDb.ico",
            UITypeName = "WelreRio.SqlServer.SSIS.MongoDbConnectionManagerUI, WelreRio.SSISPlus.UI.2014, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea"
        )]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class MongoDbConnectionManager : ConnectionManagerBase, IDTSComponentPersist
    {
        public const string ConnectionTypeName = "MONGODB";

        /// <summary>
        /// Runs before the first instance is created, so install-folder assembly loading is set up
        /// before any instance field, including the Connection below, is initialised.
        /// </summary>
        static MongoDbConnectionManager()
        {
            AssemblyResolver.InitLoadingFromInstallFolder();
        }

        private Connection _connection = new Connection();

        public MongoDbConnectionManager()
        {
        }

        /// <summary>
        /// Reverses SaveToXML. The root element must be named MongoDb, or an exception with a
        /// localised message is thrown. A missing ConnectionString attribute yields an empty
        /// string.
        /// </summary>
        public void LoadFromXML(XmlElement rootElement, IDTSInfoEvents events)
        {
            if (rootElement.Name != "MongoDb")
                throw new Exception(Res.Connections.MongoDbInvalidDataNode);

            // Goes through the ConnectionString property, which stores the value in the Connection
            // object.
            ConnectionString = rootElement.GetAttribute("ConnectionString", string.Empty);
            _connection.Password = Utils.LoadPassword(rootElement, "Password");
            _connection.ClientCertificatePassword = Utils.LoadPassword(rootElement, "ClientCertificatePassword");
        }

        /// <summary>
        /// Writes a MongoDb element directly onto the document as its root, with the connection
        /// string as an attribute. Utils.SavePassword writes the passwords under the same names
        /// that LoadFromXML reads.
        /// </summary>
        public void SaveToXML(XmlDocument doc, IDTSInfoEvents infoEvents)
        {
            var persistElement = doc.CreateElement(string.Empty, "MongoDb", string.Empty);
            doc.AppendChild(persistElement);

            var cattr = doc.CreateAttribute("ConnectionString");
            cattr.Value = ConnectionString;
            persistElement.Attributes.Append(cattr);

            Utils.SavePassword(persistElement, "Password", _connection.Password);
            Utils.SavePassword(persistElement, "ClientCertificatePassword", _connection.ClientCertificatePassword);
        }

        /// <summary>
        /// The transaction argument is not used. Each call returns a separate Connection, so
        /// callers cannot change the manager's own settings through it. Only the connection string
        /// and the two passwords are copied.
        /// </summary>
        public override object AcquireConnection(object txn)
        {
            License.Check(Res.Connections.MongoDbDisplayName, null);

            return new Connection
            {
                ConnectionString = _connection.ConnectionString,
                Password = _connection.Password,
                ClientCertificatePassword = _connection.ClientCertificatePassword
            };
        }

        /// <summary>
        /// Hidden from the property grid; the LocalizationType on the class attribute points SSIS
        /// at this property and ConnectionDisplayName.
        /// </summary>
        [Browsable(false)]
        public static string ConnectionDescription
        {
            get
            {
                return Res.Connections.MongoDbConnectionDescription;
            }
        }

        [Browsable(false)]
        public static string ConnectionDisplayName
        {
            get
            {
                return Res.Connections.MongoDbDisplayName;
            }
        }

        /// <summary>
        /// Overrides the base property so the string lives only in the Connection object, which the
        /// other properties also read and write.
        /// </summary>
        public override string ConnectionString {
            get
            {
                return _connection.ConnectionString;
            }
            set
            {
                _connection.ConnectionString = value;
            }
        }

        [Category("General")]
        public string Host {
            get
            {
                return _connection.Host;
            }
            set
            {
                _connection.Host = value;
            }
        }

        [Category("General")]
        public string Database
        {
            get
            {
                return _connection.Database;
            }
            set
            {
                _connection.Database = value;
            }
        }

        [Category("General")]
        public AuthenticationTypes AuthenticationType
        {
            get
            {
                return _connection.AuthenticationType;
            }
            set
            {
                _connection.AuthenticationType = value;
            }
        }

        [Category("General")]
        public string Username
        {
            get
            {
                return _connection.Username;
            }
            set
            {
                _connection.Username = value;
            }
        }

        /// <summary>
        /// Write-only. With no getter, the grid masks input and the value cannot be read back
        /// through the manager. It reaches storage only through SaveToXML and run-time use only
        /// through AcquireConnection.
        /// </summary>
        [Category("General")]
        [PasswordPropertyText(true)]
        public string Password
        {
            set
            {
                _connection.Password = value;
            }
        }

        [Category("General")]
        public string AuthenticationDatabase
        {
            get
            {
                return _connection.AuthenticationDatabase;
            }
            set
            {
                _connection.AuthenticationDatabase = value;
            }
        }

        [Category("General")]
        public int ServerTimeout
        {
            get
            {
                return _connection.ServerTimeout;
            }
            set
            {
                _connection.ServerTimeout = value;
            }
        }

        [Category("SSL")]
        public bool UseSSL
        {
            get
            {
                return _connection.UseSSL;
            }
            set
            {
                _connection.UseSSL = value;
            }
        }

        [Category("SSL")]
        public bool AllowInvalidHostnames
        {
            get
            {
                return _connection.AllowInvalidHostnames;
            }
            set
            {
                _connection.AllowInvalidHostnames = value;
            }
        }

        [Category("SSL")]
        public string ClientCertificatePath
        {
            get
            {
                return _connection.ClientCertificatePath;
            }
            set
            {
                _connection.ClientCertificatePath = value;
            }
        }

        /// <summary>
        /// Write-only like Password, and persisted and copied to new connections the same way.
        /// </summary>
        [Category("SSL")]
        [PasswordPropertyText(true)]
        public string ClientCertificatePassword
        {
            set
            {
                _connection.ClientCertificatePassword = value;
            }
        }

        [Category("SSL")]
        public bool CheckClientCertificateRevocation
        {
            get
            {
                return _connection.CheckClientCertificateRevocation;
            }
            set
            {
                _connection.CheckClientCertificateRevocation = value;
            }
        }

        [Category("Advanced")]
        public string Options
        {
            get
            {
                return _connection.Options;
            }
            set
            {
                _connection.Options = value;
            }
        }

        /// <summary>
        /// Choices for the AuthenticationType property; the property grid shows an enum as a
        /// drop-down list.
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
