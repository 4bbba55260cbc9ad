/*
 * Drives a page that maps a component's external metadata columns to its input columns. The page
 * shows two name tables joined by connector lines on a mapping surface, and a main grid that lists
 * every external column beside its mapped input column. User actions (drag and drop, grid combo
 * edits, buttons, the text editor) go through MapTwoColumns, UnmapTwoColumns and the surface
 * connection events. Those reach the base class's DoMapColumns and DoUnmapColumns, and most of
 * them finish with _RefreshData, which rebuilds the tables, connectors and grid from the base
 * metadata. Two hashtables track the connector that is currently drawn for each column. The
 * m_changingConnection flag lets redraws touch the surface without changing the metadata.
 * DoInitializePage must run before _RefreshData, because it creates the metadata tables that the
 * refresh fills.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows.Forms;
using Microsoft.DataTransformationServices.DataFlowUI;
using Microsoft.DataWarehouse.Controls;
using Microsoft.DataWarehouse.Design;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using Microsoft.SqlServer.Management.UI;
using WelreRio.SqlServer.SSIS.Properties;
using DataType = Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Adds the mapping logic on top of DataFlowMappingControlContents: it fills the surface and
    /// main grid, keeps the connector lookups in step with the surface, runs name-based automatic
    /// mapping, and flags type, length, precision, scale and code page mismatches between mapped
    /// columns.
    /// </summary>
    public class DataFlowMappingControlLogic: DataFlowMappingControlContents
    {
        #region Events

        /// <summary>
        /// Backing delegate for ExtColumnDoubleClickEvent; it is raised only from the main grid's
        /// double-click handler, for cells in column 2.
        /// </summary>
        private ExtColumnDoubleClickEventHandler m_extColumnDoubleClickEvent;

        public event ExtColumnDoubleClickEventHandler ExtColumnDoubleClickEvent
        {
            add { m_extColumnDoubleClickEvent += value; }
            remove { m_extColumnDoubleClickEvent -= value; }
        }
        #endregion

        #region Variable Declaration

        /// <summary>
        /// Set to true for the whole of GenerateMappings and SetMappings, and back to false when
        /// each finishes.
        /// </summary>
        private bool m_bGeneratingMappings = false;
        public bool GeneratingMappings
        {
            get { return m_bGeneratingMappings; }

            private set { m_bGeneratingMappings = value; }
        }

        /// <summary>
        /// Used only by ValidatePageInternal: when no column is mapped, it allows an input that is
        /// not attached to pass validation.
        /// </summary>
        private bool m_bAllowNotAttachedInput = false;
        public bool AllowNotAttachedInput
        {
            get { return m_bAllowNotAttachedInput; }

            set { m_bAllowNotAttachedInput = value; }
        }

        /// <summary>
        /// When true, ValidatePageInternal ignores AllowNotAttachedInput if InputIndex is 0 or
        /// below, so that case still returns the no-mappings warning.
        /// </summary>
        private bool m_bMandatoryMainInput = true;
        public bool MandatoryMainInput
        {
            get { return m_bMandatoryMainInput; }

            set { m_bMandatoryMainInput = value; }
        }

        /// <summary>
        /// Maps an external column's ToString() to the SurfaceConnection drawn from it;
        /// m_htRightConnections does the same for input columns. Both hold only connectors that are
        /// on the surface now, so a column that is mapped but hidden by a filter has no entry.
        /// </summary>
        private Hashtable m_htLeftConnections = new Hashtable();
        private Hashtable m_htRightConnections = new Hashtable();

        /// <summary>
        /// While true, connection add and remove handlers only update the two hashtables and skip
        /// DoMapColumns and DoUnmapColumns, so a redraw of the surface does not alter the metadata.
        /// </summary>
        private bool m_changingConnection;

        private DataFlowColumnNameGridColumn m_exColumnName;
        private DataFlowColumnNameGridColumn m_inColumnName;
        private DataFlowHyperlinkGridColumn m_hyperlinkColumn;
        private DataFlowColumnNameGridColumn m_exColumnData;
        private DataFlowInputColumnGridColumn m_inColumnData;

        private Microsoft.DataTransformationServices.DataFlowUI.DataFlowComponentMetadataTable m_ExternalTable;
        private Microsoft.DataTransformationServices.DataFlowUI.DataFlowComponentMetadataTable m_InternalTable;

        private string m_ExternalTableTitle = String.Empty;
        private string m_InternalTableTitle = String.Empty;
        private string m_ExternalColumnTitle = String.Empty;
        private string m_InternalColumnTitle = String.Empty;

        private bool m_bDestinationMapping = true;

        private System.ComponentModel.Container components = null; //Required designer variable.

        /// <summary>
        /// Main-grid columns in the order _RefreshData scans them to find the first one with a
        /// saved scroll start index.
        /// </summary>
        private DataFlowGridColumn[] allGridColumns;

        /// <summary>
        /// Name filters from the two filter boxes. In _RefreshData, rightFilterString trims the
        /// external table and leftFilterString trims the input table.
        /// </summary>
        private string leftFilterString;
        private string rightFilterString;
        /// <summary>
        /// Main-grid display mode, column scope and match method for the bottom filter, each set by
        /// its _...Changed override before a refresh.
        /// </summary>
        private DisplayMappings m_Mappings;
        private FilterMappings m_Columns;
        private MappingsSearchMethod m_SearchMethod;
        private string bottomFilterString;

        /// <summary>
        /// Re-entrancy guard for EXColumnsControl_ControlContentsChanged, whose own remap and
        /// refresh can raise the same event again.
        /// </summary>
        private bool m_bChangingDestInputDropDown;
        /// <summary>
        /// Lets OnLoad run its compact layout on the first load only.
        /// </summary>
        private bool m_bFirstLoad = true;
        private readonly string mappingColumnSeperator = Resources.MappingColumnSeperator;
        /// <summary>
        /// Summary text built by UpdateInfo and shown by _ShowInfo.
        /// </summary>
        private string infoColumnsText = string.Empty;
        #endregion

        #region Constructor
        /// <summary>
        /// Grid columns are created and events hooked here, but the metadata tables are built
        /// later, in DoInitializePage.
        /// </summary>
        public DataFlowMappingControlLogic(bool allowRefresh, bool isBaseDestination)
            :base(allowRefresh, isBaseDestination)
        {
            SetStyle(ControlStyles.SupportsTransparentBackColor, true);
            InitializeComponent();

            this.MappingSurface.ShowMapColumnMenuItem = true;

            CreateGridColumns();
            HookupEvents();
        }
        #endregion

        /// <summary>
        /// Creates the five grid columns, sets their drag-and-drop ids, and splits the main grid's
        /// width between three of them.
        /// </summary>
        protected void CreateGridColumns()
        {
            // setup left column
            m_exColumnName = new DataFlowColumnNameGridColumn(Res.DataFlowMappingControlResources.MappingSurfaceColumnNameColumn, 80);
            // Drag ids pair the columns: the external name column sends id 1 and accepts id 2, and
            // the input name column does the reverse. So a drag goes only across the two tables,
            // and input names can also be dropped onto m_inColumnData, which accepts id 2.
            m_exColumnName.FromDragDropID = 1;
            m_exColumnName.ToDragDropId = 2;

            // setup right column
            m_inColumnName = new DataFlowColumnNameGridColumn(Res.DataFlowMappingControlResources.MappingSurfaceColumnNameColumn, 80);
            m_inColumnName.ToDragDropId = 1;
            m_inColumnName.FromDragDropID = 2;

            // The three main-grid widths always add up to 100. For a base destination the
            // hyperlink column gets 11, the external column gets (100-11)/2 = 44 and the input
            // column gets 45; otherwise the split is 9, 45 and 46.
            int hyperlinkColumnWidth = m_isBaseDestination ? 11 : 9;
            int exColumnDataWidth = (100 - hyperlinkColumnWidth) / 2;
            m_hyperlinkColumn = new DataFlowHyperlinkGridColumn(String.Empty, hyperlinkColumnWidth);
            // At this point m_ExternalColumnTitle and m_InternalColumnTitle are still empty; the
            // ExternalColumnTitle and InternalColumnTitle setters push later values into these
            // columns.
            m_exColumnData = new DataFlowColumnNameGridColumn(m_ExternalColumnTitle, exColumnDataWidth);
            m_inColumnData = new DataFlowInputColumnGridColumn(m_InternalColumnTitle, 100 - hyperlinkColumnWidth - exColumnDataWidth);
            m_inColumnData.UniqueNames = true;
            m_inColumnData.ShowEmptyValue = true;
            m_inColumnData.ToDragDropId = 2;

            allGridColumns = new DataFlowGridColumn[] {m_hyperlinkColumn, m_inColumnData, m_exColumnData };
        }

        /// <summary>
        /// Wires the grid columns, the mapping surface and the buttons to the mapping logic. Call
        /// it once, after CreateGridColumns, because it dereferences the column fields.
        /// </summary>
        protected void HookupEvents()
        {
            m_exColumnName.ColumnDragDropped += new ColumnDragDroppedEventHandler(MapSurface_ColumnDragDropped);
            m_inColumnName.ColumnDragDropped += new ColumnDragDroppedEventHandler(RightColumn_ColumnDragDropped);
            m_inColumnData.ControlContentsChanged += new ControlContestChangedEventHandler(EXColumnsControl_ControlContentsChanged);
            m_inColumnData.ColumnDropped += new ColumnDroppedEventHandler(OutputColumnsControl_ColumnDropped);

            m_exColumnName.GridColumnTooltipDataNeeded += new GridColumnTooltipDataNeededEventHandler(gridColumn_GridColumnTooltipDataNeeded);
            m_inColumnName.GridColumnTooltipDataNeeded += new GridColumnTooltipDataNeededEventHandler(gridColumn_GridColumnTooltipDataNeeded);
            m_hyperlinkColumn.GridColumnTooltipDataNeeded += new GridColumnTooltipDataNeededEventHandler(gridHyperlinkColumn_GridColumnTooltipDataNeeded);
            m_exColumnData.GridColumnTooltipDataNeeded += new GridColumnTooltipDataNeededEventHandler(gridColumnExternal_GridColumnTooltipDataNeeded);
            m_inColumnData.GridColumnTooltipDataNeeded += new GridColumnTooltipDataNeededEventHandler(gridColumn_GridColumnTooltipDataNeeded);

            // When a connector is removed, its hashtable entries are dropped first. While
            // m_changingConnection is set the handler stops there; otherwise it also unmaps the
            // metadata, revalidates and blanks the matching main-grid row.
            this.MappingSurface.SurfaceConnectionRemoved += delegate(object sender, SurfaceConnectionEventArgs e)
            {
                DataFlowObject exColumn = e.Connection.SourceConnectorObject as DataFlowObject;
                DataFlowObject inColumn = e.Connection.DestinationConnectorObject as DataFlowObject;

                if (exColumn == null || inColumn == null)
                    return;

                if (m_htLeftConnections.ContainsKey(exColumn.ToString()))
                {
                    m_htLeftConnections.Remove(exColumn.ToString());
                }
                if (m_htRightConnections.ContainsKey(inColumn.ToString()))
                {
                    m_htRightConnections.Remove(inColumn.ToString());
                }

                if (m_changingConnection)
                    return;

                DoUnmapColumns(0, exColumn, 0, inColumn);
                FireValidationChangedEvent();

                // Finds the main-grid row by the external column's text and clears its hyperlink
                // and input cells; a return of -1 means the row is filtered out, and nothing more
                // is done.
                int rowIndex = m_exColumnData.FindCellContainingString(0, exColumn.ToString());
                if (rowIndex == -1)
                    return;

                m_hyperlinkColumn.FillCellData(rowIndex, new DataFlowObject());
                m_inColumnData.FillCellData(rowIndex, new DataFlowObject());
            };

            this.MappingSurface.SurfaceConnectionAdded += new SurfaceConnectionAddedEventHandler(this.OnSurfaceConnectionAdded);
            this.MappingSurface.GenerateMappings += new EventHandler(OnMapColumnsMenuItemClicked);

            // Pressing Delete on the surface can remove a connector, so the whole view is rebuilt
            // from the metadata.
            this.MappingSurface.KeyUp += delegate(object sender, KeyEventArgs e)
            {
                if (e.KeyCode == Keys.Delete)
                {
                    this._RefreshData();
                }
            };

            // The surface's connector context menu item is read from its private field
            // m_ConnectorContextMenu by reflection, so that a click on it also triggers a full
            // refresh.
            var rightClickMenu = (MenuItem)UtilsUI.GetField(this.MappingSurface, "m_ConnectorContextMenu");
            rightClickMenu.Click += delegate(object sender, EventArgs e)
            {
                this._RefreshData();
            };

            // With an active name filter the user is asked first. Yes clears both filter boxes and
            // maps, No maps with the filters left in place, and Cancel does nothing. With no
            // filter res stays None, so it maps at once. GenerateMappings(true) fills only columns
            // that are not mapped yet.
            this.MapAllButton.Click += delegate(object sender, EventArgs e)
            {
                DialogResult res = DialogResult.None;
                if (! String.IsNullOrWhiteSpace(this.leftFilterString) || ! String.IsNullOrWhiteSpace(this.rightFilterString))
                    res = MessageBox.Show(Res.DataFlowMappingControlResources.MapAllFilterQuestion, Resources.AttentionCaption, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                if (res == DialogResult.Yes)
                {
                    this.TextBoxFilterLeft.Text = String.Empty;
                    this.TextBoxFilterRight.Text = String.Empty;
                }
                if (res != DialogResult.Cancel)
                {
                    GenerateMappings(true);
                    _RefreshData();
                }
            };
            // Same prompt as Map All. Clearing the surface with m_changingConnection false means
            // every connector removal that raises SurfaceConnectionRemoved also unmaps its
            // metadata. Mappings of columns hidden by a filter have no connector, so they are not
            // touched.
            this.UnmapAllButton.Click += delegate(object sender, EventArgs e)
            {
                DialogResult res = DialogResult.None;
                if (!String.IsNullOrWhiteSpace(this.leftFilterString) || !String.IsNullOrWhiteSpace(this.rightFilterString))
                    res = MessageBox.Show(Res.DataFlowMappingControlResources.UnmapAllFilterQuestion, Resources.AttentionCaption, MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);
                if (res == DialogResult.Yes)
                {
                    this.TextBoxFilterLeft.Text = String.Empty;
                    this.TextBoxFilterRight.Text = String.Empty;
                }
                if (res != DialogResult.Cancel)
                {
                    MappingSurface.Connections.Clear();
                    _RefreshData();
                }
            };
            // Filters are cleared first because GetMappingsString walks only the rows in the
            // external table, which holds just the filtered columns.
            this.EditButton.Click += delegate(object sender, EventArgs e)
            {
                ClearFilterStrings();

                var editor = new MappingsEditor();
                editor.Mappings = GetMappingsString();
                editor.StartPosition = FormStartPosition.CenterParent;
                if (editor.ShowDialog(this) == DialogResult.OK)
                {
                    SetMappings(editor.Mappings);
                }
            };

            // The grid's special event is cast to MouseButtonDoubleClickedEventArgs to get the row
            // to delete.
            MainGrid.GridSpecialEvent += delegate(object sender, Microsoft.SqlServer.Management.UI.Grid.GridSpecialEventArgs e)
            {
                DeleteMainGridRow((int)((Microsoft.SqlServer.Management.UI.Grid.MouseButtonDoubleClickedEventArgs)e).RowIndex);
            };


            // Column 2 is the external column's cell when DestinationMapping is true, and
            // subscribers get that cell's DataFlowObject.
            MainGrid.MouseButtonDoubleClicked += delegate(object sender, Microsoft.SqlServer.Management.UI.Grid.MouseButtonDoubleClickedEventArgs e)
            {
                if (m_extColumnDoubleClickEvent != null && e.ColumnIndex == 2)
                {
                    var dfoCell = MainGrid.GetCellData((int)e.RowIndex, e.ColumnIndex);
                    m_extColumnDoubleClickEvent(this, new ExternalColumnEventArgs(){DataFlowObject = dfoCell});
                }
            };
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// Title of the external metadata table; DoInitializePage reads it, so set it before the
        /// page is initialized.
        /// </summary>
        protected string ExternalTableTitle
        {
            set
            {
                m_ExternalTableTitle = value;
            }
        }

        protected string InternalTableTitle
        {
            set
            {
                m_InternalTableTitle = value;
            }
        }

        /// <summary>
        /// Also updates the main-grid column header at once, since the grid columns already exist
        /// after the constructor.
        /// </summary>
        protected string ExternalColumnTitle
        {
            set
            {
                m_ExternalColumnTitle = value;
                if (m_exColumnData != null)
                    m_exColumnData.ColumnTitle = m_ExternalColumnTitle;
            }
        }
        protected string InternalColumnTitle
        {
            set
            {
                m_InternalColumnTitle = value;
                if (m_inColumnData != null)
                    m_inColumnData.ColumnTitle = m_InternalColumnTitle;
            }
        }
        /// <summary>
        /// Chooses which table is added to the surface first and which data column comes after the
        /// hyperlink column in the main grid. ShowTypeTrunkWarnings and the double-click handler
        /// still read fixed column indices 1 and 2.
        /// </summary>
        protected bool DestinationMapping
        {
            set
            {
                m_bDestinationMapping = value;
            }
        }
        protected DataFlowComponentMetadataTable ExternalTable
        {
            get
            {
                return m_ExternalTable;
            }
        }
        protected DataFlowComponentMetadataTable InternalTable
        {
            get
            {
                return m_InternalTable;
            }
        }
        #region InitializeComponent

        /// <summary>
        /// This method is required for Windows Forms designer support, do not use
        /// the code editor to modify the contents of this method.
        /// </summary>
        private void InitializeComponent()
        {
            components = new System.ComponentModel.Container();
        }
        #endregion

        /// <summary>
        /// Builds both single-column metadata tables, adds them to the surface in an order set by
        /// m_bDestinationMapping, and lays out the main grid's columns. _RefreshData needs this to
        /// have run, since it dereferences m_ExternalTable and m_InternalTable.
        /// </summary>
        protected override void DoInitializePage()
        {
            //Initialize metadata grids
            m_ExternalTable = new Microsoft.DataTransformationServices.DataFlowUI.DataFlowComponentMetadataTable(m_ExternalTableTitle);
            // Each table indexes on its name column, which GenerateMappings, SetMappings and
            // GetMappingsString read row by row through IndexingColumn.
            m_ExternalTable.GridControl.LastRowBlank = false;
            m_ExternalTable.GridControl.AddDataFlowGridColumn(m_exColumnName);
            m_ExternalTable.IndexingColumn = m_exColumnName;
            m_ExternalTable.GridControl.InitializeColumns();

            m_InternalTable = new Microsoft.DataTransformationServices.DataFlowUI.DataFlowComponentMetadataTable(m_InternalTableTitle);
            m_InternalTable.GridControl.LastRowBlank = false;
            m_InternalTable.GridControl.AddDataFlowGridColumn(m_inColumnName);
            m_InternalTable.IndexingColumn = m_inColumnName;
            m_InternalTable.GridControl.InitializeColumns();

            //Add Metadata tables to the mapping surface
            if (m_bDestinationMapping)
            {
                this.MappingSurface.AddTable(m_InternalTable);
                this.MappingSurface.AddTable(m_ExternalTable);
            }
            else
            {
                this.MappingSurface.AddTable(m_ExternalTable);
                this.MappingSurface.AddTable(m_InternalTable);
            }

            MainGrid.LastRowBlank = false;
            MainGrid.AddDataFlowGridColumn(m_hyperlinkColumn);
            if (m_bDestinationMapping)
            {
                MainGrid.AddDataFlowGridColumn(m_inColumnData);
                MainGrid.AddDataFlowGridColumn(m_exColumnData);
            }
            else
            {
                MainGrid.AddDataFlowGridColumn(m_exColumnData);
                MainGrid.AddDataFlowGridColumn(m_inColumnData);
            }
            MainGrid.InitializeColumns();
        }

        /// <summary>
        /// Count of unfiltered external columns from the last LoadData refresh; OnLoad compares it
        /// with 20.
        /// </summary>
        private int maximumVisibleRows = 0;
        protected override void LoadData()
        {
            base.LoadData();
            maximumVisibleRows = _RefreshData();
        }

        /// <summary>
        /// On the first load, if LoadData reported fewer than 20 external columns, the tool strips
        /// are hidden and the tables are laid out again. m_bFirstLoad is cleared either way, so
        /// later loads skip this.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            if (m_bFirstLoad && maximumVisibleRows < 20)
            {
                _HideToolStrips();
                MappingSurface.LayoutTables();
            }
            m_bFirstLoad = false;
        }

        /// <summary>
        /// Rebuilds the whole view from the base metadata and returns the count of unfiltered
        /// external columns. In order it saves grid scroll positions, refills both name tables with
        /// filtered columns, redraws connectors with m_changingConnection set, refills the main
        /// grid through the bottom filter and display mode, colors truncation risks, updates the
        /// info text, restores the scroll positions and revalidates.
        /// </summary>
        protected override int _RefreshData()
        {
            Type treeGridControlType = typeof(DataFlowGridColumn);

            // The first main-grid column whose private startIndex is above 0 is remembered with
            // that value, so that the same column can be re-shown after the rows are rebuilt.
            int firstVisibleColumnIndex = -1;
            int firstVisibleColumnStartIndex = 0;
            for (int i = 0; i < allGridColumns.Length; i++ )
            {
                firstVisibleColumnStartIndex = GetGridColumnStartIndex(treeGridControlType, allGridColumns[i]);
                if (firstVisibleColumnStartIndex > 0)
                {
                    firstVisibleColumnIndex = i;
                    break;
                }
            }

            // Scroll positions of the two name columns, restored at the end of the refresh if
            // above 0.
            int rightInitialColumnStartIndex = GetGridColumnStartIndex(treeGridControlType, m_inColumnName);
            int leftInitialColumnStartIndex = GetGridColumnStartIndex(treeGridControlType, m_exColumnName);

            var leftColumns = LoadExternalColumns(0);
            // The external table is trimmed by rightFilterString with a fixed Contains match. The
            // bottom filter applies to external columns only when m_Columns is the enum's zero
            // value or DestinationColumn; otherwise the unfiltered list is used.
            var filteredLeftColumns = FilterColumns(leftColumns, rightFilterString, MappingsSearchMethod.Contains);
            var filteredLeftColumnsAdditional = m_Columns == 0 || m_Columns == FilterMappings.DestinationColumn
                ? FilterColumns(leftColumns, bottomFilterString, m_SearchMethod)
                : leftColumns;
            try
            {
                m_ExternalTable.GridControl.BeginInit();
                // BeginInit, then DeleteAllRows and AddDefaultRow, then EndInit in finally, so the
                // grid is never left in init mode if filling throws.
                m_ExternalTable.GridControl.DeleteAllRows();

                // The name column's lookup table is rebuilt before the rows are refilled.
                m_exColumnName.RebuildLookupHashtable();
                for (int i = 0; i < filteredLeftColumns.Length; i++)
                {
                    m_ExternalTable.GridControl.AddDefaultRow();
                    m_exColumnName.FillCellData(i, filteredLeftColumns[i]);
                }
            }
            finally
            {
                m_ExternalTable.GridControl.EndInit();
            }

            var rightColumns = LoadInternalColumns(0);
            var filteredRightColumns = FilterColumns(rightColumns, leftFilterString, MappingsSearchMethod.Contains);
            var filteredRightColumnsAdditional = m_Columns == 0 || m_Columns == FilterMappings.InputColumn
                ? FilterColumns(rightColumns, bottomFilterString, m_SearchMethod)
                : rightColumns;
            try
            {
                m_InternalTable.GridControl.BeginInit();
                m_InternalTable.GridControl.DeleteAllRows();

                m_inColumnName.RebuildLookupHashtable();
                for (int i = 0; i < filteredRightColumns.Length; i++)
                {
                    m_InternalTable.GridControl.AddDefaultRow();
                    m_inColumnName.FillCellData(i, filteredRightColumns[i]);
                }

                // The input combo in the main grid offers columns that pass the bottom filter, not
                // the name filter.
                m_inColumnData.AvailableInputColumns = filteredRightColumnsAdditional;
            }
            finally
            {
                m_InternalTable.GridControl.EndInit();
            }

            // LoadMappedColumns is indexed in step with the array passed to it. An element whose
            // Tag is null stands for no mapping, and each loop stops at the shorter array.
            // mappedRightColumns follows the filtered external list and feeds the connectors;
            // mappedLeftColumns follows the full list and feeds the main grid.
            DataFlowObject[] mappedRightColumns = LoadMappedColumns(0, filteredLeftColumns);
            DataFlowObject[] mappedLeftColumns = LoadMappedColumns(0, leftColumns);

            try
            {

                // Set before Clear and the re-adds, so connection events raised here only update
                // the hashtables; it is reset in finally.
                m_changingConnection = true;
                MappingSurface.Connections.Clear();

                for (int i = 0; i < filteredLeftColumns.Length; i++)
                {
                    if (i >= mappedRightColumns.Length)
                        break;

                    DataFlowObject mappedRightColumn = mappedRightColumns[i];
                    // A connector is drawn only when both sides have metadata and the mapped input
                    // column passes the left filter. Both table rows must be visible, because
                    // AddConnectorLine joins rows in the two tables.
                    if (filteredLeftColumns[i].Tag != null && mappedRightColumn.Tag != null && FilterColumnListContains(filteredRightColumns, mappedRightColumn))
                    {
                        this.MappingSurface.AddConnectorLine(filteredLeftColumns[i], m_ExternalTable, mappedRightColumns[i], m_InternalTable);
                    }
                }

                MainGrid.BeginInit();
                MainGrid.DeleteAllRows();

                m_exColumnData.RebuildLookupHashtable();
                int rowIndex = 0;
                for (int i = 0; i < leftColumns.Length; i++)
                {
                    if (i >= mappedLeftColumns.Length)
                        break;

                    DataFlowObject mappedLeftColumn = mappedLeftColumns[i];
                    DataFlowObject leftColumn = leftColumns[i];
                    bool add = true;
                    // The main grid walks all external columns. When the bottom filter is blank
                    // every row is kept at this stage; otherwise the row's scope decides which
                    // side must match the filter.
                    if (!String.IsNullOrWhiteSpace(bottomFilterString))
                    {
                        if (m_Columns == 0)
                        {
                            // In the zero (both-sides) scope, an unmapped row is kept only if its
                            // external name matches. A mapped row is kept if either the input
                            // column or the external column matches.
                            if (mappedLeftColumn.Tag == null)
                            {
                                add = FilterColumnListContains(filteredLeftColumnsAdditional, leftColumn);

                            }
                            else
                            {
                                add = FilterColumnListContains(filteredRightColumnsAdditional, mappedLeftColumn)
                                       || FilterColumnListContains(filteredLeftColumnsAdditional, leftColumn);
                            }
                        }
                        else if (m_Columns == FilterMappings.InputColumn)
                        {
                            // In the input-column scope only mapped rows can match, since an
                            // unmapped row has no input column to test.
                            add = mappedLeftColumn.Tag != null && FilterColumnListContains(filteredRightColumnsAdditional, mappedLeftColumn);
                        }
                        else if (m_Columns == FilterMappings.DestinationColumn)
                        {
                            add = FilterColumnListContains(filteredLeftColumnsAdditional, leftColumn);
                        }
                    }

                    if (add)
                    {
                        // Display mode then drops rows: Mapped keeps rows where both Tags are set,
                        // and NotMapped keeps rows where either Tag is null. Any other mode keeps
                        // the row.
                        if (m_Mappings == DisplayMappings.Mapped)
                        {
                            add = leftColumns[i].Tag != null && mappedLeftColumn.Tag != null;
                        }
                        else if (m_Mappings == DisplayMappings.NotMapped)
                        {
                            add = leftColumns[i].Tag == null || mappedLeftColumn.Tag == null;
                        }
                        if (add)
                        {
                            MainGrid.AddDefaultRow();

                            // rowIndex counts only rows actually added, so grid rows and the index
                            // i into leftColumns drift apart once a row is skipped.
                            m_hyperlinkColumn.FillCellData(rowIndex, mappedLeftColumns[i]);
                            m_exColumnData.FillCellData(rowIndex, leftColumns[i]);
                            m_inColumnData.FillCellData(rowIndex, mappedLeftColumns[i]);
                            rowIndex++;
                        }
                    }
                }
            }
            finally
            {
                m_changingConnection = false;
                MainGrid.EndInit();
            }

            // Runs after EndInit, because it reads the grid cells just filled.
            ShowTypeTrunkWarnings();

            UpdateInfo(leftColumns, mappedLeftColumns);

            // ReShowGridColumn is driven through reflection to scroll each column back to the
            // start index saved before the rebuild.
            if (firstVisibleColumnIndex > -1)
            {
                ReShowGridColumn(treeGridControlType, allGridColumns[firstVisibleColumnIndex], firstVisibleColumnIndex, firstVisibleColumnStartIndex);
            }
            if (rightInitialColumnStartIndex > 0)
            {
                ReShowGridColumn(treeGridControlType, m_inColumnName, 0, rightInitialColumnStartIndex);
            }
            if (leftInitialColumnStartIndex > 0)
            {
                ReShowGridColumn(treeGridControlType, m_exColumnName, 0, leftInitialColumnStartIndex);
            }

            FireValidationChangedEvent();

            // Counts the unfiltered external columns; LoadData stores this for OnLoad's check
            // against 20.
            return leftColumns.Length;
        }

        /// <summary>
        /// The four type-family checks below feed IsTruncationPossible and
        /// GetColumnTypeTrunkWarningHint. Two columns of different types but the same family are
        /// compared by length, precision or scale instead of being flagged at once.
        /// </summary>
        private bool IsStringType(DataType dataType)
        {
            return dataType == DataType.DT_STR || dataType == DataType.DT_WSTR ||
                   dataType == DataType.DT_TEXT || dataType == DataType.DT_NTEXT;
        }
        private bool IsNumericType(DataType dataType)
        {
            return dataType == DataType.DT_I1 || dataType == DataType.DT_I2 || dataType == DataType.DT_I4 ||
                   dataType == DataType.DT_I8 || dataType == DataType.DT_UI1 || dataType == DataType.DT_UI2 ||
                   dataType == DataType.DT_UI4 || dataType == DataType.DT_UI8 || dataType == DataType.DT_R4 ||
                   dataType == DataType.DT_R8 || dataType == DataType.DT_CY || dataType == DataType.DT_DECIMAL || dataType == DataType.DT_NUMERIC;
        }
        private bool IsDateType(DataType dataType)
        {
            switch (dataType)
            {
                case DataType.DT_DATE:
                case DataType.DT_DBDATE:
                case DataType.DT_DBTIMESTAMP:
                case DataType.DT_DBTIMESTAMP2:
                case DataType.DT_FILETIME:
                    return true;
                default:
                    return false;
            }
        }
        private bool IsTimeType(DataType dataType)
        {
            return dataType == DataType.DT_DBTIME || dataType == DataType.DT_DBTIME2;
        }
        /// <summary>
        /// Returns a fixed precision for each integer, float and DT_DECIMAL type. Only DT_NUMERIC
        /// uses the column's own precision, and any other type returns 0. For example, DT_I4 gives
        /// 9 and DT_I2 gives 4, so mapping DT_I4 into DT_I2 compares 9 &gt; 4 and counts as
        /// possible truncation.
        /// </summary>
        private int GetTypePrecision(DataType dataType, int precision)
        {
            int precision1 = 0;
            switch (dataType)
            {
                case DataType.DT_I1:
                case DataType.DT_UI1:
                    precision1 = 2;
                    break;
                case DataType.DT_I2:
                case DataType.DT_UI2:
                    precision1 = 4;
                    break;
                case DataType.DT_I4:
                case DataType.DT_UI4:
                    precision1 = 9;
                    break;
                case DataType.DT_I8:
                    precision1 = 17;
                    break;
                case DataType.DT_UI8:
                    precision1 = 18;
                    break;
                case DataType.DT_R4:
                    precision1 = 7;
                    break;
                case DataType.DT_R8:
                    precision1 = 15;
                    break;
                case DataType.DT_DECIMAL:
                    precision1 = 29;
                    break;
                case DataType.DT_NUMERIC:
                    precision1 = precision;
                    break;
            }
            return precision1;
        }
        /// <summary>
        /// DT_R4 and DT_R8 get the fixed values 7 and 15, DT_DECIMAL and DT_NUMERIC use the
        /// column's own scale, and every other type gives 0. Integer types therefore always compare
        /// equal here.
        /// </summary>
        private int GetNumericScale(DataType dataType, int scale)
        {
            int scale1 = 0;
            switch (dataType)
            {
                case DataType.DT_R4:
                    scale1 = 7;
                    break;
                case DataType.DT_R8:
                    scale1 = 15;
                    break;
                case DataType.DT_DECIMAL:
                    scale1 = scale;
                    break;
                case DataType.DT_NUMERIC:
                    scale1 = scale;
                    break;
            }
            return scale1;
        }
        /// <summary>
        /// DT_FILETIME and DT_DBTIMESTAMP give 3, DT_DATE gives 7, DT_DBTIMESTAMP2 uses the column
        /// scale, and all other types give 0. DT_DBDATE compared with DT_DBTIMESTAMP therefore
        /// gives 0 against 3.
        /// </summary>
        private int GetDateScale(DataType dataType, int scale)
        {
            int scale1 = 0;
            switch (dataType)
            {
                case DataType.DT_FILETIME:
                case DataType.DT_DBTIMESTAMP:
                    scale1 = 3;
                    break;
                case DataType.DT_DATE:
                    scale1 = 7;
                    break;
                case DataType.DT_DBTIMESTAMP2:
                    scale1 = scale;
                    break;
            }
            return scale1;
        }
        /// <summary>
        /// Checks run in order and stop at the first hit. Different type families count at once.
        /// Then, outside DT_TEXT and DT_NTEXT, a longer input than external column counts. Then a
        /// higher type precision counts, then a higher family-specific scale, and last a mismatch
        /// between two nonzero string code pages. For example, DT_WSTR length 100 into DT_WSTR
        /// length 50 is flagged by length, and DT_STR into DT_I4 is flagged by type.
        /// </summary>
        private bool IsTruncationPossible(IDTSVirtualInputColumn100 inputCol, IDTSExternalMetadataColumn100 extCol)
        {
            bool truncationPossible = false;
            if (inputCol.DataType != extCol.DataType)
            {
                // True only when the two types share none of the four families.
                // DT_DBTIMESTAMPOFFSET is in none of them, so it counts as a family mismatch
                // against any other type.
                truncationPossible = (!IsStringType(inputCol.DataType) || !IsStringType(extCol.DataType))
                        && (!IsNumericType(inputCol.DataType) || !IsNumericType(extCol.DataType)) && (!IsDateType(inputCol.DataType) || !IsDateType(extCol.DataType)) 
                        && (!IsTimeType(inputCol.DataType) || !IsTimeType(extCol.DataType));
            }
            if (!truncationPossible)
            {
                if (inputCol.Length != extCol.Length && inputCol.DataType != DataType.DT_TEXT &&
                    inputCol.DataType != DataType.DT_NTEXT && extCol.DataType != DataType.DT_TEXT &&
                    extCol.DataType != DataType.DT_NTEXT)
                {
                    truncationPossible = (inputCol.Length > extCol.Length);
                }
                if (!truncationPossible)
                {
                    truncationPossible = (this.GetTypePrecision(inputCol.DataType, inputCol.Precision) > this.GetTypePrecision(extCol.DataType, extCol.Precision));
                    if (!truncationPossible)
                    {
                        if ((this.IsTimeType(inputCol.DataType) && this.IsTimeType(extCol.DataType)) ||
                            (inputCol.DataType == DataType.DT_DBTIMESTAMPOFFSET && extCol.DataType == DataType.DT_DBTIMESTAMPOFFSET))
                        {
                            truncationPossible = (inputCol.Scale > extCol.Scale);
                        }
                        else if (this.IsNumericType(inputCol.DataType) && this.IsNumericType(extCol.DataType))
                        {
                            truncationPossible = (this.GetNumericScale(inputCol.DataType, inputCol.Scale) > this.GetNumericScale(extCol.DataType, extCol.Scale));
                        }
                        else if (this.IsDateType(inputCol.DataType) && this.IsDateType(extCol.DataType))
                        {
                            truncationPossible = (this.GetDateScale(inputCol.DataType, inputCol.Scale) > this.GetDateScale(extCol.DataType, extCol.Scale));
                        }
                        if (!truncationPossible && this.IsStringType(inputCol.DataType) && this.IsStringType(extCol.DataType))
                        {
                            // A code page of 0 on either side is not treated as a mismatch here.
                            truncationPossible = ((inputCol.CodePage != 0 && extCol.CodePage != 0) && inputCol.CodePage != extCol.CodePage);
                        }
                    }
                }
            }
            return truncationPossible;
        }
        /// <summary>
        /// Paints the external cell orange-red for each main-grid row that IsTruncationPossible
        /// flags. The row is read with the input column at index 1 and the external column at index
        /// 2, the DestinationMapping order, and rows whose input cell has no Tag are skipped.
        /// </summary>
        private void ShowTypeTrunkWarnings()
        {
            for (int i = 0; i < MainGrid.RowsNumber; i++)
            {
                var leftColumn = MainGrid.GetCellData(i, 1);
                if (leftColumn.Tag != null)
                {
                    var inputCol = leftColumn.Tag as IDTSVirtualInputColumn100;
                    IDTSExternalMetadataColumn100 extCol =
                        MainGrid.GetCellData(i, 2).Tag as IDTSExternalMetadataColumn100;

                    var show = this.IsTruncationPossible(inputCol, extCol);
                    if (show)
                        MainGrid.GetCellInfo(i, 2).TextBrush = new SolidBrush(Color.OrangeRed);
                }
            }
        }

        /// <summary>
        /// Builds extra tooltip lines for the external cell whose grid object is == outputObject,
        /// one line per kind of mismatch with its input column. It returns an empty string when the
        /// cell is unmapped, has no mismatch or is not in the grid.
        /// </summary>
        private string GetColumnTypeTrunkWarningHint(DataFlowObject outputObject)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < MainGrid.RowsNumber; i++)
            {
                DataFlowObject col = MainGrid.GetCellData(i, 2);
                if (col == outputObject)
                {
                    DataFlowObject exCol = MainGrid.GetCellData(i, 1);
                    if (exCol.Tag != null)
                    {
                        IDTSVirtualInputColumn100 inputCol = exCol.Tag as IDTSVirtualInputColumn100;
                        IDTSExternalMetadataColumn100 extCol = col.Tag as IDTSExternalMetadataColumn100;

                        // One blank separator line is added before the detail lines when any
                        // compared property differs.
                        if (inputCol.DataType != extCol.DataType || inputCol.Length != extCol.Length || 
                            inputCol.Precision != extCol.Precision || inputCol.Scale != extCol.Scale || inputCol.CodePage != extCol.CodePage)
                        {
                            sb.Append(Environment.NewLine);
                        }
                        if (inputCol.DataType != extCol.DataType)
                        {
                            // Same-family type changes use the ColumnsDataTypesNotMatch text;
                            // changes across families use ColumnsDataTypesDoNotTrunkMatch.
                            if (
                                ((((this.IsStringType(inputCol.DataType) && this.IsStringType(extCol.DataType)) ||
                                   (this.IsNumericType(inputCol.DataType) && this.IsNumericType(extCol.DataType))) ||
                                  (this.IsDateType(inputCol.DataType) && this.IsDateType(extCol.DataType)))
                                 || (this.IsTimeType(inputCol.DataType) && this.IsTimeType(extCol.DataType))))
                            {
                                sb.Append(Environment.NewLine);
                                sb.AppendFormat(Resources.ColumnsDataTypesNotMatch, inputCol.DataType, extCol.DataType);
                            }
                            else
                            {
                                sb.Append(Environment.NewLine);
                                sb.AppendFormat(Resources.ColumnsDataTypesDoNotTrunkMatch, inputCol.DataType, extCol.DataType);
                            }
                        }
                        // Length is reported only for string pairs where neither side is DT_TEXT
                        // or DT_NTEXT. A shorter input selects the ...Error resource, and a longer
                        // one selects ...Warning.
                        if (inputCol.Length != extCol.Length &&
                           (this.IsStringType(inputCol.DataType) && this.IsStringType(extCol.DataType) &&
                            inputCol.DataType != DataType.DT_TEXT && inputCol.DataType != DataType.DT_NTEXT &&
                            extCol.DataType != DataType.DT_TEXT && extCol.DataType != DataType.DT_NTEXT))
                        {
                            sb.Append(Environment.NewLine);
                            if (inputCol.Length < extCol.Length)
                            {
                                sb.AppendFormat(Resources.ColumnLengthAutotruncationError, inputCol.Length, extCol.Length);
                            }
                            else
                            {
                                sb.AppendFormat(Resources.ColumnLengthAutotruncationWarning, inputCol.Length, extCol.Length);
                            }
                        }
                        // Precision is compared through GetTypePrecision, so DT_I4 into DT_I8
                        // reads 9 against 17 and selects SourcePrecisionDoesNotMatchWarning.
                        if (IsNumericType(inputCol.DataType) && IsNumericType(extCol.DataType))
                        {
                            int inputPrecision = this.GetTypePrecision(inputCol.DataType, inputCol.Precision);
                            int extPrecision = this.GetTypePrecision(extCol.DataType, extCol.Precision);
                            if (inputPrecision != extPrecision)
                            {
                                sb.Append(Environment.NewLine);
                                if (inputPrecision < extPrecision)
                                {
                                    sb.AppendFormat(Resources.SourcePrecisionDoesNotMatchWarning, inputPrecision, extPrecision);
                                }
                                else
                                {
                                    sb.AppendFormat(Resources.SourcePrecisionDoesNotMatchError, inputPrecision, extPrecision);
                                }
                            }
                        }
                        // Stays null when the scales match or the pair falls in no family with a
                        // scale rule. When set, true means the external scale is larger, which
                        // selects the ...Warning resource.
                        bool? destinationScaleLarger = new bool?();
                        int inputScale = inputCol.Scale;
                        int extScale = extCol.Scale;
                        if ((this.IsTimeType(inputCol.DataType) && this.IsTimeType(extCol.DataType)) ||
                            (inputCol.DataType == DataType.DT_DBTIMESTAMPOFFSET && extCol.DataType == DataType.DT_DBTIMESTAMPOFFSET))
                        {
                            if (inputScale != extScale)
                            {
                                destinationScaleLarger = new bool?((inputScale < extScale));
                            }
                        }
                        else if (this.IsNumericType(inputCol.DataType) && this.IsNumericType(extCol.DataType))
                        {
                            inputScale = this.GetNumericScale(inputCol.DataType, inputCol.Scale);
                            extScale = this.GetNumericScale(extCol.DataType, extCol.Scale);
                            if (inputScale != extScale)
                            {
                                destinationScaleLarger = new bool?((inputScale < extScale));
                            }
                        }
                        else if (this.IsDateType(inputCol.DataType) && this.IsDateType(extCol.DataType))
                        {
                            inputScale = this.GetDateScale(inputCol.DataType, inputCol.Scale);
                            extScale = this.GetDateScale(extCol.DataType, extCol.Scale);
                            if (inputScale != extScale)
                            {
                                destinationScaleLarger = new bool?((inputScale < extScale));
                            }
                        }
                        if (destinationScaleLarger.HasValue)
                        {
                            sb.Append(Environment.NewLine);
                            if (destinationScaleLarger.Value)
                            {
                                sb.AppendFormat(Resources.ScaleOfTheSourceColumnDoesNotMatchScaleOfTheDestinationWarning, inputScale, extScale);
                            }
                            else
                            {
                                sb.AppendFormat(Resources.ScaleOfTheSourceColumnDoesNotMatchScaleOfTheDestinationError, inputScale, extScale);
                            }
                        }
                        // A code page of 0 on either side selects the text for a conversion that
                        // cannot be determined; two different nonzero pages select the conversion
                        // text.
                        if (inputCol.CodePage != extCol.CodePage &&
                            (this.IsStringType(inputCol.DataType) && (this.IsStringType(extCol.DataType))))
                        {
                            sb.Append(Environment.NewLine);
                            if (inputCol.CodePage == 0 || extCol.CodePage == 0)
                            {
                                sb.AppendFormat(Resources.CodePagesDontMatchCantDetermineByteToUnicodeConversion, inputCol.CodePage, extCol.CodePage);
                            }
                            else
                            {
                                sb.AppendFormat(Resources.CodePagesMismatchBytesConvertedToUnicode, inputCol.CodePage, extCol.CodePage);
                            }
                        }
                    }
                }
            }
            return sb.ToString();
        }
        /// <summary>
        /// Reads the private startIndex field of a grid column by reflection; _RefreshData uses it
        /// to find scroll positions.
        /// </summary>
        private int GetGridColumnStartIndex(Type type, DataFlowGridColumn column)
        {
            return (int)type.InvokeMember("startIndex", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.GetField, null, column, null);
        }
        /// <summary>
        /// Writes startIndex as a value that differs from the saved one (1 becomes 2, anything else
        /// becomes 1), then invokes the column's private ReShowGridColumn with columnIndex.
        /// </summary>
        private void ReShowGridColumn(Type type, DataFlowGridColumn column, int columnIndex, int startIndex)
        {
            int columnNextIndex = startIndex == 1 ? 2 : 1;

            type.InvokeMember("startIndex", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.SetField, null, column, new object[] { columnNextIndex });
            type.InvokeMember("ReShowGridColumn", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.InvokeMethod, null, column, new object[] { columnIndex });
        }

        /// <summary>
        /// Returns OK as soon as any external column has a mapped input column with a Tag. With no
        /// mappings it also returns OK when AllowNotAttachedInput is set, the selected input's
        /// IsAttached is false, and MandatoryMainInput does not rule out InputIndex 0 or below.
        /// Every other case gets the no-mappings warning.
        /// </summary>
        protected override PageValidationStatus ValidatePageInternal(out string msg)
        {
            msg = string.Empty;
            DataFlowObject[] allExColumns = LoadExternalColumns(0);
            DataFlowObject[] allInColumns = LoadMappedColumns(0, allExColumns);

            bool atLeastOneColumnMapped = false;
            foreach (DataFlowObject dataFlowObject in allInColumns)
            {
                if (dataFlowObject.Tag != null)
                {
                    atLeastOneColumnMapped = true;
                    break;
                }
            }

            if (atLeastOneColumnMapped)
            {
                return PageValidationStatus.OK;
            }
            if (this.AllowNotAttachedInput)
            {
                int inputIndex = this.InputIndex;
                // Example: with MandatoryMainInput true and InputIndex 0 the attachment check is
                // skipped and the warning follows.
                if (!(this.MandatoryMainInput && inputIndex <= 0))
                {
                    IDTSInput100 input = (base.LoadInputs()[inputIndex].Tag as IDTSInput100);
                    if (!input.IsAttached)
                    {
                        return PageValidationStatus.OK;
                    }
                }
            }
            msg = Res.DataFlowMappingControlResources.WarningNoMappingsDefined;
            return PageValidationStatus.Warning;
        }

        /// <summary>
        /// Both lookups look only at drawn connectors, so a column mapped in the metadata but
        /// filtered off the surface reports false.
        /// </summary>
        protected bool IsRightColumnMapped(DataFlowObject rightColumn)
        {
            return m_htRightConnections.ContainsKey(rightColumn.ToString());
        }

        protected bool IsLeftColumnMapped(DataFlowObject leftColumn)
        {
            return m_htLeftConnections.ContainsKey(leftColumn.ToString());
        }

        /// <summary>
        /// Keeps mappings one-to-one by removing any connector already on either column before
        /// drawing the new one. Those removals go through the connection-removed handler. The line
        /// is added only when both columns carry metadata, so an empty right column just unmaps the
        /// left one. The result is false only when AskCanMapColumns refuses, before anything
        /// changes.
        /// </summary>
        protected bool MapTwoColumns(DataFlowObject leftColumn, DataFlowObject rightColumn)
        {
            if (!AskCanMapColumns(0, leftColumn, 0, rightColumn))
                return false;

            if (m_htLeftConnections.ContainsKey(leftColumn.ToString()))
            {
                MappingSurface.Connections.Remove(m_htLeftConnections[leftColumn.ToString()] as SurfaceConnection);
            }

            if (m_htRightConnections.ContainsKey(rightColumn.ToString()))
            {
                MappingSurface.Connections.Remove(m_htRightConnections[rightColumn.ToString()] as SurfaceConnection);
            }

            if (leftColumn.Tag != null && rightColumn.Tag != null)
            {
                this.MappingSurface.AddConnectorLine(leftColumn, m_ExternalTable, rightColumn, m_InternalTable);
                FireValidationChangedEvent();
            }
            
            return true;
        }

        /// <summary>
        /// A drawn connector is removed through the surface, whose handler unmaps the metadata. If
        /// there is no connector, for example because a filter hides it, DoUnmapColumns is called
        /// directly with the external and input cells of the main-grid row.
        /// </summary>
        protected bool UnmapTwoColumns(DataFlowObject leftColumn, int rowIndex)
        {
            if (!AskCanMapColumns(0, leftColumn, 0, new DataFlowObject()))
                return false;

            if (m_htLeftConnections.ContainsKey(leftColumn.ToString()))
            {
                MappingSurface.Connections.Remove(m_htLeftConnections[leftColumn.ToString()] as SurfaceConnection);
            }
            else
            {
                DoUnmapColumns(0, m_exColumnData.GetCellData(rowIndex), 0, m_inColumnData.GetCellData(rowIndex));
                FireValidationChangedEvent();
            }
            return true;
        }

        /// <summary>
        /// Used for drops onto the name tables. If the external column has no drawn connector, its
        /// current metadata mapping is found by Name in the full lists and unmapped first, so that
        /// a mapping hidden by a filter does not survive beside the new one.
        /// </summary>
        private void UpdateMappingForNewComboBoxInput(DataFlowObject leftColumn, DataFlowObject rightColumn)
        {
            //not previously mapped, remove pre-mapped
            if (!m_htLeftConnections.ContainsKey(leftColumn.ToString()))
            {
                DataFlowObject prevRightColumn = null;

                DataFlowObject[] availableExColumns = LoadExternalColumns(0);
                DataFlowObject[] mappedInColumns = LoadMappedColumns(0, availableExColumns);
                for (int i = 0; i < availableExColumns.Length; i++)
                {
                    if (availableExColumns[i].Name == leftColumn.Name)
                    {
                        // The two arrays are parallel, so the input entry at the same index is the
                        // external column's mapping, which may have a null Tag.
                        prevRightColumn = mappedInColumns[i];
                        break;
                    }
                }

                if (prevRightColumn != null)
                {
                    //remove mapping
                    DoUnmapColumns(0, leftColumn, 0, prevRightColumn);
                    FireValidationChangedEvent();
                }
            }

            //add
            MapTwoColumns(leftColumn, rightColumn);
        }


        /// <summary>
        /// Automatic mapping over the rows now in the two tables, so active filters limit it. It
        /// builds external-name lookups, optionally runs a suffix match when the input combo shows
        /// all inputs, and then runs two passes over the input columns. With onlyAvailableColumns
        /// true, columns already connected are left alone.
        /// </summary>
        protected void GenerateMappings(bool onlyAvailableColumns)
        {
            GeneratingMappings = true;

            string rightSelectedColumnDesc = this.ToolStripInputsComboBox.Text;

            int numExColumns = m_ExternalTable.GridControl.RowsNumber;
            // Despite the names, all four dictionaries hold external columns. Two are keyed by
            // exact ToString() text (dictionaryInColumns...), and two are keyed by upper-cased
            // text (dictionaryExColumns...), where the first column wins.
            Dictionary<string, DataFlowObject> dictionaryExColumnsNameCase = new Dictionary<string, DataFlowObject>(numExColumns);
            Dictionary<string, DataFlowObject> dictionaryInColumnsNameCase = new Dictionary<string, DataFlowObject>(numExColumns);
            Dictionary<string, DataFlowObject> dictionaryExColumnsTwoPartNameCase = new Dictionary<string, DataFlowObject>(numExColumns);
            Dictionary<string, DataFlowObject> dictionaryInColumnsTwoPartNameCase = new Dictionary<string, DataFlowObject>(numExColumns);
            bool firstPickUnique = true;
            bool twoPartFirstPickUnique = true;
            for(int i = 0; i < numExColumns; i++)
            {
                DataFlowObject dataFlowObject = m_ExternalTable.IndexingColumn.GetCellData(i);
                if (!onlyAvailableColumns || !IsLeftColumnMapped(dataFlowObject))
                {
                    string nameCaseInsensitive = dataFlowObject.ToString();
                    string nameUpper = nameCaseInsensitive.ToUpper();
                    dictionaryInColumnsNameCase.Add(nameCaseInsensitive, dataFlowObject);
                    // Two external names that differ only by case, such as "Id" and "ID", make the
                    // upper-cased key clash and clear firstPickUnique, so lookups then try the
                    // exact name first.
                    if (dictionaryExColumnsNameCase.ContainsKey(nameUpper))
                        firstPickUnique = false;
                    else
                        dictionaryExColumnsNameCase.Add(nameUpper, dataFlowObject);

                    // The same lookups are built on the last two name parts when ComponentHelper
                    // returns non-null, with twoPartFirstPickUnique tracking case clashes in the
                    // same way.
                    var nameTwoPartCaseInsensitive = ComponentHelper.GetLastTwoColumnNameParts(nameCaseInsensitive);
                    if (nameTwoPartCaseInsensitive != null)
                    {
                        var nameTwoPartUpper = nameTwoPartCaseInsensitive.ToUpper();
                        if (!dictionaryInColumnsTwoPartNameCase.ContainsKey(nameTwoPartCaseInsensitive))
                            dictionaryInColumnsTwoPartNameCase.Add(nameTwoPartCaseInsensitive, dataFlowObject);
                        if (dictionaryExColumnsTwoPartNameCase.ContainsKey(nameTwoPartUpper))
                            twoPartFirstPickUnique = false;
                        else
                            dictionaryExColumnsTwoPartNameCase.Add(nameTwoPartUpper, dataFlowObject);
                    }
                }
            }

            int numInColumns = m_InternalTable.GridControl.RowsNumber;
            // The suffix match runs only when the input combo's text contains the AllInputs
            // resource text. dictionaryExColumnsNameCase2 holds input columns by exact text and
            // dictionaryInColumnsNameCase2 holds them upper-cased.
            if (rightSelectedColumnDesc.Contains(Resources.AllInputs)) //add others only if there are other inputs
            {
                Dictionary<string, DataFlowObject> dictionaryExColumnsNameCase2 = new Dictionary<string, DataFlowObject>(numInColumns);
                Dictionary<string, DataFlowObject> dictionaryInColumnsNameCase2 = new Dictionary<string, DataFlowObject>(numInColumns);
                bool firstPickUnique2 = true;
                for (int i = 0; i < numInColumns; i++)
                {
                    DataFlowObject dataFlowObject = m_InternalTable.IndexingColumn.GetCellData(i);
                    string nameCaseInsensitive = dataFlowObject.ToString();
                    string nameUpper = nameCaseInsensitive.ToUpper();
                    if (!onlyAvailableColumns || !IsRightColumnMapped(dataFlowObject))
                    {
                        dictionaryExColumnsNameCase2.Add(nameCaseInsensitive, dataFlowObject);
                        if (dictionaryInColumnsNameCase2.ContainsKey(nameUpper))
                            firstPickUnique2 = false;
                        else
                            dictionaryInColumnsNameCase2.Add(nameUpper, dataFlowObject);
                    }
                }
                // With no case clashes on either side the upper-cased lookups are matched
                // directly. Otherwise the exact-text lookups go first, and the upper-cased ones
                // are tried only if some external name found no match.
                if (firstPickUnique && firstPickUnique2)
                {
                    MapUsingCastMap(dictionaryExColumnsNameCase, dictionaryInColumnsNameCase2);
                }
                else
                {
                    bool result = MapUsingCastMap(dictionaryInColumnsNameCase, dictionaryExColumnsNameCase2);
                    if (!result)
                    {
                        MapUsingCastMap(dictionaryExColumnsNameCase, dictionaryInColumnsNameCase2);
                    }
                }
            }
            // First pass for each input column: a whole-name match, exact text first when case
            // clashed, falling back to the two-part lookups when no whole name matched.
            for (int i = 0; i < numInColumns; i++)
            {
                DataFlowObject dataFlowObject = m_InternalTable.IndexingColumn.GetCellData(i);
                string nameCaseInsensitive = dataFlowObject.ToString();
                string nameUpper = nameCaseInsensitive.ToUpper();

                DataFlowObject mapToDataFlowObject = null;
                if (firstPickUnique)
                {
                    if (dictionaryExColumnsNameCase.ContainsKey(nameUpper))
                    {
                        mapToDataFlowObject = dictionaryExColumnsNameCase[nameUpper];
                    }
                }
                else
                {
                    if (dictionaryInColumnsNameCase.ContainsKey(nameCaseInsensitive))
                    {
                        mapToDataFlowObject = dictionaryInColumnsNameCase[nameCaseInsensitive];
                    }
                    else if (dictionaryExColumnsNameCase.ContainsKey(nameUpper))
                    {
                        mapToDataFlowObject = dictionaryExColumnsNameCase[nameUpper];
                    }
                }

                if (mapToDataFlowObject == null)
                {
                    var twoParts = ComponentHelper.GetLastTwoColumnNameParts(nameCaseInsensitive);
                    if (twoParts == null)
                        continue;

                    var twoPartsUpper = twoParts.ToUpper();
                    if (twoPartFirstPickUnique)
                    {
                        if (dictionaryExColumnsTwoPartNameCase.ContainsKey(twoPartsUpper))
                        {
                            mapToDataFlowObject = dictionaryExColumnsTwoPartNameCase[twoPartsUpper];
                        }
                    }
                    else
                    {
                        if (dictionaryInColumnsTwoPartNameCase.ContainsKey(twoParts))
                        {
                            mapToDataFlowObject = dictionaryInColumnsTwoPartNameCase[twoParts];
                        }
                        else if (dictionaryExColumnsTwoPartNameCase.ContainsKey(twoPartsUpper))
                        {
                            mapToDataFlowObject = dictionaryExColumnsTwoPartNameCase[twoPartsUpper];
                        }
                    }
                }

                if (mapToDataFlowObject != null)
                {
                    bool doMapping = true;
                    if (onlyAvailableColumns)
                    {
                        // With onlyAvailableColumns, a pair is skipped when either side already
                        // has a connector, including one made earlier in this same pass.
                        if (IsRightColumnMapped(dataFlowObject) || IsLeftColumnMapped(mapToDataFlowObject))
                            doMapping = false;
                    }

                    if (doMapping)
                    {
                        MapTwoColumns(mapToDataFlowObject, dataFlowObject);
                    }
                }
            }

            // Second pass with whole-name matching only. It checks the upper-cased key when names
            // are unique and then the exact-text and upper-cased keys, so inputs still unpaired
            // after the first pass can match by whole name.
            for (int i = 0; i < numInColumns; i++)
            {
                DataFlowObject dataFlowObject = m_InternalTable.IndexingColumn.GetCellData(i);
                string nameCaseInsensitive = dataFlowObject.ToString();
                string nameUpper = nameCaseInsensitive.ToUpper();
                DataFlowObject mapToDataFlowObject = null;
                if (firstPickUnique)
                {
                    if (dictionaryExColumnsNameCase.ContainsKey(nameUpper))
                    {
                        mapToDataFlowObject = dictionaryExColumnsNameCase[nameUpper];
                    }
                }
                if (mapToDataFlowObject == null)
                {
                    if (dictionaryInColumnsNameCase.ContainsKey(nameCaseInsensitive))
                    {
                        mapToDataFlowObject = dictionaryInColumnsNameCase[nameCaseInsensitive];
                    }
                    else if (dictionaryExColumnsNameCase.ContainsKey(nameUpper))
                    {
                        mapToDataFlowObject = dictionaryExColumnsNameCase[nameUpper];
                    }
                }

                if (mapToDataFlowObject != null)
                {
                    bool doMapping = true;
                    if (onlyAvailableColumns)
                    {
                        if (IsRightColumnMapped(dataFlowObject) || IsLeftColumnMapped(mapToDataFlowObject))
                            doMapping = false;
                    }

                    if (doMapping)
                    {
                        MapTwoColumns(mapToDataFlowObject, dataFlowObject);
                    }
                }
            }

            GeneratingMappings = false;
        }

        /// <summary>
        /// Clears the row's hyperlink cell, unmaps the row's external column and rebuilds the view,
        /// which drops or refreshes the row depending on the display mode.
        /// </summary>
        protected override void DeleteMainGridRow(int rowIndex)
        {
            m_hyperlinkColumn.FillCellData(rowIndex, new DataFlowObject());
            UnmapTwoColumns(m_exColumnData.GetCellData(rowIndex), rowIndex);
            _RefreshData();
        }

        /// <summary>
        /// For each left key, longest first, it picks the longest right key that ends with the left
        /// key right after a MappingCandidatesSeperator character. For example, with left key
        /// CustomerId the right key Orders+separator+CustomerId matches, while OrderCustomerId does
        /// not. It returns false if any left key found no match, but the matches that were found
        /// are still mapped.
        /// </summary>
        private bool MapUsingCastMap(Dictionary<string, DataFlowObject> dictionaryLeftColumnsNameCase, Dictionary<string, DataFlowObject> dictionaryRightColumnsNameCase)
        {
            bool result = true;
            foreach (var kvpUnmapped in dictionaryLeftColumnsNameCase.OrderByDescending(x => x.Key.Length))
            {
                string nameUnmapped = kvpUnmapped.Key;

                string nameMatch = null;
                foreach (var kvpMatch in dictionaryRightColumnsNameCase)
                {
                    string nameCandidate = kvpMatch.Key;
                    if (nameCandidate.EndsWith(nameUnmapped))
                    {
                        // i is the position just before the suffix; i < 0 means the candidate
                        // equals the key, which has no separator and is rejected.
                        int i = nameCandidate.Length - nameUnmapped.Length - 1;
                        if (i >= 0 && nameCandidate.Substring(i, 1) == Resources.MappingCandidatesSeperator)
                        {
                            if (nameMatch == null || nameCandidate.Length > nameMatch.Length)
                            {
                                nameMatch = nameCandidate;
                            }
                        }
                    }
                }
                if (nameMatch == null)
                {
                    result = false;
                }
                else
                {
                    MapTwoColumns(kvpUnmapped.Value, dictionaryRightColumnsNameCase[nameMatch]);
                }
            }

            return result;
        }

        /// <summary>
        /// Returns the same array when the filter is blank. Otherwise it returns a new array of
        /// columns whose lower-cased Name matches the lower-cased filter by the chosen method; a
        /// method value outside the three yields an empty result.
        /// </summary>
        private DataFlowObject[] FilterColumns(DataFlowObject[] columns, string filter, MappingsSearchMethod searchMethod)
        {
            if (String.IsNullOrWhiteSpace(filter))
                return columns;

            string filterLower = filter.ToLower();
            ArrayList result = new ArrayList();
            foreach (DataFlowObject column in columns)
            {
                if (searchMethod == MappingsSearchMethod.Contains && column.Name.ToLower().Contains(filterLower))
                {
                    result.Add(column);
                }
                else if (searchMethod == MappingsSearchMethod.StartsWith && column.Name.ToLower().StartsWith(filterLower))
                {
                    result.Add(column);
                }
                else if (searchMethod == MappingsSearchMethod.EndsWith && column.Name.ToLower().EndsWith(filterLower))
                {
                    result.Add(column);
                }
            }
            return (DataFlowObject[])result.ToArray(typeof(DataFlowObject));
        }

        /// <summary>
        /// Matches by Name, not by reference, because the arrays come from separate Load calls.
        /// </summary>
        private bool FilterColumnListContains(DataFlowObject[] columns, DataFlowObject column)
        {
            foreach (DataFlowObject item in columns)
            {
                if (item.Name == column.Name)
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Appends the mismatch lines from GetColumnTypeTrunkWarningHint to the base tooltip for
        /// external cells in the main grid.
        /// </summary>
        protected void gridColumnExternal_GridColumnTooltipDataNeeded(object sender, GridColumnTooltipDataNeededEventArgs args)
        {
            base.TooltipDataNeeded(args);
            args.TooltipText += GetColumnTypeTrunkWarningHint(args.DataFlowColumn);
        }

        /// <summary>
        /// Each filter or display change stores its value and rebuilds the whole view, because
        /// _RefreshData reads all of these fields.
        /// </summary>
        protected override void _LeftFilterTextChanged(string text)
        {
            leftFilterString = text;
            _RefreshData();
        }

        protected override void _RightFilterTextChanged(string text)
        {
            rightFilterString = text;
            _RefreshData();
        }

        protected override void _DisplayFilterChanged(DisplayMappings displayMappings)
        {
            m_Mappings = displayMappings;
            _RefreshData();
        }

        protected override void _ColumnsPlaceFilterChanged(FilterMappings filterMappings)
        {
            m_Columns = filterMappings;
            _RefreshData();
        }

        protected override void _ColumnsSearchMethodChanged(MappingsSearchMethod mappingsSearchMethod)
        {
            m_SearchMethod = mappingsSearchMethod;
            _RefreshData();
        }

        protected override void _BottomFilterTextChanged(string text)
        {
            bottomFilterString = text;
            _RefreshData();
        }
        /// <summary>
        /// The dialog title names the input combo's text for a base destination, or the first
        /// input's Name otherwise; with no inputs it is left empty.
        /// </summary>
        protected override void _ShowInfo()
        {
            string columnName = String.Empty;
            DataFlowObject[] inputs = LoadInputs();
            if (inputs.Length > 0)
            {
                columnName = m_isBaseDestination ? ToolStripInputsComboBox.Text : inputs[0].Name;
            }
            MessageBox.Show(infoColumnsText,
                String.Format(Resources.MappingsFor_Schema, columnName),
                MessageBoxButtons.OK, MessageBoxIcon.Information);
        }
        /// <summary>
        /// Clears whichever filter box is non-blank, refreshes only if something was cleared, and
        /// reports whether it did.
        /// </summary>
        private bool ClearFilterStrings()
        {
            var res = false;
            if (!String.IsNullOrWhiteSpace(leftFilterString))
            {
                TextBoxFilterLeft.Text = String.Empty;
                res = true;
            }
            if (!String.IsNullOrWhiteSpace(rightFilterString))
            {
                TextBoxFilterRight.Text = String.Empty;
                res = true;
            }
            if (res)
            {
                _RefreshData();
            }
            return res;
        }
        /// <summary>
        /// Writes one line per external table row. A connected column gives input name, separator
        /// and external name; an unconnected one gives the separator and external name. SetMappings
        /// parses this format back.
        /// </summary>
        private string GetMappingsString()
        {
            StringBuilder sb = new StringBuilder();
            int count = ExternalTable.GridControl.RowsNumber;
            for (int i = 0; i < count; i++)
            {
                var leftColumn = ExternalTable.IndexingColumn.GetCellData(i);
                if (IsLeftColumnMapped(leftColumn))
                {
                    // The connector's destination object is the input column, as
                    // OnSurfaceConnectionAdded records it.
                    var rightColumn = (DataFlowObject)((SurfaceConnection)m_htLeftConnections[leftColumn.ToString()]).DestinationConnectorObject;
                    sb.AppendFormat("{0} {1} {2}", rightColumn.Name, mappingColumnSeperator, leftColumn.Name);
                }
                else
                {
                    sb.AppendFormat("{0} {1}", mappingColumnSeperator, leftColumn.Name);
                }
                sb.AppendLine();
            }
            return sb.ToString();
        }
        /// <summary>
        /// Replaces every drawn mapping with the text's pairs. The surface is cleared first, so
        /// those removals unmap the metadata, and the view is refreshed before and after. Lookups
        /// are by upper-cased text with the first duplicate winning, so matching ignores case.
        /// </summary>
        private void SetMappings(string mappings)
        {
            this.MappingSurface.Connections.Clear();
            _RefreshData();

            GeneratingMappings = true;

            int numExColumns = m_ExternalTable.GridControl.RowsNumber;
            Hashtable hashExColumns = new Hashtable(numExColumns);
            for (int i = 0; i < numExColumns; i++)
            {
                var exColumn = m_ExternalTable.IndexingColumn.GetCellData(i);
                var exColumnKey = exColumn.ToString().ToUpper();
                if (!hashExColumns.ContainsKey(exColumnKey))
                {
                    hashExColumns.Add(exColumnKey, exColumn);
                }
            }

            int numInColumns = m_InternalTable.GridControl.RowsNumber;
            Hashtable hashInColumns = new Hashtable(numInColumns);
            for (int i = 0; i < numInColumns; i++)
            {
                var inColumn = m_InternalTable.IndexingColumn.GetCellData(i);
                var inColumnKey = inColumn.ToString().ToUpper();
                if (!hashInColumns.ContainsKey(inColumnKey))
                {
                    hashInColumns.Add(inColumnKey, inColumn);
                }
            }

            // Splitting on the separator with RemoveEmptyEntries means a line holding only the
            // separator and an external name gives one part and is skipped, leaving that column
            // unmapped. Lines naming unknown columns are skipped as well.
            var mappingPairs = mappings.Replace("\r\n", "\n").Split('\n');
            foreach (var mapping in mappingPairs)
            {
                if (!String.IsNullOrWhiteSpace(mapping))
                {
                    var dfosPair = mapping.Split(new[] { mappingColumnSeperator }, StringSplitOptions.RemoveEmptyEntries);
                    if (dfosPair.Length == 2) // assert pair
                    {
                        var inColumnKey = dfosPair[0].Trim().ToUpper();
                        var exColumnKey = dfosPair[1].Trim().ToUpper();
                        if (hashInColumns.Contains(inColumnKey) && hashExColumns.Contains(exColumnKey))
                        {
                            var inColumn = (DataFlowObject)hashInColumns[inColumnKey];
                            var exColumn = (DataFlowObject)hashExColumns[exColumnKey];
                            MapTwoColumns(exColumn, inColumn);
                        }
                    }
                }
            }

            GeneratingMappings = false;
            _RefreshData();
        }

        /// <summary>
        /// Counts mapped and unmapped entries by Tag in the parallel arrays and lists unmapped
        /// external names, comma-separated. With 5 external columns and 3 mapped, the text reads 5,
        /// 3, 2 and names the two. The result is stored for _ShowInfo and the counts go to the info
        /// button's tooltip.
        /// </summary>
        private void UpdateInfo(DataFlowObject[] extColumns, DataFlowObject[] mappedInColumns)
        {
            int unmappedCount = 0, mappedCount = 0;
            StringBuilder sb = new StringBuilder();
            sb.AppendFormat(Resources.SourceColumnsCount_D, extColumns.Length);
            sb.AppendLine();
            for (int i = 0; i < mappedInColumns.Length; i++)
            {
                if (mappedInColumns[i].Tag == null)
                {
                    unmappedCount++;
                }
                else
                {
                    mappedCount++;
                }
            }
            sb.AppendFormat(Resources.MappedColumnsCount_D, mappedCount);
            sb.AppendLine();
            sb.AppendFormat(Resources.UnmappedColumnsCount_D, unmappedCount);
            if (unmappedCount > 0)
            {
                sb.Append(Environment.NewLine);
                sb.Append(Resources.UnmappedColumnsHint);
                int c = 0;
                for (int i = 0; i < mappedInColumns.Length; i++)
                {
                    if (mappedInColumns[i].Tag == null)
                    {
                        if (c > 0)
                        {
                            sb.Append(", ");
                        }
                        c++;
                        sb.Append(extColumns[i].Name);
                    }
                }
                sb.Append(Environment.NewLine);
            }
            infoColumnsText = sb.ToString();

            ToolStripInfoButton.ToolTipText = String.Format(Res.DataFlowMappingControlResources.InfoColumns_2P, mappedCount, unmappedCount);
        }

        #region UI events
        /// <summary>
        /// Records the new connector in both hashtables (an existing entry for the same text is
        /// kept) and maps the metadata unless a redraw is running. If DoMapColumns refuses, the
        /// connector is removed again. On success outside a redraw, the matching main-grid row's
        /// hyperlink and input cells are set to the input column.
        /// </summary>
        private void OnSurfaceConnectionAdded(object sender, SurfaceConnectionEventArgs e)
        {
            DataFlowObject exColumn = e.Connection.SourceConnectorObject as DataFlowObject;
            DataFlowObject inColumn = e.Connection.DestinationConnectorObject as DataFlowObject;

            if (exColumn == null || inColumn == null)
                return;

            if (!m_htLeftConnections.ContainsKey(exColumn.ToString()))
                m_htLeftConnections.Add(exColumn.ToString(), e.Connection);
            if (!m_htRightConnections.ContainsKey(inColumn.ToString()))
                m_htRightConnections.Add(inColumn.ToString(), e.Connection);

            bool mapped = true;
            if (!m_changingConnection && !DoMapColumns(0, exColumn, 0, inColumn))
            {
                MappingSurface.Connections.Remove(e.Connection);
                mapped = false;
            }

            if (!mapped)
                return;

            if (m_changingConnection)
                return;

            int rowIndex = m_exColumnData.FindCellContainingString(0, exColumn.ToString());
            if (rowIndex == -1)
                return;

            m_hyperlinkColumn.FillCellData(rowIndex, inColumn);
            m_inColumnData.FillCellData(rowIndex, inColumn);
        }
        /// <summary>
        /// The surface's map-columns menu item only fills columns that are not mapped yet.
        /// </summary>
        private void OnMapColumnsMenuItemClicked(object sender, EventArgs e)
        {
            GenerateMappings(true);
        }
        /// <summary>
        /// A drop onto the external name column: the drag ids mean the source is an input column
        /// and the destination is the external one.
        /// </summary>
        void MapSurface_ColumnDragDropped(object sender, ColumnDragDroppedEventArgs e)
        {
            UpdateMappingForNewComboBoxInput(e.DestinationColumn, e.SourceColumn);
            _RefreshData();
        }
        void RightColumn_ColumnDragDropped(object sender, ColumnDragDroppedEventArgs e)
        {
            UpdateMappingForNewComboBoxInput(e.SourceColumn, e.DestinationColumn);
            _RefreshData();
        }
        /// <summary>
        /// Runs when an input is picked in a main-grid row's combo. It unmaps the row, maps the new
        /// column, and falls back to the original input column if the new one is refused. The
        /// combo's open state is read from MainGrid's private m_comboBox field first, so the combo
        /// can be reopened on the same row after the refresh.
        /// </summary>
        void EXColumnsControl_ControlContentsChanged(object sender, ControlContentsChangedEventArgs e)
        {
            if (m_bChangingDestInputDropDown)
                return;
            m_bChangingDestInputDropDown = true;

            bool dropedDown = ((ComboBox)Utils.GetField(MainGrid, "m_comboBox")).DroppedDown;

            var leftColumn = m_exColumnData.GetCellData(e.RowIndex);
            var initialRightColumn = m_inColumnData.GetCellData(e.RowIndex);
            if (UnmapTwoColumns(leftColumn, e.RowIndex))
            {
                bool result = MapTwoColumns(leftColumn, e.NewColumn);
                if (!result)
                {
                    result = MapTwoColumns(leftColumn, initialRightColumn);
                }
                if (result)
                {
                    if (dropedDown)
                    {
                        try
                        {
                            // Exceptions from the reflected OnLimitedRefreshColumns call are
                            // caught and ignored.
                            typeof(Microsoft.SqlServer.Management.UI.Grid.GridControl).InvokeMember("OnLimitedRefreshColumns", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.InvokeMethod, null, this.MainGrid, null);
                        }
                        catch (Exception)
                        { }
                    }
                    
                    _RefreshData();

                    // Edit state is restored only if the same external column is still in that row
                    // after the refresh; filtering can move or drop it.
                    if (m_exColumnData.GetCellData(e.RowIndex).Name == leftColumn.Name)
                    {
                        if (dropedDown)
                        {
                            MainGrid.StartCellEdit(e.RowIndex, 1);
                            ((ComboBox)Utils.GetField(MainGrid, "m_comboBox")).DroppedDown = true;
                        }
                        else
                        {
                            MainGrid.SetSelectedCell(e.RowIndex, 1);
                        }
                    }
                }
                else
                {
                    // Cancels the combo change when the new and the original mapping are both
                    // refused, or when the unmap was refused.
                    e.CancelAction = true;
                }
            }
            else
            {
                e.CancelAction = true;
            }

            m_bChangingDestInputDropDown = false;
        }
        /// <summary>
        /// An input column dropped onto a main-grid row maps that row's external column to it and
        /// refreshes the view.
        /// </summary>
        void OutputColumnsControl_ColumnDropped(object sender, ColumnDroppedEventArgs e)
        {
            MapTwoColumns(m_exColumnData.GetCellData(e.RowIndex), e.Column);
            _RefreshData();
        }
        #endregion
    }
}
