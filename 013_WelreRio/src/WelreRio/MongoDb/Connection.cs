/*
 * Keeps the settings of one MongoDB connection and moves them between three forms: a MongoDB URL
 * read by the URL constructor, a delimited parameter string exchanged through ConnectionString,
 * and a URL rebuilt by GetMongoConnectionUrl for the driver. Connect validates the settings,
 * builds a MongoClient from the rebuilt URL plus TLS and client certificate settings, picks a
 * database and caches it in m_mongoDatabase. IsConnected, VerifyConnectivity and
 * GetCollectionNames all work on that cached database, so GetCollectionNames needs Connect to have
 * run first. Close and Dispose only drop the cached reference, so the next Connect builds a new
 * client.
 */
using System;
using System.Collections.Generic;
using System.Security.Cryptography.X509Certificates;
using System.Linq;
using MongoDB.Bson;
using MongoDB.Driver;
using System.Security.Authentication;

namespace WelreRio.MongoDb
{
	/// <summary>
	/// Property setters accept anything; the settings are checked only by Validate, when
	/// CreateDatabase runs.
	/// </summary>
	internal sealed class Connection : IConnection
	{
		private bool m_useSsl;

		private bool m_allowInvalidHostnames;

		private string m_clientCertificatePath;

		private string m_clientCertificatePassword;

		private bool m_checkClientCertificateRevocation;

		/// <summary>
		/// Extra URL query options, joined with the same separator GetUrlOptions uses and appended
		/// as they are to the rebuilt URL.
		/// </summary>
		private string m_options;

		private IMongoDatabase m_mongoDatabase;

		/// <summary>
		/// Last full parameter string, including both passwords; the ConnectionString getter
		/// refreshes it but returns only the part without them.
		/// </summary>
		internal string m_connectionString = string.Empty;

		private string m_host = string.Empty;

		private string m_database = string.Empty;

		private WelreRio.SqlServer.SSIS.MongoDbConnectionManager.AuthenticationTypes m_authenticationType = WelreRio.SqlServer.SSIS.MongoDbConnectionManager.AuthenticationTypes.Basic;

		private string m_username = string.Empty;

		private string m_password = string.Empty;

		private string m_authenticationDatabase = string.Empty;

		/// <summary>
		/// In seconds; GetUrlOptions multiplies it by 1000 for the URL.
		/// </summary>
		private int m_serverTimeout = Defaults.DefaultServerTimeout;

		public Connection()
		{
		}

		public Connection(string url)
		{
			MongoUrl mongoUrl = new MongoUrl(url);
			string mechanism = mongoUrl.AuthenticationMechanism;
			// The driver's mechanism name selects Ldap, Kerberos or X509; any other mechanism, or
			// none, falls back to Basic when the URL has a user name and to Anonymous when it has
			// none.
			if (mechanism == af.S.A.bme(-516188760))
			{
				AuthenticationType = WelreRio.SqlServer.SSIS.MongoDbConnectionManager.AuthenticationTypes.Ldap;
			}
			else if (mechanism == af.S.A.bme(-516191381))
			{
				AuthenticationType = WelreRio.SqlServer.SSIS.MongoDbConnectionManager.AuthenticationTypes.Kerberos;
			}
			else if (mechanism == af.S.A.bme(-516191464))
			{
				AuthenticationType = WelreRio.SqlServer.SSIS.MongoDbConnectionManager.AuthenticationTypes.X509;
			}
			else
			{
				AuthenticationType = (string.IsNullOrEmpty(mongoUrl.Username) ? WelreRio.SqlServer.SSIS.MongoDbConnectionManager.AuthenticationTypes.Anonymous : WelreRio.SqlServer.SSIS.MongoDbConnectionManager.AuthenticationTypes.Basic);
			}
			List<string> options = new List<string>();
			// Every server is kept in Host; with a replica set, the set name moves into the
			// options.
			Host = string.Join(af.S.A.bme(-516176617), mongoUrl.Servers.Select((MongoServerAddress server) => server.Host + af.S.A.bme(-516175608) + server.Port));
			if (!string.IsNullOrEmpty(mongoUrl.ReplicaSetName))
			{
				options.Add(af.S.A.bme(-516191467) + mongoUrl.ReplicaSetName);
			}
			Username = mongoUrl.Username;
			Password = mongoUrl.Password;
			// The URL's database is kept only when it differs from the fixed path GetDatabasePath
			// writes for X509, Ldap and Kerberos, so a URL built for those types does not set
			// Database to that path.
			if (mongoUrl.DatabaseName != af.S.A.bme(-516191481))
			{
				Database = mongoUrl.DatabaseName;
			}
			// Without an explicit authentication source, the URL's database also becomes the
			// authentication database, even when Database was left unset above.
			AuthenticationDatabase = (string.IsNullOrEmpty(mongoUrl.AuthenticationSource) ? mongoUrl.DatabaseName : mongoUrl.AuthenticationSource);
			// The cast truncates to whole seconds: a 30.9-second connect timeout becomes 30.
			ServerTimeout = (int)mongoUrl.ConnectTimeout.TotalSeconds;
			MongoClientSettings settings = MongoClientSettings.FromUrl(mongoUrl);
			UseSSL = settings.UseTls;
			// When SslSettings is null, CheckClientCertificateRevocation keeps its default of
			// false.
			if (settings.SslSettings != null)
			{
				CheckClientCertificateRevocation = settings.SslSettings.CheckCertificateRevocation;
			}
			// Query keys that match this list after lower-casing are dropped rather than copied
			// into Options.
			List<string> handledKeys = new List<string>
			{
				af.S.A.bme(-516191433),
				af.S.A.bme(-516191450),
				af.S.A.bme(-516191287),
				af.S.A.bme(-516191234)
			};
			// Only the text after the first '?' is scanned, and a '?' at index 0 is not taken as a
			// query start.
			int queryStart = url.IndexOf('\u003f');
			if (queryStart > 0)
			{
				foreach (string pair in url.Substring(queryStart + 1).Split(new char[]
				{
					'&'
				}))
				{
					string[] parts = pair.Split(new char[]
					{
						'='
					});
					// Pairs that do not split into exactly two parts, such as a bare flag or a
					// value that itself contains '=', are dropped.
					if (parts.Length == 2)
					{
						// Only the key is lower-cased for matching; the stored pair keeps its
						// original casing.
						string key = parts[0].ToLower();
						if (!handledKeys.Contains(key))
						{
							// This key with this value, compared case-insensitively, becomes
							// AllowInvalidHostnames instead of an option; the same key with any
							// other value is kept as an option.
							if (key == af.S.A.bme(-516191256) && parts[1].ToLower() == af.S.A.bme(-516176519))
							{
								AllowInvalidHostnames = true;
							}
							else
							{
								options.Add(pair);
							}
						}
					}
				}
			}
			// The replica-set option comes first, followed by the remaining query pairs in URL
			// order.
			Options = string.Join(af.S.A.bme(-516172538), options);
		}

		public void Dispose()
		{
			Close();
		}

		public object Connect()
		{
			// The lock makes concurrent callers share a single CreateDatabase call instead of each
			// building a client.
			lock (this)
			{
				if (!IsConnected())
				{
					m_mongoDatabase = CreateDatabase();
				}
				return m_mongoDatabase;
			}
		}

		public void VerifyConnectivity()
		{
			// Connect runs outside the try, so validation and client errors propagate; a command
			// failure with code 8000 is swallowed and treated as success, and any other code is
			// rethrown.
			Connect();
			try
			{
				IMongoDatabase database = m_mongoDatabase;
				Command<BsonDocument> command = (Command<BsonDocument>)new BsonDocument
				{
					{
						af.S.A.bme(-516191339),
						1
					}
				};
				database.RunCommand(command, null, default(System.Threading.CancellationToken));
			}
			catch (MongoCommandException ex)
			{
				if (ex.Code != 8000)
				{
					throw;
				}
			}
		}

		public void Close()
		{
			m_mongoDatabase = null;
		}

		public string[] GetCollectionNames()
		{
			// Reads m_mongoDatabase directly, so Connect must have run. It sends one three-field
			// command, throws MongoException with one result field's text when the status field is
			// false, and otherwise maps each element of a nested array to one field's string.
			BsonDocument result = m_mongoDatabase.RunCommand(new BsonDocumentCommand<BsonDocument>(new BsonDocument
			{
				{
					af.S.A.bme(-516191357),
					1
				},
				{
					af.S.A.bme(-516191319),
					true
				},
				{
					af.S.A.bme(-516191147),
					true
				}
			}, null), null, default(System.Threading.CancellationToken));
			if (!result[af.S.A.bme(-516191166)].ToBoolean())
			{
				throw new MongoException(result[af.S.A.bme(-516191107)].ToString());
			}
			return (from collection in result[af.S.A.bme(-516191125)][af.S.A.bme(-516191130)].AsBsonArray.Values
					select collection[af.S.A.bme(-516174394)].ToString()).ToArray<string>();
		}

		public bool IsConnected()
		{
			// Checks only the cached reference; the server is not contacted.
			return m_mongoDatabase != null;
		}

		public string Host
		{
			get
			{
				return m_host;
			}
			set
			{
				m_host = value;
			}
		}

		public string Database
		{
			get
			{
				return m_database;
			}
			set
			{
				m_database = value;
			}
		}

		public WelreRio.SqlServer.SSIS.MongoDbConnectionManager.AuthenticationTypes AuthenticationType
		{
			get
			{
				return m_authenticationType;
			}
			set
			{
				m_authenticationType = value;
			}
		}

		public string Username
		{
			get
			{
				return m_username;
			}
			set
			{
				m_username = value;
			}
		}

		public string Password
		{
			get
			{
				return m_password;
			}
			set
			{
				m_password = value;
			}
		}

		public string AuthenticationDatabase
		{
			get
			{
				return m_authenticationDatabase;
			}
			set
			{
				m_authenticationDatabase = value;
			}
		}

		public int ServerTimeout
		{
			get
			{
				return m_serverTimeout;
			}
			set
			{
				m_serverTimeout = value;
			}
		}

		public bool UseSSL
		{
			get
			{
				return m_useSsl;
			}
			set
			{
				m_useSsl = value;
			}
		}

		public bool AllowInvalidHostnames
		{
			get
			{
				return m_allowInvalidHostnames;
			}
			set
			{
				m_allowInvalidHostnames = value;
			}
		}

		public string ClientCertificatePath
		{
			get
			{
				return m_clientCertificatePath;
			}
			set
			{
				m_clientCertificatePath = value;
			}
		}

		public string ClientCertificatePassword
		{
			get
			{
				return m_clientCertificatePassword;
			}
			set
			{
				m_clientCertificatePassword = value;
			}
		}

		public bool CheckClientCertificateRevocation
		{
			get
			{
				return m_checkClientCertificateRevocation;
			}
			set
			{
				m_checkClientCertificateRevocation = value;
			}
		}

		public string Options
		{
			get
			{
				return m_options;
			}
			set
			{
				m_options = value;
			}
		}

		int IConnection.AuthenticationType
		{
			get
			{
				return (int)m_authenticationType;
			}
			set
			{
				// The integer is cast without checking that it is a defined AuthenticationTypes
				// value.
				m_authenticationType = (WelreRio.SqlServer.SSIS.MongoDbConnectionManager.AuthenticationTypes)value;
			}
		}

		public string ConnectionString
		{
			get
			{
				// The getter stores the full string, with Password and ClientCertificatePassword
				// appended after the public part, in m_connectionString, but returns only the
				// public part, which ends with a trailing separator.
				List<string> parameters = new List<string>
				{
					af.S.A.bme(-516191223) + Host,
					af.S.A.bme(-516191227) + Database,
					af.S.A.bme(-516188320) + AuthenticationType,
					af.S.A.bme(-516191179) + Username,
					af.S.A.bme(-516191195) + AuthenticationDatabase,
					af.S.A.bme(-516191037) + ServerTimeout,
					af.S.A.bme(-516190986) + UseSSL.ToString(),
					af.S.A.bme(-516191004) + AllowInvalidHostnames.ToString(),
					af.S.A.bme(-516191101) + ClientCertificatePath,
					af.S.A.bme(-516191058) + CheckClientCertificateRevocation.ToString(),
					af.S.A.bme(-516190906) + Options
				};
				string publicPart = string.Join(af.S.A.bme(-516175005), parameters.ToArray()) + af.S.A.bme(-516175005);
				m_connectionString = publicPart + af.S.A.bme(-516190857) + Password + af.S.A.bme(-516190873) + ClientCertificatePassword + af.S.A.bme(-516175005);
				return publicPart;
			}
			set
			{
				// Null becomes empty, and an empty value leaves every property unchanged. Each
				// property is read with its current value as the default, so keys missing from the
				// string keep their present values. Enum.Parse, Convert.ToInt32 and
				// Convert.ToBoolean throw when a stored value cannot be converted.
				m_connectionString = (value ?? string.Empty);
				if (string.IsNullOrEmpty(m_connectionString))
				{
					return;
				}
				Host = WelreRio.SqlServer.SSIS.Utils.GetParameter(m_connectionString, af.S.A.bme(-516190919), Host);
				Database = WelreRio.SqlServer.SSIS.Utils.GetParameter(m_connectionString, af.S.A.bme(-516190926), Database);
				AuthenticationType = (WelreRio.SqlServer.SSIS.MongoDbConnectionManager.AuthenticationTypes)Enum.Parse(typeof(WelreRio.SqlServer.SSIS.MongoDbConnectionManager.AuthenticationTypes), WelreRio.SqlServer.SSIS.Utils.GetParameter(m_connectionString, af.S.A.bme(-516188190), (object)AuthenticationType));
				Username = WelreRio.SqlServer.SSIS.Utils.GetParameter(m_connectionString, af.S.A.bme(-516190941), Username);
				Password = WelreRio.SqlServer.SSIS.Utils.GetParameter(m_connectionString, af.S.A.bme(-516172409), Password);
				AuthenticationDatabase = WelreRio.SqlServer.SSIS.Utils.GetParameter(m_connectionString, af.S.A.bme(-516190768), AuthenticationDatabase);
				ServerTimeout = Convert.ToInt32(WelreRio.SqlServer.SSIS.Utils.GetParameter(m_connectionString, af.S.A.bme(-516177411), (object)ServerTimeout));
				UseSSL = Convert.ToBoolean(WelreRio.SqlServer.SSIS.Utils.GetParameter(m_connectionString, af.S.A.bme(-516188237), (object)UseSSL));
				AllowInvalidHostnames = Convert.ToBoolean(WelreRio.SqlServer.SSIS.Utils.GetParameter(m_connectionString, af.S.A.bme(-516190721), (object)AllowInvalidHostnames));
				ClientCertificatePath = WelreRio.SqlServer.SSIS.Utils.GetParameter(m_connectionString, af.S.A.bme(-516172364), ClientCertificatePath);
				ClientCertificatePassword = WelreRio.SqlServer.SSIS.Utils.GetParameter(m_connectionString, af.S.A.bme(-516172208), ClientCertificatePassword);
				CheckClientCertificateRevocation = Convert.ToBoolean(WelreRio.SqlServer.SSIS.Utils.GetParameter(m_connectionString, af.S.A.bme(-516190821), (object)CheckClientCertificateRevocation));
				Options = WelreRio.SqlServer.SSIS.Utils.GetParameter(m_connectionString, af.S.A.bme(-516190800), Options);
			}
		}

		public string GetMongoConnectionUrl(bool maskPassword = false)
		{
			// With maskPassword the password becomes one '*' per character, so "abc" shows as
			// "***"; otherwise it is URI-escaped, as the user name is. Credentials are added only
			// when RequiresCredentials is true.
			string password = maskPassword ? new string('\u002a', (Password ?? string.Empty).Length) : Uri.EscapeDataString(Password ?? string.Empty);
			string credentials = RequiresCredentials() ? (Uri.EscapeDataString(Username ?? string.Empty) + af.S.A.bme(-516175608) + password + af.S.A.bme(-516190802)) : string.Empty;
			return string.Format(af.S.A.bme(-516190810), credentials, Host, GetDatabasePath(), GetUrlOptions());
		}

		private bool RequiresCredentials()
		{
			// True for Basic, Ldap, Kerberos and any other value except Anonymous and X509.
			return AuthenticationType != WelreRio.SqlServer.SSIS.MongoDbConnectionManager.AuthenticationTypes.Anonymous && AuthenticationType != WelreRio.SqlServer.SSIS.MongoDbConnectionManager.AuthenticationTypes.X509;
		}

		private string GetDatabasePath()
		{
			// Anonymous gets no path, and X509, Ldap and Kerberos get a fixed path. Basic gets the
			// authentication database. An undefined value, which can arrive through
			// IConnection.AuthenticationType, throws.
			switch (AuthenticationType)
			{
			case WelreRio.SqlServer.SSIS.MongoDbConnectionManager.AuthenticationTypes.Anonymous:
				return string.Empty;
			case WelreRio.SqlServer.SSIS.MongoDbConnectionManager.AuthenticationTypes.X509:
			case WelreRio.SqlServer.SSIS.MongoDbConnectionManager.AuthenticationTypes.Ldap:
			case WelreRio.SqlServer.SSIS.MongoDbConnectionManager.AuthenticationTypes.Kerberos:
				return af.S.A.bme(-516191481);
			case WelreRio.SqlServer.SSIS.MongoDbConnectionManager.AuthenticationTypes.Basic:
				return m_authenticationDatabase;
			default:
				throw new Exception(string.Format(Res.Common.UnhandledType_1P, AuthenticationType));
			}
		}

		private string GetUrlOptions()
		{
			List<string> list = new List<string>();
			// Only X509, Ldap and Kerberos add a mechanism option, and the invalid-hostname option
			// is added only together with UseSSL.
			switch (AuthenticationType)
			{
			case WelreRio.SqlServer.SSIS.MongoDbConnectionManager.AuthenticationTypes.X509:
				list.Add(af.S.A.bme(-516190710));
				break;
			case WelreRio.SqlServer.SSIS.MongoDbConnectionManager.AuthenticationTypes.Ldap:
				list.Add(af.S.A.bme(-516190649));
				break;
			case WelreRio.SqlServer.SSIS.MongoDbConnectionManager.AuthenticationTypes.Kerberos:
				list.Add(af.S.A.bme(-516190623));
				break;
			}
			if (UseSSL)
			{
				list.Add(af.S.A.bme(-516190675));
				if (AllowInvalidHostnames)
				{
					list.Add(af.S.A.bme(-516190502));
				}
			}
			// The timeout option is always added, so the list is never empty; 60 seconds becomes
			// 60000, and Options can safely follow a separator.
			list.Add(af.S.A.bme(-516190467) + ServerTimeout * 1000);
			string text = string.Join(af.S.A.bme(-516172538), list.ToArray());
			if (!string.IsNullOrEmpty(Options))
			{
				text = text + af.S.A.bme(-516172538) + Options;
			}
			return text;
		}

		/// <summary>
		/// Returns the message of the first failing check, or null when all pass, so this order
		/// decides which message appears when several checks fail.
		/// </summary>
		private string Validate()
		{
			if (string.IsNullOrEmpty(Host))
			{
				return Res.Connections.InvalidServerHost;
			}
			if (RequiresCredentials() && string.IsNullOrEmpty(Username))
			{
				return Res.Connections.InvalidServerUser;
			}
			if (!UseSSL && AuthenticationType == WelreRio.SqlServer.SSIS.MongoDbConnectionManager.AuthenticationTypes.X509)
			{
				return Res.Connections.MongoDbDisabledSslForX509;
			}
			return null;
		}

		private IMongoDatabase CreateDatabase()
		{
			string error = Validate();
			if (!string.IsNullOrEmpty(error))
			{
				throw new Exception(error);
			}
			// The settings come from the rebuilt URL with the real password, so a property that
			// GetUrlOptions does not write reaches the driver only through the steps below.
			MongoClientSettings mongoClientSettings = MongoClientSettings.FromUrl(new MongoUrl(GetMongoConnectionUrl(false)));
			if (mongoClientSettings.UseTls)
			{
				// This replaces any SslSettings the driver derived from the URL, so revocation
				// checking and the client certificate come only from these properties.
				mongoClientSettings.SslSettings = new SslSettings
				{
					CheckCertificateRevocation = CheckClientCertificateRevocation
				};
				if (!string.IsNullOrEmpty(ClientCertificatePath))
				{
					// The certificate file is opened with ClientCertificatePassword; a bad path or
					// password throws here, before any client is created.
					mongoClientSettings.SslSettings.ClientCertificates = new List<X509Certificate>
					{
						new X509Certificate2(ClientCertificatePath, ClientCertificatePassword)
					};
				}
				try
				{
					// If setting TLS 1.2 throws, the error is ignored and the protocols already in
					// SslSettings are kept.
					mongoClientSettings.SslSettings.EnabledSslProtocols = SslProtocols.Tls12;
				}
				catch
				{
				}
			}
			IMongoClient mongoClient = new MongoClient(mongoClientSettings);
			// The database is Database, then AuthenticationDatabase for Basic only, then the first
			// name the server lists.
			string databaseName = Database;
			if (string.IsNullOrEmpty(databaseName) && AuthenticationType == WelreRio.SqlServer.SSIS.MongoDbConnectionManager.AuthenticationTypes.Basic)
			{
				databaseName = AuthenticationDatabase;
			}
			if (string.IsNullOrEmpty(databaseName))
			{
				try
				{
					databaseName = mongoClient.ListDatabaseNames(default(System.Threading.CancellationToken)).FirstOrDefault(default(System.Threading.CancellationToken));
				}
				catch (Exception ex)
				{
					// If listing fails with a message containing this fixed text, a fixed database
					// name is used; any other error propagates.
					if (!ex.Message.Contains(af.S.A.bme(-516190491)))
					{
						throw;
					}
					databaseName = af.S.A.bme(-516190583);
				}
			}
			return mongoClient.GetDatabase(databaseName, null);
		}

		private static class Defaults
		{
			public const int DefaultServerTimeout = 60;
		}
	}
}
