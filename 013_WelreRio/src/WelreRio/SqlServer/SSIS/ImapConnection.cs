/*
 * Wraps a Rebex Imap session behind the mail client interfaces. Properties describe the server,
 * proxy, authentication and token store, and they are read from and written to a
 * semicolon-separated connection string. Connect builds the session through GetNativeImap, which
 * connects, logs in and selects the mailbox. Each mail operation first calls ensureConnection,
 * which for the two OAuth2 types closes and reconnects once the stored token's expires_on time has
 * passed, and then locks the Imap object while it talks to the server. GetMails turns a listing or
 * a raw search response into MailInfo objects that fetch their data through this connection on
 * first use, and Dispose releases the session, its log writer and any REST connection.
 */
using System;
using System.Collections;
using System.Net;
using WelreRio.Rest;
using WelreRio.Rest.Configuration;
using WelreRio.SqlServer.SSIS;
using Jurassic.Library;
using Rebex;
using Rebex.Mail;
using Rebex.Mime;
using Rebex.Net;

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// Holds the settings and one Imap session that is shared by every MailInfo it creates. m_imap
	/// stays null until Connect succeeds, so mail operations need Connect to have been called
	/// first.
	/// </summary>
	internal sealed class ImapConnection : BaseConnection, IMailClient, IImapConnection
	{
		/// <summary>
		/// Lazy view of one message, looked up by unique id. Every property goes through the
		/// parent's current session, so a MailInfo is only usable while that connection is open.
		/// The message info and the full message are each fetched at most once and then cached.
		/// </summary>
		private sealed class MailInfo : IMailInfo
		{
			private ImapConnection m_parent;

			private string m_id = string.Empty;

			private ImapMessageInfo m_messageInfo;

			private IDictionary m_headers;

			/// <summary>
			/// Stays -1 until GetMails copies the message length from the listing. GetMailInfo
			/// never sets it, so it remains -1 there.
			/// </summary>
			private long m_size = -1L;

			/// <summary>
			/// Holds the whole downloaded message, not only its attachments. It serves both the
			/// Attachments list and GetAttachments.
			/// </summary>
			private MailMessage m_attachments;

			public string ID
			{
				get
				{
					return m_id;
				}
				set
				{
					m_id = value;
				}
			}

			/// <summary>
			/// Date returns the sent date, not the received date.
			/// </summary>
			public DateTime Date => SentDate;

			/// <summary>
			/// Both dates are converted to local time before they are returned.
			/// </summary>
			public DateTime SentDate => getMessage().Date.LocalTime;

			public DateTime ReceivedDate => getMessage().ReceivedDate.LocalTime;

			public long Size
			{
				get
				{
					return m_size;
				}
				set
				{
					m_size = value;
				}
			}

			public string From => getMessage().From.ToString();

			public string To => getMessage().To.ToString();

			public string CC => getMessage().CC.ToString();

			public string ReplyTo => getMessage().ReplyTo.ToString();

			public string Subject => getMessage().Subject;

			public string BodyText => getMessage().BodyText;

			public string BodyHtml => getMessage().BodyHtml;

			public bool HasAttachments
			{
				get
				{
					ImapMessageInfo imapMessageInfo = getMessage();
					// Resources count as well, so a message that has resources but no attachment
					// still reports true.
					return imapMessageInfo.HasAttachment || imapMessageInfo.HasResources;
				}
			}

			public IDictionary Headers
			{
				get
				{
					// Built once from the cached message info. A header name that appears more
					// than once keeps only its last raw value, because the Hashtable indexer
					// overwrites earlier entries.
					if (m_headers == null)
					{
						ImapMessageInfo messageInfo = getMessage();
						Hashtable hashtable = new Hashtable();
						foreach (MimeHeader item in messageInfo.Headers)
						{
							hashtable[item.Name] = item.Raw;
						}
						m_headers = hashtable;
					}
					return m_headers;
				}
			}

			public string[] Attachments
			{
				get
				{
					// Needs the full message download, not just the message info.
					return (string[])MailUtils.GetAttachmentsName(getMailMessage()).ToArray(typeof(string));
				}
			}

			public MailInfo(ImapConnection parent)
			{
				m_parent = parent;
			}

			private ImapMessageInfo getMessage()
			{
				// ensureConnection runs before the lock so that an expired OAuth2 token causes a
				// reconnect first. The lock on the returned Imap object keeps this fetch apart
				// from other commands on the same session.
				Imap imap = m_parent.ensureConnection();
				lock (imap)
				{
					if (m_messageInfo == null)
					{
						// The result is cached, so later property reads need no further server
						// round-trip. A value cached from an earlier session is kept after a
						// reconnect.
						m_messageInfo = imap.GetMessageInfo(m_id, (ImapListFields)1823);
					}
				}
				return m_messageInfo;
			}

			private MailMessage getMailMessage()
			{
				Imap imap = m_parent.ensureConnection();
				lock (imap)
				{
					if (m_attachments == null)
					{
						// Downloads the entire message, however large it is, and caches it for the
						// Attachments list and GetAttachments alike.
						m_attachments = imap.GetMailMessage(m_id);
					}
				}
				return m_attachments;
			}

			/// <summary>
			/// The folder and flat arguments pass unchanged to MailUtils.GetAttachments.
			/// </summary>
			public void GetAttachments(string folder, bool flat)
			{
				MailUtils.GetAttachments(getMailMessage(), folder, flat);
			}
		}

		/// <summary>
		/// Defaults shared by the field initialisers and the connection string setter. The timeout
		/// is in seconds, because GetNativeImap multiplies it by 1000.
		/// </summary>
		private static class Consts
		{
			public const string DefaultMailbox = "Inbox";

			public const int DefaultServerTimeout = 100;

			public const int DefaultProxyPort = 0;
		}

		/// <summary>
		/// The initial value is ExplicitSSL. The setter passes Unsecure as its default, which
		/// loadConnectionProperties treats as unset, so an empty string keeps ExplicitSSL.
		/// </summary>
		private ImapConnectionManager.ConnectionTypes m_serverConnectionType = ImapConnectionManager.ConnectionTypes.ExplicitSSL;

		private string m_serverHost = string.Empty;

		/// <summary>
		/// The value 143 also acts as the unset marker for the port in loadConnectionProperties.
		/// </summary>
		private int m_serverPort = 143;

		private string m_tokenStoreType = string.Empty;

		/// <summary>
		/// For the OAuth2 types this holds the token store location rather than a login name;
		/// GetNativeImap passes it as TokenStore.
		/// </summary>
		private string m_serverUser = string.Empty;

		private string m_tokenId = string.Empty;

		/// <summary>
		/// For the OAuth2 types this holds the token password, which is passed as TokenPassword.
		/// </summary>
		private string m_serverPassword = string.Empty;

		private string m_mailbox = Consts.DefaultMailbox;

		private int m_serverTimeout = Consts.DefaultServerTimeout;

		private ImapConnectionManager.AuthenticationTypes m_authenticationType;

		private string m_logFile = string.Empty;

		private string m_proxyHost = string.Empty;

		private int m_proxyPort;

		private string m_proxyUser = string.Empty;

		private string m_proxyPassword = string.Empty;

		/// <summary>
		/// The live session. Null means not connected, which is what IsConnected tests. Connect
		/// sets it and Dispose clears it.
		/// </summary>
		private Imap m_imap;

		/// <summary>
		/// Holds the last string passed to the setter, or the full string built by the getter,
		/// including the password and user fields.
		/// </summary>
		internal string m_connectionString = string.Empty;

		/// <summary>
		/// Set only during an OAuth2 login. ensureConnection reads the expires_on entry of its
		/// Token.
		/// </summary>
		private WelreRio.Rest.Connection m_restConnection;

		public string ConnectionString
		{
			get
			{
				// Builds key=value pairs ended by semicolons, for example host h and port 993 give
				// "serverHost=h;serverPort=993;".
				string str = "connectionType=" + ConnectionType + ";serverHost=" + ServerHost + ";serverPort=" + ServerPort + ";tokenStoreType=" + TokenStoreType + ";tokenId=" + TokenId + ";mailbox=" + Mailbox + ";serverTimeout=" + ServerTimeout + ';';
				str = str + "authenticationType=" + AuthenticationType + ";logFile=" + LogFile + ';';
				str = str + "retainSameConnection=" + RetainSameConnection + ';';
				str = str + "proxyHost=" + ProxyHost + ";proxyPort=" + ProxyPort + ";proxyUser=" + ProxyUser + ';';
				// The internal copy also gets the password and user fields. Semicolons in
				// ServerUser become U+001F so they cannot split the pair, and
				// loadConnectionProperties turns them back. The returned string stops before these
				// fields.
				m_connectionString = str + "serverPassword=" + ServerPassword + ";serverUser=" + ServerUser.Replace(";", "\u001f") + ";proxyPassword=" + ProxyPassword + ';';
				return str;
			}
			set
			{
				// A null value becomes empty, which sends loadConnectionProperties down its
				// defaults branch.
				m_connectionString = value;
				if (m_connectionString == null)
				{
					m_connectionString = string.Empty;
				}
				// Each default passed here equals the unset marker that the else branch tests. An
				// empty string therefore leaves every property as it was, RetainSameConnection
				// included, because its default is true.
				loadConnectionProperties(ImapConnectionManager.ConnectionTypes.Unsecure, string.Empty, 143, string.Empty, string.Empty, Consts.DefaultMailbox, Consts.DefaultServerTimeout, ImapConnectionManager.AuthenticationTypes.Auto, string.Empty, defaultRetainSameConnection: true, string.Empty, Consts.DefaultProxyPort, string.Empty, string.Empty);
			}
		}

		public ImapConnectionManager.ConnectionTypes ConnectionType
		{
			get
			{
				return m_serverConnectionType;
			}
			set
			{
				m_serverConnectionType = value;
			}
		}

		public string ServerHost
		{
			get
			{
				return m_serverHost;
			}
			set
			{
				m_serverHost = value;
			}
		}

		public int ServerPort
		{
			get
			{
				return m_serverPort;
			}
			set
			{
				m_serverPort = value;
			}
		}

		public string TokenStoreType
		{
			get
			{
				return m_tokenStoreType;
			}
			set
			{
				m_tokenStoreType = value;
			}
		}

		public string ServerUser
		{
			get
			{
				return m_serverUser;
			}
			set
			{
				m_serverUser = value;
			}
		}

		public string TokenId
		{
			get
			{
				return m_tokenId;
			}
			set
			{
				m_tokenId = value;
			}
		}

		public string ServerPassword
		{
			get
			{
				return m_serverPassword;
			}
			set
			{
				m_serverPassword = value;
			}
		}

		public string Mailbox
		{
			get
			{
				return m_mailbox;
			}
			set
			{
				m_mailbox = value;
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

		public ImapConnectionManager.AuthenticationTypes AuthenticationType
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

		public string LogFile
		{
			get
			{
				return m_logFile;
			}
			set
			{
				m_logFile = value;
			}
		}

		public string ProxyHost
		{
			get
			{
				return m_proxyHost;
			}
			set
			{
				m_proxyHost = value;
			}
		}

		public int ProxyPort
		{
			get
			{
				return m_proxyPort;
			}
			set
			{
				m_proxyPort = value;
			}
		}

		public string ProxyUser
		{
			get
			{
				return m_proxyUser;
			}
			set
			{
				m_proxyUser = value;
			}
		}

		public string ProxyPassword
		{
			get
			{
				return m_proxyPassword;
			}
			set
			{
				m_proxyPassword = value;
			}
		}

		/// <summary>The designer's services, for a connection that the editor opens (none for the editor's sign-in test).</summary>
		public IServiceProvider ServiceProvider { get; set; }

		/// <summary>The package's connections, for a connection that the editor opens (none for the editor's sign-in test).</summary>
		public Microsoft.SqlServer.Dts.Runtime.Connections Connections { get; set; }

		/// <summary>
		/// Casts the int straight to the enum with no range check. An unknown value is only
		/// rejected later, in GetNativeImap's switch.
		/// </summary>
		int IImapConnection.ConnectionType
		{
			get
			{
				return (int)m_serverConnectionType;
			}
			set
			{
				m_serverConnectionType = (ImapConnectionManager.ConnectionTypes)value;
			}
		}

		/// <summary>
		/// The same unchecked cast applies here. An unknown value throws in GetNativeImap.
		/// </summary>
		int IImapConnection.AuthenticationType
		{
			get
			{
				return (int)m_authenticationType;
			}
			set
			{
				m_authenticationType = (ImapConnectionManager.AuthenticationTypes)value;
			}
		}

		string IImapConnection.LogFile
		{
			get
			{
				return m_logFile;
			}
			set
			{
				m_logFile = value;
			}
		}

		private void loadConnectionProperties(ImapConnectionManager.ConnectionTypes defaultConnectionType, string defaultServerHost, int defaultServerPort, string defaultServerUser, string defaultServerPassword, string defaultMailbox, int defaultServerTimeout, ImapConnectionManager.AuthenticationTypes defaultAuthenticationType, string defaultLogFile, bool defaultRetainSameConnection, string defaultProxyHost, int defaultProxyPort, string defaultProxyUser, string defaultProxyPassword)
		{
			// Non-empty string: each key is read through Utils.GetParameter, which is passed the
			// current property value. A value that is not a valid enum name or number makes
			// Enum.Parse throw, and a non-numeric port or timeout makes Convert throw.
			if (!string.IsNullOrEmpty(m_connectionString))
			{
				ConnectionType = (ImapConnectionManager.ConnectionTypes)Enum.Parse(typeof(ImapConnectionManager.ConnectionTypes), Utils.GetParameter(m_connectionString, "connectionType", ConnectionType));
				ServerHost = Utils.GetParameter(m_connectionString, "serverHost", ServerHost);
				ServerPort = Convert.ToInt32(Utils.GetParameter(m_connectionString, "serverPort", ServerPort));
				TokenStoreType = Utils.GetParameter(m_connectionString, "tokenStoreType", TokenStoreType);
				string parameter = Utils.GetParameter(m_connectionString, "serverUser", ServerUser);
				// Turns U+001F back into semicolons, reversing the escaping done by the getter.
				ServerUser = parameter.Replace("\u001f", ";");
				TokenId = Utils.GetParameter(m_connectionString, "tokenId", TokenId);
				ServerPassword = Utils.GetParameter(m_connectionString, "serverPassword", ServerPassword);
				Mailbox = Utils.GetParameter(m_connectionString, "mailbox", Mailbox);
				ServerTimeout = Convert.ToInt32(Utils.GetParameter(m_connectionString, "serverTimeout", ServerTimeout));
				AuthenticationType = (ImapConnectionManager.AuthenticationTypes)Enum.Parse(typeof(ImapConnectionManager.AuthenticationTypes), Utils.GetParameter(m_connectionString, "authenticationType", AuthenticationType));
				LogFile = Utils.GetParameter(m_connectionString, "logFile", LogFile);
				RetainSameConnection = Convert.ToBoolean(Utils.GetParameter(m_connectionString, "retainSameConnection", RetainSameConnection));
				ProxyHost = Utils.GetParameter(m_connectionString, "proxyHost", ProxyHost);
				ProxyPort = Convert.ToInt32(Utils.GetParameter(m_connectionString, "proxyPort", ProxyPort));
				ProxyUser = Utils.GetParameter(m_connectionString, "proxyUser", ProxyUser);
				ProxyPassword = Utils.GetParameter(m_connectionString, "proxyPassword", ProxyPassword);
			}
			else
			{
				// Each default replaces the current value only when it differs from its unset
				// marker: Unsecure, empty string, 143, the timeout and proxy-port constants, or
				// enum value 0. TokenStoreType and TokenId are left untouched in this branch.
				ConnectionType = ((defaultConnectionType != ImapConnectionManager.ConnectionTypes.Unsecure) ? defaultConnectionType : ConnectionType);
				ServerHost = ((!string.IsNullOrEmpty(defaultServerHost)) ? defaultServerHost : ServerHost);
				ServerPort = ((defaultServerPort != 143) ? defaultServerPort : ServerPort);
				ServerUser = ((!string.IsNullOrEmpty(defaultServerUser)) ? defaultServerUser : ServerUser);
				ServerPassword = ((!string.IsNullOrEmpty(defaultServerPassword)) ? defaultServerPassword : ServerPassword);
				Mailbox = ((!string.IsNullOrEmpty(defaultMailbox)) ? defaultMailbox : Mailbox);
				ServerTimeout = ((defaultServerTimeout != Consts.DefaultServerTimeout) ? defaultServerTimeout : ServerTimeout);
				AuthenticationType = ((defaultAuthenticationType != 0) ? defaultAuthenticationType : AuthenticationType);
				LogFile = ((!string.IsNullOrEmpty(defaultLogFile)) ? defaultLogFile : LogFile);
				// Only a false default changes this property, setting it to false. A true default
				// keeps the current value.
				RetainSameConnection = (defaultRetainSameConnection ? RetainSameConnection : defaultRetainSameConnection);
				ProxyHost = ((!string.IsNullOrEmpty(defaultProxyHost)) ? defaultProxyHost : ProxyHost);
				ProxyPort = ((defaultProxyPort != Consts.DefaultProxyPort) ? defaultProxyPort : ProxyPort);
				ProxyUser = ((!string.IsNullOrEmpty(defaultProxyUser)) ? defaultProxyUser : ProxyUser);
				ProxyPassword = ((!string.IsNullOrEmpty(defaultProxyPassword)) ? defaultProxyPassword : ProxyPassword);
			}
		}

		/// <summary>
		/// Returns true and leaves errorMsg unchanged, or returns false with the message of the
		/// first check that failed. Types other than the two OAuth2 types need only a host. The
		/// file token store needs ServerUser and ServerPassword, and the database store also needs
		/// TokenId.
		/// </summary>
		private bool validateConnectionProperties(ref string errorMsg)
		{
			bool result = false;
			if (string.IsNullOrEmpty(ServerHost))
			{
				errorMsg = Res.Connections.InvalidServerHost;
			}
			else if (AuthenticationType == ImapConnectionManager.AuthenticationTypes.GoogleOAuth2 || AuthenticationType == ImapConnectionManager.AuthenticationTypes.MicrosoftOAuth2)
			{
				if (string.IsNullOrEmpty(TokenStoreType))
				{
					errorMsg = Res.Connections.InvalidTokenStoreType;
				}
				else if (TokenStoreType == "TOKEN_STORE_TYPE_FILE")
				{
					if (string.IsNullOrEmpty(ServerUser))
					{
						errorMsg = Res.Connections.InvalidTokenFile;
					}
					else if (string.IsNullOrEmpty(ServerPassword))
					{
						errorMsg = Res.Connections.InvalidTokenPwd;
					}
					else
					{
						result = true;
					}
				}
				else if (TokenStoreType == "TOKEN_STORE_TYPE_DATABASE")
				{
					if (string.IsNullOrEmpty(ServerUser))
					{
						errorMsg = Res.Connections.InvalidTokenConnectionString;
					}
					else if (string.IsNullOrEmpty(TokenId))
					{
						errorMsg = Res.Connections.InvalidTokenName;
					}
					else if (string.IsNullOrEmpty(ServerPassword))
					{
						errorMsg = Res.Connections.InvalidTokenPwd;
					}
					else
					{
						result = true;
					}
				}
				else
				{
					errorMsg = Res.Connections.InvalidTokenStoreType;
				}
			}
			else
			{
				result = true;
			}
			return result;
		}

		/// <summary>
		/// Only MailInfo objects created by this class pass. Null or any other IMailInfo
		/// implementation throws ArgumentException.
		/// </summary>
		private MailInfo GetNativeMailInfo(IMailInfo info)
		{
			MailInfo mailInfo = info as MailInfo;
			if (info as MailInfo == null)
			{
				throw new ArgumentException(Res.Connections.InvalidImapMailInfo, nameof(info));
			}
			return mailInfo;
		}

		/// <summary>
		/// Checks the settings, then sets the timeout, proxy and TLS options, connects, logs in and
		/// selects Mailbox. If connect, login or select fails, the half-set-up session and its log
		/// writer are released and the exception is rethrown, so no partly set-up Imap is ever
		/// returned.
		/// </summary>
		private Imap GetNativeImap()
		{
			Imap imap = new Imap();
			string errorMsg = string.Empty;
			if (!validateConnectionProperties(ref errorMsg))
			{
				throw new Exception(errorMsg);
			}
			// Seconds are turned into milliseconds, so the default 100 gives 100000.
			imap.Timeout = ServerTimeout * 1000;
			// A proxy is used only when a host is given. Credentials are attached only when a
			// proxy user is set; otherwise they stay null.
			if (!string.IsNullOrEmpty(ProxyHost))
			{
				NetworkCredential credentials = null;
				if (!string.IsNullOrEmpty(ProxyUser))
				{
					credentials = new NetworkCredential(ProxyUser, ProxyPassword);
				}
				imap.Proxy = new Proxy
				{
					ProxyType = ProxyType.HttpConnect,
					AuthenticationMethod = ProxyAuthentication.Basic,
					Host = ProxyHost,
					Port = ProxyPort,
					Credentials = credentials
				};
			}
			((SslSettings)imap.Settings).SslAcceptAllCertificates = false;
			// The four SSL/TLS cases set the allowed versions and the mode, then jump to the
			// Unsecure case, which holds the shared connect code. Unsecure itself keeps
			// SslMode.None, and any other value throws before a socket opens.
			SslMode sslMode = SslMode.None;
			switch (ConnectionType)
			{
			case ImapConnectionManager.ConnectionTypes.ExplicitSSL:
				((SslSettings)imap.Settings).SslAllowedVersions = TlsVersion.TLS13 | TlsVersion.TLS12 | TlsVersion.TLS11 | TlsVersion.TLS10;
				sslMode = SslMode.Explicit;
				goto case ImapConnectionManager.ConnectionTypes.Unsecure;
			case ImapConnectionManager.ConnectionTypes.ImplicitSSL:
				((SslSettings)imap.Settings).SslAllowedVersions = TlsVersion.TLS13 | TlsVersion.TLS12 | TlsVersion.TLS11 | TlsVersion.TLS10;
				sslMode = SslMode.Implicit;
				goto case ImapConnectionManager.ConnectionTypes.Unsecure;
			case ImapConnectionManager.ConnectionTypes.ExplicitTLS:
				((SslSettings)imap.Settings).SslAllowedVersions = TlsVersion.TLS13 | TlsVersion.TLS12 | TlsVersion.TLS11 | TlsVersion.TLS10;
				sslMode = SslMode.Explicit;
				goto case ImapConnectionManager.ConnectionTypes.Unsecure;
			case ImapConnectionManager.ConnectionTypes.ImplicitTLS:
				((SslSettings)imap.Settings).SslAllowedVersions = TlsVersion.TLS13 | TlsVersion.TLS12 | TlsVersion.TLS11 | TlsVersion.TLS10;
				sslMode = SslMode.Implicit;
				goto case ImapConnectionManager.ConnectionTypes.Unsecure;
			default:
				throw new Exception("Unsupported connection type.");
			case ImapConnectionManager.ConnectionTypes.Unsecure:
			{
				// Same pattern for authentication: each case picks a Rebex mechanism and jumps to
				// Auto, which holds the login code. Auto keeps ImapAuthentication.Auto, both
				// OAuth2 types map to OAuth20, and unknown values throw.
				ImapAuthentication imapAuthentication = ImapAuthentication.Auto;
				switch (AuthenticationType)
				{
				case ImapConnectionManager.AuthenticationTypes.Plain:
					imapAuthentication = ImapAuthentication.Plain;
					goto case ImapConnectionManager.AuthenticationTypes.Auto;
				case ImapConnectionManager.AuthenticationTypes.DigestMD5:
					imapAuthentication = ImapAuthentication.DigestMD5;
					goto case ImapConnectionManager.AuthenticationTypes.Auto;
				case ImapConnectionManager.AuthenticationTypes.CramMD5:
					imapAuthentication = ImapAuthentication.CramMD5;
					goto case ImapConnectionManager.AuthenticationTypes.Auto;
				case ImapConnectionManager.AuthenticationTypes.Login:
					imapAuthentication = ImapAuthentication.Login;
					goto case ImapConnectionManager.AuthenticationTypes.Auto;
				case ImapConnectionManager.AuthenticationTypes.ClearText:
					imapAuthentication = ImapAuthentication.ClearText;
					goto case ImapConnectionManager.AuthenticationTypes.Auto;
				case ImapConnectionManager.AuthenticationTypes.Ntlm:
					imapAuthentication = ImapAuthentication.Ntlm;
					goto case ImapConnectionManager.AuthenticationTypes.Auto;
				case ImapConnectionManager.AuthenticationTypes.External:
					imapAuthentication = ImapAuthentication.External;
					goto case ImapConnectionManager.AuthenticationTypes.Auto;
				case ImapConnectionManager.AuthenticationTypes.GssApi:
					imapAuthentication = ImapAuthentication.GssApi;
					goto case ImapConnectionManager.AuthenticationTypes.Auto;
				case ImapConnectionManager.AuthenticationTypes.GoogleOAuth2:
				case ImapConnectionManager.AuthenticationTypes.MicrosoftOAuth2:
					imapAuthentication = ImapAuthentication.OAuth20;
					goto case ImapConnectionManager.AuthenticationTypes.Auto;
				default:
					throw new Exception("Unsupported authentication type.");
				case ImapConnectionManager.AuthenticationTypes.Auto:
					try
					{
						// The log writer is attached before Connect, so the handshake is logged
						// too.
						if (!string.IsNullOrEmpty(LogFile))
						{
							((NetworkSession)imap).LogWriter = new FileLogWriter(LogFile, LogLevel.Debug);
						}
						imap.Connect(ServerHost, ServerPort, sslMode);
						if (imapAuthentication == ImapAuthentication.OAuth20)
						{
							// Connects the REST client to the token store described by
							// TokenStoreType, ServerUser, TokenId and ServerPassword. It sends a
							// test request before the access token is read.
							m_restConnection = GetRestConnection(AuthenticationType);
							m_restConnection.TokenStoreType = TokenStoreType;
							m_restConnection.TokenStore = ServerUser;
							m_restConnection.TokenId = TokenId;
							m_restConnection.TokenPassword = ServerPassword;
							m_restConnection.Connect();
							m_restConnection.SendTestRequest();
							object obj = m_restConnection.Token["access_token"];
							string s;
							// Google looks up primaryEmail from users/me. Microsoft first takes
							// the email from the token's JWT and only falls back to a v1.0/me
							// request for userPrincipalName when that is empty.
							if (AuthenticationType == ImapConnectionManager.AuthenticationTypes.GoogleOAuth2)
							{
								ObjectInstance objectInstance = m_restConnection.ExecuteRequest<ObjectInstance>(m_restConnection.SetupRequest(new RestRequest
								{
									Url = "adminsdk/directory/v1/users/me"
								}, new Hashtable()));
								s = (objectInstance[(object)"primaryEmail"] as string);
							}
							else
							{
								s = Utils.GetEmailFromAzureJWT(obj.ToString());
								if (string.IsNullOrEmpty(s))
								{
									ObjectInstance objectInstance2 = m_restConnection.ExecuteRequest<ObjectInstance>(m_restConnection.SetupRequest(new RestRequest
									{
										Url = "v1.0/me"
									}, new Hashtable()));
									s = (objectInstance2[(object)"userPrincipalName"] as string);
								}
							}
							string s2 = string.Format("user={0}{1}auth=Bearer {2}{1}{1}", s, '\u0001', obj);
							imap.Login(Convert.ToBase64String(System.Text.Encoding.ASCII.GetBytes(s2)), imapAuthentication);
						}
						else if (string.IsNullOrEmpty(ServerUser))
						{
							// With no user name set, only the mechanism is passed to Login.
							imap.Login(imapAuthentication);
						}
						else
						{
							imap.Login(ServerUser, ServerPassword, imapAuthentication);
						}
						// Later id-based commands act on this folder, and GetMails reads its
						// ValidityId.
						imap.SelectFolder(Mailbox);
					}
					catch
					{
						// Releases the session and closes the log file before rethrowing, so a
						// failed attempt keeps no socket or file handle open.
						imap.Dispose();
						if (((NetworkSession)imap).LogWriter != null)
						{
							((IDisposable)((NetworkSession)imap).LogWriter).Dispose();
							((NetworkSession)imap).LogWriter = null;
						}
						throw;
					}
					return imap;
				}
			}
			}
		}

		/// <summary>
		/// Turns backslashes into slashes, for example "a\b" becomes "a/b". A null folder throws
		/// NullReferenceException.
		/// </summary>
		private static string convertFolderPath(string folder)
		{
			return folder.Replace('\\', '/');
		}

		/// <summary>
		/// Other types return m_imap unchanged, which is null if Connect was never called. For the
		/// two OAuth2 types, m_restConnection must already hold a token, so Connect must have
		/// succeeded before this is called.
		/// </summary>
		private Imap ensureConnection()
		{
			if ((AuthenticationType == ImapConnectionManager.AuthenticationTypes.GoogleOAuth2 || AuthenticationType == ImapConnectionManager.AuthenticationTypes.MicrosoftOAuth2) && DateTime.UtcNow >= ((DateInstance)m_restConnection.Token["expires_on"]).Value)
			{
				// Uses the same lock as Connect, Dispose and GetMails, so the close and reconnect
				// cannot overlap them. RetainSameConnection is set to false only for the Close
				// call and restored before Connect.
				lock (this)
				{
					bool retainSameConnection = RetainSameConnection;
					RetainSameConnection = false;
					Close();
					RetainSameConnection = retainSameConnection;
					Connect();
					return m_imap;
				}
			}
			return m_imap;
		}

		public ImapConnection()
		{
		}

		public void GetMail(IMailInfo mailInfo, string folder)
		{
			// Passes folder to GetMessage as its target argument.
			Imap imap = ensureConnection();
			lock (imap)
			{
				m_imap.GetMessage(mailInfo.ID, folder);
			}
		}

		public object GetMailStream(IMailInfo mailInfo)
		{
			Imap imap = ensureConnection();
			// The message is written into the PipeStream under the lock, flushed, and returned as
			// a plain object.
			PipeStream pipeStream = new PipeStream();
			lock (imap)
			{
				m_imap.GetMessage(mailInfo.ID, pipeStream);
			}
			pipeStream.Flush();
			return pipeStream;
		}

		public void DeleteMail(IMailInfo mailInfo)
		{
			Imap imap = ensureConnection();
			lock (imap)
			{
				m_imap.DeleteMessage(mailInfo.ID);
			}
		}

		/// <summary>
		/// The whole listing runs under lock(this), so no token reconnect through ensureConnection
		/// can replace the session halfway through. A null or empty searchExp lists every message
		/// in the selected folder; otherwise the expression is sent as the argument of the command
		/// and the response lines are parsed.
		/// </summary>
		public IMailInfo[] GetMails(string searchExp)
		{
			ArrayList arrayList = new ArrayList();
			ImapMessageCollection imapMessageCollection = null;
			lock (this)
			{
				Imap imap = ensureConnection();
				if (string.IsNullOrEmpty(searchExp))
				{
					imapMessageCollection = imap.GetMessageList();
				}
				else
				{
					imap.SendCommand("SEARCH_COMMAND", searchExp);
					ImapResponseLine[] lines = imap.ReadResponse().GetLines();
					ImapMessageSet imapMessageSet = new ImapMessageSet();
					// Numbers from matching lines are combined with the current folder's validity
					// id. For example, parameters "4 9" give two ids, built from that validity id
					// with 4 and with 9.
					long validityId = m_imap.CurrentFolder.ValidityId;
					for (int i = 0; i < lines.Length; i++)
					{
						ImapResponseLine imapResponseLine = lines[i];
						if (imapResponseLine.Code == "SEARCH_RESPONSE_CODE" && !string.IsNullOrEmpty(imapResponseLine.Parameters))
						{
							string[] messageNumbers = imapResponseLine.Parameters.Split(' ');
							for (int j = 0; j < messageNumbers.Length; j++)
							{
								// A non-numeric token throws FormatException. So does the empty
								// token that Split yields between two adjacent spaces.
								long messageNumber = Convert.ToInt64(messageNumbers[j]);
								string item = ImapMessageSet.BuildUniqueId(validityId, messageNumber);
								imapMessageSet.Add(item);
							}
						}
					}
					imap = ensureConnection();
					imapMessageCollection = imap.GetMessageList(imapMessageSet);
				}
			}
			// Sorting by date and building the result happen outside the lock. Each MailInfo gets
			// only its id and length, and nothing else is fetched until a property is read.
			imapMessageCollection.Sort(new ImapMessageInfoComparer(ImapMessageInfoComparerType.Date));
			foreach (ImapMessageInfo messageInfo in imapMessageCollection)
			{
				MailInfo mailInfo = new MailInfo(this);
				mailInfo.ID = messageInfo.UniqueId;
				mailInfo.Size = messageInfo.Length;
				arrayList.Add(mailInfo as IMailInfo);
			}
			return arrayList.ToArray(typeof(IMailInfo)) as IMailInfo[];
		}

		/// <summary>
		/// Sending is not supported over this connection and always throws.
		/// </summary>
		public void SendMail(string filename)
		{
			throw new NotSupportedException();
		}

		public void SendStream(object stream)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// A session is built only when m_imap is null, so repeated calls reuse it. The method
		/// always returns this connection, not the Imap object.
		/// </summary>
		public override object Connect()
		{
			lock (this)
			{
				if (!IsConnected())
				{
					m_imap = GetNativeImap();
				}
				return this;
			}
		}

		public override void Dispose()
		{
			lock (this)
			{
				if (m_imap != null)
				{
					// Purge runs before Disconnect, so messages marked deleted in the selected
					// folder, such as those from DeleteMail, are removed.
					m_imap.Purge();
					m_imap.Disconnect();
					m_imap.Dispose();
					if (((NetworkSession)m_imap).LogWriter != null)
					{
						((IDisposable)((NetworkSession)m_imap).LogWriter).Dispose();
						((NetworkSession)m_imap).LogWriter = null;
					}
					m_imap = null;
				}
				// The REST connection is closed too, so the next OAuth2 login creates a fresh one.
				if (m_restConnection != null)
				{
					m_restConnection.Close();
					m_restConnection = null;
				}
			}
		}

		public bool IsConnected()
		{
			return m_imap != null;
		}

		public void CopyMail(IMailInfo mailInfo, string folder)
		{
			Imap imap = ensureConnection();
			lock (imap)
			{
				m_imap.CopyMessage(mailInfo.ID, folder);
			}
		}

		public void MoveMail(IMailInfo mailInfo, string folder)
		{
			Imap imap = ensureConnection();
			lock (imap)
			{
				// Copies first, then marks only this message deleted and purges only this set. If
				// the copy throws, the original is left untouched.
				m_imap.CopyMessage(mailInfo.ID, folder);
				ImapMessageSet imapMessageSet = new ImapMessageSet();
				imapMessageSet.Add(mailInfo.ID);
				m_imap.DeleteMessage(imapMessageSet);
				m_imap.Purge(imapMessageSet);
			}
		}

		public void CreateFolder(string folder)
		{
			Imap imap = ensureConnection();
			lock (imap)
			{
				m_imap.CreateFolder(convertFolderPath(folder));
			}
		}

		public void DeleteFolder(string folder)
		{
			Imap imap = ensureConnection();
			lock (imap)
			{
				m_imap.DeleteFolder(convertFolderPath(folder));
			}
		}

		public string[] GetFolders(string rootFolder)
		{
			ensureConnection();
			ArrayList arrayList = new ArrayList();
			lock (m_imap)
			{
				// Returns only the folder names listed under the converted root path.
				ImapFolderCollection folderList = m_imap.GetFolderList(convertFolderPath(rootFolder));
				foreach (ImapFolder item in folderList)
				{
					arrayList.Add(item.Name);
				}
				return arrayList.ToArray(typeof(string)) as string[];
			}
		}

		/// <summary>
		/// Makes no server call, and an unknown id only fails when a property is read. Size stays
		/// -1.
		/// </summary>
		public IMailInfo GetMailInfo(string id)
		{
			return new MailInfo(this)
			{
				ID = id
			};
		}

		public void SetMailSeen(IMailInfo mailInfo, bool seen)
		{
			Imap imap = ensureConnection();
			lock (imap)
			{
				// Adds the Seen flag when seen is true and removes it otherwise.
				m_imap.SetMessageFlags(mailInfo.ID, seen ? ImapFlagAction.Add : ImapFlagAction.Remove, ImapMessageFlags.Seen);
			}
		}

		/// <summary>
		/// Runs without a lock. The new folder applies to every later call, including the validity
		/// id used by GetMails.
		/// </summary>
		public void SelectFolder(string folder)
		{
			ensureConnection();
			m_imap.SelectFolder(convertFolderPath(folder));
		}

		/// <summary>
		/// The Google type gets the Gmail configuration and every other type the Microsoft one.
		/// ServerHost is taken from the endpoint of the loaded configuration.
		/// </summary>
		internal static WelreRio.Rest.Connection GetRestConnection(ImapConnectionManager.AuthenticationTypes authenticationType)
		{
			WelreRio.Rest.Connection connection = new WelreRio.Rest.Connection(true);
			connection.InitConfigurationFromXml((authenticationType == ImapConnectionManager.AuthenticationTypes.GoogleOAuth2) ? Res.Connections.GmailRcm : Res.Connections.MSMailRcm);
			connection.ServerHost = connection.GetConfiguration().Service.EndPoint;
			return connection;
		}
	}
}
