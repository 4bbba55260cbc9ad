using System;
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
    /// <summary>Table Difference comparing an old and a new input, sorted by their key, into its outputs.</summary>
    public class TableDifferenceTests
    {
        const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;

        static IDTSOutput100 Upstream(MainPipeClass pipe, string name, int nameLength = 20)
        {
            var output = pipe.ComponentMetaDataCollection.New().OutputCollection.New();
            output.Name = name;
            foreach (var column in new[] { "id", "name" })
            {
                var c = output.OutputColumnCollection.New();
                c.Name = column;
                c.SetDataTypeProperties(column == "id" ? DataType.DT_I4 : DataType.DT_WSTR, column == "id" ? 0 : nameLength, 0, 0, 0);
                c.SortKeyPosition = column == "id" ? 1 : 0;
            }
            return output;
        }

        static PipelineBuffer Input(MainPipeClass pipe, PipelineComponent component, IDTSOutput100 upstream, params object[][] rows)
        {
            return Input(pipe, component, upstream, true, rows);
        }

        static PipelineBuffer Input(MainPipeClass pipe, PipelineComponent component, IDTSOutput100 upstream, bool last, params object[][] rows)
        {
            var buffer = OutputBuffers.NewOutputBuffer(pipe, component, upstream);
            foreach (var row in rows)
            {
                buffer.AddRow();
                buffer[0] = row[0];
                buffer[1] = row[1];
            }
            var input = (PipelineBuffer)Activator.CreateInstance(typeof(PipelineBuffer), Private, null,
                new[] { typeof(PipelineBuffer).GetField("Set", Private).GetValue(buffer), PipelineBufferMode.Input, upstream.ID, null }, null);
            if (last)
                input.SetEndOfRowset();
            return input;
        }

        // The run stops at the licence check of its validation. Behind it: the editor's configuration (the key taken from
        // the inputs' sort order, the other column compared, every output chosen), then the rows of both inputs.
        [Fact]
        public void TableDifference_SendsEachRowToNewDeletedUnchangedOrUpdated_ByItsKey()
        {
            var package = new Package();
            package.LoadFromXML("<Package Name='p'><DataFlow Name='df'><Component Name='td' Reinitialize='false' Type='" +
                SecurityElement.Escape(typeof(TableDifference).AssemblyQualifiedName) + "'/></DataFlow></Package>", null);
            Assert.Equal(DTSExecResult.Failure, package.Execute());

            var pipe = (MainPipeClass)((TaskHost)package.Executables[0]).InnerObject;
            var md = pipe.ComponentMetaDataCollection[0];
            var design = md.Instantiate();
            var component = (TableDifference)design.GetType().GetField("Component", Private).GetValue(design);
            var newSide = Upstream(pipe, "new");
            var oldSide = Upstream(pipe, "old");
            pipe.PathCollection.New().AttachPathAndPropagateNotifications(newSide, md.InputCollection[0]);
            pipe.PathCollection.New().AttachPathAndPropagateNotifications(oldSide, md.InputCollection[1]);
            var configuration = new TableDifference.Configuration(md, true);
            foreach (var flow in configuration.OutputFlows)
                flow.Selected = true;
            configuration.Save();

            var outputs = md.OutputCollection.Cast<IDTSOutput100>().ToArray();
            var buffers = outputs.Select(o => OutputBuffers.NewOutputBuffer(pipe, component, o)).ToArray();
            var newRows = Input(pipe, component, newSide, new object[] { 1, "Ann" }, new object[] { 2, "Bobby" }, new object[] { 4, "Dee" });
            var oldRows = Input(pipe, component, oldSide, new object[] { 1, "Ann" }, new object[] { 2, "Bob" }, new object[] { 3, "Cy" });
            component.PreExecute();
            component.PrimeOutput(outputs.Length, outputs.Select(o => o.ID).ToArray(), buffers);
            component.ProcessInput(md.InputCollection[0].ID, newRows);
            component.ProcessInput(md.InputCollection[1].ID, oldRows);
            component.PostExecute();

            var written = outputs.Select((o, i) => o.Name + ": " + string.Join(", ", ServiceComponentsTests.Rows(buffers[i]))).ToArray();
            Assert.Equal(new[] { "Updated 10: 2|Bobby", "New: 4|Dee", "Deleted: 3|Cy", "Unchanged: 1|Ann" }, written.Take(4).ToArray());
            // The difference log names the changed column of the updated row with its old and new value.
            Assert.StartsWith("DiffLog: 1|1|name|False|Bob|Bobby|", written[4]);
        }

        // The comparison fails on the first row (a new name longer than the outputs' column, which is the old input's)
        // while both inputs are still loading; the inputs' next buffers fill both caches past their pause size. Reading
        // must not wait for a comparison that has ended: the run ends with the comparison's error.
        [Fact]
        public void TableDifference_StopsPausingTheInputs_WhenTheComparisonFails()
        {
            var package = new Package();
            package.LoadFromXML("<Package Name='p'><DataFlow Name='df'><Component Name='td' Reinitialize='false' Type='" +
                SecurityElement.Escape(typeof(TableDifference).AssemblyQualifiedName) + "'/></DataFlow></Package>", null);
            Assert.Equal(DTSExecResult.Failure, package.Execute());

            var pipe = (MainPipeClass)((TaskHost)package.Executables[0]).InnerObject;
            var md = pipe.ComponentMetaDataCollection[0];
            var design = md.Instantiate();
            var component = (TableDifference)design.GetType().GetField("Component", Private).GetValue(design);
            var newSide = Upstream(pipe, "new", 40);
            var oldSide = Upstream(pipe, "old");
            pipe.PathCollection.New().AttachPathAndPropagateNotifications(newSide, md.InputCollection[0]);
            pipe.PathCollection.New().AttachPathAndPropagateNotifications(oldSide, md.InputCollection[1]);
            var configuration = new TableDifference.Configuration(md, true);
            foreach (var flow in configuration.OutputFlows)
                flow.Selected = true;
            configuration.Save();

            var outputs = md.OutputCollection.Cast<IDTSOutput100>().ToArray();
            var buffers = outputs.Select(o => OutputBuffers.NewOutputBuffer(pipe, component, o)).ToArray();
            var newRows = new[] { new object[] { 1, new string('x', 30) }, new object[] { 3, "Ann" }, new object[] { 5, "Dee" } }
                .Select(row => Input(pipe, component, newSide, false, row)).ToArray();
            var oldRows = new[] { new object[] { 2, "Bob" }, new object[] { 4, "Cy" }, new object[] { 6, "Eve" } }
                .Select(row => Input(pipe, component, oldSide, false, row)).ToArray();
            component.PreExecute();
            component.PrimeOutput(outputs.Length, outputs.Select(o => o.ID).ToArray(), buffers);
            var reading = System.Threading.Tasks.Task.Run(() =>
            {
                for (int i = 0; i < newRows.Length; i++)
                {
                    component.ProcessInput(md.InputCollection[0].ID, newRows[i]);
                    component.ProcessInput(md.InputCollection[1].ID, oldRows[i]);
                }
            });

            Assert.True(reading.Wait(TimeSpan.FromSeconds(30)), "ProcessInput still waits for the failed comparison");
            Assert.IsType<DoesNotFitBufferException>(Assert.Throws<Exception>(() => component.PostExecute()).InnerException);
        }
    }
}
