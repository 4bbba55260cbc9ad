/*
 * Writes one SSIS pipeline buffer to an Informix table synchronously. It reuses the base writer's
 * column mapping but reads rows straight from that buffer instead of a queue. Init copies the
 * destination component's settings into the shared parameters and builds the mapping. Process then
 * runs the bulk copy, reports rows written and handles row errors as the input's error disposition
 * directs. An optional batch size caps the rows a single WriteToServer pass reads; Reset starts a
 * new batch, and NextRow tells whether the buffer still had rows.
 */
namespace WelreRio.SqlServer.SSIS
{
  using IBM.Data.Informix;
  using Microsoft.SqlServer.Dts.Pipeline;
  using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
  using System;
  using System.Text;

  internal sealed class InformixDatabaseWriter : InformixDataWriter, IIBMBatchWriter
  {
    int _batchRowsWritten;

    bool _nextRow;

    public InformixDatabaseWriter()
    {
    }

    /// <summary>
    /// Must run before Process, because it fills every parameter that _Init and Read depend on. The
    /// queue and events are copied as well, though this class's Read never touches them.
    /// </summary>
    public void Init(DatabaseDestination destinationComponent, PipelineBuffer buffer, string destinationTableName, int? batchSize = null)
    {
      m_destinationComponent = destinationComponent;
      m_parameters.Connection = destinationComponent.Connection;
      m_parameters.DestinationTableName = destinationTableName;
      m_parameters.BulkCopyTimeout = destinationComponent.Timeout;
      m_parameters.Buffer = buffer;
      m_parameters.EventRead = destinationComponent.EventRead;
      m_parameters.EventFinished = destinationComponent.EventFinished;
      m_parameters.EventAdvance = destinationComponent.EventAdvance;
      m_parameters.BufferQueue = destinationComponent.BufferQueue;
      m_parameters.HasErrorOut = true;
      m_parameters.BatchSize = batchSize;

      this._Init();
    }

    /// <summary>
    /// Errors are handled only after the whole WriteToServer pass. The buffer reference is dropped
    /// afterwards, so Init must run again before this writer reads more rows.
    /// </summary>
    public override void Process()
    {
      m_bulkCopy.WriteToServer(this);

      int rowsProcessed = (int)this.m_rowsProcessed - this.m_bulkCopy.Errors.Count;

      this.m_destinationComponent.ComponentMetaData.IncrementRowsWritten(rowsProcessed);
      
      // at this point, we need to report any errors
      _DealWithErrors(m_parameters.Buffer);

      m_parameters.Buffer = null;
    }

    public override bool Read()
    {
      // Checked before NextRow, so a full batch leaves the buffer on its last written row and the
      // next batch continues after it. With BatchSize 500 and 1,200 rows, passes read 500, 500 and
      // 200, with Reset called between them.
      if (m_parameters.BatchSize != null && _batchRowsWritten >= m_parameters.BatchSize)
        return false;

      if ((_nextRow = m_parameters.Buffer.NextRow()))
      {
        this.m_rowsProcessed++;
        _batchRowsWritten++;
      }
      else
      {
        return false;
      }
      return true;
    }

    public void Reset()
    {
      _batchRowsWritten = 0;
    }

    public int BatchRowsWritten
    {
      get { return _batchRowsWritten; }
    }

    /// <summary>
    /// False once a Read found the buffer exhausted, which separates a batch that ended by size
    /// from the end of the data.
    /// </summary>
    public bool NextRow
    {
      get { return this._nextRow; }
    }

    public override string GetString(int i)
    {
      return m_parameters.Buffer.GetString(m_idxColumn[i]);
    }

    public override decimal GetDecimal(int i)
    {
      return m_parameters.Buffer.GetDecimal(m_idxColumn[i]);
    }

    /// <summary>
    /// Same conversion as the base class, applied to the current row of the single buffer.
    /// </summary>
    protected override object _GetValue(int colIndex)
    {
      int idxCol = m_idxColumn[colIndex];
      object val = m_parameters.Buffer[idxCol];

      if (val == null)
        val = System.DBNull.Value;

      if (val is BlobColumn)
      {
        BlobColumn bc = (BlobColumn)val;
        if (bc.IsNull)
          val = DBNull.Value;
        else
        {
          if (m_typeCols[colIndex] == typeof(string))
          {
            val = m_parameters.Buffer.GetString(idxCol);
          }
          else if (m_typeCols[colIndex] == typeof(byte[]))
          {
            BlobColumn blobColumn = (BlobColumn)val;
            val = blobColumn.GetBlobData(0, (int)blobColumn.Length);
          }
        }
      }

      return val;
    }

    /// <summary>
    /// When there are no errors or the disposition is ignore, nothing happens. Fail-component
    /// throws one exception listing every error with a 1-based row number, so RowNumber 0 prints as
    /// Row# 1. Any other disposition redirects each failed row to the error output.
    /// </summary>
    private void _DealWithErrors(PipelineBuffer buffer)
    {
      IDTSInput100 input = m_destinationComponent.ComponentMetaData.InputCollection[0];
      IDTSOutput100 output = m_destinationComponent.ComponentMetaData.OutputCollection[0];

      if (m_bulkCopy.Errors.Count == 0 || input.ErrorRowDisposition == DTSRowDisposition.RD_IgnoreFailure)
        return;

      if (input.ErrorRowDisposition == DTSRowDisposition.RD_FailComponent)
      {
        StringBuilder sbErrors = new StringBuilder();
        foreach (IfxError error in m_bulkCopy.Errors)
        {
          sbErrors.Append(Environment.NewLine).Append(string.Format("Row# {0}; ", error.RowNumber + 1)).Append(error);
        } ;

        throw new Exception(sbErrors.ToString());
      }

      int ErrorDescColumnIndex = -1;

      // If the error output has no error-description column, the lookup fails, the index stays -1,
      // and rows are redirected without a message.
      try
      {
        ErrorDescColumnIndex = m_destinationComponent.BufferManager.FindColumnByLineageID(input.Buffer, output.OutputColumnCollection[Res.Database.ErrorDescColumn].LineageID);
      }
      catch (Exception)
      {
      }

      foreach (IfxError error in m_bulkCopy.Errors)
      {
        // The error row number is zero-based and is used as the buffer row index.
        buffer.CurrentRow = error.RowNumber;
        if (ErrorDescColumnIndex != -1)
        {
          // Trailing line feeds, then carriage returns, are trimmed, so a message ending in CR LF
          // is stored without either.
          buffer[ErrorDescColumnIndex] = error.Message.TrimEnd('\n').TrimEnd('\r');
        }
        buffer.DirectErrorRow(output.ID, _fit(error.NativeError), -1);
      }
    }
    /// <summary>
    /// A native error code of 0 becomes -1, so a redirected row never carries 0 as its error code;
    /// other codes pass through unchanged.
    /// </summary>
    private static int _fit(int ErrorCode)
    {
      if (ErrorCode == 0)
        return -1;

      return ErrorCode;
    }

  }
}
