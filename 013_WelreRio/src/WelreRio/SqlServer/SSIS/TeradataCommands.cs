/*
 * Builds the Teradata SQL commands that a database destination runs. Plain insert, update, delete
 * and select commands are delegated to a shared reflection-based builder. The staged bulk path is
 * written out here: an empty MULTISET temp table is created whose column types are read from the
 * DBC.ColumnsV catalog, and MERGE statements then insert, update or delete rows of dst.Table from
 * dst.TempTable. Those MERGE statements join target alias t to staging alias s through
 * match_clause, and update_clause fills their SET list. The temp table's name is returned by
 * SetupCreateTempTableCommand, but the later commands read dst.TempTable, so that property must
 * hold the created table's name before they are built.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Text;
using System.Text.RegularExpressions;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Holds no state; each method reads what it needs from the destination or connection passed
    /// in. Commands are returned unexecuted, except that GetIdentityColumn and the temp-table
    /// builder run catalog queries on the connection while building.
    /// </summary>
    static class TeradataCommands
    {
		#region Methods

        ///////////////////////////////////////////////////////////////////////
        public static DbCommand SetupInsertCommand(DatabaseDestination dst)
        {
            // Both quote arguments are a double quote, matching the quoted identifiers used in the
            // SQL written in this class.
            return ReflectionDatabaseCommands.SetupInsertCommand(dst, DatabaseType.Teradata, "\"", "\"");
        }

        ///////////////////////////////////////////////////////////////////////
        public static DbCommand SetupUpdateCommand(DatabaseDestination dst)
        {
            return ReflectionDatabaseCommands.SetupUpdateCommand(dst, DatabaseType.Teradata, "\"", "\"");
        }

        ///////////////////////////////////////////////////////////////////////
        public static DbCommand SetupDeleteCommand(DatabaseDestination dst)
        {
            return ReflectionDatabaseCommands.SetupDeleteCommand(dst, DatabaseType.Teradata, "\"", "\"");
        }

        ///////////////////////////////////////////////////////////////////////
        public static DbCommand SetupSelectCommand(DatabaseDestination dst)
        {
            return ReflectionDatabaseCommands.SetupSelectCommand(dst, DatabaseType.Teradata, "\"", "\"");
        }

        ///////////////////////////////////////////////////////////////////////
        public static DbCommand SetupCreateTempTableCommand(DatabaseDestination dst, List<string> referenceColumns, out string tempTableName)
        {
            // The name is formed from dst.TempSchema and the base name temp_table, and it is
            // handed back through the out parameter for the caller to keep.
            tempTableName = DatabaseCommands.FormatTempTableName(dst.TempSchema, string.Empty, "temp_table", string.Empty);

            StringBuilder sb = new StringBuilder();
            // MULTISET allows duplicate rows, so staged rows identical to one another are all kept
            // rather than rejected.
            sb.AppendFormat("CREATE MULTISET TABLE {0} AS (SELECT ", tempTableName);
            sb.Append(TeradataCommands.ColumnCursor(dst.Connection, dst.Table, referenceColumns));
            // WHERE 1=2 returns no rows and WITH NO DATA copies only the column definitions. For
            // example, a VARCHAR(50) column contributes CAST(NULL AS VARCHAR(50)) AS "name" and
            // becomes a VARCHAR(50) column of the temp table.
            sb.Append(" WHERE 1=2) WITH NO DATA");

            DbCommand cmd = dst.Connection.CreateCommand();
            cmd.CommandTimeout = dst.Timeout;
            cmd.CommandType = CommandType.Text;
            cmd.CommandText = sb.ToString();
            return cmd;
        }

        ///////////////////////////////////////////////////////////////////////
        public static DbCommand SetupDeleteTempCommand(DatabaseDestination dst)
        {
            DbCommand cmd = dst.Connection.CreateCommand();
            cmd.CommandTimeout = dst.Timeout;
            cmd.CommandType = CommandType.Text;
            // Drops dst.TempTable, not a freshly formatted name, so the caller must have stored
            // the created table's name there.
            cmd.CommandText = string.Format("DROP TABLE {0}", dst.TempTable);
            return cmd;
        }

        ///////////////////////////////////////////////////////////////////////
        public static DbCommand SetupTempInsertCommand(DatabaseDestination dst)
        {
            DbCommand cmd = dst.Connection.CreateCommand();
            cmd.CommandTimeout = dst.Timeout;
            cmd.CommandType = CommandType.Text;
            // The doubled braces survive this Format call as {0} and {1}, which a later Format
            // fills with the column list and the values. ON 1=0 never matches, so every source row
            // takes the NOT MATCHED insert branch.
            cmd.CommandText = string.Format("MERGE INTO {0} USING {1} ON 1=0 WHEN NOT MATCHED THEN INSERT ({{0}}) VALUES ({{1}});", dst.Table, dst.TempTable);
            return cmd;
        }

        ///////////////////////////////////////////////////////////////////////
        public static DbCommand SetupMergeUpdateCommand(DatabaseDestination dst)
        {
            DbCommand cmd = dst.Connection.CreateCommand();
            cmd.CommandTimeout = dst.Timeout;
            cmd.CommandType = CommandType.Text;
            // Only matched rows are touched here; staging rows with no counterpart in the target
            // are ignored.
            cmd.CommandText = string.Format(@"
MERGE INTO {0} AS {1}
USING 
(
SELECT * FROM {2}
)
AS {3}
ON 
(
{4}
)
WHEN MATCHED THEN UPDATE SET
  {5};
"
, dst.Table, "t", dst.TempTable, "s", match_clause(dst), update_clause(dst));
            return cmd;
        }

        ///////////////////////////////////////////////////////////////////////
        public static DbCommand SetupMergeCommand(DatabaseDestination dst)
        {
            string insert_clause = string.Empty;
            string insert_values = string.Empty;

            DbCommand cmd = dst.Connection.CreateCommand();
            cmd.CommandTimeout = dst.Timeout;

            // Each pair's Key is the staging column, cleaned by ReplaceNotAllowedAt, and its Value
            // is the target column. For example, the pairs ("a","A") and ("b","B") give "A", "B"
            // and CAST(s."a" AS VARCHAR(100)), CAST(s."b" AS VARCHAR(100)).
            foreach (KeyValuePair<string, string> i in dst.ExecutionMappings.InsertMappingsStaging)
            {
                // The two lists grow in step, so testing one of them is enough to know that a
                // separator is needed.
                if (!string.IsNullOrEmpty(insert_clause))
                {
                    insert_clause += ", ";
                    insert_values += ", ";
                }

                insert_clause += string.Format(@"""{0}""", i.Value);
                // Every staged value is cast to VARCHAR(100);
                // text longer than 100 characters would be cut to that length.
                insert_values += string.Format(@"CAST({0}.""{1}"" AS VARCHAR(100))", "s", DatabaseCommands.ReplaceNotAllowedAt(i.Key));
            }

            string sel_update = string.Empty;
            // With no bulk update mappings, the WHEN MATCHED branch is left out.
            if (dst.HasBulkUpdateMappings)
            {
                sel_update = string.Format(@"WHEN MATCHED THEN UPDATE SET {0}", update_clause(dst));
            }

            cmd.CommandType = CommandType.Text;
            // One statement both updates matched rows (when that branch is present) and inserts
            // the rest, joining target t to staging s on match_clause.
            cmd.CommandText = string.Format(@"
MERGE INTO {0} AS {1}
USING 
(
  SELECT * FROM {2}
) AS {3}
ON 
(
  {4}
)
{5}
WHEN NOT MATCHED THEN INSERT ({6}) VALUES ({7});"
, dst.Table, "t", dst.TempTable, "s", match_clause(dst), sel_update, insert_clause, insert_values);

            return cmd;
        }

        ///////////////////////////////////////////////////////////////////////
        public static DbCommand SetupMergeDeleteCommand(DatabaseDestination dst)
        {
            DbCommand cmd = dst.Connection.CreateCommand();
            cmd.CommandTimeout = dst.Timeout;
            cmd.CommandType = CommandType.Text;
            // Removes every target row that has a match in the staging table under match_clause.
            cmd.CommandText = string.Format(@"
MERGE INTO {0} AS {1}
USING 
(
SELECT * FROM {2}
)
AS {3}
ON 
(
{4}
)
WHEN MATCHED THEN DELETE;
"
, dst.Table, "t", dst.TempTable, "s", match_clause(dst));
            return cmd;
        }

        ///////////////////////////////////////////////////////////////////////
        public static string GetIdentityColumn(DbConnection cnn, string tableName)
        {
            // Captures up to three dot-separated name parts; group 3 feeds the TableName filter
            // and group 2, or group 1 when group 2 is empty, the DatabaseName filter.
            Match matchTN = Regex.Match(tableName, @"(?:(\w*|\w*."".*"")\.)?(?:(\w*|""\w*"")\.)?(?:(\w*|""\w*""))");

            // ExecuteScalar yields the first column of the first row. Convert.ToString turns a
            // null or DBNull result into an empty string, so a table with no identity column
            // returns "". Single quotes are doubled so that names fit inside the SQL literals. For
            // example, "db.tbl" gives group 1 "db", an empty group 2 and group 3 "tbl", so the
            // query filters on DatabaseName 'db'.
            using (DbCommand cmd = cnn.CreateCommand())
            {
                cmd.CommandText = string.Format("select ColumnName from DBC.ColumnsV where \"TableName\" = '{0}' and \"DatabaseName\" = '{1}' and ColumnName is not null and IdColType is not null;",
                    matchTN.Groups[3].Value.Replace("'", "''"), (matchTN.Groups[2].Value.Length > 0 ? matchTN.Groups[2] : matchTN.Groups[1]).Value.Replace("'", "''"));
                return Convert.ToString(cmd.ExecuteScalar());
            }
        }

        ///////////////////////////////////////////////////////////////////////
        private static string ColumnCursor(DbConnection cnn, string tableName, List<string> referenceColumns)
        {
            // Same name parsing as GetIdentityColumn: group 3 selects TableName and group 2,
            // or group 1 when group 2 is empty, selects DatabaseName.
            Match matchTN = Regex.Match(tableName, @"(?:(\w*|\w*."".*"")\.)?(?:(\w*|""\w*"")\.)?(?:(\w*|""\w*""))");
            // Produces the SELECT list for the temp-table command: one typed NULL with an alias
            // for each reference column, so the new table takes the target's column types.
            StringBuilder sb = new StringBuilder();

            // Keyed by catalog ColumnName; the lookup below throws KeyNotFoundException for a
            // reference column that the catalog does not list under the same spelling.
            Dictionary<string, DataRow> columnDef = new Dictionary<string, DataRow>();
            using (DbCommand cmd = cnn.CreateCommand())
            {
                cmd.CommandText = string.Format("select * from DBC.ColumnsV where \"TableName\" = '{0}' and \"DatabaseName\" = '{1}' order by ColumnID;",
                    matchTN.Groups[3].Value.Replace("'", "''"),
                    (matchTN.Groups[2].Value.Length > 0 ? matchTN.Groups[2] : matchTN.Groups[1]).Value.Replace("'", "''"));
                // The rows are copied into a DataTable so the reader can be closed before they are
                // used.
                using (DataTable dtf = new DataTable())
                {
                    using (DbDataReader rdr = cmd.ExecuteReader())
                    {
                        dtf.Load(rdr);
                    }
                    foreach (DataRow r in dtf.Rows) columnDef[(string)r["ColumnName"]] = r;
                }
            }

            // Output order follows referenceColumns, not ColumnID, because the catalog rows are
            // reached through the dictionary.
            for (int i = 0; i < referenceColumns.Count; i++)
            {
                // The cleaned name becomes the alias, while the catalog lookup uses
                // GetExtColumnName on the raw reference name.
                string column = DatabaseCommands.ReplaceNotAllowedAt(referenceColumns[i]);
                if (i > 0) sb.Append(", ");

                DataRow r = columnDef[DatabaseDestinationMappings.GetExtColumnName(referenceColumns[i])];
                // These direct casts assume non-null catalog values; a DBNull in ColumnLength
                // throws InvalidCastException here, while a DBNull CompressValue becomes null.
                string ColumnType = (string)r["ColumnType"];
                string CompressValue = r["CompressValue"] as string;
                int ColumnLength = (int)r["ColumnLength"];

                // These are kept as objects and are unboxed to short only by the types that use
                // them. Such unboxing succeeds only when the provider returns Int16 values.
                object DecimalTotalDigits = r["DecimalTotalDigits"];
                object DecimalFractionalDigits = r["DecimalFractionalDigits"];

                // Catalog type codes are two characters; single-letter codes carry a trailing
                // space, which Trim removes and PadRight restores, so "D ", "I " and "N " match
                // whether or not the driver kept the space.
                switch (ColumnType.Trim().PadRight(2))
                {
                    case "BF": sb.Append(string.Format(@"CAST(NULL AS BYTE({1})) AS ""{0}""", column, ColumnLength)); break;
                    case "BV": sb.Append(string.Format(@"CAST(NULL AS VARBYTE({1})) AS ""{0}""", column, ColumnLength)); break;
                    case "BO": sb.Append(string.Format(@"CAST(NULL AS BLOB({1})) AS ""{0}""", column, ColumnLength)); break;
                    case "CY": sb.Append(string.Format(@"CAST(NULL AS CHAR({1})) AS ""{0}""", column, ColumnLength)); break;
                    // This case splices CompressValue straight into the SQL text.
                    case "CF": sb.Append(@"CAST(NULL AS CHAR(" + ColumnLength + @")) AS """ + column + @""" COMPRESS (" + CompressValue + ")"); break;
                    case "CV": sb.Append(string.Format(@"CAST(NULL AS VARCHAR({1})) AS ""{0}""", column, ColumnLength)); break;
                    case "CO": sb.Append(string.Format(@"CAST(NULL AS CLOB({1})) AS ""{0}""", column, ColumnLength)); break;
                    case "BN": sb.Append(@"CAST(NULL AS FLOAT) AS """ + column + @""""); break;
                    // For example, DecimalTotalDigits 10 and DecimalFractionalDigits 2 give
                    // DECIMAL(10,2).
                    case "D ": sb.Append(string.Format(@"CAST(NULL AS DECIMAL({1},{2})) AS ""{0}""", column, (short)DecimalTotalDigits, (short)DecimalFractionalDigits)); break;
                    case "I ": sb.Append(@"CAST(NULL AS INTEGER) AS """ + column + @""""); break;
                    case "I8": sb.Append(@"CAST(NULL AS BIGINT) AS """ + column + @""""); break;
                    case "I1": sb.Append(@"CAST(NULL AS BYTEINT) AS """ + column + @""""); break;
                    case "I2": sb.Append(@"CAST(NULL AS SMALLINT) AS """ + column + @""""); break;
                    case "DA": sb.Append(@"CAST(NULL AS DATE) AS """ + column + @""""); break;
                    // AT and TS produce the same TIMESTAMP, with the precision taken from
                    // DecimalFractionalDigits.
                    case "AT": sb.Append(string.Format(@"CAST(NULL AS TIMESTAMP({1})) AS ""{0}""", column, (short)DecimalFractionalDigits)); break;
                    case "TS": sb.Append(string.Format(@"CAST(NULL AS TIMESTAMP({1})) AS ""{0}""", column, (short)DecimalFractionalDigits)); break;
                    case "TZ": sb.Append(string.Format(@"CAST(NULL AS TIME({1}) WITH TIME ZONE) AS ""{0}""", column, (short)DecimalFractionalDigits)); break;
                    case "SZ": sb.Append(string.Format(@"CAST(NULL AS TIMESTAMP({1}) WITH TIME ZONE) AS ""{0}""", column, (short)DecimalFractionalDigits)); break;
                    case "TM": sb.Append(string.Format(@"CAST(NULL AS TIME({1})) AS ""{0}""", column, (short)DecimalFractionalDigits)); break;
                    // Interval types take their leading precision from DecimalTotalDigits, and the
                    // SECOND parts take theirs from DecimalFractionalDigits.
                    case "YR": sb.Append(string.Format(@"CAST(NULL AS INTERVAL YEAR({1})) AS ""{0}""", column, (short)DecimalTotalDigits)); break;
                    case "YM": sb.Append(string.Format(@"CAST(NULL AS INTERVAL YEAR({1}) TO MONTH) AS ""{0}""", column, (short)DecimalTotalDigits)); break;
                    case "MO": sb.Append(string.Format(@"CAST(NULL AS INTERVAL MONTH({1})) AS ""{0}""", column, (short)DecimalTotalDigits)); break;
                    case "DY": sb.Append(string.Format(@"CAST(NULL AS INTERVAL DAY({1})) AS ""{0}""", column, (short)DecimalTotalDigits)); break;
                    case "HR": sb.Append(string.Format(@"CAST(NULL AS INTERVAL HOUR({1})) AS ""{0}""", column, (short)DecimalTotalDigits)); break;
                    case "HM": sb.Append(string.Format(@"CAST(NULL AS INTERVAL HOUR({1}) TO MINUTE) AS ""{0}""", column, (short)DecimalTotalDigits)); break;
                    case "HS": sb.Append(string.Format(@"CAST(NULL AS INTERVAL HOUR({1}) TO SECOND({2})) AS ""{0}""", column, (short)DecimalTotalDigits, (short)DecimalFractionalDigits)); break;
                    case "MI": sb.Append(string.Format(@"CAST(NULL AS INTERVAL MINUTE({1})) AS ""{0}""", column, (short)DecimalTotalDigits)); break;
                    case "MS": sb.Append(string.Format(@"CAST(NULL AS INTERVAL MINUTE({1}) TO SECOND({2})) AS ""{0}""", column, (short)DecimalTotalDigits, (short)DecimalFractionalDigits)); break;
                    case "SC": sb.Append(string.Format(@"CAST(NULL AS INTERVAL SECOND({1},{2})) AS ""{0}""", column, (short)DecimalTotalDigits, (short)DecimalFractionalDigits)); break;
                    case "N ": sb.Append(string.Format(@"CAST(NULL AS NUMBER({1},{2})) AS ""{0}""", column, (short)DecimalTotalDigits, (short)DecimalFractionalDigits)); break;
                    // Any other type code stops the whole build with a message naming the type
                    // code and the column.
                    default: throw new Exception(string.Format(Res.DatabaseDestination.NotSupportedColumnType_2P, ColumnType, column));
                }
            }

            return sb.ToString();
        }

        ///////////////////////////////////////////////////////////////////////
        private static string match_clause(DatabaseDestination a)
        {
            // By default, every WhereMappingsStaging pair adds t."Value" = s."cleaned key", joined
            // with AND. For example, the pairs ("id","ID") and ("k","K") give t."ID" = s."id" AND
            // t."K" = s."k". A non-blank OverrideMatchClause replaces all of this with a custom
            // clause prefixed for alias t.
            string s = string.Empty;

            DatabaseDestinationMappings m = a.ExecutionMappings;

            string mc = a.OverrideMatchClause;
            
            // An override that is only whitespace counts as absent, so the default clause is used.
            if (string.IsNullOrWhiteSpace(mc))
            {
                foreach (KeyValuePair<string, string> mkey in m.WhereMappingsStaging)
                {
                    string key = DatabaseCommands.ReplaceNotAllowedAt(mkey.Key);

                    string p = string.Format(@"{0}.""{1}"" = {2}.""{3}""", "t", mkey.Value, "s", key);
                    if (!string.IsNullOrEmpty(s)) s += " AND ";
                    s += p;
                }

            }
            else
            {
                s = m.GetCustomClauseBulkStatement(mc, a.ExternalColumns, true, "t.", false);
            }

            return s;
        }

        ///////////////////////////////////////////////////////////////////////
        private static string update_clause(DatabaseDestination a)
        {
            // Builds the SET list, in which each pair gives "TargetColumn" = s."cleaned key",
            // separated by commas. The target side is left unqualified because SET names columns
            // of the MERGE target. With no pairs, the result is an empty string.
            string s = string.Empty;

            foreach (KeyValuePair<string, string> kv in a.ExecutionMappings.UpdateMappingsStaging)
            {
                string k = DatabaseCommands.ReplaceNotAllowedAt(kv.Key);

                string p = string.Format(@"""{0}"" = {1}.""{2}""", kv.Value, "s", k);
                if (!string.IsNullOrEmpty(s)) s += ", ";
                s += p;
            }

            return s;
        }
		#endregion
    }
}
