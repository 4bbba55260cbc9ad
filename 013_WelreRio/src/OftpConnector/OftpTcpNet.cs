using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using OftpConnector.control;
using System.Security.Cryptography;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;

namespace OftpConnector {
    public class OftpTcpNet : IOftpNetClient, IOftpSecurity {
        private TcpClient client;
        private Stream secureStream;
        private readonly bool _isSecure;
        private readonly X509Certificate2 _localCert;
        private readonly X509Certificate2 _remoteCert;

        public OftpTcpNet(string localCertPath, string localCertPass, string remoteCertPath, string remoteCertPass) {
            // Security is keyed on the path being non-null, so an empty local path still counts as
            // secure while loading no certificate.
            _isSecure = localCertPath != null;

            if (!string.IsNullOrEmpty(localCertPath))
                _localCert = Crypter.LoadCertificate(localCertPath, localCertPass, false);

            if (!string.IsNullOrEmpty(remoteCertPath))
                _remoteCert = Crypter.LoadCertificate(remoteCertPath, remoteCertPass, true);
        }

        /* --- Реализация IOftpNetClient --- */
        public bool IsConnected => client?.Connected ?? false;
        public bool IsSecure => _isSecure;
        public X509Certificate2 LocalCertificate => _localCert;
        public X509Certificate2 RemoteCertificate => _remoteCert;
        public NetType NetworkType => NetType.TCPIP;

        public void Disconnect() { secureStream?.Close(); client?.Close(); }
        /// <summary>
        /// Input and output share the one network stream of the client, or the TLS stream set over
        /// it; both return null before Connect or Listen has set a client.
        /// </summary>
        public Stream GetInputStream() { return secureStream ?? client?.GetStream(); }
        public Stream GetOutputStream() { return secureStream ?? client?.GetStream(); }
        /// <summary>
        /// The TLS stream authenticated over the client's stream; input and output go through it
        /// from then on, and Disconnect closes it.
        /// </summary>
        public void SetSecureStream(Stream stream) { secureStream = stream; }
        /// <summary>
        /// The requested length is not passed on; the challenge size comes from Crypter alone.
        /// </summary>
        public byte[] GenerateChallenge(int length) { return Crypter.GetRandomChallenge(); }
        /* --- Конец IOftpNetClient --- */

        public delegate void ConnectionAcceptDelegate(IPEndPoint endPoint);

        public void Connect(IPAddress host, int port) {
            client = new TcpClient();
            client.Connect(host, port);
        }

        /// <summary>
        /// Blocks the caller; cancellation is only checked between accepts, so a pending
        /// AcceptTcpClient keeps waiting until a connection arrives.
        /// </summary>
        public void Listen(IPAddress address, int port, CancellationToken cancellationToken, ConnectionAcceptDelegate acceptDelegate) {
            var listener = new TcpListener(address, port);
            try {
                listener.Start();
                while (!cancellationToken.IsCancellationRequested) {
                    // Each accepted client replaces the previous one without closing it; only the
                    // last one is closed on exit.
                    client = listener.AcceptTcpClient();
                    acceptDelegate.Invoke((IPEndPoint)client.Client.RemoteEndPoint);
                }
            }
            finally {
                // Runs on cancellation or an exception, closing the current client before the
                // listener stops.
                Disconnect();
                listener.Stop();
            }
        }
    }
}
