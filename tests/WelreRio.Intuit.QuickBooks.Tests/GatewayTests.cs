using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Serialization;
using WelreRio.Intuit.QuickBooks;
using WelreRio.Intuit.QuickBooks.qbXML;
using Xunit;

namespace WelreRio.Intuit.QuickBooks.Tests
{
    public class GatewayTests
    {
        private static int FreePort()
        {
            TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        private static QbConnectorSection LoopbackConfig(string user, string password)
        {
            QbConnectorSection config = new QbConnectorSection();
            config.Port = FreePort();
            config.AcceptAddress = "127.0.0.1";
            config.ConnectionMode = QbConnectionMode.Multi;

            User u = new User();
            u.Name = user;
            u.Password = QbServer.GetPasswordHash(password);
            u.File = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".qbw");
            config.Users.Add(u);
            return config;
        }

        [Fact]
        public void ServerStartsAndStopsOnLoopbackPort()
        {
            QbConnectorSection config = LoopbackConfig("ssis", "pw");
            QbServer server = new QbServer(config);

            server.Start();
            using (TcpClient client = new TcpClient())
                client.Connect(IPAddress.Loopback, config.Port);

            server.Stop();
            Assert.Throws<SocketException>(() => new TcpClient().Connect(IPAddress.Loopback, config.Port));
        }

        [Fact]
        public void AddedAndDeletedUserReachesSavedConfiguration()
        {
            Type dlgType = typeof(MainDlg);
            Func<string, FieldInfo> field = name => dlgType.GetField(name, BindingFlags.NonPublic | BindingFlags.Instance);
            Action<MainDlg, string> call = (dlg, name) => dlgType.GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(dlg, name.StartsWith("_") ? new object[0] : new object[] { null, EventArgs.Empty });
            string user = "qbtest" + Guid.NewGuid().ToString("N").Substring(0, 8);

            string file;
            using (MainDlg dlg = new MainDlg())
            {
                Func<string, Control> control = name => (Control)field(name).GetValue(dlg);
                call(dlg, "MainDlg_Load");
                file = ((System.Configuration.Configuration)field("m_config").GetValue(dlg)).FilePath;

                control("textUser").Text = user;
                control("textUserPwd").Text = "secret";
                control("textCompany").Text = "/tmp/company.qbw";
                call(dlg, "btnAddUser_Click");
                call(dlg, "_SaveConfig");
            }

            string saved = File.ReadAllText(file);
            Assert.Contains("\"" + user + "\"", saved);
            Assert.Contains(QbServer.GetPasswordHash("secret"), saved);
            Assert.DoesNotContain("secret", saved);

            // A window opened later lists the saved user, keeps it through an unchanged save, and
            // deletes it.
            using (MainDlg dlg = new MainDlg())
            {
                Func<string, Control> control = name => (Control)field(name).GetValue(dlg);
                call(dlg, "MainDlg_Load");
                call(dlg, "_SaveConfig");
                Assert.Contains(user, File.ReadAllText(file));

                ((ListBox)control("listUsers")).SelectedItem = user;
                call(dlg, "btnDeleteUser_Click");
                call(dlg, "_SaveConfig");
            }

            Assert.DoesNotContain(user, File.ReadAllText(file));
        }

        private static string Post(int port, string user, string password, QBXML request)
        {
            XmlSerializerNamespaces ns = new XmlSerializerNamespaces();
            ns.Add(string.Empty, string.Empty);
            StringBuilder xml = new StringBuilder();
            using (XmlWriter writer = XmlWriter.Create(xml, new XmlWriterSettings { OmitXmlDeclaration = true }))
                new XmlSerializer(typeof(QBXML)).Serialize(writer, request, ns);
            return Post(port, user, password, xml.ToString());
        }

        private static string Post(int port, string user, string password, string xml)
        {

            // The connection manager always posts over https; the gateway's embedded certificate is
            // self-signed for localhost.
            HttpWebRequest web = (HttpWebRequest)WebRequest.Create("https://127.0.0.1:" + port + "/");
            web.ServerCertificateValidationCallback = (sender, certificate, chain, errors) => certificate.Subject.Contains("CN=localhost");
            web.Method = "POST";
            web.ContentType = "text/xml";
            web.PreAuthenticate = true;
            web.Credentials = new NetworkCredential(user, password);
            byte[] body = Encoding.UTF8.GetBytes("<?xml version=\"1.0\" ?><?qbxml version=\"6.0\"?>" + xml);
            using (Stream s = web.GetRequestStream())
                s.Write(body, 0, body.Length);

            using (WebResponse response = web.GetResponse())
            using (StreamReader reader = new StreamReader(response.GetResponseStream()))
                return reader.ReadToEnd();
        }

        private static QBXML HostQuery()
        {
            QBXMLMsgsRq msgs = new QBXMLMsgsRq();
            msgs.onError = QBXMLMsgsRqOnError.stopOnError;
            msgs.Items = new object[] { new HostQueryRqType() };

            QBXML qbxml = new QBXML();
            qbxml.ItemsElementName = new[] { ItemsChoiceType.QBXMLMsgsRq };
            qbxml.Items = new object[] { msgs };
            return qbxml;
        }

        [Fact]
        public void ClientRequestIsAnsweredThroughGateway()
        {
            QbConnectorSection config = LoopbackConfig("ssis", "pw");
            config.SslCertificateFile = "embedded";
            QbServer server = new QbServer(config);
            server.Start();
            try
            {
                string text = Post(config.Port, "ssis", "pw", HostQuery());

                QBXML response = (QBXML)new XmlSerializer(typeof(QBXML)).Deserialize(new StringReader(text));
                HostQueryRsType host = (HostQueryRsType)((QBXMLMsgsRs)response.Items[0]).Items[0];
                Assert.Equal("0", host.statusCode);
                Assert.Equal("US", host.HostRet.Country);
                Assert.Contains("6.0", host.HostRet.SupportedQBXMLVersion);

                // A customer added through the gateway (its add request's qbXML type is an empty placeholder: as text) is found
                // by its FullName, which QuickBooks makes of a top-level customer's Name.
                text = Post(config.Port, "ssis", "pw", "<QBXML><QBXMLMsgsRq onError=\"stopOnError\"><CustomerAddRq><CustomerAdd><Name>Acme</Name>" +
                    "</CustomerAdd></CustomerAddRq><CustomerQueryRq><FullName>Acme</FullName></CustomerQueryRq></QBXMLMsgsRq></QBXML>");
                response = (QBXML)new XmlSerializer(typeof(QBXML)).Deserialize(new StringReader(text));
                CustomerRet[] found = ((CustomerQueryRsType)((QBXMLMsgsRs)response.Items[0]).Items[1]).CustomerRet;
                Assert.Equal("Acme", Assert.Single(found).FullName);

                WebException refused = Assert.Throws<WebException>(() => Post(config.Port, "ssis", "wrong", HostQuery()));
                Assert.Equal(HttpStatusCode.Unauthorized, ((HttpWebResponse)refused.Response).StatusCode);
            }
            finally
            {
                server.Stop();
            }
        }
    }
}
