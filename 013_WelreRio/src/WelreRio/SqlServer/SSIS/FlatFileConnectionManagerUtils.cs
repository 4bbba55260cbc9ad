/*
 * Reads and writes the settings of a flat file connection manager through its named property bag
 * and its column collection. It also translates formats and delimiters between their stored values
 * and the display strings used by callers, and detects a file's encoding from its byte order mark.
 * Column methods all go through GetColumns. Every column except the last is read or written as one
 * group, and the last column's delimiter and text-qualified flag are handled by separate methods.
 * Delimiter translation relies on two parallel arrays that map each raw delimiter character to a
 * token by index.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using System.IO;
using ConnectionManager = Microsoft.SqlServer.Dts.Runtime.ConnectionManager;
using DataType = Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType;
using IDTSExternalMetadataColumn100 = Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSExternalMetadataColumn100;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Stateless helper: every member is static, and the only shared data are the two read-only
    /// lookup arrays, so calls need no setup or ordering beyond what the connection manager itself
    /// requires.
    /// </summary>
    internal sealed class FlatFileConnectionManagerUtils
    {
        /// <summary>
        /// Holds a format string together with a flag for whether a delimiter column is needed.
        /// </summary>
        public struct FormatInfo
        {
            public string Format;
            public bool DelimiterColumnNeeded;
        };

        /// <summary>
        /// Display tokens, matched by index with arrayDelimitersValue; the two arrays must stay the
        /// same length and in the same order. The token for the carriage return plus line feed pair
        /// is not here, so a multi-character string containing that pair is converted as two
        /// separate tokens.
        /// </summary>
        private static string[] arrayDelimitersReadable = new string[]
            {
                "2;010101", "3;001100", "4;000110", "5;000011", "6;100000", "7;010000", "8;001000"
            };

        /// <summary>
        /// Raw delimiter characters, indexed in parallel with arrayDelimitersReadable.
        /// </summary>
        private static string[] arrayDelimitersValue = new string[]
            {
                "\r", "\n", "\t", ";", ":", ",", "|"
            };

        /// <summary>
        /// Raw delimiter values; ReplaceReadable uses valueSemicolon to find the semicolon entry in
        /// arrayDelimitersValue.
        /// </summary>
        public const string valueColon = ":";
        public const string valueComma = ",";
        public const string valueCR = "\r";
        public const string valueCRLF = "\r\n";
        public const string valueLF = "\n";
        public const string valueSemicolon = ";";
        public const string valueTab = "\t";
        public const string valueVerticalBar = "|";

        public static string GetDefaultColumnName(int index)
        {
            // Builds the fallback name from the resource template and the index, which
            // GetValidColumnName uses when a proposed name is rejected.
            return ControlsSR.DefaultNameWithIndex(ControlsSR.DefaultNameObjectTypeColumn, index.ToString());
        }

        public static string GetFormat(ConnectionManager cm)
        {
            // Reads the stored format value and returns its display form, so callers such as
            // AddColumnToConnection compare against ControlsSR strings rather than the raw values.
            return FormatToReadable((string)cm.Properties["Format"].GetValue(cm));
        }

        public static string FormatToReadable(string formatValue)
        {
            // Returns an empty string for any value other than the three known formats.
            if (formatValue == "Delimited")
                return ControlsSR.FormatDelimited;
            if (formatValue == "RaggedRight")
                return ControlsSR.FormatRaggedRight;
            if (formatValue == "FixedWidth")
                return ControlsSR.FormatFixedWidth;
            return string.Empty;
        }

        /// <summary>
        /// Inverse of FormatToReadable, but any unknown display string, including the empty string
        /// FormatToReadable returns, falls back to "Delimited".
        /// </summary>
        public static string FormatToValue(string formatReadable)
        {
            if (formatReadable == ControlsSR.FormatDelimited)
                return "Delimited";
            if (formatReadable == ControlsSR.FormatFixedWidth)
                return "FixedWidth";
            if (formatReadable == ControlsSR.FormatRaggedRight)
                return "RaggedRight";
            return "Delimited";
        }

        public static string AcquireFirstConnection(ConnectionManager cm)
        {
            try
            {
                try
                {
                    // Resetting before acquiring gives the connection manager a fresh state for
                    // this read.
                    ResetConnectionManager(cm);
                    // The cast assumes the flat file connection manager returns its connection as
                    // a string.
                    return (string)cm.AcquireConnection(null);
                }
                finally
                {
                    // Runs after the return value has been computed, so the manager is reset again
                    // on both success and failure.
                    ResetConnectionManager(cm);
                }
            }
            catch
            {
                // Any exception, from the reset or from the acquire, is turned into an empty
                // string instead of being rethrown.
                return string.Empty;
            }
        }

        public static string GetTextQualifier(ConnectionManager cm)
        {
            return (string)cm.Properties["TextQualifier"].GetValue(cm);
        }

        public static string DelimiterToReadable(string str)
        {
            // Null maps to an empty string, not to null.
            if(str == null)
                return string.Empty;

            switch (str)
            {
                case "\r\n":
                    return "1;101010";
                case "\r":
                    return "2;010101";
                case "\n":
                    return "3;001100";
                case "\t":
                    return "4;000110";
                case ";":
                    return "5;000011";
                case ":":
                    return "6;100000";
                case ",":
                    return "7;010000";
                case "|":
                    return "8;001000";
            }
            // Longer strings are converted piece by piece; an unlisted single character is
            // returned unchanged.
            if (str.Length > 1)
                return ReplaceReadable(str);
            return str;
        }

        /// <summary>
        /// Inverse of DelimiterToReadable: whole tokens map to raw characters, and any other
        /// non-empty string goes to ReplaceValue, which leaves it unchanged if it contains no
        /// token.
        /// </summary>
        public static string DelimiterToValue(string str)
        {
            if (str == null)
                return string.Empty;
            if (str == "1;101010")
                return "\r\n";
            if (str == "2;010101")
                return "\r";
            if (str == "3;001100")
                return "\n";
            if (str == "4;000110")
                return "\t";
            if (str == "5;000011")
                return ";";
            if (str == "6;100000")
                return ":";
            if (str == "7;010000")
                return ",";
            if (str == "8;001000")
                return "|";
            if (str.Length > 0)
                return ReplaceValue(str);
            return str;
        }

        public static bool GetAlwaysCheckForRowDelimiters(ConnectionManager cm)
        {
            return (bool)cm.Properties["AlwaysCheckForRowDelimiters"].GetValue(cm);
        }

        public static string[] GetAvailableRowDelimiters()
        {
            // A new array is built on each call, so callers may change it freely. Its order
            // differs from arrayDelimitersReadable, with the vertical bar token placed fifth.
            return new string[]
                {
                    "1;101010",
                    "2;010101",
                    "3;001100",
                    "4;000110",
                    "8;001000",
                    "5;000011",
                    "6;100000",
                    "7;010000"
                };
        }

        public static int GetCodePage(ConnectionManager cm)
        {
            return (int)cm.Properties["CodePage"].GetValue(cm);
        }

        public static Encoding GetEncoding(ConnectionManager cm)
        {
            // Unicode takes precedence, and the code page is only consulted when the Unicode flag
            // is false.
            if (GetUnicode(cm))
                return Encoding.Unicode;
            return Encoding.GetEncoding(GetCodePage(cm));
        }

        /// <summary>
        /// Returns one delimiter per column except the last, since the last column's delimiter
        /// comes from GetLastColumnDelimiter. Null columns or zero columns give an empty array.
        /// </summary>
        public static string[] GetColumnDelimiters(ConnectionManager cm)
        {
            var result = new string[0];
            var columns = GetColumns(cm);
            if (columns != null)
            {
                int count = columns.Count;
                if (count <= 0)
                    return result;
                // With three columns this allocates two slots, one for each of columns 0 and 1.
                result = new string[count - 1];
                for (int index = 0; index < count - 1; ++index)
                {
                    result[index] = columns[index].ColumnDelimiter;
                    // Null delimiters are normalized to empty strings, so callers can use the
                    // strings without null checks.
                    if (result[index] == null)
                        result[index] = string.Empty;
                }
            }
            return result;
        }

        public static string[] GetColumnNamesFromConnection(ConnectionManager cm)
        {
            var result = new string[0];
            var columns = GetColumns(cm);
            if (columns != null)
            {
                var count = columns.Count;
                result = new string[count];
                for (int index = 0; index < count; index++)
                {
                    // A column that does not expose IDTSName100 gets an empty name, which keeps
                    // the result aligned with column indexes.
                    if (columns[index] is IDTSName100 column)
                        result[index] = column.Name;
                    else
                        result[index] = string.Empty;
                }
            }
            return result;
        }

        public static bool GetColumnNamesInFirstDataRow(ConnectionManager cm)
        {
            return (bool) cm.Properties["ColumnNamesInFirstDataRow"].GetValue(cm);
        }

        public static string GetValidColumnName(int columnID, string proposedColumnName)
        {
            // Lets ControlUtils accept or replace the proposed name, passing the indexed default
            // as the alternative.
            return ControlUtils.GetValidObjectName(proposedColumnName, GetDefaultColumnName(columnID));
        }

        public static void AddColumnToConnection(ConnectionManager cm, string columnName, DataType dataType,
            int outputColumnWidth, int precision, int scale, string columnDelimiter, bool alwaysCheckForRowDelimiters)
        {
            // Format and text qualifier are read before the column is added, so the new column
            // follows the connection's current settings.
            var columns = GetColumns(cm);
            var format = GetFormat(cm);
            var textQualifier = GetTextQualifier(cm);
            var connectionManagerFlatFileColumn = columns.Add();
            connectionManagerFlatFileColumn.DataPrecision = precision;
            connectionManagerFlatFileColumn.DataScale = scale;
            connectionManagerFlatFileColumn.DataType = dataType;
            connectionManagerFlatFileColumn.MaximumWidth = outputColumnWidth;
            // The operator & binds tighter than ||, so this reads as Delimited, or RaggedRight
            // together with alwaysCheckForRowDelimiters. FixedWidth, and RaggedRight without the
            // flag, take the fixed-width branch.
            if (format == ControlsSR.FormatDelimited ||
                format == ControlsSR.FormatRaggedRight & alwaysCheckForRowDelimiters)
            {
                connectionManagerFlatFileColumn.ColumnDelimiter = columnDelimiter;
                connectionManagerFlatFileColumn.ColumnType = "Delimited";
                // Delimited columns have no fixed width, so the width is zero.
                connectionManagerFlatFileColumn.ColumnWidth = 0;
            }
            else
            {
                connectionManagerFlatFileColumn.ColumnDelimiter = string.Empty;
                connectionManagerFlatFileColumn.ColumnType = "FixedWidth";
                // A positive requested width wins; otherwise the type default applies. For
                // example, DT_I4 with outputColumnWidth 0 gets width 11.
                connectionManagerFlatFileColumn.ColumnWidth = outputColumnWidth > 0
                    ? outputColumnWidth
                    : GetFixedColumnWidth(dataType);
            }
            // The column is marked qualified whenever the stored qualifier string is non-empty.
            connectionManagerFlatFileColumn.TextQualified = textQualifier.Length > 0;
            (connectionManagerFlatFileColumn as IDTSName100).Name = columnName;
        }

        public static IDTSConnectionManagerFlatFileColumns100 GetColumns(ConnectionManager cm)
        {
            // The as cast returns null when the property is not a flat file column collection, and
            // most callers here check for that null.
            return cm.Properties["Columns"].GetValue(cm) as IDTSConnectionManagerFlatFileColumns100;
        }

        /// <summary>
        /// Reports one flag per column, including the last, with an empty array when there are no
        /// columns.
        /// </summary>
        public static bool[] GetColumnTextQualifiedFlags(ConnectionManager cm)
        {
            bool[] result = new bool[0];
            var columns = GetColumns(cm);
            if (columns != null)
            {
                int count = columns.Count;
                if (count <= 0)
                    return result;
                result = new bool[count];
                for (int index = 0; index < result.Length; ++index)
                    result[index] = columns[index].TextQualified;
            }
            return result;
        }

        /// <summary>
        /// Widths are doubled for Unicode connections. For example, widths 10 and 20 with Unicode
        /// and excludeLast give [20]: only the first column is kept, and its 10 is doubled.
        /// </summary>
        public static int[] GetColumnWidths(ConnectionManager cm, bool excludeLast)
        {
            var result = new int[0];
            var columns = GetColumns(cm);
            var isUnicode = GetUnicode(cm);
            if (columns != null)
            {
                var count = columns.Count;
                if (count <= 0)
                    return result;
                // excludeLast drops the final column, in the same way GetColumnDelimiters does.
                result = new int[excludeLast ? count - 1 : count];
                for (int index = 0; index < result.Length; ++index)
                {
                    result[index] = columns[index].ColumnWidth;
                    if (isUnicode)
                        result[index] *= 2;
                }
            }
            return result;
        }

        /// <summary>
        /// Returns the raw stored widths with no Unicode doubling, for all columns.
        /// </summary>
        public static int[] GetColumnCharacterWidths(ConnectionManager cm)
        {
            var columns = GetColumns(cm);
            if (columns.Count == 0)
                return new int[0];
            var result = new int[columns.Count];
            for (int index = 0; index < result.Length; ++index)
                result[index] = columns[index].ColumnWidth;
            return result;
        }

        public static int GetDataRowsToSkip(ConnectionManager cm)
        {
            return (int)cm.Properties["DataRowsToSkip"].GetValue(cm);
        }

        /// <summary>
        /// byteOrderMark receives the byte length of the detected mark, and stays 0 whenever ANSI
        /// is returned.
        /// </summary>
        public static FileEncoding GetFileEncoding(string fileName, out int byteOrderMark)
        {
            byteOrderMark = 0;
            try
            {
                // A missing file is reported as ANSI rather than as an error.
                if (!File.Exists(fileName))
                    return FileEncoding.ANSI;
                var fileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read);
                var binaryReader = new BinaryReader(fileStream);
                // A file shorter than four bytes gives a shorter array. The index checks below
                // then throw, and the catch turns that into ANSI.
                var bytes = binaryReader.ReadBytes(4);
                binaryReader.Close();
                fileStream.Close();
                // The UTF-16 big-endian and little-endian marks are both two bytes and both
                // reported as Unicode.
                if (bytes[0] == 0xFE && bytes[1] == 0xFF)
                {
                    byteOrderMark = 2;
                    return FileEncoding.Unicode;
                }
                if (bytes[0] == 0xFF && bytes[1] == 0xFE)
                {
                    byteOrderMark = 2;
                    return FileEncoding.Unicode;
                }
                // The UTF-8 mark is three bytes.
                if (bytes[0] == 0xEF && bytes[1] == 0xBB && bytes[2] == 0xBF)
                {
                    byteOrderMark = 3;
                    return FileEncoding.UTF8;
                }
                // The four-byte big-endian UTF-32 mark is also reported as Unicode.
                if (bytes[0] == 0 && bytes[1] == 0 && bytes[2] == 0xFE && bytes[3] == 0xFF)
                {
                    byteOrderMark = 4;
                    return FileEncoding.Unicode;
                }
            }
            catch
            {
            }
            return FileEncoding.ANSI;
        }

        /// <summary>
        /// Supplies default fixed-column widths for AddColumnToConnection. Types without a case,
        /// such as the string types, get 50.
        /// </summary>
        public static int GetFixedColumnWidth(DataType dataType)
        {
            var defaultWidth = 50;
            switch (dataType)
            {
                case DataType.DT_I2:
                    return 6;
                case DataType.DT_I4:
                    return 11;
                case DataType.DT_R4:
                    return 24;
                case DataType.DT_R8:
                    return 24;
                case DataType.DT_CY:
                    return 22;
                case DataType.DT_DATE:
                    return 23;
                case DataType.DT_BOOL:
                    return 5;
                case DataType.DT_DECIMAL:
                    return 31;
                case DataType.DT_I1:
                    return 4;
                case DataType.DT_UI1:
                    return 3;
                case DataType.DT_UI2:
                    return 5;
                case DataType.DT_UI4:
                    return 10;
                case DataType.DT_I8:
                    return 20;
                case DataType.DT_UI8:
                    return 20;
                case DataType.DT_GUID:
                    return 39;
                case DataType.DT_NUMERIC:
                    return 45;
                case DataType.DT_DBDATE:
                    return 17;
                case DataType.DT_DBTIME:
                    return 17;
                case DataType.DT_DBTIMESTAMP:
                    return 30;
                default:
                    return defaultWidth;
            }
        }

        public static string GetHeaderRowDelimiter(ConnectionManager cm)
        {
            return (string)cm.Properties["HeaderRowDelimiter"].GetValue(cm);
        }

        public static int GetHeaderRowsToSkip(ConnectionManager cm)
        {
            return (int)cm.Properties["HeaderRowsToSkip"].GetValue(cm);
        }

        public static string GetLastColumnDelimiter(ConnectionManager cm)
        {
            // Stays empty when the collection is null or has no columns.
            var empty = string.Empty;
            var columns = GetColumns(cm);
            if (columns != null)
            {
                var count = columns.Count;
                if (count > 0)
                    empty = columns[count - 1].ColumnDelimiter;
            }
            // A null delimiter on the last column is normalized to empty, as in
            // GetColumnDelimiters.
            if (empty == null)
                empty = string.Empty;
            return empty;
        }

        public static bool GetLastColumnTextQualifiedFlag(ConnectionManager cm)
        {
            var columns = GetColumns(cm);
            // Returns true when there are no columns or the collection is null, not false.
            return columns == null || columns.Count <= 0 || columns[columns.Count - 1].TextQualified;
        }

        public static int GetLocaleID(ConnectionManager cm)
        {
            return (int) cm.Properties["LocaleID"].GetValue(cm);
        }

        public static int GetNumAllDataRowsToSkip(ConnectionManager cm)
        {
            bool columnNamesInFirstDataRow = GetColumnNamesInFirstDataRow(cm);
            // The column-name row counts as one more skipped data row. For example, DataRowsToSkip
            // 2 with names in the first row gives 3.
            return GetDataRowsToSkip(cm) + (columnNamesInFirstDataRow ? 1 : 0);
        }

        public static string GetRowDelimiter(ConnectionManager cm)
        {
            return (string) cm.Properties["RowDelimiter"].GetValue(cm);
        }

        public static bool GetUnicode(ConnectionManager cm)
        {
            return (bool) cm.Properties["Unicode"].GetValue(cm);
        }

        private static string ReplaceReadable(string value)
        {
            // The semicolon is replaced first because every token contains a semicolon. Doing it
            // later would break tokens already inserted. For example, "\t|" becomes the tab token
            // followed by the vertical bar token.
            var semicolon = Array.IndexOf(arrayDelimitersValue, valueSemicolon);
            var stringBuilder = new StringBuilder(value).Replace(valueSemicolon, arrayDelimitersReadable[semicolon]);
            for (int index = 0; index < arrayDelimitersValue.Length; ++index)
                if (index != semicolon)
                    stringBuilder = stringBuilder.Replace(arrayDelimitersValue[index], arrayDelimitersReadable[index]);
            return stringBuilder.ToString();
        }

        private static string ReplaceValue(string value)
        {
            var stringBuilder = new StringBuilder(value);
            for (int index = 0; index < arrayDelimitersValue.Length; ++index)
                stringBuilder = stringBuilder.Replace(arrayDelimitersReadable[index], arrayDelimitersValue[index]);
            return stringBuilder.ToString();
        }

        //assigning the connectionString to itself causes the FlatFile Connection Manager to 'reset'
        private static void ResetConnectionManager(ConnectionManager cm)
        {
            // The value is cleared and then restored, so the connection string ends up the same as
            // before the call.
            var s = cm.ConnectionString;
            cm.ConnectionString = string.Empty;
            cm.ConnectionString = s;
        }

        public static void RemoveColumnsFromConnection(ConnectionManager cm)
        {
            var columns = GetColumns(cm);
            if (columns != null)
            {
                var count = columns.Count;
                // The count is taken first and index 0 is removed each time, because every removal
                // shifts the remaining columns down.
                for (int index = 0; index < count; ++index)
                    columns.Remove(0);
            }
        }

        public static void SetAlwaysCheckForRowDelimiters(ConnectionManager cm, bool value)
        {
            cm.Properties["AlwaysCheckForRowDelimiters"].SetValue(cm, value);
        }

        public static void SetCodePage(ConnectionManager cm, int value)
        {
            cm.Properties["CodePage"].SetValue(cm, value);
        }

        public static void SetColumnDelimiters(ConnectionManager cm, string delimitersReadable)
        {
            IDTSConnectionManagerFlatFileColumns100 connectionManagerColumns = GetColumns(cm);
            if (connectionManagerColumns != null)
            {
                Int32 colCount = connectionManagerColumns.Count;
                // Sets the same delimiter on every column except the last. The string is stored as
                // given, without DelimiterToValue conversion, and the last column is set through
                // SetLastColumnDelimiter.
                for (int colIdx = 0; colIdx < colCount - 1; colIdx++)
                {
                    connectionManagerColumns[colIdx].ColumnDelimiter = delimitersReadable;
                }
            }
        }

        public static void SetColumnNamesInFirstDataRow(ConnectionManager cm, bool value)
        {
            cm.Properties["ColumnNamesInFirstDataRow"].SetValue(cm, value);
        }

        public static void SetDataRowsToSkip(ConnectionManager cm, int value)
        {
            cm.Properties["DataRowsToSkip"].SetValue(cm, value);
        }

        public static void SetHeaderRowDelimiter(ConnectionManager cm, string value)
        {
            cm.Properties["HeaderRowDelimiter"].SetValue(cm, value);
        }

        public static void SetHeaderRowsToSkip(ConnectionManager cm, int value)
        {
            cm.Properties["HeaderRowsToSkip"].SetValue(cm, value);
        }

        public static void SetLastColumnDelimiter(ConnectionManager cm, string value)
        {
            var columns = GetColumns(cm);
            if (columns == null)
                return;
            var count = columns.Count;
            if (count <= 0)
                return;
            // Only the final column changes. A null collection or zero columns makes this a silent
            // no-op.
            columns[count - 1].ColumnDelimiter = value;
        }

        public static void SetLocaleID(ConnectionManager cm, int value)
        {
            cm.Properties["LocaleID"].SetValue(cm, value);
        }

        public static void SetRowDelimiter(ConnectionManager cm, string value)
        {
            cm.Properties["RowDelimiter"].SetValue(cm, value);
        }

        public static void SetUnicode(ConnectionManager cm, bool value)
        {
            cm.Properties["Unicode"].SetValue(cm, value);
        }

        public static void SetFormat(ConnectionManager cm, string format)
        {
            // Converts the display string first. Unrecognized input is stored as "Delimited".
            string str = FormatToValue(format);
            cm.Properties["Format"].SetValue(cm, str);
        }

        public static void SetTextQualifier(ConnectionManager cm, string textQualifierReadable)
        {
            if (textQualifierReadable == ControlsSR.NoneQualifier)
                cm.Properties["TextQualifier"].SetValue(cm, "<none>");
            else
                cm.Properties["TextQualifier"].SetValue(cm, textQualifierReadable);
        }

        public static void CloneColumns(ConnectionManager cmFrom, ConnectionManager cmTo)
        {
            var columnsFrom = GetColumns(cmFrom);
            var columnsTo = GetColumns(cmTo);
            // Columns are appended to whatever cmTo already holds. A caller wanting an exact copy
            // must empty the target first with RemoveColumnsFromConnection.
            foreach (IDTSConnectionManagerFlatFileColumn100 connectionManagerColumnFrom in columnsFrom)
            {
                var connectionManagerColumnTo = columnsTo.Add();
                (connectionManagerColumnTo as IDTSName100).Name = (connectionManagerColumnFrom as IDTSName100).Name;
                connectionManagerColumnTo.ColumnDelimiter = connectionManagerColumnFrom.ColumnDelimiter;
                connectionManagerColumnTo.ColumnType = connectionManagerColumnFrom.ColumnType;
                connectionManagerColumnTo.ColumnWidth = connectionManagerColumnFrom.ColumnWidth;
                connectionManagerColumnTo.DataPrecision = connectionManagerColumnFrom.DataPrecision;
                connectionManagerColumnTo.DataScale = connectionManagerColumnFrom.DataScale;
                connectionManagerColumnTo.DataType = connectionManagerColumnFrom.DataType;
                connectionManagerColumnTo.MaximumWidth = connectionManagerColumnFrom.MaximumWidth;
                connectionManagerColumnTo.TextQualified = connectionManagerColumnFrom.TextQualified;
            }
        }

        public static bool AreColumnsDifferent(IDTSConnectionManagerFlatFileColumn100 cmColumn,
            IDTSExternalMetadataColumn100 emColumn, int codePage)
        {
            // A metadata column with a null name counts as not different, even if other attributes
            // differ.
            if (emColumn.Name == null)
                return false;
            // Compares type, width against Length, precision and scale. The code page counts only
            // when ControlUtils.CodePageIgnored returns false for the column's data type.
            return cmColumn.DataType != emColumn.DataType || cmColumn.MaximumWidth != emColumn.Length ||
                   (cmColumn.DataPrecision != emColumn.Precision || cmColumn.DataScale != emColumn.Scale ||
                    (!ControlUtils.CodePageIgnored(cmColumn.DataType) && codePage != emColumn.CodePage));
        }

        /// <summary>
        /// Result of GetFileEncoding; ANSI is the fallback whenever no byte order mark is
        /// recognized.
        /// </summary>
        public enum FileEncoding
        {
            Unicode = 0,
            UTF8 = 1,
            ANSI = 2
        }
    }
}
