/*
 * Wraps a Rebex Imap client as a mail connection that reads, deletes, copies and moves messages,
 * manages folders and sets the Seen flag. Settings come either from properties or from a
 * semicolon-separated connection string that XInitialize parses. CreateImap checks them, sets up
 * proxy, TLS and authentication, and logs in. For OAuth types it first gets an access token
 * through a REST connection, and after login it selects the mailbox. Connect creates the session
 * only when none exists, and each operation gets it through GetImap, which reconnects once the
 * stored OAuth token has expired. GetMails returns light MailInfo objects that load headers,
 * bodies and attachments through the same session on first use.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Rebex;
using Rebex.Net;
using Rebex.Mail;
using Rebex.Mime;

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// Holds one Imap session in the imap field; a null field means not connected, and it is set up
	/// by Connect and torn down by Dispose.
	/// </summary>
	internal sealed class ImapConnection: BaseConnection, IMailClient, IImapConnection
	{
		#region Constructors
		public ImapConnection()
		{}
		#endregion

		#region IMailClient implementation
		/// <summary>
		/// Locks on the session object so that calls sharing this connection do not interleave
		/// commands on the same IMAP stream.
		/// </summary>
		public void GetMail(IMailInfo mailinfo, string fileName)
		{
			Imap imap = GetImap();
			lock(imap)
				imap.GetMessage(mailinfo.ID, fileName);
		}
		/// <summary>
		/// Downloads the whole message into a PipeStream and returns it as a plain object; the
		/// caller must cast it back and owns the stream.
		/// </summary>
		public object GetMailStream(IMailInfo mailinfo)
		{
			Imap imap = GetImap();
			PipeStream mailStream = new PipeStream();
			lock(imap)
				imap.GetMessage(mailinfo.ID, mailStream);
			// Flushes after the download finishes and the session lock is released, so the stream
			// holds the complete message before it is returned.
			mailStream.Flush();
			return mailStream;
		}
		public void DeleteMail(IMailInfo mailinfo)
		{
			Imap imap = GetImap();
			lock(imap)
				imap.DeleteMessage(mailinfo.ID);
		}
		/// <summary>
		/// With an empty or null filter this lists every message in the selected folder; otherwise
		/// the filter is sent as raw IMAP UID SEARCH criteria. Either way the result is sorted by
		/// date and wrapped as MailInfo objects that carry only the unique ID and size.
		/// </summary>
		public IMailInfo[] GetMails(string filter)
		{
			ArrayList mailInfoArrayList = new ArrayList();
			ImapMessageCollection messageCollection = null;
			// Locks on this rather than on the session, because GetImap may replace the session
			// partway through the search.
			lock(this)
			{
				// get imap
				Imap imap = GetImap();

				if(string.IsNullOrEmpty(filter))
				{
					// retrieve all messages in mailbox
					messageCollection = imap.GetMessageList();
				}
				else
				{
					// search mailbox for messages matching search criterion
					imap.SendCommand("UID SEARCH ", new object[] { filter });

					// Reads the server reply by hand, because the search goes through SendCommand
					// rather than a typed Rebex call.
					ImapResponse response = imap.ReadResponse();
					ImapResponseLine[] lines = response.GetLines();

					ImapMessageSet messageSet = new ImapMessageSet();
					// UIDs are only meaningful together with the folder's UIDVALIDITY, so each
					// unique ID is built from both.
					long uidValidity = imap.CurrentFolder.ValidityId;

					foreach (ImapResponseLine line in lines)
					{
						// Only untagged SEARCH lines carry results, and a line with no parameters
						// means no match. An empty match leaves the set empty.
						if (line.Code == "SEARCH" && !string.IsNullOrEmpty(line.Parameters))
						{
							// Example: parameters "4 7 12" split into three UIDs, and each is
							// combined with uidValidity into its own unique ID, giving a set of
							// three.
							string[] split = line.Parameters.Split(new char[]{' '});
							foreach (string uidS in split)
							{
								// Convert.ToInt64 throws FormatException on any token that is not
								// a number, such as an empty piece left by a doubled space.
								long uid = Convert.ToInt64(uidS);
								string unique_id = ImapMessageSet.BuildUniqueId(uidValidity, uid);
								messageSet.Add(unique_id);
							}
						}
					}

					// rebuild imap in case it has expired
					imap = GetImap();

					// retrieve message list for resulting UID set
					messageCollection = imap.GetMessageList(messageSet);
				}
			}

			// Sorting uses the date Rebex reports for each message, so the oldest mail comes first
			// whatever order the server returned.
			messageCollection.Sort(new ImapMessageInfoComparer(ImapMessageInfoComparerType.ByDate));

			foreach(ImapMessageInfo mailInfo in messageCollection)
			{
				// Subject, sender and other details are not copied here; the MailInfo loads them
				// lazily through the owner when they are read.
				MailInfo mailInfo2 = new MailInfo(this);
				
				mailInfo2.ID = mailInfo.UniqueId;
				mailInfo2.Size = mailInfo.Length;

				mailInfoArrayList.Add(mailInfo2);
			}
			// Turns the untyped ArrayList into a typed IMailInfo array. An empty search gives an
			// empty array, not null.
			return (IMailInfo[])mailInfoArrayList.ToArray(typeof(IMailInfo));
		}
		/// <summary>
		/// Sending is not available over IMAP, so both send members throw.
		/// </summary>
		public void SendMail(string fileName)
		{
			throw new NotSupportedException();
		}
		public void SendStream(object mailStream)
		{
			throw new NotSupportedException();
		}
		#endregion

		#region BaseConnection implementation
		/// <summary>
		/// Builds a session only when none exists, so repeated calls reuse the open one. Returns
		/// this as the connection object.
		/// </summary>
		public override object Connect()
		{
			lock(this)
			{
				if(!IsConnected())
					imap = CreateImap();
				return this;
			}
		}
		/// <summary>
		/// Before closing, it expunges messages marked deleted, then disconnects and releases the
		/// client and any file log writer. It also closes the REST connection kept for OAuth
		/// tokens, and nulls both fields so IsConnected reports false.
		/// </summary>
		public override void Dispose()
		{
			lock(this)
			{
				if(imap != null)
				{
					imap.Purge();
					imap.Disconnect();
					imap.Dispose();
					if (imap.LogWriter != null)
					{
						((IDisposable)imap.LogWriter).Dispose();
						imap.LogWriter = null;
					}
					imap = null;
				}
				if(restConnection != null)
				{
					restConnection.Close();
					restConnection = null;
				}
			}
		}
		/// <summary>
		/// Reports only whether a session object is held; it does not check the network link.
		/// </summary>
		public bool IsConnected()
		{
			return imap != null;
		}
		#endregion

		#region IImapConnection Members
		/// <summary>
		/// The ID passed to Rebex is the unique ID built in GetMails, so it stays valid while the
		/// folder's UIDVALIDITY is unchanged.
		/// </summary>
		public void CopyMail(IMailInfo message, string targetFolder)
		{
			Imap imap = GetImap();
			lock (imap)
			{
				imap.CopyMessage(message.ID, targetFolder);
			}
		}
		/// <summary>
		/// Moves by copying to the target, marking the source deleted, then expunging only a set
		/// made of this one message, so other messages marked deleted elsewhere stay in place.
		/// </summary>
		public void MoveMail(IMailInfo message, string targetFolder)
		{
			Imap imap = GetImap();
			lock (imap)
			{
				imap.CopyMessage(message.ID, targetFolder);
				ImapMessageSet s = new ImapMessageSet();
				s.Add(message.ID);
				imap.DeleteMessage(s);
				imap.Purge(s);
			}
		}
		/// <summary>
		/// Folder paths given with backslashes are turned into forward slashes before reaching the
		/// server.
		/// </summary>
		public void CreateFolder(string folder)
		{
			Imap imap = GetImap();
			lock (imap)
			{
				imap.CreateFolder(SanitizeFolderPath(folder));
			}
		}
		public void DeleteFolder(string folder)
		{
			Imap imap = GetImap();
			lock (imap)
			{
				imap.DeleteFolder(SanitizeFolderPath(folder));
			}
		}
		/// <summary>
		/// Lists folders under the given reference path and returns only their names. A null
		/// reference throws inside SanitizeFolderPath.
		/// </summary>
		public string[] GetFolders(string referrence)
		{
			Imap imap = GetImap();
			ArrayList folders = new ArrayList();
			lock (imap)
			{
				ImapFolderCollection otherFolders = imap.GetFolderList(SanitizeFolderPath(referrence));
				foreach (ImapFolder folder in otherFolders)
				{
					folders.Add(folder.Name);
				}
			}
			return (string[])folders.ToArray(typeof(string));
		}
		/// <summary>
		/// Makes a MailInfo with only the ID set and no server call; Size stays at its -1 default,
		/// and other data loads on first access.
		/// </summary>
		public IMailInfo GetMailInfo(string ID)
		{
			MailInfo mailInfo = new MailInfo(this);
			mailInfo.ID = ID;
			return mailInfo;
		}
		/// <summary>
		/// seen=true adds the Seen flag and false removes it; other flags on the message are left
		/// alone.
		/// </summary>
		public void SetMailSeen(IMailInfo message, bool seen)
		{
			Imap imap = GetImap();
			lock (imap)
			{
				imap.SetMessageFlags(message.ID,
					seen ? ImapFlagAction.Add : ImapFlagAction.Remove,
					ImapMessageFlags.Seen);
			}
		}
		#region Server properties
		/// <summary>
		/// Integer view of ConnectionType for the IImapConnection interface; the value is cast
		/// straight to the enum without a range check.
		/// </summary>
		int IImapConnection.ConnectionType
		{
			get
			{
				return (int) connectionType;
			}
			set
			{
				connectionType = (ImapConnectionManager.ConnectionTypes)value;
			}
		}
		/// <summary>
		/// Host name of an IMAP server
		/// </summary>
		public string ServerHost
		{
			get 
			{
				return serverHost;
			}
			set
			{
				serverHost = value;
			}
		}
		/// <summary>
		/// Retrieves of sets connection port of an IMAP server
		/// </summary>
		public int ServerPort
		{
			get 
			{
				return serverPort;
			}
			set
			{
				serverPort = value;
			}
		}
		/// <summary>
		/// Gets/Sets server token store type: File or String
		/// </summary>
		public string TokenStoreType
		{
			get 
			{
				return tokenStoreType;
			}
			set
			{
				tokenStoreType = value;
			}
		}
		/// <summary>
		/// Retrieved or sets a connection user name
		/// </summary>
		public string ServerUser
		{
			get 
			{
				return serverUser;
			}
			set
			{
				serverUser = value;
			}
		}
		/// <summary>
		/// Gets or sets token name
		/// </summary>
		public string TokenId
		{
			get 
			{
				return tokenId;
			}
			set
			{
				tokenId = value;
			}
		}
		/// <summary>
		/// Retrieves or sets account password
		/// </summary>
		public string ServerPassword
		{
			get
			{
				return serverPassword;
			}
			set
			{
				serverPassword = value;
			}
		}
		/// <summary>
		/// Gets or sets current mailbox name
		/// </summary>
		public string Mailbox
		{
			get
			{
				return mailbox;
			}
			set
			{
				mailbox = value;
			}
		}
		/// <summary>
		/// Retrieves or sets the connection timeout
		/// </summary>
		public int ServerTimeout
		{
			get
			{
				return connectionTimeout;
			}
			set
			{
				connectionTimeout = value;
			}
		}
		/// <summary>
		/// Integer view of AuthenticationType for the interface, also cast directly to the enum.
		/// </summary>
		int IImapConnection.AuthenticationType
		{
			get
			{
				return (int)authenticationType;
			}
			set
			{
				authenticationType = (ImapConnectionManager.AuthenticationTypes)value;
			}
		}
		/// <summary>
		/// Retrieves or sets the log file
		/// </summary>
		string IImapConnection.LogFile
		{
			get
			{
				return logFile;
			}
			set
			{
				logFile = value;
			}
		}
		/// <summary>
		/// Proxy host
		/// </summary>
		public string ProxyHost
		{
			get
			{
				return proxyHost;
			}
			set
			{
				proxyHost = value;
			}
		}
		/// <summary>
		/// Proxy port
		/// </summary>
		public int ProxyPort
		{
			get
			{
				return proxyPort;
			}
			set
			{
				proxyPort = value;
			}
		}
		/// <summary>
		/// Proxy user
		/// </summary>
		public string ProxyUser
		{
			get
			{
				return proxyUser;
			}
			set
			{
				proxyUser = value;
			}
		}
		/// <summary>
		/// Proxy password
		/// </summary>
		public string ProxyPassword
		{
			get
			{
				return proxyPassword;
			}
			set
			{
				proxyPassword = value;
			}
		}
		#endregion

		/// <summary>
		/// Changes the selected folder on the current session, which later GetMails calls then list
		/// or search.
		/// </summary>
		public void SelectFolder(string folder)
		{
			Imap imap = GetImap();
			imap.SelectFolder(SanitizeFolderPath(folder));
		}
		#endregion

		#region FileConnection properties
		/// <summary>
		/// Writes every setting as key=value pairs separated by semicolons, using resource key
		/// names. The connection type and authentication type appear as enum names, which
		/// XInitialize parses back with Enum.Parse.
		/// </summary>
		public string ConnectionString
		{
			get
			{
				// prepare connection string
				string connectionString = 
					Res.Connections.ConnConnType + "=" + ConnectionType + ";" + 
					Res.Connections.ConnHost + "=" + ServerHost + ";" +
					Res.Connections.ConnPort + "=" + ServerPort + ";" + 
					Res.Connections.ConnTokenStoreType + "=" + TokenStoreType + ";" + 
					Res.Connections.ConnTokenId + "=" + TokenId + ";" + 
					Res.Connections.ConnMailbox + "=" + Mailbox + ";" + 
					Res.Connections.ConnTimeout + "=" + ServerTimeout + ";" +
					Res.Connections.ConnAuthType + "=" + AuthenticationType + ";" + 
					Res.Connections.ConnLogFile + "=" + LogFile + ";" +
					Res.Connections.ConnRetainSameConnection + "=" + RetainSameConnection.ToString() + ";"; 
				connectionString +=
					Res.Connections.ConnProxyHost + "=" + ProxyHost + ";" +
					Res.Connections.ConnProxyPort + "=" + ProxyPort + ";" +
					Res.Connections.ConnProxyUser + "=" + ProxyUser + ";";
				// Also stores a fuller string in m_connectionString that adds the password, user
				// and proxy password. The returned value leaves these three out, so reading the
				// property updates the stored string as a side effect.
				m_connectionString = connectionString +
					Res.Connections.ConnPwd + "=" + ServerPassword + ";" +
					Res.Connections.ConnUser + "=" + ServerUser.Replace(";", ";;") + ";" +
					Res.Connections.ConnProxyPwd + "=" + ProxyPassword + ";";

				// return result
				return connectionString;
			}
			// Stores the string, treating null as empty, then calls XInitialize. If the string is
			// not empty it is parsed; if it is empty, the default-valued arguments below keep the
			// current property values.
			set
			{
				m_connectionString = value;
				if(m_connectionString == null)
					m_connectionString = string.Empty;

				XInitialize(
					//entityType
					ImapConnectionManager.ConnectionTypes.Unsecure,
					// serverHost
					string.Empty,
					// serverPort
					143,
					// serverUser
					string.Empty,
					// serverPassword
					string.Empty,
					// mailbox
					Consts.DefaultMailbox,
					// connectionTimeout
					Consts.DefaultServerTimeout,
					// authenticationType
					ImapConnectionManager.AuthenticationTypes.Auto,
					// logFile
					string.Empty,
					// sameConnection
					true,

					// proxyHost
					string.Empty,
					// proxyPort
					Consts.DefaultProxyPort,
					// proxyUser
					string.Empty,
					// proxyPassword
					string.Empty);
			}
		}
		/// <summary>
		/// Gets or sets the connection type
		/// </summary>
		public ImapConnectionManager.ConnectionTypes ConnectionType
		{
			get
			{
				return connectionType;
			}
			set
			{
				connectionType = value;
			}
		}
		/// <summary>
		/// Gets or sets the authentication type
		/// </summary>
		public ImapConnectionManager.AuthenticationTypes AuthenticationType
		{
			get
			{
				return authenticationType;
			}
			set
			{
				authenticationType = value;
			}
		}
		/// <summary>
		/// Gets or sets the log file
		/// </summary>
		public string LogFile
		{
			get
			{
				return logFile;
			}
			set
			{
				logFile = value;
			}
		}
		#endregion

		#region Private Methods
		/// <summary>
		/// If a connection string is present, every setting is read from it, with the current
		/// property value as the fallback for a missing key. Otherwise each argument replaces its
		/// property only when it differs from the default that marks "not given". Example:
		/// serverPort 143 leaves ServerPort unchanged, while 993 sets it.
		/// </summary>
		private void XInitialize(
			ImapConnectionManager.ConnectionTypes connectionType,
			string serverHost,
			int serverPort,
			string serverUser,
			string serverPassword,
			string mailbox,
			int connectionTimeout,
			ImapConnectionManager.AuthenticationTypes authenticationType,
			string logFile,
			bool sameConnection,

			string proxyHost,
			int proxyPort,
			string proxyUser,
			string proxyPassword)
		{
			// decode from connection string
			if(!string.IsNullOrEmpty(m_connectionString))
			{
				// Enum.Parse and the Convert calls throw when the stored text is not a valid enum
				// name, number or boolean.
				ConnectionType = (ImapConnectionManager.ConnectionTypes)Enum.Parse(
					typeof(ImapConnectionManager.ConnectionTypes),
					Utils.GetParameter(m_connectionString, Res.Connections.ConnConnType, ConnectionType));
				ServerHost = Utils.GetParameter(m_connectionString, Res.Connections.ConnHost, ServerHost);
				ServerPort = Convert.ToInt32(Utils.GetParameter(m_connectionString, Res.Connections.ConnPort, ServerPort));
				TokenStoreType = Utils.GetParameter(m_connectionString, Res.Connections.ConnTokenStoreType, TokenStoreType);
				string serverUserDecoded = Utils.GetParameter(m_connectionString, Res.Connections.ConnUser, ServerUser);
				// Undoes the ";;" escaping written by the ConnectionString getter.
				ServerUser = serverUserDecoded.Replace(";;", ";");
				TokenId = Utils.GetParameter(m_connectionString, Res.Connections.ConnTokenId, TokenId);
				ServerPassword = Utils.GetParameter(m_connectionString, Res.Connections.ConnPwd, ServerPassword);
				Mailbox = Utils.GetParameter(m_connectionString, Res.Connections.ConnMailbox, Mailbox);
				ServerTimeout = Convert.ToInt32(Utils.GetParameter(m_connectionString, Res.Connections.ConnTimeout, ServerTimeout));
				AuthenticationType = (ImapConnectionManager.AuthenticationTypes)Enum.Parse(
					typeof(ImapConnectionManager.AuthenticationTypes),
					Utils.GetParameter(m_connectionString, Res.Connections.ConnAuthType, AuthenticationType));
				LogFile = Utils.GetParameter(m_connectionString, Res.Connections.ConnLogFile, LogFile);
				RetainSameConnection = Convert.ToBoolean(Utils.GetParameter(m_connectionString, Res.Connections.ConnRetainSameConnection, RetainSameConnection));
				ProxyHost = Utils.GetParameter(m_connectionString, Res.Connections.ConnProxyHost, ProxyHost);
				ProxyPort = Convert.ToInt32(Utils.GetParameter(m_connectionString, Res.Connections.ConnProxyPort, ProxyPort));
				ProxyUser = Utils.GetParameter(m_connectionString, Res.Connections.ConnProxyUser, ProxyUser);
				ProxyPassword = Utils.GetParameter(m_connectionString, Res.Connections.ConnProxyPwd, ProxyPassword);
			}
			// explicit properties
			else
			{
				this.ConnectionType = connectionType == ImapConnectionManager.ConnectionTypes.Unsecure ? this.ConnectionType : connectionType;
				this.ServerHost = string.IsNullOrEmpty(serverHost) ? this.ServerHost : serverHost;
				this.ServerPort = serverPort == 143 ? this.ServerPort : serverPort;
				this.ServerUser = string.IsNullOrEmpty(serverUser) ? this.ServerUser : serverUser;
				this.ServerPassword = string.IsNullOrEmpty(serverPassword) ? this.ServerPassword : serverPassword;
				this.Mailbox = string.IsNullOrEmpty(mailbox) ? this.Mailbox : mailbox;
				this.ServerTimeout = connectionTimeout == Consts.DefaultServerTimeout ? this.ServerTimeout : connectionTimeout;
				this.AuthenticationType = authenticationType == 0 ? this.AuthenticationType : authenticationType;
				this.LogFile = string.IsNullOrEmpty(logFile) ? this.LogFile : logFile;
				// A true argument keeps the current RetainSameConnection, so this branch can only
				// switch it off, never on.
				this.RetainSameConnection = sameConnection ? this.RetainSameConnection : sameConnection;
				this.ProxyHost = string.IsNullOrEmpty( proxyHost ) ? this.ProxyHost : proxyHost;
				this.ProxyPort = proxyPort == Consts.DefaultProxyPort ? this.ProxyPort : proxyPort;
				this.ProxyUser = string.IsNullOrEmpty( proxyUser ) ? this.ProxyUser : proxyUser;
				this.ProxyPassword = string.IsNullOrEmpty( proxyPassword ) ? this.ProxyPassword : proxyPassword;
			}
		}
		/// <summary>
		/// Non-OAuth types need only a host. For the two OAuth types, ServerUser, ServerPassword
		/// and TokenId are reused as token-store fields, and the rules depend on TokenStoreType. A
		/// file store needs ServerUser and ServerPassword; a string store needs ServerUser, TokenId
		/// and ServerPassword. The message for the first missing item is returned through
		/// validationMessage.
		/// </summary>
		private bool XValidate(ref string validationMessage)
		{
			bool isValid = false;
			if(string.IsNullOrEmpty(ServerHost))
			{
				validationMessage = Res.Connections.InvalidServerHost;
			}
			else if (AuthenticationType == ImapConnectionManager.AuthenticationTypes.GoogleOAuth2 ||
				AuthenticationType == ImapConnectionManager.AuthenticationTypes.MicrosoftOAuth2)
			{
				if( string.IsNullOrEmpty(TokenStoreType) )
				{
					validationMessage = Res.Connections.InvalidTokenStoreType;
				}
				else if (TokenStoreType == global::WelreRio.SqlServer.SSIS.Consts.StoreTypeFile)
				{
					if( string.IsNullOrEmpty(ServerUser) )
					{
						validationMessage = Res.Connections.InvalidTokenFile;
					}
					else if( string.IsNullOrEmpty(ServerPassword) )
					{
						validationMessage = Res.Connections.InvalidTokenPwd;
					}
					else
					{
						isValid = true;
					}
				}
				else if (TokenStoreType == global::WelreRio.SqlServer.SSIS.Consts.StoreTypeString)
				{
					if( string.IsNullOrEmpty(ServerUser) )
					{
						validationMessage = Res.Connections.InvalidTokenConnectionString;
					}
					else if( string.IsNullOrEmpty(TokenId) )
					{
						validationMessage = Res.Connections.InvalidTokenName;
					}
					else if( string.IsNullOrEmpty(ServerPassword) )
					{
						validationMessage = Res.Connections.InvalidTokenPwd;
					}
					else
					{
						isValid = true;
					}
				}
				else
				{
					validationMessage = Res.Connections.InvalidTokenStoreType;
				}
			}
			else
			{
				isValid = true;
			}
			return isValid;
		}
		private MailInfo XCastAsRBXMailInfo(IMailInfo message)
		{
			MailInfo result = message as MailInfo;
			if(!(message is MailInfo))
				throw new ArgumentException(Res.Connections.InvalidImapMailInfo, "message");
			return result;
		}
		/// <summary>
		/// Settings are checked before any network activity, and a failed check throws with the
		/// validation message. On success it returns a logged-in session with Mailbox selected.
		/// </summary>
		private Imap CreateImap()
		{
			Imap imap = new Imap();
			string validationMessage = string.Empty;
			if(!XValidate(ref validationMessage))
				throw new Exception(validationMessage);

			// timeout in miliseconds
			imap.Timeout = ServerTimeout * 1000;

			// proxy
			if (!string.IsNullOrEmpty(ProxyHost))
			{
				// The proxy is an HTTP CONNECT proxy with Basic authentication, and it gets
				// credentials only when ProxyUser is set.
				System.Net.NetworkCredential proxyCredentials = null;
				if (!string.IsNullOrEmpty(ProxyUser))
				{
					proxyCredentials = new System.Net.NetworkCredential(ProxyUser, ProxyPassword);
				}
				imap.Proxy = new Proxy()
				{
					ProxyType = ProxyType.HttpConnect,
					AuthenticationMethod = ProxyAuthentication.Basic,
					Host = ProxyHost,
					Port = ProxyPort,
					Credentials = proxyCredentials
				};
			}

			// The SSL and TLS variants of each mode map to the same Rebex mode and allowed
			// protocol versions. Explicit upgrades a plain connection, implicit encrypts from the
			// start, and Unsecure keeps SslMode.None.
			SslMode sslMode = SslMode.None;
			switch (ConnectionType)
			{
				case ImapConnectionManager.ConnectionTypes.ExplicitSSL:
					imap.Settings.SslAllowedVersions = TlsVersion.TLS10 | TlsVersion.TLS11 | TlsVersion.TLS12 | TlsVersion.TLS13;
					sslMode = SslMode.Explicit;
					break;
				case ImapConnectionManager.ConnectionTypes.ImplicitSSL:
					imap.Settings.SslAllowedVersions = TlsVersion.TLS10 | TlsVersion.TLS11 | TlsVersion.TLS12 | TlsVersion.TLS13;
					sslMode = SslMode.Implicit;
					break;
				case ImapConnectionManager.ConnectionTypes.ExplicitTLS:
					imap.Settings.SslAllowedVersions = TlsVersion.TLS10 | TlsVersion.TLS11 | TlsVersion.TLS12 | TlsVersion.TLS13;
					sslMode = SslMode.Explicit;
					break;
				case ImapConnectionManager.ConnectionTypes.ImplicitTLS:
					imap.Settings.SslAllowedVersions = TlsVersion.TLS10 | TlsVersion.TLS11 | TlsVersion.TLS12 | TlsVersion.TLS13;
					sslMode = SslMode.Implicit;
					break;
				case ImapConnectionManager.ConnectionTypes.Unsecure:
					break;
				default:
					throw new Exception("Not supported connection type:");
			}

			// Auth
			ImapAuthentication auth = ImapAuthentication.Auto;
			switch (AuthenticationType)
			{
				case ImapConnectionManager.AuthenticationTypes.Plain:
					auth = ImapAuthentication.Plain;
					break;
				case ImapConnectionManager.AuthenticationTypes.DigestMD5:
					auth = ImapAuthentication.DigestMD5;
					break;
				case ImapConnectionManager.AuthenticationTypes.CramMD5:
					auth = ImapAuthentication.CramMD5;
					break;
				case ImapConnectionManager.AuthenticationTypes.Login:
					auth = ImapAuthentication.Login;
					break;
				case ImapConnectionManager.AuthenticationTypes.ClearText:
					auth = ImapAuthentication.ClearText;
					break;
				case ImapConnectionManager.AuthenticationTypes.Ntlm:
					auth = ImapAuthentication.Ntlm;
					break;
				case ImapConnectionManager.AuthenticationTypes.External:
					auth = ImapAuthentication.External;
					break;
				case ImapConnectionManager.AuthenticationTypes.GssApi:
					auth = ImapAuthentication.GssApi;
					break;
				case ImapConnectionManager.AuthenticationTypes.GoogleOAuth2:
				case ImapConnectionManager.AuthenticationTypes.MicrosoftOAuth2:
					auth = ImapAuthentication.OAuth20;
					break;
				case ImapConnectionManager.AuthenticationTypes.Auto:
					break;
				default:
					throw new Exception("Unsupported authentication type:");
			}

			try
			{
				// network logger
				if (!string.IsNullOrEmpty(LogFile))
				{
					// The log writer is attached before Connect so that the handshake is logged as
					// well.
					imap.LogWriter = new FileLogWriter(LogFile, LogLevel.Debug);
				}

				// connect
				imap.Connect(ServerHost, ServerPort, sslMode);

				// suthenticate
				if (auth == ImapAuthentication.OAuth20)
				{
					// gmail and azure require first getting an access token
					restConnection = GetRestConnection(AuthenticationType);
					restConnection.TokenStoreType = TokenStoreType;
					// For OAuth, ServerUser is the token store location or content and
					// ServerPassword protects it, matching the rules in XValidate.
					restConnection.TokenStore = ServerUser;
					restConnection.TokenId = TokenId;
					restConnection.TokenPassword = ServerPassword;
					restConnection.Connect();
					// The test request runs before the token is read, so that Token holds a
					// current access token.
					restConnection.SendTestRequest();

					// get access token
					object token = restConnection.Token[RestItem.AccessToken];

					// build the xoauth2 string
					string username;
					// GoogleOAuth2 takes the account address from the userinfo endpoint. The other
					// OAuth type first reads it from the JWT access token and calls userinfo for
					// the principal name only if that gives nothing.
					if (AuthenticationType == ImapConnectionManager.AuthenticationTypes.GoogleOAuth2)
					{
						username = restConnection.ExecuteRequest<Jurassic.Library.ObjectInstance>(restConnection.SetupRequest(new WelreRio.Rest.Configuration.RestRequest { Url = "userinfo" }, new Hashtable()))[RestItem.Email] as string;
					}
					else
					{
						username = Utils.GetEmailFromAzureJWT(token.ToString());
						if (string.IsNullOrEmpty(username))
						{
							username = restConnection.ExecuteRequest<Jurassic.Library.ObjectInstance>(restConnection.SetupRequest(new WelreRio.Rest.Configuration.RestRequest { Url = "userinfo" }, new Hashtable()))[RestItem.UserPrincipalName] as string;
						}
					}
					string xoauth2 = string.Format("user={0}{1}auth=Bearer {2}", username, '\u0001', token);

					// login
					imap.Login(Convert.ToBase64String(System.Text.Encoding.ASCII.GetBytes(xoauth2)), auth);
				}
				else
				{
					// With no user name, Rebex logs in using only the chosen mechanism; otherwise
					// the user name and password are sent.
					if (string.IsNullOrEmpty(ServerUser))
						imap.Login(auth);
					else
						imap.Login(ServerUser, ServerPassword, auth);
				}

				// Selecting the mailbox here means every new session, including one rebuilt after
				// the token expires, starts in the configured folder.
				imap.SelectFolder(Mailbox);
			}
			catch
			{
				// If any step fails, the partly built client and its log file are released and the
				// original exception is rethrown, so imap stays as it was.
				imap.Dispose();
				if (imap.LogWriter != null)
				{
					((IDisposable)imap.LogWriter).Dispose();
					imap.LogWriter = null;
				}
				throw;
			}

			return imap;
		}

		/// <summary>
		/// Changes only the separator character. Example: "Archive\2020" becomes "Archive/2020". A
		/// null path throws NullReferenceException.
		/// </summary>
		private static string SanitizeFolderPath(string path)
		{
			return path.Replace('\\', '/');
		}

		/// <summary>
		/// Get imap checking expires only for some types
		/// </summary>
		private Imap GetImap()
		{
			// The expiry check applies only to the OAuth types and reads the Expires entry that
			// the REST connection filled during CreateImap.
			if (
				(AuthenticationType == ImapConnectionManager.AuthenticationTypes.GoogleOAuth2 ||
				AuthenticationType == ImapConnectionManager.AuthenticationTypes.MicrosoftOAuth2) &&
				DateTime.UtcNow >= ((Jurassic.Library.DateInstance)restConnection.Token[RestItem.Expires]).Value)
			{
				// Calls Close with RetainSameConnection switched off, then restores the flag.
				// Connect then builds a new session only if IsConnected finds imap null.
				lock (this)
				{
					bool prev = RetainSameConnection;
					RetainSameConnection = false;
					Close();
					RetainSameConnection = prev;
					Connect();
					return imap;
				}
			}
			return imap;
		}

		/// <summary>
		/// The GoogleOAuth2 type loads the GmailRcm configuration and every other type loads
		/// MSMailRcm. The REST host is taken from that configuration's service endpoint.
		/// </summary>
		internal static WelreRio.Rest.Connection GetRestConnection(ImapConnectionManager.AuthenticationTypes authenticationType)
		{
			WelreRio.Rest.Connection connection = new WelreRio.Rest.Connection(true);
			connection.InitConfigurationFromXml(
				authenticationType == ImapConnectionManager.AuthenticationTypes.GoogleOAuth2 ? Res.Connections.GmailRcm : Res.Connections.MSMailRcm);
			connection.ServerHost = connection.GetConfiguration().Service.EndPoint;
			return connection;
		}
		#endregion

		#region MailInfo implementation
		/// <summary>
		/// A message handle that holds its ID and size and loads everything else from the server on
		/// first use, through the owner's session.
		/// </summary>
		private sealed class MailInfo: IMailInfo
		{
			#region Constructors
			public MailInfo(ImapConnection connection)
			{
				owner = connection;
			}
			#endregion

			#region IMailInfo implementation
			public string ID
			{
				get
				{
					return id;
				}
				set
				{
					id = value;
				}
			}
			/// <summary>
			/// Date is the same as SentDate. Both dates are converted to local time.
			/// </summary>
			public System.DateTime Date
			{
				get
				{
					return SentDate;
				}
			}
			public System.DateTime SentDate
			{
				get
				{
					return GetMessageInfo().Date.LocalTime;
				}
			}
			public System.DateTime ReceivedDate
			{
				get
				{
					return GetMessageInfo().ReceivedDate.LocalTime;
				}
			}
			public long Size
			{
				get
				{
					return size;
				}
				set
				{
					size = value;
				}
			}
			public string From
			{
				get
				{
					return GetMessageInfo().From.ToString();
				}
			}
			public string To
			{
				get
				{
					return GetMessageInfo().To.ToString();
				}
			}
			public string CC
			{
				get
				{
					return GetMessageInfo().CC.ToString();
				}
			}
			public string ReplyTo
			{
				get
				{
					return GetMessageInfo().ReplyTo.ToString();
				}
			}
			public string Subject
			{
				get
				{
					return GetMessageInfo().Subject;
				}
			}
			public string BodyText
			{
				get
				{
					return GetMessageInfo().BodyText;
				}
			}
			public string BodyHtml
			{
				get
				{
					return GetMessageInfo().BodyHtml;
				}
			}
			public bool HasAttachments
			{
				get
				{
					ImapMessageInfo message = GetMessageInfo();
					return message.HasAttachment || message.HasResources;
				}
			}
			/// <summary>
			/// Built once and cached. If a header name appears more than once, such as Received,
			/// the last one listed wins.
			/// </summary>
			public IDictionary Headers
			{
				get
				{
					if (m_headers == null)
					{
						ImapMessageInfo message = GetMessageInfo();
						Hashtable h = new Hashtable();
						foreach (MimeHeader header in message.Headers)
							h[header.Name] = header.Raw;
						m_headers = h;
					}
					return m_headers;
				}
			}
			public string[] Attachments
			{
				get
				{
					return (string[])MailUtils.GetAttachmentsName(GetMessage()).ToArray(typeof(string));
				}
			}
			public void GetAttachments(string path, bool includeSubfolderName)
			{
				MailUtils.GetAttachments(GetMessage(), path, includeSubfolderName);
			}
			#endregion

			#region Helper Methods
			/// <summary>
			/// Goes through owner.GetImap so that an expired OAuth session is rebuilt before the
			/// fetch. The summary with all list fields is fetched at most once per instance and
			/// then reused.
			/// </summary>
			private ImapMessageInfo GetMessageInfo()
			{
				Imap imap = owner.GetImap();
				lock (imap)
				{
					if (m_messageInfo == null)
						m_messageInfo = imap.GetMessageInfo(ID, ImapListFields.All);
				}
				return m_messageInfo;
			}
			/// <summary>
			/// Downloads and caches the full message, which the attachment members need; it is
			/// separate from the lighter summary loaded by GetMessageInfo.
			/// </summary>
			private MailMessage GetMessage()
			{
				Imap imap = owner.GetImap();
				lock (imap)
				{
					if (m_message == null)
						m_message = imap.GetMailMessage(ID);
				}
				return m_message;
			}
			#endregion

			#region Private Fields
			private ImapConnection owner;
			private ImapMessageInfo m_messageInfo = null;
			private IDictionary m_headers = null;
			private MailMessage m_message = null;

			private string id = string.Empty;
			/// <summary>
			/// -1 means the size is unknown; only GetMails sets a real length.
			/// </summary>
			private long size = -1;
			#endregion
		}
		#endregion

		#region Private Consts
		private static class Consts
		{
			/// <summary>
			/// These defaults double as "not given" markers in XInitialize, so passing exactly one
			/// of them there leaves the property unchanged.
			/// </summary>
			public const string DefaultMailbox = "Inbox";
			public const int DefaultServerTimeout = 100;
			public const int DefaultProxyPort = 0;
		}
		#endregion

		#region Private Fields
		private Imap imap = null;

		internal string m_connectionString = string.Empty;
		/// <summary>
		/// Starts as ExplicitSSL, while the ConnectionString setter's fallback argument is
		/// Unsecure; that argument counts as "not given", so the initial ExplicitSSL remains unless
		/// a string sets the type.
		/// </summary>
		private ImapConnectionManager.ConnectionTypes connectionType = ImapConnectionManager.ConnectionTypes.ExplicitSSL;
		private string serverHost = string.Empty;
		/// <summary>
		/// 143 is the standard plain IMAP port, used until a setting replaces it.
		/// </summary>
		private int serverPort = 143;
		private string tokenStoreType = string.Empty;
		private string serverUser = string.Empty;
		private string serverPassword = string.Empty;
		private string tokenId = string.Empty;
		private string mailbox = Consts.DefaultMailbox;
		private int connectionTimeout = Consts.DefaultServerTimeout;
		private ImapConnectionManager.AuthenticationTypes authenticationType = ImapConnectionManager.AuthenticationTypes.Auto;
		private string logFile = string.Empty;
		private string proxyHost = string.Empty;
		private int proxyPort = Consts.DefaultProxyPort;
		private string proxyUser = string.Empty;
		private string proxyPassword = string.Empty;
		/// <summary>
		/// Set only for OAuth logins, and read by GetImap to check token expiry.
		/// </summary>
		private WelreRio.Rest.Connection restConnection = null;
		#endregion
	}
}
