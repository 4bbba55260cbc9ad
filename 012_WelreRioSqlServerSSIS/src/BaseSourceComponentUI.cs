using System;
using System.Collections;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Management.UI.Grid;
using Microsoft.DataWarehouse.Controls;
using Microsoft.DataTransformationServices.DataFlowUI;

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// Base for source component editors: wires the columns and mapping pages to this component's
	/// regular outputs, skipping error and dangling outputs everywhere.
	/// </summary>
	[EditorBrowsableAttribute(EditorBrowsableState.Never)]
	public class BaseSourceComponentUI : BaseComponentUI
	{
		#region Public Methods

		/// <summary>
		/// Initializes the component UI. Called right after InitializeFromAdvancedUI
		/// </summary>
		/// <param name="componentMetadata">The metedata for the component being edited</param>
		/// <param name="designtimeComponent">The design time instance of the  Component</param>
		/// <param name="serviceProvider">The serviceProvider being used to get services from DTS</param>
		/// <param name="mappingPage">Mapping Page of the UI being shown</param>
		public void InitializeFromAdvancedUI(
			IDTSComponentMetaData90 componentMetadata,
			IDTSDesigntimeComponent90 designtimeComponent,
			IServiceProvider serviceProvider,
			DataFlowSourceMappingPage mappingPage)
		{
			// Metadata must be set before the mapping events are hooked, since every handler
			// resolves outputs through it.
			base.Initialize(componentMetadata, serviceProvider);
			this.DesigntimeComponent = designtimeComponent;

			_HookupMappingEvents(mappingPage);
		}

		/// <summary>
		/// Returns the external columns. Component-specific code should override this.
		/// </summary>
		/// <returns></returns>
		protected virtual IDTSExternalMetadataColumnCollection90 GetExternalColumns()
		{
			// get the specific output that will store the external columns:
			IDTSOutput90 output = this.GetSingleOutput();

			// Null when there is no single output, so overriding code and callers must handle a
			// null collection.
			return output == null ? null : output.ExternalMetadataColumnCollection;
		}

		/// <summary>
		/// Returns the page so callers can configure it further; a null help keyword just leaves
		/// the page without an F1 association.
		/// </summary>
		protected DataFlowSourceColumnsPage AddSourceColumnsPageToForm(DataFlowComponentForm form, string helpKeyword)
		{
			DataFlowSourceColumnsPageEx columnsPage = new DataFlowSourceColumnsPageEx();

			// External columns act as the page's available inputs and output columns as its
			// outputs, which is why the handler names differ from the event names.
			columnsPage.GetAvailableInputColumns += columnsPage_GetExternalColumns;
			columnsPage.GetOutputColumns += columnsPage_GetInternalColumns;
			columnsPage.GetMappedColumns += columnsPage_GetMappedColumns;
			columnsPage.ChangeOutputColumnName += columnsPage_ChangeOutputColumnName;
			columnsPage.DeleteOutputColumn += columnsPage_DeleteOutputColumn;
			columnsPage.CreateAndMapOutputColumn += columnsPage_CreateAndMapOutputColumn;
			columnsPage.GridColumnTooltipDataNeeded += new GridColumnTooltipDataNeededEventHandler(GridColumnTooltipDataNeeded);
			columnsPage.GetOutputs += columnsPage_GetOutputs;
			columnsPage.ReinitializeMetadata += columnsPage_ReinitializeMetadata;

			form.AddPage(Res.Common.ColumnsTab, columnsPage);
			if (helpKeyword != null)
			{
				form.AssociateF1Keyword(columnsPage, helpKeyword);
			}
			return columnsPage;
		}

		protected void AddSourceMappingsPageToForm(DataFlowComponentForm form)
		{
			DataFlowSourceMappingPage mappingPage = new DataFlowSourceMappingPage();
			_HookupMappingEvents(mappingPage);
			form.AddPage(Res.Common.MappingTab, mappingPage);
		}

		#endregion

		#region Private Methods

		private void columnsPage_ChangeOutputColumnName(object sender, ChangeOutputColumnNameEventArgs args)
		{
			SetOutputColumnName(args.NewName, args.DataFlowColumn);
		}

		private void columnsPage_CreateAndMapOutputColumn(object sender, CreateAndMapOutputColumnEventArgs args)
		{
			ClearError();

			try
			{
				// Set a blank result first so every early return below still hands the page a
				// non-null column.
				args.OutputColumn = new DataFlowObject(string.Empty);

				IDTSOutput90 output = _GetRegularOutputByIndex(args.OutputIndex);
				if (output == null)
					return;

				IDTSExternalMetadataColumn90 extCol = args.DataFlowColumn.Tag as IDTSExternalMetadataColumn90;
				if (extCol == null)
					return;

				// Appending at Count places the new column after all existing output columns.
				int pos = output.OutputColumnCollection.Count;
				IDTSOutputColumn90 addedCol = DesigntimeComponent.InsertOutputColumnAt(output.ID, pos, args.NewName, string.Empty);

				if (addedCol == null)
					return;

				// map the new output column to the external metadata column
				DesigntimeComponent.MapOutputColumn(output.ID, addedCol.ID, extCol.ID, true);

				// Only replaced with a tagged column once both the insert and the mapping
				// succeeded.
				args.OutputColumn = new DataFlowObject(args.NewName, addedCol);
			}
			catch (Exception ex)
			{
				ReportError(ex);
			}
		}

		private void columnsPage_DeleteOutputColumn(object sender, DeleteOutputColumnEventArgs args)
		{
			ClearError();

			try
			{
				IDTSOutput90 output = _GetRegularOutputByIndex(args.OutputIndex);
				if (output == null)
					return;

				this.DeleteOutputColumn(output, args.DataFlowColumn);
			}
			catch (Exception ex)
			{
				ReportError(ex);
			}

		}

		private void columnsPage_GetExternalColumns(object sender, GetColumnsEventArgs args) 
        {
			ClearError();

			try
			{
				// The page's index counts only regular outputs, so it is resolved through the
				// filtered list, not the raw output collection.
				IDTSOutput90 output = _GetRegularOutputByIndex(args.Index);
				if (output == null)
					return;

				int count = output.ExternalMetadataColumnCollection.Count;

				// One entry per external column, in collection order; each keeps the column in its
				// tag for later mapping.
				args.Columns = new DataFlowObject[count];
				for (int i = 0; i < count; ++i)
				{
					IDTSExternalMetadataColumn90 column = output.ExternalMetadataColumnCollection[i];

					args.Columns[i] = new DataFlowObject(column.Name, column);
				}
			}
			catch (Exception ex)
			{
				ReportError(ex);
			}
		}

		private void columnsPage_GetInternalColumns(object sender, GetColumnsEventArgs args)
        {
			ClearError();

			try
			{
				IDTSOutput90 output = _GetRegularOutputByIndex(args.Index);
				if (output == null)
					return;

				args.Columns = this.GetOutputColumnInfos(output);
			}
			catch (Exception ex)
			{
				ReportError(ex);
			}
		}

		private void columnsPage_GetMappedColumns(object sender, GetMappedColumnsEventArgs args)
        {
			ClearError();

			try
			{
				// get the output for which we are mapping columns
				IDTSOutput90 output = _GetRegularOutputByIndex(args.InputIndex);
				if (output == null)
					return;

				// The result array always matches the source array in length so entries line up by
				// position.
				int count = args.SourceColumns.Length;
				args.MappedColumns = new DataFlowObject[count];

				for (int i = 0; i < count; ++i)
				{
					IDTSOutputColumn90 column = args.SourceColumns[i].Tag as IDTSOutputColumn90;

					// if the source column is not an output column, the mapping is that
					// destination -> noone and source -> noone
					if (column == null)
					{
						args.MappedColumns[i] = new DataFlowObject();
						continue;
					}

					// Output columns whose external ID matches nothing on this output yield a
					// blank mapping.
					IDTSExternalMetadataColumn90 extCol = GetExternalColumnById(column.ExternalMetadataColumnID, output);
					// if the source column is an output column , but does not have an associated 
					// external column, the mapping is that
					// destination -> noone and source -> noone

					if (extCol == null)
					{
						args.MappedColumns[i] = new DataFlowObject();
						continue;
					}

					/*
					 * Otherwise we will map: 
					 *  destination -> noone
					 *  source -> the associated external column
					 */

					args.MappedColumns[i] = new DataFlowObject(extCol.Name, extCol);

				}
			}
			catch (Exception ex)
			{
				ReportError(ex);
			}
		}

		private void columnsPage_GetOutputs(object sender, GetInputsOutputsEventArgs args)
		{
			ClearError();

			try
			{
				// Index positions in this array are what every other handler receives as output
				// index.
				args.Items = _GetRegularOutputs().ToArray();
			}
			catch (Exception ex)
			{
				ReportError(ex);
			}

		}

		private void columnsPage_ReinitializeMetadata(object sender, EventArgs args)
		{
			ClearError();

			// change cursor to waitcursor 
			WaitCursor wait = new WaitCursor();

			try
			{
				// call the base's method
				base.ReinitializeMetadata();
			}
			catch (Exception ex)
			{
				ReportError(ex);
			}

			finally
			{
				wait.Dispose();
			}
		}

		private IDTSOutput90 _GetRegularOutputByIndex(int outputIndex)
		{
			List<DataFlowObject> outputs = _GetRegularOutputs();
			// An index past the end gives null rather than throwing; a negative index is not
			// checked here.
			return outputs.Count <= outputIndex ? null : outputs[outputIndex].Tag as IDTSOutput90;
		}

		private List<DataFlowObject> _GetRegularOutputs()
		{
			List<DataFlowObject> outputs = new List<DataFlowObject>();
			if (this.ComponentMetadata == null)
				return outputs;

			int count = this.ComponentMetadata.OutputCollection.Count;

			if (count == 0)
				return outputs;

			for (int i = 0; i < count; ++i)
			{
				IDTSOutput90 o = this.ComponentMetadata.OutputCollection[i];
				// Error and dangling outputs are excluded, so indices here differ from raw output
				// collection indices whenever such outputs exist.
				if (o.IsErrorOut || o.Dangling)
					continue;
				outputs.Add(new DataFlowObject(o.Name, o));
			}
			return outputs;
		}

		private void _HookupMappingEvents(DataFlowSourceMappingPage mappingPage)
		{
			mappingPage.GetExternalColumns += columnsPage_GetExternalColumns;
			mappingPage.GetInternalColumns += columnsPage_GetInternalColumns;
			mappingPage.GetMappedColumns += mappingPage_GetMappedColumns;
			mappingPage.MapColumns += mappingPage_MapColumns;
			mappingPage.UnmapColumns += mappingPage_UnmapColumns;
            mappingPage.CanMapColumns += mappingPage_CanMapColumns;
			mappingPage.GridColumnTooltipDataNeeded += new GridColumnTooltipDataNeededEventHandler(GridColumnTooltipDataNeeded);
		}

		/// <summary>
		/// Allows mapping only from an external column onto an unmapped slot or an existing output
		/// column.
		/// </summary>
		private bool mappingPage_CanMapColumns(object sender, MapColumnsEventArgs args)
		{
			// can map column only if the source is an external column and the destination is NOT mapped
			if (args.SourceColumn.Tag is IDTSExternalMetadataColumn90 && args.DestinationColumn.Tag == null)
				return true;

			// can remap column only if the destination is mapped to an output column
			if (args.SourceColumn.Tag is IDTSExternalMetadataColumn90 && args.DestinationColumn.Tag is IDTSOutputColumn90)
				return true;

			return false;
		}

		private void mappingPage_GetMappedColumns(object sender, GetMappedColumnsEventArgs args)
		{
			ClearError();

			try
			{
				// get the output for which we are mapping columns
				IDTSOutput90 output = _GetRegularOutputByIndex(args.OutputIndex);
				if (output == null)
					return;

				// Keyed by external column ID so each external column finds its output column in
				// one lookup.
				Hashtable htOutputColById = new Hashtable();

                foreach (IDTSOutputColumn90 col in output.OutputColumnCollection)
                {
                    // If several output columns point at the same external column, only the first
                    // is kept; unmapped columns share one key, so only the first of them is
                    // stored.
                    if (htOutputColById.ContainsKey(col.ExternalMetadataColumnID))
                        continue;
                    htOutputColById.Add(col.ExternalMetadataColumnID, col);
                }
				/*
				 * Go over all external columns, and find out whether there is an 
				 * output column already mapped to them.
				 * 
				 * ASSUPTION: There is at most 1 output column, which maps to any given external column
				 */

				int count = args.SourceColumns.Length;
				args.MappedColumns = new DataFlowObject[count];
				for (int i = 0; i < count; ++i)
				{
					IDTSExternalMetadataColumn90 col = args.SourceColumns[i].Tag as IDTSExternalMetadataColumn90;
					// Non-external source entries leave a null slot in the result array, unlike
					// the blank objects used below.
					if (col == null)
						continue;

                    // the src column is NOT mapped to any output column, return a blank column
					args.MappedColumns[i] = new DataFlowObject();

                    // Blank object stays in place when no output column maps to this external
                    // column.
                    if (!htOutputColById.ContainsKey(col.ID))
                        continue;

					IDTSOutputColumn90 outCol = htOutputColById[col.ID] as IDTSOutputColumn90;
					if (outCol == null)
						continue;

					args.MappedColumns[i] = new DataFlowObject(outCol.Name, outCol);
				}
			}
			catch (Exception ex)
			{
				ReportError(ex);
			}
		}

		private bool mappingPage_MapColumns(object sender, MapColumnsEventArgs args)
		{
			ClearError();

			try
			{
				// get the output for which we are mapping columns
				IDTSOutput90 output = _GetRegularOutputByIndex(args.DestinationIndex);
				if (output == null)
					return false;

				// the user is trying to unmap the output column 
				if (args.DestinationColumn.Tag == null)
				{
					// nothing to do here

					return true;
				}

				IDTSExternalMetadataColumn90 extColumn = args.SourceColumn.Tag as IDTSExternalMetadataColumn90;
				IDTSOutputColumn90 outColumn = args.DestinationColumn.Tag as IDTSOutputColumn90;

				if (extColumn == null || outColumn == null)
					return false;

				// remap the output column
				DesigntimeComponent.MapOutputColumn(output.ID, outColumn.ID, extColumn.ID, true);
				return true;
			}
			catch (Exception ex)
			{
				ReportError(ex);
				return false;
			}

		}

		private void mappingPage_UnmapColumns(object sender, MapColumnsEventArgs args)
		{
			ClearError();

			try
			{
				// get the output for which we are mapping columns
				IDTSOutput90 output = _GetRegularOutputByIndex(args.DestinationIndex);
				IDTSOutputColumn90 column = args.DestinationColumn.Tag as IDTSOutputColumn90;

				if (output == null || column == null)
					return;

				// External ID 0 together with false clears the mapping for this output column.
				DesigntimeComponent.MapOutputColumn(output.ID, column.ID, 0, false);
			}
			catch (Exception ex)
			{
				ReportError(ex);
			}

		}

		#endregion
	}
}
