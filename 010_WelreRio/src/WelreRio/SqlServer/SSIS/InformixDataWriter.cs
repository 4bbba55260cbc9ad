using System;
using System.Data;
using System.Collections;
using System.Diagnostics;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using customui = Res.InformixDestination;

namespace WelreRio.SqlServer.SSIS
{
    //-------------------------------------------------------------------------------
    internal class InformixDataWriter : IDataReader
    //-------------------------------------------------------------------------------
    {
        /// <summary>
        /// Pipeline performance counter for rows written, passed to IncrementPipelinePerfCounter in
        /// Process.
        /// </summary>
        private const uint DTS_PIPELINE_CTR_ROWSWRITTEN = 103;

        InformixDestination m_destination;
        IfxBulkCopy m_bulkCopy;

        QueueBuffer m_input;
        uint m_rowsProcessed;

        int m_cCol;
        Hashtable m_htNameToIndex;
        String[] m_indexToName;
        String[] m_columnId;
        int[] m_idxColumn;
        Type[] m_typeCols;
        bool[] m_isLong;

        public InformixDataWriter()
        {
        }

        public void Dispose()
        {
            if (m_bulkCopy != null)
            {
                m_bulkCopy.Dispose();
                m_bulkCopy = null;
            }
        }

        /// <summary>
        /// Builds the column maps once per run: the local index i is both the IDataReader ordinal
        /// and the bulk-copy source ordinal, mapped to the external metadata column name.
        /// </summary>
        public void Init(InformixDestination destination)
        {
            m_destination = destination;
            m_input = null;
            m_rowsProcessed = 0;

            m_bulkCopy = new IfxBulkCopy(
                m_destination.Connection);
            m_bulkCopy.DestinationTableName = m_destination.Table;

            IDTSInput90 input = m_destination.ComponentMetaData.InputCollection[0];

            m_cCol = input.InputColumnCollection.Count;

            // A bulk copy with no columns cannot be mapped, so an input with zero columns stops
            // here.
            if (m_cCol == 0)
                throw new Exception(customui.NoInputColumns);

            m_idxColumn = new int[m_cCol];
            m_typeCols = new Type[m_cCol];
            m_isLong = new bool[m_cCol];

            m_htNameToIndex = new Hashtable(m_cCol);
            m_indexToName = new String[m_cCol];
            m_columnId = new String[m_cCol];

            for (int i = 0; i < m_cCol; i++)
            {
                IDTSInputColumn90 col = input.InputColumnCollection[i];
                m_htNameToIndex.Add(col.Name, i);
                m_indexToName[i] = col.Name;
                m_columnId[i] = col.IdentificationString;   // name in Out11.__LOB

                m_bulkCopy.AddMapping(i, input.ExternalMetadataColumnCollection.GetObjectByID(col.ExternalMetadataColumnID).Name); 

                DataType inputDT = col.DataType;
                bool isLong = false;

                DataType returnDT = InformixDestination.ConvertBufferDataTypeToFitManaged(inputDT, ref isLong);

                m_typeCols[i] = InformixDestination.BufferTypeToDataRecordType(returnDT);
                m_isLong[i] = isLong;

                // Without a buffer manager m_idxColumn stays all zero, so every column would read
                // buffer column 0.
                if(m_destination.BufferManager != null)
                    m_idxColumn[i] = m_destination.BufferManager.FindColumnByLineageID( input.Buffer, col.LineageID);
            }
        }

        /// <summary>
        /// Runs the bulk copy with this object as the row source; a failure of WriteToServer is fired
        /// as an error, and the Errors collection is reported as warnings.
        /// </summary>
        public void Process()
        {
            try
            {
                // time to move the data over to the server
                m_bulkCopy.WriteToServer(this);
            }
            catch (Exception ex)
            {
                // The writer runs on its own thread: the failure is fired as an error, which fails
                // the component, and the input is read through so the producer goes on.
                bool cancel;
                m_destination.ErrorSupport.FireErrorWithArgs(-1073548540, out cancel, new object[] { ex.Message });
                while (Read()) { }
            }

            // report any errors
            foreach (object oError in m_bulkCopy.Errors)
            {
                // Each rejected row is reported as a warning, so the package continues rather than
                // failing.
                m_destination.ErrorSupport.FireWarningWithArgs(-2147290364, oError.ToString());
            }

            // get the number of rows that were processed
            uint rowsProcessed = m_rowsProcessed - (uint)m_bulkCopy.Errors.Count;
            // increment the number of rows that were processed
            m_destination.ComponentMetaData.IncrementPipelinePerfCounter(DTS_PIPELINE_CTR_ROWSWRITTEN, rowsProcessed);

            // signal finish event
            m_destination.EventFinished.Set(); 
        }

        //-------------------------------------------------------
        // IDataReader methods required by IfxBulkCopy
        //-------------------------------------------------------
        public bool Read()
        {
            // Pulls the next row, blocking on the producer's queue when the current buffer is used
            // up. Returns false only after the buffer flagged end of rowset is exhausted.
            bool result = true;

            // if not end of rows, advance cursor. 
            // if no more rows, free buffer, get next buffer from pump.
            // if we know we are done, say so.
            // only go through this if the buffer is null, or we ran out of rows 
            // in the buffer.
            if ( m_input == null || 
                ! m_input.Buffer.NextRow())
            {
                // only exit if we got a null buffer and it was marked as the last one
                if ( (m_input != null) && m_input.IsEndOfRowset)
                    return false;

                // wait for a new buffer to become available
                lock (m_destination.BufferQueue)
                {
                    if (m_destination.BufferQueue.Count == 0)
                        m_destination.EventRead.Reset();
                }

                m_destination.EventRead.WaitOne();

                // release the buffer we are done with
                if (m_input != null)
                    m_input.Dispose();

                lock (m_destination.BufferQueue)
                {
                    m_input = (QueueBuffer)m_destination.BufferQueue.Dequeue();
                    // Moves to the first row of the new buffer; the row count is read afterwards
                    // and a zero count ends reading.
                    m_input.Buffer.NextRow();

                    // throttle the producer depending on how many buffers are waiting
                    if (m_destination.BufferQueue.Count > 10)
                        m_destination.EventAdvance.Reset();
                    else if (m_destination.BufferQueue.Count < 2)
                        m_destination.EventAdvance.Set();
                }

                // calc the number of rows processed
                uint rowCount = (uint)m_input.Buffer.RowCount;
                // Whole buffer row counts are added as buffers arrive, not per row read.
                m_rowsProcessed += rowCount;

                // there should always be rows in there
                result = rowCount != 0;
            }

            return result;
        }


        //-------------------------- IDataReader --------------------  implement minimal IDataReader methods to get it working
        public bool IsClosed { get { return false; } }   // IDataRecord.IsClosed
        /// <summary>
        /// Close is a no-op; buffers are released in Read and the bulk copy in Dispose.
        /// </summary>
        public void Close() { }

        public int Depth { get { return 0; } }

        public bool NextResult() { return false; }  // just one row set

        public DataTable GetSchemaTable() { return null; }

        public int RecordsAffected { get { return 0; } }    // indication of how many rows inserted,updated,deleted
                                                            // not valid for select statements

        // IDataRecord methods 
        public int FieldCount { get { return m_cCol; } }

        public string GetDataTypeName(int i) { _ColumnCheck(i); return m_typeCols[i].ToString(); }

        public Type GetFieldType(int i)
        {
            _ColumnCheck(i);

            return m_typeCols[i];
        }

        public string GetName(int i)
        {
            _ColumnCheck(i);

            return m_indexToName[i];
        }

        /// <summary>
        /// Unknown names give null from the Hashtable and the cast then throws
        /// NullReferenceException.
        /// </summary>
        public int GetOrdinal(string name)
        {
            return (int)m_htNameToIndex[name];
        }

        public object GetValue(int i)
        {
            _ColumnCheck(i);

            return _GetValue(i);
        }

        public bool IsDBNull(int i)
        {
            _ColumnCheck(i);

            // use index to locate the column in the buffer
            int bufferColIndex = m_idxColumn[i];

            // convert to bool
            return m_input.Buffer.IsNull(bufferColIndex) ||
                m_input.Buffer[bufferColIndex].Equals(System.DBNull.Value);
        }

        public Object this[String name]
        {
            get
            {
                // no casing required, no type conversions!!!

                int index = Convert.ToInt32(m_htNameToIndex[name]);
                return _GetValue(index);
            }
        }

        // i is the index in our local map
        public Object this[int i]
        {
            get
            {
                _ColumnCheck(i);

                return _GetValue(i);
            }
        }

        // these are documented to throw InvalidCastException if we don't want to convert to that format
        public string GetString(int i) { return m_input.Buffer.GetString( m_idxColumn[i]); }  // this is used to extract a column as a string, so we may get a type conversion !
        public decimal GetDecimal(int i) { return m_input.Buffer.GetDecimal (m_idxColumn[i]); } // this is used to extract a column as a decimal, we still may get a type conversion !
        /// <summary>
        /// These typed getters return fixed defaults and do not read the buffer; values reach the
        /// bulk copy through GetValue and the indexers.
        /// </summary>
        public bool GetBoolean(int i) { return false; }
        public byte GetByte(int i) { return 0; }
        public Int64 GetBytes(int i, Int64 fieldOffset, byte[] buffer, int bufferoffset, int length) { return 0; }
        public char GetChar(int i) { return '0'; }
        public Int64 GetChars(int i, Int64 fieldOffset, char[] buffer, int bufferoffset, int length) { return 0; }
        public IDataReader GetData(int i) { return null; }
        public DateTime GetDateTime(int i) { return new DateTime(); }
        public double GetDouble(int i) { return 0; }
        public float GetFloat(int i) { return 0; }
        public Guid GetGuid(int i) { return Guid.Empty; }
        public Int16 GetInt16(int i) { return 0; }
        public Int32 GetInt32(int i) { return 0; }
        public Int64 GetInt64(int i) { return 0; }
        public int GetValues(Object[] values) { return 0; }

        /// <summary>
        /// Raises an ApplicationException if iCol is out of range.
        /// </summary>
        /// <param name="iCol"></param>
        private void _ColumnCheck(int iCol)
        {
            if (iCol < 0 || iCol >= m_cCol)
            {
                throw new ApplicationException("Invalid column index.");
            }
            return;
        }

        /// <summary>
        /// Maps the local ordinal to the pipeline buffer column found in Init and reads the current
        /// row.
        /// </summary>
        private object _GetValue(int i)
        {
            // use index to locate the column in the buffer
            int bufferColIndex = m_idxColumn[i];

            return m_input.Buffer[bufferColIndex];
        }
    }
}
