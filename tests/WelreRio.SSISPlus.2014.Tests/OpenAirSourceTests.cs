using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using WelreRio.SqlServer.SSIS;
using Xunit;

namespace WelreRio.SSISPlus.Tests
{
    /// <summary>016's OpenAir source, on the runtime's OpenAir connection manager, against the loopback OpenAir stand-in.</summary>
    // one at a time with the other tests that trust the loopback certificate (a process-wide setting)
    [Collection("loopback https")]
    public class OpenAirSourceTests
    {
        // The manager refuses at the licence check; behind it, the source designs its columns from one record of the type
        // and reads every record of it, a row each.
        [Fact]
        public void OpenAirSource_ReadsARowPerRecordBehindTheLicenceCheck()
        {
            string north = null, south = null;
            OnCustomerSource(server =>
            {
                north = server.Seed("Customer", new Dictionary<string, string> { { "name", "North" }, { "code", "N" } });
                south = server.Seed("Customer", new Dictionary<string, string> { { "name", "South" }, { "code", "S" } });
            }, flow =>
            {
                Assert.ThrowsAny<Exception>(() => flow.Package.Connections["oa"].AcquireConnection(null));
                List<object[]> rows = flow.Read(acquire: false);

                var columns = flow.Md.OutputCollection[0].OutputColumnCollection.Cast<IDTSOutputColumn100>().Select(c => c.Name).ToList();
                int id = columns.IndexOf("id"), code = columns.IndexOf("code");
                Assert.Equal(new[] { north + ":N", south + ":S" }, rows.Select(r => r[id] + ":" + r[code]).ToArray());
            });
        }

        // Looked up from a DataSet a row at a time: a first lookup that finds nothing does not end the output before
        // the next lookup, which finds its record.
        [Fact]
        public void OpenAirSource_ReadsLaterLookupsAfterAFirstThatFindsNothing()
        {
            List<object[]> rows = Lookup(1, server => server.Seed("Customer", new Dictionary<string, string> { { "name", "North" }, { "code", "N" } }), "X", "N");
            Assert.Single(rows);
        }

        // A lookup that finds exactly one full page of 1000 records reads the empty next page and keeps the 1000.
        [Fact]
        public void OpenAirSource_KeepsALookupOfExactlyOneFullPage()
        {
            List<object[]> rows = Lookup(1000, server =>
            {
                for (int i = 0; i < 1000; i++)
                    server.Seed("Customer", new Dictionary<string, string> { { "name", "C" + i }, { "code", "N" } });
            }, "N");
            Assert.Equal(1000, rows.Count);
        }

        static List<object[]> Lookup(int batchSize, Action<OpenAirServer.OpenAirServer> seed, params string[] codes)
        {
            List<object[]> rows = null;
            OnCustomerSource(seed, flow =>
            {
                var lookups = new System.Data.DataSet();
                var table = lookups.Tables.Add();
                table.Columns.Add("code");
                foreach (string code in codes)
                    table.Rows.Add(code);
                flow.Package.Variables.Add("lookup", false, "User", lookups);
                flow.Md.CustomPropertyCollection["Method"].Value = 1; // equal to
                flow.Md.CustomPropertyCollection["MethodCriteria"].Value = "User::lookup";
                flow.Md.CustomPropertyCollection["BatchSize"].Value = batchSize;
                rows = flow.Read(acquire: false);
            });
            return rows;
        }

        // The Customer source on the loopback stand-in (seeded first): its manager's connection, taken from behind the
        // licence check, is connected and the columns are designed from the type's records; test then runs on it.
        static void OnCustomerSource(Action<OpenAirServer.OpenAirServer> seed, Action<Flow<OpenAirSource>> test)
        {
            var trusted = ServicePointManager.ServerCertificateValidationCallback;
            ServicePointManager.ServerCertificateValidationCallback = (s, c, ch, e) => true; // the loopback server's self-signed certificate
            try
            {
                using (var server = new OpenAirServer.OpenAirServer("acme", "jo", "pw", https: true))
                {
                    seed(server);
                    var flow = new Flow<OpenAirSource>("<Connection Name='oa' Type='" + Flow<OpenAirSource>.Type<OpenAirConnectionManager>() +
                        "' ConnectionString='server=" + server.Host + ";user=jo;organization=acme;namespace=default;'><Property Name='ServerPassword' Value='pw'/><Property Name='APIKey' Value='key'/></Connection>",
                        "<Property Name='InputType' Value='Customer'/><Connection Manager='oa'/>");
                    var connection = (WelreRio.NetSuite.OpenAir.IConnection)Flow<OpenAirSource>.Inner(flow.Package, "oa", "in_con");
                    flow.Set("openAirService", connection.Connect());
                    flow.Set("oaConnection", connection);
                    flow.Design.ReinitializeMetaData();
                    test(flow);
                }
            }
            finally
            {
                ServicePointManager.ServerCertificateValidationCallback = trusted;
            }
        }
    }
}
