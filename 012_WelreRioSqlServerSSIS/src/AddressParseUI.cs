/*
 * Supplies the design-time editor for a data flow component: it builds a multi-page form and
 * answers a column-mapping page's events against the component's first input. AddPagesToForm adds
 * a general page, the mapping page and an error-disposition page, then lets the base class add its
 * pages, and wires the mapping handlers through _HookupMappingEvents. The handlers read input 0
 * through the base class and offer its input columns as one list and the available input columns
 * as the other. They select or ignore columns as mappings are made or removed, clear the base
 * error first, and route exceptions to ReportError instead of letting them escape.
 */
namespace WelreRio.SqlServer.SSIS
{
    using Microsoft.DataTransformationServices.DataFlowUI;
    using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
    using Microsoft.SqlServer.Dts.Runtime;
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Windows.Forms;

    [EditorBrowsable(EditorBrowsableState.Never)]
    public class AddressParseUI : BaseComponentUI
    {
        protected override void AddPagesToForm(DataFlowComponentForm form)
        {
            base.ClearError();
            try
            {
                form.SinglePage = false;
                form.Text = Res.Address.Title;
                form.Description = Res.Address.DescriptionUI;

                // The pipeline's TaskHost is fetched by property name in two steps, first the
                // designer from this object and then its host; the general page needs it for
                // Initialize.
                object pipelineTaskDesigner = UtilsUI.GetProperty(this, "PipelineTaskDesigner");
                TaskHost pipelineTaskHost = (TaskHost)UtilsUI.GetProperty(pipelineTaskDesigner, "PipelineTaskHost");

                AddressGeneralPage generalPage = new AddressGeneralPage();
                generalPage.Initialize(pipelineTaskHost, base.ComponentMetadata, base.DesigntimeComponent, base.ServiceProvider);
                form.AddPage(Res.Address.GeneralTab, generalPage);

                // The columns this page shows and every map or unmap request it makes are answered
                // by the handlers wired in _HookupMappingEvents.
                DataFlowDestinationMappingPage ioPage = new DataFlowDestinationMappingPage();
                _HookupMappingEvents(ioPage);
                form.AddPage(Res.Address.MappingTab, ioPage);
                form.AssociateF1Keyword(ioPage, "http://www.vendor.example/ssis/address-parse");

                // Pages are added in this order: general, mapping, error disposition, then
                // whatever the base class adds.
                AddErrorDispositionPage(form, UtilsUI.GetErrorDispositionPageHelp());

                base.AddPagesToForm(form);
            }
            catch (Exception ex)
            {
                // A failure is reported through the base class rather than thrown, so pages added
                // before it stay on the form.
                base.ReportError(ex);
            }
        }

        /// <summary>
        /// Hook called when the mapping page saves its state; returning true accepts the save.
        /// Subclasses can override it, and any exception it throws is caught in
        /// mappingPage_SavePageState, which then returns false.
        /// </summary>
        protected virtual bool SavePageState()
        {
            return true;
        }

        /// <summary>
        /// Subscribes all seven mapping-page events to this class's handlers; the save event goes
        /// through the overridable SavePageState.
        /// </summary>
        private void _HookupMappingEvents(DataFlowDestinationMappingPage mappingPage)
        {
            mappingPage.GetExternalColumns += new GetColumnsEventHandler(mappingPage_GetExternalColumns);
            mappingPage.GetInternalColumns += new GetColumnsEventHandler(mappingPage_GetInternalColumns);
            mappingPage.GetMappedColumns += new GetMappedColumnsEventHandler(mappingPage_GetMappedColumns);
            mappingPage.MapColumns += new MapColumnsEventHandler(mappingPage_MapColumns);
            mappingPage.UnmapColumns += new UnmapColumnsEventHandler(mappingPage_UnmapColumns);
            mappingPage.CanMapColumns += new CanMapColumnsEventHandler(mappingPage_CanMapColumns);
            mappingPage.SavePageState += new SavePageStateEventHandler(mappingPage_SavePageState);
        }

        /// <summary>
        /// Fills the first list with the input's columns, each tagged with its IDTSInputColumn90,
        /// so later handlers can recognise them by tag type.
        /// </summary>
        private void mappingPage_GetExternalColumns(object sender, GetColumnsEventArgs args)
        {
            // Placeholder entry named AddressIn with a bare object tag. It stays only when input 0
            // is missing, has no columns, or reading it fails. Because its tag is not an
            // IDTSInputColumn90, GetMappedColumns gives it an empty mapping.
            args.Columns = new DataFlowObject[] 
            { 
                new DataFlowObject("AddressIn", new object()) 
            };

            base.ClearError();
            try
            {
                IDTSInput90 input = base.GetInputByIndex(0);
                if (input != null)
                {
                    int columnCount = input.InputColumnCollection.Count;
                    if (columnCount > 0)
                    {
                        // Example: an input with 3 columns replaces the placeholder with a 3-entry
                        // array in collection order.
                        args.Columns = new DataFlowObject[columnCount];
                        for (int index = 0; index < columnCount; index++)
                        {
                            IDTSInputColumn90 inputColumn = input.InputColumnCollection[index];
                            string name = inputColumn.Name;
                            args.Columns[index] = new DataFlowObject(name, inputColumn);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                base.ReportError(ex);
            }
        }

        /// <summary>
        /// The second list comes straight from the base class's available input columns.
        /// </summary>
        private void mappingPage_GetInternalColumns(object sender, GetColumnsEventArgs args)
        {
            base.ClearError();
            try
            {
                args.Columns = base.GetAvailableInputColumns();
            }
            catch (Exception ex)
            {
                base.ReportError(ex);
            }
        }

        /// <summary>
        /// Returns one entry per source column, aligned by index, holding the virtual input column
        /// that source is mapped to or an empty DataFlowObject. When input 0 is missing,
        /// MappedColumns is left untouched and no error is cleared.
        /// </summary>
        private void mappingPage_GetMappedColumns(object sender, GetMappedColumnsEventArgs args)
        {
            IDTSInput90 input = this.GetInputByIndex(0);
            if (input != null)
            {
                base.ClearError();
                try
                {
                    // Indexes the input's columns by ID; if an ID repeats, the first column with
                    // it is kept.
                    Hashtable inputColumns = new Hashtable();
                    foreach (IDTSInputColumn90 inputColumn in input.InputColumnCollection)
                    {
                        if (!inputColumns.ContainsKey(inputColumn.ID))
                        {
                            inputColumns.Add(inputColumn.ID, inputColumn);
                        }
                    }

                        // Generate columns ---------------

                        int count = args.SourceColumns.Length;

                        args.MappedColumns = new DataFlowObject[count];
                        for (int index = 0; index < count; index++)
                        {
                            // Every slot starts empty, so a source without an IDTSInputColumn90
                            // tag (such as the AddressIn placeholder), or with an ID not on the
                            // input, shows as unmapped.
                            args.MappedColumns[index] = new DataFlowObject();
                            if (args.SourceColumns[index].Tag is IDTSInputColumn90)
                            {
                                IDTSInputColumn90 tag = args.SourceColumns[index].Tag as IDTSInputColumn90;
                                if (inputColumns.ContainsKey(tag.ID))
                                {
                                    IDTSInputColumn90 inputColumn = inputColumns[tag.ID] as IDTSInputColumn90;
                                    if (inputColumn != null)
                                    {
                                        // The match goes through LineageID: a source tagged with
                                        // input column ID 12 and LineageID 40 maps to the virtual
                                        // input column with lineage 40 on this input.
                                        args.MappedColumns[index] = base.GetVirtualInputDataFlowColumn(input.ID, inputColumn.LineageID);
                                    }
                                }
                            }
                        }
                }
                catch (Exception ex)
                {
                    base.ReportError(ex);
                }
            }
        }

        /// <summary>
        /// Returns true to accept the mapping, and false when input 0 is missing or the change
        /// throws.
        /// </summary>
        private bool mappingPage_MapColumns(object sender, MapColumnsEventArgs args)
        {
            base.ClearError();
            try
            {
                IDTSInput90 designtimeInput = base.GetInputByIndex(0);
                if (designtimeInput == null)
                {
                    return false;
                }
                // A destination with no tag is accepted without touching the component.
                if (args.DestinationColumn.Tag == null)
                {
                    return true;
                }
                // Otherwise the destination is selected as a read-only input column and renamed
                // after the source, so for a source named Street the new input column is also
                // named Street.
                IDTSInputColumn90 inputColumn = base.UseInputColumn(args.DestinationColumn, DTSUsageType.UT_READONLY);
                inputColumn.Name = args.SourceColumn.Name;
                return true;
            }
            catch (Exception ex)
            {
                base.ReportError(ex);
                return false;
            }
        }

        /// <summary>
        /// Undoes a mapping only when the destination is tagged with an IDTSVirtualInputColumn90;
        /// other destinations, or a missing input 0, are ignored.
        /// </summary>
        private void mappingPage_UnmapColumns(object sender, MapColumnsEventArgs args)
        {
            base.ClearError();
            IDTSInput90 designtimeInput = base.GetInputByIndex(0);
            if (designtimeInput != null)
            {
                try
                {
                    if (args.DestinationColumn.Tag is IDTSVirtualInputColumn90)
                    {
                        IDTSVirtualInputColumn90 destColumn = args.DestinationColumn.Tag as IDTSVirtualInputColumn90;
                        IDTSInputColumn90 inputColumn = base.GetInputColumnByLineageId(destColumn.LineageID, designtimeInput);
                        // If the column is currently on the input, its external metadata column
                        // link is set to ID 0 before its usage is changed; UseInputColumn with
                        // UT_IGNORED runs either way.
                        if (inputColumn != null)
                        {
                            base.DesigntimeComponent.MapInputColumn(designtimeInput.ID, inputColumn.ID, 0);
                        }
                        base.UseInputColumn(args.DestinationColumn, DTSUsageType.UT_IGNORED);
                    }
                }
                catch (Exception ex)
                {
                    base.ReportError(ex);
                }
            }
        }

        /// <summary>
        /// Allows two pairings only: an input-column source with an untagged destination, or any
        /// tagged source with a virtual-input-column destination. The AddressIn placeholder fits
        /// only the second case, and an untagged source never maps.
        /// </summary>
        private bool mappingPage_CanMapColumns(object sender, MapColumnsEventArgs args)
        {
            return ((args.SourceColumn.Tag is IDTSInputColumn90) && (args.DestinationColumn.Tag == null)) || 
                   ((args.SourceColumn.Tag != null) && (args.DestinationColumn.Tag is IDTSVirtualInputColumn90));

        }

        /// <summary>
        /// Wraps the overridable SavePageState; an exception is reported and becomes false.
        /// </summary>
        private bool mappingPage_SavePageState(object sender, EventArgs args)
        {
            base.ClearError();
            try
            {
                return SavePageState();
            }
            catch (Exception ex)
            {
                base.ReportError(ex);
                return false;
            }
        }
    }
}
