/*
 * Builds SSIS pipeline components, nested in DataFlowTaskPlus, that add and remove columns at
 * setup time instead of keeping fixed metadata. The source component records a list of source
 * column names per output ID; Setup adds each name as an output column linked to an external
 * metadata column, Restore removes them, and the DynamicColumns getter rebuilds per-output column
 * lists from that record. A filter resolved once in the constructor becomes either a regular
 * expression (gaw) or a case-insensitive name table (gax), which FilterSource applies. The
 * table-difference component pairs same-named columns from two inputs and keeps the pairing in
 * parallel array-valued custom properties, while the template component attaches unescaped
 * template text to new or existing columns.
 */
namespace WelreRio.SqlServer.SSIS
{
    using Microsoft.SqlServer.Dts.Pipeline;
    using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
    using Microsoft.SqlServer.Dts.Runtime.Wrapper;
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.IO;
    using System.Runtime.InteropServices;

    public partial class DataFlowTaskPlus : IDataFlowTaskPlus, IDTSComponentPersist100, IDTSComponentPersist130, IDTSHasInternalProperties100, IDTSObjectModel100, IDTSPipeline100, IDTSPipeline130, IDTSSupportTargetServerVersion130, IDTSTask100, IDTSTaskInit100, ISupportErrorInfo, MainPipe
    {
        #region DynamicSourceComponent

        internal abstract partial class DynamicSourceComponent : DynamicComponent
        {
            public static class Consts
            {
                public const string FilterType = "FilterType";
                public const string Filter = "Filter";
                public const string ErrorRowDisposition = "ErrorRowDisposition";
                public const string TruncationRowDisposition = "TruncationRowDisposition";
            }

            /// <summary>
            /// Selects how SetFilter reads the Filter property. DirectInput uses the text itself.
            /// FileConnection reads every line of the file behind a connection. Variable reads a
            /// variable's value, whose runtime type then decides whether it becomes a regex or a
            /// name table.
            /// </summary>
            public enum FilterTypes
            {
                DirectInput,
                FileConnection,
                Variable,
            }

            /// <summary>
            /// Maps an int output ID to the string array of source column names recorded for it. An
            /// ID that was never set reads as null, while Restore leaves an empty array.
            /// </summary>
            Hashtable sourceColumnsMap = new Hashtable();

            /// <summary>
            /// SetFilter runs while holding the shared g_syncRoot lock, so filter resolution in
            /// separate instances that share that lock does not overlap.
            /// </summary>
            public DynamicSourceComponent(MainPipe dataFlow, IDTSConnections100 connections, IDTSVariableDispenser100 dispenser, IDTSComponentEvents100 events, IDTSLogging100 log, DynamicComponentProperties properties)
                : base(dataFlow, connections, dispenser, events, log, properties)
            {
                lock (g_syncRoot)
                {
                    SetFilter();
                }
            }

            /// <summary>
            /// RemoveThunk runs first. Then one output column is added to the main output for each
            /// recorded source column name, in recorded order. With an empty record, only the
            /// RemoveThunk call has any effect.
            /// </summary>
            public override void Setup()
            {
                RemoveThunk();

                string[] columns = GetSourceColumns(GetOutput().ID);

                if (columns.Length == 0)
                    return;

                for (int colIdx = columns.Length, colNo = 0; colNo < colIdx; colNo++)
                {
                    string colName = columns[colNo];
                    AddColumn(colName);
                }
            }

            /// <summary>
            /// Returns true only when the main output had no columns, in which case one Boolean
            /// column named by PropOutputName is added. An output that already has columns is left
            /// unchanged and the method returns false.
            /// </summary>
            public override bool SetupThunk()
            {
                bool thunk = false;
                
                // Normally we should check only for CustomPropertyCollection/ExpectedColumns/ExpectColumn
                // Unfortunately we are not able to check for column type, because it is lost by editing in designer.
                if (GetOutput().OutputColumnCollection.Count == 0)
                {
                    thunk = true;
                    // add column and set its type
                    AddColumn(Res.DataFlowTaskPlus.PropOutputName);
                    // Overrides the DT_WSTR length 250 type that AddColumn gives every new column.
                    SetColumnType(Res.DataFlowTaskPlus.PropOutputName, DataType.DT_BOOL, 0, 0, 0, 0);
                }
                return thunk;
            }

            /// <summary>
            /// The string-only overrides act on the main output from GetOutput and delegate to the
            /// protected overloads that take an explicit output.
            /// </summary>
            public override void SetColumnType(string colName, DataType dataType, int length, int precision, int scale, int codePage)
            {
                SetColumnType(GetOutput(), colName, dataType, length, precision, scale, codePage);
            }

            public override void AddColumn(string colName)
            {
                AddColumn(GetOutput(), colName);
            }

            public override void RemoveColumn(string colName)
            {
                RemoveColumn(GetOutput(), colName);
            }

            /// <summary>
            /// Starts from the base table and, for each attached output, stores a ListColumns under
            /// the output ID. Detached outputs are skipped, so they keep whatever the base table
            /// already holds for them.
            /// </summary>
            public override Hashtable DynamicColumns
            {
                get
                {
                    Hashtable hashtable = base.DynamicColumns;

                    foreach (IDTSOutput100 output in ComponentMetaData.OutputCollection)
                    {
                        if (!output.IsAttached)
                            continue;
                        
                        int count = 0;

                        string[] columnNames = GetSourceColumns(output.ID);

                        // Null means nothing was recorded for this output, so the list is derived
                        // from its current columns. An empty array recorded by Restore is not null
                        // and yields an empty list.
                        if (columnNames == null)
                        {
                            ArrayList columnNamesList = new ArrayList();

                            count = output.OutputColumnCollection.Count;

                            for (int idx = 0; idx < count; idx++)
                            {
                                IDTSOutputColumn100 column = output.OutputColumnCollection[idx];

                                // Skipping error output columns
                                if (column.SpecialFlags > 0)
                                    continue;

                                columnNamesList.Add(column.Name);
                            }

                            columnNames = (string[])columnNamesList.ToArray(typeof(string));

                            // Recording the derived names means later reads of DynamicColumns
                            // reuse this same set and order, even if columns are added to the
                            // output afterwards.
                            SetSourceColumns(output.ID, columnNames);
                        }

                        ListColumns list = new ListColumns();

                        count = columnNames.Length;
                        for (int idx = 0; idx < count; idx++)
                        {
                            string colName = columnNames[idx];

                            // Each recorded name is looked up by name among the output's current
                            // columns, so the list follows recorded order rather than collection
                            // order.
                            IDTSOutputColumn100 column = output.OutputColumnCollection[colName];

                            list.Add(column);
                        }

                        SetDynamicComponent(list);
                        
                        hashtable[output.ID] = list;
                    }
                    return hashtable;
                }
                set
                {
                    base.DynamicColumns = value;
                }
            }
            
            // Setup stuff

            protected override void Restore()
            {
                // Undoes Setup for the main output. Each recorded column is removed together with
                // its external metadata column and logged, and then an empty record is stored for
                // the output ID. A failed removal is rethrown, wrapped in a message that names the
                // output and the column.
                IDTSOutput100 output = GetOutput();

                string[] columns = GetSourceColumns(output.ID);

                if (columns.Length == 0)
                    return;

                for (int colIdx = columns.Length, colNo = 0; colNo < colIdx; colNo++)
                {
                    string colName = columns[colNo];
                    try
                    {
                        RemoveColumn(colName);
                    }
                    catch (Exception ex)
                    {
                        throw new Exception(String.Format(Res.DataFlowTaskPlus.FailedColumnInitialize_3P, output.Name, colName), ex);
                    }
                    WriteLog(String.Format(Res.DataFlowTaskPlus.LogDynamicRemovedColumn_2P, output.Name, colName));
                }
                SetSourceColumns(output.ID, new string[0]);
            }

            // Selection filter


            protected string[] FilterSource(IList source)
            {
                // Returns the names from source that pass the filter, in their original order, and
                // removes every name that fails it from the main output. When gaw is set, a name
                // must match it; when gax is set, the name must be one of its keys, compared
                // ignoring case as SetFilter builds it. SetFilter sets at most one of them, and
                // with neither set every name passes. Example: with the regex ^ID, the names ID
                // and Name give [ID], and Name is removed.
                ArrayList target = new ArrayList();

                for (int colIdx = source.Count, colNo = 0; colNo < colIdx; colNo++)
                {
                    string colName = (string)source[colNo];

                    if (gaw != null &&
                        !gaw.IsMatch(colName))
                    {
                        RemoveColumn(colName);
                        continue;
                    }

                    if (gax != null &&
                        !gax.Contains(colName))
                    {
                        RemoveColumn(colName);
                        continue;
                    }

                    // dynamic
                    target.Add(colName);
                }

                return (string[])target.ToArray(typeof(string));
            }

            /// <summary>
            /// Returns the names in source that are not keys of destination, keeping source order.
            /// Case handling follows destination's comparer, so against a table from
            /// GetExistingColumns the names [A, b, C] with key B give [A, C].
            /// </summary>
            protected string[] GetDifference(string[] source, Hashtable destination)
            {
                ArrayList diff = new ArrayList();

                for (int colIdx = source.Length, colNo = 0; colNo < colIdx; colNo++)
                {
                    string colName = (string)source[colNo];

                    if (!destination.Contains(colName))
                        diff.Add(colName);
                }

                return (string[])diff.ToArray(typeof(string));
            }

            /// <summary>
            /// Sets the type on the output column and copies the same five values to the external
            /// metadata column found through ExternalMetadataColumnID, keeping the two in step. The
            /// output column therefore needs a linked external column, as AddColumn creates.
            /// </summary>
            protected virtual void SetColumnType(IDTSOutput100 output, string colName, DataType dataType, int length, int precision, int scale, int codePage)
            {
                IDTSOutputColumn100 outputColumn = output.OutputColumnCollection[colName];

                outputColumn.SetDataTypeProperties(dataType, length, precision, scale, codePage);

                // Copy all meta data including type information
                IDTSExternalMetadataColumn100 externalColumn = output.ExternalMetadataColumnCollection.GetObjectByID(outputColumn.ExternalMetadataColumnID);

                externalColumn.DataType = dataType;
                externalColumn.Length = length;
                externalColumn.Precision = precision;
                externalColumn.Scale = scale;
                externalColumn.CodePage = codePage;
            }

            /// <summary>
            /// Creates the external metadata column first so its ID can be linked to the new output
            /// column. Row dispositions are set next. Every new column then starts as DT_WSTR with
            /// length 250, the same type and length that DynamicTableDifference.SetColumnType
            /// checks on its input columns before it forwards a type change upstream.
            /// </summary>
            protected virtual void AddColumn(IDTSOutput100 output, string colName)
            {
                IDTSExternalMetadataColumn100 externalColumn = output.ExternalMetadataColumnCollection.New();

                externalColumn.Name = colName;

                IDTSOutputColumn100 outputColumn = output.OutputColumnCollection.New();

                outputColumn.Name = colName;

                // Link output column to source column, this enables lineage information
                outputColumn.ExternalMetadataColumnID = externalColumn.ID;

                SetOutputColumnRowDisposition(outputColumn);

                SetColumnType(output, colName, DataType.DT_WSTR, 250, 0, 0, 0);

                OnColumnAdded(output.Name, outputColumn);
            }

            /// <summary>
            /// Removes the linked external metadata column only while that collection is in use, by
            /// ID when the column is linked and by name otherwise. The output column itself is then
            /// removed by its ID.
            /// </summary>
            protected virtual void RemoveColumn(IDTSOutput100 output, string colName)
            {
                IDTSOutputColumn100 outputColumn = output.OutputColumnCollection[colName];

                IDTSExternalMetadataColumnCollection100 externalColumns = output.ExternalMetadataColumnCollection;

                if (externalColumns.IsUsed)
                {
                    // What about name mapping?
                    if (0!=outputColumn.ExternalMetadataColumnID)
                        externalColumns.RemoveObjectByID(outputColumn.ExternalMetadataColumnID);
                    else
                        externalColumns.RemoveObjectByIndex(colName);
                }

                output.OutputColumnCollection.RemoveObjectByID(outputColumn.ID);
            }

            /// <summary>
            /// Does nothing when the Filter property is empty. Otherwise the FilterType property
            /// decides how the text is resolved into a value, and that value's runtime type decides
            /// whether gaw or gax is set. A null value, or a FilterType outside the three cases,
            /// leaves gaw and gax untouched, and FilterSource then keeps every column.
            /// </summary>
            void SetFilter()
            {
                object filterValue = null;

                string filterData = (string)GetProperty(Res.DataFlowTaskPlus.Filter);

                if (string.IsNullOrEmpty(filterData))
                    // No filter - no definition
                    return;

                switch ((FilterTypes)GetProperty(Res.DataFlowTaskPlus.FilterType))
                {
                    // The Filter text itself is used, and because it is a non-empty string it
                    // becomes the regex.
                    case FilterTypes.DirectInput:

                        filterValue = filterData;

                        break;

                    // Filter names a file connection. ReadAllLines gives a string array, so each
                    // line of that file becomes one allowed column name in the table branch below.
                    case FilterTypes.FileConnection:

                        // connection name
                        filterValue = File.ReadAllLines(GetFileConnection(filterData));

                        break;

                    // Filter names a variable. A non-empty string value becomes the regex, while
                    // other enumerables and ADO recordsets become name tables.
                    case FilterTypes.Variable:

                        // variable name
                        filterValue = GetVariable(filterData);

                        break;
                }

                if (filterValue == null)
                    // Some stupid configurations?
                    return;

                // The pattern matches case-insensitively and culture-invariantly, and with
                // Singleline a dot also matches newlines.
                if (filterValue is string && !string.IsNullOrEmpty((string)filterValue))
                {
                    // Regular expression
                    System.Text.RegularExpressions.RegexOptions options =
                      System.Text.RegularExpressions.RegexOptions.IgnoreCase
                      | System.Text.RegularExpressions.RegexOptions.Singleline
                      | System.Text.RegularExpressions.RegexOptions.CultureInvariant;

                    gaw = new System.Text.RegularExpressions.Regex((string)filterValue, options);
                    return;
                }

                // Reached by string arrays and other enumerables. Each element becomes a key with
                // a null value, and duplicates collapse into one key. Because string is
                // enumerable, an empty string value also lands here and yields an empty table.
                if (filterValue is IEnumerable)
                {
                    // From array
                    gax = new Hashtable(StringComparer.OrdinalIgnoreCase);

                    IEnumerator e = ((IEnumerable)filterValue).GetEnumerator();

                    while (e.MoveNext())
                        gax[e.Current] = null;

                    return;
                }

                // Reads only the first field of each row, converted with ToString. The recordset
                // is first moved to its first row unless it is empty (BOF and EOF both true), and
                // the COM reference is released after reading.
                if (filterValue is ADODB.Recordset)
                {
                    // From recordset
                    gax = new Hashtable(StringComparer.OrdinalIgnoreCase);

                    ADODB.Recordset adoRS = (ADODB.Recordset)filterValue;

                    if (!(adoRS.BOF && adoRS.EOF))
                        // Reposition to beginning
                        adoRS.MoveFirst();

                    while (!adoRS.EOF)
                    {
                        string name = adoRS.Fields[0].Value.ToString();

                        gax[name] = null;

                        adoRS.MoveNext();
                    }

                    System.Runtime.InteropServices.Marshal.ReleaseComObject(adoRS);
                }

                return;
            }

            /// <summary>
            /// Returns null rather than an empty array for an output ID that has no record. The
            /// DynamicColumns getter relies on this to decide whether to derive the list.
            /// </summary>
            protected string[] GetSourceColumns(int qout)
            {
                string[] columns = null;

                if (sourceColumnsMap.Contains(qout))
                    columns = (string[])sourceColumnsMap[qout];

                return columns;
            }
            /// <summary>
            /// Logs the count, output ID and joined names, then replaces any earlier record for
            /// that output. columns must not be null, because its Length is read for the log.
            /// </summary>
            protected void SetSourceColumns(int qout, string[] columns)
            {
                WriteLog(String.Format(Res.DataFlowTaskPlus.LogDynamicCols_3P, columns.Length, qout, String.Join(", ", columns)));
                sourceColumnsMap[qout] = columns;
            }
            /// <summary>
            /// Collects the column names as keys of a table that ignores case, suitable as the
            /// destination for GetDifference, and logs their count and names. Names that differ
            /// only in case count once.
            /// </summary>
            protected Hashtable GetExistingColumns(IDTSOutputColumnCollection100 columns)
            {
                Hashtable list = new Hashtable(StringComparer.OrdinalIgnoreCase);

                foreach (IDTSOutputColumn100 column in columns)
                    list[column.Name] = null;

                WriteLog(String.Format(Res.DataFlowTaskPlus.LogStaticCols_2P, list.Count, String.Join(", ", (string[])new ArrayList(list.Keys).ToArray(typeof(string)))));

                return list;
            }
            /// <summary>
            /// Explicit dispositions win when the component has the ErrorRowDisposition property;
            /// the truncation value is then read with no separate HasProperty check. Otherwise both
            /// dispositions follow the error output: redirect when it is attached, fail when it is
            /// detached, and left as they are when there is no error output.
            /// </summary>
            protected void SetOutputColumnRowDisposition(IDTSOutputColumn100 outputColumn)
            {
                // By default stupid user wants to fail
                outputColumn.ErrorOrTruncationOperation = Res.DataFlowTaskPlus.ErrorOrTruncationOperationConversion;

                if (HasProperty(Res.DataFlowTaskPlus.ErrorRowDisposition))
                {
                    outputColumn.ErrorRowDisposition = (DTSRowDisposition)GetProperty(Res.DataFlowTaskPlus.ErrorRowDisposition);
                    outputColumn.TruncationRowDisposition = (DTSRowDisposition)GetProperty(Res.DataFlowTaskPlus.TruncationRowDisposition);
                }
                else
                {
                    IDTSOutput100 errorOutput = GetErrorOutput();

                    if (errorOutput != null)
                    {
                        // If error output is attached we pass rows to this output
                        outputColumn.ErrorRowDisposition
                          = outputColumn.TruncationRowDisposition
                          = errorOutput.IsAttached
                          ? DTSRowDisposition.RD_RedirectRow
                          : DTSRowDisposition.RD_FailComponent;
                    }
                }
            }
        }
        #endregion DynamicSourceComponent

        #region DynamicComponents

        /// <summary>
        /// Dynamic transform that pairs each column name found on both its source input
        /// (InputPosition 0) and its change input (InputPosition 1), and adds a same-named column
        /// to every non-error output. Each pairing appends one entry to each of six array-valued
        /// custom properties, so a name's index in DynamicColumns locates its entries in all the
        /// others.
        /// </summary>
        internal sealed class DynamicTableDifference : DynamicTransformComponent
        {
            #region Consts

            /// <summary>
            /// Keys of the per-column configuration tables read by AddColumn and by CompareColumns.
            /// </summary>
            private static class Consts
            {
                public const string ConfigKeyOrder = "KeyOrder";
                public const string ConfigUpdateID = "UpdateID";
                public const string ConfigOption = "Option";
            }

            #endregion Consts

            public const string Clsid = "WelreRio.SqlServer.SSIS.TableDifference";

            /// <summary>
            /// Cache from column name to configuration table. It is loaded on the first
            /// GetColumnConfiguration call and then extended with defaults for columns that had no
            /// entry.
            /// </summary>
            Hashtable columnsConfigurationMap;

            public DynamicTableDifference(MainPipe dataFlow, IDTSConnections100 connections, IDTSVariableDispenser100 dispenser, IDTSComponentEvents100 events, IDTSLogging100 log, DynamicComponentProperties properties)
                : base(dataFlow, connections, dispenser, events, log, properties)
            {
            }

            /// <summary>
            /// Returns without calling RemoveThunk when there are no dynamic columns. Names that
            /// differ only in case are rejected, for example ID1 alongside id1 throws on id1,
            /// because later lookups ignore case. The names are then sorted with CompareColumns and
            /// added in that order, so the outputs and the parallel property arrays follow key
            /// order.
            /// </summary>
            public override void Setup()
            {
                ListColumns columns = GetDynamicColumns();

                if (columns.Count == 0)
                    return;

                RemoveThunk();

                // Check for cases like ID1 and id1
                int count = columns.Count;
                ArrayList columnNames = new ArrayList();
                HashSet<string> seen = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
                for (int idx = 0; idx < count; idx++)
                {
                    IDTSOutputColumn100 outputColumn = columns[idx];
                    if (!seen.Add(outputColumn.Name))
                        throw new Exception(string.Format(Res.DataFlowTaskPlus.CaseANamingSensitive_1P, outputColumn.Name));
                    columnNames.Add(outputColumn.Name);
                }

                // Sort columns for better experience
                columnNames.Sort(new CompareColumns(delegate(string colName) { return GetColumnConfiguration(colName); }));

                // Add columns in proper order
                for (int colIdx = count, colNo = 0; colNo < colIdx; colNo++)
                {
                    string colName = (string)columnNames[colNo];
                    AddColumn(colName);
                }
            }

            /// <summary>
            /// The base result is discarded. True means only that the first input had no input
            /// columns and AddColumn was called with PropInputName. That call adds nothing unless
            /// both inputs expose a dynamic column of that name.
            /// </summary>
            public override bool SetupThunk()
            {
                bool thunk = false;

                base.SetupThunk();

                // Normally we should check only for CustomPropertyCollection/ExpectedColumns/ExpectColumn
                // Unfortunately we are not able to check for column type, because it is lost by editing in designer.
                if (ComponentMetaData.InputCollection[0].InputColumnCollection.Count == 0)
                {
                    thunk = true;
                    // add column and set its type
                    AddColumn(Res.DataFlowTaskPlus.PropInputName);
                }
                return thunk;
            }

            /// <summary>
            /// Removes every dynamic column through RemoveColumn, which drops the input columns,
            /// the parallel property entries and the output columns together.
            /// </summary>
            protected override void Restore()
            {
                ListColumns columns = GetDynamicColumns();

                if (columns.Count == 0)
                    return;

                for (int idx = columns.Count, i = 0; i < idx; i++)
                {
                    IDTSOutputColumn100 column = columns[i];
                    RemoveColumn(column.Name);
                }
            }
            #region Implementation

            /// <summary>
            /// Sets the new type on the same-named column of each non-error output. For the
            /// matching column on each input, the change is forwarded upstream through the
            /// DynamicComponent held in that column's first custom property, but only while that
            /// column still has DT_WSTR with length 250.
            /// </summary>
            public override void SetColumnType(string colName, DataType dataType, int length, int precision, int scale, int codePage)
            {
                // If columns change their type propagate it in new columns
                IDTSOutput100[] outputs;

                outputs = GetNonErrorOutputs();

                foreach (IDTSOutput100 output in outputs)
                    output.OutputColumnCollection[colName].SetDataTypeProperties(dataType, length, precision, scale, codePage);

                // copy type information stored in dynamic custom properties

                IDTSInput100 sourceInput = GetSourceInput();

                IDTSOutputColumn100 scaleColumn = GetDynamicColumns(sourceInput.ID).Get(colName);

                if (scaleColumn.DataType == DataType.DT_WSTR && scaleColumn.Length == 250)
                    ((DynamicComponent)scaleColumn.CustomPropertyCollection[0].Value).SetColumnType(colName, dataType, length, precision, scale, codePage);

                IDTSInput100 changeInput = GetChangeInput();

                IDTSOutputColumn100 changeColumn = GetDynamicColumns(changeInput.ID).Get(colName);

                if (changeColumn.DataType == DataType.DT_WSTR && changeColumn.Length == 250)
                    ((DynamicComponent)changeColumn.CustomPropertyCollection[0].Value).SetColumnType(colName, dataType, length, precision, scale, codePage);
            }

            // To add new column to dynamic component, the ideal case is to add it 
            // at the end, but we need consistency between edit and design time. 
            // Columns could be added in random order at edit time.
            public override void AddColumn(string colName)
            {
                // Adds nothing unless both inputs have a dynamic column of this name, and both
                // input columns are then marked read-only. Key order and update ID come from the
                // column configuration and default to 0. The option always comes from the
                // configuration.
                IDTSInput100 scaleInput = GetSourceInput();

                IDTSOutputColumn100 scaleColumn = GetDynamicColumns(scaleInput.ID).Find(colName);

                IDTSInput100 changeInput = GetChangeInput();

                IDTSOutputColumn100 changeColumn = GetDynamicColumns(changeInput.ID).Find(colName);

                if (scaleColumn == null || changeColumn == null)
                    // We need all inputs to be presented to find column properties
                    return;

                // Link dynamic columns to dynamic inputs
                UseDynamicColumn(scaleColumn, scaleInput, DTSUsageType.UT_READONLY);

                UseDynamicColumn(changeColumn, changeInput, DTSUsageType.UT_READONLY);

                Hashtable configuration = GetColumnConfiguration(colName);

                // By default we want to sort all columns that are not part of the key
                int sortKeyPosition = 0;
                if (configuration.Contains(Consts.ConfigKeyOrder))
                    sortKeyPosition = System.Convert.ToInt32(configuration[Consts.ConfigKeyOrder]);

                // By default we should use "All columns"
                int updateID = 0;
                if (configuration.Contains(Consts.ConfigUpdateID))
                    updateID = System.Convert.ToInt32(configuration[Consts.ConfigUpdateID]);

                int option = System.Convert.ToInt32(GetConfiguration(configuration, Consts.ConfigOption));

                // Output names are upper-cased before the predicate runs, so the match against
                // "SortOutput" ignores case.
                IDTSOutput100[] outputs = GetPreNoneErrorOutputs(delegate(string name) { return name.Equals("SortOutput", StringComparison.OrdinalIgnoreCase); });

                // Example: a column with KeyOrder 0 and UpdateID 0, with an output whose checked
                // property reads SortOutput in any case and whose UpdateID is 3, takes UpdateID 3,
                // and the cached configuration keeps it for the comparer.
                if (sortKeyPosition == 0 && updateID == 0 && outputs.Length > 0)
                {
                    // we should select with who sort with
                    updateID = (int)outputs[0].CustomPropertyCollection["UpdateID"].Value;
                    configuration[Consts.ConfigUpdateID] = updateID;
                }

                // typeID is the index of the new entry. It matches the column's index in all six
                // arrays as long as they had equal lengths beforehand.
                int typeID = AppendCustomProperty("GetInputID", scaleColumn.ID);

                AppendCustomProperty("SetInputID", changeColumn.ID);

                AppendCustomProperty("GetUpdateID", sortKeyPosition);

                AppendCustomProperty("GetSortKeyPosition", updateID);

                AppendCustomProperty("GetOption", option);

                AppendCustomProperty("DynamicColumns", colName);

                foreach (IDTSOutput100 output in GetNonErrorOutputs())
                {
                    ListColumns list = (ListColumns)base.DynamicColumns[output.ID];

                    // Avoid null pointer
                    if (list == null)
                    {
                        // An output with no list yet gets a new one registered under its ID, so
                        // later columns append to that same list.
                        list = new ListColumns();
                        base.DynamicColumns[output.ID] = list;
                    }

                    IDTSOutputColumn100 outputColumn = output.OutputColumnCollection.New();

                    outputColumn.Name = colName;

                    // The new output column copies the source input column's current type. A later
                    // SetColumnType call updates it on every non-error output.
                    outputColumn.SetDataTypeProperties(scaleColumn.DataType, scaleColumn.Length, scaleColumn.Precision, scaleColumn.Scale, scaleColumn.CodePage);

                    list.Add(outputColumn);

                    IDTSCustomProperty100 property = outputColumn.CustomPropertyCollection.New();

                    property.Name = "TypeID";

                    property.Value = typeID;

                    OnColumnAdded(output.Name, outputColumn);
                }

                WriteLog(String.Format(Res.DataFlowTaskPlus.LogDynamicTblDiffCol_6P, colName, scaleColumn.ID, changeColumn.ID, sortKeyPosition, updateID, option));
            }

            /// <summary>
            /// Finds the column's index in the DynamicColumns array, ignoring case, and returns at
            /// once when the name is absent. That index selects the lineage IDs in GetInputID and
            /// SetInputID, whose input columns are removed from the source and change inputs. The
            /// entry at that index is then removed from all six arrays, keeping them parallel, and
            /// finally the same-named column is removed from each non-error output.
            /// </summary>
            public override void RemoveColumn(string colName)
            {
                // the point here is to find scale input and use its TypeID property to determine what has been added

                // We need this stupid anonymous delegate just to bypass C# 2.0 have no lambda expressions

                string colName2 = colName;

                int pos = Array.FindIndex((string[])ComponentMetaData.CustomPropertyCollection["DynamicColumns"].Value, delegate(string name) { return name.Equals(colName2, StringComparison.OrdinalIgnoreCase); });

                if (pos == -1)
                    // No such column - performace
                    return;

                // Remove inputs

                IDTSInput100 scaleInput = GetSourceInput();

                int[] colIDs1 = (int[])ComponentMetaData.CustomPropertyCollection["GetInputID"].Value;

                // The stored value is the lineage ID; the input column found by it supplies the ID
                // that RemoveObjectByID needs.
                scaleInput.InputColumnCollection.RemoveObjectByID(scaleInput.InputColumnCollection.GetInputColumnByLineageID(colIDs1[pos]).ID);

                IDTSInput100 changeInput = GetChangeInput();

                int[] colIDs2 = (int[])ComponentMetaData.CustomPropertyCollection["SetInputID"].Value;

                changeInput.InputColumnCollection.RemoveObjectByID(changeInput.InputColumnCollection.GetInputColumnByLineageID(colIDs2[pos]).ID);

                // cleanup metadata
                RemoveCustomProperty("GetInputID", pos);

                RemoveCustomProperty("SetInputID", pos);

                RemoveCustomProperty("GetUpdateID", pos);

                RemoveCustomProperty("GetSortKeyPosition", pos);

                RemoveCustomProperty("GetOption", pos);

                RemoveCustomProperty("DynamicColumns", pos);

                // Remove output columns

                foreach (IDTSOutput100 output in GetNonErrorOutputs())
                    output.OutputColumnCollection.RemoveObjectByIndex(colName);
            }

            /// <summary>
            /// Returns the first input whose InputPosition custom property reads 0, or null when
            /// none does.
            /// </summary>
            IDTSInput100 GetSourceInput()
            {
                IDTSInput100 input = null;

                foreach (IDTSInput100 _input in ComponentMetaData.InputCollection)
                {
                    if (_input.CustomPropertyCollection[Microsoft.SqlServer.Dts.Runtime.Res.InputPosition].Value.ToString().Equals("0", StringComparison.OrdinalIgnoreCase))
                    {
                        input = _input;
                        break;
                    }
                }

                return input;
            }

            /// <summary>
            /// Same search as GetSourceInput, for the input whose InputPosition reads 1.
            /// </summary>
            IDTSInput100 GetChangeInput()
            {
                IDTSInput100 input = null;

                foreach (IDTSInput100 _input in ComponentMetaData.InputCollection)
                {
                    if (_input.CustomPropertyCollection[Microsoft.SqlServer.Dts.Runtime.Res.InputPosition].Value.ToString().Equals("1", StringComparison.OrdinalIgnoreCase))
                    {
                        input = _input;
                        break;
                    }
                }

                return input;
            }

            /// <summary>
            /// Returns, in collection order, the outputs whose custom property named by
            /// Res.ErrorOutputName passes filter after the value is upper-cased with the current
            /// culture. That property's Value is read with no null check.
            /// </summary>
            IDTSOutput100[] GetPreNoneErrorOutputs(Predicate<string> filter)
            {
                ArrayList outputs = new ArrayList();

                foreach (IDTSOutput100 output in ComponentMetaData.OutputCollection)
                {
                    IDTSCustomProperty100 property = output.CustomPropertyCollection[Microsoft.SqlServer.Dts.Runtime.Res.ErrorOutputName];

                    if (filter(property.Value.ToString().ToUpper()))
                        outputs.Add(output);
                }

                return (IDTSOutput100[])outputs.ToArray(typeof(IDTSOutput100));
            }

            /// <summary>
            /// On first use the stored configuration is loaded. Any column without an entry then
            /// gets a default: UpdateID 0, KeyOrder from its dynamic column's SortKeyPosition, and
            /// Option 0 for key columns or 1 otherwise. Example: SortKeyPosition 2 gives KeyOrder
            /// 2, UpdateID 0 and Option 0. Defaults are cached, so the comparer and AddColumn see
            /// the same table.
            /// </summary>
            Hashtable GetColumnConfiguration(string colName)
            {
                // Read it only once - performance and defaults
                if (columnsConfigurationMap == null)
                    columnsConfigurationMap = GetColumnConfiguration();

                if (!columnsConfigurationMap.Contains(colName))
                {
                    Hashtable configuration = new Hashtable(StringComparer.OrdinalIgnoreCase);

                    configuration[Consts.ConfigUpdateID] = 0;

                    IDTSOutputColumn100 column = GetDynamicColumns().Get(colName);

                    configuration[Consts.ConfigKeyOrder] = column.SortKeyPosition;

                    configuration[Consts.ConfigOption] = (column.SortKeyPosition > 0) ? 0 : 1;

                    columnsConfigurationMap[colName] = configuration;

                    WriteLog(String.Format(Res.DataFlowTaskPlus.LogDefaultColumnConfig_1P, colName));
                }

                return (Hashtable)columnsConfigurationMap[colName];
            }

            /// <summary>
            /// Copies the property's current array, appends value and writes back a new array typed
            /// by value's runtime type, then returns the new element's index. An int appended to an
            /// int array therefore keeps it an int[].
            /// </summary>
            int AppendCustomProperty(string name, object value)
            {
                ArrayList metadata = new ArrayList((ICollection)ComponentMetaData.CustomPropertyCollection[name].Value);

                int pos = metadata.Add(value);

                ComponentMetaData.CustomPropertyCollection[name].Value = metadata.ToArray(value.GetType());

                return pos;
            }

            /// <summary>
            /// Takes the element type from the first element before removing, so the written-back
            /// array keeps its type even when it becomes empty. The array must not be empty
            /// beforehand.
            /// </summary>
            void RemoveCustomProperty(string name, int pos)
            {
                ArrayList metadata = new ArrayList((ICollection)ComponentMetaData.CustomPropertyCollection[name].Value);

                Type type = metadata[0].GetType();

                metadata.RemoveAt(pos);

                ComponentMetaData.CustomPropertyCollection[name].Value = metadata.ToArray(type);
            }

            /// <summary>
            /// Keeps the outputs whose upper-cased property value differs from Res.ErrorOutputName.
            /// </summary>
            IDTSOutput100[] GetNonErrorOutputs()
            {
                return GetPreNoneErrorOutputs(delegate(string name) { return name != Microsoft.SqlServer.Dts.Runtime.Res.ErrorOutputName; });
            }

            #region CompareColumns class

            /// <summary>
            /// Orders names for Setup. Key columns (KeyOrder other than 0) come first, in ascending
            /// key order, then columns with KeyOrder 0. Within equal key order, nonzero UpdateIDs
            /// come first in ascending order, then UpdateID 0, and remaining ties use
            /// case-insensitive name order. Example: A (key 1), B (key 0, update 2), C (key 0,
            /// update 0) sorts as A, B, C.
            /// </summary>
            class CompareColumns : IComparer
            {
                public delegate Hashtable GetConfig(string colName);
                /// <summary>
                /// Supplies the configuration table for a column name. In Setup it is
                /// GetColumnConfiguration, so the comparer sees cached defaults.
                /// </summary>
                GetConfig getConfig;

                public CompareColumns(GetConfig method)
                {
                    getConfig = method;
                }
                #region IComparer Members
                // Standard clustered index issue, order and unique
                public int Compare(object x, object y)
                {
                    Hashtable xconfig = getConfig((string)x);

                    int xKeyOrder = System.Convert.ToInt32(xconfig[Consts.ConfigKeyOrder]);

                    int xUpdateID = System.Convert.ToInt32(xconfig[Consts.ConfigUpdateID]);

                    Hashtable yconfig = getConfig((string)y);

                    int yKeyOrder = System.Convert.ToInt32(yconfig[Consts.ConfigKeyOrder]);

                    int yUpdateID = System.Convert.ToInt32(yconfig[Consts.ConfigUpdateID]);

                    if (xKeyOrder == yKeyOrder)
                    {
                        if (xUpdateID == yUpdateID)
                            return string.Compare((string)x, (string)y, true);
                        else if (yUpdateID == 0)
                            return -1;
                        else if (xUpdateID == 0)
                            return 1;
                        else
                            return xUpdateID.CompareTo(yUpdateID);
                    }
                    else
                    {
                        if (yKeyOrder == 0)
                            return -1;
                        else if (xKeyOrder == 0)
                            return 1;
                        else
                            return xKeyOrder.CompareTo(yKeyOrder);
                    }
                }
                #endregion
            }
            #endregion CompareColumns class

            #endregion Implementation
        }

        internal sealed partial class DynamicTemplate : DynamicTransformComponent
        {
            public const string Clsid = "WelreRio.SqlServer.SSIS.Template";

            /// <summary>
            /// Configuration entries loaded in Setup. Each table is read for its Name and Template
            /// values.
            /// </summary>
            Hashtable[] templates;

            public DynamicTemplate(MainPipe dataFlow, IDTSConnections100 connections, IDTSVariableDispenser100 dispenser, IDTSComponentEvents100 events, IDTSLogging100 log, DynamicComponentProperties properties)
                : base(dataFlow, connections, dispenser, events, log, properties)
            {
            }

            /// <summary>
            /// Does nothing when there are no dynamic columns. Each template's text goes through
            /// Regex.Unescape, so escapes such as \t become real characters. A same-named input
            /// column is reused as read-write and given the template, while an unknown name gets a
            /// new output column of type DT_WSTR, length 1024, registered in the output's dynamic
            /// list. ReinitializeMetadata runs once, after every template has been handled.
            /// </summary>
            public override void Setup()
            {
                ListColumns columns = GetDynamicColumns();

                if (columns.Count == 0)
                    return;

                // Remove design time thunk
                RemoveThunk();

                templates = GetConfiguration("Templates");

                // This component as transformation has one input and one output
                IDTSInput100 input = GetInput();

                IDTSOutput100 output = GetOutput();

                ListColumns dynamicColumns = (ListColumns)base.DynamicColumns[output.ID];

                // Avoid null pointer
                if (dynamicColumns == null)
                {
                    dynamicColumns = new ListColumns();
                    base.DynamicColumns[output.ID] = dynamicColumns;
                }

                foreach (Hashtable entry in templates)
                {
                    string name = (string)GetConfiguration(entry, "Name");
                    string temp = System.Text.RegularExpressions.Regex.Unescape((string)GetConfiguration(entry, "Template"));

                    IDTSOutputColumn100 column = columns.Find(name);
                    if (column != null)
                    {
                        // The Template property is attached to the column object that
                        // UseDynamicColumn returns.
                        IDTSCustomProperty100 property = UseDynamicColumn(column, input, DTSUsageType.UT_READWRITE).CustomPropertyCollection.New();
                        property.Name = "Template";
                        property.Value = temp;
                    }
                    else
                    {
                        IDTSOutputColumn100 newColumn = output.OutputColumnCollection.New();

                        newColumn.Name = name;
                        newColumn.SetDataTypeProperties(DataType.DT_WSTR, 1024, 0, 0, 0);

                        // Add column to collections
                        dynamicColumns.Add(newColumn);

                        IDTSCustomProperty100 property = newColumn.CustomPropertyCollection.New();
                        property.Name = "Template";
                        property.Value = temp;

                        OnColumnAdded(output.Name, newColumn);
                    }
                }

                // refill dynamic columns
                ReinitializeMetadata();
            }

            /// <summary>
            /// Adds no column and always reports false.
            /// </summary>
            public override bool SetupThunk()
            {
                return false;
            }
        }

        #endregion DynamicComponents
    }
}
