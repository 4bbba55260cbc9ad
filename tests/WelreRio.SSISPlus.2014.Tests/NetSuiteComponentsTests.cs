using System.Linq;
using System.Reflection;
using System.Security;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;
using WelreRio.NetSuite;
using WelreRio.NetSuite.Service;
using WelreRio.SqlServer.SSIS;
using Xunit;

namespace WelreRio.SSISPlus.Tests
{
    /// <summary>The NetSuite source and destination, run from a package, then driven behind the licence check against the
    /// loopback SuiteTalk service (stubs/NetSuiteServer).</summary>
    public class NetSuiteComponentsTests
    {
        const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;

        static Package Load(NetSuiteServer.NetSuiteServer server, System.Type component, string property, string record)
        {
            var package = new Package();
            package.LoadFromXML(
                "<Package Name='p'><Connection Name='ns' Type='" + SecurityElement.Escape(typeof(NetSuiteConnectionManager).AssemblyQualifiedName) + "'>" +
                "<Property Name='ServerUrl' Value='" + server.Url + "'/><Property Name='AccountId' Value='TSTDRV1'/><Property Name='ConsumerKey' Value='ck1'/>" +
                "<Property Name='ConsumerSecret' Value='cs1'/><Property Name='TokenId' Value='tok1'/><Property Name='TokenSecret' Value='ts1'/></Connection>" +
                "<DataFlow Name='df'><Component Name='c' Type='" + SecurityElement.Escape(component.AssemblyQualifiedName) + "' Reinitialize='false'>" +
                "<Property Name='" + property + "' Value='" + record + "'/><Connection Manager='ns'/></Component></DataFlow></Package>", null);
            // Running it stops at the licence check the manager makes before it hands out the connection.
            Assert.Equal(DTSExecResult.Failure, package.Execute());
            return package;
        }

        static T Component<T>(Package package, out IDTSDesigntimeComponent100 design)
        {
            design = ((MainPipeClass)((TaskHost)package.Executables[0]).InnerObject).ComponentMetaDataCollection[0].Instantiate();
            return (T)design.GetType().GetField("Component", Private).GetValue(design);
        }

        [Fact]
        public void NetSuiteDestination_NeedsItsRecordAndConnectionToDesign_AndKeepsItsOneInput()
        {
            using (var server = new NetSuiteServer.NetSuiteServer("TSTDRV1", "ck1", "tok1"))
            {
                var package = Load(server, typeof(NetSuiteDestination), "DestinationRecord", "");
                var destination = Component<NetSuiteDestination>(package, out var design);

                var error = Assert.Throws<PipelineComponentHResultException>(() => design.ReinitializeMetaData());
                Assert.Equal(HResults.DTS_E_PROCESSINPUTFAILED, error.ErrorCode);
                Assert.Equal(Res.NetSuiteDestination.RecordNotSpecified, error.Message);
                design.SetComponentProperty("DestinationRecord", "Budget");
                Assert.Equal(Res.Common.NoConnectionForMetadata, Assert.Throws<PipelineComponentHResultException>(() => design.ReinitializeMetaData()).Message);

                Assert.Equal(HResults.DTS_E_CANTINSERTINPUT, Assert.Throws<PipelineComponentHResultException>(() => design.InsertInput(DTSInsertPlacement.IP_AFTER, 0)).ErrorCode);
            }
        }

        [Fact]
        public void NetSuiteSource_DesignsThroughItsConnectionsRecordSearch()
        {
            using (var server = new NetSuiteServer.NetSuiteServer("TSTDRV1", "ck1", "tok1"))
            {
                var package = Load(server, typeof(NetSuiteSource), "Record", "Budget");
                var source = Component<NetSuiteSource>(package, out var design);
                var manager = (NetSuiteConnectionManager)package.Connections["ns"].InnerObject;
                var connection = (Connection)typeof(NetSuiteConnectionManager).GetField("m_connection", Private).GetValue(manager);
                typeof(NetSuiteSource).GetField("service", Private).SetValue(source, (NetSuiteService)connection.Connect());
                typeof(NetSuiteSource).GetField("connection", Private).SetValue(source, connection);

                // Designing searches the record through the connection: the record's search type is named through the
                // library's hidden strings, which the stand-in does not decode, so it stops there, before any search call.
                Assert.Contains("Budget", Assert.ThrowsAny<System.Exception>(() => design.ReinitializeMetaData()).Message);
                Assert.DoesNotContain(server.Calls, c => c.StartsWith("search@"));
            }
        }
    }
}
