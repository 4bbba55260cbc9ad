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
        /// It chooses the insert and update forms that return changed rows when _insertOutput or
        /// _updateOutput is set, and the plain forms otherwise. Every branch sets the fields that
        /// its matching ProcessResource method reads later.
        /// </summary>
        private void InitsResourceCommands()
        {
			if (DestinationProvider.Odbc.BatchRedirect)
			{
                // The output paths load rows into a staging table and then run insert and update
                // statements that return result rows. Without outputs, the batch reader builds its
                // own buffer mappings instead.
                if (_insertOutput || _updateOutput)
                {
                    if (DestinationProvider.Odbc.IsPostgre)
                    {
                        _selectTableCommand = OdbcCommands.SetupSelectCommand(this, false);

                        _deleteCommand = DatabaseCommands.SetupDeleteFromTableCommand(this);

                        // When the mapped key columns are themselves updated, rows have to be
                        // matched through a second temporary table. That table is filled and
                        // dropped per batch by the two commands below.
                        bool isPK = FieldsMap.UpdatingPK();

                        if (HasBulkUpdateMappings)
                        {
                            if (isPK)
                            {
                                _fillTempUpdateCommand = PostrgeDatabaseCommands.SetupFillTempUpdateCommand(this);

                                _dropSecondTempTableCommand = DatabaseCommands.SetupDropTableCommand(this, DatabaseCommands.SecondTempTableSuffix);
                            }

                            if (_updateOutput)
                            {
                                _tempUpdateCommand = PostrgeDatabaseCommands.SetupBulkUpdateResultCommand(this);

                                _updateCommand = PostrgeDatabaseCommands.SetupUpdateResultCommand(this);
                            }
                            else
                            {
                                _tempUpdateCommand = PostrgeDatabaseCommands.SetupTempUpdateCommand(this);

                                _updateCommand = OdbcCommands.SetupUpdateCommand(this, false);
                            }
                        }

                        if (_insertOutput)
                        {
                            _tempInsertCommand = PostrgeDatabaseCommands.SetupTempInsertResultCommand(this, isPK);

                            _insertCommand = PostrgeDatabaseCommands.SetupInsertResultCommand(this);
                        }
                        else
                        {
                            _tempInsertCommand = PostrgeDatabaseCommands.SetupTempInsertCommand(this, isPK);

                            _insertCommand = OdbcCommands.SetupInsertCommand(this);
                        }
                    }
                    else if (DestinationProvider.Odbc.IsDB2)
                    {
                        _selectTableCommand = OdbcCommands.SetupSelectCommand(this, false);

                        _deleteCommand = DatabaseCommands.SetupDeleteFromTableCommand(this);

                        bool isPK = FieldsMap.UpdatingPK();

                        if (HasBulkUpdateMappings)
                        {
                            if (isPK)
                            {
                                _fillTempUpdateCommand = DB2DatabaseCommands.SetupFillTempUpdateCommand(this);

                                // The drop statement for DB2 is built from TempTable without its
                                // last character, with the second-table suffix added.
                                _dropSecondTempTableCommand = DatabaseCommands.SetupDropTableCommand(this, string.Empty
                                    , string.Format(DatabaseCommands.DropTableSql
                                    , TempTable.Substring(0, TempTable.Length - 1), DatabaseCommands.SecondTempTableSuffix));
                            }

                            if (_updateOutput)
                            {
                                _tempUpdateCommand = DB2DatabaseCommands.SetupBulkUpdateResultCommand(this);

                                _updateCommand = DB2DatabaseCommands.SetupUpdateResultCommand(this);
                            }
                            else
                            {
                                _tempUpdateCommand = DatabaseCommands.SetupMergeUpdateCommand(this, true, false, false);

                                _updateCommand = OdbcCommands.SetupUpdateCommand(this, false);
                            }
                        }

                        if (_insertOutput)
                        {
                            _tempInsertCommand = DB2DatabaseCommands.SetupTempInsertCommand(this, isPK, true);

                            _insertCommand = DB2DatabaseCommands.SetupInsertResultCommand(this);
                        }
                        else
                        {
                            _tempInsertCommand = DB2DatabaseCommands.SetupTempInsertCommand(this, isPK, false);

                            _insertCommand = OdbcCommands.SetupInsertCommand(this);
                        }
                    }
                }
                else
                {
                    // These derivations fill the mapping and exception state that the batch reader
                    // and the error-row cleanup read, so they must run before any batch is
                    // processed.
                    BulkDeriveBufferMappings();

                    BulkDeriveInsertedExceptions();

                    BulkDeriveUpdatedExceptions();

                    // DB2 and IBM i DB2 clear the staging table with DELETE and Teradata uses its
                    // own statement. Every other engine truncates.
                    if (DestinationProvider.Odbc.IsDB2 || DestinationProvider.Odbc.IsIBMiDB2)
                    {
                        _deleteCommandOdbc = DatabaseCommands.SetupDeleteFromTableCommand(this) as OdbcCommand;
                    }
                    else if (DestinationProvider.Odbc.IsTeradata)
                    {
                        _deleteCommandOdbc = TeradataCommands.SetupDeleteTempCommand(this) as OdbcCommand;
                    }
                    else
                    {
                        _deleteCommandOdbc = DatabaseCommands.SetupTruncateTableCommand(this) as OdbcCommand;
                    }

                    _deleteErrorCommandOdbc = DeleteErrorCommandOdbc();
                }
			}
			else if (DestinationProvider.OleDb.BatchRedirect)
			{
                if (_insertOutput || _updateOutput)
                {
                    if (DestinationProvider.OleDb.IsSqlServer)
                    {
                        _selectTableCommandOdbc = OleDbCommands.SetupSelectCommand(this, true);

                        if (_insertOutput)
                        {
                            _insertCommandOleDb = OleDbCommands.SetupSqlServerInsertResultsCommand(this);
                        }
                        else
                        {
                            _insertCommandOleDb = OleDbCommands.SetupInsertCommand(this);
                        }

                        if (_updateOutput)
                        {
                            _updateCommandOleDb = OleDbCommands.SetupSqlServerUpdateResultsCommand(this);
                        }
                        else
                        {
                            _updateCommandOleDb = OleDbCommands.SetupUpdateCommand(this, true);
                        }

                        _deleteCommandOleDb = DatabaseCommands.SetupTruncateTableCommand(this);

                        _mergeResultCommand = DatabaseCommands.SetupMergeResultCommand(this, _updateOutput);
                    }
                    else if (DestinationProvider.OleDb.IsMSDB2)
                    {
                        _selectTableCommandOdbc = OleDbCommands.SetupSelectCommand(this, false);

                        _deleteCommandOleDb = DatabaseCommands.SetupDeleteFromTableCommand(this);

                        bool isPK = FieldsMap.UpdatingPK();

                        if (HasBulkUpdateMappings)
                        {
                            if (isPK)
                            {
                                _fillTempUpdateCommand = DB2DatabaseCommands.SetupFillTempUpdateCommand(this);

                                _dropSecondTempTableCommand = DatabaseCommands.SetupDropTableCommand(this, string.Empty
                                    , string.Format(DatabaseCommands.DropTableSql
                                    , TempTable.Substring(0, TempTable.Length - 1), DatabaseCommands.SecondTempTableSuffix));
                            }

                            if (_updateOutput)
                            {
                                _tempUpdateCommand = DB2DatabaseCommands.SetupBulkUpdateResultCommand(this);

                                _updateCommand = DB2DatabaseCommands.SetupUpdateResultCommand(this);
                            }
                            else
                            {
                                _tempUpdateCommand = DatabaseCommands.SetupMergeUpdateCommand(this, true, false, false);

                                _updateCommand = OleDbCommands.SetupUpdateCommand(this, false);
                            }
                        }

                        if (_insertOutput)
                        {
                            _tempInsertCommand = DB2DatabaseCommands.SetupTempInsertCommand(this, isPK, true);

                            _insertCommand = DB2DatabaseCommands.SetupInsertResultCommand(this);
                        }
                        else
                        {
                            _tempInsertCommand = DB2DatabaseCommands.SetupTempInsertCommand(this, isPK, false);

                            _insertCommand = OleDbCommands.SetupInsertCommand(this);
                        }
                    }
                }
                else
                {
                    BulkDeriveBufferMappings();

                    BulkDeriveInsertedExceptions();

                    BulkDeriveUpdatedExceptions();

                    if (DestinationProvider.OleDb.IsMSDB2 || DestinationProvider.OleDb.IsIBMiDB2)
                    {
                        _deleteCommandOleDb = DatabaseCommands.SetupDeleteFromTableCommand(this);
                    }
                    else
                    {
                        _deleteCommandOleDb = DatabaseCommands.SetupTruncateTableCommand(this);
                    }

                    // The merge flags depend on the engine: IBM i DB2 gets the opposite first flag
                    // and its own second flag, and SQL Server gets the third.
                    _mergeCommand = DatabaseCommands.SetupMergeCommand(this
                        , !DestinationProvider.OleDb.IsIBMiDB2
                        , DestinationProvider.OleDb.IsIBMiDB2
                        , DestinationProvider.OleDb.IsSqlServer);
                }
			}
            else
            {
                if (DestinationProvider.AdoNet.IsSybase)
                {
                    _selectTableCommand = AseCommands.SetupSelectCommand(this);

                    _insertCommand = AseCommands.SetupInsertCommand(this);

                    _updateCommand = AseCommands.SetupUpdateCommand(this);

                    _deleteCommand = DatabaseCommands.SetupTruncateTableCommand(this);

                    _deleteErrorCommand = DeleteErrorCommand();
                }
                else if (DestinationProvider.AdoNet.IsSqlServer)
                {
                    _selectTableCommand = SqlServerCommands.SetupSelectCommand(this);

                    _insertCommand = SqlServerCommands.SetupInsertCommand(this
                        , _insertOutput);
                    
                    _updateCommand = SqlServerCommands.SetupUpdateCommand(this
                        , _updateOutput);
                    
                    _deleteCommand = DatabaseCommands.SetupTruncateTableCommand(this);

                    if (_insertOutput || _updateOutput)
                    {
                        _mergeResultCommand = DatabaseCommands.SetupMergeResultCommand(this
                            , _updateOutput);
                    }
                    else
                    {
                        _deleteErrorCommand = DeleteErrorCommand();
                    }
                }
                else if (DestinationProvider.AdoNet.IsOracle)
                {
                    if (_insertOutput || _updateOutput)
                    {
                        bool isPK = FieldsMap.UpdatingPK();

                        string sql;

                        if (isPK && HasBulkUpdateMappings)
                        {
                            _fillTempUpdateCommand = OracleCommands.SetupFillTempUpdateCommand(this);

                            string s = string.Format(DatabaseCommands.DropTableSql
                                , TempTable, DatabaseCommands.SecondTempTableSuffix);

                            _dropSecondTempTableCommand = DatabaseCommands.SetupDropTableCommand(this, string.Empty, s);
                        }

                        // Oracle creates its staging table for update results right away during
                        // setup. The command only creates the table and is disposed at once, and
                        // the table name and SQL text come back through out parameters.
                        using (DbCommand c = OracleCommands.SetupCreateTempUpdateResultsTableCommand(this
                            , out _tempUpdateResultTable, out sql))
                        {
                            c.ExecuteNonQuery();
                        }

                        if (_updateOutput)
                        {
                            _tempUpdateCommand = OracleCommands.SetupBulkUpdateResultCommand(this
                                , _tempUpdateResultTable, sql);
                        }
                        else
                        {
                            _updateCommand = OracleCommands.SetupBulkUpdateCommand(this);
                        }

                        _deleteTempUpdateTableCommand = DatabaseCommands.SetupTruncateTableCommand(this, _tempUpdateResultTable);

                        _deleteCommand = DatabaseCommands.SetupTruncateTableCommand(this);

                        if (_insertOutput)
                        {
                            // A new GUID names the object type and table that hold inserted
                            // results, so each run gets its own names.
                            _insertTempObject = Guid.NewGuid().ToString("D");

                            string sql2;

                            using (DbCommand c = OracleCommands.SetupCreateInsertObjectCommand(this, _insertTempObject, out sql2))
                            {
                                c.ExecuteNonQuery();
                            }

                            using (DbCommand c = OracleCommands.SetupCreateObjectTableCommand(this, _insertTempObject))
                            {
                                c.ExecuteNonQuery();
                            }

                            // The last argument says whether key columns are updated and a bulk
                            // update applies, which decides whether the second temporary table
                            // takes part.
                            _tempInsertCommand = OracleCommands.SetupInsertTempResultCommand(this, _insertTempObject, sql2, HasBulkUpdateMappings && isPK);
                        }
                        else
                        {
                            _insertCommand = OracleCommands.SetupBulkInsertCommand(this, HasBulkUpdateMappings && isPK);
                        }

                        _selectTableOracleCommand = OracleCommands.SetupSelectCommand(this);

                        if (_updateOutput)
                        {
                            // A second update-result table, separate from _tempUpdateResultTable,
                            // collects the rows returned to the output. It is truncated per batch
                            // by _deleteResultUpdateTableCommand.
                            using (DbCommand c = OracleCommands.SetupCreateTempUpdateResultsTableCommand(this
                                , out _resultUpdateTable, out sql))
                            {
                                c.ExecuteNonQuery();
                            }

                            _deleteResultUpdateTableCommand = DatabaseCommands.SetupTruncateTableCommand(this, _resultUpdateTable);

                            _updateResultsCommand = OracleCommands.SetupUpdateResultCommand(this
                                , _resultUpdateTable, sql);
                        }
                        else
                        {
                            _updateResultsCommand = OracleCommands.SetupUpdateCommand(this);
                        }

                        if (_insertOutput)
                        {
                            _insertResultsCommand = OracleCommands.SetupInsertResultCommand(this);
                        }
                        else
                        {
                            _insertResultsCommand = OracleCommands.SetupInsertCommand(this);
                        }
                    }
                    else
                    {
                        _selectTableCommand = OracleCommands.SetupSelectCommand(this);

                        _insertCommand = OracleCommands.SetupInsertCommand(this);

                        _updateCommand = OracleCommands.SetupUpdateCommand(this);

                        _deleteCommand = DatabaseCommands.SetupTruncateTableCommand(this);

                        _deleteErrorCommand = DeleteErrorCommand();
                    }
                }
                else if (DestinationProvider.AdoNet.IsDB2)
                {
                    if (_insertOutput || _updateOutput)
                    {
                        _selectTableCommand = DB2DatabaseCommands.SetupSelectCommand(this);
                        _deleteCommand = DatabaseCommands.SetupDeleteFromTableCommand(this);

                        bool isPK = FieldsMap.UpdatingPK();

                        if (HasBulkUpdateMappings)
                        {
                            if (isPK)
                            {
                                _fillTempUpdateCommand = DB2DatabaseCommands.SetupFillTempUpdateCommand(this);

                                _dropSecondTempTableCommand = DatabaseCommands.SetupDropTableCommand(this, string.Empty
                                    , string.Format(DatabaseCommands.DropTableSql
                                    , TempTable.Substring(0, TempTable.Length - 1), DatabaseCommands.SecondTempTableSuffix));
                            }

                            if (_updateOutput)
                            {
                                _tempUpdateCommand = DB2DatabaseCommands.SetupBulkUpdateResultCommand(this);

                                _updateCommand = DB2DatabaseCommands.SetupUpdateResultCommand(this);
                            }
                            else
                            {
                                _tempUpdateCommand = DatabaseCommands.SetupMergeUpdateCommand(this, true, false, false);

                                _updateCommand = DB2DatabaseCommands.SetupUpdateCommand(this);
                            }
                        }

                        if (_insertOutput)
                        {
                            _tempInsertCommand = DB2DatabaseCommands.SetupTempInsertCommand(this, isPK, true);

                            _insertCommand = DB2DatabaseCommands.SetupInsertResultCommand(this);
                        }
                        else
                        {
                            _tempInsertCommand = DB2DatabaseCommands.SetupTempInsertCommand(this, isPK, false);

                            _insertCommand = DB2DatabaseCommands.SetupInsertCommand(this);
                        }
                    }
                    else
                    {
                        _selectTableCommand = DB2DatabaseCommands.SetupSelectCommand(this);

                        _insertCommand = DB2DatabaseCommands.SetupInsertCommand(this);

                        _updateCommand = DB2DatabaseCommands.SetupUpdateCommand(this);

                        _deleteCommand = DatabaseCommands.SetupDeleteFromTableCommand(this);

                        _deleteErrorCommand = DeleteErrorCommand();
                    }
                }
                else if (DestinationProvider.AdoNet.IsInformix)
                {
                    _selectTableCommand = IfxDatabaseCommands.SetupSelectCommand(this);

                    _insertCommand = IfxDatabaseCommands.SetupInsertCommand(this);

                    _updateCommand = IfxDatabaseCommands.SetupUpdateCommand(this);

                    _deleteCommand = DatabaseCommands.SetupDeleteFromTableCommand(this);

                    _deleteErrorCommand = DeleteErrorCommand();
                }
                else if (DestinationProvider.AdoNet.IsPostgre)
                {
                    // PostgreSQL column types are read once from the target table before any
                    // command is built.
                    _columnTypes = PostrgeDatabaseCommands.GetColumnTypes(_conn, Table);

                    _selectTableCommand = PostrgeDatabaseCommands.SetupSelectCommand(this);

                    _deleteCommand = DatabaseCommands.SetupDeleteFromTableCommand(this);

                    if (_insertOutput || _updateOutput)
                    {
                        bool isPK = FieldsMap.UpdatingPK();

                        if (HasBulkUpdateMappings)
                        {
                            if (isPK)
                            {
                                _fillTempUpdateCommand = PostrgeDatabaseCommands.SetupFillTempUpdateCommand(this);

                                _dropSecondTempTableCommand = DatabaseCommands.SetupDropTableCommand(this
                                    , DatabaseCommands.SecondTempTableSuffix);
                            }

                            if (_updateOutput)
                            {
                                _tempUpdateCommand = PostrgeDatabaseCommands.SetupBulkUpdateResultCommand(this);

                                _updateCommand = PostrgeDatabaseCommands.SetupUpdateResultCommand(this);
                            }
                            else
                            {
                                _tempUpdateCommand = PostrgeDatabaseCommands.SetupTempUpdateCommand(this);

                                _updateCommand = PostrgeDatabaseCommands.SetupUpdateCommand(this);
                            }
                        }

                        if (_insertOutput)
                        {
                            _tempInsertCommand = PostrgeDatabaseCommands.SetupTempInsertResultCommand(this, isPK);

                            _insertCommand = PostrgeDatabaseCommands.SetupInsertResultCommand(this);
                        }
                        else
                        {
                            _tempInsertCommand = PostrgeDatabaseCommands.SetupTempInsertCommand(this, isPK);

                            _insertCommand = PostrgeDatabaseCommands.SetupInsertCommand(this);
                        }
                    }
                    else
                    {
                        _insertCommand = PostrgeDatabaseCommands.SetupInsertCommand(this);

                        _updateCommand = PostrgeDatabaseCommands.SetupUpdateCommand(this);

                        _deleteErrorCommand = DeleteErrorCommand();
                    }
                }
            }
        }

        /// <summary>
        /// Sets up the commands for the bulk-copy path on SQL Server. The plain fast-load path
        /// applies only without outputs and without accepting duplicates. Otherwise the staged rows
        /// are merged with commands that return results.
        /// </summary>
        private void InitdResourceCommands()
        {
			if (DestinationProvider.Odbc.IsSqlServer)
			{
				// Over ODBC, a SQL Server destination with outputs or duplicate acceptance gets no
				// commands here.
				if (!_insertOutput && !_updateOutput && !_acceptDupes)
				{
					BulkDeriveBufferMappings();

					BulkDeriveInsertedExceptions();

					BulkDeriveUpdatedExceptions();

					_fastLoadCommandOdbc = SqlServerCommands.SetupCopyInsertedBatch(_conn, MappedColumns, MappedColumnWidths) as OdbcCommand;

					_deleteCommandOdbc = DatabaseCommands.SetupTruncateTableCommand(this) as OdbcCommand;

					_deleteErrorCommandOdbc = DeleteErrorCommandOdbc();
				}
			}
			else if (DestinationProvider.OleDb.IsSqlServer)
			{
                if (_insertOutput || _updateOutput || _acceptDupes)
                {
                    _selectTableCommandOdbc = OleDbCommands.SetupSelectCommand(this, true);

                    if (_insertOutput)
                    {
                        _insertCommandOleDb = OleDbCommands.SetupSqlServerInsertResultsCommand(this);
                    }
                    else
                    {
                        _insertCommandOleDb = OleDbCommands.SetupInsertCommand(this);
                    }

                    if (_updateOutput)
                    {
                        _updateCommandOleDb = OleDbCommands.SetupSqlServerUpdateResultsCommand(this);
                    }
                    else
                    {
                        _updateCommandOleDb = OleDbCommands.SetupUpdateCommand(this, true);
                    }

                    _fastLoadCommandOleDb = SqlServerCommands.SetupCopyInsertedBatch(_conn, MappedColumns, MappedColumnWidths);

                    _deleteCommandOleDb = DatabaseCommands.SetupTruncateTableCommand(this);

                    _mergeResultCommand = DatabaseCommands.SetupMergeResultCommand(this, _updateOutput);
                }
                else
                {
                    BulkDeriveBufferMappings();

                    BulkDeriveInsertedExceptions();

                    BulkDeriveUpdatedExceptions();

                    _fastLoadCommandOleDb = SqlServerCommands.SetupCopyInsertedBatch(_conn, MappedColumns, MappedColumnWidths);

                    _deleteCommandOleDb = DatabaseCommands.SetupTruncateTableCommand(this);

                    _mergeCommand = DatabaseCommands.SetupMergeCommand(this
                        , !DestinationProvider.OleDb.IsIBMiDB2
                        , DestinationProvider.OleDb.IsIBMiDB2
                        , DestinationProvider.OleDb.IsSqlServer);
                }
            }
			else if (DestinationProvider.AdoNet.IsSqlServer)
			{
				_selectTableCommand = SqlServerCommands.SetupSelectCommand(this);

				_insertCommand = SqlServerCommands.SetupInsertCommand(this
                    , _insertOutput);

				_updateCommand = SqlServerCommands.SetupUpdateCommand(this
                    , _updateOutput);

				_fastLoadCommand = SqlServerCommands.SetupCopyInsertedBatch(_conn, MappedColumns, MappedColumnWidths);

				_deleteCommand = DatabaseCommands.SetupTruncateTableCommand(this);

                if (_insertOutput || _updateOutput || _acceptDupes)
                {
                    _mergeResultCommand = DatabaseCommands.SetupMergeResultCommand(this
                        , _updateOutput);
                }
                else
                {
                    _deleteErrorCommand = DeleteErrorCommand();
                }
			}
		}

		/// <summary>
		/// Sends one input buffer to the batch processor for the configured provider. A provider
		/// that matches no branch has its rows ignored.
		/// </summary>
		private void ProcessResource(PipelineBufferWS buffer)
		{
			if (DestinationProvider.OleDb.BatchRedirect)
			{
				ProcessResourceOleDbBatchRedirect(buffer);
			}
			else if (DestinationProvider.Odbc.BatchRedirect)
			{
                if (DestinationProvider.Odbc.IsTeradata)
				{
					ProcessResourceOdbcTeradataBatchRedirect(buffer);
				}
				else
				{
					ProcessResourceOdbcBatchRedirect(buffer);
				}
			}
			else if (DestinationProvider.AdoNet.IsSybase)
			{
				ProcessResourceAdoNetBatch(buffer, _aseBatchWriter);
			}
			else if (DestinationProvider.AdoNet.IsSqlServer)
			{
				ProcessResourceAdoNetBatch(buffer, _sqlBatchWriter);
			}
			else if (DestinationProvider.AdoNet.IsOracle)
			{
				ProcessResourceAdoNetBatch(buffer, _orclBatchWriter as OracleBatchWriter);
			}
            else if (DestinationProvider.AdoNet.IsPostgre)
            {
                ProcessResourceAdoNetBatch(buffer, _pstgrBatchWriter);
            }
		}

		/// <summary>
		/// Output-producing variant: each batch is staged first, then result rows are read back.
		/// Sybase, Informix and Teradata have no branch here.
		/// </summary>
		private void ProcessResourcePrime(PipelineBufferWS buffer)
		{
			if (DestinationProvider.AdoNet.IsSqlServer)
			{
				ProcessResourceAdoNetBatchPrime(buffer, _sqlBatchWriter);
			}
            else if (DestinationProvider.OleDb.IsSqlServer)
            {
                ProcessResourceOleDbPrime(buffer);
            }
			else if (DestinationProvider.AdoNet.IsOracle)
			{
				ProcessResourceOrclPrime(buffer, _orclBatchWriter as OracleBatchWriter);
			}
            else if (DestinationProvider.AdoNet.IsPostgre)
            {
                ProcessResourceAdoNetBatchPrime(buffer, _pstgrBatchWriter);
            }
            else if (DestinationProvider.Odbc.IsPostgre)
            {
                ProcessResourceOdbcPrime(buffer);
            }
            else if (DestinationProvider.AdoNet.IsDB2)
            {
                ProcessResourceDB2BatchPrime(buffer, _db2BatchWriter);
            }
            else if (DestinationProvider.OleDb.IsMSDB2)
            {
                ProcessResourceOleDbPrime(buffer);
            }
            else if (DestinationProvider.Odbc.IsDB2)
            {
                ProcessResourceOdbcPrime(buffer);
            }
        }

		private void ProcessResourceDeprecated(PipelineBufferWS buffer)
		{
			if (DestinationProvider.OleDb.BatchRedirect)
			{
				ProcessResourceOleDbBatchRedirectDeprecated(buffer);
			}
			else if (DestinationProvider.Odbc.BatchRedirect)
			{
                if (DestinationProvider.Odbc.IsTeradata)
				{
					ProcessResourceOdbcTeradataBatchRedirectDeprecated(buffer);
				}
				else
				{
					ProcessResourceOdbcBatchRedirectDeprecated(buffer);
				}
			}
			else if (DestinationProvider.AdoNet.IsSybase)
			{
				ProcessResourceAdoNetBatchDeprecated(buffer, _aseBatchWriter);
			}
			else if (DestinationProvider.AdoNet.IsSqlServer)
			{
				ProcessResourceAdoNetBatchDeprecated(buffer, _sqlBatchWriter);
			}
			else if (DestinationProvider.AdoNet.IsOracle)
			{
				ProcessResourceAdoNetBatchDeprecated(buffer, _orclBatchWriter as OracleBatchWriter);
			}
            else if (DestinationProvider.AdoNet.IsPostgre)
            {
                ProcessResourceAdoNetBatchDeprecated(buffer, _pstgrBatchWriter);
            }
            else if (DestinationProvider.AdoNet.IsDB2)
            {
                ProcessResourceDB2BatchDeprecated(buffer, _db2BatchWriter);
            }
            else if (DestinationProvider.AdoNet.IsInformix)
            {
                ProcessResourceDB2BatchDeprecated(buffer, _iftxBatchWriter);
            }
        }

		private void ProcessResourcePrimeDeprecated(PipelineBufferWS buffer)
		{
			if (DestinationProvider.AdoNet.IsSqlServer)
			{
				ProcessResourceAdoNetBatchPrimeDeprecated(buffer, _sqlBatchWriter);
			}
			else if (DestinationProvider.OleDb.IsSqlServer)
			{
				ProcessResourceOleDbPrimeDeprecated(buffer);
			}
            else if (DestinationProvider.AdoNet.IsOracle)
            {
                ProcessResourceOrclPrimeDeprecated(buffer, _orclBatchWriter as OracleBatchWriter);
            }
            else if (DestinationProvider.AdoNet.IsPostgre)
            {
                ProcessResourceAdoNetBatchPrimeDeprecated(buffer, _pstgrBatchWriter);
            }
            else if (DestinationProvider.Odbc.IsPostgre)
            {
                ProcessResourceOdbcPrimeDeprecated(buffer);
            }
            else if (DestinationProvider.AdoNet.IsDB2)
            {
                ProcessResourceDB2BatchPrimeDeprecated(buffer, _db2BatchWriter);
            }
            else if (DestinationProvider.OleDb.IsMSDB2)
            {
                ProcessResourceOleDbPrimeDeprecated(buffer);
            }
            else if (DestinationProvider.Odbc.IsDB2)
            {
                ProcessResourceOdbcPrimeDeprecated(buffer);
            }
        }

        private void ProcessResourceEx(PipelineBufferWS buffer)
        {
            if (DestinationProvider.OleDb.BatchRedirect)
            {
                ProcessResourceOleDbBatchRedirectEx(buffer);
            }
            else if (DestinationProvider.Odbc.BatchRedirect)
            {
                if (DestinationProvider.Odbc.IsTeradata)
                {
                    ProcessResourceOdbcTeradataBatchRedirectEx(buffer);
                }
                else
                {
                    ProcessResourceOdbcBatchRedirectEx(buffer);
                }
            }
            else if (DestinationProvider.AdoNet.IsSybase)
            {
                ProcessResourceAdoNetBatchEx(buffer, _aseBatchWriter);
            }
            else if (DestinationProvider.AdoNet.IsSqlServer)
            {
                ProcessResourceAdoNetBatchEx(buffer, _sqlBatchWriter);
            }
            else if (DestinationProvider.AdoNet.IsOracle)
            {
                ProcessResourceAdoNetBatchEx(buffer, _orclBatchWriter as OracleBatchWriter);
            }
            else if (DestinationProvider.AdoNet.IsPostgre)
            {
                ProcessResourceAdoNetBatchEx(buffer, _pstgrBatchWriter);
            }
            else if (DestinationProvider.AdoNet.IsDB2)
            {
                ProcessResourceDB2BatchEx(buffer, _db2BatchWriter);
            }
            else if (DestinationProvider.AdoNet.IsInformix)
            {
                ProcessResourceDB2BatchEx(buffer, _iftxBatchWriter);
            }
        }

        private void ProcessResourcePrimeEx(PipelineBufferWS buffer)
        {
            if (DestinationProvider.AdoNet.IsSqlServer)
            {
                ProcessResourceAdoNetBatchPrimeEx(buffer, _sqlBatchWriter);
            }
            else if (DestinationProvider.OleDb.IsSqlServer)
            {
                ProcessResourceOleDbPrimeEx(buffer);
            }
            else if (DestinationProvider.AdoNet.IsOracle)
            {
                ProcessResourceOrclPrimeEx(buffer, _orclBatchWriter as OracleBatchWriter);
            }
            else if (DestinationProvider.AdoNet.IsPostgre)
            {
                ProcessResourceAdoNetBatchPrimeEx(buffer, _pstgrBatchWriter);
            }
            else if (DestinationProvider.Odbc.IsPostgre)
            {
                ProcessResourceOdbcPrimeEx(buffer);
            }
            else if (DestinationProvider.AdoNet.IsDB2)
            {
                ProcessResourceDB2BatchPrimeEx(buffer, _db2BatchWriter);
            }
            else if (DestinationProvider.OleDb.IsMSDB2)
            {
                ProcessResourceOleDbPrimeEx(buffer);
            }
            else if (DestinationProvider.Odbc.IsDB2)
            {
                ProcessResourceOdbcPrimeEx(buffer);
            }
        }

        private void ProcessResourceSpecific(PipelineBufferWS buffer)
        {
            if (DestinationProvider.OleDb.BatchRedirect)
            {
                ProcessResourceOleDbBatchRedirectSpecific(buffer, false);
            }
            else if (DestinationProvider.Odbc.BatchRedirect)
            {
                if (DestinationProvider.Odbc.IsTeradata)
                {
                    ProcessResourceOdbcTeradataBatchRedirectSpecific(buffer);
                }
                else
                {
                    ProcessResourceOdbcBatchRedirectSpecific(buffer, false);
                }
            }
            else if (DestinationProvider.AdoNet.IsSybase)
            {
                ProcessResourceAdoNetBatchSpecific(buffer, _aseBatchWriter, false);
            }
            else if (DestinationProvider.AdoNet.IsSqlServer)
            {
                ProcessResourceAdoNetBatchSpecific(buffer, _sqlBatchWriter, false);
            }
            else if (DestinationProvider.AdoNet.IsOracle)
            {
                ProcessResourceAdoNetBatchSpecific(buffer, _orclBatchWriter as OracleBatchWriter, false);
            }
            else if (DestinationProvider.AdoNet.IsPostgre)
            {
                ProcessResourceAdoNetBatchSpecific(buffer, _pstgrBatchWriter, false);
            }
            else if (DestinationProvider.AdoNet.IsDB2)
            {
                ProcessResourceDB2BatchSpecific(buffer, _db2BatchWriter);
            }
            else if (DestinationProvider.AdoNet.IsInformix)
            {
                ProcessResourceDB2BatchSpecific(buffer, _iftxBatchWriter);
            }
        }

        private void ProcessResourcePrimeSpecific(PipelineBufferWS buffer)
        {
            if (DestinationProvider.AdoNet.IsSqlServer)
            {
                ProcessResourceAdoNetBatchPrimeSpecific(buffer, _sqlBatchWriter, false);
            }
            else if (DestinationProvider.OleDb.IsSqlServer)
            {
                ProcessResourceOleDbPrimeSpecific(buffer, false);
            }
            else if (DestinationProvider.AdoNet.IsOracle)
            {
                ProcessResourceOrclPrimeSpecific(buffer, _orclBatchWriter as OracleBatchWriter);
            }
            else if (DestinationProvider.AdoNet.IsPostgre)
            {
                ProcessResourcePostgreBatchPrimeSpecific(buffer, _pstgrBatchWriter);
            }
            else if (DestinationProvider.Odbc.IsPostgre)
            {
                ProcessResourceOdbcPrimeSpecific(buffer);
            }
            else if (DestinationProvider.AdoNet.IsDB2)
            {
                ProcessResourceDB2BatchPrimeSpecific(buffer, _db2BatchWriter);
            }
            else if (DestinationProvider.OleDb.IsMSDB2)
            {
                ProcessResourceOleDbDB2PrimeSpecific(buffer);
            }
            else if (DestinationProvider.Odbc.IsDB2)
            {
                ProcessResourceOdbcPrimeSpecific(buffer);
            }
        }

		/// <summary>
		/// Completes SQL Server processing with the final flag set. Engine-wide cleanup runs only
		/// once the input reports its last rowset.
		/// </summary>
		private void ProcessResourceSpecificEnd(PipelineBufferWS buffer)
		{
			if (DestinationProvider.OleDb.IsSqlServer)
			{
				ProcessResourceOleDbBatchRedirectSpecific(buffer, true);
			}
			else if (DestinationProvider.Odbc.IsSqlServer)
			{
				ProcessResourceOdbcBatchRedirectSpecific(buffer, true);
			}
			else if (DestinationProvider.AdoNet.IsSqlServer)
			{
				ProcessResourceAdoNetBatchSpecific(buffer, _sqlBatchWriter, true);
			}

            if (buffer.Wrapped.EndOfRowset)
			{
				EndProcessSpecificResource();
			}
		}

		private void ProcessResourceSpecificEndPrime(PipelineBufferWS buffer)
		{
			if (DestinationProvider.AdoNet.IsSqlServer)
			{
				ProcessResourceAdoNetBatchPrimeSpecific(buffer, _sqlBatchWriter, true);
			}
			else if (DestinationProvider.OleDb.IsSqlServer)
			{
                ProcessResourceOleDbPrimeSpecific(buffer, true);
            }
		}

        /// <summary>
        /// Writes the buffer in batches through the OLE DB reader. A failed batch is replayed row
        /// by row from its first row so that bad rows go to error handling and good rows are still
        /// written.
        /// </summary>
        private void ProcessResourceOleDbBatchRedirect(PipelineBufferWS buffer)
		{
			int rows = 0;

			do
			{
				try
				{
                    _oleDbBatchReader.InsertBatch(buffer);

                    rows = _oleDbBatchReader.ProcessedRows;

                    IncrementRowsWritten(rows);
				}
				catch (Exception)
				{
                    rows = _oleDbBatchReader.ProcessedRows;

                    try
                    {
                        // Rewind to the first row of the failed batch: after a batch the cursor
                        // sits on its last row, so moving back rows - 1 lands on the first. With
                        // 500 rows read and the cursor on row 999, it moves to row 500.
                        buffer.Wrapped.CurrentRow -= rows - 1;
                    }
                    catch
                    {
                        // If the relative move is rejected, assume the failed batch was the tail
                        // of the buffer. With 1000 rows and 300 read, the cursor is set to row
                        // 700.
                        buffer.Wrapped.CurrentRow = buffer.Wrapped.RowCount - rows;
                    }

                    // Replay the failed batch one row at a time so that only the rows that really
                    // fail go to the error handler and the rest are still written.
                    for (int i = 0; i < rows; i++)
					{
						int n = DatabaseCommands.ExecuteSingleNonQueryDbCommand(this, buffer, ref _insertCommandOleDb, _errorDataHandler);

                        IncrementRowsWritten(n);

                        // The cursor already sits on the first row of the batch, so it advances
                        // only between rows. Advancing after the last row would skip the first row
                        // of the next batch.
                        if (i != rows - 1)
						{
							buffer.Wrapped.NextRow();
						}
					}
				}
			} while (rows > 0);
		}

		/// <summary>
		/// OLE DB batch path that stages each batch, runs the result-returning insert and merge,
		/// and passes the returned rows to the output.
		/// </summary>
		private void ProcessResourceOleDbPrime(PipelineBufferWS buffer)
		{
            int rows = 0;

            do
            {
                try
                {
                    _oleDbBatchReader.InsertBatch(buffer);

                    rows = _oleDbBatchReader.ProcessedRows;

                    // An empty batch means the buffer is used up. Leaving here also skips the
                    // truncate of the staging table and the result query for that batch.
                    if (rows == 0)
                    {
                    	break;
                    }

                    // Result rows are read from the staging data before the rows are counted, so a
                    // failure while reading results also sends the whole batch to row-by-row
                    // replay.
                    ProcessInsertResults(_tempInsertCommand.ExecuteReader(), _updateOutputCommand, _resultCommand);

                    IncrementRowsWritten(rows);
                }
                catch (Exception)
                {
                    rows = _oleDbBatchReader.ProcessedRows;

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
                        // Each replayed row runs a command that returns its result row. The reader
                        // is disposed before the next row runs, because the connection may allow
                        // only one open reader at a time.
                        using (DbDataReader dataReader = DatabaseCommands.ExecuteReaderDbCommand(this, buffer, ref _insertCommandOleDb, _errorDataHandler))
                        {
                            ProcessSingleInsertResults(dataReader, _updateOutputCommand, _resultCommand);
                        }

                        IncrementRowsWritten(1);

                        if (i != rows - 1)
                        {
                            buffer.Wrapped.NextRow();
                        }
                    }
                }

                // Clear the staging table after every batch, whether it succeeded or was replayed,
                // so rows from this batch are not joined again with the next batch.
                _deleteCommandOleDb.ExecuteNonQuery();
            } while (rows > 0);

            // The result output is closed only after the input buffer reports its last rowset.
            // Closing it earlier would cut off results from later buffers.
            if (buffer.Wrapped.EndOfRowset)
            {
                _resultCommand.SetEndOfRowset();
            }
        }

		/// <summary>
		/// ODBC batch path with row-by-row replay on failure. Rows counted through BatchRowsRead
		/// set both the rewind and the replay length.
		/// </summary>
		private void ProcessResourceOdbcBatchRedirect(PipelineBufferWS buffer)
		{
			int rows = 0;

			do
			{
				try
				{
					rows = _odbcBatchReader.ProcessBatch(buffer.Wrapped);

					IncrementRowsWritten(rows);
				}
				catch (Exception)
				{
                    // On failure, the number of rows the reader consumed sets both how far back to
                    // rewind and how many rows to replay one by one.
                    rows = _odbcBatchReader.BatchRowsRead;

                    try
                    {
                        buffer.Wrapped.CurrentRow -= rows - 1;
                    }
                    catch
                    {
                        buffer.Wrapped.CurrentRow = buffer.Wrapped.RowCount - rows;
                    }

                    // The previous culture is kept only when it is swapped, so a null value means
                    // there is nothing to restore.
                    CultureInfo ci = null;

                    if (DestinationProvider.Odbc.IsPostgre)
                    {
                        ci = Thread.CurrentThread.CurrentCulture;
                        // PostgreSQL over ODBC gets values formatted with the invariant culture
                        // during the single-row replay, so decimal separators and dates do not
                        // depend on the thread's locale.
                        Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
                    }

                    for (int i = 0; i < rows; i++)
					{
                        // The helper may replace the command through its ref parameter, so a local
                        // of the base type is passed and the result is cast back to the ODBC
                        // field.
                        DbCommand dbCommand = _insertCommandOdbc;

                        int n = DatabaseCommands.ExecuteSingleNonQueryDbCommand(this, buffer, ref dbCommand, _errorDataHandler);

                        _insertCommandOdbc = dbCommand as OdbcCommand;

                        IncrementRowsWritten(n);

                        if (i != rows - 1)
						{
							buffer.Wrapped.NextRow();
						}
					}

                    // The culture is restored only after the loop ends normally. An exception
                    // inside the loop leaves the invariant culture set on this thread.
                    if (ci != null)
                    {
                        Thread.CurrentThread.CurrentCulture = ci;
                    }
                }
			} while (rows > 0);
		}

		/// <summary>
		/// Teradata stages each batch through a bulk copy into a temporary table and then inserts
		/// the staged rows into the target with a single statement.
		/// </summary>
		private void ProcessResourceOdbcTeradataBatchRedirect(PipelineBufferWS buffer)
		{
			int rows = 0;

			do
			{
				try
				{
					// The count is reset before each batch so that the catch block sees only the
					// rows sent in the current batch.
					rows = 0;

					// Rows are sent one at a time to the bulk copy, up to BatchSize, and each row
					// is counted as written when it is sent, before the staging insert has run.
					while (rows < BatchSize)
					{
                        if (!buffer.Wrapped.NextRow())
                        {
                            break;
                        }

                        _teradataBatchCopy.SendRow(buffer.Wrapped);

                        IncrementRowsWritten(1);

						rows++;
					}

					// Disposing the bulk copy completes the transfer into the staging table. The
					// field is then nulled so a later pass does not dispose it again.
					if (_teradataBatchCopy != null)
					{
						_teradataBatchCopy.Dispose();
					}

					_teradataBatchCopy = null;

					// With no rows sent the loop ends here, which also skips the delete and the
					// creation of a new bulk copy below.
					if (rows == 0)
					{
						break;
					}

					// Move the staged rows into the target table. If this fails, the rows are
					// replayed one by one, although they were already counted as written when
					// sent.
					using (DbCommand dbCommand = TeradataCommands.SetupTempInsertCommand(this))
					{
						dbCommand.ExecuteNonQuery();
					}
				}
				catch (Exception)
				{
					try
					{
						buffer.Wrapped.CurrentRow -= rows - 1;
					}
					catch
					{
						buffer.Wrapped.CurrentRow = buffer.Wrapped.RowCount - rows;
					}

					CultureInfo ci = null;

					if (DestinationProvider.Odbc.IsPostgre)
					{
						ci = Thread.CurrentThread.CurrentCulture;
						Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
					}

					for (int i = 0; i < rows; i++)
					{
                        DbCommand dbCommand = _insertCommandOdbc;

                        int n = DatabaseCommands.ExecuteSingleNonQueryDbCommand(this, buffer, ref dbCommand, _errorDataHandler);

                        _insertCommandOdbc = dbCommand as OdbcCommand;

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

                // The staging table is cleared after every batch, so a replayed batch does not
                // leave its rows behind for the next insert.
                _deleteCommandOdbc.ExecuteNonQuery();

                // A fresh bulk copy is opened only while more rows may follow, so nothing is left
                // open after the final rowset.
                if (!buffer.Wrapped.EndOfRowset)
				{
                    _teradataBatchCopy = new TeradataBulkCopy(this, MappedColumns, false);
				}
			} while (rows > 0);
		}

		/// <summary>
		/// ADO.NET batch path shared by Sybase, SQL Server, Oracle and PostgreSQL. The writer
		/// consumes rows from the buffer and RowsWritten reports what it took.
		/// </summary>
		private void ProcessResourceAdoNetBatch(PipelineBufferWS buffer, IBatchReader adoBatchWriter)
		{
			int rows = 0;

			do
			{
				try
				{
					// The writer's counters are reset so that RowsWritten describes only this
					// batch when the catch block rewinds.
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

                    // The replay runs up to a full BatchSize of rows from the rewound position,
                    // not just the rows the writer counted, and it stops early when the buffer has
                    // no more rows.
                    rows = BatchSize;

					for (n = 0; n < rows; n++)
					{
						int m = DatabaseCommands.ExecuteSingleNonQueryDbCommand(this, buffer, ref _insertCommand, _errorDataHandler);

                        IncrementRowsWritten(m);

                        if (n != rows - 1)
						{
                            // NextRow returns false at the end of the buffer. Stopping there keeps
                            // the replay from running past the last row.
                            if (!buffer.Wrapped.NextRow())
                            {
                                break;
                            }
						}
					}

					// The loop continues only if the replay handled at least one row.
					rows = n;
				}
			} while (rows > 0);
		}

		/// <summary>
		/// ADO.NET path with outputs: a batch is staged, moved into the target, and its result rows
		/// are sent to the update and result outputs.
		/// </summary>
		private void ProcessResourceAdoNetBatchPrime(PipelineBufferWS buffer, IBatchReader adoBatchWriter)
		{
			int rows = 0;

			do
			{
				// Unlike the non-output path, the bulk write runs outside the try, so a failure
				// while writing into the staging table is not replayed here and goes to the
				// caller.
				adoBatchWriter.Reset();

                adoBatchWriter.Process(buffer.Wrapped);

				rows = adoBatchWriter.RowsWritten;

                if (rows == 0)
				{
					break;
				}

				try
				{
                    // The temp-insert command moves staged rows into the target and returns result
                    // rows, which are split between the update output and the result output.
                    ProcessInsertResults(_tempInsertCommand.ExecuteReader(), _updateOutputCommand, _resultCommand);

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
                        using (DbDataReader dataReader = DatabaseCommands.ExecuteReaderDbCommand(this, buffer, ref _insertCommand, _errorDataHandler))
                        {
                            ProcessSingleInsertResults(dataReader, _updateOutputCommand, _resultCommand);
                        }

                        IncrementRowsWritten(1);

                        if (i != rows - 1)
						{
                            if (!buffer.Wrapped.NextRow())
                            {
                                break;
                            }
						}
					}

					// The number of rows actually replayed controls whether the loop goes on. It
					// is zero only if the writer had written no rows.
					rows = i;
				}

				// Clear the staging table after each batch so that the next batch starts empty.
				_deleteCommand.ExecuteNonQuery();
			} while (rows > 0);

			if (buffer.Wrapped.EndOfRowset)
			{
                // The result output is marked ended only once the input has reached end of rowset.
                _resultCommand.SetEndOfRowset();
			}
		}

        #endregion
    }
}
