/*
 * Builds the Teradata-specific commands for a database destination, each created on
 * this_.Connection with this_.Timeout. Plain insert, update, delete and select go to a shared
 * builder that is given the Teradata connection and command type names as strings. The staging
 * commands create a volatile temp table whose column types are read from DBC.COLUMNS, then empty
 * it or move its rows into the target with INSERT...SELECT, UPDATE...FROM, MERGE or
 * DELETE...EXISTS. The create command hands the temp name back through an out parameter, while the
 * others read this_.TempTable. Every staging statement aliases the target as S and the temp table
 * as T, and the shared match and SET clauses assume those aliases.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Text;
using System.Text.RegularExpressions;

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// Database command configurations for Teradata provider
	/// </summary>
	static class TeradataCommands
	{
		#region Commands exposed

		/// <summary>
		/// The four plain builders differ only in which shared method they call; the provider is
		/// always identified by the same two type-name strings.
		/// </summary>
		public static DbCommand SetupInsertCommand(DatabaseDestination this_)
		{
			return ReflectionDatabaseCommands.SetupInsertCommand(this_, DatabaseType.Teradata, "Teradata.Client.Provider.TdConnection", "Teradata.Client.Provider.TdCommand");
		}

		public static DbCommand SetupUpdateCommand(DatabaseDestination this_)
		{
			return ReflectionDatabaseCommands.SetupUpdateCommand(this_, DatabaseType.Teradata, "Teradata.Client.Provider.TdConnection", "Teradata.Client.Provider.TdCommand");
		}

		public static DbCommand SetupDeleteCommand(DatabaseDestination this_)
		{
			return ReflectionDatabaseCommands.SetupDeleteCommand(this_, DatabaseType.Teradata, "Teradata.Client.Provider.TdConnection", "Teradata.Client.Provider.TdCommand");
		}

		public static DbCommand SetupSelectCommand(DatabaseDestination this_)
		{
			return ReflectionDatabaseCommands.SetupSelectCommand(this_, DatabaseType.Teradata, "Teradata.Client.Provider.TdConnection", "Teradata.Client.Provider.TdCommand");
		}

		public static DbCommand SetupCreateTempTableCommand(DatabaseDestination this_, List<string> allColumns, out string tempTable)
		{
			// The temp name comes from TempSchema and the fixed base "Temp_Table" with empty extra
			// parts, and it is returned through the out parameter.
			tempTable = DatabaseCommands.FormatTempTableName(this_.TempSchema, string.Empty, "Temp_Table", string.Empty);

			StringBuilder query = new StringBuilder();
			// The column definitions from ExtractMetaColumns follow the table name directly, in
			// the order of allColumns.
			query.AppendFormat("CREATE VOLATILE TABLE {0}", tempTable);
			query.Append(ExtractMetaColumns(this_.Connection, this_.Table, allColumns));

			// A Teradata volatile table deletes its rows at commit by default; PRESERVE ROWS keeps
			// the staged rows across commits so the later move statements can still read them.
			query.Append(" ON COMMIT PRESERVE ROWS");

			DbCommand commandCreateTable = this_.Connection.CreateCommand();
			commandCreateTable.CommandTimeout = this_.Timeout;
			commandCreateTable.CommandType = CommandType.Text;
			commandCreateTable.CommandText = query.ToString();

			return commandCreateTable;
		}

		public static DbCommand SetupDeleteTempCommand(DatabaseDestination this_)
		{
			DbCommand commandDeleteTemp = this_.Connection.CreateCommand();
			commandDeleteTemp.CommandTimeout = this_.Timeout;
			commandDeleteTemp.CommandType = CommandType.Text;
			// Empties the temp table but keeps its definition.
			commandDeleteTemp.CommandText = string.Format("DELETE FROM {0}", this_.TempTable);
			return commandDeleteTemp;
		}

		public static DbCommand SetupTempInsertCommand(DatabaseDestination this_)
		{
			DbCommand commandTempInsert = this_.Connection.CreateCommand();
			commandTempInsert.CommandTimeout = this_.Timeout;
			commandTempInsert.CommandType = CommandType.Text;
			// INSERT...SELECT * pairs columns by position, so the temp table's column order
			// (allColumns at creation) must match the target table's column order.
			commandTempInsert.CommandText = string.Format("INSERT INTO {0} SELECT * FROM {1}", this_.Table, this_.TempTable);

			return commandTempInsert;
		}

		public static DbCommand SetupMergeUpdateCommand(DatabaseDestination this_)
		{
			DbCommand commandMergeUpdate = this_.Connection.CreateCommand();
			commandMergeUpdate.CommandTimeout = this_.Timeout;
			commandMergeUpdate.CommandType = CommandType.Text;
			// Placeholders {1} and {3} are passed but unused, because S and T are written into the
			// text. {4} is the match clause and {5} the SET list; for example, a Price-to-Cost
			// update mapping with an Id key gives "UPDATE S FROM tbl S, tmp AS T SET [Cost] =
			// T.[Price] WHERE S.[Id] = T.[Id]".
			commandMergeUpdate.CommandText = string.Format(
				"UPDATE S FROM {0} S, {2} AS T SET {5} WHERE {4}",
				this_.Table,
				"S",
				this_.TempTable,
				"T",
				GetMatchClauseToSetValuesStaging(this_),
				GetSetTargetFieldsClauseToSameSourceFieldsStaging(this_));

			return commandMergeUpdate;
		}

		public static DbCommand SetupMergeCommand(DatabaseDestination this_)
		{
			string sInsert1 = string.Empty;
			string sInsert2 = string.Empty;

			DbCommand command = this_.Connection.CreateCommand();
			command.CommandTimeout = this_.Timeout;

			// Column list and value list are built in step from the same pairs: Value is the
			// target column and Key the temp column. For example, pairs a→A and b→B give "[A],[B]"
			// and "T.[a],T.[b]".
			foreach (KeyValuePair<string, string> pair in this_.ExecutionMappings.InsertMappingsStaging)
			{
				if (!string.IsNullOrEmpty(sInsert1))
				{
					sInsert1 += ",";
					sInsert2 += ",";
				}
				sInsert1 += string.Format("[{0}]", pair.Value);
				sInsert2 += string.Format("{0}.[{1}]", "T", DatabaseCommands.ReplaceNotAllowedAt(pair.Key));
			}

			string sTargetFields = string.Empty;
			// Without bulk update mappings {5} stays empty, so the MERGE inserts unmatched rows
			// and leaves matched rows as they are.
			if (this_.HasBulkUpdateMappings)
			{
				sTargetFields = string.Format("WHEN MATCHED THEN UPDATE SET {0}", GetSetTargetFieldsClauseToSameSourceFieldsStaging(this_));
			}

			command.CommandType = CommandType.Text;
			command.CommandText = string.Format(
				"MERGE INTO {0} S USING {2} AS T ON {4} {5} WHEN NOT MATCHED THEN INSERT ({6}) VALUES ({7})",
				this_.Table,
				"S",
				this_.TempTable,
				"T",
				GetMatchClauseToSetValuesStaging(this_),
				sTargetFields,
				sInsert1, sInsert2);

			return command;
		}

		public static DbCommand SetupMergeDeleteCommand(DatabaseDestination this_)
		{
			DbCommand command = this_.Connection.CreateCommand();
			command.CommandTimeout = this_.Timeout;
			command.CommandType = CommandType.Text;
			// The subquery selects S.* and uses the match clause, which refers to S, so each
			// target row is deleted only when some temp row matches it.
			command.CommandText = string.Format(
				"DELETE FROM {0} {1} WHERE EXISTS (SELECT {1}.* FROM {2} AS {3} WHERE {4})",
				this_.Table,
				"S",
				this_.TempTable,
				"T",
				GetMatchClauseToSetValuesStaging(this_));

			return command;
		}

		public static string GetIdentityColumn(DbConnection connection, string table)
		{
			// Splits "db.table" into the db and t groups; the table part may start with '#'.
			// Without a dot the match fails and both groups are empty strings.
			Match dbtm = Regex.Match(table, @"(?'db'\w?\w*)\.(?'t'[#]?\w+)");

			using (DbCommand queryCommand = connection.CreateCommand())
			{
				queryCommand.CommandText = string.Format(
					"SELECT ColumnName FROM DBC.COLUMNS WHERE DataBaseName = '{0}' AND TableName = '{1}' AND IdColType IS NOT NULL",
					dbtm.Groups["db"].Value,
					dbtm.Groups["t"].Value);

				// ExecuteScalar gives the first identity column's name, or null when the table has
				// none; Convert.ToString turns null or DBNull into an empty string.
				return Convert.ToString(queryCommand.ExecuteScalar());
			}
		}
		#endregion

		#region Private query builders

		/// <summary>
		/// Loads the metadata of every column in the table, then writes one definition per entry of
		/// allColumns, in that order and separated by commas.
		/// </summary>
		static string ExtractMetaColumns(DbConnection connection, string table, List<string> allColumns)
		{
			Match m_db_t = Regex.Match(table, @"(?'db'\w?\w*)\.(?'t'[#]?\w+)");

			StringBuilder arguments = new StringBuilder();
			Dictionary<string, DataRow> extMeta = new Dictionary<string, DataRow>();

			using (DbCommand selectMetaCommand = connection.CreateCommand())
			{
				selectMetaCommand.CommandText = string.Format(
					@"SELECT 
	ColumnName, ColumnType, ColumnFormat, LOBType, ColumnLength, DecimalTotalDigits, DecimalFractionalDigits, 
	AUTO_INCREMENT, IdColType, IdGenIncrement, CompressValueList, CharType 
FROM DBC.COLUMNS WHERE DataBaseName = '{0}' AND TableName = '{1}'",
				m_db_t.Groups["db"].Value,
				m_db_t.Groups["t"].Value);

				using (DataTable selectMetaTable = new DataTable())
				{
					using (DbDataReader reader = selectMetaCommand.ExecuteReader())
					{
						selectMetaTable.Load(reader);
					}

					foreach (DataRow n in selectMetaTable.Rows)
					{
						// Keyed by ColumnName; if a name appears twice, the later row replaces the
						// earlier one.
						extMeta[(string)n["ColumnName"]] = n;
					}
				}
			}

			for (int i = 0; i < allColumns.Count; i++)
			{
				// The emitted name passes through ReplaceNotAllowedAt, but the metadata lookup
				// below uses GetExtColumnName on the raw name. A name with no metadata row makes
				// the indexer throw KeyNotFoundException.
				string columnName = DatabaseCommands.ReplaceNotAllowedAt(allColumns[i]);
				if (i > 0)
				{
					arguments.Append(',');
				}
				DataRow r_ = extMeta[DatabaseDestinationMappings.GetExtColumnName(allColumns[i])];

				string csTypeName = (string)r_["ColumnType"];
				string tdTypeName = (string)r_["LOBType"];
				// ColumnLength is unboxed as int at once. Precision and scale stay as objects and
				// are unboxed to short only by the cases that use them, so a DBNull there fails
				// only for those types.
				int csSize = (int)r_["ColumnLength"];
				object csPrecision = r_["DecimalTotalDigits"];
				object csScale = r_["DecimalFractionalDigits"];

				// ColumnType is compared after Trim, so padded codes such as "I " still match.
				// Any code not listed falls to the default case and stops the whole CREATE with an
				// exception naming the column.
				switch (csTypeName.Trim())
				{
					case "AT":
						// Time and timestamp types put the scale in parentheses, e.g. "AT" with
						// scale 6 gives " [Col] TIME(6)".
						arguments.AppendFormat(" [{0}] TIME({1})", columnName, (short)csScale);
						break;
					case "SZ":
						arguments.AppendFormat(" [{0}] TIMESTAMP({1}) WITH TIME ZONE", columnName, (short)csScale);
						break;
					case "TS":
						arguments.AppendFormat(" [{0}] TIMESTAMP({1})", columnName, (short)csScale);
						break;
					case "I8":
						arguments.AppendFormat(" [{0}] BIGINT", columnName);
						break;
					case "I2":
						arguments.AppendFormat(" [{0}] SMALLINT", columnName);
						break;
					case "DA":
						arguments.AppendFormat(" [{0}] DATE", columnName);
						break;
					case "F":
						arguments.AppendFormat(" [{0}] FLOAT", columnName);
						break;
					case "I1":
						arguments.AppendFormat(" [{0}] BYTEINT", columnName);
						break;
					case "I":
						arguments.AppendFormat(" [{0}] INTEGER", columnName);
						break;
					case "BO":
						arguments.AppendFormat(" [{0}] BLOB({1})", columnName, csSize);
						break;
					case "DS":
						// Intervals that end in SECOND take both values: precision 4 and scale 6
						// give "INTERVAL DAY(4) TO SECOND(6)".
						arguments.AppendFormat(" [{0}] INTERVAL DAY({1}) TO SECOND({2})", columnName, (short)csPrecision, (short)csScale);
						break;
					case "YR":
						arguments.AppendFormat(" [{0}] INTERVAL YEAR({1})", columnName, (short)csPrecision);
						break;
					case "N":
						arguments.AppendFormat(" [{0}] NUMBER({1},{2})", columnName, (short)csPrecision, (short)csScale);
						break;
					case "++":
						// The LOBType value is appended as-is after a fixed VARCHAR(255).
						arguments.AppendFormat(" [{0}] VARCHAR(255) {1}", columnName, tdTypeName);
						break;
					case "CO":
						// LOB, character and byte types take their size from ColumnLength, e.g.
						// "CV" with length 50 gives " [Col] VARCHAR(50)".
						arguments.AppendFormat(" [{0}] CLOB({1})", columnName, csSize);
						break;
					case "D":
						arguments.AppendFormat(" [{0}] DECIMAL({1},{2})", columnName, (short)csPrecision, (short)csScale);
						break;
					case "CF":
						arguments.AppendFormat(" [{0}] CHAR({1})", columnName, csSize);
						break;
					case "CV":
						arguments.AppendFormat(" [{0}] VARCHAR({1})", columnName, csSize);
						break;
					case "TZ":
						arguments.AppendFormat(" [{0}] TIME({1}) WITH TIME ZONE", columnName, (short)csScale);
						break;
					case "HR":
						arguments.AppendFormat(" [{0}] INTERVAL HOUR({1})", columnName, (short)csPrecision);
						break;
					case "HM":
						arguments.AppendFormat(" [{0}] INTERVAL HOUR({1}) TO MINUTE", columnName, (short)csPrecision);
						break;
					case "HS":
						arguments.AppendFormat(" [{0}] INTERVAL HOUR({1}) TO SECOND({2})", columnName, (short)csPrecision, (short)csScale);
						break;
					case "MI":
						arguments.AppendFormat(" [{0}] INTERVAL MINUTE({1})", columnName, (short)csPrecision);
						break;
					case "MS":
						arguments.AppendFormat(" [{0}] INTERVAL MINUTE({1}) TO SECOND({2})", columnName, (short)csPrecision, (short)csScale);
						break;
					case "SC":
						arguments.AppendFormat(" [{0}] INTERVAL SECOND({1},{2})", columnName, (short)csPrecision, (short)csScale);
						break;
					case "MO":
						arguments.AppendFormat(" [{0}] INTERVAL MONTH({1})", columnName, (short)csPrecision);
						break;
					case "BF":
						arguments.AppendFormat(" [{0}] BYTE({1})", columnName, csSize);
						break;
					case "BV":
						arguments.AppendFormat(" [{0}] VARBYTE({1})", columnName, csSize);
						break;
					case "DM":
						arguments.AppendFormat(" [{0}] INTERVAL DAY({1}) TO MINUTE", columnName, (short)csPrecision);
						break;
					case "YM":
						arguments.AppendFormat(" [{0}] INTERVAL YEAR({1}) TO MONTH", columnName, (short)csPrecision);
						break;
					case "DY":
						arguments.AppendFormat(" [{0}] INTERVAL DAY({1})", columnName, (short)csPrecision);
						break;
					case "DH":
						arguments.AppendFormat(" [{0}] INTERVAL DAY({1}) TO HOUR", columnName, (short)csPrecision);
						break;
					case "PD":
						arguments.AppendFormat(" [{0}] PERIOD(DATE)", columnName);
						break;
					case "PS":
						arguments.AppendFormat(" [{0}] PERIOD(TIMESTAMP({1}))", columnName, (short)csScale);
						break;
					case "PT":
						arguments.AppendFormat(" [{0}] PERIOD(TIME({1}))", columnName, (short)csScale);
						break;
					case "PM":
						arguments.AppendFormat(" [{0}] PERIOD(TIMESTAMP({1}) WITH TIME ZONE)", columnName, (short)csScale);
						break;
					case "PZ":
						arguments.AppendFormat(" [{0}] PERIOD(TIME({1}) WITH TIME ZONE)", columnName, (short)csScale);
						break;
					default:
						throw new Exception(string.Format(Res.DatabaseDestination.NotSupportedColumnType_2P, csTypeName, columnName));
				}
			}

			return arguments.ToString();
		}

		/// <summary>
		/// With no override, each where mapping becomes "S.[target] = T.[source]", joined with AND.
		/// For example, Id→ID and Code→CODE give "S.[ID] = T.[Id] AND S.[CODE] = T.[Code]". No
		/// where mappings give an empty clause.
		/// </summary>
		private static string GetMatchClauseToSetValuesStaging(DatabaseDestination this_)
		{
			string whereClause = string.Empty;
			DatabaseDestinationMappings mapping = this_.ExecutionMappings;
			string overrideClause = this_.OverrideMatchClause;
			if (string.IsNullOrWhiteSpace(overrideClause))
			{
				foreach (KeyValuePair<string, string> pair in mapping.WhereMappingsStaging)
				{
					string columnName = DatabaseCommands.ReplaceNotAllowedAt(pair.Key);

					string matchClause = string.Format("{0}.[{1}] = {2}.[{3}]",
						"S",
						pair.Value,
						"T",
						columnName);

					if (!string.IsNullOrEmpty(whereClause))
					{
						whereClause += " AND ";
					}

					whereClause += matchClause;
				}
			}
			else
			{
				// A non-blank override clause replaces the mapping-based match and is rewritten by
				// the mappings helper with S as the target alias.
				whereClause = mapping.GetCustomClauseBulkStatement(overrideClause, this_.ExternalColumns, true, "S", false);
			}

			return whereClause;
		}

		/// <summary>
		/// Builds the comma-separated SET list "[target] = T.[source]" from the update mappings.
		/// Target columns are left unqualified as the SET syntax needs, and with no mappings the
		/// result is empty.
		/// </summary>
		private static string GetSetTargetFieldsClauseToSameSourceFieldsStaging(DatabaseDestination this_)
		{
			string whereClause = string.Empty;
			foreach (KeyValuePair<string, string> pair in this_.ExecutionMappings.UpdateMappingsStaging)
			{
				string columnName = DatabaseCommands.ReplaceNotAllowedAt(pair.Key);

				string matchClause = string.Format("[{0}] = {1}.[{2}]", pair.Value, "T", columnName);

				if (!string.IsNullOrEmpty(whereClause))
				{
					whereClause += ",";
				}

				whereClause += matchClause;
			}
			return whereClause;
		}
		#endregion
	}
}
