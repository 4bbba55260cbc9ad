/*
 * Edits the general settings of an Excel data-flow source: whether data comes from a connection
 * manager or a variable, which sheet, a named range or a numeric cell range, a header-row flag and
 * an output type, with a preview of at most 100 rows by 500 columns. LoadData copies the stored
 * component properties into the controls. Control events write some properties at once and redraw
 * the preview through RefreshGrid. The SavePageState handler writes every setting back and
 * rebuilds output metadata when required. The sheet index cached by the sheet handler is shared
 * with every cell read of the preview.
 */
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.DataTransformationServices.Design;
using Microsoft.SqlServer.Dts.Runtime.Design;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using Microsoft.SqlServer.Dts.Design;
using Microsoft.DataWarehouse.Controls;
using Microsoft.DataTransformationServices.DataFlowUI;
using Microsoft.SqlServer.Dts.Pipeline.Design;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// Stored settings are read and written only through the base page helpers GetPropertyAs... and
	/// SetProperty, keyed by Constants names.
	/// </summary>
	[HelpContext("https://help.example/ssis/excel-source")]
	internal sealed class ExcelSourceGeneralPage : BaseDataFlowComponentPage
	{
		#region Constructors

		public ExcelSourceGeneralPage()
		{
			// Controls must exist before the combos below are filled.
			InitializeComponent();

			// The source type combo is bound to the enum values, so its SelectedItem is an
			// ExcelSource.SourceTypes value that other methods cast directly.
			FillSourceTypesCombo();
			FillFormatTypesCombo();

			// The handler runs whenever the base page raises SavePageState, for example from
			// SavePage in DoHidePage and btRefresh_Click.
			SavePageState += ExcelSourceGeneralPage_SavePageState;
		}

		#endregion

		#region InitializeComponent

		/// <summary>
		/// Both range panels share one location and start hidden; the range radio handlers decide
		/// which one shows. The To spinners of rows and columns have Minimum and initial Value -1
		/// (the sign bit is set in the decimal's flags element), which RefreshGrid reads as
		/// "through the last used column or row".
		/// </summary>
		private void InitializeComponent()
		{
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
			lConnection			= new System.Windows.Forms.Label();
			cbConnection		= new System.Windows.Forms.ComboBox();
			btNewConnection		= new System.Windows.Forms.Button();
			lSheet				= new System.Windows.Forms.Label();
			cbSheet				= new System.Windows.Forms.ComboBox();
			nudFromX			= new System.Windows.Forms.NumericUpDown();
			nudToX				= new System.Windows.Forms.NumericUpDown();
			nudToY				= new System.Windows.Forms.NumericUpDown();
			nudFromY			= new System.Windows.Forms.NumericUpDown();
			cbFirstRowIsHeader	= new System.Windows.Forms.CheckBox();
			gbOutputType		= new System.Windows.Forms.GroupBox();
			rbOutputDateTime	= new System.Windows.Forms.RadioButton();
			rbOutputIntDouble	= new System.Windows.Forms.RadioButton();
			rbOutputString		= new System.Windows.Forms.RadioButton();
			PreviewGrid			= new System.Windows.Forms.DataGridView();
			btRefresh			= new System.Windows.Forms.Button();
			cbPreview			= new System.Windows.Forms.CheckBox();
			cbNamedRange		= new System.Windows.Forms.ComboBox();
			gbRows				= new System.Windows.Forms.GroupBox();
			lToRow				= new System.Windows.Forms.Label();
			lFromRow			= new System.Windows.Forms.Label();
			gbColumns			= new System.Windows.Forms.GroupBox();
			lToColumn			= new System.Windows.Forms.Label();
			lFromColumn			= new System.Windows.Forms.Label();
			pByNamedRange		= new System.Windows.Forms.Panel();
			pByCellRange		= new System.Windows.Forms.Panel();
			rbByNamedRange		= new System.Windows.Forms.RadioButton();
			rbByRange			= new System.Windows.Forms.RadioButton();
			cbFormat			= new System.Windows.Forms.ComboBox();
			lFormat				= new System.Windows.Forms.Label();
			cbSourceType		= new System.Windows.Forms.ComboBox();
			lSourceType			= new System.Windows.Forms.Label();
			lSourceVariable		= new System.Windows.Forms.Label();
			cbSourceVariable	= new System.Windows.Forms.ComboBox();
			gbOutputType.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)PreviewGrid).BeginInit();
			gbRows.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)nudToY).BeginInit();
			((System.ComponentModel.ISupportInitialize)nudFromY).BeginInit();
			gbColumns.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)nudFromX).BeginInit();
			((System.ComponentModel.ISupportInitialize)nudToX).BeginInit();
			pByNamedRange.SuspendLayout();
			pByCellRange.SuspendLayout();
			SuspendLayout();
			// 
			// lConnection
			// 
			lConnection.AutoSize = true;
			lConnection.Location = new System.Drawing.Point(0, 31);
			lConnection.Name = "lConnection";
			lConnection.Size = new System.Drawing.Size(65, 13);
			lConnection.TabIndex = 1;
			lConnection.Text = Res.Common.ConnectionManager;
			// 
			// cbConnection
			// 
			cbConnection.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			cbConnection.FormattingEnabled = true;
			cbConnection.Location = new System.Drawing.Point(70, 28);
			cbConnection.Name = "cbConnection";
			cbConnection.Size = new System.Drawing.Size(235, 21);
			cbConnection.TabIndex = 2;
			cbConnection.SelectedIndexChanged += new System.EventHandler(cbConnection_SelectedIndexChanged);
			// 
			// btNewConnection
			// 
			btNewConnection.Location = new System.Drawing.Point(310, 27);
			btNewConnection.Name = "btNewConnection";
			btNewConnection.Size = new System.Drawing.Size(60, 19);
			btNewConnection.TabIndex = 3;
			btNewConnection.Text = "New...";
			btNewConnection.UseVisualStyleBackColor = true;
			btNewConnection.Click += new System.EventHandler(btNewConnection_Click);
			// 
			// lSourceType
			// 
			lSourceType.AutoSize = true;
			lSourceType.Location = new System.Drawing.Point(0, 6);
			lSourceType.Name = "lSourceType";
			lSourceType.Size = new System.Drawing.Size(65, 13);
			lSourceType.TabIndex = 6;
			lSourceType.Text = "Source type:";
			// 
			// cbSourceType
			// 
			cbSourceType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			cbSourceType.FormattingEnabled = true;
			cbSourceType.Location = new System.Drawing.Point(70, 4);
			cbSourceType.Name = "cbSourceType";
			cbSourceType.Size = new System.Drawing.Size(80, 21);
			cbSourceType.TabIndex = 7;
			cbSourceType.SelectedIndexChanged += new System.EventHandler(cbSourceType_SelectedIndexChanged);
			// 
			// lSourceVariable
			// 
			lSourceVariable.AutoSize = true;
			lSourceVariable.Location = new System.Drawing.Point(172, 6);
			lSourceVariable.Name = "lSourceVariable";
			lSourceVariable.Size = new System.Drawing.Size(49, 13);
			lSourceVariable.TabIndex = 8;
			lSourceVariable.Text = "Variable:";
			lSourceVariable.Visible = false;
			// 
			// cbSourceVariable
			// 
			cbSourceVariable.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			cbSourceVariable.FormattingEnabled = true;
			cbSourceVariable.Location = new System.Drawing.Point(214, 4);
			cbSourceVariable.Name = "cbSourceVariable";
			cbSourceVariable.Size = new System.Drawing.Size(156, 21);
			cbSourceVariable.TabIndex = 9;
			cbSourceVariable.SelectedIndexChanged += new System.EventHandler(cbSourceVariable_SelectedIndexChanged);
			// 
			// cbFormat
			// 
			cbFormat.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			cbFormat.FormattingEnabled = true;
			cbFormat.Location = new System.Drawing.Point(255, 53);
			cbFormat.Name = "cbFormat";
			cbFormat.Size = new System.Drawing.Size(115, 21);
			cbFormat.TabIndex = 11;
			// 
			// lFormat
			// 
			lFormat.AutoSize = true;
			lFormat.Location = new System.Drawing.Point(215, 55);
			lFormat.Name = "lFormat";
			lFormat.Size = new System.Drawing.Size(63, 13);
			lFormat.TabIndex = 10;
			lFormat.Text = "Format:";
			// 
			// lSheet
			// 
			lSheet.AutoSize = true;
			lSheet.Location = new System.Drawing.Point(0, 56);
			lSheet.Name = "lSheet";
			lSheet.Size = new System.Drawing.Size(63, 13);
			lSheet.TabIndex = 6;
			lSheet.Text = "Sheet:";
			// 
			// cbSheet
			// 
			cbSheet.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			cbSheet.Enabled = false;
			cbSheet.FormattingEnabled = true;
			cbSheet.Location = new System.Drawing.Point(70, 53);
			cbSheet.Name = "cbSheet";
			cbSheet.Size = new System.Drawing.Size(140, 21);
			cbSheet.TabIndex = 7;
			cbSheet.SelectedIndexChanged += new System.EventHandler(cbSheet_SelectedIndexChanged);
			// 
			// cbFirstRowIsHeader
			// 
			cbFirstRowIsHeader.AutoSize = true;
			cbFirstRowIsHeader.Location = new System.Drawing.Point(0, 144);
			cbFirstRowIsHeader.Name = "cbFirstRowIsHeader";
			cbFirstRowIsHeader.Size = new System.Drawing.Size(158, 17);
			cbFirstRowIsHeader.TabIndex = 8;
			cbFirstRowIsHeader.Text = "First row has column names";
			cbFirstRowIsHeader.UseVisualStyleBackColor = true;
			cbFirstRowIsHeader.CheckedChanged += new System.EventHandler(cbFirstRowIsHeader_CheckedChanged);
			// 
			// gbOutputType
			// 
			gbOutputType.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			gbOutputType.Controls.Add(rbOutputDateTime);
			gbOutputType.Controls.Add(rbOutputIntDouble);
			gbOutputType.Controls.Add(rbOutputString);
			gbOutputType.Location = new System.Drawing.Point(104, 147);
			gbOutputType.Name = "gbOutputType";
			gbOutputType.Size = new System.Drawing.Size(266, 36);
			gbOutputType.TabIndex = 25;
			gbOutputType.TabStop = false;
			gbOutputType.Text = "Output type";
			// 
			// rbOutputDateTime
			// 
			rbOutputDateTime.AutoSize = true;
			rbOutputDateTime.Location = new System.Drawing.Point(199, 12);
			rbOutputDateTime.Name = "rbOutputDateTime";
			rbOutputDateTime.Size = new System.Drawing.Size(63, 17);
			rbOutputDateTime.TabIndex = 28;
			rbOutputDateTime.TabStop = true;
			rbOutputDateTime.Text = "DateTime";
			rbOutputDateTime.UseVisualStyleBackColor = true;
			rbOutputDateTime.CheckedChanged += new System.EventHandler(cbFirstRowIsHeader_CheckedChanged);
			// 
			// rbOutputIntDouble
			// 
			rbOutputIntDouble.AutoSize = true;
			rbOutputIntDouble.Location = new System.Drawing.Point(119, 12);
			rbOutputIntDouble.Name = "rbOutputIntDouble";
			rbOutputIntDouble.Size = new System.Drawing.Size(75, 17);
			rbOutputIntDouble.TabIndex = 27;
			rbOutputIntDouble.TabStop = true;
			rbOutputIntDouble.Text = "Int/Double";
			rbOutputIntDouble.UseVisualStyleBackColor = true;
			rbOutputIntDouble.CheckedChanged += new System.EventHandler(cbFirstRowIsHeader_CheckedChanged);
			// 
			// rbOutputString
			// 
			rbOutputString.AutoSize = true;
			rbOutputString.Location = new System.Drawing.Point(16, 12);
			rbOutputString.Name = "rbOutputString";
			rbOutputString.Size = new System.Drawing.Size(104, 17);
			rbOutputString.TabIndex = 26;
			rbOutputString.TabStop = true;
			rbOutputString.Text = "String";
			rbOutputString.UseVisualStyleBackColor = true;
			rbOutputString.CheckedChanged += new System.EventHandler(cbFirstRowIsHeader_CheckedChanged);
			// 
			// PreviewGrid
			// 
			PreviewGrid.AllowUserToAddRows = false;
			PreviewGrid.AllowUserToResizeRows = false;
			dataGridViewCellStyle1.BackColor = System.Drawing.Color.FromArgb(255, 255, 192);
			PreviewGrid.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
			PreviewGrid.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			PreviewGrid.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			PreviewGrid.Location = new System.Drawing.Point(0, 175);
			PreviewGrid.Name = "PreviewGrid";
			PreviewGrid.ReadOnly = true;
			PreviewGrid.RowHeadersVisible = false;
			PreviewGrid.Size = new System.Drawing.Size(370, 195);
			PreviewGrid.TabIndex = 29;
			// 
			// btRefresh
			// 
			btRefresh.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			btRefresh.Location = new System.Drawing.Point(0, 377);
			btRefresh.Name = "btRefresh";
			btRefresh.Size = new System.Drawing.Size(75, 23);
			btRefresh.TabIndex = 30;
			btRefresh.Text = "Refresh";
			btRefresh.UseVisualStyleBackColor = true;
			btRefresh.Click += new System.EventHandler(btRefresh_Click);
			// 
			// cbPreview
			// 
			cbPreview.AutoSize = true;
			cbPreview.Checked = true;
			cbPreview.CheckState = System.Windows.Forms.CheckState.Checked;
			cbPreview.Location = new System.Drawing.Point(0, 160);
			cbPreview.Name = "cbPreview";
			cbPreview.Size = new System.Drawing.Size(68, 17);
			cbPreview.TabIndex = 24;
			cbPreview.Text = "Preview";
			cbPreview.CheckedChanged += new System.EventHandler(cbPreview_CheckedChanged);
			// 
			// cbNamedRange
			// 
			cbNamedRange.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			cbNamedRange.FormattingEnabled = true;
			cbNamedRange.Location = new System.Drawing.Point(0, 0);
			cbNamedRange.Name = "cbNamedRange";
			cbNamedRange.Size = new System.Drawing.Size(202, 21);
			cbNamedRange.TabIndex = 12;
			cbNamedRange.SelectedIndexChanged += new System.EventHandler(cbFirstRowIsHeader_CheckedChanged);
			// 
			// gbRows
			// 
			gbRows.Controls.Add(nudToY);
			gbRows.Controls.Add(nudFromY);
			gbRows.Controls.Add(lToRow);
			gbRows.Controls.Add(lFromRow);
			gbRows.Location = new System.Drawing.Point(187, 0);
			gbRows.Name = "gbRows";
			gbRows.Size = new System.Drawing.Size(182, 42);
			gbRows.TabIndex = 19;
			gbRows.TabStop = false;
			gbRows.Text = "Rows";
			// 
			// nudToY
			// 
			nudToY.Location = new System.Drawing.Point(126, 16);
			nudToY.Maximum = new decimal(new int[] { 9999999, 0, 0, 0 });
			nudToY.Minimum = new decimal(new int[] { 1, 0, 0, int.MinValue });
			nudToY.Name = "nudToY";
			nudToY.Size = new System.Drawing.Size(50, 21);
			nudToY.TabIndex = 23;
			nudToY.Value = new decimal(new int[] { 1, 0, 0, int.MinValue });
			// 
			// nudFromY
			// 
			nudFromY.Location = new System.Drawing.Point(41, 16);
			nudFromY.Maximum = new decimal(new int[] { 9999999, 0, 0, 0 });
			nudFromY.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
			nudFromY.Name = "nudFromY";
			nudFromY.Size = new System.Drawing.Size(50, 21);
			nudFromY.TabIndex = 21;
			nudFromY.Value = new decimal(new int[] { 1, 0, 0, 0 });
			// 
			// lToRow
			// 
			lToRow.AutoSize = true;
			lToRow.Location = new System.Drawing.Point(91, 19);
			lToRow.Name = "lToRow";
			lToRow.Size = new System.Drawing.Size(42, 13);
			lToRow.TabIndex = 22;
			lToRow.Text = "To:";
			// 
			// lFromRow
			// 
			lFromRow.AutoSize = true;
			lFromRow.Location = new System.Drawing.Point(5, 19);
			lFromRow.Name = "lFromRow";
			lFromRow.Size = new System.Drawing.Size(35, 13);
			lFromRow.TabIndex = 20;
			lFromRow.Text = "From:";
			// 
			// gbColumns
			// 
			gbColumns.Controls.Add(nudFromX);
			gbColumns.Controls.Add(nudToX);
			gbColumns.Controls.Add(lToColumn);
			gbColumns.Controls.Add(lFromColumn);
			gbColumns.Location = new System.Drawing.Point(0, 0);
			gbColumns.Name = "gbColumns";
			gbColumns.Size = new System.Drawing.Size(182, 42);
			gbColumns.TabIndex = 14;
			gbColumns.TabStop = false;
			gbColumns.Text = "Columns";
			// 
			// nudFromX
			// 
			nudFromX.Location = new System.Drawing.Point(41, 16);
			nudFromX.Maximum = new decimal(new int[] { 9999999, 0, 0, 0 });
			nudFromX.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
			nudFromX.Name = "nudFromX";
			nudFromX.Size = new System.Drawing.Size(50, 21);
			nudFromX.TabIndex = 16;
			nudFromX.Value = new decimal(new int[] { 1, 0, 0, 0 });
			// 
			// nudToX
			// 
			nudToX.Location = new System.Drawing.Point(126, 16);
			nudToX.Maximum = new decimal(new int[] { 9999999, 0, 0, 0 });
			nudToX.Minimum = new decimal(new int[] { 1, 0, 0, int.MinValue });
			nudToX.Name = "nudToX";
			nudToX.Size = new System.Drawing.Size(50, 21);
			nudToX.TabIndex = 18;
			nudToX.Value = new decimal(new int[] { 1, 0, 0, int.MinValue });
			// 
			// lToColumn
			// 
			lToColumn.AutoSize = true;
			lToColumn.Location = new System.Drawing.Point(92, 19);
			lToColumn.Name = "lToColumn";
			lToColumn.Size = new System.Drawing.Size(39, 13);
			lToColumn.TabIndex = 17;
			lToColumn.Text = "To:";
			// 
			// lFromColumn
			// 
			lFromColumn.AutoSize = true;
			lFromColumn.Location = new System.Drawing.Point(5, 19);
			lFromColumn.Name = "lFromColumn";
			lFromColumn.Size = new System.Drawing.Size(35, 13);
			lFromColumn.TabIndex = 15;
			lFromColumn.Text = "From:";
			// 
			// pByNamedRange
			// 
			pByNamedRange.Controls.Add(cbNamedRange);
			pByNamedRange.Location = new System.Drawing.Point(0, 95);
			pByNamedRange.Name = "pByNamedRange";
			pByNamedRange.Size = new System.Drawing.Size(370, 50);
			pByNamedRange.TabIndex = 11;
			pByNamedRange.Visible = false;
			// 
			// pByCellRange
			// 
			pByCellRange.Controls.Add(gbColumns);
			pByCellRange.Controls.Add(gbRows);
			pByCellRange.Location = new System.Drawing.Point(0, 95);
			pByCellRange.Name = "pByCellRange";
			pByCellRange.Size = new System.Drawing.Size(370, 50);
			pByCellRange.TabIndex = 13;
			pByCellRange.Visible = false;
			// 
			// rbByNamedRange
			// 
			rbByNamedRange.AutoSize = true;
			rbByNamedRange.Location = new System.Drawing.Point(0, 77);
			rbByNamedRange.Name = "rbByNamedRange";
			rbByNamedRange.Size = new System.Drawing.Size(92, 17);
			rbByNamedRange.TabIndex = 9;
			rbByNamedRange.TabStop = true;
			rbByNamedRange.Text = "Named range";
			rbByNamedRange.UseVisualStyleBackColor = true;
			rbByNamedRange.CheckedChanged += new System.EventHandler(rbByNamedRange_CheckedChanged);
			// 
			// rbByRange
			// 
			rbByRange.AutoSize = true;
			rbByRange.Location = new System.Drawing.Point(98, 77);
			rbByRange.Name = "rbByRange";
			rbByRange.Size = new System.Drawing.Size(73, 17);
			rbByRange.TabIndex = 10;
			rbByRange.TabStop = true;
			rbByRange.Text = Constants.DataRange;
			rbByRange.UseVisualStyleBackColor = true;
			rbByRange.CheckedChanged += new System.EventHandler(rbByRange_CheckedChanged);
			// 
			// ExcelSourceGeneralPage
			// 
			Controls.Add(cbConnection);
			Controls.Add(lConnection);
			Controls.Add(btNewConnection);
			Controls.Add(lSourceType);
			Controls.Add(cbSourceType);
			Controls.Add(lSourceVariable);
			Controls.Add(cbSourceVariable);
			Controls.Add(cbFormat);
			Controls.Add(lFormat);
			Controls.Add(rbByRange);
			Controls.Add(rbByNamedRange);
			Controls.Add(pByCellRange);
			Controls.Add(pByNamedRange);
			Controls.Add(btRefresh);
			Controls.Add(PreviewGrid);
			Controls.Add(gbOutputType);
			Controls.Add(cbFirstRowIsHeader);
			Controls.Add(cbSheet);
			Controls.Add(lSheet);
			Controls.Add(cbPreview);
			Font = new System.Drawing.Font("Tahoma", 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, (byte)0);
			Name = "ExcelSourceGeneralPage";
			Size = new System.Drawing.Size(375, 400);
			gbOutputType.ResumeLayout(false);
			gbOutputType.PerformLayout();
			((System.ComponentModel.ISupportInitialize)PreviewGrid).EndInit();
			gbRows.ResumeLayout(false);
			gbRows.PerformLayout();
			((System.ComponentModel.ISupportInitialize)nudToY).EndInit();
			((System.ComponentModel.ISupportInitialize)nudFromY).EndInit();
			gbColumns.ResumeLayout(false);
			gbColumns.PerformLayout();
			((System.ComponentModel.ISupportInitialize)nudFromX).EndInit();
			((System.ComponentModel.ISupportInitialize)nudToX).EndInit();
			pByNamedRange.ResumeLayout(false);
			pByCellRange.ResumeLayout(false);
			ResumeLayout(false);
			PerformLayout();
		}

		#endregion

		#region ValidatePageInternal

        /// <summary>
        /// Fails at once for a variable source with no variable picked; otherwise requires a sheet
        /// and, in named-range mode, a range name. Because of the else-if, only the sheet message
        /// is reported when both are missing.
        /// </summary>
        protected override PageValidationStatus ValidatePageInternal(out string errorMessage)
        {
            var status = PageValidationStatus.VALIDATE_SUCCEEDED;

            errorMessage = string.Empty;

            // Valid cast because the combo's DataSource is the SourceTypes enum array.
            if ((ExcelSource.SourceTypes)cbSourceType.SelectedItem == ExcelSource.SourceTypes.Variable)
            {
                if (cbSourceVariable.SelectedIndex == -1)
                {
                    errorMessage = Res.ExcelSource.SourceVariableNotSelected;
                    return PageValidationStatus.VALIDATE_FAILED;
                }
            }

            if (string.IsNullOrEmpty(cbSheet.Text))
            {
                errorMessage = Res.ExcelSource.SheetNotSpecified;
                status = PageValidationStatus.VALIDATE_FAILED;
            }
            else if (rbByNamedRange.Checked && string.IsNullOrEmpty(cbNamedRange.Text))
            {
                errorMessage = Res.ExcelSource.InvalidNamedRange;
                status = PageValidationStatus.VALIDATE_FAILED;
            }

            return status;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Enum settings are stored as ints and default to 0 when the property is absent.
        /// </summary>
        private ExcelSource.SourceTypes SourceType
        {
            get { return (ExcelSource.SourceTypes)GetPropertyAsInt(Constants.SourceType, 0); }
            set { SetProperty(Constants.SourceType, (int)value); }
        }

        private string SourceVariable
        {
            get { return GetPropertyAsString(Constants.SourceVariable); }
            set { SetProperty(Constants.SourceVariable, value); }
        }

        private ExcelConnectionManager.FormatTypes FormatType
        {
            get { return (ExcelConnectionManager.FormatTypes)GetPropertyAsInt(Constants.FormatType, 0); }
            set { SetProperty(Constants.FormatType, (int)value); }
        }

        private string Sheet
        {
            get { return GetPropertyAsString(Constants.Sheet); }
            set { SetProperty(Constants.Sheet, value); }
        }

        /// <summary>
        /// Defaults to true when no value has been stored yet.
        /// </summary>
        private bool FirstRowIsHeader
        {
            get { return GetPropertyAsBool(Constants.FirstRowIsHeader, true); }
            set { SetProperty(Constants.FirstRowIsHeader, value); }
        }

        /// <summary>
        /// Packs a cell range into a Rectangle where X is the first column, Y the first row, Width
        /// the last column and Height the last row, not sizes. The default (1, 1, 1, -1) means
        /// column 1, from row 1 to the last used row.
        /// </summary>
        private Rectangle DataRange
        {
            get
            {
                var defValue = new Rectangle(1, 1, 1, -1);
                var strValue = GetPropertyAsString(Constants.DataRange);

                // A missing or empty stored string keeps the default range.
                if (!string.IsNullOrEmpty(strValue))
                {
                    defValue = ExcelSource.GetRectangleFromString(strValue);
                }

                return defValue;
            }
            set
            {
                SetProperty(Constants.DataRange, ExcelSource.GetStringFromRectangle(value));
            }
        }

        private ExcelSource.OutputTypes OutputType
        {
            get { return (ExcelSource.OutputTypes)GetPropertyAsInt(Constants.OutputType, 0); }
            set { SetProperty(Constants.OutputType, value); }
        }

        #endregion

        #region Page overrides

        /// <summary>
        /// Does nothing while the parent form is hidden. The connection list must be filled before
        /// the stored connection is selected, and the sheet list is rebuilt after it, since it
        /// comes from the current connection. Any exception, including the unsupported output type
        /// below, is shown to the user, not rethrown.
        /// </summary>
        protected override void LoadData()
        {
            if (!ParentForm.Visible)
            {
                return;
            }

            try
            {
                cbConnection_DataSource();
                cbConnection.SelectedItem = Connection;

                cbSourceType.SelectedItem = SourceType;
                // Must run before the variable is selected, because for a Variable source it fills
                // the variable list that the next assignment looks up.
                SouceType_UpdateUI(SourceType);

                if (SourceType == ExcelSource.SourceTypes.Variable)
                {
                    cbSourceVariable.SelectedItem = SourceVariable;
                }

                // Relies on each FormatTypes integer value being the position of its label in
                // _availableFormats.
                cbFormat.SelectedIndex = (int)FormatType;

                cbSheet_DataSource();
                cbSheet.SelectedItem = Sheet;

                cbFirstRowIsHeader.Checked = FirstRowIsHeader;

                var dataRange = GetPropertyAsString(Constants.DataRange);

                // The same property holds either a cell range string or a named range name; a
                // comma marks the cell range form.
                if (dataRange.Contains(","))
                {
                    var range = DataRange;

                    nudFromX.Value  = range.X;
                    nudToX.Value    = range.Width;
                    nudFromY.Value  = range.Y;
                    nudToY.Value    = range.Height;

                    // Setting Checked fires the radio handler, which shows the matching panel and
                    // redraws the preview.
                    rbByRange.Checked = true;
                }
                else
                {
                    cbNamedRange.SelectedItem = dataRange;
                    rbByNamedRange.Checked = true;
                }

                switch (OutputType)
                {
                    case ExcelSource.OutputTypes.String:
                        rbOutputString.Checked = true;
                        break;

                    case ExcelSource.OutputTypes.Double:
                        rbOutputIntDouble.Checked = true;
                        break;

                    case ExcelSource.OutputTypes.DateTime:
                        rbOutputDateTime.Checked = true;
                        break;

                    default:
                        throw new Exception("Unsupported output type.");
                }

                FireValidationChangedEvent();
            }
            catch (Exception exc)
            {
                DisplayErrorMessage(exc);
            }
        }

        /// <summary>
        /// Hides the page first, then returns the result of SavePage, so a failed save reports
        /// false.
        /// </summary>
        protected override bool DoHidePage(out string errorMessage)
        {
            errorMessage = string.Empty;

            Visible = false;

            return SavePage();
        }

        #endregion

        #region UI events

        /// <summary>
        /// Writes every control back into component properties under a wait cursor. On an exception
        /// it returns false, shows the page again and displays the error.
        /// </summary>
        private bool ExcelSourceGeneralPage_SavePageState(object sender, EventArgs e)
        {
            var status = true;

            using(var waitCursor = new WaitCursor())
            {
                try
                {
                    Connection      = cbConnection.Text;
                    SourceType      = (ExcelSource.SourceTypes)cbSourceType.SelectedItem;
                    // A connection source keeps no variable name.
                    SourceVariable  = SourceType == ExcelSource.SourceTypes.Variable ? cbSourceVariable.Text : string.Empty;
                    FormatType      = (ExcelConnectionManager.FormatTypes)cbFormat.SelectedIndex;
                    Sheet           = cbSheet.Text;
                    FirstRowIsHeader= cbFirstRowIsHeader.Checked;

                    if(rbByRange.Checked)
                    {
                        // The To values go into the Width and Height slots, matching the layout
                        // the DataRange getter expects.
                        DataRange = new Rectangle((int)nudFromX.Value, (int)nudFromY.Value, (int)nudToX.Value, (int)nudToY.Value);
                    }
                    else
                    {
                        // Stored as the raw name; LoadData tells it from a cell range by the
                        // missing comma.
                        SetProperty(Constants.DataRange, cbNamedRange.Text);
                    }
                    OutputType = GetOutputType();


                    var output = GetOutput();


                    // Output columns are rebuilt only when a preview source is complete and either
                    // no columns exist yet or the Refresh button asked for it; the flag is then
                    // cleared so later saves keep the columns.
                    if (IsPreviewGridReady())
                    {
						if (output.OutputColumnCollection.Count == 0 || _applyOutputColumns)
                        {
                            SetupMetadata(!string.IsNullOrWhiteSpace(cbConnection.Text));
							_applyOutputColumns = false;
                        }
                    }
                }
                catch (Exception exc)
                {
                    status = false;

                    ShowPage();

                    DisplayErrorMessage(exc);
                }
            }
           
            return status;
        }

        private void cbConnection_SelectedIndexChanged(object sender, EventArgs e)
        {
            var connName = cbConnection.Text;

            // Returns early so reselecting the stored connection, as LoadData does, does not
            // reload the sheets or the preview.
            if (connName == Connection)
            {
                return;
            }

            Connection = connName;

            cbSheet_DataSource();
			RefreshGrid();
        }

        private void cbSourceVariable_SelectedIndexChanged(object sender, EventArgs e)
        {
            if (cbSourceVariable.SelectedIndex == -1)
            {
                return;
            }

            var variableName = cbSourceVariable.Text;

            // The "new variable" command entry opens a prompt. On success the list is rebuilt and
            // the new variable selected, which re-enters this handler with its real name; on
            // cancel the selection and the stored variable are cleared.
            if (variableName == Res.Common.NEW_VARIABLE)
            {
                var variableService = ServiceProvider.GetService(typeof(IDtsVariableService)) as IDtsVariableService;
                Microsoft.SqlServer.Dts.Runtime.Variable variable = variableService.PromptAndCreateVariable(this, null, "ExcelData", "User", typeof(object));

                if (variable != null)
                {
                    FillSourceVariables();

                    cbSourceVariable.SelectedItem = variable.QualifiedName;
                    return;
                }

                cbSourceVariable.SelectedIndex = -1;
                SourceVariable = string.Empty;
                FireValidationChangedEvent();
                return;
            }

            // The "no variable" entry clears both the selection and the stored name.
            if (variableName == Res.Common.EmptyVariable)
            {
                cbSourceVariable.SelectedIndex = -1;
                SourceVariable = string.Empty;
                FireValidationChangedEvent();
                return;
            }

            if (SourceVariable == variableName)
            {
                return;
            }

            SourceVariable = variableName;
            FireValidationChangedEvent();
        }

        /// <summary>
        /// Caches the sheet index used by all preview cell reads and replaces the named range list
        /// with the ranges of the new sheet, clearing the old range text. With no connection only
        /// the preview and validation are refreshed.
        /// </summary>
        private void cbSheet_SelectedIndexChanged(object sender, EventArgs e)
        {
            IExcelConnection connection = (IExcelConnection)GetConnection();

            if (connection != null)
            {
                _selectedSheetIndex = connection.GetSheetIndex(cbSheet.Text);

                cbNamedRange.Text = string.Empty;
                cbNamedRange.Items.Clear();
                cbNamedRange.Items.AddRange(connection.GetNamedRanges(cbSheet.Text));
            }

			RefreshGrid();
			FireValidationChangedEvent();
        }

        /// <summary>
        /// Also wired to the three output type radios and the named range combo, so each of them
        /// just redraws the preview.
        /// </summary>
        private void cbFirstRowIsHeader_CheckedChanged(object sender, EventArgs e)
        {
			RefreshGrid();
		}

        private void btRefresh_Click(object sender, EventArgs e)
        {
			// Makes the next save rebuild output metadata even when output columns already exist.
			_applyOutputColumns	= true;

			SavePage();
		}

		private void btNewConnection_Click(object sender, EventArgs e)
        {        
			var cm = NewConnection(Microsoft.DataTransformationServices.Controls.ConnectionManagerType.Excel);

			// A null result leaves the connection list and selection as they were.
			if (cm != null)
			{
				cbConnection_DataSource();

				cbConnection.SelectedItem = cm.Name;
			}
        }

		private void cbPreview_CheckedChanged(object sender, EventArgs e)
		{
			RefreshGrid();
		}

		private void rbByNamedRange_CheckedChanged(object sender, EventArgs e)
        {
            pByCellRange.Visible    = false;
            pByNamedRange.Visible   = true;

			RefreshGrid();
			FireValidationChangedEvent();
		}

        private void cbSourceType_SelectedIndexChanged(object sender, EventArgs e)
        {
            var sourceType = (ExcelSource.SourceTypes)cbSourceType.SelectedItem;

            // Ignores changes before component metadata is attached and reselections of the stored
            // type, such as the one made by LoadData. Switching type clears the selection of the
            // other source.
            if (ComponentMetadata == null || sourceType == SourceType)
            {
                return;
            }

            if(sourceType == ExcelSource.SourceTypes.Connection)
            {
                cbSourceVariable.SelectedItem = null;
            }
            else
            {
                cbConnection.SelectedItem = null;
            }

            SourceType = sourceType;

            SouceType_UpdateUI(sourceType);
            FireValidationChangedEvent();
        }

        #endregion

        #region UI actions

        private void cbConnection_DataSource()
        {
            cbConnection.Items.Clear();
            cbConnection.Items.AddRange(GetConnections(Microsoft.DataTransformationServices.Controls.ConnectionManagerType.Excel));
        }

        /// <summary>
        /// Clears the items and the text, then enables the combo only when the connection supplied
        /// at least one sheet.
        /// </summary>
        private void cbSheet_DataSource()
        {
            cbSheet.Items.Clear();
			cbSheet.Text = string.Empty;
			cbSheet.Items.AddRange(GetTables(null));
			cbSheet.Enabled = cbSheet.Items.Count > 0;
        }

        private void FillSourceTypesCombo()
        {
            cbSourceType.Items.Clear();
            cbSourceType.DataSource = Enum.GetValues(typeof(ExcelSource.SourceTypes));
        }

        private void FillFormatTypesCombo()
        {
            cbFormat.Items.Clear();
			// Item positions give the FormatTypes values read back by cbFormat.SelectedIndex.
			cbFormat.Items.AddRange(_availableFormats);
        }

        /// <summary>
        /// The first two entries are fixed commands that cbSourceVariable_SelectedIndexChanged
        /// matches by text; real variables, of type Object or String, follow them.
        /// </summary>
        private void FillSourceVariables()
        {
            string[] variables = GetVariables(false, new List<TypeCode> { TypeCode.Object, TypeCode.String });

            cbSourceVariable.Items.Clear();

            // Entry for selecting no variable.
            cbSourceVariable.Items.Add(Res.Common.EmptyVariable);

            // Command for create new variable.
            cbSourceVariable.Items.Add(Res.Common.NEW_VARIABLE);

            cbSourceVariable.Items.AddRange(variables);
        }

        private void SouceType_UpdateUI(ExcelSource.SourceTypes sourceType)
        {
            var isConnection = sourceType == ExcelSource.SourceTypes.Connection;

            lConnection.Text            = isConnection ? Res.Common.ConnectionManager : Res.ExcelSource.SourceVariable;
            lSourceVariable.Visible     = !isConnection;
            cbSourceVariable.Visible    = !isConnection;
            // The format selector is shown only for a variable source.
            lFormat.Visible             = !isConnection;
            cbFormat.Visible            = !isConnection;

            if(sourceType == ExcelSource.SourceTypes.Variable)
            {
                FillSourceVariables();
            }
        }

        /// <summary>
        /// Ready when sheets are loaded, one is chosen, and either cell-range mode is active or a
        /// named range is chosen.
        /// </summary>
        private bool IsPreviewGridReady()
        {
            return cbSheet.Items.Count > 0
                && !string.IsNullOrEmpty(cbSheet.Text)
                && (rbByRange.Checked || !string.IsNullOrEmpty(cbNamedRange.Text));
        }

        private void RefreshGrid()
        {
            // Clearing first leaves the grid empty whenever preview is off or the source is
            // incomplete.
            PreviewGrid.Columns.Clear();
			PreviewGrid.Rows.Clear();

			if(!cbPreview.Checked || !IsPreviewGridReady())
            {
				return;
			}

            var xlsConnection	= (IExcelConnection)GetConnection();

            int left            = 1;
            int top             = 1;
            int right           = 1;
            int bottom          = -1;

            if (rbByRange.Checked)
            {
                left    = (int)nudFromX.Value;
                top     = (int)nudFromY.Value;
                right   = (int)nudToX.Value;
                bottom  = (int)nudToY.Value;
            }
            else
            {
                // A named range supplies its own bounds through the out parameters.
                xlsConnection.GetNamedRangeRegion(cbSheet.Text, cbNamedRange.Text, out left, out top, out right, out bottom);
            }

			// The To column is used directly as the column count. -1 means from left to the last
			// used column: 10 used columns with left 3 give 10 - 3 + 1 = 8. The count is capped at
			// 500.
			int columnCount		= right;
			if(columnCount == -1)
			{
				columnCount	= xlsConnection.GetColumnsCount(cbSheet.Text) - left + 1;
			}
			if(columnCount > 500)
			{
				columnCount	= 500;
			}

			// Same rule for rows: 250 used rows with top 1 give 250, capped to 100.
			int rowCount		= bottom;
			if(rowCount == -1)
			{
				rowCount = xlsConnection.GetRowsCount(cbSheet.Text) - top + 1;
			}
			if(rowCount > 100)
			{
				rowCount = 100;
			}

			int left0			= left;
			int top0			= top;

            // Header cells name the columns, and empty ones become "Column n". The header row is
            // then skipped and subtracted after the cap, so a capped preview shows 99 data rows.
            if (cbFirstRowIsHeader.Checked)
            {
                for (int c = 0; c < columnCount; c++)
                {
                    string columnName	= xlsConnection.GetCellValue(_selectedSheetIndex, left0 + c, top0);

                    if (string.IsNullOrEmpty(columnName))
                    {
                        columnName	= string.Format("Column {0}", 1 + c);
                    }

                     PreviewGrid.Columns.Add(string.Format("col_{0}", c), columnName);
                }
                top0++;
                rowCount--;
            }
            else
            {
              for (int c = 0; c < columnCount; c++)
              {
                 PreviewGrid.Columns.Add(string.Format("col_{0}", c), string.Format("Column {0}", 1 + c));
              }
            }

            // Cells are converted with the selected output type, so the preview matches what the
            // source will emit.
            ExcelSource.OutputTypes outputType	= GetOutputType();

            for (int r = 0; r < rowCount; r++)
            {
                var idx	            = PreviewGrid.Rows.Add();
                var row             = PreviewGrid.Rows[idx];

                for (int c = 0; c < columnCount; c++)
                {
                    // Cells are addressed by the cached sheet index, a 1-based column left0 + c
                    // and a row top0 + r.
                    row.Cells[c].Value	= ExcelSource.GetCellValue(xlsConnection, outputType, _selectedSheetIndex, left0 + c, top0 + r);
                }
            }

			PreviewGrid.AutoResizeColumns();
        }

		/// <summary>
		/// Falls back to String when no output radio is checked.
		/// </summary>
		private ExcelSource.OutputTypes GetOutputType()
		{
			if(rbOutputString.Checked)
			{
				return ExcelSource.OutputTypes.String;
			}
			
			if(rbOutputIntDouble.Checked)
			{
				return ExcelSource.OutputTypes.Double;
			}

			if(rbOutputDateTime.Checked)
			{
				return ExcelSource.OutputTypes.DateTime;
			}
	
			return ExcelSource.OutputTypes.String;
		}

		#endregion

		/// <summary>
		/// Unlike the named-range handler, this one does not raise a validation change.
		/// </summary>
		private void rbByRange_CheckedChanged(object sender, EventArgs e)
        {
            pByNamedRange.Visible   = false;
            pByCellRange.Visible    = true;

			RefreshGrid();
		}

		#region Fields

		private System.Windows.Forms.Label			lConnection;
		private System.Windows.Forms.ComboBox		cbConnection;
		private System.Windows.Forms.Button			btNewConnection;
		private System.Windows.Forms.Label			lSheet;
		private System.Windows.Forms.ComboBox		cbSheet;
		private System.Windows.Forms.NumericUpDown	nudFromX;
		private System.Windows.Forms.NumericUpDown	nudToX;
		private System.Windows.Forms.NumericUpDown	nudToY;
		private System.Windows.Forms.NumericUpDown	nudFromY;
		private System.Windows.Forms.CheckBox		cbFirstRowIsHeader;
		private System.Windows.Forms.GroupBox		gbOutputType;
		private System.Windows.Forms.RadioButton	rbOutputIntDouble;
		private System.Windows.Forms.RadioButton	rbOutputString;
		private System.Windows.Forms.RadioButton	rbOutputDateTime;
		private System.Windows.Forms.DataGridView	PreviewGrid;
		private System.Windows.Forms.Button			btRefresh;
		private System.Windows.Forms.CheckBox		cbPreview;
		private System.Windows.Forms.ComboBox		cbNamedRange;
		private System.Windows.Forms.GroupBox		gbColumns;
		private System.Windows.Forms.Label			lToColumn;
		private System.Windows.Forms.Label			lFromColumn;
		private System.Windows.Forms.GroupBox		gbRows;
		private System.Windows.Forms.Label			lToRow;
		private System.Windows.Forms.Label			lFromRow;
		private System.Windows.Forms.Panel			pByNamedRange;
		private System.Windows.Forms.Panel			pByCellRange;
		private System.Windows.Forms.RadioButton	rbByNamedRange;
		private System.Windows.Forms.RadioButton	rbByRange;
		private System.Windows.Forms.ComboBox		cbSourceType;
		private System.Windows.Forms.Label			lSourceType;
		private System.Windows.Forms.Label			lSourceVariable;
		private System.Windows.Forms.ComboBox		cbSourceVariable;
		private System.Windows.Forms.Label			lFormat;
		private System.Windows.Forms.ComboBox		cbFormat;

		/// <summary>
		/// Set by the Refresh button and cleared once SavePageState has rebuilt the metadata.
		/// </summary>
		private bool					_applyOutputColumns;

		private string[]				_availableFormats = new string[]{
				Res.Connections.ExcelTypeAuto,
				Res.Connections.ExcelTypeXls,
				Res.Connections.ExcelTypeXlsx,
				Res.Connections.ExcelTypeXlsm,
				Res.Connections.ExcelTypePxl};

		/// <summary>
		/// Stays -1 until a sheet is chosen on a live connection.
		/// </summary>
		private int						_selectedSheetIndex = -1;

		#endregion
	}
}
