/*
 * Builds parameterized ODBC commands for a database destination component. Merge update and delete
 * commands go to a dialect-specific builder chosen from the connection's database flags. INSERT,
 * UPDATE, DELETE and SELECT COUNT(*) statements are assembled here from the destination's
 * execution mappings. Every placeholder is a positional ?, so each builder adds its OdbcParameters
 * in exactly the order their ? marks appear in the text. CreateOdbcParameter turns an SSIS input
 * column and its external column into a typed parameter. GetWhereList builds the shared WHERE
 * clause and its parameters, either from the where mappings or from an override match clause.
 */
using System;
using System.Data;
using System.Data.Odbc;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;

namespace WelreRio.SqlServer.SSIS
{
	static class OdbcCommands
	{

		#region Merge Commands

		/// <summary>
		/// Tests the dialect flags in a fixed order and returns the first matching builder's
		/// command; SQL Server, Oracle and both DB2 variants share one generic builder and differ
		/// only in the three flags passed to it.
		/// </summary>
		public static OdbcCommand SetupTempUpdateCommand(DatabaseDestination dest)
		{
			DatabaseRecognize dbr = dest.DatabaseRecognize;

			if (dbr.Odbc.IsSqlServer)
				return DatabaseCommands.SetupMergeUpdateCommand(dest, true, false, true) as OdbcCommand;
			else if (dbr.Odbc.IsMySql)
				return MySqlCommands.SetupTempUpdateCommand (dest) as OdbcCommand;
			else if (dbr.Odbc.IsSybase)
				return AseCommands.SetupMergeUpdateCommand(dest) as OdbcCommand;
			else if (dbr.Odbc.IsPostgre)
				return PostrgeDatabaseCommands.SetupTempUpdateCommand(dest) as OdbcCommand;
			else if (dbr.Odbc.IsOracle)
				return DatabaseCommands.SetupMergeUpdateCommand(dest, false, false, false) as OdbcCommand;
			else if (dbr.Odbc.IsDB2)
				return DatabaseCommands.SetupMergeUpdateCommand(dest, true, false, false) as OdbcCommand;
			else if (dbr.Odbc.IsIBMiDB2)
				return DatabaseCommands.SetupMergeUpdateCommand(dest, false, true, false) as OdbcCommand;
			// No flag matched (for example Teradata), so the caller gets null; a builder result
			// that is not an OdbcCommand also becomes null through the as cast.
			return null;
		}

		/// <summary>
		/// Same dispatch as SetupTempUpdateCommand, except that Oracle gets its own delete builder
		/// instead of the generic one.
		/// </summary>
		public static OdbcCommand SetupTempDeleteCommand(DatabaseDestination dest)
		{
			DatabaseRecognize dbr = dest.DatabaseRecognize;

			if (dbr.Odbc.IsSqlServer)
				return DatabaseCommands.SetupMergeDeleteCommand(dest, true, false, true) as OdbcCommand;
			else if (dbr.Odbc.IsMySql)
				return MySqlCommands.SetupTempDeleteCommand (dest) as OdbcCommand;
			else if (dbr.Odbc.IsSybase)
				return AseCommands.SetupTempDeleteCommand(dest) as OdbcCommand;
			else if (dbr.Odbc.IsPostgre)
				return PostrgeDatabaseCommands.SetupTempDeleteCommand(dest) as OdbcCommand;
			else if (dbr.Odbc.IsOracle)
				return OracleCommands.SetupMergeDeleteCommand(dest) as OdbcCommand;
			else if (dbr.Odbc.IsDB2)
				return DatabaseCommands.SetupMergeDeleteCommand(dest, true, false, false) as OdbcCommand;
			else if (dbr.Odbc.IsIBMiDB2)
				return DatabaseCommands.SetupMergeDeleteCommand(dest, false, true, false) as OdbcCommand;
			return null;
		}

		#endregion

		#region DML Commands

		/// <summary>
		/// Setup insert OdbcCommand.
		/// </summary>
		public static OdbcCommand SetupInsertCommand(DatabaseDestination dest)
		{
			// Both lists grow in step with the mapping loop, so the n-th column name lines up with
			// the n-th ? and the n-th parameter.
			string insertColumns = string.Empty, insertData = string.Empty;

			OdbcConnection cnn = dest.Connection as OdbcConnection;
			OdbcCommand cmd = new OdbcCommand();
			cmd.Connection = cnn;
			cmd.CommandTimeout = dest.Timeout;

			string quoteChar = WelreRio.ODBC.OdbcBulkCopy.GetQuoteChar(dest.Connection as OdbcConnection);

			IDTSInput100 input = dest.ComponentMetaData.InputCollection[0];

			var mappings = dest.ExecutionMappings.InsertMappingsExec;
			// One parameter per insert mapping; the key is the destination column and the value
			// the input column name. Example: mappings {Id: InId, Name: InName} with quote " give
			// INSERT INTO t("Id", "Name") VALUES(?, ?) (line breaks aside), bound to InId then
			// InName.
			foreach (var key in mappings.Keys)
			{
				IDTSExternalMetadataColumn100 outputCol = input.ExternalMetadataColumnCollection[key];
				string inputColName = mappings[key];
				IDTSInputColumn100 inputCol = input.InputColumnCollection[inputColName];

				OdbcParameter param = CreateOdbcParameter(dest.DatabaseRecognize, outputCol, inputCol);
				cmd.Parameters.Add(param);

				// build insert & select list
				if (!string.IsNullOrEmpty(insertColumns))
				{
					insertColumns += Environment.NewLine + ", ";
					insertData += Environment.NewLine + ", ";
				}

				insertColumns += string.Format("{0}{1}{0}", quoteChar, key);
				insertData += "?";
			}

			cmd.CommandType = System.Data.CommandType.Text;
			cmd.CommandText = string.Format("INSERT INTO {0}({1}) VALUES({2})", dest.Table, insertColumns, insertData);

			return cmd;
		}

		/// <summary>
		/// Setup update OdbcCommand.
		/// </summary>
		public static OdbcCommand SetupUpdateCommand(DatabaseDestination dest, bool autogenerateWhere)
		{
			string updateList = string.Empty, whereList = string.Empty;

			OdbcConnection cnn = dest.Connection as OdbcConnection;
			OdbcCommand cmd = new OdbcCommand();
			cmd.Connection = cnn;
			cmd.CommandTimeout = dest.Timeout;

			string quoteChar1 = WelreRio.ODBC.OdbcBulkCopy.GetQuoteChar(dest.Connection as OdbcConnection);

			IDTSInput100 input = dest.ComponentMetaData.InputCollection[0];

			var mappings = dest.ExecutionMappings.UpdateMappingsExec;
			// SET parameters are added in this loop, before GetWhereList runs, because their ?
			// marks come before the WHERE ones in the text.
			foreach (var key in mappings.Keys)
			{
				IDTSExternalMetadataColumn100 outputCol = input.ExternalMetadataColumnCollection[key];
				string inputColName = mappings[key];
				IDTSInputColumn100 inputCol = input.InputColumnCollection[inputColName];

				OdbcParameter param = CreateOdbcParameter(dest.DatabaseRecognize, outputCol, inputCol);
				cmd.Parameters.Add(param);

				string item = FormatSetItem(quoteChar1, quoteChar1, key);
				if (!string.IsNullOrEmpty(updateList))
					updateList += Environment.NewLine + ", ";
				updateList += item;
			}

			cmd.CommandType = System.Data.CommandType.Text;
			// GetWhereList is evaluated here as a format argument after the SET loop, so it
			// appends the WHERE parameters behind the SET ones.
			cmd.CommandText = string.Format("UPDATE {0} SET {1} WHERE {2}",
				dest.Table, updateList, GetWhereList(dest, cmd, quoteChar1, autogenerateWhere));

			return cmd;
		}

		/// <summary>
		/// Setup delete OdbcCommand.
		/// </summary>
		public static OdbcCommand SetupDeleteCommand(DatabaseDestination dest, bool autogenerateWhere)
		{
			OdbcConnection cnn = dest.Connection as OdbcConnection;
			OdbcCommand cmd = new OdbcCommand();
			cmd.Connection = cnn;
			cmd.CommandTimeout = dest.Timeout;

			string quoteChar = WelreRio.ODBC.OdbcBulkCopy.GetQuoteChar(dest.Connection as OdbcConnection);

			cmd.CommandType = System.Data.CommandType.Text;
			// The command holds only the WHERE parameters, all added by GetWhereList while the
			// text is formatted.
			cmd.CommandText = string.Format("DELETE FROM {0} WHERE {1}",
				dest.Table, GetWhereList(dest, cmd, quoteChar, autogenerateWhere));

			return cmd;
		}


		/// <summary>
		/// Setup select OdbcCommand for existing rows.
		/// </summary>
		public static OdbcCommand SetupSelectCommand(DatabaseDestination dest, bool autogenerateWhere)
		{
			OdbcConnection cnn = dest.Connection as OdbcConnection;
			OdbcCommand cmd = new OdbcCommand();
			cmd.Connection = cnn;
			cmd.CommandTimeout = dest.Timeout;

			string quoteChar = WelreRio.ODBC.OdbcBulkCopy.GetQuoteChar(dest.Connection as OdbcConnection);

			cmd.CommandType = System.Data.CommandType.Text;
			// Returns a count of matching rows rather than the rows themselves; parameters come
			// only from GetWhereList.
			cmd.CommandText = string.Format("SELECT COUNT(*) FROM {0} WHERE {1}",
				dest.Table, GetWhereList(dest, cmd, quoteChar, autogenerateWhere));

			return cmd;
		}

		/// <summary>
		/// Guid, byte[] and DateTimeOffset all have TypeCode.Object, so they are checked before the
		/// type-code lookup; DateTimeOffset is bound as VarChar, that is as text.
		/// </summary>
		static OdbcType MapOdbcType(Type type)
		{
			OdbcType odbcType;
			if (type == typeof (byte[]))
				odbcType = OdbcType.VarBinary;
			else
			{
				if (type == typeof(Guid))
					odbcType = OdbcType.UniqueIdentifier;
				else if (type == typeof(DateTimeOffset))
					odbcType = OdbcType.VarChar;
				else
					odbcType = DbUtils.GetOdbcType(Type.GetTypeCode(type));
			}
			return odbcType;
		}

		/// <summary>
		/// Column types are fetched only for SQL Server and Sybase; every other dialect gets null,
		/// which GetWhereList passes on to DbUtils.ShouldUseLike.
		/// </summary>
		public static System.Collections.Generic.Dictionary<string, string> GetColumnTypes(DatabaseDestination dest, OdbcConnection connection)
		{
			DatabaseRecognize dbr = dest.DatabaseRecognize;

			if (dbr.Odbc.IsSqlServer)
				return SqlServerCommands.GetColumnTypes(connection, dest.Table);
			else if (dbr.Odbc.IsSybase)
				return AseCommands.GetColumnTypes(connection, dest.Table);

			return null;
		}

		public static OdbcParameter CreateOdbcParameter(DatabaseRecognize dbr, IDTSExternalMetadataColumn100 columnOut, IDTSInputColumn100 columnIn)
		{
			// Teradata uses its own buffer-to-CLR type mapping; every other dialect uses the
			// common one.
			Type type = dbr.Odbc.IsTeradata ? DatabaseDestination.TdBufferTypeToDataRecordType(columnIn.DataType) : DatabaseDestination.BufferTypeToDataRecordType(columnIn.DataType);
			OdbcType odbcType;
			if (dbr.Odbc.IsSybase)
			{
				// On Sybase a decimal whose destination column has scale 0 is bound as BigInt
				// instead of a decimal type.
				if (type == typeof(decimal) && columnOut.Scale == 0)
					odbcType = OdbcType.BigInt;
				else
					odbcType = MapOdbcType(type);
			}
			else
				odbcType = MapOdbcType(type);
			// Size, precision and scale come from the input column; precision and scale may then
			// be overridden below by SSIS data type.
			OdbcParameter param = new OdbcParameter(columnIn.Name, odbcType, columnIn.Length);
			param.Precision = (byte)columnIn.Precision;
			param.Scale = (byte)columnIn.Scale;

			switch (columnIn.DataType)
			{
				// Timestamps get 3 fractional digits, DT_DATE 7, currency precision 19 with scale
				// 4, and DT_DECIMAL precision 29 while its copied scale stays.
				case DataType.DT_FILETIME:
				case DataType.DT_DBTIMESTAMP:
					param.Scale = 3;
					break;
				case DataType.DT_DATE:
					param.Scale = 7;
					break;
				case DataType.DT_CY:
					param.Precision = 19;
					param.Scale = 4;
					break;
				case DataType.DT_DECIMAL:
					param.Precision = 29;
					break;
			}

			return param;
		}

		static string FormatSetItem(string quoteBegin, string quoteEnd, string columnName)
		{
			// Example: quote " and column Qty give "Qty"=?.
			return string.Format("{0}{2}{1}=?", quoteBegin, quoteEnd, columnName);
		}

		/// <summary>
		/// With matchNulls the comparison is widened so that NULL on both sides also matches, which
		/// needs a second ? for the same value: for column Id and quote " the item becomes
		/// (("Id"=?) OR ("Id" IS NULL AND ? IS NULL)). DbUtils.ShouldUseLike picks LIKE or = from
		/// the column's type entry.
		/// </summary>
		static string FormatWhereItem(string quoteBegin, string quoteEnd, System.Collections.Generic.Dictionary<string, string> sqlTypeHash, string columnName, bool matchNulls)
		{
			string s = string.Format(DbUtils.ShouldUseLike(columnName, sqlTypeHash) ? "{0}{2}{0} LIKE ?" : "{0}{2}{1}=?", quoteBegin, quoteEnd, columnName);

			if (matchNulls)
				s = string.Format("(({0}) OR ({1}{3}{2} IS NULL AND ? IS NULL))", new object[] { s, quoteBegin, quoteEnd, columnName });
			return s;
		}

		/// <summary>
		/// Appends the WHERE parameters to cmd and returns the clause text; the caller must already
		/// have added any parameters whose ? marks come earlier in its statement.
		/// </summary>
		public static string GetWhereList(DatabaseDestination dest, OdbcCommand cmd, string quoteChar, bool autogenerateWhere = false, string whereText = "")
		{
			System.Collections.Generic.Dictionary<string, string> sqlTypeHash = GetColumnTypes(dest, dest.Connection as OdbcConnection);

			IDTSInput100 input = dest.ComponentMetaData.InputCollection[0];
			DatabaseDestinationMappings mappings = dest.ExecutionMappings;
			string str = string.Empty;
			string customClause = dest.OverrideMatchClause;

			// A non-blank override match clause replaces the mapping-based clause entirely.
			if (string.IsNullOrWhiteSpace(customClause))
			{
				var mappings2 = mappings.WhereMappingsExec;
				foreach (var key in mappings2.Keys)
				{
					IDTSExternalMetadataColumn100 outputCol = input.ExternalMetadataColumnCollection[key];
					string inputColName = mappings2[key];
					IDTSInputColumn100 inputCol = input.InputColumnCollection[inputColName];

					OdbcParameter param = CreateOdbcParameter(dest.DatabaseRecognize, outputCol, inputCol);
					cmd.Parameters.Add(param);

					// This second, identical parameter feeds the extra ? of the null-matching form
					// from FormatWhereItem, so it must follow the first directly.
					if (autogenerateWhere)
					{
						param = CreateOdbcParameter(dest.DatabaseRecognize, outputCol, inputCol);
						cmd.Parameters.Add(param);
					}

					// whereText is prefixed to every item, not just the first, and items are
					// joined with AND.
					string item = whereText + FormatWhereItem(quoteChar, quoteChar, sqlTypeHash, key, autogenerateWhere);
					if (!string.IsNullOrEmpty(str))
						str += Environment.NewLine + " AND ";
					str += item;
				}
			}
			else
			{
				System.Collections.Generic.List<string> columnNames, parameterNames;
				// The override clause is rewritten with ? placeholders; the two returned lists are
				// read pairwise by index and turned into parameters in list order.
				str = mappings.GetCustomClauseStatement(customClause, dest.ExternalColumns,
							quoteChar, "?", false, whereText,
							out columnNames, out parameterNames);
				for (int i = 0; i < columnNames.Count; i++)
				{
					string key = columnNames[i];
					string inputColName = parameterNames[i];

					IDTSExternalMetadataColumn100 outputCol = input.ExternalMetadataColumnCollection[key];
					IDTSInputColumn100 inputCol = input.InputColumnCollection[inputColName];

					OdbcParameter param = CreateOdbcParameter(dest.DatabaseRecognize, outputCol, inputCol);
					cmd.Parameters.Add(param);
				}
			}
			return str;
		}

		#endregion
	}
}
