/*
 * Exposes to COM a spreadsheet workbook connection that opens from a file path or a stream, reads
 * and writes cells, manages sheets and named ranges, searches and replaces values, and saves. The
 * cell methods take the sheet as an int, while the sheet-management methods take its name.
 * GetSheetIndex takes a name and returns an int.
 */
using System.Runtime.InteropServices;

namespace WelreRio.SqlServer.SSIS
{
	[ComVisible(true)]
	[Guid("39684FA7-FDF4-41FC-873D-11BD3EA945C4")]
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
		/// Starts at startCol and startRow; the bool result tells whether a match was found, and
		/// the match position comes back through foundCol and foundRow.
		/// </summary>
		bool FindCell(object value, string sheet, int startCol, int startRow, bool caseSensitive, out int foundCol, out int foundRow);
		int ReplaceCell(string sheet, object oldValue, object newValue, bool caseSensitive);

		int GetSheetIndex(string sheet);
		string[] GetNamedRanges(string sheet);
		/// <summary>
		/// Reports a named range's position and size through four out values.
		/// </summary>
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
}
