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
    /// <summary>The Salesforce source over the loopback partner SOAP service (stubs/SalesforceServer).</summary>
    public class SforceTests
    {
        const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;

        [Fact]
        public void SforceSource_SignsInThroughItsManager_DesignsFromDescribe_AndReadsEveryPage()
        {
            using (var server = new SalesforceServer.SalesforceServer("ann@example.com", "secret"))
            {
                server.AddObject("Account", "001", new[] { "Name", "string", "xsd:string", "80" }, new[] { "NumberOfEmployees", "int", "xsd:int", "0" });
                server.Insert("Account", new Dictionary<string, string> { { "Name", "Acme" }, { "NumberOfEmployees", "10" } });
                server.Insert("Account", new Dictionary<string, string> { { "Name", "Globex" } });
                server.Insert("Account", new Dictionary<string, string> { { "Name", "Initech" }, { "NumberOfEmployees", "30" } });
                var package = new Package();
                package.LoadFromXML(
                    "<Package Name='p'>" +
                    "<Connection Name='sf' Type='" + SecurityElement.Escape(typeof(SforceConnectionManager).AssemblyQualifiedName) + "' " +
                    "ConnectionString='URL=" + server.LoginUrl + ";User=ann@example.com;RetainSameConnection=True;'><Property Name='ServerPassword' Value='secret'/></Connection>" +
                    "<DataFlow Name='df'><Component Name='src' Type='" + SecurityElement.Escape(typeof(SforceSource).AssemblyQualifiedName) + "' Reinitialize='false'>" +
                    "<Property Name='Object' Value='Account'/><Property Name='BatchSize' Value='2'/><Connection Manager='sf'/></Component></DataFlow></Package>", null);

                // Running it stops at the licence check the manager makes before it hands out the connection.
                Assert.Equal(DTSExecResult.Failure, package.Execute());

                // Behind the check: the connection the manager hands out, signed in, as the source's AcquireConnections keeps it.
                var manager = (SforceConnectionManager)package.Connections["sf"].InnerObject;
                var connection = (SforceConnection)typeof(SforceConnectionManager).GetField("connection", Private).GetValue(manager);
                var pipe = (MainPipeClass)((TaskHost)package.Executables[0]).InnerObject;
                var md = pipe.ComponentMetaDataCollection[0];
                var design = md.Instantiate();
                var source = (SforceSource)design.GetType().GetField("Component", Private).GetValue(design);
                typeof(SforceSource).GetField("_conn", Private).SetValue(source, connection);
                typeof(SforceSource).GetField("_bind", Private).SetValue(source, connection.Connect());

                // Designing makes a column per field the object describes.
                design.ReinitializeMetaData();
                var output = md.OutputCollection[0];
                var columns = output.OutputColumnCollection.Cast<IDTSOutputColumn100>().ToDictionary(c => c.Name);
                Assert.Equal(new[] { "Id", "Name", "NumberOfEmployees" }, columns.Keys.ToArray());
                Assert.Equal(DataType.DT_WSTR, columns["Name"].DataType);
                Assert.Equal(80, columns["Name"].Length);
                Assert.Equal(DataType.DT_I4, columns["NumberOfEmployees"].DataType);

                // Reading: the query's first page of two, then queryMore for the rest, into the buffer of the output (attached downstream).
                pipe.PathCollection.New().AttachPathAndPropagateNotifications(output, pipe.ComponentMetaDataCollection.New().InputCollection.New());
                var buffer = OutputBuffers.NewOutputBuffer(pipe, source, output);
                source.PreExecute();
                source.PrimeOutput(1, new[] { output.ID }, new[] { buffer });
                var rows = new List<string>();
                int name = Array.IndexOf(columns.Keys.ToArray(), "Name"), employees = Array.IndexOf(columns.Keys.ToArray(), "NumberOfEmployees");
                for (buffer.CurrentRow = 0; buffer.CurrentRow < buffer.RowCount; buffer.CurrentRow++)
                    rows.Add(buffer[name] + ":" + (buffer.IsNull(employees) ? "null" : buffer[employees].ToString()));
                Assert.Equal(new[] { "Acme:10", "Globex:null", "Initech:30" }, rows.ToArray());
                Assert.True(buffer.EndOfRowset);
            }
        }

    }
}
