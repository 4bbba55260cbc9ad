// Stand-in for the SSIS designer: the grid of the editors' column pages and the mapping surface that links the columns of two tables, over DataGridView.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Microsoft.DataTransformationServices.DataFlowUI;

namespace Microsoft.SqlServer.Management.UI.Grid
{
    /// <summary>The kinds of grid cell.</summary>
    public static class GridColumnType
    {
        public const int Text = 1;
        public const int Button = 2;
        public const int Bitmap = 3;
        public const int Checkbox = 4;
        public const int Hyperlink = 5;
        public const int LineNumber = 6;
    }

    public enum GridColumnWidthType { InPixels, InAverageFontChar }

    public enum GridSelectionType { SingleCell, SingleRow, SingleColumn, CellBlocks, RowBlocks, ColumnBlocks }

    public enum GridColumnHeaderType { Text, CheckBox, TextAndCheckBox, Bitmap }

    public enum GridCheckBoxState { Checked, Unchecked, Indeterminate, None, Disabled }

    public class GridColumnInfo
    {
        public GridColumnWidthType WidthType { get; set; }
        public int ColumnWidth { get; set; } = 100;
        public int ColumnType { get; set; } = GridColumnType.Text;
        public GridColumnHeaderType HeaderType { get; set; }
        public bool IsUserResizable { get; set; } = true;
    }

    /// <summary>One cell: its kind, its text and the object behind it.</summary>
    public class GridCell
    {
        public GridCell(int type, string text)
        {
            CellType = type;
            Text = text;
        }

        public int CellType { get; }
        public string Text { get; set; }
        public object Tag { get; set; }
        public Brush TextBrush { get; set; }
    }

    public class GridSpecialEventArgs : EventArgs
    {
        public GridSpecialEventArgs(long rowIndex, int columnIndex)
        {
            RowIndex = rowIndex;
            ColumnIndex = columnIndex;
        }

        public long RowIndex { get; }
        public int ColumnIndex { get; }
    }

    public delegate void GridSpecialEventHandler(object sender, GridSpecialEventArgs e);

    public class MouseButtonDoubleClickedEventArgs : GridSpecialEventArgs
    {
        public MouseButtonDoubleClickedEventArgs(long rowIndex, int columnIndex) : base(rowIndex, columnIndex) { }
    }

    public delegate void MouseButtonDoubleClickedEventHandler(object sender, MouseButtonDoubleClickedEventArgs e);

    public class KeyPressedOnCellEventArgs : EventArgs
    {
        public KeyPressedOnCellEventArgs(long rowIndex, int columnIndex, Keys key)
        {
            RowIndex = rowIndex;
            ColumnIndex = columnIndex;
            Key = key;
        }

        public long RowIndex { get; }
        public int ColumnIndex { get; }
        public Keys Key { get; }
    }

    public delegate void KeyPressedOnCellEventHandler(object sender, KeyPressedOnCellEventArgs e);

    /// <summary>A grid of cells in rows and typed columns; the cells are GridCell objects.</summary>
    public class GridControl : UserControl, System.ComponentModel.ISupportInitialize
    {
        protected readonly DataGridView m_grid = new DataGridView
        {
            Dock = DockStyle.Fill,
            AllowUserToAddRows = false,
            AllowUserToDeleteRows = false,
            RowHeadersVisible = false,
            ReadOnly = true,
            SelectionMode = DataGridViewSelectionMode.CellSelect
        };

        readonly List<GridColumnInfo> columns = new List<GridColumnInfo>();
        readonly List<GridCell[]> rows = new List<GridCell[]>();
        int initDepth;

        public event KeyPressedOnCellEventHandler KeyPressedOnCell;
        public event MouseButtonDoubleClickedEventHandler MouseButtonDoubleClicked;
        public event GridSpecialEventHandler GridSpecialEvent;

        public GridControl()
        {
            Controls.Add(m_grid);
            m_grid.KeyDown += (s, e) =>
            {
                if (m_grid.CurrentCell != null)
                    KeyPressedOnCell?.Invoke(this, new KeyPressedOnCellEventArgs(m_grid.CurrentCell.RowIndex, m_grid.CurrentCell.ColumnIndex, e.KeyCode));
            };
            m_grid.CellDoubleClick += (s, e) =>
            {
                if (e.RowIndex >= 0)
                    MouseButtonDoubleClicked?.Invoke(this, new MouseButtonDoubleClickedEventArgs(e.RowIndex, e.ColumnIndex));
            };
            m_grid.CellContentClick += (s, e) =>
            {
                if (e.RowIndex >= 0 && e.ColumnIndex >= 0 && columns[e.ColumnIndex].ColumnType == GridColumnType.Hyperlink)
                    GridSpecialEvent?.Invoke(this, new MouseButtonDoubleClickedEventArgs(e.RowIndex, e.ColumnIndex));
            };
        }

        public GridSelectionType SelectionType { get; set; }

        /// <summary>When set, the grid keeps an empty row at its end.</summary>
        public bool LastRowBlank { get; set; }

        public int RowsNumber => rows.Count;

        public int ColumnsNumber => columns.Count;

        public void BeginInit() { initDepth++; }

        public void EndInit()
        {
            if (initDepth > 0)
                initDepth--;
            if (initDepth == 0)
                Redraw();
        }

        public void AddColumn(GridColumnInfo info)
        {
            columns.Add(info);
            DataGridViewColumn column = info.ColumnType == GridColumnType.Checkbox ? new DataGridViewCheckBoxColumn()
                : info.ColumnType == GridColumnType.Hyperlink ? new DataGridViewLinkColumn()
                : (DataGridViewColumn)new DataGridViewTextBoxColumn();
            if (info.WidthType == GridColumnWidthType.InPixels)
                column.Width = Math.Max(info.ColumnWidth, 2);
            else
                column.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            column.Resizable = info.IsUserResizable ? DataGridViewTriState.True : DataGridViewTriState.False;
            m_grid.Columns.Add(column);
            foreach (var row in rows.ToList())
                rows[rows.IndexOf(row)] = row.Concat(new GridCell[1]).ToArray();
        }

        public void SetHeaderInfo(int columnIndex, string text, GridCheckBoxState checkboxState)
        {
            m_grid.Columns[columnIndex].HeaderText = text;
        }

        public void AddRow(GridCell[] cells)
        {
            rows.Add(cells);
            Redraw();
        }

        public void DeleteAllRows()
        {
            rows.Clear();
            Redraw();
        }

        public void DeleteRow(int rowIndex)
        {
            rows.RemoveAt(rowIndex);
            Redraw();
        }

        public void SetCellInfo(int rowIndex, int columnIndex, GridCell cell)
        {
            rows[rowIndex][columnIndex] = cell;
            Redraw();
        }

        public GridCell GetCellInfo(int rowIndex, int columnIndex) => rows[rowIndex][columnIndex];

        public string GetCellString(int rowIndex, int columnIndex) => rows[rowIndex][columnIndex]?.Text;

        /// <summary>The first row at or after startRow whose cell in the column shows the text; -1 when none does.</summary>
        public int FindCellContainingString(int columnIndex, int startRow, string text)
        {
            for (int i = Math.Max(0, startRow); i < rows.Count; i++)
                if (rows[i][columnIndex]?.Text == text)
                    return i;
            return -1;
        }

        public void SelectRow(int rowIndex)
        {
            if (rowIndex >= 0 && rowIndex < m_grid.Rows.Count)
                m_grid.CurrentCell = m_grid.Rows[rowIndex].Cells[0];
        }

        public void SetSelectedCell(int rowIndex, int columnIndex)
        {
            if (rowIndex >= 0 && rowIndex < m_grid.Rows.Count)
                m_grid.CurrentCell = m_grid.Rows[rowIndex].Cells[columnIndex];
        }

        public void StartCellEdit(int rowIndex, int columnIndex)
        {
            SetSelectedCell(rowIndex, columnIndex);
            m_grid.BeginEdit(true);
        }

        public void StopCellEdit(bool commit)
        {
            if (commit)
                m_grid.EndEdit();
            else
                m_grid.CancelEdit();
        }

        /// <summary>The rows of the selected cells, each once, in ascending order.</summary>
        public int[] GetSelectedRowsSorted() =>
            m_grid.SelectedCells.Cast<DataGridViewCell>().Select(c => c.RowIndex).Distinct().OrderBy(i => i).ToArray();

        public void ResizeGrid() { m_grid.PerformLayout(); }

        void Redraw()
        {
            if (initDepth > 0)
                return;
            m_grid.Rows.Clear();
            foreach (var row in rows)
            {
                int index = m_grid.Rows.Add();
                for (int c = 0; c < row.Length && c < m_grid.Columns.Count; c++)
                    m_grid.Rows[index].Cells[c].Value = columns[c].ColumnType == GridColumnType.Checkbox ? (object)(row[c]?.Text == "1") : row[c]?.Text;
            }
        }
    }

    /// <summary>The grid of the designer's dialogs; cells are edited through its combo box.</summary>
    public class DlgGridControl : GridControl
    {
        protected ComboBox m_comboBox = new ComboBox { DropDownStyle = ComboBoxStyle.DropDownList };
    }
}

namespace Microsoft.DataWarehouse.Controls
{
    /// <summary>A surface that shows tables side by side and draws a line for each connection between their rows.</summary>
    public class MappingSurfaceControl : UserControl
    {
        public enum MappingConnectorStyle { Straight, StateMachine }

        public enum EdgeDirectedness { LeftToRight, RightToLeft, Undirected }

        public MappingConnectorStyle ConnectorStyle { get; set; }

        public EdgeDirectedness EdgeDirectednessStyle { get; set; }

        public bool IsConnectionSelectable { get; set; }
    }
}

namespace Microsoft.DataTransformationServices.DataFlowUI
{
    using Microsoft.SqlServer.Management.UI.Grid;

    public class ColumnDragDroppedEventArgs : EventArgs
    {
        public ColumnDragDroppedEventArgs(DataFlowObject sourceColumn, DataFlowObject destinationColumn)
        {
            SourceColumn = sourceColumn;
            DestinationColumn = destinationColumn;
        }

        public DataFlowObject SourceColumn { get; }
        public DataFlowObject DestinationColumn { get; }
    }

    public delegate void ColumnDragDroppedEventHandler(object sender, ColumnDragDroppedEventArgs e);

    public class ColumnDroppedEventArgs : EventArgs
    {
        public ColumnDroppedEventArgs(int rowIndex, DataFlowObject column)
        {
            RowIndex = rowIndex;
            Column = column;
        }

        public int RowIndex { get; }
        public DataFlowObject Column { get; }
    }

    public delegate void ColumnDroppedEventHandler(object sender, ColumnDroppedEventArgs e);

    public class ControlContentsChangedEventArgs : EventArgs
    {
        public ControlContentsChangedEventArgs(int rowIndex, DataFlowObject newColumn)
        {
            RowIndex = rowIndex;
            NewColumn = newColumn;
        }

        public int RowIndex { get; }
        public DataFlowObject NewColumn { get; }

        /// <summary>Set by a handler to keep the cell's old value.</summary>
        public bool CancelAction { get; set; }
    }

    public delegate void ControlContestChangedEventHandler(object sender, ControlContentsChangedEventArgs e);

    /// <summary>The grid of a column page; its columns are DataFlowGridColumn objects that fill their own cells.</summary>
    public class DataFlowComponentGrid : DlgGridControl
    {
        readonly List<DataFlowGridColumn> dataFlowColumns = new List<DataFlowGridColumn>();

        public void AddDataFlowGridColumn(DataFlowGridColumn column)
        {
            column.HostGrid = this;
            column.ColumnIndex = dataFlowColumns.Count;
            dataFlowColumns.Add(column);
        }

        public void InitializeColumns()
        {
            foreach (var column in dataFlowColumns)
                column.InitializeColumn();
        }

        /// <summary>Adds a row of the columns' default cells.</summary>
        public void AddDefaultRow()
        {
            AddRow(dataFlowColumns.Select(c => c.GetDefaultCell()).ToArray());
        }

        public void DeleteGridRow(int rowIndex) { DeleteRow(rowIndex); }

        /// <summary>The data-flow object shown in a cell; an empty one where the cell holds none.</summary>
        public DataFlowObject GetCellData(int rowIndex, int columnIndex) =>
            GetCellInfo(rowIndex, columnIndex)?.Tag as DataFlowObject ?? new DataFlowObject();
    }

    /// <summary>A column of a DataFlowComponentGrid: it makes its cells from data-flow objects.</summary>
    public class DataFlowGridColumn
    {
        int startIndex;

        string title;

        public DataFlowGridColumn(string title, int width)
        {
            this.title = title;
            ColumnWidth = width;
        }

        public event ColumnDragDroppedEventHandler ColumnDragDropped;
        public event ColumnDroppedEventHandler ColumnDropped;
        public event ControlContestChangedEventHandler ControlContentsChanged;
        public event GridColumnTooltipDataNeededEventHandler GridColumnTooltipDataNeeded;

        /// <summary>The header text; a change shows at once in a grid the column is in.</summary>
        public string ColumnTitle
        {
            get { return title; }
            set
            {
                title = value;
                if (HostGrid != null && ColumnIndex < HostGrid.ColumnsNumber)
                    HostGrid.SetHeaderInfo(ColumnIndex, title, GridCheckBoxState.None);
            }
        }

        public int ColumnWidth { get; }
        public int ColumnIndex { get; internal set; }
        public DataFlowComponentGrid HostGrid { get; internal set; }
        public int FromDragDropID { get; set; }
        public int ToDragDropId { get; set; }

        public virtual GridCell GetDefaultCell() => new GridCell(GridColumnType.Text, string.Empty);

        /// <summary>Adds the column to its grid; the width is a share of the grid's width.</summary>
        public virtual void InitializeColumn()
        {
            HostGrid.AddColumn(new GridColumnInfo { WidthType = GridColumnWidthType.InAverageFontChar, ColumnWidth = ColumnWidth, ColumnType = GridColumnType.Text });
            HostGrid.SetHeaderInfo(ColumnIndex, title, GridCheckBoxState.None);
        }

        public virtual void FillCellData(int rowIndex, DataFlowObject columnData)
        {
            HostGrid.SetCellInfo(rowIndex, ColumnIndex, new GridCell(GridColumnType.Text, columnData?.Name ?? string.Empty) { Tag = columnData });
        }

        public DataFlowObject GetCellData(int rowIndex) => HostGrid.GetCellData(rowIndex, ColumnIndex);

        public int FindCellContainingString(int startRow, string text) => HostGrid.FindCellContainingString(ColumnIndex, startRow, text);

        /// <summary>Rows are found by the text of their cells; nothing is cached to rebuild.</summary>
        public void RebuildLookupHashtable() { }

        protected virtual int CompareCells(object cellData1, object cellData2) => CompareStringCells(cellData1, cellData2);

        protected int CompareStringCells(object cellData1, object cellData2) =>
            string.Compare(Convert.ToString(cellData1), Convert.ToString(cellData2), StringComparison.CurrentCulture);

        /// <summary>Redraws the column from its first shown row (startIndex).</summary>
        void ReShowGridColumn(int columnIndex)
        {
            if (HostGrid != null && startIndex >= 0 && startIndex < HostGrid.RowsNumber)
                HostGrid.SelectRow(startIndex);
        }

        protected void OnColumnDragDropped(DataFlowObject source, DataFlowObject destination) => ColumnDragDropped?.Invoke(this, new ColumnDragDroppedEventArgs(source, destination));

        protected void OnColumnDropped(int rowIndex, DataFlowObject column) => ColumnDropped?.Invoke(this, new ColumnDroppedEventArgs(rowIndex, column));

        protected bool OnControlContentsChanged(int rowIndex, DataFlowObject newColumn)
        {
            var args = new ControlContentsChangedEventArgs(rowIndex, newColumn);
            ControlContentsChanged?.Invoke(this, args);
            return !args.CancelAction;
        }

        public string GetTooltip(DataFlowObject column)
        {
            var args = new GridColumnTooltipDataNeededEventArgs(column);
            GridColumnTooltipDataNeeded?.Invoke(this, args);
            return args.TooltipText;
        }
    }

    /// <summary>A column that shows the names of data-flow objects.</summary>
    public class DataFlowColumnNameGridColumn : DataFlowGridColumn
    {
        public DataFlowColumnNameGridColumn(string title, int width) : base(title, width) { }
    }

    /// <summary>A column whose cells pick one of the available input columns.</summary>
    public class DataFlowInputColumnGridColumn : DataFlowGridColumn
    {
        public DataFlowInputColumnGridColumn(string title, int width) : base(title, width) { }

        public bool UniqueNames { get; set; }
        public bool ShowEmptyValue { get; set; }
        public IList AvailableInputColumns { get; set; }

        /// <summary>Puts the chosen input column into a row, unless a handler cancels the change.</summary>
        public void ChooseInputColumn(int rowIndex, DataFlowObject column)
        {
            if (OnControlContentsChanged(rowIndex, column))
                FillCellData(rowIndex, column);
        }
    }

    /// <summary>A titled table of one column of data-flow objects, shown on a mapping surface.</summary>
    public class DataFlowComponentMetadataTable
    {
        public DataFlowComponentMetadataTable(string title)
        {
            Title = title;
        }

        public string Title { get; }
        public DataFlowComponentGrid GridControl { get; } = new DataFlowComponentGrid();
        public DataFlowGridColumn IndexingColumn { get; set; }
    }

    /// <summary>A line between a row of one table and a row of another.</summary>
    public class SurfaceConnection
    {
        public SurfaceConnection(object source, DataFlowComponentMetadataTable sourceTable, object destination, DataFlowComponentMetadataTable destinationTable)
        {
            SourceConnectorObject = source;
            SourceTable = sourceTable;
            DestinationConnectorObject = destination;
            DestinationTable = destinationTable;
        }

        public object SourceConnectorObject { get; }
        public DataFlowComponentMetadataTable SourceTable { get; }
        public object DestinationConnectorObject { get; }
        public DataFlowComponentMetadataTable DestinationTable { get; }
    }

    public class SurfaceConnectionEventArgs : EventArgs
    {
        public SurfaceConnectionEventArgs(SurfaceConnection connection) { Connection = connection; }
        public SurfaceConnection Connection { get; }
    }

    public delegate void SurfaceConnectionAddedEventHandler(object sender, SurfaceConnectionEventArgs e);

    public delegate void SurfaceConnectionRemovedEventHandler(object sender, SurfaceConnectionEventArgs e);

    /// <summary>The connections of a surface; adding or removing one tells the surface's handlers.</summary>
    public class SurfaceConnectionCollection : System.Collections.ObjectModel.Collection<SurfaceConnection>
    {
        readonly DataFlowMappingSurface owner;

        internal SurfaceConnectionCollection(DataFlowMappingSurface owner) { this.owner = owner; }

        protected override void InsertItem(int index, SurfaceConnection item)
        {
            base.InsertItem(index, item);
            owner.OnConnectionAdded(item);
        }

        protected override void RemoveItem(int index)
        {
            SurfaceConnection item = this[index];
            base.RemoveItem(index);
            owner.OnConnectionRemoved(item);
        }

        protected override void ClearItems()
        {
            while (Count > 0)
                RemoveItem(Count - 1);
        }
    }

    /// <summary>The mapping surface of a column mapping page: two tables side by side and the lines between their rows.</summary>
    public class DataFlowMappingSurface : Microsoft.DataWarehouse.Controls.MappingSurfaceControl
    {
        readonly List<DataFlowComponentMetadataTable> tables = new List<DataFlowComponentMetadataTable>();
        readonly MenuItem m_ConnectorContextMenu;
        readonly MenuItem mapColumnsMenuItem;

        public event SurfaceConnectionAddedEventHandler SurfaceConnectionAdded;
        public event SurfaceConnectionRemovedEventHandler SurfaceConnectionRemoved;
        public event EventHandler GenerateMappings;

        public DataFlowMappingSurface()
        {
            Connections = new SurfaceConnectionCollection(this);
            m_ConnectorContextMenu = new MenuItem("Delete", (s, e) => Connections.Clear());
            mapColumnsMenuItem = new MenuItem("Map Columns", (s, e) => GenerateMappings?.Invoke(this, EventArgs.Empty));
            ContextMenu = new ContextMenu(new[] { mapColumnsMenuItem, m_ConnectorContextMenu });
        }

        public SurfaceConnectionCollection Connections { get; }

        public bool ShowMapColumnMenuItem
        {
            get { return mapColumnsMenuItem.Visible; }
            set { mapColumnsMenuItem.Visible = value; }
        }

        public void AddTable(DataFlowComponentMetadataTable table)
        {
            tables.Add(table);
            Controls.Add(table.GridControl);
            LayoutTables();
        }

        /// <summary>Connects a row of one table with a row of another.</summary>
        public SurfaceConnection AddConnectorLine(DataFlowObject source, DataFlowComponentMetadataTable sourceTable, DataFlowObject destination, DataFlowComponentMetadataTable destinationTable)
        {
            var connection = new SurfaceConnection(source, sourceTable, destination, destinationTable);
            Connections.Add(connection);
            return connection;
        }

        /// <summary>Places the tables side by side with room between them for the lines.</summary>
        public void LayoutTables()
        {
            if (tables.Count == 0)
                return;
            int gap = Math.Max(40, ClientSize.Width / 5);
            int width = Math.Max(50, (ClientSize.Width - gap * (tables.Count - 1)) / tables.Count);
            for (int i = 0; i < tables.Count; i++)
                tables[i].GridControl.SetBounds(i * (width + gap), 0, width, ClientSize.Height);
            Invalidate();
        }

        internal void OnConnectionAdded(SurfaceConnection connection)
        {
            Invalidate();
            SurfaceConnectionAdded?.Invoke(this, new SurfaceConnectionEventArgs(connection));
        }

        internal void OnConnectionRemoved(SurfaceConnection connection)
        {
            Invalidate();
            SurfaceConnectionRemoved?.Invoke(this, new SurfaceConnectionEventArgs(connection));
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            LayoutTables();
        }

        /// <summary>Draws a line from the row of each connection's source to the row of its destination.</summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            foreach (SurfaceConnection c in Connections)
            {
                Point? from = RowPoint(c.SourceTable, c.SourceConnectorObject, true);
                Point? to = RowPoint(c.DestinationTable, c.DestinationConnectorObject, false);
                if (from.HasValue && to.HasValue)
                    e.Graphics.DrawLine(Pens.Black, from.Value, to.Value);
            }
        }

        Point? RowPoint(DataFlowComponentMetadataTable table, object row, bool rightEdge)
        {
            if (table == null || table.IndexingColumn == null)
                return null;
            int index = table.IndexingColumn.FindCellContainingString(0, Convert.ToString(row));
            if (index < 0)
                return null;
            Rectangle bounds = table.GridControl.Bounds;
            int y = bounds.Top + 24 + index * 22 + 11;
            return new Point(rightEdge ? bounds.Right : bounds.Left, Math.Min(y, bounds.Bottom));
        }
    }
}
