/*
 * Builds parameterised ODBC insert, update, delete, select and merge-style commands for a
 * DatabaseDestination component. Each command takes its connection, timeout, table name and column
 * mappings from that component. The temp update and delete entry points choose a builder from the
 * database kind that cmp.DatabaseRecognize.Odbc reports, and return null when no kind matches. The
 * plain builders quote each column with the character from OdbcBulkCopy.GetQuoteChar, use "?"
 * placeholders, and add one OdbcParameter per mapped column in mapping key order, so parameter
 * order must follow placeholder order. GetWhereList adds its key parameters to the command it
 * receives, after any parameters already there, and returns the WHERE text.
 */
using System;
using System.Data;
using System.Data.Odbc;
using System.Data.Common;

using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;

using sysDecq = System.Collections.Generic;

namespace WelreRio.SqlServer.SSIS
{
  internal static class OdbcCommands
  {
    #region DB2/SqlServer

    /// <summary>
    /// The checks run in a fixed order and the first true flag wins. SQL Server, Oracle, DB2 and
    /// IBM i DB2 share DatabaseCommands.SetupMergeUpdateCommand and differ only in its three
    /// boolean flags. Each result is cast with as, so a command that is not an OdbcCommand comes
    /// back as null, as does an unrecognised database.
    /// </summary>
    public static OdbcCommand SetupTempUpdateCommand(
      DatabaseDestination cmp)
    {
      DatabaseRecognize rec = cmp.DatabaseRecognize;

      if (rec.Odbc.IsSqlServer)
      {
        return DatabaseCommands.SetupMergeUpdateCommand(cmp,
          true, false, true) as OdbcCommand;
      }
      else if (rec.Odbc.IsMySql)
      {
        return MySqlCommands.SetupTempUpdateCommand(cmp)
          as OdbcCommand;
      }
      else if (rec.Odbc.IsSybase)
      {
        return AseCommands.SetupMergeUpdateCommand(cmp)
         as OdbcCommand;
      }
      else if (rec.Odbc.IsPostgre)
      {
        return PostrgeDatabaseCommands.SetupTempUpdateCommand(cmp)
         as OdbcCommand;
      }
      else if (rec.Odbc.IsOracle)
      {
        return DatabaseCommands.SetupMergeUpdateCommand(cmp,
          false, false, false) as OdbcCommand;
      }
      else if (rec.Odbc.IsDB2)
      {
        return DatabaseCommands.SetupMergeUpdateCommand(cmp,
          true, false, false) as OdbcCommand;
      }
      else if (rec.Odbc.IsIBMiDB2)
      {
        return DatabaseCommands.SetupMergeUpdateCommand(cmp,
          false, true, false) as OdbcCommand;
      }
      return null;
    }

    /// <summary>
    /// This mirrors SetupTempUpdateCommand with the same flag sets, except that Oracle uses
    /// OracleCommands and Sybase uses AseCommands.SetupTempDeleteCommand.
    /// </summary>
    public static OdbcCommand SetupTempDeleteCommand(
      DatabaseDestination cmp)
    {
      DatabaseRecognize rec = cmp.DatabaseRecognize;

      if (rec.Odbc.IsSqlServer)
      {
        return DatabaseCommands.SetupMergeDeleteCommand(cmp,
          true, false, true) as OdbcCommand;
      }
      else if (rec.Odbc.IsMySql)
      {
        return MySqlCommands.SetupTempDeleteCommand(cmp)
          as OdbcCommand;
      }
      else if (rec.Odbc.IsSybase)
      {
        return AseCommands.SetupTempDeleteCommand(cmp)
          as OdbcCommand;
      }
      else if (rec.Odbc.IsPostgre)
      {
        return PostrgeDatabaseCommands.SetupTempDeleteCommand(cmp)
          as OdbcCommand;
      }
      else if (rec.Odbc.IsOracle)
      {
        return OracleCommands.SetupMergeDeleteCommand(cmp)
          as OdbcCommand;
      }
      else if (rec.Odbc.IsDB2)
      {
        return DatabaseCommands.SetupMergeDeleteCommand(cmp,
          true, false, false) as OdbcCommand;
      }
      else if (rec.Odbc.IsIBMiDB2)
      {
        return DatabaseCommands.SetupMergeDeleteCommand(cmp,
          false, true, false) as OdbcCommand;
      }
      return null;
    }

    /// <summary>
    /// fieldList and valueList grow in step with the parameters. With quote character " and
    /// mappings for A and B, the text becomes insert into T ("A", "B") values (?, ?), split across
    /// lines, and parameter 0 feeds A.
    /// </summary>
    public static OdbcCommand SetupInsertCommand(DatabaseDestination cmp)
    {
      string fieldList = string.Empty;
      string valueList = string.Empty;

      OdbcConnection conn = cmp.Connection as OdbcConnection;

      // setup command
      OdbcCommand zcmd = new OdbcCommand();
      zcmd.Connection = conn;
      zcmd.CommandTimeout = cmp.Timeout;

      string qch = WelreRio.ODBC.OdbcBulkCopy.GetQuoteChar(
        cmp.Connection as OdbcConnection);

      IDTSInput100 input = cmp.ComponentMetaData.InputCollection[0];
      // Each key is an external column name, and its value is the key used to index
      // InputColumnCollection.
      sysDecq.IDictionary<string, string> irex = cmp.ExecutionMappings.InsertMappingsExec;

      // create parameters and fields
      foreach (string columnName in irex.Keys)
      {
        IDTSExternalMetadataColumn100 emCol = input.ExternalMetadataColumnCollection[columnName];
        string icolIdx = irex[columnName];
        IDTSInputColumn100 icol = input.InputColumnCollection[icolIdx];
        OdbcParameter parm = CreateOdbcParameter(cmp.DatabaseRecognize, 
          emCol, icol);
        zcmd.Parameters.Add(parm);

        if (!string.IsNullOrEmpty(fieldList))
        {
          fieldList += ",\r\n";
          valueList += ",\r\n";
        }
        fieldList += string.Format("{0}{1}{0}", qch, columnName);
        valueList += "?";
      }

      // insert command
      zcmd.CommandType = CommandType.Text;
      zcmd.CommandText = string.Format(
        "insert into {0} \r\n({1}) \r\nvalues ({2})",
        cmp.Table, fieldList, valueList);

      return zcmd;
    }

    /// <summary>
    /// The SET parameters are added first and GetWhereList then appends the WHERE parameters to the
    /// same command, which matches the left-to-right order of the "?" placeholders.
    /// </summary>
    public static OdbcCommand SetupUpdateCommand(DatabaseDestination cmp,
        bool isdb2)
    {
      string fieldList = string.Empty;

      OdbcConnection conn = cmp.Connection as OdbcConnection;

      // setup command
      OdbcCommand zcmd = new OdbcCommand();
      zcmd.Connection = conn;
      zcmd.CommandTimeout = cmp.Timeout;

      string qch = WelreRio.ODBC.OdbcBulkCopy.GetQuoteChar(
        cmp.Connection as OdbcConnection);

      IDTSInput100 input = cmp.ComponentMetaData.InputCollection[0];
      sysDecq.IDictionary<string, string> irex = cmp.ExecutionMappings.UpdateMappingsExec;

      // create fields
      foreach (string columnName in irex.Keys)
      {
        IDTSExternalMetadataColumn100 emCol = input.ExternalMetadataColumnCollection[columnName];
        string icolIdx = irex[columnName];
        IDTSInputColumn100 icol = input.InputColumnCollection[icolIdx];
        OdbcParameter parm = CreateOdbcParameter(cmp.DatabaseRecognize, 
          emCol, icol);
        zcmd.Parameters.Add(parm);

        // With quote character " and column Price, this yields "Price" = ?.
        string fni = CreateMatchClause(qch, qch, columnName);

        if (!string.IsNullOrEmpty(fieldList))
        {
          fieldList += ",\r\n";
        }
        fieldList += fni;
      }

      // update command
      zcmd.CommandType = CommandType.Text;
      zcmd.CommandText = string.Format(
        "update {0} set \r\n{1} \r\nwhere {2}",
        cmp.Table, fieldList, OdbcCommands.GetWhereList(
        cmp, zcmd, qch, isdb2, string.Empty));

      return zcmd;
    }

    /// <summary>
    /// Only the WHERE parameters added by GetWhereList are bound here.
    /// </summary>
    public static OdbcCommand SetupDeleteCommand(DatabaseDestination cmp,
      bool isdb2)
    {
      OdbcConnection conn = cmp.Connection as OdbcConnection;

      // setup command
      OdbcCommand zcmd = new OdbcCommand();
      zcmd.Connection = conn;
      zcmd.CommandTimeout = cmp.Timeout;

      string qch = WelreRio.ODBC.OdbcBulkCopy.GetQuoteChar(
        cmp.Connection as OdbcConnection);

      // delete command
      zcmd.CommandType = CommandType.Text;
      zcmd.CommandText = string.Format(
        "delete from {0} \r\nwhere {1}",
        cmp.Table, OdbcCommands.GetWhereList(
        cmp, zcmd, qch, isdb2, string.Empty));

      return zcmd;
    }

    // Select
    public static OdbcCommand SetupSelectCommand(DatabaseDestination cmp,
      bool isdb2)
    {
      // Only the key parameters from GetWhereList are bound, and every column is selected.
      OdbcConnection conn = cmp.Connection as OdbcConnection;

      // Select COMMAND
      OdbcCommand zcmd = new OdbcCommand();
      zcmd.Connection = conn;
      zcmd.CommandTimeout = cmp.Timeout;

      string qch = WelreRio.ODBC.OdbcBulkCopy.GetQuoteChar(
        cmp.Connection as OdbcConnection);

      // SELECT command
      zcmd.CommandType = CommandType.Text;
      zcmd.CommandText = string.Format(
        "select * from {0} \r\nwhere {1}",
        cmp.Table, OdbcCommands.GetWhereList(
        cmp, zcmd, qch, isdb2, string.Empty));

      return zcmd;
    }

    /// <summary>
    /// byte[] maps to VarBinary, Guid maps to UniqueIdentifier, and DateTimeOffset is sent as
    /// VarChar text. Every other type goes through DbUtils.GetOdbcType on its TypeCode.
    /// </summary>
    private static OdbcType GetOdbcInsertParameterType(Type clrType)
    {
      OdbcType oType;

      if (clrType == typeof(byte[]))
      {
        oType = OdbcType.VarBinary;
      }
      else if (clrType == typeof(Guid))
      {
        oType = OdbcType.UniqueIdentifier;
      }
      else if (clrType == typeof(DateTimeOffset))
      {
        oType = OdbcType.VarChar;
      }
      else
      {
        oType = DbUtils.GetOdbcType(Type.GetTypeCode(clrType));
      }
      return oType;
    }

    /// <summary>
    /// The result is null for any database other than SQL Server and Sybase, and GetWhereList
    /// passes that null on to DbUtils.ShouldUseLike.
    /// </summary>
    public static sysDecq.Dictionary<string, string> 
      GetColumnTypes(DatabaseDestination cmp, 
      OdbcConnection conn)
    {
      DatabaseRecognize rec = cmp.DatabaseRecognize;

      if (rec.Odbc.IsSqlServer)
      {
        return SqlServerCommands.GetColumnTypes(conn, cmp.Table);
      }
      else if (rec.Odbc.IsSybase)
      {
        return AseCommands.GetColumnTypes(conn, cmp.Table);
      }
      return null;
    }

    // Create parameter
    public static OdbcParameter CreateOdbcParameter(
      DatabaseRecognize rec,
      IDTSExternalMetadataColumn100 emCol, IDTSInputColumn100 icol)
    {
      // create parameter
      Type parameterType = rec.Odbc.IsTeradata ? DatabaseDestination.TdBufferTypeToDataRecordType(icol.DataType) :
        DatabaseDestination.BufferTypeToDataRecordType(icol.DataType);
      OdbcParameter parm;

      OdbcType odbcType;

      // On Sybase a decimal whose external column has scale 0 is bound as BigInt instead of the
      // usual decimal mapping.
      if (rec.Odbc.IsSybase)
      {
        if (parameterType == typeof(decimal) &&
          emCol.Scale == 0)
        {
          odbcType = OdbcType.BigInt;
        }
        else
        {
          odbcType = GetOdbcInsertParameterType(parameterType);
        }
      }
      else
      {
        odbcType = GetOdbcInsertParameterType(parameterType);
      }

      // The parameter is named after the input column and sized from the input column length, not
      // the external one.
      parm = new OdbcParameter(icol.Name, 
        odbcType, icol.Length);
      parm.Precision = (byte)(icol.Precision);
      parm.Scale = (byte)icol.Scale;

      // These overrides replace the input column's precision and scale: timestamps and file times
      // get scale 3, DT_DATE gets scale 7, currency gets precision 19 and scale 4, and DT_DECIMAL
      // gets precision 29.
      switch (icol.DataType)
      {
        case DataType.DT_FILETIME:
        case DataType.DT_DBTIMESTAMP:
          {
            parm.Scale = (byte)3;
          }
          break;
        case DataType.DT_DATE:
          {
            parm.Scale = (byte)7;
          }
          break;
        case DataType.DT_CY:
          {
            parm.Precision = (byte)19;
            parm.Scale = (byte)4;
          }
          break;
        case DataType.DT_DECIMAL:
          {
            parm.Precision = (byte)29;
          }
          break;
      }
      return parm;
    }

    #endregion

    // Basic match clause
    private static string CreateMatchClause(string openQuote, 
      string closeQuote, string columnName)
    {
      // Both quotes are the same character in the callers here, so column Id becomes "Id" = ?.
      return string.Format(
        "{0}{2}{1} = ?", openQuote, closeQuote, columnName);
    }

    // Advanced match clause
    private static string CreateMatchClause(string openQuote,
      string closeQuote,
      sysDecq.Dictionary<string, string> columnTypes,
      string columnName,
      bool isdb2)
    {
      // For columns that DbUtils.ShouldUseLike selects, a null parameter turns the test into the
      // column compared with itself, through COALESCE.
      string matchParam =
          string.Format(DbUtils.ShouldUseLike(columnName, columnTypes) ?
            "{0}{2}{1} = COALESCE(?, {0}{2}{1})" : "{0}{2}{1} = ?", openQuote, closeQuote, columnName);
      if (isdb2)
      {
        matchParam = string.Format("{0} /*{1}{3}{2}*/", matchParam, openQuote, closeQuote, columnName);
      }
      return matchParam;
    }

    // Generate Where clause list
    public static string GetWhereList(DatabaseDestination cmp,
      OdbcCommand zcmd, string qch, bool isdb2 = false, string columnPrefix = "")
    {
      sysDecq.Dictionary<string, string> columnTypes = GetColumnTypes(
        cmp, cmp.Connection as OdbcConnection);

      IDTSInput100 input = cmp.ComponentMetaData.InputCollection[0];
      DatabaseDestinationMappings mappings = cmp.ExecutionMappings;

      string selectList = string.Empty;
      // A non-blank OverrideMatchClause switches to the custom clause path, and the mapping-based
      // clause is skipped.
      string matchClause = cmp.OverrideMatchClause;

      if (string.IsNullOrWhiteSpace(matchClause))
      {
        sysDecq.IDictionary<string, string> irex = mappings.WhereMappingsExec;

        // create parameters and fields
        foreach (string columnName in irex.Keys)
        {
          IDTSExternalMetadataColumn100 emCol = input.ExternalMetadataColumnCollection[columnName];
          string icolIdx = irex[columnName];
          IDTSInputColumn100 icol = input.InputColumnCollection[icolIdx];
          OdbcParameter parm = CreateOdbcParameter(cmp.DatabaseRecognize, 
            emCol, icol);
          zcmd.Parameters.Add(parm);
          // In DB2 mode every key column adds two identical consecutive parameters, so two key
          // columns produce four parameters.
          if (isdb2)
          {
            // db2 (upsert) needs two set of parameters: (1) source, (2) destination
            parm = CreateOdbcParameter(cmp.DatabaseRecognize, emCol, icol);
            zcmd.Parameters.Add(parm);
          }

          // Create match clause
          string sql = columnPrefix + CreateMatchClause(qch, qch,
            columnTypes, columnName, isdb2);

          // columnPrefix goes before each clause, so the prefix t. gives t."Id" = ?. The clauses
          // are joined with "and" on new lines.
          if (!string.IsNullOrEmpty(selectList))
          {
            selectList += " \r\nand ";
          }
          selectList += sql;
        }
      }
      else
      {
        // custom match clause
        sysDecq.List<string> columnNames, icolIdxs;
        // GetCustomClauseStatement returns the clause text and two parallel lists, the column
        // names and their input column keys. One parameter is added for each entry, in list order.
        selectList = mappings.GetCustomClauseStatement(matchClause,
          cmp.ExternalColumns, qch, "?", false, columnPrefix,
          out columnNames, out icolIdxs);
        for (int iColumn = 0; iColumn < columnNames.Count; iColumn++)
        {
          string columnName = columnNames[iColumn];
          IDTSExternalMetadataColumn100 emCol = input.ExternalMetadataColumnCollection[columnName];
          string icolIdx = icolIdxs[iColumn];
          IDTSInputColumn100 icol = input.InputColumnCollection[icolIdx];
          OdbcParameter parm = CreateOdbcParameter(cmp.DatabaseRecognize, 
            emCol, icol);
          zcmd.Parameters.Add(parm);
        }
      }
      return selectList;
    }
  }
}
