/*
 * Builds the design-time shape of a lookup transform whose input columns are only known at run
 * time. Setup returns early when there are no dynamic columns. Otherwise it calls RemoveThunk and
 * reads two variables whose names come from component properties, writing non-empty values into
 * custom properties. It then reinitializes metadata, loads the column-configuration XML into
 * columnList and the per-column settings into columnTable, and calls AddColumn for each dynamic
 * column. AddColumn reads both fields, so Setup or SetupThunk must fill them first. Every output
 * column it creates carries either the input's LineageID or a reference-column name, and
 * RemoveColumn, driven by Restore, uses those to find and delete the columns again.
 */
using af.S;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using System;
using System.Collections;
using System.Xml;
using DataType = Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType;

namespace WelreRio.SqlServer.SSIS
{
    public partial class DataFlowTaskPlus : IDataFlowTaskPlus
    {
        internal sealed class DynamicFuzzyLookup : DynamicTransformComponent
        {
            public const string Clsid = "{AD9B9B83-DB60-4188-B57D-93C5155DFACC}";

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
            /// Column elements selected from the column-configuration XML. FindColumn scans this
            /// list, so it must be loaded before AddColumn reaches a configured column.
            /// </summary>
            private XmlNodeList columnList;
            /// <summary>
            /// Per-column settings keyed by input column name, each value a Hashtable of its own.
            /// AddColumn passes a column straight through without lookup columns when its name has
            /// no entry here.
            /// </summary>
            private Hashtable columnTable;

            public DynamicFuzzyLookup(
                MainPipe pipe,
                  IDTSConnections100 connections,
                  IDTSVariableDispenser100 variableDispenser,
                  IDTSComponentEvents100 components,
                  IDTSLogging100 log,
                  DynamicComponentProperties properties) : base(pipe, connections, variableDispenser, components, log, properties)
            {
            }

            public override void Setup()
            {
                var dynamicColumns = GetDynamicColumns();

                // With no dynamic columns the component keeps its designed state, including any
                // thunk, and none of the later steps run.
                if (dynamicColumns.Count == 0) return;

                RemoveThunk();

                // GetProperty yields a variable name and GetVariable yields that variable's value.
                // A null or empty result leaves the existing custom property as it is rather than
                // blanking it.
                var referenceTableVariable = Convert.ToString(GetVariable((string)GetProperty(A.bme(-516228566))));
                if (!string.IsNullOrEmpty(referenceTableVariable)) ComponentMetaData.CustomPropertyCollection[A.bme(-516228407)].Value = referenceTableVariable;

                var matchIndexVariable = Convert.ToString(GetVariable((string)GetProperty(A.bme(-516228368))));
                if (!string.IsNullOrEmpty(matchIndexVariable)) ComponentMetaData.CustomPropertyCollection[A.bme(-516228449)].Value = matchIndexVariable;

                // ReinitializeMetadata runs with external-metadata validation switched on. The
                // finally block turns it off again even when reinitialization throws.
                ComponentMetaData.ValidateExternalMetadata = true;
                try
                {
                    ReinitializeMetadata();
                }
                finally
                {
                    ComponentMetaData.ValidateExternalMetadata = false;
                }

                // Parsed with Utils.LoadXmlDocSafe after reinitialization. The selected nodes
                // replace columnList, which FindColumn searches.
                var columnConfigDoc = Utils.LoadXmlDocSafe((string)ComponentMetaData.CustomPropertyCollection[A.bme(-516228478)].Value);

                columnList = columnConfigDoc.SelectNodes(A.bme(-516228433));

                // columnTable has to be set before the loop below, because each AddColumn call
                // looks its column's settings up here.
                columnTable = GetColumnConfiguration();

                foreach (IDTSOutputColumn100 column in dynamicColumns) AddColumn(column.Name);
            }

            /// <summary>
            /// Only acts when the input has no columns. It then creates a single placeholder
            /// column, writes placeholder XML into the configuration property, builds columnList
            /// and columnTable by hand instead of reading them, and returns true. Otherwise it
            /// returns false after base.SetupThunk.
            /// </summary>
            public override bool SetupThunk()
            {
                bool ret = false;

                base.SetupThunk();

                // Add output column placeholders.
                // ATTN: We have all the metadata in the configuration so we should just setup the columns now.
                if (GetInput().InputColumnCollection.Count == 0)
                {
                    // True tells the caller that a placeholder was added.
                    ret = true;

                    // Establish variable name.
                    string variableName = A.bme(-516239382);

                    // Setup placeholder reference metadata.
                    ComponentMetaData.CustomPropertyCollection[A.bme(-516228478)].Value = string.Format(A.bme(-516228247), variableName);

                    // Refresh column list.
                    var columnConfigDoc = Utils.LoadXmlDocSafe((string)ComponentMetaData.CustomPropertyCollection[A.bme(-516228478)].Value);

                    // Re-selected from the XML that was just written, so FindColumn can resolve
                    // the placeholder's reference column during AddColumn below.
                    columnList = columnConfigDoc.SelectNodes(A.bme(-516228433));

                    // Need to also reload the column configuration - the first time it will be empty.
                    var column = new Hashtable(StringComparer.OrdinalIgnoreCase);
                    // One settings entry for the placeholder. Two keys map to the placeholder name
                    // and the third maps to the name plus a suffix, so AddColumn finds a reference
                    // column and a result column name for it.
                    column[A.bme(-516239579)] = variableName;
                    column[A.bme(-516228166)] = variableName;
                    column[A.bme(-516243233)] = variableName + A.bme(-516228186);
                    // Both tables ignore case, so lookups by column name match regardless of
                    // casing.
                    columnTable = new Hashtable(StringComparer.OrdinalIgnoreCase);
                    columnTable[variableName] = column;

                    // Runs only after columnList and columnTable are set, because AddColumn reads
                    // both.
                    AddColumn(variableName);
                }

                return ret;
            }

            /// <summary>
            /// Undoes Setup by removing each input column whose name is among the dynamic columns.
            /// The loop walks backward because RemoveColumn deletes from the collection being
            /// indexed, and a forward walk would skip the element after each removal.
            /// </summary>
            protected override void Restore()
            {
                var dynamicColumns = GetDynamicColumns();
                if (dynamicColumns.Count == 0) return;

                var input = GetInput();
                for (int inputColumnIndex = input.InputColumnCollection.Count - 1; inputColumnIndex >= 0; inputColumnIndex--)
                {
                    IDTSInputColumn100 inputColumn = input.InputColumnCollection[inputColumnIndex];

                    if (dynamicColumns.Exists(inputColumn.Name)) RemoveColumn(inputColumn.Name);
                }
            }

            /// <summary>
            /// Produces up to three output columns per dynamic column. The first is always a
            /// pass-through copy of the input column. When the column has settings, a lookup result
            /// column follows, typed from the reference column's XML attributes. A DT_R4 column is
            /// added as well when the input's join-type property is non-zero. Example: input X
            /// configured with reference R and no result name gives outputs X, R and one column
            /// named by formatting R.
            /// </summary>
            public override void AddColumn(string columnName)
            {
                IDTSOutputColumn100 inputDynamicColumn = GetDynamicColumns().Get(columnName);
                IDTSInputColumn100 inputColumn = UseDynamicColumn(inputDynamicColumn);

                IDTSOutputColumn100 outputColumn = null;

                // Add copy of input column.
                outputColumn = CreateOutputColumn(inputDynamicColumn.Name);
                // The pass-through output copies the input column's type, length, precision, scale
                // and code page exactly.
                outputColumn.SetDataTypeProperties(inputColumn.DataType, inputColumn.Length, inputColumn.Precision, inputColumn.Scale,
                                                   inputColumn.CodePage);
                // Stores the input column's LineageID. RemoveColumn matches on this value to
                // delete the pass-through column and the DT_R4 column together with their input.
                outputColumn.CustomPropertyCollection[A.bme(-516242763)].Value = inputColumn.LineageID;
                outputColumn.CustomPropertyCollection[A.bme(-516228814)].Value = 0;

                var output = GetOutput();
                OnColumnAdded(output.Name, outputColumn);

                // Add optional reference table column.
                var columnConfig = (Hashtable)columnTable[inputDynamicColumn.Name];
                // Without settings the column is only passed through, and no lookup properties are
                // added to the input column.
                if (columnConfig == null) return;

                // Setup lookup column.
                SetColumnConfiguration(inputColumn, columnConfig);

                // Get configuration to add lookup column.
                var referenceColumn = (string)GetConfiguration(columnConfig, A.bme(-516228166));
                // The configured reference column must exist in columnList. If it does not, this
                // throws after the pass-through column has been added and SetColumnConfiguration
                // has already added the lookup properties to the input column.
                var referenceColumnNode = FindColumn(referenceColumn);
                if (referenceColumnNode == null) throw new Exception(string.Format(Res.DataFlowTaskPlus.RefColumnNotFound_1P, referenceColumn));

                // An empty or missing result name falls back to the reference column's name.
                var resultColumn = (string)columnConfig[A.bme(-516243233)];
                if (string.IsNullOrEmpty(resultColumn)) resultColumn = referenceColumn;

                // Add output column.
                outputColumn = CreateOutputColumn(resultColumn);
                // Type, length, precision, scale and code page come from attributes of the
                // reference column's XML element. A missing attribute reads as an empty string,
                // which makes Enum.Parse or int.Parse throw.
                outputColumn.SetDataTypeProperties((DataType)Enum.Parse(typeof(DataType), referenceColumnNode.GetAttribute(A.bme(-516228022))),
                                                   int.Parse(referenceColumnNode.GetAttribute(A.bme(-516184698))),
                                                   int.Parse(referenceColumnNode.GetAttribute(A.bme(-516218961))),
                                                   int.Parse(referenceColumnNode.GetAttribute(A.bme(-516200468))),
                                                   int.Parse(referenceColumnNode.GetAttribute(A.bme(-516227973))));
                // Tags this output with the reference column name. RemoveColumn compares the tag
                // against the input's join property to find it.
                outputColumn.CustomPropertyCollection[A.bme(-516227992)].Value = referenceColumn;
                outputColumn.CustomPropertyCollection[A.bme(-516228814)].Value = 0;

                OnColumnAdded(output.Name, outputColumn);

                // Optionally add additional output column.
                if (0 != (int)inputColumn.CustomPropertyCollection[A.bme(-516228074)].Value)
                {
                    // Reads the join-type property that SetColumnConfiguration created. It
                    // defaults to 2, so this extra column is added unless the settings set the
                    // join type to 0.
                    outputColumn = CreateOutputColumn(string.Format(A.bme(-516228619), referenceColumn));
                    outputColumn.SetDataTypeProperties(DataType.DT_R4, 0, 0, 0, 0);
                    // Linked to the input's lineage like the pass-through column, so RemoveColumn
                    // deletes it through the same check.
                    outputColumn.CustomPropertyCollection[A.bme(-516242763)].Value = inputColumn.LineageID;
                    outputColumn.CustomPropertyCollection[A.bme(-516228814)].Value = 3;

                    OnColumnAdded(output.Name, outputColumn);
                }
            }

            /// <summary>
            /// Deletes every output column whose lineage property equals this input's LineageID or
            /// whose reference-name property equals the join reference name. The input column
            /// itself is removed last.
            /// </summary>
            public override void RemoveColumn(string columnName)
            {
                var input = GetInput();
                var inputColumn = input.InputColumnCollection[columnName];

                // The lookup output is tagged with the joined reference column's name.
                var joinProperty = inputColumn.CustomPropertyCollection.FindByName(A.bme(-516228166));
                var referenceName = null != joinProperty ? Convert.ToString(joinProperty.Value) : null;
                // When the join property is missing or empty, which is the case for join type 0,
                // the column's own name is used as the reference name.
                if (string.IsNullOrEmpty(referenceName)) referenceName = columnName;

                // Remove all child columns resulting from the specified column.
                var output = GetOutput();
                // Walks backward because removals shift the indices of later columns.
                for (int outputColumnIndex = output.OutputColumnCollection.Count - 1; outputColumnIndex >= 0; outputColumnIndex--)
                {
                    IDTSOutputColumn100 outputColumn = output.OutputColumnCollection[outputColumnIndex];

                    IDTSCustomProperty100 property = null;
                    property = outputColumn.CustomPropertyCollection.FindByName(A.bme(-516242763));
                    if (null != property && Convert.ToInt32(property.Value) == inputColumn.LineageID)
                    {
                        output.OutputColumnCollection.RemoveObjectByID(outputColumn.ID);
                        // Skips the reference-name check for a column that has already been
                        // removed.
                        continue;
                    }

                    property = outputColumn.CustomPropertyCollection.FindByName(A.bme(-516227992));
                    if (null != property && Convert.ToString(property.Value) == referenceName) output.OutputColumnCollection.RemoveObjectByID(outputColumn.ID);
                }

                // Removed last, because the loop above still needs this column's LineageID and
                // properties.
                input.InputColumnCollection.RemoveObjectByID(inputColumn.ID);
            }

            /// <summary>
            /// Adds five custom properties to the input column: join reference, join type (default
            /// 2), minimum similarity (default 0.0f), comparison flags (default 0) and extended
            /// flags (default 0u). Each default is overwritten when its key appears in the
            /// settings. The Convert calls throw on values that are not numeric.
            /// </summary>
            private void SetColumnConfiguration(IDTSInputColumn100 inputColumn, Hashtable columnConfig)
            {
                // Add column reference.
                var columnReference = inputColumn.CustomPropertyCollection.New();
                columnReference.Name = A.bme(-516228166);
                // The reference name comes from GetConfiguration rather than a plain indexer,
                // unlike the optional settings below.
                columnReference.Value = (string)GetConfiguration(columnConfig, A.bme(-516228166));

                // Add join type.
                columnReference = inputColumn.CustomPropertyCollection.New();
                columnReference.Name = A.bme(-516228074);
                columnReference.Value = 2;
                if (columnConfig.Contains(A.bme(-516228074)))
                {
                    columnReference.Value = Convert.ToInt32(columnConfig[A.bme(-516228074)]);
                    // A join type of 0 clears the reference property, so RemoveColumn then falls
                    // back to the column name.
                    if ((int)columnReference.Value == 0)
                        inputColumn.CustomPropertyCollection[A.bme(-516228166)].Value = string.Empty;
                }

                // Add minimum similarity.
                columnReference = inputColumn.CustomPropertyCollection.New();
                columnReference.Name = A.bme(-516228579);
                columnReference.Value = 0.0f;
                if (columnConfig.Contains(A.bme(-516228579)))
                    columnReference.Value = Convert.ToSingle(columnConfig[A.bme(-516228579)]);

                // Add comparison flags.
                columnReference = inputColumn.CustomPropertyCollection.New();
                columnReference.Name = A.bme(-516228607);
                columnReference.Value = 0;
                if (columnConfig.Contains(A.bme(-516228607)))
                    columnReference.Value = Convert.ToInt32(columnConfig[A.bme(-516228607)]);

                // Add extended comparison flags.
                columnReference = inputColumn.CustomPropertyCollection.New();
                columnReference.Name = A.bme(-516228089);
                // Stored as unsigned, unlike the plain flags above, so it is converted with
                // ToUInt32.
                columnReference.Value = 0u;
                if (columnConfig.Contains(A.bme(-516228089)))
                    columnReference.Value = Convert.ToUInt32(columnConfig[A.bme(-516228089)]);
            }

            /// <summary>
            /// Creates an output column with three empty named custom properties, so callers can
            /// set them by name through the indexer. The column is also recorded in DynamicColumns
            /// under the output's ID.
            /// </summary>
            private IDTSOutputColumn100 CreateOutputColumn(string columnName)
            {
                var output = GetOutput();

                var outputColumn = output.OutputColumnCollection.New();
                outputColumn.Name = columnName;
                outputColumn.CustomPropertyCollection.New().Name = A.bme(-516227992);
                outputColumn.CustomPropertyCollection.New().Name = A.bme(-516242763);
                outputColumn.CustomPropertyCollection.New().Name = A.bme(-516228814);

                // Add to dynamic columns.
                var dynamicColumns = (ListColumns)DynamicColumns[output.ID];
                // The list for this output is created on first use and reused after that.
                if (null == dynamicColumns)
                {
                    dynamicColumns = new ListColumns();
                    DynamicColumns[output.ID] = dynamicColumns;
                }
                dynamicColumns.Add(outputColumn);

                return outputColumn;
            }

            /// <summary>
            /// Linear, case-insensitive search of columnList by one attribute. The first match
            /// wins, and the result is null when nothing matches.
            /// </summary>
            private XmlElement FindColumn(string columnName)
            {
                XmlElement columnElement = null;

                foreach (XmlElement node in columnList)
                    if (node.GetAttribute(A.bme(-516174394))
                        .Equals(columnName, StringComparison.OrdinalIgnoreCase))
                    {
                        columnElement = node;
                        break;
                    }

                return columnElement;
            }
        }
    }
}
