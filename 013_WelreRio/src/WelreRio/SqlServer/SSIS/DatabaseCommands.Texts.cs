namespace WelreRio.SqlServer.SSIS
{
    // SQL texts and names the Database Destination's command builders format and that no part holds
    // (written from their callers: 016's PostgreSQL and MySQL command files, DatabaseDestination.Batch.cs).

    internal static partial class DatabaseCommands
    {
        /// <summary>Alias of the destination table.</summary>
        public const string TableVariable = DatabaseDestination.TargetKeyWord;

        /// <summary>Second alias of the destination table, for the values after an update.</summary>
        public const string NewTable = "new_dest";

        /// <summary>Name of the second temp table: {0} the temp table, {1} its suffix.</summary>
        public const string DropTableSql = "{0}{1}";
    }

    public static partial class PostrgeDatabaseCommands
    {
        /// <summary>Alias of the temp (staging) table.</summary>
        const string tempTableVariable = DatabaseDestination.SourceKeyWord;

        /// <summary>Two where lists that must both hold.</summary>
        const string whereListsFormat = "{0} AND {1}";

        /// <summary>Splits "schema.table" (each part optionally quoted) into schema and table.</summary>
        const string tablePatternGetColumns = "^\"?([^\".]+)\"?\\.\"?([^\"]+?)\"?$";

        // PostgreSQL range types, written through Npgsql's generic range type
        const string dateTimeGenericType1 = "tsrange";
        const string dateTimeGenericType2 = "tstzrange";
        const string dateTimeGenericType3 = "daterange";
        const string int32GenericType = "int4range";
        const string int64GenericType = "int8range";
        const string decimalGenericType = "numrange";

        const string columnInfoType = "cidr";
        const string physicalAddressType = "macaddr8";
        const string byteValueType = "\"char\"";

        /// <summary>Column of the column-structure row holding an explicit cast.</summary>
        const string typeCastColumn = "TYPE_CAST";
        const string typeCastFormat = "({0})::{1} as {0}";

        // Time types that carry a fractional-seconds precision ({0} column, {1} precision)
        const string precisionTypePlain = "interval";
        const string precisionType1 = "time without time zone";
        const string precisionType2 = "time with time zone";
        const string precisionType3 = "timestamp without time zone";
        const string precisionType4 = "timestamp with time zone";
        const string precisionFormat1 = "({0})::time({1}) as {0}";
        const string precisionFormat2 = "({0})::timetz({1}) as {0}";
        const string precisionFormat3 = "({0})::timestamp({1}) as {0}";
        const string precisionFormat4 = "({0})::timestamptz({1}) as {0}";
    }

    internal static partial class MySqlCommands
    {
        /// <summary>The MySQL statements (MySQL's multi-table UPDATE/DELETE syntax).</summary>
        static class Res
        {
            /// <summary>{0} alias, {1} column: a column compared with itself.</summary>
            public const string MySqlInsertNewEx = "{0}.`{1}` = {0}.`{1}`";

            /// <summary>{0} alias, {1} column, {2} alias, {3} column.</summary>
            public const string MySqlUpdateExisting = "{0}.`{1}` = {2}.`{3}`";

            /// <summary>{0} temp table, {1} set list, {2} table, {3} table alias, {4} temp alias, {5} match condition.</summary>
            public const string MySqlFillTempUpdateCmd = "UPDATE {0} AS {4} INNER JOIN {2} AS {3} ON {5} SET {1}";

            /// <summary>{0} table, {1} table alias, {2} temp table, {3} temp alias, {4} match condition, {5} set list.</summary>
            public const string MySqlTempUpdateCmd = "UPDATE {0} AS {1} INNER JOIN {2} AS {3} ON {4} SET {5}";

            /// <summary>{0} table alias, {1} table, {2} table alias, {3} temp table, {4} temp alias, {5} match condition.</summary>
            public const string MySqlTempDeleteCmd = "DELETE {0} FROM {1} AS {2} INNER JOIN {3} AS {4} ON {5}";

            /// <summary>{0} table, {1} columns, {2} values, {3} temp table, {4} temp alias, {5} compared table, {6} its alias, {7} match condition.</summary>
            public const string MySqlTempInsertCmd = "INSERT INTO {0} ({1}) SELECT {2} FROM {3} AS {4} WHERE NOT EXISTS (SELECT 1 FROM {5} AS {6} WHERE {7})";
        }
    }
}
