/*
 * Wraps the jabber library's JabberClient as a configurable XMPP connection that opens only when
 * asked. Settings sit in plain fields exposed as properties and round-trip through a
 * semicolon-separated key=value string. The getter leaves both passwords out of the string it
 * returns but keeps a full copy in m_connectionString. Connect validates the settings, copies them
 * onto the client, starts it and blocks on an AutoResetEvent until the authenticate or error
 * callback signals it or the timeout passes. Connect and Close lock on the instance and consult
 * IsConnected, which reads the client's non-public State by reflection. Close disconnects only
 * when RetainSameConnection is false, so a retained connection stays open until Dispose.
 */
using System;
using System.Net.Security;
using jabber;
using jabber.client;
using jabber.connection;
using System.Threading;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// The IJabberConnection members ConnectionType and ProxyType are ints, cast to and from this
    /// class's enums with no range check, so any int is accepted.
    /// </summary>
    sealed class JabberConnection : IDisposable, IJabberConnection
    {
        /// <summary>
        /// These defaults also act as "not supplied" markers in SetProperties' else branch: an
        /// explicit value equal to its default is treated as absent there.
        /// </summary>
        public const int DefaultServerPort = 5222;
        public const int DefaultProxyPort = 1080;
        /// <summary>
        /// In seconds; DoConnect multiplies by 1000 for the wait, so the default 30 waits 30000 ms.
        /// </summary>
        public const int DefaultServerTimeout = 30;

        /// <summary>
        /// One client serves the whole lifetime of the instance; every DoConnect reconfigures and
        /// reuses it, and Dispose releases it.
        /// </summary>
        private JabberClient m_client;
        /// <summary>
        /// Signalled by OnAuthenticate or OnError; DoConnect blocks on it after starting the
        /// client.
        /// </summary>
        private AutoResetEvent m_event;
        /// <summary>
        /// Holds the first error reported during the current connect attempt; DoConnect clears it
        /// before each attempt.
        /// </summary>
        private Exception m_exception;

        private string m_server_user = string.Empty;
        private string m_server_pwd = string.Empty;

        private int m_server_timeout = DefaultServerTimeout;
        private string m_network_host = string.Empty;
        private int m_server_port = DefaultServerPort;
        private bool m_use_plain_text;
        private bool m_use_ssl;

        private JabberConnectionManager.ConnectionTypes m_connection_type;
        private string m_polling_url = string.Empty;
        /// <summary>
        /// Defaults to true, so Close does nothing until this is switched off.
        /// </summary>
        private bool m_retain_same_connection = true;    
        
        private JabberConnectionManager.ProxyTypes m_proxy_type;
        private string m_proxy_host = string.Empty;
        private int m_proxy_port = DefaultProxyPort;
        private string m_proxy_user = string.Empty;
        private string m_proxy_pwd = string.Empty;

        /// <summary>
        /// Holds either the last assigned connection string or, once the ConnectionString getter
        /// has run, the full string with both passwords. SetProperties parses it, and the manager
        /// copies it into new connections.
        /// </summary>
        internal string m_connectionString = string.Empty;

        public JabberConnection()
        {
            m_client = new JabberClient();
            // Handlers are attached once here; every reconnect through DoConnect reuses them.
            m_client.OnInvalidCertificate += CheckCertificate;
            m_client.OnAuthenticate += OnAuthenticate;
            m_client.OnError += OnError;

            // Starts unsignalled; DoConnect also resets it before each attempt, so a signal left
            // from an earlier attempt cannot end the wait early.
            m_event = new AutoResetEvent(false);
        }

        public void Dispose()
        {
            // Closes a live session before disposing, whatever RetainSameConnection says.
            if (IsConnected())
            {
                m_client.Close();
            }

            m_client.Dispose();
        }

        public object Connect()
        {
            // Locking on the instance serializes Connect and Close, so two callers cannot both run
            // DoConnect on the one client.
            lock (this)
            {
                if (!IsConnected())
                {
                    DoConnect();
                }
            }

            // Returns the underlying JabberClient, typed as object, whether it was just opened or
            // already running.
            return m_client;
        }

        public void Close()
        {
            // With the default RetainSameConnection of true, the session stays open and later
            // Connect calls reuse it.
            if (!RetainSameConnection)
            {
                lock (this)
                {
                    if (IsConnected())
                    {
                        m_client.Close();
                    }
                }
            }
        }

        public bool IsConnected()
        {
            // State is a non-public instance property declared on JabberClient's base type, so it
            // is read by reflection; only RunningState.Instance counts as connected, and every
            // other state, including a connect in progress, returns false.
            return
                (jabber.connection.BaseState)m_client.GetType().BaseType.InvokeMember("State", System.Reflection.BindingFlags.GetProperty | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic, null, m_client, new object[] { })
                == RunningState.Instance;
        }

        #region Properties
        public string ServerUser
        {
            get { return m_server_user; }
            set { m_server_user = value; }
        }

        public string ServerPassword
        {
            get { return m_server_pwd; }
            set { m_server_pwd = value; }
        }

        public int ServerTimeout
        {
            get { return m_server_timeout; }
            set { m_server_timeout = value; }
        }

        public string NetworkHost
        {
            get { return m_network_host; }
            set 
            { 
                m_network_host = value;
                // Trimmed on assignment; a null value throws NullReferenceException at Trim.
                m_network_host = m_network_host.Trim();
            }
        }

        public int ServerPort
        {
            get { return m_server_port; }
            set { m_server_port = value; }
        }

        public bool UsePlainText
        {
            get { return m_use_plain_text; }
            set { m_use_plain_text = value; }
        }

        public bool UseSSL
        {
            get { return m_use_ssl; }
            set { m_use_ssl = value; }
        }

        int IJabberConnection.ConnectionType
        {
            get { return (int)m_connection_type; }
            set { m_connection_type = (JabberConnectionManager.ConnectionTypes)value; }
        }

        public string PollingURL
        {
            get { return m_polling_url; }
            set { m_polling_url = value; }
        }

        public bool RetainSameConnection
        {
            get { return m_retain_same_connection; }
            set 
            { 
                m_retain_same_connection = value;
                // Setting false closes a live connection at once; setting true leaves it open,
                // because Close reads the new value first.
                Close();
            }
        }

        int IJabberConnection.ProxyType
        {
            get { return (int)m_proxy_type; }
            set { m_proxy_type = (JabberConnectionManager.ProxyTypes)value; }
        }

        public string ProxyHost
        {
            get { return m_proxy_host; }
            set
            {
                m_proxy_host = value;
                m_proxy_host = m_proxy_host.Trim();
            }
        }

        public int ProxyPort
        {
            get { return m_proxy_port; }
            set { m_proxy_port = value; }
        }

        public string ProxyUser
        {
            get { return m_proxy_user; }
            set { m_proxy_user = value; }
        }

        public string ProxyPassword
        {
            get { return m_proxy_pwd; }
            set { m_proxy_pwd = value; }
        }

        public string ConnectionString
        {
            get
            {
                // Enum values print by name and bools as "True"/"False", which Enum.Parse and
                // Convert.ToBoolean read back. Defaults give
                // "User=;Timeout=30;NetworkHost=;Port=5222;PlainText=False;SSL=False;Connection=Socket;PollingURL=;RetainSameConnection=True;"
                // plus the proxy keys.
                string connectionString =
                    "User=" + ServerUser + ";" +
                    "Timeout=" + ServerTimeout + ";" +
                    "NetworkHost=" + NetworkHost + ";" +
                    "Port=" + ServerPort + ";" +
                    "PlainText=" + UsePlainText.ToString() + ";" +
                    "SSL=" + UseSSL.ToString() + ";" +
                    "Connection=" + ConnectionType + ";" +
                    "PollingURL=" + PollingURL + ";" +
                    "RetainSameConnection=" + RetainSameConnection.ToString() + ";";

                connectionString +=
                    "Proxy=" + ProxyType + ";" +
                    "ProxyHost=" + ProxyHost + ";" +
                    "ProxyPort=" + ProxyPort + ";" +
                    "ProxyUser=" + ProxyUser + ";";

                // Side effect of reading: the full string, passwords appended last, is cached for
                // SetProperties and for copying by the manager.
                m_connectionString =
                    connectionString +
                    "Password=" + ServerPassword + ";" +
                    "ProxyPassword=" + ProxyPassword + ";";

                // The returned string carries no Password or ProxyPassword keys.
                return connectionString;
            }
            set
            {
                // Null becomes empty. SetProperties then takes its else branch, where all the
                // defaults passed here leave every property unchanged.
                m_connectionString = value;
                if (m_connectionString == null)
                    m_connectionString = string.Empty;

                SetProperties(
                    string.Empty, string.Empty, DefaultServerTimeout, string.Empty, DefaultServerPort, false, false,
                    JabberConnectionManager.ConnectionTypes.Socket, string.Empty, true,

                    JabberConnectionManager.ProxyTypes.None, string.Empty, DefaultProxyPort, string.Empty, string.Empty
                    );
            }
        }

        public JabberConnectionManager.ProxyTypes ProxyType
        {
            get { return m_proxy_type; }
            set { m_proxy_type = value; }
        }

        public JabberConnectionManager.ConnectionTypes ConnectionType
        {
            get { return m_connection_type; }
            set { m_connection_type = value; }
        }
        #endregion

        #region Internal methods
        /// <summary>
        /// Applies either the parsed m_connectionString or the explicit arguments; it never does
        /// both.
        /// </summary>
        private void SetProperties(
            #region General 
            string strServerUser, string strServerPwd, int nServerTimeout, string strNetworkHost, int nServerPort, bool bUsePlainText, bool bUseSSL,
            JabberConnectionManager.ConnectionTypes type, string strPollingURL, bool bRetainSameConnection,
            #endregion

            #region Proxy 
            JabberConnectionManager.ProxyTypes eProxy, string strProxyHost, int nProxyPort, string strProxyUser, string strProxyPwd
            #endregion
            )
        {
            // Each key is looked up with the current property value passed as the third argument,
            // so a key missing from the string has the current value to fall back on.
            if (!string.IsNullOrEmpty(m_connectionString))
            { 
                ServerUser = Utils.GetParameter(this.m_connectionString, "User", ServerUser);
                ServerPassword = Utils.GetParameter(this.m_connectionString, "Password", ServerPassword);
                ServerTimeout = Convert.ToInt32(Utils.GetParameter(this.m_connectionString, "Timeout", ServerTimeout));
                NetworkHost = Utils.GetParameter(this.m_connectionString, "NetworkHost", NetworkHost);
                ServerPort = Convert.ToInt32(Utils.GetParameter(this.m_connectionString, "Port", ServerPort));

                UsePlainText = Convert.ToBoolean(Utils.GetParameter(this.m_connectionString, "PlainText", UsePlainText));
                UseSSL = Convert.ToBoolean(Utils.GetParameter(this.m_connectionString, "SSL", UseSSL));
                // The Connection value must be a member name such as "HTTP_Polling"; Enum.Parse
                // throws ArgumentException on any other name.
                ConnectionType = (JabberConnectionManager.ConnectionTypes)Enum.Parse(typeof(JabberConnectionManager.ConnectionTypes), Utils.GetParameter(this.m_connectionString, "Connection", ConnectionType));
                PollingURL = Utils.GetParameter(this.m_connectionString, "PollingURL", PollingURL);
                // This goes through the RetainSameConnection setter, so parsing "False" closes a
                // live connection.
                RetainSameConnection = Convert.ToBoolean(Utils.GetParameter(this.m_connectionString, "RetainSameConnection", RetainSameConnection));

                ProxyType = (JabberConnectionManager.ProxyTypes)Enum.Parse(typeof(JabberConnectionManager.ProxyTypes), Utils.GetParameter(this.m_connectionString, "Proxy", ProxyType));
                ProxyHost = Utils.GetParameter(this.m_connectionString, "ProxyHost",ProxyHost);
                ProxyPort = Convert.ToInt32(Utils.GetParameter(this.m_connectionString, "ProxyPort", ProxyPort));
                ProxyUser = Utils.GetParameter(this.m_connectionString, "ProxyUser", ProxyUser);
                ProxyPassword = Utils.GetParameter(this.m_connectionString, "ProxyPassword", ProxyPassword);
            }
            else
            {
                // An argument replaces the current value only when it differs from its empty,
                // default, false or zero marker. A false flag, a Socket type or the default port
                // can therefore never overwrite a value already set.
                ServerUser = string.IsNullOrEmpty(strServerUser) ? ServerUser : strServerUser;
                ServerPassword = string.IsNullOrEmpty(strServerPwd) ? ServerPassword : strServerPwd;
                ServerTimeout = nServerTimeout == DefaultServerTimeout ? ServerTimeout : nServerTimeout;
                NetworkHost = string.IsNullOrEmpty(strNetworkHost) ? NetworkHost : strNetworkHost;
               
                ServerPort = nServerPort == DefaultServerPort ? ServerPort : nServerPort;
                UsePlainText = !bUsePlainText ? UsePlainText : bUsePlainText;
                UseSSL = !bUseSSL ? UseSSL : bUseSSL;
                ConnectionType = type == 0 ? ConnectionType : type;
                PollingURL = string.IsNullOrEmpty(strPollingURL) ? PollingURL : strPollingURL;
                RetainSameConnection = bRetainSameConnection ? RetainSameConnection : bRetainSameConnection;

                ProxyType = eProxy == 0 ? ProxyType : eProxy;
                ProxyHost = string.IsNullOrEmpty(strProxyHost) ? ProxyHost : strProxyHost;
                ProxyPort = nProxyPort == DefaultProxyPort ? ProxyPort : nProxyPort;
                ProxyUser = string.IsNullOrEmpty(strProxyUser) ? ProxyUser : strProxyUser;
                ProxyPassword = string.IsNullOrEmpty(strProxyPwd) ? ProxyPassword : strProxyPwd;
            }
        }

        /// <summary>
        /// Checks run in a fixed order and stop at the first failure, whose resource message goes
        /// into error. A proxy host is required only when a proxy type is chosen.
        /// </summary>
        private bool CheckProperties(ref string error)
        {
            bool bRet = false;

            // Server user
            if (!Utils.CheckEmail(ServerUser))
            {
                error = Res.Connections.InvalidServerUser;
            }
            // Server password
            else if (string.IsNullOrEmpty(ServerPassword))
            {
                error = Res.Connections.InvalidServerPwd;
            }
            // Proxy host
            else if (ProxyType != JabberConnectionManager.ProxyTypes.None)
            {
                if (string.IsNullOrEmpty(ProxyHost))
                {
                    error = Res.Connections.InvalidProxyHost;
                }
                else
                {
                    bRet = true;
                }
            }
            else
            {
                bRet = true;
            }

            return bRet;
        }
        #endregion

        #region Callbacks

        /// <summary>
        /// Accepts the server certificate only when the SSL validation reported no policy errors.
        /// </summary>
        private bool CheckCertificate(
            object sender,
            System.Security.Cryptography.X509Certificates.X509Certificate certificate,
            System.Security.Cryptography.X509Certificates.X509Chain chain,
            SslPolicyErrors sslPolicyErrors)
        {
            return sslPolicyErrors == SslPolicyErrors.None;
        }

        private void OnAuthenticate(object sender)
        {
            m_event.Set();
        }

        private void OnError(object sender, Exception ex)
        {
            // The first error is the one reported; any error releases the wait, as authentication
            // does.
            if (m_exception == null)
            {
                m_exception = ex;
            }
            m_event.Set();
        }

        /// <summary>
        /// Runs under Connect's lock. On any failure it closes the client and rethrows, so a failed
        /// attempt leaves it closed.
        /// </summary>
        private void DoConnect()
        {
            string error = string.Empty;
            if (!CheckProperties(ref error))
            {
                throw new Exception(error);
            }

            int pos = ServerUser.IndexOf("@");
            m_client.Server = ServerUser.Substring(pos + 1);
            m_client.User = ServerUser.Substring(0, pos);
            m_client.Password = ServerPassword;

            m_client.NetworkHost = NetworkHost;
            m_client.Port = ServerPort;
            m_client.PlaintextAuth = UsePlainText;
            m_client.SSL = UseSSL;

            // A value outside these cases leaves the client's earlier Connection setting in place;
            // the proxy switch below behaves the same way.
            switch (ConnectionType)
            {
                case JabberConnectionManager.ConnectionTypes.Socket:
                    m_client.Connection = jabber.connection.ConnectionType.Socket;
                    break;

                case JabberConnectionManager.ConnectionTypes.HTTP_Polling:
                    m_client.Connection = jabber.connection.ConnectionType.HTTP_Polling;
                    break;

                case JabberConnectionManager.ConnectionTypes.HTTP_Binding:
                    m_client.Connection = jabber.connection.ConnectionType.HTTP_Binding;
                    break;
            }
            // Set through the indexer for every connection type, including Socket.
            m_client["PollingURL"] = this.PollingURL;

            switch (ProxyType)
            {
                case JabberConnectionManager.ProxyTypes.None:
                    m_client.Proxy = jabber.connection.ProxyType.None;
                    break;

                case JabberConnectionManager.ProxyTypes.SOCKS4:
                    m_client.Proxy = jabber.connection.ProxyType.Socks4;
                    break;

                case JabberConnectionManager.ProxyTypes.SOCKS5:
                    m_client.Proxy = jabber.connection.ProxyType.Socks5;
                    break;

                case JabberConnectionManager.ProxyTypes.HTTP:
                    m_client.Proxy = jabber.connection.ProxyType.HTTP;
                    break;
            }

            m_client.ProxyHost = ProxyHost;
            m_client.ProxyPort = ProxyPort;
            m_client.ProxyUsername = ProxyUser;
            m_client.ProxyPassword = ProxyPassword;

            m_client.AutoPresence = false;
            m_client.AutoRoster = false;
            m_client.AutoReconnect = -1;

            // Both are cleared just before Connect, so only callbacks from this attempt can end
            // the wait or supply the error.
            m_event.Reset();
            m_exception = null;

            try
            {
                m_client.Connect();

                // Returns false only on timeout. The stored error is thrown if one arrived but
                // failed to end the wait in time; otherwise the timeout message is thrown.
                if (!m_event.WaitOne(ServerTimeout * 1000, false))
                {
                    if (m_exception != null)
                    {
                        throw m_exception;
                    }
                    else
                    {
                        throw new Exception(Res.Connections.ServerTimeoutExpired);
                    }
                }
                else if(!m_client.IsAuthenticated)
                {
                    throw m_exception;
                }
            }
            catch (Exception) 
            {
                // Closes the half-open client so the next Connect starts clean; the bare throw
                // keeps the original stack trace.
                m_client.Close();
                throw;
            }
        }
        #endregion
    }
}
