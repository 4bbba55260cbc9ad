/*
 * Holds the settings for one Jabber (XMPP) session and opens, reuses and closes a single
 * JabberClient built from them. Settings arrive either one by one through properties or as a
 * semicolon-separated KEY=value string that SetConnectionAttributes parses. The ConnectionString
 * getter writes them back without passwords and keeps a full copy with passwords in
 * m_connectionString. Connect serialises callers on the instance lock; when the client is not
 * running, DoConnect validates the settings, copies them onto the client, starts the connection
 * and blocks on an AutoResetEvent until OnAuthenticate or the error handler signals it or the
 * timeout passes. Close leaves the session open while RetainSameConnection is true, so a retained
 * session ends only with Dispose.
 */
namespace WelreRio.SqlServer.SSIS
{
    #region Using...
    using System;
    using System.Threading;
    using jabber;
    using jabber.client;
    using jabber.connection;
    #endregion

    internal sealed class JabberConnection : IDisposable, IJabberConnection
    {
        #region Constants

        /// <summary>
        /// 5222 is the standard XMPP client port and 1080 the usual SOCKS port. These three
        /// defaults are also what SetConnectionAttributes treats as "not given" when no connection
        /// string is set.
        /// </summary>
        public const int DefaultServerPort = 5222;
        public const int DefaultProxyPort = 1080;
        /// <summary>
        /// In seconds; DoConnect multiplies it by 1000 for the wait.
        /// </summary>
        public const int DefaultServerTimeout = 30;

        #endregion

        #region Variables...

        /// <summary>
        /// Full settings string including PWD and PROXY_PWD. Each ConnectionString get refreshes
        /// it, and SetConnectionAttributes parses it. It is internal so JabberConnectionManager can
        /// copy it, passwords included, into a fresh instance.
        /// </summary>
        internal string m_connectionString = string.Empty;

        private JabberClient m_jabberClient;
        /// <summary>
        /// Starts unsignalled. DoConnect resets it before each attempt, and OnAuthenticate or the
        /// error handler sets it to release the wait.
        /// </summary>
        private AutoResetEvent m_handle = new AutoResetEvent(false);
        /// <summary>
        /// First error of the current attempt; DoConnect clears it before connecting.
        /// </summary>
        private Exception m_exception = null;

        private string m_serverUser = string.Empty;
        private string m_serverPassword = string.Empty;
        private int m_serverTimeout = DefaultServerTimeout;
        private string m_networkHost = string.Empty;
        private int m_serverPort = DefaultServerPort;
        private bool m_usePlainText = false;
        private bool m_useSSL = false;
        private JabberConnectionManager.ConnectionTypes m_connectionType = JabberConnectionManager.ConnectionTypes.Socket;
        private string m_pollingURL = string.Empty;
        /// <summary>
        /// True keeps one client open across Close calls; see Close and this property's setter.
        /// </summary>
        private bool m_retainSameConnection = true;
        private JabberConnectionManager.ProxyTypes m_proxyType = JabberConnectionManager.ProxyTypes.None;
        private string m_proxyHost = string.Empty;
        private int m_proxyPort = DefaultProxyPort;
        private string m_proxyUser = string.Empty;
        private string m_proxyPassword = string.Empty;

        #endregion

        #region Constructor...

        public JabberConnection()
        {
            m_jabberClient = new JabberClient();
            // The handlers are attached once for the client's lifetime, and every DoConnect reuses
            // the same client and the same handlers.
            m_jabberClient.OnInvalidCertificate += new System.Net.Security.RemoteCertificateValidationCallback(OnInvalidCertificate);
            m_jabberClient.OnAuthenticate += new bedrock.ObjectHandler(OnAuthenticate);
            // The first error is recorded so DoConnect can rethrow it. Any error releases the
            // wait, and the first error is still the one reported.
            m_jabberClient.OnError += delegate(object sender, Exception ex)
            {
                if (m_exception == null)
                    m_exception = ex;
                m_handle.Set();
            };
        }

        #endregion

        #region IDispoable...
        public void Dispose()
        {
            // Closes a running client before disposing it whatever RetainSameConnection says, so
            // this is where a retained session ends.
            if (IsConnected())
                m_jabberClient.Close();
            m_jabberClient.Dispose();
        }
        #endregion

        #region Connect...
        public object Connect()
        {
            // The lock makes check-and-connect atomic, so two concurrent callers cannot both run
            // DoConnect. The second waits, then finds the client running and receives it as is.
            lock (this)
            {
                if (!IsConnected())
                    DoConnect();
                // Returns the underlying JabberClient typed as object, whether it was just
                // connected or was already running.
                return m_jabberClient;
            }
        }
        #endregion

        #region Close...
        public void Close()
        {
            // With RetainSameConnection true this does nothing, leaving the session open for the
            // next Connect.
            if (!RetainSameConnection)
            {
                lock (this)
                {
                    if (IsConnected())
                        m_jabberClient.Close();
                }
            }
        }
        #endregion

        #region IsConnected
        public bool IsConnected()
        {
            // Reads the non-public m_stateCurrent member declared on JabberClient's base type
            // through reflection and compares it by reference with the RunningState singleton. Any
            // other state reads as not connected.
            return m_jabberClient.GetType().BaseType.InvokeMember(
                "m_stateCurrent",
                System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.GetProperty,
                null,
                m_jabberClient,
                new object[] { })
                ==
                RunningState.Instance;
        }
        #endregion

        #region Properties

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
                return m_serverPassword;
            }
            set
            {
                m_serverPassword = value;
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

        public string NetworkHost
        {
            get
            {
                return m_networkHost;
            }
            set
            {
                m_networkHost = value;
                // Stored trimmed, so " host " becomes "host".
                m_networkHost = m_networkHost.Trim();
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

        public bool UsePlainText
        {
            get
            {
                return m_usePlainText;
            }
            set
            {
                m_usePlainText = value;
            }
        }

        public bool UseSSL
        {
            get
            {
                return m_useSSL;
            }
            set
            {
                m_useSSL = value;
            }
        }

        /// <summary>
        /// Explicit interface view of ConnectionType as its enum number (Socket 0, HTTP_Polling 1,
        /// HTTP_Binding 2). An int outside those values is stored unchecked and matches no case in
        /// DoConnect's switch, which then leaves the client's connection type as it was.
        /// </summary>
        int IJabberConnection.ConnectionType
        {
            get
            {
                return (int)m_connectionType;
            }
            set
            {
                m_connectionType = (JabberConnectionManager.ConnectionTypes)value;
            }
        }

        public string PollingURL
        {
            get
            {
                return m_pollingURL;
            }
            set
            {
                m_pollingURL = value;
            }
        }

        public bool RetainSameConnection
        {
            get
            {
                return m_retainSameConnection;
            }
            set
            {
                m_retainSameConnection = value;
                // Applies at once: switching to false closes a running client now, while true
                // makes the Close call do nothing. Parsing a connection string also runs this
                // setter.
                Close();
            }
        }

        int IJabberConnection.ProxyType
        {
            get
            {
                return (int)m_proxyType;
            }
            set
            {
                m_proxyType = (JabberConnectionManager.ProxyTypes)value;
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
                m_proxyHost = m_proxyHost.Trim();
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
        #endregion

        #region ConnectionString...
        public string ConnectionString
        {
            get
            {
                #region Prepare connection string
                // Inside this class ConnectionType and ProxyType resolve to the enum-typed
                // properties, so the string holds names such as CONNECTION_TYPE=Socket, which
                // Enum.Parse in SetConnectionAttributes reads back. Each group ends with an extra
                // ';'.
                string s =
                    @"USER=" + ServerUser + @";" +
                    @"TIMEOUT=" + ServerTimeout + @";" +
                    @"HOST=" + NetworkHost + @";" +
                    @"PORT=" + ServerPort + @";" +
                    @"PLAIN_TEXT=" + UsePlainText.ToString() + @";" +
                    @"SSL=" + UseSSL.ToString() + @";" +
                    @"CONNECTION_TYPE=" + ConnectionType + @";" +
                    @"POLLING_URL=" + PollingURL + @";" +
                    @"RETAIN_SAME_CONNECTION=" + RetainSameConnection.ToString() + @";" +
                    @";"
                ;
                s +=
                    @"PROXY_TYPE=" + ProxyType + @";" +
                    @"PROXY_HOST=" + ProxyHost + @";" +
                    @"PROXY_PORT=" + ProxyPort + @";" +
                    @"PROXY_USER=" + ProxyUser + @";" +
                    @";";
                // m_connectionString receives the same text plus PWD and PROXY_PWD, but only s,
                // without passwords, is returned. Each read therefore hides the passwords from
                // callers and also refreshes the full copy that AcquireConnection relies on.
                m_connectionString =
                    s +
                    @"PWD=" + ServerPassword + @";" +
                    @"PROXY_PWD=" + ProxyPassword + @";" +
                    @";";
                #endregion
                return s;
            }
            set
            {
                // A null value is stored as empty, which sends SetConnectionAttributes into its
                // else branch.
                m_connectionString = value;
                if (m_connectionString == null)
                    m_connectionString = string.Empty;
                // Passes the defaults. In the else branch every argument then equals its "not
                // given" marker, so nothing changes. With a non-empty string the arguments are
                // ignored and every key is read from m_connectionString.
                SetConnectionAttributes(
                    string.Empty,
                    string.Empty,
                    DefaultServerTimeout,
                    string.Empty,
                    DefaultServerPort,
                    false,
                    false,
                    JabberConnectionManager.ConnectionTypes.Socket,
                    string.Empty,
                    true,
                    JabberConnectionManager.ProxyTypes.None,
                    string.Empty,
                    DefaultProxyPort,
                    string.Empty,
                    string.Empty);
            }
        }
        #endregion

        #region ProxyType...
        public JabberConnectionManager.ProxyTypes ProxyType
        {
            get
            {
                return m_proxyType;
            }
            set
            {
                m_proxyType = value;
            }
        }
        #endregion

        #region ConnectionType...
        public JabberConnectionManager.ConnectionTypes ConnectionType
        {
            get
            {
                return m_connectionType;
            }
            set
            {
                m_connectionType = value;
            }
        }
        #endregion

        #region SetConnectionAttributes()
        private void SetConnectionAttributes(
            string server_user,
            string server_password,
            int server_timeout,
            string network_host,
            int server_port,
            bool use_plain_text,
            bool use_ssl,
            JabberConnectionManager.ConnectionTypes connection_type,
            string polling_url,
            bool retain_same_connection,
            JabberConnectionManager.ProxyTypes proxy_type,
            string proxy_host,
            int proxy_port,
            string proxy_user,
            string proxy_password)
        {
            // Each lookup passes the key together with the property's current value. The
            // assignments go through the property setters, so RetainSameConnection=False can close
            // a running client in the middle of parsing.
            if (!string.IsNullOrEmpty(m_connectionString))
            {
                ServerUser = Utils.GetParameter(m_connectionString, @"USER", ServerUser);
                ServerPassword = Utils.GetParameter(m_connectionString, @"PWD", ServerPassword);
                // A non-numeric TIMEOUT, PORT or PROXY_PORT such as "abc" makes Convert throw a
                // FormatException out of the ConnectionString setter.
                ServerTimeout = Convert.ToInt32(Utils.GetParameter(m_connectionString, @"TIMEOUT", ServerTimeout));
                NetworkHost = Utils.GetParameter(m_connectionString, @"HOST", NetworkHost);
                ServerPort = Convert.ToInt32(Utils.GetParameter(m_connectionString, @"PORT", ServerPort));
                UsePlainText = Convert.ToBoolean(Utils.GetParameter(m_connectionString, @"PLAIN_TEXT", UsePlainText));
                UseSSL = Convert.ToBoolean(Utils.GetParameter(m_connectionString, @"SSL", UseSSL));
                // Enum.Parse accepts the names the getter writes, e.g. "Socket", and also numeric
                // strings such as "1".
                ConnectionType = (JabberConnectionManager.ConnectionTypes)
                    Enum.Parse(typeof(JabberConnectionManager.ConnectionTypes), Utils.GetParameter(m_connectionString, @"CONNECTION_TYPE", ConnectionType));
                PollingURL = Utils.GetParameter(m_connectionString, @"POLLING_URL", PollingURL);
                RetainSameConnection = Convert.ToBoolean(Utils.GetParameter(m_connectionString, @"RETAIN_SAME_CONNECTION", RetainSameConnection));
                ProxyType = (JabberConnectionManager.ProxyTypes)Enum.Parse(typeof(JabberConnectionManager.ProxyTypes), Utils.GetParameter(m_connectionString, @"PROXY_TYPE", ProxyType));
                ProxyHost = Utils.GetParameter(m_connectionString, @"PROXY_HOST", ProxyHost);
                ProxyPort = Convert.ToInt32(Utils.GetParameter(m_connectionString, @"PROXY_PORT", ProxyPort));
                ProxyUser = Utils.GetParameter(m_connectionString, @"PROXY_USER", ProxyUser);
                ProxyPassword = Utils.GetParameter(m_connectionString, @"PROXY_PWD", ProxyPassword);
            }
            else
            {
                // Without a connection string, an argument replaces the current value only when it
                // differs from its marker. Empty strings, the default timeout and ports, false
                // flags, enum value 0 and true for RetainSameConnection all mean "keep". So an
                // explicit Socket or None, or a timeout of exactly 30, cannot be set through this
                // branch.
                ServerUser = string.IsNullOrEmpty(server_user) ? ServerUser : server_user;
                ServerPassword = string.IsNullOrEmpty(server_password) ? ServerPassword : server_password;
                ServerTimeout = (server_timeout == DefaultServerTimeout) ? ServerTimeout : server_timeout;
                NetworkHost = string.IsNullOrEmpty(network_host) ? NetworkHost : network_host;
                ServerPort = (server_port == DefaultServerPort) ? ServerPort : server_port;
                UsePlainText = !use_plain_text ? UsePlainText : use_plain_text;
                UseSSL = !use_ssl ? UseSSL : use_ssl;
                ConnectionType = (int)connection_type == 0 ? ConnectionType : connection_type;
                PollingURL = string.IsNullOrEmpty(polling_url) ? PollingURL : polling_url;
                // Inverted sense: only false is applied; true keeps the current value.
                RetainSameConnection = retain_same_connection ? RetainSameConnection : retain_same_connection;
                ProxyType = (int)proxy_type == 0 ? ProxyType : proxy_type;
                ProxyHost = string.IsNullOrEmpty(proxy_host) ? ProxyHost : proxy_host;
                ProxyPort = (proxy_port == DefaultProxyPort) ? ProxyPort : proxy_port;
                ProxyUser = string.IsNullOrEmpty(proxy_user) ? ProxyUser : proxy_user;
                ProxyPassword = string.IsNullOrEmpty(proxy_password) ? ProxyPassword : proxy_password;
            }
        }
        #endregion

        #region CheckSettings...
        private bool CheckSettings(ref string msg)
        {
            bool ret = false;
            // Checks run in order and stop at the first failure, whose resource text goes into
            // msg. The user must pass Utils.CheckEmail, the password must be non-empty, and a
            // proxy host is required only when a proxy type other than None is chosen.
            if (!Utils.CheckEmail(ServerUser))
                msg = Res.Connections.InvalidServerUser;
            else if (string.IsNullOrEmpty(ServerPassword))
                msg = Res.Connections.InvalidServerPwd;
            else if (ProxyType != JabberConnectionManager.ProxyTypes.None)
            {
                if (string.IsNullOrEmpty(ProxyHost))
                    msg = Res.Connections.InvalidProxyHost;
                else
                    ret = true;
            }
            else
                ret = true;
            return ret;
        }
        #endregion

        #region OnInvalidCertificate...
        private bool OnInvalidCertificate(
            object sender,
            System.Security.Cryptography.X509Certificates.X509Certificate certificate,
            System.Security.Cryptography.X509Certificates.X509Chain chain,
            System.Net.Security.SslPolicyErrors sslPolicyErrors)
        {
            // Accepts a certificate only when it has no SSL policy errors, so a name mismatch, a
            // chain error or a missing certificate rejects it.
            return sslPolicyErrors == System.Net.Security.SslPolicyErrors.None;
        }
        #endregion

        #region OnAuthenticate...
        private void OnAuthenticate(object sender)
        {
            // Releases DoConnect's wait once the client reports a successful login.
            m_handle.Set();
        }
        #endregion

        #region DoConnect...
        private void DoConnect()
        {
            string msg = string.Empty;
            if (!CheckSettings(ref msg))
                throw new Exception(msg);

            // Set the following parameters:
            int j = ServerUser.IndexOf(@"@");
            m_jabberClient.Server = ServerUser.Substring(j + 1);
            m_jabberClient.User = ServerUser.Substring(0, j);
            m_jabberClient.Password = ServerPassword;
            m_jabberClient.NetworkHost = NetworkHost;
            m_jabberClient.Port = ServerPort;
            m_jabberClient.PlaintextAuth = UsePlainText;
            m_jabberClient.SSL = UseSSL;
            switch (ConnectionType)
            {
                case JabberConnectionManager.ConnectionTypes.Socket:
                    m_jabberClient.Connection = jabber.connection.ConnectionType.Socket;
                    break;
                case JabberConnectionManager.ConnectionTypes.HTTP_Polling:
                    m_jabberClient.Connection = jabber.connection.ConnectionType.HTTP_Polling;
                    break;
                case JabberConnectionManager.ConnectionTypes.HTTP_Binding:
                    m_jabberClient.Connection = jabber.connection.ConnectionType.HTTP_Binding;
                    break;
            }

            // Set through the client's string indexer under "polling.url". It is assigned for
            // every connection type, Socket included.
            m_jabberClient["polling.url"] = PollingURL;

            switch (ProxyType)
            {
                case JabberConnectionManager.ProxyTypes.None:
                    m_jabberClient.Proxy = jabber.connection.ProxyType.None;
                    break;
                case JabberConnectionManager.ProxyTypes.SOCKS4:
                    m_jabberClient.Proxy = jabber.connection.ProxyType.Socks4;
                    break;
                case JabberConnectionManager.ProxyTypes.SOCKS5:
                    m_jabberClient.Proxy = jabber.connection.ProxyType.Socks5;
                    break;
                case JabberConnectionManager.ProxyTypes.HTTP:
                    m_jabberClient.Proxy = jabber.connection.ProxyType.HTTP;
                    break;
            }
            // Proxy host, port and credentials are copied even when ProxyType is None.
            m_jabberClient.ProxyHost = ProxyHost;
            m_jabberClient.ProxyPort = ProxyPort;
            m_jabberClient.ProxyUsername = ProxyUser;
            m_jabberClient.ProxyPassword = ProxyPassword;

            // No auto presence
            m_jabberClient.AutoPresence = false;
            // No roster manager
            m_jabberClient.AutoRoster = false;
            m_jabberClient.AutoReconnect = -1;

            // Resetting the handle and clearing the error before Connect keeps a signal or error
            // left over from an earlier attempt from ending this wait early.
            m_handle.Reset();
            m_exception = null;
            try
            {
                m_jabberClient.Connect();
                // WaitOne returns when OnAuthenticate or an OnError sets the handle. ServerTimeout
                // is in seconds; the default of 30 becomes a wait of 30000 ms.
                if (!m_handle.WaitOne(ServerTimeout * 1000, false))
                {
                    // The wait timed out. An error recorded in the meantime is reported in
                    // preference to the generic timeout message.
                    if (m_exception != null)
                        throw m_exception;
                    else
                        throw new Exception(Res.Connections.ServerTimeoutExpired);
                }
                // The wait can also be released by an error without any authentication
                // having happened. In that case the recorded error is rethrown.
                if (m_jabberClient.IsAuthenticated == false)
                    throw m_exception;
            }
            catch (Exception)
            {
                // A failure after Connect has started closes the client, so the next Connect
                // starts from a stopped state. A CheckSettings failure throws before this try and
                // leaves the client untouched. The bare throw keeps the original stack trace.
                m_jabberClient.Close();

                throw;
            }
        }
        #endregion
    }
}
