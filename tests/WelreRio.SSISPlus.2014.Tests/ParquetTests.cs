using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;
using ParquetSharp;
using WelreRio.SqlServer.SSIS;
using Xunit;
using DataType = Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType;

namespace WelreRio.SSISPlus.Tests
{
    /// <summary>The Parquet source and destination, checked against files ParquetSharp (the package the Parquet.Net stand-in hands on to) writes and reads.</summary>
    public class ParquetTests
    {
        const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;

        static string TempFile(string name)
        {
            return Path.Combine(Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "parquet-" + Guid.NewGuid().ToString("N"))).FullName, name);
        }

        // Designing the flow gives a column per field of the file's schema; the run stops at the licence; behind the
        // check the source's own reader gives the rows back, NULL included.
        [Fact]
        public void ParquetSource_TakesItsColumnsFromTheFile_AndItsReaderReadsTheRows()
        {
            var file = TempFile("people.parquet");
            var columns = new Column[] { new Column<int?>("id"), new Column<string>("name"), new Column<decimal?>("amount", LogicalType.Decimal(18, 2)) };
            using (var writer = new ParquetSharp.ParquetFileWriter(file, columns))
            {
                using (var rowGroup = writer.AppendRowGroup())
                {
                    using (var ids = rowGroup.NextColumn().LogicalWriter<int?>()) ids.WriteBatch(new int?[] { 1, 2 });
                    using (var names = rowGroup.NextColumn().LogicalWriter<string>()) names.WriteBatch(new[] { "Ann", null });
                    using (var amounts = rowGroup.NextColumn().LogicalWriter<decimal?>()) amounts.WriteBatch(new decimal?[] { 12.5m, 3m });
                }
                writer.Close();
            }
            var package = new Package();
            package.LoadFromXML(
                "<Package Name='p'><Connection Name='f' Type='FILE' ConnectionString='" + SecurityElement.Escape(file) + "'/>" +
                "<DataFlow Name='df'><Component Name='src' Type='" + SecurityElement.Escape(typeof(ParquetSource).AssemblyQualifiedName) + "'>" +
                "<Connection Manager='f'/></Component></DataFlow></Package>", null);

            var md = ((MainPipe)((TaskHost)package.Executables[0]).InnerObject).ComponentMetaDataCollection[0];
            var designed = md.OutputCollection.Cast<IDTSOutput100>().First(o => !o.IsErrorOut).OutputColumnCollection.Cast<IDTSOutputColumn100>().ToDictionary(c => c.Name, c => c.DataType);
            Assert.Equal(DataType.DT_I4, designed["id"]);
            Assert.Equal(DataType.DT_WSTR, designed["name"]);
            Assert.Equal(DataType.DT_NUMERIC, designed["amount"]);
            Assert.Equal(DTSExecResult.Failure, package.Execute());

            var design = md.Instantiate();
            var source = (ParquetSource)design.GetType().GetField("Component", Private).GetValue(design);
            var rows = source.DataFileHelper.GetDataFileReaderInstance(file).ReadData()
                .Select(r => string.Join("|", r.DataFields.Select(f => f.ColumnName + "=" + (f.Value ?? "null")))).ToArray();
            Assert.Equal(new[] { "id=1|name=Ann|amount=12.5", "id=2|name=null|amount=3" }, rows);
        }

        // The run stops at the licence, before any file is written; behind the check, an attached input gives the schema
        // and the rows go out through the direct buffer writer as one row group of typed, nullable columns.
        [Fact]
        public void ParquetDestination_WritesTheInputRowsAsTypedColumns()
        {
            var file = TempFile("staff.parquet");
            var package = new Package();
            package.LoadFromXML(
                "<Package Name='p'><Connection Name='f' Type='FILE' ConnectionString='" + SecurityElement.Escape(file) + "'/>" +
                "<DataFlow Name='df'><Component Name='dst' Type='" + SecurityElement.Escape(typeof(ParquetDestination).AssemblyQualifiedName) + "' Reinitialize='false'>" +
                "<Connection Manager='f'/></Component></DataFlow></Package>", null);
            Assert.Equal(DTSExecResult.Failure, package.Execute());
            Assert.False(File.Exists(file));

            var pipe = (MainPipeClass)((TaskHost)package.Executables[0]).InnerObject;
            var md = pipe.ComponentMetaDataCollection[0];
            var design = md.Instantiate();
            var destination = (ParquetDestination)design.GetType().GetField("Component", Private).GetValue(design);
            var upstream = pipe.ComponentMetaDataCollection.New().OutputCollection.New();
            foreach (var name in new[] { "Name", "Age" })
            {
                var column = upstream.OutputColumnCollection.New();
                column.Name = name;
                column.SetDataTypeProperties(name == "Name" ? DataType.DT_WSTR : DataType.DT_I4, name == "Name" ? 50 : 0, 0, 0, 0);
            }
            pipe.PathCollection.New().AttachPathAndPropagateNotifications(upstream, md.InputCollection[0]);
            // Each upstream column is selected and mapped to the external column of its name, as the destination's editor does.
            var mainInput = md.InputCollection[0];
            var virtualInput = mainInput.GetVirtualInput();
            foreach (IDTSVirtualInputColumn100 upstreamColumn in virtualInput.VirtualInputColumnCollection)
            {
                var column = design.SetUsageType(mainInput.ID, virtualInput, upstreamColumn.LineageID, DTSUsageType.UT_READONLY);
                column.ExternalMetadataColumnID = mainInput.ExternalMetadataColumnCollection.Cast<IDTSExternalMetadataColumn100>().Single(e => e.Name == column.Name).ID;
            }
            var rows = OutputBuffers.NewOutputBuffer(pipe, destination, upstream);
            foreach (var person in new[] { new object[] { "Ann", 31 }, new object[] { "Bob", null } })
            {
                rows.AddRow();
                rows[0] = person[0];
                if (person[1] == null) rows.SetNull(1); else rows[1] = person[1];
            }
            var input = (PipelineBuffer)Activator.CreateInstance(typeof(PipelineBuffer), Private, null, new[] { typeof(PipelineBuffer).GetField("Set", Private).GetValue(rows), PipelineBufferMode.Input, upstream.ID, null }, null);

            destination.AcquireConnections(null);
            destination.PreExecute();
            destination.ProcessInput(mainInput.ID, input);
            destination.PostExecute();

            using (var reader = new ParquetSharp.ParquetFileReader(file))
            using (var rowGroup = reader.RowGroup(0))
            {
                Assert.Equal(1, reader.FileMetaData.NumRowGroups);
                Assert.Equal(new[] { "Ann", "Bob" }, rowGroup.Column(0).LogicalReader<string>().ReadAll(2));
                Assert.Equal(new int?[] { 31, null }, rowGroup.Column(1).LogicalReader<int?>().ReadAll(2));
            }
        }

        // With the Variable destination type and an Object variable, the rows go out through an in-memory stream that the
        // variable holds; the stream gives a whole Parquet file back once the destination is done.
        [Fact]
        public void ParquetDestination_WritesTheInputRowsToAStreamInAnObjectVariable()
        {
            var flow = new Flow<ParquetDestination>("<Connection Name='f' Type='FILE' ConnectionString='unused.parquet'/>", "<Connection Manager='f'/>");
            flow.Package.Variables.Add("Output", false, "User", null);
            flow.Design.SetComponentProperty("DestinationType", DataFileDestination.DataFileDestinationType.Variable);
            flow.Design.SetComponentProperty("DestinationVariable", "User::Output");

            flow.Write(flow.Input(new[] { "Name:DT_WSTR:50" }, new object[] { "Ann" }, new object[] { "Bob" }));

            var written = new MemoryStream();
            ((Stream)flow.Package.Variables["User::Output"].Value).CopyTo(written);
            written.Position = 0;
            using (var reader = new ParquetSharp.ParquetFileReader(written))
            using (var rowGroup = reader.RowGroup(0))
                Assert.Equal(new[] { "Ann", "Bob" }, rowGroup.Column(0).LogicalReader<string>().ReadAll(2));
        }
    }
}
