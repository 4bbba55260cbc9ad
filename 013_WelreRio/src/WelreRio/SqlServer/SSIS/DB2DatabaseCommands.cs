/*
 * Builds the DB2 SQL commands that an SSIS database destination component runs. Plain insert,
 * update, delete and select commands are handed to the shared reflection-based builder. The
 * staging path builds a work table from catalog column definitions and then moves rows into the
 * target with set-based statements. The per-row "result" commands choose placeholder syntax and
 * parameter construction from the connection type, and put the names of the component's inserted,
 * updated or deleted output columns before the table name. Catalog reads against SysIbm.Columns
 * and QSys2.SysColumns supply column types and identity information, and every command built
 * locally gets the destination timeout.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;

namespace WelreRio.SqlServer.SSIS
{
	public static partial class DB2DatabaseCommands
	{
		/// <summary>
		/// All four plain builders pass DatabaseType.DB2 and the provider type names "DB2Parameter"
		/// and "DB2Type", so the shared helper can find the provider's parameter classes by name.
		/// </summary>
		public static System.Data.Common.DbCommand SetupInsertCommand(DatabaseDestination destination)
		{
			return ReflectionDatabaseCommands.SetupInsertCommand(destination, DatabaseType.DB2, "DB2Parameter", "DB2Type");
		}

		public static System.Data.Common.DbCommand SetupUpdateCommand(DatabaseDestination destination)
		{
			return ReflectionDatabaseCommands.SetupUpdateCommand(destination, DatabaseType.DB2, "DB2Parameter", "DB2Type");
		}

		public static System.Data.Common.DbCommand SetupDeleteCommand(DatabaseDestination destination)
		{
			return ReflectionDatabaseCommands.SetupDeleteCommand(destination, DatabaseType.DB2, "DB2Parameter", "DB2Type");
		}

		public static System.Data.Common.DbCommand SetupSelectCommand(DatabaseDestination destination)
		{
			return ReflectionDatabaseCommands.SetupSelectCommand(destination, DatabaseType.DB2, "DB2Parameter", "DB2Type");
		}

		public static System.Data.Common.DbCommand SetupCreateTempTableCommand(DatabaseDestination destination, List<string> columns, bool isIBMi, out string tempTableName)
		{
			// The name base is the text before the first dot of the table name plus "_staging", so
			// "SCH.ORDERS" gives "SCH_staging"; FormatTempTableName then combines it with
			// TempSchema.
			tempTableName = DatabaseCommands.FormatTempTableName(destination.TempSchema, destination.Table.Split(new char[] { '.' })[0] + "_staging", string.Empty, "UNQ");
			var sql = new StringBuilder();
			sql.AppendFormat("CREATE TABLE {0} AS (", tempTableName);
			// IBM i reads QSys2.SysColumns and takes no aliases; other DB2 systems read
			// SysIbm.Columns with aliases null, which adds NOT NULL to some column types.
			var rest = isIBMi ? GetIBMiColumnDefinitions(destination.Connection, destination.Table, columns) : GetColumnDefinitions(destination.Connection, destination.Table, columns, null);
			sql.Append(rest);
			// WITH NO DATA makes the statement copy only the table's shape, so the staging table
			// starts empty.
			sql.Append(") WITH NO DATA");
			var command = destination.Connection.CreateCommand();
			command.CommandTimeout = destination.Timeout;
			command.CommandType = CommandType.Text;
			command.CommandText = sql.ToString();
			return command;
		}

		public static System.Data.Common.DbCommand SetupBulkInsertResultCommand(DatabaseDestination destination)
		{
			string dbCols = string.Empty;
			string tblCols = string.Empty;
			var command = destination.Connection.CreateCommand();
			command.CommandTimeout = destination.Timeout;
			// Each key is a staging column that feeds the SELECT list, and each value is the
			// target column at the same position in the INSERT list. For example, {"A_stg":"A"}
			// gives "(A) SELECT A_stg".
			foreach (var mapping in destination.ExecutionMappings.InsertMappingsStaging)
			{
				var colName = mapping.Key;
				// The separator is added only after the first entry, so neither list starts or
				// ends with a comma. If there are no mappings, both lists stay empty.
				if (!string.IsNullOrEmpty(dbCols))
				{
					dbCols += ", ";
					tblCols += ", ";
				}
				dbCols += string.Format("{0}", colName);
				tblCols += string.Format("{0}", mapping.Value);
			}
			command.CommandType = CommandType.Text;
			// The inserted-output column list is written in front of the table name, separated by
			// a dot.
			command.CommandText = string.Format("INSERT INTO {0}.{1} ({2}) SELECT {3} FROM {4}", GetInsertedOutputColumns(destination), destination.Table, tblCols, dbCols, destination.TempTable);
			return command;
		}

		public static DbCommand SetupBulkUpdateResultCommand(DatabaseDestination destination)
		{
			string outParamList = string.Empty;
			string selectList = string.Empty;
			string whereClause = string.Empty;
			var command = destination.Connection.CreateCommand();
			command.CommandTimeout = destination.Timeout;
			List<string> outExtameCols = new List<string>();
			List<string> outExtameAliasCols = new List<string>();
			IDTSOutput100 outUpdatedOutput = destination.ComponentMetaData.OutputCollection[Res.DatabaseDestination.UpdatedRecordsOutput];
			// Only the first half of the updated-records output columns is used, so six output
			// columns give three names. The same halving is used in GetUpdatedOutputColumns.
			int sourceCount = outUpdatedOutput.OutputColumnCollection.Count / 2;
			for (int i = 0; i < sourceCount; i++)
			{
				var columnInfo = outUpdatedOutput.OutputColumnCollection[i];
				outExtameCols.Add(columnInfo.Name);
				// Each name gets the "uT0." prefix, which matches the prefixed half that
				// GetUpdatedOutputColumns emits.
				var extameAlias = string.Format("{0}.{1}", "uT0", columnInfo.Name);
				outExtameAliasCols.Add(extameAlias);
				outParamList += string.Format("{0} AS {1}, ", extameAlias, columnInfo.Name);
			}
			foreach (var mapping in destination.ExecutionMappings.UpdateMappingsStaging)
			{
				if (!string.IsNullOrEmpty(selectList))
				{
					selectList += ", ";
					whereClause += ", ";
				}
				// The SELECT list takes staging columns from the keys with the "src." prefix. The
				// comma-joined values become the target columns of the row assignment.
				selectList += string.Format("{0}.{1}", "src", mapping.Key);
				whereClause += string.Format("{0}", mapping.Value);
			}
			command.CommandType = CommandType.Text;
			command.CommandText = string.Format("select count(1) as {0} from {1} x join table({2} update {1} set ({3}) = ({4}) where {5} {6}) as {5}", GetUpdatedOutputColumns(destination), destination.Table, "final", GetColumnDefinitions(destination.Connection, destination.Table, outExtameCols, outExtameAliasCols), whereClause, selectList, destination.TempTable, "src", DatabaseCommands.GetWhereList(destination, false, false), outParamList);
			return command;
		}

		public static DbCommand SetupBulkDeleteResultCommand(DatabaseDestination destination)
		{
			var command = destination.Connection.CreateCommand();
			command.CommandTimeout = destination.Timeout;
			command.CommandType = CommandType.Text;
			// The delete runs inside a table() expression with the "final" correlation name. It
			// removes target rows that have a matching staging row, as decided by GetWhereList,
			// and the outer query counts the rows removed.
			command.CommandText = string.Format("select count(1) as {0} from {1} x join table(delete from {1} {2} where exists (select 1 from {3} {4} where {5})) as {2}", GetDeletedOutputColumns(destination), destination.Table, "final", destination.TempTable, "src", DatabaseCommands.GetWhereList(destination, false, false));
			return command;
		}

		public static DbCommand SetupFillTempUpdateCommand(DatabaseDestination destination)
		{
			var whereList = string.Empty;
			var command = destination.Connection.CreateCommand();
			command.CommandTimeout = destination.Timeout;
			// The match keys become a comma list of "src."-qualified staging columns, which is
			// used both as the SET column list and as the subselect list.
			foreach (var mapping in destination.ExecutionMappings.WhereMappingsStaging)
			{
				var where = string.Format("{0}.{1}", "src", mapping.Key);
				if (!string.IsNullOrEmpty(whereList))
				{
					whereList += ", ";
				}
				whereList += where;
			}
			command.CommandType = CommandType.Text;
			// The CTE name is the temp table name with its last character dropped, so "STG1"
			// becomes "STG". An empty TempTable would make Substring throw.
			command.CommandText = string.Format("with {0} as (update {1} {2} set ({3}) = (select {3} from {4} {5} where {6}))", destination.TempTable.Substring(0, destination.TempTable.Length - 1), destination.Table, "final", whereList, destination.TempTable, "src", DatabaseCommands.GetWhereList(destination, false, false));
			return command;
		}

		public static DbCommand SetupTempInsertCommand(DatabaseDestination destination, bool updatingPK, bool results)
		{
			string insertDbCols = string.Empty;
			string insertTblCols = string.Empty;
			string whereList = string.Empty;
			var command = destination.Connection.CreateCommand();
			command.CommandTimeout = destination.Timeout;
			var mappings = destination.ExecutionMappings;
			// Inserted columns use the same staging name on both sides: "src.X" in the SELECT and
			// "X" in the column list.
			foreach (var mapping in mappings.InsertMappingsStaging)
			{
				var srcCol = mapping.Key;
				if (!string.IsNullOrEmpty(insertDbCols))
				{
					insertDbCols += ", ";
					insertTblCols += ", ";
				}
				insertDbCols += string.Format("{0}.{1}", "src", srcCol);
				insertTblCols += string.Format("{0}", srcCol);
			}
			var customClause = destination.OverrideMatchClause;
			if (string.IsNullOrWhiteSpace(customClause))
			{
				foreach (var mapping in mappings.WhereMappingsStaging)
				{
					// With updatingPK the key, which is the staging name, is used; otherwise the
					// value, which is the target name. Each gives "final.X = src.X", and the
					// conditions are joined with AND.
					var where = string.Format("{0}.{2} = {1}.{2}", "final", "src", updatingPK ? mapping.Key : mapping.Value);
					if (!string.IsNullOrEmpty(whereList))
					{
						whereList += " AND ";
					}
					whereList += where;
				}
			}
			else
			{
				// A non-blank OverrideMatchClause replaces the generated equality list completely.
				whereList = mappings.GetCustomClauseBulkStatement(customClause, destination.ExternalColumns, false, "src", updatingPK);
			}
			command.CommandType = CommandType.Text;
			// The results variant differs only in the output column prefix before the table name;
			// the placeholder numbering moves up by one to make room for it.
			if (results)
			{
				// When updatingPK, the subquery reads a second staging table. Its name is the temp
				// name minus its last character, plus SecondTempTableSuffix and "src". Otherwise
				// the subquery reads the target table.
				command.CommandText = string.Format("insert into {0}.{1} ({2}) select {3} from {4} {5} where {6} = (select min({6}) from {7} where {8})", GetInsertedOutputColumns(destination), destination.Table, insertTblCols, insertDbCols, destination.TempTable, "src", updatingPK ? (destination.TempTable.Substring(0, destination.TempTable.Length - 1) + DatabaseCommands.SecondTempTableSuffix + "src") : destination.Table, "final", whereList);
			}
			else
			{
				command.CommandText = string.Format("insert into {0} ({1}) select {2} from {3} {4} where {5} = (select min({5}) from {6} where {7})", destination.Table, insertTblCols, insertDbCols, destination.TempTable, "src", updatingPK ? (destination.TempTable.Substring(0, destination.TempTable.Length - 1) + DatabaseCommands.SecondTempTableSuffix + "src") : destination.Table, "final", whereList);
			}
			return command;
		}

		public static DbCommand SetupInsertResultCommand(DatabaseDestination destination)
		{
			var dbCols = string.Empty;
			var tblCols = string.Empty;
			var connection = destination.Connection;
			// GetDriverType always returns one of the three enum values, so exactly one branch
			// below sets the format strings.
			DatabaseDrvType drvType = GetDriverType(connection);
			Type ctorParameterType = null;
			ConstructorInfo ctorDB2Parameter = null;
			string execFormat = null;
			string execFormat2 = null;
			GetParameterTypes(connection, drvType, ref ctorParameterType, ref ctorDB2Parameter);
			// ADO.NET uses named "@name" markers. OLE DB and ODBC use positional "?", so there the
			// parameters must be added in the same order as the markers.
			if (drvType == DatabaseDrvType.ADO_NET)
			{
				execFormat = "{0}";
				execFormat2 = "@{0}";
			}
			else
			{
				if (drvType == DatabaseDrvType.OleDb)
				{
					execFormat = "{0}";
					execFormat2 = "?";
				}
				else
				{
					if (drvType == DatabaseDrvType.Odbc)
					{
						execFormat = "{0}";
						execFormat2 = "?";
					}
				}
			}
			DbCommand command = connection.CreateCommand();
			command.Connection = connection;
			command.CommandTimeout = destination.Timeout;
			IDTSInput100 input = destination.ComponentMetaData.InputCollection[0];
			IDTSExternalMetadataColumnCollection100 columns = destination.ComponentMetaData.InputCollection[0].ExternalMetadataColumnCollection;
			Dictionary<string, string> mappings = destination.ExecutionMappings.InsertMappingsExec;
			// Keys are external metadata column names and become the INSERT column list. Values
			// name the parameters and the input columns.
			foreach (var mapping in mappings.Keys)
			{
				IDTSExternalMetadataColumn100 metadata = columns[mapping];
				string columnName = mappings[mapping];
				DbParameter parameter = null;
				if (drvType == DatabaseDrvType.ADO_NET)
				{
					// The SSIS buffer type is mapped to a record type and then to a DB2 type code,
					// which is passed with the name and length to the provider constructor found
					// by GetParameterTypes.
					int type = ReflectionDatabaseCommands.GetDB2Type(DatabaseDestination.BufferTypeToDataRecordType(metadata.DataType));
					parameter = (ctorDB2Parameter.Invoke(new object[]
					{
						columnName,
						type,
						metadata.Length
					}) as DbParameter);
				}
				else
				{
					if (drvType == DatabaseDrvType.OleDb)
					{
						int length = metadata.Length;
						byte scale = (byte)metadata.Scale;
						// Length and scale are passed by ref, so the OLE DB parameter uses
						// whatever size and scale GetOleDbType returns rather than the raw
						// metadata values.
						OleDbType dbType = OleDbCommands.GetOleDbType(destination, metadata.DataType, ref length, ref scale);
						parameter = new OleDbParameter(mappings[mapping], dbType, length);
						parameter.Precision = (byte)metadata.Precision;
						parameter.Scale = scale;
					}
					else
					{
						if (drvType == DatabaseDrvType.Odbc)
						{
							// For ODBC, the input column is looked up by the mapped value, not by
							// the external column key.
							IDTSInputColumn100 inputColumn = input.InputColumnCollection[columnName];
							parameter = OdbcCommands.CreateOdbcParameter(destination.DatabaseRecognize, metadata, inputColumn);
						}
					}
				}
				// Adding the parameter and its marker in the same loop pass keeps their order the
				// same, which positional "?" markers depend on.
				command.Parameters.Add(parameter);
				if (!string.IsNullOrEmpty(dbCols))
				{
					dbCols += ", ";
					tblCols += ", ";
				}
				dbCols += string.Format(execFormat, mapping);
				tblCols += string.Format(execFormat2, columnName);
			}
			command.CommandType = CommandType.Text;
			// Gives "INSERT INTO <outputs>.<table> (keys) VALUES (markers)", for example "(A, B)
			// VALUES (@a, @b)" for ADO.NET or "(?, ?)" for OLE DB and ODBC.
			command.CommandText = string.Format("INSERT INTO {0}.{1} ({2}) VALUES ({3})", GetInsertedOutputColumns(destination), destination.Table, dbCols, tblCols);
			return command;
		}

		internal static DbCommand SetupUpdateResultCommand(DatabaseDestination destination)
		{
			string sql = string.Empty;
			var connection = destination.Connection;
			var command = connection.CreateCommand();
			command.Connection = connection;
			command.CommandTimeout = destination.Timeout;
			Type ctorParameterType = null;
			ConstructorInfo ctorDB2Parameter = null;
			string execFormat2 = null;
			DatabaseDrvType drvType = GetDriverType(connection);
			GetParameterTypes(connection, drvType, ref ctorParameterType, ref ctorDB2Parameter);
			if (drvType == DatabaseDrvType.ADO_NET)
			{
				// Each SET item pairs the external column with the mapped parameter name, as in "A
				// = @a", or "A = ?" for positional drivers.
				execFormat2 = "{0} = @{1}";
			}
			else
			{
				if (drvType == DatabaseDrvType.OleDb)
				{
					execFormat2 = "{0} = ?";
				}
				else
				{
					if (drvType == DatabaseDrvType.Odbc)
					{
						execFormat2 = "{0} = ?";
					}
				}
			}
			IDTSInput100 input = destination.ComponentMetaData.InputCollection[0];
			IDTSExternalMetadataColumnCollection100 columns = input.ExternalMetadataColumnCollection;
			Dictionary<string, string> mappings = destination.ExecutionMappings.UpdateMappingsExec;
			foreach (var mapping in mappings.Keys)
			{
				IDTSExternalMetadataColumn100 metadata = columns[mapping];
				string columnName = mappings[mapping];
				DbParameter parameter = null;
				if (drvType == DatabaseDrvType.ADO_NET)
				{
					int type = ReflectionDatabaseCommands.GetDB2Type(DatabaseDestination.BufferTypeToDataRecordType(metadata.DataType));
					parameter = (ctorDB2Parameter.Invoke(new object[]
					{
						columnName,
						type,
						metadata.Length
					}) as DbParameter);
				}
				else
				{
					if (drvType == DatabaseDrvType.OleDb)
					{
						int length = metadata.Length;
						byte scale = (byte)metadata.Scale;
						OleDbType dbType = OleDbCommands.GetOleDbType(destination, metadata.DataType, ref length, ref scale);
						parameter = new OleDbParameter(mappings[mapping], dbType, length);
						parameter.Precision = (byte)metadata.Precision;
						parameter.Scale = scale;
					}
					else
					{
						if (drvType == DatabaseDrvType.Odbc)
						{
							IDTSInputColumn100 inputColumn = input.InputColumnCollection[columnName];
							parameter = OdbcCommands.CreateOdbcParameter(destination.DatabaseRecognize, metadata, inputColumn);
						}
					}
				}
				command.Parameters.Add(parameter);
				string mapString = string.Format(execFormat2, mapping, columnName);
				if (!string.IsNullOrEmpty(sql))
				{
					sql += ", ";
				}
				sql += mapString;
			}
			// The WHERE helpers receive the same command and run after the SET parameters are
			// added, so their parameters come after the SET ones, matching the order of markers in
			// the text.
			string where = null;
			if (drvType == DatabaseDrvType.ADO_NET)
			{
				where = ReflectionDatabaseCommands.GetWhereList(destination, DatabaseType.DB2, command, ctorParameterType, ctorDB2Parameter, null, string.Empty);
			}
			else
			{
				if (drvType == DatabaseDrvType.OleDb)
				{
					where = OleDbCommands.GetWhereList(destination, command as OleDbCommand, false);
				}
				else
				{
					if (drvType == DatabaseDrvType.Odbc)
					{
						where = OdbcCommands.GetWhereList(destination, command as System.Data.Odbc.OdbcCommand, "ORDINAL_POSITION", false, string.Empty);
					}
				}
			}
			var outExtameCols = new List<string>();
			var outExtameAliasCols = new List<string>();
			IDTSOutput100 outUpdatedOutput = destination.ComponentMetaData.OutputCollection[Res.DatabaseDestination.UpdatedRecordsOutput];
			int sourceCount = outUpdatedOutput.OutputColumnCollection.Count / 2;
			// These loops build unprefixed names and "uT0."-aliased names for the first half of
			// the updated output, and they are passed together to GetColumnDefinitions.
			for (int i = 0; i < sourceCount; i++)
			{
				IDTSOutputColumn100 columnInfo = outUpdatedOutput.OutputColumnCollection[i];
				outExtameCols.Add(columnInfo.Name);
				string extameAlias = string.Format("{0}.{1}", "uT0", columnInfo.Name);
				outExtameAliasCols.Add(extameAlias);
			}
			command.CommandType = CommandType.Text;
			// GetColumnDefinitions runs a catalog query on the destination connection while this
			// command is being built.
			command.CommandText = string.Format("UPDATE {0}.{1} SET ({2}) = ({3}) WHERE {4}", GetUpdatedOutputColumns(destination), destination.Table, GetColumnDefinitions(destination.Connection, destination.Table, outExtameCols, outExtameAliasCols), sql, where);
			return command;
		}

		internal static DbCommand SetupDeleteResultCommand(DatabaseDestination destination)
		{
			var connection = destination.Connection;
			var command = connection.CreateCommand();
			command.Connection = connection;
			command.CommandTimeout = destination.Timeout;
			Type ctorParameterType = null;
			ConstructorInfo ctorDB2Parameter = null;
			DatabaseDrvType drvType = GetDriverType(connection);
			// Only the ADO.NET branch uses the constructor and parameter type. For OLE DB and ODBC
			// they stay null, and the driver-specific WHERE helpers create their own parameters.
			GetParameterTypes(connection, drvType, ref ctorParameterType, ref ctorDB2Parameter);
			string where = null;
			if (drvType == DatabaseDrvType.ADO_NET)
			{
				where = ReflectionDatabaseCommands.GetWhereList(destination, DatabaseType.DB2, command, ctorParameterType, ctorDB2Parameter, null, string.Empty);
			}
			else
			{
				if (drvType == DatabaseDrvType.OleDb)
				{
					where = OleDbCommands.GetWhereList(destination, command as OleDbCommand, false);
				}
				else
				{
					if (drvType == DatabaseDrvType.Odbc)
					{
						where = OdbcCommands.GetWhereList(destination, command as System.Data.Odbc.OdbcCommand, "ORDINAL_POSITION", false, string.Empty);
					}
				}
			}
			command.CommandType = CommandType.Text;
			// The only parameters are the ones the WHERE helper adds. The deleted-output column
			// list comes before the table name.
			command.CommandText = string.Format("DELETE FROM {0}.{1} WHERE {2}", GetDeletedOutputColumns(destination), destination.Table, where);
			return command;
		}

		public static string GetIdentityColumn(DbConnection connection, string tableName)
		{
			// The greedy pattern splits at the last dot, so "A.B.T" gives schema "A.B" and table
			// "T". With no dot the match fails and both groups are empty strings.
			var match = Regex.Match(tableName, "(.*)\\.(.*)");
			using (var command = connection.CreateCommand())
			{
				// Single quotes are doubled so that names containing a quote stay inside the SQL
				// literals. Only the first matching column is returned.
				command.CommandText = string.Format("select Column_Name from SysIbm.Columns where Table_Schema = '{0}' AND Table_Name = '{1}' AND HAS_DEFAULT = 'Y' AND COLUMN_DEFAULT = 'DEFAULT FOR IDENTITY COLUMN'  FETCH FIRST ROW ONLY", match.Groups[1].Value.Replace("'", "''"), match.Groups[2].Value.Replace("'", "''"));
				// Convert.ToString turns a null or DBNull scalar into an empty string, so a table
				// without an identity column gives "".
				return Convert.ToString(command.ExecuteScalar());
			}
		}

		public static string GetIBMiIdentityColumn(DbConnection connection, string tableName)
		{
			var match = Regex.Match(tableName, "(.*)\\.(.*)");
			using (var command = connection.CreateCommand())
			{
				// This IBM i variant returns a count as text, such as "0" or "1", rather than a
				// column name.
				command.CommandText = string.Format("SELECT count(*) from SysIbm.Columns where table_SCHEMA = '{0}' and table_NAME = '{1}' and HAS_DEFAULT = 'YES' and COLUMN_DEFAULT = 'AS IDENTITY'", match.Groups[1].Value.Replace("'", "''"), match.Groups[2].Value.Replace("'", "''"));
				return Convert.ToString(command.ExecuteScalar());
			}
		}

		/// <summary>
		/// Builds a comma-separated column definition list in the order of the columns argument.
		/// When aliases are given, they must have at least as many entries as columns and must line
		/// up with them by index.
		/// </summary>
		static string GetColumnDefinitions(DbConnection connection, string tableName, List<string> columns, List<string> aliases)
		{
			Match match = Regex.Match(tableName, "(.*)\\.(.*)");
			var stringBuilder = new StringBuilder();
			var rows = new Dictionary<string, DataRow>();
			using (var cmd = connection.CreateCommand())
			{
				// All catalog rows for the table are loaded first, so each requested column needs
				// a dictionary lookup rather than a query of its own.
				cmd.CommandText = string.Format("SELECT * FROM SysIbm.Columns where Table_Schema = '{0}' and Table_Name = '{1}' order by ordinal_position", match.Groups[1].Value.Replace("'", "''"), match.Groups[2].Value.Replace("'", "''"));
				using (var dataTable = new DataTable())
				{
					using (var dataReader = cmd.ExecuteReader())
					{
						dataTable.Load(dataReader);
					}
					foreach (DataRow dataRow in dataTable.Rows)
					{
						// The rows are keyed by the exact COLUMN_NAME text; a later row with the
						// same name replaces an earlier one.
						rows[(string)dataRow["COLUMN_NAME"]] = dataRow;
					}
				}
			}
			// A null aliases list means each column is defined under its own name, and only in
			// that mode is NOT NULL written.
			bool sameNames = aliases == null;
			var names = sameNames ? columns : aliases;
			for (int i = 0; i < columns.Count; i++)
			{
				string column = columns[i];
				string name = names[i];
				if (i > 0)
				{
					stringBuilder.Append(", ");
				}
				// A requested column missing from the catalog makes the indexer throw
				// KeyNotFoundException. The short casts expect the catalog's NULLS, SCALE and
				// LENGTH values to be 16-bit integers.
				DataRow row = rows[DatabaseDestinationMappings.GetExtColumnName(column)];
				string typeName = (string)row["TYPENAME"];
				short nulls = (short)row["NULLS"];
				short scale = (short)row["SCALE"];
				short length = (short)row["LENGTH"];
				switch (typeName)
				{
					case "DATE":
					case "TIME":
					case "TIMESTAMP":
					case "TIMESTMP":
					// These types are written without a size, such as "ID INTEGER".
					case "SMALLINT":
					case "DOUBLE":
					case "INTEGER":
					case "BIGINT":
					case "REAL":
					case "BOOLEAN":
						stringBuilder.Append(name + " " + typeName);
						break;
					case "CHAR":
					case "CLOB":
						// CHAR and CLOB always get NOT NULL in the unaliased mode, whatever the
						// catalog's NULLS value is.
						if (sameNames)
						{
							stringBuilder.Append(string.Format("{0} {1}({2}) NOT NULL", name, typeName, length));
						}
						else
						{
							stringBuilder.Append(string.Format("{0} {1}({2})", name, typeName, length));
						}
						break;
					case "GRAPHIC":
					case "DECFLOAT":
					case "BINARY":
					case "VARBINARY":
						// These four types take their size from SCALE, not LENGTH.
						stringBuilder.Append(string.Format("{0} {1}({2})", name, typeName, scale));
						break;
					case "DECIMAL":
						// For example, LENGTH 9 and SCALE 2 give "PRICE DECIMAL(9,2)".
						stringBuilder.Append(string.Format("{0} {1}({2},{3})", name, typeName, length, scale));
						break;
					case "BLOB":
						stringBuilder.Append(string.Format("{0} {1}({2})", name, typeName, length));
						break;
					case "VARGRAPHIC":
					case "VARCHAR":
						// NULLS equal to 0 means the column does not accept nulls. Unaliased, this
						// gives "NAME VARCHAR(50) NOT NULL". Aliased, it gives plain VARCHAR with
						// the same length, even for VARGRAPHIC.
						if (nulls == 0)
						{
							if (sameNames)
							{
								stringBuilder.Append(string.Format("{0} {1}({2}) NOT NULL", name, typeName, length));
							}
							else
							{
								stringBuilder.Append(string.Format("{0} VARCHAR({1})", name, length));
							}
						}
						else
						{
							stringBuilder.Append(string.Format("{0} {1}({2})", name, typeName, length));
						}
						break;
					case "DATALINK":
						if (nulls == 0)
						{
							if (sameNames)
							{
								stringBuilder.Append(name + " " + typeName + " NOT NULL");
							}
							else
							{
								// In aliased mode, a DATALINK column that does not accept nulls is
								// defined as VARCHAR(200).
								stringBuilder.Append(name + " VARCHAR(200)");
							}
						}
						else
						{
							stringBuilder.Append(name + " " + typeName);
						}
						break;
					default:
						// For other types, there is no size when SCALE and LENGTH are both zero,
						// SCALE alone when only LENGTH is zero, and otherwise SCALE then LENGTH.
						if (scale == 0 && length == 0)
						{
							stringBuilder.Append(name + " " + typeName);
						}
						else if (length == 0)
						{
							stringBuilder.Append(string.Format("{0} {1}({2})", name, typeName, scale));
						}
						else
						{
							stringBuilder.Append(string.Format("{0} {1}({2},{3})", name, typeName, scale, length));
						}
						break;
				}
			}
			return stringBuilder.ToString();
		}

		/// <summary>
		/// This IBM i counterpart reads QSys2.SysColumns and has no alias mode. Definition names go
		/// through ReplaceNotAllowedAt, while the catalog lookup uses the raw column name.
		/// </summary>
		static string GetIBMiColumnDefinitions(DbConnection connection, string tableName, List<string> columns)
		{
			Match match = Regex.Match(tableName, "(.*)\\.(.*)");
			var stringBuilder = new StringBuilder();
			var rows = new Dictionary<string, DataRow>();
			using (var cmd = connection.CreateCommand())
			{
				cmd.CommandText = string.Format("SELECT * FROM QSys2.SysColumns where Table_Schema = '{0}' and Table_Name = '{1}' order by ordinal_position", match.Groups[1].Value.Replace("'", "''"), match.Groups[2].Value.Replace("'", "''"));
				using (var dataTable = new DataTable())
				{
					using (var dataReader = cmd.ExecuteReader())
					{
						dataTable.Load(dataReader);
					}
					foreach (DataRow dataRow in dataTable.Rows)
					{
						rows[(string)dataRow["COLUMN_NAME"]] = dataRow;
					}
				}
			}
			for (int i = 0; i < columns.Count; i++)
			{
				string name = DatabaseCommands.ReplaceNotAllowedAt(columns[i]);
				if (i > 0)
				{
					stringBuilder.Append(", ");
				}
				DataRow row = rows[DatabaseDestinationMappings.GetExtColumnName(columns[i])];
				// DATA_TYPE is trimmed so that padded catalog values still match the case labels.
				string dataType = ((string)row["DATA_TYPE"]).Trim();
				// Catalog nulls become empty int? values, which string.Format writes as nothing,
				// so a null LENGTH on CHAR gives "X CHAR()". The unboxing casts expect Int32
				// values.
				int? length = !(row["LENGTH"] is DBNull) ? (int?)row["LENGTH"] : null;
				int? scale = !(row["NUMERIC_SCALE"] is DBNull) ? (int?)row["NUMERIC_SCALE"] : null;
				int? precision = !(row["NUMERIC_PRECISION"] is DBNull) ? (int?)row["NUMERIC_PRECISION"] : null;
				int? digits = !(row["DECIMAL_DIGITS"] is DBNull) ? (int?)row["DECIMAL_DIGITS"] : null;
				switch (dataType)
				{
					case "DATE":
					case "TIME":
					case "SMALLINT":
					case "INTEGER":
					case "BIGINT":
					case "REAL":
						stringBuilder.Append(name + " " + dataType);
						break;
					case "ROWID":
						// ROWID is always defined as VARCHAR(40) FOR BIT DATA.
						stringBuilder.Append(name + " VARCHAR(40) FOR BIT DATA");
						break;
					case "TIMESTMP":
					case "DECFLOAT":
						// TIMESTMP and DECFLOAT take their size from DECIMAL_DIGITS.
						stringBuilder.Append(string.Format("{0} {1}({2})", name, dataType, digits));
						break;
					case "CHAR":
						stringBuilder.Append(string.Format("{0} {1}({2})", name, dataType, length));
						break;
					case "VARG":
					case "VARCHAR":
						// A LENGTH of exactly 65535 adds NOT NULL.
						if (length == 65535)
						{
							stringBuilder.Append(string.Format("{0} {1}({2}) NOT NULL", name, dataType, length));
						}
						else
						{
							stringBuilder.Append(string.Format("{0} {1}({2})", name, dataType, length));
						}
						break;
					case "CLOB":
					case "GRAPHIC":
					case "BINARY":
						// These types are written as (scale,length), from NUMERIC_SCALE and
						// LENGTH.
						stringBuilder.Append(string.Format("{0} {1}({2},{3})", name, dataType, scale, length));
						break;
					case "FLOAT":
						stringBuilder.Append(string.Format("{0} FLOAT({1},{2})", name, scale, length));
						break;
					case "DECIMAL":
					case "NUMERIC":
						// DECIMAL and NUMERIC use precision and then scale, so 11 and 2 give "AMT
						// DECIMAL(11,2)".
						stringBuilder.Append(string.Format("{0} {1}({2},{3})", name, dataType, precision, scale));
						break;
					default:
						// For other types, there is no size when both scale and precision are
						// null, scale alone when precision is null, and otherwise scale then
						// precision.
						if (!scale.HasValue && !precision.HasValue)
						{
							stringBuilder.Append(name + " " + dataType);
						}
						else if (!precision.HasValue)
						{
							stringBuilder.Append(string.Format("{0} {1}({2})", name, dataType, scale));
						}
						else
						{
							stringBuilder.Append(string.Format("{0} {1}({2},{3})", name, dataType, scale, precision));
						}
						break;
				}
			}
			return stringBuilder.ToString();
		}

		/// <summary>
		/// Joins every inserted-records output column name with commas, with no prefix; an output
		/// with no columns gives an empty string.
		/// </summary>
		static string GetInsertedOutputColumns(DatabaseDestination destination)
		{
			string columnList = string.Empty;
			IDTSOutput100 outputInsertOutput = destination.ComponentMetaData.OutputCollection[Res.DatabaseDestination.InsertedRecordsOutput];
			int count = outputInsertOutput.OutputColumnCollection.Count;
			for (int i = 0; i < count; i++)
			{
				IDTSOutputColumn100 columnInfo = outputInsertOutput.OutputColumnCollection[i];
				string columnName = string.Format("{0}", columnInfo.Name);
				if (!string.IsNullOrEmpty(columnList))
				{
					columnList += ", ";
				}
				columnList += columnName;
			}
			return columnList;
		}

		static string GetUpdatedOutputColumns(DatabaseDestination destination)
		{
			string columnList = string.Empty;
			IDTSOutput100 outputUpdatedOutput = destination.ComponentMetaData.OutputCollection[Res.DatabaseDestination.UpdatedRecordsOutput];
			// The first half of the columns is listed twice, first plain and then with the "uT0."
			// prefix. Four columns A, B, C, D give "A, B, uT0.A, uT0.B".
			int halfCount = outputUpdatedOutput.OutputColumnCollection.Count / 2;
			for (int i = 0; i < halfCount; i++)
			{
				string name = outputUpdatedOutput.OutputColumnCollection[i].Name;
				string columnName = string.Format("{0}", name);
				if (!string.IsNullOrEmpty(columnList))
				{
					columnList += ", ";
				}
				columnList += columnName;
			}
			for (int i = 0; i < halfCount; i++)
			{
				string name = outputUpdatedOutput.OutputColumnCollection[i].Name;
				string prefixedName = string.Format("{0}.{1}", "uT0", name);
				// This loop adds its separator without a check, so with a halfCount of zero it
				// does not run and the result stays empty.
				columnList += ", ";
				columnList += prefixedName;
			}
			return columnList;
		}

		/// <summary>
		/// Joins every deleted-records output column name with commas; an output with no columns
		/// gives an empty string.
		/// </summary>
		static string GetDeletedOutputColumns(DatabaseDestination destination)
		{
			string columnList = string.Empty;
			IDTSOutput100 outputDeletedOutput = destination.ComponentMetaData.OutputCollection[Res.DatabaseDestination.DeletedRecordsOutput];
			int count = outputDeletedOutput.OutputColumnCollection.Count;
			for (int i = 0; i < count; i++)
			{
				string name = outputDeletedOutput.OutputColumnCollection[i].Name;
				string columnName = string.Format("{0}", name);
				if (!string.IsNullOrEmpty(columnList))
				{
					columnList += ", ";
				}
				columnList += columnName;
			}
			return columnList;
		}

		/// <summary>
		/// Any connection that is neither OLE DB nor ODBC is treated as the DB2 ADO.NET provider.
		/// </summary>
		static DatabaseDrvType GetDriverType(DbConnection connection)
		{
			DatabaseDrvType result = DatabaseDrvType.ADO_NET;
			if (connection is OleDbConnection)
			{
				result = DatabaseDrvType.OleDb;
			}
			else
			{
				if (connection is System.Data.Odbc.OdbcConnection)
				{
					result = DatabaseDrvType.Odbc;
				}
			}
			return result;
		}

		static void GetParameterTypes(DbConnection connection, DatabaseDrvType drvType, ref Type parameterType, ref ConstructorInfo parameterCtor)
		{
			if (drvType == DatabaseDrvType.ADO_NET)
			{
				Type type = connection.GetType();
				// The provider's DB2Parameter and DB2Type are found by name in the connection's
				// own assembly and namespace, so this file needs no compile-time reference to that
				// provider.
				parameterType = type.Assembly.GetType(type.Namespace + ".DB2Parameter");
				Type db2Type = type.Assembly.GetType(type.Namespace + ".DB2Type");
				// The constructor wanted is (string name, DB2Type type, int size), which matches
				// the three arguments passed in the insert and update result builders.
				parameterCtor = parameterType.GetConstructor(new Type[]
				{
					typeof(string),
					db2Type,
					typeof(int)
				});
			}
		}

		/// <summary>
		/// Lists the connection families that decide marker syntax and how parameters are created.
		/// </summary>
		enum DatabaseDrvType
		{
			ADO_NET,
			OleDb,
			Odbc
		}
	}
}
