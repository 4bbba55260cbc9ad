/*
 * An abstract WinForms page for editing column mappings of a data-flow component: a toolbar on
 * top, then a horizontal split with a mapping surface above and a column grid below, each half
 * with its own filter strip. The constructor flags decide whether a refresh button and an input
 * selector are built, then InitializeComponent creates the controls and _InitializeGrid inserts
 * the grid into its placeholder panel. Filter and toolbar events are forwarded to abstract methods
 * that subclasses implement. LoadData fills the input selector, and choosing an input calls
 * LoadData again; the m_loading and m_changingInput flags keep those two paths from re-entering
 * each other.
 */
using Puzzle.SyntaxBox.Document;
using WelreRio.SqlServer.SSIS.Script;
using System.Collections.Generic;
using System.Windows.Forms;
using Microsoft.DataTransformationServices.DataFlowUI;
using Microsoft.DataWarehouse.Controls;
using Microsoft.SqlServer.Management.UI.Grid;
using Res = Microsoft.DataTransformationServices.DataFlowUI.Properties.Resources;

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// Subclasses supply filtering, refresh and info behaviour through the abstract members; this
	/// class owns layout, row deletion and panel toggling.
	/// </summary>
	public abstract class DataFlowMappingControlContents : DataFlowComponentPage
	{
		#region Events

		/// <summary>
		/// Raised by the refresh button just before LoadData runs; that button and its Click
		/// handler exist only when allowRefresh was true.
		/// </summary>
		public event System.EventHandler RefreshMappings;

		#endregion


		#region Enums

		protected enum GridColumns
		{
			Left_ColumnName = 0,
			Left_FilterName = 1,
			SetText = 2,
			Value = 3,
			Right_FilterName = 4,
			Right_ColumnName = 5
		}

		/// <summary>
		/// Values are cast straight from the Display combo's SelectedIndex, so their order must
		/// match its items "All", "Mapped", "Ignored".
		/// </summary>
		protected enum DisplayMappings
		{
			All,
			Mapped,
			Ignored
		}

		/// <summary>
		/// Cast from the Place combo's SelectedIndex; order must match "Both sides", "Left side",
		/// "Right side".
		/// </summary>
		protected enum FilterMappings
		{
			BothSides,
			LeftSide,
			RightSide
		}

		/// <summary>
		/// Cast by position from the search-method combo, whose items are "Equals", "Begins",
		/// "Ends"; reordering either side changes which value a choice produces.
		/// </summary>
		protected enum MappingsSearchMethod
		{
			Anywhere,
			Beginning,
			End
		}

		#endregion

		#region Fields

		/// <summary>
		/// Read inside InitializeComponent, so it must be assigned before that call.
		/// </summary>
		protected bool m_allowRefresh;
		/// <summary>
		/// When false, the input combo box and its separator are never created, so
		/// ToolStripInputsComboBox returns null.
		/// </summary>
		protected bool m_isBaseDestination;
		/// <summary>
		/// True while LoadData repopulates the input combo, so the SelectedIndexChanged it triggers
		/// does not start another load.
		/// </summary>
		protected bool m_loading;
		/// <summary>
		/// True while the input combo handler calls LoadData, so LoadData skips clearing and
		/// refilling the combo that raised the event.
		/// </summary>
		protected bool m_changingInput;

        #endregion

        #region Constructor
        /// <summary>
        /// Order matters: the flags are stored first because InitializeComponent reads them, and
        /// the grid is built last because _InitializeGrid needs the placeholder panel and context
        /// menu created there.
        /// </summary>
        public DataFlowMappingControlContents( bool allowRefresh, bool isBaseDestination )
		{
			m_allowRefresh = allowRefresh;
			m_isBaseDestination = isBaseDestination;

			this.InitializeComponent();

			this._InitializeGrid();

		}
		#endregion

		#region Properties
		/// <summary>
		/// Returns 0 when there is no input selector; otherwise the selected index, which is -1 if
		/// LoadData found no inputs.
		/// </summary>
		public int InputIndex
		{
			get
			{
				if( this.m_isBaseDestination == false )
					return 0;
				return ToolStripInputsComboBox.SelectedIndex;
			}
		}

		#endregion

		#region Internal methods
		/// <summary>
		/// Moves the surface into the upper content panel only if it has no parent yet; for base
		/// destinations InitializeComponent already placed it, so this does nothing there.
		/// </summary>
		public void DoInitialize()
		{
			if( MappingSurface.Parent == null )
			{
				m_filterTopToolStripPanel.ContentPanel.Controls.Add( this.MappingSurface );
			}
		}

		/// <summary>
		/// Focuses the grid, then a control named "ToolboxBinsPanel" in the grandparent, so this
		/// expects that parent chain and control name to exist.
		/// </summary>
		public void FocusGrid()
		{
			MainGrid.Focus();
			this.Parent.Parent.Controls[ "ToolboxBinsPanel" ].Focus();
		}

		/// <summary>
		/// Rebuilds the input list only for base destinations and not during an input change.
		/// Example: three inputs give an enabled combo with index 0 selected; one input selects it
		/// but disables the combo; none leaves it disabled and empty.
		/// </summary>
		protected override void LoadData()
		{
			if( this.m_isBaseDestination && this.m_changingInput == false )
			{
				this.m_loading = true;
				ToolStripInputsComboBox.Items.Clear();
				ToolStripInputsComboBox.Text = string.Empty;

				DataFlowObject[] inputsColumns = base.LoadInputs();
				foreach( DataFlowObject input in inputsColumns )
				{
					this.ToolStripInputsComboBox.Items.Add( input.Name );
				}

				this.ToolStripInputsComboBox.Enabled = ( inputsColumns.Length <= 1 )
					? false
					: true;

				// Setting SelectedIndex fires the change handler, which returns early because
				// m_loading is still true.
				if( inputsColumns.Length > 0 )
					this.ToolStripInputsComboBox.SelectedIndex = 0;

				m_loading = false;
			}
		}

		#endregion

		#region Protected properties

		protected DataFlowComponentGrid MainGrid
		{
			get
			{
				return this.m_Grid;
			}
		}

		protected DataFlowMappingSurface MappingSurface
		{
			get
			{
				return m_surface;
			}
		}

		protected ToolStripButton MapAllButton
		{
			get
			{
				return this.m_ToolStripMapAllButton;
			}
		}

		protected ToolStripButton UnmapAllButton
		{
			get
			{
				return this.m_ToolStripUnmapAllButton;
			}
		}

		protected ToolStripButton EditButton
		{
			get
			{
				return this.m_ToolStripEditButton;
			}
		}

		protected ToolStripTextBox TextBoxFilterLeft
		{
			get
			{
				return ( ToolStripTextBox )this.toolStripTextBox_Left;
			}
		}

		protected ToolStripTextBox TextBoxFilterRight
		{
			get
			{
				return ( ToolStripTextBox )this.toolStripTextBox_Right;
			}
		}

		protected ToolStripButton ToolStripInfoButton
		{
			get
			{
				return ( ToolStripButton )m_toolStripButtonInfo;
			}
		}

		/// <summary>
		/// Null unless the page was built with isBaseDestination true.
		/// </summary>
		protected ToolStripComboBox ToolStripInputsComboBox
		{
			get
			{
				return ( ToolStripComboBox )m_toolStripComboBoxInputs;
			}
		}

		#endregion

		#region Private methods
		/// <summary>
		/// The grid is sized and placed from the placeholder panel, then docked to fill it, and its
		/// Delete key routes to DeleteSelectedMainGridRows.
		/// </summary>
		private void _InitializeGrid()
		{
			this.m_Grid = new DataFlowComponentGrid();
			m_Grid.BeginInit();
			m_Grid.Anchor = m_gridPlaceholderPanel.Anchor;
			m_Grid.AccessibleName = "Columns Grid";
			m_Grid.AllowDrop = true;
			m_Grid.Dock = DockStyle.Fill;
			m_Grid.BackColor = System.Drawing.SystemColors.Window;
			m_Grid.Location = m_gridPlaceholderPanel.Location;
			m_Grid.Name = "m_Grid";
			m_Grid.Size = m_gridPlaceholderPanel.ClientSize;
			m_Grid.TabIndex = m_gridPlaceholderPanel.TabIndex;
			m_Grid.SelectionType = GridSelectionType.SingleCell;
			m_Grid.ContextMenu = this.m_gridContextMenu;
			m_Grid.Visible = true;
			m_Grid.KeyPressedOnCell += new KeyPressedOnCellEventHandler( this._Grid_KeyPressedOnCell );

			this.m_gridPlaceholderPanel.Controls.Add( this.m_Grid );
			m_Grid.EndInit();

		}

		/// <summary>
		/// InitializeComponent sets this control's Size before _InitializeGrid runs, so a resize
		/// can arrive while m_Grid is still null.
		/// </summary>
		protected override void OnResize( System.EventArgs e )
		{
			base.OnResize( e );
			if( this.m_Grid == null )
				return;
			this.m_Grid.ResizeGrid();
			this.m_surface.LayoutTables();
		}

		protected override void OnLoad( System.EventArgs e )
		{
			base.OnLoad( e );
			this.m_surface.LayoutTables();
		}

		/// <summary>
		/// Walks the sorted selection from the end so each deletion leaves the indices still to be
		/// deleted unchanged.
		/// </summary>
		protected virtual void DeleteSelectedMainGridRows()
		{
			this.m_Grid.StopCellEdit( true );
			int[] selectedRows = this.m_Grid.GetSelectedRowsSorted();
			for( int rowindex = selectedRows.Length - 1; rowindex >= 0; rowindex-- )
			{
				// When the grid keeps a blank last row, that row is never deleted even if
				// selected.
				if( ( this.m_Grid.LastRowBlank == false ) || ( selectedRows[ rowindex ] != this.m_Grid.RowsNumber - 1 ) )
				{
					DeleteMainGridRow( selectedRows[ rowindex ] );
				}
			}

			// Reselects the first originally selected index, or the new last row if it fell past
			// the end. Example: five rows with a blank last row and rows 1 and 4 selected; row 4
			// is skipped, row 1 is deleted, four rows remain and row 1 is selected.
			if( selectedRows.Length > 0 )
			{
				if( selectedRows[ 0 ] < this.m_Grid.RowsNumber )
					this.m_Grid.SelectRow( selectedRows[ 0 ] );
				else if( this.m_Grid.RowsNumber > 0 )
					m_Grid.SelectRow( this.m_Grid.RowsNumber - 1 );
			}

		}

		/// <summary>
		/// Out-of-range indices are ignored rather than passed to the grid.
		/// </summary>
		protected virtual void DeleteMainGridRow( int rowIndex )
		{
			if( ( rowIndex < 0 ) || ( rowIndex >= this.m_Grid.RowsNumber ) )
				return;

			m_Grid.DeleteGridRow( rowIndex );

		}

		protected void gridColumn_GridColumnTooltipDataNeeded( object sender, GridColumnTooltipDataNeededEventArgs args )
		{
			base.TooltipDataNeeded( args );
		}


		/// <summary>
		/// Columns carrying any Tag show the fixed tooltip "Expression"; others keep whatever
		/// tooltip they had.
		/// </summary>
		protected void gridHyperlinkColumn_GridColumnTooltipDataNeeded( object sender, GridColumnTooltipDataNeededEventArgs args )
		{
			if( args.DataFlowColumn.Tag != null )
			{
				args.TooltipText = "Expression";
			}
		}

		/// <summary>
		/// Runs on every popup, so the first three menu items are always disabled; the fourth item,
		/// which deletes selected rows, stays enabled.
		/// </summary>
		private void m_Grid_ContextMenu_Popup( object sender, System.EventArgs e )
		{
			this.m_gridPopupMenu_DeleteSelectedMainGridRows.Enabled = false;
			this.m_gridPopupMenu_SendToExpressionList.Enabled = false;
			this.m_gridPopupMenu_TestValueExpression.Enabled = false;

		}

		private void _Grid_KeyPressedOnCell( object sender, KeyPressedOnCellEventArgs e )
		{
			if( e.Key != Keys.Delete )
				return;

			this.DeleteSelectedMainGridRows();
		}

		/// <summary>
		/// Ignored while LoadData is filling the combo; otherwise reloads for the chosen input with
		/// m_changingInput set so the list is not rebuilt.
		/// </summary>
		private void ToolStripInputsComboBox_SelectedIndexChanged( object sender, System.EventArgs e )
		{
			if( this.m_loading == false )
			{
				this.m_changingInput = true;
				LoadData();

				this.FocusGrid();
				this.m_changingInput = false;
			}

		}



		/// <summary>
		/// Collapses or restores the lower split panel that holds the grid, swapping the button
		/// image and tooltip, then relays the surface tables because their available space changed.
		/// </summary>
		private void ButtonTogglePanelSurface_Click( object sender, System.EventArgs e )
		{
	
				if( this.m_splitContainer.Panel2Collapsed )
				{
					this.m_splitContainer.Panel2Collapsed = false;
					this.m_ToolStripButtonTogglePanelSurface.Image = Res.DataFlowMappingControlResources.Expand;
					this.m_ToolStripButtonTogglePanelSurface.ToolTipText = Res.DataFlowMappingControlResources.ExpandSurface;

				}
				else
				{
					this.m_splitContainer.Panel2Collapsed = true;
					this.m_ToolStripButtonTogglePanelSurface.Image = Res.DataFlowMappingControlResources.Collapse;
					this.m_ToolStripButtonTogglePanelSurface.ToolTipText = Res.DataFlowMappingControlResources.CollapseSurface;
				}

			this.m_surface.LayoutTables();
			( ( ToolStripAnchored )m_ToolStripButtonTogglePanelSurface.Owner ).RedrawTooltip( m_ToolStripButtonTogglePanelSurface );

		}

		/// <summary>
		/// Collapses or restores the upper panel that holds the surface; the surface is relaid only
		/// when it becomes visible again.
		/// </summary>
		private void ButtonTogglePanelGrid_Click( object sender, System.EventArgs e )
		{
			if( this.m_splitContainer.Panel1Collapsed )
			{
				this.m_splitContainer.Panel1Collapsed = false;
				this.m_ToolStripButtonTogglePanelGrid.Image = Res.DataFlowMappingControlResources.Expand;
				this.m_ToolStripButtonTogglePanelGrid.ToolTipText = Res.DataFlowMappingControlResources.ExpandGrid;

				this.m_surface.LayoutTables();
			}
			else
			{
				this.m_splitContainer.Panel1Collapsed = true;
				this.m_ToolStripButtonTogglePanelGrid.Image = Res.DataFlowMappingControlResources.Collapse;
				this.m_ToolStripButtonTogglePanelGrid.ToolTipText = Res.DataFlowMappingControlResources.CollapseGrid;
			}
		}

		private void m_toolStripButtonInfo_Click( object sender, System.EventArgs e )
		{
			this._ShowInfo();
		}

		/// <summary>
		/// Subscribers to RefreshMappings run before the page reloads its inputs.
		/// </summary>
		private void ToolStripButtonRefresh_Click( object sender, System.EventArgs e )
		{
			if( this.RefreshMappings != null )
				RefreshMappings( this, e );
			LoadData();
		}

		private void ToolStripButtonToggleFilters_Click( object sender, System.EventArgs e )
		{
			this.HideShowFilter();
		}

		private void toolStripTextBox_Left_TextChanged( object sender, System.EventArgs e )
		{
			this._LeftFilterTextChanged( this.TextBoxFilterLeft.Text );
		}

		protected abstract int _RefreshData();
		/// <summary>
		/// Called with the left box's full text on every change, including the reset to empty when
		/// filters are hidden.
		/// </summary>
		protected abstract void _LeftFilterTextChanged( string text );

		private void toolStripTextBox_Right_TextChanged( object sender, System.EventArgs e )
		{
			this._RightFilterTextChanged( this.TextBoxFilterRight.Text );
		}

		protected abstract void _RightFilterTextChanged( string text );

		/// <summary>
		/// The combos are drop-down lists with three items, so the index cast stays within the
		/// enum's values.
		/// </summary>
		private void toolStripComboBox_FilterDisplay_SelectedIndexChanged( object sender, System.EventArgs e )
		{
			this._DisplayFilterChanged( ( DisplayMappings )this.m_toolStripComboBoxMappingsFilterDisplay.SelectedIndex );
		}

		protected abstract void _DisplayFilterChanged( DisplayMappings displayMappings );

		private void toolStripComboBox_FilterPlace_SelectedIndexChanged( object sender, System.EventArgs e )
		{
			this._ColumnsPlaceFilterChanged( ( FilterMappings )this.m_toolStripComboBoxMappingsFilterPlace.SelectedIndex );
		}

		protected abstract void _ColumnsPlaceFilterChanged( FilterMappings filterMappings );


		private void toolStripComboBox_FilterMethod_SelectedIndexChanged( object sender, System.EventArgs e )
		{
			this._ColumnsSearchMethodChanged( ( MappingsSearchMethod )this.m_toolStripComboBoxMappingsSearchMethod.SelectedIndex );

		}

		protected abstract void _ColumnsSearchMethodChanged( MappingsSearchMethod mappingsSearchMethod );

		private void toolStripTextBox_SearchText_TextChanged( object sender, System.EventArgs e )
		{
			this._BottomFilterTextChanged( this.toolStripTextBox_SearchText.Text );
		}

		protected abstract void _BottomFilterTextChanged( string text );

		protected abstract void _ShowInfo();

		/// <summary>
		/// Hiding also resets every filter control to its default, and each reset that changes a
		/// value fires its handler, so subclasses return to an unfiltered view. Showing only makes
		/// both strips visible and updates the toggle button.
		/// </summary>
		private void HideShowFilter()
		{
			if( m_filterTopToolStripPanel.TopToolStripPanelVisible )
			{
				_HideToolStrips();
				this.TextBoxFilterLeft.Text = string.Empty;
				this.TextBoxFilterRight.Text = string.Empty;
				this.m_toolStripComboBoxMappingsFilterDisplay.SelectedIndex = 0;
				this.m_toolStripComboBoxMappingsFilterPlace.SelectedIndex = 0;
				this.m_toolStripComboBoxMappingsSearchMethod.SelectedIndex = 0;
				this.toolStripTextBox_SearchText.Text = string.Empty;
			}
			else
			{
				this.m_filterTopToolStripPanel.TopToolStripPanelVisible = true;
				this.m_bottomFilterStrip.TopToolStripPanelVisible = true;
				m_ToolStripButtonToggleFilters.ToolTipText = Res.DataFlowMappingControlResources.HideFiltersText;
				this.m_ToolStripButtonToggleFilters.Image = Res.DataFlowMappingControlResources.HideFilters;
			}

			( ( ToolStripAnchored )m_ToolStripButtonToggleFilters.Owner ).RedrawTooltip( m_ToolStripButtonToggleFilters );
			this.m_surface.LayoutTables();
		}

		/// <summary>
		/// Hides both filter strips and sets the toggle to its "show" state without touching filter
		/// values.
		/// </summary>
		protected void _HideToolStrips()
		{
			this.m_filterTopToolStripPanel.TopToolStripPanelVisible = false;
			this.m_bottomFilterStrip.TopToolStripPanelVisible = false;
			m_ToolStripButtonToggleFilters.ToolTipText = Res.DataFlowMappingControlResources.ShowFiltersText;
			this.m_ToolStripButtonToggleFilters.Image = Res.DataFlowMappingControlResources.ShowFilters;
		}
		#endregion

		#region Component Designer generated code
		/// <summary> 
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if( this.components != null )
				{
					this.components.Dispose();
				}
			}
			base.Dispose( disposing );
		}

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			float factor = HighDpiHelper.GetDpiScale(new System.Windows.Forms.Form());
			int toolStripSize = 32;
			System.Drawing.Size toolStripSizeNonIcon = new System.Drawing.Size(32, 29);
			System.Drawing.Size toolSripImageScaleSize = new System.Drawing.Size(26, 22); 

			if (!HighDpiHelper.CloseToOne(factor))
			{
                toolStripSize = (int)System.Math.Ceiling(32.0F * factor);
				toolStripSizeNonIcon = new System.Drawing.Size((int)System.Math.Ceiling(32.0F * factor), (int)System.Math.Ceiling(29.0F * factor));
				toolSripImageScaleSize = new System.Drawing.Size((int)System.Math.Ceiling(26.0F * factor), (int)System.Math.Ceiling(22.0F * factor));
			}

			m_splitContainer = new System.Windows.Forms.SplitContainer();
			m_toolStripContainer = new System.Windows.Forms.ToolStripContainer();
			m_topToolStripPanel = new ToolStripAnchored();
			m_ToolStripMapAllButton = new System.Windows.Forms.ToolStripButton();
			m_ToolStripUnmapAllButton = new System.Windows.Forms.ToolStripButton();
			m_ToolStripEditButton = new System.Windows.Forms.ToolStripButton();
			m_ToolStripButtonToggleFilters = new System.Windows.Forms.ToolStripButton();
			m_toolStripButtonInfo = new System.Windows.Forms.ToolStripButton();
         



			if( m_allowRefresh )
				m_toolStripButtonRefresh = new System.Windows.Forms.ToolStripButton();
			if( m_isBaseDestination )
			{
				m_toolStripSeparatorSwitchInput = new System.Windows.Forms.ToolStripSeparator();
				m_toolStripComboBoxInputs = new WelreRio.SqlServer.SSIS.ToolStripSpringComboBox();
			}
			m_filterTopToolStripPanel = new System.Windows.Forms.ToolStripContainer();
			m_topPanelLeft = new ToolStripAnchored();
			toolStripLabel_FilterLeft = new System.Windows.Forms.ToolStripLabel();
			toolStripTextBox_Left = new WelreRio.SqlServer.SSIS.ToolStripSpringTextBox();
			toolStripLabel_FilterRight = new System.Windows.Forms.ToolStripLabel();
			toolStripTextBox_Right = new WelreRio.SqlServer.SSIS.ToolStripSpringTextBox();
			m_ToolStripButtonTogglePanelSurface = new System.Windows.Forms.ToolStripButton();
			m_bottomFilterStrip = new System.Windows.Forms.ToolStripContainer();
			m_bottomFilterToolStrip = new ToolStripAnchored();
			toolStripLabel_FilterText = new System.Windows.Forms.ToolStripLabel();
			m_toolStripComboBoxMappingsFilterDisplay = new System.Windows.Forms.ToolStripComboBox();
			toolStripLabel_Show = new System.Windows.Forms.ToolStripLabel();
			m_toolStripComboBoxMappingsFilterPlace = new System.Windows.Forms.ToolStripComboBox();
			m_toolStripComboBoxMappingsSearchMethod = new System.Windows.Forms.ToolStripComboBox();
			toolStripTextBox_SearchText = new WelreRio.SqlServer.SSIS.ToolStripSpringTextBox();
			m_ToolStripButtonTogglePanelGrid = new System.Windows.Forms.ToolStripButton();
			m_surface = new Microsoft.DataTransformationServices.DataFlowUI.DataFlowMappingSurface();
			m_gridPlaceholderPanel = new System.Windows.Forms.Panel();
			m_gridPopupMenu_DeleteSelectedMainGridRows = new System.Windows.Forms.MenuItem();
			m_gridPopupMenu_SendToExpressionList = new System.Windows.Forms.MenuItem();
			m_gridPopupMenu_TestValueExpression = new System.Windows.Forms.MenuItem();
			m_gridPopupMenu_DeleteMainGridRow = new System.Windows.Forms.MenuItem();
			m_gridContextMenu = new System.Windows.Forms.ContextMenu();
			m_toolStripContainer.TopToolStripPanel.SuspendLayout();
			m_toolStripContainer.SuspendLayout();
			m_topToolStripPanel.SuspendLayout();
			( ( System.ComponentModel.ISupportInitialize )( this.m_splitContainer ) ).BeginInit();
			this.m_splitContainer.Panel1.SuspendLayout();
			this.m_splitContainer.Panel2.SuspendLayout();
			this.m_splitContainer.SuspendLayout();
			m_filterTopToolStripPanel.TopToolStripPanel.SuspendLayout();
			m_filterTopToolStripPanel.SuspendLayout();
			m_topPanelLeft.SuspendLayout();
			m_bottomFilterStrip.TopToolStripPanel.SuspendLayout();
			m_bottomFilterStrip.SuspendLayout();
			m_bottomFilterToolStrip.SuspendLayout();
			this.SuspendLayout();

           


				// 
				// m_toolStripContainer
				// 
				this.m_toolStripContainer.ContentPanel.Controls.Add( this.m_splitContainer );
			this.m_toolStripContainer.ContentPanel.Size = new System.Drawing.Size( 400, 400 );
			this.m_toolStripContainer.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_toolStripContainer.Location = new System.Drawing.Point( 0, 0 );
			this.m_toolStripContainer.Name = "m_toolStripContainer";
			this.m_toolStripContainer.Size = new System.Drawing.Size( 400, 425 );
			this.m_toolStripContainer.TabIndex = 0;
			this.m_toolStripContainer.TopToolStripPanel.Controls.Add( this.m_topToolStripPanel );
				// 
				// m_topToolStripPanel
				// 
			this.m_topToolStripPanel.Dock = System.Windows.Forms.DockStyle.None;
			this.m_topToolStripPanel.Items.AddRange( new ToolStripItem[] {this.m_ToolStripMapAllButton,
			this.m_ToolStripUnmapAllButton});
			if(m_allowRefresh)
				this.m_topToolStripPanel.Items.Add(this.m_toolStripButtonRefresh);
			this.m_topToolStripPanel.Items.Add( this.m_ToolStripEditButton );
			this.m_topToolStripPanel.Items.Add( this.m_ToolStripButtonToggleFilters );

			this.m_topToolStripPanel.Items.Add( this.m_toolStripButtonInfo );
			if(m_isBaseDestination)
				this.m_topToolStripPanel.Items.AddRange(new ToolStripItem[]{m_toolStripSeparatorSwitchInput,m_toolStripComboBoxInputs});

			this.m_topToolStripPanel.AutoSize = false; 
			this.m_topToolStripPanel.BackColor = m_isBaseDestination?System.Drawing.SystemColors.Control:System.Drawing.SystemColors.Window;
			this.m_topToolStripPanel.Stretch = true;
			this.m_topToolStripPanel.GripStyle = ToolStripGripStyle.Hidden;
			this.m_topToolStripPanel.Location = new System.Drawing.Point( 0, 0 );
			this.m_topToolStripPanel.Name = "m_topToolStripPanel";
			this.m_topToolStripPanel.Size = new System.Drawing.Size( 276, toolStripSize );
			this.m_topToolStripPanel.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right;
			this.m_topToolStripPanel.TabIndex = 0;
			this.m_topToolStripPanel.ImageScalingSize = toolSripImageScaleSize;
			// 
			// m_ToolStripMapAllButton
			//
			this.m_ToolStripMapAllButton.AutoSize = false;
			this.m_ToolStripMapAllButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.m_ToolStripMapAllButton.Image = Res.DataFlowMappingControlResources.MapAll;
            this.m_ToolStripMapAllButton.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.SizeToFit;
           
            this.m_ToolStripMapAllButton.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.m_ToolStripMapAllButton.Name = "MapAllButton";
            this.m_ToolStripMapAllButton.Size = toolStripSizeNonIcon;
            this.m_ToolStripMapAllButton.Text = "Map all outputs";
           
            // 
            // m_ToolStripUnmapAllButton
            // 
            this.m_ToolStripUnmapAllButton.AutoSize = false;
            this.m_ToolStripUnmapAllButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_ToolStripUnmapAllButton.Image = Res.DataFlowMappingControlResources.UnmapAll;
            this.m_ToolStripUnmapAllButton.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.SizeToFit;

            this.m_ToolStripUnmapAllButton.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.m_ToolStripUnmapAllButton.Name = "UnmapAllButton";
            this.m_ToolStripUnmapAllButton.Size = toolStripSizeNonIcon;
            this.m_ToolStripUnmapAllButton.Text = "Unmap all outputs";

            // 
            // m_ToolStripButtonRefresh
            //   
            if (this.m_allowRefresh)
            { 
                this.m_toolStripButtonRefresh.AutoSize = false;
                this.m_toolStripButtonRefresh.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
                this.m_toolStripButtonRefresh.Image = Res.DataFlowMappingControlResources.Refresh;
                this.m_toolStripButtonRefresh.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.SizeToFit;
                this.m_toolStripButtonRefresh.ImageTransparentColor = System.Drawing.Color.Transparent;
                this.m_toolStripButtonRefresh.Name = "m_ToolStripButtonRefresh";
                this.m_toolStripButtonRefresh.Size = toolStripSizeNonIcon;
                this.m_toolStripButtonRefresh.Text = "Refresh mappings";	

                this.m_toolStripButtonRefresh.Click +=new System.EventHandler(this.ToolStripButtonRefresh_Click);

                }
            // 
            // m_ToolStripEditButton
            // 
            this.m_ToolStripEditButton.AutoSize = false;
            this.m_ToolStripEditButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_ToolStripEditButton.Image = Res.DataFlowMappingControlResources.Edit;
            this.m_ToolStripEditButton.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.SizeToFit;

            this.m_ToolStripEditButton.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.m_ToolStripEditButton.Name = "EditButton";
            this.m_ToolStripEditButton.Size =  toolStripSizeNonIcon;
            this.m_ToolStripEditButton.Text = "Edit all";

            // 
            // m_ToolStripButtonToggleFilters
            // 
            this.m_ToolStripButtonToggleFilters.AutoSize = false;
            this.m_ToolStripButtonToggleFilters.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_ToolStripButtonToggleFilters.Image = Res.DataFlowMappingControlResources.HideFilters;
            this.m_ToolStripButtonToggleFilters.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.SizeToFit;
           
            this.m_ToolStripButtonToggleFilters.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.m_ToolStripButtonToggleFilters.Name = "m_ToolStripButtonToggleFilters";
            this.m_ToolStripButtonToggleFilters.Size =  toolStripSizeNonIcon;
            this.m_ToolStripButtonToggleFilters.ToolTipText = Res.DataFlowMappingControlResources.HideFiltersText;
            this.m_ToolStripButtonToggleFilters.AutoToolTip = false;
            this.m_ToolStripButtonToggleFilters.Click += new System.EventHandler(this.ToolStripButtonToggleFilters_Click);

            // 
            // m_toolStripButtonInfo
            // 
            this.m_toolStripButtonInfo.AutoSize = false;
            this.m_toolStripButtonInfo.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_toolStripButtonInfo.Image = Res.DataFlowMappingControlResources.Info;
            this.m_toolStripButtonInfo.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.SizeToFit;
           
            this.m_toolStripButtonInfo.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.m_toolStripButtonInfo.Name = "m_ToolStripInfoButton";

           this.m_toolStripButtonInfo.Size = toolStripSizeNonIcon;
            this.m_toolStripButtonInfo.ToolTipText = string.Format(Res.DataFlowMappingControlResources.InfoColumns_2P, 0, 0);
            this.m_toolStripButtonInfo.AutoToolTip = false;
            this.m_toolStripButtonInfo.Click += new System.EventHandler(this.m_toolStripButtonInfo_Click);
            // 
            // m_toolStripSeparatorSwitchInput
            // 
            if (this.m_isBaseDestination)
            { 
                this.m_toolStripSeparatorSwitchInput.Name = "m_toolStripSeparatorSwitchInput";
                this.m_toolStripSeparatorSwitchInput.Size = new System.Drawing.Size(6, 25);
                // 
                // m_toolStripComboBoxInputs
                // 
                this.m_toolStripComboBoxInputs.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
                this.m_toolStripComboBoxInputs.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
                this.m_toolStripComboBoxInputs.Name = "m_toolStripComboBoxInputs";
                this.m_toolStripComboBoxInputs.Size = new System.Drawing.Size(250, 25);
                this.m_toolStripComboBoxInputs.SelectedIndexChanged += new System.EventHandler(this.ToolStripInputsComboBox_SelectedIndexChanged);
            }
            // 
            // m_splitContainer
            // 
			this.m_splitContainer.BackColor = System.Drawing.SystemColors.Control;
			this.m_splitContainer.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.m_splitContainer.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_splitContainer.Location = new System.Drawing.Point( 0, 0 );
			this.m_splitContainer.Name = "m_splitContainer";
			this.m_splitContainer.Orientation = System.Windows.Forms.Orientation.Horizontal;
			this.m_splitContainer.TabStop = false;

			// 
			// m_splitContainer.Panel1
			// 
			this.m_splitContainer.Panel1.Controls.Add( this.m_filterTopToolStripPanel );
			if(m_isBaseDestination)
				this.m_filterTopToolStripPanel.ContentPanel.Controls.Add(this.m_surface);
			// 
			// m_splitContainer.Panel2
			// 
			this.m_splitContainer.Panel2.Controls.Add( this.m_bottomFilterStrip );
			this.m_splitContainer.Size = new System.Drawing.Size( 400, 400 );
			this.m_splitContainer.SplitterDistance = 200;
			this.m_splitContainer.TabIndex = 1;

			// 
			// m_filterTopToolStripPanel
			// 
			this.m_filterTopToolStripPanel.ContentPanel.Size = new System.Drawing.Size( 396, 171 );
			this.m_filterTopToolStripPanel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_filterTopToolStripPanel.Location = new System.Drawing.Point( 0, 0 );
			this.m_filterTopToolStripPanel.Name = "m_filterTopToolStripPanel";
			this.m_filterTopToolStripPanel.Size = new System.Drawing.Size( 396, 196 );
			this.m_filterTopToolStripPanel.TabIndex = 0;
			this.m_filterTopToolStripPanel.TopToolStripPanel.Controls.Add( this.m_topPanelLeft );
				
			// 
			// m_topPanelLeft
			// 
			this.m_topPanelLeft.BackColor = System.Drawing.SystemColors.Control;
			this.m_topPanelLeft.Dock = System.Windows.Forms.DockStyle.None;
			this.m_topPanelLeft.Items.AddRange( new ToolStripItem[] {this.toolStripLabel_FilterLeft,
			this.toolStripTextBox_Left,
			this.toolStripLabel_FilterRight,
			this.toolStripTextBox_Right,
			this.m_ToolStripButtonTogglePanelSurface});
			this.m_topPanelLeft.AutoSize = false;
			this.m_topPanelLeft.Stretch = true;
			this.m_topPanelLeft.GripStyle = ToolStripGripStyle.Hidden;
			this.m_topPanelLeft.Location = new System.Drawing.Point( 0, 0 );
			this.m_topPanelLeft.Name = "m_topPanelLeft";
			this.m_topPanelLeft.Size = new System.Drawing.Size( 393, toolStripSize );
			this.m_topPanelLeft.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right;
			this.m_topPanelLeft.TabIndex = 0;
			this.m_topPanelLeft.ImageScalingSize = toolSripImageScaleSize;
			// 
			// toolStripLabel_FilterLeft
			// 
			this.toolStripLabel_FilterLeft.Name = "toolStripLabel_FilterLeft";
			this.toolStripLabel_FilterLeft.Size = new System.Drawing.Size( 118, 22 );
			this.toolStripLabel_FilterLeft.Text = "Search left columns:";
			// 
			// toolStripTextBox_Left
			// 
			this.toolStripTextBox_Left.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.toolStripTextBox_Left.Name = "toolStripTextBox_Left";
			this.toolStripTextBox_Left.Size = new System.Drawing.Size( 100, 25 );
			this.toolStripTextBox_Left.TextBox.TextChanged += new System.EventHandler(this.toolStripTextBox_Left_TextChanged);
			// 
			// toolStripLabel_FilterRight
			// 
			this.toolStripLabel_FilterRight.Name = "toolStripLabel_FilterRight";
			this.toolStripLabel_FilterRight.Size = new System.Drawing.Size( 150, 22 );
			this.toolStripLabel_FilterRight.Text = "Search right columns:";
			// 
			// toolStripTextBox_Right
			// 
			this.toolStripTextBox_Right.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.toolStripTextBox_Right.Name = "toolStripTextBox_Right";
			this.toolStripTextBox_Right.Size = new System.Drawing.Size( 100, 25 );
			this.toolStripTextBox_Right.TextBox.TextChanged += new System.EventHandler(this.toolStripTextBox_Right_TextChanged);
			// 
			// m_ToolStripButtonTogglePanelSurface
			// 
			this.m_ToolStripButtonTogglePanelSurface.AutoSize = false;
			this.m_ToolStripButtonTogglePanelSurface.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.m_ToolStripButtonTogglePanelSurface.Image = Res.DataFlowMappingControlResources.Expand;
            this.m_ToolStripButtonTogglePanelSurface.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.SizeToFit;
           
            this.m_ToolStripButtonTogglePanelSurface.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.m_ToolStripButtonTogglePanelSurface.Name = "m_ToolStripButtonTogglePanelSurface";
            this.m_ToolStripButtonTogglePanelSurface.Size = toolStripSizeNonIcon;
            this.m_ToolStripButtonTogglePanelSurface.AutoToolTip = false;
            this.m_ToolStripButtonTogglePanelSurface.ToolTipText = Res.DataFlowMappingControlResources.ExpandSurface;
            this.m_ToolStripButtonTogglePanelSurface.Click += new System.EventHandler(this.ButtonTogglePanelSurface_Click);
            // 
            // m_bottomFilterStrip
            // 
            this.m_bottomFilterStrip.ContentPanel.Controls.Add(this.m_gridPlaceholderPanel);
            this.m_bottomFilterStrip.ContentPanel.Size =new System.Drawing.Size( 396, 165 );
			this.m_bottomFilterStrip.Dock = System.Windows.Forms.DockStyle.Fill;
			this.m_bottomFilterStrip.Location = new System.Drawing.Point( 0, 0 );
			this.m_bottomFilterStrip.Name = "m_bottomFilterStrip";
			this.m_bottomFilterStrip.Size =new System.Drawing.Size( 396, 192 );
			this.m_bottomFilterStrip.TabIndex = 0;
			this.m_bottomFilterStrip.TopToolStripPanel.Controls.Add( this.m_bottomFilterToolStrip );
			// 
			// m_bottomFilterToolStrip
			// 
			this.m_bottomFilterToolStrip.BackColor = System.Drawing.SystemColors.Control;
			this.m_bottomFilterToolStrip.Dock = System.Windows.Forms.DockStyle.None;
			this.m_bottomFilterToolStrip.Items.AddRange( new ToolStripItem[] {
			this.toolStripLabel_FilterText,
			this.m_toolStripComboBoxMappingsFilterDisplay,
			this.toolStripLabel_Show,
			this.m_toolStripComboBoxMappingsFilterPlace,
			this.m_toolStripComboBoxMappingsSearchMethod,
			this.toolStripTextBox_SearchText,
			this.m_ToolStripButtonTogglePanelGrid} );
			this.m_bottomFilterToolStrip.AutoSize = false;
			this.m_bottomFilterToolStrip.Stretch = true;
			this.m_bottomFilterToolStrip.GripStyle = ToolStripGripStyle.Hidden;
			this.m_bottomFilterToolStrip.Location = new System.Drawing.Point( 0, 0 );
			this.m_bottomFilterToolStrip.Name = "m_bottomFilterToolStrip";
			this.m_bottomFilterToolStrip.Size =new System.Drawing.Size( 393, toolStripSize );
			this.m_bottomFilterToolStrip.Anchor = AnchorStyles.Left | AnchorStyles.Top | AnchorStyles.Right;
			this.m_bottomFilterToolStrip.TabIndex = 0;
			this.m_bottomFilterToolStrip.ImageScalingSize = toolSripImageScaleSize;
			// 
			// toolStripLabel_FilterText
			// 
			this.toolStripLabel_FilterText.Name = "toolStripLabel_FilterText";
			this.toolStripLabel_FilterText.Size = new System.Drawing.Size( 48, 22 );
			this.toolStripLabel_FilterText.Text = "Display:";
			// 
			// m_toolStripComboBoxMappingsFilterDisplay
			// 
			this.m_toolStripComboBoxMappingsFilterDisplay.AutoSize = false;
			this.m_toolStripComboBoxMappingsFilterDisplay.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.m_toolStripComboBoxMappingsFilterDisplay.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
			this.m_toolStripComboBoxMappingsFilterDisplay.Items.AddRange( new object[] {
			"All",
			"Mapped",
			"Ignored"} );
			this.m_toolStripComboBoxMappingsFilterDisplay.Name = "m_toolStripComboBoxMappingsFilterDisplay";
			this.m_toolStripComboBoxMappingsFilterDisplay.Size = new System.Drawing.Size( 75, 25 );
			this.m_toolStripComboBoxMappingsFilterDisplay.SelectedIndex = 0;
			this.m_toolStripComboBoxMappingsFilterDisplay.SelectedIndexChanged += new System.EventHandler(this.toolStripComboBox_FilterDisplay_SelectedIndexChanged);
			// 
			// toolStripLabel_Show
			// 
			this.toolStripLabel_Show.Name = "toolStripLabel_Show";
			this.toolStripLabel_Show.Size = new System.Drawing.Size( 36, 22 );
			this.toolStripLabel_Show.Text = "Place:";
			// 
			// m_toolStripComboBoxMappingsFilterPlace
			//
			this.m_toolStripComboBoxMappingsFilterPlace.AutoSize = false;
			this.m_toolStripComboBoxMappingsFilterPlace.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.m_toolStripComboBoxMappingsFilterPlace.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
			this.m_toolStripComboBoxMappingsFilterPlace.Items.AddRange( new object[] {
			"Both sides",
			"Left side",
			"Right side"} );
			this.m_toolStripComboBoxMappingsFilterPlace.Name = "m_toolStripComboBoxMappingsFilterPlace";
			this.m_toolStripComboBoxMappingsFilterPlace.Size = new System.Drawing.Size( 70, 25 );
			this.m_toolStripComboBoxMappingsFilterPlace.SelectedIndex = 0;
			this.m_toolStripComboBoxMappingsFilterPlace.SelectedIndexChanged += new System.EventHandler(this.toolStripComboBox_FilterPlace_SelectedIndexChanged);
			// 
			// m_toolStripComboBoxMappingsSearchMethod
			// 
			this.m_toolStripComboBoxMappingsSearchMethod.AutoSize = false;
			this.m_toolStripComboBoxMappingsSearchMethod.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.m_toolStripComboBoxMappingsSearchMethod.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
			this.m_toolStripComboBoxMappingsSearchMethod.Items.AddRange( new object[] {
			"Equals",
			"Begins",
			"Ends"} );
			this.m_toolStripComboBoxMappingsSearchMethod.Name = "m_toolStripComboBoxMappingsSearchMethod";
			this.m_toolStripComboBoxMappingsSearchMethod.Size = new System.Drawing.Size( 60, 25 );
			this.m_toolStripComboBoxMappingsSearchMethod.SelectedIndex = 0;
			this.m_toolStripComboBoxMappingsSearchMethod.SelectedIndexChanged += new System.EventHandler(this.toolStripComboBox_FilterMethod_SelectedIndexChanged);
			// 
			// toolStripTextBox_SearchText
			//
			this.toolStripTextBox_SearchText.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.toolStripTextBox_SearchText.Name = "toolStripTextBox_SearchText";
			this.toolStripTextBox_SearchText.Size = new System.Drawing.Size( 100, 23 );
			this.toolStripTextBox_SearchText.TextBox.TextChanged += new System.EventHandler(this.toolStripTextBox_SearchText_TextChanged);
			// 
			// m_ToolStripButtonTogglePanelGrid
			// 
			this.m_ToolStripButtonTogglePanelGrid.AutoSize = false;
			this.m_ToolStripButtonTogglePanelGrid.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
			this.m_ToolStripButtonTogglePanelGrid.Image = Res.DataFlowMappingControlResources.Expand;
            this.m_ToolStripButtonTogglePanelGrid.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.SizeToFit;
           
            this.m_ToolStripButtonTogglePanelGrid.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.m_ToolStripButtonTogglePanelGrid.Name = "m_ToolStripButtonTogglePanelGrid";
            this.m_ToolStripButtonTogglePanelGrid.Size = toolStripSizeNonIcon;
            this.m_ToolStripButtonTogglePanelGrid.AutoToolTip = false;
            this.m_ToolStripButtonTogglePanelGrid.ToolTipText = Res.DataFlowMappingControlResources.ExpandGrid;
            this.m_ToolStripButtonTogglePanelGrid.Click += new System.EventHandler(this.ButtonTogglePanelGrid_Click);
            // 
            // m_surface
            // 
            this.m_surface.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Inherit;
            this.m_surface.ConnectorStyle = MappingSurfaceControl.MappingConnectorStyle.Straight;
            this.m_surface.EdgeDirectednessStyle = MappingSurfaceControl.EdgeDirectedness.BackwardArrow;
            
            this.m_surface.IsConnectionSelectable = true;
			
			this.m_surface.Size = new System.Drawing.Size( 400, 171 );
			this.m_surface.Dock = System.Windows.Forms.DockStyle.Fill;
		
            this.m_surface.Name = "m_surface";
			this.m_surface.AccessibleName = "Mapping Surface";

            // 
            // m_gridPlaceholderPanel
            // 
            this.m_gridPlaceholderPanel.Name = "m_gridPlaceholderPanel";
            this.m_gridPlaceholderPanel.Size = new System.Drawing.Size(400, 165);
            this.m_gridPlaceholderPanel.Dock = System.Windows.Forms.DockStyle.Fill;
           
            // 
            // m_gridPopupMenu_DeleteSelectedMainGridRows
            // 
            this.m_gridPopupMenu_DeleteSelectedMainGridRows.Index = 0;
            this.m_gridPopupMenu_DeleteSelectedMainGridRows.Name = "m_gridPopupMenu_DeleteMainGridRow";

            this.m_gridPopupMenu_DeleteSelectedMainGridRows.Text = "&Delete Rows";
            // 
            // m_gridPopupMenu_SendToExpressionList
            // 
            this.m_gridPopupMenu_SendToExpressionList.Index = 1;
            this.m_gridPopupMenu_SendToExpressionList.Name = "m_gridPopupMenu_SendToExpressionList";
            this.m_gridPopupMenu_SendToExpressionList.Text = "Send To &Expression List";
            // 
            // m_gridPopupMenu_TestValueExpression
            // 
            this.m_gridPopupMenu_TestValueExpression.Index = 2;
            this.m_gridPopupMenu_TestValueExpression.Name = "m_gridPopupMenu_TestValueExpression";
            this.m_gridPopupMenu_TestValueExpression.Text = "T&est Expression";
           
            // 
            // m_gridPopupMenu_DeleteMainGridRow
            // 
            this.m_gridPopupMenu_DeleteMainGridRow.Index = 3;
            this.m_gridPopupMenu_DeleteMainGridRow.Name = "m_gridPopupMenu_DeleteMainGridRow";
            this.m_gridPopupMenu_DeleteMainGridRow.Text = "Clear rows service";
            this.m_gridPopupMenu_DeleteMainGridRow.Click += new System.EventHandler((object o, System.EventArgs e) => { this.DeleteSelectedMainGridRows(); }); ;
            // 
            // m_gridContextMenu
            // 
            this.m_gridContextMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] { this.m_gridPopupMenu_DeleteSelectedMainGridRows, this.m_gridPopupMenu_SendToExpressionList, this.m_gridPopupMenu_TestValueExpression, this.m_gridPopupMenu_DeleteMainGridRow }); 
			this.m_gridContextMenu.Name = "m_gridPopupMenu_ContextMenu";
            this.m_gridContextMenu.Popup += new System.EventHandler(this.m_Grid_ContextMenu_Popup);

            // 
            // DataFlowMappingControlContents
            // 
            this.Controls.Add( this.m_toolStripContainer );
			this.Name = "DataFlowMappingControlContents";
			this.Size = new System.Drawing.Size( 400, 425 );
			this.m_toolStripContainer.TopToolStripPanel.ResumeLayout( false );
			this.m_toolStripContainer.TopToolStripPanel.PerformLayout();
			this.m_toolStripContainer.ResumeLayout( false );
			this.m_toolStripContainer.PerformLayout();
			this.m_topToolStripPanel.ResumeLayout( false );
			this.m_splitContainer.Panel1.ResumeLayout( false );
			this.m_splitContainer.Panel2.ResumeLayout( false );
			( ( System.ComponentModel.ISupportInitialize )( this.m_splitContainer ) ).EndInit();
			this.m_splitContainer.ResumeLayout( false );
			this.m_filterTopToolStripPanel.TopToolStripPanel.ResumeLayout( false );
			this.m_filterTopToolStripPanel.TopToolStripPanel.PerformLayout();
			this.m_filterTopToolStripPanel.ResumeLayout( false );
			this.m_filterTopToolStripPanel.PerformLayout();
			this.m_topPanelLeft.ResumeLayout( false );
			this.m_topPanelLeft.PerformLayout();
			this.m_bottomFilterStrip.TopToolStripPanel.ResumeLayout( false );
			this.m_bottomFilterStrip.TopToolStripPanel.PerformLayout();
			this.m_bottomFilterStrip.ResumeLayout( false );
			this.m_bottomFilterStrip.PerformLayout();
			this.m_bottomFilterToolStrip.ResumeLayout( false );
			this.m_bottomFilterToolStrip.PerformLayout();
			this.m_topToolStripPanel.PerformLayout();
			this.ResumeLayout( false );
		}

		#endregion

		#region Private Fields

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.ToolStripContainer m_toolStripContainer;
		private ToolStripAnchored m_topToolStripPanel;
		private System.Windows.Forms.ToolStripButton m_ToolStripMapAllButton;
		private System.Windows.Forms.ToolStripButton m_ToolStripUnmapAllButton;
		/// <summary>
		/// Stays null unless allowRefresh was true.
		/// </summary>
		private System.Windows.Forms.ToolStripButton m_toolStripButtonRefresh;
		private System.Windows.Forms.ToolStripButton m_ToolStripEditButton;
		private System.Windows.Forms.ToolStripButton m_ToolStripButtonToggleFilters;
		private System.Windows.Forms.ToolStripButton m_toolStripButtonInfo;
		/// <summary>
		/// This and the next field stay null unless isBaseDestination was true.
		/// </summary>
		private System.Windows.Forms.ToolStripSeparator m_toolStripSeparatorSwitchInput;
		private ToolStripSpringComboBox m_toolStripComboBoxInputs;
		private System.Windows.Forms.SplitContainer m_splitContainer;
		private System.Windows.Forms.ToolStripContainer m_filterTopToolStripPanel;
		private ToolStripAnchored m_topPanelLeft;
		private System.Windows.Forms.ToolStripLabel toolStripLabel_FilterLeft;
		private ToolStripSpringTextBox toolStripTextBox_Left;
		private System.Windows.Forms.ToolStripLabel toolStripLabel_FilterRight;
		private ToolStripSpringTextBox toolStripTextBox_Right;
		private System.Windows.Forms.ToolStripButton m_ToolStripButtonTogglePanelSurface;
		private System.Windows.Forms.ToolStripContainer m_bottomFilterStrip;
		private ToolStripAnchored m_bottomFilterToolStrip;
		private System.Windows.Forms.ToolStripLabel toolStripLabel_FilterText;
		private System.Windows.Forms.ToolStripComboBox m_toolStripComboBoxMappingsFilterDisplay;
		private System.Windows.Forms.ToolStripLabel toolStripLabel_Show;
		private System.Windows.Forms.ToolStripComboBox m_toolStripComboBoxMappingsFilterPlace;
		private System.Windows.Forms.ToolStripComboBox m_toolStripComboBoxMappingsSearchMethod;
		private ToolStripSpringTextBox toolStripTextBox_SearchText;
		private System.Windows.Forms.ToolStripButton m_ToolStripButtonTogglePanelGrid;
		/// <summary>
		/// Created in _InitializeGrid, not InitializeComponent, and hosted inside
		/// m_gridPlaceholderPanel.
		/// </summary>
		private DataFlowComponentGrid m_Grid;
		private DataFlowMappingSurface m_surface;
		private System.Windows.Forms.Panel m_gridPlaceholderPanel;
		private System.Windows.Forms.ContextMenu m_gridContextMenu;
		private System.Windows.Forms.MenuItem m_gridPopupMenu_DeleteSelectedMainGridRows;
		private System.Windows.Forms.MenuItem m_gridPopupMenu_SendToExpressionList;
		private System.Windows.Forms.MenuItem m_gridPopupMenu_TestValueExpression;
		/// <summary>
		/// The only context menu item with a Click handler; it calls DeleteSelectedMainGridRows.
		/// </summary>
		private System.Windows.Forms.MenuItem m_gridPopupMenu_DeleteMainGridRow;
        #endregion
    }
}
