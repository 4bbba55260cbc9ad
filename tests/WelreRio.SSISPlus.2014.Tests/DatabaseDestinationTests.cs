using System;
using System.Data.Odbc;
using System.IO;
using System.Linq;
using System.Security;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;
using WelreRio.SqlServer.SSIS;
using Xunit;
using DataType = Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType;

namespace WelreRio.SSISPlus.Tests
{
    /// <summary>A database-to-database data flow over the SQLite3 ODBC driver (Debian: unixodbc, libsqliteodbc).</summary>
    public class DatabaseDestinationTests
    {
        static void Execute(string db, string sql)
        {
            using (var connection = new OdbcConnection("Driver=SQLite3;Database=" + db))
            {
                connection.Open();
                using (var command = connection.CreateCommand())
                {
                    command.CommandText = sql;
                    command.ExecuteNonQuery();
                }
            }
        }

        [Fact]
        public void DatabaseSourceToOdbcDestination_DesignsFromBothTables_AndTheRunIsRefusedWithoutLicence()
        {
            var db = Path.Combine(Path.GetTempPath(), "dbflow-" + Guid.NewGuid().ToString("N") + ".db");
            Execute(db, "CREATE TABLE people (id INTEGER, name VARCHAR(20)); INSERT INTO people VALUES (1, 'Ann');");
            Execute(db, "CREATE TABLE target (id INTEGER, name VARCHAR(20));");
            var package = new Package();
            package.LoadFromXML(
                "<Package Name='p'>" +
                "<Connection Name='db' Type='ADO.NET:" + SecurityElement.Escape(typeof(OdbcConnection).AssemblyQualifiedName) + "' ConnectionString='Driver=SQLite3;Database=" + SecurityElement.Escape(db) + "'/>" +
                "<DataFlow Name='df'>" +
                "<Component Name='src' Type='" + SecurityElement.Escape(typeof(DatabaseSource).AssemblyQualifiedName) + "'><Property Name='TableOrView' Value='people'/><Connection Manager='db'/></Component>" +
                "<Component Name='dst' Type='" + SecurityElement.Escape(typeof(OdbcDestination).AssemblyQualifiedName) + "'><Property Name='DestinationTable' Value='target'/><Connection Manager='db'/>" +
                "</Component>" +
                "<Path From='src' To='dst'/></DataFlow></Package>", null);

            // Designing the flow reads the source table's columns into the source's output and the target table's into the destination's input.
            var flow = ((MainPipe)((TaskHost)package.Executables[0]).InnerObject).ComponentMetaDataCollection;
            var output = flow[0].OutputCollection.Cast<IDTSOutput100>().First(o => !o.IsErrorOut);
            var columns = output.OutputColumnCollection.Cast<IDTSOutputColumn100>().ToDictionary(c => c.Name);
            Assert.Equal(new[] { "id", "name" }, columns.Keys.ToArray());
            Assert.Equal(DataType.DT_I4, columns["id"].DataType);
            Assert.Equal(20, columns["name"].Length);
            var input = flow[1].InputCollection[0];
            var external = input.ExternalMetadataColumnCollection.Cast<IDTSExternalMetadataColumn100>().ToList();
            Assert.Equal(new[] { "id", "name" }, external.Select(c => c.Name).ToArray());

            // As the designer does after the table is chosen: every column of the path goes to the target column of its name.
            var design = flow[1].Instantiate();
            var virtualInput = input.GetVirtualInput();
            foreach (IDTSVirtualInputColumn100 column in virtualInput.VirtualInputColumnCollection)
                design.MapInputColumn(input.ID, design.SetUsageType(input.ID, virtualInput, column.LineageID, DTSUsageType.UT_READONLY).ID,
                    external.First(c => c.Name == column.Name).ID);

            // Running it stops at the licence check, before any row reaches the target.
            Assert.Equal(DTSExecResult.Failure, package.Execute());
            using (var connection = new OdbcConnection("Driver=SQLite3;Database=" + db))
            {
                connection.Open();
                using (var command = connection.CreateCommand())
                {
                    command.CommandText = "SELECT COUNT(*) FROM target";
                    Assert.Equal(0, Convert.ToInt32(command.ExecuteScalar()));
                }
            }
        }
    }
}
