/*
 * Feeds SSIS pipeline buffers that another thread puts on a shared queue into a DB2BulkCopy by
 * acting as the IDataReader that the bulk copy pulls rows from. m_parameters and
 * m_destinationComponent must be set before _Init, which builds the bulk copy and its column
 * mappings, and works out each column's type and buffer index from the component's first input.
 * Process then runs WriteToServer, which calls Read and the value getters. Read waits on
 * EventRead, dequeues under a lock on BufferQueue, and sets or resets EventAdvance according to
 * queue depth. Process sets EventFinished at the end, and EndProcess releases the last buffer
 * still held.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.Common;
using System.Threading;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;

namespace WelreRio.SqlServer.SSIS
{
    class DB2DataWriter : IDisposable, IDataReader
    {
        /// <summary>
        /// Settings and synchronisation objects shared with the thread that fills BufferQueue. Read
        /// locks BufferQueue around every access and waits on EventRead before each dequeue.
        /// EventFinished is set once Process ends.
        /// </summary>
        internal struct DB2WriterParameters
        {
            public DbConnection Connection;
            public string DestinationTableName;
            /// <summary>
            /// When null, the DB2BulkCopy keeps its own timeout, because _Init assigns the timeout
            /// only when a value is present.
            /// </summary>
            public int? BulkCopyTimeout;
            public ManualResetEvent EventRead;
            public AutoResetEvent EventFinished;
            public AutoResetEvent EventAdvance;
            public Queue BufferQueue;
            public PipelineBuffer Buffer;
            public bool HasErrorOut;
            public int? BatchSize;
        }

        protected DB2WriterParameters m_parameters;
        protected PipelineComponentEx m_destinationComponent;

        protected DB2BulkCopy m_bulkCopy;

        /// <summary>
        /// The buffer currently being read. It is null until the first Read dequeues one, and it is
        /// replaced on each later dequeue.
        /// </summary>
        private QueueBuffer queueBuffer;

        /// <summary>
        /// Grows by a buffer's whole RowCount at the moment the buffer is dequeued, not as each row
        /// is consumed.
        /// </summary>
        protected uint m_rowsProcessed;

        private int fieldCount;
        private Hashtable columnNameToOrdinal;
        private string[] columnNames;
        private string[] idColumns;
        /// <summary>
        /// Maps a reader ordinal (the position in the input column collection) to that column's
        /// index in the pipeline buffer. An entry stays 0 when no BufferManager exists.
        /// </summary>
        protected int[] m_idxColumn;
        protected Type[] m_typeCols;
        private bool[] m_typeColsConvCLR;

        public DB2DataWriter()
        {
        }

        /// <summary>
        /// Releases only the bulk copy; the queued buffer is released by EndProcess. Nulling the
        /// field makes a second call do nothing.
        /// </summary>
        public void Dispose()
        {
            if (m_bulkCopy != null)
            {
                m_bulkCopy.Dispose();
                m_bulkCopy = null;
            }
        }

        protected void _Init()
        {
            queueBuffer = null;
            m_rowsProcessed = 0;

            m_bulkCopy = new DB2BulkCopy(m_parameters.Connection);
            m_bulkCopy.DestinationTableName = m_parameters.DestinationTableName;
            if (m_parameters.BulkCopyTimeout != null)
                m_bulkCopy.BulkCopyTimeout = m_parameters.BulkCopyTimeout.Value;

            IDTSInput100 input = m_destinationComponent.ComponentMetaData.InputCollection[0];

            this.fieldCount = input.InputColumnCollection.Count;
            // A destination with no mapped input columns is rejected here, after the bulk copy has
            // already been created.
            if (this.fieldCount == 0)
                throw new Exception(Res.DB2Destination.NoInputColumns);

            this.m_idxColumn = new int[this.fieldCount];
            this.m_typeCols = new Type[this.fieldCount];
            this.m_typeColsConvCLR = new bool[this.fieldCount];

            this.columnNameToOrdinal = new Hashtable(fieldCount);
            this.columnNames = new string[fieldCount];
            this.idColumns = new string[fieldCount];

            // Initialize arguments for each mapped column
            for (int i = 0; i < fieldCount; i++)
            {
                IDTSInputColumn100 inputCol = input.InputColumnCollection[i];
                // Hashtable.Add throws if two input columns share a name.
                this.columnNameToOrdinal.Add(inputCol.Name, i);
                this.columnNames[i] = inputCol.Name;
                this.idColumns[i] = inputCol.IdentificationString;

                // Bulk-copy source ordinal i is the i-th input column, and its target is the name
                // of the linked external metadata column.
                m_bulkCopy.AddMapping(i, input.ExternalMetadataColumnCollection.GetObjectByID(inputCol.ExternalMetadataColumnID).Name);

                // Get column data type
                Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType tyInput = inputCol.DataType;
                bool convCLR = false;
                // convCLR is set when the buffer type has to be changed to one the managed data
                // record can carry, and the record type is taken from that adjusted type.
                Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType managedDataType = PipelineComponent.ConvertBufferDataTypeToFitManaged(tyInput, ref convCLR);
                this.m_typeCols[i] = PipelineComponent.BufferTypeToDataRecordType(managedDataType);
                this.m_typeColsConvCLR[i] = convCLR;

                // Find buffer column index
                if (m_destinationComponent.BufferManager != null)
                    m_idxColumn[i] = this.m_destinationComponent.BufferManager.FindColumnByLineageID(input.Buffer, inputCol.LineageID);
            }
        }

        public virtual void Process()
        {
            try
            {
                // WriteToServer keeps calling Read and GetValue on this reader until Read returns
                // false.
                m_bulkCopy.WriteToServer(this);
            }
            catch (Exception ex)
            {
                // The writer runs on its own thread: the failure is fired as an error, which fails
                // the component, and the rest of the input is read through so the producer goes on.
                bool cancel;
                m_destinationComponent.ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, new object[] { Utils.GetExceptionMessage(ex, null) });
                while (Read()) { }
            }

            // Post bulk copy warning messages to the pipeline
            foreach (object e in m_bulkCopy.Errors)
                m_destinationComponent.ErrorSupport.FireWarningWithArgs(-2147290364, new object[] { e.ToString() });

            // Rows written are the rows dequeued minus the rows the bulk copy reported as errors;
            // for example, 1000 dequeued rows with 3 errors report 997.
            ExtensionMethods.IncrementRowsWritten(
                m_destinationComponent.ComponentMetaData,
                (int)m_rowsProcessed - m_bulkCopy.Errors.Count);

            // Set on both the success path and the failure path, so whichever thread waits on it
            // is released either way.
            m_parameters.EventFinished.Set();
        }

        public void EndProcess()
        {
            if (queueBuffer != null)
            {
                queueBuffer.Dispose();
                queueBuffer = null;
            }
        }

        #region IDataReader Members

        public virtual bool Read()
        {
            bool result = true;

            // NextRow moving to another row in the current buffer leaves result true and skips the
            // queue entirely.
            if (queueBuffer == null || !queueBuffer.Buffer.NextRow())
            {
                if (queueBuffer != null &&
                    queueBuffer.IsEndOfRowset)
                    return false;

                // The event is cleared only when the queue is empty, so the wait below blocks
                // until the producer enqueues another buffer and signals again. If items are still
                // queued, the wait passes straight through. The check and the reset are locked, so
                // a buffer queued in between is not missed.
                lock (m_parameters.BufferQueue)
                {
                    if (m_parameters.BufferQueue.Count == 0)
                        m_parameters.EventRead.Reset();
                }

                m_parameters.EventRead.WaitOne();

                // The previous buffer is disposed only after the wait, so it stays valid while no
                // new buffer is available.
                if (queueBuffer != null)
                    queueBuffer.Dispose();

                lock (m_parameters.BufferQueue)
                {
                    queueBuffer = (QueueBuffer)m_parameters.BufferQueue.Dequeue();
                    // Places the new buffer on its first row before any value is read.
                    queueBuffer.Buffer.NextRow();

                    // The thresholds give hysteresis: more than 10 queued buffers reset
                    // EventAdvance, fewer than 2 set it, and a count from 2 to 10 leaves it as it
                    // was.
                    if (m_parameters.BufferQueue.Count > 10)
                        m_parameters.EventAdvance.Reset();
                    else if (m_parameters.BufferQueue.Count < 2)
                        m_parameters.EventAdvance.Set();
                }

                uint rows = (uint)queueBuffer.Buffer.RowCount;
                m_rowsProcessed += rows;

                // A dequeued buffer with no rows makes Read return false, which ends
                // WriteToServer's loop.
                result = (rows != 0);
            }

            return result;
        }

        #endregion

        #region IDataReader Members

        /// <summary>
        /// Fixed answers describe one open, flat result set with no schema table.
        /// </summary>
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

        #endregion

        #region IDataRecord Members

        public int FieldCount
        {
            get { return fieldCount; }
        }

        public string GetDataTypeName(int ordinal)
        {
            this.CheckOrdinal(ordinal);

            return this.m_typeCols[ordinal].ToString();
        }

        public Type GetFieldType(int ordinal)
        {
            this.CheckOrdinal(ordinal);

            return this.m_typeCols[ordinal];
        }

        public string GetName(int ordinal)
        {
            this.CheckOrdinal(ordinal);

            return columnNames[ordinal];
        }

        /// <summary>
        /// An unknown name throws: the Hashtable lookup yields null, and unboxing null to int
        /// fails.
        /// </summary>
        public int GetOrdinal(string name)
        {
            return (int)columnNameToOrdinal[name];
        }

        public object GetValue(int ordinal)
        {
            this.CheckOrdinal(ordinal);

            return this._GetValue(ordinal);
        }

        /// <summary>
        /// Nulls reach the bulk copy through GetValue, which turns them into DBNull.Value, rather
        /// than through this method.
        /// </summary>
        public bool IsDBNull(int ordinal)
        {
            return false;
        }

        public object this[string name]
        {
            get 
            {
                int ordinal = Convert.ToInt32(columnNameToOrdinal[name]);

                return this._GetValue(ordinal);
            }
        }

        public object this[int ordinal]
        {
            get 
            {
                this.CheckOrdinal(ordinal);

                return this._GetValue(ordinal);
            }
        }

        /// <summary>
        /// Reads straight from the buffer through the ordinal-to-buffer index map, without the
        /// range check that GetValue applies.
        /// </summary>
        public virtual string GetString(int ordinal)
        {
            return queueBuffer.Buffer.GetString(this.m_idxColumn[ordinal]);
        }

        public virtual decimal GetDecimal(int ordinal)
        {
            return queueBuffer.Buffer.GetDecimal(this.m_idxColumn[ordinal]);
        }

        public bool GetBoolean(int ordinal)
        {
            return false;
        }

        public byte GetByte(int ordinal)
        {
            return 0;
        }

        public long GetBytes(int ordinal, long fieldOffset, byte[] buffer, int bufferoffset, int length)
        {
            return 0;
        }

        public char GetChar(int ordinal)
        {
            return '0';
        }

        public long GetChars(int ordinal, long fieldoffset, char[] buffer, int bufferoffset, int length)
        {
            return 0;
        }

        public IDataReader GetData(int ordinal)
        {
            return null;
        }

        public DateTime GetDateTime(int ordinal)
        {
            return default(DateTime);
        }

        public double GetDouble(int ordinal)
        {
            return 0;
        }

        public float GetFloat(int ordinal)
        {
            return 0;
        }

        public Guid GetGuid(int ordinal)
        {
            return Guid.Empty;
        }

        public short GetInt16(int ordinal)
        {
            return 0;
        }

        public int GetInt32(int ordinal)
        {
            return 0;
        }

        public long GetInt64(int ordinal)
        {
            return 0;
        }

        public int GetValues(object[] values)
        {
            return 0;
        }

        #endregion

        #region Utility functions

        /// <summary>
        /// Valid ordinals run from 0 to fieldCount - 1; anything outside that range throws.
        /// </summary>
        private void CheckOrdinal(int ordinal)
        {
            if (ordinal < 0 || ordinal >= this.fieldCount)
                throw new ApplicationException("__E_BadColumnIndex");
        }

        #endregion

        /// <summary>
        /// A null buffer value becomes DBNull.Value. A BlobColumn is unwrapped according to the
        /// column's record type: text is read as a string, binary is read as a byte array, and a
        /// null blob becomes DBNull.Value.
        /// </summary>
        protected virtual object _GetValue(int ordinal)
        {
            int colIndex = this.m_idxColumn[ordinal];
            object value = queueBuffer.Buffer[colIndex];
            if (value == null)
                value = DBNull.Value;

            BlobColumn blob = value as BlobColumn;
            if (blob != null)
            {
                if (blob.IsNull)
                {
                    value = DBNull.Value;
                }
                else
                {
                    if (m_typeCols[ordinal] == typeof(string))
                    {
                        // Reads the whole text of the blob column through the buffer.
                        value = queueBuffer.Buffer.GetString(colIndex);
                    }
                    else if (m_typeCols[ordinal] == typeof(byte[]))
                    {
                        BlobColumn blobColumn = (BlobColumn)value;
                        // Reads the blob from offset 0 for its full Length, which is cast to int.
                        value = blobColumn.GetBlobData(0, (int)blobColumn.Length);
                    }
                }
            }

            return value;
        }

    }
}
