/*
 * Writes each incoming pipeline buffer to a database table and, on request, sends the affected
 * rows to results outputs. ProcessInput chooses one of three write paths for each buffer. The
 * choice depends on the configured action, the batch size and whether the detected provider uses
 * batch redirect. The Setup methods build provider-specific commands, writers and temp tables and
 * store them in per-provider fields. The row, batch and bulk routines then read those fields, so
 * setup has to run before any buffer arrives. GetTables and the buffer-value helpers let the
 * component list tables and convert column values for PostgreSQL.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.Odbc;
using System.Globalization;
using System.Reflection;

using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;

using WelreRio.PostgreSQL;

namespace WelreRio.SqlServer.SSIS
{
	public partial class DatabaseDestination : PipelineComponentEx, ITableNamesProvider
	{
		#region Processing

		/// <summary>
		/// Called once for each buffer being processed.
		/// </summary>
		public override void ProcessInput(int inputID, PipelineBuffer buffer)
		{
			base.ProcessInput(inputID, buffer);
			
			// Any failure while writing this buffer is caught below, reported as two component
			// errors and rethrown as an HRESULT exception, so a failed buffer stops the component
			// instead of being skipped.
			try
			{
				// wrap buffer to easier work with
				var buffer_ws = new PipelineBufferWS(buffer, CultureInfo.InvariantCulture);

				// Each action is dispatched the same way. A BatchSize of 1 runs one statement per
				// row. Otherwise BatchRedirect selects the batch routines, and any other provider
				// stages the buffer with BulkWrite and then runs one set-based statement. Example:
				// Update with BatchSize 500, no batch redirect and no updated-records output calls
				// BulkWrite into tempTable and then BulkUpdate.
				switch (Action)
				{
				// Insert is the only action whose bulk path can write straight into Table. Its
				// results variant still stages into tempTable so the inserted rows can be read
				// back and emitted.
				case ActionTypes.Insert:
					// execute simple insert procedure
					if (BatchSize == 1)
					{
						// The WithResults routines are chosen only when the inserted-records
						// output is enabled; the plain routines produce no output rows.
						if (IsEmitInsertedRecords)
							InsertRowWithResults(buffer_ws);
						else
							InsertRow(buffer_ws);
					// execute batch redirect insert procedure
					}
					else
						if (databaseRecognize.BatchRedirect)
						{
							if (IsEmitInsertedRecords)
								BatchInsertWithResults(buffer_ws);
							else
								BatchInsert(buffer_ws);
						// execute batch optimized insert procedure
						}
						else
						{
							if (IsEmitInsertedRecords)
							{
								// Insert passes false as the third BulkWrite argument, while every
								// update, delete, upsert and merge bulk path passes true.
								BulkWrite(buffer_ws, tempTable, false);
								// The temp table has to be filled before the results step reads
								// it, so these two calls must stay in this order.
								BulkInsertWithResults(buffer_ws);
							}
							else
								BulkWrite(buffer_ws, Table, false);
						}
					break;

				case ActionTypes.Update:
					// execute simple update procedure
					if (BatchSize == 1)
					{
						if (IsEmitUpdatedRecords)
							UpdateRowWithResults(buffer_ws);
						else
							UpdateRow(buffer_ws);
						// execute batch redirect update procedure
					}
					else
						if (databaseRecognize.BatchRedirect)
						{
							if (IsEmitUpdatedRecords)
								BatchUpdateWithResults(buffer_ws);
							else
								BatchUpdate(buffer_ws);
						// execute batch optimized update procedure
						}
						else
						{
							if (IsEmitUpdatedRecords)
							{
								// Both update branches stage the buffer into tempTable the same
								// way. They differ only in the set-based routine that runs
								// afterwards.
								BulkWrite(buffer_ws, tempTable, true);
								BulkUpdateWithResults(buffer_ws);
							}
							else
							{
								BulkWrite(buffer_ws, tempTable, true);
								BulkUpdate(buffer_ws);
							}
						}
						break;

				case ActionTypes.Delete:
					// execute simple delete procedure
					if (BatchSize == 1)
					{
						if (IsEmitDeletedRecords)
							DeleteRowWithResults(buffer_ws);
						else
							DeleteRow(buffer_ws);
						// execute batch redirect delete procedure
					}
					else
						if (databaseRecognize.BatchRedirect)
						{
							if (IsEmitDeletedRecords)
								BatchDeleteWithResults(buffer_ws);
							else
								BatchDelete(buffer_ws);
						// execute batch optimized delete procedure
						}
						else
						{
							if (IsEmitDeletedRecords)
							{
								BulkWrite(buffer_ws, tempTable, true);
								BulkDeleteWithResults(buffer_ws);
							}
							else
							{
								BulkWrite(buffer_ws, tempTable, true);
								BulkDelete(buffer_ws);
							}
						}
						break;

				// Upsert can both insert and update, so either the inserted-records or the
				// updated-records output switches it to the results routines.
				case ActionTypes.Upsert:
					// execute simple upsert procedure
					if (BatchSize == 1)
					{
						if (IsEmitInsertedRecords ||
							IsEmitUpdatedRecords)
							UpsertRowWithResults(buffer_ws);
						else
							UpsertRow(buffer_ws);
					// execute batch redirect upsert procedure
					}
					else
						if (databaseRecognize.BatchRedirect)
						{
							if (IsEmitInsertedRecords ||
								IsEmitUpdatedRecords)
								BatchUpsertWithResults(buffer_ws);
							else
								BatchUpsert(buffer_ws);
						// execute batch optimized upsert procedure
						}
						else
						{
							if (IsEmitInsertedRecords ||
								IsEmitUpdatedRecords)
							{
								BulkWrite(buffer_ws, tempTable, true);
								BulkUpsertWithResults(buffer_ws);
							}
							else
							{
								BulkWrite(buffer_ws, tempTable, true);
								BulkUpsert(buffer_ws);
							}
						}
						break;

				// Merge has no per-row path. Even with BatchSize 1 it goes through the batch or
				// the bulk routines.
				case ActionTypes.Merge:
					// execute batch redirect merge procedure
					if (databaseRecognize.BatchRedirect)
					{
						// Any one of the three results outputs is enough to select the merge
						// variant that emits rows.
						if (IsEmitInsertedRecords ||
							IsEmitUpdatedRecords ||
							IsEmitDeletedRecords)
							BatchMergeWithResults(buffer_ws);
						else
							BatchMerge(buffer_ws);
					// execute batch optimized merge procedure
					}
					else
					{
						if (IsEmitInsertedRecords ||
							IsEmitUpdatedRecords ||
							IsEmitDeletedRecords)
						{
							BulkWrite(buffer_ws, tempTable, true);
							BulkMergeWithResults(buffer_ws);
						}
						else
						{
							BulkWrite(buffer_ws, tempTable, true);
							BulkMerge(buffer_ws);
						}
					}
					break;

				default:
					// An Action outside the five handled values throws here, and the catch below
					// reports it like any other write failure.
					throw new ArgumentOutOfRangeException();
				}
			}
			catch (Exception ex)
			{
				bool cancel;

				// Only one level of TargetInvocationException is unwrapped, so the reported
				// message comes from the exception thrown by the invoked member.
				if (ex is TargetInvocationException)
					ex = ex.InnerException;

				// unhandeled exception
				ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, Utils.GetExceptionMessage(ex, null));

				// general error
				ErrorSupport.FireErrorWithArgs(-1071607559, out cancel, ComponentMetaData.IdentificationString);

				// The exception carries the same code as the general error fired just before it.
				throw new PipelineComponentHResultException(-1071607559);
			}
		}

		/// <summary>
		/// Each enabled results output is located by finding its ID in outputIDs. Because outputIDs
		/// and buffers are parallel arrays, that position indexes the matching buffer. Example:
		/// outputIDs {12, 15} with deleted-output ID 15 gives index 1, so buffers[1] is kept. The
		/// stored buffers are used later when result rows are emitted.
		/// </summary>
		public override void PrimeOutput(int outputs, int[] outputIDs, PipelineBuffer[] buffers)
		{
			base.PrimeOutput(outputs, outputIDs, buffers);

			// return buffer for reoutput
			if (IsEmitInsertedRecords)
				outTableInsertResultsBuffer = buffers[Array.IndexOf(outputIDs, ComponentMetaData.OutputCollection[Res.DatabaseDestination.InsertedRecordsOutput].ID)];
			if (IsEmitUpdatedRecords)
				outTableUpdateResultsBuffer = buffers[Array.IndexOf(outputIDs, ComponentMetaData.OutputCollection[Res.DatabaseDestination.UpdatedRecordsOutput].ID)];
			if (IsEmitDeletedRecords)
				outTableDeleteResultsBuffer = buffers[Array.IndexOf(outputIDs, ComponentMetaData.OutputCollection[Res.DatabaseDestination.DeletedRecordsOutput].ID)];
		}

		/// <summary>
		/// Forwards msg unchanged to componentHelper as a component warning.
		/// </summary>
		public void ReportWarning(string msg)
		{
			componentHelper.FireWarning(msg);
		}

		#endregion

		/// <summary>
		/// Lists user tables for the connection and caches the sorted list. The cache key is the
		/// connection manager ID of the component's first runtime connection, not the
		/// connectionManager argument, so a repeat call for the same ID returns the cached names
		/// without connecting. As a side effect the method replaces databaseRecognize, which the
		/// rest of the component uses to pick provider branches.
		/// </summary>
		string[] ITableNamesProvider.GetTables(ConnectionManager connectionManager)
		{
			string connectionManagerId = this.ComponentMetaData.RuntimeConnectionCollection[0].ConnectionManagerID;

			// On a cache hit ToArray hands back a new array each time, so callers cannot change
			// the cached list.
			if (connectionManagerId == ccSelectedProvider)
				return ccTableNames.ToArray();

			var tableNames = new List<string>();

			DbConnection cnn = null;
			try
			{
				// PostgreSQL managers are matched by the exact type of their inner object and
				// connected through their own Connection wrapper. Other managers are asked for a
				// schema connection, and the "as" cast gives null when that object is not a
				// DbConnection.
				if (connectionManager.InnerObject.GetType() == typeof(PostgresConnectionManager))
					cnn = (DbConnection)((WelreRio.PostgreSQL.Connection)connectionManager.AcquireConnection(null)).Connect(false);
				else
					cnn = ((IDTSConnectionManagerDatabaseParameters100)connectionManager.InnerObject).GetConnectionForSchema() as DbConnection;
			}
			catch (Exception ex)
			{
				// Connection errors are handed to componentHelper. If that call returns, cnn keeps
				// the value it had before the failure.
				componentHelper.HandleAcquireConnectionError(ex);
			}

			// Provider detection is rebuilt for this connection, so the Sybase flags tested below
			// and any later Setup call follow this connection.
			databaseRecognize = new DatabaseRecognize(this, cnn);

			try
			{
				// Special case for LiveIdConnection
				if (cnn.GetType().Name == "LiveIdConnection")
				{
					foreach (DataRow dr in cnn.GetSchema("TABLES").Rows)
						// find user tables
						if (((string)dr[2]).ToUpper() == "TABLE")
						{
							var tn = string.Format("{0}", (string)dr[0], (string)dr[1]);
							tableNames.Add(tn);
						}
					// Jumping to finish skips the general loop but still sorts and caches the
					// names collected here.
					goto finish;
				}

				// special case for Sybase which requires special treatment
				if (databaseRecognize.Odbc.IsSybase ||
					databaseRecognize.OleDb.IsSybase ||
					databaseRecognize.AdoNet.IsSybase)
				{
					// Sybase rows keep types TABLE and USER and are named from the first three
					// schema columns. Example: ("sales", "dbo", "orders") becomes
					// "sales..dbo.orders".
					foreach (DataRow dr in cnn.GetSchema("TABLES").Rows)
					{
						var tableType = ((string)dr[3]).ToUpper();

						if (tableType == "TABLE" || tableType == "USER")
						{
							var tn = string.Format("{0}..{1}.{2}", dr[0], dr[1], dr[2]);
							tableNames.Add(tn);
						}
					}
					goto finish;
				}

				// Only a connection whose type name is SqlPdwConnection wraps names in brackets;
				// every other provider uses no quotes.
				string openQuote, closeQuote;

				// For SQL Server PDW, Parallel Data Warehouse
				if (cnn.GetType().Name == "SqlPdwConnection")
				{
					openQuote = "[";
					closeQuote = "]";
				}
				else
				{
					openQuote = "";
					closeQuote = "";
				}

				foreach (DataRow dr in cnn.GetSchema("TABLES").Rows)
				{
					var tableType = ((string)dr[3]).ToUpper();

					if (tableType == "TABLE" || tableType == "USER")
					{
						string tn;

						// A row with a DBNull or blank schema uses the bare table name. Otherwise
						// the format places the quotes around schema and table. Example: schema
						// "dbo" and table "Sales" give "[dbo].[Sales]" on PDW and "dbo.Sales"
						// elsewhere.
						if (dr[1] is DBNull || String.IsNullOrWhiteSpace((string)dr[1]))
							tn = (string)dr[2];
						else
							tn = string.Format("{0}{2}{1}.{0}{3}{1}", openQuote, closeQuote, dr[1], dr[2]);

						tableNames.Add(tn);
					}
				}

				// List.Sort with no comparer uses the default, culture-sensitive string order. The
				// sorted list object itself becomes the cache.
				finish:
				tableNames.Sort();

				// cache result on table names and schema
				ccTableNames = tableNames;
				// The ID is recorded only after the list is complete, so an exception while
				// reading the schema leaves the previous cache in place.
				ccSelectedProvider = connectionManagerId;
			}
			finally
			{
				// The connection is disposed whether listing succeeds or throws, so every call to
				// this method opens its own connection.
				cnn.Dispose();
			}

			return tableNames.ToArray();
		}

		/// <summary>
		/// Maps a pipeline buffer type to the CLR type a data record should expose. DT_BYTES
		/// becomes byte[], and time and text-blob types become string. Every other type is first
		/// passed through PipelineComponent's managed-fit conversion and then mapped; the returned
		/// ref flag is ignored.
		/// </summary>
		internal static Type BufferTypeToDataRecordType(DataType dataType)
		{
			switch (dataType)
			{
			case DataType.DT_BYTES:
				return typeof (byte[]);

				case DataType.DT_DBTIME:
				case DataType.DT_DBTIME2:
				case DataType.DT_TEXT:
				case DataType.DT_NTEXT:
					return typeof (string);

			default:
				var original_buffer_type = false;
				return PipelineComponent.BufferTypeToDataRecordType(PipelineComponent.ConvertBufferDataTypeToFitManaged(dataType, ref original_buffer_type));
			}
		}

		/// <summary>
		/// Adds DT_DBDATE and DT_DBTIMESTAMP to the types exposed as string and leaves every other
		/// type to BufferTypeToDataRecordType.
		/// </summary>
		internal static Type TdBufferTypeToDataRecordType(DataType dataType)
		{
			if (dataType == DataType.DT_DBDATE || dataType == DataType.DT_DBTIMESTAMP)
				return typeof (string);

			return BufferTypeToDataRecordType(dataType);
		}

		/// <summary>
		/// Resolves the buffer column through mapInputColumnIndex and hands both the index and the
		/// given name to GetValue.
		/// </summary>
		internal object GetBufferValue(PipelineBufferWS buffer, string columnName)
		{
			var bufferIndex = mapInputColumnIndex[columnName];
			return GetValue(buffer, bufferIndex, columnName);
		}

		/// <summary>
		/// Uses destTblColTypesNpg, which SetupBulkWriter fills for PostgreSQL, so this overload
		/// serves the bulk-writer path and needs that setup first.
		/// </summary>
		internal object GetPostgreBufferValue(PipelineBuffer buffer, DataType inputType, int bufferIndex, string columnName)
		{
			return GetPostgreBufferValue(buffer, inputType, bufferIndex, columnName, destTblColTypesNpg);
		}

		/// <summary>
		/// Uses two maps. mapColumnNames gives the buffer index, and executionMappings.InputExtAll
		/// gives the name used for the value lookup. For ADO.NET PostgreSQL the column types come
		/// from destTblColTypesInput, which the Setup*Command methods load for Table.
		/// </summary>
		internal object GetInputBufferValue(PipelineBufferWS buffer, string columnName)
		{
			var inputBufferIndex = mapColumnNames[columnName];
			if (databaseRecognize.AdoNet.IsPostgre)
				return GetPostgreBufferValue(buffer.Wrapped, buffer.GetColumnType(inputBufferIndex), inputBufferIndex, executionMappings.InputExtAll[columnName], destTblColTypesInput);
			return GetValue(buffer, inputBufferIndex, executionMappings.InputExtAll[columnName]);
		}

		/// <summary>
		/// A null cell returns DBNull before any type handling, so PrepareNpgsqlValue never sees
		/// nulls. DT_IMAGE is read as the whole blob from offset 0 in one call, text blobs as
		/// strings, and every other type through the buffer indexer. The value is then converted by
		/// PrepareNpgsqlValue using the column type stored in colTypes under columnName.
		/// </summary>
		internal object GetPostgreBufferValue(PipelineBuffer buffer, DataType inputType, int bufferIndex, string columnName, Dictionary<string, string> colTypes)
		{
			if (buffer.IsNull(bufferIndex))
				return DBNull.Value;

			object value;

			switch (inputType)
			{
				case DataType.DT_IMAGE:
					value = buffer.GetBlobData(bufferIndex, 0, (int)buffer.GetBlobLength(bufferIndex));
					break;
				case DataType.DT_TEXT:
				case DataType.DT_NTEXT:
					value = buffer.GetString(bufferIndex);
					break;
				default:
					value = buffer[bufferIndex];
					break;
			}

			return PostrgeDatabaseCommands.PrepareNpgsqlValue(connection, value, colTypes[columnName]);
		}

		/// <summary>
		/// Returns null rather than a command when the text is null or empty, so callers must allow
		/// for a missing command. Each command created here gets the component's Timeout.
		/// </summary>
		private DbCommand CreateCommand(string commandText)
		{
			if (string.IsNullOrEmpty(commandText))
				return null;

			DbCommand command = Connection.CreateCommand();
			command.CommandTimeout = Timeout;
			command.CommandText = commandText;
			return command;
		}

		/// <summary>
		/// Runs the pending final command once, then disposes and clears it, so a later call does
		/// nothing.
		/// </summary>
		private void ExecuteFinalCommand()
		{
			if (finalCommand == null)
				return;

			finalCommand.ExecuteNonQuery();
			finalCommand.Dispose();
			finalCommand = null;
		}

		/// <summary>
		/// Works the same way as ExecuteFinalCommand, but for the command that produces results.
		/// </summary>
		private void ExecuteFinalResultsCommand()
		{
			if (finalResultsCommand == null)
				return;

			finalResultsCommand.ExecuteNonQuery();
			finalResultsCommand.Dispose();
			finalResultsCommand = null;
		}

		private string GetFixedText()
		{
			return "PLACEHOLDER";
		}

		/// <summary>
		/// OLE DB and ODBC are checked before any ADO.NET flag, so the AdoNet checks only matter
		/// when neither is in use. PostgreSQL also loads Table's column types into
		/// destTblColTypesInput for GetInputBufferValue. When no branch matches, no insert command
		/// is set.
		/// </summary>
		private void SetupInsertCommand()
		{
			if (databaseRecognize.IsOleDb)
				oleDbInsertCommand = OleDbCommands.SetupInsertCommand(this);
			else if (databaseRecognize.IsOdbc)
				odbcInsertCommand = OdbcCommands.SetupInsertCommand(this);
			else if (databaseRecognize.AdoNet.IsSqlServer)
				sqlInsertCommand = SqlServerCommands.SetupInsertCommand(this, false);
			else if (databaseRecognize.AdoNet.IsOracle)
				oracleInsertCommand = OracleCommands.SetupInsertCommand(this);
			else if (databaseRecognize.AdoNet.IsMySql)
				mySqlInsertCommand = MySqlCommands.SetupInsertCommand(this);
			else if (databaseRecognize.AdoNet.IsDB2)
				db2InsertCommand = DB2DatabaseCommands.SetupInsertCommand(this);
			else if (databaseRecognize.AdoNet.IsInformix)
				ifxInsertCommand = IfxDatabaseCommands.SetupInsertCommand(this);
			else if (databaseRecognize.AdoNet.IsSybase)
				aseInsertCommand = AseCommands.SetupInsertCommand(this);
			else if (databaseRecognize.AdoNet.IsTeradata)
				teradataInsertCommand = TeradataCommands.SetupInsertCommand(this);
			else if (databaseRecognize.AdoNet.IsPostgre)
			{
				pgInsertCommand = PostrgeDatabaseCommands.SetupInsertCommand(this);
				destTblColTypesInput = PostrgeDatabaseCommands.GetColumnTypes(connection, Table);
			}
		}

		/// <summary>
		/// Only SQL Server, Oracle, PostgreSQL and DB2 variants get a results command; on other
		/// providers the insert command fields are left as they were. The ODBC branches cast with
		/// "as", so a command of another type is stored as null.
		/// </summary>
		private void SetupInsertResultsCommand()
		{
			if (databaseRecognize.AdoNet.IsSqlServer)
				sqlInsertCommand = SqlServerCommands.SetupInsertCommand(this, true);
			else if (databaseRecognize.OleDb.IsSqlServer)
				oleDbInsertCommand = OleDbCommands.SetupSqlServerInsertResultsCommand(this);
			else if (databaseRecognize.AdoNet.IsOracle)
				oracleInsertCommand = OracleCommands.SetupInsertResultCommand(this);
			else if (databaseRecognize.AdoNet.IsPostgre)
			{
				pgInsertCommand = PostrgeDatabaseCommands.SetupInsertResultCommand(this);
				destTblColTypesInput = PostrgeDatabaseCommands.GetColumnTypes(connection, Table);
			}
			else if (databaseRecognize.Odbc.IsPostgre)
				odbcInsertCommand = PostrgeDatabaseCommands.SetupInsertResultCommand(this) as OdbcCommand;
			else if (databaseRecognize.AdoNet.IsDB2)
				db2InsertCommand = DB2DatabaseCommands.SetupInsertResultCommand(this);
			else if (databaseRecognize.OleDb.IsMSDB2)
				oleDbInsertCommand = DB2DatabaseCommands.SetupInsertResultCommand(this);
			else if (databaseRecognize.Odbc.IsDB2)
				odbcInsertCommand = DB2DatabaseCommands.SetupInsertResultCommand(this) as OdbcCommand;
		}

		/// <summary>
		/// Creates one bulk writer or reader for the detected provider. OLE DB uses the component's
		/// locale for value conversion. On ODBC, Teradata gets its own bulk copy, which is given
		/// tempTable rather than tableName. The other ODBC databases share odbcWriter: odbcOption
		/// follows isTempTable for Sybase, is true for IBM i DB2 and is false otherwise.
		/// </summary>
		private void SetupBulkWriter(string tableName, bool keepIdentity, string identityColumn, bool isTempTable, bool fireTriggers)
		{
			if (databaseRecognize.IsOleDb)
			{
				oleDbBulkCopy = new OleDbBulkCopy(this, mapInputColumnIndex, DicNameInput, tableName, keepIdentity, identityColumn, isTempTable, databaseRecognize.OleDb.IsIBMiDB2, fireTriggers, CultureInfo.GetCultureInfo(ComponentMetaData.LocaleID));
				return;
			}

			if (databaseRecognize.IsOdbc)
			{
				bool odbcOption = false;

				if (databaseRecognize.Odbc.IsTeradata)
				{
					teradataBulkCopy = new TeradataBulkCopy(this, tempTable, isTempTable);
					return;
				}

				if (databaseRecognize.Odbc.IsSybase)
					odbcOption = isTempTable;
				else if (databaseRecognize.Odbc.IsIBMiDB2)
					odbcOption = true;

				// Identity values are kept only if TurnOnIdentityInsert set odbcIdentityInsertOn,
				// so that call has to come first. Example: keepIdentity true with
				// odbcIdentityInsertOn false passes false.
				odbcWriter.Init(this, tableName, keepIdentity && odbcIdentityInsertOn, odbcOption);
				return;
			}

			if (databaseRecognize.AdoNet.IsSqlServer)
			{
				// With batch redirect, SQL Server reads through SqlBatchReader over the mapped
				// input columns. Otherwise it uses ComponentDataReader, which is not given
				// tableName. Both readers are sized by BatchSize.
				if (databaseRecognize.AdoNet.BatchRedirect)
				{
					sqlBatchReader = new SqlBatchReader(this, componentHelper.GetMappedColumns(ComponentMetaData.InputCollection[0]), tableName, keepIdentity);
					sqlBatchReader.InitReader(this, BatchSize, false);
					return;
				}

				componentDataReader = new ComponentDataReader();
				componentDataReader.InitReader(this, BatchSize, false);
				return;
			}

			if (databaseRecognize.AdoNet.IsOracle)
			{
				if (databaseRecognize.AdoNet.BatchRedirect)
					oracleWriter = new OracleBatchWriter();
				else
					oracleWriter = new OracleDatabaseWriter();

				oracleWriter.Init(this, tableName);
				return;
			}

			if (databaseRecognize.AdoNet.IsSybase)
			{
				if (databaseRecognize.AdoNet.BatchRedirect)
				{
					sybaseBatchWriter = new SybaseDatabaseBatchWriter();
					sybaseBatchWriter.Init(this, tableName);
					return;
				}

				sybaseWriter = new SybaseDatabaseWriter();
				sybaseWriter.Init(this, tableName);
				return;
			}

			if (databaseRecognize.AdoNet.IsPostgre)
			{
				// PostgreSQL loads the target's column types for GetPostgreBufferValue. The writer
				// gets BatchSize only under batch redirect and null otherwise.
				destTblColTypesNpg = PostrgeDatabaseCommands.GetColumnTypes(connection, tableName);

				int? writerBatchSize = null;
				if (databaseRecognize.AdoNet.BatchRedirect)
					writerBatchSize = BatchSize;

				pgsqlWriter = new PgsqlDataWriter(writerBatchSize);
				pgsqlWriter.Init(this, tableName, destTblColTypesNpg);
			}
		}

		/// <summary>
		/// Without update mappings this returns at once and leaves every update command field
		/// unchanged. The OLE DB and ODBC builders are told whether the target is SQL Server.
		/// </summary>
		private void SetupUpdateCommand()
		{
			if (!HasUpdateMappings)
				return;

			if (databaseRecognize.IsOleDb)
				oleDbUpdateCommand = OleDbCommands.SetupUpdateCommand(this, databaseRecognize.OleDb.IsSqlServer);
			else if (databaseRecognize.IsOdbc)
				odbcUpdateCommand = OdbcCommands.SetupUpdateCommand(this, databaseRecognize.Odbc.IsSqlServer);
			else if (databaseRecognize.AdoNet.IsSqlServer)
				sqlUpdateCommand = SqlServerCommands.SetupUpdateCommand(this, false);
			else if (databaseRecognize.AdoNet.IsOracle)
				oracleUpdateCommand = OracleCommands.SetupUpdateCommand(this);
			else if (databaseRecognize.AdoNet.IsMySql)
				mySqlUpdateCommand = MySqlCommands.SetupUpdateCommand(this);
			else if (databaseRecognize.AdoNet.IsDB2)
				db2UpdateCommand = DB2DatabaseCommands.SetupUpdateCommand(this);
			else if (databaseRecognize.AdoNet.IsInformix)
				ifxUpdateCommand = IfxDatabaseCommands.SetupUpdateCommand(this);
			else if (databaseRecognize.AdoNet.IsSybase)
				aseUpdateCommand = AseCommands.SetupUpdateCommand(this);
			else if (databaseRecognize.AdoNet.IsTeradata)
				teradataUpdateCommand = TeradataCommands.SetupUpdateCommand(this);
			else if (databaseRecognize.AdoNet.IsPostgre)
			{
				pgUpdateCommand = PostrgeDatabaseCommands.SetupUpdateCommand(this);
				destTblColTypesInput = PostrgeDatabaseCommands.GetColumnTypes(connection, Table);
			}
		}

		/// <summary>
		/// For Oracle the results table is created immediately, and its name is kept in
		/// resultsTableName. clearTempCommand is set to truncate that table, and the update command
		/// writes affected rows into it.
		/// </summary>
		private void SetupUpdateResultsCommand()
		{
			if (databaseRecognize.AdoNet.IsSqlServer)
				sqlUpdateCommand = SqlServerCommands.SetupUpdateCommand(this, true);
			else if (databaseRecognize.OleDb.IsSqlServer)
				oleDbUpdateCommand = OleDbCommands.SetupSqlServerUpdateResultsCommand(this);
			else if (databaseRecognize.AdoNet.IsOracle)
			{
				string resultColumns;
				using (DbCommand createCommand = OracleCommands.SetupCreateTempUpdateResultsTableCommand(this, out resultsTableName, out resultColumns))
					createCommand.ExecuteNonQuery();

				clearTempCommand = DatabaseCommands.SetupTruncateTableCommand(this, resultsTableName);
				oracleUpdateCommand = OracleCommands.SetupUpdateResultCommand(this, resultsTableName, resultColumns);
			}
			else if (databaseRecognize.AdoNet.IsPostgre)
			{
				pgUpdateCommand = PostrgeDatabaseCommands.SetupUpdateResultCommand(this);
				destTblColTypesInput = PostrgeDatabaseCommands.GetColumnTypes(connection, Table);
			}
			else if (databaseRecognize.Odbc.IsPostgre)
				odbcUpdateCommand = PostrgeDatabaseCommands.SetupUpdateResultCommand(this) as OdbcCommand;
			else if (databaseRecognize.AdoNet.IsDB2)
				db2UpdateCommand = DB2DatabaseCommands.SetupUpdateResultCommand(this);
			else if (databaseRecognize.OleDb.IsMSDB2)
				oleDbUpdateCommand = DB2DatabaseCommands.SetupUpdateResultCommand(this);
			else if (databaseRecognize.Odbc.IsDB2)
				odbcUpdateCommand = DB2DatabaseCommands.SetupUpdateResultCommand(this) as OdbcCommand;
		}

		/// <summary>
		/// Unlike the update setup, there is no mapping guard here, so a delete command is always
		/// attempted for the matched provider.
		/// </summary>
		private void SetupDeleteCommand()
		{
			if (databaseRecognize.IsOleDb)
				oleDbDeleteCommand = OleDbCommands.SetupDeleteCommand(this, databaseRecognize.OleDb.IsSqlServer);
			else if (databaseRecognize.IsOdbc)
				odbcDeleteCommand = OdbcCommands.SetupDeleteCommand(this, databaseRecognize.Odbc.IsSqlServer);
			else if (databaseRecognize.AdoNet.IsSqlServer)
				sqlDeleteCommand = SqlServerCommands.SetupDeleteCommand(this, false);
			else if (databaseRecognize.AdoNet.IsOracle)
				oracleDeleteCommand = OracleCommands.SetupDeleteCommand(this);
			else if (databaseRecognize.AdoNet.IsMySql)
				mySqlDeleteCommand = MySqlCommands.SetupDeleteCommand(this);
			else if (databaseRecognize.AdoNet.IsDB2)
				db2DeleteCommand = DB2DatabaseCommands.SetupDeleteCommand(this);
			else if (databaseRecognize.AdoNet.IsInformix)
				ifxDeleteCommand = IfxDatabaseCommands.SetupDeleteCommand(this);
			else if (databaseRecognize.AdoNet.IsSybase)
				aseDeleteCommand = AseCommands.SetupDeleteCommand(this);
			else if (databaseRecognize.AdoNet.IsTeradata)
				teradataDeleteCommand = TeradataCommands.SetupDeleteCommand(this);
			else if (databaseRecognize.AdoNet.IsPostgre)
			{
				pgDeleteCommand = PostrgeDatabaseCommands.SetupDeleteCommand(this);
				destTblColTypesInput = PostrgeDatabaseCommands.GetColumnTypes(connection, Table);
			}
		}

		/// <summary>
		/// Follows the update-results pattern. Oracle again creates a results table straight away,
		/// here for the deleted-records output, and sets clearTempCommand to truncate it.
		/// </summary>
		private void SetupDeleteResultsCommand()
		{
			if (databaseRecognize.AdoNet.IsSqlServer)
				sqlDeleteCommand = SqlServerCommands.SetupDeleteCommand(this, true);
			else if (databaseRecognize.OleDb.IsSqlServer)
				oleDbDeleteCommand = OleDbCommands.SetupSqlServerDeleteResultsCommand(this);
			else if (databaseRecognize.AdoNet.IsOracle)
			{
				string resultColumns;
				using (DbCommand createCommand = OracleCommands.SetupCreateTempResultsTableCommand(this, Res.DatabaseDestination.DeletedRecordsOutput, out resultsTableName, out resultColumns))
					createCommand.ExecuteNonQuery();

				clearTempCommand = DatabaseCommands.SetupTruncateTableCommand(this, resultsTableName);
				oracleDeleteCommand = OracleCommands.SetupDeleteResultCommand(this, resultsTableName, resultColumns);
			}
			else if (databaseRecognize.AdoNet.IsPostgre)
			{
				pgDeleteCommand = PostrgeDatabaseCommands.SetupDeleteResultCommand(this);
				destTblColTypesInput = PostrgeDatabaseCommands.GetColumnTypes(connection, Table);
			}
			else if (databaseRecognize.Odbc.IsPostgre)
				odbcDeleteCommand = PostrgeDatabaseCommands.SetupDeleteResultCommand(this) as OdbcCommand;
			else if (databaseRecognize.AdoNet.IsDB2)
				db2DeleteCommand = DB2DatabaseCommands.SetupDeleteResultCommand(this);
			else if (databaseRecognize.OleDb.IsMSDB2)
				oleDbDeleteCommand = DB2DatabaseCommands.SetupDeleteResultCommand(this);
			else if (databaseRecognize.Odbc.IsDB2)
				odbcDeleteCommand = DB2DatabaseCommands.SetupDeleteResultCommand(this) as OdbcCommand;
		}

		/// <summary>
		/// Picks the select command with the same provider order as the other Setup methods;
		/// PostgreSQL needs no column-type lookup here.
		/// </summary>
		private void SetupSelectCommand()
		{
			if (databaseRecognize.IsOleDb)
				oleDbSelectCommand = OleDbCommands.SetupSelectCommand(this, databaseRecognize.OleDb.IsSqlServer);
			else if (databaseRecognize.IsOdbc)
				odbcSelectCommand = OdbcCommands.SetupSelectCommand(this, databaseRecognize.Odbc.IsSqlServer);
			else if (databaseRecognize.AdoNet.IsSqlServer)
				sqlSelectCommand = SqlServerCommands.SetupSelectCommand(this);
			else if (databaseRecognize.AdoNet.IsOracle)
				oracleSelectCommand = OracleCommands.SetupSelectCommand(this);
			else if (databaseRecognize.AdoNet.IsMySql)
				mySqlSelectCommand = MySqlCommands.SetupSelectCommand(this);
			else if (databaseRecognize.AdoNet.IsDB2)
				db2SelectCommand = DB2DatabaseCommands.SetupSelectCommand(this);
			else if (databaseRecognize.AdoNet.IsInformix)
				ifxSelectCommand = IfxDatabaseCommands.SetupSelectCommand(this);
			else if (databaseRecognize.AdoNet.IsSybase)
				aseSelectCommand = AseCommands.SetupSelectCommand(this);
			else if (databaseRecognize.AdoNet.IsTeradata)
				teradataSelectCommand = TeradataCommands.SetupSelectCommand(this);
			else if (databaseRecognize.AdoNet.IsPostgre)
				pgSelectCommand = PostrgeDatabaseCommands.SetupSelectCommand(this);
		}

		/// <summary>
		/// Each branch sets tempTable through its out parameter and builds a matching create
		/// command from listInputColumn. Providers with no branch, such as ADO.NET MySQL or
		/// Teradata, leave tempTable unchanged and run nothing. DB2's boolean argument is true only
		/// for IBM i.
		/// </summary>
		private void CreateTempTable()
		{
			DbCommand command = null;

			if (databaseRecognize.IsOleDb)
			{
				if (databaseRecognize.OleDb.IsMSDB2 || databaseRecognize.OleDb.IsIBMiDB2)
					command = DB2DatabaseCommands.SetupCreateTempTableCommand(this, listInputColumn, databaseRecognize.OleDb.IsIBMiDB2, out tempTable);
				else if (databaseRecognize.OleDb.IsOracle)
					command = OracleCommands.SetupCreateTempTableCommand(this, listInputColumn, out tempTable);
				else if (databaseRecognize.OleDb.IsSqlServer)
					command = SqlServerCommands.SetupCreateTempTableCommand(this, listInputColumn, out tempTable);
			}
			else if (databaseRecognize.IsOdbc)
			{
				if (databaseRecognize.Odbc.IsSqlServer)
					command = SqlServerCommands.SetupCreateTempTableCommand(this, listInputColumn, out tempTable);
				else if (databaseRecognize.Odbc.IsMySql)
					command = MySqlCommands.SetupCreateTempTableCommand(this, listInputColumn, out tempTable);
				else if (databaseRecognize.Odbc.IsDB2 || databaseRecognize.Odbc.IsInformix)
					command = DB2DatabaseCommands.SetupCreateTempTableCommand(this, listInputColumn, false, out tempTable);
				else if (databaseRecognize.Odbc.IsIBMiDB2)
					command = DB2DatabaseCommands.SetupCreateTempTableCommand(this, listInputColumn, true, out tempTable);
				else if (databaseRecognize.Odbc.IsPostgre)
					command = PostrgeDatabaseCommands.SetupCreateTempTableCommand(this, listInputColumn, out tempTable);
				else if (databaseRecognize.Odbc.IsSybase)
					command = AseCommands.SetupCreateTempTableCommand(this, listInputColumn, out tempTable);
				else if (databaseRecognize.Odbc.IsOracle)
					command = OracleCommands.SetupCreateTempTableCommand(this, listInputColumn, out tempTable);
				else if (databaseRecognize.Odbc.IsTeradata)
					command = TeradataCommands.SetupCreateTempTableCommand(this, listInputColumn, out tempTable);
			}
			else if (databaseRecognize.AdoNet.IsSqlServer)
				command = SqlServerCommands.SetupCreateTempTableCommand(this, listInputColumn, out tempTable);
			else if (databaseRecognize.AdoNet.IsOracle)
				command = OracleCommands.SetupCreateTempTableCommand(this, listInputColumn, out tempTable);
			else if (databaseRecognize.AdoNet.IsDB2 || databaseRecognize.AdoNet.IsInformix)
				command = DB2DatabaseCommands.SetupCreateTempTableCommand(this, listInputColumn, false, out tempTable);
			else if (databaseRecognize.AdoNet.IsSybase)
				command = AseCommands.SetupCreateTempTableCommand(this, listInputColumn, out tempTable);
			else if (databaseRecognize.AdoNet.IsPostgre)
				command = PostrgeDatabaseCommands.SetupCreateTempTableCommand(this, listInputColumn, out tempTable);

			if (command != null)
			{
				command.ExecuteNonQuery();
				command.Dispose();
			}
		}

		/// <summary>
		/// Only SQL Server, on any of the three access APIs, gets this second temp table, and its
		/// name goes to tempTableToDelete.
		/// </summary>
		private void CreateResultsTempTable()
		{
			DbCommand command = null;

			if (databaseRecognize.OleDb.IsSqlServer || databaseRecognize.Odbc.IsSqlServer || databaseRecognize.AdoNet.IsSqlServer)
				command = SqlServerCommands.SetupCreateTempTableCommand(this, listInputColumn, out tempTableToDelete);

			if (command != null)
			{
				command.ExecuteNonQuery();
				command.Dispose();
			}
		}

		/// <summary>
		/// Returns whether identity insert was enabled on Table; only SQL Server and Sybase can
		/// return true. On ODBC the result is also stored in odbcIdentityInsertOn for
		/// SetupBulkWriter. Other ODBC databases leave that field true while the method returns
		/// false.
		/// </summary>
		private bool TurnOnIdentityInsert(string identityColumn, string[] columns)
		{
			if (databaseRecognize.IsOleDb)
			{
				if (databaseRecognize.OleDb.IsSqlServer)
					return SqlServerCommands.TurnOnIdentityInsert(connection, Table, identityColumn, columns);
				if (databaseRecognize.OleDb.IsSybase)
					return AseCommands.TurnOnIdentityInsert(connection, Table, identityColumn, columns);
			}
			else if (databaseRecognize.IsOdbc)
			{
				// Set before the checks so the ODBC branches below start from true; SQL Server and
				// Sybase overwrite it with their actual result.
				odbcIdentityInsertOn = true;

				if (databaseRecognize.Odbc.IsSqlServer)
				{
					odbcIdentityInsertOn = SqlServerCommands.TurnOnIdentityInsert(connection, Table, identityColumn, columns);
					return odbcIdentityInsertOn;
				}
				if (databaseRecognize.Odbc.IsSybase)
				{
					odbcIdentityInsertOn = AseCommands.TurnOnIdentityInsert(connection, Table, identityColumn, columns);
					return odbcIdentityInsertOn;
				}
			}
			else
			{
				if (databaseRecognize.AdoNet.IsSqlServer)
					return SqlServerCommands.TurnOnIdentityInsert(connection, Table, identityColumn, columns);
				if (databaseRecognize.AdoNet.IsSybase)
					return AseCommands.TurnOnIdentityInsert(connection, Table, identityColumn, columns);
			}

			return false;
		}

		/// <summary>
		/// Mirrors TurnOnIdentityInsert for the same providers but does not reset
		/// odbcIdentityInsertOn.
		/// </summary>
		private void TurnOffIdentityInsert(string identityColumn)
		{
			if (databaseRecognize.IsOleDb)
			{
				if (databaseRecognize.OleDb.IsSqlServer)
					SqlServerCommands.TurnOffIdentityInsert(connection, Table, identityColumn);
				else if (databaseRecognize.OleDb.IsSybase)
					AseCommands.TurnOffIdentityInsert(connection, Table, identityColumn);
			}
			else if (databaseRecognize.IsOdbc)
			{
				if (databaseRecognize.Odbc.IsSqlServer)
					SqlServerCommands.TurnOffIdentityInsert(connection, Table, identityColumn);
				else if (databaseRecognize.Odbc.IsSybase)
					AseCommands.TurnOffIdentityInsert(connection, Table, identityColumn);
			}
			else
			{
				if (databaseRecognize.AdoNet.IsSqlServer)
					SqlServerCommands.TurnOffIdentityInsert(connection, Table, identityColumn);
				else if (databaseRecognize.AdoNet.IsSybase)
					AseCommands.TurnOffIdentityInsert(connection, Table, identityColumn);
			}
		}

		/// <summary>
		/// Only Sybase has an identity-update switch; on any other provider this does nothing.
		/// </summary>
		private void TurnOnIdentityUpdate(string identityColumn)
		{
			if (databaseRecognize.OleDb.IsSybase || databaseRecognize.Odbc.IsSybase || databaseRecognize.AdoNet.IsSybase)
				AseCommands.TurnOnIdentityUpdate(connection, Table, identityColumn);
		}

		/// <summary>
		/// Runs one row through the command that SetupInsertCommand built, checking providers in
		/// the same order. ADO.NET Sybase alone goes through Pipeline_MergeCommand, and its command
		/// field is passed by reference so the callee can replace it.
		/// </summary>
		private void InsertRow(PipelineBufferWS buffer)
		{
			if (databaseRecognize.IsOleDb)
				Pipeline_ExecuteCommand(buffer, oleDbInsertCommand);
			else if (databaseRecognize.IsOdbc)
				Pipeline_ExecuteCommand(buffer, odbcInsertCommand);
			else if (databaseRecognize.AdoNet.IsSqlServer)
				Pipeline_ExecuteCommand(buffer, sqlInsertCommand);
			else if (databaseRecognize.AdoNet.IsOracle)
				Pipeline_ExecuteCommand(buffer, oracleInsertCommand);
			else if (databaseRecognize.AdoNet.IsMySql)
				Pipeline_ExecuteCommand(buffer, mySqlInsertCommand);
			else if (databaseRecognize.AdoNet.IsDB2)
				Pipeline_ExecuteCommand(buffer, db2InsertCommand);
			else if (databaseRecognize.AdoNet.IsInformix)
				Pipeline_ExecuteCommand(buffer, ifxInsertCommand);
			else if (databaseRecognize.AdoNet.IsSybase)
				Pipeline_MergeCommand(buffer, ref aseInsertCommand);
			else if (databaseRecognize.AdoNet.IsTeradata)
				Pipeline_ExecuteCommand(buffer, teradataInsertCommand);
			else if (databaseRecognize.AdoNet.IsPostgre)
				Pipeline_ExecuteCommand(buffer, pgInsertCommand);
		}
	}
}
