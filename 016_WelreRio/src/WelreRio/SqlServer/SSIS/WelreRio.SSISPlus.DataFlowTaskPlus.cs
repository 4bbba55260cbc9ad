/*
 * Defines dynamic-column adapters nested in DataFlowTaskPlus that rebuild SSIS component metadata
 * at design time from lists of dynamic columns. DynamicMappingsDestination reinitializes the
 * destination through a design-time instance and restores the static mappings it captured
 * beforehand. It then binds each dynamic column by name to an external column and enforces a
 * chosen mandatory-mapping rule. DynamicMerge and DynamicMergeJoin build both inputs from
 * per-input dynamic columns and create shared output columns, linked by a custom property that
 * their RemoveInput methods follow back. DynamicOleDbCmd maps a comma-separated variable of column
 * names onto external parameter columns by position. The remaining classes only supply a Clsid and
 * forward their constructor arguments to a base class.
 */
using System;
using System.Collections;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using wrapper = Microsoft.SqlServer.Dts.Runtime.Wrapper;

namespace WelreRio.SqlServer.SSIS
{
    public partial class DataFlowTaskPlus : IDataFlowTaskPlus,
                                   wrapper.IDTSTaskInit100,
                                   wrapper.IDTSComponentPersist100,
                                   wrapper.IDTSTask100,
                                   MainPipe,
                                   IDTSPipeline100,
                                   IDTSObjectModel100,
                                   wrapper.IDTSHasInternalProperties100,
                                   ISupportErrorInfo,
                                   IDTSPipeline130,
                                   wrapper.IDTSComponentPersist130,
                                   wrapper.IDTSSupportTargetServerVersion130
    {
        internal abstract partial class DynamicMappingsDestination : DynamicDestinationComponent
        {
            /// <summary>
            /// Used constants for registration and deserialization
            /// </summary>
            public static class Consts
            {
                public const string MissingColumnFail = "MissingColumnFail";
                public const string MandatoryMapping = "MandatoryMapping";
                /// <summary>
                /// Names the component property whose value is itself the name of the variable that
                /// DeserializeMandatoryList reads.
                /// </summary>
                public const string MandatoryMappingList = "MandatoryMappingList";
            }

            /// <summary>
            /// Specified mandatory column mappings
            /// </summary>
            public enum MandatoryMappingTypes
            {
                /// <summary>
                /// Mapping not specified
                /// </summary>
                None,
                /// <summary>
                /// Column from view must be mapped to source 
                /// </summary>
                Source,
                /// <summary>
                /// Destination must be mapped to columns from view 
                /// </summary>
                Destination,
                /// <summary>
                /// SSIS variable contains list of mandatory columns
                /// </summary>
                List
            }

            /// <summary>
            /// Design time time setup
            /// </summary>
            /// <exception cref="System.Exception" />
            public override void Setup()
            {
                // Then acquire columns from view
                DynamicComponent.ListColumns columns = GetDynamicColumns();
                // With no dynamic columns Setup exits before removing thunks or reinitializing, so
                // the component's metadata is left exactly as it was.
                if (columns.Count == 0)
                    return;

                // Remove thunks from output
                RemoveThunk();

                // Get input and existing mappings
                IDTSInput100 input = GetInput();
                // Mappings are captured before ReinitializeMetaData rebuilds the external columns.
                // As used below, each key is an input column name and each value is an external
                // column name or null.
                Hashtable mappings = GetExistingColumns(input);

                // Reinitialize
                foreach (IDTSCustomProperty100 customProperty in ComponentMetaData.CustomPropertyCollection)
                    WriteLog(string.Format(Res.DataFlowTaskPlus.LogComponentProperty_3P, ComponentMetaData.Name, customProperty.Name, customProperty.Value));
                // The design-time instance needs connections initialized and acquired before
                // ReinitializeMetaData. The finally block releases them whether reinitialization
                // succeeds or throws.
                CManagedComponentWrapper desDesignTime = ComponentMetaData.Instantiate();
                InitializeConnections();
                desDesignTime.AcquireConnections(null);
                try
                {
                    // Update input external columns
                    desDesignTime.ReinitializeMetaData();
                }
                catch (COMException exception)
                {
                    bool cached;
                    // The COM error code goes to ErrorSupport first, and the cached flag is
                    // ignored. The failure is then rethrown wrapped with the component name and
                    // message, so Setup stops here.
                    ErrorSupport.FireError(exception.ErrorCode, out cached);
                    throw new Exception(string.Format(Res.DataFlowTaskPlus.FailedMetadataInitialize_2P, ComponentMetaData.Name, Utils.GetExceptionMessage(exception, null)), exception);
                }
                catch (Exception exception)
                {
                    throw new Exception(string.Format(Res.DataFlowTaskPlus.FailedMetadataInitialize_2P, ComponentMetaData.Name, exception.Message), exception);
                }
                finally
                {
                    // ReleaseConnections on the design-time instance runs before CloseConnections,
                    // and both run on success and on failure.
                    desDesignTime.ReleaseConnections();
                    CloseConnections();
                }

                // Reestablish mappings
                foreach (DictionaryEntry entry in mappings)
                {
                    // Every previously used column is re-added as a static column. Entries whose
                    // value is null stay as input columns without an external link.
                    IDTSInputColumn100 column = UseStaticColumn((string)entry.Key);

                    // Remap
                    if (entry.Value != null)
                    {
                        IDTSExternalMetadataColumn100 external = input.ExternalMetadataColumnCollection.FindByName((string)entry.Value);
                        // If a previously mapped external column disappeared during
                        // reinitialization, Setup throws rather than silently dropping the
                        // mapping.
                        if (external == null)
                            throw new Exception(string.Format(Res.DataFlowTaskPlus.ExternalColumnNotFound_1P, entry.Value));
                        // Map it
                        column.ExternalMetadataColumnID = external.ID;
                    }
                }

                // Dynamic columns are processed in list order. The first failure is rethrown with
                // the input and column names, and the remaining columns are not set up.
                foreach (IDTSOutputColumn100 column in columns)
                {
                    try
                    {
                        SetupColumn(column.Name);
                    }
                    catch (Exception exception)
                    {
                        throw new Exception(string.Format(Res.DataFlowTaskPlus.FailedColumnInitialize_3P, input.Name, column.Name, exception.Message), exception);
                    }
                }

                // Do column count check
                if (input.InputColumnCollection.Count == 0)
                    FireWarning(string.Format(Res.DataFlowTaskPlus.NoInputColumnsMapped_1P, input.Name));

                // Special mandatory mappings handling
                CheckMandatoryMappings();
            }

            /// <summary>
            /// Returns the destination table column to which the component column is mapped.
            /// </summary>
            /// <param name="column">Column name to check for.</param>
            /// <returns>The name of the related column to which it maps.</returns>
            protected override string GetMappedColumn(string column)
            {
                // The schema-variable placeholder column bypasses the base mapping and comes back
                // unchanged, so it always yields a non-null name.
                string mappedColumn = column;

                // If column meta data is variable then return exactly what it is passed
                // not what it is mapped to
                if(mappedColumn.Equals(Constants.SchemaColumnsVariableColumn, StringComparison.OrdinalIgnoreCase))
                {
                    // ensure that the returned result is not null
                    return mappedColumn;
                }

                // Get the true mapped column
                mappedColumn = base.GetMappedColumn(mappedColumn);

                // Mapped column can be null in case we are asked for unknown
                // dynamic column name in source statement
                if (String.IsNullOrEmpty(mappedColumn))
                    return mappedColumn;

                // Get input
                IDTSInput100 input = GetInput();

                // In case of mappings are not used return mapping to itself
                if (!input.ExternalMetadataColumnCollection.IsUsed)
                    return mappedColumn;

                // Find desination name
                string destinationMappedColumn = String.Empty;

                // Go thru all source columns
                foreach (IDTSExternalMetadataColumn100 external in input.ExternalMetadataColumnCollection)
                {
                    // If name match then remember the destination column name
                    if (external.Name.Equals(mappedColumn, StringComparison.OrdinalIgnoreCase))
                    {
                        // The external column's own spelling is returned. For example, if the base
                        // maps a column to "custid" and the external column is "CustID", the
                        // result is "CustID". If no external column matches, the result is
                        // String.Empty, and SetupColumn then skips the column.
                        destinationMappedColumn = external.Name;
                        break;
                    }
                }

                // return mapped column
                return destinationMappedColumn;
            }

            /// <summary>
            /// Puts one dynamic column into the pipeline under its destination name and links it to
            /// the matching external column. Columns whose GetMappedColumn result is null or empty
            /// are left out entirely.
            /// </summary>
            void SetupColumn(string name)
            {
                // Get mapped column
                string mappedName = GetMappedColumn(name);

                // If there is no mapping then exit
                if (String.IsNullOrEmpty(mappedName))
                    return;

                // Get view column
                IDTSOutputColumn100 column = GetDynamicColumns().Get(name);
                // Get and put column to pipeline
                IDTSInputColumn100 inputColumn = UseDynamicColumn(column);
                // The input column is renamed to the destination name, which is also the key used
                // to look up its external column.
                inputColumn.Name = mappedName;

                // Check if we have mappings
                IDTSInput100 input = GetInput();
                // Without external metadata the rename is all that is needed. Otherwise the
                // external column is fetched by mapped name. A nonzero MappedColumnID means
                // another input column already claimed it, so two dynamic columns mapping to one
                // destination throw. After that, both directions of the link are set, and
                // AdjustAndLogColumn receives the view column together with the external column.
                if (!input.ExternalMetadataColumnCollection.IsUsed)
                    return;

                // Otherwise find external column
                IDTSExternalMetadataColumn100 externalColumn = input.ExternalMetadataColumnCollection[mappedName];
                // Check its availability
                if (externalColumn.MappedColumnID != 0)
                    throw new Exception(string.Format(Res.DataFlowTaskPlus.DestinationColumnMapped_2P, input.Name, mappedName));

                // Map it
                externalColumn.MappedColumnID = inputColumn.ID;

                // Attatch external metadata to column
                inputColumn.ExternalMetadataColumnID = externalColumn.ID;

                // need to maintain table column name during adjusting and logging
                AdjustAndLogColumn(input.Name, column, externalColumn);
            }

            /// <summary>
            /// Applies only when external metadata is in use, and throws for the first missing
            /// mandatory column it finds.
            /// </summary>
            void CheckMandatoryMappings()
            {
                IDTSInput100 input = GetInput();
                if (!input.ExternalMetadataColumnCollection.IsUsed)
                    return;

                // If mandatory columns setting is set
                DynamicComponent.ListColumns columns = GetDynamicColumns();
                string missingColumn = string.Empty;
                // Any value other than the three handled cases, including None, leaves
                // missingColumn empty, so nothing is thrown.
                switch (fyf)
                {
                    // A column counts as missing when the base mapping names a target but this
                    // class finds no external column for it. Columns with no base mapping at all
                    // are ignored.
                    case MandatoryMappingTypes.Source:
                        foreach(IDTSOutputColumn100 column in columns)
                        {
                            if (!String.IsNullOrEmpty(base.GetMappedColumn(column.Name))
                                && String.IsNullOrEmpty(GetMappedColumn(column.Name)))
                            {
                                missingColumn = column.Name;
                                break;
                            }
                        }
                        break;
                    case MandatoryMappingTypes.Destination:
                        // The hashtable is used as a set of external IDs referenced by input
                        // columns. Any external column whose ID is absent from it is reported as
                        // unmapped.
                        Hashtable mappedDestination = new Hashtable();
                        foreach (IDTSInputColumn100 column in input.InputColumnCollection)
                            mappedDestination[column.ExternalMetadataColumnID] = null;
                        foreach (IDTSExternalMetadataColumn100 external in input.ExternalMetadataColumnCollection)
                            if (!mappedDestination.Contains(external.ID))
                            {
                                missingColumn = external.Name;
                                break;
                            }
                        break;
                    case MandatoryMappingTypes.List:
                        // Each listed name must equal some dynamic column's mapped name, ignoring
                        // case. For example, a list of "Id" and "Name" checked against columns
                        // that map only to "ID" reports "Name".
                        foreach (string mandatoryColumn in fyg)
                        {
                            bool found = false;
                            // Find mapping for this mandatory column
                            foreach (IDTSOutputColumn100 column in columns)
                                if (string.Equals(GetMappedColumn(column.Name), mandatoryColumn, StringComparison.OrdinalIgnoreCase))
                                {
                                    found = true;
                                    break;
                                }
                            if (!found)
                            {
                                missingColumn = mandatoryColumn;
                                break;
                            }
                        }
                        break;
                }
                // Only the first missing column is reported, because each case breaks out as soon
                // as it finds one.
                if (!String.IsNullOrEmpty(missingColumn))
                    throw new Exception(string.Format(Res.DataFlowTaskPlus.MandatoryColumnMapping_1P, missingColumn));
            }

            /// <summary>
            /// Builds the mandatory column list from the variable named by the MandatoryMappingList
            /// property. A null variable value gives an empty list.
            /// </summary>
            ArrayList DeserializeMandatoryList()
            {
                // Build list using variable
                ArrayList list = new ArrayList();
                string variableName = (string)GetProperty(Consts.MandatoryMappingList);
                object container = GetVariable(variableName);
                if (container == null)
                    return list;
                if (container is string)
                    container = Regex.Unescape((string)container).Split(new string[] { "\r\n", "\n" }, StringSplitOptions.RemoveEmptyEntries);
                // The split array and any other enumerable value contribute one ToString entry per
                // item.
                if (container is IEnumerable)
                {
                    IEnumerator listEnum = ((IEnumerable)container).GetEnumerator();
                    while (listEnum.MoveNext())
                        list.Add(listEnum.Current.ToString());
                }
                else if (container is ADODB.Recordset)
                {
                    // For a recordset, only the first field of each row is taken, starting from
                    // the first row.
                    ADODB.Recordset recordset = (ADODB.Recordset)container;
                    // BOF and EOF are both true only for an empty recordset, and in that case
                    // MoveFirst is skipped.
                    if (!(recordset.BOF && recordset.EOF))
                        recordset.MoveFirst();
                    while (!recordset.EOF)
                    {
                        string value = recordset.Fields[0].Value.ToString();
                        list.Add(value);
                        recordset.MoveNext();
                    }
                }
                return list;
            }
        }

        /// <summary>
        /// Dynamic Merge adapter that feeds two sorted inputs into one output whose columns are
        /// matched by name.
        /// </summary>
        internal sealed class DynamicMerge : DynamicTransformComponent
        {
            /// <summary>
            /// Hides the base Clsid so this adapter carries its own identifier.
            /// </summary>
            public new const string Clsid = "{B8AF4E3F-603C-4B41-913E-CC952C4E7ADC}";

            public DynamicMerge(MainPipe instance, Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSConnections100 connections, Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSVariableDispenser100 variableDispenser, Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSComponentEvents100 events, Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSLogging100 log, DynamicComponentProperties componentProperties) : base(instance, connections, variableDispenser, events, log, componentProperties)
            {
            }

            /// <summary>
            /// Inputs 0 and 1 are set up in that order. When a column name occurs in both inputs,
            /// the output column takes its type from input 0.
            /// </summary>
            public override void Setup()
            {
                // Remove thunks from output
                RemoveThunk();

                SetupInput(ComponentMetaData.InputCollection[0]);
                SetupInput(ComponentMetaData.InputCollection[1]);
            }

            /// <summary>
            /// Both inputs are checked without short-circuiting, so each empty input gets its
            /// placeholder column. The result is true if either input was empty.
            /// </summary>
            public override bool SetupThunk()
            {
                bool needRevalidation = false;
                base.SetupThunk();
                if (EmptyInput(ComponentMetaData.InputCollection[0]))
                    needRevalidation = true;
                if (EmptyInput(ComponentMetaData.InputCollection[1]))
                    needRevalidation = true;
                return needRevalidation;
            }

            /// <summary>
            /// Removes from each input the columns named in that input's dynamic list, undoing what
            /// Setup added.
            /// </summary>
            protected override void Restore()
            {
                RestoreInput(ComponentMetaData.InputCollection[0]);
                RestoreInput(ComponentMetaData.InputCollection[1]);
            }

            /// <summary>
            /// Columns are added per input during Setup, so a name-only add has nothing to do here.
            /// </summary>
            public override void AddColumn(string name)
            {
            }

            /// <summary>
            /// The name is tried on both inputs, and an input that lacks it is skipped silently by
            /// RemoveInput.
            /// </summary>
            public override void RemoveColumn(string name)
            {
                RemoveInput(ComponentMetaData.InputCollection[0], name);
                RemoveInput(ComponentMetaData.InputCollection[1], name);
            }

            void SetupInput(IDTSInput100 input)
            {
                // Dynamic columns are looked up per input ID, so each input can contribute a
                // different set.
                DynamicComponent.ListColumns columns = GetDynamicColumns(input.ID);
                if (columns.Count == 0)
                    return;
                foreach (IDTSOutputColumn100 column in columns)
                    SetupColumn(input, column);
            }

            /// <summary>
            /// An input with no columns receives only the schema-variable placeholder column.
            /// </summary>
            bool EmptyInput(IDTSInput100 input)
            {
                bool emptyInput = false;
                if (input.InputColumnCollection.Count == 0)
                {
                    emptyInput = true;
                    IDTSOutputColumn100 outputColumn = GetDynamicColumns(input.ID).Get(Constants.SchemaColumnsVariableColumn);
                    SetupColumn(input, outputColumn);
                }
                return emptyInput;
            }

            void RestoreInput(IDTSInput100 input)
            {
                DynamicComponent.ListColumns columns = GetDynamicColumns(input.ID);
                if (columns.Count == 0)
                    return;
                // Remove thunks
                for (int colIdx = input.InputColumnCollection.Count - 1; colIdx >= 0; colIdx--)
                {
                    // The loop runs from the last index downward, so each removal leaves the
                    // indices still to be visited unchanged.
                    IDTSInputColumn100 column = input.InputColumnCollection[colIdx];
                    if (columns.Exists(column.Name))
                        RemoveInput(input, column.Name);
                }
            }

            /// <summary>
            /// Adds the view column to the given input as read-only and reuses or creates a
            /// same-named output column. The input column then records that output column's ID in a
            /// custom property.
            /// </summary>
            void SetupColumn(IDTSInput100 input, IDTSOutputColumn100 column)
            {
                // Reevaluate input column
                IDTSInputColumn100 inputColumn = UseDynamicColumn(column, input, DTSUsageType.UT_READONLY);

                // Add or update output
                IDTSOutput100 output = GetOutput();
                IDTSOutputColumn100 outputColumn = null;
                try
                {
                    // The indexer throws when the name is absent, and that exception is the signal
                    // to create the output column.
                    outputColumn = output.OutputColumnCollection[column.Name];
                }
                catch
                {
                    outputColumn = output.OutputColumnCollection.New();
                    outputColumn.Name = column.Name;
                    outputColumn.SetDataTypeProperties(inputColumn.DataType, inputColumn.Length, inputColumn.Precision, inputColumn.Scale, inputColumn.CodePage);
                    // The sort key position comes from the view column, so the output keeps the
                    // input's sort order.
                    outputColumn.SortKeyPosition = column.SortKeyPosition;

                    // DynamicColumns is keyed by output ID, and its list is created lazily.
                    // Registering the new output column lets later lookups treat it as dynamic.
                    DynamicComponent.ListColumns dynamicColumns = (DynamicComponent.ListColumns)DynamicColumns[output.ID];
                    if (dynamicColumns == null)
                    {
                        dynamicColumns = new DynamicComponent.ListColumns();
                        DynamicColumns[output.ID] = dynamicColumns;
                    }
                    dynamicColumns.Add(outputColumn);

                    // Signal column addition
                    OnColumnAdded(output.Name, outputColumn);
                }

                // Map coulmn to main output
                IDTSCustomProperty100 inputColumnProperty = inputColumn.CustomPropertyCollection.New();
                // RemoveInput reads this property to find the output column to delete. Same-named
                // columns from both inputs point to one output ID.
                inputColumnProperty.Name = Constants.InputMappedColumn;
                inputColumnProperty.Value = outputColumn.ID;
            }

            /// <summary>
            /// Removes the input column and then the output column it points to. Any failure, such
            /// as a missing name or property, is swallowed and leaves the collections as they are.
            /// </summary>
            void RemoveInput(IDTSInput100 input, string name)
            {
                try
                {
                    // Delete input
                    IDTSInputColumn100 inputColumn = input.InputColumnCollection[name];
                    int outputColumnID = (int)inputColumn.CustomPropertyCollection[Constants.InputMappedColumn].Value;
                    input.InputColumnCollection.RemoveObjectByID(inputColumn.ID);

                    // Delete output
                    GetOutput().OutputColumnCollection.RemoveObjectByID(outputColumnID);
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// Dynamic Merge Join adapter: key columns are read from both inputs, each other column
        /// from whichever input first supplies it.
        /// </summary>
        internal sealed class DynamicMergeJoin : DynamicTransformComponent
        {
            public new const string Clsid = "{9AC07C48-96C6-4981-9080-9FD157B79F27}";

            public DynamicMergeJoin(MainPipe instance, Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSConnections100 connections, Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSVariableDispenser100 variableDispenser, Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSComponentEvents100 events, Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSLogging100 log, DynamicComponentProperties componentProperties) : base(instance, connections, variableDispenser, events, log, componentProperties)
            {
            }

            /// <summary>
            /// SetupProperties runs last so the key count reflects the output columns created by
            /// both inputs.
            /// </summary>
            public override void Setup()
            {
                // Remove thunks from output
                RemoveThunk();

                SetupInput(ComponentMetaData.InputCollection[0]);
                SetupInput(ComponentMetaData.InputCollection[1]);

                SetupProperties();
            }

            /// <summary>
            /// The key count is recomputed after any placeholder columns have been added.
            /// </summary>
            public override bool SetupThunk()
            {
                bool needRevalidation = false;
                base.SetupThunk();
                if (EmptyInput(ComponentMetaData.InputCollection[0]))
                    needRevalidation = true;
                if (EmptyInput(ComponentMetaData.InputCollection[1]))
                    needRevalidation = true;
                SetupProperties();
                return needRevalidation;
            }

            /// <summary>
            /// Reverses Setup by removing each input's dynamic columns.
            /// </summary>
            protected override void Restore()
            {
                RestoreInput(ComponentMetaData.InputCollection[0]);
                RestoreInput(ComponentMetaData.InputCollection[1]);
            }

            /// <summary>
            /// Columns are added per input during Setup, so nothing is needed here.
            /// </summary>
            public override void AddColumn(string name)
            {
            }

            /// <summary>
            /// Both inputs are tried. RemoveInput returns quietly for an input that lacks the name.
            /// </summary>
            public override void RemoveColumn(string name)
            {
                RemoveInput(ComponentMetaData.InputCollection[0], name);
                RemoveInput(ComponentMetaData.InputCollection[1], name);
            }

            void SetupInput(IDTSInput100 input)
            {
                DynamicComponent.ListColumns columns = GetDynamicColumns(input.ID);
                if (columns.Count == 0)
                    return;
                foreach (IDTSOutputColumn100 column in columns)
                    SetupColumn(input, column);
            }

            /// <summary>
            /// Same as in DynamicMerge: an empty input gets the schema-variable placeholder.
            /// </summary>
            bool EmptyInput(IDTSInput100 input)
            {
                bool emptyInput = false;
                if (input.InputColumnCollection.Count == 0)
                {
                    emptyInput = true;
                    IDTSOutputColumn100 outputColumn = GetDynamicColumns(input.ID).Get(Constants.SchemaColumnsVariableColumn);
                    SetupColumn(input, outputColumn);
                }
                return emptyInput;
            }

            /// <summary>
            /// Input columns named in the dynamic list are removed from the highest index down,
            /// together with any output columns that point to them.
            /// </summary>
            void RestoreInput(IDTSInput100 input)
            {
                DynamicComponent.ListColumns columns = GetDynamicColumns(input.ID);
                if (columns.Count == 0)
                    return;
                // Remove columns
                for (int colIdx = input.InputColumnCollection.Count - 1; colIdx >= 0; colIdx--)
                {
                    IDTSInputColumn100 column = input.InputColumnCollection[colIdx];
                    if (columns.Exists(column.Name))
                        RemoveInput(input, column.Name);
                }
            }

            /// <summary>
            /// Key columns (SortKeyPosition not 0) become input columns on every input. Non-key
            /// columns are added only when their output column is first created. For example, if
            /// both inputs have key Id and column Name, input 0 gets Id and Name, input 1 gets only
            /// Id, and the output holds Id and Name.
            /// </summary>
            void SetupColumn(IDTSInput100 input, IDTSOutputColumn100 column)
            {
                // Reevaluate input column
                IDTSInputColumn100 inputColumn = null;
                if (column.SortKeyPosition != 0)
                    inputColumn = UseDynamicColumn(column, input, DTSUsageType.UT_READONLY);

                // Add or update output
                IDTSOutput100 output = GetOutput();
                IDTSOutputColumn100 outputColumn = null;
                try
                {
                    outputColumn = output.OutputColumnCollection[column.Name];
                }
                catch
                {
                    // A non-key column is pulled into this input only because a new output column
                    // needs a source.
                    if (inputColumn == null)
                        inputColumn = UseDynamicColumn(column, input, DTSUsageType.UT_READONLY);

                    outputColumn = output.OutputColumnCollection.New();
                    outputColumn.Name = column.Name;
                    outputColumn.SetDataTypeProperties(inputColumn.DataType, inputColumn.Length, inputColumn.Precision, inputColumn.Scale, inputColumn.CodePage);
                    outputColumn.SortKeyPosition = column.SortKeyPosition;

                    // Map coulmn to main output
                    IDTSCustomProperty100 inputColumnProperty = outputColumn.CustomPropertyCollection.New();
                    inputColumnProperty.Name = Constants.JoinInputMappedColumn;
                    // Unlike Merge, the link is stored on the output column and points to the
                    // input column. For key columns this is the column from the input set up
                    // first.
                    inputColumnProperty.Value = inputColumn.ID;

                    DynamicComponent.ListColumns dynamicColumns = (DynamicComponent.ListColumns)DynamicColumns[output.ID];
                    if (dynamicColumns == null)
                    {
                        dynamicColumns = new DynamicComponent.ListColumns();
                        DynamicColumns[output.ID] = dynamicColumns;
                    }
                    dynamicColumns.Add(outputColumn);

                    // Signal column addition
                    OnColumnAdded(output.Name, outputColumn);
                }
            }

            /// <summary>
            /// Removes the first output column whose JoinInputMappedColumn equals this input
            /// column's ID, then removes the input column. A key column on input 1 has no output
            /// pointing to it, so only the input column goes.
            /// </summary>
            void RemoveInput(IDTSInput100 input, string name)
            {
                IDTSInputColumn100 inputColumn;
                // A non-key column exists in only one input, so the other input has nothing to remove.
                try
                {
                    inputColumn = input.InputColumnCollection[name];
                }
                catch
                {
                    return;
                }
                // Delete output
                IDTSOutput100 output = GetOutput();
                foreach (IDTSOutputColumn100 outputColumn in output.OutputColumnCollection)
                    if ((int)outputColumn.CustomPropertyCollection[Constants.JoinInputMappedColumn].Value == inputColumn.ID)
                    {
                        output.OutputColumnCollection.RemoveObjectByID(outputColumn.ID);
                        break;
                    }
                // Delete input
                input.InputColumnCollection.RemoveObjectByID(inputColumn.ID);
            }

            /// <summary>
            /// Counts output columns with a positive SortKeyPosition into the JoinKeyPositions
            /// property. For example, outputs Id(1), Name(0) and Date(2) give 2.
            /// </summary>
            void SetupProperties()
            {
                int sortKeyCount = 0;
                foreach (IDTSOutputColumn100 outputColumn in GetOutput().OutputColumnCollection)
                    if (outputColumn.SortKeyPosition > 0)
                        sortKeyCount++;
                ComponentMetaData.CustomPropertyCollection[Constants.JoinKeyPositions].Value = sortKeyCount;
            }
        }

        /// <summary>
        /// Adds only a Clsid to DynamicResultsDestination. Its Clsid is a dotted type name rather
        /// than a braced identifier.
        /// </summary>
        internal sealed class DynamicMongoDbDestination : DynamicResultsDestination
        {
            public new const string Clsid = "WelreRio.SqlServer.SSIS.MongoDbDestination";

            public DynamicMongoDbDestination(
                MainPipe instance, 
                Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSConnections100 connections,
                Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSVariableDispenser100 variableDispenser,
                Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSComponentEvents100 events,
                Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSLogging100 log,
                DynamicComponentProperties componentProperties) : base(instance, connections, variableDispenser, events, log, componentProperties)
            {
            }
        }

        /// <summary>
        /// Source adapter whose behavior comes entirely from DynamicDbSource.
        /// </summary>
        internal sealed class DynamicOdbcSource : DynamicDbSource
        {
            public new const string Clsid = "{9EAC76F9-8D61-4F12-9E7B-529CF31765A1}";

            public DynamicOdbcSource(MainPipe instance, Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSConnections100 connections, Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSVariableDispenser100 variableDispenser, Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSComponentEvents100 events, Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSLogging100 log, DynamicComponentProperties componentProperties) : base(instance, connections, variableDispenser, events, log, componentProperties)
            {
            }
        }

        /// <summary>
        /// Dynamic adapter for a command component whose parameters are bound by position to input
        /// columns.
        /// </summary>
        internal sealed class DynamicOleDbCmd : DynamicTransformComponent
        {
            public new const string Clsid = "{97720936-CE0C-4D46-8CEC-89977421806C}";

            #region Support classes

            internal static class Consts
            {
                /// <summary>
                /// Property whose value is the name of the variable holding the comma-separated
                /// parameter column names.
                /// </summary>
                public const string ParamColsVariable = "ParameterColumnsVariable";
            }

            #endregion

            public DynamicOleDbCmd(
                MainPipe instance, 
                Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSConnections100 connections,
                Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSVariableDispenser100 variableDispenser, 
                Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSComponentEvents100 events,
                Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSLogging100 log, 
                DynamicComponentProperties componentProperties) : base(instance, connections, variableDispenser, events, log, componentProperties)
            {
            }

            #region Component Interface Implementation

            /// <summary>
            /// Removes thunks, reads the column list, and reinitializes metadata to obtain the
            /// external parameter columns. Each listed name is then bound to one parameter in
            /// order.
            /// </summary>
            public override void Setup()
            {
                // If no dynamic columns, just do nothing
                if (GetDynamicColumns().Count == 0)
                    return;

                // Remove thunk
                RemoveThunk();

                // Get mapping variable name
                string variableName = (string)GetProperty(Consts.ParamColsVariable);
                // Deserialize
                string[] pairs = Convert.ToString(GetVariable(variableName)).Split(',');
                if (pairs.Length == 0)
                    throw new System.ApplicationException(
                        string.Format(Res.DataFlowTaskPlus.InvalidParameter_4P, 
                            ComponentMetaData.Name, 
                            Consts.ParamColsVariable, 
                            Res.DataFlowTaskPlus.VariableList, 
                            Res.DataFlowTaskPlus.VariableListItem));
                // Reinitialize metadata
                ReinitializeMetadata();
                // Assign new mappings
                IDTSInput100 input = GetInput();
                // The number of listed names must equal the number of external parameter columns.
                // For example, "A, B" against three parameters throws with both counts in the
                // message.
                if (input.ExternalMetadataColumnCollection.Count != pairs.Length)
                    throw new System.ApplicationException(
                        string.Format(Res.DataFlowTaskPlus.InvalidParameter_4P,
                            ComponentMetaData.Name,
                            Consts.ParamColsVariable,
                            pairs.Length,
                            input.ExternalMetadataColumnCollection.Count));
                // The i-th listed name maps to the i-th external column. Names are trimmed, so "A,
                // B" yields "A" and "B". A name that is not a dynamic column is used as a static
                // upstream column.
                for (int idx = pairs.Length, colIdx = 0; colIdx < idx; colIdx++)
                {
                    string inputColumnName = pairs[colIdx].Trim();
                    IDTSInputColumn100 inputColumn;
                    // Find view
                    IDTSOutputColumn100 outputColumn = GetDynamicColumns().Find(inputColumnName);
                    if (outputColumn != null)
                        inputColumn = UseDynamicColumn(outputColumn);
                    else
                        inputColumn = UseStaticColumn(inputColumnName);
                    inputColumn.ExternalMetadataColumnID = input.ExternalMetadataColumnCollection[colIdx].ID;
                }
            }

            /// <summary>
            /// An empty input gets the placeholder column through AddColumn, which also creates one
            /// external parameter for it.
            /// </summary>
            public override bool SetupThunk()
            {
                bool needRevalidation = false;
                base.SetupThunk();
                if (GetInput().InputColumnCollection.Count == 0)
                {
                    needRevalidation = true;
                    AddColumn(Constants.SchemaColumnsVariableColumn);
                }
                return needRevalidation;
            }

            /// <summary>
            /// Clears every input column and external column, not just the dynamic ones. Setup
            /// later rebuilds them through ReinitializeMetadata.
            /// </summary>
            protected override void Restore()
            {
                // If no dynamic columns, just do nothing
                if (GetDynamicColumns().Count == 0)
                    return;
                // Remove columns and map
                IDTSInput100 input = GetInput();
                input.InputColumnCollection.RemoveAll();
                input.ExternalMetadataColumnCollection.RemoveAll();
            }

            /// <summary>
            /// Type changes are ignored. Parameter column types come from the metadata rebuilt in
            /// Setup.
            /// </summary>
            public override void SetColumnType(string name, wrapper.DataType type, int length, int precision, int scale, int codePage)
            {
            }

            /// <summary>
            /// Creates one external parameter column and binds the named dynamic column to it.
            /// </summary>
            public override void AddColumn(string name)
            {
                // Get column
                IDTSOutputColumn100 outputColumn = GetDynamicColumns().Get(name);
                // Now add external column and move output column to input
                IDTSInput100 input = GetInput();
                IDTSExternalMetadataColumn100 externalColumn = input.ExternalMetadataColumnCollection.New();
                // The parameter index is zero-based: after New, Count minus one is 0 for the first
                // parameter, 1 for the second, and so on.
                externalColumn.Name = string.Format(Res.DataFlowTaskPlus.Parameter_1P, input.ExternalMetadataColumnCollection.Count - 1);

                // Map externals
                IDTSInputColumn100 inputColumn = UseDynamicColumn(outputColumn);
                inputColumn.ExternalMetadataColumnID = externalColumn.ID;
            }

            /// <summary>
            /// Removes the external column before the input column that references it. There is no
            /// catch here, so a missing name propagates whatever the collection indexer raises.
            /// </summary>
            public override void RemoveColumn(string name)
            {
                IDTSInput100 input = GetInput();
                // Get column
                IDTSInputColumn100 inputColumn = input.InputColumnCollection[name];
                // Remove external
                input.ExternalMetadataColumnCollection.RemoveObjectByID(inputColumn.ExternalMetadataColumnID);
                // Remove column
                input.InputColumnCollection.RemoveObjectByID(inputColumn.ID);
            }

            #endregion
        }

        /// <summary>
        /// Destination adapter that inherits all behavior from DynamicDbDestination.
        /// </summary>
        internal sealed class DynamicOleDestination : DynamicDbDestination
        {
            public new const string Clsid = "{7B729B0A-4EA5-4A0D-871A-B6E7618E9CFB}";

            public DynamicOleDestination(MainPipe instance, Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSConnections100 connections, Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSVariableDispenser100 variableDispenser, Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSComponentEvents100 events, Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSLogging100 log, DynamicComponentProperties componentProperties) : base(instance, connections, variableDispenser, events, log, componentProperties)
            {
            }
        }

        /// <summary>
        /// Source adapter that inherits all behavior from DynamicDbSource.
        /// </summary>
        internal sealed class DynamicOleSource : DynamicDbSource
        {
            public new const string Clsid = "{657B7EBE-0A54-4C0E-A80E-7A5BD9886C25}";

            public DynamicOleSource(MainPipe instance, Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSConnections100 connections, Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSVariableDispenser100 variableDispenser, Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSComponentEvents100 events, Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSLogging100 log, DynamicComponentProperties componentProperties) : base(instance, connections, variableDispenser, events, log, componentProperties)
            {
            }
        }

        /// <summary>
        /// Adapter inheriting from DynamicSameSchemaOutputsSource. Its Clsid is a dotted type name.
        /// </summary>
        internal sealed class DynamicOracleLogMinerSource : DynamicSameSchemaOutputsSource
        {
            public new const string Clsid = "WelreRio.SqlServer.SSIS.OracleLogMinerSource";

            public DynamicOracleLogMinerSource(MainPipe instance, Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSConnections100 connections, Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSVariableDispenser100 variableDispenser, Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSComponentEvents100 events, Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSLogging100 log, DynamicComponentProperties componentProperties) : base(instance, connections, variableDispenser, events, log, componentProperties)
            {
            }
        }

        /// <summary>
        /// Source adapter that inherits all behavior from DynamicDbSource.
        /// </summary>
        internal sealed class DynamicOracleSource : DynamicDbSource
        {
            public new const string Clsid = "{2C485CEC-C064-41D8-87E0-B2160CBCF9D6}";

            public DynamicOracleSource(MainPipe instance, Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSConnections100 connections, Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSVariableDispenser100 variableDispenser, Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSComponentEvents100 events, Microsoft.SqlServer.Dts.Runtime.Wrapper.IDTSLogging100 log, DynamicComponentProperties componentProperties) : base(instance, connections, variableDispenser, events, log, componentProperties)
            {
            }
        }
    }
}
