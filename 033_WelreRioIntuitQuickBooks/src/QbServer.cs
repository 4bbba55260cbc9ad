using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Authentication;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using QuickBooks.Desktop;

namespace WelreRio.Intuit.QuickBooks
{
    /// <summary>
    /// The gateway: an HTTP(S) server on a TCP port that takes qbXML requests posted by the
    /// QuickBooks connection (body "&lt;?xml ...?&gt;&lt;?qbxml version=...?&gt;&lt;QBXML&gt;...", Basic
    /// authentication with a configured user), hands each to QuickBooks in the company file of that
    /// user, and answers with QuickBooks's qbXML response.
    /// </summary>
    public class QbServer
    {
        private const string EmbeddedCertificate = "WelreRio.Intuit.QuickBooks.Gateway.pfx";

        private readonly int m_port;
        private readonly IPAddress m_address;
        private readonly QbConnectionMode m_mode;
        private readonly TimeSpan m_inactiveClose;
        private readonly string m_logFile;
        private readonly string m_certFile;
        private readonly string m_certPassword;
        private readonly Dictionary<string, User> m_users = new Dictionary<string, User>(StringComparer.OrdinalIgnoreCase);
        private readonly Dictionary<string, Session> m_sessions = new Dictionary<string, Session>(StringComparer.OrdinalIgnoreCase);
        private readonly List<TcpClient> m_clients = new List<TcpClient>();
        private readonly object m_logSync = new object();

        private X509Certificate2 m_certificate;
        private TcpListener m_listener;
        private Thread m_acceptThread;
        private Timer m_idleTimer;

        public QbServer(QbConnectorSection config)
        {
            m_port = config.Port;
            m_address = ParseAddress(config.AcceptAddress);
            m_mode = config.ConnectionMode;
            m_inactiveClose = TimeSpan.FromMinutes(config.InactiveClose);
            m_logFile = config.LogFile;
            m_certFile = config.SslCertificateFile;
            m_certPassword = config.SslCertificatePassword;

            foreach (User user in config.Users)
                m_users[user.Name] = user;
        }

        /// <summary>The password hash kept in the configuration and compared at sign-in.</summary>
        public static string GetPasswordHash(string password)
        {
            using (SHA256 sha = SHA256.Create())
                return Convert.ToBase64String(sha.ComputeHash(Encoding.UTF8.GetBytes(password ?? string.Empty)));
        }

        public void Start()
        {
            m_certificate = LoadCertificate();

            m_listener = new TcpListener(m_address, m_port);
            m_listener.Start();

            m_acceptThread = new Thread(AcceptLoop) { IsBackground = true, Name = "QbServer" };
            m_acceptThread.Start();

            if (m_inactiveClose > TimeSpan.Zero)
                m_idleTimer = new Timer(CloseIdleSessions, null, TimeSpan.FromSeconds(30), TimeSpan.FromSeconds(30));

            Log(string.Format("Gateway started on {0}:{1}{2}.", m_address, m_port, m_certificate != null ? " (SSL)" : string.Empty));
        }

        public void Stop()
        {
            if (m_listener == null)
                return;

            m_listener.Stop();
            m_listener = null;

            if (m_idleTimer != null)
            {
                m_idleTimer.Dispose();
                m_idleTimer = null;
            }

            lock (m_clients)
            {
                foreach (TcpClient client in m_clients)
                    client.Close();
                m_clients.Clear();
            }

            m_acceptThread.Join();

            lock (m_sessions)
            {
                foreach (Session session in m_sessions.Values)
                    session.Company.Dispose();
                m_sessions.Clear();
            }

            Log("Gateway stopped.");
        }

        private static IPAddress ParseAddress(string address)
        {
            if (string.IsNullOrEmpty(address) || address.Equals("Any", StringComparison.OrdinalIgnoreCase))
                return IPAddress.Any;

            // The masked box gives "###.###.###.###" with blanks or prompts for unused digits; each
            // part is a decimal number (a leading zero does not make it octal).
            string[] parts = System.Text.RegularExpressions.Regex.Replace(address, "[^0-9.]", string.Empty).Split('.');
            if (parts.Length != 4)
                throw new FormatException(string.Format("'{0}' is not an IPv4 address.", address));

            byte[] bytes = new byte[4];
            for (int i = 0; i < 4; i++)
                bytes[i] = byte.Parse(parts[i]);

            return new IPAddress(bytes);
        }

        private X509Certificate2 LoadCertificate()
        {
            if (string.IsNullOrEmpty(m_certFile))
                return null;

            if (m_certFile.Equals("embedded", StringComparison.OrdinalIgnoreCase))
            {
                using (Stream stream = typeof(QbServer).Assembly.GetManifestResourceStream(EmbeddedCertificate))
                using (MemoryStream buffer = new MemoryStream())
                {
                    if (stream == null)
                        throw new InvalidOperationException("The embedded certificate is missing.");
                    stream.CopyTo(buffer);
                    return new X509Certificate2(buffer.ToArray(), string.Empty, X509KeyStorageFlags.Exportable);
                }
            }

            return new X509Certificate2(m_certFile, m_certPassword, X509KeyStorageFlags.Exportable);
        }

        private void AcceptLoop()
        {
            TcpListener listener = m_listener;

            while (true)
            {
                TcpClient client;

                try
                {
                    client = listener.AcceptTcpClient();
                }
                catch (SocketException)
                {
                    return;     // Stop closed the listener
                }
                catch (ObjectDisposedException)
                {
                    return;
                }

                lock (m_clients)
                    m_clients.Add(client);

                new Thread(Serve) { IsBackground = true }.Start(client);
            }
        }

        private void Serve(object state)
        {
            TcpClient client = (TcpClient)state;
            string remote = client.Client.RemoteEndPoint.ToString();

            try
            {
                Stream stream = client.GetStream();

                if (m_certificate != null)
                {
                    SslStream ssl = new SslStream(stream, false);
                    ssl.AuthenticateAsServer(m_certificate, false, SslProtocols.Tls12 | SslProtocols.Tls11 | SslProtocols.Tls, false);
                    stream = ssl;
                }

                // One request after the other on a kept-alive connection, until the client closes.
                while (ServeRequest(stream, remote))
                {
                }
            }
            catch (Exception ex)
            {
                if (!(ex is IOException) && !(ex is ObjectDisposedException))
                    Log(string.Format("{0}: {1}", remote, ex.Message));
            }
            finally
            {
                lock (m_clients)
                    m_clients.Remove(client);
                client.Close();
            }
        }

        /// <summary>Reads and answers one request; false when the connection is to close.</summary>
        private bool ServeRequest(Stream stream, string remote)
        {
            string requestLine = ReadLine(stream);
            if (string.IsNullOrEmpty(requestLine))
                return false;

            Dictionary<string, string> headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            for (string line = ReadLine(stream); !string.IsNullOrEmpty(line); line = ReadLine(stream))
            {
                int colon = line.IndexOf(':');
                if (colon > 0)
                    headers[line.Substring(0, colon).Trim()] = line.Substring(colon + 1).Trim();
            }

            string value;
            bool keepAlive = !(headers.TryGetValue("Connection", out value) && value.Equals("close", StringComparison.OrdinalIgnoreCase));

            if (!requestLine.StartsWith("POST ", StringComparison.Ordinal))
            {
                Respond(stream, "405 Method Not Allowed", "text/plain", "Only POST is served.", false);
                return false;
            }

            int length;
            if (!headers.TryGetValue("Content-Length", out value) || !int.TryParse(value, out length) || length < 0)
            {
                Respond(stream, "411 Length Required", "text/plain", "Content-Length is required.", false);
                return false;
            }

            User user = Authenticate(headers);
            if (user == null)
            {
                Log(string.Format("{0}: sign-in refused.", remote));
                Respond(stream, "401 Unauthorized", "text/plain", "Unauthorized.", false, "WWW-Authenticate: Basic realm=\"QuickBooks Gateway\"");
                return false;
            }

            if (headers.TryGetValue("Expect", out value) && value.Equals("100-continue", StringComparison.OrdinalIgnoreCase))
                Write(stream, "HTTP/1.1 100 Continue\r\n\r\n");

            byte[] body = new byte[length];
            for (int read = 0; read < length; )
            {
                int n = stream.Read(body, read, length - read);
                if (n <= 0)
                    return false;
                read += n;
            }

            string response;
            try
            {
                response = Process(user, Encoding.UTF8.GetString(body));
            }
            catch (Exception ex)
            {
                Log(string.Format("{0}: {1}: {2}", remote, user.Name, ex.Message));
                Respond(stream, "500 Internal Server Error", "text/plain", ex.Message, keepAlive);
                return keepAlive;
            }

            Log(string.Format("{0}: {1}: request of {2} bytes answered.", remote, user.Name, length));
            Respond(stream, "200 OK", "text/xml", response, keepAlive);
            return keepAlive;
        }

        private User Authenticate(Dictionary<string, string> headers)
        {
            string value;
            if (!headers.TryGetValue("Authorization", out value) || !value.StartsWith("Basic ", StringComparison.OrdinalIgnoreCase))
                return null;

            string credentials;
            try
            {
                credentials = Encoding.UTF8.GetString(Convert.FromBase64String(value.Substring(6).Trim()));
            }
            catch (FormatException)
            {
                return null;
            }

            int colon = credentials.IndexOf(':');
            if (colon < 0)
                return null;

            User user;
            if (!m_users.TryGetValue(credentials.Substring(0, colon), out user))
                return null;

            return user.Password == GetPasswordHash(credentials.Substring(colon + 1)) ? user : null;
        }

        /// <summary>Hands the request to QuickBooks in the user's session, opening it on first use.</summary>
        private string Process(User user, string request)
        {
            Session session;

            lock (m_sessions)
            {
                if (!m_sessions.TryGetValue(user.Name, out session))
                {
                    session = new Session(Company.Open(user.File, ToFileMode(m_mode)));
                    m_sessions[user.Name] = session;
                    Log(string.Format("{0}: session opened on {1}.", user.Name, user.File));
                }
                session.LastUse = DateTime.UtcNow;
            }

            lock (session)
                return session.Company.ProcessRequest(request);
        }

        private static global::QuickBooks.Desktop.FileMode ToFileMode(QbConnectionMode mode)
        {
            switch (mode)
            {
                case QbConnectionMode.Single: return global::QuickBooks.Desktop.FileMode.SingleUser;
                case QbConnectionMode.Multi: return global::QuickBooks.Desktop.FileMode.MultiUser;
                default: return global::QuickBooks.Desktop.FileMode.DoNotCare;
            }
        }

        private void CloseIdleSessions(object state)
        {
            lock (m_sessions)
            {
                foreach (string name in new List<string>(m_sessions.Keys))
                {
                    Session session = m_sessions[name];
                    if (DateTime.UtcNow - session.LastUse >= m_inactiveClose)
                    {
                        lock (session)
                            session.Company.Dispose();
                        m_sessions.Remove(name);
                        Log(string.Format("{0}: inactive session closed.", name));
                    }
                }
            }
        }

        private static void Respond(Stream stream, string status, string contentType, string text, bool keepAlive, params string[] extraHeaders)
        {
            byte[] body = Encoding.UTF8.GetBytes(text);
            StringBuilder head = new StringBuilder();
            head.Append("HTTP/1.1 ").Append(status).Append("\r\n");
            head.Append("Content-Type: ").Append(contentType).Append("; charset=utf-8\r\n");
            head.Append("Content-Length: ").Append(body.Length).Append("\r\n");
            head.Append("Connection: ").Append(keepAlive ? "keep-alive" : "close").Append("\r\n");
            foreach (string header in extraHeaders)
                head.Append(header).Append("\r\n");
            head.Append("\r\n");

            Write(stream, head.ToString());
            stream.Write(body, 0, body.Length);
            stream.Flush();
        }

        private static void Write(Stream stream, string text)
        {
            byte[] bytes = Encoding.ASCII.GetBytes(text);
            stream.Write(bytes, 0, bytes.Length);
            stream.Flush();
        }

        private static string ReadLine(Stream stream)
        {
            StringBuilder line = new StringBuilder();

            for (int b = stream.ReadByte(); b != '\n'; b = stream.ReadByte())
            {
                if (b < 0)
                    return line.Length == 0 ? null : line.ToString();
                if (b != '\r')
                    line.Append((char)b);
            }

            return line.ToString();
        }

        private void Log(string message)
        {
            if (string.IsNullOrEmpty(m_logFile))
                return;

            lock (m_logSync)
                File.AppendAllText(m_logFile, string.Format("{0:yyyy-MM-dd HH:mm:ss} {1}{2}", DateTime.Now, message, Environment.NewLine));
        }

        private sealed class Session
        {
            public readonly Company Company;
            public DateTime LastUse;

            public Session(Company company)
            {
                Company = company;
            }
        }
    }
}
