/*
 * Backs the columns and mapping pages of a data flow source component's editor. Each page raises
 * events, and the handlers here answer them from the component's metadata or change it through the
 * design-time component. Regular outputs and error outputs are read once into two lists and reused
 * until ClearMetadataCache empties them, so every handler first goes through GetOutput, which
 * refills the lists when needed. A page's output index points into the regular-output list, and
 * the same index picks the paired error output by position. Handlers clear the error display first
 * and report exceptions instead of letting them reach the page.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing.Design;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using System.ComponentModel;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Runtime;
using System.ComponentModel.Design;
using Microsoft.DataTransformationServices.Design;
using Microsoft.DataTransformationServices.DataFlowUI;
using WelreRio.SqlServer.SSIS;
using Microsoft.DataWarehouse.Controls;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Adds the source-specific pages to the editor built by BaseComponentUI; the attribute keeps
    /// the class out of editor member lists.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
	public class BaseSourceComponentUI : BaseComponentUI
	{
        /// <summary>
        /// Outputs that are neither dangling nor error outputs, each wrapped with its name and the
        /// output as Tag; null means the lists have not been loaded yet.
        /// </summary>
        List<DataFlowObject> outputInfos;
        /// <summary>
        /// Error outputs in the order the component lists them; entry n is treated as the error
        /// output of the regular output at index n.
        /// </summary>
        List<IDTSOutput100> outputErrorInfos;

        public BaseSourceComponentUI() : base()
        {
        }

        /// <summary>
        /// The base is initialized and the design-time component set before the mapping page's
        /// events are wired, so the handlers have metadata and a design-time component by the time
        /// the page raises an event.
        /// </summary>
        public void InitializeFromAdvancedUI(IDTSComponentMetaData100 componentMetadata, IDTSDesigntimeComponent100 designtimeComponent, IServiceProvider serviceProvider, DataFlowSourceMappingPage mappingPage)
        {
            base.Initialize(componentMetadata, serviceProvider);

            this.DesigntimeComponent = designtimeComponent;

            InitializeMappingPageEvents(mappingPage);
        }
		
        /// <summary>
        /// Returns the external columns of the single output, or null when GetSingleOutput finds
        /// none; derived classes can override this.
        /// </summary>
        protected virtual IDTSExternalMetadataColumnCollection100 GetExternalColumns()
		{
			IDTSOutput100 output = base.GetSingleOutput();
			if( output != null )
				return output.ExternalMetadataColumnCollection;
			else
				return null;
		}

        /// <summary>
        /// Builds the columns page and wires its events to the handlers in this class. It then
        /// places the page with the advanced properties page in a tabs page under the Columns tab,
        /// and returns the columns page itself to the caller.
        /// </summary>
        protected DataFlowSourceColumnsPage AddSourceColumnsPageToForm(DataFlowComponentForm form, string helpKeyword)
        {
            DataFlowSourceColumnsPageEx columnsPage = new DataFlowSourceColumnsPageEx();
            columnsPage.GetAvailableInputColumns += OnGetExternalColumns;
            columnsPage.GetOutputColumns += OnGetOutputColumns;
            columnsPage.GetMappedColumns += OnGetMappedSourceColumns;
            columnsPage.ChangeOutputColumnName += OnChangeOutputColumnName;
            // Deletes the chosen output column and then, if an error output sits at the same
            // index, the error column with the same name.
            columnsPage.DeleteOutputColumn += delegate(object sender, DeleteOutputColumnEventArgs args)
            {
                ClearError();

                try
                {
                    IDTSOutput100 output = GetOutput(args.OutputIndex);
                    if (output == null)
                        return;

                    base.DeleteOutputColumn(output, args.DataFlowColumn);

                    // The count check and indexing work because GetOutput has just filled
                    // outputErrorInfos.
                    if (outputErrorInfos.Count > args.OutputIndex)
                    {
                        IDTSOutput100 errorOutput = outputErrorInfos[args.OutputIndex];
                        // Looking up a missing name in the error output's column collection
                        // throws, and the empty catch turns that into a quiet skip.
                        try
                        {
                            // get potential error output columns
                            IDTSOutputColumn100 outputColumn = errorOutput.OutputColumnCollection[args.DataFlowColumn.Name];
                            // delete if exists
                            base.DeleteOutputColumn(errorOutput, new DataFlowObject(outputColumn.Name, outputColumn));
                        }
                        catch
                        {
                            // do nothing
                            // ignore
                        }
                    }
                }
                catch (Exception ex)
                {
                    ReportError(ex);
                }
            };
            // Creates an output column for the chosen external column, maps it, and mirrors it
            // into the paired error output when dispositions are used.
            columnsPage.CreateAndMapOutputColumn += delegate(object sender, CreateAndMapOutputColumnEventArgs args)
            {
                ClearError();

                try
                {
                    // Preset to an empty, unnamed column so every early return still leaves the
                    // page with a defined result.
                    args.OutputColumn = new DataFlowObject(string.Empty);

                    IDTSOutput100 output = GetOutput(args.OutputIndex);
                    if (output == null)
                        return;

                    IDTSExternalMetadataColumn100 externalColumn = args.DataFlowColumn.Tag as IDTSExternalMetadataColumn100;
                    if (externalColumn == null)
                        return;

                    // create output column
                    int iPosition = output.OutputColumnCollection.Count;

                    // Inserting at the current count appends the column: with 3 columns the new
                    // one goes to position 3, after the last.
                    IDTSOutputColumn100 newOutputColumn = base.DesigntimeComponent.InsertOutputColumnAt(output.ID, iPosition, args.NewName, string.Empty);
                    if (newOutputColumn == null)
                        return;

                    // Components that use dispositions get ignore-failure for both errors and
                    // truncation, so a bad or truncated value in this column does not fail the
                    // row.
                    if( output.Component.UsesDispositions )
                    {
                        newOutputColumn.ErrorRowDisposition = DTSRowDisposition.RD_IgnoreFailure;
                        newOutputColumn.TruncationRowDisposition = DTSRowDisposition.RD_IgnoreFailure;
                    }

                    // map it brute-force to external column
                    base.DesigntimeComponent.MapOutputColumn(output.ID, newOutputColumn.ID, externalColumn.ID, true);

                    args.OutputColumn = new DataFlowObject(newOutputColumn.Name, newOutputColumn);

                    // create error output column if supported
                    if (output.Component.UsesDispositions && outputErrorInfos.Count > args.OutputIndex)
                    {
                        // Paired with the regular output by list position, as in the delete
                        // handler.
                        IDTSOutput100 errorOutput = outputErrorInfos[args.OutputIndex];

                        // check if a column with such name already existst
                        foreach (IDTSOutputColumn100 crt in errorOutput.OutputColumnCollection)
                        {
                            // A matching name in the error output, compared ignoring case, ends
                            // the handler without adding a duplicate; the regular column stays
                            // created and mapped.
                            if (crt.Name.Equals(args.NewName, StringComparison.OrdinalIgnoreCase))
                                return;
                        }

                        // The error column is appended and copies the data type, length,
                        // precision, scale and code page of the new regular column.
                        base.DesigntimeComponent.InsertOutputColumnAt(
                            errorOutput.ID, 
                            errorOutput.OutputColumnCollection.Count,
                            args.NewName,
                            string.Empty).SetDataTypeProperties(
                                newOutputColumn.DataType, 
                                newOutputColumn.Length,
                                newOutputColumn.Precision,
                                newOutputColumn.Scale,
                                newOutputColumn.CodePage);
                    }

                }
                catch (Exception ex)
                {
                    ReportError(ex);
                }
            };
            columnsPage.GridColumnTooltipDataNeeded += DataFlowComponentPage_GridColumnTooltipDataNeeded;
            columnsPage.GetOutputs += OnGetOutputs;
            columnsPage.ReinitializeMetadata += new EventHandler(columnsPage_ReinitializeMetaData);

            if (helpKeyword != null)
                form.AssociateF1Keyword(columnsPage, helpKeyword);

            // The advanced properties page shares the external and output column handlers with the
            // columns page.
            DataFlowSourceColumnsPropertiesPage columnsPropertiesPage = AddSourceColumnsAdvancedPageEvents();
            DataFlowSourceColumnsTabsPage advTabs = new DataFlowSourceColumnsTabsPage(columnsPage, columnsPropertiesPage);

            form.AddPage(Res.Common.ColumnsTab, advTabs);

            return columnsPage;
        }

        protected DataFlowSourceColumnsPropertiesPage AddSourceColumnsAdvancedPageEvents()
        {
            DataFlowSourceColumnsPropertiesPage columnsPropertiesPage = new DataFlowSourceColumnsPropertiesPage();
            columnsPropertiesPage.GetExternalColumns += OnGetExternalColumns;
            columnsPropertiesPage.GetOutputColumns += OnGetOutputColumns;

            columnsPropertiesPage.GetColumnWrapper += OnGetColumnWrapper;

            return columnsPropertiesPage;
        }

        void OnChangeOutputColumnName(object sender, ChangeOutputColumnNameEventArgs args)
        {
            SetOutputColumnName(args.NewName, args.DataFlowColumn);
        }

        /// <summary>
        /// Lists every external metadata column of the output at args.Index in collection order,
        /// each wrapped with its name; an index past the last output leaves args.Columns untouched.
        /// </summary>
        void OnGetExternalColumns(object sender, GetColumnsEventArgs args)
        {
            ClearError();

            try
            {
                IDTSOutput100 output = GetOutput(args.Index);
                if (output == null)
                    return;

                int count = output.ExternalMetadataColumnCollection.Count;
                args.Columns = new DataFlowObject[count];
                for (int i = 0; i < count; i++)
                {
                    IDTSExternalMetadataColumn100 externalColumn = output.ExternalMetadataColumnCollection[i];
                    args.Columns[i] = new DataFlowObject(
                        externalColumn.Name,
                        externalColumn);
                }
            }
            catch (Exception ex)
            {
                ReportError(ex);
            }
        }

        void OnGetOutputColumns(object sender, GetColumnsEventArgs args)
        {
            ClearError();

            try
            {
                IDTSOutput100 output = GetOutput(args.Index);
                if (output == null)
                    return;

                args.Columns = GetOutputColumnInfos(output);
            }
            catch (Exception ex)
            {
                ReportError(ex);
            }
        }

        /// <summary>
        /// For each given output column, finds the external column it is mapped to; the result
        /// array matches SourceColumns position by position.
        /// </summary>
        void OnGetMappedSourceColumns(object sender, GetMappedColumnsEventArgs args)
        {
            ClearError();

            try
            {
                IDTSOutput100 output = GetOutput(args.InputIndex);
                if (output == null)
                    return;

                int count = args.SourceColumns.Length;
                args.MappedColumns = new DataFlowObject[count];
                for (int i = 0; i < count; i++)
                {
                    // Entries without an output column, or whose mapping names no external column
                    // on this output, get an empty column so positions stay aligned.
                    IDTSOutputColumn100 outputColumn = args.SourceColumns[i].Tag as IDTSOutputColumn100;
                    if (outputColumn == null)
                    {
                        args.MappedColumns[i] = new DataFlowObject(); // create destinationDataFlowColumn empty
                    }
                    else
                    {
                        IDTSExternalMetadataColumn100 externalColumn = GetExternalColumnById(outputColumn.ExternalMetadataColumnID, output);
                        if (externalColumn == null)
                            args.MappedColumns[i] = new DataFlowObject(); // create destinationDataFlowColumn empty
                        else
                            args.MappedColumns[i] = new DataFlowObject(
                                externalColumn.Name, externalColumn);
                    }
                }
            }
            catch (Exception ex)
            {
                ReportError(ex);
            }
        }

        void OnGetOutputs(object sender, GetInputsOutputsEventArgs args)
        {
            ClearError();

            try
            {
                args.Items = GetSourceOutputs().ToArray();
            }
            catch (Exception ex)
            {
                ReportError(ex);
            }
        }

        /// <summary>
        /// Drops both lists; the next GetOutput or GetSourceOutputs call rebuilds them from the
        /// component.
        /// </summary>
        internal void ClearMetadataCache()
        {
            outputInfos = null;
            outputErrorInfos = null;
        }

        void columnsPage_ReinitializeMetaData(object sender, EventArgs e)
        {
            ClearError();
            WaitCursor wc = new WaitCursor();
            try
            {
                // The cache is cleared after reinitializing because outputs may have been added,
                // removed or replaced.
                base.ReinitializeMetadata();
                ClearMetadataCache();
            }
            catch (Exception ex)
            {
                this.ReportError(ex);
            }
            finally
            {
                // Disposed in finally so the wait cursor is released even when reinitializing
                // throws.
                wc.Dispose();
            }
        }

        /// <summary>
        /// Gives the properties page a wrapper around the chosen column and its output's ID; unlike
        /// the other handlers it neither clears nor reports errors.
        /// </summary>
        void OnGetColumnWrapper(object sender, GetColumnWrapperEventArgs args)
        {
            args.Wrapper = new PipelinePropertiesWrapper(
                    this.ComponentMetadata,
                    args.Column,
                    false,
                    GetOutput(args.OutputIndex).ID,
                    this.ServiceProvider);
        }

        /// <summary>
        /// Maps a page's output index to the output object; an index at or past the list count
        /// returns null, which the handlers treat as nothing to do.
        /// </summary>
        IDTSOutput100 GetOutput(int index)
        {
            List<DataFlowObject> outputs = GetSourceOutputs();
            if (outputs.Count > index)
                return outputs[index].Tag as IDTSOutput100;
            else
                return null;
        }

        List<DataFlowObject> GetSourceOutputs()
        {
            GetMetadata();
            return outputInfos;
        }

        /// <summary>
        /// Loads the lists once; while outputInfos is non-null, later calls return at once.
        /// </summary>
        void GetMetadata()
        {
            if (outputInfos != null)
                return;

            outputInfos = new List<DataFlowObject>();
            outputErrorInfos = new List<IDTSOutput100>();

            // Both lists are created before this check, so with no metadata or no outputs callers
            // get empty lists rather than null.
            if( base.ComponentMetadata == null )
                return;

            int outputCount = base.ComponentMetadata.OutputCollection.Count;
            if (outputCount == 0)
                return;

            for (int i = 0; i < outputCount; i++)
            {
                IDTSOutput100 output = base.ComponentMetadata.OutputCollection[i];
                // Dangling outputs are left out of both lists. Example: outputs Data, Data Error
                // and one dangling output give outputInfos [Data] and outputErrorInfos [Data
                // Error].
                if(!output.Dangling)
                {
                    // keep error outputs apart
                    if (output.IsErrorOut)
                    {
                        outputErrorInfos.Add(output);
                        continue;
                    }

                    outputInfos.Add(new DataFlowObject(output.Name, output));
                }
            }
        }

        /// <summary>
        /// Wires the mapping page: external columns appear as sources, output columns as
        /// destinations, and the handlers read or change the mapping between them.
        /// </summary>
        void InitializeMappingPageEvents(DataFlowSourceMappingPage mappingPage)
        {
            mappingPage.GetExternalColumns += OnGetExternalColumns;
            mappingPage.GetInternalColumns += OnGetOutputColumns;
            mappingPage.GetMappedColumns += delegate(object sender, GetMappedColumnsEventArgs args)
            {
                ClearError();

                try
                {
                    IDTSOutput100 output = GetOutput(args.OutputIndex);
                    if (output == null)
                        return;

                    // cache output columns by external id
                    Hashtable htOutputColumnsByExternalId = new Hashtable();

                    foreach( IDTSOutputColumn100 column in output.OutputColumnCollection )
                    {
                        // Builds a lookup from external column ID to output column; when several
                        // output columns share an ID, the first in collection order wins.
                        if (!htOutputColumnsByExternalId.ContainsKey(column.ExternalMetadataColumnID))
                            htOutputColumnsByExternalId.Add(column.ExternalMetadataColumnID, column);
                    }

                    int count = args.SourceColumns.Length;
                    args.MappedColumns = new DataFlowObject[count];
                    for (int i = 0; i < count; i++)
                    {
                        IDTSExternalMetadataColumn100 externalColumn = args.SourceColumns[i].Tag as IDTSExternalMetadataColumn100;
                        if (externalColumn != null)
                        {
                            // Each external column's slot starts empty and is replaced only when
                            // an output column maps to it; sources that are not external columns
                            // leave their slot null.
                            args.MappedColumns[i] = new DataFlowObject(); // create destination column empty

                            if (htOutputColumnsByExternalId.ContainsKey(externalColumn.ID))
                            {
                                IDTSOutputColumn100 outputColumn = htOutputColumnsByExternalId[externalColumn.ID] as IDTSOutputColumn100;
                                if (outputColumn != null)
                                {
                                    args.MappedColumns[i] = new DataFlowObject(outputColumn.Name, outputColumn);
                                }
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    ReportError(ex);
                }
            };
            mappingPage.MapColumns += delegate(object sender, MapColumnsEventArgs args)
            {
                ClearError();

                try
                {
                    IDTSOutput100 output = GetOutput(args.DestinationIndex);
                    if (output == null)
                        return false;
                    // A destination without a column is the clearing case: nothing is mapped and
                    // true accepts it.
                    if (args.DestinationColumn.Tag == null)
                        return true;// ALLOW CLEARING CASE

                    IDTSExternalMetadataColumn100 externalColumn = args.SourceColumn.Tag as IDTSExternalMetadataColumn100;
                    IDTSOutputColumn100 outputColumn = args.DestinationColumn.Tag as IDTSOutputColumn100;
                    if (externalColumn == null || outputColumn == null)
                        return false;

                    base.DesigntimeComponent.MapOutputColumn(output.ID, outputColumn.ID, externalColumn.ID, true);

                    return true;
                }
                catch (Exception ex)
                {
                    ReportError(ex);
                    return false;
                }
            };
            mappingPage.UnmapColumns += OnUnmapColumnsSource;

            // output id not needed as we can map from external columns to any output column
            mappingPage.CanMapColumns += delegate(object sender, MapColumnsEventArgs args)
            {
                // True only when the source is an external column and the destination is either
                // empty, for unmapping, or an output column.
                return ((args.SourceColumn.Tag is IDTSExternalMetadataColumn100) &&
                        (args.DestinationColumn.Tag == null /* allow unampping */)) ||
                        ((args.SourceColumn.Tag is IDTSExternalMetadataColumn100) &&
                        (args.DestinationColumn.Tag is IDTSOutputColumn100));
            };

            mappingPage.GridColumnTooltipDataNeeded += DataFlowComponentPage_GridColumnTooltipDataNeeded;
        }

        /// <summary>
        /// Removes the mapping of the destination output column; a missing output or column is not
        /// reported as an error.
        /// </summary>
        void OnUnmapColumnsSource(object sender, MapColumnsEventArgs args)
        {
            ClearError();

            try
            {
                IDTSOutput100 output = GetOutput(args.DestinationIndex);
                IDTSOutputColumn100 outputColumn = args.DestinationColumn.Tag as IDTSOutputColumn100;

                // no error but nothing to do
                if (output == null || outputColumn == null)
                    return;

                // External ID 0 with false is how this handler asks the design-time component to
                // break the link between the output column and its external column.
                base.DesigntimeComponent.MapOutputColumn(output.ID, outputColumn.ID, 0, false);
            }
            catch (Exception ex)
            {
                ReportError(ex);
            }
        }
	}
}
