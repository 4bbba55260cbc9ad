/*
 * Builds MySQL command objects for a DatabaseDestination. Plain insert, update, delete and select
 * go through ReflectionDatabaseCommands. The staging variants assemble SQL text by formatting
 * fixed templates with the table names and with clauses built from the destination's staging
 * mappings. In the staging builders, the key side of each mapping is paired with the string passed
 * next to TempTable, and the value side with the string passed next to Table.
 * GetCustomClauseStatement supplies the shared match condition unless OverrideMatchClause is set.
 * The builders return commands without running them, except GetIdentityColumn and the column
 * lookup behind SetupCreateTempTableCommand, which query the connection directly.
 */
using System;
using System.Collections.Generic;
using System.Data.Common;
using System.Text;
using System.Text.RegularExpressions;
using Convert = System.Convert;
using System.Data;
namespace WelreRio.SqlServer.SSIS
{
    internal static class MySqlCommands
    {
        public static DbCommand SetupInsertCommand(DatabaseDestination table)
        {
            // The same two strings are passed in all four simple builders, so insert, update,
            // delete and select stay consistent.
            return ReflectionDatabaseCommands.SetupInsertCommand(table, DatabaseType.MySql, af.S.A.bme(-516271566), af.S.A.bme(-516271399));
        }

        public static DbCommand SetupUpdateCommand(DatabaseDestination table)
        {
            return ReflectionDatabaseCommands.SetupUpdateCommand(table, DatabaseType.MySql, af.S.A.bme(-516271566), af.S.A.bme(-516271399));
        }

        public static DbCommand SetupDeleteCommand(DatabaseDestination table)
        {
            return ReflectionDatabaseCommands.SetupDeleteCommand(table, DatabaseType.MySql, af.S.A.bme(-516271566), af.S.A.bme(-516271399));
        }

        public static DbCommand SetupSelectCommand(DatabaseDestination table)
        {
            return ReflectionDatabaseCommands.SetupSelectCommand(table, DatabaseType.MySql, af.S.A.bme(-516271566), af.S.A.bme(-516271399));
        }

        public static DbCommand SetupFillTempUpdateCommand(DatabaseDestination table)
        {
            var whereClause = string.Empty;
            var command = table.Connection.CreateCommand();
            command.CommandTimeout = table.Timeout;
            // Each staging where-mapping adds one condition on its key, paired with the
            // TempTable-side string. With no mappings the where clause stays empty.
            foreach (var keyValue in table.ExecutionMappings.WhereMappingsStaging)
            {
                var newClause = string.Format(af.S.A.bme(-516271413), af.S.A.bme(-516201700), keyValue.Key);
                if (!string.IsNullOrEmpty(whereClause))
                    whereClause += af.S.A.bme(-516170088);
                whereClause += newClause;
            }
            command.CommandType = System.Data.CommandType.Text;
            // The template refers to these arguments by index: temp table, where clause, target
            // table, the two pairing strings, then the match condition. Reordering them changes
            // the generated SQL.
            command.CommandText = string.Format(
                af.S.A.bme(-516271365)
                , table.TempTable, whereClause, table.Table, af.S.A.bme(-516201629), af.S.A.bme(-516201700), GetCustomClauseStatement(table));
            return command;
        }

        public static DbCommand SetupTempUpdateCommand(DatabaseDestination table)
        {
            var updateClause = string.Empty;

            var command = table.Connection.CreateCommand();
            command.CommandTimeout = table.Timeout;
            // Each update mapping uses the same pair template as GetCustomClauseStatement, with
            // the value on the Table side and the key on the TempTable side. The parts are joined
            // by the same separator as the where list.
            foreach (var keyValue in table.ExecutionMappings.UpdateMappingsStaging)
            {
                var newClause = string.Format(
                    af.S.A.bme(-516271444)
                    , af.S.A.bme(-516201629)
                    , keyValue.Value, af.S.A.bme(-516201700), keyValue.Key);
                if (!string.IsNullOrEmpty(updateClause))
                    updateClause += af.S.A.bme(-516170088);
                updateClause += newClause;
            }
            command.CommandType = System.Data.CommandType.Text;
            command.CommandText = string.Format(af.S.A.bme(-516271288),
                table.Table, af.S.A.bme(-516201629), table.TempTable, af.S.A.bme(-516201700), GetCustomClauseStatement(table), updateClause);
            return command;
        }

        public static DbCommand SetupTempDeleteCommand(DatabaseDestination table)
        {
            var command = table.Connection.CreateCommand();
            command.CommandTimeout = table.Timeout;
            command.CommandType = System.Data.CommandType.Text;
            // The Table-side string is passed twice, at indexes 0 and 2, around the target table
            // name.
            command.CommandText = string.Format(
                af.S.A.bme(-516271337)
                , af.S.A.bme(-516201629), table.Table, af.S.A.bme(-516201629), table.TempTable, af.S.A.bme(-516201700), GetCustomClauseStatement(table));
            return command;
        }

        public static DbCommand SetupTempInsertCommand(DatabaseDestination table, bool exceptionTarget)
        {
            var insert = string.Empty;

            var select = string.Empty;

            var match = string.Empty;

            var command = table.Connection.CreateCommand();
            command.CommandTimeout = table.Timeout;
            var mappings = table.ExecutionMappings;
            // The insert column list and the select list are filled in the same loop, so the Nth
            // inserted column (a value) lines up with the Nth selected staging column (a key).
            foreach (var keyValue in mappings.InsertMappingsStaging)
            {
                if (!string.IsNullOrEmpty(insert))
                {
                    insert += af.S.A.bme(-516170088);
                    select += af.S.A.bme(-516170088);
                }
                insert += keyValue.Value;
                select += af.S.A.bme(-516271147) + keyValue.Key + af.S.A.bme(-516240632);
            }

            // Without an override, the match is built from the where mappings. Setting
            // exceptionTarget makes it join on keys instead of values, to suit the exception table
            // used below.
            var clause = table.OverrideMatchClause;
            if (string.IsNullOrWhiteSpace(clause))
            {
                foreach (var keyValue in mappings.WhereMappingsStaging)
                {
                    var joinCondition = exceptionTarget ? keyValue.Key : keyValue.Value;
                    var newClause = af.S.A.bme(-516271167) + joinCondition + af.S.A.bme(-516271108) +
                                    joinCondition + af.S.A.bme(-516240632);
                    // This separator differs from the one used between insert and select items.
                    if (!string.IsNullOrEmpty(match))
                        match += af.S.A.bme(-516220364);
                    match += newClause;
                }
            }
            else
            {
                match = mappings.GetCustomClauseBulkStatement(clause, table.ExternalColumns, false, af.S.A.bme(-516240632), exceptionTarget);
            }

            command.CommandType = System.Data.CommandType.Text;
            // With exceptionTarget set, the comparison target is the temp table plus
            // DatabaseCommands.SecondTempTableSuffix instead of the destination table.
            command.CommandText = string.Format(
                af.S.A.bme(-516271124)
                , table.Table, insert, select, table.TempTable, af.S.A.bme(-516201700), exceptionTarget ? table.TempTable + DatabaseCommands.SecondTempTableSuffix : table.Table, af.S.A.bme(-516201629), match);
            return command;
        }

        public static string GetIdentityColumn(System.Data.Common.DbConnection connection, string currentTable)
        {
            // If the name does not match the pattern, both groups are empty and the fallback below
            // runs.
            var m = Regex.Match(currentTable, af.S.A.bme(-516270983));
            var schema = m.Groups[1].Value;
            var table = m.Groups[2].Value;
            // Without a schema part, a scalar query on the same connection supplies the schema,
            // and the whole given name is used as the table.
            if (string.IsNullOrWhiteSpace(schema))
            {
                using (var c = connection.CreateCommand())
                {
                    c.CommandText = af.S.A.bme(-516270996);
                    schema = Convert.ToString(c.ExecuteScalar());
                    table = currentTable;
                }
            }
            using (var c = connection.CreateCommand())
            {
                c.CommandText = string.Format(af.S.A.bme(-516271084), schema, table);
                // When the query yields no row, ExecuteScalar returns null and Convert.ToString
                // turns that into an empty string, so callers get an empty string rather than
                // null.
                return Convert.ToString(c.ExecuteScalar());
            }
        }

        public static DbCommand SetupCreateTempTableCommand(DatabaseDestination globalTable, List<string> columnNames, out string tmpTableName)
        {
            // The temp table name comes from the destination's TempSchema alone; the other three
            // parts are passed empty.
            tmpTableName = DatabaseCommands.FormatTempTableName(globalTable.TempSchema, string.Empty, string.Empty, string.Empty);

            var sbTmp = new StringBuilder();
            sbTmp.AppendFormat(af.S.A.bme(-516201754), tmpTableName);
            // This runs a query against the destination table to fetch column types, so merely
            // building the command already touches the database.
            sbTmp.Append(CreateColumnsCreateScript(globalTable.Connection, globalTable.Table, columnNames));
            sbTmp.Append(af.S.A.bme(-516201853));

            var command = globalTable.Connection.CreateCommand();
            command.CommandTimeout = globalTable.Timeout;
            command.CommandType = System.Data.CommandType.Text;
            command.CommandText = sbTmp.ToString();
            return command;
        }

        private static string CreateColumnsCreateScript(System.Data.Common.DbConnection connection, string tableName, List<string> columnNames)
        {
            var sb = new StringBuilder();

            // Rows are keyed by the name column, so a repeated name keeps the last row read.
            var columns = new Dictionary<string, DataRow>();
            using (var c = connection.CreateCommand())
            {
                // The table name is appended directly onto the query text.
                c.CommandText = af.S.A.bme(-516270961) + tableName;
                using (var dtx = new DataTable())
                {
                    using (var dr = c.ExecuteReader())
                    {
                        dtx.Load(dr);
                    }
                    foreach (DataRow row in dtx.Rows)
                    {
                        columns[(string)row[af.S.A.bme(-516270922)]] = row;
                    }
                }
            }

            // Columns come out in the order of columnNames, with the separator placed before every
            // column after the first.
            for (int i = 0; i < columnNames.Count; i++)
            {
                var columnName = columnNames[i];
                if (i > 0)
                    sb.Append(af.S.A.bme(-516200509));
                // The lookup uses GetExtColumnName of the requested name, while the emitted
                // definition uses the requested name itself. A name with no matching row throws
                // KeyNotFoundException.
                var dataRow = columns[DatabaseDestinationMappings.GetExtColumnName(columnName)];
                sb.Append(af.S.A.bme(-516240632) + columnName + af.S.A.bme(-516241935) + (string)dataRow[af.S.A.bme(-516186451)]);
            }

            return sb.ToString();
        }

        private static string GetCustomClauseStatement(DatabaseDestination table)
        {
            var match = string.Empty;
            var mappings = table.ExecutionMappings;
            var clause = table.OverrideMatchClause;
            // The default condition has one pair per where-mapping, joined with the same separator
            // as the insert match. With an override, the custom bulk statement is built with
            // exceptionTarget false.
            if (string.IsNullOrWhiteSpace(clause))
            {
                foreach (var keyValue in mappings.WhereMappingsStaging)
                {
                    var newClause = string.Format(
                        af.S.A.bme(-516271444)
                        , af.S.A.bme(-516201629), keyValue.Value, af.S.A.bme(-516201700), keyValue.Key);
                    if (!string.IsNullOrEmpty(match))
                        match += af.S.A.bme(-516220364);
                    match += newClause;
                }
            }
            else
            {
                match = mappings.GetCustomClauseBulkStatement(clause, table.ExternalColumns, false, af.S.A.bme(-516240632), false);
            }

            return match;
        }
    }
}
