using System;
using System.Collections.Generic;
using System.IO;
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
    /// <summary>The QlikView destination writes a QVX file that the QlikView source reads back.</summary>
    public class QlikViewTests
    {
        const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;

        /// <summary>An upstream source of the data flow: one output with a text, an integer and a real column.</summary>
        public sealed class RowsSource : PipelineComponent
        {
            public override void ProvideComponentProperties()
            {
                var output = ComponentMetaData.OutputCollection.New();
                output.Name = "Rows";
                foreach (var c in new[] { Tuple.Create("Name", DataType.DT_WSTR, 40), Tuple.Create("Qty", DataType.DT_I4, 0), Tuple.Create("Price", DataType.DT_R8, 0) })
                {
                    var column = output.OutputColumnCollection.New();
                    column.Name = c.Item1;
                    column.SetDataTypeProperties(c.Item2, c.Item3, 0, 0, 0);
                }
            }
        }

        static Package Load(string file, string components)
        {
            var package = new Package();
            package.LoadFromXML("<Package Name='p'><Connection Name='qvx' Type='FILE' ConnectionString='" + SecurityElement.Escape(file) + "'/>" +
                "<DataFlow Name='df'>" + components + "</DataFlow></Package>", null);
            return package;
        }

        internal static T Component<T>(Package package, int index, out IDTSDesigntimeComponent100 design)
        {
            design = ((MainPipeClass)((TaskHost)package.Executables[0]).InnerObject).ComponentMetaDataCollection[index].Instantiate();
            return (T)design.GetType().GetField("Component", Private).GetValue(design);
        }

        /// <summary>The rows on the path from the package's first component (its upstream) to the destination, as its input buffer.</summary>
        internal static PipelineBuffer Rows(Package package, PipelineComponent destination, params object[][] rows)
        {
            var pipe = (MainPipeClass)((TaskHost)package.Executables[0]).InnerObject;
            var output = pipe.ComponentMetaDataCollection[0].OutputCollection[0];
            var buffer = OutputBuffers.NewOutputBuffer(pipe, Component<PipelineComponent>(package, 0, out _), output);
            foreach (var row in rows)
            {
                buffer.AddRow();
                for (int i = 0; i < row.Length; i++)
                    if (row[i] == null) buffer.SetNull(i); else buffer[i] = row[i];
            }
            typeof(PipelineComponent).GetProperty("BufferManager").SetValue(destination, pipe.BufferManager);
            var set = typeof(PipelineBuffer).GetField("Set", Private).GetValue(buffer);
            return (PipelineBuffer)Activator.CreateInstance(typeof(PipelineBuffer), Private, null, new object[] { set, PipelineBufferMode.Input, output.ID, null }, null);
        }

        /// <summary>A source's rows read back as "name|qty|price" (its columns come in name order: Name, Price, Qty).</summary>
        internal static string[] Read(PipelineBuffer read)
        {
            var got = new List<string>();
            for (read.CurrentRow = 0; read.CurrentRow < read.RowCount; read.CurrentRow++)
                got.Add(read[0] + "|" + (read.IsNull(2) ? "null" : read[2].ToString()) + "|" + Convert.ToString(read[1], System.Globalization.CultureInfo.InvariantCulture));
            return got.ToArray();
        }

        [Fact]
        public void QlikViewDestination_WritesAQvxFile_ThatTheQlikViewSourceReadsBack()
        {
            string file = Path.Combine(Path.GetTempPath(), "qv-" + Guid.NewGuid().ToString("N") + ".qvx");
            try
            {
                var writing = Load(file,
                    "<Component Name='rows' Type='" + SecurityElement.Escape(typeof(RowsSource).AssemblyQualifiedName) + "' Reinitialize='false'/>" +
                    "<Component Name='dst' Type='" + SecurityElement.Escape(typeof(QlikViewDestination).AssemblyQualifiedName) + "' Reinitialize='false'>" +
                    "<Property Name='SourceDescription' Value='orders'/><Connection Manager='qvx'/></Component><Path From='rows' To='dst'/>");

                // Running it stops at the destination's licence check.
                Assert.Equal(DTSExecResult.Failure, writing.Execute());
                Assert.False(File.Exists(file));

                // Behind the check: the rows of the upstream output reach the destination's input and go to the file.
                var destination = Component<QlikViewDestination>(writing, 1, out var dstDesign);
                var input = Rows(writing, destination, new object[] { "Apples", 3, 0.5 }, new object[] { "Pears", null, 1.25 });
                dstDesign.AcquireConnections(null);
                destination.PreExecute();
                destination.ProcessInput(((MainPipeClass)((TaskHost)writing.Executables[0]).InnerObject).ComponentMetaDataCollection[1].InputCollection[0].ID, input);
                destination.PostExecute();
                Assert.True(File.Exists(file));

                // The source has no licence check: from the runner it reads the file; then its columns and rows.
                var reading = Load(file, "<Component Name='src' Type='" + SecurityElement.Escape(typeof(QlikViewSource).AssemblyQualifiedName) + "'><Connection Manager='qvx'/></Component>");
                Assert.Equal(DTSExecResult.Success, reading.Execute());
                var source = Component<QlikViewSource>(reading, 0, out var srcDesign);
                var srcPipe = (MainPipeClass)((TaskHost)reading.Executables[0]).InnerObject;
                var srcOutput = srcPipe.ComponentMetaDataCollection[0].OutputCollection[0];
                var names = new List<string>();
                foreach (IDTSOutputColumn100 c in srcOutput.OutputColumnCollection)
                    names.Add(c.Name + ":" + c.DataType);
                Assert.Equal(new[] { "Name:DT_WSTR", "Price:DT_R8", "Qty:DT_I4" }, names.ToArray());
                var read = OutputBuffers.NewOutputBuffer(srcPipe, source, srcOutput);
                srcDesign.AcquireConnections(null);
                source.PreExecute();
                source.PrimeOutput(1, new[] { srcOutput.ID }, new[] { read });
                source.PostExecute();
                Assert.Equal(new[] { "Apples|3|0.5", "Pears|null|1.25" }, Read(read));
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
