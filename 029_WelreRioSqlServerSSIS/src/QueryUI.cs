/*
 * Builds the designer editor for an SSIS data flow component, with a General page and a Columns
 * page, and wires the Columns page's events to handlers that read and change the component's
 * metadata. On the Columns page, external column list 0 holds the first input's external metadata
 * columns, preceded by a pseudo-column that stands for the SQL command. List 1 holds the single
 * output's external metadata columns. Mapping the pseudo-column stores an input column name in the
 * X.SQLCommandColumn custom property, while mapping a real external column links an input column
 * to it through the design-time component. Most handlers clear the error state first and pass
 * exceptions to ReportError instead of letting them reach the designer.
 */
using System;
using System.Windows.Forms;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.DataTransformationServices.DataFlowUI;
using System.Collections;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// The attribute hides this editor class from code-completion listings.
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public class QueryUI : BaseComponentUI
    {
        internal static class Consts
        {
            /// <summary>
            /// Serves as both the display name and the tag of the pseudo-column; handlers recognise
            /// it by comparing column names, so any source column with exactly this name is treated
            /// as the SQL command entry.
            /// </summary>
            public const string SqlCommand = "<SQL Command>";
        }

        public QueryUI()
        {
        }

        /// <summary>
        /// Builds a multi-page form: the General page is initialised with the task host, metadata,
        /// design-time component and service provider, and the Columns page gets its event handlers
        /// before it is added. Any exception is reported, and pages after the failing step are then
        /// not added.
        /// </summary>
        protected override void AddPagesToForm(DataFlowComponentForm form)
        {             
            // Resets any earlier error so that a reported error belongs to this call.
            this.ClearError();

            try
            {
                //  Set form parameters
                
                form.SinglePage = false;
                form.Text = Res.Query.Title;
                form.Description = Res.Query.DescriptionUI;
                
                //  Add General page

                QueryGeneralPage pageGeneral = new QueryGeneralPage();
                
                pageGeneral.Initialize(GetTaskHost(), this.ComponentMetadata,
                    this.DesigntimeComponent, this.ServiceProvider);
                
                form.AddPage(Res.Query.GeneralTab, pageGeneral);
                
                //  Add Columns page

                QueryColumnsPage pageColumns = new QueryColumnsPage();
                SetupQueryColumnsPage(pageColumns);
                form.AddPage(Res.Query.ColumnsTab, pageColumns);

                // Ties F1 help on the Columns page to the given keyword.
                form.AssociateF1Keyword(pageColumns, @"DTS_QueryColumnsTab");
                                
                //  Call parent
                base.AddPagesToForm(form);
            }
            catch (Exception ex)
            {
                this.ReportError(ex);
            }          
        }
        
        /// <summary>
        /// Default hook for the page's SavePageState event, which returns this value; an exception
        /// thrown here is reported and turned into false.
        /// </summary>
        protected virtual bool SavePageState()
        {
            return true;
        }

        #region private methods

        /// <summary>
        /// Attaches every Columns page event, using inline delegates for external columns, mapped
        /// columns and save, and member methods for the rest.
        /// </summary>
        private void SetupQueryColumnsPage(QueryColumnsPage page)
        {
            page.GetExternalColumns += delegate(object sender, GetColumnsEventArgs e)
            {
                this.ClearError();
                
                try
                {
                    // Example: an input with 3 external metadata columns yields an array of 4,
                    // with slot 0 the pseudo-column and slots 1 to 3 the metadata columns in
                    // collection order, each tagged with its metadata object.
                    if (e.Index == 0)
                    {
                        IDTSInput100 input = this.GetInputByIndex(0);
                        // With no input, e.Columns is left as the caller set it.
                        if (input == null) return;
                        int count = input.ExternalMetadataColumnCollection.Count;
                        e.Columns = new DataFlowObject[1 + count];
                        e.Columns[0] = new DataFlowObject(Consts.SqlCommand,
                            Consts.SqlCommand);

                        for (int i = 0; i < count; i++)
                        {
                            IDTSExternalMetadataColumn100 col = input.ExternalMetadataColumnCollection[i];
                            e.Columns[1 + i] = new DataFlowObject(col.Name, col);
                        }
                    }
                    else if (e.Index == 1)
                    {
                        // The output side has no pseudo-column, so indexes match the collection
                        // one to one.
                        IDTSOutput100 output = this.GetSingleOutput();
                        if (output == null) return;
                        int count = output.ExternalMetadataColumnCollection.Count;
                        e.Columns = new DataFlowObject[count];

                        for (int i = 0; i < count; i++)
                        {
                            IDTSExternalMetadataColumn100 col = output.ExternalMetadataColumnCollection[i];
                            e.Columns[i] = new DataFlowObject(col.Name, col);
                        }                        
                    }
                    else
                        throw new Exception("Bad index");
                }
                catch (Exception ex)
                {
                    ReportError(ex);
                }
            };
                        
            page.GetInternalColumns += new GetColumnsEventHandler(this.GetInternalColumns);
            
            // Returns one entry per source column, in the same order; entries left as empty
            // objects mean the column is unmapped.
            page.GetMappedColumns += delegate(object sender, GetMappedColumnsEventArgs e)
            {
                this.ClearError();
                
                try
                {
                    IDTSInput100 input = this.GetInputByIndex(0); //  only first input used
                    if (input == null)
                        return;
                    
                    //  Find all input columns that are derived from external metadata columns and
                    // store them in a hashtable

                    Hashtable inputMetadataColumnID = new Hashtable();
                    
                    // Keyed by ExternalMetadataColumnID; when several input columns share an ID,
                    // only the first is kept.
                    foreach (IDTSInputColumn100 inputColumn in input.InputColumnCollection)
                        if (!inputMetadataColumnID.ContainsKey(inputColumn.ExternalMetadataColumnID))
                            inputMetadataColumnID.Add(inputColumn.ExternalMetadataColumnID, inputColumn);

                    //  Build mapped columns
                    
                    int sourceColumnsCount = e.SourceColumns.Length;
                    e.MappedColumns = new DataFlowObject[sourceColumnsCount];

                    for (int i = 0; i < sourceColumnsCount; i++)
                    {
                        DataFlowObject sourceColumn = e.SourceColumns[i];
                        e.MappedColumns[i] = new DataFlowObject();

                        IDTSInputColumn100 inputColumn = null;

                        if (sourceColumn.Name == Consts.SqlCommand)
                        {
                            // The pseudo-column's mapping is not a metadata link but the input
                            // column name saved in this custom property.
                            string inputColumnName = (string)this.ComponentMetadata.CustomPropertyCollection["X.SQLCommandColumn"].Value;
                            if(!string.IsNullOrEmpty(inputColumnName))
                                try
                                {
                                    // A failed lookup by name is swallowed, leaving the
                                    // pseudo-column unmapped.
                                    inputColumn = input.InputColumnCollection[inputColumnName];
                                }
                                catch
                                {
                                }
                        }                           
                        else
                        {   // since the columns are not full parts of the expected mapping
                            // the ones not mapped are ignored
                            IDTSExternalMetadataColumn100 externalMetadataColumn = sourceColumn.Tag as IDTSExternalMetadataColumn100;

                            // A source column not tagged with a metadata column, or one with no
                            // linked input column, keeps its empty entry.
                            if (externalMetadataColumn == null)
                                continue;

                            if (!inputMetadataColumnID.ContainsKey(externalMetadataColumn.ID))
                                continue;

                            //  Input column derived from metadata was found
                            inputColumn = inputMetadataColumnID[externalMetadataColumn.ID] as IDTSInputColumn100;
                        }
                                
                        // The mapping shown is the virtual input column with the same lineage ID
                        // as the linked input column.
                        if (inputColumn != null) // (paranoia)
                        {
                            //  Build mapping                                    
                            e.MappedColumns[i] = this.GetVirtualInputDataFlowColumn(input.ID, inputColumn.LineageID);
                        }
                    }
                      
                }
                catch (Exception exception)
                {
                    ReportError(exception);
                }
            };
            // The remaining events go to the member handlers below or to base class methods.
            page.GetOutputColumns += new GetColumnsEventHandler(this.GetOutputColumns);
            page.MapColumns += new MapColumnsEventHandler(this.MapColumns);
            page.UnmapColumns += new UnmapColumnsEventHandler(this.UnmapColumns);
            page.CanMapColumns += new CanMapColumnsEventHandler(this.CanMapColumns);
            page.CreateAndMapOutputColumn += new CreateAndMapOutputColumnEventHandler(CreateAndMapOutputColumn);
            page.ChangeOutputColumnName += new ChangeOutputColumnNameEventHandler(ChangeOutputColumnName);
            page.DeleteOutputColumn += new DeleteOutputColumnEventHandler(DeleteOutputColumn);
            // Wraps SavePageState so that an exception becomes a reported error and a false
            // result.
            page.SavePageState += delegate(object sender, EventArgs e)
            {
                this.ClearError();
                
                try
                {
                    return SavePageState();
                }
                catch (Exception ex)
                {
                    ReportError(ex);
                    return false;
                }
            };
        }
       
        #endregion
                        
        #region DataFlowComponentPage event handlers

        /// <summary>
        /// Supplies the virtual input columns available for mapping on the internal side.
        /// </summary>
        private void GetInternalColumns(object sender, GetColumnsEventArgs e)
        {
            this.ClearError();
            
            try
            {
                e.Columns = this.GetAvailableInputColumns();
            }
            catch (Exception ex)
            {
                ReportError(ex);
            }
        }
        
        /// <summary>
        /// Lists the single output's columns, each tagged with its IDTSOutputColumn100, in
        /// collection order.
        /// </summary>
        private void GetOutputColumns(object sender, GetColumnsEventArgs e)
        {
            this.ClearError();
            
            try
            {
                IDTSOutput100 output = this.GetSingleOutput();
                if (output == null) return;
                int count = output.OutputColumnCollection.Count;
                e.Columns = new DataFlowObject[count];
                
                for (int i = 0; i < count; i++)
                {
                    IDTSOutputColumn100 col = output.OutputColumnCollection[i];
                    e.Columns[i] = new DataFlowObject(col.Name, col);
                }
            }
            catch (Exception ex)
            {
                ReportError(ex);
            }
        }

        /// <summary>
        /// Returns true when the mapping is accepted, even if no input column was found to change.
        /// A destination without a tag is accepted with no change. For the pseudo-column, the
        /// chosen input column's name is stored in X.SQLCommandColumn. Otherwise the input column
        /// is linked to the external column's ID.
        /// </summary>
        private bool MapColumns(object sender, MapColumnsEventArgs e)
        {
            this.ClearError();
            
            try
            {
                IDTSInput100 input = this.GetInputByIndex(0);
                if (input == null) return false;
                if (e.DestinationColumn.Tag == null)
                    return true; // non-expect column
                // ec is null for the pseudo-column, which is tagged with a string; it is read only
                // in the branch for real external columns.
                IDTSExternalMetadataColumn100 ec = e.SourceColumn.Tag as IDTSExternalMetadataColumn100;
                IDTSVirtualInputColumn100 vic = e.DestinationColumn.Tag as IDTSVirtualInputColumn100;
                
                if(vic == null)
                    return false;

                IDTSInputColumn100 ic = null;

                // An ignored virtual column is first selected as a read-only input column; an
                // already selected one is found through its lineage ID.
                if (DTSUsageType.UT_IGNORED == vic.UsageType)
                    ic = this.UseInputColumn(input, e.DestinationColumn, DTSUsageType.UT_READONLY);
                else
                    ic = this.GetInputColumnByLineageId(vic.LineageID, input);

                if (ic != null)
                {
                    if (e.SourceColumn.Name == Consts.SqlCommand)
                    {
                        this.DesigntimeComponent.SetComponentProperty("X.SQLCommandColumn", ic.Name);
                    }
                    else
                        this.DesigntimeComponent.MapInputColumn(input.ID, ic.ID, ec.ID);
                }
                
                return true;
            }
            catch (Exception ex)
            {
                ReportError(ex);
                return false;
            }
        }
        
        /// <summary>
        /// Reverses MapColumns: removes the external metadata link, deselects the virtual column
        /// and, for the pseudo-column, clears the stored command column name.
        /// </summary>
        private void UnmapColumns(object sender, MapColumnsEventArgs e)
        {
            this.ClearError();
            
            try
            {
                IDTSInput100 input = this.GetInputByIndex(0);
                if (input == null) return;
                IDTSVirtualInputColumn100 vic = e.DestinationColumn.Tag as IDTSVirtualInputColumn100;
                if(vic == null) return;
                IDTSInputColumn100 ic = this.GetInputColumnByLineageId(vic.LineageID, input);
                
                // Passing 0 as the metadata column ID clears the link before the column is set to
                // ignored.
                if (ic != null)
                    this.DesigntimeComponent.MapInputColumn(input.ID, ic.ID, 0);
                
                this.UseInputColumn(input, e.DestinationColumn, DTSUsageType.UT_IGNORED);

                if (e.SourceColumn.Name == Consts.SqlCommand)
                {
                    this.DesigntimeComponent.SetComponentProperty("X.SQLCommandColumn", string.Empty);
                }
            }
            catch (Exception ex)
            {
                ReportError(ex);
            }
        }
        
        /// <summary>
        /// Allows only an external metadata column or the pseudo-column as source, and a virtual
        /// input column as destination. It has no error handling, so it does not touch the error
        /// state.
        /// </summary>
        private bool CanMapColumns(object sender, MapColumnsEventArgs e)
        {
            return (e.SourceColumn.Tag is IDTSExternalMetadataColumn100 ||
                e.SourceColumn.Name == Consts.SqlCommand) &&
                e.DestinationColumn.Tag is IDTSVirtualInputColumn100;
        }
        
        /// <summary>
        /// Appends a new output column, links it to the dragged external column and gives it that
        /// column's type. The created column is returned to the page through e.OutputColumn.
        /// </summary>
        private void CreateAndMapOutputColumn(object sender, CreateAndMapOutputColumnEventArgs e)
        {
            this.ClearError();
            
            try
            {
                // Get output
                IDTSOutput100 output = this.GetOutputByIndex(e.OutputIndex);
                if (output == null) return;
                
                // Get external column
                IDTSExternalMetadataColumn100 ec = e.DataFlowColumn.Tag as IDTSExternalMetadataColumn100;
                if(ec == null) return;
                
                // Create new column at the end
                IDTSOutputColumn100 column = this.DesigntimeComponent.InsertOutputColumnAt(
                    output.ID, output.OutputColumnCollection.Count, e.NewName, string.Empty);
                    
                // Establish mapping
                column.ExternalMetadataColumnID = ec.ID;
                
                // Copy properties from External Column
                column.SetDataTypeProperties(ec.DataType, ec.Length, ec.Precision, ec.Scale, ec.CodePage);
                
                // Set result
                e.OutputColumn = new DataFlowObject(column.Name, column);
            }
            catch (Exception ex)
            {
                ReportError(ex);
            }
        }
        
        /// <summary>
        /// Passes the rename straight to the base helper, without clearing or reporting errors
        /// here.
        /// </summary>
        private void ChangeOutputColumnName(object sender, ChangeOutputColumnNameEventArgs e)
        {
            this.SetOutputColumnName(e.NewName, e.DataFlowColumn);
        }
        
        /// <summary>
        /// Resolves the output by the page's index and leaves the removal to the base class.
        /// </summary>
        private void DeleteOutputColumn(object sender, DeleteOutputColumnEventArgs e)
        {
            this.ClearError();
            
            try
            {
                IDTSOutput100 output = this.GetOutputByIndex(e.OutputIndex);
                if (output == null) return;
                base.DeleteOutputColumn(output, e.DataFlowColumn);
            }
            catch (Exception ex)
            {
                ReportError(ex);
            }
        }
        
        #endregion
    }
}
