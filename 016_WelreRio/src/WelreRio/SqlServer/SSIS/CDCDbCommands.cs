/*
 * Holds the SQL text used for change data capture against SQL Server and PostgreSQL. It covers
 * creating and reading a name/state table, reading LSN positions, listing tables, capture
 * instances and columns, and querying change functions. The {n} placeholders are format slots,
 * while the @ names are command parameters. CDCHelper adds operation labels, the database kind
 * enum and a mapping from PostgreSQL column schema rows to SSIS data types.
 */
using Microsoft.SqlServer.Dts.Runtime.Wrapper;

namespace WelreRio.SqlServer.SSIS
{
	internal static class CDCDbCommands
	{
		public static class SQLServer
		{
			public const string CreateStateTable = "CREATE TABLE [dbo].[cdc_states] \r\n (" +
				"[name] [nvarchar](256) NOT NULL, \r\n [state] [nvarchar](256) NOT NULL) ON [PRIMARY]";

			/// <summary>
			/// The unique index on name allows only one state row per name; lookups compare names
			/// through Upper, so names that differ only in case match the same row.
			/// </summary>
			public const string CreateStateTableIndex = "CREATE UNIQUE NONCLUSTERED INDEX [cdc_states_name] ON \r\n [dbo].[cdc_states] \r\n ( [name] ASC ) \r\n WITH (PAD_INDEX  = OFF) ON [PRIMARY]";

			public const string GetStateValueFromStateTable = "SELECT [state] FROM {0} where Upper([name]) = Upper('{1}')";

			/// <summary>
			/// sp_replincrementlsn returns the current database LSN through its output parameter,
			/// and the final SELECT returns it as a single row.
			/// </summary>
			public const string GetCurrentLsn = "DECLARE @xact_seqno varbinary(10);EXEC [sys].[sp_replincrementlsn] @xact_seqno OUTPUT;SELECT @xact_seqno;";

			public const string GetMaxLsn = "SELECT sys.fn_cdc_get_max_lsn()";

			public const string GetStateTables = "SELECT QUOTENAME(SCHEMA_NAME(schema_id)) + '.' + QUOTENAME(name) AS table_name " +
													"FROM [{0}].sys.tables " +
													"WHERE is_ms_shipped = 0 " +
													"ORDER BY 1";

			public const string GetCDCEnabledTables = "SELECT DISTINCT '[' + OBJECT_SCHEMA_NAME([source_object_id]) + '].[' + OBJECT_NAME([source_object_id]) + ']' AS tablename, " +
				"[source_object_id] from [cdc].[change_tables] order by 1;";

			public const string GetCaptureInstance = "SELECT [capture_instance] FROM [cdc].[change_tables] WHERE [source_object_id] = @objId order by 1;";

			public const string GetColumnsOrdinal = "SELECT [column_name], [column_ordinal] from [cdc].[captured_columns] capCols, [cdc].[change_tables] changeTables where [capCols].[object_id] = [changeTables].[object_id]" +
				" and [changeTables].[capture_instance] = @captureInstance";

			public const string GetMinLsnForCaptureInstance = "SELECT sys.fn_cdc_get_min_lsn(@captureInstance) AS min_lsn;";

			public const string GetAllChanges = "SELECT {0} FROM {1}.[fn_cdc_get_all_changes_{2}]({3}, CONVERT(binary(10), @ce, 1), @mode)";

			public const string GetNetChanges = "SELECT {0} FROM {1}.[fn_cdc_get_net_changes_{2}]({3}, CONVERT(binary(10), @ce, 1), @mode)";

			/// <summary>
			/// The state is replaced only if the stored state still equals {3}, compared
			/// case-insensitively; if it has changed, no row is updated.
			/// </summary>
			public const string UpdateSateTableValue = "UPDATE {0} SET [state] = '{1}' WHERE Upper([name]) = Upper('{2}') AND Upper([state]) = Upper('{3}')";

			public const string InsertStateTableValue = "INSERT INTO {0} ([name],[state]) VALUES( '{1}', '{2}')";

			public const string IncrementLsn = "select [sys].[fn_cdc_increment_lsn](@lsn)";

			public const string CheckNetChangesSupport = "SELECT [supports_net_changes] FROM [cdc].[change_tables] WHERE [capture_instance] = @captureInstance";

			public const string CheckIfDatabaseIsCdcEnabled = "SELECT [is_cdc_enabled] FROM [master].[sys].[databases] where [name] = @dbName";
			public const string StateNameExistsInStateTable = "SELECT COUNT(*) FROM {0} WHERE Upper([name]) = Upper('{1}')";

			public const string SelectFromChangeTable = "SELECT * FROM [cdc].[{0}_CT]";

			public const string UseDatabase = "USE[{0}]";

			public static string RemoveBracketsToQualifierIfNeeded(string name)
			{
				// Removes every bracket, not just the outer ones: [dbo].[t] becomes dbo.t.
				return name.Replace("[", string.Empty).Replace("]", string.Empty);
			}

			public static string RemoveBrackets(string schemaQualifierName)
			{
				// Strips one outer pair only when the name both starts and ends with a bracket:
				// [cdc_states] becomes cdc_states, while dbo.t is returned unchanged.
				if (!schemaQualifierName.StartsWith("[", System.StringComparison.OrdinalIgnoreCase) || !schemaQualifierName.EndsWith("]", System.StringComparison.OrdinalIgnoreCase))
					return schemaQualifierName;

				return schemaQualifierName.Substring(1, schemaQualifierName.Length - 2);
			}
		}

		public static class PostgresSQL
		{
			public const string CreateStateTable = "CREATE TABLE \"public\".\"cdc_states\" ( \r\n name  text NOT NULL, \r\n state text NOT NULL);";
			
			public const string CreateStateTableIndex = "CREATE UNIQUE INDEX cdc_states_name \r\n ON \"public\".\"cdc_states\" (name);";

			public const string GetStateValueFromStateTable = "SELECT state FROM {0} where Upper(name) = Upper('{1}')";

			/// <summary>
			/// Schema and table names are each wrapped in double quotes, the same quoting the
			/// PostgreSQL state table statements use.
			/// </summary>
			public const string GetStateTables = "SELECT '\"' || schemaname || '\".\"' || tablename || '\"' AS table_name " +
													"FROM pg_tables " +
													"WHERE schemaname NOT IN ('pg_catalog', 'information_schema') " +
													"ORDER BY table_name;";

			public const string GetCurrentWalLsn = "SELECT pg_current_wal_lsn()::text AS lsn;";

			public const string GetLogicalPublication = "SELECT pubname FROM pg_publication_tables WHERE schemaname = '{0}' AND tablename = '{1}';";

			/// <summary>
			/// Lists the logical slots that use the pgoutput plugin in the database named by {0}.
			/// </summary>
			public const string GetLogicalReplicationSlots = "SELECT * FROM pg_replication_slots WHERE plugin='pgoutput' and slot_type='logical' and database='{0}'";

			/// <summary>
			/// Unlike the SQL Server version, this update does not check the previous state.
			/// </summary>
			public const string UpdateSateTableValue = "UPDATE {0} SET state = '{1}' WHERE Upper(name) = Upper('{2}')";

			public const string InsertStateTableValue = "INSERT INTO {0} VALUES( '{1}', '{2}')";
			
			public const string StateNameExistsInStateTable = "SELECT COUNT(*) FROM {0} WHERE Upper(name) = Upper('{1}')";

			/// <summary>
			/// Returns the wal_level setting; logical decoding needs it to be logical.
			/// </summary>
			public const string CheckIfLogicalDecodingIsEnabled = "SHOW wal_level;";
		}
	}

	internal static class CDCHelper
	{
		public sealed class CDCOperations
		{
			public const string MarkInitialLoadStart = "Mark initial load start";

			public const string MarkInitialLoadEnd = "Mark initial load end";

			public const string MarkCdcStart = "Mark CDC start";

			public const string GetProcessingRange = "Get processing range";

			public const string MarkProcessedRange = "Mark processed range";
		}

		public sealed class Const
		{
			public const string NewStateTable = "<New>";
		}

		public enum DBType
		{
			SQLServer,
			PostgreSQL
		}

		public enum OperationParameterType
		{
			Lsn, Snapshot
		}

		public static void GetDtsTypeFromNpgsqlDataRow(System.Data.DataRow schemaRow, 
			out Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType dtsType,
			out int size, out int length, out int prec, out int scale)
		{
			// Every output starts at DT_NTEXT with zero sizes, so array types (names ending in
			// []), the listed text-like types and user-defined types all stay DT_NTEXT.
			dtsType = DataType.DT_NTEXT;
			size = 0;
			length = 0;
			prec = 0;
			scale = 0;

			var type = (string)schemaRow["DataType"];

			if (type.EndsWith("[]"))
			{
				return;
			}

			switch(type)
			{
				case "bit":
				case "character varying":
					// bit and character varying, like character, become Unicode strings sized from
					// the schema row's ColumnSize.
					dtsType = DataType.DT_WSTR;
					size = (int)schemaRow["ColumnSize"];
					break;
				case "character":
					dtsType = DataType.DT_WSTR;
					size = (int)schemaRow["ColumnSize"];
					break;
				case "hstore":
				case "interval":
				case "text":
				case "xml":
				case "name":
				case "oid":
				case "json":
					break;

				default: //Any custom types will be passed as encoded text
					if (!type.StartsWith("user-defined"))
					{
						// Other built-in types go to the general DataRow mapping, which must
						// assign all five out values.
						Utils.GetDtsTypeFromDataRow(schemaRow, out dtsType, out size, out length, out prec, out scale);
					}
					break;
			}
		}
	}
}
