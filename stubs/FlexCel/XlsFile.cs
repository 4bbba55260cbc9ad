// Stand-in for FlexCel.XlsAdapter.XlsFile (paid, not served): a workbook addressed by 1-based sheet, row and column, handed on to NPOI.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using FlexCel.Core;
using NPOI.HSSF.UserModel;
using NPOI.POIFS.Crypt;
using NPOI.SS;
using NPOI.SS.UserModel;
using NPOI.SS.Util;
using NPOI.XSSF.UserModel;

namespace FlexCel.XlsAdapter
{
	/// <summary>The workbook's open and modify passwords and its read-only recommendation.</summary>
	public class TProtection
	{
		private readonly XlsFile m_owner;

		internal TProtection(XlsFile owner)
		{
			m_owner = owner;
		}

		/// <summary>Used to decrypt on Open; null means no encryption. A workbook with one cannot be saved.</summary>
		public string OpenPassword { get; set; }

		public bool RecommendReadOnly
		{
			get
			{
				XSSFWorkbook xssf = m_owner.Workbook as XSSFWorkbook;
				return xssf != null && xssf.GetCTWorkbook().fileSharing != null && xssf.GetCTWorkbook().fileSharing.readOnlyRecommended;
			}
			set
			{
				XSSFWorkbook xssf = m_owner.Workbook as XSSFWorkbook;
				if (xssf != null && (value || xssf.GetCTWorkbook().fileSharing != null))
				{
					FileSharing(xssf).readOnlyRecommended = value;
				}
			}
		}

		/// <summary>Sets (or with null clears) the password asked before the file may be changed.</summary>
		public void SetModifyPassword(string password, bool recommendReadOnly, string reservingUser)
		{
			HSSFWorkbook hssf = m_owner.Workbook as HSSFWorkbook;
			if (hssf != null)
			{
				if (string.IsNullOrEmpty(password))
					hssf.UnwriteProtectWorkbook();
				else
					hssf.WriteProtectWorkbook(password, reservingUser ?? string.Empty);
				return;
			}

			XSSFWorkbook xssf = (XSSFWorkbook)m_owner.Workbook;
			NPOI.OpenXmlFormats.Spreadsheet.CT_FileSharing sharing = FileSharing(xssf);
			if (string.IsNullOrEmpty(password))
			{
				sharing.reservationPassword = null;
				return;
			}
			int verifier = CryptoFunctions.CreateXorVerifier1(password);
			sharing.reservationPassword = new byte[] { (byte)(verifier >> 8), (byte)verifier };
			sharing.userName = reservingUser;
			sharing.readOnlyRecommended = recommendReadOnly;
		}

		private static NPOI.OpenXmlFormats.Spreadsheet.CT_FileSharing FileSharing(XSSFWorkbook workbook)
		{
			NPOI.OpenXmlFormats.Spreadsheet.CT_Workbook ct = workbook.GetCTWorkbook();
			if (ct.fileSharing == null)
			{
				ct.fileSharing = new NPOI.OpenXmlFormats.Spreadsheet.CT_FileSharing();
			}
			return ct.fileSharing;
		}
	}

	public class XlsFile
	{
		private readonly bool m_allowOverwritingFiles;
		private IWorkbook m_workbook;
		private int m_activeSheet;
		private Dictionary<string, ICellStyle> m_styles = new Dictionary<string, ICellStyle>();

		public XlsFile(bool allowOverwritingFiles)
		{
			m_allowOverwritingFiles = allowOverwritingFiles;
			Protection = new TProtection(this);
		}

		internal IWorkbook Workbook
		{
			get { return m_workbook; }
		}

		public TProtection Protection { get; private set; }

		#region Open and save
		public void NewFile(int sheetCount)
		{
			SetWorkbook(new XSSFWorkbook());
			for (int i = 1; i <= sheetCount; i++)
			{
				m_workbook.CreateSheet("Sheet" + i);
			}
			m_activeSheet = 1;
		}

		public void Open(string fileName, TFileFormats fileFormat, char delimiter, int firstRow, int firstCol, int[] columnFormats)
		{
			using (FileStream stream = File.OpenRead(fileName))
			{
				Open(stream, fileFormat, delimiter, firstRow, firstCol, columnFormats);
			}
		}

		/// <summary>Reads an xls or xlsx/xlsm workbook (the kind is found from the content); delimiter, first row/column and column formats are for text files, which are not read.</summary>
		public void Open(Stream stream, TFileFormats fileFormat, char delimiter, int firstRow, int firstCol, int[] columnFormats)
		{
			if (fileFormat == TFileFormats.Pxl)
				throw new NotSupportedException("Pocket Excel files are not supported.");

			MemoryStream copy = new MemoryStream();
			stream.CopyTo(copy);
			copy.Position = 0;
			SetWorkbook(string.IsNullOrEmpty(Protection.OpenPassword) ? WorkbookFactory.Create(copy, false) : WorkbookFactory.Create(copy, Protection.OpenPassword, false));
			m_activeSheet = m_workbook.ActiveSheetIndex + 1;
		}

		public void Save(string fileName, TFileFormats fileFormat)
		{
			if (File.Exists(fileName) && !m_allowOverwritingFiles)
				throw new IOException("File already exists: " + fileName);

			if (fileFormat == TFileFormats.Automatic)
			{
				string extension = Path.GetExtension(fileName).ToLowerInvariant();
				fileFormat = extension == ".xls" ? TFileFormats.Xls : extension == ".xlsm" ? TFileFormats.Xlsm : extension == ".xlsx" ? TFileFormats.Xlsx : fileFormat;
			}

			byte[] content = Write(fileFormat);
			File.WriteAllBytes(fileName, content);
		}

		public void Save(Stream stream, TFileFormats fileFormat)
		{
			byte[] content = Write(fileFormat);
			stream.Write(content, 0, content.Length);
		}

		private byte[] Write(TFileFormats fileFormat)
		{
			switch (fileFormat)
			{
				case TFileFormats.Pxl:
					throw new NotSupportedException("Pocket Excel files are not supported.");
				case TFileFormats.Xls:
					if (!(m_workbook is HSSFWorkbook))
						ConvertTo(new HSSFWorkbook());
					break;
				case TFileFormats.Xlsx:
				case TFileFormats.Xlsm:
					if (!(m_workbook is XSSFWorkbook))
						ConvertTo(new XSSFWorkbook());
					((XSSFWorkbook)m_workbook).WorkbookType = fileFormat == TFileFormats.Xlsm ? XSSFWorkbookType.XLSM : XSSFWorkbookType.XLSX;
					break;
			}

			if (m_activeSheet > 0 && m_activeSheet <= SheetCount && GetSheetVisible(m_activeSheet) == TXlsSheetVisible.Visible)
			{
				m_workbook.SetActiveSheet(m_activeSheet - 1);
			}

			// NPOI reads encrypted workbooks but cannot write them (its encryptors are unfinished).
			if (!string.IsNullOrEmpty(Protection.OpenPassword))
				throw new NotSupportedException("Saving a workbook with an open password is not supported.");

			using (MemoryStream result = new MemoryStream())
			{
				m_workbook.Write(result, true);
				return result.ToArray();
			}
		}

		/// <summary>Moves every sheet's cells into a workbook of the other kind (xls and xlsx).</summary>
		private void ConvertTo(IWorkbook target)
		{
			IWorkbook source = m_workbook;
			SetWorkbook(target);
			for (int i = 0; i < source.NumberOfSheets; i++)
			{
				ISheet copy = target.CreateSheet(source.GetSheetName(i));
				CopyCells(source.GetSheetAt(i), copy);
				target.SetSheetHidden(i, source.IsSheetVeryHidden(i) ? SheetState.VeryHidden : source.IsSheetHidden(i) ? SheetState.Hidden : SheetState.Visible);
			}
		}

		private void SetWorkbook(IWorkbook workbook)
		{
			m_workbook = workbook;
			m_styles = new Dictionary<string, ICellStyle>();
		}

		public void Recalc(bool forced)
		{
			m_workbook.GetCreationHelper().CreateFormulaEvaluator().EvaluateAll();
		}
		#endregion

		#region Sheets
		public int SheetCount
		{
			get { return m_workbook.NumberOfSheets; }
		}

		/// <summary>The 1-based sheet that the calls without a sheet argument work on.</summary>
		public int ActiveSheet
		{
			get { return m_activeSheet; }
			set { m_activeSheet = value; }
		}

		public string SheetName
		{
			get { return m_workbook.GetSheetName(m_activeSheet - 1); }
			set { m_workbook.SetSheetName(m_activeSheet - 1, value); }
		}

		public TXlsSheetVisible SheetVisible
		{
			get { return GetSheetVisible(m_activeSheet); }
			set { m_workbook.SetSheetHidden(m_activeSheet - 1, value == TXlsSheetVisible.Visible ? SheetState.Visible : value == TXlsSheetVisible.Hidden ? SheetState.Hidden : SheetState.VeryHidden); }
		}

		public string GetSheetName(int sheet)
		{
			return m_workbook.GetSheetName(sheet - 1);
		}

		public TXlsSheetVisible GetSheetVisible(int sheet)
		{
			return m_workbook.IsSheetVeryHidden(sheet - 1) ? TXlsSheetVisible.VeryHidden : m_workbook.IsSheetHidden(sheet - 1) ? TXlsSheetVisible.Hidden : TXlsSheetVisible.Visible;
		}

		/// <summary>1-based index of the named sheet, or -1 (or an exception when asked) when there is none.</summary>
		public int GetSheetIndex(string sheetName, bool throwIfNotFound)
		{
			int index = m_workbook.GetSheetIndex(sheetName);
			if (index < 0 && throwIfNotFound)
				throw new ArgumentException("No sheet named " + sheetName);
			return index < 0 ? -1 : index + 1;
		}

		public void InsertAndCopySheets(int copyFrom, int insertBefore, int sheetCount)
		{
			InsertAndCopySheets(copyFrom, insertBefore, sheetCount, null);
		}

		/// <summary>Inserts sheetCount sheets before insertBefore: empty ones when copyFrom is 0, else copies of sheet copyFrom of sourceWorkbook (this one when null).</summary>
		public void InsertAndCopySheets(int copyFrom, int insertBefore, int sheetCount, XlsFile sourceWorkbook)
		{
			for (int i = 0; i < sheetCount; i++)
			{
				string name = FreeSheetName();
				if (copyFrom == 0)
				{
					m_workbook.CreateSheet(name);
				}
				else if (sourceWorkbook == null || sourceWorkbook == this)
				{
					name = m_workbook.CloneSheet(copyFrom - 1).SheetName;
				}
				else
				{
					ISheet source = sourceWorkbook.m_workbook.GetSheetAt(copyFrom - 1);
					if (source.Workbook.GetType() == m_workbook.GetType())
						source.CopyTo(m_workbook, name, true, true);
					else
						CopyCells(source, m_workbook.CreateSheet(name));
				}
				m_workbook.SetSheetOrder(name, insertBefore - 1 + i);
			}
		}

		/// <summary>Deletes sheetCount sheets starting at the active sheet.</summary>
		public void DeleteSheet(int sheetCount)
		{
			for (int i = 0; i < sheetCount; i++)
			{
				m_workbook.RemoveSheetAt(m_activeSheet - 1);
			}
			m_activeSheet = Math.Max(1, Math.Min(m_activeSheet, SheetCount));
		}

		/// <summary>Empties the active sheet.</summary>
		public void ClearSheet()
		{
			ISheet sheet = Sheet(m_activeSheet);
			List<IRow> rows = new List<IRow>();
			foreach (IRow row in sheet)
			{
				rows.Add(row);
			}
			foreach (IRow row in rows)
			{
				sheet.RemoveRow(row);
			}
			while (sheet.NumMergedRegions > 0)
			{
				sheet.RemoveMergedRegion(0);
			}
		}

		private string FreeSheetName()
		{
			int n = SheetCount + 1;
			while (m_workbook.GetSheetIndex("Sheet" + n) >= 0)
			{
				n++;
			}
			return "Sheet" + n;
		}
		#endregion

		#region Cells
		/// <summary>Number of used rows of the active sheet.</summary>
		public int RowCount
		{
			get { return UsedRows(Sheet(m_activeSheet)); }
		}

		/// <summary>Number of used columns of the active sheet.</summary>
		public int ColCount
		{
			get { return UsedColumns(Sheet(m_activeSheet)); }
		}

		/// <summary>The cell's value: null, string, double (also for dates), bool or TFormula; xf gets its format index.</summary>
		public object GetCellValue(int sheet, int row, int col, ref int xf)
		{
			ICell cell = Cell(Sheet(sheet), row, col);
			if (cell == null)
			{
				xf = -1;
				return null;
			}
			xf = cell.CellStyle.Index;
			return ValueOf(cell, cell.CellType);
		}

		public TFlxFormat GetFormat(int xf)
		{
			return new TFlxFormat(xf < 0 ? "General" : m_workbook.GetCellStyleAt(xf).GetDataFormatString());
		}

		public TRichString GetStringFromCell(int row, int col)
		{
			ICell cell = Cell(Sheet(m_activeSheet), row, col);
			return cell == null ? null : new TRichString(CellText(cell));
		}

		/// <summary>Writes a value (null clears the cell); xf is not used: dates get a date format, the rest keeps the cell's.</summary>
		public void SetCellValue(int sheet, int row, int col, object value, int xf)
		{
			ISheet s = Sheet(sheet);
			IRow r = s.GetRow(row - 1);
			if (value == null || value is DBNull)
			{
				ICell old = r == null ? null : r.GetCell(col - 1);
				if (old != null)
					r.RemoveCell(old);
				return;
			}

			if (r == null)
				r = s.CreateRow(row - 1);
			ICell cell = r.GetCell(col - 1) ?? r.CreateCell(col - 1);

			if (value is TFormula)
			{
				string text = ((TFormula)value).Text;
				cell.SetCellFormula(text.StartsWith("=") ? text.Substring(1) : text);
			}
			else if (value is string)
				cell.SetCellValue((string)value);
			else if (value is bool)
				cell.SetCellValue((bool)value);
			else if (value is DateTime)
			{
				cell.SetCellValue((DateTime)value);
				cell.CellStyle = Style("yyyy-mm-dd hh:mm:ss");
			}
			else if (value is sbyte || value is byte || value is short || value is ushort || value is int || value is uint || value is long || value is ulong || value is float || value is double || value is decimal)
				cell.SetCellValue(Convert.ToDouble(value, CultureInfo.InvariantCulture));
			else
				cell.SetCellValue(Convert.ToString(value, CultureInfo.CurrentCulture));
		}

		/// <summary>Deletes a block of cells on sheets sheet1..sheet2, moving the cells below (ShiftRangeDown) or right of it (ShiftRangeRight) into its place.</summary>
		public void DeleteRange(int sheet1, int sheet2, TXlsCellRange range, TFlxInsertMode insertMode)
		{
			for (int s = sheet1; s <= sheet2; s++)
			{
				ISheet sheet = Sheet(s);
				int lastRow = UsedRows(sheet);
				int lastCol = UsedColumns(sheet);
				if (insertMode == TFlxInsertMode.ShiftRangeRight)
				{
					int width = range.Right - range.Left + 1;
					for (int r = range.Top; r <= Math.Min(range.Bottom, lastRow); r++)
					{
						for (int c = range.Left; c <= lastCol; c++)
						{
							MoveCell(sheet, r, c + width, r, c);
						}
					}
				}
				else
				{
					int height = range.Bottom - range.Top + 1;
					for (int r = range.Top; r <= lastRow; r++)
					{
						for (int c = range.Left; c <= Math.Min(range.Right, lastCol); c++)
						{
							MoveCell(sheet, r + height, c, r, c);
						}
					}
				}

				// rows left without cells at the end are dropped, so the used area shrinks
				for (int r = lastRow; r >= 1; r--)
				{
					IRow row = sheet.GetRow(r - 1);
					if (row != null && row.PhysicalNumberOfCells > 0)
						break;
					if (row != null)
						sheet.RemoveRow(row);
				}
			}
		}
		#endregion

		#region Find and replace
		/// <summary>Looks on the active sheet, from start (inclusive) on, for a cell whose shown text holds (or is) the value.</summary>
		public TCellAddress Find(object value, TXlsCellRange range, TCellAddress start, bool byColumns, bool ignoreCase, bool searchInFormulas, bool wholeCellContents)
		{
			ISheet sheet = Sheet(m_activeSheet);
			string text = Convert.ToString(value, CultureInfo.CurrentCulture);
			int top = range == null ? 1 : range.Top, left = range == null ? 1 : range.Left;
			int bottom = Math.Min(range == null ? int.MaxValue : range.Bottom, UsedRows(sheet));
			int right = Math.Min(range == null ? int.MaxValue : range.Right, UsedColumns(sheet));
			int row = start == null ? top : start.Row, col = start == null ? left : start.Col;

			while (row <= bottom && col <= right)
			{
				ICell cell = Cell(sheet, row, col);
				if (cell != null && Matches(SearchText(cell, searchInFormulas), text, ignoreCase, wholeCellContents))
					return new TCellAddress(row, col, false, false);

				if (byColumns)
				{
					if (++row > bottom) { row = top; col++; }
				}
				else
				{
					if (++col > right) { col = left; row++; }
				}
			}
			return null;
		}

		/// <summary>Replaces the value in the cells of the active sheet that hold it; returns how many cells changed.</summary>
		public int Replace(object oldValue, object newValue, TXlsCellRange range, bool ignoreCase, bool searchInFormulas, bool wholeCellContents)
		{
			ISheet sheet = Sheet(m_activeSheet);
			string oldText = Convert.ToString(oldValue, CultureInfo.CurrentCulture);
			string newText = Convert.ToString(newValue, CultureInfo.CurrentCulture) ?? string.Empty;
			if (string.IsNullOrEmpty(oldText))
				return 0;

			int count = 0;
			int top = range == null ? 1 : range.Top, left = range == null ? 1 : range.Left;
			int bottom = Math.Min(range == null ? int.MaxValue : range.Bottom, UsedRows(sheet));
			int right = Math.Min(range == null ? int.MaxValue : range.Right, UsedColumns(sheet));
			for (int r = top; r <= bottom; r++)
			{
				for (int c = left; c <= right; c++)
				{
					ICell cell = Cell(sheet, r, c);
					if (cell == null || cell.CellType == CellType.Blank || (cell.CellType == CellType.Formula && !searchInFormulas))
						continue;

					string text = SearchText(cell, searchInFormulas);
					if (!Matches(text, oldText, ignoreCase, wholeCellContents))
						continue;

					string replaced = wholeCellContents ? newText : Regex.Replace(text, Regex.Escape(oldText), newText.Replace("$", "$$"), ignoreCase ? RegexOptions.IgnoreCase : RegexOptions.None);
					double number;
					if (cell.CellType == CellType.Formula)
						cell.SetCellFormula(replaced.TrimStart('='));
					else if (cell.CellType != CellType.String && double.TryParse(replaced, NumberStyles.Any, CultureInfo.CurrentCulture, out number))
						cell.SetCellValue(number);
					else
						cell.SetCellValue(replaced);
					count++;
				}
			}
			return count;
		}

		private static string SearchText(ICell cell, bool searchInFormulas)
		{
			return searchInFormulas && cell.CellType == CellType.Formula ? "=" + cell.CellFormula : CellText(cell);
		}

		private static bool Matches(string cellText, string text, bool ignoreCase, bool wholeCellContents)
		{
			StringComparison comparison = ignoreCase ? StringComparison.CurrentCultureIgnoreCase : StringComparison.CurrentCulture;
			return wholeCellContents ? string.Equals(cellText, text, comparison) : cellText.IndexOf(text, comparison) >= 0;
		}
		#endregion

		#region Names, tables and hyperlinks
		public int NamedRangeCount
		{
			get { return m_workbook.NumberOfNames; }
		}

		public TXlsNamedRange GetNamedRange(int index)
		{
			return Named(m_workbook.GetNameAt(index - 1));
		}

		/// <summary>The name defined for the 1-based sheet (0: the workbook-level name), or null.</summary>
		public TXlsNamedRange GetNamedRange(string name, int sheetIndex)
		{
			for (int i = 0; i < m_workbook.NumberOfNames; i++)
			{
				IName n = m_workbook.GetNameAt(i);
				if (string.Equals(n.NameName, name, StringComparison.OrdinalIgnoreCase) && n.SheetIndex + 1 == sheetIndex)
					return Named(n);
			}
			return null;
		}

		private TXlsNamedRange Named(IName name)
		{
			string formula = name.RefersToFormula ?? string.Empty;
			int top = 0, left = 0, bottom = 0, right = 0;
			try
			{
				AreaReference area = new AreaReference(formula, m_workbook is HSSFWorkbook ? SpreadsheetVersion.EXCEL97 : SpreadsheetVersion.EXCEL2007);
				top = area.FirstCell.Row + 1;
				left = area.FirstCell.Col + 1;
				bottom = area.LastCell.Row + 1;
				right = area.LastCell.Col + 1;
			}
			catch (Exception)
			{
				// not a plain cell area (a table reference or an expression): no bounds
			}
			return new TXlsNamedRange(name.NameName, name.SheetIndex + 1, "=" + formula, top, left, bottom, right);
		}

		/// <summary>1-based sheet holding the table, or -1.</summary>
		public int GetTableSheet(string tableName)
		{
			for (int i = 0; i < SheetCount; i++)
			{
				if (FindTable(m_workbook.GetSheetAt(i), tableName) != null)
					return i + 1;
			}
			return -1;
		}

		public TTableDefinition GetTable(string tableName)
		{
			for (int i = 0; i < SheetCount; i++)
			{
				XSSFTable table = FindTable(m_workbook.GetSheetAt(i), tableName);
				if (table != null)
				{
					CellReference first = table.StartCellReference, last = table.EndCellReference;
					return new TTableDefinition(table.Name, new TXlsCellRange(first.Row + 1, first.Col + 1, last.Row + 1, last.Col + 1));
				}
			}
			return null;
		}

		private static XSSFTable FindTable(ISheet sheet, string tableName)
		{
			XSSFSheet xssf = sheet as XSSFSheet;
			if (xssf != null)
			{
				foreach (XSSFTable table in xssf.GetTables())
				{
					if (string.Equals(table.Name, tableName, StringComparison.OrdinalIgnoreCase) || string.Equals(table.DisplayName, tableName, StringComparison.OrdinalIgnoreCase))
						return table;
				}
			}
			return null;
		}

		/// <summary>Hyperlinks of the active sheet, 1-based.</summary>
		public int HyperLinkCount
		{
			get { return Sheet(m_activeSheet).GetHyperlinkList().Count; }
		}

		public THyperLink GetHyperLink(int index)
		{
			IHyperlink link = Sheet(m_activeSheet).GetHyperlinkList()[index - 1];
			return new THyperLink { Description = link.Label, Address = link.Address };
		}

		public TXlsCellRange GetHyperLinkCellRange(int index)
		{
			IHyperlink link = Sheet(m_activeSheet).GetHyperlinkList()[index - 1];
			return new TXlsCellRange(link.FirstRow + 1, link.FirstColumn + 1, link.LastRow + 1, link.LastColumn + 1);
		}

		public void SetHyperLink(int index, THyperLink hyperLink)
		{
			IHyperlink link = Sheet(m_activeSheet).GetHyperlinkList()[index - 1];
			link.Label = hyperLink.Description;
			if (hyperLink.Address != null)
				link.Address = hyperLink.Address;
		}
		#endregion

		#region Helpers
		private ISheet Sheet(int sheet)
		{
			return m_workbook.GetSheetAt(sheet - 1);
		}

		private static ICell Cell(ISheet sheet, int row, int col)
		{
			IRow r = sheet.GetRow(row - 1);
			return r == null ? null : r.GetCell(col - 1);
		}

		private static int UsedRows(ISheet sheet)
		{
			return sheet.PhysicalNumberOfRows == 0 ? 0 : sheet.LastRowNum + 1;
		}

		private static int UsedColumns(ISheet sheet)
		{
			int count = 0;
			foreach (IRow row in sheet)
			{
				count = Math.Max(count, (int)row.LastCellNum);
			}
			return count;
		}

		private static object ValueOf(ICell cell, CellType type)
		{
			switch (type)
			{
				case CellType.Numeric:
					return cell.NumericCellValue;
				case CellType.String:
					return cell.StringCellValue;
				case CellType.Boolean:
					return cell.BooleanCellValue;
				case CellType.Formula:
					return new TFormula("=" + cell.CellFormula, ValueOf(cell, cell.CachedFormulaResultType));
				case CellType.Error:
					return FormulaError.ForInt(cell.ErrorCellValue).String;
				default:
					return null;
			}
		}

		/// <summary>The text a cell shows.</summary>
		private static string CellText(ICell cell)
		{
			TUIColor color = TUIColor.Empty;
			return TFlxNumberFormat.FormatValue(ValueOf(cell, cell.CellType), cell.CellStyle.GetDataFormatString(), ref color, null).Value;
		}

		private void MoveCell(ISheet sheet, int fromRow, int fromCol, int toRow, int toCol)
		{
			ICell source = Cell(sheet, fromRow, fromCol);
			IRow targetRow = sheet.GetRow(toRow - 1);
			ICell target = targetRow == null ? null : targetRow.GetCell(toCol - 1);
			if (target != null)
				targetRow.RemoveCell(target);
			if (source == null)
				return;

			if (targetRow == null)
				targetRow = sheet.CreateRow(toRow - 1);
			CopyCell(source, targetRow.CreateCell(toCol - 1));
			source.Row.RemoveCell(source);
		}

		/// <summary>Copies values, formulas and number formats of one sheet into another (of any workbook).</summary>
		private void CopyCells(ISheet source, ISheet target)
		{
			foreach (IRow row in source)
			{
				IRow copy = target.CreateRow(row.RowNum);
				foreach (ICell cell in row)
				{
					CopyCell(cell, copy.CreateCell(cell.ColumnIndex));
				}
			}
		}

		private void CopyCell(ICell source, ICell target)
		{
			if (source.Sheet.Workbook == target.Sheet.Workbook)
				target.CellStyle = source.CellStyle;
			else if (source.CellStyle.DataFormat != 0)
				target.CellStyle = Style(source.CellStyle.GetDataFormatString());

			switch (source.CellType)
			{
				case CellType.Numeric:
					target.SetCellValue(source.NumericCellValue);
					break;
				case CellType.String:
					target.SetCellValue(source.StringCellValue);
					break;
				case CellType.Boolean:
					target.SetCellValue(source.BooleanCellValue);
					break;
				case CellType.Formula:
					target.SetCellFormula(source.CellFormula);
					break;
				case CellType.Error:
					target.SetCellErrorValue(source.ErrorCellValue);
					break;
			}
		}

		/// <summary>A cell style of this workbook with the given number format.</summary>
		private ICellStyle Style(string format)
		{
			ICellStyle style;
			if (!m_styles.TryGetValue(format, out style))
			{
				style = m_workbook.CreateCellStyle();
				style.DataFormat = m_workbook.CreateDataFormat().GetFormat(format);
				m_styles[format] = style;
			}
			return style;
		}
		#endregion
	}
}
