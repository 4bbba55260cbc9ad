using System;
using System.Data.SqlClient;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Security;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using WelreRio.SqlServer.SSIS;
using Xunit;

namespace WelreRio.SSISPlus.Tests
{
    /// <summary>The runtime jobs whose run cannot go further here: each is refused at the licence when its package runs,
    /// then driven behind the check as far as it goes.</summary>
    public class StopShortJobsTests
    {
        static int FreeLoopbackPort()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            int port = ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            return port;
        }

        // The CDC source reads SQL Server's CDC functions: with no SQL Server here its connection fails (a loopback port with no server).
        [Fact]
        public void CdcSource_StopsAtTheSqlServerConnection()
        {
            var flow = new Flow<CDCSourcePlus>("<Connection Name='db' Type='ADO.NET:" + Flow<CDCSourcePlus>.Type<SqlConnection>() +
                "' ConnectionString='Data Source=127.0.0.1," + FreeLoopbackPort() + ";Initial Catalog=db;User ID=u;Password=p;Connect Timeout=5'/>", "<Connection Manager='db'/>");

            var e = Assert.Throws<PipelineComponentHResultException>(() => flow.Component.AcquireConnections(null));
            Assert.StartsWith("Connection Failed System.Data.SqlClient.SqlException", e.Message);
        }

        // The Oracle LogMiner source takes an ADO.NET OracleConnection: opening one needs Oracle's client library (OCI), which is not here.
        [Fact]
        public void OracleLogMinerSource_StopsAtTheOracleClientLibrary()
        {
            var flow = new Flow<OracleLogMinerSource>("<Connection Name='db' Type='ADO.NET:" +
                SecurityElement.Escape("System.Data.OracleClient.OracleConnection, System.Data.OracleClient, Version=4.0.0.0, Culture=neutral, PublicKeyToken=b77a5c561934e089") +
                "' ConnectionString='Data Source=127.0.0.1:" + FreeLoopbackPort() + "/XE;User ID=u;Password=p'/>", "<Connection Manager='db'/>");

            var e = Assert.Throws<PipelineComponentHResultException>(() => flow.Component.AcquireConnections(null));
            Assert.StartsWith("Connection Failed System.DllNotFoundException: libclntsh.so", e.Message);
        }

        // The data-flow source writes each row through the native buffer of its output (PipelineBuffer's m_pbuffer), which the
        // SSIS stand-in's buffer has not: it stops there, before it registers with the linked destination. Its package connection
        // manager hands out no connection without a licence.
        [Fact]
        public void DataFlowSource_StopsAtTheNativeOutputBuffer()
        {
            var flow = new Flow<DataFlowSource>("<Connection Name='pkg' Type='" + Flow<DataFlowSource>.Type<PackageConnectionManager>() + "'/>", "<Connection Manager='pkg'/><Property Name='DataFlowDestination' Value='df\\c'/>");
            var refused = Assert.Throws<PipelineComponentHResultException>(() => flow.Component.AcquireConnections(null));
            Assert.Contains("LicenseException", refused.Message);
            var linked = new Flow<DataFlowDestination>("", "");
            linked.Input(new[] { "Name:DT_WSTR:50" });

            // The connection the manager hands out for the current package (here the linked destination's), and the destination found in it.
            var connection = new PackageConnection { m_currentPackage = linked.Package };
            var destination = (DataFlowDestination)((IDTSComponentMetaData100)connection.GetObjectFromPackage(@"df\c")).CustomPropertyCollection["DataFlowDestination"].Value;
            Assert.Same(linked.Component, destination);
            flow.Set("packageConnection", connection);
            flow.Set("destination", destination);
            flow.Component.ReinitializeMetaData();
            Assert.Equal("Name", flow.Md.OutputCollection[0].OutputColumnCollection[0].Name);

            flow.Pipe.Events = null;
            var e = Assert.Throws<InvalidOperationException>(() => flow.Read(acquire: false));
            Assert.Contains("m_pbuffer", e.Message);
        }

        // The data-flow destination hands its input rows on through the input buffer's native buffer (get_RawBuffer), which the
        // SSIS stand-in's buffer has not; the end of the rowset, which needs no buffer, is passed on to its readers.
        [Fact]
        public void DataFlowDestination_StopsAtTheNativeInputBuffer_AndPassesOnTheEndOfRowset()
        {
            var flow = new Flow<DataFlowDestination>("", "");
            var rows = flow.Input(new[] { "Name:DT_WSTR:50" }, new object[] { "Ann" });

            flow.Pipe.Events = null;
            var e = Assert.Throws<InvalidOperationException>(() => flow.Write(rows, acquire: false));
            Assert.Equal(-1071607559, e.InnerException.HResult);
            Assert.Null(typeof(DataFlowDestination).GetField("rawBuffer", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(flow.Component));
            Assert.False(flow.Component.EndOfRowset);

            rows.SetEndOfRowset();
            flow.Component.ProcessInput(flow.Md.InputCollection[0].ID, rows);
            Assert.True(flow.Component.EndOfRowset);
            Assert.True(flow.Component.EventRead.WaitOne(0));
        }
    }
}
