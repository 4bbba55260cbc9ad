using System;
using System.Collections.Generic;
using System.Data.Odbc;
using System.IO;
using System.Security;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;
using WelreRio.SqlServer.SSIS;
using Xunit;

namespace WelreRio.SSISPlus.Tests
{
    /// <summary>
    /// The Teradata source and the Sybase destination over an ODBC connection to a SQLite file (Debian: libsqliteodbc), as
    /// the runner joins them. No Teradata or Sybase server or client is here: a run goes as far as its loader.
    /// </summary>
    public class TeradataSybaseTests
    {
        /// <summary>A data flow with the component on an ODBC connection to a SQLite file holding an "orders" table; run, it
        /// stops at the component's licence check. Returns the component's design-time side.</summary>
        static IDTSDesigntimeComponent100 Load<T>(string db, string tableProperty, out T component)
        {
            using (var connection = new OdbcConnection("Driver=SQLite3;Database=" + db))
            {
                connection.Open();
                using (var command = connection.CreateCommand())
                {
                    command.CommandText = "CREATE TABLE orders (name VARCHAR(40), qty INTEGER)";
                    command.ExecuteNonQuery();
                }
            }
            var package = new Package();
            package.LoadFromXML("<Package Name='p'>" +
                "<Connection Name='db' Type='ADO.NET:" + SecurityElement.Escape(typeof(OdbcConnection).AssemblyQualifiedName) + "' ConnectionString='Driver=SQLite3;Database=" + SecurityElement.Escape(db) + "'/>" +
                "<DataFlow Name='df'><Component Name='c' Type='" + SecurityElement.Escape(typeof(T).AssemblyQualifiedName) + "' Reinitialize='false'>" +
                "<Property Name='" + tableProperty + "' Value='orders'/><Connection Manager='db'/></Component></DataFlow></Package>", null);
            Assert.Equal(DTSExecResult.Failure, package.Execute());
            component = QlikViewTests.Component<T>(package, 0, out var design);
            return design;
        }

        [Fact]
        public void TeradataSource_ReadsTheTablesColumns_ThenStopsBuildingTheLoader()
        {
            string db = Path.Combine(Path.GetTempPath(), "td-" + Guid.NewGuid().ToString("N") + ".db");
            try
            {
                var design = Load(db, "Table", out TeradataSource source);
                design.AcquireConnections(null);
                design.ReinitializeMetaData();
                var output = source.ComponentMetaData.OutputCollection[0];
                var names = new List<string>();
                foreach (IDTSOutputColumn100 c in output.OutputColumnCollection)
                    names.Add(c.Name);
                Assert.Equal(new[] { "name", "qty" }, names.ToArray());

                // Execution builds the Teradata loader from the connection: it first reads the connection's "OleDbConnection"
                // property, which an ODBC connection does not have, and on that failure releases the loader as a COM object,
                // which the loader's stand-in is not; so the loader's Init (the logon) is not reached.
                var e = Assert.Throws<ArgumentException>(() => source.PreExecute());
                Assert.Contains("GetTdCopy", e.StackTrace);
                design.ReleaseConnections();
            }
            finally
            {
                File.Delete(db);
            }
        }

        [Fact]
        public void SybaseDestination_StopsAtTheAseBulkCopy_OfAnotherClientsConnection()
        {
            string db = Path.Combine(Path.GetTempPath(), "ase-" + Guid.NewGuid().ToString("N") + ".db");
            try
            {
                // Its metadata query ("SELECT TOP 1 * FROM ...") is ASE's SQL, which SQLite does not take: the run goes on
                // with the connection alone.
                var design = Load(db, "DestinationTable", out SybaseDestination destination);
                design.AcquireConnections(null);

                // Execution loads the bulk copy of the ASE client that made the connection; an ODBC connection has none.
                var e = Assert.ThrowsAny<Exception>(() => destination.PreExecute());
                Assert.Equal("Unable to load native ASE Bulk Copy module from ADO.NET ASE driver.", e.Message);
                design.ReleaseConnections();
            }
            finally
            {
                File.Delete(db);
            }
        }
    }
}
