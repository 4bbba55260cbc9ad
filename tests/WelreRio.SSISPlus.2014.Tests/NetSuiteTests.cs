using System.Linq;
using System.Reflection;
using WelreRio.NetSuite;
using WelreRio.NetSuite.Service;
using WelreRio.SqlServer.SSIS;
using Xunit;

namespace WelreRio.SSISPlus.Tests
{
    /// <summary>The NetSuite connection over the loopback SuiteTalk service (stubs/NetSuiteServer).</summary>
    public class NetSuiteTests
    {
        [Fact]
        public void NetSuiteConnection_MovesToTheAccountsDataCenter_SignsEveryCall_AndReadsTheCustomRecordTypes()
        {
            using (var server = new NetSuiteServer.NetSuiteServer("TSTDRV1", "ck1", "tok1"))
            {
                server.AddCustomRecordType("12", "customrecord_fleet", "Fleet");
                server.AddCustomRecordType("14", "customrecord_depot", "Depot");
                var manager = new NetSuiteConnectionManager
                {
                    ServerUrl = server.Url, AccountId = "TSTDRV1", ConsumerKey = "ck1", ConsumerSecret = "cs1", TokenId = "tok1", TokenSecret = "ts1"
                };

                // The manager checks the licence before it hands out the connection.
                Assert.Throws<LicenseException>(() => manager.AcquireConnection(null));

                // Behind the check: the connection it holds, connected as a component's AcquireConnections does it.
                var connection = (Connection)typeof(NetSuiteConnectionManager).GetField("m_connection", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(manager);
                var service = (NetSuiteService)connection.Connect();
                Assert.Equal(server.DataCenterDomain + NetSuiteServer.NetSuiteServer.ServicePath, service.Url);

                // The record list (any operation but search, 0): one entry per record type of the client and per custom record type of the account.
                string[] records = connection.GetRecordList(1);
                Assert.Contains("Budget", records);
                var fleet = connection.GetCustomization(GetCustomizationType.customRecordType, "fleet");
                Assert.Equal(new[] { "12", "Fleet" }, new[] { fleet.Reference.internalId, ((CustomRecordType)fleet.Record).recordName });
                Assert.Equal("Depot", ((CustomRecordType)connection.GetCustomization(GetCustomizationType.customRecordType, "Depot").Record).recordName);
                Assert.Equal(records.Length - 2, typeof(WelreRio.NetSuite.Service.Record).GetCustomAttributes(typeof(System.Xml.Serialization.XmlIncludeAttribute), false).Length);

                // The lookup goes to the start address, every later call to the data center, each with its own signed passport.
                string start = new System.Uri(server.Url).Host, dataCenter = new System.Uri(server.DataCenterDomain).Host;
                Assert.Equal(new[] { "getDataCenterUrls@" + start, "getServerTime@" + dataCenter, "getCustomizationId@" + dataCenter, "getList@" + dataCenter }, server.Calls.ToArray());
                Assert.Equal(3, server.Nonces.Distinct().Count());
            }
        }
    }
}
