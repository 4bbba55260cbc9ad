/*
 * Defines a pipeline destination component that writes incoming rows to one database table and can
 * send inserted, updated and deleted rows to result outputs. ProvideComponentProperties creates
 * its custom properties, one input and an error output, and the event overrides keep input columns
 * in step with attached paths and refuse any change to the input or output set. AcquireConnections
 * fills the shared connection and databaseRecognize fields, and ReleaseConnections disposes and
 * clears the connection. Validate, VerifyOutputs, VerifyMergeRestrictions and ReinitializeMetaData
 * read those two fields to choose which checks and outputs apply, and checks are skipped while the
 * fields are null. ReinitializeMetaData reads the target table's schema to rebuild external
 * columns, mappings and result outputs, and BulkDelete2 runs a delete and streams the deleted rows
 * to an output buffer.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Globalization;
using System.Data;
using System.Data.Common;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using DTS = Microsoft.SqlServer.Dts.Runtime.Wrapper;
using Wrapper = Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Wrap = Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using VS = Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using WelreRio.PostgreSQL;

namespace WelreRio.SqlServer.SSIS
{
	public partial class DatabaseDestination : PipelineComponentEx, ITableNamesProvider
	{
		#region Messages

		/// <summary>
		/// Everything the base call or an earlier run left behind is removed first, so each New
		/// call below adds the property, input or output exactly once.
		/// </summary>
		public override void ProvideComponentProperties()
		{
			base.ProvideComponentProperties();
			RemoveAllInputsOutputsAndCustomProperties();

			componentHelper.SetDescriptionAndContactInfo(Res.DatabaseDestination.Description);

			// Action defaults to Insert, and its TypeConverter is the enum's assembly-qualified
			// name, so the value is handled as an ActionTypes member rather than a plain number.
			ComponentMetaData.CustomPropertyCollection.New(Consts.Action, Res.DatabaseDestination.ActionDescription, ActionTypes.Insert, VS.DTSCustomPropertyExpressionType.CPET_NONE, VS.DTSPersistState.PS_DEFAULT).TypeConverter = typeof(ActionTypes).AssemblyQualifiedName;
			ComponentMetaData.CustomPropertyCollection.New(Consts.Table, Res.DatabaseDestination.TableDescription, string.Empty, VS.DTSCustomPropertyExpressionType.CPET_NOTIFY, VS.DTSPersistState.PS_DEFAULT).TypeConverter = Utils.GetTableEditor();
			// BatchSize defaults to 1000. Validate runs the database support check only when it is
			// above 1, and VerifyMergeRestrictions rejects Merge on SQL Server when it equals 1.
			ComponentMetaData.CustomPropertyCollection.New(Consts.BatchSize, Res.DatabaseDestination.BatchSizeDescription, 1000, VS.DTSCustomPropertyExpressionType.CPET_NOTIFY, VS.DTSPersistState.PS_DEFAULT);
			ComponentMetaData.CustomPropertyCollection.New(Consts.Timeout, Res.DatabaseDestination.TimeoutDescription, 60, VS.DTSCustomPropertyExpressionType.CPET_NONE, VS.DTSPersistState.PS_DEFAULT);

			// Hidden from the property grid. ReinitializeMetaData writes into it the
			// semicolon-joined names of columns whose type could not be mapped and that were
			// loaded as DT_WSTR of length 255.
			ComponentMetaData.CustomPropertyCollection.New(Consts.ObjectColumnsNames, Res.DatabaseDestination.ObjectColumnsNamesDescription, string.Empty, VS.DTSCustomPropertyExpressionType.CPET_NONE, VS.DTSPersistState.PS_DEFAULT).Hide();
			ComponentMetaData.CustomPropertyCollection.New(Consts.BeforeScript, Res.DatabaseDestination.BeforeScriptDescription, string.Empty, VS.DTSCustomPropertyExpressionType.CPET_NOTIFY, VS.DTSPersistState.PS_DEFAULT);
			ComponentMetaData.CustomPropertyCollection.New(Consts.AfterScript, Res.DatabaseDestination.AfterScriptDescription, string.Empty, VS.DTSCustomPropertyExpressionType.CPET_NOTIFY, VS.DTSPersistState.PS_DEFAULT);
			ComponentMetaData.CustomPropertyCollection.New(Consts.IdentityInsert, Res.DatabaseDestination.IdentityInsertDescription, false, VS.DTSCustomPropertyExpressionType.CPET_NOTIFY, VS.DTSPersistState.PS_DEFAULT);
			ComponentMetaData.CustomPropertyCollection.New(Consts.KeepNulls, Res.DatabaseDestination.KeepNullsDescription, false, VS.DTSCustomPropertyExpressionType.CPET_NOTIFY, VS.DTSPersistState.PS_DEFAULT);
			ComponentMetaData.CustomPropertyCollection.New(Consts.CustomSettings, Res.DatabaseDestination.CustomSettingsDescription, string.Empty, VS.DTSCustomPropertyExpressionType.CPET_NOTIFY, VS.DTSPersistState.PS_DEFAULT);
			ComponentMetaData.CustomPropertyCollection.New(Consts.TempSchema, Res.DatabaseDestination.TempSchemaDescription, string.Empty, VS.DTSCustomPropertyExpressionType.CPET_NONE, VS.DTSPersistState.PS_DEFAULT);
			ComponentMetaData.CustomPropertyCollection.New(Consts.OverrideMatchClause, Res.DatabaseDestination.OverrideMatchClauseDescription, string.Empty, VS.DTSCustomPropertyExpressionType.CPET_NOTIFY, VS.DTSPersistState.PS_DEFAULT);
			ComponentMetaData.CustomPropertyCollection.New(Consts.FastLoadOptions, Res.DatabaseDestination.FastLoadOptionsDescription, string.Empty, VS.DTSCustomPropertyExpressionType.CPET_NOTIFY, VS.DTSPersistState.PS_DEFAULT);
			// Defaults to the ANSI code page of the component's locale; for example, LocaleID 1033
			// gives 1252. ReinitializeMetaData passes it to ODBC column discovery.
			ComponentMetaData.CustomPropertyCollection.New(Consts.DefaultCodePage, Res.DatabaseDestination.DefaultCodePageDescription, new System.Globalization.CultureInfo(ComponentMetaData.LocaleID).TextInfo.ANSICodePage, VS.DTSCustomPropertyExpressionType.CPET_NOTIFY, VS.DTSPersistState.PS_DEFAULT);

			componentHelper.SetRuntimeConnection(ConnectionName.Destination, Res.DatabaseDestination.ConnectionDescription);
			componentHelper.SetComponentObjectReference();

			// The input is the only one the component has. ExternalMetadataColumnCollection.IsUsed
			// lets input columns be mapped to the table columns built in ReinitializeMetaData, and
			// by default any row error fails the component.
			var input = ComponentMetaData.InputCollection.New();
			{
				input.Name = Res.DatabaseDestination.InputName;
				input.HasSideEffects = true;
				input.ExternalMetadataColumnCollection.IsUsed = true;
				input.ErrorOrTruncationOperation = string.Empty;
				input.ErrorRowDisposition = VS.DTSRowDisposition.RD_FailComponent;
			}

			ComponentMetaData.UsesDispositions = true;
			// The error output is attached to the input just created. Because all outputs were
			// removed at the start, it is output index zero, which is the index the next line
			// relies on.
			AddErrorOutput(Res.DatabaseDestination.ErrorOutput, input.ID, 1);
			componentHelper.AddErrorDescriptionToErrorOutput(ComponentMetaData.OutputCollection[(Constants.ZERO)]);
		}

		#endregion //Messages

		#region Events

		public override void OnInputPathAttached(int inputID)
		{
			base.OnInputPathAttached(inputID);

			ComponentHelper.AssignExternalMetadataColumnID(ComponentMetaData.InputCollection.GetObjectByID(inputID));
		}

		/// <summary>
		/// Dropping every input column on detach keeps columns from the old upstream path from
		/// staying mapped.
		/// </summary>
		public override void OnInputPathDetached(int inputID)
		{
			base.OnInputPathDetached(inputID);

			ComponentHelper.RemoveAllInputColumns(ComponentMetaData.InputCollection.GetObjectByID(inputID));
		}

		/// <summary>
		/// This override and the three after it fire an error and then throw with the same code, so
		/// no input or output can be added or removed through these calls.
		/// </summary>
		public override Wrap::IDTSInput100 InsertInput(VS.DTSInsertPlacement insertPlacement, int inputID)
		{
			bool bCancel;
			ErrorSupport.FireError(-1071611890, out bCancel);
			throw new PipelineComponentHResultException(-1071611890);
		}

		public override void DeleteInput(int inputID)
		{
			bool bCancel;
			ErrorSupport.FireError(-1071611888, out bCancel);
			throw new PipelineComponentHResultException(-1071611888);
		}

		public override Wrap::IDTSOutput100 InsertOutput(VS.DTSInsertPlacement insertPlacement, int outputID)
		{
			bool bCancel;
			ErrorSupport.FireError(-1071611889, out bCancel);
			throw new PipelineComponentHResultException(-1071611889);
		}

		public override void DeleteOutput(int outputID)
		{
			bool bCancel;
			ErrorSupport.FireError(-1071611887, out bCancel);
			throw new PipelineComponentHResultException(-1071611887);
		}

		#endregion //Events

		#region Runtime

		/// <summary>
		/// A second call without ReleaseConnections in between fails here, because the field is
		/// only reset to null by ReleaseConnections.
		/// </summary>
		public override void AcquireConnections(object transaction)
		{
			if (connection != null)
			{
				bool bCancel;
				ErrorSupport.FireError(-1071636470, out bCancel);
				throw new PipelineComponentHResultException(-1071636470);
			}

			Wrap::IDTSRuntimeConnection100 wrpRuntimeConnection;
			DTS::IDTSConnectionManager100 wrpConnectionManager;
			try
			{
				// The indexer throws when no runtime connection has that name. The error is then
				// reported with the connection name it was looking for.
				wrpRuntimeConnection = ComponentMetaData.RuntimeConnectionCollection[ConnectionName.Destination];
			}
			catch (Exception)
			{
				bool bCancel;
				ErrorSupport.FireErrorWithArgs(-1071611878, out bCancel, ConnectionName.Destination);
				throw new PipelineComponentHResultException(-1071611878);
			}

			wrpConnectionManager = wrpRuntimeConnection.ConnectionManager;
			if (wrpConnectionManager == null)
			{
				bool bCancel;
				ErrorSupport.FireErrorWithArgs(-1071611877, out bCancel, wrpRuntimeConnection.ConnectionManagerID);
				throw new PipelineComponentHResultException(-1071611877);
			}

			// Two ways of getting a connection are tried in turn: a manager whose inner object
			// exposes database parameters supplies its schema connection, and otherwise the
			// manager's AcquireConnection result is used. Each successful way also builds
			// databaseRecognize from the same connection.
			try
			{
				DTS::IDTSObjectHost100 objectHost = wrpConnectionManager as DTS::IDTSObjectHost100;
				if (objectHost != null)
				{
					IDTSConnectionManagerDatabaseParameters100 databaseParameters = objectHost.InnerObject as IDTSConnectionManagerDatabaseParameters100;
					if (databaseParameters != null)
					{
						connection = databaseParameters.GetConnectionForSchema() as DbConnection;
						databaseRecognize = new DatabaseRecognize(this, connection);
						return;
					}
				}

				DTS::IDTSConnectionManager100 connectionManager = wrpConnectionManager;
				// The direct cast throws for any other connection type. That exception is caught
				// below and handed to HandleAcquireConnectionError.
				WelreRio.PostgreSQL.Connection npgsqlConn = (WelreRio.PostgreSQL.Connection)connectionManager.AcquireConnection(null);
				if (npgsqlConn != null)
				{
					// Connect receives true only when not running in design mode. If
					// AcquireConnection returned null, the method ends with connection still null,
					// so Validate skips its connection checks and ReinitializeMetaData throws.
					connection = npgsqlConn.Connect(!Utils.IsRunningInDesignMode()) as DbConnection;
					databaseRecognize = new DatabaseRecognize(this, connection);
					return;
				}

			}
			catch (Exception e)
			{
				componentHelper.HandleAcquireConnectionError(e);
			}
		}

		/// <summary>
		/// Clearing the field lets the next AcquireConnections pass its null check.
		/// databaseRecognize is not reset here.
		/// </summary>
		public override void ReleaseConnections()
		{
			if (connection != null)
			{
				connection.Dispose();
				connection = null;
			}
		}

		/// <summary>
		/// Deletes rows and streams each deleted row to the deleted-records output. It first tries
		/// one set-based command; if that throws, it falls back to selecting the rows to delete and
		/// deleting them one at a time. outTableDeleteResultsBuffer always gets end-of-rowset, on either path.
		/// </summary>
		private void BulkDelete2()
		{
			try
			{
				using (DbCommand command = DatabaseCommands.SetupMergeOnlyDeleteResultCommand(this, true, false, true))
					Pipeline_GetInsertedKeys(command.ExecuteReader(), _deletedColumnMap, outTableDeleteResultsBuffer);
			}
			catch
			{
				// On the fallback path the command is chosen by provider: OLE DB and ADO.NET SQL
				// Server connections each get their own delete command.
				DbCommand command = null;
				bool bError = false;

				if (databaseRecognize.OleDb.IsSqlServer)
					command = OleDbCommands.SetupSqlServerDeleteResultsCommand(this);
				else if (databaseRecognize.AdoNet.IsSqlServer)
					command = SqlServerCommands.SetupDeleteCommand(this, true);

				// For ADO.NET, every row to delete is first read into memory and the select reader
				// is closed before any delete runs. An open SqlDataReader blocks other commands on
				// the same connection unless multiple active result sets are enabled.
				if (databaseRecognize.AdoNet.IsSqlServer)
				{
					List<Dictionary<string, object>> rows = new List<Dictionary<string, object>>();
					using (DbCommand cmd = SqlServerCommands.SetupSelectToDelete(this))
					using (DbDataReader reader = cmd.ExecuteReader())
					{
						// Column names are read once. Each row then becomes a dictionary keyed by
						// name; for example, a selected row with Id 5 and Name "a" becomes {Id: 5,
						// Name: "a"}.
						int fieldCount = reader.FieldCount;
						string[] fieldNames = new string[fieldCount];
						for (int i = 0; i < fieldCount; i++)
						{
							fieldNames[i] = reader.GetName(i);
						}
						while (reader.Read())
						{
							Dictionary<string, object> row = new Dictionary<string, object>();
							for (int i = 0; i < fieldCount; i++)
							{
								row[fieldNames[i]] = reader.GetValue(i);
							}
							rows.Add(row);
						}
					}
					foreach (Dictionary<string, object> row in rows)
					{
						foreach (DbParameter param in command.Parameters)
						{
							string paramName = param.ParameterName;
							// A SQL Server parameter whose name starts with DublicatedParamName
							// reads the column named by the rest of its name, so a parameter named
							// that prefix plus "Id" takes row["Id"]. Every other parameter must
							// match a selected column name exactly.
							if (SqlServerCommands.IsSqlServerParameter(param) &&
							    param.ParameterName.StartsWith(DatabaseCommands.DublicatedParamName))
							{
								paramName = paramName.Substring(DatabaseCommands.DublicatedParamName.Length);
							}

							param.Value = row[paramName];

							string strValue;
							// Parameters are reused across rows, so Size follows each string
							// value. For example, "abc" sets 3, and a longer value in a later row
							// is not held to an earlier size.
							if ((strValue = param.Value as string) != null)
							{
								// Adjust size.
								param.Size = strValue.Length;
							}
						}
						// A failing row only sets bError, and the loop moves on to the next row. A
						// single warning is raised after all rows are done.
						try
						{
							using (DbDataReader reader = command.ExecuteReader())
							{
								// Only the first result row of each delete is passed on to the
								// deleted-records buffer.
								if (reader.Read())
									Pipeline_BulkInsertResult(reader, _deletedColumnMap, outTableDeleteResultsBuffer);
							}
						}
						catch
						{
							bError = true;
						}
					}
				}
				else
				{
					// On this path the select reader stays open while each delete runs, and
					// parameter values are read by their plain names with no prefix stripping.
					using (DbCommand cmd = SqlServerCommands.SetupSelectToDelete(this))
					using (DbDataReader reader = cmd.ExecuteReader())
					{
						while (reader.Read())
						{
							foreach (DbParameter param in command.Parameters)
							{
								param.Value = reader[param.ParameterName];

								string strValue;
								if ((strValue = param.Value as string) != null)
								{
									// Adjust size.
									param.Size = strValue.Length;
								}
							}
							try
							{
								using (DbDataReader resultReader = command.ExecuteReader())
								{
									if (resultReader.Read())
										Pipeline_BulkInsertResult(resultReader, _deletedColumnMap, outTableDeleteResultsBuffer);
								}
							}
							catch
							{
								bError = true;
							}
						}
					}
				}
				// The same command served every row, so it is disposed once here, after both
				// loops.
				command.Dispose();
				if (bError)
					componentHelper.FireWarning(Res.DatabaseDestination.RowsCouldNotBeDeleted);
			}
			outTableDeleteResultsBuffer.SetEndOfRowset();
		}

		#endregion //Runtime

		#region Validation

		public override DTSValidationStatus Validate()
		{
			// The license check comes before any other check.
			componentHelper.VerifyLicensed();
			var status = base.Validate();
			// A corrupt result from the base validation stops here, so none of the later checks
			// see inconsistent metadata.
			if (status == DTSValidationStatus.VS_ISCORRUPT)
				return status;

			if (ComponentMetaData.InputCollection.Count != Constants.ONE)
			{
				bool bCancel;
				ErrorSupport.FireErrorWithArgs(-1071636454, out bCancel, Constants.ONE);
				return DTSValidationStatus.VS_ISCORRUPT;
			}

			if (!VerifyOutputs())
				return DTSValidationStatus.VS_ISCORRUPT;

			// The database support check applies only when BatchSize is above 1 and the action is
			// Update, Upsert or Delete. It also needs a connection and a recognizer to be present;
			// without them it is skipped.
			if (BatchSize > Constants.ONE)
			{
				//validate the target connection is a db we support
				if (Action == ActionTypes.Update || Action == ActionTypes.Upsert || Action == ActionTypes.Delete)
				{
					if (connection != null && databaseRecognize != null && !databaseRecognize.IsDatabaseRecognized)
					{
						bool bCancel;
						ErrorSupport.FireErrorWithArgs(-1073548540, out bCancel,
							Consts.Action + Constants.SPACES_3 + Action +
							Constants.SPACES_3 + Res.DatabaseDestination.UnsupportedDatabase);
						return DTSValidationStatus.VS_ISBROKEN;
					}
				}
			}

			if (string.IsNullOrEmpty(Table))
			{
				bool bCancel;
				ErrorSupport.FireErrorWithArgs(-1073548540, out bCancel,
					Res.Common.DestinationTableNotSpecified);
				return DTSValidationStatus.VS_ISBROKEN;
			}

			// A live connection with no external columns yet returns VS_NEEDSNEWMETADATA, which
			// asks for ReinitializeMetaData to run and read the table schema.
			if (connection != null && ComponentMetaData.ValidateExternalMetadata &&
				ComponentMetaData.InputCollection[Constants.ZERO].ExternalMetadataColumnCollection.Count == 0)
			{
				return DTSValidationStatus.VS_NEEDSNEWMETADATA;
			}

			//validate things
			var wrpInput = ComponentMetaData.InputCollection[Constants.ZERO];
			if (wrpInput.InputColumnCollection.Count == Constants.ZERO)
			{
				bool bCancel;
				ErrorSupport.FireErrorWithArgs(-1073548540, out bCancel,
					string.Format(Res.Common.ColumnsNotMapped_1P, wrpInput.Name));
				return DTSValidationStatus.VS_ISBROKEN;
			}

			if (!VerifyMergeRestrictions())
				return DTSValidationStatus.VS_ISBROKEN;

			// All three mapping checks run, and any failure downgrades the status, so every
			// problem is reported in one pass instead of stopping at the first.
			if (ComponentMetaData.ValidateExternalMetadata)
			{
				DatabaseDestinationMappings stgMappings = DatabaseDestinationMappings.GetStagingMappings(ComponentMetaData);

				if (!VerifyColumns(wrpInput, stgMappings))
					status = DTSValidationStatus.VS_ISBROKEN;
				if (!ValidateOleDbMappings(stgMappings))
					status = DTSValidationStatus.VS_ISBROKEN;
				if (!ValidateOdbcMappings(stgMappings, wrpInput))
					status = DTSValidationStatus.VS_ISBROKEN;
			}

			return status;
		}

		/// <summary>
		/// Merge passes only on a SQL Server connection through OLE DB, ODBC or ADO.NET with a
		/// BatchSize other than 1. For example, SQL Server with 1000 passes and SQL Server with 1
		/// fails. Any other database fails because invalid starts as true, while a null recognizer
		/// skips the check.
		/// </summary>
		private bool VerifyMergeRestrictions()
		{
			if (Action != ActionTypes.Merge || databaseRecognize == null)
				return true;

			bool invalid = true;
			if (databaseRecognize.OleDb.IsSqlServer || databaseRecognize.Odbc.IsSqlServer || databaseRecognize.AdoNet.IsSqlServer)
			{
				invalid = BatchSize == 1;
			}

			if (invalid)
			{
				bool bCancel;
				ErrorSupport.FireErrorWithArgs(-1073548540, out bCancel, Res.DatabaseDestination.MergeOnlyInSQLServerBulkMode);
				return false;
			}
			return true;
		}

		/// <summary>
		/// Errors are collected rather than returned early, so every missing clause is reported.
		/// Insert, Upsert and Merge need insert columns, Update needs update columns, and every
		/// action except Insert needs where-clause columns.
		/// </summary>
		private bool VerifyColumns(Wrapper.IDTSInput100 input, DatabaseDestinationMappings stgMappings)
		{
			bool bRes = true;
			if (Action == ActionTypes.Insert || Action == ActionTypes.Upsert || Action == ActionTypes.Merge)
			{
				if (stgMappings.InsertMappingsStaging.Keys.Count < Constants.ONE)
				{
					bool bCancel;
					ErrorSupport.FireErrorWithArgs(-1073548540, out bCancel, Res.DatabaseDestination.NoInsertClauseColumns);
					bRes = false;
				}
			}
			if (Action == ActionTypes.Update)
			{
				if (stgMappings.UpdateMappingsStaging.Keys.Count < Constants.ONE)
				{
					bool bCancel;
					ErrorSupport.FireErrorWithArgs(-1073548540, out bCancel, Res.DatabaseDestination.NoUpdateClauseColumns);
					bRes = false;
				}
			}
			if (Action != ActionTypes.Insert)
			{
				if (stgMappings.WhereMappingsStaging.Keys.Count < Constants.ONE)
				{
					bool bCancel;
					ErrorSupport.FireErrorWithArgs(-1073548540, out bCancel, Res.DatabaseDestination.NoWhereClauseColumns);
					bRes = false;
				}

				// With no override, merge mappings are checked only for Merge whose error rows do
				// not fail the component. With an override, each error from GetCustomClauseErrors
				// is fired, and in that same Merge case the executable insert and update mappings
				// are passed in along with a warning.
				string matchClause = OverrideMatchClause;
				if (string.IsNullOrWhiteSpace(matchClause))
				{
					if (Action == ActionTypes.Merge && input.ErrorRowDisposition != Wrapper.DTSRowDisposition.RD_FailComponent)
					{
						// to use when ErrorRowDisposition!=RD_FailComponent
						if (!ValidateMergeMappings(stgMappings))
							bRes = false;
					}
				}
				else
				{
					Dictionary<string, string> dstInsertMappings = null, dstUpdateMappings = null;
					if (Action == ActionTypes.Merge && input.ErrorRowDisposition != Wrapper.DTSRowDisposition.RD_FailComponent)
					{
						// to use when ErrorRowDisposition!=RD_FailComponent
						dstInsertMappings = stgMappings.InsertMappingsExec;
						dstUpdateMappings = stgMappings.UpdateMappingsExec;
						componentHelper.FireWarning(Res.DatabaseDestination.InsertColumnsMustMatchWarning);
					}
					foreach (string vixError in stgMappings.GetCustomClauseErrors(
						this, matchClause, ExternalColumns, dstInsertMappings, dstUpdateMappings))
					{
						bool bCancel;
						ErrorSupport.FireErrorWithArgs(-1073548540, out bCancel, vixError);
						bRes = false;
					}
				}
			}
			return bRes;
		}

		/// <summary>
		/// A result component accepts either only the error output or the full set for its action:
		/// 2 outputs for Insert, Update or Delete, 3 for Upsert and 4 for Merge. For example,
		/// Upsert with 2 outputs fails and reports 3. Any other component must have exactly 1
		/// output.
		/// </summary>
		private bool VerifyOutputs()
		{
			// Verify output count.
			if (databaseRecognize == null)
				return true;
			int outCountRequired = 1;
			if (databaseRecognize.IsResultComponent)
			{
				switch (Action)
				{
					case ActionTypes.Insert:
					case ActionTypes.Update:
					case ActionTypes.Delete:
						outCountRequired = 2;
						break;
						
					case ActionTypes.Upsert:
						outCountRequired = 3;
						break;

					case ActionTypes.Merge:
						outCountRequired = 4;
						break;
				}
				if (ComponentMetaData.OutputCollection.Count != 1 && ComponentMetaData.OutputCollection.Count != outCountRequired)
				{
					bool bCancel;
					ErrorSupport.FireErrorWithArgs(-1071636456, out bCancel, outCountRequired);
					return false;
				}
			}
			else
			{
				if (ComponentMetaData.OutputCollection.Count != 1)
				{
					bool bCancel;
					ErrorSupport.FireErrorWithArgs(-1071636456, out bCancel, Constants.ONE);
					return false;
				}
			}
			return true;
		}
		#endregion //Validation

		#region Update

		/// <summary>
		/// Updates the meta data by reading properties, external columns, and re-building virtual inputs/outputs.
		/// 
		/// Pipeline Reinit Flow (method order):
		///  1) AcquireConnections
		///  2) Validate
		///  3) ReinitializeMetaData
		///  4) Validate
		/// </summary>
		public override void ReinitializeMetaData()
		{
			base.ReinitializeMetaData();

			// The current mappings are read before the stored ones are reset to empty, so the old
			// mappings survive in this variable and are matched against the new columns further
			// down.
			DatabaseDestinationMappings mappings = DatabaseDestinationMappings.GetMappings(ComponentMetaData);
			DatabaseDestinationMappings.GetEmptyMappings(ComponentMetaData).SaveMappings(Action);

			string dstTable = Table;
			// These checks come after the reset, so a throw here leaves the stored mappings empty.
			if (string.IsNullOrEmpty(dstTable))
				throw new PipelineComponentHResultException(Res.Common.DestinationTableNotSpecified, -1071628250);
			if (connection == null)
				throw new PipelineComponentHResultException(Res.Common.NoConnectionForMetadata, -1071628250);

			DataTable schema = null;
			DbCommand cmd = null;
			DbDataReader reader = null;
			try
			{
				// For connections other than ODBC, the schema comes from a SchemaOnly reader. OLE
				// DB opens the table directly by name, and the other providers run a SELECT *
				// against it.
				if (!databaseRecognize.IsOdbc)
				{
					cmd = connection.CreateCommand();
					if (connection is System.Data.OleDb.OleDbConnection)
					{
						cmd.CommandType = CommandType.TableDirect;
						cmd.CommandText = dstTable;
					}
					else
					{
						cmd.CommandType = CommandType.Text;
						cmd.CommandText = "SELECT * FROM " + dstTable;
					}

					reader = cmd.ExecuteReader(CommandBehavior.SchemaOnly);
					schema = reader.GetSchemaTable();
					// A null schema ends the method early, with the mappings left in their reset
					// state; the finally block still disposes the reader and command.
					if (schema == null)
						return;
				}

				List<string> allExtColumns = new List<string>();
				List<string> wrpInCols = new List<string>();
				List<string> objectColumns = new List<string>();
				RefreshColumn[] extColumns;
				if (databaseRecognize.IsOleDb)
				{
					ArrayList columns = new ArrayList();

					// The table name is split into schema and table parts. For example,
					// "[dbo].[Orders]" and "dbo.Orders" both give schema dbo and table Orders,
					// while for "Orders" the schema group does not match.
					Match m = Regex.Match(dstTable, @"^((\[(?<schema>[^\]]+)\]\s*\.\s*)?\[(?<table>[^\]]+)\]|((?<schema>[^\.]+?)\.)??(?<table>[^\.]+?))$");
					using (DataTable colsSchema =
						((System.Data.OleDb.OleDbConnection)connection).GetOleDbSchemaTable(
							System.Data.OleDb.OleDbSchemaGuid.Columns, new object[] { null, m.Groups["schema"].Value, m.Groups["table"].Value, null }))
					{
						Dictionary<string, int> colIndex;
						GetOleDbReader(cmd, reader, out colIndex);

						foreach (DataRow oSchemaInfo in schema.Rows)
						{
							DTS.DataType dataType;
							int length, precision = 0, scale = 0, codepage = 0;
							string name = (string)oSchemaInfo["ColumnName"];

							// Each column's type, length, precision, scale and code page are
							// worked out from both the OLE DB column rowset and the reader's
							// schema row. AdjustColumnType then refines the type using the
							// reported ColumnSize.
							GetDtsTypeFromDataRow(colsSchema, colIndex, name, oSchemaInfo, out dataType, out length, out precision, out scale, out codepage);

							int size = (int)oSchemaInfo["ColumnSize"];
							UtilsDB.AdjustColumnType(ref dataType, databaseRecognize, oSchemaInfo, size);

							RefreshColumn extCol = new RefreshColumn
							{
								Name = name,
								DataType = dataType,
								Length = length,
								Precision = precision,
								Scale = scale,
								CodePage = codepage
							};
							columns.Add(extCol);
							allExtColumns.Add(name);
						}
					}
					extColumns = (RefreshColumn[])columns.ToArray(typeof(RefreshColumn));
				}
				else if (databaseRecognize.IsOdbc)
				{
					extColumns = UtilsDB.GetOdbcExternalColumns((System.Data.Odbc.OdbcConnection)connection, databaseRecognize,
						dstTable, DefaultCodePage, allExtColumns);
				}
				else
				{
					// The query is deferred, and each row runs an immediately invoked lambda.
					// allExtColumns and objectColumns are filled only when ToArray enumerates it
					// below.
					IEnumerable<RefreshColumn> extCols = from DataRow sRow in schema.Rows.OfType<DataRow>()
						select
							new Func<RefreshColumn>(() =>
							{
								string name = (string) sRow[DbFields.SchemaName];
								DTS.DataType dataType;
								int length;
								int precision = 0, scale = 0, codepage = 0;
								try
								{
									if (databaseRecognize.AdoNet.IsPostgre)
									{
										CDCHelper.GetDtsTypeFromNpgsqlDataRow(sRow, out dataType, out length, out precision, out scale, out codepage);
									}
									else
									{
										Utils.GetDtsTypeFromDataRow(sRow, out dataType, out length, out precision, out scale,
											out codepage);
									}
								}
								catch (Exception)
								{
									// Any failure while mapping a type falls back to DT_WSTR of
									// length 255 and records the column in objectColumns.
									dataType = DTS.DataType.DT_WSTR;
									length = 255;
									objectColumns.Add(name);
								}
								var col = new RefreshColumn
								{
									Name = name,
									DataType = dataType,
									Length = length,
									Precision = precision,
									Scale = scale,
									CodePage = codepage,
								};
							
								int size = (int) sRow[DbFields.SchemaSize];
								// For Teradata over ODBC, the size is corrected from the column's
								// precision, and the corrected size is kept on the column as a
								// property.
								if (databaseRecognize.Odbc.IsTeradata)
								{
									TdUtils.FixColumnSize(col.Precision, ref col.DataType, ref size);
									col.Properties = new[]
									{
										new PropertyDefinition
										{
											Name = DbFields.SchemaSize,
											Value = size
										}
									};
								}
								UtilsDB.AdjustColumnType(ref col.DataType, databaseRecognize, sRow, size);
							
								allExtColumns.Add(name);
							
								return col;
							})();
					extColumns = extCols.ToArray();
				}

				componentHelper.RefreshExternalColumns(extColumns, false);

				ComponentMetaData.CustomPropertyCollection[Consts.ObjectColumnsNames].Value = string.Join(";", objectColumns);

				// Upstream column names are gathered so RefreshMappings can match the new external
				// columns against the columns actually available on the input.
				foreach (IDTSVirtualInputColumn100 vImpCol in ComponentMetaData.InputCollection[Constants.ZERO].GetVirtualInput().VirtualInputColumnCollection)
					wrpInCols.Add(vImpCol.Name);

				mappings.RefreshMappings(allExtColumns, wrpInCols);
				mappings.SaveMappings(Action);

				// The error output is always kept. The other outputs are listed only for result
				// components, with the names tied to the action, and UpdateOutputs checks the
				// output set against these names.
				Hashtable outputsNameValues = new Hashtable {{Res.DatabaseDestination.ErrorOutput, null}};
				if (databaseRecognize.IsResultComponent)
				{
					var outColumns = AdjustRefreshColumns(extColumns);
					switch (Action)
					{
						case ActionTypes.Insert:
							outputsNameValues[Res.DatabaseDestination.InsertedRecordsOutput] = outColumns;
							break;
						case ActionTypes.Update:
							// Updated-records columns go through AddErrorColumns, while the
							// inserted and deleted outputs take the plain column list.
							outputsNameValues[Res.DatabaseDestination.UpdatedRecordsOutput] = AddErrorColumns(outColumns);
							break;
						case ActionTypes.Upsert:
							outputsNameValues[Res.DatabaseDestination.InsertedRecordsOutput] = outColumns;
							outputsNameValues[Res.DatabaseDestination.UpdatedRecordsOutput] = AddErrorColumns(outColumns);
							break;
						case ActionTypes.Merge:
							outputsNameValues[Res.DatabaseDestination.InsertedRecordsOutput] = outColumns;
							outputsNameValues[Res.DatabaseDestination.UpdatedRecordsOutput] = AddErrorColumns(outColumns);
							outputsNameValues[Res.DatabaseDestination.DeletedRecordsOutput] = outColumns;
							break;
						case ActionTypes.Delete:
							outputsNameValues[Res.DatabaseDestination.DeletedRecordsOutput] = outColumns;
							break;
					}
				}

				// UpdateOutputs receives only the names, and the column lists are applied
				// afterwards.
				UpdateOutputs(new ArrayList(outputsNameValues.Keys));

				foreach (DictionaryEntry item in outputsNameValues)
				{
					// The error output has a null value and is skipped. Each other output has its
					// columns synced to the list and then sorted into external-column order.
					if (item.Value != null)
					{
						Wrapper.IDTSOutput100 output = ComponentMetaData.OutputCollection[item.Key];
						RefreshColumn[] columns = ((RefreshColumn[]) item.Value);

						ComponentMetadataUpdater.SyncOutputColumns(output, columns, false);
						ComponentMetadataUpdater.SortOutputColumns(output.OutputColumnCollection, columns.Select(x => x.Name).ToList());
					}
				}
			}
			finally
			{
				// The reader, command and schema table are disposed even when the method throws or
				// returns early.
				if (reader != null)
					reader.Dispose();
				if (cmd != null)
					cmd.Dispose();
				if (schema != null)
					schema.Dispose();
			}
		}
		#endregion //Update
	}
}
