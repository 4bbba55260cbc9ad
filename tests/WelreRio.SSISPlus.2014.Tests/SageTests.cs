using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Security;
using System.Xml.Linq;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;
using WelreRio.SqlServer.SSIS;
using Xunit;

namespace WelreRio.SSISPlus.Tests
{
    /// <summary>The Sage source and destination over the SData client stand-in and the loopback SData service (stubs/SageSDataServer).</summary>
    public class SageTests
    {
        const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;
        static readonly XNamespace Contract = "urn:sage:gcrm";

        const string Schema =
            "<xs:schema xmlns:xs='http://www.w3.org/2001/XMLSchema' xmlns:sme='http://schemas.sage.com/sdata/sme/2007' targetNamespace='urn:sage:gcrm'>" +
            "<xs:element name='tradingAccount' type='tradingAccount--type' sme:role='resourceKind' sme:pluralName='tradingAccounts' sme:canGet='true' sme:canPost='true' sme:canPut='true'/>" +
            "<xs:element name='salesInvoice' type='salesInvoice--type' sme:role='resourceKind' sme:pluralName='salesInvoices' sme:canGet='true'/>" +
            "<xs:complexType name='tradingAccount--type'><xs:all>" +
            "<xs:element name='name' type='xs:string' sme:maxLength='60'/><xs:element name='city' type='xs:string' sme:maxLength='40'/>" +
            "</xs:all></xs:complexType>" +
            "<xs:complexType name='salesInvoice--type'><xs:all><xs:element name='total' type='xs:decimal'/></xs:all></xs:complexType>" +
            "</xs:schema>";

        [Fact]
        public void SageSource_ReadsAKindPageByPage_AndSageDestinationCreatesTheRowsInOneBatch()
        {
            using (var server = new SageSDataServer.SageSDataServer("sage", "secret", "accounts50", "GCRM", "-", Schema))
            {
                foreach (var a in new[] { new[] { "Acme", "Leeds" }, new[] { "Bolt", "York" }, new[] { "Crane", "Hull" } })
                    server.Add("tradingAccounts", new XElement(Contract + "tradingAccount", new XElement(Contract + "name", a[0]), new XElement(Contract + "city", a[1])));
                var package = new Package();
                package.LoadFromXML(
                    "<Package Name='p'><Connection Name='sage' Type='" + SecurityElement.Escape(typeof(SageConnectionManager).AssemblyQualifiedName) + "' " +
                    "ConnectionString='ServerHost=" + server.Host + ";ApplicationName=accounts50;ContractName=GCRM;DataSet=-;ServerUser=sage;ServerPassword=secret;'/>" +
                    "<DataFlow Name='df'>" +
                    "<Component Name='src' Type='" + SecurityElement.Escape(typeof(SageSource).AssemblyQualifiedName) + "' Reinitialize='false'>" +
                    "<Property Name='Entity' Value='tradingAccount'/><Property Name='BatchSize' Value='2'/>" +
                    "<Property Name='QueryParameters' Value=\"where=$key ge '1001'\"/><Connection Manager='sage'/></Component>" +
                    "<Component Name='dst' Type='" + SecurityElement.Escape(typeof(SageDestination).AssemblyQualifiedName) + "' Reinitialize='false'>" +
                    "<Property Name='DestinationEntity' Value='tradingAccount'/><Connection Manager='sage'/></Component></DataFlow></Package>", null);

                // Running it stops at the licence check the manager makes before it hands out the connection.
                Assert.Equal(DTSExecResult.Failure, package.Execute());

                // Behind the check: the manager's connection, connected as the components' AcquireConnections keep it.
                var manager = (SageConnectionManager)package.Connections["sage"].InnerObject;
                var connection = (WelreRio.Sage.IConnection)typeof(SageConnectionManager).GetField("connection", Private).GetValue(manager);
                connection.Connect();
                Assert.Equal(new[] { "salesInvoice", "tradingAccount" }, connection.GetEntityList(0).OrderBy(n => n).ToArray());
                Assert.Equal(new[] { "tradingAccount" }, connection.GetEntityList(1));
                var pipe = (MainPipeClass)((TaskHost)package.Executables[0]).InnerObject;
                var srcDesign = pipe.ComponentMetaDataCollection[0].Instantiate();
                var source = (SageSource)srcDesign.GetType().GetField("Component", Private).GetValue(srcDesign);
                typeof(SageSource).GetField("_connection", Private).SetValue(source, connection);
                var dstDesign = pipe.ComponentMetaDataCollection[1].Instantiate();
                var destination = (SageDestination)dstDesign.GetType().GetField("Component", Private).GetValue(dstDesign);
                typeof(SageDestination).GetField("m_connection", Private).SetValue(destination, connection);

                // Designing: the source's output has the key and a column per value of the kind's schema type.
                srcDesign.ReinitializeMetaData();
                var output = pipe.ComponentMetaDataCollection[0].OutputCollection.Cast<IDTSOutput100>().First(o => !o.IsErrorOut);
                var columns = output.OutputColumnCollection.Cast<IDTSOutputColumn100>().ToDictionary(c => c.Name);
                Assert.Equal(new[] { "Key", "city", "name" }, columns.Keys.OrderBy(n => n, StringComparer.Ordinal).ToArray());
                Assert.Equal(60, columns["name"].Length);
                dstDesign.ReinitializeMetaData();
                var input = pipe.ComponentMetaDataCollection[1].InputCollection[0];
                pipe.PathCollection.New().AttachPathAndPropagateNotifications(output, input);
                var virtualInput = input.GetVirtualInput();
                var external = input.ExternalMetadataColumnCollection.Cast<IDTSExternalMetadataColumn100>().ToList();
                foreach (IDTSVirtualInputColumn100 column in virtualInput.VirtualInputColumnCollection)
                    if (column.Name != "Key" && external.Any(c => c.Name == column.Name))
                        dstDesign.MapInputColumn(input.ID, dstDesign.SetUsageType(input.ID, virtualInput, column.LineageID, DTSUsageType.UT_READONLY).ID,
                            external.First(c => c.Name == column.Name).ID);

                // Reading: pages of two records into the output's buffer, those whose key (1000, 1001, 1002) the where of its query
                // parameters keeps.
                var buffer = OutputBuffers.NewOutputBuffer(pipe, source, output);
                source.PrimeOutput(1, new[] { output.ID }, new[] { buffer });
                var rows = new List<string>();
                for (buffer.CurrentRow = 0; buffer.CurrentRow < buffer.RowCount; buffer.CurrentRow++)
                    rows.Add(buffer[output.OutputColumnCollection.Cast<IDTSOutputColumn100>().ToList().FindIndex(c => c.Name == "name")] + "");
                Assert.Equal(new[] { "Bolt", "Crane" }, rows.ToArray());

                // The destination takes an external column per value it can write, beside the key.
                Assert.Equal(new[] { "Key", "city", "name" }, external.Select(c => c.Name).OrderBy(n => n, StringComparer.Ordinal).ToArray());

                // Writing: ProcessInput copies the input buffer for the writer thread (QueueBuffer, through the stand-in's native
                // buffer), which creates the rows in one batch, each with a new key.
                typeof(PipelineComponent).GetProperty("BufferManager").SetValue(destination, pipe.BufferManager);
                var rowsIn = (PipelineBuffer)Activator.CreateInstance(typeof(PipelineBuffer), Private, null,
                    new[] { typeof(PipelineBuffer).GetField("Set", Private).GetValue(buffer), PipelineBufferMode.Input, output.ID, null }, null);
                rowsIn.SetEndOfRowset();
                destination.PreExecute();
                destination.ProcessInput(input.ID, rowsIn);
                destination.PostExecute();
                var stored = server.Records("tradingAccounts");
                Assert.Equal(new[] { "Acme", "Bolt", "Crane", "Bolt", "Crane" }, stored.Select(r => (string)r.Element(Contract + "name")).ToArray());
                Assert.Equal("Hull", (string)stored[4].Element(Contract + "city"));
                Assert.Equal(5, stored.Select(r => (string)r.Attribute(XNamespace.Get("http://schemas.sage.com/sdata/2008/1") + "key")).Distinct().Count());
            }
        }

        // A connection closed and set to another server reads there, also through the entity it handed out before.
        [Fact]
        public void SageConnection_ReconnectedToAnotherServer_ReadsFromIt()
        {
            using (var first = new SageSDataServer.SageSDataServer("sage", "secret", "accounts50", "GCRM", "-", Schema))
            using (var second = new SageSDataServer.SageSDataServer("sage", "secret", "accounts50", "GCRM", "-", Schema))
            {
                first.Add("tradingAccounts", new XElement(Contract + "tradingAccount", new XElement(Contract + "name", "Acme")));
                second.Add("tradingAccounts", new XElement(Contract + "tradingAccount", new XElement(Contract + "name", "Bolt")));
                var connection = NewConnection(first.Host);
                connection.DataSet = "-";
                connection.Connect();
                Assert.Equal(new[] { "Acme" }, Names(connection.GetEntity("tradingAccount")));

                ((IDisposable)connection).Dispose();
                connection.ServerHost = second.Host;
                connection.Connect();
                Assert.Equal(new[] { "Bolt" }, Names(connection.GetEntity("tradingAccount")));
            }
        }

        // An empty connection string keeps the settings made before, the virtual directory and dataset among them.
        [Fact]
        public void SageConnection_GivenAnEmptyConnectionString_KeepsItsSettings()
        {
            using (var server = new SageSDataServer.SageSDataServer("sage", "secret", "accounts50", "GCRM", "-", Schema))
            {
                server.Add("tradingAccounts", new XElement(Contract + "tradingAccount", new XElement(Contract + "name", "Acme")));
                var connection = NewConnection(server.Host);
                connection.GetType().GetProperty("ConnectionString").SetValue(connection, "");
                connection.Connect();
                Assert.Equal(new[] { "Acme" }, Names(connection.GetEntity("tradingAccount")));
            }
        }

        /// <summary>The runtime's Sage connection (internal; the manager makes it behind its licence check) to the host, as the
        /// stand-in's user of its accounts50 application and GCRM contract.</summary>
        static WelreRio.Sage.IConnection NewConnection(string host)
        {
            var connection = (WelreRio.Sage.IConnection)Activator.CreateInstance(typeof(SageConnectionManager).Assembly.GetType("WelreRio.Sage.Connection"), true);
            connection.ServerHost = host;
            connection.ApplicationName = "accounts50";
            connection.ContractName = "GCRM";
            connection.ServerUser = "sage";
            connection.ServerPassword = "secret";
            return connection;
        }

        static string[] Names(WelreRio.Sage.IEntity entity)
        {
            var names = new List<string>();
            var rows = entity.Read(string.Empty, 10);
            while (rows.MoveNext())
                names.Add(entity.GetPropertyValue(rows.Current, "name"));
            return names.ToArray();
        }
    }
}
