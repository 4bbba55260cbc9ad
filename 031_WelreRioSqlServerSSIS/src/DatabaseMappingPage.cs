using Microsoft.DataTransformationServices.DataFlowUI;
using Microsoft.DataTransformationServices.Design;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using System;
using System.Linq;
using System.Windows.Forms;

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// UserControl implementation of the IDataFlowComponentPage interface.
	/// </summary>
	public class DatabaseMappingPage : UserControl, IDataFlowComponentPage, ISupportSaveInvalidState
	{
		private IDTSComponentMetaData100 __componentMetadata;

		private TabbedMappingControl __wherePropertiesControl;

		private TabbedMappingControl __setPropertiesControl;

		private TabbedMappingControl __updatePropertiesControl;

		private MatchClauseControl __matchPropertiesControl;

		private TabControl __tabControl;

		private TabPage __tabPageSet;

		private TabPage __tabPageUpdate;

		private TabPage __tabPageWhere;

		private TabPage __tabPageMatch;

		public DatabaseMappingPage(IDTSComponentMetaData100 componentMetadata, TabbedMappingControl setMappingControl, TabbedMappingControl updateMappingControl, TabbedMappingControl whereMappingControl, MatchClauseControl matchClauseControl)
		{
			__componentMetadata = componentMetadata;
			__setPropertiesControl = setMappingControl;
			__updatePropertiesControl = updateMappingControl;
			__wherePropertiesControl = whereMappingControl;
			__matchPropertiesControl = matchClauseControl;

			InitializeComponent();
		}

		/// <summary>
		/// Occurs when the page should be saved.
		/// </summary>
		public event SavePageStateEventHandler SavePageState;

		public event EventHandler BeforeShow;

		/// <summary>
		/// Clears the page. This method is called when
		/// SSIS wants to discard any changes made in the page.
		/// </summary>
		public void Clear()
		{
			__setPropertiesControl.Clear();
			__updatePropertiesControl.Clear();
			__wherePropertiesControl.Clear();

			__tabControl.SelectedTab = null;
		}

		/// <summary>
		/// Initializes the component page.
		/// </summary>
		/// <param name="parentControl"> The Windows Form.</param>
		public void InitializePage(Control parentControl)
		{
			Dock = DockStyle.Fill;

			parentControl.Controls.Add(this);

			__setPropertiesControl.InitializePage(__tabPageSet);
			__updatePropertiesControl.InitializePage(__tabPageUpdate);
			__wherePropertiesControl.InitializePage(__tabPageWhere);
			__matchPropertiesControl.InitializeControl(__tabPageMatch);
		}

		/// <summary>
		/// Shows the page. This method is called when the user
		/// activates the page.
		/// </summary>
		public void ShowPage()
		{
			if(BeforeShow != null)
				BeforeShow(this, EventArgs.Empty);

			// Capture the selection before the tab list may be rebuilt, so the user's tab survives
			// when it still applies to the new action type.
			var selected_tab = __tabControl.SelectedTab;

			TabPage[] tab_pages;

			var action_type = GetActionType();

			// Insert shows Set only; update shows Update, Where and Match; delete
			// shows Where and Match; any other value shows all four tabs.
			switch(action_type)
			{
				case DatabaseDestination.ActionTypes.Insert:

					tab_pages = new[]
					{
						__tabPageSet
					};

					break;

				case DatabaseDestination.ActionTypes.Update:

					tab_pages = new[]
					{
						__tabPageUpdate,
						__tabPageWhere,
						__tabPageMatch
					};

					break;

				case DatabaseDestination.ActionTypes.Delete:

					tab_pages = new[]
					{
						__tabPageWhere,
						__tabPageMatch
					};

					break;

				default:

					tab_pages = new[]
					{
						__tabPageSet,
						__tabPageUpdate,
						__tabPageWhere,
						__tabPageMatch
					};

					break;
			}

			var tab_pages_old = __tabControl.TabPages.Cast<TabPage>().ToArray();

			// Rebuild only when the set or order of tabs differs; clearing and re-adding would
			// otherwise reset the selection and flicker on every show.
			if(!tab_pages_old.SequenceEqual(tab_pages))
			{
				__tabControl.TabPages.Clear();
				__tabControl.TabPages.AddRange(tab_pages);
			}

			// When the previously selected tab is not part of the new set, fall back to the first
			// one; every branch above yields at least one tab, so index 0 always exists.
			if(Array.IndexOf(tab_pages, selected_tab) < 0)
				selected_tab = tab_pages[0];

			// Set the selection only when none exists; assigning it otherwise raises Selected,
			// which would show the tab again before the explicit call below.
			if(__tabControl.SelectedTab == null)
				__tabControl.SelectedTab = selected_tab;

			// Called explicitly because Selected does not fire when the selection is unchanged,
			// and the tab content must still refresh on each show.
			ShowTabPage(selected_tab);

			Visible = true;
		}

		private void ShowTabPage(TabPage tabPage)
		{
			// Assumes InitializePage has placed exactly one hosted control on each tab page; a
			// page with no controls would throw here.
			var control = tabPage.Controls[0];

			var mapping_control = control as TabbedMappingControl;

			if(mapping_control != null)
			{
				mapping_control.ShowPage();
			}
			else
			{
				var match_control = control as MatchClauseControl;

				if(match_control != null)
				{
					match_control.ShowClause();
				}
			}
		}

		/// <summary>
		/// Hides the page. This method is called when the user
		/// activates another page.
		/// </summary>
		public bool HidePage()
		{
			string msg;
			return HidePage(out msg);
		}

		/// <summary>
		/// Occurs when validation completes.
		/// </summary>
		public event ValidationStateChangedEventHandler ValidationStateChanged;

		/// <summary>
		/// Validates the page information.
		/// </summary>
		/// <returns> A value of true if the page is valid; otherwise, false.</returns>
		public PageValidationStatus ValidatePage(out string msg)
		{
			msg = string.Empty;

			return PageValidationStatus.ValidationSuccessKeepStatus;

		}

		/// <summary>
		/// Saves the page. This method is called when validation occurs as a result of a tab change. 
		/// If validation does not occur as a result of a tab change, the HidePage or SavePage methods are called.
		/// </summary>
		/// <returns> A value of true if the page is valid; otherwise, false.</returns>
		public bool SavePage()
		{
			string msg;
			return SavePage(true, out msg);
		}

		/// <summary>
		/// Cancels the page. This method is called when the dialog box is closed with the 
		/// Cancel button.
		/// </summary>
		public void CancelPage()
		{

		}

		/// <summary>
		/// Hides the page. This method is called when the user activates another tab.
		/// </summary>
		public bool HidePage(out string msg)
		{
			// Hiding always saves first, and the page stays visible when the save reports failure.
			if (!SavePage(true, out msg))
				return false;

			Visible = false;

			return true;
		}

		/// <summary>
		/// Saves the page. This method is called when a validation does not occur as a result 
		/// of a tab change, that is, when the user clicks OK or Cancel. 
		/// If validation occurs during a tab change, the ValidationPage method is called; 
		/// otherwise, the PageIsNavigatingAway method is called.
		/// </summary>
		/// <param name="pageIsValid">Indicates whether the page is valid.</param>
		/// <returns>A value of true if the page is valid; otherwise, false.</returns>
		public bool SavePage(bool pageIsValid, out string msg)
		{
			msg = string.Empty;

			if (SavePageState != null)
				SavePageState(this, EventArgs.Empty);

			return true;
		}

		private void InitializeComponent()
		{
			__tabControl = new TabControl();
			__tabPageWhere = new TabPage();
			__tabPageSet = new TabPage();
			__tabPageUpdate = new TabPage();
			__tabPageMatch = new TabPage();
			__tabControl.SuspendLayout();
			SuspendLayout();
			// 
			// __tabControl
			// 
			__tabControl.Controls.Add(__tabPageSet);
			__tabControl.Controls.Add(__tabPageUpdate);
			__tabControl.Controls.Add(__tabPageWhere);
			__tabControl.Controls.Add(__tabPageMatch);
			__tabControl.Dock = DockStyle.Fill;
			__tabControl.Location = new System.Drawing.Point(0, 0);
			__tabControl.Name = "tabControl";
			__tabControl.SelectedIndex = 0;
			__tabControl.Size = new System.Drawing.Size(400, 300);
			__tabControl.TabIndex = 0;
			__tabControl.Selected += new TabControlEventHandler(delegate(object s, TabControlEventArgs e)
			{
					if(e.TabPage != null)
						ShowTabPage(e.TabPage);
			});
			// 
			// __tabPageSet
			// 
			__tabPageSet.Location = new System.Drawing.Point(4, 22);
			__tabPageSet.Name = "__tabPageSet";
			__tabPageSet.Padding = new Padding(3);
			__tabPageSet.Size = new System.Drawing.Size(392, 274);
			__tabPageSet.TabIndex = 0;
			__tabPageSet.Text = "Set";
			__tabPageSet.UseVisualStyleBackColor = true;
			// 
			// __tabPageUpdate
			// 
			__tabPageUpdate.Location = new System.Drawing.Point(4, 22);
			__tabPageUpdate.Name = "__tabPageUpdate";
			__tabPageUpdate.Padding = new Padding(3);
			__tabPageUpdate.Size = new System.Drawing.Size(392, 274);
			__tabPageUpdate.TabIndex = 1;
			__tabPageUpdate.Text = "Update";
			__tabPageUpdate.UseVisualStyleBackColor = true;
			// 
			// __tabPageWhere
			// 
			__tabPageWhere.Location = new System.Drawing.Point(4, 22);
			__tabPageWhere.Name = "__tabPageWhere";
			__tabPageWhere.Padding = new Padding(3);
			__tabPageWhere.Size = new System.Drawing.Size(392, 274);
			__tabPageWhere.TabIndex = 2;
			__tabPageWhere.Text = "Where";
			__tabPageWhere.UseVisualStyleBackColor = true;
			// 
			// __tabPageMatch
			// 
			__tabPageMatch.Location = new System.Drawing.Point(4, 22);
			__tabPageMatch.Name = "__tabPageMatch";
			__tabPageMatch.Padding = new Padding(3);
			__tabPageMatch.Size = new System.Drawing.Size(392, 274);
			__tabPageMatch.TabIndex = 3;
			__tabPageMatch.Text = "Match";
			__tabPageMatch.UseVisualStyleBackColor = true;
			// 
			// DatabaseTransferFlowGeneralUI
			// 
			Controls.Add(__tabControl);
			Name = "DatabaseTransferFlowGeneralUI";
			Size = new System.Drawing.Size(400, 300);
			__tabControl.ResumeLayout(false);
			ResumeLayout(false);
		}


		/// <summary>
		/// DummyEventExec to avoid warning CS0067.
		/// In C# it's a bit trickier to get rid of these warnings.
		/// </summary>
		protected void DummyEventExec()
		{
			// Raised only to give the event a use; with no subscribers it does nothing.
			if(ValidationStateChanged == null)
				return;

			ValidationStateChanged(this, EventArgs.Empty);
		}

		private DatabaseDestination.ActionTypes GetActionType()
		{
			// A missing Action property is treated as insert, so a new component shows
			// just the Set tab.
			var val = PipelineUtils.GetComponentPropertyValue(__componentMetadata, DatabaseDestination.Consts.Action);
			return val == null ? DatabaseDestination.ActionTypes.Insert : (DatabaseDestination.ActionTypes) val;
		}
	}
}
