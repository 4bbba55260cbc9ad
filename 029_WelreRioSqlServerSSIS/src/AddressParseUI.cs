/*
 * Builds the design-time editor form for the address parsing component and connects its column
 * mapping page to the component's first input. AddPagesToForm adds the general settings page, a
 * mapping page and an error disposition page, in that order, and then lets the base class add its
 * own. The mapping page gets all its data through events. The external side lists the columns
 * already on input 0, and the internal side lists the available upstream columns. The map, unmap
 * and can-map handlers change which upstream columns input 0 uses. Most handlers clear the last
 * error first and pass exceptions to ReportError instead of letting them propagate.
 */
using System;
using System.Collections;
using System.ComponentModel;
using Microsoft.DataTransformationServices.DataFlowUI;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Design;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Design;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    ///  This class supplies the UI that is needed to configure this component in 
    /// design time.
    /// 
    /// The methods that are called from the different Wizard engine pages are not 
    /// documented.  They are standard component designer methods that set properties
    /// on the component.  
    /// 
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class AddressParseUI : BaseComponentUI
    {
        #region Construction
        /// <summary>
        /// Default Constructor for AddressParseUI.
        /// </summary>
        public AddressParseUI()
        {
        }
        #endregion

        #region Overrides
        protected override void AddPagesToForm(DataFlowComponentForm form)
        {
            // A failure while building pages is reported and stops the remaining pages, including
            // the base class's, from being added; pages added before the error stay on the form.
            ClearError();
            try
            {
                form.SinglePage = false;
                form.Text = Res.Address.Title;

                form.Description = Res.Address.DescriptionUI;

                // General page
                AddressGeneralPage generalPage = new AddressGeneralPage();
                // Gives the general page the same metadata and design-time component this editor
                // works on, so its settings read from and write to that component.
                generalPage.Initialize(GetTaskHost(), ComponentMetadata, DesigntimeComponent, ServiceProvider);
                form.AddPage(Res.Address.GeneralTab, generalPage);

                // The mapping page gets no Initialize call; all of its column data comes from the
                // handlers attached in AddMappingEvents.
                DataFlowDestinationMappingPage mappingPage = new DataFlowDestinationMappingPage();
                AddMappingEvents(mappingPage);
                form.AddPage(Res.Address.MappingTab, mappingPage);
                form.AssociateF1Keyword(mappingPage, "http://www.welrerio.com/ssis/address-parse"); // help topic for the page

                AddErrorDispositionPage(form, UtilsUI.GetErrorDispositionPageHelp());

                base.AddPagesToForm(form);
            }
            catch (Exception ex)
            {
                ReportError(ex);
            }
        }

        /// <summary>
        /// Returns true here; the mapping page's save handler calls this, so an override can refuse
        /// that page's save by returning false.
        /// </summary>
        protected virtual bool SavePageState()
        {
            return true;
        }
        #endregion

        #region Column Mapping Page Events
        private void AddMappingEvents(DataFlowDestinationMappingPage mappingPage)
        {
            mappingPage.GetExternalColumns += (sender, e) =>
            {
                // The default is one placeholder entry whose tag is a plain object rather than an
                // input column, and it is kept when input 0 is missing, has no columns or cannot
                // be read.
                e.Columns = new DataFlowObject[]{
                    new DataFlowObject(Res.Address.AddressInputColumn, new object())
                };

                ClearError();
                try
                {
                    IDTSInput100 input = GetInputByIndex(0);
                    if (input != null)
                    {
                        int colCount = input.InputColumnCollection.Count;
                        if (colCount > 0)
                        {
                            //alloc the source columns
                            e.Columns = new DataFlowObject[colCount];
                            for (int i = 0; i < colCount; i++)
                            {
                                //add it to our available input columns collection
                                IDTSInputColumn100 ic = input.InputColumnCollection[i];
                                string username = ic.Name;
                                //store the custom Name in source columns
                                e.Columns[i] = new DataFlowObject(username, ic);
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    ReportError(ex);
                }
            };

            mappingPage.GetInternalColumns += GetInternalColumns_EventHandler;

            mappingPage.GetMappedColumns += (sender, e) =>
            {
                IDTSInput100 input = GetInputByIndex(0);

                if (input != null)
                {
                    ClearError();
                    try
                    {
                        //iterate through downstream columns and find column in source columns
                        //that points to a column with same lineageID.

                        //allocate new collection for efficient searches
                        Hashtable columnIDs = new Hashtable();
                        foreach (IDTSInputColumn100 column in input.InputColumnCollection)
                        {
                            if (!columnIDs.ContainsKey(column.ID))
                            {
                                columnIDs.Add(column.ID, column);
                            }
                        }

                        int count = e.SourceColumns.Length;
                        e.MappedColumns = new DataFlowObject[count];

                        for (int i = 0; i < count; i++)
                        {
                            // Every slot starts as an empty object, so a source entry without an
                            // input column tag, or one whose ID is no longer on the input, shows
                            // as unmapped.
                            e.MappedColumns[i] = new DataFlowObject();
                            if (e.SourceColumns[i].Tag is IDTSInputColumn100)
                            {
                                IDTSInputColumn100 inputCol = e.SourceColumns[i].Tag as IDTSInputColumn100;
                                if (columnIDs.ContainsKey(inputCol.ID))
                                {
                                    //Found an existing column
                                    IDTSInputColumn100 inputParent = columnIDs[inputCol.ID] as IDTSInputColumn100;
                                    if (inputParent != null)
                                    {
                                        //Input columns go up the chain
                                        e.MappedColumns[i] = GetVirtualInputDataFlowColumn(input.ID, inputParent.LineageID);
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        ReportError(ex);
                    }
                }
            };

            mappingPage.MapColumns += MapColumnsEventHandler;
            mappingPage.UnmapColumns += UnmapColumnsEventHandler;
            mappingPage.CanMapColumns += CanMapColumnsEventHandler;
            mappingPage.SavePageState += (o, e) =>
            {
                ClearError();
                try
                {
                    // An exception thrown by an override is reported and counts as a failed save.
                    return SavePageState();
                }
                catch (Exception ex)
                {
                    ReportError(ex);
                    return false;
                }
            };
        }

        private void GetInternalColumns_EventHandler(object sender, GetColumnsEventArgs e)
        {
            ClearError();
            try
            {
                e.Columns = GetAvailableInputColumns();
            }
            catch (Exception ex)
            {
                ReportError(ex);
            }
        }

        private bool MapColumnsEventHandler(object sender, MapColumnsEventArgs e)
        {
            ClearError();
            try
            {
                IDTSInput100 input = GetInputByIndex(0);
                if (input != null)
                {
                    // A destination with no tag is accepted as a success without changing the
                    // component; CanMapColumnsEventHandler allows this pairing when the source is
                    // an input column.
                    if (e.DestinationColumn.Tag == null)
                        return true;

                    // Marks the destination's upstream column as used read-only on input 0, then
                    // renames the new input column after the source entry, so GetExternalColumns
                    // later lists it under that name.
                    IDTSInputColumn100 newColumn = UseInputColumn(e.DestinationColumn, Microsoft.SqlServer.Dts.Pipeline.Wrapper.DTSUsageType.UT_READONLY);
                    newColumn.Name = e.SourceColumn.Name; //Change the name of the input to that of the virtual input
                }
                else
                    return false;


                return true;
            }
            catch (Exception ex)
            {
                ReportError(ex);
                return false;
            }
        }

        private void UnmapColumnsEventHandler(object sender, MapColumnsEventArgs e)
        {
            ClearError();
            IDTSInput100 input = GetInputByIndex(0);
            if (input != null)
            {
                // Only destinations tagged with a virtual input column are handled; any other tag
                // leaves the component unchanged.
                try
                {
                    /**
                     * This next section of code handles removing virtual input columns and their parents
                     * from the design time object.
                     */
                    if (e.DestinationColumn.Tag is IDTSVirtualInputColumn100)
                    {
                        //Also remove parent.
                        IDTSVirtualInputColumn100 virtualColumn = e.DestinationColumn.Tag as IDTSVirtualInputColumn100;
                        //Remove the parent IDTSInputColumn100 in addition to removing the virtual input
                        IDTSInputColumn100 parentInput = GetInputColumnByLineageId(virtualColumn.LineageID, input);
                        // The used input column is passed to MapInputColumn with external column
                        // ID 0 before the virtual column is set to ignored; if no input column has
                        // that lineage ID, only the ignore step runs.
                        if (parentInput != null)
                        {
                            DesigntimeComponent.MapInputColumn(input.ID, parentInput.ID, 0);
                        }

                        //Remove the virtual column
                        UseInputColumn(e.DestinationColumn, Microsoft.SqlServer.Dts.Pipeline.Wrapper.DTSUsageType.UT_IGNORED);
                    }
                }
                catch (Exception ex)
                {
                    ReportError(ex);
                }
            }
        }

        private bool CanMapColumnsEventHandler(object sender, MapColumnsEventArgs e)
        {
            // Allows two pairings: an input column source onto an untagged destination, or any
            // tagged source onto a virtual input column. For example, an input column onto another
            // input column, or an untagged source onto a virtual column, is refused.
            return ((e.SourceColumn.Tag is IDTSInputColumn100) && (e.DestinationColumn.Tag == null)) ||
                   ((e.SourceColumn.Tag != null) && (e.DestinationColumn.Tag is IDTSVirtualInputColumn100));
        }
        #endregion
    }
}
