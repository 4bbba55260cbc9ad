/*
 * Builds parameterized OLE DB commands for a DatabaseDestination: plain INSERT, UPDATE, DELETE and
 * SELECT, and SQL Server variants with an OUTPUT clause that returns a result row. Each builder
 * sets the command's connection and timeout from the destination and walks a column map from
 * ExecutionMappings. For each column it adds an OleDbParameter whose type comes from GetOleDbType
 * and the bound external metadata column. Placeholders are positional "?", so parameters must be
 * added in the same order their placeholders appear in the SQL text. GetWhereList appends its
 * parameters to the command it is given, so it has to run after any SET parameters have been
 * added.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using DataType = Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType;

namespace WelreRio.SqlServer.SSIS
{
	static partial class OleDbCommands
	{
		#region Command setup

		/// <summary>
		/// Map keys are table column names, written in brackets, and map values become parameter
		/// names. Example: the map {Id→InId, Name→InName} yields INSERT INTO [T] ([Id], [Name])
		/// VALUES (?, ?) with parameters InId and then InName.
		/// </summary>
		public static OleDbCommand SetupInsertCommand(DatabaseDestination dest)
		{
			string cols = string.Empty;
			string pars = string.Empty;
			OleDbCommand cmd = new OleDbCommand();
			cmd.Connection = dest.Connection as OleDbConnection;
			cmd.CommandTimeout = dest.Timeout;
			IDTSExternalMetadataColumnCollection100 boundCols = dest.ComponentMetaData.InputCollection[0].ExternalMetadataColumnCollection;
			Dictionary<string, string> insertMap = dest.ExecutionMappings.InsertMappingsExec;
			foreach (string qcol in insertMap.Keys)
			{
				IDTSExternalMetadataColumn100 boundCol = boundCols[qcol];
				int size = boundCol.Length;
				byte scale = (byte)boundCol.Scale;
				// size and scale are passed by ref because GetOleDbType may overwrite them for
				// some SSIS types before the parameter is created.
				OleDbType oleDbType = GetOleDbType(dest, boundCol.DataType, ref size, ref scale);
				OleDbParameter parameter = new OleDbParameter(insertMap[qcol], oleDbType, size);
				parameter.Precision = (byte)boundCol.Precision;
				parameter.Scale = scale;
				cmd.Parameters.Add(parameter);

				// cols and pars grow in lockstep, so an empty cols alone marks the first column.
				if (!string.IsNullOrEmpty(cols))
				{
					cols += ", ";
					pars += ", ";
				}
				cols += string.Format("[{0}]", qcol);
				pars += "?";
			}

			cmd.CommandType = CommandType.Text;
			cmd.CommandText = string.Format("INSERT INTO [{0}] ({1}) VALUES ({2})",
				dest.Table, cols, pars);
			return cmd;
		}

		/// <summary>
		/// The SET parameters are added in the loop first, and GetWhereList then appends the WHERE
		/// parameters while the text is formatted. That matches the text order, because SET comes
		/// before WHERE.
		/// </summary>
		public static OleDbCommand SetupUpdateCommand(DatabaseDestination dest, bool matchNull)
		{
			string pars = string.Empty;
			OleDbCommand cmd = new OleDbCommand();
			cmd.Connection = dest.Connection as OleDbConnection;
			cmd.CommandTimeout = dest.Timeout;
			IDTSExternalMetadataColumnCollection100 boundCols = dest.ComponentMetaData.InputCollection[0].ExternalMetadataColumnCollection;
			Dictionary<string, string> updateMap = dest.ExecutionMappings.UpdateMappingsExec;
			foreach (string qcol in updateMap.Keys)
			{
				IDTSExternalMetadataColumn100 boundCol = boundCols[qcol];
				int size = boundCol.Length;
				byte scale = (byte)boundCol.Scale;
				OleDbType oleDbType = GetOleDbType(dest, boundCol.DataType, ref size, ref scale);
				OleDbParameter parameter = new OleDbParameter(updateMap[qcol], oleDbType, size);
				parameter.Precision = (byte)boundCol.Precision;
				parameter.Scale = scale;
				cmd.Parameters.Add(parameter);
				string ucol = EqualCol(qcol);

				if (!string.IsNullOrEmpty(pars))
					pars += ", ";
				pars += ucol;
			}

			cmd.CommandType = CommandType.Text;
			cmd.CommandText = string.Format("UPDATE [{0}] SET {1} WHERE {2}",
				dest.Table, pars, GetWhereList(dest, cmd, matchNull));
			return cmd;
		}

		/// <summary>
		/// The command carries only the match parameters, and GetWhereList adds all of them while
		/// the command text is built.
		/// </summary>
		public static OleDbCommand SetupDeleteCommand(DatabaseDestination dest, bool matchNull)
		{
			OleDbConnection con = dest.Connection as OleDbConnection;
			OleDbCommand cmd = new OleDbCommand();
			cmd.Connection = con;
			cmd.CommandTimeout = dest.Timeout;

			cmd.CommandType = CommandType.Text;
			cmd.CommandText = string.Format("DELETE [{0}] WHERE {1}",
				dest.Table, GetWhereList(dest, cmd, matchNull));

			return cmd;
		}

		/// <summary>
		/// As with delete, the only parameters are those GetWhereList adds, and SELECT * returns
		/// whole rows that satisfy the match list.
		/// </summary>
		public static OleDbCommand SetupSelectCommand(DatabaseDestination dest, bool matchNull)
		{
			OleDbConnection con = dest.Connection as OleDbConnection;
			OleDbCommand cmd = new OleDbCommand();
			cmd.Connection = con;
			cmd.CommandTimeout = dest.Timeout;

			cmd.CommandType = CommandType.Text;
			cmd.CommandText = string.Format("SELECT * FROM [{0}] WHERE {1}",
				dest.Table, GetWhereList(dest, cmd, matchNull));

			return cmd;
		}

		/// <summary>
		/// Uses the same column and parameter order as SetupInsertCommand. The OUTPUT clause sits
		/// between the column list and VALUES, as T-SQL requires, so the insert returns
		/// success_status cast to bit, error_code, error_message and the columns from
		/// DatabaseCommands.GetInsertResultList.
		/// </summary>
		public static OleDbCommand SetupSqlServerInsertResultsCommand(DatabaseDestination dest)
		{
			string cols = string.Empty;
			string pars = string.Empty;
			OleDbCommand cmd = new OleDbCommand();
			cmd.Connection = dest.Connection as OleDbConnection;
			cmd.CommandTimeout = dest.Timeout;
			IDTSExternalMetadataColumnCollection100 boundCols = dest.ComponentMetaData.InputCollection[0].ExternalMetadataColumnCollection;
			Dictionary<string, string> insertMap = dest.ExecutionMappings.InsertMappingsExec;
			foreach (string qcol in insertMap.Keys)
			{
				IDTSExternalMetadataColumn100 boundCol = boundCols[qcol];
				int size = boundCol.Length;
				byte scale = (byte)boundCol.Scale;
				OleDbType oleDbType = GetOleDbType(dest, boundCol.DataType, ref size, ref scale);
				OleDbParameter parameter = new OleDbParameter(insertMap[qcol], oleDbType, size);
				parameter.Precision = (byte)boundCol.Precision;
				parameter.Scale = scale;
				cmd.Parameters.Add(parameter);

				if (!string.IsNullOrEmpty(cols))
				{
					cols += ", ";
					pars += ", ";
				}
				cols += string.Format("[{0}]", qcol);
				pars += "?";
			}

			cmd.CommandType = CommandType.Text;
			cmd.CommandText = string.Format(
				"INSERT INTO [{0}] ({1}) OUTPUT Cast(success_status As bit) as success_status, error_code, error_message, {2} VALUES ({3})",
				dest.Table, cols, DatabaseCommands.GetInsertResultList(dest), pars);

			return cmd;
		}

		/// <summary>
		/// matchNull is fixed to true here, so each WHERE column takes two parameters after the SET
		/// parameters. In T-SQL, OUTPUT goes after SET and before WHERE.
		/// </summary>
		public static OleDbCommand SetupSqlServerUpdateResultsCommand(DatabaseDestination dest)
		{
			string pars = string.Empty;
			OleDbCommand cmd = new OleDbCommand();
			cmd.Connection = dest.Connection as OleDbConnection;
			cmd.CommandTimeout = dest.Timeout;
			IDTSExternalMetadataColumnCollection100 boundCols = dest.ComponentMetaData.InputCollection[0].ExternalMetadataColumnCollection;
			Dictionary<string, string> updateMap = dest.ExecutionMappings.UpdateMappingsExec;
			foreach (string qcol in updateMap.Keys)
			{
				IDTSExternalMetadataColumn100 boundCol = boundCols[qcol];
				int size = boundCol.Length;
				byte scale = (byte)boundCol.Scale;
				OleDbType oleDbType = GetOleDbType(dest, boundCol.DataType, ref size, ref scale);
				OleDbParameter parameter = new OleDbParameter(updateMap[qcol], oleDbType, size);
				parameter.Precision = (byte)boundCol.Precision;
				parameter.Scale = scale;
				cmd.Parameters.Add(parameter);

				string ucol = EqualCol(qcol);

				if (!string.IsNullOrEmpty(pars))
					pars += ", ";
				pars += ucol;
			}

			cmd.CommandType = CommandType.Text;
			cmd.CommandText = string.Format("UPDATE [{0}] SET {1} OUTPUT Cast(success_status As bit), error_code, error_message, {2} WHERE {3}",
				dest.Table, pars, DatabaseCommands.GetUpdateResultList(dest), GetWhereList(dest, cmd, true));

			return cmd;
		}

		/// <summary>
		/// Also always matches NULLs, and the OUTPUT list is placed before WHERE.
		/// </summary>
		public static OleDbCommand SetupSqlServerDeleteResultsCommand(DatabaseDestination dest)
		{
			OleDbConnection con = dest.Connection as OleDbConnection;
			OleDbCommand cmd = new OleDbCommand();
			cmd.Connection = con;
			cmd.CommandTimeout = dest.Timeout;

			cmd.CommandType = CommandType.Text;
			cmd.CommandText = string.Format(
				"DELETE [{0}] OUTPUT Cast(success_status As bit), error_code, error_message, {1} WHERE {2}",
				dest.Table, DatabaseCommands.GetDeleteResultList(dest), GetWhereList(dest, cmd, true));

			return cmd;
		}
		#endregion

		#region Schema

		/// <summary>
		/// Returns null unless the provider is recognised as SQL Server; in that case it reads
		/// types over the destination's own connection.
		/// </summary>
		public static Dictionary<string, string> GetSqlServerColumnTypes(DatabaseDestination dest)
		{
			if (dest.DatabaseRecognize.OleDb.IsSqlServer)
				return SqlServerCommands.GetColumnTypes(dest.Connection, dest.Table);
			return null;
		}
		/// <summary>
		/// SQL Server is checked before Sybase. Any other provider yields null, and GetWhereList
		/// passes that on to DbUtils.ShouldUseLike.
		/// </summary>
		public static Dictionary<string, string> GetColumnTypes(DatabaseDestination dest, OleDbConnection con)
		{
			DatabaseRecognize dr = dest.DatabaseRecognize;
			if (dr.OleDb.IsSqlServer)
				return SqlServerCommands.GetColumnTypes(con, dest.Table);
			if (dr.OleDb.IsSybase)
				return AseCommands.GetColumnTypes(con, dest.Table);
			return null;
		}
		#endregion

		#region Data conversion

		/// <summary>
		/// Maps an SSIS pipeline type to an OLE DB parameter type. size and scale are changed only
		/// by the DB2 decimal, DT_DBTIMESTAMP, DT_DBTIME2 and DT_DBTIMESTAMPOFFSET cases, and any
		/// type without a case maps to IUnknown.
		/// </summary>
		public static OleDbType GetOleDbType(DatabaseDestination dest,
			Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType dataType, ref int size, ref byte scale)
		{
			switch (dataType)
			{
				case DataType.DT_I1: return OleDbType.TinyInt;
				case DataType.DT_UI1: return OleDbType.UnsignedTinyInt;
				case DataType.DT_I2: return OleDbType.SmallInt;
				case DataType.DT_UI2: return OleDbType.UnsignedSmallInt;
				case DataType.DT_I4: return OleDbType.Integer;
				case DataType.DT_UI4: return OleDbType.UnsignedInt;
				case DataType.DT_I8: return OleDbType.BigInt;
				case DataType.DT_UI8: return OleDbType.UnsignedBigInt;
				case DataType.DT_R4: return OleDbType.Single;
				case DataType.DT_R8: return OleDbType.Double;
				case DataType.DT_DECIMAL:
					if (dest.DatabaseRecognize.OleDb.IsMSDB2)
						scale = 0; // Decimal scale is not allowed in DB2
					return OleDbType.Decimal;
				case DataType.DT_NUMERIC: return OleDbType.Numeric;
				case DataType.DT_CY: return OleDbType.Currency;
				case DataType.DT_BOOL: return OleDbType.Boolean;
				case DataType.DT_DATE: return OleDbType.Date;
				case DataType.DT_DBTIMESTAMP:
					// The scale is fixed at 3 whatever the bound column's scale is, while
					// DT_DBTIMESTAMP2 keeps the column's own scale.
					scale = 3;
					return OleDbType.DBTimeStamp;
				case DataType.DT_DBTIMESTAMP2: return OleDbType.DBTimeStamp;
				case DataType.DT_DBTIME: return OleDbType.DBTime;
				case DataType.DT_DBDATE: return OleDbType.DBDate;
				case DataType.DT_FILETIME: return OleDbType.Filetime;
				case DataType.DT_GUID: return OleDbType.Guid;
				case DataType.DT_BYTES: return OleDbType.Binary;
				case DataType.DT_IMAGE: return OleDbType.LongVarBinary;
				case DataType.DT_NTEXT: return OleDbType.LongVarWChar;
				case DataType.DT_TEXT:
					// For DB2, DT_TEXT is sent as Unicode VarWChar instead of LongVarChar.
					if (dest.DatabaseRecognize.OleDb.IsMSDB2) 
						return OleDbType.VarWChar;
					return OleDbType.LongVarChar;
				case DataType.DT_STR: return OleDbType.VarChar; 
				case DataType.DT_WSTR: return OleDbType.VarWChar;
				// DT_DBTIME2 and DT_DBTIMESTAMPOFFSET are both sent as Unicode text. The column
				// length is replaced by a fixed size of 16 or 34 respectively.
				case DataType.DT_DBTIME2:
					size = 16;
					return OleDbType.VarWChar;
				case DataType.DT_DBTIMESTAMPOFFSET:
					size = 34;
					return OleDbType.VarWChar;
				default: return OleDbType.IUnknown;
			}
		}
		#endregion

		#region Expressions

		/// <summary>
		/// Builds one SET assignment, and its single "?" consumes one parameter.
		/// </summary>
		private static string EqualCol(string qcol)
		{
			return string.Format("[{0}] = ?", qcol);
		}

		/// <summary>
		/// DbUtils.ShouldUseLike picks LIKE or = from the column types. With opt set, for a column
		/// Name the result is ([Name] = ? OR [Name] IS NULL AND ? IS NULL), so NULL matches NULL.
		/// That form needs two parameters in this order.
		/// </summary>
		private static string MatchCol(Dictionary<string, string> colTypes, string qcol, bool opt)
		{
			string col;

			if (DbUtils.ShouldUseLike(qcol, colTypes))
				col = string.Format("[{0}] LIKE ?", qcol);
			else
				col = string.Format("[{0}] = ?", qcol);

			if (opt)
				col = string.Format("({0} OR [{1}] IS NULL AND ? IS NULL)", col, qcol);

			return col;
		}

		/// <summary>
		/// Returns the WHERE text and also appends its parameters to cmd, after any already there.
		/// Without OverrideMatchClause, predicates from WhereMappingsExec are joined with AND. With
		/// an override, the text comes from GetCustomClauseStatement and matchNull has no effect.
		/// </summary>
		public static string GetWhereList(DatabaseDestination dest, OleDbCommand cmd, bool matchNull = false)
		{
			Dictionary<string, string> colTypes = GetColumnTypes(dest, dest.Connection as OleDbConnection);
			IDTSExternalMetadataColumnCollection100 boundCols = dest.ComponentMetaData.InputCollection[0].ExternalMetadataColumnCollection;
			DatabaseDestinationMappings dm = dest.ExecutionMappings;
			string pars = string.Empty;
			string customClause = dest.OverrideMatchClause;

			if (string.IsNullOrWhiteSpace(customClause))
			{
				Dictionary<string, string> whereMap = dm.WhereMappingsExec;

				foreach (string qcol in whereMap.Keys)
				{
					IDTSExternalMetadataColumn100 boundCol = boundCols[qcol];
					int size = boundCol.Length;
					byte scale = (byte)boundCol.Scale;
					OleDbType oleDbType = GetOleDbType(dest, boundCol.DataType, ref size, ref scale);
					OleDbParameter parameter = new OleDbParameter(whereMap[qcol], oleDbType, size);
					parameter.Precision = (byte)boundCol.Precision;
					parameter.Scale = scale;
					cmd.Parameters.Add(parameter);

					// The second parameter repeats the same input column name, so both
					// placeholders that MatchCol produces get the same value.
					if (matchNull)
					{
						parameter = new OleDbParameter(whereMap[qcol], oleDbType, boundCol.Length);
						cmd.Parameters.Add(parameter);
					}

					string mcol = MatchCol(colTypes, qcol, matchNull);

					if (!string.IsNullOrEmpty(pars))
						pars += " AND ";
					pars += mcol;
				}
			}
			else
			{
				List<string> qcols, parameters;
				// The two out lists are parallel: entry i of qcols is the external column for the
				// i-th placeholder, and entry i of parameters is the input column bound to it.
				// Parameters are therefore added in list order.
				pars = dm.GetCustomClauseStatement(customClause, dest.ExternalColumns,
					quotingChar: "\"", parameterChar: "?", namedParameter: false,
					alias: string.Empty,
					parExternalColumns: out qcols,
					parInputColumns: out parameters);

				for (int i = 0; i < qcols.Count; i++)
				{
					string qcol = qcols[i];
					string parameter = parameters[i];
					IDTSExternalMetadataColumn100 boundCol = boundCols[qcol];
					int size = boundCol.Length;
					byte scale = (byte)boundCol.Scale;
					OleDbType oleDbType = GetOleDbType(dest, boundCol.DataType, ref size, ref scale);
					OleDbParameter oleParameter = new OleDbParameter(parameter, oleDbType, size);
					oleParameter.Precision = (byte)boundCol.Precision;
					oleParameter.Scale = scale;
					cmd.Parameters.Add(oleParameter);
				}
			}

			return pars;
		}
		#endregion
	}
}
