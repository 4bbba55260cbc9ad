/*
 * Edits the settings of a PDF data flow source in a designer page. LoadData copies the component's
 * custom properties into the controls, the SavePageState handler copies them back, and LoadPreview
 * reads a table from the PDF to fill the preview grid. Each private wrapper property reads or
 * writes one PdfSource.Consts key. The page keeps a joined string of the settings that shape the
 * output columns and calls SetupMetadata only when that string changes between load and save.
 * Changing the connection combo writes the Connection property at once and raises validation.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.DataWarehouse.Controls;
using Microsoft.DataTransformationServices.DataFlowUI;
using Microsoft.SqlServer.Graph.Extended;

namespace WelreRio.SqlServer.SSIS
{
    [Microsoft.SqlServer.Dts.Design.HelpContextAttribute("http://www.vendor.example/ssis/pdf-source")]
    internal sealed class PdfSourceGeneralPage : BaseDataFlowComponentPage
    {
        private TableLayoutPanel _tableLayoutPanel;
        private ComboBox _connectionComboBox;
        private Label _connectionLabel;
        private MenuButton _newConnectionButton;
        private Panel panel1;
        private Panel panel2;
        private Label label1;
        private TextBox txtPassword;
        private Panel panel3;
        private NumericUpDown numericUpDownTableIndex;
        private Label label2;
        /// <summary>
        /// Bound through SkipRowsWithIncompleteData to the property stored under
        /// MergeTablesProperty, shown to the user as "Merge tables".
        /// </summary>
        private CheckBox chkSkipIncompleteRows;
        /// <summary>
        /// Bound through SkipRowsWithEmptyCells to ContainsColumnNamesProperty; LoadPreview uses
        /// that value to choose between header text and numbered column names.
        /// </summary>
        private CheckBox chkSkipRowsWithEmptyCells;
        private Panel panel4;
        private NumericUpDown numericUpDownSkip;
        private Label label3;
        private Panel panel5;
        private Label label4;
        /// <summary>
        /// Item order must match the numeric values of PdfSource.SkipIncompleteRowsScope, since the
        /// selected index is cast to and from that enum.
        /// </summary>
        private ComboBox cboSkipIncompleteRows;
        private TextBox txtTableNamePattern;
        private Label label5;
        /// <summary>
        /// Item order must match PdfSource.FindTableBy's numeric values, because LoadData, the save
        /// handler and cbFindTableBy_SelectedIndexChanged all cast between index and enum.
        /// </summary>
        private ComboBox cbFindTableBy;

        public PdfSourceGeneralPage()
        {
            InitializeComponent();

            // remeber original width of the txtTableNamePattern field.
            originalTableNamePatternWidth_ = txtTableNamePattern.Width;

            // Hooks the save handler, which is where edited values are written back to the
            // component.
            SavePageState += PdfSourceGeneralPage_SavePageState_;
        }

        private void InitializeComponent()
        {
            this._connectionComboBox = new System.Windows.Forms.ComboBox();
            this._connectionLabel = new System.Windows.Forms.Label();
            this._newConnectionButton = new WelreRio.SqlServer.SSIS.MenuButton();
            this._tableLayoutPanel = new System.Windows.Forms.TableLayoutPanel();
            this.panel1 = new System.Windows.Forms.Panel();
            this.panel2 = new System.Windows.Forms.Panel();
            this.txtPassword = new System.Windows.Forms.TextBox();
            this.label1 = new System.Windows.Forms.Label();
            this.chkSkipIncompleteRows = new System.Windows.Forms.CheckBox();
            this.panel3 = new System.Windows.Forms.Panel();
            this.cbFindTableBy = new System.Windows.Forms.ComboBox();
            this.txtTableNamePattern = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.numericUpDownTableIndex = new System.Windows.Forms.NumericUpDown();
            this.label2 = new System.Windows.Forms.Label();
            this.chkSkipRowsWithEmptyCells = new System.Windows.Forms.CheckBox();
            this.panel4 = new System.Windows.Forms.Panel();
            this.numericUpDownSkip = new System.Windows.Forms.NumericUpDown();
            this.label3 = new System.Windows.Forms.Label();
            this.panel5 = new System.Windows.Forms.Panel();
            this.cboSkipIncompleteRows = new System.Windows.Forms.ComboBox();
            this.label4 = new System.Windows.Forms.Label();
            this._tableLayoutPanel.SuspendLayout();
            this.panel1.SuspendLayout();
            this.panel2.SuspendLayout();
            this.panel3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownTableIndex)).BeginInit();
            this.panel4.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownSkip)).BeginInit();
            this.panel5.SuspendLayout();
            this.SuspendLayout();
            // 
            // _connectionComboBox
            // 
            this._connectionComboBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this._connectionComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._connectionComboBox.FormattingEnabled = true;
            this._connectionComboBox.Location = new System.Drawing.Point(108, 0);
            this._connectionComboBox.Name = "_connectionComboBox";
            this._connectionComboBox.Size = new System.Drawing.Size(211, 21);
            this._connectionComboBox.TabIndex = 0;
            this._connectionComboBox.SelectedIndexChanged += new System.EventHandler(this._connectionComboBox_SelectedIndexChanged);
            // 
            // _connectionLabel
            // 
            this._connectionLabel.AutoSize = true;
            this._connectionLabel.Location = new System.Drawing.Point(3, 3);
            this._connectionLabel.Name = "_connectionLabel";
            this._connectionLabel.Size = new System.Drawing.Size(102, 13);
            this._connectionLabel.TabIndex = 4;
            this._connectionLabel.Text = "OLE DB Connection:";
            // 
            // _newConnectionButton
            // 
            this._newConnectionButton.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this._newConnectionButton.AutoSizeMode = System.Windows.Forms.AutoSizeMode.GrowAndShrink;
            this._newConnectionButton.Location = new System.Drawing.Point(325, -1);
            this._newConnectionButton.Menu = null;
            this._newConnectionButton.Name = "_newConnectionButton";
            this._newConnectionButton.ShowMenuUnderCursor = false;
            this._newConnectionButton.Size = new System.Drawing.Size(50, 21);
            this._newConnectionButton.TabIndex = 1;
            this._newConnectionButton.Text = "New...";
            this._newConnectionButton.UseVisualStyleBackColor = true;
            this._newConnectionButton.Click += new System.EventHandler(this._newConnectionButton_Click);
            // 
            // _tableLayoutPanel
            // 
            this._tableLayoutPanel.ColumnCount = 1;
            this._tableLayoutPanel.ColumnStyles.Add(new System.Windows.Forms.ColumnStyle());
            this._tableLayoutPanel.Controls.Add(this.panel1, 0, 0);
            this._tableLayoutPanel.Controls.Add(this.panel2, 0, 1);
            this._tableLayoutPanel.Controls.Add(this.chkSkipIncompleteRows, 0, 2);
            this._tableLayoutPanel.Controls.Add(this.panel3, 0, 3);
            this._tableLayoutPanel.Controls.Add(this.chkSkipRowsWithEmptyCells, 0, 4);
            this._tableLayoutPanel.Controls.Add(this.panel5, 0, 5);
            this._tableLayoutPanel.Controls.Add(this.panel4, 0, 6);
            this._tableLayoutPanel.Dock = System.Windows.Forms.DockStyle.Fill;
            this._tableLayoutPanel.Location = new System.Drawing.Point(0, 0);
            this._tableLayoutPanel.Margin = new System.Windows.Forms.Padding(0);
            this._tableLayoutPanel.Name = "_tableLayoutPanel";
            this._tableLayoutPanel.RowCount = 7;
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle());
            this._tableLayoutPanel.RowStyles.Add(new System.Windows.Forms.RowStyle(System.Windows.Forms.SizeType.Absolute, 25F));
            this._tableLayoutPanel.Size = new System.Drawing.Size(470, 277);
            this._tableLayoutPanel.TabIndex = 0;
            // 
            // panel1
            // 
            this.panel1.Controls.Add(this._connectionComboBox);
            this.panel1.Controls.Add(this._connectionLabel);
            this.panel1.Controls.Add(this._newConnectionButton);
            this.panel1.Location = new System.Drawing.Point(0, 0);
            this.panel1.Margin = new System.Windows.Forms.Padding(0);
            this.panel1.Name = "panel1";
            this.panel1.Size = new System.Drawing.Size(405, 21);
            this.panel1.TabIndex = 1;
            // 
            // panel2
            // 
            this.panel2.Controls.Add(this.txtPassword);
            this.panel2.Controls.Add(this.label1);
            this.panel2.Location = new System.Drawing.Point(0, 21);
            this.panel2.Margin = new System.Windows.Forms.Padding(0);
            this.panel2.Name = "panel2";
            this.panel2.Size = new System.Drawing.Size(405, 21);
            this.panel2.TabIndex = 2;
            // 
            // txtPassword
            // 
            this.txtPassword.Location = new System.Drawing.Point(108, 0);
            this.txtPassword.Name = "txtPassword";
            this.txtPassword.Size = new System.Drawing.Size(211, 21);
            this.txtPassword.TabIndex = 2;
            this.txtPassword.UseSystemPasswordChar = true;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(3, 3);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(96, 13);
            this.label1.TabIndex = 7;
            this.label1.Text = "Password to access:";
            // 
            // chkSkipIncompleteRows
            // 
            this.chkSkipIncompleteRows.AutoSize = true;
            this.chkSkipIncompleteRows.Location = new System.Drawing.Point(6, 45);
            this.chkSkipIncompleteRows.Margin = new System.Windows.Forms.Padding(6, 3, 3, 3);
            this.chkSkipIncompleteRows.Name = "chkSkipIncompleteRows";
            this.chkSkipIncompleteRows.Size = new System.Drawing.Size(292, 17);
            this.chkSkipIncompleteRows.TabIndex = 3;
            this.chkSkipIncompleteRows.Text = "Merge tables";
            this.chkSkipIncompleteRows.UseVisualStyleBackColor = true;
            // 
            // panel3
            // 
            this.panel3.Controls.Add(this.cbFindTableBy);
            this.panel3.Controls.Add(this.txtTableNamePattern);
            this.panel3.Controls.Add(this.label5);
            this.panel3.Controls.Add(this.numericUpDownTableIndex);
            this.panel3.Controls.Add(this.label2);
            this.panel3.Location = new System.Drawing.Point(0, 65);
            this.panel3.Margin = new System.Windows.Forms.Padding(0);
            this.panel3.Name = "panel3";
            this.panel3.Size = new System.Drawing.Size(470, 20);
            this.panel3.TabIndex = 3;
            // 
            // cbFindTableBy
            // 
            this.cbFindTableBy.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbFindTableBy.FormattingEnabled = true;
            this.cbFindTableBy.Items.AddRange(new object[] {
            "Index",
            "Row regex",
            "Index + Row regex"});
            this.cbFindTableBy.Location = new System.Drawing.Point(59, 0);
            this.cbFindTableBy.Name = "cbFindTableBy";
            this.cbFindTableBy.Size = new System.Drawing.Size(132, 21);
            this.cbFindTableBy.TabIndex = 0;
            this.cbFindTableBy.SelectedIndexChanged += new System.EventHandler(this.cbFindTableBy_SelectedIndexChanged);
            // 
            // txtTableNamePattern
            // 
            this.txtTableNamePattern.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.txtTableNamePattern.Location = new System.Drawing.Point(310, 0);
            this.txtTableNamePattern.Name = "txtTableNamePattern";
            this.txtTableNamePattern.Size = new System.Drawing.Size(95, 21);
            this.txtTableNamePattern.TabIndex = 5;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(233, 4);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(76, 13);
            this.label5.TabIndex = 11;
            this.label5.Text = "Table name like:";
            // 
            // numericUpDownTableIndex
            // 
            this.numericUpDownTableIndex.Location = new System.Drawing.Point(198, 0);
            this.numericUpDownTableIndex.Maximum = new decimal(new int[] {
            99,
            0,
            0,
            0});
            this.numericUpDownTableIndex.Name = "numericUpDownTableIndex";
            this.numericUpDownTableIndex.Size = new System.Drawing.Size(32, 21);
            this.numericUpDownTableIndex.TabIndex = 4;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(3, 3);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(71, 13);
            this.label2.TabIndex = 9;
            this.label2.Text = "First table to read:";
            // 
            // chkSkipRowsWithEmptyCells
            // 
            this.chkSkipRowsWithEmptyCells.AutoSize = true;
            this.chkSkipRowsWithEmptyCells.Location = new System.Drawing.Point(6, 93);
            this.chkSkipRowsWithEmptyCells.Margin = new System.Windows.Forms.Padding(6, 3, 3, 3);
            this.chkSkipRowsWithEmptyCells.Name = "chkSkipRowsWithEmptyCells";
            this.chkSkipRowsWithEmptyCells.Size = new System.Drawing.Size(202, 17);
            this.chkSkipRowsWithEmptyCells.TabIndex = 6;
            this.chkSkipRowsWithEmptyCells.Text = "First row has column names";
            this.chkSkipRowsWithEmptyCells.UseVisualStyleBackColor = true;
            // 
            // panel4
            // 
            this.panel4.Controls.Add(this.numericUpDownSkip);
            this.panel4.Controls.Add(this.label3);
            this.panel4.Location = new System.Drawing.Point(0, 139);
            this.panel4.Margin = new System.Windows.Forms.Padding(0);
            this.panel4.Name = "panel4";
            this.panel4.Size = new System.Drawing.Size(405, 20);
            this.panel4.TabIndex = 9;
            // 
            // numericUpDownSkip
            // 
            this.numericUpDownSkip.Location = new System.Drawing.Point(108, 1);
            this.numericUpDownSkip.Name = "numericUpDownSkip";
            this.numericUpDownSkip.Size = new System.Drawing.Size(32, 21);
            this.numericUpDownSkip.TabIndex = 10;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(3, 3);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(86, 13);
            this.label3.TabIndex = 9;
            this.label3.Text = "Number of rows to discard:";
            // 
            // panel5
            // 
            this.panel5.Controls.Add(this.cboSkipIncompleteRows);
            this.panel5.Controls.Add(this.label4);
            this.panel5.Location = new System.Drawing.Point(3, 116);
            this.panel5.Name = "panel5";
            this.panel5.Size = new System.Drawing.Size(402, 20);
            this.panel5.TabIndex = 7;
            // 
            // cboSkipIncompleteRows
            // 
            this.cboSkipIncompleteRows.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboSkipIncompleteRows.FormattingEnabled = true;
            this.cboSkipIncompleteRows.Items.AddRange(new object[] {
            "None",
            "Bottom rows",
            "All"});
            this.cboSkipIncompleteRows.Location = new System.Drawing.Point(105, 1);
            this.cboSkipIncompleteRows.Name = "cboSkipIncompleteRows";
            this.cboSkipIncompleteRows.Size = new System.Drawing.Size(83, 21);
            this.cboSkipIncompleteRows.TabIndex = 7;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(0, 5);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(135, 13);
            this.label4.TabIndex = 10;
            this.label4.Text = "Scope to skip rows:";
            // 
            // PdfSourceGeneralPage
            // 
            this.Controls.Add(this._tableLayoutPanel);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.Name = "PdfSourceGeneralPage";
            this.Size = new System.Drawing.Size(470, 277);
            this._tableLayoutPanel.ResumeLayout(false);
            this._tableLayoutPanel.PerformLayout();
            this.panel1.ResumeLayout(false);
            this.panel1.PerformLayout();
            this.panel2.ResumeLayout(false);
            this.panel2.PerformLayout();
            this.panel3.ResumeLayout(false);
            this.panel3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownTableIndex)).EndInit();
            this.panel4.ResumeLayout(false);
            this.panel4.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericUpDownSkip)).EndInit();
            this.panel5.ResumeLayout(false);
            this.panel5.PerformLayout();
            this.ResumeLayout(false);

        }

        #region Validate

        /// <summary>
        /// Only the connection is checked: the page is valid when a non-blank connection name is
        /// selected, whatever the other controls hold.
        /// </summary>
        protected override PageValidationStatus ValidatePageInternal(out string message)
        {
            message = string.Empty;

            if (string.IsNullOrWhiteSpace(GetSelectedConnection()))
            {
                message = Res.Common.InvalidConnection;
                return PageValidationStatus.ValidationFailed;
            }

            return PageValidationStatus.ValidationSuccess;
        }

        /// <summary>
        /// Off the UI thread it marshals to the combo's thread and reads SelectedItem, which is
        /// null when nothing is selected; on the UI thread it reads Text, which is empty in that
        /// case, and both count as blank in ValidatePageInternal.
        /// </summary>
        private string GetSelectedConnection()
        {
            string connectionName = string.Empty;

            if(_connectionComboBox.InvokeRequired)
            {
                _connectionComboBox.Invoke(new Action(() =>
                {
                    connectionName = _connectionComboBox.SelectedItem as string;
                }));
            }
            else
            {
                connectionName = _connectionComboBox.Text;
            }

            return connectionName;
        }

        /// <summary>
        /// Selecting raises SelectedIndexChanged, so _connectionComboBox_SelectedIndexChanged runs
        /// and stores the name in Connection when it differs from the stored value.
        /// </summary>
        private void SetSelectedConnection(string name)
        {
            string connectionName = name;

            if (InvokeRequired)
            {
                Invoke(new MethodInvoker(() =>
                {
                    _connectionComboBox.SelectedItem = connectionName;
                }));
            }
            else
            {
                _connectionComboBox.SelectedItem = connectionName;
            }
        }

        #endregion

        /// <summary>
        /// Fills the controls from stored properties, records the metadata snapshot, then calls the
        /// base load and raises validation; any exception, such as a stored value outside a
        /// NumericUpDown's range, is displayed instead of thrown.
        /// </summary>
        protected override void LoadData()
        {
            // It is important not to call "load" routines before we have initialized and activated the form.
            // Or else, we will get assert from Windows forms.
            if (!ParentForm.Visible) return;

            try
            {
                RefreshConnectionComboBox();
                // Connection already holds this name, so the resulting SelectedIndexChanged
                // returns without writing it again or raising validation.
                SetSelectedConnection(Connection);

                txtPassword.Text = Password;
                chkSkipIncompleteRows.Checked = SkipRowsWithIncompleteData;

                cbFindTableBy.SelectedIndex = (int)TableFindBy;

                int tableIndex;
                string tableNamePattern;
                // Splits the stored criteria into an index and a pattern according to the find
                // mode; a negative index leaves the up-down at its current value.
                PdfSource.ParseFindCriteria(TableFindBy, TableFindCriteria, out tableIndex, out tableNamePattern);
                if (tableIndex >= 0)
                    numericUpDownTableIndex.Value = tableIndex;
                txtTableNamePattern.Text = tableNamePattern;

                chkSkipRowsWithEmptyCells.Checked = SkipRowsWithEmptyCells;

                // numericUpDownSkip keeps the default NumericUpDown maximum of 100, so a larger
                // stored count throws here and lands in the catch.
                numericUpDownSkip.Value = SkipNumberOfRejectedRows;

                cboSkipIncompleteRows.SelectedIndex = (int) SkipRowsScope;

                // Snapshot compared in the save handler to decide whether the output columns must
                // be rebuilt.
                oldMetadataValues_ = GetMetadataValues();

                base.LoadData();

                FireValidationChangedEvent();
            }
            catch (Exception ex)
            {
                DisplayErrorMessage(ex);
            }
        }

        /// <summary>
        /// Joins with ";" the settings that decide the output columns. The skip scope and skip
        /// count are left out, so changing only those does not trigger SetupMetadata.
        /// </summary>
        private string GetMetadataValues()
        {
            return string.Join(";", new[]
            {
                Connection,
                Password,
                SkipRowsWithIncompleteData.ToString(),
                TableFindBy.ToString(),
                TableFindCriteria,
                SkipRowsWithEmptyCells.ToString()
            });
        }

        /// <summary>
        /// Clearing first keeps names from being listed twice when the list is reloaded after a new
        /// connection is added.
        /// </summary>
        private void RefreshConnectionComboBox()
        {
            _connectionComboBox.Items.Clear();
            _connectionComboBox.Items.AddRange(GetConnections(PdfSource.Consts.FileConnection));
        }

        #region MovableComponentPage implementation

        /// <summary>
        /// Hides the page first, then returns the result of SavePage as the hide result.
        /// </summary>
        protected override bool DoHidePage(out string message)
        {
            message = string.Empty;

            Visible = false;

            return SavePage();
        }

        /// <summary>
        /// Writes each control value back to its property, then rebuilds metadata if the snapshot
        /// changed. On any exception it returns false, shows the page again and displays the error,
        /// leaving the user on the page with their input.
        /// </summary>
        private bool PdfSourceGeneralPage_SavePageState_(object sender, EventArgs e)
        {
            bool ret = true;

            WaitCursor wc = new WaitCursor();
            try
            {
                Password = txtPassword.Text;
                SkipRowsWithIncompleteData = chkSkipIncompleteRows.Checked;

                // An index that matches no enum case reaches the default branch and throws, which
                // the catch turns into a displayed error.
                PdfSource.FindTableBy findBy = (PdfSource.FindTableBy) cbFindTableBy.SelectedIndex;
                TableFindBy = findBy;
                switch (findBy)
                {
                    case PdfSource.FindTableBy.Index:
                        TableFindCriteria = numericUpDownTableIndex.Value.ToString();
                        break;
                    case PdfSource.FindTableBy.RowRegex:
                        TableFindCriteria = txtTableNamePattern.Text;
                        break;
                    case PdfSource.FindTableBy.IndexAndRowRegex:
                        // Example: index 2 and pattern ^Total give the criteria "2;^Total".
                        TableFindCriteria = numericUpDownTableIndex.Value + ";" + txtTableNamePattern.Text;
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }

                SkipRowsWithEmptyCells = chkSkipRowsWithEmptyCells.Checked;

                SkipRowsScope = (PdfSource.SkipIncompleteRowsScope) cboSkipIncompleteRows.SelectedIndex;
                SkipNumberOfRejectedRows = Convert.ToInt32(numericUpDownSkip.Value);

                string newMetadataValues = GetMetadataValues();
                // After a rebuild the snapshot moves forward, so a later save with no changes does
                // not rebuild again.
                if (newMetadataValues != oldMetadataValues_)
                {
                    SetupMetadata(true);
                    oldMetadataValues_ = newMetadataValues;
                }
            }
            catch(Exception ex)
            {
                ret = false;

                ShowPage();
                DisplayErrorMessage(ex);
            }
            finally
            {
                wc.Dispose();
            }

            return ret;
        }

        #endregion

        /// <summary>
        /// When a connection manager is returned, the list is reloaded and the new one is selected,
        /// which also stores it in Connection through the selection handler.
        /// </summary>
        private void _newConnectionButton_Click(object sender, EventArgs e)
        {
            ConnectionManager connectionManager = NewConnection(PdfSource.Consts.FileConnection);
            if (connectionManager != null)
            {
                RefreshConnectionComboBox();
                SetSelectedConnection(connectionManager.Name);
            }
        }

        /// <summary>
        /// The equality check skips the write and the validation event when the selection already
        /// names the stored connection, as when LoadData restores it.
        /// </summary>
        private void _connectionComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            string connectionName = GetSelectedConnection();

            if (Connection == connectionName)
                return;

            Connection = connectionName;
            FireValidationChangedEvent();
        }

        /// <summary>
        /// Works from the stored properties, not the controls, so apart from Connection the table
        /// reflects the last saved settings: it loads the file with the stored password, extracts
        /// its tables and picks one by find mode and criteria.
        /// </summary>
        private PdfTable GetCurrentPdfTable()
        {
            return PdfSource.LocateAndPrepareTableForReading(PdfTabularDataExtractor.GetTablesFromPdf(PdfTabularDataExtractor.LoadPdfFile(GetFilename(), Password)), SkipRowsWithIncompleteData, SkipRowsWithEmptyCells, TableFindBy, TableFindCriteria);
        }

        /// <summary>
        /// The connection manager's connection string is what gets passed as the PDF file to load.
        /// </summary>
        private string GetFilename()
        {
            return GetConnectionManager(Connection).ConnectionString;
        }
        
        /// <summary>
        /// Wired to the preview page's LoadPreview event, so sender is that page. Errors are
        /// displayed, the grid is finalized in the finally block either way, and a column-count
        /// mismatch is reported only after that.
        /// </summary>
        public void LoadPreview(object sender, EventArgs e)
        {
            PreviewPage previewPage = sender as PreviewPage;
            if (previewPage == null) return;

            previewPage.Reset();

            WaitCursor wc = new WaitCursor();

            string rowsValidationMessage = null;
            try
            {
                PdfTable table = GetCurrentPdfTable();

                string[] headerRow = table.HeaderRow;
                int columnNumber = 0;
                // Header text is used for column names only when the first row holds column names;
                // otherwise columns get numbered names.
                foreach (string h in headerRow)
                {
                    if (SkipRowsWithEmptyCells)
                        previewPage.AddColumn(h, h);
                    else
                    {
                        columnNumber++;
                        // Numbering is 1-based because the counter is incremented first; the third
                        // header cell gets UnnamedColumn_n formatted with 3.
                        string columnName = string.Format(Res.Common.UnnamedColumn_n, columnNumber);
                        previewPage.AddColumn(columnName, columnName);
                    }
                }

                foreach (string[] dr in table.GetDataRows(SkipRowsScope, SkipNumberOfRejectedRows))
                {
                    DataGridViewRow row = previewPage.AddRow();

                    // Only the last mismatching row's message is kept, and it is shown once after
                    // loading ends.
                    if(headerRow.Length != dr.Length)
                        rowsValidationMessage = string.Format(Res.PdfSource.MismatchHeaderColumnsCount_2P, dr.Length, headerRow.Length);

                    // Copies up to the shorter length, so extra values in a row are dropped and
                    // missing ones leave cells empty.
                    for (int i = 0, loopTo = Math.Min(headerRow.Length, dr.Length); i < loopTo; i++)
                        row.Cells[i].Value = dr[i];
                }
            }
            catch (Exception ex)
            {
                DisplayErrorMessage(ex);
            }
            finally
            {
                // Runs even after an error, so the preview finishes with whatever rows were added.
                previewPage.ProcessLoadedData(true);
                wc.Dispose();
            }

            if(rowsValidationMessage != null)
                UtilsUI.ShowException(rowsValidationMessage);
        }

        #region Helper methods

        /// <summary>
        /// Each wrapper maps to one component property keyed by a PdfSource.Consts constant; the
        /// bool and int getters pass false or 0 as their default argument.
        /// </summary>
        private string Password
        {
            get { return GetPropertyAsString(PdfSource.Consts.PasswordProperty); }
            set { SetProperty(PdfSource.Consts.PasswordProperty, value); }
        }

        private bool SkipRowsWithIncompleteData
        {
            get { return GetPropertyAsBool(PdfSource.Consts.MergeTablesProperty, false); }
            set { SetProperty(PdfSource.Consts.MergeTablesProperty, value); }
        }

        private bool SkipRowsWithEmptyCells
        {
            get { return GetPropertyAsBool(PdfSource.Consts.ContainsColumnNamesProperty, false); }
            set { SetProperty(PdfSource.Consts.ContainsColumnNamesProperty, value); }
        }

        /// <summary>
        /// Cast straight from the stored object, unlike the getters that take a default.
        /// </summary>
        private PdfSource.FindTableBy TableFindBy
        {
            get { return (PdfSource.FindTableBy) GetProperty(PdfSource.Consts.TableFindTypeProperty); }
            set { SetProperty(PdfSource.Consts.TableFindTypeProperty, value); }
        }

        private string TableFindCriteria
        {
            get { return GetPropertyAsString(PdfSource.Consts.TableFindProperty); }
            set { SetProperty(PdfSource.Consts.TableFindProperty, value); }
        }

        private int SkipNumberOfRejectedRows
        {
            get { return GetPropertyAsInt(PdfSource.Consts.LastRowsToSkipProperty, 0); }
            set { SetProperty(PdfSource.Consts.LastRowsToSkipProperty, value); }
        }

        private PdfSource.SkipIncompleteRowsScope SkipRowsScope
        {
            get { return (PdfSource.SkipIncompleteRowsScope) GetProperty(PdfSource.Consts.SkipIncompleteRowsProperty); }
            set { SetProperty(PdfSource.Consts.SkipIncompleteRowsProperty, value); }
        }

        #endregion

        /// <summary>
        /// Designer width of txtTableNamePattern, captured in the constructor; both layouts in
        /// cbFindTableBy_SelectedIndexChanged are computed from it.
        /// </summary>
        private readonly int originalTableNamePatternWidth_;
        /// <summary>
        /// Starts empty; the joined snapshot always holds five ";" separators, so a save before
        /// LoadData has filled it runs SetupMetadata.
        /// </summary>
        private string oldMetadataValues_ = string.Empty;

        /// <summary>
        /// Shows the index box except in Row regex mode, the pattern box except in Index mode, and
        /// its label only in the combined mode, then places the pattern box after whichever control
        /// precedes it.
        /// </summary>
        private void cbFindTableBy_SelectedIndexChanged(object sender, EventArgs e)
        {
            PdfSource.FindTableBy tableFindBy = (PdfSource.FindTableBy) cbFindTableBy.SelectedIndex;
            numericUpDownTableIndex.Visible = tableFindBy != PdfSource.FindTableBy.RowRegex;
            label5.Visible = tableFindBy == PdfSource.FindTableBy.IndexAndRowRegex;
            txtTableNamePattern.Visible = tableFindBy != PdfSource.FindTableBy.Index;

            if (tableFindBy == PdfSource.FindTableBy.IndexAndRowRegex)
            {
                // label5 is AutoSize, so its measured width sets the position; with the designer's
                // 76 this gives 233 + 76 + 3 = 312 at width 95.
                txtTableNamePattern.Left = label5.Left + label5.Width + 3;
                txtTableNamePattern.Width = originalTableNamePatternWidth_;
            }
            else
            {
                // Starts right after the combo, at 59 + 132 + 3 = 194, and is 100 pixels wider,
                // using the space of the hidden index box and label.
                txtTableNamePattern.Left = cbFindTableBy.Left + cbFindTableBy.Width + 3;
                txtTableNamePattern.Width = originalTableNamePatternWidth_ + 100;
            }
        }
    }
}
