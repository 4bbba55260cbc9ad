/*
 * Static helpers that read and write the settings of a flat-file SSIS connection manager through
 * its Properties collection, manage its flat-file column list, and convert between stored property
 * values and the readable strings held in ControlsSR. Format and delimiter values pass through
 * paired ToReadable and ToValue methods, so a caller shows the readable form and stores the value
 * form. The column helpers start from GetColumns and handle the last column apart from the rest.
 * GetFileEncoding reads a file's byte order mark, and GetFixedColumnWidth supplies the default
 * widths that AddColumnToConnection uses for fixed columns.
 */
namespace WelreRio.SqlServer.SSIS
{
    using System;
    using System.IO;
    using System.Text;
    using Microsoft.SqlServer.Dts.Runtime;
    using Microsoft.SqlServer.Dts.Runtime.Wrapper;
    using System.Collections.Generic;

    internal sealed class FlatFileConnectionManagerUtils
    {
        public struct FormatInfo
        {
            public string Format;
            public bool DelimiterColumnNeeded;
        }

        /// <summary>
        /// Result of GetFileEncoding; ANSI also stands for a file with no recognised mark, a
        /// missing file, or a read failure.
        /// </summary>
        public enum FileEncoding { Unicode, UTF8, ANSI };

        /// <summary>
        /// Literal delimiter characters as stored in the connection manager's properties;
        /// DelimiterToReadable and DelimiterToValue map each one to its ControlsSR display name.
        /// </summary>
        public const string valueColon = ":";
        public const string valueComma = ",";
        public const string valueCR = "\r";
        public const string valueCRLF = "\r\n";
        public const string valueLF = "\n";
        public const string valueSemicolon = ";";
        public const string valueTab = "\t";
        public const string valueVerticalBar = "|";

        /// <summary>
        /// Parallel to realDelimiters: entry i of one array maps to entry i of the other, so both
        /// must keep the same order and length. CRLF has no entry here, so inside a longer string
        /// it is handled as a CR followed by an LF.
        /// </summary>
        static string[] visualDelimiters = new string[] { valueCR, valueLF, valueSemicolon, valueComma, valueTab, valueVerticalBar, valueColon};
        static string[] realDelimiters = new string[] { ControlsSR.DelimiterCR, ControlsSR.DelimiterLF, ControlsSR.DelimiterSemicolon, ControlsSR.DelimiterComma, ControlsSR.DelimiterTab, ControlsSR.DelimiterVerticalBar, ControlsSR.DelimiterColon};

        /// <summary>
        /// Builds the default name from the column object-type text and the index as text;
        /// GetValidColumnName passes it as the fallback.
        /// </summary>
        public static string GetDefaultColumnName(int index)
        {
            return ControlsSR.DefaultNameWithIndex(
                ControlsSR.DefaultNameObjectTypeColumn,
                index.ToString());
        }
        /// <summary>
        /// Returns the readable form, not the stored value, so callers such as
        /// AddColumnToConnection compare the result with ControlsSR format names; an unrecognised
        /// stored value yields an empty string.
        /// </summary>
        public static string GetFormat(ConnectionManager cm)
        {
            return FormatToReadable((string)cm.Properties[Constants.propertyFormat].GetValue(cm));
        }

        /// <summary>
        /// Any value other than the three known ones, including null, gives an empty string.
        /// FormatToValue instead defaults to delimited, so an unknown value does not survive a
        /// round trip unchanged.
        /// </summary>
        public static string FormatToReadable(string value)
        {
            if (value == Constants.valueDelimited)
            {
                return ControlsSR.FormatDelimited;
            }
            else if (value == Constants.valueRagged)
            {
                return ControlsSR.FormatRaggedRight;
            }
            else if (value == Constants.valueFixed)
            {
                return ControlsSR.FormatFixedWidth;
            }
            else
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Anything unrecognised, including an empty string, maps to the delimited value, and that
        /// is what SetFormat then stores.
        /// </summary>
        public static string FormatToValue(string value)
        {
            if (value == ControlsSR.FormatDelimited)
            {
                return Constants.valueDelimited;
            }
            else if (value == ControlsSR.FormatFixedWidth)
            {
                return Constants.valueFixed;
            }
            else if (value == ControlsSR.FormatRaggedRight)
            {
                return Constants.valueRagged;
            }
            else
            {
                return Constants.valueDelimited;
            }
        }
        /// <summary>
        /// Reads the connection object as a string, with cmReopen run both before and after the
        /// call; the finally step runs whether AcquireConnection succeeds or throws. Any exception
        /// makes the method return an empty string instead: a failed cast when the result is not a
        /// string, a throw from AcquireConnection, or one from either cmReopen call.
        /// </summary>
        public static string AcquireFirstConnection(ConnectionManager cm)
        {
            try
            {
                try
                {
                    cmReopen(cm);

                    return (string)cm.AcquireConnection(null);
                }
                finally
                {
                    cmReopen(cm);
                }
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Returns the stored qualifier as is; AddColumnToConnection marks a column text-qualified
        /// when this string is non-empty. Like the other property getters here, the cast throws
        /// InvalidCastException if the property holds a different type.
        /// </summary>
        public static string GetTextQualifier(ConnectionManager cm)
        {
            return (string)cm.Properties[Constants.propertyTextQualifier].GetValue(cm);
        }
        /// <summary>
        /// Known single delimiters and CRLF map to one ControlsSR name. A longer unknown string has
        /// each known character replaced in place, so 'a;b' becomes 'a' + DelimiterSemicolon + 'b'.
        /// A single unknown character comes back unchanged, and null gives an empty string.
        /// </summary>
        public static string DelimiterToReadable(string s)
        {
            if (s == null)
            {
                return string.Empty;
            }
            switch (s)
            {
                case valueCR:
                    return ControlsSR.DelimiterCR;

                case valueCRLF:
                    return ControlsSR.DelimiterCRLF;

                case valueLF:
                    return ControlsSR.DelimiterLF;

                case valueTab:
                    return ControlsSR.DelimiterTab;

                case valueComma:
                    return ControlsSR.DelimiterComma;

                case valueSemicolon:
                    return ControlsSR.DelimiterSemicolon;

                case valueVerticalBar:
                    return ControlsSR.DelimiterVerticalBar;

                case valueColon:
                    return ControlsSR.DelimiterColon;
            }
            // The switch has already handled every known single character, so this length check
            // leaves an unknown one-character delimiter exactly as typed.
            if (s.Length > 1)
            {
                return replaceRowDelimiters(s);
            }
            return s;
        }
        /// <summary>
        /// Inverse of DelimiterToReadable: whole display names are matched first, then any other
        /// non-empty string has each display name replaced by its character, which turns a string
        /// of several names back into its characters.
        /// </summary>
        public static string DelimiterToValue(string s)
        {
            if (s == null)
            {
                return string.Empty;
            }
            if (s == ControlsSR.DelimiterVerticalBar)
            {
                return valueVerticalBar;
            }
            if (s == ControlsSR.DelimiterCR)
            {
                return valueCR;
            }
            if (s == ControlsSR.DelimiterCRLF)
            {
                return valueCRLF;
            }
            if (s == ControlsSR.DelimiterLF)
            {
                return valueLF;
            }
            if (s == ControlsSR.DelimiterSemicolon)
            {
                return valueSemicolon;
            }
            if (s == ControlsSR.DelimiterTab)
            {
                return valueTab;
            }
            if (s == ControlsSR.DelimiterComma)
            {
                return valueComma;
            }
            if (s == ControlsSR.DelimiterColon)
            {
                return valueColon;
            }
            // Unlike DelimiterToReadable, single characters also go through the replacement; the
            // empty string is returned unchanged.
            if (s.Length > 0)
            {
                return undoReplaceRowDelimiters(s);
            }
            return s;
        }
        public static bool GetAlwaysCheckForRowDelimiters(ConnectionManager cm)
        {
            return (bool)cm.Properties[Constants.propertyAlwaysCheckForRowDelimiters].GetValue(cm);
        }

        /// <summary>
        /// Builds a new array of eight display names on each call, CRLF first, so a caller can
        /// change it without affecting later calls.
        /// </summary>
        public static string[] GetAvailableRowDelimiters()
        {
            string[] returnValue = 
			{
				ControlsSR.DelimiterCRLF,
				ControlsSR.DelimiterCR,
				ControlsSR.DelimiterLF,
				ControlsSR.DelimiterSemicolon,
				ControlsSR.DelimiterColon,
				ControlsSR.DelimiterComma,
				ControlsSR.DelimiterTab,
				ControlsSR.DelimiterVerticalBar,
			};
            return returnValue;
        }

        public static int GetCodePage(ConnectionManager cm)
        {
            return (int)cm.Properties[Constants.propertyCodePage].GetValue(cm);
        }
        /// <summary>
        /// The Unicode flag takes precedence: it gives Encoding.Unicode (UTF-16 little-endian)
        /// without reading the code page. Otherwise Encoding.GetEncoding throws for a code page the
        /// runtime does not support.
        /// </summary>
        public static Encoding GetEncoding(ConnectionManager cm)
        {
            if (GetUnicode(cm))
            {
                return Encoding.Unicode;
            }
            else
            {
                return Encoding.GetEncoding(GetCodePage(cm));
            }
        }
        /// <summary>
        /// One delimiter per column except the last, whose delimiter GetLastColumnDelimiter reads
        /// separately; for example, three columns give two entries. Null delimiters become empty
        /// strings, and no columns or a missing collection give an empty array.
        /// </summary>
        public static string[] GetColumnDelimiters(ConnectionManager cm)
        {
            string[] columnDelimiters = new string[0];

            IDTSConnectionManagerFlatFileColumns100 columns = GetColumns(cm);
            if (columns != null)
            {
                int count = columns.Count;
                if (count > 0)
                {
                    columnDelimiters = new string[count - 1];
                    for (int i = 0; i < count - 1; i++)
                    {
                        columnDelimiters[i] = columns[i].ColumnDelimiter;
                        if (columnDelimiters[i] == null)
                        {
                            columnDelimiters[i] = string.Empty;
                        }
                    }
                }
            }
            return columnDelimiters;
        }
        /// <summary>
        /// One entry per column in collection order; a column that is not an IDTSName100 gets an
        /// empty name, and a missing collection gives an empty array.
        /// </summary>
        public static string[] GetColumnNamesFromConnection(ConnectionManager cm)
        {
            string[] columns = new string[0];
            IDTSConnectionManagerFlatFileColumns100 columnsInConnection = GetColumns(cm);
            if (columnsInConnection != null)
            {
                //There are column names...  Lets get them all!!
                int columnsCount = columnsInConnection.Count;
                columns = new string[columnsCount];
                for (int index = 0; index < columnsCount; index++)
                {
                    IDTSName100 nameable = columnsInConnection[index] as IDTSName100;
                    if (nameable != null)
                    {
                        columns[index] = nameable.Name;
                    }
                    else
                    {
                        columns[index] = string.Empty;
                    }
                }
            }
            return columns;
        }
        public static bool GetColumnNamesInFirstDataRow(ConnectionManager cm)
        {
            return (bool)cm.Properties[Constants.propertyColumnNamesInFirstDataRow].GetValue(cm);
        }
        public static string GetValidColumnName(int index, string suggestedName)
        {
            return ControlUtils.GetValidObjectName(suggestedName, GetDefaultColumnName(index));
        }
        /// <summary>
        /// Appends one column to the end of the collection, which is not null-checked. Delimited
        /// format, or the last column in ragged-right format, makes a delimited column of width 0
        /// with the given delimiter. Every other case makes a fixed column with no delimiter: for
        /// example, a ragged-right non-last DT_I4 with columnWidth 0 gets ColumnWidth 11 from
        /// GetFixedColumnWidth. The test uses the readable format returned by GetFormat.
        /// </summary>
        public static void AddColumnToConnection(ConnectionManager cm, string columnName, DataType dataType, int columnWidth, int precision, int scale, string columnDelimiter, bool isLastColumn)
        {
            IDTSConnectionManagerFlatFileColumns100 columns = FlatFileConnectionManagerUtils.GetColumns(cm);
            string format = GetFormat(cm);
            string textQualifier = GetTextQualifier(cm);

            IDTSConnectionManagerFlatFileColumn100 column = columns.Add();

            column.DataPrecision = precision;
            column.DataScale = scale;
            column.DataType = dataType;
            column.MaximumWidth = columnWidth;

            if (format == ControlsSR.FormatDelimited || (format == ControlsSR.FormatRaggedRight && isLastColumn))
            {
                column.ColumnDelimiter = columnDelimiter;
                column.ColumnType = Constants.valueDelimited;
                column.ColumnWidth = 0;
            }
            else
            {
                column.ColumnDelimiter = string.Empty;
                column.ColumnType = Constants.valueFixed;
                column.ColumnWidth = (columnWidth > 0) ? columnWidth : GetFixedColumnWidth(dataType);
            }
            // Any non-empty qualifier marks the column qualified; a null qualifier throws here.
            column.TextQualified = (textQualifier.Length > 0);

            (column as IDTSName100).Name = columnName;
        }
        /// <summary>
        /// Returns null when the property value is not a flat-file column collection. Most callers
        /// here check for that, but AddColumnToConnection, GetColumnCharacterWidths and
        /// CloneColumns throw on null.
        /// </summary>
        public static IDTSConnectionManagerFlatFileColumns100 GetColumns(ConnectionManager cm)
        {
            return cm.Properties[Constants.propertyColumns].GetValue(cm) as IDTSConnectionManagerFlatFileColumns100;
        }
        /// <summary>
        /// One flag per column in collection order; no columns or a missing collection give an
        /// empty array.
        /// </summary>
        public static bool[] GetColumnTextQualifiedFlags(ConnectionManager cm)
        {
            bool[] columnTextQualified = new bool[0];

            IDTSConnectionManagerFlatFileColumns100 columns = GetColumns(cm);
            if (columns != null)
            {
                int count = columns.Count;
                if (count > 0)
                {
                    columnTextQualified = new bool[count];
                    for (int i = 0; i < columnTextQualified.Length; i++)
                    {
                        columnTextQualified[i] = columns[i].TextQualified;
                    }
                }
            }
            return columnTextQualified;
        }
        /// <summary>
        /// Widths for all columns, or all but the last when ignoreLastColumn is set. With the
        /// Unicode flag each width is doubled, matching two bytes per UTF-16 character, so widths
        /// 10 and 5 become 20 and 10. No columns give an empty array.
        /// </summary>
        public static int[] GetColumnWidths(ConnectionManager cm, bool ignoreLastColumn)
        {
            int[] columnCharacterWidths = new int[0];
            IDTSConnectionManagerFlatFileColumns100 columns = GetColumns(cm);
            bool unicode = GetUnicode(cm);
            if (columns != null)
            {
                int count = columns.Count;
                if (count > 0)
                {
                    columnCharacterWidths = new int[ignoreLastColumn ? count - 1 : count];
                    for (int i = 0; i < columnCharacterWidths.Length; i++)
                    {
                        columnCharacterWidths[i] = columns[i].ColumnWidth;
                        if (unicode)
                        {
                            columnCharacterWidths[i] = 2 * columnCharacterWidths[i];
                        }
                    }
                }
            }
            return columnCharacterWidths;
        }
        /// <summary>
        /// Raw ColumnWidth values for every column. Unlike GetColumnWidths, it never doubles for
        /// Unicode and never drops the last column.
        /// </summary>
        public static int[] GetColumnCharacterWidths(ConnectionManager cm)
        {
            IDTSConnectionManagerFlatFileColumns100 columns = GetColumns(cm);
            int count = columns.Count;
            if (count == 0)
            {
                return new int[0];
            }
            else
            {
                int[] colWidths = new int[count];
                for (int i = 0; i < colWidths.Length; i++)
                {
                    colWidths[i] = columns[i].ColumnWidth;
                }
                return colWidths;
            }
        }

        public static int GetDataRowsToSkip(ConnectionManager cm)
        {
            return (int)cm.Properties[Constants.propertyDataRowsToSkip].GetValue(cm);
        }
        /// <summary>
        /// Reads up to the first four bytes of the file, reports the encoding from its byte order
        /// mark, and sets iBom to the mark's length in bytes. A missing file, a read error, or a
        /// file too short for the byte being tested ends in ANSI with iBom 0.
        /// </summary>
        public static FileEncoding GetFileEncoding(string path, out int iBom)
        {
            // note iBom==0 for no BOM, ==2 for unicode BOM, ==3 for UTF-8 BOM
            FileEncoding fileEncoding = FileEncoding.ANSI;
            iBom = 0;

            try
            {
                if (File.Exists(path) == false)
                {
                    return FileEncoding.ANSI;
                }

                FileStream fs = new FileStream(path, FileMode.Open, FileAccess.Read);
                BinaryReader binReader = new BinaryReader(fs);
                byte[] bMagic = binReader.ReadBytes(4);
                binReader.Close();
                fs.Close();

                // Both two-byte orders count as Unicode. Because FF FE is tested before the
                // four-byte pattern, a file starting FF FE is always reported with iBom 2.
                if (bMagic[0] == 0xFE && bMagic[1] == 0xFF)
                {
                    iBom = 2;
                    return FileEncoding.Unicode;
                }
                if (bMagic[0] == 0xFF && bMagic[1] == 0xFE)
                {
                    iBom = 2;
                    return FileEncoding.Unicode;
                }
                if (bMagic[0] == 0xEF && bMagic[1] == 0xBB && bMagic[2] == 0xBF)
                {
                    iBom = 3;
                    return FileEncoding.UTF8;
                }
                // The leading zero bytes rule out every earlier test, so this check's position
                // does not change its result; it sets iBom to 4.
                if (bMagic[0] == 0x00 && bMagic[1] == 0x00 && bMagic[2] == 0xFE && bMagic[3] == 0xFF)
                {
                    iBom = 4;
                    return FileEncoding.Unicode;
                }
            }
            catch
            {
            }

            return fileEncoding;
        }
        /// <summary>
        /// Default character width for a fixed column of the given type, used by
        /// AddColumnToConnection when no width is supplied; for example, DT_I4 gives 11, while
        /// types not listed, such as DT_WSTR, get 50.
        /// </summary>
        public static int GetFixedColumnWidth(DataType DTSType)
        {
            int colWidth = 50;

            switch (DTSType)
            {
                case DataType.DT_BOOL:
                    colWidth = 5;
                    break;
                case DataType.DT_CY:
                    colWidth = 22;
                    break;
                case DataType.DT_DATE:
                    colWidth = 23;
                    break;
                case DataType.DT_DBDATE:
                    colWidth = 17;
                    break;
                case DataType.DT_DBTIME:
                    colWidth = 17;
                    break;
                case DataType.DT_DBTIMESTAMP:
                    colWidth = 30;
                    break;
                case DataType.DT_DECIMAL:
                    colWidth = 31;
                    break;
                case DataType.DT_GUID:
                    colWidth = 39;
                    break;
                case DataType.DT_I1:
                    colWidth = 4;
                    break;
                case DataType.DT_I2:
                    colWidth = 6;
                    break;
                case DataType.DT_I4:
                    colWidth = 11;
                    break;
                case DataType.DT_I8:
                    colWidth = 20;
                    break;
                case DataType.DT_NUMERIC:
                    colWidth = 45;
                    break;
                case DataType.DT_R4:
                    colWidth = 24;
                    break;
                case DataType.DT_R8:
                    colWidth = 24;
                    break;
                case DataType.DT_UI1:
                    colWidth = 3;
                    break;
                case DataType.DT_UI2:
                    colWidth = 5;
                    break;
                case DataType.DT_UI4:
                    colWidth = 10;
                    break;
                case DataType.DT_UI8:
                    colWidth = 20;
                    break;
            }
            return colWidth;
        }
        public static string GetHeaderRowDelimiter(ConnectionManager cm)
        {
            return (string)cm.Properties[Constants.propertyHeaderRowDelimiter].GetValue(cm);
        }
        public static int GetHeaderRowsToSkip(ConnectionManager cm)
        {
            return (int)cm.Properties[Constants.propertyHeaderRowsToSkip].GetValue(cm);
        }

        /// <summary>
        /// Returns an empty string when the collection is missing, it has no columns, or the last
        /// column's delimiter is null.
        /// </summary>
        public static string GetLastColumnDelimiter(ConnectionManager cm)
        {
            string lastColumnDelimiter = string.Empty;
            IDTSConnectionManagerFlatFileColumns100 columns = GetColumns(cm);
            if (columns != null)
            {
                int count = columns.Count;
                if (count > 0)
                {
                    lastColumnDelimiter = columns[count - 1].ColumnDelimiter;
                }
            }
            if (lastColumnDelimiter == null)
            {
                lastColumnDelimiter = string.Empty;
            }
            return lastColumnDelimiter;
        }

        /// <summary>
        /// With no columns or no collection this reports true rather than false.
        /// </summary>
        public static bool GetLastColumnTextQualifiedFlag(ConnectionManager cm)
        {
            IDTSConnectionManagerFlatFileColumns100 columns = GetColumns(cm);
            if (columns == null || columns.Count <= 0)
            {
                return true;
            }
            else
            {
                return columns[columns.Count - 1].TextQualified;
            }
        }
        public static int GetLocaleID(ConnectionManager cm)
        {
            return (int)cm.Properties[Constants.propertyLocaleID].GetValue(cm);
        }
        /// <summary>
        /// Data rows to skip, plus one when the first data row holds column names; for example, 2
        /// skipped rows with names in the first row gives 3.
        /// </summary>
        public static int GetNumAllDataRowsToSkip(ConnectionManager cm)
        {
            bool columnNamesInFirstDataRow = GetColumnNamesInFirstDataRow(cm);
            return GetDataRowsToSkip(cm) + (columnNamesInFirstDataRow ? 1 : 0);
        }
        public static string GetRowDelimiter(ConnectionManager cm)
        {
            return (string)cm.Properties[Constants.propertyRowDelimiter].GetValue(cm);
        }
        public static bool GetUnicode(ConnectionManager cm)
        {
            return (bool)cm.Properties[Constants.propertyUnicode].GetValue(cm);
        }

        /// <summary>
        /// Each pass runs on the output of the one before, so the result depends on array order: CR
        /// is replaced before LF, and text inserted by an early pass is scanned again by later
        /// passes.
        /// </summary>
        private static string replaceRowDelimiters(string aString)
        {
            StringBuilder workString = new StringBuilder(aString);

            for (int i = 0; i < visualDelimiters.Length; i++)
            {
                workString = workString.Replace(visualDelimiters[i], realDelimiters[i]);
            }
            return workString.ToString();
        }
        /// <summary>
        /// Reverses replaceRowDelimiters in the same array order, replacing each display name with
        /// its character.
        /// </summary>
        private static string undoReplaceRowDelimiters(string aString)
        {
            StringBuilder workString = new StringBuilder(aString);

            for (int i = 0; i < realDelimiters.Length; i++)
            {
                workString = workString.Replace(realDelimiters[i], visualDelimiters[i]);
            }
            return workString.ToString();
        }
        /// <summary>
        /// Removes index 0 once per column, using a count taken up front, because each removal
        /// shifts the remaining columns down; removing by ascending index would skip every other
        /// column.
        /// </summary>
        public static void RemoveColumnsFromConnection(ConnectionManager cm)
        {
            IDTSConnectionManagerFlatFileColumns100 columns = GetColumns(cm);
            if (columns != null)
            {
                int count = columns.Count;
                for (int i = 0; i < count; i++)
                {
                    columns.Remove(0);
                }
            }

        }


        /// <summary>
        /// Assigns an empty connection string and then the saved one, so the manager ends with its
        /// original string after two property changes; AcquireFirstConnection calls it around
        /// AcquireConnection.
        /// </summary>
        private static void cmReopen(/*[in]*/ ConnectionManager cm)
        {
            string sConn = cm.ConnectionString;
            cm.ConnectionString = string.Empty;
            cm.ConnectionString = sConn;
        }

        /// <summary>
        /// These setters store the value exactly as given; only SetFormat and SetTextQualifier
        /// convert their input first.
        /// </summary>
        public static void SetAlwaysCheckForRowDelimiters(ConnectionManager cm, bool value)
        {
            cm.Properties[Constants.propertyAlwaysCheckForRowDelimiters].SetValue(cm, value);
        }
        public static void SetCodePage(ConnectionManager cm, int value)
        {
            cm.Properties[Constants.propertyCodePage].SetValue(cm, value);
        }
        /// <summary>
        /// Sets the same delimiter on every column but the last, which SetLastColumnDelimiter
        /// handles; with fewer than two columns nothing changes.
        /// </summary>
        public static void SetColumnDelimiters(ConnectionManager cm, string value)
        {
            IDTSConnectionManagerFlatFileColumns100 columns = GetColumns(cm);
            if (columns != null)
            {
                int count = columns.Count;
                for (int i = 0; i < count - 1; i++)
                {
                    columns[i].ColumnDelimiter = value;
                }
            }
        }
        public static void SetColumnNamesInFirstDataRow(ConnectionManager cm, bool value)
        {
            cm.Properties[Constants.propertyColumnNamesInFirstDataRow].SetValue(cm, value);
        }
        public static void SetDataRowsToSkip(ConnectionManager cm, int value)
        {
            cm.Properties[Constants.propertyDataRowsToSkip].SetValue(cm, value);
        }

        public static void SetHeaderRowDelimiter(ConnectionManager cm, string value)
        {
            cm.Properties[Constants.propertyHeaderRowDelimiter].SetValue(cm, value);
        }
        public static void SetHeaderRowsToSkip(ConnectionManager cm, int value)
        {
            cm.Properties[Constants.propertyHeaderRowsToSkip].SetValue(cm, value);
        }

        /// <summary>
        /// Does nothing when there is no collection or no columns.
        /// </summary>
        public static void SetLastColumnDelimiter(ConnectionManager cm, string value)
        {
            IDTSConnectionManagerFlatFileColumns100 columns = GetColumns(cm);
            if (columns != null)
            {
                int count = columns.Count;
                if (count > 0)
                {
                    columns[count - 1].ColumnDelimiter = value;
                }
            }
        }

        public static void SetLocaleID(ConnectionManager cm, int value)
        {
            cm.Properties[Constants.propertyLocaleID].SetValue(cm, value);
        }

        public static void SetRowDelimiter(ConnectionManager cm, string value)
        {
            cm.Properties[Constants.propertyRowDelimiter].SetValue(cm, value);
        }

        public static void SetUnicode(ConnectionManager cm, bool value)
        {
            cm.Properties[Constants.propertyUnicode].SetValue(cm, value);
        }

        /// <summary>
        /// Takes the readable format name; an unknown name stores the delimited value by way of
        /// FormatToValue.
        /// </summary>
        public static void SetFormat(ConnectionManager cm, string value)
        {
            string formatType = FormatToValue(value);
            cm.Properties[Constants.propertyFormat].SetValue(cm, formatType);
        }
        /// <summary>
        /// The readable 'none' choice is stored as Constants.valueApos rather than as its display
        /// text; every other value is stored unchanged.
        /// </summary>
        public static void SetTextQualifier(ConnectionManager cm, string value)
        {
            if (value == ControlsSR.NoneQualifier)
            {
                cm.Properties[Constants.propertyTextQualifier].SetValue(cm, Constants.valueApos);
            }
            else
            {
                cm.Properties[Constants.propertyTextQualifier].SetValue(cm, value);
            }
        }

        /// <summary>
        /// Appends a copy of each source column to the target in source order and leaves existing
        /// target columns in place, so call RemoveColumnsFromConnection first for an exact copy.
        /// Neither collection is null-checked.
        /// </summary>
        public static void CloneColumns(ConnectionManager src, ConnectionManager tgt)
        {
            IDTSConnectionManagerFlatFileColumns100 colsSrc = GetColumns(src);
            IDTSConnectionManagerFlatFileColumns100 colsTgt = GetColumns(tgt);
            foreach (IDTSConnectionManagerFlatFileColumn100 colSrc in colsSrc)
            {
                IDTSConnectionManagerFlatFileColumn100 colTgt = colsTgt.Add();

                ((IDTSName100)colTgt).Name = ((IDTSName100)colSrc).Name;
                colTgt.ColumnDelimiter = colSrc.ColumnDelimiter;
                colTgt.ColumnType = colSrc.ColumnType;
                colTgt.ColumnWidth = colSrc.ColumnWidth;
                colTgt.DataPrecision = colSrc.DataPrecision;
                colTgt.DataScale = colSrc.DataScale;
                colTgt.DataType = colSrc.DataType;
                colTgt.MaximumWidth = colSrc.MaximumWidth;
                colTgt.TextQualified = colSrc.TextQualified;
            }
        }

        /// <summary>
        /// Compares type, maximum width against length, precision and scale, and compares the
        /// supplied code page only when ControlUtils.CodePageIgnored returns false for the type. A
        /// metadata column named Constants.nameUnusedUnmapped never counts as different.
        /// </summary>
        public static bool AreColumnsDifferent(IDTSConnectionManagerFlatFileColumn100 connCol, Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSExternalMetadataColumn100 metaCol, int columnCodePage)
        {
            if (metaCol.Name == Constants.nameUnusedUnmapped)
            {
                return false;
            }
            return (connCol.DataType != metaCol.DataType)
                || (connCol.MaximumWidth != metaCol.Length)
                || (connCol.DataPrecision != metaCol.Precision)
                || (connCol.DataScale != metaCol.Scale)
                || (!ControlUtils.CodePageIgnored(connCol.DataType) && (columnCodePage != metaCol.CodePage));
        }

    }
}
