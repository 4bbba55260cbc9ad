/*
 * Edits the settings of a PDF table source: the PDF connection manager, the PDF password, how the
 * table is located, regular-expression matching, the scope for skipping incomplete rows and a
 * count of bottom lines to skip. LoadData copies the component's stored properties into the
 * controls. SaveCurrentPageState, hooked to the base SavePageState event in the constructor,
 * writes them back and reruns SetupMetadata only when a joined snapshot of the key settings
 * differs from the one taken at load or at the last save. LoadPreview reads the table using the
 * stored properties, not the controls, so the preview reflects the last saved values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Microsoft.DataTransformationServices.DataFlowUI;
using Microsoft.DataWarehouse.Controls;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.DataTransformationServices.Controls;
using Microsoft.SqlServer.Dts.Design;

namespace WelreRio.SqlServer.SSIS
{
    [HelpContext("http://www.welrerio.com/ssis/pdf-source")]
    internal sealed partial class PdfSourceGeneralPage : BaseDataFlowComponentPage
    {
        /// <summary>
        /// Design-time width of criteriaBox (95 px in the designer). The find-table handler uses it
        /// as a base: 95 px for text-above mode and 195 px otherwise.
        /// </summary>
        readonly private int _numberControlWidth;
        /// <summary>
        /// Snapshot of the key settings at the last load or successful save. It leaves out the
        /// skip-bottom-lines and skip-incomplete-scope values, so changing only those never
        /// triggers a metadata refresh.
        /// </summary>
        private string         _oldPageCache = string.Empty;


        public PdfSourceGeneralPage()
        {
            // Must run before reading criteriaBox.Width, which is still unset until the designer
            // code runs.
            InitializeComponent();
            _numberControlWidth = criteriaBox.Width; 

            base.SavePageState += SaveCurrentPageState;
        }


        /// <summary>
        /// The only check is that a connection name is selected. A null, empty or blank name fails
        /// the page with the common invalid-connection message.
        /// </summary>
        protected override PageValidationStatus ValidatePageInternal(out string error)
        {
            error = string.Empty;

            if (string.IsNullOrWhiteSpace(GetCurConBoxValue()))
            {
                error = Res.Common.InvalidConnection;

                return PageValidationStatus.Failure;
            }

            return PageValidationStatus.Success;
        }


        /// <summary>
        /// Off the UI thread this reads SelectedItem as a string, which gives null when nothing is
        /// selected. On the UI thread it reads Text, which is empty in that case. Callers test with
        /// IsNullOrWhiteSpace, so both mean "no connection".
        /// </summary>
        private string GetCurConBoxValue()
        {
            string connectionName = string.Empty;

            // Off the UI thread, the read is run on the UI thread and awaited rather than done directly.
            if (connectionBox.InvokeRequired)
            {
                connectionBox.Invoke(new Action(
                                             delegate
                                             {
                                                 connectionName = connectionBox.SelectedItem as string; 
                                             }));
            }
            else
            {
                connectionName = connectionBox.Text; 
            }

            return connectionName;
        }


        /// <summary>
        /// Marshals the selection onto the UI thread when needed. A real change raises
        /// SelectedIndexChanged, which routes through connectionBox_SelectedIndexChanged.
        /// </summary>
        private void SetCurConBoxValue(string connectionName)
        {
            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(delegate
                                              {
                                                  connectionBox.SelectedItem = connectionName;
                                              }));
            }
            else
            {
                connectionBox.SelectedItem = connectionName;
            }
        }


        protected override void LoadData()
        {
            // Nothing loads until the parent form is shown, so controls keep their designer
            // defaults before then.
            if (!ParentForm.Visible) return;

            try
            {
                // The list must be filled before the stored name can be selected from it.
                InitializeConnectionBox();

                SetCurConBoxValue(Connection); 

                passwordBox.Text = getPdfPassword();
                searchRemainingPagesCheck.Checked = getSearchInRemainingPages();
                findTableByBox.SelectedIndex = (int)getSelectedField();
                
                // Splits the stored criteria into a page number and a text part.
                PdfSource.ParseFindCriteria(getSelectedField(),
                                            getFieldValue(),
                                            out var pageNo,
                                            out var fieldRegExValue);

                // A negative page number means the criteria had none, so the box keeps its current
                // value. The box's maximum is 99; a larger value makes the setter throw, which the
                // catch below reports.
                if (pageNo >= 0)
                    pageNumberBox.Value = pageNo; 

                criteriaBox.Text = fieldRegExValue;

                useRegExCheck.Checked = getUseRegExInField();
                skipBottomLinesBox.Value   = getSkipBottomLines(); 
                // Both combo boxes are set by casting enum values to indexes. The item order
                // ("None", "Page", "Table", and the three find modes) must match the enum's
                // numeric values.
                skipIncompleteScopeBox.SelectedIndex = (int)getSkipIncompleteScope();

                // The baseline is taken after loading, so an unchanged save does not rerun
                // SetupMetadata.
                setOldPageCache();
                base.LoadData();
                FireValidationChangedEvent();
            }
            catch (Exception ex)
            {
                DisplayErrorMessage(ex);
            }
        }


        /// <summary>
        /// Joins the settings with ";". With sample values this gives
        /// "PdfConn;pw;True;TextAbove;3;Total;False". The criteria can itself contain ";", which
        /// the join does not escape.
        /// </summary>
        private string currentPageDataCache()
        {
            return string.Join(";",
                               Connection,
                               getPdfPassword(),
                               getSearchInRemainingPages(),
                               getSelectedField(),
                               getFieldValue(),
                               getUseRegExInField());
        }

        
        private void setOldPageCache()
        {
            _oldPageCache = currentPageDataCache();
        }


        private void InitializeConnectionBox()
        {
            // Clearing drops the current selection, so every caller reselects a name afterwards.
            connectionBox.Items.Clear();
            connectionBox.Items.AddRange(GetConnections(Constants.TxPdfConnManager));
        }


        protected override bool DoHidePage(out string errorMessage)
        {
            errorMessage = string.Empty;
            // The page is hidden before saving; on failure SaveCurrentPageState calls ShowPage to
            // bring it back.
            Visible      = false;
            
            return SavePage();
        }


        private bool SaveCurrentPageState(object sender, EventArgs e)
        {
            bool ret = true;

            using (WaitCursor cursor = new WaitCursor())
            {
                try
                {
                    setPdfPassword(passwordBox.Text);
                    setSearchInRemainingPages(searchRemainingPagesCheck.Checked); 

                    // A SelectedIndex of -1 (nothing chosen) falls to the default case. That
                    // throws, and the catch turns it into a false result with the page shown
                    // again.
                    var findBy = (PdfSource.FindTableBy) findTableByBox.SelectedIndex;
                    setSelectedField(findBy);
                    
                    switch (findBy)
                    {
                        case PdfSource.FindTableBy.RowNumber:
                            // RowNumber stores the number alone, e.g. "3". UsingFirstRow stores
                            // only the text. TextAbove stores both as "number;text", e.g.
                            // "3;Total".
                            setFieldValue(pageNumberBox.Value.ToString());
                            break;
                        case PdfSource.FindTableBy.UsingFirstRow:   
                            setFieldValue(criteriaBox.Text);
                            break;
                        case PdfSource.FindTableBy.TextAbove:
                            setFieldValue(pageNumberBox.Value + ";" + criteriaBox.Text);
                            break;
                        default:
                            throw new ArgumentOutOfRangeException();
                    }

                    setUseRegexInField(useRegExCheck.Checked);
                    setSkipIncompleteRowsScope((PdfSource.SkipIncompleteRowsScope) skipIncompleteScopeBox.SelectedIndex);
                    setSkipBottomLines(Convert.ToInt32(skipBottomLinesBox.Value));

                    string pageCache = currentPageDataCache(); 
                        
                    // Metadata is rebuilt only when the snapshot differs. The baseline moves
                    // forward only after SetupMetadata returns, so a failure there leaves the old
                    // baseline and the next save retries.
                    if (pageCache != _oldPageCache)
                    {
                        SetupMetadata(true);
                        _oldPageCache = pageCache; 
                    }
                }
                catch (Exception ex)
                {
                    ret = false;
                    ShowPage();

                    DisplayErrorMessage(ex);
                }
                finally
                {
                    cursor.Dispose();
                }
            }

            return ret;
        }


        private void actBrowseConnections_Click(object sender, EventArgs e)
        {
            // Null means no connection was created, and the list is left as it was.
            var newConn = NewConnection(Constants.TxPdfConnManager);
            
            if (newConn != null)
            {
                // Reloading the list picks up the new manager. Selecting it fires
                // SelectedIndexChanged, which stores it in Connection.
                InitializeConnectionBox();
                SetCurConBoxValue(newConn.Name);
            }
        }


        private void connectionBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            string selected = GetCurConBoxValue();
            // Skipping an unchanged name keeps reloads of the same selection from raising
            // validation again.
            if (Connection == selected)
                return; 
            
            Connection = selected; 
            
            FireValidationChangedEvent();
        }


        /// <summary>
        /// Resolves the connection string, opens the file with the stored password, extracts every
        /// table, and then picks one using the stored search, regex and find-by settings.
        /// </summary>
        private PdfTable LoadPdfTable()
        {
            return PdfSource.LocateAndPrepareTableForReading(
                                                           PdfTabularDataExtractor.GetTablesFromPdf(
                                                                                                      PdfTabularDataExtractor.LoadPdfFile(GetConnectionStrForPdf(),
                                                                                                                                          getPdfPassword())),
                                                           getSearchInRemainingPages(),
                                                           getUseRegExInField(),
                                                           getSelectedField(),
                                                           getFieldValue());
        }


        private string GetConnectionStrForPdf()
        {
            return GetConnectionManager(Connection)
                  .ConnectionString;
        }


        /// <summary>
        /// Runs only when raised by a PreviewPage. Column captions come from the header row when
        /// regex matching is on. Otherwise they are numbered from 1, as "column[1]", "column[2]"
        /// and so on.
        /// </summary>
        public void LoadPreview(object sender , EventArgs e)
        {
            var preview = sender as PreviewPage;
            if (preview == null) return;

            preview.Reset();

            string additionalErrors = null;

            using (WaitCursor cursor = new WaitCursor())
            {
                try
                {
                    PdfTable pdfTable = LoadPdfTable();
                    string[] columns = pdfTable.HeaderRow;
                    int count        = 0; 
                    
                    foreach (string column in columns)
                    {
                        if (getUseRegExInField())
                        {
                            preview.AddColumn(column, column);
                        }
                        else
                        {
                            count++; 
                            
                            string col = string.Format("column[{0}]", count);  
                            preview.AddColumn(col, col);
                        }
                    }

                    foreach (string[] dataRow in pdfTable.GetDataRows(getSkipIncompleteScope(),
                                                                      getSkipBottomLines()))
                    {
                        DataGridViewRow row = preview.AddRow();

                        // Only the last mismatch message is kept. For a 3-column header and a
                        // 2-cell row, the message gets (2, 3), and only cells 0 and 1 are filled.
                        if (columns.Length != dataRow.Length)
                        {
                            additionalErrors = string.Format(Res.PdfSource.MismatchHeaderColumnsCount_2P,
                                                             dataRow.Length, columns.Length);
                        }

                        for (int i = 0, upb = Math.Min(columns.Length, dataRow.Length); i < upb; i++)
                        {
                            row.Cells[i].Value = dataRow[i];
                        }
                    }
                }
                catch (Exception ex)
                {
                    DisplayErrorMessage(ex);
                }
                finally
                {
                    // Runs even after an error, so the grid is always finalized.
                    preview.ProcessLoadedData(true);
                    cursor.Dispose();
                }
            }

            // Shown after the wait cursor is released, so the message box does not appear under a
            // busy cursor.
            if ( additionalErrors != null )
                UtilsUI.ShowException(additionalErrors);
        }


        #region Accessors


        private string getPdfPassword()
        {
            return GetPropertyAsString(PdfSource.PropertyPdfPassword);
        }


        private void setPdfPassword(string value)
        {
            SetProperty(PdfSource.PropertyPdfPassword, value);
        }


        /// <summary>
        /// Returns false when the property is unset. getSkipBottomLines likewise defaults to 0.
        /// </summary>
        private bool getUseRegExInField()
        {
            return GetPropertyAsBool(PdfSource.PropertyUseRegExWhileMatchingTable, false);
        }


        private void setUseRegexInField(bool value)
        {
            SetProperty(PdfSource.PropertyUseRegExWhileMatchingTable, value);
        }


        private PdfSource.FindTableBy getSelectedField()
        {
            // A direct unboxing cast, so the stored value must already be a FindTableBy.
            // getSkipIncompleteScope relies on the same rule.
            return (PdfSource.FindTableBy) GetProperty(PdfSource.PropertyFindTableLike);
        }
        private void setSelectedField(PdfSource.FindTableBy value)
        {
            SetProperty(PdfSource.PropertyFindTableLike, value);
        }

        
        private string getFieldValue()
        {
            return GetPropertyAsString(PdfSource.PropertyFindTableLikeCriteria);
        }
        private void setFieldValue(string value)
        {
            SetProperty(PdfSource.PropertyFindTableLikeCriteria, value);
        }


        private int getSkipBottomLines()
        {
            return GetPropertyAsInt(PdfSource.PropertySkipBottomLines, 0);
        }
        private void setSkipBottomLines(int value)
        {
            SetProperty(PdfSource.PropertySkipBottomLines, value);
        }


        private PdfSource.SkipIncompleteRowsScope getSkipIncompleteScope()
        {
            return (PdfSource.SkipIncompleteRowsScope) GetProperty(PdfSource.PropertySkipRowsScope);
        }
        private void setSkipIncompleteRowsScope(PdfSource.SkipIncompleteRowsScope value)
        {
            SetProperty(PdfSource.PropertySkipRowsScope, value);
        }
            
        
        private bool getSearchInRemainingPages()
        {
            return GetPropertyAsBool(PdfSource.PropertySearchForFirstTableInRemainingPagesIfThereIsNoDefinedItemIntheFirstPage, false);
        }
        private void setSearchInRemainingPages(bool value)
        {
            SetProperty(PdfSource.PropertySearchForFirstTableInRemainingPagesIfThereIsNoDefinedItemIntheFirstPage, value);
        }

        #endregion


        /// <summary>
        /// RowNumber shows only the number box, UsingFirstRow only the text box, and TextAbove the
        /// number, the label and the text box. With designer sizes, text-above mode places
        /// criteriaBox at 233 + 76 + 3 = 312. The other modes place it at 59 + 132 + 3 = 194 and
        /// widen it by 100 px.
        /// </summary>
        private void findTableingCriteriaBoxSelectedIndexChanged(object sender, EventArgs e)
        {
            var index = (PdfSource.FindTableBy) findTableByBox.SelectedIndex;
            
            pageNumberBox.Visible = index != PdfSource.FindTableBy.UsingFirstRow;
            textAboveLabel.Visible = index == PdfSource.FindTableBy.TextAbove;

            criteriaBox.Visible = index != PdfSource.FindTableBy.RowNumber;

            if (index == PdfSource.FindTableBy.TextAbove)
            {
                criteriaBox.Left = textAboveLabel.Left + textAboveLabel.Width + 3;
                criteriaBox.Width = _numberControlWidth;
            }
            else
            {
                criteriaBox.Left  = findTableByBox.Left + findTableByBox.Width + 3;
                criteriaBox.Width = _numberControlWidth + 100;
            }
        }
    }
}
