using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Security;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;
using Xunit;
using DataType = Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType;

namespace WelreRio.SSISPlus.Tests
{
    /// <summary>A data-flow component of a package loaded through the SSIS stand-in, driven behind its licence check.</summary>
    sealed class Flow<T> where T : PipelineComponent
    {
        const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;
        public readonly Package Package = new Package();
        public readonly MainPipeClass Pipe;
        public readonly IDTSComponentMetaData100 Md;
        public readonly IDTSDesigntimeComponent100 Design;
        public readonly T Component;

        /// <summary>Loads the package (connections, then one data flow holding the component of type T named c);
        /// running it stops at the licence check.</summary>
        public Flow(string connections, string component)
        {
            Package.LoadFromXML("<Package Name='p'>" + connections + "<DataFlow Name='df'><Component Name='c' Type='" +
                SecurityElement.Escape(typeof(T).AssemblyQualifiedName) + "' Reinitialize='false'>" + component + "</Component></DataFlow></Package>", null);
            Assert.Equal(DTSExecResult.Failure, Package.Execute());
            Pipe = (MainPipeClass)((TaskHost)Package.Executables[0]).InnerObject;
            Md = Pipe.ComponentMetaDataCollection[0];
            Design = Md.Instantiate();
            Component = (T)Design.GetType().GetField("Component", Private).GetValue(Design);
        }

        public void Set(string field, object value) { typeof(T).GetField(field, Private).SetValue(Component, value); }

        public static object Inner(Package package, string connection, string field)
        {
            var manager = package.Connections[connection].InnerObject;
            return manager.GetType().GetField(field, Private).GetValue(manager);
        }

        public static string Type<TT>() { return SecurityElement.Escape(typeof(TT).AssemblyQualifiedName); }

        /// <summary>Attaches an upstream output of the given columns ("Name:DT_WSTR:50") to the component's input, selects
        /// each column (mapped to the external column of its name when there is one) and returns the rows as the input's buffer.</summary>
        public PipelineBuffer Input(string[] columns, params object[][] rows) { return Input(Md.InputCollection[0], columns, rows); }

        public PipelineBuffer Input(IDTSInput100 input, string[] columns, params object[][] rows)
        {
            var upstream = Pipe.ComponentMetaDataCollection.New().OutputCollection.New();
            foreach (var spec in columns.Select(c => c.Split(':')))
            {
                var column = upstream.OutputColumnCollection.New();
                column.Name = spec[0];
                var type = (DataType)Enum.Parse(typeof(DataType), spec[1]);
                column.SetDataTypeProperties(type, spec.Length > 2 ? int.Parse(spec[2]) : 0, type == DataType.DT_NUMERIC ? 18 : 0, type == DataType.DT_NUMERIC ? 2 : 0, type == DataType.DT_STR ? 1252 : 0);
            }
            Pipe.PathCollection.New().AttachPathAndPropagateNotifications(upstream, input);
            var virtualInput = input.GetVirtualInput();
            foreach (IDTSVirtualInputColumn100 upstreamColumn in virtualInput.VirtualInputColumnCollection)
            {
                var column = Design.SetUsageType(input.ID, virtualInput, upstreamColumn.LineageID, DTSUsageType.UT_READONLY);
                var external = input.ExternalMetadataColumnCollection.Cast<IDTSExternalMetadataColumn100>().FirstOrDefault(e => e.Name == column.Name);
                if (external != null) column.ExternalMetadataColumnID = external.ID;
            }
            // The rows carry the upstream columns, then those of the component's outputs synchronous to the input (as the engine's buffer does).
            var setType = typeof(PipelineBuffer).Assembly.GetType("Microsoft.SqlServer.Dts.Pipeline.StoredRowSet");
            var set = Activator.CreateInstance(setType);
            var all = upstream.OutputColumnCollection.Cast<object>().Concat(Md.OutputCollection.Cast<IDTSOutput100>().Where(o => o.SynchronousInputID == input.ID)
                .SelectMany(o => o.OutputColumnCollection.Cast<object>())).ToArray();
            var bufferColumns = Array.CreateInstance(all[0].GetType(), all.Length);
            Array.Copy(all, bufferColumns, all.Length);
            setType.GetField("BufferId").SetValue(set, upstream.ID);
            setType.GetField("Columns").SetValue(set, bufferColumns);
            var manager = Pipe.BufferManager;
            ((System.Collections.IDictionary)manager.GetType().GetField("Sets", Private).GetValue(manager))[upstream.ID] = set;
            typeof(PipelineComponent).GetProperty("BufferManager").SetValue(Component, manager);
            var buffer = (PipelineBuffer)Activator.CreateInstance(typeof(PipelineBuffer), Private, null, new[] { set, PipelineBufferMode.Output, upstream.ID, null }, null);
            foreach (var row in rows)
            {
                buffer.AddRow();
                for (int i = 0; i < row.Length; i++)
                    if (row[i] == null) buffer.SetNull(i); else buffer[i] = row[i];
            }
            return (PipelineBuffer)Activator.CreateInstance(typeof(PipelineBuffer), Private, null, new[] { typeof(PipelineBuffer).GetField("Set", Private).GetValue(buffer), PipelineBufferMode.Input, upstream.ID, null }, null);
        }

        /// <summary>The value of the named column in the current row of the buffer.</summary>
        public static object Value(PipelineBuffer buffer, string column)
        {
            var set = typeof(PipelineBuffer).GetField("Set", Private).GetValue(buffer);
            var columns = (Array)set.GetType().GetField("Columns").GetValue(set);
            return buffer[Array.FindIndex(columns.Cast<IDTSOutputColumn100>().ToArray(), c => c.Name == column)];
        }

        /// <summary>Runs a step of the component; a failure names the errors it fired.</summary>
        void Run(Action step)
        {
            try { step(); }
            catch (PipelineComponentHResultException e) { throw new InvalidOperationException(string.Join("; ", (IEnumerable<string>)Pipe.GetType().GetField("DesignEvents", Private).GetValue(Pipe)), e); }
        }

        /// <summary>Runs the component over the rows of Input as the engine does.</summary>
        public void Write(PipelineBuffer rows, bool acquire = true)
        {
            if (acquire) Component.AcquireConnections(null);
            Component.PreExecute();
            Run(() => Component.ProcessInput(Md.InputCollection[0].ID, rows));
            Component.PostExecute();
            Component.ReleaseConnections();
        }

        /// <summary>Runs the source (its first output attached downstream) and gives the rows it puts into that output.</summary>
        public List<object[]> Read(int outputIndex = 0, bool acquire = true)
        {
            var output = Md.OutputCollection[outputIndex];
            Pipe.PathCollection.New().AttachPathAndPropagateNotifications(output, Pipe.ComponentMetaDataCollection.New().InputCollection.New());
            var buffer = OutputBuffers.NewOutputBuffer(Pipe, Component, output);
            if (acquire) Component.AcquireConnections(null);
            Component.PreExecute();
            Run(() => Component.PrimeOutput(1, new[] { output.ID }, new[] { buffer }));
            Component.PostExecute();
            Component.ReleaseConnections();
            var rows = new List<object[]>();
            int count = output.OutputColumnCollection.Count;
            for (buffer.CurrentRow = 0; buffer.CurrentRow < buffer.RowCount; buffer.CurrentRow++)
                rows.Add(Enumerable.Range(0, count).Select(i => buffer.IsNull(i) ? null : buffer[i] is BlobColumn b ? b.GetBlobData(0, (int)b.Length) : buffer[i]).ToArray());
            return rows;
        }
    }
}
