// Stand-in for Rebex.Net.Ftp (FTP/FTPS client): hands on to FluentFTP's FtpClient.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Security.Authentication;
using System.Security.Cryptography.X509Certificates;
using FluentFTP;
using FluentFTP.Proxy.SyncProxy;
using Rebex.Security.Certificates;

namespace Rebex.Net
{
    public enum NetworkSessionState
    {
        Closed,
        Connecting,
        Connected,
        Authenticated
    }

    public enum FtpTransferType
    {
        Ascii,
        Binary
    }

    public enum FtpProxyType
    {
        None,
        Socks4,
        Socks4a,
        Socks5,
        HttpConnect,
        FtpSite,
        FtpOpen,
        FtpUser
    }

    [Flags]
    public enum TlsCipherSuite : long
    {
        None = 0,
        All = -1
    }

    public class FtpProxy
    {
        public FtpProxyType ProxyType { get; set; }
        public string Host { get; set; }
        public int Port { get; set; }
        public NetworkCredential Credentials { get; set; }
    }

    /// <summary>Hands a client certificate (with key) to the TLS handshake.</summary>
    public class CertificateRequestHandler
    {
        internal CertificateChain Chain { get; private set; }

        public static CertificateRequestHandler CreateRequestHandler(CertificateChain chain)
        {
            return new CertificateRequestHandler { Chain = chain };
        }
    }

    public class FtpSettings : SslSettings
    {
        public bool EnableControlConnectionFlushing { get; set; }
        public bool EnableFactsNegotiation { get; set; } = true;
        public bool UseLargeBuffers { get; set; }
        public bool IgnorePassiveModeAddress { get; set; }
        public int SslMinimumDiffieHellmanKeySize { get; set; }
        public TlsCipherSuite SslAllowedSuites { get; set; } = TlsCipherSuite.All;
        public CertificateRequestHandler SslClientCertificateRequestHandler { get; set; }

        internal SslProtocols Protocols
        {
            get
            {
                var protocols = SslProtocols.None;
#pragma warning disable CS0618
                if ((SslAllowedVersions & TlsVersion.SSL30) != 0) protocols |= SslProtocols.Ssl3;
#pragma warning restore CS0618
                if ((SslAllowedVersions & TlsVersion.TLS10) != 0) protocols |= SslProtocols.Tls;
                if ((SslAllowedVersions & TlsVersion.TLS11) != 0) protocols |= SslProtocols.Tls11;
                if ((SslAllowedVersions & TlsVersion.TLS12) != 0) protocols |= SslProtocols.Tls12;
                if ((SslAllowedVersions & TlsVersion.TLS13) != 0) protocols |= (SslProtocols)12288;
                return protocols;
            }
        }
    }

    public class FtpResponse
    {
        internal FtpResponse(FtpReply reply)
        {
            Raw = reply.Code + " " + reply.Message;
        }

        public string Raw { get; }
    }

    public class FtpItem
    {
        internal FtpItem(FtpListItem item)
        {
            Name = item.Name;
            Length = item.Size < 0 ? 0 : item.Size;
            Modified = item.Modified;
            IsDirectory = item.Type == FtpObjectType.Directory;
            if (item.Created != DateTime.MinValue)
                CreationTime = item.Created;
        }

        public string Name { get; }
        public long Length { get; }
        public DateTime Modified { get; }
        public bool IsDirectory { get; }
        public bool IsFile => !IsDirectory;
        public DateTime? CreationTime { get; }
    }

    public class FtpItemCollection : List<FtpItem>
    {
    }

    /// <summary>
    /// FTP/FTPS client. Connect keeps the address; Login opens the FluentFTP session (which logs in as it connects).
    /// </summary>
    public class Ftp : IDisposable
    {
        private FtpClient client;
        private string host;
        private int port;
        private SslMode mode;
        private FtpReply lastReply;
        private StreamWriter log;

        public int Timeout { get; set; } = 60000;
        public bool Passive { get; set; } = true;
        public FtpProxy Proxy { get; set; }
        public FtpTransferType TransferType { get; set; } = FtpTransferType.Binary;
        public bool SecureTransfers { get; set; } = true;
        public FtpSettings Settings { get; } = new FtpSettings();
        public ILogWriter LogWriter { get; set; }

        public bool IsAuthenticated => client != null && client.IsAuthenticated;

        public NetworkSessionState State => client == null || !client.IsConnected ? NetworkSessionState.Closed
            : client.IsAuthenticated ? NetworkSessionState.Authenticated : NetworkSessionState.Connected;

        public void Connect(string serverName, int serverPort, SslMode security)
        {
            host = serverName;
            port = serverPort;
            mode = security;
        }

        public void Login(string userName, string password, string account)
        {
            var credentials = new NetworkCredential(userName, password);
            client = CreateClient(credentials);
            var config = client.Config;
            config.ConnectTimeout = Timeout;
            config.ReadTimeout = Timeout;
            config.DataConnectionConnectTimeout = Timeout;
            config.DataConnectionReadTimeout = Timeout;
            config.DataConnectionType = Passive ? FtpDataConnectionType.AutoPassive : FtpDataConnectionType.AutoActive;
            config.EncryptionMode = mode == SslMode.Implicit ? FtpEncryptionMode.Implicit
                : mode == SslMode.Explicit ? FtpEncryptionMode.Explicit : FtpEncryptionMode.None;
            config.DataConnectionEncryption = SecureTransfers;
            config.SslProtocols = Settings.Protocols;
            config.ValidateAnyCertificate = Settings.SslAcceptAllCertificates;
            config.PassiveBlockedPorts = null;
            if (Settings.SslClientCertificateRequestHandler != null)
                foreach (var certificate in Settings.SslClientCertificateRequestHandler.Chain)
                    config.ClientCertificates.Add(certificate.X509);
            var fileLog = LogWriter as FileLogWriter;
            if (fileLog != null)
            {
                log = new StreamWriter(fileLog.OpenStream()) { AutoFlush = true };
                client.LegacyLogger = (level, message) => log.WriteLine(DateTime.Now.ToString("s") + " " + level + " " + message);
            }
            var dataType = TransferType == FtpTransferType.Binary ? FtpDataType.Binary : FtpDataType.ASCII;
            config.UploadDataType = dataType;
            config.DownloadDataType = dataType;
            client.Connect();
        }

        private FtpClient CreateClient(NetworkCredential credentials)
        {
            if (Proxy == null || Proxy.ProxyType == FtpProxyType.None)
                return new FtpClient(host, credentials, port);

            var profile = new FtpProxyProfile
            {
                ProxyHost = Proxy.Host,
                ProxyPort = Proxy.Port,
                ProxyCredentials = Proxy.Credentials,
                FtpHost = host,
                FtpPort = port,
                FtpCredentials = credentials
            };
            switch (Proxy.ProxyType)
            {
                case FtpProxyType.Socks4: return new FtpClientSocks4Proxy(profile);
                case FtpProxyType.Socks4a: return new FtpClientSocks4aProxy(profile);
                case FtpProxyType.Socks5: return new FtpClientSocks5Proxy(profile);
                case FtpProxyType.HttpConnect: return new FtpClientHttp11Proxy(profile);
                case FtpProxyType.FtpUser: return new FtpClientUserAtHostProxy(profile);
                default: throw new NotSupportedException("FTP proxy type " + Proxy.ProxyType + " is not supported by the stand-in.");
            }
        }

        /// <summary>CCC (back to a clear control channel) is not supported by FluentFTP.</summary>
        public void ClearCommandChannel()
        {
            throw new NotSupportedException("CCC (clear command channel) is not supported by the stand-in.");
        }

        public void SendCommand(string command)
        {
            lastReply = client.Execute(command);
        }

        public FtpResponse ReadResponse()
        {
            return new FtpResponse(lastReply);
        }

        public string GetCurrentDirectory() => client.GetWorkingDirectory();

        public void ChangeDirectory(string path) => client.SetWorkingDirectory(path);

        public bool DirectoryExists(string path) => client.DirectoryExists(path);

        public bool FileExists(string path) => client.FileExists(path);

        public long PutFile(Stream stream, string remotePath)
        {
            var counter = new CountingStream(stream);
            client.UploadStream(counter, remotePath, FtpRemoteExists.Overwrite);
            return counter.Count;
        }

        public long GetFile(string remotePath, string localPath)
        {
            client.DownloadFile(localPath, remotePath, FtpLocalExists.Overwrite);
            return new FileInfo(localPath).Length;
        }

        public Stream GetDownloadStream(string remotePath) => client.OpenRead(remotePath);

        public void SetFileDateTime(string remotePath, DateTime time) => client.SetModifiedTime(remotePath, time);

        public void CreateDirectory(string path) => client.CreateDirectory(path);

        public void RemoveDirectory(string path) => client.DeleteDirectory(path);

        public void DeleteFile(string path) => client.DeleteFile(path);

        public void Rename(string fromPath, string toPath) => client.Rename(fromPath, toPath);

        /// <summary>The listing of the current directory.</summary>
        public FtpItemCollection GetList()
        {
            var list = new FtpItemCollection();
            foreach (var item in client.GetListing())
                list.Add(new FtpItem(item));
            return list;
        }

        public void Disconnect()
        {
            if (client != null && client.IsConnected)
                client.Disconnect();
        }

        public void Dispose()
        {
            client?.Dispose();
            client = null;
            log?.Dispose();
            log = null;
        }

        /// <summary>Counts the bytes read through it.</summary>
        private sealed class CountingStream : Stream
        {
            private readonly Stream inner;

            public CountingStream(Stream inner)
            {
                this.inner = inner;
            }

            public long Count { get; private set; }

            public override int Read(byte[] buffer, int offset, int count)
            {
                int read = inner.Read(buffer, offset, count);
                Count += read;
                return read;
            }

            public override bool CanRead => true;
            public override bool CanSeek => false;
            public override bool CanWrite => false;
            public override long Length => throw new NotSupportedException();
            public override long Position { get => Count; set => throw new NotSupportedException(); }
            public override void Flush() { }
            public override long Seek(long offset, SeekOrigin origin) => throw new NotSupportedException();
            public override void SetLength(long value) => throw new NotSupportedException();
            public override void Write(byte[] buffer, int offset, int count) => throw new NotSupportedException();
        }
    }
}

namespace Rebex.Security.Cryptography
{
    /// <summary>Registration of extra key algorithms: the stand-in's libraries bring theirs, so it keeps nothing.</summary>
    public static class AsymmetricKeyAlgorithm
    {
        public static void Register(Func<string, object> factory)
        {
        }
    }

    public static class Curve25519
    {
        public static object Create(string algorithmName)
        {
            return null;
        }
    }
}

namespace Rebex.IO
{
    public enum TransferMethod
    {
        Copy,
        Move
    }
}
