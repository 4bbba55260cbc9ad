// Stand-in for SSIS: the rows that flow between data flow components, typed by the DT_* types.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.InteropServices;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;

namespace Microsoft.SqlServer.Dts.Pipeline
{
    /// <summary>Thrown when a value is longer than its column allows.</summary>
    public class DoesNotFitBufferException : System.Runtime.InteropServices.COMException
    {
        public DoesNotFitBufferException() : base("The value does not fit in the buffer column.", Runtime.HResults.DTS_E_BUFFERDATAOVERFLOW) { }
    }

    public enum PipelineBufferMode { Input = 0, Output = 1, Normal = 2 }

    public struct BufferColumn
    {
        public DataType DataType { get; set; }
        public int MaxLength { get; set; }
        public int Precision { get; set; }
        public int Scale { get; set; }
        public int CodePage { get; set; }
        public int LineageID { get; set; }
    }

    internal sealed class StoredRow
    {
        public object[] Values;
        public List<int> Targets;
        public bool Removed;
        public StoredRow(int width) { Values = new object[width]; }
    }

    /// <summary>The rows of one buffer type: the columns, by lineage ID, of an output and everything synchronous below it.</summary>
    internal sealed class StoredRowSet
    {
        public int BufferId;
        public OutputColumn[] Columns;
        public readonly List<StoredRow> Rows = new List<StoredRow>();
        public bool Ended;

        public int IndexOf(int lineageId) { return Array.FindIndex(Columns, c => c.LineageID == lineageId); }
    }

    public class PipelineBuffer
    {
        internal readonly StoredRowSet Set;
        readonly int outputId;
        int PIPELINE_BUFFER_ROW_FIELD = -1;
        bool ended;
        List<StoredRow> view;

        // The host's native side of the buffer (NativeBuffer), under the names its callers read by reflection (the host's
        // versions name one member differently): the wrapper of the component and the buffer object (QueueBuffer clones it),
        // the buffer as a COM object, the start of each row in native memory (IntPtr*), the column descriptors
        // (DTP_BUFFCOL*) and the native memory of the row added last (byte*). The pointers are held boxed, as reflection hands out a pointer field (Mono's cannot read one).
        // BlobStream reads the current row (PIPELINE_BUFFER_ROW_FIELD) with the wrapper and the buffer object; Table
        // Difference wraps the buffer object of an input anew (outPipelineBuffersRow).
        internal NativeBuffer Native;
        IDTSManagedComponentWrapper100 wrapper = ManagedComponentWrapper.Instance, PIPELINE_BUFFER_WRAPPER_FIELD;
        IDTSBuffer100 bufferWrapper, m_bufferR, m_pbuffer, get_RawBuffer, dtspBufferInternal, outPipelineBuffersRow, PIPELINE_BUFFER_NATIVE_BUFFER_FIELD;
        object columnDataPointers, bufferColP, columnDescriptors, dtpCols, m_internalNextBufferAddress;
        IDTSBuffer100 handedOver;

        internal PipelineBuffer(StoredRowSet set, PipelineBufferMode mode, int outputId, List<StoredRow> rows = null)
        {
            Set = set;
            Mode = mode;
            this.outputId = outputId;
            view = rows ?? set.Rows;
            Attach();
        }

        /// <summary>A buffer over the rows of a wire packet (QueueBuffer's copy): its column descriptors and row starts point
        /// into the native memory of the given buffer, from which the values are read (BLOBs through the component's wrapper).</summary>
        unsafe PipelineBuffer(IDTSManagedComponentWrapper100 comp, IDTSBuffer100 buffer, IntPtr packet, PipelineBufferMode mode)
        {
            var wire = (BUFFER_WIRE_PACKET)Marshal.PtrToStructure(packet, typeof(BUFFER_WIRE_PACKET));
            var layout = (DTP_BUFFCOL*)wire.pColInfo;
            Set = new StoredRowSet { Columns = new OutputColumn[wire.dwColCount], Ended = wire.vbIsEndOfRowset != 0 };
            for (int c = 0; c < Set.Columns.Length; c++)
            {
                Set.Columns[c] = new OutputColumn { LineageID = layout[c].lLineageID };
                Set.Columns[c].SetDataTypeProperties(layout[c].type, layout[c].lMaxLength, layout[c].lPrecision, layout[c].lScale, layout[c].lCodePage);
            }
            for (int r = 0; r < wire.dwRowCount; r++)
            {
                var row = new StoredRow(Set.Columns.Length);
                byte* start = (byte*)((IntPtr*)wire.ppvRowStarts)[r];
                for (int c = 0; c < Set.Columns.Length; c++)
                {
                    var d = layout[c];
                    if (!IsBlob(d.type)) row.Values[c] = NativeBuffer.Value(d, start);
                    else if (*(int*)(start + d.lStatusOffset) != (int)DBStatus.S_ISNULL) { buffer.GetBLOBLength(r, c, out uint length); row.Values[c] = comp.GetBLOBData(buffer, r, c, 0, length); }
                }
                Set.Rows.Add(row);
            }
            Mode = mode;
            view = Set.Rows;
            ended = Set.Ended;
            wrapper = comp;
            handedOver = buffer;
            Attach();
        }

        unsafe void Attach()
        {
            Native = new NativeBuffer(this);
            bufferWrapper = Native;
            m_bufferR = m_pbuffer = get_RawBuffer = dtspBufferInternal = outPipelineBuffersRow = PIPELINE_BUFFER_NATIVE_BUFFER_FIELD = (IDTSBuffer100)Native.Com;
            PIPELINE_BUFFER_WRAPPER_FIELD = wrapper;
            columnDataPointers = bufferColP = System.Reflection.Pointer.Box((void*)Native.Starts, typeof(IntPtr*));
            columnDescriptors = dtpCols = System.Reflection.Pointer.Box((void*)Native.Columns, typeof(DTP_BUFFCOL*));
        }

        internal List<StoredRow> Rows { get { return view; } }

        /// <summary>A copy of the rows (values, not BLOB data, copied) and of the end-of-rowset mark.</summary>
        internal PipelineBuffer Copy()
        {
            var set = new StoredRowSet { BufferId = Set.BufferId, Columns = Set.Columns, Ended = ended };
            set.Rows.AddRange(view.Where(r => !r.Removed).Select(r => new StoredRow(r.Values.Length) { Values = (object[])r.Values.Clone() }));
            return new PipelineBuffer(set, PipelineBufferMode.Input, outputId) { ended = ended };
        }

        public PipelineBufferMode Mode { get; private set; }
        public int ColumnCount { get { return Set.Columns.Length; } }
        public int RowCount { get { return view.Count; } }
        public int CurrentRow { get { return PIPELINE_BUFFER_ROW_FIELD; } set { PIPELINE_BUFFER_ROW_FIELD = value; } }

        /// <summary>Bytes one row takes: the fixed size of each column's type, or its length for text and bytes.</summary>
        public int RowSize
        {
            get
            {
                int size = 0;
                foreach (var c in Set.Columns)
                {
                    switch (c.DataType)
                    {
                        case DataType.DT_WSTR: size += 2 * c.Length; break;
                        case DataType.DT_STR: case DataType.DT_BYTES: size += c.Length; break;
                        case DataType.DT_IMAGE: case DataType.DT_TEXT: case DataType.DT_NTEXT: size += IntPtr.Size; break;
                        default:
                            var t = ClrType(c.DataType);
                            size += t != null && t.IsValueType ? System.Runtime.InteropServices.Marshal.SizeOf(t == typeof(bool) ? typeof(short) : t == typeof(DateTime) ? typeof(long) : t == typeof(TimeSpan) ? typeof(long) : t == typeof(DateTimeOffset) ? typeof(DTP_DBTIMESTAMPOFFSET) : t) : 8;
                            break;
                    }
                }
                return size;
            }
        }

        /// <summary>Releases the native side: its memory, its COM object and a buffer handed over with the rows.</summary>
        public void Dispose()
        {
            if (Native == null) return;
            Marshal.ReleaseComObject(m_bufferR);
            if (handedOver != null) Marshal.ReleaseComObject(handedOver);
            Native.Free();
            Native = null;
        }
        public bool EndOfRowset { get { return ended; } }

        public void SetEndOfRowset()
        {
            Native?.Collect();
            ended = true;
            Set.Ended = true;
        }

        public bool NextRow()
        {
            do PIPELINE_BUFFER_ROW_FIELD++;
            while (PIPELINE_BUFFER_ROW_FIELD < view.Count && view[PIPELINE_BUFFER_ROW_FIELD].Removed);
            return PIPELINE_BUFFER_ROW_FIELD < view.Count;
        }

        public unsafe void AddRow()
        {
            var row = new StoredRow(ColumnCount);
            view.Add(row);
            PIPELINE_BUFFER_ROW_FIELD = view.Count - 1;
            if (Native != null) m_internalNextBufferAddress = System.Reflection.Pointer.Box((void*)Native.NewRow(row), typeof(byte*));
        }

        public void RemoveRow() { Row.Removed = true; }

        internal StoredRow Row
        {
            get
            {
                if (PIPELINE_BUFFER_ROW_FIELD < 0 || PIPELINE_BUFFER_ROW_FIELD >= view.Count)
                    throw new InvalidOperationException("The buffer has no current row.");
                return view[PIPELINE_BUFFER_ROW_FIELD];
            }
        }

        public void DirectRow(int outputID)
        {
            var row = Row;
            if (row.Targets == null) row.Targets = new List<int>();
            row.Targets.Add(outputID);
        }

        public void DirectErrorRow(int outputID, int errorCode, int errorColumn)
        {
            SetErrorInfo(outputID, errorCode, errorColumn);
            DirectRow(outputID);
        }

        /// <summary>Sends the given row, not the current one, to an error output.</summary>
        public void DirectErrorRow(int row, int outputID, int errorCode, int errorColumn)
        {
            int saved = PIPELINE_BUFFER_ROW_FIELD;
            PIPELINE_BUFFER_ROW_FIELD = row;
            try { DirectErrorRow(outputID, errorCode, errorColumn); }
            finally { PIPELINE_BUFFER_ROW_FIELD = saved; }
        }

        public void DirectErrorRow(int errorCode, int errorColumn)
        {
            DirectErrorRow(outputId, errorCode, errorColumn);
        }

        /// <summary>Puts the error code and column into the error output's special columns of the current row.</summary>
        public void SetErrorInfo(int outputID, int errorCode, int errorColumn)
        {
            for (int i = 0; i < Set.Columns.Length; i++)
            {
                var c = Set.Columns[i];
                if (c.Output == null || c.Output.ID != outputID) continue;
                if (c.SpecialFlags == 1 || c.Name == "ErrorCode") Row.Values[i] = errorCode;
                else if (c.SpecialFlags == 2 || c.Name == "ErrorColumn") Row.Values[i] = errorColumn;
            }
        }

        public BufferColumn GetColumnInfo(int iColumnIndex)
        {
            var c = Set.Columns[iColumnIndex];
            return new BufferColumn { DataType = c.DataType, MaxLength = c.Length, Precision = c.Precision, Scale = c.Scale, CodePage = c.CodePage, LineageID = c.LineageID };
        }

        internal static bool IsBlob(DataType t) { return t == DataType.DT_IMAGE || t == DataType.DT_TEXT || t == DataType.DT_NTEXT; }

        public object this[int columnIndex]
        {
            get
            {
                if (IsBlob(Set.Columns[columnIndex].DataType))
                    return new BlobColumn(this, columnIndex);
                return Row.Values[columnIndex];
            }
            set { Row.Values[columnIndex] = Store(columnIndex, value); }
        }

        internal object Store(int columnIndex, object value)
        {
            if (value == null || value is DBNull) return null;
            var t = Set.Columns[columnIndex].DataType;
            if (IsBlob(t))
            {
                if (value is string s) return t == DataType.DT_NTEXT ? System.Text.Encoding.Unicode.GetBytes(s) : System.Text.Encoding.Default.GetBytes(s);
                return value;
            }
            var len = Set.Columns[columnIndex].Length;
            if (len > 0 && ((value is string str && (t == DataType.DT_WSTR || t == DataType.DT_STR) && str.Length > len) || (value is byte[] bytes && t == DataType.DT_BYTES && bytes.Length > len)))
                throw new DoesNotFitBufferException();
            var clr = ClrType(t);
            if (clr == null || clr.IsInstanceOfType(value)) return value;
            if (clr == typeof(TimeSpan) && value is DateTime dt) return dt.TimeOfDay;
            if (clr == typeof(Guid)) return value is string g ? Guid.Parse(g) : value;
            if (clr == typeof(DateTimeOffset)) return value is DateTime d ? new DateTimeOffset(d) : DateTimeOffset.Parse(Convert.ToString(value, CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
            if (clr == typeof(byte[])) return value;
            return Convert.ChangeType(value, clr, CultureInfo.InvariantCulture);
        }

        internal static Type ClrType(DataType t)
        {
            switch (t)
            {
                case DataType.DT_BOOL: return typeof(bool);
                case DataType.DT_I1: return typeof(sbyte);
                case DataType.DT_UI1: return typeof(byte);
                case DataType.DT_I2: return typeof(short);
                case DataType.DT_UI2: return typeof(ushort);
                case DataType.DT_I4: return typeof(int);
                case DataType.DT_UI4: return typeof(uint);
                case DataType.DT_I8: return typeof(long);
                case DataType.DT_UI8: return typeof(ulong);
                case DataType.DT_R4: return typeof(float);
                case DataType.DT_R8: return typeof(double);
                case DataType.DT_CY: case DataType.DT_DECIMAL: case DataType.DT_NUMERIC: return typeof(decimal);
                case DataType.DT_DATE: case DataType.DT_DBDATE: case DataType.DT_DBTIMESTAMP: case DataType.DT_DBTIMESTAMP2: case DataType.DT_FILETIME: return typeof(DateTime);
                case DataType.DT_DBTIME: case DataType.DT_DBTIME2: return typeof(TimeSpan);
                case DataType.DT_DBTIMESTAMPOFFSET: return typeof(DateTimeOffset);
                case DataType.DT_GUID: return typeof(Guid);
                case DataType.DT_STR: case DataType.DT_WSTR: return typeof(string);
                case DataType.DT_BYTES: case DataType.DT_IMAGE: case DataType.DT_TEXT: case DataType.DT_NTEXT: return typeof(byte[]);
                default: return null;
            }
        }

        public bool IsNull(int columnIndex) { return Row.Values[columnIndex] == null; }
        public void SetNull(int columnIndex) { Row.Values[columnIndex] = null; }

        T Get<T>(int i)
        {
            var v = Row.Values[i];
            if (v == null)
                throw new InvalidOperationException("The value of column " + i + " is null.");
            return v is T t ? t : (T)Convert.ChangeType(v, typeof(T), CultureInfo.InvariantCulture);
        }

        public bool GetBoolean(int columnIndex) { return Get<bool>(columnIndex); }
        public byte GetByte(int columnIndex) { return Get<byte>(columnIndex); }
        public sbyte GetSByte(int columnIndex) { return Get<sbyte>(columnIndex); }
        public short GetInt16(int columnIndex) { return Get<short>(columnIndex); }
        public ushort GetUInt16(int columnIndex) { return Get<ushort>(columnIndex); }
        public int GetInt32(int columnIndex) { return Get<int>(columnIndex); }
        public uint GetUInt32(int columnIndex) { return Get<uint>(columnIndex); }
        public long GetInt64(int columnIndex) { return Get<long>(columnIndex); }
        public ulong GetUInt64(int columnIndex) { return Get<ulong>(columnIndex); }
        public float GetSingle(int columnIndex) { return Get<float>(columnIndex); }
        public double GetDouble(int columnIndex) { return Get<double>(columnIndex); }
        public decimal GetDecimal(int columnIndex) { return Get<decimal>(columnIndex); }
        public DateTime GetDateTime(int columnIndex) { return Get<DateTime>(columnIndex); }
        public DateTime GetDate(int columnIndex) { return Get<DateTime>(columnIndex); }
        public TimeSpan GetTime(int columnIndex) { return Get<TimeSpan>(columnIndex); }
        public DateTimeOffset GetDateTimeOffset(int columnIndex) { return Get<DateTimeOffset>(columnIndex); }
        public Guid GetGuid(int columnIndex) { return Get<Guid>(columnIndex); }
        public byte[] GetBytes(int columnIndex) { return Get<byte[]>(columnIndex); }
        public string GetString(int columnIndex) { return Convert.ToString(Row.Values[columnIndex], CultureInfo.InvariantCulture); }

        public void SetBoolean(int columnIndex, bool value) { this[columnIndex] = value; }
        public void SetByte(int columnIndex, byte value) { this[columnIndex] = value; }
        public void SetSByte(int columnIndex, sbyte value) { this[columnIndex] = value; }
        public void SetInt16(int columnIndex, short value) { this[columnIndex] = value; }
        public void SetUInt16(int columnIndex, ushort value) { this[columnIndex] = value; }
        public void SetInt32(int columnIndex, int value) { this[columnIndex] = value; }
        public void SetUInt32(int columnIndex, uint value) { this[columnIndex] = value; }
        public void SetInt64(int columnIndex, long value) { this[columnIndex] = value; }
        public void SetUInt64(int columnIndex, ulong value) { this[columnIndex] = value; }
        public void SetSingle(int columnIndex, float value) { this[columnIndex] = value; }
        public void SetDouble(int columnIndex, double value) { this[columnIndex] = value; }
        public void SetDecimal(int columnIndex, decimal value) { this[columnIndex] = value; }
        public void SetDateTime(int columnIndex, DateTime value) { this[columnIndex] = value; }
        public void SetDate(int columnIndex, DateTime value) { this[columnIndex] = value; }
        public void SetTime(int columnIndex, TimeSpan value) { this[columnIndex] = value; }
        public void SetDateTimeOffset(int columnIndex, DateTimeOffset value) { this[columnIndex] = value; }
        public void SetGuid(int columnIndex, Guid value) { this[columnIndex] = value; }
        public void SetBytes(int columnIndex, byte[] bytesValue) { this[columnIndex] = bytesValue; }
        public void SetString(int columnIndex, string value) { this[columnIndex] = value; }

        public uint GetBlobLength(int columnIndex) { return (uint)((Row.Values[columnIndex] as byte[])?.Length ?? 0); }

        public byte[] GetBlobData(int columnIndex, int offset, int count)
        {
            var data = Row.Values[columnIndex] as byte[] ?? new byte[0];
            count = Math.Max(0, Math.Min(count, data.Length - offset));
            var result = new byte[count];
            Array.Copy(data, offset, result, 0, count);
            return result;
        }

        public void AddBlobData(int columnIndex, byte[] data) { AddBlobData(columnIndex, data, data.Length); }

        public void AddBlobData(int columnIndex, byte[] data, int count)
        {
            var old = Row.Values[columnIndex] as byte[] ?? new byte[0];
            var result = new byte[old.Length + count];
            Array.Copy(old, result, old.Length);
            Array.Copy(data, 0, result, old.Length, count);
            Row.Values[columnIndex] = result;
        }

        public void ResetBlobData(int columnIndex) { Row.Values[columnIndex] = null; }
    }

    /// <summary>A BLOB column of the current row; BlobStream reads its buffer and index (BLOB_COLUMN_*).</summary>
    public sealed class BlobColumn
    {
        readonly PipelineBuffer BLOB_COLUMN_BUFFER_FIELD;
        readonly int BLOB_COLUMN_INDEX_FIELD;

        internal BlobColumn(PipelineBuffer buffer, int column)
        {
            BLOB_COLUMN_BUFFER_FIELD = buffer;
            BLOB_COLUMN_INDEX_FIELD = column;
        }

        public uint Length { get { return BLOB_COLUMN_BUFFER_FIELD.GetBlobLength(BLOB_COLUMN_INDEX_FIELD); } }
        public bool IsNull { get { return BLOB_COLUMN_BUFFER_FIELD.IsNull(BLOB_COLUMN_INDEX_FIELD); } }
        public BufferColumn ColumnInfo { get { return BLOB_COLUMN_BUFFER_FIELD.GetColumnInfo(BLOB_COLUMN_INDEX_FIELD); } }
        public byte[] GetBlobData(int offset, int count) { return BLOB_COLUMN_BUFFER_FIELD.GetBlobData(BLOB_COLUMN_INDEX_FIELD, offset, count); }
        public void AddBlobData(byte[] data) { BLOB_COLUMN_BUFFER_FIELD.AddBlobData(BLOB_COLUMN_INDEX_FIELD, data); }
        public void AddBlobData(byte[] data, int count) { BLOB_COLUMN_BUFFER_FIELD.AddBlobData(BLOB_COLUMN_INDEX_FIELD, data, count); }
        public void ResetBlobData() { BLOB_COLUMN_BUFFER_FIELD.ResetBlobData(BLOB_COLUMN_INDEX_FIELD); }
        public void SetNull() { BLOB_COLUMN_BUFFER_FIELD.SetNull(BLOB_COLUMN_INDEX_FIELD); }
    }

    /// <summary>Finds the buffer index of a column by its lineage ID within a buffer type.</summary>
    internal sealed class PipelineBufferManager : IDTSBufferManager100
    {
        internal readonly Dictionary<int, StoredRowSet> Sets = new Dictionary<int, StoredRowSet>();

        public int FindColumnByLineageID(int hBufferType, int nLineageID)
        {
            if (!Sets.TryGetValue(hBufferType, out var set))
                throw new System.Runtime.InteropServices.COMException("Unknown buffer type " + hBufferType + ".", Runtime.HResults.DTS_E_OBJECTNOTFOUND);
            int i = set.IndexOf(nLineageID);
            if (i < 0)
                throw new System.Runtime.InteropServices.COMException("No column has lineage ID " + nLineageID + " in buffer " + hBufferType + ".", Runtime.HResults.DTS_E_OBJECTNOTFOUND);
            return i;
        }

        public int GetColumnCount(int hBufferType) { return Sets.TryGetValue(hBufferType, out var s) ? s.Columns.Length : 0; }
    }
}
