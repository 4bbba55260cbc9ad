using System;
using System.Collections;
using System.ComponentModel;
using Microsoft.DataTransformationServices.DataFlowUI;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;

namespace WelreRio.SqlServer.SSIS
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class QueryUI : BaseComponentUI
	{
		protected override void AddPagesToForm(DataFlowComponentForm form)
		{
			// Each handler clears the previous error first and reports its own exceptions, so a
			// failure in one dialog step does not carry over to the next.
			base.ClearError();

			try
			{
				form.SinglePage = false;
				form.Text = Res.Query.Title;
				form.Description = Res.Query.DescriptionUI;

				// Create general page
				QueryGeneralPage generalPage = new QueryGeneralPage();
				// Only the general page needs the task host and service provider; the columns page
				// gets all of its data through the event handlers set below.
				generalPage.Initialize(GetTaskHost(), ComponentMetadata, DesigntimeComponent, ServiceProvider);
				form.AddPage(Res.Query.GeneralTab, generalPage);

				// Create mapping page
				QueryColumnsPage columnsPage = new QueryColumnsPage();
				AssignColumnsPageEventHandlers(columnsPage);
				form.AddPage(Res.Query.ColumnsTab, columnsPage);
				form.AssociateF1Keyword(columnsPage, "VS.QueryColumnsPageHelp");

				// Add other pages from base class
				base.AddPagesToForm(form);

			}
			catch (Exception ex)
			{
				ReportError(ex);
			}
		}

		/// <summary>
		/// Called when the user presses Apply or OK; returning false reports that the page state
		/// was not saved. Override to add checks or extra saving.
		/// </summary>
		protected virtual bool SavePageState()
		{
			return true;
		}

		internal static class Consts
		{
			public const string SqlCommand = "<SQL Command>";
		}

		#region Private members

		private void AssignColumnsPageEventHandlers(QueryColumnsPage columnsPage)
		{
			// Define list of external columns
			columnsPage.GetExternalColumns += new GetColumnsEventHandler(Page_GetExternalColumns);

			// Define list of internal columns
			columnsPage.GetInternalColumns += new GetColumnsEventHandler(Page_GetInternalColumns);

			// Define columns mapped between internal and external columns
			columnsPage.GetMappedColumns += delegate(object sender, GetMappedColumnsEventArgs e)
			{
				ClearError();
				try
				{
					// Prepare hashtable for lookup speed
					IDTSInput100 input = GetInputByIndex(0);
					if (input == null)
						return;

					// Keyed by ExternalMetadataColumnID; when several input columns share an ID,
					// only the first one in collection order is shown as mapped.
					Hashtable inputColumnTable = new Hashtable();
					foreach (IDTSInputColumn100 inputColumn in input.InputColumnCollection)
					{
						if (!inputColumnTable.ContainsKey(inputColumn.ExternalMetadataColumnID))
							inputColumnTable.Add(inputColumn.ExternalMetadataColumnID, inputColumn);
					}

					int numOutputs = e.SourceColumns.Length;
					e.MappedColumns = new DataFlowObject[numOutputs];

					for (int idxOutput = 0; idxOutput < numOutputs; idxOutput++)
					{
						DataFlowObject outputObject = e.SourceColumns[idxOutput];
						// Every slot gets an empty DataFlowObject first, so source columns with no
						// match (and the skipped ones below) show as unmapped instead of null.
						e.MappedColumns[idxOutput] = new DataFlowObject();
						IDTSInputColumn100 inputColumn = null;
						// The "<SQL Command>" row is a pseudo-column: it has no external metadata
						// column, so its mapping is read from the SqlCommandInput custom property
						// by input column name, not by external metadata ID.
						if (outputObject.Name == Consts.SqlCommand)
						{
							// This is a property column
							string inputColumnName = (string)ComponentMetadata.CustomPropertyCollection[QueryProperties.SqlCommandInput].Value;

							if (!String.IsNullOrEmpty(inputColumnName))
							{
								// Get its input column
								try
								{
									// A stored name that no longer matches an input column is
									// ignored here, leaving the row unmapped rather than failing
									// the whole lookup.
									inputColumn = input.InputColumnCollection[inputColumnName];
								}
								catch
								{
								}
							}
						}
						else
						{
							IDTSExternalMetadataColumn100 destinationColumn = outputObject.Tag as IDTSExternalMetadataColumn100;
							if (destinationColumn == null)
								continue;

							if (!inputColumnTable.ContainsKey(destinationColumn.ID))
								continue;

							inputColumn = inputColumnTable[destinationColumn.ID] as IDTSInputColumn100;
						}

						if (inputColumn != null)
						{
							e.MappedColumns[idxOutput] = GetVirtualInputDataFlowColumn(input.ID, inputColumn.LineageID);
						}

					}
				}
				catch (Exception ex)
				{
					ReportError(ex);
				}
			};

			// Define list of available output destination to select from
			columnsPage.GetOutputColumns += new GetColumnsEventHandler(Page_GetOutputColumns);

			// Map one destination column to a source input column
			columnsPage.MapColumns += delegate(object o, MapColumnsEventArgs e)
			{
				ClearError();
				try
				{
					IDTSInput100 input = GetInputByIndex(0);
					if (input == null)
						return false;

					// Check whether the input is available (i.e. not used for property) first
					if (e.DestinationColumn.Tag == null)
						return true;

					IDTSExternalMetadataColumn100 sourceColumn = e.SourceColumn.Tag as IDTSExternalMetadataColumn100;
					IDTSVirtualInputColumn100 destinationColumn = e.DestinationColumn.Tag as IDTSVirtualInputColumn100;
					if (destinationColumn == null)
						return false;

					// Usage type should be read-only
					IDTSInputColumn100 inputColumn = null;
					// Selecting an ignored virtual column first adds it to the input as read-only;
					// an already used column is looked up by lineage ID instead of being added
					// again.
					if (destinationColumn.UsageType == DTSUsageType.UT_IGNORED)
					{
						inputColumn = UseInputColumn(input, e.DestinationColumn, DTSUsageType.UT_READONLY);
					}
					else
					{
						inputColumn = GetInputColumnByLineageId(destinationColumn.LineageID, input);
					}

					// Connect it to the selected input column later when user clicks on
					// the Apply or Ok button (i.e. OnApply). Temporary store the current selected mapping
					if (inputColumn != null)
					{
						// The command-text row stores only the input column name in a property;
						// ordinary rows link the input column to the external metadata column by
						// ID.
						if (e.SourceColumn.Name == Consts.SqlCommand)
						{
							// This is property column
							DesigntimeComponent.SetComponentProperty(QueryProperties.SqlCommandInput, inputColumn.Name);
						}
						else
						{
							// Map: vInput column (to object creator) with db input column (to database)
							DesigntimeComponent.MapInputColumn(input.ID, inputColumn.ID, sourceColumn.ID);
						}
					}

					return true;
				}
				catch (Exception ex)
				{
					ReportError(ex);
					return false;
				}
			};

			columnsPage.UnmapColumns += new UnmapColumnsEventHandler(Page_UnmapColumns);

			// Handle whether to allow mapping or not
			columnsPage.CanMapColumns += delegate(object o, MapColumnsEventArgs e)
			{
				// Only external metadata columns or the command-text row may be sources, and only
				// virtual input columns may be targets; this keeps the casts in MapColumns and
				// UnmapColumns valid.
				return (e.SourceColumn.Tag is IDTSExternalMetadataColumn100 || e.SourceColumn.Name == Consts.SqlCommand )
					&& (e.DestinationColumn.Tag is IDTSVirtualInputColumn100);
			};

			// Create output column from input column if needed
			columnsPage.CreateAndMapOutputColumn += delegate(object o, CreateAndMapOutputColumnEventArgs e)
			{
				ClearError();
				try
				{
					IDTSOutput100 output = GetOutputByIndex(e.OutputIndex);
					if (output == null)
						return;

					IDTSExternalMetadataColumn100 sourceColumn = e.DataFlowColumn.Tag as IDTSExternalMetadataColumn100;

					if (sourceColumn == null)
						return;

					// Appended at the current count, so the new column is always last; its type,
					// length, precision, scale and code page are copied from the external column
					// it is tied to.
					IDTSOutputColumn100 newColumn =
						DesigntimeComponent.InsertOutputColumnAt(output.ID, output.OutputColumnCollection.Count, e.NewName, String.Empty);
					newColumn.ExternalMetadataColumnID = sourceColumn.ID;
					newColumn.SetDataTypeProperties(sourceColumn.DataType, sourceColumn.Length, sourceColumn.Precision, sourceColumn.Scale, sourceColumn.CodePage);
					e.OutputColumn = new DataFlowObject(newColumn.Name, newColumn);
				}
				catch (Exception ex)
				{
					ReportError(ex);
				}
			};

			// Handle change name for an output column
			columnsPage.ChangeOutputColumnName += new ChangeOutputColumnNameEventHandler(Page_ChangeOutputColumnName);

			//  Handle delete an output column
			columnsPage.DeleteOutputColumn += new DeleteOutputColumnEventHandler(Page_DeleteOutputColumn);

			// Handle OnApply and OnOK parent form buttons
			columnsPage.SavePageState += delegate(object o, EventArgs e)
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
			};
		}

		void Page_GetExternalColumns(object sender, GetColumnsEventArgs e)
		{
			ClearError();
			try
			{
				// External columns on the left side contains input columns + output columns list
				if(e.Index == 0) // First, handle input: the external column metadataCollection
				{
					IDTSInput100 input = GetInputByIndex(0);
					if (input == null)
						return;

					int numExternals = input.ExternalMetadataColumnCollection.Count;
					// One extra slot because index 0 is reserved for the "<SQL Command>" row;
					// external column i goes to slot i + 1.
					e.Columns = new DataFlowObject[numExternals + 1];
					// Add the SQL Command cell
					e.Columns[0] = new DataFlowObject(Consts.SqlCommand, Consts.SqlCommand);

					// Add the input columns
					for (int idxInput = 0; idxInput < numExternals; idxInput++)
					{
						IDTSExternalMetadataColumn100 extCol = input.ExternalMetadataColumnCollection[idxInput];
						e.Columns[1 + idxInput] = new DataFlowObject(extCol.Name, extCol);
					}
				}
				else if (e.Index == 1) // Second, handle output: the output columns
				{
					// Get appropriate output
					IDTSOutput100 output = GetSingleOutput();
					if (output == null)
						return;

					int numExternals = output.ExternalMetadataColumnCollection.Count;
					e.Columns = new DataFlowObject[numExternals];

					// Reference output columns
					for (int idxExternal = 0; idxExternal < numExternals; idxExternal++)
					{
						IDTSExternalMetadataColumn100 extCol = output.ExternalMetadataColumnCollection[idxExternal];
						e.Columns[idxExternal] = new DataFlowObject(extCol.Name, extCol);
					}
				}
				else
				{
					// Invalid output number
					throw new Exception(Res.Query.ExGetOutputColumns);
				}
			}
			catch (Exception ex)
			{
				ReportError(ex);
			}
		}

		void Page_GetInternalColumns(object sender, GetColumnsEventArgs e)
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

		void Page_GetOutputColumns(object sender, GetColumnsEventArgs e)
		{
			ClearError();
			try
			{
				// Get number of output
				IDTSOutput100 output = GetSingleOutput();
				if (output == null)
					return;

				int numOutputs = output.OutputColumnCollection.Count;
				e.Columns = new DataFlowObject[numOutputs];

				// Reference output columns
				for (int idxOutputColumn = 0; idxOutputColumn < numOutputs; idxOutputColumn++)
				{
					IDTSOutputColumn100 outputColumn = output.OutputColumnCollection[idxOutputColumn];
					e.Columns[idxOutputColumn] = new DataFlowObject(outputColumn.Name, outputColumn);
				}
			}
			catch (Exception ex)
			{
				ReportError(ex);
			}
		}

		void Page_UnmapColumns(object sender, MapColumnsEventArgs e)
		{
			ClearError();
			try
			{
				IDTSInput100 input = GetInputByIndex(0);
				if (input == null)
					return;

				// All columns should be virtual as we are not allowing property in this state
				IDTSVirtualInputColumn100 vCol = e.DestinationColumn.Tag as IDTSVirtualInputColumn100;
				if (vCol == null)
					return;

				// Get its input column
				IDTSInputColumn100 inputCol = GetInputColumnByLineageId(vCol.LineageID, input);

				// Unmap it if it is currently used
				if (inputCol != null)
				{
					// Unmap it first
					DesigntimeComponent.MapInputColumn(input.ID, inputCol.ID, 0);
				}

				// Always set back to ignored
				UseInputColumn(input, e.DestinationColumn, DTSUsageType.UT_IGNORED);
				// For the command-text row the property is cleared too, otherwise the name would
				// still be stored for a column that is no longer in use.
				if (e.SourceColumn.Name == Consts.SqlCommand)
				{
					// remove the property
					DesigntimeComponent.SetComponentProperty(QueryProperties.SqlCommandInput, string.Empty);
				}
			}
			catch (Exception ex)
			{
				ReportError(ex);
			}
		}

		void Page_ChangeOutputColumnName(object sender, ChangeOutputColumnNameEventArgs e)
		{
			SetOutputColumnName(e.NewName, e.DataFlowColumn);
		}

		void Page_DeleteOutputColumn(object sender, DeleteOutputColumnEventArgs e)
		{
			ClearError();
			try
			{
				// Get appropriate input/output
				IDTSOutput100 output = GetOutputByIndex(e.OutputIndex);
				if (output == null)
					return;

				// Delegate to our base class to delete this output
				DeleteOutputColumn(output, e.DataFlowColumn);
			}
			catch (Exception ex)
			{
				ReportError(ex);
			}
		}

		#endregion


	}

}
