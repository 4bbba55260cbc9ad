using System;
using System.Collections;
using System.Collections.Generic;
using System.Data.Common;
using System.Data.Odbc;
using System.Linq;
using System.Reflection;
using System.Security;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;
using Npgsql;
using WelreRio.SqlServer.SSIS;
using Xunit;
using DataType = Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType;
using MappingMode = WelreRio.SqlServer.SSIS.DatabaseDestinationMappings.MappingMode;

namespace WelreRio.SSISPlus.Tests
{
    /// <summary>
    /// The Database Destination writing to PostgreSQL (Npgsql) and MariaDB (its ODBC driver) on loopback, as .ci/run
    /// starts them (Debian: postgresql, mariadb-server, odbc-mariadb). WELRERIO_PGPORT and WELRERIO_MYSQLPORT point
    /// the tests at servers on other ports (defaults 5432 and 3306).
    /// </summary>
    public class DatabaseDestinationWriteTests
    {
        const BindingFlags Private = BindingFlags.NonPublic | BindingFlags.Instance;

        /// <summary>The errors the destination fires, shown when a step throws.</summary>
        sealed class Errors : Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSComponentEvents100
        {
            public readonly List<string> Texts = new List<string>();
            public void FireError(int errorCode, string subComponent, string description, string helpFile, int helpContext, out bool cancel) { Texts.Add(description); cancel = false; }
            public void FireWarning(int warningCode, string subComponent, string description, string helpFile, int helpContext) { }
            public void FireInformation(int informationCode, string subComponent, string description, string helpFile, int helpContext, ref bool fireAgain) { }
            public void FireProgress(string progressDescription, int percentComplete, int progressCountLow, int progressCountHigh, string subComponent, ref bool fireAgain) { }
            public bool FireQueryCancel() => false;
            public void FireCustomEvent(string eventName, string eventText, ref object[] arguments, string subComponent, ref bool fireAgain) { }
            public void FireBreakpointHit(Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSBreakpointTarget100 breakpointTarget) { }
        }

        static string Port(string variable, string fallback) => Environment.GetEnvironmentVariable(variable) ?? fallback;

        static readonly string Postgres = "Host=127.0.0.1;Port=" + Port("WELRERIO_PGPORT", "5432") + ";Username=postgres;Database=postgres";
        static readonly string PostgresOdbc = "Driver={PostgreSQL Unicode};Server=127.0.0.1;Port=" + Port("WELRERIO_PGPORT", "5432") + ";Database=postgres;Uid=postgres";
        static readonly string MariaDb = "Driver={MariaDB Unicode};Server=127.0.0.1;Port=" + Port("WELRERIO_MYSQLPORT", "3306") + ";Database=welrerio;Uid=welrerio;Pwd=welrerio";

        static DbConnection Open(Type type, string connectionString)
        {
            var connection = (DbConnection)Activator.CreateInstance(type);
            connection.ConnectionString = connectionString;
            connection.Open();
            return connection;
        }

        static void Execute(Type type, string connectionString, string sql)
        {
            using (var connection = Open(type, connectionString))
            using (var command = connection.CreateCommand())
            {
                command.CommandText = sql;
                command.ExecuteNonQuery();
            }
        }

        static string[] Rows(Type type, string connectionString, string table)
        {
            var rows = new List<string>();
            using (var connection = Open(type, connectionString))
            using (var command = connection.CreateCommand())
            {
                command.CommandText = "SELECT id, name FROM " + table + " ORDER BY id";
                using (var reader = command.ExecuteReader())
                    while (reader.Read())
                        rows.Add(reader.GetValue(0) + "=" + reader.GetValue(1));
            }
            return rows.ToArray();
        }

        /// <summary>
        /// A package with the destination on the table; the run stops at the licence. Behind the check, the editor's
        /// steps (table, action, batch size, mappings: id as the key, name as the value) and the runtime's calls write
        /// the rows. Returns the rows the destination sent to its error output.
        /// </summary>
        static List<object[]> Write(Type connectionType, string connectionString, string table, DatabaseDestination.ActionTypes action,
            int batchSize, bool redirectErrors, DataType nameType, params object[][] rows)
        {
            var package = new Package();
            package.LoadFromXML(
                "<Package Name='p'><Connection Name='db' Type='ADO.NET:" + SecurityElement.Escape(connectionType.AssemblyQualifiedName) +
                "' ConnectionString='" + SecurityElement.Escape(connectionString) + "'/>" +
                "<DataFlow Name='df'><Component Name='dst' Type='" + SecurityElement.Escape(typeof(DatabaseDestination).AssemblyQualifiedName) +
                "' Reinitialize='false'><Connection Manager='db'/></Component></DataFlow></Package>", null);
            Assert.Equal(DTSExecResult.Failure, package.Execute());

            var pipe = (MainPipeClass)((TaskHost)package.Executables[0]).InnerObject;
            var md = pipe.ComponentMetaDataCollection[0];
            var design = md.Instantiate();
            design.SetComponentProperty(DatabaseDestination.Consts.Table, table);
            design.SetComponentProperty(DatabaseDestination.Consts.Action, action);
            design.SetComponentProperty(DatabaseDestination.Consts.BatchSize, batchSize);
            design.AcquireConnections(null);
            design.ReinitializeMetaData();
            design.ReleaseConnections();

            var upstream = pipe.ComponentMetaDataCollection.New().OutputCollection.New();
            foreach (var name in new[] { "id", "name" })
            {
                var column = upstream.OutputColumnCollection.New();
                column.Name = name;
                column.SetDataTypeProperties(name == "id" ? DataType.DT_I4 : nameType, name == "id" ? 0 : 20, 0, 0, name == "id" || nameType == DataType.DT_WSTR ? 0 : 1252);
            }
            var mainInput = md.InputCollection[0];
            pipe.PathCollection.New().AttachPathAndPropagateNotifications(upstream, mainInput);
            if (redirectErrors)
                mainInput.ErrorRowDisposition = DTSRowDisposition.RD_RedirectRow;
            // Attaching the path maps every column by name; as the editor does, id stays the only key and the only
            // column not updated.
            var mappings = DatabaseDestinationMappingsUI.GetUIMappings(md);
            mappings.UnmapColumns(action, MappingMode.WhereMappings, "name", "name");
            mappings.UnmapColumns(action, MappingMode.UpdateMappings, "id", "id");
            mappings.SaveUIMappings(action);

            var destination = (DatabaseDestination)design.GetType().GetField("Component", Private).GetValue(design);
            var buffer = OutputBuffers.NewOutputBuffer(pipe, destination, upstream);
            // As the engine lays it out, the destination's error output columns are part of the input's buffer.
            var bufferSet = typeof(PipelineBuffer).GetField("Set", Private).GetValue(buffer);
            var errorColumns = md.OutputCollection.Cast<IDTSOutput100>().Single(o => o.IsErrorOut).OutputColumnCollection.Cast<object>();
            var allColumns = upstream.OutputColumnCollection.Cast<object>().Concat(errorColumns).ToArray();
            var columns = Array.CreateInstance(allColumns[0].GetType(), allColumns.Length);
            Array.Copy(allColumns, columns, allColumns.Length);
            bufferSet.GetType().GetField("Columns").SetValue(bufferSet, columns);
            foreach (var row in rows)
            {
                buffer.AddRow();
                buffer[0] = row[0];
                if (row[1] == null) buffer.SetNull(1); else buffer[1] = row[1];
            }
            var set = typeof(PipelineBuffer).GetField("Set", Private).GetValue(buffer);
            var input = (PipelineBuffer)Activator.CreateInstance(typeof(PipelineBuffer), Private, null, new[] { set, PipelineBufferMode.Input, upstream.ID, null }, null);
            input.SetEndOfRowset();

            var errors = new Errors();
            pipe.Events = errors;
            destination.AcquireConnections(null);
            try
            {
                destination.PreExecute();
                destination.ProcessInput(mainInput.ID, input);
                destination.PostExecute();
            }
            catch (Exception e)
            {
                throw new Exception(string.Join(Environment.NewLine, errors.Texts), e);
            }
            finally
            {
                destination.ReleaseConnections();
            }

            // The rows the destination directed to its error output.
            var errorOutput = md.OutputCollection.Cast<IDTSOutput100>().Single(o => o.IsErrorOut).ID;
            var stored = (IList)set.GetType().GetField("Rows").GetValue(set);
            var redirected = new List<object[]>();
            foreach (var row in stored)
            {
                var targets = (List<int>)row.GetType().GetField("Targets").GetValue(row);
                if (targets != null && targets.Contains(errorOutput))
                    redirected.Add((object[])row.GetType().GetField("Values").GetValue(row));
            }
            return redirected;
        }

        /// <summary>Update, upsert and delete by key row by row, then a key violation sent to the error output.</summary>
        static void UpdateUpsertDelete(Type type, string connectionString, string table)
        {
            Write(type, connectionString, table, DatabaseDestination.ActionTypes.Update, 1, false, DataType.DT_WSTR,
                new object[] { 2, "Bobby" }, new object[] { 9, "Nobody" });
            Assert.Equal(new[] { "1=Ann", "2=Bobby", "3=Cy" }, Rows(type, connectionString, table));

            Write(type, connectionString, table, DatabaseDestination.ActionTypes.Upsert, 1, false, DataType.DT_WSTR,
                new object[] { 3, "Cyril" }, new object[] { 4, "Dee" });
            Assert.Equal(new[] { "1=Ann", "2=Bobby", "3=Cyril", "4=Dee" }, Rows(type, connectionString, table));

            Write(type, connectionString, table, DatabaseDestination.ActionTypes.Delete, 1, false, DataType.DT_WSTR,
                new object[] { 1, null }, new object[] { 4, null });
            Assert.Equal(new[] { "2=Bobby", "3=Cyril" }, Rows(type, connectionString, table));

            // The second row breaks the key: with redirection the others are written and it goes to the error output.
            var redirected = Write(type, connectionString, table, DatabaseDestination.ActionTypes.Insert, 1, true, DataType.DT_WSTR,
                new object[] { 5, "Eve" }, new object[] { 2, "Twice" }, new object[] { 6, "Fay" });
            Assert.Equal(new[] { "2=Bobby", "3=Cyril", "5=Eve", "6=Fay" }, Rows(type, connectionString, table));
            Assert.Equal(new object[] { 2 }, redirected.Select(r => r[0]).ToArray());
        }

        // Inserted in batches of two through Npgsql's binary import; the row-by-row actions through psqlODBC.
        [Fact]
        public void PostgreSql_BulkInsert_ThenUpdateUpsertDeleteByKey_AndAKeyViolationIsRedirected()
        {
            Execute(typeof(NpgsqlConnection), Postgres, "DROP TABLE IF EXISTS dd_people");
            Execute(typeof(NpgsqlConnection), Postgres, "CREATE TABLE dd_people (id bigint PRIMARY KEY, name varchar(20))");
            Write(typeof(NpgsqlConnection), Postgres, "public.dd_people", DatabaseDestination.ActionTypes.Insert, 2, false, DataType.DT_WSTR,
                new object[] { 1, "Ann" }, new object[] { 2, "Bob" }, new object[] { 3, "Cy" });
            Assert.Equal(new[] { "1=Ann", "2=Bob", "3=Cy" }, Rows(typeof(NpgsqlConnection), Postgres, "dd_people"));

            UpdateUpsertDelete(typeof(OdbcConnection), PostgresOdbc, "public.dd_people");

            // In batches of two through psqlODBC: the rows go from the input buffer's native memory (OdbcBulkCopy), the
            // DT_WSTR text whole (its length counted in 2-byte characters).
            Write(typeof(OdbcConnection), PostgresOdbc, "public.dd_people", DatabaseDestination.ActionTypes.Insert, 2, false, DataType.DT_WSTR,
                new object[] { 7, "Gus" }, new object[] { 8, "Hal" }, new object[] { 9, "Ida" });
            Assert.Equal(new[] { "2=Bobby", "3=Cyril", "5=Eve", "6=Fay", "7=Gus", "8=Hal", "9=Ida" }, Rows(typeof(NpgsqlConnection), Postgres, "dd_people"));
        }

        // Through MariaDB's ODBC driver: the insert in batches of two from the input buffer's native memory (OdbcBulkCopy),
        // the other actions row by row.
        [Fact]
        public void MariaDb_InsertUpdateUpsertDeleteByKey_AndAKeyViolationIsRedirected()
        {
            Execute(typeof(OdbcConnection), MariaDb, "DROP TABLE IF EXISTS dd_people");
            Execute(typeof(OdbcConnection), MariaDb, "CREATE TABLE dd_people (id integer PRIMARY KEY, name varchar(20))");
            Write(typeof(OdbcConnection), MariaDb, "dd_people", DatabaseDestination.ActionTypes.Insert, 2, false, DataType.DT_STR,
                new object[] { 1, "Ann" }, new object[] { 2, "Bob" }, new object[] { 3, "Cy" });
            Assert.Equal(new[] { "1=Ann", "2=Bob", "3=Cy" }, Rows(typeof(OdbcConnection), MariaDb, "dd_people"));

            UpdateUpsertDelete(typeof(OdbcConnection), MariaDb, "dd_people");
        }

        // Row by row through MariaDB's ODBC driver, a time column's value is sent as its text.
        [Fact]
        public void MariaDb_RowByRowInsertWritesATimeColumn()
        {
            Execute(typeof(OdbcConnection), MariaDb, "DROP TABLE IF EXISTS dd_times");
            Execute(typeof(OdbcConnection), MariaDb, "CREATE TABLE dd_times (id integer PRIMARY KEY, name time)");
            Write(typeof(OdbcConnection), MariaDb, "dd_times", DatabaseDestination.ActionTypes.Insert, 1, false, DataType.DT_DBTIME2,
                new object[] { 1, new TimeSpan(13, 5, 7) });
            Assert.Equal(new[] { "1=13:05:07" }, Rows(typeof(OdbcConnection), MariaDb, "dd_times"));
        }

        // Inserted in batches through Npgsql's binary import, an image column's bytes reach a text column as they are.
        [Fact]
        public void PostgreSql_BulkInsertWritesAnImageColumnToText()
        {
            Execute(typeof(NpgsqlConnection), Postgres, "DROP TABLE IF EXISTS dd_images");
            Execute(typeof(NpgsqlConnection), Postgres, "CREATE TABLE dd_images (id bigint PRIMARY KEY, name text)");
            Write(typeof(NpgsqlConnection), Postgres, "public.dd_images", DatabaseDestination.ActionTypes.Insert, 2, false, DataType.DT_IMAGE,
                new object[] { 1, System.Text.Encoding.ASCII.GetBytes("Ann") });
            Assert.Equal(new[] { "1=Ann" }, Rows(typeof(NpgsqlConnection), Postgres, "dd_images"));
        }

        // The Oracle and SQL Server bulk copy readers read the rows of the last buffer, which holds rows and is flagged end of rowset.
        [Fact]
        public void BulkCopyReaders_ReadTheRowsOfTheLastBuffer()
        {
            foreach (System.Data.IDataReader reader in new System.Data.IDataReader[] { new OracleDatabaseWriter(), new ComponentDataReader() })
            {
                var buffer = new Flow<OracleDestination>("", "").Input(new[] { "id:DT_I4" }, new object[] { 1 }, new object[] { 2 });
                buffer.SetEndOfRowset();
                (reader is OracleDataWriter ? typeof(OracleDataWriter) : typeof(ColumnBufferInfo)).GetField("m_buffer", Private).SetValue(reader, buffer);
                int rows = 0;
                while (reader.Read()) rows++;
                Assert.Equal(2, rows);
            }
        }

        // MySQL's temp table for the staged actions takes each column's type from the destination table, lengths included.
        [Fact]
        public void MariaDb_TempTableColumnsTakeTheDestinationTablesTypes()
        {
            Execute(typeof(OdbcConnection), MariaDb, "DROP TABLE IF EXISTS dd_temp_types");
            Execute(typeof(OdbcConnection), MariaDb, "CREATE TABLE dd_temp_types (id integer PRIMARY KEY, name varchar(20))");
            using (var connection = Open(typeof(OdbcConnection), MariaDb))
            {
                var statement = typeof(MySqlCommands).GetMethod("GetColumnsStatement", BindingFlags.NonPublic | BindingFlags.Static)
                    .Invoke(null, new object[] { connection, "dd_temp_types", new List<string> { "id", "name" } });

                Assert.Equal("`id` int(11), \n `name` varchar(20)", statement);
            }
        }
    }
}
