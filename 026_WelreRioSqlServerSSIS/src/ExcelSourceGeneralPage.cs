/*
 * Backs the General page of the Excel source editor, where the user picks an Excel connection, a
 * worksheet, a named range or a rectangular region, whether the first row holds column names, and
 * which kind of cell value to output. LoadData copies the component's stored properties into the
 * controls, and the SavePageState handler hooked in the constructor writes them back, rebuilding
 * output metadata when needed. Control events cascade: a new connection reloads the sheets, a new
 * sheet reloads the named ranges and the sheet index, and most changes redraw a capped preview
 * grid read through IExcelConnection. m_sheetIndex and m_reset carry state between these handlers.
 */
using System;
using System.Collections.Generic;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Design;
using Microsoft.DataWarehouse.Controls;
using Microsoft.DataTransformationServices.DataFlowUI;

namespace WelreRio.SqlServer.SSIS
{
    [HelpContext("http://docs.example/ssis/excel-source")]
    class ExcelSourceGeneralPage : BaseDataFlowComponentPage
    {
        //
        // Try to preview maxiumum 16384x1048576 (Excel size 2007,2008,2010)
        //
        // Reality is much safer since we don't know if it will fit memory.
        //
        private const int MaxPreviewCols = 500;
        /// <summary>
        /// Caps the rows read into the preview; when the first row holds names the header is
        /// counted inside this cap, so at most 99 data rows show.
        /// </summary>
        private const int MaxPreviewRows = 100;

        /// <summary>
        /// Sheet position from IExcelConnection.GetSheetIndex, set when a sheet is selected with a
        /// connection present and passed to every cell read in the preview; stays -1 until then.
        /// </summary>
        private int m_sheetIndex = -1;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.ComboBox comboConnection;
        private System.Windows.Forms.Button btnNewConnection;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.ComboBox comboSheet;
        private System.Windows.Forms.NumericUpDown numStartCol;
        private System.Windows.Forms.NumericUpDown numWidth;
        private System.Windows.Forms.NumericUpDown numHeight;
        private System.Windows.Forms.NumericUpDown numStartRow;
        private System.Windows.Forms.CheckBox cbFirstRowHasNames;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.RadioButton rbRaw;
        private System.Windows.Forms.RadioButton rbFormatted;
        private System.Windows.Forms.RadioButton rbFormula;
        private System.Windows.Forms.DataGridView gridPreview;
        private System.Windows.Forms.Button btnReset;
        private System.Windows.Forms.CheckBox cbPreview;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.ComboBox comboNR;
        private System.Windows.Forms.GroupBox groupBox3;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.Label label5;
        private System.Windows.Forms.GroupBox groupBox5;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.Panel panelNR;
        private System.Windows.Forms.Panel panelRect;
        private System.Windows.Forms.RadioButton rbNR;
        private System.Windows.Forms.RadioButton rbRegion;
        /// <summary>
        /// Set by the Reset button so the next save runs SetupMetadata even when the output already
        /// has columns; cleared once SetupMetadata returns.
        /// </summary>
        private bool m_reset;

        /// <summary>
        /// Registering this handler is what lets base-class saves write the control values back
        /// into the component properties.
        /// </summary>
        public ExcelSourceGeneralPage()
        {
            InitializeComponent();

            SavePageState += new SavePageStateEventHandler(ExcelSourceGeneralPage_SavePageState);
        }

        /// <summary>
        /// Region mode adds no rule of its own, since its numeric controls always hold a value;
        /// only the first failing check's message is returned.
        /// </summary>
        protected override PageValidationStatus ValidatePageInternal(out string msg)
        {
            PageValidationStatus status = PageValidationStatus.VALID;
            msg = string.Empty;

            if (string.IsNullOrEmpty(comboSheet.Text))
            {
                msg = Res.ExcelSource.SheetNotSpecified;
                status = PageValidationStatus.INVALID;
            }
            else if (rbNR.Checked && string.IsNullOrEmpty(comboNR.Text))
            {
                msg = Res.ExcelSource.InvalidNamedRange;
                status = PageValidationStatus.INVALID;
            }
            return status;
        }

        string Sheet
        {
            get { return GetPropertyAsString("Worksheet"); }
            set { SetProperty("Worksheet", value); }
        }

        bool FirstRowHasColName
        {
            // An unset property reads as true, so new components assume a header row.
            get { return GetPropertyAsBool("FirstRowHasColumnName", true); }
            set { SetProperty("FirstRowHasColumnName", value); }
        }

        System.Drawing.Rectangle SourceRegion
        {
            get
            {
                // Default when Region is unset: column 1, row 1, width 1, height -1; the preview
                // treats a -1 size as reaching to the sheet's row or column count.
                System.Drawing.Rectangle rc = new System.Drawing.Rectangle(1, 1, 1, -1);
                string str = GetPropertyAsString("Region");
                if (!string.IsNullOrEmpty(str))
                {
                    rc = ExcelSource.GetRectangleFromString(str);
                }
                return rc;
            }
            set { SetProperty("Region", ExcelSource.GetStringFromRectangle(value)); }
        }

        ExcelSource.OutputTypes OutputType
        {
            // The stored int is cast straight to the enum, with Formatted as the default when
            // unset.
            get { return (ExcelSource.OutputTypes)GetPropertyAsInt("OutputType", (int)ExcelSource.OutputTypes.Formatted); }
            set { SetProperty("OutputType", value); }
        }

        /// <summary>
        /// panelNR and panelRect share one location and both start hidden; the mode radio handlers
        /// decide which is shown. numWidth and numHeight accept -1 so a region can run to the
        /// sheet's extent.
        /// </summary>
        private void InitializeComponent()
        {
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            this.label1 = new System.Windows.Forms.Label();
            this.comboConnection = new System.Windows.Forms.ComboBox();
            this.btnNewConnection = new System.Windows.Forms.Button();
            this.label2 = new System.Windows.Forms.Label();
            this.comboSheet = new System.Windows.Forms.ComboBox();
            this.numStartCol = new System.Windows.Forms.NumericUpDown();
            this.numWidth = new System.Windows.Forms.NumericUpDown();
            this.numHeight = new System.Windows.Forms.NumericUpDown();
            this.numStartRow = new System.Windows.Forms.NumericUpDown();
            this.cbFirstRowHasNames = new System.Windows.Forms.CheckBox();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.rbFormula = new System.Windows.Forms.RadioButton();
            this.rbRaw = new System.Windows.Forms.RadioButton();
            this.rbFormatted = new System.Windows.Forms.RadioButton();
            this.gridPreview = new System.Windows.Forms.DataGridView();
            this.btnReset = new System.Windows.Forms.Button();
            this.cbPreview = new System.Windows.Forms.CheckBox();
            this.groupBox2 = new System.Windows.Forms.GroupBox();
            this.comboNR = new System.Windows.Forms.ComboBox();
            this.groupBox5 = new System.Windows.Forms.GroupBox();
            this.label4 = new System.Windows.Forms.Label();
            this.label6 = new System.Windows.Forms.Label();
            this.groupBox3 = new System.Windows.Forms.GroupBox();
            this.label3 = new System.Windows.Forms.Label();
            this.label5 = new System.Windows.Forms.Label();
            this.panelNR = new System.Windows.Forms.Panel();
            this.panelRect = new System.Windows.Forms.Panel();
            this.rbNR = new System.Windows.Forms.RadioButton();
            this.rbRegion = new System.Windows.Forms.RadioButton();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridPreview)).BeginInit();
            this.groupBox2.SuspendLayout();
            this.groupBox5.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numHeight)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numStartRow)).BeginInit();
            this.groupBox3.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numStartCol)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numWidth)).BeginInit();
            this.panelNR.SuspendLayout();
            this.panelRect.SuspendLayout();
            this.SuspendLayout();
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new System.Drawing.Point(6, 20);
            this.label1.Name = "label1";
            this.label1.Size = new System.Drawing.Size(65, 13);
            this.label1.TabIndex = 1;
            this.label1.Text = "Connection:";
            // 
            // comboConnection
            // 
            this.comboConnection.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboConnection.FormattingEnabled = true;
            this.comboConnection.Location = new System.Drawing.Point(65, 17);
            this.comboConnection.Name = "comboConnection";
            this.comboConnection.Size = new System.Drawing.Size(235, 21);
            this.comboConnection.TabIndex = 2;
            this.comboConnection.SelectedIndexChanged += new System.EventHandler(this.comboConnection_SelectedIndexChanged);
            // 
            // btnNewConnection
            // 
            this.btnNewConnection.Location = new System.Drawing.Point(305, 17);
            this.btnNewConnection.Name = "btnNewConnection";
            this.btnNewConnection.Size = new System.Drawing.Size(60, 16);
            this.btnNewConnection.TabIndex = 3;
            this.btnNewConnection.Text = "New...";
            this.btnNewConnection.UseVisualStyleBackColor = true;
            this.btnNewConnection.Click += new System.EventHandler(this.btnNewConnection_Click);
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new System.Drawing.Point(0, 54);
            this.label2.Name = "label2";
            this.label2.Size = new System.Drawing.Size(63, 13);
            this.label2.TabIndex = 6;
            this.label2.Text = "Worksheet:";
            // 
            // comboSheet
            // 
            this.comboSheet.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboSheet.Enabled = false;
            this.comboSheet.FormattingEnabled = true;
            this.comboSheet.Location = new System.Drawing.Point(50, 51);
            this.comboSheet.Name = "comboSheet";
            this.comboSheet.Size = new System.Drawing.Size(156, 21);
            this.comboSheet.TabIndex = 7;
            this.comboSheet.SelectedIndexChanged += new System.EventHandler(this.comboSheet_SelectedIndexChanged);
            // 
            // numStartCol
            // 
            this.numStartCol.Location = new System.Drawing.Point(41, 16);
            this.numStartCol.Maximum = new decimal(new int[] {
            9999999,
            0,
            0,
            0});
            this.numStartCol.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numStartCol.Name = "numStartCol";
            this.numStartCol.Size = new System.Drawing.Size(50, 21);
            this.numStartCol.TabIndex = 16;
            this.numStartCol.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // numWidth
            // 
            this.numWidth.Location = new System.Drawing.Point(126, 16);
            this.numWidth.Maximum = new decimal(new int[] {
            9999999,
            0,
            0,
            0});
            this.numWidth.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            -2147483648});
            this.numWidth.Name = "numWidth";
            this.numWidth.Size = new System.Drawing.Size(50, 21);
            this.numWidth.TabIndex = 18;
            this.numWidth.Value = new decimal(new int[] {
            1,
            0,
            0,
            -2147483648});
            // 
            // numHeight
            // 
            this.numHeight.Location = new System.Drawing.Point(126, 16);
            this.numHeight.Maximum = new decimal(new int[] {
            9999999,
            0,
            0,
            0});
            this.numHeight.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            -2147483648});
            this.numHeight.Name = "numHeight";
            this.numHeight.Size = new System.Drawing.Size(50, 21);
            this.numHeight.TabIndex = 23;
            this.numHeight.Value = new decimal(new int[] {
            1,
            0,
            0,
            -2147483648});
            // 
            // numStartRow
            // 
            this.numStartRow.Location = new System.Drawing.Point(41, 16);
            this.numStartRow.Maximum = new decimal(new int[] {
            9999999,
            0,
            0,
            0});
            this.numStartRow.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.numStartRow.Name = "numStartRow";
            this.numStartRow.Size = new System.Drawing.Size(50, 21);
            this.numStartRow.TabIndex = 21;
            this.numStartRow.Value = new decimal(new int[] {
            1,
            0,
            0,
            0});
            // 
            // cbFirstRowHasNames
            // 
            this.cbFirstRowHasNames.AutoSize = true;
            this.cbFirstRowHasNames.Location = new System.Drawing.Point(212, 54);
            this.cbFirstRowHasNames.Name = "cbFirstRowHasNames";
            this.cbFirstRowHasNames.Size = new System.Drawing.Size(158, 17);
            this.cbFirstRowHasNames.TabIndex = 8;
            this.cbFirstRowHasNames.Text = "First row has column names";
            this.cbFirstRowHasNames.UseVisualStyleBackColor = true;
            this.cbFirstRowHasNames.CheckedChanged += new System.EventHandler(this._ChangedUpdatePreview);
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.Controls.Add(this.rbFormula);
            this.groupBox1.Controls.Add(this.rbRaw);
            this.groupBox1.Controls.Add(this.rbFormatted);
            this.groupBox1.Location = new System.Drawing.Point(104, 147);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(266, 36);
            this.groupBox1.TabIndex = 25;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = " Output ";
            // 
            // rbFormula
            // 
            this.rbFormula.AutoSize = true;
            this.rbFormula.Location = new System.Drawing.Point(199, 12);
            this.rbFormula.Name = "rbFormula";
            this.rbFormula.Size = new System.Drawing.Size(63, 17);
            this.rbFormula.TabIndex = 28;
            this.rbFormula.TabStop = true;
            this.rbFormula.Text = "Formula";
            this.rbFormula.UseVisualStyleBackColor = true;
            this.rbFormula.CheckedChanged += new System.EventHandler(this._ChangedUpdatePreview);
            // 
            // rbRaw
            // 
            this.rbRaw.AutoSize = true;
            this.rbRaw.Location = new System.Drawing.Point(119, 12);
            this.rbRaw.Name = "rbRaw";
            this.rbRaw.Size = new System.Drawing.Size(75, 17);
            this.rbRaw.TabIndex = 27;
            this.rbRaw.TabStop = true;
            this.rbRaw.Text = "Raw Value";
            this.rbRaw.UseVisualStyleBackColor = true;
            this.rbRaw.CheckedChanged += new System.EventHandler(this._ChangedUpdatePreview);
            // 
            // rbFormatted
            // 
            this.rbFormatted.AutoSize = true;
            this.rbFormatted.Location = new System.Drawing.Point(16, 12);
            this.rbFormatted.Name = "rbFormatted";
            this.rbFormatted.Size = new System.Drawing.Size(104, 17);
            this.rbFormatted.TabIndex = 26;
            this.rbFormatted.TabStop = true;
            this.rbFormatted.Text = "Formatted Value";
            this.rbFormatted.UseVisualStyleBackColor = true;
            this.rbFormatted.CheckedChanged += new System.EventHandler(this._ChangedUpdatePreview);
            // 
            // gridPreview
            // 
            this.gridPreview.AllowUserToAddRows = false;
            this.gridPreview.AllowUserToResizeRows = false;
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(192)))));
            this.gridPreview.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
            this.gridPreview.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.gridPreview.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.gridPreview.Location = new System.Drawing.Point(0, 175);
            this.gridPreview.Name = "gridPreview";
            this.gridPreview.ReadOnly = true;
            this.gridPreview.RowHeadersVisible = false;
            this.gridPreview.Size = new System.Drawing.Size(370, 195);
            this.gridPreview.TabIndex = 29;
            // 
            // btnReset
            // 
            this.btnReset.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnReset.Location = new System.Drawing.Point(0, 377);
            this.btnReset.Name = "btnReset";
            this.btnReset.Size = new System.Drawing.Size(75, 23);
            this.btnReset.TabIndex = 30;
            this.btnReset.Text = "Reset";
            this.btnReset.UseVisualStyleBackColor = true;
            this.btnReset.Click += new System.EventHandler(this.btnReset_Click);
            // 
            // cbPreview
            // 
            this.cbPreview.AutoSize = true;
            this.cbPreview.Checked = true;
            this.cbPreview.CheckState = System.Windows.Forms.CheckState.Checked;
            this.cbPreview.Location = new System.Drawing.Point(0, 160);
            this.cbPreview.Name = "cbPreview";
            this.cbPreview.Size = new System.Drawing.Size(68, 17);
            this.cbPreview.TabIndex = 24;
            this.cbPreview.Text = "Preview:";
            this.cbPreview.CheckedChanged += new System.EventHandler(this.cbPreview_CheckedChanged);
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.comboConnection);
            this.groupBox2.Controls.Add(this.label1);
            this.groupBox2.Controls.Add(this.btnNewConnection);
            this.groupBox2.Location = new System.Drawing.Point(0, 0);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new System.Drawing.Size(370, 45);
            this.groupBox2.TabIndex = 0;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = " Source ";
            // 
            // comboNR
            // 
            this.comboNR.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboNR.FormattingEnabled = true;
            this.comboNR.Location = new System.Drawing.Point(0, 0);
            this.comboNR.Name = "comboNR";
            this.comboNR.Size = new System.Drawing.Size(202, 21);
            this.comboNR.TabIndex = 12;
            this.comboNR.SelectedIndexChanged += new System.EventHandler(this._ChangedUpdatePreview);
            // 
            // groupBox5
            // 
            this.groupBox5.Controls.Add(this.numHeight);
            this.groupBox5.Controls.Add(this.numStartRow);
            this.groupBox5.Controls.Add(this.label4);
            this.groupBox5.Controls.Add(this.label6);
            this.groupBox5.Location = new System.Drawing.Point(187, 0);
            this.groupBox5.Name = "groupBox5";
            this.groupBox5.Size = new System.Drawing.Size(182, 42);
            this.groupBox5.TabIndex = 19;
            this.groupBox5.TabStop = false;
            this.groupBox5.Text = " Row ";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(91, 19);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(42, 13);
            this.label4.TabIndex = 22;
            this.label4.Text = "Height:";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new System.Drawing.Point(5, 19);
            this.label6.Name = "label6";
            this.label6.Size = new System.Drawing.Size(35, 13);
            this.label6.TabIndex = 20;
            this.label6.Text = "Start:";
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.numStartCol);
            this.groupBox3.Controls.Add(this.numWidth);
            this.groupBox3.Controls.Add(this.label3);
            this.groupBox3.Controls.Add(this.label5);
            this.groupBox3.Location = new System.Drawing.Point(0, 0);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new System.Drawing.Size(182, 42);
            this.groupBox3.TabIndex = 14;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = " Column ";
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(92, 19);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(39, 13);
            this.label3.TabIndex = 17;
            this.label3.Text = "Width:";
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(5, 19);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(35, 13);
            this.label5.TabIndex = 15;
            this.label5.Text = "Start:";
            // 
            // panelNR
            // 
            this.panelNR.Controls.Add(this.comboNR);
            this.panelNR.Location = new System.Drawing.Point(0, 95);
            this.panelNR.Name = "panelNR";
            this.panelNR.Size = new System.Drawing.Size(370, 50);
            this.panelNR.TabIndex = 11;
            this.panelNR.Visible = false;
            // 
            // panelRect
            // 
            this.panelRect.Controls.Add(this.groupBox3);
            this.panelRect.Controls.Add(this.groupBox5);
            this.panelRect.Location = new System.Drawing.Point(0, 95);
            this.panelRect.Name = "panelRect";
            this.panelRect.Size = new System.Drawing.Size(370, 50);
            this.panelRect.TabIndex = 13;
            this.panelRect.Visible = false;
            // 
            // rbNR
            // 
            this.rbNR.AutoSize = true;
            this.rbNR.Location = new System.Drawing.Point(0, 77);
            this.rbNR.Name = "rbNR";
            this.rbNR.Size = new System.Drawing.Size(92, 17);
            this.rbNR.TabIndex = 9;
            this.rbNR.TabStop = true;
            this.rbNR.Text = "Named Range";
            this.rbNR.UseVisualStyleBackColor = true;
            this.rbNR.CheckedChanged += new System.EventHandler(this.rbNR_CheckedChanged);
            // 
            // rbRegion
            // 
            this.rbRegion.AutoSize = true;
            this.rbRegion.Location = new System.Drawing.Point(98, 77);
            this.rbRegion.Name = "rbRegion";
            this.rbRegion.Size = new System.Drawing.Size(73, 17);
            this.rbRegion.TabIndex = 10;
            this.rbRegion.TabStop = true;
            this.rbRegion.Text = "Region";
            this.rbRegion.UseVisualStyleBackColor = true;
            this.rbRegion.CheckedChanged += new System.EventHandler(this.rbRegion_CheckedChanged);
            // 
            // ExcelSourceGeneralPage
            // 
            this.Controls.Add(this.rbRegion);
            this.Controls.Add(this.rbNR);
            this.Controls.Add(this.panelRect);
            this.Controls.Add(this.panelNR);
            this.Controls.Add(this.groupBox2);
            this.Controls.Add(this.btnReset);
            this.Controls.Add(this.gridPreview);
            this.Controls.Add(this.groupBox1);
            this.Controls.Add(this.cbFirstRowHasNames);
            this.Controls.Add(this.comboSheet);
            this.Controls.Add(this.label2);
            this.Controls.Add(this.cbPreview);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.MinimumSize = new System.Drawing.Size(370, 400);
            this.Name = "ExcelSourceGeneralPage";
            this.Size = new System.Drawing.Size(370, 400);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gridPreview)).EndInit();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.groupBox5.ResumeLayout(false);
            this.groupBox5.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numHeight)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numStartRow)).EndInit();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numStartCol)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numWidth)).EndInit();
            this.panelNR.ResumeLayout(false);
            this.panelRect.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

        }

        /// <summary>
        /// Order matters: connections are listed before one is selected, sheets are reloaded after
        /// it, and selecting the sheet fills the named-range list before comboNR is selected.
        /// Selecting the stored connection here raises comboConnection_SelectedIndexChanged, which
        /// returns at once because the value is unchanged.
        /// </summary>
        protected override void LoadData()
        {
            try
            {
                _LoadConnections();

                comboConnection.SelectedItem = Connection;

                _LoadSheets();


                comboSheet.SelectedItem = Sheet;

                cbFirstRowHasNames.Checked = FirstRowHasColName;

                string strRegion = GetPropertyAsString("Region");
                // A Region string with a comma is read as a rectangle, anything else as a
                // named-range name, so an unset Region opens in named-range mode with nothing
                // selected.
                if (strRegion.Contains(","))
                {
                    System.Drawing.Rectangle rc = SourceRegion;
                    numStartCol.Value = rc.X;
                    numWidth.Value = rc.Width;
                    numStartRow.Value = rc.Y;
                    numHeight.Value = rc.Height;
                    rbRegion.Checked = true;
                }
                else
                {
                    comboNR.SelectedItem = strRegion;
                    this.rbNR.Checked = true;
                }

                switch (OutputType)
                {
                    case ExcelSource.OutputTypes.Formatted:
                        rbFormatted.Checked = true;
                        break;
                    case ExcelSource.OutputTypes.Raw:
                        rbRaw.Checked = true;
                        break;
                    case ExcelSource.OutputTypes.Formula:
                        rbFormula.Checked = true;
                        break;
                    default:
                        // Caught below and shown to the user; the steps after it, including the
                        // validation event, are then skipped.
                        throw new Exception("Unhandled output type.");
                }

                // Lets the host re-run ValidatePageInternal now that the controls hold the stored
                // values.
                FireValidationChangedEvent();
            }
            catch (Exception ex)
            {
                DisplayErrorMessage(ex);
            }
        }

        /// <summary>
        /// Hides first, then reports whether the save handler succeeded.
        /// </summary>
        protected override bool DoHidePage()
        {
            Visible = false;
            return SavePage();
        }

        /// <summary>
        /// Returns false when any step throws; properties set before the failing step keep their
        /// new values. The wait cursor is released in finally whatever happens.
        /// </summary>
        private bool ExcelSourceGeneralPage_SavePageState(object sender, EventArgs args)
        {
            bool bSaved = true;

            WaitCursor cursor = new WaitCursor();
            try
            {
                Connection = comboConnection.Text;

                Sheet = comboSheet.Text;

                FirstRowHasColName = cbFirstRowHasNames.Checked;

                if (rbRegion.Checked)
                {
                    // Rectangle(X, Y, Width, Height) maps to start column, start row, width and
                    // height, the same order LoadData reads back from SourceRegion.
                    SourceRegion = new System.Drawing.Rectangle((int)numStartCol.Value, (int)numStartRow.Value, (int)numWidth.Value, (int)numHeight.Value);
                }
                else
                {
                    // Named-range mode stores the range name itself in Region; LoadData tells the
                    // two modes apart by the absence of a comma.
                    SetProperty("Region", comboNR.Text);
                }

                OutputType = _GetOutputType();

                IDTSOutput100 output = GetOutput();

                if (_CanPreview())
                {
                    // Metadata is rebuilt only when a preview is possible, and only for an output
                    // with no columns or after Reset. If SetupMetadata throws, m_reset stays set
                    // for the next save.
                    if (output.OutputColumnCollection.Count == 0 || m_reset)
                    {
                        SetupMetadata();
                        m_reset = false;
                    }
                }
            }
            catch (Exception ex)
            {
                DisplayErrorMessage(ex);
                bSaved = false;
            }
            finally
            {
                cursor.Dispose();
            }
            return bSaved;
        }

        /// <summary>
        /// The early return stops a programmatic reselection of the current connection from wiping
        /// the sheet list; otherwise the connection is stored, sheets reloaded and the preview
        /// redrawn.
        /// </summary>
        private void comboConnection_SelectedIndexChanged(object sender, EventArgs e)
        {
            string strNewConnection = comboConnection.Text;
            if (strNewConnection == Connection)
            {
                // same connection clicked
                return;
            }

            Connection = strNewConnection;

            _LoadSheets();

            _UpdatePreview();
        }

        private void comboSheet_SelectedIndexChanged(object sender, EventArgs e)
        {
            // With no connection the sheet index and named ranges keep their old values, but the
            // preview is still cleared and validation re-fired.
            IExcelConnection conn = (IExcelConnection)GetConnection();
            if (conn != null)
            {
                m_sheetIndex = conn.GetSheetIndex(comboSheet.Text);

                // Dropping the old sheet's range means named-range mode fails validation until a
                // range from the new sheet is picked.
                comboNR.Text = string.Empty;
                comboNR.Items.Clear();
                comboNR.Items.AddRange(conn.GetNamedRanges(comboSheet.Text));
            }

            _UpdatePreview();

            FireValidationChangedEvent();
        }

        private void _ChangedUpdatePreview(object sender, EventArgs e)
        {
            _UpdatePreview();
        }

        private void btnReset_Click(object sender, EventArgs e)
        {
            // form will call SavePageState when OK button is pressed.
            // this is where we will set the metadata. Drop invalid columns
            // and add new columns to output.
            m_reset = true;

            // Saving now runs the handler with m_reset set, so metadata is rebuilt immediately
            // when a preview is possible; otherwise the flag waits for a later save.
            SavePage();
        }

        private void btnNewConnection_Click(object sender, EventArgs e)
        {
            // Uses the same connection type string as _LoadConnections; the list is reloaded so
            // the new manager can be selected, which in turn raises
            // comboConnection_SelectedIndexChanged.
            ConnectionManager newcm = NewConnection("EXCEL+");
            if (newcm != null)
            {
                _LoadConnections();

                comboConnection.SelectedItem = newcm.Name;
            }
        }

        private void cbPreview_CheckedChanged(object sender, EventArgs e)
        {
            _UpdatePreview();
        }

        private void _LoadConnections()
        {
            comboConnection.Items.Clear();
            comboConnection.Items.AddRange(GetConnections("EXCEL+"));
        }

        /// <summary>
        /// The sheet combo is disabled when the connection yields no tables.
        /// </summary>
        private void _LoadSheets()
        {
            comboSheet.Items.Clear();
            comboSheet.Text = string.Empty;
            System.Collections.ArrayList arrSheets = GetTables();
            comboSheet.Items.AddRange((string[])arrSheets.ToArray(typeof(string)));
            comboSheet.Enabled = (comboSheet.Items.Count > 0);
        }

        /// <summary>
        /// Mirrors ValidatePageInternal's rules and also requires a connection.
        /// </summary>
        private bool _CanPreview()
        {
            object conn = GetConnection();
            return (conn != null &&
                    !string.IsNullOrEmpty(comboSheet.Text) &&
                    (rbRegion.Checked || !string.IsNullOrEmpty(comboNR.Text))
                   );
        }

        private void _UpdatePreview()
        {
            // Clearing first means a disabled or impossible preview leaves an empty grid.
            gridPreview.Columns.Clear();
            gridPreview.Rows.Clear();

            if (cbPreview.Checked == false || _CanPreview() == false)
                return;

            IExcelConnection conn = (IExcelConnection)GetConnection();

            int startcol = 1;
            int startrow = 1;
            int width = 1;
            int height = -1;
            if (rbRegion.Checked)
            {
                startcol = (int)numStartCol.Value;
                startrow = (int)numStartRow.Value;
                width = (int)numWidth.Value;
                height = (int)numHeight.Value;
            }
            else
            {
                conn.GetNamedRangeRegion(comboSheet.Text, comboNR.Text, out startcol, out startrow, out width, out height);
            }

            int maxcols = width;
            if (maxcols == -1)
            {
                // A -1 width is expanded from the start column: with 10 columns and start column 3
                // that gives 10 - 3 + 1 = 8 columns.
                maxcols = conn.GetColumnsCount(comboSheet.Text) - startcol + 1;
            }
            if (maxcols > MaxPreviewCols)
            {
                maxcols = MaxPreviewCols;
            }

            int maxrows = height;
            if (maxrows == -1)
            {
                maxrows = conn.GetRowsCount(comboSheet.Text) - startrow + 1;
            }
            // The caps apply after the -1 expansion, so a 2000-row sheet previews only 100 rows.
            if (maxrows > MaxPreviewRows)
            {
                maxrows = MaxPreviewRows;
            }
            // adding columns
            if (cbFirstRowHasNames.Checked)
            {
                // adding columns
                for (int i = 0; i < maxcols; i++)
                {
                    // Header names come from the range's first row; an empty cell gets a 1-based
                    // fallback name, so the third blank header becomes Column3.
                    string name = conn.GetCellValue(m_sheetIndex, startcol + i, startrow);
                    if (string.IsNullOrEmpty(name))
                    {
                        name = string.Format("Column{0}", 1 + i);
                    }
                    gridPreview.Columns.Add(string.Format("col{0}", i), name);
                }
                // The header row is consumed, so data starts one row lower and one fewer row is
                // shown.
                startrow++;
                maxrows--;
            }
            else
            {
                // adding columns
                for (int i = 0; i < maxcols; i++)
                {
                    gridPreview.Columns.Add(string.Format("col{0}", i), string.Format("Column{0}", 1 + i));
                }
            }

            ExcelSource.OutputTypes whattype = _GetOutputType();

            // adding rows
            for (int i = 0; i < maxrows; i++)
            {
                int rowidx = gridPreview.Rows.Add();
                System.Windows.Forms.DataGridViewRow row = gridPreview.Rows[rowidx];

                // adding cell data
                for (int j = 0; j < maxcols; j++)
                {
                    // Each cell is read through ExcelSource.GetCellValue with the selected output
                    // type, so switching between Formatted, Raw and Formula changes what the
                    // preview shows.
                    row.Cells[j].Value = ExcelSource.GetCellValue(conn, whattype, m_sheetIndex, startcol + j, startrow + i);
                }
            }

            gridPreview.AutoResizeColumns();
        }

        private ExcelSource.OutputTypes _GetOutputType()
        {
            if (rbFormatted.Checked)
                return ExcelSource.OutputTypes.Formatted;

            if (rbRaw.Checked)
                return ExcelSource.OutputTypes.Raw;

            if (rbFormula.Checked)
                return ExcelSource.OutputTypes.Formula;

            // Falls back to Formatted when no radio is checked, matching the OutputType getter's
            // default.
            return ExcelSource.OutputTypes.Formatted;
        }

        /// <summary>
        /// Shows the range picker and re-fires validation, because named-range mode carries the
        /// extra empty-range rule.
        /// </summary>
        private void rbNR_CheckedChanged(object sender, EventArgs e)
        {
            this.panelRect.Visible = false;
            this.panelNR.Visible = true;
            this._UpdatePreview();
            FireValidationChangedEvent();
        }

        private void rbRegion_CheckedChanged(object sender, EventArgs e)
        {
            this.panelNR.Visible = false;
            this.panelRect.Visible = true;
            this._UpdatePreview();
        }
    }
}
