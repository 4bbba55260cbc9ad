/*
 * Manages one SSH connection, built on the Rebex SSH library, that is shared by SFTP, SCP,
 * remote-command and raw session clients and by local TCP port forwards. Connect opens the session
 * on first use, checking the host fingerprint before authenticating. It then creates and caches
 * one client per type string, each bound to the same session. Each client wrapper keeps a
 * reference back to this connection, so disposing any of them calls Close, which tears down every
 * tunnel, the session and the log file unless RetainSameConnection is set. Tunnels listen on a
 * local endpoint and relay each accepted socket through its own SSH channel, using a pair of copy
 * threads.
 */
using System;
using System.Collections;
using System.IO;
using System.Threading;
using System.Net;
using System.Net.Sockets;
using System.Text;
using Ciloci.Flee;
using Rebex;
using Rebex.IO;
using Rebex.Net;
using Rebex.Security.Cryptography;
using Rebex.TerminalEmulation;
using Res = WelreRio.SqlServer.SSIS.Properties.Resources;
using Credential = System.Net.NetworkCredential;

namespace WelreRio.SqlServer.SSIS
{
    class SshClientConnection2 : SshClientConnection
    {
        #region Members

        /// <summary>
        /// The one SSH session that every client and tunnel runs over; null means not connected,
        /// which is all IsConnected checks.
        /// </summary>
        private SshSession m_session;
        /// <summary>
        /// Cache of opened clients keyed by the type string passed to Connect ("session", "sftp",
        /// "exec" or "scp"), so repeated calls with the same type return the same object.
        /// </summary>
        private Hashtable m_clients = new Hashtable();
        /// <summary>
        /// Running tunnels keyed by their local "address:port" string, which lets StartTunnel
        /// replace a tunnel and StopTunnel find one.
        /// </summary>
        private Hashtable m_tunnels = new Hashtable();
        /// <summary>
        /// Debug log writer created in _Connect when LogFile is set and shared with the session,
        /// every client and every tunnel; Close disposes it.
        /// </summary>
        private Rebex.FileLogWriter m_log;
        private string m_logFile = string.Empty;
        private SshConnectionManager.ServerTypes m_serverType;
        /// <summary>
        /// Read only when an sftp client is created, so changing TransferBinary afterwards does not
        /// affect a client that is already cached.
        /// </summary>
        private bool m_transferBinary = true;

        #endregion

        #region IClientConnection interface

        /// <summary>
        /// Under a lock on this instance, opens the session on first use and then returns the
        /// cached client for the type, creating it with _OpenClient if needed. An unsupported type
        /// throws from _OpenClient after the session is already open, and nothing is cached for
        /// that type.
        /// </summary>
        public override object Connect(string type)
        {
            lock (this)
            {
                if (!IsConnected())
                {
                    m_session = _Connect();
                }

                if (!m_clients.Contains(type))
                {
                    m_clients[type] = _OpenClient(type);
                }

                return m_clients[type];
            }
        }

        public override void Close()
        {
            // With RetainSameConnection set, Close does nothing, so the session, tunnels and
            // cached clients stay alive across the clients' Dispose calls.
            if (RetainSameConnection)
                return;

            lock (this)
            {
                // close all SSH clients
                m_clients.Clear();

                // stop all tunnels
                foreach (Tunnel tunnel in m_tunnels.Values)
                {
                    tunnel.Dispose();
                }
                m_tunnels.Clear();

                // close SSH session
                if (m_session != null)
                {
                    // Setting the field to null makes IsConnected false, so the next Connect opens
                    // a fresh session.
                    m_session.Dispose();
                    m_session = null;
                }

                // close log file
                if (m_log != null)
                {
                    m_log.Dispose();
                    m_log = null;
                }
            }
        }

        public override bool IsConnected()
        {
            return (m_session != null);
        }

        #endregion

        #region ISshClientConnection interface

        /// <summary>
        /// Requires an open session. Any existing tunnel on the same local string is stopped first,
        /// so its port is released before the new listening socket binds to it.
        /// </summary>
        public override void StartTunnel(string local, string remote)
        {
            if (!IsConnected())
                throw new Exception(Res.Connections.ErrNotConnected);

            // make sure tunnel is stopped at first
            StopTunnel(local);

            // start new tunnel
            Tunnel tunnel = new Tunnel(m_log, m_session, local, remote);
            m_tunnels[local] = tunnel;
        }

        /// <summary>
        /// Does nothing when no tunnel is registered for the local string; otherwise disposes the
        /// tunnel, which closes its listening socket and the relayed sockets it tracks.
        /// </summary>
        public override void StopTunnel(string local)
        {
            if (m_tunnels.Contains(local))
            {
                Tunnel tunnel = (Tunnel)m_tunnels[local];
                tunnel.Dispose();
                m_tunnels.Remove(local);
            }
        }

        public override string LogFile
        {
            get { return m_logFile; }
            set { m_logFile = value; }
        }
        public override bool TransferBinary
        {
            get{return m_transferBinary;}
            set
            {
                m_transferBinary = value;
            }
        }
        public override SshConnectionManager.ServerTypes ServerType
        {
            get { return m_serverType; }
            set { m_serverType = value; }
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Maps the connection manager's proxy setting onto a Rebex proxy: None yields a Proxy
        /// built with no arguments, and Tunnel means an HTTP CONNECT proxy. Credentials are
        /// attached only when a proxy user name is set, and an unmapped enum value throws.
        /// </summary>
        private Proxy _GetProxy()
        {
            Proxy proxy = null;
            switch (ProxyType)
            {
                case SshConnectionManager.ProxyTypes.None:
                    proxy = new Proxy();
                    break;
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
                    throw new ApplicationException("Unhandled proxy type.");
            }

            if (!string.IsNullOrEmpty(ProxyUser))
            {
                proxy.Credentials = new Credential(ProxyUser, ProxyPassword);
            }

            return proxy;
        }

        /// <summary>
        /// Each client is bound to the shared m_session rather than opening its own connection, so
        /// all of them run over one SSH connection. Timeouts are converted from ServerTimeout
        /// seconds to milliseconds, e.g. 30 becomes 30000 and 2.5 becomes 2500.
        /// </summary>
        private IDisposable _OpenClient(string type)
        {
            IDisposable result = null;

            switch (type)
            {
                case "session":
                    // The "session" type returns a raw channel wrapper instead of a protocol
                    // client.
                    result = new Channel(m_session.OpenSession());
                    break;
                case "sftp":
                    Sftp sftp = new SftpEx(this);
                    sftp.LogWriter = m_log;
                    sftp.Timeout = (int)(ServerTimeout * 1000);
                    sftp.Bind(m_session);
                    // Transfer mode and server type are fixed here at creation. A ServerType value
                    // outside the three handled cases leaves the Sftp default in place.
                    sftp.TransferType = TransferBinary ? SftpTransferType.Binary : SftpTransferType.Ascii;
                    sftp.Settings.UseLargeBuffers = true;
                    switch (ServerType)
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

                    result = sftp;
                    break;
                case "exec":
                    SshEx ssh = new SshEx(this);
                    ssh.LogWriter = m_log;
                    ssh.Timeout = (int)(ServerTimeout * 1000);
                    ssh.Bind(m_session);
                    result = ssh;
                    break;
                case "scp":
                    ScpEx scp = new ScpEx(this);
                    scp.LogWriter = m_log;
                    scp.Timeout = (int)(ServerTimeout * 1000);
                    scp.Bind(m_session);
                    result = scp;
                    break;
                default:
                    throw new Exception("Type not supported");
            }

            return result;
        }

        /// <summary>
        /// Builds, connects and authenticates a new session. Validate must pass first, and its
        /// message becomes the exception text. An empty password or passphrase is turned into null,
        /// so it is passed as no value rather than as an empty one, and a key is loaded only when
        /// ServerKeyFile is set.
        /// </summary>
        private SshSession _Connect()
        {
            SshSession session = null;
            string message = string.Empty;
            if (!Validate(ref message))
                throw new Exception(message);

            if (!string.IsNullOrEmpty(LogFile))
            {
                // Created before the session is configured and connected, so the connect and
                // authentication steps are written to the log as well.
                m_log = new FileLogWriter(LogFile, LogLevel.Debug);
            }

            string password = ServerPassword;
            if (password == string.Empty)
                password = null;

            SshPrivateKey sshKey = null;
            if (!string.IsNullOrEmpty(ServerKeyFile))
            {
                string passphrase = ServerPassphrase;
                if (passphrase == string.Empty)
                    passphrase = null;

                sshKey = new SshPrivateKey(ServerKeyFile, passphrase);
            }

            Proxy proxy = _GetProxy();
            session = new SshSession(new ProxySocket(proxy));

            session.LogWriter = m_log;

            session.Timeout = (int)(ServerTimeout * 1000);

            session.Parameters.Compression = true;
            session.Parameters.PreferredHostKeyAlgorithm = SshHostKeyAlgorithm.RSA;
            session.Parameters.KeyExchangeAlgorithms = SshKeyExchangeAlgorithm.Default;
            session.Parameters.MinimumRsaKeySize = 1023;

            session.Connect(ServerHost, ServerPort);

            // When an expected fingerprint is configured, it is compared case-insensitively with
            // the one the server presented, after connecting but before Authenticate, so no
            // credentials are sent to a host that does not match. The actual fingerprint goes into
            // the error message. An empty ServerFingerprint skips the check.
            if (!string.IsNullOrEmpty(ServerFingerprint) && !ServerFingerprint.Equals(session.Fingerprint.ToString(), StringComparison.OrdinalIgnoreCase))
                throw new Exception(string.Format(Res.Connections.FingerprintNotMatch_1P, session.Fingerprint.ToString()));

            session.Authenticate(ServerUser, password, sshKey);

            return session;
        }

        #endregion
        
        #region Channel class

        /// <summary>
        /// Adapts an SSH session channel to ISshChannel by passing each call straight through;
        /// Dispose closes the channel.
        /// </summary>
        class Channel : ISshChannel
        {
            private SshChannel m_channel;

            public Channel(SshChannel channel)
            {
                m_channel = channel;
            }

            #region IDisposable Members

            public void Dispose()
            {
                m_channel.Close();
            }

            #endregion

            #region IChannel Members

            public void SendData(byte[] buffer, int offset, int count)
            {
                m_channel.Send(buffer, offset, count);
            }

            public int ReceiveData(byte[] buffer, int offset, int count)
            {
                return m_channel.Receive(buffer, offset, count);
            }

            #endregion
        }

        #endregion

        #region SftpEx class

        /// <summary>
        /// Sftp client exposed as IFtpClient. Disposing it closes the owning connection through
        /// m_connection.
        /// </summary>
        private class SftpEx : Sftp, IFtpClient
        {
            private ISshClientConnection m_connection;

            public SftpEx(ISshClientConnection connection)
            {
                m_connection = connection;
            }

            public void SetWorkingDirectory(string path)
            {
                ChangeDirectory(path);
            }

            public string GetWorkingDirectory()
            {
                return GetCurrentDirectory();
            }

            /// <summary>
            /// An empty path counts as a directory (the current one), and any error while checking
            /// reports false instead of throwing.
            /// </summary>
            public bool IsDirectory(string path)
            {
                bool result = false;
                try
                {
                    result = (string.IsNullOrEmpty(path) || DirectoryExists(path));
                }
                catch { }

                return result;
            }

            /// <summary>
            /// Checks the remote destination and skips the upload when it exists and overwrite is
            /// false, returning 0; otherwise it returns what PutFile returns.
            /// </summary>
            public long SendFile(string src, string dest, bool overwrite)
            {
                long size = 0;

                if (overwrite || !FileExists(dest))
                    size = PutFile(src, dest);

                return size;
            }

            public long SendStream(object src, string dest, bool overwrite)
            {
                long size = 0;

                // src must be a Stream; any other object type fails the cast.
                if (overwrite || !FileExists(dest))
                    size = PutFile((Stream)src, dest);

                return size;
            }

            public long ReceiveFile(string src, string dest, bool overwrite)
            {
                long size = 0;

                // For downloads the existence check is made on the local file system, because dest
                // is the local target here; 0 is returned when the download is skipped.
                if (overwrite || !File.Exists(dest))
                    size = GetFile(src, dest);

                return size;
            }

            public object ReceiveStream(string src)
            {
                return GetDownloadStream(src);
            }

            public void SetFileTime(string file, DateTime time)
            {
                SetFileDateTime(file, time);
            }

            public void CreateDirectory(string directory)
            {
                base.CreateDirectory(directory);
            }

            public void DeleteDirectory(string directory)
            {
                RemoveDirectory(directory);
            }

            public void RenameFile(string oldFile, string newFile)
            {
                Rename(oldFile, newFile);
            }

            public IFileInfo[] GetListing(string searchPath, bool isWildcard, bool includeDir)
            {
                return GetListing(searchPath, isWildcard, includeDir, false, string.Empty);
            }

            /// <summary>
            /// In wildcard mode the search path is split into a directory and an upper-cased name
            /// pattern, and the directory is walked by _GetRemoteFiles. Otherwise searchPath names
            /// a single item and at most one entry is returned. The result is an IFileInfo array,
            /// which is empty when nothing matches.
            /// </summary>
            public IFileInfo[] GetListing(string searchPath, bool isWildcard, bool includeDir, bool recursive, string filter)
            {
                ArrayList list = new ArrayList();

                if (isWildcard)
                {
                    string directoryName = string.Empty;
                    string matchName = string.Empty;

                    // When Utils.IsWildcard reports true or the path is not an existing directory,
                    // the path is split into parent and name: "/data/x.csv" gives pattern "X.CSV"
                    // in "/data", and a bare "x.csv" with no parent uses the working directory. A
                    // path naming an existing directory skips this block and lists that directory
                    // with pattern "*".
                    if (Utils.IsWildcard(searchPath) || !IsDirectory(searchPath))
                    {
                        directoryName = Path.GetDirectoryName(searchPath);
                        matchName = Path.GetFileName(searchPath).ToUpper();
                        if (string.IsNullOrEmpty(directoryName))
                        {
                            directoryName = GetWorkingDirectory();
                        }
                    }

                    if (string.IsNullOrEmpty(directoryName))
                    {
                        directoryName = searchPath;
                    }

                    // On Windows, Path.GetDirectoryName returns backslashes, e.g. "\data" for
                    // "/data/x.csv", so they are turned back into the forward slashes used in SFTP
                    // paths.
                    directoryName = directoryName.Replace(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar);
                    if (string.IsNullOrEmpty(matchName))
                    {
                        matchName = "*";
                    }

                    // Optional FLEE boolean expression, compiled once against a FileInfo context
                    // and then pointed at each listed item in _GetRemoteFiles.
                    IGenericExpression<bool> filterExpr = null;
                    if (!string.IsNullOrEmpty(filter))
                    {
                        ExpressionContext context = Utils.GetFLEEContext(new FileInfo());

                        filterExpr = context.CompileGeneric<bool>(filter);
                    }

                    _GetRemoteFiles(list, directoryName, matchName, includeDir, recursive, filterExpr);
                }
                else
                {
                    // handle single name (file or directory)
                    SftpItemCollection collection = GetList(searchPath);
                    // Only the first item returned for the exact path is used. A directory is
                    // returned only when includeDir is set, and nothing is returned when the list
                    // is empty.
                    if (collection.Count > 0)
                    {
                        if (!collection[0].IsDirectory || includeDir)
                        {
                            FileInfo info = new FileInfo();
                            info.Name = Path.GetFileName(searchPath);
                            info.FullName = searchPath;
                            info.SftpItem = collection[0];
                            list.Add(info);
                        }
                    }
                }

                return (IFileInfo[])list.ToArray(typeof(IFileInfo));
            }

            /// <summary>
            /// Closes the owning connection rather than only this client, and Close skips this when
            /// RetainSameConnection is set. Clearing the reference makes repeated Dispose calls do
            /// nothing.
            /// </summary>
            protected override void Dispose(bool disposing)
            {
                if (m_connection != null)
                {
                    m_connection.Close();
                    m_connection = null;
                }
            }

            /// <summary>
            /// Appends matches to list in the order the server lists them. Each item's full path is
            /// the directory plus a slash if it lacks one, e.g. "/data" and "a.txt" give
            /// "/data/a.txt". The name pattern is matched with both sides upper-cased, so matching
            /// ignores case, and the filter is evaluated only for items whose name already matched.
            /// </summary>
            private void _GetRemoteFiles(ArrayList list, string directoryName, string matchName, bool includeDir, bool recursive, IGenericExpression<bool> filterExpr)
            {
                // read content of the directory specified
                SftpItemCollection collection = string.IsNullOrEmpty(directoryName) ? GetList() : GetList(directoryName);
                foreach (SftpItem sftpItem in collection)
                {
                    // process directory or file
                    string fileName = sftpItem.Name;

                    FileInfo info = new FileInfo();
                    info.SftpItem = sftpItem;
                    info.Name = fileName;
                    info.FullName = directoryName;
                    if (!info.FullName.EndsWith(Path.AltDirectorySeparatorChar.ToString()))
                        info.FullName += Path.AltDirectorySeparatorChar;
                    info.FullName += fileName;
                    bool match = Utils.IsWildcardMatch(matchName, 0, fileName.ToUpper(), 0);
                    if (match && filterExpr != null)
                    {
                        filterExpr.Owner = info;
                        match = filterExpr.Evaluate();
                    }

                    // Subdirectories are descended into whether or not they matched, with the same
                    // pattern and filter, so a recursive listing of "*.CSV" still finds files
                    // inside folders of any name.
                    if (info.IsDirectory)
                    {
                        // if it's a directory, add it into the list when we include directory for match(default).
                        if (includeDir && match)
                        {
                            list.Add(info);
                        }

                        // if recursive needed,do recursive find for every subdirectory.
                        if (recursive)
                        {
                            _GetRemoteFiles(list, info.FullName, matchName, includeDir, true, filterExpr);
                        }
                    }
                    else if (match)
                    {
                        // if it's a file, add it to list
                        list.Add(info);
                    }
                }
            }

            #region FileInfo class

            /// <summary>
            /// Holds one listing entry. Size, ModifiedTime and IsDirectory read through to the
            /// stored SftpItem, so SftpItem must be set before any of them is used.
            /// </summary>
            private class FileInfo : IFileInfo
            {
                public string Name;
                public string FullName;
                public SftpItem SftpItem;

                #region IFileInfo Members

                string IFileInfo.Name
                {
                    get { return Name; }
                }
                string IFileInfo.FullName
                {
                    get { return FullName; }
                }

                public long Size
                {
                    get { return SftpItem.Length; }
                }

                public DateTime ModifiedTime
                {
                    get { return SftpItem.Modified; }
                }

                public bool IsDirectory
                {
                    get { return SftpItem.IsDirectory; }
                }

                #endregion
            }

            #endregion
        }

        #endregion

        #region SshEx class

        /// <summary>
        /// Remote command execution over the shared session. Disposing it closes the owning
        /// connection, in the same way as SftpEx.
        /// </summary>
        private class SshEx : Ssh, ISshExecute
        {
            private ISshClientConnection m_connection;
            public SshEx(ISshClientConnection connection)
            {
                m_connection = connection;
            }

            #region ISshExecute interface

            /// <summary>
            /// Starts the command, reads all of its output into response, and then returns the exit
            /// code, so the call returns only after ReadAll does.
            /// </summary>
            public int RunCommand(string command, out string response)
            {
                Shell shell = StartCommand(command);
                response = shell.ReadAll();
                return shell.GetExitCode();
            }
            #endregion

            protected override void Dispose(bool disposing)
            {
                if (m_connection != null)
                {
                    m_connection.Close();
                    m_connection = null;
                }
            }
        }

        #endregion

        #region ScpEx class

        /// <summary>
        /// SCP copy of single files over the shared session. Recursive copies are rejected with an
        /// exception before anything is sent.
        /// </summary>
        private class ScpEx : Scp, IScpClient
        {
            private ISshClientConnection m_connection;
            public ScpEx(ISshClientConnection connection)
            {
                m_connection = connection;
            }

            #region IScpClient interface

            public void Send(string src, string dest, bool recursive)
            {
                if (recursive)
                    throw new Exception("Recursive not supported.");

                PutFile(src, dest);
            }

            public void Receive(string src, string dest, bool recursive)
            {
                if (recursive)
                    throw new Exception("Recursive not supported.");

                GetFile(src, dest);
            }

            #endregion

            protected override void Dispose(bool disposing)
            {
                if (m_connection != null)
                {
                    m_connection.Close();
                    m_connection = null;
                }
            }
        }

        #endregion
        #region Tunnel class

        /// <summary>
        /// Local TCP port forward. It keeps a listening socket on the local endpoint, opens one SSH
        /// TCP/IP channel to the remote endpoint for each accepted connection, and runs two threads
        /// per connection that copy data in each direction.
        /// </summary>
        class Tunnel : IDisposable
        {
            const int BUFFER_SIZE = 4096;

            private ILogWriter m_log;
            private SshSession m_session;
            private Socket m_localSocket;
            private IPEndPoint m_remote;
            /// <summary>
            /// Count of running copy threads: each accepted connection adds 2, and each of its two
            /// threads subtracts 1 when it ends in _CloseSocket. It is used only in log messages.
            /// </summary>
            private int m_count;
            /// <summary>
            /// Accepted local sockets that are still relayed, guarded by lock(this), so that
            /// Dispose can close them.
            /// </summary>
            private ArrayList m_activeSockets = new ArrayList();

            public Tunnel(ILogWriter log, SshSession session, string local, string remote)
            {
                m_log = log;
                m_session = session;

                // Both endpoints are "address:port" strings. A missing colon, a non-numeric port
                // or a host name instead of an IPv4 address throws here, before the listener
                // starts.
                string[] l = local.Split(':');
                IPEndPoint localEndpoint = new IPEndPoint(IPAddress.Parse(l[0]), int.Parse(l[1]));

                m_localSocket = new Socket(AddressFamily.InterNetwork, SocketType.Stream, System.Net.Sockets.ProtocolType.Tcp);
                m_localSocket.Bind(localEndpoint);

                string[] r = remote.Split(':');
                m_remote = new IPEndPoint(IPAddress.Parse(r[0]), int.Parse(r[1]));

                _StartTunnel();
            }

            /// <summary>
            /// Closing the listening socket first stops new connections. Each relayed socket is
            /// then closed under the lock with errors ignored, since a copy thread may already have
            /// closed the same socket.
            /// </summary>
            public void Dispose()
            {
                if (m_localSocket != null)
                {
                    m_localSocket.Close();
                    m_localSocket = null;
                }

                lock (this)
                {
                    foreach (Socket socket in m_activeSockets)
                    {
                        try
                        {
                            socket.Close();
                        }
                        catch
                        {
                        }
                    }
                    m_activeSockets.Clear();
                }
            }

            private void _Log(string message)
            {
                if (m_log != null)
                {
                    m_log.Write(LogLevel.Debug, m_session.GetType(), 0, "SSH", message);
                }
            }

            private void _StartTunnel()
            {
                // Allows a backlog of 4 pending connections. The accept loop runs on its own
                // thread, so the constructor, and with it StartTunnel, returns at once.
                m_localSocket.Listen(4);

                Thread listener = new Thread(_Listener);
                listener.Start();
            }

            /// <summary>
            /// Accepts local clients until a SocketException ends the loop. For each client it
            /// opens an SSH channel to the remote endpoint; if that fails, the client socket is
            /// closed and the loop waits for the next one. Only after the channel opens is the
            /// socket recorded and the two copy threads started, both sharing the same channel and
            /// socket.
            /// </summary>
            private void _Listener()
            {
                Socket user = null;
                try
                {
                    while (true)
                    {
                        // Reset before each Accept, so that a failure in Accept does not make the
                        // catch below close the previous client socket, which is still being
                        // relayed.
                        user = null;
                        user = m_localSocket.Accept();
                        _Log(string.Format("{0}: Channel (?) starting.", DateTime.Now));
                        SshChannel ch;
                        try
                        {
                            ch = m_session.OpenTcpIpTunnel(m_remote);
                        }
                        catch (Exception ex)
                        {
                            _Log(string.Format("{0}: Channel (?) failed: {1}", DateTime.Now, ex.Message));
                            user.Close();
                            continue;
                        }
                        lock (this)
                        {
                            m_activeSockets.Add(user);
                        }
                        m_count += 2;
                        _Log(string.Format("{0}: Channel {1} started. ({2})", DateTime.Now, ch, m_count));
                        Thread receiver = new Thread(_Receiver);
                        Thread sender = new Thread(_Sender);
                        receiver.Start(new object[] { ch, user });
                        sender.Start(new object[] { ch, user });
                    }
                }
                catch (SocketException)
                {
                    if (user != null)
                    {
                        user.Close();
                    }
                }
            }

            private void _Receiver(object arg)
            {
                object[] data = (object[])arg;
                SshChannel ch = (SshChannel)data[0];
                Socket user = (Socket)data[1];
                byte[] buff = new byte[BUFFER_SIZE];

                try
                {
                    int n = 0;
                    // Copies channel data to the local socket until Receive returns 0 at the end
                    // of the channel, then shuts down only the sending side so the local client
                    // sees the end of the stream.
                    while ((n = ch.Receive(buff, 0, buff.Length)) != 0)
                    {
                        user.Send(buff, 0, n, SocketFlags.None);
                    }
                    user.Shutdown(SocketShutdown.Send);
                }
                catch (ObjectDisposedException)
                {
                }
                catch (SocketException se)
                {
                    if (se.ErrorCode != (int)SocketError.ConnectionReset && // remote application has been shut down
                        se.ErrorCode != (int)SocketError.ConnectionAborted) // connection has been aborted (usually by network)
                    {
                        _Log(se.Message);
                    }
                }
                catch (SshException se)
                {
                    // A closed channel is a normal end; any other SSH error is rethrown on this
                    // thread.
                    if (se.Status != SshExceptionStatus.ChannelClosed)
                    {
                        throw;
                    }
                }

                // try to close socket and channel
                _CloseSocket(ch, user);
            }

            /// <summary>
            /// Works like _Receiver in the other direction: reads the local socket until the client
            /// closes its side (Receive returns 0) and forwards each chunk of up to 4096 bytes to
            /// the channel.
            /// </summary>
            private void _Sender(object arg)
            {
                object[] data = (object[])arg;
                SshChannel ch = (SshChannel)data[0];
                Socket user = (Socket)data[1];
                byte[] buff = new byte[BUFFER_SIZE];

                try
                {
                    int n = 0;
                    while ((n = user.Receive(buff)) != 0)
                    {
                        ch.Send(buff, 0, n);
                    }
                }
                catch (ObjectDisposedException)
                {
                }
                catch (SocketException se)
                {
                    if (se.ErrorCode != (int)SocketError.ConnectionReset && // remote application has been shut down
                        se.ErrorCode != (int)SocketError.ConnectionAborted) // connection has been aborted (usually by network)
                    {
                        _Log(se.Message);
                    }
                }
                catch (SshException se)
                {
                    if (se.Status != SshExceptionStatus.ChannelClosed)
                    {
                        throw;
                    }
                }

                // try to close socket and channel
                _CloseSocket(ch, user);
            }

            /// <summary>
            /// Called by both copy threads of a connection, so the socket and channel are closed
            /// twice and the count drops by 2 in total. The removal under lock(this) finds the
            /// socket only on the first call; on the second, IndexOf returns -1 and nothing is
            /// removed.
            /// </summary>
            private void _CloseSocket(SshChannel channel, Socket socket)
            {
                lock (socket)
                {
                    // socket can be closed from either sender or receiver
                    // as we don't know which comes first do it safe way - lock socket instance
                    _Log(string.Format("{0}: Channel {1} closing.", DateTime.Now, channel));
                    socket.Close();
                    channel.Close();
                    m_count--;
                    _Log(string.Format("{0}: Channel {1} closed. ({2})", DateTime.Now, channel, m_count));
                }

                int index;
                lock (this)
                {
                    index = m_activeSockets.IndexOf(socket);
                    if (index >= 0)
                        m_activeSockets.RemoveAt(index);
                }
            }
        }

        #endregion
    }
}
