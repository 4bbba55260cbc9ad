/*
 * Writes SSIS pipeline buffer rows into an ODBC table, either in batches through OdbcBulkCopy or
 * one row at a time with a prepared parameterised INSERT. A derived class fills m_parameters and
 * calls _Init, which detects the driver kind, configures the bulk copier and its column mappings,
 * and builds m_cmd when the batch size is 1. Process calls InitBuffer and then picks the bulk or
 * the per-row path. Failed rows follow the input's ErrorRowDisposition: they are ignored, raised
 * as an exception, or redirected to the error output with a message in the error description
 * column when that column exists.
 */
using System;
using System.Data;
using System.Data.Odbc;
using System.Data.Common;
using System.Runtime.InteropServices;
using System.Text;
using System.Globalization;
using System.Threading;

using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using Microsoft.SqlServer.Dts.Pipeline;


namespace WelreRio.SqlServer.SSIS
{
  /// <summary>
  /// Writer for ODBC destination adapter.
  /// </summary>
  internal class OdbcDataWriter : ComponentDataReader, IDisposable
  {
    /// <summary>
    /// A derived writer fills these fields before it calls _Init.
    /// </summary>
    internal struct OdbcWriterParameters
    {
      public OdbcConnection Connection;
      public string DestinationTableName;
      public Int32 BatchSize;
      public Int32 BulkCopyTimeout;
      public Boolean UseBulkOperations;
      public Int32 CommandTimeout;
      public Boolean IdentityInsert;
      public Boolean ReplaceStartingAt;
    }
    protected OdbcWriterParameters m_parameters;

    protected WelreRio.ODBC.OdbcBulkCopy m_bulkCopy;

    /// <summary>
    /// Created only in row-by-row mode (batch size 1). It holds one parameter per input column, in
    /// input column order.
    /// </summary>
    private OdbcCommand m_cmd = null;

    /// <summary>
    /// Buffer index of the error description column, or -1 when that column is absent.
    /// </summary>
    protected int m_idxErrorDesc = -1;

    #region Constructor

    /// <summary>
    /// Constructor
    /// </summary>
    public OdbcDataWriter()
		{
		}

    #endregion
    #region Dispose

    /// <summary>
    /// Releases unmanaged and - optionally - managed resources
    /// </summary>
    protected override void _Dispose()
    {
      if (m_bulkCopy != null)
      {
        m_bulkCopy.Dispose();
        m_bulkCopy = null;
      }

      if (m_cmd != null)
      {
        m_cmd.Dispose();
        m_cmd = null;
      }

      m_idxErrorDesc = -1;
    }

    #endregion
    #region Public methods

    /// <summary>
    /// Prepare for a new buffer
    /// </summary>
    public override void InitBuffer(PipelineBuffer buffer)
    {
      base.InitBuffer(buffer);

      // Batch mode.
      if (m_batchSize > 1)
      {
        // Only the batch path hands the buffer to the bulk copier. The row path reads through the
        // base reader.
        m_bulkCopy.InitBuffer(buffer);
      }
    }

    /// <summary>
    /// Process data until end of buffer is reached.
    /// </summary>
    /// <param name="buffer">Current buffer</param>
    /// <returns>Number of written rows</returns>
    public virtual uint Process(PipelineBuffer buffer)
    {
      // Prepare for a new buffer
      InitBuffer(buffer);

      uint nRowsWritten;

      if (m_bulkCopy.BatchSize != 1)
      {
        // BULK COPY write
        nRowsWritten = this.m_bulkCopy.WriteToServer();
        // Error rows are subtracted from the count the bulk copier returns. For example, 1000 with
        // 3 error rows gives 997.
        nRowsWritten -= (uint)m_bulkCopy.ErrorRows.Count;
        if (m_bulkCopy.ErrorRows.Count > 0)
        {
          _HandleBulkErrorRows();
        }
      }
      else
      {
        // NON-BULK COPY WRITE
        nRowsWritten = this._WriteToServer();
      }

      return nRowsWritten;
    }

    // Process batch
    public Int32 ProcessBatch(PipelineBuffer buffer)
    {
      // Prepare for a new buffer
      InitBuffer(buffer);

      // Returns the bulk copier's result without the error-row handling that Process applies.
      return m_bulkCopy.WriteBatchToServer();
    }

    public Int32 BatchRowsRead
    {
      get
      {
        return m_bulkCopy.__GetRowsTotal();
      }
    }

    #endregion
    #region Private Methods

    /// <summary>
    /// Initialize writer.
    /// </summary>
    protected void _Init()
    {
      // The lowercased driver name is matched by prefix: tdodbc. marks Teradata, psqlodbc. marks
      // PostgreSQL, and sqlodbc. makes scale-0 decimals bind as BigInt further down.
      String driver = m_parameters.Connection.Driver.ToLower();
      m_isTeradata = driver.StartsWith("tdodbc.");
      m_isPostgre = driver.StartsWith("psqlodbc.");
      bool updateAsKey = driver.StartsWith("sqlodbc.");

      // Initialize columns
      this.InitColumns(this.m_destinationComponent);

      this.m_batchSize = this.m_parameters.BatchSize;

      string qch = WelreRio.ODBC.OdbcBulkCopy.GetQuoteChar(m_parameters.Connection);

      // Prepare ODBC writer
			m_bulkCopy = new WelreRio.ODBC.OdbcBulkCopy(
        this.m_parameters.Connection,
        this.m_parameters.IdentityInsert);
			m_bulkCopy.DestinationTableName = m_parameters.DestinationTableName;
      m_bulkCopy.BatchSize = m_parameters.BatchSize;
      m_bulkCopy.BulkCopyTimeout = m_parameters.BulkCopyTimeout;
      m_bulkCopy.UseBulkOperations = this.m_parameters.UseBulkOperations;
      // Errors raised by the bulk copier are turned into component warnings by m_bulkCopy_Errors.
      m_bulkCopy.Errors += new WelreRio.ODBC.OdbcBulkCopy.ErrorEventHandler(m_bulkCopy_Errors);

      // Initialize mappers
      this.m_bulkCopy.InitColumns(this.m_destinationComponent);

      // Setup non-bulk command
      if (this.m_batchSize == 1)
      {

        // setup command
        this.m_cmd = new OdbcCommand();
        this.m_cmd.Connection = m_parameters.Connection;
        this.m_cmd.CommandTimeout = m_parameters.CommandTimeout;
      }

      // setup destination table meta data
      string fieldList = string.Empty;
      string valueList = string.Empty;

      IDTSInput100 input = m_destinationComponent.ComponentMetaData.InputCollection[0];
      IDTSOutput100 output = m_destinationComponent.ComponentMetaData.OutputCollection[0];
      try
      {
        // Any exception from this lookup is swallowed and leaves m_idxErrorDesc at -1.
        m_idxErrorDesc =
          m_destinationComponent.BufferManager.FindColumnByLineageID(input.Buffer,
          output.OutputColumnCollection[ComponentHelper.Consts.ErrorDescriptionColumn].LineageID);
      }
      catch(Exception)
      { }

      WelreRio.ODBC.OdbcBulkCopy.ColumnMappingCollection mappings = m_bulkCopy.ColumnMappings;
      // Column i of the input maps to mapping i and, in row mode, to parameter i. _WriteToServer
      // depends on that positional match.
      for (int i = 0; i < this.m_cCol; ++i)
      {
        IDTSInputColumn100 iCol = input.InputColumnCollection[i];
        IDTSExternalMetadataColumn100 eCol = input.ExternalMetadataColumnCollection.
            GetObjectByID(iCol.ExternalMetadataColumnID);

        string columnName = eCol.Name;
        if (m_parameters.ReplaceStartingAt)
        {
          // The replaced name is used in both the bulk mapping and the INSERT text.
          columnName = DatabaseCommands.ReplaceNotAllowedAt(columnName);
        }

        // add to the column mapping
        mappings.Add(i, columnName);
        // In batch mode only the mappings are needed, so no SQL or parameters are built.
        if (this.m_batchSize > 1)
        {
          continue;
        }

        if (fieldList.Length > 0)
        {
          fieldList += ",\r\n";
          valueList += ",\r\n";
        }
        fieldList += string.Format("{0}{1}{0}", qch, columnName);
        valueList += "?";

        Type colType;
        // Time, text and ntext values are bound as strings, and dates are bound as strings on
        // Teradata only.
        switch (eCol.DataType)
        {
          case DataType.DT_DBTIME:
          case DataType.DT_DBTIME2:
          case DataType.DT_TEXT:
          case DataType.DT_NTEXT:
            colType = typeof(string);
            break;
          case DataType.DT_DBDATE:
            colType = this.m_isTeradata ? typeof(string) : BufferTypeToClrType(eCol);
            break;
          default:
            colType = BufferTypeToClrType(eCol);
            break;
        }

        OdbcType oType;
        if (colType == typeof(byte[]))
        {
          oType = OdbcType.VarBinary;
        }
        else if (colType == typeof(Guid))
        {
          oType = OdbcType.UniqueIdentifier;
        }
        else if (updateAsKey && colType == typeof(decimal)
          && eCol.Scale == 0)
        {
          oType = OdbcType.BigInt;
        }
        else
        {
          oType = DbUtils.GetOdbcType(Type.GetTypeCode(colType));
        }

        OdbcParameter parm;
        // DateTime parameters get size 23 and scale 3 instead of the column length.
        if (oType == OdbcType.DateTime)
        {
          parm = new OdbcParameter(columnName,
              oType, 23, ParameterDirection.Input, true,
              0, 3, columnName, DataRowVersion.Current, null);
        }
        else
        {
          // A negative external length is clamped to 0. On PostgreSQL the larger of the input and
          // external lengths is used.
          int len = Math.Max(eCol.Length, 0);
          if (this.m_isPostgre)
          {
            // story 35790
            len = Math.Max(iCol.Length, len);
          }
          parm = new OdbcParameter(columnName, oType, len);
        }
        this.m_cmd.Parameters.Add(parm);
      }

      if (this.m_batchSize > 1)
      {
        return;
      }

      // insert command
      this.m_cmd.CommandType = CommandType.Text;
      this.m_cmd.CommandText = string.Format(
          "insert into {0} \r\n({1}) \r\nvalues ({2})",
          m_parameters.DestinationTableName, fieldList, valueList);

    }

    /// <summary>
    /// Process buffer write to destination
    /// </summary>
    private uint _WriteToServer()
    {
      uint rowCount = 0;

      IDTSInput100 input = m_destinationComponent.ComponentMetaData.InputCollection[0];
      IDTSOutput100 output = m_destinationComponent.ComponentMetaData.OutputCollection[0];

      CultureInfo cultureToRestore = null;
      // For PostgreSQL the thread culture is switched to invariant while rows are written and
      // restored after the loop.
      if (m_isPostgre)
      {
        // for a dotnet datetime to reliably cast to a postgreSqldatetime
        // need the invariant culture or :
        // "ERROR:  C locale mismatch: -2629-01-01 00:00:00 would sort as -2629-01-01 00:00:00.000000 does."
        cultureToRestore = Thread.CurrentThread.CurrentCulture;
        Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
      }

      while (Read())  // Move to next buffer row (read from pipeline source)
      {
        // Set source data
        for (int i = 0; i < this.m_cCol; ++i)
        {
          // A null value is bound as DBNull.Value so the database receives SQL NULL.
          object val = GetValue(i) ?? DBNull.Value;
          this.m_cmd.Parameters[i].Value = val;
        }

        // Insert
        try
        {
          this.m_cmd.ExecuteNonQuery();
          ++rowCount;
        }
        catch (OdbcException ex)
        {
          // When rows are redirected, all ODBC error messages are joined with line breaks after
          // their trailing newline characters are trimmed. The first error's native code is sent
          // with the row. Under any other disposition except fail, the row is dropped and not
          // counted.
          if (input.ErrorRowDisposition == DTSRowDisposition.RD_RedirectRow)
          {
            if (this.m_idxErrorDesc != -1)
            {
              StringBuilder message = new StringBuilder();
              foreach(OdbcError errorDetail in ex.Errors)
              {
                if (message.Length > 0)
                  message.Append("\r\n");
                message.Append(errorDetail.Message.TrimEnd('\n').TrimEnd('\r'));
              }
              m_buffer[m_idxErrorDesc] = message.ToString();
            }

            m_buffer.DirectErrorRow(output.ID, _FixZeroErrorCode(ex.Errors[0].NativeError), -1);
          }
          else if (input.ErrorRowDisposition == DTSRowDisposition.RD_FailComponent)
          {
            throw;
          }
        }
      }

      if (m_isPostgre)
      {
        Thread.CurrentThread.CurrentCulture = cultureToRestore;
      }

      return rowCount;
    }

    protected void m_bulkCopy_Errors(object sender, WelreRio.ODBC.OdbcBulkCopy.ErrorEventArgs e)
    {
      // Each bulk copier error raises a warning that carries its message text.
      m_destinationComponent.ErrorSupport.FireWarningWithArgs(-2147290364, new object[] { e.Error.Message });
    }

    protected void _HandleBulkErrorRows()
    {
      IDTSInput100 input = m_destinationComponent.ComponentMetaData.InputCollection[0];
      IDTSOutput100 output = m_destinationComponent.ComponentMetaData.OutputCollection[0];

      if (input.ErrorRowDisposition == DTSRowDisposition.RD_IgnoreFailure)
      {
        return;
      }
      else if (input.ErrorRowDisposition == DTSRowDisposition.RD_FailComponent)
      {
        StringBuilder message = new StringBuilder();
        foreach (WelreRio.ODBC.OdbcBulkCopy.ErrorInfo error in m_bulkCopy.ErrorRows)
        {
          message.Append(System.Environment.NewLine);
          // Row numbers in the message are one-based, so error.Row 0 prints as "Row 1: ".
          message.Append(string.Format("Row {0}: ", error.Row + 1));
          message.Append(error);
        }

        throw new Exception(message.ToString());
      }

      // redirect error rows, process each error row using DirectErrorRow (the DirectRow implementation is not
      // meant to redirect error rows, but to copy valid data from one buffer to another. Calling DirectRow
      // to push an existing invalid data row into the error stream fails because we can't copy an error
      // row to an error row.
      // http://forums.microsoft.com/MSDN/ShowPost.aspx?PostID=261236&SiteID=1
      m_buffer.CurrentRow = 0;
      // The search only moves forward from row 0, so an error row behind the current position, or
      // past the end of the buffer, is not redirected.
      foreach (WelreRio.ODBC.OdbcBulkCopy.ErrorInfo error in m_bulkCopy.ErrorRows)
      {
        // find row
        do
        {
        } while (m_buffer.CurrentRow != error.Row && Read());

        if (m_buffer.CurrentRow == error.Row)
        {
          // populate error description in ErrorInfo output column, if available
          if (m_idxErrorDesc != -1)
          {
						m_buffer[m_idxErrorDesc] =
              error.Message.TrimEnd('\n').TrimEnd('\r');
          }

          m_buffer.DirectErrorRow(output.ID,
            _FixZeroErrorCode(error.NativeError), -1);
        }
      }
    }

    /// <summary>
    /// Get destination component column data type.
    /// </summary>
    /// <param name="column">External column.</param>
    /// <returns>The CLR data type that corresponds to the external column.</returns>
    private static Type BufferTypeToClrType(IDTSExternalMetadataColumn100 column)
    {
      bool convertTinyIntToBool = false;
      // The tiny-int-to-bool flag that the conversion sets is discarded here.
      return OdbcDestination.BufferTypeToDataRecordType(
        OdbcDestination.ConvertBufferDataTypeToFitManaged(
              column.DataType, ref convertTinyIntToBool));
    }

    #endregion
  }
}
