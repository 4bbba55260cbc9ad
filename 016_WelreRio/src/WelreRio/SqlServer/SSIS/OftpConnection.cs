/*
 * Wraps an OFTP transport and session behind one SSIS connection object. Settings arrive either as
 * properties or as a semicolon-separated connection string, which is parsed back into those
 * properties. They are then used to build a client link (Connect) or a listening server
 * (ReceiveSingleFile). A caller next creates a session with InitiateSession, describes the dataset
 * with SetFileDescriptor and runs Upload or Download, each blocking on the library's async result
 * until it completes or times out. Every session reads one static OftpConfig, whose user id and
 * password are overwritten from the current instance each time a session is created. Files for the
 * session come from createOftpFile, which maps datasets to the configured file path or local
 * directory.
 */
using System;
using System.ComponentModel;
using System.Net;
using System.Net.Security;
using System.Threading;
using System.IO;
using OftpConnector;
using OftpConnector.control;
using OftpConnector.data;
using OftpConnector.exception;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Instances are handed out by OftpConnectionManager, either as its single internal instance or
    /// as a fresh copy per AcquireConnection; only s_oftpConfig is common to all of them.
    /// </summary>
    internal sealed class OftpConnection : IOftpConnection, IOftpNetClient
    {
        /// <summary>
        /// Static, so common to every instance and thread. newSession writes UserId, UserPass and
        /// UserData into it before each session, so the most recently created session decides what
        /// the next reader sees, including the Originator taken by SetFileDescriptor.
        /// </summary>
        private static OftpConfig s_oftpConfig;
        /// <summary>
        /// Path createOftpFile opens for any outgoing dataset, whatever name the descriptor
        /// carries.
        /// </summary>
        private string s_filepath = string.Empty;

        private readonly bool m_isConnected;
        private readonly bool m_isSecure;
        private readonly NetType m_networkType;
        private OftpTcpNet m_net;
        private OftpSession m_session;
        private OftpFileDescriptor m_fileDescriptor;
        internal string m_connectionString = String.Empty;
        /// <summary>
        /// Directory into which createOftpFile writes received datasets.
        /// </summary>
        private string s_localPath = string.Empty;

        // Basic Properties
        private IPAddress m_serverHost;
        /// <summary>
        /// Starts at 3305, equal to Consts.DefaultServerPort, the value parseExpressions treats as
        /// not supplied.
        /// </summary>
        private int m_serverPort = 3305;
        private int m_serverTimeout = 60;
        private string m_TLSCertPath = string.Empty;
        private string m_TLSCertPass = string.Empty;
        private bool m_retainSameConnection;

        // Proxy Properties
        private IPAddress m_proxyHost;
        private int m_proxyPort;

        // OFTP Properties
        private string m_ssidCode = string.Empty;
        private string m_ssidPassword = string.Empty;
        private string m_LocalCertPath = string.Empty;
        private string m_LocalCertPass = string.Empty;
        private string m_RemoteCertPath = string.Empty;
        private string m_RemoteCertPass = string.Empty;

        /// <summary>
        /// Defaults the ConnectionString setter passes to parseExpressions.
        /// </summary>
        public static class Consts
        {
            public const int DefaultServerPort = 3305;
            public const int DefaultSecuredServerPort = 6619;
            public const int DefaultServerTimeout = 60;
            public const int DefaultProxyPort = 0;
        };

        public OftpConnection()
        {
            // Runs on every construction, including the copies AcquireConnection makes.
            Utils.EnableStrongTls();
        }

        static OftpConnection()
        {
            // Built once per process, with the user fields left for newSession to fill. Timeout is
            // in milliseconds as waitOnResult passes it to WaitOne, so the default wait is 10
            // seconds.
            s_oftpConfig = new OftpConfig
            {
                AllowCompression = false,
                AllowedModes = TransferMode.Both,
                AllowedRoles = RoleCaps.Both,
                AllowRestart = true,
                MaxBufferSize = 2048,
                MaxCredits = 2,
                SpecialLogicCaps = Capabilities.None,
                Timeout = 10000,
            };
            AssemblyResolver.InitLoadingFromInstallFolder();
        }

        #region IOftpConnection Members

        public object Connect()
        {
            lock (this)
            {
                // Reuses the transport only while it reports connected; a disconnected or missing
                // m_net is replaced by a new client.
                if (m_net == null || !m_net.IsConnected)
                {
                    m_net = newClient();
                }

                // Returns the connection itself rather than the transport, so callers go on using
                // this object's session methods.
                return this;
            }
        }

        public void Close()
        {
            // With RetainSameConnection set, the link stays open across Close calls;
            // ReleaseConnection clears the flag temporarily when it needs a real close.
            if (RetainSameConnection)
            {
                return;
            }

            lock (this)
            {
                if (m_net != null && m_net.IsConnected)
                {
                    m_net.Disconnect();
                    // Clearing the reference makes the next Connect build a fresh client.
                    m_net = null;
                }
            }
        }

        /// <summary>
        /// Unlike Close, these members delegate straight to m_net with no lock or null check, so
        /// they need a prior Connect or ReceiveSingleFile.
        /// </summary>
        public void Disconnect() => m_net.Disconnect();

        public Stream GetInputStream() => m_net.GetInputStream();

        public Stream GetOutputStream() => m_net.GetOutputStream();

        public bool IsConnected => m_isConnected;

        public bool IsSecure => m_isSecure;

        public NetType NetworkType => m_networkType;

        #endregion

        #region IOftpConnection Data Members

        public object ReceiveSingleFile()
        {
            lock (this)
            {
                // Replaces any existing transport with a listener on ServerPort; the session is
                // created inside the listener callback in newServer, not here.
                m_net = newServer();
                return this;
            }
        }

        public void InitiateSession()
        {
            // The session reads and writes through m_net, so Connect must have run first; Upload
            // and Download use the session stored here.
            m_session = newSession();
            waitOnResult(Resources.SessionInitiate, m_session.Initiate(), 0);
        }

        public void Upload()
        {
            // Needs both InitiateSession and SetFileDescriptor beforehand and waits with the
            // default configured timeout.
            waitOnResult(string.Format(Resources.SessionUpload, m_fileDescriptor.DatasetName), m_session.Upload(m_fileDescriptor), 0);
        }

        public void Download()
        {
            waitOnResult(string.Format(Resources.SessionDownload, m_fileDescriptor.DatasetName), m_session.Download(m_fileDescriptor), 0);
        }

        public void SetFileDescriptor(string strFileDesc)
        {
            // Expects colon-separated fields: index 1 is the cipher number, 2 the dataset name,
            // optional 3 a FileFormat member name, 4 the offset and 5 a description; index 0 is
            // not read. For example, "x:0:INV.DAT" gives cipher 0, FileFormat.Default, offset 0
            // and an empty description, while fewer than three fields fail on tokens[2]. A
            // description containing ':' keeps only its part before that colon.
            string[] tokens = strFileDesc.Split(new char[] { ':' });
            var tokenCount = tokens.Length;

            FileFormat paramFileFormat;
            if (tokenCount > 3)
            {
                // Enum.Parse here is case-sensitive and throws for an unknown name rather than
                // falling back to Default.
                paramFileFormat = (FileFormat)Enum.Parse(typeof(FileFormat), tokens[3]);
            }
            else
            {
                paramFileFormat = FileFormat.Default;
            }

            long paramOffset = 0;
            if (tokenCount > 4)
            {
                // Becomes RestartPos; non-numeric text throws FormatException.
                paramOffset = Int64.Parse(tokens[4]);
            }

            // Destination comes from this connection's SSIDCode, while Originator is read from the
            // static config that newSession fills, so calling InitiateSession first makes it match
            // this connection.
            m_fileDescriptor = new OftpFileDescriptor
            {
                DatasetName = tokens[2],
                Format = paramFileFormat,
                DateTime = new OftpDateTime(),
                RestartPos = paramOffset,
                Cipher = (CipherSelection)(int.Parse(tokens[1])),
                Compression = CompressionType.Off,
                Description = tokenCount > 5 ? tokens[5] : string.Empty,
                Envelope = EnvelopeFormat.No,
                SecurityLevel = SecurityLevel.None,
                Destination = new OftpIdCode(SSIDCode),
                Originator = s_oftpConfig.UserId,
                ShouldSign = true,
            };
        }

        public void SetFilePath(string path)
        {
            s_filepath = path;
        }

        public void SetLocalDirectory(string path)
        {
            s_localPath = path;
        }

        #endregion

        #region IOftpConnection Private Functions

        /// <summary>
        /// Source files are read from this connection's file path; received files are written into
        /// its local directory under the dataset's bare file name.
        /// </summary>
        private IOftpFile createOftpFile(OftpFileDescriptor fileDescriptor)
        {
            // GetFileName drops any directory part, so a received "in/ORD.txt" is written as
            // ORD.txt inside s_localPath.
            string fileName = Path.GetFileName(fileDescriptor.DatasetName);
            string filePath;
            if (fileDescriptor.IsSource)
            {
                filePath = s_filepath;
            }
            else
            {
                // Empty or dot-only names would resolve to the directory itself or its parent, so
                // they are refused before combining.
                if (string.IsNullOrEmpty(fileName) || fileName == "." || fileName == "..")
                {
                    throw new ArgumentException(fileDescriptor.DatasetName);
                }
                filePath = Path.Combine(s_localPath, fileName);
            }
            // In both directions the dataset is renamed to its upper-cased bare file name, e.g.
            // "in/ORD.txt" becomes "ORD.TXT".
            fileDescriptor.DatasetName = fileName.ToUpper();
            return new PlainFile(filePath, fileDescriptor.IsSource, false);
        }

        private static void waitOnResult(string message, IAsyncResult operation, int timeout)
        {
            // Blocks the calling thread. A timeout of 0 means s_oftpConfig.Timeout (10000 ms), and
            // -1, as newServer passes for BecomeSpeaker, waits without limit.
            if (!operation.AsyncWaitHandle.WaitOne(timeout == 0 ? s_oftpConfig.Timeout : timeout))
            {
                throw new TimeoutException();
            }
        }

        #endregion

        #region OftpNetClient Interface Properties
        public IPAddress ServerHost { get => m_serverHost; set => m_serverHost = value; }
        public int ServerPort { get => m_serverPort; set => m_serverPort = value; }
        public int ServerTimeout { get => m_serverTimeout; set => m_serverTimeout = value; }
        public string TLSCertPath { get => m_TLSCertPath; set => m_TLSCertPath = value; }
        public string TLSCertPass { get => m_TLSCertPass; set => m_TLSCertPass = value; }

        public IPAddress ProxyHost { get => m_proxyHost; set => m_proxyHost = value; }
        public int ProxyPort { get => m_proxyPort; set => m_proxyPort = value; }

        public string SSIDCode { get => m_ssidCode; set => m_ssidCode = value; }
        public string SSIDPassword { get => m_ssidPassword; set => m_ssidPassword = value; }

        public string LocalCertPath { get => m_LocalCertPath; set => m_LocalCertPath = value; }
        public string LocalCertPass { get => m_LocalCertPass; set => m_LocalCertPass = value; }

        public string RemoteCertPath { get => m_RemoteCertPath; set => m_RemoteCertPath = value; }
        public string RemoteCertPass { get => m_RemoteCertPass; set => m_RemoteCertPass = value; }

        #endregion

        #region IOftpConnectionManager
        /// <summary>
        /// The returned string omits the four passwords, which go only into m_connectionString, so
        /// saved or copied settings need their passwords set separately. A null host renders as an
        /// empty value, e.g. "ServerHost=;".
        /// </summary>
        public string ConnectionString
        {
            get
            {
                string connectionString;
                connectionString = "ServerHost=" + ServerHost;
                connectionString += ";ServerPort=" + ServerPort;
                connectionString += ";TLSCertPath=" + TLSCertPath;
                connectionString += ";ServerTimeout=" + ServerTimeout;
                connectionString += ";";
                connectionString += "SSIDCode=" + SSIDCode;
                connectionString += ";";
                connectionString += "LocalCertPath=" + LocalCertPath;
                connectionString += ";RemoteCertPath=" + RemoteCertPath;
                connectionString += ";";
                connectionString += "RetainSameConnection=" + RetainSameConnection.ToString();
                connectionString += ";";
                connectionString += "ProxyHost=" + ProxyHost + ";ProxyPort=" + ProxyPort + ";";
                m_connectionString = connectionString
                    + "TLSCertPass=" + TLSCertPass
                    + ";SSIDPassword=" + SSIDPassword
                    + ";LocalCertPass=" + LocalCertPass
                    + ";RemoteCertPass=" + RemoteCertPass
                    + ";";
                return connectionString;
            }

            set
            {
                // Null is normalised to empty so parseExpressions can branch on emptiness.
                m_connectionString = value;
                if (m_connectionString == null)
                {
                    m_connectionString = string.Empty;
                }

                // Every argument is the default that the else branch of parseExpressions ignores,
                // so an empty string leaves all properties unchanged and only a non-empty string
                // reassigns them.
                parseExpressions(null, Consts.DefaultServerPort, string.Empty,
                    string.Empty, Consts.DefaultServerTimeout, false, string.Empty,string.Empty,
                    string.Empty, string.Empty, string.Empty, string.Empty,
                    string.Empty, string.Empty, null, Consts.DefaultProxyPort, string.Empty, string.Empty);
            }
        }

        public bool RetainSameConnection
        {
            get => m_retainSameConnection;
            set => m_retainSameConnection = value;
        }

        #endregion

        #region IOftpConnectionManager Private Functions
#pragma warning disable 162

        /// <summary>
        /// With a non-empty m_connectionString, every property is reread from it. Otherwise each
        /// argument overrides its property only when it differs from the default: serverPort 6619
        /// replaces ServerPort, while 3305 keeps the current value.
        /// </summary>
        private void parseExpressions(
            IPAddress serverHost,
            int serverPort,
            String lclHost,
            String lclPort,
            int serverTimeout,
            bool retainSameConnection,
            string tlsCertPath,
            string tlsCertPass,
            string ssidCode,
            string ssidPassword,
            string localCertPath,
            string localCertPass,
            string remoteCertPath,
            string remoteCertPass,
            IPAddress proxyHost,
            int proxyPort,
            string externalConnectionString,
            string externalConnectionMgr)
        {
            if (!string.IsNullOrEmpty(m_connectionString))
            {
                IPAddress parsedIPAddress;
                // Each lookup passes the current property value along with the key. An unparsable
                // or empty host becomes null, which verifyConnectionState later rejects.
                ServerHost = IPAddress.TryParse(Utils.GetParameter(m_connectionString, "ServerHost", ServerHost),
                    out parsedIPAddress)
                    ? parsedIPAddress
                    : null;
                // Convert.ToInt32 throws FormatException for non-numeric text, which stops the
                // assignments midway and leaves the properties set above already updated.
                ServerPort = Convert.ToInt32(Utils.GetParameter(m_connectionString, "ServerPort", ServerPort));
                ServerTimeout =
                    Convert.ToInt32(Utils.GetParameter(m_connectionString, "ServerTimeout", ServerTimeout));
                TLSCertPath = Utils.GetParameter(m_connectionString, "TLSCertPath", TLSCertPath);
                TLSCertPass = Utils.GetParameter(m_connectionString, "TLSCertPass", TLSCertPass);
                SSIDCode = Utils.GetParameter(m_connectionString, "SSIDCode", SSIDCode);
                SSIDPassword = Utils.GetParameter(m_connectionString, "SSIDPassword", SSIDPassword);
                LocalCertPath = Utils.GetParameter(m_connectionString, "LocalCertPath", LocalCertPath);
                LocalCertPass = Utils.GetParameter(m_connectionString, "LocalCertPass", LocalCertPass);
                RemoteCertPath = Utils.GetParameter(m_connectionString, "RemoteCertPath", RemoteCertPath);
                RemoteCertPass = Utils.GetParameter(m_connectionString, "RemoteCertPass", RemoteCertPass);
                // Parses the bool.ToString text that the getter writes.
                RetainSameConnection = Convert.ToBoolean(Utils.GetParameter(m_connectionString,"RetainSameConnection", RetainSameConnection));
                IPAddress parsedIPAddressProxy;
                ProxyHost = IPAddress.TryParse(Utils.GetParameter(m_connectionString, "ProxyHost", ProxyHost),
                    out parsedIPAddressProxy)
                    ? parsedIPAddressProxy
                    : null;
                ProxyPort = Convert.ToInt32(Utils.GetParameter(m_connectionString, "ProxyPort", ProxyPort));
                }
            else
            {
                ServerHost = serverHost == null ? ServerHost : serverHost;
                // The literals 3305 and 60 equal the defaults, so this branch cannot set those
                // exact values back, and likewise RetainSameConnection can only be switched on
                // here, never off.
                ServerPort = serverPort == 3305 ? ServerPort : serverPort;
                ServerTimeout = serverTimeout == 60 ? ServerTimeout : serverTimeout;
                TLSCertPath = string.IsNullOrEmpty(tlsCertPath) ? TLSCertPath : tlsCertPath;
                TLSCertPass = string.IsNullOrEmpty(tlsCertPass) ? TLSCertPass : tlsCertPass;
                SSIDCode = string.IsNullOrEmpty(ssidCode) ? SSIDCode : ssidCode;
                SSIDPassword = string.IsNullOrEmpty(ssidPassword) ? SSIDPassword : ssidPassword;
                LocalCertPath = string.IsNullOrEmpty(localCertPath) ? LocalCertPath : localCertPath;
                LocalCertPass = string.IsNullOrEmpty(localCertPass) ? LocalCertPass : localCertPass;
                RemoteCertPath = string.IsNullOrEmpty(remoteCertPath) ? RemoteCertPath : remoteCertPath;
                RemoteCertPass = string.IsNullOrEmpty(remoteCertPass) ? RemoteCertPass : remoteCertPass;
                RetainSameConnection = retainSameConnection == false ? RetainSameConnection : retainSameConnection;
                ProxyHost = proxyHost == null ? ProxyHost : proxyHost;
                ProxyPort = proxyPort == 0 ? ProxyPort : proxyPort;
                }
            }


#pragma warning restore 162
        private bool verifyConnectionState(ref string msg)
        {
            bool res = false;
            // Checks only the server host and then the SSID code, reporting the first failure
            // through msg; ports, certificates and proxy are not checked.
            if (ServerHost == null)
            {
                msg = Res.Connections.InvalidServerHost;
            }
            else if (string.IsNullOrEmpty(SSIDCode))
            {
                msg = Res.Connections.InvalidOdetteCode;
            }
            else
            {
                res = true;
            }
            return res;
        }

        private OftpTcpNet newClient()
        {
            // Empty certificate paths are passed as null, and passwords are passed as they are.
            m_net = new OftpTcpNet(
                string.IsNullOrEmpty(LocalCertPath) ? (string)null : LocalCertPath, LocalCertPass,
                string.IsNullOrEmpty(RemoteCertPath) ? (string)null : RemoteCertPath, RemoteCertPass
                );
            string msg = string.Empty;
            if (!verifyConnectionState(ref msg))
            {
                throw new Exception(msg);
            }

            try
            {
                m_net.Connect(ServerHost, ServerPort);
                // On a secure link, TLS is layered over the transport's input stream, using the
                // server address text as the target name and Utils' certificate callback; only
                // after a successful handshake does the transport switch to the SslStream.
                if (m_net.IsSecure)
                {
                    SslStream sslStream = new SslStream(m_net.GetInputStream(), false,
                        new RemoteCertificateValidationCallback(Utils.ValidateServerCertificate), null);
                    try
                    {
                        sslStream.AuthenticateAsClient(ServerHost.ToString());
                        m_net.SetSecureStream(sslStream);
                    }
                    catch (Exception e)
                    {
                        // The SslStream is closed before rethrowing, and the outer catch then
                        // disconnects the transport as well.
                        sslStream.Close();
                        throw e;
                    }
                }
            }
            catch
            {
                // The transport is disconnected before the exception reaches Connect, and m_net
                // keeps pointing at it; a later Connect replaces it because it no longer reports
                // connected.
                m_net.Disconnect();
                throw;
            }

            return m_net;
        }

        /////////// the Server part

        private OftpTcpNet newServer()
        {
            m_net = new OftpTcpNet(
                string.IsNullOrEmpty(LocalCertPath) ? (string)null : LocalCertPath, LocalCertPass,
                string.IsNullOrEmpty(RemoteCertPath) ? (string)null : RemoteCertPath, RemoteCertPass
                );
            string msg = string.Empty;
            if (!verifyConnectionState(ref msg))
            {
                throw new Exception(msg);
            }

            try
            {
                CancellationTokenSource cancellationTokenSource = new CancellationTokenSource();
                // Listens on every local interface at ServerPort. When the callback runs, it
                // answers the session, lets it act as speaker with no time limit, closes it with
                // the default timeout and cancels the token handed to Listen.
                m_net.Listen(IPAddress.Any, ServerPort, cancellationTokenSource.Token, (ep) =>
                {
                    newSessionReply();

                    waitOnResult(Resources.SessionStart, m_session.BecomeSpeaker(), -1);

                    waitOnResult(Resources.SessionClose, m_session.Close(null), 0);
                    cancellationTokenSource.Cancel();
                });
            }
            catch (Exception)
            {
                m_net.Disconnect();
                throw;
            }

            return m_net;
        }

        private OftpSession newSession()
        {
            // Copies this connection's SSID code and password into the static config immediately
            // before building the session, which uses m_net for both input and output and
            // createOftpFile to open files.
            s_oftpConfig.UserId = new OftpIdCode(SSIDCode);
            s_oftpConfig.UserPass = SSIDPassword;
            s_oftpConfig.UserData = String.Empty;
            OftpSession oftpSession = new OftpSession(s_oftpConfig, new OftpFileFactory(createOftpFile), m_net, m_net);
            return oftpSession;
        }

        private void newSessionReply()
        {
            m_session = newSession();
            // m_session must be set here before the callback in newServer goes on to
            // BecomeSpeaker.
            waitOnResult(Resources.SessionReply, m_session.Respond(), 0);
        }

        #endregion OftpConnectionManager Private Functions

    }
}
