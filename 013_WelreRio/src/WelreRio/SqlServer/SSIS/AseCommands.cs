/*
 * Builds the SQL commands that load rows into a table through a '#' staging table, reading column
 * names and types from the syscolumns, systypes and sysobjects catalog tables. Plain insert,
 * update, delete and select commands are passed to ReflectionDatabaseCommands with a bracket quote
 * pair. The staging commands are built here. The create-temp-table command copies each staging
 * column's type from the target table's catalog rows. The merge, update-from and delete-from
 * commands then join the target, aliased T, to metadata.TempTable, aliased S. The identity helpers
 * look up the identity column first and send a SET statement only when one exists.
 */
using System;
using System.Data.Common;
using System.Collections.Generic;
using System.Text;
using System.Data;

namespace WelreRio.SqlServer.SSIS
{
    internal static class AseCommands
    {
        /// <summary>
        /// Bracket pair handed to ReflectionDatabaseCommands so the four basic commands quote
        /// identifiers as [name].
        /// </summary>
        private const string QUOTE_LEFT = "[";
        private const string QUOTE_RIGHT = "]";

        /// <summary>
        /// The four Setup methods that follow differ only in which ReflectionDatabaseCommands
        /// builder they call. Each one fixes DatabaseType.Ase and the bracket quotes.
        /// </summary>
        public static DbCommand SetupInsertCommand(DatabaseDestination metadata)
        {
            return ReflectionDatabaseCommands.SetupInsertCommand(metadata, DatabaseType.Ase, QUOTE_LEFT, QUOTE_RIGHT);
        }

        public static DbCommand SetupUpdateCommand(DatabaseDestination metadata)
        {
            return ReflectionDatabaseCommands.SetupUpdateCommand(metadata, DatabaseType.Ase, QUOTE_LEFT, QUOTE_RIGHT);
        }

        public static DbCommand SetupDeleteCommand(DatabaseDestination metadata)
        {
            return ReflectionDatabaseCommands.SetupDeleteCommand(metadata, DatabaseType.Ase, QUOTE_LEFT, QUOTE_RIGHT);
        }

        public static DbCommand SetupSelectCommand(DatabaseDestination metadata)
        {
            return ReflectionDatabaseCommands.SetupSelectCommand(metadata, DatabaseType.Ase, QUOTE_LEFT, QUOTE_RIGHT);
        }

        /// <summary>
        /// The command is only created here, with the destination's timeout. Running it, on the
        /// same connection as the later statements, is left to the caller.
        /// </summary>
        public static DbCommand SetupSetQuotedIdentifierOnCommand(DatabaseDestination metadata)
        {
            DbCommand result = metadata.Connection.CreateCommand();
            result.CommandTimeout = metadata.Timeout;
            result.CommandType = CommandType.Text;
            result.CommandText = "SET QUOTED_IDENTIFIER ON";
            return result;
        }

        /// <summary>
        /// The formatted staging name is returned through tempTable. The merge, update-from and
        /// delete-from commands do not use it; they read the staging name from metadata.TempTable.
        /// </summary>
        public static DbCommand SetupCreateTempTableCommand(DatabaseDestination metadata, List<String> columnNames, out String tempTable)
        {
            // Table is split on '.' and the first two parts and the last name the temp table, so a
            // name without a dot throws here; e.g. "db.dbo.Orders" gives "#db_STG_dbo_Orders".
            String[] tableParts = metadata.Table.Split('.');
            // With more than three parts, the parts between the second and the last are dropped,
            // e.g. "a.b.c.d" gives "#a_STG_b_d".
            String tempTableOriginal = String.Format("#{0}_STG_{1}_{2}", tableParts[0], tableParts[1], tableParts[tableParts.Length - 1]);
            
            tempTable = DatabaseCommands.FormatTempTableName(metadata.TempSchema, tempTableOriginal, string.Empty, string.Empty);

            StringBuilder sb = new StringBuilder();

            sb.AppendFormat("CREATE TABLE {0} (", tempTable);

            // Column types come from the target table's catalog, not from the pipeline. Every
            // entry of columnNames, after GetExtColumnName, must therefore be a column of
            // metadata.Table.
            sb.Append(BuildTempTableColumnDefs(metadata.Connection, metadata.Table, columnNames));

            sb.AppendFormat(")");

            DbCommand cmd = metadata.Connection.CreateCommand();

            cmd.CommandTimeout = metadata.Timeout;

            cmd.CommandType = CommandType.Text;

            cmd.CommandText = sb.ToString();

            return cmd;
        }

        public static DbCommand SetupMergeUpdateCommand(DatabaseDestination metadata)
        {
            DbCommand cmd = metadata.Connection.CreateCommand();

            cmd.CommandTimeout = metadata.Timeout;

            cmd.CommandType = CommandType.Text;

            // Update-from join: only target rows that match a staging row under the where clause
            // get the SET list, e.g. T.[Qty] = S.[Qty].
            cmd.CommandText = String.Format
                (
                @"update {1}
                set {5}
                from {0} {1}, {2} {3} where {4}",
                            metadata.Table, // {0}
                            "T", // {1}
                            metadata.TempTable, // {2}
                            "S", // {3}
                            CreateWhereMatchSQLForSybase(metadata), // {4}
                            CreateUpdateSQLForSybase(metadata) // {5}
                );
            return  cmd;
        }
        public static DbCommand SetupTempDeleteCommand(DatabaseDestination metadata)
        {
            DbCommand cmd = metadata.Connection.CreateCommand();
            cmd.CommandTimeout = metadata.Timeout;
            cmd.CommandType = CommandType.Text;
            // Removes target rows that have a matching staging row. The join clause is built again
            // here, which queries the catalog once more through GetColumnTypes.
            cmd.CommandText = string.Format("delete {1} from {0} {1}, {2} {3} where {4}", metadata.Table, "T", metadata.TempTable, "S", CreateWhereMatchSQLForSybase(metadata));
            return cmd;
        }
        /// <summary>
        /// One MERGE statement inserts staging rows that have no match. When bulk update mappings
        /// exist, it also updates the rows that do match.
        /// </summary>
        public static DbCommand SetupMergeCommand(DatabaseDestination metadata)
        {
            string insertColumnNamesList = string.Empty;
            string insertColumnValuesList = string.Empty;

            DbCommand cmd = metadata.Connection.CreateCommand();

            cmd.CommandTimeout = metadata.Timeout;

            // Each insert mapping adds a target column (Value) to the names list and the cleaned
            // staging column (Key) to the values list, so both lists keep the same order. For
            // example, mappings A→X and B→Y give "[X], [Y]" and "[S].[A], [S].[B]", assuming
            // cleaning leaves those names unchanged.
            foreach (var extColumnMap in metadata.ExecutionMappings.InsertMappingsStaging)
            {
                string extColumnValue = DatabaseCommands.ReplaceNotAllowedAt(extColumnMap.Key);

                // Only the names list is tested. Both lists grow in the same step, so the values
                // list gets its separator at the same point.
                if (!String.IsNullOrEmpty(insertColumnNamesList))
                {
                    insertColumnNamesList += ", ";
                    insertColumnValuesList += ", ";
                }

                insertColumnNamesList += String.Format
                        (
                            @"[{0}]",
                                extColumnMap.Value // {0}
                        );

                insertColumnValuesList += String.Format
                        (
                            @"[{0}].[{1}]",
                                "S", // {0}
                                extColumnValue // {1}
                        );
            }

            // Without bulk update mappings, the WHEN MATCHED branch is left out and existing
            // target rows are not changed. The clause starts with its own space because it is
            // placed directly after the match condition.
            string updateCaluse = metadata.HasBulkUpdateMappings ? string.Format(@" when matched then update set {0}", CreateUpdateSQLForSybase(metadata)) : string.Empty;

            cmd.CommandType = CommandType.Text;

            cmd.CommandText = String.Format
                (
                    @"merge into {0} as {1} using {2} as {3} on {4}{5} when not matched then insert ({6}) values ({7});",
                        metadata.Table, // {0}
                        "T", // {1}
                        metadata.TempTable, // {2}
                        "S", // {3}
                        CreateWhereMatchSQLForSybase(metadata), // {4}
                        updateCaluse, // {5}
                        insertColumnNamesList, // {6}
                        insertColumnValuesList // {7}
                );

            return cmd;
        }

        /// <summary>
        /// Looks in the database named by the first part of table for a syscolumns row whose status
        /// equals 0x80, matching the table by its third part. Single quotes in the table name are
        /// doubled for the string literal. A name with fewer than three parts throws
        /// IndexOutOfRangeException. Convert.ToString turns a missing row into an empty string,
        /// which the callers test with IsNullOrWhiteSpace.
        /// </summary>
        public static string GetIdentityColumn(DbConnection conn, string table)
        {
            string[] tablePart = table.Split(new char[] { '.' });
            using (DbCommand cmd = conn.CreateCommand()) {
                cmd.CommandText = string.Format("SELECT A.name FROM {0}.dbo.syscolumns A inner join {0}.dbo.sysobjects B on A.id=B.id where A.status = 0x80 and B.name = '{2}'", tablePart[0], tablePart[1], tablePart[2].Replace("'", "''"));
                return Convert.ToString(cmd.ExecuteScalar());
            }
        }

        /// <summary>
        /// table drives the catalog lookup, while dbName is the text placed in the SET statement.
        /// If columnNames is null, identity insert is switched on whenever an identity column
        /// exists. Otherwise it is switched on only when Array.IndexOf finds the identity name
        /// among columnNames, which is an exact, case-sensitive match. The result tells whether the
        /// SET statement ran.
        /// </summary>
        public static bool TurnOnIdentityInsert(DbConnection conn, string table, string dbName, string[] columnNames = null)
        {
            var identity = GetIdentityColumn(conn, table);
            if (!string.IsNullOrWhiteSpace(identity))
            {
                if ((columnNames == null) || (Array.IndexOf(columnNames, identity) > -1))
                {
                    using (DbCommand cmd = conn.CreateCommand()) {
                        cmd.CommandText = string.Format("SET IDENTITY_INSERT {0} ON", dbName);
                        cmd.ExecuteNonQuery();
                    }

                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// There is no column filter here, so OFF is sent whenever the table has an identity
        /// column. This holds even if TurnOnIdentityInsert skipped ON because the identity column
        /// was not in its list.
        /// </summary>
        public static bool TurnOffIdentityInsert(DbConnection conn, string table, string dbName)
        {
            var identity = GetIdentityColumn(conn, table);
            if (!string.IsNullOrWhiteSpace(identity)) {
                using (DbCommand cmd = conn.CreateCommand()) {
                    cmd.CommandText = string.Format("SET IDENTITY_INSERT {0} OFF", dbName);
                    cmd.ExecuteNonQuery();
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Uses the same identity lookup as the insert helpers. It sends SET IDENTITY_UPDATE ON and
        /// returns true only when an identity column exists.
        /// </summary>
        public static bool TurnOnIdentityUpdate(DbConnection conn, string table, string dbName)
        {
            var identity = GetIdentityColumn(conn, table);
            if (!string.IsNullOrWhiteSpace(identity)) {
                using (DbCommand cmd = conn.CreateCommand()) {
                    cmd.CommandText = $"SET IDENTITY_UPDATE {dbName} ON";
                    cmd.ExecuteNonQuery();
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Maps each column of a user table (type 'U') to its type name. The owner comes from the
        /// second name part through user_id, and the table from the third part. The query reads the
        /// dbo catalog tables of the connection's current database. If two rows share a name, the
        /// later row overwrites the earlier one.
        /// </summary>
        public static Dictionary<string, string> GetColumnTypes(DbConnection conn, string table)
        {
            string[] tablePart = table.Split(new char[] { '.' });

            var result = new Dictionary<string, string>();
            using (DbCommand cmd = conn.CreateCommand()) {
                // Both name parts go into quoted literals with single quotes doubled, e.g. a'b
                // becomes a''b.
                cmd.CommandText = string.Format("SELECT cols.name, types.name AS type\r\nFROM dbo.syscolumns cols\r\nJOIN dbo.systypes types on types.usertype = cols.usertype\r\nJOIN dbo.sysobjects tabs on tabs.id = cols.id\r\nWHERE tabs.name = '{1}' AND tabs.type = 'U' AND tabs.uid = user_id('{0}')", tablePart[1].Replace("'", "''"), tablePart[2].Replace("'", "''"));
                using (DbDataReader r = cmd.ExecuteReader()) {
                    while (r.Read()) {
                        result[(string)r["name"]] = (string)r["type"];
                    }

                    return result;
                }
            }
        }

        #region auxilliary methods

        /// <summary>
        /// Builds one SET item from a target and a staging name, e.g. ("Qty", "Qty") gives T.[Qty]
        /// = S.[Qty].
        /// </summary>
        private static string GetColumnMatchPair(String columnNameLeft, String columnNameRight)
        {
            return string.Format
                (
                    @"{0}.[{1}] = {2}.[{3}]",
                        "T", // {0}
                        columnNameLeft, // {1}
                        "S", // {2}
                        columnNameRight // {3}
                );
        }
        /// <summary>
        /// LIKE or = is chosen by DbUtils.ShouldUseLike, keyed on the target column name (left) and
        /// the types read from the catalog.
        /// </summary>
        private static string constructWhereMatch(Dictionary<string, string> columnTypes, string left, string right)
        {
            if (DbUtils.ShouldUseLike(left, columnTypes))
            {
                return string.Format
                    (
                        @"{0}.[{1}] like {2}.[{3}]",
                            "T", // {0}
                            left, // {1}
                            "S", // {2}
                            right // {3}
                    );
            }
            else
            {
                return string.Format("{0}.[{1}] = {2}.[{3}]", "T", left, "S", right);
            }
        }
        /// <summary>
        /// Reads the target's columns from the catalog of the database named by the first part of
        /// tableName. It then writes one definition per requested column, in the order of
        /// columnNames.
        /// </summary>
        private static string BuildTempTableColumnDefs(System.Data.Common.DbConnection conn, String tableName, List<String> columnNames)
        {
            string[] tableNameParts = tableName.Split(new char[] { '.' });
            StringBuilder sb = new StringBuilder();
            Dictionary<String, DataRow> columnMetadata = new Dictionary<string, DataRow>();
            using (DbCommand sqlCmd = conn.CreateCommand())
            {
                sqlCmd.CommandText = string.Format(@"select cols.name, types.name as type, cols.length, types.length as type_length, cols.prec, cols.scale
                                                    from {0}.dbo.syscolumns cols
                                                    join {0}.dbo.systypes types on types.usertype = cols.usertype
                                                    join {0}.dbo.sysobjects tabs on tabs.id = cols.id
                                                    where tabs.name = '{2}' and tabs.type = 'U'", tableNameParts[0], tableNameParts[1], tableNameParts[2].Replace("'", "''"));
                // The reader is loaded into a DataTable and closed. The rows are then indexed by
                // column name; if a name appears twice, the last row wins.
                using (DataTable schema = new DataTable("columns"))
                {
                    using (var dr = sqlCmd.ExecuteReader())
                    {
                        schema.Load(dr);
                    }

                    foreach (DataRow metadata in schema.Rows)
                        columnMetadata[(string)metadata["name"]] = metadata;
                }
            }
            
            for (int x = 0; x < columnNames.Count; x++)
            {
                String extColumnValue = DatabaseCommands.ReplaceNotAllowedAt(columnNames[x]);

                if (x > 0)
                {
                    sb.Append(", ");
                }

                // Throws KeyNotFoundException when a requested column is not in the target table.
                DataRow metadata = columnMetadata[DatabaseDestinationMappings.GetExtColumnName(columnNames[x])];
                string columnType = (string)metadata["type"];
                // These casts need the catalog values to arrive as int, and precision and scale as
                // byte further down. Any other CLR type throws InvalidCastException.
                int colLength = (int)metadata["length"];
                int typeLength = (int)metadata["type_length"];
                object precision = metadata["prec"];
                object scale = metadata["scale"];

                switch (columnType)
                {
                    case "bit":
                    case "tinyint":
                    case "smallint":
                    case "int":
                    case "bigint":
                    case "money":
                    case "smallmoney":
                    case "real":
                    case "float":
                    case "date":
                    case "time":
                    case "datetime":
                    case "smalldatetime":
                    case "timestamp":
                        sb.Append(" [" + extColumnValue + "] " + columnType);
                        break;
                    case "char":
                    case "varchar":
                    case "binary":
                    case "varbinary":
                        sb.Append(string.Format(" [{0}] {1}({2})", extColumnValue, columnType, colLength));
                        break;
                    case "nchar":
                        // nchar halves the stored length, e.g. a length of 40 gives nchar(20).
                        sb.Append(string.Format(" [{0}] {1}({2})", extColumnValue, columnType, colLength / 2));
                        break;
                    case "numeric":
                    case "decimal":
                        // For example, prec 18 and scale 2 give numeric(18,2).
                        sb.Append(string.Format(" [{0}] {1}({2},{3})", extColumnValue, columnType, (byte)precision, (byte)scale));
                        break;
                    case "nvarchar":
                        // For nvarchar the length is halved as well, e.g. a length of 20 gives
                        // nvarchar(10).
                        sb.Append(string.Format(" [{0}] {1}({2})", extColumnValue, columnType, colLength / 2));
                        break;
                    case "smalldecimal":
                        // smalldecimal is always written as decimal(10,4), whatever its catalog
                        // precision.
                        sb.Append(" [" + extColumnValue + "] decimal(10,4)");
                        break;
                    case "datetime2":
                    case "datetimeoffset":
                        // Both types are narrowed to datetime in the staging table.
                        sb.Append(" [" + extColumnValue + "] datetime");
                        break;
                    case "uniqueidentifier":
                        sb.Append(" [" + extColumnValue + "] " + columnType);
                        break;
                    // For any other type, a non-null precision gives type(p,s). Otherwise a length
                    // that differs from the type's own length gives type(n), e.g. length 50 with
                    // type_length 255 gives type(50). Failing both, the bare type name is used.
                    default:
                        if (!(precision is DBNull))
                        {
                            sb.Append(string.Format(" [{0}] {1}({2},{3})", extColumnValue, columnType, (byte)precision, (byte)scale));
                        }
                        else if (typeLength != colLength)
                        {
                            sb.Append(string.Format(" [{0}] {1}({2})", extColumnValue, columnType, colLength));
                        }
                        else
                        {
                            sb.Append(" [" + extColumnValue + "] " + columnType);
                        }
                        break;
                }

                // Every column except bit gets an explicit null; bit columns get no nullability
                // keyword.
                if (columnType != "bit")
                {
                    sb.Append(" null");
                }
            }

            return sb.ToString();
        }

        /// <summary>
        /// Builds the join condition shared by the merge, update-from and delete-from commands.
        /// Without an override, it ANDs one comparison per where mapping, with Value as the target
        /// column and the cleaned Key as the staging column, e.g. T.[A] = S.[A] AND T.[B] like
        /// S.[B]. A non-blank override clause is passed to GetCustomClauseBulkStatement instead.
        /// Column types are fetched on every call, even when the override path does not use them.
        /// </summary>
        private static string CreateWhereMatchSQLForSybase(DatabaseDestination metadata)
        {
            string result = string.Empty;

            var columnTypes = GetColumnTypes(metadata.Connection, metadata.Table);
            DatabaseDestinationMappings maps = metadata.ExecutionMappings;

            var overrideMatchClause = metadata.OverrideMatchClause;

            if (String.IsNullOrWhiteSpace(overrideMatchClause))
            {
                foreach (var whereColumnMapsTemp in maps.WhereMappingsStaging)
                {
                    string extColumnValue = DatabaseCommands.ReplaceNotAllowedAt(whereColumnMapsTemp.Key);

                    string whereMatch = constructWhereMatch(columnTypes, whereColumnMapsTemp.Value, extColumnValue);

                    if (!String.IsNullOrEmpty(result))
                    {
                        result += " AND ";
                    }

                    result += whereMatch;
                }
            }
            else
            {
                result = maps.GetCustomClauseBulkStatement(overrideMatchClause, metadata.ExternalColumns, true, " [", false);
            }

            return result;
        }
        /// <summary>
        /// Joins one T.[target] = S.[staging] pair per update mapping with commas to form the SET
        /// list. With no update mappings it returns an empty string.
        /// </summary>
        private static string CreateUpdateSQLForSybase(DatabaseDestination metadata)
        {
            string result = string.Empty;

            foreach (var yColumnMapsTemp in metadata.ExecutionMappings.UpdateMappingsStaging)
            {
                string yColumnValue = DatabaseCommands.ReplaceNotAllowedAt(yColumnMapsTemp.Key);

                string yColumnMatch = GetColumnMatchPair(yColumnMapsTemp.Value, yColumnValue);

                if (!String.IsNullOrEmpty(result))
                {
                    result += ", ";
                }

                result += yColumnMatch;
            }
            return result;
        }
        #endregion
    }
}
