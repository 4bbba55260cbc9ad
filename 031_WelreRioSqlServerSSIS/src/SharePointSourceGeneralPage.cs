/*
 * Backs the General page of the SharePoint source editor, mirroring each control into a component
 * custom property through the wrapper properties below. LoadData fills the combos in dependency
 * order (connections, lists, views, filter), and each change handler writes its value only when it
 * differs from the stored property, then raises the validation-changed event. Choosing a new
 * connection or list clears the dependent list and view. The query area pairs a visual CAML
 * designer with a text box, kept in step through formattedCaml. On save, metadata is rebuilt only
 * when the connection, list and view triple has changed since the last rebuild or load.
 */
using System;
using System.Collections;
using Microsoft.SqlServer.Dts.Runtime;

namespace WelreRio.SqlServer.SSIS {
[Microsoft.SqlServer.Dts.Design.HelpContext("http://www.welrerio.com/ssis/sharepoint-source")]
internal sealed partial class SharePointSourceGeneralPage : BaseDataFlowComponentPage {
	#region Fields

	/// <summary>
	/// Last formatted query written to the text box; compared on focus loss to tell whether the
	/// user edited the text.
	/// </summary>
	private string formattedCaml;
	/// <summary>
	/// Connection:List:View key recorded at load and after each metadata rebuild; saving compares
	/// against it to skip rebuilds when nothing relevant changed.
	/// </summary>
	private string oldQueryIdentity = String.Empty;

	#endregion

	#region Constructor

	public SharePointSourceGeneralPage()
		: base() {
		InitializeComponent();

		SavePageState += new Microsoft.DataTransformationServices.DataFlowUI.SavePageStateEventHandler(SharePointSourceGeneralPage_SavePageState);
		// Subscribed after InitializeComponent, so the designer's initial Value of 1 is not
		// written into the stored page size.
		numPageSize.ValueChanged += new System.EventHandler(numPageSize_ValueChanged);
	}

	#endregion

	#region Property

	/// <summary>
	/// These properties read or write component custom properties; the bool ones fall back to false
	/// when unset.
	/// </summary>
	private string List
	{
		get { return this.GetPropertyAsString(SharePointSource.Consts.List); }
		set { this.SetProperty(SharePointSource.Consts.List, value); }
	}

	private string View
	{
		get { return this.GetPropertyAsString(SharePointSource.Consts.View); }
		set { this.SetProperty(SharePointSource.Consts.View, value); }
	}

	private string Query
	{
		get { return this.GetPropertyAsString(SharePointSource.Consts.Caml); }
		set { this.SetProperty(SharePointSource.Consts.Caml, value); }
	}

	private bool IncludeFolders
	{
		get { return this.GetPropertyAsBool(SharePointSource.Consts.IncludeFolders, false); }
		set { this.SetProperty(SharePointSource.Consts.IncludeFolders, value); }
	}

	private bool IncludeHidden
	{
		get { return this.GetPropertyAsBool(SharePointSource.Consts.IncludeHidden, false); }
		set { this.SetProperty(SharePointSource.Consts.IncludeHidden, value); }
	}

	private bool Recursive
	{
		get { return this.GetPropertyAsBool(SharePointSource.Consts.IsRecursive, false); }
		set { this.SetProperty(SharePointSource.Consts.IsRecursive, value); }
	}

	private int PageSize
	{
		// Falls back to 1000 when unset; the spinner limits edits to 1 through 10000.
		get { return this.GetPropertyAsInt(SharePointSource.Consts.BatchSize, 1000); }
		set { this.SetProperty(SharePointSource.Consts.BatchSize, value); }
	}

	#endregion

	#region Overrides

	protected override Microsoft.DataTransformationServices.DataFlowUI.PageValidationStatus ValidatePageInternal(out string message)
	{
		message = String.Empty;

		// Only the connection is required; an empty list or view still passes.
		if (String.IsNullOrEmpty(this.cmbConnection.Text))
		{
			message = Res.Common.ConnectionNotSpecified;
			return Microsoft.DataTransformationServices.DataFlowUI.PageValidationStatus.ValidationError;
		}

		return Microsoft.DataTransformationServices.DataFlowUI.PageValidationStatus.Success;
	}

	protected override void LoadData()
	{
		// Loading is skipped while the hosting form is hidden.
		if (this.ParentForm.Visible == false)
			return;

		try
		{
			LoadConnections();

			// Setting SelectedItem fires the change handler, which finds the value equal to the
			// stored property and returns, so the stored list and view survive. Lists load after
			// the connection and views after the list because LoadViews reads both.
			this.cmbConnection.SelectedItem = this.Connection;

			LoadTables();

			this.cmbList.SelectedItem = this.List;

			LoadViews();

			this.cmbView.SelectedItem = this.View;
			this.chkIncludeHidden.Checked = this.IncludeHidden;
			this.numPageSize.Value = this.PageSize;

			LoadDataSourceFilter();

			this.cmbDataSourceFilter.SelectedIndex = GetDataSourceFilter();

			// Baseline for saving: with "A:B:C" recorded here, a later save seeing "A:B:D"
			// rebuilds metadata, while "A:B:C" does not.
			oldQueryIdentity = GetQueryIdentity();
    	this.editBox1.Variables = GetVariables(false);

			FireValidationChangedEvent();
		}
		catch (Exception ex)
		{
			DisplayErrorMessage(ex);
		}
	}

	protected override void OnLoad(System.EventArgs e)
	{
		base.OnLoad( e );

		// Runs after base loading so the query panel and checkbox reflect the stored query.
		UpdateQueryEditor( );
	}

	private string GetQueryIdentity()
	{
		return String.Format("{0}:{1}:{2}", this.Connection, this.List, this.View);
	}

	protected override bool DoHidePage(out string errorMessage)
	{
		errorMessage = String.Empty;

		this.Visible = false;

		// Hides the page first, then returns SavePage's result as the outcome.
		return this.SavePage();
	}

	bool SharePointSourceGeneralPage_SavePageState(object sender, System.EventArgs e)
	{
		bool bRet = true;

		using (var wc = new Microsoft.DataWarehouse.Controls.WaitCursor())
		{
			try
			{
				this.Connection = cmbConnection.Text;

				var identity = GetQueryIdentity();

				// Rebuilds only with a connection set and a changed identity; the baseline moves
				// only after SetupMetadata returns, so a failed rebuild is tried again on the next
				// save.
				if (!String.IsNullOrEmpty(Connection) && identity != oldQueryIdentity)
				{
					SetupMetadata(true);

					oldQueryIdentity = identity;
				}
			}
			catch (Exception ex)
			{
				bRet = false;

				// Shows the page again before reporting the error and returning false.
				this.ShowPage();

				DisplayErrorMessage(ex);
			}
		}

		return bRet;
	}

	#endregion

	#region Private Methods

	private void cmbConnection_SelectedIndexChanged(object sender, System.EventArgs e)
	{
		string s = cmbConnection.Text;

		// Returns early when LoadData or btnNewConnection_Click selects the value already stored.
		if (s == this.Connection)
			return;

		this.Connection = s;

		// List and view belong to the previous connection, so both are cleared; LoadViews then
		// sees no list and leaves the view combo empty and disabled.
		this.List = String.Empty;

		LoadTables();

		this.View = String.Empty;

		LoadViews();

		FireValidationChangedEvent();
	}

	private void btnNewConnection_Click(object sender, System.EventArgs e)
	{
		ConnectionManager connection = NewConnection(SharePointSource.Consts.SharePointConnection);

		if (connection != null)
		{
			LoadConnections();

			// The combo is reloaded first because the new connection is not in it yet; this
			// selection then runs cmbConnection_SelectedIndexChanged.
			this.cmbConnection.SelectedItem = connection.Name;
		}
	}

	private void cmbList_SelectedIndexChanged(object sender, System.EventArgs e)
	{
		string s = cmbList.Text;

		if (s == this.List)
			return;

		this.List = s;

		try
		{
			// A blank list gives the designer an empty field set instead of asking the server.
			camlDesigner.Fields = String.IsNullOrWhiteSpace(s) ? new ArrayList() : CamlEditor.GetListFields((SharePointSource)Component, ComponentMetadata, GetConnections());
		}
		catch {}

		this.View = String.Empty;

		LoadViews();

		FireValidationChangedEvent();
	}

	private void cmbView_SelectedIndexChanged(object sender, System.EventArgs e)
	{
		string s = cmbView.Text;

		if (s == this.View)
			return;

		this.View = s;

		FireValidationChangedEvent();
	}

	private void chkIncludeHidden_CheckedChanged(object sender, System.EventArgs e)
	{
		bool b = chkIncludeHidden.Checked;

		if (b == this.IncludeHidden)
			return;

		this.IncludeHidden = b;

		FireValidationChangedEvent();
	}

	private void chkQueryEditor_CheckedChanged(object sender, System.EventArgs e)
	{
		bool show = chkCamlEditor.Checked;

		// skip no updates
		if (show == (!String.IsNullOrWhiteSpace(this.Query)))
			return;

		// Reached only when the checkbox disagrees with the stored query: checking with an empty
		// query opens the editor, unchecking with a query hides it and clears the query. The early
		// return also absorbs the event raised when UpdateQueryEditor sets the box.
		if (show)
		{
			tableLayoutPanel1.RowStyles[3].Height = 100;

			queryEditor.Show();

			camlDesigner.Query = this.Query;
		}
		else
		{
			queryEditor.Hide();

			// Row 3 holds the editor; a height of 0 collapses it and 100 (a percent row) lets it
			// take the remaining space.
			tableLayoutPanel1.RowStyles[3].Height = 0;

			this.Query = String.Empty;
		}

		FireValidationChangedEvent();
	}

	private void camlDesigner_QueryChanged(object sender, EventArgs e)
	{
		// The designer's query is parsed and reformatted; the same text goes to the box and to the
		// Query property.
		var doc = Utils.LoadXmlDocSafe(camlDesigner.Query);

		formattedCaml = Utils.FormatXml(doc);

		editBox1.Text = formattedCaml;

		this.Query = formattedCaml;
	}

	private void editBox1_LostFocus(object sender, EventArgs e)
	{
		// Only text differing from what the designer last produced is handed back, so losing focus
		// without an edit does nothing.
		if(editBox1.Text != formattedCaml)
		{
			camlDesigner.Query = editBox1.Text;
		}
	}

	private void numPageSize_ValueChanged(object sender, EventArgs e)
	{
		if (numPageSize.Value == this.PageSize)
			return;

		// The cast to int cannot overflow because the spinner is capped at 10000.
		this.PageSize = (int)numPageSize.Value;

		FireValidationChangedEvent();
	}

	private void cmbDataSourceFilter_SelectedIndexChanged(object sender, EventArgs e)
	{
		int idx = cmbDataSourceFilter.SelectedIndex;

		// Current index derived from the stored Recursive and IncludeFolders flags.
		int cidx = GetDataSourceFilter();

		if (idx == cidx)
			return;

		SetDataSourceFilter(idx);

		FireValidationChangedEvent();	
	}

	private void LoadConnections()
	{
		// Update connections
		this.cmbConnection.Items.Clear();
		this.cmbConnection.Items.AddRange(GetConnections(SharePointSource.Consts.SharePointConnection));
	}

	private void LoadTables()
	{
		// Update lists
		this.cmbList.Items.Clear();
		this.cmbList.Items.AddRange(GetTables());
		this.cmbList.Enabled = (this.cmbList.Items.Count > 0);
	}

	private void LoadViews()
	{
		this.cmbView.Items.Clear();

		// Views need both a connection and a list; otherwise the combo stays empty and is disabled
		// below.
		if (!String.IsNullOrWhiteSpace(this.Connection) && !String.IsNullOrWhiteSpace(this.List))
		{
			this.cmbView.Items.AddRange(SharePointViewsEditor.GetViews((SharePointSource)Component, ComponentMetadata, GetConnections()).ToArray());
		}

		this.cmbView.Enabled = (this.cmbView.Items.Count > 0);
	}

	private void UpdateQueryEditor( )
	{
		if (String.IsNullOrWhiteSpace(this.Query))
		{
    	// Setting Checked raises chkQueryEditor_CheckedChanged, which returns at once because the
    	// box now agrees with the stored query.
    	chkCamlEditor.Checked = false;

			queryEditor.Hide();

			tableLayoutPanel1.RowStyles[3].Height = 0;
		}
		else
		{
    	chkCamlEditor.Checked = true;

			tableLayoutPanel1.RowStyles[3].Height = 100;

			queryEditor.Show();

			camlDesigner.Query = this.Query;
		}

		// Fields load only when both a connection and a list are set.
		if (!String.IsNullOrWhiteSpace(this.Connection) && !String.IsNullOrWhiteSpace(this.List))
		{
			try
			{
				camlDesigner.Fields = CamlEditor.GetListFields((SharePointSource)Component, ComponentMetadata, GetConnections());
			}
			catch {}
		}
	}

	/// <summary>
	/// Index is 2 when Recursive plus 1 when IncludeFolders: Recursive true with IncludeFolders
	/// false gives 2, both true gives 3.
	/// </summary>
	private int GetDataSourceFilter()
	{
		if (!Recursive && !IncludeFolders) return 0;
		if (!Recursive && IncludeFolders) return 1;
		if (Recursive && !IncludeFolders) return 2;

		return 3;
	}

	private void SetDataSourceFilter(int idx)
	{
		// Inverse of GetDataSourceFilter; any other index, such as -1 with nothing selected,
		// matches no case and leaves both flags unchanged.
		switch (idx)
		{
			case 0:
				Recursive = false;
				IncludeFolders = false;
				break;

			case 1:
				Recursive = false;
				IncludeFolders = true;
				break;

			case 2:
				Recursive = true;
				IncludeFolders = false;
				break;

			case 3:
				Recursive = true;
				IncludeFolders = true;
				break;
		}
	}

	/// <summary>
	/// Entries go in index order so combo positions match the values from GetDataSourceFilter.
	/// </summary>
	private void LoadDataSourceFilter()
	{
		cmbDataSourceFilter.Items.Clear();
		cmbDataSourceFilter.Items.Add(SharePointSource.Consts.DataSourceFilter[0]);
		cmbDataSourceFilter.Items.Add(SharePointSource.Consts.DataSourceFilter[1]);
		cmbDataSourceFilter.Items.Add(SharePointSource.Consts.DataSourceFilter[2]);
		cmbDataSourceFilter.Items.Add(SharePointSource.Consts.DataSourceFilter[3]);
	}

	#endregion
}
}
