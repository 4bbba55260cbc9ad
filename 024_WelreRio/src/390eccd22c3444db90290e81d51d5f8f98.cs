/*
 * Sorts rows by several columns and spills rows of objects to a temporary file that can be read
 * forwards or backwards. SortComparer slots each column into the position given by its afz() value
 * and builds one compare delegate per column from its agb() data type. Compare walks the columns
 * in that order, and the first column with a nonzero result decides. DiskBackedBucket takes its
 * column types from the first cached row and writes each row with BinaryWriter. After each row it
 * writes that row's start offset, and the reverse enumerator follows these offsets back to the
 * start of the file.
 */
using System;
using System.IO;

/// <summary>
/// Orders SortRow values column by column, using the column order and delegates fixed in the
/// constructor.
/// </summary>
internal sealed class SortComparer : System.Collections.Generic.IComparer<SortRow>
{
    public delegate int CompareDelegate(object p0, object p1);

    /// <summary>
    /// Holds one delegate per sort position, at the same index as the matching entry in columns.
    /// </summary>
    private readonly CompareDelegate[] comparers;
    private readonly SortColumnInfo[] columns;

    /// <summary>
    /// Each afz() value must lie from 1 to sortColumns.Count and be distinct. A value outside that
    /// range throws IndexOutOfRangeException.
    /// </summary>
    public SortComparer(System.Collections.Generic.ICollection<SortColumnInfo> sortColumns)
    {
        this.columns = new SortColumnInfo[sortColumns.Count];
        this.comparers = new CompareDelegate[sortColumns.Count];
        foreach (SortColumnInfo field in sortColumns)
        {
            // afz() is one-based, so a column whose afz() is 1 lands in slot 0 and is compared
            // first.
            int index = field.afz() - 1;
            this.columns[index] = field;
            // Building the delegate here makes an unsupported data type fail when the comparer is
            // created, not partway through a sort.
            this.comparers[index] = CreateComparer(field);
        }
    }

    /// <summary>
    /// Returns the result of the first column that differs. If every column ties, it returns 0. For
    /// example, with two columns where x and y both hold 7 in the first, the second column decides.
    /// </summary>
    public int Compare(SortRow x, SortRow y)
    {
        int result = 0;
        for (int i = 0; i < this.comparers.Length; i++)
        {
            SortColumnInfo column = this.columns[i];
            // agd() selects the cell in each row that this column reads.
            object obj = x[column.agd()];
            object obj2 = y[column.agd()];
            // A null in x sorts before any non-null value, and two nulls tie. A null only in y
            // still goes to the delegate, and for string columns string.Compare ranks null below
            // any string.
            if (obj == null)
            {
                result = ((obj2 == null) ? 0 : (-1));
            }
            else
            {
                result = this.comparers[i](obj, obj2);
            }
            // When agf() is false the sign flips, giving descending order. For example, ints 3 and
            // 5 give -1, which becomes 1, so y sorts first. Negating 0 leaves a tie, so the loop
            // still moves on.
            if (!column.agf())
            {
                result = -result;
            }
            if (result != 0)
            {
                break;
            }
        }
        return result;
    }

    /// <summary>
    /// Picks how two non-null cells of a column are compared, based on the column's agb() data
    /// type.
    /// </summary>
    private static CompareDelegate CreateComparer(SortColumnInfo column)
    {
        switch (column.agb())
        {
            // These four types throw InvalidDataException with the column's agd() and type name,
            // so no delegate exists for them.
            case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_EMPTY:
            case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_NULL:
            case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_BYTES:
            case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_IMAGE:
                throw new InvalidDataException(string.Format(Res.SortPlus.ErrUnsupportedDataType_2P, column.agd(), column.agb().ToString()));
            case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_STR:
            case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_WSTR:
            case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_TEXT:
            case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_NTEXT:
                // The lambda captures column, so agl() and agh() are read on every comparison and
                // passed as the two settings of string.Compare. Both cells must be strings, or the
                // cast throws InvalidCastException.
                return delegate(object p0, object p1)
                {
                    return string.Compare((string)p0, (string)p1, column.agl(), column.agh());
                };
            default:
                // p0 must implement IComparable. With boxed primitives, p1 must have the same
                // runtime type, or CompareTo throws ArgumentException.
                return delegate(object p0, object p1)
                {
                    return ((IComparable)p0).CompareTo(p1);
                };
        }
    }
}

/// <summary>
/// Each record is the row's columns in BinaryWriter format, followed by an 8-byte Int64 holding the
/// record's start offset.
/// </summary>
internal sealed class DiskBackedBucket : WelreRio.ExSort.ICacheBucket<object[]>, WelreRio.ExSort.IReverseEnumerable<object[]>, System.Collections.Generic.IEnumerable<object[]>, System.Collections.IEnumerable, IDisposable
{
    /// <summary>
    /// Holds the runtime type of each column, taken from the first cached row. Every later row must
    /// match it, or the casts in _WriteEntry throw.
    /// </summary>
    protected System.Type[] _columns;
    protected Stream _stream;
    /// <summary>
    /// first and last hold the first and last rows given to CacheEntries, for the First and Last
    /// properties.
    /// </summary>
    private object[] first;
    private object[] last;
    /// <summary>
    /// Holds the temp file path while this instance owns the file. Dispose only closes the stream
    /// and deletes the file while it is non-null.
    /// </summary>
    private string tempFileName;
    public const int DefaultBufferSize = 8192;

    /// <summary>
    /// Leaves tempFileName null, so a subclass that sets _stream itself keeps ownership of that
    /// stream at Dispose.
    /// </summary>
    protected DiskBackedBucket()
    {
        this.first = (this.last = null);
        this.tempFileName = null;
    }

    public DiskBackedBucket(long capacity, int bufferSize) : this()
    {
        // GetTempFileName creates an empty file, which OpenOrCreate then opens for both writing
        // and reading back.
        Stream stream = File.Open(this.tempFileName = System.IO.Path.GetTempFileName(), FileMode.OpenOrCreate, FileAccess.ReadWrite);
        this._stream = new BufferedStream(stream, bufferSize);
    }

    public DiskBackedBucket(long capacity) : this(capacity, 8192)
    {
    }

    /// <summary>
    /// Runs only while _columns is null, so the first row fixes the layout for the whole file. A
    /// null cell in that row throws NullReferenceException at GetType.
    /// </summary>
    protected void _EnsureColumnTypes(object[] entry)
    {
        if (this._columns == null)
        {
            this._columns = new System.Type[entry.Length];
            for (int i = 0; i < entry.Length; i++)
            {
                this._columns[i] = entry[i].GetType();
            }
        }
    }

    /// <summary>
    /// Reads one record into entry, overwriting its cells in place. Returns false when the stream
    /// ends partway or at the start of a record, and the cells read so far stay changed.
    /// </summary>
    protected bool _ReadEntry(BinaryReader reader, ref object[] entry)
    {
        bool result;
        try
        {
            // Reads the cells in the same column order and with the same type as _WriteEntry wrote
            // them. A string carries its own length prefix, so records can differ in size.
            for (int i = 0; i < this._columns.Length; i++)
            {
                Type type = this._columns[i];
                if (type == typeof(int))
                {
                    entry[i] = reader.ReadInt32();
                }
                else
                {
                    if (type == typeof(uint))
                    {
                        entry[i] = reader.ReadUInt32();
                    }
                    else
                    {
                        if (type == typeof(long))
                        {
                            entry[i] = reader.ReadInt64();
                        }
                        else
                        {
                            if (type == typeof(ulong))
                            {
                                entry[i] = reader.ReadUInt64();
                            }
                            else
                            {
                                if (type == typeof(short))
                                {
                                    entry[i] = reader.ReadInt16();
                                }
                                else
                                {
                                    if (type == typeof(ushort))
                                    {
                                        entry[i] = reader.ReadUInt16();
                                    }
                                    else
                                    {
                                        if (type == typeof(string))
                                        {
                                            entry[i] = reader.ReadString();
                                        }
                                        else
                                        {
                                            if (type == typeof(float))
                                            {
                                                entry[i] = reader.ReadSingle();
                                            }
                                            else
                                            {
                                                if (type == typeof(double))
                                                {
                                                    entry[i] = reader.ReadDouble();
                                                }
                                                else
                                                {
                                                    if (type == typeof(bool))
                                                    {
                                                        entry[i] = reader.ReadBoolean();
                                                    }
                                                    else
                                                    {
                                                        if (type == typeof(byte))
                                                        {
                                                            entry[i] = reader.ReadByte();
                                                        }
                                                        else
                                                        {
                                                            if (type == typeof(sbyte))
                                                            {
                                                                entry[i] = reader.ReadSByte();
                                                            }
                                                            else
                                                            {
                                                                if (type == typeof(char))
                                                                {
                                                                    entry[i] = reader.ReadChar();
                                                                }
                                                                else
                                                                {
                                                                    if (type == typeof(decimal))
                                                                    {
                                                                        entry[i] = reader.ReadDecimal();
                                                                    }
                                                                    else
                                                                    {
                                                                        throw new InvalidDataException(string.Concat(StringResources.bme(1183969340), type));
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            result = true;
        }
        catch (EndOfStreamException)
        {
            result = false;
        }
        return result;
    }

    /// <summary>
    /// Writes one record in the column order fixed by _columns. A type outside the listed
    /// primitives, string and decimal throws InvalidDataException.
    /// </summary>
    protected bool _WriteEntry(BinaryWriter writer, object[] entry)
    {
        bool result;
        try
        {
            for (int i = 0; i < this._columns.Length; i++)
            {
                Type type = this._columns[i];
                if (type == typeof(int))
                {
                    writer.Write((int)entry[i]);
                }
                else
                {
                    if (type == typeof(uint))
                    {
                        writer.Write((uint)entry[i]);
                    }
                    else
                    {
                        if (type == typeof(long))
                        {
                            writer.Write((long)entry[i]);
                        }
                        else
                        {
                            if (type == typeof(ulong))
                            {
                                writer.Write((ulong)entry[i]);
                            }
                            else
                            {
                                if (type == typeof(short))
                                {
                                    writer.Write((short)entry[i]);
                                }
                                else
                                {
                                    if (type == typeof(ushort))
                                    {
                                        writer.Write((ushort)entry[i]);
                                    }
                                    else
                                    {
                                        if (type == typeof(string))
                                        {
                                            writer.Write((string)entry[i]);
                                        }
                                        else
                                        {
                                            if (type == typeof(float))
                                            {
                                                writer.Write((float)entry[i]);
                                            }
                                            else
                                            {
                                                if (type == typeof(double))
                                                {
                                                    writer.Write((double)entry[i]);
                                                }
                                                else
                                                {
                                                    if (type == typeof(bool))
                                                    {
                                                        writer.Write((bool)entry[i]);
                                                    }
                                                    else
                                                    {
                                                        if (type == typeof(byte))
                                                        {
                                                            writer.Write((byte)entry[i]);
                                                        }
                                                        else
                                                        {
                                                            if (type == typeof(sbyte))
                                                            {
                                                                writer.Write((sbyte)entry[i]);
                                                            }
                                                            else
                                                            {
                                                                if (type == typeof(char))
                                                                {
                                                                    writer.Write((char)entry[i]);
                                                                }
                                                                else
                                                                {
                                                                    if (type == typeof(decimal))
                                                                    {
                                                                        writer.Write((decimal)entry[i]);
                                                                    }
                                                                    else
                                                                    {
                                                                        throw new InvalidDataException(string.Concat(StringResources.bme(1183969340), type));
                                                                    }
                                                                }
                                                            }
                                                        }
                                                    }
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            result = true;
        }
        catch (EndOfStreamException)
        {
            result = false;
        }
        return result;
    }

    /// <summary>
    /// Appends rows at the stream's current position and returns how many rows were written. For
    /// example, with three int columns the first record takes bytes 0 to 11 and its trailer holding
    /// 0 takes 12 to 19. The next record starts at 20, and its trailer at 32 holds 20.
    /// </summary>
    public long CacheEntries(System.Collections.Generic.IEnumerator<object[]> entries)
    {
        object[] entry = null;
        long count = 0L;
        // The writer is left undisposed because disposing it would also close _stream, which the
        // enumerators still read.
        BinaryWriter writer = new BinaryWriter(this._stream);
        while (entries.MoveNext())
        {
            entry = entries.Current;
            // Only the first row of the first non-empty call sets first and the column layout.
            if (this.first == null)
            {
                this.first = entry;
                this._EnsureColumnTypes(entry);
            }
            // The start offset is taken before the row is written, so the trailer points back to
            // the record's first byte.
            long position = this._stream.Position;
            if (!this._WriteEntry(writer, entry))
            {
                break;
            }
            writer.Write(position);
            count += 1L;
        }
        // An IOException goes to the caller, so Last is set only when every entry was written
        // with its trailer.
        this.last = entry;
        // Pushes the BufferedStream's pending bytes to the temp file.
        this._stream.Flush();
        return count;
    }

    /// <summary>
    /// Throws InvalidOperationException until CacheEntries has seen a row, and again after Dispose
    /// clears it.
    /// </summary>
    public object[] First
    {
        get
        {
            return this.first ?? throw new InvalidOperationException(StringResources.bme(1183969318));
        }
    }

    public object[] Last
    {
        get
        {
            return this.last ?? throw new InvalidOperationException(StringResources.bme(1183969399));
        }
    }

    /// <summary>
    /// Because this is an iterator, the seek runs on the first MoveNext. It needs at least one
    /// cached row, since _columns is null until then.
    /// </summary>
    public System.Collections.Generic.IEnumerator<object[]> GetEnumerator()
    {
        this._stream.Seek(0L, SeekOrigin.Begin);
        BinaryReader reader = new BinaryReader(this._stream);
        // One array is reused for every row, so each yielded row is overwritten on the next
        // MoveNext. A caller that keeps rows must copy them.
        object[] entry = new object[this._columns.Length];
        while (this._ReadEntry(reader, ref entry))
        {
            yield return entry;
            // Skips the 8-byte trailer so the next read starts at the next record. Enumerators
            // share _stream's position, so two of them must not be interleaved.
            reader.ReadInt64();
        }
    }

    /// <summary>
    /// Walks the records from last to first through their trailers. With the 20-byte records above
    /// and 60 bytes in all, it reads offset 40 at byte 52, then 20 at byte 32, then 0 at byte 12,
    /// and stops after the record at 0.
    /// </summary>
    public System.Collections.Generic.IEnumerator<object[]> GetReverseEnumerator()
    {
        // The last 8 bytes are the last record's trailer. This needs at least one cached record,
        // since the seek cannot go before the start of the file.
        this._stream.Seek(-8L, SeekOrigin.End);
        BinaryReader reader = new BinaryReader(this._stream);
        object[] entry = new object[this._columns.Length];
        long position = 0L;
        for (;;)
        {
            position = reader.ReadInt64();
            this._stream.Seek(position, SeekOrigin.Begin);
            if (!this._ReadEntry(reader, ref entry))
            {
                yield break;
            }
            yield return entry;
            // Offset 0 marks the first record, so there is nothing further back to read.
            if (position == 0L)
            {
                yield break;
            }
            // The 8 bytes just before a record are the trailer of the record before it.
            this._stream.Seek(position - 8L, SeekOrigin.Begin);
        }
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        return this.GetEnumerator();
    }

    public void Dispose()
    {
        this.Dispose(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Always drops the First and Last rows. Closing the stream and deleting the file happen only
    /// on an explicit Dispose, and only once, because tempFileName is cleared.
    /// </summary>
    protected void Dispose(bool disposing)
    {
        this.first = (this.last = null);
        if (this.tempFileName != null & disposing)
        {
            this._stream.Dispose();
            this._stream = null;
            File.Delete(this.tempFileName);
            this.tempFileName = null;
        }
    }

    /// <summary>
    /// The finalizer passes false, so it only clears references and leaves the stream and temp file
    /// alone.
    /// </summary>
    ~DiskBackedBucket()
    {
        this.Dispose(false);
    }
}
