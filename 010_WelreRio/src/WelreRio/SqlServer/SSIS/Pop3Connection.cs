/*
 * Reads, lists, filters and deletes messages in a POP3 mailbox through the Rebex Pop3 client. It
 * sits behind a mail-client interface whose sending, folder, seen-flag and lookup-by-id members
 * throw NotSupportedException. Settings live in plain fields, filled either through properties or
 * by parsing a semicolon-separated connection string. Connect builds one Pop3 client from them and
 * keeps it until Close. Every call that talks to the server locks that client, and the nested
 * MailInfo objects handed out by GetMails share the same client and lock while they lazily fetch
 * headers and bodies. While RetainSameConnection is true, Close does nothing, so the session
 * survives across callers.
 */
namespace WelreRio.SqlServer.SSIS
{
    using System;
    using System.Collections;
    using System.Threading;
    using Rebex.Net;
    using Rebex.Mail;
    using Ciloci.Flee;

    /// <summary>
    /// A fresh instance holds no client, so IsConnected is false until Connect succeeds. GetMail,
    /// GetMailStream, DeleteMail and GetMails lock m_client, so calling them before Connect throws
    /// ArgumentNullException at the lock.
    /// </summary>
    internal class Pop3Connection : IMailClient, IDisposable, IPop3Connection
    {
        #region Pop3Connection Constructor

        public Pop3Connection()
        {
        }

        #endregion

        #region Pop3Connection Constants

        /// <summary>
        /// These values equal the literals that the ConnectionString setter passes to _Construct as
        /// "not given" markers for the timeout and the proxy port.
        /// </summary>
        public class Consts
        {
            public const int DefaultServerTimeout = 100;
            public const int DefaultProxyPort = 0;
        }

        #endregion

        #region IDisposable Implementation

        /// <summary>
        /// Close is a no-op while retention is on, so the flag is cleared just long enough for
        /// Close to really disconnect, then put back. The field is used rather than the property
        /// because the property setter itself calls Close.
        /// </summary>
        public void Dispose()
        {
            if(IsConnected())
            {
                bool retainSameConnection = m_retainSameConnection;
                m_retainSameConnection = false;
                Close();
                m_retainSameConnection = retainSameConnection;
            }
        }

        #endregion

        #region IMailClient Implementation

        /// <summary>
        /// Downloads the whole message, by the sequence number recorded when GetMails listed it,
        /// straight into targetFile. POP3 message numbers belong to the session that listed them,
        /// so the MailInfo should come from GetMails on the same open connection.
        /// </summary>
        public void GetMail(IMailInfo mi, string targetFile)
        {
            lock(m_client)
            {
                m_client.GetMessage(_GetPop3Mail(mi).SequenceNumber, targetFile);
            }
        }

        /// <summary>
        /// The message is written into a new PipeStream under the client lock, flushed, and
        /// returned typed as object, so the download has finished before the caller reads.
        /// </summary>
        public object GetMailStream(IMailInfo mi)
        {
            PipeStream stream = new PipeStream();
            lock(m_client)
            {
                m_client.GetMessage(_GetPop3Mail(mi).SequenceNumber, stream);
            }
            stream.Flush();
            return stream;
        }

        /// <summary>
        /// Marks the message by sequence number; under POP3 the server removes marked messages only
        /// when the session is ended normally.
        /// </summary>
        public void DeleteMail(IMailInfo mi)
        {
            lock(m_client)
            {
                m_client.Delete(_GetPop3Mail(mi).SequenceNumber);
            }
        }

        /// <summary>
        /// Lists every message and builds a MailInfo per entry with the number, unique id and size
        /// from the listing. It keeps those for which the optional filter evaluates true; with a
        /// null or empty search every message is kept. Only the listing call holds the client lock
        /// here; filter evaluation takes the lock again inside MailInfo whenever it reads headers
        /// or bodies.
        /// </summary>
        public IMailInfo[] GetMails(string search)
        {
            ArrayList mails = new ArrayList();
            IGenericExpression<bool> exp = null;
            // This client-less MailInfo serves only to build the expression context. Reading its
            // header or body properties would lock a null client and throw.
            MailInfo emptyMI = new MailInfo(null);
            if(!string.IsNullOrEmpty(search))
            {
                ExpressionContext fleeContext = Utils.GetFLEEContext(emptyMI);
                // Compiling before the listing means a malformed search fails before anything is
                // fetched from the server.
                exp = fleeContext.CompileGeneric<bool>(search);
            }
            Pop3MessageCollection messages = null;
            lock(m_client)
            {
                messages = m_client.GetMessageList();
            }
            foreach (Pop3MessageInfo info in messages)
            {
                MailInfo mi = new MailInfo(m_client);
                mi.SequenceNumber = info.SequenceNumber;
                mi.ID = info.UniqueId;
                mi.Size = info.Length;
                bool add = true;
                if(exp != null)
                {
                    // One compiled expression is reused by switching its owner to each message in
                    // turn, so names in the search resolve to this message's properties. Depending
                    // on which properties it reads, this may download headers or the full body for
                    // every message.
                    exp.Owner = mi;
                    add = exp.Evaluate();
                }
                if(add)
                    mails.Add(mi);
            }
            // The result keeps the server's listing order minus filtered-out entries; an empty
            // mailbox gives an empty array.
            return (IMailInfo[])mails.ToArray(typeof(IMailInfo));
        }

        #endregion

        #region Interface/Not implemented methods

        /// <summary>
        /// POP3 has no sending, folders, server-side copy or seen flag, so these members throw;
        /// GetMailInfo by id is not offered either.
        /// </summary>
        public void SendMail(string mail)
        {
            throw new NotSupportedException();
        }

        public void SendStream(object mail)
        {
            throw new NotSupportedException();
        }

        public void CopyMail(IMailInfo mi, string destinationFolder)
        {
            throw new NotSupportedException();
        }

        public void CreateFolder(string folder)
        {
            throw new NotSupportedException();
        }

        public void DeleteFolder(string folder)
        {
            throw new NotSupportedException();
        }

        public string[] GetFolders(string parent)
        {
            throw new NotSupportedException();
        }

        public IMailInfo GetMailInfo(string id)
        {
            throw new NotSupportedException();
        }

        public void SetMailSeen(IMailInfo mi, bool seen)
        {
            throw new NotSupportedException();
        }

        #endregion

        #region IPop3Connection Implementation

        /// <summary>
        /// Locking on the instance stops two callers from both creating a client. An existing
        /// client is reused without checking that the server still answers. It returns this object,
        /// not the Pop3 client. Validation, connect and login failures propagate from _Connect and
        /// leave m_client null.
        /// </summary>
        public object Connect()
        {
            lock(this)
            {
                if(!IsConnected())
                    m_client = _Connect();
                return this;
            }
        }

        /// <summary>
        /// Does nothing while RetainSameConnection is true, and nothing when not connected.
        /// Otherwise it disconnects, disposes the client and its log writer, and nulls m_client, so
        /// IsConnected turns false and a later Connect builds a fresh session.
        /// </summary>
        public void Close()
        {
            if(!RetainSameConnection)
            {
                lock(this)
                {
                    if(IsConnected())
                    {
                        m_client.Disconnect();
                        m_client.Dispose();
                        if(m_client.LogWriter != null)
                        {
                            ((IDisposable) m_client.LogWriter).Dispose();
                            m_client.LogWriter = null;
                        }
                        m_client = null;
                    }
                }
            }
        }

        /// <summary>
        /// Only tells whether a client object is held; a session the server has dropped still reads
        /// as connected.
        /// </summary>
        public bool IsConnected()
        {
            return m_client != null;
        }

        /// <summary>
        /// This is the int view of the enum for IPop3Connection callers. The cast does no range
        /// check, so an undefined number such as 9 is stored and later makes _Connect throw
        /// "Unhandled connection type."
        /// </summary>
        int IPop3Connection.ConnectionType
        {
            get
            {
                return (int) m_connType;
            }
            set
            {
                m_connType = (Pop3ConnectionManager.ConnectionTypes) value;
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

        public string ServerPassword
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

        /// <summary>
        /// The value is in seconds; _Connect multiplies it by 1000, so the default 100 becomes
        /// 100000 ms on the client.
        /// </summary>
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

        /// <summary>
        /// Same unchecked cast as ConnectionType; an undefined number reaches the default branch of
        /// the authentication switch and throws.
        /// </summary>
        int IPop3Connection.AuthenticationType
        {
            get
            {
                return (int) m_authType;
            }
            set
            {
                m_authType = (Pop3ConnectionManager.AuthenticationTypes) value;
            }
        }

        string IPop3Connection.LogFile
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
        /// Setting it always calls Close. Switching to false therefore disconnects an open session
        /// at once, while switching to true closes nothing because Close returns immediately.
        /// </summary>
        public bool RetainSameConnection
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
                return m_proxyPwd;
            }

            set
            {
                m_proxyPwd = value;
            }
        }

        /// <summary>
        /// The getter rebuilds the text from the current properties on every call, with enums
        /// written by name, such as ConnectionType=ImplicitTLS, and the flag as True or False. It
        /// returns the text without the two passwords but stores the password-bearing version in
        /// m_connectionString as a side effect. The connection manager relies on that side effect
        /// just before copying m_connectionString.
        /// </summary>
        public string ConnectionString
        {
            get
            {
                string cs = "ConnectionType=" + ConnectionType + ";ServerHost=" + ServerHost + ";ServerPort=" + ServerPort + ";ServerUser=" + ServerUser + ";ServerTimeout=" + ServerTimeout + ";";
                cs += "AuthenticationType=" + AuthenticationType + ";LogFile=" + LogFile + ";";
                cs += "RetainSameConnection=" + RetainSameConnection + ";";
                cs += "ProxyHost=" + ProxyHost + ";ProxyPort=" + ProxyPort + ";ProxyUser=" + ProxyUser + ";";
                m_connectionString = cs + "ServerPassword=" + ServerPassword + ";ProxyPassword=" + ProxyPassword + ";";
                return cs;
            }

            // Null is treated as empty. _Construct then either parses the string or receives only
            // "not given" values, so an empty string leaves every setting as it was rather than
            // resetting it.
            set
            {
                m_connectionString = value;
                if(m_connectionString == null)
                    m_connectionString = string.Empty;
                _Construct(Pop3ConnectionManager.ConnectionTypes.Unsecure, string.Empty, 110, string.Empty, string.Empty, 100,
                    Pop3ConnectionManager.AuthenticationTypes.Auto, string.Empty, true, string.Empty, 0, string.Empty, string.Empty);
            }
        }

        public Pop3ConnectionManager.ConnectionTypes ConnectionType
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

        public Pop3ConnectionManager.AuthenticationTypes AuthenticationType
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

        /// <summary>
        /// With a non-empty m_connectionString, each key is looked up through Utils.GetParameter
        /// with the current property value passed along, and the text is converted back. Enums go
        /// through Enum.Parse, which accepts a name or a number and throws on anything else;
        /// numbers and the flag go through Convert, which throws FormatException on unparsable
        /// text.
        /// </summary>
        private void _Construct(Pop3ConnectionManager.ConnectionTypes connType, string serverHost, int serverPort, string serverUser, string serverPwd, int serverTimeout,
            Pop3ConnectionManager.AuthenticationTypes authType, string logFile, bool retainSameConnection, string proxyHost, int proxyPort, string proxyUser, string proxyPwd)
        {
            if(!string.IsNullOrEmpty(m_connectionString))
            {
                ConnectionType = (Pop3ConnectionManager.ConnectionTypes) Enum.Parse(typeof(Pop3ConnectionManager.ConnectionTypes), Utils.GetParameter(m_connectionString, "ConnectionType", ConnectionType));
                ServerHost = Utils.GetParameter(m_connectionString, "ServerHost", ServerHost);
                ServerPort = Convert.ToInt32(Utils.GetParameter(m_connectionString, "ServerPort", ServerPort));
                ServerUser = Utils.GetParameter(m_connectionString, "ServerUser", ServerUser);
                ServerPassword = Utils.GetParameter(m_connectionString, "ServerPassword", ServerPassword);
                ServerTimeout = Convert.ToInt32(Utils.GetParameter(m_connectionString, "ServerTimeout", ServerTimeout));
                AuthenticationType = (Pop3ConnectionManager.AuthenticationTypes) Enum.Parse(typeof(Pop3ConnectionManager.AuthenticationTypes), Utils.GetParameter(m_connectionString, "AuthenticationType", AuthenticationType));
                LogFile = Utils.GetParameter(m_connectionString, "LogFile", LogFile);
                // This goes through the property setter, so Close runs here; a string carrying
                // RetainSameConnection=False disconnects any open session mid-parse.
                RetainSameConnection = Convert.ToBoolean(Utils.GetParameter(m_connectionString, "RetainSameConnection", RetainSameConnection));
                ProxyHost = Utils.GetParameter(m_connectionString, "ProxyHost", ProxyHost);
                ProxyPort = Convert.ToInt32(Utils.GetParameter(m_connectionString, "ProxyPort", ProxyPort));
                ProxyUser = Utils.GetParameter(m_connectionString, "ProxyUser", ProxyUser);
                ProxyPassword = Utils.GetParameter(m_connectionString, "ProxyPassword", ProxyPassword);
            }
            else
            {
                // Each argument equal to its marker (Unsecure, empty text, 110, 100, Auto, true,
                // 0) leaves the property unchanged, and any other value overwrites it. Example:
                // serverPort 995 sets ServerPort to 995, while serverPort 110 keeps whatever port
                // was set before.
                ConnectionType = (connType == Pop3ConnectionManager.ConnectionTypes.Unsecure) ? ConnectionType : connType;
                ServerHost = string.IsNullOrEmpty(serverHost) ? ServerHost : serverHost;
                ServerPort = (serverPort == 110) ? ServerPort : serverPort;
                ServerUser = string.IsNullOrEmpty(serverUser) ? ServerUser : serverUser;
                ServerPassword = string.IsNullOrEmpty(serverPwd) ? ServerPassword : serverPwd;
                ServerTimeout = (serverTimeout == 100) ? ServerTimeout : serverTimeout;
                AuthenticationType = (authType == Pop3ConnectionManager.AuthenticationTypes.Auto) ? AuthenticationType : authType;
                LogFile = string.IsNullOrEmpty(logFile) ? LogFile : logFile;
                // True keeps the current flag and false sets it to false; either way the setter
                // calls Close.
                RetainSameConnection = retainSameConnection ? RetainSameConnection : retainSameConnection;
                ProxyHost = string.IsNullOrEmpty(proxyHost) ? ProxyHost : proxyHost;
                ProxyPort = (proxyPort == 0) ? ProxyPort : proxyPort;
                ProxyUser = string.IsNullOrEmpty(proxyUser) ? ProxyUser : proxyUser;
                ProxyPassword = string.IsNullOrEmpty(proxyPwd) ? ProxyPassword : proxyPwd;
            }
        }

        /// <summary>
        /// Only ServerHost is checked. An empty host yields the resource message and false;
        /// anything else, even port 0, passes.
        /// </summary>
        private bool _Validate(ref string message)
        {
            bool valid = false;
            if(string.IsNullOrEmpty(ServerHost))
                message = Res.Connections.InvalidServerHost;
            else
                valid = true;
            return valid;
        }

        /// <summary>
        /// Only this class's own MailInfo carries a sequence number, so any other IMailInfo, or
        /// null, gives ArgumentException.
        /// </summary>
        private MailInfo _GetPop3Mail(IMailInfo mi)
        {
            MailInfo mailInfo = mi as MailInfo;
            if(mailInfo == null)
                throw new ArgumentException(Res.Connections.InvalidPop3MailInfo, "mi");
            return mailInfo;
        }

        /// <summary>
        /// Builds, configures and logs in a new Pop3 client, returning it only after login
        /// succeeded. The order is validation, then timeout and proxy, then the protocol settings
        /// chosen by connection type, then the authentication method, and only then connect and
        /// login.
        /// </summary>
        private Pop3 _Connect()
        {
            Pop3 client = new Pop3();
            string message = string.Empty;
            if(!_Validate(ref message))
                throw new Exception(message);

            client.Timeout = ServerTimeout * 1000;
            if(!string.IsNullOrEmpty(ProxyHost))
            {
                System.Net.NetworkCredential proxyCred = null;
                if(!string.IsNullOrEmpty(ProxyUser))
                    proxyCred = new System.Net.NetworkCredential(ProxyUser, ProxyPassword);
                // Uses an HTTP CONNECT proxy with Basic authentication. Credentials are sent only
                // when ProxyUser is given, so ProxyPassword alone is ignored. ProxyPort is passed
                // as is, so the default 0 goes through unchanged.
                client.Proxy = new Proxy(ProxyType.HttpConnect, ProxyAuthentication.Basic, ProxyHost, ProxyPort, proxyCred);
            }
            SslMode sslMode = SslMode.None;
            // Each secure case sets the allowed protocol versions and the SSL mode, then jumps
            // into the Unsecure case, which holds the shared authentication and connect code.
            // Unsecure itself keeps SslMode.None and the client's default protocol settings.
            // Explicit mode starts plain and upgrades on the same port; implicit mode uses TLS
            // from the first byte.
            switch (ConnectionType)
            {
                case Pop3ConnectionManager.ConnectionTypes.ExplicitSSL:
                    client.Settings.SslAllowedVersions = TlsVersion.SSL30 | TlsVersion.TLS10 | TlsVersion.TLS11 | TlsVersion.TLS12;
                    sslMode = SslMode.Explicit;
                    goto case Pop3ConnectionManager.ConnectionTypes.Unsecure;

                case Pop3ConnectionManager.ConnectionTypes.ImplicitSSL:
                    client.Settings.SslAllowedVersions = TlsVersion.SSL30 | TlsVersion.TLS10 | TlsVersion.TLS11 | TlsVersion.TLS12;
                    sslMode = SslMode.Implicit;
                    goto case Pop3ConnectionManager.ConnectionTypes.Unsecure;

                case Pop3ConnectionManager.ConnectionTypes.ExplicitTLS:
                    client.Settings.SslAllowedVersions = TlsVersion.TLS10 | TlsVersion.TLS11 | TlsVersion.TLS12;
                    sslMode = SslMode.Explicit;
                    goto case Pop3ConnectionManager.ConnectionTypes.Unsecure;

                case Pop3ConnectionManager.ConnectionTypes.ImplicitTLS:
                    client.Settings.SslAllowedVersions = TlsVersion.TLS10 | TlsVersion.TLS11 | TlsVersion.TLS12;
                    sslMode = SslMode.Implicit;
                    goto case Pop3ConnectionManager.ConnectionTypes.Unsecure;

                case Pop3ConnectionManager.ConnectionTypes.Unsecure:
                    Pop3Authentication authentication = Pop3Authentication.Auto;
                    // Same jump pattern: each named method is chosen and control passes to the
                    // Auto case, which does the work. Auto itself leaves the choice of method to
                    // the library.
                    switch (AuthenticationType)
                    {
                        case Pop3ConnectionManager.AuthenticationTypes.Plain:
                            authentication = Pop3Authentication.Plain;
                            goto case Pop3ConnectionManager.AuthenticationTypes.Auto;

                        case Pop3ConnectionManager.AuthenticationTypes.DigestMD5:
                            authentication = Pop3Authentication.DigestMD5;
                            goto case Pop3ConnectionManager.AuthenticationTypes.Auto;

                        case Pop3ConnectionManager.AuthenticationTypes.CramMD5:
                            authentication = Pop3Authentication.CramMD5;
                            goto case Pop3ConnectionManager.AuthenticationTypes.Auto;

                        case Pop3ConnectionManager.AuthenticationTypes.Login:
                            authentication = Pop3Authentication.Login;
                            goto case Pop3ConnectionManager.AuthenticationTypes.Auto;

                        case Pop3ConnectionManager.AuthenticationTypes.ClearText:
                            authentication = Pop3Authentication.ClearText;
                            goto case Pop3ConnectionManager.AuthenticationTypes.Auto;

                        case Pop3ConnectionManager.AuthenticationTypes.APop:
                            authentication = Pop3Authentication.APop;
                            goto case Pop3ConnectionManager.AuthenticationTypes.Auto;

                        case Pop3ConnectionManager.AuthenticationTypes.Ntlm:
                            authentication = Pop3Authentication.Ntlm;
                            goto case Pop3ConnectionManager.AuthenticationTypes.Auto;

                        case Pop3ConnectionManager.AuthenticationTypes.GssApi:
                            authentication = Pop3Authentication.GssApi;
                            goto case Pop3ConnectionManager.AuthenticationTypes.Auto;

                        case Pop3ConnectionManager.AuthenticationTypes.Auto:
                            try
                            {
                                // The log writer is attached before Connect, so the handshake and
                                // login are logged too, at debug level, into the file named by
                                // LogFile.
                                if(!string.IsNullOrEmpty(LogFile))
                                    client.LogWriter = new FileLogWriter(LogFile, LogLevel.Debug);
                                client.Connect(ServerHost, ServerPort, sslMode);
                                // Without a user name, the overload taking only the method is
                                // used; with one, user and password are sent.
                                if(string.IsNullOrEmpty(ServerUser))
                                    client.Login(authentication);
                                else
                                    client.Login(ServerUser, ServerPassword, authentication);
                            }
                            catch
                            {
                                // On any failure, the half-built client and its log writer are
                                // released and the original exception is rethrown unchanged, so no
                                // session is kept and the log file is not left open.
                                client.Dispose();
                                if(client.LogWriter != null)
                                {
                                    ((IDisposable) client.LogWriter).Dispose();
                                    client.LogWriter = null;
                                }
                                throw;
                            }
                            // Reached only after a successful login; Connect stores the result in
                            // m_client.
                            return client;

                        default:
                            throw new Exception("Unhandled authentication type.");
                    }

                default:
                    throw new Exception("Unhandled connection type.");
            }
        }

        #endregion

        #region Internal Classes

        /// <summary>
        /// Represents one message from a listing, sharing the owning connection's Pop3 client.
        /// Sequence number, id and size come from the listing. Header data is fetched through
        /// _GetInfo and body or attachment data through _GetMessage, each on first use. Results are
        /// cached for the object's lifetime, so each kind costs one round trip.
        /// </summary>
        private class MailInfo : IMailInfo
        {
            private Pop3 m_client;
            private Pop3MessageInfo m_info;
            private IDictionary m_headers;
            private MailMessage m_message;

            public MailInfo(Pop3 client)
            {
                m_client = client;
            }

            #region Interface Implementation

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
            /// Same value as SentDate: the message date converted to local time.
            /// </summary>
            public DateTime Date
            {
                get
                {
                    return SentDate;
                }
            }

            public DateTime SentDate
            {
                get
                {
                    Pop3MessageInfo info = _GetInfo();
                    return info.Date.LocalTime;
                }
            }

            public DateTime ReceivedDate
            {
                get
                {
                    throw new NotSupportedException();
                }
            }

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

            /// <summary>
            /// From, To, CC and ReplyTo turn the parsed address collections into strings; whichever
            /// is read first fetches the full header set once.
            /// </summary>
            public string From
            {
                get
                {
                    Pop3MessageInfo info = _GetInfo();
                    return info.From.ToString();
                }
            }

            public string To
            {
                get
                {
                    Pop3MessageInfo info = _GetInfo();
                    return info.To.ToString();
                }
            }

            public string CC
            {
                get
                {
                    Pop3MessageInfo info = _GetInfo();
                    return info.CC.ToString();
                }
            }

            public string ReplyTo
            {
                get
                {
                    Pop3MessageInfo info = _GetInfo();
                    return info.ReplyTo.ToString();
                }
            }

            public string Subject
            {
                get
                {
                    Pop3MessageInfo info = _GetInfo();
                    return info.Subject;
                }
            }

            public string BodyText
            {
                get
                {
                    MailMessage message = _GetMessage();
                    return message.BodyText;
                }
            }

            public string BodyHtml
            {
                get
                {
                    MailMessage message = _GetMessage();
                    return message.BodyHtml;
                }
            }

            /// <summary>
            /// Embedded resources count as well as regular attachments, so a message with only
            /// linked resources reports true.
            /// </summary>
            public bool HasAttachments
            {
                get
                {
                    MailMessage message = _GetMessage();
                    return (message.Attachments.Count > 0 || message.Resources.Count > 0);
                }
            }

            /// <summary>
            /// Built once from the full headers, mapping each header name to its raw text. A name
            /// that occurs more than once, such as Received, keeps only its last occurrence,
            /// because later entries overwrite earlier ones. Hashtable keys are case-sensitive, so
            /// a lookup must match the name as the server sent it.
            /// </summary>
            public IDictionary Headers
            {
                get
                {
                    if(m_headers == null)
                    {
                        Pop3MessageInfo info = _GetInfo();
                        IDictionary headers = new Hashtable();
                        foreach(Rebex.Mime.MimeHeader item in info.Headers)
                        {
                            headers[item.Name] = item.Raw;
                        }
                        m_headers = headers;
                    }
                    return m_headers;
                }
            }

            /// <summary>
            /// Downloads the full message if it is not cached yet; the names come from MailUtils.
            /// </summary>
            public string[] Attachments
            {
                get
                {
                    ArrayList list = MailUtils.GetAttachmentsName(_GetMessage());
                    return (string[]) list.ToArray(typeof(string));
                }
            }

            public void GetAttachments(string folder, bool overwrite)
            {
                MailUtils.GetAttachments(_GetMessage(), folder, overwrite);
            }

            #endregion

            /// <summary>
            /// Set by GetMails from the listing; it stays -1 until then.
            /// </summary>
            public int SequenceNumber
            {
                get
                {
                    return m_sequenceNum;
                }

                set
                {
                    m_sequenceNum = value;
                }
            }

            /// <summary>
            /// Locking the shared client keeps this fetch from overlapping any call by the
            /// connection or by another MailInfo on the same session. The null check sits inside
            /// the lock so two threads cannot both fetch. An instance made with a null client
            /// throws ArgumentNullException at the lock.
            /// </summary>
            private Pop3MessageInfo _GetInfo()
            {
                lock(m_client)
                {
                    if(m_info == null)
                        m_info = m_client.GetMessageInfo(SequenceNumber, Pop3ListFields.FullHeaders);
                }
                return m_info;
            }

            /// <summary>
            /// Downloads and parses the complete message once; body, attachment and HasAttachments
            /// reads all share it.
            /// </summary>
            private MailMessage _GetMessage()
            {
                lock(m_client)
                {
                    if(m_message == null)
                        m_message = m_client.GetMailMessage(SequenceNumber);
                }
                return m_message;
            }

            /// <summary>
            /// -1 marks values not taken from a listing, as in the filter-only instance built in
            /// GetMails.
            /// </summary>
            private int m_sequenceNum = -1;
            private string m_id = string.Empty;
            private long m_size = -1;
        }

        #endregion

        /// <summary>
        /// The live session, where null means not connected. It is also the lock object for all
        /// server calls, which is why calls made before Connect fail at the lock.
        /// </summary>
        private Pop3 m_client;

        /// <summary>
        /// Holds the last text given to or built by ConnectionString; after a getter call it
        /// includes both passwords. It is internal so the connection manager can copy it.
        /// </summary>
        internal string m_connectionString = string.Empty;
        Pop3ConnectionManager.AuthenticationTypes m_authType;
        int m_proxyPort;

        /// <summary>
        /// Starts as ExplicitSSL, unlike the Unsecure marker that _Construct treats as "not given".
        /// </summary>
        Pop3ConnectionManager.ConnectionTypes m_connType = Pop3ConnectionManager.ConnectionTypes.ExplicitSSL;
        private string m_serverHost = string.Empty;
        private int m_serverPort = 110;
        private string m_serverUser = string.Empty;
        private string m_serverPwd = string.Empty;
        private int m_serverTimeout = 100;
        private string m_logFile = string.Empty;
        /// <summary>
        /// On by default, so Close keeps the session open until the flag is turned off.
        /// </summary>
        private bool m_retainSameConnection = true;
        private string m_proxyHost = string.Empty;
        private string m_proxyUser = string.Empty;
        private string m_proxyPwd = string.Empty;
    }
}
