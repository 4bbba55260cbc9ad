/*
 * Shows a data-flow grid column as hyperlinks. InitializeColumn adds a fixed-width, non-resizable
 * hyperlink column to the host grid. FillCellData fills each row's cell with that row's object and
 * shows the text "Link" when the object has a Tag. Sorting compares cells as strings.
 */
using Microsoft.DataTransformationServices.DataFlowUI;
using Microsoft.SqlServer.Management.UI.Grid;

namespace WelreRio.SqlServer.SSIS
{
    public class DataFlowHyperlinkGridColumn : DataFlowGridColumn
    {
        private const string LinkText = "Link";

        public DataFlowHyperlinkGridColumn(string title, int width)
            : base(title, width)
        {
        }

        public override GridCell GetDefaultCell()
        {
            return new GridCell(GridColumnType.Hyperlink, string.Empty);
        }

        /// <summary>
        /// HostGrid must be a GridControl here, or the cast throws an InvalidCastException.
        /// </summary>
        public override void InitializeColumn()
        {
            ((GridControl)HostGrid).AddColumn(new GridColumnInfo()
            {
                WidthType = GridColumnWidthType.InPixels,
                ColumnWidth = ColumnWidth,
                ColumnType = GridColumnType.Hyperlink,
                IsUserResizable = false
            });
        }

        public override void FillCellData(int rowIndex, DataFlowObject columnData)
        {
            // A row whose object has a null Tag gets an empty hyperlink cell, so no link text is
            // shown for it.
            var gridCell = new GridCell(GridColumnType.Hyperlink, columnData.Tag == null ? string.Empty : LinkText);
            gridCell.Tag = columnData;
            ((DlgGridControl)HostGrid).SetCellInfo(rowIndex, ColumnIndex, gridCell);
        }

        protected override int CompareCells(object cellData1, object cellData2)
        {
            return CompareStringCells(cellData1, cellData2);
        }
    }
}
