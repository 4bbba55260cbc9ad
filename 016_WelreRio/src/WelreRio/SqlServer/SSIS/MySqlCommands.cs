/*
 * Builds the DbCommands that a MySQL database destination runs. Plain insert, update, delete and
 * select commands are handed to ReflectionDatabaseCommands with DatabaseType.MySql. The staging
 * commands fill text templates from Res with clauses built from the destination's mapping
 * dictionaries, quoting column names with backticks. GetUpdateClause supplies the shared match
 * condition for the fill-temp-update, temp-update and temp-delete templates.
 * SetupCreateTempTableCommand copies column types from the destination table's SHOW COLUMNS output
 * into a temporary-table definition.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Text;
using System.Text.RegularExpressions;

namespace WelreRio.SqlServer.SSIS
{
    internal static partial class MySqlCommands
    {
        public static DbCommand SetupInsertCommand(DatabaseDestination destination)
        {
            // The two string arguments go unchanged to the shared builder; the update, delete and
            // select setups below pass the same pair.
            return ReflectionDatabaseCommands.SetupInsertCommand(
                destination,
                DatabaseType.MySql,
                "IDENTITY()",
                "CAPTURE_INSERT_ID()");
        }

        public static DbCommand SetupUpdateCommand(DatabaseDestination destination)
        {
            return ReflectionDatabaseCommands.SetupUpdateCommand(
                destination,
                DatabaseType.MySql,
                "IDENTITY()",
                "CAPTURE_INSERT_ID()");
        }

        public static DbCommand SetupDeleteCommand(DatabaseDestination destination)
        {
            return ReflectionDatabaseCommands.SetupDeleteCommand(
                destination,
                DatabaseType.MySql,
                "IDENTITY()",
                "CAPTURE_INSERT_ID()");
        }

        public static DbCommand SetupSelectCommand(DatabaseDestination destination)
        {
            return ReflectionDatabaseCommands.SetupSelectCommand(
                destination,
                DatabaseType.MySql,
                "IDENTITY()",
                "CAPTURE_INSERT_ID()");
        }

        public static DbCommand SetupFillTempUpdateCommand(DatabaseDestination destination)
        {
            string conditionClause = string.Empty;
            DbCommand command = destination.Connection.CreateCommand();
            command.CommandTimeout = destination.Timeout;

            // Each staging where-key is formatted with the source alias and the results are joined
            // with ", ". With no where mappings the clause stays empty.
            foreach (KeyValuePair<string, string> kv in destination.ExecutionMappings.WhereMappingsStaging)
            {
                string expression = string.Format(Res.MySqlInsertNewEx, DatabaseDestination.SourceKeyWord, kv.Key);
                if (!string.IsNullOrEmpty(conditionClause))
                    conditionClause += ", ";
                conditionClause += expression;

            }

            command.CommandType = CommandType.Text;
            // The argument order fixes which value fills each {n} placeholder of the
            // MySqlFillTempUpdateCmd template.
            command.CommandText = string.Format(
                Res.MySqlFillTempUpdateCmd,
                    destination.TempTable,
                    conditionClause,
                    destination.Table,
                    DatabaseDestination.TargetKeyWord,
                    DatabaseDestination.SourceKeyWord,
                    GetUpdateClause(destination));

            return command;
        }

        public static DbCommand SetupTempUpdateCommand(DatabaseDestination destination)
        {
            string updateClause = string.Empty;

            DbCommand command = destination.Connection.CreateCommand();
            command.CommandTimeout = destination.Timeout;

            // Key is the staging column and value the destination column. They go into
            // MySqlUpdateExisting as target alias, value, source alias, key, and the pieces are
            // joined with ", ".
            foreach (KeyValuePair<string, string> kv in destination.ExecutionMappings.UpdateMappingsStaging)
            {
                string expression = string.Format(Res.MySqlUpdateExisting,
                    DatabaseDestination.TargetKeyWord, kv.Value,
                    DatabaseDestination.SourceKeyWord, kv.Key);

                if (!string.IsNullOrEmpty(updateClause))
                    updateClause += ", ";

                updateClause += expression;
            }


            command.CommandType = CommandType.Text;
            // The template receives the match condition from GetUpdateClause in slot 4 and the
            // comma-joined column list in slot 5.
            command.CommandText = string.Format(
                Res.MySqlTempUpdateCmd,
                    destination.Table,
                    DatabaseDestination.TargetKeyWord,
                    destination.TempTable,
                    DatabaseDestination.SourceKeyWord,
                    GetUpdateClause(destination),
                    updateClause);

            return command;
        }

        public static DbCommand SetupTempDeleteCommand(DatabaseDestination destination)
        {
            DbCommand command = destination.Connection.CreateCommand();
            command.CommandTimeout = destination.Timeout;
            command.CommandType = CommandType.Text;
            // TargetKeyWord fills both slot 0 and slot 2 of the template.
            command.CommandText = string.Format(
                Res.MySqlTempDeleteCmd,
                    DatabaseDestination.TargetKeyWord,
                    destination.Table,
                    DatabaseDestination.TargetKeyWord,
                    destination.TempTable,
                    DatabaseDestination.SourceKeyWord,
                    GetUpdateClause(destination));

            return command;
        }

        /// <summary>
        /// With dest true, rows are compared with the second temp table (TempTable plus
        /// SecondTempTableSuffix) and staging key names are used on both sides. With dest false,
        /// the comparison is against destination.Table using the mapped destination names.
        /// </summary>
        public static DbCommand SetupTempInsertCommand(DatabaseDestination destination, bool dest)
        {
            string insClause = string.Empty;
            string valClause = string.Empty;
            string conditionClause = string.Empty;

            DbCommand command = destination.Connection.CreateCommand();
            command.CommandTimeout = destination.Timeout;

            DatabaseDestinationMappings m = destination.ExecutionMappings;

            // Both lists are built in the same order so the columns line up. Mappings a→X and b→Y
            // give "X, Y" and "<SourceKeyWord>.`a`, <SourceKeyWord>.`b`"; the destination names
            // are used as they stand, without added quotes.
            foreach (KeyValuePair<string, string> kv in m.InsertMappingsStaging)
            {
                if (!string.IsNullOrEmpty(insClause))
                {
                    insClause += ", ";
                    valClause += ", ";
                }

                insClause += kv.Value;
                valClause += DatabaseDestination.SourceKeyWord + ".`" + kv.Key + "`";
            }

            string targetClause = destination.OverrideMatchClause;

            // Without an override, the condition is an AND of one equality per where mapping.
            // Otherwise the custom clause is converted by GetCustomClauseBulkStatement with
            // backtick quoting and the same dest flag.
            if (string.IsNullOrWhiteSpace(targetClause))
            {
                foreach (KeyValuePair<string, string> kv in m.WhereMappingsStaging)
                {
                    string colName = dest ? kv.Key : kv.Value;

                    // The staging side uses the staging key name; the compared table uses the name
                    // that fits it.
                    string whereEx = DatabaseDestination.SourceKeyWord + ".`" + kv.Key + "` = " + DatabaseDestination.TargetKeyWord + ".`" + colName + "`";

                    if (!string.IsNullOrEmpty(conditionClause))
                        conditionClause += " AND ";
                    conditionClause += whereEx;
                }
            }
            else
            {
                conditionClause = m.GetCustomClauseBulkStatement(targetClause, destination.ExternalColumns, false, "`", dest);
            }

            command.CommandType = CommandType.Text;
            command.CommandText = string.Format(
                Res.MySqlTempInsertCmd,
                    destination.Table,
                    insClause,
                    valClause,
                    destination.TempTable,
                    DatabaseDestination.SourceKeyWord,
                    dest ? (destination.TempTable + DatabaseCommands.SecondTempTableSuffix) : destination.Table,
                    DatabaseDestination.TargetKeyWord,
                    conditionClause);

            return command;
        }

        public static string GetIdentityColumn(DbConnection connection, string table)
        {
            // The pattern splits at the first dot: "shop.orders" gives schema "shop" and table
            // "orders", while "a.b.c" gives "a" and "b.c". A name with no dot does not match, both
            // groups are empty, and the branch below fills them in.
            Match m = Regex.Match(table, @"([^.]+)\.(.+)");

            string schema = m.Groups[1].Value;

            string tableName = m.Groups[2].Value;

            if (string.IsNullOrWhiteSpace(schema))
            {
                using (DbCommand cmd = connection.CreateCommand())
                {
                    cmd.CommandText = "SELECT DATABASE()";
                    // The current database becomes the schema, and the whole given name is used as
                    // the table name.
                    schema = Convert.ToString(cmd.ExecuteScalar());
                    tableName = table;
                }
            }


            using (DbCommand command = connection.CreateCommand())
            {
                // Backslashes are doubled and single quotes doubled before both names are embedded
                // in string literals.
                string safeSchema = schema.Replace("\\", "\\\\").Replace("'", "''");
                string safeTableName = tableName.Replace("\\", "\\\\").Replace("'", "''");
                command.CommandText = string.Format("SELECT column_name FROM information_schema.columns WHERE table_schema = '{0}' AND table_name = '{1}' AND extra LIKE '%auto_increment%'", safeSchema, safeTableName);
                // Returns the name of the auto-increment column, or an empty string when there is
                // none.
                return Convert.ToString(command.ExecuteScalar());
            }
        }

        public static DbCommand SetupCreateTempTableCommand(DatabaseDestination destination, List<string> dColumns, out string tempTableName)
        {
            // The temp name comes from the destination's TempSchema, with the other three parts
            // left empty.
            tempTableName = DatabaseCommands.FormatTempTableName(destination.TempSchema, string.Empty, string.Empty, string.Empty);
            StringBuilder sb = new StringBuilder();

            // IF NOT EXISTS keeps an existing temporary table of that name instead of failing.
            sb.AppendFormat("CREATE TEMPORARY TABLE IF NOT EXISTS `{0}` (", tempTableName);
            sb.Append(GetColumnsStatement(destination.Connection, destination.Table, dColumns));
            sb.Append("\n)\nCHARACTER SET utf8 COLLATE utf8_general_ci");

            DbCommand command = destination.Connection.CreateCommand();
            command.CommandTimeout = destination.Timeout;
            command.CommandType = CommandType.Text;
            command.CommandText = sb.ToString();
            return command;
        }

        private static string GetColumnsStatement(DbConnection connection, string table, List<string> dColumns)
        {
            StringBuilder sb = new StringBuilder();

            Dictionary<string, DataRow> pairs = new Dictionary<string, DataRow>();

            using (DbCommand command1 = connection.CreateCommand())
            {
                // The table's column list (one row per column, no data rows read) is loaded into a
                // DataTable and its rows are indexed by the Field name they carry; Type is the full
                // column type, such as varchar(20).
                command1.CommandText = "SHOW COLUMNS FROM " + table;

                using (DataTable schema = new DataTable())
                {
                    using (DbDataReader reader = command1.ExecuteReader())
                    {
                        schema.Load(reader);
                    }

                    foreach (DataRow row in schema.Rows)
                    {
                        // Rows are keyed by the Field column with the default case-sensitive
                        // comparer; a repeated name would overwrite the earlier row.
                        pairs[(string)row["Field"]] = row;
                    }
                }
            }

            for (int i = 0; i < dColumns.Count; ++i)
            {
                string column = dColumns[i];

                if (i > 0)
                    sb.Append(", \n ");

                // The lookup uses GetExtColumnName of the requested column, and a name not found
                // throws KeyNotFoundException from the dictionary. The output keeps the requested
                // name but takes the destination's type, for example "`Id` int(11), \n `Name`
                // varchar(20)".
                DataRow dr = pairs[DatabaseDestinationMappings.GetExtColumnName(column)];
                sb.Append("`" + column + "` " + (string)dr["Type"]);
            }

            return sb.ToString();
        }

        /// <summary>
        /// Builds the match condition shared by the staging update, fill and delete commands: an
        /// AND of MySqlUpdateExisting pieces per where mapping. With an override clause, the custom
        /// text is converted with dest fixed to false.
        /// </summary>
        private static string GetUpdateClause(DatabaseDestination destination)
        {
            string whereClause = string.Empty;

            DatabaseDestinationMappings m = destination.ExecutionMappings;

            string targetClause = destination.OverrideMatchClause;

            if (string.IsNullOrWhiteSpace(targetClause))
            {
                foreach (KeyValuePair<string, string> kv in m.WhereMappingsStaging)
                {
                    string whereEx = string.Format(Res.MySqlUpdateExisting, DatabaseDestination.TargetKeyWord, kv.Value, DatabaseDestination.SourceKeyWord, kv.Key);

                    if (!string.IsNullOrEmpty(whereClause))
                        whereClause += " AND ";
                    whereClause += whereEx;
                }
            }
            else
            {
                whereClause = m.GetCustomClauseBulkStatement(targetClause, destination.ExternalColumns, false, "`", false);
            }

            return whereClause;
        }
    }
}
