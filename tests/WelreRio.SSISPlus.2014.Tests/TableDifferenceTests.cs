using System;
using System.Linq;
using System.Reflection;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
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
        // the inputs' sort order, the other column compared, every output chosen) of the component between the upstream
        // outputs new (its name column of the given length) and old, and a buffer for each of its outputs.
        static Flow<TableDifference> Configured(out IDTSOutput100 newSide, out IDTSOutput100 oldSide, out IDTSOutput100[] outputs, out PipelineBuffer[] buffers,
            int newNameLength = 20)
        {
            var flow = new Flow<TableDifference>("", "");
            newSide = Upstream(flow.Pipe, "new", newNameLength);
            oldSide = Upstream(flow.Pipe, "old");
            flow.Pipe.PathCollection.New().AttachPathAndPropagateNotifications(newSide, flow.Md.InputCollection[0]);
            flow.Pipe.PathCollection.New().AttachPathAndPropagateNotifications(oldSide, flow.Md.InputCollection[1]);
            var configuration = new TableDifference.Configuration(flow.Md, true);
            foreach (var outputFlow in configuration.OutputFlows)
                outputFlow.Selected = true;
            configuration.Save();

            outputs = flow.Md.OutputCollection.Cast<IDTSOutput100>().ToArray();
            buffers = outputs.Select(o => OutputBuffers.NewOutputBuffer(flow.Pipe, flow.Component, o)).ToArray();
            return flow;
        }

        // Behind the licence check, the configured component reads the rows of both inputs.
        [Fact]
        public void TableDifference_SendsEachRowToNewDeletedUnchangedOrUpdated_ByItsKey()
        {
            var flow = Configured(out var newSide, out var oldSide, out var outputs, out var buffers);
            var newRows = Input(flow.Pipe, flow.Component, newSide, new object[] { 1, "Ann" }, new object[] { 2, "Bobby" }, new object[] { 4, "Dee" });
            var oldRows = Input(flow.Pipe, flow.Component, oldSide, new object[] { 1, "Ann" }, new object[] { 2, "Bob" }, new object[] { 3, "Cy" });
            flow.Component.PreExecute();
            flow.Component.PrimeOutput(outputs.Length, outputs.Select(o => o.ID).ToArray(), buffers);
            flow.Component.ProcessInput(flow.Md.InputCollection[0].ID, newRows);
            flow.Component.ProcessInput(flow.Md.InputCollection[1].ID, oldRows);
            flow.Component.PostExecute();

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
            var flow = Configured(out var newSide, out var oldSide, out var outputs, out var buffers, newNameLength: 40);
            var newRows = new[] { new object[] { 1, new string('x', 30) }, new object[] { 3, "Ann" }, new object[] { 5, "Dee" } }
                .Select(row => Input(flow.Pipe, flow.Component, newSide, false, row)).ToArray();
            var oldRows = new[] { new object[] { 2, "Bob" }, new object[] { 4, "Cy" }, new object[] { 6, "Eve" } }
                .Select(row => Input(flow.Pipe, flow.Component, oldSide, false, row)).ToArray();
            flow.Component.PreExecute();
            flow.Component.PrimeOutput(outputs.Length, outputs.Select(o => o.ID).ToArray(), buffers);
            var reading = System.Threading.Tasks.Task.Run(() =>
            {
                for (int i = 0; i < newRows.Length; i++)
                {
                    flow.Component.ProcessInput(flow.Md.InputCollection[0].ID, newRows[i]);
                    flow.Component.ProcessInput(flow.Md.InputCollection[1].ID, oldRows[i]);
                }
            });

            Assert.True(reading.Wait(TimeSpan.FromSeconds(30)), "ProcessInput still waits for the failed comparison");
            Assert.IsType<DoesNotFitBufferException>(Assert.Throws<Exception>(() => flow.Component.PostExecute()).InnerException);
        }
    }
}
