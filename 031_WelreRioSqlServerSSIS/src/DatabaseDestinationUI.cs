using System;
using System.Windows.Forms;
using System.Collections.Generic;
using System.Collections;
using System.ComponentModel;
using System.Data.Common;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.DataTransformationServices.Controls;
using Microsoft.DataTransformationServices.DataFlowUI;
using Microsoft.DataTransformationServices.Design;
using Wizard = Microsoft.DataTransformationServices.DataFlowUI.Wizard;
using WizardPage = Microsoft.DataTransformationServices.DataFlowUI.WizardPage;
using WizardWelcomePage = Microsoft.DataTransformationServices.DataFlowUI.WizardWelcomePage;
using WizardWelcomeFinishPage = Microsoft.DataTransformationServices.DataFlowUI.WizardWelcomeFinishPage;
using Microsoft.DataWarehouse.Controls;
using Microsoft.DataWarehouse.VsIntegration.Shell.Project;
using Microsoft.SqlServer.Dts.Design;
using RuntimeWrapper = Microsoft.SqlServer.Dts.Runtime.Wrapper;
using Microsoft.NetEnterpriseServers;

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// Destination component UI class
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class DatabaseDestinationUI : BaseDestinationComponentUI
	{
		private DatabaseDestination _destination;
		private DatabaseDestinationGeneralPage _pageGeneral;
		private DatabaseDestinationMappingsUI _mappingsUI;
		private bool _clearUIMappings;

		#region Constructor

		public DatabaseDestinationUI()
		{
		}

		#endregion

		#region Override

		protected override bool EditImpl(IWin32Window parentControl)
		{
			if (!CanEditComponent()) // let the base class do check
				return false;

			// The managed wrapper exposes the component instance, which the form and match clause
			// handlers use.
			IDTSManagedComponent100 wrapper = (IDTSManagedComponent100)DesigntimeComponent;
			_destination = (DatabaseDestination)wrapper.InnerObject;

			// create and show the form
			using (DatabaseDestinationForm formDestination = new DatabaseDestinationForm(_destination))
			{
				formDestination.Icon = PipelineUtils.GetComponentIcon(ComponentMetadata, ServiceProvider);
				AddPagesToForm(formDestination);

				if (DesignUtils.ShowDialog(formDestination, parentControl, ServiceProvider) != DialogResult.OK)
					return false;

				return true;
			}
		}

		/// <summary>
		/// Add pages to form
		/// </summary>
		protected override void AddPagesToForm(DataFlowComponentForm form)
		{
			// set error
			ClearError();

			// catch all errors
			try
			{
				// UI mappings are loaded before any page is built, because the page and mapping
				// control handlers read _mappingsUI.
				InitializeUIMappings(); // get UI

				// disable the single page mode
				form.SinglePage = false;

				// setup form
				form.Text = Res.DatabaseDestination.Title; // set title
				form.Description = Res.DatabaseDestination.DescriptionUI;

				// add general page
				_pageGeneral = new DatabaseDestinationGeneralPage();
				// The general page owns the connection and table; the mapping handlers ask it for
				// the action and identity column.
				_pageGeneral.Initialize(GetTaskHost(), ComponentMetadata, DesigntimeComponent, ServiceProvider);
				form.AddPage(Res.DatabaseDestination.GeneralTab, _pageGeneral);

				// need to handle certain events
				_pageGeneral.BeforeActionChanged += _OnPageGeneralBeforeActionChanged;
				_pageGeneral.BeforeSave += _OnPageGeneralBeforeSave;
				_pageGeneral.AfterRefreshMetadata += _OnPageGeneralAfterRefreshMetadata;

				// create mapping control
				TabbedMappingControl mappingInsert = new TabbedMappingControl(DatabaseDestinationMappings.MappingMode.InsertMappings);
				TabbedMappingControl mappingUpdate = new TabbedMappingControl(DatabaseDestinationMappings.MappingMode.UpdateMappings);
				TabbedMappingControl mappingMerge = new TabbedMappingControl(DatabaseDestinationMappings.MappingMode.WhereMappings);
				MatchClauseControl controlMatchClause = new MatchClauseControl();

				// attach to events
				_AttachMappingControlEvents(mappingInsert);
				_AttachMappingControlEvents(mappingUpdate);
				_AttachMappingControlEvents(mappingMerge);
				_AttachMatchClauseControlEvents(controlMatchClause);

				// add mapping page
				DatabaseMappingPage pageMapping = new DatabaseMappingPage(
					ComponentMetadata,
					mappingInsert,
					mappingUpdate,
					mappingMerge,
					controlMatchClause);
				form.AddPage(Res.Common.MappingTab, pageMapping);
				form.AssociateF1Keyword(pageMapping, "DMS.ExtMappingControl.F1");
				pageMapping.SavePageState += delegate(object pageSender, EventArgs eventArgs)
					{
						// set error
						ClearError();

						try
						{
							// A false return, either from the save or after an error has been
							// reported, tells the form the page state was not saved.
							return SavePageState();
						}
						catch (Exception exc)
						{
							ReportError(exc);

							return false;
						}
					};
				pageMapping.BeforeShow += delegate(object pageSender, EventArgs eventArgs)
					{
						// Clearing happens lazily on the next show of the mapping page, after an
						// action change or a metadata refresh has set the flag; the flag is reset
						// so later shows keep the user's edits.
						if (!_clearUIMappings)
							return;

						((DatabaseMappingPage)pageSender).Clear();

						_clearUIMappings = false;
					};

				// add pre post scripts page
				PrePostDbScriptsPage pagePrePostScripts = new PrePostDbScriptsPage();
				pagePrePostScripts.Initialize(GetTaskHost(), ComponentMetadata, DesigntimeComponent, ServiceProvider);
				form.AddPage(Res.DatabaseDestination.PrePostScriptsTab, pagePrePostScripts);

				// add error disposition page
				AddErrorDispositionPage(form, UtilsUI.GetErrorDispositionPageHelp());

				// add base ui pages
				base.AddPagesToForm(form);
			}
			catch (Exception exc)
			{
				ReportError(exc);
			}
		}

		protected override bool SavePageState()
		{
			// UI mappings are saved for the action picked on the general page, so a change of
			// action on that page is reflected here.
			_mappingsUI.SaveUIMappings(_pageGeneral.GetDbConnectionString());

			return true;
		}

		#endregion

		#region Private Helpers

		/// <summary>
		/// Loads UI property from current component properties.
		/// </summary>
		private void InitializeUIMappings()
		{
			_mappingsUI = DatabaseDestinationMappingsUI.GetUIMappings(_destination.ComponentMetaData);
		}

		/// <summary>
		/// Retrieve proper IDTSInputColumn100 for from input object.
		/// The instances of a same component can be used twice so we need to always lookup the corresponding column.
		/// </summary>
		private IDTSInputColumn100 _GetInputColumn(IDTSInput100 input, DataFlowObject item)
		{
			// Only a virtual input column that is still UT_IGNORED is turned into a real input
			// column, as read-only; one already in use is looked up by lineage ID, so no second
			// input column is created for it.
			IDTSVirtualInputColumn100 virtualInputColumn = item.Tag as IDTSVirtualInputColumn100;
			if (virtualInputColumn.UsageType == DTSUsageType.UT_IGNORED)
			{
				return UseInputColumn(input, item, DTSUsageType.UT_READONLY);
			}

			return GetInputColumnByLineageId(virtualInputColumn.LineageID, input);
			
		}

		/// <summary>
		/// Attaches the event handlers for mapping controls
		/// </summary>
		private void _AttachMappingControlEvents(DataFlowMappingControl control)
		{
			control.GetInputs += new GetInputsOutputsEventHandler(_OnGetInputs);
			control.GetExternalColumns += new GetColumnsEventHandler(_OnGetExtColumns);
			control.GetInternalColumns += new GetColumnsEventHandler(_OnGetIntColumns);
			control.GetMappedColumns += delegate(object sender, GetMappedColumnsEventArgs e)
			{
				// set error
				ClearError();

				TabbedMappingControl tabControl = sender as TabbedMappingControl;
				Dictionary<string, string> mappings = _mappingsUI.GetMappings(tabControl.MappingMode);

				try
				{
					IDTSInput100 input = GetInputByIndex(tabControl.InputIndex);// Get input column by name
					if (input == null)
						return;

					int count = e.SourceColumns.Length;
					e.MappedColumns = new DataFlowObject[count];
					for (int n = 0; n < count; n++)
					{
						IDTSExternalMetadataColumn100 mdColumn = e.SourceColumns[n].Tag as IDTSExternalMetadataColumn100;
						if (mdColumn == null)
							continue;

						// Every external column row gets an empty entry by default so the grid
						// shows it as unmapped; rows whose tag is not an external column stay
						// null.
						e.MappedColumns[n] = new DataFlowObject();

						// Mappings are keyed by external column name and hold the input column
						// name; a mapped name missing from the input collection leaves the row as
						// an empty, unmapped entry.
						if (mappings.ContainsKey(mdColumn.Name))
						{
							IDTSInputColumn100 inputColumn = input.InputColumnCollection[mappings[mdColumn.Name]]; // Get input column
							if (inputColumn != null)
								e.MappedColumns[n] = this.GetVirtualInputDataFlowColumn(input.ID, inputColumn.LineageID);
						}
					}
				}
				catch (Exception exc)
				{
					ReportError(exc);
				}
			};
			control.MapColumns += delegate(object sender, MapColumnsEventArgs e)
			{
				// set error
				ClearError();

				// local variables
				TabbedMappingControl tabControl = sender as TabbedMappingControl;

				try
				{
					// Get input column by name
					IDTSInput100 input = GetInputByIndex(tabControl.InputIndex);
					if (input == null)
						return false;

					// If the dest column is an unmap virtual column...
					if (e.DestinationColumn.Tag == null)
						return true;

					// ...otherwise, add the mapping

					// Get both source and destination columns
					IDTSExternalMetadataColumn100 extColumn = e.SourceColumn.Tag as IDTSExternalMetadataColumn100;
					IDTSVirtualInputColumn100 virColumn = e.DestinationColumn.Tag as IDTSVirtualInputColumn100;
					if (extColumn == null || virColumn == null)
						return false;

					// Retrieve proper IDTSInputColumn100 for the virtual column
					// The instances of a same component can be used twice so we need to always lookup the corresponding column
					IDTSInputColumn100 inputColumn = _GetInputColumn(input, e.DestinationColumn);

					// Mappings are stored by external and virtual column names per mode, not by
					// object, since instances can be reused.
					_mappingsUI.MapColumns(tabControl.MappingMode, extColumn.Name, virColumn.Name);

					return true;
				}
				catch (Exception exc)
				{
					ReportError(exc);

					return false;
				}
			};
			control.UnmapColumns += new UnmapColumnsEventHandler(_OnUnmapColumns);
			control.CanMapColumns += new CanMapColumnsEventHandler(_OnCanMapColumns);

			control.GridColumnTooltipDataNeeded += GridColumnTooltipDataNeeded;

			control.RefreshMappings += delegate
				{
					// set error
					ClearError();

					using (WaitCursor wait = new WaitCursor())
					{
						try
						{
							ReinitializeMetadata(); // in case the user changed something outside BIDS
							InitializeUIMappings(); // get UI
						}
						catch (Exception exc)
						{
							ReportError(exc);
						}
					}
				};
		}

		/// <summary>
		/// Attaches the event handlers for match clause control
		/// </summary>
		/// <param name="control"></param>
		private void _AttachMatchClauseControlEvents(MatchClauseControl control)
		{
			control.GetMatchClause += delegate(object sender, MatchClauseControl.GetMatchClauseArgs e)
			{
				// A custom clause set by the user takes precedence; the standard clause is built
				// from the current mappings and needs a live connection, so with no connection
				// MatchClause is left unset.
				if (_mappingsUI.IsCustomClause)
				{
					e.IsCustomClause = true;
					e.MatchClause = _mappingsUI.OverrideMatchClause;
				}
				else
				{
					e.IsCustomClause = false;

					using (DbConnection connection = _pageGeneral.GetDbConnection())
					{
						if (connection != null)
						{
							e.MatchClause = _mappingsUI.GetStandardMatchClause(_destination, connection);
							// The connection is closed explicitly here and is also disposed when
							// the using block ends.
							connection.Close();
						}
					}
				}
			};
			control.SetMatchClause += _OnMatchClauseSet;
		}

		#endregion

		#region Control Events

		/// <summary>
		/// Populate the input grid
		/// </summary>
		private void _OnGetInputs(object sender, GetInputsOutputsEventArgs e)
		{
			// set error
			ClearError();

			try
			{
				int count = ComponentMetadata.InputCollection.Count;
				e.Items = new DataFlowObject[count];

				for (int n = 0; n < count; n++)
				{
					IDTSInput100 input = ComponentMetadata.InputCollection[n];
					e.Items[n] = new DataFlowObject(input.Name, input);
				}
			}
			catch (Exception exc)
			{
				ReportError(exc);
			}
		}

		/// <summary>
		/// Populate external columns
		/// </summary>
		private void _OnGetExtColumns(object sender, GetColumnsEventArgs e)
		{
			// set error
			ClearError();

			TabbedMappingControl tabControl = sender as TabbedMappingControl;

			// Get input column by name
			IDTSInput100 input;
			try
			{
				input = GetInputByIndex(tabControl.InputIndex);
				if (input == null)
					return;

				int count = input.ExternalMetadataColumnCollection.Count;
				ArrayList columns = new ArrayList();
				for (int n = 0; n < count; n++)
				{
					IDTSExternalMetadataColumn100 column = input.ExternalMetadataColumnCollection[n];
					string sName = column.Name;

					// Exclude __$operation and __$seqval columns
					if (sName.StartsWith("__$operation") || sName.StartsWith("__$seqval"))
						continue;

					columns.Add(new DataFlowObject(column.Name, column));
				}
				e.Columns = (DataFlowObject[])columns.ToArray(typeof(DataFlowObject));
			}
			catch (Exception exc)
			{
				ReportError(exc);
			}
		}

		/// <summary>
		/// Populate internal columns
		/// </summary>
		private void _OnGetIntColumns(object sender, GetColumnsEventArgs e)
		{
			// set error
			ClearError();

			DataFlowMappingControl control = sender as DataFlowMappingControl;

			// Get input column by name
			IDTSInput100 input;
			try
			{
				input = GetInputByIndex(control.InputIndex);
				if (input == null)
					return;

				// Update available input cols
				LoadAvailableInputColumns();

				// Get available input column for this input
				e.Columns = GetAvailableInputColumns(input.ID);
			}
			catch (Exception exc)
			{
				ReportError(exc);
			}
		}

		/// <summary>
		/// Populate mapped columns for mapping control
		/// </summary>
		private void _OnGetMappedColumns(object sender, GetMappedColumnsEventArgs e)
		{
			// set error
			ClearError();

			// local variables
			TabbedMappingControl tabControl = sender as TabbedMappingControl;
			Dictionary<string, string> mappings = _mappingsUI.GetMappings(tabControl.MappingMode);

			try
			{
				// Get input column by name
				IDTSInput100 input = GetInputByIndex(tabControl.InputIndex);
				if (input == null)
					return;

				// build mapped columns for the metadata
				int count = e.SourceColumns.Length;
				e.MappedColumns = new DataFlowObject[count];
				for (int n = 0; n < count; n++)
				{
					IDTSExternalMetadataColumn100 mdColumn = e.SourceColumns[n].Tag as IDTSExternalMetadataColumn100;
					if (mdColumn == null)
						continue;

					e.MappedColumns[n] = new DataFlowObject();

					if (mappings.ContainsKey(mdColumn.Name))
					{
						IDTSInputColumn100 inputColumn = input.InputColumnCollection[mappings[mdColumn.Name]]; // Get input column
						if (inputColumn != null)
							e.MappedColumns[n] = this.GetVirtualInputDataFlowColumn(input.ID, inputColumn.LineageID);
					}
				}
			}
			catch (Exception exc)
			{
				ReportError(exc);
			}
		}

		bool _OnMapColumns(object sender, MapColumnsEventArgs e)
		{
			// set error
			ClearError();

			// local variables
			TabbedMappingControl tabControl = sender as TabbedMappingControl;

			try
			{
				// Get input column by name
				IDTSInput100 input = GetInputByIndex(tabControl.InputIndex);
				if (input == null)
					return false;

				// If the dest column is an unmap virtual column...
				if (e.DestinationColumn.Tag == null)
					return true;

				// ...otherwise, add the mapping

				// Get both source and destination columns
				IDTSExternalMetadataColumn100 extColumn = e.SourceColumn.Tag as IDTSExternalMetadataColumn100;
				IDTSVirtualInputColumn100 virColumn = e.DestinationColumn.Tag as IDTSVirtualInputColumn100;
				if (extColumn == null || virColumn == null)
					return false;

				// Retrieve proper IDTSInputColumn100 for the virtual column
				// The instances of a same component can be used twice so we need to always lookup the corresponding column
				IDTSInputColumn100 inputColumn = _GetInputColumn(input, e.DestinationColumn);

				_mappingsUI.MapColumns(tabControl.MappingMode, extColumn.Name, virColumn.Name);

				return true;
			}
			catch (Exception exc)
			{
				ReportError(exc);

				return false;
			}
		}

		void _OnUnmapColumns(object sender, MapColumnsEventArgs e)
		{
			// set error
			ClearError();

			// Ignore unmap when clearing
			if (_clearUIMappings)
				return;

			TabbedMappingControl tabControl = sender as TabbedMappingControl;

			try
			{
				// Get input column by name
				IDTSInput100 input = GetInputByIndex(tabControl.InputIndex);
				if (input == null)
					return;

				// Get both source and destination columns
				IDTSExternalMetadataColumn100 extColumn = e.SourceColumn.Tag as IDTSExternalMetadataColumn100;
				IDTSVirtualInputColumn100 virColumn = e.DestinationColumn.Tag as IDTSVirtualInputColumn100;
				if (extColumn == null || virColumn == null)
					return;

				// Unmapping needs the action because the mapping set depends on it.
				_mappingsUI.UnmapColumns(_pageGeneral.GetDbConnectionString(), tabControl.MappingMode, extColumn.Name, virColumn.Name);
			}
			catch (Exception exc)
			{
				ReportError(exc);
			}
		}

		bool _OnCanMapColumns(object sender, MapColumnsEventArgs e)
		{
			IDTSExternalMetadataColumn100 extColumn = e.SourceColumn.Tag as IDTSExternalMetadataColumn100;
			TabbedMappingControl tabControl = sender as TabbedMappingControl;

			// Skip identity column when generating mappings
			if (tabControl.GeneratingMappings &&
				tabControl.MappingMode != DatabaseDestinationMappings.MappingMode.WhereMappings &&
				e.DestinationColumn.Tag != null &&
				extColumn.Name == _pageGeneral.IdentityColumn)
				return false;


			if (e.DestinationColumn.Tag != null)
			{
				string sDestinationColumn = (e.DestinationColumn.Tag as IDTSVirtualInputColumn100).Name;
				string sExternalColumn = extColumn.Name;

				bool bIsInputColumnMapped = _mappingsUI.IsInputColumnMapped(_pageGeneral.GetDbConnectionString(), tabControl.MappingMode, sExternalColumn, sDestinationColumn);
				// Each input column may be mapped once per mode. Automatic generation silently
				// skips a taken column; a manual drop asks the user, and on Yes the old mapping is
				// removed before the new one is allowed.
				if (bIsInputColumnMapped)
				{
					if (tabControl.GeneratingMappings)
						return false;

					string sMessage = Res.DatabaseDestination.AskInputColumnMapped;
					DialogResult dr = MessageBox.Show(sMessage, Res.DatabaseDestination.DisplayName, MessageBoxButtons.YesNo, MessageBoxIcon.Question);
					if (dr == DialogResult.Yes)
						_mappingsUI.UnmapInputColumn(_pageGeneral.GetDbConnectionString(), tabControl.MappingMode, sExternalColumn, sDestinationColumn);

					return dr == DialogResult.Yes;
				}

				bool bIsSameMappingUpdateMatch = _mappingsUI.IsSameMappingUpdateMatch(_pageGeneral.GetDbConnectionString(), tabControl.MappingMode, sExternalColumn, sDestinationColumn);
				// A mapping already used for the update match is refused; a manual drop also shows
				// an error, while generation just skips it.
				if (bIsSameMappingUpdateMatch)
				{
					if (tabControl.GeneratingMappings)
						return false;

					MessageBox.Show(Res.DatabaseDestination.NotAllowedSameMappingUpdateMatch, Res.DatabaseDestination.DisplayName, MessageBoxButtons.OK, MessageBoxIcon.Error);

					return false;
				}
			}

			// With no virtual column, the drop is an unmap and is allowed; otherwise the target
			// must be a virtual input column. extColumn is dereferenced above when the destination
			// has a tag, so a null there throws before this point.
			return extColumn != null && e.DestinationColumn.Tag == null
			    || extColumn != null && e.DestinationColumn.Tag is IDTSVirtualInputColumn100;
		}

		private void _OnRefreshMappings(object sender, EventArgs e)
		{
			// set error
			ClearError();

			using (WaitCursor wait = new WaitCursor())
			{
				try
				{
					ReinitializeMetadata(); // in case the user changed something outside BIDS
					InitializeUIMappings(); // get UI
				}
				catch (Exception exc)
				{
					ReportError(exc);
				}
			}
		}

		private void _OnPageGeneralBeforeActionChanged(object sender, EventArgs e)
		{
			// Old mappings are remembered only when the mapping set asks for it; otherwise the
			// mapping page is neither flagged for clearing nor given a snapshot.
			if (!_mappingsUI.ShouldRememberMappings)
				return;

			// set flag to clear mappings on next loading
			_clearUIMappings = true;

			// remember the old mappings
			_mappingsUI.RememberMappings((sender as DatabaseDestinationGeneralPage).GetDbConnectionString());
		}

		private void _OnPageGeneralBeforeSave(object sender, EventArgs e)
		{
			// If remembered mappings were put back, or the component is flagged as old, UI
			// mappings are saved now because the mapping page's own save may never run.
			bool restored = _mappingsUI.RestoreMappings((sender as DatabaseDestinationGeneralPage).GetDbConnectionString());
			if (restored || _mappingsUI.OldComponent)
				SavePageState(); // force save UI mappings as well
		}

		private void _OnPageGeneralAfterRefreshMetadata(object sender, EventArgs e) 
		{
			// we need to clear all mappings
			_clearUIMappings = true;
			InitializeUIMappings(); // get UI
		}

		private void _OnMatchClauseSet(object sender, MatchClauseControl.SetMatchClauseArgs e)
		{
			// Storing any clause from the control makes it the override used by later
			// GetMatchClause requests.
			_mappingsUI.OverrideMatchClause = e.MatchClause;
		}

		#endregion
	}
}
