/*
 * Parses flat-file bytes straight into SSIS pipeline buffer memory, or into string arrays for
 * previews, without going through a text reader. TryCreate maps each output column to its file
 * column position and builds a reader. Read then skips the preamble, header rows and leading data
 * rows, and parses each remaining row with the fixed-width, ragged-right or delimited loop. Every
 * loop pulls bytes from one shared lookahead window, feeds each field byte by byte into a
 * per-field parse state, and writes the finished value at the column's offset in the current row.
 * Parse and truncation failures follow each column's row disposition, and a redirected row is
 * reported once the whole row is consumed.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Text;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;
using WelreRio.SqlServer.SSIS.Patch;
using DataType = Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType;
using DTP_DBDATE = Microsoft.SqlServer.Dts.Runtime.Wrapper.DTP_DBDATE;
using DTP_DBTIME = Microsoft.SqlServer.Dts.Runtime.Wrapper.DTP_DBTIME;
using DTP_DBTIME2 = Microsoft.SqlServer.Dts.Runtime.Wrapper.DTP_DBTIME2;
using DTP_DBTIMESTAMP = Microsoft.SqlServer.Dts.Runtime.Wrapper.DTP_DBTIMESTAMP;
using DTP_DBTIMESTAMP2 = Microsoft.SqlServer.Dts.Runtime.Wrapper.DTP_DBTIMESTAMP2;
using DTP_DBTIMESTAMPOFFSET = Microsoft.SqlServer.Dts.Runtime.Wrapper.DTP_DBTIMESTAMPOFFSET;
using IDTSName100 = Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSName100;


namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// State lives in fields rather than being passed between methods. The lookahead window, the
    /// current row's error report and the per-column failure flags are shared by all parsing loops,
    /// so the methods depend on being called in stream order.
    /// </summary>
    sealed class FlatFileFastReader
    {
        private readonly Stream _stream;
        private readonly IDTSBufferR _buffer;
        /// <summary>
        /// Indexed by file column position, not by buffer column. A slot stays null when no output
        /// column maps to that file column, and every parsing loop skips null slots.
        /// </summary>
        private readonly FastColumn[] _fastColumns;
        private readonly bool _fixedWidth;
        private readonly bool _raggedRight;
        /// <summary>
        /// Width of each file column, counted in bytes for single-byte encodings and in characters
        /// otherwise. Both the fixed-width and the ragged-right loops use it.
        /// </summary>
        private readonly int[] _columnWidths;
        /// <summary>
        /// Records which of the 256 byte values decode to whitespace. It is built only for
        /// fixed-width or ragged-right files in a single-byte encoding; otherwise it is null, and
        /// trimming decodes the field instead.
        /// </summary>
        private readonly bool[] _columnWhitespace;
        /// <summary>
        /// Status slot offset of every buffer column, including columns this reader never fills, so
        /// a freshly added row can have all its statuses set in one pass.
        /// </summary>
        private readonly int[] _bufferColumnStatusOffsets;
        /// <summary>
        /// Column delimiter bytes per file column. An index past the end means that column is ended
        /// by the row delimiter.
        /// </summary>
        private readonly byte[][] _delimiters;
        private readonly byte[] _rowDelimiter;
        private readonly byte[] _quoteBytes;
        /// <summary>
        /// Per file column flag saying whether a leading quote sequence opens a quoted field.
        /// </summary>
        private readonly bool[] _textQualified;
        /// <summary>
        /// Single byte accepted as the decimal point by the floating and decimal parsers.
        /// </summary>
        private readonly byte _decimalSeparator;
        private readonly Encoding _encoding;
        private readonly bool _singleByteEncoding;
        private readonly ComponentHelper _componentHelper;
        private readonly Action<int, int, string, string> _handleErrorRow;
        /// <summary>
        /// Raw bytes of the current row, collected by FastAdvance so a redirected or previewed row
        /// can be reported as text. Null when nothing consumes them.
        /// </summary>
        private readonly List<byte> _sourceBytes;
        /// <summary>
        /// Used to add rows when _findFirstSpecialColumnOffset is set. Also used for the indexer
        /// writes of the types converted through the pipeline.
        /// </summary>
        private readonly PipelineBuffer _newPipelineBuffer;
        /// <summary>
        /// When true, rows are added through the PipelineBuffer rather than through the raw buffer
        /// interface. It is set when any column needs indexer conversion or redirects errors or
        /// truncations.
        /// </summary>
        private readonly bool _findFirstSpecialColumnOffset;
        /// <summary>
        /// Non-public PipelineBuffer field that is read after each AddRow to obtain the new row's
        /// address.
        /// </summary>
        private readonly FieldInfo _nextPipelineBufferInternalMutatedField;
        /// <summary>
        /// Error report for the current row. Only the first failing column's code, lineage ID and
        /// message are kept, and FastWriteRow passes them on.
        /// </summary>
        private bool _dataRowReported;
        private int _errorCode;
        private int _errorLineageId;
        private string _worstMessage;
        private IntPtr _currentOutputRow;
        private readonly CultureInfo _culture;
        /// <summary>
        /// Scratch buffer for field bytes that are parsed only after the whole field is read. It
        /// grows by doubling and is reused across fields and rows.
        /// </summary>
        private byte[] _fieldBytes;
        /// <summary>
        /// When set, non-last columns also stop at the row delimiter, so a short row ends early.
        /// Without it, a row delimiter inside such a column is taken as data.
        /// </summary>
        private readonly bool _alwaysCheckForRowDelimiters;
        private readonly int _headerRowsToSkip;
        private readonly int _dataRowsToSkip;
        /// <summary>
        /// When null or empty, header rows are consumed like data rows.
        /// </summary>
        private readonly byte[] _headerRowDelimiter;
        /// <summary>
        /// True only for delimited files. Only then is a zero-length field kept as is or given the
        /// type's empty value instead of being parsed.
        /// </summary>
        private readonly bool _delimitedReadBeyondRowWidth;
        /// <summary>
        /// Together with _delimitedReadBeyondRowWidth, an empty field leaves the column as it was
        /// when the row was added, instead of writing an empty value.
        /// </summary>
        private readonly bool _retainNulls;
        /// <summary>
        /// Byte order mark of the encoding, possibly empty. It is skipped once at the start of the
        /// stream when present.
        /// </summary>
        private readonly byte[] _preamble;
        /// <summary>
        /// Window onto the stream: bytes from _lookaheadOffset up to _lookaheadEnd are unread. It
        /// holds at least 1 MiB and at least the longest delimiter or quote, so any single pattern
        /// fits when FastEnsureBytes compacts it to the front.
        /// </summary>
        private readonly byte[] _lookaheadBytes;
        private int _lookaheadOffset;
        private int _lookaheadEnd;
        /// <summary>
        /// Set only for previews. No output rows are added, and each finished field is decoded into
        /// _currentPreviewValues instead of being written to a buffer.
        /// </summary>
        private bool _preserveSourceBytes;
        /// <summary>
        /// Per-row switch, recomputed by FastPreserveStart, that tells FastAdvance whether to
        /// record consumed bytes.
        /// </summary>
        private bool _preserveDataRowValue;
        /// <summary>
        /// Becomes true once the preamble and skipped rows are consumed, so preview values are
        /// captured only for rows that are returned.
        /// </summary>
        private bool _previewInitialized;
        private int _dataRowNumber;
        /// <summary>
        /// Receives one decoded string per file column while a preview row is parsed. Columns that
        /// are never reached stay null.
        /// </summary>
        private string[] _currentPreviewValues;

        /// <summary>
        /// Copies the file layout from flatFileUtils and precomputes lookups that depend on the
        /// encoding and the buffer. For previews, buffer, componentHelper and the pipeline buffer
        /// are null, and the parts that need them are skipped.
        /// </summary>
        private FlatFileFastReader(
            Stream stream,
            FlatFileFastUtils flatFileUtils,
            IDTSBufferR buffer,
            FastColumn[] fastColumns,
            bool retainNulls,
            ComponentHelper componentHelper,
            Action<int, int, string, string> handleErrorRow,
            PipelineBuffer newPipelineBuffer,
            bool findFirstSpecialColumnOffset,
            bool preserveDataRowSource)
        {
            _stream                      = stream;
            _buffer                      = buffer;
            _fastColumns                 = fastColumns;
            _fixedWidth                  = flatFileUtils.IsFixedWidth;
            _raggedRight                 = flatFileUtils.IsRaggedRight;
            _columnWidths                = flatFileUtils.ColumnWidths;
            _delimiters                  = flatFileUtils.Delimiters;
            _rowDelimiter                = flatFileUtils.RowDelimiter;
            _quoteBytes                  = flatFileUtils.QuoteBytes;
            _textQualified               = flatFileUtils.TextQualified;
            _decimalSeparator            = flatFileUtils.DecimalSeparator;
            _alwaysCheckForRowDelimiters = flatFileUtils.AlwaysCheckForRowDelimiters;
            _headerRowsToSkip            = flatFileUtils.HeaderRowsToSkip;
            _dataRowsToSkip              = flatFileUtils.DataRowsToSkip;
            _headerRowDelimiter          = flatFileUtils.HeaderRowDelimiter;
            _delimitedReadBeyondRowWidth = !flatFileUtils.IsFixedWidth && !flatFileUtils.IsRaggedRight;
            _retainNulls                 = retainNulls;
            _encoding                    = flatFileUtils.Encoding;
            _culture                     = flatFileUtils.Culture;
            _preamble                    = _encoding.GetPreamble();
            _singleByteEncoding          = _encoding.IsSingleByte;
            _componentHelper             = componentHelper;
            _handleErrorRow              = handleErrorRow;
            _newPipelineBuffer           = newPipelineBuffer;
            _findFirstSpecialColumnOffset = findFirstSpecialColumnOffset;

            // The non-public field is looked up once here, so a missing field fails construction
            // rather than the first row.
            if (_findFirstSpecialColumnOffset)
            {
                _nextPipelineBufferInternalMutatedField = typeof(PipelineBuffer).GetField(
                    "m_internalNextBufferAddress",
                    BindingFlags.Instance | BindingFlags.NonPublic);
                if (_nextPipelineBufferInternalMutatedField == null)
                    throw new InvalidOperationException(
                        "Could not find internal SSIS field required to estimate pipeline buffer rows.");
            }

            // The window starts at 1 MiB and grows only when a delimiter, the row delimiter or the
            // quote sequence is longer, because FastMatchesAt needs a whole pattern in the window
            // at once.
            var maxLogicalDelimiterLength = 1048576;
            if (_delimiters != null)
                for (var i = 0; i < _delimiters.Length; ++i)
                    if (_delimiters[i].Length > maxLogicalDelimiterLength)
                        maxLogicalDelimiterLength = _delimiters[i].Length;

            if (_rowDelimiter != null && _rowDelimiter.Length > maxLogicalDelimiterLength)
                maxLogicalDelimiterLength = _rowDelimiter.Length;

            if (_quoteBytes != null && _quoteBytes.Length > maxLogicalDelimiterLength)
                maxLogicalDelimiterLength = _quoteBytes.Length;

            _lookaheadBytes = new byte[maxLogicalDelimiterLength];
            _sourceBytes    = preserveDataRowSource ? new List<byte>() : null;
            _fieldBytes     = new byte[32 * 1024];

            // Trimming is needed only for fixed-width and ragged-right fields. For a single-byte
            // encoding each of the 256 byte values is decoded once and classed as whitespace or
            // not, so trimming becomes a table lookup per byte.
            if (_fixedWidth || _raggedRight)
            {
                if (_singleByteEncoding)
                {
                    _columnWhitespace = new bool[256];
                    var byteValues = new byte[256];
                    for (var i = 0; i < byteValues.Length; ++i)
                        byteValues[i] = (byte) i;

                    var chars = _encoding.GetChars(byteValues);
                    for (var i = 0; i < byteValues.Length && i < chars.Length; ++i)
                        _columnWhitespace[i] = char.IsWhiteSpace(chars[i]);
                }
                else
                {
                    _columnWhitespace = null;
                }
            }

            // Previews pass no buffer, which leaves this empty. Otherwise every buffer column's
            // status offset is read once for FastAddOutputRow.
            _bufferColumnStatusOffsets = new int[0];
            if (_buffer != null)
            {
                var bufferColumnCount = _buffer.GetColumnCount();
                _bufferColumnStatusOffsets = new int[(int) bufferColumnCount];
                for (var i = 0; i < _bufferColumnStatusOffsets.Length; i++)
                {
                    var bufferColumn = new DTP_BUFFCOL();
                    _buffer.GetColumnInfo(i, ref bufferColumn);
                    _bufferColumnStatusOffsets[i] = bufferColumn.lStatusOffset;
                }
            }
        }

        /// <summary>
        /// Returns false with no reader when the stream is null or when any mapped output column
        /// has a type that FastDataTypeSupported rejects. Output columns without external metadata
        /// are ignored. Each mapped column goes to its file position, found by looking up the
        /// external column's name in outputColumnToFileColumnMap; a name missing from the map makes
        /// the int cast throw.
        /// </summary>
        public static bool TryCreate(
            ConnectionManager connectionManager,
            Stream stream,
            IDTSOutput100 output,
            PipelineBuffer pipelineBuffer,
            ComponentHelper componentHelper,
            Hashtable outputColumnToFileColumnMap,
            bool retainNulls,
            Action<int, int, string, string> handleErrorRow,
            out FlatFileFastReader reader)
        {
            reader = null;
            if (stream == null)
                return false;

            var flatFileUtils = new FlatFileFastUtils(connectionManager);
            // The raw row-level buffer is read by name from the PipelineBuffer through
            // Utils.GetField. It supplies the column layouts and the fast AddRow path.
            var buffer = (IDTSBufferR) Utils.GetField(pipelineBuffer, "dtspBufferInternal");
            var fastColumns = new FastColumn[flatFileUtils.FileColumnCount];
            var hasErrorDispositions = false;

            foreach (IDTSOutputColumn100 outputColumn in output.OutputColumnCollection)
            {
                if (outputColumn.ExternalMetadataColumnID == 0)
                    continue;

                if (!FastDataTypeSupported(outputColumn.DataType))
                    return false;

                var bufferColumnIndex = componentHelper.GetColumnBufferIndex(output.Buffer, output, outputColumn.Name);
                var bufferColumn = new DTP_BUFFCOL();
                buffer.GetColumnInfo(bufferColumnIndex, ref bufferColumn);
                // DecodeFastParse is set for numeric, boolean and GUID columns when the encoding
                // is not ASCII compatible, because their parsers read bytes as ASCII characters.
                // Such fields are first collected raw and then decoded in FastWriteValueCore.
                var fastColumn = new FastColumn
                {
                    BufferColumn            = bufferColumn,
                    BufferIndex             = bufferColumnIndex,
                    DataType                = outputColumn.DataType,
                    Name                    = outputColumn.Name,
                    Precision               = outputColumn.Precision,
                    Scale                   = outputColumn.Scale,
                    ErrorRowDisposition     = outputColumn.ErrorRowDisposition,
                    TruncationRowDisposition= outputColumn.TruncationRowDisposition,
                    DecodeFastParse         = !flatFileUtils.AsciiCompatibleEncoding && FastNeedsCharacterDecode(outputColumn.DataType),
                    OutputColumn            = outputColumn
                };


                var externalColumn = output.ExternalMetadataColumnCollection
                    .GetObjectByID(outputColumn.ExternalMetadataColumnID);
                var fileColumnIndex = (int)outputColumnToFileColumnMap[externalColumn.Name];
                fastColumns[fileColumnIndex] = fastColumn;

                // A column that needs the PipelineBuffer indexer, or that redirects errors or
                // truncations, switches the reader to adding rows through the PipelineBuffer. That
                // keeps the buffer's current row equal to the row being parsed.
                if (FastDataTypeNeedsPipelineConversion(fastColumn)
                    || outputColumn.ErrorRowDisposition == DTSRowDisposition.RD_RedirectRow
                    || outputColumn.TruncationRowDisposition == DTSRowDisposition.RD_RedirectRow)
                    hasErrorDispositions = true;
            }

            // Source bytes are preserved only when an error row handler exists, since only that
            // handler consumes them.
            reader = new FlatFileFastReader(
                stream,
                flatFileUtils,
                buffer,
                fastColumns,
                retainNulls,
                componentHelper,
                handleErrorRow,
                pipelineBuffer,
                hasErrorDispositions,
                handleErrorRow != null);
            return true;
        }

        /// <summary>
        /// Yields up to sampleRows rows as string arrays, one entry per file column. Every column
        /// is treated as DT_WSTR, so values come out as decoded text with no typed parsing. As an
        /// iterator method, it checks its arguments only when enumeration starts. When
        /// progressUpdate is given, it receives the raw text of each row just read.
        /// </summary>
        internal static IEnumerable<string[]> ReadPreviewRows(
            ConnectionManager connectionManager,
            Stream stream,
            long sampleRows,
            Action<string> progressUpdate = null)
        {
            if (connectionManager == null)
                throw new ArgumentNullException(nameof(connectionManager));

            if (stream == null)
                throw new ArgumentNullException(nameof(stream));

            var flatFileUtils = new FlatFileFastUtils(connectionManager);
            var fastColumns = new FastColumn[flatFileUtils.FileColumnCount];
            for (var i = 0; i < flatFileUtils.FileColumnCount; i++)
                fastColumns[i] = new FastColumn {
                    DataType     = DataType.DT_WSTR,
                    Name         = ((IDTSName100) flatFileUtils.FileColumns[i]).Name,
                    PreviewIndex = i
                };

            var headerRowsToSkip = FlatFileConnectionManagerUtils.GetHeaderRowsToSkip(connectionManager);
            var dataRowsToSkip   = FlatFileConnectionManagerUtils.GetDataRowsToSkip(connectionManager);
            if (FlatFileConnectionManagerUtils.GetColumnNamesInFirstDataRow(connectionManager))
                ++dataRowsToSkip;

            // No buffer, helper or error handler is passed, so no output rows are ever added, and
            // retainNulls is true.
            var reader = new FlatFileFastReader(
                stream,
                flatFileUtils,
                null,
                fastColumns,
                true,
                null,
                null,
                null,
                false,
                progressUpdate != null);

            // Switches FastWriteValue and the row loops into preview mode before any row is read.
            reader._preserveSourceBytes = true;

            var sampleRowsRead = 0L;
            // A sampleRows of zero or less yields nothing, and the loop also stops early at end of
            // stream.
            while (sampleRowsRead < sampleRows)
            {
                string[] values;
                if (!reader.ReadPreviewRow(out values))
                    yield break;

                ++sampleRowsRead;
                progressUpdate?.Invoke(reader.GetPreservedSourceBytes());
                yield return values;
            }
        }

        /// <summary>
        /// The first call consumes the preamble, header rows and skipped data rows, and returns
        /// false if the stream ends during that. Each call then parses one data row while
        /// FastWriteValue fills _currentPreviewValues. The array is handed out and the field
        /// cleared, so a later row cannot write into it.
        /// </summary>
        private bool ReadPreviewRow(out string[] values)
        {
            if (!_previewInitialized)
            {
                SkipPreamble();

                for (var i = 0; i < _headerRowsToSkip; i++)
                {
                    if (!FastReadHeaderRow())
                    {
                        values = null;
                        return false;
                    }
                }

                for (var i = 0; i < _dataRowsToSkip; i++)
                {
                    if (!FastReadDataRow(false))
                    {
                        values = null;
                        return false;
                    }
                }

                _previewInitialized = true;
            }

            // A new array is made for each row because the previous one was given to the caller.
            _currentPreviewValues = new string[_fastColumns.Length];

            if (!FastReadDataRow(true))
            {
                values = null;
                _currentPreviewValues = null;
                return false;
            }

            ++_dataRowNumber;
            values = _currentPreviewValues;
            _currentPreviewValues = null;
            return true;
        }

        /// <summary>
        /// Consumes the preamble, header rows and leading data rows, then parses data rows into the
        /// buffer until the stream ends. It returns the number of rows parsed, or 0 if the stream
        /// ends while rows are still being skipped. incrementProcessedRows is called once per
        /// completed row.
        /// </summary>
        public int Read(Action<int> incrementProcessedRows)
        {
            SkipPreamble();

            for (var i = 0; i < _headerRowsToSkip; i++)
            {
                if (!FastReadHeaderRow())
                    return 0;
            }

            for (var i = 0; i < _dataRowsToSkip; i++)
            {
                if (!FastReadDataRow(false))
                    return 0;
            }

            var rowsRead = 0;
            while (FastReadDataRow(true))
            {
                ++rowsRead;
                incrementProcessedRows(1);
            }
            return rowsRead;
        }

        /// <summary>
        /// With a header row delimiter, bytes up to and including it are skipped without any column
        /// parsing. It returns false only when no byte at all is left; if the stream ends before
        /// the delimiter, the partial header still counts as read.
        /// </summary>
        private bool FastReadHeaderRow()
        {
            // Without a dedicated header delimiter, the header is consumed by the normal row loop
            // with no output.
            if (_headerRowDelimiter == null || _headerRowDelimiter.Length == 0)
                return FastReadDataRow(false);

            if (!FastEnsureByte())
                return false;

            var sawBytes = false;
            while (true)
            {
                if (!FastEnsureByte()) return sawBytes;
                sawBytes = true;
                if (FastMatchesAt(_headerRowDelimiter))
                {
                    FastAdvance(_headerRowDelimiter.Length);
                    return true;
                }

                FastAdvance(1);
            }
        }

        /// <summary>
        /// Dispatches on the file format; fixed width wins over ragged right if both flags are set.
        /// </summary>
        private bool FastReadDataRow(bool forOutput)
        {
            if (_fixedWidth)
                return FastReadFixedWidthDataRow(forOutput);

            if (_raggedRight)
                return FastReadRaggedRightDataRow(forOutput);

            return FastReadDelimitedDataRow(forOutput);
        }

        /// <summary>
        /// Appends a row and returns its address in rowPointer. On the fast path IDTSBufferR.AddRow
        /// writes the new row address into the local, and then every buffer column's status is set
        /// to 3. Each successful value write later sets its column's status to 0, so columns this
        /// reader never writes keep 3. Otherwise the row is added through the PipelineBuffer, and
        /// its address is read from the non-public field, which must not be null right after
        /// AddRow.
        /// </summary>
        private unsafe void FastAddOutputRow(ref IntPtr rowPointer)
        {
            if (!_findFirstSpecialColumnOffset)
            {
                var localRowPointer = rowPointer;
                _buffer.AddRow(new IntPtr(&localRowPointer));
                rowPointer = localRowPointer;
                for (var i = 0; i < _bufferColumnStatusOffsets.Length; i++)
                    *(int*) (((byte*) (void*) rowPointer) + _bufferColumnStatusOffsets[i]) = 3;
                return;
            }

            _newPipelineBuffer.AddRow();

            var mutatedField = _nextPipelineBufferInternalMutatedField.GetValue(_newPipelineBuffer);
            if (mutatedField == null)
                throw new InvalidOperationException(
                    "Pipeline buffer internal pointer was unavailable after adding a row.");

            rowPointer = new IntPtr(System.Reflection.Pointer.Unbox(mutatedField));
        }

        /// <summary>
        /// Consumes exactly the sum of the column widths and never looks for a row delimiter, so
        /// any delimiter bytes must fall inside the widths. It returns false only when no byte is
        /// left at the start of the row; a stream that ends mid-row makes FastReadFixedWidthField
        /// throw. Every field is read even when it is not parsed, to keep the stream position
        /// right.
        /// </summary>
        private unsafe bool FastReadFixedWidthDataRow(bool forOutput)
        {
            if (!FastEnsureByte())
                return false;

            FastPreserveStart(forOutput);

            // Add a new row at the start of processing the row for the destination.
            var rowPointer = IntPtr.Zero;
            // In preview mode no output row exists: rowPointer stays zero, and only DT_WSTR
            // preview columns are used, which never dereference it.
            if (forOutput && !_preserveSourceBytes)
            {
                FastAddOutputRow(ref rowPointer);
                _currentOutputRow = rowPointer;
            }

            for (var columnIndex = 0; columnIndex < _columnWidths.Length; ++columnIndex)
            {
                var columnWidth = _columnWidths[columnIndex];
                var fieldLength = FastReadFixedWidthField(columnWidth);
                if (!forOutput)
                    continue;

                var fastColumn = _fastColumns[columnIndex];
                // Flags are reset before the null check; the reset itself ignores null.
                FastResetFieldError(fastColumn);
                if (fastColumn == null)
                    continue;

                // Fixed-width fields are padded, so leading and trailing whitespace is trimmed
                // before parsing. The trimmed span is passed on as start and length - start,
                // because FastTrimSpace returns length as an end index.
                var start = 0;
                var length = fieldLength;
                FastTrimSpace(ref start, ref length);

                // Only DT_STR columns get a destination pointer, because their bytes are copied
                // straight into the row as they arrive. Other types parse into fieldParseState or
                // _fieldBytes and are written by FastWriteValue.
                var p = fastColumn.DataType != DataType.DT_STR
                    ? null
                    : (byte*) (void*) rowPointer + fastColumn.BufferColumn.lOffset;
                var fieldParseState = new FieldParseState();
                // Parsing reads from _fieldBytes itself. Types that collect raw bytes copy the
                // trimmed span down to offset 0 of the same array, which Buffer.BlockCopy handles
                // for overlapping ranges.
                FastAppendValue(_fieldBytes, fastColumn, p, fieldParseState, start, length - start);
                FastWriteValue(fastColumn, p, fieldParseState, rowPointer);
            }

            FastWriteRow(forOutput);
            return true;
        }

        /// <summary>
        /// Copies one fixed-width field into _fieldBytes from offset 0 and returns its byte length.
        /// For single-byte encodings columnWidth is a byte count, copied in chunks as the window
        /// refills; otherwise it is a character count, and each character's byte length is found by
        /// decoding. Running out of stream before the width is reached throws InvalidDataException,
        /// which is not routed through column dispositions.
        /// </summary>
        private int FastReadFixedWidthField(int columnWidth)
        {
            if (_singleByteEncoding)
            {
                var copied = 0;
                while (copied < columnWidth)
                {
                    if (!FastEnsureByte())
                        throw new InvalidDataException(string.Format(
                            "The row ended before all {0} columns were read.", _fastColumns.Length));

                    // Copies as much of the field as the window currently holds. For example,
                    // width 10 with 4 bytes left copies 4, refills, and then copies the remaining
                    // 6.
                    var available = _lookaheadEnd - _lookaheadOffset;
                    var count = Math.Min(columnWidth - copied, available);
                    FastEnsureTemporaryBuffer(copied + count);
                    Buffer.BlockCopy(_lookaheadBytes, _lookaheadOffset, _fieldBytes, copied, count);
                    FastAdvance(count);
                    copied += count;
                }

                return copied;
            }

            var length = 0;
            for (var i = 0; i < columnWidth; i++)
            {
                var charLength = FastFindFirstByteLengthOfCharacterInEncoding();
                if (charLength == 0)
                    throw new InvalidDataException(string.Format(
                        "The row ended before all {0} columns were read.", _fastColumns.Length));

                FastEnsureTemporaryBuffer(length + charLength);
                FastRequireBytes(charLength);
                Buffer.BlockCopy(_lookaheadBytes, _lookaheadOffset, _fieldBytes, length, charLength);
                FastAdvance(charLength);
                length += charLength;
            }

            return length;
        }

        /// <summary>
        /// Parses one delimited row, column by column, until the row delimiter or end of stream,
        /// and returns false only when no byte is left at the start of the row. A row that ends at
        /// end of stream without a row delimiter is still completed and counted. Columns after the
        /// last one reached in a short row receive no value. Each pass of the inner loop handles
        /// one chunk of the lookahead window, so a field may span many refills.
        /// </summary>
        private unsafe bool FastReadDelimitedDataRow(bool forOutput)
        {
            if (!FastEnsureByte())
                return false;

            FastPreserveStart(forOutput);

            // Add a new row at the start of processing the row for the destination.
            var rowPointer = IntPtr.Zero;
            if (forOutput && !_preserveSourceBytes)
            {
                FastAddOutputRow(ref rowPointer);
                _currentOutputRow = rowPointer;
            }

            var columnIndex = 0;
            while (true)
            {
                // Past the last configured delimiter, the column is ended by the row delimiter
                // alone.
                var delimiter = columnIndex < _delimiters.Length ? _delimiters[columnIndex] : null;
                var singleDelimiter = delimiter != null && delimiter.Length == 1 ? delimiter[0] : (byte) 0;
                var rowDelimiterFirst = _rowDelimiter[0];
                // Columns beyond _fastColumns, and all columns when the row is only being skipped,
                // get a null column and are just consumed.
                var fastColumn = forOutput && columnIndex < _fastColumns.Length ? _fastColumns[columnIndex] : null;

                // Reset the per-field error/truncation sticky flags so a failure from a
                // previous row does not cause this row's column to fail mid-stream.
                FastResetFieldError(fastColumn);

                var p = fastColumn == null || fastColumn.DataType != DataType.DT_STR
                    ? null
                    : (byte*) (void*) rowPointer + fastColumn.BufferColumn.lOffset;
                var fieldParseState = new FieldParseState();
                var fieldHasQuotes = false;
                // quoteEscapePending is set on the first pass through a field, so an opening quote
                // is recognised only at the very start of the field.
                var quoteEscapePending = false;

                while (true)
                {
                    // End of stream ends the current field and the row; the partial field is
                    // written as it stands.
                    if (!FastEnsureByte())
                    {
                        FastWriteValue(fastColumn, p, fieldParseState, rowPointer);
                        FastWriteRow(forOutput);
                        return true;
                    }

                    if (!quoteEscapePending)
                    {
                        quoteEscapePending = true;
                        if (_textQualified[columnIndex] && _quoteBytes != null && _quoteBytes.Length != 0
                            && _lookaheadBytes[_lookaheadOffset] == _quoteBytes[0] && FastMatchesAt(_quoteBytes))
                        {
                            FastAdvance(_quoteBytes.Length);
                            fieldHasQuotes = true;
                            continue;
                        }
                    }

                    // The scanned span is appended before FastMatchesAt runs, because a match
                    // attempt may compact the window and move _lookaheadOffset to zero, which
                    // would leave appendStart stale.
                    var appendStart = _lookaheadOffset;
                    // In quoted mode delimiters are data; scanning stops only at the first byte of
                    // the quote sequence.
                    if (fieldHasQuotes)
                    {
                        while (_lookaheadOffset < _lookaheadEnd && _lookaheadBytes[_lookaheadOffset] != _quoteBytes[0])
                            FastAdvance(1);

                        FastAppendValue(_lookaheadBytes, fastColumn, p, fieldParseState, appendStart,
                            _lookaheadOffset - appendStart);

                        // If the window ran out, the outer loop refills it and quoted scanning
                        // continues with the next chunk.
                        if (_lookaheadOffset < _lookaheadEnd)
                        {
                            // A byte that only starts a multi-byte quote sequence is kept as data.
                            if (!FastMatchesAt(_quoteBytes))
                            {
                                FastAppendValue(fastColumn, p, fieldParseState, _lookaheadBytes[_lookaheadOffset]);
                                FastAdvance(1);
                                continue;
                            }

                            FastAdvance(_quoteBytes.Length);
                            // Two quote sequences in a row stand for one literal quote, so the
                            // field "a""b" gives the value a"b. Any other byte closes quoting, and
                            // the bytes after the closing quote are handled as unquoted data of
                            // the same field.
                            if (FastEnsureByte() && _lookaheadBytes[_lookaheadOffset] == _quoteBytes[0] &&
                                FastMatchesAt(_quoteBytes))
                            {
                                FastAdvance(_quoteBytes.Length);
                                FastAppendValue(_quoteBytes, fastColumn, p, fieldParseState, 0, _quoteBytes.Length);
                                continue;
                            }

                            fieldHasQuotes = false; // exit quoting
                            continue;
                        }
                    }
                    else if (delimiter == null)
                    {
                        // Last column: everything up to the first byte of the row delimiter is
                        // data.
                        while (_lookaheadOffset < _lookaheadEnd)
                        {
                            if (_lookaheadBytes[_lookaheadOffset] == rowDelimiterFirst) break;
                            FastAdvance(1);
                        }

                        FastAppendValue(_lookaheadBytes, fastColumn, p, fieldParseState, appendStart,
                            _lookaheadOffset - appendStart);

                        if (_lookaheadOffset < _lookaheadEnd)
                        {
                            // A partial row delimiter match is kept as one data byte, and scanning
                            // resumes after it.
                            if (FastMatchesAt(_rowDelimiter))
                            {
                                FastAdvance(_rowDelimiter.Length);
                                FastWriteValue(fastColumn, p, fieldParseState, rowPointer);
                                FastWriteRow(forOutput);
                                return true;
                            }

                            FastAppendValue(fastColumn, p, fieldParseState, _lookaheadBytes[_lookaheadOffset]);
                            FastAdvance(1);
                        }
                    }
                    else if (delimiter.Length == 1)
                    {
                        // Scanning stops at the column delimiter, or also at the row delimiter's
                        // first byte when _alwaysCheckForRowDelimiters is set.
                        while (_lookaheadOffset < _lookaheadEnd)
                        {
                            var value = _lookaheadBytes[_lookaheadOffset];
                            if (value == singleDelimiter ||
                                _alwaysCheckForRowDelimiters && value == rowDelimiterFirst) break;
                            FastAdvance(1);
                        }

                        FastAppendValue(_lookaheadBytes, fastColumn, p, fieldParseState, appendStart,
                            _lookaheadOffset - appendStart);

                        // The window is exhausted, so the outer loop refills it and scanning
                        // continues in the same field.
                        if (_lookaheadOffset >= _lookaheadEnd) continue;

                        // The row delimiter is checked before the column delimiter, so a row that
                        // ends early ends the whole row rather than just the column.
                        if (_alwaysCheckForRowDelimiters && _lookaheadBytes[_lookaheadOffset] == rowDelimiterFirst &&
                            FastMatchesAt(_rowDelimiter))
                        {
                            FastAdvance(_rowDelimiter.Length);
                            FastWriteValue(fastColumn, p, fieldParseState, rowPointer);
                            FastWriteRow(forOutput);
                            return true;
                        }

                        // The column delimiter ends the field, and the outer loop moves to the
                        // next column with a fresh parse state.
                        if (_lookaheadBytes[_lookaheadOffset] == singleDelimiter)
                        {
                            FastAdvance(1);
                            FastWriteValue(fastColumn, p, fieldParseState, rowPointer);
                            ++columnIndex;
                            break;
                        }

                        // Reached only when the byte was the row delimiter's first byte without a
                        // full match, so it is data.
                        FastAppendValue(fastColumn, p, fieldParseState, _lookaheadBytes[_lookaheadOffset]);
                        FastAdvance(1);
                    }
                    else
                    {
                        // Multi-byte column delimiter: scanning stops at its first byte, and the
                        // full match is checked afterwards.
                        while (_lookaheadOffset < _lookaheadEnd)
                        {
                            var value = _lookaheadBytes[_lookaheadOffset];
                            if (value == delimiter[0] || _alwaysCheckForRowDelimiters && value == rowDelimiterFirst)
                                break;
                            FastAdvance(1);
                        }

                        FastAppendValue(_lookaheadBytes, fastColumn, p, fieldParseState, appendStart,
                            _lookaheadOffset - appendStart);

                        if (_lookaheadOffset >= _lookaheadEnd) continue;


                        var value2 = _lookaheadBytes[_lookaheadOffset];
                        if (_alwaysCheckForRowDelimiters && value2 == rowDelimiterFirst &&
                            FastMatchesAt(_rowDelimiter))
                        {
                            FastAdvance(_rowDelimiter.Length);
                            FastWriteValue(fastColumn, p, fieldParseState, rowPointer);
                            FastWriteRow(forOutput);
                            return true;
                        }

                        // A first byte without the full delimiter is data, and scanning resumes
                        // after it.
                        if (FastMatchesAt(delimiter))
                        {
                            FastAdvance(delimiter.Length);
                            FastWriteValue(fastColumn, p, fieldParseState, rowPointer);
                            ++columnIndex;
                            break;
                        }

                        FastAppendValue(fastColumn, p, fieldParseState, _lookaheadBytes[_lookaheadOffset]);
                        FastAdvance(1);
                    }
                }
            }
        }

        /// <summary>
        /// Parses one ragged-right row, where every column but the last has a fixed width and the
        /// last column runs to the row delimiter. Reaching the row delimiter or end of stream
        /// inside any column ends the row there, and later columns get no value. It returns false
        /// only when no byte is left at the start of the row.
        /// </summary>
        private unsafe bool FastReadRaggedRightDataRow(bool forOutput)
        {
            if (!FastEnsureByte())
                return false;

            FastPreserveStart(forOutput);

            // Add a new row at the start of processing the row for the destination
            var rowPointer = IntPtr.Zero;
            if (forOutput && !_preserveSourceBytes)
            {
                FastAddOutputRow(ref rowPointer);
                _currentOutputRow = rowPointer;
            }

            for (var columnIndex = 0; columnIndex < _columnWidths.Length; ++columnIndex)
            {
                // The last column has no width limit and is read until the row delimiter.
                var lastCol = (columnIndex == _columnWidths.Length - 1);
                FastColumn fastColumn;
                if (!forOutput)
                    fastColumn = null;
                else
                    fastColumn = _fastColumns[columnIndex];

                // Reset the per-field error/truncation sticky flags so a failure from a
                // previous row does not cause this row's column to fail mid-stream.
                FastResetFieldError(fastColumn);

                int fieldLength;
                bool isColMissing;
                FastReadOneRaggedFieldValue(_columnWidths[columnIndex], lastCol, fastColumn,
                    out fieldLength, out isColMissing);

                // Values are trimmed the same way as fixed-width fields before parsing.
                if (forOutput && fastColumn != null)
                {
                    // Truncate trailing whitespaces and then leading whitespaces.
                    var start = 0;
                    var length = fieldLength;
                    FastTrimSpace(ref start, ref length);
                    var p = fastColumn.DataType != DataType.DT_STR
                        ? null
                        : (byte*) (void*) rowPointer + fastColumn.BufferColumn.lOffset;
                    var fieldParseState = new FieldParseState();
                    FastAppendValue(_fieldBytes, fastColumn, p, fieldParseState, start, length - start);
                    FastWriteValue(fastColumn, p, fieldParseState, rowPointer);
                }

                // FastReadOneRaggedFieldValue has already consumed the row delimiter, so the row
                // simply ends here.
                if (isColMissing)
                {
                    FastWriteRow(forOutput);
                    return true;
                }
            }

            // Reached only when there are no column widths, because the last column always ends
            // through the isColMissing path.
            FastWriteRow(forOutput);
            return true;
        }

        /// <summary>
        /// Reads one ragged-right field into _fieldBytes when fastColumn is set, and otherwise just
        /// consumes it. It reads up to colWidth characters, or with no limit for the last column.
        /// columnMissing becomes true when the row delimiter is consumed or the stream ends inside
        /// the field; in both cases length holds what was captured so far.
        /// </summary>
        private void FastReadOneRaggedFieldValue(
            int colWidth,
            bool lastCol,
            FastColumn fastColumn,
            out int length,
            out bool columnMissing)
        {
            length = 0;
            columnMissing = false;
            var captureValue = fastColumn != null;
            for (var i = 0; lastCol || i < colWidth; ++i)
            {
                if (!FastEnsureByte())
                {
                    columnMissing = true;
                    return;
                }

                if (_lookaheadBytes[_lookaheadOffset] == _rowDelimiter[0] && FastMatchesAt(_rowDelimiter))
                {
                    FastAdvance(_rowDelimiter.Length);
                    columnMissing = true;
                    return;
                }

                // In multi-byte encodings each step takes one whole character, so the width counts
                // characters rather than bytes.
                var charLength = _singleByteEncoding ? 1 : FastFindFirstByteLengthOfCharacterInEncoding();

                if (captureValue)
                {
                    FastRequireBytes(charLength);
                    // Both branches append the character's bytes to _fieldBytes at length and
                    // advance it.
                    if (fastColumn.DataType == DataType.DT_WSTR)
                    {
                        FastAppendStringBytes(_lookaheadBytes, _lookaheadOffset, charLength, fastColumn, ref length);
                    }
                    else
                    {
                        FastEnsureTemporaryBuffer(length + charLength);
                        Buffer.BlockCopy(_lookaheadBytes, _lookaheadOffset, _fieldBytes, length, charLength);
                        length += charLength;
                    }
                }

                FastAdvance(charLength);
            }
        }

        /// <summary>
        /// Narrows the span start..length of _fieldBytes, where length is an end index, to exclude
        /// leading and trailing whitespace. For example, the bytes of "  12 " with start 0 and
        /// length 5 become start 2 and length 4.
        /// </summary>
        private void FastTrimSpace(ref int start, ref int length)
        {
            if (_singleByteEncoding)
            {
                while (start < length && _columnWhitespace[_fieldBytes[start]])
                    ++start;

                while (length > start && _columnWhitespace[_fieldBytes[length - 1]])
                    --length;
            }
            else
            {
                // Multi-byte text is decoded so whitespace is judged per character. The trimmed
                // character counts are then turned back into byte counts by re-encoding the
                // skipped prefix and the kept text.
                var characters = _encoding.GetString(_fieldBytes, start, length - start);

                var newStart = 0;
                var newEnd = characters.Length;

                while (newStart < newEnd && char.IsWhiteSpace(characters[newStart]))
                    ++newStart;

                while (newEnd > newStart && char.IsWhiteSpace(characters[newEnd - 1]))
                    --newEnd;

                // Check no trimming was performed
                if (newStart == 0 && newEnd == characters.Length)
                    return;

                var startBytesCount = _encoding.GetByteCount(characters.Substring(0, newStart));
                var lengthBytesCount = _encoding.GetByteCount(characters.Substring(newStart, newEnd - newStart));

                // length stays an end index: the new start plus the byte count of the kept text.
                start = start + startBytesCount;
                length = start + lengthBytesCount;
            }
        }

        /// <summary>
        /// Grows _fieldBytes by doubling until required fits, keeping its contents. For example, 32
        /// KiB with 40,000 bytes required grows once, to 64 KiB. The checked multiply turns a size
        /// beyond int range into OverflowException.
        /// </summary>
        private void FastEnsureTemporaryBuffer(int required)
        {
            if (required <= _fieldBytes.Length)
                return;

            var size = _fieldBytes.Length;
            while (size < required)
                size = checked(size * 2);

            Array.Resize(ref _fieldBytes, size);
        }

        /// <summary>
        /// Feeds a span of bytes into the column's parser, and does nothing for a null column or
        /// one that already failed in this row. A parse failure goes to
        /// FastHandleFieldValueException, which marks the column failed under ignore or redirect
        /// dispositions and otherwise lets the exception propagate.
        /// </summary>
        private unsafe void FastAppendValue(byte[] source, FastColumn fastColumn, byte* p,
            FieldParseState fieldParseState, int offset, int length)
        {
            if (fastColumn == null || fastColumn.FieldFailed)
                return;

            try
            {
                FastAppendValueCore(source, fastColumn, p, fieldParseState, offset, length);
            }
            catch (InvalidDataException ex)
            {
                if (!FastHandleFieldValueException(fastColumn, ex)) throw;
            }
        }

        private unsafe void FastAppendValueCore(byte[] source, FastColumn fastColumn, byte* p,
            FieldParseState fieldParseState, int offset, int length)
        {
            // An empty span changes nothing, so an empty field leaves the parse state at its
            // defaults.
            if (fastColumn == null || length == 0)
                return;

            // Types that are decoded or converted later only collect their raw bytes in
            // _fieldBytes.
            if (fastColumn.DecodeFastParse || FastDataTypeNeedsPipelineConversion(fastColumn))
            {
                FastAppendFieldBytes(source, offset, length, ref fieldParseState.Length);
                return;
            }

            if (FastDataTypeIsInteger(fastColumn.DataType))
            {
                for (var i = offset; i < length + offset; ++i)
                    FastAppendIntegerValue(fastColumn, source[i], fieldParseState);
            }
            else if (FastDataTypeIsFloating(fastColumn.DataType))
            {
                for (var i = offset; i < length + offset; ++i)
                    FastAppendFloatingValue(fastColumn, source[i], fieldParseState);
            }
            else if (fastColumn.DataType == DataType.DT_BOOL)
            {
                for (var i = offset; i < length + offset; ++i)
                    FastAppendBooleanValue(fastColumn, source[i], fieldParseState);
            }
            else if (fastColumn.DataType == DataType.DT_DECIMAL || fastColumn.DataType == DataType.DT_NUMERIC)
            {
                for (var i = offset; i < length + offset; ++i)
                    FastAppendDecimalValue(fastColumn, source[i], fieldParseState);
            }
            else if (fastColumn.DataType == DataType.DT_WSTR)
            {
                FastAppendStringBytes(source, offset, length, fastColumn, ref fieldParseState.Length);
            }
            else if (FastDataTypeIsTemporal(fastColumn.DataType))
            {
                // Temporal text is collected in _fieldBytes without growing it, so a value longer
                // than the buffer's current size fails.
                if (fieldParseState.Length + length > _fieldBytes.Length)
                    throw new InvalidDataException(
                        $"The value in column \"{fastColumn.Name}\" is too long to be parsed.");

                Buffer.BlockCopy(source, offset, _fieldBytes, fieldParseState.Length, length);
                fieldParseState.Length += length;
            }
            else if (fastColumn.DataType == DataType.DT_GUID)
            {
                for (var i = offset; i < length + offset; ++i)
                    FastAppendGuidValue(fastColumn, source[i], fieldParseState);
            }
            else
            {
                // The remaining branch is DT_STR, copied straight into the row at p. Bytes beyond
                // lMaxLength are dropped after truncation is reported; for example, with
                // lMaxLength 10, 8 bytes already stored and a 5-byte span, only 2 bytes are
                // copied.
                var maxLength = fastColumn.BufferColumn.lMaxLength - fieldParseState.Length;
                if (length > maxLength)
                {
                    FastHandleFieldTruncation(fastColumn,
                        $"The data in column \"{fastColumn.Name}\" has been truncated.");
                    if (maxLength > 0)
                    {
                        fixed (byte* q = &source[offset])
                        {
                            Buffer.MemoryCopy(q, p + fieldParseState.Length, maxLength, maxLength);
                        }

                        fieldParseState.Length += maxLength;
                    }
                }
                else
                {
                    fixed (byte* q = &source[offset])
                    {
                        Buffer.MemoryCopy(q, p + fieldParseState.Length, maxLength, length);
                    }

                    fieldParseState.Length += length;
                }
            }
        }

        /// <summary>
        /// Appends raw bytes to _fieldBytes at length and advances length, growing the buffer
        /// first.
        /// </summary>
        private void FastAppendFieldBytes(byte[] source, int offset, int count, ref int length)
        {
            FastEnsureTemporaryBuffer(length + count);
            Buffer.BlockCopy(source, offset, _fieldBytes, length, count);
            length = length + count;
        }

        /// <summary>
        /// Single-byte counterpart of the span overload, used for a byte that looked like the start
        /// of a delimiter or quote but was not. Raw-collecting types are appended directly, outside
        /// the parse error handling.
        /// </summary>
        private unsafe void FastAppendValue(FastColumn fastColumn, byte* p, FieldParseState fieldParseState, byte value)
        {
            if (fastColumn == null || fastColumn.FieldFailed)
                return;

            if (fastColumn.DecodeFastParse || FastDataTypeNeedsPipelineConversion(fastColumn))
            {
                FastEnsureTemporaryBuffer(fieldParseState.Length + 1);
                _fieldBytes[fieldParseState.Length++] = value;
                return;
            }

            try
            {
                FastAppendValueCommon(fastColumn, p, fieldParseState, value);
            }
            catch (InvalidDataException ex)
            {
                if (!FastHandleFieldValueException(fastColumn, ex)) throw;
            }
        }

        /// <summary>
        /// Parses one byte into the column's state according to its type; FastWriteValueCore also
        /// uses it to re-feed decoded characters. DT_STR bytes go straight to p until lMaxLength.
        /// After that, each further byte reports truncation again, but only the first report of the
        /// row is recorded.
        /// </summary>
        private unsafe void FastAppendValueCommon(FastColumn fastColumn, byte* p,
            FieldParseState fieldParseState, byte value)
        {
            if (fastColumn == null)
                return;

            if (FastDataTypeIsInteger(fastColumn.DataType))
                FastAppendIntegerValue(fastColumn, value, fieldParseState);
            else if (FastDataTypeIsFloating(fastColumn.DataType))
                FastAppendFloatingValue(fastColumn, value, fieldParseState);
            else if (fastColumn.DataType == DataType.DT_BOOL)
                FastAppendBooleanValue(fastColumn, value, fieldParseState);
            else if (fastColumn.DataType == DataType.DT_DECIMAL || fastColumn.DataType == DataType.DT_NUMERIC)
                FastAppendDecimalValue(fastColumn, value, fieldParseState);
            else if (fastColumn.DataType == DataType.DT_WSTR)
            {
                FastEnsureTemporaryBuffer(fieldParseState.Length + 1);
                _fieldBytes[fieldParseState.Length++] = value;
            }
            else if (FastDataTypeIsTemporal(fastColumn.DataType))
            {
                // Same limit as the span path: the temporal text must fit in the current
                // _fieldBytes.
                if (fieldParseState.Length >= _fieldBytes.Length)
                    throw new InvalidDataException(
                        $"The value in column \"{fastColumn.Name}\" is too long to be parsed.");

                _fieldBytes[fieldParseState.Length++] = value;
            }
            else if (fastColumn.DataType == DataType.DT_GUID)
                FastAppendGuidValue(fastColumn, value, fieldParseState);
            else
            {
                if (fieldParseState.Length >= fastColumn.BufferColumn.lMaxLength)
                    FastHandleFieldTruncation(fastColumn,
                        $"The data in column \"{fastColumn.Name}\" has been truncated.");
                else
                    p[fieldParseState.Length++] = value;
            }
        }

        /// <summary>
        /// Accumulates decimal digits into an unsigned magnitude with an optional leading sign,
        /// rejecting '-' for unsigned types. Before each digit it checks value &gt; (limit - digit)
        /// / 10, which catches overflow before multiplying. For DT_I1 the positive limit is 127:
        /// after "12", digit 8 gives (127-8)/10 = 11, which is less than 12, so it is rejected;
        /// digit 7 gives 12 and yields 127. Negative limits are one larger, so "-128" is accepted.
        /// </summary>
        private static void FastAppendIntegerValue(FastColumn fastColumn, byte value,
            FieldParseState fieldParseState)
        {
            if (fieldParseState.Length == 0) // start of the value
            {
                if (value == '-' || value == '+')
                {
                    if (value == '-' && !FastDataTypeIsSigned(fastColumn.DataType))
                        throw new InvalidDataException(
                            $"The value in column \"{fastColumn.Name}\" could not be parsed as {fastColumn.DataType}.");
                    fieldParseState.IntegerNegative = value == '-';
                    // The sign counts toward Length, so a second sign is no longer at the start
                    // and fails as a non-digit.
                    fieldParseState.Length++;
                    return;
                }
            }

            if (value < '0' || value > '9')
                throw new InvalidDataException(
                    $"The value in column \"{fastColumn.Name}\" could not be parsed as {fastColumn.DataType}.");

            var digit = (ulong) (value - '0');
            var integerLimit = FastDataTypeIntegerLimit(fastColumn.DataType, fieldParseState.IntegerNegative);
            if (fieldParseState.IntegerValue > (integerLimit - digit) / 10)
                throw new InvalidDataException(
                    $"The value in column \"{fastColumn.Name}\" was out of range for {fastColumn.DataType}.");

            fieldParseState.IntegerValue = fieldParseState.IntegerValue * 10 + digit;
            fieldParseState.IntegerHasDigits = true;
            ++fieldParseState.Length;
        }

        /// <summary>
        /// Accumulates a double from a sign, digits, at most one _decimalSeparator, and an optional
        /// exponent that starts with e or E after at least one digit. All digits go into the
        /// mantissa, and the count of fraction digits scales it later: "1.25e2" gives mantissa 125,
        /// 2 fraction digits and exponent 2, and is written as 125. Any byte that fits none of
        /// these states throws.
        /// </summary>
        private void FastAppendFloatingValue(FastColumn fastColumn, byte value, FieldParseState fieldParseState)
        {
            if (!fieldParseState.FloatingExponentSeen)
            {
                if (fieldParseState.Length == 0 && (value == '-' || value == '+'))
                {
                    fieldParseState.FloatingNegative = value == '-';
                    ++fieldParseState.Length;
                    return;
                }

                if (value >= '0' && value <= '9')
                {
                    fieldParseState.FloatingMantissa = fieldParseState.FloatingMantissa * 10 + (value - '0');
                    if (double.IsInfinity(fieldParseState.FloatingMantissa))
                        throw new InvalidDataException(
                            $"The value in column \"{fastColumn.Name}\" was out of range for {fastColumn.DataType}.");

                    if (fieldParseState.FloatingDecimalSeen)
                        ++fieldParseState.FloatingFractionDigits;

                    fieldParseState.FloatingHasDigits = true;
                    ++fieldParseState.Length;
                    return;
                }

                if (!fieldParseState.FloatingDecimalSeen && value == _decimalSeparator)
                {
                    fieldParseState.FloatingDecimalSeen = true;
                    ++fieldParseState.Length;
                    return;
                }

                if (fieldParseState.FloatingHasDigits && (value == 'e' || value == 'E'))
                {
                    fieldParseState.FloatingExponentSeen = true;
                    ++fieldParseState.Length;
                    return;
                }
            }
            else
            {
                if (!fieldParseState.FloatingExponentHasDigits && !fieldParseState.FloatingExponentSignSeen &&
                    (value == '-' || value == '+'))
                {
                    fieldParseState.FloatingExponentNegative = value == '-';
                    fieldParseState.FloatingExponentSignSeen = true;
                    ++fieldParseState.Length;
                    return;
                }

                if (value >= '0' && value <= '9')
                {
                    var exponentDigit = value - '0';
                    // Once the exponent exceeds 10000, another digit fails as out of range, which
                    // keeps the int from overflowing; such exponents lie far outside double range
                    // anyway.
                    if (fieldParseState.FloatingExponentValue > 10000)
                        throw new InvalidDataException(
                            $"The value in column \"{fastColumn.Name}\" was out of range for {fastColumn.DataType}.");

                    fieldParseState.FloatingExponentValue =
                        fieldParseState.FloatingExponentValue * 10 + exponentDigit;
                    fieldParseState.FloatingExponentHasDigits = true;
                    ++fieldParseState.Length;
                    return;
                }
            }

            throw new InvalidDataException(
                $"The value in column \"{fastColumn.Name}\" could not be parsed as {fastColumn.DataType}.");
        }
        /// <summary>
        /// Accumulates an unsigned 96-bit magnitude in three 32-bit words, with an optional leading
        /// sign and at most one _decimalSeparator. Each digit multiplies Lo, Mid and Hi by 10 with
        /// a carry between words; a carry out of Hi means the value exceeds 96 bits and is reported
        /// as out of range. DecimalDigits counts every digit, leading zeros included, and
        /// DecimalFractionDigits only those after the point, so "-12.30" gives magnitude 1230, 4
        /// digits and 2 fraction digits.
        /// </summary>
        private void FastAppendDecimalValue(FastColumn fastColumn, byte value, FieldParseState fieldParseState)
        {
            if (fieldParseState.Length == 0 && (value == '-' || value == '+'))
            {
                fieldParseState.DecimalNegative = value == '-';
                ++fieldParseState.Length;
                return;
            }

            if (!fieldParseState.DecimalPointSeen && value == _decimalSeparator)
            {
                fieldParseState.DecimalPointSeen = true;
                ++fieldParseState.Length;
                return;
            }

            if (value < '0' || value > '9')
                throw new InvalidDataException(
                    $"The value in column \"{fastColumn.Name}\" could not be parsed as {fastColumn.DataType}.");

            try
            {
                uint current = (uint)(value - '0');

			    // The uint casts treat each stored int as its unsigned word, so the 64-bit product
			    // plus carry cannot overflow.
			    UInt64 tmpIntegerValue = (uint)fieldParseState.DecimalLo * (UInt64)10 + (UInt64)current;
			    fieldParseState.DecimalLo = (int)(uint)tmpIntegerValue;
			    UInt64 tmpCarry = tmpIntegerValue >> 32;
			    tmpIntegerValue = (uint)fieldParseState.DecimalMid * (UInt64)10 + tmpCarry;
			    fieldParseState.DecimalMid = (int)(uint)tmpIntegerValue;
			    tmpCarry = tmpIntegerValue >> 32;
                tmpIntegerValue = (uint)fieldParseState.DecimalHi * (UInt64)10 + tmpCarry;
			    fieldParseState.DecimalHi = (int)(uint)tmpIntegerValue;
			    tmpCarry = tmpIntegerValue >> 32;
			    if (tmpCarry != 0)
                {
                    throw new OverflowException();
                }
            }
            catch (OverflowException)
            {
                throw new InvalidDataException(
                    $"The value in column \"{fastColumn.Name}\" was out of range for {fastColumn.DataType}.");
            }

            ++fieldParseState.DecimalDigits;
            if (fieldParseState.DecimalPointSeen)
                ++fieldParseState.DecimalFractionDigits;

            fieldParseState.DecimalHasDigits = true;
            ++fieldParseState.Length;
        }

        /// <summary>
        /// Matches "true" or "false" case-insensitively, one byte at a time, keeping a flag for
        /// each word that the prefix still fits. ASCII capitals are lowered by adding 32. It fails
        /// as soon as neither word fits. A prefix that fits but is incomplete, such as "tr", is
        /// rejected later by FastWriteValueCore, which checks the final Length.
        /// </summary>
        private static void FastAppendBooleanValue(FastColumn fastColumn, byte value, FieldParseState fieldParseState)
        {
            var character = value >= 65 && value <= 90 ? (byte) (value + 32) : value;
            switch (fieldParseState.Length)
            {
                case 0:
                    fieldParseState.BooleanTruePossible &= character == (byte) 't';
                    fieldParseState.BooleanFalsePossible &= character == (byte) 'f';
                    break;
                case 1:
                    fieldParseState.BooleanTruePossible &= character == (byte) 'r';
                    fieldParseState.BooleanFalsePossible &= character == (byte) 'a';
                    break;
                case 2:
                    fieldParseState.BooleanTruePossible &= character == (byte) 'u';
                    fieldParseState.BooleanFalsePossible &= character == (byte) 'l';
                    break;
                case 3:
                    fieldParseState.BooleanTruePossible &= character == (byte) 'e';
                    fieldParseState.BooleanFalsePossible &= character == (byte) 's';
                    break;
                case 4:
                    fieldParseState.BooleanTruePossible = false;
                    fieldParseState.BooleanFalsePossible &= character == (byte) 'e';
                    break;
                default:
                    // There are too many values
                    fieldParseState.BooleanTruePossible = false;
                    fieldParseState.BooleanFalsePossible = false;
                    break;
            }

            if (!fieldParseState.BooleanTruePossible && !fieldParseState.BooleanFalsePossible)
                throw new InvalidDataException($"The value in column \"{fastColumn.Name}\" could not be parsed as bit.");

            ++fieldParseState.Length;
        }

        /// <summary>
        /// Parses a GUID as 32 hex digits, optionally wrapped in {} or (), and optionally split by
        /// hyphens after the 8th, 12th, 16th and 20th digit. The first 16 digits are shifted into
        /// GuidHigh and the last 16 into GuidLow. A hyphen at any other digit count, a fifth
        /// hyphen, a 33rd digit, or any byte after the closing wrapper fails.
        /// </summary>
        private static void FastAppendGuidValue(FastColumn fastColumn, byte value, FieldParseState fieldParseState)
        {
            if (fieldParseState.GuidClosed)
                throw new InvalidDataException($"The value in column \"{fastColumn.Name}\" could not be parsed as bit.");

            if (fieldParseState.Length == 0)
            {
                if (value == '{' || value == '(')
                {
                    fieldParseState.GuidClosingWrapper = value == '{' ? (byte) '}' : (byte) ')';
                    ++fieldParseState.Length;
                    return;
                }
            }

            if (fieldParseState.GuidClosingWrapper != 0 && value == fieldParseState.GuidClosingWrapper)
            {
                // A closing wrapper is accepted only after all 32 digits.
                if (fieldParseState.GuidHexDigits != 32)
                    throw new InvalidDataException(
                        $"The value in column \"{fastColumn.Name}\" could not be parsed as bit.");

                fieldParseState.GuidClosed = true;
                ++fieldParseState.Length;
                return;
            }

            if (value == '-')
            {
                var expectedHexDigitsAfterHyphen = fieldParseState.GuidHyphenCount switch
                {
                    0 => 8, 1 => 12, 2 => 16, 3 => 20,
                    _ => throw new InvalidDataException(
                        $"The value in column \"{fastColumn.Name}\" could not be parsed as bit.")
                };

                if (fieldParseState.GuidHexDigits != expectedHexDigitsAfterHyphen)
                    throw new InvalidDataException(
                        $"The value in column \"{fastColumn.Name}\" could not be parsed as bit.");

                ++fieldParseState.GuidHyphenCount;
                ++fieldParseState.Length;
                return;
            }

            var digit = FastHexadecimalValue(value);
            if (digit < 0 || fieldParseState.GuidHexDigits >= 32)
                throw new InvalidDataException($"The value in column \"{fastColumn.Name}\" could not be parsed as bit.");

            if (fieldParseState.GuidHexDigits < 16)
                fieldParseState.GuidHigh = (fieldParseState.GuidHigh << 4) | (uint) digit;
            else
                fieldParseState.GuidLow = (fieldParseState.GuidLow << 4) | (uint) digit;

            ++fieldParseState.GuidHexDigits;
            ++fieldParseState.Length;
        }

        /// <summary>
        /// Value of an ASCII hex digit in either case, or -1 for any other byte.
        /// </summary>
        private static int FastHexadecimalValue(byte value)
        {
            if (value >= '0' && value <= '9') return value - '0';
            if (value >= 'a' && value <= 'f') return value - 'a' + 10;
            if (value >= 'A' && value <= 'F') return value - 'A' + 10;
            return -1;
        }


        /// <summary>
        /// Finishes a field. In preview mode the collected bytes are decoded into the preview slot,
        /// but only for rows that are being returned; otherwise the value is checked and written
        /// into the row.
        /// </summary>
        private unsafe void FastWriteValue(FastColumn fastColumn, byte* p, FieldParseState fieldParseState,
            IntPtr rowPointer)
        {
            if (_preserveSourceBytes)
            {
                if (_previewInitialized)
                    _currentPreviewValues[fastColumn.PreviewIndex] =
                        _encoding.GetString(_fieldBytes, 0, fieldParseState.Length);
                return;
            }

            FastWriteCheckedValue(fastColumn, p, fieldParseState, rowPointer);
        }

        /// <summary>
        /// Like FastAppendValue, it skips null and already failed columns. Unlike it, any
        /// exception, not only InvalidDataException, is routed through the column's disposition.
        /// </summary>
        private unsafe void FastWriteCheckedValue(FastColumn fastColumn, byte* p, FieldParseState fieldParseState,
            IntPtr rowPointer)
        {
            if (fastColumn == null || fastColumn.FieldFailed)
                return;

            try
            {
                FastWriteValueCore(fastColumn, p, fieldParseState, rowPointer);
            }
            catch (Exception ex)
            {
                if (!FastHandleFieldValueException(fastColumn, ex)) throw;
            }
        }

        /// <summary>
        /// Converts the finished parse state into the column's binary layout at its row offset and
        /// sets the column status to 0. Raw-collecting types are decoded from _fieldBytes; parsed
        /// types use the state built byte by byte. Failures throw InvalidDataException for the
        /// caller to route. Truncations go through FastHandleFieldTruncation and still write the
        /// shortened value unless the disposition fails the component.
        /// </summary>
        private unsafe void FastWriteValueCore(FastColumn fastColumn, byte* p, FieldParseState fieldParseState,
            IntPtr rowPointer)
        {
            if (fastColumn == null)
                return;

            // Only in delimited files is a zero-length field treated as empty: it is kept as is
            // with _retainNulls, and otherwise given the type's empty value. Zero-length
            // fixed-width and ragged-right fields go on to be parsed, so numeric and boolean ones
            // fail.
            if (fieldParseState.Length == 0 && _delimitedReadBeyondRowWidth)
            {
                if (_retainNulls)
                    return;

                FastWriteEmptyValue(fastColumn, rowPointer);
                return;
            }

            // For encodings that are not ASCII compatible, the raw bytes are decoded and each
            // character is re-fed as one byte through the normal parser after Length is reset. A
            // character above 255 cannot be represented and fails. Execution then continues into
            // the typed write below using the rebuilt state.
            if (fastColumn.DecodeFastParse)
            {
                var destinationString = _encoding.GetString(_fieldBytes, 0, fieldParseState.Length);
                fieldParseState.Length = 0;
                foreach (var characterEncoding in destinationString)
                {
                    if (characterEncoding > 255)
                        throw new InvalidDataException(
                            $"The value in column \"{fastColumn.Name}\" requires a character that is not valid in encoding \"{_encoding.EncodingName}\".");

                    FastAppendValueCommon(fastColumn, p, fieldParseState, (byte) characterEncoding);
                }
            }

            // NTEXT, TEXT, BYTES, IMAGE and CY values are decoded to text, converted by
            // ConvertRowValue, and stored through the PipelineBuffer indexer, which targets its
            // current row. A DoesNotFitBufferException counts as truncation; any other failure
            // counts as a parse error.
            if (FastDataTypeNeedsPipelineConversion(fastColumn))
            {
                string fieldText;
                try
                {
                    fieldText = _encoding.GetString(_fieldBytes, 0, fieldParseState.Length);
                }
                catch (DecoderFallbackException ex)
                {
                    throw new InvalidDataException(
                        $"The value in column \"{fastColumn.Name}\" could not be converted from encoding \"{_encoding.EncodingName}\".",
                        ex);
                }

                try
                {
                    _newPipelineBuffer[fastColumn.BufferIndex] = ConvertRowValue(fastColumn.DataType, fieldText);
                }
                catch (DoesNotFitBufferException)
                {
                    FastHandleFieldTruncation(fastColumn,
                        $"The data in column \"{fastColumn.Name}\" has been truncated.");
                }
                catch (Exception ex)
                {
                    throw new InvalidDataException(
                        $"The value in column \"{fastColumn.Name}\" could not be parsed as {fastColumn.DataType}.", ex);
                }

                return;
            }

            // The integer magnitude is narrowed to the column type. The limit check during parsing
            // keeps the value within range, so the unchecked casts only apply the sign.
            if (FastDataTypeIsInteger(fastColumn.DataType))
            {
                if (!fieldParseState.IntegerHasDigits)
                    throw new InvalidDataException(
                        $"The value in column \"{fastColumn.Name}\" could not be parsed as {fastColumn.DataType}.");

                var data = (byte*) (void*) rowPointer + fastColumn.BufferColumn.lOffset;
                switch (fastColumn.DataType)
                {
                    case DataType.DT_I1:
                        *(sbyte*) data = fieldParseState.IntegerNegative
                            ? unchecked((sbyte) (-(long) fieldParseState.IntegerValue))
                            : unchecked((sbyte) fieldParseState.IntegerValue);
                        break;
                    case DataType.DT_UI1:
                        *data = unchecked((byte) fieldParseState.IntegerValue);
                        break;
                    case DataType.DT_I2:
                        *(short*) data = fieldParseState.IntegerNegative
                            ? unchecked((short) (-(long) fieldParseState.IntegerValue))
                            : unchecked((short) fieldParseState.IntegerValue);
                        break;
                    case DataType.DT_UI2:
                        *(ushort*) data = unchecked((ushort) fieldParseState.IntegerValue);
                        break;
                    case DataType.DT_I4:
                        *(int*) data = fieldParseState.IntegerNegative
                            ? unchecked((int) (-(long) fieldParseState.IntegerValue))
                            : unchecked((int) fieldParseState.IntegerValue);
                        break;
                    case DataType.DT_UI4:
                        *(uint*) data = unchecked((uint) fieldParseState.IntegerValue);
                        break;
                    // A magnitude of 2^63 is allowed only when negative, and it is written
                    // directly as long.MinValue.
                    case DataType.DT_I8:
                        if (fieldParseState.IntegerNegative)
                            *(long*) data = fieldParseState.IntegerValue == 9223372036854775808UL
                                ? long.MinValue
                                : -unchecked((long) fieldParseState.IntegerValue);
                        else
                            *(long*) data = unchecked((long) fieldParseState.IntegerValue);
                        break;
                    // DT_UI8 is stored through a long pointer; the unchecked cast keeps the same
                    // 64 bits.
                    case DataType.DT_UI8:
                        *(long*) data = unchecked((long) fieldParseState.IntegerValue);
                        break;
                    default:
                        throw new InvalidDataException(
                            $"The value in column \"{fastColumn.DataType}\" from column \"{fastColumn.Name}\" could not be converted to numeric type.");
                }

                *(int*) ((byte*) (void*) rowPointer + fastColumn.BufferColumn.lStatusOffset) = 0;
            }
            else if (FastDataTypeIsFloating(fastColumn.DataType))
            {
                // A sign or decimal point with no digits, or an exponent marker without digits, is
                // rejected.
                if (!fieldParseState.FloatingHasDigits ||
                    fieldParseState.FloatingExponentSeen && !fieldParseState.FloatingExponentHasDigits)
                    throw new InvalidDataException(
                        $"The value in column \"{fastColumn.Name}\" could not be parsed as {fastColumn.DataType}.");

                var value = fieldParseState.FloatingMantissa;
                // The mantissa is divided once by 10 to the power of the fraction digits, so 125
                // with 2 fraction digits becomes 1.25.
                if (fieldParseState.FloatingFractionDigits > 0)
                    value /= Math.Pow(10, fieldParseState.FloatingFractionDigits);

                if (fieldParseState.FloatingExponentSeen && fieldParseState.FloatingExponentValue != 0)
                {
                    var exponent = Math.Pow(10,
                        fieldParseState.FloatingExponentNegative
                            ? -fieldParseState.FloatingExponentValue
                            : fieldParseState.FloatingExponentValue);
                    value *= exponent;
                }

                if (fieldParseState.FloatingNegative)
                    value = -value;

                var data = (byte*) (void*) rowPointer + fastColumn.BufferColumn.lOffset;
                // DT_R4 is range checked after narrowing, so a double too large for a float fails
                // as infinity.
                if (fastColumn.DataType == DataType.DT_R4)
                {
                    var singleValue = (float) value;
                    if (float.IsNaN(singleValue) || float.IsInfinity(singleValue))
                        throw new InvalidDataException(
                            $"The value in column \"{fastColumn.Name}\" was out of range for {fastColumn.DataType}.");

                    *(float*) data = singleValue;
                }
                else
                {
                    if (double.IsNaN(value) || double.IsInfinity(value))
                        throw new InvalidDataException(
                            $"The value in column \"{fastColumn.Name}\" was out of range for {fastColumn.DataType}.");

                    *(double*) data = value;
                }

                *(int*) ((byte*) (void*) rowPointer + fastColumn.BufferColumn.lStatusOffset) = 0;
            }
            else if (fastColumn.DataType == DataType.DT_BOOL)
            {
                bool boolValue;
                // Only a complete word is accepted: Length 4 with "true" still possible, or Length
                // 5 with "false" still possible. The value is stored as a 16-bit -1 or 0.
                if (fieldParseState.Length == 4 && fieldParseState.BooleanTruePossible)
                    boolValue = true;
                else if (fieldParseState.Length == 5 && fieldParseState.BooleanFalsePossible)
                    boolValue = false;
                else
                    throw new InvalidDataException(
                        $"The value in column \"{fastColumn.Name}\" could not be parsed as bit.");

                *(short*) ((byte*) (void*) rowPointer + fastColumn.BufferColumn.lOffset) = boolValue ? (short) -1 : (short) 0;
                *(int*) ((byte*) (void*) rowPointer + fastColumn.BufferColumn.lStatusOffset) = 0;
            }
            else if (fastColumn.DataType == DataType.DT_NUMERIC || fastColumn.DataType == DataType.DT_DECIMAL)
            {
                if (!fieldParseState.DecimalHasDigits)
                    throw new InvalidDataException(
                        $"The value in column \"{fastColumn.Name}\" could not be parsed as {fastColumn.DataType}.");

                // Precision is checked only for DT_NUMERIC and counts every digit parsed, while
                // excess fraction digits are checked for both types. Both checks only report
                // truncation, and writing continues unless the disposition fails the component.
                if (fastColumn.DataType == DataType.DT_NUMERIC &&
                    fieldParseState.DecimalDigits > fastColumn.BufferColumn.lPrecision)
                {
                    FastHandleFieldTruncation(fastColumn,
                        $"The digits in column \"{fastColumn.Name}\" exceeds specified precision of {fastColumn.BufferColumn.lPrecision}.");
                }

                if (fieldParseState.DecimalFractionDigits > fastColumn.BufferColumn.lScale)
                {
                    FastHandleFieldTruncation(fastColumn,
                        $"The fraction digits in column \"{fastColumn.Name}\" exceeds specified precision of {fastColumn.BufferColumn.lScale}.");
                }

                var decimalData = (byte*) (void*) rowPointer + fastColumn.BufferColumn.lOffset;
                // DT_DECIMAL takes the number of fraction digits actually parsed as its scale, so
                // it needs no rescaling.
                if (fastColumn.DataType == DataType.DT_DECIMAL)
                {
                    // DT_DECIMAL layout: a 2-byte reserved word, a scale byte, a sign byte where 0x80
                    // means negative, then the high, low and middle 32-bit words.
                    var unused = (ushort*) decimalData;
                    var scale = (byte*) (unused + 1);
                    var sign = scale + 1;
                    var high = (int*) (sign + 1);
                    var low = high + 1;
                    var middle = low + 1;

                    *unused = 0;
                    *scale = (byte) fieldParseState.DecimalFractionDigits;
                    *sign = fieldParseState.DecimalNegative ? (byte)0x80 : (byte)0;

                    *low = fieldParseState.DecimalLo;
                    *middle = fieldParseState.DecimalMid;
                    *high = fieldParseState.DecimalHi;
                }
                else
                {
                    // DT_NUMERIC layout: precision, scale, and a sign byte where 1 means positive,
                    // then four little-endian 32-bit words of magnitude. The column's own
                    // precision and scale are written, so the parsed digits are rescaled up to the
                    // column scale when they have fewer fraction digits.
                    var precision = decimalData;
                    var scale = precision + 1;
                    var sign = scale + 1;
                    var data = (uint*) (sign + 1);
                    
                    *precision = (byte) fastColumn.BufferColumn.lPrecision;
                    *scale = (byte) fastColumn.BufferColumn.lScale;
                    *sign = fieldParseState.DecimalNegative ? (byte)0/*Negative*/ : (byte)1/*Positive*/;
                    
                    *data = (uint) fieldParseState.DecimalLo;
                    *(data + 1) = (uint) fieldParseState.DecimalMid;
                    *(data + 2) = (uint) fieldParseState.DecimalHi;
                    *(data + 3) = 0;
                    // Each pass multiplies the 128-bit magnitude by 10, carrying across the four
                    // words. For example, "1.5" in a scale 3 column becomes 15, then 150, then
                    // 1500, which reads as 1.500. A carry out of the top word fails as out of
                    // range.
                    for (var s = fieldParseState.DecimalFractionDigits; s < fastColumn.BufferColumn.lScale; ++s)
                    {
                        ulong carry = 0;
                        for (var w = 0; w < 4; ++w)
                        {
                            var product = data[w] * 10UL + carry;
                            data[w] = (uint) product;
                            carry = product >> 32;
                        }

                        if (carry != 0)
                            throw new InvalidDataException(
                                $"The value in column \"{fastColumn.Name}\" was out of range for {fastColumn.DataType}.");
                    }
                }

                *(int*) ((byte*) (void*) rowPointer + fastColumn.BufferColumn.lStatusOffset) = 0;
            }
            else if (fastColumn.DataType == DataType.DT_WSTR)
            {
                // The destination holds UTF-16 characters. At most lMaxLength characters are
                // copied, and a terminating zero character is written after them.
                var data = (char*) ((byte*) (void*) rowPointer + fastColumn.BufferColumn.lOffset);
                string destinationString;
                try
                {
                    destinationString = FastDecodedBytes(fieldParseState.Length);
                }
                catch (DecoderFallbackException ex)
                {
                    throw new InvalidDataException(
                        $"The value in column \"{fastColumn.Name}\" could not be converted from encoding \"{_encoding.EncodingName}\".",
                        ex);
                }

                if (destinationString.Length > fastColumn.BufferColumn.lMaxLength)
                {
                    FastHandleFieldTruncation(fastColumn,
                        $"The data in column \"{fastColumn.Name}\" has been truncated.");
                }

                var length = Math.Min(destinationString.Length, fastColumn.BufferColumn.lMaxLength);
                for (var i = 0; i < length; i++)
                    data[i] = destinationString[i];

                data[length] = '\0';
                *(int*) ((byte*) (void*) rowPointer + fastColumn.BufferColumn.lStatusOffset) = 0;
            }
            else if (fastColumn.DataType == DataType.DT_GUID)
            {
                // Four rules apply: exactly 32 digits; either no hyphens or all four; a wrapper
                // must be closed; and a wrapped value must be hyphenated.
                if (fieldParseState.GuidHexDigits != 32 ||
                    fieldParseState.GuidHyphenCount != 0 && fieldParseState.GuidHyphenCount != 4 ||
                    fieldParseState.GuidClosingWrapper != 0 && !fieldParseState.GuidClosed ||
                    fieldParseState.GuidClosingWrapper != 0 && fieldParseState.GuidHyphenCount != 4)
                    throw new InvalidDataException(
                        $"The value in column \"{fastColumn.Name}\" could not be parsed as bit.");

                // GuidHigh supplies the first three groups and GuidLow the last eight bytes, in
                // text order. For example, 00112233-4455-6677-8899-aabbccddeeff gives 0x00112233,
                // 0x4455, 0x6677 and the bytes 0x88 through 0xff.
                var guid = new Guid(
                    unchecked((int) (fieldParseState.GuidHigh >> 32)),
                    unchecked((short) (fieldParseState.GuidHigh >> 16)),
                    unchecked((short) fieldParseState.GuidHigh),
                    unchecked((byte) (fieldParseState.GuidLow >> 56)),
                    unchecked((byte) (fieldParseState.GuidLow >> 48)),
                    unchecked((byte) (fieldParseState.GuidLow >> 40)),
                    unchecked((byte) (fieldParseState.GuidLow >> 32)),
                    unchecked((byte) (fieldParseState.GuidLow >> 24)),
                    unchecked((byte) (fieldParseState.GuidLow >> 16)),
                    unchecked((byte) (fieldParseState.GuidLow >> 8)),
                    unchecked((byte) fieldParseState.GuidLow));

                *(Guid*) ((byte*) (void*) rowPointer + fastColumn.BufferColumn.lOffset) = guid;
                *(int*) ((byte*) (void*) rowPointer + fastColumn.BufferColumn.lStatusOffset) = 0;
            }
            else if (FastDataTypeIsTemporal(fastColumn.DataType))
            {
                // Temporal text is parsed with the invariant culture, not the file's culture.
                var destinationString = _encoding.GetString(_fieldBytes, 0, fieldParseState.Length);
                var data = (byte*) (void*) rowPointer + fastColumn.BufferColumn.lOffset;
                DateTime dateTime;
                if (fastColumn.DataType == DataType.DT_DBTIME || fastColumn.DataType == DataType.DT_DBTIME2)
                {
                    if (!TimeSpan.TryParse(destinationString, CultureInfo.InvariantCulture, out var timeValue))
                        throw new InvalidDataException(
                            $"The value in column \"{fastColumn.Name}\" could not be parsed as {fastColumn.DataType}.");

                    // Only a time of day is allowed; reject negative and day-qualified values.
                    if (timeValue.Days != 0 || timeValue < TimeSpan.Zero)
                        throw new InvalidDataException(
                            $"The value in column \"{fastColumn.Name}\" was out of range for {fastColumn.DataType}.");

                    if (fastColumn.DataType == DataType.DT_DBTIME)
                    {
                        // DT_DBTIME has a 1 second resolution.
                        if ((timeValue.Ticks % 10000000) != 0)
                            FastHandleFieldTruncation(fastColumn,
                                $"The value in column \"{fastColumn.Name}\" has been truncated.");
                        
                        var time = (DTP_DBTIME*) data;
                        time->hour = (ushort) timeValue.Hours;
                        time->minute = (ushort) timeValue.Minutes;
                        time->second = (ushort) timeValue.Seconds;
                    }
                    else
                    {
                        var precise = (DTP_DBTIME2*) data;
                        precise->hour = (ushort) timeValue.Hours;
                        precise->minute = (ushort) timeValue.Minutes;
                        precise->second = (ushort) timeValue.Seconds;
                        precise->fraction = FastTimestampFraction(timeValue.Ticks, fastColumn.Scale, fastColumn);
                    }

                    *(int*) ((byte*) (void*) rowPointer + fastColumn.BufferColumn.lStatusOffset) = 0;
                    return;
                }

                // The offset is stored as separate signed hour and minute parts. The fraction
                // comes from the full tick count, of which only the sub-second part is used.
                if (fastColumn.DataType == DataType.DT_DBTIMESTAMPOFFSET)
                {
                    if (!DateTimeOffset.TryParse(destinationString, CultureInfo.InvariantCulture,
                            DateTimeStyles.AllowWhiteSpaces, out var timestampOffset))
                        throw new InvalidDataException(
                            $"The value in column \"{fastColumn.Name}\" could not be parsed as {fastColumn.DataType}.");

                    var timestampOffsetStruct = (DTP_DBTIMESTAMPOFFSET*) data;
                    timestampOffsetStruct->year = unchecked((short) timestampOffset.Year);
                    timestampOffsetStruct->month = unchecked((ushort) timestampOffset.Month);
                    timestampOffsetStruct->day = unchecked((ushort) timestampOffset.Day);
                    timestampOffsetStruct->hour = unchecked((ushort) timestampOffset.Hour);
                    timestampOffsetStruct->minute = unchecked((ushort) timestampOffset.Minute);
                    timestampOffsetStruct->second = unchecked((ushort) timestampOffset.Second);
                    timestampOffsetStruct->timezone_hour = unchecked((short) timestampOffset.Offset.Hours);
                    timestampOffsetStruct->timezone_minute = unchecked((short) timestampOffset.Offset.Minutes);
                    timestampOffsetStruct->fraction =
                        FastTimestampFraction(timestampOffset.Ticks, fastColumn.Scale, fastColumn);
                    *(int*) ((byte*) (void*) rowPointer + fastColumn.BufferColumn.lStatusOffset) = 0;
                    return;
                }

                // The remaining types are parsed as DateTime; the Kind of the result matters only
                // for DT_FILETIME, where it is replaced.
                if (!DateTime.TryParse(destinationString, CultureInfo.InvariantCulture,
                        DateTimeStyles.AllowWhiteSpaces, out dateTime))
                    throw new InvalidDataException(
                        $"The value in column \"{fastColumn.Name}\" could not be parsed as {fastColumn.DataType}.");

                switch (fastColumn.DataType)
                {
                    // Stored as an OLE Automation date double.
                    case DataType.DT_DATE:
                        *(double*) data = dateTime.ToOADate();
                        break;
                    case DataType.DT_DBDATE:
                        // DT_DBDATE keeps only the date; a time of day is reported as truncation
                        // and dropped.
                        if (dateTime.TimeOfDay != TimeSpan.Zero)
                            FastHandleFieldTruncation(fastColumn,
                                $"The value in column \"{fastColumn.Name}\" has been truncated.");

                        var dbDate = (DTP_DBDATE*) data;
                        dbDate->year = unchecked((short) dateTime.Year);
                        dbDate->month = unchecked((ushort) dateTime.Month);
                        dbDate->day = unchecked((ushort) dateTime.Day);
                        break;
                    case DataType.DT_DBTIMESTAMP:
                        // DT_DBTIMESTAMP keeps whole milliseconds, written as a nanosecond
                        // fraction; finer ticks are reported as truncation.
                        if (dateTime.Ticks % TimeSpan.TicksPerMillisecond != 0)
                            FastHandleFieldTruncation(fastColumn,
                                $"The value in column \"{fastColumn.Name}\" has been truncated.");

                        var timestamp = (DTP_DBTIMESTAMP*) data;
                        timestamp->year = unchecked((short) dateTime.Year);
                        timestamp->month = unchecked((ushort) dateTime.Month);
                        timestamp->day = unchecked((ushort) dateTime.Day);
                        timestamp->hour = unchecked((ushort) dateTime.Hour);
                        timestamp->minute = unchecked((ushort) dateTime.Minute);
                        timestamp->second = unchecked((ushort) dateTime.Second);
                        timestamp->fraction = unchecked((uint) (dateTime.Millisecond * 1000000));
                        break;
                    case DataType.DT_DBTIMESTAMP2:
                        var timestamp2 = (DTP_DBTIMESTAMP2*) data;
                        timestamp2->year = unchecked((short) dateTime.Year);
                        timestamp2->month = unchecked((ushort) dateTime.Month);
                        timestamp2->day = unchecked((ushort) dateTime.Day);
                        timestamp2->hour = unchecked((ushort) dateTime.Hour);
                        timestamp2->minute = unchecked((ushort) dateTime.Minute);
                        timestamp2->second = unchecked((ushort) dateTime.Second);
                        timestamp2->fraction = FastTimestampFraction(dateTime.Ticks, fastColumn.Scale, fastColumn);
                        break;
                    // The parsed time is taken as UTC and stored as a 64-bit file time.
                    case DataType.DT_FILETIME:
                        *(long*) data = DateTime.SpecifyKind(dateTime, DateTimeKind.Utc).ToFileTimeUtc();
                        break;
                    default:
                        throw new InvalidDataException(
                            $"The value in column \"{fastColumn.DataType}\" from column \"{fastColumn.Name}\" could not be converted to temporal type.");
                }

                *(int*) ((byte*) (void*) rowPointer + fastColumn.BufferColumn.lStatusOffset) = 0;
            }
            else
            {
                // Only DT_STR reaches this branch. Its bytes were already copied into the row
                // while appending, so only a terminating zero is written.
                p[fieldParseState.Length] = 0;
                *(int*) ((byte*) (void*) rowPointer + fastColumn.BufferColumn.lStatusOffset) = 0;
            }
        }

        /// <summary>
        /// Writes the empty value of the column's type directly into the row, matching what
        /// GetEmptyValue returns for each type, and sets the status to 0. Types converted through
        /// the pipeline are assigned through the PipelineBuffer indexer instead and return before
        /// the status write.
        /// </summary>
        private unsafe void FastWriteEmptyValue(FastColumn fastColumn, IntPtr rowPointer)
        {
            var p = (byte*) (void*) rowPointer + fastColumn.BufferColumn.lOffset;
            switch (fastColumn.DataType)
            {
                case DataType.DT_STR:
                    *p = 0;
                    break;
                case DataType.DT_WSTR:
                    *(short*) p = 0;
                    break;
                case DataType.DT_NTEXT:
                case DataType.DT_TEXT:
                    _newPipelineBuffer[fastColumn.BufferIndex] = string.Empty;
                    return;
                case DataType.DT_BYTES:
                case DataType.DT_IMAGE:
                    _newPipelineBuffer[fastColumn.BufferIndex] = new byte[0];
                    return;
                case DataType.DT_CY:
                    _newPipelineBuffer[fastColumn.BufferIndex] = decimal.Zero;
                    return;
                case DataType.DT_I1:
                    *p = 0;
                    break;
                case DataType.DT_UI1:
                    *p = 0;
                    break;
                case DataType.DT_I2:
                    *(short*) p = 0;
                    break;
                case DataType.DT_UI2:
                    *(short*) p = 0;
                    break;
                case DataType.DT_I4:
                    *(int*) p = 0;
                    break;
                case DataType.DT_UI4:
                    *(int*) p = 0;
                    break;
                case DataType.DT_I8:
                    *(long*) p = 0;
                    break;
                case DataType.DT_UI8:
                    *(long*) p = 0;
                    break;
                case DataType.DT_R4:
                    *(float*) p = 0;
                    break;
                case DataType.DT_R8:
                    *(double*) p = 0;
                    break;
                case DataType.DT_BOOL:
                    *(short*) p = 0;
                    break;
                case DataType.DT_GUID:
                    *(Guid*) p = Guid.Empty;
                    break;
                case DataType.DT_DECIMAL:
                    var unused = (ushort*) p;
                    var scale = (byte*) (unused + 1);
                    var sign = scale + 1;
                    var data = (int*) (sign + 1);
                    *unused = 0;
                    *scale = (byte) fastColumn.BufferColumn.lScale;
                    *sign = 0;
                    *data = 0;
                    *(data + 1) = 0;
                    *(data + 2) = 0;
                    break;
                // A DT_NUMERIC zero carries the column's precision and scale and the positive sign
                // byte 1.
                case DataType.DT_NUMERIC:
                    var precision = p;
                    var scale2 = precision + 1;
                    var sign2 = scale2 + 1;
                    var data2 = (int*) (sign2 + 1);
                    *precision = (byte) fastColumn.BufferColumn.lPrecision;
                    *scale2 = (byte) fastColumn.BufferColumn.lScale;
                    *sign2 = 1;
                    *data2 = 0;
                    *(data2 + 1) = 0;
                    *(data2 + 2) = 0;
                    *(data2 + 3) = 0;
                    break;
                case DataType.DT_DATE:
                    *(double*) p = 0;
                    break;
                case DataType.DT_DBDATE:
                    var date = (DTP_DBDATE*) p;
                    date->year = 1;
                    date->month = 1;
                    date->day = 1;
                    break;
                case DataType.DT_DBTIME:
                    var time = (DTP_DBTIME*) p;
                    time->hour = 0;
                    time->minute = 0;
                    time->second = 0;
                    break;
                case DataType.DT_DBTIME2:
                    var time2 = (DTP_DBTIME2*) p;
                    time2->hour = 0;
                    time2->minute = 0;
                    time2->second = 0;
                    time2->fraction = 0;
                    break;
                case DataType.DT_DBTIMESTAMP:
                    var timestamp = (DTP_DBTIMESTAMP*) p;
                    timestamp->year = 1753;
                    timestamp->month = 1;
                    timestamp->day = 1;
                    timestamp->hour = 0;
                    timestamp->minute = 0;
                    timestamp->second = 0;
                    timestamp->fraction = 0;
                    break;
                case DataType.DT_DBTIMESTAMP2:
                    var timestamp2 = (DTP_DBTIMESTAMP2*) p;
                    timestamp2->year = 1;
                    timestamp2->month = 1;
                    timestamp2->day = 1;
                    timestamp2->hour = 0;
                    timestamp2->minute = 0;
                    timestamp2->second = 0;
                    timestamp2->fraction = 0;
                    break;
                case DataType.DT_DBTIMESTAMPOFFSET:
                    var timestampOffset = (DTP_DBTIMESTAMPOFFSET*) p;
                    timestampOffset->year = 1;
                    timestampOffset->month = 1;
                    timestampOffset->day = 1;
                    timestampOffset->hour = 0;
                    timestampOffset->minute = 0;
                    timestampOffset->second = 0;
                    timestampOffset->fraction = 0;
                    timestampOffset->timezone_hour = 0;
                    timestampOffset->timezone_minute = 0;
                    break;
                case DataType.DT_FILETIME:
                    *(long*) p = 0; 
                    break;
                default:
                    throw new InvalidDataException("Don't know how to empty " + fastColumn.DataType);
            }

            *(int*) ((byte*) (void*) rowPointer + fastColumn.BufferColumn.lStatusOffset) = 0;
        }

        /// <summary>
        /// Returns the sub-second part of ticks as nanoseconds, cut to scale fractional digits,
        /// where scale must be 0 to 7. A tick is 100 ns, so 10^(7-scale) ticks make one unit of the
        /// last kept digit. For 1,234,567 leftover ticks at scale 3 the magnitude is 10,000: 4,567
        /// ticks are lost and reported as truncation, and 1,230,000 ticks return 123,000,000.
        /// </summary>
        private uint FastTimestampFraction(long ticks, int scale, FastColumn fastColumn)
        {
            if (scale < 0 || scale > 7)
                throw new InvalidDataException(
                    $"The scale {scale} of the value in column \"{fastColumn.Name}\" is not a valid scale.");

            var remaining = ticks % TimeSpan.TicksPerSecond;
            if (remaining == 0)
                return 0;

            long magnitude = 1;
            for (var digitsAfterScale = 7 - scale; digitsAfterScale > 0; --digitsAfterScale)
                magnitude *= 10;

            var lost = remaining % magnitude;
            if (lost != 0)
            {
                FastHandleFieldTruncation(fastColumn,
                    $"The value in column \"{fastColumn.Name}\" has been truncated normalized for precision {scale}.");
                remaining -= lost;
            }

            return (uint) (remaining * 100);
        }

        /// <summary>
        /// Called at the start of every row. For output rows it starts a new source-byte capture
        /// when capturing is on and clears the previous row's error report; rows that are only
        /// skipped keep capture off.
        /// </summary>
        private void FastPreserveStart(bool forOutput)
        {
            _preserveDataRowValue = forOutput && _sourceBytes != null;
            if (_preserveDataRowValue)
                _sourceBytes.Clear();

            if (!forOutput)
                return;

            _dataRowReported = false;
            _errorCode = 0;
            _errorLineageId = 0;
            _currentOutputRow = IntPtr.Zero;
        }

        /// <summary>
        /// Ends a row. If a column redirected an error in this row, the row handler receives the
        /// first error's code and lineage ID, the row's raw text and that error's message. Preview
        /// rows report nothing.
        /// </summary>
        private void FastWriteRow(bool forOutput)
        {
            if (_preserveSourceBytes)
                return;

            if (forOutput && _dataRowReported && _handleErrorRow != null)
                _handleErrorRow(_errorCode, _errorLineageId, GetPreservedSourceBytes(), _worstMessage);
        }

        /// <summary>
        /// Decodes the captured row bytes with the file encoding, or returns null when capture is
        /// off.
        /// </summary>
        private string GetPreservedSourceBytes() =>
            _sourceBytes != null ? _encoding.GetString(_sourceBytes.ToArray()) : null;

        /// <summary>
        /// Every consumption of stream bytes must go through here so the captured row text stays
        /// complete; the bytes are copied out before the offset moves past them.
        /// </summary>
        private void FastAdvance(int count)
        {
            if (count <= 0)
                return;

            if (_preserveDataRowValue)
                for (var i = 0; i < count; i++)
                    _sourceBytes.Add(_lookaheadBytes[_lookaheadOffset + i]);

            _lookaheadOffset += count;
        }

        /// <summary>
        /// Decides whether a parse failure is absorbed, and a truncation under RD_FailComponent
        /// always propagates. RD_IgnoreFailure and RD_RedirectRow mark the column failed for the
        /// rest of the row, so its later bytes and its write are skipped. Redirect also records the
        /// row's first error, asking the component helper for an error code and using the
        /// exception's HResult when the helper returns -1. Any other disposition returns false, and
        /// the caller rethrows.
        /// </summary>
        private bool FastHandleFieldValueException(FastColumn fastColumn, Exception ex)
        {
            if (fastColumn.FieldTruncated && fastColumn.TruncationRowDisposition == DTSRowDisposition.RD_FailComponent)
                return false;

            if (fastColumn.ErrorRowDisposition == DTSRowDisposition.RD_IgnoreFailure)
            {
                fastColumn.FieldFailed = true;
                return true;
            }

            if (fastColumn.ErrorRowDisposition == DTSRowDisposition.RD_RedirectRow)
            {
                fastColumn.FieldFailed = true;
                if (!_dataRowReported)
                {
                    var errorCode = _componentHelper.HandleOutputColumnError(fastColumn.OutputColumn, ex);
                    if (errorCode == -1) errorCode = ex.HResult;
                    _dataRowReported = true;
                    _errorCode = errorCode;
                    _errorLineageId = fastColumn.OutputColumn.LineageID;
                    _worstMessage = ex.Message;
                }

                return true;
            }

            return false;
        }

        /// <summary>
        /// Marks the column truncated. Under RD_FailComponent it then throws, under RD_RedirectRow
        /// it records the row's first error, and otherwise it does nothing, so the caller keeps the
        /// shortened value. The thrown exception reaches FastHandleFieldValueException, which sees
        /// the truncated flag and lets it propagate.
        /// </summary>
        private void FastHandleFieldTruncation(FastColumn fastColumn, string message)
        {
            fastColumn.FieldTruncated = true;
            if (fastColumn.TruncationRowDisposition == DTSRowDisposition.RD_FailComponent)
                throw new InvalidDataException(message);

            if (fastColumn.TruncationRowDisposition == DTSRowDisposition.RD_RedirectRow && !_dataRowReported)
            {
                _dataRowReported = true;
                _errorCode = -1071628257;
                _errorLineageId = fastColumn.OutputColumn.LineageID;
                _worstMessage = message;
            }
        }

        /// <summary>
        /// Clears both per-row flags; a null column is ignored, so callers need not check for it.
        /// </summary>
        private static void FastResetFieldError(FastColumn fastColumn)
        {
            if (fastColumn != null)
            {
                fastColumn.FieldFailed = false;
                fastColumn.FieldTruncated = false;
            }
        }

        /// <summary>
        /// Appends bytes to _fieldBytes at length, growing it as needed, and advances length.
        /// </summary>
        private void FastAppendStringBytes(byte[] source, int offset, int count, FastColumn fastColumn, ref int length)
        {
            FastEnsureTemporaryBuffer(length + count);
            Buffer.BlockCopy(source, offset, _fieldBytes, length, count);
            length = length + count;
        }

        /// <summary>
        /// Decodes the first length bytes of _fieldBytes; a zero length gives an empty string
        /// without calling the encoding.
        /// </summary>
        private string FastDecodedBytes(int length)
        {
            if (length == 0)
                return string.Empty;

            return _encoding.GetString(_fieldBytes, 0, length);
        }

        /// <summary>
        /// Types the reader can write; any other mapped type makes TryCreate return false.
        /// </summary>
        private static bool FastDataTypeSupported(DataType dataType)
        {
            return dataType == DataType.DT_STR
                   || dataType == DataType.DT_NTEXT
                   || dataType == DataType.DT_TEXT
                   || dataType == DataType.DT_BYTES
                   || dataType == DataType.DT_IMAGE
                   || dataType == DataType.DT_CY
                   || dataType == DataType.DT_WSTR
                   || dataType == DataType.DT_BOOL
                   || dataType == DataType.DT_GUID
                   || dataType == DataType.DT_DECIMAL
                   || dataType == DataType.DT_NUMERIC
                   || FastDataTypeIsTemporal(dataType)
                   || FastDataTypeIsInteger(dataType)
                   || FastDataTypeIsFloating(dataType);
        }

        /// <summary>
        /// Types that are collected as raw text and stored through the PipelineBuffer indexer
        /// instead of being written into row memory.
        /// </summary>
        private static bool FastDataTypeNeedsPipelineConversion(FastColumn fastColumn)
        {
            return fastColumn.DataType == DataType.DT_NTEXT
                   || fastColumn.DataType == DataType.DT_TEXT
                   || fastColumn.DataType == DataType.DT_BYTES
                   || fastColumn.DataType == DataType.DT_IMAGE
                   || fastColumn.DataType == DataType.DT_CY;
        }

        /// <summary>
        /// Turns decoded field text into the object stored through the PipelineBuffer indexer.
        /// DT_BYTES and DT_IMAGE read pairs of hex digits, so "0aFF" becomes the bytes 0x0A and
        /// 0xFF; an odd length or a non-hex character throws FormatException. GUID, time and offset
        /// types use the standard parsers with the invariant culture, and every other type returns
        /// the text unchanged.
        /// </summary>
        internal static object ConvertRowValue(DataType dataType, string value)
        {
            switch (dataType)
            {
                case DataType.DT_BYTES:
                case DataType.DT_IMAGE:
                    if (value.Length % 2 != 0)
                        throw new FormatException("The value is not a valid hexadecimal string.");

                    var bytes = new byte[value.Length / 2];
                    for (var i = 0; i < bytes.Length; ++i)
                    {
                        var highCharacter = value[i * 2];
                        var lowCharacter = value[i * 2 + 1];
                        // Characters above 127 cannot be hex digits, so they are rejected before
                        // the byte cast.
                        var highValue = highCharacter <= 127 ? FastHexadecimalValue((byte) highCharacter) : -1;
                        var lowValue = lowCharacter <= 127 ? FastHexadecimalValue((byte) lowCharacter) : -1;

                        if (highValue < 0 || lowValue < 0)
                            throw new FormatException("The value is not a valid hexadecimal string.");

                        bytes[i] = (byte)(highValue * 16 + lowValue);
                    }

                    return bytes;
                case DataType.DT_GUID:
                    return Guid.Parse(value);
                case DataType.DT_DBTIME:
                case DataType.DT_DBTIME2:
                    return TimeSpan.Parse(value, CultureInfo.InvariantCulture);
                case DataType.DT_DBTIMESTAMPOFFSET:
                    return DateTimeOffset.Parse(value, CultureInfo.InvariantCulture);
                default:
                    return value;
            }
        }

        /// <summary>
        /// Empty value for each type as a boxed .NET object; these are the same defaults
        /// FastWriteEmptyValue writes into row memory. Unknown types throw.
        /// </summary>
        internal static object GetEmptyValue(DataType dataType)
        {
            switch (dataType)
            {
                case DataType.DT_STR:
                case DataType.DT_WSTR:
                case DataType.DT_NTEXT:
                case DataType.DT_TEXT:
                    return string.Empty;
                case DataType.DT_BYTES:
                case DataType.DT_IMAGE:
                    return new byte[0];
                case DataType.DT_CY:
                    return decimal.Zero;
                case DataType.DT_I1:
                    return (sbyte) 0;
                case DataType.DT_UI1:
                    return (byte) 0;
                case DataType.DT_I2:
                    return (short) 0;
                case DataType.DT_UI2:
                    return (ushort) 0;
                case DataType.DT_I4:
                    return 0;
                case DataType.DT_UI4:
                    return 0u;
                case DataType.DT_I8:
                    return 0L;
                case DataType.DT_UI8:
                    return 0UL;
                case DataType.DT_R4:
                    return 0f;
                case DataType.DT_R8:
                    return 0d;
                case DataType.DT_BOOL:
                    return false;
                case DataType.DT_GUID:
                    return Guid.Empty;
                case DataType.DT_DECIMAL:
                case DataType.DT_NUMERIC:
                    return decimal.Zero;
                case DataType.DT_DATE:
                    return DateTime.FromOADate(0);
                case DataType.DT_DBDATE:
                    return DateTime.MinValue;
                case DataType.DT_FILETIME:
                    return DateTime.FromFileTimeUtc(0);
                case DataType.DT_DBTIME:
                case DataType.DT_DBTIME2:
                    return TimeSpan.Zero;
                case DataType.DT_DBTIMESTAMP:
                    return new DateTime(1753, 1, 1);
                case DataType.DT_DBTIMESTAMP2:
                    return DateTime.MinValue;
                case DataType.DT_DBTIMESTAMPOFFSET:
                    return new DateTimeOffset(DateTime.MinValue, TimeSpan.Zero);
                default:
                    throw new InvalidDataException("Don't know how to empty " + dataType);
            }
        }

        /// <summary>
        /// Types whose parsers read field bytes as ASCII characters, so they need decoding first
        /// when the encoding is not ASCII compatible; in UTF-16, for example, the digit 1 takes two
        /// bytes.
        /// </summary>
        private static bool FastNeedsCharacterDecode(DataType dataType)
        {
            return FastDataTypeIsInteger(dataType)
                   || FastDataTypeIsFloating(dataType)
                   || dataType == DataType.DT_BOOL
                   || dataType == DataType.DT_GUID
                   || dataType == DataType.DT_DECIMAL
                   || dataType == DataType.DT_NUMERIC;
        }

        /// <summary>
        /// Types collected as text and parsed with the .NET date and time parsers at write time.
        /// </summary>
        private static bool FastDataTypeIsTemporal(DataType dataType)
        {
            return dataType == DataType.DT_DATE
                   || dataType == DataType.DT_DBDATE
                   || dataType == DataType.DT_DBTIME
                   || dataType == DataType.DT_DBTIME2
                   || dataType == DataType.DT_DBTIMESTAMP
                   || dataType == DataType.DT_DBTIMESTAMP2
                   || dataType == DataType.DT_DBTIMESTAMPOFFSET
                   || dataType == DataType.DT_FILETIME;
        }

        private static bool FastDataTypeIsFloating(DataType dataType)
        {
            return dataType == DataType.DT_R4 || dataType == DataType.DT_R8;
        }

        private static bool FastDataTypeIsInteger(DataType dataType)
        {
            return dataType == DataType.DT_I2
                   || dataType == DataType.DT_I4
                   || dataType == DataType.DT_I1
                   || dataType == DataType.DT_UI1
                   || dataType == DataType.DT_UI2
                   || dataType == DataType.DT_UI4
                   || dataType == DataType.DT_I8
                   || dataType == DataType.DT_UI8;
        }

        /// <summary>
        /// Only these types accept a leading minus sign.
        /// </summary>
        private static bool FastDataTypeIsSigned(DataType dataType)
        {
            return dataType == DataType.DT_I1
                   || dataType == DataType.DT_I2
                   || dataType == DataType.DT_I4
                   || dataType == DataType.DT_I8;
        }

        /// <summary>
        /// Largest magnitude allowed for each integer type. For a signed type the negative limit is
        /// one larger than the positive one, matching two's complement ranges.
        /// </summary>
        private static ulong FastDataTypeIntegerLimit(DataType dataType, bool negative)
        {
            switch (dataType)
            {
                case DataType.DT_I1:
                    return negative ? 128UL : 127UL;
                case DataType.DT_UI1:
                    return 255UL;
                case DataType.DT_I2:
                    return negative ? 32768UL : 32767UL;
                case DataType.DT_UI2:
                    return 65535UL;
                case DataType.DT_I4:
                    return negative ? 2147483648UL : 2147483647UL;
                case DataType.DT_UI4:
                    return 4294967295UL;
                case DataType.DT_I8:
                    return negative ? 9223372036854775808UL : 9223372036854775807UL;
                case DataType.DT_UI8:
                    return ulong.MaxValue;
                default:
                    throw new InvalidDataException($"The data type {dataType} is not an integer type.");
            }
        }

        /// <summary>
        /// Returns the byte length of the character at the current position, or 0 at end of stream.
        /// Bytes are fed one at a time to a fresh decoder until it produces a character, so a
        /// two-byte UTF-8 character returns 2. A character cut off by end of stream makes
        /// FastRequireBytes throw.
        /// </summary>
        private int FastFindFirstByteLengthOfCharacterInEncoding()
        {
            if (!FastEnsureByte()) return 0;

            var decoder = _encoding.GetDecoder();
            var sourceBytes = new byte[1];
            var destinationChars = new char[2];

            var length = 0;
            int locationBytesUsed;
            int locationCharsUsed;
            bool completed;
            do
            {
                FastRequireBytes(length + 1);
                sourceBytes[0] = _lookaheadBytes[_lookaheadOffset + length];
                ++length;

                decoder.Convert(sourceBytes, 0, 1, destinationChars, 0,
                    destinationChars.Length, false, out locationBytesUsed,
                    out locationCharsUsed, out completed);
            } while (locationCharsUsed <= 0);

            return length;
        }

        /// <summary>
        /// Makes at least count unread bytes available by moving the unread rest to the front and
        /// reading more. Unlike FastEnsureBytes, it throws when the stream ends first.
        /// </summary>
        private void FastRequireBytes(int count)
        {
            while (_lookaheadEnd - _lookaheadOffset < count)
            {
                var remaining = _lookaheadEnd - _lookaheadOffset;
                if (remaining > 0)
                    Buffer.BlockCopy(_lookaheadBytes, _lookaheadOffset, _lookaheadBytes, 0, remaining);
                _lookaheadOffset = 0;
                _lookaheadEnd = remaining;

                var read = _stream.Read(_lookaheadBytes, remaining, _lookaheadBytes.Length - remaining);
                if (read <= 0)
                    throw new InvalidDataException("Unexpected end of stream.");

                _lookaheadEnd += read;
            }
        }

        /// <summary>
        /// Skips the encoding's byte order mark if the stream starts with it. It must run before
        /// anything else is read, because it assumes unread data begins at offset 0. A stream too
        /// short for the mark, or one that starts with other bytes, is left untouched. The skipped
        /// bytes bypass FastAdvance, so they are never part of a captured row.
        /// </summary>
        private void SkipPreamble()
        {
            if (_preamble.Length == 0 || !FastEnsureByte())
                return;

            while (_lookaheadEnd < _preamble.Length)
            {
                var read = _stream.Read(_lookaheadBytes, _lookaheadEnd, _lookaheadBytes.Length - _lookaheadEnd);
                if (read == 0)
                    break;

                _lookaheadEnd += read;
            }

            if (_lookaheadEnd < _preamble.Length)
                return;

            for (var i = 0; i < _preamble.Length; i++)
                if (_lookaheadBytes[i] != _preamble[i])
                    return; // Values aren't equal, so exit

            _lookaheadOffset = _preamble.Length;
        }
        
        /// <summary>
        /// Returns whether at least one unread byte exists. It refills the whole window from offset
        /// 0, but only when the window is empty; false means end of stream.
        /// </summary>
        private bool FastEnsureByte()
        {
            if (_lookaheadOffset < _lookaheadEnd)
                return true;

            _lookaheadEnd = _stream.Read(_lookaheadBytes, 0, _lookaheadBytes.Length);
            _lookaheadOffset = 0;
            return _lookaheadEnd > 0;
        }

        /// <summary>
        /// Tests whether pattern starts at the current position, and needs at least one unread
        /// byte. The first byte is compared before FastEnsureBytes, so a mismatch never triggers a
        /// refill. When the stream ends before the whole pattern is available the result is false,
        /// so a partial delimiter at the end of the file is treated as data. A call may move the
        /// unread bytes to offset 0.
        /// </summary>
        private bool FastMatchesAt(byte[] pattern)
        {
            if (pattern == null || pattern.Length == 0)
                return false;
            if (_lookaheadBytes[_lookaheadOffset] != pattern[0])
                return false;
            if (!FastEnsureBytes(pattern.Length))
                return false;

            for (var i = 1; i < pattern.Length; ++i)
                if (_lookaheadBytes[_lookaheadOffset + i] != pattern[i])
                    return false;

            return true;
        }

        /// <summary>
        /// Ensures count unread bytes by compacting them to the front and reading until there are
        /// enough or the stream ends, and returns false if fewer remain. count must not exceed the
        /// window size, which the constructor sizes for the longest pattern.
        /// </summary>
        private bool FastEnsureBytes(int count)
        {
            var bytesAvailable = _lookaheadEnd - _lookaheadOffset;
            if (bytesAvailable >= count) return true;

            if (bytesAvailable > 0)
                Buffer.BlockCopy(_lookaheadBytes, _lookaheadOffset, _lookaheadBytes, 0, bytesAvailable);

            _lookaheadOffset = 0;
            _lookaheadEnd = bytesAvailable;

            while (_lookaheadEnd < count)
            {
                var read = _stream.Read(_lookaheadBytes, _lookaheadEnd,
                    _lookaheadBytes.Length - _lookaheadEnd);
                if (read == 0) break;

                _lookaheadEnd += read;
            }

            return _lookaheadEnd >= count;
        }

        /// <summary>
        /// Encodes candidate with the given encoding. Returns false for null or empty text, for an
        /// encoder exception, or for an empty result.
        /// </summary>
        private static bool FastTryDecodeCandidate(Encoding encoding, string candidate, out byte[] result)
        {
            result = null;
            if (string.IsNullOrEmpty(candidate))
                return false;

            try
            {
                result = encoding.GetBytes(candidate);
            }
            catch
            {
                result = null;
                return false;
            }

            return result.Length != 0;
        }

        /// <summary>
        /// Succeeds only when candidate encodes to exactly one byte, and returns that byte.
        /// </summary>
        private static bool FastTryDecodeSingleByte(Encoding encoding, string candidate, out byte singleByte)
        {
            singleByte = 0;
            if (string.IsNullOrEmpty(candidate) || encoding.GetByteCount(candidate) != 1)
                return false;

            singleByte = encoding.GetBytes(candidate)[0];
            return true;
        }

        /// <summary>
        /// Per-file-column settings copied from the output column, plus two per-row failure flags.
        /// Preview columns set only DataType, Name and PreviewIndex.
        /// </summary>
        private sealed class FastColumn
        {
            /// <summary>
            /// Buffer layout of the column. lOffset and lStatusOffset locate its value and status
            /// within a row, and lMaxLength, lPrecision and lScale bound what is written.
            /// </summary>
            public DTP_BUFFCOL BufferColumn;
            public DataType DataType;
            public string Name;
            public int Precision;
            public int Scale;
            public int BufferIndex;
            public DTSRowDisposition ErrorRowDisposition;
            public DTSRowDisposition TruncationRowDisposition;
            public bool DecodeFastParse;
            public IDTSOutputColumn100 OutputColumn;
            public bool FieldFailed;
            public bool FieldTruncated;
            /// <summary>
            /// Slot in the preview array; it stays -1 for output columns.
            /// </summary>
            public int PreviewIndex = -1;
        }

        /// <summary>
        /// A new instance is made for each field. Length counts the bytes accepted by the parser,
        /// or, for collecting types, the bytes stored in _fieldBytes or the row. Only the members
        /// for the column's type are used, and both boolean flags start true so the first byte can
        /// narrow them.
        /// </summary>
        private sealed class FieldParseState
        {
            public int Length;
            public ulong IntegerValue;
            public bool IntegerNegative;
            public bool IntegerHasDigits;
            public double FloatingMantissa;
            public int FloatingFractionDigits;
            public bool FloatingNegative;
            public bool FloatingHasDigits;
            public bool FloatingDecimalSeen;
            public bool FloatingExponentSeen;
            public bool FloatingExponentNegative;
            public bool FloatingExponentSignSeen;
            public int FloatingExponentValue;
            public bool FloatingExponentHasDigits;
            public bool BooleanTruePossible = true;
            public bool BooleanFalsePossible = true;
            public int DecimalLo;
            public int DecimalMid;
            public int DecimalHi;
            public int DecimalDigits;
            public int DecimalFractionDigits;
            public bool DecimalNegative;
            public bool DecimalHasDigits;
            public bool DecimalPointSeen;
            /// <summary>
            /// First and last 16 hex digits of a GUID, at 4 bits per digit.
            /// </summary>
            public ulong GuidHigh;
            public ulong GuidLow;
            public int GuidHexDigits;
            public int GuidHyphenCount;
            /// <summary>
            /// Expected closing character, or 0 when the GUID had no opening wrapper.
            /// </summary>
            public byte GuidClosingWrapper;
            public bool GuidClosed;
        }
    }
}
