/*
 * Wires the Excel host's ribbon buttons and menu items to handlers that open dialogs, launch
 * configured links, and move data between worksheets and sas7bdat datasets. Process must run
 * first: it subscribes each handler and stores the host, whose ExcelApp every Excel-touching
 * method reads. Saving goes through an options dialog and a file dialog, then a type scan of the
 * used range, then a SasDataSet write. Loading reads whole files into new sheets through
 * PopulateWorksheet. Querying streams rows from a SasConnection reader into the active sheet. Each
 * bulk step is bracketed by InitializeExcel and RestoreExcel, and transfers are capped at
 * GetMaxObservations.
 */
using System;
using System.Windows.Forms;
using System.Text;
using System.Text.RegularExpressions;
using Excel = Microsoft.Office.Interop.Excel;
using Microsoft.Office.Interop.Excel;

using WelreRio.Sas.Excel.Properties;
using WelreRio.Sas.Excel.HelperClasses;

using System.IO;

namespace WelreRio.Sas.Excel
{
    class Main
    {
        AddinModule aim = null; // The host : this is important as it gives us all necessary members

        #region Process Function
        /// <summary>
        /// Subscribes each ribbon button and its menu twin to the same handler. The server info
        /// button has no menu counterpart. The host is stored only after all subscriptions. Calling
        /// this twice would subscribe every handler twice, so one click would run it twice.
        /// </summary>
        internal void Process(AddinModule aim)
        {
            aim.btnAbout.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(btnAbout_OnClick);
            aim.menuAbout.Click += new AddinExpress.MSO.ADXClick_EventHandler(menuAbout_Click);

            aim.btnHelp.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(btnHelp_OnClick);
            aim.menuHelp.Click += new AddinExpress.MSO.ADXClick_EventHandler(menuHelp_Click);

            aim.btnServerInfo.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(btnServerInfo_OnClick);

            aim.btnSave.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(btnSave_OnClick);
            aim.menuSave.Click += new AddinExpress.MSO.ADXClick_EventHandler(menuSave_Click);

            aim.btnOptions.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(btnOptions_OnClick);
            aim.menuOptions.Click += new AddinExpress.MSO.ADXClick_EventHandler(menuOptions_Click);

            aim.btnLoad.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(btnLoad_OnClick);
            aim.menuLoad.Click += new AddinExpress.MSO.ADXClick_EventHandler(menuLoad_Click);

            aim.btnQuery.OnClick += new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(btnQuery_OnClick);
            aim.menuQuery.Click += new AddinExpress.MSO.ADXClick_EventHandler(menuQuery_Click);

            aim.btnReportIssues.OnClick +=new AddinExpress.MSO.ADXRibbonOnAction_EventHandler(btnReportIssues_OnClick);
            aim.menuReportIssues.Click += new AddinExpress.MSO.ADXClick_EventHandler(menuReportIssues_Click);

            this.aim = aim;
            
        }
        /// <summary>
        /// Menu handlers forward to the matching ribbon handler with null sender and control and
        /// pressed set to true. No ribbon handler reads those arguments, so both entry points
        /// behave alike.
        /// </summary>
        private void menuQuery_Click(object sender)
        {
            this.btnQuery_OnClick(null, null, true);
        }
        private void menuOptions_Click(object sender)
        {
            this.btnOptions_OnClick(null, null, true);
        }
        private void menuAbout_Click(object sender)
        {
            this.btnAbout_OnClick(null, null, true);
        }
        private void menuHelp_Click(object sender)
        {
            this.btnHelp_OnClick(null, null, true);
        }
        private void menuLoad_Click(object sender)
        {
            this.btnLoad_OnClick(null, null, true);
        }
        private void menuSave_Click(object sender)
        {
            this.btnSave_OnClick(null, null, true);
        }
        private void menuReportIssues_Click(object sender)
        {
            this.btnReportIssues_OnClick(null, null, true);
        }
        #endregion
        /// <summary>
        /// Every caller pairs this with RestoreExcel. If RestoreExcel is not reached, Excel stays
        /// without alerts, user input or repainting.
        /// </summary>
        private void InitializeExcel()
        {
            // Turning off alerts and screen updating to improve speed and behavior.
            aim.ExcelApp.DisplayAlerts = false;
            aim.ExcelApp.Interactive = false;
            aim.ExcelApp.ScreenUpdating = false;
        }
        /// <summary>
        /// Sets all three flags to true rather than back to the values they had before
        /// InitializeExcel.
        /// </summary>
        private void RestoreExcel()
        {
            // Restore status of excel.
            aim.ExcelApp.DisplayAlerts = true;
            aim.ExcelApp.Interactive = true;
            aim.ExcelApp.ScreenUpdating = true;
        }

        /// <summary>
        /// Hands the configured contact setting to the shell, which opens it with the program
        /// registered for it. The server info and help handlers below work the same way with their
        /// own settings.
        /// </summary>
        private void btnReportIssues_OnClick(object sender, AddinExpress.MSO.IRibbonControl control, bool pressed)
        {
            System.Diagnostics.Process.Start(Settings.Default.WelreRioContact);
        }

        private void btnServerInfo_OnClick(object sender, AddinExpress.MSO.IRibbonControl control, bool pressed)
        {
            System.Diagnostics.Process.Start(Settings.Default.WelreRioWebSite);
        }
        private void btnHelp_OnClick(object sender, AddinExpress.MSO.IRibbonControl control, bool pressed)
        {
            System.Diagnostics.Process.Start(Settings.Default.WelreRioHelp);
        }
        /// <summary>
        /// Shows the About form modally, so the click blocks until it is closed.
        /// </summary>
        private void btnAbout_OnClick(object sender, AddinExpress.MSO.IRibbonControl control, bool pressed)
        {
            About aboutForm = new About();
            aboutForm.ShowDialog();
        }
        /// <summary>
        /// Runs only when both the save options dialog and the file dialog return OK; cancelling
        /// either leaves Excel untouched. After writing, the chosen file's folder is stored in
        /// LastDirectoryRead, so loads and saves share one remembered folder.
        /// </summary>
        private void btnSave_OnClick(object sender, AddinExpress.MSO.IRibbonControl control, bool pressed)
        {
            // Displaying the settings 
            Screens.SaveOptions saveSettings = new Screens.SaveOptions();
            if (saveSettings.ShowDialog() == DialogResult.OK)
            {
                // Create a file dialog
                string filter = "SAS Datasets (*.sas7bdat)|*.sas7bdat|All Files (*.*)|*.*";
                SaveFileDialog sfd = new SaveFileDialog
                {
                    AddExtension = true,
                    DefaultExt = filter,
                    RestoreDirectory = true,
                    Filter = filter
                };

                // Starts in the folder remembered by the last load or save.
                sfd.InitialDirectory = Settings.Default.LastDirectoryRead;
                if (sfd.ShowDialog() == DialogResult.OK)
                {
                    // Initialize Excel
                    this.InitializeExcel();

                    SaveSasDataSet(sfd.FileName);

                    // Restore Excel
                    this.RestoreExcel();


                    Settings.Default.LastDirectoryRead = new FileInfo(sfd.FileName).Directory.FullName;
                    Settings.Default.Save();
                }
            }
        }

        /// <summary>
        /// Shows the options dialog modally; nothing here reads its result.
        /// </summary>
        private void btnOptions_OnClick(object sender, AddinExpress.MSO.IRibbonControl control, bool pressed)
        {
            // Displaying the settings 
            Screens.Options opt = new Screens.Options();
            opt.ShowDialog();
        }

        /// <summary>
        /// Reads the library and query text from Settings.Default rather than from the form.
        /// Cancelling the form returns before Excel is touched.
        /// </summary>
        private void btnQuery_OnClick(object sender, AddinExpress.MSO.IRibbonControl control, bool pressed)
        {
            Screens.Query frm = new Screens.Query();
            DialogResult result = frm.ShowDialog();
            if (result != DialogResult.OK)
                return;
            
            // Initialize Excel
            this.InitializeExcel();

            // Read in the dataset
            try
            {
                // ReadInSasDataSet handles errors from its own try block with message boxes. This
                // catch only sees exceptions raised outside that block, such as while reading the
                // active sheet or cell.
                this.ReadInSasDataSet(Settings.Default.LastQueryDataLibrary, Settings.Default.LastQuery);
            }
            catch (Exception fnfe)
            {
                // Writing to the event log needs the "WelreRio Excel Add-In" source to be usable by
                // the running account.
                System.Diagnostics.EventLog.WriteEntry("WelreRio Excel Add-In", "Failed to read in SAS dataset. Exception: " + fnfe);
                // Because this catch handles everything, RestoreExcel below runs whether or not
                // the read failed.
                MessageBox.Show("Please see event viewer.", "Failed to Read File.", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }

            // Restore Excel
            this.RestoreExcel();
        }

        /// <summary>
        /// Lets the user pick several datasets and loads each into its own new worksheet. The
        /// remembered folder comes from ofd.FileName, which holds the first selection; all
        /// selections of one dialog share that folder.
        /// </summary>
        private void btnLoad_OnClick(object sender, AddinExpress.MSO.IRibbonControl control, bool pressed)
        {
            // Create a file dialog
            OpenFileDialog ofd = new OpenFileDialog();
            ofd.Multiselect = true;
            ofd.Filter = "SAS Datasets (*.sas7bdat)|*.sas7bdat|All Files (*.*)|*.*";
            ofd.InitialDirectory = Settings.Default.LastDirectoryRead;


            // Read the file into the grid
            DialogResult result = ofd.ShowDialog();
            if (result == DialogResult.OK)
            {
                // Store the folder for later use
                Settings.Default.LastDirectoryRead = new FileInfo(ofd.FileName).Directory.FullName;
                Settings.Default.Save();

                // Initialize Excel
                this.InitializeExcel();

                // FileNames holds full paths. Path.Combine returns its second argument unchanged
                // when it is rooted, so each path passes through as selected.
                foreach (string fileName in ofd.FileNames)
                {
                    // Read in the dataset
                    this.ReadInSasDataSet(Path.Combine(Settings.Default.LastDirectoryRead, fileName), true);
                }

                // Restore Excel
                this.RestoreExcel();
            }
        }

        #region SaveSas7BDAT helper methods
        /// <summary>
        /// Writes the active sheet's used range as a dataset. Variable types come from
        /// DetermineColumnCharacteristics. Names come from the header row when HeadersInFirstRow is
        /// set and the text is a valid identifier, otherwise from Col plus the zero-padded column
        /// index. Rows beyond GetMaxObservations are dropped after a warning. A file reported in
        /// use stops the method before any variable is added or the file is opened.
        /// </summary>
        private void SaveSasDataSet(string file)
        {
            SasDataSet ds = new SasDataSet();
            int maxObs = ds.GetMaxObservations();

            Worksheet ws = (Worksheet)aim.ExcelApp.ActiveSheet;
            // offset is 1 when the first row holds headers, so data starts one row lower. For
            // example, a used range of 101 rows with headers gives 100 data rows.
            int offset = (Settings.Default.HeadersInFirstRow ? 1 : 0);

            Range curRange = ws.UsedRange;
            // This count of data rows is used only to decide whether the limit warning is shown.
            int nRows = curRange.Rows.Count - offset;
            // Exceeding the cap only warns, with text chosen by _IsLicensed. The write loop below
            // truncates to maxObs either way.
            if (nRows > maxObs)
            {
                if (!ds._IsLicensed())
                {
                    MessageBox.Show(string.Format("WELRERIO Excel AddIn limits export to {0} rows for an unlicensed product. Please consider licensing the product.", maxObs), "Limited Use", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                else
                {
                    MessageBox.Show(string.Format("WELRERIO Excel AddIn limits export to {0} rows. Please consider using our server product.", maxObs), "Limited Use", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }

            // This check comes after the limit warning, so the user may see that warning before
            // being told the file is in use.
            if (file.FileInUse())
            {
                MessageBox.Show("Please close the file and try again.", "File In Use", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return;
            }

            var columns = this.DetermineColumnCharacteristics(curRange);            

            // Create the variables and set their lengths
            for (int colIx = 0; colIx < curRange.Columns.Count; colIx++)
            {
                if (Settings.Default.HeadersInFirstRow)
                {
                    var variableName = ((Range)curRange.Cells[1, colIx + 1]).Value2;
                    // The default name pads the zero-based index to five digits: the third column
                    // becomes Col00002.
                    string newVariableName = "Col" + colIx.ToString("00000");
                    // Is it a valid variable name?

                    if (variableName != null && rxValidVariableName.IsMatch(variableName.ToString()))
                    {
                        // Header text is kept only if it matches rxValidVariableName: a letter or
                        // underscore first, then letters, digits or underscores. So 'Net_Sales' is
                        // kept, while 'Net Sales' falls back to the default name.
                        newVariableName = variableName.ToString();
                    }

                    ds.AddVariable(newVariableName, columns[colIx].SasVariableType);
                }
                else
                {
                    ds.AddVariable("Col" + colIx.ToString("00000"), columns[colIx].SasVariableType);
                }
            }

            // Iterate through the excel file and build out the observations
            ds.BeginWrite(File.OpenWrite(file));
            int maxCols;
            // Rows written are the data row count capped at maxObs. For example, 50 data rows and
            // a cap of 20 give 20 observations, taken from the top.
            maxCols = Math.Min(curRange.Rows.Count-offset, maxObs);
            for (int rowIx = 0; rowIx < maxCols; rowIx++)
            {
                object[] obs = new object[curRange.Columns.Count];
                for (int colIx = 0; colIx < curRange.Columns.Count; colIx++)
                {
                    // Cells indexes the range from 1, and offset skips the header, so data row 0
                    // reads range row 2 when headers are on. Empty cells become empty strings
                    // rather than null.
                    obs[colIx] = (((Range)curRange.Cells[rowIx + 1 + offset, colIx + 1]).Value2 ?? string.Empty);
                }
                ds.AddObservation(obs);
            }
            ds.EndWrite();
            ds.Save(file);

            StringBuilder sb = new StringBuilder();
            sb.AppendLine("File saved : " + file);
            sb.AppendLine("Observations : " + ds.Observations.Count);
            // The Variables line counts range columns, which equals the number of AddVariable
            // calls above.
            sb.AppendLine("Variables  : " + curRange.Columns.Count);
            MessageBox.Show(sb.ToString(), "Dataset Saved", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>
        /// Scans up to NumberOfRowsToScan data rows below any header and picks a type, length and
        /// format for each column. A number format matching rxDate makes the column numeric with
        /// length 8 and format DATE. A value matching rxNumber keeps it numeric with length 8
        /// unless it is already character. Any other cell, including an empty one, makes it
        /// character. Later rows overwrite earlier choices, so the last scanned row decides between
        /// date and character.
        /// </summary>
        private ExcelColumnCharacteristics[] DetermineColumnCharacteristics(Range range)
        {
            // The scan limit is capped by the number of data rows. For example, 500 rows to scan
            // and 101 used rows with headers give 100.
            int maxRows = Math.Min(Settings.Default.NumberOfRowsToScan, range.Rows.Count - (Settings.Default.HeadersInFirstRow ? 1 : 0));
            int columns = range.Columns.Count;

            bool[] hasFoundData = new bool[columns];
            // rowDelta turns a zero-based scan index into a one-based range row past any header:
            // with headers, index 0 reads row 2.
            int rowDelta = Settings.Default.HeadersInFirstRow ? 2 : 1;

            ExcelColumnCharacteristics[] columnCharacteristics = new ExcelColumnCharacteristics[columns];
            
            for (int i = 0; i < columns; i++)
            {
                hasFoundData[i] = false;
                // When maxRows is 0, for example when the range holds only a header row, each
                // column keeps whatever ExcelColumnCharacteristics starts with.
                columnCharacteristics[i] = new ExcelColumnCharacteristics();
            }

            // How the iteration works:
            // For each row, for each column, get the value
            // It starts off assuming it is numeric
            // If in any cell it is not numeric, it switches it to character
            
            int maxLength = 1;

            for (int rowIx = 0; rowIx < maxRows; rowIx++)
            {
                for (int colIx = 0; colIx < columns; colIx++)
                {
                    var customFormat = ((Range)range.Cells[rowIx + rowDelta, colIx + 1]).NumberFormat;                    
                    var value = ((Range)range.Cells[rowIx + rowDelta, colIx + 1]).Value2;

                    // Check if we have a special format (e.g. date, datetime)
                    if (customFormat != null
                        && rxDate.IsMatch(customFormat.ToString())
                        && !hasFoundData[colIx])
                    {
                        // Date detection looks only at the number format. rxDate finds any of y,
                        // m, d, h or s anywhere, ignoring case, so 'dd/mm/yyyy' matches while
                        // 'General' and '0.00' do not.
                        columnCharacteristics[colIx].SasVariableType = SasVariableType.Numeric;
                        columnCharacteristics[colIx].Length = 8;
                        columnCharacteristics[colIx].Format = "DATE.";
                    } 
                    else if (value != null
                             && rxNumber.IsMatch(value.ToString()) 
                             && !hasFoundData[colIx])
                    {
                        // Once a column is character, a numeric-looking cell does not turn it
                        // back.
                        if (columnCharacteristics[colIx].SasVariableType
                            != SasVariableType.Character)
                        {
                            columnCharacteristics[colIx].SasVariableType 
                                = SasVariableType.Numeric;
                            columnCharacteristics[colIx].Length = 8;
                            columnCharacteristics[colIx].Format = string.Empty;
                        }
                    } else
                    {
                        columnCharacteristics[colIx].SasVariableType 
                            = SasVariableType.Character;

                        //If a value was found for this column, then set the max length.
                        if (value != null) {
                            // Length takes the longest text seen so far in the scan, starting at
                            // 1.
                            maxLength = Math.Max(value.ToString().Length, maxLength);
                        }
                        columnCharacteristics[colIx].Length = maxLength;
                        columnCharacteristics[colIx].Format = string.Empty;
                    }
                }
            }

            return columnCharacteristics;
        }

        #endregion

        #region ReadSas7BDAT helper methods
        /// <summary>
        /// Streams the query's result set into the active sheet. It starts at A1, or at the active
        /// cell when InsertDataAtCursorLocation is set. Column names are written only on the first
        /// read, so an empty result writes nothing. IOException is reported as a missing or locked
        /// file; any other exception shows its text. The caller manages the Excel flags.
        /// </summary>
        private void ReadInSasDataSet(string file, string query)
        {
            // Create the spreadsheet
            Worksheet ws = (Worksheet)aim.ExcelApp.ActiveSheet;
            
            // Populate the contents
            int startCol = 1;
            int startRow = 1;

            if (Settings.Default.InsertDataAtCursorLocation)
            {
                startCol = aim.ExcelApp.ActiveCell.Column;
                startRow = aim.ExcelApp.ActiveCell.Row;
            }

            SasDataSet ds = new SasDataSet();
            int maxObs = ds.GetMaxObservations();

            try
            {
                // create connection
                var conn = new SasConnection(file);
                conn.Open();

                // create command
                var cmd = conn.CreateCommand();
                cmd.CommandText = query;
                cmd.CommandType = System.Data.CommandType.Text;

                // execute reader
                SasDataReader r = cmd.ExecuteReader(System.Data.CommandBehavior.Default);
                int rowCount = 0;
                while (r.Read())
                {
                    // The first read also writes the column names at startRow. Each observation
                    // goes one row below its index: observation 0 lands on startRow + 1.
                    if (rowCount == 0)
                    {
                        for (int colIx = 0; colIx < r.FieldCount; colIx++)
                        {
                            ((Range)ws.Cells[startRow, startCol + colIx]).set_Value(System.Reflection.Missing.Value, r.GetName(colIx));
                        }
                    }
                    for (int colIx = 0; colIx < r.FieldCount; colIx++)
                    {
                        // Each field is cast to Cell and its Value is written. A field of another
                        // type throws, and the general catch below reports it as a read failure.
                        Cell c = (Cell)r.GetValue(colIx);
                        ((Range)ws.Cells[startRow + rowCount + 1, startCol + colIx]).set_Value(System.Reflection.Missing.Value, c.Value);
                    }
                    rowCount++;

                    // The loop stops once maxObs observations have been written. The connection
                    // is closed before the break, and again after the loop.
                    if (rowCount >= maxObs)
                    {
                        // Rows already written stay on the sheet; only further reading stops. The
                        // warning text depends on _IsLicensed.
                        if (!ds._IsLicensed())
                        {
                            MessageBox.Show(string.Format("WELRERIO Excel Addin is limited to loading {0} observations in an unlicensed product. Please consider licensing the product.", maxObs), "Limited Use", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }
                        else
                        {
                            MessageBox.Show(string.Format("WELRERIO Excel Addin is limited to {0} observations on an import. Please consider using our server product.", maxObs), "Limited Use", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        }
                        conn.Close();
                        break;
                    }
                }
                conn.Close();
            }
            catch (System.IO.IOException ioe)
            {
                // This branch both shows a message and writes to the event log; the general branch
                // below only shows a message.
                MessageBox.Show("File not found. This error may also be caused by a lock on the file. Please make sure it is not in use.", "File Not Found", MessageBoxButtons.OK, MessageBoxIcon.Error);
                System.Diagnostics.EventLog.WriteEntry("WelreRio Excel Add-In", "File not found. This error may also be caused by a lock on the file. Please make sure it is not in use." + ioe);
                return;
            }
            catch (Exception e)
            {
                MessageBox.Show("The file did not read in correctly. Please check the file and make sure it is a valid sas7bdat file." 
                    + Environment.NewLine + "Exception seen was: " + Environment.NewLine + e, "Exception During File Read", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }
        }

        /// <summary>
        /// Loads a whole file into a SasDataSet and hands it to PopulateWorksheet. With
        /// newWorksheet set, a sheet is added and named from GetFileNameWithoutExtension cut to 15
        /// characters. If that name is taken, the sheet keeps its default name with a hyphen and
        /// the short name appended, e.g. 'Sheet4-quarterly_sales' for quarterly_sales_east.
        /// </summary>
        private void ReadInSasDataSet(string file, bool newWorksheet)
        {
            FileInfo fi = new FileInfo(file);
            Worksheet ws = null;

            string wsName = "";
            if (newWorksheet)
            {
                ws = (Worksheet)aim.ExcelApp.Worksheets.Add(System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value, System.Reflection.Missing.Value);
                wsName = fi.GetFileNameWithoutExtension();
                wsName = wsName.Substring(0, Math.Min(15, wsName.Length));
                if (!aim.ExcelApp.ActiveWorkbook.WorksheetExist(wsName))
                {
                    ws.Name = wsName;
                }
                else
                {
                    ws.Name = ws.Name + "-" + wsName;
                }
            }
            else
            {
                ws = (Worksheet)aim.ExcelApp.ActiveSheet;
            }
            // Create the spreadsheet

            SasDataSet ds = new SasDataSet();
            int maxObs = ds.GetMaxObservations();
            try
            {
                // A load exception shows its text and ends the method before anything is written
                // to the sheet.
                ds.Load(file);
            }
            catch (Exception e)
            {
                MessageBox.Show("The file did not read in correctly. Please check the file and make sure it is a valid sas7bdat file." 
                    + Environment.NewLine + "Exception seen was: " + Environment.NewLine + e, "Exception During File Read", MessageBoxButtons.OK, MessageBoxIcon.Error);
                return;
            }

            // Only warns; PopulateWorksheet applies the cap itself.
            if (ds.Observations.Count > maxObs)
            {
                if (!ds._IsLicensed())
                {
                    MessageBox.Show(string.Format("WELRERIO Excel Addin is limited to loading {0} observations in an unlicensed product. Please consider licensing the product.", maxObs), "Limited Use", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
                else
                {
                    MessageBox.Show(string.Format("WELRERIO Excel Addin is limited to {0} observations on an import. Please consider using our server product.", maxObs), "Limited Use", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                }
            }
            
            PopulateWorksheet(maxObs, ds, ws, newWorksheet);
        }

        /// <summary>
        /// Writes variable names on startRow when the first observation is reached, then each
        /// observation one row lower, so observation k lands on startRow + k + 1. New worksheets
        /// always start at A1; the cursor location applies only to the active sheet. With no
        /// observations nothing is written, not even names. For example, 1000 observations with a
        /// cap of 100 fill 101 rows, including the header row.
        /// </summary>
        private void PopulateWorksheet(int maxObs, SasDataSet ds, Worksheet ws, bool newWorksheet)
        {
            // Populate the contents
            int startCol = 1;
            int startRow = 1;
            
            if (Settings.Default.InsertDataAtCursorLocation && !newWorksheet)
            {
                startCol = aim.ExcelApp.ActiveCell.Column;
                startRow = aim.ExcelApp.ActiveCell.Row;
            }

            int maxRow = Math.Min(ds.Observations.Count, maxObs);
            for (int rowIx = 0; rowIx < maxRow; rowIx++)
            {
                Observation obs = ds.Observations[rowIx];
                if (rowIx == 0)
                {
                    for (int i = 0; i < ds.Variables.Count; i++)
                    {
                        ((Range)ws.Cells[startRow + rowIx, startCol + i]).set_Value(System.Reflection.Missing.Value, ds.Variables[i].Name);
                    }
                }
                // The column count follows each observation's Cells, not the number of variables.
                for (int j = 0; j < obs.Cells.Count; j++)
                {
                    ((Range)ws.Cells[startRow + rowIx + 1, startCol + j]).set_Value(System.Reflection.Missing.Value, obs.Cells[j].Value);
                }
            }
        }

        #endregion

        // Members
        Regex rxValidVariableName = new Regex(@"^[a-zA-Z_][a-zA-Z0-9_]*$");
        Regex rxDate = new Regex("[ymdhs]", RegexOptions.IgnoreCase);
        /// <summary>
        /// rxNumber limits only which characters appear, not their order, so it also accepts an
        /// empty string and text like '1-2,3'.
        /// </summary>
        Regex rxNumber = new Regex(@"^[\d\.\,\-]*$", RegexOptions.IgnoreCase);
    }
}
