/*
 * Builds parameterized OLE DB commands (insert, update, delete, select, and SQL Server variants
 * with an OUTPUT clause) for a DatabaseDestination. It writes "?" markers into the SQL text and
 * adds one OleDbParameter per marker. OLE DB text commands bind parameters by position, so every
 * builder adds parameters in the order their markers appear: SET or VALUES columns first, then
 * whatever GetWhereList adds for the WHERE clause. Each parameter takes its type, size, precision
 * and scale from the destination's external metadata column, passed through GetOleDbType, which
 * may adjust length and scale. GetWhereList builds the match condition either from the WHERE
 * mappings or from a user-supplied override clause.
 */
namespace WelreRio.SqlServer.SSIS
{
	using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
	using Microsoft.SqlServer.Dts.Runtime.Wrapper;
	using System;
	using System.Collections.Generic;
	using System.Data;
	using System.Data.OleDb;

	internal static class OleDbCommands
	{
		/// <summary>
		/// Upper-cases the name and accepts any name beginning with one of the three provider
		/// prefixes, whatever follows; a null name throws from ToUpper.
		/// </summary>
		public static bool IsSQLServerOleDbProvider(string providerName)
		{
			providerName = providerName.ToUpper();
			return providerName.StartsWith(Strings.Providers_SQLNCLI) ||
				providerName.StartsWith(Strings.Providers_SQLOLEDB) ||
				providerName.StartsWith(Strings.Providers_SQLNCLIROW);
		}

		/// <summary>
		/// Produces INSERT INTO table ([a], [b]) VALUES (?, ?) for mapped columns a and b. Each
		/// dictionary key is the destination column and its value becomes the parameter name, which
		/// carries no binding meaning here; position does.
		/// </summary>
		public static OleDbCommand SetupInsertCommand(DatabaseDestination destination)
		{
			string fieldnames = "";
			string paramnames = "";
			var cmd = new OleDbCommand();
			// The as-cast leaves Connection null when the destination's connection is not an
			// OleDbConnection.
			cmd.Connection = destination.Connection as OleDbConnection;
			cmd.CommandTimeout = destination.Timeout;
			var metadataColumns = destination.ComponentMetaData.InputCollection[0].ExternalMetadataColumnCollection;
			var insertColumns = destination.ExecutionMappings.InsertMappingsExec;
			// Each key is looked up in the external metadata collection, so every mapped column
			// must exist there; the parameter and its marker are appended in the same iteration to
			// keep their order aligned.
			foreach (string col in insertColumns.Keys)
			{
				IDTSExternalMetadataColumn100 exCol = metadataColumns[col];
				int length = exCol.Length;
				byte scale = (byte)exCol.Scale;
				// length and scale start from the metadata and are passed by ref because
				// GetOleDbType overrides them for some types, for example scale 3 for
				// DT_DBTIMESTAMP.
				var type = GetOleDbType(destination, exCol.DataType, ref length, ref scale);
				var param = new OleDbParameter(insertColumns[col], type, length);
				param.Precision = (byte)exCol.Precision;
				param.Scale = scale;
				cmd.Parameters.Add(param);
				// Separators go in before every item except the first: two columns give "[A], [B]"
				// and "?, ?".
				if (!String.IsNullOrEmpty(fieldnames))
				{
					fieldnames += ", ";
					paramnames += ", ";
				}

				// Closing brackets are doubled so the name stays inside one bracketed identifier:
				// a]b becomes [a]]b].
				fieldnames += $"[{col.Replace("]", "]]")}]";
				paramnames += "?";
			}

			cmd.CommandType = CommandType.Text;
			cmd.CommandText = string.Format("INSERT INTO {0} ({1}) VALUES ({2})", destination.Table, fieldnames, paramnames);
			return cmd;
		}

		/// <summary>
		/// SET parameters are added in the loop before GetWhereList runs inside the Format call, so
		/// the WHERE markers follow the SET markers in both text and parameter order. isWhereClaule
		/// is passed on as GetWhereList's preserve-nulls flag.
		/// </summary>
		public static OleDbCommand SetupUpdateCommand(DatabaseDestination destination, bool isWhereClaule)
		{
			string set = "";
			var cmd = new OleDbCommand();
			cmd.Connection = destination.Connection as OleDbConnection;
			cmd.CommandTimeout = destination.Timeout;
			var metadataColumns = destination.ComponentMetaData.InputCollection[0].ExternalMetadataColumnCollection;
			var updateColumns = destination.ExecutionMappings.UpdateMappingsExec;
			foreach (string col in updateColumns.Keys)
			{
				IDTSExternalMetadataColumn100 exCol = metadataColumns[col];
				int length = exCol.Length;
				byte scale = (byte)exCol.Scale;
				var type = GetOleDbType(destination, exCol.DataType, ref length, ref scale);
				var param = new OleDbParameter(updateColumns[col], type, length);
				param.Precision = (byte)exCol.Precision;
				param.Scale = scale;
				cmd.Parameters.Add(param);
				// Each entry becomes [col]=?, and the entries are joined with commas.
				string sql = GetOleDbPropertyColumn(col);
				if (!String.IsNullOrEmpty(set))
				{
					set += ", ";
				}

				set += sql;
			}

			cmd.CommandType = CommandType.Text;
			cmd.CommandText = string.Format("UPDATE {0} SET {1} WHERE {2}",
				destination.Table, set, GetWhereList(destination, cmd, isWhereClaule));
			return cmd;
		}

		/// <summary>
		/// Only the WHERE clause carries markers, so GetWhereList supplies every parameter of this
		/// command.
		/// </summary>
		public static OleDbCommand SetupDeleteCommand(DatabaseDestination destination, bool isWhereClause)
		{
			var conn = destination.Connection as OleDbConnection;
			var cmd = new OleDbCommand();
			cmd.Connection = conn;
			cmd.CommandTimeout = destination.Timeout;
			cmd.CommandType = CommandType.Text;
			cmd.CommandText = string.Format("DELETE FROM {0} WHERE {1}", destination.Table, GetWhereList(destination, cmd, isWhereClause));
			return cmd;
		}

		/// <summary>
		/// Same shape as the delete builder; all parameters come from GetWhereList.
		/// </summary>
		public static OleDbCommand SetupSelectCommand(DatabaseDestination destination, bool isWhereClause)
		{
			var conn = destination.Connection as OleDbConnection;
			var cmd = new OleDbCommand();
			cmd.Connection = conn;
			cmd.CommandTimeout = destination.Timeout;
			cmd.CommandType = CommandType.Text;
			cmd.CommandText = string.Format("SELECT * FROM {0} WHERE {1}", destination.Table, GetWhereList(destination, cmd, isWhereClause));
			return cmd;
		}

		/// <summary>
		/// Uses the same columns and parameters as SetupInsertCommand; the OUTPUT list from
		/// DatabaseCommands.GetInsertResultList sits between the column list and VALUES.
		/// </summary>
		public static OleDbCommand SetupSqlServerInsertResultsCommand(DatabaseDestination destination)
		{
			string fieldnames = "";
			string paramnames = "";
			var cmd = new OleDbCommand();
			cmd.Connection = destination.Connection as OleDbConnection;
			cmd.CommandTimeout = destination.Timeout;
			var metadataColumns = destination.ComponentMetaData.InputCollection[0].ExternalMetadataColumnCollection;
			var insertColumns = destination.ExecutionMappings.InsertMappingsExec;
			foreach (string col in insertColumns.Keys)
			{
				IDTSExternalMetadataColumn100 exCol = metadataColumns[col];
				int length = exCol.Length;
				byte scale = (byte)exCol.Scale;
				var type = GetOleDbType(destination, exCol.DataType, ref length, ref scale);
				var param = new OleDbParameter(insertColumns[col], type, length);
				param.Precision = (byte)exCol.Precision;
				param.Scale = scale;
				cmd.Parameters.Add(param);
				if (!String.IsNullOrEmpty(fieldnames))
				{
					fieldnames += ", ";
					paramnames += ", ";
				}

				fieldnames += $"[{col.Replace("]", "]]")}]";
				paramnames += "?";
			}

			cmd.CommandType = CommandType.Text;
			cmd.CommandText = string.Format("INSERT INTO {0} ({1}) OUTPUT {2} VALUES ({3})", destination.Table, fieldnames, DatabaseCommands.GetInsertResultList(destination), paramnames);
			return cmd;
		}

		/// <summary>
		/// Like SetupUpdateCommand, but it always preserves nulls in the WHERE clause and places
		/// the OUTPUT list between SET and WHERE.
		/// </summary>
		public static OleDbCommand SetupSqlServerUpdateResultsCommand(DatabaseDestination destination)
		{
			string set = "";
			var cmd = new OleDbCommand();
			cmd.Connection = destination.Connection as OleDbConnection;
			cmd.CommandTimeout = destination.Timeout;
			var metadataColumns = destination.ComponentMetaData.InputCollection[0].ExternalMetadataColumnCollection;
			var updateColumns = destination.ExecutionMappings.UpdateMappingsExec;
			foreach (string col in updateColumns.Keys)
			{
				IDTSExternalMetadataColumn100 exCol = metadataColumns[col];
				int length = exCol.Length;
				byte scale = (byte)exCol.Scale;
				var type = GetOleDbType(destination, exCol.DataType, ref length, ref scale);
				var param = new OleDbParameter(updateColumns[col], type, length);
				param.Precision = (byte)exCol.Precision;
				param.Scale = scale;
				cmd.Parameters.Add(param);
				string sql = GetOleDbPropertyColumn(col);
				if (!String.IsNullOrEmpty(set))
				{
					set += ", ";
				}

				set += sql;
			}

			cmd.CommandType = CommandType.Text;
			cmd.CommandText = string.Format("UPDATE {0} SET {1} OUTPUT {2} WHERE {3}",
				destination.Table, set, DatabaseCommands.GetUpdateResultList(destination), GetWhereList(destination, cmd, true));
			return cmd;
		}

		/// <summary>
		/// Always preserves nulls in the match; parameters come only from GetWhereList.
		/// </summary>
		public static OleDbCommand SetupSqlServerDeleteResultsCommand(DatabaseDestination destination)
		{
			var conn = destination.Connection as OleDbConnection;
			var cmd = new OleDbCommand();
			cmd.Connection = conn;
			cmd.CommandTimeout = destination.Timeout;
			cmd.CommandType = CommandType.Text;
			cmd.CommandText = string.Format("DELETE FROM {0} OUTPUT {1} WHERE {2}", destination.Table, DatabaseCommands.GetDeleteResultList(destination), GetWhereList(destination, cmd, true));
			return cmd;
		}

		/// <summary>
		/// Returns null for anything but SQL Server, and uses the destination's own connection.
		/// </summary>
		public static Dictionary<string, string> GetSqlServerColumnTypes(DatabaseDestination destination)
		{
			if (destination.DatabaseRecognize.OleDb.IsSqlServer)
			{
				return SqlServerCommands.GetColumnTypes(destination.Connection, destination.Table);
			}
			else
			{
				return null;
			}
		}

		/// <summary>
		/// Type lookup is done only for SQL Server or Sybase, on the given connection. For other
		/// databases the result is null, and later LIKE decisions receive a null map.
		/// </summary>
		public static Dictionary<string, string> GetColumnTypes(DatabaseDestination destination, OleDbConnection conn)
		{
			var ex = destination.DatabaseRecognize;
			if (ex.OleDb.IsSqlServer)
			{
				return SqlServerCommands.GetColumnTypes(conn, destination.Table);
			}
			else if (ex.OleDb.IsSybase)
			{
				return AseCommands.GetColumnTypes(conn, destination.Table);
			}
			else
			{
				return null;
			}
		}

		/// <summary>
		/// Maps an SSIS data type to the OleDbType used for a parameter; any type without a case
		/// falls through to OleDbType.IUnknown. length and scale change only where a case sets
		/// them; otherwise the caller's metadata values stand.
		/// </summary>
		public static OleDbType GetOleDbType(DatabaseDestination destination, DataType dataType, ref int length, ref byte scale)
		{
			switch (dataType)
			{
				case DataType.DT_I1:
					return OleDbType.TinyInt;
				case DataType.DT_UI1:
					return OleDbType.UnsignedTinyInt;
				case DataType.DT_I2:
					return OleDbType.SmallInt;
				case DataType.DT_UI2:
					return OleDbType.UnsignedSmallInt;
				case DataType.DT_I4:
					return OleDbType.Integer;
				case DataType.DT_UI4:
					return OleDbType.UnsignedInt;
				case DataType.DT_I8:
					return OleDbType.BigInt;
				case DataType.DT_UI8:
					return OleDbType.UnsignedBigInt;
				case DataType.DT_R4:
					return OleDbType.Single;
				case DataType.DT_R8:
					return OleDbType.Double;
				case DataType.DT_DECIMAL:
					// For a DB2 destination recognized through OLE DB, decimal parameters are sent
					// with scale 0.
					if (destination.DatabaseRecognize.OleDb.IsMSDB2)
					{
						scale = 0;
					}

					return OleDbType.Decimal;
				case DataType.DT_NUMERIC:
					return OleDbType.Numeric;
				case DataType.DT_CY:
					return OleDbType.Currency;
				case DataType.DT_BOOL:
					return OleDbType.Boolean;
				case DataType.DT_DATE:
					return OleDbType.Date;
				case DataType.DT_DBTIMESTAMP:
					// Scale is forced to 3 for DT_DBTIMESTAMP whatever the metadata said, while
					// DT_DBTIMESTAMP2 keeps its metadata scale.
					scale = 3;
					return OleDbType.DBTimeStamp;
				case DataType.DT_DBTIMESTAMP2:
					return OleDbType.DBTimeStamp;
				case DataType.DT_DBTIME:
					return OleDbType.DBTime;
				case DataType.DT_DBDATE:
					return OleDbType.DBDate;
				case DataType.DT_FILETIME:
					return OleDbType.Filetime;
				case DataType.DT_GUID:
					return OleDbType.Guid;
				case DataType.DT_BYTES:
					return OleDbType.Binary;
				case DataType.DT_IMAGE:
					return OleDbType.LongVarBinary;
				case DataType.DT_TEXT:
					return OleDbType.LongVarChar;
				case DataType.DT_NTEXT:
					// DB2 gets VarWChar instead of LongVarWChar for DT_NTEXT.
					if (destination.DatabaseRecognize.OleDb.IsMSDB2)
					{
						return OleDbType.VarWChar;
					}
					else
					{
						return OleDbType.LongVarWChar;
					}
				case DataType.DT_STR:
					return OleDbType.VarChar;
				case DataType.DT_WSTR:
					return OleDbType.VarWChar;
				// These two types are sent as Unicode strings with a fixed length (16 and 34) in
				// place of the metadata length.
				case DataType.DT_DBTIME2:
					length = 16;
					return OleDbType.VarWChar;
				case DataType.DT_DBTIMESTAMPOFFSET:
					length = 34;
					return OleDbType.VarWChar;
			}

			return OleDbType.IUnknown;
		}

		/// <summary>
		/// Produces [col]=? for a SET clause, doubling closing brackets in the name.
		/// </summary>
		private static string GetOleDbPropertyColumn(string ex)
		{
			return string.Format("[{0}]=?", ex.Replace("]", "]]"));
		}

		private static string GetOleDbWhereColumn(Dictionary<string, string> columnTypes, string ex, bool usePreserveNulls)
		{
			// The choice between LIKE and = is made per column by DbUtils.ShouldUseLike, from the
			// column name and the type map, which may be null.
			string text = string.Format(DbUtils.ShouldUseLike(ex, columnTypes) ? "[{0}] LIKE ?" : "[{0}]=?", ex.Replace("]", "]]"));
			if (usePreserveNulls)
			{
				// The wrapper puts an extra "?" before the comparison, so each column consumes two
				// parameters. For column c it yields ((? IS NULL AND [c] IS NULL) OR [c]=?) with
				// two markers in total.
				text = string.Format("((? IS NULL AND [{1}] IS NULL) OR {0})", text, ex.Replace("]", "]]"));
			}

			return text;
		}

		/// <summary>
		/// Appends WHERE parameters to cmd and returns the clause text, so callers must add any
		/// earlier parameters first. The type map is fetched again on each call.
		/// </summary>
		public static string GetWhereList(DatabaseDestination destination, OleDbCommand cmd, bool usePreserveNulls = false)
		{
			var columnTypes = GetColumnTypes(destination, destination.Connection as OleDbConnection);
			var metadataColumns = destination.ComponentMetaData.InputCollection[0].ExternalMetadataColumnCollection;
			var mapping = destination.ExecutionMappings;
			string where = string.Empty;
			string overrideMatch = destination.OverrideMatchClause;
			if (string.IsNullOrWhiteSpace(overrideMatch))
			{
				var whereColumns = mapping.WhereMappingsExec;
				foreach (string col in whereColumns.Keys)
				{
					IDTSExternalMetadataColumn100 exCol = metadataColumns[col];
					int length = exCol.Length;
					byte scale = (byte)exCol.Scale;
					var type = GetOleDbType(destination, exCol.DataType, ref length, ref scale);
					var param = new OleDbParameter(whereColumns[col], type, length);
					param.Precision = (byte)exCol.Precision;
					param.Scale = scale;
					cmd.Parameters.Add(param);
					// With preserve nulls, each column needs two parameters bound to the same
					// mapped input: one for the IS NULL test and one for the comparison. The
					// second is built from the metadata length alone.
					if (usePreserveNulls)
					{
						param = new OleDbParameter(whereColumns[col], type, exCol.Length);
						cmd.Parameters.Add(param);
					}

					string temp = GetOleDbWhereColumn(columnTypes, col, usePreserveNulls);
					if (!String.IsNullOrEmpty(where))
					{
						where += " AND ";
					}

					where += temp;
				}
			}
			else
			{
				// With an override clause, GetCustomClauseStatement builds the clause from the
				// override text, with "?" passed as the marker. It returns two parallel lists: the
				// input column and the parameter name for each marker. The preserve-nulls flag has
				// no effect on this branch.
				List<string> inputColumns, customParams;
				where = mapping.GetCustomClauseStatement(
					overrideMatch,
					destination.ExternalColumns,
					Strings.Name_MatchBindingParamPrefix,
					"?",
					false,
					string.Empty,
					out inputColumns,
					out customParams);
				// Parameter i takes its type from inputColumns[i]'s metadata and its name from
				// customParams[i], so customParams must hold at least as many entries as
				// inputColumns.
				for (int i = 0; i < inputColumns.Count; i++)
				{
					var inputColumn = inputColumns[i];
					var customParam = customParams[i];
					IDTSExternalMetadataColumn100 exCol = metadataColumns[inputColumn];
					int length = exCol.Length;
					byte scale = (byte)exCol.Scale;
					var type = GetOleDbType(destination, exCol.DataType, ref length, ref scale);
					var param = new OleDbParameter(customParam, type, length);
					param.Precision = (byte)exCol.Precision;
					param.Scale = scale;
					cmd.Parameters.Add(param);
				}
			}

			return where;
		}
	}
}
