/*
 * Keeps sorted runs of rows either in memory or in temporary files, and lets callers read each run
 * forwards and, where the type supports it, backwards. BucketHandle wraps any run and records its
 * first entry, last entry and size at construction, so callers can compare runs by their ends
 * without reading them. MemoryRowBucket copies a slice of pipeline buffer rows into an array that
 * can be sorted in place. BinaryEntryCache and FileRowBucket write entries to a temporary file in
 * CacheEntries, which must run before First, Last or any enumeration gives useful results, and
 * delete that file when disposed.
 */
using System;
using System.Collections.Generic;
using WelreRio.ExSort;
using System.IO;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;

/// <summary>
/// Wraps one run behind IReverseEnumerable so callers get its bounds and size from fields,
/// whichever of the three constructors built it.
/// </summary>
sealed class BucketHandle<TA> : IDisposable
{
    /// <summary>
    /// The wrapped run; Dispose casts it to IDisposable, so whatever is stored here must implement
    /// IDisposable.
    /// </summary>
    internal IReverseEnumerable<TA> _bucket;
    /// <summary>
    /// Copied when the handle is built, so it does not change if the run is later sorted or
    /// reordered.
    /// </summary>
    internal TA _first;
    internal TA _last;
    /// <summary>
    /// Entry count captured at construction; for a file cache it is the value the caller passes in,
    /// not a count read from the cache.
    /// </summary>
    internal long _size;
    /// <summary>
    /// True only for the array constructor, which builds its own SortableBucket; false when an
    /// existing bucket is wrapped.
    /// </summary>
    internal bool _local;
    /// <summary>
    /// True for the array and sortable-bucket constructors, false for a file cache.
    /// </summary>
    internal bool _available;

    /// <summary>
    /// Builds a SortableBucket over the array and takes size from that bucket's Count; entries must
    /// hold at least one element, because entries[0] and entries[_size - 1] are read directly.
    /// </summary>
    internal BucketHandle(TA[] entries, int count = -1)
    {
        var rvrsEnum = new SortableBucket<TA>(entries, count);
        this._bucket = rvrsEnum;
        this._available = this._local = true;
        this._size = rvrsEnum.Count;
        // First and last are read from the input array, so they are the ends in the order the
        // array had when passed in.
        this._first = entries[0];
        this._last = entries[this._size - 1];
    }

    /// <summary>
    /// Wraps an existing sortable bucket and reads its First, Last and Count once, here.
    /// </summary>
    internal BucketHandle(ISortableBucket<TA> bucket)
    {
        this._bucket = bucket;
        this._local = false;
        this._available = true;
        this._size = bucket.Count;
        this._first = bucket.First;
        this._last = bucket.Last;
    }

    /// <summary>
    /// Wraps a file cache; size comes from the caller, for example the value its CacheEntries
    /// returned, and First and Last are read now, so CacheEntries should already have run.
    /// </summary>
    internal BucketHandle(ICacheBucket<TA> bucket, long size)
    {
        this._bucket = bucket;
        // Both flags are false, which sets file caches apart from the other two constructor paths.
        this._available = this._local = false;
        this._size = size;
        this._first = bucket.First;
        this._last = bucket.Last;
    }

    /// <summary>
    /// Chooses the direction per call; with reverse true a FileRowBucket throws
    /// NotSupportedException from its GetReverseEnumerator.
    /// </summary>
    internal IEnumerator<TA> GetEnumerator(bool reverse)
    {
        return reverse ? _bucket.GetReverseEnumerator() : _bucket.GetEnumerator();
    }

    /// <summary>
    /// Disposes the wrapped bucket whether called from Dispose or from the finalizer.
    /// </summary>
    protected void Dispose(bool disposing)
    {
        if (_bucket != null)
            (_bucket as IDisposable).Dispose();
    }

    ~BucketHandle()
    {
        this.Dispose(true);
    }

    public void Dispose()
    {
        this.Dispose(true);
    }
}

/// <summary>
/// Holds a copied slice of pipeline buffer rows as an array that is sorted in place, with First and
/// Last taken from the current array order.
/// </summary>
sealed class MemoryRowBucket : ISortableBucket<BufferRow>
{
    private BufferRow[] _buffer;

    /// <summary>
    /// Copies rows start to end - 1, end being exclusive: with start 2 and end 5 it builds 3 rows
    /// from buffer rows 2, 3 and 4. It moves buffer.CurrentRow to each row in turn, so the buffer's
    /// current row is left at end - 1 afterwards.
    /// </summary>
    public MemoryRowBucket(PipelineBuffer buffer, int[] inputColumnBufferIndexLookup, int start, int end)
    {
        _buffer = new BufferRow[end - start];
        for (int i = 0; i < _buffer.Length; i++)
        {
            // Each BufferRow is built from whichever row is current, so the position must be set
            // before the constructor call.
            buffer.CurrentRow = i + start;
            _buffer[i] = new BufferRow(buffer, inputColumnBufferIndexLookup);
        }
    }

    ~MemoryRowBucket()
    {
        Dispose();
    }

    /// <summary>
    /// Index-based, so an empty slice (start equal to end) throws here and in Last.
    /// </summary>
    public BufferRow First { get { return _buffer[0]; } }
    public BufferRow Last { get { return _buffer[_buffer.Length - 1]; } }
    public long Count { get { return _buffer.Length; } }
    /// <summary>
    /// Reorders the array in place, after which First and Last return the smallest and largest rows
    /// under the comparer.
    /// </summary>
    public void Sort(IComparer<BufferRow> comparer) { Array.Sort(_buffer, comparer); }
    /// <summary>
    /// Releases the array only; any call after this that uses _buffer fails with a
    /// NullReferenceException.
    /// </summary>
    public void Dispose() { _buffer = null; }

    /// <summary>
    /// Walks the array from the last index down to 0, with no copy of the array.
    /// </summary>
    public IEnumerator<BufferRow> GetReverseEnumerator()
    {
        for (int i = _buffer.Length - 1; i >= 0; i--)
            yield return _buffer[i];
    }

    #region Not important

    /// <summary>
    /// Forward order, through the array's own generic enumerator.
    /// </summary>
    public IEnumerator<BufferRow> GetEnumerator()
    {
        return ((IEnumerable<BufferRow>)_buffer).GetEnumerator();
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        return _buffer.GetEnumerator();
    }
    #endregion
}

/// <summary>
/// A version of FileRowBucket that does not support SSIS row type.
/// </summary>
sealed class BinaryEntryCache : ICacheBucket<object[]>
{
    /// <summary>
    /// Column types taken from the first cached entry; they fix how every entry is written and read
    /// back.
    /// </summary>
    protected Type[] _columns;
    protected Stream _stream;
    /// <summary>
    /// Null until CacheEntries writes an entry; First and Last use null to mean nothing has been
    /// cached.
    /// </summary>
    private object[] _first;
    private object[] _last;
    /// <summary>
    /// Path of the temporary file; non-null only after the public constructor creates it, and
    /// Dispose uses it to know whether there is a file to delete.
    /// </summary>
    private string _tempFilename;

    public const int DefaultBufferSize = 8192;

    /// <summary>
    /// Leaves the stream and columns unset; only the public constructors open a file.
    /// </summary>
    protected BinaryEntryCache()
    {
        _first = _last = null;
        _tempFilename = null;
    }

    /// <summary>
    /// Creates a fresh temporary file and wraps it in a BufferedStream of bufferSize bytes;
    /// capacity is not used by this constructor.
    /// </summary>
    public BinaryEntryCache(long capacity, int bufferSize)
        : this()
    {
        // The FileStream is owned through _stream, so disposing _stream closes the file before
        // Dispose deletes it.
        var fs = File.Open(_tempFilename = Path.GetTempFileName(), FileMode.OpenOrCreate, FileAccess.ReadWrite);
        this._stream = new BufferedStream(fs, bufferSize);
    }

    public BinaryEntryCache(long capacity)
        : this(capacity, DefaultBufferSize)
    {
    }

    /// <summary>
    /// Infers each column's type from the runtime types of the first entry, once; every value in
    /// that entry must be non-null, or GetType throws NullReferenceException.
    /// </summary>
    protected void _EnsureColumnTypes(object[] entry)
    {
        if (this._columns == null)
        {
            this._columns = new Type[entry.Length];
            for (var i = 0; i < entry.Length; i++)
            {
                // Later entries must hold these same types, since _WriteEntry casts each value to
                // them and a mismatch throws InvalidCastException.
                this._columns[i] = entry[i].GetType();
            }
        }
    }
    /// <summary>
    /// Reads one entry, column by column, into the given array, using the types fixed by
    /// _EnsureColumnTypes, so _columns must be set before the first call. An EndOfStreamException
    /// turns into a false result, which is how forward reading stops at the end of the file.
    /// </summary>
    protected bool _ReadEntry(BinaryReader reader, ref object[] entry)
    {
        try
        {
            for (var i = 0; i < this._columns.Length; i++)
            {
                var type = this._columns[i];
                if (type == typeof(System.Int32))
                    entry[i] = reader.ReadInt32();
                else if (type == typeof(System.UInt32))
                    entry[i] = reader.ReadUInt32();
                else if (type == typeof(System.Int64))
                    entry[i] = reader.ReadInt64();
                else if (type == typeof(System.UInt64))
                    entry[i] = reader.ReadUInt64();
                else if (type == typeof(System.Int16))
                    entry[i] = reader.ReadInt16();
                else if (type == typeof(System.UInt16))
                    entry[i] = reader.ReadUInt16();
                else if (type == typeof(System.String))
                    entry[i] = reader.ReadString();
                else if (type == typeof(System.Single))
                    entry[i] = reader.ReadSingle();
                else if (type == typeof(System.Double))
                    entry[i] = reader.ReadDouble();
                else if (type == typeof(System.Boolean))
                    entry[i] = reader.ReadBoolean();
                else if (type == typeof(System.Byte))
                    entry[i] = reader.ReadByte();
                else if (type == typeof(System.SByte))
                    entry[i] = reader.ReadSByte();
                else if (type == typeof(System.Char))
                    entry[i] = reader.ReadChar();
                else if (type == typeof(System.Decimal))
                    entry[i] = reader.ReadDecimal();
                else
                    throw new InvalidDataException("Unexpected data type: " + type);
            }
            return true;
        }
        catch (EndOfStreamException) { }
        // Reached when the stream ran out during this entry's fields; entry may then hold a mix of
        // new and old values.
        return false;
    }
    /// <summary>
    /// Writes one entry's values with BinaryWriter in _columns order; a type outside the listed
    /// primitives, decimal and string throws InvalidDataException.
    /// </summary>
    protected bool _WriteEntry(BinaryWriter writer, object[] entry)
    {
        try
        {
            for (var i = 0; i < this._columns.Length; i++)
            {
                var type = this._columns[i];
                if (type == typeof(System.Int32))
                    writer.Write((System.Int32)entry[i]);
                else if (type == typeof(System.UInt32))
                    writer.Write((System.UInt32)entry[i]);
                else if (type == typeof(System.Int64))
                    writer.Write((System.Int64)entry[i]);
                else if (type == typeof(System.UInt64))
                    writer.Write((System.UInt64)entry[i]);
                else if (type == typeof(System.Int16))
                    writer.Write((System.Int16)entry[i]);
                else if (type == typeof(System.UInt16))
                    writer.Write((System.UInt16)entry[i]);
                else if (type == typeof(System.String))
                    writer.Write((System.String)entry[i]);
                else if (type == typeof(System.Single))
                    writer.Write((System.Single)entry[i]);
                else if (type == typeof(System.Double))
                    writer.Write((System.Double)entry[i]);
                else if (type == typeof(System.Boolean))
                    writer.Write((System.Boolean)entry[i]);
                else if (type == typeof(System.Byte))
                    writer.Write((System.Byte)entry[i]);
                else if (type == typeof(System.SByte))
                    writer.Write((System.SByte)entry[i]);
                else if (type == typeof(System.Char))
                    writer.Write((System.Char)entry[i]);
                else if (type == typeof(System.Decimal))
                    writer.Write((System.Decimal)entry[i]);
                else
                    throw new InvalidDataException("Unexpected data type: " + type);
            }
            return true;
        }
        catch (EndOfStreamException) { }
        return false;
    }

    /// <summary>
    /// Writes every entry from the enumerator and returns how many were written. Each record is the
    /// entry's fields followed by an 8-byte Int64 holding the stream position where that entry
    /// began; GetReverseEnumerator follows these positions back through the file. The first entry
    /// also fixes the column types.
    /// </summary>
    public long CacheEntries(IEnumerator<object[]> enumerator)
    {
        object[] entry = null;
        long count = 0;
        // The writer is never disposed, because disposing a BinaryWriter closes the stream beneath
        // it and _stream must stay open for the enumerators.
        var writer = new BinaryWriter(_stream);
        try
        {
            while (enumerator.MoveNext())
            {
                entry = enumerator.Current;
                if (this._first == null)
                {
                    this._first = entry;
                    this._EnsureColumnTypes(entry);
                }
                // Captured before the fields are written, so it is the entry's start offset.
                var pos = _stream.Position;
                if (!this._WriteEntry(writer, entry))
                    break;
                // The trailing offset: for an entry at offset 18, the Int64 value 18 follows its
                // fields.
                writer.Write(pos);
                count++;
            }
        }
        catch (IOException) { throw; }
        // The last enumerated entry, or null if the enumerator was empty; these are references to
        // the enumerator's arrays, not copies.
        this._last = entry;
        // Pushes buffered bytes into the file so later reads through the same stream see every
        // record.
        _stream.Flush();
        return count;
    }
    /// <summary>
    /// Throws InvalidOperationException when nothing has been cached.
    /// </summary>
    public object[] First
    {
        get { return this._first ?? throw new InvalidOperationException("Nothing cached"); }
    }

    public object[] Last
    {
        get { return this._last ?? throw new InvalidOperationException("Nothing cached"); }
    }

    /// <summary>
    /// Rewinds to the start and reads records in order. The same entry array is filled on every
    /// step, so a yielded entry is overwritten by the next MoveNext.
    /// </summary>
    public IEnumerator<object[]> GetEnumerator()
    {
        _stream.Seek(0, SeekOrigin.Begin);
        var reader = new BinaryReader(_stream);
        // Needs _columns, so CacheEntries must have stored at least one entry before this runs.
        var entry = new object[_columns.Length];
        while (this._ReadEntry(reader, ref entry))
        {
            yield return entry;
            // Skips the 8-byte offset that ends each record, putting the reader at the next
            // entry's fields.
            reader.ReadInt64();
        }
    }

    /// <summary>
    /// Walks the file backwards through the trailing offsets. With entry A at 0 (10 bytes, offset
    /// stored at 10) and B at 18 (offset stored at 28), it seeks to end - 8 = 28, reads 18, reads B
    /// at 18, then seeks to 18 - 8 = 10, reads 0 and reads A. It stops after A because its offset
    /// is 0.
    /// </summary>
    public IEnumerator<object[]> GetReverseEnumerator()
    {
        // The last 8 bytes of the file are the start offset of the final entry.
        _stream.Seek(-8, SeekOrigin.End);
        var reader = new BinaryReader(_stream);
        var entry = new object[_columns.Length];
        var loc = 0L;
        while (true)
        {
            // Read at a trailing offset slot: the start of the entry just before this position.
            loc = reader.ReadInt64();
            _stream.Seek(loc, SeekOrigin.Begin);
            // Both enumerators move the same _stream, so mixing forward and reverse reads on one
            // cache moves a single shared position.
            if (!this._ReadEntry(reader, ref entry))
                yield break;
            yield return entry;
            // Offset 0 is the first entry, so nothing is left before it.
            if (loc == 0)
                yield break;
            // move to prev entry posistion
            _stream.Seek(loc - 8, SeekOrigin.Begin);
        }
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        return this.GetEnumerator();
    }

    /// <summary>
    /// Deletes the file now and suppresses the finalizer, since the cleanup has already run.
    /// </summary>
    public void Dispose()
    {
        this.Dispose(true);
        GC.SuppressFinalize(this);
    }

    /// <summary>
    /// Clears first and last every time. The stream is disposed and the file deleted only when
    /// disposing is true and a file exists. The finalizer passes false, so that path leaves both
    /// alone.
    /// </summary>
    protected void Dispose(bool disposing)
    {
        _first = _last = null;
        // A non-short-circuit &, so both operands are evaluated; the result is the same as &&
        // here.
        if (_tempFilename != null & disposing)
        {
            _stream.Dispose();
            _stream = null;
            File.Delete(_tempFilename);
            _tempFilename = null;
        }
    }

    /// <summary>
    /// Calls Dispose(false), so a cache that is only finalized keeps its temporary file.
    /// </summary>
    ~BinaryEntryCache()
    {
        this.Dispose(false);
    }

}

/// <summary>
/// Caches BufferRow values in a temporary file, writing each column according to the SSIS data type
/// of the component's first output. The first and last rows are also kept as objects in memory. It
/// can only be read forwards.
/// </summary>
sealed class FileRowBucket : ICacheBucket<BufferRow>
{
    private BufferRow _first;
    private BufferRow _last;
    /// <summary>
    /// Rows written by the last CacheEntries call; GetEnumerator uses it to know how many rows to
    /// read.
    /// </summary>
    private int _count;
    /// <summary>
    /// Remaining capacity: starts at the constructor's capacity and drops by one per cached row,
    /// and CacheEntries stops once it reaches 0.
    /// </summary>
    private long _length;

    private BinaryReader _input;

    /// <summary>
    /// When true, GetEnumerator gives each yielded row its own array instead of reusing one.
    /// </summary>
    private readonly bool _keepLastInMemory;
    /// <summary>
    /// Holds the full path of the cache file, not a directory: either a temp file name or a random
    /// name inside the given directory.
    /// </summary>
    private readonly string _tempDir;
    private readonly int _bufferSize;
    /// <summary>
    /// One SSIS data type per output column, in column order; the write and read switches both
    /// follow this list, so they must agree on each type's layout.
    /// </summary>
    private readonly List<Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType> _columns;

    /// <summary>
    /// Captures capacity, buffer size and the output column types from the component's first
    /// output; no file is created until CacheEntries calls Create.
    /// </summary>
    internal FileRowBucket(long capacity, IDTSComponentMetaData100 component, string tempDir, int bufferSize, bool keepLastInMemory)
    {
        this._length = capacity;
        this._bufferSize = bufferSize;
        this._keepLastInMemory = keepLastInMemory;
        // GetTempFileName creates an empty file at once, while the combined path is only a name
        // until Create makes the file.
        this._tempDir = tempDir == null ? Path.GetTempFileName() : Path.Combine(tempDir, Path.GetRandomFileName());
        var columns = component.OutputCollection[0].OutputColumnCollection;

        this._columns = new List<Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType>(columns.Count);
        foreach (IDTSOutputColumn100 column in columns)
            this._columns.Add(column.DataType);
    }

    public BufferRow First
    {
        get { return this._first; }
    }

    public BufferRow Last
    {
        get { return this._last; }
    }

    /// <summary>
    /// Closes any open reader first, so its handle on the file is released before File.Create
    /// truncates or recreates it.
    /// </summary>
    public FileStream Create()
    {
        if (_input != null)
            _input.Close();
        _input = null;
        return File.Create(this._tempDir, this._bufferSize, FileOptions.SequentialScan);
    }

    /// <summary>
    /// Writes up to capacity rows and returns how many were written. Each column is a bool presence
    /// flag, then the value when present. Row values are also copied into array so the first and
    /// last rows can be kept as objects.
    /// </summary>
    public long CacheEntries(IEnumerator<BufferRow> enumerator)
    {
        // Working copy of one row; it is replaced after the first row so _first keeps its own
        // array.
        object[] array = new object[_columns.Count];
        using (FileStream fileStream = this.Create())
        {
            using (BinaryWriter writer = new BinaryWriter(fileStream))
            {
                this._count = 0;
                // Checking _length first means no extra row is pulled from the enumerator once
                // capacity is used up.
                while (_length > 0 && enumerator.MoveNext())
                {
                    BufferRow current = enumerator.Current;
                    for (var i = 0; i < _columns.Count; i++)
                    {
                        object o = current[i];
                        array[i] = o;
                        // A null value is stored as the false flag alone; on reading, that flag
                        // restores null without reading a value.
                        if (o == null)
                        {
                            writer.Write(false);
                            continue;
                        }
                        writer.Write(true);
                        Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType dataType = this._columns[i];
                        Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType dataType2 = dataType;
                        // Each case's byte layout must match the matching case in ReadByteByByte.
                        switch (dataType2)
                        {
                            // Only the presence flag is written for this type.
                            case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_NULL:
                                break;
                            case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_BOOL:
                                writer.Write((bool)o);
                                break;
                            case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_I1:
                                writer.Write((sbyte)o);
                                break;
                            case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_I2:
                                writer.Write((short)o);
                                break;
                            case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_I4:
                                writer.Write((int)o);
                                break;
                            case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_I8:
                                writer.Write((long)o);
                                break;
                            case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_UI1:
                                writer.Write((byte)o);
                                break;
                            case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_UI2:
                                writer.Write((ushort)o);
                                break;
                            case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_UI4:
                                writer.Write((uint)o);
                                break;
                            case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_UI8:
                                writer.Write((ulong)o);
                                break;
                            case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_R4:
                                writer.Write((float)o);
                                break;
                            case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_R8:
                                writer.Write((double)o);
                                break;
                            case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_GUID:
                                // Always 16 bytes, read back with ReadBytes(16).
                                writer.Write(((Guid)o).ToByteArray(), 0, 16);
                                break;
                            case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_STR:
                            case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_WSTR:
                            case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_NTEXT:
                            case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_TEXT:
                                writer.Write((string)o);
                                break;
                            case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_CY:
                            case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_NUMERIC:
                            case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_DECIMAL:
                                writer.Write((decimal)o);
                                break;
                            // Offset ticks first, then the value's ticks; reading rebuilds the
                            // offset from the first Int64.
                            case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_DBTIMESTAMPOFFSET:
                                {
                                    var dto = (DateTimeOffset)o;
                                    writer.Write(dto.Offset.Ticks);
                                    writer.Write(dto.Ticks);
                                    break;
                                }
                            // Stores the DateTimeKind as one byte ahead of the ticks so the kind
                            // survives the round trip.
                            case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_FILETIME:
                            case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_DATE:
                            case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_DBDATE:
                            case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_DBTIME:
                            case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_DBTIME2:
                            case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_DBTIMESTAMP:
                            case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_DBTIMESTAMP2:
                                {
                                    var dt = (DateTime)o;
                                    writer.Write((byte)dt.Kind);
                                    writer.Write(dt.Ticks);
                                    break;
                                }
                            // Length-prefixed: an Int32 count, then that many bytes.
                            case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_BYTES:
                            case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_IMAGE:
                                {
                                    var bytes = (byte[])o;
                                    writer.Write(bytes.Length);
                                    writer.Write(bytes, 0, bytes.Length);
                                    break;
                                }
                            // Any other SSIS type stops caching with an exception whose message
                            // comes from the resource format.
                            default:
                                throw new Exception(string.Format(Res.Common.UnhandledType_1P, dataType.ToString()));
                        }
                    }
                    // After the first row is captured, array is replaced, so later rows do not
                    // overwrite _first's values.
                    if (this._count == 0)
                    {
                        this._first = new BufferRow(array);
                        array = new object[this._columns.Count];
                    }
                    this._count++;
                    this._length--;
                }
                // With one row, array was already replaced by an empty one, so _first is reused;
                // otherwise array still holds the final row's values. For rows A, B, C, _first is
                // A and _last is built from C's values.
                this._last = this._count == 1 ? this._first : new BufferRow(array);
            }
        }
        return this._count;
    }

    /// <summary>
    /// The file has no back offsets, so reverse reading is not offered.
    /// </summary>
    public IEnumerator<BufferRow> GetReverseEnumerator()
    {
        throw new NotSupportedException();
    }

    /// <summary>
    /// Reads rows from the start of the file. It yields the cached _first for row 0 and builds new
    /// rows for the middle ones. The final row is never read; the cached _last is yielded instead.
    /// With _count 3 it reads row 0 (yielding _first) and row 1 (yielding a new row), then yields
    /// _last.
    /// </summary>
    public IEnumerator<BufferRow> GetEnumerator()
    {
        object[] objBuf = new object[_columns.Count];
        this.SetupReader();
        int i = 0;
        // Runs _count - 1 times, because the last row comes from memory.
        while (i < _count - 1)
        {
            // Row 0 is still read from the file even though _first is yielded, so the reader moves
            // past it to row 1.
            this.ReadByteByByte(objBuf);
            if (i == 0)
                yield return _first;
            else
                yield return new BufferRow(objBuf);
            // Allocates a fresh array so the next read does not write into the one just passed to
            // BufferRow.
            if (this._keepLastInMemory)
                objBuf = new object[_columns.Count];
            i++;
        }
        // Yielded even when _count is 0, so an empty cache still yields a single _last.
        yield return _last;
    }

    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
        return GetEnumerator();
    }

    public void Dispose() { Dispose(true); GC.SuppressFinalize(this); }

    /// <summary>
    /// Closes the reader and deletes the file if it exists. A failed delete is swallowed, so
    /// disposal does not throw for a file that is still locked.
    /// </summary>
    protected void Dispose(bool disposing)
    {
        if (_input != null)
            _input.Close();
        _input = null;
        // The file exists only after Create ran, or from the start when GetTempFileName supplied
        // the path.
        if (File.Exists(_tempDir))
        {
            try
            {
                File.Delete(_tempDir);
            } catch (Exception) { }
        }
    }

    /// <summary>
    /// The finalizer runs the same cleanup, so an undisposed cache still removes its file when
    /// collected.
    /// </summary>
    ~FileRowBucket()
    {
        this.Dispose(true);
    }

    /// <summary>
    /// Opens a new read-only handle from the start of the file and closes any earlier one, so each
    /// enumeration restarts at row 0.
    /// </summary>
    private void SetupReader()
    {
        if (_input != null)
            _input.Close();
        _input = new BinaryReader(File.Open(this._tempDir, FileMode.Open,
                                            FileAccess.Read, FileShare.Read));
    }

    /// <summary>
    /// Fills row with one row's values in column order, reading the presence flag and then the
    /// value for each column, as CacheEntries laid them out.
    /// </summary>
    private void ReadByteByByte(object[] row)
    {
        for (var i = 0; i < _columns.Count; i++)
        {
            var dataType = _columns[i];
            {
                // False means the value was null when written, and nothing more is stored for this
                // column.
                if (!_input.ReadBoolean())
                    row[i] = null;
                else
                {
                    switch (dataType)
                    {
                        case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_NULL:
                            break;
                        case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_BOOL:
                            row[i] = _input.ReadBoolean();
                            break;
                        case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_I1:
                            row[i] = _input.ReadSByte();
                            break;
                        case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_I2:
                            row[i] = _input.ReadInt16();
                            break;
                        case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_I4:
                            row[i] = _input.ReadInt32();
                            break;
                        case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_I8:
                            row[i] = _input.ReadInt64();
                            break;
                        case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_UI1:
                            row[i] = _input.ReadByte();
                            break;
                        case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_UI2:
                            row[i] = _input.ReadUInt16();
                            break;
                        case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_UI4:
                            row[i] = _input.ReadUInt32();
                            break;
                        case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_UI8:
                            row[i] = _input.ReadUInt64();
                            break;
                        case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_R4:
                            row[i] = _input.ReadSingle();
                            break;
                        case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_R8:
                            row[i] = _input.ReadDouble();
                            break;
                        case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_GUID:
                            // Reads the 16 bytes written from Guid.ToByteArray.
                            row[i] = new Guid(_input.ReadBytes(16));
                            break;
                        case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_STR:
                        case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_WSTR:
                        case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_NTEXT:
                        case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_TEXT:
                            row[i] = _input.ReadString();
                            break;
                        case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_CY:
                        case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_NUMERIC:
                        case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_DECIMAL:
                            row[i] = _input.ReadDecimal();
                            break;
                        case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_DBTIMESTAMPOFFSET:
                            {
                                // The first Int64 is the offset ticks, the second the value's
                                // ticks, matching the write order.
                                var ts = new TimeSpan(_input.ReadInt64());
                                row[i] = new DateTimeOffset(_input.ReadInt64(), ts);
                                break;
                            }
                        case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_FILETIME:
                        case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_DATE:
                        case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_DBDATE:
                        case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_DBTIME:
                        case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_DBTIME2:
                        case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_DBTIMESTAMP:
                        case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_DBTIMESTAMP2:
                            {
                                // The kind byte comes before the ticks.
                                var kind = (DateTimeKind)_input.ReadByte();
                                row[i] = new DateTime(_input.ReadInt64(), kind);
                                break;
                            }
                        case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_BYTES:
                        case Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType.DT_IMAGE:
                            {
                                var count = _input.ReadInt32();
                                // A length of 0 gives null, so an empty byte array is read back as
                                // null.
                                row[i] = count > 0 ? _input.ReadBytes(count) : null;
                                break;
                            }
                        default:
                            throw new Exception(string.Format(Res.Common.UnhandledType_1P, dataType.ToString()));
                    }
                }
            }
        }
    }
}
