/*
 * Sends mail over SMTP through the Rebex Smtp client for an SSIS mail connection, and rejects
 * every retrieval, folder and flag operation of the mail-client interface with
 * NotSupportedException. Settings live in private fields exposed as properties and round-trip
 * through a semicolon-separated connection string: the getter rebuilds the string and also keeps a
 * fuller internal copy with credentials, and the setter parses that copy back through
 * SetProperties. Connect builds one Rebex session through NewConnection, which validates the
 * settings, applies proxy, TLS, extension and log options, connects and logs in, using a REST
 * connection to get an OAuth access token for the Google and Microsoft types. SendMail and
 * SendStream need a prior Connect, and before each send they renew an expired OAuth token by
 * closing and reconnecting. Dispose releases the session, its log writer and the REST connection.
 */
using System;
using System.Collections;
using System.Text;
using System.Net;
using System.IO;

using Rebex;
using Rebex.Net;
using Rebex.Mail;
using Jurassic.Library;

namespace WelreRio.SqlServer.SSIS
{


    /// <summary>
    /// Smtp connection implementation class
    /// </summary>
    internal sealed class SmtpConnection : BaseConnection, IMailClient, ISmtpConnection
    {
        /// <summary>
        /// Default constants
        /// </summary>
        private static class Consts
        {
            /// <summary>
            /// Server timeout in seconds. SetProperties also reads this value as "not given" and
            /// then keeps the current ServerTimeout.
            /// </summary>
            public const int DefaultServerTimeout = 100;
            /// <summary>
            /// Proxy port meaning "not given": SetProperties keeps the current ProxyPort when it
            /// receives 0.
            /// </summary>
            public const int DefaultProxyPort = 0;
        }


        #region Private properties

        /// <summary>
        /// Smtp internal implementation
        /// </summary>
        private Rebex.Net.Smtp m_smtp;

        /// <summary>
        /// Connection parameters
        /// </summary>
        internal string m_connectionString = string.Empty;
        /// <summary>
        /// Default is ExplicitSSL. Assigning a null or empty ConnectionString leaves it unchanged,
        /// because Unsecure is the "not given" marker passed to SetProperties.
        /// </summary>
        private SmtpConnectionManager.ConnectionTypes m_connectionType = SmtpConnectionManager.ConnectionTypes.ExplicitSSL;
        private string   m_serverHost = string.Empty;
        /// <summary>
        /// Standard SMTP port. SetProperties also reads 25 as "not given".
        /// </summary>
        private int      m_serverPort = 25;
        /// <summary>
        /// For the OAuth types, CheckRequiredProperties compares this with Utils.TknsFile and
        /// Utils.TknsSQL and rejects any other value.
        /// </summary>
        private string   m_tokenStoreType = string.Empty;
        /// <summary>
        /// Login user for the password-based types. For the OAuth types it holds the token store
        /// location and is handed to the REST connection as TokenStore.
        /// </summary>
        private string   m_serverUser = string.Empty;
        /// <summary>
        /// Name of the token inside an SQL token store. It is required only when TokenStoreType
        /// equals Utils.TknsSQL.
        /// </summary>
        private string m_tokenId = string.Empty;
        /// <summary>
        /// Login password, or the token store password for the OAuth types.
        /// </summary>
        private string   m_serverPassword = string.Empty;
        private int      m_serverTimeout = Consts.DefaultServerTimeout;
        private SmtpConnectionManager.AuthenticationTypes m_authenticationType = SmtpConnectionManager.AuthenticationTypes.Auto;
        /// <summary>
        /// When non-empty, NewConnection attaches a debug-level FileLogWriter that writes to this
        /// path.
        /// </summary>
        private string   m_logFile = string.Empty;
        /// <summary>
        /// Both extensions start enabled. NewConnection only clears them from the client when these
        /// flags are false.
        /// </summary>
        private bool     m_pipelining = true;
        private bool     m_chunking = true;
        private string m_proxyHost = string.Empty;
        /// <summary>
        /// Ignored unless ProxyHost is non-empty.
        /// </summary>
        private int      m_proxyPort = Consts.DefaultProxyPort;
        private string   m_proxyUser = string.Empty;
        private string   m_proxyPassword = string.Empty;

        /// <summary>
        /// REST client used only for the OAuth types. NewConnection creates it,
        /// RenewAccessTokenIfRequired reads the token expiry from it, and Dispose closes it.
        /// </summary>
        private WelreRio.Rest.Connection m_gmailHttpConnection;

        #endregion


        #region Constructor

        /// <summary>
        /// Constructor
        /// </summary>
        public SmtpConnection()
            : base()
        {
        }

        #endregion


        #region IMailClient

        /// <summary>
        /// Not applicable with SMTP
        /// </summary>
        /// <param name="mailInfo"></param>
        /// <param name="fileName"></param>
        public void GetMail(IMailInfo mailInfo, string fileName)
        {
            // Sending is the only mail operation this class supports. Every retrieval, folder and
            // flag member below throws in the same way.
            throw new NotSupportedException();
        }

        /// <summary>
        /// Not applicable with SMTP
        /// </summary>
        /// <param name="mailInfo"></param>
        /// <returns></returns>
        public object GetMailStream(IMailInfo mailInfo)
        {
            throw new NotSupportedException();
        }        

        /// <summary>
        /// Not applicable with SMTP
        /// </summary>
        /// <param name="mailInfo"></param>
        public void DeleteMail(IMailInfo mailInfo)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Not applicable with SMTP
        /// </summary>
        /// <returns></returns>
        public IMailInfo[] GetMails(string sfolder)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Send email
        /// </summary>
        /// <param name="fileName"></param>
        public void SendMail(string fileName)
        {
            // IsConnected only checks that a Rebex session object exists, so Connect must have run
            // first.
            if (!IsConnected())
            {
                throw new Exception(global::Res.Connections.ErrNotConnected);
            }

            // This may close and reconnect the session, so m_smtp is read only after it returns.
            RenewAccessTokenIfRequired();

            // Rebex sends the message stored at this file path.
            m_smtp.Send(fileName);
        }

        /// <summary>
        /// Send email based on stream
        /// </summary>
        /// <param name="stream"></param>
        public void SendStream(object stream)
        {
            // Same precondition as SendMail: Connect must have created the session first.
            if (!IsConnected())
            {
                throw new Exception(global::Res.Connections.ErrNotConnected);
            }

            // Renewal comes before the send here too, so an expired token never reaches the
            // server.
            RenewAccessTokenIfRequired();

            // The cast throws InvalidCastException when the object is not a Stream. The stream is
            // not disposed here.
            m_smtp.Send((Stream)stream);
        }

        /// <summary>
        /// Not applicable with SMTP
        /// </summary>
        /// <param name="mailInfo"></param>
        /// <param name="sfolder"></param>
        public void CopyMail(IMailInfo mailInfo, string sfolder)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Not applicable with SMTP
        /// </summary>
        /// <param name="mailInfo"></param>
        /// <param name="sfolder"></param>
        public void MoveMail(IMailInfo mailInfo, string sfolder)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Not applicable with SMTP
        /// </summary>
        /// <param name="sfolder"></param>
        public void CreateFolder(string sfolder)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Not applicable with SMTP
        /// </summary>
        /// <param name="sfolder"></param>
        public void DeleteFolder(string sfolder)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Not applicable with SMTP
        /// </summary>
        /// <returns></returns>
        public string[] GetFolders(string sfolder)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Not applicable with SMTP
        /// </summary>
        /// <param name="s"></param>
        /// <returns></returns>
        public IMailInfo GetMailInfo(string s)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Not applicable with SMTP
        /// </summary>
        /// <param name="mailInfo"></param>
        /// <param name="bSeen"></param>
        public void SetMailSeen(IMailInfo mailInfo, bool bSeen)
        {
            throw new NotSupportedException();
        }

        #endregion


        #region IConnection Members

        /// <summary>
        /// Connect
        /// </summary>
        /// <returns></returns>
        public override object Connect()
        {
            // Locks on the instance, the same lock Dispose and token renewal take, so sessions are
            // not built or dropped concurrently.
            lock (this)
            {
                // Repeated calls reuse the existing session. A new one is built only after m_smtp
                // has been cleared.
                if (!IsConnected())
                {
                    m_smtp = NewConnection();
                }

                // Returns the connection object itself, not the Rebex session.
                return this;
            }
        }

        /// <summary>
        /// Dispose
        /// </summary>
        public override void Dispose()
        {
            lock (this)
            {
                if (IsConnected())
                {
                    // The log writer attached in NewConnection is disposed and detached as a
                    // separate step after the session.
                    m_smtp.Dispose();
                    if (m_smtp.LogWriter != null)
                    {
                        ((IDisposable)m_smtp.LogWriter).Dispose();
                        m_smtp.LogWriter = null;
                    }
                    // Clearing the field makes IsConnected false, so a later Connect builds a
                    // fresh session.
                    m_smtp = null;
                }

                // Checked apart from the session: an OAuth NewConnection that fails after creating
                // the REST connection leaves this field set while m_smtp stays null.
                if (m_gmailHttpConnection != null)
                {
                    m_gmailHttpConnection.Close();
                    m_gmailHttpConnection = null;
                }
            }
        }

        #endregion


        #region ISmtpConnection interface

        /// <summary>
        /// IsConnected
        /// </summary>
        /// <returns></returns>
        public bool IsConnected()
        {
            // Reports only whether a session object is held, not whether the server link is still
            // open.
            return m_smtp != null;
        }

        #endregion

        #region Properties

        /// <summary>
        /// ConnectionType returns the connection type
        /// </summary>
        int ISmtpConnection.ConnectionType
        {
            get { return (int)m_connectionType; }
            // The explicit interface members pass the enum as an int. The cast does no range
            // check, so any integer is stored.
            set { m_connectionType = (SmtpConnectionManager.ConnectionTypes)value; }
        }

        /// <summary>
        /// Host (as IP or symbolic name) where the SMTP server is located
        /// </summary>
         public string ServerHost
        {
             get { return m_serverHost; }
             set { m_serverHost = value; }
        }

        /// <summary>
        /// Port on which the SMTP server is listening
        /// </summary>
        public int ServerPort
        {
        	get { return m_serverPort; }
        	set { m_serverPort = value; }
        }

        /// <summary>
        /// Token store type
        /// </summary>
        public string TokenStoreType
        {
            get { return m_tokenStoreType; }
            set { m_tokenStoreType = value; }
        }

        /// <summary>
        /// User name
        /// </summary>
        public string ServerUser
        {
            get { return m_serverUser; }
            set { m_serverUser = value; }
        }

        public string TokenId
        {
            get { return m_tokenId; }
            set { m_tokenId = value; }
        }

        /// <summary>
        /// Password
        /// </summary>
        public string ServerPassword
        {
        	get { return m_serverPassword; }
        	set { m_serverPassword = value; }
        }
        
        /// <summary>
        /// ServerTimeout
        /// </summary>
        public int ServerTimeout
        {
        	// Value is in seconds; NewConnection converts it to milliseconds.
        	get { return m_serverTimeout; }
        	set { m_serverTimeout = value; }
        }


        /// <summary>
        /// AuthenticationType returns the authentication type
        /// </summary>
        int ISmtpConnection.AuthenticationType
        {
            get { return (int)m_authenticationType; }
            set { m_authenticationType = (SmtpConnectionManager.AuthenticationTypes)value; }
        }

        /// <summary>
        /// Path to a log file that the session should log to
        /// </summary>
        public string LogFile
        {
        	get { return m_logFile; }
        	set { m_logFile = value; }
        }

        /// <summary>
        /// Use SMTP pipelining, if server supports it. It greatly increases
        /// speed when dealing with many small messages.
        /// </summary>
        public bool Pipelining
        {
            get { return m_pipelining; }
            set { m_pipelining = value; }
        }

        /// <summary>
        /// Use chunking, if server supports it (it is more effective
        /// way to transfer messages than dot stuffing)
        /// </summary>
        public bool Chunking
        {
            get { return m_chunking; }
            set { m_chunking = value; }
        }

        /// <summary>
        /// Hostname of the HTTP proxy server
        /// </summary>
        public string ProxyHost
        {
            get { return m_proxyHost; }
            set { m_proxyHost = value; }
        }

        /// <summary>
        /// Port of the HTTP proxy server
        /// </summary>
        public int ProxyPort
        {
        	get { return m_proxyPort; }
        	set { m_proxyPort = value; }
        }

        /// <summary>
        /// HTTP proxy user name
        /// </summary>
        public string ProxyUser
        {
        	get { return m_proxyUser; }
        	set { m_proxyUser = value; }
        }

        /// <summary>
        /// HTTP proxy password
        /// </summary>
        public string ProxyPassword
        {
        	get { return m_proxyPassword; }
        	set { m_proxyPassword = value; }
        }

        /// <summary>
        /// All the connection's values, its user and passwords included (the internal copy of the connection string).
        /// </summary>
        public string Values
        {
            // Unlike ConnectionString, the returned text also carries ServerPassword, the escaped
            // ServerUser and ProxyPassword, appended after the public part.
            get
            {
                _ = ConnectionString;   // its getter writes the internal copy afresh
                return m_connectionString;
            }
        }

        /// <summary>
        /// Takes another connection's values (its Values) into this connection.
        /// </summary>
        public void JoinValues(string values)
        {
            // Runs the ConnectionString setter, so text taken from another connection's Values
            // restores every setting, credentials included. A null or empty string changes
            // nothing.
            ConnectionString = values;
        }

        /// <summary>
        /// Connection string. The returned value holds no credentials;
        /// the internal copy also holds the user and the passwords.
        /// </summary>
        public string ConnectionString
        {
            get
            {
                string str;

                // Each setting is written as TAG=value; with enums and booleans in their ToString
                // names, which SetProperties parses back with Enum.Parse and Convert.ToBoolean.
                // For example, ServerPort 587 adds the server-port tag followed by "=587;".
                str = Utils.TAG_CONNECTIONTYPE + "=" + ConnectionType.ToString() + ";";
                str += Utils.TAG_SERVERHOST + "=" + ServerHost + ";";
                str += Utils.TAG_SERVERPORT + "=" + ServerPort.ToString() + ";";
                str += Utils.TAG_TOKENSTORETYPE + "=" + TokenStoreType + ";";
                str += Utils.TAG_TOKENID + "=" + TokenId + ";";
                str += Utils.TAG_SERVERTIMEOUT + "=" + ServerTimeout.ToString() + ";";
                str += Utils.TAG_AUTHENTICATIONTYPE + "=" + AuthenticationType.ToString() + ";";
                str += Utils.TAG_LOGFILE + "=" + LogFile + ";";
                str += Utils.TAG_PIPELINING + "=" + Pipelining.ToString() + ";";
                str += Utils.TAG_CHUNKING + "=" + Chunking.ToString() + ";";
                str += Utils.TAG_RETAINSAMECONNECTION + "=" + RetainSameConnection.ToString() + ";";
                str += Utils.TAG_PROXYHOST + "=" + ProxyHost + ";";
                str += Utils.TAG_PROXYPORT + "=" + ProxyPort.ToString() + ";";
                str += Utils.TAG_PROXYUSER + "=" + ProxyUser + ";";

#pragma warning disable 0618
                // Credentials go only into the internal copy: the password, the user with each
                // semicolon replaced by Utils.ESCAPE_SEMICOLON so it cannot end its field early,
                // and the proxy password. CS0618, the obsolete-member warning, is silenced around
                // this escaping.
                m_connectionString = str
                    + Utils.TAG_TOKENPWD + "=" + ServerPassword + ";"
                    + Utils.TAG_TOKENUSER + "=" + ServerUser.Replace(Constants.SEMICOLON, Utils.ESCAPE_SEMICOLON) + ";"
                    + Utils.TAG_PROXYPASSWORD + "=" + ProxyPassword + ";";
#pragma warning restore 0618

                // The returned string carries no user or password fields.
                return str;
            }
            set
            {
                // The raw value is kept in the field because SetProperties parses
                // m_connectionString, not its own arguments, whenever the field is non-empty.
                m_connectionString = value;
                if (m_connectionString == null)
                {
                    m_connectionString = string.Empty;
                }

                // Every argument equals the "not given" marker SetProperties checks for (Unsecure,
                // empty strings, port 25, the default timeout, Auto, true and proxy port 0). So
                // for a null or empty string no property changes.
                SetProperties(
                    SmtpConnectionManager.ConnectionTypes.Unsecure,
                    string.Empty,
                    25,
                    string.Empty,
                    string.Empty,
                    Consts.DefaultServerTimeout,
                    SmtpConnectionManager.AuthenticationTypes.Auto,
                    string.Empty, 
                    true,
                    true,
                    true,
                    string.Empty,
                    Consts.DefaultProxyPort, 
                    string.Empty,
                    string.Empty);
            }
        }

        /// <summary>
        /// ConnectionType returns the connection type, defined by ConnectionTypes enum
        /// </summary>
        public SmtpConnectionManager.ConnectionTypes ConnectionType
        {
            get { return m_connectionType; }
            set { m_connectionType = value; }
        }

        /// <summary>
        /// AuthenticationType returns the authentication type, defined by AuthenticationTypes enum
        /// </summary>
        public SmtpConnectionManager.AuthenticationTypes AuthenticationType
        {
            get { return m_authenticationType; }
            set { m_authenticationType = value; }
        }

        /// <summary>
        /// Set properties to the SmtpConnection object
        /// </summary>
        private void SetProperties(
            SmtpConnectionManager.ConnectionTypes connectionType,
            string serverHost,
            int serverPort,
            string serverUser,
            string serverPassword,
            int serverTimeout,
            SmtpConnectionManager.AuthenticationTypes authenticationType,
            string logFile,
            bool retainSameConnection,
            bool pipelining,
            bool chunking,
            string proxyHost,
            int proxyPort,
            string proxyUser,
            string proxyPassword)
        {

            // Non-empty string: every tag is read from m_connectionString and the arguments are
            // ignored. Empty: each argument replaces its property only when it differs from its
            // marker value.
            if ((m_connectionString != null) && (m_connectionString != string.Empty))
            {
                // Enum.Parse expects the member name the getter writes; an unknown name throws
                // ArgumentException.
                ConnectionType = (SmtpConnectionManager.ConnectionTypes)Enum.Parse(typeof(SmtpConnectionManager.ConnectionTypes), Utils.GetParameter(m_connectionString, Utils.TAG_CONNECTIONTYPE, ConnectionType));
                ServerHost = Utils.GetParameter(m_connectionString, Utils.TAG_SERVERHOST, ServerHost);
                // Convert.ToInt32 throws when the stored text is not a number; the same holds for
                // the timeout and proxy port below.
                ServerPort = Convert.ToInt32(Utils.GetParameter(m_connectionString, Utils.TAG_SERVERPORT, ServerPort));
                TokenStoreType = Utils.GetParameter(m_connectionString, Utils.TAG_TOKENSTORETYPE, TokenStoreType);
                // The user comes from TAG_TOKENUSER, which the getter writes only into the
                // internal copy. Its escaped semicolons are turned back into real ones.
                string u = Utils.GetParameter(m_connectionString, Utils.TAG_TOKENUSER, ServerUser);
#pragma warning disable 0618
                ServerUser = u.Replace(Utils.ESCAPE_SEMICOLON, Constants.SEMICOLON);
#pragma warning restore 0618

                TokenId = Utils.GetParameter(m_connectionString, Utils.TAG_TOKENID, TokenId);
                ServerPassword = Utils.GetParameter(m_connectionString, Utils.TAG_TOKENPWD, ServerPassword);
                ServerTimeout = Convert.ToInt32(Utils.GetParameter(m_connectionString, Utils.TAG_SERVERTIMEOUT, ServerTimeout));

                AuthenticationType = (SmtpConnectionManager.AuthenticationTypes)Enum.Parse(typeof(SmtpConnectionManager.AuthenticationTypes), Utils.GetParameter(m_connectionString, Utils.TAG_AUTHENTICATIONTYPE, AuthenticationType));
                LogFile = Utils.GetParameter(m_connectionString, Utils.TAG_LOGFILE, LogFile);
                // Convert.ToBoolean accepts the "True" and "False" text that bool.ToString wrote.
                Pipelining = Convert.ToBoolean(Utils.GetParameter(m_connectionString, Utils.TAG_PIPELINING, Pipelining));
                Chunking = Convert.ToBoolean(Utils.GetParameter(m_connectionString, Utils.TAG_CHUNKING, Chunking));                
                RetainSameConnection = Convert.ToBoolean(Utils.GetParameter(m_connectionString, Utils.TAG_RETAINSAMECONNECTION, RetainSameConnection));
                ProxyHost = Utils.GetParameter(m_connectionString, Utils.TAG_PROXYHOST, ProxyHost);
                ProxyPort = Convert.ToInt32(Utils.GetParameter(m_connectionString, Utils.TAG_PROXYPORT, ProxyPort));
                ProxyUser = Utils.GetParameter(m_connectionString, Utils.TAG_PROXYUSER, ProxyUser);
                ProxyPassword = Utils.GetParameter(m_connectionString, Utils.TAG_PROXYPASSWORD, ProxyPassword);
            }
            else
            {
                // Markers mean "keep the current value". For example, serverPort 587 replaces
                // ServerPort while 25 leaves it as is. TokenStoreType and TokenId have no argument
                // and are untouched on this path.
                ConnectionType = (connectionType == SmtpConnectionManager.ConnectionTypes.Unsecure) ? this.ConnectionType : connectionType;
                ServerHost = ((serverHost == null) || (serverHost == string.Empty)) ? ServerHost : serverHost;
                ServerPort = (serverPort == 25) ? ServerPort : serverPort;
                ServerUser = ((serverUser == null) || (serverUser == string.Empty)) ? ServerUser : serverUser;
                ServerPassword = ((serverPassword == null) || (serverPassword == string.Empty)) ? ServerPassword : serverPassword;
                ServerTimeout = (serverTimeout == Consts.DefaultServerTimeout) ? ServerTimeout : serverTimeout;
                AuthenticationType = (authenticationType == SmtpConnectionManager.AuthenticationTypes.Auto) ? AuthenticationType : authenticationType;
                LogFile = ((logFile == null) || (logFile == string.Empty)) ? LogFile : logFile;
                // For booleans only false is applied; true keeps the current value.
                Pipelining = (pipelining == true) ? Pipelining : pipelining;
                Chunking = (chunking == true) ? Chunking : chunking;
                RetainSameConnection = (retainSameConnection == true) ? RetainSameConnection : retainSameConnection;
                ProxyHost = ((proxyHost == null) || (proxyHost == string.Empty)) ? ProxyHost : proxyHost;
                ProxyPort = (proxyPort == Consts.DefaultProxyPort) ? ProxyPort : proxyPort;
                ProxyUser = ((proxyUser == null) || (proxyUser == string.Empty)) ? ProxyUser : proxyUser;
                ProxyPassword = ((proxyPassword == null) || (proxyPassword == string.Empty)) ? ProxyPassword : proxyPassword;
            }
        }

        /// <summary>
        /// Check that the properties required for the selected authentication are set.
        /// </summary>
        /// <param name="errorText"></param>
        /// <returns></returns>
        private bool CheckRequiredProperties(ref string errorText)
        {

            // Starts false. Each branch either sets errorText and leaves it false, or sets it
            // true, so errorText holds the first problem found.
            bool success = false;

            #region validation
            // A host is required for every authentication type.
            if (string.IsNullOrEmpty(ServerHost))
            {
                errorText = Res.Connections.InvalidServerHost;
            }
            else if (AuthenticationType == SmtpConnectionManager.AuthenticationTypes.GoogleOAuth2 ||
                     AuthenticationType == SmtpConnectionManager.AuthenticationTypes.MicrosoftOAuth2)
            {
                // Check authorization dependent authentication properties
                if (string.IsNullOrEmpty(TokenStoreType))
                {
                    // The OAuth types need a token store, since NewConnection hands these
                    // properties to the REST connection.
                    errorText = Res.Connections.InvalidTokenStoreType;
                }
                else
                {
                    // File store: ServerUser and ServerPassword must both be set. String equality
                    // here is ordinal and case-sensitive.
                    if (TokenStoreType == Utils.TknsFile)
                    {
                        if (string.IsNullOrEmpty(ServerUser))
                        {
                            errorText = Res.Connections.InvalidTokenFile;
                        }
                        else if (string.IsNullOrEmpty(ServerPassword))
                        {
                            errorText = Res.Connections.InvalidTokenPwd;
                        }
                        else
                        {
                            success = true;
                        }
                    }
                    else if (TokenStoreType == Utils.TknsSQL)
                    {
                        // SQL store: ServerUser, TokenId and ServerPassword must all be set,
                        // checked in that order.
                        if (string.IsNullOrEmpty(ServerUser))
                        {
                            errorText = Res.Connections.InvalidTokenConnectionString;
                        }
                        else if (string.IsNullOrEmpty(TokenId))
                        {
                            errorText = Res.Connections.InvalidTokenName;
                        }
                        else if (string.IsNullOrEmpty(ServerPassword))
                        {
                            errorText = Res.Connections.InvalidTokenPwd;
                        }
                        else
                        {
                            success = true;
                        }
                    }
                    else
                    {
                        // Any other non-empty store type fails, for example a value that differs
                        // from Utils.TknsSQL only in letter case.
                        errorText = Res.Connections.InvalidTokenStoreType;
                    }
                }
            }
            else
            {
                // Password-based, Auto and NoAuthentication types need nothing beyond the host;
                // user and password may be empty here.
                success = true;
            }
            #endregion

            return success;
        }

        #endregion


        /// <summary>
        /// NewConnection - new connection
        /// </summary>
        /// <returns>Smtp</returns>
        private Rebex.Net.Smtp NewConnection()
        {
            Rebex.Net.Smtp smtp = new Rebex.Net.Smtp();
            string errorText = string.Empty;

            // Validation runs before any network activity, and the error text becomes the
            // exception message.
            if (!CheckRequiredProperties(ref errorText))
            {
                throw new Exception(errorText);
            }

            // Rebex takes milliseconds: the default 100 seconds becomes 100,000.
            smtp.Timeout = ServerTimeout * 1000;

            #region setup connection

            // A proxy is used only when ProxyHost is set. The connection is tunnelled through HTTP
            // CONNECT with Basic authentication.
            if (!String.IsNullOrEmpty(ProxyHost))
            {
                NetworkCredential cr = null;
                // Without ProxyUser no proxy credentials are sent, even if ProxyPassword is set.
                if (!String.IsNullOrEmpty(ProxyUser))
                {
                    cr = new NetworkCredential(ProxyUser, ProxyPassword);
                }

                smtp.Proxy = new Rebex.Net.Proxy()
                {
                    ProxyType = Rebex.Net.ProxyType.HttpConnect,
                    AuthenticationMethod = Rebex.Net.ProxyAuthentication.Basic,
                    Host = ProxyHost,
                    Port = ProxyPort,
                    Credentials = cr
                };
            }

            // Stays None for Unsecure, which gives a plain, unencrypted connection.
            SslMode sslMode = SslMode.None;

            // Each secure case sets the same allowed TLS versions and an SSL mode, then jumps with
            // goto case to Unsecure, which holds the shared connect and login code. The SSL and
            // TLS names of each mode are configured identically.
            switch (this.ConnectionType)
            {
                case SmtpConnectionManager.ConnectionTypes.ExplicitSSL:
                    smtp.Settings.SslAllowedVersions = TlsVersion.TLS10 | TlsVersion.TLS11 | TlsVersion.TLS12 | TlsVersion.TLS13;
                    sslMode = SslMode.Explicit;
                    goto case SmtpConnectionManager.ConnectionTypes.Unsecure;
                case SmtpConnectionManager.ConnectionTypes.ImplicitSSL:
                    smtp.Settings.SslAllowedVersions = TlsVersion.TLS10 | TlsVersion.TLS11 | TlsVersion.TLS12 | TlsVersion.TLS13;
                    sslMode = SslMode.Implicit;
                    goto case SmtpConnectionManager.ConnectionTypes.Unsecure;
                case SmtpConnectionManager.ConnectionTypes.ExplicitTLS:
                    smtp.Settings.SslAllowedVersions = TlsVersion.TLS10 | TlsVersion.TLS11 | TlsVersion.TLS12 | TlsVersion.TLS13;
                    sslMode = SslMode.Explicit;
                    goto case SmtpConnectionManager.ConnectionTypes.Unsecure;
                case SmtpConnectionManager.ConnectionTypes.ImplicitTLS:
                    smtp.Settings.SslAllowedVersions = TlsVersion.TLS10 | TlsVersion.TLS11 | TlsVersion.TLS12 | TlsVersion.TLS13;
                    sslMode = SslMode.Implicit;
                    goto case SmtpConnectionManager.ConnectionTypes.Unsecure;
                case SmtpConnectionManager.ConnectionTypes.Unsecure:

                    // Select authentication
                    SmtpAuthentication smtpAuthentication = SmtpAuthentication.Auto;

                    // Likewise, each authentication case only picks the Rebex mechanism and jumps
                    // to the Auto case. Both OAuth types map to OAuth20, and any unlisted value
                    // reaches default and throws.
                    switch (AuthenticationType)
                    {
                        case SmtpConnectionManager.AuthenticationTypes.Plain:
                            smtpAuthentication = SmtpAuthentication.Plain;
                            goto case SmtpConnectionManager.AuthenticationTypes.Auto;
                        case SmtpConnectionManager.AuthenticationTypes.DigestMD5:
                            smtpAuthentication = SmtpAuthentication.DigestMD5;
                            goto case SmtpConnectionManager.AuthenticationTypes.Auto;
                        case SmtpConnectionManager.AuthenticationTypes.CramMD5:
                            smtpAuthentication = SmtpAuthentication.CramMD5;
                            goto case SmtpConnectionManager.AuthenticationTypes.Auto;
                        case SmtpConnectionManager.AuthenticationTypes.Login:
                            smtpAuthentication = SmtpAuthentication.Login;
                            goto case SmtpConnectionManager.AuthenticationTypes.Auto;
                        case SmtpConnectionManager.AuthenticationTypes.Ntlm:
                            smtpAuthentication = SmtpAuthentication.Ntlm;
                            goto case SmtpConnectionManager.AuthenticationTypes.Auto;
                        case SmtpConnectionManager.AuthenticationTypes.GssApi:
                            smtpAuthentication = SmtpAuthentication.GssApi;
                            goto case SmtpConnectionManager.AuthenticationTypes.Auto;
                        case SmtpConnectionManager.AuthenticationTypes.GoogleOAuth2:
                        case SmtpConnectionManager.AuthenticationTypes.MicrosoftOAuth2:
                            smtpAuthentication = SmtpAuthentication.OAuth20;
                            goto case SmtpConnectionManager.AuthenticationTypes.Auto;
                        // Auto keeps SmtpAuthentication.Auto for Rebex to choose. NoAuthentication
                        // also lands here but skips the login below.
                        case SmtpConnectionManager.AuthenticationTypes.Auto:
                        case SmtpConnectionManager.AuthenticationTypes.NoAuthentication:

                            // Clearing the flag bit with &= ~ leaves the other enabled extensions
                            // as they were.
                            if (!Pipelining)
                            {
                                smtp.EnabledExtensions &= ~SmtpExtensions.Pipelining;
                            }

                            if (!Chunking)
                            {
                                smtp.EnabledExtensions &= ~SmtpExtensions.Chunking;
                            }

                            // Everything that can fail after the log writer is attached sits in
                            // this try, so the catch can release both the session and the log
                            // file.
                            try
                            {
                                if (!string.IsNullOrEmpty(LogFile))
                                {
                                    smtp.LogWriter = new FileLogWriter(LogFile, LogLevel.Debug);
                                }

                                // Connects before any login. With Explicit mode Rebex upgrades the
                                // plain connection, and with Implicit mode TLS starts at once.
                                smtp.Connect(ServerHost, ServerPort, sslMode);

                                if (this.AuthenticationType != SmtpConnectionManager.AuthenticationTypes.NoAuthentication)
                                {
                                    if (smtpAuthentication == SmtpAuthentication.OAuth20)
                                    {
                                        // The REST connection is kept in a field because
                                        // RenewAccessTokenIfRequired later reads the token expiry
                                        // from it.
                                        m_gmailHttpConnection = GetRestConnection(this.AuthenticationType);

                                        // The OAuth types reuse the SMTP settings: ServerUser as
                                        // the token store and ServerPassword as its password.
                                        m_gmailHttpConnection.TokenStoreType = TokenStoreType;
                                        m_gmailHttpConnection.TokenStore = ServerUser;
                                        m_gmailHttpConnection.TokenId = TokenId;
                                        m_gmailHttpConnection.TokenPassword = ServerPassword;
                                        m_gmailHttpConnection.Connect();

                                        // A test request goes through the REST connection before
                                        // its token is read.
                                        m_gmailHttpConnection.SendTestRequest();

                                        // AccessToken
                                        object at = m_gmailHttpConnection.Token[Utils.ATTR_ACCESSTOKEN];

                                        // Receives the mailbox address that is sent together with
                                        // the access token.
                                        string l;
                                        if (this.AuthenticationType == SmtpConnectionManager.AuthenticationTypes.GoogleOAuth2)
                                        {
                                            // Google doesn't provide a direct way to get user login. Generate an email request.
                                            l = (m_gmailHttpConnection.ExecuteRequest<ObjectInstance>(
                                                m_gmailHttpConnection.SetupRequest(new WelreRio.Rest.Configuration.RestRequest() { Url = Utils.GMAIL_EMAIL_URL },
                                                new Hashtable())))
                                                [Utils.GMAIL_EMAIL_ATTR] as string;

                                        }
                                        else
                                        {
                                            // Microsoft gives it in the token
                                            l = Utils.GetEmailFromAzureJWT(at.ToString());
                                            if (string.IsNullOrEmpty(l))
                                            {
                                                // jwt doesn't contain it, use explicit query
                                                l = (m_gmailHttpConnection.ExecuteRequest<ObjectInstance>(
                                                    m_gmailHttpConnection.SetupRequest(new WelreRio.Rest.Configuration.RestRequest() { Url = Utils.MICROSOFT_PROFILE_URL },
                                                    new Hashtable())))
                                                    [Utils.MICROSOFT_PROFILE_ATTR] as string;
                                            }
                                        }

                                        // The formatted text combines the address, the 0x01
                                        // separator character and the access token. It is
                                        // Base64-encoded from ASCII bytes and passed as the single
                                        // credential of the OAuth20 login.
                                        string plain = string.Format(Utils.TAG_AUTHPLAIN, l, '\x01', at);
                                        smtp.Login(Convert.ToBase64String(Encoding.ASCII.GetBytes(plain)), smtpAuthentication);
                                    }
                                    else
                                    {
                                        // Without ServerUser only the mechanism is passed, with no
                                        // user or password.
                                        if (string.IsNullOrEmpty(ServerUser))
                                        {
                                            smtp.Login(smtpAuthentication);
                                        }
                                        else
                                        {
                                            smtp.Login(ServerUser, ServerPassword, smtpAuthentication);
                                        }
                                    }
                                }
                            }
                            catch
                            {
                                // On any failure the half-built session and its log writer are
                                // released, then throw; rethrows the original exception with its
                                // stack trace.
                                smtp.Dispose();
                                if (smtp.LogWriter != null)
                                {
                                    ((IDisposable)smtp.LogWriter).Dispose();
                                    smtp.LogWriter = null;
                                }
                                throw;
                            }
                            // Only a session that has connected, and logged in unless
                            // NoAuthentication is set, is returned.
                            return smtp;
                        default:
                            // Reached for any authentication value not listed above.
                            throw new Exception(Res.Connections.ErrInvalidAuthType);
                    }

                default:
                    // Reached for any connection type not listed above, including an out-of-range
                    // integer stored through the interface.
                    throw new Exception(Res.Connections.ErrInvalidConnectionType);
            }
            #endregion
        }

        /// <summary>
        /// Renew access token.
        /// </summary>
        private void RenewAccessTokenIfRequired()
        {
            // Renew token for refresh_token type of the token.
            if ((AuthenticationType == SmtpConnectionManager.AuthenticationTypes.GoogleOAuth2 ||
                 AuthenticationType == SmtpConnectionManager.AuthenticationTypes.MicrosoftOAuth2) &&
                DateTime.UtcNow >= ((DateInstance)m_gmailHttpConnection.Token[Utils.ATTR_EXPIRESAT]).Value)
            {
                // The condition reads the expiry from m_gmailHttpConnection, so for the OAuth
                // types it relies on NewConnection having set that field.
                lock (this)
                {
                    // Close runs with RetainSameConnection forced to false, and the caller's
                    // setting is restored afterwards.
                    bool retainSameConnection = this.RetainSameConnection;
                    this.RetainSameConnection = false;
                    Close();
                    this.RetainSameConnection = retainSameConnection;
                    // Connect builds a new session, repeating the OAuth login through a new REST
                    // connection, only if m_smtp is null once Close returns.
                    Connect();
                }
            }
        }

        /// <summary>
        /// Retrieve Rest connection for the given authentication type.
        /// </summary>
        /// <param name="authenticationType"></param>
        /// <returns></returns>
        internal static WelreRio.Rest.Connection GetRestConnection(SmtpConnectionManager.AuthenticationTypes authenticationType)
        {
            WelreRio.Rest.Connection conn = new WelreRio.Rest.Connection(true);
            // Any type other than GoogleOAuth2 gets the Microsoft configuration.
            conn.InitConfigurationFromXml(authenticationType == SmtpConnectionManager.AuthenticationTypes.GoogleOAuth2 ?
                Res.Connections.GmailRcm :
                Res.Connections.MSMailRcm);
            // The host comes from the loaded configuration's service endpoint, so
            // InitConfigurationFromXml must run first.
            conn.ServerHost = conn.GetConfiguration().Service.EndPoint;
            return conn;
        }
    }
}
