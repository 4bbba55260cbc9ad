/*
 * Builds the SQL text for staging-table driven insert, update, delete and merge steps of a
 * pipeline destination, and runs parameterized commands against the current pipeline buffer row.
 * The Setup methods take the target table, temp tables, timeout and column mappings from the
 * destination object and splice them into T-SQL, using helper lists for join conditions, SET pairs
 * and OUTPUT columns. Every Execute wrapper goes through ExecuteDbCommand. It binds each input
 * parameter from the buffer row, runs the command in the chosen mode and handles a failure by the
 * input's error-row disposition: it redirects the row with its error text, rethrows, or swallows
 * the error. Commands are passed by ref because error handling can swap in a fresh command that
 * later rows must use.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.Odbc;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Text;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Npgsql;

namespace WelreRio.SqlServer.SSIS
{
    internal static partial class DatabaseCommands
    {
        /// <summary>
        /// Chooses how ExecuteDbCommand runs a command and what it returns: NonQuery gives 0 or the
        /// remote PostgreSQL result, Scalar the first column converted to Int32, Reader an open
        /// reader already advanced to its first row, and Action whatever the supplied delegate
        /// returns.
        /// </summary>
        public enum ExecuteMode
        {
            NonQuery,
            Scalar,
            Reader,
            Action
        }

        public static readonly string SecondTempTableSuffix = "_2";
        /// <summary>
        /// ExecuteDbCommand strips this prefix from SQL Server parameter names, so a parameter such
        /// as "DupId" takes its value from the same buffer column as "Id".
        /// </summary>
        public static readonly string DublicatedParamName = "Dup";

        /// <summary>
        /// Walks every remaining row of the buffer, binding and running the command once per row,
        /// and returns how many rows were visited. Rows whose command failed and were redirected or
        /// ignored are still counted, so the result counts rows processed, not rows affected.
        /// dbCommand is passed on by ref so that a command rebuilt after a driver error is used for
        /// the following rows.
        /// </summary>
        internal static int ExecuteNonQueryDbCommand(
            DatabaseDestination tc,
            PipelineBufferWS buffer,
            ref DbCommand dbCommand,
            int errorIndex)
        {
            var rowCount = 0;

            while (buffer.Wrapped.NextRow())
            {
                ExecuteDbCommand(tc, buffer, ref dbCommand, errorIndex, ExecuteMode.NonQuery);
                rowCount++;
            }

            return rowCount;
        }

        /// <summary>
        /// Runs the command once for the row the buffer is already on, without calling NextRow, and
        /// discards the scalar result. It returns 1 whatever the outcome, unless the error
        /// disposition makes ExecuteDbCommand rethrow.
        /// </summary>
        internal static int ExecuteSingleNonQueryDbCommand(
            DatabaseDestination tc,
            PipelineBufferWS buffer,
            ref DbCommand dbCommand,
            int errorIndex)
        {
            ExecuteDbCommand(tc, buffer, ref dbCommand, errorIndex, ExecuteMode.Scalar);

            return 1;
        }

        /// <summary>
        /// Returns the first column of the first result row as an int; when a failure is redirected
        /// or ignored, ExecuteDbCommand returns -1 instead.
        /// </summary>
        internal static int ExecuteScalarDbCommand(
            DatabaseDestination tc,
            PipelineBufferWS buffer,
            ref DbCommand dbCommand,
            int errorIndex)
        {
            return (int)ExecuteDbCommand(tc, buffer, ref dbCommand, errorIndex, ExecuteMode.Scalar);
        }

        /// <summary>
        /// Returns a reader already positioned on its first row, or null when the result is empty
        /// or the command failed; the caller owns a returned reader and must dispose it.
        /// </summary>
        internal static DbDataReader ExecuteReaderDbCommand(
            DatabaseDestination tc,
            PipelineBufferWS buffer,
            ref DbCommand dbCommand,
            int errorIndex)
        {
            return (DbDataReader)ExecuteDbCommand(tc, buffer, ref dbCommand, errorIndex, ExecuteMode.Reader);
        }

        /// <summary>
        /// Lets the caller execute the prepared command itself once the parameters are bound. The
        /// delegate's result must be a DbDataReader or null for the cast to succeed, and a handled
        /// failure yields null.
        /// </summary>
        internal static DbDataReader ExecuteActonDbCommand(
            DatabaseDestination tc,
            PipelineBufferWS buffer,
            ref DbCommand dbCommand,
            int errorIndex,
            Func<DbCommand, object> action)
        {
            return (DbDataReader)ExecuteDbCommand(tc, buffer, ref dbCommand, errorIndex, ExecuteMode.Action, action);
        }
    
        public static DbCommand SetupMergeUpdateCommand(DatabaseDestination tc, bool addOutputClause = true, bool replaceNotAllowedAt = false, bool addDupPostfixInParamName = false)
        {
            var dbCommand = tc.Connection.CreateCommand();

            // setup the command
            dbCommand.CommandTimeout = tc.Timeout;

            dbCommand.CommandType = CommandType.Text;
            dbCommand.CommandText = String.Format(
                @"UPDATE trg
						SET {6} {0} FROM {1} trg INNER JOIN {3} ON {5}{7}",
                addOutputClause ? "OUTPUT DELETED.*, INSERTED.*" : string.Empty,
                tc.Table,
                "trg.",
                tc.TempTable,
                "@",
                GetWhereList(tc, replaceNotAllowedAt, addDupPostfixInParamName),
                GetUpdateMapDup(tc, replaceNotAllowedAt),
                addOutputClause ? " SELECT * FROM INSERTED" : string.Empty);

            return dbCommand;
        }

        /// <summary>
        /// Builds DELETE FROM target ... FROM target trg INNER JOIN temp table ON conditions; the
        /// target name fills both {1} slots, and the output flags behave as in
        /// SetupMergeUpdateCommand.
        /// </summary>
        public static DbCommand SetupMergeDeleteCommand(DatabaseDestination tc, bool addOutputClause = true, bool replaceNotAllowedAt = false, bool addDupPostfixInParamName = false)
        {
            var dbCommand = tc.Connection.CreateCommand();

            // setup the command
            dbCommand.CommandTimeout = tc.Timeout;

            dbCommand.CommandType = CommandType.Text;
            dbCommand.CommandText = String.Format(
                @"DELETE FROM {1} {0} FROM {1} trg
						INNER JOIN {3} ON {5}{6}",
                addOutputClause ? "OUTPUT DELETED.*, INSERTED.*" : string.Empty,
                tc.Table,
                "trg.",
                tc.TempTable,
                "@",
                GetWhereList(tc, replaceNotAllowedAt, addDupPostfixInParamName),
                addOutputClause ? " SELECT * FROM INSERTED" : string.Empty);

            return dbCommand;
        }

        /// <summary>
        /// Builds one MERGE of the temp table into the target. The where conditions become the ON
        /// clause, a WHEN MATCHED UPDATE branch is added only when the destination has bulk update
        /// mappings, and unmatched rows are inserted.
        /// </summary>
        public static DbCommand SetupMergeCommand(DatabaseDestination tc, bool addOutputClause = true, bool replaceNotAllowedAt = false, bool addDupPostfixInParamName = false)
        {
            string insertSql = string.Empty;
            string insertSqlPar = string.Empty;

            var dbCommand = tc.Connection.CreateCommand();

            // setup the command
            dbCommand.CommandTimeout = tc.Timeout;

            // Builds the INSERT column list and the VALUES list in the same pass so their
            // positions stay aligned: mappings {Name→FullName, Age→Years} yield "[FullName],
            // [Years]" and "@Name, @Age". A separator is added only once insertSql is non-empty,
            // so neither list gets a leading comma; with no mappings both lists are empty.
            foreach (KeyValuePair<string, string> kvp in tc.ExecutionMappings.InsertMappingsStaging)
            {
                string key = kvp.Key;
                if (replaceNotAllowedAt)
                    key = DatabaseCommands.ReplaceNotAllowedAt(kvp.Key);

                if (!string.IsNullOrEmpty(insertSql))
                {
                    insertSql += @", ";
                    insertSqlPar += @", ";
                }

                insertSql += string.Format(@"[{0}]", kvp.Value);
                insertSqlPar += string.Format(@"{0}{1}", "@", key);
            }

            string bulkUpdateMapDup = string.Empty;
            // When HasBulkUpdateMappings is false, the WHEN MATCHED branch is left out and the
            // MERGE leaves matched rows untouched.
            if (tc.HasBulkUpdateMappings)
                bulkUpdateMapDup = string.Format(@"WHEN MATCHED THEN UPDATE SET {0}", GetUpdateMapDup(tc, replaceNotAllowedAt));

            dbCommand.CommandType = CommandType.Text;
            // The semicolon after {0} ends the MERGE statement, which T-SQL requires; any trailing
            // SELECT follows it as a separate statement.
            dbCommand.CommandText = String.Format(
                @"MERGE {1} trg
						USING {3} ON {5}
					{6}
					WHEN NOT MATCHED BY TARGET THEN INSERT ({7}) VALUES ({8})
					{0};{9}",
                addOutputClause ? "OUTPUT DELETED.*, INSERTED.*" : string.Empty,
                tc.Table,
                "trg.",
                tc.TempTable,
                "@",
                GetWhereList(tc, replaceNotAllowedAt, addDupPostfixInParamName),
                bulkUpdateMapDup,
                insertSql,
                insertSqlPar,
                addOutputClause ? " SELECT * FROM INSERTED" : string.Empty);

            return dbCommand;
        }

        /// <summary>
        /// Produces the same MERGE as SetupMergeCommand, with the same column lists and optional
        /// update branch; the only difference is that the trailing text in {9} starts on its own
        /// line.
        /// </summary>
        public static DbCommand SetupMergeWithDeleteCommand(DatabaseDestination tc, bool addOutputClause = true, bool replaceNotAllowedAt = false, bool addDupPostfixInParamName = false)
        {
            string insertSql = string.Empty;
            string insertSqlPar = string.Empty;

            var dbCommand = tc.Connection.CreateCommand();

            // setup the command
            dbCommand.CommandTimeout = tc.Timeout;

            foreach (KeyValuePair<string, string> kvp in tc.ExecutionMappings.InsertMappingsStaging)
            {
                string key = kvp.Key;
                if (replaceNotAllowedAt)
                    key = DatabaseCommands.ReplaceNotAllowedAt(kvp.Key);

                if (!string.IsNullOrEmpty(insertSql))
                {
                    insertSql += @", ";
                    insertSqlPar += @", ";
                }

                insertSql += string.Format(@"[{0}]", kvp.Value);
                insertSqlPar += string.Format(@"{0}{1}", "@", key);
            }

            string bulkUpdateMapDup = string.Empty;
            if (tc.HasBulkUpdateMappings)
                bulkUpdateMapDup = string.Format(@"WHEN MATCHED THEN UPDATE SET {0}", GetUpdateMapDup(tc, replaceNotAllowedAt));

            dbCommand.CommandType = CommandType.Text;
            dbCommand.CommandText = String.Format(
                @"MERGE {1} trg
						USING {3} ON {5}
					{6}
					WHEN NOT MATCHED BY TARGET THEN INSERT ({7}) VALUES ({8})
					{0};
					{9}",
                addOutputClause ? "OUTPUT DELETED.*, INSERTED.*" : string.Empty,
                tc.Table,
                "trg.",
                tc.TempTable,
                "@",
                GetWhereList(tc, replaceNotAllowedAt, addDupPostfixInParamName),
                bulkUpdateMapDup,
                insertSql,
                insertSqlPar,
                addOutputClause ? " SELECT * FROM INSERTED" : string.Empty);

            return dbCommand;
        }

        /// <summary>
        /// Same DELETE ... INNER JOIN form as SetupMergeDeleteCommand, but joined against
        /// TempTableToDelete rather than TempTable.
        /// </summary>
        public static DbCommand SetupMergeOnlyDeleteCommand(DatabaseDestination tc, bool addOutputClause = true, bool replaceNotAllowedAt = false, bool addDupPostfixInParamName = false)
        {
            var dbCommand = tc.Connection.CreateCommand();

            // setup the command
            dbCommand.CommandTimeout = tc.Timeout;

            DatabaseDestinationMappings mappings = tc.ExecutionMappings;

            dbCommand.CommandType = CommandType.Text;
            dbCommand.CommandText = string.Format(
                @"DELETE FROM {1} {0} FROM {1} trg INNER JOIN {3} ON {5}{6}",
                addOutputClause ? "OUTPUT DELETED.*, INSERTED.*" : string.Empty,
                tc.Table,
                "trg.",
                tc.TempTableToDelete,
                "@",
                GetWhereList(tc, replaceNotAllowedAt, addDupPostfixInParamName),
                addOutputClause ? " SELECT * FROM INSERTED" : string.Empty);

            return dbCommand;
        }

        public static DbCommand SetupInsertResultCommand(DatabaseDestination tc)
        {
            string insertSql = string.Empty;
            string insertSqlPar = string.Empty;

            var dbCommand = tc.Connection.CreateCommand();
            dbCommand.CommandTimeout = tc.Timeout;

            foreach (var kvp in tc.ExecutionMappings.InsertMappingsStaging)
            {
                var key = kvp.Key;

                if (!string.IsNullOrEmpty(insertSql))
                {
                    insertSql += @", ";
                    insertSqlPar += @", ";
                }

                insertSql += string.Format(@"[{0}]", kvp.Value);
                insertSqlPar += string.Format(@"{0}{1}", "@", key);
            }

            dbCommand.CommandType = CommandType.Text;
            // The arguments run in a different order from the template slots: {0} table, {1}
            // parameter list, {2} output list, {3} column list, {4} temp table.
            dbCommand.CommandText = String.Format(
                @"INSERT INTO {0} ({3}) OUTPUT {2} SELECT {1} FROM {4};",
                tc.Table,
                insertSqlPar,
                GetInsertResultList(tc),
                insertSql,
                tc.TempTable,
                "@");

            return dbCommand;
        }

        /// <summary>
        /// Builds an UPDATE whose OUTPUT returns new and old values as laid out by
        /// GetUpdateResultList. The join conditions pass replaceNotAllowedAt as true, while the SET
        /// pairs pass false.
        /// </summary>
        public static DbCommand SetupMergeUpdateResultCommand(DatabaseDestination tc)
        {
            var dbCommand = tc.Connection.CreateCommand();

            // setup the command
            dbCommand.CommandTimeout = tc.Timeout;

            dbCommand.CommandType = CommandType.Text;
            dbCommand.CommandText = string.Format(@"UPDATE trg SET {5} OUTPUT {6} FROM {0} trg INNER JOIN {2} ON {4}",
                tc.Table,
                "trg.",
                tc.TempTable,
                "@",
                GetWhereList(tc, true, false),
                GetUpdateMapDup(tc, false),
                GetUpdateResultList(tc));

            return dbCommand;
        }

        /// <summary>
        /// Builds a DELETE that joins the target to TempTable on the where mappings and returns the
        /// removed rows through OUTPUT DELETED.[...] for each column of the deleted-records output.
        /// </summary>
        public static DbCommand SetupMergeDeleteResultCommand(DatabaseDestination tc)
        {
            var dbCommand = tc.Connection.CreateCommand();

            // setup the command
            dbCommand.CommandTimeout = tc.Timeout;

            dbCommand.CommandType = CommandType.Text;
            dbCommand.CommandText = string.Format(@"DELETE FROM {0}	OUTPUT {5} FROM {0} trg INNER JOIN {2} ON {4}",
                tc.Table,
                "trg.",
                tc.TempTable,
                "@",
                GetWhereList(tc, true, false),
                GetDeleteResultList(tc));

            return dbCommand;
        }

        /// <summary>
        /// Builds a MERGE whose OUTPUT reports each affected row plus $ACTION, the T-SQL value
        /// naming whether the row was inserted, updated or deleted, aliased as ACTION. isInsertOnly
        /// set selects GetUpdateResultList for the column list; false selects GetInsertResultList.
        /// </summary>
        public static DbCommand SetupMergeResultCommand(DatabaseDestination tc, bool isInsertOnly)
        {
            string insertSql = string.Empty;
            string insertSqlPar = string.Empty;

            var dbCommand = tc.Connection.CreateCommand();

            // setup the command
            dbCommand.CommandTimeout = tc.Timeout;

            foreach (KeyValuePair<string, string> kvp in tc.ExecutionMappings.InsertMappingsStaging)
            {
                string key = kvp.Key;

                if (!string.IsNullOrEmpty(insertSql))
                {
                    insertSql += @", ";
                    insertSqlPar += @", ";
                }

                insertSql += string.Format(@"[{0}]", kvp.Value);
                insertSqlPar += string.Format(@"{0}{1}", "@", key);
            }

            string bulkUpdateMapDup = string.Empty;
            if (tc.HasBulkUpdateMappings)
                bulkUpdateMapDup = string.Format(@"WHEN MATCHED THEN UPDATE SET {0}", GetUpdateMapDup(tc, false));

            dbCommand.CommandType = CommandType.Text;
            dbCommand.CommandText = string.Format(@"MERGE {0} trg USING {2} ON {4}
                {5}
                WHEN NOT MATCHED BY TARGET THEN INSERT ({6}) VALUES ({7})
                OUTPUT {8};",
                tc.Table,
                "trg.",
                tc.TempTable,
                "@",
                GetWhereList(tc, true, false),
                bulkUpdateMapDup,
                insertSql,
                insertSqlPar,
                (isInsertOnly ? GetUpdateResultList(tc) : GetInsertResultList(tc)) + ", $ACTION ACTION ");

            return dbCommand;
        }

        /// <summary>
        /// Works as SetupMergeResultCommand, except that the update-result column list is chosen
        /// when either isInsertOnly or isUpdateOnly is set; with both false, the insert-result list
        /// is used.
        /// </summary>
        public static DbCommand SetupMergeWithDeleteResultCommand(DatabaseDestination tc, bool isInsertOnly, bool isUpdateOnly)
        {
            string insertSql = string.Empty;
            string insertSqlPar = string.Empty;

            var dbCommand = tc.Connection.CreateCommand();

            // setup the command
            dbCommand.CommandTimeout = tc.Timeout;

            foreach (KeyValuePair<string, string> kvp in tc.ExecutionMappings.InsertMappingsStaging)
            {
                string key = kvp.Key;

                if (!string.IsNullOrEmpty(insertSql))
                {
                    insertSql += @", ";
                    insertSqlPar += @", ";
                }

                insertSql += string.Format(@"[{0}]", kvp.Value);
                insertSqlPar += string.Format(@"{0}{1}", "@", key);
            }

            string bulkUpdateMapDup = string.Empty;
            if (tc.HasBulkUpdateMappings)
                bulkUpdateMapDup = string.Format(@"WHEN MATCHED THEN UPDATE SET {0}", GetUpdateMapDup(tc, false));

            dbCommand.CommandType = CommandType.Text;
            dbCommand.CommandText = string.Format(@"MERGE {0} trg USING {2} ON {4}
                {5}
                WHEN NOT MATCHED BY TARGET THEN INSERT ({6}) VALUES ({7})
                OUTPUT {8};",
                tc.Table,
                "trg.",
                tc.TempTable,
                "@",
                GetWhereList(tc, true, false),
                bulkUpdateMapDup,
                insertSql,
                insertSqlPar,
                ((isInsertOnly || isUpdateOnly) ? GetUpdateResultList(tc) : GetInsertResultList(tc)) + ", $ACTION ACTION ");

            return dbCommand;
        }

        /// <summary>
        /// Builds a DELETE joined against TempTableToDelete whose OUTPUT lists every column of the
        /// deleted-records output. The template has no {0} slot, so addOutputClause only controls
        /// whether " SELECT * FROM INSERTED" is appended.
        /// </summary>
        public static DbCommand SetupMergeOnlyDeleteResultCommand(DatabaseDestination tc, bool addOutputClause = true, bool replaceNotAllowedAt = false, bool addDupPostfixInParamName = false)
        {
            var dbCommand = tc.Connection.CreateCommand();

            // setup the command
            dbCommand.CommandTimeout = tc.Timeout;

            DatabaseDestinationMappings mappings = tc.ExecutionMappings;

            dbCommand.CommandType = CommandType.Text;
            dbCommand.CommandText = string.Format(
                @"DELETE FROM {1}
                            OUTPUT {6} 
                            FROM {1} trg INNER JOIN {3} ON {5}{7}",
                addOutputClause ? "OUTPUT DELETED.*, INSERTED.*" : string.Empty,
                tc.Table,
                "trg.",
                tc.TempTableToDelete,
                "@",
                GetWhereList(tc, replaceNotAllowedAt, addDupPostfixInParamName),
                GetDeleteResultList(tc),
                addOutputClause ? " SELECT * FROM INSERTED" : string.Empty);

            return dbCommand;
        }

        /// <summary>
        /// A null table falls back to TempTable; an empty string is not replaced and is used as
        /// given.
        /// </summary>
        public static DbCommand SetupTruncateTableCommand(DatabaseDestination tc, string table = null)
        {
            if (table == null) table = tc.TempTable;

            var dbCommand = tc.Connection.CreateCommand();

            // setup the command
            dbCommand.CommandTimeout = tc.Timeout;

            dbCommand.CommandType = CommandType.Text;
            dbCommand.CommandText = string.Format(@"TRUNCATE TABLE {0}", table);

            return dbCommand;
        }

        /// <summary>
        /// Empties the temp table with DELETE rather than the TRUNCATE TABLE built by
        /// SetupTruncateTableCommand.
        /// </summary>
        public static DbCommand SetupDeleteFromTableCommand(DatabaseDestination tc)
        {
            var dbCommand = tc.Connection.CreateCommand();

            // setup the command
            dbCommand.CommandTimeout = tc.Timeout;

            dbCommand.CommandType = CommandType.Text;
            dbCommand.CommandText = string.Format(
                    @"DELETE FROM {0} ",
                    tc.TempTable);

            return dbCommand;
        }

        /// <summary>
        /// exists is placed verbatim after the table name, so the default empty string gives "DROP
        /// TABLE &lt;table&gt; " with a trailing space. table falls back to TempTable only when it
        /// is null.
        /// </summary>
        public static DbCommand SetupDropTableCommand(DatabaseDestination tc, string exists = "", string table = null)
        {
            if (table == null) table = tc.TempTable;

            var dbCommand = tc.Connection.CreateCommand();

            // setup the command
            dbCommand.CommandTimeout = tc.Timeout;

            dbCommand.CommandType = CommandType.Text;
            dbCommand.CommandText = string.Format(
                @"DROP TABLE {0} {1}",
                table,
                exists);

            return dbCommand;
        }

        /// <summary>
        /// Joins every column of the inserted-records output as INSERTED.[name], comma separated:
        /// columns Id and Name give "INSERTED.[Id], INSERTED.[Name]", and no columns give an empty
        /// string.
        /// </summary>
        public static string GetInsertResultList(DatabaseDestination tc)
        {
            var tList = string.Empty;
            var output = tc.ComponentMetaData.OutputCollection[Res.DatabaseDestination.InsertedRecordsOutput];
            for (int i = 0, count = output.OutputColumnCollection.Count; i < count; i++)
            {
                IDTSOutputColumn100 column = output.OutputColumnCollection[i];

                var s = string.Format(@"INSERTED.[{0}]", column.Name);

                if (!string.IsNullOrEmpty(tList))
                {
                    tList += @", ";
                }

                tList += s;
            }

            return tList;
        }

        /// <summary>
        /// Reads only the first half of the updated-records output columns, using integer division,
        /// and emits each twice: first as INSERTED.[name], then as DELETED.[name] aliased with
        /// Res.DatabaseDestination.Prefix in front. Six columns starting A, B, C give count 3 and
        /// "INSERTED.[A], INSERTED.[B], INSERTED.[C], DELETED.[A] AS [&lt;prefix&gt;A], ...". Five
        /// columns give count 2, and fewer than two give an empty string.
        /// </summary>
        public static string GetUpdateResultList(DatabaseDestination tc)
        {
            var tList = string.Empty;
            var output = tc.ComponentMetaData.OutputCollection[Res.DatabaseDestination.UpdatedRecordsOutput];
            int count = output.OutputColumnCollection.Count / 2;

            for (int i = 0; i < count; i++)
            {
                var oc = output.OutputColumnCollection[i];
                var n = oc.Name;

                var s = string.Format(@"INSERTED.[{0}]", n);

                if (!string.IsNullOrEmpty(tList))
                {
                    tList += @", ";
                }

                tList += s;
            }

            for (int i = 0; i < count; i++)
            {
                var oc = output.OutputColumnCollection[i];
                var n = oc.Name;

                var s = string.Format(@"DELETED.[{0}] AS [{1}{0}]", n, Res.DatabaseDestination.Prefix);
                // No emptiness check is needed here, because whenever count is above zero the
                // first loop has already written at least one entry.
                tList += @", ";
                tList += s;
            }

            return tList;
        }

        /// <summary>
        /// Same shape as GetInsertResultList, producing DELETED.[name] for each column of the
        /// deleted-records output.
        /// </summary>
        public static string GetDeleteResultList(DatabaseDestination tc)
        {
            var tList = string.Empty;
            var output = tc.ComponentMetaData.OutputCollection[Res.DatabaseDestination.DeletedRecordsOutput];
            for (int i = 0, count = output.OutputColumnCollection.Count; i < count; i++)
            {
                IDTSOutputColumn100 column = output.OutputColumnCollection[i];

                var s = string.Format(@"DELETED.[{0}]", column.Name);

                if (!string.IsNullOrEmpty(tList))
                {
                    tList += @", ";
                }

                tList += s;
            }

            return tList;
        }

        /// <summary>
        /// Picks a provider helper in a fixed order: OleDb and Odbc by type, SQL Server through
        /// SqlServerCommands.IsSqlServerConnection, then ASE and PostgreSQL by the runtime type's
        /// simple name. Any other connection yields null, which GetWhereList passes on to
        /// DbUtils.ShouldUseLike.
        /// </summary>
        public static Dictionary<string, string> GetColumnTypes(DatabaseDestination tc, DbConnection connection)
        {
            if (connection is OleDbConnection)
            {
                return OleDbCommands.GetColumnTypes(tc, connection as OleDbConnection);
            }
            else if (connection is OdbcConnection)
            {
                return OdbcCommands.GetColumnTypes(tc, connection as OdbcConnection);
            }
            else if (SqlServerCommands.IsSqlServerConnection(connection))
            {
                return SqlServerCommands.GetColumnTypes(tc, connection);
            }
            else if (connection.GetType().Name == "AseConnection")
            {
                return AseCommands.GetColumnTypes(connection, tc.Table);
            }
            else if (connection.GetType().Name == "NpgsqlConnection")
            {
                return PostrgeDatabaseCommands.GetColumnTypes(connection, tc.Table);
            }

            return null;
        }
    
        /// <summary>
        /// Returns a SQL Server global temp table name (the "##" prefix) made unique by a GUID in N
        /// format, 32 hex digits without hyphens. tempTableName must not be null, because Trim is
        /// called on it first. For ("Stage", "Def", "P", "X") the result is "##Stage_XP_" followed
        /// by the GUID, since namePostfix comes before namePrefix. A blank name is replaced by
        /// defaultName unchanged, with no underscore appended.
        /// </summary>
        public static string FormatTempTableName(string tempTableName, string defaultName, string namePrefix = "", string namePostfix = "")
        {
            string name = tempTableName.Trim();
            if (string.IsNullOrWhiteSpace(name))
                name = defaultName;
            else if (!name.EndsWith("_"))
                name += "_";

            return string.Format(@"##{0}{1}{2}_{3}", name, namePostfix, namePrefix, Guid.NewGuid().ToString("N"));
        }

        /// <summary>
        /// Binds every input parameter from the buffer's current row, runs the command in
        /// executeMode and returns that mode's result. Under RD_RedirectRow, a failure's error text
        /// goes into column errorIndex (unless it is -1) and the row goes to the component's first
        /// output; under RD_FailComponent the exception is rethrown; under any other disposition it
        /// is swallowed. After a handled failure, Scalar returns -1, Action returns null, and any
        /// open reader is disposed.
        /// </summary>
        static private object ExecuteDbCommand(
            DatabaseDestination tc,
            PipelineBufferWS buffer,
            ref DbCommand dbCommand,
            int errorIndex,
            ExecuteMode executeMode,
            Func<DbCommand, object> action = null)
        {
            object par = 0;

            DbDataReader dataReader = null;

            // Input 0 supplies the error-row disposition, and output 0 receives redirected rows.
            IDTSInput100 input = tc.ComponentMetaData.InputCollection[0];

            IDTSOutput100 deafultErrorOut = tc.ComponentMetaData.OutputCollection[0];

            int parameterCount = dbCommand.Parameters.Count;

            bool isErrorData = false;

            for (int p = 0; p < parameterCount; p++)
            {
                DbParameter dbParameter = dbCommand.Parameters[p];
                if (dbParameter.Direction == ParameterDirection.Input)
                {
                    string parameterName = dbParameter.ParameterName;
                    // For SQL Server parameters, a name starting with "Dup" reads the buffer
                    // column named by the rest, so "DupId" reads column "Id"; other providers look
                    // up the name unchanged.
                    if (SqlServerCommands.IsSqlServerParameter(dbParameter) && dbParameter.ParameterName.StartsWith(DatabaseCommands.DublicatedParamName))
                        parameterName = parameterName.Substring(DatabaseCommands.DublicatedParamName.Length);

                    dbParameter.Value = tc.GetInputBufferValue(buffer, parameterName);

                    // Size is set to the string's length, so "abc" gets 3; non-string values keep
                    // their existing size.
                    if (dbParameter.Value is string stringValue)
                        dbParameter.Size = stringValue.Length;
                }
            }

            try
            {
                switch (executeMode)
                {
                    case ExecuteMode.NonQuery:
                        {
                            // PostgreSQL non-query commands are not run on dbCommand. The input
                            // parameters are copied into a name-to-value dictionary and sent
                            // through the connection from TryGetPostgreSqlConnection, and its
                            // result becomes the return value. Other providers return 0 in this
                            // mode.
                            if (dbCommand.Connection.GetType() == typeof(Npgsql.NpgsqlConnection))
                            {
                                WelreRio.PostgreSQL.Connection remoteConnection = PostrgeDatabaseCommands.TryGetPostgreSqlConnection(tc);
                                var parameters = new Dictionary<string, object>();
                                foreach (var param in dbCommand.Parameters)
                                {
                                    DbParameter pr = (DbParameter)param;
                                    if (pr.Direction == ParameterDirection.Input)
                                    {
                                        parameters[pr.ParameterName] = pr.Value;
                                    }
                                }
                                par = remoteConnection.ExecuteNonQueryRemote(dbCommand.CommandText, parameters, dbCommand.CommandTimeout); 
                            }
                            else
                            {
                                dbCommand.ExecuteNonQuery();
                            }

                            break;
                        }

                    case ExecuteMode.Scalar:
                        {
                            par = Convert.ToInt32(dbCommand.ExecuteScalar());
                            break;
                        }

                    case ExecuteMode.Reader:
                        {
                            // par starts out null, so an empty result, or a failure in
                            // ExecuteReader or Read, returns null.
                            par = null;

                            dataReader = dbCommand.ExecuteReader();
                            // The reader comes back already advanced to its first row, so callers
                            // must read that row before calling Read again; an empty result
                            // disposes the reader here.
                            if (dataReader.Read())
                            {
                                par = dataReader;
                            }
                            else
                            {
                                dataReader.Dispose();
                            }

                            break;
                        }

                    case ExecuteMode.Action:
                        {
                            par = action(dbCommand);
                            break;
                        }
                }
            }
            catch (OleDbException ex)
            {
                isErrorData = true;
                if (input.ErrorRowDisposition == DTSRowDisposition.RD_RedirectRow)
                {
                    if (errorIndex != -1)
                    {
                        StringBuilder errors = new StringBuilder();
                        foreach (OleDbError error in ex.Errors)
                        {
                            if (errors.Length > 0)
                            {
                                errors.Append(Environment.NewLine);
                            }

                            // TrimEnd('\n') followed by TrimEnd('\r') removes a trailing "\r\n",
                            // so "Timeout\r\n" becomes "Timeout".
                            errors.Append(error.Message.TrimEnd('\n').TrimEnd('\r'));
                        }

                        buffer.Wrapped[errorIndex] = errors.ToString();
                    }

                    // The code from the first error is reported, with ReplaceNativeError turning 0
                    // into -1.
                    buffer.Wrapped.DirectErrorRow(deafultErrorOut.ID,
                        ReplaceNativeError(ex.Errors[0].NativeError),
                        -1);
                }
                else if (input.ErrorRowDisposition == DTSRowDisposition.RD_FailComponent)
                    throw;
            }
            catch (OdbcException ex)
            {
                isErrorData = true;
                if (input.ErrorRowDisposition == DTSRowDisposition.RD_RedirectRow)
                {
                    if (errorIndex != -1)
                    {
                        StringBuilder errors = new StringBuilder();
                        foreach (OdbcError error in ex.Errors)
                        {
                            if (errors.Length > 0)
                            {
                                errors.Append(Environment.NewLine);
                            }

                            errors.Append(error.Message.TrimEnd('\n').TrimEnd('\r'));
                        }

                        buffer.Wrapped[errorIndex] = errors.ToString();
                    }

                    buffer.Wrapped.DirectErrorRow(deafultErrorOut.ID,
                        ReplaceNativeError(ex.Errors[0].NativeError),
                        -1);
                }
                else if (input.ErrorRowDisposition == DTSRowDisposition.RD_FailComponent)
                    throw;
            }
            catch (SqlException ex)
            {
                isErrorData = true;
                if (input.ErrorRowDisposition == DTSRowDisposition.RD_RedirectRow)
                {
                    if (errorIndex != -1)
                    {
                        StringBuilder errors = new StringBuilder();
                        foreach (SqlError error in ex.Errors)
                        {
                            if (errors.Length > 0)
                            {
                                errors.Append(Environment.NewLine);
                            }

                            errors.Append(error.Message.TrimEnd('\n').TrimEnd('\r'));
                        }

                        buffer.Wrapped[errorIndex] = errors.ToString();
                    }

                    // SqlException's error Number takes the place of the NativeError used by the
                    // OleDb and ODBC handlers.
                    buffer.Wrapped.DirectErrorRow(deafultErrorOut.ID,
                        ReplaceNativeError(ex.Errors[0].Number),
                        -1);
                }
                else if (input.ErrorRowDisposition == DTSRowDisposition.RD_FailComponent)
                    throw;
            }
            catch (Exception ex)
            {
                // Fallback for other providers: if the exception has an Errors collection, it is
                // read by reflection and each element's message is joined with newlines, as in the
                // typed handlers. Without an Errors property, the exception's own message is
                // written instead.
                isErrorData = true;
                if (input.ErrorRowDisposition == DTSRowDisposition.RD_RedirectRow)
                {
                    int errorCode = -1;
                    if (errorIndex != -1)
                    {
                        var errorsProp = ex.GetType().GetProperty("Errors");
                        if (errorsProp != null)
                        {
                            var errors = new StringBuilder();
                            foreach (object error in (System.Collections.ICollection)errorsProp.GetValue(ex, null))
                            {
                                var errorType = error.GetType();

                                // Only the first error that carries a code sets errorCode, taking
                                // LineNumber when that property exists and Number otherwise; if no
                                // error has either, -1 is reported.
                                if (errorCode == -1)
                                {
                                    var errorCodeProperty = errorType.GetProperty("LineNumber");
                                    if (errorCodeProperty != null)
                                        errorCode = (int)errorCodeProperty.GetValue(error, null);
                                    else
                                    {
                                        var errorNumberProperty = errorType.GetProperty("Number");
                                        if (errorNumberProperty != null)
                                            errorCode = (int)errorNumberProperty.GetValue(error, null);
                                    }
                                }
                            
                                var messageProperty = errorType.GetProperty("Message");
                                if (messageProperty != null)
                                {
                                    if (errors.Length > 0)
                                        errors.Append(Environment.NewLine);
                                    
                                    var message = (string)messageProperty.GetValue(error, null);
                                    errors.Append(message.TrimEnd('\n').TrimEnd('\r'));
                                }
                                else
                                {
                                    buffer.Wrapped[errorIndex] = ex.Message.TrimEnd('\n').TrimEnd('\r');
                                    break;
                                }
                            }

                            buffer.Wrapped[errorIndex] = errors.ToString();
                        }
                        else
                        {
                            buffer.Wrapped[errorIndex] = ex.Message.TrimEnd('\n').TrimEnd('\r');
                        }
                    }

                    buffer.Wrapped.DirectErrorRow(deafultErrorOut.ID,
                        ReplaceNativeError(errorCode),
                        -1);
                    // After a redirected ASE driver error, a new command is created on the same
                    // connection with the same text and parameter objects. It is handed back
                    // through the ref argument, so later rows in ExecuteNonQueryDbCommand use it.
                    if (ex.GetType().Name == "AseDriverException")
                    {
                        DbCommand newCommand = dbCommand.Connection.CreateCommand();
                        newCommand.CommandText = dbCommand.CommandText;
                        foreach (DbParameter parameter in dbCommand.Parameters)
                        {
                            newCommand.Parameters.Add(parameter);
                        }

                        dbCommand = newCommand;
                    }
                }
                else if (input.ErrorRowDisposition == DTSRowDisposition.RD_FailComponent)
                    throw;
            }

            // NonQuery keeps whatever par held before the failure, normally 0.
            if (isErrorData)
            {
                if (dataReader != null)
                {
                    dataReader.Dispose();
                }

                if (executeMode == ExecuteMode.Action)
                    par = null;
                else if (executeMode == ExecuteMode.Scalar)
                    par = -1;
            }

            return par;
        }

        /// <summary>
        /// Maps a zero error code to -1 so DirectErrorRow is never given 0; any other value passes
        /// through unchanged.
        /// </summary>
        static private int ReplaceNativeError(int nativeError)
        {
            if (nativeError == 0)
                return -1;

            return nativeError;
        }

        public static string GetWhereList(DatabaseDestination tc, bool replaceNotAllowedAt, bool addDupPostfixInParamName = false)
        {
            string whereSql = string.Empty;
            // Column types are fetched again on every call, so each Setup method that builds a
            // where list calls the provider helper anew.
            Dictionary<string, string> columnTypes = DatabaseCommands.GetColumnTypes(tc, tc.Connection);
            DatabaseDestinationMappings mappings = tc.ExecutionMappings;
            string matchClause = tc.OverrideMatchClause;

            if (String.IsNullOrWhiteSpace(matchClause))
            {
                foreach (KeyValuePair<string, string> kvp in mappings.WhereMappingsStaging)
                {
                    string key = kvp.Key;

                    if (replaceNotAllowedAt)
                        key = DatabaseCommands.ReplaceNotAllowedAt(kvp.Key);

                    string whereOperandSql = getWhereOperandSql(columnTypes, kvp.Value, key, addDupPostfixInParamName);

                    if (!string.IsNullOrEmpty(whereSql))
                    {
                        whereSql += @" AND ";
                    }

                    whereSql += whereOperandSql;
                }
            }
            else
                whereSql = mappings.GetCustomClauseBulkStatement(matchClause, tc.ExternalColumns, false, "trg.", false);

            return whereSql;
        }

        static private string GetUpdateMapDup(DatabaseDestination tc, bool replaceNotAllowedAt)
        {
            string updateSql = string.Empty;

            foreach (KeyValuePair<string, string> kvp in tc.ExecutionMappings.UpdateMappingsStaging)
            {
                string key = kvp.Key;

                if (replaceNotAllowedAt)
                    key = DatabaseCommands.ReplaceNotAllowedAt(kvp.Key);

                string updatePairSql = getUpdateSql(kvp.Value, key);

                if (!string.IsNullOrEmpty(updateSql))
                {
                    updateSql += @", ";
                }

                updateSql += updatePairSql;
            }

            return updateSql;
        }

        static private string getUpdateSql(string dbFieldName, string pipeLineName)
        {
            return string.Format(@"{0}[{1}] = {2}{3}", "trg.", dbFieldName, "@", pipeLineName);
        }

        static private string getWhereOperandSql(Dictionary<string, string> columnTypes, string nullable, string name, bool addDupPostfixInParamName)
        {
            string cmp = null;
            if (DbUtils.ShouldUseLike(nullable, columnTypes))
            {
                cmp = string.Format(@"{0}[{1}] LIKE {2}{3}", "trg.", nullable, "@", name);
            }
            else
            {
                cmp = string.Format(@"{0}[{1}] = {2}{3}", "trg.", nullable, "@", name);
            }

            if (addDupPostfixInParamName)
                cmp = string.Format(@"{0} AND {3}{4}Dup IS NULL", cmp, "trg.", nullable, "@", name);

            return cmp;
        }
    }
}
