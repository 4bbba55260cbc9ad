/*
 * Wraps a FlexCel XlsFile workbook behind the IExcelConnection interface, so callers can read and
 * write cells, manage sheets, named ranges and tables, and save the result. The Connect overloads
 * open the workbook from a stream, an http(s) URL, a local file, or a new blank workbook, using
 * settings held in properties or parsed from a connection string. Every editing method requires an
 * open workbook, locks the XlsFile, and sets a dirty flag. Close and Dispose save the workbook
 * when dirty before dropping it, unless RetainSameConnection keeps it open.
 */
using System;
using System.IO;
using System.Net;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using FlexCel.Core;
using FlexCel.XlsAdapter;
using System.Collections;
using System.Text.RegularExpressions;
using System.Security.Policy;
using System.Security.Permissions;

namespace WelreRio.SqlServer.SSIS
{
    class ExcelConnection : IDisposable, IExcelConnection
    {
        /// <summary>
        /// Holds the last string given to or built by ConnectionString; when non-empty, _Construct
        /// reads every setting from it instead of from its arguments.
        /// </summary>
        internal string m_connectionString = String.Empty;

        string m_excelFile = String.Empty;
        ExcelConnectionManager.FormatTypes m_formatType = ExcelConnectionManager.FormatTypes.Auto;
        string m_openPwd = String.Empty;
        string m_modifyPwd = String.Empty;
        bool m_recalc = false;
        bool m_retainSameConnection = true;
        XlsFile m_client;
        /// <summary>
        /// Captured at Connect and written back on Save, so the workbook's read-only recommendation
        /// survives any edits made in between.
        /// </summary>
        bool m_recommendReadOnly;
        /// <summary>
        /// Set only when _Connect has replaced the domain's security identity, so that _Close
        /// restores it exactly once.
        /// </summary>
        bool m_domainPatched;
        /// <summary>
        /// Set by every editing method and cleared by Save; _Close uses it to decide whether the
        /// workbook must be written before it is dropped.
        /// </summary>
        bool m_isDirty;

        class Consts
        {
        }

        public ExcelConnection()
        {
        }

        public void Dispose()
        {
            if (IsConnected()) Close();
        }

        public void Connect()
        {
            Connect(null);
        }

        /// <summary>
        /// Locks on the instance, so concurrent connects cannot create two clients. An open
        /// connection is reused when no stream is given, but a new stream always closes the current
        /// workbook and reopens from that stream.
        /// </summary>
        public void Connect(object stream)
        {
            lock (this)
            {
                if (IsConnected())
                {
                    if (stream == null)
                        return;
                    else
                        _Close();
                }
                m_client = _Connect((Stream)stream);
                m_recommendReadOnly = m_client.Protection.RecommendReadOnly;
            }
        }

        /// <summary>
        /// With RetainSameConnection true this does nothing, so the workbook stays open and any
        /// unsaved edits stay pending until the setting changes or Dispose runs.
        /// </summary>
        public void Close()
        {
            if (!RetainSameConnection)
            {
                _Close();
            }
        }

        public bool IsConnected()
        {
            return m_client != null;
        }

        public void Save()
        {
            Save(null);
        }

        /// <summary>
        /// While the active sheet is hidden and is not the first sheet, steps back one sheet at a
        /// time, so the saved file opens on a visible sheet. For example, if sheets 3 and 2 are
        /// hidden and sheet 3 is active, sheet 1 becomes active. With no stream, the workbook is
        /// written back to ExcelFilePath.
        /// </summary>
        public void Save(object stream)
        {
            m_client.Protection.RecommendReadOnly = m_recommendReadOnly;
            lock (m_client)
            {
                while (m_client.ActiveSheet > 1 && m_client.SheetVisible != TXlsSheetVisible.Visible) m_client.ActiveSheet--;
                if (stream != null) m_client.Save((Stream)stream, _GetExcelFormatType());
                else m_client.Save(ExcelFilePath, _GetExcelFormatType());
                m_isDirty = false;
            }
        }

        /// <summary>
        /// Takes column before row, while the library takes row before column, so the arguments are
        /// swapped on the call. The ref index receives the cell's format index, whose number format
        /// turns the raw value into the text shown in the cell. For example, 0.5 with a percent
        /// format gives "50%".
        /// </summary>
        public string GetCellValue(int sheet, int col, int row)
        {
            _CheckConnected();
            int index = -1;
            TUIColor color = TUIColor.Empty;
            object v = m_client.GetCellValue(sheet, row, col, ref index);
            TRichString str = TFlxNumberFormat.FormatValue(v, m_client.GetFormat(index).Format, ref color, m_client);
            return str.Value;
        }

        /// <summary>
        /// Returns the unformatted value as text, or null for an empty cell, so 0.5 stays "0.5".
        /// </summary>
        public string GetCellRawValue(int sheet, int col, int row)
        {
            _CheckConnected();
            string ret = null;
            int index = -1;
            object v = m_client.GetCellValue(sheet, row, col, ref index);
            if (v != null) ret = v.ToString();
            return ret;
        }

        /// <summary>
        /// Returns the formula text only when the cell holds a TFormula, and returns null for plain
        /// values and empty cells.
        /// </summary>
        public string GetCellFormula(int sheet, int col, int row)
        {
            _CheckConnected();
            string ret = null;
            int index = -1;
            object v = m_client.GetCellValue(sheet, row, col, ref index);
            if (v != null && v is TFormula) ret = ((TFormula)v).Text;
            return ret;
        }

        public void SetCellValue(int sheet, int col, int row, object value)
        {
            _CheckConnected();
            lock (m_client)
            {
                m_client.SetCellValue(sheet, row, col, value, -1);
                m_isDirty = true;
            }
        }

        public void SetCellFormula(int sheet, int col, int row, string formula)
        {
            _CheckConnected();
            // Prefixes the required equals sign, so "A1+B1" becomes "=A1+B1", while "=A1+B1" is
            // passed through as is.
            if (!formula.StartsWith("=")) formula = "=" + formula;
            lock (m_client)
            {
                m_client.SetCellValue(sheet, row, col, new TFormula(formula), -1);
                m_isDirty = true;
            }
        }

        public string[] GetSheetsList()
        {
            return GetSheetsList(true);
        }

        /// <summary>
        /// Sheet indexes in the library start at 1, hence 1 + i. With includeHidden false, hidden
        /// sheets are left out but the remaining names keep workbook order.
        /// </summary>
        public string[] GetSheetsList(bool includeHidden)
        {
            _CheckConnected();
            ArrayList sheetsList = new ArrayList();
            int sheetsCount = m_client.SheetCount;
            for (int i = 0; i < sheetsCount; i++)
            {
                if (includeHidden || m_client.GetSheetVisible(1 + i) == TXlsSheetVisible.Visible) 
                    sheetsList.Add(m_client.GetSheetName(1 + i));
            }
            return (string[])sheetsList.ToArray(typeof(string));
        }

        /// <summary>
        /// Uses a source sheet of 0, which makes the library insert an empty sheet, and places it
        /// after the last sheet. The new sheet is then made active so it can be named, and its
        /// 1-based index is returned; in a workbook of 3 sheets this is 4.
        /// </summary>
        public int NewSheet(string name)
        {
            _CheckConnected();
            int ret;
            lock (m_client)
            {
                m_client.InsertAndCopySheets(0, m_client.SheetCount + 1, 1);
                m_client.ActiveSheet = m_client.SheetCount;
                m_client.SheetName = name;
                m_isDirty = true;
                ret = m_client.SheetCount;
            }
            return ret;
        }

        /// <summary>
        /// Selecting by the old name first is required, because SheetName acts on the active sheet.
        /// </summary>
        public void RenameSheet(string oldName, string newName)
        {
            _CheckConnected();
            lock (m_client)
            {
                m_client.ActiveSheetByName = oldName;
                m_client.SheetName = newName;
                m_isDirty = true;
            }
        }

        public void DeleteSheet(string sheet)
        {
            _CheckConnected();
            lock (m_client)
            {
                m_client.ActiveSheetByName = sheet;
                // Removes one sheet, counted from the active sheet chosen on the line above.
                m_client.DeleteSheet(1);
                m_isDirty = true;
            }
        }

        public void ClearSheet(string sheet)
        {
            _CheckConnected();
            lock (m_client)
            {
                m_client.ActiveSheetByName = sheet;
                m_client.ClearSheet();
                m_isDirty = true;
            }
        }

        /// <summary>
        /// Both counts are read from the named sheet after making it active, so the active sheet
        /// changes as a side effect.
        /// </summary>
        public int GetColumnsCount(string sheet)
        {
            _CheckConnected();
            int ret;
            lock (m_client)
            {
                m_client.ActiveSheetByName = sheet;
                ret = m_client.ColCount;
            }
            return ret;
        }

        public int GetRowsCount(string sheet)
        {
            _CheckConnected();
            int ret;
            lock (m_client)
            {
                m_client.ActiveSheetByName = sheet;
                ret = m_client.RowCount;
            }
            return ret;
        }

        /// <summary>
        /// Covers every row of the given columns. With start 3 and count 2, columns 3 to 4 are
        /// removed and the columns to their right shift left.
        /// </summary>
        public void DeleteColumns(string sheet, int start, int count)
        {
            _CheckConnected();
            int sheetIndex = GetSheetIndex(sheet);
            lock (m_client)
            {
                m_client.DeleteRange(sheetIndex, sheetIndex,
                    new TXlsCellRange(1, start, FlxConsts.Max_Rows, start + count - 1), TFlxInsertMode.ShiftColRight);
                m_isDirty = true;
            }
        }

        /// <summary>
        /// Covers every column of the given rows. With start 5 and count 3, rows 5 to 7 are removed
        /// and the rows below move up.
        /// </summary>
        public void DeleteRows(string sheet, int start, int count)
        {
            _CheckConnected();
            int sheetIndex = GetSheetIndex(sheet);
            lock (m_client)
            {
                m_client.DeleteRange(sheetIndex, sheetIndex,
                    new TXlsCellRange(start, 1, start + count - 1, FlxConsts.Max_Columns), TFlxInsertMode.ShiftRowDown);
                m_isDirty = true;
            }
        }

        /// <summary>
        /// Both out values stay -1 and the result is false when the search returns no address. The
        /// case flag is passed negated, so caseSensitive true sends false at that position.
        /// </summary>
        public bool FindCell(object value, string sheet, int startCol, int startRow, bool caseSensitive, out int foundCol, out int foundRow)
        {
            bool ret = false;
            _CheckConnected();
            foundCol = -1;
            foundRow = -1;
            lock (m_client)
            {
                m_client.ActiveSheetByName = sheet;
                TCellAddress address = m_client.Find(value, null, new TCellAddress(startRow, startCol, false, false), false, !caseSensitive, false, false);
                if (address != null)
                {
                    ret = true;
                    foundCol = address.Col;
                    foundRow = address.Row;
                }
            }
            return ret;
        }

        /// <summary>
        /// Returns the number of replacements, but marks the workbook dirty even when that number
        /// is 0.
        /// </summary>
        public int ReplaceCell(string sheet, object oldValue, object newValue, bool caseSensitive)
        {
            _CheckConnected();
            int count;
            lock (m_client)
            {
                m_client.ActiveSheetByName = sheet;
                count = m_client.Replace(oldValue, newValue, null, !caseSensitive, false, false);
                m_isDirty = true;
            }
            return count;
        }

        public ExcelConnectionManager.FormatTypes FormatType
        {
            get
            {
                return m_formatType;
            }
            set
            {
                m_formatType = value;
            }
        }

        /// <summary>
        /// Explicit interface form that exposes the same format setting as its integer enum value.
        /// </summary>
        int IExcelConnection.FormatType
        {
            get
            {
                return (int)m_formatType;
            }
            set
            {
                m_formatType = (ExcelConnectionManager.FormatTypes)value;
            }
        }

        public string ExcelFilePath
        {
            get
            {
                return m_excelFile;
            }
            set
            {
                m_excelFile = value;
            }
        }

        /// <summary>
        /// An empty password is stored as null. When a workbook is open, the change is also applied
        /// to it, so it takes effect on the next save.
        /// </summary>
        public string OpenPassword
        {
            get
            {
                return m_openPwd;
            }
            set
            {
                m_openPwd = value;
                if (String.IsNullOrEmpty(m_openPwd)) m_openPwd = null;
                if (m_client != null) m_client.Protection.OpenPassword = m_openPwd;
            }
        }

        public string ModifyPassword
        {
            get
            {
                return m_modifyPwd;
            }
            set
            {
                m_modifyPwd = value;
                if (String.IsNullOrEmpty(m_modifyPwd)) m_modifyPwd = null;
                // Applied to the open workbook as well as stored, with an empty value normalized
                // to null first.
                if (m_client != null) m_client.Protection.SetModifyPassword(m_modifyPwd, true, String.Empty);
            }
        }

        public bool Recalculate
        {
            get
            {
                return m_recalc;
            }
            set
            {
                m_recalc = value;
            }
        }

        public bool RetainSameConnection
        {
            get
            {
                return m_retainSameConnection;
            }
            // Calls Close at once, so setting this to false closes the open workbook, saving it
            // first when dirty.
            set
            {
                m_retainSameConnection = value;
                Close();
            }
        }

        /// <summary>
        /// Produces text such as
        /// "ExcelFilePath=a.xlsx;FormatType=Xlsx;Recalculate=False;RetainSameConnection=True;". The
        /// returned string omits both passwords, while the copy kept in m_connectionString includes
        /// them so that assigning it back restores them.
        /// </summary>
        public string ConnectionString
        {
            get
            {
                string connectionString = "ExcelFilePath=" + ExcelFilePath + ";";
                connectionString += "FormatType=" + FormatType + ";";
                connectionString += "Recalculate=" + Recalculate + ";";
                connectionString += "RetainSameConnection=" + RetainSameConnection + ";";
                m_connectionString = connectionString + "OpenPassword=" + OpenPassword + ";ModifyPassword=" + ModifyPassword + ";";

                return connectionString;
            }
            // Stores the string and then lets _Construct parse it. The arguments passed there are
            // ignored whenever the stored string is non-empty, and an empty string leaves every
            // property as it was.
            set
            {
                // Decompose to properties.
                m_connectionString = value;
                if (m_connectionString == null) m_connectionString = String.Empty;
                _Construct(
                    String.Empty,
                    ExcelConnectionManager.FormatTypes.Auto,
                    String.Empty,
                    String.Empty,
                    false,
                    true);
            }
        }

        /// <summary>
        /// A name scoped to the sheet is tried first; otherwise a workbook-level name is accepted
        /// only if it refers to a table on this sheet. For a range of B2:D5 the result is x 2, y 2,
        /// width 3 and height 4.
        /// </summary>
        public void GetNamedRangeRegion(string sheet, string rangeName, out int x, out int y, out int width, out int height)
        {
            _CheckConnected();
            int sheetIndex = GetSheetIndex(sheet);
            // Try sheet specific range.
            TXlsCellRange range = m_client.GetNamedRange(rangeName, sheetIndex);
            if (range == null)
            {
                // Try Excel 2007 tables.
                TXlsNamedRange nameRange = m_client.GetNamedRange(rangeName, 0);
                if (nameRange != null)
                    range = _GetTableRange(nameRange.RangeFormula, sheetIndex);
            }
            if (range == null)
                throw new Exception(String.Format(Res.Common.ObjectNotFound_1P, rangeName));

            x = range.Left;
            y = range.Top;
            width = range.Right - range.Left + 1;
            height = range.Bottom - range.Top + 1;
        }

        /// <summary>
        /// Collects names scoped to this sheet, plus workbook-level names (SheetIndex 0) that
        /// resolve to a table on this sheet. Name indexes start at 1.
        /// </summary>
        public string[] GetNamedRanges(string sheet)
        {
            ArrayList list = new ArrayList();
            _CheckConnected();
            int sheetIndex = GetSheetIndex(sheet);
            int n = m_client.NamedRangeCount;
            for (int i = 0; i < n; i++)
            {
                TXlsNamedRange range = m_client.GetNamedRange(1 + i);
                if (range.SheetIndex == 0)
                {
                    if (_GetTableRange(range.RangeFormula, sheetIndex) == null)
                    {
                        continue; // not a table or not from this sheet
                    }
                }
                else if (range.SheetIndex != sheetIndex)
                {
                    continue; // not this sheet's range
                }

                list.Add(range.Name);
            }
            return (string[])list.ToArray(typeof(string));
        }

        /// <summary>
        /// Throws instead of returning -1, so callers can use the result directly as a library
        /// sheet index.
        /// </summary>
        public int GetSheetIndex(string sheet)
        {
            _CheckConnected();
            int index = m_client.GetSheetIndex(sheet, false);
            if (index == -1)
            {
                throw new Exception(String.Format(Res.Common.ObjectNotFound_1P, sheet));
            }
            return index;
        }

        /// <summary>
        /// The source must be an ExcelConnection, because its underlying workbook is read directly.
        /// The copy is added after the last sheet, made active, and given the same name as the
        /// source sheet. Only this workbook is locked.
        /// </summary>
        public void CopySheet(IExcelConnection connection, string sheet)
        {
            _CheckConnected();
            ExcelConnection c = (ExcelConnection)connection;
            lock (m_client)
            {
                m_client.InsertAndCopySheets(connection.GetSheetIndex(sheet), 
                    m_client.SheetCount + 1, 1, c.m_client);
                m_client.ActiveSheet = m_client.SheetCount;
                m_client.SheetName = sheet;
                m_isDirty = true;
            }
        }

        public void SetSheetVisible(string sheet, bool visible)
        {
            _CheckConnected();
            TXlsSheetVisible v = visible ? TXlsSheetVisible.Visible : TXlsSheetVisible.Hidden;
            int sheetIndex = GetSheetIndex(sheet);
            // Writes only when the visibility actually changes, so an unchanged sheet does not
            // mark the workbook dirty.
            if (m_client.GetSheetVisible(sheetIndex) != v)
            {
                lock (m_client)
                {
                    m_client.ActiveSheet = sheetIndex;
                    m_client.SheetVisible = v;
                    m_isDirty = true;
                }
            }
        }

        /// <summary>
        /// With a non-empty connection string, each key is read through Utils.GetParameter, falling
        /// back to the current property value when the key is absent. FormatType is parsed by enum
        /// name and the two flags by Convert.ToBoolean, so "True" and "False" round-trip. Without a
        /// string, an empty or default argument keeps the current value. Recalculate can only
        /// become true, and RetainSameConnection can only become false, which also closes the
        /// workbook.
        /// </summary>
        void _Construct(
            string excelFile, ExcelConnectionManager.FormatTypes formatType, string openPwd, string modifyPwd, bool recalc, bool retainSameConnection)
        {
            // If connection string was given it takes precedence over individual properties.
            if (m_connectionString != null && m_connectionString.Length > 0)
            {
                ExcelFilePath = Utils.GetParameter(m_connectionString, "ExcelFilePath", ExcelFilePath);
                FormatType = (ExcelConnectionManager.FormatTypes)Enum.Parse(typeof(ExcelConnectionManager.FormatTypes), Utils.GetParameter(m_connectionString, "FormatType", FormatType));
                OpenPassword = Utils.GetParameter(m_connectionString, "OpenPassword", OpenPassword);
                ModifyPassword = Utils.GetParameter(m_connectionString, "ModifyPassword", ModifyPassword);
                Recalculate = Convert.ToBoolean(Utils.GetParameter(m_connectionString, "Recalculate", Recalculate));
                RetainSameConnection = Convert.ToBoolean(Utils.GetParameter(m_connectionString, "RetainSameConnection", RetainSameConnection));
            }
            else
            {
                ExcelFilePath = String.IsNullOrEmpty(excelFile) ? ExcelFilePath : excelFile;
                FormatType = formatType == default(ExcelConnectionManager.FormatTypes) ? FormatType : formatType;
                OpenPassword = String.IsNullOrEmpty(openPwd) ? OpenPassword : openPwd;
                ModifyPassword = String.IsNullOrEmpty(modifyPwd) ? ModifyPassword : modifyPwd;
                Recalculate = !recalc ? Recalculate : recalc;
                RetainSameConnection = retainSameConnection ? RetainSameConnection : retainSameConnection;
            }
        }

        /// <summary>
        /// Fails only on a null or empty path and then returns the resource message; the file
        /// itself is not checked here.
        /// </summary>
        bool _Validate(ref string message)
        {
            bool ret = false;
            if (ExcelFilePath == null || ExcelFilePath.Length == 0)
            {
                message = Res.Connections.ExcelFileNotSpecified;
            }
            else ret = true;

            return ret;
        }

        /// <summary>
        /// Maps the component's format enum to the library's file format; any value outside the
        /// five listed cases throws.
        /// </summary>
        TFileFormats _GetExcelFormatType()
        {
            TFileFormats type = TFileFormats.Automatic;
            switch (FormatType)
            {
                case ExcelConnectionManager.FormatTypes.Auto:
                    type = TFileFormats.Automatic;
                    break;
                case ExcelConnectionManager.FormatTypes.Xls:
                    type = TFileFormats.Xls;
                    break;
                case ExcelConnectionManager.FormatTypes.Xlsx:
                    type = TFileFormats.Xlsx;
                    break;
                case ExcelConnectionManager.FormatTypes.Xlsm:
                    type = TFileFormats.Xlsm;
                    break;
                case ExcelConnectionManager.FormatTypes.Pxl:
                    type = TFileFormats.Pxl;
                    break;
                default:
                    throw new Exception(String.Format(Res.Common.UnhandledType_1P, FormatType));
            }
            return type;
        }

        void _CheckConnected()
        {
            if (!IsConnected()) throw new Exception(Res.Connections.ErrNotConnected);
        }

        /// <summary>
        /// Saves first when dirty, because the workbook is gone once the reference is cleared.
        /// GC.Collect runs after the reference is dropped, and the domain field is reset only when
        /// this connection set it.
        /// </summary>
        void _Close()
        {
            lock (this)
            {
                if (m_isDirty) Save();
                if (m_client != null)
                {
                    m_client = null;
                    GC.Collect();
                    // Reset domain identity so that other components
                    // can load assemblies as trusted.
                    if (m_domainPatched)
                    {
                        Utils.SetField(AppDomain.CurrentDomain, "_SecurityIdentity", null);
                        m_domainPatched = false;
                    }
                }
            }
        }

        /// <summary>
        /// The open password must be set before Open so the workbook can be read. Source priority
        /// is an explicit stream, then an http or https URL, then an existing file; otherwise a new
        /// workbook with one sheet is created, and it is written to ExcelFilePath on the first
        /// save.
        /// </summary>
        XlsFile _Connect(Stream stream)
        {
            XlsFile client = null;
            string message = String.Empty;
            if (!_Validate(ref message))
            {
                throw new Exception(message);
            }
            client = new XlsFile(true);
            if (!String.IsNullOrEmpty(OpenPassword))
                client.Protection.OpenPassword = OpenPassword;
            if (stream != null)
            {
                client.Open(stream, _GetExcelFormatType(), '\t', 1, 1, null);
            }
            else if (ExcelFilePath.StartsWith("http://") || ExcelFilePath.StartsWith("https://"))
            {
                // Downloads the whole file into memory with the current user's default
                // credentials, then reads it from position 0.
                using (WebClient webClient = new WebClientEx())
                {
                    webClient.UseDefaultCredentials = true;
                    using (Stream newStream = new MemoryStream(webClient.DownloadData(ExcelFilePath)))
                    {
                        newStream.Position = 0;
                        client.Open(newStream, _GetExcelFormatType(), '\t', 1, 1, null);
                    }
                }
            }
            else if (File.Exists(ExcelFilePath))
            {
                client.Open(ExcelFilePath, _GetExcelFormatType(), '\t', 1, 1, null);
            }
            else
            {
                client.NewFile(1);
            }
            // The modify password and recalculation are applied only after the workbook has been
            // loaded, because they act on its content.
            if (!String.IsNullOrEmpty(ModifyPassword))
                client.Protection.SetModifyPassword(ModifyPassword, true, String.Empty);
            if (Recalculate)
                client.Recalc(true);
            // If we are dealing with xlsx file and Evidence is empty then
            // we should patch evidence so that assembly is considered trusted.
            if (Path.GetExtension(ExcelFilePath).Equals(
                    ".xlsx", StringComparison.OrdinalIgnoreCase) &&
                AppDomain.CurrentDomain.Evidence.Count == 0)
            {
                // Applied only for an .xlsx path when the current domain has no evidence. It sets
                // a MyComputer zone as the domain's security identity through Utils.SetField and
                // records this so that _Close can undo it.
                Evidence ev = new Evidence();
                ev.AddHost(new Zone(System.Security.SecurityZone.MyComputer));
                Utils.SetField(AppDomain.CurrentDomain, "_SecurityIdentity", ev);
                m_domainPatched = true;
            }
            return client;
        }

        /// <summary>
        /// Accepts only formulas of the form "=Name[...]"; for example, "=Sales[#All]" gives the
        /// table name "Sales". It returns null when the pattern does not match or the table is on
        /// another sheet, and the table's full range otherwise.
        /// </summary>
        TXlsCellRange _GetTableRange(string rangeFormula, int sheetIndex)
        {
            MatchCollection matches = Regex.Matches(rangeFormula, @"^=(\w+)\[.*\]$");
            if (matches.Count == 0)
                return null;
            string tableName = matches[0].Groups[1].Value;
            int tableSheetIndex = m_client.GetTableSheet(tableName);
            if (tableSheetIndex != sheetIndex)
                return null;
            return m_client.GetTable(tableName).Range;
        }
    }
}
