/*
 * Adapts several data flow components (fuzzy lookup, import column and two script-based
 * components) to columns that are only known at run time. Each class rebuilds its input and output
 * column metadata in Setup, using the dynamic column list and a per-column configuration
 * hashtable. Restore removes the columns that Setup added. Fuzzy lookup fills its reference-column
 * node list and configuration table in Setup or SetupThunk, and AddColumn reads both, so one of
 * those must run first. The script-based classes record the output column IDs that exist before
 * reinitializing, then register as dynamic only the output columns that appeared afterwards.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml;
using System.Text;
using System.Web;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using DTSRuntime = Microsoft.SqlServer.Dts.Runtime.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;
using System.Windows;
using System.Windows.Forms;


namespace WelreRio.SqlServer.SSIS
{
    public partial class DataFlowTaskPlus : IDataFlowTaskPlus
    #region Dynamic Components
    {
        internal sealed partial class DynamicFuzzyGrouping : DynamicTransformComponent
        {
            /// <summary>
            /// Key names for fuzzy grouping settings, kept apart from the lookup's own keys even
            /// where the strings are equal.
            /// </summary>
            static class Consts
            {
                public const string ConfigResultCol = "ResultColumn";
                public const string ConfigMatchType = "MatchType";
                public const string ConfigNumerals = "Numerals";
                public const string ConfigMinSimilarity = "MinSimilarity";
                public const string ConfigCompFlags = "FuzzyComparisonFlags";
                public const string ConfigGroupCol = "GroupColumn";
                public const string ConfigSimCol = "SimilarityColumn";
            }
        }

        /// <summary>
        /// For each configured dynamic column, creates a pass-through output, an output copied from
        /// the matched reference column and, for a join type other than 0, a float similarity
        /// output. All of them go into the one output.
        /// </summary>
        internal sealed class DynamicFuzzyLookup : DynamicTransformComponent
        {
            /// <summary>
            /// The two Variable keys name properties whose values are variable names. The Config
            /// keys are looked up in per-column configuration, and several also become input column
            /// custom property names in SetInputColumnProperties.
            /// </summary>
            internal static class Consts
            {
                public const string RefTableVariable = "ReferenceTableVariable";
                public const string MatchIndexVariable = "MatchIndexNameVariable";

                public const string ConfigRefColumn = "JoinToReferenceColumn";
                public const string ConfigResultCol = "ResultColumn";
                public const string ConfigJoinType = "JoinType";
                public const string ConfigMinSimilarity = "MinSimilarity";
                public const string ConfigCompFlags = "FuzzyComparisonFlags";
                public const string ConfigCompFlagsEx = "FuzzyComparisonFlagsEx";
            }

            /// <summary>
            /// Class identifier string kept with this wrapper; it is a GUID, unlike the script
            /// components' type-name identifiers.
            /// </summary>
            public const string Clsid = "{760D7EC0-AEC6-4BEA-9CC5-E591884B6ED5}";

            /// <summary>
            /// The referenceColumn elements of ReferenceMetadataXml, searched by
            /// FindReferenceColumn to type copied columns. It is empty until Setup or SetupThunk
            /// loads it.
            /// </summary>
            XmlNodeList fuzzyLookupCompareList;
            /// <summary>
            /// Maps a dynamic column name to its configuration Hashtable; a missing entry makes
            /// AddColumn create only the pass-through column.
            /// </summary>
            Hashtable refColumns;

            public DynamicFuzzyLookup(MainPipe pipe, DTSRuntime.IDTSConnections100 connections, DTSRuntime.IDTSVariableDispenser100 variableDispenser, DTSRuntime.IDTSComponentEvents100 events, DTSRuntime.IDTSLogging100 log, DynamicComponentProperties properties)
                : base(pipe, connections, variableDispenser, events, log, properties)
            {
            }

            /// <summary>
            /// The order matters. Stale synthesized columns are removed, the reference table and
            /// match index may be replaced from variables, metadata is reinitialized, and only then
            /// is the reference XML read and each dynamic column added.
            /// </summary>
            public override void Setup()
            {
                DynamicComponent.ListColumns outputColumns = GetDynamicColumns();

                // if we don't have any dynamic columns, there is nothing to do here.
                if (outputColumns.Count == 0)
                    return;

                // remove thunk output columns to re-create them later.
                RemoveThunk();

                // take reference table from variable
                string refTable = Convert.ToString(GetVariable((string)GetProperty(Consts.RefTableVariable)));
                // Convert.ToString turns a null variable value into an empty string, so an unset
                // or empty variable leaves the existing ReferenceTableName untouched.
                if (!String.IsNullOrEmpty(refTable))
                    ComponentMetaData.CustomPropertyCollection["ReferenceTableName"].Value = refTable;

                // take match index from variable
                string matchIndex = Convert.ToString(GetVariable((string)GetProperty(Consts.MatchIndexVariable)));
                // Same rule as the reference table: an empty variable keeps the current
                // MatchIndexName.
                if (!String.IsNullOrEmpty(matchIndex))
                    ComponentMetaData.CustomPropertyCollection["MatchIndexName"].Value = matchIndex;

                // re-initialize metadata as the mere changes to variable will not trigger this
                ComponentMetaData.ValidateExternalMetadata = true;
                // The finally block turns external metadata validation off again even when
                // ReinitializeMetadata throws, so the flag is only on for this one call.
                try
                {
                    ReinitializeMetadata();
                }
                finally
                {
                    ComponentMetaData.ValidateExternalMetadata = false;
                }

                // Parsed after reinitialization so the node list describes the reference table now
                // configured, not the one from before the variables were applied.
                XmlDocument referenceMetadata = Utils.LoadXmlDocSafe((string)ComponentMetaData.CustomPropertyCollection["ReferenceMetadataXml"].Value);
                fuzzyLookupCompareList = referenceMetadata.SelectNodes("/referenceMetadata/referenceColumns/referenceColumn");
                // Loaded before the loop below because AddColumn reads it for every column.
                refColumns = GetColumnConfiguration();

                // Each dynamic column gets one to three output columns, depending on whether it
                // has configuration and on its join type.
                foreach (IDTSOutputColumn100 outputColumn in outputColumns)
                    AddColumn(outputColumn.Name);
            }

            /// <summary>
            /// Returns true only when the input has no columns. In that case it fakes one reference
            /// column named DummyColumn (DT_WSTR, length 50) and a matching configuration, then
            /// adds it so the component still has a usable shape. The result of base.SetupThunk is
            /// not used.
            /// </summary>
            public override bool SetupThunk()
            {
                bool thunked = false;
                base.SetupThunk();

                // With any input columns present, nothing is changed and false is returned.
                if (GetInput().InputColumnCollection.Count == 0)
                {
                    thunked = true;

                    string columnName = "DummyColumn";
                    ComponentMetaData.CustomPropertyCollection["ReferenceMetadataXml"].Value = string.Format(
                        "<referenceMetadata><referenceColumns><referenceColumn name=\"{0}\" dataType=\"DT_WSTR\" length=\"50\" precision=\"0\" scale=\"0\" codePage=\"0\"/></referenceColumns></referenceMetadata>",
                        columnName);

                    XmlDocument referenceMetadata = Utils.LoadXmlDocSafe((string)ComponentMetaData.CustomPropertyCollection["ReferenceMetadataXml"].Value);
                    fuzzyLookupCompareList = referenceMetadata.SelectNodes("/referenceMetadata/referenceColumns/referenceColumn");

                    // The case-insensitive comparer lets configuration keys such as
                    // joinToReferenceColumn match the constant names.
                    Hashtable columnConfig = new Hashtable(StringComparer.OrdinalIgnoreCase);
                    columnConfig["InputColumn"] = columnName;
                    columnConfig[Consts.ConfigRefColumn] = columnName;
                    columnConfig[Consts.ConfigResultCol] = columnName + "_Match";

                    refColumns = new Hashtable(StringComparer.OrdinalIgnoreCase);
                    refColumns[columnName] = columnConfig;

                    // Trace: no JoinType is configured, so it defaults to 2. This yields three
                    // outputs: DummyColumn, DummyColumn_Match typed DT_WSTR(50), and
                    // _Similarity_DummyColumn.
                    AddColumn(columnName);
                }

                return thunked;
            }

            /// <summary>
            /// Undoes Setup by removing every input column whose name is in the dynamic list;
            /// RemoveColumn also deletes the output columns derived from each one.
            /// </summary>
            protected override void Restore()
            {
                // if we don't have any dynamic configuration, there is nothing to do here.
                DynamicComponent.ListColumns dynamicOutputColumns = GetDynamicColumns();
                if (dynamicOutputColumns.Count == 0)
                    return;

                IDTSInput100 input = GetInput();

                // we use dynamic input columns so need to remove such columns
                for (int i = input.InputColumnCollection.Count - 1; i >= 0; i--)
                {
                    // The loop walks backwards because RemoveColumn deletes from the collection
                    // being indexed, so lower indices stay valid.
                    IDTSInputColumn100 inputColumn = input.InputColumnCollection[i];
                    if (dynamicOutputColumns.Exists(inputColumn.Name))
                    {
                        RemoveColumn(inputColumn.Name);
                    }
                }
            }

            /// <summary>
            /// Builds the outputs for one dynamic column. The pass-through and similarity columns
            /// point back to the input through SourceInputColumnLineageID, and the copied column is
            /// tagged with CopyFromReferenceColumn. RemoveColumn uses exactly these tags to find
            /// them again.
            /// </summary>
            public override void AddColumn(string name)
            {
                IDTSOutputColumn100 dynamicColumn = GetDynamicColumns().Get(name);
                // The bound input column supplies the data type and lineage ID for the
                // pass-through column.
                IDTSInputColumn100 inputColumn = UseDynamicColumn(dynamicColumn);

                // pass-through column
                IDTSOutputColumn100 outputColumn = null;
                outputColumn = NewOutputColumn(dynamicColumn.Name);
                outputColumn.SetDataTypeProperties(inputColumn.DataType, inputColumn.Length, inputColumn.Precision, inputColumn.Scale, inputColumn.CodePage);
                outputColumn.CustomPropertyCollection["SourceInputColumnLineageID"].Value = inputColumn.LineageID;
                outputColumn.CustomPropertyCollection["ColumnType"].Value = 0;

                IDTSOutput100 output = GetOutput();
                OnColumnAdded(output.Name, outputColumn);

                // Without configuration the column is only passed through: no join properties, no
                // copied column, no similarity column.
                Hashtable columnConfig = (Hashtable)refColumns[dynamicColumn.Name];
                if (null == columnConfig)
                    return;

                // Must run before the join type check further down, which reads the JoinType
                // property created here.
                SetInputColumnProperties(inputColumn, columnConfig);

                string refColumn = (string)GetConfiguration(columnConfig, Consts.ConfigRefColumn);
                XmlElement refElement = FindReferenceColumn(refColumn);
                // The match is case-insensitive. A name absent from the reference metadata, or a
                // null name, stops setup with an exception.
                if (null == refElement)
                    throw new Exception(string.Format(Res.DataFlowTaskPlus.RefColumnNotFound_1P, refColumn));

                // Read straight from the table, so a missing or empty ResultColumn falls back to
                // the reference name; for example, reference column City with no ResultColumn
                // yields an output named City.
                string resultCol = (string)columnConfig[Consts.ConfigResultCol];
                if (String.IsNullOrEmpty(resultCol))
                    resultCol = refColumn;

                // column copied from the reference table
                outputColumn = NewOutputColumn(resultCol);
                // The type comes from the XML attributes. An unknown dataType name makes
                // Enum.Parse throw, and a missing numeric attribute reads as an empty string that
                // int.Parse rejects.
                outputColumn.SetDataTypeProperties(
                    (DTSRuntime.DataType)Enum.Parse(typeof(DTSRuntime.DataType), refElement.GetAttribute("dataType")),
                    int.Parse(refElement.GetAttribute("length")),
                    int.Parse(refElement.GetAttribute("precision")),
                    int.Parse(refElement.GetAttribute("scale")),
                    int.Parse(refElement.GetAttribute("codePage")));
                outputColumn.CustomPropertyCollection["CopyFromReferenceColumn"].Value = refColumn;
                outputColumn.CustomPropertyCollection["ColumnType"].Value = 0;
                OnColumnAdded(output.Name, outputColumn);

                // similarity column for fuzzy joins
                if ((int)inputColumn.CustomPropertyCollection[Consts.ConfigJoinType].Value != 0)
                {
                    // Named after the reference column, so joining to City adds _Similarity_City.
                    // It is typed DT_R4 with ColumnType 3 and is only created for a join type
                    // other than 0.
                    outputColumn = NewOutputColumn(string.Format("_Similarity_{0}", refColumn));
                    outputColumn.SetDataTypeProperties(DTSRuntime.DataType.DT_R4, 0, 0, 0, 0);
                    outputColumn.CustomPropertyCollection["SourceInputColumnLineageID"].Value = inputColumn.LineageID;
                    outputColumn.CustomPropertyCollection["ColumnType"].Value = 3;
                    OnColumnAdded(output.Name, outputColumn);
                }
            }

            /// <summary>
            /// Removes one input column together with every output derived from it. Outputs are
            /// matched by source lineage ID (pass-through and similarity) or by copied reference
            /// name.
            /// </summary>
            public override void RemoveColumn(string name)
            {
                IDTSInput100 input = GetInput();
                IDTSInputColumn100 inputColumn = input.InputColumnCollection[name];
                IDTSOutput100 output = GetOutput();

                // the copied column is tagged with the joined reference column's name
                IDTSCustomProperty100 joinProperty = ExtensionMethods.FindByName(inputColumn.CustomPropertyCollection, "JoinToReferenceColumn");
                // When the JoinToReferenceColumn property is absent or empty (join type 0 blanks
                // it), the input column's own name stands in as the reference name.
                string referenceName = null != joinProperty ? Convert.ToString(joinProperty.Value) : null;
                if (string.IsNullOrEmpty(referenceName))
                    referenceName = name;

                // remove all output columns that derive from the input column
                for (int i = output.OutputColumnCollection.Count - 1; i >= 0; i--)
                {
                    // The loop walks backwards because matching columns are removed from the
                    // collection during the loop.
                    IDTSOutputColumn100 outputColumn = output.OutputColumnCollection[i];
                    IDTSCustomProperty100 property = null;

                    property = ExtensionMethods.FindByName(outputColumn.CustomPropertyCollection, "SourceInputColumnLineageID");
                    // Pass-through and similarity columns are matched here by the input column's
                    // lineage ID.
                    if (null != property && Convert.ToInt32(property.Value) == inputColumn.LineageID)
                    {
                        output.OutputColumnCollection.RemoveObjectByID(outputColumn.ID);
                    }
                    else
                    {
                        // Copied reference columns carry no lineage link, so they are matched by
                        // the reference column name instead.
                        property = ExtensionMethods.FindByName(outputColumn.CustomPropertyCollection, "CopyFromReferenceColumn");
                        if (null != property && Convert.ToString(property.Value) == referenceName)
                            output.OutputColumnCollection.RemoveObjectByID(outputColumn.ID);
                    }
                }

                // The input column goes last, after its lineage ID and properties have been read
                // for matching.
                input.InputColumnCollection.RemoveObjectByID(inputColumn.ID);
            }

            /// <summary>
            /// Adds five custom properties to the input column. Each takes its configured value
            /// converted to a fixed type, or else a default: JoinType 2, MinSimilarity 0, both flag
            /// properties 0.
            /// </summary>
            void SetInputColumnProperties(IDTSInputColumn100 inputColumn, Hashtable columnConfig)
            {
                IDTSCustomProperty100 property = null;

                property = inputColumn.CustomPropertyCollection.New();
                property.Name = Consts.ConfigRefColumn;
                property.Value = (string)GetConfiguration(columnConfig, Consts.ConfigRefColumn);

                property = inputColumn.CustomPropertyCollection.New();
                property.Name = Consts.ConfigJoinType;
                // A join type of 2 is the default whenever the configuration has no JoinType key.
                property.Value = 2;
                if (columnConfig.Contains(Consts.ConfigJoinType))
                {
                    property.Value = Convert.ToInt32(columnConfig[Consts.ConfigJoinType]);
                    // Join type 0 blanks the reference column property. RemoveColumn then falls
                    // back to the input column name when looking for the copied output.
                    if ((int)property.Value == 0)
                        inputColumn.CustomPropertyCollection[Consts.ConfigRefColumn].Value = String.Empty;
                }

                property = inputColumn.CustomPropertyCollection.New();
                property.Name = Consts.ConfigMinSimilarity;
                property.Value = 0f;
                if (columnConfig.Contains(Consts.ConfigMinSimilarity))
                    property.Value = Convert.ToSingle(columnConfig[Consts.ConfigMinSimilarity]);

                property = inputColumn.CustomPropertyCollection.New();
                property.Name = Consts.ConfigCompFlags;
                property.Value = 0;
                if (columnConfig.Contains(Consts.ConfigCompFlags))
                    property.Value = Convert.ToInt32(columnConfig[Consts.ConfigCompFlags]);

                property = inputColumn.CustomPropertyCollection.New();
                property.Name = Consts.ConfigCompFlagsEx;
                // The unsigned type is kept for both default and configured values;
                // Convert.ToUInt32 throws an OverflowException for negative numbers.
                property.Value = 0u;
                if (columnConfig.Contains(Consts.ConfigCompFlagsEx))
                    property.Value = Convert.ToUInt32(columnConfig[Consts.ConfigCompFlagsEx]);
            }

            /// <summary>
            /// Every output column made here carries the three tag properties that RemoveColumn
            /// inspects. It is also added to the DynamicColumns list for the output's ID, and the
            /// list is created on first use.
            /// </summary>
            IDTSOutputColumn100 NewOutputColumn(string name)
            {
                IDTSOutput100 output = GetOutput();
                IDTSOutputColumn100 outputColumn = output.OutputColumnCollection.New();
                outputColumn.Name = name;
                outputColumn.CustomPropertyCollection.New().Name = "CopyFromReferenceColumn";
                outputColumn.CustomPropertyCollection.New().Name = "SourceInputColumnLineageID";
                outputColumn.CustomPropertyCollection.New().Name = "ColumnType";

                DynamicComponent.ListColumns dynamicCols = (DynamicComponent.ListColumns)DynamicColumns[output.ID];
                if (null == dynamicCols)
                {
                    dynamicCols = new DynamicComponent.ListColumns();
                    DynamicColumns[output.ID] = dynamicCols;
                }

                dynamicCols.Add(outputColumn);
                return outputColumn;
            }

            /// <summary>
            /// Linear, case-insensitive search of the loaded reference columns; the first match
            /// wins, and null comes back when nothing matches.
            /// </summary>
            XmlElement FindReferenceColumn(string name)
            {
                XmlElement found = null;
                foreach (XmlElement element in fuzzyLookupCompareList)
                {
                    if (element.GetAttribute("name").Equals(name, StringComparison.OrdinalIgnoreCase))
                    {
                        found = element;
                        break;
                    }
                }

                return found;
            }
        }

        /// <summary>
        /// Creates one DT_NTEXT output per configured dynamic column. The input column stores that
        /// output's ID in an OutputColumnID property, and RemoveColumn reads it back. All work
        /// happens in Setup; AddColumn and SetColumnType do nothing.
        /// </summary>
        internal sealed class DynamicImportCol : DynamicTransformComponent
        {
            static class Consts
            {
                public const string ConfigResultCol = "ResultColumn";
                public const string ConfigBOM = "ExpectBOM";
            }

            public const string Clsid = "{9B886663-2EF8-423D-924E-D93EE2070B1B}";

            public DynamicImportCol(MainPipe pipe, DTSRuntime.IDTSConnections100 connections, DTSRuntime.IDTSVariableDispenser100 variableDispenser, DTSRuntime.IDTSComponentEvents100 events, DTSRuntime.IDTSLogging100 log, DynamicComponentProperties properties)
                : base(pipe, connections, variableDispenser, events, log, properties)
            {
            }

            public override void Setup()
            {
                DynamicComponent.ListColumns outputColumns = GetDynamicColumns();

                // if we don't have any dynamic columns, there is nothing to do here.
                if (outputColumns.Count == 0)
                    return;

                // remove thunk output columns to re-create them later.
                RemoveThunk();

                // Keyed by dynamic column name; columns without an entry are skipped below.
                Hashtable columnConfigs = GetColumnConfiguration();

                IDTSOutput100 output = GetOutput();

                // The new outputs are recorded under the output's ID, and the list is created if
                // this output has none yet.
                DynamicComponent.ListColumns dynamicCols = (DynamicComponent.ListColumns)DynamicColumns[output.ID];
                if (null == dynamicCols)
                {
                    dynamicCols = new DynamicComponent.ListColumns();
                    DynamicColumns[output.ID] = dynamicCols;
                }

                foreach (IDTSOutputColumn100 inputColumn in outputColumns)
                {
                    // An unconfigured column is neither bound as input nor given an output.
                    Hashtable columnConfig = (Hashtable)columnConfigs[inputColumn.Name];
                    if (null != columnConfig)
                    {
                        string resultCol = (string)GetConfiguration(columnConfig, Consts.ConfigResultCol);
                        // ExpectBOM is read directly rather than through GetConfiguration and
                        // interpreted by IsValueTrue.
                        bool expectBOM = IsValueTrue(columnConfig[Consts.ConfigBOM]);

                        IDTSOutputColumn100 outputColumn = output.OutputColumnCollection.New();
                        outputColumn.Name = resultCol;
                        // Every result column is DT_NTEXT, with length, precision, scale and code
                        // page all 0.
                        outputColumn.SetDataTypeProperties(DTSRuntime.DataType.DT_NTEXT, 0, 0, 0, 0);
                        dynamicCols.Add(outputColumn);
                        OnColumnAdded(output.Name, outputColumn);

                        // The output is created first because its ID is stored on the input column
                        // just below.
                        IDTSInputColumn100 useInputColumn = UseDynamicColumn(inputColumn);
                        IDTSCustomProperty100 columnNameIdProperty = useInputColumn.CustomPropertyCollection.New();
                        columnNameIdProperty.Name = "OutputColumnID";
                        columnNameIdProperty.Value = outputColumn.ID;
                        IDTSCustomProperty100 expectBOMProperty = useInputColumn.CustomPropertyCollection.New();
                        expectBOMProperty.Name = Consts.ConfigBOM;
                        expectBOMProperty.Value = expectBOM;
                    }
                }
            }

            /// <summary>
            /// Synthesizes the thunked output columns
            /// </summary>
            public override bool SetupThunk()
            {
                return false;
            }

            /// <summary>
            /// Removes every input column named in the dynamic list; each RemoveColumn also drops
            /// the linked output.
            /// </summary>
            protected override void Restore()
            {
                // if we don't have any dynamic configuration, there is nothing to do here.
                DynamicComponent.ListColumns dynamicOutputColumns = GetDynamicColumns();
                if (dynamicOutputColumns.Count == 0)
                    return;

                IDTSInput100 input = GetInput();
                IDTSOutput100 output = GetOutput();

                // we use dynamic input columns so need to remove such columns
                for (int i = input.InputColumnCollection.Count - 1; i >= 0; i--)
                {
                    // The loop walks backwards so removals do not shift the remaining indices.
                    IDTSInputColumn100 inputColumn = input.InputColumnCollection[i];
                    if (dynamicOutputColumns.Exists(inputColumn.Name))
                    {
                        RemoveColumn(inputColumn.Name);
                    }
                }
            }

            /// <summary>
            /// Does nothing: result column types are fixed to DT_NTEXT in Setup.
            /// </summary>
            public override void SetColumnType(string name, DTSRuntime.DataType dataType, int length, int precision, int scale, int codePage)
            {
            }

            /// <summary>
            /// Does nothing: outputs are created in Setup from the configuration.
            /// </summary>
            public override void AddColumn(string name)
            {
            }

            /// <summary>
            /// Uses the OutputColumnID stored in Setup to remove the output, then removes the
            /// input. Indexing by a name that is not an input column, or one lacking that property,
            /// throws.
            /// </summary>
            public override void RemoveColumn(string name)
            {
                IDTSInput100 input = GetInput();
                IDTSInputColumn100 inputColumn = input.InputColumnCollection[name];

                // the ID of the related output column is stored in a custom property of the input column
                int outputColumnLineageID = (int)inputColumn.CustomPropertyCollection["OutputColumnID"].Value;
                // The value is the output column ID saved in Setup, which is what RemoveObjectByID
                // expects.
                GetOutput().OutputColumnCollection.RemoveObjectByID(outputColumnLineageID);
                input.InputColumnCollection.RemoveObjectByID(inputColumn.ID);
            }
        }

        /// <summary>
        /// Binds the dynamic columns of every attached input as read-write and reinitializes. It
        /// then links each input column to the external metadata column of the same name, and
        /// records as dynamic only the output columns that did not exist before reinitialization.
        /// </summary>
        internal sealed class DynamicJavaScriptComponent : DynamicScriptComponentBase
        {
            /// <summary>
            /// Identified by a type name string instead of a GUID.
            /// </summary>
            public const string Clsid = "WelreRio.SqlServer.SSIS.JavaScriptComponent";

            public DynamicJavaScriptComponent(MainPipe pipe, DTSRuntime.IDTSConnections100 connections, DTSRuntime.IDTSVariableDispenser100 variableDispenser, DTSRuntime.IDTSComponentEvents100 events, DTSRuntime.IDTSLogging100 log, DynamicComponentProperties properties)
                : base(pipe, connections, variableDispenser, events, log, properties)
            {
            }

            public override void Setup()
            {
                RemoveThunk();

                // Unattached inputs are skipped here and in every later pass.
                foreach (IDTSInput100 input in ComponentMetaData.InputCollection)
                {
                    if (input.IsAttached)
                    {
                        DynamicComponent.ListColumns inputColumns = GetDynamicColumns(input.ID);

                        if (inputColumns.Count != 0)
                        {
                            // set-up input columns
                            foreach (IDTSOutputColumn100 inputColumn in inputColumns)
                                UseDynamicColumn(inputColumn, input, Microsoft.SqlServer.Dts.Pipeline.Wrapper.DTSUsageType.UT_READWRITE);
                        }
                    }
                }

                // first pass - remeber all thunked columns (we'll leave them thunked)
                Hashtable outputThunkedColumns = new Hashtable();
                // The Hashtable serves as a set of output column IDs (values are null), one per
                // attached output, taken before reinitialization.
                foreach (IDTSOutput100 output in ComponentMetaData.OutputCollection)
                {
                    if (output.IsAttached)
                    {
                        Hashtable thunkedColumns = new Hashtable();
                        foreach (IDTSOutputColumn100 outputColumn in output.OutputColumnCollection)
                            thunkedColumns[outputColumn.ID] = null;
                        outputThunkedColumns[output.ID] = thunkedColumns;
                    }
                }

                // initializeion in script can add more non-dynamic configurations based on existing configuration. Need to reinitialize to reflect the changes
                ReinitializeMetadata();

                // mark external columns for those columns that are dynamic
                foreach (IDTSInput100 input in ComponentMetaData.InputCollection)
                {
                    // This runs after reinitialization, so the external metadata columns it walks
                    // are those that reinitialization left on the input.
                    if (input.IsAttached)
                    {
                        DynamicComponent.ListColumns inputColumns = GetDynamicColumns(input.ID);

                        if (inputColumns.Count != 0)
                        {
                            foreach (IDTSExternalMetadataColumn100 inexternalColumn in input.ExternalMetadataColumnCollection)
                            {
                                // Find yields null for external columns without a dynamic
                                // counterpart, and those are left unlinked.
                                IDTSOutputColumn100 outputColumn = inputColumns.Find(inexternalColumn.Name);
                                if (null != outputColumn)
                                {
                                    UseDynamicColumn(outputColumn, input, Microsoft.SqlServer.Dts.Pipeline.Wrapper.DTSUsageType.UT_READWRITE)
                                        .ExternalMetadataColumnID = inexternalColumn.ID;
                                }
                            }
                        }
                    }
                }

                // second pass - rebuild thunked lists
                foreach (IDTSOutput100 output in ComponentMetaData.OutputCollection)
                {
                    // Only attached outputs are processed, matching the outputs that were recorded
                    // before reinitialization.
                    if (output.IsAttached)
                    {
                        // build list of thunked output columns we want to keep thunked
                        Hashtable thunkedColumns = (Hashtable)outputThunkedColumns[output.ID];

                        // remove empty thunked columns, without invalidating metadata
                        DynamicComponent.ListColumns outputColumns = new DynamicComponent.ListColumns();

                        // Example: IDs 10 and 11 existed before and 10, 11 and 25 exist now, so
                        // only column 25 is recorded as dynamic.
                        foreach (IDTSOutputColumn100 outputColumn in output.OutputColumnCollection)
                        {
                            if (!thunkedColumns.Contains(outputColumn.ID))
                                outputColumns.Add(outputColumn);
                        }

                        // Replaces any earlier list for this output, so repeated setups do not
                        // accumulate entries.
                        DynamicColumns[output.ID] = outputColumns;
                    }
                }
            }

            /// <summary>
            /// Removes the input columns bound to dynamic columns, then reinitializes so the
            /// script-defined metadata is rebuilt without them.
            /// </summary>
            protected override void Restore()
            {
                // remove dynamically created columns from SetupMetaData()                
                foreach (IDTSInput100 input in ComponentMetaData.InputCollection)
                {
                    if (input.IsAttached)
                    {
                        foreach (IDTSOutputColumn100 outputColumn in GetDynamicColumns(input.ID))
                        {
                            // The dynamic column's ID is used as the lineage ID to find the bound
                            // input column.
                            IDTSInputColumn100 inputColumn = input.InputColumnCollection.GetInputColumnByLineageID(outputColumn.ID);

                            input.InputColumnCollection.RemoveObjectByID(inputColumn.ID);
                        }
                    }
                }

                ReinitializeMetadata();
            }
        }

        internal sealed partial class DynamicJavaScriptDerived : DynamicScriptComponentBase
        {
            /// <summary>
            /// Like the JavaScript component, identified by a type name string.
            /// </summary>
            public const string Clsid = "WelreRio.SqlServer.SSIS.DerivedColumnComponent";

            public DynamicJavaScriptDerived(MainPipe pipe, DTSRuntime.IDTSConnections100 connections, DTSRuntime.IDTSVariableDispenser100 variableDispenser, DTSRuntime.IDTSComponentEvents100 events, DTSRuntime.IDTSLogging100 log, DynamicComponentProperties properties)
                : base(pipe, connections, variableDispenser, events, log, properties)
            {
            }

            /// <summary>
            /// Records the existing output column IDs, then runs the script component on a
            /// design-time instance. The generated column array is spliced into the script, the
            /// script is initialized, metadata is reinitialized and validated. Output columns that
            /// are new afterwards are announced and stored as dynamic.
            /// </summary>
            public override void Setup()
            {
                RemoveThunk();

                Hashtable outputThunkedColumns = new Hashtable();

                foreach (IDTSOutput100 output in ComponentMetaData.OutputCollection)
                {
                    if (output.IsAttached)
                    {
                        Hashtable thunkedColumns = new Hashtable();
                        foreach (IDTSOutputColumn100 outputColumn in output.OutputColumnCollection)
                            thunkedColumns[outputColumn.ID] = null;
                        outputThunkedColumns[output.ID] = thunkedColumns;
                    }
                }

                // The design-time wrapper is used for connections, reinitialization and
                // validation, separately from the metadata object.
                CManagedComponentWrapper executeComponent = ComponentMetaData.Instantiate();

                InitializeConnections();
                // Connections are prepared here and released in the finally block whether or not
                // the script steps succeed.
                executeComponent.AcquireConnections(null);
                try
                {
                    string customScript = ComponentMetaData.CustomPropertyCollection[JavaScriptConst.Program].Value as string;
                    int start, end;
                    string script = customScript;
                    // When no replace position is found, the script is kept unchanged. Otherwise
                    // the text before start, the generated definition without its last two
                    // characters, and the text from end are joined.
                    if (JavaScriptUtils.FindColumnsReplacePos(customScript, out start, out end))
                    {
                        string arrayDefinition = GetArrayDefinition();
                        script = string.Format(
                            "{0} = {1}; {2}",
                            customScript.Substring(0, start),
                            arrayDefinition.Substring(0, arrayDefinition.Length-2),
                            customScript.Substring(end));
                    }
                    // Written back before InitScript so the script component reads the text that
                    // includes the generated column array.
                    ComponentMetaData.CustomPropertyCollection[JavaScriptConst.Program].Value = script;
                    // this will assemble all user script elements and add them as dynamic columns
                    ((JavaScriptComponent)ComponentMetaData.CustomPropertyCollection["__internal_objecthandle__"].Value).InitScript();

                    executeComponent.ReinitializeMetaData();

                    // this is kept in the script only. Call validation event on actual managed component instance.
                    ((IDTSDesigntimeComponent100)executeComponent).Validate();
                }
                catch (Exception ex)
                {
                    // Any failure is rethrown with the component name and the original message,
                    // and the original exception is kept as the inner exception.
                    throw new Exception(string.Format(Res.DataFlowTaskPlus.FailedMetadataInitialize_2P, ComponentMetaData.Name, ex.Message), ex);
                }
                finally
                {
                    ((IDTSDesigntimeComponent100)executeComponent).ReleaseConnections();
                    // Pairs with InitializeConnections above.
                    CloseConnections();
                }

                // build list of thunked output keys we want to keep thunked,
                // remove empty thunked columns, without invalidating metadata
                foreach (IDTSOutput100 output in ComponentMetaData.OutputCollection)
                {
                    if (output.IsAttached)
                    {
                        // build list of thunked output columns we want to keep thunked
                        Hashtable thunkedColumns = (Hashtable)outputThunkedColumns[output.ID];

                        DynamicComponent.ListColumns outputColumns = new DynamicComponent.ListColumns();

                        foreach (IDTSOutputColumn100 outputColumn in output.OutputColumnCollection)
                        {
                            // Columns whose IDs were recorded before the script ran are left out;
                            // every other column is new.
                            if (!thunkedColumns.Contains(outputColumn.ID))
                            {
                                outputColumns.Add(outputColumn);

                                // this is added by code above
                                OnColumnAdded(output.Name, outputColumn);
                            }
                        }

                        DynamicColumns[output.ID] = outputColumns;
                    }
                }
            }

            public override bool SetupThunk()
            {
                // Always returns false and creates nothing.
                return false;
            }

            /// <summary>
            /// First removes the columns named in the expression configuration, then every recorded
            /// dynamic output column. Errors in the second pass are swallowed because a name may
            /// already be gone after the first.
            /// </summary>
            protected override void Restore()
            {
                // if we don't have any dynamic configuration, there is nothing to do here.
                DynamicComponent.ListColumns dynamicOutputColumns = GetDynamicColumns();
                if (dynamicOutputColumns.Count == 0)
                    return;

                // remove dynamically created columns from SetupMetaData()
                foreach (Hashtable config in GetConfiguration(JavaScriptConst.ExpressionElements))
                {
                    // RemoveColumn tries the input first and falls back to the output.
                    string name = (string)GetConfiguration(config, DDO.ColumnName);
                    RemoveColumn(name);
                }

                // if we use custom output, we need to remove of all columns created by the component
                foreach (IDTSOutputColumn100 outputColumn in dynamicOutputColumns)
                {
                    try
                    {
                        RemoveColumn(outputColumn.Name);
                    }
                    catch
                    {
                        // no-op
                    }
                }
            }

            /// <summary>
            /// No-op: Setup creates every column from the script and its configuration.
            /// </summary>
            public override void AddColumn(string name)
            {
                // all columns are created in Setup()
            }

            /// <summary>
            /// A name that is not an input column throws inside the try, and the same name is then
            /// removed from the output. If it is in neither, the exception from the output lookup
            /// reaches the caller.
            /// </summary>
            public override void RemoveColumn(string name)
            {
                try
                {
                    IDTSInput100 input = GetInput();
                    IDTSInputColumn100 inputColumn = input.InputColumnCollection[name];
                    input.InputColumnCollection.RemoveObjectByID(inputColumn.ID);
                }
                catch
                {
                    IDTSOutput100 output = GetOutput();
                    IDTSOutputColumn100 outputColumn = output.OutputColumnCollection[name];
                    output.OutputColumnCollection.RemoveObjectByID(outputColumn.ID);
                }
            }

            /// <summary>
            /// Builds script text that assigns an array literal to the full columns-array name,
            /// with one object per expression configuration entry. String values are encoded with
            /// JSON.stringify so quotes and line breaks stay valid script. With no entries the
            /// result is just the opening bracket, two line breaks and the closing bracket.
            /// </summary>
            string GetArrayDefinition()
            {
                StringBuilder sb = new StringBuilder();

                sb.Append(JavaScriptConst.ColumnsArrayFullName + "= [\r\n");

                bool first = true;

                // Used only to JSON-encode strings, not to run any script.
                var engine = new Jurassic.ScriptEngine();
                IDTSVirtualInputColumnCollection100 virtualCols = GetInput().GetVirtualInput().VirtualInputColumnCollection;
                var cols = new List<string>();
                // Collects the names of virtual input columns that are associated with an output
                // column; these are the candidates for the friend reference.
                for (int jj = 0; jj < virtualCols.Count; jj++)
                {
                    IDTSVirtualInputColumn100 virtualColumn = virtualCols[jj];
                    if (virtualColumn.IsAssociatedWithOutputColumn)
                    {
                        cols.Add(virtualColumn.Name);
                    }
                }

                foreach (Hashtable config in GetConfiguration(JavaScriptConst.ExpressionElements))
                {
                    // The first object is preceded by an empty line; every later one by a comma
                    // and line break.
                    if (first)
                    {
                        sb.AppendLine();
                        first = false;
                    }
                    else
                    {
                        sb.AppendLine(",");
                    }

                    sb.Append("\t{\r\n");

                    string columnName = GetConfigurationValue(config, DDO.ColumnName).ToString();
                    // If the encoder returns null, the literal null is written instead.
                    sb.AppendFormat("\t\t{0}: {1},\r\n", JavaScriptConst.ColumnName, Jurassic.Library.JSONObject.Stringify(engine, columnName) ?? "null");

                    string friendColumn = null;
                    // List.IndexOf compares names case-sensitively, so Total and total do not
                    // pair.
                    if (0 <= cols.IndexOf(columnName))
                        friendColumn = columnName;
                    if (null != friendColumn)
                    {
                        // Added only when an upstream column with the same name exists, and
                        // written as a quoted name.
                        sb.AppendFormat("\t\t{0}: {1},\r\n", JavaScriptConst.FriendExpression, Jurassic.Library.JSONObject.Stringify(engine, friendColumn));
                    }

                    // Written unquoted, so the data type value goes into the script as a bare
                    // token.
                    sb.AppendFormat("\t\t{0}: {1},\r\n", JavaScriptConst.DataType, GetConfigurationValue(config, "DataType").ToString());

                    string expression = GetConfigurationValue(config, DDO.Expression).ToString();
                    // The expression is quoted and escaped, so an expression such as a + "x"
                    // becomes one valid string literal.
                    sb.AppendFormat("\t\t{0}: {1},\r\n", JavaScriptConst.Expression, Jurassic.Library.JSONObject.Stringify(engine, expression) ?? "null");

                    // optional
                    object length = GetConfigurationValue(config, "Length");
                    // Length, precision, scale and code page are each optional: written unquoted
                    // when present, left out entirely when null.
                    if (length != null)
                        sb.AppendFormat("\t\t{0}: {1},\r\n", JavaScriptConst.Length, length);
                    object precision = GetConfigurationValue(config, "Precision");
                    if (precision != null)
                        sb.AppendFormat("\t\t{0}: {1},\r\n", JavaScriptConst.Precision, precision);
                    object scale = GetConfigurationValue(config, "Scale");
                    if (scale != null)
                        sb.AppendFormat("\t\t{0}: {1},\r\n", JavaScriptConst.Scale, scale);
                    object codePage = GetConfigurationValue(config, "CodePage");
                    if (codePage != null)
                        sb.AppendFormat("\t\t{0}: {1},\r\n", JavaScriptConst.CodePage, codePage);

                    // Every property line ends with a comma, including the last one before this
                    // closing brace.
                    sb.Append("\t}");
                }

                sb.Append("\r\n];");

                return sb.ToString();
            }
        }
        #endregion
    }
}
