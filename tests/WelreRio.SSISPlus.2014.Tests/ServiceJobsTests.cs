using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Microsoft.SqlServer.Dts.Runtime;
using WelreRio.SqlServer.SSIS;
using Xunit;

namespace WelreRio.SSISPlus.Tests
{
    /// <summary>The connection managers and destinations of the web services, against their loopback stand-ins in stubs/.</summary>
    // one at a time with the other tests that trust the loopback certificate (a process-wide setting)
    [Collection("loopback https")]
    public class ServiceJobsTests
    {
        static string Manager<TM>(string name, string connectionString, params string[] properties)
        {
            return "<Connection Name='" + name + "' Type='" + Flow<OpenAirDestination>.Type<TM>() + "' ConnectionString='" + System.Security.SecurityElement.Escape(connectionString) + "'>" +
                string.Concat(properties.Select(p => "<Property Name='" + p.Split('=')[0] + "' Value='" + p.Substring(p.IndexOf('=') + 1) + "'/>")) + "</Connection>";
        }

        // The manager refuses at the licence check; behind it, its own connection signs in over https and the destination
        // designs its columns from a read of the type and adds a record per row.
        [Fact]
        public void OpenAir_ManagerConnects_AndTheDestinationAddsARecordPerRow()
        {
            var trusted = ServicePointManager.ServerCertificateValidationCallback;
            ServicePointManager.ServerCertificateValidationCallback = (s, c, ch, e) => true; // the loopback server's self-signed certificate
            try
            {
                using (var server = new OpenAirServer.OpenAirServer("acme", "jo", "pw", https: true))
                {
                    var flow = new Flow<OpenAirDestination>(Manager<OpenAirConnectionManager>("oa", "server=" + server.Host + ";user=jo;organization=acme;namespace=default;", "ServerPassword=pw", "APIKey=key"),
                        "<Property Name='DestinationType' Value='Customer'/><Property Name='BatchSize' Value='1'/><Connection Manager='oa'/>");
                    Assert.ThrowsAny<Exception>(() => flow.Package.Connections["oa"].AcquireConnection(null));

                    var connection = (WelreRio.NetSuite.OpenAir.IConnection)Flow<OpenAirDestination>.Inner(flow.Package, "oa", "in_con");
                    var service = (WelreRio.NetSuite.OpenAir.Service.OpenAirServiceEx)connection.Connect();
                    Assert.False(string.IsNullOrEmpty(service.SessionHeaderValue.sessionId));
                    flow.Set("connMan", connection);
                    flow.Set("service", service);
                    flow.Design.ReinitializeMetaData();
                    flow.Write(flow.Input(new[] { "name:DT_WSTR:50", "code:DT_WSTR:10" }, new object[] { "North", "N" }, new object[] { "South", "S" }), acquire: false);

                    Assert.Equal(new[] { "North:N", "South:S" }, server.Records("Customer").Select(r => r["name"] + ":" + r["code"]).ToArray());
                }
            }
            finally
            {
                ServicePointManager.ServerCertificateValidationCallback = trusted;
            }
        }

        // A long Unicode text column reaches the record as its text.
        [Fact]
        public void OpenAirDestination_SendsATextBlobColumnAsItsText()
        {
            var trusted = ServicePointManager.ServerCertificateValidationCallback;
            ServicePointManager.ServerCertificateValidationCallback = (s, c, ch, e) => true;
            try
            {
                using (var server = new OpenAirServer.OpenAirServer("acme", "jo", "pw", https: true))
                {
                    var flow = new Flow<OpenAirDestination>(Manager<OpenAirConnectionManager>("oa", "server=" + server.Host + ";user=jo;organization=acme;namespace=default;", "ServerPassword=pw", "APIKey=key"),
                        "<Property Name='DestinationType' Value='Customer'/><Property Name='BatchSize' Value='1'/><Connection Manager='oa'/>");
                    var connection = (WelreRio.NetSuite.OpenAir.IConnection)Flow<OpenAirDestination>.Inner(flow.Package, "oa", "in_con");
                    flow.Set("connMan", connection);
                    flow.Set("service", connection.Connect());
                    flow.Design.ReinitializeMetaData();
                    flow.Write(flow.Input(new[] { "name:DT_NTEXT" }, new object[] { "North" }), acquire: false);

                    Assert.Equal("North", server.Records("Customer").Single()["name"]);
                }
            }
            finally
            {
                ServicePointManager.ServerCertificateValidationCallback = trusted;
            }
        }

        // The manager refuses at the licence check; behind it, its connection logs in, and the destination designs its
        // columns from the module's fields and sets an entry per row.
        [Fact]
        public void SugarCrm_ManagerConnects_AndTheDestinationSetsAnEntryPerRow()
        {
            var modules = new Dictionary<string, string[][]> { { "Accounts", new[] { new[] { "name", "varchar" }, new[] { "employees", "int" } } } };
            using (var server = new SugarCrmServer.SugarCrmServer("admin", "secret", modules))
            {
                var flow = new Flow<SugarCrmDestination>(Manager<SugarCrmConnectionManager>("crm", "ServerHost=" + server.Host + ";ServerUser=admin;ServerPassword=secret;"),
                    "<Property Name='DestinationModule' Value='Accounts'/><Connection Manager='crm'/>");
                Assert.ThrowsAny<Exception>(() => flow.Package.Connections["crm"].AcquireConnection(null));

                var connection = (ISugarCrmConnection)Flow<SugarCrmDestination>.Inner(flow.Package, "crm", "m_connection");
                flow.Set("m_service", connection.Connect());
                Assert.True(connection.IsConnected());
                flow.Set("m_connection", connection);
                flow.Design.ReinitializeMetaData();
                flow.Write(flow.Input(new[] { "name:DT_WSTR:50", "employees:DT_I4" }, new object[] { "Acme", 12 }, new object[] { "Globex", 40 }), acquire: false);

                Assert.Equal(new[] { "Acme:12", "Globex:40" }, server.Records("Accounts").Select(r => r["name"] + ":" + r["employees"]).ToArray());
            }
        }

        // Behind the manager's licence check, the destination designs its columns from describeSObject and creates a record per row.
        [Fact]
        public void SforceDestination_CreatesARecordPerRow()
        {
            using (var server = new SalesforceServer.SalesforceServer("ann@example.com", "secret"))
            {
                server.AddObject("Account", "001", new[] { "Name", "string", "xsd:string", "80" }, new[] { "Site", "string", "xsd:string", "80" });
                var flow = new Flow<SforceDestination>(Manager<SforceConnectionManager>("sf", "URL=" + server.LoginUrl + ";User=ann@example.com;RetainSameConnection=True;", "ServerPassword=secret"),
                    "<Property Name='DestinationObject' Value='Account'/><Connection Manager='sf'/>");
                var connection = (SforceConnection)Flow<SforceDestination>.Inner(flow.Package, "sf", "connection");
                flow.Set("m_sforceService", connection.Connect());
                flow.Set("m_sforceConnection", connection);
                flow.Design.ReinitializeMetaData();
                var rows = flow.Input(new[] { "Name:DT_WSTR:80", "Site:DT_WSTR:80" }, new object[] { "Acme", "North" }, new object[] { "Globex", "South" });
                rows.SetEndOfRowset();
                flow.Component.PreExecute();
                flow.Component.ProcessInput(flow.Md.InputCollection[0].ID, rows);

                Assert.Equal(new[] { "Acme:North", "Globex:South" }, server.Records("Account").Select(r => r["Name"] + ":" + r["Site"]).ToArray());
            }
        }
    }
}
