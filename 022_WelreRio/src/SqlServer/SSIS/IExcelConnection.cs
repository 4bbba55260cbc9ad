namespace WelreRio.SqlServer.SSIS;

using System.Runtime.InteropServices;

/// <summary>
/// Excel connection manager.
/// </summary>
[ComVisible(true)]
[Guid("F2EEA414-816B-4328-85BE-BE8921563870")]
public interface IExcelConnection
{
    /// <summary>
    /// Open connection.
    /// </summary>
    /// <returns>The connection object.</returns>
    object Connect();

    /// <summary>
    /// Open connection with a stream.
    /// </summary>
    /// <param name="stream">The excel stream.</param>
    /// <returns>The connection object.</returns>
    object Connect(object stream);

    /// <summary>
    /// Close connection.
    /// </summary>
    void Close();

    /// <summary>
    /// Check if connection is open.
    /// </summary>
    bool IsConnected();

    /// <summary>
    /// Save excel workbook to file.
    /// </summary>
    void Save();

    /// <summary>
    /// Save excel workbook to stream.
    /// </summary>
    /// <param name="stream">The excel stream.</param>
    void Save(object stream);
    #region IO
    /// <summary>
    /// Get value from the (sheet, col, row) cell position.
    /// </summary>
    /// <param name="sheet">Name of the worksheet. First worksheet has the index of 0.</param>
    /// <param name="col">Column index, first one has index of 0.</param>
    /// <param name="row">Row index, first one has index of 0.</param>
    /// <returns>String value of the cell.</returns>
    string GetCellValue(int sheet, int col, int row);
    /// <summary>
    /// Get raw value from the (sheet, col, row) cell position.
    /// </summary>
    /// <param name="sheet">Name of the worksheet. First worksheet has the index of 0.</param>
    /// <param name="col">Column index, first one has index of 0.</param>
    /// <param name="row">Row index, first one has index of 0.</param>
    /// <returns>String value of the cell.</returns>
    string GetCellRawValue(int sheet, int col, int row);
    /// <summary>
    /// Get value from the (sheet, col, row) cell position.
    /// </summary>
    /// <param name="sheet">Name of the worksheet. First worksheet has the index of 0.</param>
    /// <param name="col">Column index, first one has index of 0.</param>
    /// <param name="row">Row index, first one has index of 0.</param>
    /// <returns>Formula of the cell.</returns>

    string GetCellFormula(int sheet, int col, int row);

    /// <summary>
    /// Set the value of a cell.
    /// </summary>
    /// <param name="sheet">Name of the worksheet. First worksheet has the index of 0.</param>
    /// <param name="col">Column index, first one has index of 0.</param>
    /// <param name="row">Row index, first one has index of 0.</param>
    /// <param name="value">The value of the cell.</param>
    void SetCellValue(int sheet, int col, int row, object value);
    /// <summary>
    /// Set the formula of a cell.
    /// </summary>
    /// <param name="sheet">Name of the worksheet. First worksheet has the index of 0.</param>
    /// <param name="col">Column index, first one has index of 0.</param>
    /// <param name="row">Row index, first one has index of 0.</param>
    /// <param name="formula">The formula of the cell.</param>
    void SetCellFormula(int sheet, int col, int row, string formula);
    #endregion

    #region Sheet
    /// <summary>
    /// Get the list of worksheets. The first one has the 0 index.
    /// </summary>

    string[] GetSheetsList();
    /// <summary>
    /// Get the list of worksheets. The first one has the 0 index.
    /// </summary>
    /// <param name="includeHidden">Include hidden worksheets; otherwise, set to false.</param>
    string[] GetSheetsList(bool includeHidden);
    /// <summary>
    /// Create new sheet. If sheet with that name already exist, return its index.
    /// </summary>
    /// <param name="name">The name of the new worksheet.</param>
    /// <returns>The index of the new worksheet.</returns>

    int NewSheet(string name);
    /// <summary>
    /// Rename a sheet.
    /// </summary>
    /// <param name="oldName">Old name.</param>
    /// <param name="newName">New name.</param>
    void RenameSheet(string oldName, string newName);
    /// <summary>
    /// Removes a sheet.
    /// </summary>
    /// <param name="sheet">The name of the sheet to remove.</param>
    void DeleteSheet(string sheet);
    /// <summary>
    /// Remove all rows from a sheet.
    /// </summary>
    /// <param name="sheet">The name of the sheet to remove.</param>
    void ClearSheet(string sheet);
    #endregion
    #region Columns/Rows
    /// <summary>
    /// Get col count. If sheet is empty, return 0.
    /// </summary>
    /// <param name="sheet">Name of the worksheet, First one has index 0.</param>
    /// <returns>Col count.</returns>
    int GetColumnsCount(string sheet);
    /// <summary>
    ///  Get row count. If sheet is empty, return 0.
    /// </summary>
    /// <param name="sheet">Name of the worksheet, First one has index 0.</param>
    /// <returns>Row count.</returns>
    int GetRowsCount(string sheet);
    /// <summary>
    /// Delete a cells range.
    /// </summary>
    /// <param name="sheet">The name of the worksheet, first one has the index 0.</param>
    /// <param name="start">Starting column index.</param>
    /// <param name="count">The number of columns to delete.</param>
    void DeleteColumns(string sheet, int start, int count);
    /// <summary>
    /// Delete a cells range.
    /// </summary>
    /// <param name="sheet">The name of the worksheet, first one has the index 0.</param>
    /// <param name="start">Starting row index.</param>
    /// <param name="count">The number of rows to delete.</param>
    void DeleteRows(string sheet, int start, int count);
    #endregion
    #region Find/Replace
    /// <summary>
    /// Search the spreadsheet for a value or a formula, beginning with a given cell moving
    /// right until the end of the row, then on the next row until the end of the sheet.
    /// Wraps-around to the top left corner to include the original beginning search cell.
    /// </summary>
    /// <param name="value">The search value. This value must match the entire cell content.</param>
    /// <param name="sheet">The name of the worksheet.</param>
    /// <param name="startCol">The starting column index.</param>
    /// <param name="startRow">The starting row index/</param>
    /// <param name="caseSensitive"><b>True</b> to match upper/lower case; otherwise <b>false</b>.</param>
    /// <param name="foundCol">The column index of the found cell.</param>
    /// <param name="foundRow">The row index of the found cell.</param>
    /// <returns><b>True</b> if found; otherwise <b>false</b>.</returns>

    bool FindCell(
        object value,
        string sheet,
        int startCol,
        int startRow,
        bool caseSensitive,
        out int foundCol,
        out int foundRow);
    /// <summary>
    /// Find cell with value and replace it with new one.
    /// </summary>
    /// <param name="sheet">The name of the worksheet.</param>
    /// <param name="oldValue">The old value, cannot be empty.</param>
    /// <param name="newValue">The new value.</param>
    /// <param name="caseSensitive"><b>True</b> to match upper/lower case; otherwise <b>false</b>.</param>
    /// <returns>The number of replaced cells.</returns>

    int ReplaceCell(
        string sheet,
        object oldValue,
        object newValue,
        bool caseSensitive);
    #endregion
    #region Range
    /// <summary>
    /// Get the sheets index, where the first sheet, the first 0.
    /// </summary>
    /// <param name="sheet">Name of the sheet.</param>
    /// <returns>The index of the sheet.</returns>
    int GetSheetIndex(string sheet);
    /// <summary>
    /// Get the named ranges of a sheet.
    /// </summary>
    /// <param name="sheet">Name of the sheet.</param>
    /// <returns>The named ranges of the sheet.</returns>

    string[] GetNamedRanges(string sheet);
    /// <summary>
    /// Get the first 'bounding box' around all cells in the named range.
    /// </summary>
    /// <param name="sheet">Name of the sheet.</param>
    /// <param name="rangeName">Name of the named range.</param>
    /// <param name="x">Left of the range bounding.</param>
    /// <param name="y">Top of the range bounding.</param>
    /// <param name="width">Width of the bounding box.</param>
    /// <param name="height">Height of the bounding box</param>

    void GetNamedRangeRegion(
        string sheet,
        string rangeName,
        out int x, out int y, out int width, out int height);
    #endregion

    #region Copy/Move
    /// <summary>
    /// Copy the contents of one worksheet to another, even across workbooks.
    /// </summary>
    /// <param name="connection">Reference to the connection containing the source sheet.</param>
    /// <param name="sheet">Name of the sheet to copy.</param>
    void CopySheet(IExcelConnection connection,
        string sheet);

    /// <summary>
    /// Copy the contents of one worksheet to another, even across workbooks.
    /// </summary>
    /// <param name="connection">Reference to the connection containing the source sheet.</param>
    /// <param name="srcSheet">Name of the sheet to copy.</param>
    /// <param name="destSheet">Name of the destination sheet.</param>
    void CopySheet(IExcelConnection connection,
        string srcSheet,
        string destSheet);

    /// <summary>
    /// Set visibility of a sheet.
    /// </summary>
    /// <param name="sheet">Name of the sheet.</param>
    /// <param name="visible"><b>True</b> to make it visible; otherwise <b>false</b>.</param>
    void SetSheetVisible(
        string sheet,
        bool visible);
    #endregion

    #region Properties
    /// <summary>
    /// Excel file path.
    /// </summary>
    string ExcelFilePath { get; set; }
    /// <summary>
    /// 0: Excel97, 1: Excel2000, 2: Excel2007
    /// </summary>
    int FormatType { get; set; }
    /// <summary>
    /// Open password.
    /// </summary>
    string OpenPassword { get; set; }
    /// <summary>
    /// Modify password.
    /// </summary>
    string ModifyPassword { get; set; }
    /// <summary>
    /// Recalculate workbook when the connection opens.
    /// </summary>
    bool Recalculate { get; set; }
    /// <summary>
    /// Date time format that will be used when formatting text dates.
    /// </summary>
    string DateTimeFormat { get; set; }
    /// <summary>
    /// Remain connected during all calls to the connection, including any AcquireConnection() calls.
    /// </summary>
    bool RetainSameConnection { get; set; }
    #endregion
}
