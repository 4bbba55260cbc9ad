/*
 * Checks and prepares the destination table for the component's configured action. GetColumnInfo
 * reaches the OLE DB provider's schema rowset through reflection on the connection and asks the
 * provider's IConvertType whether each mapped input column can be converted to its external column
 * type. GetOleDbTypeCode maps pipeline types to OLE DB codes, and GetDtsTypeFromDataRow maps
 * provider schema rows back to pipeline types, lengths, scales and code pages.
 * ManageDbTableStructure builds the desired column list, optionally overridden by a restrictions
 * recordset or DataSet, then creates the table or adds missing columns, on SQL Server only.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;

namespace WelreRio.SqlServer.SSIS
{
  public partial class DatabaseDestination : PipelineComponentEx, ITableNamesProvider
  {
    /// <summary>
    /// Returns true when every checked mapping passes, or when the provider offers no schema
    /// rowset, and false after at least one error has been fired. The schema object is read from
    /// non-public members of the connection through ReflectionHelper, so it depends on the member
    /// names held in PipelineResources.
    /// </summary>
    bool GetColumnInfo(object[] arrRestrictions, DatabaseDestinationMappings mappings)
    {
      // Starts at true and is only ever ANDed with check results, so a single failing mapping
      // makes the result false.
      var hasErrors = true;

      object db = ReflectionHelper.GetField(connection.GetType(), connection, PipelineResources.CONNECTION_ADO_OBJECT);
      object que = ReflectionHelper.CallPriv(db.GetType(), db, PipelineResources.METHOD_DBINFO, new object[] { });
      IDBSchemaRowset dbRowset = ReflectionHelper.GetPrivProp(que.GetType(), que, PipelineResources.PROPERTY_SCHEMA_ROWSET) as IDBSchemaRowset;
      // Without a schema rowset there is nothing to check against, so the method warns and reports
      // success rather than blocking validation.
      if (dbRowset == null)
      {
        componentHelper.FireWarning(Res.DatabaseDestination.NotSupportedTypeConvInfo);
        return true;
      }

      var g = OleDbSchemaGuid.Columns;
      IRowset pRowset = null;
      // Asks for the Columns schema rowset filtered by the caller's restriction values; their
      // count is passed explicitly. A negative HRESULT is a failure and goes to
      // OleDbBulkCopy.HandleError.
      var errorCode = dbRowset.GetRowset(IntPtr.Zero, ref g, arrRestrictions.Length, arrRestrictions, ref OleDbIdentifiers.IID_IRowset, 0, IntPtr.Zero, out pRowset);
      if (errorCode < 0)
        OleDbBulkCopy.HandleError(errorCode);

      var convert = pRowset as IConvertType;
      if (convert == null)
      {
        componentHelper.FireWarning(Res.DatabaseDestination.NotSupportedTypeConvInfo);
      }
      else
      {
        var input = ComponentMetaData.InputCollection[0];

        Dictionary<string, IDTSInputColumn100> inputColumns;
        Dictionary<string, IDTSExternalMetadataColumn100> externalMetadataColumns;
        GetInputColumns(input, out inputColumns, out externalMetadataColumns);

        // Each action checks only the mapping sets it uses: insert mappings for Insert, Upsert and
        // Merge; update mappings for Update, Upsert and Merge; match mappings for those three plus
        // Delete.
        if (Action == ActionTypes.Insert || Action == ActionTypes.Upsert || Action == ActionTypes.Merge)
          foreach (var item in mappings.InsertMappingsUI)
          {
            // Mapping values are input column names and keys are external column names; a name
            // missing from either dictionary throws KeyNotFoundException.
            var inputColumn = inputColumns[item.Value];
            var externalMetadataColumn = externalMetadataColumns[item.Key];
            // ValidateTypeConversion is called before the && test, so every mapping is still
            // checked and every error is fired after the first failure.
            hasErrors = ValidateTypeConversion(convert, Res.DatabaseDestination.InsertColumn, inputColumn, externalMetadataColumn) && hasErrors;
          }

        if (Action == ActionTypes.Update || Action == ActionTypes.Upsert || Action == ActionTypes.Merge)
          foreach (var item in mappings.UpdateMappingsUI)
          {
            var inputColumn = inputColumns[item.Value];
            var externalMetadataColumn = externalMetadataColumns[item.Key];
            hasErrors = ValidateTypeConversion(convert, Res.DatabaseDestination.UpdateColumn, inputColumn, externalMetadataColumn) && hasErrors;
          }

        if (Action == ActionTypes.Update || Action == ActionTypes.Upsert || Action == ActionTypes.Merge || Action == ActionTypes.Delete)
          foreach (var item in mappings.WhereMappingsUI)
          {
            var inputColumn = inputColumns[item.Value];
            var externalMetadataColumn = externalMetadataColumns[item.Key];
            hasErrors = ValidateTypeConversion(convert, Res.DatabaseDestination.MatchColumn, inputColumn, externalMetadataColumn) && hasErrors;
          }

        // The COM references are released in reverse order of acquisition; convert is the same
        // rowset viewed through another interface and is only released when the cast succeeded.
        Marshal.ReleaseComObject(convert);
      }
      Marshal.ReleaseComObject(pRowset);
      Marshal.ReleaseComObject(dbRowset);
      return hasErrors;
    }

    /// <summary>
    /// Returns true when the input column can feed the external column. Differing pipeline types
    /// are accepted if both map to the same known OLE DB code or the provider's CanConvert returns
    /// S_OK (0). Equal STR or TEXT types must also share a code page. For example, input DT_STR and
    /// external DT_TEXT both map to Char and pass without asking the provider.
    /// </summary>
    private bool ValidateTypeConversion(IConvertType convert, string keyword, IDTSInputColumn100 inputColumn, IDTSExternalMetadataColumn100 externalMetadataColumn)
    {
      if (inputColumn.DataType != externalMetadataColumn.DataType)
      {
        short toDataType = GetOleDbTypeCode(inputColumn.DataType);
        short fromDataType = GetOleDbTypeCode(externalMetadataColumn.DataType);
        // Unmapped types both come back as IUnknown, so two unknown types are not treated as
        // matching and fall through to the provider check.
        if (toDataType != (short)(OleDbType.IUnknown) && toDataType == fromDataType)
          return true;

        if (convert.CanConvert(toDataType, fromDataType, 0) == 0)
          return true;

        componentHelper.FireError(Res.DatabaseDestination.NotSupportedTypeConversion_5P
          , Res.DatabaseDestination.OLEDB
          , inputColumn.DataType
          , externalMetadataColumn.DataType
          , keyword
          , externalMetadataColumn.Name);
        return false;
      }

      // Only single-byte string types carry a code page, so equal types other than DT_STR or
      // DT_TEXT need no further check. For example, DT_STR with code page 1252 against DT_STR with
      // 1250 fires the code page error.
      if (inputColumn.DataType == DataType.DT_STR && externalMetadataColumn.DataType == DataType.DT_STR
        || inputColumn.DataType == DataType.DT_TEXT && externalMetadataColumn.DataType == DataType.DT_TEXT)
      {
        if (inputColumn.CodePage != externalMetadataColumn.CodePage)
        {
          componentHelper.FireError(Res.DatabaseDestination.NotSupportedCodePageConversion_4P, keyword, externalMetadataColumn.Name, inputColumn.CodePage, externalMetadataColumn.CodePage);
          return false;
        }
      }
      return true;
    }

    /// <summary>
    /// Maps a pipeline type to the OLE DB type code used with IConvertType. Several pipeline types
    /// share one code (TIMESTAMP and TIMESTAMP2, BYTES and IMAGE, STR and TEXT, WSTR and NTEXT),
    /// and any type not listed yields IUnknown.
    /// </summary>
    private static short GetOleDbTypeCode(DataType type)
    {
      short totype = (short)OleDbType.IUnknown;
      switch (type)
      {
        case DataType.DT_BOOL:
          totype = (short)OleDbType.Boolean;
          break;

        case DataType.DT_I1:
          totype = (short)(OleDbType.TinyInt);
          break;

        case DataType.DT_I2:
          totype = (short)(OleDbType.SmallInt);
          break;

        case DataType.DT_I4:
          totype = (short)(OleDbType.Integer);
          break;

        case DataType.DT_I8:
          totype = (short)(OleDbType.BigInt);
          break;

        case DataType.DT_UI1:
          totype = (short)(OleDbType.UnsignedTinyInt);
          break;

        case DataType.DT_UI2:
          totype = (short)(OleDbType.UnsignedSmallInt);
          break;

        case DataType.DT_UI4:
          totype = (short)(OleDbType.UnsignedInt);
          break;

        case DataType.DT_UI8:
          totype = (short)(OleDbType.UnsignedBigInt);
          break;

        case DataType.DT_R4:
          totype = (short)(OleDbType.Single);
          break;

        case DataType.DT_R8:
          totype = (short)(OleDbType.Double);
          break;

        case DataType.DT_CY:
          totype = (short)(OleDbType.Currency);
          break;

        case DataType.DT_DBDATE:
          totype = (short)(OleDbType.DBDate);
          break;

        case DataType.DT_DBTIME:
          totype = (short)(OleDbType.DBTime);
          break;

        case DataType.DT_DBTIMESTAMP:
        case DataType.DT_DBTIMESTAMP2:
          totype = (short)(OleDbType.DBTimeStamp);
          break;

        case DataType.DT_DBTIME2:
          // Raw codes are used here because OleDbType has no member for these types;
          // GetDtsTypeFromDataRow reads the same 145 and 146 back as DT_DBTIME2 and
          // DT_DBTIMESTAMPOFFSET.
          totype = 145;
          break;

        case DataType.DT_DBTIMESTAMPOFFSET:
          totype = 146;
          break;

        case DataType.DT_DATE:
          totype = (short)(OleDbType.Date);
          break;

        case DataType.DT_FILETIME:
          totype = (short)(OleDbType.Filetime);
          break;

        case DataType.DT_GUID:
          totype = (short)(OleDbType.Guid);
          break;

        case DataType.DT_BYTES:
        case DataType.DT_IMAGE:
          totype = (short)(OleDbType.Binary);
          break;

        case DataType.DT_TEXT:
        case DataType.DT_STR:
          totype = (short)(OleDbType.Char);
          break;

        case DataType.DT_WSTR:
        case DataType.DT_NTEXT:
          totype = (short)(OleDbType.WChar);
          break;

        case DataType.DT_NUMERIC:
          totype = (short)(OleDbType.Numeric);
          break;

        case DataType.DT_DECIMAL:
          totype = (short)(OleDbType.Decimal);
          break;

        default:
          break;
      }
      return totype;
    }

    /// <summary>
    /// Builds name-keyed lookups for GetColumnInfo. Only input columns linked to an external column
    /// (nonzero ExternalMetadataColumnID) are kept, while all external columns are kept. If two
    /// columns share a name, the later one overwrites the earlier.
    /// </summary>
    private void GetInputColumns(IDTSInput100 input, out Dictionary<string, IDTSInputColumn100> inputColumns, out Dictionary<string, IDTSExternalMetadataColumn100> externalMetadataColumns)
    {
      inputColumns = new Dictionary<string, IDTSInputColumn100>();
      externalMetadataColumns = new Dictionary<string, IDTSExternalMetadataColumn100>();
      IDTSInputColumnCollection100 inputColumnCollection = input.InputColumnCollection;
      IDTSExternalMetadataColumnCollection100 externalMetaDataColumnCollection = input.ExternalMetadataColumnCollection;
      {
        var columnCount = inputColumnCollection.Count;
        for (int index = 0; index < columnCount; index++)
        {
          IDTSInputColumn100 inputColumn = inputColumnCollection[index];
          if (inputColumn.ExternalMetadataColumnID != 0)
          {
            inputColumns[inputColumn.Name] = inputColumn;
          }
        }
      }
      {
        var columnCount = externalMetaDataColumnCollection.Count;
        for (int index = 0; index < columnCount; index++)
        {
          IDTSExternalMetadataColumn100 externalMetadataColumn = externalMetaDataColumnCollection[index];
          externalMetadataColumns[externalMetadataColumn.Name] = externalMetadataColumn;
        }
      }
    }

    /// <summary>
    /// Looks up the row in the restrictions table whose column-name field equals restrictionName
    /// and returns its value from columnName, taking the first match. Returns false with default(T)
    /// when that field or a matching row is absent; a stored value of another type makes the
    /// unboxing cast throw.
    /// </summary>
    static bool GetConstraint<T>(DataTable dtRestrictions, string restrictionName, string columnName, out T value)
    {
      if (dtRestrictions.Columns.Contains(columnName))
      {
        DataRow[] dr = dtRestrictions.Select(PipelineResources.SCHEMA_COLUMNNAME + "='" + restrictionName + "'");
        if (dr.Length > 0)
        {
          value = (T)dr[0][columnName];
          return true;
        }
      }
      value = default(T);
      return false;
    }

    /// <summary>
    /// Derives the pipeline type and its attributes for one schema row. When the row has a provider
    /// type column, that OLE DB type is mapped here; otherwise Utils.GetDtsTypeFromDataRow does the
    /// whole job.
    /// </summary>
    void GetDtsTypeFromDataRow(DataTable dtRestrictions, Dictionary<string, int> defaultCodePages, string columnName, DataRow dr, out DataType dtstype, out int length, out int precision, out int scale, out int codepage)
    {
      if (dr.Table.Columns.Contains(PipelineResources.SCHEMA_PROVIDERTYPE))
      {
        length = 0;
        precision = 0;
        scale = 0;
        codepage = 0;

        OleDbType oleDbType = (OleDbType)dr[PipelineResources.SCHEMA_PROVIDERTYPE];
        dtstype = DataType.DT_EMPTY;

        // Stays true for types whose length, precision, scale and code page come from
        // Utils.GetDtsTypeAttributesFromDataRow; it is cleared where this method sets those values
        // itself.
        bool convert = true;

        switch (oleDbType)
        {
          case OleDbType.Empty: dtstype = DataType.DT_EMPTY; break;
          case OleDbType.SmallInt: dtstype = DataType.DT_I2; break;
          case OleDbType.Integer: dtstype = DataType.DT_I4; break;
          case OleDbType.Single: dtstype = DataType.DT_R4; break;
          case OleDbType.Double: dtstype = DataType.DT_R8; break;
          case OleDbType.Currency: dtstype = DataType.DT_CY; break;
          case OleDbType.Date: dtstype = DataType.DT_DATE; break;
          case OleDbType.Boolean: dtstype = DataType.DT_BOOL; break;
          case OleDbType.Decimal: dtstype = DataType.DT_DECIMAL; break;
          case OleDbType.TinyInt: dtstype = DataType.DT_I1; break;
          case OleDbType.UnsignedTinyInt: dtstype = DataType.DT_UI1; break;
          case OleDbType.UnsignedSmallInt: dtstype = DataType.DT_UI2; break;
          case OleDbType.UnsignedInt: dtstype = DataType.DT_UI4; break;
          case OleDbType.BigInt: dtstype = DataType.DT_I8; break;
          case OleDbType.UnsignedBigInt: dtstype = DataType.DT_UI8; break;
          case OleDbType.Filetime: dtstype = DataType.DT_FILETIME; break;
          case OleDbType.Guid: dtstype = DataType.DT_GUID; break;
          case OleDbType.Binary:
          case OleDbType.VarBinary: dtstype = DataType.DT_BYTES; break;
          case OleDbType.LongVarBinary: dtstype = DataType.DT_IMAGE; break;
          case OleDbType.Char:
          case OleDbType.VarChar: dtstype = DataType.DT_STR; break;
          case OleDbType.LongVarChar: dtstype = DataType.DT_TEXT; break;
          case OleDbType.WChar:
          case OleDbType.VarWChar:
            object m;
            // A WChar column whose data source type in the restrictions equals 141 becomes
            // DT_NTEXT; otherwise it becomes DT_WSTR.
            if (GetConstraint(dtRestrictions, columnName, PipelineResources.SCHEMA_DATASOURCETYPE, out m))
            {
              if (Convert.ToInt16(m) == 141)
                dtstype = DataType.DT_NTEXT;
              else dtstype = DataType.DT_WSTR;
            }
            else
              dtstype = DataType.DT_WSTR;
            break;
          case OleDbType.LongVarWChar: dtstype = DataType.DT_NTEXT; break;
          case OleDbType.Numeric:
          case OleDbType.VarNumeric: dtstype = DataType.DT_NUMERIC; break;
          case OleDbType.DBDate: dtstype = DataType.DT_DBDATE; break;
          case OleDbType.DBTime: dtstype = DataType.DT_DBTIME; break;
          case OleDbType.DBTimeStamp:
            // The value in the SCHEMA_ALLOWSDBNULL column is used as the scale here. For example,
            // 7 gives DT_DBTIMESTAMP2 with scale 7, while 3 or less keeps DT_DBTIMESTAMP and lets
            // Utils fill the attributes.
            short earliestDateTime = Convert.ToInt16(dr[PipelineResources.SCHEMA_ALLOWSDBNULL]);
            if (earliestDateTime > 3)
            {
              scale = earliestDateTime;
              dtstype = DataType.DT_DBTIMESTAMP2;
              convert = false;
            }
            else
              dtstype = DataType.DT_DBTIMESTAMP;
            break;
          case OleDbType.Variant:
            object dbType;
            if (GetConstraint(dtRestrictions, columnName, PipelineResources.SCHEMA_DATASOURCETYPE, out dbType))
            {
              short code = Convert.ToInt16(dbType);
              // Variant columns are told apart by the data source type in the restrictions. Codes
              // 146 and 145 select the offset timestamp and time2 types, whose scale is read like
              // the timestamp case; anything else falls back to a 255-character DT_WSTR.
              if (code == 146)
              {
                dtstype = DataType.DT_DBTIMESTAMPOFFSET;
                scale = Convert.ToInt16(dr[PipelineResources.SCHEMA_ALLOWSDBNULL]);
              }
              else if (code == 145)
              {
                dtstype = DataType.DT_DBTIME2;
                scale = Convert.ToInt16(dr[PipelineResources.SCHEMA_ALLOWSDBNULL]);
              }
              else
              {
                dtstype = DataType.DT_WSTR;
                length = 255;
              }
            }
            else
            {
              dtstype = DataType.DT_WSTR;
              length = 255;
            }
            convert = false;
            break;
          // Types with no direct pipeline equivalent are carried as 255-character Unicode strings.
          case OleDbType.BSTR:
          case OleDbType.IDispatch:
          case OleDbType.Error:
          case OleDbType.IUnknown:
          case OleDbType.PropVariant:
            dtstype = DataType.DT_WSTR;
            length = 255;
            convert = false;
            break;
        }
        // OleDbType values not listed above leave DT_EMPTY here, and the Utils call may replace
        // the type as well as fill the attributes.
        if (convert)
          dtstype = Utils.GetDtsTypeAttributesFromDataRow(dr, dtstype, out length, out precision, out scale, out codepage);
        
        // Code page resolution is in three steps: a locale identifier from the restrictions, then
        // the caller's per-column default, then the component's DefaultCodePage. Either identifier
        // is turned into a culture, and that culture's ANSI code page is used.
        if (dtstype == DataType.DT_STR || dtstype == DataType.DT_TEXT)
        {
          int? getcodepage = null;
          int cp;
          if (GetConstraint(dtRestrictions, columnName, PipelineResources.SCHEMA_LCID, out cp))
            getcodepage = cp;
          else
          {
            int pdefaultCodePage;
            if (defaultCodePages.TryGetValue(columnName, out pdefaultCodePage))
              getcodepage = pdefaultCodePage;
          }

          if (getcodepage.HasValue)
          {
            var ci = new System.Globalization.CultureInfo(getcodepage.Value);
            codepage = ci.TextInfo.ANSICodePage;
          }
          else
            codepage = DefaultCodePage;
        }
      }
      else
        Utils.GetDtsTypeFromDataRow(dr, out dtstype, out length, out precision, out scale, out codepage);
    }

    /// <summary>
    /// These expose the component's shared thread events and work queue to code outside this class
    /// without making the fields themselves accessible.
    /// </summary>
    internal ManualResetEvent EventRead { get { return threadDoneEvent; } }
    internal AutoResetEvent EventFinished { get { return threadSignal1; } }
    internal AutoResetEvent EventAdvance { get { return threadSignal2; } }
    internal Queue BufferQueue { get { return workQueue; } }

    #region Manage Database Table Structure

    /// <summary>
    /// Nothing is created or altered for Delete. Creation runs before alteration, so a table
    /// created here is read back with all desired columns, and the alter step finds nothing
    /// missing.
    /// </summary>
    internal void ManageDbTableStructure(
      bool AllowCreateTable,
      bool AllowAlterTable,
      DataFlowTaskPlus.DynamicComponent.ListColumns Columns,
      object Restrictions)
    {
      var desiredColumns = BuildDesiredColumnList(Columns, Restrictions);

      if (Action != DatabaseDestination.ActionTypes.Delete)
      {
        if (AllowCreateTable)
          CreateMissingTableIfNeeded(desiredColumns);
        if (AllowAlterTable)
          AlterTableForMissingColumns(desiredColumns);
      }
    }

    /// <summary>
    /// Starts from the supplied output columns, then lets restriction rows override DataType and
    /// Length by exact, case-sensitive name. Each row must have at least three fields: name,
    /// DataType enum name and length; rows naming unknown columns are ignored.
    /// </summary>
    private List<RefreshColumn> BuildDesiredColumnList(DataFlowTaskPlus.DynamicComponent.ListColumns Columns, object Restrictions)
    {
      var desiredColumns = new List<RefreshColumn>();

      foreach (IDTSOutputColumn100 refreshColumn in Columns)
      {
        var column = new RefreshColumn();
        column.Name = refreshColumn.Name;
        column.DataType = refreshColumn.DataType;
        // A DT_WSTR column of length 250 is widened to 4000; other lengths are kept.
        column.Length = refreshColumn.DataType == DataType.DT_WSTR && refreshColumn.Length == 250 ? 4000 : refreshColumn.Length;
        column.Precision = refreshColumn.Precision;
        column.CodePage = refreshColumn.CodePage;
        column.Scale = refreshColumn.Scale;
        desiredColumns.Add(column);
      }

      if (Restrictions != null)
      {
        if (Restrictions is ADODB.Recordset)
        {
          var adoRecordSet = Restrictions as ADODB.Recordset;
          // Fewer than three fields means the override triple cannot be read, so the component
          // fails with the field count in the message.
          if (((ADODB._Recordset)adoRecordSet).Fields.Count < 3)
            throw new ApplicationException(string.Format(Res.DataFlowTaskPlus.InvalidParameter_4P, this.ComponentMetaData.Name, PipelineResources.DATACONVERSION_TYPES, PipelineResources.DATACONVERSION_RESTRICTIONS, ((ADODB._Recordset)adoRecordSet).Fields.Count));

          // A recordset with both BOF and EOF set is empty, so MoveFirst is only called when there
          // is at least one row to rewind to.
          if (!((ADODB._Recordset)adoRecordSet).BOF || !((ADODB._Recordset)adoRecordSet).EOF)
            ((ADODB._Recordset)adoRecordSet).MoveFirst();

          while (!((ADODB._Recordset)adoRecordSet).EOF)
          {
            var desiredColumn = desiredColumns.Find(delegate (RefreshColumn s) { return s.Name == (string)((ADODB._Recordset)adoRecordSet).Fields[0].Value; });
            if (desiredColumn != null)
            {
              // Enum.Parse throws on a name that is not a DataType member, and Convert.ToInt16
              // throws for lengths above 32767.
              desiredColumn.DataType = (DataType)Enum.Parse(typeof(DataType), Convert.ToString(((ADODB._Recordset)adoRecordSet).Fields[1].Value));
              desiredColumn.Length = Convert.ToInt16(((ADODB._Recordset)adoRecordSet).Fields[2].Value);
            }
            ((ADODB._Recordset)adoRecordSet).MoveNext();
          }
        }
        else if (Restrictions is DataSet)
        {
          var dataSet = Restrictions as DataSet;
          // Only the first table of the DataSet is read.
          var dataTable = dataSet.Tables[0];

          if (dataTable.Columns.Count < 3)
            throw new ApplicationException(string.Format(Res.DataFlowTaskPlus.InvalidParameter_4P, this.ComponentMetaData.Name, PipelineResources.DATACONVERSION_TYPES, PipelineResources.DATACONVERSION_RESTRICTIONS, dataTable.Columns.Count));

          int resultNumRows = dataTable.Rows.Count;
          for (int i = 0; i < resultNumRows; i++)
          {
            var row = dataTable.Rows[i];
            var desiredColumn = desiredColumns.Find(delegate (RefreshColumn s) { return s.Name == (string)row[0]; });
            if (desiredColumn != null)
            {
              desiredColumn.DataType = (DataType)Enum.Parse(typeof(DataType), Convert.ToString(row[1]));
              desiredColumn.Length = Convert.ToInt16(row[2]);
            }
          }
        }
      }
      return desiredColumns;
    }

    /// <summary>
    /// Runs only on SQL Server and issues a CREATE TABLE built from the desired columns when the
    /// table is absent. On other databases it throws even if the table already exists.
    /// </summary>
    private void CreateMissingTableIfNeeded(List<RefreshColumn> desiredColumns)
    {
      if (databaseRecognize.IsSqlServer)
      {
        if (!SqlServerCommands.CheckIfTableExists(connection, Table))
        {
          var sqlCreate = SqlServerCommands.BuildCreateTableStatement(Table, desiredColumns);
          DynamicLog?.Invoke(string.Format(Res.DatabaseDestination.ExecuteStatementMessage_1P, sqlCreate));
          using (var dbCommand = connection.CreateCommand())
          {
            dbCommand.CommandText = sqlCreate;
            dbCommand.ExecuteNonQuery();
          }
          DynamicLog?.Invoke(string.Format(Res.DatabaseDestination.CreatedTableMessage_2P, (object)Table));
        }
      }
      else
      {
        throw new Exception("Alter/Create Table: " + Res.DatabaseDestination.UnsupportedDatabase);
      }
    }

    /// <summary>
    /// Adds columns whose names, compared case-insensitively, are absent from the existing table;
    /// existing columns are never changed or removed. For example, desired Id and Name against an
    /// existing ID column adds only Name.
    /// </summary>
    private void AlterTableForMissingColumns(List<RefreshColumn> desiredColumns)
    {
      if (databaseRecognize.IsSqlServer)
      {
        var currentColumns = SqlServerCommands.GetTableColumns(connection, Table);
        var missingColumns = desiredColumns.Where(c => !currentColumns.Any(col => string.Equals(c.Name, col, StringComparison.OrdinalIgnoreCase))).ToList();

        if (missingColumns.Count > 0)
        {
          var sqlAlter = SqlServerCommands.BuildAlterTableStatement(this.Table, missingColumns);
          DynamicLog?.Invoke(string.Format(Res.DatabaseDestination.ExecuteStatementMessage_1P, sqlAlter));
          using (var dbCommand = connection.CreateCommand())
          {
            dbCommand.CommandText = sqlAlter;
            dbCommand.ExecuteNonQuery();
          }
          DynamicLog?.Invoke(string.Format(Res.DatabaseDestination.AlteredTableMessage_1P, (object)this.Table));
        }
      }
      else
      {
        throw new Exception("Alter/Create Table: " + Res.DatabaseDestination.UnsupportedDatabase);
      }
    }
    #endregion

  }
}
