using System;
using System.Collections.Generic;
using System.Linq;
using MongoDB.Bson;
using MongoDB.Driver;
using WelreRio.SqlServer.SSIS;
using System.Security.Cryptography.X509Certificates;
using System.Security.Authentication;
using MongoDB.Bson.IO;

namespace WelreRio.MongoDb
{
    sealed class Connection : IConnection
	{
        static class Constants
        {
            /// <summary>
            /// This value is in seconds: GetParamsPart multiplies it by 1000, so the default of 60
            /// becomes serverSelectionTimeoutMS=60000.
            /// </summary>
            public const int DefaultServerTimeout = 60;
        }

        /// <summary>
        /// Holds the last string given to the ConnectionString setter, or the last one built by its
        /// getter. A built string also carries the password and the certificate password, unlike
        /// the value the getter returns.
        /// </summary>
        internal string m_connectionString = string.Empty;
        string m_host = string.Empty;
        string m_database = string.Empty;
        SqlServer.SSIS.MongoDbConnectionManager.AuthenticationTypes m_authType = SqlServer.SSIS.MongoDbConnectionManager.AuthenticationTypes.Basic;
        string m_username = string.Empty;
        string m_password = string.Empty;
        string m_authenticationDatabase = string.Empty;
        int m_serverTimeout = Constants.DefaultServerTimeout;
        bool m_useSSL;
        bool m_allowInvalidHostnames;
        string m_clientCertificate;
        string m_clientCertificatePassword;
        bool m_checkClientCertificateRevocation;
        string m_options;
        /// <summary>
        /// Null until Connect succeeds, and set back to null by Close; IsConnected only tests this
        /// field.
        /// </summary>
        IMongoDatabase m_mongoDatabase;

        public Connection()
        {
        }

        public Connection(string connectionUrl)
        {
            // The MongoUrl constructor parses the string and throws if it is not a valid MongoDB
            // URL, before any property is set.
            var url = new MongoUrl(connectionUrl);

            string mechanism = url.AuthenticationMechanism;
            // The reported mechanism chooses Ldap, Kerberos or X509. If none of those matches, the
            // presence of a username chooses between Basic and Anonymous.
            if (mechanism == "")
                AuthenticationType = SqlServer.SSIS.MongoDbConnectionManager.AuthenticationTypes.Ldap;
            else if (mechanism == "")
                AuthenticationType = SqlServer.SSIS.MongoDbConnectionManager.AuthenticationTypes.Kerberos;
            else if (mechanism == "")
                AuthenticationType = SqlServer.SSIS.MongoDbConnectionManager.AuthenticationTypes.X509;
            else
                AuthenticationType = string.IsNullOrEmpty(url.Username)
                    ? SqlServer.SSIS.MongoDbConnectionManager.AuthenticationTypes.Anonymous
                    : SqlServer.SSIS.MongoDbConnectionManager.AuthenticationTypes.Basic;

            var options = new List<string>();
            Host = string.Join("", url.Servers.Select(s => s.Host + ":" + s.Port));
            if (!string.IsNullOrEmpty(url.ReplicaSetName))
            {
                options.Add("" + url.ReplicaSetName);
            }

            Username = url.Username;
            Password = url.Password;
            // For external mechanisms the URL's database is the authentication source, not a data
            // database, so it is not copied into Database.
            if (url.DatabaseName != "$external")
                Database = url.DatabaseName;

            // When the URL has no explicit authentication source, the URL's database serves as the
            // authentication database.
            AuthenticationDatabase = !string.IsNullOrEmpty(url.AuthenticationSource) ? url.AuthenticationSource : url.DatabaseName;
            // The timeout is read from connectTimeout, but GetParamsPart writes it back out as
            // serverSelectionTimeoutMS. Fractional seconds are truncated, so 2.5 s becomes 2.
            ServerTimeout = (int)url.ConnectTimeout.TotalSeconds;

            var clientSettings = MongoClientSettings.FromUrl(url);
            UseSSL = clientSettings.UseTls;
            if (clientSettings.SslSettings != null)
                CheckClientCertificateRevocation = clientSettings.SslSettings.CheckCertificateRevocation;

            // options already represented by the properties above
            var handledOptions = new List<string>() { "", "", "", "" };

            // A URL with no query part leaves Options holding only what was collected above.
            int queryStart = connectionUrl.IndexOf('?');
            if (queryStart > 0)
            {
                foreach (string option in connectionUrl.Substring(queryStart + 1).Split('&'))
                {
                    string[] pair = option.Split('=');
                    // Fragments that do not split into exactly one name and one value are dropped,
                    // for example "a=b=c" or a bare "flag".
                    if (pair.Length != 2)
                        continue;

                    // Names are compared in lower case, but an option that is kept is stored with
                    // its original spelling.
                    string name = pair[0].ToLower();
                    if (handledOptions.Contains(name))
                        continue;

                    if (name == "" && pair[1].ToLower() == "")
                        AllowInvalidHostnames = true;
                    else
                        options.Add(option);
                }
            }

            // Unhandled options are kept as "name=value" pairs joined by '&'. GetParamsPart
            // appends them verbatim to a rebuilt URL.
            Options = string.Join("&", options);
        }

        #region IConnection members

        public void Dispose() {
			Close();
		}

		public object Connect()
		{
			// Locking on the instance makes concurrent Connect calls share a single Create call.
			lock (this)
			{
				if (!IsConnected())
					m_mongoDatabase = Create();
				return m_mongoDatabase;
			}
		}

        public void VerifyConnectivity()
        {
            // Connect is called first because the command below goes through the cached
            // m_mongoDatabase.
            Connect();

            try
            {
                m_mongoDatabase.RunCommand<BsonDocument>(new BsonDocument() { { "features", 1 } }, null);
            }
            catch (MongoCommandException e)
            {
                // code 8000 is error from command db.runCommand(Int({features:1})) - this is OK, but any other error needs to be thrown
                if (e.Code != 8000)
                    throw;
            }
        }

		public void Close()
		{
            // Only the cached reference is released, so the next Connect call builds a new client
            // through Create.
            m_mongoDatabase = null;
		}

        public string[] GetCollectionNames()
        {
            // Assumes Connect has already run, because m_mongoDatabase is used directly. With
            // nameOnly and authorizedCollections, the server lists only names, including
            // collections the user is authorized to see.
            var cmd = new BsonDocumentCommand<BsonDocument>(new BsonDocument()
            {
                { "listCollections", 1 },
                { "nameOnly", true },
                { "authorizedCollections", true }
            });

            BsonDocument result = m_mongoDatabase.RunCommand(cmd);

            if (!result["ok"].ToBoolean())
                throw new MongoException(result["errmsg"].ToString());

            // Only the names in the cursor's first batch are read; no further batches are fetched.
            return result["cursor"]["firstBatch"].AsBsonArray.Values.Select(a => a["name"].ToString()).ToArray();
        }

        public bool IsConnected()
		{
            return m_mongoDatabase != null;
        }

        #endregion

        public string Host
        {
            get { return m_host; }
            set { m_host = value; }
        }

        public string Database
        {
            get { return m_database; }
            set { m_database = value; }
        }

        public SqlServer.SSIS.MongoDbConnectionManager.AuthenticationTypes AuthenticationType
        {
            get { return m_authType; }
            set { m_authType = value; }
        }

        public string Username
        {
            get { return m_username; }
            set { m_username = value; }
        }

        public string Password
        {
            get { return m_password; }
            set { m_password = value; }
        }

        public string AuthenticationDatabase
        {
            get { return m_authenticationDatabase; }
            set { m_authenticationDatabase = value; }
        }

        public int ServerTimeout
        {
            get { return m_serverTimeout; }
            set { m_serverTimeout = value; }
        }

        public bool UseSSL
        {
            get { return m_useSSL; }
            set { m_useSSL = value; }
        }

        public bool AllowInvalidHostnames
        {
            get { return m_allowInvalidHostnames; }
            set { m_allowInvalidHostnames = value; }
        }

        public string ClientCertificatePath
        {
            get { return m_clientCertificate; }
            set { m_clientCertificate = value; }
        }

        public string ClientCertificatePassword
        {
            get { return m_clientCertificatePassword; }
            set { m_clientCertificatePassword = value; }
        }

        public bool CheckClientCertificateRevocation
        {
            get { return m_checkClientCertificateRevocation; }
            set { m_checkClientCertificateRevocation = value; }
        }

        public string Options
        {
            get { return m_options; }
            set { m_options = value; }
        }

        #region IConnection members

        /// <summary>
        /// The interface exposes the enum as its underlying int. The setter casts the given int
        /// directly to the enum type.
        /// </summary>
        int IConnection.AuthenticationType {
			get { return (int)m_authType; }
			set { m_authType = (SqlServer.SSIS.MongoDbConnectionManager.AuthenticationTypes)value; }
		}

        public string ConnectionString
        {
            get
            {
                // Every value is written with its short key. Enum and bool values use their
                // ToString form, such as "Basic" or "True", which the setter parses back with
                // Enum.Parse and Convert.ToBoolean.
                var parts = new List<string>() {
                    "h=" + Host,
                    "d=" + Database,
                    "a=" + AuthenticationType,
                    "u=" + Username,
                    "ad=" + AuthenticationDatabase,
                    "st=" + ServerTimeout,
                    "ssl=" + UseSSL.ToString(),
                    "aih=" + AllowInvalidHostnames.ToString(),
                    "cc=" + ClientCertificatePath,
                    "ccr=" + CheckClientCertificateRevocation.ToString(),
                    "o=" + Options
                };

                // Example: "h=host:27017;d=db;a=Basic;...;o=;". The trailing ';' closes the last
                // pair.
                string partConnectionString = string.Join(";", parts.ToArray()) + ";";

                // The password pairs are added only to the stored string. The returned string
                // never contains p= or ccp=.
                m_connectionString = partConnectionString + "p=" + Password + ";ccp=" + ClientCertificatePassword + ";";

                return partConnectionString;
            }
            set
            {
                // A null value is stored as empty, and an empty value leaves every setting
                // unchanged.
                m_connectionString = value ?? string.Empty;
                if (string.IsNullOrEmpty(m_connectionString))
                    return; // end it here since we have it empty

                // set new parameter values
                m_host = Utils.GetParameter(m_connectionString, "h", m_host);
                m_database = Utils.GetParameter(m_connectionString, "d", m_database);
                // Enum.Parse throws if the "a" value is not an enum member name. Likewise,
                // Convert.ToInt32 and Convert.ToBoolean below throw on text they cannot parse.
                m_authType = (SqlServer.SSIS.MongoDbConnectionManager.AuthenticationTypes)Enum.Parse(typeof(SqlServer.SSIS.MongoDbConnectionManager.AuthenticationTypes), Utils.GetParameter(m_connectionString, "a", m_authType));
                m_username = Utils.GetParameter(m_connectionString, "u", m_username);
                m_password = Utils.GetParameter(m_connectionString, "p", m_password);
                m_authenticationDatabase = Utils.GetParameter(m_connectionString, "ad", m_authenticationDatabase);
                m_serverTimeout = Convert.ToInt32(Utils.GetParameter(m_connectionString, "st", m_serverTimeout));
                m_useSSL = Convert.ToBoolean(Utils.GetParameter(m_connectionString, "ssl", m_useSSL));
                m_allowInvalidHostnames = Convert.ToBoolean(Utils.GetParameter(m_connectionString, "aih", m_allowInvalidHostnames));
                m_clientCertificate = Utils.GetParameter(m_connectionString, "cc", m_clientCertificate);
                m_clientCertificatePassword = Utils.GetParameter(m_connectionString, "ccp", m_clientCertificatePassword);
                m_checkClientCertificateRevocation = Convert.ToBoolean(Utils.GetParameter(m_connectionString, "ccr", m_checkClientCertificateRevocation));
                m_options = Utils.GetParameter(m_connectionString, "o", m_options);
            }
        }

        #endregion

        #region public methods

        public string GetMongoConnectionUrl(bool maskPassword = false)
        {
            var passwordPart = maskPassword ? new string('*', (Password ?? string.Empty).Length) : Password;
            // Both user name and password are escaped so that characters such as '@' and ':'
            // cannot break the URL's credentials section.
            var credentialsPart = IsCredentialsNeeded() ? Uri.EscapeDataString(Username ?? string.Empty) + ":" + Uri.EscapeDataString(passwordPart ?? string.Empty) + "@" : string.Empty;
            var databasePart = GetDatabasePart();
            var paramsPart = GetParamsPart();

            return string.Format("mongodb://{0}{1}/{2}?{3}", credentialsPart, Host, databasePart, paramsPart);
        }

        #endregion

        #region private methods

        bool IsCredentialsNeeded()
        {
            // Anonymous and X509 put no user name or password in the URL. Every other type
            // requires credentials.
            return AuthenticationType != SqlServer.SSIS.MongoDbConnectionManager.AuthenticationTypes.Anonymous && AuthenticationType != SqlServer.SSIS.MongoDbConnectionManager.AuthenticationTypes.X509;
        }

        private string GetDatabasePart()
        {
            // This chooses the URL path segment. Basic authenticates against
            // AuthenticationDatabase, while Ldap, Kerberos and X509 authenticate against
            // "$external". Any other enum value throws.
            switch (AuthenticationType)
            {
                case SqlServer.SSIS.MongoDbConnectionManager.AuthenticationTypes.Anonymous:
                    return string.Empty;

                case SqlServer.SSIS.MongoDbConnectionManager.AuthenticationTypes.Basic:
                    return AuthenticationDatabase;

                case SqlServer.SSIS.MongoDbConnectionManager.AuthenticationTypes.X509:
                case SqlServer.SSIS.MongoDbConnectionManager.AuthenticationTypes.Ldap:
                case SqlServer.SSIS.MongoDbConnectionManager.AuthenticationTypes.Kerberos:
                    return "$external";

                default:
                    throw new Exception(string.Format(Res.Common.UnhandledType_1P, AuthenticationType));
            }
        }

        private string GetParamsPart()
        {
            var parts = new List<string>();
            switch (AuthenticationType)
            {
                case SqlServer.SSIS.MongoDbConnectionManager.AuthenticationTypes.Ldap:
                    parts.Add("authMechanism=PLAIN");
                    break;

                case SqlServer.SSIS.MongoDbConnectionManager.AuthenticationTypes.Kerberos:
                    parts.Add("authMechanism=GSSAPI");
                    break;

                case SqlServer.SSIS.MongoDbConnectionManager.AuthenticationTypes.X509:
                    parts.Add("authMechanism=MONGODB-X509");
                    break;
            }

            if (UseSSL)
            {
                parts.Add("ssl=true");
                if (AllowInvalidHostnames)
                    parts.Add("sslVerifyCertificate=false");
            }

            // The timeout is always emitted, converted from seconds to milliseconds.
            parts.Add("serverSelectionTimeoutMS=" + (ServerTimeout * 1000));

            string r = string.Join("&", parts.ToArray());

            // User options come last. If they repeat a key produced above, the URL contains that
            // key twice.
            if (!string.IsNullOrEmpty(Options))
                r += "&" + Options;

            return r;
        }

        /// <summary>
        /// Returns the first failing rule's message, or null when the settings can be used to build
        /// a client.
        /// </summary>
        string ValidateConfiguration()
        {
            if (string.IsNullOrEmpty(Host))
                return Res.Connections.InvalidServerHost;

            if (IsCredentialsNeeded() && string.IsNullOrEmpty(Username))
                return Res.Connections.InvalidServerUser;

            // X509 authentication depends on TLS, so X509 with SSL off is rejected.
            if (!UseSSL && AuthenticationType == SqlServer.SSIS.MongoDbConnectionManager.AuthenticationTypes.X509)
                return Res.Connections.MongoDbDisabledSslForX509;

            return null;
        }

        IMongoDatabase Create()
        {
            var validationError = ValidateConfiguration();
            if (!string.IsNullOrEmpty(validationError))
                throw new Exception(validationError);

            // The client settings are derived from the URL built by GetMongoConnectionUrl, so
            // every property reaches the driver through that URL.
            var url = new MongoUrl(GetMongoConnectionUrl());
            var clientSettings = MongoClientSettings.FromUrl(url);
            if (clientSettings.UseTls)
            {
                // This replaces any SSL settings parsed from the URL. Only revocation checking and
                // the client certificate configured here apply.
                clientSettings.SslSettings = new SslSettings() { CheckCertificateRevocation = CheckClientCertificateRevocation };
                if (!string.IsNullOrEmpty(ClientCertificatePath))
                    clientSettings.SslSettings.ClientCertificates = new List<X509Certificate>() { new X509Certificate2(ClientCertificatePath, ClientCertificatePassword) };

                try
                {
                    clientSettings.SslSettings.EnabledSslProtocols = SslProtocols.Tls11 | SslProtocols.Tls12;
                }
                catch
                {
                    // do nothing; this means TLS1.1 is not supported so we do not set it
                }
            }
            var mongoClient = new MongoClient(clientSettings);

            string databaseName = Database;
            // Order of choice: Database first, then AuthenticationDatabase for Basic, then the
            // first database the server lists.
            if (string.IsNullOrEmpty(databaseName) && AuthenticationType == SqlServer.SSIS.MongoDbConnectionManager.AuthenticationTypes.Basic)
                databaseName = AuthenticationDatabase;

            if (string.IsNullOrEmpty(databaseName))
            {
                // discover it - take the first database available
                try
                {
                    databaseName = mongoClient.ListDatabaseNames().FirstOrDefault();
                }
                catch (Exception e)
                {
                    // the client may fail with `Value cannot be null. Parameter name: body`; fall back to a fixed database name
                    if (e.Message.Contains("Parameter name: body"))
                        databaseName = "admin";
                    else
                        throw;
                }
            }

            // Getting the database handle contacts no server, so connection errors surface on the
            // first command, such as in VerifyConnectivity.
            return mongoClient.GetDatabase(databaseName);
        }

        #endregion
    }
}
