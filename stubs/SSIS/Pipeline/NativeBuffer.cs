// Stand-in for SSIS: the host's native side of a pipeline buffer, which components reach through PipelineBuffer's private
// members: the buffer as a COM object (IDTSBuffer100, imported by them as IDTSBufferR), and its rows laid out in native
// memory as the column descriptors (DTP_BUFFCOL) say: the value at lOffset (strings null-terminated), the DBStatus at
// lStatusOffset, DT_BYTES' length at lLengthOffset. The memory is filled from the rows' values; values are read back from
// such memory and from the variants callers hand in.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Text;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;

namespace Microsoft.SqlServer.Dts.Pipeline
{
    /// <summary>What managed code sees a COM object of the host as: the runtime callable wrapper of a native buffer.</summary>
    [ComImport, Guid("B711A968-5278-408D-8A3A-3088C3519476")]
    class NativeObject { }

    [ComVisible(true)]
    internal sealed unsafe class NativeBuffer : IDTSBuffer100
    {
        readonly PipelineBuffer owner;
        readonly DTP_BUFFCOL[] layout;
        readonly int rowSize;
        internal IntPtr Columns, Starts;
        IntPtr memory;
        int imageRows = -1;
        object com;
        readonly List<KeyValuePair<StoredRow, IntPtr>> written = new List<KeyValuePair<StoredRow, IntPtr>>();

        internal NativeBuffer(PipelineBuffer owner)
        {
            this.owner = owner;
            var columns = owner.Set.Columns;
            layout = new DTP_BUFFCOL[columns.Length];
            int offset = 0;
            for (int i = 0; i < columns.Length; i++)
            {
                var c = columns[i];
                offset = (offset + 7) & ~7;
                layout[i] = new DTP_BUFFCOL { type = c.DataType, lMaxLength = c.Length, lPrecision = c.Precision, lScale = c.Scale, lCodePage = c.CodePage, lLineageID = c.LineageID, lOffset = offset, lLengthOffset = -1 };
                offset += (Width(c.DataType, c.Length) + 3) & ~3;
                layout[i].lStatusOffset = offset;
                offset += 4;
                if (c.DataType == DataType.DT_BYTES) { layout[i].lLengthOffset = offset; offset += 4; }
            }
            rowSize = Math.Max(8, offset);
            Columns = Marshal.AllocHGlobal(Math.Max(1, layout.Length) * sizeof(DTP_BUFFCOL));
            for (int i = 0; i < layout.Length; i++) ((DTP_BUFFCOL*)Columns)[i] = layout[i];
            Image();
        }

        ~NativeBuffer() { Free(); }

        internal void Free()
        {
            Marshal.FreeHGlobal(memory);
            Marshal.FreeHGlobal(Starts);
            Marshal.FreeHGlobal(Columns);
            memory = Starts = Columns = IntPtr.Zero;
            GC.SuppressFinalize(this);
        }

        /// <summary>The buffer as its COM callers hold it (QueryInterface by their import's Guid reaches this object).</summary>
        internal object Com { get { return com ?? (com = Marshal.GetTypedObjectForIUnknown(Marshal.GetIUnknownForObject(this), typeof(NativeObject))); } }

        /// <summary>Lays each row out in native memory from its values (kept in place while the row count stays).</summary>
        void Image()
        {
            var rows = owner.Rows;
            if (imageRows != rows.Count)
            {
                Marshal.FreeHGlobal(memory);
                Marshal.FreeHGlobal(Starts);
                imageRows = rows.Count;
                memory = Marshal.AllocHGlobal(Math.Max(1, imageRows) * rowSize);
                Starts = Marshal.AllocHGlobal(Math.Max(1, imageRows) * IntPtr.Size);
            }
            for (int r = 0; r < imageRows; r++)
            {
                byte* row = (byte*)memory + (long)r * rowSize;
                ((IntPtr*)Starts)[r] = (IntPtr)row;
                for (int c = 0; c < layout.Length; c++)
                {
                    var d = layout[c];
                    var value = rows[r].Values[c];
                    *(int*)(row + d.lStatusOffset) = (int)(value == null ? DBStatus.S_ISNULL : DBStatus.S_OK);
                    int length = value == null ? 0 : Write(d, value, row + d.lOffset);
                    if (d.lLengthOffset >= 0) *(int*)(row + d.lLengthOffset) = length;
                }
            }
        }

        static int Width(DataType type, int length)
        {
            switch (type)
            {
                case DataType.DT_WSTR: return 2 * (length + 1);
                case DataType.DT_STR: return length + 1;
                case DataType.DT_BYTES: return length;
                case DataType.DT_I1: case DataType.DT_UI1: return 1;
                case DataType.DT_BOOL: case DataType.DT_I2: case DataType.DT_UI2: return 2;
                case DataType.DT_I4: case DataType.DT_UI4: case DataType.DT_R4: return 4;
                case DataType.DT_DBDATE: case DataType.DT_DBTIME: return 6;
                case DataType.DT_DBTIME2: return 12;
                case DataType.DT_DECIMAL: case DataType.DT_GUID: case DataType.DT_DBTIMESTAMP: case DataType.DT_DBTIMESTAMP2: return 16;
                case DataType.DT_NUMERIC: return 19;
                case DataType.DT_DBTIMESTAMPOFFSET: return 20;
                default: return 8;
            }
        }

        static Encoding Text(int codePage) { return codePage == 0 ? Encoding.Default : Encoding.GetEncoding(codePage); }

        /// <summary>Writes a value in its column's native form; gives its length in bytes. A BLOB's data stays with the row.</summary>
        static int Write(DTP_BUFFCOL d, object value, byte* p)
        {
            switch (d.type)
            {
                case DataType.DT_WSTR:
                {
                    var s = Convert.ToString(value, CultureInfo.InvariantCulture);
                    for (int i = 0; i < s.Length; i++) ((char*)p)[i] = s[i];
                    ((char*)p)[s.Length] = '\0';
                    return 2 * s.Length;
                }
                case DataType.DT_STR:
                {
                    var b = Text(d.lCodePage).GetBytes(Convert.ToString(value, CultureInfo.InvariantCulture));
                    Marshal.Copy(b, 0, (IntPtr)p, b.Length);
                    p[b.Length] = 0;
                    return b.Length;
                }
                case DataType.DT_BYTES: { var b = (byte[])value; Marshal.Copy(b, 0, (IntPtr)p, b.Length); return b.Length; }
                case DataType.DT_BOOL: *(short*)p = Convert.ToBoolean(value) ? (short)-1 : (short)0; return 2;
                case DataType.DT_I1: *(sbyte*)p = Convert.ToSByte(value); return 1;
                case DataType.DT_UI1: *p = Convert.ToByte(value); return 1;
                case DataType.DT_I2: *(short*)p = Convert.ToInt16(value); return 2;
                case DataType.DT_UI2: *(ushort*)p = Convert.ToUInt16(value); return 2;
                case DataType.DT_I4: *(int*)p = Convert.ToInt32(value); return 4;
                case DataType.DT_UI4: *(uint*)p = Convert.ToUInt32(value); return 4;
                case DataType.DT_R4: *(float*)p = Convert.ToSingle(value); return 4;
                case DataType.DT_I8: *(long*)p = Convert.ToInt64(value); return 8;
                case DataType.DT_UI8: *(ulong*)p = Convert.ToUInt64(value); return 8;
                case DataType.DT_R8: *(double*)p = Convert.ToDouble(value); return 8;
                case DataType.DT_CY: *(long*)p = decimal.ToOACurrency(Convert.ToDecimal(value)); return 8;
                case DataType.DT_DECIMAL: *(decimal*)p = Convert.ToDecimal(value); return 16;
                case DataType.DT_NUMERIC:
                {
                    // DB_NUMERIC: precision, scale, sign (1 positive), then the magnitude at the column's scale, little-endian
                    var v = Convert.ToDecimal(value);
                    var bits = decimal.GetBits(decimal.Truncate(Math.Abs(v) * (decimal)Math.Pow(10, d.lScale)));
                    p[0] = (byte)d.lPrecision; p[1] = (byte)d.lScale; p[2] = (byte)(v < 0 ? 0 : 1);
                    for (int i = 0; i < 4; i++) ((int*)(p + 3))[i] = i < 3 ? bits[i] : 0;
                    return 19;
                }
                case DataType.DT_DATE: *(double*)p = ((DateTime)value).ToOADate(); return 8;
                case DataType.DT_FILETIME: *(long*)p = ((DateTime)value).ToFileTimeUtc(); return 8;
                case DataType.DT_GUID: *(Guid*)p = (Guid)value; return 16;
                case DataType.DT_DBDATE: { var t = (DateTime)value; *(DTP_DBDATE*)p = new DTP_DBDATE { year = (short)t.Year, month = (ushort)t.Month, day = (ushort)t.Day }; return 6; }
                case DataType.DT_DBTIME: { var t = (TimeSpan)value; *(DTP_DBTIME*)p = new DTP_DBTIME { hour = (ushort)t.Hours, minute = (ushort)t.Minutes, second = (ushort)t.Seconds }; return 6; }
                case DataType.DT_DBTIME2:
                {
                    // the fraction in the 100-nanosecond units its readers format with seven digits
                    var t = (TimeSpan)value;
                    *(DTP_DBTIME2*)p = new DTP_DBTIME2 { hour = (ushort)t.Hours, minute = (ushort)t.Minutes, second = (ushort)t.Seconds, fraction = (uint)(t.Ticks % TimeSpan.TicksPerSecond) };
                    return 12;
                }
                case DataType.DT_DBTIMESTAMP: case DataType.DT_DBTIMESTAMP2:
                {
                    var t = (DateTime)value;
                    *(DTP_DBTIMESTAMP*)p = new DTP_DBTIMESTAMP { year = (short)t.Year, month = (ushort)t.Month, day = (ushort)t.Day, hour = (ushort)t.Hour, minute = (ushort)t.Minute, second = (ushort)t.Second, fraction = (uint)(t.Ticks % TimeSpan.TicksPerSecond * 100) };
                    return 16;
                }
                case DataType.DT_DBTIMESTAMPOFFSET:
                {
                    var t = (DateTimeOffset)value;
                    *(DTP_DBTIMESTAMPOFFSET*)p = new DTP_DBTIMESTAMPOFFSET { year = (short)t.Year, month = (ushort)t.Month, day = (ushort)t.Day, hour = (ushort)t.Hour, minute = (ushort)t.Minute, second = (ushort)t.Second, fraction = (uint)(t.Ticks % TimeSpan.TicksPerSecond * 100), timezone_hour = (short)t.Offset.Hours, timezone_minute = (short)t.Offset.Minutes };
                    return 20;
                }
                default: return 0;
            }
        }

        /// <summary>Reads a value from its native form; a string's or DT_BYTES' length in bytes, or below 0 for a null-terminated string.</summary>
        internal static object Read(DTP_BUFFCOL d, byte* p, int length)
        {
            switch (d.type)
            {
                case DataType.DT_WSTR: return length < 0 ? new string((char*)p) : new string((char*)p, 0, length / 2);
                case DataType.DT_STR:
                    if (length < 0) for (length = 0; p[length] != 0; length++) { }
                    return Text(d.lCodePage).GetString(p, length);
                case DataType.DT_BYTES: { var b = new byte[length]; Marshal.Copy((IntPtr)p, b, 0, length); return b; }
                case DataType.DT_BOOL: return *(short*)p != 0;
                case DataType.DT_I1: return *(sbyte*)p;
                case DataType.DT_UI1: return *p;
                case DataType.DT_I2: return *(short*)p;
                case DataType.DT_UI2: return *(ushort*)p;
                case DataType.DT_I4: return *(int*)p;
                case DataType.DT_UI4: return *(uint*)p;
                case DataType.DT_R4: return *(float*)p;
                case DataType.DT_I8: return *(long*)p;
                case DataType.DT_UI8: return *(ulong*)p;
                case DataType.DT_R8: return *(double*)p;
                case DataType.DT_CY: return decimal.FromOACurrency(*(long*)p);
                case DataType.DT_DECIMAL: return *(decimal*)p;
                case DataType.DT_NUMERIC: return new decimal(((int*)(p + 3))[0], ((int*)(p + 3))[1], ((int*)(p + 3))[2], p[2] == 0, p[1]);
                case DataType.DT_DATE: return DateTime.FromOADate(*(double*)p);
                case DataType.DT_FILETIME: return DateTime.FromFileTimeUtc(*(long*)p);
                case DataType.DT_GUID: return *(Guid*)p;
                case DataType.DT_DBDATE: { var t = *(DTP_DBDATE*)p; return new DateTime(t.year, t.month, t.day); }
                case DataType.DT_DBTIME: { var t = *(DTP_DBTIME*)p; return new TimeSpan(t.hour, t.minute, t.second); }
                case DataType.DT_DBTIME2: { var t = *(DTP_DBTIME2*)p; return new TimeSpan(t.hour, t.minute, t.second).Add(new TimeSpan(t.fraction)); }
                case DataType.DT_DBTIMESTAMP: case DataType.DT_DBTIMESTAMP2:
                {
                    var t = *(DTP_DBTIMESTAMP*)p;
                    return new DateTime(t.year, t.month, t.day, t.hour, t.minute, t.second).AddTicks(t.fraction / 100);
                }
                case DataType.DT_DBTIMESTAMPOFFSET:
                {
                    var t = *(DTP_DBTIMESTAMPOFFSET*)p;
                    return new DateTimeOffset(new DateTime(t.year, t.month, t.day, t.hour, t.minute, t.second).AddTicks(t.fraction / 100), new TimeSpan(t.timezone_hour, t.timezone_minute, 0));
                }
                default: return null;
            }
        }

        /// <summary>Fixed-size values of up to eight bytes travel in the variant itself, the others by a pointer to their bytes.</summary>
        static bool InVariant(DataType type) { return type != DataType.DT_STR && type != DataType.DT_WSTR && type != DataType.DT_BYTES && Width(type, 0) <= 8; }

        StoredRow Row(int hRow) { return owner.Rows[hRow]; }

        static Exception Unused() { return new NotSupportedException("No caller of the native buffer uses this member."); }

        public void LockData() { Image(); }
        public void UnlockData() { }
        public uint GetRowCount() { return (uint)owner.Rows.Count; }
        public uint GetColumnCount() { return (uint)layout.Length; }
        public void GetColumnInfo(int hCol, ref DTP_BUFFCOL pBufferCol) { pBufferCol = layout[hCol]; }
        public bool IsEndOfRowset() { return owner.EndOfRowset; }

        public void GetRowStarts(uint cFlatRows, IntPtr pulFirstRowAddress)
        {
            if (imageRows != owner.Rows.Count) Image();
            long bytes = Math.Min(cFlatRows, (uint)imageRows) * (long)IntPtr.Size;
            Buffer.MemoryCopy((void*)Starts, (void*)pulFirstRowAddress, bytes, bytes);
        }

        /// <summary>A copy of the rows and their end-of-rowset mark, the host's own to release.</summary>
        public IDTSBuffer100 Clone(IDTSComponentMetaData100 pOwner) { return (IDTSBuffer100)owner.Copy().Native.Com; }

        /// <summary>The value as a variant: its type (DT_NULL for a null), its length in bytes, the value or a pointer to it in the row's memory.</summary>
        public void GetData(int hRow, int hCol, void* pvSource)
        {
            var v = (DTP_VARIANT*)pvSource;
            var value = Row(hRow).Values[hCol];
            var d = layout[hCol];
            v->vt = (ushort)(value == null ? DataType.DT_NULL : d.type);
            v->u.llVal = 0;
            if (value == null) { v->dwLength = 0; return; }
            if (imageRows != owner.Rows.Count) Image();
            byte* slot = (byte*)((IntPtr*)Starts)[hRow] + d.lOffset;
            v->dwLength = (uint)Write(d, value, slot);
            if (InVariant(d.type)) Buffer.MemoryCopy(slot, &v->u, 8, v->dwLength);
            else v->u.pbyteVal = (IntPtr)slot;
        }

        /// <summary>Sets the value from a variant as GetData gives it; an empty variant leaves the value as it is.</summary>
        public void SetData(int hRow, int hCol, void* var)
        {
            var v = (DTP_VARIANT*)var;
            var type = (DataType)v->vt;
            if (type == DataType.DT_EMPTY) return;
            if (type == DataType.DT_NULL) { Row(hRow).Values[hCol] = null; return; }
            var d = layout[hCol];
            d.type = type;
            Row(hRow).Values[hCol] = owner.Store(hCol, Read(d, InVariant(type) ? (byte*)&v->u : (byte*)v->u.pbyteVal, (int)v->dwLength));
        }

        public void GetBLOBLength(int hRow, int hCol, out uint pulNumBytes) { pulNumBytes = (uint)((Row(hRow).Values[hCol] as byte[])?.Length ?? 0); }

        public void GetBLOBData(int hRow, int hCol, uint ulBlobOffset, byte* pbDest, uint ulBytesToRead, out uint ulActualBytesRead)
        {
            var data = Row(hRow).Values[hCol] as byte[] ?? new byte[0];
            ulActualBytesRead = (uint)Math.Max(0, Math.Min((long)ulBytesToRead, data.Length - (long)ulBlobOffset));
            if (ulActualBytesRead > 0) Marshal.Copy(data, (int)ulBlobOffset, (IntPtr)pbDest, (int)ulActualBytesRead);
        }

        public void AddBLOBData(int hRow, int hCol, ref byte pDataBuffer, uint ulData)
        {
            var old = Row(hRow).Values[hCol] as byte[] ?? new byte[0];
            var data = new byte[old.Length + ulData];
            Array.Copy(old, data, old.Length);
            fixed (byte* p = &pDataBuffer) Marshal.Copy((IntPtr)p, data, old.Length, (int)ulData);
            Row(hRow).Values[hCol] = data;
        }

        public IDTSBLOBObject100 GetBLOBObject(int hRow, int hCol) { return new BlobObject { Data = (byte[])(Row(hRow).Values[hCol] as byte[])?.Clone() }; }

        public void SetBLOBFromObject(int hRow, int hCol, IDTSBLOBObject100 pBlobObject) { Row(hRow).Values[hCol] = (byte[])((BlobObject)pBlobObject).Data?.Clone(); }

        /// <summary>Adds a row whose values the caller writes into native memory, its start given back through phRow.</summary>
        public int AddRow(IntPtr phRow)
        {
            owner.AddRow();
            *(IntPtr*)phRow = written[written.Count - 1].Value;
            return owner.CurrentRow;
        }

        /// <summary>Native memory for an added row, each status preset to "not written" (-1): the values written there are
        /// read into the row when the rowset ends (Collect); a column set through the managed buffer keeps its value.</summary>
        internal IntPtr NewRow(StoredRow row)
        {
            var memory = (byte*)Marshal.AllocHGlobal(rowSize);
            foreach (var d in layout) *(int*)(memory + d.lStatusOffset) = -1;
            written.Add(new KeyValuePair<StoredRow, IntPtr>(row, (IntPtr)memory));
            return (IntPtr)memory;
        }

        internal void Collect()
        {
            foreach (var w in written)
            {
                for (int c = 0; c < layout.Length; c++)
                    if (!PipelineBuffer.IsBlob(layout[c].type) && *(int*)((byte*)w.Value + layout[c].lStatusOffset) != -1)
                        w.Key.Values[c] = Value(layout[c], (byte*)w.Value);
                Marshal.FreeHGlobal(w.Value);
            }
            written.Clear();
        }

        /// <summary>A column's value in a row laid out in native memory (null by its status).</summary>
        internal static object Value(DTP_BUFFCOL d, byte* row)
        {
            if (*(int*)(row + d.lStatusOffset) == (int)DBStatus.S_ISNULL) return null;
            return Read(d, row + d.lOffset, d.lLengthOffset >= 0 ? *(int*)(row + d.lLengthOffset) : -1);
        }
        void IDTSBuffer100.DirectRow() { throw Unused(); }
        void IDTSBuffer100.MoveRow() { throw Unused(); }
        void IDTSBuffer100.SwapRows() { throw Unused(); }
        void IDTSBuffer100.GetType() { throw Unused(); }
        void IDTSBuffer100.GetBoundaryInfo() { throw Unused(); }
        void IDTSBuffer100.RemoveRow() { throw Unused(); }
        void IDTSBuffer100.GetID() { throw Unused(); }
        void IDTSBuffer100.GetManager() { throw Unused(); }
        void IDTSBuffer100.GetDataByRef() { throw Unused(); }
        void IDTSBuffer100.GetBLOBStream() { throw Unused(); }
        void IDTSBuffer100.SetBLOBFromStream() { throw Unused(); }
        void IDTSBuffer100.ResetBLOBData() { throw Unused(); }
        void IDTSBuffer100.IsNull() { throw Unused(); }
        void IDTSBuffer100.SetStatus() { throw Unused(); }
        void IDTSBuffer100.GetStatus() { throw Unused(); }
        void IDTSBuffer100.PrepareDataStatusForInsert() { throw Unused(); }
        void IDTSBuffer100.SetEndOfRowset() { throw Unused(); }
        void IDTSBuffer100.GetRowDataBytes() { throw Unused(); }
    }

    /// <summary>A BLOB's data handed between buffers by object (GetBLOBObject, SetBLOBFromObject).</summary>
    [ComVisible(true)]
    internal sealed class BlobObject : IDTSBLOBObject100
    {
        internal byte[] Data;
        public void ResetData() { Data = null; }
    }

    /// <summary>The host's wrapper of a managed component, through which BLOB data of its buffers is read and added.</summary>
    [ComVisible(true)]
    internal sealed class ManagedComponentWrapper : IDTSManagedComponentWrapper100
    {
        internal static readonly ManagedComponentWrapper Instance = new ManagedComponentWrapper();

        public unsafe byte[] GetBLOBData(IDTSBuffer100 pBuffer, int hRow, int hCol, uint lOffset, uint lCount)
        {
            var data = new byte[lCount];
            uint read = 0;
            if (lCount > 0)
                fixed (byte* p = data) pBuffer.GetBLOBData(hRow, hCol, lOffset, p, lCount, out read);
            Array.Resize(ref data, (int)read);
            return data;
        }

        public void AddBLOBData(IDTSBuffer100 pBuffer, int hRow, int hCol, ref byte[] data)
        {
            if (data.Length > 0) pBuffer.AddBLOBData(hRow, hCol, ref data[0], (uint)data.Length);
        }
    }
}
