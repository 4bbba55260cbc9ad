/*
 * Feeds SSIS pipeline buffers to an Informix IfxBulkCopy by acting as the IDataReader that
 * WriteToServer pulls rows from. A producer queues QueueBuffer objects on the shared BufferQueue
 * and signals EventRead. Read, on the writer's thread, waits on that event, takes buffers one at a
 * time and steps through their rows, while the column accessors read the current row through
 * lineage-mapped buffer indexes. The InformixWriterParameters struct and the destination component
 * must be set before _Init runs, because _Init reads both. Process drives the bulk copy, reports
 * row counts and errors, and sets EventFinished when done.
 */
using System;
using System.Data;
using System.Collections;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using IsNullValue = System.DBNull;
using RxDestination = Res.InformixDestination;
using System.Data.Common;
using IBM.Data.Informix;

namespace WelreRio.SqlServer.SSIS
{
  using System.Threading;
  using System.Collections.Generic;

  internal class InformixDataWriter : IDisposable, IDataReader
  {
    /// <summary>
    /// Settings and synchronization objects shared with the destination component; read by _Init
    /// and Read.
    /// </summary>
    protected InformixWriterParameters m_parameters;
    protected PipelineComponentEx m_destinationComponent;
    protected IfxBulkCopy m_bulkCopy;
    /// <summary>
    /// Buffer whose rows Read is currently walking; null before the first Read and after
    /// EndProcess.
    /// </summary>
    private QueueBuffer bufferCurrent;
    /// <summary>
    /// Total rows across all buffers taken so far, added per buffer in Read and reset to zero by
    /// _Init.
    /// </summary>
    protected uint m_rowsProcessed;
    private int m_colCount;
    /// <summary>
    /// Maps each input column name to its ordinal for GetOrdinal and the name indexer.
    /// </summary>
    private Hashtable m_htName;
    private string[] m_colNames;
    private string[] m_identificationStrings;
    /// <summary>
    /// For each ordinal, the column's index in the pipeline buffer, found by lineage ID.
    /// </summary>
    protected int[] m_idxColumn;
    /// <summary>
    /// For each ordinal, the managed type reported to the bulk copy; _GetValue also uses it to
    /// choose string or byte-array conversion for blobs.
    /// </summary>
    protected Type[] m_typeCols;
    private bool[] _isByteArray;

    public InformixDataWriter()
    {
    }

    /// <summary>
    /// Releases only the bulk copy; the current pipeline buffer is released by EndProcess.
    /// </summary>
    public void Dispose() // implement IDisposable
    {
      if (m_bulkCopy != null)
      {
        m_bulkCopy.Dispose();
        m_bulkCopy = null;
      }
    }

    /// <summary>
    /// Builds one ordinal per input column, in input-collection order, and maps ordinal i to the
    /// name of the linked external metadata column, so each value goes to the database column its
    /// input is bound to. Throws when the input has no columns. Buffer indexes are filled only when
    /// the component has a buffer manager.
    /// </summary>
    protected void _Init()
    {
      bufferCurrent = null;
      m_rowsProcessed = 0;

      m_bulkCopy = new IfxBulkCopy(m_parameters.Connection);

      m_bulkCopy.DestinationTableName = m_parameters.DestinationTableName;
      // The timeout is applied only when one is configured; otherwise IfxBulkCopy keeps its own
      // default.
      if (m_parameters.BulkCopyTimeout != null)
        m_bulkCopy.BulkCopyTimeout = (int)m_parameters.BulkCopyTimeout;

      IDTSInput100 input = m_destinationComponent.ComponentMetaData.InputCollection[0];

      m_colCount = input.InputColumnCollection.Count;
      if (m_colCount == 0)
        throw new Exception(RxDestination.NoInputColumns);

      m_idxColumn = new int[m_colCount];
      m_typeCols = new Type[m_colCount];
      _isByteArray = new bool[m_colCount];

      m_htName = new Hashtable(m_colCount);

      m_colNames = new string[m_colCount];
      m_identificationStrings = new string[m_colCount];

      for (int i = 0; i < m_colCount; ++i)
      {
        IDTSInputColumn100 inputColumn = input.InputColumnCollection[i];

        m_htName.Add(inputColumn.Name, i);

        m_colNames[i] = inputColumn.Name;
        m_identificationStrings[i] = inputColumn.IdentificationString;

        string dbColName = input.ExternalMetadataColumnCollection.GetObjectByID(inputColumn.ExternalMetadataColumnID).Name;

        m_bulkCopy.AddMapping(i, dbColName);

        DataType dataType = inputColumn.DataType;

        bool isByteArray = false;
        // The buffer type is converted to one that fits a managed value, and the by-ref flag
        // saying whether it travels as a byte array is kept per column.
        DataType targetDataType = InformixDestination.ConvertBufferDataTypeToFitManaged(dataType, ref isByteArray);
        m_typeCols[i] = InformixDestination.BufferTypeToDataRecordType(targetDataType);
        _isByteArray[i] = isByteArray;

        if (m_destinationComponent.BufferManager != null)
          m_idxColumn[i] = m_destinationComponent.BufferManager.FindColumnByLineageID(input.Buffer, inputColumn.LineageID);
      }
    }

    public virtual void Process()
    {
      try
      {
        m_bulkCopy.WriteToServer(this);
      }
      catch (Exception ex)
      {
        // The writer runs on its own thread: the failure is fired as an error, which fails the
        // component, and the rest of the input is read through so the producer goes on.
        bool cancel;
        m_destinationComponent.ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, new object[] { Utils.GetExceptionMessage(ex, null) });
        while (Read()) { }
      }

      // Each row error the bulk copy collected becomes a warning; this runs whether or not
      // WriteToServer threw.
      foreach (var error in m_bulkCopy.Errors)
        m_destinationComponent.ErrorSupport.FireWarningWithArgs(-2147290364, error.ToString());

      {
        // Rows written are rows read minus bulk-copy errors: 1,000 rows taken from buffers with 3
        // errors reports 997.
        int rowsProcessed = (int)m_rowsProcessed - m_bulkCopy.Errors.Count;
        m_destinationComponent.ComponentMetaData.IncrementRowsWritten(rowsProcessed);
      }

      // Signals that the writer has finished; reached on both the normal and the failed path.
      m_parameters.EventFinished.Set();
    }

    /// <summary>
    /// Disposes the last buffer Read took, since Read only releases a buffer when it moves on to
    /// the next.
    /// </summary>
    public void EndProcess()
    {
      if (bufferCurrent != null)
      {
        bufferCurrent.Dispose();
        bufferCurrent = null;
      }
    }

    // called at the beginning of every row
    // false = no more rows
    public virtual bool Read()
    {
      bool done = true;

      // A new buffer is fetched only when there is none yet or the current one has run out of
      // rows; otherwise the row has just been advanced and Read returns true.
      if (bufferCurrent == null || !bufferCurrent.Buffer.NextRow())
      {
        // A buffer flagged as end of rowset is the last one, so once its rows are used up Read
        // reports no more rows without waiting.
        if (bufferCurrent != null && bufferCurrent.IsEndOfRowset)
          return false;

        // EventRead is cleared only while the queue is empty, checked under the queue lock, so it
        // is not cleared while buffers are still waiting.
        lock (m_parameters.BufferQueue)
        {
          if (m_parameters.BufferQueue.Count == 0)
            m_parameters.EventRead.Reset();  // ey! wait for more rows
        }

        m_parameters.EventRead.WaitOne();  // wait until there are rows

        // The previous buffer is disposed only after the wait, when a replacement is about to be
        // taken.
        if (bufferCurrent != null)
          bufferCurrent.Dispose();

        lock (m_parameters.BufferQueue)
        {
          bufferCurrent = (QueueBuffer)m_parameters.BufferQueue.Dequeue();
          // Moves to the first row of the new buffer so the accessors read valid data right away.
          bufferCurrent.Buffer.NextRow();

          // Read throttling, if ssis doesn't respect the autoevent properties
          if (m_parameters.BufferQueue.Count > 10)
          {
            // Works with hysteresis: more than 10 queued buffers clears EventAdvance and fewer
            // than 2 sets it, while counts from 2 to 10 leave it unchanged. For example, 11 left
            // after dequeuing clears it, and 1 left sets it.
            m_parameters.EventAdvance.Reset();
          }
          else if (m_parameters.BufferQueue.Count < 2)
          {
            m_parameters.EventAdvance.Set();
          }

        }

        uint rc = (uint)bufferCurrent.Buffer.RowCount;
        m_rowsProcessed += rc;
        // A buffer with no rows ends reading, even when it is not flagged end of rowset.
        done = rc != 0;
      }

      return done;
    }

    #region IDataRecord Members

    public bool IsClosed
    {
      get { return false; }
    }

    public void Close()
    {
    }

    public int Depth
    {
      get { return 0; }
    }

    public bool NextResult()
    {
      return false;
    }

    public DataTable GetSchemaTable()
    {
      return null;
    }

    public int RecordsAffected
    {
      get { return 0; }
    }

    public int FieldCount
    {
      get
      {
        return m_colCount;
      }
    }

    public string GetDataTypeName(int i)
    {
      CheckIndex(i);
      return m_typeCols[i].ToString();
    }

    public Type GetFieldType(int i)
    {
      CheckIndex(i);
      return m_typeCols[i];
    }

    public string GetName(int i)
    {
      CheckIndex(i);
      return m_colNames[i];
    }

    /// <summary>
    /// An unknown name gets null from the Hashtable, and unboxing null to int throws.
    /// </summary>
    public int GetOrdinal(string name)
    {
      return (int)m_htName[name];
    }

    public object GetValue(int i)
    {
      CheckIndex(i);
      return _GetValue(i);
    }

    /// <summary>
    /// Nulls are not reported here; _GetValue returns DBNull.Value for them instead.
    /// </summary>
    public bool IsDBNull(int i)
    {
      return false;
    }

    public object this[string name]
    {
      get
      {
        int idx = Convert.ToInt32(m_htName[name]);
        return _GetValue(idx);
      }
    }

    public object this[int i]
    {
      get
      {
        CheckIndex(i);
        return _GetValue(i);
      }
    }

    /// <summary>
    /// Reads the current row directly through the buffer index, without the CheckIndex bounds test.
    /// </summary>
    public virtual string GetString(int i)
    {
      return bufferCurrent.Buffer.GetString(m_idxColumn[i]);
    }

    public virtual decimal GetDecimal(int i)
    {
      return bufferCurrent.Buffer.GetDecimal(m_idxColumn[i]);
    }

    public bool GetBoolean(int i)
    {
      return false;
    }

    public byte GetByte(int i)
    {
      return 0;
    }

    public long GetBytes(int i, long dataOffset, byte[] buffer, int bufferOffset, int length)
    {
      return 0;
    }

    public char GetChar(int i)
    {
      return '0';
    }

    public long GetChars(int i, long dataOffset, char[] buffer, int bufferOffset, int length)
    {
      return 0;
    }

    public IDataReader GetData(int i)
    {
      return null;
    }

    public DateTime GetDateTime(int i)
    {
      return default(DateTime);
    }

    public double GetDouble(int i)
    {
      return 0;
    }

    public float GetFloat(int i)
    {
      return 0;
    }

    public Guid GetGuid(int i)
    {
      return Guid.Empty;
    }

    public Int16 GetInt16(int i)
    {
      return 0;
    }

    public Int32 GetInt32(int i)
    {
      return 0;
    }

    public Int64 GetInt64(int i)
    {
      return 0;
    }

    public int GetValues(object[] values)
    {
      return 0;
    }

    #endregion

    /// <summary>
    /// Valid ordinals run from 0 to FieldCount - 1; anything else throws ApplicationException.
    /// </summary>
    private void CheckIndex(int index)
    {
      if (index < 0 || index >= m_colCount)
        throw new ApplicationException(Res.DataAccess.Informix_DataReaderIndexOutOfRange);
    }

    /// <summary>
    /// Converts a value from its buffer column. A null value or a null blob becomes DBNull.Value. A
    /// non-null blob becomes a string or its full bytes, read from offset 0 for its whole length,
    /// depending on the column's managed type. Any other value is returned as the buffer gives it.
    /// </summary>
    protected virtual object _GetValue(int colIndex)
    {
      int idxCol = m_idxColumn[colIndex];
      object val = bufferCurrent.Buffer[idxCol];

      if (val == null)
        val = IsNullValue.Value;

      if (val is BlobColumn)
      {
        BlobColumn bc = (BlobColumn)val;
        if (bc.IsNull)
          val = IsNullValue.Value;
        else
        {
          if (m_typeCols[colIndex] == typeof(string))
          {
            val = bufferCurrent.Buffer.GetString(idxCol);
          }
          else if (m_typeCols[colIndex] == typeof(byte[]))
          {
            BlobColumn blobColumn = (BlobColumn) val;
            val = blobColumn.GetBlobData(0, (int) blobColumn.Length);
          }
        }

      }
      return val;
    }

    // CLASS ATTRIBUTES

    internal struct InformixWriterParameters
    {
      public DbConnection Connection;
      public string DestinationTableName;
      public int? BulkCopyTimeout;
      /// <summary>
      /// Set by the producer when buffers are queued and reset by Read when the queue runs dry; as
      /// a manual-reset event it stays signalled until Read clears it.
      /// </summary>
      public ManualResetEvent EventRead;
      /// <summary>
      /// Set by Process once the bulk copy is done.
      /// </summary>
      public AutoResetEvent EventFinished;
      /// <summary>
      /// Set and reset by Read according to queue length.
      /// </summary>
      public AutoResetEvent EventAdvance;
      /// <summary>
      /// Queue of QueueBuffer objects; every access in Read locks on it.
      /// </summary>
      public Queue BufferQueue;
      /// <summary>
      /// Used instead of the queue by InformixDatabaseWriter, which reads one buffer directly.
      /// </summary>
      public PipelineBuffer Buffer;
      public bool HasErrorOut;
      /// <summary>
      /// Maximum rows per WriteToServer pass in InformixDatabaseWriter; null means no limit.
      /// </summary>
      public int? BatchSize;
    }
  }
}
