using System.Threading.Tasks;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using WelreRio.SqlServer.SSIS;
using Xunit;

namespace WelreRio.SSISPlus.Tests
{
    /// <summary>The data-flow link: a data-flow destination hands its input rows on to the data-flow sources of another flow.</summary>
    public class DataFlowLinkTests
    {
        /// <summary>Links the source to the destination of another flow, and on a task of its own hands that destination the
        /// rows of the given columns, then the end of the rowset.</summary>
        static Task HandOver(Flow<DataFlowSource> flow, string[] columns, params object[][] values)
        {
            var linked = new Flow<DataFlowDestination>("", "<Property Name='ConsumersCount' Value='1'/>");
            var rows = linked.Input(columns, values);

            // The connection the manager hands out for the current package (here the linked destination's), and the destination found in it.
            var connection = new PackageConnection { m_currentPackage = linked.Package };
            var destination = (DataFlowDestination)((IDTSComponentMetaData100)connection.GetObjectFromPackage(@"df\c")).CustomPropertyCollection["DataFlowDestination"].Value;
            flow.Set("packageConnection", connection);
            flow.Set("destination", destination);
            flow.Component.ReinitializeMetaData();

            int input = linked.Md.InputCollection[0].ID;
            return Task.Run(() =>
            {
                destination.ProcessInput(input, rows);
                rows.SetEndOfRowset();
                destination.ProcessInput(input, rows);
            });
        }

        // The destination hands each input buffer over through its native buffer (get_RawBuffer, GetData; GetBLOBObject for a
        // long text) and waits until its reader has taken every row; the source, registered with it, writes each row through
        // its output's native buffer (m_pbuffer, SetData, SetBLOBFromObject) until the end of the rowset. The source's package connection manager hands out no connection
        // without a licence.
        [Fact]
        public void DataFlowSource_WritesTheRowsItsLinkedDestinationHandsOn()
        {
            var flow = new Flow<DataFlowSource>("<Connection Name='pkg' Type='" + Flow<DataFlowSource>.Type<PackageConnectionManager>() + "'/>", "<Connection Manager='pkg'/><Property Name='DataFlowDestination' Value='df\\c'/>");
            var refused = Assert.Throws<PipelineComponentHResultException>(() => flow.Component.AcquireConnections(null));
            Assert.Contains("LicenseException", refused.Message);
            var handOver = HandOver(flow, new[] { "Name:DT_WSTR:50", "Age:DT_I4", "Notes:DT_NTEXT" }, new object[] { "Ann", 31, "tall" }, new object[] { "Bob", null, null });
            var read = flow.Read(acquire: false);
            handOver.Wait();

            Assert.Equal(new[] { "Ann|31|tall", "Bob||" }, read.ConvertAll(r => r[0] + "|" + r[1] + "|" + (r[2] == null ? "" : System.Text.Encoding.Unicode.GetString((byte[])r[2]))));
        }

        // A buffer without rows that is not the end of the rowset is passed over; the hand-over goes on to the end.
        [Fact]
        public void DataFlowDestination_PassesOverABufferWithoutRows()
        {
            var flow = new Flow<DataFlowSource>("<Connection Name='pkg' Type='" + Flow<DataFlowSource>.Type<PackageConnectionManager>() + "'/>", "<Connection Manager='pkg'/><Property Name='DataFlowDestination' Value='df\\c'/>");
            var handOver = HandOver(flow, new[] { "Name:DT_WSTR:50" });
            var read = Task.Run(() => flow.Read(acquire: false));

            Assert.True(handOver.Wait(30000));
            Assert.True(read.Wait(30000));
            Assert.Empty(read.Result);
        }
    }
}
