/*
 * Dialog that edits a table-difference component's settings through one configuration object built
 * from the component. The constructor wraps the component in that object, binds four grids to its
 * lists and fills the option controls from its values. Grid edits write straight into the
 * configuration. When the flow list or the column roles change, the output list is rebuilt and the
 * output picker is refilled. OK copies the option controls back, validates the configuration and
 * saves it. If any of those steps throws, the dialog stays open.
 */
using System;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.DataTransformationServices.Design;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;

namespace WelreRio.SqlServer.SSIS
{
	[Microsoft.SqlServer.Dts.Design.HelpContextAttribute("http://www.vendor.example/ssis/table-difference")]
	internal class TableDifferenceForm : BaseForm
	{
		/// <summary>
		/// The one configuration object that every grid and control edits. Grid edits reach it
		/// through the binding sources as they happen, but nothing is persisted until Save runs in
		/// the OK handler.
		/// </summary>
		private TableDifference.Configuration Config;

		public TableDifferenceForm(DtsComponentUI componentUI) :
			base(Res.TableDifference.Icon, Res.TableDifference.TabInputDesc)
		{
			InitializeComponent();

			Config = new TableDifference.Configuration(componentUI.ComponentObject, true);

			// The order matters. The picker refill selects the first flow and builds its column
			// grid, which must come after the flows list is bound. The option controls are filled
			// last from the stored values.
			PrepareGridViewOutputColumnTypes();
			PrepareGridViewOutputFlows();
			RefreshComboBoxOutputFlowSelect();
			PrepareGridViewWarnings();
			PrepareMiscOptions();
		}

		void buttonOk_Click(object sender, EventArgs e)
		{
			// OK already carries DialogResult.OK, so the form closes after this handler unless the
			// catch resets it.
			try
			{
				// pass back info via configuration
				Config.StringCompareCultureId = Convert.ToInt32(textBoxStringCompareCultureId.Text);
				Config.StringCompareIgnoreCase = checkBoxStringCompareIgnoreCase.Checked;
				Config.StringCompareIgnoreKana = checkBoxStringCompareIgnoreKana.Checked;
				Config.StringCompareIgnoreWidth = checkBoxStringCompareIgnoreWidth.Checked;
				Config.StringCompareIgnoreNonSpace = checkBoxStringCompareIgnoreNonSpace.Checked;
				Config.StringCompareIgnoreSymbols = checkBoxStringCompareIgnoreSymbols.Checked;
				Config.StringCompareSort = checkBoxStringCompareSort.Checked;
				Config.EnableLogOutput = checkBoxEnableLogOutput.Checked;

				// Validation runs before Save, so a configuration that fails the check is never
				// written.
				Config.CheckConfiguration();

				Config.Save();

			}
			catch (Exception ex)
			{
				UtilsUI.ShowException(ex);
				// Setting DialogResult to None cancels the close that the OK button would trigger,
				// so the user can correct the input.
				DialogResult = DialogResult.None;
			}
		}

		void buttonCancel_Click(object sender, EventArgs e)
		{
			Close();
		}

		private void dataGridViewOutputColumnTypes_CellEndEdit(object sender, DataGridViewCellEventArgs e)
		{
			// Column 1 is the role combo. A row is either a sort key with a key order or a non-key
			// with an update id, never both. Changing the role zeroes the value that no longer
			// applies: SortKey clears Upd.ID (column 3), any other role clears KeyOrder (column
			// 2).
			if (e.ColumnIndex == 1 && e.RowIndex >= 0)
			{
				DataGridViewRow row = dataGridViewOutputColumnTypes.Rows[e.RowIndex];
				TableDifference.Configuration.CheckOptionType type = (TableDifference.Configuration.CheckOptionType)row.Cells[1].Value;

				if (type == TableDifference.Configuration.CheckOptionType.SortKey)
				{
					row.Cells[3].Value = 0;
				}
				else
				{
					row.Cells[2].Value = 0;
				}
			}
		}

		/// <summary>
		/// Locks the cell on entry so only the value matching the row's role can be typed: KeyOrder
		/// only for SortKey rows, Upd.ID only for the rest. It reads the role with a direct cast,
		/// so the role cell must hold a CheckOptionType value.
		/// </summary>
		private void dataGridViewOutputColumnTypes_CellEnter(object sender, DataGridViewCellEventArgs e)
		{
			DataGridViewRow row = dataGridViewOutputColumnTypes.Rows[e.RowIndex];

			switch (e.ColumnIndex)
			{
				case 2:
					TableDifference.Configuration.CheckOptionType checkOptionKeyOrder = (TableDifference.Configuration.CheckOptionType)row.Cells[1].Value;

					if (checkOptionKeyOrder == TableDifference.Configuration.CheckOptionType.SortKey)
					{
						row.Cells[2].ReadOnly = false;
					}
					else
					{
						row.Cells[2].ReadOnly = true;
					}
					break;

				case 3:
					TableDifference.Configuration.CheckOptionType checkOptionUpdateID = (TableDifference.Configuration.CheckOptionType)row.Cells[1].Value;

					if (checkOptionUpdateID == TableDifference.Configuration.CheckOptionType.SortKey)
					{
						row.Cells[3].ReadOnly = true;
					}
					else
					{
						row.Cells[3].ReadOnly = false;
					}
					break;
			}
		}

		/// <summary>
		/// Loads the option controls from the configuration. It mirrors the copy-back in the OK
		/// handler field for field, so a new option needs a line in both places.
		/// </summary>
		void PrepareMiscOptions()
		{
			textBoxStringCompareCultureId.Text = Config.StringCompareCultureId.ToString();
			checkBoxStringCompareIgnoreCase.Checked = Config.StringCompareIgnoreCase;
			checkBoxStringCompareIgnoreKana.Checked = Config.StringCompareIgnoreKana;
			checkBoxStringCompareIgnoreWidth.Checked = Config.StringCompareIgnoreWidth;
			checkBoxStringCompareIgnoreNonSpace.Checked = Config.StringCompareIgnoreNonSpace;
			checkBoxStringCompareIgnoreSymbols.Checked = Config.StringCompareIgnoreSymbols;
			checkBoxStringCompareSort.Checked = Config.StringCompareSort;
			checkBoxEnableLogOutput.Checked = Config.EnableLogOutput;
		}

		/// <summary>
		/// Columns are built by hand with auto-generation off, so only these four properties show.
		/// Upd is read-only here; update ids are edited on the input grid.
		/// </summary>
		void PrepareGridViewOutputFlows()
		{
			bindingSourceOutputFlows.DataSource = Config.OutputFlows;

			dataGridViewOutputFlows.AutoGenerateColumns = false;
			dataGridViewOutputFlows.DataSource = bindingSourceOutputFlows;

			dataGridViewOutputFlows.Columns.Clear();

			DataGridViewCheckBoxColumn c1 = new DataGridViewCheckBoxColumn();
			c1.HeaderText = "Sel";
			c1.DataPropertyName = "Selected";
			c1.FillWeight = 10;
			c1.ReadOnly = false;
			c1.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
			dataGridViewOutputFlows.Columns.Add(c1);

			DataGridViewTextBoxColumn c2 = new DataGridViewTextBoxColumn();
			c2.HeaderText = "Output Name";
			c2.DataPropertyName = "Name";
			c2.FillWeight = 22;
			c2.ReadOnly = false;
			c2.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
			dataGridViewOutputFlows.Columns.Add(c2);

			DataGridViewTextBoxColumn c3 = new DataGridViewTextBoxColumn();
			c3.HeaderText = "Description";
			c3.DataPropertyName = "Description";
			c3.FillWeight = 50;
			c3.ReadOnly = false;
			c3.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
			dataGridViewOutputFlows.Columns.Add(c3);

			DataGridViewTextBoxColumn c4 = new DataGridViewTextBoxColumn();
			c4.HeaderText = "Upd";
			c4.DataPropertyName = "UpdateID";
			c4.FillWeight = 8;
			c4.ReadOnly = true;
			c4.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
			dataGridViewOutputFlows.Columns.Add(c4);
		}

		/// <summary>
		/// Column positions 0 to 3 are relied on by the CellEndEdit and CellEnter handlers, so
		/// reordering these columns breaks the role rules there. The role column stores the Value
		/// member of each CheckOptions entry in CheckOption and shows its Name.
		/// </summary>
		void PrepareGridViewOutputColumnTypes()
		{
			bindingSourceOutputColumnTypes.DataSource = Config.OutputColumnTypes;

			dataGridViewOutputColumnTypes.AutoGenerateColumns = false;
			dataGridViewOutputColumnTypes.DataSource = bindingSourceOutputColumnTypes;

			dataGridViewOutputColumnTypes.Columns.Clear();

			DataGridViewTextBoxColumn c1 = new DataGridViewTextBoxColumn();
			c1.HeaderText = "Column";
			c1.DataPropertyName = "Name";
			c1.FillWeight = 50;
			c1.ReadOnly = true;
			c1.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
			dataGridViewOutputColumnTypes.Columns.Add(c1);

			DataGridViewComboBoxColumn c2 = new DataGridViewComboBoxColumn();
			c2.HeaderText = "Check";
			c2.DataPropertyName = "CheckOption";
			c2.DataSource = TableDifference.Configuration.CheckOptions;
			c2.DisplayMember = "Name";
			c2.ValueMember = "Value";
			c2.FillWeight = 20;
			c2.DisplayStyle = DataGridViewComboBoxDisplayStyle.Nothing;
			c2.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
			dataGridViewOutputColumnTypes.Columns.Add(c2);

			DataGridViewTextBoxColumn c3 = new DataGridViewTextBoxColumn();
			c3.HeaderText = "KeyOrder";
			c3.DataPropertyName = "KeyOrder";
			c3.FillWeight = 15;
			c3.ReadOnly = false;
			c3.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
			dataGridViewOutputColumnTypes.Columns.Add(c3);

			DataGridViewTextBoxColumn c4 = new DataGridViewTextBoxColumn();
			c4.HeaderText = "Upd.ID";
			c4.DataPropertyName = "UpdateID";
			c4.FillWeight = 15;
			c4.ReadOnly = false;
			c4.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
			dataGridViewOutputColumnTypes.Columns.Add(c4);
		}

		/// <summary>
		/// Refills the picker from the current flow list and then selects the first flow and shows
		/// its columns. This runs after every flow or column-role change, so any earlier selection
		/// is reset to the first flow. With no flows, nothing is selected and the column grid keeps
		/// its previous binding.
		/// </summary>
		void RefreshComboBoxOutputFlowSelect()
		{
			comboBoxOutputFlowSelect.Items.Clear();

			foreach (TableDifference.Configuration.OutputFlow outputFlow in Config.OutputFlows)
			{
				comboBoxOutputFlowSelect.Items.Add(outputFlow);
			}

			if (Config.OutputFlows.Count > 0)
			{
				comboBoxOutputFlowSelect.SelectedItem = Config.OutputFlows[0];
				RefreshOutputFlowColumns(Config.OutputFlows[0]);
			}
		}

		private void comboBoxOutputFlowSelect_SelectionChangeCommitted(object sender, EventArgs e)
		{
			RefreshOutputFlowColumns((TableDifference.Configuration.OutputFlow)comboBoxOutputFlowSelect.SelectedItem);
		}

		/// <summary>
		/// Rebinds the column grid to the chosen flow's column list and rebuilds its three columns
		/// each time. It then syncs the header check box so it matches the new flow.
		/// </summary>
		void RefreshOutputFlowColumns(TableDifference.Configuration.OutputFlow selectedOutputFlow)
		{
			bindingSourceOutputFlowColumns.DataSource = selectedOutputFlow.Columns;

			dataGridViewOutputFlowColumns.AutoGenerateColumns = false;
			dataGridViewOutputFlowColumns.DataSource = bindingSourceOutputFlowColumns;

			dataGridViewOutputFlowColumns.Columns.Clear();

			DataGridViewCheckBoxColumn c1 = new DataGridViewCheckBoxColumn();
			c1.HeaderText = string.Empty;
			c1.DataPropertyName = "Selected";
			c1.FillWeight = 10;
			c1.ReadOnly = false;
			c1.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
			dataGridViewOutputFlowColumns.Columns.Add(c1);

			DataGridViewTextBoxColumn c2 = new DataGridViewTextBoxColumn();
			c2.HeaderText = "Output Column Name";
			c2.DataPropertyName = "Name";
			c2.FillWeight = 40;
			c2.ReadOnly = false;
			c2.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
			dataGridViewOutputFlowColumns.Columns.Add(c2);

			DataGridViewTextBoxColumn c3 = new DataGridViewTextBoxColumn();
			c3.HeaderText = "Input Column Name";
			c3.DataPropertyName = "OriginalName";
			c3.FillWeight = 40;
			c3.ReadOnly = true;
			c3.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
			dataGridViewOutputFlowColumns.Columns.Add(c3);

			_UpdateAllColumnsCheckbox();
		}

		void PrepareGridViewWarnings()
		{
			bindingSourceWarnings.DataSource = Config.Warnings;

			dataGridViewWarnings.AutoGenerateColumns = false;
			dataGridViewWarnings.DataSource = bindingSourceWarnings;

			dataGridViewWarnings.Columns.Clear();

			DataGridViewTextBoxColumn c1 = new DataGridViewTextBoxColumn();
			c1.HeaderText = "Warning";
			c1.DataPropertyName = "Description";
			c1.FillWeight = 100f;
			c1.ReadOnly = true;
			c1.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
			dataGridViewWarnings.Columns.Add(c1);
		}

		/// <summary>
		/// Any edit to a flow row rebuilds the output list in the configuration and refills the
		/// picker so it shows the change.
		/// </summary>
		private void bindingSourceOutputFlows_CurrentItemChanged(object sender, EventArgs e)
		{
			Config.RefreshOutputList();
			RefreshComboBoxOutputFlowSelect();
		}

		private void bindingSourceOutputColumnTypes_CurrentItemChanged(object sender, EventArgs e)
		{
			// A role change can alter the flows, so the flows grid is redrawn before the output
			// list is rebuilt and the picker refilled.
			dataGridViewOutputFlows.Refresh();
			Config.RefreshOutputList();
			RefreshComboBoxOutputFlowSelect();
		}

		private void linkLabelNorleVioEu_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
		{
			try
			{
				// Opens the label's own text through the shell. Any failure to start it is
				// reported instead of thrown.
				System.Diagnostics.Process.Start(linkLabelNorleVioEu.Text);
			}
			catch (Exception ex)
			{
				UtilsUI.ShowException(ex);
			}
		}

		private void btnHelp_Click(object sender, EventArgs e)
		{
			UtilsUI.ShowHelp(this, new UtilsUI.ShowF1HelpErrorHandler(UtilsUI.ShowException));
		}

		/// <summary>
		/// TabPageIndex is the page's position in the tab collection, not its TabIndex property.
		/// Position 3 is Miscellaneous and 4 is Warnings, even though their TabIndex values are
		/// swapped.
		/// </summary>
		private void tabControl_Selected(object sender, TabControlEventArgs e)
		{
			string desc = string.Empty;

			switch (e.TabPageIndex)
			{
				case 0:
					desc = Res.TableDifference.TabInputDesc;
					break;

				case 1:
					desc = Res.TableDifference.TabOutputsDesc;
					break;

				case 2:
					desc = Res.TableDifference.TabOutColumnsDesc;
					break;

				case 3:
					desc = Res.TableDifference.TabMiscDesc;
					break;

				case 4:
					desc = Res.TableDifference.TabWarnDesc;
					break;

			}

			// The description label is found by the names topBox and labelDesc, so renaming either
			// control breaks this lookup at run time.
			Controls["topBox"].Controls["labelDesc"].Text = desc;
		}

		/// <summary>
		/// Sets the header check box from the column rows: none selected gives Unchecked, all
		/// selected gives Checked, any mix gives Indeterminate. The count stops at the first
		/// unselected row after a selected one, because a gap already rules out "all". For example,
		/// rows [true, false, true] stop with a count of 1, which is not equal to 3, so the result
		/// is Indeterminate. Rows [false, false] leave a count of 0, which gives Unchecked.
		/// </summary>
		void _UpdateAllColumnsCheckbox()
		{
			int selectedCount = 0;

			foreach (DataGridViewRow row in dataGridViewOutputFlowColumns.Rows)
			{
				bool selected = (bool)row.Cells[0].Value;
				if (selected)
				{
					selectedCount++;
				}
				else
				{
					if (selectedCount > 0)
						break; // no need to check further
				}
			}

			if (selectedCount == 0)
			{
				checkBoxSelectAllColumns.CheckState = CheckState.Unchecked;
			}
			else if (selectedCount == dataGridViewOutputFlowColumns.Rows.Count)
			{
				checkBoxSelectAllColumns.CheckState = CheckState.Checked;
			}
			else
			{
				checkBoxSelectAllColumns.CheckState = CheckState.Indeterminate;
			}
		}

		private void checkBoxSelectAllColumns_Click(object sender, EventArgs e)
		{
			// Any state other than Checked after the click clears every row.
			bool selected = (checkBoxSelectAllColumns.CheckState == CheckState.Checked);

			foreach (DataGridViewRow row in dataGridViewOutputFlowColumns.Rows)
			{
				row.Cells[0].Value = selected;
			}
		}

		/// <summary>
		/// A check box cell's new value stays pending until the edit is committed. Committing here
		/// makes the row value current right away, so the header state is recomputed on each click
		/// instead of after the cell loses focus.
		/// </summary>
		private void dataGridViewOutputFlowColumns_CurrentCellDirtyStateChanged(object sender, EventArgs e)
		{
			// https://msdn.microsoft.com/en-us/library/7sz2df14.aspx

			if (dataGridViewOutputFlowColumns.CurrentCell.ColumnIndex == 0)
			{
				dataGridViewOutputFlowColumns.CommitEdit(DataGridViewDataErrorContexts.Commit | DataGridViewDataErrorContexts.Parsing);

				_UpdateAllColumnsCheckbox();
			}
		}

		#region Special designer generated code

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			// Disposing the components container also releases the tool tip and binding sources
			// created with it.
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#endregion

		#region Designer generated code
		/// <summary>
		/// This method is required.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle3 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle5 = new System.Windows.Forms.DataGridViewCellStyle();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle7 = new System.Windows.Forms.DataGridViewCellStyle();
			this.buttonOk = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.dataSetEditor = new System.Data.DataSet();
			this.dataTableKeys = new System.Data.DataTable();
			this.dataColumn1 = new System.Data.DataColumn();
			this.dataColumn2 = new System.Data.DataColumn();
			this.dataColumn3 = new System.Data.DataColumn();
			this.dataColumn5 = new System.Data.DataColumn();
			this.dataTableCheckOptions = new System.Data.DataTable();
			this.dataColumn6 = new System.Data.DataColumn();
			this.dataColumn7 = new System.Data.DataColumn();
			this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
			this.comboBoxOutputFlowSelect = new System.Windows.Forms.ComboBox();
			this.textBoxStringCompareCultureId = new System.Windows.Forms.TextBox();
			this.checkBoxStringCompareIgnoreCase = new System.Windows.Forms.CheckBox();
			this.checkBoxEnableLogOutput = new System.Windows.Forms.CheckBox();
			this.checkBoxStringCompareIgnoreKana = new System.Windows.Forms.CheckBox();
			this.checkBoxStringCompareIgnoreWidth = new System.Windows.Forms.CheckBox();
			this.checkBoxStringCompareIgnoreNonSpace = new System.Windows.Forms.CheckBox();
			this.checkBoxStringCompareIgnoreSymbols = new System.Windows.Forms.CheckBox();
			this.checkBoxStringCompareSort = new System.Windows.Forms.CheckBox();
			this.checkBoxSelectAllColumns = new System.Windows.Forms.CheckBox();
			this.linkLabelNorleVioEu = new System.Windows.Forms.LinkLabel();
			this.tabControl = new System.Windows.Forms.TabControl();
			this.tabPageInput = new System.Windows.Forms.TabPage();
			this.dataGridViewOutputColumnTypes = new System.Windows.Forms.DataGridView();
			this.tabPageOutputs = new System.Windows.Forms.TabPage();
			this.dataGridViewOutputFlows = new System.Windows.Forms.DataGridView();
			this.tabPageOutputDetails = new System.Windows.Forms.TabPage();
			this.dataGridViewOutputFlowColumns = new System.Windows.Forms.DataGridView();
			this.label1 = new System.Windows.Forms.Label();
			this.tabPageMisc = new System.Windows.Forms.TabPage();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.groupBoxStringComparisons = new System.Windows.Forms.GroupBox();
			this.label2 = new System.Windows.Forms.Label();
			this.tabPageWarnings = new System.Windows.Forms.TabPage();
			this.dataGridViewWarnings = new System.Windows.Forms.DataGridView();
			this.bindingSourceOutputColumnTypes = new System.Windows.Forms.BindingSource(this.components);
			this.bindingSourceOutputFlowColumns = new System.Windows.Forms.BindingSource(this.components);
			this.bindingSourceOutputFlows = new System.Windows.Forms.BindingSource(this.components);
			this.bindingSourceWarnings = new System.Windows.Forms.BindingSource(this.components);
			this.label3 = new System.Windows.Forms.Label();
			this.btnHelp = new System.Windows.Forms.Button();
			this.label4 = new System.Windows.Forms.Label();
			((System.ComponentModel.ISupportInitialize)(this.dataSetEditor)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.dataTableKeys)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.dataTableCheckOptions)).BeginInit();
			this.tabControl.SuspendLayout();
			this.tabPageInput.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.dataGridViewOutputColumnTypes)).BeginInit();
			this.tabPageOutputs.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.dataGridViewOutputFlows)).BeginInit();
			this.tabPageOutputDetails.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.dataGridViewOutputFlowColumns)).BeginInit();
			this.dataGridViewOutputFlowColumns.SuspendLayout();
			this.tabPageMisc.SuspendLayout();
			this.groupBox1.SuspendLayout();
			this.groupBoxStringComparisons.SuspendLayout();
			this.tabPageWarnings.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.dataGridViewWarnings)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.bindingSourceOutputColumnTypes)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.bindingSourceOutputFlowColumns)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.bindingSourceOutputFlows)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.bindingSourceWarnings)).BeginInit();
			this.SuspendLayout();
			// 
			// buttonOk
			// 
			this.buttonOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonOk.AutoSize = true;
			this.buttonOk.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonOk.Location = new System.Drawing.Point(248, 432);
			this.buttonOk.Name = "buttonOk";
			this.buttonOk.Size = new System.Drawing.Size(75, 23);
			this.buttonOk.TabIndex = 0;
			this.buttonOk.Text = "OK";
			this.buttonOk.UseVisualStyleBackColor = true;
			this.buttonOk.Click += new System.EventHandler(this.buttonOk_Click);
			// 
			// buttonCancel
			// 
			this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonCancel.AutoSize = true;
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(329, 432);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(75, 23);
			this.buttonCancel.TabIndex = 1;
			this.buttonCancel.Text = "Cancel";
			this.buttonCancel.UseVisualStyleBackColor = true;
			this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
			// 
			// dataSetEditor
			// 
			this.dataSetEditor.DataSetName = "NewDataSet";
			this.dataSetEditor.Tables.AddRange(new System.Data.DataTable[] {
            this.dataTableKeys,
            this.dataTableCheckOptions});
			// 
			// dataTableKeys
			// 
			this.dataTableKeys.Columns.AddRange(new System.Data.DataColumn[] {
            this.dataColumn1,
            this.dataColumn2,
            this.dataColumn3,
            this.dataColumn5});
			this.dataTableKeys.TableName = "Keys";
			// 
			// dataColumn1
			// 
			this.dataColumn1.ColumnName = "Name";
			// 
			// dataColumn2
			// 
			this.dataColumn2.ColumnName = "KeyOrder";
			this.dataColumn2.DataType = typeof(short);
			// 
			// dataColumn3
			// 
			this.dataColumn3.ColumnName = "UpdateID";
			this.dataColumn3.DataType = typeof(short);
			// 
			// dataColumn5
			// 
			this.dataColumn5.ColumnName = "CheckOption";
			this.dataColumn5.DataType = typeof(short);
			// 
			// dataTableCheckOptions
			// 
			this.dataTableCheckOptions.Columns.AddRange(new System.Data.DataColumn[] {
            this.dataColumn6,
            this.dataColumn7});
			this.dataTableCheckOptions.TableName = "CheckOptions";
			// 
			// dataColumn6
			// 
			this.dataColumn6.ColumnName = "Value";
			this.dataColumn6.DataType = typeof(short);
			// 
			// dataColumn7
			// 
			this.dataColumn7.ColumnName = "Description";
			// 
			// toolTip1
			// 
			this.toolTip1.IsBalloon = true;
			this.toolTip1.ToolTipIcon = System.Windows.Forms.ToolTipIcon.Info;
			// 
			// comboBoxOutputFlowSelect
			// 
			this.comboBoxOutputFlowSelect.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
						| System.Windows.Forms.AnchorStyles.Right)));
			this.comboBoxOutputFlowSelect.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboBoxOutputFlowSelect.FormattingEnabled = true;
			this.comboBoxOutputFlowSelect.Location = new System.Drawing.Point(100, 7);
			this.comboBoxOutputFlowSelect.Name = "comboBoxOutputFlowSelect";
			this.comboBoxOutputFlowSelect.Size = new System.Drawing.Size(280, 21);
			this.comboBoxOutputFlowSelect.TabIndex = 1;
			this.toolTip1.SetToolTip(this.comboBoxOutputFlowSelect, "Select the output for which you want to edit column selection and/or names.");
			this.comboBoxOutputFlowSelect.SelectionChangeCommitted += new System.EventHandler(this.comboBoxOutputFlowSelect_SelectionChangeCommitted);
			// 
			// textBoxStringCompareCultureId
			// 
			this.textBoxStringCompareCultureId.Location = new System.Drawing.Point(145, 25);
			this.textBoxStringCompareCultureId.Name = "textBoxStringCompareCultureId";
			this.textBoxStringCompareCultureId.Size = new System.Drawing.Size(81, 21);
			this.textBoxStringCompareCultureId.TabIndex = 1;
			this.toolTip1.SetToolTip(this.textBoxStringCompareCultureId, "Culture identifier used for string comparisons");
			// 
			// checkBoxStringCompareIgnoreCase
			// 
			this.checkBoxStringCompareIgnoreCase.AutoSize = true;
			this.checkBoxStringCompareIgnoreCase.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.checkBoxStringCompareIgnoreCase.Location = new System.Drawing.Point(15, 60);
			this.checkBoxStringCompareIgnoreCase.Name = "checkBoxStringCompareIgnoreCase";
			this.checkBoxStringCompareIgnoreCase.Size = new System.Drawing.Size(83, 17);
			this.checkBoxStringCompareIgnoreCase.TabIndex = 2;
			this.checkBoxStringCompareIgnoreCase.Text = "Ignore case";
			this.toolTip1.SetToolTip(this.checkBoxStringCompareIgnoreCase, "If checked, string comparison will be made ignoring case");
			this.checkBoxStringCompareIgnoreCase.UseVisualStyleBackColor = true;
			// 
			// checkBoxEnableLogOutput
			// 
			this.checkBoxEnableLogOutput.AutoSize = true;
			this.checkBoxEnableLogOutput.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.checkBoxEnableLogOutput.Location = new System.Drawing.Point(17, 19);
			this.checkBoxEnableLogOutput.Name = "checkBoxEnableLogOutput";
			this.checkBoxEnableLogOutput.Size = new System.Drawing.Size(110, 17);
			this.checkBoxEnableLogOutput.TabIndex = 9;
			this.checkBoxEnableLogOutput.Text = "Enable log output";
			this.toolTip1.SetToolTip(this.checkBoxEnableLogOutput, "If checked, string comparison will be made ignoring case");
			this.checkBoxEnableLogOutput.UseVisualStyleBackColor = true;
			// 
			// checkBoxStringCompareIgnoreKana
			// 
			this.checkBoxStringCompareIgnoreKana.AutoSize = true;
			this.checkBoxStringCompareIgnoreKana.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.checkBoxStringCompareIgnoreKana.Location = new System.Drawing.Point(15, 95);
			this.checkBoxStringCompareIgnoreKana.Name = "checkBoxStringCompareIgnoreKana";
			this.checkBoxStringCompareIgnoreKana.Size = new System.Drawing.Size(109, 17);
			this.checkBoxStringCompareIgnoreKana.TabIndex = 3;
			this.checkBoxStringCompareIgnoreKana.Text = "Ignore kana type";
			this.toolTip1.SetToolTip(this.checkBoxStringCompareIgnoreKana, "If checked, string comparison will be made ignoring kana type");
			this.checkBoxStringCompareIgnoreKana.UseVisualStyleBackColor = true;
			// 
			// checkBoxStringCompareIgnoreWidth
			// 
			this.checkBoxStringCompareIgnoreWidth.AutoSize = true;
			this.checkBoxStringCompareIgnoreWidth.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.checkBoxStringCompareIgnoreWidth.Location = new System.Drawing.Point(15, 130);
			this.checkBoxStringCompareIgnoreWidth.Name = "checkBoxStringCompareIgnoreWidth";
			this.checkBoxStringCompareIgnoreWidth.Size = new System.Drawing.Size(136, 17);
			this.checkBoxStringCompareIgnoreWidth.TabIndex = 4;
			this.checkBoxStringCompareIgnoreWidth.Text = "Ignore character width";
			this.toolTip1.SetToolTip(this.checkBoxStringCompareIgnoreWidth, "If checked, string comparison treats single-byte and double-byte representations" +
        " of the same character as identical");
			this.checkBoxStringCompareIgnoreWidth.UseVisualStyleBackColor = true;
			// 
			// checkBoxStringCompareIgnoreNonSpace
			// 
			this.checkBoxStringCompareIgnoreNonSpace.AutoSize = true;
			this.checkBoxStringCompareIgnoreNonSpace.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.checkBoxStringCompareIgnoreNonSpace.Location = new System.Drawing.Point(15, 165);
			this.checkBoxStringCompareIgnoreNonSpace.Name = "checkBoxStringCompareIgnoreNonSpace";
			this.checkBoxStringCompareIgnoreNonSpace.Size = new System.Drawing.Size(169, 17);
			this.checkBoxStringCompareIgnoreNonSpace.TabIndex = 5;
			this.checkBoxStringCompareIgnoreNonSpace.Text = "Ignore nonspacing characters";
			this.toolTip1.SetToolTip(this.checkBoxStringCompareIgnoreNonSpace, "If checked, string comparison will be made ignoring diacritics");
			this.checkBoxStringCompareIgnoreNonSpace.UseVisualStyleBackColor = true;
			// 
			// checkBoxStringCompareIgnoreSymbols
			// 
			this.checkBoxStringCompareIgnoreSymbols.AutoSize = true;
			this.checkBoxStringCompareIgnoreSymbols.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.checkBoxStringCompareIgnoreSymbols.Location = new System.Drawing.Point(15, 200);
			this.checkBoxStringCompareIgnoreSymbols.Name = "checkBoxStringCompareIgnoreSymbols";
			this.checkBoxStringCompareIgnoreSymbols.Size = new System.Drawing.Size(99, 17);
			this.checkBoxStringCompareIgnoreSymbols.TabIndex = 6;
			this.checkBoxStringCompareIgnoreSymbols.Text = "Ignore symbols";
			this.toolTip1.SetToolTip(this.checkBoxStringCompareIgnoreSymbols, "If checked, string comparison will be made ignoring symbols such as white-space," +
        " punctuation, and so on");
			this.checkBoxStringCompareIgnoreSymbols.UseVisualStyleBackColor = true;
			// 
			// checkBoxStringCompareSort
			// 
			this.checkBoxStringCompareSort.AutoSize = true;
			this.checkBoxStringCompareSort.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
			this.checkBoxStringCompareSort.Location = new System.Drawing.Point(15, 235);
			this.checkBoxStringCompareSort.Name = "checkBoxStringCompareSort";
			this.checkBoxStringCompareSort.Size = new System.Drawing.Size(161, 17);
			this.checkBoxStringCompareSort.TabIndex = 7;
			this.checkBoxStringCompareSort.Text = "Sort punctuation as symbols";
			this.toolTip1.SetToolTip(this.checkBoxStringCompareSort, "If checked, comparison sorts all punctuation symbols, except the hyphen and apos" +
        "trophe, before the alphanumeric characters");
			this.checkBoxStringCompareSort.UseVisualStyleBackColor = true;
			// 
			// checkBoxSelectAllColumns
			// 
			this.checkBoxSelectAllColumns.Location = new System.Drawing.Point(14, 5);
			this.checkBoxSelectAllColumns.Name = "checkBoxSelectAllColumns";
			this.checkBoxSelectAllColumns.Size = new System.Drawing.Size(11, 11);
			this.checkBoxSelectAllColumns.TabIndex = 3;
			this.toolTip1.SetToolTip(this.checkBoxSelectAllColumns, "Select/Unselect all columns");
			this.checkBoxSelectAllColumns.UseVisualStyleBackColor = true;
			this.checkBoxSelectAllColumns.Click += new System.EventHandler(this.checkBoxSelectAllColumns_Click);
			// 
			// linkLabelNorleVioEu
			// 
			this.linkLabelNorleVioEu.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.linkLabelNorleVioEu.AutoSize = true;
			this.linkLabelNorleVioEu.ImeMode = System.Windows.Forms.ImeMode.NoControl;
			this.linkLabelNorleVioEu.Location = new System.Drawing.Point(255, 393);
			this.linkLabelNorleVioEu.Name = "linkLabelNorleVioEu";
			this.linkLabelNorleVioEu.Size = new System.Drawing.Size(111, 13);
			this.linkLabelNorleVioEu.TabIndex = 9;
			this.linkLabelNorleVioEu.TabStop = true;
			this.linkLabelNorleVioEu.Text = "http://www.original-author.example";
			this.linkLabelNorleVioEu.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelNorleVioEu_LinkClicked);
			// 
			// tabControl
			// 
			this.tabControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.tabControl.Controls.Add(this.tabPageInput);
			this.tabControl.Controls.Add(this.tabPageOutputs);
			this.tabControl.Controls.Add(this.tabPageOutputDetails);
			this.tabControl.Controls.Add(this.tabPageMisc);
			this.tabControl.Controls.Add(this.tabPageWarnings);
			this.tabControl.Location = new System.Drawing.Point(8, 12);
			this.tabControl.Name = "tabControl";
			this.tabControl.SelectedIndex = 0;
			this.tabControl.Size = new System.Drawing.Size(396, 380);
			this.tabControl.TabIndex = 10;
			this.tabControl.Selected += new System.Windows.Forms.TabControlEventHandler(this.tabControl_Selected);
			// 
			// tabPageInput
			// 
			this.tabPageInput.Controls.Add(this.dataGridViewOutputColumnTypes);
			this.tabPageInput.Location = new System.Drawing.Point(4, 22);
			this.tabPageInput.Name = "tabPageInput";
			this.tabPageInput.Padding = new System.Windows.Forms.Padding(3);
			this.tabPageInput.Size = new System.Drawing.Size(388, 354);
			this.tabPageInput.TabIndex = 0;
			this.tabPageInput.Text = "Input";
			this.tabPageInput.UseVisualStyleBackColor = true;
			// 
			// dataGridViewOutputColumnTypes
			// 
			this.dataGridViewOutputColumnTypes.AllowUserToAddRows = false;
			this.dataGridViewOutputColumnTypes.AllowUserToDeleteRows = false;
			this.dataGridViewOutputColumnTypes.AllowUserToResizeRows = false;
			dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Info;
			this.dataGridViewOutputColumnTypes.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
			this.dataGridViewOutputColumnTypes.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.dataGridViewOutputColumnTypes.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.dataGridViewOutputColumnTypes.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dataGridViewOutputColumnTypes.Location = new System.Drawing.Point(5, 8);
			this.dataGridViewOutputColumnTypes.Name = "dataGridViewOutputColumnTypes";
			this.dataGridViewOutputColumnTypes.RowHeadersVisible = false;
			this.dataGridViewOutputColumnTypes.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
			this.dataGridViewOutputColumnTypes.Size = new System.Drawing.Size(375, 340);
			this.dataGridViewOutputColumnTypes.TabIndex = 8;
			this.dataGridViewOutputColumnTypes.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridViewOutputColumnTypes_CellEndEdit);
			this.dataGridViewOutputColumnTypes.CellEnter += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridViewOutputColumnTypes_CellEnter);
			// 
			// tabPageOutputs
			// 
			this.tabPageOutputs.Controls.Add(this.dataGridViewOutputFlows);
			this.tabPageOutputs.Location = new System.Drawing.Point(4, 22);
			this.tabPageOutputs.Name = "tabPageOutputs";
			this.tabPageOutputs.Padding = new System.Windows.Forms.Padding(3);
			this.tabPageOutputs.Size = new System.Drawing.Size(388, 354);
			this.tabPageOutputs.TabIndex = 1;
			this.tabPageOutputs.Text = "Outputs";
			this.tabPageOutputs.UseVisualStyleBackColor = true;
			// 
			// dataGridViewOutputFlows
			// 
			this.dataGridViewOutputFlows.AllowUserToAddRows = false;
			this.dataGridViewOutputFlows.AllowUserToDeleteRows = false;
			this.dataGridViewOutputFlows.AllowUserToResizeRows = false;
			dataGridViewCellStyle3.BackColor = System.Drawing.SystemColors.Info;
			this.dataGridViewOutputFlows.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle3;
			this.dataGridViewOutputFlows.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.dataGridViewOutputFlows.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.dataGridViewOutputFlows.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dataGridViewOutputFlows.Location = new System.Drawing.Point(5, 8);
			this.dataGridViewOutputFlows.Name = "dataGridViewOutputFlows";
			this.dataGridViewOutputFlows.RowHeadersVisible = false;
			this.dataGridViewOutputFlows.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
			this.dataGridViewOutputFlows.Size = new System.Drawing.Size(375, 350);
			this.dataGridViewOutputFlows.TabIndex = 9;
			// 
			// tabPageOutputDetails
			// 
			this.tabPageOutputDetails.Controls.Add(this.dataGridViewOutputFlowColumns);
			this.tabPageOutputDetails.Controls.Add(this.comboBoxOutputFlowSelect);
			this.tabPageOutputDetails.Controls.Add(this.label1);
			this.tabPageOutputDetails.Location = new System.Drawing.Point(4, 22);
			this.tabPageOutputDetails.Name = "tabPageOutputDetails";
			this.tabPageOutputDetails.Padding = new System.Windows.Forms.Padding(3);
			this.tabPageOutputDetails.Size = new System.Drawing.Size(388, 354);
			this.tabPageOutputDetails.TabIndex = 2;
			this.tabPageOutputDetails.Text = "Output columns";
			this.tabPageOutputDetails.UseVisualStyleBackColor = true;
			// 
			// dataGridViewOutputFlowColumns
			// 
			this.dataGridViewOutputFlowColumns.AllowUserToAddRows = false;
			this.dataGridViewOutputFlowColumns.AllowUserToDeleteRows = false;
			this.dataGridViewOutputFlowColumns.AllowUserToResizeRows = false;
			dataGridViewCellStyle5.BackColor = System.Drawing.SystemColors.Info;
			this.dataGridViewOutputFlowColumns.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle5;
			this.dataGridViewOutputFlowColumns.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.dataGridViewOutputFlowColumns.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.dataGridViewOutputFlowColumns.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dataGridViewOutputFlowColumns.Controls.Add(this.checkBoxSelectAllColumns);
			this.dataGridViewOutputFlowColumns.Location = new System.Drawing.Point(5, 40);
			this.dataGridViewOutputFlowColumns.Name = "dataGridViewOutputFlowColumns";
			this.dataGridViewOutputFlowColumns.RowHeadersVisible = false;
			this.dataGridViewOutputFlowColumns.Size = new System.Drawing.Size(375, 310);
			this.dataGridViewOutputFlowColumns.TabIndex = 2;
			this.dataGridViewOutputFlowColumns.CurrentCellDirtyStateChanged += new System.EventHandler(this.dataGridViewOutputFlowColumns_CurrentCellDirtyStateChanged);
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(2, 10);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(75, 13);
			this.label1.TabIndex = 0;
			this.label1.Text = "Select output:";
			// 
			// tabPageMisc
			// 
			this.tabPageMisc.Controls.Add(this.groupBox1);
			this.tabPageMisc.Controls.Add(this.groupBoxStringComparisons);
			this.tabPageMisc.Location = new System.Drawing.Point(4, 22);
			this.tabPageMisc.Name = "tabPageMisc";
			this.tabPageMisc.Padding = new System.Windows.Forms.Padding(3);
			this.tabPageMisc.Size = new System.Drawing.Size(388, 354);
			this.tabPageMisc.TabIndex = 4;
			this.tabPageMisc.Text = "Miscellaneous";
			this.tabPageMisc.UseVisualStyleBackColor = true;
			// 
			// groupBox1
			// 
			this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.groupBox1.Controls.Add(this.checkBoxEnableLogOutput);
			this.groupBox1.Location = new System.Drawing.Point(11, 285);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.Size = new System.Drawing.Size(365, 55);
			this.groupBox1.TabIndex = 8;
			this.groupBox1.TabStop = false;
			this.groupBox1.Text = "Logging";
			this.groupBox1.Visible = false;
			// 
			// groupBoxStringComparisons
			// 
			this.groupBoxStringComparisons.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.groupBoxStringComparisons.AutoSize = true;
			this.groupBoxStringComparisons.Controls.Add(this.checkBoxStringCompareSort);
			this.groupBoxStringComparisons.Controls.Add(this.checkBoxStringCompareIgnoreSymbols);
			this.groupBoxStringComparisons.Controls.Add(this.checkBoxStringCompareIgnoreNonSpace);
			this.groupBoxStringComparisons.Controls.Add(this.checkBoxStringCompareIgnoreWidth);
			this.groupBoxStringComparisons.Controls.Add(this.checkBoxStringCompareIgnoreKana);
			this.groupBoxStringComparisons.Controls.Add(this.checkBoxStringCompareIgnoreCase);
			this.groupBoxStringComparisons.Controls.Add(this.label2);
			this.groupBoxStringComparisons.Controls.Add(this.textBoxStringCompareCultureId);
			this.groupBoxStringComparisons.Location = new System.Drawing.Point(11, 16);
			this.groupBoxStringComparisons.Name = "groupBoxStringComparisons";
			this.groupBoxStringComparisons.Size = new System.Drawing.Size(365, 272);
			this.groupBoxStringComparisons.TabIndex = 3;
			this.groupBoxStringComparisons.TabStop = false;
			this.groupBoxStringComparisons.Text = "String Comparisons";
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(15, 28);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(89, 13);
			this.label2.TabIndex = 0;
			this.label2.Text = "Culture Identifier";
			// 
			// tabPageWarnings
			// 
			this.tabPageWarnings.Controls.Add(this.dataGridViewWarnings);
			this.tabPageWarnings.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.tabPageWarnings.Location = new System.Drawing.Point(4, 22);
			this.tabPageWarnings.Name = "tabPageWarnings";
			this.tabPageWarnings.Padding = new System.Windows.Forms.Padding(3);
			this.tabPageWarnings.Size = new System.Drawing.Size(388, 354);
			this.tabPageWarnings.TabIndex = 3;
			this.tabPageWarnings.Text = "Warnings";
			this.tabPageWarnings.UseVisualStyleBackColor = true;
			// 
			// dataGridViewWarnings
			// 
			this.dataGridViewWarnings.AllowUserToAddRows = false;
			this.dataGridViewWarnings.AllowUserToDeleteRows = false;
			this.dataGridViewWarnings.AllowUserToResizeRows = false;
			dataGridViewCellStyle7.BackColor = System.Drawing.SystemColors.Info;
			this.dataGridViewWarnings.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle7;
			this.dataGridViewWarnings.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.dataGridViewWarnings.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.dataGridViewWarnings.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dataGridViewWarnings.Location = new System.Drawing.Point(5, 8);
			this.dataGridViewWarnings.Name = "dataGridViewWarnings";
			this.dataGridViewWarnings.RowHeadersVisible = false;
			this.dataGridViewWarnings.Size = new System.Drawing.Size(375, 350);
			this.dataGridViewWarnings.TabIndex = 3;
			// 
			// bindingSourceOutputColumnTypes
			// 
			this.bindingSourceOutputColumnTypes.CurrentItemChanged += new System.EventHandler(this.bindingSourceOutputColumnTypes_CurrentItemChanged);
			// 
			// bindingSourceOutputFlows
			// 
			this.bindingSourceOutputFlows.CurrentItemChanged += new System.EventHandler(this.bindingSourceOutputFlows_CurrentItemChanged);
			// 
			// label3
			// 
			this.label3.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.label3.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.label3.Location = new System.Drawing.Point(8, 400);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(396, 2);
			this.label3.TabIndex = 11;
			// 
			// btnHelp
			// 
			this.btnHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.btnHelp.AutoSize = true;
			this.btnHelp.Location = new System.Drawing.Point(8, 432);
			this.btnHelp.Name = "btnHelp";
			this.btnHelp.Size = new System.Drawing.Size(75, 23);
			this.btnHelp.TabIndex = 12;
			this.btnHelp.Text = "Help";
			this.btnHelp.UseVisualStyleBackColor = true;
			this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
			// 
			// label4
			// 
			this.label4.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.label4.AutoSize = true;
			this.label4.Location = new System.Drawing.Point(160, 393);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(84, 13);
			this.label4.TabIndex = 13;
			this.label4.Text = "Original work by";
			// 
			// TableDifferenceForm
			// 
			this.AcceptButton = this.buttonOk;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(414, 464);
			this.Controls.Add(this.linkLabelNorleVioEu);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.btnHelp);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.tabControl);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.buttonOk);
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.MinimumSize = new System.Drawing.Size(430, 500);
			this.Name = "TableDifferenceForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "WELRERIO Table Difference Editor";
			((System.ComponentModel.ISupportInitialize)(this.dataSetEditor)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.dataTableKeys)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.dataTableCheckOptions)).EndInit();
			this.tabControl.ResumeLayout(false);
			this.tabPageInput.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.dataGridViewOutputColumnTypes)).EndInit();
			this.tabPageOutputs.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.dataGridViewOutputFlows)).EndInit();
			this.tabPageOutputDetails.ResumeLayout(false);
			this.tabPageOutputDetails.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.dataGridViewOutputFlowColumns)).EndInit();
			this.dataGridViewOutputFlowColumns.ResumeLayout(false);
			this.tabPageMisc.ResumeLayout(false);
			this.tabPageMisc.PerformLayout();
			this.groupBox1.ResumeLayout(false);
			this.groupBox1.PerformLayout();
			this.groupBoxStringComparisons.ResumeLayout(false);
			this.groupBoxStringComparisons.PerformLayout();
			this.tabPageWarnings.ResumeLayout(false);
			((System.ComponentModel.ISupportInitialize)(this.dataGridViewWarnings)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.bindingSourceOutputColumnTypes)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.bindingSourceOutputFlowColumns)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.bindingSourceOutputFlows)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.bindingSourceWarnings)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Button buttonOk;
		private System.Windows.Forms.Button buttonCancel;
		private System.Data.DataSet dataSetEditor;
		private System.Data.DataTable dataTableKeys;
		private System.Data.DataColumn dataColumn1;
		private System.Data.DataColumn dataColumn2;
		private System.Data.DataColumn dataColumn3;
		private System.Data.DataColumn dataColumn5;
		private System.Data.DataTable dataTableCheckOptions;
		private System.Data.DataColumn dataColumn6;
		private System.Data.DataColumn dataColumn7;
		private System.Windows.Forms.ToolTip toolTip1;
		private System.Windows.Forms.LinkLabel linkLabelNorleVioEu;
		private System.Windows.Forms.TabControl tabControl;
		private System.Windows.Forms.TabPage tabPageInput;
		private System.Windows.Forms.TabPage tabPageOutputs;
		private System.Windows.Forms.TabPage tabPageOutputDetails;
		private System.Windows.Forms.ComboBox comboBoxOutputFlowSelect;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.DataGridView dataGridViewOutputFlowColumns;
		private System.Windows.Forms.BindingSource bindingSourceOutputColumnTypes;
		private System.Windows.Forms.BindingSource bindingSourceOutputFlowColumns;
		private System.Windows.Forms.BindingSource bindingSourceOutputFlows;
		private System.Windows.Forms.DataGridView dataGridViewOutputColumnTypes;
		private System.Windows.Forms.DataGridView dataGridViewOutputFlows;
		private System.Windows.Forms.TabPage tabPageWarnings;
		private System.Windows.Forms.DataGridView dataGridViewWarnings;
		private System.Windows.Forms.BindingSource bindingSourceWarnings;
		private System.Windows.Forms.TabPage tabPageMisc;
		private System.Windows.Forms.TextBox textBoxStringCompareCultureId;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.GroupBox groupBoxStringComparisons;
		private System.Windows.Forms.CheckBox checkBoxStringCompareIgnoreCase;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.CheckBox checkBoxEnableLogOutput;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Button btnHelp;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.CheckBox checkBoxStringCompareIgnoreKana;
		private System.Windows.Forms.CheckBox checkBoxStringCompareIgnoreNonSpace;
		private System.Windows.Forms.CheckBox checkBoxStringCompareIgnoreWidth;
		private System.Windows.Forms.CheckBox checkBoxStringCompareIgnoreSymbols;
		private System.Windows.Forms.CheckBox checkBoxStringCompareSort;
		/// <summary>
		/// This header "select all" box is placed inside the columns grid at the top of its first
		/// column rather than on the tab page.
		/// </summary>
		private System.Windows.Forms.CheckBox checkBoxSelectAllColumns;

	}
}
