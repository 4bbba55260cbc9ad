/*
 * Exposes an SSIS pipeline buffer as an IDataReader so that AseBulkCopy can pull rows from it and
 * load them into a Sybase ASE table. A subclass fills m_parameters and m_componentMetadata and
 * then calls _Init, which creates the bulk copy, maps each input column to its destination column,
 * and caches each column's managed type, long flag and buffer position. Process stores the current
 * buffer and calls WriteToServer(this), which in turn calls Read and the typed getters on this
 * same object. Each getter turns a reader ordinal into a buffer position through m_bufferIndexes.
 * It then reads the native value directly when the cached type matches, or converts the boxed
 * value using the component's culture.
 */
using System;
using System.Collections;
using System.Data;
using System.Data.Common;
using System.Globalization;
using System.Text;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using WelreRio.SqlServer.SSIS.Res;

namespace WelreRio.SqlServer.SSIS
{
    class SybaseDataWriter : IDataReader
    {
        /// <summary>
        /// Filled in place by the subclass Init before _Init runs; _Init reads connection, table,
        /// batch size, timeout, buffer manager and the naming flag from it.
        /// </summary>
        protected SybaseWriterParameters m_parameters;
        protected IDTSComponentMetaData100 m_componentMetadata;
        /// <summary>
        /// The buffer being written during the current Process call; Read and every getter read
        /// from it, so they only work while WriteToServer is running.
        /// </summary>
        protected PipelineBuffer m_buffer;
        protected AseBulkCopy m_bulkCopy;

        private IFormatProvider m_formatProvider;
        private int m_fieldCount;

        /// <summary>
        /// Maps each input column name to its reader ordinal; a repeated column name would make
        /// Hashtable.Add throw in _Init.
        /// </summary>
        private Hashtable m_nameToOrdinal;
        private string[] m_columnNames;
        private string[] m_columnIdentifiers;
        /// <summary>
        /// Indexed by reader ordinal; holds the column's position in the pipeline buffer, found by
        /// lineage ID, and stays 0 when no buffer manager is set.
        /// </summary>
        private int[] m_bufferIndexes;
        /// <summary>
        /// Managed type per ordinal; each typed getter compares against it to choose the direct
        /// buffer read over Convert.
        /// </summary>
        private Type[] m_fieldTypes;
        /// <summary>
        /// True for long columns, which GetBytes reads through the blob length and blob data calls.
        /// </summary>
        private bool[] m_isBlob;

        public SybaseDataWriter()
        {

        }

        #region IDisposable Members

        /// <summary>
        /// Releases only the bulk copy; setting the field to null makes a second call do nothing.
        /// </summary>
        public void Dispose()
        {
            if (m_bulkCopy != null)
            {
                m_bulkCopy.Dispose();
                m_bulkCopy = null;
            }
        }

        #endregion

        /// <summary>
        /// Must run after m_parameters and m_componentMetadata are set and before Process, because
        /// it builds the bulk copy and every per-column array the reader uses.
        /// </summary>
        protected void _Init()
        {
            m_bulkCopy = new AseBulkCopy(m_parameters.Connection);
            m_bulkCopy.DestinationTableName = m_parameters.DestinationTableName;
            m_bulkCopy.BatchSize   = m_parameters.BatchSize;
            m_bulkCopy.BulkCopyTimeout = m_parameters.BulkCopyTimeout;

            // The component's locale gives the culture passed to every Convert call in the
            // getters.
            m_formatProvider = CultureInfo.GetCultureInfo(m_componentMetadata.LocaleID);
            IDTSInput100 input = m_componentMetadata.InputCollection[0];

            m_fieldCount = input.InputColumnCollection.Count;
            // An input with no columns is rejected here, before any bulk copy is attempted.
            if (m_fieldCount == 0)
            {
                throw new Exception(Res.SybaseDestination.NoInputColumns);
            }

            m_bufferIndexes = new int[m_fieldCount];
            m_fieldTypes = new Type[m_fieldCount];
            m_isBlob = new bool[m_fieldCount];
            m_nameToOrdinal = new Hashtable(m_fieldCount);
            m_columnNames = new string[m_fieldCount];
            m_columnIdentifiers = new string[m_fieldCount];

            for (int i = 0; i < m_fieldCount; i++)
            {
                IDTSInputColumn100 currentColumn = input.InputColumnCollection[i];

                // Ordinal i is the column's position in InputColumnCollection; GetSchemaTable
                // walks the collection in the same order.
                m_nameToOrdinal.Add(currentColumn.Name, i);
                m_columnNames[i] = currentColumn.Name;
                m_columnIdentifiers[i] = currentColumn.IdentificationString;

                string destinationColumn = input.ExternalMetadataColumnCollection.GetObjectByID(currentColumn.ExternalMetadataColumnID).Name;
                // GetSchemaTable applies the same step, so the mapping target and the schema's
                // DestinationColumn carry the same name.
                if (m_parameters.ReplaceStartingAt)
                    destinationColumn = DatabaseCommands.ReplaceNotAllowedAt(destinationColumn);

                // The source side of the mapping is the input column name, which is also what
                // GetName and GetOrdinal use.
                m_bulkCopy.AddMapping(currentColumn.Name, destinationColumn);

                DataType columnType = currentColumn.DataType;
                bool isLong;
                // One call yields both the managed buffer type and whether the column is long,
                // which sets m_fieldTypes and m_isBlob together.
                DataType managedType = SybaseDestination.ConvertBufferDataTypeToFitManaged(columnType, out isLong);
                m_fieldTypes[i] = SybaseDestination.BufferTypeToDataRecordType(managedType);
                m_isBlob[i] = isLong;

                if (m_parameters.BufferManager != null)
                    m_bufferIndexes[i] = m_parameters.BufferManager.FindColumnByLineageID(input.Buffer, currentColumn.LineageID);
            }
        }

        /// <summary>
        /// WriteToServer pulls rows through Read until it returns false, so the buffer must stay
        /// valid for the whole call.
        /// </summary>
        public void Process(PipelineBuffer buffer)
        {
            m_buffer = buffer;
            m_bulkCopy.WriteToServer(this);
        }

        #region IDataReader Members

        /// <summary>
        /// Nothing is released here; the bulk copy lives until Dispose.
        /// </summary>
        public void Close()
        {
        }

        public int Depth
        {
            get { return 0; }
        }

        /// <summary>
        /// Builds one schema row per input column, in _Init's order, and checks on the way that the
        /// bulk copy can handle each destination column's server type.
        /// </summary>
        public DataTable GetSchemaTable()
        {
            DataTable table = new DataTable("SchemaTable");

            table.Columns.Add("ColumnName", typeof(string));
            table.Columns.Add("DestinationColumn", typeof(string));
            table.Columns.Add("ColumnOrdinal", typeof(int));
            table.Columns.Add("ColumnSize", typeof(int));
            table.Columns.Add("NumericPrecision", typeof(int));
            table.Columns.Add("NumericScale", typeof(short));
            table.Columns.Add("DataType", typeof(short));
            table.Columns.Add("ProviderSpecificDataType", typeof(Type));
            table.Columns.Add("NonVersionedProviderType", typeof(int));
            table.Columns.Add("IsReadOnly", typeof(bool));
            table.Columns.Add("IsLong", typeof(bool));
            table.Columns.Add("AllowDBNull", typeof(bool));
            table.Columns.Add("IsKey", typeof(bool));
            table.Columns.Add("IsRowVersion", typeof(bool));
            table.Columns.Add("IsUnique", typeof(bool));
            table.Columns.Add("IsColumnSet", typeof(bool));
            table.Columns.Add("BaseSchemaName", typeof(string));
            table.Columns.Add("BaseTableName", typeof(string));
            table.Columns.Add("BaseColumnName", typeof(string));
            table.Columns.Add("AseDbType", typeof(string));
            table.Columns.Add("CodePage", typeof(int));

            // Keyed by destination column name and looked up below with the possibly renamed
            // destination name.
            Hashtable columnTypes = m_bulkCopy.ColNameToTypeMap;

            IDTSInput100 input = m_componentMetadata.InputCollection[0];
            int instanceCount = input.InputColumnCollection.Count;
            for (int i = 0; i < instanceCount; i++)
            {
                IDTSInputColumn100 currentColumn = input.InputColumnCollection[i];
                IDTSExternalMetadataColumn100 currentExtColumn = input.ExternalMetadataColumnCollection.GetObjectByID(currentColumn.ExternalMetadataColumnID);

                string destinationColumn = currentExtColumn.Name;
                if (m_parameters.ReplaceStartingAt)
                    destinationColumn = DatabaseCommands.ReplaceNotAllowedAt(destinationColumn);

                DataRow row = table.NewRow();

                row["ColumnName"] = currentColumn.Name;
                row["DestinationColumn"] = destinationColumn;
                // Schema ordinals start at 1, while reader ordinals used by the getters start at
                // 0.
                row["ColumnOrdinal"] = i + 1;
                row["ColumnSize"] = i + 1;
                row["NumericPrecision"] = currentExtColumn.Length;
                row["NumericScale"] = currentExtColumn.Precision;
                row["DataType"] = currentExtColumn.Scale;
                row["NonVersionedProviderType"] = currentExtColumn.DataType;
                row["IsLong"] = true;
                row["AllowDBNull"] = false;
                row["IsKey"] = false;
                row["IsRowVersion"] = false;
                row["IsUnique"] = false;
                row["IsColumnSet"] = false;
                row["BaseSchemaName"] = null;
                row["BaseTableName"] = null;
                row["BaseColumnName"] = null;
                row["AseDbType"] = null;
                row["CodePage"] = currentExtColumn.CodePage;

                bool isLong;
                // Here the type comes from the external metadata column, whereas _Init uses the
                // input column's type.
                DataType managedType = SybaseDestination.ConvertBufferDataTypeToFitManaged(currentExtColumn.DataType, out isLong);
                row["IsReadOnly"] = isLong;
                row["ProviderSpecificDataType"] = SybaseDestination.BufferTypeToDataRecordType(managedType);
                
                table.Rows.Add(row);

                try
                {
                    // Used only as a check: the result is discarded, and any exception is rethrown
                    // as an error naming the column and its server type.
                    m_bulkCopy.SQLName2AseDbType(columnTypes[destinationColumn] as string);
                }
                catch (Exception)
                {
                    throw new Exception(string.Format(Res.DatabaseDestination.AseBulkNotSupportedColumn_2P, columnTypes[destinationColumn], destinationColumn));
                }
            }
            return table;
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
        /// Checking EndOfRowset first avoids calling NextRow on an empty buffer that marks the end
        /// of input.
        /// </summary>
        public virtual bool Read()
        {
            bool hasRow = false;
            // The final buffer can carry rows and the end flag at once, so rows are still read
            // while RowCount is above zero.
            if (!m_buffer.EndOfRowset || m_buffer.RowCount > 0)
            {
                hasRow = m_buffer.NextRow();
            }

            return hasRow;
        }

        /// <summary>
        /// Reports the row count of the current buffer, not a count of rows written.
        /// </summary>
        public int RecordsAffected
        {
            get { return m_buffer.RowCount; }
        }

        #endregion

        #region IDataRecord Members

        public int FieldCount
        {
            get { return m_fieldCount; }
        }

        public bool GetBoolean(int i)
        {
            CheckIndex(i);
            int p = m_bufferIndexes[i];
            // An int column counts as boolean, with any nonzero value true: 2 gives true and 0
            // gives false.
            if (m_fieldTypes[i] == typeof(int))
            {
                return (m_buffer.GetInt32(p)) != 0;
            }

            return Convert.ToBoolean(GetBufferValue(p, i), m_formatProvider);
        }

        public byte GetByte(int i)
        {
            CheckIndex(i);
            int p = m_bufferIndexes[i];
            if (m_fieldTypes[i] == typeof(byte))
            {
                return m_buffer.GetByte(p);
            }

            return Convert.ToByte(GetBufferValue(p, i), m_formatProvider);
        }

        /// <summary>
        /// Returns the total length and copies bytes only when a buffer is given; a null buffer
        /// asks for the length alone.
        /// </summary>
        public long GetBytes(int i, long fieldOffset, byte[] buffer, int bufferoffset, int length)
        {
            CheckIndex(i);
            int p = m_bufferIndexes[i];
            if (m_fieldTypes[i] != typeof(byte[]))
                throw new ApplicationException(String.Format(Res.SybaseDestination.ColumnCannotConvert, m_columnIdentifiers[i], m_fieldTypes[i].ToString()));

            if (m_isBlob[i])
            {
                long blobLength = m_buffer.GetBlobLength(p);
                if (buffer != null)
                {
                    // The caller's length is replaced by the smaller of bytes left and room left.
                    // For example, a 100-byte blob, offset 40 and a 32-byte buffer at offset 0
                    // give available 60 and space 32, so 32 bytes are copied and 100 is returned.
                    long available = blobLength - fieldOffset;
                    int space = buffer.Length - bufferoffset;
                    if (available > space)
                        length = space;
                    else
                        length = (int) available;
                    Array.Copy(m_buffer.GetBlobData(p, (int)fieldOffset, length), 0, buffer, bufferoffset, length);
                }
                return blobLength;
            }
            else
            {
                if (buffer != null) 
                {
                    Array.Copy(m_buffer.GetBytes(p), fieldOffset, buffer, bufferoffset, length);
                }
                // For non-long byte columns the column's maximum length is returned, not the
                // length of the stored value.
                return m_buffer.GetColumnInfo(p).MaxLength;
            }
        }

        public char GetChar(int i)
        {
            CheckIndex(i);
            int p = m_bufferIndexes[i];
            // A UInt16 field is taken as one UTF-16 code unit.
            if (m_fieldTypes[i] == typeof(UInt16))
                return (char) m_buffer.GetUInt16(p);
            return Convert.ToChar(GetBufferValue(p, i), m_formatProvider);
        }

        /// <summary>
        /// Accepts only string fields stored as DT_TEXT or DT_NTEXT; any other column throws.
        /// </summary>
        public long GetChars(int i, long fieldoffset, char[] buffer, int bufferoffset, int length)
        {
            CheckIndex(i);
            int p = m_bufferIndexes[i];
            DataType columnType = m_buffer.GetColumnInfo(p).DataType;
            if (m_fieldTypes[i] != typeof(string) || (DataType.DT_TEXT != columnType && DataType.DT_NTEXT != columnType))
                throw new ApplicationException(String.Format(Res.SybaseDestination.ColumnCannotConvert, m_columnIdentifiers[i], m_fieldTypes[i].ToString()));

            long blobLength = m_buffer.GetBlobLength(p);
            // Byte width used to turn blob bytes into characters: 1 for DT_TEXT and 2 for
            // DT_NTEXT, which is UTF-16.
            int charSize = DataType.DT_TEXT == columnType ? 1 : 2;
            if (buffer != null && blobLength > 0)
            {
                // For example, a 200-byte NTEXT blob with fieldoffset 10 gives 100 - 10 = 90
                // characters; a 50-character space then sets length to 50, and bytes 20 to 119 are
                // read.
                long available = (blobLength / charSize) - fieldoffset;
                int space = buffer.Length - bufferoffset;
                if (available > space)
                    length = space;
                else
                    length = (int) available;
                // This byte window is what the DT_NTEXT branch decodes.
                byte[] data = m_buffer.GetBlobData(p, (int) fieldoffset * charSize, length * charSize);
                switch (columnType)
                {
                    case DataType.DT_TEXT:
                        Encoding encoding;
                        try
                        {
                            encoding = Encoding.GetEncoding(m_buffer.GetColumnInfo(p).CodePage);
                        }
                        catch (NotSupportedException)
                        {
                            throw new ApplicationException(String.Format("Column {0} could not convert CodePage {1} to a .Net Encoding.", m_columnIdentifiers[i], m_buffer.GetColumnInfo(p).CodePage));
                        }
                        // The text is decoded whole, because its code page may use several
                        // bytes per character; offset and total are then counted in characters.
                        char[] chars = encoding.GetChars(m_buffer.GetBlobData(p, 0, (int) blobLength));
                        // Clamped to both the characters left and the requested length, and never
                        // below 0. For example, 30 characters, offset 25 and length 10 give 5;
                        // offset 40 gives 0.
                        length = (int) Math.Max(0, Math.Min(chars.Length - fieldoffset, length));
                        Array.Copy(chars, fieldoffset, buffer, bufferoffset, length);
                        // For DT_TEXT the total is the decoded character count, which can be
                        // smaller than the byte length.
                        return chars.Length;
                    case DataType.DT_NTEXT:
                        Array.Copy(Encoding.Unicode.GetChars(data), 0, buffer, bufferoffset, length);
                        break;
                }
            }
            // For DT_NTEXT, or when no data is copied, the total is bytes divided by width: a
            // 200-byte NTEXT blob gives 100.
            return blobLength / charSize;
        }

        public IDataReader GetData(int i)
        {
            // Nested readers are not offered; always returns null.
            return null;
        }

        public string GetDataTypeName(int i)
        {
            CheckIndex(i);
            // Returns the managed type's full name, e.g. "System.Int32", not a server type name.
            return m_fieldTypes[i].ToString();
        }

        public DateTime GetDateTime(int i)
        {
            CheckIndex(i);
            int p = m_bufferIndexes[i];
            if (m_fieldTypes[i] == typeof(DateTime))
            {
                return m_buffer.GetDateTime(p);
            }

            return Convert.ToDateTime(GetBufferValue(p, i), m_formatProvider);
        }

        public decimal GetDecimal(int i)
        {
            CheckIndex(i);
            int p = m_bufferIndexes[i];
            if (m_fieldTypes[i] == typeof(decimal))
            {
                return m_buffer.GetDecimal(p);
            }

            return Convert.ToDecimal(GetBufferValue(p, i), m_formatProvider);
        }

        public double GetDouble(int i)
        {
            CheckIndex(i);
            int p = m_bufferIndexes[i];

            if (m_fieldTypes[i] == typeof(double))
            {
                return m_buffer.GetDouble(p);
            }

            return Convert.ToDouble(GetBufferValue(p, i), m_formatProvider);
        }

        public Type GetFieldType(int i)
        {
            CheckIndex(i);
            return m_fieldTypes[i];
        }

        public float GetFloat(int i)
        {
            CheckIndex(i);
            int p = m_bufferIndexes[i];
            if (m_fieldTypes[i] == typeof(float))
            {
                return m_buffer.GetSingle(p);
            }
            
            return Convert.ToSingle(GetBufferValue(p, i), m_formatProvider);
        }

        public Guid GetGuid(int i)
        {
            CheckIndex(i);
            int p = m_bufferIndexes[i];

            // Only Guid fields are read; unlike the other getters, there is no Convert fallback,
            // and any other type throws.
            if (m_fieldTypes[i] == typeof(Guid))
                return (Guid)GetBufferValue(p, i);

            throw new ApplicationException(String.Format(Res.SybaseDestination.ColumnCannotConvert, m_columnIdentifiers[i], m_fieldTypes[i].ToString()));
        }

        public short GetInt16(int i)
        {
            CheckIndex(i);
            int p = m_bufferIndexes[i];
            if (m_fieldTypes[i] == typeof(short))
            {
                return m_buffer.GetInt16(p);
            }

            return Convert.ToInt16(GetBufferValue(p, i), m_formatProvider);
        }

        public int GetInt32(int i)
        {
            CheckIndex(i);
            int p = m_bufferIndexes[i];

            if (m_fieldTypes[i] == typeof(Int32))
            {
                return m_buffer.GetInt32(p);
            }

            return Convert.ToInt32(GetBufferValue(p, i), m_formatProvider);
        }

        public long GetInt64(int i)
        {
            CheckIndex(i);
            int p = m_bufferIndexes[i];
            if (m_fieldTypes[i] == typeof(Int64))
            {
                return m_buffer.GetInt64(p);
            }

            return Convert.ToInt64(GetBufferValue(p, i), m_formatProvider);
        }

        public string GetName(int i)
        {
            CheckIndex(i);
        
            return m_columnNames[i] ;
        }

        public int GetOrdinal(string name)
        {
            // An unknown name gives null from the Hashtable, and unboxing null to int throws
            // NullReferenceException.
            return (int)m_nameToOrdinal[name];
        }

        public string GetString(int i)
        {
            CheckIndex(i);
            int p = m_bufferIndexes[i];

            if (m_fieldTypes[i] == typeof(string))
            {
                return m_buffer.GetString(p);
            }

            return Convert.ToString(GetBufferValue(p, i), m_formatProvider);
        }

        public object GetValue(int i)
        {
            CheckIndex(i);
            int p = m_bufferIndexes[i];
            return GetBufferValue(p, i);
        }

        /// <summary>
        /// Fills min(values.Length, FieldCount) slots. For example, a 10-slot array with 4 fields
        /// gets 4 values and returns 4. The loop bound keeps every ordinal in range without
        /// CheckIndex.
        /// </summary>
        public int GetValues(object[] values)
        {
            int count = values.Length;
            if (count > m_fieldCount)
                count = m_fieldCount;

            for (int i = 0; i < count; i++)
            {
                int p = m_bufferIndexes[i];
                values[i] = GetBufferValue(p, i);
            }

            return count;
        }

        public bool IsDBNull(int i)
        {
            CheckIndex(i);
            int p = m_bufferIndexes[i];
            // Works on the buffer position, not the ordinal.
            return ExtensionMethods.IsDbNull(m_buffer, p);
        }

        public object this[string name]
        {
            get
            {
                // Resolves the name through the same map as GetOrdinal and reads through
                // GetBufferValue like the int indexer.
                int i = Convert.ToInt32(m_nameToOrdinal[name]);
                int p = m_bufferIndexes[i];
                return GetBufferValue(p, i);
            }
        }

        public object this[int i]
        {
            get 
            {
                CheckIndex(i);
                int p = m_bufferIndexes[i];
                return GetBufferValue(p, i);
            }
        }

        #endregion

        /// <summary>
        /// Valid ordinals run from 0 to FieldCount - 1.
        /// </summary>
        private void CheckIndex(int i)
        {
            if (i < 0 || i >= m_fieldCount)
                throw new ApplicationException("Invalid Column Index");
        }

        /// <summary>
        /// i is the buffer position and field the reader ordinal, whose cached type decides how a
        /// blob is returned.
        /// </summary>
        private object GetBufferValue(int i, int field)
        {
            object value = m_buffer[i];
            // A null buffer value is reported as DBNull.Value, which the bulk copy treats as a
            // database null.
            if (value == null)
                value = DBNull.Value;

            // A non-null blob is turned into a string or into its whole byte array to match the
            // field type; a blob of any other type is returned as the BlobColumn itself.
            BlobColumn blob = value as BlobColumn;
            if (blob != null)
            {
                if (blob.IsNull)
                {
                    value = DBNull.Value;
                }
                else if (m_fieldTypes[field] == typeof(string))
                {
                    value = m_buffer.GetString(i);
                }
                else if (m_fieldTypes[field] == typeof(byte[]))
                {
                    BlobColumn blobColumn = (BlobColumn)value;
                    value = blobColumn.GetBlobData(0, (int)blobColumn.Length); ;
                }
            }
            return value;
        }

        /// <summary>
        /// Settings that _Init copies into the bulk copy; BufferManager decides buffer positions,
        /// and ReplaceStartingAt decides whether destination names are rewritten.
        /// </summary>
        internal struct SybaseWriterParameters
        {
            public DbConnection Connection;
            public string DestinationTableName;
            public int BatchSize;
            public int BulkCopyTimeout;
            public IDTSBufferManager100 BufferManager;
            public bool ReplaceStartingAt;
        }
    }
}
