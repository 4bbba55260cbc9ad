using System;
using System.Collections.Generic;
using System.Linq;
using WelreRio.SqlServer.SSIS;
using Xunit;

namespace WelreRio.SSISPlus.Tests
{
    /// <summary>The Dynamics connection managers, sources and destinations, against the loopback stand-ins in stubs/.</summary>
    // one at a time with the other tests that trust the loopback certificate (a process-wide setting)
    [Collection("loopback https")]
    public class DynamicsJobsTests
    {
        static string Manager<TM>(string connectionString)
        {
            return "<Connection Name='dyn' Type='" + Flow<NavSource>.Type<TM>() + "' ConnectionString='" + System.Security.SecurityElement.Escape(connectionString) + "'/>";
        }

        static WelreRio.Dynamics.Nav.IConnection NavConnection<T>(Flow<T> flow) where T : Microsoft.SqlServer.Dts.Pipeline.PipelineComponent
        {
            Assert.ThrowsAny<Exception>(() => flow.Package.Connections["dyn"].AcquireConnection(null));
            var connection = (WelreRio.Dynamics.Nav.IConnection)Flow<T>.Inner(flow.Package, "dyn", "m_connection");
            connection.Connect();
            Assert.Equal(new[] { "CRONUS" }, connection.GetCompanies());
            return connection;
        }

        // Behind the manager's licence check, its connection reads the company list; the source designs its columns from the
        // page's metadata and reads it page by page (a set of two), on a filter.
        [Fact]
        public void Nav_ManagerConnects_AndTheSourceReadsThePageInSets()
        {
            using (var server = new NavServer.NavServer("CRONUS", "DynamicsNAV"))
            {
                server.AddPage("Customer", new[] { "No", "String" }, new[] { "Name", "String" }, new[] { "Credit", "Int" });
                foreach (var c in new[] { "10000:Acme:5", "10001:Globex:7", "10002:Initech:9", "20000:Umbrella:1" })
                    server.Insert("Customer", new Dictionary<string, string> { { "No", c.Split(':')[0] }, { "Name", c.Split(':')[1] }, { "Credit", c.Split(':')[2] } });
                var flow = new Flow<NavSource>(Manager<NavConnectionManager>("NavWebService=" + server.Host + ";NavCompany=CRONUS;NavInstance=DynamicsNAV;"),
                    "<Property Name='Page' Value='Customer'/><Property Name='PageFilter' Value='No:1*'/><Property Name='BatchSize' Value='2'/><Connection Manager='dyn'/>");
                flow.Set("_connection", NavConnection(flow));
                flow.Design.ReinitializeMetaData();

                var rows = flow.Read(acquire: false).Select(r => string.Join("|", r)).ToArray();
                // columns in name order: Credit, Name, No
                Assert.Equal(new[] { "5|Acme|10000", "7|Globex|10001", "9|Initech|10002" }, rows);
            }
        }

        [Fact]
        public void NavDestination_CreatesARecordPerRow()
        {
            using (var server = new NavServer.NavServer("CRONUS", "DynamicsNAV"))
            {
                server.AddPage("Customer", new[] { "No", "String" }, new[] { "Name", "String" });
                var flow = new Flow<NavDestination>(Manager<NavConnectionManager>("NavWebService=" + server.Host + ";NavCompany=CRONUS;NavInstance=DynamicsNAV;"),
                    "<Property Name='DestinationPage' Value='Customer'/><Connection Manager='dyn'/>");
                flow.Set("m_connection", NavConnection(flow));
                flow.Design.ReinitializeMetaData();

                flow.Write(flow.Input(new[] { "No:DT_WSTR:20", "Name:DT_WSTR:50" }, new object[] { "30000", "Acme" }, new object[] { "30001", "Globex" }), acquire: false);

                Assert.Equal(new[] { "30000:Acme", "30001:Globex" }, server.Records("Customer").Select(r => r["No"] + ":" + r["Name"]).ToArray());
            }
        }

        // Where the GP manager, and the destination through it, stop: the connection's settings are read under hidden-string
        // names and the service address is built from hidden prefix and suffix, which the stand-in does not decode.
        [Fact]
        public void Gp_ManagerAndDestinationStopAtTheServiceAddressBuiltFromHiddenStrings()
        {
            using (var server = new DynamicsGpServer.DynamicsGpServer(new Dictionary<int, string> { { 1, "Fabrikam" } }))
            {
                var flow = new Flow<GpDestination>("<Connection Name='dyn' Type='" + Flow<GpDestination>.Type<GpConnectionManager>() + "'><Property Name='ServerHost' Value='" + server.Host + "'/></Connection>",
                    "<Connection Manager='dyn'/>");
                Assert.ThrowsAny<Exception>(() => flow.Package.Connections["dyn"].AcquireConnection(null));
                var connection = (WelreRio.Dynamics.Gp.IConnection)Flow<GpDestination>.Inner(flow.Package, "dyn", "m_client");

                // the address has the undecoded text for its scheme
                Assert.Equal("The URI prefix is not recognized.", Assert.Throws<NotSupportedException>(() => connection.Connect()).Message);
                Assert.False(connection.IsConnected());
            }
        }

        // Where the AX manager, source and destination stop: the session is the Dynamics AX .NET Business Connector's, loaded
        // by its strong name (a client of AX's object server that no registry serves), its types named by hidden strings.
        [Fact]
        public void Ax_ManagerSourceAndDestinationStopAtLoadingTheBusinessConnector()
        {
            var source = new Flow<AxSource>("<Connection Name='dyn' Type='" + Flow<AxSource>.Type<AxConnectionManager>() + "'/>", "<Connection Manager='dyn'/>");
            var destination = new Flow<AxDestination>("<Connection Name='dyn' Type='" + Flow<AxDestination>.Type<AxConnectionManager>() + "'/>", "<Connection Manager='dyn'/>");
            foreach (var package in new[] { source.Package, destination.Package })
            {
                Assert.ThrowsAny<Exception>(() => package.Connections["dyn"].AcquireConnection(null));
                var connection = (WelreRio.Dynamics.AX.IConnection)Flow<AxSource>.Inner(package, "dyn", "m_connection");
                // no assembly answers the connector's partial name: the connection's own error (a hidden string)
                Assert.Equal("S-516174487", Assert.Throws<Exception>(() => connection.Connect()).Message);
            }
        }

        /// <summary>Runs the test against the CRM stand-in over https, its self-signed certificate trusted meanwhile.</summary>
        static void OnCrmServer(Action<CrmServer.CrmServer> test)
        {
            var trusted = System.Net.ServicePointManager.ServerCertificateValidationCallback;
            System.Net.ServicePointManager.ServerCertificateValidationCallback = (s, c, ch, e) => true;
            try
            {
                using (var server = new CrmServer.CrmServer())
                    test(server);
            }
            finally
            {
                System.Net.ServicePointManager.ServerCertificateValidationCallback = trusted;
            }
        }

        /// <summary>The manager's CRM connection (behind its licence check), connected.</summary>
        static WelreRio.Dynamics.Crm.IConnection CrmConnection<T>(Flow<T> flow) where T : Microsoft.SqlServer.Dts.Pipeline.PipelineComponent
        {
            var connection = (WelreRio.Dynamics.Crm.IConnection)Flow<T>.Inner(flow.Package, "dyn", "m_legacyConnection");
            connection.Connect();
            return connection;
        }

        /// <summary>The component (its properties given) on a CRM 3 manager of the stand-in, the manager's connection set in
        /// the component's field of the given name and the columns designed from the entity's metadata.</summary>
        static Flow<T> CrmFlow<T>(CrmServer.CrmServer server, string properties, string connectionField) where T : Microsoft.SqlServer.Dts.Pipeline.PipelineComponent
        {
            var flow = new Flow<T>(Manager<CrmConnectionManager>("ServerType=Crm3;ServerHost=" + server.Host + ";"), properties + "<Connection Manager='dyn'/>");
            flow.Set(connectionField, CrmConnection(flow));
            flow.Design.ReinitializeMetaData();
            return flow;
        }

        // CRM 3 over https (the loopback server's self-signed certificate is trusted here): behind the manager's licence check
        // its connection connects; the source designs its columns from the entity's metadata and fetches it page by page, and on
        // a FetchXML of its own with a condition (eq, as the connection writes them) fetches only the records that meet it.
        [Fact]
        public void Crm_ManagerConnects_AndTheSourceFetchesTheEntityPageByPage()
        {
            OnCrmServer(server =>
            {
                server.AddEntity("account", new[] { "name", "String" }, new[] { "numberofemployees", "Integer" });
                foreach (var a in new[] { "Acme:10", "Globex:20", "Initech:30", "Hooli:20" })
                    server.Insert("account", new Dictionary<string, string> { { "name", a.Split(':')[0] }, { "numberofemployees", a.Split(':')[1] } });
                var flow = new Flow<CrmSource>(Manager<CrmConnectionManager>("ServerType=Crm3;ServerHost=" + server.Host + ";"),
                    "<Property Name='Entity' Value='account'/><Property Name='BatchSize' Value='2'/><Connection Manager='dyn'/>");
                Assert.ThrowsAny<Exception>(() => flow.Package.Connections["dyn"].AcquireConnection(null));
                var connection = CrmConnection(flow);
                Assert.True(connection.IsConnected());
                flow.Set("connection", connection);
                flow.Design.ReinitializeMetaData();

                var rows = flow.Read(acquire: false).Select(r => string.Join("|", r)).ToArray();
                Assert.Equal(new[] { "Acme|10", "Globex|20", "Initech|30", "Hooli|20" }, rows);

                // (the run released the connection: connected again, as AcquireConnections would hand it)
                connection.Connect();
                flow.Set("connection", connection);
                flow.Md.CustomPropertyCollection["InputType"].Value = 1;
                flow.Md.CustomPropertyCollection["FetchXML"].Value = "<fetch mapping='logical'><entity name='account'><attribute name='name'/>" +
                    "<attribute name='numberofemployees'/><filter type='and'><condition attribute='numberofemployees' operator='eq' value='20'/></filter></entity></fetch>";
                rows = flow.Read(acquire: false).Select(r => string.Join("|", r)).ToArray();
                Assert.Equal(new[] { "Globex|20", "Hooli|20" }, rows);
            });
        }

        // A CRM 3 float field is a double on the service: its column keeps every digit.
        [Fact]
        public void CrmSource_ReadsAFloatFieldInDoublePrecision()
        {
            OnCrmServer(server =>
            {
                server.AddEntity("account", new[] { "name", "String" }, new[] { "ratio", "Float" });
                server.Insert("account", new Dictionary<string, string> { { "name", "Acme" }, { "ratio", "0.123456789" } });
                var flow = CrmFlow<CrmSource>(server, "<Property Name='Entity' Value='account'/>", "connection");

                Assert.Equal(new[] { "Acme|0.123456789" }, flow.Read(acquire: false).Select(r => string.Join("|", r)).ToArray());
            });
        }

        // A FetchXML that sets its own count, on more records than that: the source reads them all, a page of count at a time.
        [Fact]
        public void CrmSource_ReadsEveryPageOfAFetchThatSetsItsCount()
        {
            OnCrmServer(server =>
            {
                server.AddEntity("account", new[] { "name", "String" }, new[] { "numberofemployees", "Integer" });
                foreach (var a in new[] { "Acme:10", "Globex:20", "Initech:30" })
                    server.Insert("account", new Dictionary<string, string> { { "name", a.Split(':')[0] }, { "numberofemployees", a.Split(':')[1] } });
                var flow = CrmFlow<CrmSource>(server, "<Property Name='Entity' Value='account'/>", "connection");
                flow.Md.CustomPropertyCollection["InputType"].Value = 1;
                flow.Md.CustomPropertyCollection["FetchXML"].Value = "<fetch mapping='logical' count='2'><entity name='account'><attribute name='name'/>" +
                    "<attribute name='numberofemployees'/></entity></fetch>";

                var read = System.Threading.Tasks.Task.Run(() => flow.Read(acquire: false));
                Assert.True(read.Wait(TimeSpan.FromSeconds(60)), "the source is still fetching");
                Assert.Equal(new[] { "Acme|10", "Globex|20", "Initech|30" }, read.Result.Select(r => string.Join("|", r)).ToArray());
            });
        }

        [Fact]
        public void CrmDestination_CreatesARecordPerRow()
        {
            OnCrmServer(server =>
            {
                server.AddEntity("account", new[] { "name", "String" }, new[] { "numberofemployees", "Integer" });
                var flow = CrmFlow<CrmDestination>(server, "<Property Name='DestinationEntity' Value='account'/>", "m_connection");

                flow.Write(flow.Input(new[] { "name:DT_WSTR:50", "numberofemployees:DT_I4" }, new object[] { "Acme", 10 }, new object[] { "Globex", 20 }), acquire: false);

                Assert.Equal(new[] { "Acme:10", "Globex:20" }, server.Records("account").Select(r => r["name"] + ":" + r["numberofemployees"]).ToArray());
            });
        }

        // A row that CRM refuses, with error rows redirected: its message goes to the error output's description column, the
        // created row's Id to the Id column.
        [Fact]
        public void CrmDestination_RedirectsARefusedRowWithItsMessageInTheDescription()
        {
            OnCrmServer(server =>
            {
                server.AddEntity("account", new[] { "name", "String" }, new[] { "numberofemployees", "Integer" });
                var flow = CrmFlow<CrmDestination>(server, "<Property Name='DestinationEntity' Value='account'/>", "m_connection");
                flow.Md.InputCollection[0].ErrorRowDisposition = Microsoft.SqlServer.Dts.Pipeline.Wrapper.DTSRowDisposition.RD_RedirectRow;
                flow.Pipe.PathCollection.New().AttachPathAndPropagateNotifications(flow.Md.OutputCollection[0], flow.Pipe.ComponentMetaDataCollection.New().InputCollection.New());

                var rows = flow.Input(new[] { "name:DT_WSTR:50", "numberofemployees:DT_WSTR:20" }, new object[] { "Acme", "10" }, new object[] { "Globex", "many" });
                flow.Write(rows, acquire: false);

                Assert.Equal(new[] { "Acme:10" }, server.Records("account").Select(r => r["name"] + ":" + r["numberofemployees"]).ToArray());
                rows.CurrentRow = 0;
                Assert.IsType<Guid>(Flow<CrmDestination>.Value(rows, "Id"));
                rows.CurrentRow = 1;
                Assert.Null(Flow<CrmDestination>.Value(rows, "Id"));
                Assert.StartsWith("Failed Attribute Set: numberofemployees, many", (string)Flow<CrmDestination>.Value(rows, "ErrorDescription"));
            });
        }

        // Two columns of a row holding the very same string: each is sent with its value.
        [Fact]
        public void CrmDestination_SendsTwoColumnsThatHoldTheSameValue()
        {
            OnCrmServer(server =>
            {
                server.AddEntity("account", new[] { "name", "String" }, new[] { "accountnumber", "String" });
                var flow = CrmFlow<CrmDestination>(server, "<Property Name='DestinationEntity' Value='account'/>", "m_connection");

                string value = "A100";
                flow.Write(flow.Input(new[] { "name:DT_WSTR:50", "accountnumber:DT_WSTR:50" }, new object[] { value, value }), acquire: false);

                Assert.Equal(new[] { "A100:A100" }, server.Records("account").Select(r => r["name"] + ":" + r["accountnumber"]).ToArray());
            });
        }

        // A record built through the legacy entity interface, its field set up and set under a name in other letter case than
        // the metadata's.
        [Fact]
        public void Crm_LegacyEntityCreatesARecordWhoseFieldIsNamedInOtherCase()
        {
            OnCrmServer(server =>
            {
                server.AddEntity("account", new[] { "name", "String" });
                var flow = new Flow<CrmDestination>(Manager<CrmConnectionManager>("ServerType=Crm3;ServerHost=" + server.Host + ";"),
                    "<Property Name='DestinationEntity' Value='account'/><Connection Manager='dyn'/>");
                var connection = CrmConnection(flow);

                ICrmEntity entity = ((ICrmConnection)connection).ConstructEntity("account");
                entity.SetupAttribute("Name", null);
                entity.SetAttributeValue("Name", "Acme");
                ((ICrmConnection)connection).CreateEntityRecord(entity, false, false);

                Assert.Equal(new[] { "Acme" }, server.Records("account").Select(r => r["name"]).ToArray());
            });
        }
    }
}
