/*
 * Two design-time adapters for script-based transforms. DynamicJavaScriptComponent marks dynamic
 * columns read-write on attached inputs and takes a snapshot of existing output column IDs. It
 * then reinitializes metadata, links external metadata columns to input columns by name, and
 * records the output columns created by reinitialization as that output's dynamic columns.
 * DynamicJavaScriptDerived takes the same snapshot and does the same diff, but around an
 * instantiate, acquire, reinitialize and validate sequence. Before reinitializing, it rewrites the
 * columns array inside the script configuration with text built by GetColumnsArrayDefinition. Both
 * Restore methods remove the columns that were added, and the derived variant tolerates columns
 * that are already gone.
 */
using af.S;
using Jurassic;
using Jurassic.Library;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace WelreRio.SqlServer.SSIS
{
    public partial class DataFlowTaskPlus
    {
        internal sealed class DynamicJavaScriptComponent : DynamicScriptComponentBase
        {
            public const string Clsid = "WelreRio.SqlServer.SSIS.JavaScriptComponent";

            public DynamicJavaScriptComponent(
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
                RemoveThunk();

                // Add inputs/ouputs.
                foreach (IDTSInput100 input in ComponentMetaData.InputCollection)
                {
                    // Detached inputs are skipped here and in every later loop, in both classes.
                    if (!input.IsAttached) continue;

                    var inputColumns = GetDynamicColumns(input.ID);
                    if (0 == inputColumns.Count) continue;

                    foreach (IDTSOutputColumn100 column in inputColumns)
                    {
                        // Read-write use, so the script may both read and change these column
                        // values.
                        UseDynamicColumn(column, input, DTSUsageType.UT_READWRITE);
                    }
                }

                // Keep array of columns that were internally associated during design.
                var associatedColumns = new Hashtable();
                // Snapshot of output column IDs taken before ReinitializeMetadata. Only the keys
                // matter and the values stay null. Any column missing from the snapshot afterwards
                // counts as created by reinitialization.
                foreach (IDTSOutput100 output in ComponentMetaData.OutputCollection)
                {
                    if (!output.IsAttached) continue;

                    var columns = new Hashtable();
                    foreach (IDTSOutputColumn100 outputColumn in output.OutputColumnCollection) columns[outputColumn.ID] = null;
                    associatedColumns[output.ID] = columns;
                }

                // Add metadata.
                ReinitializeMetadata();

                // Setup external columns.
                foreach (IDTSInput100 input in ComponentMetaData.InputCollection)
                {
                    if (!input.IsAttached) continue;

                    var inputColumns = GetDynamicColumns(input.ID);
                    if (0 == inputColumns.Count) continue;

                    foreach (IDTSExternalMetadataColumn100 column in input.ExternalMetadataColumnCollection)
                    {
                        IDTSOutputColumn100 inputColumn = inputColumns.Find(column.Name);
                        // An external metadata column is linked only when a dynamic column with
                        // its name exists. Unmatched ones are left unlinked.
                        if (null != inputColumn) UseDynamicColumn(inputColumn, input, DTSUsageType.UT_READWRITE).ExternalMetadataColumnID = column.ID;
                    }
                }

                // Optionally update dynamic columns.
                foreach (IDTSOutput100 output in ComponentMetaData.OutputCollection)
                {
                    if (!output.IsAttached) continue;

                    var columns = (Hashtable)associatedColumns[output.ID];

                    // Replaces the stored list instead of merging into it, so an output with no
                    // new columns ends up with an empty list.
                    var dynamicColumns = new ListColumns();
                    foreach (IDTSOutputColumn100 outputColumn in output.OutputColumnCollection)
                    {
                        // Add new columns.
                        if (columns.Contains(outputColumn.ID)) continue;

                        dynamicColumns.Add(outputColumn);
                    }

                    // Add newly created columns.
                    DynamicColumns[output.ID] = dynamicColumns;
                }
            }

            protected override void Restore()
            {
                // Remove input columns.
                foreach (IDTSInput100 input in ComponentMetaData.InputCollection)
                {
                    if (!input.IsAttached) continue;

                    var inputColumns = GetDynamicColumns(input.ID);
                    if (0 == inputColumns.Count) continue;

                    foreach (IDTSOutputColumn100 outputColumn in inputColumns)
                    {
                        // The dynamic column's ID is used as the lineage ID when looking up the
                        // matching input column.
                        var inputColumn = input.InputColumnCollection.GetInputColumnByLineageID(outputColumn.ID);
                        input.InputColumnCollection.RemoveObjectByID(inputColumn.ID);
                    }
                }

                // Redo the metadata.
                ReinitializeMetadata();
            }
        }

        internal sealed class DynamicJavaScriptDerived : DynamicScriptComponentBase
        {
            public const string Clsid = "WelreRio.SqlServer.SSIS.DerivedColumnComponent";

            internal static class Consts
            {
                public const string DerivedConfigVariable = "DerivedConfigurationVariable";
                public const string ConfigResultCol = "ResultColumn";
                public const string ConfigExpression = "Expression";
                public const string ConfigDataType = "DataType";
                public const string ConfigLength = "Length";
                public const string ConfigPrec = "Precision";
                public const string ConfigScale = "Scale";
                public const string ConfigCodePage = "CodePage";
            }

            public DynamicJavaScriptDerived(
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
                RemoveThunk();

                var associatedColumns = new Hashtable();
                foreach (IDTSOutput100 output in ComponentMetaData.OutputCollection)
                {
                    if (!output.IsAttached) continue;

                    var columns = new Hashtable();
                    foreach (IDTSOutputColumn100 outputColumn in output.OutputColumnCollection) columns[outputColumn.ID] = null;
                    associatedColumns[output.ID] = columns;
                }

                // Redo the metadata.
                // Setting incorrect expression in the designer causes the whole thing to break - this is to recover from that state on design time.
                var component = ComponentMetaData.Instantiate();
                // Connections are opened before AcquireConnections. The finally block releases and
                // closes them in reverse order, even when a step fails.
                InitializeConnections();
                ((IDTSDesigntimeComponent100)component).AcquireConnections(null);
                try
                {
                    var jsConfig = ComponentMetaData.CustomPropertyCollection[A.bme(-516227886)].Value as string;

                    // Try to replace columns properly.
                    string newJsConfig = jsConfig;
                    // When the columns array is found, the text before pos1 and from pos2 onward
                    // is kept, and the middle is replaced by the new definition minus its last two
                    // characters. Otherwise the configuration is written back unchanged.
                    if (JavaScriptUtils.FindColumnsReplacePos(jsConfig, out var pos1, out var pos2))
                    {
                        var arrayDefinition = GetColumnsArrayDefinition();

                        newJsConfig = string.Format(A.bme(-516166693),
                                                    jsConfig.Substring(0, pos1),
                                                    arrayDefinition.Substring(0, arrayDefinition.Length - 2),
                                                    jsConfig.Substring(pos2));
                    }

                    ComponentMetaData.CustomPropertyCollection[A.bme(-516227886)].Value = newJsConfig;

                    // Call additional initialization of JS engine.
                    ((JavaScriptComponent)ComponentMetaData.CustomPropertyCollection[A.bme(-516213826)].Value).InitScript();

                    ((IDTSDesigntimeComponent100)component).ReinitializeMetaData();
                    ((IDTSDesigntimeComponent100)component).Validate();
                }
                catch (Exception e)
                {
                    // Wraps any failure with the component name and the inner message, and keeps
                    // the original exception as the inner one.
                    throw new Exception(string.Format(Res.DataFlowTaskPlus.FailedMetadataInitialize_2P, ComponentMetaData.Name, e.Message),
                                        e);
                }
                finally
                {
                    ((IDTSDesigntimeComponent100)component).ReleaseConnections();
                    CloseConnections();
                }

                // Optionally update dynamic columns.
                foreach (IDTSOutput100 output in ComponentMetaData.OutputCollection)
                {
                    if (!output.IsAttached) continue;

                    var columns = (Hashtable)associatedColumns[output.ID];

                    var dynamicColumns = new ListColumns();
                    foreach (IDTSOutputColumn100 outputColumn in output.OutputColumnCollection)
                    {
                        // Add new columns.
                        if (columns.Contains(outputColumn.ID)) continue;

                        dynamicColumns.Add(outputColumn);

                        // Unlike DynamicJavaScriptComponent, this variant also raises
                        // OnColumnAdded for each new column.
                        OnColumnAdded(output.Name, outputColumn);
                    }

                    // Add newly created columns.
                    DynamicColumns[output.ID] = dynamicColumns;
                }
            }

            public override bool SetupThunk()
            {
                return false;
            }

            protected override void Restore()
            {
                var dynamicColumns = GetDynamicColumns();
                if (dynamicColumns.Count == 0) return;

                // Result columns named in the settings are removed first.
                var derivedTable = GetConfiguration(A.bme(-516242330));

                foreach (Hashtable derivedConfig in derivedTable)
                {
                    var resultColumn = (string)GetConfiguration(derivedConfig, A.bme(-516243233));

                    RemoveColumn(resultColumn);
                }

                // Handle broken scenario in-case configuration is not be valid to allow recovery.
                foreach (IDTSOutputColumn100 outputColumn in dynamicColumns)
                {
                    // A second pass removes whatever is still recorded as dynamic, covering
                    // settings that no longer name every column. Failures here are ignored,
                    // including for columns the first pass has already removed.
                    try
                    {
                        RemoveColumn(outputColumn.Name);
                    }
                    catch
                    {
                        // Ignore:  Column may not exist.
                    }
                }
            }

            public override void AddColumn(string columnName)
            {
                // Ignore  - because we can't setup configuration data.
            }

            /// <summary>
            /// Tries the input collection first and falls back to the output collection on any
            /// exception. If neither holds the name, the output lookup's exception propagates.
            /// Restore's second pass swallows that exception, but its first pass does not.
            /// </summary>
            public override void RemoveColumn(string columnName)
            {
                // Unfinished script components can be added by the default pipeline without proper metadata.
                try
                {
                    var input = GetInput();
                    var columnInput = input.InputColumnCollection[columnName];
                    input.InputColumnCollection.RemoveObjectByID(columnInput.ID);
                }
                catch
                {
                    var output = GetOutput();
                    var outputColumn = output.OutputColumnCollection[columnName];
                    output.OutputColumnCollection.RemoveObjectByID(outputColumn.ID);
                }
            }

            /// <summary>
            /// Builds script source that assigns the columns array, with one object per
            /// derived-column entry and a separator between entries. String values go through
            /// JSONObject.Stringify for quoting, with a fallback literal when it returns null. The
            /// data type and the numeric fields are written without quoting, and null or empty
            /// optional fields are left out.
            /// </summary>
            private string GetColumnsArrayDefinition()
            {
                var definition = new StringBuilder();
                definition.Append(JavaScriptConst.ColumnsArrayFullName);
                definition.Append(A.bme(-516227847));

                bool first = true;
                // JSONObject.Stringify needs a script engine, so one is created for the whole
                // build.
                var engine = new ScriptEngine();

                // Collect input columns already associated with output columns.
                var virtualColumns = GetInput().GetVirtualInput().VirtualInputColumnCollection;
                var associatedColumns = new List<string>();
                for (int columnIndex = 0; columnIndex < virtualColumns.Count; columnIndex++)
                {
                    IDTSVirtualInputColumn100 virtualColumn = virtualColumns[columnIndex];
                    // Names of virtual input columns already tied to output columns. A derived
                    // column whose result name is in this list also gets a source entry.
                    if (virtualColumn.IsAssociatedWithOutputColumn) associatedColumns.Add(virtualColumn.Name);
                }

                foreach (Hashtable derivedConfig in GetConfiguration(A.bme(-516242330)))
                {
                    // The first entry only starts a new line. Every later entry is preceded by the
                    // separator line.
                    if (first)
                    {
                        definition.AppendLine();
                        first = false;
                    }
                    else
                    {
                        definition.AppendLine(A.bme(-516176617));
                    }

                    definition.Append(A.bme(-516227854));

                    // A missing or empty result column makes GetConfigValue return null and
                    // ToString throw, so every entry needs one.
                    string resultColumn = GetConfigValue(derivedConfig, A.bme(-516243233)).ToString();
                    definition.AppendFormat(A.bme(-516227859), A.bme(-516174394),
                                            JSONObject.Stringify(engine, resultColumn, null, null) ?? A.bme(-516208175));

                    string itemFormat = A.bme(-516227942);

                    string sourceColumn = null;
                    // List IndexOf compares case-sensitively, so the source entry appears only on
                    // an exact name match.
                    if (associatedColumns.IndexOf(resultColumn) >= 0) sourceColumn = resultColumn;
                    if (sourceColumn != null)
                        definition.AppendFormat(itemFormat, A.bme(-516227955), JSONObject.Stringify(engine, sourceColumn, null, null));

                    // The data type is required in the same way and is inserted without quoting.
                    definition.AppendFormat(A.bme(-516227919), A.bme(-516228022), GetConfigValue(derivedConfig, A.bme(-516184578)).ToString());

                    string expression = GetConfigValue(derivedConfig, A.bme(-516242898)).ToString();
                    definition.AppendFormat(itemFormat, A.bme(-516227749),
                                            JSONObject.Stringify(engine, expression, null, null) ?? A.bme(-516208175));

                    object length = GetConfigValue(derivedConfig, A.bme(-516184736));
                    // Length, precision, scale and code page are each inserted without quoting,
                    // and only when they are present and non-empty.
                    if (length != null) definition.AppendFormat(itemFormat, A.bme(-516184698), length);

                    object precision = GetConfigValue(derivedConfig, A.bme(-516184801));
                    if (precision != null) definition.AppendFormat(itemFormat, A.bme(-516218961), precision);

                    object scale = GetConfigValue(derivedConfig, A.bme(-516184817));
                    if (scale != null) definition.AppendFormat(itemFormat, A.bme(-516200468), scale);

                    object codePage = GetConfigValue(derivedConfig, A.bme(-516240214));
                    if (codePage != null) definition.AppendFormat(itemFormat, A.bme(-516227973), codePage);

                    definition.Append(A.bme(-516227766));
                }

                definition.Append(A.bme(-516227771));

                return definition.ToString();
            }

            /// <summary>
            /// Treats an empty string like a missing key and returns null. Any other value,
            /// including non-string ones, is returned as stored.
            /// </summary>
            private object GetConfigValue(Hashtable config, string name)
            {
                object value = config[name];
                if (value is string && string.IsNullOrEmpty((string)value)) value = null;

                return value;
            }
        }
    }
}
