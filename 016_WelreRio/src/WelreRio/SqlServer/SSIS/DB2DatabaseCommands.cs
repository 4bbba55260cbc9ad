/*
 * Builds DB2 SQL commands for a database destination component. The plain insert, update, delete
 * and select commands are handed to ReflectionDatabaseCommands. The bulk path first creates an
 * empty staging table shaped like the destination columns, then moves rows between it and
 * destination.Table with set-based statements. The result commands wrap each change in SELECT ...
 * FROM FINAL TABLE(...) so the changed rows come back as a result set, and they bind parameters
 * according to the connection's provider family (ADO.NET, OleDb or Odbc). The bulk commands read
 * the staging table name from destination.TempTable, so the table named there must exist before
 * they run. Every method only builds and returns a command, except the probe, identity and
 * column-definition helpers, which run queries on the connection they are given.
 */
#region using

using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.Odbc;
using System.Data.OleDb;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;

#endregion using


namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Holds no state. Each method reads everything it needs from the DatabaseDestination passed in
    /// and returns a new, unexecuted command bound to destination.Connection.
    /// </summary>
    public static class DB2DatabaseCommands
    {
        /// <summary>
        /// Provider family of the open connection, found by GetDatabaseDriver. It decides the
        /// parameter marker (named "@" or positional "?") and which parameter class is built for
        /// each mapped column.
        /// </summary>
        enum DatabaseDrvType
        { 
            ADO_NET = 0,
            OleDb = 1,
            Odbc = 2
        }

        /// <summary>
        /// The four single-row builders differ only in the operation. Each passes DatabaseType.DB2
        /// together with the "[" and "]" quote pair to the shared reflection-based builder.
        /// </summary>
        public static DbCommand SetupInsertCommand(DatabaseDestination destination)
        {
            return ReflectionDatabaseCommands.SetupInsertCommand(destination, DatabaseType.DB2, "[", "]");
        }

        public static DbCommand SetupUpdateCommand(DatabaseDestination destination)
        {
            return ReflectionDatabaseCommands.SetupUpdateCommand(destination, DatabaseType.DB2, "[", "]");
        }

        public static DbCommand SetupDeleteCommand(DatabaseDestination destination)
        {
            return ReflectionDatabaseCommands.SetupDeleteCommand(destination, DatabaseType.DB2, "[", "]");
        }

        public static DbCommand SetupSelectCommand(DatabaseDestination destination)
        {
            return ReflectionDatabaseCommands.SetupSelectCommand(destination, DatabaseType.DB2, "[", "]");
        }

        public static DbCommand SetupCreateTempTableCommand(DatabaseDestination destination,
                                                            List<string> columns,
                                                            bool isIBMi,
                                                            out string tempTableName)
        {
            // The staging name is formed from TempSchema and the first dot-separated part of
            // destination.Table, quotes included, followed by "Temp_1_". For a table written as
            // "\"SALES\".\"ORDERS\"", that base is "\"SALES\"Temp_1_". FormatTempTableName turns
            // it into the final name, which is handed back through tempTableName for the later
            // bulk commands.
            tempTableName = DatabaseCommands.FormatTempTableName(
                destination.TempSchema,
                destination.Table.Split('.')[0] + "Temp_1_",
                string.Empty,
                "\"");

            StringBuilder sb = new StringBuilder();

            // WITH NO DATA makes DB2 create the table with the structure of the SELECT and no
            // rows, so each bulk batch starts from an empty staging table.
            sb.AppendFormat("CREATE TABLE {0} AS (SELECT ", tempTableName);

            // isIBMi selects where the column types come from: the IBM i describe-table output, or
            // the result schema of a plain query. Passing null as the output list keeps each
            // column under its own name.
            var colsdef = isIBMi ? GetIBMiColumnDefs(destination.Connection, destination.Table, columns)
                : GetColumnDefs(destination.Connection, destination.Table, columns, null);

            sb.Append(colsdef);

            sb.Append(") WITH NO DATA");


            // The command is returned without being executed. The caller runs it, and must do so
            // before any command that reads destination.TempTable.
            var command = destination.Connection.CreateCommand();
            command.CommandTimeout = destination.Timeout;
            command.CommandType = CommandType.Text;
            command.CommandText = sb.ToString();
            
            return command;
        }

        public static DbCommand SetupBulkInsertResultCommand(DatabaseDestination destination)
        {
            string colsList = string.Empty;
            string extColsList = string.Empty;

            DbCommand command = destination.Connection.CreateCommand();
            command.CommandTimeout = destination.Timeout;

            // InsertMappingsStaging pairs each destination column (key) with its staging column
            // (value). For {"ID":"c1","NAME":"c2"} the lists become "\"c1\",\"c2\"" and
            // "\"ID\",\"NAME\"". The comma test keeps the two lists the same length and in the
            // same order.
            foreach (var item in destination.ExecutionMappings.InsertMappingsStaging)
            {
                string extName = item.Key;
                if (!string.IsNullOrEmpty(colsList))
                {
                    colsList += ",";
                    extColsList += ",";
                }
                colsList += string.Format("\"{0}\"", item.Value);
                extColsList += string.Format("\"{0}\"", extName);
            }

            command.CommandType = CommandType.Text;
            // The inner SELECT returns the inserted columns from FINAL TABLE, meaning the rows as
            // stored after the insert. The outer SELECT narrows them to the inserted-records
            // output columns, so it can only name columns that the inner list contains. If no
            // mappings exist, both lists are empty.
            command.CommandText = string.Format("SELECT {0} FROM (SELECT {2} FROM FINAL TABLE(INSERT INTO {1}({2}) SELECT {3} FROM {4})) AS A",
                GetOutColsForInsert(destination), destination.Table, extColsList, colsList, destination.TempTable);

            return command;
        }

        public static DbCommand SetupBulkUpdateResultCommand(DatabaseDestination destination)
        {
            string outColsAsList = string.Empty;
            string tempColsList = string.Empty;
            string colsList = string.Empty;

            DbCommand command = destination.Connection.CreateCommand();
            command.CommandTimeout = destination.Timeout;

            List<string> outputCols = new List<string>();
            List<string> outputColsAs = new List<string>();
            var outColl = destination.ComponentMetaData.OutputCollection[Res.DatabaseDestination.UpdatedRecordsOutput];
            // Only the first half of the updated-records output columns is used. The second half
            // holds the same names under the TempOutCols prefix, added by GetOutColsForUpdate.
            // With 6 output columns, indexes 0 to 2 are read; with an odd count such as 5, integer
            // division gives 2.
            int outColsCount = outColl.OutputColumnCollection.Count / 2;

            for (int i = 0; i < outColsCount; i++)
            {
                var outColumn = outColl.OutputColumnCollection[i];
                outputCols.Add(outColumn.Name);

                // The name is built as "<TempOutCols>[<column>]". GetColumnDefs gives it the type
                // of the original column in the INCLUDE list.
                string tempOutCol = string.Format("{0}[{1}]", DatabaseCommands.TempOutCols, outColumn.Name);
                outputColsAs.Add(tempOutCol);
                outColsAsList += string.Format("{0} AS \"{1}\",", tempOutCol, outColumn.Name);
            }

            // UpdateMappingsStaging keys are staging columns, prefixed with TempAlias so they
            // resolve against the aliased staging table. Values are destination columns. Both
            // lists are extended in the same iteration, so position n in the SET list matches
            // position n in the sub-select.
            foreach (var item in destination.ExecutionMappings.UpdateMappingsStaging)
            {
                if (!string.IsNullOrEmpty(tempColsList))
                {
                    tempColsList += ",";
                    colsList += ",";
                }
                tempColsList += string.Format("{0}\"{1}\"", DatabaseCommands.TempAlias, item.Key);
                colsList += string.Format("\"{0}\"", item.Value);
            }

            command.CommandType = CommandType.Text;
            // INCLUDE adds extra columns to the FINAL TABLE result of the UPDATE, typed from the
            // destination table and named with the TempOutCols prefix. The SET row assignment
            // takes its values from the staging row that the match condition from
            // DatabaseCommands.GetWhereList selects.
            command.CommandText = string.Format("SELECT {0} FROM FINAL TABLE(UPDATE {1} {2} INCLUDE ({3}) SET ({4}) = (SELECT {5} FROM {6} {7} {8})) AS U",
                GetOutColsForUpdate(destination), destination.Table, DatabaseCommands.TempAlias,
                GetColumnDefs(destination.Connection, destination.Table, outputCols, outputColsAs), colsList, tempColsList,
                destination.TempTable, DatabaseCommands.TempAlias, DatabaseCommands.GetWhereList(destination, false, false), outColsAsList);

            return command;
        }
        
        public static DbCommand SetupBulkDeleteResultCommand(DatabaseDestination destination)
        {
            DbCommand command = destination.Connection.CreateCommand();
            command.CommandTimeout = destination.Timeout;

            command.CommandType = CommandType.Text;
            // {0} is used twice, so the inner and outer SELECT list the same deleted-records
            // output columns. Destination and staging table both get DatabaseCommands.TempAlias,
            // and the EXISTS sub-select with the GetWhereList condition picks which destination
            // rows are deleted.
            command.CommandText = string.Format("SELECT {0} FROM (SELECT {0} FROM FINAL TABLE(DELETE FROM {1} {2} WHERE EXISTS " +
                "(SELECT * FROM {3} {4} {5}))) AS D",
                GetOutColsForDelete(destination), destination.Table, DatabaseCommands.TempAlias,
                destination.TempTable, DatabaseCommands.TempAlias, DatabaseCommands.GetWhereList(destination, false, false));

            return command;
        }

        public static DbCommand SetupFillTempUpdateCommand(DatabaseDestination destination)
        {
            string colsList = string.Empty;

            DbCommand command = destination.Connection.CreateCommand();
            command.CommandTimeout = destination.Timeout;

            // Each WhereMappingsStaging key becomes an alias-prefixed column. For keys K1 and K2
            // the list is "<alias>\"K1\",<alias>\"K2\"".
            foreach (var item in destination.ExecutionMappings.WhereMappingsStaging)
            {
                string colCmd = string.Format("{0}\"{1}\"", DatabaseCommands.TempAlias, item.Key);
                if (!string.IsNullOrEmpty(colsList))
                {
                    colsList += ",";
                }
                colsList += colCmd;
            }

            command.CommandType = CommandType.Text;
            // The target is TempTable with its final character dropped. Only placeholders {0},
            // {1}, {2}, {3} and {6} appear in the format string, so the text is "UPDATE <staging>
            // SET (<key columns>) = (<Table>.<alias>) <where list>".
            command.CommandText = string.Format("UPDATE {0} SET ({1}) = ({2}.{3}) {6}",
                destination.TempTable.Substring(0, destination.TempTable.Length - 1), colsList, destination.Table, DatabaseCommands.TempAlias, 
                destination.TempTable, DatabaseCommands.TempAlias, DatabaseCommands.GetWhereList(destination, false, false));

            return command;
        }

        /// <summary>
        /// Copies staging rows that have no matching row yet, using WHERE NOT EXISTS. When
        /// updatingPK is true, the match is tested against a second staging table instead of
        /// destination.Table. When results is true, the inserted rows are also returned.
        /// </summary>
        public static DbCommand SetupTempInsertCommand(DatabaseDestination destination,
                                                       bool updatingPK,
                                                       bool results)
        {
            string colsList = string.Empty;
            string extColsList = string.Empty;
            string matchClause = string.Empty;

            DbCommand command = destination.Connection.CreateCommand();
            command.CommandTimeout = destination.Timeout;

            var mappings = destination.ExecutionMappings;

            foreach (var item in mappings.InsertMappingsStaging)
            {
                string extName = item.Key;
                if (!string.IsNullOrEmpty(colsList))
                {
                    colsList += ",";
                    extColsList += ",";
                }
                // Staging columns are read under TempAlias and inserted under the same name in the
                // destination. This assumes the staging table uses the destination column names
                // for insert mappings.
                colsList += string.Format("{0}\"{1}\"", DatabaseCommands.TempAlias, extName);
                extColsList += string.Format("\"{0}\"", extName);
            }

            string overrideMatchClause = destination.OverrideMatchClause;

            // A null, empty or whitespace-only override counts as absent, and the clause is built
            // from the where mappings.
            if (string.IsNullOrWhiteSpace(overrideMatchClause))
            {
                foreach (var item in mappings.WhereMappingsStaging)
                {
                    // Each condition is written as TempAlias twice, followed by the quoted key
                    // name when updatingPK is true or the mapped value name otherwise. Conditions
                    // are joined with AND, so every mapped key must match. With no where mappings
                    // the clause stays empty.
                    string cond = string.Format("{0}{1}\"{2}\"", DatabaseCommands.TempAlias, DatabaseCommands.TempAlias, updatingPK ? item.Key : item.Value);
                    if (!string.IsNullOrEmpty(matchClause))
                    {
                        matchClause += " AND ";
                    }
                    matchClause += cond;
                }
            }
            else
            {
                // A user-supplied match clause is rewritten for the bulk statement by the mappings
                // object. The quote character and updatingPK are passed so the rewrite can follow
                // the same naming choice as the default clause.
                matchClause = mappings.GetCustomClauseBulkStatement(overrideMatchClause, destination.ExternalColumns, false, "\"", updatingPK);
            }

            command.CommandType = CommandType.Text;

            if (results)
            {
                // FINAL TABLE returns the rows as inserted. The outer SELECT then keeps only the
                // inserted-records output columns, exactly as in SetupBulkInsertResultCommand.
                command.CommandText = string.Format("SELECT {0} FROM (SELECT {2} FROM FINAL TABLE(INSERT INTO {1}({2}) SELECT {3} FROM {4} {5} WHERE NOT EXISTS " +
                    "(SELECT * FROM {6} {7} WHERE {8}))) AS I",
                    GetOutColsForInsert(destination), destination.Table, extColsList, colsList, destination.TempTable, DatabaseCommands.TempAlias,
                    updatingPK ? (destination.TempTable.Substring(0, destination.TempTable.Length - 1) + DatabaseCommands.SecondTempTableSuffix + "\"") : destination.Table,
                    DatabaseCommands.TempAlias, matchClause);
            }
            else
            {
                command.CommandText = string.Format("INSERT INTO {0}({1}) SELECT {2} FROM {3} {4} WHERE NOT EXISTS " +
                    "(SELECT * FROM {5} {6} WHERE {7})",
                    destination.Table, extColsList, colsList, destination.TempTable, DatabaseCommands.TempAlias,
                    updatingPK ? (destination.TempTable.Substring(0, destination.TempTable.Length - 1) + DatabaseCommands.SecondTempTableSuffix + "\"") : destination.Table,
                    DatabaseCommands.TempAlias, matchClause);
            }

            return command;
        }
        
        /// <summary>
        /// Builds a parameterized single-row INSERT that returns the inserted row. It binds one
        /// parameter per insert mapping, and each parameter's class depends on the connection's
        /// provider family.
        /// </summary>
        public static DbCommand SetupInsertResultCommand(DatabaseDestination destination)
        {
            string resultColList = string.Empty;
            string colList = string.Empty;

            DbConnection conn = destination.Connection;
            // The driver must be known before any text is produced, because it fixes both the
            // marker style and the parameter class.
            DatabaseDrvType driver = GetDatabaseDriver(conn);

            Type dbRecordType = null;
            ConstructorInfo dbRecordConstructor = null;

            string partExpr = null;
            string partExprEnd = null;

            // Only fills the type and constructor for ADO.NET. For OleDb and Odbc both stay null
            // and are never used.
            SetupDbRecordParameter(conn, driver, ref dbRecordType, ref dbRecordConstructor);
            if (driver == DatabaseDrvType.ADO_NET)
            {
                // ADO.NET uses named markers ("@InId"). OleDb and Odbc use "?", which binds by
                // position. Because a parameter and its marker are appended in the same loop pass,
                // their order always agrees.
                partExpr = "\"{0}\"";
                partExprEnd = "@{0}";
            }
            else if (driver == DatabaseDrvType.OleDb)
            {
                partExpr = "\"{0}\"";
                partExprEnd = "?";
            }
            else if (driver == DatabaseDrvType.Odbc)
            {
                partExpr = "\"{0}\"";
                partExprEnd = "?";
            }

            DbCommand ownedCommand = conn.CreateCommand();
            ownedCommand.Connection = conn;
            ownedCommand.CommandTimeout = destination.Timeout;

            // Only the first input is read. Its external metadata columns supply type, length,
            // precision and scale for each parameter.
            IDTSInput100 input = destination.ComponentMetaData.InputCollection[0];
            IDTSExternalMetadataColumnCollection100 externalColumns = destination.ComponentMetaData.InputCollection[0].ExternalMetadataColumnCollection;
            Dictionary<string, string> mappings = destination.ExecutionMappings.InsertMappingsExec;
            // Parameters and both column lists follow the dictionary's enumeration order, so the
            // VALUES markers line up with the parameters for the positional providers.
            foreach (string extName in mappings.Keys)
            {
                IDTSExternalMetadataColumn100 extColumn = externalColumns[extName];
                string colName = mappings[extName];

                // Parameter => Input Col Name
                DbParameter parameter = null;
                if (driver == DatabaseDrvType.ADO_NET)
                {
                    // The mapped buffer type is converted to a DB2 type number and passed, with
                    // the input column name and external length, to the provider constructor found
                    // by reflection.
                    int paramType = ReflectionDatabaseCommands.GetDB2Type(DatabaseDestination.BufferTypeToDataRecordType(extColumn.DataType));
                    parameter = dbRecordConstructor.Invoke(new object[] { colName, paramType, extColumn.Length }) as DbParameter;
                }
                else if (driver == DatabaseDrvType.OleDb)
                {
                    int length = extColumn.Length;
                    byte scale = (byte)extColumn.Scale;
                    // GetOleDbType may change length and scale through its ref arguments. The
                    // adjusted values, not the raw metadata, go into the parameter.
                    OleDbType dataType = OleDbCommands.GetOleDbType(destination, extColumn.DataType, ref length, ref scale);

                    parameter = new OleDbParameter(mappings[extName], dataType, length);
                    parameter.Precision = (byte)extColumn.Precision;
                    parameter.Scale = scale;
                }
                else if (driver == DatabaseDrvType.Odbc)
                {
                    var inputCol = input.InputColumnCollection[colName];

                    // ODBC parameter creation is left to OdbcCommands, which needs the matching
                    // input column as well as the external column.
                    parameter = OdbcCommands.CreateOdbcParameter(destination.DatabaseRecognize, extColumn, inputCol);
                }
                ownedCommand.Parameters.Add(parameter);

                if (!string.IsNullOrEmpty(resultColList))
                {
                    resultColList += ",";
                    colList += ",";
                }

                // For the mapping {"ID":"InId"}, ADO.NET adds "\"ID\"" and "@InId", while OleDb
                // and Odbc add "\"ID\"" and "?".
                resultColList += String.Format(partExpr, extName);
                colList += String.Format(partExprEnd, colName);
            }

            ownedCommand.CommandType = CommandType.Text;
            // The inner SELECT returns the inserted columns from FINAL TABLE. The outer SELECT
            // keeps the inserted-records output columns.
            ownedCommand.CommandText = String.Format("SELECT {0} FROM (SELECT {2} FROM FINAL TABLE(INSERT INTO {1} ({2}) VALUES ({3}))) AS I", 
                GetOutColsForInsert(destination), destination.Table, resultColList, colList);

            return ownedCommand;
        }

        /// <summary>
        /// Builds a parameterized single-row UPDATE that returns the updated row. SET parameters
        /// are added first, then the WHERE parameters.
        /// </summary>
        internal static DbCommand SetupUpdateResultCommand(DatabaseDestination destination)
        {
            string colList = string.Empty;
            string outColList = string.Empty;

            DbConnection conn = destination.Connection;

            DbCommand ownedCommand = conn.CreateCommand();
            ownedCommand.Connection = conn;
            ownedCommand.CommandTimeout = destination.Timeout;

            Type dbRecordType = null;
            ConstructorInfo dbRecordConstructor = null;

            string partExpr = null;

            DatabaseDrvType driver = GetDatabaseDriver(conn);
            SetupDbRecordParameter(conn, driver, ref dbRecordType, ref dbRecordConstructor);
            if (driver == DatabaseDrvType.ADO_NET)
            {
                // For ADO.NET the SET value is a named "@" parameter. For the other drivers it
                // is a positional "?".
                partExpr = "\"{0}\" = @{1}";
            }
            else if (driver == DatabaseDrvType.OleDb)
            {
                partExpr = "\"{0}\" = ?";
            }
            else if (driver == DatabaseDrvType.Odbc)
            {
                partExpr = "\"{0}\" = ?";
            }

            IDTSInput100 input = destination.ComponentMetaData.InputCollection[0];
            IDTSExternalMetadataColumnCollection100 externalColumns = input.ExternalMetadataColumnCollection;
            Dictionary<string, string> mappings = destination.ExecutionMappings.UpdateMappingsExec;
            // One "\"column\" = marker" entry and one parameter are added per update mapping, in
            // the same pass, so positional markers and parameters stay aligned.
            foreach (string extName in mappings.Keys)
            {
                IDTSExternalMetadataColumn100 extColumn = externalColumns[extName];
                string colName = mappings[extName];

                // Parameter => Input Col Name
                DbParameter parameter = null;
                if (driver == DatabaseDrvType.ADO_NET)
                {
                    int paramType = ReflectionDatabaseCommands.GetDB2Type(DatabaseDestination.BufferTypeToDataRecordType(extColumn.DataType));
                    parameter = dbRecordConstructor.Invoke(new object[] { colName, paramType, extColumn.Length }) as DbParameter;
                }
                else if (driver == DatabaseDrvType.OleDb)
                {
                    int length = extColumn.Length;
                    byte scale = (byte)extColumn.Scale;
                    OleDbType dataType = OleDbCommands.GetOleDbType(destination, extColumn.DataType, ref length, ref scale);

                    parameter = new OleDbParameter(mappings[extName], dataType, length);
                    parameter.Precision = (byte)extColumn.Precision;
                    parameter.Scale = scale;
                }
                else if (driver == DatabaseDrvType.Odbc)
                {
                    var inputCol = input.InputColumnCollection[colName];

                    parameter = OdbcCommands.CreateOdbcParameter(destination.DatabaseRecognize, extColumn, inputCol);
                }
                ownedCommand.Parameters.Add(parameter);

                // For ADO.NET the pair (extName "NAME", colName "InName") gives "\"NAME\" =
                // @InName". For the other providers it gives "\"NAME\" = ?".
                string partCol = string.Format(partExpr, extName, colName);
                if (!string.IsNullOrEmpty(colList))
                {
                    colList += ",";
                }
                colList += partCol;
            }

            // Each provider-specific helper receives ownedCommand, which already holds the SET
            // parameters. Its WHERE clause therefore follows the SET list both in the text and in
            // the parameter collection.
            string whereClause = null;
            if (driver == DatabaseDrvType.ADO_NET)
            {
                whereClause = ReflectionDatabaseCommands.GetWhereList(destination, DatabaseType.DB2, ownedCommand, dbRecordType, dbRecordConstructor, null, string.Empty);
            }
            else if (driver == DatabaseDrvType.OleDb)
            {
                whereClause = OleDbCommands.GetWhereList(destination, ownedCommand as OleDbCommand, false);
            }
            else if (driver == DatabaseDrvType.Odbc)
            {
                whereClause = OdbcCommands.GetWhereList(destination, (OdbcCommand)ownedCommand, "\"", false, string.Empty);
            }

            List<string> outputCols = new List<string>();
            List<string> outputColsAs = new List<string>();
            var outColl = destination.ComponentMetaData.OutputCollection[Res.DatabaseDestination.UpdatedRecordsOutput];
            // Uses the same first-half rule as SetupBulkUpdateResultCommand. The names and their
            // TempOutCols-prefixed aliases feed GetColumnDefs, which supplies the inner select
            // list.
            int outColsCount = outColl.OutputColumnCollection.Count / 2;
            for (int i = 0; i < outColsCount; i++)
            {
                var outColumn = outColl.OutputColumnCollection[i];
                outputCols.Add(outColumn.Name);

                string tempOutCol = string.Format("{0}[{1}]", DatabaseCommands.TempOutCols, outColumn.Name);
                outputColsAs.Add(tempOutCol);
                outColList += string.Format("{0} AS \"{1}\",", tempOutCol, outColumn.Name);
            }

            ownedCommand.CommandType = CommandType.Text;
            // Only placeholders {0}, {1}, {2}, {3} and {5} appear in the format string. The inner
            // SELECT lists the typed column definitions over the FINAL TABLE of the UPDATE, and
            // the outer SELECT picks the updated-records output columns.
            ownedCommand.CommandText = string.Format("SELECT {0} FROM (SELECT {2} FROM FINAL TABLE(UPDATE {1} SET {3} {5})) AS U", 
                GetOutColsForUpdate(destination), destination.Table, GetColumnDefs(destination.Connection, destination.Table, outputCols, outputColsAs), colList, outColList, whereClause);

            return ownedCommand;
        }

        /// <summary>
        /// Builds a single-row DELETE that returns the deleted row. Its only parameters are those
        /// the WHERE helper adds for the key columns.
        /// </summary>
        internal static DbCommand SetupDeleteResultCommand(DatabaseDestination destination)
        {
            DbConnection conn = destination.Connection;

            DbCommand ownedCommand = conn.CreateCommand();
            ownedCommand.Connection = conn;
            ownedCommand.CommandTimeout = destination.Timeout;

            Type dbRecordType = null;
            ConstructorInfo dbRecordConstructor = null;

            DatabaseDrvType driver = GetDatabaseDriver(conn);
            SetupDbRecordParameter(conn, driver, ref dbRecordType, ref dbRecordConstructor);

            string whereClause = null;
            if (driver == DatabaseDrvType.ADO_NET)
            {
                whereClause = ReflectionDatabaseCommands.GetWhereList(destination, DatabaseType.DB2, ownedCommand, dbRecordType, dbRecordConstructor, null, string.Empty);
            }
            else if (driver == DatabaseDrvType.OleDb)
            {
                whereClause = OleDbCommands.GetWhereList(destination, ownedCommand as OleDbCommand, false);
            }
            else if (driver == DatabaseDrvType.Odbc)
            {
                whereClause = OdbcCommands.GetWhereList(destination, (OdbcCommand)ownedCommand, "\"", false, string.Empty);
            }

            ownedCommand.CommandType = CommandType.Text;
            // {0} appears in both SELECTs, so the deleted-records output columns are read from
            // FINAL TABLE and then passed through unchanged.
            ownedCommand.CommandText = string.Format("SELECT {0} FROM (SELECT {0} FROM FINAL TABLE(DELETE FROM {1} {2})) AS I", 
                GetOutColsForDelete(destination), destination.Table, whereClause);

            return ownedCommand;
        }

        /// <summary>
        /// Helper to identify if DB is a Windows database
        /// </summary>
        public static bool IsWinDatabase(OleDbConnection connection)
        {
            // The scalar value is discarded; only whether the query throws matters. Only
            // OleDbException is turned into false, so any other exception reaches the caller.
            try
            {
                // If next "select" fails, then database in not a Windows DB
                using (var command = connection.CreateCommand())
                {   //Windows supports this IBM query 
                    command.CommandText = "SELECT 1 FROM SYSIBM.SYSDUMMY1";
                    command.ExecuteScalar();
                }
            }
            catch (OleDbException)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Helper to identify if DB is IBMi
        /// </summary>
        public static bool IsIBMiDatabase(OleDbConnection connection)
        {
            // Success means the QCMDEXC call ran. On success that CL command also takes effect on
            // this connection, so the probe has side effects. Only OleDbException maps to false.
            try
            {
                // If next command succeeds, then database is an IBMi DB
                using (var command = connection.CreateCommand())
                {
                    command.CommandText = "CALL QSYS.QCMDEXC('ADDLIBLE QTEMP')";
                    command.ExecuteScalar();
                }
            }
            catch (OleDbException)
            {
                return false;
            }

            return true;
        }

        public static string GetIdentityColumn(DbConnection connection, string tableName)
        {
            // The pattern expects the "\"schema\".\"table\"" form. Group 1 is the schema and group
            // 2 the table; the unescaped "." matches any single character between them. If there
            // is no match, both groups are empty strings.
            var match = Regex.Match(tableName, "\"([^\"]+)\".\"([^\"]+)\"");

            using (DbCommand command = connection.CreateCommand())
            {
                // Single quotes in the names are doubled before they go into the literals. For
                // "\"SALES\".\"ORDERS\"", the filter is TBCREATOR='SALES' and TBNAME='ORDERS'.
                command.CommandText = string.Format("SELECT NAME FROM SYSIBM.SYSCOLUMNS WHERE TBNAME='{1}' AND TBCREATOR='{0}' AND IDENTITY='Y'",
                    match.Groups[1].Value.Replace("'", "''"), match.Groups[2].Value.Replace("'", "''"));
                // Convert.ToString turns a missing row (null) into an empty string, so callers get
                // "" rather than null when there is no identity column.
                return Convert.ToString(command.ExecuteScalar());
            }
        }

        public static string GetIBMiIdentityColumn(DbConnection connection, string tableName)
        {
            var match = Regex.Match(tableName, "\"([^\"]+)\".\"([^\"]+)\"");

            using (DbCommand command = connection.CreateCommand())
            {
                // On IBM i the identity column is found through QSYS2.SYSCOLUMNS2 as a column with
                // a default whose definition starts with "GEN". FETCH FIRST 1 ROWS ONLY limits the
                // answer to a single name.
                command.CommandText = string.Format("SELECT COLUMN_NAME FROM QSYS2.SYSCOLUMNS2 WHERE TABLE_NAME='{1}' AND TABLE_SCHEMA='{0}' AND HAS_DEFAULT='Y' AND COLUMN_DEF LIKE 'GEN%' FETCH FIRST 1 ROWS ONLY",
                    match.Groups[1].Value.Replace("'", "''"), match.Groups[2].Value.Replace("'", "''"));
                return Convert.ToString(command.ExecuteScalar());
            }
        }

        #region Get Columns helper methods
        /// <summary>
        /// Produces a comma-separated list of "\"name\" TYPE(size)" entries for the requested
        /// columns. Types come from the destination table's result schema. When outputColumns is
        /// given, it supplies the names at the same positions instead.
        /// </summary>
        private static string GetColumnDefs(DbConnection conn, string tableName, List<string> columns, List<string> outputColumns)
        {
            var match = Regex.Match(tableName, "\"([^\"]+)\".\"([^\"]+)\"");

            var colsdiv = new StringBuilder();

            Dictionary<string, DataRow> dict = new Dictionary<string, DataRow>();

            using (DbCommand command = conn.CreateCommand())
            {
                // Only the result schema of this query is read, one row per column. Each row is
                // keyed by its "ColumnName" value, and a later row with the same key replaces an
                // earlier one.
                command.CommandText = string.Format("select * from \"{0}\".\"{1}\"", match.Groups[1].Value, match.Groups[2].Value);

                using (DataTable schemaDt = new DataTable())
                {
                    // SchemaOnly makes the reader return column metadata without fetching table
                    // rows. Merge copies that schema into schemaDt, which is then read row by row.
                    using (DbDataReader reader = command.ExecuteReader(CommandBehavior.SchemaOnly))
                        schemaDt.Merge(reader.GetSchemaTable());

                    foreach (DataRow dr in schemaDt.Rows)
                        dict[(string)dr["ColumnName"]] = dr;
                }
            }

            // With a null outputColumns, each column keeps its own name. Otherwise
            // outputColumns[i] names the entry while columns[i] supplies its type, so
            // outputColumns must have at least as many items as columns.
            bool sameNameCols = outputColumns == null;
            var outCols = sameNameCols ? columns : outputColumns;

            for (int i = 0; i < columns.Count; i++)
            {
                string column = columns[i];
                string outCol = outCols[i];
                if (i > 0)
                {
                    colsdiv.Append(",");
                }

                // The lookup key is the external column name derived from the requested name. A
                // column not present in the table schema throws KeyNotFoundException.
                var row = dict[DatabaseDestinationMappings.GetExtColumnName(column)];

                var typeName = (string)row["DataTypeName"];
                // These casts require the schema values to be Int16. Any other boxed type or
                // DBNull throws InvalidCastException.
                var datalen = (short)row["Datalen"];
                var scale = (short)row["SCALE"];
                var subType = (short)row["Subtype"];

                // The match is case-sensitive and exact, so only the listed spellings take these
                // branches; any other name falls through to default.
                switch (typeName)
                {
                    case "REAL":
                    case "BINARY":
                    case "CHAR":
                    case "datetime":
                    case "TIMESTAMP":
                    case "Money":
                    case "DOUBLE":
                    case "FLOAT":
                    case "SMALLINT":
                    case "int":
                        // These types are written bare, with no size.
                        colsdiv.Append("\"" + outCol + "\" " + typeName);
                        break;
                    // For NCHAR and nText the SCALE value is written as the size.
                    case "NCHAR":
                        if (sameNameCols)
                        {
                            colsdiv.Append(string.Format("\"{0}\" {1}({2})", outCol, typeName, scale));
                            break;
                        }
                        colsdiv.Append(string.Format("\"{0}\" {1}({2})", outCol, typeName, scale));
                        break;
                    case "nText":
                        if (sameNameCols)
                        {
                            colsdiv.Append(string.Format("\"{0}\" {1}({2})", outCol, typeName, scale));
                            break;
                        }
                        colsdiv.Append(string.Format("\"{0}\" {1}({2})", outCol, typeName, scale));
                        break;
                    case "TIME":
                    case "textimage":
                    case "CHARACTER":
                    case "VARGRAPHIC":
                        colsdiv.Append(string.Format("\"{0}\" {1}({2})", outCol, typeName, scale));
                        break;
                    // BigInt gets both SCALE and Subtype as "(scale,subtype)".
                    case "BigInt":
                        colsdiv.Append(string.Format("\"{0}\" {1}({2},{3})", outCol, typeName, scale, subType));
                        break;
                    case "GRAPHIC":
                        colsdiv.Append(string.Format("\"{0}\" {1}({2})", outCol, typeName, subType));
                        break;
                    // A zero Datalen changes the form. With same-name columns the type is written
                    // bare, since the format string has no {2}. With renamed columns it is forced
                    // to VARCHAR(scale). A non-zero Datalen gives TYPE(scale).
                    case "VARCHAR":
                    case "image":
                        if (datalen == 0)
                        {
                            if (sameNameCols)
                            {
                                colsdiv.Append(string.Format("\"{0}\" {1}", outCol, typeName, scale));
                                break;
                            }
                            colsdiv.Append(string.Format("\"{0}\" VARCHAR({1})", outCol, scale));
                            break;
                        }
                        colsdiv.Append(string.Format("\"{0}\" {1}({2})", outCol, typeName, scale));
                        break;
                    // A zero Datalen gives a VARBINARY length of 32672. Otherwise the type is
                    // written bare.
                    case "VARBINARY":
                        if (datalen == 0)
                        {
                            if (sameNameCols)
                            {
                                colsdiv.Append("\"" + outCol + "\" " + typeName + "(32672)");
                                break;
                            }
                            colsdiv.Append("\"" + outCol + "\" VARBINARY(32672)");
                            break;
                        }
                        colsdiv.Append("\"" + outCol + "\" " + typeName);
                        break;
                    default:
                        // For example, scale 0 and subtype 0 gives "\"C\" INTEGER". Scale 10 and
                        // subtype 0 gives "\"C\" DECIMAL(10)". Scale 10 and subtype 2 gives "\"C\"
                        // DECIMAL(10,2)".
                        if (scale == 0 && subType == 0)
                        {
                            colsdiv.Append("\"" + outCol + "\" " + typeName);
                        }
                        else if (subType == 0)
                        {
                            colsdiv.Append(string.Format("\"{0}\" {1}({2})", outCol, typeName, scale));
                        }
                        else
                        {
                            colsdiv.Append(string.Format("\"{0}\" {1}({2},{3})", outCol, typeName, scale, subType));
                        }
                        break;
                }
            }

            return colsdiv.ToString();
        }

        /// <summary>
        /// The IBM i version of GetColumnDefs. Types come from the rows returned by ADMIN_CMD
        /// describe table, keyed by their NAME value, and each column is always written under its
        /// own name.
        /// </summary>
        private static string GetIBMiColumnDefs(DbConnection conn, string tableName, List<string> columns)
        {
            var match = Regex.Match(tableName, "\"([^\"]+)\".\"([^\"]+)\"");

            var colsdiv = new StringBuilder();

            Dictionary<string, DataRow> dict = new Dictionary<string, DataRow>();

            using (DbCommand command = conn.CreateCommand())
            {
                // Single quotes in the schema and table names are doubled, because the whole
                // describe command is a quoted string argument to ADMIN_CMD.
                command.CommandText = string.Format("CALL SYSPROC.ADMIN_CMD('describe table \"{0}\".\"{1}\"')",
                    match.Groups[1].Value.Replace("'", "''"), match.Groups[2].Value.Replace("'", "''"));

                using (DataTable schemaDt = new DataTable())
                {
                    using (DbDataReader reader = command.ExecuteReader())
                        schemaDt.Load(reader);

                    foreach (DataRow dr in schemaDt.Rows)
                        dict[(string)dr["NAME"]] = dr;
                }
            }

            for (int i = 0; i < columns.Count; i++)
            {
                // The written name goes through ReplaceNotAllowedAt, but the dictionary lookup
                // below still uses the unchanged columns[i].
                string column = DatabaseCommands.ReplaceNotAllowedAt(columns[i]);

                if (i > 0)
                {
                    colsdiv.Append(",");
                }

                var row = dict[DatabaseDestinationMappings.GetExtColumnName(columns[i])];

                var typeName = ((string)row["TYPE_NAME"]).Trim();
                // Each numeric attribute becomes null when the row holds DBNull. Non-null values
                // must be boxed Int32, otherwise the cast throws InvalidCastException.
                var datalen = (row["LENGTH"] is DBNull) ? (int?)null : (int?)row["LENGTH"];
                var scale = (row["SCALE"] is DBNull) ? (int?)null : (int?)row["SCALE"];
                var numPrecRadix = (row["NUM_PREC_RADIX"] is DBNull) ? (int?)null : (int?)row["NUM_PREC_RADIX"];
                var columnSize = (row["COLUMN_SIZE"] is DBNull) ? (int?)null : (int?)row["COLUMN_SIZE"];

                switch (typeName)
                {
                    case "REAL":
                    case "BINARY":
                    case "TIMESTAMP":
                    case "DOUBLE":
                    case "FLOAT":
                    case "SMALLINT":
                        colsdiv.Append("\"" + column + "\" " + typeName);
                        break;
                    // CLOB columns are given a VARBINARY length of 32672.
                    case "CLOB":
                        colsdiv.Append("\"" + column + "\" VARBINARY(32672)");
                        break;
                    case "datetime":
                    case "textimage":
                        colsdiv.Append(string.Format("\"{0}\" {1}({2})", column, typeName, columnSize));
                        break;
                    case "NCHAR":
                        colsdiv.Append(string.Format("\"{0}\" {1}({2})", column, typeName, scale));
                        break;
                    case "DECIMAL":
                    case "image":
                        // A LENGTH of 65535 gives the bare type name. Any other value, including
                        // null, writes LENGTH as the size, since the format string uses {3}; a
                        // null LENGTH therefore produces "TYPE()".
                        if (datalen == 65535)
                        {
                            colsdiv.Append(string.Format("\"{0}\" {1}", column, typeName, scale));
                            break;
                        }
                        colsdiv.Append(string.Format("\"{0}\" {1}({3})", column, typeName, scale, datalen));
                        break;
                    case "TIME":
                    case "nText":
                    case "CHARACTER":
                        // These types take LENGTH as their size; SCALE is passed but not used by
                        // the format string.
                        colsdiv.Append(string.Format("\"{0}\" {1}({3})", column, typeName, scale, datalen));
                        break;
                    case "Bit":
                        // Bit columns are always written as SMALLINT.
                        colsdiv.Append(string.Format("\"{0}\" SMALLINT", column, scale, datalen));
                        break;
                    case "BigInt":
                    case "smallmoney":
                        colsdiv.Append(string.Format("\"{0}\" {1}({2},{3})", column, typeName, scale, numPrecRadix));
                        break;
                    default:
                        // For example, scale null and radix null gives "\"C\" INTEGER". Scale 5
                        // and radix null gives "\"C\" DECIMAL(5)". Scale 5 and radix 10 gives
                        // "\"C\" DECIMAL(5,10)".
                        if (!scale.HasValue && !numPrecRadix.HasValue)
                        {
                            colsdiv.Append("\"" + column + "\" " + typeName);
                        }
                        else if (!numPrecRadix.HasValue)
                        {
                            colsdiv.Append(string.Format("\"{0}\" {1}({2})", column, typeName, scale));
                        }
                        else
                        {
                            colsdiv.Append(string.Format("\"{0}\" {1}({2},{3})", column, typeName, scale, numPrecRadix));
                        }
                        break;
                }
            }

            return colsdiv.ToString();
        }

        private static string GetOutColsForInsert(DatabaseDestination destination)
        {
            string outColList = string.Empty;
            // Every column of the inserted-records output is listed, quoted and comma-separated,
            // in collection order. An output with no columns gives an empty string.
            var outColl = destination.ComponentMetaData.OutputCollection[Res.DatabaseDestination.InsertedRecordsOutput];
            int outColsCount = outColl.OutputColumnCollection.Count;

            for (int i = 0; i < outColsCount; i++)
            {
                var outColumn = outColl.OutputColumnCollection[i];

                string tempOutCol = string.Format("\"{0}\"", outColumn.Name);

                if (!string.IsNullOrEmpty(outColList))
                {
                    outColList += ",";
                }

                outColList += tempOutCol;
            }
            return outColList;
        }

        private static string GetOutColsForUpdate(DatabaseDestination destination)
        {
            string outColList = string.Empty;
            var outColl = destination.ComponentMetaData.OutputCollection[Res.DatabaseDestination.UpdatedRecordsOutput];
            // The list holds the first half of the output columns under their own names, then the
            // same names with the TempOutCols prefix. For columns A, B, X and Y the result is
            // "\"A\",\"B\",\"<TempOutCols>[A]\",\"<TempOutCols>[B]\"".
            int outColsCount = outColl.OutputColumnCollection.Count / 2;

            for (int i = 0; i < outColsCount; i++)
            {
                string outColName = outColl.OutputColumnCollection[i].Name;

                string tempOutCol = string.Format("\"{0}\"", outColName);

                if (!string.IsNullOrEmpty(outColList))
                {
                    outColList += ",";
                }

                outColList += tempOutCol;
            }

            for (int i = 0; i < outColsCount; i++)
            {
                string outColName = outColl.OutputColumnCollection[i].Name;

                string tempOutCol = string.Format("\"{0}[{1}]\"", DatabaseCommands.TempOutCols, outColName);

                // Whenever this loop runs, the first loop has already written at least one name,
                // so the unconditional comma never starts the list.
                outColList += ",";
                outColList += tempOutCol;

            }

            return outColList;
        }

        private static string GetOutColsForDelete(DatabaseDestination destination)
        {
            string outColList = string.Empty;
            // Lists every column of the deleted-records output. Both delete result commands use
            // this list for their inner and outer SELECT.
            var outColl = destination.ComponentMetaData.OutputCollection[Res.DatabaseDestination.DeletedRecordsOutput];
            int outColsCount = outColl.OutputColumnCollection.Count;

            for (int i = 0; i < outColsCount; i++)
            {
                string outColName = outColl.OutputColumnCollection[i].Name;

                string tempOutCol = string.Format("\"{0}\"", outColName);

                if (!string.IsNullOrEmpty(outColList))
                {
                    outColList += ",";
                }

                outColList += tempOutCol;
            }
            return outColList;
        }

        #endregion Get Columns helper methods

        private static DatabaseDrvType GetDatabaseDriver(DbConnection conn)
        {
            // Any connection that is neither OleDbConnection nor OdbcConnection is treated as the
            // ADO.NET DB2 provider.
            DatabaseDrvType driver = WelreRio.SqlServer.SSIS.DB2DatabaseCommands.DatabaseDrvType.ADO_NET;
            if (conn is System.Data.OleDb.OleDbConnection)
            {
                driver = WelreRio.SqlServer.SSIS.DB2DatabaseCommands.DatabaseDrvType.OleDb;
            }
            else if (conn is OdbcConnection)
            {
                driver = DatabaseDrvType.Odbc;
            }
            return driver;
        }

        /// <summary>
        /// For ADO.NET, looks up DB2Parameter and DB2Type in the assembly and namespace of the
        /// connection's own class. It then takes the parameter constructor with the signature
        /// (string, DB2Type, int). The GetType calls pass throwOnError false, so a missing type
        /// comes back as null instead of throwing there. For the other drivers both ref values are
        /// left unchanged.
        /// </summary>
        private static void SetupDbRecordParameter(DbConnection conn, DatabaseDrvType driver, ref Type dbRecordType, ref ConstructorInfo dbRecordConstructor)
        {
            if (driver == DatabaseDrvType.ADO_NET)
            {
                Type connType = conn.GetType();
                dbRecordType = connType.Assembly.GetType(connType.Namespace + ".DB2Parameter", false, false);
                Type dbDrvTypeType = connType.Assembly.GetType(connType.Namespace + ".DB2Type", false, false);
                dbRecordConstructor = dbRecordType.GetConstructor(new Type[] { typeof(string), dbDrvTypeType, typeof(int) });
            }
        }
    }
}
