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
        public HorizontalAlignment ColumnAlignment { get; set; }
        public HorizontalAlignment HeaderAlignment { get; set; }
    }

    /// <summary>The control a grid puts over a cell while the user edits it: a text box with a list of choices.</summary>
    public class GridEmbeddedComboBox : ComboBox
    {
        /// <summary>The cell the control edits.</summary>
        public long RowIndex { get; internal set; }
        public int ColumnIndex { get; internal set; }

        public void AddDataAsString(string text) => Items.Add(text);
        public void SetCurSelectionAsString(string text) => Text = text;
        public string GetCurSelectionAsString() => Text;
    }

    public class FillControlWithDataEventArgs : EventArgs
    {
        public FillControlWithDataEventArgs(int rowIndex, int columnIndex, GridEmbeddedComboBox control)
        {
            RowIndex = rowIndex;
            ColumnIndex = columnIndex;
            Control = control;
        }

        public int RowIndex { get; }
        public int ColumnIndex { get; }
        public GridEmbeddedComboBox Control { get; }
    }

    public delegate void FillControlWithDataEventHandler(object sender, FillControlWithDataEventArgs e);

    public class SetCellDataFromControlEventArgs : FillControlWithDataEventArgs
    {
        public SetCellDataFromControlEventArgs(int rowIndex, int columnIndex, GridEmbeddedComboBox control) : base(rowIndex, columnIndex, control) { }
    }

    public delegate void SetCellDataFromControlEventHandler(object sender, SetCellDataFromControlEventArgs e);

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

    /// <summary>Where on the grid a mouse event fell.</summary>
    public enum HitTestResult { Nothing, TextCell, HeaderButton, ColumnResize, CustomCell, ButtonCell, BitmapCell }

    public class MouseButtonDoubleClickedEventArgs : GridSpecialEventArgs
    {
        public MouseButtonDoubleClickedEventArgs(long rowIndex, int columnIndex) : base(rowIndex, columnIndex) { }

        public HitTestResult HitTest { get; set; } = HitTestResult.TextCell;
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
        public Keys Modifiers { get; set; }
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
        readonly List<GridCheckBoxState> headerStates = new List<GridCheckBoxState>();
        readonly List<GridCell[]> rows = new List<GridCell[]>();
        int initDepth;
        GridEmbeddedComboBox editor;
        int editRow, editColumn;

        /// <summary>Asks for the choices and the text of the control the user edits a cell with.</summary>
        public event FillControlWithDataEventHandler FillControlWithData;
        /// <summary>Tells that the user ended editing a cell: the cell takes what the control holds.</summary>
        public event SetCellDataFromControlEventHandler SetCellDataFromControl;
        /// <summary>A check box cell was clicked and turned (row, column).</summary>
        internal event Action<int, int> CheckBoxClicked;

        public event KeyPressedOnCellEventHandler KeyPressedOnCell;
        public event MouseButtonDoubleClickedEventHandler MouseButtonDoubleClicked;
        public event GridSpecialEventHandler GridSpecialEvent;

        public GridControl()
        {
            Controls.Add(m_grid);
            m_grid.KeyDown += (s, e) =>
            {
                if (m_grid.CurrentCell != null)
                    KeyPressedOnCell?.Invoke(this, new KeyPressedOnCellEventArgs(m_grid.CurrentCell.RowIndex, m_grid.CurrentCell.ColumnIndex, e.KeyCode) { Modifiers = e.Modifiers });
            };
            m_grid.CellDoubleClick += (s, e) =>
            {
                if (e.RowIndex >= 0)
                    MouseButtonDoubleClicked?.Invoke(this, new MouseButtonDoubleClickedEventArgs(e.RowIndex, e.ColumnIndex));
                if (e.RowIndex >= 0 && e.ColumnIndex >= 0)
                    StartCellEdit(e.RowIndex, e.ColumnIndex);
            };
            m_grid.ColumnHeaderMouseDoubleClick += (s, e) =>
                MouseButtonDoubleClicked?.Invoke(this, new MouseButtonDoubleClickedEventArgs(-1, e.ColumnIndex) { HitTest = HitTestResult.HeaderButton });
            m_grid.CellContentClick += (s, e) =>
            {
                if (e.RowIndex >= 0 && e.ColumnIndex >= 0 && columns[e.ColumnIndex].ColumnType == GridColumnType.Checkbox && rows[e.RowIndex][e.ColumnIndex] != null)
                {
                    GridCell cell = rows[e.RowIndex][e.ColumnIndex];
                    cell.Text = cell.Text == "1" ? "0" : "1";
                    ShowCell(e.RowIndex, e.ColumnIndex);
                    CheckBoxClicked?.Invoke(e.RowIndex, e.ColumnIndex);
                }
                if (e.RowIndex >= 0 && e.ColumnIndex >= 0 && columns[e.ColumnIndex].ColumnType == GridColumnType.Hyperlink)
                    GridSpecialEvent?.Invoke(this, new MouseButtonDoubleClickedEventArgs(e.RowIndex, e.ColumnIndex));
            };
        }

        public GridSelectionType SelectionType { get; set; }

        /// <summary>When set, the grid keeps an empty row at its end.</summary>
        public bool LastRowBlank { get; set; }

        public int RowsNumber => rows.Count;

        public int ColumnsNumber => columns.Count;

        internal DataGridView Grid => m_grid;

        public void BeginInit() { initDepth++; }

        public void EndInit()
        {
            if (initDepth > 0)
                initDepth--;
            if (initDepth == 0)
                Redraw();
        }

        public void AddColumn(GridColumnInfo info) => InsertColumn(columns.Count, info);

        /// <summary>Puts a column at an index; the cells of the rows move right with the columns after it.</summary>
        public void InsertColumn(int index, GridColumnInfo info)
        {
            columns.Insert(index, info);
            headerStates.Insert(index, GridCheckBoxState.None);
            DataGridViewColumn column = info.ColumnType == GridColumnType.Checkbox ? new DataGridViewCheckBoxColumn()
                : info.ColumnType == GridColumnType.Hyperlink ? new DataGridViewLinkColumn()
                : (DataGridViewColumn)new DataGridViewTextBoxColumn();
            if (info.WidthType == GridColumnWidthType.InPixels)
                column.Width = Math.Max(info.ColumnWidth, 2);
            else
                column.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            column.Resizable = info.IsUserResizable ? DataGridViewTriState.True : DataGridViewTriState.False;
            column.DefaultCellStyle.Alignment = info.ColumnAlignment == HorizontalAlignment.Center ? DataGridViewContentAlignment.MiddleCenter
                : info.ColumnAlignment == HorizontalAlignment.Right ? DataGridViewContentAlignment.MiddleRight : DataGridViewContentAlignment.MiddleLeft;
            m_grid.Columns.Insert(index, column);
            for (int r = 0; r < rows.Count; r++)
            {
                var cells = rows[r].ToList();
                cells.Insert(Math.Min(index, cells.Count), null);
                rows[r] = cells.ToArray();
            }
            Redraw();
        }

        /// <summary>Sets a column's header: its text and, for a check box header, its state (shown as a mark before the text).</summary>
        public void SetHeaderInfo(int columnIndex, string text, GridCheckBoxState checkboxState)
        {
            headerStates[columnIndex] = checkboxState;
            string mark = checkboxState == GridCheckBoxState.Checked ? "[x] " : checkboxState == GridCheckBoxState.Unchecked ? "[ ] "
                : checkboxState == GridCheckBoxState.Indeterminate ? "[-] " : string.Empty;
            m_grid.Columns[columnIndex].HeaderText = mark + text;
        }

        /// <summary>The state of a check box cell; None where the cell is no check box.</summary>
        public GridCheckBoxState GetCheckBoxState(int rowIndex, int columnIndex)
        {
            GridCell cell = rows[rowIndex][columnIndex];
            if (cell == null || cell.CellType != GridColumnType.Checkbox)
                return GridCheckBoxState.None;
            return cell.Text == "1" ? GridCheckBoxState.Checked : GridCheckBoxState.Unchecked;
        }

        public void UpdateGrid(bool recalcRows)
        {
            if (recalcRows)
                Redraw();
            m_grid.Invalidate();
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
            ShowCell(rowIndex, columnIndex);
        }

        void ShowCell(int rowIndex, int columnIndex)
        {
            if (initDepth > 0 || rowIndex >= m_grid.Rows.Count || columnIndex >= m_grid.Columns.Count)
                return;
            GridCell cell = rows[rowIndex][columnIndex];
            m_grid.Rows[rowIndex].Cells[columnIndex].Value = columns[columnIndex].ColumnType == GridColumnType.Checkbox ? (object)(cell?.Text == "1") : cell?.Text;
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

        /// <summary>Puts the edit control over a text cell, filled by the FillControlWithData handlers; without any, the cell is not editable.</summary>
        public void StartCellEdit(int rowIndex, int columnIndex)
        {
            SetSelectedCell(rowIndex, columnIndex);
            StopCellEdit(true);
            if (FillControlWithData == null || columns[columnIndex].ColumnType != GridColumnType.Text)
                return;
            editor = new GridEmbeddedComboBox { DropDownStyle = EditStyle(columnIndex), RowIndex = rowIndex, ColumnIndex = columnIndex };
            editRow = rowIndex;
            editColumn = columnIndex;
            FillControlWithData(this, new FillControlWithDataEventArgs(rowIndex, columnIndex, editor));
            Rectangle r = m_grid.GetCellDisplayRectangle(columnIndex, rowIndex, false);
            editor.SetBounds(r.Left, r.Top, Math.Max(r.Width, 60), r.Height);
            editor.KeyDown += (s, e) =>
            {
                if (e.KeyCode == Keys.Enter || e.KeyCode == Keys.Escape)
                {
                    StopCellEdit(e.KeyCode == Keys.Enter);
                    e.Handled = e.SuppressKeyPress = true;
                }
            };
            editor.Leave += (s, e) => StopCellEdit(true);
            OnEditStarted(editor);
            m_grid.Controls.Add(editor);
            editor.Focus();
        }

        /// <summary>How the edit control of a column takes its value: typed (the default) or chosen from its list.</summary>
        protected virtual ComboBoxStyle EditStyle(int columnIndex) => ComboBoxStyle.DropDown;

        protected virtual void OnEditStarted(GridEmbeddedComboBox control) { }

        /// <summary>The grid's column settings.</summary>
        public GridColumnInfo GetGridColumnInfo(int columnIndex) => columns[columnIndex];

        /// <summary>Takes all columns (and their cells) away.</summary>
        protected void RemoveAllColumns()
        {
            StopCellEdit(false);
            columns.Clear();
            headerStates.Clear();
            m_grid.Columns.Clear();
            for (int r = 0; r < rows.Count; r++)
                rows[r] = new GridCell[0];
        }

        /// <summary>Ends editing a cell; on commit the SetCellDataFromControl handlers take the control's value, and a cell that shows a
        /// data-flow object shows its (new) name.</summary>
        public void StopCellEdit(bool commit)
        {
            GridEmbeddedComboBox control = editor;
            if (control == null)
                return;
            editor = null;
            if (commit && editRow < rows.Count)
            {
                SetCellDataFromControl?.Invoke(this, new SetCellDataFromControlEventArgs(editRow, editColumn, control));
                GridCell cell = rows[editRow][editColumn];
                if (cell != null)
                    cell.Text = cell.Tag is DataFlowObject o ? o.Name : control.GetCurSelectionAsString();
                ShowCell(editRow, editColumn);
            }
            m_grid.Controls.Remove(control);
            control.Dispose();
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
        public ControlContentsChangedEventArgs(int rowIndex, DataFlowObject newColumn, DataFlowObject oldColumn = null)
        {
            RowIndex = rowIndex;
            NewColumn = newColumn;
            OldColumn = oldColumn ?? new DataFlowObject();
        }

        public int RowIndex { get; }
        public DataFlowObject NewColumn { get; }
        public DataFlowObject OldColumn { get; }

        /// <summary>Set by a handler to keep the cell's old value.</summary>
        public bool CancelAction { get; set; }
    }

    public delegate void ControlContestChangedEventHandler(object sender, ControlContentsChangedEventArgs e);

    /// <summary>The grid of a column page; its columns are DataFlowGridColumn objects that fill their own cells.</summary>
    public class DataFlowComponentGrid : DlgGridControl
    {
        // the grid's columns in their order (a page that inserts a column of its own puts it in here too)
        readonly ArrayList columns = new ArrayList();

        public void AddDataFlowGridColumn(DataFlowGridColumn column)
        {
            column.ColumnIndex = columns.Count;
            columns.Add(column);
            column.HostGrid = this;
        }

        public void InitializeColumns()
        {
            foreach (DataFlowGridColumn column in columns)
                column.InitializeColumn();
        }

        /// <summary>Adds a row of the columns' default cells.</summary>
        public void AddDefaultRow()
        {
            AddRow(columns.Cast<DataFlowGridColumn>().Select(c => c.GetDefaultCell()).ToArray());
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
        public int ColumnIndex { get; set; }

        DataFlowComponentGrid hostGrid;

        /// <summary>The grid the column is in; once set, the column hooks the grid's events it needs.</summary>
        public DataFlowComponentGrid HostGrid
        {
            get { return hostGrid; }
            set
            {
                hostGrid = value;
                if (value != null)
                    HookupHostEvents();
            }
        }

        protected virtual void HookupHostEvents()
        {
        }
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

        public virtual int FindCellContainingString(int startRow, string text) => HostGrid.FindCellContainingString(ColumnIndex, startRow, text);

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
            var args = new ControlContentsChangedEventArgs(rowIndex, newColumn, GetCellData(rowIndex));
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

        /// <summary>The user picks a row's column in the cell's edit control, from the available columns (with UniqueNames, those no other row has).</summary>
        protected override void HookupHostEvents()
        {
            base.HookupHostEvents();
            HostGrid.FillControlWithData += (s, e) =>
            {
                if (e.ColumnIndex != ColumnIndex)
                    return;
                e.Control.DropDownStyle = ComboBoxStyle.DropDownList;
                if (ShowEmptyValue)
                    e.Control.AddDataAsString(string.Empty);
                foreach (DataFlowObject column in AvailableInputColumns ?? new DataFlowObject[0])
                    if (!UniqueNames || FindCellContainingString(0, column.Name) < 0 || GetCellData(e.RowIndex).Name == column.Name)
                        e.Control.AddDataAsString(column.Name);
                e.Control.SetCurSelectionAsString(GetCellData(e.RowIndex).Name);
            };
            HostGrid.SetCellDataFromControl += (s, e) =>
            {
                if (e.ColumnIndex != ColumnIndex)
                    return;
                string name = e.Control.GetCurSelectionAsString();
                DataFlowObject column = (AvailableInputColumns ?? new DataFlowObject[0]).Cast<DataFlowObject>().FirstOrDefault(c => c.Name == name);
                if (column != null && name != GetCellData(e.RowIndex).Name)
                    ChooseInputColumn(e.RowIndex, column);
            };
        }

        /// <summary>Puts the chosen input column into a row, unless a handler cancels the change.</summary>
        public void ChooseInputColumn(int rowIndex, DataFlowObject column)
        {
            if (OnControlContentsChanged(rowIndex, column))
                FillCellData(rowIndex, column);
        }
    }

    public class CheckBoxStateChangedEventArgs : EventArgs
    {
        public CheckBoxStateChangedEventArgs(int rowIndex, bool isChecked)
        {
            RowIndex = rowIndex;
            IsChecked = isChecked;
        }

        public int RowIndex { get; }
        public bool IsChecked { get; }
    }

    public delegate void CheckBoxStateChangedEventHandler(object sender, CheckBoxStateChangedEventArgs e);

    /// <summary>A column of check boxes that select their rows; a click on one tells the new state.</summary>
    public class SelectionCheckboxGridColumn : DataFlowGridColumn
    {
        public SelectionCheckboxGridColumn(string title, int width) : base(title, width) { }

        public event CheckBoxStateChangedEventHandler CheckBoxStateChanged;

        public override GridCell GetDefaultCell() => new GridCell(GridColumnType.Checkbox, "0");

        public override void InitializeColumn()
        {
            HostGrid.AddColumn(new GridColumnInfo { WidthType = GridColumnWidthType.InPixels, ColumnWidth = ColumnWidth, ColumnType = GridColumnType.Checkbox, IsUserResizable = false });
        }

        protected override void HookupHostEvents()
        {
            base.HookupHostEvents();
            HostGrid.CheckBoxClicked += (row, column) =>
            {
                if (column == ColumnIndex)
                    CheckBoxStateChanged?.Invoke(this, new CheckBoxStateChangedEventArgs(row, HostGrid.GetCheckBoxState(row, column) == GridCheckBoxState.Checked));
            };
        }

        /// <summary>Checks or clears a row's box without telling it as a click.</summary>
        public void SetCheckBoxState(int rowIndex, bool isChecked)
        {
            HostGrid.SetCellInfo(rowIndex, ColumnIndex, new GridCell(GridColumnType.Checkbox, isChecked ? "1" : "0"));
        }
    }

    public class NameChangedEventArgs : EventArgs
    {
        public int RowIndex { get; set; }
        public DataFlowObject DataFlowColumn { get; set; }
        public string NewName { get; set; }
    }

    public delegate void NameChangedEventHandler(object sender, NameChangedEventArgs e);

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

        /// <summary>Adds a table; the user connects two rows by dragging one onto a row of another table.</summary>
        public void AddTable(DataFlowComponentMetadataTable table)
        {
            tables.Add(table);
            Controls.Add(table.GridControl);
            DataGridView grid = table.GridControl.Grid;
            grid.AllowDrop = true;
            grid.MouseDown += (s, e) =>
            {
                var hit = grid.HitTest(e.X, e.Y);
                if (e.Button == MouseButtons.Left && hit.RowIndex >= 0 && table.IndexingColumn != null && hit.ColumnIndex == table.IndexingColumn.ColumnIndex)
                    grid.DoDragDrop(new object[] { table, table.IndexingColumn.GetCellData(hit.RowIndex) }, DragDropEffects.Link);
            };
            grid.DragOver += (s, e) => e.Effect = e.Data.GetData(typeof(object[])) is object[] d && d[0] != table ? DragDropEffects.Link : DragDropEffects.None;
            grid.DragDrop += (s, e) =>
            {
                var dragged = (object[])e.Data.GetData(typeof(object[]));
                Point p = grid.PointToClient(new Point(e.X, e.Y));
                int row = grid.HitTest(p.X, p.Y).RowIndex;
                if (row >= 0 && table.IndexingColumn != null)
                    AddConnectorLine((DataFlowObject)dragged[1], (DataFlowComponentMetadataTable)dragged[0], table.IndexingColumn.GetCellData(row), table);
            };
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
                bool sourceLeft = c.SourceTable.GridControl.Left <= c.DestinationTable.GridControl.Left;
                Point? from = RowPoint(c.SourceTable, c.SourceConnectorObject, sourceLeft);
                Point? to = RowPoint(c.DestinationTable, c.DestinationConnectorObject, !sourceLeft);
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
