using System;
using System.Linq;
using System.Reflection;
using System.Security;
using System.Text;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;
using WelreRio.SqlServer.SSIS;
using Xunit;
using DataType = Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType;

namespace WelreRio.SSISPlus.Tests
{
    /// <summary>The Salesforce destination creating ContentVersion files over the loopback partner SOAP service (stubs/SalesforceServer).</summary>
    public class SforceContentVersionTests
    {
        const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;

        // The run stops at the licence check of the manager. Behind it, a row's file (a DT_IMAGE column) is read through the
        // destination's BlobStream over the input buffer and created as the version's base64 VersionData.
        [Fact]
        public void SforceDestination_CreatesAContentVersionFromTheRowsBlobColumn()
        {
            using (var server = new SalesforceServer.SalesforceServer("ann@example.com", "secret"))
            {
                server.AddObject("ContentVersion", "068", new[] { "Title", "string", "xsd:string", "80" },
                    new[] { "PathOnClient", "string", "xsd:string", "255" }, new[] { "VersionData", "base64", "xsd:base64Binary", "0" });
                var package = new Package();
                package.LoadFromXML(
                    "<Package Name='p'>" +
                    "<Connection Name='sf' Type='" + SecurityElement.Escape(typeof(SforceConnectionManager).AssemblyQualifiedName) + "' " +
                    "ConnectionString='URL=" + server.LoginUrl + ";User=ann@example.com;RetainSameConnection=True;'><Property Name='ServerPassword' Value='secret'/></Connection>" +
                    "<DataFlow Name='df'><Component Name='dst' Type='" + SecurityElement.Escape(typeof(SforceDestination).AssemblyQualifiedName) + "' Reinitialize='false'>" +
                    "<Property Name='DestinationObject' Value='ContentVersion'/><Connection Manager='sf'/></Component></DataFlow></Package>", null);
                Assert.Equal(DTSExecResult.Failure, package.Execute());

                // Behind the check: the manager's connection, signed in, as the destination's AcquireConnections keeps it.
                var manager = (SforceConnectionManager)package.Connections["sf"].InnerObject;
                var connection = (SforceConnection)typeof(SforceConnectionManager).GetField("connection", Private).GetValue(manager);
                var pipe = (MainPipeClass)((TaskHost)package.Executables[0]).InnerObject;
                var md = pipe.ComponentMetaDataCollection[0];
                var design = md.Instantiate();
                var destination = (SforceDestination)design.GetType().GetField("Component", Private).GetValue(design);
                typeof(SforceDestination).GetField("m_sforceConnection", Private).SetValue(destination, connection);
                typeof(SforceDestination).GetField("m_sforceService", Private).SetValue(destination, connection.Connect());
                design.ReinitializeMetaData();

                var upstream = pipe.ComponentMetaDataCollection.New().OutputCollection.New();
                foreach (var name in new[] { "Title", "PathOnClient", "VersionData" })
                {
                    var column = upstream.OutputColumnCollection.New();
                    column.Name = name;
                    column.SetDataTypeProperties(name == "VersionData" ? DataType.DT_IMAGE : DataType.DT_WSTR, name == "VersionData" ? 0 : 80, 0, 0, 0);
                }
                var input = md.InputCollection[0];
                pipe.PathCollection.New().AttachPathAndPropagateNotifications(upstream, input);
                var virtualInput = input.GetVirtualInput();
                var external = input.ExternalMetadataColumnCollection.Cast<IDTSExternalMetadataColumn100>().ToList();
                foreach (IDTSVirtualInputColumn100 column in virtualInput.VirtualInputColumnCollection)
                    design.MapInputColumn(input.ID, design.SetUsageType(input.ID, virtualInput, column.LineageID, DTSUsageType.UT_READONLY).ID,
                        external.First(c => c.Name == column.Name).ID);

                var file = Encoding.UTF8.GetBytes("Quarterly figures\n");
                var buffer = OutputBuffers.NewOutputBuffer(pipe, destination, upstream);
                buffer.AddRow();
                buffer[0] = "Q3";
                buffer[1] = "q3.txt";
                buffer.AddBlobData(2, file);
                var rows = (PipelineBuffer)Activator.CreateInstance(typeof(PipelineBuffer), Private, null,
                    new[] { typeof(PipelineBuffer).GetField("Set", Private).GetValue(buffer), PipelineBufferMode.Input, upstream.ID, null }, null);
                rows.SetEndOfRowset();
                destination.PreExecute();
                destination.ProcessInput(input.ID, rows);
                destination.PostExecute();

                var stored = server.Records("ContentVersion").Single();
                Assert.Equal("Q3", stored["Title"]);
                Assert.Equal("q3.txt", stored["PathOnClient"]);
                Assert.Equal(Convert.ToBase64String(file), stored["VersionData"]);
            }
        }
    }
}
