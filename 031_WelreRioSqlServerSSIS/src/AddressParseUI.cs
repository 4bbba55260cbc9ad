using Microsoft.DataTransformationServices.DataFlowUI;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary> 
    /// Handles all user interaction with the Address Parse component UI.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class AddressParseUI : BaseComponentUI
    {
        #region Constructor

        /// <summary>
        /// Creates a new instance of AddressParseUI.
        /// </summary>
        public AddressParseUI() : base()
        {
        }

        #endregion

        #region Page Generation

        /// <summary>
        /// Builds three tabs in this order: General, Mapping, then Error Disposition; the base call
        /// runs last after all pages are added.
        /// </summary>
        protected override void AddPagesToForm(DataFlowComponentForm form)
        {
            // Clears any earlier error so only faults from this build are reported.
            ClearError();

            try
            {
                // Allow Tabs
                form.SinglePage = false;

                // Title
                form.Text = Res.Address.Title;

                // Subtitle
                form.Description = Res.Address.DescriptionUI;

                // General
                AddressGeneralPage generalPage = new AddressGeneralPage();
                // The page needs the host, metadata and design-time component before its custom
                // property accessors can work.
                generalPage.Initialize(
                    this.GetTaskHost(),
                    this.ComponentMetadata,
                    this.DesigntimeComponent,
                    this.ServiceProvider);
                form.AddPage(Res.Address.GeneralTab, generalPage);

                // Mapping
                DataFlowDestinationMappingPage mappingPage = new DataFlowDestinationMappingPage();
                // Event handlers are wired before the page is added so the first column query
                // already reaches them.
                AddMappingPage(mappingPage);
                form.AddPage(Res.Address.MappingTab, mappingPage);
                form.AssociateF1Keyword(mappingPage, "/fa780674-f7ef-4c46-a575-aafeddc55a77");

                // Error Disposition Tab
                AddErrorDispositionPage(form, UtilsUI.GetErrorDispositionPageHelp());

                base.AddPagesToForm(form);
            }
            catch (Exception ex)
            {
                ReportError(ex);
            }
        }

        /// <summary>
        /// Member function to be overriden in derived classes to
        /// save the page state to the component meta data or in the package object
        /// if neccesary.
        /// </summary>
        /// <returns></returns>
        protected virtual bool SavePageState()
        {
            // Default keeps the mapping page's save always successful; derived classes override it
            // to persist extra state.
            return true;
        }

        #endregion

        #region Mapping Event Methods

        /// <summary>
        /// Sets up all the event handlers for the Mapping Page
        /// </summary>
        void AddMappingPage(DataFlowDestinationMappingPage page)
        {
            page.GetExternalColumns += new GetColumnsEventHandler(OnGetTargetColumns);
            page.GetInternalColumns += new GetColumnsEventHandler(OnGetInternalColumns);
            page.GetMappedColumns += new GetMappedColumnsEventHandler(
                (object sender, GetMappedColumnsEventArgs e) =>
                {
                    // With no input the mapped-column array is left as the mapping page supplied
                    // it.
                    IDTSInput100 input = GetInputByIndex(0);
                    if (input != null)
                    {
                        ClearError();

                        try
                        {
                            // create id, object pair
                            System.Collections.Hashtable objMap = new System.Collections.Hashtable();
                            // Indexes the input columns by ID; duplicate IDs keep the first column
                            // found.
                            foreach (IDTSInputColumn100 objInputColumn in input.InputColumnCollection)
                            {
                                if (!objMap.ContainsKey(objInputColumn.ID))
                                {
                                    objMap.Add(objInputColumn.ID, objInputColumn);
                                }
                            }

                            // loop through the columns in the mapping page
                            int iControls = e.SourceColumns.Length;
                            // One slot per source column, each starting as an empty DataFlowObject
                            // so unmatched columns still have an entry.
                            e.MappedColumns = new Microsoft.DataTransformationServices.DataFlowUI.DataFlowObject[iControls];
                            for (int i = 0; i < iControls; i++)
                            {
                                e.MappedColumns[i] = new Microsoft.DataTransformationServices.DataFlowUI.DataFlowObject();

                                // Only source columns that carry an input column and still exist
                                // in the input are paired with their virtual input column, found
                                // through its lineage ID.
                                if (e.SourceColumns[i].Tag is IDTSInputColumn100)
                                {
                                    IDTSInputColumn100 objInputColumn = e.SourceColumns[i].Tag as IDTSInputColumn100;
                                    if (objMap.ContainsKey(objInputColumn.ID))
                                    {
                                        IDTSInputColumn100 objMappedColumn =
                                            objMap[objInputColumn.ID] as IDTSInputColumn100;
                                        if (objMappedColumn != null)
                                            e.MappedColumns[i] =
                                                GetVirtualInputDataFlowColumn(input.ID, objMappedColumn.LineageID);
                                    }
                                }
                            }
                        }
                        catch (Exception ex)
                        {
                            ReportError(ex);
                        }
                    }
                });
            page.MapColumns += new MapColumnsEventHandler(
                (object source, MapColumnsEventArgs e) =>
                {
                    ClearError();

                    try
                    {
                        if (GetInputByIndex(0) != null)
                        {
                            // A destination without a tag is the placeholder column; accepting it
                            // does nothing.
                            if (e.DestinationColumn.Tag == null)
                                return true;

                            // The column is taken as read-only and renamed after the source so
                            // both sides show the same name.
                            UseInputColumn(e.DestinationColumn, DTSUsageType.UT_READONLY).Name = e.SourceColumn.Name;

                            return true;
                        }
                        // Without an input the mapping is refused.
                        return false;
                    }
                    catch (Exception ex)
                    {
                        ReportError(ex);
                        return false;
                    }
                });
            page.UnmapColumns += new UnmapColumnsEventHandler(OnUnmapColumns);
            page.CanMapColumns += new CanMapColumnsEventHandler(OnCanMapColumns);
            page.SavePageState += new SavePageStateEventHandler(
                (object sender, EventArgs e) =>
                {
                    ClearError();                    
                    try
                    {
                        return SavePageState();
                    }
                    catch (Exception ex)
                    {
                        ReportError(ex);
                        return false;
                    }                    
                });
        }

        /// <summary>
        /// Return all columns for the target database.
        /// </summary>
        /// <param name="sender">The control that sent the event.</param>
        /// <param name="e">Event arguments that contain the table and view data.</param>
        void OnGetTargetColumns(object sender, GetColumnsEventArgs e)
        {
            // Placeholder shown when there is no input, no columns, or reading them fails, so the
            // grid never gets a null list.
            e.Columns = new DataFlowObject[] { new DataFlowObject(
                            "#[dummy_extcol]", new object()) };

            ClearError();

            try
            {
                IDTSInput100 input = GetInputByIndex(0);
                if (input != null)
                {
                    // With columns present, the placeholder is replaced by one entry per input
                    // column, tagged with the column itself.
                    int iCount = input.InputColumnCollection.Count;
                    if (iCount > 0)
                    {
                        e.Columns = new DataFlowObject[iCount];
                        for (int i = 0; i < iCount; i++)
                        {
                            IDTSInputColumn100 objInputColumn = input.InputColumnCollection[i];
                            string strName = objInputColumn.Name;
                            e.Columns[i] = new DataFlowObject(strName, objInputColumn);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ReportError(ex);
            }
        }

        /// <summary>
        /// Finds the source columns from the input buffers. At design-time these columns 
        /// are virtual input columns. Virtual input columns have lineage ids and are 
        /// overridden at runtime to buffer columns which have lineage ids as well.
        /// </summary>
        /// <param name="sender">The control that sent the event.</param>
        /// <param name="e">Event arguments that contain available input columns and return values.</param>
        void OnGetInternalColumns(object sender, GetColumnsEventArgs e)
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

        /// <summary>
        /// Remove the input column from the specified external metadata column.
        /// And then remove the invalid columns.
        /// </summary>
        /// <param name="source">The control that sent the event.</param>
        /// <param name="e">Event arguments that contain the column to unmap, and the resulting status.</param>
        void OnUnmapColumns(object source, MapColumnsEventArgs e)
        {
            ClearError();

            IDTSInput100 input = GetInputByIndex(0);

            if (input != null)
            {
                try
                {
                    // Only virtual input columns can be unmapped; other tags are ignored.
                    if (e.DestinationColumn.Tag is IDTSVirtualInputColumn100)
                    {
                        IDTSVirtualInputColumn100 virtualInputColumn =
                            e.DestinationColumn.Tag as IDTSVirtualInputColumn100;

                        IDTSInputColumn100 sourceInputColumn = GetInputColumnByLineageId(
                            virtualInputColumn.LineageID, input);
                        
                        // The mapping is cleared only if the column is currently used by the
                        // input, then the column is released as ignored.
                        if (sourceInputColumn != null)
                            DesigntimeComponent.MapInputColumn(input.ID, sourceInputColumn.ID, 0);

                        UseInputColumn(e.DestinationColumn, DTSUsageType.UT_IGNORED);
                    }
                }
                catch (Exception ex)
                {
                    ReportError(ex);
                }
            }
        }

        /// <summary>
        /// Tests the internal and external columns involved in a potential mapping to 
        /// determine whether or not the mapping is allowed.
        /// </summary>
        /// <param name="sender">The control that sent the event.</param>
        /// <param name="e">Event arguments that contain the columns for which to determine mapping status.</param>
        /// <returns></returns>
        bool OnCanMapColumns(object sender, MapColumnsEventArgs e)
        {
            // Allowed pairs: a real input column onto the placeholder (tag null), or any tagged
            // source onto a virtual input column.
            return ((e.SourceColumn.Tag is IDTSInputColumn100) &&
                (e.DestinationColumn.Tag == null)) ||
                ((e.SourceColumn.Tag != null) &&
                (e.DestinationColumn.Tag is IDTSVirtualInputColumn100));
        }

        #endregion
    }

}
