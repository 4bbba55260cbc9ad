/*
 * Builds the database commands for a pipeline destination and routes each input buffer to a batch
 * worker for the detected provider (ODBC, OLE DB or ADO.NET) and database. InitsResourceCommands
 * and InitdResourceCommands fill the command fields, and the Process* workers below execute them,
 * so the init step has to run before any buffer arrives. The Batch* methods check the
 * databaseRecognize flags in a fixed order and hand the buffer to a worker. The insert workers
 * share one pattern: write a batch, count it with IncrementRowsWritten, and if the batch throws,
 * move the buffer cursor back to the batch's first row and replay it row by row through a
 * single-row command. The result-returning workers also read rows back into
 * outTableInsertResultsBuffer, clear the temp table after each pass, and end that output when the
 * input reaches end of rowset.
 */
using System;
using System.Data.Common;
using System.Data.Odbc;
using System.Data.OleDb;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Threading;

using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;


namespace WelreRio.SqlServer.SSIS
{
	public partial class DatabaseDestination : PipelineComponentEx, ITableNamesProvider
	{
        #region DestinationAdapter Overrides

        /// <summary>
        /// Builds the batch and single-row commands for the current provider and connection kind.
        /// It chooses the insert and update forms that return changed rows when IsEmitInsertedRecords or
        /// IsEmitUpdatedRecords is set, and the plain forms otherwise. Every branch sets the fields that
        /// its matching BatchInsert method reads later.
        /// </summary>
        private void InitsResourceCommands()
        {
			// ODBC with batch redirect is checked first. The OLE DB batch-redirect branch is
			// reached only when it is false, and every ADO.NET database falls to the final else.
			if (databaseRecognize.Odbc.BatchRedirect)
			{
                // Within ODBC, the result-returning setup covers PostgreSQL and DB2. The
                // WithResults dispatchers below route ODBC to output workers for the same two
                // databases.
                if (IsEmitInsertedRecords || IsEmitUpdatedRecords)
                {
                    if (databaseRecognize.Odbc.IsPostgre)
                    {
                        // The select command is built with false here, while the OLE DB SQL Server
                        // branch passes true. The temp table is cleared with the delete-from form,
                        // as in every DB2 branch.
                        _selectTableCommand = OdbcCommands.SetupSelectCommand(this, false);

                        clearTempCommand = DatabaseCommands.SetupDeleteFromTableCommand(this);

                        // UpdatingPK decides whether the fill-temp-update and second-temp-table
                        // drop commands are built, and it is passed on to the temp-insert builder
                        // below.
                        bool isPK = executionMappings.UpdatingPK();

                        // Update commands are built only when bulk update mappings exist. Without
                        // them, mergeUpdateCommand and updateCommand keep whatever they held
                        // before this call.
                        if (HasBulkUpdateMappings)
                        {
                            if (isPK)
                            {
                                // The fill and drop commands form a pair. Both are built only when
                                // HasBulkUpdateMappings and isPK are both true.
                                _fillTempUpdateCommand = PostrgeDatabaseCommands.SetupFillTempUpdateCommand(this);

                                // For PostgreSQL, the drop command is built from
                                // SecondTempTableSuffix alone, whereas the DB2 branches format the
                                // whole statement from DropTableSql themselves.
                                _dropSecondTempTableCommand = DatabaseCommands.SetupDropTableCommand(this, DatabaseCommands.SecondTempTableSuffix);
                            }

                            // When updated rows are emitted, both the bulk merge and the
                            // single-row update use their result-returning forms. Otherwise the
                            // plain temp update is paired with the single-row update from the
                            // generic ODBC builder.
                            if (IsEmitUpdatedRecords)
                            {
                                mergeUpdateCommand = PostrgeDatabaseCommands.SetupBulkUpdateResultCommand(this);

                                updateCommand = PostrgeDatabaseCommands.SetupUpdateResultCommand(this);
                            }
                            else
                            {
                                mergeUpdateCommand = PostrgeDatabaseCommands.SetupTempUpdateCommand(this);

                                updateCommand = OdbcCommands.SetupUpdateCommand(this, false);
                            }
                        }

                        // The temp-insert and single-row insert are chosen together: both use the
                        // result form when inserted rows are emitted, and both use the plain form
                        // otherwise.
                        if (IsEmitInsertedRecords)
                        {
                            _tempInsertCommand = PostrgeDatabaseCommands.SetupTempInsertResultCommand(this, isPK);

                            insertCommand = PostrgeDatabaseCommands.SetupInsertResultCommand(this);
                        }
                        else
                        {
                            _tempInsertCommand = PostrgeDatabaseCommands.SetupTempInsertCommand(this, isPK);

                            insertCommand = OdbcCommands.SetupInsertCommand(this);
                        }
                    }
                    else if (databaseRecognize.Odbc.IsDB2)
                    {
                        _selectTableCommand = OdbcCommands.SetupSelectCommand(this, false);

                        clearTempCommand = DatabaseCommands.SetupDeleteFromTableCommand(this);

                        bool isPK = executionMappings.UpdatingPK();

                        if (HasBulkUpdateMappings)
                        {
                            if (isPK)
                            {
                                _fillTempUpdateCommand = DB2DatabaseCommands.SetupFillTempUpdateCommand(this);

                                // DropTableSql is formatted with TempTable minus its last
                                // character plus SecondTempTableSuffix. A 12-character TempTable
                                // contributes its first 11 characters, and an empty TempTable
                                // would make Substring throw. The Oracle branch passes TempTable
                                // whole.
                                _dropSecondTempTableCommand = DatabaseCommands.SetupDropTableCommand(this, string.Empty
                                    , string.Format(DatabaseCommands.DropTableSql
                                    , TempTable.Substring(0, TempTable.Length - 1), DatabaseCommands.SecondTempTableSuffix));
                            }

                            if (IsEmitUpdatedRecords)
                            {
                                mergeUpdateCommand = DB2DatabaseCommands.SetupBulkUpdateResultCommand(this);

                                updateCommand = DB2DatabaseCommands.SetupUpdateResultCommand(this);
                            }
                            else
                            {
                                // Without emitted updates, DB2 uses the shared merge-update
                                // builder with true, false, false. The OLE DB MS DB2 branch and
                                // the ADO.NET DB2 branch make the same call.
                                mergeUpdateCommand = DatabaseCommands.SetupMergeUpdateCommand(this, true, false, false);

                                updateCommand = OdbcCommands.SetupUpdateCommand(this, false);
                            }
                        }

                        if (IsEmitInsertedRecords)
                        {
                            // The same DB2 temp-insert builder serves both cases. Its third
                            // argument is true only when inserted rows are emitted.
                            _tempInsertCommand = DB2DatabaseCommands.SetupTempInsertCommand(this, isPK, true);

                            insertCommand = DB2DatabaseCommands.SetupInsertResultCommand(this);
                        }
                        else
                        {
                            _tempInsertCommand = DB2DatabaseCommands.SetupTempInsertCommand(this, isPK, false);

                            insertCommand = OdbcCommands.SetupInsertCommand(this);
                        }
                    }
                }
                else
                {
                    // With nothing emitted, the component's own setup methods build the select,
                    // insert and update commands, and only the temp-clear command differs by
                    // database.
                    SetupSelectCommand();

                    SetupInsertCommand();

                    SetupUpdateCommand();

                    // DB2 and IBM i use the delete-from form, Teradata uses its own delete
                    // command, and every other ODBC database uses the truncate form.
                    if (databaseRecognize.Odbc.IsDB2 || databaseRecognize.Odbc.IsIBMiDB2)
                    {
                        // The as cast leaves odbcClearTempCommand null if the builder returns a
                        // command that is not an OdbcCommand. The ODBC Teradata loop runs this
                        // field after every non-empty pass.
                        odbcClearTempCommand = DatabaseCommands.SetupDeleteFromTableCommand(this) as OdbcCommand;
                    }
                    else if (databaseRecognize.Odbc.IsTeradata)
                    {
                        odbcClearTempCommand = TeradataCommands.SetupDeleteTempCommand(this) as OdbcCommand;
                    }
                    else
                    {
                        odbcClearTempCommand = DatabaseCommands.SetupTruncateTableCommand(this) as OdbcCommand;
                    }

                }
			}
			else if (databaseRecognize.OleDb.BatchRedirect)
			{
                // Result-returning OLE DB setup covers SQL Server and MS DB2, which are the two
                // OLE DB databases that BatchInsertWithResults and BatchUpdateWithResults route.
                if (IsEmitInsertedRecords || IsEmitUpdatedRecords)
                {
                    if (databaseRecognize.OleDb.IsSqlServer)
                    {
                        // The SQL Server path builds the select command with true. It also builds
                        // _mergeResultCommand, whose flag follows IsEmitUpdatedRecords.
                        oleDbSelectCommand = OleDbCommands.SetupSelectCommand(this, true);

                        if (IsEmitInsertedRecords)
                        {
                            oleDbInsertCommand = OleDbCommands.SetupSqlServerInsertResultsCommand(this);
                        }
                        else
                        {
                            oleDbInsertCommand = OleDbCommands.SetupInsertCommand(this);
                        }

                        if (IsEmitUpdatedRecords)
                        {
                            oleDbUpdateCommand = OleDbCommands.SetupSqlServerUpdateResultsCommand(this);
                        }
                        else
                        {
                            oleDbUpdateCommand = OleDbCommands.SetupUpdateCommand(this, true);
                        }

                        // SQL Server clears the temp table with the truncate form, while MS DB2
                        // below uses the delete-from form.
                        oleDbClearTempCommand = DatabaseCommands.SetupTruncateTableCommand(this);

                        _mergeResultCommand = DatabaseCommands.SetupMergeResultCommand(this, IsEmitUpdatedRecords);
                    }
                    else if (databaseRecognize.OleDb.IsMSDB2)
                    {
                        oleDbSelectCommand = OleDbCommands.SetupSelectCommand(this, false);

                        oleDbClearTempCommand = DatabaseCommands.SetupDeleteFromTableCommand(this);

                        // From here on the MS DB2 branch repeats the ODBC DB2 setup, swapping in
                        // the OLE DB builders for select, clear and the plain single-row commands.
                        bool isPK = executionMappings.UpdatingPK();

                        if (HasBulkUpdateMappings)
                        {
                            if (isPK)
                            {
                                _fillTempUpdateCommand = DB2DatabaseCommands.SetupFillTempUpdateCommand(this);

                                _dropSecondTempTableCommand = DatabaseCommands.SetupDropTableCommand(this, string.Empty
                                    , string.Format(DatabaseCommands.DropTableSql
                                    , TempTable.Substring(0, TempTable.Length - 1), DatabaseCommands.SecondTempTableSuffix));
                            }

                            if (IsEmitUpdatedRecords)
                            {
                                mergeUpdateCommand = DB2DatabaseCommands.SetupBulkUpdateResultCommand(this);

                                updateCommand = DB2DatabaseCommands.SetupUpdateResultCommand(this);
                            }
                            else
                            {
                                mergeUpdateCommand = DatabaseCommands.SetupMergeUpdateCommand(this, true, false, false);

                                updateCommand = OleDbCommands.SetupUpdateCommand(this, false);
                            }
                        }

                        if (IsEmitInsertedRecords)
                        {
                            _tempInsertCommand = DB2DatabaseCommands.SetupTempInsertCommand(this, isPK, true);

                            insertCommand = DB2DatabaseCommands.SetupInsertResultCommand(this);
                        }
                        else
                        {
                            _tempInsertCommand = DB2DatabaseCommands.SetupTempInsertCommand(this, isPK, false);

                            insertCommand = OleDbCommands.SetupInsertCommand(this);
                        }
                    }
                }
                else
                {
                    // The plain OLE DB path mirrors the plain ODBC path. It also builds
                    // oleDbAuxCommand2, which the result path does not.
                    SetupSelectCommand();

                    SetupInsertCommand();

                    SetupUpdateCommand();

                    // For OLE DB, only MS DB2 and IBM i use the delete-from form to clear the temp
                    // table; every other database uses the truncate form.
                    if (databaseRecognize.OleDb.IsMSDB2 || databaseRecognize.OleDb.IsIBMiDB2)
                    {
                        oleDbClearTempCommand = DatabaseCommands.SetupDeleteFromTableCommand(this);
                    }
                    else
                    {
                        oleDbClearTempCommand = DatabaseCommands.SetupTruncateTableCommand(this);
                    }

                    // The first two flags are !IsIBMiDB2 and IsIBMiDB2, so exactly one of them is
                    // true for any database. The last flag is true only for SQL Server.
                    oleDbAuxCommand2 = DatabaseCommands.SetupMergeCommand(this
                        , !databaseRecognize.OleDb.IsIBMiDB2
                        , databaseRecognize.OleDb.IsIBMiDB2
                        , databaseRecognize.OleDb.IsSqlServer);
                }
			}
            else
            {
                // ADO.NET databases are tested in the order Sybase, SQL Server, Oracle, DB2,
                // Informix, PostgreSQL, and the first match wins. A database matching none of them
                // gets no commands.
                if (databaseRecognize.AdoNet.IsSybase)
                {
                    _selectTableCommand = AseCommands.SetupSelectCommand(this);

                    // Sybase builds the same four command fields whether or not rows are emitted,
                    // with no result forms.
                    insertCommand = AseCommands.SetupInsertCommand(this);

                    updateCommand = AseCommands.SetupUpdateCommand(this);

                    clearTempCommand = DatabaseCommands.SetupTruncateTableCommand(this);

                }
                else if (databaseRecognize.AdoNet.IsSqlServer)
                {
                    _selectTableCommand = SqlServerCommands.SetupSelectCommand(this);

                    // SQL Server folds result emission into its insert and update builders through
                    // the flag, instead of choosing between separate builders.
                    insertCommand = SqlServerCommands.SetupInsertCommand(this
                        , IsEmitInsertedRecords);
                    
                    updateCommand = SqlServerCommands.SetupUpdateCommand(this
                        , IsEmitUpdatedRecords);
                    
                    clearTempCommand = DatabaseCommands.SetupTruncateTableCommand(this);

                    // _mergeResultCommand is built only when inserted or updated rows are emitted.
                    if (IsEmitInsertedRecords || IsEmitUpdatedRecords)
                    {
                        _mergeResultCommand = DatabaseCommands.SetupMergeResultCommand(this
                            , IsEmitUpdatedRecords);
                    }
                    else
                    {
                    }
                }
                else if (databaseRecognize.AdoNet.IsOracle)
                {
                    // In this path Oracle depends on extra server-side objects. Several setup
                    // commands are executed immediately with ExecuteNonQuery, so this
                    // initialisation already changes the database before any row is written.
                    if (IsEmitInsertedRecords || IsEmitUpdatedRecords)
                    {
                        bool isPK = executionMappings.UpdatingPK();

                        string sql;

                        // The fill and drop pair needs both isPK and HasBulkUpdateMappings. Unlike
                        // the DB2 branches, TempTable goes into DropTableSql unchanged.
                        if (isPK && HasBulkUpdateMappings)
                        {
                            _fillTempUpdateCommand = OracleCommands.SetupFillTempUpdateCommand(this);

                            string s = string.Format(DatabaseCommands.DropTableSql
                                , TempTable, DatabaseCommands.SecondTempTableSuffix);

                            _dropSecondTempTableCommand = DatabaseCommands.SetupDropTableCommand(this, string.Empty, s);
                        }

                        // Executing this command yields bulkResultsTableName and sql through out
                        // parameters. The table name feeds the truncate command below, and sql
                        // feeds the bulk update-result builder.
                        using (DbCommand c = OracleCommands.SetupCreateTempUpdateResultsTableCommand(this
                            , out bulkResultsTableName, out sql))
                        {
                            c.ExecuteNonQuery();
                        }

                        // In this Oracle path only one of mergeUpdateCommand and updateCommand is
                        // set, depending on IsEmitUpdatedRecords.
                        if (IsEmitUpdatedRecords)
                        {
                            mergeUpdateCommand = OracleCommands.SetupBulkUpdateResultCommand(this
                                , bulkResultsTableName, sql);
                        }
                        else
                        {
                            updateCommand = OracleCommands.SetupBulkUpdateCommand(this);
                        }

                        // bulkResultsTableName gets its own truncate command, separate from
                        // clearTempCommand, which targets the temp table.
                        clearBulkResultsCommand = DatabaseCommands.SetupTruncateTableCommand(this, bulkResultsTableName);

                        clearTempCommand = DatabaseCommands.SetupTruncateTableCommand(this);

                        if (IsEmitInsertedRecords)
                        {
                            // A fresh GUID in D format, 36 characters in five hyphen-separated
                            // groups, names the insert object, so each run of this setup uses a
                            // distinct name.
                            oracleObjectName = Guid.NewGuid().ToString("D");

                            string columnClause;

                            // columnClause is produced while the object is created and is passed
                            // to the temp-insert-result builder further down.
                            using (DbCommand c = OracleCommands.SetupCreateInsertObjectCommand(this, oracleObjectName, out columnClause))
                            {
                                c.ExecuteNonQuery();
                            }

                            using (DbCommand c = OracleCommands.SetupCreateObjectTableCommand(this, oracleObjectName))
                            {
                                c.ExecuteNonQuery();
                            }

                            // The last argument is the same HasBulkUpdateMappings && isPK test
                            // that gates the fill and drop pair above.
                            _tempInsertCommand = OracleCommands.SetupInsertTempResultCommand(this, oracleObjectName, columnClause, HasBulkUpdateMappings && isPK);
                        }
                        else
                        {
                            // Without emitted inserts, no object is created and no
                            // _tempInsertCommand is built. The bulk insert command takes the same
                            // HasBulkUpdateMappings && isPK flag.
                            insertCommand = OracleCommands.SetupBulkInsertCommand(this, HasBulkUpdateMappings && isPK);
                        }

                        // In addition to the bulk commands above, this path keeps its per-row
                        // select, update and insert commands in the oracle-prefixed fields.
                        oracleSelectCommand = OracleCommands.SetupSelectCommand(this);

                        if (IsEmitUpdatedRecords)
                        {
                            // A second update-result table, separate from bulkResultsTableName,
                            // collects the rows returned to the output. It is truncated per batch
                            // by _deleteResultUpdateTableCommand.
                            using (DbCommand c = OracleCommands.SetupCreateTempUpdateResultsTableCommand(this
                                , out resultsTableName, out sql))
                            {
                                c.ExecuteNonQuery();
                            }

                            // resultsTableName has its own truncate command, separate from
                            // clearBulkResultsCommand.
                            _deleteResultUpdateTableCommand = DatabaseCommands.SetupTruncateTableCommand(this, resultsTableName);

                            oracleUpdateCommand = OracleCommands.SetupUpdateResultCommand(this
                                , resultsTableName, sql);
                        }
                        else
                        {
                            // Without emitted updates, no second result table is created and
                            // _deleteResultUpdateTableCommand stays unset.
                            oracleUpdateCommand = OracleCommands.SetupUpdateCommand(this);
                        }

                        if (IsEmitInsertedRecords)
                        {
                            oracleInsertCommand = OracleCommands.SetupInsertResultCommand(this);
                        }
                        else
                        {
                            oracleInsertCommand = OracleCommands.SetupInsertCommand(this);
                        }
                    }
                    else
                    {
                        // Without emitted rows, Oracle fills the same four fields as Sybase and
                        // SQL Server and clears the temp table with the truncate form.
                        _selectTableCommand = OracleCommands.SetupSelectCommand(this);

                        insertCommand = OracleCommands.SetupInsertCommand(this);

                        updateCommand = OracleCommands.SetupUpdateCommand(this);

                        clearTempCommand = DatabaseCommands.SetupTruncateTableCommand(this);

                    }
                }
                else if (databaseRecognize.AdoNet.IsDB2)
                {
                    if (IsEmitInsertedRecords || IsEmitUpdatedRecords)
                    {
                        // The DB2 result path sets both the select command and the delete-from
                        // clear command before the isPK test, so they exist whatever the mappings
                        // are.
                        _selectTableCommand = DB2DatabaseCommands.SetupSelectCommand(this);
                        clearTempCommand = DatabaseCommands.SetupDeleteFromTableCommand(this);

                        bool isPK = executionMappings.UpdatingPK();

                        if (HasBulkUpdateMappings)
                        {
                            if (isPK)
                            {
                                _fillTempUpdateCommand = DB2DatabaseCommands.SetupFillTempUpdateCommand(this);

                                _dropSecondTempTableCommand = DatabaseCommands.SetupDropTableCommand(this, string.Empty
                                    , string.Format(DatabaseCommands.DropTableSql
                                    , TempTable.Substring(0, TempTable.Length - 1), DatabaseCommands.SecondTempTableSuffix));
                            }

                            if (IsEmitUpdatedRecords)
                            {
                                mergeUpdateCommand = DB2DatabaseCommands.SetupBulkUpdateResultCommand(this);

                                updateCommand = DB2DatabaseCommands.SetupUpdateResultCommand(this);
                            }
                            else
                            {
                                mergeUpdateCommand = DatabaseCommands.SetupMergeUpdateCommand(this, true, false, false);

                                // Unlike the ODBC and OLE DB DB2 branches, the plain single-row
                                // update here comes from the DB2 builder.
                                updateCommand = DB2DatabaseCommands.SetupUpdateCommand(this);
                            }
                        }

                        if (IsEmitInsertedRecords)
                        {
                            _tempInsertCommand = DB2DatabaseCommands.SetupTempInsertCommand(this, isPK, true);

                            insertCommand = DB2DatabaseCommands.SetupInsertResultCommand(this);
                        }
                        else
                        {
                            _tempInsertCommand = DB2DatabaseCommands.SetupTempInsertCommand(this, isPK, false);

                            insertCommand = DB2DatabaseCommands.SetupInsertCommand(this);
                        }
                    }
                    else
                    {
                        // DB2 without emitted rows still clears its temp table with the
                        // delete-from form, as its result path does.
                        _selectTableCommand = DB2DatabaseCommands.SetupSelectCommand(this);

                        insertCommand = DB2DatabaseCommands.SetupInsertCommand(this);

                        updateCommand = DB2DatabaseCommands.SetupUpdateCommand(this);

                        clearTempCommand = DatabaseCommands.SetupDeleteFromTableCommand(this);

                    }
                }
                else if (databaseRecognize.AdoNet.IsInformix)
                {
                    // Informix has one setup whatever the emit flags are. It clears its temp table
                    // with the delete-from form.
                    _selectTableCommand = IfxDatabaseCommands.SetupSelectCommand(this);

                    insertCommand = IfxDatabaseCommands.SetupInsertCommand(this);

                    updateCommand = IfxDatabaseCommands.SetupUpdateCommand(this);

                    clearTempCommand = DatabaseCommands.SetupDeleteFromTableCommand(this);

                }
                else if (databaseRecognize.AdoNet.IsPostgre)
                {
                    // The destination table's column types are read over the open connection
                    // before any PostgreSQL command is built, so this setup needs a live
                    // connection.
                    destTblColTypesInput = PostrgeDatabaseCommands.GetColumnTypes(connection, Table);

                    // The select and clear commands are set before the emit check, so both
                    // PostgreSQL paths have them.
                    _selectTableCommand = PostrgeDatabaseCommands.SetupSelectCommand(this);

                    clearTempCommand = DatabaseCommands.SetupDeleteFromTableCommand(this);

                    if (IsEmitInsertedRecords || IsEmitUpdatedRecords)
                    {
                        bool isPK = executionMappings.UpdatingPK();

                        if (HasBulkUpdateMappings)
                        {
                            if (isPK)
                            {
                                _fillTempUpdateCommand = PostrgeDatabaseCommands.SetupFillTempUpdateCommand(this);

                                _dropSecondTempTableCommand = DatabaseCommands.SetupDropTableCommand(this
                                    , DatabaseCommands.SecondTempTableSuffix);
                            }

                            if (IsEmitUpdatedRecords)
                            {
                                mergeUpdateCommand = PostrgeDatabaseCommands.SetupBulkUpdateResultCommand(this);

                                updateCommand = PostrgeDatabaseCommands.SetupUpdateResultCommand(this);
                            }
                            else
                            {
                                mergeUpdateCommand = PostrgeDatabaseCommands.SetupTempUpdateCommand(this);

                                updateCommand = PostrgeDatabaseCommands.SetupUpdateCommand(this);
                            }
                        }

                        if (IsEmitInsertedRecords)
                        {
                            _tempInsertCommand = PostrgeDatabaseCommands.SetupTempInsertResultCommand(this, isPK);

                            insertCommand = PostrgeDatabaseCommands.SetupInsertResultCommand(this);
                        }
                        else
                        {
                            _tempInsertCommand = PostrgeDatabaseCommands.SetupTempInsertCommand(this, isPK);

                            insertCommand = PostrgeDatabaseCommands.SetupInsertCommand(this);
                        }
                    }
                    else
                    {
                        // Without emitted rows, PostgreSQL builds no _tempInsertCommand and no
                        // mergeUpdateCommand.
                        insertCommand = PostrgeDatabaseCommands.SetupInsertCommand(this);

                        updateCommand = PostrgeDatabaseCommands.SetupUpdateCommand(this);

                    }
                }
            }
        }

        /// <summary>
        /// Builds commands for SQL Server only, over ODBC, OLE DB or ADO.NET. Besides the usual
        /// select, insert, update and truncate commands, it adds a copy-inserted-batch command
        /// built from connection, tempTable and tempTableToDelete. Here _acceptDupes joins the two
        /// emit flags in selecting the result-returning setup.
        /// </summary>
        private void InitdResourceCommands()
        {
			if (databaseRecognize.Odbc.IsSqlServer)
			{
				// The ODBC branch builds commands only when nothing is emitted and _acceptDupes is
				// false. In any other case it leaves every field as it was.
				if (!IsEmitInsertedRecords && !IsEmitUpdatedRecords && !_acceptDupes)
				{
					SetupSelectCommand();

					SetupInsertCommand();

					SetupUpdateCommand();

					// The as cast gives null if the returned command is not an OdbcCommand.
					odbcAuxCommand5 = SqlServerCommands.SetupCopyInsertedBatch(connection, tempTable, tempTableToDelete) as OdbcCommand;

					odbcClearTempCommand = DatabaseCommands.SetupTruncateTableCommand(this) as OdbcCommand;

				}
			}
			else if (databaseRecognize.OleDb.IsSqlServer)
			{
                // Both OLE DB branches build oleDbAuxCommand3 and the truncate command. Only the
                // result branch builds _mergeResultCommand, and only the plain branch builds
                // oleDbAuxCommand2.
                if (IsEmitInsertedRecords || IsEmitUpdatedRecords || _acceptDupes)
                {
                    oleDbSelectCommand = OleDbCommands.SetupSelectCommand(this, true);

                    if (IsEmitInsertedRecords)
                    {
                        oleDbInsertCommand = OleDbCommands.SetupSqlServerInsertResultsCommand(this);
                    }
                    else
                    {
                        oleDbInsertCommand = OleDbCommands.SetupInsertCommand(this);
                    }

                    if (IsEmitUpdatedRecords)
                    {
                        oleDbUpdateCommand = OleDbCommands.SetupSqlServerUpdateResultsCommand(this);
                    }
                    else
                    {
                        oleDbUpdateCommand = OleDbCommands.SetupUpdateCommand(this, true);
                    }

                    oleDbAuxCommand3 = SqlServerCommands.SetupCopyInsertedBatch(connection, tempTable, tempTableToDelete);

                    oleDbClearTempCommand = DatabaseCommands.SetupTruncateTableCommand(this);

                    _mergeResultCommand = DatabaseCommands.SetupMergeResultCommand(this, IsEmitUpdatedRecords);
                }
                else
                {
                    SetupSelectCommand();

                    SetupInsertCommand();

                    SetupUpdateCommand();

                    oleDbAuxCommand3 = SqlServerCommands.SetupCopyInsertedBatch(connection, tempTable, tempTableToDelete);

                    oleDbClearTempCommand = DatabaseCommands.SetupTruncateTableCommand(this);

                    // The last argument is IsSqlServer, which is true inside this branch.
                    oleDbAuxCommand2 = DatabaseCommands.SetupMergeCommand(this
                        , !databaseRecognize.OleDb.IsIBMiDB2
                        , databaseRecognize.OleDb.IsIBMiDB2
                        , databaseRecognize.OleDb.IsSqlServer);
                }
            }
			else if (databaseRecognize.AdoNet.IsSqlServer)
			{
				// Every ADO.NET SQL Server setup builds the four base commands and
				// _fastLoadCommand. The emit flags and _acceptDupes add only _mergeResultCommand.
				_selectTableCommand = SqlServerCommands.SetupSelectCommand(this);

				insertCommand = SqlServerCommands.SetupInsertCommand(this
                    , IsEmitInsertedRecords);

				updateCommand = SqlServerCommands.SetupUpdateCommand(this
                    , IsEmitUpdatedRecords);

				_fastLoadCommand = SqlServerCommands.SetupCopyInsertedBatch(connection, tempTable, tempTableToDelete);

				clearTempCommand = DatabaseCommands.SetupTruncateTableCommand(this);

                if (IsEmitInsertedRecords || IsEmitUpdatedRecords || _acceptDupes)
                {
                    _mergeResultCommand = DatabaseCommands.SetupMergeResultCommand(this
                        , IsEmitUpdatedRecords);
                }
                else
                {
                }
			}
		}

		/// <summary>
		/// Routes plain inserts. OLE DB and ODBC batch redirect are handled first, and ODBC
		/// Teradata gets its own staging loop. ADO.NET Sybase, SQL Server, Oracle and PostgreSQL
		/// share the writer loop, each with its own writer. If no branch matches, the buffer is not
		/// touched here.
		/// </summary>
		private void BatchInsert(PipelineBufferWS buffer)
		{
			if (databaseRecognize.OleDb.BatchRedirect)
			{
				ProcessResourceOleDbBatchRedirect(buffer);
			}
			else if (databaseRecognize.Odbc.BatchRedirect)
			{
                if (databaseRecognize.Odbc.IsTeradata)
				{
					ProcessResourceOdbcTeradataBatchRedirect(buffer);
				}
				else
				{
					ProcessResourceOdbcBatchRedirect(buffer);
				}
			}
			else if (databaseRecognize.AdoNet.IsSybase)
			{
				ProcessResourceAdoNetBatch(buffer, sybaseBatchWriter);
			}
			else if (databaseRecognize.AdoNet.IsSqlServer)
			{
				ProcessResourceAdoNetBatch(buffer, sqlBatchReader);
			}
			else if (databaseRecognize.AdoNet.IsOracle)
			{
				// The as cast hands ProcessResourceAdoNetBatch null if oracleWriter is not an
				// OracleBatchWriter. The same cast recurs in every dispatcher below.
				ProcessResourceAdoNetBatch(buffer, oracleWriter as OracleBatchWriter);
			}
            else if (databaseRecognize.AdoNet.IsPostgre)
            {
                ProcessResourceAdoNetBatch(buffer, pgsqlWriter);
            }
		}

		/// <summary>
		/// Routes inserts whose new rows go to the insert-results output. The branches follow the
		/// result setups built above. ADO.NET SQL Server and PostgreSQL use the temp-table
		/// read-back loop, OLE DB SQL Server and MS DB2 use the OLE DB version of that loop, and
		/// the rest go to output methods of their own.
		/// </summary>
		private void BatchInsertWithResults(PipelineBufferWS buffer)
		{
			if (databaseRecognize.AdoNet.IsSqlServer)
			{
				ProcessResourceAdoNetBatchPrime(buffer, sqlBatchReader);
			}
            else if (databaseRecognize.OleDb.IsSqlServer)
            {
                ProcessResourceOleDbPrime(buffer);
            }
			else if (databaseRecognize.AdoNet.IsOracle)
			{
				ProcessInsertOutputCursor(buffer, oracleWriter as OracleBatchWriter);
			}
            else if (databaseRecognize.AdoNet.IsPostgre)
            {
                ProcessResourceAdoNetBatchPrime(buffer, pgsqlWriter);
            }
            else if (databaseRecognize.Odbc.IsPostgre)
            {
                ProcessInsertOutputOdbc(buffer);
            }
            else if (databaseRecognize.AdoNet.IsDB2)
            {
                ProcessInsertOutputIbm(buffer, db2Writer);
            }
            else if (databaseRecognize.OleDb.IsMSDB2)
            {
                ProcessResourceOleDbPrime(buffer);
            }
            else if (databaseRecognize.Odbc.IsDB2)
            {
                ProcessInsertOutputOdbc(buffer);
            }
        }

		/// <summary>
		/// Routes updates in the same order as BatchInsert. It also covers ADO.NET DB2 and
		/// Informix, which share ProcessUpdateIbm with their own writers.
		/// </summary>
		private void BatchUpdate(PipelineBufferWS buffer)
		{
			if (databaseRecognize.OleDb.BatchRedirect)
			{
				ProcessUpdateOleDb(buffer);
			}
			else if (databaseRecognize.Odbc.BatchRedirect)
			{
                if (databaseRecognize.Odbc.IsTeradata)
				{
					ProcessUpdateTeradata(buffer);
				}
				else
				{
					ProcessUpdateOdbc(buffer);
				}
			}
			else if (databaseRecognize.AdoNet.IsSybase)
			{
				ProcessUpdateBatch(buffer, sybaseBatchWriter);
			}
			else if (databaseRecognize.AdoNet.IsSqlServer)
			{
				ProcessUpdateBatch(buffer, sqlBatchReader);
			}
			else if (databaseRecognize.AdoNet.IsOracle)
			{
				ProcessUpdateBatch(buffer, oracleWriter as OracleBatchWriter);
			}
            else if (databaseRecognize.AdoNet.IsPostgre)
            {
                ProcessUpdateBatch(buffer, pgsqlWriter);
            }
            else if (databaseRecognize.AdoNet.IsDB2)
            {
                ProcessUpdateIbm(buffer, db2Writer);
            }
            else if (databaseRecognize.AdoNet.IsInformix)
            {
                ProcessUpdateIbm(buffer, informixWriter);
            }
        }

		/// <summary>
		/// Routes updates that return rows, covering the same databases in the same order as
		/// BatchInsertWithResults.
		/// </summary>
		private void BatchUpdateWithResults(PipelineBufferWS buffer)
		{
			if (databaseRecognize.AdoNet.IsSqlServer)
			{
				ProcessUpdateOutputBatch(buffer, sqlBatchReader);
			}
			else if (databaseRecognize.OleDb.IsSqlServer)
			{
				ProcessUpdateOutputOleDb(buffer);
			}
            else if (databaseRecognize.AdoNet.IsOracle)
            {
                ProcessUpdateOutputCursor(buffer, oracleWriter as OracleBatchWriter);
            }
            else if (databaseRecognize.AdoNet.IsPostgre)
            {
                ProcessUpdateOutputBatch(buffer, pgsqlWriter);
            }
            else if (databaseRecognize.Odbc.IsPostgre)
            {
                ProcessUpdateOutputOdbc(buffer);
            }
            else if (databaseRecognize.AdoNet.IsDB2)
            {
                ProcessUpdateOutputIbm(buffer, db2Writer);
            }
            else if (databaseRecognize.OleDb.IsMSDB2)
            {
                ProcessUpdateOutputOleDb(buffer);
            }
            else if (databaseRecognize.Odbc.IsDB2)
            {
                ProcessUpdateOutputOdbc(buffer);
            }
        }

        /// <summary>
        /// Routes deletes with the same branches and order as BatchUpdate.
        /// </summary>
        private void BatchDelete(PipelineBufferWS buffer)
        {
            if (databaseRecognize.OleDb.BatchRedirect)
            {
                ProcessDeleteOleDb(buffer);
            }
            else if (databaseRecognize.Odbc.BatchRedirect)
            {
                if (databaseRecognize.Odbc.IsTeradata)
                {
                    ProcessDeleteTeradata(buffer);
                }
                else
                {
                    ProcessDeleteOdbc(buffer);
                }
            }
            else if (databaseRecognize.AdoNet.IsSybase)
            {
                ProcessDeleteBatch(buffer, sybaseBatchWriter);
            }
            else if (databaseRecognize.AdoNet.IsSqlServer)
            {
                ProcessDeleteBatch(buffer, sqlBatchReader);
            }
            else if (databaseRecognize.AdoNet.IsOracle)
            {
                ProcessDeleteBatch(buffer, oracleWriter as OracleBatchWriter);
            }
            else if (databaseRecognize.AdoNet.IsPostgre)
            {
                ProcessDeleteBatch(buffer, pgsqlWriter);
            }
            else if (databaseRecognize.AdoNet.IsDB2)
            {
                ProcessDeleteIbm(buffer, db2Writer);
            }
            else if (databaseRecognize.AdoNet.IsInformix)
            {
                ProcessDeleteIbm(buffer, informixWriter);
            }
        }

        /// <summary>
        /// Routes result-returning deletes with the same branches and order as
        /// BatchUpdateWithResults.
        /// </summary>
        private void BatchDeleteWithResults(PipelineBufferWS buffer)
        {
            if (databaseRecognize.AdoNet.IsSqlServer)
            {
                ProcessDeleteOutputBatch(buffer, sqlBatchReader);
            }
            else if (databaseRecognize.OleDb.IsSqlServer)
            {
                ProcessDeleteOutputOleDb(buffer);
            }
            else if (databaseRecognize.AdoNet.IsOracle)
            {
                ProcessDeleteOutputCursor(buffer, oracleWriter as OracleBatchWriter);
            }
            else if (databaseRecognize.AdoNet.IsPostgre)
            {
                ProcessDeleteOutputBatch(buffer, pgsqlWriter);
            }
            else if (databaseRecognize.Odbc.IsPostgre)
            {
                ProcessDeleteOutputOdbc(buffer);
            }
            else if (databaseRecognize.AdoNet.IsDB2)
            {
                ProcessDeleteOutputIbm(buffer, db2Writer);
            }
            else if (databaseRecognize.OleDb.IsMSDB2)
            {
                ProcessDeleteOutputOleDb(buffer);
            }
            else if (databaseRecognize.Odbc.IsDB2)
            {
                ProcessDeleteOutputOdbc(buffer);
            }
        }

        /// <summary>
        /// Upserts pass false as the last argument to ProcessUpsertOleDb, ProcessOdbc and
        /// ProcessAdoNetIBM, the same workers that BatchMerge calls with true. ADO.NET DB2 and
        /// Informix use ProcessAdoNetIBMIIS instead.
        /// </summary>
        private void BatchUpsert(PipelineBufferWS buffer)
        {
            if (databaseRecognize.OleDb.BatchRedirect)
            {
                ProcessUpsertOleDb(buffer, false);
            }
            else if (databaseRecognize.Odbc.BatchRedirect)
            {
                if (databaseRecognize.Odbc.IsTeradata)
                {
                    ProcessTeradat(buffer);
                }
                else
                {
                    ProcessOdbc(buffer, false);
                }
            }
            else if (databaseRecognize.AdoNet.IsSybase)
            {
                ProcessAdoNetIBM(buffer, sybaseBatchWriter, false);
            }
            else if (databaseRecognize.AdoNet.IsSqlServer)
            {
                ProcessAdoNetIBM(buffer, sqlBatchReader, false);
            }
            else if (databaseRecognize.AdoNet.IsOracle)
            {
                ProcessAdoNetIBM(buffer, oracleWriter as OracleBatchWriter, false);
            }
            else if (databaseRecognize.AdoNet.IsPostgre)
            {
                ProcessAdoNetIBM(buffer, pgsqlWriter, false);
            }
            else if (databaseRecognize.AdoNet.IsDB2)
            {
                ProcessAdoNetIBMIIS(buffer, db2Writer);
            }
            else if (databaseRecognize.AdoNet.IsInformix)
            {
                ProcessAdoNetIBMIIS(buffer, informixWriter);
            }
        }

        /// <summary>
        /// The SQL Server workers here are shared with BatchMergeWithResults, which passes true
        /// where this method passes false. ODBC PostgreSQL and ODBC DB2 both go to ProcessAdoNet.
        /// </summary>
        private void BatchUpsertWithResults(PipelineBufferWS buffer)
        {
            if (databaseRecognize.AdoNet.IsSqlServer)
            {
                ProcessAdoNetIBMUpdate(buffer, sqlBatchReader, false);
            }
            else if (databaseRecognize.OleDb.IsSqlServer)
            {
                ProcessOleDbOdbc(buffer, false);
            }
            else if (databaseRecognize.AdoNet.IsOracle)
            {
                ProcessAdoNetFullUpdate(buffer, oracleWriter as OracleBatchWriter);
            }
            else if (databaseRecognize.AdoNet.IsPostgre)
            {
                ProcessAdoNetBedrock(buffer, pgsqlWriter);
            }
            else if (databaseRecognize.Odbc.IsPostgre)
            {
                ProcessAdoNet(buffer);
            }
            else if (databaseRecognize.AdoNet.IsDB2)
            {
                ProcessAdoNetIBMIISUpdate(buffer, db2Writer);
            }
            else if (databaseRecognize.OleDb.IsMSDB2)
            {
                ProcessOleDbOdbcUpdate(buffer);
            }
            else if (databaseRecognize.Odbc.IsDB2)
            {
                ProcessAdoNet(buffer);
            }
        }

		/// <summary>
		/// Merges are routed only for SQL Server, over OLE DB, ODBC or ADO.NET. The true argument
		/// is what separates these calls from the upsert calls.
		/// </summary>
		private void BatchMerge(PipelineBufferWS buffer)
		{
			if (databaseRecognize.OleDb.IsSqlServer)
			{
				ProcessUpsertOleDb(buffer, true);
			}
			else if (databaseRecognize.Odbc.IsSqlServer)
			{
				ProcessOdbc(buffer, true);
			}
			else if (databaseRecognize.AdoNet.IsSqlServer)
			{
				ProcessAdoNetIBM(buffer, sqlBatchReader, true);
			}

            // This check runs after the buffer's batch has been handled, so ProcessDeletedRows
            // runs once the final buffer of the rowset has been written. It runs even if no
            // provider branch above matched.
            if (buffer.Wrapped.EndOfRowset)
			{
				ProcessDeletedRows();
			}
		}

		/// <summary>
		/// Result-returning merges are routed only for ADO.NET and OLE DB SQL Server.
		/// </summary>
		private void BatchMergeWithResults(PipelineBufferWS buffer)
		{
			if (databaseRecognize.AdoNet.IsSqlServer)
			{
				ProcessAdoNetIBMUpdate(buffer, sqlBatchReader, true);
			}
			else if (databaseRecognize.OleDb.IsSqlServer)
			{
                ProcessOleDbOdbc(buffer, true);
            }
		}

        /// <summary>
        /// Writes the buffer in passes through oleDbBulkCopy until a pass reports zero processed
        /// rows. A pass that throws is replayed one row at a time through oleDbInsertCommand, and
        /// each row's return value is added to the written count.
        /// </summary>
        private void ProcessResourceOleDbBatchRedirect(PipelineBufferWS buffer)
		{
			int rows = 0;

			do
			{
				try
				{
                    oleDbBulkCopy.InsertBatch(buffer);

                    // ProcessedRows is read after a successful pass and again in the catch, so
                    // after a failure it gives the size of the batch to replay.
                    rows = oleDbBulkCopy.ProcessedRows;

                    IncrementRowsWritten(rows);
				}
				catch (Exception)
				{
                    rows = oleDbBulkCopy.ProcessedRows;

                    try
                    {
                        // This moves the cursor back rows - 1 places. If it stood on the batch's
                        // last row, it now stands on the first: a 5-row batch ending at row 14
                        // restarts at row 10.
                        buffer.Wrapped.CurrentRow -= rows - 1;
                    }
                    catch
                    {
                        // If that assignment throws, the batch is taken to be the final rows of
                        // the buffer. With RowCount 100 and rows 5, the replay starts at row 95.
                        buffer.Wrapped.CurrentRow = buffer.Wrapped.RowCount - rows;
                    }

                    // The replay advances between rows but not after the last one, so the cursor
                    // ends on the batch's last row, where it stood before the rewind.
                    for (int i = 0; i < rows; i++)
					{
						// The ref parameter lets the helper return a replacement command, which is
						// kept in oleDbInsertCommand for later rows. errorColumnIndex goes with
						// each single-row call.
						int n = DatabaseCommands.ExecuteSingleNonQueryDbCommand(this, buffer, ref oleDbInsertCommand, errorColumnIndex);

                        IncrementRowsWritten(n);

                        if (i != rows - 1)
						{
							buffer.Wrapped.NextRow();
						}
					}
				}
			} while (rows > 0);
		}

		/// <summary>
		/// Works like ProcessResourceOleDbBatchRedirect, but each pass also reads rows back through
		/// _tempInsertCommand into outTableInsertResultsBuffer. After every non-empty pass the temp
		/// table is cleared, whether the batch was read back or replayed.
		/// </summary>
		private void ProcessResourceOleDbPrime(PipelineBufferWS buffer)
		{
            int rows = 0;

            do
            {
                try
                {
                    oleDbBulkCopy.InsertBatch(buffer);

                    rows = oleDbBulkCopy.ProcessedRows;

                    // An empty pass leaves the loop here and skips the clear for that pass.
                    if (rows == 0)
                    {
                    	break;
                    }

                    // Rows count as written only after the read-back. If the read-back throws, the
                    // catch takes ProcessedRows again and replays the whole batch row by row.
                    Pipeline_GetUpdatedKeys(_tempInsertCommand.ExecuteReader(), _insertedColumnMap, outTableInsertResultsBuffer);

                    IncrementRowsWritten(rows);
                }
                catch (Exception)
                {
                    rows = oleDbBulkCopy.ProcessedRows;

                    try
                    {
                        buffer.Wrapped.CurrentRow -= rows - 1;
                    }
                    catch
                    {
                        buffer.Wrapped.CurrentRow = buffer.Wrapped.RowCount - rows;
                    }

                    for (int i = 0; i < rows; i++)
                    {
                        // Each replayed row runs oleDbInsertCommand as a reader, and its result
                        // rows go straight to the insert-results output. The reader is disposed
                        // before the next row.
                        using (DbDataReader dataReader = DatabaseCommands.ExecuteReaderDbCommand(this, buffer, ref oleDbInsertCommand, errorColumnIndex))
                        {
                            Pipeline_BulkInsertResult(dataReader, _insertedColumnMap, outTableInsertResultsBuffer);
                        }

                        // Each replayed row counts as exactly one written row, whatever the
                        // command reported.
                        IncrementRowsWritten(1);

                        if (i != rows - 1)
                        {
                            buffer.Wrapped.NextRow();
                        }
                    }
                }

                // The clear runs after both the bulk path and the replay path, before the next
                // pass begins.
                oleDbClearTempCommand.ExecuteNonQuery();
            } while (rows > 0);

            // The results output is ended only together with the input, after the final buffer has
            // been written and read back.
            if (buffer.Wrapped.EndOfRowset)
            {
                outTableInsertResultsBuffer.SetEndOfRowset();
            }
        }

		/// <summary>
		/// ProcessBatch returns the rows written by a successful pass. After a failure,
		/// BatchRowsRead gives how many rows the failed pass read, and that count is rewound and
		/// replayed.
		/// </summary>
		private void ProcessResourceOdbcBatchRedirect(PipelineBufferWS buffer)
		{
			int rows = 0;

			do
			{
				try
				{
					rows = odbcWriter.ProcessBatch(buffer.Wrapped);

					IncrementRowsWritten(rows);
				}
				catch (Exception)
				{
                    rows = odbcWriter.BatchRowsRead;

                    try
                    {
                        buffer.Wrapped.CurrentRow -= rows - 1;
                    }
                    catch
                    {
                        buffer.Wrapped.CurrentRow = buffer.Wrapped.RowCount - rows;
                    }

                    CultureInfo ci = null;

                    // For ODBC PostgreSQL, the thread culture is switched to invariant for the
                    // replay, so culture-sensitive conversions format values the same way on every
                    // machine, for example 1.5 rather than 1,5.
                    if (databaseRecognize.Odbc.IsPostgre)
                    {
                        ci = Thread.CurrentThread.CurrentCulture;
                        Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
                    }

                    for (int i = 0; i < rows; i++)
					{
                        // odbcInsertCommand is an OdbcCommand and cannot be passed as ref
                        // DbCommand, so it goes through a local. Whatever the helper leaves there
                        // is cast back, which becomes null if it is not an OdbcCommand.
                        DbCommand dbCommand = odbcInsertCommand;

                        int n = DatabaseCommands.ExecuteSingleNonQueryDbCommand(this, buffer, ref dbCommand, errorColumnIndex);

                        odbcInsertCommand = dbCommand as OdbcCommand;

                        IncrementRowsWritten(n);

                        if (i != rows - 1)
						{
							buffer.Wrapped.NextRow();
						}
					}

                    // The saved culture is restored only when it was changed above.
                    if (ci != null)
                    {
                        Thread.CurrentThread.CurrentCulture = ci;
                    }
                }
			} while (rows > 0);
		}

		/// <summary>
		/// Stages up to BatchSize rows per pass through teradataBulkCopy and moves them into the
		/// target with a temp-insert command built for that pass. It then clears the temp table and
		/// opens a fresh bulk copy for the next pass. The first pass sends through whatever bulk
		/// copy the field already holds.
		/// </summary>
		private void ProcessResourceOdbcTeradataBatchRedirect(PipelineBufferWS buffer)
		{
			int rows = 0;

			do
			{
				try
				{
					// rows is reset at the start of each pass. If the pass fails, it still holds
					// the number of rows sent so far, which is the count the catch rewinds and
					// replays.
					rows = 0;

					// Rows are sent one at a time to the bulk copy, up to BatchSize; they are
					// counted as written once the staging insert has run.
					while (rows < BatchSize)
					{
                        // NextRow is called before each send, so every send uses the row just
                        // moved to. A false return ends staging early: with 250 rows left and a
                        // BatchSize of 1000, rows ends at 250.
                        if (!buffer.Wrapped.NextRow())
                        {
                            break;
                        }

                        teradataBulkCopy.SendRow(buffer.Wrapped);

						rows++;
					}

					// The bulk copy is disposed as soon as staging stops and the field is cleared.
					// A new one is created at the bottom of the loop.
					if (teradataBulkCopy != null)
					{
						teradataBulkCopy.Dispose();
					}

					teradataBulkCopy = null;

					// If nothing was staged, the loop exits here, before the clear and before a
					// new bulk copy is opened, so the field stays null.
					if (rows == 0)
					{
						break;
					}

					// Move the staged rows into the target table. If this fails, the rows are
					// replayed one by one and counted as each is written.
					using (DbCommand dbCommand = TeradataCommands.SetupTempInsertCommand(this))
					{
						dbCommand.ExecuteNonQuery();
					}

					IncrementRowsWritten(rows);
				}
				catch (Exception)
				{
					// This is the same rewind as in the other loops, based on the number of rows
					// sent in this pass.
					try
					{
						buffer.Wrapped.CurrentRow -= rows - 1;
					}
					catch
					{
						buffer.Wrapped.CurrentRow = buffer.Wrapped.RowCount - rows;
					}

					CultureInfo ci = null;

					// The culture switch also appears in this loop and applies only when the ODBC
					// database is flagged as PostgreSQL.
					if (databaseRecognize.Odbc.IsPostgre)
					{
						ci = Thread.CurrentThread.CurrentCulture;
						Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
					}

					for (int i = 0; i < rows; i++)
					{
                        // The same local-variable round trip as in
                        // ProcessResourceOdbcBatchRedirect, so a replacement command is kept in
                        // odbcInsertCommand.
                        DbCommand dbCommand = odbcInsertCommand;

                        int n = DatabaseCommands.ExecuteSingleNonQueryDbCommand(this, buffer, ref dbCommand, errorColumnIndex);

                        odbcInsertCommand = dbCommand as OdbcCommand;

                        IncrementRowsWritten(n);

                        if (i != rows - 1)
						{
							buffer.Wrapped.NextRow();
						}
					}

                    if (ci != null)
                    {
                        Thread.CurrentThread.CurrentCulture = ci;
                    }
                }

                // The temp table is cleared after every non-empty pass, whether the staged rows
                // were moved or replayed.
                odbcClearTempCommand.ExecuteNonQuery();

                // A new bulk copy on tempTable is opened only while input remains. At end of
                // rowset the field stays null.
                if (!buffer.Wrapped.EndOfRowset)
				{
                    teradataBulkCopy = new TeradataBulkCopy(this, tempTable, false);
				}
			} while (rows > 0);
		}

		/// <summary>
		/// Shared batch loop for the ADO.NET writers. Each pass resets the writer, lets it write
		/// from the buffer and reads RowsWritten as that pass's count, and the loop stops when a
		/// pass writes no rows. A failed pass is replayed through insertCommand one row at a time.
		/// </summary>
		private void ProcessResourceAdoNetBatch(PipelineBufferWS buffer, IBatchReader adoBatchWriter)
		{
			int rows = 0;

			do
			{
				try
				{
					// Reset runs before every Process call, and RowsWritten is then read as the
					// count for this pass alone.
					adoBatchWriter.Reset();

                    adoBatchWriter.Process(buffer.Wrapped);

                    rows = adoBatchWriter.RowsWritten;

                    IncrementRowsWritten(rows);
				}
				catch (Exception)
				{
					rows = adoBatchWriter.RowsWritten;

                    try
                    {
                        buffer.Wrapped.CurrentRow -= rows - 1;
                    }
                    catch
                    {
                        buffer.Wrapped.CurrentRow = buffer.Wrapped.RowCount - rows;
                    }

                    int n;

                    // The replay covers up to BatchSize rows starting from the batch's first row,
                    // not only RowsWritten rows, and stops early when NextRow reports no more
                    // rows.
                    rows = BatchSize;

					for (n = 0; n < rows; n++)
					{
						// insertCommand is passed by ref, so a replacement command returned by the
						// helper is kept for the following rows and passes.
						int m = DatabaseCommands.ExecuteSingleNonQueryDbCommand(this, buffer, ref insertCommand, errorColumnIndex);

                        IncrementRowsWritten(m);

                        if (n != rows - 1)
						{
                            if (!buffer.Wrapped.NextRow())
                            {
                                break;
                            }
						}
					}

					// n counts the steps taken before a break. With three rows left after the
					// rewind, all three are replayed and n ends at 2; with one row left, n ends at
					// 0 and the loop stops. Without a break, n equals BatchSize.
					rows = n;
				}
			} while (rows > 0);
		}

		/// <summary>
		/// Batch loop for ADO.NET inserts that emit results. The writer stages each batch,
		/// _tempInsertCommand reads it back into outTableInsertResultsBuffer, and clearTempCommand
		/// empties the temp table after each non-empty pass. A failed read-back is replayed row by
		/// row through insertCommand.
		/// </summary>
		private void ProcessResourceAdoNetBatchPrime(PipelineBufferWS buffer, IBatchReader adoBatchWriter)
		{
			int rows = 0;

			do
			{
				// Reset and Process sit outside the try, so an exception while writing the batch
				// is not replayed here and leaves this method.
				adoBatchWriter.Reset();

                adoBatchWriter.Process(buffer.Wrapped);

				rows = adoBatchWriter.RowsWritten;

                // An empty pass ends the loop without running the clear.
                if (rows == 0)
				{
					break;
				}

				try
				{
                    // The staged rows are read back into outTableInsertResultsBuffer before they
                    // are counted, so a failure here counts nothing for the batch and sends it to
                    // the replay.
                    Pipeline_GetUpdatedKeys(_tempInsertCommand.ExecuteReader(), _insertedColumnMap, outTableInsertResultsBuffer);

                    IncrementRowsWritten(rows);
                }
				catch (Exception)
				{
					rows = adoBatchWriter.RowsWritten;

                    try
                    {
                        buffer.Wrapped.CurrentRow -= rows - 1;
                    }
                    catch
                    {
                        buffer.Wrapped.CurrentRow = buffer.Wrapped.RowCount - rows;
                    }

                    int i;

                    for (i = 0; i < rows; i++)
					{
                        // Each replayed row runs insertCommand as a reader, and its results go
                        // straight to the insert-results output. The reader is disposed before the
                        // cursor moves on.
                        using (DbDataReader dataReader = DatabaseCommands.ExecuteReaderDbCommand(this, buffer, ref insertCommand, errorColumnIndex))
                        {
                            Pipeline_BulkInsertResult(dataReader, _insertedColumnMap, outTableInsertResultsBuffer);
                        }

                        // Each replayed row counts as one written row, whatever the reader
                        // returned.
                        IncrementRowsWritten(1);

                        if (i != rows - 1)
						{
                            if (!buffer.Wrapped.NextRow())
                            {
                                break;
                            }
						}
					}

					// rows becomes the number of replay steps, counted as in
					// ProcessResourceAdoNetBatch. A break at the buffer's last row can therefore
					// make it 0 and end the loop after this pass's clear.
					rows = i;
				}

				// The clear runs after every non-empty pass, after either the read-back or the
				// replay.
				clearTempCommand.ExecuteNonQuery();
			} while (rows > 0);

			// The results output is ended only when the input buffer has reached end of rowset,
			// after its last pass.
			if (buffer.Wrapped.EndOfRowset)
			{
                outTableInsertResultsBuffer.SetEndOfRowset();
			}
		}

        #endregion
    }
}
