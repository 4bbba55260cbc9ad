using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Security;
using System.Text;
using System.Threading;
using Microsoft.SqlServer.Dts.Runtime;
using WelreRio.MessageQueue;
using WelreRio.SqlServer.SSIS;
using Xunit;

namespace WelreRio.SSISPlus.Tests
{
    /// <summary>
    /// The connection managers of the mail, message, SSH, OFTP, Kafka, REST and QuickBooks services, each made as a
    /// connection of a package of the SSIS stand-in; its AcquireConnection stops at the licence check, and behind it the
    /// manager's own connection object connects to a server on this machine (those .ci/run starts, or the test's own).
    /// </summary>
    public class ServiceConnectionManagersTests
    {
        /// <summary>The manager as the runner makes it from a package file, with the licence refusal its run meets.</summary>
        internal static ConnectionManager Manager(Type type, string connectionString, params string[] properties)
        {
            var package = new Package();
            package.LoadFromXML("<Package Name='p'><Connection Name='c' Type='" + SecurityElement.Escape(type.AssemblyQualifiedName) +
                "' ConnectionString='" + SecurityElement.Escape(connectionString) + "'>" +
                string.Concat(properties.Select((p, i) => i % 2 == 1 ? "" : "<Property Name='" + p + "' Value='" + SecurityElement.Escape(properties[i + 1]) + "'/>")) +
                "</Connection></Package>", null);
            var manager = package.Connections["c"];
            Assert.Contains("License.dat", Assert.Throws<LicenseException>(() => manager.AcquireConnection(null)).Message);
            return manager;
        }

        /// <summary>The connection object the manager keeps and hands out (or clones) once past the check.</summary>
        internal static T Behind<T>(ConnectionManager manager, string field)
        {
            return (T)manager.InnerObject.GetType().GetField(field, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(manager.InnerObject);
        }

        /// <summary>Drops a message into a mailbox of the loopback Dovecot server (.ci/run: IMAP 10143, POP3 10110).</summary>
        internal static string DeliverMail(string user, string subject)
        {
            string name = Guid.NewGuid().ToString("N") + ".test";
            File.WriteAllText(Path.Combine("/tmp/mail", user, "Maildir", "new", name),
                "From: Bob <bob@example.org>\r\nTo: " + user + "@example.org\r\nSubject: " + subject + "\r\nDate: Tue, 05 May 2020 10:00:00 +0000\r\n" +
                "Message-ID: <" + name + "@example.org>\r\nContent-Type: text/plain\r\n\r\n42 rows\r\n");
            return subject;
        }

        [Fact]
        public void Pop3ConnectionManager_ReadsTheMailboxOfTheServer()
        {
            string subject = DeliverMail("pop", "pop3 " + Guid.NewGuid().ToString("N"));
            var connection = Behind<Pop3Connection>(Manager(typeof(Pop3ConnectionManager), "",
                "ServerHost", "127.0.0.1", "ServerPort", "10110", "ServerUser", "pop", "ServerPassword", "secret", "ServerTimeout", "10"), "connection");
            // plain POP3 (the default is explicit SSL; the manager has no property for it, and the keys of its connection
            // string are hidden strings)
            ((IPop3Connection)connection).ConnectionType = (int)Pop3ConnectionManager.ConnectionTypes.Unsecure;
            try
            {
                connection.Connect();
                IMailInfo mail = connection.GetMails(null).Single(m => m.Subject == subject);
                Assert.Equal("42 rows", mail.BodyText.Trim());
                connection.DeleteMail(mail);
            }
            finally
            {
                connection.Dispose();
            }
        }

        [Fact]
        public void ImapConnectionManager_ReadsTheMailboxAndMovesAMailToANewFolder()
        {
            string subject = DeliverMail("imap", "imap " + Guid.NewGuid().ToString("N")), folder = "Done" + Guid.NewGuid().ToString("N").Substring(0, 8);
            var connection = Behind<ImapConnection>(Manager(typeof(ImapConnectionManager),
                "connectionType=Unsecure;serverHost=127.0.0.1;serverPort=10143;mailbox=Inbox;serverTimeout=10;authenticationType=Auto;serverUser=imap;serverPassword=secret;"), "imapConnection");
            try
            {
                connection.Connect();
                IMailInfo mail = connection.GetMails(null).Single(m => m.Subject == subject);
                Assert.Equal("42 rows", mail.BodyText.Trim());
                connection.CreateFolder(folder);
                connection.MoveMail(mail, folder);
                connection.SelectFolder(folder);
                Assert.Equal(subject, connection.GetMails(null).Single().Subject);
            }
            finally
            {
                connection.Dispose();
            }
        }

        // Exchange through the EWS stand-in's mailbox store (a folder tree of .eml files on this machine).
        [Fact]
        public void ExchangeConnectionManager_ReadsTheMailbox()
        {
            string store = Path.Combine(Path.GetTempPath(), "ews-" + Guid.NewGuid().ToString("N")), inbox = Path.Combine(store, "alice@example.org", "Inbox");
            Directory.CreateDirectory(inbox);
            File.WriteAllText(Path.Combine(inbox, "m1.eml"), "From: bob@example.org\r\nTo: alice@example.org\r\nSubject: Orders loaded\r\n\r\n42 rows\r\n");
            var connection = Behind<ExchangeConnection>(Manager(typeof(ExchangeConnectionManager),
                "deploymentType=Premise;autoDiscover=False;serverHost=localhost" + store + ";mailbox=\\Inbox;serverUser=alice@example.org;serverPassword=secret;"), "m_connection");

            connection.Connect();

            Assert.Equal("Orders loaded", connection.GetMails(string.Empty).Single().Subject);
        }

        // Debian's sshd on 127.0.0.1:2222 (.ci/run; user ssistest, password "secret").
        [Fact]
        public void SshConnectionManager_RunsACommandOverTheSession()
        {
            var connection = Behind<SshClientConnection2>(Manager(typeof(SshConnectionManager), "",
                "ServerHost", "127.0.0.1", "ServerPort", "2222", "ServerUser", "ssistest", "ServerPassword", "secret", "ServerTimeout", "20"), "m_connection");
            try
            {
                var ssh = (ISshExecute)connection.Connect(Res.Connections.ConnSSHTerminal);
                Assert.True(connection.IsConnected());
                string output;
                Assert.Equal(0, ssh.RunCommand("echo hello $USER", out output));
                Assert.Equal("hello ssistest", output.Trim());
                // A tunnel listens on its local address and forwards to its target, here the server itself.
                int port = ConnectionsTests.FreePort();
                connection.StartTunnel("127.0.0.1:" + port, "127.0.0.1:2222");
                using (var client = new TcpClient("127.0.0.1", port))
                    Assert.StartsWith("SSH-", new StreamReader(client.GetStream()).ReadLine());
                connection.StopTunnel("127.0.0.1:" + port);
            }
            finally
            {
                connection.Close();
            }
        }

        // RabbitMQ on 127.0.0.1:5672 (.ci/run, guest/guest): a message produced through one manager's connection is
        // consumed through another's; AMQP 1.0 through the broker's plugin.
        [Theory]
        [InlineData(typeof(RabbitMqConnectionManager), "Host=127.0.0.1;Port=5672;Username=guest", "mgr-test-")]
        [InlineData(typeof(AmqpConnectionManager), "Host=127.0.0.1;Port=5672;Username=guest;Path=/;Scheme=Amqp", "/queue/mgr-test-")]
        public void QueueConnectionManagers_ProducedMessageIsConsumed(Type type, string connectionString, string queuePrefix)
        {
            string queue = queuePrefix + Guid.NewGuid().ToString("N");
            var settings = new Dictionary<string, string> { { "QueueAutoCreate", "True" }, { "QueueAutoDelete", "True" } };
            IConnection sending = Behind<IConnection>(Manager(type, connectionString, "Password", "guest"), "connection");
            IConnection receiving = Behind<IConnection>(Manager(type, connectionString, "Password", "guest"), "connection");
            try
            {
                sending.GetProducer(new Dictionary<string, string>(settings), queue, "cm1").Produce(Encoding.UTF8.GetBytes("hello"));
                IMessage message = receiving.GetConsumer(new Dictionary<string, string>(settings), queue, false, "cm2").Consume(5000);

                Assert.NotNull(message);
                Assert.Equal("hello", Encoding.UTF8.GetString((byte[])message.Value));
            }
            finally
            {
                sending.Close();
                receiving.Close();
            }
        }

        // The OFTP link opens to a loopback listener; the session's first field checks use regular expressions from
        // hidden strings, which the stand-in does not decode, so the run stops there.
        [Fact]
        public void OftpConnectionManager_Connects_AndTheSessionStopsAtItsHiddenFieldPatterns()
        {
            var listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            try
            {
                int port = ((IPEndPoint)listener.LocalEndpoint).Port;
                var connection = Behind<OftpConnection>(Manager(typeof(OftpConnectionManager),
                    "Host=127.0.0.1;Port=" + port + ";Timeout=5;RemoteId=O0013WELRERIOTESTABSUB001;Password=SECRET;Retain=False"), "m_conn");

                connection.Connect();
                using (TcpClient server = listener.AcceptTcpClient())
                {
                    byte[] ready = Encoding.ASCII.GetBytes("IODETTE FTP READY \r");
                    server.GetStream().Write(new byte[] { 0x10, 0, 0, (byte)(4 + ready.Length) }.Concat(ready).ToArray(), 0, 4 + ready.Length);
                    connection.InitiateSession();

                    // the session's answer to the server's ready message ends at the first checked field
                    object session = typeof(OftpConnection).GetField("m_session", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(connection);
                    var result = (IAsyncResult)session.GetType().GetField("current", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(session);
                    Assert.True(result.AsyncWaitHandle.WaitOne(5000));
                    var stop = Assert.IsType<FormatException>(result.AsyncState);
                    Assert.Equal("The alphanumeric value of the Initiator field is invalid in 'O0013WELRERIOTESTABSUB001'.", stop.Message);
                }
            }
            finally
            {
                listener.Stop();
            }
        }

        // The OFTP link reads each record whole (its 4-byte header, then its data), also where the network hands out
        // a few bytes a read.
        [Fact]
        public void OftpTransmissionStream_ReadsWholeRecords_FromALinkThatGivesFewBytesARead()
        {
            var wire = new MemoryStream();
            var sending = new OftpConnector.data.TransmissionStream(wire, 64, false);
            foreach (var record in new[] { "SSRM ready", "SSID O0013WELRERIO" })
            {
                sending.Write(Encoding.ASCII.GetBytes(record), 0, record.Length);
                sending.Commit();
            }

            var receiving = new OftpConnector.data.TransmissionStream(new SlowStream(wire.ToArray()), 64, true);
            var first = new byte[10];
            var second = new byte[18];
            receiving.Read(first, 0, first.Length);
            receiving.Read(second, 0, second.Length);
            Assert.Equal("SSRM ready|SSID O0013WELRERIO", Encoding.ASCII.GetString(first) + "|" + Encoding.ASCII.GetString(second));
        }

        /// <summary>A network stream that gives at most three bytes a read, as a slow link does.</summary>
        internal sealed class SlowStream : MemoryStream
        {
            public SlowStream(byte[] bytes) : base(bytes) { }
            public override int Read(byte[] buffer, int offset, int count) { return base.Read(buffer, offset, Math.Min(count, 3)); }
        }

        // The file the OFTP session sends through reports the compressed size of the file it wraps, not its full size.
        [Fact]
        public void OftpVirtualFile_ReportsTheCompressedSizeOfTheFileItWraps()
        {
            var file = new OftpConnector.VirtualFile(new PackedFile(), new OftpConnector.OftpFileDescriptor(), true);
            Assert.Equal("4096/1024", file.Size + "/" + file.CompressedSize);
        }

        /// <summary>An OFTP file of 4096 bytes that packs into 1024.</summary>
        internal sealed class PackedFile : OftpConnector.IOftpFile
        {
            public long Size => 4096;
            public long CompressedSize => 1024;
            public int MaxRecordSize => 512;
            public bool EndOfFile => true;
            public long CurrentPosition { get; set; }
            public int GetNextRecord(out byte[] buffer, out int offset, int maxLength) { buffer = new byte[0]; offset = 0; return 0; }
            public int PutNextRecord(byte[] buffer, int offset, int length) { return length; }
            public OftpConnector.FileFinish Finish() { return default(OftpConnector.FileFinish); }
        }

        // A file received into a path where a longer file is holds the received bytes alone.
        [Fact]
        public void OftpPlainFile_ReceivedOverALongerFile_HoldsTheReceivedBytesAlone()
        {
            string path = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".txt");
            File.WriteAllText(path, "an older and longer file");
            var file = new OftpConnector.PlainFile(path, false);
            file.PutNextRecord(Encoding.ASCII.GetBytes("new data"), 0, 8);
            file.Finish();
            Assert.Equal("new data", File.ReadAllText(path));
            File.Delete(path);
        }

        /// <summary>The QuickBooks gateway (part 033) on a loopback port over a new company file, user ssis/secret.</summary>
        internal static WelreRio.Intuit.QuickBooks.QbServer Gateway(out int port)
        {
            var config = new WelreRio.Intuit.QuickBooks.QbConnectorSection { AcceptAddress = "127.0.0.1", SslCertificateFile = "embedded",
                ConnectionMode = WelreRio.Intuit.QuickBooks.QbConnectionMode.Multi };
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            port = config.Port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            config.Users.Add(new WelreRio.Intuit.QuickBooks.User { Name = "ssis", Password = WelreRio.Intuit.QuickBooks.QbServer.GetPasswordHash("secret"),
                File = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".qbw") });
            // the gateway's own certificate is self-signed for localhost: this machine trusts it for the test
            ServicePointManager.ServerCertificateValidationCallback = (s, certificate, chain, errors) =>
                errors == System.Net.Security.SslPolicyErrors.None || certificate.Subject.Contains("CN=localhost");
            var server = new WelreRio.Intuit.QuickBooks.QbServer(config);
            server.Start();
            return server;
        }

        internal static WelreRio.Intuit.QuickBooks.Connection QuickBooks(int port)
        {
            return Behind<WelreRio.Intuit.QuickBooks.Connection>(Manager(typeof(QbConnectionManager),
                "DeploymentType=Premise;ServerHost=127.0.0.1:" + port + ";ServerLogin=ssis;ServerTimeout=20;", "ServerKey", "secret"), "m_bindingObj");
        }

        // The manager's connection signs on to the gateway, which asks QuickBooks for its host information.
        [Fact]
        public void QbConnectionManager_ConnectsThroughTheGateway()
        {
            int port;
            var server = Gateway(out port);
            try
            {
                var connection = QuickBooks(port);
                connection.Connect();
                Assert.True(connection.IsConnected());
                Assert.Contains("Customer", connection.GetObjectList(0));
                connection.Dispose();
            }
            finally
            {
                server.Stop();
            }
        }

        // The Kafka manager is made (its connection loads librdkafka from the install folder); behind its check the
        // connectivity probe stops where the security protocol's name, a hidden string, reaches librdkafka.
        [Fact]
        public void KafkaConnectionManager_IsMade_AndItsProbeStopsAtTheHiddenSecurityProtocolName()
        {
            var manager = new Package().Connections.Add(typeof(KafkaConnectionManager).AssemblyQualifiedName);
            var connection = (WelreRio.Kafka.Connection)typeof(KafkaConnectionManager).GetField("m_connection", BindingFlags.NonPublic | BindingFlags.Instance)
                .GetValue(manager.InnerObject);
            connection.Broker = "127.0.0.1:9";
            connection.SelectedSecurityProtocol = KafkaConnectionManager.SecurityProtocolType.PlainText;
            Assert.Equal("Invalid value \"S-516188562\" for configuration property \"security.protocol\"",
                Assert.Throws<ArgumentException>(() => connection.VerifyConnectivity()).Message);
        }
    }
}
