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
			
			try
			{
				// wrap buffer to easier work with
				var buffer_ws = new PipelineBufferWS(buffer, CultureInfo.InvariantCulture);

				switch (Action)
				{
				case ActionTypes.Insert:
					// execute simple insert procedure
					if (BatchSize == 1)
					{
						if (IsEmitInsertedRecords)
							InsertRowWithResults(buffer_ws);
						else
							InsertRow(buffer_ws);
					// execute batch redirect insert procedure
					}
					else
						if (dbRecognize.BatchRedirect)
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
								BulkWrite(buffer_ws, tempTblName, false);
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
						if (dbRecognize.BatchRedirect)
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
								BulkWrite(buffer_ws, tempTblName, true);
								BulkUpdateWithResults(buffer_ws);
							}
							else
							{
								BulkWrite(buffer_ws, tempTblName, true);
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
						if (dbRecognize.BatchRedirect)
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
								BulkWrite(buffer_ws, tempTblName, true);
								BulkDeleteWithResults(buffer_ws);
							}
							else
							{
								BulkWrite(buffer_ws, tempTblName, true);
								BulkDelete(buffer_ws);
							}
						}
						break;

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
						if (dbRecognize.BatchRedirect)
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
								BulkWrite(buffer_ws, tempTblName, true);
								BulkUpsertWithResults(buffer_ws);
							}
							else
							{
								BulkWrite(buffer_ws, tempTblName, true);
								BulkUpsert(buffer_ws);
							}
						}
						break;

				case ActionTypes.Merge:
					// execute batch redirect merge procedure
					if (dbRecognize.BatchRedirect)
					{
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
							BulkWrite(buffer_ws, tempTblName, true);
							BulkMergeWithResults(buffer_ws);
						}
						else
						{
							BulkWrite(buffer_ws, tempTblName, true);
							BulkMerge(buffer_ws);
						}
					}
					break;

				default:
					throw new ArgumentOutOfRangeException();
				}
			}
			catch (Exception ex)
			{
				bool cancel;

				if (ex is TargetInvocationException)
					ex = ex.InnerException;

				// unhandeled exception
				ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, Utils.GetExceptionMessage(ex, null));

				// general error
				ErrorSupport.FireErrorWithArgs(-1071607559, out cancel, ComponentMetaData.IdentificationString);

				throw new PipelineComponentHResultException(-1071607559);
			}
		}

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

		public void ReportWarning(string msg)
		{
			fireManager.FireWarning(msg);
		}

		#endregion

		string[] ITableNamesProvider.GetTables(ConnectionManager connectionManager)
		{
			string connectionManagerId = this.ComponentMetaData.RuntimeConnectionCollection[0].ConnectionManagerID;

			if (connectionManagerId == ccSelectedProvider)
				return ccTableNames.ToArray();

			var tableNames = new List<string>();

			DbConnection cnn = null;
			try
			{
				if (connectionManager.InnerObject.GetType() == typeof(PostgresConnectionManager))
					cnn = (DbConnection)((WelreRio.PostgreSQL.Connection)connectionManager.AcquireConnection(null)).Connect(false);
				else
					cnn = ((IDTSConnectionManagerDatabaseParameters100)connectionManager.InnerObject).GetConnectionForSchema() as DbConnection;
			}
			catch (Exception ex)
			{
				fireManager.HandleAcquireConnectionError(ex);
			}

			dbRecognize = new DatabaseRecognize(this, cnn);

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
					goto finish;
				}

				// special case for Sybase which requires special treatment
				if (dbRecognize.Odbc.IsSybase ||
					dbRecognize.OleDb.IsSybase ||
					dbRecognize.AdoNet.IsSybase)
				{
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

				string quot1, quot2;

				// For SQL Server PDW, Parallel Data Warehouse
				if (cnn.GetType().Name == "SqlPdwConnection")
				{
					quot1 = "[";
					quot2 = "]";
				}
				else
				{
					quot1 = "";
					quot2 = "";
				}

				foreach (DataRow dr in cnn.GetSchema("TABLES").Rows)
				{
					var tableType = ((string)dr[3]).ToUpper();

					if (tableType == "TABLE" || tableType == "USER")
					{
						string tn;

						if (dr[1] is DBNull || String.IsNullOrWhiteSpace((string)dr[1]))
							tn = (string)dr[2];
						else
							tn = string.Format("{0}{2}{1}.{0}{3}{1}", quot1, quot2, dr[1], dr[2]);

						tableNames.Add(tn);
					}
				}

				finish:
				tableNames.Sort();

				// cache result on table names and schema
				ccTableNames = tableNames;
				ccSelectedProvider = connectionManagerId;
			}
			finally
			{
				cnn.Dispose();
			}

			return tableNames.ToArray();
		}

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

		internal static Type TdBufferTypeToDataRecordType(DataType dataType)
		{
			if (dataType == DataType.DT_DBDATE || dataType == DataType.DT_DBTIMESTAMP)
				return typeof (string);

			return BufferTypeToDataRecordType(dataType);
		}

		internal object GetBufferValue(PipelineBufferWS buffer, string columnName)
		{
			var bufferIndex = cmIdxMapSrcNames[columnName];
			return PrepareBufferValue(buffer, bufferIndex, columnName);
		}

		internal object GetPostgreBufferValue(PipelineBuffer buffer, DataType inputType, int bufferIndex, string columnName)
		{
			return GetPostgreBufferValue(buffer, inputType, bufferIndex, columnName, destTblColTypesNpg);
		}

		internal object GetInputBufferValue(PipelineBufferWS buffer, string columnName)
		{
			var inputBufferIndex = icIdxMapSrcNames[columnName];
			if (dbRecognize.AdoNet.IsPostgre)
				return GetPostgreBufferValue(buffer.Wrapped, buffer.GetColumnType(inputBufferIndex), inputBufferIndex, dsInput.InputExtAll[columnName], destTblColTypesInput);
			return PrepareBufferValue(buffer, inputBufferIndex, dsInput.InputExtAll[columnName]);
		}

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

			return PostrgeDatabaseCommands.PrepareNpgsqlValue(dbConnection, value, colTypes[columnName]);
		}

		private DbCommand CreateCommand(string commandText)
		{
			if (string.IsNullOrEmpty(commandText))
				return null;

			DbCommand command = Connection.CreateCommand();
			command.CommandTimeout = Timeout;
			command.CommandText = commandText;
			return command;
		}

		private void ExecuteFinalCommand()
		{
			if (finalCommand == null)
				return;

			finalCommand.ExecuteNonQuery();
			finalCommand.Dispose();
			finalCommand = null;
		}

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

		private void SetupInsertCommand()
		{
			if (dbRecognize.IsOleDb)
				oleDbInsertCommand = OleDbCommands.SetupInsertCommand(this);
			else if (dbRecognize.IsOdbc)
				odbcInsertCommand = OdbcCommands.SetupInsertCommand(this);
			else if (dbRecognize.AdoNet.IsSqlServer)
				sqlInsertCommand = SqlServerCommands.SetupInsertCommand(this, false);
			else if (dbRecognize.AdoNet.IsOracle)
				oracleInsertCommand = OracleCommands.SetupInsertCommand(this);
			else if (dbRecognize.AdoNet.IsMySql)
				mySqlInsertCommand = MySqlCommands.SetupInsertCommand(this);
			else if (dbRecognize.AdoNet.IsDB2)
				db2InsertCommand = DB2DatabaseCommands.SetupInsertCommand(this);
			else if (dbRecognize.AdoNet.IsInformix)
				ifxInsertCommand = IfxDatabaseCommands.SetupInsertCommand(this);
			else if (dbRecognize.AdoNet.IsSybase)
				aseInsertCommand = AseCommands.SetupInsertCommand(this);
			else if (dbRecognize.AdoNet.IsTeradata)
				teradataInsertCommand = TeradataCommands.SetupInsertCommand(this);
			else if (dbRecognize.AdoNet.IsPostgre)
			{
				pgInsertCommand = PostrgeDatabaseCommands.SetupInsertCommand(this);
				destTblColTypesInput = PostrgeDatabaseCommands.GetColumnTypes(dbConnection, Table);
			}
		}

		private void SetupInsertResultsCommand()
		{
			if (dbRecognize.AdoNet.IsSqlServer)
				sqlInsertCommand = SqlServerCommands.SetupInsertCommand(this, true);
			else if (dbRecognize.OleDb.IsSqlServer)
				oleDbInsertCommand = OleDbCommands.SetupSqlServerInsertResultsCommand(this);
			else if (dbRecognize.AdoNet.IsOracle)
				oracleInsertCommand = OracleCommands.SetupInsertResultCommand(this);
			else if (dbRecognize.AdoNet.IsPostgre)
			{
				pgInsertCommand = PostrgeDatabaseCommands.SetupInsertResultCommand(this);
				destTblColTypesInput = PostrgeDatabaseCommands.GetColumnTypes(dbConnection, Table);
			}
			else if (dbRecognize.Odbc.IsPostgre)
				odbcInsertCommand = PostrgeDatabaseCommands.SetupInsertResultCommand(this) as OdbcCommand;
			else if (dbRecognize.AdoNet.IsDB2)
				db2InsertCommand = DB2DatabaseCommands.SetupInsertResultCommand(this);
			else if (dbRecognize.OleDb.IsMSDB2)
				oleDbInsertCommand = DB2DatabaseCommands.SetupInsertResultCommand(this);
			else if (dbRecognize.Odbc.IsDB2)
				odbcInsertCommand = DB2DatabaseCommands.SetupInsertResultCommand(this) as OdbcCommand;
		}

		private void SetupBulkWriter(string tableName, bool keepIdentity, string identityColumn, bool isTempTable, bool fireTriggers)
		{
			if (dbRecognize.IsOleDb)
			{
				oleDbBulkCopy = new OleDbBulkCopy(this, cmIdxMapSrcNames, bulkCopyColumns, tableName, keepIdentity, identityColumn, isTempTable, dbRecognize.OleDb.IsIBMiDB2, fireTriggers, CultureInfo.GetCultureInfo(ComponentMetaData.LocaleID));
				return;
			}

			if (dbRecognize.IsOdbc)
			{
				bool odbcOption = false;

				if (dbRecognize.Odbc.IsTeradata)
				{
					teradataBulkCopy = new TeradataBulkCopy(this, tempTblName, isTempTable);
					return;
				}

				if (dbRecognize.Odbc.IsSybase)
					odbcOption = isTempTable;
				else if (dbRecognize.Odbc.IsIBMiDB2)
					odbcOption = true;

				odbcBulkWriter.Init(this, tableName, keepIdentity && odbcIdentityInsertOn, odbcOption);
				return;
			}

			if (dbRecognize.AdoNet.IsSqlServer)
			{
				if (dbRecognize.AdoNet.BatchRedirect)
				{
					sqlBatchReader = new SqlBatchReader(this, fireManager.GetMappedColumns(ComponentMetaData.InputCollection[0]), tableName, keepIdentity);
					sqlBatchReader.InitReader(this, BatchSize, false);
					return;
				}

				sqlDataReader = new ComponentDataReader();
				sqlDataReader.InitReader(this, BatchSize, false);
				return;
			}

			if (dbRecognize.AdoNet.IsOracle)
			{
				if (dbRecognize.AdoNet.BatchRedirect)
					oracleWriter = new OracleBatchWriter();
				else
					oracleWriter = new OracleDatabaseWriter();

				oracleWriter.Init(this, tableName);
				return;
			}

			if (dbRecognize.AdoNet.IsSybase)
			{
				if (dbRecognize.AdoNet.BatchRedirect)
				{
					sybaseBatchWriter = new SybaseDatabaseBatchWriter();
					sybaseBatchWriter.Init(this, tableName);
					return;
				}

				sybaseWriter = new SybaseDatabaseWriter();
				sybaseWriter.Init(this, tableName);
				return;
			}

			if (dbRecognize.AdoNet.IsPostgre)
			{
				destTblColTypesNpg = PostrgeDatabaseCommands.GetColumnTypes(dbConnection, tableName);

				int? writerBatchSize = null;
				if (dbRecognize.AdoNet.BatchRedirect)
					writerBatchSize = BatchSize;

				pgsqlWriter = new PgsqlDataWriter(writerBatchSize);
				pgsqlWriter.Init(this, tableName, destTblColTypesNpg);
			}
		}

		private void SetupUpdateCommand()
		{
			if (!HasUpdateMappings)
				return;

			if (dbRecognize.IsOleDb)
				oleDbUpdateCommand = OleDbCommands.SetupUpdateCommand(this, dbRecognize.OleDb.IsSqlServer);
			else if (dbRecognize.IsOdbc)
				odbcUpdateCommand = OdbcCommands.SetupUpdateCommand(this, dbRecognize.Odbc.IsSqlServer);
			else if (dbRecognize.AdoNet.IsSqlServer)
				sqlUpdateCommand = SqlServerCommands.SetupUpdateCommand(this, false);
			else if (dbRecognize.AdoNet.IsOracle)
				oracleUpdateCommand = OracleCommands.SetupUpdateCommand(this);
			else if (dbRecognize.AdoNet.IsMySql)
				mySqlUpdateCommand = MySqlCommands.SetupUpdateCommand(this);
			else if (dbRecognize.AdoNet.IsDB2)
				db2UpdateCommand = DB2DatabaseCommands.SetupUpdateCommand(this);
			else if (dbRecognize.AdoNet.IsInformix)
				ifxUpdateCommand = IfxDatabaseCommands.SetupUpdateCommand(this);
			else if (dbRecognize.AdoNet.IsSybase)
				aseUpdateCommand = AseCommands.SetupUpdateCommand(this);
			else if (dbRecognize.AdoNet.IsTeradata)
				teradataUpdateCommand = TeradataCommands.SetupUpdateCommand(this);
			else if (dbRecognize.AdoNet.IsPostgre)
			{
				pgUpdateCommand = PostrgeDatabaseCommands.SetupUpdateCommand(this);
				destTblColTypesInput = PostrgeDatabaseCommands.GetColumnTypes(dbConnection, Table);
			}
		}

		private void SetupUpdateResultsCommand()
		{
			if (dbRecognize.AdoNet.IsSqlServer)
				sqlUpdateCommand = SqlServerCommands.SetupUpdateCommand(this, true);
			else if (dbRecognize.OleDb.IsSqlServer)
				oleDbUpdateCommand = OleDbCommands.SetupSqlServerUpdateResultsCommand(this);
			else if (dbRecognize.AdoNet.IsOracle)
			{
				string resultColumns;
				using (DbCommand createCommand = OracleCommands.SetupCreateTempUpdateResultsTableCommand(this, out resultsTableName, out resultColumns))
					createCommand.ExecuteNonQuery();

				truncateTempTableCommand = DatabaseCommands.SetupTruncateTableCommand(this, resultsTableName);
				oracleUpdateCommand = OracleCommands.SetupUpdateResultCommand(this, resultsTableName, resultColumns);
			}
			else if (dbRecognize.AdoNet.IsPostgre)
			{
				pgUpdateCommand = PostrgeDatabaseCommands.SetupUpdateResultCommand(this);
				destTblColTypesInput = PostrgeDatabaseCommands.GetColumnTypes(dbConnection, Table);
			}
			else if (dbRecognize.Odbc.IsPostgre)
				odbcUpdateCommand = PostrgeDatabaseCommands.SetupUpdateResultCommand(this) as OdbcCommand;
			else if (dbRecognize.AdoNet.IsDB2)
				db2UpdateCommand = DB2DatabaseCommands.SetupUpdateResultCommand(this);
			else if (dbRecognize.OleDb.IsMSDB2)
				oleDbUpdateCommand = DB2DatabaseCommands.SetupUpdateResultCommand(this);
			else if (dbRecognize.Odbc.IsDB2)
				odbcUpdateCommand = DB2DatabaseCommands.SetupUpdateResultCommand(this) as OdbcCommand;
		}

		private void SetupDeleteCommand()
		{
			if (dbRecognize.IsOleDb)
				oleDbDeleteCommand = OleDbCommands.SetupDeleteCommand(this, dbRecognize.OleDb.IsSqlServer);
			else if (dbRecognize.IsOdbc)
				odbcDeleteCommand = OdbcCommands.SetupDeleteCommand(this, dbRecognize.Odbc.IsSqlServer);
			else if (dbRecognize.AdoNet.IsSqlServer)
				sqlDeleteCommand = SqlServerCommands.SetupDeleteCommand(this, false);
			else if (dbRecognize.AdoNet.IsOracle)
				oracleDeleteCommand = OracleCommands.SetupDeleteCommand(this);
			else if (dbRecognize.AdoNet.IsMySql)
				mySqlDeleteCommand = MySqlCommands.SetupDeleteCommand(this);
			else if (dbRecognize.AdoNet.IsDB2)
				db2DeleteCommand = DB2DatabaseCommands.SetupDeleteCommand(this);
			else if (dbRecognize.AdoNet.IsInformix)
				ifxDeleteCommand = IfxDatabaseCommands.SetupDeleteCommand(this);
			else if (dbRecognize.AdoNet.IsSybase)
				aseDeleteCommand = AseCommands.SetupDeleteCommand(this);
			else if (dbRecognize.AdoNet.IsTeradata)
				teradataDeleteCommand = TeradataCommands.SetupDeleteCommand(this);
			else if (dbRecognize.AdoNet.IsPostgre)
			{
				pgDeleteCommand = PostrgeDatabaseCommands.SetupDeleteCommand(this);
				destTblColTypesInput = PostrgeDatabaseCommands.GetColumnTypes(dbConnection, Table);
			}
		}

		private void SetupDeleteResultsCommand()
		{
			if (dbRecognize.AdoNet.IsSqlServer)
				sqlDeleteCommand = SqlServerCommands.SetupDeleteCommand(this, true);
			else if (dbRecognize.OleDb.IsSqlServer)
				oleDbDeleteCommand = OleDbCommands.SetupSqlServerDeleteResultsCommand(this);
			else if (dbRecognize.AdoNet.IsOracle)
			{
				string resultColumns;
				using (DbCommand createCommand = OracleCommands.SetupCreateTempResultsTableCommand(this, Res.DatabaseDestination.DeletedRecordsOutput, out resultsTableName, out resultColumns))
					createCommand.ExecuteNonQuery();

				truncateTempTableCommand = DatabaseCommands.SetupTruncateTableCommand(this, resultsTableName);
				oracleDeleteCommand = OracleCommands.SetupDeleteResultCommand(this, resultsTableName, resultColumns);
			}
			else if (dbRecognize.AdoNet.IsPostgre)
			{
				pgDeleteCommand = PostrgeDatabaseCommands.SetupDeleteResultCommand(this);
				destTblColTypesInput = PostrgeDatabaseCommands.GetColumnTypes(dbConnection, Table);
			}
			else if (dbRecognize.Odbc.IsPostgre)
				odbcDeleteCommand = PostrgeDatabaseCommands.SetupDeleteResultCommand(this) as OdbcCommand;
			else if (dbRecognize.AdoNet.IsDB2)
				db2DeleteCommand = DB2DatabaseCommands.SetupDeleteResultCommand(this);
			else if (dbRecognize.OleDb.IsMSDB2)
				oleDbDeleteCommand = DB2DatabaseCommands.SetupDeleteResultCommand(this);
			else if (dbRecognize.Odbc.IsDB2)
				odbcDeleteCommand = DB2DatabaseCommands.SetupDeleteResultCommand(this) as OdbcCommand;
		}

		private void SetupSelectCommand()
		{
			if (dbRecognize.IsOleDb)
				oleDbSelectCommand = OleDbCommands.SetupSelectCommand(this, dbRecognize.OleDb.IsSqlServer);
			else if (dbRecognize.IsOdbc)
				odbcSelectCommand = OdbcCommands.SetupSelectCommand(this, dbRecognize.Odbc.IsSqlServer);
			else if (dbRecognize.AdoNet.IsSqlServer)
				sqlSelectCommand = SqlServerCommands.SetupSelectCommand(this);
			else if (dbRecognize.AdoNet.IsOracle)
				oracleSelectCommand = OracleCommands.SetupSelectCommand(this);
			else if (dbRecognize.AdoNet.IsMySql)
				mySqlSelectCommand = MySqlCommands.SetupSelectCommand(this);
			else if (dbRecognize.AdoNet.IsDB2)
				db2SelectCommand = DB2DatabaseCommands.SetupSelectCommand(this);
			else if (dbRecognize.AdoNet.IsInformix)
				ifxSelectCommand = IfxDatabaseCommands.SetupSelectCommand(this);
			else if (dbRecognize.AdoNet.IsSybase)
				aseSelectCommand = AseCommands.SetupSelectCommand(this);
			else if (dbRecognize.AdoNet.IsTeradata)
				teradataSelectCommand = TeradataCommands.SetupSelectCommand(this);
			else if (dbRecognize.AdoNet.IsPostgre)
				pgSelectCommand = PostrgeDatabaseCommands.SetupSelectCommand(this);
		}

		private void CreateTempTable()
		{
			DbCommand command = null;

			if (dbRecognize.IsOleDb)
			{
				if (dbRecognize.OleDb.IsMSDB2 || dbRecognize.OleDb.IsIBMiDB2)
					command = DB2DatabaseCommands.SetupCreateTempTableCommand(this, tempTableColumns, dbRecognize.OleDb.IsIBMiDB2, out tempTblName);
				else if (dbRecognize.OleDb.IsOracle)
					command = OracleCommands.SetupCreateTempTableCommand(this, tempTableColumns, out tempTblName);
				else if (dbRecognize.OleDb.IsSqlServer)
					command = SqlServerCommands.SetupCreateTempTableCommand(this, tempTableColumns, out tempTblName);
			}
			else if (dbRecognize.IsOdbc)
			{
				if (dbRecognize.Odbc.IsSqlServer)
					command = SqlServerCommands.SetupCreateTempTableCommand(this, tempTableColumns, out tempTblName);
				else if (dbRecognize.Odbc.IsMySql)
					command = MySqlCommands.SetupCreateTempTableCommand(this, tempTableColumns, out tempTblName);
				else if (dbRecognize.Odbc.IsDB2 || dbRecognize.Odbc.IsInformix)
					command = DB2DatabaseCommands.SetupCreateTempTableCommand(this, tempTableColumns, false, out tempTblName);
				else if (dbRecognize.Odbc.IsIBMiDB2)
					command = DB2DatabaseCommands.SetupCreateTempTableCommand(this, tempTableColumns, true, out tempTblName);
				else if (dbRecognize.Odbc.IsPostgre)
					command = PostrgeDatabaseCommands.SetupCreateTempTableCommand(this, tempTableColumns, out tempTblName);
				else if (dbRecognize.Odbc.IsSybase)
					command = AseCommands.SetupCreateTempTableCommand(this, tempTableColumns, out tempTblName);
				else if (dbRecognize.Odbc.IsOracle)
					command = OracleCommands.SetupCreateTempTableCommand(this, tempTableColumns, out tempTblName);
				else if (dbRecognize.Odbc.IsTeradata)
					command = TeradataCommands.SetupCreateTempTableCommand(this, tempTableColumns, out tempTblName);
			}
			else if (dbRecognize.AdoNet.IsSqlServer)
				command = SqlServerCommands.SetupCreateTempTableCommand(this, tempTableColumns, out tempTblName);
			else if (dbRecognize.AdoNet.IsOracle)
				command = OracleCommands.SetupCreateTempTableCommand(this, tempTableColumns, out tempTblName);
			else if (dbRecognize.AdoNet.IsDB2 || dbRecognize.AdoNet.IsInformix)
				command = DB2DatabaseCommands.SetupCreateTempTableCommand(this, tempTableColumns, false, out tempTblName);
			else if (dbRecognize.AdoNet.IsSybase)
				command = AseCommands.SetupCreateTempTableCommand(this, tempTableColumns, out tempTblName);
			else if (dbRecognize.AdoNet.IsPostgre)
				command = PostrgeDatabaseCommands.SetupCreateTempTableCommand(this, tempTableColumns, out tempTblName);

			if (command != null)
			{
				command.ExecuteNonQuery();
				command.Dispose();
			}
		}

		private void CreateResultsTempTable()
		{
			DbCommand command = null;

			if (dbRecognize.OleDb.IsSqlServer || dbRecognize.Odbc.IsSqlServer || dbRecognize.AdoNet.IsSqlServer)
				command = SqlServerCommands.SetupCreateTempTableCommand(this, tempTableColumns, out resultsTempTblName);

			if (command != null)
			{
				command.ExecuteNonQuery();
				command.Dispose();
			}
		}

		private bool TurnOnIdentityInsert(string identityColumn, string[] columns)
		{
			if (dbRecognize.IsOleDb)
			{
				if (dbRecognize.OleDb.IsSqlServer)
					return SqlServerCommands.TurnOnIdentityInsert(dbConnection, Table, identityColumn, columns);
				if (dbRecognize.OleDb.IsSybase)
					return AseCommands.TurnOnIdentityInsert(dbConnection, Table, identityColumn, columns);
			}
			else if (dbRecognize.IsOdbc)
			{
				odbcIdentityInsertOn = true;

				if (dbRecognize.Odbc.IsSqlServer)
				{
					odbcIdentityInsertOn = SqlServerCommands.TurnOnIdentityInsert(dbConnection, Table, identityColumn, columns);
					return odbcIdentityInsertOn;
				}
				if (dbRecognize.Odbc.IsSybase)
				{
					odbcIdentityInsertOn = AseCommands.TurnOnIdentityInsert(dbConnection, Table, identityColumn, columns);
					return odbcIdentityInsertOn;
				}
			}
			else
			{
				if (dbRecognize.AdoNet.IsSqlServer)
					return SqlServerCommands.TurnOnIdentityInsert(dbConnection, Table, identityColumn, columns);
				if (dbRecognize.AdoNet.IsSybase)
					return AseCommands.TurnOnIdentityInsert(dbConnection, Table, identityColumn, columns);
			}

			return false;
		}

		private void TurnOffIdentityInsert(string identityColumn)
		{
			if (dbRecognize.IsOleDb)
			{
				if (dbRecognize.OleDb.IsSqlServer)
					SqlServerCommands.TurnOffIdentityInsert(dbConnection, Table, identityColumn);
				else if (dbRecognize.OleDb.IsSybase)
					AseCommands.TurnOffIdentityInsert(dbConnection, Table, identityColumn);
			}
			else if (dbRecognize.IsOdbc)
			{
				if (dbRecognize.Odbc.IsSqlServer)
					SqlServerCommands.TurnOffIdentityInsert(dbConnection, Table, identityColumn);
				else if (dbRecognize.Odbc.IsSybase)
					AseCommands.TurnOffIdentityInsert(dbConnection, Table, identityColumn);
			}
			else
			{
				if (dbRecognize.AdoNet.IsSqlServer)
					SqlServerCommands.TurnOffIdentityInsert(dbConnection, Table, identityColumn);
				else if (dbRecognize.AdoNet.IsSybase)
					AseCommands.TurnOffIdentityInsert(dbConnection, Table, identityColumn);
			}
		}

		private void TurnOnIdentityUpdate(string identityColumn)
		{
			if (dbRecognize.OleDb.IsSybase || dbRecognize.Odbc.IsSybase || dbRecognize.AdoNet.IsSybase)
				AseCommands.TurnOnIdentityUpdate(dbConnection, Table, identityColumn);
		}

		private void InsertRow(PipelineBufferWS buffer)
		{
			if (dbRecognize.IsOleDb)
				ExecuteRowCommand(buffer, oleDbInsertCommand);
			else if (dbRecognize.IsOdbc)
				ExecuteRowCommand(buffer, odbcInsertCommand);
			else if (dbRecognize.AdoNet.IsSqlServer)
				ExecuteRowCommand(buffer, sqlInsertCommand);
			else if (dbRecognize.AdoNet.IsOracle)
				ExecuteRowCommand(buffer, oracleInsertCommand);
			else if (dbRecognize.AdoNet.IsMySql)
				ExecuteRowCommand(buffer, mySqlInsertCommand);
			else if (dbRecognize.AdoNet.IsDB2)
				ExecuteRowCommand(buffer, db2InsertCommand);
			else if (dbRecognize.AdoNet.IsInformix)
				ExecuteRowCommand(buffer, ifxInsertCommand);
			else if (dbRecognize.AdoNet.IsSybase)
				ExecuteAseRowCommand(buffer, ref aseInsertCommand);
			else if (dbRecognize.AdoNet.IsTeradata)
				ExecuteRowCommand(buffer, teradataInsertCommand);
			else if (dbRecognize.AdoNet.IsPostgre)
				ExecuteRowCommand(buffer, pgInsertCommand);
		}
	}
}
