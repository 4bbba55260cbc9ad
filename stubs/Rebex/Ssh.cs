// Stand-in for Rebex SSH (SshSession, Sftp, Scp, Ssh, tunnels): hands on to SSH.NET (Renci.SshNet).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using Renci.SshNet;
using Renci.SshNet.Common;

namespace Rebex.Net
{
    [Flags]
    public enum SshHostKeyAlgorithm
    {
        None = 0,
        RSA = 1,
        DSS = 2,
        ECDsaNistP256 = 4,
        ED25519 = 8,
        Any = RSA | DSS | ECDsaNistP256 | ED25519
    }

    [Flags]
    public enum SshKeyExchangeAlgorithm
    {
        None = 0,
        Any = -1
    }

    public class SshParameters
    {
        public bool Compression { get; set; }
        public SshHostKeyAlgorithm PreferredHostKeyAlgorithm { get; set; }
        public SshHostKeyAlgorithm HostKeyAlgorithms { get; set; } = SshHostKeyAlgorithm.Any;
        public SshKeyExchangeAlgorithm KeyExchangeAlgorithms { get; set; } = SshKeyExchangeAlgorithm.Any;
        public int MinimumRsaKeySize { get; set; }
    }

    public enum SshExceptionStatus
    {
        UnclassifiableError,
        ConnectionClosed,
        ProtocolError
    }

    public class SshException : Exception
    {
        public SshException(string message, SshExceptionStatus status, Exception inner = null) : base(message, inner)
        {
            Status = status;
        }

        public SshExceptionStatus Status { get; }
    }

    public class SshPrivateKey
    {
        public SshPrivateKey(string path, string password)
        {
            Key = password == null ? new PrivateKeyFile(path) : new PrivateKeyFile(path, password);
        }

        internal PrivateKeyFile Key { get; }
    }

    /// <summary>A server's host key fingerprint (MD5, as colon-separated hex).</summary>
    public class SshFingerprint
    {
        private readonly byte[] md5;

        internal SshFingerprint(byte[] md5)
        {
            this.md5 = md5;
        }

        public override string ToString() => string.Join(":", md5.Select(b => b.ToString("x2")));
    }

    public partial class Proxy
    {
        public Proxy()
        {
        }

        public Proxy(ProxyType proxyType, string host, int port)
        {
            ProxyType = proxyType;
            Host = host;
            Port = port;
        }
    }

    public class ProxySocket
    {
        public ProxySocket(Proxy proxy)
        {
            Proxy = proxy;
        }

        public Proxy Proxy { get; }
    }

    /// <summary>
    /// An SSH session. Connect reads the server's host key; Authenticate opens the SSH.NET session that the
    /// bound clients (Sftp, Scp, Ssh) and channels use.
    /// </summary>
    public class SshSession : IDisposable
    {
        private readonly ProxySocket socket;
        private string host;
        private int port;
        private ConnectionInfo connectionInfo;
        private SshClient shell;

        public SshSession(ProxySocket socket)
        {
            this.socket = socket;
        }

        public ILogWriter LogWriter { get; set; }
        public int Timeout { get; set; } = 60000;
        public SshParameters Parameters { get; } = new SshParameters();
        public SshFingerprint Fingerprint { get; private set; }
        public bool IsConnected { get; private set; }
        public bool IsAuthenticated => shell != null && shell.IsConnected;

        internal ConnectionInfo ConnectionInfo => connectionInfo;

        public void Connect(string serverName, int serverPort)
        {
            host = serverName;
            port = serverPort;
            // A session that cannot log in still reads the host key, so the fingerprint can be checked before logging in.
            using (var probe = new SshClient(CreateInfo("-", new NoneAuthenticationMethod("-"))))
            {
                probe.HostKeyReceived += (sender, e) => Fingerprint = new SshFingerprint(e.FingerPrint);
                try
                {
                    probe.Connect();
                }
                catch (SshAuthenticationException)
                {
                }
                catch (SshConnectionException e)
                {
                    throw new SshException(e.Message, SshExceptionStatus.ConnectionClosed, e);
                }
            }
            IsConnected = true;
        }

        public void Authenticate(string userName, string password)
        {
            Open(CreateInfo(userName, new PasswordAuthenticationMethod(userName, password ?? string.Empty)));
        }

        public void Authenticate(string userName, string password, SshPrivateKey privateKey)
        {
            var methods = new List<AuthenticationMethod> { new PrivateKeyAuthenticationMethod(userName, privateKey.Key) };
            if (!string.IsNullOrEmpty(password))
                methods.Add(new PasswordAuthenticationMethod(userName, password));
            Open(CreateInfo(userName, methods.ToArray()));
        }

        private void Open(ConnectionInfo info)
        {
            connectionInfo = info;
            shell = new SshClient(info);
            shell.Connect();
        }

        private ConnectionInfo CreateInfo(string userName, params AuthenticationMethod[] methods)
        {
            var proxy = socket?.Proxy;
            ConnectionInfo info;
            if (proxy != null && proxy.ProxyType != ProxyType.None && !string.IsNullOrEmpty(proxy.Host))
            {
                var credential = proxy.Credentials?.GetCredential(new Uri("http://" + proxy.Host), "Basic");
                var type = proxy.ProxyType == ProxyType.HttpConnect ? ProxyTypes.Http
                    : proxy.ProxyType == ProxyType.Socks5 ? ProxyTypes.Socks5 : ProxyTypes.Socks4;
                info = new ConnectionInfo(host, port, userName, type, proxy.Host, proxy.Port,
                    credential?.UserName, credential?.Password, methods);
            }
            else
                info = new ConnectionInfo(host, port, userName, methods);
            info.Timeout = TimeSpan.FromMilliseconds(Timeout);
            return info;
        }

        /// <summary>A session channel (an interactive shell) on this session.</summary>
        public SshChannel OpenSession()
        {
            return new SshChannel(shell.CreateShellStream("dumb", 80, 24, 800, 600, 32768));
        }

        /// <summary>A channel to endPoint, seen from the server (through a local forwarded port).</summary>
        public SshChannel OpenTcpIpTunnel(EndPoint endPoint)
        {
            var remote = (IPEndPoint)endPoint;
            var forward = new ForwardedPortLocal("127.0.0.1", 0, remote.Address.ToString(), (uint)remote.Port);
            // The client's port list is changed under its lock: a channel closes on a proxy thread of its own.
            lock (shell)
            {
                shell.AddForwardedPort(forward);
                forward.Start();
            }
            var client = new TcpClient("127.0.0.1", (int)forward.BoundPort);
            return new SshChannel(client, forward, shell);
        }

        public void Disconnect()
        {
            var client = shell;
            if (client != null)
                lock (client) client.Disconnect();
        }

        public void Dispose()
        {
            var client = shell;
            if (client != null)
                lock (client) client.Dispose();
            shell = null;
            IsConnected = false;
        }
    }

    public class SshChannel
    {
        private readonly Stream stream;
        private readonly TcpClient client;
        private readonly ForwardedPortLocal forward;
        private readonly SshClient owner;

        internal SshChannel(ShellStream stream)
        {
            this.stream = stream;
        }

        internal SshChannel(TcpClient client, ForwardedPortLocal forward, SshClient owner)
        {
            this.client = client;
            this.forward = forward;
            this.owner = owner;
            stream = client.GetStream();
        }

        public void Send(byte[] buffer, int offset, int count)
        {
            try
            {
                stream.Write(buffer, offset, count);
                stream.Flush();
            }
            catch (IOException e)
            {
                throw new SshException(e.Message, SshExceptionStatus.ConnectionClosed, e);
            }
        }

        public int Receive(byte[] buffer, int offset, int count)
        {
            try
            {
                return stream.Read(buffer, offset, count);
            }
            catch (IOException e)
            {
                throw new SshException(e.Message, SshExceptionStatus.ConnectionClosed, e);
            }
        }

        public void Close()
        {
            stream.Dispose();
            client?.Close();
            if (forward != null)
                lock (owner)
                {
                    forward.Stop();
                    owner.RemoveForwardedPort(forward);
                    forward.Dispose();
                }
        }
    }

    /// <summary>Base of the clients that run over a bound SshSession.</summary>
    public abstract class SshClientBase : IDisposable
    {
        public ILogWriter LogWriter { get; set; }
        public int Timeout { get; set; } = 60000;
        public SshSession Session { get; private set; }

        public void Bind(SshSession session)
        {
            Session = session;
            OnBind();
        }

        protected abstract void OnBind();

        public virtual void Disconnect()
        {
        }

        public void Dispose()
        {
            Dispose(true);
        }

        protected virtual void Dispose(bool disposing)
        {
        }
    }

    public enum SftpTransferType
    {
        Binary,
        Ascii
    }

    public enum SftpServerType
    {
        Unknown,
        Unix,
        Windows
    }

    public class SftpSettings
    {
        public bool UseLargeBuffers { get; set; }
        public int DownloadQueueLength { get; set; }
    }

    [Flags]
    public enum SftpPermissions
    {
        None = 0
    }

    public class SftpAttributes
    {
        public SftpPermissions Permissions { get; set; }
    }

    public class SftpItem
    {
        internal SftpItem(Renci.SshNet.Sftp.ISftpFile file)
        {
            Name = file.Name;
            Length = file.Length;
            Modified = file.LastWriteTime;
            IsDirectory = file.IsDirectory;
        }

        public string Name { get; }
        public long Length { get; }
        public DateTime Modified { get; }
        public bool IsDirectory { get; }
        public bool IsFile => !IsDirectory;
        public DateTime? CreationTime => null;
    }

    public class SftpItemCollection : List<SftpItem>
    {
    }

    public class Sftp : SshClientBase
    {
        private SftpClient client;

        public SftpTransferType TransferType { get; set; }
        public SftpServerType ServerType { get; set; }
        public SftpSettings Settings { get; } = new SftpSettings();

        protected override void OnBind()
        {
            client = new SftpClient(Session.ConnectionInfo);
            client.OperationTimeout = TimeSpan.FromMilliseconds(Timeout);
            client.Connect();
        }

        public bool DirectoryExists(string path) => client.Exists(path) && client.GetAttributes(path).IsDirectory;

        public bool FileExists(string path) => client.Exists(path) && !client.GetAttributes(path).IsDirectory;

        public string GetCurrentDirectory() => client.WorkingDirectory;

        public void ChangeDirectory(string path) => client.ChangeDirectory(path);

        public long PutFile(Stream stream, string remotePath)
        {
            client.UploadFile(stream, remotePath, true);
            return client.GetAttributes(remotePath).Size;
        }

        public long GetFile(string remotePath, string localPath)
        {
            using (var stream = File.Create(localPath))
                client.DownloadFile(remotePath, stream);
            return new FileInfo(localPath).Length;
        }

        public Stream GetDownloadStream(string remotePath) => client.OpenRead(remotePath);

        public void SetFileDateTime(string path, DateTime time) => client.SetLastWriteTime(path, time);

        public void CreateDirectory(string path) => client.CreateDirectory(path);

        public void RemoveDirectory(string path) => client.DeleteDirectory(path);

        public void DeleteFile(string path) => client.DeleteFile(path);

        public void Rename(string fromPath, string toPath) => client.RenameFile(fromPath, toPath);

        public void SetAttributes(string path, SftpAttributes attributes)
        {
            client.ChangePermissions(path, (short)attributes.Permissions);
        }

        public SftpItemCollection GetList() => GetList(".");

        /// <summary>The items of a directory (without . and ..), or the one item a file path names.</summary>
        public SftpItemCollection GetList(string path)
        {
            var list = new SftpItemCollection();
            var attributes = client.GetAttributes(path);
            if (!attributes.IsDirectory)
            {
                list.Add(new SftpItem(client.Get(path)));
                return list;
            }
            foreach (var file in client.ListDirectory(path))
                if (file.Name != "." && file.Name != "..")
                    list.Add(new SftpItem(file));
            return list;
        }

        public override void Disconnect()
        {
            client?.Disconnect();
        }

        protected override void Dispose(bool disposing)
        {
            client?.Dispose();
            client = null;
        }
    }

    public class Scp : SshClientBase
    {
        private ScpClient client;

        protected override void OnBind()
        {
            client = new ScpClient(Session.ConnectionInfo);
            client.OperationTimeout = TimeSpan.FromMilliseconds(Timeout);
            client.Connect();
        }

        public long PutFile(string localPath, string remotePath)
        {
            var file = new FileInfo(localPath);
            client.Upload(file, remotePath);
            return file.Length;
        }

        public long GetFile(string remotePath, string localPath)
        {
            var file = new FileInfo(localPath);
            client.Download(remotePath, file);
            return new FileInfo(localPath).Length;
        }

        protected override void Dispose(bool disposing)
        {
            client?.Dispose();
            client = null;
        }
    }

    /// <summary>The result of a remote command.</summary>
    public class Shell
    {
        private readonly SshCommand command;

        internal Shell(SshCommand command)
        {
            this.command = command;
        }

        /// <summary>Standard output followed by standard error.</summary>
        public string ReadAll() => command.Result + command.Error;

        public int GetExitCode() => command.ExitStatus ?? -1;
    }

    public class Ssh : SshClientBase
    {
        private SshClient client;

        protected override void OnBind()
        {
            client = new SshClient(Session.ConnectionInfo);
            client.Connect();
        }

        public Shell StartCommand(string command)
        {
            var sshCommand = client.CreateCommand(command);
            sshCommand.CommandTimeout = TimeSpan.FromMilliseconds(Timeout);
            sshCommand.Execute();
            return new Shell(sshCommand);
        }

        protected override void Dispose(bool disposing)
        {
            client?.Dispose();
            client = null;
        }
    }
}

namespace Rebex.TerminalEmulation
{
    /// <summary>Terminal options (the stand-in's shell uses a plain "dumb" terminal).</summary>
    public class TerminalOptions
    {
    }
}
