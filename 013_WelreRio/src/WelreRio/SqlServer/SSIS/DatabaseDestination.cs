/*
 * Part of a data-flow destination adapter for SSIS that writes pipeline rows to a database. This
 * part holds the adapter's run state and builds the insert, update and delete commands for the
 * connection kind that databaseRecognize reports. Each Setup...Commands method checks ODBC batch
 * redirect first, then OLE DB batch redirect, then the ADO.NET kinds, and takes commands from
 * provider-specific factory classes. It picks result-returning variants when the matching IsEmit
 * flag is set. The three methods write shared fields such as clearTempCommand, so
 * databaseRecognize, the IsEmit flags, connection and Table must be ready first, and a later call
 * can replace an earlier one's command.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data.Common;
using System.Data.Odbc;
using System.Data.OleDb;
using System.Threading;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;

namespace WelreRio.SqlServer.SSIS
{
	[DtsPipelineComponent(ComponentType = ComponentType.DestinationAdapter, IconResource = "Database.Destination.Icon.ico", UITypeName = "WelreRio.SqlServer.SSIS.DatabaseDestinationUI, WelreRio.SSISPlus.UI.2014, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea", LocalizationType = typeof(DatabaseDestination))]
	[EditorBrowsable(EditorBrowsableState.Never)]
	[System.Runtime.InteropServices.ComVisible(false)]
	public partial class DatabaseDestination : PipelineComponentEx, ITableNamesProvider
	{
		public DatabaseDestination.DynamicLogging DynamicLog;

		private string sqlText = string.Empty;

		/// <summary>
		/// Created once in the instance constructor and bound to this component.
		/// </summary>
		private ComponentHelper componentHelper;

		private DbConnection connection;

		private OdbcDatabaseWriter odbcWriter = new OdbcDatabaseWriter();

		private List<string> listInputColumn;

		private Dictionary<string, int> mapInputColumnIndex;

		private Dictionary<string, int> mapColumnNames;

		private List<string> keyColumns;

		private int errorColumnIndex;

		private DbCommand auxCommandA;

		private DbCommand auxCommandB;

		private string tempTable;

		private string auxTableName;

		private DatabaseDestinationMappings executionMappings;

		private DatabaseRecognize databaseRecognize;

		private Dictionary<string, string> _columnTypes;

		private Dictionary<string, string> _name4Identity;

		private Dictionary<string, IDTSInputColumn100> DicNameInput;

		private OleDbBulkCopy oleDbBulkCopy;

		private DbCommand oleDbInsertCommand;

		private DbCommand oleDbUpdateCommand;

		private DbCommand oleDbDeleteCommand;

		private DbCommand oleDbSelectCommand;

		private DbCommand oleDbClearTempCommand;

		private DbCommand oleDbMergeUpdateCommand;

		private DbCommand oleDbMergeDeleteCommand;

		private DbCommand oleDbAuxCommand2;

		private DbCommand oleDbAuxCommand3;

		private OdbcCommand odbcInsertCommand;

		private OdbcCommand odbcUpdateCommand;

		private OdbcCommand odbcDeleteCommand;

		private OdbcCommand odbcSelectCommand;

		private OdbcCommand odbcClearTempCommand;

		private OdbcCommand odbcMergeUpdateCommand;

		private OdbcCommand odbcMergeDeleteCommand;

		private List<DbCommand> odbcBatchCommands;

		private OdbcCommand odbcAuxCommand5;

		private DB2DatabaseWriter db2Writer = new DB2DatabaseWriter();

		private bool batchActive;

		private SqlBatchReader sqlBatchReader;

		private ComponentDataReader componentDataReader;

		private DbCommand sqlInsertCommand;

		private DbCommand sqlUpdateCommand;

		private DbCommand sqlDeleteCommand;

		private DbCommand sqlSelectCommand;

		private OracleDatabaseWriter oracleWriter;

		private DbCommand oracleInsertCommand;

		private DbCommand oracleUpdateCommand;

		private DbCommand oracleDeleteCommand;

		private DbCommand oracleSelectCommand;

		private DbCommand mySqlInsertCommand;

		private DbCommand mySqlUpdateCommand;

		private DbCommand mySqlDeleteCommand;

		private DbCommand mySqlSelectCommand;

		private DbCommand db2InsertCommand;

		private DbCommand db2UpdateCommand;

		private DbCommand db2DeleteCommand;

		private DbCommand db2SelectCommand;

		private DbCommand ifxInsertCommand;

		private DbCommand ifxUpdateCommand;

		private DbCommand ifxDeleteCommand;

		private DbCommand ifxSelectCommand;

		/// <summary>
		/// A ManualResetEvent stays signaled until it is reset. Each AutoResetEvent below releases
		/// a single waiter and then resets itself.
		/// </summary>
		private ManualResetEvent threadDoneEvent;

		private AutoResetEvent threadSignal1;

		private AutoResetEvent threadSignal2;

		private Queue workQueue = new Queue();

		private InformixDatabaseWriter informixWriter = new InformixDatabaseWriter();

		private SybaseDatabaseWriter sybaseWriter;

		private SybaseDatabaseBatchWriter sybaseBatchWriter;

		private DbCommand aseInsertCommand;

		private DbCommand aseUpdateCommand;

		private DbCommand aseDeleteCommand;

		private DbCommand aseSelectCommand;

		private TeradataBulkCopy teradataBulkCopy;

		private DbCommand teradataInsertCommand;

		private DbCommand teradataUpdateCommand;

		private DbCommand teradataDeleteCommand;

		private DbCommand teradataSelectCommand;

		private PgsqlDataWriter pgsqlWriter;

		private Dictionary<string, string> destTblColTypesNpg;

		/// <summary>
		/// Filled from the destination table's column types in every ADO.NET IsPostgre branch of
		/// the three setup methods. Each of those calls replaces the dictionary with a fresh query
		/// result.
		/// </summary>
		private Dictionary<string, string> destTblColTypesInput;

		private DbCommand pgInsertCommand;

		private DbCommand pgUpdateCommand;

		private DbCommand pgDeleteCommand;

		private DbCommand pgSelectCommand;

		private DbCommand clearBulkResultsCommand;

		/// <summary>
		/// Shared by the insert, update and delete setups, which each assign their own variant when
		/// their branch applies. Whichever setup method runs last decides which command is left
		/// here.
		/// </summary>
		private DbCommand clearTempCommand;

		private DbCommand _deleteResultUpdateTableCommand;

		private DbCommand _dropSecondTempTableCommand;

		/// <summary>
		/// Update and delete merge commands are kept in separate fields, so the update and delete
		/// setups do not overwrite each other here, unlike clearTempCommand.
		/// </summary>
		private DbCommand mergeUpdateCommand;

		private DbCommand mergeDeleteCommand;

		private List<DbCommand> batchCommands;

		private DbCommand insertCommand;

		private DbCommand updateCommand;

		private DbCommand deleteCommand;

		private DbCommand _selectTableCommand;

		private DbCommand _fastLoadCommand;

		/// <summary>
		/// Each flag switches its setup method to the factory variants that return affected rows,
		/// and in the Oracle branches to helper tables created at setup time.
		/// </summary>
		private bool IsEmitInsertedRecords;

		private bool IsEmitUpdatedRecords;

		private bool IsEmitDeletedRecords;

		private PipelineBuffer outTableInsertResultsBuffer;

		private PipelineBuffer outTableUpdateResultsBuffer;

		private PipelineBuffer outTableDeleteResultsBuffer;

		private Hashtable _insertedColumnMap;

		private Hashtable _updatedColumnMap;

		private Hashtable _deletedColumnMap;

		private DbCommand _fillTempUpdateCommand;

		/// <summary>
		/// Only SetupInsertCommands assigns this field. Its branches pair it with a clear-temp
		/// command and a result-returning insert.
		/// </summary>
		private DbCommand _tempInsertCommand;

		private DbCommand _mergeResultCommand;

		/// <summary>
		/// Both the IsOracle update branch and the IsOracle delete branch write these two names. If
		/// both branches run, the later one replaces the names the earlier one created.
		/// </summary>
		private string bulkResultsTableName;

		private string resultsTableName;

		/// <summary>
		/// Set only when an IsOracle insert emits results. It holds a fresh GUID in "N" format, so
		/// each run gets its own object name.
		/// </summary>
		private string oracleObjectName;

		public DatabaseDestination()
		{
			// The helper gets this instance, so it is ready before any setup method runs.
			componentHelper = new ComponentHelper(this);
		}

		/// <summary>
		/// Chooses the insert command set for the current connection. For the batch-redirect kinds
		/// and the IsSqlServer, IsOracle and IsPostgre kinds, IsEmitInsertedRecords selects between
		/// a result-returning setup and a plain one.
		/// </summary>
		private void SetupInsertCommands()
		{
			// ODBC batch redirect is tested before OLE DB and before any ADO.NET kind, so it wins
			// when several flags are true.
			if (databaseRecognize.Odbc.BatchRedirect)
			{
				if (IsEmitInsertedRecords)
				{
					// Under ODBC with results, only the IsPostgre and IsDB2 kinds assign commands
					// in this method.
					if (databaseRecognize.Odbc.IsPostgre)
					{
						insertCommand = PostrgeDatabaseCommands.SetupInsertResultCommand(this);
						clearTempCommand = DatabaseCommands.SetupDeleteFromTableCommand(this);
						_tempInsertCommand = PostrgeDatabaseCommands.SetupBulkInsertResultCommand(this);
					}
					else if (databaseRecognize.Odbc.IsDB2)
					{
						insertCommand = DB2DatabaseCommands.SetupInsertResultCommand(this);
						clearTempCommand = DatabaseCommands.SetupDeleteFromTableCommand(this);
						_tempInsertCommand = DB2DatabaseCommands.SetupBulkInsertResultCommand(this);
					}
				}
				else
				{
					// Without results, the insert setup is done by SetupInsertCommand(); Teradata also needs its
					// own temp-clearing command, which this method assigns over the ODBC clear
					// field.
					SetupInsertCommand();
					if (databaseRecognize.Odbc.IsTeradata)
					{
						// The as cast stores null, rather than throwing, if the factory returns a
						// DbCommand that is not an OdbcCommand.
						odbcClearTempCommand = TeradataCommands.SetupDeleteTempCommand(this) as OdbcCommand;
					}
				}
			}
			else if (databaseRecognize.OleDb.BatchRedirect)
			{
				if (IsEmitInsertedRecords)
				{
					if (databaseRecognize.OleDb.IsSqlServer)
					{
						oleDbInsertCommand = OleDbCommands.SetupSqlServerInsertResultsCommand(this);
						// Passing null as the table argument differs from the IsOracle update and
						// delete branches, which pass an explicit temp table name.
						oleDbClearTempCommand = DatabaseCommands.SetupTruncateTableCommand(this, null);
						_tempInsertCommand = DatabaseCommands.SetupInsertResultCommand(this);
					}
					else if (databaseRecognize.OleDb.IsMSDB2)
					{
						oleDbInsertCommand = DB2DatabaseCommands.SetupInsertResultCommand(this);
						oleDbClearTempCommand = DatabaseCommands.SetupDeleteFromTableCommand(this);
						_tempInsertCommand = DB2DatabaseCommands.SetupBulkInsertResultCommand(this);
					}
				}
				else
				{
					SetupInsertCommand();
				}
			}
			else if (databaseRecognize.AdoNet.IsSybase)
			{
				insertCommand = AseCommands.SetupInsertCommand(this);
			}
			else if (databaseRecognize.AdoNet.IsSqlServer)
			{
				// Here the emit flag is passed into a single factory instead of choosing between
				// two factories. The extra commands below are added only when results are emitted.
				insertCommand = SqlServerCommands.SetupInsertCommand(this, IsEmitInsertedRecords);
				if (IsEmitInsertedRecords)
				{
					clearTempCommand = DatabaseCommands.SetupTruncateTableCommand(this, null);
					_tempInsertCommand = DatabaseCommands.SetupInsertResultCommand(this);
				}
			}
			else if (databaseRecognize.AdoNet.IsOracle)
			{
				if (IsEmitInsertedRecords)
				{
					// For example, "3f2504e04f8941d39a0c0305e82c3301" is 32 hex characters with no
					// hyphens.
					oracleObjectName = Guid.NewGuid().ToString("N");
					string nParamSql;
					// The DDL runs immediately, during setup, and the command is disposed
					// afterwards. The nParamSql text returned here is later handed to the bulk
					// insert result command.
					using (DbCommand dbCommand = OracleCommands.SetupCreateInsertObjectCommand(this, oracleObjectName, out nParamSql))
					{
						dbCommand.ExecuteNonQuery();
					}
					// Runs after the object creation and is built from the same oracleObjectName.
					using (DbCommand dbCommand = OracleCommands.SetupCreateObjectTableCommand(this, oracleObjectName))
					{
						dbCommand.ExecuteNonQuery();
					}
					_tempInsertCommand = OracleCommands.SetupBulkInsertResultCommand(this, oracleObjectName, nParamSql);
					clearTempCommand = DatabaseCommands.SetupTruncateTableCommand(this, null);
					// With results, the IsOracle branch fills oracleInsertCommand instead of
					// insertCommand.
					oracleInsertCommand = OracleCommands.SetupInsertResultCommand(this);
				}
				else
				{
					insertCommand = OracleCommands.SetupInsertCommand(this);
				}
			}
			else if (databaseRecognize.AdoNet.IsPostgre)
			{
				// Column types are read over the open connection before either insert variant is
				// built, whichever way the emit flag is set.
				destTblColTypesInput = PostrgeDatabaseCommands.GetColumnTypes(connection, Table);
				if (IsEmitInsertedRecords)
				{
					insertCommand = PostrgeDatabaseCommands.SetupInsertResultCommand(this);
					clearTempCommand = DatabaseCommands.SetupDeleteFromTableCommand(this);
					_tempInsertCommand = PostrgeDatabaseCommands.SetupBulkInsertResultCommand(this);
				}
				else
				{
					insertCommand = PostrgeDatabaseCommands.SetupInsertCommand(this);
				}
			}
			else if (databaseRecognize.AdoNet.IsDB2 && IsEmitInsertedRecords)
			{
				insertCommand = DB2DatabaseCommands.SetupInsertResultCommand(this);
				clearTempCommand = DatabaseCommands.SetupDeleteFromTableCommand(this);
				_tempInsertCommand = DB2DatabaseCommands.SetupBulkInsertResultCommand(this);
			}
		}

		/// <summary>
		/// Chooses update commands. Most branches set a per-row update, a clear-temp command and a
		/// merge command that applies staged rows. The ADO.NET branches return as soon as their
		/// fields are set.
		/// </summary>
		private void SetupUpdateCommands()
		{
			if (databaseRecognize.Odbc.BatchRedirect)
			{
				if (IsEmitUpdatedRecords)
				{
					if (databaseRecognize.Odbc.IsPostgre)
					{
						clearTempCommand = DatabaseCommands.SetupDeleteFromTableCommand(this);
						updateCommand = PostrgeDatabaseCommands.SetupUpdateResultCommand(this);
						mergeUpdateCommand = PostrgeDatabaseCommands.SetupBulkUpdateResultCommand(this);
					}
					else if (databaseRecognize.Odbc.IsDB2)
					{
						updateCommand = DB2DatabaseCommands.SetupUpdateResultCommand(this);
						clearTempCommand = DatabaseCommands.SetupDeleteFromTableCommand(this);
						mergeUpdateCommand = DB2DatabaseCommands.SetupBulkUpdateResultCommand(this);
					}
				}
				else
				{
					SetupUpdateCommand();
					// DB2 and IBM i kinds clear the temp table with a delete-from statement,
					// Teradata uses its own command, and all other ODBC kinds use truncate.
					if (databaseRecognize.Odbc.IsDB2 || databaseRecognize.Odbc.IsIBMiDB2)
					{
						odbcClearTempCommand = DatabaseCommands.SetupDeleteFromTableCommand(this) as OdbcCommand;
					}
					else if (databaseRecognize.Odbc.IsTeradata)
					{
						odbcClearTempCommand = TeradataCommands.SetupDeleteTempCommand(this) as OdbcCommand;
					}
					else
					{
						odbcClearTempCommand = DatabaseCommands.SetupTruncateTableCommand(this, null) as OdbcCommand;
					}
					// Teradata is tested again, separately, to choose its own merge command over
					// the generic ODBC temp update.
					if (databaseRecognize.Odbc.IsTeradata)
					{
						odbcMergeUpdateCommand = TeradataCommands.SetupMergeUpdateCommand(this) as OdbcCommand;
					}
					else
					{
						odbcMergeUpdateCommand = OdbcCommands.SetupTempUpdateCommand(this);
					}
				}
			}
			else if (databaseRecognize.OleDb.BatchRedirect)
			{
				if (IsEmitUpdatedRecords)
				{
					if (databaseRecognize.OleDb.IsSqlServer)
					{
						oleDbUpdateCommand = OleDbCommands.SetupSqlServerUpdateResultsCommand(this);
						oleDbClearTempCommand = DatabaseCommands.SetupTruncateTableCommand(this, null);
						oleDbMergeUpdateCommand = DatabaseCommands.SetupMergeUpdateResultCommand(this);
					}
					else if (databaseRecognize.OleDb.IsMSDB2)
					{
						oleDbUpdateCommand = DB2DatabaseCommands.SetupUpdateResultCommand(this);
						oleDbClearTempCommand = DatabaseCommands.SetupDeleteFromTableCommand(this);
						oleDbMergeUpdateCommand = DB2DatabaseCommands.SetupBulkUpdateResultCommand(this);
					}
				}
				else
				{
					SetupUpdateCommand();
					if (databaseRecognize.OleDb.IsMSDB2 || databaseRecognize.OleDb.IsIBMiDB2)
					{
						oleDbClearTempCommand = DatabaseCommands.SetupDeleteFromTableCommand(this);
					}
					else
					{
						oleDbClearTempCommand = DatabaseCommands.SetupTruncateTableCommand(this, null);
					}
					// For an OLE DB IsSqlServer connection that is not IBM i, the arguments are
					// (true, false, true). These are the same literals the ADO.NET IsSqlServer
					// branch passes.
					oleDbMergeUpdateCommand = DatabaseCommands.SetupMergeUpdateCommand(this, !databaseRecognize.OleDb.IsIBMiDB2, databaseRecognize.OleDb.IsIBMiDB2, databaseRecognize.OleDb.IsSqlServer);
				}
			}
			else if (databaseRecognize.AdoNet.IsSybase)
			{
				// The IsSybase branch ignores IsEmitUpdatedRecords and always builds the same
				// three commands.
				updateCommand = AseCommands.SetupUpdateCommand(this);
				clearTempCommand = DatabaseCommands.SetupTruncateTableCommand(this, null);
				mergeUpdateCommand = AseCommands.SetupMergeUpdateCommand(this);
			}
			else
			{
				if (databaseRecognize.AdoNet.IsSqlServer)
				{
					// The emit flag goes into the update factory, while the truncate command is
					// built in both cases.
					updateCommand = SqlServerCommands.SetupUpdateCommand(this, IsEmitUpdatedRecords);
					clearTempCommand = DatabaseCommands.SetupTruncateTableCommand(this, null);
					if (IsEmitUpdatedRecords)
					{
						mergeUpdateCommand = DatabaseCommands.SetupMergeUpdateResultCommand(this);
						return;
					}
					mergeUpdateCommand = DatabaseCommands.SetupMergeUpdateCommand(this, true, false, true);
					return;
				}
				else
				{
					if (databaseRecognize.AdoNet.IsOracle)
					{
						if (IsEmitUpdatedRecords)
						{
							string nParamSql;
							// Creates the first of two temp tables at once, and its generated name
							// comes back through bulkResultsTableName.
							using (DbCommand dbCommand = OracleCommands.SetupCreateTempUpdateResultsTableCommand(this, out bulkResultsTableName, out nParamSql))
							{
								dbCommand.ExecuteNonQuery();
							}
							// This uses nParamSql from the first table's creation, before the next
							// call overwrites it.
							mergeUpdateCommand = OracleCommands.SetupBulkUpdateResultCommand(this, bulkResultsTableName, nParamSql);
							clearBulkResultsCommand = DatabaseCommands.SetupTruncateTableCommand(this, bulkResultsTableName);
							// A second temp table is created with the same factory. Its name goes
							// to resultsTableName, and a new nParamSql is returned.
							using (DbCommand dbCommand = OracleCommands.SetupCreateTempUpdateResultsTableCommand(this, out resultsTableName, out nParamSql))
							{
								dbCommand.ExecuteNonQuery();
							}
							clearTempCommand = DatabaseCommands.SetupTruncateTableCommand(this, resultsTableName);
							// The emitting IsOracle path fills oracleUpdateCommand and leaves
							// updateCommand unassigned.
							oracleUpdateCommand = OracleCommands.SetupUpdateResultCommand(this, resultsTableName, nParamSql);
							return;
						}
						updateCommand = OracleCommands.SetupUpdateCommand(this);
						clearTempCommand = DatabaseCommands.SetupTruncateTableCommand(this, null);
						// The IsOracle, IsDB2 and IsInformix non-emitting update branches all pass
						// (false, false, false).
						mergeUpdateCommand = DatabaseCommands.SetupMergeUpdateCommand(this, false, false, false);
						return;
					}
					else
					{
						// In the IsDB2 branch, the delete-from clear command is set before the
						// emit check, so both variants get it.
						if (databaseRecognize.AdoNet.IsDB2)
						{
							clearTempCommand = DatabaseCommands.SetupDeleteFromTableCommand(this);
							if (IsEmitUpdatedRecords)
							{
								updateCommand = DB2DatabaseCommands.SetupUpdateResultCommand(this);
								mergeUpdateCommand = DB2DatabaseCommands.SetupBulkUpdateResultCommand(this);
								return;
							}
							updateCommand = DB2DatabaseCommands.SetupUpdateCommand(this);
							mergeUpdateCommand = DatabaseCommands.SetupMergeUpdateCommand(this, false, false, false);
							return;
						}
						else
						{
							if (databaseRecognize.AdoNet.IsInformix)
							{
								updateCommand = IfxDatabaseCommands.SetupUpdateCommand(this);
								clearTempCommand = DatabaseCommands.SetupDeleteFromTableCommand(this);
								mergeUpdateCommand = DatabaseCommands.SetupMergeUpdateCommand(this, false, false, false);
								return;
							}
							// The IsPostgre branch reads column types after setting the clear
							// command and before choosing the result or the plain update pair.
							if (databaseRecognize.AdoNet.IsPostgre)
							{
								clearTempCommand = DatabaseCommands.SetupDeleteFromTableCommand(this);
								destTblColTypesInput = PostrgeDatabaseCommands.GetColumnTypes(connection, Table);
								if (IsEmitUpdatedRecords)
								{
									updateCommand = PostrgeDatabaseCommands.SetupUpdateResultCommand(this);
									mergeUpdateCommand = PostrgeDatabaseCommands.SetupBulkUpdateResultCommand(this);
									return;
								}
								updateCommand = PostrgeDatabaseCommands.SetupUpdateCommand(this);
								mergeUpdateCommand = PostrgeDatabaseCommands.SetupTempUpdateCommand(this);
								return;
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// Mirrors SetupUpdateCommands for deletes, with the same branch order and the same shared
		/// clearTempCommand.
		/// </summary>
		private void SetupDeleteCommands()
		{
			if (databaseRecognize.Odbc.BatchRedirect)
			{
				if (IsEmitDeletedRecords)
				{
					if (databaseRecognize.Odbc.IsPostgre)
					{
						clearTempCommand = DatabaseCommands.SetupDeleteFromTableCommand(this);
						deleteCommand = PostrgeDatabaseCommands.SetupDeleteResultCommand(this);
						mergeDeleteCommand = PostrgeDatabaseCommands.SetupBulkDeleteResultCommand(this);
					}
					else if (databaseRecognize.Odbc.IsDB2)
					{
						deleteCommand = DB2DatabaseCommands.SetupDeleteResultCommand(this);
						clearTempCommand = DatabaseCommands.SetupDeleteFromTableCommand(this);
						mergeDeleteCommand = DB2DatabaseCommands.SetupBulkDeleteResultCommand(this);
					}
				}
				else
				{
					SetupDeleteCommand();
					if (databaseRecognize.Odbc.IsDB2 || databaseRecognize.Odbc.IsIBMiDB2)
					{
						odbcClearTempCommand = DatabaseCommands.SetupDeleteFromTableCommand(this) as OdbcCommand;
					}
					else if (databaseRecognize.Odbc.IsTeradata)
					{
						odbcClearTempCommand = TeradataCommands.SetupDeleteTempCommand(this) as OdbcCommand;
					}
					else
					{
						odbcClearTempCommand = DatabaseCommands.SetupTruncateTableCommand(this, null) as OdbcCommand;
					}
					if (databaseRecognize.Odbc.IsTeradata)
					{
						odbcMergeDeleteCommand = TeradataCommands.SetupMergeDeleteCommand(this) as OdbcCommand;
					}
					else
					{
						odbcMergeDeleteCommand = OdbcCommands.SetupTempDeleteCommand(this);
					}
				}
			}
			else if (databaseRecognize.OleDb.BatchRedirect)
			{
				if (IsEmitDeletedRecords)
				{
					if (databaseRecognize.OleDb.IsSqlServer)
					{
						oleDbDeleteCommand = OleDbCommands.SetupSqlServerDeleteResultsCommand(this);
						oleDbClearTempCommand = DatabaseCommands.SetupTruncateTableCommand(this, null);
						oleDbMergeDeleteCommand = DatabaseCommands.SetupMergeDeleteResultCommand(this);
					}
					else if (databaseRecognize.OleDb.IsMSDB2)
					{
						oleDbDeleteCommand = DB2DatabaseCommands.SetupDeleteResultCommand(this);
						oleDbClearTempCommand = DatabaseCommands.SetupDeleteFromTableCommand(this);
						oleDbMergeDeleteCommand = DB2DatabaseCommands.SetupBulkDeleteResultCommand(this);
					}
				}
				else
				{
					SetupDeleteCommand();
					if (databaseRecognize.OleDb.IsMSDB2 || databaseRecognize.OleDb.IsIBMiDB2)
					{
						oleDbClearTempCommand = DatabaseCommands.SetupDeleteFromTableCommand(this);
					}
					else
					{
						oleDbClearTempCommand = DatabaseCommands.SetupTruncateTableCommand(this, null);
					}
					// The same flag expressions as the OLE DB update merge: not IBM i, IBM i, and
					// IsSqlServer.
					oleDbMergeDeleteCommand = DatabaseCommands.SetupMergeDeleteCommand(this, !databaseRecognize.OleDb.IsIBMiDB2, databaseRecognize.OleDb.IsIBMiDB2, databaseRecognize.OleDb.IsSqlServer);
				}
			}
			else if (databaseRecognize.AdoNet.IsSybase)
			{
				deleteCommand = AseCommands.SetupDeleteCommand(this);
				clearTempCommand = DatabaseCommands.SetupTruncateTableCommand(this, null);
				mergeDeleteCommand = AseCommands.SetupTempDeleteCommand(this);
			}
			else
			{
				if (databaseRecognize.AdoNet.IsSqlServer)
				{
					// As with updates, the truncate command is built whether or not deleted
					// records are emitted.
					deleteCommand = SqlServerCommands.SetupDeleteCommand(this, IsEmitDeletedRecords);
					clearTempCommand = DatabaseCommands.SetupTruncateTableCommand(this, null);
					if (IsEmitDeletedRecords)
					{
						mergeDeleteCommand = DatabaseCommands.SetupMergeDeleteResultCommand(this);
						return;
					}
					mergeDeleteCommand = DatabaseCommands.SetupMergeDeleteCommand(this, true, false, true);
					return;
				}
				else
				{
					if (databaseRecognize.AdoNet.IsOracle)
					{
						if (IsEmitDeletedRecords)
						{
							string nParamSql;
							// Passes the deleted-records output name to the temp-table factory,
							// while the update path uses a separate factory with no output
							// argument.
							using (DbCommand dbCommand = OracleCommands.SetupCreateTempResultsTableCommand(this, Res.DatabaseDestination.DeletedRecordsOutput, out bulkResultsTableName, out nParamSql))
							{
								dbCommand.ExecuteNonQuery();
							}
							mergeDeleteCommand = OracleCommands.SetupBulkDeleteResultCommand(this, bulkResultsTableName, nParamSql);
							clearBulkResultsCommand = DatabaseCommands.SetupTruncateTableCommand(this, bulkResultsTableName);
							using (DbCommand dbCommand = OracleCommands.SetupCreateTempResultsTableCommand(this, Res.DatabaseDestination.DeletedRecordsOutput, out resultsTableName, out nParamSql))
							{
								dbCommand.ExecuteNonQuery();
							}
							clearTempCommand = DatabaseCommands.SetupTruncateTableCommand(this, resultsTableName);
							oracleDeleteCommand = OracleCommands.SetupDeleteResultCommand(this, resultsTableName, nParamSql);
							return;
						}
						deleteCommand = OracleCommands.SetupDeleteCommand(this);
						clearTempCommand = DatabaseCommands.SetupTruncateTableCommand(this, null);
						// For IsOracle, the merge-delete flags are (false, false, false). This
						// matches its merge-update flags.
						mergeDeleteCommand = DatabaseCommands.SetupMergeDeleteCommand(this, false, false, false);
						return;
					}
					else
					{
						if (databaseRecognize.AdoNet.IsDB2)
						{
							clearTempCommand = DatabaseCommands.SetupDeleteFromTableCommand(this);
							if (IsEmitDeletedRecords)
							{
								deleteCommand = DB2DatabaseCommands.SetupDeleteResultCommand(this);
								mergeDeleteCommand = DB2DatabaseCommands.SetupBulkDeleteResultCommand(this);
								return;
							}
							deleteCommand = DB2DatabaseCommands.SetupDeleteCommand(this);
							// The IsDB2 and IsInformix delete branches pass (true, false, false),
							// which differs from the (false, false, false) their update branches
							// pass.
							mergeDeleteCommand = DatabaseCommands.SetupMergeDeleteCommand(this, true, false, false);
							return;
						}
						else
						{
							if (databaseRecognize.AdoNet.IsInformix)
							{
								deleteCommand = IfxDatabaseCommands.SetupDeleteCommand(this);
								clearTempCommand = DatabaseCommands.SetupDeleteFromTableCommand(this);
								mergeDeleteCommand = DatabaseCommands.SetupMergeDeleteCommand(this, true, false, false);
								return;
							}
							if (databaseRecognize.AdoNet.IsPostgre)
							{
								clearTempCommand = DatabaseCommands.SetupDeleteFromTableCommand(this);
								destTblColTypesInput = PostrgeDatabaseCommands.GetColumnTypes(connection, Table);
								if (IsEmitDeletedRecords)
								{
									deleteCommand = PostrgeDatabaseCommands.SetupDeleteResultCommand(this);
									mergeDeleteCommand = PostrgeDatabaseCommands.SetupBulkDeleteResultCommand(this);
									return;
								}
								// This is the one ADO.NET branch here that ends without an
								// explicit return. The method's end follows anyway.
								deleteCommand = PostrgeDatabaseCommands.SetupDeleteCommand(this);
								mergeDeleteCommand = PostrgeDatabaseCommands.SetupTempDeleteCommand(this);
							}
						}
					}
				}
			}
		}

		/// <summary>
		/// The runtime runs this once per type, before the first instance is created or any static
		/// member is used.
		/// </summary>
		static DatabaseDestination()
		{
			AssemblyResolver.InitLoadingFromInstallFolder();
		}
	}
}
