/*
 * Adapts several data-flow transforms to columns that are only known at run time, as nested
 * classes of DataFlowTaskPlus built on DynamicTransformComponent. In most of them, Setup exits if
 * there are no dynamic columns, calls RemoveThunk, and reads per-column settings from a
 * configuration variable. It then turns each matching dynamic column into input and output columns
 * and tags every generated column with a custom property that records where it came from. Restore
 * reverses this by walking the input columns backwards, removing each dynamic input column and the
 * output columns tagged with its lineage ID. Generated output columns are tracked in
 * DynamicColumns under the output's ID. DynamicDataConvert keeps a rename map that Setup fills and
 * Restore consumes, so Setup must run before Restore.
 */
using System;
using System.Collections;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;

namespace WelreRio.SqlServer.SSIS
{
    public partial class DataFlowTaskPlus
    {
        #region DynamicAggregate

        internal partial class DynamicAggregate : DynamicTransformComponent
        {
            /// <summary>
            /// Key names for the aggregate configuration hashtables and the name of the variable
            /// that holds them; only the constants are defined here.
            /// </summary>
            internal static class Consts
            {
                public const string AggConfigVariable = "AggregateConfigurationVariable";
                public const string ConfigInputCol = "InputColumn";
                public const string ConfigOutput = "Output";
                public const string ConfigAggType = "AggregationType";
                public const string ConfigIsBig = "IsBig";
                public const string ConfigAggCompFlags = "AggregationComparisonFlags";
                public const string ConfigCountDistinctScale = "CountDistinctScale";
                public const string ConfigCountDistinctKeys = "CountDistinctKeys";
            }
        }

        #endregion

        #region DynamicCharacterMap

        /// <summary>
        /// For each configured mapping, either rewrites a dynamic column in place or writes the
        /// mapped value to a new output column, based on whether the result name equals the source
        /// column name.
        /// </summary>
        internal class DynamicCharacterMap : DynamicTransformComponent
        {
            public const string Clsid = "{2D9FDEDD-085F-4294-ABBA-818E2CCD0733}";

            public DynamicCharacterMap(MainPipe dataFlow, IDTSConnections90 connections,
                IDTSVariableDispenser90 variableDispenser, IDTSComponentEvents90 events,
                IDTSLogging90 log, DynamicComponentProperties props)
                : base(dataFlow, connections, variableDispenser, events, log, props)
            {
            }

            /// <summary>
            /// Exits without changes when there are no dynamic columns, so RemoveThunk runs only
            /// when real columns will replace it.
            /// </summary>
            public override void Setup()
            {
                DynamicComponent.ListColumns dynamicColumns = GetDynamicColumns();
                if (dynamicColumns.Count == 0)
                    return;

                RemoveThunk();

                IDTSInput90 input = GetInput();
                IDTSOutput90 output = GetOutput();
                // Returns one hashtable per mapping; several entries may name the same input
                // column, and each produces its own result.
                Hashtable[] configs = GetConfiguration(Consts.CharConfigVariable);

                // DynamicColumns is keyed by output ID. The list is created on first use so that
                // every output column added below is recorded under this output.
                DynamicComponent.ListColumns outputColumns = (DynamicComponent.ListColumns)DynamicColumns[output.ID];
                if (outputColumns == null)
                {
                    outputColumns = new DynamicComponent.ListColumns();
                    DynamicColumns[output.ID] = outputColumns;
                }

                foreach (IDTSOutputColumn90 dynamicCol in dynamicColumns)
                {
                    // The anonymous predicate captures this local, and FindAll calls it
                    // immediately for every configuration entry.
                    IDTSOutputColumn90 currentCol = dynamicCol;
                    Hashtable[] columnConfigs = Array.FindAll<Hashtable>(configs, delegate(Hashtable item)
                    {
                        string inputName = (string)item[Consts.ConfigInputCol];
                        // Input names match case-insensitively, so a configuration for "city"
                        // selects the dynamic column "City".
                        return inputName.Equals(currentCol.Name, StringComparison.OrdinalIgnoreCase);
                    });

                    foreach (Hashtable config in columnConfigs)
                    {
                        string resultName = (string)config[Consts.ConfigResultCol];
                        // An empty or absent ResultColumn means the source column is mapped in
                        // place.
                        if (string.IsNullOrEmpty(resultName))
                            resultName = currentCol.Name;

                        uint mapFlags = Convert.ToUInt32(GetConfiguration(config, Consts.ConfigMapFlags));
                        // The comparison ignores case. For a source column "Name", result names
                        // "Name" and "NAME" are in place, while "NameUpper" creates a new output
                        // column.
                        bool inPlace = resultName.Equals(currentCol.Name, StringComparison.OrdinalIgnoreCase);

                        // In-place mapping needs read-write access because the transform
                        // overwrites the input buffer; a separate result only reads the source.
                        IDTSInputColumn90 inputCol = UseDynamicColumn(currentCol, input,
                            inPlace ? DTSUsageType.UT_READWRITE : DTSUsageType.UT_READONLY);

                        IDTSCustomProperty90 property = null;
                        if (inPlace)
                        {
                            // For in-place mapping, the flags go on the input column itself and no
                            // output column is created.
                            property = inputCol.CustomPropertyCollection.New();
                            property.Name = Consts.ConfigMapFlags;
                            property.Value = mapFlags;
                        }
                        else
                        {
                            IDTSOutputColumn90 outputCol = output.OutputColumnCollection.New();
                            outputCol.Name = resultName;
                            // The new column copies the source's type, length, precision, scale
                            // and code page, so the mapped text has the same shape as its source.
                            outputCol.SetDataTypeProperties(inputCol.DataType, inputCol.Length,
                                inputCol.Precision, inputCol.Scale, inputCol.CodePage);
                            outputCol.ErrorOrTruncationOperation = "Map Column";
                            // A truncation in this column fails the component; no redirection is
                            // set up here.
                            outputCol.TruncationRowDisposition = DTSRowDisposition.RD_FailComponent;
                            outputColumns.Add(outputCol);

                            property = outputCol.CustomPropertyCollection.New();
                            property.Name = Consts.ConfigMapFlags;
                            property.Value = mapFlags;

                            property = outputCol.CustomPropertyCollection.New();
                            // Records the source lineage ID so Restore can find and remove this
                            // output column later.
                            property.Name = "InputColumnLineageID";
                            property.Value = inputCol.LineageID;

                            OnColumnAdded(outputCol);
                        }
                    }
                }
            }

            /// <summary>
            /// No placeholder column is needed for this transform.
            /// </summary>
            public override bool SetupThunk()
            {
                return false;
            }

            /// <summary>
            /// Iterates from the end because removing by ID shrinks the collection, and going
            /// backwards keeps the indexes of unvisited columns valid.
            /// </summary>
            protected override void Restore()
            {
                DynamicComponent.ListColumns dynamicColumns = GetDynamicColumns();
                if (dynamicColumns.Count == 0)
                    return;

                IDTSInput90 input = GetInput();
                IDTSOutput90 output = GetOutput();

                int inputCount = input.InputColumnCollection.Count;
                for (int i = inputCount - 1; i >= 0; i--)
                {
                    IDTSInputColumn90 inputCol = input.InputColumnCollection[i];
                    // Only input columns whose names are dynamic columns are removed, so
                    // design-time columns stay untouched.
                    if (dynamicColumns.Exists(inputCol.Name))
                    {
                        int outputCount = output.OutputColumnCollection.Count;
                        // Removes every output column whose InputColumnLineageID equals this
                        // input's lineage ID, which covers several results from the same source.
                        // This loop also runs backwards for the same index reason.
                        for (int j = outputCount - 1; j >= 0; j--)
                        {
                            IDTSOutputColumn90 outputCol = output.OutputColumnCollection[j];
                            int lineageID = (int)outputCol.CustomPropertyCollection["InputColumnLineageID"].Value;
                            if (lineageID == inputCol.LineageID)
                                output.OutputColumnCollection.RemoveObjectByID(outputCol.ID);
                        }

                        // The input column is removed after its dependent output columns, while
                        // its lineage ID is still available for comparison.
                        input.InputColumnCollection.RemoveObjectByID(inputCol.ID);
                    }
                }
            }

            /// <summary>
            /// Columns are handled only through Setup and Restore, so individual add and remove
            /// requests do nothing.
            /// </summary>
            public override void AddColumn(string colName)
            {
            }

            public override void RemoveColumn(string colName)
            {
            }

            internal static class Consts
            {
                public const string CharConfigVariable = "CharacterConfigurationVariable";
                public const string ConfigInputCol = "InputColumn";
                public const string ConfigResultCol = "ResultColumn";
                public const string ConfigMapFlags = "MapFlags";
            }
        }

        #endregion

        #region DynamicCopyColumn

        /// <summary>
        /// Adds one output column per configured copy of a dynamic column, each a duplicate of the
        /// source column's type.
        /// </summary>
        internal class DynamicCopyColumn : DynamicTransformComponent
        {
            public const string Clsid = "{9A9C066E-59CB-4332-B899-8783F6049B08}";

            public DynamicCopyColumn(MainPipe dataFlow, IDTSConnections90 connections,
                IDTSVariableDispenser90 variableDispenser, IDTSComponentEvents90 events,
                IDTSLogging90 log, DynamicComponentProperties props)
                : base(dataFlow, connections, variableDispenser, events, log, props)
            {
            }

            public override void Setup()
            {
                DynamicComponent.ListColumns dynamicColumns = GetDynamicColumns();
                if (dynamicColumns.Count == 0)
                    return;

                RemoveThunk();

                IDTSOutput90 output = GetOutput();
                // As with the character map, one source column may appear in several entries and
                // is copied once per entry.
                Hashtable[] configs = GetConfiguration(Consts.CopyConfigVariable);

                DynamicComponent.ListColumns outputColumns = (DynamicComponent.ListColumns)DynamicColumns[output.ID];
                if (outputColumns == null)
                {
                    outputColumns = new DynamicComponent.ListColumns();
                    DynamicColumns[output.ID] = outputColumns;
                }

                foreach (IDTSOutputColumn90 dynamicCol in dynamicColumns)
                {
                    IDTSOutputColumn90 currentCol = dynamicCol;
                    Hashtable[] columnConfigs = Array.FindAll<Hashtable>(configs, delegate(Hashtable item)
                    {
                        string inputName = (string)item[Consts.ConfigInputCol];
                        return inputName.Equals(currentCol.Name, StringComparison.OrdinalIgnoreCase);
                    });

                    foreach (Hashtable config in columnConfigs)
                    {
                        // Unlike the character map, there is no fallback to the source name here;
                        // the result name comes directly from the configuration.
                        string resultName = (string)GetConfiguration(config, Consts.ConfigResultCol);
                        IDTSInputColumn90 inputCol = UseDynamicColumn(currentCol);

                        IDTSOutputColumn90 outputCol = output.OutputColumnCollection.New();
                        outputCol.Name = resultName;
                        // The copy takes exactly the input column's data type properties.
                        outputCol.SetDataTypeProperties(inputCol.DataType, inputCol.Length,
                            inputCol.Precision, inputCol.Scale, inputCol.CodePage);
                        outputColumns.Add(outputCol);

                        IDTSCustomProperty90 property = outputCol.CustomPropertyCollection.New();
                        // copyColumnId carries the source lineage ID. Restore matches on this
                        // property name, so the two must stay the same.
                        property.Name = "copyColumnId";
                        property.Value = inputCol.LineageID;

                        OnColumnAdded(outputCol);
                    }
                }
            }

            public override bool SetupThunk()
            {
                return false;
            }

            /// <summary>
            /// Mirrors the character map Restore, but matches output columns through copyColumnId.
            /// </summary>
            protected override void Restore()
            {
                DynamicComponent.ListColumns dynamicColumns = GetDynamicColumns();
                if (dynamicColumns.Count == 0)
                    return;

                IDTSInput90 input = GetInput();
                IDTSOutput90 output = GetOutput();

                int inputCount = input.InputColumnCollection.Count;
                for (int i = inputCount - 1; i >= 0; i--)
                {
                    IDTSInputColumn90 inputCol = input.InputColumnCollection[i];
                    if (dynamicColumns.Exists(inputCol.Name))
                    {
                        int outputCount = output.OutputColumnCollection.Count;
                        for (int j = outputCount - 1; j >= 0; j--)
                        {
                            IDTSOutputColumn90 outputCol = output.OutputColumnCollection[j];
                            // Every output column is expected to carry copyColumnId, because the
                            // cast reads the value directly.
                            int lineageID = (int)outputCol.CustomPropertyCollection["copyColumnId"].Value;
                            if (lineageID == inputCol.LineageID)
                                output.OutputColumnCollection.RemoveObjectByID(outputCol.ID);
                        }

                        input.InputColumnCollection.RemoveObjectByID(inputCol.ID);
                    }
                }
            }

            public override void AddColumn(string colName)
            {
            }

            public override void RemoveColumn(string colName)
            {
            }

            internal static class Consts
            {
                public const string CopyConfigVariable = "CopyConfigurationVariable";
                public const string ConfigInputCol = "InputColumn";
                public const string ConfigResultCol = "ResultColumn";
            }
        }

        #endregion

        #region DynamicDataConvert

        /// <summary>
        /// Adds a converted output column per configuration entry, with the target type taken from
        /// the entry and error handling that depends on whether the error output is attached.
        /// </summary>
        internal class DynamicDataConvert : DynamicTransformComponent
        {
            public const string Clsid = "{C3BF62C8-7C5C-4F85-83C3-E0B6F6BE267C}";

            /// <summary>
            /// Maps each temporary column name to the column's original name. Setup adds entries
            /// when a result reuses a source name, and Restore uses them to rename the columns
            /// back.
            /// </summary>
            private Hashtable m_duplicatesRestore = new Hashtable();

            public DynamicDataConvert(MainPipe dataFlow, IDTSConnections90 connections,
                IDTSVariableDispenser90 variableDispenser, IDTSComponentEvents90 events,
                IDTSLogging90 log, DynamicComponentProperties props)
                : base(dataFlow, connections, variableDispenser, events, log, props)
            {
            }

            public override void Setup()
            {
                DynamicComponent.ListColumns dynamicColumns = GetDynamicColumns();
                if (dynamicColumns.Count == 0)
                    return;

                RemoveThunk();

                IDTSOutput90 output = GetOutput();
                Hashtable[] configs = GetConfiguration(Consts.ConvertConfigVariable);

                DynamicComponent.ListColumns outputColumns = (DynamicComponent.ListColumns)DynamicColumns[output.ID];
                if (outputColumns == null)
                {
                    outputColumns = new DynamicComponent.ListColumns();
                    DynamicColumns[output.ID] = outputColumns;
                }

                foreach (IDTSOutputColumn90 dynamicCol in dynamicColumns)
                {
                    IDTSOutputColumn90 currentCol = dynamicCol;
                    Hashtable[] columnConfigs = Array.FindAll<Hashtable>(configs, delegate(Hashtable item)
                    {
                        string inputName = (string)item[Consts.ConfigInputCol];
                        return inputName.Equals(currentCol.Name, StringComparison.OrdinalIgnoreCase);
                    });

                    foreach (Hashtable config in columnConfigs)
                    {
                        IDTSInputColumn90 inputCol = UseDynamicColumn(currentCol);
                        string resultName = (string)GetConfiguration(config, Consts.ConfigResultCol);

                        // Rename the source column so the result column can take its name.
                        if (resultName.Equals(currentCol.Name, StringComparison.OrdinalIgnoreCase))
                        {
                            // For example, a source column "Amount" with ID 42 becomes
                            // "Amount~42", which frees "Amount" for the converted output column.
                            // Including the ID keeps temporary names distinct across columns.
                            string tempName = string.Format("{0}~{1}", currentCol.Name, currentCol.ID);
                            m_duplicatesRestore[tempName] = currentCol.Name;
                            currentCol.Name = tempName;
                        }

                        IDTSOutputColumn90 outputCol = output.OutputColumnCollection.New();
                        outputCol.Name = resultName;
                        // The type comes from the DataType member name in the configuration, for
                        // example "DT_I4". Enum.Parse is case-sensitive here and throws
                        // ArgumentException for an unknown name. Length, precision, scale and code
                        // page are converted with Convert.ToInt32.
                        outputCol.SetDataTypeProperties(
                            (DataType)Enum.Parse(typeof(DataType), (string)GetConfiguration(config, Consts.ConfigDataType)),
                            Convert.ToInt32(GetConfiguration(config, Consts.ConfigLength)),
                            Convert.ToInt32(GetConfiguration(config, Consts.ConfigPrec)),
                            Convert.ToInt32(GetConfiguration(config, Consts.ConfigScale)),
                            Convert.ToInt32(GetConfiguration(config, Consts.ConfigCodePage)));
                        outputCol.ErrorOrTruncationOperation = Res.DataFlowTaskPlus.ErrorOrTruncationOperationConversion;

                        IDTSOutput90 errorOutput = GetErrorOutput();
                        // Conversion errors and truncations are redirected only when the error
                        // output is attached; otherwise they fail the component. Both dispositions
                        // always get the same value.
                        outputCol.ErrorRowDisposition = outputCol.TruncationRowDisposition =
                            errorOutput.IsAttached ? DTSRowDisposition.RD_RedirectRow : DTSRowDisposition.RD_FailComponent;
                        outputColumns.Add(outputCol);

                        IDTSCustomProperty90 property = null;
                        property = outputCol.CustomPropertyCollection.New();
                        // Links the converted column to its source so Restore can remove it by
                        // lineage ID.
                        property.Name = "SourceInputColumnLineageID";
                        property.Value = inputCol.LineageID;

                        property = outputCol.CustomPropertyCollection.New();
                        property.Name = Consts.ConfigFastParse;
                        // A missing FastParse key yields null from the Hashtable indexer, and
                        // IsValueTrue receives that value as is.
                        property.Value = IsValueTrue(config[Consts.ConfigFastParse]);

                        OnColumnAdded(outputCol);
                    }
                }
            }

            public override bool SetupThunk()
            {
                return false;
            }

            /// <summary>
            /// Removes the converted columns and the dynamic input columns, then puts the original
            /// names back on the renamed columns.
            /// </summary>
            protected override void Restore()
            {
                DynamicComponent.ListColumns dynamicColumns = GetDynamicColumns();
                if (dynamicColumns.Count == 0)
                    return;

                IDTSInput90 input = GetInput();
                IDTSOutput90 output = GetOutput();

                int inputCount = input.InputColumnCollection.Count;
                for (int i = inputCount - 1; i >= 0; i--)
                {
                    IDTSInputColumn90 inputCol = input.InputColumnCollection[i];
                    if (dynamicColumns.Exists(inputCol.Name))
                    {
                        int outputCount = output.OutputColumnCollection.Count;
                        for (int j = outputCount - 1; j >= 0; j--)
                        {
                            IDTSOutputColumn90 outputCol = output.OutputColumnCollection[j];
                            // SourceInputColumnLineageID must exist on every output column, since
                            // the value is cast without a check.
                            int lineageID = (int)outputCol.CustomPropertyCollection["SourceInputColumnLineageID"].Value;
                            if (lineageID == inputCol.LineageID)
                                output.OutputColumnCollection.RemoveObjectByID(outputCol.ID);
                        }

                        input.InputColumnCollection.RemoveObjectByID(inputCol.ID);
                    }
                }

                // Runs after the removals. For example, the dynamic column stored as "Amount~42"
                // is found by that temporary name and renamed back to "Amount".
                foreach (DictionaryEntry entry in m_duplicatesRestore)
                {
                    IDTSOutputColumn90 renamedCol = dynamicColumns.Get((string)entry.Key);
                    renamedCol.Name = (string)entry.Value;
                }
            }

            public override void AddColumn(string colName)
            {
            }

            public override void RemoveColumn(string colName)
            {
            }

            internal static class Consts
            {
                public const string ConvertConfigVariable = "ConvertConfigurationVariable";
                public const string ConfigInputCol = "InputColumn";
                public const string ConfigResultCol = "ResultColumn";
                public const string ConfigDataType = "DataType";
                public const string ConfigLength = "Length";
                public const string ConfigPrec = "Precision";
                public const string ConfigScale = "Scale";
                public const string ConfigCodePage = "CodePage";
                public const string ConfigFastParse = "FastParse";
            }
        }

        #endregion

        #region DynamicExportCol

        /// <summary>
        /// Pairs each configured data column with a path column named in its configuration, and
        /// links them through the path column's FileDataColumnID property.
        /// </summary>
        internal class DynamicExportCol : DynamicTransformComponent
        {
            public const string Clsid = "{DE059577-B5F1-4883-A22B-CB0A40E16D7B}";

            public DynamicExportCol(MainPipe dataFlow, IDTSConnections90 connections,
                IDTSVariableDispenser90 variableDispenser, IDTSComponentEvents90 events,
                IDTSLogging90 log, DynamicComponentProperties props)
                : base(dataFlow, connections, variableDispenser, events, log, props)
            {
            }

            public override void Setup()
            {
                DynamicComponent.ListColumns dynamicColumns = GetDynamicColumns();
                if (dynamicColumns.Count == 0)
                    return;

                RemoveThunk();

                IDTSInput90 input = GetInput();
                // The configuration is keyed by dynamic column name, and each entry describes one
                // data column.
                Hashtable configs = GetColumnConfiguration();
                // Works as a case-insensitive set of path column names already registered. The
                // values stored are null, and a dynamic column that was used as a path is not
                // treated as a data column later in the loop.
                Hashtable pathColumns = new Hashtable(StringComparer.OrdinalIgnoreCase);

                foreach (IDTSOutputColumn90 dynamicCol in dynamicColumns)
                {
                    Hashtable config = (Hashtable)configs[dynamicCol.Name];
                    if (config != null && !pathColumns.Contains(dynamicCol.Name))
                    {
                        // ResultColumn names the column holding the file paths for this data
                        // column, not a new output column.
                        string pathName = (string)GetConfiguration(config, Consts.ConfigResultCol);
                        bool writeBOM = IsValueTrue(config[Consts.ConfigBOM]);
                        bool forceTruncate = IsValueTrue(config[Consts.ConfigTruncate]);
                        bool allowAppend = IsValueTrue(config[Consts.ConfigAppend]);
                        pathColumns[pathName] = null;

                        // AddColumn creates the path input column with default properties, and the
                        // configured values then replace those defaults.
                        AddColumn(pathName);
                        IDTSInputColumn90 pathCol = input.InputColumnCollection[pathName];
                        pathCol.CustomPropertyCollection[Consts.ConfigBOM].Value = writeBOM;
                        pathCol.CustomPropertyCollection[Consts.ConfigTruncate].Value = forceTruncate;
                        pathCol.CustomPropertyCollection[Consts.ConfigAppend].Value = allowAppend;

                        AddColumn(dynamicCol.Name);
                        IDTSInputColumn90 dataCol = input.InputColumnCollection[dynamicCol.Name];
                        // AllowAppend on the data column is always set to true, whatever the
                        // configuration says.
                        dataCol.CustomPropertyCollection[Consts.ConfigAppend].Value = true;

                        // Only the path column receives a nonzero FileDataColumnID. Data columns
                        // keep 0, which is how Restore tells path columns from data columns.
                        pathCol.CustomPropertyCollection["FileDataColumnID"].Value = dataCol.ID;
                    }
                }
            }

            public override bool SetupThunk()
            {
                return false;
            }

            protected override void Restore()
            {
                DynamicComponent.ListColumns dynamicColumns = GetDynamicColumns();
                if (dynamicColumns.Count == 0)
                    return;

                IDTSInput90 input = GetInput();
                int inputCount = input.InputColumnCollection.Count;
                for (int i = inputCount - 1; i >= 0; i--)
                {
                    IDTSInputColumn90 inputCol = input.InputColumnCollection[i];
                    // Every input column is expected to have FileDataColumnID, which AddColumn
                    // attaches.
                    int dataColumnID = (int)inputCol.CustomPropertyCollection["FileDataColumnID"].Value;
                    // Only path columns trigger removal, because RemoveColumn deletes both the
                    // path column and its linked data column.
                    if (dynamicColumns.Exists(inputCol.Name) && dataColumnID != 0)
                        RemoveColumn(inputCol.Name);
                }
            }

            /// <summary>
            /// Type changes are ignored for this component.
            /// </summary>
            public override void SetColumnType(string column, DataType eDataType, int lLength, int lPrecision, int lScale, int lCodePage)
            {
            }

            /// <summary>
            /// Turns the named dynamic column into an input column and attaches the four properties
            /// that Setup and Restore read. FileDataColumnID starts at 0, meaning "not a path
            /// column" until Setup links a data column.
            /// </summary>
            public override void AddColumn(string colName)
            {
                IDTSOutputColumn90 dynamicCol = GetDynamicColumns().Get(colName);
                IDTSInputColumn90 inputCol = UseDynamicColumn(dynamicCol);

                IDTSCustomProperty90 property = null;
                property = inputCol.CustomPropertyCollection.New();
                property.Name = "FileDataColumnID";
                property.Value = 0;

                property = inputCol.CustomPropertyCollection.New();
                property.Name = Consts.ConfigBOM;
                property.Value = false;

                property = inputCol.CustomPropertyCollection.New();
                property.Name = Consts.ConfigTruncate;
                property.Value = false;

                property = inputCol.CustomPropertyCollection.New();
                property.Name = Consts.ConfigAppend;
                property.Value = false;
            }

            /// <summary>
            /// Expects a path column name. The linked data column is removed first, using the ID
            /// stored on the path column, and the path column itself is removed next.
            /// </summary>
            public override void RemoveColumn(string colName)
            {
                IDTSInput90 input = GetInput();
                IDTSInputColumn90 pathCol = input.InputColumnCollection[colName];
                int dataColumnID = (int)pathCol.CustomPropertyCollection["FileDataColumnID"].Value;
                input.InputColumnCollection.RemoveObjectByID(dataColumnID);
                input.InputColumnCollection.RemoveObjectByID(pathCol.ID);
            }

            private static class Consts
            {
                public const string ConfigResultCol = "ResultColumn";
                public const string ConfigBOM = "WriteBOM";
                public const string ConfigTruncate = "ForceTruncate";
                public const string ConfigAppend = "AllowAppend";
            }
        }

        #endregion

        #region DynamicFuzzyGrouping

        internal partial class DynamicFuzzyGrouping : DynamicTransformComponent
        {
            public const string Clsid = "{30575856-AD5B-483D-92C5-5A36D11F0F75}";

            /// <summary>
            /// Column configuration keyed by column name. Setup or SetupThunk fills it before
            /// calling AddColumn.
            /// </summary>
            private Hashtable m_configs;

            public DynamicFuzzyGrouping(MainPipe dataFlow, IDTSConnections90 connections,
                IDTSVariableDispenser90 variableDispenser, IDTSComponentEvents90 events,
                IDTSLogging90 log, DynamicComponentProperties props)
                : base(dataFlow, connections, variableDispenser, events, log, props)
            {
            }

            public override void Setup()
            {
                DynamicComponent.ListColumns dynamicColumns = GetDynamicColumns();
                if (dynamicColumns.Count == 0)
                    return;

                RemoveThunk();

                m_configs = GetColumnConfiguration();
                // Each dynamic column goes through AddColumn, which uses m_configs loaded just
                // above.
                foreach (IDTSOutputColumn90 dynamicCol in dynamicColumns)
                    AddColumn(dynamicCol.Name);

                // Refresh the component metadata.
                CManagedComponentWrapper instance = ComponentMetaData.Instantiate();
                // Connections are set up before AcquireConnections and closed in the finally
                // block, so validation runs with live connections.
                InitializeConnections();
                instance.AcquireConnections(null);
                try
                {
                    try
                    {
                        instance.Validate();
                    }
                    catch (Exception ex)
                    {
                        // Wraps a validation failure in a message that names the component, and
                        // keeps the original exception as the inner exception.
                        throw new Exception(string.Format(Res.DataFlowTaskPlus.FailedMetadataInitialize_2P,
                            ComponentMetaData.Name, ex.Message), ex);
                    }
                }
                finally
                {
                    // Releases connections even when validation throws, and closes them only after
                    // the instance has released them.
                    instance.ReleaseConnections();
                    CloseConnections();
                }
            }

            /// <summary>
            /// Adds a placeholder input column only when the input has no columns, and returns true
            /// only in that case.
            /// </summary>
            public override bool SetupThunk()
            {
                bool result = false;
                base.SetupThunk();

                IDTSInput90 input = GetInput();
                if (input.InputColumnCollection.Count == 0)
                {
                    result = true;

                    string thunkName = "THUNK_COLUMN";
                    IDTSOutputColumn90 thunkCol = GetDynamicColumns().Get(thunkName);
                    // The owning DynamicComponent is stored as a custom property on the dynamic
                    // column, and the placeholder's type is set through that component.
                    DynamicComponent component = (DynamicComponent)thunkCol.CustomPropertyCollection["DynamicComponent"].Value;
                    // The placeholder is a Unicode string column of length 250, with precision,
                    // scale and code page left at 0.
                    component.SetColumnType(thunkName, DataType.DT_WSTR, 250, 0, 0, 0);

                    Hashtable config = new Hashtable(StringComparer.OrdinalIgnoreCase);
                    config["InputColumn"] = thunkName;

                    // Replaces any loaded configuration with a single entry for the placeholder,
                    // so AddColumn finds a configuration for it.
                    m_configs = new Hashtable(StringComparer.OrdinalIgnoreCase);
                    m_configs[thunkName] = config;

                    AddColumn(thunkName);
                }

                return result;
            }

            /// <summary>
            /// Removes every input column whose name matches a dynamic column, going backwards so
            /// indexes stay valid. Removal goes through RemoveColumn.
            /// </summary>
            protected override void Restore()
            {
                DynamicComponent.ListColumns dynamicColumns = GetDynamicColumns();
                if (dynamicColumns.Count == 0)
                    return;

                IDTSInput90 input = GetInput();
                int inputCount = input.InputColumnCollection.Count;
                for (int i = inputCount - 1; i >= 0; i--)
                {
                    IDTSInputColumn90 inputCol = input.InputColumnCollection[i];
                    if (dynamicColumns.Exists(inputCol.Name))
                        RemoveColumn(inputCol.Name);
                }
            }
        }

        #endregion
    }
}
