/*
 * Builds the SQL commands that move rows from a staging temp table into a destination table, and
 * reads the catalog metadata those commands need. Plain insert, update, delete and select commands
 * are handed to ReflectionDatabaseCommands with square-bracket quoting. The temp-table,
 * merge-update, temp-delete and merge commands are put together here as text, with the destination
 * aliased as Target and the temp table as Source. Those statements share GetMatchClause and
 * GetUpdateClause, which turn staging mappings (key is the source column, value the destination
 * column) into predicates and assignments. Builders return commands without running them, but the
 * metadata lookups they call run queries at once on the destination connection.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Text;

namespace WelreRio.SqlServer.SSIS
{
  internal static class AseCommands
  {
    public static DbCommand SetupInsertCommand(DatabaseDestination destination)
    {
      // Square brackets are passed as the opening and closing identifier quotes, which is the same
      // style the hand-built statements below use for column names.
      return ReflectionDatabaseCommands.SetupInsertCommand(destination, DatabaseType.Ase, "[", "]");
    }

    public static DbCommand SetupUpdateCommand(DatabaseDestination destination)
    {
      return ReflectionDatabaseCommands.SetupUpdateCommand(destination, DatabaseType.Ase, "[", "]");
    }

    public static DbCommand SetupDeleteCommand(DatabaseDestination destination)
    {
      return ReflectionDatabaseCommands.SetupDeleteCommand(destination, DatabaseType.Ase, "[", "]");
    }

    public static DbCommand SetupSelectCommand(DatabaseDestination destination)
    {
      return ReflectionDatabaseCommands.SetupSelectCommand(destination, DatabaseType.Ase, "[", "]");
    }

    //
    // Summary:
    //     Returns command to enable quoted identifier.
    //
    // Parameters:
    //   destination:
    //     Destination connector to get connection and timeout for command.
    public static DbCommand SetupSetQuotedIdentifierOnCommand(DatabaseDestination destination)
    {
      // The command is only created and configured; the caller decides when to execute it on the
      // destination connection.
      var command = destination.Connection.CreateCommand();
      command.CommandTimeout = destination.Timeout;
      command.CommandType = CommandType.Text;
      command.CommandText = "SET QUOTED_IDENTIFIER ON";
      return command;

    }

    //
    // Summary:
    //     Returns command to create temp table.
    //
    // Parameters:
    //   destination:
    //     Destination connector to get connection and timeout for command.
    //
    //   columns:
    //     Columns to include
    public static DbCommand SetupCreateTempTableCommand(DatabaseDestination destination, List<string> columns, out string newTableName)
    {
      // The table name needs at least two dot-separated parts. For example, "dbo.Orders" gives
      // "#Temp_dbo_Orders_Orders" and "db.dbo.Orders" gives "#Temp_db_dbo_Orders" before the
      // temp schema is applied.
      var namesSplit = destination.Table.Split('.');
      var near = string.Format("#Temp_{0}_{1}_{2}", namesSplit[0], namesSplit[1], namesSplit[namesSplit.Length - 1]);
      // newTableName is handed back through the out parameter so later commands can refer to the
      // table created here.
      newTableName = DatabaseCommands.FormatTempTableName(destination.TempSchema, near, string.Empty, string.Empty);
      var stringBuilder = new StringBuilder();

      stringBuilder.AppendFormat("CREATE TABLE {0} (", newTableName);
      // Column definitions are read from the real destination table's catalog rows, so the temp
      // table copies the types of the requested columns; this runs a query immediately.
      stringBuilder.Append(AseCommands.GetTableColumns(destination.Connection, destination.Table, columns));
      stringBuilder.Append(")");

      var command = destination.Connection.CreateCommand();
      command.CommandTimeout = destination.Timeout;
      command.CommandType = CommandType.Text;
      command.CommandText = stringBuilder.ToString();
      return command;
    }

    //
    // Summary:
    //     Returns command to perform merge update operation.
    //
    // Parameters:
    //   destination:
    //     Destination connector to get connection and timeout for command.
    public static DbCommand SetupMergeUpdateCommand(DatabaseDestination destination)
    {
      var command = destination.Connection.CreateCommand();
      command.CommandTimeout = destination.Timeout;
      command.CommandType = CommandType.Text;
      // The Target and Source aliases here must stay the same as the ones hard-coded in
      // GetMatchClause and GetUpdateClause, because both clauses refer to them. For example, this
      // gives "UPDATE T SET Target.[A] = Source.[A] FROM T Target INNER JOIN Tmp Source ON
      // Target.[Id] = Source.[Id]".
      command.CommandText = string.Format("UPDATE {0} SET {5} FROM {0} {1} INNER JOIN {2} {3} ON {4}", new object[6]
      {
        destination.Table,
        "Target",
        destination.TempTable,
        "Source",
        GetMatchClause(destination),
        GetUpdateClause(destination)
      });
      return command;
    }

    //
    // Summary:
    //     Returns command to delete the target rows matching the temp table.
    //
    // Parameters:
    //   destination:
    //     Destination connector to get connection and timeout for command.
    public static DbCommand SetupTempDeleteCommand(DatabaseDestination destination)
    {
      var command = destination.Connection.CreateCommand();
      command.CommandTimeout = destination.Timeout;
      command.CommandType = CommandType.Text;
      // Removes every destination row that has a matching temp-table row under the match clause;
      // building the command queries column types through GetMatchClause.
      command.CommandText = string.Format("DELETE {0} FROM {0} {1} INNER JOIN {2} {3} ON {4}", destination.Table, "Target", destination.TempTable, "Source", GetMatchClause(destination));
      return command;
    }

    //
    // Summary:
    //     Returns command to perform merge operation.
    //
    // Parameters:
    //   destination:
    //     Destination connector to get connection and timeout for command.
    public static DbCommand SetupMergeCommand(DatabaseDestination destination)
    {
      var columnList = string.Empty;
      var valueList = string.Empty;
      var command = destination.Connection.CreateCommand();
      command.CommandTimeout = destination.Timeout;
      // Each insert mapping adds one destination column and one Source-qualified value in the same
      // position, so both lists stay aligned. For example, the mapping Qty→Quantity adds
      // "[Quantity]" and "Source.[Qty]".
      foreach (var insertMappingsStaging in destination.ExecutionMappings.InsertMappingsStaging)
      {
        var sourceColumn = DatabaseCommands.ReplaceNotAllowedAt(insertMappingsStaging.Key);
        if (!string.IsNullOrEmpty(columnList))
        {
          columnList += ",";
          valueList += ",";
        }

        columnList += string.Format("[{0}]", insertMappingsStaging.Value);
        valueList += string.Format("{0}.[{1}]", "Source", sourceColumn);
      }

      string updateClause = string.Empty;
      // The WHEN MATCHED branch is added only when bulk update mappings exist; without it, matched
      // rows are left as they are and only unmatched rows are inserted.
      if (destination.HasBulkUpdateMappings)
      {
        updateClause = string.Format(" WHEN MATCHED THEN UPDATE SET {0}", GetUpdateClause(destination));
      }

      command.CommandType = CommandType.Text;
      command.CommandText = string.Format("MERGE INTO {0} {1} USING {2} {3} ON {4}{5} WHEN NOT MATCHED THEN INSERT({6}) VALUES({7});",
        new object[8]
        {
          destination.Table,
          "Target",
          destination.TempTable,
          "Source",
          GetMatchClause(destination),
          updateClause,
          columnList,
          valueList
        });
      return command;
    }

    /// <summary>
    /// Returns the name of the identity column of a "schema.table" name, or an empty string when
    /// there is none, because Convert.ToString turns a null or DBNull scalar into an empty string.
    /// </summary>
    public static string GetIdentityColumn(DbConnection connection, string table)
    {
      var split = table.Split('.');
      using (var command = connection.CreateCommand())
      {
        // With "dbo.Orders", placeholder {0} gets 'dbo' as the schema and {1} gets 'Orders' as the
        // table. A name with no dot leaves {1} unfilled, so string.Format throws a
        // FormatException.
        command.CommandText = string.Format("SELECT c.name FROM sys.tables t INNER JOIN sys.[columns] c ON c.object_id = t.object_id WHERE c.is_identity = 1 AND t.name = '{1}' AND t.schema_id = (SELECT schema_id FROM sys.schemas WHERE [name] = '{0}')", EscapeLiterals(split));
        return Convert.ToString(command.ExecuteScalar());
      }
    }

    /// <summary>
    /// The table argument is used for the identity lookup, and tableName is written into the SET
    /// statement. Returns true only when the SET was executed.
    /// </summary>
    public static bool TurnOnIdentityInsert(DbConnection sqlConnection, string table, string tableName, string[] keyColumns = null)
    {
      var identityColumn = GetIdentityColumn(sqlConnection, table);
      // When keyColumns is null, identity insert is turned on whenever an identity column exists.
      // Otherwise the identity column must be one of the keys, and Array.IndexOf compares the
      // names case-sensitively.
      if (!string.IsNullOrWhiteSpace(identityColumn) && (keyColumns == null || Array.IndexOf(keyColumns, identityColumn) >= 0))
      {

        using (var command = sqlConnection.CreateCommand())
        {
          command.CommandText = $"SET IDENTITY_INSERT {tableName} ON";
          command.ExecuteNonQuery();
        }
        return true;
      }
      return false;
    }

    /// <summary>
    /// Unlike TurnOnIdentityInsert, there is no key-column check, so OFF is sent whenever the table
    /// has an identity column.
    /// </summary>
    public static bool TurnOffIdentityInsert(DbConnection sqlConnection, string table, string tableName)
    {
      var identityColumn = GetIdentityColumn(sqlConnection, table);
      if (!string.IsNullOrWhiteSpace(identityColumn))
      {
        using (var command = sqlConnection.CreateCommand())
        {

          command.CommandText = $"SET IDENTITY_INSERT {tableName} OFF";
          command.ExecuteNonQuery();
        }
        return true;
      }
      return false;
    }

    public static bool TurnOnIdentityUpdate(DbConnection sqlConnection, string table, string tableName)
    {
      var identityColumn = GetIdentityColumn(sqlConnection, table);
      if (!string.IsNullOrWhiteSpace(identityColumn))
      {
        using (var command = sqlConnection.CreateCommand())
        {
          command.CommandText = $"SET IDENTITY_UPDATE {tableName} ON";
          command.ExecuteNonQuery();
        }
        return true;
      }
      return false;
    }

    /// <summary>
    /// Maps column name to data type for a dotted name that has at least three parts: the second
    /// part is matched to TABLE_CATALOG and the third to TABLE_NAME. A shorter name throws
    /// IndexOutOfRangeException.
    /// </summary>
    public static Dictionary<string, string> GetColumnTypes(DbConnection connection, string table)
    {
      var namesSplit = table.Split('.');
      var dictionary = new Dictionary<string, string>();

      using (var command = connection.CreateCommand())
      {
        command.CommandText = string.Format("SELECT COLUMN_NAME, DATA_TYPE FROM INFORMATION_SCHEMA.Columns WHERE TABLE_CATALOG='{0}' AND TABLE_NAME = '{1}'", EscapeLiteral(namesSplit[1]), EscapeLiteral(namesSplit[2]));

        using (var dataReader = command.ExecuteReader())
        {
          while (dataReader.Read())
          {
            // Assigning through the indexer lets a later row with the same column name overwrite
            // an earlier one instead of throwing.
            dictionary[(string)dataReader["COLUMN_NAME"]] = (string)dataReader["DATA_TYPE"];
          }
        }
      }
      return dictionary;
    }

    private static string GetMatchClauseAssignment(string destinationColumn, string sourceColumn)
    {
      return string.Format("{0}.[{1}] = {2}.[{3}]", new object[] { "Target", destinationColumn, "Source", sourceColumn });
    }

    /// <summary>
    /// DbUtils.ShouldUseLike decides from the column-type map whether this pair is compared with
    /// LIKE or with equality.
    /// </summary>
    private static string GetMatchClause(Dictionary<string, string> sourceTableColumns, string destinationColumn, string sourceColumn)
    {
      if (DbUtils.ShouldUseLike(destinationColumn, sourceTableColumns))
      {
        return string.Format("{0}.[{1}] LIKE {2}.[{3}]", new object[] { "Target", destinationColumn, "Source", sourceColumn });
      }
      return string.Format("{0}.[{1}] = {2}.[{3}]", new object[] { "Target", destinationColumn, "Source", sourceColumn });
    }

    /// <summary>
    /// Builds the comma-separated column definitions for CREATE TABLE from the sys catalog tables,
    /// in the order of the columns list.
    /// </summary>
    private static string GetTableColumns(DbConnection sqlConnection, string table, List<string> columns)
    {
      var namesSplit = table.Split('.');
      var stringBuilder = new StringBuilder();
      var dictionary = new Dictionary<string, DataRow>();
      using (var command = sqlConnection.CreateCommand())
      {
        // The name parts fill the placeholders, and each part has its quotes escaped
        // before it goes into the literal.
        command.CommandText = string.Format("SELECT c.*, c.name AS COLUMN_NAME, t.name AS DATA_TYPE FROM syscolumns c INNER JOIN systypes t ON t.usertype = c.usertype INNER JOIN sysobjects o ON o.id = c.id WHERE o.name = '{1}' AND o.type = 'U' AND USER_NAME(o.uid) = '{0}'", EscapeLiterals(namesSplit));
        using (var dataTable = new DataTable())
        {
          using (var dataReader = command.ExecuteReader())
          {
            dataTable.Load(dataReader);
          }
          foreach (DataRow row in dataTable.Rows)
          {
            // Rows are keyed by column name so each requested column can be found directly; a
            // duplicate name keeps the last row.
            dictionary[(string)row["COLUMN_NAME"]] = row;
          }
        }
      }
      for (var i = 0; i < columns.Count; i++)
      {
        // The sanitised name is what gets written into the definition, but the catalog lookup
        // below uses GetExtColumnName. A column that is missing from the catalog throws
        // KeyNotFoundException.
        var columnName = DatabaseCommands.ReplaceNotAllowedAt(columns[i]);
        if (i > 0)
        {
          stringBuilder.Append(",");
        }
        var dataRow = dictionary[DatabaseDestinationMappings.GetExtColumnName(columns[i])];
        var dataType = (string)dataRow["DATA_TYPE"];
        // The length cell must hold a boxed int for this unboxing cast to work. precision becomes
        // null when prec is DBNull, and then it never equals length in the default branch.
        var length = (int)dataRow["length"];
        var precision = dataRow["prec"] is DBNull ? (int?)null : Convert.ToInt32(dataRow["prec"]);
        var scale = dataRow["scale"];
        var xscale = dataRow["xscale"];
        // A switch on a string compares exactly and with case, so only type names written exactly
        // as listed take these branches. Any other name goes to the default branch.
        switch (dataType)
        {
          case "Float":
          case "Geography":
          case "Money":
          case "Multipoint + root + shape + docroot":
          case "Image":
          case "Multilinestring":
          case "TimeStamp + root + shape + docroot":
          case "Geometry Collection + root + shape + docroot":
          case "Geography + root + shape + docroot":
          case "HierarchyId + root + shape + docroot":
          case "MultiLineString + root + shape + docroot":
          case "Money + root + shape + docroot":
          case "Int8 + root + shape + docroot":
          case "MultiPolygon + root + shape + docroot":
          case "Int + root + shape + docroot":
          case "BigInt + root + shape + docroot":
          case "Date + root + shape + docroot":
          case "UniqueIdentifier + root + shape + docroot":
          case "DateTime2 + root + shape + docroot":
          case "Row + root + shape + docroot":
          case "Float + root + shape + docroot":
          case "Varchar + root + shape + docroot":
          case "DateTime + root + shape + docroot":
          case "Boolean + root + shape + docroot":
          case "NChar + root + shape + docroot":
            // Types in this group are written as the bracketed name and the type, with no size.
            stringBuilder.Append("[" + columnName + "] " + dataType);
            break;
          case "Geometrycollection":
          case "Geometry + root + shape + docroot":
          case "NumericString + root + shape + docroot":
          case "SmallMoney + root + shape + docroot":
          case "SmallInt + root + shape + docroot":
          case "LongText + root + shape + docroot":
          case "VarBinary + root + shape + docroot":
            stringBuilder.Append(string.Format("[{0}] {1} '<{1}String path='{0}'/>({2})' + root + shape + docroot", columnName, dataType, length));
            break;
          case "Hierarchyid":
            // The stored length is halved here; a length of 20 is written as 10.
            stringBuilder.Append(string.Format("[{0}] {1} '<{1}String path='{0}'/>({2})' + root + shape + docroot", columnName, dataType, length / 2));
            break;
          case "Geometry":
          case "Sql_variant":
          case "NVarChar + root + shape + docroot":
            // The casts unbox xscale and scale as byte, so those cells must hold boxed bytes, or
            // an InvalidCastException is thrown.
            stringBuilder.Append(string.Format("[{0}] {1} '<{1}String path='{0}'/>({2},{3})' + root + shape + docroot", columnName, dataType, (byte)xscale, (byte)scale));
            break;
          case "Timestampoffset":
          case "Text + root + shape + docroot":
            // The stored length is doubled here; a length of 10 is written as 20.
            stringBuilder.Append(string.Format("[{0}] {1} '<{1}String path='{0}'/>({2})' + root + shape + docroot", columnName, dataType, 2 * length));
            break;
          case "Timestamp":
            stringBuilder.Append("[" + columnName + "] Text '<text path=''/>' + root + shape + docroot");
            break;
          case "Text":
          case "ImageString + root + shape + docroot":
            stringBuilder.Append("[" + columnName + "] Text '<text path=''/>' + root + shape + docroot");
            break;
          case "Multilinestring + root + shape + docroot":
            stringBuilder.Append("[" + columnName + "] Text '<text path=''/>' + root + shape + docroot");
            break;
          default:
            // When xscale is not null, a two-number size is written. Otherwise a size is written
            // only when precision differs from length. For example, prec 10 with length 10 gives
            // the bare type, while prec 5 with length 10 gives a size of 10.
            if (!(xscale is DBNull))
            {
              stringBuilder.Append(string.Format("[{0}] {1} '<{1}String path='{0}'/>({2},{3})' + root + shape + docroot",
                  columnName, dataType, (byte)xscale, (byte)scale));
            }
            else if (precision != length)
            {
              stringBuilder.Append(string.Format("[{0}] {1} '<{1}String path='{0}'/>({2})' + root + shape + docroot", columnName,
                  dataType, length));
            }
            else
            {
              stringBuilder.Append("[" + columnName + "] " + dataType);
            }
            break;
        }
        // After every column whose type is not exactly "Image", a fixed fragment is appended
        // following the definition.
        if (dataType != "Image")
        {
          stringBuilder.Append(", '<root xmlns:ibmSqlRest=\"http://schemas.ibm.com/db2/2006/sqlsetrest\" xmlns:ibmSqlRestKey=\"http://schemas.ibm.com/db2/2006/sqlrestrictions\">");
        }
      }
      return stringBuilder.ToString();
    }

    private static string GetMatchClause(DatabaseDestination destination)
    {
      var clause = string.Empty;
      // The column types are always queried, even when an override clause replaces the generated
      // predicates.
      var sourceTableColumns = GetColumnTypes(destination.Connection, destination.Table);
      var executionMappings = destination.ExecutionMappings;
      var overrideMatchClause = destination.OverrideMatchClause;
      if (string.IsNullOrWhiteSpace(overrideMatchClause))
      {
        // Each where mapping gives one predicate joined with AND. For example, two mappings give
        // "Target.[Id] = Source.[Id] AND Target.[Code] = Source.[Code]".
        foreach (var whereMappingsStaging in executionMappings.WhereMappingsStaging)
        {
          var sourceColumn = DatabaseCommands.ReplaceNotAllowedAt(whereMappingsStaging.Key);
          var matchClause = GetMatchClause(sourceTableColumns, whereMappingsStaging.Value, sourceColumn);
          if (!string.IsNullOrEmpty(clause))
          {
            clause += " AND ";
          }

          clause += matchClause;
        }
      }
      else
      {
        // A non-blank override clause is expanded by GetCustomClauseBulkStatement against the
        // external columns, with "[" as the quote, and it fully replaces the mapped predicates.
        clause = executionMappings.GetCustomClauseBulkStatement(overrideMatchClause, destination.ExternalColumns, true, "[", false);
      }

      return clause;
    }

    private static string GetUpdateClause(DatabaseDestination destination)
    {
      var clause = string.Empty;
      // Each update mapping gives one "Target.[dest] = Source.[src]" assignment, and the
      // assignments are joined with commas. With no update mappings, the result is an empty
      // string.
      foreach (var updateMappingsStaging in destination.ExecutionMappings.UpdateMappingsStaging)
      {
        var sourceColumn = DatabaseCommands.ReplaceNotAllowedAt(updateMappingsStaging.Key);
        var setClauseAssignment = GetMatchClauseAssignment(updateMappingsStaging.Value, sourceColumn);
        if (!string.IsNullOrEmpty(clause))
        {
          clause += ",";
        }

        clause += setClauseAssignment;
      }

      return clause;
    }

    private static string EscapeLiteral(string value)
    {
      // Doubling single quotes lets a name sit inside a SQL string literal; O'Brien becomes
      // O''Brien.
      return value.Replace("'", "''");
    }

    private static object[] EscapeLiterals(string[] values)
    {
      // The result is an object array so each escaped part fills one string.Format placeholder in
      // order, and parts beyond the highest placeholder are ignored.
      var escaped = new object[values.Length];
      for (var i = 0; i < values.Length; i++)
      {
        escaped[i] = EscapeLiteral(values[i]);
      }
      return escaped;
    }
  }
}
