/*
 * Edits the table-difference component's settings in a tabbed dialog. A Configuration is built
 * from the component at construction, and its collections are bound through BindingSources to four
 * grids; the string-comparison and log options are copied into plain controls. Grid edits write
 * straight into the bound configuration objects. The OK handler copies the plain controls back,
 * then calls CheckConfiguration and then Save; on any exception it resets the column-type
 * bindings, shows the error and sets DialogResult to None so the dialog stays open. Changing an
 * output flow or a column-type row makes the configuration rebuild its output list and reloads the
 * Output Columns tab.
 */
namespace WelreRio.SqlServer.SSIS
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Windows.Forms;
    using Microsoft.SqlServer.Dts.Design;
    using Microsoft.DataTransformationServices.Design;
    using TableDifferenceRes = WelreRio.SqlServer.SSIS.Res.TableDifference;
    using System.Drawing;
    using System.Data;

    [HelpContext("http://www.welrerio.com/ssis/table-difference")]
    sealed internal class TableDifferenceForm : BaseForm
    {
        #region Fields

        /// <summary>
        /// Built once per dialog; every grid binds to its collections, and the OK handler writes
        /// and saves through it.
        /// </summary>
        private TableDifference.Configuration configuration;
        private System.ComponentModel.IContainer components;
        private Button buttonOK;
        private Button buttonCancel;
        private DataSet dataSet1;
        private DataTable dataTable1;
        private DataColumn columnName;
        private DataColumn columnCopy;
        private DataColumn columnCheck;
        private DataColumn columnCompareHint;
        private DataTable dataTable2;
        private DataColumn column1;
        private DataColumn column2;
        private ToolTip toolTip;
        private LinkLabel linkLabelTutorials;
        private TabControl tabControl;
        private TabPage tabPageInput;
        private TabPage tabPageOutputs;
        private TabPage tabPageColumns;
        private ComboBox comboBoxOutput;
        private Label labelOutput;
        private DataGridView dataGridViewOutputColumns;
        /// <summary>
        /// Rebound in loadColumns to the Columns of the flow picked in comboBoxOutput, so it always
        /// shows a single flow's columns.
        /// </summary>
        private BindingSource bindingSourceColumns;
        private BindingSource bindingSourceOutputColumnTypes;
        private BindingSource bindingSourceOutputFlows;
        private DataGridView dataGridViewInputColumns;
        private DataGridView dataGridViewOutputs;
        private TabPage tabPageMisc;
        private DataGridView dataGridViewWarnings;
        private BindingSource bindingSourceWarnings;
        private TabPage tabPageWarnings;
        private TextBox textBoxStringCompare;
        private Label labelStringCompare;
        private GroupBox groupBoxOptions;
        private CheckBox checkBoxStringCompareIgnoreCase;
        private GroupBox groupBoxMisc;
        private CheckBox checkBoxIncludeColumnsInLog;
        private Label labelTutorials;
        private Button buttonHelp;
        private Label labelVersion;
        private CheckBox checkBoxStringCompareIgnoreKana;
        private CheckBox checkBoxStringCompareIgnoreWidth;
        private CheckBox checkBoxStringCompareIgnoreNonSpace;
        private CheckBox checkBoxStringCompareIgnoreSymbols;
        private CheckBox checkBoxStringCompareSortStringAsNumber;
        /// <summary>
        /// Placed inside the input-columns grid over the empty header of its first column.
        /// loadGridSelectAllState keeps its state in line with the rows' Output values, and
        /// clicking it sets all rows.
        /// </summary>
        private CheckBox headerCheckBoxColumns;
        #endregion

        #region Public methods

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="customUI">Custom component UI</param>
        public TableDifferenceForm(DtsComponentUI customUI)
            : base(TableDifferenceRes.Icon, TableDifferenceRes.TabInputDesc, BaseForm.OnLoadHandling.None)
        {
            // Controls and their event wiring must exist before the configuration is bound below.
            // The tab Selected handler wired here maps each tab position (0 to 4) to its
            // description text; the base constructor already shows the first tab's text.
            InitializeComponent();

            configuration = new TableDifference.Configuration(customUI.ComponentObject, true);

            // Grid setup must follow the configuration's creation, since each grid binds to one of
            // its collections.
            initializeOutputColumnsGrid();
            initializeOutputsGrid();
            // Fills the output combo from the configuration's flows and binds the first non-error
            // flow's columns to the input-columns grid.
            loadOutputColumns();
            initializeWarnings();

            // Copies the comparison and log options into their controls; the OK handler reads them
            // back from the same controls.
            loadMisc();

            // Runs last, once every grid has its columns.
            ScaleByDpi();
        }

        #endregion

        #region Events

        private void buttonCancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Locks or unlocks a dependent cell as it is entered. The decision rests on the check
        /// option in cell 1: the CheckInput cell (2) opens only for CompareToInput, and the Value
        /// cell (3) only for ValueComparison.
        /// </summary>
        private void dataGridViewOutputColumns_CellEnter(object sender, DataGridViewCellEventArgs e)
        {
            DataGridViewRow row = dataGridViewOutputColumns.Rows[e.RowIndex];
            int colIndex = e.ColumnIndex;

            switch (colIndex)
            {
                case 2:
                    // Cell 1 holds the row's check option (its CheckOption value). The CheckInput cell can
                    // only be edited when the option is CompareToInput. Otherwise it is locked,
                    // and CellEndEdit has already reset it to 0.
                    TableDifference.Configuration.CheckOptionType checkOrder = (TableDifference.Configuration.CheckOptionType)(row.Cells[1].Value);
                    if (checkOrder == TableDifference.Configuration.CheckOptionType.CompareToInput)
                        row.Cells[2].ReadOnly = false;
                    else
                        row.Cells[2].ReadOnly = true;
                    break;
                // Example: for a row set to ValueComparison, cell 3 opens here. Cell 2 stays
                // locked, and it was already zeroed when that option was chosen, because
                // ValueComparison is not CompareToInput.
                case 3:
                    TableDifference.Configuration.CheckOptionType checkNew = (TableDifference.Configuration.CheckOptionType)(row.Cells[1].Value);
                    if (checkNew == TableDifference.Configuration.CheckOptionType.ValueComparison)
                        row.Cells[3].ReadOnly = false;
                    else
                        row.Cells[3].ReadOnly = true;
                    break;
                default:
                    break;
            }
        }

        #endregion

        #region Load and Save methods

        /// <summary>
        /// Load miscellaneous tab
        /// </summary>
        private void loadMisc()
        {
            // OK turns this text back into a number with Convert.ToInt32, so text that is not a
            // whole number makes OK fail with the message shown and the dialog kept open.
            textBoxStringCompare.Text = configuration.StringCompareCultureId.ToString();
            checkBoxStringCompareIgnoreCase.Checked = configuration.StringCompareIgnoreCase;
            checkBoxStringCompareIgnoreKana.Checked = configuration.StringCompareIgnoreKana;
            checkBoxStringCompareIgnoreWidth.Checked = configuration.StringCompareIgnoreWidth;
            checkBoxStringCompareIgnoreNonSpace.Checked = configuration.StringCompareIgnoreNonSpace;
            checkBoxStringCompareIgnoreSymbols.Checked = configuration.StringCompareIgnoreSymbols;
            checkBoxStringCompareSortStringAsNumber.Checked = configuration.StringCompareSort;
            checkBoxIncludeColumnsInLog.Checked = configuration.IncludeInputColumnsInLogOutput;
        }

        #endregion

        #region Outputs Columns Tab

        /// <summary>
        /// Output Columns Tab event handlers
        /// </summary>
        private void comboBoxOutput_SelectionChangeCommitted(object sender, EventArgs e)
        {
            // SelectedItem is one of the OutputFlow objects added in loadOutputColumns, so the
            // cast matches; error flows are never offered.
            loadColumns((TableDifference.Configuration.OutputFlow)comboBoxOutput.SelectedItem);
        }

        /// <summary>
        /// Runs when an Input-grid row changes. It repaints the outputs grid and has the
        /// configuration rebuild its output list from the edited column types. It then reloads the
        /// combo, which resets the selection to its first flow.
        /// </summary>
        private void bindingSourceOutputColumnTypes_CurrentItemChanged(object sender, System.EventArgs e)
        {
            dataGridViewOutputs.Refresh();
            configuration.RefreshOutputList();
            loadOutputColumns();
        }

        /// <summary>
        /// Runs when an output-flow row changes; it does the same rebuild and reload as above but
        /// does not repaint the outputs grid.
        /// </summary>
        private void bindingSourceOutputFlows_CurrentItemChanged(object sender, EventArgs e)
        {
            configuration.RefreshOutputList();
            loadOutputColumns();
        }

        /// <summary>
        /// Initialize output columns grid
        /// </summary>
        private void initializeOutputColumnsGrid()
        {
            bindingSourceOutputColumnTypes.DataSource = configuration.OutputColumnTypes;

            // With auto-generation off and the columns cleared, the grid shows only the four
            // columns built below, in this order. CellEnter and CellEndEdit address them as
            // indexes 1, 2 and 3, so reordering them breaks both handlers.
            dataGridViewOutputColumns.AutoGenerateColumns = false;
            dataGridViewOutputColumns.DataSource = bindingSourceOutputColumnTypes;
            dataGridViewOutputColumns.Columns.Clear();

            DataGridViewTextBoxColumn nameColumn = new DataGridViewTextBoxColumn();
            {
                nameColumn.HeaderText = TableDifferenceRes.Name;
                nameColumn.DataPropertyName = "Name";
                // Fill weights 50, 20, 15 and 15 add up to 100, so the name takes half the width
                // and the check option a fifth.
                nameColumn.FillWeight = 50;
                nameColumn.ReadOnly = true;
                nameColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            }
            dataGridViewOutputColumns.Columns.Add(nameColumn);

            DataGridViewComboBoxColumn checkComboboxColumn = new DataGridViewComboBoxColumn();
            {
                checkComboboxColumn.HeaderText = TableDifferenceRes.Check;
                checkComboboxColumn.DataPropertyName = "CheckOption";
                // The combo stores the option Value in the row's CheckOption property and shows the
                // option's Name. A stored Value missing from CheckOptions raises a grid data error.
                checkComboboxColumn.DataSource = TableDifference.Configuration.CheckOptions;
                checkComboboxColumn.DisplayMember = "Name";
                checkComboboxColumn.ValueMember = "Value";
                checkComboboxColumn.FillWeight = 20;
                // Nothing hides the drop-down button until the cell enters edit mode.
                checkComboboxColumn.DisplayStyle = DataGridViewComboBoxDisplayStyle.Nothing;
                checkComboboxColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            }
            dataGridViewOutputColumns.Columns.Add(checkComboboxColumn);

            DataGridViewTextBoxColumn checkInputColumn = new DataGridViewTextBoxColumn();
            {
                checkInputColumn.HeaderText = TableDifferenceRes.CheckInput;
                checkInputColumn.DataPropertyName = "CheckInput";
                checkInputColumn.FillWeight = 15;
                // Left editable at column level because CellEnter sets ReadOnly cell by cell.
                checkInputColumn.ReadOnly = false;
                checkInputColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            }
            dataGridViewOutputColumns.Columns.Add(checkInputColumn);

            DataGridViewTextBoxColumn valueColumn = new DataGridViewTextBoxColumn();
            {
                valueColumn.HeaderText = TableDifferenceRes.Value;
                valueColumn.DataPropertyName = "Value";
                valueColumn.FillWeight = 15;
                valueColumn.ReadOnly = false;
                valueColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            }
            dataGridViewOutputColumns.Columns.Add(valueColumn);
        }

        /// <summary>
        /// Initialize warnings grid
        /// </summary>
        private void initializeWarnings()
        {
            // Each warning shows only its Message, read-only, across the full width.
            bindingSourceWarnings.DataSource = configuration.Warnings;

            dataGridViewWarnings.AutoGenerateColumns = false;
            dataGridViewWarnings.DataSource = bindingSourceWarnings;
            dataGridViewWarnings.Columns.Clear();

            DataGridViewTextBoxColumn col11 = new DataGridViewTextBoxColumn();
            {
                col11.HeaderText = TableDifferenceRes.Message;
                col11.DataPropertyName = "Message";
                col11.FillWeight = 100;
                col11.ReadOnly = true;
                col11.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            }
            dataGridViewWarnings.Columns.Add(col11);
        }

        /// <summary>
        /// Load output columns list
        /// </summary>
        private void loadOutputColumns()
        {
            // Cleared first because this reruns after every change to column types or flows.
            comboBoxOutput.Items.Clear();

            foreach (TableDifference.Configuration.OutputFlow flow in configuration.OutputFlows)
            {
                // Error flows are left out of the combo, so their columns are never listed in this
                // tab.
                if (flow.Type == TableDifference.Configuration.OutputType.ErrorFlow)
                    continue;

                comboBoxOutput.Items.Add(flow);
            }

            // With no non-error flow the combo stays empty, and the columns grid keeps whatever it
            // last bound.
            if (comboBoxOutput.Items.Count > 0)
            {
                // Setting SelectedIndex from code does not raise SelectionChangeCommitted, so the
                // columns are loaded directly.
                comboBoxOutput.SelectedIndex = 0;
                loadColumns((TableDifference.Configuration.OutputFlow)comboBoxOutput.SelectedItem);
            }
        }

        /// <summary>
        /// Load specific columns
        /// </summary>
        /// <param name="flow">Output flow</param>
        private void loadColumns(TableDifference.Configuration.OutputFlow flow)
        {
            // The columns are rebuilt on each call because the data source changes; the header
            // checkbox state is recomputed at the end for the new rows.
            bindingSourceColumns.DataSource = flow.Columns;

            dataGridViewInputColumns.AutoGenerateColumns = false;
            dataGridViewInputColumns.DataSource = bindingSourceColumns;
            dataGridViewInputColumns.Columns.Clear();

            DataGridViewCheckBoxColumn col0 = new DataGridViewCheckBoxColumn();
            {
                // The header is left empty so that headerCheckBoxColumns, which sits over it,
                // stays readable.
                col0.HeaderText = string.Empty;
                col0.DataPropertyName = "Output";
                col0.FillWeight = 10;
                col0.ReadOnly = false;
                col0.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            }
            dataGridViewInputColumns.Columns.Add(col0);

            DataGridViewTextBoxColumn col1 = new DataGridViewTextBoxColumn();
            {
                col1.HeaderText = TableDifferenceRes.Name;
                col1.DataPropertyName = "Name";
                col1.FillWeight = 40;
                col1.ReadOnly = false;
                col1.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            }
            dataGridViewInputColumns.Columns.Add(col1);

            DataGridViewTextBoxColumn col3 = new DataGridViewTextBoxColumn();
            {
                col3.HeaderText = TableDifferenceRes.Description;
                col3.DataPropertyName = "TypeCaption";
                col3.FillWeight = 40;
                col3.ReadOnly = true;
                col3.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            }
            dataGridViewInputColumns.Columns.Add(col3);

            loadGridSelectAllState();
        }

        #endregion

        #region Output tab

        /// <summary>
        /// Binds the configuration's output flows, one row per flow including error flows. Fill
        /// weights 10, 22, 50 and 8 add up to 90, so Name gets 50/90 of the width; Limit is
        /// read-only.
        /// </summary>
        private void initializeOutputsGrid()
        {
            bindingSourceOutputFlows.DataSource = configuration.OutputFlows;

            dataGridViewOutputs.AutoGenerateColumns = false;
            dataGridViewOutputs.DataSource = bindingSourceOutputFlows;
            dataGridViewOutputs.Columns.Clear();

            DataGridViewCheckBoxColumn col1 = new DataGridViewCheckBoxColumn();
            {
                col1.HeaderText = TableDifferenceRes.Enabled;
                col1.DataPropertyName = "Enabled";
                col1.FillWeight = 10;
                col1.ReadOnly = false;
                col1.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            }
            dataGridViewOutputs.Columns.Add(col1);

            DataGridViewTextBoxColumn col2 = new DataGridViewTextBoxColumn();
            {
                col2.HeaderText = TableDifferenceRes.Type;
                col2.DataPropertyName = "TypeCaption";
                col2.FillWeight = 22;
                col2.ReadOnly = false;
                col2.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            }
            dataGridViewOutputs.Columns.Add(col2);

            DataGridViewTextBoxColumn col3 = new DataGridViewTextBoxColumn();
            {
                col3.HeaderText = TableDifferenceRes.Name;
                col3.DataPropertyName = "Name";
                col3.FillWeight = 50;
                col3.ReadOnly = false;
                col3.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            }
            dataGridViewOutputs.Columns.Add(col3);

            DataGridViewTextBoxColumn col4 = new DataGridViewTextBoxColumn();
            {
                col4.HeaderText = TableDifferenceRes.Limit;
                col4.DataPropertyName = "Limit";
                col4.FillWeight = 8;
                col4.ReadOnly = true;
                col4.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            }
            dataGridViewOutputs.Columns.Add(col4);
        }

        #endregion

        #region Warnings tab

        /// <summary>
        /// Starts whatever the link label's text holds through Process.Start; any failure is shown
        /// in a message rather than thrown.
        /// </summary>
        private void linkLabelTutorials_LinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                System.Diagnostics.Process.Start(linkLabelTutorials.Text);
            }
            catch (Exception ex)
            {
                UtilsUI.ShowException(ex);
            }
        }

        /// <summary>
        /// Shows help for this form and passes ShowException as the handler for errors raised while
        /// doing so.
        /// </summary>
        private void buttonHelp_Click(object sender, EventArgs e)
        {
            UtilsUI.ShowHelp(this, new UtilsUI.ShowF1HelpErrorHandler(UtilsUI.ShowException));
        }

        #endregion

        /// <summary>
        /// Sets the header checkbox to Unchecked, Checked or Indeterminate from the Output cells.
        /// Counting stops at the first unchecked row that follows a checked one, since the result
        /// must then be Indeterminate. For rows T,F,T the count stops at 1 of 3, giving
        /// Indeterminate; T,T,T reaches 3 of 3, giving Checked; F,F stays at 0, giving Unchecked.
        /// </summary>
        private void loadGridSelectAllState()
        {
            int nSelectedItems = 0;

            foreach (DataGridViewRow row in dataGridViewInputColumns.Rows)
            {
                // Mono's grid gives this bound cell null while the form is built (constructor): such a row counts as unselected.
                if (true.Equals(row.Cells[0].Value))
                {
                    nSelectedItems += 1;
                }
                else if (nSelectedItems > 0)
                {
                    break;
                }
            }

            // An empty grid also lands here, because this test comes before the comparison with
            // Rows.Count.
            if (nSelectedItems == 0)
            {
                headerCheckBoxColumns.CheckState = CheckState.Unchecked;
            }
            else if (nSelectedItems == dataGridViewInputColumns.Rows.Count)
            {
                headerCheckBoxColumns.CheckState = CheckState.Checked;
            }
            else
            {
                headerCheckBoxColumns.CheckState = CheckState.Indeterminate;
            }
        }

        /// <summary>
        /// The checkbox has already toggled itself when Click fires, so its new state is written to
        /// every row. From Indeterminate it moves to Unchecked, which clears all rows.
        /// </summary>
        private void headerCheckBoxColumns_Click(object sender, EventArgs e)
        {
            bool checkedValue = headerCheckBoxColumns.CheckState == CheckState.Checked;

            foreach (DataGridViewRow row in dataGridViewInputColumns.Rows)
            {
                // Setting values in code bypasses CurrentCellDirtyStateChanged, so the header is
                // not recomputed; it already matches the value written.
                row.Cells[0].Value = checkedValue;
            }
        }

        /// <summary>
        /// A checkbox cell's change stays pending until committed. Committing at once pushes it to
        /// the bound Output property, so the header updates on each click rather than when the cell
        /// is left.
        /// </summary>
        private void dataGridViewInputColumns_CurrentCellDirtyStateChanged(object sender, EventArgs e)
        {
            // Only the Output column (0) affects the header state.
            if (dataGridViewInputColumns.CurrentCell.ColumnIndex == 0)
            {
                dataGridViewInputColumns.CommitEdit(DataGridViewDataErrorContexts.Parsing | DataGridViewDataErrorContexts.Commit);
                loadGridSelectAllState();
            }
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">True if managed resources should be disposed</param>
        protected override void Dispose(bool disposing)
        {
            // components owns the tooltip and the four binding sources created with it in
            // InitializeComponent.
            if (disposing && components != null)
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            DataGridViewCellStyle dataGridViewCellStyle1 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle2 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle3 = new DataGridViewCellStyle();
            DataGridViewCellStyle dataGridViewCellStyle4 = new DataGridViewCellStyle();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.dataSet1 = new System.Data.DataSet();
            this.dataTable1 = new System.Data.DataTable();
            this.columnName = new System.Data.DataColumn();
            this.columnCopy = new System.Data.DataColumn();
            this.columnCheck = new System.Data.DataColumn();
            this.columnCompareHint = new System.Data.DataColumn();
            this.dataTable2 = new System.Data.DataTable();
            this.column1 = new System.Data.DataColumn();
            this.column2 = new System.Data.DataColumn();
            this.toolTip = new System.Windows.Forms.ToolTip(this.components);
            this.comboBoxOutput = new System.Windows.Forms.ComboBox();
            this.textBoxStringCompare = new System.Windows.Forms.TextBox();
            this.checkBoxStringCompareIgnoreCase = new System.Windows.Forms.CheckBox();
            this.checkBoxIncludeColumnsInLog = new System.Windows.Forms.CheckBox();
            this.checkBoxStringCompareIgnoreKana = new System.Windows.Forms.CheckBox();
            this.checkBoxStringCompareIgnoreWidth = new System.Windows.Forms.CheckBox();
            this.checkBoxStringCompareIgnoreNonSpace = new System.Windows.Forms.CheckBox();
            this.checkBoxStringCompareIgnoreSymbols = new System.Windows.Forms.CheckBox();
            this.checkBoxStringCompareSortStringAsNumber = new System.Windows.Forms.CheckBox();
            this.headerCheckBoxColumns = new System.Windows.Forms.CheckBox();
            this.linkLabelTutorials = new System.Windows.Forms.LinkLabel();
            this.tabControl = new System.Windows.Forms.TabControl();
            this.tabPageInput = new System.Windows.Forms.TabPage();
            this.dataGridViewOutputColumns = new System.Windows.Forms.DataGridView();
            this.tabPageOutputs = new System.Windows.Forms.TabPage();
            this.dataGridViewOutputs = new System.Windows.Forms.DataGridView();
            this.tabPageColumns = new System.Windows.Forms.TabPage();
            this.dataGridViewInputColumns = new System.Windows.Forms.DataGridView();
            this.labelOutput = new System.Windows.Forms.Label();
            this.tabPageMisc = new System.Windows.Forms.TabPage();
            this.groupBoxMisc = new System.Windows.Forms.GroupBox();
            this.groupBoxOptions = new System.Windows.Forms.GroupBox();
            this.labelStringCompare = new System.Windows.Forms.Label();
            this.tabPageWarnings = new System.Windows.Forms.TabPage();
            this.dataGridViewWarnings = new System.Windows.Forms.DataGridView();
            this.bindingSourceOutputColumnTypes = new System.Windows.Forms.BindingSource(this.components);
            this.bindingSourceColumns = new System.Windows.Forms.BindingSource(this.components);
            this.bindingSourceOutputFlows = new System.Windows.Forms.BindingSource(this.components);
            this.bindingSourceWarnings = new System.Windows.Forms.BindingSource(this.components);
            this.labelTutorials = new System.Windows.Forms.Label();
            this.buttonHelp = new System.Windows.Forms.Button();
            this.labelVersion = new System.Windows.Forms.Label();
            ((System.ComponentModel.ISupportInitialize)(this.dataSet1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataTable1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataTable2)).BeginInit();
            this.tabControl.SuspendLayout();
            this.tabPageInput.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewOutputColumns)).BeginInit();
            this.tabPageOutputs.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewOutputs)).BeginInit();
            this.tabPageColumns.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewInputColumns)).BeginInit();
            this.dataGridViewInputColumns.SuspendLayout();
            this.tabPageMisc.SuspendLayout();
            this.groupBoxMisc.SuspendLayout();
            this.groupBoxOptions.SuspendLayout();
            this.tabPageWarnings.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewWarnings)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bindingSourceOutputColumnTypes)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bindingSourceColumns)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bindingSourceOutputFlows)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.bindingSourceWarnings)).BeginInit();
            this.SuspendLayout();
            // 
            // buttonOK
            // 
            this.buttonOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonOK.AutoSize = true;
            this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOK.Location = new System.Drawing.Point(472, 432);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new System.Drawing.Size(75, 23);
            this.buttonOK.TabIndex = 0;
            this.buttonOK.Text = "&OK";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler((object oo, EventArgs ee) =>
            {
                    try
                    {
                        configuration.StringCompareCultureId = Convert.ToInt32(textBoxStringCompare.Text);
                        configuration.StringCompareIgnoreCase = checkBoxStringCompareIgnoreCase.Checked;
                        configuration.StringCompareIgnoreKana = checkBoxStringCompareIgnoreKana.Checked;
                        configuration.StringCompareIgnoreWidth = checkBoxStringCompareIgnoreWidth.Checked;
                        configuration.StringCompareIgnoreNonSpace = checkBoxStringCompareIgnoreNonSpace.Checked;
                        configuration.StringCompareIgnoreSymbols = checkBoxStringCompareIgnoreSymbols.Checked;
                        configuration.StringCompareSort = checkBoxStringCompareSortStringAsNumber.Checked;
                        configuration.IncludeInputColumnsInLogOutput = checkBoxIncludeColumnsInLog.Checked;

                        configuration.CheckConfiguration();

                        configuration.Save();
                    }
                    catch (Exception ex)
                    {
                        bindingSourceOutputColumnTypes.ResetBindings(true);
                        UtilsUI.ShowException(ex);
                        DialogResult = DialogResult.None;
                    }
            });
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonCancel.AutoSize = true;
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new System.Drawing.Point(552, 432);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new System.Drawing.Size(75, 23);
            this.buttonCancel.TabIndex = 1;
            this.buttonCancel.Text = "&Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.buttonCancel_Click);
            // 
            // dataSet1
            // 
            this.dataSet1.DataSetName = "TableDifferenceConfiguration";
            this.dataSet1.Tables.AddRange(new System.Data.DataTable[] {
            this.dataTable1,
            this.dataTable2});
            // 
            // dataTable1
            // 
            this.dataTable1.Columns.AddRange(new System.Data.DataColumn[] {
            this.columnName,
            this.columnCopy,
            this.columnCheck,
            this.columnCompareHint});
            this.dataTable1.TableName = "OutputColumns";
            // 
            // columnName
            // 
            this.columnName.ColumnName = "Name";
            // 
            // columnCopy
            // 
            this.columnCopy.ColumnName = "Value";
            this.columnCopy.DataType = typeof(short);
            // 
            // columnCheck
            // 
            this.columnCheck.ColumnName = "ChecId";
            this.columnCheck.DataType = typeof(short);
            // 
            // columnCompareHint
            // 
            this.columnCompareHint.ColumnName = "CheckInput";
            this.columnCompareHint.DataType = typeof(short);
            // 
            // dataTable2
            // 
            this.dataTable2.Columns.AddRange(new System.Data.DataColumn[] {
            this.column1,
            this.column2});
            this.dataTable2.TableName = "OutputColumnTypes";
            // 
            // column1
            // 
            this.column1.ColumnName = "Id";
            this.column1.DataType = typeof(short);
            // 
            // column2
            // 
            this.column2.ColumnName = "Name";
            // 
            // toolTip
            // 
            this.toolTip.IsBalloon = true;
            this.toolTip.ToolTipIcon = System.Windows.Forms.ToolTipIcon.Info;
            // 
            // comboBoxOutput
            // 
            this.comboBoxOutput.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.comboBoxOutput.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboBoxOutput.FormattingEnabled = true;
            this.comboBoxOutput.Location = new System.Drawing.Point(100, 7);
            this.comboBoxOutput.Name = "comboBoxOutput";
            this.comboBoxOutput.Size = new System.Drawing.Size(280, 21);
            this.comboBoxOutput.TabIndex = 1;
            this.toolTip.SetToolTip(this.comboBoxOutput, "Select output whose columns should be listed");
            this.comboBoxOutput.SelectionChangeCommitted += new System.EventHandler(this.comboBoxOutput_SelectionChangeCommitted);
            // 
            // textBoxStringCompare
            // 
            this.textBoxStringCompare.Location = new System.Drawing.Point(145, 25);
            this.textBoxStringCompare.Name = "textBoxStringCompare";
            this.textBoxStringCompare.Size = new System.Drawing.Size(81, 21);
            this.textBoxStringCompare.TabIndex = 1;
            this.toolTip.SetToolTip(this.textBoxStringCompare, "Culture id to be used for string comparison");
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
            this.toolTip.SetToolTip(this.checkBoxStringCompareIgnoreCase, "Ignore character case when doing string comparisons");
            this.checkBoxStringCompareIgnoreCase.UseVisualStyleBackColor = true;
            // 
            // checkBoxIncludeColumnsInLog
            // 
            this.checkBoxIncludeColumnsInLog.AutoSize = true;
            this.checkBoxIncludeColumnsInLog.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.checkBoxIncludeColumnsInLog.Location = new System.Drawing.Point(17, 19);
            this.checkBoxIncludeColumnsInLog.Name = "checkBoxIncludeColumnsInLog";
            this.checkBoxIncludeColumnsInLog.Size = new System.Drawing.Size(110, 17);
            this.checkBoxIncludeColumnsInLog.TabIndex = 9;
            this.checkBoxIncludeColumnsInLog.Text = "Include columns";
            this.toolTip.SetToolTip(this.checkBoxIncludeColumnsInLog, "Include input columns in log output");
            this.checkBoxIncludeColumnsInLog.UseVisualStyleBackColor = true;
            // 
            // checkBoxStringCompareIgnoreKana
            // 
            this.checkBoxStringCompareIgnoreKana.AutoSize = true;
            this.checkBoxStringCompareIgnoreKana.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.checkBoxStringCompareIgnoreKana.Location = new System.Drawing.Point(15, 95);
            this.checkBoxStringCompareIgnoreKana.Name = "checkBoxStringCompareIgnoreKana";
            this.checkBoxStringCompareIgnoreKana.Size = new System.Drawing.Size(109, 17);
            this.checkBoxStringCompareIgnoreKana.TabIndex = 3;
            this.checkBoxStringCompareIgnoreKana.Text = "Ignore hiragana";
            this.toolTip.SetToolTip(this.checkBoxStringCompareIgnoreKana, "Ignore hiragana and katakana character types when doing string comparisons\r\nIf c" +
        "hecked, hiragana and katakana (kana) characters are considered equal");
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
            this.toolTip.SetToolTip(this.checkBoxStringCompareIgnoreWidth, "Ignore character width when doing string comparisons\r\nIf checked, for example, ha" +
        "lf-width Katakana and full-width Katakana are considered equal");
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
            this.checkBoxStringCompareIgnoreNonSpace.Text = "Ignore nonspace characters";
            this.toolTip.SetToolTip(this.checkBoxStringCompareIgnoreNonSpace, "Ignore nonspace combining characters, such as diacritics, when doing string compa" +
        "risons\r\nIf the value is checked, the character \"o\" without a diacritic is the same" +
        " as the character o with a diacritic or the character \"o\" with other nonspace int" +
        "eracting characters");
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
            this.toolTip.SetToolTip(this.checkBoxStringCompareIgnoreSymbols, "Ignore symbols when doing string comparisons\r\nIf checked, the sequences \"x y\" an" +
        "d \"x-y\" are considered equivalent");
            this.checkBoxStringCompareIgnoreSymbols.UseVisualStyleBackColor = true;
            // 
            // checkBoxStringCompareSortStringAsNumber
            // 
            this.checkBoxStringCompareSortStringAsNumber.AutoSize = true;
            this.checkBoxStringCompareSortStringAsNumber.CheckAlign = System.Drawing.ContentAlignment.MiddleRight;
            this.checkBoxStringCompareSortStringAsNumber.Location = new System.Drawing.Point(15, 235);
            this.checkBoxStringCompareSortStringAsNumber.Name = "checkBoxStringCompareSortStringAsNumber";
            this.checkBoxStringCompareSortStringAsNumber.Size = new System.Drawing.Size(161, 17);
            this.checkBoxStringCompareSortStringAsNumber.TabIndex = 7;
            this.checkBoxStringCompareSortStringAsNumber.Text = "Treat digits as numbers";
            this.toolTip.SetToolTip(this.checkBoxStringCompareSortStringAsNumber, "Sort digits as numbers instead of sorting digits as individual characters\r\nIf ve" +
        "rify = true and read = Hello1,Hello12\r\n   if sort as number =  true then compare" +
        " result = Hello1 &lt; HelloHello12\r\n   if sort as number =  false then compare r" +
        "esult = Hello1 &gt; Hello12");
            this.checkBoxStringCompareSortStringAsNumber.UseVisualStyleBackColor = true;
            // 
            // headerCheckBoxColumns
            // 
            this.headerCheckBoxColumns.Location = new System.Drawing.Point(14, 5);
            this.headerCheckBoxColumns.Name = "headerCheckBoxColumns";
            this.headerCheckBoxColumns.Size = new System.Drawing.Size(11, 11);
            this.headerCheckBoxColumns.TabIndex = 3;
            this.toolTip.SetToolTip(this.headerCheckBoxColumns, "Check or uncheck all columns");
            this.headerCheckBoxColumns.UseVisualStyleBackColor = true;
            this.headerCheckBoxColumns.Click += new System.EventHandler(this.headerCheckBoxColumns_Click);
            // 
            // linkLabelTutorials
            // 
            this.linkLabelTutorials.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.linkLabelTutorials.AutoSize = true;
            this.linkLabelTutorials.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            this.linkLabelTutorials.Location = new System.Drawing.Point(499, 393);
            this.linkLabelTutorials.Name = "linkLabelTutorials";
            this.linkLabelTutorials.Size = new System.Drawing.Size(111, 13);
            this.linkLabelTutorials.TabIndex = 9;
            this.linkLabelTutorials.TabStop = true;
            this.linkLabelTutorials.Text = "http://www.welrerio.com/";
            this.linkLabelTutorials.LinkClicked += new System.Windows.Forms.LinkLabelLinkClickedEventHandler(this.linkLabelTutorials_LinkClicked);
            // 
            // tabControl
            // 
            this.tabControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tabControl.Controls.Add(this.tabPageInput);
            this.tabControl.Controls.Add(this.tabPageOutputs);
            this.tabControl.Controls.Add(this.tabPageColumns);
            this.tabControl.Controls.Add(this.tabPageMisc);
            this.tabControl.Controls.Add(this.tabPageWarnings);
            this.tabControl.Location = new System.Drawing.Point(8, 12);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            this.tabControl.Size = new System.Drawing.Size(622, 380);
            this.tabControl.TabIndex = 10;
            this.tabControl.Selected += new System.Windows.Forms.TabControlEventHandler((oo, ee) => 
            {
                string note = string.Empty;

                switch (ee.TabPageIndex)
                {
                    case 0:
                        note = TableDifferenceRes.TabInputDesc;
                        break;

                    case 1:
                        note = TableDifferenceRes.TabOutputsDesc;
                        break;

                    case 2:
                        note = TableDifferenceRes.TabOutColumnsDesc;
                        break;
                        
                    case 3:
                        note = TableDifferenceRes.TabMiscDesc;
                        break;

                    case 4:
                        note = TableDifferenceRes.TabWarnDesc;
                        break;
                }

                DescriptionHeader = note;
            });
            // 
            // tabPageInput
            // 
            this.tabPageInput.Controls.Add(this.dataGridViewOutputColumns);
            this.tabPageInput.Location = new System.Drawing.Point(4, 22);
            this.tabPageInput.Name = "tabPageInput";
            this.tabPageInput.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageInput.Size = new System.Drawing.Size(388, 354);
            this.tabPageInput.TabIndex = 0;
            this.tabPageInput.Text = "Input";
            this.tabPageInput.UseVisualStyleBackColor = true;
            // 
            // dataGridViewOutputColumns
            // 
            this.dataGridViewOutputColumns.AllowUserToAddRows = false;
            this.dataGridViewOutputColumns.AllowUserToDeleteRows = false;
            this.dataGridViewOutputColumns.AllowUserToResizeRows = false;
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Info;
            this.dataGridViewOutputColumns.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
            this.dataGridViewOutputColumns.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dataGridViewOutputColumns.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.dataGridViewOutputColumns.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridViewOutputColumns.Location = new System.Drawing.Point(5, 8);
            this.dataGridViewOutputColumns.Name = "dataGridViewOutputColumns";
            this.dataGridViewOutputColumns.RowHeadersVisible = false;
            this.dataGridViewOutputColumns.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
            this.dataGridViewOutputColumns.Size = new System.Drawing.Size(375, 340);
            this.dataGridViewOutputColumns.TabIndex = 8;
            this.dataGridViewOutputColumns.CellEndEdit += new System.Windows.Forms.DataGridViewCellEventHandler((oo, ee) => {
                if (ee.ColumnIndex == 1 && ee.RowIndex >= 0)
                {
                    DataGridViewRow row = dataGridViewOutputColumns.Rows[ee.RowIndex];
                    TableDifference.Configuration.CheckOptionType checkOption = (TableDifference.Configuration.CheckOptionType)(row.Cells[1].Value);

                    if (checkOption != TableDifference.Configuration.CheckOptionType.CompareToInput)
                        row.Cells[2].Value = 0;

                    if (checkOption != TableDifference.Configuration.CheckOptionType.ValueComparison)
                        row.Cells[3].Value = 0;
                }
            });
            this.dataGridViewOutputColumns.CellEnter += new System.Windows.Forms.DataGridViewCellEventHandler(this.dataGridViewOutputColumns_CellEnter);
            // 
            // tabPageOutputs
            // 
            this.tabPageOutputs.Controls.Add(this.dataGridViewOutputs);
            this.tabPageOutputs.Location = new System.Drawing.Point(4, 22);
            this.tabPageOutputs.Name = "tabPageOutputs";
            this.tabPageOutputs.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageOutputs.Size = new System.Drawing.Size(388, 354);
            this.tabPageOutputs.TabIndex = 1;
            this.tabPageOutputs.Text = "Output";
            this.tabPageOutputs.UseVisualStyleBackColor = true;
            // 
            // dataGridViewOutputs
            // 
            this.dataGridViewOutputs.AllowUserToAddRows = false;
            this.dataGridViewOutputs.AllowUserToDeleteRows = false;
            this.dataGridViewOutputs.AllowUserToResizeRows = false;
            dataGridViewCellStyle2.BackColor = System.Drawing.SystemColors.Info;
            this.dataGridViewOutputs.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle2;
            this.dataGridViewOutputs.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dataGridViewOutputs.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.dataGridViewOutputs.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridViewOutputs.Location = new System.Drawing.Point(5, 8);
            this.dataGridViewOutputs.Name = "dataGridViewOutputs";
            this.dataGridViewOutputs.RowHeadersVisible = false;
            this.dataGridViewOutputs.SelectionMode = System.Windows.Forms.DataGridViewSelectionMode.CellSelect;
            this.dataGridViewOutputs.Size = new System.Drawing.Size(375, 350);
            this.dataGridViewOutputs.TabIndex = 9;
            // 
            // tabPageColumns
            // 
            this.tabPageColumns.Controls.Add(this.dataGridViewInputColumns);
            this.tabPageColumns.Controls.Add(this.comboBoxOutput);
            this.tabPageColumns.Controls.Add(this.labelOutput);
            this.tabPageColumns.Location = new System.Drawing.Point(4, 22);
            this.tabPageColumns.Name = "tabPageColumns";
            this.tabPageColumns.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageColumns.Size = new System.Drawing.Size(388, 354);
            this.tabPageColumns.TabIndex = 2;
            this.tabPageColumns.Text = "Output Columns";
            this.tabPageColumns.UseVisualStyleBackColor = true;
            // 
            // dataGridViewInputColumns
            // 
            this.dataGridViewInputColumns.AllowUserToAddRows = false;
            this.dataGridViewInputColumns.AllowUserToDeleteRows = false;
            this.dataGridViewInputColumns.AllowUserToResizeRows = false;
            dataGridViewCellStyle3.BackColor = System.Drawing.SystemColors.Info;
            this.dataGridViewInputColumns.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle3;
            this.dataGridViewInputColumns.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.dataGridViewInputColumns.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.dataGridViewInputColumns.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.dataGridViewInputColumns.Controls.Add(this.headerCheckBoxColumns);
            this.dataGridViewInputColumns.Location = new System.Drawing.Point(5, 40);
            this.dataGridViewInputColumns.Name = "dataGridViewInputColumns";
            this.dataGridViewInputColumns.RowHeadersVisible = false;
            this.dataGridViewInputColumns.Size = new System.Drawing.Size(375, 310);
            this.dataGridViewInputColumns.TabIndex = 2;
            this.dataGridViewInputColumns.CurrentCellDirtyStateChanged += new System.EventHandler(this.dataGridViewInputColumns_CurrentCellDirtyStateChanged);
            // 
            // labelOutput
            // 
            this.labelOutput.AutoSize = true;
            this.labelOutput.Location = new System.Drawing.Point(2, 10);
            this.labelOutput.Name = "labelOutput";
            this.labelOutput.Size = new System.Drawing.Size(75, 13);
            this.labelOutput.TabIndex = 0;
            this.labelOutput.Text = "Output source:";
            // 
            // tabPageMisc
            // 
            this.tabPageMisc.Controls.Add(this.groupBoxMisc);
            this.tabPageMisc.Controls.Add(this.groupBoxOptions);
            this.tabPageMisc.Location = new System.Drawing.Point(4, 22);
            this.tabPageMisc.Name = "tabPageMisc";
            this.tabPageMisc.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageMisc.Size = new System.Drawing.Size(388, 354);
            this.tabPageMisc.TabIndex = 4;
            this.tabPageMisc.Text = "Miscellaneous";
            this.tabPageMisc.UseVisualStyleBackColor = true;
            // 
            // groupBoxMisc
            // 
            this.groupBoxMisc.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxMisc.Controls.Add(this.checkBoxIncludeColumnsInLog);
            this.groupBoxMisc.Location = new System.Drawing.Point(11, 290);
            this.groupBoxMisc.Name = "groupBoxMisc";
            this.groupBoxMisc.Size = new System.Drawing.Size(365, 55);
            this.groupBoxMisc.TabIndex = 8;
            this.groupBoxMisc.TabStop = false;
            this.groupBoxMisc.Text = "Log";
            this.groupBoxMisc.Visible = true;
            // 
            // groupBoxOptions
            // 
            this.groupBoxOptions.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBoxOptions.AutoSize = true;
            this.groupBoxOptions.Controls.Add(this.checkBoxStringCompareSortStringAsNumber);
            this.groupBoxOptions.Controls.Add(this.checkBoxStringCompareIgnoreSymbols);
            this.groupBoxOptions.Controls.Add(this.checkBoxStringCompareIgnoreNonSpace);
            this.groupBoxOptions.Controls.Add(this.checkBoxStringCompareIgnoreWidth);
            this.groupBoxOptions.Controls.Add(this.checkBoxStringCompareIgnoreKana);
            this.groupBoxOptions.Controls.Add(this.checkBoxStringCompareIgnoreCase);
            this.groupBoxOptions.Controls.Add(this.labelStringCompare);
            this.groupBoxOptions.Controls.Add(this.textBoxStringCompare);
            this.groupBoxOptions.Location = new System.Drawing.Point(11, 16);
            this.groupBoxOptions.Name = "groupBoxOptions";
            this.groupBoxOptions.Size = new System.Drawing.Size(365, 272);
            this.groupBoxOptions.TabIndex = 3;
            this.groupBoxOptions.TabStop = false;
            this.groupBoxOptions.Text = "Comparison";
            // 
            // labelStringCompare
            // 
            this.labelStringCompare.AutoSize = true;
            this.labelStringCompare.Location = new System.Drawing.Point(15, 28);
            this.labelStringCompare.Name = "labelStringCompare";
            this.labelStringCompare.Size = new System.Drawing.Size(89, 13);
            this.labelStringCompare.TabIndex = 0;
            this.labelStringCompare.Text = "String culture id:";
            // 
            // tabPageWarnings
            // 
            this.tabPageWarnings.Controls.Add(this.dataGridViewWarnings);
            this.tabPageWarnings.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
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
            dataGridViewCellStyle4.BackColor = System.Drawing.SystemColors.Info;
            this.dataGridViewWarnings.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle4;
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
            // labelTutorials
            // 
            this.labelTutorials.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.labelTutorials.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.labelTutorials.Location = new System.Drawing.Point(8, 400);
            this.labelTutorials.Name = "labelTutorials";
            this.labelTutorials.Size = new System.Drawing.Size(622, 2);
            this.labelTutorials.TabIndex = 11;
            // 
            // buttonHelp
            // 
            this.buttonHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.buttonHelp.AutoSize = true;
            this.buttonHelp.Location = new System.Drawing.Point(8, 432);
            this.buttonHelp.Name = "buttonHelp";
            this.buttonHelp.Size = new System.Drawing.Size(75, 23);
            this.buttonHelp.TabIndex = 12;
            this.buttonHelp.Text = "&Help";
            this.buttonHelp.UseVisualStyleBackColor = true;
            this.buttonHelp.Click += new System.EventHandler(this.buttonHelp_Click);
            // 
            // labelVersion
            // 
            this.labelVersion.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.labelVersion.AutoSize = true;
            this.labelVersion.Location = new System.Drawing.Point(400, 393);
            this.labelVersion.Name = "labelVersion";
            this.labelVersion.Size = new System.Drawing.Size(84, 13);
            this.labelVersion.TabIndex = 13;
            this.labelVersion.Text = "Table Difference";
            // 
            // TableDifferenceForm
            // 
            this.AcceptButton = this.buttonOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(640, 464);
            this.Controls.Add(this.linkLabelTutorials);
            this.Controls.Add(this.labelVersion);
            this.Controls.Add(this.buttonHelp);
            this.Controls.Add(this.labelTutorials);
            this.Controls.Add(this.tabControl);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOK);
            this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.MinimumSize = new System.Drawing.Size(650, 500);
            this.Name = "TableDifferenceForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Table Difference";
            ((System.ComponentModel.ISupportInitialize)(this.dataSet1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataTable1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.dataTable2)).EndInit();
            this.tabControl.ResumeLayout(false);
            this.tabPageInput.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewOutputColumns)).EndInit();
            this.tabPageOutputs.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewOutputs)).EndInit();
            this.tabPageColumns.ResumeLayout(false);
            this.tabPageColumns.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewInputColumns)).EndInit();
            this.dataGridViewInputColumns.ResumeLayout(false);
            this.tabPageMisc.ResumeLayout(false);
            this.tabPageMisc.PerformLayout();
            this.groupBoxMisc.ResumeLayout(false);
            this.groupBoxMisc.PerformLayout();
            this.groupBoxOptions.ResumeLayout(false);
            this.groupBoxOptions.PerformLayout();
            this.tabPageWarnings.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.dataGridViewWarnings)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bindingSourceOutputColumnTypes)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bindingSourceColumns)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bindingSourceOutputFlows)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.bindingSourceWarnings)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        #endregion

    }
}
