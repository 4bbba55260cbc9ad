/*
 * Provides an SSIS connection manager that reads and writes Excel workbooks through FlexCel's
 * XlsFile. ExcelConnectionManager holds one ExcelConnection that carries all settings and saves
 * them to the package XML. When a connection is acquired it returns either that shared object or a
 * fresh copy. ExcelConnection opens the workbook in Connect from a local path, a downloaded
 * address or a caller's stream, and its cell and sheet methods throw until that has happened.
 * Changes lock the XlsFile and set a dirty flag, and Close saves pending changes before it
 * discards the file; Close runs on Dispose, on a path change and when reconnecting to a stream.
 */
using System;
using System.Collections;
using System.IO;
using System.Net;
using System.Security;
using System.Security.Policy;
using System.Text.RegularExpressions;
using System.Xml;
using Microsoft.SqlServer.Dts.Runtime;
using FlexCel.Core;
using FlexCel.XlsAdapter;
using af.S;
using Res;
using Stream = System.IO.Stream;
using Connections = Res.Connections;


namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// Every property passes straight through to the single ExcelConnection held in m_connection,
	/// so settings changed here land in that object. The persistence methods save and restore its
	/// connection string plus both passwords.
	/// </summary>
	[Microsoft.SqlServer.Dts.Runtime.DtsConnection(ConnectionType = "EXCEL+", LocalizationType = typeof(ExcelConnectionManager), ConnectionContact = "WELRERIO LLC", IconResource = "Connections.Excel.ico", UITypeName = "WelreRio.SqlServer.SSIS.ExcelConnectionManagerUI, WelreRio.SSISPlus.UI.2014, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea")]
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public class ExcelConnectionManager : Microsoft.SqlServer.Dts.Runtime.ConnectionManagerBase, Microsoft.SqlServer.Dts.Runtime.IDTSComponentPersist
	{
		/// <summary>
		/// GetFormatType maps each member to the FlexCel TFileFormats value of the same name,
		/// except Auto, which maps to Automatic so the library detects the format.
		/// </summary>
		public enum FormatTypes
		{
			Auto,
			Xls,
			Xlsx,
			Xlsm,
			Pxl
		}

		/// <summary>
		/// Shared connection holding all settings. It is handed out directly when
		/// RetainSameConnection is true and serves as the template for fresh copies otherwise.
		/// </summary>
		private ExcelConnection m_connection = new ExcelConnection();

		public ExcelConnectionManager()
			: base()
		{
		}

		#region IDTSComponentPersist Members

		public void LoadFromXML(System.Xml.XmlElement rootElement, Microsoft.SqlServer.Dts.Runtime.IDTSInfoEvents events)
		{
			// Rejects any element whose name differs from the one SaveToXML writes.
			if (rootElement.Name != A.bme(-516198587))
			{
				throw new System.Exception(Connections.ExcelInvalidDataNode);
			}

			// The connection string is assigned first because its setter reparses every setting.
			// The passwords are applied afterwards because the string written by SaveToXML carries
			// no passwords.
			ConnectionString = rootElement.GetAttribute(A.bme(-516198547), string.Empty);
			m_connection.OpenPassword = Utils.LoadPassword(rootElement, A.bme(-516252328));
			m_connection.ModifyPassword = Utils.LoadPassword(rootElement, A.bme(-516252339));
		}

		public void SaveToXML(System.Xml.XmlDocument doc, Microsoft.SqlServer.Dts.Runtime.IDTSInfoEvents events)
		{
			// Writes one element with the connection string as an attribute and the two passwords
			// stored through Utils.SavePassword under the same names LoadFromXML reads.
			System.Xml.XmlElement rootElement = doc.CreateElement(string.Empty, A.bme(-516198587), string.Empty);
			doc.AppendChild(rootElement);

			rootElement.SetAttribute(A.bme(-516198547), null, ConnectionString);
			Utils.SavePassword(rootElement, A.bme(-516252328), m_connection.OpenPassword);
			Utils.SavePassword(rootElement, A.bme(-516252339), m_connection.ModifyPassword);
		}
		#endregion

		public override object AcquireConnection(object txn)
		{
			// The license check runs on every acquisition, before any connection object is
			// returned.
			License.Check(Connections.ExcelDisplayName, null);

			ExcelConnection conn = m_connection;

			// With RetainSameConnection true, all callers share m_connection and its open file.
			// Otherwise each call gets an independent object that has no file open until its
			// Connect is called.
			if (!RetainSameConnection)
			{
				conn = new ExcelConnection();
				// Reading the getter rebuilds m_connection.m_connectionString with the password
				// parts appended, so the copy on the next line receives the passwords too. Without
				// this read, a stale string would be copied.
				string tmp = m_connection.ConnectionString; // refresh full source connection parameters
				conn.ConnectionString = m_connection.m_connectionString;
				// The passwords are reassigned explicitly after the connection string so the copy
				// ends up with the same values as the source.
				conn.OpenPassword = m_connection.OpenPassword;
				conn.ModifyPassword = m_connection.ModifyPassword;
			}
			return conn;
		}

		public override void ReleaseConnection(object connection)
		{
			// Disposing an ExcelConnection closes it, and Close saves a workbook with unsaved
			// edits first, so releasing a connection also writes its changes to ExcelFilePath.
			if (connection is System.IDisposable)
			{
				((System.IDisposable)connection).Dispose();
			}

			// release only static connection. dynamic connections must be disposed automatically
			if (connection == null)
			{
				// A null argument is taken to mean the shared connection, which is then closed the
				// same way.
				m_connection.Dispose();
			}
		}

		[System.ComponentModel.Browsable(false)]
		public static string ConnectionDescription
		{
			get { return Connections.ExcelConnectionDescription; }
		}

		[System.ComponentModel.Browsable(false)]
		public static string ConnectionDisplayName
		{
			get { return Connections.ExcelDisplayName; }
		}

		/// <summary>
		/// Exposes the password-free string built by ExcelConnection. The setter hands the text to
		/// the connection, which parses it into the individual settings.
		/// </summary>
		public override string ConnectionString
		{
			get
			{
				return m_connection.ConnectionString;
			}

			set
			{
				m_connection.ConnectionString = value;
			}
		}

		public string ExcelFilePath
		{
			get
			{
				return m_connection.ExcelFilePath;
			}
			set
			{
				m_connection.ExcelFilePath = value;
			}
		}

		public FormatTypes FormatType
		{
			get
			{
				return m_connection.FormatType;
			}
			set
			{
				m_connection.FormatType = value;
			}
		}

		/// <summary>
		/// Write-only: a password can be set through the manager but never read back from it.
		/// </summary>
		[System.ComponentModel.PasswordPropertyText(true)]
		public string OpenPassword
		{
			set
			{
				m_connection.OpenPassword = value;
			}
		}

		[System.ComponentModel.PasswordPropertyText(true)]
		public string ModifyPassword
		{
			set
			{
				m_connection.ModifyPassword = value;
			}
		}

		public bool Recalculate
		{
			get
			{
				return m_connection.Recalculate;
			}
			set
			{
				m_connection.Recalculate = value;
			}
		}

		public string DateTimeFormat
		{
			get
			{
				return m_connection.DateTimeFormat;
			}
			set
			{
				m_connection.DateTimeFormat = value;
			}
		}

		public bool RetainSameConnection
		{
			get
			{
				return m_connection.RetainSameConnection;
			}
			set
			{
				m_connection.RetainSameConnection = value;
			}
		}
	}

	/// <summary>
	/// Owns at most one FlexCel XlsFile at a time. Connect opens it, the cell and sheet methods
	/// read or change it and set dirty on each change, and Close saves pending changes before
	/// dropping the file. Sheet, row and column numbers passed to the library are 1-based.
	/// </summary>
	sealed class ExcelConnection : BaseConnection, IExcelConnection
	{
		/// <summary>
		/// Full connection text including the passwords. The ConnectionString getter refreshes it
		/// and the setter replaces it before parsing.
		/// </summary>
		internal string m_connectionString = string.Empty;
		private bool m_recalculate = false;

		private string m_filePath = string.Empty;
		/// <summary>
		/// Defaults to Auto, the first enum member, so an unset format lets the library detect the
		/// file type.
		/// </summary>
		private ExcelConnectionManager.FormatTypes m_formatType;
		private string m_openpassword = string.Empty;
		private string m_modifypassword = string.Empty;
		private string m_datetimeFormat = string.Empty;
		
		private XlsFile m_file;
		/// <summary>
		/// Copy of the workbook's recommend-read-only flag taken on open. Save writes it back so
		/// the saved file keeps the flag it had.
		/// </summary>
		private bool m_readonly = false;
		/// <summary>
		/// True while this connection has replaced the AppDomain evidence in OpenExcel. Close uses
		/// it to undo that change.
		/// </summary>
		private bool m_trustedSource = false;
		/// <summary>
		/// Set by each method that changes the workbook and cleared by Save. Close checks it to
		/// decide whether to save.
		/// </summary>
		private bool dirty = false;

		public ExcelConnection()
			: base()
		{
		}

		public override void Dispose()
		{
			Close();
		}

		#region IExcelConnection Members
		public override object Connect()
		{
			return Connect(null);
		}

		/// <summary>
		/// Excel specific connections can use an existing stream to create connection.
		/// </summary>
		/// <param name="stream">Optional excel file stream</param>
		/// <returns>Reference to this</returns>
		public object Connect(object stream)
		{
			// Locks the connection so an open cannot interleave with Close. On a connection that
			// is already open, a call without a stream returns at once and keeps the current file.
			// A call with a stream first closes the current file, saving it to ExcelFilePath if
			// dirty, and then opens the stream.
			lock (this)
			{
				if (IsConnected())
				{
					// no need to switch source when retain same connection is false
					if (stream == null) { return this; }
					// rollback existing changes and close file before switch
					Close();
				}

				m_file = OpenExcel((Stream)stream);
				m_readonly = m_file.Protection.RecommendReadOnly;
			}
			return this;
		}

		public bool IsConnected()
		{
			return m_file != null;
		}

		public void Save()
		{
			Save(null);
		}

		public void Save(object stream)
		{
			m_file.Protection.RecommendReadOnly = m_readonly;
			lock (m_file)
			{
				// Before every save, whatever the target, moves the active sheet off a hidden
				// sheet and fills empty hyperlink descriptions.
				FixHyperlinkDescriptions();

				if (stream != null)
				{
					// A non-seekable target is written through a memory buffer. The library
					// therefore always saves into a seekable stream, and the finished bytes are
					// copied to the target afterwards.
					if (((Stream)stream).CanSeek)
					{
						m_file.Save((Stream)stream, GetFormatType());
					}
					else
					{
						using (MemoryStream ms = new MemoryStream())
						{
							m_file.Save(ms, GetFormatType());
							ms.WriteTo((Stream)stream);
						}
					}
				}
				else
				{
					// Without a stream, the workbook is written to ExcelFilePath in the configured
					// format.
					m_file.Save(ExcelFilePath, GetFormatType());
				}
				dirty = false;
			}
		}

		/// <summary>
		/// The arguments come in column-then-row order while XlsFile takes the row first, so every
		/// cell method here swaps them. The value is rendered through the cell's own number format,
		/// whose index the library returns in index, which gives the text as the sheet displays it.
		/// </summary>
		public string GetCellValue(int sheet, int col, int row)
		{
			CheckConnection();
			int index = -1;
			TUIColor c = TUIColor.Empty;
			return TFlxNumberFormat.FormatValue(m_file.GetCellValue(sheet, row, col, ref index), m_file.GetFormat(index).Format, ref c, m_file).Value;
		}

		public string GetCellRawValue(int sheet, int col, int row)
		{
			CheckConnection();

			// Returns null for an empty cell and otherwise the plain ToString of the stored
			// object, with no number formatting.
			string value = null;
			int index = -1;
			object oValue = m_file.GetCellValue(sheet, row, col, ref index);
			if (oValue != null)
			{
				value = oValue.ToString();
			}

			return value;
		}

		public string GetCellFormula(int sheet, int col, int row)
		{
			CheckConnection();

			string value = null;
			int index = -1;
			object oValue = m_file.GetCellValue(sheet, row, col, ref index);
			// Only a cell holding a TFormula yields text; constants and empty cells return null.
			if (oValue != null && oValue is TFormula)
			{
				value = ((TFormula)oValue).Text;
			}

			return value;
		}

		public void SetCellValue(int sheet, int col, int row, object value)
		{
			CheckConnection();
			lock (m_file)
			{
				// When DateTimeFormat is set, a date is stored as formatted text rather than as a
				// date value. With an empty format, the DateTime goes to the library unchanged.
				if (value is System.DateTime && !string.IsNullOrEmpty(DateTimeFormat))
				{
					value = ((System.DateTime)value).ToString(DateTimeFormat);
				}
				m_file.SetCellValue(sheet, row, col, value, -1);
				dirty = true;
			}
		}

		public void SetCellFormula(int sheet, int col, int row, string value)
		{
			CheckConnection();
			// The prefix from A.bme(-516210580) is added when it is missing, so callers may pass
			// the formula with or without it.
			if (!value.StartsWith(A.bme(-516210580)))
			{
				value = A.bme(-516210580) + value;
			}
			lock (m_file)
			{
				m_file.SetCellValue(sheet, row, col, new TFormula(value), -1);
				dirty = true;
			}
		}

		public string[] GetSheetsList()
		{
			return GetSheetsList(true);
		}

		public string[] GetSheetsList(bool includeHidden)
		{
			CheckConnection();
			System.Collections.ArrayList asSheets = new System.Collections.ArrayList();
			int s = m_file.SheetCount;
			for (int i = 0; i < s; i++)
			{
				// Library sheets are numbered from 1, hence i + 1. With includeHidden false, any
				// sheet whose state is not Visible is left out.
				if (includeHidden || m_file.GetSheetVisible(i + 1) == TXlsSheetVisible.Visible)
				{
					asSheets.Add(m_file.GetSheetName(i + 1));
				}
			}
			return (string[])asSheets.ToArray(typeof(string));
		}

		public int NewSheet(string name)
		{
			CheckConnection();
			lock (m_file)
			{
				// Copying sheet 0 inserts one blank sheet at position SheetCount + 1, after the
				// last sheet. The new sheet is then made active so that SheetName renames it. With
				// 3 sheets, the new sheet becomes number 4 and 4 is returned.
				m_file.InsertAndCopySheets(0, m_file.SheetCount + 1, 1);
				m_file.ActiveSheet = m_file.SheetCount;
				m_file.SheetName = name;
				dirty = true;

				return m_file.SheetCount;
			}
		}

		public void RenameSheet(string nameFrom, string nameTo)
		{
			CheckConnection();
			lock (m_file)
			{
				// Renaming and most queries act on the active sheet, so each such method first
				// activates the named sheet. GetSheetIndex throws if the name resolves to nothing.
				m_file.ActiveSheet = GetSheetIndex(nameFrom);
				m_file.SheetName = nameTo;
				dirty = true;
			}
		}

		public void DeleteSheet(string name)
		{
			CheckConnection();
			lock (m_file)
			{
				m_file.ActiveSheet = GetSheetIndex(name);
				// Deletes one sheet, starting at the active sheet, which was just set to the named
				// one.
				m_file.DeleteSheet(1);
				dirty = true;
			}
		}

		public void ClearSheet(string name)
		{
			CheckConnection();
			lock (m_file)
			{
				m_file.ActiveSheet = GetSheetIndex(name);
				m_file.ClearSheet();
				dirty = true;
			}
		}

		public int GetColumnsCount(string sheetName)
		{
			CheckConnection();
			lock (m_file)
			{
				m_file.ActiveSheet = GetSheetIndex(sheetName);
				return m_file.ColCount;
			}
		}

		public int GetRowsCount(string sheetName)
		{
			CheckConnection();
			lock (m_file)
			{
				m_file.ActiveSheet = GetSheetIndex(sheetName);
				return m_file.RowCount;
			}
		}

		public void DeleteColumns(string sheetName, int firstColIndex, int count)
		{
			CheckConnection();
			int sheetIndex = GetSheetIndex(sheetName);
			lock (m_file)
			{
				// Covers every row of columns firstColIndex to firstColIndex + count - 1. For
				// example, firstColIndex 3 with count 2 removes columns 3 and 4.
				m_file.DeleteRange(sheetIndex, sheetIndex, new TXlsCellRange(1, firstColIndex, FlxConsts.Max_Rows, firstColIndex + count - 1), TFlxInsertMode.ShiftRangeRight);
				dirty = true;
			}
		}

		public void DeleteRows(string sheetName, int firstRowIndex, int count)
		{
			CheckConnection();
			int sheetIndex = GetSheetIndex(sheetName);
			lock (m_file)
			{
				// Covers every column of rows firstRowIndex to firstRowIndex + count - 1. For
				// example, firstRowIndex 5 with count 3 removes rows 5, 6 and 7.
				m_file.DeleteRange(sheetIndex, sheetIndex, new TXlsCellRange(firstRowIndex, 1, firstRowIndex + count - 1, FlxConsts.Max_Columns), TFlxInsertMode.ShiftRangeDown);
				dirty = true;
			}
		}

		public bool FindCell(object searchValue, string sheetName, int startCol, int startRow, bool matchCase, out int foundCol, out int foundRow)
		{
			bool result = false;
			CheckConnection();
			foundCol = -1;
			foundRow = -1;
			lock (m_file)
			{
				m_file.ActiveSheet = GetSheetIndex(sheetName);
				// The search starts at the given cell. The library takes an ignore-case flag, so
				// matchCase is inverted. When nothing is found, the outputs stay at -1 and false
				// is returned.
				TCellAddress found = m_file.Find(searchValue, null, new TCellAddress(startRow, startCol, false, false), false, !matchCase, false, false);
				if (found != null)
				{
					result = true;
					foundCol = found.Col;
					foundRow = found.Row;
				}
			}
			return result;
		}

		public int ReplaceCell(string sheetName, object searchValue, object replaceValue, bool matchCase)
		{
			CheckConnection();
			lock (m_file)
			{
				m_file.ActiveSheet = GetSheetIndex(sheetName);
				// The library's return value is passed back unchanged, and the workbook is marked
				// dirty even when nothing was replaced.
				int result = m_file.Replace(searchValue, replaceValue, null, !matchCase, false, false);
				dirty = true;
				return result;
			}
		}

		public int GetSheetIndex(string sheetName)
		{
			CheckConnection();
			// Tries an exact name lookup first; the library returns -1 when no sheet has that
			// name.
			int index = m_file.GetSheetIndex(sheetName, false);
			if (index == -1)
			{
				// no sheet with this name. try get sheet by number
				if (!sheetName.StartsWith(A.bme(-516175608)) || !int.TryParse(sheetName.Substring(1), out index))
				{
					// The fallback accepts a name that starts with the prefix from
					// A.bme(-516175608) and parses the text after its first character as a sheet
					// number. Any other name throws, with the name in the message.
					throw new System.Exception(string.Format(Common.ObjectNotFound_1P, sheetName));
				}
			}
			return index;
		}

		public string[] GetNamedRanges(string sheetName)
		{
			System.Collections.ArrayList names = new System.Collections.ArrayList();
			CheckConnection();
			int sheetIndex = GetSheetIndex(sheetName);
			int countAll = m_file.NamedRangeCount;
			for (int i = 0; i < countAll; i++)
			{
				TXlsNamedRange namedRange = m_file.GetNamedRange(i + 1);
				// global/active
				if (namedRange.SheetIndex == 0)
				{
					// A workbook-level name (SheetIndex 0) is listed only when its formula points
					// at a table that lives on this sheet.
					if (FindTableRange(namedRange.RangeFormula, sheetIndex) == null)
					{
						continue;
					}
				}
				// local
				else if (namedRange.SheetIndex != sheetIndex)
				{
					// Names scoped to another sheet are skipped, and names scoped to this sheet
					// are always listed.
					continue;
				}

				names.Add(namedRange.Name);
			}
			return (string[])names.ToArray(typeof(string));
		}

		public void GetNamedRangeRegion(string sheetName, string rangeName, out int left, out int top, out int columnCount, out int rowCount)
		{
			CheckConnection();
			int sheetIndex = GetSheetIndex(sheetName);
			// Looks for a name scoped to this sheet first. The named range is used directly as a
			// TXlsCellRange, and a missing name leaves range null.
			TXlsNamedRange namedRange = m_file.GetNamedRange(rangeName, sheetIndex);
			TXlsCellRange range = namedRange;
			if (range == null)
			{
				// check global
				namedRange = m_file.GetNamedRange(rangeName, 0);
				if (namedRange != null)
				{
					// A workbook-level name counts only if it refers to a table on this sheet, in
					// which case the table's range is used.
					range = FindTableRange(namedRange.RangeFormula, sheetIndex);
				}
			}
			if (range == null)
			{
				throw new System.Exception(string.Format(Common.ObjectNotFound_1P, rangeName));
			}
			left = range.Left;
			top = range.Top;
			// Sizes are inclusive: Left 2 and Right 5 give 4 columns.
			columnCount = range.Right - range.Left + 1;
			rowCount = range.Bottom - range.Top + 1;
		}

		public void CopySheet(IExcelConnection sheetsFrom, string copyName)
		{
			CopySheet(sheetsFrom, copyName, copyName);
		}

		public void CopySheet(IExcelConnection sheetsFrom, string copyName, string newName)
		{
			CheckConnection();
			// The source's XlsFile is passed straight to the library, so the source must be an
			// ExcelConnection; any other IExcelConnection makes this cast throw.
			ExcelConnection src = (ExcelConnection)sheetsFrom;
			lock (m_file)
			{
				// The source sheet is resolved by the source's own GetSheetIndex and appended
				// after the last sheet here. It is then activated and renamed to newName.
				m_file.InsertAndCopySheets(sheetsFrom.GetSheetIndex(copyName), m_file.SheetCount + 1, 1, src.m_file);
				m_file.ActiveSheet = m_file.SheetCount;
				m_file.SheetName = newName;
				dirty = true;
			}
		}

		public void SetSheetVisible(string sheetName, bool visible)
		{
			CheckConnection();
			TXlsSheetVisible visibility = visible ? TXlsSheetVisible.Visible : TXlsSheetVisible.Hidden;
			int sheet = GetSheetIndex(sheetName);
			// Nothing is changed or marked dirty when the sheet already has the requested state.
			if (m_file.GetSheetVisible(sheet) != visibility)
			{
				lock (m_file)
				{
					m_file.ActiveSheet = sheet;
					m_file.SheetVisible = visibility;
					dirty = true;
				}
			}
		}
		#endregion

		#region Public properties
		public string ExcelFilePath
		{
			get { return m_filePath; }
			set
			{
				// Changing the path closes the current file, saving it to the old path first if
				// dirty, so the next Connect opens the new one.
				if (m_filePath != value)
				{
					Close();
					m_filePath = value;
				}
			}
		}

		int IExcelConnection.FormatType
		{
			get
			{
				return (int)m_formatType;
			}
			set
			{
				// Any int is accepted here. GetFormatType throws for a value that matches no
				// member the next time the file is opened or saved.
				m_formatType = (ExcelConnectionManager.FormatTypes)value;
			}
		}

		public string OpenPassword
		{
			get { return m_openpassword; }
			set
			{
				m_openpassword = value;
				// Empty text is stored as null. An open file receives the new password at once, so
				// the next save uses it.
				if (string.IsNullOrEmpty(m_openpassword))
				{
					m_openpassword = null;
				}
				if (m_file != null)
				{
					m_file.Protection.OpenPassword = m_openpassword;
				}
			}
		}

		public string ModifyPassword
		{
			get { return m_modifypassword; }
			set
			{
				m_modifypassword = value;
				// Uses the same empty-to-null rule, and replaces an open file's modify password
				// through SetModifyPassword.
				if (string.IsNullOrEmpty(m_modifypassword))
				{
					m_modifypassword = null;
				}
				if (m_file != null)
				{
					m_file.Protection.SetModifyPassword(m_modifypassword, true, string.Empty);
				}
			}
		}

		public bool Recalculate
		{
			get { return m_recalculate; }
			set { m_recalculate = value; }
		}

		public string DateTimeFormat
		{
			get { return m_datetimeFormat; }
			set { m_datetimeFormat = value; }
		}

		public string ConnectionString
		{
			get
			{
				// The returned string holds the path, format, recalculation flag, date format and
				// RetainSameConnection. The variant with both passwords appended is kept only in
				// m_connectionString, so the returned text omits the passwords.
				string connString = A.bme(-516252630) + ExcelFilePath + A.bme(-516175005);
				connString += A.bme(-516252463) + FormatType + A.bme(-516252477) + Recalculate.ToString() + A.bme(-516252425) + DateTimeFormat + A.bme(-516175005);
				connString += A.bme(-516174892) + RetainSameConnection.ToString() + A.bme(-516175005);
				m_connectionString = connString + A.bme(-516252516) + OpenPassword + A.bme(-516252544) + ModifyPassword + A.bme(-516175005);
				return connString;
			}

			set
			{
				m_connectionString = value;

				// A null value is treated as empty text.
				if (m_connectionString == null)
				{
					m_connectionString = string.Empty;
				}

				// The arguments are placeholders. A non-empty string is parsed, while an empty one
				// falls into the other branch, where these values leave every setting as it is.
				LoadMembers(string.Empty, ExcelConnectionManager.FormatTypes.Auto, string.Empty, string.Empty, false, string.Empty, true);
			}
		}

		public ExcelConnectionManager.FormatTypes FormatType
		{
			get { return m_formatType; }
			set { m_formatType = value; }
		}
		#endregion

		#region Private methods
		private void LoadMembers(
			string filepath,
			ExcelConnectionManager.FormatTypes format,
			string openpassword,
			string modifyPassword,
			bool recalculate,
			string datetimeFormat,
			bool retainSameConnection)
		{
			// Each key is read with the current property value as the fallback, so a key absent
			// from the string leaves its setting untouched. Assigning ExcelFilePath here can close
			// and save an open file.
			if (!string.IsNullOrEmpty(m_connectionString))
			{
				ExcelFilePath = Utils.GetParameter(m_connectionString, A.bme(-516242262), ExcelFilePath);
				// The format text must name an enum member; Enum.Parse throws on anything else.
				FormatType = (ExcelConnectionManager.FormatTypes)Enum.Parse(typeof(ExcelConnectionManager.FormatTypes), Utils.GetParameter(m_connectionString, A.bme(-516252503), FormatType));
				OpenPassword = Utils.GetParameter(m_connectionString, A.bme(-516252328), OpenPassword);
				ModifyPassword = Utils.GetParameter(m_connectionString, A.bme(-516252339), ModifyPassword);
				DateTimeFormat = Utils.GetParameter(m_connectionString, A.bme(-516252304), DateTimeFormat);
				// Throws unless the stored value converts to a boolean.
				Recalculate = Convert.ToBoolean(Utils.GetParameter(m_connectionString, A.bme(-516252313), Recalculate));
				RetainSameConnection = Convert.ToBoolean(Utils.GetParameter(m_connectionString, A.bme(-516174788), RetainSameConnection));
			}
			else
			{
				// Non-empty text and a format other than Auto replace the current values, while
				// empty text or Auto keep them.
				ExcelFilePath = string.IsNullOrEmpty(filepath) ? ExcelFilePath : filepath;
				FormatType = format == 0 ? FormatType : format;
				OpenPassword = string.IsNullOrEmpty(openpassword) ? OpenPassword : openpassword;
				ModifyPassword = string.IsNullOrEmpty(modifyPassword) ? ModifyPassword : modifyPassword;
				DateTimeFormat = string.IsNullOrEmpty(datetimeFormat) ? DateTimeFormat : datetimeFormat;
				Recalculate = !recalculate ? Recalculate : recalculate;
				RetainSameConnection = retainSameConnection ? RetainSameConnection : retainSameConnection;
			}
		}

		private bool ValidateConnectionParameters(ref string error)
		{
			bool result = false;
			// Only an empty path is rejected. The file need not exist, because OpenExcel then
			// starts a new workbook.
			if (string.IsNullOrEmpty(ExcelFilePath))
			{
				error = Connections.ExcelFileNotSpecified;
			}
			else
			{
				result = true;
			}
			return result;
		}

		private TFileFormats GetFormatType()
		{
			TFileFormats format = 0;

			switch (FormatType)
			{
				case ExcelConnectionManager.FormatTypes.Auto:
					format = TFileFormats.Automatic;
					break;

				case ExcelConnectionManager.FormatTypes.Xls:
					format = TFileFormats.Xls;
					break;

				case ExcelConnectionManager.FormatTypes.Xlsx:
					format = TFileFormats.Xlsx;
					break;

				case ExcelConnectionManager.FormatTypes.Xlsm:
					format = TFileFormats.Xlsm;
					break;

				case ExcelConnectionManager.FormatTypes.Pxl:
					format = TFileFormats.Pxl;
					break;

				// Reached only for an int cast into the enum that names no member.
				default:
					throw new System.Exception(string.Format(Common.UnhandledType_1P, FormatType));
			}

			return format;
		}

		private void CheckConnection()
		{
			if (!IsConnected())
			{
				throw new System.Exception(Connections.ErrNotConnected);
			}
		}

		private void Close()
		{
			lock (this)
			{
				// automatically save if file was dirty
				if (dirty)
				{
					// Pending edits are written to ExcelFilePath before the file is dropped. If
					// the save throws, m_file stays set and dirty stays true.
					Save();
				}

				if (m_file != null)
				{
					m_file = null;
					// Forces a collection right after the reference is dropped, so the old
					// workbook object is finalized before the connection moves on.
					GC.Collect();
					GC.WaitForPendingFinalizers();

					if (m_trustedSource)
					{
						// undo zone trust
						Utils.SetField(AppDomain.CurrentDomain, A.bme(-516252407), null);
						m_trustedSource = false;
					}
				}
			}
		}

		private XlsFile OpenExcel(Stream stream)
		{
			XlsFile file = null;
			string message = string.Empty;

			// A path is required only when no stream is supplied.
			if (stream == null && !ValidateConnectionParameters(ref message))
			{
				throw new System.Exception(message);
			}

			// The open password is set before the file is read so that an encrypted workbook can
			// be decrypted while it opens.
			file = new XlsFile(true);
			if (!string.IsNullOrEmpty(OpenPassword))
			{
				file.Protection.OpenPassword = OpenPassword;
			}

			if (stream != null)
			{
				if (stream.Length > 0)
				{
					// An empty stream gives a new workbook with one sheet instead of being parsed.
					file.Open(stream, GetFormatType(), '\x0009', 1, 1, null);
				}
				else
				{
					file.NewFile(1);
				}
			}
			else
			{
				// A path that starts with either prefix is downloaded into memory with the
				// process's default credentials and parsed from there.
				if (ExcelFilePath.StartsWith(A.bme(-516164575)) || ExcelFilePath.StartsWith(A.bme(-516187896)))
				{
					using (WebClient wc = new WebClientEx())
					{
						wc.UseDefaultCredentials = true;
						using (Stream downloadStream = new MemoryStream(wc.DownloadData(ExcelFilePath)))
						{
							downloadStream.Position = 0;
							file.Open(downloadStream, GetFormatType(), '\x0009', 1, 1, null);
						}
					}
				}
				else if (File.Exists(ExcelFilePath))
				{
					file.Open(ExcelFilePath, GetFormatType(), '\x0009', 1, 1, null);
				}
				else
				{
					// A local path that does not exist yields a new one-sheet workbook, which the
					// first save writes to that path.
					file.NewFile(1);
				}
			}

			// The modify password and recalculation are applied after the content is loaded, so
			// they act on the opened or new workbook.
			if (!string.IsNullOrEmpty(ModifyPassword))
			{
				file.Protection.SetModifyPassword(ModifyPassword, true, string.Empty);
			}

			if (Recalculate)
			{
				file.Recalc(true);
			}

			// Allow VBA macros execution (xlsm only)
			// To do so we have to trust source zone that is MyComputer by default.
			if (Path.GetExtension(ExcelFilePath).Equals(A.bme(-516252367), StringComparison.OrdinalIgnoreCase) && AppDomain.CurrentDomain.Evidence.Count == 0)
			{
				// Evidence is installed only when the extension matches the value from
				// A.bme(-516252367) and the AppDomain has no evidence yet. Setting m_trustedSource
				// lets Close undo it.
				Evidence e = new Evidence();
				e.AddHost(new Zone(SecurityZone.MyComputer));
				Utils.SetField(AppDomain.CurrentDomain, A.bme(-516252407), e);
				m_trustedSource = true;
			}

			return file;
		}

		private TXlsCellRange FindTableRange(string range, int sheetIndex)
		{
			// Group 1 of the first match is taken as the table name. A formula with no match is
			// not treated as a table reference.
			MatchCollection matches = Regex.Matches(range, A.bme(-516252371));
			if (matches.Count == 0)
			{
				return null;
			}
			string tableName = matches[0].Groups[1].Value;
			// table one tableName allowed per sheet
			if (m_file.GetTableSheet(tableName) != sheetIndex)
			{
				// A table on another sheet yields null, so callers treat the name as absent from
				// this sheet.
				return null;
			}
			return m_file.GetTable(tableName).Range;
		}

		private void FixHyperlinkDescriptions()
		{
			// Steps back from a hidden active sheet to the nearest visible sheet before it,
			// stopping at sheet 1, so the saved workbook does not open on a hidden sheet.
			while (m_file.ActiveSheet > 1 && m_file.SheetVisible != TXlsSheetVisible.Visible)
			{
				m_file.ActiveSheet = m_file.ActiveSheet - 1;
			}

			ProcessHyperLinks();
		}

		private void ProcessHyperLinks()
		{
			// The active sheet is remembered here and restored in finally, because the loop below
			// activates each sheet in turn.
			int index = m_file.ActiveSheet;

			try
			{
				// enum all sheet hyperlinks
				for (int sheetIndex = m_file.SheetCount, iSheet = 1; iSheet <= sheetIndex; iSheet++)
				{
					m_file.ActiveSheet = iSheet;

					// enum all hypperlinks in this sheet
					for (int hyperLinkCount = m_file.HyperLinkCount, iHyperLink = 1; iHyperLink <= hyperLinkCount; iHyperLink++)
					{
						THyperLink hyperLink = m_file.GetHyperLink(iHyperLink);
						// only links having empty description
						if (string.IsNullOrEmpty(hyperLink.Description))
						{
							TXlsCellRange hyperLinkCellRange = m_file.GetHyperLinkCellRange(iHyperLink);
							// An empty description is filled with the text of the link's top-left
							// cell. An empty cell leaves the link unchanged.
							TRichString rs = m_file.GetStringFromCell(hyperLinkCellRange.Top, hyperLinkCellRange.Left);
							if (rs != null)
							{
								hyperLink.Description = rs.ToString();
								m_file.SetHyperLink(iHyperLink, hyperLink);
							}
						}
					}
				}
			}
			finally
			{
				m_file.ActiveSheet = index;
			}
		}
		#endregion
	}
}
