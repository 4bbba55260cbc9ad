/*
 * Builds the designer dialog for the Query data flow component: a general page plus a column
 * mapping page whose every query and change is routed to handlers here, which read and alter the
 * component through its metadata and DesigntimeComponent. The input side of the mapping lists a
 * "<SQL Command>" pseudo-column ahead of the real external metadata columns. Mapping an input
 * column to it stores that column's name in the SqlCommandColumn custom property instead of
 * linking metadata IDs. Each handler calls ClearError first and passes any exception to
 * ReportError, so a failure leaves the event arguments partly filled instead of propagating.
 */
#region Using directives

using System;
using System.Collections;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Runtime.Design;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using Microsoft.DataTransformationServices.DataFlowUI;
using System.ComponentModel;

#endregion

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// UI for Query task.
	/// </summary>
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public class QueryUI : BaseComponentUI
	{
		#region Internal class Consts

		/// <summary>
		/// Holds the display name of the pseudo-column that stands for the SQL command source.
		/// </summary>
		internal class Consts
		{
            /// <summary>
            /// Same text as the literal the handlers compare against when they detect the
            /// pseudo-column.
            /// </summary>
            public const string SqlCommand = "<SQL Command>";
        }

		#endregion

		#region Protected overrides

		protected override void AddPagesToForm(DataFlowComponentForm form)
		{
            ClearError();

			try
			{
				//	Indicate that the component has multiple pages
				form.SinglePage = false;

				//	Title
				form.Text = Res.Query.Title;

				//	Description
				form.Description = Res.Query.DescriptionUI;

                //  Get task host
                object host = UtilsUI.GetProperty(this, "PipelineTaskDesigner");
                // The task host comes from the PipelineTaskDesigner property of this UI and then
                // that object's PipelineTaskHost property; a failed cast throws and is reported
                // below.
                Microsoft.SqlServer.Dts.Runtime.TaskHost task = (Microsoft.SqlServer.Dts.Runtime.TaskHost)UtilsUI.GetProperty(host, "PipelineTaskHost");

				//	General Page
				QueryGeneralPage generalPage = new QueryGeneralPage();
                // The general page receives the task host, the component metadata, the design-time
                // component and the service provider.
                generalPage.Initialize(task, ComponentMetadata, DesigntimeComponent, ServiceProvider);
				form.AddPage(Res.Query.GeneralTab, generalPage);

				//	Columns Page
                QueryColumnsPage columnsPage = new QueryColumnsPage();
				// The columns page holds no column data of its own; every list it shows and every
				// map, unmap, create, rename or delete goes through the handlers hooked here.
				_HookupMappingEvents(columnsPage);
				form.AddPage(Res.Query.ColumnsTab, columnsPage);
                // Associates an F1 help keyword with the columns page.
                form.AssociateF1Keyword(columnsPage, "http://help.example/ssis/query");

				//	Base class
				base.AddPagesToForm(form);
			}
			catch (System.Exception exc)
			{
				ReportError(exc);
			}
		}

		#endregion

		#region Protected virtuals

        /// <summary>
        /// Hook behind the columns page's SavePageState event; returning true lets the save go
        /// ahead, and a subclass can override it to veto.
        /// </summary>
        protected virtual bool SavePageState()
        {
	        return true;
        }

		#endregion

		#region Events handling

		private void _HookupMappingEvents(QueryColumnsPage mappingPage)
		{
			mappingPage.GetExternalColumns += new GetColumnsEventHandler(mappingPage_GetExternalColumns);
			mappingPage.GetInternalColumns += new GetColumnsEventHandler(mappingPage_GetInternalColumns);
			mappingPage.GetMappedColumns += new GetMappedColumnsEventHandler(mappingPage_GetMappedColumns);
			mappingPage.GetOutputColumns += new GetColumnsEventHandler(mappingPage_GetOutputColumns);
			mappingPage.MapColumns += new MapColumnsEventHandler(mappingPage_MapColumns);
			mappingPage.UnmapColumns += new UnmapColumnsEventHandler(mappingPage_UnmapColumns);
			mappingPage.CanMapColumns += new CanMapColumnsEventHandler(mappingPage_CanMapColumns);
			mappingPage.CreateAndMapOutputColumn += new CreateAndMapOutputColumnEventHandler(mappingPage_CreateAndMapOutputColumn);
			mappingPage.ChangeOutputColumnName += new ChangeOutputColumnNameEventHandler(mappingPage_ChangeOutputColumnName);
			mappingPage.DeleteOutputColumn += new DeleteOutputColumnEventHandler(mappingPage_DeleteOutputColumn);
            mappingPage.SavePageState += new SavePageStateEventHandler(mappingPage_SavePageState);
		}

		private void mappingPage_GetExternalColumns (
			object sender,
			GetColumnsEventArgs args)
		{
            ClearError();

			try
			{
                // Index 0 is the input side, index 1 the output side; any other index throws, is
                // reported, and leaves args.Columns unset.
                if (args.Index == 0)
                {
                    // Input external metadata.
                    IDTSInput90 input = GetInputByIndex(0);
                    // With no input, args.Columns stays unset and the page receives nothing.
                    if (input == null)
                        return;

                    int n = input.ExternalMetadataColumnCollection.Count;

				    // The array is one longer than the metadata collection because slot 0 holds
				    // the pseudo-column: with 3 external columns the array has 4 entries, and
				    // external column i goes to slot i + 1.
				    args.Columns = new DataFlowObject[n + 1];
                    // The tag is a plain string, so the handlers below can tell this entry apart
                    // from real columns, whose tag is an IDTSExternalMetadataColumn90.
                    args.Columns[0] = new DataFlowObject("<SQL Command>", "<SQL Command>");
                    for (int i = 0; i < n; i++)
                    {
                        IDTSExternalMetadataColumn90 column = input.ExternalMetadataColumnCollection[i];
                        args.Columns[1 + i] = new DataFlowObject(column.Name, column);
                    }
                }
                else if (args.Index == 1)
                {
                    // Output external metadata.
                    IDTSOutput90 output = GetSingleOutput();
                    if (output == null)
                        return;

                    int n = output.ExternalMetadataColumnCollection.Count;

				    // Output external columns are listed as they are, with no pseudo-column.
				    args.Columns = new DataFlowObject[n];
                    for (int i = 0; i < n; i++)
                    {
                        IDTSExternalMetadataColumn90 column = output.ExternalMetadataColumnCollection[i];
                        args.Columns[i] = new DataFlowObject(column.Name, column);
                    }
                }
                else
                {
                    throw new System.Exception("Unhandled index for external columns.");
                }
			}
			catch (System.Exception exc)
			{
				ReportError(exc);
			}
		}

		private void mappingPage_GetInternalColumns (
			object sender,
			GetColumnsEventArgs args)
		{
            ClearError();
			try
			{
                // The available input columns come from the base class.
                args.Columns = GetAvailableInputColumns();
			}
			catch (System.Exception exc)
			{
				ReportError(exc);
			}
		}

		private void mappingPage_GetMappedColumns (
			object sender,
			GetMappedColumnsEventArgs args)
		{
            ClearError();

			try
			{
                IDTSInput90 input = GetInputByIndex(0);
                if (input == null)
                    return;

                // Maps each ExternalMetadataColumnID to the input column that carries it, so each
                // source column below is resolved with one lookup.
                Hashtable hashMetadata = new Hashtable();
                foreach (IDTSInputColumn90 column in input.InputColumnCollection)
                {
		            // When several input columns share an ID, only the first is kept; checking
		            // first also stops Add from throwing on a duplicate key.
		            if (!hashMetadata.ContainsKey(column.ExternalMetadataColumnID))
			            hashMetadata.Add(column.ExternalMetadataColumnID, column);
                }

				int n = args.SourceColumns.Length;
				// MappedColumns matches SourceColumns index for index, and each slot starts as an
				// empty DataFlowObject, which stands for "not mapped".
				args.MappedColumns = new DataFlowObject[n];

				for (int i = 0; i < n; i++)
				{
					DataFlowObject column = args.SourceColumns[i];
					args.MappedColumns[i] = new DataFlowObject();

                    IDTSInputColumn90 inputColumn = null;

                    // The pseudo-column has no metadata ID; its mapping is read back from the
                    // SqlCommandColumn property by column name.
                    if (column.Name == "<SQL Command>")
                    {
                        string name =
                            (string)ComponentMetadata.CustomPropertyCollection["SqlCommandColumn"].Value;

                        if (!string.IsNullOrEmpty(name))
                        {
                            // A failed lookup by name leaves inputColumn null, so this slot stays
                            // empty rather than the whole list failing.
                            try
                            {
                                inputColumn = input.InputColumnCollection[name];
                            }
                            catch {}
                        }
                    }
                    else
                    {
					    IDTSExternalMetadataColumn90 metadata = column.Tag as IDTSExternalMetadataColumn90;

					    // A source column with no metadata tag, or one whose ID no input column
					    // carries, keeps its empty slot.
					    if (metadata == null || !hashMetadata.ContainsKey(metadata.ID))
						    continue;

					    inputColumn = hashMetadata[metadata.ID] as IDTSInputColumn90;
				    }

                    // The mapped entry is the virtual input column found by input ID and the input
                    // column's lineage ID.
                    if (inputColumn != null)
					args.MappedColumns[i] = GetVirtualInputDataFlowColumn(input.ID, inputColumn.LineageID);
				}
			}
			catch (System.Exception exc)
			{
				ReportError(exc);
			}
		}

		private void mappingPage_GetOutputColumns (
			object sender,
			GetColumnsEventArgs args)
		{
            ClearError();

			try
			{
                IDTSOutput90 output = GetSingleOutput();
                if (output == null)
                    return;

                int n = output.OutputColumnCollection.Count;

				args.Columns = new DataFlowObject[n];
                for (int i = 0; i < n; i++)
                {
                    IDTSOutputColumn90 column = output.OutputColumnCollection[i];
                    args.Columns[i] = new DataFlowObject(column.Name, column);
                }
			}
			catch (System.Exception exc)
			{
				ReportError(exc);
			}
		}

		private bool mappingPage_MapColumns (
			object sender,
			MapColumnsEventArgs args)
		{
            ClearError();

			try
			{
                IDTSInput90 input = GetInputByIndex(0);
                if (input == null)
                    return false;

                // This can be null if we are trying to map to null.
                if (args.DestinationColumn.Tag == null)
                    return true;

	            // Null for the pseudo-column, whose tag is a string; that case only uses
	            // inputColumn.Name below.
	            IDTSExternalMetadataColumn90 metadata = args.SourceColumn.Tag as IDTSExternalMetadataColumn90;
 	            IDTSVirtualInputColumn90 vColumn = args.DestinationColumn.Tag as IDTSVirtualInputColumn90;
                if (vColumn == null)
                    return false;

                IDTSInputColumn90 inputColumn = null;

                // An ignored virtual column is first selected as a read-only input column; one
                // already in use is found by its lineage ID instead.
                if (vColumn.UsageType == DTSUsageType.UT_IGNORED)
                {
				    inputColumn = UseInputColumn(input, args.DestinationColumn, DTSUsageType.UT_READONLY);
                }
                else
                {
				    inputColumn = GetInputColumnByLineageId(vColumn.LineageID, input);
				}
			
                if (inputColumn != null)
			    {
                    // The pseudo-column records its source by name in SqlCommandColumn; any other
                    // source links the input column to the external metadata column's ID.
                    if (args.SourceColumn.Name == "<SQL Command>")
                    {
                        DesigntimeComponent.SetComponentProperty("SqlCommandColumn", inputColumn.Name);
                    }
                    else
                    {
				        DesigntimeComponent.MapInputColumn(input.ID, inputColumn.ID, metadata.ID);
                    }
                }
                // Returns true even when no input column was found, so nothing gets mapped.
                return true;
			}
			catch (System.Exception exc)
			{
				ReportError(exc);
				// False tells the page the mapping did not happen.
				return false;
			}
		}

		private void mappingPage_UnmapColumns (
			object sender,
			MapColumnsEventArgs args)
		{
            ClearError();

			try
			{
                IDTSInput90 input = GetInputByIndex(0);
                if (input == null)
                    return;

				IDTSVirtualInputColumn90 vColumn = args.DestinationColumn.Tag as IDTSVirtualInputColumn90;
				if (vColumn == null)
					return;

				IDTSInputColumn90 inputColumn = GetInputColumnByLineageId(vColumn.LineageID, input);
				if (inputColumn != null)
					DesigntimeComponent.MapInputColumn(input.ID, inputColumn.ID, 0);

                UseInputColumn(input, args.DestinationColumn, DTSUsageType.UT_IGNORED);

                // An empty SqlCommandColumn is what GetMappedColumns reads as "no SQL command
                // column".
                if (args.SourceColumn.Name == "<SQL Command>")
                {
                    DesigntimeComponent.SetComponentProperty("SqlCommandColumn", string.Empty);
                }
			}
			catch (System.Exception exc)
			{
				ReportError(exc);
			}
		}

		private bool mappingPage_CanMapColumns (
			object sender,
			MapColumnsEventArgs args)
		{
			// Only a real external column or the pseudo-column may map, and only onto a virtual
			// input column.
			return (args.SourceColumn.Tag is IDTSExternalMetadataColumn90 ||
				args.SourceColumn.Name == "<SQL Command>") &&
				args.DestinationColumn.Tag is IDTSVirtualInputColumn90;
		}

		private void mappingPage_CreateAndMapOutputColumn (
			object sender,
			CreateAndMapOutputColumnEventArgs args)
		{
            ClearError();

			try
			{
                IDTSOutput90 output = GetOutputByIndex(args.OutputIndex);
                if (output == null)
                    return;

				// Only metadata-tagged columns can create an output column; the pseudo-column's
				// string tag makes this return.
				IDTSExternalMetadataColumn90 metadata = args.DataFlowColumn.Tag as IDTSExternalMetadataColumn90;
				if (metadata == null)
					return;

				// The new column is appended at the end (index equals the current count), linked
				// to the metadata column, and takes its data type, length, precision, scale and
				// code page.
				IDTSOutputColumn90 outputColumn = DesigntimeComponent.InsertOutputColumnAt(output.ID, output.OutputColumnCollection.Count, args.NewName, string.Empty);
				outputColumn.ExternalMetadataColumnID = metadata.ID;
				outputColumn.SetDataTypeProperties(metadata.DataType, metadata.Length, metadata.Precision, metadata.Scale, metadata.CodePage);
				args.OutputColumn = new DataFlowObject(outputColumn.Name, outputColumn);
			}
			catch (System.Exception exc)
			{
				ReportError(exc);
			}
		}

		private void mappingPage_ChangeOutputColumnName (
			object sender,
			ChangeOutputColumnNameEventArgs args)
		{
			// Unlike the other handlers this one has no ClearError or try block, so an exception
			// from SetOutputColumnName reaches the page.
			SetOutputColumnName(args.NewName, args.DataFlowColumn);
		}

		private void mappingPage_DeleteOutputColumn (
			object sender,
			DeleteOutputColumnEventArgs args)
		{
            ClearError();

			try
			{
                IDTSOutput90 output = GetOutputByIndex(args.OutputIndex);
                if (output == null)
                    return;

				DeleteOutputColumn(output, args.DataFlowColumn);
			}
			catch (System.Exception exc)
			{
				ReportError(exc);
			}
		}

        private bool mappingPage_SavePageState (
            object sender,
            EventArgs args)
        {
            ClearError();

            try
            {
                // Any exception makes the save report false, the same as a veto from
                // SavePageState.
                return SavePageState();
            }
            catch (Exception exc)
            {
                ReportError(exc);
                return false;
            }
        }

		#endregion
	}
}
