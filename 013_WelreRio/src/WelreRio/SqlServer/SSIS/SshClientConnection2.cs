/*
 * Manages one SSH session and hands out protocol clients that all ride on it: an SFTP client, an
 * SCP client, an SSH command runner and a raw shared channel, plus local TCP port forwards.
 * Settings come from properties or from a semicolon-separated connection string. Connect validates
 * them and builds the session through an optional HTTP or SOCKS proxy. It checks the host
 * fingerprint if one is configured, then authenticates. It caches one client per transfer type
 * until Dispose. The nested client wrappers point back at this object, so they can close it or
 * rebuild the session when it drops.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;

using Flee.PublicTypes;

using Rebex;
using Rebex.IO;
using Rebex.Net;
using Rebex.Security.Cryptography;
using Rebex.TerminalEmulation;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Holds the settings, the live SshSession, a cache of protocol clients keyed by transfer-type
    /// name and a table of active tunnels keyed by their local endpoint string. Connect, Dispose
    /// and the wrappers' EnsureSession lock on instances to serialize session rebuilding.
    /// </summary>
    internal sealed class SshClientConnection2 : BaseConnection, ISshClientConnection
    {
        /// <summary>
        /// Runs once per process before any instance is used, so these settings are in place before
        /// the first session or key is created.
        /// </summary>
        static SshClientConnection2()
        {
            // Makes the RSA and DSA crypto providers use the machine key store rather than the
            // user profile store, which matters when the process runs under an account without a
            // loaded profile.
            System.Security.Cryptography.RSACryptoServiceProvider.UseMachineKeyStore = true;
            System.Security.Cryptography.DSACryptoServiceProvider.UseMachineKeyStore = true;
            // Registers a Curve25519 factory with the library's asymmetric-algorithm registry so
            // that algorithm is available for key exchange and keys.
            AsymmetricKeyAlgorithm.Register(new Func<string, object>(Curve25519.Create));
        }

        public SshClientConnection2()
        {

        }

        #region Members

        /// <summary>
        /// Default ports per proxy kind: 80 for HTTP CONNECT and 1080 for both SOCKS versions.
        /// ReadConnectionString also treats the HTTP value as the "not given" marker for the proxy
        /// port.
        /// </summary>
        public const int ProxyHTTPDefaultPort = 80;
        public const int ProxySOCKS4DefaultPort = 1080;
        public const int ProxySOCKS5DefaultPort = 1080;

        /// <summary>
        /// Session
        /// </summary>
        private SshSession m_session = null;

        /// <summary>
        /// Log writer
        /// </summary>
        private FileLogWriter m_logWriter = null;

        /// <summary>
        /// Connection string
        /// </summary>
        internal string m_connectionString = string.Empty;

        /// <summary>
        /// Cache of created clients keyed by the transfer-type string passed to Connect. Values are
        /// the IDisposable objects returned by CreateConnection.
        /// </summary>
        private Hashtable m_connection = new Hashtable();

        /// <summary>
        /// Active port forwards keyed by the local "address:port" string given to StartTunnel.
        /// Values are Tunnel instances.
        /// </summary>
        private Hashtable m_tunnels = new Hashtable();

        /// <summary>
        /// These enum fields have no normalization. The interface setters cast raw ints straight
        /// into them, so out-of-range numbers are stored as given.
        /// </summary>
        private SshConnectionManager.ServerTypes m_serverType;
        private SshConnectionManager.ProxyTypes m_proxyType;

        /// <summary>
        /// Server settings start with port 22 and a 60-second timeout. String fields start empty
        /// and their setters turn null into empty. LogFile is the one exception, since its setter
        /// stores null as given.
        /// </summary>
        private string m_serverHost = string.Empty;
        private int m_serverPort = 22;
        private string m_serverUser = string.Empty;
        private string m_serverPassword = string.Empty;
        private string m_serverKeyFile = string.Empty;
        private string m_serverPassphrase = string.Empty;
        private int m_serverTimeout = 60;
        private string m_serverFingerprint = string.Empty;
        private string m_logFile = string.Empty;
        /// <summary>
        /// Binary transfer and compression are on by default. The connection string setter keeps
        /// these values unless the string says otherwise.
        /// </summary>
        private bool m_transferBinary = true;
        private bool m_compression = true;
        private string m_proxyHost = string.Empty;
        /// <summary>
        /// Proxy port starts at the HTTP default even though the proxy type starts at its zero
        /// value.
        /// </summary>
        private int m_proxyPort = ProxyHTTPDefaultPort;
        private string m_proxyUser = string.Empty;
        private string m_proxyPassword = string.Empty;

        #endregion

        #region Methods

        /// <summary>
        /// Parameterless overload requests the SFTP client, so callers of the base Connect always
        /// get an SftpEx.
        /// </summary>
        public override object Connect()
        {
            return Connect(Res.Connections.ConnSSHFTP);
        }

        /// <summary>
        ///     Connect
        /// </summary>
        public object Connect(string fileTransferType)
        {
            // The lock makes session rebuilding and cache filling atomic, so two threads asking
            // for the same type cannot create two clients.
            lock (this)
            {
                // A session that is missing, dropped or not yet authenticated is replaced by a
                // fresh one from Populate. Populate throws on bad settings, a fingerprint mismatch
                // or failed authentication, and then nothing is cached.
                if (!IsConnected())
                {
                    m_session = Populate();
                }

                // Each transfer type is created once and then reused. A second Connect with the
                // same name returns the same object even after the session has been rebuilt.
                if (!m_connection.Contains(fileTransferType))
                {
                    m_connection[fileTransferType] = CreateConnection(fileTransferType);

                }

                // The result is typed object. Callers cast it to the interface matching the
                // requested type, such as IFtpClient for SFTP or ISshExecute for the terminal.
                return m_connection[fileTransferType];
            }
        }

        /// <summary>
        ///     Dispose
        /// </summary>
        public override void Dispose()
        {
            // Teardown order matters: tunnels open channels on the session, so they are disposed
            // before the session, and the log writer goes last because the session and tunnels
            // write to it.
            lock (this)
            {
                // The cached clients are only removed from the table here, not disposed by this
                // loop.
                m_connection.Clear();

                foreach (Tunnel tunnel in m_tunnels.Values)
                {
                    tunnel.Dispose();
                }

                m_tunnels.Clear();

                // Setting the field to null makes IsConnected false, so a later Connect builds a
                // new session instead of touching the disposed one.
                if (m_session != null)
                {
                    m_session.Dispose();
                    m_session = null;
                }

                if (m_logWriter != null)
                {
                    ((IDisposable)m_logWriter).Dispose();
                    m_logWriter = null;
                }
            }
        }

        /// <summary>
        /// Both flags are required. A session that connected but failed to authenticate counts as
        /// not connected and is rebuilt on the next Connect.
        /// </summary>
        public bool IsConnected()
        {
            return
                m_session != null &&
                m_session.IsConnected &&
                m_session.IsAuthenticated;
        }

        public void StartTunnel(string key, string to)
        {
            if (!IsConnected())
            {
                throw (new Exception(Res.Connections.ErrNotConnected));
            }

            // Any tunnel already under this key is disposed first, which closes its listener so
            // the new Tunnel can bind the same local endpoint.
            StopTunnel(key);

            Tunnel tunnel = new Tunnel(
                m_logWriter,
                m_session,
                key,
                to
                );

            // The Tunnel constructor has already bound, listened and started its accept thread. If
            // it throws, nothing is stored under the key.
            m_tunnels[key] = tunnel;
        }

        /// <summary>
        /// An unknown key does nothing. A known one has its listener and accepted client sockets
        /// closed and is removed from the table.
        /// </summary>
        public void StopTunnel(string key)
        {
            if (m_tunnels.Contains(key))
            {
                ((Tunnel)m_tunnels[key]).Dispose();
                m_tunnels.Remove(key);
            }
        }

        #endregion

        #region ISshClientConnection Members

        /// <summary>
        ///     SshServerHost
        /// </summary>
        public string ServerHost
        {
            get { return m_serverHost; }
            // Host is trimmed so stray spaces from a connection string or a UI field do not reach
            // Connect or the empty check in Validate. Null becomes empty.
            set
            {
                m_serverHost = value;
                if (m_serverHost == null)
                    m_serverHost = string.Empty;
                m_serverHost = m_serverHost.Trim();
            }
        }

        /// <summary>
        ///     SshServerPort
        /// </summary>
        public int ServerPort
        {
            get { return m_serverPort; }
            set { m_serverPort = value; }
        }

        /// <summary>
        ///     SshServerUser
        /// </summary>
        public string ServerUser
        {
            get { return m_serverUser; }
            set
            {
                // Null becomes empty so Validate and Populate can use plain empty checks. Unlike
                // the host, the value is not trimmed, so spaces in user names and passwords are
                // kept.
                m_serverUser = value;
                if (m_serverUser == null)
                    m_serverUser = string.Empty;
            }
        }

        /// <summary>
        ///     SshServerPassword
        /// </summary>
        public string ServerPassword
        {
            get { return m_serverPassword; }
            set
            {
                m_serverPassword = value;
                if (m_serverPassword == null)
                    m_serverPassword = string.Empty;
            }
        }

        /// <summary>
        ///     SshServerKeyFile
        /// </summary>
        public string ServerKeyFile
        {
            get { return m_serverKeyFile; }
            set
            {
                m_serverKeyFile = value;
                if (m_serverKeyFile == null)
                    m_serverKeyFile = string.Empty;
            }
        }

        /// <summary>
        ///     SshServerPassphrase
        /// </summary>
        public string ServerPassphrase
        {
            get { return m_serverPassphrase; }
            set
            {
                m_serverPassphrase = value;
                if (m_serverPassphrase == null)
                    m_serverPassphrase = string.Empty;
            }
        }

        /// <summary>
        ///     SshServerTimeout(in secs)
        /// </summary>
        public int ServerTimeout
        {
            get { return m_serverTimeout; }
            set { m_serverTimeout = value; }
        }

        /// <summary>
        ///     LogFile
        /// </summary>
        public string LogFile
        {
            get { return m_logFile; }
            set { m_logFile = value; }
        }

        /// <summary>
        ///     TransferBinary
        /// </summary>
        public bool TransferBinary
        {
            get { return m_transferBinary; }
            set { m_transferBinary = value; }
        }

        /// <summary>
        ///     ISshClientConnection.ServerType
        /// </summary>
        int ISshClientConnection.ServerType
        {
            // Integer view for the interface. The cast does not check range, so any int is
            // accepted and stored as the enum.
            get { return (int)ServerType; }
            set { ServerType = (SshConnectionManager.ServerTypes)value; }
        }

        /// <summary>
        ///     ServerFingerprint
        /// </summary>
        public string ServerFingerprint
        {
            get { return m_serverFingerprint; }
            set { m_serverFingerprint = value; }
        }

        /// <summary>
        ///     Compression
        /// </summary>
        public bool Compression
        {
            get { return m_compression; }
            set { m_compression = value; }
        }

        /// <summary>
        ///     ISshClientConnection.ProxyType
        /// </summary>
        int ISshClientConnection.ProxyType
        {
            // Same unchecked cast for the proxy kind. A value outside the known members later
            // makes GetProxy throw.
            get { return (int)m_proxyType; }
            set { m_proxyType = (SshConnectionManager.ProxyTypes)value; }
        }

        /// <summary>
        ///     ProxyHost
        /// </summary>
        public string ProxyHost
        {
            get { return m_proxyHost; }
            set
            {
                m_proxyHost = value;
                if (m_proxyHost == null)
                    m_proxyHost = string.Empty;
                m_proxyHost = m_proxyHost.Trim();
            }
        }

        /// <summary>
        ///     ProxyPort
        /// </summary>
        public int ProxyPort
        {
            get { return m_proxyPort; }
            set { m_proxyPort = value; }
        }

        /// <summary>
        ///     ProxyUser
        /// </summary>
        public string ProxyUser
        {
            get { return m_proxyUser; }
            set
            {
                m_proxyUser = value;
                if (m_proxyUser == null)
                    m_proxyUser = string.Empty;
            }
        }

        /// <summary>
        ///     ProxyPassword
        /// </summary>
        public string ProxyPassword
        {
            get { return m_proxyPassword; }
            set
            {
                m_proxyPassword = value;
                if (m_proxyPassword == null)
                    m_proxyPassword = string.Empty;
            }
        }

        /// <summary>
        /// New connections do not retain the same connection unless the connection string or the
        /// property says otherwise.
        /// </summary>
        protected override bool DefaultRetainSameConnection
        {
            get
            {
                return false;
            }
        }
        #endregion

        #region Properties

        /// <summary>
        ///     ConnectionString
        /// </summary>
        public string ConnectionString
        {
            // Builds the string that ReadConnectionString can parse back. Each group begins and
            // ends with a semicolon, so groups meet as ";;". Enums are written by their member
            // names, and Enum.Parse in the reader accepts those names.
            get
            {
                // The returned string carries host, port, user, key file path and timeout, but no
                // secret.
                string connectionString =
                    ";" + Res.Connections.ConnSSHHost + "=" + ServerHost +
                    ";" + Res.Connections.ConnSSHPort + "=" + ServerPort +
                    ";" + Res.Connections.ConnSSHUser + "=" + ServerUser +
                    ";" + Res.Connections.ConnSSHKeyFile + "=" + ServerKeyFile +
                    ";" + Res.Connections.ConnSSHTimeout + "=" + ServerTimeout +
                    ";";
                // Booleans go through bool.ToString, giving "True" or "False", which
                // Convert.ToBoolean reads back in the setter.
                connectionString +=
                    ";" + Res.Connections.ConnLogFile + "=" + LogFile +
                    ";" + Res.Connections.ConnSSHTransferBinary + "=" + TransferBinary.ToString() +
                    ";" + Res.Connections.ConnSSHType + "=" + ServerType +
                    ";" + Res.Connections.ConnSSHFingerprint + "=" + ServerFingerprint +
                    ";" + Res.Connections.ConnSSHCompression + "=" + Compression.ToString() +
                    ";";
                connectionString +=
                    ";" + Res.Connections.ConnRetainSameConn + "=" + RetainSameConnection.ToString() +
                    ";";
                connectionString +=
                    ";" + Res.Connections.ConnSSHProxyType + "=" + ProxyType +
                    ";" + Res.Connections.ConnSSHProxyHost + "=" + ProxyHost +
                    ";" + Res.Connections.ConnSSHProxyPort + "=" + ProxyPort +
                    ";" + Res.Connections.ConnSSHProxyUser + "=" + ProxyUser +
                    ";";
                // Side effect: the field receives the full string including server password,
                // passphrase and proxy password. The value returned to the caller stops before
                // those three entries.
                m_connectionString = connectionString +
                    ";" + Res.Connections.ConnSSHPassword + "=" + ServerPassword +
                    ";" + Res.Connections.ConnSSHPassphrase + "=" + ServerPassphrase +
                    ";" + Res.Connections.ConnSSHProxyPassword + "=" + ProxyPassword +
                    ";";
                // Returning the secret-free form means whatever persists or shows this property
                // never carries the passwords.
                return connectionString;
            }
            set
            {
                // Null becomes empty. An empty string sends ReadConnectionString into its else
                // branch, where every argument below equals its "not given" marker, so all current
                // property values stay unchanged.
                m_connectionString = value;
                if (m_connectionString == null)
                    m_connectionString = string.Empty;
                // These literals mirror the field defaults: port 22, timeout 60, retain false,
                // binary true, compression true and proxy port 80. The else branch in
                // ReadConnectionString treats any argument equal to these as "keep the current
                // value".
                this.ReadConnectionString(
                    // server
                    string.Empty,
                    22,
                    string.Empty,
                    string.Empty,
                    string.Empty,
                    string.Empty,
                    60,
                    false,
                    string.Empty,
                    true,
                    SshConnectionManager.ServerTypes.Unknown,
                    string.Empty,
                    true,
                    //proxy
                    SshConnectionManager.ProxyTypes.None,
                    string.Empty,
                    ProxyHTTPDefaultPort,
                    string.Empty,
                    string.Empty
                    );
            }
        }

        /// <summary>
        ///     SshProxyType
        /// </summary>
        public SshConnectionManager.ProxyTypes ProxyType
        {
            get { return m_proxyType; }
            set { m_proxyType = value; }
        }

        /// <summary>
        ///     SshServerType
        /// </summary>
        public SshConnectionManager.ServerTypes ServerType
        {
            get { return m_serverType; }
            set { m_serverType = value; }
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Reads SSH connection settings from connection string
        /// </summary>
        private void ReadConnectionString(
            // server
            string sServerHost,
            int nServerPort,
            string sServerUser,
            string sServerPassword,
            string sServerKeyFile,
            string sServerPassphrase,
            int nServerTimeout,
            bool bRetainSameConnection,
            string sLogFile,
            bool bTransferBinary,
            SshConnectionManager.ServerTypes nServerType,
            string sServerFingerprint,
            bool bCompression,
            // proxy
            SshConnectionManager.ProxyTypes nProxyType,
            string sProxyHost,
            int nProxyPort,
            string sProxyUser,
            string sProxyPassword
            )
        {
            // With a non-empty string, each setting is looked up by its resource key and the
            // current property value is passed along. Numeric and boolean entries are converted,
            // and a malformed entry makes Convert or Enum.Parse throw partway through, leaving the
            // earlier settings already applied.
            if (!string.IsNullOrEmpty(m_connectionString))
            {
                // server
                ServerHost = Utils.GetParameter(m_connectionString, Res.Connections.ConnSSHHost, this.ServerHost);
                // Port, timeout and retain flag go through Convert, so an entry like "Port=abc"
                // raises a FormatException here.
                this.ServerPort = Convert.ToInt32(Utils.GetParameter(m_connectionString, Res.Connections.ConnSSHPort, this.ServerPort));
                this.ServerUser = Utils.GetParameter(m_connectionString, Res.Connections.ConnSSHUser, this.ServerUser);
                this.ServerPassword = Utils.GetParameter(m_connectionString, Res.Connections.ConnSSHPassword, this.ServerPassword);
                this.ServerKeyFile = Utils.GetParameter(m_connectionString, Res.Connections.ConnSSHKeyFile, this.ServerKeyFile);
                this.ServerPassphrase = Utils.GetParameter(m_connectionString, Res.Connections.ConnSSHPassphrase, this.ServerPassphrase);
                this.ServerTimeout = Convert.ToInt32(Utils.GetParameter(m_connectionString, Res.Connections.ConnSSHTimeout, this.ServerTimeout));
                this.RetainSameConnection = Convert.ToBoolean(Utils.GetParameter(m_connectionString, Res.Connections.ConnRetainSameConn, this.RetainSameConnection));
                this.LogFile = Utils.GetParameter(m_connectionString, Res.Connections.ConnLogFile, this.LogFile);
                this.TransferBinary = Convert.ToBoolean(Utils.GetParameter(m_connectionString, Res.Connections.ConnSSHTransferBinary, this.TransferBinary));
                // Server type is parsed by member name, matching what the ConnectionString getter
                // writes. An unknown name throws ArgumentException.
                this.ServerType = (SshConnectionManager.ServerTypes)Enum.Parse(typeof(SshConnectionManager.ServerTypes), Utils.GetParameter(m_connectionString, Res.Connections.ConnSSHType, this.ServerType));
                this.ServerFingerprint = Utils.GetParameter(m_connectionString, Res.Connections.ConnSSHFingerprint, this.ServerFingerprint);
                this.Compression = Convert.ToBoolean(Utils.GetParameter(m_connectionString, Res.Connections.ConnSSHCompression, this.Compression));
                // proxy
                this.ProxyType = (SshConnectionManager.ProxyTypes)Enum.Parse(typeof(SshConnectionManager.ProxyTypes), Utils.GetParameter(m_connectionString, Res.Connections.ConnSSHProxyType, this.ProxyType));
                this.ProxyHost = Utils.GetParameter(m_connectionString, Res.Connections.ConnSSHProxyHost, this.ProxyHost);
                this.ProxyPort = Convert.ToInt32(Utils.GetParameter(m_connectionString, Res.Connections.ConnSSHProxyPort, this.ProxyPort));
                this.ProxyUser = Utils.GetParameter(m_connectionString, Res.Connections.ConnSSHProxyUser, this.ProxyUser);
                this.ProxyPassword = Utils.GetParameter(m_connectionString, Res.Connections.ConnSSHProxyPassword, this.ProxyPassword);
            }
            else
            {
                // server
                this.ServerHost = string.IsNullOrEmpty(sServerHost) ? this.ServerHost : sServerHost;
                // The fallback branch overwrites a property only when the argument differs from
                // its marker. For example, nServerPort 2222 replaces the port, while 22 keeps
                // whatever port is already set.
                this.ServerPort = (nServerPort == 22) ? this.ServerPort : nServerPort;
                this.ServerUser = string.IsNullOrEmpty(sServerUser) ? this.ServerUser : sServerUser;
                this.ServerPassword = string.IsNullOrEmpty(sServerPassword) ? this.ServerPassword : sServerPassword;
                this.ServerKeyFile = string.IsNullOrEmpty(sServerKeyFile) ? this.ServerKeyFile : sServerKeyFile;
                this.ServerPassphrase = string.IsNullOrEmpty(sServerPassphrase) ? this.ServerPassphrase : sServerPassphrase;
                this.ServerTimeout = (nServerTimeout == 60) ? this.ServerTimeout : nServerTimeout;
                // Boolean markers differ by field. The retain flag is replaced only by true, while
                // TransferBinary and Compression are replaced only by false, matching their field
                // defaults.
                this.RetainSameConnection = (bRetainSameConnection == false) ? this.RetainSameConnection : bRetainSameConnection;
                this.LogFile = string.IsNullOrEmpty(sLogFile) ? this.LogFile : sLogFile;
                // Example: passing bTransferBinary false sets TransferBinary to false, and passing
                // true leaves the current value, even if that is already false.
                this.TransferBinary = (bTransferBinary == true) ? this.TransferBinary : bTransferBinary;
                this.ServerType = (nServerType == 0) ? this.ServerType : nServerType;
                this.ServerFingerprint = string.IsNullOrEmpty(sServerFingerprint) ? this.ServerFingerprint : sServerFingerprint;
                this.Compression = (bCompression == true) ? this.Compression : bCompression;
                // proxy
                this.ProxyType = (nProxyType == 0) ? this.ProxyType : nProxyType;
                this.ProxyHost = string.IsNullOrEmpty(sProxyHost) ? this.ProxyHost : sProxyHost;
                this.ProxyPort = (nProxyPort == SshClientConnection2.ProxyHTTPDefaultPort) ? this.ProxyPort : nProxyPort;
                this.ProxyUser = string.IsNullOrEmpty(sProxyUser) ? this.ProxyUser : sProxyUser;
                this.ProxyPassword = string.IsNullOrEmpty(sProxyPassword) ? this.ProxyPassword : sProxyPassword;
            }
        }

        /// <summary>
        /// Checks settings in a fixed order and reports only the first problem through reason.
        /// reason is left untouched when the result is true.
        /// </summary>
        protected bool Validate(ref string reason)
        {
            bool bRes = false;
            // The checks run in this order: host set, user set, at least one of password or key
            // file set, and a proxy host whenever a proxy type is chosen.
            if (string.IsNullOrEmpty(ServerHost))
            {
                reason = Res.Connections.InvalidServerHost;
            }
            else if (string.IsNullOrEmpty(ServerUser))
            {
                reason = Res.Connections.InvalidServerUser;
            }
            else if (string.IsNullOrEmpty(ServerPassword) && string.IsNullOrEmpty(ServerKeyFile))
            {
                // A key file alone is enough, so a password is not required when ServerKeyFile is
                // set.
                reason = Res.Connections.InvalidServerPwd;
            }
            else
            {
                // proxy...
                if (this.ProxyType != SshConnectionManager.ProxyTypes.None)
                {
                    // The proxy port is not checked, so a chosen proxy type with a host but any
                    // port passes validation.
                    if (string.IsNullOrEmpty(this.ProxyHost))
                    {
                        reason = Res.Connections.InvalidProxyHost;
                    }
                    else
                    {
                        bRes = true;
                    }
                }
                else
                {
                    bRes = true;
                }
            }
            return bRes;
        }

        /// <summary>
        /// Maps the proxy setting to a Rebex Proxy. The None case still returns a default Proxy
        /// object, because ProxySocket is always built with one.
        /// </summary>
        private Proxy GetProxy()
        {
            Proxy proxy = null;
            switch (this.ProxyType)
            {
                // ProxyTypes.None gives a Proxy built with no arguments, which leaves the
                // library's default settings in place.
                case SshConnectionManager.ProxyTypes.None:
                    proxy = new Proxy();
                    break;
                // The Tunnel proxy kind maps to HTTP CONNECT. The two SOCKS kinds map to their
                // Rebex equivalents on the same host and port.
                case SshConnectionManager.ProxyTypes.Tunnel:
                    proxy = new Proxy(Rebex.Net.ProxyType.HttpConnect, ProxyHost, ProxyPort);
                    break;
                case SshConnectionManager.ProxyTypes.SOCKS4:
                    proxy = new Proxy(Rebex.Net.ProxyType.Socks4, ProxyHost, ProxyPort);
                    break;
                case SshConnectionManager.ProxyTypes.SOCKS5:
                    proxy = new Proxy(Rebex.Net.ProxyType.Socks5, ProxyHost, ProxyPort);
                    break;
                default:
                    throw new ApplicationException("Unknown ssh proxy type"); // critical error.
            }
            // Proxy credentials are attached only when a proxy user is set. The password may be
            // empty.
            if (!string.IsNullOrEmpty(this.ProxyUser))
            {
                proxy.Credentials = new System.Net.NetworkCredential(ProxyUser, ProxyPassword);
            }
            return proxy;
        }
        #endregion

        /// <summary>
        /// Builds the client for one transfer type on the already-open m_session, so all clients
        /// share a single SSH connection. Connect must have set m_session before this runs.
        /// </summary>
        private IDisposable CreateConnection(string fileTransferType)
        {
            IDisposable ret = null;

            switch (fileTransferType)
            {
                // A raw session channel wrapped in Channel. Closing it via Dispose does not affect
                // the shared SSH session.
                case Res.Connections.ConnSharedChannel:
                    ret = new Channel(m_session.OpenSession());
                    
                    break;
                case Res.Connections.ConnSSHFTP:

                    // The SFTP wrapper keeps a reference to this connection so it can rebuild the
                    // session in EnsureSession and close it on Dispose.
                    SftpEx sftp = new SftpEx(this);
                    sftp.LogWriter = m_logWriter;
                    // ServerTimeout is in seconds and Timeout is in milliseconds, so the default
                    // 60 becomes 60000.
                    sftp.Timeout = this.ServerTimeout * 1000;

                    sftp.Bind(m_session);
                    sftp.TransferType = this.TransferBinary ? SftpTransferType.Binary : SftpTransferType.Ascii;
                    sftp.Settings.UseLargeBuffers = true;
                    // UseLargeBuffers together with a download queue length of 4 limits how many
                    // download requests are in flight at once.
                    sftp.Settings.DownloadQueueLength = 4; // 32Kb * 4 (must not increase this parameter!)...

                    // Only the three listed server types are mapped. Any other value leaves the
                    // client's own default server type.
                    switch (this.ServerType)
                    {
                        case SshConnectionManager.ServerTypes.Unknown:
                            sftp.ServerType = SftpServerType.Unknown;
                            break;
                        case SshConnectionManager.ServerTypes.Windows:
                            sftp.ServerType = SftpServerType.Windows;
                            break;
                        case SshConnectionManager.ServerTypes.Unix:
                            sftp.ServerType = SftpServerType.Unix;
                            break;
                    }

                    ret = sftp;

                    break;
                // The terminal client and the SCP client below follow the same pattern: point back
                // at the owner, share the log writer, convert the timeout to milliseconds and bind
                // to the shared session.
                case Res.Connections.ConnSSHTerminal:
                    SshEx ssh = new SshEx(this);
                    ssh.LogWriter = m_logWriter;
                    ssh.Timeout = this.ServerTimeout * 1000;
                    ssh.Bind(m_session);
                    ret = ssh;
                    break;
                case Res.Connections.ConnSSHFileTransfer:
                    ScpEx scp = new ScpEx(this);
                    scp.LogWriter = m_logWriter;
                    scp.Timeout = this.ServerTimeout * 1000;
                    scp.Bind(m_session);
                    ret = scp;
                    break;
                // Names outside the four supported constants throw here, and Connect then stores
                // nothing in the cache.
                default:
                    throw new Exception(Res.Connections.ErrNotSupported); // critical error.
            }

            return ret;
        }

        /// <summary>
        /// Populate
        /// </summary>
        private SshSession Populate()
        {
            // Builds, connects, verifies and authenticates a new session. Each failure surfaces as
            // an exception to Connect, which then caches nothing.
            SshSession ret = null;

            string reason = string.Empty;

            // validate parameters...
            bool bIsValid = this.Validate(ref reason);
            // Validation failure becomes an exception whose message is the resource text chosen by
            // Validate.
            if (!bIsValid)
            {
                throw new Exception(reason); // critical error.
            }

            // setup log writer...
            if (!string.IsNullOrEmpty(this.LogFile))
            {
                // A new file log writer at Debug level is created only when LogFile is set.
                // Without one, m_logWriter keeps its earlier value, null on the first call, and is
                // passed to the session and clients as is.
                m_logWriter = new FileLogWriter(LogFile, LogLevel.Debug);
            }

            // An empty password is turned into null before it is passed to Authenticate. The catch
            // block below also relies on this when it tests the secret.
            string secret = ServerPassword;
            if (secret == string.Empty)
                secret = null;

            // setup private key...
            SshPrivateKey indentity = null;
            // The key file is loaded only when a path is set. An empty passphrase becomes null,
            // for keys stored without one.
            if (!string.IsNullOrEmpty(this.ServerKeyFile))
            {
                string passphrase = ServerPassphrase;
                if (passphrase == string.Empty)
                    passphrase = null;

                indentity = new SshPrivateKey(this.ServerKeyFile, passphrase);
            }

            // The session always goes through a ProxySocket. When no proxy is configured, GetProxy
            // supplies a default Proxy.
            ret = new SshSession(new ProxySocket(GetProxy()));

            ret.LogWriter = m_logWriter;
            ret.Timeout = this.ServerTimeout * 1000;

            // Compression follows the setting. RSA is the preferred host key algorithm, but any
            // host key and key exchange algorithm is accepted.
            ret.Parameters.Compression = this.Compression;
            ret.Parameters.PreferredHostKeyAlgorithm = SshHostKeyAlgorithm.RSA;
            ret.Parameters.HostKeyAlgorithms = SshHostKeyAlgorithm.Any;
            ret.Parameters.KeyExchangeAlgorithms = SshKeyExchangeAlgorithm.Any;
            // Sets the smallest RSA key size the session will accept to 512 bits.
            ret.Parameters.MinimumRsaKeySize = 512;

            // connect to server...
            ret.Connect(this.ServerHost, this.ServerPort);

            // if fingerprint was specified, check it...
            if (!string.IsNullOrEmpty(this.ServerFingerprint))
            {
                // The check runs after the transport connects and before Authenticate, so
                // credentials are only sent once the host's fingerprint matches. The comparison
                // ignores case, so upper- and lower-case hex forms match.
                bool bFPValid = this.ServerFingerprint.Equals(
                    ret.Fingerprint.ToString(),
                    StringComparison.OrdinalIgnoreCase);

                if (!bFPValid)
                {
                    throw new Exception(
                       string.Format(Res.Connections.FingerprintNotMatch_1P, ret.Fingerprint.ToString())
                       );
                }
            }

            // autheticate...
            try
            {
                // With a key file, the user, password (possibly null) and key go to Authenticate
                // together. Otherwise only the user and password are passed.
                if (indentity != null)
                {
                    ret.Authenticate(this.ServerUser, secret, indentity);
                }
                else
                {
                    ret.Authenticate(this.ServerUser, secret);
                }
            }
            catch
            {
                // Rethrows unless the settings allow a retry. Validate has already required a
                // password or a key file, so with no key the password is set and the error is
                // rethrown. With a key and no password it is also rethrown. Only when both a key
                // and a password are set does the code retry with the password alone.
                if (indentity == null && !string.IsNullOrEmpty(secret) || indentity != null && string.IsNullOrEmpty(secret))
                    throw;
                // Second attempt uses password-only authentication. If this one fails, its
                // exception propagates to Connect.
                ret.Authenticate(this.ServerUser, secret);
            }

            return ret;
        }
        #region Nested Types
        #region nested types

        /// <summary>
        /// Adapts a raw SshChannel to ISshChannel. Send and Receive pass straight through, and
        /// Dispose closes the channel.
        /// </summary>
        private sealed class Channel : ISshChannel
        {
            private Rebex.Net.SshChannel m_ch;

            public Channel(Rebex.Net.SshChannel ch)
            {
                m_ch = ch;
            }

            #region IDisposable Members

            /// <summary>
            /// Closing the channel leaves the shared session open for the other clients.
            /// </summary>
            public void Dispose()
            {
                m_ch.Close();
            }

            #endregion

            #region ISshChannel Members

            public void SendData(byte[] data, int offset, int count)
            {
                m_ch.Send(data, offset, count);
            }

            public int ReceiveData(byte[] data, int offset, int count)
            {
                return m_ch.Receive(data, offset, count);
            }

            #endregion
        }

        /// <summary>
        ///     SCP (file transfer protocol over ssh connection)
        /// </summary>
        private sealed class ScpEx : Scp, IScpClient
        {
            /// <summary>
            /// Owning connection, closed when this client is disposed and then set to null so a
            /// second Dispose does nothing.
            /// </summary>
            private ISshClientConnection m_connection;

            public ScpEx(ISshClientConnection connection)
            {
                m_connection = connection;
            }

            #region IScpClient Members

            /// <summary>
            /// SCP has no "skip if exists" mode here, so overwrite false is rejected before any
            /// transfer. With true, the file is uploaded, replacing any existing file.
            /// </summary>
            public void Send(string pathLocal, string pathRemote, bool overwrite)
            {
                if (overwrite == false)
                {
                    throw new Exception(Res.Connections.ErrNOTOVERWRITENotSupported); // critical error...
                }
                base.PutFile(pathLocal, pathRemote);
            }
            public void Receive(string pathRemote, string pathLocal, bool overwrite)
            {
                if (overwrite == false)
                {
                    throw new Exception(Res.Connections.ErrNOTOVERWRITENotSupported); // critical error...
                }
                base.GetFile(pathRemote, pathLocal);
            }

            #endregion

            /// <summary>
            /// Disposing the client closes the owning connection through its Close.
            /// </summary>
            protected override void Dispose(bool disposing)
            {
                if (this.m_connection != null)
                {
                    this.m_connection.Close();
                    this.m_connection = null;
                }
            }
        }

        /// <summary>
        /// SFTP client wrapper that adds the IFtpClient operations. Every public operation first
        /// calls EnsureSession, so a dropped session is rebuilt before the call goes to the server.
        /// </summary>
        private sealed class SftpEx : Sftp, IFtpClient
        {
            private ISshClientConnection m_connection;
            private IDictionary m_options = null;

            public SftpEx(ISshClientConnection connection)
            {
                m_connection = connection;
            }

            /// <summary>
            /// File entry returned by listings. It also serves as the Flee expression owner, so
            /// conditions can refer to Name, FullName, Size, ModifiedTime, IsDirectory and
            /// CreatedTime.
            /// </summary>
            private sealed class FileInfo : IFileInfo
            {
                #region IFileInfo Members

                public System.String Name;

                string IFileInfo.Name
                {
                    get
                    {
                        return this.Name;
                    }
                }

                public System.String FullName;

                string IFileInfo.FullName
                {
                    get
                    {
                        return this.FullName;
                    }
                }

                /// <summary>
                /// Size, ModifiedTime, IsDirectory and CreatedTime all read from SftpItem, which
                /// must be set before they are used. Only the instance used to compile a condition
                /// is created without one.
                /// </summary>
                public long Size
                {
                    get
                    {
                        return SftpItem.Length;
                    }
                }

                public SftpItem SftpItem;

                public System.DateTime ModifiedTime
                {
                    get
                    {
                        return SftpItem.Modified;
                    }
                }

                public bool IsDirectory
                {
                    get
                    {
                        return SftpItem.IsDirectory;
                    }
                }

                public System.DateTime CreatedTime
                {
                    get
                    {
                        // Servers that do not report a creation time give the modified time
                        // instead, so CreatedTime always has a value.
                        return SftpItem.CreationTime.HasValue ? SftpItem.CreationTime.Value : SftpItem.Modified;
                    }
                }

                #endregion

                /// <summary>
                /// SFTP listings give no hash, so this is always null.
                /// </summary>
                string IFileInfo.Hash
                {
                    get
                    {
                        return null;
                    }
                }
            }

            #region IFtpClient Members

            /// <summary>
            /// An empty path counts as a directory, meaning the current one. Any error from the
            /// existence check is swallowed and reported as false.
            /// </summary>
            public bool IsDirectory(string path)
            {
                EnsureSession();

                bool isDirectory = false;

                try
                {
                    isDirectory = string.IsNullOrEmpty(path) || base.DirectoryExists(path);
                }
                catch
                {}
                return isDirectory;
            }

            /// <summary>
            /// Opens the local file for reading and delegates to SendStream. The stream is a
            /// FileStream, which lets SendStream use the local file name when the remote path is a
            /// directory.
            /// </summary>
            public long SendFile(string pathLocal, string pathRemote, bool overwrite)
            {
                EnsureSession();

                using (Stream stream = System.IO.File.OpenRead(pathLocal))
                {
                    return SendStream(stream, pathRemote, overwrite);
                }
            }

            /// <summary>
            /// Returns the value of PutFile, or 0 when overwrite is false and the remote file
            /// already exists. The lock serializes uploads on this client because they change and
            /// then restore its current directory.
            /// </summary>
            public long SendStream(Stream stream, string pathRemote, bool overwrite)
            {
                EnsureSession();


                long ll = 0;
                lock (this)
                {
                    // Normalizes the remote path before the existence check and splitting. For
                    // example, "/in/a.csv" gives the file name "a.csv" and the directory "/in".
                    pathRemote = Utils.GetAltDirectoryPath(pathRemote);
                    if (overwrite || !FileExists(pathRemote))
                    {
                        string fileName = Path.GetFileName(pathRemote);
                        string directory = Utils.GetAltDirectoryPath(Path.GetDirectoryName(pathRemote));

                        // For file uploads to a remote path that is an existing directory, the
                        // local file name is kept and the whole remote path becomes the target
                        // directory. For example, "C:\x\a.csv" sent to "/in" lands as "/in/a.csv".
                        if (stream is System.IO.FileStream)
                        {
                            if (DirectoryExists(pathRemote))
                            {
                                fileName = Path.GetFileName((stream as System.IO.FileStream).Name);
                                directory = pathRemote;
                            }
                        }

                        string oldDirecotry = null;
                        try
                        {
                            // When a directory is known, the client switches into it so PutFile
                            // can use the bare file name. The old directory is saved so it can be
                            // restored afterwards.
                            if (!string.IsNullOrEmpty(directory))
                            {
                                try
                                {
                                    oldDirecotry = GetCurrentDirectory();
                                    origChangeDirectory(directory);
                                }
                                catch
                                {
                                    // If the directory change fails, the upload falls back to the
                                    // full combined path. Setting oldDirecotry to empty stops the
                                    // finally block from trying to restore the directory.
                                    fileName = Utils.GetAltDirectoryPath(Path.Combine(
                                        directory,
                                        fileName
                                        ));
                                    oldDirecotry = string.Empty;
                                }
                            }

                            // fileName is either bare, relative to the directory just entered, or
                            // the combined path from the fallback.
                            ll = base.PutFile(stream, fileName);

                            // An attributes entry in the options set by SetOptions is read as an
                            // integer and applied as the uploaded file's permission bits. A
                            // non-numeric value throws here, after the file has already been
                            // uploaded.
                            if (m_options != null &&
                                m_options.Contains(Res.Connections.ConnSSHAttributes))
                            {
                                int attr = Convert.ToInt32(m_options[Res.Connections.ConnSSHAttributes].ToString());
                                base.SetAttributes(fileName,
                                    new Rebex.Net.SftpAttributes()
                                    {
                                        Permissions = (Rebex.Net.SftpPermissions)attr
                                    });
                            }
                        }
                        finally
                        {
                            // Restores the earlier working directory even if the upload failed.
                            // Errors during the restore are swallowed so they do not replace the
                            // original exception.
                            try
                            {
                                if (!string.IsNullOrEmpty(oldDirecotry))
                                {
                                    origChangeDirectory(oldDirecotry);
                                }
                            }
                            catch
                            {}
                        }
                    }
                }
                return ll;
            }

            /// <summary>
            /// Skips the download when overwrite is false and the local file exists, and returns 0
            /// in that case. Otherwise it returns the value from GetFile.
            /// </summary>
            public long ReceiveFile(string pathRemote, string pathLocal, bool overwrite)
            {
                EnsureSession();

                // to not receive stream over network
                long ll = 0;
                if (overwrite || !System.IO.File.Exists(pathLocal))
                {
                    ll = base.GetFile(pathRemote, pathLocal);
                }
                return ll;
            }

            /// <summary>
            /// Returns the library's download stream. Disposing it is left to the caller.
            /// </summary>
            public Stream ReceiveStream(string pathRemote)
            {
                EnsureSession();

                return base.GetDownloadStream(pathRemote);
            }

            /// <summary>
            /// SetFileTime, CreateDirectory, DeleteDirectory and RenameFile each ensure a live
            /// session and then make a single call to the corresponding base method.
            /// </summary>
            public void SetFileTime(string path, System.DateTime fileTime)
            {
                EnsureSession();

                base.SetFileDateTime(path, fileTime);
            }

            public void CreateDirectory(string pathRemote)
            {
                EnsureSession();

                base.CreateDirectory(pathRemote);
            }

            public void DeleteDirectory(string pathRemote)
            {
                EnsureSession();

                base.RemoveDirectory(pathRemote);
            }

            public void RenameFile(string pathSource, string pathTarget)
            {
                EnsureSession();

                base.Rename(pathSource, pathTarget);
            }

            /// <summary>
            /// Short overload: no subdirectory recursion and no filter condition.
            /// </summary>
            public IFileInfo[] GetListing(string pathRemote, bool recurse, bool includeDirs)
            {
                EnsureSession();

                return GetListing(pathRemote, recurse, includeDirs, false, string.Empty);
            }

            /// <summary>
            /// Without recurse, pathRemote is looked up as a single item. With recurse, the path is
            /// split into a directory and an upper-cased wildcard pattern, and matching entries are
            /// collected by enumerate, filtered by the optional Flee condition.
            /// </summary>
            public IFileInfo[] GetListing(string pathRemote, bool recurse, bool includeDirs, bool recurseSubdirs, string condition)
            {
                EnsureSession();

                ArrayList items = new ArrayList();
                if (recurse)
                {
                    string path = pathRemote;
                    string fileEx = string.Empty;
                    if (Utils.IsWildcard(pathRemote) ||
                        !IsDirectory(pathRemote))
                    {
                        path = Path.GetDirectoryName(pathRemote);
                        fileEx = Utils.GetPosixFileName(pathRemote).ToUpper();
                    }
                    path = Utils.GetAltDirectoryPath(path);
                    if (string.IsNullOrEmpty(fileEx))
                    {
                        fileEx = "*";
                    }

                    Flee.PublicTypes.IGenericExpression<bool> condEx = null;
                    if (!string.IsNullOrEmpty(condition))
                    {
                        // The condition is compiled once against a placeholder FileInfo. enumerate
                        // then swaps the real entry in as Owner before each evaluation, and a
                        // compile error throws here.
                        condEx = Utils.GetFLEEContext(new FileInfo()).CompileGeneric<bool>(condition);
                    }

                    enumerate(items, path, fileEx, includeDirs, recurseSubdirs, condEx);
                }
                else
                {
                    // Non-recursive mode uses only the first returned item.
                    SftpItemCollection list = base.GetList(pathRemote);
                    // Operator precedence makes this read: at least one item, and (the item is not
                    // a directory or includeDirs is set). The entry's name comes from pathRemote,
                    // not from the server listing.
                    if (list.Count > 0 &&
                        list[0].IsDirectory == false | includeDirs)
                    {
                        FileInfo fi = new FileInfo();
                        fi.Name = Path.GetFileName(pathRemote);
                        fi.FullName = pathRemote;
                        fi.SftpItem = list[0];
                        items.Add(fi);
                    }
                }

                // The collected entries are copied out as an IFileInfo array. When nothing
                // matched, the array is empty rather than null.
                return (IFileInfo[])items.ToArray(typeof(IFileInfo));
            }

            /// <summary>
            /// The options dictionary is kept by reference and read on each SendStream. Null
            /// disables the attribute handling.
            /// </summary>
            public void SetOptions(IDictionary options)
            {
                m_options = options;
            }

            /// <summary>
            /// Closes the owning connection, which is shared by every client it created.
            /// </summary>
            public void Close()
            {
                m_connection.Close();
            }

            #endregion

            /// <summary>
            /// Like the SCP wrapper, disposing closes the owning connection once and then clears
            /// the reference.
            /// </summary>
            protected override void Dispose(bool disposing)
            {
                if (this.m_connection != null)
                {
                    this.m_connection.Close();
                    this.m_connection = null;
                }
            }

            /// <summary>
            /// Collects the matching items of a remote directory
            /// </summary>
            /// <param name="alist"></param>
            /// <param name="path"></param>
            /// <param name="fileEx"></param>
            /// <param name="includeDirs"></param>
            /// <param name="recurseSubdirs"></param>
            /// <param name="condExp"></param>
            private void enumerate(
                ArrayList alist,
                string path,
                string fileEx,
                bool includeDirs,
                bool recurseSubdirs,
                Flee.PublicTypes.IGenericExpression<bool> condExp)
            {
                // An empty path lists the current remote directory. Otherwise the listing is taken
                // from the given path.
                SftpItemCollection all = string.IsNullOrEmpty(path)
                    ? GetList()
                    : GetList(path);
                foreach (SftpItem item in all)
                {
                    string name = item.Name;

                    FileInfo fi = new FileInfo();
                    fi.SftpItem = item;
                    fi.Name = name;
                    // FullName is the parent path plus "/" (added only if missing) plus the entry
                    // name. For example, path "/logs" and name "a.txt" give "/logs/a.txt". At the
                    // root of an empty path, FullName is just the name.
                    fi.FullName = path;
                    if (!string.IsNullOrEmpty(fi.FullName))
                    {
                        if (!fi.FullName.EndsWith(
                            Path.AltDirectorySeparatorChar.ToString()
                            )
                            )
                        {
                            fi.FullName += Path.AltDirectorySeparatorChar.ToString();
                        }
                    }
                    fi.FullName += name;

                    // Names are upper-cased to match the pattern, which was upper-cased the same
                    // way, so matching ignores case.
                    bool fileMatch = Utils.IsWildcardMatch(
                        fileEx,
                        0,
                        name.ToUpper(),
                        0);
                    // The condition is evaluated only for names that already match the pattern. It
                    // runs with this entry as its owner.
                    if (fileMatch && condExp != null)
                    {
                        condExp.Owner = fi;
                        fileMatch = condExp.Evaluate();
                    }

                    // Directories are added only when includeDirs is set and they match. Recursion
                    // into a directory does not depend on whether it matched, so the pattern
                    // filters entries but not which folders are descended.
                    if (item.IsDirectory == true)
                    {
                        if (includeDirs && fileMatch)
                        {
                            alist.Add(fi);
                        }
                        if (recurseSubdirs)
                        {
                            enumerate(
                                alist,
                                fi.FullName,
                                fileEx,
                                includeDirs,
                                true,
                                condExp
                                );
                        }
                    }
                    else
                    {
                        // Non-directory entries are added when they pass both the pattern and the
                        // condition.
                        if (fileMatch)
                        {
                            alist.Add(fi);
                        }
                    }
                }
            }

            /// <summary>
            /// Ignores empty paths, so a directory that could not be determined is never entered.
            /// </summary>
            private void origChangeDirectory(string path)
            {
                if (!string.IsNullOrEmpty(path))
                {
                    base.ChangeDirectory(path);
                }
            }

            /// <summary>
            /// Rebuilds the session when the owning connection reports it is not connected, then
            /// rebinds this client to the new session. The lock stops concurrent calls from
            /// rebuilding twice.
            /// </summary>
            private void EnsureSession()
            {
                lock (this)
                {
                    if (m_connection != null && !m_connection.IsConnected())
                    {
                        // Writes false to the retain flag and then restores the saved value before
                        // reconnecting.
                        bool f = m_connection.RetainSameConnection;
                        m_connection.RetainSameConnection = false;
                        m_connection.RetainSameConnection = f;
                        // Connect on the owner returns its cached SFTP client after building a new
                        // session if needed. This client then drops its old binding and binds to
                        // that client's session.
                        Sftp client = (Sftp)m_connection.Connect();
                        base.Disconnect();
                        base.Bind(client.Session);
                    }
                }
            }
        }

        /// <summary>
        /// Ssh terminal
        /// </summary>
        private sealed class SshEx : Ssh, ISshExecute
        {
            /// <summary>
            /// Owning connection, closed when the terminal client is disposed.
            /// </summary>
            private ISshClientConnection m_connection;

            public SshEx(ISshClientConnection connection)
            {
                m_connection = connection;
            }

            #region ISshExecute Members

            /// <summary>
            /// Runs one command and blocks until all its output has been read. The exit code is
            /// read after the output, once the command has finished.
            /// </summary>
            public int RunCommand(string command, out string output)
            {
                Shell cmd = base.StartCommand(command);
                output = cmd.ReadAll();
                return cmd.GetExitCode();
            }

            #endregion

            /// <summary>
            /// Closes the owning connection once and then clears the reference so a second Dispose
            /// does nothing.
            /// </summary>
            protected override void Dispose(bool disposing)
            {
                if (this.m_connection != null)
                {
                    this.m_connection.Close();
                    this.m_connection = null;
                }
            }
        }

        /// <summary>
        /// Local TCP port forward. It listens on a local IPv4 endpoint, and for each accepted
        /// client it opens an SSH TCP/IP channel to the target and pumps bytes both ways on two
        /// threads.
        /// </summary>
        private sealed class Tunnel : IDisposable
        {
            /// <summary>
            /// The constructor binds, listens and starts the accept thread. A bad endpoint string
            /// or a bind failure throws before the thread exists.
            /// </summary>
            public Tunnel(ILogWriter logWriter, SshSession ssh, string tunKey, string tunTo)
            {
                m_logWriter = logWriter;
                m_ssh = ssh;

                // tunKey must be "IPv4:port". A missing colon makes tox[1] throw, and a host name
                // makes IPAddress.Parse throw.
                string[] tox = tunKey.Split(':');

                IPEndPoint remEP = new IPEndPoint(
                    IPAddress.Parse(tox[0]),
                    Int32.Parse(tox[1])
                    );

                // local endpoint
                m_lst = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
                // Binds the listening socket to the endpoint parsed from tunKey.
                m_lst.Bind(remEP);

                // tunTo is parsed the same way and becomes the destination the server connects to
                // for each client.
                string[] to = tunTo.Split(':');
                m_remEP = new IPEndPoint(
                    IPAddress.Parse(to[0]),
                    Int32.Parse(to[1])
                    );

                Start();
            }

            #region Members

            /// <summary>
            /// The log writer may be null. Log then does nothing.
            /// </summary>
            private ILogWriter m_logWriter = null;

            private SshSession m_ssh = null;

            /// <summary>
            /// The listening socket is set to null by Dispose.
            /// </summary>
            private Socket m_lst = null;

            /// <summary>
            /// Accepted local sockets, guarded by lock(this). They are added in the accept loop and
            /// removed in shutdown or Dispose.
            /// </summary>
            private ArrayList m_clients = new ArrayList();

            private IPEndPoint m_remEP = null;

            /// <summary>
            /// Each accepted client adds 2 and each of its two pump threads subtracts 1 in
            /// shutdown. One live client shows 2, and the count returns to 0 after both pumps end.
            /// </summary>
            private int m_clientCount = 0;

            #endregion

            #region Methods

            /// <summary>
            /// Closing the listener ends the accept loop. The accepted sockets are then closed
            /// under the lock, which makes their pump threads fall into shutdown.
            /// </summary>
            public void Dispose()
            {
                if (this.m_lst != null)
                {
                    this.m_lst.Close();
                    this.m_lst = null;
                }
                lock (this)
                {
                    foreach (Socket cln in this.m_clients)
                    {
                        try
                        {
                            cln.Close();
                        }
                        catch
                        { };
                    }
                    this.m_clients.Clear();
                }
            }

            private void Log(string message)
            {
                if (this.m_logWriter != null)
                {
                    // Writes at Debug level with the session's type as the source and "Tunnel" as
                    // the category.
                    this.m_logWriter.Write(LogLevel.Debug, m_ssh.GetType(), 0, "Tunnel", message);
                }
            }

            /// <summary>
            /// Listen backlog is 4 pending connections. Accepting runs on its own thread, so the
            /// constructor returns at once.
            /// </summary>
            private void Start()
            {
                // listen
                m_lst.Listen(4);
                Thread thdListen = new Thread(new ThreadStart(acceptFunc));
                thdListen.Start();
            }

            /// <summary>
            /// Accept loop. It exits only by an exception. A SocketException closes the socket
            /// being handled, if any, and ends the thread.
            /// </summary>
            private void acceptFunc()
            {
                Socket lcl = null;
                try
                {
                    while (true)
                    {
                        // Reset on each pass so the catch block never closes a socket that was
                        // already handed to the pump threads.
                        lcl = null;

                        // waiting for client.
                        lcl = m_lst.Accept();

                        Log(String.Format("{0:yyyy/MM/dd hh:mm:ss} - CLI(ACC) ....", DateTime.Now));

                        SshChannel rem;
                        try
                        {
                            // If the server refuses the forward, the error is logged, the local
                            // client is closed and the loop waits for the next client.
                            rem = m_ssh.OpenTcpIpTunnel(m_remEP);
                        }
                        catch (Exception ex)
                        {
                            Log(string.Format("{0:yyyy/MM/dd hh:mm:ss} - CLI(ERR) {1}", DateTime.Now, ex.Message));
                            lcl.Close();
                            continue;
                        }
                        // The socket is tracked so Dispose can close it.
                        lock (this)
                        {
                            m_clients.Add(lcl);
                        }
                        m_clientCount += 2;
                        Log(string.Format(
                            "{0:yyyy/MM/dd hh:mm:ss} - CLI({1}) +add [{2}]",
                            DateTime.Now,
                            rem,
                            m_clientCount
                            ));

                        // thread..
                        Thread thdListen = new Thread(new ParameterizedThreadStart(neg_udp_proxying));
                        // Each client gets two threads. One copies channel to socket and the other
                        // copies socket to channel. Both receive the same channel and socket pair.
                        Thread thdSend = new Thread(new ParameterizedThreadStart(pos_udp_proxying));
                        thdListen.Start(new object[] { rem, lcl });
                        thdSend.Start(new object[] { rem, lcl });
                    }
                }
                catch (SocketException)
                {
                    // error multy socket closed


                    if (lcl != null)
                    {
                        lcl.Close();
                    }
                }
            }

            /// <summary>
            /// Copies from the SSH channel to the local socket in 4096-byte blocks until the
            /// channel returns 0. It then shuts down the socket's send side so the local peer sees
            /// end of stream.
            /// </summary>
            private void neg_udp_proxying(object o)
            {
                object[] array = (object[])o;
                SshChannel rem = (SshChannel)array[0];
                Socket lcl = (Socket)array[1];

                byte[] buffer = new byte[4096];
                try
                {
                    int ai = 0;
                    // Receive returning 0 means the remote side closed the channel, which ends the
                    // loop.
                    while ((ai = rem.Receive(buffer, 0, buffer.Length)) != 0)
                    {
                        lcl.Send(buffer, 0, ai, SocketFlags.None);
                    }
                    lcl.Shutdown(SocketShutdown.Send);
                }
                catch (ObjectDisposedException)
                {
                    // sshchannel, socket disposed...
                }
                catch (SocketException e)
                {
                    // Socket errors other than the two listed codes are logged. Those two are
                    // dropped without a log entry.
                    if (e.ErrorCode != 10054 && e.ErrorCode != 10053)
                    {
                        Log(e.Message);
                    }
                }
                catch (SshException e)
                {
                    // SSH errors other than a closed connection are rethrown on this thread, and
                    // shutdown is then not called by this thread.
                    if (e.Status != SshExceptionStatus.ConnectionClosed)
                    {
                        throw;
                    }
                }
                // Reached after normal end or any handled error, so both ends get closed even if
                // only one direction finished.
                shutdown(rem, lcl);
            }

            /// <summary>
            /// Copies from the local socket to the SSH channel in 4096-byte blocks until the local
            /// side sends 0 bytes. The error handling is the same as the other direction.
            /// </summary>
            private void pos_udp_proxying(object o)
            {
                object[] array = (object[])o;
                SshChannel rem = (SshChannel)array[0];
                Socket lcl = (Socket)array[1];

                byte[] buffer = new byte[4096];
                try
                {
                    int ai = 0;
                    // A 0-byte receive means the local client closed its sending side.
                    while ((ai = lcl.Receive(buffer)) != 0)
                    {
                        rem.Send(buffer, 0, ai);
                    }
                }
                catch (ObjectDisposedException)
                {
                    // sshchannel, socket disposed...
                }
                catch (SocketException e)
                {
                    if (e.ErrorCode != 10054 && e.ErrorCode != 10053)
                    {
                        Log(e.Message);
                    }
                }
                catch (SshException e)
                {
                    if (e.Status != SshExceptionStatus.ConnectionClosed)
                    {
                        throw;
                    }
                }
                shutdown(rem, lcl);
            }

            /// <summary>
            /// Called once by each pump thread, so it runs twice per client. Both calls close the
            /// socket and channel, and the second one finds them already closed.
            /// </summary>
            private void shutdown(SshChannel rem, Socket lcl)
            {
                // Locking on the socket keeps the two pump threads from closing and counting at
                // the same time for the same client.
                lock (lcl)
                {
                    Log(string.Format(
                        "{0:yyyy/MM/dd hh:mm:ss} - CLI({1}) closing...",
                        DateTime.Now,
                        rem
                        ));

                    lcl.Close();
                    rem.Close();

                    // Each call subtracts 1, balancing the 2 added per client in the accept loop.
                    m_clientCount--;
                    Log(string.Format(
                        "{0:yyyy/MM/dd hh:mm:ss} - CLI({1}) -removed [{2}]",
                        DateTime.Now,
                        rem,
                        m_clientCount
                        ));
                }

                // The socket is removed under the tunnel lock. The second call finds it already
                // gone, since IndexOf returns -1.
                lock (this)
                {
                    int pos = m_clients.IndexOf(lcl);
                    if (pos >= 0)
                    {
                        m_clients.RemoveAt(pos);
                    }
                }
            }
            #endregion
        }
        #endregion // Nested Types
        #endregion
    }
}
