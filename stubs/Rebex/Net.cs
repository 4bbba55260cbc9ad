// Stand-in for Rebex.Net mail clients (Smtp, Pop3): hands on to MailKit's SmtpClient and Pop3Client.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Security.Authentication;
using System.Text;
using MailKit;
using MailKit.Net.Pop3;
using MailKit.Net.Proxy;
using MailKit.Net.Smtp;
using MailKit.Security;
using MimeKit;
using MimeKit.Utils;
using Rebex.Mail;
using Rebex.Mime;
using Rebex.Mime.Headers;

namespace Rebex.Net
{
    public enum SslMode
    {
        None,
        Implicit,
        Explicit
    }

    [Flags]
    public enum TlsVersion
    {
        None = 0,
        SSL30 = 1,
        TLS10 = 2,
        TLS11 = 4,
        TLS12 = 8,
        TLS13 = 16
    }

    public enum ProxyType
    {
        None,
        Socks4,
        Socks4a,
        Socks5,
        HttpConnect
    }

    public enum ProxyAuthentication
    {
        Basic,
        Ntlm
    }

    public partial class Proxy
    {
        public ProxyType ProxyType { get; set; }
        public ProxyAuthentication AuthenticationMethod { get; set; }
        public string Host { get; set; }
        public int Port { get; set; }
        public ICredentials Credentials { get; set; }

        internal IProxyClient ToProxyClient()
        {
            var credential = Credentials?.GetCredential(new Uri("http://" + Host + ":" + Port), "Basic");
            switch (ProxyType)
            {
                case ProxyType.HttpConnect:
                    return credential == null ? new HttpProxyClient(Host, Port) : new HttpProxyClient(Host, Port, credential);
                case ProxyType.Socks4:
                case ProxyType.Socks4a:
                    return credential == null ? new Socks4Client(Host, Port) : new Socks4Client(Host, Port, credential);
                case ProxyType.Socks5:
                    return credential == null ? new Socks5Client(Host, Port) : new Socks5Client(Host, Port, credential);
                default:
                    return null;
            }
        }
    }

    public class SslSettings
    {
        public TlsVersion SslAllowedVersions { get; set; } = TlsVersion.TLS12 | TlsVersion.TLS13;
        public bool SslAcceptAllCertificates { get; set; }

        internal void ApplyTo(MailService client)
        {
            var protocols = SslProtocols.None;
#pragma warning disable CS0618
            if ((SslAllowedVersions & TlsVersion.SSL30) != 0) protocols |= SslProtocols.Ssl3;
#pragma warning restore CS0618
            if ((SslAllowedVersions & TlsVersion.TLS10) != 0) protocols |= SslProtocols.Tls;
            if ((SslAllowedVersions & TlsVersion.TLS11) != 0) protocols |= SslProtocols.Tls11;
            if ((SslAllowedVersions & TlsVersion.TLS12) != 0) protocols |= SslProtocols.Tls12;
            if ((SslAllowedVersions & TlsVersion.TLS13) != 0) protocols |= (SslProtocols)12288;
            client.SslProtocols = protocols;
            if (SslAcceptAllCertificates)
                client.ServerCertificateValidationCallback = (sender, certificate, chain, errors) => true;
        }
    }

    public class SmtpSettings : SslSettings
    {
    }

    public class Pop3Settings : SslSettings
    {
    }

    /// <summary>Base of the sessions: the log writer they write their protocol log to.</summary>
    public abstract class NetworkSession
    {
        public ILogWriter LogWriter { get; set; }
    }

    /// <summary>Common part of the stand-in clients: settings kept until Connect creates the MailKit client.</summary>
    public abstract class MailClientBase<TClient> : NetworkSession, IDisposable where TClient : MailService
    {
        protected TClient Client;

        public int Timeout { get; set; } = 60000;
        public Proxy Proxy { get; set; }

        protected abstract TClient Create(IProtocolLogger logger);

        protected abstract SslSettings GetSettings();

        public void Connect(string serverName, int serverPort, SslMode security)
        {
            var fileLog = LogWriter as FileLogWriter;
            Client = Create(fileLog == null ? (IProtocolLogger)new NullProtocolLogger() : new ProtocolLogger(fileLog.OpenStream()));
            Client.Timeout = Timeout;
            if (Proxy != null)
                Client.ProxyClient = Proxy.ToProxyClient();
            GetSettings().ApplyTo(Client);
            var options = security == SslMode.Implicit ? SecureSocketOptions.SslOnConnect
                : security == SslMode.Explicit ? SecureSocketOptions.StartTls : SecureSocketOptions.None;
            Client.Connect(serverName, serverPort, options);
            OnConnected();
        }

        protected virtual void OnConnected()
        {
        }

        /// <summary>Logs in with the mechanism named by the client's authentication value ("Auto": any the server offers).</summary>
        protected void Login(string userName, string password, string mechanism)
        {
            var credentials = new NetworkCredential(userName, password);
            SaslMechanism sasl = null;
            switch (mechanism.ToUpperInvariant())
            {
                case "PLAIN": sasl = new SaslMechanismPlain(credentials); break;
                case "LOGIN": sasl = new SaslMechanismLogin(credentials); break;
                case "NTLM": sasl = new SaslMechanismNtlm(credentials); break;
                case "CRAMMD5": sasl = new SaslMechanismCramMd5(credentials); break;
                case "DIGESTMD5": sasl = new SaslMechanismDigestMd5(credentials); break;
            }
            if (sasl != null)
                Client.Authenticate(sasl);
            else
                Client.Authenticate(credentials);
        }

        /// <summary>XOAUTH2: the argument is the base64 of "user=...^Aauth=Bearer ...^A^A".</summary>
        protected void LoginOAuth(string initialResponse)
        {
            string text = Encoding.ASCII.GetString(Convert.FromBase64String(initialResponse));
            string user = null, token = null;
            foreach (var field in text.Split('\x01'))
            {
                if (field.StartsWith("user=", StringComparison.Ordinal))
                    user = field.Substring(5);
                else if (field.StartsWith("auth=Bearer ", StringComparison.Ordinal))
                    token = field.Substring(12);
            }
            Client.Authenticate(new SaslMechanismOAuth2(user, token));
        }

        /// <summary>Single sign-on with the credentials of the current user.</summary>
        protected void LoginCurrentUser()
        {
            Client.Authenticate(CredentialCache.DefaultNetworkCredentials);
        }

        public void Disconnect()
        {
            if (Client != null && Client.IsConnected)
                Client.Disconnect(true);
        }

        public void Dispose()
        {
            if (Client != null)
            {
                try
                {
                    Disconnect();
                }
                catch (Exception)
                {
                }
                Client.Dispose();
                Client = null;
            }
        }
    }

    public enum SmtpAuthentication
    {
        Auto,
        Plain,
        Login,
        CramMD5,
        DigestMD5,
        Ntlm,
        GssApi,
        OAuth20
    }

    [Flags]
    public enum SmtpExtensions
    {
        None = 0,
        Pipelining = 1,
        Chunking = 2,
        BinaryMime = 4,
        All = Pipelining | Chunking | BinaryMime
    }

    public class Smtp : MailClientBase<SmtpClient>
    {
        public SmtpSettings Settings { get; } = new SmtpSettings();

        public SmtpExtensions EnabledExtensions { get; set; } = SmtpExtensions.All;

        protected override SmtpClient Create(IProtocolLogger logger) => new SmtpClient(logger);

        protected override SslSettings GetSettings() => Settings;

        protected override void OnConnected()
        {
            if ((EnabledExtensions & SmtpExtensions.Pipelining) == 0)
                Client.Capabilities &= ~SmtpCapabilities.Pipelining;
            if ((EnabledExtensions & SmtpExtensions.Chunking) == 0)
                Client.Capabilities &= ~SmtpCapabilities.Chunking;
            if ((EnabledExtensions & SmtpExtensions.BinaryMime) == 0)
                Client.Capabilities &= ~SmtpCapabilities.BinaryMime;
        }

        public void Login(string userName, string password, SmtpAuthentication method)
        {
            Login(userName, password, method.ToString());
        }

        public void Login(string oauthInitialResponse, SmtpAuthentication method)
        {
            LoginOAuth(oauthInitialResponse);
        }

        public void Login(SmtpAuthentication method)
        {
            LoginCurrentUser();
        }

        /// <summary>Sends a message file (MIME).</summary>
        public void Send(string fileName)
        {
            using (var stream = File.OpenRead(fileName))
                Send(stream);
        }

        public void Send(Stream stream)
        {
            Client.Send(MimeMessage.Load(stream));
        }

        public void Send(MailMessage message)
        {
            Client.Send(message.ToMime());
        }
    }

    public enum Pop3Authentication
    {
        Auto,
        ClearText,
        APop,
        Plain,
        Login,
        CramMd5,
        DigestMd5,
        Ntlm,
        Gssapi
    }

    [Flags]
    public enum Pop3ListFields
    {
        SequenceNumber = 1,
        UniqueId = 2,
        Length = 4,
        FullHeaders = 8,
        Fast = SequenceNumber | UniqueId | Length
    }

    public class Pop3MessageInfo
    {
        public int SequenceNumber { get; internal set; }
        public string UniqueId { get; internal set; }
        public long Length { get; internal set; }
        public MimeHeaderCollection Headers { get; } = new MimeHeaderCollection();

        // Read from the headers (Pop3ListFields.FullHeaders).
        public MailDateTime Date { get; internal set; }
        /// <summary>The date of the newest Received header, or null.</summary>
        public MailDateTime ReceivedDate { get; internal set; }
        public MailAddressCollection From { get; internal set; } = new MailAddressCollection();
        public MailAddressCollection To { get; internal set; } = new MailAddressCollection();
        public MailAddressCollection CC { get; internal set; } = new MailAddressCollection();
        public MailAddressCollection ReplyTo { get; internal set; } = new MailAddressCollection();
        public string Subject { get; internal set; }

        internal void ReadHeaders(HeaderList headers)
        {
            foreach (var header in headers)
                Headers.Add(header.Field, header.Value);
            var message = new MimeMessage(headers);
            Date = new MailDateTime(message.Date);
            From = (MailAddressCollection)message.From.ToString();
            To = (MailAddressCollection)message.To.ToString();
            CC = (MailAddressCollection)message.Cc.ToString();
            ReplyTo = (MailAddressCollection)message.ReplyTo.ToString();
            Subject = message.Subject;
            string received = headers[HeaderId.Received];
            DateTimeOffset date;
            if (received != null && received.Contains(";") && DateUtils.TryParse(received.Substring(received.LastIndexOf(';') + 1), out date))
                ReceivedDate = new MailDateTime(date);
        }
    }

    public class Pop3MessageCollection : List<Pop3MessageInfo>
    {
    }

    /// <summary>POP3 client; sequence numbers count from 1, as the protocol's do.</summary>
    public class Pop3 : MailClientBase<Pop3Client>
    {
        public Pop3Settings Settings { get; } = new Pop3Settings();

        protected override Pop3Client Create(IProtocolLogger logger) => new Pop3Client(logger);

        protected override SslSettings GetSettings() => Settings;

        public void Login(string userName, string password, Pop3Authentication method)
        {
            if (method == Pop3Authentication.ClearText || method == Pop3Authentication.APop)
                Client.AuthenticationMechanisms.Clear();
            Login(userName, password, method.ToString());
        }

        public void Login(Pop3Authentication method)
        {
            LoginCurrentUser();
        }

        public Pop3MessageCollection GetMessageList()
        {
            var list = new Pop3MessageCollection();
            int count = Client.Count;
            if (count == 0)
                return list;
            IList<string> uids = (Client.Capabilities & Pop3Capabilities.UIDL) != 0 ? Client.GetMessageUids() : null;
            IList<int> sizes = Client.GetMessageSizes();
            for (int i = 0; i < count; i++)
                list.Add(new Pop3MessageInfo { SequenceNumber = i + 1, UniqueId = uids?[i], Length = sizes[i] });
            return list;
        }

        public Pop3MessageInfo GetMessageInfo(int sequenceNumber, Pop3ListFields fields)
        {
            var info = new Pop3MessageInfo { SequenceNumber = sequenceNumber };
            if ((fields & Pop3ListFields.UniqueId) != 0 && (Client.Capabilities & Pop3Capabilities.UIDL) != 0)
                info.UniqueId = Client.GetMessageUid(sequenceNumber - 1);
            if ((fields & Pop3ListFields.Length) != 0)
                info.Length = Client.GetMessageSize(sequenceNumber - 1);
            if ((fields & Pop3ListFields.FullHeaders) != 0)
                info.ReadHeaders(Client.GetMessageHeaders(sequenceNumber - 1));
            return info;
        }

        public MailMessage GetMailMessage(int sequenceNumber)
        {
            var message = new MailMessage();
            using (var stream = new MemoryStream())
            {
                GetMessage(sequenceNumber, stream);
                stream.Position = 0;
                message.Load(stream);
            }
            return message;
        }

        public void GetMessage(int sequenceNumber, string path)
        {
            using (var stream = File.Create(path))
                GetMessage(sequenceNumber, stream);
        }

        public void GetMessage(int sequenceNumber, Stream output)
        {
            Client.GetMessage(sequenceNumber - 1).WriteTo(output);
        }

        public void Delete(int sequenceNumber)
        {
            Client.DeleteMessage(sequenceNumber - 1);
        }
    }
}
