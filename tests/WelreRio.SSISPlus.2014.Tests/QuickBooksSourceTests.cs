using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Security;
using System.Xml.Serialization;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;
using WelreRio.Intuit.QuickBooks.qbXML;
using WelreRio.SqlServer.SSIS;
using Xunit;
using ActiveStatus = WelreRio.Intuit.QuickBooks.ActiveStatus;
using Connection = WelreRio.Intuit.QuickBooks.Connection;
using DataType = Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType;
using MatchCriterion = WelreRio.Intuit.QuickBooks.MatchCriterion;
using NameFilter = WelreRio.Intuit.QuickBooks.NameFilter;
using NameRangeFilter = WelreRio.Intuit.QuickBooks.NameRangeFilter;
using QbConnectionMode = WelreRio.Intuit.QuickBooks.QbConnectionMode;
using QbConnectorSection = WelreRio.Intuit.QuickBooks.QbConnectorSection;
using QbServer = WelreRio.Intuit.QuickBooks.QbServer;
using User = WelreRio.Intuit.QuickBooks.User;

namespace WelreRio.SSISPlus.Tests
{
    /// <summary>The QuickBooks desktop source through the QuickBooks gateway (033) over a company file of its QuickBooks stand-in.</summary>
    public class QuickBooksSourceTests
    {
        const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;

        sealed class Events : DefaultEvents
        {
            public readonly List<string> Errors = new List<string>();

            public override bool OnError(DtsObject source, int errorCode, string subComponent, string description, string helpFile, int helpContext, string idofInterfaceWithError)
            {
                Errors.Add(description);
                return false;
            }
        }

        const string Company =
            "<Company>" +
            "<CustomerRet><ListID>10000-1</ListID><EditSequence>1</EditSequence><Name>Acme</Name><FullName>Acme</FullName><IsActive>true</IsActive><Balance>12.50</Balance></CustomerRet>" +
            "<CustomerRet><ListID>20000-1</ListID><EditSequence>1</EditSequence><Name>Abbott</Name><FullName>Abbott</FullName><IsActive>false</IsActive><Balance>3</Balance></CustomerRet>" +
            "<CustomerRet><ListID>30000-1</ListID><EditSequence>1</EditSequence><Name>Globex</Name><FullName>Globex</FullName><IsActive>true</IsActive><Balance>40</Balance></CustomerRet>" +
            "<CustomerRet><ListID>40000-1</ListID><EditSequence>1</EditSequence><Name>Alpha</Name><FullName>Alpha</FullName><IsActive>true</IsActive><Balance>7.25</Balance></CustomerRet>" +
            "<AccountRet><ListID>A1</ListID><EditSequence>1</EditSequence><Name>Checking</Name><FullName>Checking</FullName><IsActive>true</IsActive><AccountNumber>1000</AccountNumber><Balance>500</Balance></AccountRet>" +
            "<AccountRet><ListID>A2</ListID><EditSequence>1</EditSequence><Name>Savings</Name><FullName>Savings</FullName><IsActive>true</IsActive><AccountNumber>1100</AccountNumber><Balance>900</Balance></AccountRet>" +
            "<AccountRet><ListID>A3</ListID><EditSequence>1</EditSequence><Name>Petty Cash</Name><FullName>Petty Cash</FullName><IsActive>false</IsActive><AccountNumber>1050</AccountNumber><Balance>20</Balance></AccountRet>" +
            "</Company>";

        // The source's query as its editor keeps it: the query request serialized on its own.
        static string Query(object query)
        {
            var text = new StringWriter();
            new XmlSerializer(query.GetType()).Serialize(text, query);
            return text.ToString();
        }

        /// <summary>
        /// Runs a package with the source from the runner, which ends at the licence refusal; then, behind the check, the
        /// source designs its output and reads through the connection its manager holds. Returns the given columns of each row.
        /// </summary>
        static string[] Read(int port, string obj, string query, int batchSize, out Dictionary<string, DataType> columns, params string[] wanted)
        {
            var package = new Package();
            package.LoadFromXML(
                "<Package Name='p'>" +
                "<Connection Name='qb' Type='" + SecurityElement.Escape(typeof(QbConnectionManager).AssemblyQualifiedName) + "' " +
                "ConnectionString='DeploymentType=Premise;ServerHost=127.0.0.1:" + port + ";ServerLogin=ssis;ServerTimeout=20;RetainSameConnection=True;'>" +
                "<Property Name='ServerKey' Value='secret'/></Connection>" +
                "<DataFlow Name='df'><Component Name='src' Type='" + SecurityElement.Escape(typeof(QbSource).AssemblyQualifiedName) + "' Reinitialize='false'>" +
                "<Property Name='Object' Value='" + obj + "'/><Property Name='BatchSize' Value='" + batchSize + "'/><Property Name='ObjectFilter' Value='" + SecurityElement.Escape(query) + "'/>" +
                "<Connection Manager='qb'/></Component></DataFlow></Package>", null);
            var events = new Events();
            Assert.Equal(DTSExecResult.Failure, package.Execute(null, null, events, null, null));
            Assert.Contains(events.Errors, e => e.Contains("License.dat"));

            var connection = (Connection)typeof(QbConnectionManager).GetField("m_bindingObj", Private).GetValue(package.Connections["qb"].InnerObject);
            connection.Connect();
            try
            {
                var pipe = (MainPipeClass)((TaskHost)package.Executables[0]).InnerObject;
                var md = pipe.ComponentMetaDataCollection[0];
                var design = md.Instantiate();
                var source = (QbSource)design.GetType().GetField("Component", Private).GetValue(design);
                typeof(QbSource).GetField("kconnection", Private).SetValue(source, connection);

                design.ReinitializeMetaData();
                var output = md.OutputCollection.Cast<IDTSOutput100>().First(o => !o.IsErrorOut);
                string[] names = output.OutputColumnCollection.Cast<IDTSOutputColumn100>().Select(c => c.Name).ToArray();
                columns = output.OutputColumnCollection.Cast<IDTSOutputColumn100>().ToDictionary(c => c.Name, c => c.DataType);

                pipe.PathCollection.New().AttachPathAndPropagateNotifications(output, pipe.ComponentMetaDataCollection.New().InputCollection.New());
                var buffer = OutputBuffers.NewOutputBuffer(pipe, source, output);
                source.PrimeOutput(1, new[] { output.ID }, new[] { buffer });
                Assert.True(buffer.EndOfRowset);

                var rows = new List<string>();
                for (buffer.CurrentRow = 0; buffer.CurrentRow < buffer.RowCount; buffer.CurrentRow++)
                    rows.Add(string.Join("|", wanted.Select(w => Convert.ToString(buffer[Array.IndexOf(names, w)], CultureInfo.InvariantCulture))));
                return rows.ToArray();
            }
            finally
            {
                connection.Dispose();
            }
        }

        // The gateway on a loopback port of this machine, user ssis/secret on the company file.
        static QbServer Gateway(string file, out int port)
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();

            var config = new QbConnectorSection { Port = port, AcceptAddress = "127.0.0.1", SslCertificateFile = "embedded", ConnectionMode = QbConnectionMode.Multi };
            config.Users.Add(new User { Name = "ssis", Password = QbServer.GetPasswordHash("secret"), File = file });
            // the gateway's own certificate is self-signed for localhost: the test trusts it
            ServicePointManager.ServerCertificateValidationCallback = (s, certificate, chain, errors) =>
                errors == System.Net.Security.SslPolicyErrors.None || certificate.Subject.Contains("CN=localhost");
            var server = new QbServer(config);
            server.Start();
            return server;
        }

        [Fact]
        public void QbConnection_AnEmptyConnectionStringKeepsTheServerLoginAndApplication()
        {
            var connection = new Connection { ConnectionString = "DeploymentType=Premise;ServerHost=qb.example:8080;ServerLogin=ssis;ApplicationID=app1;" };

            connection.ConnectionString = string.Empty;

            Assert.Equal(new[] { "qb.example:8080", "ssis", "app1" }, new[] { connection.ServerHost, connection.ServerLogin, connection.ApplicationID });
        }

        // The source sends the query it keeps to QuickBooks and outputs only the objects that it selects: customers whose name
        // starts with "a" (active ones, the default), accounts of all statuses in the name range C..Q.
        [Fact]
        public void QbSource_ReadsOnlyTheObjectsItsQuerySelects()
        {
            OnCompany(Company, port =>
            {
                var customers = new CustomerQueryRqType
                {
                    Items = new object[] { new NameFilter { MatchCriterion = MatchCriterion.StartsWith, Name = "a" } },
                    ItemsElementName = new[] { ItemsChoiceType19.NameFilter },
                };
                Dictionary<string, DataType> columns;
                Assert.Equal(new[] { "10000-1|Acme|12.5", "40000-1|Alpha|7.25" }, Read(port, "Customer", Query(customers), 1000, out columns, "ListID", "FullName", "Balance"));
                Assert.Equal(new[] { "Balance", "EditSequence", "FullName", "IsActive", "ListID", "Name" }, columns.Keys.ToArray());
                Assert.Equal(DataType.DT_WSTR, columns["FullName"]);
                Assert.Equal(DataType.DT_R8, columns["Balance"]);

                var accounts = new AccountQueryRqType
                {
                    Items = new object[] { ActiveStatus.All, new NameRangeFilter { FromName = "C", ToName = "Q" } },
                    ItemsElementName = new[] { ItemsChoiceType10.ActiveStatus, ItemsChoiceType10.NameRangeFilter },
                };
                Assert.Equal(new[] { "Checking|1000|true", "Petty Cash|1050|false" }, Read(port, "Account", Query(accounts), 1000, out columns, "FullName", "AccountNumber", "IsActive"));
            });
        }

        // Reads of more objects than a batch go on page by page: customers through the query's iterator, accounts (whose
        // query has none) through a name range that starts past the last name of the page before.
        [Fact]
        public void QbSource_ReadsEveryPageOfABatchSize()
        {
            string[] names = Enumerable.Range(1, 12).Select(i => "N" + i.ToString("00")).ToArray();
            OnCompany("<Company>" + string.Concat(names.Select(n =>
                "<CustomerRet><ListID>C" + n + "</ListID><Name>" + n + "</Name><FullName>" + n + "</FullName></CustomerRet>" +
                "<AccountRet><ListID>A" + n + "</ListID><Name>" + n + "</Name><FullName>" + n + "</FullName></AccountRet>")) + "</Company>", port =>
            {
                Dictionary<string, DataType> columns;
                Assert.Equal(names, Read(port, "Customer", string.Empty, 10, out columns, "FullName"));
                Assert.Equal(names, Read(port, "Account", string.Empty, 10, out columns, "FullName"));
            });
        }

        // On QuickBooks Online the source's query selects from its object, its filter as the one where clause.
        [Fact]
        public void QbSource_OnlineQuerySelectsFromTheObjectWithTheFilterAsItsWhereClause()
        {
            foreach (var filter in new[] { "DisplayName = 'Acme'", string.Empty })
            {
                var flow = new Flow<QbSource>("<Connection Name='qb' Type='" + Flow<QbSource>.Type<QbConnectionManager>() + "' ConnectionString='DeploymentType=Online;'/>",
                    "<Property Name='Object' Value='Customer'/><Property Name='ObjectFilter' Value='" + SecurityElement.Escape(filter) + "'/><Connection Manager='qb'/>");
                flow.Set("kconnection", new Connection { ConnectionString = "DeploymentType=Online;" });

                string query = (string)typeof(QbSource).GetMethod("getWhereClause", Private).Invoke(flow.Component, null);

                Assert.Equal(filter.Length == 0 ? "SELECT * FROM Customer" : "SELECT * FROM Customer WHERE DisplayName = 'Acme'", query);
            }
        }

        // The gateway over a company file of the given content for the time of the reads.
        static void OnCompany(string content, Action<int> reads)
        {
            string file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".qbw");
            File.WriteAllText(file, content);
            int port;
            var server = Gateway(file, out port);
            try
            {
                reads(port);
            }
            finally
            {
                server.Stop();
                File.Delete(file);
            }
        }
    }
}
