/*
 * Static helpers that the dynamic flat file source uses to copy a flat file connection manager,
 * read its format and delimiters, parse width lists and check column metadata. Delimiter values
 * read from connection properties go through Regex.Unescape and then DelimiterToValue, the same
 * treatment the source gives its own delimiter property. The parser-based helpers build a new
 * FlatFileParser on the given connection for each call.
 */
using System;
using System.Collections;
using WelreRio.SqlServer.SSIS;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using System.Text.RegularExpressions;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;

namespace WelreRio.SqlServer.SSIS
{
    partial class DataFlowTaskPlus
    {
        internal static class DynamicFlatFileUtils
        {
            /// <summary>
            /// Copies only the properties explicitly set on the source, taking both value and
            /// expression and skipping ModifiedDate; the flat-file columns are cloned afterwards as
            /// a separate step.
            /// </summary>
            public static void CopyConnection(ConnectionManager srcConnection, ConnectionManager dstConnection)
            {
                var srcProperties = srcConnection.Properties.GetEnumerator();

                while (srcProperties.MoveNext())
                {
                    var srcProperty = srcProperties.Current;

                    if (!srcProperty.Set)
                        continue;

                    if (srcProperty.Name != "ModifiedDate")
                    {
                        DtsProperty dstProperty = dstConnection.Properties[srcProperty.Name];
                        dstProperty.SetValue(dstConnection, srcProperty.GetValue(srcConnection));
                        dstProperty.SetExpression(dstConnection, srcProperty.GetExpression(srcConnection));
                    }
                }

                FlatFileConnectionManagerUtils.CloneColumns(srcConnection, dstConnection);
            }

            /// <summary>
            /// Reads the RowDelimiter property; callers treat an empty result as missing and fall
            /// back to other delimiters.
            /// </summary>
            public static string GetRowDelimiter(ConnectionManager connection)
            {
                return FlatFileConnectionManagerUtils.DelimiterToValue(Regex.Unescape(connection.Properties["RowDelimiter"].GetValue(connection).ToString()));
            }

            /// <summary>
            /// The three format checks compare Format case-insensitively, so at most one of them is
            /// true; a format matching none makes the source's metadata step throw.
            /// </summary>
            public static bool IsDelimited(ConnectionManager connection)
            {
                return ((IDTSConnectionManagerFlatFile100)connection.InnerObject).Format.Equals("Delimited", StringComparison.OrdinalIgnoreCase);
            }

            public static bool IsFixedWidth(ConnectionManager connection)
            {
                return ((IDTSConnectionManagerFlatFile100)connection.InnerObject).Format.Equals("FixedWidth", StringComparison.OrdinalIgnoreCase);
            }

            public static bool IsRaggedRight(ConnectionManager connection)
            {
                return ((IDTSConnectionManagerFlatFile100)connection.InnerObject).Format.Equals("RaggedRight", StringComparison.OrdinalIgnoreCase);
            }

            /// <summary>
            /// Returns the header row delimiter in the same form as GetRowDelimiter; the fixed
            /// width header parse splits rows on it.
            /// </summary>
            public static string GetHeaderRowDelimiter(ConnectionManager connection)
            {
                return FlatFileConnectionManagerUtils.DelimiterToValue(Regex.Unescape(connection.Properties["HeaderRowDelimiter"].GetValue(connection).ToString()));
            }

            /// <summary>
            /// Parses a comma-separated width list. "10" with columnsCount 3 gives {10, 10, 10} and
            /// "5,8,4" gives {5, 8, 4}. "5,8" throws the mismatch exception, and a longer list is
            /// returned whole. Non-numeric entries make Convert.ToInt32 throw.
            /// </summary>
            public static int[] GetColumnWidthList(string columns, int columnsCount)
            {
                int[] widths = Array.ConvertAll(columns.Split(new[] { ',' }), f => Convert.ToInt32(f));

                if (widths.Length == 1 && columnsCount > 1)
                {
                    int width = widths[0];
                    widths = new int[columnsCount];
                    for (int i = 0; i < columnsCount; i++)
                        widths[i] = width;
                }

                if (widths.Length < columnsCount)
                    throw new Exception("Number of columns mismatch between Data Flow Task Source Component and Flat File Connection Manager.");

                return widths;
            }

            /// <summary>
            /// Passes when the connection has as many columns as the table has keys and every
            /// connection column name is a key; otherwise it throws the mismatch message.
            /// </summary>
            public static void VerifyColumnsMetadata(Hashtable column_names, IDTSConnectionManagerFlatFileColumns100 columns)
            {
                if (column_names.Count != columns.Count)
                    throw new Exception(Res.DataFlowTaskPlus.FlatFileColumnsMismatch);

                foreach (IDTSConnectionManagerFlatFileColumn100 column in columns)
                {
                    string name = ((IDTSName100)column).Name;
                    if (!column_names.Contains(name))
                        throw new Exception(Res.DataFlowTaskPlus.FlatFileColumnsMismatch);
                }
            }

            /// <summary>
            /// Returns {column delimiter, row delimiter}.
            /// </summary>
            public static string[] GuessDelimiters(ConnectionManager connectionManager)
            {
                var parser = new FlatFileParser()
                {
                    ConnectionManager = connectionManager
                };

                bool existingFirstRowColumnsFlag = FlatFileConnectionManagerUtils.GetColumnNamesInFirstDataRow(connectionManager);

                // The first-row-names flag is cleared while guessing, and the finally block puts
                // it back even if guessing throws.
                FlatFileConnectionManagerUtils.SetColumnNamesInFirstDataRow(connectionManager, false);

                try
                {
                    string columnsDelimiter, rowDelimiter;
                    parser.GuessDelimiters(out columnsDelimiter, out rowDelimiter);
                    return new[] { columnsDelimiter, rowDelimiter };
                }
                finally
                {
                    FlatFileConnectionManagerUtils.SetColumnNamesInFirstDataRow(connectionManager, existingFirstRowColumnsFlag);
                }
            }

            /// <summary>
            /// Returns the first row's fields; the fixed width caller passes an empty column
            /// delimiter to get the whole header line as one field.
            /// </summary>
            public static string[] ParseFirstRowColumnsFromDelimitedFile(ConnectionManager connectionManager, string rowDelimiter, string columnsDelimiter)
            {
                var parser = new FlatFileParser()
                {
                    ConnectionManager = connectionManager
                };

                return parser.ParseFirstRowColumnsFromDelimitedFile(rowDelimiter, columnsDelimiter);
            }
        }
    }
}
