/*
 * Reconfigures a flat file source at run time so that its columns follow the file rather than the
 * saved design. Setup first clones the connection manager and points the component's runtime
 * connection at the copy. FinalizeColumnMetadata then reads the header, or works out a column
 * count, and records the columns missing from the output. Setup appends matching flat-file columns
 * to the copy before the base setup runs. The clsid and origColumns fields carry the original
 * connection ID and the added column names from Setup to Restore, which puts both back. Delimited,
 * fixed width and ragged right formats are handled separately, and any other format makes
 * FinalizeColumnMetadata throw.
 */
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using System;
using System.Collections;
using System.Text.RegularExpressions;

namespace WelreRio.SqlServer.SSIS
{
    partial class DataFlowTaskPlus
    {
        internal abstract partial class DynamicFlatFileSourceBase : DynamicSourceComponent
        {
            /// <summary>
            /// ID of the connection manager in use before cloning. Empty or null means no clone is
            /// active, which skips the connection edits in SetColumnType and RemoveColumn and the
            /// repointing in RestoreDefaultBehavior.
            /// </summary>
            string clsid;
            /// <summary>
            /// Column names that the last Setup added, kept so Restore can reinstate them as source
            /// columns; Restore resets it to an empty array.
            /// </summary>
            string[] origColumns;

            #region Consts

            /// <summary>
            /// Property names read below; the Is...Variable flags select whether the matching
            /// property holds the value itself or the name of a variable to read it from.
            /// </summary>
            internal static class Consts
            {
                public const string IsColDelimVariable = "IsColumnDelimiterVariable";
                public const string ColumnDelimiter = "ColumnDelimiter";
                public const string IsColsCountVariable = "IsColumnsCountVariable";
                public const string ColumnsCount = "ColumnsCount";
                public const string IsColWidthVariable = "IsColumnWidthVariable";
                public const string ColumnWidth = "ColumnWidth";
            }

            #endregion

            public override void Setup()
            {
                // Cloning must come first, so every column added below goes onto the copy and the
                // original connection manager is left for Restore to switch back to.
                CloneFlatFileConnection();
                FinalizeColumnMetadata();
                IDTSOutput100 output = GetOutput();
                // These are the names that FinalizeColumnMetadata has just recorded as present in
                // the file but absent from the output; an empty list means nothing is added.
                string[] sourceColumns = GetSourceColumns(output.ID);

                if (sourceColumns.Length == 0)
                    return;

                ConnectionManager connection = ConnectionManager;
                int columnsCount = sourceColumns.Length;
                // These are the columns of the cloned connection, since CloneFlatFileConnection
                // has already repointed the component at the copy.
                IDTSConnectionManagerFlatFileColumns100 columns = FlatFileConnectionManagerUtils.GetColumns(connection);

                if (DynamicFlatFileUtils.IsDelimited(connection))
                {
                    // Reads the delimiter straight from the property or, when the variable flag is
                    // set, from the variable that the property names; Regex.Unescape turns escapes
                    // such as \t into the actual character.
                    string columnDelimiter = Convert.ToString((HasProperty(Consts.IsColDelimVariable) && (bool)GetProperty(Consts.IsColDelimVariable)) ? GetVariable((string)GetProperty(Consts.ColumnDelimiter)) : GetProperty(Consts.ColumnDelimiter));
                    columnDelimiter = FlatFileConnectionManagerUtils.DelimiterToValue(Regex.Unescape(columnDelimiter));

                    string rowDelimiter = DynamicFlatFileUtils.GetRowDelimiter(connection);

                    if (string.IsNullOrEmpty(rowDelimiter))
                        rowDelimiter = FlatFileConnectionManagerUtils.GetLastColumnDelimiter(connection);

                    // Width given to each added delimited column; it stays 250 when the connection
                    // has no columns or its last column has no positive maximum width.
                    int maxRowWidth = 250;

                    if (columns.Count > 0)
                    {
                        IDTSConnectionManagerFlatFileColumn100 lastColumn = columns[columns.Count - 1];
                        // The old last column held the row delimiter; because the new columns
                        // follow it, it now has to end at a column delimiter instead.
                        lastColumn.ColumnDelimiter = columnDelimiter;

                        if (lastColumn.MaximumWidth > 0)
                            maxRowWidth = lastColumn.MaximumWidth;
                    }

                    for (int i = 0; i < columnsCount; i++)
                    {
                        string name = sourceColumns[i];
                        IDTSConnectionManagerFlatFileColumn100 column = columns.Add();
                        ((IDTSName100)column).Name = name;
                        column.ColumnType = "Delimited";
                        column.ColumnDelimiter = columnDelimiter;
                        column.TextQualified = true;
                        column.MaximumWidth = maxRowWidth;
                    }

                    // Apply row delimiter to last column
                    columns[columns.Count - 1].ColumnDelimiter = rowDelimiter;
                }
                else if (DynamicFlatFileUtils.IsFixedWidth(connection))
                {
                    // Gives one width per added column; a single configured width is repeated, so
                    // "8" with three columns gives {8, 8, 8}.
                    int[] columnWidths = GetColumnWidthList(columnsCount);

                    for (int i = 0; i < columnsCount; i++)
                    {
                        string name = sourceColumns[i];
                        IDTSConnectionManagerFlatFileColumn100 column = columns.Add();
                        ((IDTSName100)column).Name = name;
                        column.ColumnType = "FixedWidth";
                        column.ColumnWidth = columnWidths[i];
                        column.TextQualified = true;
                    }
                }
                else if (DynamicFlatFileUtils.IsRaggedRight(connection))
                {
                    int[] columnWidths = GetColumnWidthList(columnsCount);

                    string rowDelimiter = DynamicFlatFileUtils.GetRowDelimiter(connection);

                    // With no row delimiter on the connection, the existing last column's
                    // delimiter is taken as the row delimiter, and that column becomes fixed width
                    // because new columns now follow it.
                    if (string.IsNullOrEmpty(rowDelimiter))
                    {
                        IDTSConnectionManagerFlatFileColumn100 lastColumn = columns[columns.Count - 1];
                        rowDelimiter = lastColumn.ColumnDelimiter;
                        lastColumn.ColumnDelimiter = string.Empty;
                        lastColumn.ColumnType = "FixedWidth";
                        lastColumn.ColumnWidth = columnWidths[0];
                    }

                    for (int i = 0; i < columnsCount; i++)
                    {
                        string name = sourceColumns[i];
                        IDTSConnectionManagerFlatFileColumn100 column = columns.Add();
                        ((IDTSName100)column).Name = name;
                        column.ColumnType = "FixedWidth";
                        column.ColumnWidth = columnWidths[i];
                        column.TextQualified = true;
                    }

                    // In ragged right layout only the final column is delimited: it runs to the
                    // row delimiter instead of having a fixed width.
                    IDTSConnectionManagerFlatFileColumn100 lastColumn2 = columns[columns.Count - 1];
                    lastColumn2.ColumnType = "Delimited";
                    lastColumn2.ColumnDelimiter = rowDelimiter;
                }

                base.Setup();

                // The list is saved before filtering so that Restore can reinstate the full list
                // even when FilterSource drops some names.
                origColumns = sourceColumns;
                SetSourceColumns(output.ID, FilterSource(sourceColumns));
            }

            /// <summary>
            /// Also writes the type onto the matching flat-file column of the clone, found through
            /// the output column's external metadata name. With no active clone, or no connection
            /// columns, only the base output column changes.
            /// </summary>
            public override void SetColumnType(string columnName, DataType dataType, int length, int precision, int scale, int codepage)
            {
                var columns = FlatFileConnectionManagerUtils.GetColumns(ConnectionManager);

                if (columns.Count > 0 && !string.IsNullOrEmpty(clsid))
                {
                    IDTSOutput100 output = GetOutput();
                    IDTSOutputColumn100 outputColumn = output.OutputColumnCollection[columnName];
                    IDTSExternalMetadataColumn100 external = output.ExternalMetadataColumnCollection.GetObjectByID(outputColumn.ExternalMetadataColumnID);
                    IDTSConnectionManagerFlatFileColumn100 flatFileColumn = columns[external.Name];

                    // A default length is replaced by the file's own width: a fixed width column
                    // of 12 gives 12; otherwise a non-zero maximum width is used.
                    if (length == DynamicComponent.Consts.DefaultColumnLen)
                    {
                        if (flatFileColumn.ColumnWidth != 0)
                            length = flatFileColumn.ColumnWidth;
                        else if (flatFileColumn.MaximumWidth != 0)
                            length = flatFileColumn.MaximumWidth;
                    }

                    flatFileColumn.DataType = dataType;
                    flatFileColumn.MaximumWidth = length;
                    flatFileColumn.DataPrecision = precision;
                    flatFileColumn.DataScale = scale;
                }

                base.SetColumnType(columnName, dataType, length, precision, scale, codepage);
            }

            /// <summary>
            /// Besides the base column, each added output column gets ColumnWarnings and ColumnFix
            /// custom properties, both starting as false.
            /// </summary>
            public override void AddColumn(string columnName)
            {
                base.AddColumn(columnName);

                IDTSOutputColumn100 column = GetOutput().OutputColumnCollection[columnName];

                IDTSCustomProperty100 column_warnings = column.CustomPropertyCollection.New();
                column_warnings.Name = "ColumnWarnings";
                column_warnings.Value = false;

                IDTSCustomProperty100 column_fix = column.CustomPropertyCollection.New();
                column_fix.Name = "ColumnFix";
                column_fix.Value = false;
            }

            public override void RemoveColumn(string columnName)
            {
                // While origColumns holds names from Setup the call does nothing; otherwise the
                // column also leaves the cloned connection when a clone is active.
                if (origColumns.Length > 0)
                    return;

                if (!string.IsNullOrEmpty(clsid))
                    FlatFileConnectionManagerUtils.GetColumns(ConnectionManager).Remove(columnName);

                base.RemoveColumn(columnName);
            }

            /// <summary>
            /// Undoes Setup in reverse order: first the source column list, then the base restore,
            /// and last the runtime connection goes back to the original manager.
            /// </summary>
            protected override void Restore()
            {
                SetSourceColumns(GetOutput().ID, origColumns);
                origColumns = new string[0];

                base.Restore();

                RestoreDefaultBehavior();
            }

            /// <summary>
            /// Works out which columns the file has and records those not yet in the output as
            /// source columns of the main output. The existing output columns must match the
            /// connection's columns by count and name first, or VerifyColumnsMetadata throws.
            /// </summary>
            private void FinalizeColumnMetadata()
            {
                IDTSOutput100 output = GetOutput();
                Hashtable existing_columns = GetExistingColumns(output.OutputColumnCollection);

                // The configured result column is left out of the comparison, so it may exist in
                // the output without a matching file column.
                IDTSCustomProperty100 resultColumnProperty = ComponentMetaData.CustomPropertyCollection.FindByName("ResultColumn");
                if (resultColumnProperty != null)
                {
                    string resultColumn = Convert.ToString(resultColumnProperty.Value);
                    if (!string.IsNullOrEmpty(resultColumn))
                        existing_columns.Remove(resultColumn);
                }

                // Get flat file columns metadata

                ConnectionManager connection = ConnectionManager;
                IDTSConnectionManagerFlatFileColumns100 columns = FlatFileConnectionManagerUtils.GetColumns(connection);
                DynamicFlatFileUtils.VerifyColumnsMetadata(existing_columns, columns);

                string[] flatFileColumns = null;

                if (DynamicFlatFileUtils.IsDelimited(connection))
                {
                    // Guessed column and row delimiters, used only when the configured value or
                    // the connection's own value is empty.
                    string[] delimiters = DynamicFlatFileUtils.GuessDelimiters(connection);

                    string columnDelimiter = Convert.ToString((HasProperty(Consts.IsColDelimVariable) && (bool)GetProperty(Consts.IsColDelimVariable)) ? GetVariable((string)GetProperty(Consts.ColumnDelimiter)) : GetProperty(Consts.ColumnDelimiter));
                    columnDelimiter = FlatFileConnectionManagerUtils.DelimiterToValue(Regex.Unescape(columnDelimiter));

                    if (string.IsNullOrEmpty(columnDelimiter))
                        columnDelimiter = delimiters[0];

                    WriteLog(string.Format(Res.DataFlowTaskPlus.FlatFileUsingColumnDelimiter, FlatFileConnectionManagerUtils.DelimiterToReadable(columnDelimiter)));

                    string rowDelimiter = DynamicFlatFileUtils.GetRowDelimiter(connection);

                    // Fallback order for the row delimiter is the connection's own value, then the
                    // guessed one, then the last column's delimiter.
                    if (string.IsNullOrEmpty(rowDelimiter))
                        rowDelimiter = delimiters[1];

                    if (string.IsNullOrEmpty(rowDelimiter))
                        rowDelimiter = FlatFileConnectionManagerUtils.GetLastColumnDelimiter(connection);

                    // The connection's last column ends each row, so it takes the row delimiter
                    // chosen above.
                    columns[columns.Count - 1].ColumnDelimiter = rowDelimiter;

                    WriteLog(string.Format(Res.DataFlowTaskPlus.FlatFileUsingRowDelimiter, FlatFileConnectionManagerUtils.DelimiterToReadable(rowDelimiter)));

                    // Only the first row is parsed; its fields give the column count, and also the
                    // names when the file has a header.
                    flatFileColumns = DynamicFlatFileUtils.ParseFirstRowColumnsFromDelimitedFile(connection, rowDelimiter, columnDelimiter);
                
                    if (flatFileColumns.Length == 0)
                        FireWarning(Res.DataFlowTaskPlus.DynamicColumnsNotFound);

                    int count = flatFileColumns.Length;

                    // Names are trimmed so that padding around the header fields is dropped.
                    for (int i = 0; i < count; i++)
                        flatFileColumns[i] = flatFileColumns[i].Trim();

                    // Use generated column names when the first row holds no column names
                    if (!FlatFileConnectionManagerUtils.GetColumnNamesInFirstDataRow(connection))
                    {
                        // With three fields and no header, the names come from the
                        // FixedWidthColumn_1P format with the indexes 0, 1 and 2.
                        for (int i = 0; i < count; i++)
                        {
                            string formattedColumn = string.Format(Res.DataFlowTaskPlus.FixedWidthColumn_1P, i);
                            flatFileColumns[i] = formattedColumn;
                        }
                    }
                }
                else if (DynamicFlatFileUtils.IsFixedWidth(connection) || DynamicFlatFileUtils.IsRaggedRight(connection))
                {
                    int columnsCount = Convert.ToInt32((!HasProperty(Consts.IsColsCountVariable) || (bool)GetProperty(Consts.IsColsCountVariable)) ? GetVariable((string)GetProperty(Consts.ColumnsCount)) : GetProperty(Consts.ColumnsCount));

                    flatFileColumns = new string[columnsCount];

                    bool containsHeader = FlatFileConnectionManagerUtils.GetColumnNamesInFirstDataRow(connection);

                    if (containsHeader)
                    {
                        int[] widths = GetColumnWidthList(columnsCount);

                        flatFileColumns = new string[columnsCount];

                        // An empty column delimiter makes the parser return the whole header line
                        // as one field, which the widths then cut up below.
                        string[] headerFields = DynamicFlatFileUtils.ParseFirstRowColumnsFromDelimitedFile(connection, DynamicFlatFileUtils.GetHeaderRowDelimiter(connection), string.Empty);
                        string headerLine = (headerFields.Length > 0 ? headerFields[0] : null) ?? string.Empty;

                        if (string.IsNullOrEmpty(headerLine))
                            FireWarning(Res.DataFlowTaskPlus.DynamicColumnsNotFound);

                        int offset = 0;

                        // Example: widths {4, 6} and header "ID  Name  " give "ID" from characters
                        // 0-3 and "Name" from 4-9. A 7-character header gives the second column
                        // only 3 characters, and an empty header gives empty names.
                        for (int i = 0; i < columnsCount; i++)
                        {
                            int length = Math.Min(widths[i], headerLine.Length - offset);
                            flatFileColumns[i] = headerLine.Substring(offset, length).Trim();
                            offset += length;
                        }
                    }
                    else
                    {
                        for (int i = 0; i < columnsCount; i++)
                        {
                            string formatedColumn = string.Format(Res.DataFlowTaskPlus.FixedWidthColumn_1P, i);
                            flatFileColumns[i] = formatedColumn;
                        }
                    }
                }
                else
                    throw new Exception("Unknown Flat File Connection Manager type");

                // Set the source columns not yet present in the output

                SetSourceColumns(output.ID, GetDifference(flatFileColumns, existing_columns));
                SetSourceColumns(GetErrorOutput().ID, new string[0]); // -- Error Output does not support dynamic columns
            }

            /// <summary>
            /// When the ColumnWidth property is absent it is created from the connection's last
            /// column width, so with no configured widths that single width is used for every
            /// column.
            /// </summary>
            private int[] GetColumnWidthList(int columnsCount)
            {
                if (!HasProperty(Consts.ColumnWidth))
                {
                    IDTSConnectionManagerFlatFileColumns100 columns = FlatFileConnectionManagerUtils.GetColumns(ConnectionManager);
                    AddProperty(Consts.ColumnWidth, columns[columns.Count - 1].ColumnWidth);
                }

                // The value, taken from the property or from the variable it names, is a
                // comma-separated list parsed by DynamicFlatFileUtils.GetColumnWidthList.
                return DynamicFlatFileUtils.GetColumnWidthList(Convert.ToString((HasProperty(Consts.IsColWidthVariable) && Convert.ToBoolean(GetProperty(Consts.IsColWidthVariable))) ? GetVariable((string)GetProperty(Consts.ColumnWidth)) : GetProperty(Consts.ColumnWidth)), columnsCount);
            }

            /// <summary>
            /// Adds a connection manager of the same creation name, copies the original into it and
            /// points runtime connection 0 at the copy. Repointing is the last step, so a failure
            /// while copying only needs the new manager removed before the exception is rethrown.
            /// </summary>
            private void CloneFlatFileConnection()
            {
                ConnectionManager connection = ConnectionManager;
                ConnectionManager newconnection = Utils.GetConnectionManager(Connections.Add(connection.CreationName));

                try
                {
                    DynamicFlatFileUtils.CopyConnection(connection, newconnection);

                    clsid = connection.ID;

                    ComponentMetaData.RuntimeConnectionCollection[0].ConnectionManagerID = newconnection.ID;
                }
                catch
                {
                    Connections.Remove(newconnection.ID);

                    throw;
                }
            }

            /// <summary>
            /// Points runtime connection 0 back at the original manager and clears clsid, so a
            /// second call does nothing.
            /// </summary>
            private void RestoreDefaultBehavior()
            {
                if (string.IsNullOrEmpty(clsid))
                    return;

                ComponentMetaData.RuntimeConnectionCollection[0].ConnectionManagerID = clsid;
                clsid = string.Empty;
            }
        }



        /// <summary>
        /// Concrete flat file source that adds only a constructor; all behaviour comes from
        /// DynamicFlatFileSourceBase.
        /// </summary>
        internal sealed class DynamicFlatFileSourcePlus : DynamicFlatFileSourceBase
        {
            public const string Clsid = "WelreRio.SqlServer.SSIS.FlatFileSource";

            public DynamicFlatFileSourcePlus(MainPipe mainpipe, IDTSConnections100 connections, IDTSVariableDispenser100 vd, IDTSComponentEvents100 events, IDTSLogging100 logging, DynamicComponentProperties properties)
                : base(mainpipe, connections, vd, events, logging, properties)
            {
            }
        }
    }
}
