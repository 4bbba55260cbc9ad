/*
 * Provides the designer page for a flat-file destination component, where the user picks a
 * connection manager, optionally takes the output file name from a variable, and chooses a write
 * mode and a rule for splitting output across files. LoadData fills the connection, variable and
 * column lists, then copies the stored component properties into the controls. Change handlers
 * keep control enablement consistent and raise validation. ValidatePageInternal rejects the
 * combinations the page disallows. The save handler set in the constructor writes the controls
 * back as component properties and reruns metadata setup only when the formatted connection string
 * differs from the snapshot taken in LoadData.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Microsoft.DataTransformationServices.DataFlowUI;
using Microsoft.DataWarehouse.Controls;
using Microsoft.SqlServer.Dts.Design;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;

namespace WelreRio.SqlServer.SSIS
{
	[HelpContext("http://docs.example/ssis/flat-file-destination")]
	internal sealed class FlatFileDestinationGeneralPage : BaseDataFlowComponentPage
	{
		/// <summary>
		/// Raised by CreateButton_Click to ask the host for a new connection manager; the handler
		/// returns it in the event args, and with no subscriber GetGeneratedConnectionManager
		/// returns null.
		/// </summary>
		public delegate void GenerateFFDestinationConnectionEventHandler(object sender, GenerateFFDestinationConnectionEventArgs e);
		public GenerateFFDestinationConnectionEventHandler GenerateFFDestination;

		/// <summary>
		/// Raised when the user cancels editing a generated connection manager, so the host can
		/// remove it by ID.
		/// </summary>
		public delegate void RemoveExtraConnectionEventHandler(object sender, RemoveExtraConnectionEventArgs e);
		public RemoveExtraConnectionEventHandler RemoveExtraConnection;

		/// <summary>
		/// Names of String-typed variables only, refreshed by LoadVariablesInCombo; splitting with
		/// a file-name variable is allowed only when the selected variable is in this list.
		/// </summary>
		private string[] stringVariables = new string[0];

		private TableLayoutPanel contentLayoutPanel;
		private Panel connectionPanel;
		private Label connectionLabel;
		private ComboBox connectionComboBox;
		private Button createButton;
		private Panel typePanel;
		private CheckBox destinationTypeCheckBox;
		private Label variableLabel;
		private ComboBox variableComboBox;
		private Panel writeModePanel;
		private Label writeModeLabel;
		private ComboBox writeModeComboBox;
		private Panel splittingPanel;
		private CheckBox splittingCheckBox;
		private ComboBox splittingModeComboBox;
		private NumericUpDown linesCountNumericUpDown;
		private ComboBox columnComboBox;
		private Label defaultSizeLabel;
		/// <summary>
		/// Connection string formatted at the end of LoadData; the save handler compares against it
		/// to decide whether SetupMetadata(true) must run.
		/// </summary>
		private string p_ConnectionsSnapshot;

		#region Metadata

		/// <summary>
		/// Enum-valued settings are stored as ints on the component and cast back on read, so the
		/// enum's numeric values are what persist.
		/// </summary>
		private FlatFileDestination.DestinationTypes OutputTypeMetadata
		{
			get
			{
				return (FlatFileDestination.DestinationTypes)GetPropertyAsInt(BaseConstants.FFDestination_OutputType, 0);
			}
			set
			{
				SetProperty(BaseConstants.FFDestination_OutputType, (int)value);
			}
		}

		private string FilenameVariableMetadata
		{
			get
			{
				return GetPropertyAsString(BaseConstants.FFDestination_FilenameVariable);
			}
			set
			{
				SetProperty(BaseConstants.FFDestination_FilenameVariable, value);
			}
		}

		private FlatFileDestination.WriteModes WriteModeMetadata
		{
			get
			{
				return (FlatFileDestination.WriteModes)GetPropertyAsInt(BaseConstants.FFDestination_WriteMode, 0);
			}
			set
			{
				SetProperty(BaseConstants.FFDestination_WriteMode, (int)value);
			}
		}

		private FlatFileDestination.OutputSplitTriggerMode SplittingModeMetadata
		{
			get
			{
				return (FlatFileDestination.OutputSplitTriggerMode)GetPropertyAsInt(BaseConstants.FFDestination_SplittingMode, 0);
			}
			set
			{
				SetProperty(BaseConstants.FFDestination_SplittingMode, (int)value);
			}
		}

		private string SplittingModeValueMetadata
		{
			get
			{
				return GetPropertyAsString(BaseConstants.FFDestination_SplittingModeValue);
			}
			set
			{
				SetProperty(BaseConstants.FFDestination_SplittingModeValue, value);
			}
		}

		#endregion 

		#region Constructor

		public FlatFileDestinationGeneralPage()
		{
			InitializeComponent();

			InitializeWriteModeControls();
			InitializeSplittingModeControls();

			// Returning false makes the save fail and leaves the page's state unsaved; the wait
			// cursor is disposed in finally on every path.
			SavePageState += (sender, e) =>
			{
				bool succeeded = true;

				WaitCursor wait = new WaitCursor();
				try
				{
					// In File mode an empty name is stored, so a variable left selected in the
					// combo is not persisted.
					FilenameVariableMetadata = OutputTypeMetadata == FlatFileDestination.DestinationTypes.Variable ? variableComboBox.SelectedItem?.ToString() : string.Empty;
					// Combo items are enum names, so Enum.Parse reverses the ToString used to fill
					// them; a selected write mode is required here.
					WriteModeMetadata = (FlatFileDestination.WriteModes)Enum.Parse(typeof(FlatFileDestination.WriteModes), writeModeComboBox.SelectedItem.ToString());
					SplittingModeMetadata = GetCurrentSplittingMode();
					// The value is stored as a string. None stores empty, ColumnValueChange stores the
					// chosen column name, and MaxRows or MaxSize store the spinner as an invariant
					// integer; for example, 128 is saved as "128" in any locale.
					SplittingModeValueMetadata = SplittingModeMetadata == FlatFileDestination.OutputSplitTriggerMode.None ? string.Empty : (SplittingModeMetadata == FlatFileDestination.OutputSplitTriggerMode.ColumnValueChange ? columnComboBox.Text : ((int)linesCountNumericUpDown.Value).ToString(CultureInfo.InvariantCulture));
					// SetupMetadata(true) runs only when the connection changed, and the snapshot
					// is then updated so a second save without changes does not rerun it.
					string currentConnections = GetConnectionsString();
					if (currentConnections != p_ConnectionsSnapshot)
					{
						SetupMetadata(true);
						p_ConnectionsSnapshot = currentConnections;
					}
				}
				catch (Exception ex)
				{
					succeeded = false;
					DisplayErrorMessage(ex);
				}
				finally
				{
					wait.Dispose();
				}

				return succeeded;
			};
		}

		/// <summary>
		/// Builds four stacked 30-pixel rows: connection, file-name source, write mode and
		/// splitting. The spinner and the column combo share position (276, 5);
		/// UpdateNumericVisibility shows at most one of them.
		/// </summary>
		private void InitializeComponent()
		{
			contentLayoutPanel = new TableLayoutPanel();
			connectionPanel = new Panel();
			connectionLabel = new Label();
			connectionComboBox = new ComboBox();
			createButton = new Button();
			typePanel = new Panel();
			destinationTypeCheckBox = new CheckBox();
			variableLabel = new Label();
			variableComboBox = new ComboBox();
			writeModePanel = new Panel();
			writeModeLabel = new Label();
			writeModeComboBox = new ComboBox();
			splittingPanel = new Panel();
			splittingCheckBox = new CheckBox();
			splittingModeComboBox = new ComboBox();
			linesCountNumericUpDown = new NumericUpDown();
			columnComboBox = new ComboBox();
			defaultSizeLabel = new Label();
			contentLayoutPanel.SuspendLayout();
			connectionPanel.SuspendLayout();
			typePanel.SuspendLayout();
			writeModePanel.SuspendLayout();
			splittingPanel.SuspendLayout();
			((ISupportInitialize)linesCountNumericUpDown).BeginInit();
			SuspendLayout();

			contentLayoutPanel.ColumnCount = 1;
			contentLayoutPanel.ColumnStyles.Add(new ColumnStyle());
			contentLayoutPanel.Controls.Add(connectionPanel, 0, 0);
			contentLayoutPanel.Controls.Add(typePanel, 0, 1);
			contentLayoutPanel.Controls.Add(writeModePanel, 0, 2);
			contentLayoutPanel.Controls.Add(splittingPanel, 0, 3);
			contentLayoutPanel.Dock = DockStyle.Fill;
			contentLayoutPanel.Location = new Point(0, 0);
			contentLayoutPanel.Margin = new Padding(0);
			contentLayoutPanel.Name = "contentLayoutPanel";
			contentLayoutPanel.RowCount = 4;
			contentLayoutPanel.RowStyles.Add(new RowStyle());
			contentLayoutPanel.RowStyles.Add(new RowStyle());
			contentLayoutPanel.RowStyles.Add(new RowStyle());
			contentLayoutPanel.RowStyles.Add(new RowStyle());
			contentLayoutPanel.Size = new Size(430, 230);
			contentLayoutPanel.TabIndex = 0;

			connectionPanel.Anchor = AnchorStyles.Left | AnchorStyles.Right;
			connectionPanel.Controls.Add(connectionLabel);
			connectionPanel.Controls.Add(connectionComboBox);
			connectionPanel.Controls.Add(createButton);
			connectionPanel.Location = new Point(0, 0);
			connectionPanel.Margin = new Padding(0);
			connectionPanel.Name = "connectionPanel";
			connectionPanel.Size = new Size(430, 30);
			connectionPanel.TabIndex = 0;

			connectionLabel.AutoSize = true;
			connectionLabel.Location = new Point(0, 8);
			connectionLabel.Name = "connectionLabel";
			connectionLabel.Size = new Size(83, 13);
			connectionLabel.TabIndex = 0;
			connectionLabel.Text = "Connection:";

			connectionComboBox.Anchor = AnchorStyles.Left | AnchorStyles.Right;
			connectionComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
			connectionComboBox.FormattingEnabled = true;
			connectionComboBox.Location = new Point(88, 6);
			connectionComboBox.Name = "connectionComboBox";
			connectionComboBox.Size = new Size(265, 21);
			connectionComboBox.TabIndex = 1;
			connectionComboBox.SelectedIndexChanged += ConnectionComboBox_SelectedIndexChanged;

			createButton.Anchor = AnchorStyles.Right;
			createButton.Location = new Point(356, 5);
			createButton.Name = "createButton";
			createButton.Size = new Size(60, 17);
			createButton.TabIndex = 2;
			createButton.Text = "New...";
			createButton.UseVisualStyleBackColor = true;
			createButton.Click += CreateButton_Click;

			typePanel.Anchor = AnchorStyles.Left | AnchorStyles.Right;
			typePanel.Controls.Add(destinationTypeCheckBox);
			typePanel.Controls.Add(variableLabel);
			typePanel.Controls.Add(variableComboBox);
			typePanel.Location = new Point(0, 30);
			typePanel.Margin = new Padding(0);
			typePanel.Name = "typePanel";
			typePanel.Size = new Size(430, 30);
			typePanel.TabIndex = 1;

			destinationTypeCheckBox.Location = new Point(3, 5);
			destinationTypeCheckBox.AutoSize = true;
			destinationTypeCheckBox.Name = "destinationTypeCheckBox";
			destinationTypeCheckBox.TabIndex = 1;
			destinationTypeCheckBox.Text = "File name from variable";
			destinationTypeCheckBox.UseVisualStyleBackColor = true;
			destinationTypeCheckBox.CheckedChanged += DestinationTypeCheckBox_CheckedChanged;

			variableLabel.AutoSize = true;
			variableLabel.Location = new Point(190, 6);
			variableLabel.Name = "variableLabel";
			variableLabel.Size = new Size(48, 13);
			variableLabel.TabIndex = 2;
			variableLabel.Text = "Variable:";

			variableComboBox.Anchor = AnchorStyles.Left | AnchorStyles.Right;
			variableComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
			variableComboBox.FormattingEnabled = true;
			variableComboBox.Location = new Point(236, 4);
			variableComboBox.Name = "variableComboBox";
			variableComboBox.Size = new Size(180, 21);
			variableComboBox.TabIndex = 3;
			variableComboBox.SelectedIndexChanged += VariableComboBox_SelectedIndexChanged;

			writeModePanel.Controls.Add(writeModeLabel);
			writeModePanel.Controls.Add(writeModeComboBox);
			writeModePanel.Location = new Point(0, 60);
			writeModePanel.Margin = new Padding(0);
			writeModePanel.Name = "writeModePanel";
			writeModePanel.Size = new Size(430, 30);
			writeModePanel.TabIndex = 2;

			writeModeLabel.AutoSize = true;
			writeModeLabel.Location = new Point(0, 8);
			writeModeLabel.Name = "writeModeLabel";
			writeModeLabel.Size = new Size(65, 13);
			writeModeLabel.TabIndex = 0;
			writeModeLabel.Text = "Write mode:";

			writeModeComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
			writeModeComboBox.FormattingEnabled = true;
			writeModeComboBox.Location = new Point(88, 6);
			writeModeComboBox.Name = "writeModeComboBox";
			writeModeComboBox.Size = new Size(90, 21);
			writeModeComboBox.TabIndex = 1;
			writeModeComboBox.SelectedIndexChanged += WriteModeComboBox_SelectedIndexChanged;

			splittingPanel.Controls.Add(splittingCheckBox);
			splittingPanel.Controls.Add(splittingModeComboBox);
			splittingPanel.Controls.Add(linesCountNumericUpDown);
			splittingPanel.Controls.Add(columnComboBox);
			splittingPanel.Controls.Add(defaultSizeLabel);
			splittingPanel.Location = new Point(0, 90);
			splittingPanel.Margin = new Padding(0);
			splittingPanel.Name = "splittingPanel";
			splittingPanel.Size = new Size(430, 30);
			splittingPanel.TabIndex = 3;

			splittingCheckBox.AutoSize = true;
			splittingCheckBox.Location = new Point(0, 7);
			splittingCheckBox.Name = "splittingCheckBox";
			splittingCheckBox.Size = new Size(98, 17);
			splittingCheckBox.TabIndex = 0;
			splittingCheckBox.Text = "Split output by:";
			splittingCheckBox.UseVisualStyleBackColor = true;
			splittingCheckBox.CheckedChanged += SplittingCheckBox_CheckedChanged;

			splittingModeComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
			splittingModeComboBox.FormattingEnabled = true;
			splittingModeComboBox.Location = new Point(88, 5);
			splittingModeComboBox.Name = "splittingModeComboBox";
			splittingModeComboBox.Size = new Size(160, 21);
			splittingModeComboBox.TabIndex = 1;
			splittingModeComboBox.SelectedIndexChanged += SplittingModeComboBox_SelectedIndexChanged;

			linesCountNumericUpDown.Location = new Point(276, 5);
			linesCountNumericUpDown.Maximum = int.MaxValue;
			linesCountNumericUpDown.Minimum = 1;
			linesCountNumericUpDown.Name = "linesCountNumericUpDown";
			linesCountNumericUpDown.Size = new Size(69, 19);
			linesCountNumericUpDown.TabIndex = 2;
			linesCountNumericUpDown.TextAlign = HorizontalAlignment.Right;

			columnComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
			columnComboBox.FormattingEnabled = true;
			columnComboBox.Location = new Point(276, 5);
			columnComboBox.Name = "columnComboBox";
			columnComboBox.Size = new Size(140, 21);
			columnComboBox.TabIndex = 3;

			defaultSizeLabel.Location = new Point(345, 8);
			defaultSizeLabel.Name = "defaultSizeLabel";
			defaultSizeLabel.Size = new Size(25, 19);
			defaultSizeLabel.TabIndex = 5;
			defaultSizeLabel.Text = "MB";

			Controls.Add(contentLayoutPanel);
			Font = new Font("Tahoma", 8.25f);
			Name = "FlatFileDestinationGeneralPage";
			Size = new Size(430, 230);
			contentLayoutPanel.ResumeLayout(false);
			connectionPanel.ResumeLayout(false);
			connectionPanel.PerformLayout();
			typePanel.ResumeLayout(false);
			typePanel.PerformLayout();
			writeModePanel.ResumeLayout(false);
			writeModePanel.PerformLayout();
			((ISupportInitialize)linesCountNumericUpDown).EndInit();
			splittingPanel.ResumeLayout(false);
			splittingPanel.PerformLayout();
			ResumeLayout(false);
		}

		/// <summary>
		/// Formats the current Connection into the string used as the change-detection key on save.
		/// </summary>
		private string GetConnectionsString()
		{
			return string.Format(Runtime.Constants.Format_Connections, Connection);
		}

		private void ConnectionComboBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			string connection = connectionComboBox.Text;
			// Skips re-raising validation when the selection is set back to the already stored
			// connection, as LoadData does.
			if (connection == Connection)
			{
				return;
			}
			Connection = connection;
			FireValidationChangedEvent();
		}

		/// <summary>
		/// Asks the host for a generated connection manager and opens the connection editor on it;
		/// if the editor is cancelled, the generated connection is removed.
		/// </summary>
		private void CreateButton_Click(object sender, EventArgs e)
		{
			if (m_connectionService == null)
			{
				return;
			}
			ConnectionManager connectionManager = GetGeneratedConnectionManager();
			if (((IDtsConnectionService)m_connectionService).EditConnection(connectionManager))
			{
				// The list is reloaded so the new name exists before it is selected; selecting it
				// runs ConnectionComboBox_SelectedIndexChanged, which stores it as Connection.
				LoadConnections();
				connectionComboBox.SelectedItem = connectionManager.Name;
			}
			else
			{
				RemoveGeneratedConnection(connectionManager.ID);
			}
		}

		private ConnectionManager GetGeneratedConnectionManager()
		{
			if (GenerateFFDestination == null)
			{
				return null;
			}
			GenerateFFDestinationConnectionEventArgs e = new GenerateFFDestinationConnectionEventArgs();
			GenerateFFDestination(this, e);
			return e.ConnectionManager;
		}

		private void RemoveGeneratedConnection(string connectionId)
		{
			if (RemoveExtraConnection == null)
			{
				return;
			}
			RemoveExtraConnectionEventArgs removeConnectionManagerEventArgs = new RemoveExtraConnectionEventArgs();
			removeConnectionManagerEventArgs.ConnectionManagerID = connectionId;
			RemoveExtraConnection(this, removeConnectionManagerEventArgs);
		}

		/// <summary>
		/// Writes the output type immediately, so UpdateUI and UpdateSplittingUI read the new mode.
		/// Variable mode forces Overwrite because UpdateUI hides the write-mode row in that mode.
		/// </summary>
		private void DestinationTypeCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			OutputTypeMetadata = destinationTypeCheckBox.Checked ? FlatFileDestination.DestinationTypes.Variable : FlatFileDestination.DestinationTypes.File;
			if (destinationTypeCheckBox.Checked)
			{
				writeModeComboBox.SelectedItem = FlatFileDestination.WriteModes.Overwrite.ToString();
			}
			UpdateUI();
			UpdateSplittingUI();
			FireValidationChangedEvent();
		}

		/// <summary>
		/// Handles two pseudo entries. One prompts for and creates a variable, then selects it. The
		/// other clears the selection. Setting SelectedIndex to -1 re-enters this handler, which
		/// returns at the first check, while selecting the new variable re-enters it and runs the
		/// full path.
		/// </summary>
		private void VariableComboBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (((ComboBox)sender).SelectedIndex == -1)
			{
				return;
			}
			string variableName = ((ComboBox)sender).SelectedItem.ToString();
			if (variableName == Res.Common.NEW_VARIABLE)
			{
				Variable variable = ((IDtsVariableService)ServiceProvider.GetService(typeof(IDtsVariableService))).PromptAndCreateVariable(this, null, "MSDN", "User::", typeof(object));
				if (variable != null)
				{
					LoadVariablesInCombo();
					variableComboBox.SelectedItem = variable.QualifiedName;
				}
				else
				{
					variableComboBox.SelectedIndex = -1;
				}
			}
			else if (variableName == Res.Common.EmptyVariable)
			{
				variableComboBox.SelectedIndex = -1;
			}

			// Stores null when nothing is selected, which ValidatePageInternal reports as a
			// missing variable in Variable mode.
			FilenameVariableMetadata = variableComboBox.SelectedItem?.ToString();
			// A variable that is not String-typed cannot drive splitting, so splitting is turned
			// off.
			if (OutputTypeMetadata == FlatFileDestination.DestinationTypes.Variable && Array.IndexOf(stringVariables, variableComboBox.Text) < 0)
			{
				splittingCheckBox.Checked = false;
			}
			UpdateSplittingUI();
			FireValidationChangedEvent();
		}

		/// <summary>
		/// In File mode the variable selection is cleared, so UpdateSplittingUI sees no variable
		/// text.
		/// </summary>
		private void UpdateUI()
		{
			bool fileVariable = OutputTypeMetadata == FlatFileDestination.DestinationTypes.Variable;
			variableLabel.Enabled = fileVariable;
			variableComboBox.Enabled = fileVariable;
			writeModePanel.Visible = !fileVariable;
			if (!fileVariable)
			{
				variableComboBox.SelectedIndex = -1;
			}
		}

		private void LoadConnections()
		{
			connectionComboBox.Items.Clear();
			connectionComboBox.Items.AddRange(GetConnections(BaseConstants.Connection_FlatFile));
		}

		/// <summary>
		/// The combo lists Object and String variables after the two pseudo entries at indexes 0
		/// and 1, while stringVariables keeps only the String ones.
		/// </summary>
		private void LoadVariablesInCombo()
		{
			string[] variables = GetVariables(false, new List<TypeCode>() { TypeCode.Object, TypeCode.String });
			stringVariables = GetVariables(false, new List<TypeCode>() { TypeCode.String });

			variableComboBox.Items.Clear();
			variableComboBox.Items.Add(Res.Common.EmptyVariable);
			variableComboBox.Items.Add(Res.Common.NEW_VARIABLE);
			variableComboBox.Items.AddRange(variables);
		}

		private void InitializeWriteModeControls()
		{
			writeModeComboBox.Items.Clear();
			writeModeComboBox.Items.Add(FlatFileDestination.WriteModes.Overwrite.ToString());
			writeModeComboBox.Items.Add(FlatFileDestination.WriteModes.Append.ToString());
		}

		/// <summary>
		/// Skip(1) drops the first enum entry, so combo index i stands for enum value i + 1, the
		/// mapping used by GetCurrentSplittingMode and LoadData.
		/// </summary>
		private void InitializeSplittingModeControls()
		{
			splittingModeComboBox.DisplayMember = "Description";
			splittingModeComboBox.ValueMember = "Type";
			splittingModeComboBox.DataSource = ((System.Collections.IEnumerable)Utils.GetEnumsWithDescriptionNames(typeof(FlatFileDestination.OutputSplitTriggerMode))).Cast<object>().Skip(1).ToList();
		}

		/// <summary>
		/// Lists the virtual input columns of the first input, whose names become the
		/// split-by-column choices.
		/// </summary>
		private void LoadColumnNames()
		{
			columnComboBox.Items.Clear();

			IDTSInput100 input = GetInputByIndex(0);
			// A missing or unattached input leaves the column list empty, so ColumnValueChange cannot pass
			// validation.
			if (input == null || !input.IsAttached)
			{
				return;
			}

			foreach (IDTSVirtualInputColumn100 inputColumn in input.GetVirtualInput().VirtualInputColumnCollection)
			{
				columnComboBox.Items.Add(inputColumn.Name);
			}
		}

		#endregion

		#region Validation

		/// <summary>
		/// Checks run in order and the first failure is reported. The splitting checks apply only
		/// while splitting is checked.
		/// </summary>
		protected override PageValidationStatus ValidatePageInternal(out string message)
		{
			message = string.Empty;

			if (string.IsNullOrEmpty(connectionComboBox.Text))
			{
				message = Res.Common.ConnectionNotSpecified;
				return PageValidationStatus.Error;
			}

			if (OutputTypeMetadata == FlatFileDestination.DestinationTypes.Variable && string.IsNullOrEmpty(FilenameVariableMetadata))
			{
				message = Res.FlatFileDestination.DestinationVariableNotSelected;
				return PageValidationStatus.Error;
			}

			if (splittingCheckBox.Checked == true)
			{
				// Splitting with Append is rejected; this parse needs a write mode to be selected.
				if ((FlatFileDestination.WriteModes)Enum.Parse(typeof(FlatFileDestination.WriteModes), writeModeComboBox.SelectedItem.ToString()) == FlatFileDestination.WriteModes.Append)
				{
					message = Res.FlatFileDestination.FileSplittingNotSupportedWithAppend;
					return PageValidationStatus.Error;
				}

				if (OutputTypeMetadata == FlatFileDestination.DestinationTypes.Variable && Array.IndexOf(stringVariables, variableComboBox.Text) < 0)
				{
					message = Res.FlatFileDestination.FileSplittingSupportedWithStringVariableOnly;
					return PageValidationStatus.Error;
				}

				if (GetCurrentSplittingMode() == FlatFileDestination.OutputSplitTriggerMode.ColumnValueChange && columnComboBox.SelectedIndex < 0)
				{
					message = Res.FlatFileDestination.OutputSplitColumnNotSelected;
					return PageValidationStatus.Error;
				}
			}

			return PageValidationStatus.Success;
		}
		#endregion

		#region Methods

		/// <summary>
		/// Lists are filled before items are selected so the selections can match. Setting the
		/// checkbox and combos fires their handlers, which update enablement as each value arrives.
		/// </summary>
		protected override void LoadData()
		{
			try
			{
				LoadConnections();
				LoadVariablesInCombo();

				connectionComboBox.SelectedItem = Connection;

				destinationTypeCheckBox.Checked = OutputTypeMetadata == FlatFileDestination.DestinationTypes.Variable;
				variableComboBox.SelectedItem = FilenameVariableMetadata;
				writeModeComboBox.SelectedItem = WriteModeMetadata.ToString();

				var splittingMode = SplittingModeMetadata;
				splittingCheckBox.Checked = splittingMode != FlatFileDestination.OutputSplitTriggerMode.None;
				// Reverses the index offset, so a stored mode of 2 selects index 1, and None
				// selects index 0 while the checkbox stays unchecked.
				splittingModeComboBox.SelectedIndex = splittingMode == FlatFileDestination.OutputSplitTriggerMode.None ? 0 : (int)splittingMode - 1;
				// Selecting the mode index above runs SplittingModeComboBox_SelectedIndexChanged,
				// which resets the spinner to its default or clears the column. The stored value
				// is applied after that so it is not overwritten.
				LoadColumnNames();
				if (splittingMode == FlatFileDestination.OutputSplitTriggerMode.ColumnValueChange)
				{
					columnComboBox.SelectedItem = SplittingModeValueMetadata;
				}
				else
				{
					int value;
					if (int.TryParse(SplittingModeValueMetadata, NumberStyles.Integer, CultureInfo.InvariantCulture, out value))
					{
						// Clamps to the spinner range: a stored "0" becomes 1. A value that does
						// not parse leaves the spinner as it is.
						linesCountNumericUpDown.Value = Math.Max(linesCountNumericUpDown.Minimum, Math.Min(linesCountNumericUpDown.Maximum, value));
					}
				}

				UpdateUI();
				UpdateSplittingUI();

				// Taken after all selections so that only later connection changes cause metadata
				// setup on save.
				p_ConnectionsSnapshot = GetConnectionsString();

				FireValidationChangedEvent();
			}
			catch (Exception ex)
			{
				DisplayErrorMessage(ex);
			}
		}

		/// <summary>
		/// Hides the page and saves it; the message is always empty and the result is whatever
		/// SavePage returns.
		/// </summary>
		protected override bool DoHidePage(out string message)
		{
			message = String.Empty;
			Visible = false;
			return SavePage();
		}

		#endregion

		#region Splitting

		private void SplittingCheckBox_CheckedChanged(object sender, EventArgs e)
		{
			UpdateSplittingUI();
			FireValidationChangedEvent();
		}

		private void SplittingModeComboBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			if (splittingModeComboBox.SelectedIndex < 0)
			{
				return;
			}

			var splittingMode = GetCurrentSplittingMode();
			switch (splittingMode)
			{
				case FlatFileDestination.OutputSplitTriggerMode.MaxRows:
					// Default of 5000 rows per file when MaxRows is picked.
					linesCountNumericUpDown.Value = 5000;
					break;

				case FlatFileDestination.OutputSplitTriggerMode.MaxSize:
					// For MaxSize, the spinner is shown next to the MB label, so 128 means 128 MB.
					linesCountNumericUpDown.Value = 128;
					break;

				case FlatFileDestination.OutputSplitTriggerMode.ColumnValueChange:
					// Columns are reloaded so the list reflects the current input, and the
					// selection is cleared so the user must choose and validation flags it until
					// then.
					LoadColumnNames();
					columnComboBox.SelectedIndex = -1;
					break;
			}
			UpdateNumericVisibility();
			FireValidationChangedEvent();
		}

		/// <summary>
		/// Maps the combo index to the enum with the offset of one, so index 1 gives value 2. An
		/// unchecked box or no selection gives None.
		/// </summary>
		private FlatFileDestination.OutputSplitTriggerMode GetCurrentSplittingMode()
		{
			if (splittingCheckBox.Checked && splittingModeComboBox.SelectedIndex >= 0)
			{
				return (FlatFileDestination.OutputSplitTriggerMode)(splittingModeComboBox.SelectedIndex + 1);
			}
			else
			{
				return FlatFileDestination.OutputSplitTriggerMode.None;
			}
		}

		private void UpdateSplittingUI()
		{
			// Falls back to the stored write mode while no write mode is selected, such as early
			// in LoadData.
			var writeMode = writeModeComboBox.SelectedIndex < 0 ? WriteModeMetadata : (FlatFileDestination.WriteModes)Enum.Parse(typeof(FlatFileDestination.WriteModes), writeModeComboBox.SelectedItem.ToString());
			var splittingSupportedForFile = (OutputTypeMetadata == FlatFileDestination.DestinationTypes.File || Array.IndexOf(stringVariables, variableComboBox.Text) >= 0);
			bool enabled = writeMode == FlatFileDestination.WriteModes.Overwrite && splittingSupportedForFile;
			// Unchecking fires SplittingCheckBox_CheckedChanged, which calls back into this method
			// once. That inner call sees the box unchecked and changes nothing further.
			if (!enabled)
			{
				splittingCheckBox.Checked = false;
			}

			splittingCheckBox.Enabled = enabled;
			bool enableExtraControls = enabled && splittingCheckBox.Checked;

			splittingModeComboBox.Enabled = enableExtraControls;
			linesCountNumericUpDown.Enabled = enableExtraControls;
			columnComboBox.Enabled = enableExtraControls;
			defaultSizeLabel.Enabled = enableExtraControls;

			UpdateNumericVisibility();
		}

		/// <summary>
		/// The MB label appears only for MaxSize, the spinner for MaxRows or MaxSize, and the
		/// column combo for ColumnValueChange. None hides all three.
		/// </summary>
		private void UpdateNumericVisibility()
		{
			var splittingMode = GetCurrentSplittingMode();
			defaultSizeLabel.Visible = splittingMode == FlatFileDestination.OutputSplitTriggerMode.MaxSize;
			linesCountNumericUpDown.Visible = splittingMode == FlatFileDestination.OutputSplitTriggerMode.MaxRows || splittingMode == FlatFileDestination.OutputSplitTriggerMode.MaxSize;
			columnComboBox.Visible = splittingMode == FlatFileDestination.OutputSplitTriggerMode.ColumnValueChange;
		}

		private void WriteModeComboBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			// Ignores the deselection event that fires while items are cleared or reset.
			if (writeModeComboBox.SelectedIndex < 0)
			{
				return;
			}

			UpdateSplittingUI();
			FireValidationChangedEvent();
		}

		#endregion
	}
}
