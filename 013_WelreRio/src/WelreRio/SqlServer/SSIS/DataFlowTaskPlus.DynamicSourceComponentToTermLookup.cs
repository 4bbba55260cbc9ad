/*
 * Builds and tears down SSIS pipeline metadata for components whose columns are only known at run
 * time. The source base class turns a Filter property into either a column-name regex or a
 * case-insensitive name set, keeps a per-output list of source column names, and adds, retypes or
 * removes output columns while keeping their external metadata columns in step.
 * DynamicTableDifference pairs same-named dynamic columns from its left and right inputs, sorts
 * them by configured key order and update ID, and records each pair in parallel array properties
 * whose shared index is stamped on each non-error output column. DynamicTemplate and
 * DynamicTermExtraction apply settings taken from package variables in Setup and undo them in
 * Restore, which relies on state Setup saved. A placeholder thunk column keeps an input from
 * having zero columns until real dynamic columns exist and RemoveThunk drops it.
 */
namespace WelreRio.SqlServer.SSIS
{
    using System;
    using System.Collections;
    using System.IO;
    using System.Runtime.InteropServices;
    using System.Text.RegularExpressions;
    using Dts = Microsoft.SqlServer.Dts.Runtime.Wrapper;
    using Pipeline = Microsoft.SqlServer.Dts.Pipeline.Wrapper;
    using ADODB;

    public partial class DataFlowTaskPlus
    {
        internal abstract partial class DynamicSourceComponent : DynamicComponent
        {
            /// <summary>
            /// Selects how ReadColumnFilter interprets the Filter property text: DirectInput uses
            /// the text itself as a regular expression, FileConnection treats it as the name of a
            /// file connection whose lines are column names, and Variable treats it as a variable
            /// name whose value may be a string, a collection or an ADO Recordset.
            /// </summary>
            public enum FilterTypes
            {
                DirectInput = 0,
                FileConnection = 1,
                Variable = 2
            }

            #region Constants

            /// <summary>
            /// Names of component custom properties looked up through GetProperty and HasProperty
            /// in this class.
            /// </summary>
            public static class Consts
            {
                public const string FilterType = "FilterType";
                public const string Filter = "Filter";

                public const string ErrorRowDisposition = "ErrorRowDisposition";
                public const string TruncationRowDisposition = "TruncationRowDisposition";

                // the Data Flow Source property that holds the source itself (DataFlowSource sets it to this)
                public const string DestinationProperty = DataFlowSource.Consts.SourceRef;
            }

            #endregion

            /// <summary>
            /// Set new type to column, override to change the behaviour.
            /// </summary>
            protected virtual void SetColumnType(Pipeline.IDTSOutput100 output, string colName, Dts.DataType type,
                                                 int length, int precision, int scale, int codepage)
            {
                // The column is looked up by name, so colName is expected to name an existing
                // output column. The external metadata column linked through
                // ExternalMetadataColumnID then receives the same type, length, precision, scale
                // and code page, so both descriptions of the column agree.
                Pipeline.IDTSOutputColumn100 outputCol = output.OutputColumnCollection[colName];
                outputCol.SetDataTypeProperties(type, length, precision, scale, codepage);

                Pipeline.IDTSExternalMetadataColumn100 externalCol = output.ExternalMetadataColumnCollection.GetObjectByID(outputCol.ExternalMetadataColumnID);
                externalCol.DataType = type;
                externalCol.Length = length;
                externalCol.Precision = precision;
                externalCol.Scale = scale;
                externalCol.CodePage = codepage;
            }

            /// <summary>
            /// Adds a new column, override to change the behaviour.
            /// </summary>
            protected virtual void AddColumn(Pipeline.IDTSOutput100 output, string colName)
            {
                // Create new external column.
                Pipeline.IDTSExternalMetadataColumn100 externalColumn = output.ExternalMetadataColumnCollection.New();
                // The external column is created first so that its ID exists when the new output
                // column is linked to it.
                externalColumn.Name = colName;

                // Create new output column.
                Pipeline.IDTSOutputColumn100 outputColumn = output.OutputColumnCollection.New();
                outputColumn.Name = colName;
                outputColumn.ExternalMetadataColumnID = externalColumn.ID;
                SetOutputColumnRowDisposition(outputColumn);

                // By default we add unicode string with size 250.
                SetColumnType(output, colName, Dts.DataType.DT_WSTR, DynamicComponent.Consts.DefaultColumnLen, 0, 0, 0);
                // Raised only after the type is applied, so listeners see the column with its
                // final DT_WSTR type and default length.
                OnColumnAdded(output.Name, outputColumn);
            }

            /// <summary>
            /// Removes a column, override to change the behaviour.
            /// </summary>
            protected virtual void RemoveColumn(Pipeline.IDTSOutput100 output, string colName)
            {
                // The output column is read before anything is removed because its
                // ExternalMetadataColumnID is needed to find the matching external column.
                Pipeline.IDTSOutputColumn100 outputColumn = output.OutputColumnCollection[colName];
                Pipeline.IDTSExternalMetadataColumnCollection100 externalColumns = output.ExternalMetadataColumnCollection;

                // External metadata is only touched when the output uses it; a zero link ID means
                // no external column was linked by ID, so removal falls back to the external
                // column with the same name.
                if (externalColumns.IsUsed)
                    if (outputColumn.ExternalMetadataColumnID != 0)
                        externalColumns.RemoveObjectByID(outputColumn.ExternalMetadataColumnID);
                    else
                        externalColumns.RemoveObjectByIndex(colName);

                // The output column goes last, by the ID read above, after its external partner is
                // gone.
                output.OutputColumnCollection.RemoveObjectByID(outputColumn.ID);
            }

            /// <summary>
            /// Sets either m_inRegEx, for a single string, or m_columns, for a list of names,
            /// depending on what the filter resolves to; the other field is not touched, so a value
            /// from an earlier call may remain.
            /// </summary>
            private void ReadColumnFilter()
            {
                object filter = null;

                string filterText = (string)GetProperty(Consts.Filter);
                // An empty or missing filter returns before anything is assigned, leaving m_inRegEx and
                // m_columns as they were.
                if (String.IsNullOrEmpty(filterText))
                    return;

                // The FilterType property is cast to FilterTypes; a value outside the three cases
                // leaves filter null and the method returns below without changing anything.
                switch ((FilterTypes)GetProperty(Consts.FilterType))
                {
                    case FilterTypes.DirectInput:
                        filter = filterText;
                        break;

                    case FilterTypes.FileConnection:
                        // ReadAllLines yields a string array with one column name per line, which
                        // the IEnumerable branch below turns into the name set. The result of
                        // GetFileConnection is used as the file path.
                        filter = File.ReadAllLines(GetFileConnection(filterText));
                        break;

                    case FilterTypes.Variable:
                        // The variable's value can be of any type; a non-empty string becomes a
                        // regex, a collection or a Recordset becomes a name set, and any other
                        // type of value leaves both fields unchanged.
                        filter = GetVariable(filterText);
                        break;
                }

                if (filter == null)
                    return;

                // A string is itself an IEnumerable of characters, so it must be tested before the
                // IEnumerable branch or its individual characters would become column names.
                string s = filter as string;
                if (s != null && !String.IsNullOrEmpty(s))
                {
                    // IgnoreCase matches column names regardless of case, Singleline lets '.' also
                    // match a newline, and CultureInvariant keeps case folding independent of the
                    // current culture.
                    m_inRegEx = new Regex(s, 
						RegexOptions.IgnoreCase | 
						RegexOptions.Singleline |
						RegexOptions.CultureInvariant);
                }
                else if (filter is IEnumerable) {
                    // The Hashtable is used as a set: keys are the names and values are null, and
                    // the ordinal ignore-case comparer makes "Name" and "NAME" a single entry.
                    m_columns = new Hashtable(StringComparer.OrdinalIgnoreCase);

                    IEnumerator enumerator = ((IEnumerable)filter).GetEnumerator();
                    while (enumerator.MoveNext())
                    {
                        // Each element is used as a key as it is; a repeated name simply
                        // overwrites the same entry, so duplicates cause no error.
                        m_columns[enumerator.Current] = null;
                    }
                }
                else if (filter is Recordset)
                {
                    m_columns = new Hashtable(StringComparer.OrdinalIgnoreCase);

                    Recordset rs = (Recordset)filter;
                    // A recordset with rows is not at both BOF and EOF, so it is rewound to its
                    // first row in case it was read before; an empty one has both flags set, is
                    // left alone, and the loop below does not run.
                    if (!rs.BOF || !rs.EOF)
                        rs.MoveFirst();

                    while (!rs.EOF)
                    {
                        // Only the first field of each row is read and converted to a string, so a
                        // one-column recordset of names is what this branch consumes.
                        string col = Convert.ToString(rs.Fields[0].Value);
                        m_columns[col] = null;
                        rs.MoveNext();
                    }
                }
            }

            /// <summary>
            /// Returns null, not an empty array, when no list has been stored for outputID.
            /// </summary>
            protected string[] GetSourceColumns(int outputID)
            {
                string[] columns = null;

                if (m_sourceColumns.Contains(outputID))
                    columns = (string[])m_sourceColumns[outputID];

                return columns;
            }

            protected void SetSourceColumns(int outputID, string[] columns)
            {
                // columns must not be null, since its Length is read for the log message before it
                // is stored. A second call for the same outputID replaces the earlier list.
                WriteLog(String.Format(Res.DataFlowTaskPlus.LogDynamicCols_3P, columns.Length, outputID, String.Join(", ", columns)));
                m_sourceColumns[outputID] = columns;
            }

            /// <summary>
            /// Collects the current output column names into a case-insensitive set with null
            /// values, logs the count and the names, and returns the set for membership checks.
            /// </summary>
            protected Hashtable GetExistingColumns(Pipeline.IDTSOutputColumnCollection100 outputColumns)
            {
                Hashtable existing = new Hashtable(StringComparer.OrdinalIgnoreCase);

                foreach (Pipeline.IDTSOutputColumn100 outputColumn in outputColumns)
                    existing[outputColumn.Name] = null;

                WriteLog(String.Format(Res.DataFlowTaskPlus.LogStaticCols_2P, existing.Count,
                                       String.Join(", ", (string[])new ArrayList(existing.Keys).ToArray(typeof(string)))));
                return existing;
            }

            protected void SetOutputColumnRowDisposition(Pipeline.IDTSOutputColumn100 outputColumn)
            {
                // The error/truncation operation text is set in every case, before either
                // disposition is chosen.
                outputColumn.ErrorOrTruncationOperation = Res.DataFlowTaskPlus.ErrorOrTruncationOperationConversion;

                // When the component has an ErrorRowDisposition property, both dispositions come
                // from properties and the error output is not consulted; TruncationRowDisposition
                // is read from its own property in that case.
                if (HasProperty(Consts.ErrorRowDisposition))
                {
                    outputColumn.ErrorRowDisposition = (Pipeline.DTSRowDisposition)GetProperty(Consts.ErrorRowDisposition);
                    outputColumn.TruncationRowDisposition = (Pipeline.DTSRowDisposition)GetProperty(Consts.TruncationRowDisposition);
                    return;
                }

                // Without explicit configuration, follow the error output attachment.
                Pipeline.IDTSOutput100 errorOutput = GetErrorOutput();
                // Example: an attached error output gives RD_RedirectRow for both dispositions, a
                // detached one gives RD_FailComponent, and with no error output at all the
                // column's dispositions stay as they were.
                if (errorOutput != null)
                {
                    outputColumn.ErrorRowDisposition = outputColumn.TruncationRowDisposition =
                        errorOutput.IsAttached ? Pipeline.DTSRowDisposition.RD_RedirectRow : Pipeline.DTSRowDisposition.RD_FailComponent;
                }
            }
        }

        /// <summary>
        /// Transform that compares a left and a right input column by column. For each dynamic
        /// column the component keeps six parallel array properties (left source ID, right source
        /// ID, key order, update ID, option and name); one array index identifies one column, and
        /// that index is written to each non-error output column as PropertyIndex.
        /// </summary>
        internal sealed class DynamicTableDifference : DynamicTransformComponent
        {
            #region Constants

            public const string Clsid = "WelreRio.SqlServer.SSIS.TableDifference";

            private static class Consts
            {
                public const string ConfigKeyOrder = "KeyOrder";
                public const string ConfigUpdateID = "UpdateID";
                public const string ConfigOption = "Option";
            }

            #endregion

            /// <summary>
            /// Per-column settings keyed by column name, loaded on first use by GetColumnConfig and
            /// then extended with defaults for columns that have no entry.
            /// </summary>
            private Hashtable dynamicColumnsConfig;

            public DynamicTableDifference(Pipeline.MainPipe host, Dts.IDTSConnections100 connections,
                                          Dts.IDTSVariableDispenser100 variables, Dts.IDTSComponentEvents100 events,
                                          Dts.IDTSLogging100 log, DynamicComponentProperties properties)
                : base(host, connections, variables, events, log, properties) { }

            public override void Setup()
            {
                // Nothing changes when there are no dynamic columns, so the thunk column stays in
                // place.
                DynamicComponent.ListColumns columns = GetDynamicColumns();
                if (columns.Count == 0)
                    return;

                // Once dynamic column are added, it is safe to remove the thunk column.
                RemoveThunk();

                int count = columns.Count;
                ArrayList nameList = new ArrayList();
                for (int n = 0; n < count; n++)
                {
                    Pipeline.IDTSOutputColumn100 dynamicColumn = columns[n];

                    // Check for duplicates, since we do not remove and add columns on destination, it is imporant to catch them early and avoid bugs.
                    foreach (string name in nameList)
                    {
                        // Names are compared ignoring case, so "Amount" and "AMOUNT" count as
                        // duplicates and Setup throws before any column is added.
                        if (name.Equals(dynamicColumn.Name, StringComparison.OrdinalIgnoreCase))
                            throw new Exception(String.Format(PlusResources.DynamicTableDifference_DuplicateColumns, dynamicColumn.Name));
                    }
                    nameList.Add(dynamicColumn.Name);
                }

                // Sorting before adding fixes the order in which AddColumn appends to the parallel
                // arrays, so a column's index in them follows its key order and update ID.
                var comparer = new CompareColumns(GetColumnConfig);
                nameList.Sort(comparer);

                // AddColumn returns without storing anything when a name is missing from either
                // input, so a sorted name does not necessarily receive an index.
                for (int n = 0; n < count; n++)
                    AddColumn((string)nameList[n]);
            }

            /// <summary>
            /// Returns true only when the first input had no columns and the placeholder column was
            /// added.
            /// </summary>
            public override bool SetupThunk()
            {
                bool thunkUsed = false;

                base.SetupThunk();

                // Only InputCollection[0] is checked here.
                if (ComponentMetaData.InputCollection[0].InputColumnCollection.Count == 0)
                {
                    // Once the input metadata is decremented to zero columns, IS yields and error during 'validation' stage. To avoid this, we 
                    // use a thunk column, that does not participate in the logic. This column should not depend in user config or output expectations.
                    //
                    thunkUsed = true;
                    AddColumn(PlusResources.ThunkColumn);
                }

                return thunkUsed;
            }

            protected override void Restore()
            {
                DynamicComponent.ListColumns columns = GetDynamicColumns();
                if (columns.Count == 0)
                    return;

                // The count is taken once before the loop. RemoveColumn returns early for names
                // not in the stored name list, so the thunk or stale columns pass through without
                // error.
                for (int n = columns.Count, m = 0; m < n; m++)
                {
                    Pipeline.IDTSOutputColumn100 dynamicColumn = columns[m];
                    RemoveColumn(dynamicColumn.Name);
                }
            }

            #region IDynamicComponent Members

            /// <summary>
            /// Retypes the named column on each non-error output, then passes the change upstream
            /// to the left and right sources through the component object stored on their columns.
            /// </summary>
            public override void SetColumnType(string colName, Dts.DataType type, int length, int precision, int scale, int codepage)
            {
                foreach (Pipeline.IDTSOutput100 output in GetOutputGroups())
                {
                    Pipeline.IDTSOutputColumn100 outputColumn = output.OutputColumnCollection[colName];
                    outputColumn.SetDataTypeProperties(type, length, precision, scale, codepage);
                }

                // CHANGING COLUMN TYPE FOR LEFT SOURCE
                // ------------------------------------
                Pipeline.IDTSInput100 input1 = FindInputGroup(LeftSource);
                Pipeline.IDTSOutputColumn100 lColumn = GetDynamicColumns(input1.ID).Get(colName);
                // Upstream is retyped only while its column still has the default DT_WSTR type and
                // default length; a source column already given another type is left as it is. Get
                // is used here, so the column is expected to exist on both inputs.
                if (lColumn.DataType == Dts.DataType.DT_WSTR && lColumn.Length == DynamicComponent.Consts.DefaultColumnLen) {
                    // Get dynamic component for given column. Note that this operation is transferable.
                    Pipeline.IDTSCustomProperty100 lProperty = lColumn.CustomPropertyCollection[PropertyTransferableComponent];
                    DynamicComponent ldc = (DynamicComponent)lProperty.Value;
                    ldc.SetColumnType(colName, type, length, precision, scale, codepage);
                }

                // CHANGING COLUMN TYPE FOR RIGHT SOURCE
                // -------------------------------------
                Pipeline.IDTSInput100 input2 = FindInputGroup(RightSource);
                Pipeline.IDTSOutputColumn100 rColumn = GetDynamicColumns(input2.ID).Get(colName);
                // Same rule as for the left source: only a column still at the default string type
                // and length is retyped upstream.
                if (rColumn.DataType == Dts.DataType.DT_WSTR && rColumn.Length == DynamicComponent.Consts.DefaultColumnLen) {
                    Pipeline.IDTSCustomProperty100 rProperty = rColumn.CustomPropertyCollection[PropertyTransferableComponent];
                    DynamicComponent rdc = (DynamicComponent)rProperty.Value;
                    rdc.SetColumnType(colName, type, length, precision, scale, codepage);
                }
            }

            /// <summary>
            /// Does nothing until the column exists on both inputs; then marks both input columns
            /// read-only, stores the column's settings at a new shared index and creates a matching
            /// column on each non-error output.
            /// </summary>
            public override void AddColumn(string colName)
            {
                // PREPARE AND VALIDATE
                // --------------------
                Pipeline.IDTSInput100 leftInput = FindInputGroup(LeftSource);
                // Find may return null for either side, which the check below handles by returning
                // early.
                Pipeline.IDTSOutputColumn100 leftColumn = GetDynamicColumns(leftInput.ID).Find(colName);

                Pipeline.IDTSInput100 rightInput = FindInputGroup(RightSource);
                Pipeline.IDTSOutputColumn100 rightColumn = GetDynamicColumns(rightInput.ID).Find(colName);

                // Both sources not configured yet
                if (leftColumn == null || rightColumn == null)
                    return;

                // From now on we can make assumption that both source columns exist, and thier types are compatible with output type.
                UseDynamicColumn(leftColumn, leftInput, Pipeline.DTSUsageType.UT_READONLY);
                UseDynamicColumn(rightColumn, rightInput, Pipeline.DTSUsageType.UT_READONLY);

                // Get column parameters from configuration file.
                Hashtable colConfig = GetColumnConfig(colName);

                // KeyOrder and UpdateID default to 0 when the column's config has no entry for
                // them; Option is read through GetConfiguration.
                int keyOrder = 0;
                if (colConfig.Contains(Consts.ConfigKeyOrder))
                    keyOrder = Convert.ToInt32(colConfig[Consts.ConfigKeyOrder]);

                int updateID = 0;
                if (colConfig.Contains(Consts.ConfigUpdateID))
                    updateID = Convert.ToInt32(colConfig[Consts.ConfigUpdateID]);

                int option = Convert.ToInt32(GetConfiguration(colConfig, Consts.ConfigOption));

                // Locate Data Source index. Ensure only one data source configured for update, even if user mess it up.
                Pipeline.IDTSOutput100[] ouputs = GetOutputGroups(delegate(string grpName) { return grpName.Equals(ChangeSource, StringComparison.OrdinalIgnoreCase); });

                // A column that is neither a key nor assigned to an update takes the update ID of
                // the first output whose group name matches ChangeSource, ignoring case. Example:
                // KeyOrder 0 and UpdateID 0 with a change output whose PropertyOutputUpdateID is 3
                // give updateID 3.
                if (keyOrder == 0 && updateID == 0 && ouputs.Length > 0)
                {
                    updateID = (int)(ouputs[0].CustomPropertyCollection[PropertyOutputUpdateID].Value);
                    // Writing it back into the cached config makes later GetColumnConfig calls for
                    // this column return the same update ID.
                    colConfig[Consts.ConfigUpdateID] = updateID;
                }

                // ADD,REMOVE, or CHANGE
                // ---------------------

                // Save common column data.
                int index = StoreInComponentConfig(PropertyKeyExpId, leftColumn.ID);
                // The index returned by the first append is taken to be the index of the following
                // five appends as well; this holds while all six arrays have the same length.
                StoreInComponentConfig(PropertyRightSourceID, rightColumn.ID);
                StoreInComponentConfig(PropertyOrder, keyOrder);
                StoreInComponentConfig(PropertyUpdateID, updateID);
                StoreInComponentConfig(PropertyOption, option);
                StoreInComponentConfig(PropertyDynamicColumns, colName);

                foreach (Pipeline.IDTSOutput100 output in GetOutputGroups())
                {
                    // The per-output list of dynamic columns is created on first use for that
                    // output ID.
                    ListColumns newColumns = (ListColumns)DynamicColumns[output.ID];
                    if (newColumns == null)
                    {
                        newColumns = new ListColumns();
                        DynamicColumns[output.ID] = newColumns;
                    }

                    // Create new out put column with same name and data type.
                    Pipeline.IDTSOutputColumn100 outputColumn = output.OutputColumnCollection.New();
                    outputColumn.Name = colName;
                    // Output columns copy the left column's type, length, precision, scale and
                    // code page; the right column's type is not consulted here.
                    outputColumn.SetDataTypeProperties(leftColumn.DataType, leftColumn.Length, leftColumn.Precision, leftColumn.Scale, leftColumn.CodePage);
                    newColumns.Add(outputColumn);

                    // Extra data used by execution engine to distinguish columns. No need to use common component config here.
                    Pipeline.IDTSCustomProperty100 colIndexProperty = outputColumn.CustomPropertyCollection.New();
                    // PropertyIndex ties this output column to its position in the six
                    // component-level arrays.
                    colIndexProperty.Name = PropertyIndex;
                    colIndexProperty.Value = index;

                    // Notify IS that the column has been added.
                    OnColumnAdded(output.Name, outputColumn);
                }

                WriteLog(String.Format(Res.DataFlowTaskPlus.LogDynamicTblDiffCol_6P, colName, leftColumn.ID, rightColumn.ID, keyOrder, updateID, option));
            }

            public override void RemoveColumn(string colName)
            {
                // Finds the column's position in the stored name list, ignoring case; that
                // position is the index into all six parallel arrays.
                int index = Array.FindIndex(
                                // Use this column name list to find column to be removed.
                                (string[])ComponentMetaData.CustomPropertyCollection[PropertyDynamicColumns].Value,
                                delegate(string match) { return match.Equals(colName, StringComparison.OrdinalIgnoreCase); });

                // The col is not one of dynamic columns, it is probably meta data from previous execution session that is registered to be removed.
                // Just ignore it.
                //
                if (index == -1)
                    return;
                // No reason to check if input1 exists, becayse it is created on AddColumn Add/Sort.
                Pipeline.IDTSInput100 input1 = FindInputGroup(LeftSource);

                int[] i1id = (int[])ComponentMetaData.CustomPropertyCollection[PropertyKeyExpId].Value;
                // The ID stored at the same index is resolved as a lineage ID on the left input,
                // and the matching input column is then removed by its own ID.
                input1.InputColumnCollection.RemoveObjectByID(input1.InputColumnCollection.GetInputColumnByLineageID(i1id[index]).ID);

                Pipeline.IDTSInput100 input2 = FindInputGroup(RightSource);
                int[] i2id = (int[])ComponentMetaData.CustomPropertyCollection[PropertyRightSourceID].Value;
                input2.InputColumnCollection.RemoveObjectByID(input2.InputColumnCollection.GetInputColumnByLineageID(i2id[index]).ID);

                // Each array loses the entry at index so the remaining entries stay aligned;
                // entries after it shift down by one.
                RemoveFromComponentConfig(PropertyKeyExpId, index);
                RemoveFromComponentConfig(PropertyRightSourceID, index);
                RemoveFromComponentConfig(PropertyOrder, index);
                RemoveFromComponentConfig(PropertyUpdateID, index);
                RemoveFromComponentConfig(PropertyOption, index);
                RemoveFromComponentConfig(PropertyDynamicColumns, index);

                // The output column is removed from each non-error output by name.
                foreach (Pipeline.IDTSOutput100 output in GetOutputGroups())
                {
                    // Remove column with all external data.
                    output.OutputColumnCollection.RemoveObjectByIndex(colName);
                }
            }

            /// <summary>
            /// Returns the first input whose group-name property equals inputName ignoring case, or
            /// null when none does.
            /// </summary>
            private Pipeline.IDTSInput100 FindInputGroup(string inputName)
            {
                Pipeline.IDTSInput100 input = null;
                foreach (Pipeline.IDTSInput100 tmp in ComponentMetaData.InputCollection)
                {
                    if (tmp.CustomPropertyCollection[DynamicComponent.PropertyInputGroupName].Value.ToString().Equals(inputName, StringComparison.OrdinalIgnoreCase))
                    {
                        input = tmp;
                        break;
                    }
                }

                return input;
            }

            /// <summary>
            /// The predicate receives the group name in upper case; the result keeps the order of
            /// ComponentMetaData.OutputCollection.
            /// </summary>
            private Pipeline.IDTSOutput100[] GetOutputGroups(Predicate<string> match)
            {
                ArrayList outputList = new ArrayList();

                foreach (Pipeline.IDTSOutput100 tmp in ComponentMetaData.OutputCollection)
                {
                    Pipeline.IDTSCustomProperty100 outputProperty = tmp.CustomPropertyCollection[DynamicComponent.PropertyOutputGroupName];
                    if (match(outputProperty.Value.ToString().ToUpper()))
                        outputList.Add(tmp);
                }

                return (Pipeline.IDTSOutput100[])outputList.ToArray(typeof(Pipeline.IDTSOutput100));
            }

            /// <summary>
            /// Loads all column settings on the first call and caches them; a column with no
            /// settings gets defaults built from its sort key position, which are cached too, so
            /// the same Hashtable is returned on later calls.
            /// </summary>
            private Hashtable GetColumnConfig(string colName)
            {
                if (dynamicColumnsConfig == null)
                    dynamicColumnsConfig = GetColumnConfiguration();

                if (!dynamicColumnsConfig.Contains(colName))
                {
                    Hashtable config = new Hashtable(StringComparer.OrdinalIgnoreCase);
                    config[Consts.ConfigUpdateID] = 0;

                    Pipeline.IDTSOutputColumn100 dynamicColumn = GetDynamicColumns().Get(colName);

                    config[Consts.ConfigKeyOrder] = dynamicColumn.SortKeyPosition;
                    // Example: SortKeyPosition 2 gives KeyOrder 2 and Option 0; SortKeyPosition 0
                    // gives KeyOrder 0 and Option 1. Any position that is not positive, including
                    // a negative one, gives Option 1.
                    config[Consts.ConfigOption] = dynamicColumn.SortKeyPosition > 0 ? 0 : 1;
                    
                    dynamicColumnsConfig[colName] = config;
                    WriteLog(String.Format(Res.DataFlowTaskPlus.LogDefaultColumnConfig_1P, colName));
                }

                // Override with specific
                return (Hashtable)dynamicColumnsConfig[colName];
            }

            // HELPER METHODS

            private int StoreInComponentConfig(string tag, object value)
            {
                // Copies the array held in the named custom property, appends value, and writes
                // the whole array back typed by value's runtime type; the returned index is the
                // new element's position. Example: an Int32 array of two elements becomes Int32[3]
                // and 2 is returned.
                ArrayList arr = new ArrayList((ICollection)ComponentMetaData.CustomPropertyCollection[tag].Value);
                int index = arr.Add(value);

                ComponentMetaData.CustomPropertyCollection[tag].Value = arr.ToArray(value.GetType());

                return index;
            }

            private void RemoveFromComponentConfig(string tag, int index)
            {
                ArrayList arr = new ArrayList((ICollection)ComponentMetaData.CustomPropertyCollection[tag].Value);
                // The element type is taken before removal so that an array emptied by this call
                // is still written back with its element type.
                Type valueType = arr[0].GetType();
                arr.RemoveAt(index);

                ComponentMetaData.CustomPropertyCollection[tag].Value = arr.ToArray(valueType);
            }

            private Pipeline.IDTSOutput100[] GetOutputGroups()
            {
                // Excludes outputs whose upper-cased group name equals ErrorSource.
                return GetOutputGroups(delegate(string grpName) { return grpName != ErrorSource; });
            }

            /// <summary>
            /// Orders column names for Setup: columns with a nonzero key order come first by
            /// ascending key order, then the rest; within equal key order, nonzero update IDs come
            /// first in ascending order, and remaining ties are broken by name ignoring case.
            /// </summary>
            private sealed class CompareColumns : IComparer
            {
                public delegate Hashtable GetConfig(string colName);
                private GetConfig config;

                public CompareColumns(GetConfig config)
                {
                    this.config = config;
                }

                /// <summary>
                /// Example: A (key 1), B (key 0, update 2), C (key 0, update 0) and D (key 2) sort
                /// as A, D, B, C. Each call fetches both configs through the delegate, so
                /// GetColumnConfig may build and cache defaults during sorting.
                /// </summary>
                public int Compare(object x, object y)
                {
                    Hashtable xConfig = config((string)x);
                    int xKeyOrder = Convert.ToInt32(xConfig[Consts.ConfigKeyOrder]);
                    int xUpdateID = Convert.ToInt32(xConfig[Consts.ConfigUpdateID]);

                    Hashtable yConfig = config((string)y);
                    int yKeyOrder = Convert.ToInt32(yConfig[Consts.ConfigKeyOrder]);
                    int yUpdateID = Convert.ToInt32(yConfig[Consts.ConfigUpdateID]);

                    // Compare first key sorting order.
                    //
                    if (xKeyOrder == yKeyOrder)
                    {
                        // Compare update ID in case sorting is the same.
                        //
                        if (xUpdateID == yUpdateID)
                            return String.Compare((string)x, (string)y, true);

                        // Important columns should go first.
                        //
                        if (yUpdateID == 0)
                            return -1;

                        if (xUpdateID == 0)
                            return 1;

                        return xUpdateID.CompareTo(yUpdateID);
                    }

                    // Important columns should go first.
                    //
                    if (yKeyOrder == 0)
                        return -1;

                    if (xKeyOrder == 0)
                        return 1;

                    return xKeyOrder.CompareTo(yKeyOrder);
                }
            }

            #endregion
        }

        /// <summary>
        /// Transform that attaches a template string to columns listed in configuration taken from
        /// a variable. Names matching an input dynamic column become read-write input columns;
        /// other names become new output columns.
        /// </summary>
        internal sealed class DynamicTemplate : DynamicTransformComponent
        {
            #region Constants

            public const string Clsid = "WelreRio.SqlServer.SSIS.Template";

            internal static class Consts
            {
                public const string TemplateConfigVariable = "TemplateConfigurationVariable";

                public const string ConfigResultCol = "ResultColumn";
                public const string ConfigTemplate = "Template";
            }

            #endregion

            /// <summary>
            /// Set by Setup and read again by Restore, so Restore expects Setup to have run first.
            /// </summary>
            private Hashtable[] configs;

            public DynamicTemplate(Pipeline.MainPipe host, Dts.IDTSConnections100 connections,
                                   Dts.IDTSVariableDispenser100 variables, Dts.IDTSComponentEvents100 events,
                                   Dts.IDTSLogging100 log, DynamicComponentProperties properties)
                : base(host, connections, variables, events, log, properties) { }

            public override void Setup()
            {
                DynamicComponent.ListColumns columns = GetDynamicColumns();
                if (columns.Count == 0)
                    return;

                // Once dynamic column are added, it is safe to remove the thunk column.
                RemoveThunk();

                // Get configuration from config variable
                configs = GetConfiguration(Consts.TemplateConfigVariable);

                Pipeline.IDTSInput100 input1 = GetInput();
                Pipeline.IDTSOutput100 output1 = GetOutput();

                // GET DYNAMIC COLUMN FOR OUTPUT
                DynamicComponent.ListColumns rslColumns = (DynamicComponent.ListColumns)DynamicColumns[output1.ID];
                // The output's dynamic column list is created on first use.
                if (rslColumns == null)
                {
                    rslColumns = new DynamicComponent.ListColumns();
                    DynamicColumns[output1.ID] = rslColumns;
                }

                // ADD COLUMNS
                // -----------
                foreach (Hashtable config in configs)
                {
                    // Each config entry names a column under PropertyInputColumn and carries its
                    // template; Regex.Unescape turns escape sequences such as \t or \n in the
                    // template into the characters they stand for.
                    string column = (string)GetConfiguration(config, PropertyInputColumn);

                    // Resolve requested special character sequance, for example @[]{}().
                    string template = Regex.Unescape((string)GetConfiguration(config, Consts.ConfigTemplate));

                    Pipeline.IDTSOutputColumn100 inputColumn = columns.Find(column);
                    if (inputColumn != null)
                    {
                        // Column found on input, create output passthrough column.
                        Pipeline.IDTSInputColumn100 outputColumn = UseDynamicColumn(inputColumn, input1, Pipeline.DTSUsageType.UT_READWRITE);

                        // The template travels with the input column as a custom property named
                        // Template.
                        Pipeline.IDTSCustomProperty100 ptemplate = outputColumn.CustomPropertyCollection.New();
                        ptemplate.Name = Consts.ConfigTemplate;
                        ptemplate.Value = template;
                    }
                    else
                    {
                        // New output columns are DT_WSTR of length 1024, added to the output's
                        // dynamic list, given the template property and reported through
                        // OnColumnAdded.
                        Pipeline.IDTSOutputColumn100 outputColumn = output1.OutputColumnCollection.New();
                        outputColumn.Name = column;

                        // Create output element, unicode string, same size as result.
                        outputColumn.SetDataTypeProperties(Dts.DataType.DT_WSTR, 1024, 0, 0, 0);
                        rslColumns.Add(outputColumn);

                        // Add custom data
                        Pipeline.IDTSCustomProperty100 ptemplate = outputColumn.CustomPropertyCollection.New();
                        ptemplate.Name = Consts.ConfigTemplate;
                        ptemplate.Value = template;

                        OnColumnAdded(output1.Name, outputColumn);
                    }
                }

                ReinitializeMetadata();
            }

            /// <summary>
            /// This component adds no placeholder column and reports that none was used.
            /// </summary>
            public override bool SetupThunk()
            {
                return false;
            }

            /// <summary>
            /// Undoes Setup for each configured name: an input column with that name is removed,
            /// otherwise the output column with that name.
            /// </summary>
            protected override void Restore()
            {
                if (GetDynamicColumns().Count == 0)
                    return;

                Pipeline.IDTSInput100 input1 = GetInput();
                Pipeline.IDTSOutput100 output1 = GetOutput();

                // Clean previous columns if any
                foreach (Hashtable config in configs)
                {
                    string column = (string)GetConfiguration(config, PropertyInputColumn);
                    try
                    {
                        Pipeline.IDTSInputColumn100 iapColumn = input1.InputColumnCollection[column];
                        input1.InputColumnCollection.RemoveObjectByID(iapColumn.ID);
                    }
                    catch
                    {
                        // Reached when finding or removing the input column throws, in which case
                        // the name is treated as an output column added by Setup.
                        Pipeline.IDTSOutputColumn100 outColumn = output1.OutputColumnCollection[column];
                        output1.OutputColumnCollection.RemoveObjectByID(outColumn.ID);
                    }
                }

                ReinitializeMetadata();
            }

            #region IDynamicComponent Members

            /// <summary>
            /// Columns are handled as a whole in Setup and Restore, so single-column calls do
            /// nothing.
            /// </summary>
            public override void AddColumn(string colName) { }

            public override void RemoveColumn(string colName) { }

            #endregion
        }

        /// <summary>
        /// Transform that picks one dynamic column for term extraction and swaps the exclusion
        /// table and column properties for values from variables, putting the earlier values back
        /// in Restore.
        /// </summary>
        internal sealed class DynamicTermExtraction : DynamicTransformComponent
        {
            #region Constants

            public const string Clsid = "{3C705BCA-E5EC-43AD-B733-37890C7430B5}";

            internal static class Consts
            {
                public const string ExtractColVariable = "ExtractionColumnVariable";
                public const string ExclTableVariable = "ExclusionTableVariable";
                public const string ExclColVariable = "ExclusionColumnVariable";
            }

            #endregion

            /// <summary>
            /// Property values present before Setup overwrote them; Restore writes them back.
            /// </summary>
            private string masterExclusionTable;
            private string masterExclusionColumn;

            public DynamicTermExtraction(Pipeline.MainPipe host, Dts.IDTSConnections100 connections,
                                         Dts.IDTSVariableDispenser100 variables, Dts.IDTSComponentEvents100 events,
                                         Dts.IDTSLogging100 log, DynamicComponentProperties properties)
                : base(host, connections, variables, events, log, properties) { }

            public override void Setup()
            {
                DynamicComponent.ListColumns columns = GetDynamicColumns();
                if (columns.Count == 0)
                    return;

                // Once dynamic column are added, it is safe to remove the thunk column.
                RemoveThunk();

                // Configure dynamic column by using configuration from SSIS Variable.
                string extractColumn = Convert.ToString(GetVariable((string)GetProperty(Consts.ExtractColVariable)));
                
                // The column name comes from the variable whose name is held in the
                // ExtractionColumnVariable property, and that single dynamic column is put to use.
                Pipeline.IDTSOutputColumn100 newDynamicColumn = columns.Get(extractColumn);
                UseDynamicColumn(newDynamicColumn);

                // Apply exclusion config form config variables.
                masterExclusionTable = Convert.ToString(ComponentMetaData.CustomPropertyCollection[PropertyExclusionTable].Value);
                // Each exclusion property is overridden only when its variable yields a non-empty
                // string; otherwise the saved value stays in place.
                string exclTable = Convert.ToString(GetVariable((string)GetProperty(Consts.ExclTableVariable)));
                if (!String.IsNullOrEmpty(exclTable))
                    ComponentMetaData.CustomPropertyCollection[PropertyExclusionTable].Value = exclTable;

                masterExclusionColumn = Convert.ToString(ComponentMetaData.CustomPropertyCollection[PropertyExclusionColumn].Value);
                string exclColumn = Convert.ToString(GetVariable((string)GetProperty(Consts.ExclColVariable)));
                if (!String.IsNullOrEmpty(exclColumn))
                    ComponentMetaData.CustomPropertyCollection[PropertyExclusionColumn].Value = exclColumn;
            }

            public override bool SetupThunk()
            {
                bool thunkUsed = false;

                base.SetupThunk();

                // Returns true only when the input had no columns and the placeholder column was
                // added.
                if (GetInput().InputColumnCollection.Count == 0)
                {
                    // Once the input metadata is decremented to zero columns, IS yields and error during 'validation' stage. To avoid this, we use a thunk column, 
                    // that does not participate in the logic. This column should not depend in user config or output expectations.
                    thunkUsed = true;
                    AddColumn(PlusResources.ThunkColumn);
                }

                return thunkUsed;
            }

            protected override void Restore()
            {
                if (GetDynamicColumns().Count == 0)
                    return;

                // Writes back the exclusion values saved by Setup before its overrides.
                ComponentMetaData.CustomPropertyCollection[PropertyExclusionTable].Value = masterExclusionTable;
                ComponentMetaData.CustomPropertyCollection[PropertyExclusionColumn].Value = masterExclusionColumn;

                // Every input column is removed, not just the extraction column.
                GetInput().InputColumnCollection.RemoveAll();
            }

            #region IDynamicComponent Members

            /// <summary>
            /// Before use, the upstream column is reset to DT_WSTR of the default length through
            /// the component object stored on the column.
            /// </summary>
            public override void AddColumn(string colName)
            {
                Pipeline.IDTSOutputColumn100 outputColumn = GetDynamicColumns().Get(colName);

                // Get column transfer component.
                DynamicComponent dc = (DynamicComponent)outputColumn.CustomPropertyCollection[PropertyTransferableComponent].Value;

                // Make sure column is right size.
                dc.SetColumnType(colName, Dts.DataType.DT_WSTR, DynamicComponent.Consts.DefaultColumnLen, 0, 0, 0);

                // Register dynamic column with IS.
                UseDynamicColumn(outputColumn);
            }

            /// <summary>
            /// Ignores colName and clears every input column.
            /// </summary>
            public override void RemoveColumn(string colName)
            {
                GetInput().InputColumnCollection.RemoveAll();
            }

            #endregion
        }

        internal sealed partial class DynamicTermLookup : DynamicTransformComponent
        {
            #region Constants

            public const string Clsid = "{B91A578F-C1F1-4815-B14D-73E756272B1C}";
            #endregion

            private string masterLexisColumn;
            private string optionsText;
        }
    }
}
