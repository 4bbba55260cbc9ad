/*
 * Wraps a FlexCel XlsFile workbook as an SSIS connection. ExcelConnection opens the workbook from
 * a local path, an http/ftp URL or a caller's stream, and exposes cell, sheet, named-range and
 * search operations. It writes the workbook back on Save, or on Close when edits are pending.
 * ExcelConnectionManager is the SSIS-facing manager: it holds one ExcelConnection whose properties
 * it forwards, persists them as a connection string plus separately stored passwords, and hands
 * out either that instance or a fresh copy. Most operations require Connect first and throw when
 * no workbook is loaded, and every edit sets m_needSave so that closing flushes it.
 */
using System;
using System.IO;
using System.Collections;
using System.Xml;
using Microsoft.SqlServer.Dts.Runtime;
using System.Text.RegularExpressions;
using System.Security.Policy;

using FlexCel.Core;
using FlexCel.XlsAdapter;

namespace WelreRio.SqlServer.SSIS
{
  /// <summary>
  /// Holds at most one open workbook in m_excelFile. A null field means "not connected". Many
  /// sheet-scoped calls pick their sheet by setting ActiveSheet inside a lock on the workbook, so
  /// another thread cannot switch sheets between selecting and acting.
  /// </summary>
  internal sealed class ExcelConnection : BaseConnection, IExcelConnection
  {
    private bool m_recalculate = false;
    /// <summary>
    /// Auto lets FlexCel detect the format on open and choose it on save; see GetFormatType for the
    /// mapping.
    /// </summary>
    private ExcelConnectionManager.FormatTypes m_formatType = ExcelConnectionManager.FormatTypes.Auto;
    private XlsFile m_excelFile;
    /// <summary>
    /// Copy of the workbook's RecommendReadOnly flag, taken at Connect and written back before
    /// every save.
    /// </summary>
    private bool m_readOnly;
    /// <summary>
    /// Set when CreateExcelFile installs evidence for an .xlsm file, so Close knows to reset it.
    /// </summary>
    private bool m_hasSecurity;
    /// <summary>
    /// True after any edit since the last save. Close saves first when it is set.
    /// </summary>
    private bool m_needSave;

    // these internal members needed by ExcelConnectionManager, no point
    // having a property for these
    internal string m_connectionString = string.Empty;

    private string m_excelFilePath = string.Empty;
    private string m_openPassword = string.Empty;
    /// <summary>
    /// The setter turns an empty string into null, so this is either null or non-empty once
    /// assigned.
    /// </summary>
    private string m_modifyassword = string.Empty;

    /// <summary>
    /// When non-empty, DateTime values passed to SetCellValue are stored as text in this format
    /// instead of as dates.
    /// </summary>
    string _dateTimeFormat = string.Empty;

    public ExcelConnection()
    {
    }

    /// <summary>
    /// Routes through Close, so pending edits are saved to the current path before the workbook is
    /// dropped.
    /// </summary>
    public override void Dispose()
    {
      Close();
    }

    public override object Connect()
    {
      return Connect(null);
    }

    /// <summary>
    /// With no stream, an existing connection is reused as is. A non-null stream forces a reopen
    /// from that stream.
    /// </summary>
    public object Connect(object obj)
    {
      lock (this)
      {
        if (IsConnected())
        {
          if (obj == null) return this;
          // Close saves pending edits to the current target before the old workbook is replaced.
          Close();
        }
        m_excelFile = CreateExcelFile((Stream)obj);
        // Captured here so Save can restore it even if the flag changes while the file is open.
        m_readOnly = m_excelFile.Protection.RecommendReadOnly;
      }

      return this;
    }

    public bool IsConnected()
    {
      return m_excelFile != null;
    }

    public void Save()
    {
      Save(null);
    }

    /// <summary>
    /// A null argument saves to ExcelFilePath; otherwise the argument must be a Stream, or the cast
    /// throws.
    /// </summary>
    public void Save(object obj)
    {
      m_excelFile.Protection.RecommendReadOnly = m_readOnly; //so the saved 
                                                             //file opens correctly
      lock (m_excelFile)
      {
        // Moves the active sheet off a hidden one and fills empty hyperlink descriptions before
        // writing.
        EnsureVisibleSheet();
        if (obj != null)
        {
          Stream stream = (Stream)obj;
          // Seekable streams are written directly.
          if (stream.CanSeek) m_excelFile.Save(stream, GetFormatType());
          else
          {
            // Non-seekable streams get the whole file buffered in memory first, then copied across
            // in one write.
            using (MemoryStream ms = new MemoryStream())
            {
              m_excelFile.Save(ms, GetFormatType());
              ms.WriteTo(stream);
            }
          };
        }
        else
        {
          m_excelFile.Save(ExcelFilePath, GetFormatType());
        }
        // Cleared only after a successful save. If the save throws, the flag stays set and Close
        // will try again.
        m_needSave = false;
      }
    }

    /// <summary>
    /// Returns the cell as displayed: FlexCel reports the cell's format index through formatIndex,
    /// and the value is rendered with that format's number format string. The colour output is
    /// discarded.
    /// </summary>
    public string GetCellValue(int sheet, int row, int col)
    {
      ValidateIsConnected();
      int formatIndex = -1;
      TUIColor color = TUIColor.Empty;
      object value = m_excelFile.GetCellValue(sheet, col, row, ref formatIndex);
      return TFlxNumberFormat.FormatValue(value, m_excelFile.GetFormat(formatIndex).Format, ref color, m_excelFile).Value;
    }

    /// <summary>
    /// Returns null for an empty cell. Otherwise it returns the stored object's ToString with no
    /// number formatting applied.
    /// </summary>
    public string GetCellRawValue(int sheet, int row, int col)
    {
      ValidateIsConnected();
      string value = null;
      int formatIndex = -1;
      object val = m_excelFile.GetCellValue(sheet, col, row, ref formatIndex);
      if (val != null) value = val.ToString();
      return value;
    }

    /// <summary>
    /// Returns null unless the cell holds a TFormula, in which case it returns the formula text.
    /// </summary>
    public string GetCellFormula(int sheet, int row, int col)
    {
      ValidateIsConnected();
      string value = null;
      int formatIndex = -1;
      object val = m_excelFile.GetCellValue(sheet, col, row, ref formatIndex);
      if (val != null && val is TFormula) value = ((TFormula)val).Text;
      return value;
    }

    public void SetCellValue(int sheet, int row, int col, object value)
    {
      ValidateIsConnected();
      lock (m_excelFile)
      {
        // For example, with DateTimeFormat "yyyy-MM-dd" a DateTime becomes a string in that
        // pattern, so the cell holds text, not a date serial.
        if (value is DateTime && !string.IsNullOrEmpty(DateTimeFormat)) value = ((DateTime)value).ToString(DateTimeFormat);
        m_excelFile.SetCellValue(sheet, col, row, value, -1);
        m_needSave = true;
      }
    }

    public void SetCellFormula(int sheet, int row, int col, string value)
    {
      ValidateIsConnected();
      // Adds the leading "=" that TFormula text needs, so "SUM(A1:A3)" becomes "=SUM(A1:A3)". A
      // null value throws here.
      if (!value.StartsWith("=")) value = "=" + value;
      lock (m_excelFile)
      {
        m_excelFile.SetCellValue(sheet, col, row, new TFormula(value), -1);
        m_needSave = true;
      }
    }

    public string[] GetSheetsList()
    {
      return GetSheetsList(true);
    }

    /// <summary>
    /// Sheet indexes are 1-based, hence 1 + i. Only sheets whose state is exactly Visible pass the
    /// filter when includeHidden is false.
    /// </summary>
    public string[] GetSheetsList(bool includeHidden)
    {
      ValidateIsConnected();
      ArrayList al = new ArrayList();
      int n = m_excelFile.SheetCount;
      for (int i = 0; i < n; i++)
      {
        if (includeHidden || m_excelFile.GetSheetVisible(1 + i) == TXlsSheetVisible.Visible) al.Add(m_excelFile.GetSheetName(1 + i));
      }
      return (string[])al.ToArray(typeof(string));
    }
    /// <summary>
    /// Adds one sheet after the last one and makes it active so it can be named. Returns its
    /// 1-based index, which equals the new SheetCount.
    /// </summary>
    public int NewSheet(string sheetName)
    {
      ValidateIsConnected();
      lock (m_excelFile)
      {
        m_excelFile.InsertAndCopySheets(0, m_excelFile.SheetCount + 1, 1);
        m_excelFile.ActiveSheet = m_excelFile.SheetCount;
        m_excelFile.SheetName = sheetName;
        m_needSave = true;

        return m_excelFile.SheetCount;
      }
    }
    /// <summary>
    /// An unknown oldName throws from GetSheetIndex before anything changes.
    /// </summary>
    public void RenameSheet(string oldName, string newName)
    {

      ValidateIsConnected();
      lock (m_excelFile)
      {
        m_excelFile.ActiveSheet = GetSheetIndex(oldName);
        m_excelFile.SheetName = newName;
        m_needSave = true;
      }
    }

    public void DeleteSheet(string sheetName)
    {

      ValidateIsConnected();
      lock (m_excelFile)
      {
        m_excelFile.ActiveSheet = GetSheetIndex(sheetName);

        m_excelFile.DeleteSheet(1); //deletes the first selected, which is the active.
        m_needSave = true;
      }
    }

    /// <summary>
    /// Empties the named sheet but keeps the sheet itself; the active sheet is left pointing at it.
    /// </summary>
    public void ClearSheet(string sheetName)
    {
      ValidateIsConnected();
      lock (m_excelFile)
      {
        m_excelFile.ActiveSheet = GetSheetIndex(sheetName);

        m_excelFile.ClearSheet();
        m_needSave = true;
      }
    }

    /// <summary>
    /// The lock keeps the ActiveSheet switch and the ColCount read together, so the count belongs
    /// to the requested sheet.
    /// </summary>
    public int GetColumnsCount(string sheetName)
    {
      ValidateIsConnected();
      lock (m_excelFile)
      {
        m_excelFile.ActiveSheet = GetSheetIndex(sheetName);
        return m_excelFile.ColCount;
      }
    }

    public int GetRowsCount(string sheetName)
    {
      ValidateIsConnected();
      lock (m_excelFile)
      {
        m_excelFile.ActiveSheet = GetSheetIndex(sheetName);
        return m_excelFile.RowCount;
      }
    }

    /// <summary>
    /// Targets every row of the columns colFirstIndex through colFirstIndex + colCount - 1. For
    /// example, 2 and 3 cover columns 2 to 4. This relies on the sheet index rather than on
    /// ActiveSheet.
    /// </summary>
    public void DeleteColumns(string sheetName, int colFirstIndex, int colCount)
    {
      ValidateIsConnected();
      int binIndex = GetSheetIndex(sheetName);
      lock (m_excelFile)
      {
        m_excelFile.DeleteRange(binIndex, binIndex, new TXlsCellRange(1, colFirstIndex, FlxConsts.Max_Rows, colFirstIndex + colCount - 1), TFlxInsertMode.ShiftRangeRight);
        m_needSave = true;
      }
    }

    /// <summary>
    /// Spans all columns of rows rowFirstIndex through rowFirstIndex + rowCount - 1. For example, 3
    /// and 2 cover rows 3 and 4.
    /// </summary>
    public void DeleteRows(string sheetName, int rowFirstIndex, int rowCount)
    {
      ValidateIsConnected();
      int binIndex = GetSheetIndex(sheetName);
      lock (m_excelFile)
      {
        m_excelFile.DeleteRange(binIndex, binIndex, new TXlsCellRange(rowFirstIndex, 1, rowFirstIndex + rowCount - 1, FlxConsts.Max_Columns), TFlxInsertMode.ShiftRangeDown);
        m_needSave = true;
      }
    }

    /// <summary>
    /// Searches the named sheet from the given start cell. exactMatch is passed negated as the
    /// search flag. On a miss it returns false, and both outputs stay -1.
    /// </summary>
    public bool FindCell(object value, string sheetName, int colIdx, int rowIdx, bool exactMatch, out int foundColumnIndex, out int foundRowIdx)
    {
      bool ret = false;
      ValidateIsConnected();
      foundColumnIndex = -1;
      foundRowIdx = -1;
      lock (m_excelFile)
      {
        m_excelFile.ActiveSheet = GetSheetIndex(sheetName);
        TCellAddress cellAddr = m_excelFile.Find(value, null, new TCellAddress(rowIdx, colIdx, false, false), false, !exactMatch, false, false);
        if (cellAddr != null)
        {
          ret = true;
          foundColumnIndex = cellAddr.Col;
          foundRowIdx = cellAddr.Row;
        }
      }
      return ret;
    }

    /// <summary>
    /// Returns FlexCel's replacement count. The workbook is marked dirty even when that count is
    /// zero.
    /// </summary>
    public int ReplaceCell(string sheetName, object value, object replacement, bool matchCase)
    {
      int ret = 0;
      ValidateIsConnected();
      lock (m_excelFile)
      {
        m_excelFile.ActiveSheet = GetSheetIndex(sheetName);

        ret = m_excelFile.Replace(value, replacement, null, !matchCase, false, false);
        m_needSave = true;
      }
      return ret;
    }
    /// <summary>
    /// Tries the sheet name first. If none matches, it accepts "#n" and returns n, so "#2" yields 2
    /// unless a sheet is literally named "#2". The parsed number is not range-checked. Anything
    /// else throws ObjectNotFound.
    /// </summary>
    public int GetSheetIndex(string sheetName)
    {
      ValidateIsConnected();
      int idx = m_excelFile.GetSheetIndex(sheetName, false);
      if (idx == -1)
      {
        if (!sheetName.StartsWith("#") || !int.TryParse(sheetName.Substring(1), out idx))
        {
          throw new Exception(string.Format(Res.Common.ObjectNotFound_1P, sheetName));
        }
      }

      return idx;
    }

    /// <summary>
    /// Sheet-local names must belong to this sheet. Workbook-level names (SheetIndex 0) count only
    /// when their formula is a Table[...] reference whose table sits on this sheet.
    /// </summary>
    public string[] GetNamedRanges(string sheetName)
    {
      ArrayList ar = new ArrayList();
      ValidateIsConnected();
      int sheetIdx = GetSheetIndex(sheetName);
      int count = m_excelFile.NamedRangeCount;
      for (int i = 0; i < count; i++)
      {
        TXlsNamedRange nr = m_excelFile.GetNamedRange(1 + i);
        if (nr.SheetIndex == 0)
        {
          if (GetTableRange(nr.RangeFormula, sheetIdx) == null) continue;
        }
        else if (nr.SheetIndex != sheetIdx) continue;
        ar.Add(nr.Name);
      }
      return (string[])ar.ToArray(typeof(string));
    }

    /// <summary>
    /// Looks for a name scoped to the sheet, then falls back to a workbook-level table reference.
    /// Sizes are inclusive: Left 2 and Right 5 give width 4.
    /// </summary>
    public void GetNamedRangeRegion(string sheetName, string nameRange, out int offsetColumn, out int offsetRow, out int width, out int height)
    {
      ValidateIsConnected();
      int sheetIdx = GetSheetIndex(sheetName);
      TXlsCellRange range = m_excelFile.GetNamedRange(nameRange, sheetIdx);
      if (range == null)
      {
        range = (TXlsCellRange)m_excelFile.GetNamedRange(nameRange, 0);
        if (range != null) range = GetTableRange(((TXlsNamedRange)range).RangeFormula, sheetIdx);
      }
      if (range == null) throw new Exception(string.Format(Res.Common.ObjectNotFound_1P, nameRange));

      offsetColumn = range.Left;
      offsetRow = range.Top;
      width = range.Right - range.Left + 1;
      height = range.Bottom - range.Top + 1;
    }

    public void CopySheet(IExcelConnection dupConnection, string sheetName)
    {
      CopySheet(dupConnection, sheetName, sheetName);
    }

    /// <summary>
    /// Copies a sheet from another workbook, looked up there by name, to the end of this one and
    /// renames it. dupConnection must be an ExcelConnection, or the cast throws.
    /// </summary>
    public void CopySheet(IExcelConnection dupConnection, string sheetName, string newName)
    {
      ValidateIsConnected();
      ExcelConnection connDup = (ExcelConnection)dupConnection;
      lock (m_excelFile)
      {
        m_excelFile.InsertAndCopySheets(dupConnection.GetSheetIndex(sheetName), m_excelFile.SheetCount + 1, 1, connDup.m_excelFile);
        m_excelFile.ActiveSheet = m_excelFile.SheetCount;
        m_excelFile.SheetName = newName;
        m_needSave = true;
      }
    }

    public void SetSheetVisible(string sheetName, bool visible)
    {
      ValidateIsConnected();
      TXlsSheetVisible sheetVisible = visible ? TXlsSheetVisible.Visible : TXlsSheetVisible.Hidden;
      int index = GetSheetIndex(sheetName);
      // Writes only when the state differs, so an unchanged visibility does not mark the workbook
      // dirty.
      if (m_excelFile.GetSheetVisible(index) != sheetVisible)
      {
        lock (m_excelFile)
        {
          m_excelFile.ActiveSheet = index;
          m_excelFile.SheetVisible = sheetVisible;
          m_needSave = true;
        }
      }
    }

    #region propeties
    /// <summary>
    /// Close runs before the new path is stored, so pending edits are saved to the old file. The
    /// next Connect then opens the new path.
    /// </summary>
    public string ExcelFilePath
    {
      get { return m_excelFilePath; }
      set
      {
        if (m_excelFilePath != value)
        {
          Close();
          m_excelFilePath = value;
        }
      }
    }

    /// <summary>
    /// Exposes the same setting as an int, using FormatTypes' numeric values (Auto = 0 through Pxl
    /// = 4).
    /// </summary>
    int IExcelConnection.FormatType
    {
      get { return (int)m_formatType; }
      set { m_formatType = (ExcelConnectionManager.FormatTypes)value; }
    }

    /// <summary>
    /// Empty input becomes null. An open workbook receives the new password immediately, and later
    /// opens apply it through CreateExcelFile.
    /// </summary>
    public string OpenPassword
    {
      get { return m_openPassword; }
      set
      {
        m_openPassword = value;
        if (string.IsNullOrEmpty(m_openPassword)) m_openPassword = null;
        if (m_excelFile != null) m_excelFile.Protection.OpenPassword = m_openPassword;
      }
    }

    /// <summary>
    /// An open workbook receives the modify password immediately. Otherwise CreateExcelFile applies
    /// it after opening.
    /// </summary>
    public string ModifyPassword
    {
      get { return m_modifyassword; }
      set
      {
        m_modifyassword = value;
        if (string.IsNullOrEmpty(m_modifyassword)) m_modifyassword = null;
        if (m_excelFile != null) m_excelFile.Protection.SetModifyPassword(m_modifyassword, true, string.Empty);
      }
    }
    public bool Recalculate
    {
      get { return m_recalculate; }
      set { m_recalculate = value; }
    }

    public string DateTimeFormat
    {
      get { return _dateTimeFormat; }
      set { _dateTimeFormat = value; }
    }

    /// <summary>
    /// The returned string leaves out both passwords. As a side effect, it stores the same string
    /// with OpenPassword and ModifyPassword appended in m_connectionString, which AcquireConnection
    /// copies into new connections.
    /// </summary>
    public string ConnectionString
    {
      get
      {
        string connectionString = "ExcelFilePath=" + ExcelFilePath + ";";
        connectionString += "FormatType=" + FormatType + ";" + "Recalculate=" + Recalculate.ToString() + ";" + "DateTimeFormat=" + DateTimeFormat + ";";
        connectionString += "RetainSameConnection=" + RetainSameConnection.ToString() + ";";
        m_connectionString = connectionString + "OpenPassword=" + OpenPassword + ";" + "ModifyPassword=" + ModifyPassword + ";";
        return connectionString;
      }
      // Stores the raw string, then lets SetConnStrProperties parse it. Empty defaults are passed,
      // so an empty string leaves the current properties unchanged.
      set
      {
        // to make sure we have no nulls
        m_connectionString = value;
        if (m_connectionString == null)
        {
          m_connectionString = string.Empty;
        }
        SetConnStrProperties(string.Empty,
                             ExcelConnectionManager.FormatTypes.Auto,
                             string.Empty,
                             string.Empty,
                             false,
                             string.Empty,
                             true);
      }
    }

    public ExcelConnectionManager.FormatTypes FormatType
    {
      get { return m_formatType; }
      set { m_formatType = value; }
    }

    #region SetConnStrProperties

    /// <summary>
    /// With a non-empty m_connectionString, each key is read from it, and a missing key falls back
    /// to the current property value. Otherwise each argument overrides only when it is
    /// non-default: non-empty strings, a non-Auto format, or Recalculate true.
    /// </summary>
    private void SetConnStrProperties(string excelFilePath,
                                     ExcelConnectionManager.FormatTypes formatType,
                                     string openPassword,
                                     string modifyassword,
                                     bool recalculate,
                                     string dateTimeFormat,
                                     bool retainsameconnection)

    {
      if (m_connectionString != null && m_connectionString.Length > 0)
      {
        // Assigning ExcelFilePath closes an open workbook when the path changes, so parsing a new
        // string can trigger a save.
        ExcelFilePath = Utils.GetParameter(m_connectionString, "ExcelFilePath", ExcelFilePath);
        // The getter writes the enum name, such as Xlsx, and Enum.Parse reads it back. An unknown
        // name throws.
        FormatType = (ExcelConnectionManager.FormatTypes)Enum.Parse(
           typeof(ExcelConnectionManager.FormatTypes), Utils.GetParameter(m_connectionString, "FormatType", FormatType));
        OpenPassword = Utils.GetParameter(m_connectionString, "OpenPassword", OpenPassword);
        ModifyPassword = Utils.GetParameter(m_connectionString, "ModifyPassword", ModifyPassword);
        DateTimeFormat = Utils.GetParameter(m_connectionString, "DateTimeFormat", DateTimeFormat);
        // The flags round-trip as "True"/"False" via bool.ToString and Convert.ToBoolean.
        Recalculate = Convert.ToBoolean(Utils.GetParameter(m_connectionString, "Recalculate", Recalculate));
        RetainSameConnection = Convert.ToBoolean(Utils.GetParameter(m_connectionString, "RetainSameConnection", RetainSameConnection));
      }
      else
      {
        ExcelFilePath = string.IsNullOrEmpty(excelFilePath) ? ExcelFilePath : excelFilePath;
        FormatType = formatType == ExcelConnectionManager.FormatTypes.Auto ? FormatType : formatType;
        OpenPassword = string.IsNullOrEmpty(openPassword) ? OpenPassword : openPassword;
        ModifyPassword = string.IsNullOrEmpty(modifyassword) ? ModifyPassword : modifyassword;
        DateTimeFormat = string.IsNullOrEmpty(dateTimeFormat) ? DateTimeFormat : dateTimeFormat;
        Recalculate = recalculate == false ? Recalculate : recalculate;
        RetainSameConnection = retainsameconnection == true ? RetainSameConnection : retainsameconnection;
      }
    }
    #endregion SetConnStrProperties

    #endregion properties

    #region private methods
    /// <summary>
    /// Only checks that a path is set; whether the file exists is decided later in CreateExcelFile.
    /// </summary>
    private bool ValidateConnectionStringInfo(ref string errorMessage)
    {
      bool isValid = false;

      if (string.IsNullOrEmpty(ExcelFilePath))
      {
        errorMessage = Res.Connections.ExcelFileNotSpecified;
      }
      else
      {
        isValid = true;
      }

      return isValid;
    }

    /// <summary>
    /// Maps the connection's format to FlexCel's file format. Any value outside the five enum
    /// members throws UnhandledType.
    /// </summary>
    private TFileFormats GetFormatType()
    {
      TFileFormats ff = TFileFormats.Automatic;
      switch (FormatType)
      {
        case ExcelConnectionManager.FormatTypes.Auto: ff = TFileFormats.Automatic; break;
        case ExcelConnectionManager.FormatTypes.Xls: ff = TFileFormats.Xls; break;
        case ExcelConnectionManager.FormatTypes.Xlsx: ff = TFileFormats.Xlsx; break;
        case ExcelConnectionManager.FormatTypes.Xlsm: ff = TFileFormats.Xlsm; break;
        case ExcelConnectionManager.FormatTypes.Pxl: ff = TFileFormats.Pxl; break;
        default: throw new Exception(string.Format(Res.Common.UnhandledType_1P, FormatType));
      }
      return ff;
    }

    private void ValidateIsConnected()
    {
      if (!IsConnected()) throw new Exception(Res.Connections.ErrNotConnected);
    }

    /// <summary>
    /// Saves while the workbook is still referenced, then drops it and forces a collection with
    /// finalizers. Finally, it clears the trust field set for .xlsm files.
    /// </summary>
    private void Close()
    {
      lock (this)
      {
        if (m_needSave) Save();
        if (m_excelFile != null)
        {
          m_excelFile = null;
          GC.Collect();
          GC.WaitForPendingFinalizers();
          if (m_hasSecurity)
          {
            Utils.SetField(AppDomain.CurrentDomain, "m_ApplicationTrust", null);
            m_hasSecurity = false;
          }
        }
      }
    }

    /// <summary>
    /// Builds the XlsFile from the caller's stream if one is given. Otherwise it uses
    /// ExcelFilePath, which may be a URL or a local path.
    /// </summary>
    private XlsFile CreateExcelFile(Stream stream)
    {

      XlsFile xlsFile = null; ;

      string errorMessage = string.Empty;
      // Only path-based opens require ExcelFilePath. A stream is enough on its own.
      if (stream == null && !ValidateConnectionStringInfo(ref errorMessage))
      {
        throw new Exception(errorMessage);
      }

      xlsFile = new XlsFile(true);

      // Set before opening so an encrypted file can be read.
      if (!string.IsNullOrEmpty(OpenPassword)) xlsFile.Protection.OpenPassword = OpenPassword;

      if (stream != null)
      {
        // An empty stream yields a new one-sheet workbook instead of a parse failure.
        if (stream.Length > 0) xlsFile.Open(stream, GetFormatType(), '\t', 1, 1, null);
        else xlsFile.NewFile(1);
      }
      else
      {
        // Only paths starting with "http:" or "ftp:" are downloaded; everything else is treated as
        // a file path.
        bool isURL = ExcelFilePath.StartsWith("http:") ||
                     ExcelFilePath.StartsWith("ftp:");
        if (isURL)
        {
          using (WebClientEx client = new WebClientEx())
          {
            // The download runs under the process's default credentials and is read fully into
            // memory before parsing.
            client.UseDefaultCredentials = true;
            byte[] bytearray = client.DownloadData(ExcelFilePath);
            using (Stream xlStream = new MemoryStream(bytearray))
            {
              xlStream.Position = 0; //Not really needed, but good if you pass the memory stream to Excel!

              xlsFile.Open(xlStream, GetFormatType(), '\t', 1, 1, null);
            }
          }
        }
        else
        {
          // A missing file gives a new one-sheet workbook, which a later Save writes to
          // ExcelFilePath.
          if (File.Exists(ExcelFilePath)) xlsFile.Open(ExcelFilePath, GetFormatType(), '\t', 1, 1, null);
          else xlsFile.NewFile(1);
        }
      }

      if (!string.IsNullOrEmpty(ModifyPassword)) xlsFile.Protection.SetModifyPassword(ModifyPassword, true, string.Empty);
      // The argument true asks FlexCel to recalculate all formulas once after loading.
      if (Recalculate) xlsFile.Recalc(true);
      // For .xlsm paths in an AppDomain with no evidence, an Evidence for the MyComputer zone is
      // handed to Utils.SetField for the domain's m_ApplicationTrust, and m_hasSecurity records it
      // for Close.
      if (Path.GetExtension(ExcelFilePath).Equals(".xlsm", StringComparison.OrdinalIgnoreCase) && AppDomain.CurrentDomain.Evidence.Count == 0)
      {
        Evidence ev = new Evidence();
        ev.AddHost(new Zone(System.Security.SecurityZone.MyComputer));
        Utils.SetField(AppDomain.CurrentDomain, "m_ApplicationTrust", ev);
        m_hasSecurity = true;
      }

      return xlsFile;
    }

    /// <summary>
    /// Extracts the table name from a formula such as "Table[Sales][#All]", which gives "Sales",
    /// because the capture stops at the first "]". Returns null for non-table formulas or for
    /// tables on another sheet.
    /// </summary>
    private TXlsCellRange GetTableRange(string range, int sheetIdx)
    {
      MatchCollection results = Regex.Matches(range, @"^Table\[(.+?)\]");
      if (results.Count == 0) return null;
      string tableName = results[0].Groups[1].Value;
      if (m_excelFile.GetTableSheet(tableName) != sheetIdx) return null;
      return m_excelFile.GetTable(tableName).Range;
    }

    /// <summary>
    /// Steps ActiveSheet backwards past non-visible sheets, stopping at sheet 1. For example, if
    /// sheet 4 is hidden and sheet 3 is visible, sheet 3 ends up active.
    /// </summary>
    private void EnsureVisibleSheet()
    {
      while (m_excelFile.ActiveSheet > 1 && m_excelFile.SheetVisible != TXlsSheetVisible.Visible)
      {
        m_excelFile.ActiveSheet = m_excelFile.ActiveSheet - 1;
      }

      UpdateLinks();
    }

    /// <summary>
    /// On every sheet, each hyperlink with an empty description takes the text of the top-left cell
    /// of its range, if that cell holds a string. The finally block restores the caller's active
    /// sheet even when a step throws.
    /// </summary>
    private void UpdateLinks()
    {
      int binSaved = m_excelFile.ActiveSheet;
      try
      {
        int n=m_excelFile.SheetCount;
        for (int i = 1; i <= n; i++)
        {
          m_excelFile.ActiveSheet = i;
          int m = m_excelFile.HyperLinkCount;
          for(int k=1; k<=m; k++)
          {
            THyperLink hl = m_excelFile.GetHyperLink(k);
            if (string.IsNullOrEmpty(hl.Description))
            {
              TXlsCellRange cr = m_excelFile.GetHyperLinkCellRange(k);
              TRichString rs = m_excelFile.GetStringFromCell(cr.Top,cr.Left);
              if (rs != null)
              {
                hl.Description = rs.ToString();
                m_excelFile.SetHyperLink(k, hl);
              }
            }
          }
        }
      }
      finally
      {
        m_excelFile.ActiveSheet = binSaved;
      }
    }

    #endregion private methods
  }

  /// <summary>
  /// SSIS connection manager for Excel+. It keeps a single ExcelConnection as the store for all its
  /// properties and hands out connections from it.
  /// </summary>
  [DtsConnection(ConnectionType = "EXCEL+", LocalizationType = typeof(ExcelConnectionManager), ConnectionContact = "WELRERIO LLC", IconResource = "Connections.Excel.ico",
     UITypeName = "WelreRio.SqlServer.SSIS.ExcelConnectionManagerUI, WelreRio.SSISPlus.UI.2016, Version=1.0.0.0, Culture=Neutral, PublicKeyToken=16cf490bb80c34ea")]
  [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
  public class ExcelConnectionManager : Microsoft.SqlServer.Dts.Runtime.ConnectionManagerBase, Microsoft.SqlServer.Dts.Runtime.IDTSComponentPersist
  {
    /// <summary>
    /// Every forwarded property reads and writes this instance, including RetainSameConnection and
    /// the connection string.
    /// </summary>
    private ExcelConnection m_connection = new ExcelConnection();

    public ExcelConnectionManager()
    {
    }

    /// <summary>
    /// The stored string carries no passwords, so parsing it keeps the current ones. The separately
    /// saved passwords are then applied on top.
    /// </summary>
    public void LoadFromXML(XmlElement rootElement, IDTSInfoEvents events)
    {
      if (rootElement.Name != "ExcelConnectionManager")
      {
        throw new Exception(Res.Connections.ExcelInvalidDataNode);
      }
      ConnectionString = rootElement.GetAttribute("ConnectionString", string.Empty);
      m_connection.OpenPassword = Utils.LoadPassword(rootElement, "OpenPassword");
      m_connection.ModifyPassword = Utils.LoadPassword(rootElement, "ModifyPassword");
    }

    /// <summary>
    /// The getter's string omits passwords, so they are written as separate entries through
    /// Utils.SavePassword.
    /// </summary>
    public void SaveToXML(XmlDocument doc, IDTSInfoEvents events)
    {
      XmlElement root = doc.CreateElement(string.Empty, "ExcelConnectionManager", string.Empty);
      doc.AppendChild(root);
      root.SetAttribute("ConnectionString", null, ConnectionString);
      Utils.SavePassword(root, "OpenPassword", m_connection.OpenPassword);
      Utils.SavePassword(root, "ModifyPassword", m_connection.ModifyPassword);
    }

    /// <summary>
    /// Returns the shared connection when RetainSameConnection is set. Otherwise it returns a new,
    /// unopened connection configured from the full string, passwords included.
    /// </summary>
    public override object AcquireConnection(object txn)
    {
      License.Check(Res.Connections.ExcelDisplayName, null);
      ExcelConnection connection = m_connection;
      if (!RetainSameConnection)
      {
        connection = new ExcelConnection();
        string connectionString = m_connection.ConnectionString; // refreshes m_connectionString
        connection.ConnectionString = m_connection.m_connectionString;
        // Set explicitly as well, so the new connection matches the shared one even if the
        // password entries in the copied string did not parse back.
        connection.OpenPassword = m_connection.OpenPassword;
        connection.ModifyPassword = m_connection.ModifyPassword;
      }
      return connection;
    }

    /// <summary>
    /// Disposing a connection closes it and saves pending edits. A null argument disposes the
    /// shared instance instead.
    /// </summary>
    public override void ReleaseConnection(object connection)
    {
      IDisposable disposable = connection as IDisposable;
      if (disposable != null) disposable.Dispose();
      if (connection == null)
      {
        m_connection.Dispose();
      }
    }

    [System.ComponentModel.Browsable(false)]
    public static string ConnectionDescription
    {
      get { return Res.Connections.ExcelConnectionDescription; }
    }

    [System.ComponentModel.Browsable(false)]
    public static string ConnectionDisplayName
    {
      get { return Res.Connections.ExcelDisplayName; }
    }

    public override string ConnectionString
    {
      get { return m_connection.ConnectionString; }
      set { m_connection.ConnectionString = value; }
    }

    public string ExcelFilePath
    {
      get { return m_connection.ExcelFilePath; }
      set { m_connection.ExcelFilePath = value; }
    }

    public FormatTypes FormatType
    {
      get { return m_connection.FormatType; }
      set { m_connection.FormatType = value; }
    }

    /// <summary>
    /// Write-only, so the value can be set through the designer but never read back from the
    /// manager.
    /// </summary>
    [System.ComponentModel.PasswordPropertyText(true)]
    public string OpenPassword
    {
      set { m_connection.OpenPassword = value; }
    }

    [System.ComponentModel.PasswordPropertyText(true)]
    public string ModifyPassword
    {
      set { m_connection.ModifyPassword = value; }
    }

    public bool Recalculate
    {
      get { return m_connection.Recalculate; }
      set { m_connection.Recalculate = value; }
    }

    public string DateTimeFormat
    {
      get { return m_connection.DateTimeFormat; }
      set { m_connection.DateTimeFormat = value; }
    }

    public bool RetainSameConnection
    {
      get { return m_connection.RetainSameConnection; }
      set { m_connection.RetainSameConnection = value; }
    }

    /// <summary>
    /// The numeric values back IExcelConnection.FormatType, and the names are what connection
    /// strings store.
    /// </summary>
    public enum FormatTypes
    {
      Auto=0,
      Xls,
      Xlsx,
      Xlsm,
      Pxl
    }
  }
}
