/*
 * Wraps a Rebex Imap client as a mail connection. Fields hold the settings, and Connect builds the
 * client lazily through _Connect, which validates, applies the timeout, proxy, TLS mode and
 * authentication, logs in and selects Mailbox. Mail and folder methods lock on that client and
 * expect Connect to have run first. Close tears the client down only when RetainSameConnection is
 * false, while Dispose forces it. The ConnectionString getter and setter serialise and re-parse
 * all settings, the setter through _Construct, and the nested MailInfo fetches message details
 * lazily through the same shared client.
 */
using System.Collections;
using System.Net;
using Rebex.Mail;
using Rebex.Net;
using LogLevel=Rebex.LogLevel;

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// Implements both the mail operations and the settings contract. Connect returns the object
	/// itself, so one instance is both the configuration and the open session.
	/// </summary>
	internal class ImapConnection : IMailClient, System.IDisposable, IImapConnection
	{
        #region Consts

        /// <summary>
        /// ServerTimeout is in seconds: _Connect multiplies it by 1000, so the default 100 becomes
        /// a client timeout of 100000 ms. The timeout and proxy-port defaults also serve as
        /// keep-the-current-value markers in the fallback branch of _Construct.
        /// </summary>
        public class Consts
        {
            public const string DefaultMailbox    = "Inbox";
            public const int DefaultServerTimeout = 100;
            public const int DefaultProxyPort = 0;
        }

		#endregion

        #region Private members

        /// <summary>
        /// This is null until Connect succeeds and null again after Close; IsConnected tests only
        /// this reference. The lock statements below lock on it, so calling those methods before
        /// Connect throws ArgumentNullException.
        /// </summary>
        private Imap                m_client;

		/// <summary>
		/// Starts as ExplicitSSL, but assigning an empty or null ConnectionString changes it to
		/// Unsecure (see _Construct).
		/// </summary>
		private ImapConnectionManager.ConnectionTypes      m_connType        = ImapConnectionManager.ConnectionTypes.ExplicitSSL;
        private string              m_serverHost      = string.Empty;
        private int                 m_serverPort      = 143;
        private string              m_serverUser      = string.Empty;
        private string              m_serverPwd       = string.Empty;
        private string              m_mailbox         = Consts.DefaultMailbox;
        private int                 m_serverTimeout   = Consts.DefaultServerTimeout;
        private ImapConnectionManager.AuthenticationTypes  m_authType        = ImapConnectionManager.AuthenticationTypes.Auto;
		private string              m_logFile         = string.Empty;
		private bool                m_retainSameConnection = true;
		/// <summary>
		/// After the ConnectionString getter runs, this holds the full string including both
		/// passwords. The getter itself returns the string without them.
		/// </summary>
		internal string                    m_connectionString  = string.Empty;

        private string              m_proxyHost       = string.Empty;
        private int                 m_proxyPort       = Consts.DefaultProxyPort;
        private string              m_proxyUser       = string.Empty;
        private string              m_proxyPwd        = string.Empty;


		#endregion

        #region Construction and destruction

        public ImapConnection()
		{
		}

        /// <summary>
        /// Forces a real disconnect even while the session is being retained. It clears the flag
        /// for the Close call and then puts it back, so a later Connect sees the user's setting.
        /// </summary>
        public void Dispose()
		{
			if (IsConnected())
			{
				bool retainSameConnection = m_retainSameConnection;
				m_retainSameConnection = false;
				Close();
				m_retainSameConnection = retainSameConnection;
			}
		}

		#endregion

        #region IMailClient implementations

        /// <summary>
        /// Downloads the whole message named by mi.ID, a unique ID from GetMails or GetMailInfo,
        /// straight into targetFile.
        /// </summary>
        public void        GetMail
		(
			IMailInfo mi,
			string    targetFile
		)
		{
			lock(m_client)
			{
				m_client.GetMessage(mi.ID, targetFile);
			}
		}

        /// <summary>
        /// GetMessage writes the full message into the pipe stream while the lock is held. Flush
        /// runs next, and the stream is returned as a plain object for the caller to read.
        /// </summary>
        public object      GetMailStream(IMailInfo mi)
        {
            PipeStream ps = new PipeStream();
            lock (m_client)
            {
                m_client.GetMessage(mi.ID, ps);
            }
            ps.Flush();
            return ps;
        }

        /// <summary>
        /// Close calls Purge on the client before disconnecting, and that is when messages deleted
        /// here are removed from the folder.
        /// </summary>
        public void        DeleteMail
		(
			IMailInfo mi
		)
		{
			lock(m_client)
			{
				m_client.DeleteMessage(mi.ID);
			}
		}

        /// <summary>
        /// Lists messages in the selected folder, either all of them or those matching a raw IMAP
        /// search criteria string. Results are sorted by date and wrapped as MailInfo objects that
        /// carry only the unique ID and size; other details are fetched later, on demand.
        /// </summary>
        public IMailInfo[] GetMails
        (
            string search
        )
		{
            ArrayList miList = new ArrayList();

            ImapMessageCollection msgList = null;
            lock(m_client)
            {
                // A null or empty search means no filter, so the whole message list of the current
                // folder is fetched.
                if (string.IsNullOrEmpty(search))
                {
                    msgList = m_client.GetMessageList();
                }
                else
                {
                    // The criteria string is sent verbatim after UID SEARCH, so it must be valid
                    // IMAP search syntax. The reply lists UIDs, not sequence numbers.
                    m_client.SendCommand("UID SEARCH", search);

                    ImapResponse response = m_client.ReadResponse();
                    ImapResponseLine[] lines = response.GetLines();

                    ImapMessageSet messageSet = new ImapMessageSet();
                    // A bare UID is unique only within one folder validity, so each one is
                    // combined with the current folder's ValidityId into the unique-ID form that
                    // GetMessageList and the other methods take. For example, a line with code
                    // SEARCH and parameters "4 17" adds two IDs, for UIDs 4 and 17, both under
                    // that validity.
                    long folderValidityId = m_client.CurrentFolder.ValidityId;
                    foreach (ImapResponseLine line in lines)
                    {
                        if (line.Code == "SEARCH" && !string.IsNullOrEmpty(line.Parameters))
                        {
                            string[] lineLines = line.Parameters.Split(' ');
                            foreach (string uidStr in lineLines)
                            {
                                // Each space-separated token must be a number. Convert.ToInt64
                                // throws FormatException otherwise, which aborts the whole
                                // listing.
                                long uid = System.Convert.ToInt64(uidStr);
                                string idUid = ImapMessageSet.BuildUniqueId(folderValidityId, uid);
                                messageSet.Add(idUid);
                            }
                        }
                    }

                    msgList = m_client.GetMessageList(messageSet);
                }
            }

            // Sorting runs outside the lock on the list already fetched, using each message's
            // date.
            msgList.Sort(new ImapMessageInfoComparer(ImapMessageInfoComparerType.Date));

            foreach (ImapMessageInfo mi in msgList)
			{
                // Each MailInfo shares m_client, so its lazy lookups use the same session and the
                // same lock.
                MailInfo info = new MailInfo(m_client);
                info.ID   = mi.UniqueId;
                info.Size = mi.Length;
                miList.Add(info);
            }

            return (IMailInfo[]) miList.ToArray(typeof(IMailInfo));
        }

        /// <summary>
        /// Sending is not part of IMAP, so both send methods throw NotSupportedException.
        /// </summary>
        public void        SendMail
        (
            string mail
        )
        {
            throw new System.NotSupportedException();
        }

        public void        SendStream
        (
            object mail
        )
        {
            throw new System.NotSupportedException();
        }
		#endregion

        #region IConnection implementations

        /// <summary>
        /// Locks on this so that two callers cannot both create a client. An existing client is
        /// reused, and the object itself is returned as the connection handle.
        /// </summary>
        public object      Connect()
		{
            lock(this)
            {
                if (!IsConnected())
                {
                    m_client = _Connect();
                }
                return this;
            }
		}

        /// <summary>
        /// Does nothing while RetainSameConnection is true, so the session outlives each release.
        /// Otherwise it purges, disconnects and disposes the client, then disposes any log writer
        /// that _Connect attached. Last, it clears m_client so IsConnected reports false and the
        /// next Connect builds a new client.
        /// </summary>
        public void        Close()
		{
			if (!m_retainSameConnection)
			{
                lock (this)
                {
                    if (m_client != null)
                    {
                        m_client.Purge();
                        m_client.Disconnect();

                        m_client.Dispose();
                        if (null != m_client.LogWriter)
                        {
                            m_client.LogWriter.Dispose();
                            m_client.LogWriter = null;
                        }
                        m_client = null;
                    }
                }
			}
		}

        /// <summary>
        /// Checks only that a client object exists, not that the link to the server is still alive.
        /// </summary>
        public bool        IsConnected()
		{
            return null != m_client;
		}

		/// <summary>
		/// Copying leaves the original message in the current folder.
		/// </summary>
		public void        CopyMail
		(
			IMailInfo mi,
			string    destinationFolder
		)
		{
			lock(m_client)
			{
				m_client.CopyMessage(mi.ID, destinationFolder);
			}
		}

        public void        CreateFolder
		(
			string folder
		)
		{
			lock(m_client)
			{
				m_client.CreateFolder(folder);
			}
		}

		public void        DeleteFolder
		(
			string folder
		)
		{
			lock(m_client)
			{
				m_client.DeleteFolder(folder);
			}
		}

		/// <summary>
		/// The names are collected while the lock is held, so the folder list is read on the
		/// session that produced it.
		/// </summary>
		public string[]    GetFolders
		(
			string parent
		)
		{
			ArrayList fl = new ArrayList();
			lock(m_client)
			{
				ImapFolderCollection folders = m_client.GetFolderList(parent);
				foreach(ImapFolder folder in folders)
				{
					fl.Add(folder.Name);
				}
			}

			return (string[])fl.ToArray(typeof(string));
		}

		/// <summary>
		/// Makes a MailInfo for a known unique ID without asking the server. Its Size stays at -1,
		/// and its other properties are fetched when first read.
		/// </summary>
		public IMailInfo   GetMailInfo(
			string id
		)
		{
            MailInfo mi = new MailInfo(m_client);
            mi.ID = id;
            return mi;
		}

		/// <summary>
		/// Adds the Seen flag when seen is true and removes it when false. No other flag is named
		/// in the call.
		/// </summary>
		public void        SetMailSeen
		(
			IMailInfo mi, 
			bool seen
		)
		{
            lock(m_client)
            {
                m_client.SetMessageFlags(mi.ID, seen ? ImapFlagAction.Add : ImapFlagAction.Remove, ImapMessageFlags.Seen);
            }
		}

        #endregion
        #region IImapConnection implementations

        /// <summary>
        /// These explicit interface members expose the enums as plain ints. The casts do not check
        /// that the number names a defined member.
        /// </summary>
        int                     IImapConnection.ConnectionType
        {
            get
            {
                return (int) m_connType;
            }
            set
            {
                m_connType = (ImapConnectionManager.ConnectionTypes) value;
            }
        }

		public string           ServerHost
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

        public int              ServerPort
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

        public string           ServerUser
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

		public string           ServerPassword
		{
			get
			{
				return m_serverPwd;
			}
			set
			{
				m_serverPwd = value;
			}
		}

        public string           Mailbox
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

		public int              ServerTimeout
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

        int                     IImapConnection.AuthenticationType
		{
			get
			{
				return (int) m_authType;
			}
			set
			{
                m_authType = (ImapConnectionManager.AuthenticationTypes) value;
			}
		}

		string                  IImapConnection.LogFile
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

        /// <summary>
        /// Setting the flag also calls Close. Turning it off disconnects an open client at once;
        /// turning it on leaves the client as it is, because Close then does nothing.
        /// </summary>
        public bool             RetainSameConnection
		{
			get
			{
				return m_retainSameConnection;
			}
			set
			{
                m_retainSameConnection = value;
                Close();
			}
		}

		public string                  ProxyHost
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

        public int                     ProxyPort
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

        public string                  ProxyUser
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

        public string                  ProxyPassword
        {
            get
            {
                return m_proxyPwd;
            }
            set
            {
                m_proxyPwd = value;
            }
        }

        #endregion

        #region Public properties

        /// <summary>
        /// Builds a semicolon-separated Key=Value list in which enums appear as member names and
        /// booleans as True or False, the forms that Enum.Parse and Convert.ToBoolean in _Construct
        /// read back. For example: ConnectionType=ImplicitSSL;ServerHost=mail;ServerPort=993;...
        /// The returned text leaves out both passwords; only m_connectionString gets ServerPassword
        /// and ProxyPassword appended.
        /// </summary>
        public string                  ConnectionString
        {
            get
            {
                string cs = "ConnectionType=" + ConnectionType
                          + ";ServerHost=" + ServerHost
                          + ";ServerPort=" + ServerPort
                          + ";ServerUser=" + ServerUser
                          + ";Mailbox=" + Mailbox
                          + ";ServerTimeout=" + ServerTimeout + ";";
                cs += "AuthenticationType=" + AuthenticationType + ";LogFile=" + LogFile + ";";
                cs += "RetainSameConnection=" + RetainSameConnection + ";";
                cs += "ProxyHost=" + ProxyHost + ";ProxyPort=" + ProxyPort + ";ProxyUser=" + ProxyUser + ";";
                m_connectionString = cs + "ServerPassword=" + ServerPassword + ";ProxyPassword=" + ProxyPassword + ";";
                return cs;
            }
            // Null is stored as an empty string, and the string is then parsed by _Construct. The
            // arguments passed here matter only when the string is empty; they are then the
            // fallback described at _Construct.
            set
            {
                m_connectionString = value;
                if (null == m_connectionString)
                {
                    m_connectionString = string.Empty;
                }
                _Construct
                (
                    ImapConnectionManager.ConnectionTypes.Unsecure,
                    string.Empty,
                    143,
                    string.Empty,
                    string.Empty,
                    Consts.DefaultMailbox,
                    Consts.DefaultServerTimeout,
                    ImapConnectionManager.AuthenticationTypes.Auto,
                    string.Empty,
                    true,
                    string.Empty,
                    Consts.DefaultProxyPort,
                    string.Empty,
                    string.Empty
                );
            }
        }

        public ImapConnectionManager.ConnectionTypes   ConnectionType
        {
            get
            {
                return m_connType;
            }
            set
            {
                m_connType = value;
            }
        }

        public ImapConnectionManager.AuthenticationTypes AuthenticationType
		{
			get
			{
				return m_authType;
			}
			set
			{
				m_authType = value;
			}
		}

		public string                  LogFile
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

        #endregion

        #region Private methods

        /// <summary>
        /// With a non-empty connection string, each setting is read from it by key, with the
        /// current value passed as the fallback for a missing key. With an empty string the
        /// arguments are applied instead, but any argument equal to its marker keeps the current
        /// value. The markers are: an empty string, port 143, the default timeout, the default
        /// proxy port, Auto, ExplicitTLS for the connection type, and true for
        /// RetainSameConnection. Traced with the arguments the setter passes, only ConnectionType
        /// changes, to Unsecure.
        /// </summary>
        private void        _Construct
		(
			ImapConnectionManager.ConnectionTypes          connType,
			string                      serverHost,
            int                         serverPort,
            string                      serverUser,
			string                      serverPwd,
            string                      mailbox,
			int                         serverTimeout,
            ImapConnectionManager.AuthenticationTypes      authType,
			string                      logFile,
			bool                        retainSameConnection,
			string                      proxyHost,
            int                         proxyPort,
            string                      proxyUser,
			string                      proxyPwd
        )
		{
			// Enum.Parse and the Convert calls throw on text that is not a member name, a number
			// or a boolean. Any settings already read before that point stay changed.
			if (!string.IsNullOrEmpty(m_connectionString))
			{
                ConnectionType  = (ImapConnectionManager.ConnectionTypes) System.Enum.Parse(typeof(ImapConnectionManager.ConnectionTypes), 
                    Utils.GetParameter(m_connectionString, "ConnectionType",  ConnectionType));
                ServerHost      = Utils.GetParameter(m_connectionString, "ServerHost",      ServerHost);
                ServerPort      = System.Convert.ToInt32(Utils.GetParameter(m_connectionString, "ServerPort",      ServerPort));
                ServerUser      = Utils.GetParameter(m_connectionString, "ServerUser",      ServerUser);
                ServerPassword  = Utils.GetParameter(m_connectionString, "ServerPassword",  ServerPassword);
                Mailbox         = Utils.GetParameter(m_connectionString, "Mailbox",         Mailbox);
                ServerTimeout   = System.Convert.ToInt32(Utils.GetParameter(m_connectionString, "ServerTimeout",   ServerTimeout));
                AuthenticationType
                                = (ImapConnectionManager.AuthenticationTypes) System.Enum.Parse(typeof(ImapConnectionManager.AuthenticationTypes), 
                    Utils.GetParameter(m_connectionString, "AuthenticationType", AuthenticationType));
                LogFile         = Utils.GetParameter(m_connectionString, "LogFile",         LogFile);
                // Assigning this property runs Close, so a string containing
                // RetainSameConnection=False disconnects any open client while it is being parsed.
                RetainSameConnection
                                = System.Convert.ToBoolean(Utils.GetParameter(m_connectionString, "RetainSameConnection", RetainSameConnection));
                ProxyHost       = Utils.GetParameter(m_connectionString, "ProxyHost",       ProxyHost);
                ProxyPort       = System.Convert.ToInt32(Utils.GetParameter(m_connectionString, "ProxyPort",       ProxyPort));
                ProxyUser       = Utils.GetParameter(m_connectionString, "ProxyUser",       ProxyUser);
                ProxyPassword   = Utils.GetParameter(m_connectionString, "ProxyPassword",   ProxyPassword);
			}
			else
			{
                ConnectionType  = (connType == ImapConnectionManager.ConnectionTypes.ExplicitTLS) ? ConnectionType : connType;
				ServerHost      = string.IsNullOrEmpty(serverHost)              ? ServerHost      : serverHost;
                ServerPort      = 143 == serverPort                             ? ServerPort      : serverPort;
				ServerUser      = string.IsNullOrEmpty(serverUser)              ? ServerUser      : serverUser;
				ServerPassword  = string.IsNullOrEmpty(serverPwd)               ? ServerPassword  : serverPwd;
                Mailbox         = string.IsNullOrEmpty(mailbox)                 ? Mailbox         : mailbox;
				ServerTimeout   = Consts.DefaultServerTimeout == serverTimeout  ? ServerTimeout   : serverTimeout;
                AuthenticationType
                                = (ImapConnectionManager.AuthenticationTypes.Auto == authType)     ? AuthenticationType  : authType;
				LogFile         = string.IsNullOrEmpty(logFile)                 ? LogFile         : logFile;
				// True keeps the current value and false writes false, so this argument can only
				// switch retention off.
				RetainSameConnection
                                = retainSameConnection                          ? RetainSameConnection : retainSameConnection;
				ProxyHost       = string.IsNullOrEmpty(proxyHost)               ? ProxyHost       : proxyHost;
                ProxyPort       = Consts.DefaultProxyPort == proxyPort          ? ProxyPort       : proxyPort;
				ProxyUser       = string.IsNullOrEmpty(proxyUser)               ? ProxyUser       : proxyUser;
				ProxyPassword   = string.IsNullOrEmpty(proxyPwd)                ? ProxyPassword   : proxyPwd;
			}
		}

        /// <summary>
        /// Only ServerHost is required. On failure the resource message comes back through message
        /// and the result is false.
        /// </summary>
        private bool        _Validate(
			ref string message
		)
		{
			bool ret = false;
			if (string.IsNullOrEmpty(ServerHost))
			{
				message = Res.Connections.InvalidServerHost;
			}
			else
			{
                ret = true;
			}
			return ret;
		}

        /// <summary>
        /// Casts to this class's own MailInfo and throws ArgumentException, naming mi, for any
        /// other IMailInfo implementation.
        /// </summary>
        private MailInfo    _GetImapMail
		(
			IMailInfo mi
		)
		{
			MailInfo ret = mi as MailInfo;
			if (null == ret)
			{
				throw new System.ArgumentException(Res.Connections.InvalidImapMailInfo, "mi");
			}
			return ret;
		}

		/// <summary>
		/// Builds a new client and logs it in. If connecting, logging in or selecting Mailbox
		/// fails, the client and its log writer are disposed before the exception propagates, so
		/// Connect leaves m_client unchanged.
		/// </summary>
		private Imap        _Connect()
		{
			Imap client = new Imap();

			string message = string.Empty;
			if (!_Validate(ref message))
			{
				throw new System.Exception(message);
			}

            // Converts seconds to milliseconds: the default 100 gives 100000.
            client.Timeout = ServerTimeout * 1000;
			
			// A proxy is used only when ProxyHost is set, and always as an HTTP CONNECT proxy with
			// Basic authentication. Credentials are attached only when ProxyUser is non-empty.
			if (!string.IsNullOrEmpty(ProxyHost))
			{
				NetworkCredential nc = null;
				if (!string.IsNullOrEmpty(ProxyUser))
				{
					nc = new NetworkCredential(ProxyUser, ProxyPassword);
				}
                client.Proxy = new Proxy(ProxyType.HttpConnect, ProxyAuthentication.Basic, ProxyHost, ProxyPort, nc);
			}

            // Each secure case sets the allowed protocol versions and the SSL mode, then jumps to
            // the Unsecure case, which holds the shared connect-and-login code; Unsecure itself
            // keeps SslMode.None. The SSL types also allow SSL 3.0, while the TLS types allow only
            // TLS 1.0 to 1.2. Explicit mode upgrades a plain connection and implicit mode starts
            // with TLS, so ServerPort must suit the chosen type.
            SslMode sslMode = SslMode.None;
            switch (ConnectionType)
            {
                case ImapConnectionManager.ConnectionTypes.ExplicitSSL:
                    client.Settings.SslAllowedVersions = (TlsVersion.SSL30 | TlsVersion.TLS10 | TlsVersion.TLS11 | TlsVersion.TLS12);
                    sslMode = SslMode.Explicit;
                    goto case ImapConnectionManager.ConnectionTypes.Unsecure;
                case ImapConnectionManager.ConnectionTypes.ImplicitSSL:
                    client.Settings.SslAllowedVersions = (TlsVersion.SSL30 | TlsVersion.TLS10 | TlsVersion.TLS11 | TlsVersion.TLS12);
                    sslMode = SslMode.Implicit;
                    goto case ImapConnectionManager.ConnectionTypes.Unsecure;
                case ImapConnectionManager.ConnectionTypes.ExplicitTLS:
                    client.Settings.SslAllowedVersions = (TlsVersion.TLS10 | TlsVersion.TLS11 | TlsVersion.TLS12);
                    sslMode = SslMode.Explicit;
                    goto case ImapConnectionManager.ConnectionTypes.Unsecure;
                case ImapConnectionManager.ConnectionTypes.ImplicitTLS:
                    client.Settings.SslAllowedVersions = (TlsVersion.TLS10 | TlsVersion.TLS11 | TlsVersion.TLS12);
                    sslMode = SslMode.Implicit;
                    goto case ImapConnectionManager.ConnectionTypes.Unsecure;

                case ImapConnectionManager.ConnectionTypes.Unsecure:
                    ImapAuthentication auth = ImapAuthentication.Auto;
                    // Uses the same pattern again: each named type sets auth and jumps to the Auto
                    // case, which does the work. When Auto itself was chosen,
                    // ImapAuthentication.Auto stays in place. A value outside the listed members
                    // reaches default and throws.
                    switch (AuthenticationType)
                    {
                        case ImapConnectionManager.AuthenticationTypes.Plain:
                            auth = ImapAuthentication.Plain;
                            goto case ImapConnectionManager.AuthenticationTypes.Auto;
                        case ImapConnectionManager.AuthenticationTypes.DigestMD5:
                            auth = ImapAuthentication.DigestMD5;
                            goto case ImapConnectionManager.AuthenticationTypes.Auto;
                        case ImapConnectionManager.AuthenticationTypes.CramMD5:
                            auth = ImapAuthentication.CramMD5;
                            goto case ImapConnectionManager.AuthenticationTypes.Auto;
                        case ImapConnectionManager.AuthenticationTypes.Login:
                            auth = ImapAuthentication.Login;
                            goto case ImapConnectionManager.AuthenticationTypes.Auto;
                        case ImapConnectionManager.AuthenticationTypes.ClearText:
                            auth = ImapAuthentication.ClearText;
                            goto case ImapConnectionManager.AuthenticationTypes.Auto;
                        case ImapConnectionManager.AuthenticationTypes.Ntlm:
                            auth = ImapAuthentication.Ntlm;
                            goto case ImapConnectionManager.AuthenticationTypes.Auto;
                        case ImapConnectionManager.AuthenticationTypes.External:
                            auth = ImapAuthentication.External;
                            goto case ImapConnectionManager.AuthenticationTypes.Auto;
                        case ImapConnectionManager.AuthenticationTypes.GssApi:
                            auth = ImapAuthentication.GssApi;
                            goto case ImapConnectionManager.AuthenticationTypes.Auto;

                        case ImapConnectionManager.AuthenticationTypes.Auto:
                            {
                                try
                                {
                                    // The log writer is attached before Connect, so the handshake
                                    // itself is logged at Debug level.
                                    if (!string.IsNullOrEmpty(LogFile))
                                    {
                                        client.LogWriter = new Rebex.FileLogWriter(LogFile, LogLevel.Debug);
                                    }
                                    client.Connect(ServerHost, ServerPort, sslMode);
                                    // Without a user name, Login is called with the mechanism
                                    // alone and no credentials.
                                    if (string.IsNullOrEmpty(ServerUser))
                                    {
                                        client.Login(auth);
                                    }
                                    else
                                    {
                                        client.Login(ServerUser, ServerPassword, auth);
                                    }
                                    // Selecting Mailbox makes it the current folder that GetMails,
                                    // DeleteMail and the other message calls work on.
                                    client.SelectFolder(Mailbox);
                                }
                                catch 
                                {
                                    // The bare catch ends with throw, which rethrows the original
                                    // exception after cleanup and keeps its stack trace.
                                    client.Dispose();
                                    if (null != client.LogWriter)
                                    {
                                        client.LogWriter.Dispose();
                                        client.LogWriter = null;
                                    }
                                    throw;
                                }
                                return client;
                            }

                        default:
                            throw new System.Exception("Unhandled authentication type.");
                    }
                default:
                    throw new System.Exception("Unhandled connection type.");
            }
		}

		#endregion
		#region Mail info class

        /// <summary>
        /// A lightweight handle on one message. It stores the unique ID and size, and fetches
        /// envelope data or the full message from the server only when a property needs them,
        /// caching each result for later reads.
        /// </summary>
        class MailInfo : IMailInfo
		{
			#region Private members

			private Imap					m_client;
			private string					m_id   = string.Empty;
            /// <summary>
            /// -1 marks an unknown size, as for handles made by GetMailInfo.
            /// </summary>
            private long                    m_size = -1L;
            /// <summary>
            /// Cached by _GetInfo on first use; the envelope-based properties below all read from
            /// it.
            /// </summary>
            private ImapMessageInfo     m_info;
            private IDictionary				m_headers;
            /// <summary>
            /// Holds the full message, downloaded once by _GetMessage for the two attachment
            /// members.
            /// </summary>
            private MailMessage             m_message;

			#endregion

			#region Construction

			public MailInfo
			(
				Imap client
			)
			{
				m_client = client;
			}

			#endregion

			#region IMailInfo implementations

            public  string      ID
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

            public  System.DateTime     Date
            {
                get
                {
                    return SentDate;
                }
            }

            /// <summary>
            /// Both dates are converted to local time from the cached message info.
            /// </summary>
            public  System.DateTime     SentDate
            {
                get
                {
                    ImapMessageInfo info = _GetInfo();
                    return info.Date.LocalTime;
                }
            }

            public  System.DateTime     ReceivedDate
            {
                get
                {
                    ImapMessageInfo info = _GetInfo();
                    return info.ReceivedDate.LocalTime;
                }
            }

            public  long        Size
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

            public  string      From
            {
                get
                {
                    ImapMessageInfo info = _GetInfo();
                    return info.From.ToString();
                }
            }

            public  string      To
            {
                get
                {
                    ImapMessageInfo info = _GetInfo();
                    return info.To.ToString();
                }
            }

            public  string      CC
            {
                get
                {
                    ImapMessageInfo info = _GetInfo();
                    return info.CC.ToString();
                }
            }

            public  string      ReplyTo
            {
                get
                {
                    ImapMessageInfo info = _GetInfo();
                    return info.ReplyTo.ToString();
                }
            }

            public  string      Subject
            {
                get
                {
                    ImapMessageInfo info = _GetInfo();
                    return info.Subject;
                }
            }

            public  string      BodyText
            {
                get
                {
                    ImapMessageInfo info = _GetInfo();
                    return info.BodyText;
                }
            }

            public  string      BodyHtml
            {
                get
                {
                    ImapMessageInfo info = _GetInfo();
                    return info.BodyHtml;
                }
            }

            /// <summary>
            /// Linked resources count too, so a message that has only resources still reports true.
            /// </summary>
            public  bool        HasAttachments
            {
                get
                {
                    ImapMessageInfo info = _GetInfo();
                    return info.HasAttachment || info.HasResources;
                }
            }

            /// <summary>
            /// Built once into a Hashtable keyed by header name, with the raw header text as the
            /// value. When a name repeats, the later header replaces the earlier one.
            /// </summary>
            public  IDictionary Headers
            {
                get
                {
                    if (null == m_headers)
                    {
                        ImapMessageInfo info = _GetInfo();
                        System.Collections.Hashtable headers = new System.Collections.Hashtable();
                        foreach (Rebex.Mime.MimeHeader header in info.Headers)
                        {
                            headers[header.Name] = header.Raw;
                        }
                        m_headers = headers;
                    }
                    return m_headers;
                }
            }

            /// <summary>
            /// Both attachment members download and cache the full message through _GetMessage,
            /// which can be much larger than the envelope data.
            /// </summary>
            public  string[]    Attachments
            {
                get
                {
                    ArrayList alFiles = MailUtils.GetAttachmentsName(_GetMessage());
                    return (string[]) alFiles.ToArray(typeof(string));
                }
            }

            public  void        GetAttachments
            (
                string folder,
                bool   overwrite
            )
            {
                MailUtils.GetAttachments(_GetMessage(), folder, overwrite);
            }
			#endregion

			#region Private methods

            /// <summary>
            /// Locks on the shared client as the outer class does, so the lookup is serialised with
            /// other calls on the session. Only the envelope, body presence and resource flags are
            /// requested. It needs a client that was connected when this handle was made, since
            /// locking on a null client throws.
            /// </summary>
            private     ImapMessageInfo  _GetInfo()
            {
                lock(m_client)
                {
                    if (null == m_info)
                    {
                        m_info = m_client.GetMessageInfo(ID, 
                                           ImapListFields.Envelope 
                                         | ImapListFields.HasBody
                                         | ImapListFields.HasResources
                        );
                    }
                }
                return m_info;
            }

            /// <summary>
            /// Follows the same lock-and-cache pattern as _GetInfo, but fetches the whole message.
            /// </summary>
            private     MailMessage  _GetMessage()
            {
                lock(m_client)
                {
                    if (null == m_message)
                    {
                        m_message = m_client.GetMailMessage(ID);
                    }
                }
                return m_message;
            }

			#endregion
		}

		#endregion
	}
}
