/*
 * COM-visible contract for a spreadsheet workbook connection. Connect and Save each have an
 * overload taking a stream object, Close ends the session, and IsConnected reports its state.
 * Cells are addressed by sheet, column and row indices, while sheet-level operations take a sheet
 * name; GetSheetIndex maps a name to its index. The properties hold the file path, format type,
 * open and modify passwords, recalculation and date-time format settings, and whether the same
 * connection is kept.
 */
using System;
using System.Runtime.InteropServices;

namespace WelreRio.SqlServer.SSIS;

[ComVisible(true)]
[Guid("C970A245-4D9D-4DD1-9485-CC32219172C5")]
public interface IExcelConnection
{
	object Connect();
	object Connect(object stream);
	void Close();
	bool IsConnected();
	void Save();
	void Save(object stream);
	string GetCellValue(int sheet, int col, int row);
	string GetCellRawValue(int sheet, int col, int row);
	string GetCellFormula(int sheet, int col, int row);
	void SetCellValue(int sheet, int col, int row, object value);
	void SetCellFormula(int sheet, int col, int row, string formula);
	string[] GetSheetsList();
	string[] GetSheetsList(bool includeHidden);
	int NewSheet(string name);
	void RenameSheet(string oldName, string newName);
	void DeleteSheet(string sheet);
	void ClearSheet(string sheet);
	int GetColumnsCount(string sheet);
	int GetRowsCount(string sheet);
	void DeleteColumns(string sheet, int start, int count);
	void DeleteRows(string sheet, int start, int count);
	/// <summary>
	/// Searches from startCol and startRow; the bool result tells whether a match was found, with
	/// its position in the out parameters.
	/// </summary>
	bool FindCell(object value, string sheet, int startCol, int startRow, bool caseSensitive, out int foundCol, out int foundRow);
	int ReplaceCell(string sheet, object oldValue, object newValue, bool caseSensitive);
	int GetSheetIndex(string sheet);
	string[] GetNamedRanges(string sheet);
	void GetNamedRangeRegion(string sheet, string rangeName, out int x, out int y, out int width, out int height);
	void CopySheet(IExcelConnection connection, string sheet);
	void CopySheet(IExcelConnection connection, string srcSheet, string destSheet);
	void SetSheetVisible(string sheet, bool visible);

	string ExcelFilePath { get; set; }
	int FormatType { get; set; }
	string OpenPassword { get; set; }
	string ModifyPassword { get; set; }
	bool Recalculate { get; set; }
	string DateTimeFormat { get; set; }
	bool RetainSameConnection { get; set; }
}
