/*
 * Builds the ADO.NET commands that a DatabaseDestination runs against Oracle targets: plain
 * insert, update, delete and select commands, temp-table creation, bulk statements between
 * TempTable and Table, and result commands that return rows through a ref cursor output parameter.
 * Each builder reads the component's Connection, Table, TempTable, Timeout and ExecutionMappings.
 * Most of them build SQL by joining mapping keys and values with A.bme separators and then calling
 * one final string.Format. Provider parameter and ref cursor types are found by reflection in the
 * connection's own assembly and namespace. GetSelectColumnList writes one entry per column,
 * separated by one A.bme value, and the result builders split the sqlSelect text they receive on
 * that same separator to get the column names back.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Reflection;
using System.Collections.Generic;
using System.Linq;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using System.Text;
using System.Text.RegularExpressions;
using af.S;
using DA = Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Res=WelreRio.SqlServer.SSIS.ActivityLogging.Res;

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// Holds no fields: each method depends only on its arguments and the component it is given.
	/// The order of calls matters only through values such as TempTable and sqlSelect, which
	/// earlier builders must have produced.
	/// </summary>
	internal static class OracleCommands
	{
		#region Command setup methods

		/// <summary>
		/// Tells the two provider flavours apart by comparing the connection type's namespace with
		/// one A.bme value. The result picks DatabaseType.Oracle or DatabaseType.OracleDb and one
		/// of two namespace strings, while the type-name string is the same for both.
		/// ReflectionDatabaseCommands builds the actual command.
		/// </summary>
		public static DbCommand SetupInsertCommand(DatabaseDestination component)
		{
			bool isOracleClient = component.Connection.GetType().Namespace == A.bme(1616440638);
			string sDbType = A.bme(1616440607);
			string sns = isOracleClient ? A.bme(1616440817) : A.bme(1616440800);
			return ReflectionDatabaseCommands.SetupInsertCommand(component, isOracleClient ? DatabaseType.Oracle : DatabaseType.OracleDb, sDbType, sns);
		}

		/// <summary>
		/// Uses the same provider detection as SetupInsertCommand and hands the work to
		/// ReflectionDatabaseCommands.SetupUpdateCommand.
		/// </summary>
		public static DbCommand SetupUpdateCommand(DatabaseDestination component)
		{
			bool isOracleClient = component.Connection.GetType().Namespace == A.bme(1616440638);
			string sDbType = A.bme(1616440607);
			string sns = isOracleClient ? A.bme(1616440817) : A.bme(1616440800);
			return ReflectionDatabaseCommands.SetupUpdateCommand(component, isOracleClient ? DatabaseType.Oracle : DatabaseType.OracleDb, sDbType, sns);
		}
		/// <summary>
		/// Uses the same provider detection and hands the work to
		/// ReflectionDatabaseCommands.SetupDeleteCommand.
		/// </summary>
		public static DbCommand SetupDeleteCommand(DatabaseDestination component)
		{
			bool isOracleClient = component.Connection.GetType().Namespace == A.bme(1616440638);
			string sDbType = A.bme(1616440607);
			string sns = isOracleClient ? A.bme(1616440817) : A.bme(1616440800);
			return ReflectionDatabaseCommands.SetupDeleteCommand(component, isOracleClient ? DatabaseType.Oracle : DatabaseType.OracleDb, sDbType, sns);
		}

		/// <summary>
		/// Uses the same provider detection and hands the work to
		/// ReflectionDatabaseCommands.SetupSelectCommand.
		/// </summary>
		public static DbCommand SetupSelectCommand(DatabaseDestination component)
		{
			bool isOracleClient = component.Connection.GetType().Namespace == A.bme(1616440638);
			string sDbType = A.bme(1616440607);
			string sns = isOracleClient ? A.bme(1616440817) : A.bme(1616440800);
			return ReflectionDatabaseCommands.SetupSelectCommand(component, isOracleClient ? DatabaseType.Oracle : DatabaseType.OracleDb, sDbType, sns);
		}

		public static DbCommand SetupCreateTempTableCommand(DatabaseDestination component, List<string> extCols, out string tempTable)
		{
			// The name comes from TempSchema plus three empty parts. It is returned through
			// tempTable, so the caller can set it as TempTable for the bulk commands that read
			// from it later.
			tempTable = DatabaseCommands.FormatTempTableName(component.TempSchema, string.Empty, string.Empty, string.Empty);

			var builder = new StringBuilder();
			builder.AppendFormat(A.bme(1616440789), tempTable);
			// GetSelectColumnList runs a metadata query on this connection, so the connection must
			// already be open. Because the values list is null, each column's own name is also
			// used as its value text.
			builder.Append(GetSelectColumnList(component.Connection, component.Table, extCols, null));
		    builder.Append(A.bme(1616440737));

		    var cmd = component.Connection.CreateCommand();
			cmd.CommandTimeout = component.Timeout;
		    cmd.CommandType = CommandType.Text;
			cmd.CommandText = builder.ToString();
			return cmd;
		}

		public static DbCommand SetupMergeDeleteCommand(DatabaseDestination component)
		{
			string targetColumn = null;
			var expression = component.Connection.CreateCommand();
			expression.CommandTimeout = component.Timeout;

			// The loop picks the first external metadata column of input 0 whose name is not one
			// of the WhereMappingsStaging values, and prefixes it with the first alias value. For
			// example, external columns Id, Name and Code with staging values {Id} give Name. If
			// every column is a match column, targetColumn stays null and string.Format puts an
			// empty string in its place.
			var sourceColumns = component.ExecutionMappings.WhereMappingsStaging.Values.ToArray();
			foreach (IDTSExternalMetadataColumn100 extCol in component.ComponentMetaData.InputCollection[0].ExternalMetadataColumnCollection)
			{
				var name = extCol.Name;
				if (Array.IndexOf(sourceColumns, name) >= 0) continue;
				targetColumn = string.Format(A.bme(1616440704), A.bme(1616504649), name);
				break;
			}
		    expression.CommandType = CommandType.Text;
			// Combines Table and TempTable with the two alias values that GetLookupClause also
			// uses, so the lookup clause's alias references line up with this statement.
			expression.CommandText = string.Format(A.bme(1616440956),
				component.Table, A.bme(1616504649), component.TempTable, A.bme(1616504630),
				GetLookupClause(component), targetColumn);
			return expression;
		}

		public static DbCommand SetupCreateInsertObjectCommand(DatabaseDestination component, string cmdText, out string sqlSelect)
		{
			var extCols = new List<string>();
			// Reads every column of the inserted-records output in collection order. Those names
			// decide both the select list returned through sqlSelect and the order of its entries.
			var outputInserted = component.ComponentMetaData.OutputCollection[Res.DatabaseDestination.InsertedRecordsOutput];
			for (int i = 0, length = outputInserted.OutputColumnCollection.Count; i < length; i++)
			{
				var outCol = outputInserted.OutputColumnCollection[i];
				extCols.Add(outCol.Name);
			}
            
			sqlSelect = GetSelectColumnList(component.Connection, component.Table, extCols, null);
			var expression = component.Connection.CreateCommand();
		    expression.CommandType = CommandType.Text;
            // cmdText is placed between an A.bme value shared with SetupCreateObjectTableCommand
            // and SetupDropObjectCommand and the typed select list.
            expression.CommandText = string.Format(A.bme(1616440834), A.bme(1616441054), cmdText, sqlSelect);
			return expression;
		}

		public static DbCommand SetupCreateObjectTableCommand(DatabaseDestination component, string cmdText)
		{
			var resultCommand = component.Connection.CreateCommand();
		    resultCommand.CommandType = CommandType.Text;
            // cmdText sits between the same two A.bme values that SetupCreateInsertObjectCommand
            // and SetupDropObjectCommand use.
            resultCommand.CommandText = string.Format(A.bme(1616441037), A.bme(1616440968), cmdText, A.bme(1616441054));
			return resultCommand;
		}

		public static DbCommand SetupDropObjectCommand(DatabaseDestination component, string cmdText, bool isDropObjectTable)
		{
			var resultCommand = component.Connection.CreateCommand();
		    resultCommand.CommandType = CommandType.Text;
            // isDropObjectTable chooses which of those two values goes with cmdText. True picks
            // the value SetupCreateInsertObjectCommand uses, and false picks the other one, which
            // SetupCreateObjectTableCommand also passes.
            resultCommand.CommandText = string.Format(A.bme(1616441208),
				isDropObjectTable ? A.bme(1616441054) : A.bme(1616440968), cmdText);
			return resultCommand;
		}

		public static DbCommand SetupCreateTempUpdateResultsTableCommand(DatabaseDestination component, out string tempTable,
			out string sqlSelectUpdated)
		{
			// The temp-table name is built exactly as in SetupCreateTempTableCommand and handed
			// back through tempTable.
			tempTable = DatabaseCommands.FormatTempTableName(component.TempSchema, string.Empty, string.Empty, string.Empty);

			var builder = new StringBuilder();
			builder.AppendFormat(A.bme(1616440789), tempTable);

			var extColsSelect = new List<string>();
			var extColsWhere = new List<string>();
			var outputUpdated = component.ComponentMetaData.OutputCollection[Res.DatabaseDestination.UpdatedRecordsOutput];
			// Only the first half of the updated-records output columns is read. With 6 columns,
			// indices 0 to 2 are used, and with 5 columns integer division gives indices 0 and 1.
			// Each name goes into extColsSelect as is, and into extColsWhere after being formatted
			// with an alias value.
			for (int i = 0, length = outputUpdated.OutputColumnCollection.Count / 2; i < length; i++)
			{
				var outCol = outputUpdated.OutputColumnCollection[i];
				extColsSelect.Add(outCol.Name);
				extColsWhere.Add(string.Format(A.bme(1616506688), A.bme(1616487667), outCol.Name));
			}

			// Both select lists are built from the same names, but the second takes its value text
			// from extColsWhere by index. Their entries therefore line up one for one. The
			// combined text is also returned as sqlSelectUpdated for the result builders to parse.
			sqlSelectUpdated = string.Format(A.bme(1616441179), 
				GetSelectColumnList(component.Connection, component.Table, extColsSelect, null),
				GetSelectColumnList(component.Connection, component.Table, extColsSelect, extColsWhere));
			builder.Append(sqlSelectUpdated);
			builder.Append(A.bme(1616440737));

			var resultCommand = component.Connection.CreateCommand();
			resultCommand.CommandTimeout = component.Timeout;
		    resultCommand.CommandType = CommandType.Text;
			resultCommand.CommandText = builder.ToString();
			return resultCommand;
		}

		public static DbCommand SetupCreateTempResultsTableCommand(
			DatabaseDestination component,
			string outputName,
			out string tempTable, out string sqlSelect)
		{
			// Follows the same pattern as the update variant, but it uses every column of the
			// output named outputName and returns the plain select list as sqlSelect.
			tempTable = DatabaseCommands.FormatTempTableName(component.TempSchema, string.Empty, string.Empty, string.Empty);

			var builder = new StringBuilder();
			builder.AppendFormat(A.bme(1616440789), tempTable);

			var extColsSelect = new List<string>();
			var output = component.ComponentMetaData.OutputCollection[outputName];
			for (int i = 0, length = output.OutputColumnCollection.Count; i < length; i++)
			{
				var outCol = output.OutputColumnCollection[i];
				extColsSelect.Add(outCol.Name);
			}
			sqlSelect = GetSelectColumnList(component.Connection, component.Table, extColsSelect, null);
			builder.Append(sqlSelect);
            // The select list is wrapped between the same two A.bme fragments as in
            // SetupCreateTempTableCommand.
            builder.Append(A.bme(1616440737));

			var resultCommand = component.Connection.CreateCommand();
			resultCommand.CommandTimeout = component.Timeout;
		    resultCommand.CommandType = CommandType.Text;
			resultCommand.CommandText = builder.ToString();
			return resultCommand;
		}

		public static DbCommand SetupBulkInsertResultCommand(DatabaseDestination component, string outputName, string sqlSelect)
		{
			string insertClause = string.Empty;
			string valuesClause = string.Empty;
			string insertClauseOut = string.Empty;
			string valuesClauseOut = string.Empty;

			// insertClause lists the InsertMappingsStaging values and valuesClause lists the
			// matching keys, both in one enumeration order. Position n in each clause therefore
			// belongs to the same mapping. The first entry gets no separator because the clause is
			// still empty at that point.
			foreach (var item in component.ExecutionMappings.InsertMappingsStaging)
			{
				string extColName = item.Key;
				if (!string.IsNullOrEmpty(insertClause))
				{
					insertClause += A.bme(1616468658);
					valuesClause += A.bme(1616468658);
				}
				insertClause += string.Format(A.bme(1616495547), item.Value);
				valuesClause += string.Format(A.bme(1616441163), extColName);
			}

			// sqlSelect is split on the separator that GetSelectColumnList writes between entries,
			// and empty pieces are dropped. The text before the first space of each piece becomes
			// the column name; for example, the piece "Qty rest" yields "Qty".
			foreach (var outCol in sqlSelect.Split(new string[] { A.bme(1616503785) }, StringSplitOptions.RemoveEmptyEntries))
			{
				string outColName = outCol.Split(' ')[0].Trim();
				if (!string.IsNullOrEmpty(insertClauseOut))
				{
					insertClauseOut += A.bme(1616468658);
					valuesClauseOut += A.bme(1616468658);
				}
				insertClauseOut += outColName;
				valuesClauseOut += string.Format(A.bme(1616441126), outColName);
			}
			
			var resultCommand = component.Connection.CreateCommand();
		    resultCommand.CommandType = CommandType.Text;
            // The statement reads TempTable, uses sqlSelect for typing, writes the inserted rows
            // into Table, and tags the rows it collects with outputName.
            resultCommand.CommandText = string.Format(A.bme(1616441113),
				component.TempTable, sqlSelect, A.bme(1616440968), outputName, component.Table,
				insertClause, valuesClause, insertClauseOut, A.bme(1616441054), valuesClauseOut);

			var connType = component.Connection.GetType();
			connType.Assembly.GetType(connType.Namespace + A.bme(1616439767));
			// The ref cursor type is looked up in the connection's assembly as the connection
			// namespace plus an A.bme suffix. This matches whichever provider flavour the
			// connection belongs to.
			var oracleRefCursorType = connType.Assembly.GetType(connType.Namespace + A.bme(1616439752));

            resultCommand.CommandType = CommandType.Text;
			// Adds the output parameter through the parameter collection's reflected method with
			// the signature (string, ref cursor type, object, ParameterDirection). The parameter
			// starts as DBNull.Value and is declared Output, so the caller reads a ref cursor once
			// the command has run.
			resultCommand.Parameters.GetType().GetMethod(A.bme(1616467209), new Type[] {typeof(string), oracleRefCursorType, typeof(object), typeof(ParameterDirection)})
				.Invoke(resultCommand.Parameters, new object[] { A.bme(1616454303), OracleDbType.RefCursor, DBNull.Value, ParameterDirection.Output });
			
			return resultCommand;
		}

		/// <summary>
		/// Builds a single-row insert that returns its rows through the same ref cursor parameter.
		/// Its values come from typed parameters rather than from the temp table.
		/// </summary>
		public static DbCommand SetupInsertResultCommand(DatabaseDestination component)
		{
			string insertClause = string.Empty;
			string valuesClauseTable = string.Empty;
			string insertClauseOut = string.Empty;
			string valuesClauseOut = string.Empty;

			var connection = component.Connection;
			var commandCore = connection.CreateCommand();
			var connType = connection.GetType();

			var oracleParameterType = connType.Assembly.GetType(connType.Namespace + A.bme(1616439767));
			var oracleRefCursorType = connType.Assembly.GetType(connType.Namespace + A.bme(1616439752));

			// Looks up the provider parameter constructor by reflection, taking a name, a type
			// value and a length. Each mapping below is turned into a parameter through this
			// constructor.
			var oracleParameterCtor = oracleParameterType.GetConstructor(new Type[] { typeof(string), oracleRefCursorType, typeof(int) });

			var extCols = component.ComponentMetaData.InputCollection[0].ExternalMetadataColumnCollection;
			var mappings = component.ExecutionMappings.InsertMappingsExec;
			foreach (string extColName in mappings.Keys)
			{
				var extCol = extCols[extColName];
				string paramName = mappings[extColName];
				// The SSIS buffer type of the external column is mapped to a data record type and
				// then to the integer db type that the constructor receives. The length comes from
				// the external metadata column.
				int dbType = ReflectionDatabaseCommands.GetOracleDbType(DatabaseDestination.BufferTypeToDataRecordType(extCol.DataType));
				
				var parameter = oracleParameterCtor.Invoke(new object[] {paramName, dbType, extCol.Length}) as DbParameter;
				// Parameters are added in the same order in which insertClause and
				// valuesClauseTable are built. The ref cursor parameter is added after all of
				// them.
				commandCore.Parameters.Add(parameter);

				if (!string.IsNullOrEmpty(insertClause))
				{
					insertClause += A.bme(1616468658);
					valuesClauseTable += A.bme(1616468658);
				}
				insertClause += string.Format(A.bme(1616495547), extColName);
				valuesClauseTable += string.Format(A.bme(1616439740), paramName);
			}

			var extColsOutput = new List<string>();
			var outputInserted = component.ComponentMetaData.OutputCollection[Res.DatabaseDestination.InsertedRecordsOutput];
			// The inserted-records output columns feed both the typed select list and a second
			// column/value pair list for the rows copied to the result.
			for (int i = 0, length = outputInserted.OutputColumnCollection.Count; i < length; i++)
			{
				var outCol = outputInserted.OutputColumnCollection[i];
				var outColName = outCol.Name;
				extColsOutput.Add(outColName);
				if (!string.IsNullOrEmpty(insertClauseOut))
				{
					insertClauseOut += A.bme(1616468658);
					valuesClauseOut += A.bme(1616468658);
				}
				insertClauseOut += string.Format(A.bme(1616495547), outColName);
				valuesClauseOut += string.Format(A.bme(1616439721), outColName);
			}

			string sqlSelect = GetSelectColumnList(component.Connection, component.Table, extColsOutput, null);

			commandCore.CommandType = CommandType.Text;
            commandCore.CommandText = string.Format(A.bme(1616439685),
				sqlSelect, component.Table, insertClause, valuesClauseTable, insertClauseOut, valuesClauseOut);

            commandCore.CommandType = CommandType.Text;
			commandCore.Parameters.GetType().GetMethod(A.bme(1616467209), new Type[] {typeof(string), oracleRefCursorType, typeof(object), typeof(ParameterDirection)})
				.Invoke(commandCore.Parameters, new object[] { A.bme(1616454303), OracleDbType.RefCursor, DBNull.Value, ParameterDirection.Output });
			
			return commandCore;
		}

		public static DbCommand SetupBulkUpdateResultCommand(DatabaseDestination component, string outputName, string sqlSelect)
		{
			string updateClause = string.Empty;
			string usingClause = string.Empty;
			string insertClause = string.Empty;
			string insertValues = string.Empty;

			// usingClause pairs each UpdateMappingsStaging value with its key using the same
			// format as SetupBulkUpdateCommand.
			foreach (var item in component.ExecutionMappings.UpdateMappingsStaging)
			{
				if (!string.IsNullOrEmpty(usingClause))
				{
					usingClause += A.bme(1616468658);
				}
				usingClause += string.Format(A.bme(1616440087), item.Value, item.Key);
			}

			var outputColNames = new List<string>();
			var outColSplits = sqlSelect.Split(new string[] { A.bme(1616503785) }, StringSplitOptions.RemoveEmptyEntries);
			foreach (var outCol in outColSplits)
			{
				string outColName = outCol.Split(' ')[0].Trim();
				if (!string.IsNullOrEmpty(insertClause))
				{
					insertClause += A.bme(1616468658);
					insertValues += A.bme(1616468658);
				}
				insertClause += outColName;
				insertValues += string.Format(A.bme(1616441126), outColName);
				// The quotes are stripped only from the copy kept for the update list.
				// insertClause still uses the name exactly as parsed.
				outputColNames.Add(outColName.Trim('"'));
			}

			// Only the first half of the parsed names gets an update entry against Table; for 4
			// names, indices 0 and 1. This mirrors the halving in
			// SetupCreateTempUpdateResultsTableCommand.
			for (int i = 0; i < outputColNames.Count / 2; i++)
			{
				string columnName = outputColNames[i];
				if (!string.IsNullOrEmpty(updateClause))
				{
					updateClause += A.bme(1616468658);
				}
				updateClause += string.Format(A.bme(1616440314), component.Table, columnName, A.bme(1616487667));
			}

			// The lookup clause is reused with two replacements. Every piece formed from the first
			// alias value is removed, and every piece formed from the second alias value is
			// replaced by another A.bme value. The same replacements apply when
			// OverrideMatchClause supplies the clause.
			string notMatchedBySourceClause = GetLookupClause(component)
				.Replace(string.Format(A.bme(1616459686), A.bme(1616504649)), string.Empty)
				.Replace(string.Format(A.bme(1616459686), A.bme(1616504630)), A.bme(1616440267));

			var commandCore = component.Connection.CreateCommand();
		    commandCore.CommandType = CommandType.Text;
            commandCore.CommandText = string.Format(A.bme(1616440227),
				component.TempTable, sqlSelect, component.Table, updateClause, usingClause,
				notMatchedBySourceClause, insertClause, outputName, insertValues);

			var connType = component.Connection.GetType();
			connType.Assembly.GetType(connType.Namespace + A.bme(1616439767));
			var oracleRefCursorType = connType.Assembly.GetType(connType.Namespace + A.bme(1616439752));

            commandCore.CommandType = CommandType.Text;
			commandCore.Parameters.GetType().GetMethod(A.bme(1616467209), new Type[] {typeof(string), oracleRefCursorType, typeof(object), typeof(ParameterDirection)})
				.Invoke(commandCore.Parameters, new object[] { A.bme(1616454303), OracleDbType.RefCursor, DBNull.Value, ParameterDirection.Output });

			return commandCore;
		}

		/// <summary>
		/// Single-row update with result cursor. The new values come from typed parameters, the
		/// match criteria come from GetWhereList, and the column list comes from sqlSelect.
		/// </summary>
		public static DbCommand SetupUpdateResultCommand(DatabaseDestination component, string outputName, string sqlSelect)
		{
			string updateClause = string.Empty;
			string whereClause = string.Empty;
			string insertClause = string.Empty;
			string insertValues = string.Empty;

			var connection = component.Connection;
			var commandCore = component.Connection.CreateCommand();
			commandCore.CommandTimeout = component.Timeout;
			var connType = connection.GetType();

			var oracleParameterType = connType.Assembly.GetType(connType.Namespace + A.bme(1616439767));
			DatabaseCommands.GetColumnTypes(component, connection);
			var oracleRefCursorType = connType.Assembly.GetType(connType.Namespace + A.bme(1616439752));

			var oracleParameterCtor = oracleParameterType.GetConstructor(new Type[] { typeof(string), oracleRefCursorType, typeof(int) });

			var extCols = component.ComponentMetaData.InputCollection[0].ExternalMetadataColumnCollection;
			var mappings = component.ExecutionMappings.UpdateMappingsExec;
			// Each UpdateMappingsExec entry produces one typed parameter and one clause part that
			// pairs the external column name with its parameter name.
			foreach (string extColName in mappings.Keys)
			{
				var extCol = extCols[extColName];
				string paramName = mappings[extColName];
				int oracleDbType = ReflectionDatabaseCommands.GetOracleDbType(DatabaseDestination.BufferTypeToDataRecordType(extCol.DataType));
				var parameter = oracleParameterCtor.Invoke(new object[] {paramName, oracleDbType, extCol.Length}) as DbParameter;
				commandCore.Parameters.Add(parameter);

				string usingClauseColPart = string.Format(A.bme(1616438726), extColName, paramName);
				if (!string.IsNullOrEmpty(updateClause))
				{
					updateClause += A.bme(1616468658);
				}
				updateClause += usingClauseColPart;
			}

			var outputColNames = new List<string>();
			var outColSplits = sqlSelect.Split(new string[] { A.bme(1616503785) }, StringSplitOptions.RemoveEmptyEntries);
			foreach (var outCol in outColSplits)
			{
				string outColName = outCol.Split(' ')[0].Trim();
				if (!string.IsNullOrEmpty(insertClause))
				{
					insertClause += A.bme(1616468658);
					insertValues += A.bme(1616468658);
				}
				insertClause += outColName;
				insertValues += string.Format(A.bme(1616441126), outColName);
				outputColNames.Add(outColName.Trim('"'));
			}

			// Applies the same first-half rule as SetupBulkUpdateResultCommand: only indices below
			// Count / 2 go into whereClause.
			for (int i = 0; i < outputColNames.Count / 2; i++)
			{
				string columnName = outputColNames[i];
				if (!string.IsNullOrEmpty(whereClause))
				{
					whereClause += A.bme(1616468658);
				}
				whereClause += string.Format(A.bme(1616440314), component.Table, columnName, A.bme(1616487667));
			}

			// GetWhereList receives this command, the parameter type and the constructor. It runs
			// after all update parameters are in place and before the ref cursor parameter is
			// added.
			string criteria = ReflectionDatabaseCommands.GetWhereList(component, DatabaseType.OracleDb, commandCore, oracleParameterType, oracleParameterCtor, null, string.Empty);

			commandCore.CommandType = CommandType.Text;
            commandCore.CommandText = string.Format(A.bme(1616438715),
				sqlSelect, component.Table, whereClause, updateClause, criteria, insertClause, outputName, insertValues);
			
			commandCore.CommandType = CommandType.Text;
			commandCore.Parameters.GetType().GetMethod(A.bme(1616467209), new Type[] {typeof(string), oracleRefCursorType, typeof(object), typeof(ParameterDirection)})
				.Invoke(commandCore.Parameters, new object[] { A.bme(1616454303), OracleDbType.RefCursor, DBNull.Value, ParameterDirection.Output });
			
			return commandCore;
		}

		/// <summary>
		/// previousAttempFailed changes two things together. The match uses mapping keys instead of
		/// values, and the source table becomes TempTable plus SecondTempTableSuffix instead of
		/// Table.
		/// </summary>
		public static DbCommand SetupInsertTempResultCommand(DatabaseDestination component, string outputName, string sqlSelect, bool previousAttempFailed)
		{
			string insertClause = string.Empty;
			string insertValues = string.Empty;
			string insertClauseOut = string.Empty;
			string insertValuesOut = string.Empty;

			var mappings = component.ExecutionMappings;
			foreach (var item in mappings.InsertMappingsStaging)
			{
				string sExtColName = item.Key;
				if (!string.IsNullOrEmpty(insertClause))
				{
					insertClause += A.bme(1616468658);
					insertValues += A.bme(1616468658);
				}
				insertClause += string.Format(A.bme(1616495547), item.Value);
				insertValues += string.Format(A.bme(1616441163), sExtColName);
			}

			// Output column names are parsed from sqlSelect exactly as in
			// SetupBulkInsertResultCommand.
			foreach (var outCol in sqlSelect.Split(new string[] { A.bme(1616503785) }, StringSplitOptions.RemoveEmptyEntries))
			{
				string outColName = outCol.Split(' ')[0].Trim();
				if (!string.IsNullOrEmpty(insertClauseOut))
				{
					insertClauseOut += A.bme(1616468658);
					insertValuesOut += A.bme(1616468658);
				}
				insertClauseOut += outColName;
				insertValuesOut += string.Format(A.bme(1616441126), outColName);
			}

			string usingClause = string.Empty;
			string overrideMatchClause = component.OverrideMatchClause;

			// If OverrideMatchClause is blank or whitespace, the match is built from
			// WhereMappingsStaging, with its parts joined by a different A.bme separator than the
			// column lists use. Otherwise GetCustomClauseBulkStatement turns the custom clause
			// into the match and is also told about previousAttempFailed.
			if (string.IsNullOrWhiteSpace(overrideMatchClause))
			{
				foreach (var item in mappings.WhereMappingsStaging)
				{
					string clausePart = string.Format(A.bme(1616488054), A.bme(1616504649), A.bme(1616504630), previousAttempFailed ? item.Key : item.Value);
					if (!string.IsNullOrEmpty(usingClause))
					{
						usingClause += A.bme(1616485918);
					}
					usingClause += clausePart;
				}
			}
			else
			{
				usingClause = mappings.GetCustomClauseBulkStatement(overrideMatchClause, component.ExternalColumns, false, A.bme(1616455376), previousAttempFailed);
			}

			var resultCommand = component.Connection.CreateCommand();
		    resultCommand.CommandType = CommandType.Text;
            // The suffixed name here is the same one SetupFillTempUpdateCommand builds from
            // TempTable and SecondTempTableSuffix.
            resultCommand.CommandText = string.Format(A.bme(1616439102),
				component.TempTable, sqlSelect, A.bme(1616440968), outputName, A.bme(1616504630),
				previousAttempFailed ? component.TempTable + DatabaseCommands.SecondTempTableSuffix : component.Table,
				A.bme(1616504649), usingClause, component.Table, insertClause, insertValues,
				insertClauseOut, A.bme(1616441054), insertValuesOut);

        var connType = component.Connection.GetType();
        connType.Assembly.GetType(connType.Namespace + A.bme(1616439767));
        var oracleRefCursorType = connType.Assembly.GetType(connType.Namespace + A.bme(1616439752));

        resultCommand.CommandType = CommandType.Text;
		// Adds the same reflected ref cursor output parameter as the other result builders, after
		// the command text is set.
		resultCommand.Parameters.GetType().GetMethod(A.bme(1616467209), new Type[] {typeof(string), oracleRefCursorType, typeof(object), typeof(ParameterDirection)})
			.Invoke(resultCommand.Parameters, new object[] { A.bme(1616454303), OracleDbType.RefCursor, DBNull.Value, ParameterDirection.Output });

        return resultCommand;
	}

		/// <summary>
		/// Bulk update from TempTable into Table with no result cursor. The update pairs use the
		/// same format as usingClause in SetupBulkUpdateResultCommand, and the lookup clause gets
		/// the same two replacements.
		/// </summary>
		public static DbCommand SetupBulkUpdateCommand(DatabaseDestination component)
		{
			string updateClause = string.Empty;

            foreach (var item in component.ExecutionMappings.UpdateMappingsStaging)
			{
				string updateParam = string.Format(A.bme(1616440087), item.Value, item.Key);
				if (!string.IsNullOrEmpty(updateClause))
				{
					updateClause += A.bme(1616468658);
				}
				updateClause += updateParam;
			}

			string notMatchedBySourceClause = GetLookupClause(component)
				.Replace(string.Format(A.bme(1616459686), A.bme(1616504649)), string.Empty)
				.Replace(string.Format(A.bme(1616459686), A.bme(1616504630)), A.bme(1616440267));


			var resultCommand = component.Connection.CreateCommand();
		    resultCommand.CommandType = CommandType.Text;
            resultCommand.CommandText = string.Format(A.bme(1616437707),
				component.TempTable, component.Table, updateClause, notMatchedBySourceClause);

            return resultCommand;
		}

		/// <summary>
		/// Bulk insert from TempTable into Table. Its match logic and previousAttempFailed switch
		/// match SetupInsertTempResultCommand, but the value side uses a different A.bme format and
		/// no cursor parameter is added.
		/// </summary>
		public static DbCommand SetupBulkInsertCommand(DatabaseDestination component, bool previousAttempFailed)
		{
			string insertClause = string.Empty;
			string insertValues = string.Empty;

		    var mappings = component.ExecutionMappings;
            foreach (var item in mappings.InsertMappingsStaging)
			{
				string sExtColName = item.Key;
				if (!string.IsNullOrEmpty(insertClause))
				{
					insertClause += A.bme(1616468658);
					insertValues += A.bme(1616468658);
				}
				insertClause += string.Format(A.bme(1616495547), item.Value);
				// The value format here differs from the one SetupInsertTempResultCommand uses for
				// the same keys.
				insertValues += string.Format(A.bme(1616437964), sExtColName);
			}

			string usingClause = string.Empty;
		    string overrideMatchClause = component.OverrideMatchClause;

		    if (string.IsNullOrWhiteSpace(overrideMatchClause))
		    {
		        foreach (var item in mappings.WhereMappingsStaging)
		        {
		            string clausePart = string.Format(A.bme(1616488054), A.bme(1616504649), A.bme(1616504630), previousAttempFailed ? item.Key : item.Value);
		            if (!string.IsNullOrEmpty(usingClause))
		            {
		                usingClause += A.bme(1616485918);
		            }
		            usingClause += clausePart;
		        }
		    }
		    else
		    {
		        usingClause = mappings.GetCustomClauseBulkStatement(overrideMatchClause, component.ExternalColumns, false, A.bme(1616455376), previousAttempFailed);
		    }

		    var resultCommand = component.Connection.CreateCommand();
		    resultCommand.CommandType = CommandType.Text;
		    resultCommand.CommandText = string.Format(A.bme(1616488155),
				component.Table, insertClause, insertValues, component.TempTable, A.bme(1616504630),
				previousAttempFailed ? component.TempTable + DatabaseCommands.SecondTempTableSuffix : component.Table,
				A.bme(1616504649), usingClause);

			return resultCommand;
		}

		/// <summary>
		/// Takes the parsed sqlSelect names as both a column list and a formatted value list. It
		/// uses the lookup clause without replacements and adds the ref cursor output.
		/// </summary>
		public static DbCommand SetupBulkDeleteResultCommand(DatabaseDestination component, string outputName, string sqlSelect)
		{
			string usingClause = string.Empty;
			string insertValues = string.Empty;

			var outColSplits = sqlSelect.Split(new string[] { A.bme(1616503785) }, StringSplitOptions.RemoveEmptyEntries);
			foreach (var outCol in outColSplits)
			{
				string outColName = outCol.Split(' ')[0].Trim();
				if (!string.IsNullOrEmpty(usingClause))
				{
					usingClause += A.bme(1616468658);
					insertValues += A.bme(1616468658);
				}
				usingClause += outColName;
				insertValues += string.Format(A.bme(1616441126), outColName);
			}

			var resultCommand = component.Connection.CreateCommand();
		    resultCommand.CommandType = CommandType.Text;
            resultCommand.CommandText = string.Format(A.bme(1616437948),
				component.TempTable, sqlSelect, component.Table, A.bme(1616504649), A.bme(1616504630),
				GetLookupClause(component), usingClause, outputName, insertValues);

			var connType = component.Connection.GetType();
			connType.Assembly.GetType(connType.Namespace + A.bme(1616439767));
			var oracleRefCursorType = connType.Assembly.GetType(connType.Namespace + A.bme(1616439752));

            resultCommand.CommandType = CommandType.Text;
			resultCommand.Parameters.GetType().GetMethod(A.bme(1616467209), new Type[] {typeof(string), oracleRefCursorType, typeof(object), typeof(ParameterDirection)})
				.Invoke(resultCommand.Parameters, new object[] { A.bme(1616454303), OracleDbType.RefCursor, DBNull.Value, ParameterDirection.Output });
			
			return resultCommand;
		}

		/// <summary>
		/// Single-row variant of SetupBulkDeleteResultCommand. The match criteria and their
		/// parameters come from GetWhereList on this command instead of from the lookup clause.
		/// </summary>
		public static DbCommand SetupDeleteResultCommand(DatabaseDestination component, string outputName, string sqlSelect)
		{
			string usingClause = string.Empty;
			string insertValues = string.Empty;

			var outColSplits = sqlSelect.Split(new string[] { A.bme(1616503785) }, StringSplitOptions.RemoveEmptyEntries);
			foreach (var outCol in outColSplits)
			{
				string outColName = outCol.Split(' ')[0].Trim();
				if (!string.IsNullOrEmpty(usingClause))
				{
					usingClause += A.bme(1616468658);
					insertValues += A.bme(1616468658);
				}
				usingClause += outColName;
				insertValues += string.Format(A.bme(1616441126), outColName);
			}

			var connection = component.Connection;
			var commandCore = connection.CreateCommand();
			commandCore.CommandTimeout = component.Timeout;

			var connType = connection.GetType();

			var oracleParameterType = connType.Assembly.GetType(connType.Namespace + A.bme(1616439767));
			var oracleRefCursorType = connType.Assembly.GetType(connType.Namespace + A.bme(1616439752));

			var oracleParameterCtor = oracleParameterType.GetConstructor(new Type[] { typeof(string), oracleRefCursorType, typeof(int) });

			// GetWhereList runs before the ref cursor parameter is added, so any parameters tied
			// to the criteria are placed ahead of it.
			string criteria = ReflectionDatabaseCommands.GetWhereList(component, DatabaseType.OracleDb, commandCore, oracleParameterType, oracleParameterCtor, null, string.Empty);

			commandCore.CommandType = CommandType.Text;
            commandCore.CommandText = string.Format(A.bme(1616420088),
				sqlSelect, component.Table, criteria, usingClause, outputName, insertValues);
			
			commandCore.CommandType = CommandType.Text;
			commandCore.Parameters.GetType().GetMethod(A.bme(1616467209), new Type[] {typeof(string), oracleRefCursorType, typeof(object), typeof(ParameterDirection)})
				.Invoke(commandCore.Parameters, new object[] { A.bme(1616454303), OracleDbType.RefCursor, DBNull.Value, ParameterDirection.Output });
			
			return commandCore;
		}

		#endregion
		
		#region Other methods

		/// <summary>
		/// Splits fullTable with a regex and passes the first two capture groups to a metadata
		/// query. A group that does not match gives an empty string. Convert.ToString turns a null
		/// or DBNull result into an empty string, so the method returns an empty string instead of
		/// throwing when the query finds nothing.
		/// </summary>
		public static string GetIdentityColumn(DbConnection connection, string fullTable)
		{
			var tableMatch = Regex.Match(fullTable, A.bme(1616486628));

			using (var command = connection.CreateCommand())
			{
				command.CommandText = string.Format(A.bme(1616420231),
					tableMatch.Groups[1].Value, tableMatch.Groups[2].Value);

				return Convert.ToString(command.ExecuteScalar());
			}
		}
		
		/// <summary>
		/// The criteria list each WhereMappingsStaging key with the second alias value. The command
		/// text combines TempTable with SecondTempTableSuffix, which gives the same suffixed name
		/// the bulk commands read from after a failed attempt.
		/// </summary>
		public static DbCommand SetupFillTempUpdateCommand(DatabaseDestination component)
		{
			var cmdCriteria = string.Empty;

			var command = component.Connection.CreateCommand();
			command.CommandTimeout = component.Timeout;

			foreach (var whereColumn in component.ExecutionMappings.WhereMappingsStaging)
			{
				string sWhere = string.Format(A.bme(1616504830), A.bme(1616504630), whereColumn.Key);
				if (!string.IsNullOrEmpty(cmdCriteria))
				{
					cmdCriteria += A.bme(1616468658);
				}
				cmdCriteria += sWhere;
			}

			command.CommandType = CommandType.Text;
			command.CommandText = string.Format(A.bme(1616420378),
				component.TempTable, DatabaseCommands.SecondTempTableSuffix, cmdCriteria, component.Table,
				A.bme(1616504649), A.bme(1616504630), GetLookupClause(component));
			
			return command;
		}

		/// <summary>
		/// Each WhereMappingsStaging entry gives a part that pairs the first alias value with the
		/// mapping's Value and the second alias value with its Key. The parts are joined with the
		/// match separator. With no mappings and no override, the result is an empty string. An
		/// override goes through GetCustomClauseBulkStatement with previousAttempFailed false.
		/// </summary>
		private static string GetLookupClause(DatabaseDestination component)
		{
			string clause = string.Empty;
			var mappings = component.ExecutionMappings;
		    string overrideMatchClause = component.OverrideMatchClause;
		    if (string.IsNullOrWhiteSpace(overrideMatchClause))
		    {
		        foreach (var whereColumn in mappings.WhereMappingsStaging)
		        {
		            string clausePart = string.Format(A.bme(1616503396), A.bme(1616504649), whereColumn.Value, A.bme(1616504630), whereColumn.Key);
		            if (!string.IsNullOrEmpty(clause))
		            {
		                clause += A.bme(1616485918);
		            }
		            clause += clausePart;
		        }
		    }
		    else
		    {
		        clause = mappings.GetCustomClauseBulkStatement(overrideMatchClause, component.ExternalColumns, false, A.bme(1616455376), false);
		    }
		    return clause;
		}

		#endregion

        internal static class Consts
        {
            public const string ObjectType = "objectType";
            public const string TableType = "tableType";
        }
        /// <summary>
        /// Returns one typed entry per requested column, with each column's type and size read from
        /// the database's column metadata for the table in name.
        /// </summary>
        private static string GetSelectColumnList(DbConnection commandCore, string name, List<string> columnNames, List<string> columnValues)
		{
			// Splits the table name with the same regex that GetIdentityColumn uses; the first two
			// groups go into the metadata query.
			Match tableMatch = Regex.Match(name, A.bme(1616486628));

			var columnValuePairs = new StringBuilder();
			var attributes = new Dictionary<string, DataRow>();

			using (var command = commandCore.CreateCommand())
			{
				command.CommandText = string.Format(A.bme(1616420553), tableMatch.Groups[1].Value, tableMatch.Groups[2].Value);

				using (var table = new DataTable())
				{
					using (var reader = command.ExecuteReader())
						table.Load(reader);

					foreach (DataRow row in table.Rows)
						attributes[(string)row[A.bme(1616504413)]] = row;
				}
			}

			// When columnValues is given, it supplies the value text by index while columnNames
			// still drive the metadata lookup. It must therefore have at least as many entries as
			// columnNames.
			var columnValueSrc = columnValues == null ? columnNames : columnValues;

			for (int i = 0; i < columnNames.Count; i++)
			{
				string column = columnNames[i];
				string valueSrc = columnValueSrc[i];

				if (i > 0) columnValuePairs.Append(A.bme(1616503785));
				// The dictionary indexer throws KeyNotFoundException if the column has no metadata
				// row.
				DataRow attr = attributes[DatabaseDestinationMappings.GetExtColumnName(column)];

				string name2 = (string)attr[A.bme(1616504371)];
				object maxLengthSrc = attr[A.bme(1616420635)];
				// The metadata numbers may come back as decimal or as double, and both are
				// converted to decimal before use.
				decimal maxLength = maxLengthSrc is decimal ? (decimal)maxLengthSrc : (decimal)(double)maxLengthSrc;
				object numericScalelengthSrc = attr[A.bme(1616420617)];
				decimal numericScalelength = numericScalelengthSrc is decimal ? (decimal)numericScalelengthSrc : (decimal)(double)numericScalelengthSrc;
				object numericPrecisionSrc = attr[A.bme(1616420863)];
				object numericPrecisionRadixSrc = attr[A.bme(1616420846)];
				// The eleven listed type names are written as the value text and type name with no
				// size. Every other type is checked below to decide which size figures to append.
				if (name2 == A.bme(1616486938) ||
					name2 == A.bme(1616487051) ||
					name2 == A.bme(1616487059) ||
					name2 == A.bme(1616420801) ||
					name2 == A.bme(1616388946) ||
					name2 == A.bme(1616420813) ||
					name2 == A.bme(1616420793) ||
					name2 == A.bme(1616420781) ||
					name2 == A.bme(1616420738) ||
					name2 == A.bme(1616418939) ||
					name2 == A.bme(1616418912))
				{
                    columnValuePairs.Append(A.bme(1616455376) + valueSrc + A.bme(1616485777) + name2);
				}
				else
				{
                    // The checks run in a fixed order. Scale 2 uses the scale; scale 0 with
                    // precision 10 uses maxLength and 10; no precision but a radix uses the radix;
                    // neither uses maxLength alone. A type name containing the given substring
                    // gets no size, but only when its scale is not positive.
                    if (numericScalelength > 0) 
                        columnValuePairs.Append(string.Format(A.bme(1616485784), valueSrc, name2, numericScalelength));
                    else if (name2.Contains(A.bme(1616468641)))
                        columnValuePairs.Append(A.bme(1616455376) + valueSrc + A.bme(1616485777) + name2);
                    else if (!(numericPrecisionSrc is DBNull))
                    {
                        decimal numericPrecision = numericPrecisionSrc is decimal ? (decimal)numericPrecisionSrc : (decimal)(double)numericPrecisionSrc;
                        columnValuePairs.Append(string.Format(A.bme(1616486003), valueSrc, name2, maxLength, numericPrecision));
                    }
                    else if (!(numericPrecisionRadixSrc is DBNull))
                    {
                        decimal numericPrecisionRadix = numericPrecisionRadixSrc is decimal ? (decimal)numericPrecisionRadixSrc : (decimal)(double)numericPrecisionRadixSrc;
                        columnValuePairs.Append(string.Format(A.bme(1616485784), valueSrc, name2, numericPrecisionRadix));
                    }
                    else
                    {
                        columnValuePairs.Append(string.Format(A.bme(1616485784), valueSrc, name2, maxLength));
                    }
				}
			}
			
			return columnValuePairs.ToString();
		}

	}
}
