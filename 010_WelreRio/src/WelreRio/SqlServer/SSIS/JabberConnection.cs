/*
 * Wraps one JabberClient together with connection settings that can be read and written as a
 * semicolon-separated key=value string, and opens the client on demand. Connect copies the
 * settings onto the client and starts it. It then blocks on an event that the authenticate and
 * error handlers signal, and rethrows any recorded error on the caller's thread. The
 * ConnectionString getter builds a string without passwords but refreshes m_connectionString with
 * them appended. The setter hands the stored string to _Construct, which parses it back into the
 * properties. Close disconnects only when RetainSameConnection is false, while Dispose closes and
 * disposes the client.
 */
using System;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using jabber.client;
using jabber.protocol.client;
using jabber.connection;
using System.Threading;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Owns a single JabberClient for its whole life. JabberConnectionManager holds one instance
    /// and builds extra ones when connections are not retained.
    /// </summary>
    internal class JabberConnection : IDisposable, IJabberConnection
    {
        #region Constants

        /// <summary>
        /// These defaults also act as "not supplied" markers in _Construct's fallback branch, so
        /// passing 5222, 1080 or 30 there keeps the current value.
        /// </summary>
        public const int DefaultServerPort = 5222;
        public const int DefaultProxyPort = 1080;
        public const int DefaultServerTimeout = 30;

        #endregion

        /// <summary>
        /// Created in the constructor and reused for every later connect, so the handlers attached
        /// there stay in effect.
        /// </summary>
        private JabberClient m_client = null;
        /// <summary>
        /// Cleared at the start of each attempt in _Connect and filled by the first OnError that
        /// follows.
        /// </summary>
        private Exception m_connectError = null;

        #region IJabberConnection Members

        /// <summary>
        /// Holds either the string last assigned to ConnectionString or, after the getter runs, the
        /// full settings including both passwords. JabberConnectionManager reads it directly to
        /// copy settings to a new instance.
        /// </summary>
        internal string m_connectionString = string.Empty;
        private string m_serverUser = string.Empty;
        private string m_serverPwd = string.Empty;
        private int m_serverTimeout = 30;
        private string m_networkHost = string.Empty;
        private int m_serverPort = 5222;
        private bool m_usePlainText = false;
        private bool m_useSSL = false;
        private JabberConnectionManager.ConnectionTypes m_connectionType = JabberConnectionManager.ConnectionTypes.Socket;
        private string m_pollingURL = string.Empty;
        /// <summary>
        /// Defaults to true, so Close does nothing until retention is turned off.
        /// </summary>
        private bool m_retainSameConnection = true;
        private JabberConnectionManager.ProxyTypes m_proxyType = JabberConnectionManager.ProxyTypes.None;
        private string m_proxyHost = string.Empty;
        private int m_proxyPort = 1080;
        private string m_proxyUser = string.Empty;
        private string m_proxyPwd = string.Empty;


        public JabberConnection()
        {
            m_client = new JabberClient();
            m_client.OnInvalidCertificate += new System.Net.Security.RemoteCertificateValidationCallback(m_client_OnInvalidCertificate);
            m_client.OnAuthenticate += new bedrock.ObjectHandler(m_client_OnAuthenticate);
            m_client.OnError += new bedrock.ExceptionHandler(m_client_OnError);
        }

        /// <summary>
        /// Signalled by the authenticate handler or by an error; _Connect waits on it for at
        /// most ServerTimeout seconds.
        /// </summary>
        AutoResetEvent m_eventReady = new AutoResetEvent(false);

        /// <summary>
        /// Accepts the server certificate only when the platform reported no SSL policy errors.
        /// </summary>
        bool m_client_OnInvalidCertificate(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors sslPolicyErrors)
        {
            return sslPolicyErrors == SslPolicyErrors.None;
        }

        /// <summary>
        /// A successful login wakes the wait in _Connect.
        /// </summary>
        void m_client_OnAuthenticate(object sender)
        {
            m_eventReady.Set();
        }

        /// <summary>
        /// The first error is recorded for _Connect to rethrow on its own thread; every error wakes
        /// the waiter.
        /// </summary>
        void m_client_OnError(object sender, Exception ex)
        {
            // Keeps only the first error of an attempt; _Connect sets this back to null before
            // connecting.
            if (m_connectError == null)
            {
                m_connectError = ex;
            }
            m_eventReady.Set();
        }

        /// <summary>
        /// Closes only when IsConnected reports the running state, then disposes the client in
        /// every case.
        /// </summary>
        public void Dispose()
        {
            if (IsConnected())
                m_client.Close();

            m_client.Dispose();
        }

        /// <summary>
        /// Locks on the instance so that two concurrent callers cannot start two logins. An
        /// already-connected client is returned as it is, and the result is the JabberClient itself
        /// typed as object.
        /// </summary>
        public object Connect()
        {
            lock (this)
                if (!IsConnected())
                    _Connect();
            return m_client;
        }

        private void _Connect()
        {
            string message = string.Empty;
            // Validation runs before any client property is set, so an invalid configuration
            // throws with the resource message and leaves the client untouched.
            if (!_Validate(ref message))
                throw new Exception(message);

            // ServerUser is split at its first '@': for "user@host", Server becomes "host" and
            // User becomes "user".
            int iPos = ServerUser.IndexOf("@");
            m_client.Server = ServerUser.Substring(iPos + 1);
            m_client.User = ServerUser.Substring(0, iPos);
            m_client.Password = ServerPassword;
            // NetworkHost arrives already trimmed by its setter; the port is passed through
            // unchanged.
            m_client.NetworkHost = NetworkHost;
            m_client.Port = ServerPort;
            m_client.PlaintextAuth = UsePlainText;
            m_client.SSL = UseSSL;
            // Maps this class's enum onto the library's. A value outside the three named cases
            // leaves the client's previous Connection in place, and the proxy switch below behaves
            // the same way.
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
            // The polling URL is set through the client's indexer for every connection type,
            // Socket included.
            m_client["poll.url"] = PollingURL;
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
            // Automatic presence and roster handling are turned off, so the client does not send
            // these on its own after login.
            m_client.AutoPresence = false;
            m_client.AutoRoster = false;
            m_client.AutoReconnect = -1;

            // Reset before Connect so a signal left over from an earlier attempt cannot end this
            // wait early.
            m_eventReady.Reset();
            m_connectError = null;

            try
            {
                m_client.Connect();
                // ServerTimeout is in seconds, so the default 30 gives a 30000 ms wait. If no
                // signal arrives in that time, a timeout exception is thrown.
                if (!m_eventReady.WaitOne(ServerTimeout * 1000, false))
                    throw new Exception(Res.Connections.ServerTimeoutExpired);
                // The event can also be set by an error, so the wait succeeding does not by
                // itself mean the login succeeded.
                if (!m_client.IsAuthenticated)
                    throw m_connectError;
            }
            catch (Exception)
            {
                // Any failure, the timeout included, closes the client before rethrowing so the
                // attempt is not left running. The bare throw keeps the original stack.
                m_client.Close();
                throw;
            }
        }

        /// <summary>
        /// While retention is on, a Close call leaves the client open; it ends only through Dispose
        /// or when RetainSameConnection is set to false.
        /// </summary>
        public void Close()
        {
            if (!RetainSameConnection)
                lock (this)
                    if (IsConnected())
                        m_client.Close();
        }

        public bool IsConnected()
        {
            // Reads the non-public State property declared on JabberClient's base type through
            // reflection. Only RunningState counts as connected, and every other state returns
            // false.
            BaseState state = (BaseState)m_client.GetType().BaseType.InvokeMember("State", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.GetProperty, null, m_client, null);
            return state == RunningState.Instance;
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
        /// The explicit interface form exposes the enum as an int. The cast back does no range
        /// check, so any number is stored as given.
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
                // Changing the flag calls Close at once, which disconnects an open client when the
                // new value is false. This also happens while _Construct parses a connection
                // string.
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
                return m_proxyPwd;
            }
            set
            {
                m_proxyPwd = value;
            }
        }

        public string ConnectionString
        {
            get
            {
                // Passwords are left out of the returned string. Enum values appear by name, for
                // example "ConnectionType=Socket", and _Construct parses them back
                // case-sensitively.
                string connectionString =
                    "ServerUser=" + ServerUser + ";" +
                    "ServerTimeout=" + ServerTimeout + ";" +
                    "NetworkHost=" + NetworkHost + ";" +
                    "ServerPort=" + ServerPort + ";" +
                    "UsePlainText=" + UsePlainText + ";" +
                    "UseSSL=" + UseSSL + ";" +
                    "ConnectionType=" + ConnectionType + ";" +
                    "PollingURL=" + PollingURL + ";" +
                    "RetainSameConnection=" + RetainSameConnection + ";" +
                    "ProxyType=" + ProxyType + ";" +
                    "ProxyHost=" + ProxyHost + ";" +
                    "ProxyPort=" + ProxyPort + ";" +
                    "ProxyUser=" + ProxyUser + ";";
                // Side effect: the full string, with ServerPassword and ProxyPassword appended, is
                // kept in m_connectionString for AcquireConnection to copy.
                m_connectionString = connectionString + "ServerPassword=" + ServerPassword + ";" + "ProxyPassword=" + ProxyPassword + ";";
                return connectionString;
            }
            set
            {
                // A null value becomes empty, which sends _Construct into its fallback branch.
                m_connectionString = value;
                if (m_connectionString == null)
                    m_connectionString = string.Empty;
                // Every argument equals its default, so with an empty string the fallback branch
                // leaves all current settings unchanged. With a non-empty string the arguments are
                // ignored and the string is parsed instead.
                _Construct(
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
                    string.Empty
                    );
            }
        }
        /// <summary>
        /// Unqualified uses of ProxyType and ConnectionType inside the class, the string builder
        /// included, bind to these enum-typed properties rather than the int interface ones.
        /// </summary>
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

        private void _Construct(
            string serverUser,
            string serverPwd,
            int serverTimeout,
            string networkHost,
            int serverPort,
            bool usePlainText,
            bool useSSL,
            JabberConnectionManager.ConnectionTypes connectionType,
            string pollingURL,
            bool retainSameConnection,
            JabberConnectionManager.ProxyTypes proxyType,
            string proxyHost,
            int proxyPort,
            string proxyUser,
            string proxyPwd
            )
        {
            // Each key is looked up with the property's current value passed as the third
            // argument. The results go through the property setters, so host names are trimmed and
            // setting RetainSameConnection calls Close. A non-numeric port or timeout makes
            // Convert.ToInt32 throw.
            if (!string.IsNullOrEmpty(m_connectionString))
            {
                ServerUser = Utils.GetParameter(m_connectionString, "ServerUser", ServerUser);
                ServerPassword = Utils.GetParameter(m_connectionString, "ServerPassword", ServerPassword);
                ServerTimeout = Convert.ToInt32(Utils.GetParameter(m_connectionString, "ServerTimeout", ServerTimeout));
                NetworkHost = Utils.GetParameter(m_connectionString, "NetworkHost", NetworkHost);
                ServerPort = Convert.ToInt32(Utils.GetParameter(m_connectionString, "ServerPort", ServerPort));
                UsePlainText = Convert.ToBoolean(Utils.GetParameter(m_connectionString, "UsePlainText", UsePlainText));
                UseSSL = Convert.ToBoolean(Utils.GetParameter(m_connectionString, "UseSSL", UseSSL));
                // Enum.Parse with ignoreCase false needs the exact name, such as "HTTP_Polling";
                // an unknown name throws ArgumentException.
                ConnectionType = (JabberConnectionManager.ConnectionTypes)Enum.Parse(typeof(JabberConnectionManager.ConnectionTypes), Utils.GetParameter(m_connectionString, "ConnectionType", ConnectionType), false);
                PollingURL = Utils.GetParameter(m_connectionString, "PollingURL", PollingURL);
                RetainSameConnection = Convert.ToBoolean(Utils.GetParameter(m_connectionString, "RetainSameConnection", RetainSameConnection));
                ProxyType = (JabberConnectionManager.ProxyTypes)Enum.Parse(typeof(JabberConnectionManager.ProxyTypes), Utils.GetParameter(m_connectionString, "ProxyType", ProxyType), false);
                ProxyHost = Utils.GetParameter(m_connectionString, "ProxyHost", ProxyHost);
                ProxyPort = Convert.ToInt32(Utils.GetParameter(m_connectionString, "ProxyPort", ProxyPort));
                ProxyUser = Utils.GetParameter(m_connectionString, "ProxyUser", ProxyUser);
                ProxyPassword = Utils.GetParameter(m_connectionString, "ProxyPassword", ProxyPassword);
            }
            else
            {
                // Each argument replaces the current value only when it differs from its default.
                // A serverPort of 5222 keeps ServerPort and 5223 replaces it, and the same holds
                // for false booleans, Socket, None and empty strings.
                ServerUser = string.IsNullOrEmpty(serverUser) ? ServerUser : serverUser;
                ServerPassword = string.IsNullOrEmpty(serverPwd) ? ServerPassword : serverPwd;
                ServerTimeout = serverTimeout == DefaultServerTimeout ? ServerTimeout : serverTimeout;
                NetworkHost = string.IsNullOrEmpty(networkHost) ? NetworkHost : networkHost;
                ServerPort = serverPort == DefaultServerPort ? ServerPort : serverPort;
                UsePlainText = usePlainText == false ? UsePlainText : usePlainText;
                UseSSL = useSSL == false ? UseSSL : useSSL;
                ConnectionType = connectionType == JabberConnectionManager.ConnectionTypes.Socket ? ConnectionType : connectionType;
                PollingURL = string.IsNullOrEmpty(pollingURL) ? PollingURL : pollingURL;
                // The sense is reversed here because true is the default, so only false replaces
                // RetainSameConnection.
                RetainSameConnection = retainSameConnection == true ? RetainSameConnection : retainSameConnection;
                ProxyType = proxyType == JabberConnectionManager.ProxyTypes.None ? ProxyType : proxyType;
                ProxyHost = string.IsNullOrEmpty(proxyHost) ? ProxyHost : proxyHost;
                ProxyPort = proxyPort == DefaultProxyPort ? ProxyPort : proxyPort;
                ProxyUser = string.IsNullOrEmpty(proxyUser) ? ProxyUser : proxyUser;
                ProxyPassword = string.IsNullOrEmpty(proxyPwd) ? ProxyPassword : proxyPwd;
            }
        }

        /// <summary>
        /// Checks in order and reports only the first problem through message. ServerUser must pass
        /// Utils.CheckEmail, then ServerPassword must be non-empty, then ProxyHost is required only
        /// when a proxy type is chosen. Ports, timeout and polling URL are not checked.
        /// </summary>
        private bool _Validate(ref string message)
        {
            bool retVal = false;
            if (!Utils.CheckEmail(ServerUser))
                message = Res.Connections.InvalidServerUser;
            else if (string.IsNullOrEmpty(ServerPassword))
                message = Res.Connections.InvalidServerPwd;
            else if (ProxyType != JabberConnectionManager.ProxyTypes.None)
            {
                if (string.IsNullOrEmpty(ProxyHost))
                    message = Res.Connections.InvalidProxyHost;
                else
                    retVal = true;
            }
            else
                retVal = true;

            return retVal;
        }
        #endregion
    }
}
