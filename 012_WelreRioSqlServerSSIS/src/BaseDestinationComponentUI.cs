using System;
using System.Collections;
using System.Security.Permissions;

using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.DataWarehouse.Controls;
using Microsoft.DataTransformationServices.Design; // PipelineUtils
using Microsoft.DataTransformationServices.DataFlowUI;

namespace WelreRio.SqlServer.SSIS
{
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public class BaseDestinationComponentUI : BaseComponentUI
    {
        private DataFlowDestinationMappingPageEx m_mappingPage;

        #region Scripting Helpers

        /// <summary>
        /// Sets up this editor without adding pages to a form; the given mapping page is wired to
        /// the same handlers as a page created by this class.
        /// </summary>
        internal void InitializeFromAdvancedUI(
            IDTSComponentMetaData90 componentMetadata,
            IDTSDesigntimeComponent90 designtimeComponent,
            System.IServiceProvider serviceProvider,
            DataFlowDestinationMappingPageEx mappingPage)
        {
            // Initialize runs first so the component metadata is in place before the design-time
            // component is assigned and the page events can fire.
            base.Initialize(componentMetadata, serviceProvider);

            // Set the designtimeComponent manually, since our dialogs are the
            // only way to get to the underlying component.
            base.DesigntimeComponent = designtimeComponent;

            // Setup the mapping page to be headless
            _HookupMappingEvents(mappingPage);
        }

        #endregion

        #region Utility Functions

        /// <summary>
        /// Is at least one column mapped?
        /// </summary>
        /// <returns>True if at least one input column is mapped.</returns>
        protected virtual bool CheckIfAnyColumnMapped()
        {
            // Every handler clears the last error first, so an error reported later always comes
            // from the current call; exceptions are reported and turned into a false, null or
            // empty result instead of being thrown to the page.
            ClearError();
            try
            {
                // Destinations are read through their first input; with no input, nothing counts
                // as mapped.
                IDTSInput90 input = GetInputByIndex(0);
                if (input == null)
                {
                    return false;
                }

                foreach (IDTSInputColumn90 column in input.InputColumnCollection)
                {
                    // An unmapped input column carries an external column ID of 0, so any positive
                    // ID counts as mapped; an input with no columns yields false.
                    if (column.ExternalMetadataColumnID > 0)
                    {
                        return true;
                    }
                }
                return false;
            }
            catch (Exception e)
            {
                ReportError(e);
                return false;
            }
        }

        /// <summary>
        /// Get the external metadata columns for the input on the component. Generally, this is used for the
        /// mapping page. This will return null in the event of an error, which will cause at least the mapping page to grind
        /// to a halt.
        /// </summary>
        protected virtual IDTSExternalMetadataColumnCollection90 GetExternalColumns()
        {
            ClearError();
            try
            {
                // Null is also returned when there is no input, not only on error.
                IDTSInput90 input = GetInputByIndex(0);
                if (input == null)
                {
                    return null;
                }

                return input.ExternalMetadataColumnCollection;
            }
            catch (Exception e)
            {
                ReportError(e);
                return null;
            }
        }

        /// <summary>
        /// Save the page state after (and when) updates happen.
        /// </summary>
        protected virtual bool SavePageState()
        {
            // The default keeps nothing and reports success; derived editors override it to
            // persist page state.
            return true;
        }

        #endregion


        #region Accessors

        /// <summary>
        /// Adds a DataFlowColumnMapping page to the component known as Mappings with the specified F1 help keyword
        /// anchored to it.
        /// </summary>
        protected DataFlowDestinationMappingPage AddDestinationMappingsPageToForm(DataFlowComponentForm form, string helpKeyword)
        {
            return AddDestinationMappingsPageToForm(form, Res.Common.MappingTab, helpKeyword);
        }

        /// <summary>
        /// Adds a DataFlowColumnMapping page to the component with the specified F1 help keyword
        /// anchored to it.
        /// </summary>
        protected DataFlowDestinationMappingPage AddDestinationMappingsPageToForm(DataFlowComponentForm form, string pageName, string helpKeyword)
        {
            // Use the managed version of the mapping page. This eliminates the need for most handlers.
            DataFlowDestinationMappingPageEx mappingPage = new DataFlowDestinationMappingPageEx();

            // Hookup events
            _HookupMappingEvents(mappingPage);

            form.AddPage(pageName, mappingPage);
            form.AssociateF1Keyword(mappingPage, helpKeyword);
            return mappingPage;
        }

        /// <summary>
        /// Adds a CopyMapMainPage page to the component known as "Columns" with the specified F1 help keyword anchored
        /// to it.
        /// </summary>
        protected CopyMapMainPage AddDestinationColumnsPageToForm(DataFlowComponentForm form, string helpKeyword)
        {
            CopyMapMainPage columnPage = new CopyMapMainPage();

            // Hookup events
            _HookupColumnEvents(columnPage);

            form.AddPage(Res.Common.ColumnsTab, columnPage);
            form.AssociateF1Keyword(columnPage, helpKeyword);
            return columnPage;
        }

        /// <summary>
        /// Adds the pages to the form and loads the available input columns.
        /// </summary>
        protected override void AddPagesToForm(DataFlowComponentForm form)
        {
            // The available input columns are loaded after the base pages are added, so the pages
            // can query them when first shown.
            base.AddPagesToForm(form);

            // Load available input columns
            LoadAvailableInputColumns();
        }

        /// <summary>
        /// Private helper. Hooks up the mapping page using the handlers specified in this class.
        /// </summary>
        private void _HookupMappingEvents(DataFlowDestinationMappingPageEx mappingPage)
        {
            // Store the mappingPage
            m_mappingPage = mappingPage;

            // Hookup the event handlers
            mappingPage.GetInputs += new GetInputsOutputsEventHandler(mappingPage_GetInputs);
            mappingPage.GetExternalColumns += new GetColumnsEventHandler(mappingPage_GetExternalColumns);
            mappingPage.GetInternalColumns += new GetColumnsEventHandler(mappingPage_GetInternalColumns);
            mappingPage.GetMappedColumns += new GetMappedColumnsEventHandler(mappingPage_GetMappedColumns);
            mappingPage.MapColumns += new MapColumnsEventHandler(mappingPage_MapColumns);
            mappingPage.UnmapColumns += new UnmapColumnsEventHandler(mappingPage_UnmapColumns);
            mappingPage.CanMapColumns += new CanMapColumnsEventHandler(mappingPage_CanMapColumns);
            mappingPage.GridColumnTooltipDataNeeded += new GridColumnTooltipDataNeededEventHandler(GridColumnTooltipDataNeeded);
            mappingPage.SavePageState += new SavePageStateEventHandler(mappingPage_SavePageState);
            mappingPage.ReinitializeMetadata += new EventHandler(mappingPage_ReinitializeMetadata);
        }

        private void _HookupColumnEvents(CopyMapMainPage columnPage)
        {
            // Hookup the event handlers
            columnPage.GetAvailableInputColumns += new GetColumnsEventHandler(columnPage_GetAvailableInputColumns);
            columnPage.GetMappedColumns += new GetMappedColumnsEventHandler(columnPage_GetMappedColumns);
            columnPage.GetOutputColumns += new GetColumnsEventHandler(columnPage_GetOutputColumns);
            columnPage.UseInputColumn += new UseInputColumnEventHandler(columnPage_UseInputColumn);
            columnPage.CreateAndMapOutputColumn += new CreateAndMapOutputColumnEventHandler(columnPage_CreateAndMapOutputColumn);
            columnPage.ChangeOutputColumnName += new ChangeOutputColumnNameEventHandler(columnPage_ChangeOutputColumnName);
            columnPage.GridColumnTooltipDataNeeded += new GridColumnTooltipDataNeededEventHandler(columnPage_GridColumnTooltipDataNeeded);
        }

        /// <summary>
        /// Get DataFlow Inputs on the component that can be mapped. For destination components,
        /// this will be generally one input.
        /// </summary>
        private void mappingPage_GetInputs(object sender, GetInputsOutputsEventArgs args)
        {
            ClearError();
            try
            {
                int inputCount = ComponentMetadata.InputCollection.Count;
                // The array is sized from the collection count, so a component with no inputs gets
                // an empty array, not null.
                args.Items = new DataFlowObject[inputCount];
                for (int i = 0; i < inputCount; i++)
                {
                    IDTSInput90 input = ComponentMetadata.InputCollection[i];
                    args.Items[i] = new DataFlowObject(input.Name, input);
                }
            }
            catch (Exception e)
            {
                ReportError(e);
            }
        }

        /// <summary>
        /// Determine whether the given source and destination columns can be mapped.
        /// </summary>
        private bool mappingPage_CanMapColumns(object sender, MapColumnsEventArgs args)
        {
            // Only support mapping unmapped external columns
            return ((args.SourceColumn.Tag is IDTSExternalMetadataColumn90 && args.DestinationColumn.Tag == null) ||
                    (args.SourceColumn.Tag is IDTSExternalMetadataColumn90 && args.DestinationColumn.Tag is IDTSVirtualInputColumn90));
        }

        /// <summary>
        /// Retrieve the external columns for the given input. Generally, in destinations, this will be the only
        /// input.
        /// </summary>
        private void mappingPage_GetExternalColumns(object sender, GetColumnsEventArgs args)
        {
            ClearError();
            try
            {
                // The input is chosen by the page's current input index rather than always the
                // first one.
                IDTSInput90 input = GetInputByIndex(m_mappingPage.InputIndex);
                if (input == null)
                {
                    return;
                }

                int columnCount = input.ExternalMetadataColumnCollection.Count;
                // An input without external columns yields an empty array; with no input, Columns
                // is left unset.
                args.Columns = new DataFlowObject[columnCount];
                for (int i = 0; i < columnCount; i++)
                {
                    IDTSExternalMetadataColumn90 column = input.ExternalMetadataColumnCollection[i];
                    args.Columns[i] = new DataFlowObject(column.Name, column);
                }
            }
            catch (Exception e)
            {
                ReportError(e);
            }
        }

        /// <summary>
        /// Get the list of input columns from the component to show on the component side of
        /// the mapping page.
        /// </summary>
        private void mappingPage_GetInternalColumns(object sender, GetColumnsEventArgs args)
        {
            ClearError();
            try
            {
                // Retrieve inputs
                IDTSInput90 input = GetInputByIndex(m_mappingPage.InputIndex);
                if (input == null)
                {
                    return;
                }

                // Use the utility function to return the list of columns
                args.Columns = GetAvailableInputColumns(input.ID);
            }
            catch (Exception e)
            {
                ReportError(e);
            }
        }

        private void mappingPage_GetMappedColumns(object sender, GetMappedColumnsEventArgs args)
        {
            ClearError();
            try
            {
                // Retrieve inputs
                IDTSInput90 input = GetInputByIndex(m_mappingPage.InputIndex);
                if (input == null)
                {
                    return;
                }

                // Get list of mapped columns by ExternalMetadataColumnID to fill in the MappedColumn argument
                Hashtable mappedColumnMap = new Hashtable();
                foreach (IDTSInputColumn90 column in input.InputColumnCollection)
                {
                    // Only the first input column per external ID is kept, so Add never throws on
                    // duplicates; every unmapped column shares the same ID, 0, and only one of
                    // them lands in the table under that key.
                    if (!mappedColumnMap.ContainsKey(column.ExternalMetadataColumnID))
                    {
                        mappedColumnMap.Add(column.ExternalMetadataColumnID, column);
                    }
                }

                // Get the list of mapped columns
                int count = args.SourceColumns.Length;
                args.MappedColumns = new DataFlowObject[count];
                for (int i = 0; i < count; i++)
                {
                    // Set the external column
                    IDTSExternalMetadataColumn90 externalColumn = args.SourceColumns[i].Tag as IDTSExternalMetadataColumn90;
                    if (externalColumn == null)
                    {
                        continue;
                    }

                    // An empty object marks an external column with no mapping; entries for
                    // non-external source columns stay null.
                    args.MappedColumns[i] = new DataFlowObject();

                    // Find the mapped component side column
                    if (mappedColumnMap.ContainsKey(externalColumn.ID))
                    {
                        IDTSInputColumn90 column = mappedColumnMap[externalColumn.ID] as IDTSInputColumn90;
                        if (column == null)
                        {
                            // The table holds input columns only, so this skip is reached only if
                            // that does not hold.
                            continue;
                        }

                        args.MappedColumns[i] = GetVirtualInputDataFlowColumn(input.ID, column.LineageID);
                    }
                }
            }
            catch (Exception e)
            {
                ReportError(e);
            }
        }

        /// <summary>
        /// Handle the event to map columns from the mapping page.
        /// </summary>
        private bool mappingPage_MapColumns(object sender, MapColumnsEventArgs args)
        {
            ClearError();
            try
            {
                // Retrieve inputs
                IDTSInput90 input = GetInputByIndex(m_mappingPage.InputIndex);
                if (input == null)
                {
                    return false;
                }

                // Dropping onto an empty cell maps nothing but still reports success, so the page
                // does not treat it as a failure.
                if (args.DestinationColumn.Tag == null)
                {
                    return true;
                }

                // Get all the parts that we need to map, like the external column, virtual input column and regular
                // input column
                IDTSExternalMetadataColumn90 externalColumn = args.SourceColumn.Tag as IDTSExternalMetadataColumn90;
                IDTSVirtualInputColumn90 foreignColumn = args.DestinationColumn.Tag as IDTSVirtualInputColumn90;
                // Either tag being of another type means the pair cannot be mapped, which is
                // reported as failure rather than an error.
                if (externalColumn == null || foreignColumn == null)
                {
                    return false;
                }

                // Determine if we're re-mapping and just use the input column if so. Otherwise, add an input column mapping
                IDTSInputColumn90 column = null;
                // A column still UT_IGNORED has no input column yet, so one is created as
                // READONLY; any other usage means an input column already exists and is reused, so
                // re-mapping never adds a duplicate.
                if (foreignColumn.UsageType == DTSUsageType.UT_IGNORED)
                {
                    // Add an input column and initialize it. Pass in READONLY since this is the usage we want to return when we're all said and done.
                    column = UseInputColumn(input, args.DestinationColumn, DTSUsageType.UT_READONLY);
                }
                else
                {
                    // Retrieve the hooked up column for re-use
                    column = GetInputColumnByLineageId(foreignColumn.LineageID, input);
                }

                // If we have a valid column at this point, map it
                if (column != null)
                {
                    // Mapping writes the external column ID onto the input column; an input column
                    // found by lineage is mapped even when it was already mapped elsewhere, which
                    // replaces the earlier mapping.
                    DesigntimeComponent.MapInputColumn(input.ID, column.ID, externalColumn.ID);
                }
                return true;
            }
            catch (Exception e)
            {
                ReportError(e);
                return false;
            }
        }

        private bool mappingPage_SavePageState(object sender, EventArgs args)
        {
            ClearError();
            try
            {
                return SavePageState();
            }
            catch (Exception e)
            {
                ReportError(e);
                return false;
            }
        }

        private void mappingPage_ReinitializeMetadata(object sender, EventArgs args)
        {
            ClearError();
            // The wait cursor is disposed in finally so it is restored even when refreshing
            // metadata throws.
            WaitCursor waitCursor = new WaitCursor();
            try
            {
                // Just call the developer-overridable base
                ReinitializeMetadata();
            }
            catch (Exception e)
            {
                ReportError(e);
            }
            finally
            {
                waitCursor.Dispose();
            }
        }


        /// <summary>
        /// Handle the event to unmap columns from the mapping page.
        /// </summary>
        private void mappingPage_UnmapColumns(object sender, MapColumnsEventArgs args)
        {
            ClearError();
            try
            {
                // Retrieve inputs
                IDTSInput90 input = GetInputByIndex(m_mappingPage.InputIndex);
                if (input == null)
                {
                    return;
                }

                // Get all the parts that we need to unmap, like the virtual input column
                IDTSVirtualInputColumn90 foreignColumn = args.DestinationColumn.Tag as IDTSVirtualInputColumn90;
                if (foreignColumn == null)
                {
                    return;
                }

                // Clear the mapping between the input column and its external column.
                IDTSInputColumn90 inputColumn = GetInputColumnByLineageId(foreignColumn.LineageID, input);
                if (inputColumn != null)
                {
                    // Passing 0 as the external column ID clears the mapping; this must happen
                    // before the usage is set to UT_IGNORED, because setting it removes the input
                    // column and the lookup by lineage would then find nothing.
                    DesigntimeComponent.MapInputColumn(input.ID, inputColumn.ID, 0);
                }

                // Remove our own use of the column.
                UseInputColumn(input, args.DestinationColumn, DTSUsageType.UT_IGNORED);
            }
            catch (Exception e)
            {
                ReportError(e);
            }
        }

        /// <summary>
        /// Handle an event to handle changing the names of columns on the Columns page.
        /// </summary>
        private void columnPage_ChangeOutputColumnName(object sender, ChangeOutputColumnNameEventArgs args)
        {
            ClearError();
            try
            {
                // The cast throws if the tag is not an input column; that is caught and reported,
                // leaving the name unchanged.
                IDTSInputColumn90 column = (IDTSInputColumn90)args.DataFlowColumn.Tag;
                column.Name = args.NewName;
            }
            catch (Exception e)
            {
                ReportError(e);
            }
        }

        /// <summary>
        /// Return the input column that belongs to the given virtual column as the output column.
        /// </summary>
        private void columnPage_CreateAndMapOutputColumn(object sender, CreateAndMapOutputColumnEventArgs args)
        {
            ClearError();
            try
            {
                // Retrieve inputs
                IDTSInput90 input = GetInputByIndex(0);
                if (input == null)
                {
                    return;
                }

                // Get the virtual input column and the regular input column
                IDTSVirtualInputColumn90 virtualColumn = (IDTSVirtualInputColumn90)args.DataFlowColumn.Tag;
                IDTSInputColumn90 column = input.InputColumnCollection.GetInputColumnByLineageID(virtualColumn.LineageID);

                // Retrieve the output column to return in the event
                args.OutputColumn = new DataFlowObject(column.Name, column);
            }
            catch (Exception e)
            {
                ReportError(e);
            }
        }

        /// <summary>
        /// Get all available input columns
        /// </summary>
        private void columnPage_GetAvailableInputColumns(object sender, GetColumnsEventArgs args)
        {
            // Reloading first keeps the list current with any usage changes made since the page
            // opened.
            LoadAvailableInputColumns();
            args.Columns = GetAvailableInputColumns();
        }

        /// <summary>
        /// Get any mapped columns. Since this is in "read-only" mode, a list of virtual columns
        /// is passed in the event as well.
        /// </summary>
        /// <remarks>The user can never select a mapping to drop into. Hence, "read-only".</remarks>
        private void columnPage_GetMappedColumns(object sender, GetMappedColumnsEventArgs args)
        {
            ClearError();
            try
            {
                // Retrieve inputs
                IDTSInput90 input = GetInputByIndex(0);
                if (input == null)
                {
                    return;
                }

                int count = args.SourceColumns.Length;
                // Entries whose source tag is null stay null, so positions still match
                // SourceColumns.
                args.MappedColumns = new DataFlowObject[count];
                for (int i = 0; i < count; i++)
                {
                    IDTSInputColumn90 column = (IDTSInputColumn90)args.SourceColumns[i].Tag;
                    if (column != null)
                    {
                        args.MappedColumns[i] = GetVirtualInputDataFlowColumn(input.ID, column.LineageID);
                    }
                }

            }
            catch (Exception e)
            {
                ReportError(e);
            }
        }

        /// <summary>
        /// Get all output columns on the destination object.
        /// </summary>
        private void columnPage_GetOutputColumns(object sender, GetColumnsEventArgs args)
        {
            args.Columns = GetInputColumnInfos();
        }

        /// <summary>
        /// Determine the tooltip text for the given column.
        /// </summary>
        private void columnPage_GridColumnTooltipDataNeeded(object sender, GridColumnTooltipDataNeededEventArgs args)
        {
            args.TooltipText = PipelineUtils.GetTooltipString(args.DataFlowColumn.Tag);
        }

        /// <summary>
        /// Use an input column without mapping an output column to it.
        /// </summary>
        private void columnPage_UseInputColumn(object sender, UseInputColumnEventArgs args)
        {
            // Convert the requested usage type to a native usage type
            DTSUsageType usageType = DTSUsageType.UT_IGNORED;
            if (args.UsageType == UsageTypeEnum.ReadOnly)
            {
                usageType = DTSUsageType.UT_READONLY;
            }
            else if (args.UsageType == UsageTypeEnum.ReadWrite)
            {
                usageType = DTSUsageType.UT_READWRITE;
            }

            // Just call the utility function
            UseInputColumn(args.DataFlowColumn, usageType);

        }
        #endregion
    }
}
