using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Xunit;

namespace WelreRio.SSISPlus.Tests
{
    // The connections behind their connection managers' licence check, against loopback stand-ins.
    public class ConnectionsTests
    {
        [Fact]
        public void SugarCrmConnection_LogsInAndKeepsTheSession()
        {
            var modules = new Dictionary<string, string[][]> { { "Accounts", new[] { new[] { "name", "varchar" } } } };
            using (var server = new SugarCrmServer.SugarCrmServer("admin", "secret", modules))
            using (var connection = new WelreRio.SugarCrm.Connection())
            {
                connection.ConnectionString = "ServerHost=" + server.Host + ";ServerUser=admin;ServerPassword=secret;RetainSameConnection=False;";
                var service = (WelreRio.SugarCrm.Service.SugarCrmService)connection.Connect();

                Assert.True(connection.IsConnected());
                Assert.False(string.IsNullOrEmpty(connection.GetSessionId()));
                Assert.Equal("name", service.get_module_fields(connection.GetSessionId(), "Accounts", null).module_fields[0].name);
                connection.Close();
                Assert.False(connection.IsConnected());
            }
        }

        // NAV web services on a loopback listener: the company list at connect, then one page of records.
        [Fact]
        public void NavConnection_ReadMultipleGivesNameValueRows()
        {
            int port = FreePort();
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            string requestBody = null;
            var serve = new Thread(() =>
            {
                for (int i = 0; i < 2; i++)
                {
                    var ctx = listener.GetContext();
                    string body;
                    if (ctx.Request.Headers["SOAPAction"].EndsWith(":Companies"))
                        body = "<Company_List xmlns=\"urn:microsoft-dynamics-schemas/nav/system/\"><Company><Company xmlns=\"\"><Name>CRONUS</Name></Company></Company></Company_List>";
                    else
                    {
                        requestBody = new StreamReader(ctx.Request.InputStream).ReadToEnd();
                        body = "<ReadMultiple_Result xmlns=\"urn:microsoft-dynamics-schemas/page/customer\"><ReadMultiple_Result>"
                            + "<Customer><Key>K1</Key><No>10000</No><Name>Acme</Name></Customer>"
                            + "<Customer><Key>K2</Key><No>20000</No></Customer></ReadMultiple_Result></ReadMultiple_Result>";
                    }
                    byte[] bytes = Encoding.UTF8.GetBytes("<soap:Envelope xmlns:soap=\"http://schemas.xmlsoap.org/soap/envelope/\"><soap:Body>" + body + "</soap:Body></soap:Envelope>");
                    ctx.Response.ContentType = "text/xml";
                    ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
                    ctx.Response.Close();
                }
            });
            serve.Start();
            try
            {
                var connection = new WelreRio.Dynamics.Nav.Connection();
                connection.ServerHost = "127.0.0.1:" + port;
                connection.CompanyName = "CRONUS";
                connection.Connect();

                string[] rows = connection.ReadMultiple("Customer", "No:1*", "", 10);

                string sep = WelreRio.Dynamics.Nav.Connection.Consts.ColumnSeparator;
                Assert.Equal(new[] { "Key:K1" + sep + "No:10000" + sep + "Name:Acme", "Key:K2" + sep + "No:20000" }, rows);
                Assert.Contains("<Field>No</Field><Criteria>1*</Criteria>", requestBody);
                Assert.Contains("<setSize>10</setSize>", requestBody);
            }
            finally
            {
                serve.Join(5000);
                listener.Stop();
            }
        }

        // The REST connection's import job: an OpenAPI document becomes the connection's configuration.
        [Fact]
        public void RestOpenApiImport_BuildsAReadableResourcePerPath()
        {
            const string spec = "{\"openapi\":\"3.0.1\",\"info\":{\"title\":\"Shop\",\"version\":\"1\"},"
                + "\"servers\":[{\"url\":\"http://127.0.0.1:8080/api\"}],"
                + "\"paths\":{\"/orders\":{\"get\":{\"operationId\":\"listOrders\",\"responses\":{\"200\":{\"description\":\"ok\","
                + "\"content\":{\"application/json\":{\"schema\":{\"type\":\"array\",\"items\":{\"$ref\":\"#/components/schemas/Order\"}}}}}}}}},"
                + "\"components\":{\"schemas\":{\"Order\":{\"type\":\"object\",\"properties\":{\"id\":{\"type\":\"integer\"},\"total\":{\"type\":\"number\"}}}}}}";
            var adapter = WelreRio.Rest.Importer.AdapterFactory.CreateAdapter<WelreRio.Rest.Importer.OpenApi.OpenApiAdapter>();
            adapter.ParseSpecification(new MemoryStream(Encoding.UTF8.GetBytes(spec)));

            WelreRio.Rest.Configuration.ConnectionManager rcm = adapter.BuildRcm();

            var resource = Assert.Single(rcm.Resources.Resource);
            Assert.NotNull(resource.Read);
            Assert.Contains("/orders", resource.Read[0].Url);
        }

        // The import's type map step offers a boolean column for the document's boolean properties.
        [Fact]
        public void RestOpenApiImport_MapsBooleanPropertiesToBooleanColumns()
        {
            const string spec = "{\"openapi\":\"3.0.1\",\"info\":{\"title\":\"Shop\",\"version\":\"1\"},"
                + "\"paths\":{\"/orders\":{\"get\":{\"operationId\":\"listOrders\",\"responses\":{\"200\":{\"description\":\"ok\","
                + "\"content\":{\"application/json\":{\"schema\":{\"type\":\"array\",\"items\":{\"$ref\":\"#/components/schemas/Order\"}}}}}}}}},"
                + "\"components\":{\"schemas\":{\"Order\":{\"type\":\"object\",\"properties\":{\"id\":{\"type\":\"integer\"},\"paid\":{\"type\":\"boolean\"}}}}}}";
            var adapter = WelreRio.Rest.Importer.AdapterFactory.CreateAdapter<WelreRio.Rest.Importer.OpenApi.OpenApiAdapter>();
            adapter.ParseSpecification(new MemoryStream(Encoding.UTF8.GetBytes(spec)));

            var mapping = adapter.GetDefaultDataTypeMapping(new List<string>());

            Assert.Equal("DT_BOOL", Assert.Single(mapping, m => m.Type == "boolean").SsisDataType);
        }

        // The REST connection's import job for SOAP: a WSDL document becomes a configuration whose writing actions send
        // the request element as their body.
        [Fact]
        public void RestWsdlImport_CreateActionSendsItsRequestAsTheBody()
        {
            const string wsdl = "<definitions xmlns='http://schemas.xmlsoap.org/wsdl/' xmlns:soap='http://schemas.xmlsoap.org/wsdl/soap/'"
                + " xmlns:xs='http://www.w3.org/2001/XMLSchema' xmlns:tns='urn:shop' targetNamespace='urn:shop'>"
                + "<types><xs:schema targetNamespace='urn:shop' elementFormDefault='qualified'>"
                + "<xs:element name='CreateOrder'><xs:complexType><xs:sequence><xs:element name='total' type='xs:decimal'/></xs:sequence></xs:complexType></xs:element>"
                + "<xs:element name='CreateOrderResponse'><xs:complexType><xs:sequence><xs:element name='id' type='xs:int'/></xs:sequence></xs:complexType></xs:element>"
                + "</xs:schema></types>"
                + "<message name='CreateOrderIn'><part name='parameters' element='tns:CreateOrder'/></message>"
                + "<message name='CreateOrderOut'><part name='parameters' element='tns:CreateOrderResponse'/></message>"
                + "<portType name='ShopPort'><operation name='CreateOrder'><input message='tns:CreateOrderIn'/><output message='tns:CreateOrderOut'/></operation></portType>"
                + "<binding name='ShopBinding' type='tns:ShopPort'><soap:binding transport='http://schemas.xmlsoap.org/soap/http'/>"
                + "<operation name='CreateOrder'><soap:operation soapAction='urn:shop/CreateOrder'/><input><soap:body use='literal'/></input><output><soap:body use='literal'/></output></operation></binding>"
                + "<service name='Shop'><port name='ShopPort' binding='tns:ShopBinding'><soap:address location='http://127.0.0.1:8080/shop'/></port></service>"
                + "</definitions>";
            var adapter = WelreRio.Rest.Importer.AdapterFactory.CreateAdapter<WelreRio.Rest.Importer.Wsdl.WsdlAdapter>();
            adapter.ParseSpecification(new MemoryStream(Encoding.UTF8.GetBytes(wsdl)));

            WelreRio.Rest.Configuration.ConnectionManager rcm = adapter.BuildRcm();

            var resource = Assert.Single(rcm.Resources.Resource);
            var body = Assert.Single(resource.Create.Parameters, p => p.Name == "BodyParameter");
            Assert.Equal("{Parameters[1].Value}", body.Value);
        }

        // RabbitMQ broker on 127.0.0.1:5672 (Debian's rabbitmq-server, started by CI, guest/guest): the messages are sent
        // through the producer to a new queue, and the consumer of that queue is returned.
        static WelreRio.MessageQueue.IConsumer RabbitMqQueueHolding(params string[] messages)
        {
            string queue = "conn-test-" + Guid.NewGuid().ToString("N");
            var settings = new Dictionary<string, string>
            {
                { "Hostname", "127.0.0.1" }, { "Port", "5672" }, { "Username", "guest" }, { "Password", "guest" },
                { "QueueAutoCreate", "True" }, { "QueueAutoDelete", "True" },
            };
            var producer = WelreRio.RabbitMq.Connection.ProducerWrapper.GetProducerWrapper(false, "cm", new WelreRio.RabbitMq.ClientConfigs(settings), queue);
            foreach (var text in messages)
                producer.Produce(Encoding.UTF8.GetBytes(text));

            return WelreRio.RabbitMq.Connection.ConsumerWrapper.GetConsumerWrapper(false, new WelreRio.RabbitMq.ClientConfigs(settings), queue, false, "cm");
        }

        // A message sent to a queue through the producer comes back through the consumer.
        [Fact]
        public void RabbitMqConnection_ProducedMessageIsConsumed()
        {
            var consumer = RabbitMqQueueHolding("hello");
            var message = consumer.Consume(5000);

            Assert.NotNull(message);
            Assert.Equal("hello", Encoding.UTF8.GetString((byte[])message.Value));
            Assert.Null(consumer.Consume(200));
        }

        // Three messages wait on the queue; a batch of two takes two of them, however long its window.
        [Fact]
        public void RabbitMqConnection_ConsumeBatchStopsAtTheBatchSize()
        {
            var consumer = RabbitMqQueueHolding("one", "two", "three");
            var batch = consumer.ConsumeBatch(2, 1000);

            Assert.Equal(new[] { "one", "two" }, batch.ConvertAll(m => Encoding.UTF8.GetString((byte[])m.Value)));
        }

        // The same broker over AMQP 1.0 (its rabbitmq_amqp1_0 plugin): produce to a queue, consume it back.
        [Fact]
        public void AmqpConnection_ProducedMessageIsConsumed()
        {
            string queue = "/queue/conn-amqp-" + Guid.NewGuid().ToString("N");
            var settings = new Dictionary<string, string>
            {
                { "HostName", "127.0.0.1" }, { "Port", "5672" }, { "UserName", "guest" }, { "Password", "guest" },
                { "Path", "/" }, { "Scheme", "AMQP" },
            };
            var producer = WelreRio.AmqpClient.Connection.ProducerWrapper.GetProducerWrapper(false, new WelreRio.AmqpClient.ClientConfigs(settings), queue, "cm");
            producer.Produce(Encoding.UTF8.GetBytes("hello"));

            var consumer = WelreRio.AmqpClient.Connection.ConsumerWrapper.GetConsumerWrapper(false, new WelreRio.AmqpClient.ClientConfigs(settings), queue, false, "cm");
            var message = consumer.Consume(5000);

            Assert.NotNull(message);
            Assert.Equal("hello", Encoding.UTF8.GetString((byte[])message.Value));
        }

        // Two AMQPS settings that differ only in the revocation check must not share one cached session.
        [Fact]
        public void AmqpClientConfigs_RevocationCheckTellsConnectionsApart()
        {
            var settings = new Dictionary<string, string>
            {
                { "HostName", "127.0.0.1" }, { "Port", "5671" }, { "UserName", "guest" }, { "Password", "guest" },
                { "Path", "/" }, { "Scheme", "Amqps" },
            };
            var plain = new WelreRio.AmqpClient.ClientConfigs(settings);
            var checking = new WelreRio.AmqpClient.ClientConfigs(settings) { CheckClientCertificateRevocation = true };

            Assert.NotEqual(plain.GetHashCodeForConnection("cm"), checking.GetHashCodeForConnection("cm"));
        }

        // An AMQPS connection with a client certificate whose file password is not the broker login's: the certificate is
        // opened with its own password and handed to TLS.
        [Fact]
        public void AmqpConnection_OpensTheClientCertificateWithItsOwnPassword()
        {
            string pfx = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".pfx");
            using (var resource = typeof(CrmServer.CrmServer).Assembly.GetManifestResourceStream("loopback.pfx"))
            using (var file = File.Create(pfx))
                resource.CopyTo(file);
            try
            {
                var settings = new Dictionary<string, string>
                {
                    { "HostName", "127.0.0.1" }, { "Port", "5671" }, { "UserName", "guest" }, { "Password", "guest" },
                    { "Path", "/" }, { "Scheme", "Amqps" }, { "ClientCertificatePath", pfx }, { "ClientCertificatePassword", "loopback" },
                };
                var configs = new WelreRio.AmqpClient.ClientConfigs(settings);
                var wrapper = WelreRio.AmqpClient.AmqpConnectionHelper.GetConnectionWrapper(configs, "cm", "/queue/q", "System");
                var factory = (Amqp.ConnectionFactory)wrapper.GetType().GetMethod("CreateConnectionFactory", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance)
                    .Invoke(wrapper, new object[] { configs });

                var expected = new System.Security.Cryptography.X509Certificates.X509Certificate(pfx, "loopback");
                Assert.Equal(1, factory.SSL.ClientCertificates.Count);
                Assert.Equal(expected.GetCertHashString(), factory.SSL.ClientCertificates[0].GetCertHashString());
            }
            finally
            {
                File.Delete(pfx);
            }
        }

        internal static int FreePort()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }
    }
}
