/*
 * Backs the general settings page of an Excel source component in a data flow designer. The page
 * reads the component's custom properties into its controls in LoadData and writes them all back
 * in OnSavePageState, which runs when the page is hidden or when metadata is refreshed. Choosing a
 * connection reloads the sheet list. Choosing a sheet reloads its named ranges and records the
 * sheet index that the preview uses. Most option changes redraw a preview grid of at most 100 rows
 * by 500 columns. The source type switches the page between a file connection and a variable, with
 * a workbook format chosen in the variable case.
 */
using WelreRio.SqlServer.SSIS;
using Microsoft.DataWarehouse.Controls;
using Microsoft.DataTransformationServices.DataFlowUI;
using Microsoft.SqlServer.Dts.Design;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;
using system = System;
namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Designer page control: the private get/set pairs below wrap single custom properties of the
    /// component, and the event handlers keep the controls, the stored properties and the preview
    /// in step.
    /// </summary>
    [
           HelpContext("http://www.help.example/ssis/excel-source")
           ]
    internal sealed class ExcelSourceGeneralPage : BaseDataFlowComponentPage
    {
        private Label labelConnection;
        private ComboBox comboBoxConnection;
        private Button buttonNewConnection;
        private Label labelSheet;
        private ComboBox comboBoxSheet;
        private NumericUpDown numericColumnFrom;
        private NumericUpDown numericColumnCount;
        private NumericUpDown numericRowCount;
        private NumericUpDown numericRowFrom;
        private CheckBox checkBoxColumnNames;
        private GroupBox groupBoxOutput;
        private RadioButton radioButtonFormatted;
        private RadioButton radioButtonRaw;
        private RadioButton radioButtonRegional;
        private DataGridView dataGridViewPreview;
        private Button buttonRefreshMetadata;
        private CheckBox checkBoxPreview;
        private ComboBox comboBoxNamedRange;
        private GroupBox groupBoxRows;
        private Label labelRowCount;
        private Label labelRowFrom;
        private GroupBox groupBoxColumns;
        private Label labelColumnCount;
        private Label labelColumnFrom;
        private Panel panelNamedRange;
        private Panel panelRange;
        private RadioButton radioButtonNamedRange;
        private RadioButton radioButtonRange;
        private ComboBox comboBoxSourceType;
        private Label labelSourceType;
        private Label labelVariable;
        private ComboBox comboBoxVariable;
        private Label labelFormat;
        private ComboBox comboBoxFormat;
        /// <summary>
        /// Set by the refresh button so the next save rebuilds output metadata even when output
        /// columns already exist; cleared once that rebuild has run.
        /// </summary>
        private bool refreshMetadata;

        public ExcelSourceGeneralPage()
        {
            InitializeComponent();

            InitSources();
            InitFormats();

            SavePageState += new SavePageStateEventHandler(OnSavePageState);
        }

        /// <summary>
        /// The order matters: a format is stored as the selected index of this list, cast to
        /// FormatTypes, and LoadData selects the index equal to the stored value.
        /// </summary>
        string[] xlsFormatItemsValues = new[] { Res.Connections.ExcelTypeAuto, Res.Connections.ExcelTypeXls, Res.Connections.ExcelTypeXlsx, Res.Connections.ExcelTypeXlsm, Res.Connections.ExcelTypePxl };
        /// <summary>
        /// Index of the chosen sheet, used for every cell read in RefreshPreview; it stays -1 until
        /// a sheet is picked while a connection is available.
        /// </summary>
        int sheetIndex = -1;
    
        /// <summary>
        /// Only one message is reported: a missing variable returns at once, and the sheet check is
        /// made before the named-range check.
        /// </summary>
        protected override PageValidationStatus ValidatePageInternal(out string errorMessage)
        {
            PageValidationStatus status = PageValidationStatus.Valid;
            errorMessage = string.Empty;

            // SelectedItem is an enum value here because InitSources binds the combo to the enum's
            // values.
            if (
                (ExcelSource.SourceTypes)comboBoxSourceType.SelectedItem == ExcelSource.SourceTypes.Variable &&
                comboBoxVariable.SelectedIndex == -1)
            {
                errorMessage = Res.ExcelSource.SourceVariableNotSelected;
                return PageValidationStatus.Error;
            }

            if (string.IsNullOrEmpty(comboBoxSheet.Text))
            {
                errorMessage = Res.ExcelSource.SheetNotSpecified;
                status = PageValidationStatus.Error;
            }
            else if (radioButtonNamedRange.Checked && string.IsNullOrEmpty(comboBoxNamedRange.Text))
            {
                errorMessage = Res.ExcelSource.InvalidNamedRange;
                status = PageValidationStatus.Error;
            }

            return status;
        }

        private ExcelSource.SourceTypes GetSourceType()
        {
            // A missing property reads as 0.
            return (ExcelSource.SourceTypes)GetPropertyAsInt(i.S.A.ha(-1439901255), 0);
        }

        private void SetSourceType(ExcelSource.SourceTypes excelSourceType)
        {
            SetProperty(i.S.A.ha(-1439901255), (Int32)excelSourceType);
        }

        private string GetSourceVariable()
        {
            return (string) GetPropertyAsString(i.S.A.ha(-1439898585));
        }

        private void SetSourceVariable(string excelSourceVariable)
        {
            SetProperty(i.S.A.ha(-1439898585), excelSourceVariable);
        }

        private ExcelConnectionManager.FormatTypes GetFormat()
        {
            return (ExcelConnectionManager.FormatTypes)GetPropertyAsInt(i.S.A.ha(-1439935691), 0);
        }

        private void SetFormat(ExcelConnectionManager.FormatTypes excelFormat)
        {
            SetProperty(i.S.A.ha(-1439935691), (Int32)excelFormat);
        }

        private string GetTable()
        {
            return GetPropertyAsString(i.S.A.ha(-1439935707));
        }

        private void SetTable(string excelTable)
        {
            SetProperty(i.S.A.ha(-1439935707), excelTable);
        }

        private bool GetColumnNames()
        {
            // With no stored value, the first row is taken as column names.
            return GetPropertyAsBool(i.S.A.ha(-1439935645), true);
        }

        private void SetColumnNames(bool checkBoxColumnNames)
        {
            SetProperty(i.S.A.ha(-1439935645), checkBoxColumnNames);
        }

        /// <summary>
        /// Returns the stored range as a rectangle: X is the first column, Y the first row, Width
        /// the column count and Height the row count.
        /// </summary>
        private System.Drawing.Rectangle GetRange()
        {
            // Fallback when nothing is stored: column 1, row 1, one column, and -1 rows, which
            // RefreshPreview reads as "up to the last row".
            var rc = new System.Drawing.Rectangle(1, 1, 1, -1);
            var propertyExportRange = GetPropertyAsString(i.S.A.ha(-1439928624));
            if (!string.IsNullOrEmpty(propertyExportRange))
                rc = ExcelSource.GetRectangleFromString(propertyExportRange);
            return rc;
        }

        private void SetRange(System.Drawing.Rectangle rc)
        {
            SetProperty(i.S.A.ha(-1439928624), ExcelSource.GetStringFromRectangle(rc));
        }

        private ExcelSource.OutputTypes GetOutputType()
        {
            return (ExcelSource.OutputTypes)GetPropertyAsInt(i.S.A.ha(-1439928611), 0);
        }

        private void SetOutputType(ExcelSource.OutputTypes outputType)
        {
            SetProperty(i.S.A.ha(-1439928611), outputType);
        }

        /// <summary>
        /// Builds and lays out the controls and wires their events. The two count boxes allow -1,
        /// which the preview reads as "to the end of the sheet"; the start boxes begin at 1.
        /// </summary>
        private void InitializeComponent()
        {
            var dataGridViewCellStyle1 = new DataGridViewCellStyle();
            this.labelConnection = new Label();
            this.comboBoxConnection = new ComboBox();
            this.buttonNewConnection = new Button();
            this.labelSheet = new Label();
            this.comboBoxSheet = new ComboBox();
            this.numericColumnFrom = new NumericUpDown();
            this.numericColumnCount = new NumericUpDown();
            this.numericRowCount = new NumericUpDown();
            this.numericRowFrom = new NumericUpDown();
            this.checkBoxColumnNames = new CheckBox();
            this.groupBoxOutput = new GroupBox();
            this.radioButtonRegional = new RadioButton();
            this.radioButtonFormatted = new RadioButton();
            this.radioButtonRaw = new RadioButton();
            this.dataGridViewPreview = new DataGridView();
            this.buttonRefreshMetadata = new Button();
            this.checkBoxPreview = new CheckBox();
            this.comboBoxNamedRange = new ComboBox();
            this.groupBoxRows = new GroupBox();
            this.labelRowCount = new Label();
            this.labelRowFrom = new Label();
            this.groupBoxColumns = new GroupBox();
            this.labelColumnCount = new Label();
            this.labelColumnFrom = new Label();
            this.panelNamedRange = new Panel();
            this.panelRange = new Panel();
            this.radioButtonNamedRange = new RadioButton();
            this.radioButtonRange = new RadioButton();
            this.comboBoxFormat = new ComboBox();
            this.labelFormat = new Label();
            this.comboBoxSourceType = new ComboBox();
            this.labelSourceType = new Label();
            this.labelVariable = new Label();
            this.comboBoxVariable = new ComboBox();
            this.groupBoxOutput.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewPreview)).BeginInit();
            this.groupBoxRows.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericRowCount)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericRowFrom)).BeginInit();
            this.groupBoxColumns.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericColumnFrom)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericColumnCount)).BeginInit();
            this.panelNamedRange.SuspendLayout();
            this.panelRange.SuspendLayout();
            this.SuspendLayout();

            this.labelConnection.AutoSize = true;
            this.labelConnection.Location = new System.Drawing.Point(0, 31);
            this.labelConnection.Name = i.S.A.ha(-1439897721);
            this.labelConnection.Size = new System.Drawing.Size(65, 13);
            this.labelConnection.TabIndex = 1;
            this.labelConnection.Text = i.S.A.ha(-1439897701);

            this.comboBoxConnection.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBoxConnection.FormattingEnabled = true;
            this.comboBoxConnection.Location = new System.Drawing.Point(70, 28);
            this.comboBoxConnection.Name = i.S.A.ha(-1439904002);
            this.comboBoxConnection.Size = new System.Drawing.Size(235, 21);
            this.comboBoxConnection.TabIndex = 2;
            this.comboBoxConnection.SelectedIndexChanged += new system.EventHandler(this.comboBoxConnection_SelectedIndexChanged);

            this.buttonNewConnection.Location = new System.Drawing.Point(310, 27);
            this.buttonNewConnection.Name = i.S.A.ha(-1439904255);
            this.buttonNewConnection.Size = new System.Drawing.Size(60, 19);
            this.buttonNewConnection.TabIndex = 3;
            this.buttonNewConnection.Text = i.S.A.ha(-1439904232);
            this.buttonNewConnection.UseVisualStyleBackColor = true;
            this.buttonNewConnection.Click += new system.EventHandler(this.buttonNewConnection_Click);

            this.comboBoxFormat.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBoxFormat.FormattingEnabled = true;
            this.comboBoxFormat.Location = new System.Drawing.Point(255, 53);
            this.comboBoxFormat.Name = i.S.A.ha(-1439935916);
            this.comboBoxFormat.Size = new System.Drawing.Size(115, 21);
            this.comboBoxFormat.TabIndex = 11;

            this.labelFormat.AutoSize = true;
            this.labelFormat.Location = new System.Drawing.Point(215, 55);
            this.labelFormat.Name = i.S.A.ha(-1439936493);
            this.labelFormat.Size = new System.Drawing.Size(63, 13);
            this.labelFormat.TabIndex = 10;
            this.labelFormat.Text = i.S.A.ha(-1439935578);

            this.labelSheet.AutoSize = true;
            this.labelSheet.Location = new System.Drawing.Point(0, 56);
            this.labelSheet.Name = i.S.A.ha(-1439896909);
            this.labelSheet.Size = new System.Drawing.Size(63, 13);
            this.labelSheet.TabIndex = 6;
            this.labelSheet.Text = i.S.A.ha(-1439936510);

            this.comboBoxSheet.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBoxSheet.Enabled = false;
            this.comboBoxSheet.FormattingEnabled = true;
            this.comboBoxSheet.Location = new System.Drawing.Point(70, 53);
            this.comboBoxSheet.Name = i.S.A.ha(-1439936463);
            this.comboBoxSheet.Size = new System.Drawing.Size(140, 21);
            this.comboBoxSheet.TabIndex = 7;
            this.comboBoxSheet.SelectedIndexChanged += new system.EventHandler((s, a) =>
            {
                var excelConnection = (IExcelConnection)GetConnection();
                if (excelConnection != null)
                {
                    sheetIndex = excelConnection.GetSheetIndex(comboBoxSheet.Text);
                    comboBoxNamedRange.Text = string.Empty;
                    comboBoxNamedRange.Items.Clear();
                    comboBoxNamedRange.Items.AddRange(excelConnection.GetNamedRanges(comboBoxSheet.Text));
                }
                RefreshPreview();
                FireValidationChangedEvent();
            });

            this.checkBoxColumnNames.AutoSize = true;
            this.checkBoxColumnNames.Location = new System.Drawing.Point(0, 144);
            this.checkBoxColumnNames.Name = i.S.A.ha(-1439936265);
            this.checkBoxColumnNames.Size = new System.Drawing.Size(158, 17);
            this.checkBoxColumnNames.TabIndex = 8;
            this.checkBoxColumnNames.Text = i.S.A.ha(-1439936304);
            this.checkBoxColumnNames.UseVisualStyleBackColor = true;
            this.checkBoxColumnNames.CheckedChanged += new system.EventHandler(this.OnPreviewOptionChanged);

            this.groupBoxOutput.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.groupBoxOutput.Controls.Add(this.radioButtonRegional);
            this.groupBoxOutput.Controls.Add(this.radioButtonFormatted);
            this.groupBoxOutput.Controls.Add(this.radioButtonRaw);
            this.groupBoxOutput.Location = new System.Drawing.Point(104, 147);
            this.groupBoxOutput.Name = i.S.A.ha(-1439906146);
            this.groupBoxOutput.Size = new System.Drawing.Size(266, 36);
            this.groupBoxOutput.TabIndex = 25;
            this.groupBoxOutput.TabStop = false;
            this.groupBoxOutput.Text = i.S.A.ha(-1439928786);

            this.radioButtonRegional.AutoSize = true;
            this.radioButtonRegional.Location = new System.Drawing.Point(199, 12);
            this.radioButtonRegional.Name = i.S.A.ha(-1439936441);
            this.radioButtonRegional.Size = new System.Drawing.Size(63, 17);
            this.radioButtonRegional.TabIndex = 28;
            this.radioButtonRegional.TabStop = true;
            this.radioButtonRegional.Text = i.S.A.ha(-1439936425);
            this.radioButtonRegional.UseVisualStyleBackColor = true;
            this.radioButtonRegional.CheckedChanged += new system.EventHandler(this.OnPreviewOptionChanged);

            this.radioButtonFormatted.AutoSize = true;
            this.radioButtonFormatted.Location = new System.Drawing.Point(119, 12);
            this.radioButtonFormatted.Name = i.S.A.ha(-1439928771);
            this.radioButtonFormatted.Size = new System.Drawing.Size(75, 17);
            this.radioButtonFormatted.TabIndex = 27;
            this.radioButtonFormatted.TabStop = true;
            this.radioButtonFormatted.Text = i.S.A.ha(-1439928823);
            this.radioButtonFormatted.UseVisualStyleBackColor = true;
            this.radioButtonFormatted.CheckedChanged += new system.EventHandler(this.OnPreviewOptionChanged);

            this.radioButtonRaw.AutoSize = true;
            this.radioButtonRaw.Location = new System.Drawing.Point(16, 12);
            this.radioButtonRaw.Name = i.S.A.ha(-1439936091);
            this.radioButtonRaw.Size = new System.Drawing.Size(104, 17);
            this.radioButtonRaw.TabIndex = 26;
            this.radioButtonRaw.TabStop = true;
            this.radioButtonRaw.Text = i.S.A.ha(-1439936073);
            this.radioButtonRaw.UseVisualStyleBackColor = true;
            this.radioButtonRaw.CheckedChanged += new system.EventHandler(this.OnPreviewOptionChanged);

            this.dataGridViewPreview.AllowUserToAddRows = false;
            this.dataGridViewPreview.AllowUserToResizeRows = false;
            dataGridViewCellStyle1.BackColor = System.Drawing.Color.FromArgb(255, 255, 192);
            this.dataGridViewPreview.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
            this.dataGridViewPreview.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.dataGridViewPreview.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridViewPreview.Location = new System.Drawing.Point(0, 175);
            this.dataGridViewPreview.Name = i.S.A.ha(-1439928807);
            this.dataGridViewPreview.ReadOnly = true;
            this.dataGridViewPreview.RowHeadersVisible = false;
            this.dataGridViewPreview.Size = new System.Drawing.Size(370, 195);
            this.dataGridViewPreview.TabIndex = 29;

            this.buttonRefreshMetadata.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.buttonRefreshMetadata.Location = new System.Drawing.Point(0, 377);
            this.buttonRefreshMetadata.Name = i.S.A.ha(-1439928725);
            this.buttonRefreshMetadata.Size = new System.Drawing.Size(75, 23);
            this.buttonRefreshMetadata.TabIndex = 30;
            this.buttonRefreshMetadata.Text = i.S.A.ha(-1439928710);
            this.buttonRefreshMetadata.UseVisualStyleBackColor = true;
            this.buttonRefreshMetadata.Click += new system.EventHandler(this.buttonRefreshMetadata_Click);

            this.checkBoxPreview.AutoSize = true;
            this.checkBoxPreview.Checked = true;
            this.checkBoxPreview.CheckState = CheckState.Checked;
            this.checkBoxPreview.Location = new System.Drawing.Point(0, 160);
            this.checkBoxPreview.Name = i.S.A.ha(-1439928762);
            this.checkBoxPreview.Size = new System.Drawing.Size(68, 17);
            this.checkBoxPreview.TabIndex = 24;
            this.checkBoxPreview.Text = i.S.A.ha(-1439928746);
            this.checkBoxPreview.CheckedChanged += new system.EventHandler((s, a) =>
            {
                RefreshPreview();
            });


            this.comboBoxNamedRange.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBoxNamedRange.FormattingEnabled = true;
            this.comboBoxNamedRange.Location = new System.Drawing.Point(0, 0);
            this.comboBoxNamedRange.Name = i.S.A.ha(-1439928411);
            this.comboBoxNamedRange.Size = new System.Drawing.Size(202, 21);
            this.comboBoxNamedRange.TabIndex = 12;
            this.comboBoxNamedRange.SelectedIndexChanged += new system.EventHandler(this.OnPreviewOptionChanged);

            this.groupBoxRows.Controls.Add(this.numericRowCount);
            this.groupBoxRows.Controls.Add(this.numericRowFrom);
            this.groupBoxRows.Controls.Add(this.labelRowCount);
            this.groupBoxRows.Controls.Add(this.labelRowFrom);
            this.groupBoxRows.Location = new System.Drawing.Point(187, 0);
            this.groupBoxRows.Name = i.S.A.ha(-1439906533);
            this.groupBoxRows.Size = new System.Drawing.Size(182, 42);
            this.groupBoxRows.TabIndex = 19;
            this.groupBoxRows.TabStop = false;
            this.groupBoxRows.Text = i.S.A.ha(-1439928397);

            this.numericRowCount.Location = new System.Drawing.Point(126, 16);
            this.numericRowCount.Maximum = new decimal(new[] { 9999999, 0, 0, 0 });
            this.numericRowCount.Minimum = new decimal(new[] { 1, 0, 0, -2147483648 });
            this.numericRowCount.Name = i.S.A.ha(-1439928385);
            this.numericRowCount.Size = new System.Drawing.Size(50, 21);
            this.numericRowCount.TabIndex = 23;
            this.numericRowCount.Value = new decimal(new[] { 1, 0, 0, -2147483648 });

            this.numericRowFrom.Location = new System.Drawing.Point(41, 16);
            this.numericRowFrom.Maximum = new decimal(new[] { 9999999, 0, 0, 0 });
            this.numericRowFrom.Minimum = new decimal(new[] { 1, 0, 0, 0 });
            this.numericRowFrom.Name = i.S.A.ha(-1439936338);
            this.numericRowFrom.Size = new System.Drawing.Size(50, 21);
            this.numericRowFrom.TabIndex = 21;
            this.numericRowFrom.Value = new decimal(new[] { 1, 0, 0, 0 });

            this.labelRowCount.AutoSize = true;
            this.labelRowCount.Location = new System.Drawing.Point(91, 19);
            this.labelRowCount.Name = i.S.A.ha(-1439896289);
            this.labelRowCount.Size = new System.Drawing.Size(42, 13);
            this.labelRowCount.TabIndex = 22;
            this.labelRowCount.Text = i.S.A.ha(-1439928433);

            this.labelRowFrom.AutoSize = true;
            this.labelRowFrom.Location = new System.Drawing.Point(5, 19);
            this.labelRowFrom.Name = i.S.A.ha(-1439906546);
            this.labelRowFrom.Size = new System.Drawing.Size(35, 13);
            this.labelRowFrom.TabIndex = 20;
            this.labelRowFrom.Text = i.S.A.ha(-1439928419);

            this.groupBoxColumns.Controls.Add(this.numericColumnFrom);
            this.groupBoxColumns.Controls.Add(this.numericColumnCount);
            this.groupBoxColumns.Controls.Add(this.labelColumnCount);
            this.groupBoxColumns.Controls.Add(this.labelColumnFrom);
            this.groupBoxColumns.Location = new System.Drawing.Point(0, 0);
            this.groupBoxColumns.Name = i.S.A.ha(-1439898312);
            this.groupBoxColumns.Size = new System.Drawing.Size(182, 42);
            this.groupBoxColumns.TabIndex = 14;
            this.groupBoxColumns.TabStop = false;
            this.groupBoxColumns.Text = i.S.A.ha(-1439928342);

            this.numericColumnFrom.Location = new System.Drawing.Point(41, 16);
            this.numericColumnFrom.Maximum = new decimal(new[] { 9999999, 0, 0, 0 });
            this.numericColumnFrom.Minimum = new decimal(new[] { 1, 0, 0, 0 });
            this.numericColumnFrom.Name = i.S.A.ha(-1439936367);
            this.numericColumnFrom.Size = new System.Drawing.Size(50, 21);
            this.numericColumnFrom.TabIndex = 16;
            this.numericColumnFrom.Value = new decimal(new[] { 1, 0, 0, 0 });

            this.numericColumnCount.Location = new System.Drawing.Point(126, 16);
            this.numericColumnCount.Maximum = new decimal(new[] { 9999999, 0, 0, 0 });
            this.numericColumnCount.Minimum = new decimal(new[] { 1, 0, 0, -2147483648 });
            this.numericColumnCount.Name = i.S.A.ha(-1439928327);
            this.numericColumnCount.Size = new System.Drawing.Size(50, 21);
            this.numericColumnCount.TabIndex = 18;
            this.numericColumnCount.Value = new decimal(new[] { 1, 0, 0, -2147483648 });

            this.labelColumnCount.AutoSize = true;
            this.labelColumnCount.Location = new System.Drawing.Point(92, 19);
            this.labelColumnCount.Name = i.S.A.ha(-1439906373);
            this.labelColumnCount.Size = new System.Drawing.Size(39, 13);
            this.labelColumnCount.TabIndex = 17;
            this.labelColumnCount.Text = i.S.A.ha(-1439928376);

            this.labelColumnFrom.AutoSize = true;
            this.labelColumnFrom.Location = new System.Drawing.Point(5, 19);
            this.labelColumnFrom.Name = i.S.A.ha(-1439906527);
            this.labelColumnFrom.Size = new System.Drawing.Size(35, 13);
            this.labelColumnFrom.TabIndex = 15;
            this.labelColumnFrom.Text = i.S.A.ha(-1439928419);

            this.panelNamedRange.Controls.Add(this.comboBoxNamedRange);
            this.panelNamedRange.Location = new System.Drawing.Point(0, 95);
            this.panelNamedRange.Name = i.S.A.ha(-1439928363);
            this.panelNamedRange.Size = new System.Drawing.Size(370, 50);
            this.panelNamedRange.TabIndex = 11;
            this.panelNamedRange.Visible = false;

            this.panelRange.Controls.Add(this.groupBoxColumns);
            this.panelRange.Controls.Add(this.groupBoxRows);
            this.panelRange.Location = new System.Drawing.Point(0, 95);
            this.panelRange.Name = i.S.A.ha(-1439928541);
            this.panelRange.Size = new System.Drawing.Size(370, 50);
            this.panelRange.TabIndex = 13;
            this.panelRange.Visible = false;

            this.radioButtonNamedRange.AutoSize = true;
            this.radioButtonNamedRange.Location = new System.Drawing.Point(0, 77);
            this.radioButtonNamedRange.Name = i.S.A.ha(-1439928525);
            this.radioButtonNamedRange.Size = new System.Drawing.Size(92, 17);
            this.radioButtonNamedRange.TabIndex = 9;
            this.radioButtonNamedRange.TabStop = true;
            this.radioButtonNamedRange.Text = i.S.A.ha(-1439928514);
            this.radioButtonNamedRange.UseVisualStyleBackColor = true;
            this.radioButtonNamedRange.CheckedChanged += new system.EventHandler(this.radioButtonNamedRange_CheckedChanged);

            this.radioButtonRange.AutoSize = true;
            this.radioButtonRange.Location = new System.Drawing.Point(98, 77);
            this.radioButtonRange.Name = i.S.A.ha(-1439928560);
            this.radioButtonRange.Size = new System.Drawing.Size(73, 17);
            this.radioButtonRange.TabIndex = 10;
            this.radioButtonRange.TabStop = true;
            this.radioButtonRange.Text = i.S.A.ha(-1439928624);
            this.radioButtonRange.UseVisualStyleBackColor = true;
            this.radioButtonRange.CheckedChanged += new system.EventHandler(this.radioButtonRange_CheckedChanged);

            this.labelSourceType.AutoSize = true;
            this.labelSourceType.Location = new System.Drawing.Point(0, 6);
            this.labelSourceType.Name = i.S.A.ha(-1439904284);
            this.labelSourceType.Size = new System.Drawing.Size(65, 13);
            this.labelSourceType.TabIndex = 6;
            this.labelSourceType.Text = i.S.A.ha(-1439898490);

            this.comboBoxSourceType.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBoxSourceType.FormattingEnabled = true;
            this.comboBoxSourceType.Location = new System.Drawing.Point(70, 4);
            this.comboBoxSourceType.Name = i.S.A.ha(-1439898444);
            this.comboBoxSourceType.Size = new System.Drawing.Size(80, 21);
            this.comboBoxSourceType.TabIndex = 7;
            this.comboBoxSourceType.SelectedIndexChanged += new system.EventHandler(this.comboBoxSourceType_SelectedIndexChanged);

            this.labelVariable.AutoSize = true;
            this.labelVariable.Location = new System.Drawing.Point(172, 6);
            this.labelVariable.Name = i.S.A.ha(-1439897240);
            this.labelVariable.Size = new System.Drawing.Size(49, 13);
            this.labelVariable.TabIndex = 8;
            this.labelVariable.Text = i.S.A.ha(-1439897222);
            this.labelVariable.Visible = false;

            this.comboBoxVariable.DropDownStyle = ComboBoxStyle.DropDownList;
            this.comboBoxVariable.FormattingEnabled = true;
            this.comboBoxVariable.Location = new System.Drawing.Point(214, 4);
            this.comboBoxVariable.Name = i.S.A.ha(-1439897270);
            this.comboBoxVariable.Size = new System.Drawing.Size(156, 21);
            this.comboBoxVariable.TabIndex = 9;
            this.comboBoxVariable.SelectedIndexChanged += new system.EventHandler(this.comboBoxVariable_SelectedIndexChanged);

            this.Controls.Add(this.comboBoxConnection);
            this.Controls.Add(this.labelConnection);
            this.Controls.Add(this.buttonNewConnection);
            this.Controls.Add(this.labelSourceType);
            this.Controls.Add(this.comboBoxSourceType);
            this.Controls.Add(this.labelVariable);
            this.Controls.Add(this.comboBoxVariable);
            this.Controls.Add(this.comboBoxFormat);
            this.Controls.Add(this.labelFormat);
            this.Controls.Add(this.radioButtonRange);
            this.Controls.Add(this.radioButtonNamedRange);
            this.Controls.Add(this.panelRange);
            this.Controls.Add(this.panelNamedRange);
            this.Controls.Add(this.buttonRefreshMetadata);
            this.Controls.Add(this.dataGridViewPreview);
            this.Controls.Add(this.groupBoxOutput);
            this.Controls.Add(this.checkBoxColumnNames);
            this.Controls.Add(this.comboBoxSheet);
            this.Controls.Add(this.labelSheet);
            this.Controls.Add(this.checkBoxPreview);
            this.Font = new System.Drawing.Font(i.S.A.ha(-1439904081), 8.25F, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
            this.Name = i.S.A.ha(-1439928545);
            this.Size = new System.Drawing.Size(375, 400);
            this.groupBoxOutput.ResumeLayout(false);
            this.groupBoxOutput.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewPreview)).EndInit();
            this.groupBoxRows.ResumeLayout(false);
            this.groupBoxRows.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericRowCount)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericRowFrom)).EndInit();
            this.groupBoxColumns.ResumeLayout(false);
            this.groupBoxColumns.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numericColumnFrom)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numericColumnCount)).EndInit();
            this.panelNamedRange.ResumeLayout(false);
            this.panelRange.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Fills every control from the stored properties; any exception, including an unknown
        /// output type, ends in DisplayErrorMessage and the remaining controls are left as they
        /// are.
        /// </summary>
        protected override void LoadData()
        {
            // Nothing is loaded while the owning form is hidden.
            if (!this.ParentForm.Visible)
                return;

            try
            {

                // The connection list must be filled before the stored connection can be selected
                // in it.
                InitConnections();

                comboBoxConnection.SelectedItem = Connection;
                // Setting the source type combo raises its change handler, but that handler
                // returns early because the type equals the stored one, so UpdateSourceType is
                // called directly.
                comboBoxSourceType.SelectedItem = this.GetSourceType();
                this.UpdateSourceType(this.GetSourceType());
                if (this.GetSourceType() == ExcelSource.SourceTypes.Variable)
                    comboBoxVariable.SelectedItem = this.GetSourceVariable();
                comboBoxFormat.SelectedIndex = (int)this.GetFormat();
                // Sheets are loaded only after the connection is set, since their list comes from
                // that connection.
                InitTables();

                comboBoxSheet.SelectedItem = this.GetTable();

                checkBoxColumnNames.Checked = this.GetColumnNames();

                // One property holds either a rectangle string or a named range name; text
                // containing the marker string is treated as a rectangle, anything else as a range
                // name.
                var checkBoxNamedRangeAsc = GetPropertyAsString(i.S.A.ha(-1439928624));
                if (checkBoxNamedRangeAsc.Contains(i.S.A.ha(-1439938753)))
                {
                    var rr = this.GetRange();
                    // Assigning a value outside a NumericUpDown's range throws, which goes to the
                    // catch below.
                    numericColumnFrom.Value = rr.X;
                    numericColumnCount.Value = rr.Width;
                    numericRowFrom.Value = rr.Y;
                    numericRowCount.Value = rr.Height;

                    radioButtonRange.Checked = true;
                }
                else
                {
                    comboBoxNamedRange.SelectedItem = checkBoxNamedRangeAsc;
                    radioButtonNamedRange.Checked = true;
                }

                switch (this.GetOutputType())
                {
                    case ExcelSource.OutputTypes.FormattedValue:
                        radioButtonFormatted.Checked = true;
                        break;

                    case ExcelSource.OutputTypes.RawValue:
                        radioButtonRaw.Checked = true;
                        break;

                    case ExcelSource.OutputTypes.Regional:
                        radioButtonRegional.Checked = true;
                        break;

                    default:
                        throw new Exception(i.S.A.ha(-1439928452));
                }

                FireValidationChangedEvent();
            }
            catch (Exception ex)
            {
                DisplayErrorMessage(ex);
            }
        }

        /// <summary>
        /// Hides the page first, then saves; the save result becomes the return value.
        /// </summary>
        protected override bool DoHidePage(out string errorMessage)
        {
            errorMessage = string.Empty;
            this.Visible = false;
            return this.SavePage();
        }

        /// <summary>
        /// Writes every control value back to the component. A failure shows the page again,
        /// displays the error and returns false.
        /// </summary>
        private bool OnSavePageState(Object sender, EventArgs e)
        {
            bool bValid = true;

            using (WaitCursor wait = new WaitCursor())
            {
                try
                {
                    this.Connection = comboBoxConnection.Text;

                    this.SetSourceType((ExcelSource.SourceTypes)comboBoxSourceType.SelectedItem);
                    // Relies on the source type having just been written, since it reads it back
                    // to decide whether to keep the variable name.
                    this.SetSourceVariable(this.GetSourceType() == ExcelSource.SourceTypes.Variable ? comboBoxVariable.Text : string.Empty);

                    this.SetFormat((ExcelConnectionManager.FormatTypes)comboBoxFormat.SelectedIndex);
                    this.SetTable(comboBoxSheet.Text);

                    this.SetColumnNames(checkBoxColumnNames.Checked);

                    if (radioButtonRange.Checked)
                    {
                        // Rectangle order is first column, first row, column count, row count; for
                        // example from column 2, row 3 with 4 columns and -1 rows gives (2, 3, 4,
                        // -1).
                        SetRange(new Rectangle((int)numericColumnFrom.Value, (int)numericRowFrom.Value, (int)numericColumnCount.Value, (int)numericRowCount.Value));
                    }
                    else
                        SetProperty(i.S.A.ha(-1439928624), comboBoxNamedRange.Text);

                    this.SetOutputType(GetSelectedOutputType());

                    IDTSOutput100 output = GetOutput();
                    // Metadata is rebuilt only when a sheet and range are readable and either no
                    // output columns exist yet or a refresh was requested.
                    if (CanReadRange() && (output.OutputColumnCollection.Count == 0 || this.refreshMetadata))
                    {
                        this.SetupMetadata(!string.IsNullOrWhiteSpace(comboBoxConnection.Text));
                        this.refreshMetadata = false;
                    }
                }
                catch (Exception ex)
                {
                    bValid = false;
                    this.ShowPage();
                    this.DisplayErrorMessage(ex);
                }
            }

            return bValid;
        }

        /// <summary>
        /// Returns early when the text matches the current connection, so re-selecting the same
        /// entry does not clear the sheet list.
        /// </summary>
        private void comboBoxConnection_SelectedIndexChanged(object sender, EventArgs e)
        {
            string currentConnection = comboBoxConnection.Text;
            if (currentConnection == this.Connection)
                return;

            this.Connection = currentConnection;
            this.InitTables();
            this.RefreshPreview();
        }

        private void OnPreviewOptionChanged(object sender, EventArgs e)
        {
            this.RefreshPreview();
        }

        private void buttonRefreshMetadata_Click(object sender, EventArgs e)
        {
            // The flag makes the following save rebuild the output columns even if some already
            // exist.
            this.refreshMetadata = true;
            this.SavePage();
        }

        private void buttonNewConnection_Click(object sender, EventArgs e)
        {
            // The same connection type string is used in InitConnections, so the new connection
            // appears in the reloaded list and can be selected by name.
            ConnectionManager cn = this.NewConnection(i.S.A.ha(-1439936174));
            if (cn != null)
            {
                this.InitConnections();
                comboBoxConnection.SelectedItem = cn.Name;
            }
        }

        private void InitConnections()
        {
            comboBoxConnection.Items.Clear();
            comboBoxConnection.Items.AddRange(this.GetConnections(i.S.A.ha(-1439936174)));
        }

        /// <summary>
        /// Clears the sheet text and reloads the sheets; the combo is disabled when the connection
        /// offers none.
        /// </summary>
        private void InitTables()
        {
            comboBoxSheet.Items.Clear();
            comboBoxSheet.Text = string.Empty;
            comboBoxSheet.Items.AddRange(GetTables(null));
            comboBoxSheet.Enabled = comboBoxSheet.Items.Count > 0;
        }

        private void InitSources()
        {
            comboBoxSourceType.Items.Clear();
            // Data binding makes each item an enum value, which the casts of SelectedItem
            // elsewhere depend on.
            comboBoxSourceType.DataSource = Enum.GetValues(typeof(ExcelSource.SourceTypes));
        }

        private void InitFormats()
        {
            comboBoxFormat.Items.Clear();
            comboBoxFormat.Items.AddRange(this.xlsFormatItemsValues);
        }

        /// <summary>
        /// The two fixed entries always occupy the first two positions, ahead of the Object and
        /// String variables returned.
        /// </summary>
        private void FillVariableCombo()
        {
            var variables = GetVariables(false, new List<TypeCode> { TypeCode.Object, TypeCode.String });
            comboBoxVariable.Items.Clear();
            comboBoxVariable.Items.Add(Res.Common.EmptyVariable);
            comboBoxVariable.Items.Add(Res.Common.NEW_VARIABLE);
            comboBoxVariable.Items.AddRange(variables);
        }

        /// <summary>
        /// File shows the connection label text; any other type swaps the label text and shows the
        /// variable and format controls.
        /// </summary>
        private void UpdateSourceType(ExcelSource.SourceTypes sourceType)
        {
            var isConnection = sourceType == ExcelSource.SourceTypes.File;

            labelConnection.Text = isConnection ? i.S.A.ha(-1439897701) : i.S.A.ha(-1439928487);

            this.labelVariable.Visible = !isConnection;
            this.comboBoxVariable.Visible = !isConnection;
            this.labelFormat.Visible = !isConnection;
            this.comboBoxFormat.Visible = !isConnection;
            if (sourceType == ExcelSource.SourceTypes.Variable)
                this.FillVariableCombo();
        }

        /// <summary>
        /// True when sheets are loaded, one is chosen, and either rectangle mode is on or a named
        /// range is chosen.
        /// </summary>
        private bool CanReadRange()
        {
            return comboBoxSheet.Items.Count > 0 && !string.IsNullOrEmpty(comboBoxSheet.Text) && (radioButtonRange.Checked || !string.IsNullOrEmpty(comboBoxNamedRange.Text));
        }

        /// <summary>
        /// Rebuilds the preview grid from the workbook; it stays empty when preview is off or the
        /// range cannot be read.
        /// </summary>
        private void RefreshPreview()
        {
            dataGridViewPreview.Columns.Clear();
            dataGridViewPreview.Rows.Clear();

            if (!checkBoxPreview.Checked || !this.CanReadRange())
                return;

            var excelConnection = (IExcelConnection)GetConnection();

            int topRow = 1;
            int leftColumn = 1;
            int rightColumn = 1;
            int bottomRow = -1;
            if (radioButtonRange.Checked)
            {
                // In rectangle mode the four values are, in order, first column, first row, column
                // count and row count; otherwise they come from the named range's region.
                topRow = (int)numericColumnFrom.Value;
                leftColumn = (int)numericRowFrom.Value;
                rightColumn = (int)numericColumnCount.Value;
                bottomRow = (int)numericRowCount.Value;
            }
            else
                excelConnection.GetNamedRangeRegion(comboBoxSheet.Text, comboBoxNamedRange.Text, out topRow, out leftColumn, out rightColumn, out bottomRow);

            // A count of -1 means up to the end of the sheet: with 10 columns and a start at
            // column 3 this gives 10 - 3 + 1 = 8 columns.
            int numCols = rightColumn;
            if (numCols == -1)
                numCols = excelConnection.GetColumnsCount(comboBoxSheet.Text) - topRow + 1;

            // The grid is capped at 500 columns and 100 rows.
            if (numCols > 500)
                numCols = 500;

            int numRows = bottomRow;
            if (numRows == -1)
                numRows = excelConnection.GetRowsCount(comboBoxSheet.Text) - leftColumn + 1;

            if (numRows > 100)
                numRows = 100;

            // With column names on, the range's first row supplies the headers, falling back to a
            // numbered default for an empty cell; the start row then moves down one and one row is
            // taken off the count.
            if (this.checkBoxColumnNames.Checked)
            {
                for (int col = 0; col < numCols; col++)
                {
                    string val = excelConnection.GetCellValue(sheetIndex, topRow + col, leftColumn);
                    if (string.IsNullOrEmpty(val))
                        val = string.Format(i.S.A.ha(-1439929172), 1 + col);

                    dataGridViewPreview.Columns.Add(string.Format(i.S.A.ha(-1439908141), col), val);
                }

                leftColumn++;
                numRows--;
            }
            else
            {
                for (int col = 0; col < numCols; col++)
                    dataGridViewPreview.Columns.Add(string.Format(i.S.A.ha(-1439908141), col), string.Format(i.S.A.ha(-1439929172), 1 + col));
            }

            var outputType = this.GetSelectedOutputType();

            for (int row = 0; row < numRows; row++)
            {
                var rowid = dataGridViewPreview.Rows.Add();
                var r = dataGridViewPreview.Rows[rowid];
                for (int col = 0; col < numCols; col++)
                {
                    // Cells are read as column then row, converted by the selected output type.
                    r.Cells[col].Value = ExcelSource.GetCellValue(excelConnection, outputType, sheetIndex, topRow + col, leftColumn + row);
                }
            }

            dataGridViewPreview.AutoResizeColumns();
        }

        /// <summary>
        /// Falls back to RawValue when no output radio button is checked.
        /// </summary>
        private ExcelSource.OutputTypes GetSelectedOutputType()
        {
            if (radioButtonFormatted.Checked)
                return ExcelSource.OutputTypes.FormattedValue;

            if (radioButtonRaw.Checked)
                return ExcelSource.OutputTypes.RawValue;

            if (radioButtonRegional.Checked)
                return ExcelSource.OutputTypes.Regional;

            return ExcelSource.OutputTypes.RawValue;
        }

        private void radioButtonNamedRange_CheckedChanged(object sender, EventArgs e)
        {
            this.panelRange.Visible = false;
            this.panelNamedRange.Visible = true;
            this.RefreshPreview();
            FireValidationChangedEvent();
        }

        private void radioButtonRange_CheckedChanged(object sender, EventArgs e)
        {
            this.panelNamedRange.Visible = false;
            this.panelRange.Visible = true;
            this.RefreshPreview();
        }

        /// <summary>
        /// Ignored when there is no component metadata or the type is unchanged; otherwise the
        /// selection that no longer applies is cleared and the new type is stored at once.
        /// </summary>
        private void comboBoxSourceType_SelectedIndexChanged(object sender, EventArgs e)
        {
            var newType = (ExcelSource.SourceTypes)comboBoxSourceType.SelectedItem;

            var disconnected = this.ComponentMetadata == null || newType == this.GetSourceType();
            if (disconnected)
                return;

            if (newType == ExcelSource.SourceTypes.File)
                comboBoxVariable.SelectedItem = null;
            else
                comboBoxConnection.SelectedItem = null;

            this.SetSourceType(newType);
            this.UpdateSourceType(newType);
            FireValidationChangedEvent();
        }

        /// <summary>
        /// The first two entries act as commands: "new" prompts for a variable and "empty" clears
        /// the stored one. Any real variable is stored only when it differs from the current one.
        /// </summary>
        private void comboBoxVariable_SelectedIndexChanged(object sender, EventArgs e)
        {
            var selectedVariable = comboBoxVariable.SelectedIndex == -1 ? null : comboBoxVariable.Text;
            if (selectedVariable == null)
                return;

            if (selectedVariable == Res.Common.NEW_VARIABLE)
            {
                // On success the list is refilled and the new variable selected by its qualified
                // name, which raises this handler again and stores it.
                var createdVariable = (ServiceProvider.GetService(typeof(IDtsVariableService)) as IDtsVariableService).PromptAndCreateVariable(this, null, i.S.A.ha(-1439936161), i.S.A.ha(-1439897800), typeof(object));

                if (createdVariable != null)
                {
                    this.FillVariableCombo();

                    comboBoxVariable.SelectedItem = createdVariable.QualifiedName;

                }
                else
                {
                    // A cancelled prompt leaves no selection and an empty stored variable, which
                    // validation then reports.
                    comboBoxVariable.SelectedIndex = -1;
                    this.SetSourceVariable(string.Empty);
                    FireValidationChangedEvent();
                }
                return;
            }


            if (selectedVariable == Res.Common.EmptyVariable)
            {
                comboBoxVariable.SelectedIndex = -1;
                this.SetSourceVariable(string.Empty);
                FireValidationChangedEvent();
                return;
            }

            
            if (this.GetSourceVariable() != selectedVariable)
            {
                this.SetSourceVariable(selectedVariable);
                FireValidationChangedEvent();
            }
        }
    }
}
