using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Security;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;
using WelreRio.SqlServer.SSIS;
using Xunit;

namespace WelreRio.SSISPlus.Tests
{
    /// <summary>The Tableau destination writes an extract (Hyper API stand-in's file) that the Tableau source reads back.</summary>
    public class TableauTests
    {
        const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;

        static Package Load(string file, string components)
        {
            var package = new Package();
            package.LoadFromXML("<Package Name='p'><Connection Name='tde' Type='FILE' ConnectionString='" + SecurityElement.Escape(file) + "'/>" +
                "<DataFlow Name='df'>" + components + "</DataFlow></Package>", null);
            // Running it stops at the component's licence check.
            Assert.Equal(DTSExecResult.Failure, package.Execute());
            return package;
        }

        /// <summary>The install folder that the setup step registers gets the Hyper API folder (named by a hidden string, which the
        /// stand-in returns as "S" and its key) holding the engine library; the new .hyper file's path then goes through the Hyper API.</summary>
        static string HyperFile()
        {
            Directory.CreateDirectory(Path.Combine(Utils.GetInstallFolder(), "S-516247205"));
            File.WriteAllBytes(Path.Combine(Utils.GetInstallFolder(), "S-516247205", "DuckDb.dll"), new byte[0]);
            return Path.Combine(Path.GetTempPath(), "tableau-" + Guid.NewGuid().ToString("N") + ".hyper");
        }

        /// <summary>A package whose data flow takes the rows of an upstream of the given type to a Tableau destination of the file's table.</summary>
        static Package Writing(string file, Type upstream, string table)
        {
            return Load(file,
                "<Component Name='rows' Type='" + SecurityElement.Escape(upstream.AssemblyQualifiedName) + "' Reinitialize='false'/>" +
                "<Component Name='dst' Type='" + SecurityElement.Escape(typeof(TableauDestination).AssemblyQualifiedName) + "' Reinitialize='false'>" +
                "<Property Name='DestinationTable' Value='" + table + "'/><Connection Manager='tde'/></Component><Path From='rows' To='dst'/>");
        }

        /// <summary>The rows, on the path from the writing package's upstream, go through the destination (its second component) to the extract.</summary>
        static void Write(Package writing, TableauDestination destination, IDTSDesigntimeComponent100 design, params object[][] rows)
        {
            int inputId = ((MainPipeClass)((TaskHost)writing.Executables[0]).InnerObject).ComponentMetaDataCollection[1].InputCollection[0].ID;
            var input = QlikViewTests.Rows(writing, destination, rows);
            design.AcquireConnections(null);
            destination.PreExecute();
            destination.ProcessInput(inputId, input);
            destination.PostExecute();
            design.ReleaseConnections();
        }

        /// <summary>A Tableau source of the file's table, its connection acquired and its output's columns made from the table.</summary>
        static TableauSource Source(string file, string table, out IDTSDesigntimeComponent100 design, out MainPipeClass pipe, out IDTSOutput100 output)
        {
            var reading = Load(file, "<Component Name='src' Type='" + SecurityElement.Escape(typeof(TableauSource).AssemblyQualifiedName) + "' Reinitialize='false'>" +
                "<Property Name='SourceTable' Value='" + table + "'/><Connection Manager='tde'/></Component>");
            var source = QlikViewTests.Component<TableauSource>(reading, 0, out design);
            pipe = (MainPipeClass)((TaskHost)reading.Executables[0]).InnerObject;
            design.AcquireConnections(null);
            design.ReinitializeMetaData();
            output = pipe.ComponentMetaDataCollection[0].OutputCollection[0];
            return source;
        }

        /// <summary>The source's first run: its rows, after which its connection is released.</summary>
        static PipelineBuffer Read(TableauSource source, IDTSDesigntimeComponent100 design, MainPipeClass pipe, IDTSOutput100 output)
        {
            var read = OutputBuffers.NewOutputBuffer(pipe, source, output);
            source.PreExecute();
            source.PrimeOutput(1, new[] { output.ID }, new[] { read });
            design.ReleaseConnections();
            return read;
        }

        // Any file but .hyper goes to the older extract writer: a load that acquires the connection, reinitializes the metadata and
        // releases the writer (a COM object, as in the product) ends, and the run reaches the licence refusal.
        [Fact]
        public void TableauDestination_ReleasesTheExtractWriterAfterALoadThatAcquiresIt()
        {
            Load(Path.Combine(Path.GetTempPath(), "orders.tde"), "<Component Name='dst' Type='" + SecurityElement.Escape(typeof(TableauDestination).AssemblyQualifiedName) +
                "'><Property Name='DestinationTable' Value='orders'/><Connection Manager='tde'/></Component>");
        }

        [Fact]
        public void TableauDestination_WritesAndUpdatesAnExtract_ThatTheTableauSourceReadsBack()
        {
            string file = HyperFile();
            try
            {
                var writing = Writing(file, typeof(QlikViewTests.RowsSource), "orders");

                // Behind the check: the upstream rows reach the destination's input and go to the extract's table.
                var destination = QlikViewTests.Component<TableauDestination>(writing, 1, out var dstDesign);
                Write(writing, destination, dstDesign, new object[] { "Apples", 3, 0.5 }, new object[] { "Pears", null, 1.25 });

                // The source: a column per column of the table, then its rows.
                var source = Source(file, "orders", out var srcDesign, out var srcPipe, out var srcOutput);
                var names = new List<string>();
                foreach (IDTSOutputColumn100 c in srcOutput.OutputColumnCollection)
                    names.Add(c.Name + ":" + c.DataType);
                Assert.Equal(new[] { "Name:DT_WSTR", "Price:DT_R8", "Qty:DT_I4" }, names.ToArray());
                Assert.Equal(new[] { "Apples|3|0.5", "Pears|null|1.25" }, QlikViewTests.Read(Read(source, srcDesign, srcPipe, srcOutput)));

                // Updating: a row per key sets the other columns of the rows whose key matches.
                dstDesign.SetComponentProperty("Action", TableauDestination.ActionTypes.Update);
                dstDesign.SetComponentProperty("PrimaryKeys", "Name");
                Write(writing, destination, dstDesign, new object[] { "Pears", 7, 2.5 });
                srcDesign.AcquireConnections(null);
                var read = OutputBuffers.NewOutputBuffer(srcPipe, source, srcOutput);
                source.PrimeOutput(1, new[] { srcOutput.ID }, new[] { read });
                srcDesign.ReleaseConnections();
                Assert.Equal(new[] { "Apples|3|0.5", "Pears|7|2.5" }, QlikViewTests.Read(read));
            }
            finally
            {
                File.Delete(file);
            }
        }

        /// <summary>An upstream whose rows carry a name and a timestamp.</summary>
        public sealed class EventsSource : PipelineComponent
        {
            public override void ProvideComponentProperties()
            {
                var output = ComponentMetaData.OutputCollection.New();
                output.Name = "Events";
                var name = output.OutputColumnCollection.New();
                name.Name = "Name";
                name.SetDataTypeProperties(Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_WSTR, 40, 0, 0, 0);
                var at = output.OutputColumnCollection.New();
                at.Name = "At";
                at.SetDataTypeProperties(Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_DBTIMESTAMP, 0, 0, 0, 0);
            }
        }

        // A timestamp column of the input becomes a timestamp column of the .hyper table, which keeps each row's date and time.
        [Fact]
        public void TableauDestination_KeepsTheDateAndTimeOfATimestampColumn()
        {
            string file = HyperFile();
            try
            {
                var writing = Writing(file, typeof(EventsSource), "events");
                var destination = QlikViewTests.Component<TableauDestination>(writing, 1, out var dstDesign);
                Write(writing, destination, dstDesign, new object[] { "Launch", new DateTime(2024, 5, 6, 7, 8, 9) });

                var source = Source(file, "events", out var srcDesign, out var srcPipe, out var srcOutput);
                Assert.Equal(Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_DBTIMESTAMP, srcOutput.OutputColumnCollection["At"].DataType);
                var read = Read(source, srcDesign, srcPipe, srcOutput);
                // The source's columns come in name order: At, Name.
                read.CurrentRow = 0;
                Assert.Equal(new DateTime(2024, 5, 6, 7, 8, 9), read[0]);
            }
            finally
            {
                File.Delete(file);
            }
        }

        // A table picked as schema.table is read from that schema, not from a table of its name in the default one.
        [Fact]
        public void TableauSource_ReadsATableOfAnotherSchema()
        {
            string file = HyperFile();
            File.WriteAllText(file, "<database><schema name='public'/><schema name='sales'><table name='orders'>" +
                "<column name='Name' type='Text'/><row><v>Apples</v></row></table></schema></database>");
            try
            {
                var source = Source(file, "sales.orders", out var srcDesign, out var srcPipe, out var srcOutput);
                Assert.Equal(new[] { "Apples" }, ServiceComponentsTests.Rows(Read(source, srcDesign, srcPipe, srcOutput)));
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
