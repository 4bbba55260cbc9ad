/*
 * Converts one column of the current SSIS pipeline buffer row into text or raw bytes for a flat
 * file, and records in Mode which public field holds the result. GetBufferValue is called once per
 * row with the buffer, the column mapping, an array of row start pointers and the per-column
 * layout. Numeric, date, GUID and binary types become culture-formatted or hex strings. String and
 * text columns are copied as raw bytes when their code page already matches the output, and are
 * decoded to a string otherwise. The copying constructor takes an independent snapshot of another
 * instance's current value.
 */
using System;
using System.Collections.Concurrent;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Text;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
#pragma warning disable 1591


namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Each instance holds only the value from the latest GetBufferValue call, so readers must
    /// branch on Mode first; the fields of the other modes keep data from earlier rows.
    /// </summary>
    internal sealed class FlatFileColumnData
    {
        private readonly FlatFileFastUtils util;
        /// <summary>
        /// When true, wide-string columns are passed through as UTF-16 bytes whatever intCodePage
        /// is.
        /// </summary>
        private readonly bool bolUnicode;
        private readonly CultureInfo culture;
        /// <summary>
        /// Output code page: a narrow column whose buffer code page equals it skips decoding, and
        /// it is compared with Encoding.Unicode.CodePage (1200) to decide whether wide data can
        /// pass through.
        /// </summary>
        private readonly int intCodePage;

        /// <summary>
        /// Indexed by scale + 3, capped at 7: scale 0 gives index 3 (seconds), scale 3 gives index
        /// 6 (milliseconds), and scale 7 gives index 7 (six digits); scales -1 to -3 drop to
        /// minutes, hours and date only. The ':' is the custom time-separator specifier, so the
        /// culture's separator is written.
        /// </summary>
        private static readonly string[] arrFmtColumnScale = new string[]
        {
            "yyyy-MM-dd", "yyyy-MM-ddHH", "yyyy-MM-ddHH:mm", "yyyy-MM-ddHH:mm:ss", 
            "yyyy-MM-ddHH:mm:ss.f", "yyyy-MM-ddHH:mm:ss.ff", "yyyy-MM-ddHH:mm:ss.fff", "yyyy-MM-ddHH:mm:ss.ffffff"
        };
        /// <summary>
        /// Entry i matches entry i of arrFmtColumnScale plus trailing text, so both helpers use one
        /// index rule for a given scale.
        /// </summary>
        private static readonly string[] arrFmtDateTimeOffset = new string[]
        {
            "yyyy-MM-dd +00:00", "yyyy-MM-ddHH +00:00", "yyyy-MM-ddHH:mm +00:00", "yyyy-MM-ddHH:mm:ss +00:00", 
            "yyyy-MM-ddHH:mm:ss.f +00:00", "yyyy-MM-ddHH:mm:ss.ff +00:00", "yyyy-MM-ddHH:mm:ss.fff +00:00", "yyyy-MM-ddHH:mm:ss.ffffff +00:00"
        };

        /// <summary>
        /// Encodings keyed by code page, so Encoding.GetEncoding runs once per distinct code page
        /// per instance; a copied instance starts with an empty cache.
        /// </summary>
        private readonly ConcurrentDictionary<int, Encoding> dictCodePage = new ConcurrentDictionary<int, Encoding>();

        internal FlatFileColumnMode Mode;
        internal string StringValue;
        /// <summary>
        /// In Byte mode this is the whole array returned for a blob column, held without copying.
        /// </summary>
        internal byte[] ByteValue;
        /// <summary>
        /// Number of valid leading bytes in ByteCopyValue; the buffer may be longer and hold stale
        /// bytes past this length.
        /// </summary>
        internal int ByteCopyLength;
        internal byte[] ByteCopyValue;

        /// <summary>
        /// Reads the Unicode flag, culture and code page from the utils object once; every later
        /// conversion uses these copies.
        /// </summary>
        internal FlatFileColumnData(FlatFileFastUtils p)
        {
            util = p;
            bolUnicode = util.IsUnicode;
            culture = util.Culture;
            intCodePage = util.CodePage;
        }

        /// <summary>
        /// Empty mode copies no value, and the String case shares the reference, which is enough
        /// because strings are immutable.
        /// </summary>
        internal FlatFileColumnData(FlatFileFastUtils p, FlatFileColumnData source) : this(p)
        {
            Mode = source.Mode;

            switch (Mode)
            {
                case FlatFileColumnMode.String:
                    StringValue = source.StringValue;
                    break;
                case FlatFileColumnMode.Byte:
                    // Cloned so that later changes to the source's array do not reach this
                    // snapshot.
                    ByteValue = (byte[])source.ByteValue.Clone();
                    break;
                case FlatFileColumnMode.ByteCopy:
                    ByteCopyLength = source.ByteCopyLength;
                    // Sized to exactly the valid length, so here ByteCopyValue.Length equals
                    // ByteCopyLength even when the source's reused buffer is larger.
                    ByteCopyValue = new byte[source.ByteCopyLength];
                    Buffer.BlockCopy(source.ByteCopyValue, 0, ByteCopyValue, 0, source.ByteCopyLength);
                    break;
            }
        }

        /// <summary>
        /// arrColPointers is indexed by row and gives each row's start address. arrColInfo is
        /// indexed by buffer column and gives the column's offset and code page. The pointer paths
        /// read that memory directly instead of going through buffer accessors.
        /// </summary>
        public unsafe void GetBufferValue(PipelineBuffer buffer, ColumnMapping mapColumn, IntPtr* arrColPointers, DTP_BUFFCOL* arrColInfo)
        {
            // An unmapped column writes as empty, the same as a null value; the value fields are
            // left untouched.
            if (mapColumn == null)
            {
                Mode = FlatFileColumnMode.Empty;
                return;
            }

            int indexCol = mapColumn.BufferColumnIndex;

            if (buffer.IsNull(indexCol))
            {
                Mode = FlatFileColumnMode.Empty;
                return;
            }
            
            DataType enumType = mapColumn.DataType;
            // Data types not listed below set nothing, so Mode and the values stay as the previous
            // call left them.
            switch (enumType)
            {
                case DataType.DT_I2:
                    Mode = FlatFileColumnMode.String;
                    StringValue = buffer.GetInt16(indexCol).ToString(culture);
                    break;
                case DataType.DT_I4:
                    Mode = FlatFileColumnMode.String;
                    StringValue = buffer.GetInt32(indexCol).ToString(culture);
                    break;
                case DataType.DT_R4:
                    Mode = FlatFileColumnMode.String;
                    StringValue = buffer.GetSingle(indexCol).ToString(culture);
                    break;
                case DataType.DT_R8:
                    Mode = FlatFileColumnMode.String;
                    StringValue = buffer.GetDouble(indexCol).ToString(culture);
                    break;
                case DataType.DT_CY:
                    Mode = FlatFileColumnMode.String;
                    StringValue = buffer.GetDecimal(indexCol).ToString(culture);
                    break;
                case DataType.DT_DATE:
                    Mode = FlatFileColumnMode.String;
                    // Scale 7 selects index 7, so DT_DATE is written with six fractional digits.
                    StringValue = FormatColumnScale(buffer.GetDateTime(indexCol), 7);
                    break;
                case DataType.DT_BOOL:
                    Mode = FlatFileColumnMode.String;
                    StringValue = buffer.GetBoolean(indexCol).ToString(culture);
                    break;
                case DataType.DT_DECIMAL:
                    Mode = FlatFileColumnMode.String;
                    StringValue = buffer.GetDecimal(indexCol).ToString(culture);
                    break;
                case DataType.DT_I1:
                    Mode = FlatFileColumnMode.String;
                    StringValue = buffer.GetSByte(indexCol).ToString(culture);
                    break;
                case DataType.DT_UI1:
                    Mode = FlatFileColumnMode.String;
                    StringValue = buffer.GetByte(indexCol).ToString(culture);
                    break;
                case DataType.DT_UI2:
                    Mode = FlatFileColumnMode.String;
                    StringValue = buffer.GetUInt16(indexCol).ToString(culture);
                    break;
                case DataType.DT_UI4:
                    Mode = FlatFileColumnMode.String;
                    StringValue = buffer.GetUInt32(indexCol).ToString(culture);
                    break;
                case DataType.DT_I8:
                    Mode = FlatFileColumnMode.String;
                    StringValue = buffer.GetInt64(indexCol).ToString(culture);
                    break;
                case DataType.DT_UI8:
                    Mode = FlatFileColumnMode.String;
                    StringValue = buffer.GetUInt64(indexCol).ToString(culture);
                    break;
                case DataType.DT_FILETIME:
                    Mode = FlatFileColumnMode.String;
                    // Scale 3 selects index 6, giving milliseconds.
                    StringValue = FormatColumnScale(buffer.GetDateTime(indexCol), 3);
                    break;
                case DataType.DT_GUID:
                    Mode = FlatFileColumnMode.String;
                    StringValue = buffer.GetGuid(indexCol).ToString();
                    break;
                case DataType.DT_BYTES:
                    Mode = FlatFileColumnMode.String;
                    // BitConverter gives "0A-FF" for bytes 0x0A, 0xFF, and removing the dashes
                    // yields "0AFF".
                    StringValue = BitConverter.ToString(buffer.GetBytes(indexCol)).Replace("-", string.Empty);
                    break;
                case DataType.DT_STR:
                {
                    // Row start plus the column's lOffset gives the address of this column's
                    // fixed-width data within the current row.
                    byte* pData = (byte*)arrColPointers[buffer.CurrentRow];
                    DTP_BUFFCOL buffCol = arrColInfo[indexCol];
                    byte* pColData = pData + buffCol.lOffset;
                    int intLength = UtilsDB.GetStrLengthFromPtr((IntPtr)pColData);

                    if (buffCol.lCodePage == intCodePage)
                    {
                        // no need to convert codepage, copy buffer
                        Mode = FlatFileColumnMode.ByteCopy;
                        // The buffer only grows: a 40-byte buffer receiving a 12-byte value is
                        // reused, and ByteCopyLength becomes 12.
                        if (ByteCopyValue == null || ByteCopyValue.Length < intLength)
                            ByteCopyValue = new byte[intLength];

                        Marshal.Copy((IntPtr)pColData, ByteCopyValue, 0, intLength);
                        ByteCopyLength = intLength;
                    }
                    else
                    {
                        Encoding encoding;

                        // On a cache miss the encoding is looked up and stored, so later rows with
                        // the same code page skip GetEncoding.
                        if (!dictCodePage.TryGetValue(buffCol.lCodePage, out encoding))
                        {
                            encoding = Encoding.GetEncoding(buffCol.lCodePage);
                            dictCodePage[buffCol.lCodePage] = encoding;
                        }

                        Mode = FlatFileColumnMode.String;
                        // Decodes exactly intLength bytes from the row memory, with no
                        // intermediate array.
                        StringValue = encoding.GetString(pColData, intLength);
                    }

                    break;
                }
                case DataType.DT_WSTR:
                {
                    byte* pData = (byte*)arrColPointers[buffer.CurrentRow];
                    DTP_BUFFCOL buffCol = arrColInfo[indexCol];
                    byte* pColData = pData + buffCol.lOffset;
                    // The helper returns a count of characters, and doubling it gives UTF-16
                    // bytes: 5 characters give 10 bytes.
                    int intLength = 2 * UtilsDB.GetWStrLengthFromPtr((IntPtr)pColData);

                    // UTF-16 data needs no conversion when the writer is flagged Unicode or the
                    // output code page is UTF-16 little-endian.
                    if (bolUnicode || Encoding.Unicode.CodePage == intCodePage)
                    {
                        // no need to convert codepage, copy buffer
                        Mode = FlatFileColumnMode.ByteCopy;
                        if (ByteCopyValue == null || ByteCopyValue.Length < intLength)
                            ByteCopyValue = new byte[intLength];

                        Marshal.Copy((IntPtr)pColData, ByteCopyValue, 0, intLength);
                        ByteCopyLength = intLength;
                    }
                    else
                    {
                        Mode = FlatFileColumnMode.String;
                        // The string(char*) constructor reads up to the first null character, so
                        // intLength is not used on this path.
                        StringValue = new string((char*)pColData);
                    }
                    break;
                }
                case DataType.DT_NUMERIC:
                    Mode = FlatFileColumnMode.String;
                    StringValue = buffer.GetDecimal(indexCol).ToString(culture);
                    break;
                case DataType.DT_DBDATE:
                    Mode = FlatFileColumnMode.String;
                    StringValue = FormatColumnDate(buffer.GetDateTime(indexCol));
                    break;
                case DataType.DT_DBTIME:
                    Mode = FlatFileColumnMode.String;
                    // TimeSpan.ToString() uses the invariant constant format, for example
                    // 01:02:03, with seven fractional digits only when a fraction exists; the
                    // culture is not applied.
                    StringValue = buffer.GetTime(indexCol).ToString();
                    break;
                case DataType.DT_DBTIMESTAMP:
                    Mode = FlatFileColumnMode.String;
                    StringValue = FormatColumnScale(buffer.GetDateTime(indexCol), 3);
                    break;
                case DataType.DT_DBTIME2:
                    Mode = FlatFileColumnMode.String;
                    StringValue = buffer.GetTime(indexCol).ToString();
                    break;
                case DataType.DT_IMAGE:
                {
                    Mode = FlatFileColumnMode.String;
                    BlobColumn column = (BlobColumn)buffer[indexCol];

                    // The blob length is cast to int, and the whole blob is read in one call from
                    // offset 0.
                    byte[] buff = column.GetBlobData(0, (int)column.Length);
                    
                    // Written as uppercase hex without separators, like DT_BYTES.
                    StringValue = BitConverter.ToString(buff).Replace("-", string.Empty);
                    break;
                }
                case DataType.DT_TEXT:
                {
                    byte[] binTmp = null;
                    DTP_BUFFCOL buffCol = arrColInfo[indexCol];
                    // The whole text blob is read into a new array before the code page is
                    // checked.
                    binTmp = buffer.GetBlobData(indexCol, 0, (int)buffer.GetBlobLength(indexCol));

                    if (buffCol.lCodePage == intCodePage)
                    {
                        // no need to convert codepage
                        Mode = FlatFileColumnMode.Byte;
                        // The blob array is kept as is, with no copy, and written out byte for
                        // byte.
                        ByteValue = binTmp;
                    }
                    else
                    {
                        Encoding encoding;

                        if (!dictCodePage.TryGetValue(buffCol.lCodePage, out encoding))
                        {
                            encoding = Encoding.GetEncoding(buffCol.lCodePage);
                            dictCodePage[buffCol.lCodePage] = encoding;
                        }

                        Mode = FlatFileColumnMode.String;
                        // Decodes with the column's own code page so the writer gets characters
                        // rather than foreign-code-page bytes.
                        StringValue = encoding.GetString(binTmp);
                    }
                    break;
                }
                case DataType.DT_NTEXT:
                {
                    byte[] buff = buffer.GetBlobData(indexCol, 0, (int)buffer.GetBlobLength(indexCol));

                    if (bolUnicode || Encoding.Unicode.CodePage == intCodePage)
                    {
                        // no need to convert codepage
                        Mode = FlatFileColumnMode.Byte;
                        ByteValue = buff;
                    }
                    else
                    {
                        Mode = FlatFileColumnMode.String;
                        // NTEXT blobs are UTF-16 little-endian, so Encoding.Unicode decodes them
                        // before the writer re-encodes them.
                        StringValue = Encoding.Unicode.GetString(buff);
                    }
                    break;
                }
                case DataType.DT_DBTIMESTAMPOFFSET:
                    Mode = FlatFileColumnMode.String;
                    // The mapping's scale sets the number of fractional digits, as with
                    // DT_DBTIMESTAMP2.
                    StringValue = FormatColumnDTO(buffer.GetDateTimeOffset(indexCol), mapColumn.Scale);
                    break;
                case DataType.DT_DBTIMESTAMP2:
                    Mode = FlatFileColumnMode.String;
                    StringValue = FormatColumnScale(buffer.GetDateTime(indexCol), mapColumn.Scale);
                    break;
            }
        }

        private string FormatColumnDate(DateTime val)
        {
            // Date only, with no time part; the culture affects only the characters of the date,
            // since the pattern fixes the order.
            return val.ToString("yyyy-MM-dd", culture);
        }

        /// <summary>
        /// The scale is the number of fractional second digits: 0 gives seconds, 3 gives
        /// milliseconds and 4 to 7 give six fractional digits. A value below -3 throws
        /// IndexOutOfRangeException.
        /// </summary>
        private string FormatColumnScale(DateTime val, int scale)
        {
            // Scale 2 gives index 5, the "ff" pattern, so a time prints as, for example,
            // 12:30:45.25 after the date.
            string strFmt = arrFmtColumnScale[Math.Min(scale + 3, 7)];
            return val.ToString(strFmt, culture);
        }

        /// <summary>
        /// This uses the same scale mapping as FormatColumnScale, and every pattern ends in the
        /// fixed offset text.
        /// </summary>
        private string FormatColumnDTO(DateTimeOffset val, int scale)
        {
            // Only the value's own date and time fields are formatted; its offset is not read,
            // because the trailing text is literal in the pattern.
            string strFmt = arrFmtDateTimeOffset[Math.Min(scale + 3, 7)];
            return val.ToString(strFmt, culture);
        }
    }
}
