/*
 * Abstract Windows Forms page for a data flow component editor. It stacks a mapping surface above
 * a column grid in a horizontal split container, with a main toolbar on top and a filter toolbar
 * over each half. Filter edits, the info button and the choice of input are passed to derived
 * pages through abstract hooks and the LoadData override. The constructor first stores the two
 * flags, then builds the controls that match those flags, then creates the grid. The m_loading and
 * m_changingInput flags keep filling the input combo and reloading after a new input is picked
 * from retriggering each other.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Res = WelreRio.SqlServer.SSIS.Res;
using Microsoft.DataTransformationServices.DataFlowUI;
using Microsoft.SqlServer.Management.UI.Grid;
using Microsoft.DataWarehouse.Data;
using Microsoft.DataWarehouse.Tasks;
using Microsoft.DataWarehouse.Design;
using Microsoft.DataTransformationServices.Design;
using Microsoft.SqlServer.Dts.Pipeline;

namespace WelreRio.SqlServer.SSIS
{
    public abstract class DataFlowMappingControlContents : DataFlowComponentPage
    {
        /// <summary>
        /// Raised by the refresh button before LoadData runs, so subscribers can update their state
        /// before the page reloads. The button exists only when the page was built with
        /// allowRefresh, so without it this event is never raised.
        /// </summary>
        public event EventHandler RefreshMappings;

        /// <summary>
        /// Read-only protected accessors that let derived pages reach the grid, surface and toolbar
        /// items this class builds. They hand out the same instances that the handlers below use,
        /// so changes made through them also show in this class's behaviour.
        /// </summary>
        protected DataFlowComponentGrid MainGrid { get { return m_mainGrid; } }
        protected DataFlowMappingSurface MappingSurface { get { return m_mappingSurface; } }
        protected ToolStripButton MapAllButton { get { return m_mapAllButton; } }
        protected ToolStripButton UnmapAllButton { get { return m_unmapAllButton; } }
        protected ToolStripButton EditButton { get { return m_editButton; } }
        protected ToolStripTextBox TextBoxFilterLeft { get { return m_toolStripTextBoxFilterLeft; } }
        protected ToolStripTextBox TextBoxFilterRight { get { return m_toolStripTextBoxFilterRight; } }
        protected ToolStripButton ToolStripInfoButton { get { return m_toolStripInfoButton; } }
        /// <summary>
        /// Returns null when m_isBaseDestination is false, because _InitComponent creates the
        /// inputs combo only for that case.
        /// </summary>
        protected ToolStripComboBox ToolStripInputsComboBox { get { return m_toolStripComboBoxInputs; } }

        /// <summary>
        /// The derived page must implement this. Nothing in this class calls it, so the meaning of
        /// its integer result is set by the derived page.
        /// </summary>
        protected abstract int _RefreshData();

        /// <summary>
        /// Filter hooks. The toolbar change handlers call them with the current text box text, or
        /// with the combo's SelectedIndex cast to the matching enum. Resetting the filters in
        /// _HandleShowHideFilters also reaches them when a value actually changes.
        /// </summary>
        protected abstract void _LeftFilterTextChanged(string text);
        protected abstract void _RightFilterTextChanged(string text);
        protected abstract void _DisplayFilterChanged(DisplayMappings displayMappings);
        protected abstract void _ColumnsPlaceFilterChanged(FilterMappings filterMappings);
        protected abstract void _ColumnsSearchMethodChanged(MappingsSearchMethod mappingsSearchMethod);
        protected abstract void _BottomFilterTextChanged(string text);
        /// <summary>
        /// Called from the info button's Click handler.
        /// </summary>
        protected abstract void _ShowInfo();

        /// <summary>
        /// Set from the constructor before _InitComponent runs. When false, the refresh button is
        /// never created or added.
        /// </summary>
        protected bool m_allowRefresh;
        /// <summary>
        /// Decides whether the input separator and the inputs combo exist, whether the surface is
        /// placed in the layout during construction, and which background colour the main toolbar
        /// gets. InputIndex and LoadData also check it before touching the combo.
        /// </summary>
        protected bool m_isBaseDestination;
        /// <summary>
        /// True while LoadData fills the inputs combo, so that the SelectedIndexChanged raised by
        /// setting index 0 does not start a second LoadData.
        /// </summary>
        protected bool m_loading;
        /// <summary>
        /// True while a reload started by the user picking an input is running. In that state the
        /// base LoadData skips clearing and refilling the combo, so the selection the user just
        /// made is kept.
        /// </summary>
        protected bool m_changingInput;

        private IContainer _components;
        private ToolStripContainer m_toolStripContainer;
        private ToolStripAnchored m_toolStripMappingsAnchored;
        private ToolStripButton m_mapAllButton;
        private ToolStripButton m_unmapAllButton;
        private ToolStripButton m_toolStripRefreshButton;
        private ToolStripButton m_editButton;
        private ToolStripButton m_toolStripButtonHideFilters;
        private ToolStripButton m_toolStripInfoButton;
        private ToolStripSeparator m_toolStripSeparator1;
        private ToolStripSpringComboBox m_toolStripComboBoxInputs;
        private SplitContainer m_containerSplit;
        private ToolStripContainer m_toolStripContainerBottom;
        private ToolStripAnchored m_toolStripFiltersLeft;
        private ToolStripLabel m_toolStripLabelLeft;
        private ToolStripSpringTextBox m_toolStripTextBoxFilterLeft;
        private ToolStripLabel m_toolStripLabelRight;
        private ToolStripSpringTextBox m_toolStripTextBoxFilterRight;
        private ToolStripButton m_showHideSurface;
        private ToolStripContainer m_toolStripContainerBottomPanel;
        private ToolStripAnchored m_toolStripFiltersRight;
        private ToolStripLabel m_toolStripLabelColumns;
        private ToolStripComboBox m_toolStripComboBoxDisplayMappings;
        private ToolStripLabel m_toolStripLabelDisplay;
        private ToolStripComboBox m_toolStripComboBoxColumnsPlace;
        private ToolStripComboBox m_toolStripComboBoxColumnsSearchMethod;
        private ToolStripSpringTextBox m_toolStripTextBoxBottomFilter;
        private ToolStripButton m_showHideGrid;
        private DataFlowComponentGrid m_mainGrid;
        private DataFlowMappingSurface m_mappingSurface;
        private Panel m_gridSurfacePanel;
        private ContextMenu m_contextMenu;
        private MenuItem m_cm_cut;
        private MenuItem m_cm_copy;
        private MenuItem m_cm_paste;
        private MenuItem m_cm_delete;

        /// <summary>
        /// The flags must be assigned before _InitComponent because it reads them to decide which
        /// controls to create. _InitGrid must run after it because it reads m_gridSurfacePanel and
        /// m_contextMenu, which _InitComponent creates.
        /// </summary>
        public DataFlowMappingControlContents(bool allowRefresh, bool isBaseDestination)
        {
            m_allowRefresh = allowRefresh;
            m_isBaseDestination = isBaseDestination;

            _InitComponent();
            _InitGrid();
        }

        /// <summary>
        /// When m_isBaseDestination is false this is always 0. Otherwise it is the combo's
        /// SelectedIndex, which is -1 when LoadData found no inputs and so selected nothing.
        /// </summary>
        public int InputIndex
        {
            get { return (m_isBaseDestination ? m_toolStripComboBoxInputs.SelectedIndex : 0); }
        }

        /// <summary>
        /// When m_isBaseDestination is true, _InitComponent has already put the surface into the
        /// bottom container, so its Parent is set and nothing happens here. In the other case this
        /// adds it once, and calling it again does nothing.
        /// </summary>
        public void DoInitialize()
        {
            if (m_mappingSurface.Parent == null)
            {
                m_toolStripContainerBottom.ContentPanel.Controls.Add(m_mappingSurface);
            }
        }

        /// <summary>
        /// Focuses the grid, then moves focus to a control named tableLayoutPanelWrapper in the
        /// grandparent container. The page must therefore sit two levels below a container holding
        /// a control by that name, or the lookup yields null and the call throws.
        /// </summary>
        public void FocusGrid()
        {
            MainGrid.Focus();
            this.Parent.Parent.Controls["tableLayoutPanelWrapper"].Focus();
        }

        /// <summary>
        /// Only the input selector is handled here. When m_isBaseDestination is false, or when the
        /// reload came from picking a new input, this body does nothing.
        /// </summary>
        protected override void LoadData()
        {
            if (m_isBaseDestination && !m_changingInput)
            {
                // Set before the combo is touched, because clearing it and selecting index 0 raise
                // SelectedIndexChanged. The handler ignores the event while this flag is set.
                m_loading = true;

                m_toolStripComboBoxInputs.Items.Clear();
                m_toolStripComboBoxInputs.Text = String.Empty;

                DataFlowObject[] dataFlowObjects = LoadInputs();
                foreach (DataFlowObject dataFlowObject in dataFlowObjects)
                {
                    m_toolStripComboBoxInputs.Items.Add(dataFlowObject.Name);
                }

                // With one input the combo is filled and selected but disabled, since there is
                // nothing to switch to. With zero inputs it is disabled and left with no
                // selection, so InputIndex returns -1.
                this.m_toolStripComboBoxInputs.Enabled = (dataFlowObjects.Length > 1);
                if (dataFlowObjects.Length != 0)
                {
                    this.m_toolStripComboBoxInputs.SelectedIndex = 0;
                }

                m_loading = false;
            }
        }

        /// <summary>
        /// Creates the grid between BeginInit and EndInit so its settings are applied as a batch.
        /// It is added to m_gridSurfacePanel before EndInit.
        /// </summary>
        private void _InitGrid()
        {
            m_mainGrid = new DataFlowComponentGrid();
            this.m_mainGrid.BeginInit();

            // Anchor, location, size and tab index are copied from the host panel. With Dock set
            // to Fill, the docking decides the final bounds once the grid is added to the panel.
            this.m_mainGrid.Anchor = m_gridSurfacePanel.Anchor;
            this.m_mainGrid.AccessibleName = "mainGrid";
            this.m_mainGrid.AllowDrop = true;
            this.m_mainGrid.Dock = DockStyle.Fill;
            this.m_mainGrid.BackColor = SystemColors.Window;
            this.m_mainGrid.Location = m_gridSurfacePanel.Location;
            this.m_mainGrid.Name = "MainGrid";
            this.m_mainGrid.Size = m_gridSurfacePanel.ClientSize;
            this.m_mainGrid.TabIndex = m_gridSurfacePanel.TabIndex;

            // Single-cell selection. GetSelectedRowsSorted in DeleteSelectedMainGridRows reads the
            // rows of that selection.
            this.m_mainGrid.SelectionType = GridSelectionType.SingleCell;
            // Shares the context menu built in _InitComponent, so its Delete item and the Delete
            // key both end in DeleteSelectedMainGridRows.
            this.m_mainGrid.ContextMenu = m_contextMenu;

            this.m_mainGrid.Visible = true;

            this.m_mainGrid.KeyPressedOnCell += new KeyPressedOnCellEventHandler(this.contentMainGrid_KeyPressedOnCell);

            m_gridSurfacePanel.Controls.Add(m_mainGrid);
            this.m_mainGrid.EndInit();
        }

        /// <summary>
        /// Setting Size inside _InitComponent raises a resize before _InitGrid has created the
        /// grid, so the null check returns early in that case instead of throwing.
        /// </summary>
        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            if (this.m_mainGrid == null) return;

            // The grid is resized and the surface's tables are laid out again each time the page
            // size changes.
            this.m_mainGrid.ResizeGrid();
            this.m_mappingSurface.LayoutTables();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Lays out the surface tables once the page is loaded and sized. Any earlier layout in
            // _InitComponent ran against the design-time sizes.
            this.m_mappingSurface.LayoutTables();
        }

        /// <summary>
        /// Any cell edit in progress is stopped first, so that no editor is left attached to a row
        /// that is about to be removed.
        /// </summary>
        protected virtual void DeleteSelectedMainGridRows()
        {
            m_mainGrid.StopCellEdit(true);

            int[] rowIndexes = this.m_mainGrid.GetSelectedRowsSorted();
            // Runs from the highest index down, so each deletion does not shift the rows still
            // waiting to be deleted. With rows 2 and 5 selected, 5 is removed first, and 2 still
            // points to the same row.
            for (int ii = rowIndexes.Length - 1; ii >= 0; ii--)
            {
                // When the grid keeps a blank last row, that row is skipped even if it is
                // selected. For example, with RowsNumber 6 and LastRowBlank true, index 5 is left
                // in place.
                if (!this.m_mainGrid.LastRowBlank || rowIndexes[ii] != this.m_mainGrid.RowsNumber - 1)
                {
                    this.DeleteMainGridRow(rowIndexes[ii]);
                }
            }
            if (rowIndexes.Length == 0)
            {
                return;
            }
            // After deleting, the selection moves to the first row that was selected if that index
            // still exists, and otherwise to the new last row. With 10 rows and rows 8 and 9
            // selected, 8 rows remain, 8 is not below 8, so row 7 is selected.
            if (rowIndexes[0] < this.MainGrid.RowsNumber)
            {
                this.MainGrid.SelectRow(rowIndexes[0]);
                return;
            }
            // If every row was removed there is nothing to select, so the method stops here.
            if (this.MainGrid.RowsNumber <= 0)
            {
                return;
            }
            this.MainGrid.SelectRow(this.MainGrid.RowsNumber - 1);
            return;
        }

        /// <summary>
        /// Indexes that are negative or at or past RowsNumber are ignored without error. Derived
        /// pages may override this to run extra work around the deletion.
        /// </summary>
        protected virtual void DeleteMainGridRow(int rowIndex)
        {
            if (rowIndex < 0 ||
                rowIndex >= this.m_mainGrid.RowsNumber)
            {
                return;
            }

            m_mainGrid.DeleteGridRow(rowIndex);
        }

        /// <summary>
        /// Protected so derived pages can attach it to their grid columns. It only passes the
        /// tooltip request on to TooltipDataNeeded.
        /// </summary>
        protected void gridColumn_GridColumnTooltipDataNeeded(object sender, GridColumnTooltipDataNeededEventArgs args)
        {
            this.TooltipDataNeeded(args);
        }

        /// <summary>
        /// Sets a fixed tooltip text only for columns whose DataFlowColumn.Tag is non-null. For
        /// other columns the arguments are left as they came in.
        /// </summary>
        protected void gridHyperlinkColumn_GridColumnTooltipDataNeeded(
            object sender, GridColumnTooltipDataNeededEventArgs args)
        {
            if (args.DataFlowColumn.Tag != null)
            {
                args.TooltipText = "http://www.microsoft.com";
            }
        }

        #region Context Menu Handlers.

        /// <summary>
        /// Runs each time the menu opens. It disables Cut, Copy and Paste every time and leaves the
        /// Delete item's state unchanged, so Delete is the only action this menu can carry out.
        /// </summary>
        private void m_contextMenu_Popup(object sender, EventArgs e)
        {
            m_cm_cut.Enabled = false;
            m_cm_copy.Enabled = false;
            m_cm_paste.Enabled = false;

        }

        private void m_cm_delete_Click(object sender, EventArgs e)
        {
            this.DeleteSelectedMainGridRows();
        }

        #endregion

        #region Control Event Handlers.
        /// <summary>
        /// Only the Delete key is acted on. Every other key returns at once, so the grid's normal
        /// key handling is unaffected.
        /// </summary>
        private void contentMainGrid_KeyPressedOnCell(object sender,
                                                      KeyPressedOnCellEventArgs e)
        {
            if (e.Key != Keys.Delete)
            {
                return;
            }

            this.DeleteSelectedMainGridRows();
        }

        // Show/Hide Surface pressed.
        private void toolStripButtonShowHideLeft_Click(object sender, EventArgs e)
        {
            // Panel2 is the lower half holding the grid container. Collapsing it gives the surface
            // in Panel1 the full height. The icon and tooltip are swapped to match the new state.
            if (m_containerSplit.Panel2Collapsed)
            {
                m_containerSplit.Panel2Collapsed = false;
                m_showHideSurface.Image = Res.DataFlowMappingControlResources.Expand;
                m_showHideSurface.ToolTipText = Res.DataFlowMappingControlResources.ExpandSurface;
            }
            else
            {
                m_containerSplit.Panel2Collapsed = true;
                m_showHideSurface.Image = Res.DataFlowMappingControlResources.Collapse;
                m_showHideSurface.ToolTipText = Res.DataFlowMappingControlResources.CollapseSurface;
            }

            // The surface's area changes in both branches, so its tables are laid out again. The
            // tooltip is redrawn afterwards so the new text shows without moving the mouse away.
            m_mappingSurface.LayoutTables();

            (m_showHideSurface.Owner as ToolStripAnchored).RedrawTooltip(m_showHideSurface);
        }

        private void toolStripButtonShowHideGrid_Click(object sender, EventArgs e)
        {
            // Panel1 is the upper half holding the surface. Collapsing it gives the grid the full
            // height.
            if (m_containerSplit.Panel1Collapsed)
            {
                m_containerSplit.Panel1Collapsed = false;
                m_showHideGrid.Image = Res.DataFlowMappingControlResources.Expand;
                m_showHideGrid.ToolTipText = Res.DataFlowMappingControlResources.ExpandGrid;

                // The surface is laid out again only when it becomes visible. While Panel1 is
                // collapsed there is nothing to lay out.
                m_mappingSurface.LayoutTables();
            }
            else
            {
                m_containerSplit.Panel1Collapsed = true;
                m_showHideGrid.Image = Res.DataFlowMappingControlResources.Collapse;
                m_showHideGrid.ToolTipText = Res.DataFlowMappingControlResources.CollapseGrid;
            }
        }

        /// <summary>
        /// Subscribers to RefreshMappings run first, then LoadData reloads the inputs. This handler
        /// is attached only when m_allowRefresh is true.
        /// </summary>
        private void toolStripButtonRefresh_Click(object sender, EventArgs e)
        {
            if (null != this.RefreshMappings)
            {
                this.RefreshMappings(this, e);
            }

            LoadData();
        }

        /// <summary>
        /// Passes the whole current text on every keystroke. An empty string reaches the hook when
        /// the box is cleared.
        /// </summary>
        private void m_toolStripTextBoxFilterLeft_TextChanged(object sender, EventArgs e)
        {
            _LeftFilterTextChanged(m_toolStripTextBoxFilterLeft.Text);
        }

        private void m_toolStripTextBoxFilterRight_TextChanged(object sender, EventArgs e)
        {
            _RightFilterTextChanged(m_toolStripTextBoxFilterRight.Text);
        }

        /// <summary>
        /// The index is cast straight to the enum, so the enum values must follow the item order
        /// added in _InitComponent: 0 all, 1 mapped, 2 unmapped.
        /// </summary>
        private void m_toolStripComboBoxDisplayMappings_SelectedIndexChanged(object sender, EventArgs e)
        {
            _DisplayFilterChanged((DisplayMappings)m_toolStripComboBoxDisplayMappings.SelectedIndex);
        }

        private void m_toolStripComboBoxColumnsPlace_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Items are added in the order columns, left, right, so index 0 through 2 must match
            // the FilterMappings values in that order.
            _ColumnsPlaceFilterChanged((FilterMappings)m_toolStripComboBoxColumnsPlace.SelectedIndex);
        }

        private void m_toolStripComboBoxColumnsSearchMethod_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Items are added in the order contains, starts with, ends with. The cast depends on
            // MappingsSearchMethod following the same order.
            _ColumnsSearchMethodChanged((MappingsSearchMethod)m_toolStripComboBoxColumnsSearchMethod.SelectedIndex);
        }
        #endregion

        /// <summary>
        /// The top tool strip panels of both halves are shown and hidden together, using the bottom
        /// container's visibility as the current state.
        /// </summary>
        private void _HandleShowHideFilters()
        {
            if (m_toolStripContainerBottom.TopToolStripPanelVisible)
            {
                _HideToolStrips();
                // Hiding also resets every filter to its default. Each value that actually changes
                // raises its change handler, so the derived hooks see unfiltered settings while
                // the bars are hidden.
                m_toolStripTextBoxFilterLeft.Text = string.Empty;
                m_toolStripTextBoxFilterRight.Text = string.Empty;
                m_toolStripComboBoxDisplayMappings.SelectedIndex = 0;
                m_toolStripComboBoxColumnsPlace.SelectedIndex = 0;
                m_toolStripComboBoxColumnsSearchMethod.SelectedIndex = 0;
                m_toolStripTextBoxBottomFilter.Text = string.Empty;

            }
            else
            {
                // Showing restores the bars as they are, with the defaults left in place by the
                // last hide.
                m_toolStripContainerBottom.TopToolStripPanelVisible = true;
                m_toolStripContainerBottomPanel.TopToolStripPanelVisible = true;

                m_toolStripButtonHideFilters.ToolTipText = Res.DataFlowMappingControlResources.HideFiltersText;
                m_toolStripButtonHideFilters.Image = Res.DataFlowMappingControlResources.HideFilters;
            }

            (m_toolStripButtonHideFilters.Owner as ToolStripAnchored).RedrawTooltip(m_showHideSurface);

            // The filter bar over the surface changes the surface's height in both branches, so
            // its tables are laid out again.
            m_mappingSurface.LayoutTables();

        }

        /// <summary>
        /// Hides both filter bars and updates the button without touching the filter values. This
        /// lets derived pages collapse the bars while keeping their current filters.
        /// </summary>
        protected void _HideToolStrips()
        {
            m_toolStripContainerBottom.TopToolStripPanelVisible = false;
            m_toolStripContainerBottomPanel.TopToolStripPanelVisible = false;

            m_toolStripButtonHideFilters.ToolTipText = Res.DataFlowMappingControlResources.ShowFiltersText;
            m_toolStripButtonHideFilters.Image = Res.DataFlowMappingControlResources.ShowFilters;
        }

        /// <summary>
        /// The standard WinForms dispose pattern. The component container is disposed only on an
        /// explicit dispose, then the base class releases the controls.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (_components != null))
            {
                _components.Dispose();
            }
            base.Dispose(disposing);
        }

        private void _InitComponent()
        {
            // A temporary Form is created only to read the display scale. At scale 1 the default
            // pixel sizes below are kept.
            float factor = HighDpiHelper.GetDpiScale(new Form());
            int iconPadding = 32;
            Size iconSize = new Size(32, 29);
            Size iconMapSize = new Size(26, 22);

            // Each size is scaled and rounded up. At factor 1.5: padding 48, icons 48x44 (43.5
            // rounded up), map images 39x33. At factor 1.25: padding 40, icons 40x37, map images
            // 33x28.
            if (!HighDpiHelper.CloseToOne(factor))
            {
                iconPadding = (int)Math.Ceiling(32.0F * factor);
                iconSize = new Size((int)Math.Ceiling(32.0F * factor), (int)Math.Ceiling(29.0F * factor));
                iconMapSize = new Size((int)Math.Ceiling(26.0F * factor), (int)Math.Ceiling(22.0F * factor));
            }

            this.m_containerSplit = new System.Windows.Forms.SplitContainer();
            this.m_toolStripContainer = new System.Windows.Forms.ToolStripContainer();
            this.m_toolStripMappingsAnchored = new WelreRio.SqlServer.SSIS.ToolStripAnchored();
            this.m_mapAllButton = new System.Windows.Forms.ToolStripButton();
            this.m_unmapAllButton = new System.Windows.Forms.ToolStripButton();
            this.m_editButton = new System.Windows.Forms.ToolStripButton();
            this.m_toolStripButtonHideFilters = new System.Windows.Forms.ToolStripButton();
            this.m_toolStripInfoButton = new System.Windows.Forms.ToolStripButton();
            // The refresh button, separator and inputs combo are created only when their flag is
            // set. Every later use in this class checks the same flag, so the null fields are
            // never touched.
            if (m_allowRefresh)
                this.m_toolStripRefreshButton = new System.Windows.Forms.ToolStripButton();
            if (m_isBaseDestination)
            {
                this.m_toolStripSeparator1 = new System.Windows.Forms.ToolStripSeparator();
                this.m_toolStripComboBoxInputs = new WelreRio.SqlServer.SSIS.ToolStripSpringComboBox();
            }
            this.m_toolStripContainerBottom = new System.Windows.Forms.ToolStripContainer();
            this.m_toolStripFiltersLeft = new WelreRio.SqlServer.SSIS.ToolStripAnchored();
            this.m_toolStripLabelLeft = new System.Windows.Forms.ToolStripLabel();
            this.m_toolStripTextBoxFilterLeft = new WelreRio.SqlServer.SSIS.ToolStripSpringTextBox();
            this.m_toolStripLabelRight = new System.Windows.Forms.ToolStripLabel();
            this.m_toolStripTextBoxFilterRight = new WelreRio.SqlServer.SSIS.ToolStripSpringTextBox();
            this.m_showHideSurface = new System.Windows.Forms.ToolStripButton();
            this.m_toolStripContainerBottomPanel = new System.Windows.Forms.ToolStripContainer();
            this.m_toolStripFiltersRight = new WelreRio.SqlServer.SSIS.ToolStripAnchored();
            this.m_toolStripLabelColumns = new System.Windows.Forms.ToolStripLabel();
            this.m_toolStripComboBoxDisplayMappings = new System.Windows.Forms.ToolStripComboBox();
            this.m_toolStripLabelDisplay = new System.Windows.Forms.ToolStripLabel();
            this.m_toolStripComboBoxColumnsPlace = new System.Windows.Forms.ToolStripComboBox();
            this.m_toolStripComboBoxColumnsSearchMethod = new System.Windows.Forms.ToolStripComboBox();
            this.m_toolStripTextBoxBottomFilter = new WelreRio.SqlServer.SSIS.ToolStripSpringTextBox();
            this.m_showHideGrid = new System.Windows.Forms.ToolStripButton();
            this.m_mappingSurface = new Microsoft.DataTransformationServices.DataFlowUI.DataFlowMappingSurface();
            this.m_gridSurfacePanel = new System.Windows.Forms.Panel();
            this.m_cm_cut = new System.Windows.Forms.MenuItem();
            this.m_cm_copy = new System.Windows.Forms.MenuItem();
            this.m_cm_paste = new System.Windows.Forms.MenuItem();
            this.m_cm_delete = new System.Windows.Forms.MenuItem();
            this.m_contextMenu = new System.Windows.Forms.ContextMenu();
            // Layout is suspended on every container before it is configured, and resumed in
            // matching order at the end. This keeps the controls from laying out again after each
            // property change.
            this.m_toolStripContainer.TopToolStripPanel.SuspendLayout();
            this.m_toolStripContainer.SuspendLayout();
            this.m_toolStripMappingsAnchored.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.m_containerSplit)).BeginInit();
            this.m_containerSplit.Panel1.SuspendLayout();
            this.m_containerSplit.Panel2.SuspendLayout();
            this.m_containerSplit.SuspendLayout();
            this.m_toolStripContainerBottom.TopToolStripPanel.SuspendLayout();
            this.m_toolStripContainerBottom.SuspendLayout();
            this.m_toolStripFiltersLeft.SuspendLayout();
            this.m_toolStripContainerBottomPanel.TopToolStripPanel.SuspendLayout();
            this.m_toolStripContainerBottomPanel.SuspendLayout();
            this.m_toolStripFiltersRight.SuspendLayout();
            this.SuspendLayout();
            // 
            // splitContainer
            // 
            this.m_containerSplit.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_containerSplit.Location = new System.Drawing.Point(0, 0);
            this.m_containerSplit.Name = "surfaceSplitContainer";
            // Horizontal orientation stacks the panels: Panel1 on top gets the surface container,
            // Panel2 below gets the grid container.
            this.m_containerSplit.Orientation = System.Windows.Forms.Orientation.Horizontal;
            this.m_containerSplit.TabStop = false;
            // 
            // splitContainer.Panel1
            // 
            this.m_containerSplit.Panel1.Controls.Add(this.m_toolStripContainerBottom);
            // 
            // splitContainer.Panel2
            // 
            this.m_containerSplit.Panel2.Controls.Add(this.m_toolStripContainerBottomPanel);
            this.m_containerSplit.Size = new System.Drawing.Size(400, 400);
            this.m_containerSplit.SplitterDistance = 200;
            this.m_containerSplit.BackColor = SystemColors.Control;
            this.m_containerSplit.BorderStyle = BorderStyle.Fixed3D;
            this.m_containerSplit.TabIndex = 1;
            // 
            // toolStripContainer
            // 
            this.m_toolStripContainer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_toolStripContainer.Location = new System.Drawing.Point(0, 0);
            this.m_toolStripContainer.Name = "mapAndGridAlignmentToolStripContainer";
            this.m_toolStripContainer.Size = new System.Drawing.Size(400, 425);
            this.m_toolStripContainer.TabIndex = 0;
            // 
            // toolStripContainer.ContentPanel
            // 
            this.m_toolStripContainer.ContentPanel.Controls.Add(this.m_containerSplit);
            this.m_toolStripContainer.ContentPanel.Size = new System.Drawing.Size(400, 400);
            // 
            // toolStripContainer.TopToolStripPanel
            // 
            this.m_toolStripContainer.TopToolStripPanel.Controls.Add(this.m_toolStripMappingsAnchored);

            // The main toolbar is filled in the order Map All, Unmap All, the optional Refresh,
            // Edit, Show/Hide Filters, Info, then the optional separator and inputs combo. Its
            // height comes from the scaled iconPadding.
            this.m_toolStripMappingsAnchored.Dock = System.Windows.Forms.DockStyle.None;
            this.m_toolStripMappingsAnchored.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_mapAllButton,
            this.m_unmapAllButton});
            if (m_allowRefresh)
                this.m_toolStripMappingsAnchored.Items.Add(this.m_toolStripRefreshButton);
            this.m_toolStripMappingsAnchored.Items.Add(this.m_editButton);
            this.m_toolStripMappingsAnchored.Items.Add(this.m_toolStripButtonHideFilters);
            this.m_toolStripMappingsAnchored.Items.Add(this.m_toolStripInfoButton);
            if (m_isBaseDestination)
            {
                this.m_toolStripMappingsAnchored.Items.Add(this.m_toolStripSeparator1);
                this.m_toolStripMappingsAnchored.Items.Add(this.m_toolStripComboBoxInputs);
            }
            this.m_toolStripMappingsAnchored.AutoSize = false;
            // The background colour depends on m_isBaseDestination: Control when it is true,
            // Window otherwise.
            this.m_toolStripMappingsAnchored.BackColor = m_isBaseDestination ? SystemColors.Control : SystemColors.Window;
            this.m_toolStripMappingsAnchored.Stretch = true;
            this.m_toolStripMappingsAnchored.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.m_toolStripMappingsAnchored.Location = new System.Drawing.Point(0, 0);
            this.m_toolStripMappingsAnchored.Name = "toolStripMappingsAnchored";
            this.m_toolStripMappingsAnchored.Size = new System.Drawing.Size(276, iconPadding);
            this.m_toolStripMappingsAnchored.TabIndex = 0;
            this.m_toolStripMappingsAnchored.ImageScalingSize = iconMapSize;
            this.m_toolStripMappingsAnchored.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            // 
            // mapAllButton
            // 
            this.m_mapAllButton.AutoSize = false;
            this.m_mapAllButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_mapAllButton.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.SizeToFit;
            this.m_mapAllButton.Image = Res.DataFlowMappingControlResources.MapAll;
            this.m_mapAllButton.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.m_mapAllButton.Name = "m_mapAllButton";
            this.m_mapAllButton.Size = iconSize;
            this.m_mapAllButton.Text = "Map All";
            // 
            // unMapAllButton
            // 
            this.m_unmapAllButton.AutoSize = false;
            this.m_unmapAllButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_unmapAllButton.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.SizeToFit;
            this.m_unmapAllButton.Image = Res.DataFlowMappingControlResources.UnmapAll;
            this.m_unmapAllButton.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.m_unmapAllButton.Name = "m_unmapAllButton";
            this.m_unmapAllButton.Size = iconSize;
            this.m_unmapAllButton.Text = "Unmap All";
            // 
            // toolStripRefreshButton
            // 
            if (m_allowRefresh)
            {
                this.m_toolStripRefreshButton.AutoSize = false;
                this.m_toolStripRefreshButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
                this.m_toolStripRefreshButton.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.SizeToFit;
                this.m_toolStripRefreshButton.Image = Res.DataFlowMappingControlResources.Refresh;
                this.m_toolStripRefreshButton.ImageTransparentColor = System.Drawing.Color.Transparent;
                this.m_toolStripRefreshButton.Name = "m_toolStripRefreshButton";
                this.m_toolStripRefreshButton.Size = iconSize;
                this.m_toolStripRefreshButton.Text = Res.DataFlowMappingControlResources.RefreshButton;
                this.m_toolStripRefreshButton.Click += new System.EventHandler(this.toolStripButtonRefresh_Click);
            }
            // 
            // editButton
            // 
            this.m_editButton.AutoSize = false;
            this.m_editButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_editButton.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.SizeToFit;
            this.m_editButton.Image = Res.DataFlowMappingControlResources.Edit;
            this.m_editButton.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.m_editButton.Name = "m_editButton";
            this.m_editButton.Size = iconSize;
            this.m_editButton.Text = "Edit";
            // 
            // toolStripButtonShowHideSurface
            // 
            this.m_toolStripButtonHideFilters.AutoSize = false;
            this.m_toolStripButtonHideFilters.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_toolStripButtonHideFilters.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.SizeToFit;
            this.m_toolStripButtonHideFilters.Image = Res.DataFlowMappingControlResources.HideFilters;
            this.m_toolStripButtonHideFilters.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.m_toolStripButtonHideFilters.Name = "m_toolStripButtonHideFilters";
            this.m_toolStripButtonHideFilters.Size = iconSize;
            this.m_toolStripButtonHideFilters.ToolTipText = Res.DataFlowMappingControlResources.HideFiltersText;
            this.m_toolStripButtonHideFilters.AutoToolTip = false;
            // Clicking this button toggles both filter bars and their reset through
            // _HandleShowHideFilters.
            this.m_toolStripButtonHideFilters.Click += new System.EventHandler(delegate(object sender, EventArgs e)
            {
                _HandleShowHideFilters();
            });
            // 
            // m_toolStriptInfoButton
            // 
            this.m_toolStripInfoButton.AutoSize = false;
            this.m_toolStripInfoButton.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_toolStripInfoButton.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.SizeToFit;
            this.m_toolStripInfoButton.Image = Res.DataFlowMappingControlResources.Info;
            this.m_toolStripInfoButton.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.m_toolStripInfoButton.Name = "m_toolStripInfoButton";
            this.m_toolStripInfoButton.Size = iconSize;
            // The initial tooltip is the info format string filled with two zero counts.
            // AutoToolTip is off so that this text is used instead of the item's Text.
            this.m_toolStripInfoButton.ToolTipText = String.Format(Res.DataFlowMappingControlResources.InfoColumns_2P, 0, 0);
            this.m_toolStripInfoButton.AutoToolTip = false;
            this.m_toolStripInfoButton.Click += new System.EventHandler(delegate(object sender, EventArgs e)
            {
                _ShowInfo();
            });
            // 
            // toolStripSeparator1
            // 
            if (m_isBaseDestination)
            {
                this.m_toolStripSeparator1.Name = "toolStripSeparator1";
                this.m_toolStripSeparator1.Size = new System.Drawing.Size(6, 25);
            }
            // 
            // toolStripComboBoxInputs
            // 
            if (m_isBaseDestination)
            {
                this.m_toolStripComboBoxInputs.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
                this.m_toolStripComboBoxInputs.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
                this.m_toolStripComboBoxInputs.Name = "toolStripComboBoxInputs";
                this.m_toolStripComboBoxInputs.Size = new System.Drawing.Size(250, 25);
                // Ignored while LoadData fills the combo. A user choice sets m_changingInput so
                // that LoadData keeps the combo as it is, then focuses the grid and clears the
                // flag.
                this.m_toolStripComboBoxInputs.SelectedIndexChanged += new System.EventHandler(delegate(object sender, EventArgs e)
                {
                    if (!m_loading)
                    {
                        m_changingInput = true;
                        LoadData();
                        FocusGrid();
                        m_changingInput = false;
                    }
                });
            }
            // 
            // toolStripContainerBottomPanel
            // 
            if (m_isBaseDestination)
            {
                // Only in this case is the surface placed during construction. Otherwise
                // DoInitialize adds it later, and its Parent check stops it being added twice.
                this.m_toolStripContainerBottom.ContentPanel.Controls.Add(this.m_mappingSurface);
            }
            this.m_toolStripContainerBottom.ContentPanel.Size = new System.Drawing.Size(396, 171);
            this.m_toolStripContainerBottom.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_toolStripContainerBottom.Location = new System.Drawing.Point(0, 0);
            this.m_toolStripContainerBottom.Name = "toolStripContainerBottomPanel";
            this.m_toolStripContainerBottom.Size = new System.Drawing.Size(396, 196);
            this.m_toolStripContainerBottom.TabIndex = 0;
            // 
            // toolStripContainerBottomPanel.TopToolStripPanel
            // 
            this.m_toolStripContainerBottom.TopToolStripPanel.Controls.Add(this.m_toolStripFiltersLeft);
            // 
            // toolStripFiltersLeft
            // 
            this.m_toolStripFiltersLeft.BackColor = SystemColors.Control;
            this.m_toolStripFiltersLeft.Dock = System.Windows.Forms.DockStyle.None;
            // The filter bar over the surface holds the left and right search boxes, followed by
            // the button that collapses the grid half.
            this.m_toolStripFiltersLeft.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_toolStripLabelLeft,
            this.m_toolStripTextBoxFilterLeft,
            this.m_toolStripLabelRight,
            this.m_toolStripTextBoxFilterRight,
            this.m_showHideSurface});
            this.m_toolStripFiltersLeft.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.m_toolStripFiltersLeft.AutoSize = false;
            this.m_toolStripFiltersLeft.Stretch = true;
            this.m_toolStripFiltersLeft.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.m_toolStripFiltersLeft.Location = new System.Drawing.Point(0, 0);
            this.m_toolStripFiltersLeft.Name = "toolStripFiltersLeft";
            this.m_toolStripFiltersLeft.Size = new System.Drawing.Size(393, iconPadding);
            this.m_toolStripFiltersLeft.TabIndex = 0;
            this.m_toolStripFiltersLeft.ImageScalingSize = iconMapSize;
            // 
            // toolStripLabelLeft
            // 
            this.m_toolStripLabelLeft.Name = "toolStripLabelLeft";
            this.m_toolStripLabelLeft.Size = new System.Drawing.Size(118, 22);
            this.m_toolStripLabelLeft.Text = Res.DataFlowMappingControlResources.LeftSearchText;
            // 
            // toolStripTextBoxLeft
            // 
            this.m_toolStripTextBoxFilterLeft.BorderStyle = BorderStyle.FixedSingle;
            this.m_toolStripTextBoxFilterLeft.Name = "toolStripTextBoxLeft";
            this.m_toolStripTextBoxFilterLeft.Size = new System.Drawing.Size(100, 25);
            // The handler is attached to the inner TextBox's TextChanged, so it fires on every
            // edit of the hosted text box.
            this.m_toolStripTextBoxFilterLeft.TextBox.TextChanged += new System.EventHandler(this.m_toolStripTextBoxFilterLeft_TextChanged);
            // 
            // toolStripLabelRight
            // 
            this.m_toolStripLabelRight.Name = "toolStripLabelRight";
            this.m_toolStripLabelRight.Size = new System.Drawing.Size(150, 22);
            this.m_toolStripLabelRight.Text = Res.DataFlowMappingControlResources.RightSearchText;
            // 
            // toolStripTextBoxRight
            // 
            this.m_toolStripTextBoxFilterRight.BorderStyle = BorderStyle.FixedSingle;
            this.m_toolStripTextBoxFilterRight.Name = "toolStripTextBoxRight";
            this.m_toolStripTextBoxFilterRight.Size = new System.Drawing.Size(100, 25);
            this.m_toolStripTextBoxFilterRight.TextBox.TextChanged += new System.EventHandler(this.m_toolStripTextBoxFilterRight_TextChanged);
            // 
            // toolStripButtonShowHideLeft
            // 
            this.m_showHideSurface.AutoSize = false;
            this.m_showHideSurface.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_showHideSurface.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.SizeToFit;
            this.m_showHideSurface.Image = Res.DataFlowMappingControlResources.Expand;
            this.m_showHideSurface.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.m_showHideSurface.Name = "toolStripButtonShowHideLeft";
            this.m_showHideSurface.Size = iconSize;
            this.m_showHideSurface.AutoToolTip = false;
            this.m_showHideSurface.ToolTipText = Res.DataFlowMappingControlResources.ExpandSurface;
            this.m_showHideSurface.Click += new System.EventHandler(this.toolStripButtonShowHideLeft_Click);
            // 
            // toolStripContainerBottomPanel
            // 
            this.m_toolStripContainerBottomPanel.ContentPanel.Controls.Add(this.m_gridSurfacePanel);
            this.m_toolStripContainerBottomPanel.ContentPanel.Size = new System.Drawing.Size(396, 165);
            this.m_toolStripContainerBottomPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this.m_toolStripContainerBottomPanel.Location = new System.Drawing.Point(0, 0);
            this.m_toolStripContainerBottomPanel.Name = "toolStripContainerBottomPanel";
            this.m_toolStripContainerBottomPanel.Size = new System.Drawing.Size(396, 192);
            this.m_toolStripContainerBottomPanel.TabIndex = 0;
            // 
            // toolStripContainerBottomPanel.TopToolStripPanel
            // 
            this.m_toolStripContainerBottomPanel.TopToolStripPanel.Controls.Add(this.m_toolStripFiltersRight);
            // 
            // toolStripFiltersRight
            // 
            this.m_toolStripFiltersRight.BackColor = SystemColors.Control;
            this.m_toolStripFiltersRight.Dock = System.Windows.Forms.DockStyle.None;
            // The filter bar over the grid holds the display and column-place combos, the
            // search-method combo, a free-text filter, and the button that collapses the surface
            // half.
            this.m_toolStripFiltersRight.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.m_toolStripLabelColumns,
            this.m_toolStripComboBoxDisplayMappings,
            this.m_toolStripLabelDisplay,
            this.m_toolStripComboBoxColumnsPlace,
            this.m_toolStripComboBoxColumnsSearchMethod,
            this.m_toolStripTextBoxBottomFilter,
            this.m_showHideGrid});
            this.m_toolStripFiltersRight.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.m_toolStripFiltersRight.AutoSize = false;
            this.m_toolStripFiltersRight.Stretch = true;
            this.m_toolStripFiltersRight.GripStyle = System.Windows.Forms.ToolStripGripStyle.Hidden;
            this.m_toolStripFiltersRight.Location = new System.Drawing.Point(0, 0);
            this.m_toolStripFiltersRight.Name = "toolStripFiltersRight";
            this.m_toolStripFiltersRight.Size = new System.Drawing.Size(393, iconPadding);
            this.m_toolStripFiltersRight.TabIndex = 0;
            this.m_toolStripFiltersRight.ImageScalingSize = iconMapSize;
            // 
            // toolStripLabelColumns
            // 
            this.m_toolStripLabelColumns.Name = "toolStripLabelColumns";
            this.m_toolStripLabelColumns.Size = new System.Drawing.Size(48, 22);
            this.m_toolStripLabelColumns.Text = Res.DataFlowMappingControlResources.ColumnsSearchText;
            // 
            // toolStripComboBoxDisplayMappings
            // 
            this.m_toolStripComboBoxDisplayMappings.AutoSize = false;
            this.m_toolStripComboBoxDisplayMappings.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_toolStripComboBoxDisplayMappings.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
            this.m_toolStripComboBoxDisplayMappings.Items.AddRange(new object[] {
            Res.DataFlowMappingControlResources.DisplayAll,
            Res.DataFlowMappingControlResources.DisplayMappings,
            Res.DataFlowMappingControlResources.DisplayUnmappings});
            this.m_toolStripComboBoxDisplayMappings.Name = "toolStripComboBoxDisplayMappings";
            this.m_toolStripComboBoxDisplayMappings.Size = new System.Drawing.Size(75, 25);
            // The default index is set before the handler is attached, so construction does not
            // call the abstract hooks before the derived class's constructor has run. The two
            // combos below follow the same order.
            this.m_toolStripComboBoxDisplayMappings.SelectedIndex = 0;
            this.m_toolStripComboBoxDisplayMappings.SelectedIndexChanged += new System.EventHandler(this.m_toolStripComboBoxDisplayMappings_SelectedIndexChanged);
            // 
            // toolStripLabelDisplay
            // 
            this.m_toolStripLabelDisplay.Name = "toolStripLabelDisplay";
            this.m_toolStripLabelDisplay.Size = new System.Drawing.Size(36, 22);
            this.m_toolStripLabelDisplay.Text = Res.DataFlowMappingControlResources.DisplayText;
            // 
            // toolStripComboBoxColumnsPlace
            // 
            this.m_toolStripComboBoxColumnsPlace.AutoSize = false;
            this.m_toolStripComboBoxColumnsPlace.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_toolStripComboBoxColumnsPlace.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
            this.m_toolStripComboBoxColumnsPlace.Items.AddRange(new object[] {
            Res.DataFlowMappingControlResources.ColumnsValue,
            Res.DataFlowMappingControlResources.ColumnsValueLeft,
            Res.DataFlowMappingControlResources.ColumnsValueRight});
            this.m_toolStripComboBoxColumnsPlace.Name = "toolStripComboBoxColumnsPlace";
            this.m_toolStripComboBoxColumnsPlace.Size = new System.Drawing.Size(70, 25);
            this.m_toolStripComboBoxColumnsPlace.SelectedIndex = 0;
            this.m_toolStripComboBoxColumnsPlace.SelectedIndexChanged += new System.EventHandler(this.m_toolStripComboBoxColumnsPlace_SelectedIndexChanged);
            // 
            // toolStripComboBoxColumnsSearchMethod
            // 
            this.m_toolStripComboBoxColumnsSearchMethod.AutoSize = false;
            this.m_toolStripComboBoxColumnsSearchMethod.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_toolStripComboBoxColumnsSearchMethod.FlatStyle = System.Windows.Forms.FlatStyle.Standard;
            this.m_toolStripComboBoxColumnsSearchMethod.Items.AddRange(new object[] {
            Res.DataFlowMappingControlResources.ColumnsSearchMethodContains,
            Res.DataFlowMappingControlResources.ColumnsSearchMethodStartsWith,
            Res.DataFlowMappingControlResources.ColumnsSearchMethodEndsWith});
            this.m_toolStripComboBoxColumnsSearchMethod.Name = "toolStripComboBoxColumnsSearchMethod";
            this.m_toolStripComboBoxColumnsSearchMethod.Size = new System.Drawing.Size(60, 25);
            this.m_toolStripComboBoxColumnsSearchMethod.SelectedIndex = 0;
            this.m_toolStripComboBoxColumnsSearchMethod.SelectedIndexChanged += new System.EventHandler(this.m_toolStripComboBoxColumnsSearchMethod_SelectedIndexChanged);
            // 
            // toolStripTextBoxBottomFilter
            // 
            this.m_toolStripTextBoxBottomFilter.BorderStyle = BorderStyle.FixedSingle;
            this.m_toolStripTextBoxBottomFilter.Name = "toolStripTextBoxBottomFilter";
            this.m_toolStripTextBoxBottomFilter.Size = new System.Drawing.Size(100, 23);
            // Passes the current text on every change of the bottom filter box to
            // _BottomFilterTextChanged.
            this.m_toolStripTextBoxBottomFilter.TextBox.TextChanged += new System.EventHandler(delegate(object sender, EventArgs e)
            {
                _BottomFilterTextChanged(this.m_toolStripTextBoxBottomFilter.Text);
            });
            // 
            // toolStripButtonShowHideGrid
            // 
            this.m_showHideGrid.AutoSize = false;
            this.m_showHideGrid.DisplayStyle = System.Windows.Forms.ToolStripItemDisplayStyle.Image;
            this.m_showHideGrid.ImageScaling = System.Windows.Forms.ToolStripItemImageScaling.SizeToFit;
            this.m_showHideGrid.Image = Res.DataFlowMappingControlResources.Expand;
            this.m_showHideGrid.ImageTransparentColor = System.Drawing.Color.Transparent;
            this.m_showHideGrid.Name = "toolStripButtonShowHideGrid";
            this.m_showHideGrid.Size = iconSize;
            this.m_showHideGrid.AutoToolTip = false;
            this.m_showHideGrid.ToolTipText = Res.DataFlowMappingControlResources.ExpandGrid;
            this.m_showHideGrid.Click += new System.EventHandler(this.toolStripButtonShowHideGrid_Click);
            // 
            // surface
            // 
            this.m_mappingSurface.AutoScaleMode = AutoScaleMode.Inherit;
            this.m_mappingSurface.Size = new System.Drawing.Size(400, 171);
            this.m_mappingSurface.Dock = System.Windows.Forms.DockStyle.Fill;
            // Connections are drawn in the StateMachine connector style, directed from left to
            // right, and can be selected.
            this.m_mappingSurface.ConnectorStyle = Microsoft.DataWarehouse.Controls.MappingSurfaceControl.MappingConnectorStyle.StateMachine;
            this.m_mappingSurface.EdgeDirectednessStyle = Microsoft.DataWarehouse.Controls.MappingSurfaceControl.EdgeDirectedness.LeftToRight;
            this.m_mappingSurface.IsConnectionSelectable = true;
            this.m_mappingSurface.Name = "surface";
            this.m_mappingSurface.AccessibleName = "mainSurface";
            // 
            // gridSurfacePanel
            // 
            this.m_gridSurfacePanel.Name = "gridSurfacePanel";
            this.m_gridSurfacePanel.Size = new System.Drawing.Size(400, 165);
            this.m_gridSurfacePanel.Dock = DockStyle.Fill;
            // 
            // cm_cut
            // 
            this.m_cm_cut.Index = 0;
            this.m_cm_cut.Name = "cm_cut";
            this.m_cm_cut.Text = "C&ut";
            // 
            // cm_copy
            // 
            this.m_cm_copy.Index = 1;
            this.m_cm_copy.Name = "cm_copy";
            this.m_cm_copy.Text = "&Copy";
            // 
            // cm_paste
            // 
            this.m_cm_paste.Index = 2;
            this.m_cm_paste.Name = "cm_paste";
            this.m_cm_paste.Text = "&Paste";
            // 
            // cm_delete
            // 
            this.m_cm_delete.Index = 3;
            this.m_cm_delete.Name = "cm_delete";
            this.m_cm_delete.Text = "De&lete";
            this.m_cm_delete.Click += new System.EventHandler(this.m_cm_delete_Click);
            // 
            // m_contextMenu
            // 
            this.m_contextMenu.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] {
            this.m_cm_cut,
            this.m_cm_copy,
            this.m_cm_paste,
            this.m_cm_delete});
            this.m_contextMenu.Name = "m_contextMenu";
            this.m_contextMenu.Popup += new System.EventHandler(this.m_contextMenu_Popup);
            // 
            // DataFlowMappingControlContaints
            // 
            this.Controls.Add(this.m_toolStripContainer);
            this.Name = "DataFlowMappingControlContaints";
            this.Size = new System.Drawing.Size(400, 425);
            // Layout is resumed in the same order it was suspended, with ResumeLayout(false)
            // followed by PerformLayout. The page's own ResumeLayout comes last, so layout runs
            // once with every control configured.
            this.m_toolStripContainer.TopToolStripPanel.ResumeLayout(false);
            this.m_toolStripContainer.TopToolStripPanel.PerformLayout();
            this.m_toolStripContainer.ResumeLayout(false);
            this.m_toolStripContainer.PerformLayout();
            this.m_toolStripMappingsAnchored.ResumeLayout(false);
            this.m_containerSplit.Panel1.ResumeLayout(false);
            this.m_containerSplit.Panel2.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.m_containerSplit)).EndInit();
            this.m_containerSplit.ResumeLayout(false);
            this.m_toolStripContainerBottom.TopToolStripPanel.ResumeLayout(false);
            this.m_toolStripContainerBottom.TopToolStripPanel.PerformLayout();
            this.m_toolStripContainerBottom.ResumeLayout(false);
            this.m_toolStripContainerBottom.PerformLayout();
            this.m_toolStripFiltersLeft.ResumeLayout(false);
            this.m_toolStripFiltersLeft.PerformLayout();
            this.m_toolStripContainerBottomPanel.TopToolStripPanel.ResumeLayout(false);
            this.m_toolStripContainerBottomPanel.TopToolStripPanel.PerformLayout();
            this.m_toolStripContainerBottomPanel.ResumeLayout(false);
            this.m_toolStripContainerBottomPanel.PerformLayout();
            this.m_toolStripFiltersRight.ResumeLayout(false);
            this.m_toolStripFiltersRight.PerformLayout();
            this.m_toolStripMappingsAnchored.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
