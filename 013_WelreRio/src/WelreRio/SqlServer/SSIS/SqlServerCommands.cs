/*
 * Builds SQL Server command text, parameters and table definitions for a database destination that
 * inserts, updates, deletes or stages rows. The Setup methods each create a command on the
 * context's connection with its timeout, add one typed parameter per mapped column through
 * CreateParameter, and leave the values for the caller to set. Update, delete and select share
 * BuildWhereStatement, which appends its own parameters to the same command and queries the
 * catalog for column types, so the connection has to be open before those methods are called.
 * Staging goes through SetupCreateTempTableCommand, which reads catalog metadata to build a SELECT
 * TOP 0 INTO statement, while ColumnClause maps Integration Services data types to SQL Server
 * types for CREATE and ALTER statements. Identity insert is switched on and off around loads by
 * TurnOnIdentityInsert and TurnOffIdentityInsert, both of which look up the identity column first.
 */
using System.Collections.Generic;
using System.Text;
using System.Data.Common;
using System.Data.SqlClient;
using System.Data;
using System.Text.RegularExpressions;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// SQL Server specific components commands
    /// </summary>
    internal sealed partial class SqlServerCommands
    {
        public static DbCommand SetupInsertCommand(
            DatabaseDestination context,
            bool outputdestinationrows)
        {
            string processedColumnNamesParam = string.Empty;
            string processedParamNames = string.Empty;

            // Each Setup method creates a new command on the context's connection and copies the
            // context timeout onto it.
            DbCommand result = context.Connection.CreateCommand();
            result.CommandTimeout = context.Timeout;

            var columns = context.ComponentMetaData.InputCollection[0].ExternalMetadataColumnCollection;

            Dictionary<string /*ext column name*/, string /*param name*/> mapping = context.ExecutionMappings.InsertMappingsExec;
            foreach (string extColumnNameName in mapping.Keys)
            {
                var extColumn = columns[extColumnNameName];
                string paramName = mapping[extColumnNameName];
                // The buffer data type is first turned into a CLR type, and CreateParameter then
                // maps that type to a SqlDbType.
                var recordType = DatabaseDestination.BufferTypeToDataRecordType(extColumn.DataType);

                result.Parameters.Add(CreateParameter(result, paramName, recordType, extColumn.Length));

                // The separator is added only once the column list is non-empty, so the first
                // column has no leading comma. With an empty mapping both lists stay empty.
                if (!string.IsNullOrEmpty(processedColumnNamesParam))
                {
                    processedColumnNamesParam += ",";
                    processedParamNames += ",";
                }
                processedColumnNamesParam += $"[{extColumnNameName}]";
                processedParamNames += $"@{paramName}";
            }

            string insertResultList = string.Empty;

            // When rows are to be output, the clause from DatabaseCommands.GetInsertResultList
            // goes between the column list and VALUES, which is where SQL Server expects OUTPUT in
            // an INSERT, and the command then returns the written rows as a result set.
            if (outputdestinationrows)
            {
                insertResultList = $@"OUTPUT {DatabaseCommands.GetInsertResultList(context)}";
            }

            result.CommandType = CommandType.Text;
            result.CommandText = $@"INSERT INTO {context.Table}
(
{processedColumnNamesParam}
)
{insertResultList}
VALUES
(
{processedParamNames}
)";

            return result;
        }

        public static DbCommand SetupUpdateCommand(
            DatabaseDestination context,
            bool outputdestinationrows)
        {
            string processedSetParams = string.Empty;

            DbCommand result = context.Connection.CreateCommand();
            result.CommandTimeout = context.Timeout;

            var columns = context.ComponentMetaData.InputCollection[0].ExternalMetadataColumnCollection;

            Dictionary<string /*ext column name*/, string /*param name*/> mapping = context.ExecutionMappings.UpdateMappingsExec;
            foreach (string extColumnName in mapping.Keys)
            {
                var extColumn = columns[extColumnName];
                string paramName = mapping[extColumnName];
                var recordType = DatabaseDestination.BufferTypeToDataRecordType(extColumn.DataType);

                result.Parameters.Add(CreateParameter(result, paramName, recordType, extColumn.Length));

                string setStatement = BuildSetPair(extColumnName, paramName);
                if (!string.IsNullOrEmpty(processedSetParams))
                {
                    processedSetParams += ",";
                }

                processedSetParams += setStatement;
            }

            string updateResultList = string.Empty;
            // In an UPDATE, SQL Server expects OUTPUT after SET and before WHERE, which is the
            // order used in the text below.
            if (outputdestinationrows)
                updateResultList = $@"OUTPUT {DatabaseCommands.GetUpdateResultList(context)}";

            result.CommandType = CommandType.Text;
            // BuildWhereStatement runs inside this interpolation, so it executes its catalog query
            // and adds its parameters at this point, after all SET parameters.
            result.CommandText = $@"UPDATE {context.Table}
SET {processedSetParams}
{updateResultList}
WHERE {BuildWhereStatement(context, result)}";

            return result;
        }

        /// <summary>
        /// Builds a DELETE that has no parameters of its own, so every parameter on the command
        /// comes from BuildWhereStatement.
        /// </summary>
        public static DbCommand SetupDeleteCommand(
            DatabaseDestination context,
            bool outputdestinationrows)
        {
            DbCommand result = context.Connection.CreateCommand();
            result.CommandTimeout = context.Timeout;

            string deleteResultList = string.Empty;
            if (outputdestinationrows)
                deleteResultList = $@"OUTPUT {DatabaseCommands.GetDeleteResultList(context)}";

            result.CommandType = CommandType.Text;
            result.CommandText = $@"DELETE FROM {context.Table}
{deleteResultList}
WHERE {BuildWhereStatement(context, result)}";
            return result;
        }

        /// <summary>
        /// Selects every column of the target rows that match the same WHERE clause that update and
        /// delete use, and has no OUTPUT option.
        /// </summary>
        public static DbCommand SetupSelectCommand(DatabaseDestination context)
        {
            DbCommand result = context.Connection.CreateCommand();
            result.CommandTimeout = context.Timeout;
            result.CommandType = CommandType.Text;

            result.CommandText = $@"SELECT * FROM {context.Table} WHERE {BuildWhereStatement(context, result)}";
            return result;
        }

        /// <summary>
        /// Generates a temp table name, runs a lookup that may report a warning, and returns a
        /// command that is not yet executed and would create the temp table empty with one typed
        /// column per entry of the columns list. The lookup and the catalog queries in
        /// BuildSelectFromColumnTypes run immediately on the connection, while the returned command
        /// runs when the caller executes it.
        /// </summary>
        public static DbCommand SetupCreateTempTableCommand(DatabaseDestination context, List<string> columns, out string tempTableName)
        {
            DatabaseRecognize databaseEngine = context.DatabaseRecognize;

            // Determine wether temp tables are local
            string tableHint =
                databaseEngine.IsOleDb && databaseEngine.OleDb.IsSqlServer ?
                    "#" :  // for SQL Server OLE DB, temp tables are local (to the connection)
                    "##";  // global temp tables are used by default

            // A new Guid goes into every name, so each call yields a different temp table.
            tempTableName = BuildTempTableName(context.TempSchema, tableHint);
            // Determine wether identities should be copied
            using (DbCommand cmd = context.Connection.CreateCommand())
            {
                // Reads COUNTER_OFFSET for the row whose Schema and TableName joined by a dot
                // equal context.Table exactly as written, with single quotes doubled. A warning is
                // reported only when such a row exists and its value is 0; when no row exists
                // nothing is reported.
                cmd.CommandText = $"SELECT COUNTER_OFFSET FROM dbo.codeless_tables WHERE Schema + '.'+ TableName = '{context.Table.Replace("'", "''")}'";
                using (DbDataReader reader = cmd.ExecuteReader())
                {
                    if (reader.Read() && reader.GetInt32(0) == 0)
                    {
                        context.ReportWarning(Res.DatabaseDestination.TempTableIdentitiesNotCopiedWarning);
                    }
                }
            }


            StringBuilder sql = new StringBuilder();
            // SELECT TOP 0 ... INTO creates the table from the shape of the derived query "base"
            // but copies no rows into it.
            sql.AppendFormat("SELECT TOP 0 * INTO {0} FROM\r\n(\r\nSELECT ", tempTableName);

            // Adds one entry per requested column, each written as the given column text followed
            // by AS and a bracketed type, for example "AS [nvarchar(50)]".
            sql.Append(BuildSelectFromColumnTypes(context.Connection, context.Table, columns));

            sql.Append("\r\n) AS base");

            DbCommand result = context.Connection.CreateCommand();
            result.CommandTimeout = context.Timeout;
            result.CommandType = CommandType.Text;
            result.CommandText = sql.ToString();
            return result;
        }

        /// <summary>
        /// Returns a map from column name to type name for every column of each object whose name
        /// equals the last bracketed part of table. The filter uses the object name only, so
        /// same-named objects in different schemas all add rows.
        /// </summary>
        public static Dictionary<string, string> GetColumnTypes(DbConnection connection, string table)
        {
            // The regex takes the last bracketed part, "Orders" of "[dbo].[Orders]". With no brackets,
            // group 2 is empty and no rows come back.
            Match sysObjectNameMachCopy = Regex.Match(table, @"(\[([^\]]+)])", RegexOptions.RightToLeft);
            Dictionary<string, string> ret = new Dictionary<string, string>();
            using (DbCommand cmd = connection.CreateCommand())
            {
                cmd.CommandText = $@"SELECT c.name as [columnName], t.name as [columnType] FROM sys.all_columns c LEFT OUTER JOIN  sys.all_objects o
 ON c.object_Id=o.object_Id LEFT OUTER JOIN sys.schemas s ON s.schema_Id =o.schema_Id
 LEFT OUTER JOIN sys.types t ON t.user_type_Id=c.user_type_Id WHERE o.name='{sysObjectNameMachCopy.Groups[2].Value.Replace("'", "''")}'";
                using (DbDataReader reader = cmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // Rows are stored with the indexer, so when a column name comes back more
                        // than once, the last row read wins.
                        ret[(string)reader["columnName"]] = (string)reader["columnType"];
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// Convenience overload that looks up the types of the context's target table.
        /// </summary>
        public static Dictionary<string, string> GetColumnTypes(DatabaseDestination context, DbConnection connection)
        {
            return GetColumnTypes(connection, context.Table);
        }

        /// <summary>
        /// Returns true only for SqlClient parameters; parameters from other providers give false.
        /// </summary>
        public static bool IsSqlServerParameter(DbParameter parameter)
        {
            return parameter is SqlParameter;
        }

        public static SqlServerBulkCopyAdapter CreateBulkCopy(DbConnection connection, bool keepIdentity, bool keepNulls, bool fireTriggers)
        {
            return new SqlServerBulkCopyAdapter(connection, keepIdentity, keepNulls, fireTriggers);
        }

        /// <summary>
        /// Looks up the identity column of table and sends SET IDENTITY_INSERT ON for
        /// processedTable only when such a column exists and sourceNames is null or contains that
        /// column name. Array.IndexOf compares the names with exact string equality, so a name that
        /// differs only in case does not count. The return value tells the caller whether the
        /// statement was sent.
        /// </summary>
        public static bool TurnOnIdentityInsert(DbConnection connection, string table, string processedTable, string[] sourceNames = null)
        {
            string identityColumn = GetIdentityColumn(connection, table);
            if (!string.IsNullOrWhiteSpace(identityColumn))
            {
                if (sourceNames == null || System.Array.IndexOf(sourceNames, identityColumn) > -1)
                {
                    using (DbCommand cmd = connection.CreateCommand())
                    {
                        cmd.CommandText = $"SET IDENTITY_INSERT {processedTable} ON";
                        cmd.ExecuteNonQuery();
                    }
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Sends OFF whenever the table has an identity column and does not look at any source
        /// names, so it issues the statement even where TurnOnIdentityInsert returned false for the
        /// same table.
        /// </summary>
        public static void TurnOffIdentityInsert(DbConnection connection, string table, string processedTable)
        {
            if (!string.IsNullOrWhiteSpace(GetIdentityColumn(connection, table)))
            {
                using (DbCommand cmd = connection.CreateCommand())
                {
                    cmd.CommandText = $"SET IDENTITY_INSERT {processedTable} OFF";
                    cmd.ExecuteNonQuery();
                }
            }
        }

        /// <summary>
        /// ExecuteScalar yields null when no identity column exists, and Convert.ToString turns
        /// that, or DBNull, into an empty string, which the callers treat as having no identity
        /// column. Only the first identity column returned is used.
        /// </summary>
        public static string GetIdentityColumn(DbConnection connection, string table)
        {
            Match sysObjectNameMachCopy = Regex.Match(table, @"(\[([^\]]+)])", RegexOptions.RightToLeft);
            using (DbCommand cmd = connection.CreateCommand())
            {
                cmd.CommandText = $@"SELECT c.name FROM sys.all_columns c LEFT OUTER JOIN  sys.all_objects o
 ON c.object_Id=o.object_Id LEFT OUTER JOIN SYS.schemas s ON s.schema_Id =o.schema_Id
 WHERE o.name='{sysObjectNameMachCopy.Groups[2].Value.Replace("'", "''")}' and c.is_identity=1";
                return System.Convert.ToString(cmd.ExecuteScalar());
            }
        }

        /// <summary>
        /// The INSERT has no column list and uses SELECT *, so columns are matched by position, and
        /// the temp table's column order has to match processedTable.
        /// </summary>
        public static DbCommand SetupCopyInsertedBatch(DbConnection connection, string tempTableName, string processedTable)
        {
            DbCommand result = connection.CreateCommand();
            result.CommandText = $"INSERT INTO {processedTable} SELECT * FROM {tempTableName}";
            return result;
        }

        /// <summary>
        /// Joins the target table with the table of rows to delete on the condition from
        /// DatabaseCommands.GetWhereList and returns the matching target rows in full.
        /// </summary>
        public static DbCommand SetupSelectToDelete(DatabaseDestination context)
        {
            DbCommand cmd = context.Connection.CreateCommand();
            cmd.CommandText = $"SELECT {context.Table}.* FROM {context.Table} INNER JOIN {context.TempTableToDelete} ON {DatabaseCommands.GetWhereList(context, false, true)}";
            return cmd;
        }

        /// <summary>
        /// Type.GetTypeCode reports byte[], Guid and DateTimeOffset as Object, so these three are
        /// mapped here, and every other type is mapped by its type code through DbUtils.
        /// </summary>
        private static SqlDbType GetSqlDbType(System.Type ct)
        {
            SqlDbType param;
            if (ct == typeof(byte[]))
            {
                param = SqlDbType.VarBinary;
            }
            else if (ct == typeof(System.Guid))
            {
                param = SqlDbType.UniqueIdentifier;
            }
            else if (ct == typeof(System.DateTimeOffset))
            {
                param = SqlDbType.DateTimeOffset;
            }
            else
            {
                param = WelreRio.SqlServer.SSIS.DbUtils.GetSqlDbType(System.Type.GetTypeCode(ct));
            }

            return param;
        }

        private static string BuildSetPair(string columnName, string paramName)
        {
            return string.Format(@"[{0}] = @{1}", columnName, paramName);
        }

        private static string BuildWhereMatchPair(Dictionary<string, string> columnTypes, string extCol, string paramName, string paramNameDub)
        {
            return string.Format(
                DbUtils.ShouldUseLike(extCol, columnTypes) ?
                    @"((@{1} IS NULL AND @{2} IS NULL) OR [{0}] LIKE CONVERT(SQL_VARIANT, @{2}))" : // handle ntext, text, image cases, where '=' operator is not defined
                    @"((@{1} IS NULL AND @{2} IS NULL) OR [{0}] = @{1})", // default '=' comparison
                extCol, paramName, paramNameDub);
        }

        /// <summary>
        /// Checks that both catalog views resolve, loads the name, type, length, precision, scale,
        /// collation and default definition of every column of the table into a dictionary keyed by
        /// column name, and then writes one typed entry per requested column. An exception is
        /// thrown when a view is missing, when the table returns no columns or when a requested
        /// column is not found.
        /// </summary>
        private static string BuildSelectFromColumnTypes(DbConnection connection, string table, List<string> columns)
        {
            string[] sysviews = new string[] { "sys.all_objects", "sys.all_columns" };
            foreach (string sysview in sysviews)
            {
                if (!SysobjectExist(connection, sysview))
                {
                    throw new System.Exception(
                        string.Format(Res.DatabaseDestination.CannotRetrieveFromSysView_1P, sysview));
                }
            }


            StringBuilder sql = new StringBuilder();
            Dictionary<string, DataRow> tableColumns = new Dictionary<string, DataRow>();
            using (DbCommand cmd = connection.CreateCommand())
            {
                cmd.CommandText = $@"
SELECT
    c.name,
    tp.name as typeName,
    c.max_length,
    c.precision,
    c.scale,
    c.collation_name,
    OBJECT_DEFINITION(c.default_object_id) as default_definition
FROM sys.all_objects o
JOIN sys.all_columns c ON o.object_Id=c.object_Id
JOIN sys.types tp ON tp.user_type_Id=c.user_type_Id
WHERE o.object_Id = OBJECT_ID('{table.Replace("'", "''")}')";
                // The reader is loaded completely into a DataTable and disposed before the rows
                // are examined.
                using (DataTable dt = new DataTable())
                {
                    using (DbDataReader reader = cmd.ExecuteReader())
                    {
                        dt.Load(reader);
                    }
                    if (dt.Rows.Count > 0)
                    {
                        foreach (DataRow row in dt.Rows)
                        {
                            tableColumns[(string)row["name"]] = row;
                        }
                    }
                    else
                        throw new System.Exception(string.Format(Res.DatabaseDestination.CannotRetrieveTableColumnsInformation_1P, string.Join(",", sysviews)));
                }
            }

            for (int i = 0; i < columns.Count; i++)
            {
                string extColumnName = columns[i];
                if (i > 0)
                    sql.Append(", ");

                // Each requested column is looked up in the catalog under the name returned by
                // DatabaseDestinationMappings.GetExtColumnName, while the text written into the
                // SQL is the original entry.
                string dataColumnName = DatabaseDestinationMappings.GetExtColumnName(extColumnName);
                DataRow columnInfo;
                if (!tableColumns.TryGetValue(dataColumnName, out columnInfo))
                {
                    throw new System.Exception(
                        string.Format(Res.DatabaseDestination.CannotRetrieveTableColumnMetadata_2P, dataColumnName, string.Join(",", sysviews)));
                }

                object typeNameObj = columnInfo["typeName"];
                string typeName = typeNameObj == System.DBNull.Value ? (string)columnInfo["varchar"] : (string)typeNameObj;

                object maxLengthObj = columnInfo["max_length"];
                // NULL lengths, precisions and scales become 0, which matters for the default
                // branch below.
                int max_length = maxLengthObj == System.DBNull.Value ? 0 : System.Convert.ToInt32(maxLengthObj);

                object precObj = columnInfo["precision"];
                int _prec = precObj != System.DBNull.Value ? System.Convert.ToInt32(precObj) : 0;

                object scaleObj = columnInfo["scale"];
                int _scale = scaleObj != System.DBNull.Value ? System.Convert.ToInt32(scaleObj) : 0;

                object collationNameObj = columnInfo["collation_name"];
                string collationName = collationNameObj == System.DBNull.Value ? null : (string)collationNameObj;

                object defaultObj = columnInfo["default_definition"];
                string defaultValue = defaultObj == System.DBNull.Value ? null : (string)defaultObj;
                // Fixed-size types are written by name alone. Sized character and binary types
                // take their length, temporal types with fractional seconds take the scale, as in
                // datetime2(7), and numeric and decimal take precision and scale, as in
                // decimal(18,2).
                switch (typeName)
                {
                    case "bigint":
                    case "bit":
                    case "date":
                    case "datetime":
                    case "float":
                    case "geography":
                    case "geometry":
                    case "hierarchyid":
                    case "image":
                    case "int":
                    case "money":
                    case "ntext":
                    case "real":
                    case "smalldatetime":
                    case "smallint":
                    case "smallmoney":
                    case "sql_variant":
                    case "sysname":
                    case "text":
                    case "timestamp":
                    case "tinyint":
                    case "uniqueidentifier":
                    case "xml":
                        sql.Append(extColumnName + " AS [" + typeName + "]");
                        break;
                    case "nvarchar":
                    case "nchar":
                    case "varchar":
                    case "char":
                    case "binary":
                    case "varbinary":
                        // The catalog reports max_length as -1 for max types, so a negative length
                        // is written as "(max)".
                        if (max_length < 0)
                        {
                            sql.Append(extColumnName + " AS [" + typeName + "(max)]");
                            break;
                        }
                        // max_length is given in bytes, and nvarchar and nchar store two bytes per
                        // character, so they are halved: max_length 100 becomes nvarchar(50).
                        sql.AppendFormat("{0} AS [{1}({2})]", extColumnName, typeName, typeName == "nvarchar" || typeName == "nchar" ? max_length / 2 : max_length);
                        break;
                    case "datetimeoffset":
                    case "datetime2":
                    case "time":
                        sql.AppendFormat("{0} AS [{1}({2})]", extColumnName, typeName, _scale);
                        break;
                    case "numeric":
                    case "decimal":
                        sql.AppendFormat("{0} AS [{1}({2},{3})]", extColumnName, typeName, _prec, _scale);
                        break;
                    default:
                        // Other type names are built from precision and max_length: precision 0
                        // with length 8 gives "(8)", and both nonzero give
                        // "(precision,max_length)".
                        if (_prec == 0 && max_length == 0)
                        {
                            sql.Append(extColumnName + " AS [" + typeName + "]");
                        }
                        else if (max_length == 0)
                        {
                            sql.AppendFormat("{0} AS [{1}({2})]", extColumnName, typeName, _prec);
                        }
                        else if (_prec == 0)
                        {
                            sql.AppendFormat("{0} AS [{1}({2})]", extColumnName, typeName, max_length);
                        }
                        else
                        {
                            sql.AppendFormat("{0} AS [{1}({2},{3})]", extColumnName, typeName, _prec, max_length);
                        }
                        break;
                }
                // The catalog returns a collation name only for character columns, so COLLATE is
                // appended only to those, and a default definition is appended as the text
                // returned by OBJECT_DEFINITION.
                if (collationName != null)
                    sql.Append(" COLLATE " + collationName);

                if (defaultValue != null)
                    sql.Append(" DEFAULT " + defaultValue);
            }

            return sql.ToString();
        }

        /// <summary>
        /// OBJECT_ID returns NULL for a name it cannot resolve, so the count is 0 and the result is
        /// false.
        /// </summary>
        private static bool SysobjectExist(DbConnection cnn, string sysObject)
        {
            using (DbCommand cmd = cnn.CreateCommand())
            {
                cmd.CommandText = $"SELECT COUNT(1) as RecordCount FROM sys.all_objects WHERE object_Id=OBJECT_ID('{sysObject}')";
                return System.Convert.ToInt32(cmd.ExecuteScalar()) > 0;
            }
        }

        /// <summary>
        /// A blank schema gives the prefix plus 32 hex digits, because the "N" format drops the
        /// hyphens, for example "##" followed by 32 characters. With a schema, the '#' prefix is
        /// not used and a trailing dot is ensured, for example "stage" becomes "stage._&lt;32
        /// hex&gt;".
        /// </summary>
        private static string BuildTempTableName(string tempSchemaName, string prefix)
        {
            string fixedTempSchemaName = tempSchemaName.Trim();
            if (string.IsNullOrWhiteSpace(fixedTempSchemaName))
            {
                return string.Format("{0}{1}", prefix, System.Guid.NewGuid().ToString("N"));
            }
            else
            {
                if (!fixedTempSchemaName.EndsWith(@"."))
                    fixedTempSchemaName += @".";
                return string.Format("{0}_{1}", fixedTempSchemaName, System.Guid.NewGuid().ToString("N"));
            }
        }

        /// <summary>
        /// '#' characters and brackets are removed before the lookup, and only the first two
        /// dot-separated parts are used as schema and table. A name without a dot is searched in
        /// every schema.
        /// </summary>
        public static bool CheckIfTableExists(DbConnection connection, string table)
        {
            string schemaName = string.Empty;
            string tableName = table.Replace("#", string.Empty).Replace("[", string.Empty).Replace("]", string.Empty);
            if (tableName.Contains("."))
            {
                // For example "[dbo].[#Orders]" becomes "dbo.Orders" after stripping, which gives
                // schema "dbo" and table "Orders".
                string[] schemaAndTable = tableName.Split('.');
                schemaName = schemaAndTable[0];
                tableName = schemaAndTable[1];
            }

            using (DbCommand cmd = connection.CreateCommand())
            {
                if (schemaName == string.Empty)
                {
                    cmd.CommandText = $@"SELECT COUNT(*) FROM sys.tables T WHERE T.Name='{tableName.Replace("'", "''")}'";
                }
                else
                {
                    cmd.CommandText = $"SELECT COUNT(*) FROM sys.tables T JOIN sys.schemas S on T.schema_id = S.Schema_id WHERE T.Name='{tableName.Replace("'", "''")}' AND S.Name='{schemaName.Replace("'", "''")}'";
                }

                // COUNT(*) returns an int, so the scalar can be cast directly.
                return (int)cmd.ExecuteScalar() != 0;
            }
        }

        #region BuildCreateTableStatement

        /// <summary>
        /// Removing '#' turns a temp-style name into a plain one, for example "#Stage" gives
        /// "CREATE TABLE Stage ( ... )".
        /// </summary>
        public static string BuildCreateTableStatement(string tableName, List<RefreshColumn> columnArray)
        {
            string tableToCreate = tableName.Replace("#", string.Empty);

            return "CREATE TABLE " + tableToCreate + " ( " + ColumnClause(columnArray) + " )";
        }

        #endregion

        #region BuildAlterTableStatement

        /// <summary>
        /// SQL Server accepts several comma-separated column definitions after ADD, so the whole
        /// clause from ColumnClause is added in one statement.
        /// </summary>
        public static string BuildAlterTableStatement(string tableName, List<RefreshColumn> columnArray)
        {
            string tableToAlter = tableName.Replace("#", string.Empty);

            return "ALTER TABLE " + tableToAlter + " ADD " + ColumnClause(columnArray);
        }

        #endregion

        /// <summary>
        /// SchemaOnly returns column metadata without reading rows, and the schema table lists the
        /// columns in their ordinal order.
        /// </summary>
        public static List<string> GetTableColumns(DbConnection connection, string tableName)
        {
            List<string> columns = new List<string>();
            using (DbCommand cmd = connection.CreateCommand())
            {
                cmd.CommandText = "SELECT TOP 1 * FROM " + tableName;
                using (DbDataReader reader = cmd.ExecuteReader(System.Data.CommandBehavior.SchemaOnly))
                {
                    foreach (DataRow dr in reader.GetSchemaTable().Rows)
                    {
                        columns.Add(dr["ColumnName"].ToString());
                    }
                }
            }

            return columns;
        }

        /// <summary>
        /// Each column is handled in two steps: its Integration Services type is mapped to a SQL
        /// Server type name, with precision or scale overridden for some types, and the type is
        /// then formatted with its size. Any type not listed keeps sql_variant.
        /// </summary>
        private static string ColumnClause(List<RefreshColumn> columnArray)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < columnArray.Count; i++)
            {
                // columnLine ends in a space and the formats add another, so a column Name of
                // DT_WSTR with length 50 becomes "[Name]  nvarchar(50)".
                string columnLine = "[" + columnArray[i].Name + "] ";

                string datatype = "sql_variant";//Needed in case the columntype is something that cannot be matched
                int scale = columnArray[i].Scale;
                int precision = columnArray[i].Precision;
                int length = columnArray[i].Length;
                // map Integration Services data type to SQL Server data type
                switch (columnArray[i].DataType)
                {
                    case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_UI1:
                        datatype = "tinyint";
                        break;
                    case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_I2:
                    // A signed one-byte value can be negative, which tinyint cannot hold, so DT_I1
                    // is widened to smallint, just as unsigned types are widened: DT_UI2 to int
                    // and DT_UI4 to bigint.
                    case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_I1:
                        datatype = "smallint";
                        break;
                    case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_I4:
                    case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_UI2:
                        datatype = "int";
                        break;
                    case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_UI4:
                    case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_I8:
                        datatype = "bigint";
                        break;
                    case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_UI8:
                        datatype = "numeric";
                        // The largest unsigned 64-bit value, 18446744073709551615, has 20 digits,
                        // so precision 20 is used, and with scale 0 this gives numeric(20,0).
                        precision = 20;
                        break;
                    case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_R4:
                        datatype = "real";
                        break;
                    case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_R8:
                        datatype = "float";
                        break;
                    case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_DECIMAL:
                        datatype = "decimal";
                        precision = 29;
                        break;
                    case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_NUMERIC:
                        datatype = "numeric";
                        break;
                    case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_CY:
                        datatype = "money";
                        break;
                    case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_BOOL:
                        datatype = "bit";
                        break;
                    case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_DBDATE:
                        datatype = "date";
                        break;
                    case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_FILETIME:
                    case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_DBTIMESTAMP:
                        datatype = "datetime2";
                        // DT_FILETIME and DT_DBTIMESTAMP get datetime2(3), DT_DATE gets
                        // datetime2(7), and DT_DBTIMESTAMP2 keeps the column's own scale.
                        scale = 3;
                        break;
                    case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_DATE:
                        datatype = "datetime2";
                        scale = 7;
                        break;
                    case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_DBTIMESTAMP2:
                        datatype = "datetime2";
                        break;
                    case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_DBTIME:
                    case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_DBTIME2:
                        datatype = "time";
                        break;
                    case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_DBTIMESTAMPOFFSET:
                        datatype = "datetimeoffset";
                        break;
                    case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_GUID:
                        datatype = "uniqueidentifier";
                        break;
                    case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_BYTES:
                        datatype = "varbinary";
                        break;
                    case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_NTEXT:
                        datatype = "ntext";
                        break;
                    case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_STR:
                        datatype = "varchar";
                        break;
                    case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_WSTR:
                        datatype = "nvarchar";
                        break;
                    case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_TEXT:
                        datatype = "text";
                        break;
                    case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_IMAGE:
                        datatype = "image";
                        break;
                }


                if (i > 0)
                    sb.Append(", ");
                switch (datatype)
                {
                    case "bigint":
                    case "bit":
                    case "date":
                    case "datetime":
                    case "float":
                    case "geography":
                    case "geometry":
                    case "hierarchyid":
                    case "image":
                    case "int":
                    case "money":
                    case "ntext":
                    case "real":
                    case "smalldatetime":
                    case "smallint":
                    case "smallmoney":
                    case "sql_variant":
                    case "sysname":
                    case "text":
                    case "timestamp":
                    case "tinyint":
                    case "uniqueidentifier":
                    case "xml":
                        sb.Append(columnLine + " " + datatype);
                        break;
                    case "nvarchar":
                    case "nchar":
                    case "varchar":
                    case "char":
                    case "binary":
                    case "varbinary":
                        // A negative length is written as "(max)", for example varbinary(max).
                        if (length < 0)
                            sb.Append(columnLine + " " + datatype + "(max)");
                        else
                            sb.AppendFormat("{0} {1}({2})", columnLine, datatype, length);
                        break;
                    case "datetimeoffset":
                    case "datetime2":
                    case "time":
                        sb.AppendFormat("{0} {1}({2})", columnLine, datatype, scale);
                        break;
                    case "decimal":
                    case "numeric":
                        // Decimal and numeric are written bare only when precision and scale are
                        // both zero or below, and otherwise as "(precision,scale)".
                        if (scale <= 0 && precision <= 0)
                            sb.AppendFormat("{0} {1}", columnLine, datatype);
                        else
                            sb.AppendFormat("{0} {1}({2},{3})", columnLine, datatype, precision, scale);
                        break;
                    default:
                        if (scale == 0 && precision == 0)
                        {
                            sb.Append(columnLine + " " + datatype);
                        }
                        else if (scale == 0)
                        {
                            sb.AppendFormat("{0} {1}({2})", columnLine, datatype, precision);
                        }
                        else if (precision == 0)
                        {
                            sb.AppendFormat("{0} {1}({2})", columnLine, datatype, scale);
                        }
                        else
                        {
                            sb.AppendFormat("{0} {1}({2},{3})", columnLine, datatype, precision, scale);
                        }
                        break;
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Builds the WHERE text and adds its parameters to command, so it must be called once for
        /// each command. Without an override clause, every entry of WhereMappingsExec adds two
        /// parameters of the same type and size and one match pair, and the pairs are joined with
        /// AND. With an override clause, GetCustomClauseStatement rewrites the clause and returns
        /// column names and parameter names by position, and one parameter is added for each.
        /// </summary>
        private static string BuildWhereStatement(DatabaseDestination context, DbCommand command)
        {
            // The catalog query runs in both branches, but its result is used only by the match
            // pairs in the mapping branch.
            Dictionary<string, string> columnTypes = GetColumnTypes(context, context.Connection);
            var columns = context.ComponentMetaData.InputCollection[0].ExternalMetadataColumnCollection;
            DatabaseDestinationMappings mappings = context.ExecutionMappings;
            string whereStatement = string.Empty;
            string overrideMatchClause = context.OverrideMatchClause;
            if (string.IsNullOrWhiteSpace(overrideMatchClause))
            {
                Dictionary<string /*ext column name*/, string /*param name*/> mapping = mappings.WhereMappingsExec;
                foreach (string extColumnName in mapping.Keys)
                {
                    var extColumn = columns[extColumnName];
                    string paramName = mapping[extColumnName];
                    var recordType = DatabaseDestination.BufferTypeToDataRecordType(extColumn.DataType);

                    command.Parameters.Add(CreateParameter(command, paramName, recordType, extColumn.Length));

                    // The second parameter's name is the first name prefixed with
                    // DatabaseCommands.DublicatedParamName.
                    string paramNameDub = string.Format("{0}{1}", DatabaseCommands.DublicatedParamName, paramName);
                    command.Parameters.Add(CreateParameter(command, paramNameDub, recordType, extColumn.Length));

                    string matchPair = BuildWhereMatchPair(columnTypes, extColumnName, paramName, paramNameDub);
                    if (!string.IsNullOrEmpty(whereStatement))
                    {
                        whereStatement += " AND ";
                    }

                    whereStatement += matchPair;
                }
            }
            else
            {
                List<string> columnNames, paramNames;
                whereStatement = mappings.GetCustomClauseStatement(overrideMatchClause, context.ExternalColumns, "#", "@", true, string.Empty, out columnNames, out paramNames);
                // columnNames and paramNames are read in step, and the same index pairs a column
                // with its parameter.
                for (int i = 0; i < columnNames.Count; i++)
                {
                    string extColumnName = columnNames[i];
                    string paramName = paramNames[i];
                    var extColumn = columns[extColumnName];
                    var recordType = DatabaseDestination.BufferTypeToDataRecordType(extColumn.DataType);

                    command.Parameters.Add(CreateParameter(command, paramName, recordType, extColumn.Length));
                }
            }

            return whereStatement;
        }

        /// <summary>
        /// Sets the name and size from the external column, and sets SqlDbType only when the
        /// provider created a SqlParameter. Parameters from other providers keep the type their
        /// provider gives them.
        /// </summary>
        private static DbParameter CreateParameter(DbCommand command, string paramName, System.Type recordType, int size)
        {
            DbParameter result = command.CreateParameter();
            result.ParameterName = paramName;
            result.Size = size;

            SqlDbType sqlDbType = GetSqlDbType(recordType);
            SqlParameter sqlParameter = result as SqlParameter;
            if (sqlParameter != null)
            {
                sqlParameter.SqlDbType = sqlDbType;
            }

            return result;
        }
    }
}
