/*
 * Builds the PostgreSQL command texts for a data-flow destination and converts row values into
 * forms the provider accepts. There are three families of commands. The first is single-row
 * commands handed to ReflectionDatabaseCommands. The second is staging commands that create a temp
 * table and then insert, update or delete from it. The third is "result" variants that also fill
 * in column lists taken from the component's inserted, updated or deleted records outputs. Most
 * text comes from Res format strings, filled with destination.Table, destination.TempTable, the
 * source and destination alias strings, and lists joined from the ExecutionMappings dictionaries.
 * Value conversion resolves provider types by reflection against the connection's own assembly,
 * and runs its catalog lookups on a cloned second connection that stays open until
 * DisposeSecondConnection is called.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using System.Linq;
using Npgsql;
using System.Globalization;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// All members are static, so the cached types, constructor, invokers and second connection
    /// live for the life of the AppDomain and are shared by every destination that uses this class.
    /// </summary>
    public static class PostrgeDatabaseCommands
    {
        #region [ Class Members ]

        #region - static variables -

        /// <summary>
        /// Cached constructor of the provider's interval type that takes a string.
        /// Npgsql_GetNpgsqlInterval resolves it once, from the first connection it is given, and
        /// reuses it for every later value.
        /// </summary>
        static ConstructorInfo pgValInterval;
        /// <summary>
        /// Second connection cloned from a caller's connection by GetAzureConnection and shared by
        /// all catalog lookups. It stays open until DisposeSecondConnection closes it and sets the
        /// field back to null.
        /// </summary>
        static DbConnection azureConnection;
        /// <summary>
        /// Cache of provider types keyed by type name, filled by GetPostgreNpgsqlValueType. Names
        /// that resolve to null are not stored, so they are resolved again on each request.
        /// </summary>
        static Dictionary<string, Type> pgTypes = new Dictionary<string, Type>();
        /// <summary>
        /// Invokers keyed by type name, consulted by getPostgreNpgsqlParamNameMethodInfo before it
        /// builds one through ReflectionFastCall.
        /// </summary>
        static Dictionary<string, ReflectionFastCall.FastInvokeHandler> pginvokers =
            new Dictionary<string, ReflectionFastCall.FastInvokeHandler>();

        /// <summary>
        /// Maps each short type name to the provider type name passed to resolveNpgsqlType. The
        /// interval and timespan keys share one target, so both resolve to the same type.
        /// GetPostgreNpgsqlValueType indexes this dictionary directly for each of these keys, so a
        /// case added there needs a key here or the indexer throws KeyNotFoundException.
        /// </summary>
        static Dictionary<string, string> pgtypealias = new Dictionary<string, string>()
        {
            { Res.PG_STR_Integer, Res.PG_STR_NpgsqlDbType_Integer },
            { Res.PG_STR_Int64, Res.PG_STR_NpgsqlDbType_Int64 },
            { Res.PG_STR_Int, Res.PG_STR_NpgsqlDbType_Int },
            { Res.PG_STR_Int32, Res.PG_STR_NpgsqlDbType_Int32 },
            { Res.PG_STR_Int16, Res.PG_STR_NpgsqlDbType_Int16 },
            { Res.PG_STR_Float, Res.PG_STR_NpgsqlDbType_Float },
            { Res.PG_STR_Float4, Res.PG_STR_NpgsqlDbType_Float4 },
            { Res.PG_STR_Interval, Res.PG_STR_NpgsqlDbType_Interval },
            { Res.PG_STR_TimeSpan, Res.PG_STR_NpgsqlDbType_Interval },
            { Res.PG_STR_Decimal, Res.PG_STR_NpgsqlDbType_Decimal },
            { Res.PG_STR_Numeric, Res.PG_STR_NpgsqlDbType_Numeric },
        };

        #endregion

        #region - static methods -

        /// <summary>
        /// Runs a schema-only query, so no data rows are read, and maps each column name to the
        /// provider type name from the schema table. Names that start with Res.PG_PublicDot_ lose
        /// their first seven characters. A later column with the same name overwrites an earlier
        /// one. The single-row insert and update builders use the result to type their parameters.
        /// </summary>
        public static Dictionary<string, string> GetColumnTypes(DbConnection connection, string tableName)
        {
            Dictionary<string, string> columnTypes = new Dictionary<string, string>();
            using (DbCommand command = connection.CreateCommand())
            {
                command.CommandType = CommandType.Text;
                // The table name is appended to the text exactly as given, so it must already
                // carry any quoting the server needs.
                command.CommandText = Res.PG_STR_SELECTWhere1J + tableName;
                using (DbDataReader reader = command.ExecuteReader(CommandBehavior.SchemaOnly))
                    using (DataTable schemaTable = reader.GetSchemaTable())
                        foreach (DataRow columnRow in schemaTable.Rows)
                        {
                            string pgTypeName = columnRow[Res.StrNpgsqlDbType] as string;
                            if (pgTypeName.StartsWith(Res.PG_PublicDot_))
                                pgTypeName = pgTypeName.Substring(7);
                            columnTypes[columnRow[Res.StrColumnName] as string] = pgTypeName;
                        }
            }
            return columnTypes;

        }

        /// <summary>
        /// Closes and releases the cached second connection and clears the field, so the next
        /// lookup through GetAzureConnection clones and opens a fresh one. When nothing is cached,
        /// it does nothing.
        /// </summary>
        public static void DisposeSecondConnection()
        {
            if (azureConnection != null)
            {
                azureConnection.Close();
                azureConnection.Dispose();
                azureConnection = null;
            }
        }

        #region [ MergeCommands - Reflection ]

        /// <summary>
        /// Builds the single-row insert through the shared reflection builder, passing the Postgre
        /// database type and the provider parameter type name. The update, delete and select
        /// builders below follow the same pattern with the matching shared method.
        /// </summary>
        public static DbCommand SetupInsertCommand(DatabaseDestination destination)
        {
            return ReflectionDatabaseCommands.SetupInsertCommand(destination, DatabaseType.Postgre, Res.StrPostgreDbParameter, null);
        }

        public static DbCommand SetupUpdateCommand(DatabaseDestination destination)
        {
            return ReflectionDatabaseCommands.SetupUpdateCommand(destination, DatabaseType.Postgre, Res.StrPostgreDbParameter, null);
        }

        public static DbCommand SetupDeleteCommand(DatabaseDestination destination)
        {
            return ReflectionDatabaseCommands.SetupDeleteCommand(destination, DatabaseType.Postgre, Res.StrPostgreDbParameter, null);
        }

        public static DbCommand SetupSelectCommand(DatabaseDestination destination)
        {
            return ReflectionDatabaseCommands.SetupSelectCommand(destination, DatabaseType.Postgre, Res.StrPostgreDbParameter, null);
        }

        #endregion

        #region [ MergeCommands - PeformUpsert ]

        /// <summary>
        /// Returns a command whose text creates the staging table. The text is the resource prefix
        /// formatted with the generated temp name, then the column definitions from
        /// GetTempTableColumns for each entry of columns, then the closing resource text. The
        /// command gets the destination timeout but is not executed; the caller runs and disposes
        /// it. GetTempTableColumns runs a catalog query on the same connection while the text is
        /// built.
        /// </summary>
        public static DbCommand SetupCreateTempTableCommand(DatabaseDestination destination, List<string> columns, out string tempTableName)
        {
            // The name is derived only from destination.TempSchema, with the other three parts
            // passed empty. The staging builders below read destination.TempTable, not this out
            // value.
            tempTableName = DatabaseCommands.FormatTempTableName(destination.TempSchema, string.Empty, string.Empty, string.Empty);

            StringBuilder q1 = new StringBuilder();
            q1.AppendFormat(Res.PG_BulkCreateTempTable, tempTableName);
            q1.Append(GetTempTableColumns(destination.Connection, destination.Table, columns));
            q1.Append(Res.PG_BulkCreateTempTable__2);

            DbCommand command = destination.Connection.CreateCommand();
            command.CommandTimeout = destination.Timeout;
            command.CommandType = CommandType.Text;
            command.CommandText = q1.ToString();
            return command;
        }

        /// <summary>
        /// Fills Res.PG_SetupFillTempUpdateCommand with the temp table, a list of source-alias
        /// columns, the destination table, both aliases and the GetWhereList match condition. No
        /// parameters are added.
        /// </summary>
        public static DbCommand SetupFillTempUpdateCommand(DatabaseDestination destination)
        {
            string whereList = string.Empty;
            DbCommand ret = destination.Connection.CreateCommand();
            ret.CommandTimeout = destination.Timeout;

            // Only the mapping keys are used here, one source-alias column per where mapping.
            // Empty WhereMappingsStaging leaves the list empty.
            foreach (KeyValuePair<string, string> whereMap in destination.ExecutionMappings.WhereMappingsStaging)
            {
                string where = string.Format(Res.WhereParameterNameFormat, Res.StrSourceColumn, whereMap.Key);
                if (!string.IsNullOrEmpty(whereList))
                    whereList += Res.StrWhereListSeparator;
                whereList += where;
            }

            ret.CommandType = CommandType.Text;
            // Argument order must match the numbered placeholders of the resource string: temp
            // table, key list, destination table, destination alias, source alias, match
            // condition.
            ret.CommandText = string.Format(Res.PG_SetupFillTempUpdateCommand,
                destination.TempTable,
                whereList,
                destination.Table,
                Res.StrDestinationColumn,
                Res.StrSourceColumn,
                GetWhereList(destination));

            return ret;
        }

        /// <summary>
        /// Builds an update of the destination table from the staging table. Each update mapping
        /// contributes one assignment. As in GetWhereList, the mapping value names the destination
        /// column and the key names the staging column read through the source alias. The
        /// assignments are joined with the list separator and the match condition comes from
        /// GetWhereList.
        /// </summary>
        public static DbCommand SetupTempUpdateCommand(DatabaseDestination destination)
        {
            string setList = string.Empty;
            DbCommand ret = destination.Connection.CreateCommand();
            ret.CommandTimeout = destination.Timeout;

            foreach (KeyValuePair<string, string> whereMap in destination.ExecutionMappings.UpdateMappingsStaging)
            {
                string set = string.Format(Res.SetParameterNameFormat, whereMap.Value, Res.StrSourceColumn, whereMap.Key);
                if (!string.IsNullOrEmpty(setList))
                    setList += Res.StrWhereListSeparator;
                setList += set;
            }
            ret.CommandType = CommandType.Text;
            ret.CommandText = string.Format(Res.PG_SetupTempUpdateCommand,
                destination.Table,
                Res.StrDestinationColumn,
                destination.TempTable,
                Res.StrSourceColumn,
                GetWhereList(destination),
                setList);

            return ret;
        }

        /// <summary>
        /// Builds a delete against the destination table, using the destination and source aliases,
        /// the temp table and the GetWhereList condition. It takes no parameters, so all row
        /// selection comes from the staged rows and that condition.
        /// </summary>
        public static DbCommand SetupTempDeleteCommand(DatabaseDestination destination)
        {
            DbCommand ret = destination.Connection.CreateCommand();
            ret.CommandTimeout = destination.Timeout;
            ret.CommandType = CommandType.Text;
            ret.CommandText = string.Format(Res.PG_SetupTempDeleteCommand,
                destination.Table,
                Res.StrDestinationColumn,
                destination.TempTable,
                Res.StrSourceColumn,
                GetWhereList(destination));

            return ret;
        }

        /// <summary>
        /// Builds an insert of staged rows into the destination, pairing each destination column
        /// (mapping value) with its staging column (mapping key) under the source alias. The match
        /// condition is built here rather than by GetWhereList because its columns depend on
        /// updatingPK. With updatingPK, the key side of each where mapping is used and the
        /// comparison table is destination.TempTable plus SecondTempTableSuffix. Otherwise the
        /// value side is used and the comparison table is destination.Table.
        /// </summary>
        public static DbCommand SetupTempInsertCommand(DatabaseDestination destination, bool updatingPK)
        {
            string columnList = string.Empty;
            string exPColumnList = string.Empty;
            string whereList = string.Empty;
            DbCommand command = destination.Connection.CreateCommand();
            command.CommandTimeout = destination.Timeout;

            DatabaseDestinationMappings m = destination.ExecutionMappings;
            foreach (KeyValuePair<string, string> insertMap in m.InsertMappingsStaging)
            {
                if (!string.IsNullOrEmpty(columnList))
                {
                    columnList += Res.StrWhereListSeparator;
                    exPColumnList += Res.StrWhereListSeparator;
                }

                columnList += insertMap.Value;
                exPColumnList += string.Format(Res.WhereParameterNameFormat, Res.StrSourceColumn, insertMap.Key);
            }
            // A non-blank OverrideMatchClause replaces the mapping-based condition entirely, and
            // updatingPK is forwarded to GetCustomClauseBulkStatement as well.
            string customClause = destination.OverrideMatchClause;
            if (string.IsNullOrWhiteSpace(customClause))
            {
                foreach (KeyValuePair<string, string> whereMap in m.WhereMappingsStaging)
                {
                    // Example: with one mapping "id" -> "Id" and updatingPK false, the format
                    // receives the destination alias, the source alias and "Id". Several mappings
                    // are joined with StrAndSeparator.
                    string where = string.Format(Res.WherePassParameterNameFormat, Res.StrDestinationColumn, Res.StrSourceColumn, updatingPK ? whereMap.Key : whereMap.Value);
                    if (!string.IsNullOrEmpty(whereList))
                        whereList += Res.StrAndSeparator;

                    whereList += where;
                }
            }
            else
            {
                whereList = m.GetCustomClauseBulkStatement(
                    customClause, destination.ExternalColumns, false, Res.PG_StrIdentifierPrefix, updatingPK
                    );
            }

            command.CommandType = CommandType.Text;
            // Placeholders, in order: destination table, column list, staged value list, temp
            // table, source alias, comparison table, destination alias, match condition.
            command.CommandText = string.Format(Res.PG_SetupTempInsertCommand,
                destination.Table,
                columnList,
                exPColumnList,
                destination.TempTable,
                Res.StrSourceColumn,
                updatingPK ? destination.TempTable + DatabaseCommands.SecondTempTableSuffix : destination.Table,
                Res.StrDestinationColumn,
                whereList
                );

            return command;
        }

        #endregion

        #region [ MergeCommands - BulkMerge ]

        /// <summary>
        /// Builds an insert from the staging table with no match condition passed to the template,
        /// followed by the inserted-records output list. Destination columns are wrapped with
        /// SetOutputColumnFormat here, while SetupTempInsertCommand uses them bare.
        /// </summary>
        public static DbCommand SetupBulkInsertResultCommand(DatabaseDestination destination)
        {
            string columnList = string.Empty;
            string exPColumnList = string.Empty;
            DbCommand command = destination.Connection.CreateCommand();
            command.CommandTimeout = destination.Timeout;

            foreach (KeyValuePair<string, string> insertMap in destination.ExecutionMappings.InsertMappingsStaging)
            {
                string destinationColumnName = insertMap.Key;

                if (!string.IsNullOrEmpty(columnList))
                {
                    columnList += Res.StrWhereListSeparator;
                    exPColumnList += Res.StrWhereListSeparator;
                }

                columnList += string.Format(Res.SetOutputColumnFormat, insertMap.Value);
                exPColumnList += string.Format(Res.WhereParameterNameFormat, Res.StrSourceColumn, destinationColumnName);
            }
            command.CommandType = CommandType.Text;
            command.CommandText = string.Format(Res.PG_SetupBulkInsertResultCommand,
                destination.Table,
                columnList,
                exPColumnList,
                destination.TempTable,
                Res.StrSourceColumn,
                GetInsertedRecordsOutput(destination)
                );

            return command;
        }

        /// <summary>
        /// Uses the same column, value and match logic as SetupTempInsertCommand, with the
        /// inserted-records output list as a ninth format argument. If either method's list
        /// building changes, the other must change in step.
        /// </summary>
        public static DbCommand SetupTempInsertResultCommand(DatabaseDestination destination, bool updatingPK)
        {
            string columnList = string.Empty;
            string exPColumnList = string.Empty;
            string whereList = string.Empty;
            DbCommand command = destination.Connection.CreateCommand();
            command.CommandTimeout = destination.Timeout;

            DatabaseDestinationMappings m = destination.ExecutionMappings;
            foreach (KeyValuePair<string, string> insertMap in m.InsertMappingsStaging)
            {
                if (!string.IsNullOrEmpty(columnList))
                {
                    columnList += Res.StrWhereListSeparator;
                    exPColumnList += Res.StrWhereListSeparator;
                }

                columnList += insertMap.Value;
                exPColumnList += string.Format(Res.WhereParameterNameFormat, Res.StrSourceColumn, insertMap.Key);
            }
            string customClause = destination.OverrideMatchClause;
            if (string.IsNullOrWhiteSpace(customClause))
            {
                foreach (KeyValuePair<string, string> whereMap in m.WhereMappingsStaging)
                {
                    string where = string.Format(Res.WherePassParameterNameFormat, Res.StrDestinationColumn, Res.StrSourceColumn, updatingPK ? whereMap.Key : whereMap.Value);
                    if (!string.IsNullOrEmpty(whereList))
                        whereList += Res.StrAndSeparator;

                    whereList += where;
                }
            }
            else
            {
                whereList = m.GetCustomClauseBulkStatement(
                    customClause, destination.ExternalColumns, false, Res.PG_StrIdentifierPrefix, updatingPK
                    );
            }

            command.CommandType = CommandType.Text;
            command.CommandText = string.Format(Res.PG_SetupTempInsertResultCommand,
                destination.Table,
                columnList,
                exPColumnList,
                destination.TempTable,
                Res.StrSourceColumn,
                updatingPK ? destination.TempTable + DatabaseCommands.SecondTempTableSuffix : destination.Table,
                Res.StrDestinationColumn,
                whereList,
                GetInsertedRecordsOutput(destination)
                );

            return command;
        }

        /// <summary>
        /// Builds an update from the staging table that also yields the updated records output.
        /// Assignments are built as in SetupTempUpdateCommand. The match text is combined by
        /// PG_SetupBulkUpdateResultCommand00 from two parts: GetWhereList, and a copy of it in
        /// which each formatted destination-alias reference becomes a reference to the pseudo
        /// inserted table.
        /// </summary>
        public static DbCommand SetupBulkUpdateResultCommand(DatabaseDestination destination)
        {
            string setList = string.Empty;
            DbCommand command = destination.Connection.CreateCommand();
            command.CommandTimeout = destination.Timeout;
            foreach (KeyValuePair<string, string> setMap in destination.ExecutionMappings.UpdateMappingsStaging)
            {
                string set = string.Format(Res.SetParameterNameFormat, setMap.Value, Res.StrSourceColumn, setMap.Key);
                if (!string.IsNullOrEmpty(setList))
                    setList += Res.StrWhereListSeparator;
                setList += set;
            }

            string outputRecordList = GetWhereList(destination);
            // The swap is a plain text Replace on the whole condition, so it also rewrites
            // matching text inside an OverrideMatchClause. Example: a condition that holds the
            // destination reference twice gets both occurrences swapped in the copy, while
            // source-alias references stay as they are.
            string pseudoOutputRecordList = string.Format(Res.PG_SetupBulkUpdateResultCommand00,
                outputRecordList, outputRecordList.Replace(
                string.Format(Res.StrOutputRecord__1, Res.StrDestinationColumn),
                string.Format(Res.StrOutputRecord__2, Res.StrPseudoInsertedTable, Res.StrDestinationColumn)
                ));

            command.CommandType = CommandType.Text;
            // Placeholders, in order: table, destination alias, assignments, temp table, source
            // alias, pseudo table name, combined match text, updated-records output list.
            command.CommandText = string.Format(Res.PG_SetupBulkUpdateResultCommand,
                destination.Table,
                Res.StrDestinationColumn,
                setList,
                destination.TempTable, Res.StrSourceColumn, Res.StrPseudoInsertedTable, pseudoOutputRecordList,
                GetUpdatedRecordsOutput(destination)
                );

            return command;
        }

        /// <summary>
        /// Deletes destination rows matching the staged rows, using the same GetWhereList condition
        /// as SetupTempDeleteCommand, and appends the deleted-records output list.
        /// </summary>
        public static DbCommand SetupBulkDeleteResultCommand(DatabaseDestination destination)
        {
            DbCommand command = destination.Connection.CreateCommand();
            command.CommandTimeout = destination.Timeout;
            command.CommandType = CommandType.Text;
            command.CommandText = string.Format(Res.PG_SetupBulkDeleteResultCommand,
                destination.Table, Res.StrDestinationColumn,
                destination.TempTable, Res.StrSourceColumn,
                GetWhereList(destination),
                GetDeletedRecordsOutput(destination)
                );

            return command;
        }

        #endregion

        #region [ MergeCommands - PostgreRow ]

        /// <summary>
        /// Builds a parameterized single-row insert whose text ends with the inserted-records
        /// output list. For ODBC connections, parameters come from OdbcCommands and each value is
        /// the marker Res.StrInputColumnSign. For other connections, parameters are built by
        /// reflection and each value names the input column. Parameters are added in column order,
        /// which positional ODBC markers depend on.
        /// </summary>
        public static DbCommand SetupInsertResultCommand(DatabaseDestination destination)
        {
            string columnList = string.Empty;
            string valueList = string.Empty;

            DbConnection conn = destination.Connection;
            DbCommand command = conn.CreateCommand();
            bool isOdbc = conn is System.Data.Odbc.OdbcConnection;

            // Reflection requisites
            Type t = null;
            Dictionary<string, string> columnTypes = null;
            PropertyInfo cnvPropInfo = null;
            if (!isOdbc)
            {
                // The parameter type is looked up in the assembly of conn by its namespace plus a
                // resource suffix, so it comes from whichever provider conn belongs to.
                // GetColumnTypes runs a query on conn before the insert text exists.
                Type ct = conn.GetType();
                t = ct.Assembly.GetType(ct.Namespace + Res.StrPostgreSqlDbParameter);
                columnTypes = PostrgeDatabaseCommands.GetColumnTypes(conn, destination.Table);
                cnvPropInfo = t.GetProperty(Res.StrNpgsqlDbType);
            }

            IDTSInput100 input = destination.ComponentMetaData.InputCollection[0];
            IDTSExternalMetadataColumnCollection100 externalCols = destination.ComponentMetaData.InputCollection[0].ExternalMetadataColumnCollection;

            Dictionary<string, string> insertMaps = destination.ExecutionMappings.InsertMappingsExec;
            // Keys are external metadata column names and values are input column names. Indexing
            // externalCols by key needs every key to exist in the external metadata collection.
            foreach (string e in insertMaps.Keys)
            {
                IDTSExternalMetadataColumn100 columnMeta = externalCols[e];
                string inputCol = insertMaps[e];

                DbParameter param;

                if (isOdbc)
                {
                    IDTSInputColumn100 inCol = input.InputColumnCollection[inputCol];
                    param = OdbcCommands.CreateOdbcParameter(destination.DatabaseRecognize, columnMeta, inCol);
                }
                else
                {
                    param = ReflectionDatabaseCommands.CreatePostgreParameter(e, inputCol, t, columnTypes, cnvPropInfo);
                }
                command.Parameters.Add(param);

                // Build static SQL parts
                if (!string.IsNullOrEmpty(columnList))
                {
                    columnList += Res.StrWhereListSeparator;
                    valueList += Res.StrWhereListSeparator;

                }

                // Column names go through SetOutputColumnFormat. Non-ODBC values use the input
                // column name, the same name given to CreatePostgreParameter.
                columnList += string.Format(Res.SetOutputColumnFormat, e);

                if (isOdbc)
                    valueList += Res.StrInputColumnSign;
                else
                    valueList += string.Format(Res.ValuesParameterNameFormat, inputCol);
            }

            command.CommandType = CommandType.Text;
            command.CommandText = string.Format(Res.PG_SetupInsertResultCommand,
                destination.Table,
                columnList,
                valueList,
                GetInsertedRecordsOutput(destination)
                );
            return command;
        }

        /// <summary>
        /// Builds a parameterized single-row update that returns the updated-records output. SET
        /// parameters are added in mapping order before the command reaches the where-list helper.
        /// The match text combines the helper's condition with a copy of GetWhereList rewritten for
        /// the pseudo inserted table.
        /// </summary>
        internal static DbCommand SetupUpdateResultCommand(DatabaseDestination destination)
        {
            string updateList = string.Empty;

            DbConnection conn = destination.Connection;
            DbCommand command = conn.CreateCommand();
            command.Connection = conn;
            command.CommandTimeout = destination.Timeout;

            bool isOdbc = conn is System.Data.Odbc.OdbcConnection;

            // Reflection requisites
            Type t = null;
            Dictionary<string, string> columnTypes = null;
            PropertyInfo cnvPropInfo = null;
            if (!isOdbc)
            {
                Type ct = conn.GetType();
                t = ct.Assembly.GetType(ct.Namespace + Res.StrPostgreSqlDbParameter);
                columnTypes = GetColumnTypes(conn, destination.Table);
                cnvPropInfo = t.GetProperty(Res.StrNpgsqlDbType);
            }

            IDTSExternalMetadataColumnCollection100 externalCols = destination.ComponentMetaData.InputCollection[0].ExternalMetadataColumnCollection;
            IDTSInput100 input = destination.ComponentMetaData.InputCollection[0];
            Dictionary<string, string> updateMaps = destination.ExecutionMappings.UpdateMappingsExec;
            foreach (string updateCol in updateMaps.Keys)
            {
                IDTSExternalMetadataColumn100 columnMeta = externalCols[updateCol];
                string inputCol = updateMaps[updateCol];

                DbParameter param;
                string part;
                if (isOdbc)
                {
                    IDTSInputColumn100 inCol = input.InputColumnCollection[inputCol];
                    param = OdbcCommands.CreateOdbcParameter(destination.DatabaseRecognize, columnMeta, inCol);
                    // ODBC assignments use SetParameterAlternateNameFormat with the destination
                    // column alone. The non-ODBC form also receives the input column name.
                    part = string.Format(Res.SetParameterAlternateNameFormat, updateCol);
                }
                else
                {
                    param = ReflectionDatabaseCommands.CreatePostgreParameter(updateCol, inputCol, t, columnTypes, cnvPropInfo);
                    part = string.Format(Res.SetValueParameterNameFormat, updateCol, inputCol);
                }
                command.Parameters.Add(param);

                // Build static SQL parts
                if (!string.IsNullOrEmpty(updateList))
                {
                    updateList += Res.StrWhereListSeparator;
                }
                updateList += part;
            }

            string whereList;

            // Both helpers receive the command after all SET parameters have been added to it,
            // plus the formatted destination-alias reference.
            if (isOdbc)
            {
                whereList = OdbcCommands.GetWhereList(destination, command as System.Data.Odbc.OdbcCommand, Res.PG_StrIdentifierPrefix, false, string.Format(Res.StrOutputRecord__1, Res.StrDestinationColumn));
            }
            else
            {
                whereList = ReflectionDatabaseCommands.GetWhereList(destination, DatabaseType.Postgre, command, t, null, cnvPropInfo, string.Format(Res.StrOutputRecord__1, Res.StrDestinationColumn));
            }

            // Source-alias references in the GetWhereList text become pseudo-table destination
            // references, and every StrAndKeyword occurrence is removed. Both are plain text
            // replacements on the whole string.
            string outputRecordList = GetWhereList(destination).Replace(
                                        string.Format(Res.StrOutputRecord__1, Res.StrSourceColumn),
                                        string.Format(Res.StrOutputRecord__2, Res.StrPseudoInsertedTable, Res.StrDestinationColumn)
                                        ).Replace(Res.StrAndKeyword, string.Empty);

            // This is the same combiner used by SetupBulkUpdateResultCommand, here given the
            // helper's condition and the rewritten list.
            whereList = string.Format(Res.PG_SetupBulkUpdateResultCommand00, whereList, outputRecordList);

            command.CommandType = CommandType.Text;
            command.CommandText = string.Format(Res.PG_SetupUpdateResultCommand,
                destination.Table, Res.StrDestinationColumn,
                updateList,
                Res.StrPseudoInsertedTable,
                whereList,
                GetUpdatedRecordsOutput(destination));

            return command;
        }

        /// <summary>
        /// Builds a parameterized single-row delete that returns the deleted-records output. No
        /// column types are fetched here; the reflection helper is given null in that position, and
        /// the match condition comes entirely from the ODBC or reflection where-list helper.
        /// </summary>
        internal static DbCommand SetupDeleteResultCommand(DatabaseDestination destination)
        {
            DbConnection conn = destination.Connection;
            DbCommand command = conn.CreateCommand();
            command.Connection = conn;
            command.CommandTimeout = destination.Timeout;

            bool isOdbc = conn is System.Data.Odbc.OdbcConnection;

            // Reflection requisites
            Type t = null;
            PropertyInfo cnvPropInfo = null;
            if (!isOdbc)
            {
                Type ct = conn.GetType();
                t = ct.Assembly.GetType(ct.Namespace + Res.StrPostgreSqlDbParameter);
                cnvPropInfo = t.GetProperty(Res.StrNpgsqlDbType);
            }
            string whereList;
            if (isOdbc)
            {
                whereList = OdbcCommands.GetWhereList(destination, command as System.Data.Odbc.OdbcCommand, Res.PG_StrIdentifierPrefix, false, string.Format(Res.StrOutputRecord__1, Res.StrDestinationColumn));
            }
            else
            {
                whereList = ReflectionDatabaseCommands.GetWhereList(destination, DatabaseType.Postgre, command, t, null, cnvPropInfo, string.Format(Res.StrOutputRecord__1, Res.StrDestinationColumn));
            }

            command.CommandType = CommandType.Text;
            command.CommandText = string.Format(Res.PG_SetupDeleteResultCommand,
                destination.Table,
                Res.StrDestinationColumn,
                whereList,
                GetDeletedRecordsOutput(destination));

            return command;
        }

        #endregion

        #region - static helpers -

        /// <summary>
        /// Asks the destination's runtime connection manager for a connection, passing a null
        /// transaction. It returns the connection only if it is a WelreRio.PostgreSQL.Connection,
        /// and null otherwise.
        /// </summary>
        internal static WelreRio.PostgreSQL.Connection TryGetPostgreSqlConnection(DatabaseDestination destination)
        {
            WelreRio.PostgreSQL.Connection conn = destination.ComponentMetaData.RuntimeConnectionCollection[Res.DstPublicConnection_Destination].ConnectionManager.AcquireConnection(null) as WelreRio.PostgreSQL.Connection;
            if (conn != null)
            {
                return conn;
            }
            return null;
        }

        #region [ Parameter Preparation ]

        /// <summary>
        /// Entry point for value conversion. A type name ending in the array suffix goes to
        /// Npgsql_GetArrayOid, which reads the array back from the server; any other name goes to
        /// Npgsql_GetValueOid. postgreType must not be null, since EndsWith is called on it.
        /// </summary>
        public static object PrepareNpgsqlValue(DbConnection connection, object value, string postgreType)
        {
            if (postgreType.EndsWith(Res.PG_ArraySuffix))
                return Npgsql_GetArrayOid(connection, value, postgreType);
            else
                return Npgsql_GetValueOid(connection, value, postgreType);
        }

        #endregion

        #region [ SQL Statements ]

        /// <summary>
        /// Joins the name of every column of the inserted-records output, each wrapped by
        /// SetOutputColumnFormat. An output with no columns gives an empty string.
        /// </summary>
        private static string GetInsertedRecordsOutput(DatabaseDestination destination)
        {
            string outputList = string.Empty;
            IDTSOutput100 output = destination.ComponentMetaData.OutputCollection[Res.DatabaseDestination.InsertedRecordsOutput];

            int count = output.OutputColumnCollection.Count;
            for (int i = 0; i < count; ++i)
            {
                IDTSOutputColumn100 outCol = output.OutputColumnCollection[i];
                string part = string.Format(Res.SetOutputColumnFormat, outCol.Name);
                if (!string.IsNullOrEmpty(outputList))
                    outputList += Res.StrWhereListSeparator;

                outputList += part;
            }

            return outputList;
        }

        /// <summary>
        /// Uses only the first half of the updated-records output columns, with the count rounded
        /// down, and emits their names twice: first qualified by the destination alias, then by the
        /// pseudo inserted table and destination alias. Example: with columns a, b, c, d the list
        /// holds a and b, then the pseudo forms of a and b; c and d are not read. Five columns also
        /// give a halfCount of 2.
        /// </summary>
        private static string GetUpdatedRecordsOutput(DatabaseDestination destination)
        {
            string outputList = string.Empty;
            IDTSOutput100 output = destination.ComponentMetaData.OutputCollection[Res.DatabaseDestination.UpdatedRecordsOutput];
            int halfCount = output.OutputColumnCollection.Count / 2;
            for (int i = 0; i < halfCount; ++i)
            {
                string outCol = output.OutputColumnCollection[i].Name;
                string part = string.Format(Res.WhereParameterNameFormat, Res.StrDestinationColumn, outCol);

                if (!string.IsNullOrEmpty(outputList))
                    outputList += Res.StrWhereListSeparator;

                outputList += part;
            }
            for (int i = 0; i < halfCount; ++i)
            {
                string outCol = output.OutputColumnCollection[i].Name;
                string part = string.Format(Res.MSOnlyParameterNameFormat, Res.StrPseudoInsertedTable, Res.StrDestinationColumn, outCol);
                // The separator is added unconditionally because the first loop has already
                // written at least one part whenever this loop runs.
                outputList += Res.StrWhereListSeparator;
                outputList += part;
            }
            return outputList;
        }

        /// <summary>
        /// Every deleted-records output column name, qualified by the destination alias and joined
        /// with the list separator.
        /// </summary>
        private static string GetDeletedRecordsOutput(DatabaseDestination destination)
        {
            string outputList = string.Empty;
            IDTSOutput100 output = destination.ComponentMetaData.OutputCollection[Res.DatabaseDestination.DeletedRecordsOutput];

            int count = output.OutputColumnCollection.Count;
            for (int i = 0; i < count; ++i)
            {
                string outCol = output.OutputColumnCollection[i].Name;
                string part = string.Format(Res.WhereParameterNameFormat, Res.StrDestinationColumn, outCol);
                if (!string.IsNullOrEmpty(outputList))
                    outputList += Res.StrWhereListSeparator;

                outputList += part;
            }

            return outputList;
        }

        /// <summary>
        /// Builds the staging-table column definitions from the catalog columns of tableName, one
        /// per requested column in list order. The table name is matched against
        /// Res.StrObjectRecognizePattern, and groups 1 and 2 fill the catalog query. Each
        /// definition is chosen by the first non-null attribute in this order: character length,
        /// numeric length, numeric precision, type modifier, then the bare type.
        /// </summary>
        private static string GetTempTableColumns(DbConnection conn, string tableName, List<string> columns)
        {
            var tableSpec = System.Text.RegularExpressions.Regex.Match(tableName, Res.StrObjectRecognizePattern);

            StringBuilder sb = new StringBuilder();
            var columnTypes = new Dictionary<string, DataRow>();
            using (DbCommand command = conn.CreateCommand())
            {
                command.CommandText = string.Format(Res.PG_STR_SELECTTableColumns, tableSpec.Groups[1].Value, tableSpec.Groups[2].Value);
                using (DataTable schemaTable = new DataTable())
                {
                    using (DbDataReader reader = command.ExecuteReader())
                    {
                        schemaTable.Load(reader);
                    }
                    foreach (DataRow columnRow in schemaTable.Rows)
                        columnTypes[(string)columnRow[Res.PG_ColName]] = columnRow;
                }
            }

            for (var i = 0; i < columns.Count; i++)
            {
                string columnRecName = columns[i];
                if (i > 0)
                    sb.Append(Res.StrColumnDefinitionSeparator);

                // Requested names go through GetExtColumnName before the lookup. A name missing
                // from the catalog result throws KeyNotFoundException.
                var column = columnTypes[DatabaseDestinationMappings.GetExtColumnName(columnRecName)];

                string typeName = (string)column[Res.PG_ColTypeName];
                string fullTypeName = (string)column[Res.PG_ColFullTypeName];

                object numLenObj = column[Res.PG_ColNumericLength];
                object exactCharLenObj = column[Res.PG_ColCharMaxLength];

                object numPrecObj = column[Res.PG_ColNumericPrecision];
                object numRadixObj = column[Res.PG_ColNumericPrecisionRadix];
                object numDecObj = column[Res.PG_ColNumericScale];

                object typeModObj = column[Res.PG_ColTypeModifier];

                // Example: character maximum length 50 produces the standard length form with the
                // type name and 50. The casts require the reader to return int for these
                // attributes and string for the numeric length.
                if (!(exactCharLenObj is DBNull))
                {
                    int charLen = (int)exactCharLenObj;
                    sb.Append(string.Format(Res.StrTempTableStandardLengthField, columnRecName, typeName, charLen));
                }
                else if (!(numLenObj is DBNull))
                {
                    string strNumLen = (string)numLenObj;
                    sb.Append(string.Format(Res.PG_strTempTableNumLengthField, columnRecName, strNumLen));
                }
                else if (!(numPrecObj is DBNull))
                {
                    int numPrec = (int)numPrecObj;
                    // Radix 10 gets precision and scale, so precision 10 and scale 2 become the
                    // fixed format with 10 and 2. Any other radix gets the plain type name with no
                    // size.
                    if ((int)numRadixObj == 10)
                    {
                        int numDec = (int)numDecObj;
                        sb.Append(string.Format(Res.PG_strTempTableFixedFormatField, columnRecName, typeName, numPrec, numDec));
                    }
                    else
                    {
                        sb.Append(Res.PG_StrIdentifierPrefix + columnRecName + Res.StrTempTableTypeFiller + typeName);
                    }
                }
                else if (!(typeModObj is DBNull))
                {
                    // The type modifier is passed as the length for the named types. The unbounded
                    // type ignores it.
                    int charLen = (int)typeModObj;
                    switch (typeName)
                    {
                        case Res.PG_StrUnboundedType:
                            sb.Append(Res.PG_StrIdentifierPrefix + columnRecName + Res.StrTempTableTypeFiller + typeName);
                            break;
                        case Res.PG_StrBpchar:
                            sb.Append(string.Format(Res.PG_strTempTableBpcharField, columnRecName, charLen));
                            break;
                        case Res.PG_Strvarchar:
                            sb.Append(string.Format(Res.PG_strTempTablevarcharField, columnRecName, charLen));
                            break;
                        case Res.PG_Strname:
                            sb.Append(string.Format(Res.PG_strTempTablenameField, columnRecName, charLen));
                            break;
                        case Res.PG_StrVarBinary:
                            sb.Append(string.Format(Res.PG_strTempTableBitField, columnRecName, charLen));
                            break;
                        default:
                            sb.Append(string.Format(Res.StrTempTableStandardLengthField, columnRecName, typeName, charLen));
                            break;
                    }
                }
                else switch (typeName)
                    {
                        case Res.PG_StrUserDefinedType:
                            sb.Append(Res.PG_StrIdentifierPrefix + columnRecName + Res.StrTempTableTypeFiller + fullTypeName);
                            break;
                        default:
                            sb.Append(Res.PG_StrIdentifierPrefix + columnRecName + Res.StrTempTableTypeFiller + typeName);
                            break;
                    }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Runs the same catalog query as GetTempTableColumns and records, per requested column,
        /// the type name with surrounding double quotes trimmed, plus its size. Character length
        /// goes to Length, and precision and scale are set only for radix 10. Otherwise a type
        /// modifier is stored in Scale. A numeric column with another radix gets no size and never
        /// reaches the type-modifier check.
        /// </summary>
        internal static Dictionary<string, RefreshColumn> GetColumnsStructure(DbConnection conn, string tableName, List<string> columns)
        {
            var tableSpec = System.Text.RegularExpressions.Regex.Match(tableName, Res.StrObjectRecognizePattern);

            var columnTypes = new Dictionary<string, DataRow>();
            using (DbCommand command = conn.CreateCommand())
            {
                command.CommandText = string.Format(Res.PG_STR_SELECTTableColumns, tableSpec.Groups[1].Value, tableSpec.Groups[2].Value);
                using (DataTable schemaTable = new DataTable())
                {
                    using (DbDataReader reader = command.ExecuteReader())
                    {
                        schemaTable.Load(reader);
                    }
                    foreach (DataRow columnRow in schemaTable.Rows)
                        columnTypes[(string)columnRow[Res.PG_ColName]] = columnRow;
                }
            }

            Dictionary<string, RefreshColumn> columnsStructure = new Dictionary<string, RefreshColumn>();

            for (var i = 0; i < columns.Count; i++)
            {
                string columnRecName = columns[i];

                var column = columnTypes[DatabaseDestinationMappings.GetExtColumnName(columnRecName)];

                string typeName = (string)column[Res.PG_ColTypeName];

                object exactCharLenObj = column[Res.PG_ColCharMaxLength];

                object numPrecObj = column[Res.PG_ColNumericPrecision];
                object numRadixObj = column[Res.PG_ColNumericPrecisionRadix];
                object numDecObj = column[Res.PG_ColNumericScale];

                object typeModObj = column[Res.PG_ColTypeModifier];

                // The entry is stored before its size is set, and the later assignments change
                // that same object. A name repeated in columns replaces its earlier entry.
                RefreshColumn rc = columnsStructure[columnRecName] = new RefreshColumn { Name = typeName.Trim('"') };

                if (!(exactCharLenObj is DBNull))
                {
                    int charLen = (int)exactCharLenObj;
                    rc.Length = charLen;
                }
                else if (!(numPrecObj is DBNull))
                {
                    int numPrec = (int)numPrecObj;
                    if ((int)numRadixObj == 10)
                    {
                        int numDec = (int)numDecObj;
                        rc.Precision = numPrec;
                        rc.Scale = numDec;
                    }
                }
                else if (!(typeModObj is DBNull))
                {
                    int typeMod = (int)typeModObj;
                    rc.Scale = typeMod;
                }
            }
            return columnsStructure;
        }

        #endregion

        #region [ Parameter Type Resolution ]

        /// <summary>
        /// Resolves the provider type for a value type name, consulting pgTypes first. Scalar names
        /// go through pgtypealias. Range names close the generic range type over DateTime, int,
        /// long or decimal. A name with no case leaves t null. Every name that Npgsql_GetValueOid
        /// routes here has a case. Example: the integer range name gives the range definition made
        /// generic over int, which is then cached.
        /// </summary>
        private static Type GetPostgreNpgsqlValueType(DbConnection conn, string typeName)
        {
            Type t;
            if (pgTypes.TryGetValue(typeName, out t))
                return t;

            switch (typeName)
            {
                case Res.PG_STR_Integer:
                case Res.PG_STR_Int64:
                case Res.PG_STR_Int:
                case Res.PG_STR_Int32:
                case Res.PG_STR_Int16:
                case Res.PG_STR_Float:
                case Res.PG_STR_Float4:
                case Res.PG_STR_Interval:
                case Res.PG_STR_TimeSpan:
                case Res.PG_STR_Decimal:
                case Res.PG_STR_Numeric:
                    t = resolveNpgsqlType(conn, pgtypealias[typeName]);
                    break;
                case Res.PG_STR_NpgsqlDbType_DateRange:
                case Res.PG_STR_NpgsqlDbType_TimestampRange:
                case Res.PG_STR_NpgsqlDbType_TimestampTZRange:
                    t = resolveNpgsqlType(conn, Res.PG_STR_NpgsqlDbType_Range).MakeGenericType(typeof(DateTime));
                    break;
                case Res.PG_STR_NpgsqlDbType_IntegerRange:
                    t = resolveNpgsqlType(conn, Res.PG_STR_NpgsqlDbType_Range).MakeGenericType(typeof(int));
                    break;
                case Res.PG_STR_NpgsqlDbType_BigIntRange:
                    t = resolveNpgsqlType(conn, Res.PG_STR_NpgsqlDbType_Range).MakeGenericType(typeof(long));
                    break;
                case Res.PG_STR_NpgsqlDbType_NumericRange:
                    t = resolveNpgsqlType(conn, Res.PG_STR_NpgsqlDbType_Range).MakeGenericType(typeof(decimal));
                    break;
            }
            if (t != null)
            {
                pgTypes[typeName] = t;
            }
            return t;
        }
        #endregion

        #region [ NPGSql Value Handling ]

        /// <summary>
        /// Returns the invoker cached under typeName. Otherwise it builds one for the method named
        /// Res.PG_ParameterValueMethodName on the type from GetPostgreNpgsqlValueType.
        /// </summary>
        private static ReflectionFastCall.FastInvokeHandler getPostgreNpgsqlParamNameMethodInfo(DbConnection conn, string typeName)
        {
            ReflectionFastCall.FastInvokeHandler infoMethod;
            if (!pginvokers.TryGetValue(typeName, out infoMethod))
            {
                infoMethod = ReflectionFastCall.GetMethodInvoker(GetPostgreNpgsqlValueType(conn, typeName).GetMethod(Res.PG_ParameterValueMethodName));
            }
            return infoMethod;
        }

        /// <summary>
        /// Converts one value by type name. Scalar and range names call the resolved method through
        /// its invoker. Enum, interval, mac address, oid vector, regproc and regtype names have
        /// their own handlers, and the bit name keeps the first byte of a byte array. Unlisted
        /// names return the value unchanged.
        /// </summary>
        private static object Npgsql_GetValueOid(DbConnection conn, object value, string typeName)
        {
            switch (typeName)
            {
                case Res.PG_STR_Integer:
                case Res.PG_STR_Int64:
                case Res.PG_STR_Int:
                case Res.PG_STR_Int32:
                case Res.PG_STR_Int16:
                case Res.PG_STR_Float:
                case Res.PG_STR_Float4:
                case Res.PG_STR_Decimal:
                case Res.PG_STR_Numeric:
                case Res.PG_STR_NpgsqlDbType_DateRange:
                case Res.PG_STR_NpgsqlDbType_TimestampRange:
                case Res.PG_STR_NpgsqlDbType_TimestampTZRange:
                case Res.PG_STR_NpgsqlDbType_IntegerRange:
                case Res.PG_STR_NpgsqlDbType_BigIntRange:
                    return getPostgreNpgsqlParamNameMethodInfo(conn, typeName).Invoke(null, new object[] { value });
                case Res.PG_STR_NpgsqlDbType_NumericRange:
                    // The numeric range call runs under the invariant culture so culture-dependent
                    // parsing inside it ignores the thread's culture. The previous culture is set
                    // back afterwards.
                    CultureInfo previo = Thread.CurrentThread.CurrentCulture;
                    Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
                    object nparam = getPostgreNpgsqlParamNameMethodInfo(conn, typeName).Invoke(null, new object[] { value });
                    Thread.CurrentThread.CurrentCulture = previo;
                    return nparam;
                case Res.PG_STR_UDTname_Enum:
                    return GetAzureEnumValues(conn, value as string);
                case Res.PG_STR_Interval:
                case Res.PG_STR_TimeSpan:
                    return Npgsql_GetNpgsqlInterval(conn, value as string);
                case Res.PG_STR_NpgsqlDbType_MacAddr:
                case Res.PG_STR_NpgsqlDbType_MacAddr8:
                    // PhysicalAddress.Parse takes the string form, and a non-string value reaches
                    // it as null.
                    return PhysicalAddress.Parse(value as string);
                case Res.PG_STR_NpgsqlDbType_Oidvector:
                    return Npgsql_GetNpgsqlVector(conn, value as string);
                case Res.PG_STR_UDTname_Regproc:
                    return Npgsql_GetRegprocOid(conn, value as string);
                case Res.PG_STR_UDTname_Regtype:
                    return Npgsql_GetRegtypeOid(conn, value as string);
                case Res.PG_STR_NpgsqlDbType_Bit:
                    // Only the first byte of the array is returned.
                    return (value as byte[])[0];
            }
            return value;
        }

        /// <summary>
        /// Reads an array value back from the server in two steps on the second connection. First,
        /// each query passes the value, the type name and a counter starting at 1, and each
        /// non-null result is appended to ol. This stops once a result is null or not positive.
        /// Then the array's elements are selected as rows and placed into an array whose dimension
        /// lengths are those results, advancing the index with TillNext.
        /// </summary>
        private static object Npgsql_GetArrayOid(DbConnection conn, object value, string typeName)
        {
            DbConnection azcon = GetAzureConnection(conn);
            int oid = 1;
            int o;
            ArrayList ol = new ArrayList();
            do
            {
                using (DbCommand command = azcon.CreateCommand())
                {
                    command.CommandType = CommandType.Text;
                    // The value's string form has its single quotes doubled before it is formatted
                    // into the query text.
                    command.CommandText = string.Format(Res.PG_STR_SELECTPGType, Convert.ToString(value).Replace("'", "''"), typeName, oid++);
                    o = 0;
                    object foidO = command.ExecuteScalar();
                    if (foidO != DBNull.Value)
                    {
                        o = (int)foidO;
                        ol.Add(o);
                    }
                }
            } while (o > 0);
            // Example: results 2, 3 and then null give src {2, 3}, so a two-by-three array is
            // built.
            int[] src = (int[])ol.ToArray(typeof(int));
            string pgTypename = typeName.TrimEnd('[', ']');
            Array ret = null;

            using (DbCommand command = azcon.CreateCommand())
            {
                string select = typeName;
                // For two named element types, the select is a cast built from part of typeName
                // instead of the plain type name.
                if (pgTypename == Res.PG_STRNCHAR)
                {
                    select = string.Format(Res.PG_STR_SELECTCAST, typeName.Substring(9));
                }
                else if (pgTypename == Res.PG_STRACHAR4)
                {
                    select = string.Format(Res.PG_STR_SELECTCAST4, typeName.Substring(3));
                }
                command.CommandType = CommandType.Text;
                command.CommandText = string.Format(Res.PG_STR_SELECTArrayValue, Convert.ToString(value).Replace("'", "''"), select);
                using (DbDataReader r = command.ExecuteReader())
                {
                    int[] idx = new int[ol.Count];
                    while (r.Read())
                    {
                        object o2 = r.GetValue(0);
                        // The element type comes from the first row's value. If the query returns
                        // no rows, the method returns null.
                        if (ret == null)
                            ret = Array.CreateInstance(o2.GetType(), src);

                        ret.SetValue(o2, idx);
                        // Rows fill the array with the last index advancing fastest.
                        TillNext(ref idx, src, src.Length - 1);
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Advances a multi-dimensional index like an odometer. Position i is incremented and, on
        /// reaching its length in src, reset to 0 with a carry into position i - 1. Example with
        /// src {2, 3}: {0, 2} becomes {1, 0}, and {1, 2} wraps to {0, 0} because there is no
        /// position left to carry into.
        /// </summary>
        private static void TillNext(ref int[] idx, int[] src, int i)
        {
            idx[i]++;
            if (idx[i] >= src[i])
            {
                idx[i] = 0;
                if (i - 1 > -1)
                {
                    TillNext(ref idx, src, i - 1);
                }
            }
        }

        #endregion

        #region [ UDT Resolution ]

        /// <summary>
        /// Formats Res.PG_STR_NPGSQLGenFullType with the short name and the full name of the
        /// connection's assembly, so the type is loaded from the same provider assembly as conn.
        /// Type.GetType returns null when the type cannot be found.
        /// </summary>
        private static Type resolveNpgsqlType(DbConnection conn, string typeName)
        {
            return Type.GetType(string.Format(Res.PG_STR_NPGSQLGenFullType, typeName, conn.GetType().Assembly.FullName));
        }

        /// <summary>
        /// Runs the enum query for typename on the second connection and maps the first column to
        /// the second for each row. Duplicate keys keep the last row read.
        /// </summary>
        private static Dictionary<string, string> GetAzureEnumValues(DbConnection con, string typename)
        {
            Dictionary<string, string> oidLabels = new Dictionary<string, string>();
            using (DbCommand command = GetAzureConnection(con).CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandText = string.Format(Res.PG_STR_SELECTEnumVals, typename?.Replace("'", "''"));
                using (DbDataReader r = command.ExecuteReader())
                {
                    while (r.Read())
                    {
                        oidLabels[r.GetString(0)] = r.GetString(1);
                    }
                }
            }
            return oidLabels;
        }

        /// <summary>
        /// Constructs an interval from its string form through the cached string constructor. The
        /// constructor is resolved only once, from the first connection passed in.
        /// </summary>
        private static object Npgsql_GetNpgsqlInterval(DbConnection con, string param)
        {
            if (pgValInterval == null)
                pgValInterval = resolveNpgsqlType(con, Res.PG_STR_NpgsqlDbType_Interval).GetConstructor(new Type[] { typeof(string) });
            return pgValInterval.Invoke(new object[] { param });
        }

        /// <summary>
        /// Parses a space-separated list of unsigned integers, so "23 25" becomes {23, 25}.
        /// Repeated spaces are skipped, and a non-numeric part makes uint.Parse throw
        /// FormatException.
        /// </summary>
        private static object Npgsql_GetNpgsqlVector(DbConnection con, string param)
        {
            string[] oidParts = param.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
            uint[] oidArr = new uint[oidParts.Length];
            for (int i = 0; i < oidParts.Length; i++)
            {
                oidArr[i] = uint.Parse(oidParts[i]);
            }
            return oidArr;
        }

        /// <summary>
        /// Looks up the regproc value on the second connection. Any result that is not a byte
        /// array, DBNull included, comes back as null.
        /// </summary>
        private static byte[] Npgsql_GetRegprocOid(DbConnection con, string param)
        {
            byte[] oid = null;
            using (DbCommand command = GetAzureConnection(con).CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandText = string.Format(Res.PG_STR_SELECTRegProcOid, param?.Replace("'", "''"));
                oid = command.ExecuteScalar() as byte[];
            }
            return oid;
        }

        /// <summary>
        /// Works like Npgsql_GetRegprocOid, using the regtype query.
        /// </summary>
        private static byte[] Npgsql_GetRegtypeOid(DbConnection con, string param)
        {
            byte[] oid = null;
            using (DbCommand command = GetAzureConnection(con).CreateCommand())
            {
                command.CommandType = CommandType.Text;
                command.CommandText = string.Format(Res.PG_STR_SELECTRegTypeOid, param?.Replace("'", "''"));
                oid = command.ExecuteScalar() as byte[];
            }
            return oid;
        }

        /// <summary>
        /// Returns the shared second connection, creating it on first use by cloning con through
        /// ICloneable and opening it. After that it is returned for any con until
        /// DisposeSecondConnection clears it, so all later lookups use the connection cloned first.
        /// </summary>
        private static DbConnection GetAzureConnection(DbConnection con)
        {
            if (azureConnection == null)
            {
                azureConnection = (con as ICloneable).Clone() as DbConnection;
                azureConnection.Open();
            }
            return azureConnection;
        }

        #endregion

        #region [ Frequent Sql statement parts ]

        /// <summary>
        /// Builds the match condition between the destination and source aliases: one term per
        /// where mapping, with the destination column from the mapping value and the staging column
        /// from the key, joined with StrAndSeparator. A non-blank OverrideMatchClause replaces it
        /// and is passed on with updatingPK false. With no mappings and no override, the result is
        /// an empty string.
        /// </summary>
        private static string GetWhereList(DatabaseDestination destination)
        {
            string whereList = string.Empty;
            DatabaseDestinationMappings m = destination.ExecutionMappings;
            string customClause = destination.OverrideMatchClause;
            if (string.IsNullOrWhiteSpace(customClause))
            {
                foreach (KeyValuePair<string, string> whereMap in m.WhereMappingsStaging)
                {
                    string where = string.Format(Res.WherePassParameterNameFormat2,
                        Res.StrDestinationColumn, whereMap.Value, Res.StrSourceColumn, whereMap.Key);
                    if (!string.IsNullOrEmpty(whereList))
                        whereList += Res.StrAndSeparator;

                    whereList += where;
                }
            }
            else
            {
                whereList = m.GetCustomClauseBulkStatement(
                    customClause, destination.ExternalColumns, false, Res.PG_StrIdentifierPrefix, false
                    );
            }

            return whereList;
        }

        #endregion

        #endregion
        #endregion
        #endregion
    }
}
