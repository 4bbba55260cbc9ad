/*
 * A designer property page for the spreadsheet destination data flow component: it reads the
 * component's custom properties into WinForms controls and writes them back when the editor saves.
 * The private properties are thin wrappers over the base page's GetProperty and SetProperty calls,
 * each with a default for when the property is unset. LoadData fills the connection, variable,
 * format and worksheet lists and then selects the stored values. OnSavePageState copies the
 * control values back and may build input metadata. Change handlers for destination type,
 * connection and variable store some values at once and raise validation, which
 * ValidatePageInternal answers by checking the variable selection.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using Microsoft.DataTransformationServices.DataFlowUI;
using Microsoft.DataWarehouse.Controls;
using Microsoft.SqlServer.Dts.Design;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;

namespace WelreRio.SqlServer.SSIS
{
    [HelpContextAttribute(@"http://www.vendor.example/ssis/excel-destination")]
    sealed class ExcelDestinationGeneralPage : BaseDataFlowComponentPage
    {
        #region Private Members

        /// <summary>
        /// Column and row spin boxes for FirstColumnIndex and HeaderRowIndex; both accept 1 to
        /// 9999999.
        /// </summary>
        private NumericUpDown numLeft;
        private Label lblLeft;
        private NumericUpDown numTop;
        private Label lblTop;
        /// <summary>
        /// txtTable is a drop-down list of connection names, not a text box; its selection is
        /// stored through the base page's Connection property.
        /// </summary>
        private ComboBox txtTable;
        private Label lblTable;
        private Button btnNewConnection;
        private CheckBox chkFirstRowHeader;
        /// <summary>
        /// cboFileName holds either the default file name or table names, filled by
        /// PopulateWorkSheets; its Text is saved as ExcelFilePath.
        /// </summary>
        private ComboBox cboFileName;
        private Label lblFileName;
        private CheckBox chkAutoFit;
        private GroupBox grpInput;
        private RadioButton optHeaderRow;
        private RadioButton optNoHeaderRow;
        private GroupBox grpExistingData;
        private RadioButton optOverwrite;
        private RadioButton optRaiseError;
        private RadioButton optAppend;
        private ComboBox cboDestinationType;
        private Label lblDestinationType;
        private Label lblSheet;
        /// <summary>
        /// cboSheetName lists variables for the Variable destination; its first two items are fixed
        /// placeholders, and its text is saved as SheetName.
        /// </summary>
        private ComboBox cboSheetName;
        private Label lblExcel;
        private ComboBox cboExcelType;

        /// <summary>
        /// ExcelType is stored as list index plus one, so the order here must match FormatTypes
        /// numbered from 1.
        /// </summary>
        private string[] excelTypes = 
            new string[] 
            { 
                Res.Connections.ExcelTypeXls, 
                Res.Connections.ExcelTypeXlsx,
                Res.Connections.ExcelTypeXlsm,
                Res.Connections.ExcelTypePxl 
            };

        #endregion

        #region Public Constructors

        public ExcelDestinationGeneralPage()
        {
            // The controls must exist before the lists below are populated.
            InitializeComponent();

            PopulateDestinationTypes();
            PopulateExcelTypes();

            //Only call once - the first time the page is displayed
            this.SavePageState += new SavePageStateEventHandler(OnSavePageState);
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Holds the text of cboFileName, the worksheet or default file name, not a path chosen
        /// from disk.
        /// </summary>
        string ExcelFilePath
        {
            get => GetPropertyAsString(ExcelDestination.PropertyNames.ExcelFilePath);
            set => SetProperty(ExcelDestination.PropertyNames.ExcelFilePath, value);

        }

        ExcelDestination.DestinationTypes DestinationType
        {
            // Defaults to Table when the property has no value.
            get => (ExcelDestination.DestinationTypes)GetPropertyAsInt(ExcelDestination.PropertyNames.DestinationType, (int)ExcelDestination.DestinationTypes.Table);
            set => SetProperty(ExcelDestination.PropertyNames.DestinationType, (int)value);

        }

        string SheetName
        {
            get => GetPropertyAsString(ExcelDestination.PropertyNames.TableOrViewName);
            set => SetProperty(ExcelDestination.PropertyNames.TableOrViewName, value);
        }

        ExcelConnectionManager.FormatTypes ExcelType
        {
            // The default 0 becomes SelectedIndex -1 in LoadData, so no format is selected.
            get => (ExcelConnectionManager.FormatTypes)GetPropertyAsInt(ExcelDestination.PropertyNames.ExcelType, 
                0);
            set => SetProperty(ExcelDestination.PropertyNames.ExcelType, (int)value);

        }

        /// <summary>
        /// Left wraps FirstColumnIndex, 1-based with default 1, matching numLeft's minimum; Top
        /// below does the same for HeaderRowIndex.
        /// </summary>
        int Left
        {
            get => GetPropertyAsInt(ExcelDestination.PropertyNames.FirstColumnIndex, 1);
            set => SetProperty(ExcelDestination.PropertyNames.FirstColumnIndex, value);
        }

        int Top
        {
            get => GetPropertyAsInt(ExcelDestination.PropertyNames.HeaderRowIndex, 1);
            set => SetProperty(ExcelDestination.PropertyNames.HeaderRowIndex, value);
        }

        bool FirstRowIsHeader
        {
            get => GetPropertyAsBool(ExcelDestination.PropertyNames.FirstRowIsHeader, true);
            set => SetProperty(ExcelDestination.PropertyNames.FirstRowIsHeader, value);
        }

        bool AutoCreateSheet
        {
            get => GetPropertyAsBool(ExcelDestination.PropertyNames.AutoCreateSheet, true);
            set => SetProperty(ExcelDestination.PropertyNames.AutoCreateSheet, value);
        }

        bool AutoFit
        {
            get => GetPropertyAsBool(ExcelDestination.PropertyNames.AutoFit, true);
            set => SetProperty(ExcelDestination.PropertyNames.AutoFit, value);
        }

        ExcelDestination.InputTypes InputType
        {
            get => (ExcelDestination.InputTypes)GetPropertyAsInt(ExcelDestination.PropertyNames.InputType, (int)ExcelDestination.InputTypes.NoHeaderRow);
            set => SetProperty(ExcelDestination.PropertyNames.InputType, value);
        }

        ExcelDestination.ExistingDataTypes ExistingData
        {
            get => (ExcelDestination.ExistingDataTypes)GetPropertyAsInt(ExcelDestination.PropertyNames.ExistingData, (int)ExcelDestination.ExistingDataTypes.Overwrite);
            set => SetProperty(ExcelDestination.PropertyNames.ExistingData, value);
        }

        /// <summary>
        /// The connection controls and the variable controls share the row at y=28, and
        /// SetOnDestinationType shows only one set at a time.
        /// </summary>
        void InitializeComponent()
        {
            this.numLeft = new NumericUpDown();
            this.lblLeft = new Label();
            this.numTop = new NumericUpDown();
            this.lblTop = new Label();
            this.txtTable = new ComboBox();
            this.lblTable = new Label();
            this.btnNewConnection = new Button();
            this.chkFirstRowHeader = new CheckBox();
            this.cboFileName = new ComboBox();
            this.lblFileName = new Label();
            this.cboExcelType = new ComboBox();
            this.lblExcel = new Label();
            this.chkAutoFit = new CheckBox();
            this.grpInput = new GroupBox();
            this.optHeaderRow = new RadioButton();
            this.optNoHeaderRow = new RadioButton();
            this.grpExistingData = new GroupBox();
            this.optRaiseError = new RadioButton();
            this.optAppend = new RadioButton();
            this.optOverwrite = new RadioButton();
            this.cboDestinationType = new ComboBox();
            this.lblDestinationType = new Label();
            this.lblSheet = new Label();
            this.cboSheetName = new ComboBox();
            ((ISupportInitialize)this.numLeft).BeginInit();
            ((ISupportInitialize)this.numTop).BeginInit();
            this.grpInput.SuspendLayout();
            this.grpExistingData.SuspendLayout();
            this.SuspendLayout();
            // 
            // numLeft
            // 
            this.numLeft.Location = new Point(190, 78);
            this.numLeft.Maximum = new decimal(new int[] { 9999999, 0, 0, 0 });
            this.numLeft.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.numLeft.Name = "numLeft";
            this.numLeft.Size = new Size(55, 21);
            this.numLeft.TabIndex = 15;
            this.numLeft.Value = new decimal(new int[] { 1, 0, 0, 0 });
            // 
            // lblLeft
            // 
            this.lblLeft.AutoSize = true;
            this.lblLeft.Location = new Point(140, 80);
            this.lblLeft.Name = "lblLeft";
            this.lblLeft.Size = new Size(59, 13);
            this.lblLeft.TabIndex = 14;
            this.lblLeft.Text = "Column:";
            // 
            // numTop
            // 
            this.numTop.Location = new Point(70, 78);
            this.numTop.Maximum = new decimal(new int[] { 9999999, 0, 0, 0 });
            this.numTop.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            this.numTop.Name = "numTop";
            this.numTop.Size = new Size(55, 21);
            this.numTop.TabIndex = 13;
            this.numTop.Value = new decimal(new int[] { 1, 0, 0, 0 });
            // 
            // lblTop
            // 
            this.lblTop.AutoSize = true;
            this.lblTop.Location = new Point(0, 80);
            this.lblTop.Name = "lblTop";
            this.lblTop.Size = new Size(73, 13);
            this.lblTop.TabIndex = 12;
            this.lblTop.Text = "Header row:";
            // 
            // lblDestinationType
            // 
            this.lblDestinationType.AutoSize = true;
            this.lblDestinationType.Location = new Point(0, 6);
            this.lblDestinationType.Name = "lblDestinationType";
            this.lblDestinationType.Size = new Size(65, 13);
            this.lblDestinationType.TabIndex = 6;
            this.lblDestinationType.Text = "Destination:";
            // 
            // cboDestinationType
            // 
            this.cboDestinationType.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cboDestinationType.FormattingEnabled = true;
            this.cboDestinationType.Location = new Point(70, 4);
            this.cboDestinationType.Name = "cboDestinationType";
            this.cboDestinationType.Size = new Size(60, 21);
            this.cboDestinationType.TabIndex = 7;
            this.cboDestinationType.SelectedIndexChanged += new EventHandler(DestinationTypeChanged);
            // 
            // lblSheet
            // 
            this.lblSheet.AutoSize = true;
            this.lblSheet.Location = new Point(0, 31);
            this.lblSheet.Name = "lblSheet";
            this.lblSheet.Size = new Size(49, 13);
            this.lblSheet.TabIndex = 8;
            this.lblSheet.Text = "Variable:";
            this.lblSheet.Visible = false;
            // 
            // cboSheetName
            // 
            this.cboSheetName.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cboSheetName.FormattingEnabled = true;
            this.cboSheetName.Location = new Point(70, 28);
            this.cboSheetName.Name = "cboSheetName";
            this.cboSheetName.Size = new Size(175, 21);
            this.cboSheetName.TabIndex = 9;
            this.cboSheetName.SelectedIndexChanged += new EventHandler(SheetNameSelectedChanged);
            // 
            // txtTable
            // 
            this.txtTable.DropDownStyle = ComboBoxStyle.DropDownList;
            this.txtTable.FormattingEnabled = true;
            this.txtTable.Location = new Point(70, 28);
            this.txtTable.Name = "txtTable";
            this.txtTable.Size = new Size(203, 21);
            this.txtTable.TabIndex = 2;
            this.txtTable.SelectedIndexChanged += new EventHandler(TableSelectedChanged);
            // 
            // lblTable
            // 
            this.lblTable.AutoSize = true;
            this.lblTable.Location = new Point(0, 31);
            this.lblTable.Name = "lblTable";
            this.lblTable.Size = new Size(65, 13);
            this.lblTable.TabIndex = 1;
            this.lblTable.Text = "Connection:";
            // 
            // btnNewConnection
            // 
            this.btnNewConnection.Location = new Point(279, 27);
            this.btnNewConnection.Name = "btnNewConnection";
            this.btnNewConnection.Size = new Size(60, 19);
            this.btnNewConnection.TabIndex = 3;
            this.btnNewConnection.Text = "New...";
            this.btnNewConnection.UseVisualStyleBackColor = true;
            this.btnNewConnection.Click += new EventHandler(OnNewConnection);
            // 
            // chkFirstRowHeader
            // 
            this.chkFirstRowHeader.AutoSize = true;
            this.chkFirstRowHeader.Location = new Point(0, 184);
            this.chkFirstRowHeader.Name = "chkFirstRowHeader";
            this.chkFirstRowHeader.Size = new Size(158, 17);
            this.chkFirstRowHeader.TabIndex = 23;
            this.chkFirstRowHeader.Text = "First row has column names";
            this.chkFirstRowHeader.UseVisualStyleBackColor = true;
            // 
            // cboFileName
            // 
            this.cboFileName.Enabled = false;
            this.cboFileName.FormattingEnabled = true;
            this.cboFileName.Location = new Point(70, 53);
            this.cboFileName.Name = "cboFileName";
            this.cboFileName.Size = new Size(175, 21);
            this.cboFileName.TabIndex = 11;
            // 
            // lblFileName
            // 
            this.lblFileName.AutoSize = true;
            this.lblFileName.Location = new Point(0, 56);
            this.lblFileName.Name = "lblFileName";
            this.lblFileName.Size = new Size(63, 13);
            this.lblFileName.TabIndex = 10;
            this.lblFileName.Text = "Worksheet:";
            // 
            // cboExcelType
            // 
            this.cboExcelType.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cboExcelType.FormattingEnabled = true;
            this.cboExcelType.Location = new Point(173, 4);
            this.cboExcelType.Name = "cboExcelType";
            this.cboExcelType.Size = new Size(115, 21);
            this.cboExcelType.TabIndex = 11;
            // 
            // lblExcel
            // 
            this.lblExcel.AutoSize = true;
            this.lblExcel.Location = new Point(134, 6);
            this.lblExcel.Name = "lblExcel";
            this.lblExcel.Size = new Size(63, 13);
            this.lblExcel.TabIndex = 10;
            this.lblExcel.Text = "Format:";
            // 
            // chkAutoFit
            // 
            this.chkAutoFit.AutoSize = true;
            this.chkAutoFit.Location = new Point(0, 204);
            this.chkAutoFit.Name = "chkAutoFit";
            this.chkAutoFit.Size = new Size(84, 17);
            this.chkAutoFit.TabIndex = 24;
            this.chkAutoFit.Text = "Auto fit";
            this.chkAutoFit.UseVisualStyleBackColor = true;
            // 
            // grpInput
            // 
            this.grpInput.Controls.Add(this.optHeaderRow);
            this.grpInput.Controls.Add(this.optNoHeaderRow);
            this.grpInput.Location = new Point(0, 100);
            this.grpInput.Name = "grpInput";
            this.grpInput.Size = new Size(180, 36);
            this.grpInput.TabIndex = 16;
            this.grpInput.TabStop = false;
            this.grpInput.Text = "Input";
            // 
            // optHeaderRow
            // 
            this.optHeaderRow.AutoSize = true;
            this.optHeaderRow.Location = new Point(115, 15);
            this.optHeaderRow.Name = "optHeaderRow";
            this.optHeaderRow.Size = new Size(63, 17);
            this.optHeaderRow.TabIndex = 18;
            this.optHeaderRow.TabStop = true;
            this.optHeaderRow.Text = "Header";
            this.optHeaderRow.UseVisualStyleBackColor = true;
            // 
            // optNoHeaderRow
            // 
            this.optNoHeaderRow.AutoSize = true;
            this.optNoHeaderRow.Location = new Point(15, 15);
            this.optNoHeaderRow.Name = "optNoHeaderRow";
            this.optNoHeaderRow.Size = new Size(104, 17);
            this.optNoHeaderRow.TabIndex = 17;
            this.optNoHeaderRow.TabStop = true;
            this.optNoHeaderRow.Text = "No header row";
            this.optNoHeaderRow.UseVisualStyleBackColor = true;
            // 
            // grpExistingData
            // 
            this.grpExistingData.Controls.Add(this.optRaiseError);
            this.grpExistingData.Controls.Add(this.optAppend);
            this.grpExistingData.Controls.Add(this.optOverwrite);
            this.grpExistingData.Location = new Point(0, 142);
            this.grpExistingData.Name = "grpExistingData";
            this.grpExistingData.Size = new Size(210, 36);
            this.grpExistingData.TabIndex = 19;
            this.grpExistingData.TabStop = false;
            this.grpExistingData.Text = "Existing data";
            // 
            // optRaiseError
            // 
            this.optRaiseError.AutoSize = true;
            this.optRaiseError.Location = new Point(145, 15);
            this.optRaiseError.Name = "optRaiseError";
            this.optRaiseError.Size = new Size(62, 17);
            this.optRaiseError.TabIndex = 22;
            this.optRaiseError.TabStop = true;
            this.optRaiseError.Text = "Error";
            this.optRaiseError.UseVisualStyleBackColor = true;
            // 
            // optAppend
            // 
            this.optAppend.AutoSize = true;
            this.optAppend.Location = new Point(74, 15);
            this.optAppend.Name = "optAppend";
            this.optAppend.Size = new Size(69, 17);
            this.optAppend.TabIndex = 21;
            this.optAppend.TabStop = true;
            this.optAppend.Text = "Append";
            this.optAppend.UseVisualStyleBackColor = true;
            // 
            // optOverwrite
            // 
            this.optOverwrite.AutoSize = true;
            this.optOverwrite.Location = new Point(15, 15);
            this.optOverwrite.Name = "optOverwrite";
            this.optOverwrite.Size = new Size(50, 17);
            this.optOverwrite.TabIndex = 20;
            this.optOverwrite.TabStop = true;
            this.optOverwrite.Text = "Overwrite";
            this.optOverwrite.UseVisualStyleBackColor = true;
            // 
            // ExcelDestinationGeneralPage
            // 
            this.Controls.Add(this.grpExistingData);
            this.Controls.Add(this.grpInput);
            this.Controls.Add(this.chkAutoFit);
            this.Controls.Add(this.numLeft);
            this.Controls.Add(this.numTop);
            this.Controls.Add(this.lblTop);
            this.Controls.Add(this.txtTable);
            this.Controls.Add(this.lblTable);
            this.Controls.Add(this.btnNewConnection);
            this.Controls.Add(this.chkFirstRowHeader);
            this.Controls.Add(this.cboFileName);
            this.Controls.Add(this.lblFileName);
            this.Controls.Add(this.cboExcelType);
            this.Controls.Add(this.lblExcel);
            this.Controls.Add(this.lblLeft);
            this.Controls.Add(this.lblDestinationType);
            this.Controls.Add(this.cboDestinationType);
            this.Controls.Add(this.lblSheet);
            this.Controls.Add(this.cboSheetName);
            this.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.Name = "ExcelDestinationGeneralPage";
            this.Size = new Size(348, 278);
            ((ISupportInitialize)this.numLeft).EndInit();
            ((ISupportInitialize)this.numTop).EndInit();
            this.grpInput.ResumeLayout(false);
            this.grpInput.PerformLayout();
            this.grpExistingData.ResumeLayout(false);
            this.grpExistingData.PerformLayout();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        void PopulateDestinationTypes()
        {
            cboDestinationType.Items.Clear();
            // Binding to the enum values makes SelectedItem a boxed DestinationTypes, which the
            // handlers cast back directly; this binding also raises DestinationTypeChanged.
            cboDestinationType.DataSource = Enum.GetValues(typeof(ExcelDestination.DestinationTypes));
        }

        void PopulateExcelTypes()
        {
            cboExcelType.Items.Clear();
            cboExcelType.Items.AddRange(excelTypes);
        }

        void PopulateSheets()
        {
            // Only Object and String variables are offered, and the variables namespace is not
            // excluded.
            string[] variables = GetVariables(
                excludeVariablesNamespace: false,
                new List<TypeCode>() { TypeCode.Object, TypeCode.String });

            cboSheetName.Items.Clear();
            // Index 0 is the empty placeholder and index 1 the create-new entry;
            // SheetNameSelectedChanged recognizes both by their text.
            cboSheetName.Items.Add(Res.Common.EmptyVariable);
            cboSheetName.Items.Add(Res.Common.NEW_VARIABLE);
            cboSheetName.Items.AddRange(variables);
        }

        /// <summary>
        /// Shows the connection controls for Table and the variable and format controls otherwise.
        /// </summary>
        private void SetOnDestinationType(ExcelDestination.DestinationTypes destType)
        {
            bool showTable = destType == ExcelDestination.DestinationTypes.Table;
            
            lblTable.Visible = showTable;
            txtTable.Visible = showTable;
            btnNewConnection.Visible = showTable;

            lblSheet.Visible = !showTable;
            cboSheetName.Visible = !showTable;
            lblExcel.Visible = !showTable;
            cboExcelType.Visible = !showTable;

            // Only the Variable mode refills the variable list; clearing the items also clears its
            // current selection.
            if (destType == ExcelDestination.DestinationTypes.Variable)
            {
                PopulateSheets();
            }
        }

        /// <summary>
        /// Order matters: connections are listed before the stored one is selected, and the mode is
        /// applied before the variable is picked, because PopulateSheets would clear an earlier
        /// selection.
        /// </summary>
        protected override void LoadData()
        {
            // An error when clicking on the Excel Source Editor UI
            if (!ParentForm.Visible)
                return;

            try
            {
                PopulateConnections();

                // This raises DestinationTypeChanged, which returns early because the value equals
                // the stored DestinationType.
                cboDestinationType.SelectedItem = DestinationType;

                SetOnDestinationType(DestinationType);

                //table name
                if (DestinationType == ExcelDestination.DestinationTypes.Table)
                    txtTable.SelectedItem = this.Connection;
                else
                    cboSheetName.SelectedItem = this.SheetName;

                // Example: a stored 2 selects index 1, the second entry; a stored 0 gives -1, so
                // nothing is selected.
                cboExcelType.SelectedIndex = (int)ExcelType - 1;

                // This clears the worksheet list and its text, so it must run before ExcelFilePath
                // is selected below.
                PopulateWorkSheets(DestinationType != ExcelDestination.DestinationTypes.Table);

                //Load file
                cboFileName.SelectedItem = ExcelFilePath;

                //Input
                switch (InputType)
                { 
                    case ExcelDestination.InputTypes.NoHeaderRow:
                        optNoHeaderRow.Checked = true;
                        break;
                    case ExcelDestination.InputTypes.HeaderRow:
                        optHeaderRow.Checked = true;
                        break;
                    default:
                        // An unknown stored value ends loading here; the catch shows the message,
                        // and the remaining controls keep their previous values.
                        throw new Exception(Res.ExcelDestination.NotSupportedInputType);
                }

                //Data existence
                switch (ExistingData)
                {
                    case ExcelDestination.ExistingDataTypes.Overwrite:
                        optOverwrite.Checked = true;
                        break;
                    case ExcelDestination.ExistingDataTypes.Append:
                        optAppend.Checked = true;
                        break;
                    case ExcelDestination.ExistingDataTypes.RaiseError:
                        optRaiseError.Checked = true;
                        break;
                    default:
                        throw new Exception(Res.ExcelDestination.NotSupportedExistingType);
                }

                // A stored value outside 1 to 9999999 makes the NumericUpDown throw, and the catch
                // reports it.
                numTop.Value = Top;
                numLeft.Value = Left;
                chkFirstRowHeader.Checked = FirstRowIsHeader;
                chkAutoFit.Checked = AutoFit;

                // Asks the host to recheck the page now that the controls hold the stored values.
                FireValidationChangedEvent();
            }
            catch (Exception ex)
            {
                DisplayErrorMessage(ex);
            }
        }

        /// <summary>
        /// Hiding the page saves it, and the host gets the result of SavePage.
        /// </summary>
        protected override bool DoHidePage(out string message)
        {
            message = string.Empty;
            this.Visible = false;
            return SavePage();
        }

        /// <summary>
        /// The group element handles the OnValidation event. This method
        /// is called as needed to determine if the page is in a valid state.
        /// </summary>
        /// <param name="message"></param>
        /// <returns></returns>
        protected override PageValidationStatus ValidatePageInternal(out string message)
        {
            var status = PageValidationStatus.Valid;
            message = string.Empty;

            if ((ExcelSource.SourceTypes)cboDestinationType.SelectedItem == ExcelSource.SourceTypes.Variable)
            {
                // SelectedIndex is -1 when nothing was chosen, and also after the empty
                // placeholder or a cancelled new variable reset it.
                if (cboSheetName.SelectedIndex == -1)
                {
                    message = Res.ExcelDestination.DestinationVariableNotSelected;
                    return PageValidationStatus.Error;
                }
            }

            return status;
        }

        /// <summary>
        /// Handles the SavePageState event which is triggered only the first 
        /// time the page is displayed.
        /// </summary>
        /// <returns>False to cancel the closing of the Task Editor (OK) form.</returns>
        bool OnSavePageState(object sender, EventArgs e)
        {
            bool status = true;

            // The wait cursor is disposed in finally, so it is restored even when saving fails.
            WaitCursor wait = new WaitCursor();

            try
            {
                this.DestinationType = (ExcelDestination.DestinationTypes)cboDestinationType.SelectedItem;

                // In Variable mode the stored Connection is left unchanged.
                if(DestinationType == ExcelDestination.DestinationTypes.Table)
                    Connection = txtTable.Text;

                // The sheet variable is cleared unless the mode is Variable.
                this.SheetName = 
                    DestinationType == ExcelDestination.DestinationTypes.Variable
                    ? cboSheetName.Text
                    : string.Empty;

                // Example: index 0 saves 1; with nothing selected, -1 saves 0.
                this.ExcelType = (ExcelConnectionManager.FormatTypes)(cboExcelType.SelectedIndex + 1);

                ExcelFilePath = cboFileName.Text;
                
                Top = (int)numTop.Value;
                Left = (int)numLeft.Value;
                InputType = GetInputType();
                ExistingData = GetExistingData();

                FirstRowIsHeader = chkFirstRowHeader.Checked;
                AutoFit = chkAutoFit.Checked;

                // Metadata is set up only when a connection is chosen and the first input has no
                // columns yet, so existing input columns are kept.
                var inputCollection = GetInputByIndex(0);
                if (!string.IsNullOrEmpty(txtTable.Text) && inputCollection.InputColumnCollection.Count == 0)
                    SetupMetadata(!string.IsNullOrWhiteSpace(txtTable.Text));
            }
            catch (Exception ex)
            {
                // Returning false keeps the editor open, and the page is shown again so the error
                // appears beside its controls.
                status = false;
                ShowPage();
                DisplayErrorMessage(ex);
            }
            finally
            {
                wait.Dispose();
            }

            return status;
        }

        void TableSelectedChanged(object sender, EventArgs e)
        {
            string text = txtTable.Text;
            // Comparing with the stored Connection stops a refill when LoadData reselects the
            // saved value.
            if (text == Connection)
                // No change 
                return;

            Connection = text;
            
            // A different connection refills the worksheet list from its tables, which drops the
            // previous worksheet choice.
            PopulateWorkSheets(false);
        }

        void SheetNameSelectedChanged(object sender, EventArgs e)
        {
            // Resetting SelectedIndex to -1 further down raises this handler again, and this check
            // ends that call.
            if (cboSheetName.SelectedIndex == -1)
                return;

            string text = cboSheetName.Text;

            if (text == Res.Common.NEW_VARIABLE)
            {
                var variableService = ServiceProvider.GetService(typeof(IDtsVariableService)) as IDtsVariableService;
                // Prompts for a new object variable in the User namespace, suggesting the name
                // DestinationData; null means the prompt was cancelled.
                Variable variable = variableService.PromptAndCreateVariable(this, null, "DestinationData", "User", typeof(object));

                if (variable != null)
                {
                    // The list is rebuilt so the new variable can be selected; that selection
                    // re-enters this handler, which stores it as SheetName.
                    PopulateSheets();
                    cboSheetName.SelectedItem = variable.QualifiedName;
                    return;
                }

                cboSheetName.SelectedIndex = -1;
                SheetName = string.Empty;
                FireValidationChangedEvent();
                return;
            }

            if (text == Res.Common.EmptyVariable)
            {
                cboSheetName.SelectedIndex = -1;
                SheetName = string.Empty;
                FireValidationChangedEvent();
                return;
            }

            if (SheetName == text)
                // No change 
                return;

            SheetName = text;
            FireValidationChangedEvent();
        }

        private void OnNewConnection(object sender, EventArgs e)
        {
            // On success the connection list is rebuilt and the new name selected, which runs
            // TableSelectedChanged to store it.
            ConnectionManager connection = NewConnection(Res.Connections.SQLServerID);

            if (connection != null)
            {
                PopulateConnections();
                txtTable.SelectedItem = connection.Name;
            }
        }

        void DestinationTypeChanged(object sender, EventArgs e)
        {
            // Nothing is stored while no component metadata is attached.
            var destVal = (ExcelDestination.DestinationTypes)cboDestinationType.SelectedItem;
            if (ComponentMetadata is null)
                return;

            // Equality with the stored value turns programmatic selection from LoadData into a
            // no-op.
            if (destVal == DestinationType)
                return;

            if(destVal == ExcelDestination.DestinationTypes.Table)
            {
                // Switching to Table clears the variable choice; switching to any other mode
                // clears the connection and offers only the default file name.
                cboSheetName.SelectedItem = null;
            }
            else
            {
                txtTable.SelectedItem = null;
                PopulateWorkSheets(true);
            }

            this.DestinationType = (ExcelDestination.DestinationTypes)cboDestinationType.SelectedItem;

            // The type is stored before visibility changes and validation is raised, so validation
            // sees the new mode.
            SetOnDestinationType(destVal);
            FireValidationChangedEvent();
        }

        void PopulateConnections()
        {
            txtTable.Items.Clear();
            txtTable.Items.AddRange(GetConnections(Res.Connections.SQLServerID));
        }

        /// <summary>
        /// Clears both the items and the text. true offers only the default file name; false lists
        /// the tables from GetTables(null).
        /// </summary>
        void PopulateWorkSheets(bool autoGuessMapping = true)
        {
            cboFileName.Items.Clear();
            cboFileName.Text = string.Empty;

            if (autoGuessMapping)
                cboFileName.Items.Add(Res.ExcelDestination.DefaultFileName);
            else
                cboFileName.Items.AddRange(GetTables(null));

            // The list stays disabled when GetTables returns no tables.
            cboFileName.Enabled = cboFileName.Items.Count > 0;
        }

        /// <summary>
        /// With neither option checked, NoHeaderRow is returned, matching the InputType default.
        /// </summary>
        ExcelDestination.InputTypes GetInputType()
        {
            if (optNoHeaderRow.Checked)
                return ExcelDestination.InputTypes.NoHeaderRow;

            if (optHeaderRow.Checked)
                return ExcelDestination.InputTypes.HeaderRow;

            return ExcelDestination.InputTypes.NoHeaderRow;
        }

        /// <summary>
        /// With no option checked, Overwrite is returned, matching the ExistingData default.
        /// </summary>
        ExcelDestination.ExistingDataTypes GetExistingData()
        {
            if (optOverwrite.Checked)
                return ExcelDestination.ExistingDataTypes.Overwrite;

            if (optAppend.Checked)
                return ExcelDestination.ExistingDataTypes.Append;

            if (optRaiseError.Checked)
                return ExcelDestination.ExistingDataTypes.RaiseError;

            return ExcelDestination.ExistingDataTypes.Overwrite;
        }

        #endregion
    }
}
