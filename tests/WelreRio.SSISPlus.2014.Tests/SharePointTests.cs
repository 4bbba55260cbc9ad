using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Security;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;
using WelreRio.SqlServer.SSIS;
using Xunit;
using DataType = Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType;

namespace WelreRio.SSISPlus.Tests
{
    /// <summary>The SharePoint source and destination over the loopback Lists web service (stubs/SharePointServer).</summary>
    public class SharePointTests
    {
        const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;

        [Fact]
        public void SharePointListToList_ConnectsThroughTheManager_DesignsFromBothLists_ReadsEveryPage_AndCreatesTheItems()
        {
            using (var server = new SharePointServer.SharePointServer())
            {
                var fields = new[] { new[] { "Title", "Title", "Text", "255" }, new[] { "Hours_x0020_Spent", "Hours Spent", "Number", null } };
                server.AddList("Tasks", fields);
                server.AddList("Archive", fields);
                server.AddItem("Tasks", new Dictionary<string, string> { { "Title", "Plan" }, { "Hours_x0020_Spent", "1.5" } });
                server.AddItem("Tasks", new Dictionary<string, string> { { "Title", "Build" } });
                server.AddItem("Tasks", new Dictionary<string, string> { { "Title", "Ship" }, { "Hours_x0020_Spent", "3" } });
                var package = new Package();
                package.LoadFromXML(
                    "<Package Name='p'>" +
                    "<Connection Name='sp' Type='" + SecurityElement.Escape(typeof(SharePointConnectionManager).AssemblyQualifiedName) + "' " +
                    "ConnectionString='deploymentType=Premise;serverHost=" + server.SiteUrl + ";retainSameConnection=True;'/>" +
                    "<DataFlow Name='df'><Component Name='src' Type='" + SecurityElement.Escape(typeof(SharePointSource).AssemblyQualifiedName) + "' Reinitialize='false'>" +
                    "<Property Name='InputList' Value='Tasks'/><Property Name='BatchSize' Value='2'/><Connection Manager='sp'/></Component>" +
                    "<Component Name='dst' Type='" + SecurityElement.Escape(typeof(SharePointDestination).AssemblyQualifiedName) + "' Reinitialize='false'>" +
                    "<Property Name='DestinationList' Value='Archive'/><Property Name='BatchSize' Value='2'/><Connection Manager='sp'/></Component>" +
                    "<Path From='src' To='dst'/></DataFlow></Package>", null);

                // Running it stops at the licence check the manager makes before it hands out the connection.
                Assert.Equal(DTSExecResult.Failure, package.Execute());

                // Behind the check: the manager's retained connection, connected, as each component's AcquireConnections keeps it.
                var manager = (SharePointConnectionManager)package.Connections["sp"].InnerObject;
                var connection = (WelreRio.SharePoint.IConnection)typeof(SharePointConnectionManager).GetField("m_connection", Private).GetValue(manager);
                connection.Connect();
                var pipe = (MainPipeClass)((TaskHost)package.Executables[0]).InnerObject;
                var srcMd = pipe.ComponentMetaDataCollection[0];
                var srcDesign = srcMd.Instantiate();
                var source = (SharePointSource)srcDesign.GetType().GetField("Component", Private).GetValue(srcDesign);
                typeof(SharePointSource).GetField("listsEx", Private).SetValue(source, connection.GetService(WelreRio.SharePoint.ServiceTypes.List));
                typeof(SharePointSource).GetField("spConnection", Private).SetValue(source, connection);
                var dstMd = pipe.ComponentMetaDataCollection[1];
                var dstDesign = dstMd.Instantiate();
                var destination = (SharePointDestination)dstDesign.GetType().GetField("Component", Private).GetValue(dstDesign);
                typeof(SharePointDestination).GetField("lists", Private).SetValue(destination, connection.GetService(WelreRio.SharePoint.ServiceTypes.List));
                typeof(SharePointDestination).GetField("connection", Private).SetValue(destination, connection);

                // Designing: the source gets a column per field of its list (the view's fields first, then the rest);
                // the destination an external column per field it can write (ID is read-only).
                srcDesign.ReinitializeMetaData();
                var output = srcMd.OutputCollection[0];
                var columns = output.OutputColumnCollection.Cast<IDTSOutputColumn100>().ToDictionary(c => c.Name);
                Assert.Equal(new[] { "Title", "Hours Spent", "ID" }, columns.Keys.ToArray());
                Assert.Equal(DataType.DT_WSTR, columns["Title"].DataType);
                Assert.Equal(255, columns["Title"].Length);
                Assert.Equal(DataType.DT_R8, columns["Hours Spent"].DataType);
                Assert.Equal(DataType.DT_I4, columns["ID"].DataType);
                dstDesign.ReinitializeMetaData();
                var input = dstMd.InputCollection[0];
                var external = input.ExternalMetadataColumnCollection.Cast<IDTSExternalMetadataColumn100>().ToList();
                Assert.Equal(new[] { "Hours Spent", "Title" }, external.Select(c => c.Name).OrderBy(n => n).ToArray());
                // As the designer does: each column of the path goes to the list field of its name.
                var virtualInput = input.GetVirtualInput();
                foreach (IDTSVirtualInputColumn100 column in virtualInput.VirtualInputColumnCollection)
                    if (external.Any(c => c.Name == column.Name))
                        dstDesign.MapInputColumn(input.ID, dstDesign.SetUsageType(input.ID, virtualInput, column.LineageID, DTSUsageType.UT_READONLY).ID,
                            external.First(c => c.Name == column.Name).ID);

                // Reading: pages of two items, following the paging position, into the buffer of the output.
                var buffer = OutputBuffers.NewOutputBuffer(pipe, source, output);
                source.PreExecute();
                source.PrimeOutput(1, new[] { output.ID }, new[] { buffer });
                var rows = new List<string>();
                for (buffer.CurrentRow = 0; buffer.CurrentRow < buffer.RowCount; buffer.CurrentRow++)
                    rows.Add(buffer[2] + ":" + buffer[0] + ":" + (buffer.IsNull(1) ? "null" : buffer[1].ToString()));
                Assert.Equal(new[] { "1:Plan:1.5", "2:Build:null", "3:Ship:3" }, rows.ToArray());
                Assert.True(buffer.EndOfRowset);

                // Writing: those rows reach the destination's input and go to the other list in batches of two new items.
                typeof(PipelineComponent).GetProperty("BufferManager").SetValue(destination, pipe.BufferManager);
                var set = typeof(PipelineBuffer).GetField("Set", Private).GetValue(buffer);
                var inputBuffer = (PipelineBuffer)Activator.CreateInstance(typeof(PipelineBuffer), Private, null, new object[] { set, PipelineBufferMode.Input, output.ID, null }, null);
                destination.PreExecute();
                destination.ProcessInput(input.ID, inputBuffer);
                Assert.Equal(new[] { "1:Plan:1.5", "2:Build:", "3:Ship:3" },
                    server.ListItems("Archive").Select(i => i["ID"] + ":" + i["Title"] + ":" + (i.ContainsKey("Hours_x0020_Spent") ? i["Hours_x0020_Spent"] : "")).ToArray());
            }
        }

    }
}
