/*
 * Builds Oracle DbCommand objects for an SSIS database destination: plain row commands,
 * staging-table bulk statements, and PL/SQL blocks that change rows and return them through a
 * ref-cursor output parameter named rs_c. The plain insert, update, delete and select commands go
 * to ReflectionDatabaseCommands with a provider namespace chosen from the connection type. Staging
 * statements read column types from all_tab_columns through SetupColumnClause and wrap each column
 * in a cast expression. Several result methods take that cast list back as a clause string and
 * pull the column names out of it. Provider types such as OracleDbType and OracleParameter are
 * found by reflection in the connection's own assembly, so no Oracle assembly is referenced at
 * compile time.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Linq;
using System.Globalization;
using System.Reflection;
using System.Text;

namespace WelreRio.SqlServer.SSIS
{
    using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
    using System.Text.RegularExpressions;
    internal static class OracleCommands
    {
        /// <summary>
        /// Alias for the staging side in generated match conditions; SetupBulkUpdateResultCommand
        /// and SetupBulkUpdateCommand strip the "S." prefix back out of SetupWhereClause output.
        /// </summary>
        private const string SourceAlias = "S";
        /// <summary>
        /// Alias for the target side in match conditions; the bulk update methods rewrite "T." to
        /// "P." to fit their own statements.
        /// </summary>
        private const string TargetAlias = "T";
        /// <summary>
        /// Column alias written after each table.column in the select lists of the update result
        /// methods.
        /// </summary>
        private const string UpdatedAlias = "U";
        /// <summary>
        /// Leading text of each simple cast that SetupColumnClause emits. The same value goes to
        /// GetCustomClauseBulkStatement, so custom match clauses use the same prefix. The leading
        /// space keeps it apart from the text before it.
        /// </summary>
        private const string ColumnPrefix = " cast(";

        /// <summary>
        /// The ReflectionDatabaseCommands call gets DatabaseType.Oracle with
        /// "Oracle.ManagedDataAccess.Client" only when the connection type's namespace is exactly
        /// "Sap.Data.Hana". Every other connection gets DatabaseType.OracleDb with
        /// "Oracle.DataAccess.Client".
        /// </summary>
        public static DbCommand SetupInsertCommand(DatabaseDestination dest)
        {
            if (dest.Connection.GetType().Namespace == "Sap.Data.Hana")
                return ReflectionDatabaseCommands.SetupInsertCommand(dest, DatabaseType.Oracle, "OracleDbType", "Oracle.ManagedDataAccess.Client");
            else
                return ReflectionDatabaseCommands.SetupInsertCommand(dest, DatabaseType.OracleDb, "OracleDbType", "Oracle.DataAccess.Client");
        }
        /// <summary>
        /// Picks the database type and provider namespace by the same connection-namespace test as
        /// SetupInsertCommand, then hands off to the update builder.
        /// </summary>
        public static DbCommand SetupUpdateCommand(DatabaseDestination dest)
        {
            if (dest.Connection.GetType().Namespace == "Sap.Data.Hana")
                return ReflectionDatabaseCommands.SetupUpdateCommand(dest, DatabaseType.Oracle, "OracleDbType", "Oracle.ManagedDataAccess.Client");
            else
                return ReflectionDatabaseCommands.SetupUpdateCommand(dest, DatabaseType.OracleDb, "OracleDbType", "Oracle.DataAccess.Client");
        }
        /// <summary>
        /// Same namespace test as SetupInsertCommand, routed to the delete builder.
        /// </summary>
        public static DbCommand SetupDeleteCommand(DatabaseDestination dest)
        {
            if (dest.Connection.GetType().Namespace == "Sap.Data.Hana")
                return ReflectionDatabaseCommands.SetupDeleteCommand(dest, DatabaseType.Oracle, "OracleDbType", "Oracle.ManagedDataAccess.Client");
            else
                return ReflectionDatabaseCommands.SetupDeleteCommand(dest, DatabaseType.OracleDb, "OracleDbType", "Oracle.DataAccess.Client");
        }

        /// <summary>
        /// Same namespace test as SetupInsertCommand, routed to the select builder.
        /// </summary>
        public static DbCommand SetupSelectCommand(DatabaseDestination dest)
        {
            if (dest.Connection.GetType().Namespace == "Sap.Data.Hana")
                return ReflectionDatabaseCommands.SetupSelectCommand(dest, DatabaseType.Oracle, "OracleDbType", "Oracle.ManagedDataAccess.Client");
            else
                return ReflectionDatabaseCommands.SetupSelectCommand(dest, DatabaseType.OracleDb, "OracleDbType", "Oracle.DataAccess.Client");
        }

        /// <summary>
        /// Returns only the head of an insert-select into a new temp table name: the target, the
        /// cast list for the given columns and the select keyword with the APPEND_VALUES hint. The
        /// text ends with a space, so a select list must follow before it can run.
        /// tempTableFullName is passed back so the same table can be named later.
        /// </summary>
        public static DbCommand SetupCreateTempTableCommand(DatabaseDestination dest, List<string> columns, out string tempTableFullName)
        {
            // The temp table name depends only on TempSchema, because the other three arguments
            // are always empty here.
            tempTableFullName = DatabaseCommands.FormatTempTableName(dest.TempSchema, string.Empty, string.Empty, string.Empty);
            StringBuilder strSql = new StringBuilder();
            strSql.AppendFormat("insert into {0} ", tempTableFullName);
            // SetupColumnClause queries all_tab_columns for dest.Table on the same connection, so
            // the connection must be open before this is called.
            strSql.Append(SetupColumnClause(dest.Connection, dest.Table, columns));
            strSql.Append(" select /*+ APPEND_VALUES */ ");

            DbCommand cmd = dest.Connection.CreateCommand();
            cmd.CommandTimeout = dest.Timeout;
            cmd.CommandType = CommandType.Text;
            cmd.CommandText = strSql.ToString();
            return cmd;
        }
        /// <summary>
        /// Deletes target rows (alias T) for which a staging row (alias S) matches
        /// SetupWhereClause. The format uses placeholders 0, 2, 4 and 5. The aliases are written
        /// literally in the format string, so SourceAlias and TargetAlias must stay "S" and "T" for
        /// it to agree with the where clause.
        /// </summary>
        public static DbCommand SetupMergeDeleteCommand(DatabaseDestination dest)
        {
            string unusedColumns = null;
            DbCommand cmd = dest.Connection.CreateCommand();
            cmd.CommandTimeout = dest.Timeout;

            // Snapshot of the staging column names that take part in the match. Each external
            // column is tested against it with Array.IndexOf, which is an exact, case-sensitive
            // comparison.
            string[] metadataStaging = dest.ExecutionMappings.WhereMappingsStaging.Values.ToArray();
            // Finds the first external metadata column that is not a match column and adds an "is
            // null" test on it. Only that first column is tested, because of the break. Example:
            // external columns Id, Name, Flag with match values {Id} give "and S.Name is null". If
            // every column is a match column, unusedColumns stays null and string.Format inserts
            // nothing.
            foreach (IDTSExternalMetadataColumn100 metadataColumn in dest.ComponentMetaData.InputCollection[0].ExternalMetadataColumnCollection)
            {
                string metadataName = metadataColumn.Name;
                if (Array.IndexOf(metadataStaging, metadataName) < 0)
                {
                    unusedColumns = string.Format("and {0}.{1} is null", SourceAlias, metadataName);
                    break;
                }
            }

            cmd.CommandType = CommandType.Text;
            cmd.CommandText = string.Format("delete from {0} T where exists (select * from {2} S where {4} {5})",
                dest.Table, SourceAlias, dest.TempTable, TargetAlias, SetupWhereClause(dest), unusedColumns);
            return cmd;
        }

        /// <summary>
        /// Collects every column name of the inserted-records output in collection order and turns
        /// them into a cast list. That list is returned through clause and also appended to a
        /// create-or-replace trigger statement on viewInsertedRecords.
        /// </summary>
        public static DbCommand SetupCreateInsertObjectCommand(DatabaseDestination dest, string viewInsertedRecords, out string clause)
        {
            List<string> columns = new List<string>();
            // The output is looked up by the name held in
            // Res.DatabaseDestination.InsertedRecordsOutput, so that output must exist on the
            // component.
            IDTSOutput100 output = dest.ComponentMetaData.OutputCollection[Res.DatabaseDestination.InsertedRecordsOutput];
            int columnsCount = output.OutputColumnCollection.Count;
            for (int i = 0; i < columnsCount; i++)
            {
                IDTSOutputColumn100 column = output.OutputColumnCollection[i];
                columns.Add(column.Name);
            }

            clause = SetupColumnClause(dest.Connection, dest.Table, columns);

            DbCommand cmd = dest.Connection.CreateCommand();
            cmd.CommandType = CommandType.Text;
            cmd.CommandText = string.Format("create or replace trigger {0} after insert on {1} {2}", Consts.TableType, viewInsertedRecords, clause);
            
            return cmd;
        }

        /// <summary>
        /// Produces "create objectType &lt;viewName&gt; as tableType" from the literal words in
        /// Consts.
        /// </summary>
        public static DbCommand SetupCreateObjectTableCommand(DatabaseDestination dest, string viewName)
        {
            DbCommand cmd = dest.Connection.CreateCommand();

            cmd.CommandType = CommandType.Text;
            cmd.CommandText = string.Format("create {0} {1} as {2}", Consts.ObjectType, viewName, Consts.TableType);

            return cmd;
        }
        /// <summary>
        /// isTable picks which Consts word goes after drop; viewName is inserted unquoted.
        /// </summary>
        public static DbCommand SetupDropObjectCommand(DatabaseDestination dest, string viewName, bool isTable)
        {
            DbCommand cmd = dest.Connection.CreateCommand();

            cmd.CommandType = CommandType.Text;
            cmd.CommandText = string.Format("drop {0} {1}", isTable ? Consts.TableType : Consts.ObjectType, viewName);

            return cmd;
        }

        /// <summary>
        /// Like SetupCreateTempResultsTableCommand, but for the updated-records output and with two
        /// cast lists. The first list types the columns. The second wraps "U.col=T.col" comparisons
        /// in casts of the same types. Both are returned together through clause2.
        /// </summary>
        public static DbCommand SetupCreateTempUpdateResultsTableCommand(DatabaseDestination dest, out string tempTableFullName, out string clause2)
        {
            tempTableFullName = DatabaseCommands.FormatTempTableName(dest.TempSchema, string.Empty, string.Empty, string.Empty);
            StringBuilder strSql = new StringBuilder();
            strSql.AppendFormat("insert into {0} ", tempTableFullName);

            List<string> columns = new List<string>();
            List<string> whereColumns = new List<string>();
            IDTSOutput100 outputDefinedByTransform = dest.ComponentMetaData.OutputCollection[Res.DatabaseDestination.UpdatedRecordsOutput];
            // Only the first half of the output columns is used, rounded down. With 6 columns,
            // indexes 0 to 2 are used; with 7, also 0 to 2.
            int cCols = outputDefinedByTransform.OutputColumnCollection.Count / 2;
            for (int i = 0; i < cCols; i++)
            {
                IDTSOutputColumn100 column = outputDefinedByTransform.OutputColumnCollection[i];
                columns.Add(column.Name);
                // Pairs each column with its comparison text, index for index, so
                // SetupColumnClause can use the type of columns[i] for whereColumns[i].
                whereColumns.Add(string.Format("{0}.{1}=T.{1}", UpdatedAlias, column.Name));
            }
            string clause1 = SetupColumnClause(dest.Connection, dest.Table, columns);
            // clause2 has the shape "(<cast list>) select <cast list of comparisons>". It is
            // appended after the temp table name and followed by another select keyword and hint.
            clause2 = string.Format("({0}) select {1}", clause1, 
                SetupColumnClause(dest.Connection, dest.Table, columns, whereColumns));
            strSql.Append(clause2);
            strSql.Append(" select /*+ APPEND_VALUES */ ");

            DbCommand cmd = dest.Connection.CreateCommand();
            cmd.CommandTimeout = dest.Timeout;
            cmd.CommandType = CommandType.Text;
            cmd.CommandText = strSql.ToString();
            return cmd;
        }
        /// <summary>
        /// Builds the insert-select head for a temp table whose columns are all the columns of the
        /// output named by view, in collection order. The cast list is returned through clause, and
        /// the result commands later split it back into column names.
        /// </summary>
        public static DbCommand SetupCreateTempResultsTableCommand(DatabaseDestination dest, string view, out string tempTableFullName, out string clause)
        {
            tempTableFullName = DatabaseCommands.FormatTempTableName(dest.TempSchema, string.Empty, string.Empty, string.Empty);
            StringBuilder strSql = new StringBuilder();
            strSql.AppendFormat("insert into {0} ", tempTableFullName);

            List<string> columns = new List<string>();
            IDTSOutput100 outputDefinedByTransform = dest.ComponentMetaData.OutputCollection[view];
            // Unlike the update variant, every column is used here, not half.
            int cCols = outputDefinedByTransform.OutputColumnCollection.Count;
            for (int i = 0; i < cCols; i++)
            {
                IDTSOutputColumn100 column = outputDefinedByTransform.OutputColumnCollection[i];
                columns.Add(column.Name);
            }
            clause = SetupColumnClause(dest.Connection, dest.Table, columns);
            strSql.Append(clause);
            strSql.Append(" select /*+ APPEND_VALUES */ ");

            DbCommand cmd = dest.Connection.CreateCommand();
            cmd.CommandTimeout = dest.Timeout;
            cmd.CommandType = CommandType.Text;
            cmd.CommandText = strSql.ToString();
            return cmd;
        }

        /// <summary>
        /// Builds a PL/SQL block with four steps. It copies view rows into the temp table with the
        /// clause column list, updates the view from dest.Table, commits, and opens rs_c over the
        /// view. valuesClause (placeholder 5) holds the InsertMappingsStaging values. selectClause
        /// (6) holds the S-qualified keys. updateClause (7) and selectClause1 (9) come from the
        /// parsed clause.
        /// </summary>
        public static DbCommand SetupBulkInsertResultCommand(DatabaseDestination dest, string viewInsertedRecords, string clause)
        {
            string valuesClause = string.Empty;
            string selectClause = string.Empty;
            string updateClause = string.Empty;
            string selectClause1 = string.Empty;

            // Values and keys are appended in the dictionary's enumeration order, so position i in
            // valuesClause and in selectClause always comes from the same mapping pair.
            foreach (var pair in dest.ExecutionMappings.InsertMappingsStaging)
            {
                string col2 = pair.Key;

                if (!string.IsNullOrEmpty(valuesClause))
                {
                    valuesClause += ", ";
                    selectClause += ", ";
                }

                valuesClause += string.Format("{0}", pair.Value);
                selectClause += string.Format("S.{0}", col2);
            }

            // Each column name is recovered by splitting clause on ", " and taking the text between
            // the first "cast(" and the following " as ". This depends on the exact layout SetupColumnClause produces, so any
            // change there changes this parsing.
            string[] columns = clause.Split(new string[] { ", " }, StringSplitOptions.RemoveEmptyEntries);
            foreach (var column in columns)
            {
                // When an entry has no "cast(" text, Groups[1].Value is empty and an empty name is
                // still appended with its separator.
                string col = Regex.Match(column, @"cast\((\S+) as ").Groups[1].Value;

                if (!string.IsNullOrEmpty(updateClause))
                {
                    updateClause += ", ";
                    selectClause1 += ", ";
                }

                updateClause += col;
                selectClause1 += string.Format("I.{0}", col);
            }
            DbCommand cmd = dest.Connection.CreateCommand();
            cmd.CommandType = CommandType.Text;
            // The insert runs through execute immediate inside the block. Placeholder 9 is used
            // both in the update's subquery condition and as the cursor's select list.
            cmd.CommandText = string.Format(@"begin execute immediate 'insert into {0} {1} select /*+ APPEND_VALUES */ {5} from {3}'; update {3} I set ({7}) = (select {6} from {4} S where {9}); commit; open :rs_c for select {9} from {3}; end;",
                dest.TempTable, clause, Consts.ObjectType, viewInsertedRecords, dest.Table, valuesClause, selectClause, updateClause, Consts.TableType, selectClause1);

            // The enum type is resolved from the connection's assembly and namespace, so the
            // managed and unmanaged providers each supply their own OracleDbType.
            Type connType = dest.Connection.GetType();
            Type oracleDbTypeEnum = connType.Assembly.GetType(connType.Namespace + ".OracleDbType");

            cmd.CommandType = CommandType.Text;
            // Calls the Add(string, OracleDbType, object, ParameterDirection) overload by
            // reflection to register rs_c as a RefCursor output. That parameter binds :rs_c in the
            // block. If the provider has no such overload, GetMethod returns null and the Invoke
            // call throws NullReferenceException.
            cmd.Parameters.GetType().GetMethod("Add", new Type[] { typeof(string), oracleDbTypeEnum, typeof(object), typeof(ParameterDirection) })
                .Invoke(cmd.Parameters, new object[] { "rs_c", Enum.Parse(oracleDbTypeEnum, "RefCursor"), DBNull.Value, ParameterDirection.Output });

            return cmd;
        }

        /// <summary>
        /// Single-row form of the insert result command. Each mapped input column gets a typed
        /// provider parameter. The block inserts one row, returns the output columns into the
        /// parameter names, updates, commits and opens rs_c. The clause is built here from the
        /// inserted-records output rather than passed in.
        /// </summary>
        public static DbCommand SetupInsertResultCommand(DatabaseDestination dest)
        {
            string valuesClause = string.Empty;
            string selectClause = string.Empty;
            string updateClause = string.Empty;
            string selectClause1 = string.Empty;
            DbConnection x = dest.Connection;
            DbCommand cmd = x.CreateCommand();
            Type connType = x.GetType();
            // The enum and parameter types are looked up by name in the connection's assembly. The
            // three-argument constructor (name, type, size) must exist, or ctorParam is null and
            // the first Invoke fails.
            Type oracleDbTypeEnum = connType.Assembly.GetType(connType.Namespace + ".OracleDbType");
            Type oracleParameterType = connType.Assembly.GetType(connType.Namespace + ".OracleParameter");
            ConstructorInfo ctorParam = oracleParameterType.GetConstructor(new Type[] { typeof(string), oracleDbTypeEnum, typeof(int) });

            IDTSExternalMetadataColumnCollection100 extCols = dest.ComponentMetaData.InputCollection[0].ExternalMetadataColumnCollection;
            Dictionary<string, string> insCols = dest.ExecutionMappings.InsertMappingsExec;
            // Keys of InsertMappingsExec are external column names, and values are parameter
            // names. Each pair adds one parameter, sized by the external column length, in the
            // order the keys are enumerated.
            foreach (var pair in insCols.Keys)
            {
                IDTSExternalMetadataColumn100 extCol = extCols[pair];
                string paramName = insCols[pair];

                // The buffer type is mapped to a data-record type and then to an OracleDbType
                // value passed as an int, which becomes the parameter's declared type.
                int oracleDbType = ReflectionDatabaseCommands.GetOracleDbType(DatabaseDestination.BufferTypeToDataRecordType(extCol.DataType));
                var p = ctorParam.Invoke(new object[] { paramName, oracleDbType, extCol.Length }) as DbParameter;
                cmd.Parameters.Add(p);

                if (!string.IsNullOrEmpty(valuesClause))
                {
                    valuesClause += ", ";
                    selectClause += ", ";
                }

                // valuesClause gathers the column names and selectClause the matching parameter
                // names, at the same positions, for use in placeholders 2 and 3 below.
                valuesClause += string.Format("{0}", pair);
                selectClause += string.Format("{0}", paramName);
            }

            List<string> columns = new List<string>();
            IDTSOutput100 outputBeingInserted = dest.ComponentMetaData.OutputCollection[Res.DatabaseDestination.InsertedRecordsOutput];

            int columnsCount = outputBeingInserted.OutputColumnCollection.Count;
            // updateClause gets every output column name and selectClause1 its S-qualified form,
            // in output order; these become placeholders 4 and 5.
            for (int i = 0; i < columnsCount; i++)
            {
                string column = outputBeingInserted.OutputColumnCollection[i].Name;
                columns.Add(column);

                if (!string.IsNullOrEmpty(updateClause))
                {
                    updateClause += ", ";
                    selectClause1 += ", ";
                }

                updateClause += string.Format("{0}", column);
                selectClause1 += string.Format("S.{0}", column);
            }

            string clause = SetupColumnClause(dest.Connection, dest.Table, columns);
            cmd.CommandType = CommandType.Text;
            // Placeholders: 0 is the cast list, 1 the table, 2 the column names, 3 the parameter
            // names, 4 the output column names and 5 their S-qualified forms.
            cmd.CommandText = string.Format(@"begin insert into {1} {0} values ({2}) returning {4} into {3}; update {0} I set ({4}) = (select {5} from {0} S); commit; open :rs_c for select {4} from {0} I; end;",
                clause, dest.Table, valuesClause, selectClause, updateClause, selectClause1);
            cmd.CommandType = CommandType.Text;
            cmd.Parameters.GetType().GetMethod("Add", new Type[] { typeof(string), oracleDbTypeEnum, typeof(object), typeof(ParameterDirection) })
                .Invoke(cmd.Parameters, new object[] { "rs_c", Enum.Parse(oracleDbTypeEnum, "RefCursor"), DBNull.Value, ParameterDirection.Output });

            return cmd;
        }

        /// <summary>
        /// Bulk form of the update result block. It fills the temp table from dest.Table rows that
        /// have a match in viewDefinedByTransform (alias P), then updates P from the temp table. It
        /// commits and opens rs_c over P, with selectClause1 as the select list. whereClause is
        /// built from UpdateMappingsStaging as "value=key" pairs joined by commas.
        /// </summary>
        public static DbCommand SetupBulkUpdateResultCommand(DatabaseDestination dest, string viewDefinedByTransform, string clause)
        {
            string updateClause = string.Empty;
            string whereClause = string.Empty;
            string updateClause1 = string.Empty;
            string selectClause1 = string.Empty;

            foreach (var pair in dest.ExecutionMappings.UpdateMappingsStaging)
            {
                if (!string.IsNullOrEmpty(whereClause))
                {
                    whereClause += ", ";
                }

                whereClause += string.Format("{0}={1}", pair.Value, pair.Key);
            }

            string[] columns = clause.Split(new string[] { ", " }, StringSplitOptions.RemoveEmptyEntries);
            List<string> columns0 = new List<string>();
            foreach (var column in columns)
            {
                // Keeps the text before the first space of each entry. columns0 stores the same
                // token with double quotes trimmed.
                string col = column.Split(' ')[0].Trim();

                if (!string.IsNullOrEmpty(updateClause))
                {
                    updateClause += ", ";
                    updateClause1 += ", ";
                }

                updateClause += col;
                updateClause1 += string.Format("I.{0}", col);

                columns0.Add(col.Trim('"'));
            }

            // Only the first half of the parsed entries feeds selectClause1, as "table.col as U".
            // This matches SetupCreateTempUpdateResultsTableCommand, which also uses half of the
            // updated-records output columns.
            for (int j = 0; j < columns0.Count / 2; j++)
            {
                string s = columns0[j];

                if (!string.IsNullOrEmpty(selectClause1))
                {
                    selectClause1 += ", ";
                }
                selectClause1 += string.Format("{0}.{1} as {2}", dest.Table, s, UpdatedAlias);
            }

            // Converts the S/T match condition to the aliases of this block by plain text
            // replacement. Example: "S.id is not distinct from T.Id" becomes "id is not distinct
            // from P.Id".
            string whereClause1 = SetupWhereClause(dest).Replace(string.Format("{0}.", SourceAlias), string.Empty).Replace(string.Format("{0}.", TargetAlias), "P.");

            DbCommand cmd = dest.Connection.CreateCommand();
            cmd.CommandType = CommandType.Text;
            // Placeholders: 0 temp table, 1 clause, 2 dest.Table, 3 selectClause1, 4 whereClause,
            // 5 whereClause1, 6 updateClause, 7 the view and 8 updateClause1.
            cmd.CommandText = string.Format(@"begin execute immediate 'insert into {0} {1} select {8} from {2} I where exists (select * from {7} P where {4})'; update {7} P set ({6}) = (select {6} from {0} I where {5}); commit; open :rs_c for select {3} from {7} P; end;",
                dest.TempTable, clause, dest.Table, selectClause1, whereClause, whereClause1, updateClause, viewDefinedByTransform, updateClause1);

            Type connType = dest.Connection.GetType();
            Type oracleDbTypeEnum = connType.Assembly.GetType(connType.Namespace + ".OracleDbType");

            cmd.CommandType = CommandType.Text;
            cmd.Parameters.GetType().GetMethod("Add", new Type[] { typeof(string), oracleDbTypeEnum, typeof(object), typeof(ParameterDirection) })
                .Invoke(cmd.Parameters, new object[] { "rs_c", Enum.Parse(oracleDbTypeEnum, "RefCursor"), DBNull.Value, ParameterDirection.Output });

            return cmd;
        }

        /// <summary>
        /// Single-row form of the update result block. UpdateMappingsExec pairs become typed
        /// parameters and "S.col = param" terms in updateClause. The clause is parsed as in
        /// SetupBulkUpdateResultCommand. GetWhereList supplies the row-match condition. Its last
        /// step opens rs_c over viewInsertedRecords.
        /// </summary>
        public static DbCommand SetupUpdateResultCommand(DatabaseDestination dest, string viewInsertedRecords, string clause)
        {
            string updateClause = string.Empty;
            string whereClause = string.Empty;
            string updateClause1 = string.Empty;
            string selectClause1 = string.Empty;
            DbConnection x = dest.Connection;
            DbCommand cmd = x.CreateCommand();
            // Only some of these command builders set CommandTimeout; this one applies
            // dest.Timeout.
            cmd.CommandTimeout = dest.Timeout;
            Type connType = x.GetType();
            Type oracleDbTypeEnum = connType.Assembly.GetType(connType.Namespace + ".OracleDbType");
            Type oracleParameterType = connType.Assembly.GetType(connType.Namespace + ".OracleParameter");
            DatabaseCommands.GetColumnTypes(dest, x);
            ConstructorInfo ctorParam = oracleParameterType.GetConstructor(new Type[] { typeof(string), oracleDbTypeEnum, typeof(int) });
            IDTSExternalMetadataColumnCollection100 extCols = dest.ComponentMetaData.InputCollection[0].ExternalMetadataColumnCollection;
            Dictionary<string, string> whereCols = dest.ExecutionMappings.UpdateMappingsExec;
            // Parameters are added in key order before GetWhereList is given the same command, so
            // those added by GetWhereList come after these.
            foreach (var pair in whereCols.Keys)
            {
                IDTSExternalMetadataColumn100 extCol = extCols[pair];
                string paramName = whereCols[pair];
                int oracleDbType = ReflectionDatabaseCommands.GetOracleDbType(DatabaseDestination.BufferTypeToDataRecordType(extCol.DataType));
                var p = ctorParam.Invoke(new object[] { paramName, oracleDbType, extCol.Length }) as DbParameter;
                cmd.Parameters.Add(p);

                string col = string.Format("S.{0} = {1}", pair, paramName);

                if (!string.IsNullOrEmpty(updateClause))
                {
                    updateClause += ", ";
                }
                updateClause += col;
            }

            string[] columns = clause.Split(new string[] { ", " }, StringSplitOptions.RemoveEmptyEntries);
            List<string> columns0 = new List<string>();
            foreach (var column in columns)
            {
                string col = column.Split(' ')[0].Trim();

                if (!string.IsNullOrEmpty(updateClause1))
                {
                    updateClause1 += ", ";
                    selectClause1 += ", ";
                }

                updateClause1 += col;
                selectClause1 += string.Format("I.{0}", col);

                columns0.Add(col.Trim('"'));
            }

            // As in the bulk form, only the first half of the parsed entries is used; here they
            // build whereClause as "table.col as U" terms.
            for (int j = 0; j < columns0.Count / 2; j++)
            {
                string s = columns0[j];

                if (!string.IsNullOrEmpty(whereClause))
                {
                    whereClause += ", ";
                }
                whereClause += string.Format("{0}.{1} as {2}", dest.Table, s, UpdatedAlias);
            }

            // GetWhereList receives the command, parameter type and constructor, and returns the
            // text used as placeholder 4.
            string whereClause1 = ReflectionDatabaseCommands.GetWhereList(dest, DatabaseType.OracleDb, cmd, oracleParameterType, ctorParam, null, string.Empty);

            cmd.CommandType = CommandType.Text;
            // Placeholders: 0 clause, 1 table, 2 whereClause, 3 updateClause, 4 whereClause1, 5
            // updateClause1, 6 the view and 7 selectClause1.
            cmd.CommandText = string.Format(@"begin insert all into {0} {1} select {3} from {6} S where {4} returning {5} into {7}; update {0} S set ({3}) = (select {3} from {6} I where {2}); commit; open :rs_c for select {5} from {6} S; end;",
                clause, dest.Table, whereClause, updateClause, whereClause1, updateClause1, viewInsertedRecords, selectClause1);

            cmd.CommandType = CommandType.Text;
            cmd.Parameters.GetType().GetMethod("Add", new Type[] { typeof(string), oracleDbTypeEnum, typeof(object), typeof(ParameterDirection) })
                .Invoke(cmd.Parameters, new object[] { "rs_c", Enum.Parse(oracleDbTypeEnum, "RefCursor"), DBNull.Value, ParameterDirection.Output });

            return cmd;
        }

        /// <summary>
        /// Like SetupBulkInsertResultCommand, but the update step joins through a match condition.
        /// In merge mode the update targets the second temp table, not dest.Table. isMergeMode also
        /// picks which side of each match mapping names the columns.
        /// </summary>
        public static DbCommand SetupInsertTempResultCommand(DatabaseDestination dest, string viewInsertedRecords, string clause, bool isMergeMode)
        {
            string valuesClause = string.Empty;
            string selectClause = string.Empty;
            string updateClause = string.Empty;
            string selectClause1 = string.Empty;
            DatabaseDestinationMappings mappings = dest.ExecutionMappings;

            foreach (var pair in mappings.InsertMappingsStaging)
            {
                string col2 = pair.Key;

                if (!string.IsNullOrEmpty(valuesClause))
                {
                    valuesClause += ", ";
                    selectClause += ", ";
                }

                valuesClause += string.Format("{0}", pair.Value);
                selectClause += string.Format("S.{0}", col2);
            }

            // Column names are pulled from the clause by the same "cast(name as " pattern as in
            // SetupBulkInsertResultCommand.
            string[] columns = clause.Split(new string[] { ", " }, StringSplitOptions.RemoveEmptyEntries);
            foreach (var column in columns)
            {
                string col = Regex.Match(column, @"cast\((\S+) as ").Groups[1].Value;

                if (!string.IsNullOrEmpty(updateClause))
                {
                    updateClause += ", ";
                    selectClause1 += ", ";
                }

                updateClause += col;
                selectClause1 += string.Format("I.{0}", col);
            }

            string sql = string.Empty;
            // A non-blank OverrideMatchClause replaces the generated key equality. It is expanded
            // by GetCustomClauseBulkStatement with the cast prefix and the merge flag.
            string matchClause = dest.OverrideMatchClause;
            if (string.IsNullOrWhiteSpace(matchClause))
            {
                foreach (var pair in mappings.WhereMappingsStaging)
                {
                    // Uses the mapping key in merge mode and the value otherwise, on both sides.
                    // Example: mapping {"CustId" -> "cust_id"} gives "S.CustId=T.CustId" when
                    // merging and "S.cust_id=T.cust_id" otherwise. Terms are joined with " and ".
                    string clause1 = string.Format("{0}.{2}={1}.{2}", SourceAlias, TargetAlias,
                        isMergeMode ? pair.Key : pair.Value);

                    if (!string.IsNullOrEmpty(sql))
                    {
                        sql += " and ";
                    }
                    sql += clause1;
                }
            }
            else
            {
                sql = mappings.GetCustomClauseBulkStatement(matchClause, dest.ExternalColumns, false, ColumnPrefix, isMergeMode);
            }

            DbCommand cmd = dest.Connection.CreateCommand();
            cmd.CommandType = CommandType.Text;
            // Placeholders: 0 temp table, 1 clause, 3 view, 5 update target, 7 match condition, 8
            // dest.Table, 9 valuesClause, 10 selectClause, 11 updateClause and 13 selectClause1.
            // The update target is the second temp table in merge mode and dest.Table otherwise.
            cmd.CommandText = string.Format(@"begin execute immediate 'insert into {0} {1} select /*+ APPEND_VALUES */ {9} from {3}'; update {5} I set ({11}) = (select {10} from {8} S where {7}); commit; open :rs_c for select {13} from {5} I; end;",
                dest.TempTable, clause, Consts.ObjectType, viewInsertedRecords, TargetAlias, isMergeMode ? dest.TempTable + DatabaseCommands.SecondTempTableSuffix : dest.Table, SourceAlias, sql, dest.Table, valuesClause, selectClause, updateClause, Consts.TableType, selectClause1);
            
            Type connType = dest.Connection.GetType();
            Type oracleDbTypeEnum = connType.Assembly.GetType(connType.Namespace + ".OracleDbType");

            cmd.CommandType = CommandType.Text;
            cmd.Parameters.GetType().GetMethod("Add", new Type[] { typeof(string), oracleDbTypeEnum, typeof(object), typeof(ParameterDirection) })
                .Invoke(cmd.Parameters, new object[] { "rs_c", Enum.Parse(oracleDbTypeEnum, "RefCursor"), DBNull.Value, ParameterDirection.Output });

            return cmd;
        }

        /// <summary>
        /// Updates temp table rows (alias P) from matching rows of dest.Table (alias I). Only rows
        /// that have a match are updated, because of the exists filter. Both the subquery and the
        /// filter use the same rewritten match condition.
        /// </summary>
        public static DbCommand SetupBulkUpdateCommand(DatabaseDestination dest)
        {
            string wc = string.Empty;

            foreach (var pair in dest.ExecutionMappings.UpdateMappingsStaging)
            {
                if (!string.IsNullOrEmpty(wc))
                {
                    wc += ", ";
                }

                // Each UpdateMappingsStaging pair contributes "value=key", and the pairs are
                // joined with commas into the parenthesized set list.
                wc += string.Format("{0}={1}", pair.Value, pair.Key);
            }

            // Same S/T-to-P rewrite as in SetupBulkUpdateResultCommand, so the condition refers to
            // bare columns and P.-qualified ones.
            string whereClause1 = SetupWhereClause(dest).Replace(string.Format("{0}.", SourceAlias), string.Empty).Replace(string.Format("{0}.", TargetAlias), "P.");

            DbCommand cmd = dest.Connection.CreateCommand();
            cmd.CommandType = CommandType.Text;
            cmd.CommandText = string.Format(@"update {0} P set ({2}) = (select {2} from {1} I where {3}) where exists (select * from {1} I where {3})",
                dest.TempTable, dest.Table, wc, whereClause1);

            return cmd;
        }
        /// <summary>
        /// Copies temp table rows (alias I) into dest.Table when no matching row exists in the
        /// compared table (alias P). In merge mode that is the second temp table, otherwise
        /// dest.Table itself. Insert columns come from the InsertMappingsStaging values and the
        /// selected columns from its I-qualified keys.
        /// </summary>
        public static DbCommand SetupBulkInsertCommand(DatabaseDestination dest, bool isMerge)
        {
            string valuesClause = string.Empty;
            string selectClause = string.Empty;
            
            DatabaseDestinationMappings mappings = dest.ExecutionMappings;
            foreach (var pair in mappings.InsertMappingsStaging)
            {
                string col2 = pair.Key;

                if (!string.IsNullOrEmpty(valuesClause))
                {
                    valuesClause += ", ";
                    selectClause += ", ";
                }

                valuesClause += string.Format("{0}", pair.Value);
                selectClause += string.Format("I.{0}", col2);
            }

            string whereClause = string.Empty;
            string matchClause = dest.OverrideMatchClause;
            if (string.IsNullOrWhiteSpace(matchClause))
            {
                foreach (var pair in mappings.WhereMappingsStaging)
                {
                    // The match condition is built as in SetupInsertTempResultCommand, with the
                    // isMerge flag choosing key or value names.
                    string clause1 = string.Format("{0}.{2}={1}.{2}", SourceAlias, TargetAlias,
                        isMerge ? pair.Key : pair.Value);

                    if (!string.IsNullOrEmpty(whereClause))
                    {
                        whereClause += " and ";
                    }
                    whereClause += clause1;
                }
            }
            else
            {
                whereClause = mappings.GetCustomClauseBulkStatement(matchClause, dest.ExternalColumns, false, ColumnPrefix, isMerge);
            }

            DbCommand cmd = dest.Connection.CreateCommand();
            cmd.CommandType = CommandType.Text;
            // Placeholders 0, 1, 2, 3, 5 and 7 are used; 4 and 6 hold aliases that the format does
            // not reference.
            cmd.CommandText = string.Format(@"insert into {0} ({1}) select /*+ APPEND_VALUES */ {2} from {3} I where not exists (select * from {5} P where {7})",
                dest.Table, valuesClause, selectClause, dest.TempTable, TargetAlias, isMerge ? dest.TempTable + DatabaseCommands.SecondTempTableSuffix : dest.Table, SourceAlias, whereClause);

            return cmd;
        }

        /// <summary>
        /// Removes rows from the temp table whose parsed columns appear among dest.Table rows
        /// matching SetupWhereClause, returning those columns. It then commits and opens rs_c over
        /// viewDefinedByTransform with the I-qualified names.
        /// </summary>
        public static DbCommand SetupBulkDeleteResultCommand(DatabaseDestination dest, string viewDefinedByTransform, string clause)
        {
            string whereClause = string.Empty;
            string whereClause1 = string.Empty;
            string[] columns = clause.Split(new string[] { ", " }, StringSplitOptions.RemoveEmptyEntries);

            foreach (var column in columns)
            {
                // Column names come from the "cast(name as " pattern, as in the other result
                // builders.
                string col = Regex.Match(column, @"cast\((\S+) as ").Groups[1].Value;

                if (!string.IsNullOrEmpty(whereClause))
                {
                    whereClause += ", ";
                    whereClause1 += ", ";
                }

                whereClause += col;
                whereClause1 += string.Format("I.{0}", col);
            }

            DbCommand cmd = dest.Connection.CreateCommand();
            cmd.CommandType = CommandType.Text;
            // Placeholders: 0 temp table, 2 dest.Table, 5 the S/T match condition, 6 the column
            // list, 7 the view and 8 the I-qualified columns.
            cmd.CommandText = string.Format(@"begin delete from {0} P where {6} in (select {7} from {2} I where {5}) returning {8} into {6}; commit; open :rs_c for select {8} from {7} I; end;",
                dest.TempTable, clause, dest.Table, SourceAlias, TargetAlias, SetupWhereClause(dest), whereClause, viewDefinedByTransform, whereClause1);
              
            Type connType = dest.Connection.GetType();
            Type oracleDbTypeEnum = connType.Assembly.GetType(connType.Namespace + ".OracleDbType");

            cmd.CommandType = CommandType.Text;
            cmd.Parameters.GetType().GetMethod("Add", new Type[] { typeof(string), oracleDbTypeEnum, typeof(object), typeof(ParameterDirection) })
                .Invoke(cmd.Parameters, new object[] { "rs_c", Enum.Parse(oracleDbTypeEnum, "RefCursor"), DBNull.Value, ParameterDirection.Output });

            return cmd;
        }

        /// <summary>
        /// Single-row delete block. The delete condition comes from GetWhereList, which also
        /// receives the command and the parameter constructor. The block runs two deletes on
        /// dest.Table with that same condition, commits, and opens rs_c over dest.Table using the
        /// I-qualified column list.
        /// </summary>
        public static DbCommand SetupDeleteResultCommand(DatabaseDestination dest, string viewInsertedRecords, string clause)
        {
            string whereClause = string.Empty;
            string whereClause1 = string.Empty;
            string[] columns = clause.Split(new string[] { ", " }, StringSplitOptions.RemoveEmptyEntries);

            foreach (var column in columns)
            {
                string col = Regex.Match(column, @"cast\((\S+) as ").Groups[1].Value;

                if (!string.IsNullOrEmpty(whereClause))
                {
                    whereClause += ", ";
                    whereClause1 += ", ";
                }

                whereClause += col;
                whereClause1 += string.Format("I.{0}", col);
            }

            Type oracleDbTypeEnum, oracleParameterType;
            ConstructorInfo ctor;
            DbConnection x = dest.Connection;
            DbCommand cmd = x.CreateCommand();
            cmd.CommandTimeout = dest.Timeout;
            Type connType = x.GetType();
            oracleDbTypeEnum = connType.Assembly.GetType(connType.Namespace + ".OracleDbType");
            oracleParameterType = connType.Assembly.GetType(connType.Namespace + ".OracleParameter");
            ctor = oracleParameterType.GetConstructor(new Type[] { typeof(string), oracleDbTypeEnum, typeof(int) });
            // The where list is requested before the command text is set, so any parameters it
            // adds are in place before rs_c is appended last.
            string whereClause2 = ReflectionDatabaseCommands.GetWhereList(dest, DatabaseType.OracleDb, cmd, oracleParameterType, ctor, null, string.Empty);

            cmd.CommandType = CommandType.Text;
            // Placeholders 1, 2, 3 and 5 are used: table, condition, parsed column list and
            // I-qualified columns.
            cmd.CommandText = string.Format(@"begin delete from {1} I where {2} returning {5} into {3}; delete from {1} S where {2}; commit; open :rs_c for select {5} from {1} I; end;",
                clause, dest.Table, whereClause2, whereClause, viewInsertedRecords, whereClause1);

            cmd.CommandType = CommandType.Text;
            cmd.Parameters.GetType().GetMethod("Add", new Type[] { typeof(string), oracleDbTypeEnum, typeof(object), typeof(ParameterDirection) })
                .Invoke(cmd.Parameters, new object[] { "rs_c", Enum.Parse(oracleDbTypeEnum, "RefCursor"), DBNull.Value, ParameterDirection.Output });

            return cmd;
        }

        /// <summary>
        /// Splits an "owner.table" name, each part optionally double-quoted, into owner and table,
        /// then reads the identity column name in lower case. If no row comes back, ExecuteScalar
        /// gives null and Convert.ToString returns an empty string. With several rows, only the
        /// first is read.
        /// </summary>
        public static string GetIdentityColumn(DbConnection connection, string tableName)
        {
            // Parts may contain letters, digits, underscore and $. A name without a dot does not
            // match, both groups become empty strings, and the query finds no row.
            Match match = Regex.Match(tableName, @"""?([\w$]+)""?\.""?([\w$]+)""?");
            using (DbCommand cmd = connection.CreateCommand())
            {
                cmd.CommandText = string.Format("select lower(column_name) from ALL_TAB_IDENTITY_COLS where owner = '{0}' and table_name = '{1}'",
                    match.Groups[1].Value, match.Groups[2].Value);

                return Convert.ToString(cmd.ExecuteScalar());
            }
        }

        /// <summary>
        /// Deletes temp table rows (alias P) whose target-key tuple is not found among rows of the
        /// second temp table (alias I) that meet the S/T match condition. The key list is each
        /// WhereMappingsStaging key prefixed with "T." and joined by commas.
        /// </summary>
        public static DbCommand SetupFillTempUpdateCommand(DatabaseDestination dest)
        {
            string whereClause = string.Empty;

            DbCommand cmd = dest.Connection.CreateCommand();
            cmd.CommandTimeout = dest.Timeout;

            foreach (var pair in dest.ExecutionMappings.WhereMappingsStaging)
            {
                string clause1 = string.Format("{0}.{1}", TargetAlias, pair.Key);

                if (!string.IsNullOrEmpty(whereClause))
                {
                    whereClause += ", ";
                }

                whereClause += clause1;
            }

            cmd.CommandType = CommandType.Text;
            // Placeholders: 0 temp table, 1 the second-table suffix appended directly to it, 2 the
            // key list and 6 the match condition.
            cmd.CommandText = string.Format(@"delete from {0} P where {2} not in (select {2} from {0}{1} I where {6})",
                dest.TempTable, DatabaseCommands.SecondTempTableSuffix, whereClause, dest.Table, SourceAlias, TargetAlias, SetupWhereClause(dest));
            
            return cmd;
        }

        /// <summary>
        /// Builds the match condition used across the delete and update builders. Without an
        /// override, each WhereMappingsStaging pair gives "S.value is not distinct from T.key",
        /// joined with " and ". Example: {"Id" -&gt; "id"} gives "S.id is not distinct from T.Id".
        /// With no mappings and no override, the result is an empty string.
        /// </summary>
        private static string SetupWhereClause(DatabaseDestination dest)
        {
            string whereClause = string.Empty;
            DatabaseDestinationMappings mappings = dest.ExecutionMappings;
            string matchClause = dest.OverrideMatchClause;

            if (string.IsNullOrWhiteSpace(matchClause))
            {
                foreach (var pair in mappings.WhereMappingsStaging)
                {
                    string clause1 = string.Format("{0}.{1} is not distinct from {2}.{3}", SourceAlias, pair.Value, TargetAlias, pair.Key);

                    if (!string.IsNullOrEmpty(whereClause))
                    {
                        whereClause += " and ";
                    }

                    whereClause += clause1;
                }
            }
            else
            {
                // The override path passes false as the merge flag, so the result does not depend
                // on merge mode.
                whereClause = mappings.GetCustomClauseBulkStatement(matchClause, dest.ExternalColumns, false, ColumnPrefix, false);
            }

            return whereClause;
        }
        /// <summary>
        /// Turns column names into a comma-separated list of cast expressions typed from
        /// all_tab_columns. The table name is split into owner and table with the same pattern as
        /// GetIdentityColumn. The cast is applied to columns2[i] when columns2 is given, otherwise
        /// to the column itself, so columns2 needs at least as many entries as columns1.
        /// </summary>
        private static string SetupColumnClause(DbConnection connection, string viewDefinedByTransform, List<string> columns1, List<string> columns2 = null)
        {
            Match match = Regex.Match(viewDefinedByTransform, @"""?([\w$]+)""?\.""?([\w$]+)""?");
            StringBuilder sb = new StringBuilder();
            Dictionary<string, DataRow> dict = new Dictionary<string, DataRow>();
            using (DbCommand cmd = connection.CreateCommand())
            {
                cmd.CommandText = string.Format("select column_name, column_id, data_type, nullable, data_length, data_precision, data_default, char_length from all_tab_columns T where owner = '{0}' and table_name = '{1}'",
                                    match.Groups[1].Value, match.Groups[2].Value);
                using (DataTable d = new DataTable())
                {
                    using (DbDataReader r = cmd.ExecuteReader())
                    {
                        // The reader is closed as soon as the DataTable is filled, freeing the
                        // command before the dictionary is built.
                        d.Load(r);
                    }
                    foreach (DataRow row in d.Rows)
                    {
                        // Keyed by the exact COLUMN_NAME text, so lookups are case-sensitive. A
                        // repeated name keeps the last row read.
                        dict[(string)row["COLUMN_NAME"]] = row;
                    }
                }
            }

            List<string> columns20 = columns2 ?? columns1;
            for (int i = 0; i < columns1.Count; i++)
            {
                string column = columns1[i];
                string column2 = columns20[i];

                if (i > 0)
                {
                    sb.Append(", ");
                }

                // Throws KeyNotFoundException when the mapped name is not a column of that owner
                // and table.
                DataRow row = dict[DatabaseDestinationMappings.GetExtColumnName(column)];
                string dataType = (string)row["DATA_TYPE"];
                object lenValue = row["DATA_LENGTH"];
                // The provider may return numeric metadata as decimal or double, and both are
                // converted. Any other boxed type, including DBNull, throws InvalidCastException.
                decimal len = lenValue is decimal ? (decimal)lenValue : (decimal)(double)lenValue;
                object precValue = row["DATA_PRECISION"];
                // A null precision counts as zero, which sends default-branch types on to the
                // later checks.
                decimal prec = precValue is decimal ? (decimal)precValue : precValue is DBNull ? decimal.Zero : (decimal)(double)precValue;
                // The variable named nullable holds the DATA_DEFAULT value, not the NULLABLE flag.
                object nullable = row["DATA_DEFAULT"];
                object charLength = row["CHAR_LENGTH"];

                // Listed types are cast by bare type name with no length. Other types take, in
                // order: the precision if above zero, the bare name for TIMESTAMP types, a decode
                // between data length and a numeric default, the char length if present, or the
                // data length. Example: FLOAT with precision 126 gives " cast(Amount as
                // FLOAT(126))".
                switch (dataType)
                {
                    case "CHAR":
                    case "CLOB":
                    case "DATE":
                    case "INTEGER":
                    case "LONG_RAW":
                    case "NCHAR":
                    case "NUMBER":
                    case "NVARCHAR2":
                    case "SECUREFILE BLOB":
                    case "SMALLINT":
                    case "VARCHAR2":
                        sb.Append(ColumnPrefix + column2 + " as " + dataType);
                        break;
                    default:
                        if (prec > decimal.Zero)
                        {
                            sb.Append(string.Format(" cast({0} as {1}({2}))", column2, dataType, prec));
                        }
                        else if (dataType.Contains("TIMESTAMP"))
                        {
                            sb.Append(ColumnPrefix + column2 + " as " + dataType);
                        }
                        else if (!(nullable is System.DBNull) && TryParseNumericDefault(nullable, out decimal defaultLength))
                        {
                            // When the default text is not null, decode picks the default as the
                            // length; otherwise it uses DATA_LENGTH.
                            sb.Append(string.Format(" decode({3}||null,null,cast({0} as {1}({2})),cast({0} as {1}({3})))", column2, dataType, len, defaultLength));
                        }
                        else if (!(charLength is System.DBNull))
                        {
                            // Any non-null CHAR_LENGTH is used here, including zero, before
                            // DATA_LENGTH is considered.
                            decimal charLen = charLength is decimal ? (decimal)charLength : (decimal)(double)charLength;
                            sb.Append(string.Format(" cast({0} as {1}({2}))", column2, dataType, charLen));
                        }
                        else
                        {
                            sb.Append(string.Format(" cast({0} as {1}({2}))", column2, dataType, len));
                        }
                        break;
                }
            }

            return sb.ToString();
        }
        /// <summary>
        /// Boxed decimal or double values are returned directly. Anything else is turned into
        /// invariant text, trimmed and parsed with NumberStyles.Number. Example: "  10 " gives 10,
        /// while "sysdate" returns false.
        /// </summary>
        private static bool TryParseNumericDefault(object value, out decimal parsed)
        {
            if (value is decimal || value is double)
            {
                parsed = value is decimal ? (decimal)value : (decimal)(double)value;
                return true;
            }
            return decimal.TryParse(Convert.ToString(value, CultureInfo.InvariantCulture).Trim(), NumberStyles.Number, CultureInfo.InvariantCulture, out parsed);
        }
        /// <summary>
        /// These literal words are spliced into the trigger, create and drop statements exactly as
        /// written, so changing them changes the generated SQL.
        /// </summary>
        internal static class Consts
        {
            public const string ObjectType = "objectType";
            public const string TableType = "tableType";
        }
    }
}
