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
            // The install folder that the setup step registers, whose Hyper API folder (named by a hidden string, which the
            // stand-in returns as "S" and its key) holds the engine library; a .hyper file then goes through the Hyper API.
            Directory.CreateDirectory(Path.Combine(Utils.GetInstallFolder(), "S-516247205"));
            File.WriteAllBytes(Path.Combine(Utils.GetInstallFolder(), "S-516247205", "DuckDb.dll"), new byte[0]);
            string file = Path.Combine(Path.GetTempPath(), "tableau-" + Guid.NewGuid().ToString("N") + ".hyper");
            try
            {
                var writing = Load(file,
                    "<Component Name='rows' Type='" + SecurityElement.Escape(typeof(QlikViewTests.RowsSource).AssemblyQualifiedName) + "' Reinitialize='false'/>" +
                    "<Component Name='dst' Type='" + SecurityElement.Escape(typeof(TableauDestination).AssemblyQualifiedName) + "' Reinitialize='false'>" +
                    "<Property Name='DestinationTable' Value='orders'/><Connection Manager='tde'/></Component><Path From='rows' To='dst'/>");

                // Behind the check: the upstream rows reach the destination's input and go to the extract's table.
                var destination = QlikViewTests.Component<TableauDestination>(writing, 1, out var dstDesign);
                int inputId = ((MainPipeClass)((TaskHost)writing.Executables[0]).InnerObject).ComponentMetaDataCollection[1].InputCollection[0].ID;
                var input = QlikViewTests.Rows(writing, destination, new object[] { "Apples", 3, 0.5 }, new object[] { "Pears", null, 1.25 });
                dstDesign.AcquireConnections(null);
                destination.PreExecute();
                destination.ProcessInput(inputId, input);
                destination.PostExecute();
                dstDesign.ReleaseConnections();

                // The source: a column per column of the table, then its rows.
                var reading = Load(file, "<Component Name='src' Type='" + SecurityElement.Escape(typeof(TableauSource).AssemblyQualifiedName) + "' Reinitialize='false'>" +
                    "<Property Name='SourceTable' Value='orders'/><Connection Manager='tde'/></Component>");
                var source = QlikViewTests.Component<TableauSource>(reading, 0, out var srcDesign);
                var srcPipe = (MainPipeClass)((TaskHost)reading.Executables[0]).InnerObject;
                srcDesign.AcquireConnections(null);
                srcDesign.ReinitializeMetaData();
                var srcOutput = srcPipe.ComponentMetaDataCollection[0].OutputCollection[0];
                var names = new List<string>();
                foreach (IDTSOutputColumn100 c in srcOutput.OutputColumnCollection)
                    names.Add(c.Name + ":" + c.DataType);
                Assert.Equal(new[] { "Name:DT_WSTR", "Price:DT_R8", "Qty:DT_I4" }, names.ToArray());
                var read = OutputBuffers.NewOutputBuffer(srcPipe, source, srcOutput);
                source.PreExecute();
                source.PrimeOutput(1, new[] { srcOutput.ID }, new[] { read });
                srcDesign.ReleaseConnections();
                Assert.Equal(new[] { "Apples|3|0.5", "Pears|null|1.25" }, QlikViewTests.Read(read));

                // Updating: a row per key sets the other columns of the rows whose key matches.
                input = QlikViewTests.Rows(writing, destination, new object[] { "Pears", 7, 2.5 });
                dstDesign.SetComponentProperty("Action", TableauDestination.ActionTypes.Update);
                dstDesign.SetComponentProperty("PrimaryKeys", "Name");
                dstDesign.AcquireConnections(null);
                destination.PreExecute();
                destination.ProcessInput(inputId, input);
                destination.PostExecute();
                dstDesign.ReleaseConnections();
                srcDesign.AcquireConnections(null);
                read = OutputBuffers.NewOutputBuffer(srcPipe, source, srcOutput);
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
            Directory.CreateDirectory(Path.Combine(Utils.GetInstallFolder(), "S-516247205"));
            File.WriteAllBytes(Path.Combine(Utils.GetInstallFolder(), "S-516247205", "DuckDb.dll"), new byte[0]);
            string file = Path.Combine(Path.GetTempPath(), "tableau-" + Guid.NewGuid().ToString("N") + ".hyper");
            try
            {
                var writing = Load(file,
                    "<Component Name='rows' Type='" + SecurityElement.Escape(typeof(EventsSource).AssemblyQualifiedName) + "' Reinitialize='false'/>" +
                    "<Component Name='dst' Type='" + SecurityElement.Escape(typeof(TableauDestination).AssemblyQualifiedName) + "' Reinitialize='false'>" +
                    "<Property Name='DestinationTable' Value='events'/><Connection Manager='tde'/></Component><Path From='rows' To='dst'/>");
                var destination = QlikViewTests.Component<TableauDestination>(writing, 1, out var dstDesign);
                int inputId = ((MainPipeClass)((TaskHost)writing.Executables[0]).InnerObject).ComponentMetaDataCollection[1].InputCollection[0].ID;
                var input = QlikViewTests.Rows(writing, destination, new object[] { "Launch", new DateTime(2024, 5, 6, 7, 8, 9) });
                dstDesign.AcquireConnections(null);
                destination.PreExecute();
                destination.ProcessInput(inputId, input);
                destination.PostExecute();
                dstDesign.ReleaseConnections();

                var reading = Load(file, "<Component Name='src' Type='" + SecurityElement.Escape(typeof(TableauSource).AssemblyQualifiedName) + "' Reinitialize='false'>" +
                    "<Property Name='SourceTable' Value='events'/><Connection Manager='tde'/></Component>");
                var source = QlikViewTests.Component<TableauSource>(reading, 0, out var srcDesign);
                var srcPipe = (MainPipeClass)((TaskHost)reading.Executables[0]).InnerObject;
                srcDesign.AcquireConnections(null);
                srcDesign.ReinitializeMetaData();
                var srcOutput = srcPipe.ComponentMetaDataCollection[0].OutputCollection[0];
                Assert.Equal(Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_DBTIMESTAMP, srcOutput.OutputColumnCollection["At"].DataType);
                var read = OutputBuffers.NewOutputBuffer(srcPipe, source, srcOutput);
                source.PreExecute();
                source.PrimeOutput(1, new[] { srcOutput.ID }, new[] { read });
                srcDesign.ReleaseConnections();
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
            Directory.CreateDirectory(Path.Combine(Utils.GetInstallFolder(), "S-516247205"));
            File.WriteAllBytes(Path.Combine(Utils.GetInstallFolder(), "S-516247205", "DuckDb.dll"), new byte[0]);
            string file = Path.Combine(Path.GetTempPath(), "tableau-" + Guid.NewGuid().ToString("N") + ".hyper");
            File.WriteAllText(file, "<database><schema name='public'/><schema name='sales'><table name='orders'>" +
                "<column name='Name' type='Text'/><row><v>Apples</v></row></table></schema></database>");
            try
            {
                var reading = Load(file, "<Component Name='src' Type='" + SecurityElement.Escape(typeof(TableauSource).AssemblyQualifiedName) + "' Reinitialize='false'>" +
                    "<Property Name='SourceTable' Value='sales.orders'/><Connection Manager='tde'/></Component>");
                var source = QlikViewTests.Component<TableauSource>(reading, 0, out var srcDesign);
                var srcPipe = (MainPipeClass)((TaskHost)reading.Executables[0]).InnerObject;
                srcDesign.AcquireConnections(null);
                srcDesign.ReinitializeMetaData();
                var srcOutput = srcPipe.ComponentMetaDataCollection[0].OutputCollection[0];
                var read = OutputBuffers.NewOutputBuffer(srcPipe, source, srcOutput);
                source.PreExecute();
                source.PrimeOutput(1, new[] { srcOutput.ID }, new[] { read });
                srcDesign.ReleaseConnections();
                Assert.Equal(new[] { "Apples" }, ServiceComponentsTests.Rows(read));
            }
            finally
            {
                File.Delete(file);
            }
        }
    }
}
