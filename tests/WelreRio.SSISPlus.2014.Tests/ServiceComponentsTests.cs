using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.Serialization;
using System.Security;
using System.Text;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;
using WelreRio.SqlServer.SSIS;
using Xunit;
using DataType = Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType;

namespace WelreRio.SSISPlus.Tests
{
    /// <summary>
    /// The JSON, XML, MongoDB, REST and QuickBooks sources and destinations, each in a data flow of a package of the SSIS
    /// stand-in: the run stops at the licence check; behind it the component, designed as the designer does, reads or
    /// writes rows of the test's own through the buffers of the stand-in's engine.
    /// </summary>
    public class ServiceComponentsTests
    {
        const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;

        /// <summary>The package with one data-flow component; its run is refused at the licence check.</summary>
        internal static Package Flow(string connections, Type component, params string[] properties)
        {
            var package = new Package();
            package.LoadFromXML("<Package Name='p'>" + connections + "<DataFlow Name='df'><Component Name='c' Reinitialize='false' Type='" +
                SecurityElement.Escape(component.AssemblyQualifiedName) + "'>" +
                string.Concat(properties.Select((p, i) => i % 2 == 1 ? "" : p == "Connection" ? "<Connection Manager='" + properties[i + 1] + "'/>"
                    : "<Property Name='" + p + "' Value='" + SecurityElement.Escape(properties[i + 1]) + "'/>")) +
                "</Component></DataFlow></Package>", null);
            var events = new ServiceTasksTests.Events();
            Assert.Equal(DTSExecResult.Failure, package.Execute(null, null, events, null, null));
            Assert.Contains(events.Errors, e => e.Contains("License.dat"));
            return package;
        }

        internal static MainPipeClass Pipe(Package package)
        {
            return (MainPipeClass)((TaskHost)package.Executables[0]).InnerObject;
        }

        /// <summary>The component object behind the design-time wrapper the stand-in hands out.</summary>
        internal static T Component<T>(IDTSDesigntimeComponent100 design)
        {
            return (T)design.GetType().GetField("Component", Private).GetValue(design);
        }

        /// <summary>
        /// An upstream output with the given columns (name, type, length) attached to the destination's input, each
        /// column mapped to the external column of its name as the designer does; returns an input buffer of the rows.
        /// </summary>
        internal static PipelineBuffer Feed(MainPipeClass pipe, IDTSComponentMetaData100 md, PipelineComponent destination, object[][] columns, params object[][] rows)
        {
            var upstream = pipe.ComponentMetaDataCollection.New().OutputCollection.New();
            foreach (var c in columns)
            {
                var column = upstream.OutputColumnCollection.New();
                column.Name = (string)c[0];
                column.SetDataTypeProperties((DataType)c[1], (int)c[2], 0, 0, 0);
            }
            var input = md.InputCollection[0];
            pipe.PathCollection.New().AttachPathAndPropagateNotifications(upstream, input);
            var design = md.Instantiate();
            var external = input.ExternalMetadataColumnCollection.Cast<IDTSExternalMetadataColumn100>().ToList();
            var virtualInput = input.GetVirtualInput();
            foreach (IDTSVirtualInputColumn100 column in virtualInput.VirtualInputColumnCollection)
            {
                var inputColumn = input.InputColumnCollection.Cast<IDTSInputColumn100>().FirstOrDefault(c => c.LineageID == column.LineageID)
                    ?? design.SetUsageType(input.ID, virtualInput, column.LineageID, DTSUsageType.UT_READONLY);
                if (external.Any(c => c.Name == column.Name))
                    design.MapInputColumn(input.ID, inputColumn.ID, external.First(c => c.Name == column.Name).ID);
            }
            var buffer = OutputBuffers.NewOutputBuffer(pipe, destination, upstream);
            foreach (var row in rows)
            {
                buffer.AddRow();
                for (int i = 0; i < row.Length; i++)
                    if (row[i] == null) buffer.SetNull(i);
                    else buffer[i] = row[i];
            }
            buffer.SetEndOfRowset();
            return (PipelineBuffer)Activator.CreateInstance(typeof(PipelineBuffer), Private, null,
                new[] { typeof(PipelineBuffer).GetField("Set", Private).GetValue(buffer), PipelineBufferMode.Input, upstream.ID, null }, null);
        }

        /// <summary>Reads every row of an output buffer as "a|b|..." (null as "null").</summary>
        internal static string[] Rows(PipelineBuffer buffer)
        {
            var rows = new List<string>();
            for (buffer.CurrentRow = 0; buffer.CurrentRow < buffer.RowCount; buffer.CurrentRow++)
                rows.Add(string.Join("|", Enumerable.Range(0, buffer.ColumnCount).Select(i => buffer.IsNull(i) ? "null" : Convert.ToString(buffer[i], System.Globalization.CultureInfo.InvariantCulture))));
            return rows.ToArray();
        }

        static string TempFile(string name)
        {
            return Path.Combine(Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "svc-" + Guid.NewGuid().ToString("N"))).FullName, name);
        }

        // The destination's columns come from its JSON sample; the rows of the path are written as JSON objects.
        [Fact]
        public void JsonDestination_WritesTheRowsAsObjectsOfItsSample()
        {
            string file = TempFile("people.json");
            var package = Flow("<Connection Name='f' Type='FILE' ConnectionString='" + SecurityElement.Escape(file) + "'/>", typeof(JsonDestination),
                "JsonSample", "[{\"id\":1,\"name\":\"Ann\"}]", "Connection", "f");
            var pipe = Pipe(package);
            var md = pipe.ComponentMetaDataCollection[0];
            var design = md.Instantiate();
            design.ReinitializeMetaData();
            var destination = Component<JsonDestination>(design);
            var input = Feed(pipe, md, destination, new[] { new object[] { "id", DataType.DT_I4, 0 }, new object[] { "name", DataType.DT_WSTR, 20 } },
                new object[] { 1, "Ann" }, new object[] { 2, null });

            destination.AcquireConnections(null);
            destination.PreExecute();
            input.SetEndOfRowset();
            destination.ProcessInput(md.InputCollection[0].ID, input);
            destination.PostExecute();

            Assert.Equal("[{\"id\":1,\"name\":\"Ann\"},{\"id\":2,\"name\":null}]", File.ReadAllText(file).Replace(" ", "").Replace("\r", "").Replace("\n", ""));
        }

        // JSON Lines output is appended to the file: a second run starts on a line of its own.
        [Fact]
        public void JsonDestination_AppendsJsonLinesOfASecondRunOnANewLine()
        {
            string file = TempFile("people.jsonl");
            var package = Flow("<Connection Name='f' Type='FILE' ConnectionString='" + SecurityElement.Escape(file) + "'/>", typeof(JsonDestination),
                "JsonSample", "[{\"id\":1}]", "Connection", "f");
            var pipe = Pipe(package);
            var md = pipe.ComponentMetaDataCollection[0];
            var design = md.Instantiate();
            design.ReinitializeMetaData();
            md.CustomPropertyCollection["JsonOutputFormat"].Value = JsonDestination.JsonOutputFormat.LineDelimitedJson;
            var destination = Component<JsonDestination>(design);
            var input = Feed(pipe, md, destination, new[] { new object[] { "id", DataType.DT_I4, 0 } }, new object[] { 1 });
            input.SetEndOfRowset();
            destination.AcquireConnections(null);
            for (int run = 0; run < 2; run++)
            {
                destination.PreExecute();
                input.CurrentRow = -1;
                destination.ProcessInput(md.InputCollection[0].ID, input);
                destination.PostExecute();
            }

            Assert.Equal(new[] { "{\"id\":1}", "{\"id\":1}" }, File.ReadAllLines(file).Select(l => l.Replace(" ", "")).ToArray());
        }

        // The gateway (033) over a new QuickBooks company: the destination designs its input for a customer from the
        // Customer add request, whose qbXML type stands as an empty placeholder (see the README), so only its raw columns.
        [Fact]
        public void QbDestination_DesignsItsRawColumnsForACustomer()
        {
            int port;
            var server = ServiceConnectionManagersTests.Gateway(out port);
            try
            {
                string manager = "<Connection Name='qb' Type='" + SecurityElement.Escape(typeof(QbConnectionManager).AssemblyQualifiedName) + "'/>";
                var connection = ServiceConnectionManagersTests.QuickBooks(port);
                connection.Connect();

                var package = Flow(manager, typeof(QbDestination), "DestinationObject", "Customer", "Action", "Create", "Connection", "qb");
                var md = Pipe(package).ComponentMetaDataCollection[0];
                var design = md.Instantiate();
                typeof(QbDestination).GetField("m_connection", Private).SetValue(Component<QbDestination>(design), connection);
                design.ReinitializeMetaData();
                Assert.Equal(new[] { "[Xml]", "Value" }, md.InputCollection[0].ExternalMetadataColumnCollection.Cast<IDTSExternalMetadataColumn100>().Select(c => c.Name).ToArray());
                connection.Dispose();
            }
            finally
            {
                server.Stop();
            }
        }

        // A row that the QuickBooks server rejects with an error status fails the destination whose input is set to fail.
        [Fact]
        public void QbDestination_FailsOnARowTheServerRejects()
        {
            var package = Flow("<Connection Name='qb' Type='" + SecurityElement.Escape(typeof(QbConnectionManager).AssemblyQualifiedName) + "'/>",
                typeof(QbDestination), "DestinationObject", "Customer", "Action", "Create", "Connection", "qb");
            var md = Pipe(package).ComponentMetaDataCollection[0];
            var design = md.Instantiate();
            design.ProvideComponentProperties();
            md.InputCollection.New();
            var destination = Component<QbDestination>(design);
            md.InputCollection[0].ErrorRowDisposition = DTSRowDisposition.RD_FailComponent;
            typeof(QbDestination).GetField("cachedOutputErrorColumnMap", Private).SetValue(destination, new NoColumns());

            var failure = Assert.Throws<TargetInvocationException>(() => typeof(QbDestination).GetMethod("PerformAfterWork", Private)
                .Invoke(destination, new object[] { new System.Collections.ArrayList { new object[0] }, new WelreRio.Intuit.QuickBooks.IStatus[] { new RejectedStatus() } }));
            Assert.Contains("The name is already in use.", failure.InnerException.Message);
        }

        sealed class NoColumns : System.Collections.Hashtable
        {
            public override object this[object key] { get { return -1; } set { } }
        }

        sealed class RejectedStatus : WelreRio.Intuit.QuickBooks.IStatus
        {
            public string ID { get { return null; } }
            public string EditSequence { get { return null; } }
            public int Code { get { return 3100; } }
            public string Severity { get { return "Error"; } }
            public string Message { get { return "The name is already in use."; } }
        }

        /// <summary>
        /// A package with the MongoDB manager and the component; the manager's connection builds its server URL from a
        /// format held in a hidden string, which the stand-in does not decode, so it cannot connect. Behind the check the
        /// component gets the database of the test's own client, on the loopback MongoDB replacement (stubs/MongoDbServer).
        /// </summary>
        static IDTSDesigntimeComponent100 MongoDb(MongoDbServer.MongoDbServer server, Type component, string collectionProperty, string field, out Package package)
        {
            var flow = package = Flow("<Connection Name='mongo' Type='" + SecurityElement.Escape(typeof(MongoDbConnectionManager).AssemblyQualifiedName) + "'>" +
                "<Property Name='Host' Value='" + server.Host + "'/><Property Name='Database' Value='shop'/><Property Name='AuthenticationType' Value='Anonymous'/></Connection>",
                component, collectionProperty, "people", "Connection", "mongo");
            Assert.Throws<LicenseException>(() => flow.Connections["mongo"].AcquireConnection(null));
            var connection = ServiceConnectionManagersTests.Behind<WelreRio.MongoDb.IConnection>(flow.Connections["mongo"], "_connection");
            Assert.Contains("S-516190810", Assert.ThrowsAny<MongoDB.Driver.MongoConfigurationException>(() => connection.Connect()).Message);
            var design = Pipe(package).ComponentMetaDataCollection[0].Instantiate();
            component.GetField(field, Private).SetValue(design.GetType().GetField("Component", Private).GetValue(design),
                new MongoDB.Driver.MongoClient("mongodb://" + server.Host).GetDatabase("shop"));
            return design;
        }

        // The destination designs its columns from a sample of the collection and inserts a document per row.
        [Fact]
        public void MongoDbDestination_InsertsADocumentPerRow()
        {
            using (var server = new MongoDbServer.MongoDbServer())
            {
                server.Collection("shop.people").Add(new MongoDB.Bson.BsonDocument { { "name", "Ann" }, { "age", 34 } });
                Package package;
                var design = MongoDb(server, typeof(MongoDbDestination), "Collection", "database", out package);
                design.ReinitializeMetaData();
                var pipe = Pipe(package);
                var md = pipe.ComponentMetaDataCollection[0];
                var destination = Component<MongoDbDestination>(design);
                var input = Feed(pipe, md, destination, new[] { new object[] { "name", DataType.DT_WSTR, 20 }, new object[] { "age", DataType.DT_I4, 0 } },
                    new object[] { "Bob", 41 }, new object[] { "Cy", null });

                destination.PreExecute();
                input.SetEndOfRowset();
                destination.ProcessInput(md.InputCollection[0].ID, input);
                destination.PostExecute();

                Assert.Equal(new[] { "Ann:34", "Bob:41", "Cy:" }, server.Collection("shop.people").Select(d => d["name"] + ":" + (d.Contains("age") ? d["age"].ToString() : "")).ToArray());
            }
        }

        // The MongoDB destination's document template holds every column's path, also where two paths end in the same
        // name under different parents (the column names' separator is a hidden string, so the paths are given split).
        [Fact]
        public void MongoDbDestination_TemplateHoldsPathsEndingInTheSameName()
        {
            var columns = new[] { "billing.address.city", "shipping.address.city" }.Select(path =>
            {
                var column = new WelreRio.MongoDb.DestinationColumnInfo();
                typeof(WelreRio.MongoDb.DestinationColumnInfo).GetField("m_docNames", Private).SetValue(column, path.Split('.'));
                return column;
            }).ToList();

            Assert.Equal("{ \"billing\" : { \"address\" : { \"city\" : null } }, \"shipping\" : { \"address\" : { \"city\" : null } } }",
                new BsonDocumentBuilder(columns).CreateDocument().ToString());
        }

        // The source samples the collection through an aggregation whose $limit stage is formatted from a hidden string,
        // which the stand-in does not decode, so designing it stops there. (Its collection property is named by a hidden
        // string too: it is given under the name the stand-in returns, which the component itself creates and reads.)
        [Fact]
        public void MongoDbSource_StopsWhereItFormatsItsSampleLimitStage()
        {
            using (var server = new MongoDbServer.MongoDbServer())
            {
                Package package;
                var design = MongoDb(server, typeof(MongoDbSource), "S-516271879", "mongoDb", out package);

                // the stage's text is the hidden string's stand-in text, "S-..."
                Assert.Equal("JSON reader was expecting a value but found 'S'.", Assert.Throws<FormatException>(() => design.ReinitializeMetaData()).Message);
            }
        }

        /// <summary>
        /// A shop API for the REST tests: its REST configuration is imported from its OpenAPI document (orders on a
        /// loopback address), as the connection's editor imports it.
        /// </summary>
        internal sealed class Shop
        {
            public readonly string Host = "http://127.0.0.1:8080/api";
            public readonly WelreRio.Rest.Configuration.ConnectionManager Configuration;

            public Shop()
            {
                // the install folder that the setup step registers: its REST/ holds the configurations the connection watches
                Directory.CreateDirectory(Path.Combine(Utils.GetInstallFolder(), "REST"));
                string spec = "{\"openapi\":\"3.0.1\",\"info\":{\"title\":\"Shop\",\"version\":\"1\"},\"servers\":[{\"url\":\"" + Host + "\"}],\"paths\":{\"/orders\":{" +
                    "\"get\":{\"operationId\":\"listOrders\",\"responses\":{\"200\":{\"description\":\"ok\",\"content\":{\"application/json\":{\"schema\":" +
                    "{\"type\":\"array\",\"items\":{\"$ref\":\"#/components/schemas/Order\"}}}}}}}}}," +
                    "\"components\":{\"schemas\":{\"Order\":{\"type\":\"object\",\"properties\":{\"id\":{\"type\":\"integer\"},\"total\":{\"type\":\"number\"}}}}}}";
                var adapter = WelreRio.Rest.Importer.AdapterFactory.CreateAdapter<WelreRio.Rest.Importer.OpenApi.OpenApiAdapter>();
                adapter.ParseSpecification(new MemoryStream(Encoding.UTF8.GetBytes(spec)));
                Configuration = adapter.BuildRcm();
            }

            /// <summary>The REST manager in a package, and the connection behind its licence check, connected.</summary>
            public WelreRio.Rest.Connection Connect(Package package)
            {
                Assert.Throws<LicenseException>(() => package.Connections["rest"].AcquireConnection(null));
                var connection = ServiceConnectionManagersTests.Behind<WelreRio.Rest.Connection>(package.Connections["rest"], "restConnection");
                // the configuration as the importer built it (a configuration file would be checked against the REST
                // schema resources, which no part holds; see the README)
                typeof(WelreRio.Rest.Connection).GetField("m_connection", Private).SetValue(connection, Configuration);
                connection.Connect();
                return connection;
            }

            public string Manager()
            {
                return "<Connection Name='rest' Type='" + SecurityElement.Escape(typeof(RestConnectionManager).AssemblyQualifiedName) + "' ConnectionString='" +
                    SecurityElement.Escape("ConfigurationFile=shop.xml;ServerHost=" + Host + ";") + "'/>";
            }
        }

        // Designing either component asks the connection for the resource's manager, whose parameters run in the
        // connection's script engine; the engine first loads the product's REST JavaScript library (JS/Main.js, Common.js,
        // Wrappers.js, Core.js in the install folder), which no part holds, so both stop there.
        [Theory]
        [InlineData(typeof(RestSource), "Resource", "m_connection")]
        [InlineData(typeof(RestDestination), "DestinationResource", "m_restConnection")]
        public void RestComponents_StopWhereTheScriptEngineLoadsTheRestJavaScriptLibrary(Type component, string resourceProperty, string connectionField)
        {
            var shop = new Shop();
            var package = Flow(shop.Manager(), component, resourceProperty, "orders", "Connection", "rest");
            var connection = shop.Connect(package);
            var design = Pipe(package).ComponentMetaDataCollection[0].Instantiate();
            var instance = design.GetType().GetField("Component", Private).GetValue(design);
            component.GetField(connectionField, Private).SetValue(instance, connection);

            var stop = Assert.ThrowsAny<Exception>(() => design.ReinitializeMetaData());
            Assert.Contains(Path.Combine("JS", "Main.js"), stop.ToString());
        }

        // The source's model (as its editor writes it) holds the XSD and, per output, its columns and path prefix; the
        // rows of the file come out in the main output. The model's property, and the path prefix's name inside it, are
        // named by hidden strings: they are given here under the names the stand-in returns, which the component itself
        // creates and reads.
        [Fact]
        public void XmlSource_ReadsTheElementsOfItsModelFromTheFile()
        {
            string xsd = "<xs:schema xmlns:xs='http://www.w3.org/2001/XMLSchema'><xs:element name='order'><xs:complexType><xs:sequence>" +
                "<xs:element name='customer' type='xs:string'/><xs:element name='total' type='xs:string'/></xs:sequence>" +
                "<xs:attribute name='id' type='xs:string'/></xs:complexType></xs:element></xs:schema>";
            string[] rows = XmlSourceRows("<order id='7'><customer>Ann</customer><total>9.5</total></order>", xsd, new[] { "id", "customer", "total" }, out var outputColumns);

            Assert.Equal(new[] { "order.id", "order.customer", "order.total" }, outputColumns);
            Assert.Equal(new[] { "7|Ann|9.5" }, rows);
        }

        // The rows of an XmlSource whose model holds the XSD and the one output "order" (its columns, of 50 characters, and
        // path prefix named as above), read from the file's text; outputColumns are the names of the main output's columns.
        static string[] XmlSourceRows(string xml, string xsd, string[] columns, out string[] outputColumns)
        {
            string file = TempFile("order.xml");
            File.WriteAllText(file, xml);
            string model = "{\"Xsd\":\"" + xsd + "\",\"Outputs\":[{\"Name\":\"order\",\"Columns\":[" +
                string.Join(",", columns.Select(c => "{\"Name\":\"" + c + "\",\"DataType\":130,\"Length\":50}")) + "]," +
                "\"Properties\":[{\"Name\":\"S-516224666\",\"Value\":\"order.\"},{\"Name\":\"S-516325327\",\"Value\":\"\"}]}]}";
            var package = Flow("<Connection Name='f' Type='FILE' ConnectionString='" + SecurityElement.Escape(file) + "'/>", typeof(XmlSource),
                "S-516229297", model, "Connection", "f");
            var pipe = Pipe(package);
            var md = pipe.ComponentMetaDataCollection[0];
            var design = md.Instantiate();
            design.ReinitializeMetaData();
            var source = Component<XmlSource>(design);
            var output = md.OutputCollection.Cast<IDTSOutput100>().First(o => !o.IsErrorOut);
            pipe.PathCollection.New().AttachPathAndPropagateNotifications(output, pipe.ComponentMetaDataCollection.New().InputCollection.New());
            var buffer = OutputBuffers.NewOutputBuffer(pipe, source, output);

            source.AcquireConnections(null);
            source.PreExecute();
            source.PrimeOutput(1, new[] { output.ID }, new[] { buffer });
            outputColumns = output.OutputColumnCollection.Cast<IDTSOutputColumn100>().Select(c => c.Name).ToArray();
            return Rows(buffer);
        }

        // A repeated element that the model gives no output of is left out; the order's own row still comes out.
        [Fact]
        public void XmlSource_LeavesOutTheRowsOfAListThatHasNoOutput()
        {
            string xsd = "<xs:schema xmlns:xs='http://www.w3.org/2001/XMLSchema'><xs:element name='order'><xs:complexType><xs:sequence>" +
                "<xs:element name='customer' type='xs:string'/><xs:element name='tag' type='xs:string' maxOccurs='unbounded'/></xs:sequence>" +
                "<xs:attribute name='id' type='xs:string'/></xs:complexType></xs:element></xs:schema>";
            Assert.Equal(new[] { "7|Ann" }, XmlSourceRows("<order id='7'><customer>Ann</customer><tag>a</tag><tag>b</tag></order>", xsd, new[] { "id", "customer" }, out _));
        }

        // A schema whose element type holds elements of its own type (a tree of orders) is read like any other.
        [Fact]
        public void XmlSource_ReadsAFileOfARecursiveSchema()
        {
            string xsd = "<xs:schema xmlns:xs='http://www.w3.org/2001/XMLSchema'><xs:element name='order' type='Order'/><xs:complexType name='Order'><xs:sequence>" +
                "<xs:element name='customer' type='xs:string'/><xs:element name='order' type='Order' minOccurs='0'/></xs:sequence>" +
                "<xs:attribute name='id' type='xs:string'/></xs:complexType></xs:schema>";
            var reading = System.Threading.Tasks.Task.Run(() => XmlSourceRows("<order id='7'><customer>Ann</customer></order>", xsd, new[] { "id", "customer" }, out _));
            Assert.True(reading.Wait(TimeSpan.FromSeconds(60)), "the schema is still being walked");
            Assert.Equal(new[] { "7|Ann" }, reading.Result);
        }
    }
}
