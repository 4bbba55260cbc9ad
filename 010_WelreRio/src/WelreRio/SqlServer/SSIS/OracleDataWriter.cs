/*
 * Presents an SSIS PipelineBuffer as an IDataReader so that an OracleBulkCopy can write its rows
 * into an Oracle table. Init must run first: it builds the bulk copy from the destination's
 * settings, maps each reader ordinal to an external column name, and records for each ordinal a
 * managed type, a long-data flag and the buffer column found by lineage ID. Process then stores
 * the current buffer and passes this reader to WriteToServer, so Read and the typed getters work
 * against whatever buffer Process stored last. Each getter turns a reader ordinal into a buffer
 * column through m_idxColumn before touching the buffer, and Dispose releases the bulk copy.
 */
using System;
using System.Text;
using System.IO;

using System.Collections;
using System.Data;
using WelreRio.SqlServer.SSIS.RunTime;

using PipelineWrapper = Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Pipeline;

namespace WelreRio.SqlServer.SSIS
{
    //
    // Summary:
    //     Represents a data reader interface.
    //
    internal class OracleDataWriter : IDataReader, IDisposable, IDataRecord
    {
        /// <summary>
        /// Buffer set by Process; Read advances its current row and every getter reads from it.
        /// </summary>
        private PipelineBuffer m_buffer;
        private OracleBulkCopy m_bulkCopy;
        /// <summary>
        /// Number of input columns, returned as FieldCount and used by _ColumnCheck as the
        /// exclusive upper bound on ordinals.
        /// </summary>
        private int m_cCol;
        /// <summary>
        /// External column name to reader ordinal, used by GetOrdinal and the string indexer.
        /// </summary>
        private Hashtable m_htNameToIndex;
        private string[] m_indexToName;
        /// <summary>
        /// Column identification strings, used only to name the column in conversion error
        /// messages.
        /// </summary>
        private string[] m_columnId;
        /// <summary>
        /// Reader ordinal to buffer column index; an entry keeps its default of 0 when Init finds
        /// no BufferManager.
        /// </summary>
        private int[] m_idxColumn;
        /// <summary>
        /// Managed type per ordinal; each getter compares against it to choose between a direct
        /// typed buffer call and a Convert fallback.
        /// </summary>
        private Type[] m_typeCols;
        /// <summary>
        /// True where ConvertBufferDataTypeToFitManaged reported long data; such columns are read
        /// as blobs in GetBytes and GetValue.
        /// </summary>
        private bool[] m_isLong;

        public OracleDataWriter()
        {
        }

        public void Dispose()
        {
            // Nulling the field after disposing turns a second Dispose call into a no-op.
            if (null != m_bulkCopy)
            {
                m_bulkCopy.Dispose();
                m_bulkCopy = null;
            }
        }

        public void Init(OracleDestination destination)
        {
            m_bulkCopy = new OracleBulkCopy(destination.Connection);
            m_bulkCopy.DestinationTableName = destination.Table;
            m_bulkCopy.DestinationPartitionName = destination.Partition;
            m_bulkCopy.BatchSize = destination.BatchSize;
            m_bulkCopy.BulkCopyTimeout = destination.Timeout;

            // Only the first input is read; its column count fixes the size of every per-column
            // array below.
            PipelineWrapper.IDTSInput90 input = destination.ComponentMetaData.InputCollection[0];
            m_cCol = input.InputColumnCollection.Count;
            if (0 == m_cCol)
            {
                throw new Exception(Res.OracleDestination.NoInputColumns);
            }

            m_idxColumn = new int[m_cCol];
            m_typeCols = new Type[m_cCol];
            m_isLong = new bool[m_cCol];
            m_htNameToIndex = new Hashtable(m_cCol);
            m_indexToName = new string[m_cCol];
            m_columnId = new string[m_cCol];

            for (int i = 0; i < m_cCol; ++i)
            {
                PipelineWrapper.IDTSInputColumn90 inputColumn = input.InputColumnCollection[i];
                PipelineWrapper.IDTSExternalMetadataColumn90 extColumn = input.ExternalMetadataColumnCollection.GetObjectByID(inputColumn.ExternalMetadataColumnID);
                // Hashtable.Add throws ArgumentException when two input columns map to the same
                // external name.
                m_htNameToIndex.Add(extColumn.Name, i);
                m_indexToName[i] = extColumn.Name;
                m_columnId[i] = inputColumn.IdentificationString;

                // The mapping pairs reader ordinal i with the destination column name, so ordinals
                // handed out by this reader line up with the bulk copy's columns.
                m_bulkCopy.AddMapping(i, extColumn.Name);

                Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType dataType = inputColumn.DataType;
                bool isLong;
                // The buffer type is first converted to one that fits a managed type; isLong comes
                // back true for long data that must be read as a blob.
                Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType bufferDataType = OracleDestination.ConvertBufferDataTypeToFitManaged(dataType, out isLong);

                m_typeCols[i] = OracleDestination.BufferTypeToDataRecordType(bufferDataType);
                m_isLong[i] = isLong;

                if (null != destination.BufferManager)
                {
                    m_idxColumn[i] = destination.BufferManager.FindColumnByLineageID(input.Buffer, inputColumn.LineageID);
                }
            }
        }

        public void Process(PipelineBuffer buffer)
        {
            // Must follow Init, since WriteToServer reads through m_bulkCopy and the per-column
            // arrays that Init fills.
            m_buffer = buffer;
            this.m_bulkCopy.WriteToServer(this);
        }

        /// <summary>
        /// Nothing is released here; the bulk copy is freed only by Dispose.
        /// </summary>
        public void Close()
        {
        }

        /// <summary>
        /// A single flat rowset: depth is always 0, no schema table is offered, the reader never
        /// reports closed and there is no next result.
        /// </summary>
        public int Depth
        {
            get { return 0; }
        }
        public DataTable GetSchemaTable()
        {
            return null;
        }

        public bool IsClosed
        {
            get { return false; }
        }

        public bool NextResult()
        {
            return false;
        }

        /// <summary>
        /// Once the buffer reports end of rowset and holds no rows, no further NextRow call is made
        /// and the reader reports exhaustion.
        /// </summary>
        public bool Read()
        {
            bool bRes = false;
            // An ended rowset that still holds rows keeps calling NextRow, so those remaining rows
            // are read; an ended rowset with 0 rows returns false at once.
            if (!m_buffer.EndOfRowset || m_buffer.RowCount > 0)
            {
                bRes = m_buffer.NextRow();
            }
            return bRes;
        }

        public int RecordsAffected
        {
            // Reports the buffer's row count, not the number of rows written to Oracle.
            get { return m_buffer.RowCount; }
        }

        public int FieldCount
        {
            get { return m_cCol; }
        }
        public bool GetBoolean(int i)
        {
            _ColumnCheck(i);
            int iCol = m_idxColumn[i];

            // Integer columns map to booleans by non-zero test, so 2 gives true and 0 gives false.
            if (m_typeCols[i] == typeof(int))
            {
                return 0 != (m_buffer.GetInt32(iCol));
            }
            else
            {
                return Convert.ToBoolean(_GetValue(iCol));
            }
        }

        public byte GetByte(int i)
        {
            _ColumnCheck(i);
            int iCol = m_idxColumn[i];

            if (m_typeCols[i] == typeof(byte))
            {
                return m_buffer.GetByte(iCol);
            }
            else
            {
                return Convert.ToByte(_GetValue(iCol));
            }
        }

        public long GetBytes(int i, long fieldOffset, byte[] buffer, int bufferoffset, int length)
        {
            _ColumnCheck(i);
            int iCol = m_idxColumn[i];

            if (m_typeCols[i] != typeof(byte[]))
            {
                throw new ApplicationException(string.Format(Res.OracleDestination.ColumnCannotConvert, m_columnId[i], m_typeCols[i].ToString()));
            }

            // Long data is copied from the blob and the total blob length is returned; a null
            // buffer only asks for that length.
            if (m_isLong[i])
            {
                long lenBlob = m_buffer.GetBlobLength(iCol);

                if (null != buffer)
                {
                    // The caller's length is replaced by the smaller of the bytes left after
                    // fieldOffset and the room after bufferoffset. Example: blob 100, fieldOffset
                    // 40, buffer of 32 at offset 0 gives availFo 60, availBuff 32, so bytes 40 to
                    // 71 are copied and 100 is returned.
                    long availFo = lenBlob - fieldOffset;
                    int lenBuff = buffer.Length;
                    int availBuff = lenBuff - bufferoffset;
                    if (availFo > availBuff)
                    {
                        length = availBuff;
                    }
                    else
                    {
                        length = (int)availFo;
                    }

                    byte[] bytes = m_buffer.GetBlobData(iCol, (int)fieldOffset, length);

                    System.Array.Copy(bytes, 0, buffer, bufferoffset, length);
                }

                return lenBlob;
            }
            else
            {
                if (null != buffer)
                {
                    // Fixed-size bytes copy exactly the caller's length from fieldOffset, and the
                    // column's declared MaxLength is returned instead of the data length.
                    System.Array.Copy(m_buffer.GetBytes(iCol), fieldOffset, buffer, bufferoffset, length);
                }
                return m_buffer.GetColumnInfo(iCol).MaxLength;
            }
        }

        public char GetChar(int i)
        {
            _ColumnCheck(i);
            int iCol = m_idxColumn[i];

            // Two-byte unsigned columns are cast straight to a char.
            if (m_typeCols[i] == typeof(System.UInt16))
            {
                return (char) m_buffer.GetUInt16(iCol);
            }
            else
            {
                return Convert.ToChar(_GetValue(iCol));
            }
        }

        public long GetChars(int i, long fieldOffset, char[] buffer, int bufferoffset, int length)
        {
            _ColumnCheck(i);
            int iCol = m_idxColumn[i];

            Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType dbtype = m_buffer.GetColumnInfo(iCol).DataType;
            // Only string columns backed by DT_TEXT or DT_NTEXT blobs may be read in chunks;
            // anything else raises ColumnCannotConvert.
            if (
                m_typeCols[i] != typeof(String)
                || (
                    Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_TEXT != dbtype &&
                    Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_NTEXT != dbtype
                   )
               )
            {
                throw new ApplicationException(string.Format(Res.OracleDestination.ColumnCannotConvert, m_columnId[i], m_typeCols[i].ToString()));
            }

            long rowBlobLength = m_buffer.GetBlobLength(iCol);

            // Bytes per character: 1 for DT_TEXT, 2 for DT_NTEXT; offsets and lengths arrive in
            // characters and are scaled by it.
            int wcSize = (Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_TEXT == dbtype) ? 1 : 2;

            if (null != buffer)
            {
                if (rowBlobLength > 0)
                {
                    // Example for DT_NTEXT: a 20-byte blob holds 10 chars; fieldOffset 4 and an
                    // 8-char buffer at offset 2 give availFo 6 and availBuff 6, so length 6 and
                    // bytes 8 to 19 are fetched.
                    long availFo = rowBlobLength/wcSize - fieldOffset;
                    int lenBuff = buffer.Length;
                    int availBuff = lenBuff - bufferoffset;
                    if (availFo > availBuff)
                    {
                        length = availBuff;
                    }
                    else
                    {
                        length = (int) availFo;
                    }

                    byte[] bytes = m_buffer.GetBlobData(iCol, (int) fieldOffset*wcSize, length*wcSize);

                    switch (dbtype)
                    {
                        case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_TEXT:

                            Encoding enc;
                            try
                            {
                                // DT_TEXT bytes are decoded with the column's code page; a code
                                // page Encoding cannot supply becomes an ApplicationException
                                // naming the column.
                                enc = Encoding.GetEncoding(m_buffer.GetColumnInfo(iCol).CodePage);
                            }
                            catch (NotSupportedException)
                            {
                                throw new ApplicationException(string.Format("Invalid column '{0}' code page {1}.", m_columnId[i], m_buffer.GetColumnInfo(iCol).CodePage));
                            }

                            char[] chars = enc.GetChars(bytes);
                            Array.Copy(chars, 0, buffer, bufferoffset, length);
                            break;

                        case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_NTEXT:

                            chars = System.Text.UnicodeEncoding.Unicode.GetChars(bytes);
                            Array.Copy(chars, 0, buffer, bufferoffset, length);
                            break;
                    }
                }
            }

            // The total character count is returned whether or not anything was copied, and a
            // zero-length blob copies nothing.
            return rowBlobLength / wcSize;
        }

        public IDataReader GetData(int i)
        {
            return null;
        }

        public string GetDataTypeName(int i)
        {
            _ColumnCheck(i);
            // Gives the managed type's name, not an Oracle or SSIS type name.
            return m_typeCols[i].ToString();
        }

        public DateTime GetDateTime(int i)
        {
            _ColumnCheck(i);
            int iCol = m_idxColumn[i];

            if (m_typeCols[i] == typeof(System.DateTime))
            {
                return m_buffer.GetDateTime(iCol);
            }
            else
            {
                return Convert.ToDateTime(_GetValue(iCol));
            }
        }

        public decimal GetDecimal(int i)
        {
            _ColumnCheck(i);
            int iCol = m_idxColumn[i];

            if (m_typeCols[i] == typeof(System.Decimal))
            {
                return m_buffer.GetDecimal(iCol);
            }
            else
            {
                return Convert.ToDecimal(_GetValue(iCol));
            }
        }

        public double GetDouble(int i)
        {
            _ColumnCheck(i);
            int iCol = m_idxColumn[i];

            if (m_typeCols[i] == typeof(System.Double))
            {
                return m_buffer.GetDouble(iCol);
            }
            else
            {
                return Convert.ToDouble(_GetValue(iCol));
            }
        }

        public System.Type GetFieldType(int i)
        {
            _ColumnCheck(i);
            return m_typeCols[i];
        }

        public float GetFloat(int i)
        {
            _ColumnCheck(i);
            int iCol = m_idxColumn[i];

            if (m_typeCols[i] == typeof(System.Single))
            {
                return m_buffer.GetSingle(iCol);
            }
            else
            {
                return Convert.ToSingle(_GetValue(iCol));
            }
        }

        public Guid GetGuid(int i)
        {
            _ColumnCheck(i);
            int iCol = m_idxColumn[i];

            // No Convert fallback here: a column not typed as Guid always raises
            // ColumnCannotConvert.
            if (m_typeCols[i] == typeof(System.Guid))
            {
                return (System.Guid) _GetValue(iCol);
            }
            else
            {
                throw new ApplicationException(string.Format(Res.OracleDestination.ColumnCannotConvert, m_columnId[i], m_typeCols[i].ToString()));
            }
        }

        public short GetInt16(int i)
        {
            _ColumnCheck(i);
            int iCol = m_idxColumn[i];

            if (m_typeCols[i] == typeof(System.Int16))
            {
                return m_buffer.GetInt16(iCol);
            }
            else
            {
                return Convert.ToInt16(_GetValue(iCol));
            }
        }

        public int GetInt32(int i)
        {
            _ColumnCheck(i);
            int iCol = m_idxColumn[i];

            if (m_typeCols[i] == typeof(System.Int32))
            {
                return m_buffer.GetInt32(iCol);
            }
            else
            {
                return Convert.ToInt32(_GetValue(iCol));
            }
        }

        public long GetInt64(int i)
        {
            _ColumnCheck(i);
            int iCol = m_idxColumn[i];

            if (m_typeCols[i] == typeof(System.Int64))
            {
                return m_buffer.GetInt64(iCol);
            }
            else
            {
                return Convert.ToInt64(_GetValue(iCol));
            }
        }

        public string GetName(int i)
        {
            _ColumnCheck(i);
            return m_indexToName[i];
        }

        public int GetOrdinal(string name)
        {
            // Name lookup is case-sensitive; an unknown name returns null from the Hashtable and
            // unboxing it to int throws NullReferenceException.
            return (int) m_htNameToIndex[name];
        }

        public string GetString(int i)
        {
            _ColumnCheck(i);
            int iCol = m_idxColumn[i];

            if (m_typeCols[i] == typeof(System.String))
            {
                return m_buffer.GetString(iCol);
            }
            else
            {
                return Convert.ToString(_GetValue(iCol));
            }
        }

        public object GetValue(int i)
        {
            _ColumnCheck(i);
            int iCol = m_idxColumn[i];

            // A non-null long value is copied whole into a new bulk-copy CLOB for string columns
            // or BLOB otherwise, and the flushed stream is returned in place of the raw bytes.
            if (m_isLong[i] && null != m_buffer[iCol])
            {
                BlobColumn blobColumn = (BlobColumn) m_buffer[iCol];
                byte[] bytes = blobColumn.GetBlobData(0, (int) blobColumn.Length);

                Stream seqStream = null;

                if (m_typeCols[i] == typeof(String))
                {
                    seqStream = m_bulkCopy.NewClob();
                }
                else
                {
                    seqStream = m_bulkCopy.NewBlob();
                }

                seqStream.Write(bytes, 0, bytes.Length);
                seqStream.Flush();

                return seqStream;
            }
            else
            {
                return _GetValue(iCol);
            }
        }

        public int GetValues(object[] values)
        {
            // Fills at most FieldCount entries: an array of 10 with 4 columns gets 4 values and
            // returns 4.
            int cRes = values.Length;
            if (cRes > m_cCol)
            {
                cRes = m_cCol;
            }

            for (int i = 0; i < cRes; ++i)
            {
                int iCol = m_idxColumn[i];
                // Reads through _GetValue directly, so long columns yield the raw buffer object
                // here rather than the LOB streams GetValue builds.
                values[i] = _GetValue(iCol);
            }

            return cRes;
        }

        public bool IsDBNull(int i)
        {
            _ColumnCheck(i);
            int iCol = m_idxColumn[i];
            // Either the buffer's null flag or a stored DBNull counts as null.
            return m_buffer.IsNull(iCol) || m_buffer[iCol].Equals(System.DBNull.Value);
        }

        public object this[string name]
        {
            get
            {
                // Convert.ToInt32 turns a missing name's null into 0, so an unknown name yields
                // ordinal 0's value rather than throwing; no _ColumnCheck runs on this path.
                int i = Convert.ToInt32(m_htNameToIndex[name]);
                int iCol = m_idxColumn[i];
                return _GetValue(iCol);
            }
        }

        public object this[int i]
        {
            get
            {
                _ColumnCheck(i);
                int iCol = m_idxColumn[i];
                return _GetValue(iCol);
            }
        }

        private void _ColumnCheck(int iCol)
        {
            // The argument is a reader ordinal, checked here before it indexes any per-column
            // array.
            if (iCol < 0 || iCol >= m_cCol)
            {
                throw new ApplicationException("Invalid column index.");
            }
        }

        private object _GetValue(int columnIndex)
        {
            // Takes a buffer column index, not an ordinal, and reports a null buffer value as
            // DBNull.Value, as IDataRecord callers expect.
            object res = m_buffer[columnIndex];
            if (null == res)
            {
                res = System.DBNull.Value;
            }
            return res;
        }

    }
}
