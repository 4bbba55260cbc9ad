/*
 * Builds T-SQL text that recreates table columns and indexes from SQL Server catalog metadata, for
 * code in the SSIS namespace that works with an SsisConnection. Callers take the query text from
 * GetSqlSelectColumns or GetSqlSelectIndexes, run it themselves, and pass each resulting DataRow
 * to GetColumn or GetIndex. GetIndex runs one more query itself, for the index's columns, through
 * the connection it is given. The nested Sql class holds the catalog queries, and the DataRow
 * column names read here must match the aliases those queries define.
 */
using System;
using System.Linq;
using System.Text;
using System.Data;
using System.Xml.Serialization;

using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;

using WelreRio.Utils;

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// Static helpers only; the class keeps no state between calls.
	/// </summary>
	class Scripter
	{
        public static string GetSqlSelectColumns()
        {
            return Sql.SelectColumns_2P;
        }

        /// <summary>
        /// Fills the {0} slot in the index query: true gives "is_primary_key &lt;&gt; 0", so only
        /// primary keys match, and false gives "&lt;&gt; 1", so only non-primary indexes match.
        /// </summary>
        public static string GetSqlSelectIndexes(bool primary)
        {
            return string.Format(Sql.SelectIndexes_4P, primary ? 0 : 1);
        }

        /// <summary>
        /// Produces one column definition for a CREATE TABLE body from a row of SelectColumns_2P,
        /// for example "[Id] [int] IDENTITY(1,1) NOT NULL".
        /// </summary>
        public static string GetColumn(DataRow column)
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat("{0} ", SsisConnection.MakeSqlBracket(column["column_name"]));

            // Computed columns take a separate branch that emits only the name and the AS
            // expression; type, identity and default are never written for them.
            bool is_computed = (bool) column["is_computed"];
            if (is_computed)
            {
                // Convert.ToString turns DBNull from the LEFT JOIN into an empty string, so a
                // missing definition leaves just the column name.
                string computed_def = Convert.ToString(column["computed_def"]);
                if (!string.IsNullOrEmpty(computed_def))
                {
                    // The collation is attached inside the computed expression, e.g. "(expr
                    // COLLATE Latin1_General_CI_AS)", rather than after it.
                    string collation_name = Convert.ToString(column["collation_name"]);
                    if (!string.IsNullOrEmpty(collation_name))
                        computed_def = string.Format("({0} COLLATE {1})", computed_def, collation_name);

                    sb.AppendFormat(" AS {0}", computed_def);

                    // NULL-ability is written only for persisted computed columns, and then only
                    // as NOT NULL.
                    bool is_persisted = (bool) column["is_persisted"];
                    if (is_persisted)
                    {
                        sb.Append(" PERSISTED");

                        bool is_nullable = (bool) column["is_nullable"];
                        if (!is_nullable)
                            sb.Append(" NOT NULL");
                    }
                }
            }
            else
            {
                // For non-computed columns, the order of the output is type, ROWGUIDCOL, IDENTITY,
                // COLLATE, NULL or NOT NULL, DEFAULT.
                byte type_id = (byte) column["type_id"];

                // Type ids 24 and 25 are written by their type name, schema-qualified when a
                // schema is present; every other id is handled by _ScriptSystemType.
                if (type_id == 24 || type_id == 25)
                {
                    string type_schema = Convert.ToString(column["type_schema"]);
                    string type_name = (string) column["type_name"];
                    if (!string.IsNullOrEmpty(type_schema))
                        sb.AppendFormat("{0}.{1}", SsisConnection.MakeSqlBracket(type_schema), SsisConnection.MakeSqlBracket(type_name));
                    else
                        sb.Append(SsisConnection.MakeSqlBracket(type_name));
                }
                else
                {
                    sb.Append(Scripter._ScriptSystemType(column));
                }

                bool is_rowguidcol = (bool) column["is_rowguidcol"];
                if (is_rowguidcol)
                    sb.Append(" ROWGUIDCOL ");

                // Seed and increment are appended together as "(seed,increment)", e.g.
                // "IDENTITY(1,1)".
                bool is_identity = (bool) column["is_identity"];
                if (is_identity)
                {
                    sb.Append(" IDENTITY");

                    object seed_value = column["seed_value"];
                    object increment_value = column["increment_value"];
                    if (seed_value != null && increment_value != null)
                        sb.AppendFormat("({0},{1})", seed_value, increment_value);

                    object is_replicated = column["is_not_for_replication"];
                    // NOT FOR REPLICATION is emitted only when the identity is marked not for replication.
                    if (is_replicated != null && (bool) is_replicated == true)
                        sb.Append(" NOT FOR REPLICATION");
                }

                // A non-empty collation is written after the type, e.g. "[varchar](20) COLLATE
                // Latin1_General_CI_AS".
                string collation_name = Convert.ToString(column["collation_name"]);
                if (!string.IsNullOrEmpty(collation_name))
                    sb.AppendFormat(" COLLATE {0}", collation_name);

                // NULL or NOT NULL is always written explicitly for regular columns, never left to
                // server defaults.
                bool is_nullable = (bool) column["is_nullable"];
                if (is_nullable)
                    sb.Append(" NULL");
                else
                    sb.Append(" NOT NULL");

                // The default definition is inserted as returned by sys.default_constraints,
                // without any change.
                object default_def = column["default_def"];
                if (default_def != DBNull.Value)
                    sb.AppendFormat(" DEFAULT {0}", default_def);
            }

            return sb.ToString();
        }

        /// <summary>
        /// Assembles a full CREATE INDEX statement from a row of SelectIndexes_4P; indexName and
        /// tableName are inserted exactly as passed, so the caller supplies any quoting. Example: a
        /// unique nonclustered index with key A descending and included B yields "CREATE UNIQUE
        /// NONCLUSTERED INDEX ix ON t ( [A] DESC ) INCLUDE ( [B] ) WITH ( DROP_EXISTING = OFF,
        /// PAD_INDEX = ... ) ON [fg]".
        /// </summary>
        public static string GetIndex(SsisConnection connection, string tableName, string indexName, DataRow indexMeta, string compression)
        {
            StringBuilder sb = new StringBuilder();
            bool has_unicode_columns = false;

            sb.Append("CREATE ");

            // Index type 3 gets the XML keyword but no CLUSTERED or NONCLUSTERED word, since the
            // switch below has no case for it.
            byte index_type = (byte) indexMeta["index_type"];
            bool is_xml = index_type == 3;
            if (is_xml)
                sb.Append("XML ");

            bool is_unique = (bool) indexMeta["is_unique"];
            if (is_unique)
                sb.Append("UNIQUE ");

            switch (index_type)
            {
                // clustered index
                case 1:
                    sb.Append("CLUSTERED ");
                    break;
                // nonclustered index
                case 2:
                    sb.Append("NONCLUSTERED ");
                    break;
                // clustered columnstore index
                case 5:
                    sb.Append("CLUSTERED COLUMNSTORE ");
                    break;
                // nonclustered columnstore index
                case 6:
                    sb.Append("NONCLUSTERED COLUMNSTORE ");
                    break;
            }

            // collect columns
            string columns = string.Empty;
            string included = string.Empty;
            // Type 5 (clustered columnstore) skips the column query entirely, so its statement has
            // no column list.
            if (index_type != 5)
            {
                // The argument order schema, table, index_id matches @p1, @p2, @p3 in
                // SelectIndexColumns_3P.
                DataRowCollection icrc = connection.ExecuteQueryMulti(Sql.SelectIndexColumns_3P, new object[] { indexMeta["schema_name"], indexMeta["table_name"], indexMeta["index_id"] }, true);
                int icrcc = icrc.Count;
                for (int index1 = 0; index1 < icrcc; index1++)
                {
                    DataRow row = icrc[index1];

                    // For type 6 (nonclustered columnstore), included columns are not split out
                    // but added to the main column list like key columns.
                    if (index_type != 6 && (bool) row["is_included_column"])
                    {
                        if (included.Length > 0)
                            included += ", ";
                        included += SsisConnection.MakeSqlBracket((string) row["column_name"]);
                        continue;
                    }

                    // Key columns are comma-joined in the query's key_ordinal order, e.g. "[A]
                    // ASC, [B] DESC".
                    if (columns.Length > 0)
                        columns += ", ";
                    columns += SsisConnection.MakeSqlBracket((string) row["column_name"]);

                    // Columnstore column lists take no ASC or DESC.
                    if (index_type != 6)
                    {
                        bool is_descending_key = (bool) row["is_descending_key"];
                        columns += is_descending_key ? " DESC" : " ASC";
                    }

                    byte column_type = (byte) row["column_type"];
                    if (column_type == 241)
                        has_unicode_columns = true;
                }
            }

            // index name
            sb.AppendFormat("INDEX {0} ON {1} ", indexName, tableName);

            // column list
            if (!string.IsNullOrEmpty(columns))
                sb.AppendFormat("( {0} ) ", columns);

            // The INCLUDE clause appears only when at least one included column was collected.
            if (!string.IsNullOrEmpty(included))
                sb.AppendFormat("INCLUDE ( {0} ) ", included);

            // index options
            sb.Append("WITH ( DROP_EXISTING = OFF"); // need to specify anything otherwise with will be hanging in the air

            // Columnstore indexes get no further options, so their clause is just "WITH (
            // DROP_EXISTING = OFF )".
            if (index_type != 5 && index_type != 6)
            {
                sb.Append(", ");

                bool is_padded = (bool) indexMeta["is_padded"];
                sb.AppendFormat("PAD_INDEX = {0}, ", is_padded ? "ON" : "OFF");

                bool no_recompute = (bool) indexMeta["no_recompute"];
                sb.AppendFormat("STATISTICS_NORECOMPUTE = {0}, ", no_recompute ? "ON" : "OFF");

                // IGNORE_DUP_KEY is left out for XML indexes.
                if (!is_xml)
                {
                    bool ignore_dup_key = (bool) indexMeta["ignore_dup_key"];
                    sb.AppendFormat("IGNORE_DUP_KEY = {0}, ", ignore_dup_key ? "ON" : "OFF");
                }

                bool allow_row_locks = (bool) indexMeta["allow_row_locks"];
                sb.AppendFormat("ALLOW_ROW_LOCKS = {0}, ", allow_row_locks ? "ON" : "OFF");

                bool allow_page_locks = (bool) indexMeta["allow_page_locks"];
                sb.AppendFormat("ALLOW_PAGE_LOCKS = {0}, ", allow_page_locks ? "ON" : "OFF");

                // A fill factor of 0 is omitted, so the option is only written for values from 1
                // upward.
                byte fill_factor = (byte) indexMeta["fill_factor"];
                if (fill_factor > 0)
                    sb.AppendFormat("FILLFACTOR = {0}, ", fill_factor);

                if (!string.IsNullOrEmpty(compression))
                    sb.AppendFormat("DATA_COMPRESSION = {0}, ", compression);

                // This option is written last, without a trailing comma, and closes the run of
                // options that each end in ", ".
                sb.AppendFormat("SORT_IN_TEMPDB = OFF, ONLINE = OFF");
            }

            sb.Append(" ) ");

            // The filegroup name is wrapped in literal square brackets here instead of going
            // through MakeSqlBracket.
            string filegroup = (string) indexMeta["filegroup"];
            sb.AppendFormat("ON [{0}]", filegroup);

            return sb.ToString();
        }

        /// <summary>
        /// Writes the system type name plus any size, precision or XML schema suffix that the type
        /// id calls for.
        /// </summary>
        static string _ScriptSystemType(DataRow column)
        {
            StringBuilder sb = new StringBuilder();

            sb.Append(SsisConnection.MakeSqlBracket(column["type_name"]));

            byte type_id = (byte) column["type_id"];
            switch (type_id)
            {
                // NVARCHAR/SYSNAME
                case 231:
                // VARCHAR
                case 167:
                // BINARY
                case 173:
                // VARBINARY
                case 165:
                // CHAR
                case 175:
                // NCHAR
                case 239:
                    // max_length is in bytes; a value of 0 adds no size suffix at all.
                    int type_length = Convert.ToInt32(column["max_length"]);
                    if (type_length != 0)
                    {
                        // For NVARCHAR, VARCHAR and VARBINARY, a negative length means the max
                        // variant, e.g. -1 gives "[nvarchar](max)".
                        if (type_id == 231 || type_id == 167 || type_id == 165)
                        {
                            if (type_length < 0)
                            {
                                sb.Append("(max)");
                                break;
                            }
                        }

                        // The Unicode types store two bytes per character, so a max_length of 100
                        // becomes "(50)".
                        if (type_id == 231 || type_id == 239)
                            type_length /= 2;

                        sb.AppendFormat("({0})", type_length);
                    }
                    break;
                
                // DECIMAL
                case 106:
                // NUMERIC
                case 108:
                    // Precision and scale are written together, e.g. precision 18 and scale 2 give
                    // "[decimal](18, 2)".
                    byte type_precision = (byte) column["precision"];
                    byte type_scale = (byte) column["scale"];
                    sb.AppendFormat("({0}, {1})", type_precision, type_scale);
                    break;
                
                // DATETIME2
                case 42:
                    // Only the fractional-seconds scale is written, e.g. scale 7 gives
                    // "[datetime2](7)".
                    byte type_tscale = (byte) column["scale"];
                    sb.AppendFormat("({0})", type_tscale);
                    break;
                
                // XML
                case 241:
                    // An XML column without a schema collection stays as plain "[xml]".
                    string xml_collection_name = Convert.ToString(column["xml_collection_name"]);
                    if (!string.IsNullOrEmpty(xml_collection_name))
                    {
                        sb.Append("(");

                        // is_xml_document must be 0 or 1; any other value throws instead of
                        // producing a guessed facet.
                        int is_xml_document = Convert.ToInt32(column["is_xml_document"]);
                        switch (is_xml_document)
                        {
                            case 0:
                                sb.Append("CONTENT ");
                                break;
                            case 1:
                                sb.Append("DOCUMENT ");
                                break;
                            default:
                                throw new ApplicationException("Unhandled xml document constraint");
                        }

                        // The collection name is prefixed with its schema when one exists, e.g.
                        // "[xml](DOCUMENT [dbo].[Coll])".
                        string xml_collection_schema = Convert.ToString(column["xml_collection_schema"]);
                        if (!string.IsNullOrEmpty(xml_collection_schema))
                            sb.AppendFormat("{0}.", SsisConnection.MakeSqlBracket(xml_collection_schema));

                        sb.AppendFormat("{0})", SsisConnection.MakeSqlBracket(xml_collection_name));
                    }
                    break;
            }

            return sb.ToString();
        }

		/// <summary>
		/// Holds the catalog queries; the column aliases here are the keys that GetColumn, GetIndex
		/// and _ScriptSystemType read from each DataRow.
		/// </summary>
		class Sql
		{
            public const string SelectColumns_2P = @"
SELECT C.name AS column_name, C.system_type_id AS type_id, TY.type_schema, TY.type_name, C.max_length
    , C.precision, C.scale, C.collation_name, C.is_nullable, C.is_rowguidcol, C.is_identity, C.is_computed
    , C.is_replicated, CC.definition AS computed_def, CC.is_persisted, IC.seed_value, IC.increment_value, IC.is_not_for_replication
    , DC.definition AS default_def
    , C.is_xml_document, XSC.xml_collection_schema, XSC.xml_collection_name
FROM    sys.columns AS C
        INNER JOIN (
            SELECT TTY.user_type_id, TS.name AS type_schema, TTY.name AS type_name
            FROM   sys.types AS TTY
                   INNER JOIN     sys.schemas AS TS ON TTY.schema_id = TS.schema_id
        ) AS TY ON TY.user_type_id = CASE C.system_type_id WHEN 240 THEN C.user_type_id ELSE C.system_type_id END
        INNER JOIN  sys.tables AS T ON C.object_id = T.object_id
        INNER JOIN  sys.schemas AS S ON T.schema_id = S.schema_id
        LEFT JOIN   sys.computed_columns AS CC ON C.object_id = CC.object_id  AND C.column_id = CC.column_id
        LEFT JOIN   sys.identity_columns AS IC ON C.object_id = IC.object_id  AND C.column_id = IC.column_id
        LEFT JOIN   sys.default_constraints AS DC ON C.default_object_id = DC.object_id
        LEFT JOIN   (
                    SELECT XXSC.xml_collection_id
                            , XS.name AS xml_collection_schema, XXSC.name AS xml_collection_name
                    FROM    sys.xml_schema_collections AS XXSC
                            INNER JOIN sys.schemas AS XS ON XXSC.schema_id = XS.schema_id
                    ) AS XSC ON C.xml_collection_id = XSC.xml_collection_id
WHERE   S.name = @p1 AND T.name = @p2
ORDER BY C.column_id
";

            public const string SelectIndexes_4P = @"
SELECT
    S.name AS schema_name
    , T.name AS table_name, I.Name AS index_name
    , I.index_id, I.type AS index_type
    , I.is_unique, I.ignore_dup_key, I.fill_factor
    , I.is_padded, I.allow_row_locks, I.allow_page_locks
    , ST.no_recompute
    , FG.name AS filegroup
FROM    sys.tables AS T
        INNER JOIN sys.schemas AS S ON T.schema_id = S.schema_id
        INNER JOIN sys.indexes AS I ON T.object_id = I.object_id
        INNER JOIN sys.stats AS ST ON T.object_id = ST.object_id AND I.index_id = ST.stats_id
        INNER JOIN sys.destination_data_spaces AS DDS ON I.data_space_id = DDS.partition_scheme_id
        INNER JOIN sys.filegroups AS FG ON DDS.data_space_id = FG.data_space_id
WHERE   I.is_primary_key <> {0}
AND     S.name = @p1 AND T.name = @p2 AND DDS.destination_id = @p3
";

            /// <summary>
            /// Keeps key columns (key_ordinal not 0) and included columns. Ordering by key_ordinal
            /// puts included columns (ordinal 0) first, which is harmless because GetIndex collects
            /// them into a separate list.
            /// </summary>
            public const string SelectIndexColumns_3P = @"
SELECT
    C.name AS column_name, C.system_type_id AS column_type
    , IC.is_descending_key, IC.is_included_column
FROM    sys.tables AS T
        INNER JOIN sys.schemas AS S ON T.schema_id = S.schema_id
        INNER JOIN sys.indexes AS I ON T.object_id = I.object_id
        INNER JOIN sys.index_columns AS IC ON T.object_id = IC.object_id AND I.index_id = IC.index_id
        INNER JOIN sys.columns AS C ON T.object_id = C.object_id AND C.column_id = IC.column_id
WHERE   (IC.key_ordinal <> 0 OR IC.is_included_column = 1)
AND     S.name = @p1 AND T.name = @p2 AND I.index_id = @p3
ORDER BY IC.key_ordinal, IC.index_column_id
";
		}
	}
}
