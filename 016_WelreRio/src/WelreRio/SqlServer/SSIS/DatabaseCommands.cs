/*
 * Runs parameterised database commands for a destination component, one pipeline buffer row at a
 * time, and builds the SQL text for staging-table merge, update, delete, insert, truncate and drop
 * operations. For each call, Execute fills the command's input parameters from the current buffer
 * row and runs it in the requested mode. When a provider exception occurs, the input's
 * ErrorRowDisposition decides the outcome: redirect the row to the error output with the joined
 * error messages, rethrow, or otherwise swallow it and return a fallback result. The Setup methods
 * build command text from resource templates. They fill the templates with table names, aliases,
 * match and SET lists from the execution mappings, and OUTPUT lists from the component's named
 * outputs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.Odbc;
using System.Data.OleDb;
using System.Data.SqlClient;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;

using Microsoft.SqlServer.Dts.Pipeline.Wrapper;

namespace WelreRio.SqlServer.SSIS
{
	static partial class DatabaseCommands
	{
		/// <summary>
		/// Created once when the type is initialised: a GUID formatted with "N", so 32 hex digits
		/// and no hyphens. It stays the same for the life of the loaded type.
		/// </summary>
		public static readonly string SecondTempTableSuffix = Guid.NewGuid().ToString("N");
		/// <summary>
		/// Prefix that Execute strips from SQL Server parameter names before looking up the buffer
		/// column. For example, a parameter named "Dp1Price" reads the same input column as
		/// "Price", so one column can feed two parameters.
		/// </summary>
		public static readonly string DublicatedParamName = "Dp1";

		/// <summary>
		/// Chooses which call Execute makes on the command. Action hands the command to a
		/// caller-supplied delegate instead of running it directly.
		/// </summary>
		public enum ExecuteMode
		{
			NonQuery = 0,
			Scalar = 1,
			Reader = 2,
			Action = 3,
		}

		#region Execute commands

		/// <summary>
		/// Advances through every remaining row of the buffer and executes the command once per
		/// row. The count includes rows whose execution failed and was redirected or ignored.
		/// </summary>
		internal static int ExecuteNonQueryDbCommand(DatabaseDestination data, PipelineBufferWS buffer, ref DbCommand command, int errorCodeIndex)
		{
			// SETUP VARIABLES
			int rowCount = 0;
			// NextRow moves to the next row and returns false once the buffer is exhausted, so an
			// empty buffer returns 0 without touching the command.
			while (buffer.Wrapped.NextRow()) {
				Execute(data, buffer, ref command, errorCodeIndex, ExecuteMode.NonQuery, null);
				++rowCount;
			}
			return rowCount;
		}

		/// <summary>
		/// Runs the command once against the current row without advancing the buffer. It uses
		/// Scalar mode but discards the value, so the method returns 1 even when the execution
		/// failed and was redirected.
		/// </summary>
		internal static int ExecuteSingleNonQueryDbCommand(DatabaseDestination data, PipelineBufferWS buffer, ref DbCommand command, int errorCodeIndex)
		{
			Execute(data, buffer, ref command, errorCodeIndex, ExecuteMode.Scalar, null);
			return 1;
		}

		/// <summary>
		/// The unboxing cast relies on Scalar mode always yielding an int: the converted scalar, or
		/// -1 after a swallowed error. Convert.ToInt32 turns a null scalar into 0.
		/// </summary>
		internal static int ExecuteScalarDbCommand(DatabaseDestination data, PipelineBufferWS buffer, ref DbCommand command, int errorCodeIndex)
		{
			return (int)Execute(data, buffer, ref command, errorCodeIndex, ExecuteMode.Scalar, null);
		}

		/// <summary>
		/// Returns a reader already advanced to its first row. It returns null when the query
		/// produced no rows or when an error was redirected or ignored. Callers must read the
		/// current record before calling Read again.
		/// </summary>
		internal static DbDataReader ExecuteReaderDbCommand(DatabaseDestination data, PipelineBufferWS buffer, ref DbCommand command, int errorCodeIndex)
		{
			return (DbDataReader)Execute(data, buffer, ref command, errorCodeIndex, ExecuteMode.Reader, null);
		}

		/// <summary>
		/// Whatever the delegate returns is cast to DbDataReader, so the delegate must return a
		/// reader or null.
		/// </summary>
		internal static DbDataReader ExecuteActonDbCommand(DatabaseDestination data, PipelineBufferWS buffer, ref DbCommand command, int errorCodeIndex, Func<DbCommand, object> command_action)
		{
			return (DbDataReader)Execute(data, buffer, ref command, errorCodeIndex, ExecuteMode.Action, command_action);
		}

		/// <summary>
		/// Central executor for all modes. The command is passed by ref because the generic
		/// exception path can replace it with a new command, and that replacement must reach the
		/// caller.
		/// </summary>
		private static object Execute(DatabaseDestination data, PipelineBufferWS buffer, ref DbCommand command, int errorCodeIndex, ExecuteMode execute_mode, Func<DbCommand, object> command_action)
		{
			// Starts at 0, which is what NonQuery mode returns on the non-PostgreSQL path, because
			// that path never assigns the result.
			object result = 0;
			DbDataReader reader = null;
			// The first input supplies the error disposition. The first output's ID is the target
			// handed to DirectErrorRow when a row is redirected.
			var input = data.ComponentMetaData.InputCollection[0];
			var output = data.ComponentMetaData.OutputCollection[0];

			int command_params = command.Parameters.Count;
			bool isErrorPresent = false;

			// Only Input-direction parameters are filled. Output and return-value parameters keep
			// whatever they held before.
			for (int i = 0; i < command_params; i++)
			{
				DbParameter param = command.Parameters[i];
				if (param.Direction == ParameterDirection.Input)
				{
					string paramName = param.ParameterName;

					// The prefix is stripped only for parameters that SqlServerCommands recognises
					// as SQL Server parameters. Other providers look up the name unchanged.
					if (SqlServerCommands.IsSqlServerParameter(param) && param.ParameterName.StartsWith(DublicatedParamName))
					{
						paramName = paramName.Substring(DublicatedParamName.Length);
					}

					param.Value = data.GetInputBufferValue(buffer, paramName);

					// Sizing a string parameter to its value, for example "abcd" giving Size 4,
					// keeps each row's size in step with its value. Non-string values leave Size
					// as it was.
					if (param.Value is string)
					{
						param.Size = ((string)(param.Value)).Length;
					}
				}
			}

			try {

				switch (execute_mode) {
					case ExecuteMode.NonQuery:

						// This is an exact type match, so only the Npgsql connection class itself
						// takes this path. Input parameter values are copied into a name-keyed
						// dictionary (a repeated name keeps the last value) and sent through the
						// component's PostgreSQL connection. The remote call's return value
						// becomes the result.
						if (command.Connection.GetType() == typeof(Npgsql.NpgsqlConnection)) {
							WelreRio.PostgreSQL.Connection cn = PostrgeDatabaseCommands.TryGetPostgreSqlConnection(data);
							Dictionary<string, object> paramsValues = new Dictionary<string, object>();
							foreach (DbParameter param in command.Parameters) {
								if (param.Direction == ParameterDirection.Input) {
									paramsValues[param.ParameterName] = param.Value;
								}
							}
							result = cn.ExecuteNonQueryRemote(command.CommandText, paramsValues, command.CommandTimeout);
						}
						else {

							// The affected-row count returned here is discarded, so this path
							// returns the initial 0.
							command.ExecuteNonQuery();
						}
						break;

					case ExecuteMode.Scalar:
						result = Convert.ToInt32(command.ExecuteScalar());
						break;

					// The result is cleared first so that a failure in ExecuteReader or Read
					// leaves null as the returned value.
					case ExecuteMode.Reader:
						result = null;
						reader = command.ExecuteReader();
						// A reader with at least one row is handed to the caller open and already
						// on that row. A reader with no rows is disposed here and null is
						// returned.
						if (reader.Read()) {
							result = reader;
						}
						else {
							reader.Dispose();
						}
						break;

					case ExecuteMode.Action:
						result = command_action(command);
						break;
				}
			}

			catch (OleDbException exc)
			{
				// OLE DB failure. The redirect branch runs only under RD_RedirectRow, and the
				// rethrow only under RD_FailComponent. Any other disposition swallows the error,
				// and the fallback result is set after the catch blocks.
				isErrorPresent = true;

				if (input.ErrorRowDisposition == DTSRowDisposition.RD_RedirectRow)
				{
					// An index of -1 means no error text column is available. The row is still
					// redirected, but without a message.
					if (errorCodeIndex != -1)
					{
						var errorMessages = new StringBuilder();
						foreach (OleDbError oleError in exc.Errors)
						{
							if (errorMessages.Length > 0)
							{
								errorMessages.Append(Environment.NewLine);
							}
							// The trims turn a message ending in "\r\n" into clean text: "x\r\n"
							// becomes "x\r", then "x". Messages are joined one per line.
							errorMessages.Append(oleError.Message.TrimEnd('\n').TrimEnd('\r'));
						}
						//because we store error message for mesage store big text column
						buffer.Wrapped[errorCodeIndex] = errorMessages.ToString();
					}

					//half of the work here is cirrectly handled by task visual studio designer. More precisely see DTSPipelineWrapper.ErrorInfoWrapper and DTSPipelineWrapper.BufferWrapper.DirectErrorRow
					//direct error row internally calls passthrough buffer logic and using our buffer.Wrapped[errorCodeIndex] = errorMessage value as error message for current record.

					buffer.Wrapped.DirectErrorRow(output.ID, GetNoCodeOrNumber(exc.Errors[0].NativeError), -1);
				}
				else if (input.ErrorRowDisposition == DTSRowDisposition.RD_FailComponent)
				{
					// A bare throw keeps the original stack trace, and the fallback result below
					// is never reached.
					throw;
				}
			}
			catch (OdbcException exc)
			{
				// ODBC failure, handled the same way as OLE DB. The error code comes from the
				// first error's NativeError.
				isErrorPresent = true;

				if (input.ErrorRowDisposition == DTSRowDisposition.RD_RedirectRow)
				{
					if (errorCodeIndex != -1)
					{
						var errorMessages = new StringBuilder();
						foreach (OdbcError OdbcError in exc.Errors)
						{
							if (errorMessages.Length > 0)
							{
								errorMessages.Append(Environment.NewLine);
							}
							errorMessages.Append(OdbcError.Message.TrimEnd('\n').TrimEnd('\r'));
						}
						//because we store error message for mesage store big text column
						buffer.Wrapped[errorCodeIndex] = errorMessages.ToString();
					}

					//half of the work here is cirrectly handled by task visual studio designer. More precisely see DTSPipelineWrapper.ErrorInfoWrapper and DTSPipelineWrapper.BufferWrapper.DirectErrorRow
					//direct error row internally calls passthrough buffer logic and using our buffer.Wrapped[errorCodeIndex] = errorMessage value as error message for current record.

					buffer.Wrapped.DirectErrorRow(output.ID, GetNoCodeOrNumber(exc.Errors[0].NativeError), -1);
				}
				else if (input.ErrorRowDisposition == DTSRowDisposition.RD_FailComponent)
				{
					throw;
				}
			}
			catch (SqlException exc)
			{
				// SqlClient failure. Unlike the OLE DB and ODBC paths, the error code comes from
				// the first error's Number.
				isErrorPresent = true;

				if (input.ErrorRowDisposition == DTSRowDisposition.RD_RedirectRow)
				{
					if (errorCodeIndex != -1)
					{
						var errorMessages = new StringBuilder();
						foreach (SqlError SqlError in exc.Errors)
						{
							if (errorMessages.Length > 0)
							{
								errorMessages.Append(Environment.NewLine);
							}
							errorMessages.Append(SqlError.Message.TrimEnd('\n').TrimEnd('\r'));
						}
						//because we store error message for mesage store big text column
						buffer.Wrapped[errorCodeIndex] = errorMessages.ToString();
					}

					//half of the work here is cirrectly handled by task visual studio designer. More precisely see DTSPipelineWrapper.ErrorInfoWrapper and DTSPipelineWrapper.BufferWrapper.DirectErrorRow
					//direct error row internally calls passthrough buffer logic and using our buffer.Wrapped[errorCodeIndex] = errorMessage value as error message for current record.

					buffer.Wrapped.DirectErrorRow(output.ID, GetNoCodeOrNumber(exc.Errors[0].Number), -1);
				}
				else if (input.ErrorRowDisposition == DTSRowDisposition.RD_FailComponent)
				{
					throw;
				}
			}
			catch (Exception exc)
			{
				// Covers any other exception type, such as the Npgsql path or a failing delegate.
				// It finds error details by reflection, because the exception type is not known at
				// compile time.
				isErrorPresent = true;

				if (input.ErrorRowDisposition == DTSRowDisposition.RD_RedirectRow)
				{
					// Stays -1 unless some error object exposes Number or ErrorCode.
					// GetNoCodeOrNumber leaves -1 unchanged.
					int errNum = -1;

					if (errorCodeIndex != -1)
					{
						// Looks for an Errors property on the exception. When none exists, the
						// exception's own Message, trimmed, becomes the error text.
						PropertyInfo errorsCollectionProperty = exc.GetType().GetProperty("Errors");
						if (errorsCollectionProperty != null)
						{
							var errorMessages = new StringBuilder();
							foreach (object error in (ICollection)errorsCollectionProperty.GetValue(exc, null))
							{
								Type errorType = error.GetType();

								// The code is taken from the first error that has Number, or
								// failing that ErrorCode. Errors that expose neither are skipped,
								// and later ones are tried while errNum is still -1.
								if (errNum == -1)
								{
									PropertyInfo numberProperty = errorType.GetProperty("Number");
									if (numberProperty != null)
									{
										errNum = (int)numberProperty.GetValue(error, null);
									}
									else
									{
										PropertyInfo myErrorCodeProperty = errorType.GetProperty("ErrorCode");
										if (myErrorCodeProperty != null)
										{
											errNum = (int)myErrorCodeProperty.GetValue(error, null);
										}
									}
								}

								// The loop stops at the first error object without a Message
								// property. The error text column is then assigned after the loop
								// ends.
								PropertyInfo messageProperty = errorType.GetProperty("Message");
								if (messageProperty != null)
								{
									if (errorMessages.Length > 0)
									{
										errorMessages.Append(Environment.NewLine);
									}
									string msg = (string)messageProperty.GetValue(error, null);
									errorMessages.Append(msg.TrimEnd('\n').TrimEnd('\r'));
								}
								else
								{
									//we store error message for mesage store big text column
									buffer.Wrapped[errorCodeIndex] = exc.Message.TrimEnd('\n').TrimEnd('\r');
									break;
								}
							}
							//we store error message for mesage store big text column
							buffer.Wrapped[errorCodeIndex] = errorMessages.ToString();
						}
						else
						{
							//we store error message for mesage store big text column
							buffer.Wrapped[errorCodeIndex] = exc.Message.TrimEnd('\n').TrimEnd('\r');
						}
					}
					//half of the work here is cirrectly handled by task visual studio designer. More precisely see DTSPipelineWrapper.ErrorInfoWrapper and DTSPipelineWrapper.BufferWrapper.DirectErrorRow
					//direct error row internally calls passthrough buffer logic and using our buffer.Wrapped[errorCodeIndex] = errorMessage value as error message for current record.

					//we should record error member because some transactions can succeed even if exception is caught (ex. Bulk insert with uniqueness constraint)
					buffer.Wrapped.DirectErrorRow(output.ID, GetNoCodeOrNumber(errNum), -1);

					// When the exception's type name equals this string, a fresh command is
					// created on the same connection with the same text and the same parameter
					// objects. It replaces the caller's command through the ref parameter.
					if (exc.GetType().Name == "WelreRio.SqlServer.SSIS.SqlStatementCommand+Error") {
						DbCommand newCommand = command.Connection.CreateCommand();
						newCommand.CommandText = command.CommandText;
						foreach (DbParameter item in command.Parameters) {
							newCommand.Parameters.Add(item);
						}
						command = newCommand;
					}
				}
				else if (input.ErrorRowDisposition == DTSRowDisposition.RD_FailComponent)
				{
					throw;
				}
			}

			// Resolve case when error but not FailComponent
			if (isErrorPresent)
			{
				// A reader can exist here only if ExecuteReader succeeded and Read then threw. It
				// is disposed so no open reader is left on the connection.
				if (reader != null)
				{
					reader.Dispose();
				}

				// Fallback results after a swallowed or redirected error. Action gives null and
				// Scalar gives -1. Reader already gives null, and NonQuery keeps 0.
				if (execute_mode == ExecuteMode.Action)
				{
					result = null;
				}
				if (execute_mode == ExecuteMode.Scalar)
				{
					// Set result to default in case of error
					result = -1;
				}
			}

			return result;
		}
		#endregion

		#region Setup claues and statements

		/// <summary>
		/// Setup the where clause list for match on more than 1 conditions 
		/// Replace the parameter names if replaceParameters is true
		/// </summary>
		/// <param name="data"></param>
		/// <param name="replaceParameters"></param>
		/// <param name="replaceParametersWith1To1Match"></param>
		/// <returns></returns>
		public static string GetWhereList(DatabaseDestination data, bool replaceParameters, bool replaceParametersWith1To1Match = false)
		{
			// Builds the match condition between the target alias and the staging-table alias.
			// With no override clause, one clause per where mapping is joined with Res.Spacer.
			// Otherwise the custom clause is rewritten by the mappings object. Column types are
			// fetched in both cases, but only the per-mapping branch uses them.
			string whereList = string.Empty;

			Dictionary<string, string> columnTypes = GetColumnTypes(data, data.Connection);

			DatabaseDestinationMappings mappings = data.ExecutionMappings;

			string whereClause = data.OverrideMatchClause;

			//In case of bulk insert/update replace whenever possible parameter name as in ER
			if (string.IsNullOrWhiteSpace(whereClause)) {
				// In each where mapping, the key is the source parameter name on the staging side
				// and the value is the target column name.
				foreach (var item in mappings.WhereMappingsStaging) {
					string paramKey = item.Key;
					if (replaceParameters) {
						paramKey = ReplaceNotAllowedAt(item.Key);
					}

					string whereItem = GetSingleWhereClause(columnTypes, item.Value, paramKey, replaceParametersWith1To1Match);
					if (!string.IsNullOrEmpty(whereList)) {
						whereList += Res.Spacer;
					}
					whereList += whereItem;
				}
			}
			else {
				whereList = mappings.GetCustomClauseBulkStatement(whereClause, data.ExternalColumns, false, Res.TempTableAlias);
			}
			return whereList;
		}

		/// <summary>
		/// Setup the update list for update/upsert command
		/// </summary>
		/// <param name="data"></param>
		/// <param name="replaceParameters"></param>
		/// <returns></returns>
		private static string GetUpdateList(DatabaseDestination data, bool replaceParameters)
		{
			// Joins one SET item per update mapping with Res.SpacerComma. An empty mapping set
			// gives an empty string. The key is the staging-side name and the value is the target
			// column.
			string updateList = string.Empty;
			DatabaseDestinationMappings mappings = data.ExecutionMappings;
			foreach (var item in mappings.UpdateMappingsStaging)
			{
				string paramKey = item.Key;
				if (replaceParameters)
				{
					paramKey = ReplaceNotAllowedAt(item.Key);
				}
				string updateItem = GetSingleUpdateClause(item.Value, paramKey);
				if (!string.IsNullOrEmpty(updateList))
				{
					updateList += Res.SpacerComma;
				}
				updateList += updateItem;
			}


			return updateList;
		}

		/// <summary>
		/// Setup the single update list for update/upsert command
		/// </summary>
		/// <param name="targetColumn"></param>
		/// <param name="sourceColumn"></param>
		/// <returns></returns>
		private static string GetSingleUpdateClause(string targetColumn, string sourceColumn)
		{
			// Fills the template with target alias and target column as {0}/{1}, and staging alias
			// and source name as {2}/{3}. The same template also serves as the equality form in
			// GetSingleWhereClause.
			return string.Format(Res.DatabaseDestination.SetupMergeUpdateCommandSINGLEUPDATE, Res.TargetTableAlias, targetColumn, Res.TempTableAlias, sourceColumn);
		}

		/// <summary>
		/// Setup the where clause list for match 1 conditions
		/// </summary>
		/// <param name="columnTypes"></param>
		/// <param name="targetColumn"></param>
		/// <param name="sourceColumn"></param>
		/// <param name="replaceParametersWith1To1Match"></param>
		/// <returns></returns>
		private static string GetSingleWhereClause(Dictionary<string, string> columnTypes, string targetColumn, string sourceColumn, bool replaceParametersWith1To1Match)
		{

			string whereItem = null;

			// Column types choose the comparison form: the LIKE template when
			// DbUtils.ShouldUseLike says so, otherwise the SINGLEUPDATE template used as a plain
			// comparison.
			if (DbUtils.ShouldUseLike(targetColumn, columnTypes)) {
				whereItem = string.Format(Res.DatabaseDestination.SetupMergeUpdateCommandSINGLEWHERELIKE, Res.TargetTableAlias, targetColumn, Res.TempTableAlias, sourceColumn);
			}
			else {
				whereItem = string.Format(Res.DatabaseDestination.SetupMergeUpdateCommandSINGLEUPDATE, Res.TargetTableAlias, targetColumn, Res.TempTableAlias, sourceColumn);
			}

			// Wraps the already-chosen comparison as {0} of the 1-to-1 template. The aliases and
			// column names are passed again as {1} to {4}.
			if (replaceParametersWith1To1Match) {
				whereItem = string.Format(Res.DatabaseDestination. SetupMergeUpdateCommandSINGLEWHERE11 , whereItem, Res.TargetTableAlias, targetColumn, Res.TempTableAlias, sourceColumn);
			}

			return whereItem;
		}

		/// <summary>
		/// Setup merge update command
		/// </summary>
		/// <param name="data"></param>
		/// <param name="includeTruncateCommand"></param>
		/// <param name="replaceParametersWith1To1Match"></param>
		/// <returns></returns>
		public static DbCommand SetupMergeUpdateCommand(DatabaseDestination data, bool includeTruncateCommand = true, bool replaceParameters = false, bool replaceParametersWith1To1Match = false)
		{
			// The same truncate text fills both {0} and the last placeholder ({7}), so the
			// template decides where truncation appears. When includeTruncateCommand is false,
			// both are empty. {1}-{4} are table, target alias, staging table and staging alias,
			// {5} is the match list and {6} the SET list.
			DbCommand UpdateCommand = data.Connection.CreateCommand();
			UpdateCommand.CommandTimeout = data.Timeout;
			UpdateCommand.CommandType = CommandType.Text;

			UpdateCommand.CommandText = string.Format(Res.DatabaseDestination.SetupMergeUpdateCommandUPDATE,
								   includeTruncateCommand ? Environment.NewLine + Res.DatabaseDestination.SetupMergeUpdateCommandTRUNCATE : string.Empty,
								   data.Table, Res.TargetTableAlias,
								   data.TempTable, Res.TempTableAlias,
								   GetWhereList(data, replaceParameters, replaceParametersWith1To1Match),
								   GetUpdateList(data, replaceParameters),
								   includeTruncateCommand ? Environment.NewLine + Res.DatabaseDestination.SetupMergeUpdateCommandTRUNCATE : string.Empty);
			return UpdateCommand;
		}

		/// <summary>
		/// Setup merge delete command
		/// </summary>
		/// <param name="data"></param>
		/// <param name="includeTruncateCommand"></param>
		/// <param name="replaceParametersWith1To1Match"></param>
		/// <returns></returns>
		public static DbCommand SetupMergeDeleteCommand(DatabaseDestination data, bool includeTruncateCommand = true, bool replaceParameters = false, bool replaceParametersWith1To1Match = false)
		{
			DbCommand UpdateCommand = data.Connection.CreateCommand();
			UpdateCommand.CommandTimeout = data.Timeout;
			UpdateCommand.CommandType = CommandType.Text;

			UpdateCommand.CommandText = string.Format(Res.DatabaseDestination.SetupMergeDeleteCommandDELETE,
								   includeTruncateCommand ? Environment.NewLine + Res.DatabaseDestination.SetupMergeUpdateCommandTRUNCATE : string.Empty,
								   data.Table, Res.TargetTableAlias,
								   data.TempTable, Res.TempTableAlias,
								   GetWhereList(data, replaceParameters, replaceParametersWith1To1Match),
								   includeTruncateCommand ? Environment.NewLine + Res.DatabaseDestination.SetupMergeUpdateCommandTRUNCATE : string.Empty);
			return UpdateCommand;
		}

		/// <summary>
		/// Setup merge command
		/// </summary>
		/// <param name="data"></param>
		/// <param name="includeTruncateCommand"></param>
		/// <param name="replaceParametersWith1To1Match"></param>
		/// <returns></returns>
		public static DbCommand SetupMergeCommand(DatabaseDestination data, bool includeTruncateCommand = true, bool replaceParameters = false, bool replaceParametersWith1To1Match = false)
		{
			string columnList = string.Empty;
			string valuesList = string.Empty;
			// The column list and the values list grow in the same loop, so the Nth target column
			// always lines up with the Nth staging value.
			DbCommand MergeCommand = data.Connection.CreateCommand();
			MergeCommand.CommandTimeout = data.Timeout;

			// The mapping value is the target column placed in the insert column list. The key,
			// optionally rewritten by ReplaceNotAllowedAt, is read from the staging alias.
			foreach (var item in data.ExecutionMappings.InsertMappingsStaging) {
				string paramKey = item.Key;
				if (replaceParameters) {
					paramKey = ReplaceNotAllowedAt(item.Key);
				}
				if (!string.IsNullOrEmpty(columnList)) {
					columnList += Res.SpacerComma;
					valuesList += Res.SpacerComma;
				}
				columnList += string.Format(Res.DatabaseDestination.SetupMergeUpdateCommandVALUESITEM, item.Value);
				valuesList += string.Format(Res.DatabaseDestination.SetupMergeCommandVALUESITEM, Res.TempTableAlias, paramKey);
			}

			string updateClause = string.Empty;
			// The update branch of the MERGE is emitted only when bulk update mappings exist.
			// Otherwise the placeholder for it is filled with an empty string.
			if (data.HasBulkUpdateMappings) {
				updateClause = string.Format(Res.DatabaseDestination.SetupMergeCommandUPDATECLAUSE, GetUpdateList(data, replaceParameters));
			}

			MergeCommand.CommandType = CommandType.Text;

			MergeCommand.CommandText = string.Format(Res.DatabaseDestination.SetupMergeCommandMERGE,
								   includeTruncateCommand ? Environment.NewLine + Res.DatabaseDestination.SetupMergeUpdateCommandTRUNCATE : string.Empty,
								   data.Table, Res.TargetTableAlias,
								   data.TempTable, Res.TempTableAlias,
								   GetWhereList(data, replaceParameters, replaceParametersWith1To1Match),
								   updateClause,
								   columnList, valuesList,
								   includeTruncateCommand ? Environment.NewLine + Res.DatabaseDestination.SetupMergeUpdateCommandTRUNCATE : string.Empty);
			return MergeCommand;
		}

		/// <summary>
		/// Setup merge with delete widout results command
		/// </summary>
		/// <param name="data"></param>
		/// <param name="includeTruncateCommand"></param>
		/// <param name="replaceParametersWith1To1Match"></param>
		/// <returns></returns>
		public static DbCommand SetupMergeWithDeleteCommand(DatabaseDestination data, bool includeTruncateCommand = true, bool replaceParameters = false, bool replaceParametersWith1To1Match = false)
		{
			// Builds the same insert lists, update clause and match list as SetupMergeCommand. The
			// difference is the WithDelete template that receives them.
			string columnList = string.Empty;
			string valuesList = string.Empty;
			DbCommand MergeCommand = data.Connection.CreateCommand();
			MergeCommand.CommandTimeout = data.Timeout;

			foreach (var item in data.ExecutionMappings.InsertMappingsStaging) {
				string paramKey = item.Key;
				if (replaceParameters) {
					paramKey = ReplaceNotAllowedAt(item.Key);
				}
				if (!string.IsNullOrEmpty(columnList)) {
					columnList += Res.SpacerComma;
					valuesList += Res.SpacerComma;
				}
				columnList += string.Format(Res.DatabaseDestination.SetupMergeUpdateCommandVALUESITEM, item.Value);
				valuesList += string.Format(Res.DatabaseDestination.SetupMergeCommandVALUESITEM, Res.TempTableAlias, paramKey);
			}

			string updateClause = string.Empty;
			if (data.HasBulkUpdateMappings) {
				updateClause = string.Format(Res.DatabaseDestination.SetupMergeCommandUPDATECLAUSE, GetUpdateList(data, replaceParameters));
			}

			MergeCommand.CommandType = CommandType.Text;

			//The following merge has different template
			MergeCommand.CommandText = string.Format(Res.DatabaseDestination.SetupMergeWithDeleteCommandMERGE,
								   includeTruncateCommand ? Environment.NewLine + Res.DatabaseDestination.SetupMergeUpdateCommandTRUNCATE : string.Empty,
								   data.Table, Res.TargetTableAlias,
								   data.TempTable, Res.TempTableAlias,
								   GetWhereList(data, replaceParameters, replaceParametersWith1To1Match),
								   updateClause,
								   columnList, valuesList,
								   includeTruncateCommand ? Environment.NewLine + Res.DatabaseDestination.SetupMergeUpdateCommandTRUNCATE : string.Empty);
			return MergeCommand;
		}

		/// <summary>
		/// Setup delete only command
		/// </summary>
		/// <param name="data"></param>
		/// <param name="includeTruncateCommand"></param>
		/// <param name="replaceParametersWith1To1Match"></param>
		/// <returns></returns>
		public static DbCommand SetupMergeOnlyDeleteCommand(DatabaseDestination data, bool includeTruncateCommand = true, bool replaceParameters = false, bool replaceParametersWith1To1Match = false)
		{
			// Matches against TempTableToDelete rather than TempTable, so rows to delete come from
			// their own staging table.
			DbCommand MergeCommand = data.Connection.CreateCommand();
			MergeCommand.CommandTimeout = data.Timeout;

			//The following merge has different template for delete
			MergeCommand.CommandType = CommandType.Text;

			MergeCommand.CommandText = string.Format(Res.DatabaseDestination.SetupMergeOnlyDeleteCommandDELETE,
								   includeTruncateCommand ? Environment.NewLine + Res.DatabaseDestination.SetupMergeUpdateCommandTRUNCATE : string.Empty,
								   data.Table, Res.TargetTableAlias,
								   data.TempTableToDelete, Res.TempTableAlias,
								   GetWhereList(data, replaceParameters, replaceParametersWith1To1Match),
								   includeTruncateCommand ? Environment.NewLine + Res.DatabaseDestination.SetupMergeUpdateCommandTRUNCATE : string.Empty);
			return MergeCommand;
		}

		/// <summary>
		/// Setup result command for insert only
		/// </summary>
		/// <param name="data"></param>
		/// <returns></returns>
		public static DbCommand SetupInsertResultCommand(DatabaseDestination data)
		{
			// Keys are used as they stand here, with no ReplaceNotAllowedAt. The template takes
			// arguments in a different order: table, values, output list, columns, staging table
			// and staging alias.
			string columnList = string.Empty;
			string valuesList = string.Empty;
			DbCommand UpdateCommand = data.Connection.CreateCommand();
			UpdateCommand.CommandTimeout = data.Timeout;

			foreach (var item in data.ExecutionMappings.InsertMappingsStaging)
			{
				string paramKey = item.Key;
				if (!string.IsNullOrEmpty(columnList))
				{
					columnList += Res.SpacerComma;
					valuesList += Res.SpacerComma;
				}
				columnList += string.Format(Res.DatabaseDestination.SetupMergeUpdateCommandVALUESITEM, item.Value);
				valuesList += string.Format(Res.DatabaseDestination.SetupMergeCommandVALUESITEM, Res.TempTableAlias, paramKey);
			}

			UpdateCommand.CommandType = CommandType.Text;

			UpdateCommand.CommandText = string.Format(Res.DatabaseDestination.SetupInsertCommandRESULT,
			                       data.Table,
			                       valuesList,
			                       GetInsertResultList(data),
			                       columnList,
			                       data.TempTable,
			                       Res.TempTableAlias);
			return UpdateCommand;
		}

		/// <summary>
		/// Setup result command for update only
		/// </summary>
		/// <param name="data"></param>
		/// <returns></returns>
		public static DbCommand SetupMergeUpdateResultCommand(DatabaseDestination data)
		{
			// The match list is built with parameter replacement but the SET list without it. No
			// truncate text is added to result commands.
			DbCommand UpdateCommand = data.Connection.CreateCommand();
			UpdateCommand.CommandTimeout = data.Timeout;
			UpdateCommand.CommandType = CommandType.Text;

			UpdateCommand.CommandText = string.Format(Res.DatabaseDestination.SetupMergeUpdateResultCommandUPDATE,
											   data.Table, Res.TargetTableAlias,
											   data.TempTable, Res.TempTableAlias,
											   GetWhereList(data, true),
											   GetUpdateList(data, false),
											   GetUpdateResultList(data));
			return UpdateCommand;
		}

		/// <summary>
		/// Setup result command for delete only
		/// </summary>
		/// <param name="data"></param>
		/// <returns></returns>
		public static DbCommand SetupMergeDeleteResultCommand(DatabaseDestination data)
		{
			// Pairs the match condition with the OUTPUT list taken from the deleted-records
			// output.
			DbCommand MergeCommand = data.Connection.CreateCommand();
			MergeCommand.CommandTimeout = data.Timeout;
            MergeCommand.CommandType = CommandType.Text;

            //The following merge has different template for delete
            MergeCommand.CommandText = string.Format(Res.DatabaseDestination.SetupMergeWithDeleteResultCommandDELETE,
								   data.Table, Res.TargetTableAlias,
								   data.TempTable, Res.TempTableAlias,
								   GetWhereList(data, true),
								   GetDeleteResultList(data));
			return MergeCommand;
		}

		/// <summary>
		/// Setup result command for upsert
		/// </summary>
		/// <param name="data"></param>
		/// <returns></returns>
		public static DbCommand SetupMergeResultCommand(DatabaseDestination data, bool isUpdate)
		{
			// isUpdate selects the updated-records output list; otherwise the inserted-records
			// list is used. MERGERESULT is appended to whichever list is chosen.
			string columnList = string.Empty;
			string valuesList = string.Empty;
			DbCommand MergeCommand = data.Connection.CreateCommand();
			MergeCommand.CommandTimeout = data.Timeout;

			foreach (var item in data.ExecutionMappings.InsertMappingsStaging) {
				string paramKey = item.Key;
				if (!string.IsNullOrEmpty(columnList)) {
					columnList += Res.SpacerComma;
					valuesList += Res.SpacerComma;
				}
				columnList += string.Format(Res.DatabaseDestination.SetupMergeUpdateCommandVALUESITEM, item.Value);
				valuesList += string.Format(Res.DatabaseDestination.SetupMergeCommandVALUESITEM, Res.TempTableAlias, paramKey);
			}

			string updateClause = string.Empty;
			if (data.HasBulkUpdateMappings) {
				updateClause = string.Format(Res.DatabaseDestination.SetupMergeCommandUPDATECLAUSE, GetUpdateList(data, false));
			}

			MergeCommand.CommandType = CommandType.Text;

			MergeCommand.CommandText = string.Format(Res.DatabaseDestination.SetupMergeResultCommandMERGE,
								   data.Table, Res.TargetTableAlias,
								   data.TempTable, Res.TempTableAlias,
								   GetWhereList(data, true),
								   updateClause,
								   columnList, valuesList,
								   (isUpdate ? GetUpdateResultList(data) : GetInsertResultList(data)) + Res.DatabaseDestination.SetupMergeCommandMERGERESULT);
			return MergeCommand;
		}

		/// <summary>
		/// Setup result command for upsert, sqlServerData.ExecutionMappings.IgnoreDeleteClause = false
		/// </summary>
		/// <param name="data"></param>
		/// <returns></returns>
		public static DbCommand SetupMergeWithDeleteResultCommand(DatabaseDestination data, bool isInsert, bool isUpdate)
		{
			// The updated-records list is chosen when either isUpdate or isInsert is true. The
			// inserted-records list is used only when both are false.
			string columnList = string.Empty;
			string valuesList = string.Empty;
			DbCommand MergeCommand = data.Connection.CreateCommand();
			MergeCommand.CommandTimeout = data.Timeout;

			foreach (var item in data.ExecutionMappings.InsertMappingsStaging) {
				string paramKey = item.Key;
				if (!string.IsNullOrEmpty(columnList)) {
					columnList += Res.SpacerComma;
					valuesList += Res.SpacerComma;
				}
				columnList += string.Format(Res.DatabaseDestination.SetupMergeUpdateCommandVALUESITEM, item.Value);
				valuesList += string.Format(Res.DatabaseDestination.SetupMergeCommandVALUESITEM, Res.TempTableAlias, paramKey);
			}

			string updateClause = string.Empty;
			if (data.HasBulkUpdateMappings) {
				updateClause = string.Format(Res.DatabaseDestination.SetupMergeCommandUPDATECLAUSE, GetUpdateList(data, false));
			}

			MergeCommand.CommandType = CommandType.Text;

			//The following merge has different template
			MergeCommand.CommandText = string.Format(Res.DatabaseDestination.SetupMergeWithDeleteResultCommandMERGE,
								   data.Table, Res.TargetTableAlias,
								   data.TempTable, Res.TempTableAlias,
								   GetWhereList(data, true),
								   updateClause,
								   columnList, valuesList,
								   (isUpdate || isInsert ? GetUpdateResultList(data) : GetInsertResultList(data)) + Res.DatabaseDestination.SetupMergeCommandMERGERESULT);
			return MergeCommand;
		}

		/// <summary>
		/// Setup result command for delete only
		/// </summary>
		/// <param name="data"></param>
		/// <returns></returns>
		public static DbCommand SetupMergeOnlyDeleteResultCommand(DatabaseDestination data, bool includeTruncateCommand = true, bool replaceParameters = false, bool replaceParametersWith1To1Match = false)
		{
			// Like SetupMergeOnlyDeleteCommand, it matches against TempTableToDelete, and it also
			// adds the deleted-records OUTPUT list as the sixth argument.
			DbCommand MergeCommand = data.Connection.CreateCommand();
			MergeCommand.CommandTimeout = data.Timeout;

			//The following merge has different template for delete
			MergeCommand.CommandType = CommandType.Text;

			MergeCommand.CommandText = string.Format(Res.DatabaseDestination.SetupMergeOnlyDeleteResultCommandDELETE,
								   includeTruncateCommand ? Environment.NewLine + Res.DatabaseDestination.SetupMergeUpdateCommandTRUNCATE : string.Empty,
								   data.Table, Res.TargetTableAlias,
								   data.TempTableToDelete, Res.TempTableAlias,
								   GetWhereList(data, replaceParameters, replaceParametersWith1To1Match),
								   GetDeleteResultList(data),
								   includeTruncateCommand ? Environment.NewLine + Res.DatabaseDestination.SetupMergeUpdateCommandTRUNCATE : string.Empty);
			return MergeCommand;
		}

		/// <summary>
		/// Only a null table name falls back to TempTable. An empty string is passed into the
		/// template unchanged.
		/// </summary>
		public static DbCommand SetupTruncateTableCommand(DatabaseDestination data, string tableToTruncate = null)
		{
			if (tableToTruncate == null)
			{
				tableToTruncate = data.TempTable;
			}
			DbCommand setupTruncateCommand = data.Connection.CreateCommand();
			setupTruncateCommand.CommandTimeout = data.Timeout;
			setupTruncateCommand.CommandType = CommandType.Text;

			setupTruncateCommand.CommandText = string.Format(Res.DatabaseDestination.SetupTruncateCommandTRUNCATE, tableToTruncate);
			return setupTruncateCommand;
		}

		/// <summary>
		/// Command to for sinchronous mode but pure insert without update
		/// </summary>
		/// <param name="data"></param>
		/// <returns></returns>
		public static DbCommand SetupDeleteFromTableCommand(DatabaseDestination data)
		{
			// Uses a DELETE template on TempTable, so staging rows are removed by a delete
			// statement rather than TRUNCATE.
			DbCommand setupTruncateCommand = data.Connection.CreateCommand();
			setupTruncateCommand.CommandTimeout = data.Timeout;
			setupTruncateCommand.CommandType = CommandType.Text;

			setupTruncateCommand.CommandText = string.Format(Res.DatabaseDestination.SetupDeleteFromCommandDELETE, data.TempTable);
			return setupTruncateCommand;
		}

		/// <summary>
		/// The optional dropStatement text fills {1} of the drop template, and the table name fills
		/// {0}.
		/// </summary>
		public static DbCommand SetupDropTableCommand(DatabaseDestination data, string dropStatement = "", string tableToDrop = null)
		{
			if (tableToDrop == null)
			{
				tableToDrop = data.TempTable;
			}
			DbCommand setupDropCommand = data.Connection.CreateCommand();
			setupDropCommand.CommandTimeout = data.Timeout;
			setupDropCommand.CommandType = CommandType.Text;

			setupDropCommand.CommandText = string.Format(Res.DatabaseDestination.SetupDropCommandDROP, tableToDrop, dropStatement);
			return setupDropCommand;
		}

		#endregion Setup claues and statements

		#region Utils

		/// <summary>
		/// Forms insert result clause
		/// </summary>
		/// <param name="data"></param>
		/// <returns></returns>
		public static string GetInsertResultList(DatabaseDestination data)
		{
			// Produces one OUTPUT item per column of the inserted-records output, joined with
			// commas. An output with no columns gives an empty string.
			var outList = string.Empty;
			IDTSOutput100 output = data.ComponentMetaData.OutputCollection[Res.DatabaseDestination.InsertedRecordsOutput];

			int columnCount = output.OutputColumnCollection.Count;
			for (int currentColumn = 0; currentColumn < columnCount; currentColumn++)
			{
				string columnName = output.OutputColumnCollection[currentColumn].Name;

				string item = string.Format(Res.DatabaseDestination.SetupMergeUpdateCommandOUTPUTITEM, columnName);

				if (!string.IsNullOrEmpty(outList))
				{
					outList += Res.SpacerComma;
				}
				outList += item;
			}


			return outList;
		}

		/// <summary>
		/// Forms update result clause
		/// </summary>
		/// <param name="data"></param>
		/// <returns></returns>
		public static string GetUpdateResultList(DatabaseDestination data)
		{
			var outList = string.Empty;
			IDTSOutput100 output = data.ComponentMetaData.OutputCollection[Res.DatabaseDestination.UpdatedRecordsOutput];
			// The updated-records output is treated as two halves, and only the first half's names
			// are read. For example, 6 columns give a count of 3, and columns 0-2 each appear once
			// as an inserted item and once as a DELETED item, for 6 items in all. With 5 columns
			// the count is 2 and the last column is never used.
			int columnCount = output.OutputColumnCollection.Count / 2;

			// INSERTED
			for (int currentColumn = 0; currentColumn < columnCount; currentColumn++)
			{
				string columnName = output.OutputColumnCollection[currentColumn].Name;

				string item = string.Format(Res.DatabaseDestination.SetupMergeUpdateCommandOUTPUTITEM, columnName);

				if (!string.IsNullOrEmpty(outList))
				{
					outList += Res.SpacerComma;
				}
				outList += item;
			}

			// DELETED
			for (int currentColumn = 0; currentColumn < columnCount; currentColumn++)
			{
				string columnName = output.OutputColumnCollection[currentColumn].Name;

				string item = string.Format(Res.DatabaseDestination.SetupMergeUpdateCommandOUTPUTITEM2, columnName, DELETED_TABLE_NAME);
				// The separator is added without checking, which works because the first loop has
				// already written at least one item whenever this loop runs at all.
				outList += Res.SpacerComma;
				outList += item;
			}


			return outList;
		}

		/// <summary>
		/// Forms delete result clause
		/// </summary>
		/// <param name="data"></param>
		/// <returns></returns>
		public static string GetDeleteResultList(DatabaseDestination data)
		{
			var outList = string.Empty;
			// Each column of the deleted-records output becomes an item from the OUTPUTITEMD
			// template, joined with commas.
			IDTSOutput100 output = data.ComponentMetaData.OutputCollection[Res.DatabaseDestination.DeletedRecordsOutput];

			int columnCount = output.OutputColumnCollection.Count;
			for (int currentColumn = 0; currentColumn < columnCount; currentColumn++)
			{
				string columnName = output.OutputColumnCollection[currentColumn].Name;

				string item = string.Format(Res.DatabaseDestination.SetupMergeUpdateCommandOUTPUTITEMD, columnName);

				if (!string.IsNullOrEmpty(outList))
				{
					outList += Res.SpacerComma;
				}
				outList += item;
			}

			return outList;
		}

		/// <summary>
		/// Picks the provider-specific lookup. OLE DB and ODBC are recognised by type, SQL Server
		/// by helper check, and the last two by comparing the connection's class name with resource
		/// values. Any other connection returns null.
		/// </summary>
		public static Dictionary<string, string> GetColumnTypes(DatabaseDestination data, DbConnection connection)
		{
			if (connection is System.Data.OleDb.OleDbConnection) {
				return OleDbCommands.GetColumnTypes(data, connection as OleDbConnection);
			}
			else if (connection is System.Data.Odbc.OdbcConnection) {
				return OdbcCommands.GetColumnTypes(data, connection as OdbcConnection);
			}
			else if (SqlServerCommands.IsSqlServerConnection(connection)) {
				return SqlServerCommands.GetColumnTypes(data, connection);
			}
			else if (connection.GetType().Name == Res.AceClassName) {
				return AseCommands.GetColumnTypes(connection, data.Table);
			}
			else if (connection.GetType().Name == Res.PostgreSqlClassName) {
				return PostrgeDatabaseCommands.GetColumnTypes(connection, data.Table);
			}

			return null;
		}

		public static string ReplaceNotAllowedAt(string item)
		{
			// Only a leading character is affected: it is removed and InternalStatementAt is
			// prefixed. Names without that leading character are returned unchanged.
			if (item.StartsWith(Res.DatabaseDestination.AtAsciiChar) || item.StartsWith(Res.DatabaseDestination.AtUnicodeChar))
			{
				return Res.DatabaseDestination.InternalStatementAt + item.Substring(1);
			}
			return item;
		}

		/// <summary>
		/// Trim runs before the blank check, so the prefix must not be null. A blank prefix uses
		/// the default name as given, with no underscore added. Otherwise a trailing underscore is
		/// ensured, so " stg " becomes "stg_". A new GUID goes into every name, so repeated calls
		/// with the same inputs give distinct names.
		/// </summary>
		public static string FormatTempTableName(string tableNamePrefix, string defaultTempeTableName, string tableSuffix = "", string secondTableSuffix = "")
		{
			string tableName = tableNamePrefix.Trim();
			if (string.IsNullOrWhiteSpace(tableName))
			{
				tableName = defaultTempeTableName;
			}
			else if (!tableName.EndsWith(Res.UnderScore))
			{
				tableName = tableName + Res.UnderScore;
			}

			return string.Format(Res.TempTableNameFormat, tableName, secondTableSuffix, tableSuffix, System.Guid.NewGuid().ToString("N"));
		}

		/// <summary>
		/// Maps an error number of 0 to -1 for DirectErrorRow, so "no code" always appears as -1.
		/// Any nonzero number, for example 50, passes through unchanged.
		/// </summary>
		private static int GetNoCodeOrNumber(int number)
		{
			if (number == 0)
			{
				return -1;
			}
			return number;
		}
		#endregion
	}
}
