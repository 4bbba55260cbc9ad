using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;

namespace WelreRio.SSISPlus.Tests
{
    /// <summary>An output buffer of the SSIS stand-in's engine for a source driven behind the licence check.</summary>
    static class OutputBuffers
    {
        const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;

        public static PipelineBuffer NewOutputBuffer(MainPipeClass pipe, PipelineComponent component, IDTSOutput100 output)
        {
            var setType = typeof(PipelineBuffer).Assembly.GetType("Microsoft.SqlServer.Dts.Pipeline.StoredRowSet");
            var set = Activator.CreateInstance(setType);
            var outputColumns = output.OutputColumnCollection.Cast<object>().ToArray();
            var columns = Array.CreateInstance(outputColumns[0].GetType(), outputColumns.Length);
            Array.Copy(outputColumns, columns, outputColumns.Length);
            setType.GetField("BufferId").SetValue(set, output.ID);
            setType.GetField("Columns").SetValue(set, columns);
            var manager = pipe.BufferManager;
            ((IDictionary)manager.GetType().GetField("Sets", Private).GetValue(manager))[output.ID] = set;
            typeof(PipelineComponent).GetProperty("BufferManager").SetValue(component, manager);
            return (PipelineBuffer)Activator.CreateInstance(typeof(PipelineBuffer), Private, null, new object[] { set, PipelineBufferMode.Output, output.ID, null }, null);
        }
    }
}
