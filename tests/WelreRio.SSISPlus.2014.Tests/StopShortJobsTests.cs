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

        // The changes it mines are parsed from LogMiner's redo SQL: a "where" inside a set value is part of the value.
        [Fact]
        public void OracleLogMinerSource_ParsesAnUpdateWhoseValueHoldsWhere()
        {
            var update = LogMinerDMLParser.ParseUpdate("update \"HR\".\"T\" set \"NOTE\" = 'moved where asked' where \"ID\" = '7' and ROWID = 'AAAB'");
            Assert.Equal("moved where asked", update.Assignments["NOTE"]);
            Assert.Equal("7", update.Assignments["ID"]);
        }
    }
}
