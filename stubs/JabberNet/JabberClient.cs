// Stand-in for jabber-net's client (jabber.client.JabberClient, jabber.connection states and options; not served): a plain XMPP client over TCP (RFC 6120: STARTTLS or direct TLS, SASL PLAIN, resource binding).
using System;
using System.IO;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Threading;
using System.Xml;
using jabber.connection;
using jabber.protocol.client;

namespace jabber.connection
{
    public enum ConnectionType { Socket, HTTP_Polling, HTTP_Binding }

    public enum ProxyType { None, Socks4, Socks5, HTTP }

    public abstract class BaseState { }

    public sealed class ClosedState : BaseState { public static readonly ClosedState Instance = new ClosedState(); }

    public sealed class ConnectingState : BaseState { public static readonly ConnectingState Instance = new ConnectingState(); }

    /// <summary>Signed in; stanzas flow.</summary>
    public sealed class RunningState : BaseState { public static readonly RunningState Instance = new RunningState(); }

    /// <summary>The stream under the client: its state is not public.</summary>
    public abstract class XmppStream : IDisposable
    {
        protected XmppStream() { State = ClosedState.Instance; }

        protected BaseState State { get; set; }

        public abstract void Dispose();
    }
}

namespace jabber.client
{
    public delegate void ObjectHandler(object sender);
    public delegate void ExceptionHandler(object sender, Exception ex);
    public delegate void MessageHandler(object sender, Message msg);

    public class JabberClient : XmppStream
    {
        const string StreamNs = "http://etherx.jabber.org/streams";
        const string TlsNs = "urn:ietf:params:xml:ns:xmpp-tls";
        const string SaslNs = "urn:ietf:params:xml:ns:xmpp-sasl";
        const string BindNs = "urn:ietf:params:xml:ns:xmpp-bind";
        const string SessionNs = "urn:ietf:params:xml:ns:xmpp-session";

        TcpClient tcp;
        Stream stream;
        readonly StringBuilder pending = new StringBuilder();
        Decoder decoder;
        bool streamOpen;
        volatile int runs; // the sign-in a reader thread belongs to; each Connect starts a new one
        readonly object writeLock = new object();
        readonly System.Collections.Generic.Dictionary<string, object> options = new System.Collections.Generic.Dictionary<string, object>();

        public event RemoteCertificateValidationCallback OnInvalidCertificate;
        public event ObjectHandler OnAuthenticate;
        public event ExceptionHandler OnError;
        public event MessageHandler OnMessage;

        public string Server { get; set; }
        public string User { get; set; }
        public string Password { get; set; }
        public string Resource { get; set; } = "ssis";
        public string NetworkHost { get; set; }
        public int Port { get; set; } = 5222;
        /// <summary>Allows SASL PLAIN on a stream that is not encrypted.</summary>
        public bool PlaintextAuth { get; set; }
        /// <summary>Direct TLS from the first byte (the old port 5223 style).</summary>
        public bool SSL { get; set; }
        public ConnectionType Connection { get; set; }
        public ProxyType Proxy { get; set; }
        public string ProxyHost { get; set; }
        public int ProxyPort { get; set; }
        public string ProxyUsername { get; set; }
        public string ProxyPassword { get; set; }
        public bool AutoPresence { get; set; }
        public bool AutoRoster { get; set; }
        public float AutoReconnect { get; set; }
        public int Priority { get; set; }
        public bool IsAuthenticated { get; private set; }
        public XmlDocument Document { get; } = new XmlDocument();

        public object this[string option]
        {
            get { object v; return options.TryGetValue(option, out v) ? v : null; }
            set { options[option] = value; }
        }

        /// <summary>Starts signing in on a worker thread; OnAuthenticate or OnError tells the outcome.</summary>
        public void Connect()
        {
            if (Connection != ConnectionType.Socket || Proxy != ProxyType.None)
                throw new NotSupportedException("Only direct socket connections are supported.");
            State = ConnectingState.Instance;
            IsAuthenticated = false;
            int run = ++runs;
            new Thread(() => Run(run)) { IsBackground = true, Name = "XMPP " + User + "@" + Server }.Start();
        }

        void Run(int run)
        {
            try
            {
                tcp = new TcpClient(string.IsNullOrEmpty(NetworkHost) ? Server : NetworkHost, Port);
                stream = tcp.GetStream();
                if (SSL)
                    StartTls();
                var features = OpenStream();
                if (!SSL && features["starttls", TlsNs] != null)
                {
                    Send("<starttls xmlns='" + TlsNs + "'/>");
                    if (ReadElement().LocalName != "proceed")
                        throw new IOException("The server refused STARTTLS.");
                    StartTls();
                    features = OpenStream();
                }
                if (!(stream is SslStream) && !PlaintextAuth)
                    throw new IOException("The server offers no encryption and plain text authentication is not allowed.");

                string token = Convert.ToBase64String(Encoding.UTF8.GetBytes("\0" + User + "\0" + Password));
                Send("<auth xmlns='" + SaslNs + "' mechanism='PLAIN'>" + token + "</auth>");
                var answer = ReadElement();
                if (answer.LocalName != "success")
                    throw new System.Security.Authentication.AuthenticationException("Authentication failed: " + (answer.FirstChild?.LocalName ?? answer.LocalName));
                features = OpenStream();

                Send("<iq type='set' id='bind_1'><bind xmlns='" + BindNs + "'><resource>" + SecurityElement(Resource) + "</resource></bind></iq>");
                ExpectResult("bind_1");
                if (features["session", SessionNs] != null)
                {
                    Send("<iq type='set' id='sess_1'><session xmlns='" + SessionNs + "'/></iq>");
                    ExpectResult("sess_1");
                }

                IsAuthenticated = true;
                State = RunningState.Instance;
                OnAuthenticate?.Invoke(this);
                ReadStanzas();
            }
            catch (Exception ex)
            {
                // The reader of an earlier sign-in, ended by Close, leaves the one after it alone.
                if (run != runs)
                    return;
                // After Close the reader's failure is the end of the stream, not an error.
                bool closed = State == ClosedState.Instance;
                State = ClosedState.Instance;
                IsAuthenticated = false;
                if (!closed)
                    OnError?.Invoke(this, ex);
            }
        }

        static string SecurityElement(string text) => System.Security.SecurityElement.Escape(text);

        void StartTls()
        {
            var ssl = new SslStream(stream, false, (s, cert, chain, errors) =>
                OnInvalidCertificate == null ? errors == SslPolicyErrors.None : OnInvalidCertificate(s, cert, chain, errors));
            ssl.AuthenticateAsClient(Server);
            stream = ssl;
        }

        /// <summary>Sends a new stream header and gives the server's stream features.</summary>
        XmlElement OpenStream()
        {
            pending.Clear();
            decoder = Encoding.UTF8.GetDecoder();
            streamOpen = false;
            Send("<?xml version='1.0'?><stream:stream to='" + SecurityElement(Server) + "' xmlns='jabber:client' xmlns:stream='" + StreamNs + "' version='1.0'>");
            var features = ReadElement();
            if (features.LocalName != "features")
                throw new IOException("The server sent no stream features.");
            return features;
        }

        /// <summary>Reads the next child of the stream (a stanza or a nonza): the text is split at its
        /// top-level end tag, so the reader never waits for more than the server has sent.</summary>
        XmlElement ReadElement()
        {
            var bytes = new byte[4096];
            var chars = new char[4096];
            while (true)
            {
                string xml = NextElement();
                if (xml != null)
                {
                    var wrapper = new XmlDocument();
                    wrapper.LoadXml("<w xmlns='jabber:client' xmlns:stream='" + StreamNs + "'>" + xml + "</w>");
                    var e = (XmlElement)Document.ImportNode(wrapper.DocumentElement.FirstChild, true);
                    if (e.LocalName == "error" && e.NamespaceURI == StreamNs)
                        throw new IOException("Stream error: " + (e.FirstChild?.LocalName ?? string.Empty));
                    return e;
                }
                int n = stream.Read(bytes, 0, bytes.Length);
                if (n <= 0)
                    throw new IOException("The server closed the connection.");
                int c = decoder.GetChars(bytes, 0, n, chars, 0);
                pending.Append(chars, 0, c);
            }
        }

        /// <summary>Takes the first complete element below the stream element out of the pending text
        /// (null while none is complete); the stream header and the XML declaration are dropped on the way.</summary>
        string NextElement()
        {
            string text = pending.ToString();
            int d = streamOpen ? 1 : 0, start = -1, i = 0;
            while (true)
            {
                int lt = text.IndexOf('<', i);
                int gt = lt < 0 ? -1 : TagEnd(text, lt);
                if (gt < 0)
                    return null;
                char next = text[lt + 1];
                if (next == '?' || next == '!')
                {
                    if (d == 0) { pending.Remove(0, gt + 1); return NextElement(); }
                }
                else if (next == '/')
                {
                    if (--d < 1)
                        throw new IOException("The server closed the stream.");
                    if (d == 1) { pending.Remove(0, gt + 1); return text.Substring(start, gt + 1 - start); }
                }
                else if (text[gt - 1] == '/')
                {
                    if (d == 1) { pending.Remove(0, gt + 1); return text.Substring(lt, gt + 1 - lt); }
                }
                else
                {
                    if (d == 0) { streamOpen = true; pending.Remove(0, gt + 1); return NextElement(); }
                    if (d == 1) start = lt;
                    d++;
                }
                i = gt + 1;
            }
        }

        static int TagEnd(string text, int lt)
        {
            char quote = '\0';
            for (int j = lt + 1; j < text.Length; j++)
            {
                char ch = text[j];
                if (quote != '\0') { if (ch == quote) quote = '\0'; }
                else if (ch == '"' || ch == '\'') quote = ch;
                else if (ch == '>') return j;
            }
            return -1;
        }

        void ExpectResult(string id)
        {
            XmlElement e;
            while ((e = ReadElement()).LocalName != "iq" || e.GetAttribute("id") != id) { }
            if (e.GetAttribute("type") != "result")
                throw new IOException("The server refused request " + id + ".");
        }

        void ReadStanzas()
        {
            while (true)
            {
                var e = ReadElement();
                if (e.LocalName == "iq")
                    OnIQ?.Invoke(this, e);
                else if (e.LocalName == "message")
                {
                    var msg = new Message(Document);
                    foreach (XmlAttribute a in e.Attributes)
                        if (a.Prefix != "xmlns" && a.Name != "xmlns") msg.SetAttribute(a.Name, a.Value);
                    foreach (XmlNode child in e.ChildNodes)
                        msg.AppendChild(child.CloneNode(true));
                    OnMessage?.Invoke(this, msg);
                }
            }
        }

        void Send(string xml)
        {
            var bytes = Encoding.UTF8.GetBytes(xml);
            lock (writeLock)
            {
                stream.Write(bytes, 0, bytes.Length);
                stream.Flush();
            }
        }

        /// <summary>Sends a stanza.</summary>
        public void Write(XmlElement element)
        {
            Send(element.OuterXml);
        }

        public void Presence(PresenceType type, string status, string show, int priority)
        {
            var p = Document.CreateElement("presence", "jabber:client");
            if (type != PresenceType.available) p.SetAttribute("type", type.ToString());
            if (!string.IsNullOrEmpty(show)) p.AppendChild(Document.CreateElement("show", "jabber:client")).InnerText = show;
            if (!string.IsNullOrEmpty(status)) p.AppendChild(Document.CreateElement("status", "jabber:client")).InnerText = status;
            p.AppendChild(Document.CreateElement("priority", "jabber:client")).InnerText = priority.ToString();
            Write(p);
        }

        /// <summary>Raised for each iq stanza the server sends after sign-in.</summary>
        internal event Action<JabberClient, XmlElement> OnIQ;

        /// <summary>Asks the server for the contact list (RFC 6121 roster get); the answer reaches the RosterManagers on this stream.</summary>
        public void GetRoster()
        {
            Send("<iq type='get' id='roster_1'><query xmlns='jabber:iq:roster'/></iq>");
        }

        /// <summary>Ends the stream and the connection.</summary>
        public void Close()
        {
            var wasOpen = State != ClosedState.Instance;
            State = ClosedState.Instance;
            IsAuthenticated = false;
            try { if (wasOpen && stream != null) Send("</stream:stream>"); } catch (IOException) { }
            stream?.Dispose();
            tcp?.Close();
            stream = null;
            tcp = null;
        }

        public override void Dispose()
        {
            Close();
        }
    }
}
