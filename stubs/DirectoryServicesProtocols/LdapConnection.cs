// Stand-in for System.DirectoryServices.Protocols (which throws under Mono): an LDAP v3 connection over TCP
// (or TLS with SecureSocketLayer). It binds with a simple bind, anonymously or with the credential's name and
// password (Basic); the SASL methods (Negotiate, Kerberos, NTLM, ...) are not supported and refused.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Security;
using System.Net.Sockets;
using System.Security.Cryptography.X509Certificates;
using System.Text;

namespace System.DirectoryServices.Protocols
{
    internal delegate bool VerifyServerCertificateCallback(LdapConnection connection, X509Certificate certificate);

    internal class LdapDirectoryIdentifier
    {
        public LdapDirectoryIdentifier(string server, int portNumber)
        {
            Servers = server == null ? new string[0] : new[] { server };
            PortNumber = portNumber;
        }

        public string[] Servers { get; private set; }
        public int PortNumber { get; private set; }
    }

    internal class LdapSessionOptions
    {
        public LdapSessionOptions()
        {
            ProtocolVersion = 3;
        }

        public int ProtocolVersion { get; set; }
        public bool SecureSocketLayer { get; set; }
        // Kerberos sealing and signing: they belong to the SASL methods, which the stand-in does not offer.
        public bool Sealing { get; set; }
        public bool Signing { get; set; }
        public VerifyServerCertificateCallback VerifyServerCertificate { get; set; }
    }

    internal class LdapConnection : IDisposable
    {
        private readonly LdapDirectoryIdentifier identifier;
        private readonly NetworkCredential credential;
        private readonly AuthType authType;
        private TcpClient client;
        private Stream stream;
        private int messageId;

        public LdapConnection(LdapDirectoryIdentifier identifier, NetworkCredential credential, AuthType authType)
        {
            this.identifier = identifier;
            this.credential = credential;
            this.authType = authType;
            Timeout = TimeSpan.FromSeconds(30);
            SessionOptions = new LdapSessionOptions();
        }

        public TimeSpan Timeout { get; set; }

        public LdapSessionOptions SessionOptions { get; private set; }

        /// <summary>Connects and binds with the connection's credential and authentication type.</summary>
        public void Bind()
        {
            string name = string.Empty, password = string.Empty;
            if (authType == AuthType.Basic && credential != null)
            {
                name = string.IsNullOrEmpty(credential.Domain) ? credential.UserName : credential.Domain + "\\" + credential.UserName;
                password = credential.Password;
            }
            else if (authType != AuthType.Anonymous && authType != AuthType.Basic)
                throw new LdapException((int)ResultCode.AuthMethodNotSupported, "The authentication method is not supported.");

            Connect();
            Ber done = Exchange(Ber.Constructed(0x60, Ber.Int(SessionOptions.ProtocolVersion), Ber.Str(name), Ber.Str(password, 0x80)), null, null);
            DirectoryResponse response = Result(done, null);
            if ((int)response.ResultCode == 49)
                throw new LdapException(49, "The supplied credential is invalid.", response.ErrorMessage);
            if (response.ResultCode != ResultCode.Success)
                throw new LdapException((int)response.ResultCode, "The bind was refused: " + response.ResultCode + ".", response.ErrorMessage);
        }

        /// <summary>Sends a request and waits for its answer; a result other than success throws DirectoryOperationException.</summary>
        public DirectoryResponse SendRequest(DirectoryRequest request)
        {
            if (stream == null)
                Bind();

            var entries = new SearchResultEntryCollection();
            Ber done = Exchange(request.EncodeOperation(), request.Controls.Cast<DirectoryControl>(), entries);
            DirectoryControl[] controls = done.Children().Skip(2).Where(c => c.Tag == 0xA0).SelectMany(c => c.Children()).Select(ReadControl).ToArray();
            DirectoryResponse response = Result(done, controls);
            if (request is SearchRequest)
                response = new SearchResponse(response.ResultCode, response.MatchedDN, response.ErrorMessage, controls, entries);
            if (response.ResultCode != ResultCode.Success)
                throw new DirectoryOperationException(response);
            return response;
        }

        public void Dispose()
        {
            if (stream != null)
            {
                try
                {
                    byte[] unbind = Ber.Constructed(Ber.Sequence, Ber.Int(++messageId), Ber.Encode(0x42, new byte[0]));
                    stream.Write(unbind, 0, unbind.Length);
                }
                catch (IOException)
                {
                }
                stream.Dispose();
                stream = null;
            }
            if (client != null)
            {
                client.Close();
                client = null;
            }
        }

        private void Connect()
        {
            if (stream != null)
                return;
            if (identifier.Servers.Length == 0)
                throw new LdapException(81, "The LDAP server is unavailable.");

            int timeout = (int)Math.Min(int.MaxValue, Timeout.TotalMilliseconds);
            try
            {
                client = new TcpClient();
                if (!client.ConnectAsync(identifier.Servers[0], identifier.PortNumber).Wait(timeout))
                    throw new SocketException((int)SocketError.TimedOut);
                client.ReceiveTimeout = client.SendTimeout = timeout;
                stream = client.GetStream();
                if (SessionOptions.SecureSocketLayer)
                {
                    var ssl = new SslStream(stream, false, (sender, certificate, chain, errors) =>
                        SessionOptions.VerifyServerCertificate != null ? SessionOptions.VerifyServerCertificate(this, certificate) : errors == SslPolicyErrors.None);
                    ssl.AuthenticateAsClient(identifier.Servers[0]);
                    stream = ssl;
                }
            }
            catch (Exception e) when (e is SocketException || e is IOException || e is AggregateException)
            {
                Dispose();
                throw new LdapException(81, "The LDAP server is unavailable.", e.GetBaseException().Message);
            }
        }

        // Sends one operation and reads the answers to it up to the one that ends it; search entries go to entries.
        private Ber Exchange(byte[] operation, IEnumerable<DirectoryControl> controls, SearchResultEntryCollection entries)
        {
            int id = ++messageId;
            var message = new List<byte[]> { Ber.Int(id), operation };
            if (controls != null && controls.Any())
                message.Add(Ber.Constructed(0xA0, controls.Select(c =>
                {
                    var parts = new List<byte[]> { Ber.Str(c.Type) };
                    if (c.IsCritical)
                        parts.Add(Ber.Bool(true));
                    byte[] value = c.GetValue();
                    if (value != null)
                        parts.Add(Ber.Encode(Ber.OctetString, value));
                    return Ber.Constructed(Ber.Sequence, parts);
                })));
            byte[] bytes = Ber.Constructed(Ber.Sequence, message);

            try
            {
                stream.Write(bytes, 0, bytes.Length);
                while (true)
                {
                    Ber answer = Ber.Read(stream);
                    if (answer == null)
                        throw new EndOfStreamException();
                    List<Ber> parts = answer.Children();
                    if (parts[0].AsInt() != id)
                        continue;
                    Ber op = parts[1];
                    if (op.Tag == 0x64 && entries != null)
                        entries.Add(ReadEntry(op));
                    else if (op.Tag != 0x73)
                        return new Ber(op.Tag, answer.Content);
                }
            }
            catch (IOException e)
            {
                Dispose();
                throw new LdapException(81, "The LDAP server is unavailable.", e.Message);
            }
        }

        private static SearchResultEntry ReadEntry(Ber op)
        {
            List<Ber> parts = op.Children();
            var entry = new SearchResultEntry(parts[0].AsString());
            foreach (Ber attribute in parts[1].Children())
            {
                List<Ber> typeAndValues = attribute.Children();
                var read = new DirectoryAttribute { Name = typeAndValues[0].AsString() };
                foreach (Ber value in typeAndValues[1].Children())
                {
                    // A value that is valid UTF-8 is read as a string, any other as its octets.
                    try
                    {
                        read.Add(new UTF8Encoding(false, true).GetString(value.Content));
                    }
                    catch (ArgumentException)
                    {
                        read.Add(value.Content);
                    }
                }
                entry.Attributes.Add(read);
            }
            return entry;
        }

        // The LDAPResult of a response message (its content: message id, operation, controls).
        private static DirectoryResponse Result(Ber message, DirectoryControl[] controls)
        {
            List<Ber> result = message.Children()[1].Children();
            return new DirectoryResponse((ResultCode)result[0].AsInt(), result[1].AsString(), result[2].AsString(), controls ?? new DirectoryControl[0]);
        }

        private static DirectoryControl ReadControl(Ber control)
        {
            List<Ber> parts = control.Children();
            string type = parts[0].AsString();
            bool critical = parts.Count > 1 && parts[1].Tag == Ber.Boolean && parts[1].Content[0] != 0;
            Ber value = parts.LastOrDefault(p => p.Tag == Ber.OctetString && p != parts[0]);
            if (type == "1.2.840.113556.1.4.319" && value != null)
            {
                List<Ber> paging = new Ber(Ber.Sequence, value.Content).Children()[0].Children();
                return new PageResultResponseControl((int)paging[0].AsInt(), paging[1].Content, critical, value.Content);
            }
            return new DirectoryControl(type, value == null ? null : value.Content, critical, true);
        }
    }
}
