/*
 * Builds the PostgreSQL command text and parameters that a database destination runs for
 * single-row and staged (temporary table) insert, update and delete operations. It also converts
 * incoming values into forms the Npgsql driver accepts. Staged commands join the target table,
 * aliased DatabaseCommands.TableVariable, to the temporary table, aliased tempTableVariable,
 * through the condition from GetWhereList; the result variants add RETURNING lists built from the
 * destination's inserted, updated and deleted outputs. Driver types are found by reflection in the
 * assembly of the live connection, while ODBC connections get positional ? placeholders instead.
 * Resolved types and a constructor are cached in static fields, and server-side conversions share
 * one static cloned connection that stays open until DisposeSecondConnection is called.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.Odbc;
using System.Data.SqlTypes;
using System.Globalization;
using System.Net.NetworkInformation;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// Class that generates the sql for the Database Destination for PostgreSql
	/// database type.
	/// </summary>
	public static partial class PostrgeDatabaseCommands
	{
		/// <summary>
		/// Integer type names as the catalog reports them, mapped to the .NET type name that
		/// GetNetType appends to "Npgsql." to find a driver type. Several aliases share one target:
		/// int8, bigint, bigserial and serial8 all give Int64, so they resolve to the same driver
		/// type.
		/// </summary>
		static Dictionary<string, string> postgreTypeMappings = new Dictionary<string, string>()
		{
			{ "bigint",							nameof(Int64) },
			{ "int8",							nameof(Int64) },
			{ "bigserial",						nameof(Int64) },
			{ "serial8",						nameof(Int64) },
			{ "integer",						nameof(Int32) },
			{ "int",							nameof(Int32) },
			{ "int4",							nameof(Int32) },
			{ "serial",							nameof(Int32) },
			{ "serial4",						nameof(Int32) },
			{ "smallint",						nameof(Int16) },
			{ "smallserial",					nameof(Int16) },
		};
		/// <summary>
		/// Cache filled by GetNetType, from catalog type name to the driver type found for it. Only
		/// non-null results are stored, and because it is static it is shared by every destination
		/// in the process.
		/// </summary>
		static Dictionary<string, Type> postgreTypes = new Dictionary<string, Type>();
		/// <summary>
		/// Consulted first by GetPostgreFlieTypeConstructor, keyed by catalog type name; a miss
		/// falls back to reflection over the type from GetNetType.
		/// </summary>
		static Dictionary<string, ReflectionFastCall.FastInvokeHandler> postgreTypeConstructors = new Dictionary<string, ReflectionFastCall.FastInvokeHandler>();
		/// <summary>
		/// Constructor taking one string, found once by CreateInetValue on the type MapNpgsqlType
		/// returns for Int32, then reused for later values.
		/// </summary>
		static ConstructorInfo constructoInet = null;
		/// <summary>
		/// Clone of a destination connection, opened by GetSecondConnection on first need. The
		/// array, byte, bit and column-info conversions all run their queries on it until
		/// DisposeSecondConnection closes it.
		/// </summary>
		static DbConnection _secondConnection = null;

		/// <summary>
		/// Gets the columns types in the database
		/// </summary>
		/// <param name="connection">The database connection</param>
		/// <param name="tableName">The table to query for columns information</param>
		/// <returns>The mapping column name : database type</returns>
		public static Dictionary<string, string> GetColumnTypes(DbConnection connection, string tableName)
		{
			Dictionary<string, string> dictColumns = new Dictionary<string, string>();

			using (DbCommand command = connection.CreateCommand())
			{
				command.CommandType = System.Data.CommandType.Text;
				command.CommandText = "SELECT * FROM " + tableName;

				// SchemaOnly runs the query for its result shape without returning rows, and
				// KeyInfo asks the provider for base-table details such as BaseColumnName, so the
				// table is described without reading data.
				using (DbDataReader reader = command.ExecuteReader(CommandBehavior.SchemaOnly | CommandBehavior.KeyInfo))
				{
					using (DataTable schemaTable = reader.GetSchemaTable())
					{
						foreach (DataRow row in schemaTable.Rows)
						{
							string dataType = row["DataTypeName"] as string;
							// Removing the 11-character prefix turns "pg_catalog.int4" into
							// "int4", the plain form that PrepareNpgsqlValue and GetNetType switch
							// on.
							if (dataType.StartsWith("pg_catalog."))
								dataType = dataType.Substring(11);

							// Keyed by base column name, so two result columns drawn from the same
							// base column leave only the type read last.
							dictColumns[row["BaseColumnName"] as string] = dataType;
						}
					}
				}
			}

			return dictColumns;
		}

		/// <summary>
		/// Dsiposes the second connection made during the SqlCommand processing with parameter
		/// specify that the command is prepared
		/// </summary>
		public static void DisposeSecondConnection()
		{
			// Does nothing when no second connection was opened. After it runs, the next
			// conversion that needs the server makes a fresh clone through GetSecondConnection.
			if (_secondConnection != null)
			{
				_secondConnection.Close();
				_secondConnection.Dispose();
				_secondConnection = null;
			}
		}
	
		/// <summary>
		/// Converts C# native values to PostgreSql specific value
		/// </summary>
		/// <param name="connection">The database connection</param>
		/// <param name="value">The value to convert</param>
		/// <param name="postgreType">The PostgreSql type in the database</param>
		/// <returns>The converted value or original value if no conversion is possible</returns>
		public static object PrepareNpgsqlValue(DbConnection connection, object value, string postgreType)
		{
			// Array types carry a trailing "[]": "int4[]" goes to PrepareNpgsqlArray and is
			// rebuilt through queries on the second connection, while a scalar name such as "int4"
			// goes to PrepareNpgsqlSimple.
			if (postgreType.EndsWith("[]"))
				return PrepareNpgsqlArray(connection, value, postgreType);

			return PrepareNpgsqlSimple(connection, value, postgreType);
		}

		/// <summary>
		/// Creates an SqlCommand object for the insert operation
		/// </summary>
		/// <param name="destination">The destination adapter</param>
		/// <returns>The created command</returns>
		public static DbCommand SetupInsertCommand(DatabaseDestination destination)
		{
			// The plain commands are built by the shared reflection-based builder. Only the
			// database kind and the driver parameter type name "NpgsqlParameter" are specific to
			// this class, and the last argument is passed as null.
			return ReflectionDatabaseCommands.SetupInsertCommand(
						destination,
						DatabaseType.Postgre,
						"NpgsqlParameter",
						null);
		}

		/// <summary>
		/// Creates an SqlCommand object for the update operation
		/// </summary>
		/// <param name="destination">The destination adapter</param>
		/// <returns>The created command</returns>
		public static DbCommand SetupUpdateCommand(DatabaseDestination destination)
		{
			return ReflectionDatabaseCommands.SetupUpdateCommand(
						destination,
						DatabaseType.Postgre,
						"NpgsqlParameter",
						null);
		}

		/// <summary>
		/// Creates an SqlCommand object for the delete operation
		/// </summary>
		/// <param name="destination">The destination adapter</param>
		/// <returns>The created command</returns>
		public static DbCommand SetupDeleteCommand(DatabaseDestination destination)
		{
			return ReflectionDatabaseCommands.SetupDeleteCommand(
						destination,
						DatabaseType.Postgre,
						"NpgsqlParameter",
						null);
		}

		/// <summary>
		/// Creates an SqlCommand object for the select operation
		/// </summary>
		/// <param name="destination">The destination adapter</param>
		/// <returns>The created command</returns>
		public static DbCommand SetupSelectCommand(DatabaseDestination destination)
		{
			return ReflectionDatabaseCommands.SetupSelectCommand(
						destination,
						DatabaseType.Postgre,
						"NpgsqlParameter",
						null);
		}

		/// <summary>
		/// Creates an SqlCommand object for the create temp table operation
		/// </summary>
		/// <param name="destination">The destination adapter</param>
		/// <param name="columns">All columns needed in the temp table</param>
		/// <param name="tempTableName">Returns the temp table name</param>
		/// <returns>The created command</returns>
		public static DbCommand SetupCreateTempTableCommand(DatabaseDestination destination, List<string> columns, out string tempTableName)
		{
			// Only the temp schema is given to FormatTempTableName, with the three other parts
			// passed empty; the name goes back to the caller through the out parameter.
			tempTableName = DatabaseCommands.FormatTempTableName(
				destination.TempSchema,
				String.Empty,
				String.Empty,
				String.Empty);

			StringBuilder sb = new StringBuilder();
			sb.AppendFormat("CREATE TEMP TABLE {0} AS SELECT ", tempTableName);
			// GetColumnStructure turns each requested column into a select-list expression with a
			// cast or an alias, and the column types of the created table follow from those
			// expressions.
			sb.Append(GetColumnStructure(destination.Connection, destination.Table, columns));
			// WHERE 1=2 is never true, so CREATE TEMP TABLE AS copies the column layout of the
			// select list but no rows.
			sb.Append(" FROM public.a2z_temp WHERE 1=2");

			DbCommand cmd = destination.Connection.CreateCommand();
			cmd.CommandTimeout = destination.Timeout;
			cmd.CommandType = CommandType.Text;
			cmd.CommandText = sb.ToString();

			return cmd;
		}

		/// <summary>
		/// Creates an SqlCommand object for the fill of the temporary update table
		/// </summary>
		/// <param name="destination">The destination adapter</param>
		/// <returns>The created command</returns>
		public static DbCommand SetupFillTempUpdateCommand(DatabaseDestination destination)
		{
			string whereStatement = string.Empty;

			DbCommand cmd = destination.Connection.CreateCommand();
			cmd.CommandTimeout = destination.Timeout;

			foreach (KeyValuePair<string, string> map in destination.ExecutionMappings.WhereMappingsStaging)
			{
				// Each staging where-mapping key is prefixed with the temp alias, and the items
				// are joined by commas into the text placed after SET. With no where mappings that
				// text is empty.
				string whereName = string.Format("{0}.{1}", tempTableVariable, map.Key);

				if (!String.IsNullOrEmpty(whereStatement))
					whereStatement += ",";

				whereStatement += whereName;
			}

			cmd.CommandType = CommandType.Text;
			// The temp table gets the alias tempTableVariable and the destination gets
			// TableVariable because GetWhereList writes its conditions against exactly those two
			// prefixes. Here the temp table is the one updated and the destination table is the
			// joined source.
			cmd.CommandText =
				string.Format(
							"UPDATE {0} AS {4} SET {1} FROM {2} AS {3} WHERE {5}",
							destination.TempTable,
							whereStatement,
							destination.Table,
							DatabaseCommands.TableVariable,
							tempTableVariable,
							GetWhereList(destination));

			return cmd;
		}

		/// <summary>
		/// Creates an SqlCommand object for the update of the temporary update table
		/// </summary>
		/// <param name="destination">The destination adapter</param>
		/// <returns>The created command</returns>
		public static DbCommand SetupTempUpdateCommand(DatabaseDestination destination)
		{
			string updateStatement = string.Empty;

			DbCommand cmd = destination.Connection.CreateCommand();
			cmd.CommandTimeout = destination.Timeout;

			foreach (KeyValuePair<string, string> map in destination.ExecutionMappings.UpdateMappingsStaging)
			{
				// Value is the destination column and Key is the staging column. A pair with Key
				// c1 and Value Name becomes "Name"= followed by the temp alias and .c1, so each
				// target column takes the staged value.
				string updateName = string.Format("\"{0}\"={1}.{2}", map.Value, tempTableVariable, map.Key);

				if (!String.IsNullOrEmpty(updateStatement))
					updateStatement += ",";

				updateStatement += updateName;
			}

			cmd.CommandType = CommandType.Text;
			// UPDATE ... FROM joins the destination to the temp table through GetWhereList, and
			// destination rows with no matching staged row are left untouched.
			cmd.CommandText =
				string.Format(
							"UPDATE {0} AS {1} SET {5} FROM {2} AS {3} WHERE {4}",
							destination.Table,
							DatabaseCommands.TableVariable,
							destination.TempTable,
							tempTableVariable,
							GetWhereList(destination),
							updateStatement);

			return cmd;
		}

		/// <summary>
		/// Creates an SqlCommand object for the delete with temporary table
		/// </summary>
		/// <param name="destination">The destination adapter</param>
		/// <returns>The created command</returns>
		public static DbCommand SetupTempDeleteCommand(DatabaseDestination destination)
		{
			DbCommand cmd = destination.Connection.CreateCommand();
			cmd.CommandTimeout = destination.Timeout;
			cmd.CommandType = CommandType.Text;
			// DELETE ... USING is the PostgreSQL form of a joined delete: a destination row is
			// removed when GetWhereList matches it to at least one staged row.
			cmd.CommandText =
				string.Format(
							"DELETE FROM {0} AS {1} USING {2} AS {3} WHERE {4}",
							destination.Table,
							DatabaseCommands.TableVariable,
							destination.TempTable,
							tempTableVariable,
							GetWhereList(destination));

			return cmd;
		}

		/// <summary>
		/// Creates an SqlCommand object for the insert with using temporary table
		/// </summary>
		/// <param name="destination">The destination adapter</param>
		/// <param name="updatingPK">If the PK is updating</param>
		/// <returns>The created command</returns>
		public static DbCommand SetupTempInsertCommand(DatabaseDestination destination, Boolean updatingPK)
		{
			string insertStatement = string.Empty;
			string valueStatement = string.Empty;
			string whereStatement = string.Empty;

			DbCommand cmd = destination.Connection.CreateCommand();
			cmd.CommandTimeout = destination.Timeout;

			DatabaseDestinationMappings map = destination.ExecutionMappings;

			// Column names and temp-table values are appended in the same pass, so position n of
			// the column list pairs with position n of the select list.
			foreach (KeyValuePair<string, string> insert in map.InsertMappingsStaging)
			{
				if (!String.IsNullOrEmpty(insertStatement))
				{
					insertStatement += ",";
					valueStatement += ",";
				}

				insertStatement += insert.Value;
				valueStatement += string.Format("{0}.{1}", tempTableVariable, insert.Key);
			}

			// A non-blank OverrideMatchClause replaces the default equality match entirely. It is
			// expanded by GetCustomClauseBulkStatement with a double quote as identifier quote and
			// the updatingPK flag passed through.
			string matchClause = destination.OverrideMatchClause;
			if (string.IsNullOrWhiteSpace(matchClause))
			{
				Dictionary<string, string> updates = map.UpdateMappingsStaging;

				foreach (KeyValuePair<string, string> where in map.WhereMappingsStaging)
				{
					// Both sides use the same column name: the staging key when updatingPK is set,
					// otherwise the destination name. For Key c1 and Value Id with updatingPK
					// false, this compares TableVariable.Id with the temp alias's Id, and the
					// conditions are joined with AND.
					string whereName = string.Format("{0}.{2}={1}.{2}",
						DatabaseCommands.TableVariable, tempTableVariable,
						updatingPK ? where.Key : where.Value);
					if (!String.IsNullOrEmpty(whereStatement))
						whereStatement += " AND ";

					whereStatement += whereName;
				}
			}
			else
			{
				whereStatement =
					map.GetCustomClauseBulkStatement(
						matchClause,
						destination.ExternalColumns,
						false,
						"\"",
						updatingPK);
			}

			cmd.CommandType = CommandType.Text;
			// NOT EXISTS skips staged rows that already have a match. The match is looked for in
			// the destination table normally, or in the table named TempTable plus
			// SecondTempTableSuffix when updatingPK is set, so only rows without a counterpart
			// there are inserted.
			cmd.CommandText =
				string.Format(
							"INSERT INTO {0} ({1}) SELECT {2} FROM {3} AS {4} WHERE NOT EXISTS (SELECT 1 FROM {5} AS {6} WHERE {7})",
							destination.Table,
							insertStatement,
							valueStatement,
							destination.TempTable,
							tempTableVariable,
							updatingPK ? destination.TempTable + DatabaseCommands.SecondTempTableSuffix : destination.Table,
							DatabaseCommands.TableVariable,
							whereStatement);

			return cmd;
		}

		/// <summary>
		/// Creates an SqlCommand object for the insert with results
		/// </summary>
		/// <param name="destination">The destination adapter</param>
		/// <returns>The created command</returns>
		public static DbCommand SetupBulkInsertResultCommand(DatabaseDestination destination)
		{
			string insertStatement = string.Empty;
			string valueStatement = string.Empty;

			DbCommand cmd = destination.Connection.CreateCommand();
			cmd.CommandTimeout = destination.Timeout;

			foreach (KeyValuePair<string, string> insert in destination.ExecutionMappings.InsertMappingsStaging)
			{
				string column = insert.Key;

				if (!String.IsNullOrEmpty(insertStatement))
				{
					insertStatement += ",";
					valueStatement += ",";
				}

				// Target column names are double-quoted here, which keeps their case and lets
				// reserved words serve as column names.
				insertStatement += string.Format("\"{0}\"", insert.Value);
				valueStatement += string.Format("{0}.{1}", tempTableVariable, column);
			}

			cmd.CommandType = CommandType.Text;
			// Every staged row is inserted with no existence check, and RETURNING hands back the
			// columns of the inserted-records output for each new row.
			cmd.CommandText =
				string.Format(
							"INSERT INTO {0} ({1}) SELECT {2} FROM {3} AS {4} RETURNING {5} AS __bulk__result__",
							destination.Table,
							insertStatement,
							valueStatement,
							destination.TempTable,
							tempTableVariable,
							GetInsertedRecordsOutputColumns(destination));

			return cmd;
		}

		/// <summary>
		/// Creates an SqlCommand object for the insert with results with using temporary table
		/// </summary>
		/// <param name="destination">The destination adapter</param>
		/// <param name="updatingPK">If the PK is updating</param>
		/// <returns>The created command</returns>
		public static DbCommand SetupTempInsertResultCommand(DatabaseDestination destination, Boolean updatingPK)
		{
			string insertStatement = string.Empty;
			string valueStatement = string.Empty;
			string whereStatement = string.Empty;

			DbCommand cmd = destination.Connection.CreateCommand();
			cmd.CommandTimeout = destination.Timeout;

			DatabaseDestinationMappings map = destination.ExecutionMappings;

			foreach (KeyValuePair<string, string> insert in map.InsertMappingsStaging)
			{
				if (!String.IsNullOrEmpty(insertStatement))
				{
					insertStatement += ",";
					valueStatement += ",";
				}

				insertStatement += insert.Value;
				valueStatement += string.Format("{0}.{1}", tempTableVariable, insert.Key);
			}

			string matchClause = destination.OverrideMatchClause;
			if (string.IsNullOrWhiteSpace(matchClause))
			{
				Dictionary<string, string> updates = map.UpdateMappingsStaging;

				foreach (KeyValuePair<string, string> where in map.WhereMappingsStaging)
				{
					string whereName = string.Format("{0}.{2}={1}.{2}",
						DatabaseCommands.TableVariable, tempTableVariable,
						updatingPK ? where.Key : where.Value);

					if (!String.IsNullOrEmpty(whereStatement))
						whereStatement += " AND ";

					whereStatement += whereName;
				}
			}
			else
			{
				whereStatement =
					map.GetCustomClauseBulkStatement(
						matchClause,
						destination.ExternalColumns,
						false,
						"\"",
						updatingPK);
			}

			cmd.CommandType = CommandType.Text;
			// Same statement as SetupTempInsertCommand with a RETURNING list added, so only rows
			// that pass the NOT EXISTS filter are reported.
			cmd.CommandText =
				string.Format(
							"INSERT INTO {0} ({1}) SELECT {2} FROM {3} AS {4} WHERE NOT EXISTS (SELECT 1 FROM {5} AS {6} WHERE {7}) RETURNING {8} AS __bulk__result__",
							destination.Table,
							insertStatement,
							valueStatement,
							destination.TempTable,
							tempTableVariable,
							updatingPK ? destination.TempTable + DatabaseCommands.SecondTempTableSuffix : destination.Table,
							DatabaseCommands.TableVariable,
							whereStatement,
							GetInsertedRecordsOutputColumns(destination));

			return cmd;
		}

		/// <summary>
		/// Creates an SqlCommand object for the update with results
		/// </summary>
		/// <param name="destination">The destination adapter</param>
		/// <returns>The created command</returns>
		public static DbCommand SetupBulkUpdateResultCommand(DatabaseDestination destination)
		{
			string updateStatement = string.Empty;

			DbCommand cmd = destination.Connection.CreateCommand();
			cmd.CommandTimeout = destination.Timeout;

			foreach (KeyValuePair<string, string> map in destination.ExecutionMappings.UpdateMappingsStaging)
			{
				string updateName = string.Format("\"{0}\"={1}.{2}", map.Value, tempTableVariable, map.Key);

				if (!String.IsNullOrEmpty(updateStatement))
					updateStatement += ",";

				updateStatement += updateName;
			}

			string whereList = GetWhereList(destination);
			// whereListsFormat receives the plain join condition and a copy in which every
			// TableVariable-dot prefix is replaced by text starting with the NewTable alias, so
			// the condition also reaches the second reference to the destination table.
			string replacedList = string.Format(
												whereListsFormat,
												whereList,
												whereList.Replace(
													string.Format("{0}.", DatabaseCommands.TableVariable),
													string.Format("{0}.\"{1}\" AS ", DatabaseCommands.NewTable, DatabaseCommands.TableVariable)));

			cmd.CommandType = CommandType.Text;
			// The destination appears twice: as TableVariable, the row being updated, and as
			// NewTable in FROM. In PostgreSQL, RETURNING on the updated alias yields the new
			// values, while a table joined in FROM yields values as the statement read them.
			// GetUpdatedRecordsOutputColumns returns these side by side.
			cmd.CommandText =
				string.Format(
							"UPDATE {0} AS {1} SET {2} FROM {3} AS {4}, {0} AS {5} WHERE {6} RETURNING {7}",
							destination.Table,
							DatabaseCommands.TableVariable,
							updateStatement,
							destination.TempTable,
							tempTableVariable,
							DatabaseCommands.NewTable,
							replacedList,
							GetUpdatedRecordsOutputColumns(destination));

			return cmd;
		}

		/// <summary>
		/// Creates an SqlCommand object for the delete with results with using temporary table
		/// </summary>
		/// <param name="destination">The destination adapter</param>
		/// <returns>The created command</returns>
		public static DbCommand SetupBulkDeleteResultCommand(DatabaseDestination destination)
		{
			DbCommand cmd = destination.Connection.CreateCommand();
			cmd.CommandTimeout = destination.Timeout;
			cmd.CommandType = CommandType.Text;
			cmd.CommandText =
				string.Format(
							"DELETE FROM {0} AS {1} USING {2} AS {3} WHERE {4} RETURNING {5}",
							destination.Table,
							DatabaseCommands.TableVariable,
							destination.TempTable,
							tempTableVariable,
							GetWhereList(destination),
							GetDeletedRecordsOutputColumns(destination));

			return cmd;
		}

		/// <summary>
		/// Creates an SqlCommand object for the insert record with result
		/// </summary>
		/// <param name="destination">The destination adapter</param>
		/// <returns>The created command</returns>
		public static DbCommand SetupInsertResultCommand(DatabaseDestination destination)
		{
			string insertList = string.Empty;
			string valueList = string.Empty;

			DbConnection connection = destination.Connection;
			DbCommand cmd = connection.CreateCommand();
			// This test decides three things below: whether driver metadata is fetched by
			// reflection, how each parameter is created, and whether placeholders are positional ?
			// or named @column.
			bool isOdbc = (connection as OdbcConnection) != null;

			// Odbc connection type doesn't have the necessary properties
			// so skip them for Odbc conenctions using the Reflection
			Type type = null;
			Dictionary<string, string> columnTypes = null;
			PropertyInfo propColumnName = null;

			if (!isOdbc)
			{
				Type connectionType = connection.GetType();
				// The driver parameter type is looked up in the assembly and namespace of the
				// connection's own runtime type. Its DataTypeName property, plus the table's
				// catalog types from GetColumnTypes, are handed to CreatePostgreParameter for each
				// column.
				type = connectionType.Assembly.GetType(connectionType.Namespace + ".NpgsqlParameter");
				columnTypes = GetColumnTypes(connection, destination.Table);
				propColumnName = type.GetProperty("DataTypeName");
			}

			IDTSInput100 input = destination.ComponentMetaData.InputCollection[0];
			IDTSExternalMetadataColumnCollection100 externalColumns = destination.ComponentMetaData.InputCollection[0].ExternalMetadataColumnCollection;
			Dictionary<string, string> insertMappings = destination.ExecutionMappings.InsertMappingsExec;

			// Each insert-exec mapping adds one parameter and one column/value pair. The key is
			// the destination column, also used to find the external metadata column, and the
			// value is the input column name used for the parameter.
			foreach (string varFieldName in insertMappings.Keys)
			{
				IDTSExternalMetadataColumn100 extCol = externalColumns[varFieldName];
				string columnName = insertMappings[varFieldName];

				DbParameter par = null;

				if (isOdbc)
				{
					IDTSInputColumn100 inputCol = input.InputColumnCollection[columnName];
					par = OdbcCommands.CreateOdbcParameter(
												destination.DatabaseRecognize,
												extCol,
												inputCol);
				}
				else
				{
					// This will work with Postgre driver
					par = ReflectionDatabaseCommands.CreatePostgreParameter(
												varFieldName,
												columnName,
												type,
												columnTypes,
												propColumnName);
				}

				// Parameters are added in mapping-loop order, which is also the order of the ?
				// marks in the VALUES list, so ODBC's positional binding lines up.
				cmd.Parameters.Add(par);

				if (!String.IsNullOrEmpty(insertList))
				{
					insertList += ",";
					valueList += ",";
				}

				insertList += string.Format("\"{0}\"", varFieldName);

				// For a mapping from destination column Id to input column SrcId, ODBC gets "Id"
				// paired with ?, and the driver gets "Id" paired with @SrcId.
				if (isOdbc)
					valueList += "?";
				else
					valueList += string.Format("@{0}", columnName);
			}

			cmd.CommandType = CommandType.Text;
			// Builds a single-row insert whose RETURNING list comes from the inserted-records
			// output, so each execution both writes the row and yields its values.
			cmd.CommandText =
				string.Format(
							"INSERT INTO {0} ({1}) VALUES ({2}) RETURNING {3} AS __bulk__result__",
							destination.Table,
							insertList,
							valueList,
							GetInsertedRecordsOutputColumns(destination)
							);

			return cmd;
		}

		/// <summary>
		/// Creates an SqlCommand object for the update record
		/// </summary>
		/// <param name="destination">The destination adapter</param>
		/// <returns>The created command</returns>
		internal static DbCommand SetupUpdateResultCommand(DatabaseDestination destination)
		{
			string updateList = string.Empty;

			DbConnection connection = destination.Connection;
			DbCommand cmd = connection.CreateCommand();
			cmd.Connection = connection;
			cmd.CommandTimeout = destination.Timeout;

			bool isOdbc = (connection as OdbcConnection) != null;

			// Odbc connection type doesn't have the necessary properties
			// so skip them for Odbc conenctions using the Reflection
			Type type = null;
			Dictionary<string, string> columnTypes = null;
			PropertyInfo propColumnName = null;

			if (!isOdbc)
			{
				Type connectionType = connection.GetType();
				type = connectionType.Assembly.GetType(connectionType.Namespace + ".NpgsqlParameter");
				columnTypes = GetColumnTypes(connection, destination.Table);
				propColumnName = type.GetProperty("DataTypeName");
			}

			IDTSExternalMetadataColumnCollection100 externalColumns = destination.ComponentMetaData.InputCollection[0].ExternalMetadataColumnCollection;
			IDTSInput100 inputCol = destination.ComponentMetaData.InputCollection[0];
			Dictionary<string, string> updateMappings = destination.ExecutionMappings.UpdateMappingsExec;

			foreach (string varFieldName in updateMappings.Keys)
			{
				IDTSExternalMetadataColumn100 extCol = externalColumns[varFieldName];
				string columnName = updateMappings[varFieldName];

				DbParameter par = null;

				if (isOdbc)
				{
					IDTSInputColumn100 inputColumn = inputCol.InputColumnCollection[columnName];
					par = OdbcCommands.CreateOdbcParameter(
						destination.DatabaseRecognize,
						extCol,
						inputColumn);
				}
				else
				{
					// This will work with Postgre driver
					par = ReflectionDatabaseCommands.CreatePostgreParameter(
						varFieldName,
						columnName,
						type,
						columnTypes,
						propColumnName);
				}

				cmd.Parameters.Add(par);

				// SET items follow the insert pattern: for ODBC "col"=? in loop order, otherwise
				// "col"= followed by @ and the input column name.
				string updateName = isOdbc ?
					string.Format("\"{0}\"=?", varFieldName) :
					string.Format("\"{0}\"=@{1}", varFieldName, columnName);

				if (!String.IsNullOrEmpty(updateList))
					updateList += ",";

				updateList += updateName;
			}

			string whereList = string.Empty;

			// The SET parameters are already on the command when the where-list builder runs.
			// Because SET precedes WHERE in the text, this order keeps ODBC ? placeholders and
			// their parameters in the same sequence.
			if (isOdbc)
			{
				// Both branches fill whereListsFormat with two things. The first is the builder's
				// match against the TableVariable prefix. The second is GetWhereList text in which
				// temp-alias prefixes are rewritten toward the NewTable alias and every @ is
				// stripped.
				whereList =
					string.Format(
						whereListsFormat,
						OdbcCommands.GetWhereList(
							destination,
							cmd as OdbcCommand,
							"\"",
							false,
							string.Format("{0}.", DatabaseCommands.TableVariable)),
						GetWhereList(destination).Replace(
							string.Format("{0}.", tempTableVariable),
							string.Format("{0}.\"{1}\" AS ", DatabaseCommands.NewTable, DatabaseCommands.TableVariable)).Replace("@", string.Empty));
			}
			else
			{
				whereList =
					string.Format(
						whereListsFormat,
						ReflectionDatabaseCommands.GetWhereList(
							destination,
							DatabaseType.Postgre,
							cmd,
							type, // These types are ignored for Postgre
							null,
							propColumnName,
							string.Format("{0}.", DatabaseCommands.TableVariable)),
						GetWhereList(destination).Replace(
							string.Format("{0}.", tempTableVariable),
							string.Format("{0}.\"{1}\" AS ", DatabaseCommands.NewTable, DatabaseCommands.TableVariable)).Replace("@", string.Empty));
			}

			cmd.CommandType = CommandType.Text;
			// As in SetupBulkUpdateResultCommand, the destination is joined to itself under
			// NewTable, so RETURNING can give both the updated row and the row as read.
			cmd.CommandText =
				string.Format(
							"UPDATE {0} AS {1} SET {2} FROM {0} AS {3} WHERE {4} RETURNING {5}",
							destination.Table,
							DatabaseCommands.TableVariable,
							updateList,
							DatabaseCommands.NewTable,
							whereList,
							GetUpdatedRecordsOutputColumns(destination));

			return cmd;
		}

		/// <summary>
		/// Creates an SqlCommand object for the delete record
		/// </summary>
		/// <param name="destination">The destination adapter</param>
		/// <returns>The created command</returns>
		internal static DbCommand SetupDeleteResultCommand(DatabaseDestination destination)
		{
			DbConnection connection = destination.Connection;
			DbCommand cmd = connection.CreateCommand();
			cmd.Connection = connection;
			cmd.CommandTimeout = destination.Timeout;

			bool isOdbc = (connection as OdbcConnection) != null;

			// Odbc connection type doesn't have the necessary properties
			// so skip them for Odbc conenctions using the Reflection
			Type type = null;
			PropertyInfo propColumnName = null;

			if (!isOdbc)
			{
				Type connectionType = connection.GetType();
				type = connectionType.Assembly.GetType(connectionType.Namespace + ".NpgsqlParameter");
				propColumnName = type.GetProperty("DataTypeName");
			}

			// For a single-row delete, the match condition comes only from the where-list builder,
			// ODBC or reflection-based, against the TableVariable prefix, and RETURNING reports
			// the removed rows.
			string whereList =
				isOdbc ?
				OdbcCommands.GetWhereList(
					destination,
					cmd as OdbcCommand,
					"\"",
					false,
					string.Format("{0}.", DatabaseCommands.TableVariable)) :
				ReflectionDatabaseCommands.GetWhereList(
					destination,
					DatabaseType.Postgre,
					cmd,
					type,
					null,
					propColumnName,
					string.Format("{0}.", DatabaseCommands.TableVariable));

			cmd.CommandType = CommandType.Text;
			cmd.CommandText =
				string.Format(
							"DELETE FROM {0} AS {1} WHERE {2} RETURNING {3}",
							destination.Table,
							DatabaseCommands.TableVariable,
							whereList,
							GetDeletedRecordsOutputColumns(destination)
							);

			return cmd;
		}

		/// <summary>
		/// Tries to get the connection as a Npgql connection from the destination adapter
		/// </summary>
		/// <param name="destination">The destination adapter</param>
		/// <returns>The returned connection or null if the active connection at the
		/// moment is not an Npgsql connection</returns>
		internal static WelreRio.PostgreSQL.Connection TryGetPostgreSqlConnection(DatabaseDestination destination)
		{
			// Returns null when the acquired connection is not of the expected type; a missing
			// destination runtime connection throws.
			WelreRio.PostgreSQL.Connection connection = destination.ComponentMetaData.RuntimeConnectionCollection[DatabaseDestination.ConnectionName.Destination].ConnectionManager.AcquireConnection(null) as WelreRio.PostgreSQL.Connection;
			if (connection != null)
				return connection;

			return null;
		}

		/// <summary>
		/// Gets all the inserted columns that will be returned from the Destination output
		/// </summary>
		/// <param name="destination">The destination adapter</param>
		/// <returns>The list with column names</returns>
		static string GetInsertedRecordsOutputColumns(DatabaseDestination destination)
		{
			string sourceValues = String.Empty;

			IDTSOutput100 output =
				destination.ComponentMetaData.OutputCollection[Res.DatabaseDestination.InsertedRecordsOutput];

			// Each column of the inserted-records output is emitted as a double-quoted name,
			// comma-separated; an output with no columns gives an empty string.
			int cnt = output.OutputColumnCollection.Count;

			for (int i = 0; i < cnt; i++)
			{
				IDTSOutputColumn100 outputCol = output.OutputColumnCollection[i];
				string val = string.Format("\"{0}\"", outputCol.Name);

				if (!String.IsNullOrEmpty(sourceValues))
					sourceValues += ",";

				sourceValues += val;
			}

			return sourceValues;
		}

		/// <summary>
		/// Gets all the updated columns that will be returned from the Destination output
		/// </summary>
		/// <param name="destination">The destination adapter</param>
		/// <returns>The list with column names</returns>
		static string GetUpdatedRecordsOutputColumns(DatabaseDestination destination)
		{
			string sourceValues = String.Empty;

			IDTSOutput100 output =
				destination.ComponentMetaData.OutputCollection[Res.DatabaseDestination.UpdatedRecordsOutput];

			// The updated-records output is read as two halves, and only the first half's names
			// are used, each producing two items. With output columns A, B, A2, B2, cnt is 2. The
			// result is TableVariable.A, TableVariable.B, then NewTable."A" aliased TableVariable
			// followed by A, and the same for B. With an odd count, the last column is not used.
			int cnt = output.OutputColumnCollection.Count / 2;

			for (int i = 0; i < cnt; i++)
			{
				string outputColName = output.OutputColumnCollection[i].Name;
				string val = string.Format("{0}.{1}", DatabaseCommands.TableVariable, outputColName);

				if (!String.IsNullOrEmpty(sourceValues))
					sourceValues += ",";

				sourceValues += val;
			}

			for (int i = 0; i < cnt; i++)
			{
				string outputColName = output.OutputColumnCollection[i].Name;
				string val = string.Format("{0}.\"{2}\" AS {1}{2}", DatabaseCommands.NewTable, DatabaseCommands.TableVariable, outputColName);

				// The comma is written unconditionally because the first loop has already added
				// items whenever cnt is above zero.
				sourceValues += ",";
				sourceValues += val;
			}

			return sourceValues;
		}

		/// <summary>
		/// Gets all the deleted columns that will be returned from the Destination output
		/// </summary>
		/// <remarks>
		/// NOTE: The table columns are returned like "table.Col1".
		/// </remarks>
		/// <param name="destination">The destination adapter</param>
		/// <returns>The list with column names</returns>
		static string GetDeletedRecordsOutputColumns(DatabaseDestination destination)
		{
			string sourceValues = String.Empty;

			IDTSOutput100 output =
				destination.ComponentMetaData.OutputCollection[Res.DatabaseDestination.DeletedRecordsOutput];

			int cnt = output.OutputColumnCollection.Count;

			// Deleted-output names go unquoted after the TableVariable prefix, unlike the quoted
			// inserted-output names.
			for (int i = 0; i < cnt; i++)
			{
				string outputColName = output.OutputColumnCollection[i].Name;
				string val = string.Format("{0}.{1}", DatabaseCommands.TableVariable, outputColName);

				if (!String.IsNullOrEmpty(sourceValues))
					sourceValues += ",";

				sourceValues += val;
			}

			return sourceValues;
		}

		static Type GetNetType(DbConnection conn, string postgreType)
		{
			Type netType;
			// Types resolved earlier come straight from the cache; a miss goes through the switch
			// and reflection.
			if (postgreTypes.TryGetValue(postgreType, out netType))
				return netType;

			switch (postgreType)
			{
				case "bigint":
				case "int8":
				case "bigserial":
				case "serial8":
				case "integer":
				case "int":
				case "int4":
				case "serial":
				case "serial4":
				case "smallint":
				case "smallserial":
					// For example, "int4" maps to Int32, so the driver type is looked up as
					// Npgsql.Int32 in the connection's assembly.
					netType = MapNpgsqlType(conn, postgreTypeMappings[postgreType]);
					break;
				case dateTimeGenericType1:
				case dateTimeGenericType2:
				case dateTimeGenericType3:
					// The generic-type constants resolve the driver type NpgsqlDbType and close it
					// over the listed .NET type: DateTime, Int32, Int64 or Decimal.
					netType = MapNpgsqlType(conn, "NpgsqlDbType").MakeGenericType(new Type[] { typeof(DateTime) });
					break;
				case int32GenericType:
					netType = MapNpgsqlType(conn, "NpgsqlDbType").MakeGenericType(new Type[] { typeof(Int32) });
					break;
				case int64GenericType:
					netType = MapNpgsqlType(conn, "NpgsqlDbType").MakeGenericType(new Type[] { typeof(Int64) });
					break;
				case decimalGenericType:
					netType = MapNpgsqlType(conn, "NpgsqlDbType").MakeGenericType(new Type[] { typeof(Decimal) });
					break;
			}

			// A null result, from a name outside the switch or a type the assembly lacks, is not
			// stored, so the same name is looked up again on the next call.
			if (netType != null)
				postgreTypes[postgreType] = netType;

			return netType;
		}

		static object PrepareNpgsqlSimple(DbConnection conn, object value, string postgreType)
		{
			// Each case picks one conversion. The first group goes through a driver-provided
			// NpgsqlValue method; the others build .NET values directly or ask the server.
			switch (postgreType)
			{
				case "bigint":
				case "int8":
				case "bigserial":
				case "serial8":
				case "integer":
				case "int":
				case "int4":
				case "smallint":
				case "smallserial":
				case dateTimeGenericType1:
				case dateTimeGenericType2:
				case dateTimeGenericType3:
				case int32GenericType:
				case int64GenericType:
				{
					// Calls the static NpgsqlValue method of the resolved type with the value.
					// When no such method exists or it returns null, the original value is passed
					// on.
					return GetPostgreFlieTypeConstructor(conn, postgreType)?.Invoke(null, new object[] { value }) ?? value;
				}
				case decimalGenericType:
				{
					// In Bulgarian the decimal delimiter is ','
					// Make sure we use invariant culture when converting the decimal
					// to string and then to decimal when calling Npgsql
					CultureInfo curCulture = Thread.CurrentThread.CurrentCulture;
					Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
					// The culture is switched only around this call and put back right after, so
					// later conversions see the thread's own culture again.
					object result = GetPostgreFlieTypeConstructor(conn, postgreType)?.Invoke(null, new object[] { value }) ?? value;
					Thread.CurrentThread.CurrentCulture = curCulture;

					return result;
				}
				case columnInfoType:
				{
					// Here the value is taken as a table name and replaced by a dictionary mapping
					// its column names to information_schema data types, read on the second
					// connection.
					return GetColumnInfo(conn, value as string);
				}
				case "serial":
				case "serial4":
				{
					// These two names are routed to CreateInetValue, which builds an object from
					// the string through the constructor cached in constructoInet.
					return CreateInetValue(conn, value as string);
				}
				case "macaddr":
				case physicalAddressType:
				{
					// The string is parsed by PhysicalAddress.Parse into a PhysicalAddress object.
					return PhysicalAddress.Parse(value as string);
				}
				case "timestamp":
				{
					// The value is read as space-separated unsigned integers and returned as a
					// uint array.
					return PrepareUIntArray(conn, value as string);
				}
				case "bytea":
				{
					// The bytes are produced by the server from the text, through the second
					// connection.
					return PrepareByteArray(conn, value as string);
				}
				case "bit":
				{
					return PrepareBitArray(conn, value as string);
				}
				case byteValueType:
				{
					// Keeps only the first element of a byte array; an empty array throws
					// IndexOutOfRangeException.
					return (value as byte[])[0];
				}
			}

			// The object is not know, return the original object as is
			return value;
		}

		static ReflectionFastCall.FastInvokeHandler GetPostgreFlieTypeConstructor(DbConnection conn, string postgreType)
		{
			ReflectionFastCall.FastInvokeHandler constructorMethod;
			// A constructor found here is not added to postgreTypeConstructors, so this lookup
			// runs through reflection on every call.
			// A driver without the value type (Npgsql 3 and later) gives none: the value is written as it is.
			if (!postgreTypeConstructors.TryGetValue(postgreType, out constructorMethod))
			{
				// The method is looked up by name on the type from GetNetType. The
				// null-conditional makes an unresolved type give a null handler instead of an
				// exception.
				MethodInfo method = GetNetType(conn, postgreType)?.GetMethod("NpgsqlValue");
				constructorMethod = method == null ? null : ReflectionFastCall.GetMethodInvoker(method);
			}

			return constructorMethod;
		}

		static object PrepareNpgsqlArray(DbConnection connection, object value, string postgreType)
		{
			// Array handling runs two kinds of query on the shared second connection: one per
			// dimension to find its upper bound, then one to read all elements.
			DbConnection localConnection = GetSecondConnection(connection);
			int ndCounter = 1;
			int index;
			ArrayList arrDims = new ArrayList();

			do
			{
				using (DbCommand cmd = localConnection.CreateCommand())
				{
					cmd.CommandType = CommandType.Text;
					// ndCounter starts at 1 and rises each pass, so array_upper is asked for
					// dimensions 1, 2, 3 and so on. For the text {{1,2,3},{4,5,6}} cast to int4[],
					// the passes return 2, 3, then NULL.
					cmd.CommandText = string.Format("SELECT array_upper(@arrayValue::{0}, {1})", postgreType, ndCounter++);
					AddArrayValueParameter(cmd, value);

					index = 0;

					object result = cmd.ExecuteScalar();
					// NULL marks a dimension beyond the last; index then stays 0 and the loop
					// ends. PostgreSQL arrays start at 1 by default, so the upper bound is also
					// the length used for the .NET array.
					if (result != DBNull.Value)
					{
						index = (int)result;
						arrDims.Add(index);
					}
				}
			} while (index > 0);

			// For the example above, dims is {2, 3}.
			int[] dims = (int[])arrDims.ToArray(typeof(int));

			string pgTypeBase = postgreType.TrimEnd(new char[] { '[', ']' });
			Array value2 = null;

			using (DbCommand cmd = localConnection.CreateCommand())
			{
				string postgreTypeEx = postgreType;
				// For bpchar and int2vector base types, the cast is rewritten to a varchar or int2
				// array cast built from the tail of the type name. All other array types are cast
				// exactly as given.
				if (pgTypeBase == "bpchar")
					postgreTypeEx = string.Format("varchar[{0}:{0}]", postgreType.Substring(9));
				else if (pgTypeBase == "int2vector")
					postgreTypeEx = string.Format("int2[{0}:{0}]", postgreType.Substring(3));

				cmd.CommandType = CommandType.Text;
				// unnest returns the elements one per row in storage order, with the last
				// dimension varying fastest. This is the same order in which InnerPlaceIndex steps
				// through the indices.
				cmd.CommandText = string.Format("SELECT unnest(@arrayValue::{0})", postgreTypeEx);
				AddArrayValueParameter(cmd, value);

				using (DbDataReader reader = cmd.ExecuteReader())
				{
					int[] arrIndices = new int[arrDims.Count];

					while (reader.Read())
					{
						object dataValue = reader.GetValue(0);
						// The .NET array is created on the first element using that element's
						// runtime type; with no rows the method returns null.
						if (value2 == null)
						{
							value2 = Array.CreateInstance(dataValue.GetType(), dims);
						}

						// Each value is stored at the current index tuple, then the tuple is
						// advanced starting from the last dimension.
						value2.SetValue(dataValue, arrIndices);
						InnerPlaceIndex(ref arrIndices, dims, dims.Length - 1);
					}
				}
			}

			return value2;
		}

		static void AddArrayValueParameter(DbCommand cmd, object value)
		{
			DbParameter par = cmd.CreateParameter();
			par.ParameterName = "arrayValue";
			// The array arrives as the text from Convert.ToString, and the SQL casts it with
			// ::type, so the server does the parsing.
			par.Value = Convert.ToString(value);
			cmd.Parameters.Add(par);
		}

		/// <summary>
		/// Calculates the values in an array used as indices. Those indices are used for
		/// accessing multidimonsional SQL Server array data.
		/// </summary>
		/// <param name="lastIndex">Current array pointing to position calculated</param>
		/// <param name="dimLength">The length of the array dimensions</param>
		/// <param name="dimIndex">The index in the dimensions array</param>
		static void InnerPlaceIndex(ref int[] lastIndex, int[] dimLength, int dimIndex)
		{
			// Advances a row-major index tuple by one, carrying into earlier dimensions. With dims
			// {2, 3}, {0,2} becomes {0,3}, which reaches 3, so that position resets and carries to
			// give {1,0}. After the final {1,2}, every position wraps and the tuple returns to
			// {0,0}; the carry stops at dimension 0.
			lastIndex[dimIndex]++;
			if (lastIndex[dimIndex] >= dimLength[dimIndex])
			{
				lastIndex[dimIndex] = 0;
				if ((dimIndex - 1) > -1)
					InnerPlaceIndex(ref lastIndex, dimLength, dimIndex - 1);
			}
		}

		static Type MapNpgsqlType(DbConnection connection, string typeName)
		{
			// Builds an assembly-qualified name such as Npgsql.Int32 followed by the connection
			// assembly's full name; Type.GetType returns null when no such type exists.
			return Type.GetType(string.Format("Npgsql.{0}, {1}", typeName, connection.GetType().Assembly.FullName));
		}

		static Dictionary<string, string> GetColumnInfo(DbConnection connection, string tableName)
		{
			Dictionary<string, string> dictResult = new Dictionary<string, string>();

			using (DbCommand cmd = GetSecondConnection(connection).CreateCommand())
			{
				cmd.CommandType = CommandType.Text;
				// Matches on table_name only, across all schemas. Single quotes are doubled, so
				// O'Brien is sent as O''Brien.
				cmd.CommandText = string.Format("SELECT COLUMN_NAME, DATA_TYPE FROM information_schema.columns WHERE table_name='{0}'", tableName?.Replace("'", "''"));

				using (DbDataReader reader = cmd.ExecuteReader())
				{
					while (reader.Read())
					{
						// A column name found in several same-named tables keeps the data type
						// read last.
						dictResult[reader.GetString(0)] = reader.GetString(1);
					}
				}
			}

			return dictResult;
		}

		static object CreateInetValue(DbConnection conn, string value)
		{
			// Found once and then reused for all later values, even when a different connection is
			// passed.
			if (constructoInet == null)
				constructoInet = MapNpgsqlType(conn, nameof(Int32)).GetConstructor(new Type[] { typeof(string) });

			return constructoInet.Invoke(new object[] { value });
		}

		static object PrepareUIntArray(DbConnection conn, string value)
		{
			// RemoveEmptyEntries lets several spaces separate values, so "1  2 3" gives {1, 2, 3}.
			// UInt32.Parse throws on a negative, non-numeric or too large token.
			string[] arrStrValues = value.Split(new char[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
			uint[] values = new uint[arrStrValues.Length];

			for (int i = 0; i < arrStrValues.Length; i++)
				values[i] = UInt32.Parse(arrStrValues[i]);

			return values;
		}

		static byte[] PrepareByteArray(DbConnection conn, string value)
		{
			byte[] result = null;

			using (DbCommand cmd = GetSecondConnection(conn).CreateCommand())
			{
				cmd.CommandType = CommandType.Text;
				// The C# literal gives SQL E'\\x followed by the value, and in an escape string \\
				// stands for one backslash. Backslashes and single quotes in the value are
				// doubled. The result is returned only when the driver yields a byte array;
				// otherwise it is null.
				cmd.CommandText = string.Format("SELECT E'\\\\x{0}'", value?.Replace("\\", "\\\\").Replace("'", "''"));
				result = cmd.ExecuteScalar() as byte[];
			}

			return result;
		}

		static byte[] PrepareBitArray(DbConnection conn, string value)
		{
			byte[] result = null;

			using (DbCommand cmd = GetSecondConnection(conn).CreateCommand())
			{
				cmd.CommandType = CommandType.Text;
				// The value is embedded in a bit-string literal B'...' with single quotes doubled.
				// As with bytes, only a byte-array result comes back; anything else gives null.
				cmd.CommandText = string.Format("SELECT B'{0}'", value?.Replace("'", "''"));
				result = cmd.ExecuteScalar() as byte[];
			}

			return result;
		}

		internal static Dictionary<string, RefreshColumn> GetColumnsStructure(DbConnection connection, string tableName, List<string> columns)
		{
			Match match = Regex.Match(tableName, tablePatternGetColumns);

			Dictionary<string, DataRow> dictRows = new Dictionary<string, DataRow>();

			using (DbCommand cmd = connection.CreateCommand())
			{
				// The table name is split by the pattern into schema and table, whose column rows are read from
				// information_schema. If the pattern does not match, both groups are empty strings.
				bool positional = connection is OdbcConnection;
				// For ODBC the parameter names set below do not appear in the SQL, so only their
				// order counts.
				cmd.CommandText = positional
					? "select * from information_schema.columns where table_schema = ? and table_name = ?"
					: "select * from information_schema.columns where table_schema = @schema and table_name = @table";
				// Group 1 is added first as schema and group 2 second as table, which is the order
				// the positional query needs.
				foreach (Group group in new[] { match.Groups[1], match.Groups[2] })
				{
					DbParameter parameter = cmd.CreateParameter();
					parameter.ParameterName = group == match.Groups[1] ? "schema" : "table";
					parameter.Value = group.Value;
					cmd.Parameters.Add(parameter);
				}

				using (DataTable schemaTable = new DataTable())
				{
					using (DbDataReader reader = cmd.ExecuteReader())
					{
						schemaTable.Load(reader);
					}

					foreach (DataRow row in schemaTable.Rows)
						dictRows[(string)row["COLUMN_NAME"]] = row;
				}
			}

			Dictionary<string, RefreshColumn> dictColums = new Dictionary<string, RefreshColumn>();

			for (int i = 0; i < columns.Count; i++)
			{
				string columnName = columns[i];

				// Every requested column must have a catalog row: the dictionary indexer throws
				// KeyNotFoundException when GetExtColumnName gives a name with no row.
				DataRow row = dictRows[DatabaseDestinationMappings.GetExtColumnName(columnName)];

				string DATA_TYPE = (string)row["DATA_TYPE"];
				string UDT_NAME = (string)row["UDT_NAME"];
				object CHARACTER_MAXIMUM_LENGTH = row["CHARACTER_MAXIMUM_LENGTH"];
				object NUMERIC_PRECISION = row["NUMERIC_PRECISION"];
				object NUMERIC_PRECISION_RADIX = row["NUMERIC_PRECISION_RADIX"];
				object NUMERIC_SCALE = row["NUMERIC_SCALE"];
				object INTERVAL_PRECISION = row["INTERVAL_PRECISION"];

				// The RefreshColumn name is the catalog data type with any surrounding double
				// quotes trimmed.
				RefreshColumn column = new RefreshColumn() { Name = DATA_TYPE.Trim('"') };
				dictColums[columnName] = column;

				// Only one size field is filled, checked in order: character length, then numeric
				// precision and scale, then interval precision. For example, varchar(50) sets
				// Length to 50.
				if (!(CHARACTER_MAXIMUM_LENGTH is DBNull))
				{
					int character_maximum_length = (int)CHARACTER_MAXIMUM_LENGTH;
					column.Length = character_maximum_length;
				}
				else if (!(NUMERIC_PRECISION is DBNull))
				{
					int numeric_precision = (int)NUMERIC_PRECISION;
					// Only base-10 precision is kept. numeric(10,2) has radix 10 and sets
					// Precision 10 and Scale 2, while integer reports radix 2 and sets neither.
					if (((int)NUMERIC_PRECISION_RADIX) == 10)
					{
						int numeric_scale = (int)NUMERIC_SCALE;
						column.Precision = numeric_precision;
						column.Scale = numeric_scale;
					}
				}
				else if (!(INTERVAL_PRECISION is DBNull))
				{
					// Otherwise, a non-null INTERVAL_PRECISION is stored in Scale.
					int interval_precision = (int)INTERVAL_PRECISION;
					column.Scale = interval_precision;
				}
			}

			return dictColums;
		}

		static DbConnection GetSecondConnection(DbConnection connection)
		{
			if (_secondConnection == null)
			{
				// The clone is made through ICloneable on the connection and opened at once. Later
				// calls return the same open connection, whichever connection they pass.
				_secondConnection = (connection as ICloneable).Clone() as DbConnection;
				_secondConnection.Open();
			}

			return _secondConnection;
		}

		static string GetColumnStructure(DbConnection connection, string tableName, List<string> columns)
		{
			Match match = Regex.Match(tableName, tablePatternGetColumns);
			StringBuilder sb = new StringBuilder();
			Dictionary<string, DataRow> dictRows = new Dictionary<string, DataRow>();

			using (DbCommand cmd = connection.CreateCommand())
			{
				// Schema and table come from the same tablePatternGetColumns groups as in
				// GetColumnsStructure, joined as schema.table. The result rows are loaded into a
				// DataTable and indexed by their COLUMN_NAME.
				cmd.CommandText = string.Format("select * from {0}.{1} where 1=2", match.Groups[1].Value, match.Groups[2].Value);

				using (DataTable schemaTable = new DataTable())
				{
					using (DbDataReader reader = cmd.ExecuteReader())
					{
						schemaTable.Load(reader);
					}

					foreach (DataRow row in schemaTable.Rows)
						dictRows[(string)row["COLUMN_NAME"]] = row;
				}
			}

			for (int i = 0; i < columns.Count; i++)
			{
				string columnName = columns[i];

				// A comma goes before every item but the first, giving the select list used by
				// CREATE TEMP TABLE AS.
				if (i > 0)
					sb.Append(",");

				DataRow row = dictRows[DatabaseDestinationMappings.GetExtColumnName(columnName)];

				string DATA_TYPE = (string)row["DATA_TYPE"];
				string UDT_NAME = (string)row["UDT_NAME"];
				object TYPE_CAST = row[typeCastColumn];
				object CHARACTER_MAXIMUM_LENGTH = row["CHARACTER_MAXIMUM_LENGTH"];
				object NUMERIC_PRECISION = row["NUMERIC_PRECISION"];
				object NUMERIC_PRECISION_RADIX = row["NUMERIC_PRECISION_RADIX"];
				object NUMERIC_SCALE = row["NUMERIC_SCALE"];
				object INTERVAL_PRECISION = row["INTERVAL_PRECISION"];

				// The first matching branch sets the expression, in this order: character length,
				// typeCastColumn, numeric, interval, composite, and otherwise a plain alias.
				if (!(CHARACTER_MAXIMUM_LENGTH is DBNull))
				{
					int character_maximum_length = (int)CHARACTER_MAXIMUM_LENGTH;
					// A column limited to 20 characters gives substring (col from 0 for 20) as
					// col.
					sb.Append(string.Format("substring ({0} from 0 for {2}) as {0}", columnName, DATA_TYPE, character_maximum_length));
				}
				else if (!(TYPE_CAST is DBNull))
				{
					// A non-null value in the typeCastColumn column is written through
					// typeCastFormat with the column name and that cast text.
					string type_cast = (string)TYPE_CAST;
					sb.Append(string.Format(typeCastFormat, columnName, type_cast));
				}
				else if (!(NUMERIC_PRECISION is DBNull))
				{
					int numeric_precision = (int)NUMERIC_PRECISION;
					if (((int)NUMERIC_PRECISION_RADIX) == 10)
					{
						int numeric_scale = (int)NUMERIC_SCALE;
						// numeric(10,2) on price gives (price)::numeric(10,2) as price, so the
						// temp column keeps the declared precision and scale.
						sb.Append(string.Format("({0})::{1}({2},{3}) as {0}", columnName, DATA_TYPE, numeric_precision, numeric_scale));
					}
					else
					{
						// Numerics with a radix other than 10 are written as the quoted column
						// aliased with the data type name.
						sb.Append("\"" + columnName + "\" as " + DATA_TYPE);
					}
				}
				else if (!(INTERVAL_PRECISION is DBNull))
				{
					int interval_precision = (int)INTERVAL_PRECISION;

					// Interval-precision types pick one of the precisionType formats by DATA_TYPE,
					// or use the substring form when none match; precisionTypePlain keeps the bare
					// column.
					if (DATA_TYPE == precisionTypePlain)
						sb.Append("\"" + columnName + "\" as " + DATA_TYPE);
					else if (DATA_TYPE == precisionType1)
						sb.Append(string.Format(precisionFormat1, columnName, interval_precision));
					else if (DATA_TYPE == precisionType2)
						sb.Append(string.Format(precisionFormat2, columnName, interval_precision));
					else if (DATA_TYPE == precisionType3)
						sb.Append(string.Format(precisionFormat3, columnName, interval_precision));
					else if (DATA_TYPE == precisionType4)
						sb.Append(string.Format(precisionFormat4, columnName, interval_precision));
					else
						sb.Append(string.Format("substring ({0} from 0 for {2}) as {0}", columnName, DATA_TYPE, interval_precision));
				}
				else if (DATA_TYPE == "composite type")
				{
					// Composite columns are aliased with their UDT_NAME, because their DATA_TYPE
					// holds only the words composite type.
					sb.Append("\"" + columnName + "\" as " + UDT_NAME);
				}
				else
				{
					sb.Append("\"" + columnName + "\" as " + DATA_TYPE);
				}
			}

			return sb.ToString();
		}

		static string GetWhereList(DatabaseDestination destination)
		{
			string whereStatement = string.Empty;
			DatabaseDestinationMappings map = destination.ExecutionMappings;
			string matchClause = destination.OverrideMatchClause;
			if (string.IsNullOrWhiteSpace(matchClause))
			{
				foreach (KeyValuePair<string, string> where in map.WhereMappingsStaging)
				{
					// In the default match, destination and temp columns are joined by equality
					// with both sides quoted. Key c1 and Value Id give TableVariable."Id" = the
					// temp alias's "c1", with items joined by AND. Empty where mappings give an
					// empty string.
					string whereName = string.Format("{0}.\"{1}\" = {2}.\"{3}\"",
						DatabaseCommands.TableVariable, where.Value, tempTableVariable, where.Key);

					if (!String.IsNullOrEmpty(whereStatement))
						whereStatement += " AND ";

					whereStatement += whereName;
				}
			}
			else
			{
				// An override clause is expanded by GetCustomClauseBulkStatement with updatingPK
				// fixed to false, whereas the staged insert builders pass their own flag.
				whereStatement = map.GetCustomClauseBulkStatement(
					matchClause,
					destination.ExternalColumns,
					false,
					"\"",
					false);
			}

			return whereStatement;
		}
	}
}
