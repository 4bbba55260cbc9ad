// Stand-in for the SSIS designer: the grid of the transform editors' dialogs (rows of text and combo cells edited in place), with its mouse and selection events.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Microsoft.SqlServer.Management.UI.Grid;

namespace Microsoft.SqlServer.Management.UI.Grid
{
    public class EmbeddedControlContentsChangedEventArgs : EventArgs
    {
        public EmbeddedControlContentsChangedEventArgs(GridEmbeddedComboBox control) { EmbeddedControl = control; }
        public GridEmbeddedComboBox EmbeddedControl { get; }
    }

    public delegate void EmbeddedControlContentsChangedEventHandler(object sender, EmbeddedControlContentsChangedEventArgs e);

    public class MouseButtonClickingEventArgs : EventArgs
    {
        public MouseButtonClickingEventArgs(long rowIndex, int columnIndex, Rectangle cellRect, Keys modifiers, MouseButtons button)
        {
            RowIndex = rowIndex;
            ColumnIndex = columnIndex;
            CellRect = cellRect;
            Modifiers = modifiers;
            Button = button;
        }

        public long RowIndex { get; }
        public int ColumnIndex { get; }
        public Rectangle CellRect { get; }
        public Keys Modifiers { get; }
        public MouseButtons Button { get; }

        /// <summary>Set false by a handler to keep the grid's current cell where it is (the row being left is not valid).</summary>
        public bool ShouldHandle { get; set; } = true;
    }

    public delegate void MouseButtonClickingEventHandler(object sender, MouseButtonClickingEventArgs e);

    public class MouseButtonClickedEventArgs : MouseButtonClickingEventArgs
    {
        public MouseButtonClickedEventArgs(long rowIndex, int columnIndex, Rectangle cellRect, MouseButtons button) : base(rowIndex, columnIndex, cellRect, Keys.None, button) { }
    }

    public delegate void MouseButtonClickedEventHandler(object sender, MouseButtonClickedEventArgs e);

    /// <summary>A block of selected cells: its first column (X) and row (Y).</summary>
    public class BlockOfCells
    {
        public BlockOfCells(long row, int column)
        {
            Y = row;
            X = column;
        }

        public int X { get; }
        public long Y { get; }
    }

    public class SelectionChangedEventArgs : EventArgs
    {
        public SelectionChangedEventArgs(List<BlockOfCells> blocks) { SelectedBlocks = blocks; }
        public List<BlockOfCells> SelectedBlocks { get; }
    }

    public delegate void SelectionChangedEventHandler(object sender, SelectionChangedEventArgs e);
}

namespace Microsoft.DataTransformationServices.Design
{
    /// <summary>The columns a transform grid is to have: a title, a share of the width and a kind each.</summary>
    public class GridColumnsContainer
    {
        /// <summary>A typed (edit) column or a column whose value is chosen from a list (combo).</summary>
        public enum ColumnType { dctNormal, dctComboBox, Edit100 = dctNormal, Combo50 = dctComboBox }

        internal readonly List<Tuple<string, int, ColumnType>> Columns = new List<Tuple<string, int, ColumnType>>();

        public void RemoveAll() => Columns.Clear();

        public void AddColumn(string title, int widthPercent, ColumnType type) => Columns.Add(Tuple.Create(title, widthPercent, type));
    }

    /// <summary>
    /// The transform editors' grid: rows of text cells, each with a tag; a cell is edited in place in a box (typed, or
    /// chosen from the list its FillControlWithData handlers give, for a combo column). Tells clicks before and after
    /// they select, selection changes and edits of the box's contents.
    /// </summary>
    public class DtsTransformGridControl : Microsoft.SqlServer.Management.UI.Grid.DlgGridControl
    {
        public DtsTransformGridControl()
        {
            m_grid.CellMouseDown += (s, e) =>
            {
                if (e.RowIndex < 0 || MouseButtonClicking == null)
                    return;
                var args = new MouseButtonClickingEventArgs(e.RowIndex, e.ColumnIndex, m_grid.GetCellDisplayRectangle(e.ColumnIndex, e.RowIndex, false), ModifierKeys, e.Button);
                MouseButtonClicking(this, args);
                DataGridViewCell kept = m_grid.CurrentCell;
                if (!args.ShouldHandle && kept != null)
                    m_grid.BeginInvoke(new Action(() => m_grid.CurrentCell = kept));
            };
            m_grid.CellMouseClick += (s, e) =>
            {
                if (e.RowIndex >= 0)
                    MouseButtonClicked?.Invoke(this, new MouseButtonClickedEventArgs(e.RowIndex, e.ColumnIndex, m_grid.GetCellDisplayRectangle(e.ColumnIndex, e.RowIndex, false), e.Button));
            };
            m_grid.SelectionChanged += (s, e) =>
                SelectionChanged?.Invoke(this, new SelectionChangedEventArgs(m_grid.SelectedCells.Cast<DataGridViewCell>()
                    .OrderBy(c => c.RowIndex).ThenBy(c => c.ColumnIndex).Select(c => new BlockOfCells(c.RowIndex, c.ColumnIndex)).ToList()));
        }

        public event EmbeddedControlContentsChangedEventHandler EmbeddedControlContentsChanged;
        public event MouseButtonClickingEventHandler MouseButtonClicking;
        public event MouseButtonClickedEventHandler MouseButtonClicked;
        public event SelectionChangedEventHandler SelectionChanged;

        public GridColumnsContainer GridColumns { get; } = new GridColumnsContainer();

        /// <summary>Makes the grid's columns from GridColumns, each as wide as its share.</summary>
        public void InitializeColumns()
        {
            RemoveAllColumns();
            foreach (var c in GridColumns.Columns)
            {
                AddColumn(new GridColumnInfo { WidthType = GridColumnWidthType.InAverageFontChar, ColumnWidth = c.Item2, ColumnType = GridColumnType.Text });
                SetHeaderInfo(ColumnsNumber - 1, c.Item1, GridCheckBoxState.None);
            }
        }

        /// <summary>Adds a row of empty cells.</summary>
        public void AddRow() => AddRow(Enumerable.Range(0, ColumnsNumber).Select(i => new GridCell(GridColumnType.Text, string.Empty)).ToArray());

        public void SetCellString(int rowIndex, int columnIndex, string text) =>
            SetCellInfo(rowIndex, columnIndex, new GridCell(GridColumnType.Text, text) { Tag = GetCellTag(rowIndex, columnIndex) });

        public object GetCellTag(int rowIndex, int columnIndex) => GetCellInfo(rowIndex, columnIndex)?.Tag;

        public void SetCellTag(int rowIndex, int columnIndex, object tag)
        {
            GridCell cell = GetCellInfo(rowIndex, columnIndex);
            if (cell == null)
                SetCellInfo(rowIndex, columnIndex, cell = new GridCell(GridColumnType.Text, string.Empty));
            cell.Tag = tag;
        }

        public int FindString(int columnIndex, int startRow, string text) => FindCellContainingString(columnIndex, startRow, text);

        /// <summary>The current cell; -1 and -1 when there is none.</summary>
        public void GetCurrentCell(out long rowIndex, out int columnIndex)
        {
            rowIndex = m_grid.CurrentCell?.RowIndex ?? -1;
            columnIndex = m_grid.CurrentCell?.ColumnIndex ?? -1;
        }

        /// <summary>The default filling of a cell's edit box: the cell's text.</summary>
        public void FillCellWithData(int rowIndex, int columnIndex, GridEmbeddedComboBox control) => control.SetCurSelectionAsString(GetCellString(rowIndex, columnIndex));

        public bool IsRowSelected(int rowIndex) =>
            rowIndex >= 0 && rowIndex < m_grid.Rows.Count && m_grid.Rows[rowIndex].Cells.Cast<DataGridViewCell>().Any(c => c.Selected);

        public void DeselectAll() => m_grid.ClearSelection();

        public int[] GetSelectedRows() => GetSelectedRowsSorted();

        public void ResizeColumnToShowAllContents(int columnIndex) => m_grid.AutoResizeColumn(columnIndex);

        protected override ComboBoxStyle EditStyle(int columnIndex) =>
            GridColumns.Columns.Count > columnIndex && GridColumns.Columns[columnIndex].Item3 == GridColumnsContainer.ColumnType.dctComboBox ? ComboBoxStyle.DropDownList : ComboBoxStyle.DropDown;

        /// <summary>A change the user makes in the box is told at once (a choice from the list, or typing).</summary>
        protected override void OnEditStarted(GridEmbeddedComboBox control)
        {
            control.SelectionChangeCommitted += (s, e) => EmbeddedControlContentsChanged?.Invoke(this, new EmbeddedControlContentsChangedEventArgs(control));
            control.TextUpdate += (s, e) => EmbeddedControlContentsChanged?.Invoke(this, new EmbeddedControlContentsChangedEventArgs(control));
        }
    }
}
