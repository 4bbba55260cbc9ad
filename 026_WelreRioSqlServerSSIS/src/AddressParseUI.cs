/*
 * Builds the editor dialog for an address-parse data flow component: a general page, a column
 * mapping page and an error disposition page, after which the base class finishes the form setup.
 * The mapping page has no column logic of its own; it asks for everything through the event
 * handlers wired here. It gets the component's input columns as the "external" side, or a single
 * placeholder named Address when there are none. It gets the available virtual input columns as
 * the "internal" side, and it maps or unmaps by changing a virtual column's usage. Each handler
 * clears the last error and reports exceptions instead of letting them escape.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.ComponentModel;

using Microsoft.DataTransformationServices.DataFlowUI;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.DataTransformationServices.Design;

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// Summary description for AddressParseUI.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]	
	public class AddressParseUI : BaseComponentUI
	{
		/// <summary>
		/// Pages appear in the order added; the base call comes last because it casts the form to
		/// BaseComponentForm and runs its setup.
		/// </summary>
		protected override void AddPagesToForm(DataFlowComponentForm form)
		{
			ClearError();

			try
			{
				// More than one page is added, so the form must not be in single-page mode.
				form.SinglePage = false;
				
				form.Text = Res.Address.Title;

				form.Description = Res.Address.DescriptionUI;
					
				AddressGeneralPage generalPage = new AddressGeneralPage();		
				generalPage.Initialize(ComponentMetadata, this.DesigntimeComponent, this.ServiceProvider);
				form.AddPage(Res.Address.GeneralTab, generalPage);
				
				DataFlowDestinationMappingPage mappingPage = new DataFlowDestinationMappingPage();
				_HookupMappingEvents(mappingPage);
				form.AddPage(Res.Address.MappingTab, mappingPage);

				form.AssociateF1Keyword(mappingPage, "http://www.vendor.example/ssis/address-parse");

				this.AddErrorDispositionPage(form, "http://msdn.microsoft.com/en-us/library/ms140083.aspx");
				base.AddPagesToForm(form);
			}
			catch(Exception ex)
			{
				ReportError(ex);
			}
		}

		/// <summary>
		/// The mapping page's save event ends here; the default accepts every save, and derived
		/// classes can override it to validate.
		/// </summary>
		virtual protected bool SavePageState()
		{
			return true;
		}

		private void _HookupMappingEvents(DataFlowDestinationMappingPage mappingPage)
		{
			mappingPage.GetExternalColumns	 	+= new GetColumnsEventHandler(mappingPage_GetExternalColumns);
			mappingPage.GetInternalColumns	 	+= new GetColumnsEventHandler(mappingPage_GetInternalColumns);
			mappingPage.GetMappedColumns 		+= new GetMappedColumnsEventHandler(mappingPage_GetMappedColumns);
			mappingPage.MapColumns 				+= new MapColumnsEventHandler(mappingPage_MapColumns);
			mappingPage.UnmapColumns 			+= new UnmapColumnsEventHandler(mappingPage_UnmapColumns);
			mappingPage.CanMapColumns 			+= new CanMapColumnsEventHandler(mappingPage_CanMapColumns);
			mappingPage.SavePageState			+= new SavePageStateEventHandler(mappingPage_SavePageState);
		}

		private void mappingPage_GetExternalColumns(object sender, GetColumnsEventArgs args)
		{
			// The placeholder is set before the try block, so the page still gets one column if
			// the input is missing, empty or the lookup throws. Its tag is a plain non-null
			// object, which lets CanMapColumns accept it as a source.
			args.Columns = new DataFlowObject[]{new DataFlowObject("Address", new object())};

			ClearError();
			try
			{
				IDTSInput100 input = GetInputByIndex(0);
				if (input != null)
				{
					IDTSInputColumnCollection100 inputColumns = input.InputColumnCollection;
					int length = inputColumns.Count;
					if (length > 0)
					{
						// With three input columns this replaces the placeholder with three
						// entries, each named after a column and tagged with that column.
						args.Columns = new DataFlowObject[length];
						for (int i = 0; i < length; ++i)
						{
							IDTSInputColumn100 col = inputColumns[i];
							string colName = col.Name;
							args.Columns[i] = new DataFlowObject(colName, col);
						}
					}
				}
			}
			catch(Exception ex)
			{
				ReportError(ex);
			}
		}

		
		private void mappingPage_GetInternalColumns(object sender, GetColumnsEventArgs args)
		{
			ClearError();
			try
			{
				args.Columns = GetAvailableInputColumns();
			}
			catch(Exception ex)
			{
				this.ReportError(ex);
			}
		}

	
		/// <summary>
		/// Pairs each source column with a virtual input column by index; any slot that cannot be
		/// matched keeps an empty DataFlowObject. Nothing is assigned when input 0 is missing.
		/// </summary>
		private void mappingPage_GetMappedColumns(object sender, GetMappedColumnsEventArgs args)
		{				
			IDTSInput100 input = GetInputByIndex(0);
			if (input != null)
			{
				ClearError();
				try
				{
					Hashtable inputColumnHash = new Hashtable();
			
					foreach (IDTSInputColumn100 inputColumn in input.InputColumnCollection)
					{
						// If IDs repeat, the first column with that ID is kept.
						if (!inputColumnHash.ContainsKey(inputColumn.ID))
						{
							inputColumnHash.Add(inputColumn.ID, inputColumn);
						}
					}

					int length = args.SourceColumns.Length;
					args.MappedColumns = new DataFlowObject[length];
			
					for (int i = 0; i < length; ++i)
					{
						args.MappedColumns[i] = new DataFlowObject();
				
						// The placeholder's tag is not an input column, so it always maps to an
						// empty entry here.
						if (args.SourceColumns[i].Tag is IDTSInputColumn100)
						{
							IDTSInputColumn100 sourceColumn = args.SourceColumns[i].Tag as IDTSInputColumn100;
							if ( inputColumnHash.ContainsKey(sourceColumn.ID))
							{
								IDTSInputColumn100 inputColumn = inputColumnHash[sourceColumn.ID] as IDTSInputColumn100;
								if (inputColumn != null)
								{
									args.MappedColumns[i] = GetVirtualInputDataFlowColumn(input.ID, inputColumn.LineageID);
								}
							}	
						}
					}
				}
				catch(Exception ex)
				{
					this.ReportError(ex);
				}
			}
		}
	
		/// <summary>
		/// Returns true without changes when the destination has no tag. Otherwise it marks the
		/// destination virtual column read-only and renames the resulting input column. It returns
		/// false when there is no input or the call throws.
		/// </summary>
		private bool mappingPage_MapColumns(object sender, MapColumnsEventArgs args)
		{
			ClearError();
			try
			{
				IDTSInput100 input = GetInputByIndex(0);
				if (input != null)
				{					
					if (args.DestinationColumn.Tag == null)
					{
						return true;
					}

					IDTSInputColumn100 inputColumn = base.UseInputColumn(args.DestinationColumn, DTSUsageType.UT_READONLY);

					// For example, mapping the placeholder onto a virtual column gives the new
					// input column the name Address.
					inputColumn.Name = args.SourceColumn.Name;
										
					return true;
				}
				return false;
			}
			catch(Exception ex)
			{
				this.ReportError(ex);
				return false;
			}
		}

		/// <summary>
		/// Acts only when the destination is a virtual input column. It clears that column's
		/// external mapping and then sets its usage to ignored.
		/// </summary>
		private void mappingPage_UnmapColumns(object sender, MapColumnsEventArgs args)
		{
			ClearError();
			IDTSInput100 input = GetInputByIndex(0);
			if (input != null)
			{
				try
				{
					if (args.DestinationColumn.Tag is IDTSVirtualInputColumn100)
					{
						IDTSVirtualInputColumn100 destinationColumn = args.DestinationColumn.Tag as IDTSVirtualInputColumn100;

						// Find the column that I need to unmap
						IDTSInputColumn100 inputColumn = base.GetInputColumnByLineageId(destinationColumn.LineageID, input);

						if (inputColumn != null)
						{
							// unmap the virtual input column 
							base.DesigntimeComponent.MapInputColumn(input.ID, inputColumn.ID, 0);
						}
						
						// remove the input column corresponding to the virtual column
						base.UseInputColumn(args.DestinationColumn, DTSUsageType.UT_IGNORED);
					}
				}
				catch(Exception ex)
				{
					this.ReportError(ex);
				}
			}
		}

		/// <summary>
		/// Only two pairings are allowed: an input column onto an untagged destination, or any
		/// tagged source onto a virtual input column. These are plain type checks, so no error
		/// handling is needed.
		/// </summary>
		private bool mappingPage_CanMapColumns(object sender, MapColumnsEventArgs args)
		{
			if ( ((args.SourceColumn.Tag is IDTSInputColumn100) && (args.DestinationColumn.Tag == null)) ||
				((args.SourceColumn.Tag != null) && (args.DestinationColumn.Tag is IDTSVirtualInputColumn100)) )
			{
				return true;
			}
			return false;
		}

		private bool mappingPage_SavePageState(object sender, EventArgs args)
		{
			ClearError();
			try
			{
				return SavePageState();
			}
			catch(Exception ex)
			{
				this.ReportError(ex);
				return false;
			}
		}
	}
}
