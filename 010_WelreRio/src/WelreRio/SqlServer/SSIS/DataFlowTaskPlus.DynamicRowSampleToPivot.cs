/*
 * Adapts several SSIS data flow transforms so that their column layout can be built at run time
 * from dynamic columns. A dynamic column is an upstream output column obtained through
 * GetDynamicColumns. Each nested class overrides the same hooks. SetupThunk puts in a THUNK_COLUMN
 * placeholder when the component has no real inputs yet. Setup removes that placeholder and wires
 * the dynamic columns into inputs and outputs, either directly or by running the component's own
 * ReinitializeMetaData between acquiring and releasing connections. Restore undoes what Setup did,
 * and for the term extraction and template classes it reads fields that only Setup assigns, so it
 * must run on the same instance after Setup. DynamicColumns is a shared table keyed by output ID
 * that holds the output columns these classes create.
 */
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using System;
using System.Collections;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace WelreRio.SqlServer.SSIS
{
    public partial class DataFlowTaskPlus : IDataFlowTaskPlus
    {
        #region DynamicComponent

        /// <summary>
        /// Copies every used dynamic input column to every output with the same data type. Each
        /// copy is tagged with the input's lineage ID so that RemoveColumn can find it again.
        /// </summary>
        internal class DynamicRowSample : DynamicTransformComponent
        {
            public const string Clsid = "{19FBD9D1-7707-49F8-8EB2-BD7C6DA183C2}";

            public DynamicRowSample(MainPipe dataFlow,
                IDTSConnections90 connections, IDTSVariableDispenser90 variableDispenser,
                IDTSComponentEvents90 events, IDTSLogging90 log,
                DynamicComponentProperties props) : base(dataFlow, connections, variableDispenser, events, log, props) { }

            /// <summary>
            /// Setup dynamic metadata.
            /// </summary>
            public override void Setup()
            {
                // With no dynamic columns, Setup returns at once and leaves any placeholder from
                // SetupThunk in place.
                ListColumns dynamicColumns = GetDynamicColumns();
                if (dynamicColumns.Count == 0)
                    return;

                // Remove thunk column since now we will have real dynamic inputs
                RemoveThunk();

                // Use all dynamic columns in standard way
                foreach (IDTSOutputColumn90 fromColumn in dynamicColumns)
                    AddColumn(fromColumn.Name);
            }

            /// <summary>
            /// Returns true only when THUNK_COLUMN was added here. The result of base.SetupThunk is
            /// ignored.
            /// </summary>
            public override bool SetupThunk()
            {
                bool addedThunk = false;

                base.SetupThunk();

                IDTSInput90 input = GetInput();

                // No dynamic inputs yet, set thunk column.
                if (input.InputColumnCollection.Count == 0)
                {
                    addedThunk = true;
                    // AddColumn resolves the name through GetDynamicColumns, so a dynamic column
                    // named THUNK_COLUMN must be obtainable there at this point.
                    AddColumn("THUNK_COLUMN");
                }

                return addedThunk;
            }

            /// <summary>
            /// Removes only the input columns whose names match a dynamic column; other input
            /// columns are kept.
            /// </summary>
            protected override void Restore()
            {
                ListColumns dynamicColumns = GetDynamicColumns();
                if (dynamicColumns.Count == 0)
                    return;

                IDTSInput90 input = GetInput();
                // Iterates backwards because RemoveColumn deletes from this same collection, and a
                // forward index would skip the column after each removal.
                for (int columnIndex = input.InputColumnCollection.Count - 1; columnIndex >= 0; columnIndex--)
                {
                    IDTSInputColumn90 inputColumn = input.InputColumnCollection[columnIndex];
                    if (dynamicColumns.Exists(inputColumn.Name))
                        RemoveColumn(inputColumn.Name);
                }
            }

            public override void AddColumn(string colName)
            {
                // UseDynamicColumn makes the dynamic column an input column. The returned input
                // column then supplies the type, length, precision, scale and code page for every
                // output copy.
                IDTSOutputColumn90 dynamicCol = GetDynamicColumns().Get(colName);

                IDTSInputColumn90 inColumn = UseDynamicColumn(dynamicCol);

                // One output column is created per output, so with two outputs a single call adds
                // two output columns with the same name.
                foreach (IDTSOutput90 output in ComponentMetaData.OutputCollection)
                {
                    IDTSOutputColumn90 outColumn = output.OutputColumnCollection.New();
                    outColumn.Name = dynamicCol.Name;
                    outColumn.SetDataTypeProperties(
                        inColumn.DataType,
                        inColumn.Length,
                        inColumn.Precision,
                        inColumn.Scale,
                        inColumn.CodePage);

                    // The DynamicColumns entry for an output is created lazily on first use, so
                    // several calls keep adding to the same list.
                    ListColumns dynaCols = (ListColumns)DynamicColumns[output.ID];
                    if (dynaCols == null)
                    {
                        dynaCols = new ListColumns();
                        DynamicColumns[output.ID] = dynaCols;
                    }

                    dynaCols.Add(outColumn);

                    // This property is the only link from an output column back to its source
                    // input. RemoveColumn reads it from every output column and casts it to int.
                    IDTSCustomProperty90 cp = outColumn.CustomPropertyCollection.New();
                    cp.Name = "InputColumnLineageID";
                    cp.Value = inColumn.LineageID;

                    OnColumnAdded(outColumn);
                }
            }

            public override void RemoveColumn(string colName)
            {
                IDTSInput90 input = GetInput();
                IDTSInputColumn90 inColumn = input.InputColumnCollection[colName];

                foreach (IDTSOutput90 output in ComponentMetaData.OutputCollection)
                {
                    // Walks backwards because columns are removed by ID while the loop indexes the
                    // same collection.
                    for (int columnIndex = output.OutputColumnCollection.Count - 1; columnIndex >= 0; columnIndex--)
                    {
                        IDTSOutputColumn90 _outColumn = output.OutputColumnCollection[columnIndex];
                        // Every output column is expected to carry InputColumnLineageID, as
                        // AddColumn sets it. A column created any other way would make this lookup
                        // or cast fail.
                        int inputColumnLineageID = (int)_outColumn.CustomPropertyCollection["InputColumnLineageID"].Value;
                        if (inputColumnLineageID == inColumn.LineageID)
                            output.OutputColumnCollection.RemoveObjectByID(_outColumn.ID);
                    }
                }
                // The input column is removed last, after all output columns that point at its
                // lineage ID are gone.
                input.InputColumnCollection.RemoveObjectByID(inColumn.ID);
            }
        }

        /// <summary>
        /// Lets the hosted script component rebuild its own outputs. The dynamic columns are
        /// read-write inputs, and the columns that ReinitializeMetaData adds are recorded as
        /// dynamic.
        /// </summary>
        internal class DynamicScriptComponent : DynamicTransformComponent
        {
            public const string Clsid = "WelreRio.SqlServer.SSIS.ScriptComponentHostPlus, WelreRio.SSISPlus, Version=1.0.0.0, Culture=neutral, PublicKeyToken=16cf490bb80c34ea";

            public DynamicScriptComponent(MainPipe dataFlow,
                IDTSConnections90 connections, IDTSVariableDispenser90 variableDispenser,
                IDTSComponentEvents90 events, IDTSLogging90 log,
                DynamicComponentProperties props) : base(dataFlow, connections, variableDispenser, events, log, props) { }

            /// <summary>
            /// Setup dynamic metadata.
            /// </summary>
            public override void Setup()
            {
                // Unlike the other classes, the placeholder is removed even when no input has
                // dynamic columns.
                RemoveThunk();

                // Use all dynamic columns in standard way
                foreach (IDTSInput90 input in ComponentMetaData.InputCollection)
                {
                    // Dynamic columns are looked up per input ID here, and each one becomes a
                    // read-write input column of that input.
                    ListColumns dynamicColumns = GetDynamicColumns(input.ID);
                    if (dynamicColumns.Count == 0)
                        continue;

                    foreach (IDTSOutputColumn90 fromColumn in dynamicColumns)
                        UseDynamicColumn(fromColumn, input, DTSUsageType.UT_READWRITE);
                }

                // Build a map of physacal outputs
                Hashtable tableOutputs = new Hashtable();
                foreach (IDTSOutput90 output in ComponentMetaData.OutputCollection)
                {
                    if (!output.IsAttached)
                        continue;

                    Hashtable tableOutputCols = new Hashtable();
                    foreach (IDTSOutputColumn90 outCol in output.OutputColumnCollection)
                        tableOutputCols[outCol.ID] = null;

                    tableOutputs[output.ID] = tableOutputCols;
                }

                // Expand the dynamic component
                CManagedComponentWrapper wrapper = ComponentMetaData.Instantiate();

                // Connections are prepared before AcquireConnections, and the finally block
                // releases and closes them even when ReinitializeMetaData throws.
                InitializeConnections();
                wrapper.AcquireConnections(null);

                try
                {
                    wrapper.ReinitializeMetaData();
                }
                catch (Exception ex)
                {
                    // The failure is rethrown with the component name and the original message,
                    // and the original exception is kept as the inner exception.
                    throw new Exception(
                        String.Format(Res.DataFlowTaskPlus.FailedMetadataInitialize_2P,
                        ComponentMetaData.Name,
                        ex.Message),
                        ex);
                }
                finally
                {
                    wrapper.ReleaseConnections();
                    CloseConnections();
                }

                // Now update data flow task defintions with new columns
                foreach (IDTSOutput90 output in ComponentMetaData.OutputCollection)
                {
                    if (!output.IsAttached)
                        continue;

                    Hashtable tableOutputCols = (Hashtable)tableOutputs[output.ID];
                    ListColumns outputColumns = new ListColumns();
                    foreach (IDTSOutputColumn90 outCol in output.OutputColumnCollection)
                    {
                        if (!tableOutputCols.Contains(outCol.ID))
                            outputColumns.Add(outCol);
                    }

                    // This replaces any earlier list for the output, including a placeholder
                    // registered by SetupThunk.
                    DynamicColumns[output.ID] = outputColumns;
                }
            }

            public override bool SetupThunk()
            {
                bool addedThunk = false;

                foreach (IDTSOutput90 output in ComponentMetaData.OutputCollection)
                {
                    // Only asynchronous outputs are examined; an output with a synchronous input
                    // ID is skipped.
                    if (output.SynchronousInputID != 0)
                        continue;

                    // The name indexer throws when the output has no THUNK_COLUMN, and the empty
                    // catch treats that as "no placeholder here".
                    try
                    {
                        IDTSOutputColumn90 thunkColumn = output.OutputColumnCollection["THUNK_COLUMN"];

                        addedThunk = true;

                        ListColumns dynaCols = new ListColumns();
                        dynaCols.Add(thunkColumn);
                        // The placeholder becomes the output's only registered dynamic column. The
                        // method returns true if any asynchronous output had one.
                        DynamicColumns[output.ID] = dynaCols;
                    }
                    catch
                    {
                    }
                }

                return addedThunk;
            }

            protected override void Restore()
            {
                foreach (IDTSInput90 input in ComponentMetaData.InputCollection)
                {
                    ListColumns dynamicColumns = GetDynamicColumns(input.ID);
                    foreach (IDTSOutputColumn90 dynamicColumn in dynamicColumns)
                    {
                        // Get corresponding input column and remove it
                        IDTSInputColumn90 inputColumn = input.InputColumnCollection.GetInputColumnByLineageID(dynamicColumn.ID);
                        input.InputColumnCollection.RemoveObjectByID(inputColumn.ID);
                    }
                }

                // After the dynamic inputs are removed, the component reinitialises its metadata
                // again, wrapped in the same connection handling as Setup.
                CManagedComponentWrapper wrapper = ComponentMetaData.Instantiate();

                InitializeConnections();
                wrapper.AcquireConnections(null);

                try
                {
                    wrapper.ReinitializeMetaData();
                }
                catch (Exception ex)
                {
                    throw new Exception(
                        String.Format(Res.DataFlowTaskPlus.FailedMetadataRestore_2P,
                        ComponentMetaData.Name,
                        ex.Message),
                        ex);
                }
                finally
                {
                    wrapper.ReleaseConnections();
                    CloseConnections();
                }
            }

            /// <summary>
            /// Column changes for this component come from ReinitializeMetaData, so this override
            /// and RemoveColumn do nothing.
            /// </summary>
            public override void AddColumn(string colName)
            {
            }

            public override void RemoveColumn(string colName)
            {
            }
        }

        /// <summary>
        /// Uses the component's external metadata to decide its layout. Input columns are matched
        /// to dynamic columns by name, and output columns mirror the output's external metadata
        /// types.
        /// </summary>
        internal class DynamicQuery : DynamicTransformComponent
        {
            public const string Clsid = "WelreRio.SqlServer.SSIS.Query, WelreRio.SSISPlus, Version=1.0.0.0, Culture=neutral, PublicKeyToken=16cf490bb80c34ea";

            public DynamicQuery(MainPipe dataFlow,
                IDTSConnections90 connections, IDTSVariableDispenser90 variableDispenser,
                IDTSComponentEvents90 events, IDTSLogging90 log,
                DynamicComponentProperties props) : base(dataFlow, connections, variableDispenser , events, log , props) { }

            /// <summary>
            /// Setup dynamic metadata.
            /// </summary>
            public override void Setup()
            {
                ListColumns dynamicColumns = GetDynamicColumns();
                // Returns before instantiating or touching connections when there are no dynamic
                // columns.
                if (dynamicColumns.Count == 0)
                    return;

                // Remove thunk since real dynamic columns are present
                RemoveThunk();

                // Must instantiate _Query to call ReintializeMetadata
                CManagedComponentWrapper wrapper = ComponentMetaData.Instantiate();

                InitializeConnections();
                wrapper.AcquireConnections(null);

                try
                {
                    // This runs before the input and output loops because those loops read the
                    // external metadata columns that reinitialisation fills in.
                    wrapper.ReinitializeMetaData();
                }
                catch (Exception ex)
                {
                    throw new Exception(
                        String.Format(Res.DataFlowTaskPlus.FailedMetadataInitialize_2P,
                        ComponentMetaData.Name,
                        ex.Message),
                        ex);
                }
                finally
                {
                    wrapper.ReleaseConnections();
                    CloseConnections();
                }

                // Add inputs
                IDTSInput90 input = GetInput();
                foreach (IDTSExternalMetadataColumn90 metaCol in input.ExternalMetadataColumnCollection)
                {
                    // Check in the list of dynamic columns for match
                    IDTSOutputColumn90 dynaCol = dynamicColumns.Find(metaCol.Name);
                    if (dynaCol == null)
                        continue;

                    // Must add input colum from dynamic column
                    IDTSInputColumn90 inCol = UseDynamicColumn(dynaCol);
                    // Links the new input column to its external metadata column by ID.
                    inCol.ExternalMetadataColumnID = metaCol.ID;
                }

                // Build and add outputs
                IDTSOutput90 output = ComponentMetaData.OutputCollection[0];
                foreach (IDTSExternalMetadataColumn90 metaCol in output.ExternalMetadataColumnCollection)
                {
                    // AddColumn creates the column as a 250-character Unicode string. The lines
                    // that follow look it up by name and overwrite that type with the external
                    // metadata column's type.
                    AddColumn(metaCol.Name);
                    IDTSOutputColumn90 outCol = output.OutputColumnCollection[metaCol.Name];
                    outCol.ExternalMetadataColumnID = metaCol.ID;
                    outCol.SetDataTypeProperties(
                        metaCol.DataType,
                        metaCol.Length,
                        metaCol.Precision,
                        metaCol.Scale,
                        metaCol.CodePage);
                }
            }

            public override bool SetupThunk()
            {
                bool addedThunk = false;

                base.SetupThunk();

                IDTSInput90 input = GetInput();

                // No dynamic inputs yet, set thunk column.
                if (input.InputColumnCollection.Count == 0)
                {
                    addedThunk = true;
                    // Unlike the row sample, the placeholder is first made an input column and
                    // then given a same-named output column of AddColumn's default type.
                    IDTSOutputColumn90 thunkColumn = GetDynamicColumns().Get("THUNK_COLUMN");
                    UseDynamicColumn(thunkColumn);
                    AddColumn(thunkColumn.Name);
                }

                return addedThunk;
            }

            protected override void Restore()
            {
                ListColumns dynamicColumns = GetDynamicColumns();
                if (dynamicColumns.Count == 0)
                    return;

                IDTSInput90 input = GetInput();
                // Iterates backwards because each RemoveColumn call deletes an input column from
                // this collection.
                for (int columnIndex = input.InputColumnCollection.Count - 1; columnIndex >= 0; columnIndex--)
                {
                    IDTSInputColumn90 inputColumn = input.InputColumnCollection[columnIndex];
                    if (dynamicColumns.Exists(inputColumn.Name))
                        RemoveColumn(inputColumn.Name);
                }
            }

            public override void AddColumn(string colName)
            {
                // Creates the output column's DynamicColumns entry lazily, in the same way as the
                // other classes.
                IDTSOutput90 output = ComponentMetaData.OutputCollection[0];
                ListColumns dynaCols = (ListColumns)DynamicColumns[output.ID];
                if (dynaCols == null)
                {
                    dynaCols = new ListColumns();
                    DynamicColumns[output.ID] = dynaCols;
                }

                IDTSOutputColumn90 outCol = output.OutputColumnCollection.New();
                outCol.Name = colName;
                // A Unicode string of length 250 with zero precision, scale and code page. Callers
                // that know the real type overwrite it afterwards.
                outCol.SetDataTypeProperties(
                    DataType.DT_WSTR,
                    250,
                    0,
                    0,
                    0);

                dynaCols.Add(outCol);

                // Unlike the row sample, no InputColumnLineageID link is recorded, because
                // RemoveColumn does not look for one.
                OnColumnAdded(outCol);
            }

            public override void RemoveColumn(string colName)
            {
                IDTSInput90 input = GetInput();
                IDTSInputColumn90 inColumn = input.InputColumnCollection[colName];
                // Only the named input column is removed from the input.
                input.InputColumnCollection.RemoveObjectByID(inColumn.ID);

                IDTSOutput90 output = ComponentMetaData.OutputCollection[0];
                // Every output column and every output external metadata column is cleared on each
                // call. So when Restore removes several inputs, the first call empties the output
                // and the later calls find nothing to clear.
                output.OutputColumnCollection.RemoveAll();
                output.ExternalMetadataColumnCollection.RemoveAll();
            }
        }

        internal partial class DynamicTermExtraction : DynamicTransformComponent
        {
            public const string Clsid = "{23BE9BA6-240C-4525-8E7D-4E5AE16010A6}";

            /// <summary>
            /// The exclusion table and column values as they were before Setup, so that Restore can
            /// put them back.
            /// </summary>
            string m_origExclTable;
            string m_origExclCol;

            public DynamicTermExtraction(MainPipe dataFlow,
                IDTSConnections90 connections, IDTSVariableDispenser90 variableDispenser,
                IDTSComponentEvents90 events, IDTSLogging90 log,
                DynamicComponentProperties props) : base(dataFlow, connections, variableDispenser, events, log, props) { }

            /// <summary>
            /// Setup dynamic metadata.
            /// </summary>
            public override void Setup()
            {
                ListColumns dynamicColumns = GetDynamicColumns();
                if (dynamicColumns.Count == 0)
                    return;

                RemoveThunk();

                // Use extraction column configured as variable
                string extractionColumnVar = Convert.ToString(GetVariable((string)GetProperty("ExtractionColumnVariable")));
                IDTSOutputColumn90 extractionCol = dynamicColumns.Get(extractionColumnVar);

                UseDynamicColumn(extractionCol);

                // Use externalized exclusion table if configured as variable
                m_origExclTable = Convert.ToString(ComponentMetaData.CustomPropertyCollection["OutTermTable"].Value);
                string exclusionTableVar = Convert.ToString(GetVariable((string)GetProperty("ExclusionTableVariable")));
                // Convert.ToString turns a null variable value into an empty string, so a missing
                // or empty variable leaves the configured exclusion table unchanged.
                if (!string.IsNullOrEmpty(exclusionTableVar))
                {
                    ComponentMetaData.CustomPropertyCollection["OutTermTable"].Value = exclusionTableVar;
                }

                // Use externalized exclusion column if configured as variable
                m_origExclCol = Convert.ToString(ComponentMetaData.CustomPropertyCollection["OutTermColumn"].Value);
                // Same save-then-override rule as the exclusion table, applied to the exclusion
                // column.
                string exclusionColumnVar = Convert.ToString(GetVariable((string)GetProperty("ExclusionColumnVariable")));
                if (!string.IsNullOrEmpty(exclusionColumnVar))
                {
                    ComponentMetaData.CustomPropertyCollection["OutTermColumn"].Value = exclusionColumnVar;
                }
            }

            public override bool SetupThunk()
            {
                bool addedThunk = false;

                base.SetupThunk();

                IDTSInput90 input = GetInput();

                // No dynamic inputs yet, set thunk column.
                if (input.InputColumnCollection.Count == 0)
                {
                    addedThunk = true;
                    // This follows the same pattern as the row sample: the placeholder is added
                    // only when the input has no columns.
                    AddColumn("THUNK_COLUMN");
                }

                return addedThunk;
            }

            protected override void Restore()
            {
                // Uses the same empty check as Setup, so the saved fields are only read when Setup
                // got past its own early return.
                ListColumns dynamicColumns = GetDynamicColumns();
                if (dynamicColumns.Count == 0)
                    return;

                ComponentMetaData.CustomPropertyCollection["OutTermTable"].Value = m_origExclTable;
                ComponentMetaData.CustomPropertyCollection["OutTermColumn"].Value = m_origExclCol;

                IDTSInput90 input = GetInput();
                // Clears all input columns, not only those that came from dynamic columns.
                input.InputColumnCollection.RemoveAll();
            }
        }

        internal class DynamicTemplate : DynamicTransformComponent
        {
            /// <summary>
            /// The variable name and the configuration keys read by Setup and Restore.
            /// </summary>
            internal static class Consts
            {
                public const string TemplateConfigVariable = "TemplateConfigurationVariable";
                public const string ConfigResultCol = "ResultColumn";
                public const string ConfigTemplate = "Template";
            }

            public const string Clsid = "WelreRio.SqlServer.SSIS.Template, WelreRio.SSISPlus, Version=1.0.0.0, Culture=neutral, PublicKeyToken=16cf490bb80c34ea";

            /// <summary>
            /// Configuration entries read in Setup. Restore iterates them again to find the columns
            /// to remove.
            /// </summary>
            private Hashtable[] m_configs;

            public DynamicTemplate(MainPipe dataFlow,
                IDTSConnections90 connections, IDTSVariableDispenser90 variableDispenser,
                IDTSComponentEvents90 events, IDTSLogging90 log,
                DynamicComponentProperties props) : base(dataFlow, connections, variableDispenser, events, log, props) { }

            /// <summary>
            /// Setup dynamic metadata.
            /// </summary>
            public override void Setup()
            {
                ListColumns dynamicColumns = GetDynamicColumns();
                if (dynamicColumns.Count == 0)
                    return;

                RemoveThunk();

                // Reads the configuration from the variable named by TemplateConfigVariable; each
                // Hashtable describes one result column.
                m_configs = GetConfiguration(Consts.TemplateConfigVariable);

                IDTSInput90 input = GetInput();
                IDTSOutput90 output = GetOutput();
                ListColumns dynaCols = (ListColumns)DynamicColumns[output.ID];
                if (dynaCols == null)
                {
                    dynaCols = new ListColumns();
                    DynamicColumns[output.ID] = dynaCols;
                }

                foreach (Hashtable config in m_configs)
                {
                    string resultColName = (string)GetConfiguration(config, Consts.ConfigResultCol);
                    // Regex.Unescape turns escape sequences into characters. For example, a
                    // template holding a backslash followed by n becomes a real newline.
                    string template = Regex.Unescape((string)GetConfiguration(config, Consts.ConfigTemplate));

                    IDTSCustomProperty90 cp = null;

                    // Existing dynamic column is updated in place, otherwise a new output column is created
                    IDTSOutputColumn90 dynaCol = dynamicColumns.Find(resultColName);
                    // A result column named like a dynamic column reuses that column as a
                    // read-write input and carries the template on the input column.
                    if (dynaCol != null)
                    {
                        IDTSInputColumn90 inCol = UseDynamicColumn(dynaCol, input, DTSUsageType.UT_READWRITE);
                        cp = inCol.CustomPropertyCollection.New();
                        cp.Name = "Template";
                        cp.Value = template;
                    }
                    else
                    {
                        // Otherwise a new 1024-character Unicode string output column is created.
                        // It carries the template and is registered as dynamic for this output.
                        IDTSOutputColumn90 outCol = output.OutputColumnCollection.New();
                        outCol.Name = resultColName;
                        outCol.SetDataTypeProperties(
                            DataType.DT_WSTR,
                            1024,
                            0,
                            0,
                            0);

                        dynaCols.Add(outCol);

                        cp = outCol.CustomPropertyCollection.New();
                        cp.Name = "Template";
                        cp.Value = template;

                        OnColumnAdded(outCol);
                    }
                }

                // Reinitialisation happens after all template properties are attached, so the
                // component sees the full configuration.
                CManagedComponentWrapper wrapper = ComponentMetaData.Instantiate();

                InitializeConnections();
                wrapper.AcquireConnections(null);

                try
                {
                    wrapper.ReinitializeMetaData();
                }
                catch (Exception ex)
                {
                    throw new Exception(
                        String.Format(Res.DataFlowTaskPlus.FailedMetadataInitialize_2P,
                        ComponentMetaData.Name,
                        ex.Message),
                        ex);
                }
                finally
                {
                    wrapper.ReleaseConnections();
                    CloseConnections();
                }
            }

            public override bool SetupThunk()
            {
                // This component never uses a placeholder column.
                return false;
            }

            protected override void Restore()
            {
                ListColumns dynamicColumns = GetDynamicColumns();
                if (dynamicColumns.Count == 0)
                    return;

                IDTSInput90 input = GetInput();
                IDTSOutput90 output = GetOutput();

                foreach (Hashtable config in m_configs)
                {
                    string resultColName = (string)GetConfiguration(config, Consts.ConfigResultCol);
                    // Mirrors the two branches of Setup. If the name is not an input column, the
                    // indexer throws, and the catch removes the output column with that name
                    // instead.
                    try
                    {
                        IDTSInputColumn90 inCol = input.InputColumnCollection[resultColName];
                        input.InputColumnCollection.RemoveObjectByID(inCol.ID);
                    }
                    catch
                    {
                        IDTSOutputColumn90 outCol = output.OutputColumnCollection[resultColName];
                        output.OutputColumnCollection.RemoveObjectByID(outCol.ID);
                    }
                }

                CManagedComponentWrapper wrapper = ComponentMetaData.Instantiate();

                InitializeConnections();
                wrapper.AcquireConnections(null);

                try
                {
                    // Metadata is reinitialised after the result columns are removed, and failures
                    // are reported with the restore message.
                    wrapper.ReinitializeMetaData();
                }
                catch (Exception ex)
                {
                    throw new Exception(
                        String.Format(Res.DataFlowTaskPlus.FailedMetadataRestore_2P,
                        ComponentMetaData.Name,
                        ex.Message),
                        ex);
                }
                finally
                {
                    wrapper.ReleaseConnections();
                    CloseConnections();
                }
            }

            /// <summary>
            /// Columns for this component are created in Setup from configuration, so this override
            /// and RemoveColumn do nothing.
            /// </summary>
            public override void AddColumn(string colName)
            {
            }

            public override void RemoveColumn(string colName)
            {
            }
        }

        internal partial class DynamicPivot : DynamicTransformComponent
        {
            /// <summary>
            /// Name of the variable used by the pivot setup.
            /// </summary>
            internal static class Consts
            {
                public const string PivotKeysVariable = "PivotKeysVariable";
            }

            public override void RemoveColumn(string colName)
            {
                // Removes the named input column and the output column with the same name, so both
                // must exist under that name.
                IDTSInput90 input = GetInput();
                IDTSInputColumn90 inCol = input.InputColumnCollection[colName];
                input.InputColumnCollection.RemoveObjectByID(inCol.ID);

                IDTSOutput90 output = GetOutput();
                IDTSOutputColumn90 outCol = output.OutputColumnCollection[colName];
                output.OutputColumnCollection.RemoveObjectByID(outCol.ID);
            }

            /// <summary>
            /// Makes a dynamic column an input and adds a PivotUsage custom property whose value is
            /// not assigned in this method.
            /// </summary>
            private IDTSInputColumn90 _AddInputCol(IDTSOutputColumn90 dynamicCol)
            {
                IDTSInputColumn90 inputCol = UseDynamicColumn(dynamicCol);
                IDTSCustomProperty90 customProp = inputCol.CustomPropertyCollection.New();
                customProp.Name = "PivotUsage";
                return inputCol;
            }

            /// <summary>
            /// Creates an output column with the input column's name and data type. It is
            /// registered in DynamicColumns for the output.
            /// </summary>
            private IDTSOutputColumn90 _AddOutputCol(IDTSInputColumn90 inColumn)
            {
                IDTSOutputColumn90 outCol = null;
                IDTSOutput90 output = GetOutput();
                outCol = output.OutputColumnCollection.New();
                outCol.Name = inColumn.Name;
                outCol.SetDataTypeProperties(
                    inColumn.DataType,
                    inColumn.Length,
                    inColumn.Precision,
                    inColumn.Scale,
                    inColumn.CodePage);

                // Add custom properties
                IDTSCustomProperty90 cp = null;
                cp = outCol.CustomPropertyCollection.New();
                cp.Name = "SourceColumn";
                // SourceColumn holds the input column's lineage ID. PivotKeyValue is created
                // without a value here.
                cp.Value = inColumn.LineageID;
                cp = outCol.CustomPropertyCollection.New();
                cp.Name = "PivotKeyValue";

                ListColumns dynaCols = (ListColumns)DynamicColumns[output.ID];
                if (dynaCols == null)
                {
                    dynaCols = new ListColumns();
                    DynamicColumns[output.ID] = dynaCols;
                }

                // Each call adds a new entry to the output's dynamic list, so calling it twice for
                // one input registers two output columns with the same name.
                dynaCols.Add(outCol);

                return outCol;
            }
        }
        #endregion DynamicComponent
    }
}
