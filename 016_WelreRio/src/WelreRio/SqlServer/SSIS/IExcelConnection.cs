/*
 * COM-visible contract for a spreadsheet connection. It opens from its file path or from a stream,
 * reads and writes cells by sheet, column and row, manages sheets and named ranges, then saves and
 * closes. Cell methods take an integer sheet index, while sheet-management methods take a name.
 * GetSheetIndex converts a name into the index that the cell methods need. Connect, Save and the
 * value parameters use object, so callers must cast or pass the types the implementation expects.
 */
using System.Runtime.InteropServices;

namespace WelreRio.SqlServer.SSIS
{
	[ComVisible(true)]
	[Guid("8BCEEB48-A3FC-4EDE-B467-CD7723BA2463")]
	public interface IExcelConnection
	{
		object Connect();
		object Connect(object stream);
		void Close();
		bool IsConnected();

		void Save();
		void Save(object stream);

		/// <summary>
		/// Three read views of one cell: the value, the raw value and the formula text.
		/// </summary>
		string GetCellValue(int sheet, int col, int row);
		string GetCellRawValue(int sheet, int col, int row);
		string GetCellFormula(int sheet, int col, int row);
		void SetCellValue(int sheet, int col, int row, object value);
		void SetCellFormula(int sheet, int col, int row, string formula);

		string[] GetSheetsList();
		/// <summary>
		/// This overload adds a flag for including hidden sheets; SetSheetVisible changes that
		/// state.
		/// </summary>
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
		/// Searches from startCol and startRow; the bool result tells whether anything matched, and
		/// foundCol and foundRow carry the position.
		/// </summary>
		bool FindCell(object value, string sheet, int startCol, int startRow, bool caseSensitive, out int foundCol, out int foundRow);
		int ReplaceCell(string sheet, object oldValue, object newValue, bool caseSensitive);
		int GetSheetIndex(string sheet);
		string[] GetNamedRanges(string sheet);
		/// <summary>
		/// Reports a named range as origin x, y plus width and height, all through out parameters.
		/// </summary>
		void GetNamedRangeRegion(string sheet, string rangeName, out int x, out int y, out int width, out int height);
		/// <summary>
		/// The first argument is a second connection taking part in the copy; the three-argument
		/// overload also names the destination sheet.
		/// </summary>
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
