using System;
using System.Windows.Forms;
using System.Collections.Generic;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;
using Microsoft.SqlServer.Dts.Design;
using Microsoft.DataTransformationServices.DataFlowUI;

using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.DataWarehouse.Controls;

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// User interface for Excel Destination
	/// </summary>
	[HelpContextAttribute("http://www.vendor.example/ssis/excel-destination")]
	internal sealed class ExcelDestinationGeneralPage : BaseDataFlowComponentPage
	{
		private NumericUpDown edtStartingColumn;
		private Label lblStartingColumn;
		private NumericUpDown edtStartingRow;
		private Label lblStartingRow;
		private ComboBox cmbxConnections;
		private Label lblConnectionName;
		private Button btnNewConnection;
		private CheckBox chkWriteHeaders;
		private ComboBox cmbxExcelSheetTableView;
		private Label lblExcelSheetTableView;
		private CheckBox chkWriteFormatted;
		private GroupBox grpInputType;
		private RadioButton rbDataInMemory;
		private RadioButton rbDataInFile;
		private GroupBox grpExistingData;
		private RadioButton rbAppendData;
		private RadioButton rbDontCheckData;
		private RadioButton rbOverwriteData;
		private ComboBox cmbxDestinationType;
		private Label lblDestinationType;
		private Label lblFilenameExpression;
		private ComboBox cmbxFileNameExpressions;
		private Label lblExcelVersion;
		private ComboBox cmbxExcelFileType;

		/// <summary>
		/// Order matters here: each entry's position plus one is the stored FormatTypes value, so
		/// index 0 saves as 1, and LoadData subtracts one to select it again.
		/// </summary>
		string[] originalExcelVersionTypes = { Res.Connections.ExcelTypeXls, Res.Connections.ExcelTypeXlsx, Res.Connections.ExcelTypeXlsm, Res.Connections.ExcelTypePxl };

		/// <summary>
		/// Fills the destination and version lists before any data loads, and hooks SavePage to the
		/// base page's SavePageState event so that saves go through it.
		/// </summary>
		public ExcelDestinationGeneralPage()
		{
			InitializeComponent();
			chkWriteFormatted.Visible = false;
			InitiliazeDestinationTypesCombobox();
			InitiliazeFilenameTypesCombobox();

			SavePageState += new SavePageStateEventHandler(SavePage);
		}

		private string FilenameExpression
		{
			get
			{
				return GetPropertyAsString(Constants.FilenameExpression);
			}
			set
			{
				SetProperty(Constants.FilenameExpression, value);
			}
		}

		private ExcelDestination.DestinationTypes DestinationType
		{
			get
			{
				return (ExcelDestination.DestinationTypes)GetPropertyAsInt(Constants.DestinationType, 0);
			}
			set
			{
				SetProperty(Constants.DestinationType, (int)value);
			}
		}

		private string Filename
		{
			get
			{
				return GetPropertyAsString(Constants.Filename);
			}
			set
			{
				SetProperty(Constants.Filename, value);
			}
		}

		private ExcelConnectionManager.FormatTypes ExcelVersion
		{
			get
			{
				return (ExcelConnectionManager.FormatTypes)GetPropertyAsInt(Constants.FileVersion, 0);
			}
			set
			{
				SetProperty(Constants.FileVersion, (int)value);
			}
		}


		private int StartOnRow
		{
			get
			{
				return GetPropertyAsInt(Constants.StartOnRow, 1);
			}
			set
			{
				SetProperty(Constants.StartOnRow, value);
			}
		}

		private int StartOnCol
		{
			get
			{
				return GetPropertyAsInt(Constants.StartOnCol, 1);
			}
			set
			{
				SetProperty(Constants.StartOnCol, value);
			}
		}

		private bool WriteHeaders
		{
			get
			{
				return GetPropertyAsBool(Constants.WriteHeaders, true);
			}
			set
			{
				SetProperty(Constants.WriteHeaders, value);
			}
		}

		private bool InMemory
		{
			get
			{
				return GetPropertyAsBool(Constants.InMemory, true);
			}
			set
			{
				SetProperty(Constants.InMemory, value);
			}
		}

		private bool WriteFormatted
		{
			get
			{
				return false;
			}
			set
			{
				// The runtime's destination has no such option: its InputType (the Input buttons) is formatted value or formula.
			}
		}

		private ExcelDestination.InputTypes InputType
		{
			get
			{
				return (ExcelDestination.InputTypes)GetPropertyAsInt(Constants.InputType, 0);
			}
			set
			{
				SetProperty(Constants.InputType, value);
			}
		}

		private ExcelDestination.ExistingDataTypes ExistingData
		{
			get
			{
				return (ExcelDestination.ExistingDataTypes)GetPropertyAsInt(Constants.ExistingData, 0);
			}
			set
			{
				SetProperty(Constants.ExistingData, value);
			}
		}

		#region Component Designer generated code
		private void InitializeComponent()
		{
			this.edtStartingColumn = new System.Windows.Forms.NumericUpDown();
			this.lblStartingColumn = new System.Windows.Forms.Label();
			this.edtStartingRow = new System.Windows.Forms.NumericUpDown();
			this.lblStartingRow = new System.Windows.Forms.Label();
			this.cmbxConnections = new System.Windows.Forms.ComboBox();
			this.lblConnectionName = new System.Windows.Forms.Label();
			this.btnNewConnection = new System.Windows.Forms.Button();
			this.chkWriteHeaders = new System.Windows.Forms.CheckBox();
			this.cmbxExcelSheetTableView = new System.Windows.Forms.ComboBox();
			this.lblExcelSheetTableView = new System.Windows.Forms.Label();
			this.cmbxExcelFileType = new System.Windows.Forms.ComboBox();
			this.lblExcelVersion = new System.Windows.Forms.Label();
			this.chkWriteFormatted = new System.Windows.Forms.CheckBox();
			this.grpInputType = new System.Windows.Forms.GroupBox();
			this.rbDataInMemory = new System.Windows.Forms.RadioButton();
			this.rbDataInFile = new System.Windows.Forms.RadioButton();
			this.grpExistingData = new System.Windows.Forms.GroupBox();
			this.rbDontCheckData = new System.Windows.Forms.RadioButton();
			this.rbOverwriteData = new System.Windows.Forms.RadioButton();
			this.rbAppendData = new System.Windows.Forms.RadioButton();
			this.cmbxDestinationType = new System.Windows.Forms.ComboBox();
			this.lblDestinationType = new System.Windows.Forms.Label();
			this.lblFilenameExpression = new System.Windows.Forms.Label();
			this.cmbxFileNameExpressions = new System.Windows.Forms.ComboBox();
			((System.ComponentModel.ISupportInitialize)(this.edtStartingColumn)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.edtStartingRow)).BeginInit();
			this.grpInputType.SuspendLayout();
			this.grpExistingData.SuspendLayout();
			this.SuspendLayout();
			// 
			// edtStartingColumn
			// 
			this.edtStartingColumn.Location = new System.Drawing.Point(190, 78);
			this.edtStartingColumn.Maximum = new decimal(new int[] { 9999999, 0, 0, 0 });
			this.edtStartingColumn.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
			this.edtStartingColumn.Name = "edtStartingColumn";
			this.edtStartingColumn.Size = new System.Drawing.Size(55, 21);
			this.edtStartingColumn.TabIndex = 15;
			this.edtStartingColumn.Value = new decimal(new int[] { 1, 0, 0, 0 });
			// 
			// lblStartingColumn
			// 
			this.lblStartingColumn.AutoSize = true;
			this.lblStartingColumn.Location = new System.Drawing.Point(140, 80);
			this.lblStartingColumn.Name = "lblStartingColumn";
			this.lblStartingColumn.Size = new System.Drawing.Size(59, 13);
			this.lblStartingColumn.TabIndex = 14;
			this.lblStartingColumn.Text = "Column:";
			// 
			// edtStartingRow
			// 
			this.edtStartingRow.Location = new System.Drawing.Point(70, 78);
			this.edtStartingRow.Maximum = new decimal(new int[] { 9999999, 0, 0, 0 });
			this.edtStartingRow.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
			this.edtStartingRow.Name = "edtStartingRow";
			this.edtStartingRow.Size = new System.Drawing.Size(55, 21);
			this.edtStartingRow.TabIndex = 13;
			this.edtStartingRow.Value = new decimal(new int[] { 1, 0, 0, 0 });
			// 
			// lblStartingRow
			// 
			this.lblStartingRow.AutoSize = true;
			this.lblStartingRow.Location = new System.Drawing.Point(0, 80);
			this.lblStartingRow.Name = "lblStartingRow";
			this.lblStartingRow.Size = new System.Drawing.Size(73, 13);
			this.lblStartingRow.TabIndex = 12;
			this.lblStartingRow.Text = "Starting row:";
			// 
			// lblDestinationType
			// 
			this.lblDestinationType.AutoSize = true;
			this.lblDestinationType.Location = new System.Drawing.Point(0, 6);
			this.lblDestinationType.Name = "lblDestinationType";
			this.lblDestinationType.Size = new System.Drawing.Size(65, 13);
			this.lblDestinationType.TabIndex = 6;
			this.lblDestinationType.Text = "Destination:";
			// 
			// cmbxDestinationType
			// 
			this.cmbxDestinationType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbxDestinationType.FormattingEnabled = true;
			this.cmbxDestinationType.Location = new System.Drawing.Point(70, 4);
			this.cmbxDestinationType.Name = "cmbxDestinationType";
			this.cmbxDestinationType.Size = new System.Drawing.Size(60, 21);
			this.cmbxDestinationType.TabIndex = 7;
			this.cmbxDestinationType.SelectedIndexChanged += new System.EventHandler(this.cmbxDestinationType_SelectedIndexChanged);
			// 
			// lblFilenameExpression
			// 
			this.lblFilenameExpression.AutoSize = true;
			this.lblFilenameExpression.Location = new System.Drawing.Point(0, 31);
			this.lblFilenameExpression.Name = "lblFilenameExpression";
			this.lblFilenameExpression.Size = new System.Drawing.Size(49, 13);
			this.lblFilenameExpression.TabIndex = 8;
			this.lblFilenameExpression.Text = "Variable:";
			this.lblFilenameExpression.Visible = false;
			// 
			// cmbxFileNameExpressions
			// 
			this.cmbxFileNameExpressions.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbxFileNameExpressions.FormattingEnabled = true;
			this.cmbxFileNameExpressions.Location = new System.Drawing.Point(70, 28);
			this.cmbxFileNameExpressions.Name = "cmbxFileNameExpressions";
			this.cmbxFileNameExpressions.Size = new System.Drawing.Size(175, 21);
			this.cmbxFileNameExpressions.TabIndex = 9;
			this.cmbxFileNameExpressions.SelectedIndexChanged += new System.EventHandler(this.cmbxVariable_SelectedIndexChanged);
			// 
			// cmbxConnections
			// 
			this.cmbxConnections.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbxConnections.FormattingEnabled = true;
			this.cmbxConnections.Location = new System.Drawing.Point(70, 28);
			this.cmbxConnections.Name = "cmbxConnections";
			this.cmbxConnections.Size = new System.Drawing.Size(203, 21);
			this.cmbxConnections.TabIndex = 2;
			this.cmbxConnections.SelectedIndexChanged += new System.EventHandler(this.cmbxConnections_SelectedValueChanged);
			// 
			// lblConnectionName
			// 
			this.lblConnectionName.AutoSize = true;
			this.lblConnectionName.Location = new System.Drawing.Point(0, 31);
			this.lblConnectionName.Name = "lblConnectionName";
			this.lblConnectionName.Size = new System.Drawing.Size(65, 13);
			this.lblConnectionName.TabIndex = 1;
			this.lblConnectionName.Text = "Connection:";
			// 
			// btnNewConnection
			// 
			this.btnNewConnection.Location = new System.Drawing.Point(279, 27);
			this.btnNewConnection.Name = "btnNewConnection";
			this.btnNewConnection.Size = new System.Drawing.Size(60, 19);
			this.btnNewConnection.TabIndex = 3;
			this.btnNewConnection.Text = "New...";
			this.btnNewConnection.UseVisualStyleBackColor = true;
			this.btnNewConnection.Click += new System.EventHandler(this.btnNewConnection_Click);
			// 
			// chkWriteHeaders
			// 
			this.chkWriteHeaders.AutoSize = true;
			this.chkWriteHeaders.Location = new System.Drawing.Point(0, 184);
			this.chkWriteHeaders.Name = "chkWriteHeaders";
			this.chkWriteHeaders.Size = new System.Drawing.Size(158, 17);
			this.chkWriteHeaders.TabIndex = 23;
			this.chkWriteHeaders.Text = "Write column headers";
			this.chkWriteHeaders.UseVisualStyleBackColor = true;
			// 
			// cmbxExcelSheetTableView
			// 
			this.cmbxExcelSheetTableView.Enabled = false;
			this.cmbxExcelSheetTableView.FormattingEnabled = true;
			this.cmbxExcelSheetTableView.Location = new System.Drawing.Point(70, 53);
			this.cmbxExcelSheetTableView.Name = "cmbxExcelSheetTableView";
			this.cmbxExcelSheetTableView.Size = new System.Drawing.Size(175, 21);
			this.cmbxExcelSheetTableView.TabIndex = 11;
			// 
			// lblExcelSheetTableView
			// 
			this.lblExcelSheetTableView.AutoSize = true;
			this.lblExcelSheetTableView.Location = new System.Drawing.Point(0, 56);
			this.lblExcelSheetTableView.Name = "lblExcelSheetTableView";
			this.lblExcelSheetTableView.Size = new System.Drawing.Size(63, 13);
			this.lblExcelSheetTableView.TabIndex = 10;
			this.lblExcelSheetTableView.Text = "Sheet:";
			// 
			// cmbxExcelFileType
			// 
			this.cmbxExcelFileType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cmbxExcelFileType.FormattingEnabled = true;
			this.cmbxExcelFileType.Location = new System.Drawing.Point(173, 4);
			this.cmbxExcelFileType.Name = "cmbxExcelFileType";
			this.cmbxExcelFileType.Size = new System.Drawing.Size(115, 21);
			this.cmbxExcelFileType.TabIndex = 11;
			// 
			// lblExcelVersion
			// 
			this.lblExcelVersion.AutoSize = true;
			this.lblExcelVersion.Location = new System.Drawing.Point(134, 6);
			this.lblExcelVersion.Name = "lblExcelVersion";
			this.lblExcelVersion.Size = new System.Drawing.Size(63, 13);
			this.lblExcelVersion.TabIndex = 10;
			this.lblExcelVersion.Text = "Version:";
			// 
			// chkWriteFormatted
			// 
			this.chkWriteFormatted.AutoSize = true;
			this.chkWriteFormatted.Location = new System.Drawing.Point(0, 204);
			this.chkWriteFormatted.Name = "chkWriteFormatted";
			this.chkWriteFormatted.Size = new System.Drawing.Size(84, 17);
			this.chkWriteFormatted.TabIndex = 24;
			this.chkWriteFormatted.Text = "Formatted";
			this.chkWriteFormatted.UseVisualStyleBackColor = true;
			// 
			// grpInputType
			// 
			this.grpInputType.Controls.Add(this.rbDataInMemory);
			this.grpInputType.Controls.Add(this.rbDataInFile);
			this.grpInputType.Location = new System.Drawing.Point(0, 100);
			this.grpInputType.Name = "grpInputType";
			this.grpInputType.Size = new System.Drawing.Size(180, 36);
			this.grpInputType.TabIndex = 16;
			this.grpInputType.TabStop = false;
			this.grpInputType.Text = "Input";
			// 
			// rbDataInMemory
			// 
			this.rbDataInMemory.AutoSize = true;
			this.rbDataInMemory.Location = new System.Drawing.Point(115, 15);
			this.rbDataInMemory.Name = "rbDataInMemory";
			this.rbDataInMemory.Size = new System.Drawing.Size(63, 17);
			this.rbDataInMemory.TabIndex = 18;
			this.rbDataInMemory.TabStop = true;
			this.rbDataInMemory.Text = "Formula";
			this.rbDataInMemory.UseVisualStyleBackColor = true;
			// 
			// rbDataInFile
			// 
			this.rbDataInFile.AutoSize = true;
			this.rbDataInFile.Location = new System.Drawing.Point(15, 15);
			this.rbDataInFile.Name = "rbDataInFile";
			this.rbDataInFile.Size = new System.Drawing.Size(104, 17);
			this.rbDataInFile.TabIndex = 17;
			this.rbDataInFile.TabStop = true;
			this.rbDataInFile.Text = "Formatted value";
			this.rbDataInFile.UseVisualStyleBackColor = true;
			// 
			// grpExistingData
			// 
			this.grpExistingData.Controls.Add(this.rbDontCheckData);
			this.grpExistingData.Controls.Add(this.rbOverwriteData);
			this.grpExistingData.Controls.Add(this.rbAppendData);
			this.grpExistingData.Location = new System.Drawing.Point(0, 142);
			this.grpExistingData.Name = "grpExistingData";
			this.grpExistingData.Size = new System.Drawing.Size(210, 36);
			this.grpExistingData.TabIndex = 19;
			this.grpExistingData.TabStop = false;
			this.grpExistingData.Text = "Existing data";
			// 
			// rbDontCheckData
			// 
			this.rbDontCheckData.AutoSize = true;
			this.rbDontCheckData.Location = new System.Drawing.Point(145, 15);
			this.rbDontCheckData.Name = "rbDontCheckData";
			this.rbDontCheckData.Size = new System.Drawing.Size(62, 17);
			this.rbDontCheckData.TabIndex = 22;
			this.rbDontCheckData.TabStop = true;
			this.rbDontCheckData.Text = "Clear";
			this.rbDontCheckData.UseVisualStyleBackColor = true;
			// 
			// rbOverwriteData
			// 
			this.rbOverwriteData.AutoSize = true;
			this.rbOverwriteData.Location = new System.Drawing.Point(74, 15);
			this.rbOverwriteData.Name = "rbOverwriteData";
			this.rbOverwriteData.Size = new System.Drawing.Size(69, 17);
			this.rbOverwriteData.TabIndex = 21;
			this.rbOverwriteData.TabStop = true;
			this.rbOverwriteData.Text = "Overwrite";
			this.rbOverwriteData.UseVisualStyleBackColor = true;
			// 
			// rbAppendData
			// 
			this.rbAppendData.AutoSize = true;
			this.rbAppendData.Location = new System.Drawing.Point(15, 15);
			this.rbAppendData.Name = "rbAppendData";
			this.rbAppendData.Size = new System.Drawing.Size(50, 17);
			this.rbAppendData.TabIndex = 20;
			this.rbAppendData.TabStop = true;
			this.rbAppendData.Text = "Append";
			this.rbAppendData.UseVisualStyleBackColor = true;
			// 
			// ExcelDestinationGeneralPage
			// 
			this.Controls.Add(this.grpExistingData);
			this.Controls.Add(this.grpInputType);
			this.Controls.Add(this.chkWriteFormatted);
			this.Controls.Add(this.edtStartingColumn);
			this.Controls.Add(this.edtStartingRow);
			this.Controls.Add(this.lblStartingRow);
			this.Controls.Add(this.cmbxConnections);
			this.Controls.Add(this.lblConnectionName);
			this.Controls.Add(this.btnNewConnection);
			this.Controls.Add(this.chkWriteHeaders);
			this.Controls.Add(this.cmbxExcelSheetTableView);
			this.Controls.Add(this.lblExcelSheetTableView);
			this.Controls.Add(this.cmbxExcelFileType);
			this.Controls.Add(this.lblExcelVersion);
			this.Controls.Add(this.lblStartingColumn);
			this.Controls.Add(this.lblDestinationType);
			this.Controls.Add(this.cmbxDestinationType);
			this.Controls.Add(this.lblFilenameExpression);
			this.Controls.Add(this.cmbxFileNameExpressions);
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.Name = "ExcelDestinationGeneralPage";
			this.Size = new System.Drawing.Size(348, 278);
			((System.ComponentModel.ISupportInitialize)(this.edtStartingColumn)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.edtStartingRow)).EndInit();
			this.grpInputType.ResumeLayout(false);
			this.grpInputType.PerformLayout();
			this.grpExistingData.ResumeLayout(false);
			this.grpExistingData.PerformLayout();
			this.ResumeLayout(false);
			this.PerformLayout();
		}
		#endregion

		/// <summary>
		/// Runs only while the parent form is shown, and the steps are ordered. Connections are
		/// listed before one is selected. ShowHideOptions fills the variable list before Filename
		/// is matched in it. The sheet text is set after RefreshExcelTables, which clears it. Any
		/// failure, including an unknown stored option, is shown as an error and leaves the
		/// remaining controls unloaded.
		/// </summary>
		protected override void LoadData()
		{
			if (!ParentForm.Visible)
				return;

			try
			{
				InitializeConnections();
				cmbxDestinationType.SelectedItem = DestinationType;
				ShowHideOptions(DestinationType);
				if (DestinationType == ExcelDestination.DestinationTypes.File)
					cmbxConnections.SelectedItem = Connection;
				else
					cmbxFileNameExpressions.SelectedItem = Filename;

				// A stored version of 2 selects index 1; an unset value reads as 0, giving -1,
				// which leaves no version selected.
				cmbxExcelFileType.SelectedIndex = (int)ExcelVersion - 1;
				RefreshExcelTables(DestinationType != ExcelDestination.DestinationTypes.File);
				cmbxExcelSheetTableView.Text = FilenameExpression;

				switch (InputType)
				{
					case ExcelDestination.InputTypes.FormattedValue:
						rbDataInFile.Checked = true;
						break;
					case ExcelDestination.InputTypes.Formula:
						rbDataInMemory.Checked = true;
						break;
					default:
						throw new Exception("Unknown input type.");
				}

				switch (ExistingData)
				{
					case ExcelDestination.ExistingDataTypes.Append:
						rbAppendData.Checked = true;
						break;
					case ExcelDestination.ExistingDataTypes.Overwrite:
						rbOverwriteData.Checked = true;
						break;
					case ExcelDestination.ExistingDataTypes.Clear:
						rbDontCheckData.Checked = true;
						break;
					default:
						throw new Exception("Unknown existing data option.");
				}

				// Stored values must lie within the spin boxes' range of 1 to 9999999, or setting
				// Value throws and the catch below reports it.
				edtStartingRow.Value = StartOnRow;
				edtStartingColumn.Value = StartOnCol;
				chkWriteHeaders.Checked = WriteHeaders;
				chkWriteFormatted.Checked = WriteFormatted;

				FireValidationChangedEvent();
			}
			catch (Exception ex)
			{
				DisplayErrorMessage(ex);
			}
		}

		#region Initialization
		private void InitiliazeDestinationTypesCombobox()
		{
			cmbxDestinationType.Items.Clear();
			cmbxDestinationType.DataSource = Enum.GetValues(typeof(ExcelDestination.DestinationTypes));
		}

		private void InitiliazeFilenameTypesCombobox()
		{
			cmbxExcelFileType.Items.Clear();
			cmbxExcelFileType.Items.AddRange(originalExcelVersionTypes);
		}

		/// <summary>
		/// Rebuilds the variable list with the empty and new-variable entries at indices 0 and 1,
		/// followed by variables of Object or String type. Any selection is lost, so callers
		/// reselect afterwards.
		/// </summary>
		private void VariablesCombobox_DropDown()
		{
			string[] variables = GetVariables(false, new List<TypeCode>() { TypeCode.Object, TypeCode.String });

			cmbxFileNameExpressions.Items.Clear();
			cmbxFileNameExpressions.Items.Add(Res.Common.EmptyVariable);
			cmbxFileNameExpressions.Items.Add(Res.Common.NEW_VARIABLE);
			cmbxFileNameExpressions.Items.AddRange(variables);
		}
		#endregion


		/// <summary>
		/// File shows the connection controls; any other type shows the variable and version
		/// controls instead, and Variable also reloads the variable list.
		/// </summary>
		private void ShowHideOptions(ExcelDestination.DestinationTypes destinationType)
		{
			bool fromConnection = destinationType == ExcelDestination.DestinationTypes.File;

			lblConnectionName.Visible = fromConnection;
			cmbxConnections.Visible = fromConnection;
			btnNewConnection.Visible = fromConnection;

			lblFilenameExpression.Visible = !fromConnection;
			cmbxFileNameExpressions.Visible = !fromConnection;
			lblExcelVersion.Visible = !fromConnection;
			cmbxExcelFileType.Visible = !fromConnection;

			if (destinationType == ExcelDestination.DestinationTypes.Variable)
				VariablesCombobox_DropDown();
		}

		/// <summary>
		/// Hides the page and returns whether the base save succeeded; no error text is produced
		/// here.
		/// </summary>
		protected override bool DoHidePage(out string error)
		{
			error = string.Empty;
			this.Visible = false;
			return base.SavePage();
		}

		/// <summary>
		/// Reports Error only for a Variable destination with nothing selected; otherwise the
		/// status stays NotValidated.
		/// </summary>
		protected override PageValidationStatus ValidatePageInternal(out string error)
		{
			PageValidationStatus status = PageValidationStatus.NotValidated;
			error = string.Empty;
			// A variable destination needs its variable chosen.
			if ((ExcelDestination.DestinationTypes)cmbxDestinationType.SelectedItem == ExcelDestination.DestinationTypes.Variable &&
				cmbxFileNameExpressions.SelectedIndex == -1)
			{
				error = Res.ExcelDestination.DestinationVariableNotSelected;
				return PageValidationStatus.Error;
			}
			return status;
		}

		/// <summary>
		/// Writes every control back to the component properties. DestinationType is stored first
		/// because the connection and filename steps branch on it, and Filename is cleared for any
		/// type other than Variable. On failure the page is shown again with the error and false is
		/// returned. The wait cursor is released in every case.
		/// </summary>
		private bool SavePage(object sender, EventArgs e)
		{
			bool saved = true;
			WaitCursor cur = new WaitCursor();
			try
			{
				DestinationType = (ExcelDestination.DestinationTypes)cmbxDestinationType.SelectedItem;
				if (DestinationType == ExcelDestination.DestinationTypes.File)
					Connection = cmbxConnections.Text;
				Filename = DestinationType == ExcelDestination.DestinationTypes.Variable ? cmbxFileNameExpressions.Text : string.Empty;

				// Index 0 saves as 1; with no version selected, -1 saves as 0.
				ExcelVersion = (ExcelConnectionManager.FormatTypes)(cmbxExcelFileType.SelectedIndex + 1);
				FilenameExpression = cmbxExcelSheetTableView.Text;
				StartOnRow = (int)edtStartingRow.Value;
				StartOnCol = (int)edtStartingColumn.Value;
				InputType = GetInputType();
				ExistingData = GetExistingDataType();
				WriteHeaders = chkWriteHeaders.Checked;
				WriteFormatted = chkWriteFormatted.Checked;

				IDTSInput100 input = GetInputByIndex(0);
				// Metadata is built only once, for a non-empty connection or a non-connection
				// destination and an input with no columns yet, so mappings that already exist are
				// never rebuilt here.
				if ((DestinationType != ExcelDestination.DestinationTypes.File || !string.IsNullOrEmpty(cmbxConnections.Text)) && input.InputColumnCollection.Count == 0)
					SetupMetadata(!string.IsNullOrWhiteSpace(cmbxConnections.Text));
			}
			catch (Exception ex)
			{
				saved = false;
				ShowPage();
				DisplayErrorMessage(ex);
			}
			finally
			{
				cur.Dispose();
			}
			return saved;
		}

		/// <summary>
		/// Stores a changed connection at once and reloads the sheet list from GetTables;
		/// reselecting the current connection does nothing.
		/// </summary>
		private void cmbxConnections_SelectedValueChanged(object sender, EventArgs e)
		{
			string connection = cmbxConnections.Text;
			if (connection == Connection)
				return;

			Connection = connection;
			RefreshExcelTables(false);
		}

		/// <summary>
		/// NewConnection gives null when nothing is created. Otherwise the list is refilled so the
		/// new name is present, and selecting it raises the connection handler, which stores it and
		/// loads its sheets.
		/// </summary>
		private void btnNewConnection_Click(object sender, EventArgs e)
		{
			ConnectionManager cm = NewConnection(Constants.ExcelConnNames);
			if (cm != null)
			{
				InitializeConnections();
				cmbxConnections.SelectedItem = cm.Name;
			}
		}

		/// <summary>
		/// Ignores the event when no metadata is attached or when the choice equals the stored
		/// type.
		/// </summary>
		private void cmbxDestinationType_SelectedIndexChanged(object sender, EventArgs e)
		{
			ExcelDestination.DestinationTypes cur = (ExcelDestination.DestinationTypes)cmbxDestinationType.SelectedItem;
			if (ComponentMetadata == null || cur == DestinationType)
				return;

			if (cur == ExcelDestination.DestinationTypes.File)
				cmbxFileNameExpressions.SelectedItem = null;
			else
			{
				// Clearing the connection can raise its handler, which reloads the sheets from
				// GetTables; the refresh after it replaces that list with the single new-table
				// entry.
				cmbxConnections.SelectedItem = null;
				RefreshExcelTables(true);
			}

			DestinationType = cur;

			ShowHideOptions(cur);

			FireValidationChangedEvent();
		}

		/// <summary>
		/// Selections of -1 are ignored, including those this handler sets itself, which stops
		/// re-entry. The new-variable entry prompts through IDtsVariableService. A created variable
		/// is added and selected, which re-enters here and stores its qualified name; a cancelled
		/// prompt clears the selection and Filename. The empty entry clears both as well. Any other
		/// name is stored, and validation refired, only when it differs from Filename.
		/// </summary>
		private void cmbxVariable_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (cmbxFileNameExpressions.SelectedIndex != -1)
			{
				string selected = cmbxFileNameExpressions.Text;
				if (selected == Res.Common.NEW_VARIABLE)
				{
					Variable var = (ServiceProvider.GetService(typeof(IDtsVariableService)) as IDtsVariableService).PromptAndCreateVariable(this, null, Constants.ExpressionVariable, Constants.ExpressionDescription, typeof(object));
					if (var != null)
					{
						VariablesCombobox_DropDown();
						cmbxFileNameExpressions.SelectedItem = var.QualifiedName;
					}
					else
					{
						cmbxFileNameExpressions.SelectedIndex = -1;
						Filename = string.Empty;

						FireValidationChangedEvent();
					}
					return;
				}
				else if (selected == Res.Common.EmptyVariable)
				{
					cmbxFileNameExpressions.SelectedIndex = -1;
					Filename = string.Empty;

					FireValidationChangedEvent();
					return;
				}
				else
				{
					if (Filename == selected)
						return;

					Filename = selected;
					FireValidationChangedEvent();
				}
			}
		}

		private void InitializeConnections()
		{
			cmbxConnections.Items.Clear();
			cmbxConnections.Items.AddRange(GetConnections(Constants.ExcelConnNames));
		}

		/// <summary>
		/// The sheet text is cleared along with the items, and the box is enabled only when there
		/// is something to pick, so direct input always enables it with one entry.
		/// </summary>
		private void RefreshExcelTables(bool directInput)
		{
			cmbxExcelSheetTableView.Items.Clear();
			cmbxExcelSheetTableView.Text = string.Empty;
			if (directInput)
				cmbxExcelSheetTableView.Items.AddRange(new string[] { Constants.NewTableName });
			else
				cmbxExcelSheetTableView.Items.AddRange(GetTables(null));

			cmbxExcelSheetTableView.Enabled = cmbxExcelSheetTableView.Items.Count > 0;
		}

		/// <summary>
		/// Any state other than Formula checked, including neither button checked, maps to
		/// FormattedValue.
		/// </summary>
		private ExcelDestination.InputTypes GetInputType()
		{
			return rbDataInMemory.Checked ? ExcelDestination.InputTypes.Formula : ExcelDestination.InputTypes.FormattedValue;
		}

		/// <summary>
		/// With no button checked the result falls back to Append, the same as the first case.
		/// </summary>
		private ExcelDestination.ExistingDataTypes GetExistingDataType()
		{
			if (rbAppendData.Checked)
				return ExcelDestination.ExistingDataTypes.Append;
			else if (rbOverwriteData.Checked)
				return ExcelDestination.ExistingDataTypes.Overwrite;
			else if (rbDontCheckData.Checked)
				return ExcelDestination.ExistingDataTypes.Clear;

			return ExcelDestination.ExistingDataTypes.Append;
		}
	}


}
