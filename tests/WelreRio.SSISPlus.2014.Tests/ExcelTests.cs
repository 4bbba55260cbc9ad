using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Security;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;
using NPOI.SS.UserModel;
using NPOI.XSSF.UserModel;
using WelreRio.SqlServer.SSIS;
using Xunit;
using DataType = Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType;

namespace WelreRio.SSISPlus.Tests
{
    /// <summary>The Excel family over workbooks written and read with NPOI.</summary>
    public class ExcelTests
    {
        const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;

        [Fact]
        public void ExcelSource_DesignsFromTheHeaderRow_AndReadsCellsAsTheyShow()
        {
            var workbook = new XSSFWorkbook();
            var sheet = workbook.CreateSheet("People");
            var dateStyle = workbook.CreateCellStyle();
            dateStyle.DataFormat = workbook.CreateDataFormat().GetFormat("yyyy-mm-dd");
            object[][] rows = { new object[] { "Name", "Age", "Hired" }, new object[] { "Ann", 31.0, new DateTime(2020, 1, 2) }, new object[] { "Bob", null, new DateTime(2021, 3, 4) } };
            for (int r = 0; r < rows.Length; r++)
            {
                var row = sheet.CreateRow(r);
                for (int c = 0; c < 3; c++)
                {
                    var value = rows[r][c];
                    if (value is string) row.CreateCell(c).SetCellValue((string)value);
                    else if (value is double) row.CreateCell(c).SetCellValue((double)value);
                    else if (value is DateTime) { var cell = row.CreateCell(c); cell.SetCellValue((DateTime)value); cell.CellStyle = dateStyle; }
                }
            }
            var path = Path.Combine(Path.GetTempPath(), "excelsource-" + Guid.NewGuid().ToString("N") + ".xlsx");
            using (var file = File.Create(path))
                workbook.Write(file);

            var package = new Package();
            package.LoadFromXML(
                "<Package Name='p'>" +
                "<Connection Name='xl' Type='" + SecurityElement.Escape(typeof(ExcelConnectionManager).AssemblyQualifiedName) + "'><Property Name='ExcelFilePath' Value='" + SecurityElement.Escape(path) + "'/></Connection>" +
                "<DataFlow Name='df'><Component Name='src' Type='" + SecurityElement.Escape(typeof(ExcelSource).AssemblyQualifiedName) + "' Reinitialize='false'>" +
                "<Property Name='Worksheet' Value='People'/><Property Name='Region' Value='1,1,-1,-1'/><Connection Manager='xl'/></Component></DataFlow></Package>", null);

            // Running it stops at the licence check the manager makes before it hands out the workbook.
            Assert.Equal(DTSExecResult.Failure, package.Execute());

            // Behind the check: the manager's workbook connection, opened, as the source's AcquireConnections keeps it.
            var manager = (ExcelConnectionManager)package.Connections["xl"].InnerObject;
            var connection = (IExcelConnection)typeof(ExcelConnectionManager).GetField("m_connection", Private).GetValue(manager);
            connection.Connect();
            var pipe = (MainPipeClass)((TaskHost)package.Executables[0]).InnerObject;
            var md = pipe.ComponentMetaDataCollection[0];
            var design = md.Instantiate();
            var source = (ExcelSource)design.GetType().GetField("Component", Private).GetValue(design);
            typeof(ExcelSource).GetField("_connection", Private).SetValue(source, connection);

            // Designing names a column after each header cell.
            design.ReinitializeMetaData();
            var output = md.OutputCollection.Cast<IDTSOutput100>().First(o => !o.IsErrorOut);
            Assert.Equal(new[] { "Name", "Age", "Hired" }, output.OutputColumnCollection.Cast<IDTSOutputColumn100>().Select(c => c.Name).ToArray());

            // Reading: the rows under the header, each cell as its number format shows it, an empty cell as NULL.
            pipe.PathCollection.New().AttachPathAndPropagateNotifications(output, pipe.ComponentMetaDataCollection.New().InputCollection.New());
            var buffer = OutputBuffers.NewOutputBuffer(pipe, source, output);
            source.PreExecute();
            source.PrimeOutput(1, new[] { output.ID }, new[] { buffer });
            var read = new List<string>();
            for (buffer.CurrentRow = 0; buffer.CurrentRow < buffer.RowCount; buffer.CurrentRow++)
                read.Add(string.Join("|", Enumerable.Range(0, 3).Select(c => buffer.IsNull(c) ? "null" : buffer[c].ToString())));
            Assert.Equal(new[] { "Ann|31|2020-01-02", "Bob|null|2021-03-04" }, read.ToArray());
            connection.Close();
        }

        [Fact]
        public void ExcelDestination_WritesTheHeaderAndTheRowsIntoANewWorkbook()
        {
            var path = Path.Combine(Path.GetTempPath(), "exceldestination-" + Guid.NewGuid().ToString("N") + ".xlsx");
            var package = new Package();
            package.LoadFromXML(
                "<Package Name='p'>" +
                "<Connection Name='xl' Type='" + SecurityElement.Escape(typeof(ExcelConnectionManager).AssemblyQualifiedName) + "'><Property Name='ExcelFilePath' Value='" + SecurityElement.Escape(path) + "'/></Connection>" +
                "<DataFlow Name='df'><Component Name='dst' Type='" + SecurityElement.Escape(typeof(ExcelDestination).AssemblyQualifiedName) + "' Reinitialize='false'>" +
                "<Property Name='Worksheet' Value='Staff'/><Connection Manager='xl'/></Component></DataFlow></Package>", null);

            // Running it stops at the licence check, before any workbook is written.
            Assert.Equal(DTSExecResult.Failure, package.Execute());
            Assert.False(File.Exists(path));

            // Behind the check: the manager's workbook connection, as the destination's AcquireConnections keeps it.
            var manager = (ExcelConnectionManager)package.Connections["xl"].InnerObject;
            var connection = (IExcelConnection)typeof(ExcelConnectionManager).GetField("m_connection", Private).GetValue(manager);
            connection.Connect();
            var pipe = (MainPipeClass)((TaskHost)package.Executables[0]).InnerObject;
            var md = pipe.ComponentMetaDataCollection[0];
            var design = md.Instantiate();
            var destination = (ExcelDestination)design.GetType().GetField("Component", Private).GetValue(design);
            typeof(ExcelDestination).GetField("_excel", Private).SetValue(destination, connection);

            // An upstream output of two columns feeds the destination's input (attaching selects every column).
            var upstream = pipe.ComponentMetaDataCollection.New().OutputCollection.New();
            foreach (var name in new[] { "Name", "Age" })
            {
                var column = upstream.OutputColumnCollection.New();
                column.Name = name;
                column.SetDataTypeProperties(name == "Name" ? DataType.DT_WSTR : DataType.DT_I4, name == "Name" ? 50 : 0, 0, 0, 0);
            }
            pipe.PathCollection.New().AttachPathAndPropagateNotifications(upstream, md.InputCollection[0]);
            var rows = OutputBuffers.NewOutputBuffer(pipe, destination, upstream);
            foreach (var person in new[] { new object[] { "Ann", 31 }, new object[] { "Bob", 42 } })
            {
                rows.AddRow();
                rows[0] = person[0];
                rows[1] = person[1];
            }
            var input = (PipelineBuffer)Activator.CreateInstance(typeof(PipelineBuffer), Private, null, new[] { typeof(PipelineBuffer).GetField("Set", Private).GetValue(rows), PipelineBufferMode.Input, upstream.ID, null }, null);

            destination.PreExecute();
            destination.ProcessInput(md.InputCollection[0].ID, input);
            destination.PostExecute();
            connection.Close();

            // The new workbook's one sheet takes the worksheet's name; the header row holds the column names.
            using (var file = File.OpenRead(path))
            {
                var written = new XSSFWorkbook(file);
                Assert.Equal(1, written.NumberOfSheets);
                var sheet = written.GetSheet("Staff");
                var cells = Enumerable.Range(0, 3).Select(r => sheet.GetRow(r).GetCell(0).StringCellValue + "|" + sheet.GetRow(r).GetCell(1).ToString()).ToArray();
                Assert.Equal(new[] { "Name|Age", "Ann|31", "Bob|42" }, cells);
                Assert.Equal(CellType.Numeric, sheet.GetRow(1).GetCell(1).CellType);
            }
        }

        [Fact]
        public void ExcelTask_DeleteRows_RemovesTheRowsAndMovesTheRestUp()
        {
            var workbook = new XSSFWorkbook();
            var sheet = workbook.CreateSheet("Data");
            for (int r = 0; r < 5; r++)
                sheet.CreateRow(r).CreateCell(0).SetCellValue("r" + (r + 1));
            var path = Path.Combine(Path.GetTempPath(), "exceltask-" + Guid.NewGuid().ToString("N") + ".xlsx");
            using (var file = File.Create(path))
                workbook.Write(file);

            var package = new Package();
            package.LoadFromXML(
                "<Package Name='p'>" +
                "<Connection Name='xl' Type='" + SecurityElement.Escape(typeof(ExcelConnectionManager).AssemblyQualifiedName) + "'><Property Name='ExcelFilePath' Value='" + SecurityElement.Escape(path) + "'/></Connection>" +
                "<Task Name='t' Type='" + SecurityElement.Escape(typeof(ExcelTask).AssemblyQualifiedName) + "'/></Package>", null);
            var task = (ExcelTask)((TaskHost)package.Executables[0]).InnerObject;
            task.ExcelConnection = "xl";
            task.Action = ExcelTask.ActionTypes.DeleteRows;
            task.Worksheet = "Data";
            task.Parameter1 = "2";
            task.Parameter2 = "2";

            // Running it stops at the licence check the manager makes before it hands out the workbook.
            Assert.Equal(DTSExecResult.Failure, package.Execute());

            // Behind the check: the action over the manager's workbook connection, saved at its end.
            var helper = (TaskHelper)typeof(ExcelTask).GetField("_helper", Private).GetValue(task);
            Assert.ThrowsAny<Exception>(() => helper.Init(package.Connections, package.VariableDispenser, null, null, true));
            var manager = (ExcelConnectionManager)package.Connections["xl"].InnerObject;
            var connection = (IExcelConnection)typeof(ExcelConnectionManager).GetField("m_connection", Private).GetValue(manager);
            connection.Connect();
            Assert.True((bool)typeof(ExcelTask).GetMethod("ExecuteAction", Private).Invoke(task, new object[] { connection }));
            connection.Close();

            using (var file = File.OpenRead(path))
            {
                var saved = new XSSFWorkbook(file).GetSheet("Data");
                Assert.Equal(new[] { "r1", "r4", "r5" }, Enumerable.Range(0, saved.LastRowNum + 1).Select(r => saved.GetRow(r).GetCell(0).StringCellValue).ToArray());
            }
        }

    }
}
