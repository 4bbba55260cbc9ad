/*
 * Hosts the editor dialog for a table-difference data flow component. It wraps the component in
 * one TableDifference.Configuration and binds it to four grids, an output-flow combo and a set of
 * string-compare and log checkboxes. Grid edits reach the configuration through binding sources. A
 * change to the current item of the column-types or output-flows source rebuilds the output list
 * and reloads the per-flow column grid. OK copies the remaining controls back, validates and
 * saves, and keeps the dialog open if any step throws. InitializeComponent must run before any
 * binding, because the bind methods use the controls it creates.
 */
using Microsoft.DataTransformationServices.Design;
using Microsoft.SqlServer.Dts.Design;
using System;
using System.ComponentModel;
using System.Data;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;

namespace WelreRio.SqlServer.SSIS
{
    [HelpContext("http://www.vendor.example/ssis/table-difference")]
    sealed class TableDifferenceForm : BaseForm
    {
        /// <summary>
        /// The configuration that every grid, combo and checkbox reads from and writes to. It is
        /// created once in the constructor and persisted only by OnOK.
        /// </summary>
        TableDifference.Configuration _ostConfig;

        /// <summary>
        /// The bind calls need the controls from InitializeComponent, so they must follow it.
        /// ScaleByDpi runs after all grid columns have been built.
        /// </summary>
        public TableDifferenceForm(DtsComponentUI componentUI) : base(Res.TableDifference.Icon, Res.TableDifference.TabInputDesc, OnLoadHandling.None)
        {
            InitializeComponent();

            _ostConfig = new TableDifference.Configuration(componentUI.ComponentObject, true);

            BindOutputColumnGrid();
            BindOutputFlowGrid();
            BindOutputColumnCombo();
            BindWarningGrid();
            BindMisc();

            ScaleByDpi();
        }

        /// <summary>
        /// Runs before the OK button's DialogResult.OK closes the form. Properties are assigned in
        /// order, so a failure later in the sequence leaves the earlier values already written into
        /// _ostConfig. Convert.ToInt32 throws for text that is not an integer, such as "abc", and
        /// that exception lands in the catch like a failed CheckConfiguration or Save.
        /// </summary>
        void OnOK(object sender, EventArgs e)
        {
            try
            {
                _ostConfig.StringCompareCultureId = Convert.ToInt32(_tbCultureId.Text);
                _ostConfig.StringCompareIgnoreCase = _cbIgnoreCase.Checked;
                _ostConfig.StringCompareIgnoreKana = _cbIgnoreKana.Checked;
                _ostConfig.StringCompareIgnoreWidth = _cbIgnoreWidth.Checked;
                _ostConfig.StringCompareIgnoreNonSpace = _cbIgnoreNonSpace.Checked;
                _ostConfig.StringCompareIgnoreSymbols = _cbIgnoreSymbols.Checked;
                _ostConfig.StringCompareSort = _cbSortSensivity.Checked;
                _ostConfig.IncludeInputColumnsInLogOutput = _cbIncludeInputColumnsInLogOutput.Checked;
                _ostConfig.CheckConfiguration();
                _ostConfig.Save();
            }
            catch (Exception exception)
            {
                // Forces the column-types grid to re-read every item and its property metadata
                // from the configuration before the error is shown.
                _outputColumnTypesBindingSource.ResetBindings(true);
                UtilsUI.ShowException(exception);
                // Overrides the OK button's DialogResult so the form stays open with the user's
                // edits instead of closing.
                DialogResult = DialogResult.None;
            }
        }

        /// <summary>
        /// Nothing is copied back or saved here, so all edits stay only in the unsaved _ostConfig.
        /// </summary>
        void OnCancel(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Wired to CellEndEdit of _dgvOutputColumns, not CellEnter. Column indices follow
        /// BindOutputColumnGrid: 0 name, 1 check option, 2 tolerance, 3 compare. When an edit of
        /// the check option ends, the value that no longer applies is zeroed. Choosing Compare
        /// zeroes tolerance and keeps compare. Any option other than Tolerance or Compare zeroes
        /// both. RowIndex &gt;= 0 excludes the header row.
        /// </summary>
        void OnLogOuputColumnsCellEnter(object sender, DataGridViewCellEventArgs e)
        {
            if (e.ColumnIndex == 1 && e.RowIndex >= 0)
            {
                DataGridViewRow dataGridViewRow = _dgvOutputColumns.Rows[e.RowIndex];
                TableDifference.Configuration.CheckOptionType checkOption = (TableDifference.Configuration.CheckOptionType)dataGridViewRow.Cells[1].Value;
                if (checkOption != TableDifference.Configuration.CheckOptionType.Tolerance)
                {
                    dataGridViewRow.Cells[2].Value = 0;
                }
                if (checkOption != TableDifference.Configuration.CheckOptionType.Compare)
                {
                    dataGridViewRow.Cells[3].Value = 0;
                }
            }
        }

        /// <summary>
        /// Wired to CellEnter, so the lock is set before the user can start typing in the cell.
        /// Tolerance is editable only under the Tolerance option, and compare only under Compare.
        /// Other columns are left as they are.
        /// </summary>
        void OnOutputColumnTypesCellEnter(object sender, DataGridViewCellEventArgs e)
        {
            DataGridViewRow dataGridViewRow = _dgvOutputColumns.Rows[e.RowIndex];
            switch (e.ColumnIndex)
            {
                case 2:
                    dataGridViewRow.Cells[2].ReadOnly = ((TableDifference.Configuration.CheckOptionType)dataGridViewRow.Cells[1].Value != TableDifference.Configuration.CheckOptionType.Tolerance);
                    break;
                case 3:
                    dataGridViewRow.Cells[3].ReadOnly = ((TableDifference.Configuration.CheckOptionType)dataGridViewRow.Cells[1].Value != TableDifference.Configuration.CheckOptionType.Compare);
                    break;
            }
        }

        /// <summary>
        /// One-way copy from the configuration into the Misc tab. OnOK performs the reverse
        /// mapping, so any new option must be added in both places.
        /// </summary>
        void BindMisc()
        {
            _tbCultureId.Text = _ostConfig.StringCompareCultureId.ToString();
            _cbIgnoreCase.Checked = _ostConfig.StringCompareIgnoreCase;
            _cbIgnoreKana.Checked = _ostConfig.StringCompareIgnoreKana;
            _cbIgnoreWidth.Checked = _ostConfig.StringCompareIgnoreWidth;
            _cbIgnoreNonSpace.Checked = _ostConfig.StringCompareIgnoreNonSpace;
            _cbIgnoreSymbols.Checked = _ostConfig.StringCompareIgnoreSymbols;
            _cbSortSensivity.Checked = _ostConfig.StringCompareSort;
            _cbIncludeInputColumnsInLogOutput.Checked = _ostConfig.IncludeInputColumnsInLogOutput;
        }

        /// <summary>
        /// Columns are cleared and rebuilt, and auto-generation is off, so only these four appear.
        /// FillWeight values are relative shares of the width: 10+22+50+8 = 90, so the destination
        /// name column gets 50/90, about 56%. Edits here raise CurrentItemChanged on
        /// _outputFlowsBindingSource, which calls OnRefreshLinkedOutputFlowOutputs.
        /// </summary>
        void BindOutputFlowGrid()
        {
            _outputFlowsBindingSource.DataSource = _ostConfig.OutputFlows;
            _dgvOutputFlows.AutoGenerateColumns = false;
            _dgvOutputFlows.DataSource = _outputFlowsBindingSource;

            _dgvOutputFlows.Columns.Clear();

            //checkbox
            DataGridViewCheckBoxColumn dgvColumn1 = new DataGridViewCheckBoxColumn();
            dgvColumn1.HeaderText = Res.TableDifference.GridColumnOutputSelected;
            dgvColumn1.DataPropertyName = Consts.SelectedCN;
            dgvColumn1.FillWeight = 10;
            dgvColumn1.ReadOnly = false;
            dgvColumn1.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            _dgvOutputFlows.Columns.Add(dgvColumn1);

            // output column
            DataGridViewTextBoxColumn dgvColumn2 = new DataGridViewTextBoxColumn();
            dgvColumn2.HeaderText = Res.TableDifference.GridColumnOutputOutputType;
            dgvColumn2.DataPropertyName = Consts.NameCN;
            dgvColumn2.FillWeight = 22;
            dgvColumn2.ReadOnly = false;
            dgvColumn2.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            _dgvOutputFlows.Columns.Add(dgvColumn2);

            //destination ouput name
            DataGridViewTextBoxColumn dgvColumn3 = new DataGridViewTextBoxColumn();
            dgvColumn3.HeaderText = Consts.DestOutputNameCN;
            dgvColumn3.DataPropertyName = Consts.DestOutputNameCN;
            dgvColumn3.FillWeight = 50;
            dgvColumn3.ReadOnly = false;
            dgvColumn3.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            _dgvOutputFlows.Columns.Add(dgvColumn3);

            //output columns
            DataGridViewTextBoxColumn dgvColumn4 = new DataGridViewTextBoxColumn();
            dgvColumn4.HeaderText = Res.TableDifference.GridColumnOutputColumns;
            dgvColumn4.DataPropertyName = Consts.CompareCN;
            dgvColumn4.FillWeight = 8;
            dgvColumn4.ReadOnly = true;
            dgvColumn4.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            _dgvOutputFlows.Columns.Add(dgvColumn4);

        }

        /// <summary>
        /// Column order fixes the indices 0 to 3 that OnLogOuputColumnsCellEnter and
        /// OnOutputColumnTypesCellEnter use by number, so reordering these columns breaks both
        /// handlers. Weights 50/20/15/15 total 100, so they read directly as percentages.
        /// </summary>
        void BindOutputColumnGrid()
        {
            _outputColumnTypesBindingSource.DataSource = _ostConfig.OutputColumnTypes;
            _dgvOutputColumns.AutoGenerateColumns = false;
            _dgvOutputColumns.DataSource = _outputColumnTypesBindingSource;

            _dgvOutputColumns.Columns.Clear();

            //column name
            DataGridViewTextBoxColumn dgvColumn1 = new DataGridViewTextBoxColumn();
            dgvColumn1.HeaderText = Res.TableDifference.GridColumnColumnDataType;
            dgvColumn1.DataPropertyName = Consts.NameCN;
            dgvColumn1.FillWeight = 50;
            dgvColumn1.ReadOnly = true;
            dgvColumn1.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            _dgvOutputColumns.Columns.Add(dgvColumn1);
            
            //check option
            DataGridViewComboBoxColumn dgvColumn2 = new DataGridViewComboBoxColumn();
            dgvColumn2.HeaderText = Res.TableDifference.GridColumnColumnCheck;
            dgvColumn2.DataPropertyName = Consts.CheckOptionCN;
            // The combo lists the shared CheckOptions items, shows their Name and stores their Id
            // in the item's check option property. DisplayStyle Nothing hides the drop-down button
            // until the cell is edited.
            dgvColumn2.DataSource = TableDifference.Configuration.CheckOptions;
            dgvColumn2.DisplayMember = Consts.NameCN;
            dgvColumn2.ValueMember = Consts.IdCN;
            dgvColumn2.FillWeight = 20;
            dgvColumn2.DisplayStyle = DataGridViewComboBoxDisplayStyle.Nothing;
            dgvColumn2.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            _dgvOutputColumns.Columns.Add(dgvColumn2);
            
            //tolerance
            DataGridViewTextBoxColumn dgvColumn3 = new DataGridViewTextBoxColumn();
            dgvColumn3.HeaderText = Consts.ToleranceCN;
            dgvColumn3.DataPropertyName = Consts.ToleranceCN;
            dgvColumn3.FillWeight = 15;
            dgvColumn3.ReadOnly = false;
            dgvColumn3.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            _dgvOutputColumns.Columns.Add(dgvColumn3);
            
            //compare
            DataGridViewTextBoxColumn dgvColumn4 = new DataGridViewTextBoxColumn();
            dgvColumn4.HeaderText = Res.TableDifference.GridColumnColumnCompare;
            dgvColumn4.DataPropertyName = Consts.CompareCN;
            dgvColumn4.FillWeight = 15;
            dgvColumn4.ReadOnly = false;
            dgvColumn4.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            _dgvOutputColumns.Columns.Add(dgvColumn4);
        }

        /// <summary>
        /// The Log flow is left out, so its columns cannot be chosen on this tab. Setting
        /// SelectedIndex in code does not raise SelectionChangeCommitted, so the columns are bound
        /// explicitly. With no eligible flow, the per-flow grid keeps whatever binding it had
        /// before.
        /// </summary>
        void BindOutputColumnCombo()
        {
            _cmbOutputFlows.Items.Clear();

            foreach (TableDifference.Configuration.OutputFlow outputFlow in _ostConfig.OutputFlows)
            {
                if (outputFlow.Type != TableDifference.Configuration.OutputType.Log)
                {
                    _cmbOutputFlows.Items.Add(outputFlow);
                }
            }

            if (_cmbOutputFlows.Items.Count > 0)
            {
                _cmbOutputFlows.SelectedIndex = 0;
                BindOutputColumns((TableDifference.Configuration.OutputFlow)_cmbOutputFlows.SelectedItem);
            }
        }

        /// <summary>
        /// Wired to SelectionChangeCommitted, which fires only when the user picks an entry, not
        /// when code sets the selection.
        /// </summary>
        void OnOutputFlowSelectionChanged(object sender, EventArgs e)
        {
            BindOutputColumns((TableDifference.Configuration.OutputFlow)_cmbOutputFlows.SelectedItem);
        }

        /// <summary>
        /// Fills _dvgOutputColumns, the per-flow grid on the third tab, which is separate from
        /// _dgvOutputColumns on the first. Columns are rebuilt on every flow switch. Column 0 holds
        /// the selection flag that RefreshSelectAllState and OnSelectAllCheckedChanged read by
        /// index.
        /// </summary>
        void BindOutputColumns(TableDifference.Configuration.OutputFlow outputFlow)
        {
            _outputColumnsBindingSource.DataSource = outputFlow.Columns;
            _dvgOutputColumns.AutoGenerateColumns = false;
            _dvgOutputColumns.DataSource = _outputColumnsBindingSource;

            _dvgOutputColumns.Columns.Clear();
            
            //checkbox
            DataGridViewCheckBoxColumn dgvColumn1 = new DataGridViewCheckBoxColumn();
            dgvColumn1.HeaderText = string.Empty;
            dgvColumn1.DataPropertyName = Consts.SelectedCN;
            dgvColumn1.FillWeight = 10;
            dgvColumn1.ReadOnly = false;
            dgvColumn1.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            _dvgOutputColumns.Columns.Add(dgvColumn1);

            //column name
            DataGridViewTextBoxColumn dgvColumn2 = new DataGridViewTextBoxColumn();
            dgvColumn2.HeaderText = Res.TableDifference.GridColumnColumnName;
            dgvColumn2.DataPropertyName = Consts.NameCN;
            dgvColumn2.FillWeight = 40;
            dgvColumn2.ReadOnly = false;
            dgvColumn2.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            _dvgOutputColumns.Columns.Add(dgvColumn2);

            // destination column
            DataGridViewTextBoxColumn dgvColumn3 = new DataGridViewTextBoxColumn();
            dgvColumn3.HeaderText = Res.TableDifference.GridColumnColumnDestColumn;
            dgvColumn3.DataPropertyName = Consts.DestColumnNameCN;
            dgvColumn3.FillWeight = 40;
            dgvColumn3.ReadOnly = true;
            dgvColumn3.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            _dvgOutputColumns.Columns.Add(dgvColumn3);

            // select all state
            RefreshSelectAllState();
        }

        /// <summary>
        /// A single read-only column shows each warning item's DestOutputNameCN property.
        /// </summary>
        void BindWarningGrid()
        {
            _warningsBindingSource.DataSource = _ostConfig.Warnings;
            _dgvWarnings.AutoGenerateColumns = false;
            _dgvWarnings.DataSource = _warningsBindingSource;

            _dgvWarnings.Columns.Clear();

            //warning
            DataGridViewTextBoxColumn dgvColumn1 = new DataGridViewTextBoxColumn();
            dgvColumn1.HeaderText = Res.TableDifference.GridColumnWarnings;
            dgvColumn1.DataPropertyName = Consts.DestOutputNameCN;
            dgvColumn1.FillWeight = 100;
            dgvColumn1.ReadOnly = true;
            dgvColumn1.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            _dgvWarnings.Columns.Add(dgvColumn1);

        }

        /// <summary>
        /// Raised by the output-flows binding source when its current item changes. The output list
        /// is rebuilt and the combo repopulated, which resets the selection to the first non-log
        /// flow.
        /// </summary>
        void OnRefreshLinkedOutputFlowOutputs(object sender, EventArgs e)
        {
            _ostConfig.RefreshOutputList();
            BindOutputColumnCombo();
        }

        /// <summary>
        /// Raised by the column-types binding source. Refresh only repaints the flows grid; the
        /// data is rebuilt by the two calls that follow.
        /// </summary>
        void OnRefreshOutputColumns(object sender, EventArgs e)
        {
            _dgvOutputFlows.Refresh();
            _ostConfig.RefreshOutputList();
            BindOutputColumnCombo();
        }

        /// <summary>
        /// Any failure from Process.Start with the link text is shown to the user instead of
        /// escaping the event handler.
        /// </summary>
        void OnOutputLinkClicked(object sender, LinkLabelLinkClickedEventArgs e)
        {
            try
            {
                System.Diagnostics.Process.Start(_linkOutput.Text);
            }
            catch (Exception exception)
            {
                UtilsUI.ShowException(exception);
            }
        }

        void OnHelp(object sender, EventArgs e)
        {
            // ShowException is passed as the callback for errors raised while showing help.
            UtilsUI.ShowHelp(this, UtilsUI.ShowException);
        }

        /// <summary>
        /// TabPageIndex is the page's position in _tabControl, in the order pages were added:
        /// column types, flows, columns, misc, warnings. It is not the TabIndex property, which is
        /// 4 for misc and 3 for warnings. An index outside 0 to 4 leaves the description empty.
        /// </summary>
        void OnTabIndexChanged(object sender, TabControlEventArgs e)
        {
            // set the proper description
            string strDescriptionMessage = string.Empty;
            switch (e.TabPageIndex)
            {
                case 0: strDescriptionMessage = Res.TableDifference.TabInputDesc; break;
                case 1: strDescriptionMessage = Res.TableDifference.TabOutputsDesc; break;
                case 2: strDescriptionMessage = Res.TableDifference.TabOutColumnsDesc; break;
                case 3: strDescriptionMessage = Res.TableDifference.TabMiscDesc; break;
                case 4: strDescriptionMessage = Res.TableDifference.TabWarnDesc; break;
            }
            // The label is looked up by name inside the base form's controls, so both names must
            // exist there.
            Controls["tlpMain"].Controls["_lblDescription"].Text = strDescriptionMessage;
        }

        /// <summary>
        /// Counts checked rows but stops at the first unchecked row once at least one checked row
        /// has been seen. The count therefore equals the row count only when every row is checked.
        /// Example: [T,T,F,T] stops at 2, 2 ≠ 4, Indeterminate. [F,T] gives 1 ≠ 2, Indeterminate.
        /// [T,T] gives Checked. An empty grid gives 0, Unchecked, because that test comes before
        /// the equality test.
        /// </summary>
        void RefreshSelectAllState()
        {
            int iSelectedColumnCount = 0;

            foreach (DataGridViewRow dataGridViewRow in _dvgOutputColumns.Rows)
            {
                if ((bool)dataGridViewRow.Cells[0].Value)
                {
                    iSelectedColumnCount++;
                }
                else
                {
                    if (iSelectedColumnCount > 0)
                    {
                        break;
                    }
                }
            }

            if (iSelectedColumnCount == 0)
            {
                _cbSelectAll.CheckState = CheckState.Unchecked;
            }
            else if (iSelectedColumnCount == _dvgOutputColumns.Rows.Count)
            {
                _cbSelectAll.CheckState = CheckState.Checked;
            }
            else
            {
                _cbSelectAll.CheckState = CheckState.Indeterminate;
            }
        }

        /// <summary>
        /// Wired to CurrentCellDirtyStateChanged. A toggled checkbox cell stays uncommitted until
        /// it leaves edit mode, so CommitEdit pushes the value right away and the header state is
        /// recomputed from it.
        /// </summary>
        void OnOutputColumnsCellValueChanged(object sender, EventArgs e)
        {
            if (_dvgOutputColumns.CurrentCell.ColumnIndex == 0)
            {
                _dvgOutputColumns.CommitEdit(DataGridViewDataErrorContexts.Parsing | DataGridViewDataErrorContexts.Commit);
                RefreshSelectAllState();
            }
        }

        /// <summary>
        /// Wired to Click, which runs after the click has already toggled _cbSelectAll. Only the
        /// Checked state selects rows; any other state clears every row. Writing to the cells
        /// updates the bound column items, and the header already matches the result, so no refresh
        /// is needed.
        /// </summary>
        void OnSelectAllCheckedChanged(object sender, EventArgs e)
        {
            bool bIsChecked = (_cbSelectAll.CheckState == CheckState.Checked);

            foreach (DataGridViewRow dataGridViewRow in _dvgOutputColumns.Rows)
            {
                dataGridViewRow.Cells[0].Value = bIsChecked;
            }
        }

        /// <summary>
        /// components owns the tooltip and the four binding sources, which were created with it as
        /// their container.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Creates and lays out the controls and wires their events. CellEndEdit and CellEnter go
        /// to the column-types handlers. CurrentCellDirtyStateChanged goes to the per-flow grid
        /// handler. The select-all Click, both CurrentItemChanged events, the tab Selected event
        /// and the buttons are wired too. The DataSet and DataTables built here are not the grids'
        /// data sources; the bind methods later bind the grids to configuration collections.
        /// </summary>
        void InitializeComponent()
        {
            this.components = new Container();
            DataGridViewCellStyle outputColumnTypesAlternatingStyle = new DataGridViewCellStyle();
            DataGridViewCellStyle outputFlowsAlternatingStyle = new DataGridViewCellStyle();
            DataGridViewCellStyle outputColumnsAlternatingStyle = new DataGridViewCellStyle();
            DataGridViewCellStyle warningsAlternatingStyle = new DataGridViewCellStyle();
            this._btnOK = new Button();
            this._btnCancel = new Button();
            this._dataSet = new DataSet();
            this._dtOutputColumnTypes = new DataTable();
            this._dcName = new DataColumn();
            this._dcTolerance = new DataColumn();
            this._dcCompare = new DataColumn();
            this._dcCheckOption = new DataColumn();
            this._dtCheckOptions = new DataTable();
            this._dcId = new DataColumn();
            this._dcCheckOptionText = new DataColumn();
            this._toolTip = new ToolTip(this.components);
            this._cmbOutputFlows = new ComboBox();
            this._tbCultureId = new TextBox();
            this._cbIgnoreCase = new CheckBox();
            this._cbIncludeInputColumnsInLogOutput = new CheckBox();
            this._cbIgnoreKana = new CheckBox();
            this._cbIgnoreWidth = new CheckBox();
            this._cbIgnoreNonSpace = new CheckBox();
            this._cbIgnoreSymbols = new CheckBox();
            this._cbSortSensivity = new CheckBox();
            this._cbSelectAll = new CheckBox();
            this._linkOutput = new LinkLabel();
            this._tabControl = new TabControl();
            this._tpOutputColumnTypes = new TabPage();
            this._dgvOutputColumns = new DataGridView();
            this._tpOutputFlows = new TabPage();
            this._dgvOutputFlows = new DataGridView();
            this._tpOutputColumns = new TabPage();
            this._dvgOutputColumns = new DataGridView();
            this._lblOutputFlow = new Label();
            this._tpMisc = new TabPage();
            this._gbLogOutput = new GroupBox();
            this._gbStringCompare = new GroupBox();
            this._lblCultureId = new Label();
            this._tpWarnings = new TabPage();
            this._dgvWarnings = new DataGridView();
            this._outputColumnTypesBindingSource = new BindingSource(this.components);
            this._outputColumnsBindingSource = new BindingSource(this.components);
            this._outputFlowsBindingSource = new BindingSource(this.components);
            this._warningsBindingSource = new BindingSource(this.components);
            this._lblSeparator = new Label();
            this._btnHelp = new Button();
            this._lblOutputInfo = new Label();
            ((ISupportInitialize)(this._dataSet)).BeginInit();
            ((ISupportInitialize)(this._dtOutputColumnTypes)).BeginInit();
            ((ISupportInitialize)(this._dtCheckOptions)).BeginInit();
            this._tabControl.SuspendLayout();
            this._tpOutputColumnTypes.SuspendLayout();
            ((ISupportInitialize)(this._dgvOutputColumns)).BeginInit();
            this._tpOutputFlows.SuspendLayout();
            ((ISupportInitialize)(this._dgvOutputFlows)).BeginInit();
            this._tpOutputColumns.SuspendLayout();
            ((ISupportInitialize)(this._dvgOutputColumns)).BeginInit();
            this._dvgOutputColumns.SuspendLayout();
            this._tpMisc.SuspendLayout();
            this._gbLogOutput.SuspendLayout();
            this._gbStringCompare.SuspendLayout();
            this._tpWarnings.SuspendLayout();
            ((ISupportInitialize)(this._dgvWarnings)).BeginInit();
            ((ISupportInitialize)(this._outputColumnTypesBindingSource)).BeginInit();
            ((ISupportInitialize)(this._outputColumnsBindingSource)).BeginInit();
            ((ISupportInitialize)(this._outputFlowsBindingSource)).BeginInit();
            ((ISupportInitialize)(this._warningsBindingSource)).BeginInit();
            this.SuspendLayout();
            // 
            // _btnOK
            // 
            this._btnOK.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this._btnOK.AutoSize = true;
            this._btnOK.DialogResult = DialogResult.OK;
            this._btnOK.Location = new Point(472, 432);
            this._btnOK.Name = "_btnOK";
            this._btnOK.Size = new Size(75, 23);
            this._btnOK.TabIndex = 0;
            this._btnOK.Text = "";
            this._btnOK.UseVisualStyleBackColor = true;
            this._btnOK.Click += new EventHandler(this.OnOK);
            // 
            // _btnCancel
            // 
            this._btnCancel.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this._btnCancel.AutoSize = true;
            this._btnCancel.DialogResult = DialogResult.Cancel;
            this._btnCancel.Location = new Point(552, 432);
            this._btnCancel.Name = "_btnCancel";
            this._btnCancel.Size = new Size(75, 23);
            this._btnCancel.TabIndex = 1;
            this._btnCancel.Text = "";
            this._btnCancel.UseVisualStyleBackColor = true;
            this._btnCancel.Click += new EventHandler(this.OnCancel);
            // 
            // _dataSet
            // 
            this._dataSet.DataSetName = "";
            this._dataSet.Tables.AddRange(new DataTable[] {
            this._dtOutputColumnTypes,
            this._dtCheckOptions});
            // 
            // _dtOutputColumnTypes
            // 
            this._dtOutputColumnTypes.Columns.AddRange(new DataColumn[] {
            this._dcName,
            this._dcTolerance,
            this._dcCompare,
            this._dcCheckOption});
            this._dtOutputColumnTypes.TableName = "";
            // 
            // _dcName
            // 
            this._dcName.ColumnName = Consts.NameCN;
            // 
            // _dcTolerance
            // 
            this._dcTolerance.ColumnName = Consts.ToleranceCN;
            this._dcTolerance.DataType = typeof(short);
            // 
            // _dcCompare
            // 
            this._dcCompare.ColumnName = Consts.CompareCN;
            this._dcCompare.DataType = typeof(short);
            // 
            // _dcCheckOption
            // 
            this._dcCheckOption.ColumnName = Consts.CheckOptionCN;
            this._dcCheckOption.DataType = typeof(short);
            // 
            // _dtCheckOptions
            // 
            this._dtCheckOptions.Columns.AddRange(new DataColumn[] {
            this._dcId,
            this._dcCheckOptionText});
            this._dtCheckOptions.TableName = "";
            // 
            // _dcId
            // 
            this._dcId.ColumnName = Consts.IdCN;
            this._dcId.DataType = typeof(short);
            // 
            // _dcCheckOptionText
            // 
            this._dcCheckOptionText.ColumnName = Consts.DestOutputNameCN;
            // 
            // _toolTip
            // 
            this._toolTip.IsBalloon = true;
            this._toolTip.ToolTipIcon = ToolTipIcon.Info;
            // 
            // _cmbOutputFlows
            // 
            this._cmbOutputFlows.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
            this._cmbOutputFlows.DropDownStyle = ComboBoxStyle.DropDownList;
            this._cmbOutputFlows.FormattingEnabled = true;
            this._cmbOutputFlows.Location = new Point(100, 7);
            this._cmbOutputFlows.Name = "_cmbOutputFlows";
            this._cmbOutputFlows.Size = new Size(280, 21);
            this._cmbOutputFlows.TabIndex = 1;
            this._toolTip.SetToolTip(this._cmbOutputFlows, "");
            this._cmbOutputFlows.SelectionChangeCommitted += new EventHandler(this.OnOutputFlowSelectionChanged);
            // 
            // _tbCultureId
            // 
            this._tbCultureId.Location = new Point(145, 25);
            this._tbCultureId.Name = "_tbCultureId";
            this._tbCultureId.Size = new Size(81, 21);
            this._tbCultureId.TabIndex = 1;
            this._toolTip.SetToolTip(this._tbCultureId, "");
            // 
            // _cbIgnoreCase
            // 
            this._cbIgnoreCase.AutoSize = true;
            this._cbIgnoreCase.CheckAlign = ContentAlignment.MiddleRight;
            this._cbIgnoreCase.Location = new Point(15, 60);
            this._cbIgnoreCase.Name = "_cbIgnoreCase";
            this._cbIgnoreCase.Size = new Size(83, 17);
            this._cbIgnoreCase.TabIndex = 2;
            this._cbIgnoreCase.Text = "";
            this._toolTip.SetToolTip(this._cbIgnoreCase, "");
            this._cbIgnoreCase.UseVisualStyleBackColor = true;
            // 
            // _cbIncludeInputColumnsInLogOutput
            // 
            this._cbIncludeInputColumnsInLogOutput.AutoSize = true;
            this._cbIncludeInputColumnsInLogOutput.CheckAlign = ContentAlignment.MiddleRight;
            this._cbIncludeInputColumnsInLogOutput.Location = new Point(17, 19);
            this._cbIncludeInputColumnsInLogOutput.Name = "_cbIncludeInputColumnsInLogOutput";
            this._cbIncludeInputColumnsInLogOutput.Size = new Size(110, 17);
            this._cbIncludeInputColumnsInLogOutput.TabIndex = 9;
            this._cbIncludeInputColumnsInLogOutput.Text = "";
            this._toolTip.SetToolTip(this._cbIncludeInputColumnsInLogOutput, "");
            this._cbIncludeInputColumnsInLogOutput.UseVisualStyleBackColor = true;
            // 
            // _cbIgnoreKana
            // 
            this._cbIgnoreKana.AutoSize = true;
            this._cbIgnoreKana.CheckAlign = ContentAlignment.MiddleRight;
            this._cbIgnoreKana.Location = new Point(15, 95);
            this._cbIgnoreKana.Name = "_cbIgnoreKana";
            this._cbIgnoreKana.Size = new Size(109, 17);
            this._cbIgnoreKana.TabIndex = 3;
            this._cbIgnoreKana.Text = "";
            this._toolTip.SetToolTip(this._cbIgnoreKana, "");
            this._cbIgnoreKana.UseVisualStyleBackColor = true;
            // 
            // _cbIgnoreWidth
            // 
            this._cbIgnoreWidth.AutoSize = true;
            this._cbIgnoreWidth.CheckAlign = ContentAlignment.MiddleRight;
            this._cbIgnoreWidth.Location = new Point(15, 130);
            this._cbIgnoreWidth.Name = "_cbIgnoreWidth";
            this._cbIgnoreWidth.Size = new Size(136, 17);
            this._cbIgnoreWidth.TabIndex = 4;
            this._cbIgnoreWidth.Text = "";
            this._toolTip.SetToolTip(this._cbIgnoreWidth, "");
            this._cbIgnoreWidth.UseVisualStyleBackColor = true;
            // 
            // _cbIgnoreNonSpace
            // 
            this._cbIgnoreNonSpace.AutoSize = true;
            this._cbIgnoreNonSpace.CheckAlign = ContentAlignment.MiddleRight;
            this._cbIgnoreNonSpace.Location = new Point(15, 165);
            this._cbIgnoreNonSpace.Name = "_cbIgnoreNonSpace";
            this._cbIgnoreNonSpace.Size = new Size(169, 17);
            this._cbIgnoreNonSpace.TabIndex = 5;
            this._cbIgnoreNonSpace.Text = "";
            this._toolTip.SetToolTip(this._cbIgnoreNonSpace, "");
            this._cbIgnoreNonSpace.UseVisualStyleBackColor = true;
            // 
            // _cbIgnoreSymbols
            // 
            this._cbIgnoreSymbols.AutoSize = true;
            this._cbIgnoreSymbols.CheckAlign = ContentAlignment.MiddleRight;
            this._cbIgnoreSymbols.Location = new Point(15, 200);
            this._cbIgnoreSymbols.Name = "_cbIgnoreSymbols";
            this._cbIgnoreSymbols.Size = new Size(99, 17);
            this._cbIgnoreSymbols.TabIndex = 6;
            this._cbIgnoreSymbols.Text = "";
            this._toolTip.SetToolTip(this._cbIgnoreSymbols, "");
            this._cbIgnoreSymbols.UseVisualStyleBackColor = true;
            // 
            // _cbSortSensivity
            // 
            this._cbSortSensivity.AutoSize = true;
            this._cbSortSensivity.CheckAlign = ContentAlignment.MiddleRight;
            this._cbSortSensivity.Location = new Point(15, 235);
            this._cbSortSensivity.Name = "_cbSortSensivity";
            this._cbSortSensivity.Size = new Size(161, 17);
            this._cbSortSensivity.TabIndex = 7;
            this._cbSortSensivity.Text = "";
            this._toolTip.SetToolTip(this._cbSortSensivity, "");
            this._cbSortSensivity.UseVisualStyleBackColor = true;
            // 
            // _cbSelectAll
            // 
            this._cbSelectAll.Location = new Point(14, 5);
            this._cbSelectAll.Name = "_cbSelectAll";
            this._cbSelectAll.Size = new Size(11, 11);
            this._cbSelectAll.TabIndex = 3;
            this._toolTip.SetToolTip(this._cbSelectAll, "");
            this._cbSelectAll.UseVisualStyleBackColor = true;
            this._cbSelectAll.Click += new EventHandler(this.OnSelectAllCheckedChanged);
            // 
            // _linkOutput
            // 
            this._linkOutput.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this._linkOutput.AutoSize = true;
            this._linkOutput.ImeMode = ImeMode.NoControl;
            this._linkOutput.Location = new Point(499, 393);
            this._linkOutput.Name = "_linkOutput";
            this._linkOutput.Size = new Size(111, 13);
            this._linkOutput.TabIndex = 9;
            this._linkOutput.TabStop = true;
            this._linkOutput.Text = "";
            this._linkOutput.LinkClicked += new LinkLabelLinkClickedEventHandler(this.OnOutputLinkClicked);
            // 
            // _tabControl
            // 
            this._tabControl.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right)));
            this._tabControl.Controls.Add(this._tpOutputColumnTypes);
            this._tabControl.Controls.Add(this._tpOutputFlows);
            this._tabControl.Controls.Add(this._tpOutputColumns);
            this._tabControl.Controls.Add(this._tpMisc);
            this._tabControl.Controls.Add(this._tpWarnings);
            this._tabControl.Location = new Point(8, 12);
            this._tabControl.Name = "_tabControl";
            this._tabControl.SelectedIndex = 0;
            this._tabControl.Size = new Size(622, 380);
            this._tabControl.TabIndex = 10;
            this._tabControl.Selected += new TabControlEventHandler(this.OnTabIndexChanged);
            // 
            // _tpOutputColumnTypes
            // 
            this._tpOutputColumnTypes.Controls.Add(this._dgvOutputColumns);
            this._tpOutputColumnTypes.Location = new Point(4, 22);
            this._tpOutputColumnTypes.Name = "_tpOutputColumnTypes";
            this._tpOutputColumnTypes.Padding = new Padding(3);
            this._tpOutputColumnTypes.Size = new Size(388, 354);
            this._tpOutputColumnTypes.TabIndex = 0;
            this._tpOutputColumnTypes.Text = "";
            this._tpOutputColumnTypes.UseVisualStyleBackColor = true;
            // 
            // _dgvOutputColumns
            // 
            this._dgvOutputColumns.AllowUserToAddRows = false;
            this._dgvOutputColumns.AllowUserToDeleteRows = false;
            this._dgvOutputColumns.AllowUserToResizeRows = false;
            outputColumnTypesAlternatingStyle.BackColor = SystemColors.Info;
            this._dgvOutputColumns.AlternatingRowsDefaultCellStyle = outputColumnTypesAlternatingStyle;
            this._dgvOutputColumns.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right)));
            this._dgvOutputColumns.BorderStyle = BorderStyle.Fixed3D;
            this._dgvOutputColumns.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this._dgvOutputColumns.Location = new Point(5, 8);
            this._dgvOutputColumns.Name = "_dgvOutputColumns";
            this._dgvOutputColumns.RowHeadersVisible = false;
            this._dgvOutputColumns.SelectionMode = DataGridViewSelectionMode.CellSelect;
            this._dgvOutputColumns.Size = new Size(375, 340);
            this._dgvOutputColumns.TabIndex = 8;
            this._dgvOutputColumns.CellEndEdit += new DataGridViewCellEventHandler(this.OnLogOuputColumnsCellEnter);
            this._dgvOutputColumns.CellEnter += new DataGridViewCellEventHandler(this.OnOutputColumnTypesCellEnter);
            // 
            // _tpOutputFlows
            // 
            this._tpOutputFlows.Controls.Add(this._dgvOutputFlows);
            this._tpOutputFlows.Location = new Point(4, 22);
            this._tpOutputFlows.Name = "_tpOutputFlows";
            this._tpOutputFlows.Padding = new Padding(3);
            this._tpOutputFlows.Size = new Size(388, 354);
            this._tpOutputFlows.TabIndex = 1;
            this._tpOutputFlows.Text = "";
            this._tpOutputFlows.UseVisualStyleBackColor = true;
            // 
            // _dgvOutputFlows
            // 
            this._dgvOutputFlows.AllowUserToAddRows = false;
            this._dgvOutputFlows.AllowUserToDeleteRows = false;
            this._dgvOutputFlows.AllowUserToResizeRows = false;
            outputFlowsAlternatingStyle.BackColor = SystemColors.Info;
            this._dgvOutputFlows.AlternatingRowsDefaultCellStyle = outputFlowsAlternatingStyle;
            this._dgvOutputFlows.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right)));
            this._dgvOutputFlows.BorderStyle = BorderStyle.Fixed3D;
            this._dgvOutputFlows.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this._dgvOutputFlows.Location = new Point(5, 8);
            this._dgvOutputFlows.Name = "_dgvOutputFlows";
            this._dgvOutputFlows.RowHeadersVisible = false;
            this._dgvOutputFlows.SelectionMode = DataGridViewSelectionMode.CellSelect;
            this._dgvOutputFlows.Size = new Size(375, 350);
            this._dgvOutputFlows.TabIndex = 9;
            // 
            // _tpOutputColumns
            // 
            this._tpOutputColumns.Controls.Add(this._dvgOutputColumns);
            this._tpOutputColumns.Controls.Add(this._cmbOutputFlows);
            this._tpOutputColumns.Controls.Add(this._lblOutputFlow);
            this._tpOutputColumns.Location = new Point(4, 22);
            this._tpOutputColumns.Name = "_tpOutputColumns";
            this._tpOutputColumns.Padding = new Padding(3);
            this._tpOutputColumns.Size = new Size(388, 354);
            this._tpOutputColumns.TabIndex = 2;
            this._tpOutputColumns.Text = "";
            this._tpOutputColumns.UseVisualStyleBackColor = true;
            // 
            // _dvgOutputColumns
            // 
            this._dvgOutputColumns.AllowUserToAddRows = false;
            this._dvgOutputColumns.AllowUserToDeleteRows = false;
            this._dvgOutputColumns.AllowUserToResizeRows = false;
            outputColumnsAlternatingStyle.BackColor = SystemColors.Info;
            this._dvgOutputColumns.AlternatingRowsDefaultCellStyle = outputColumnsAlternatingStyle;
            this._dvgOutputColumns.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right)));
            this._dvgOutputColumns.BorderStyle = BorderStyle.Fixed3D;
            this._dvgOutputColumns.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this._dvgOutputColumns.Controls.Add(this._cbSelectAll);
            this._dvgOutputColumns.Location = new Point(5, 40);
            this._dvgOutputColumns.Name = "_dvgOutputColumns";
            this._dvgOutputColumns.RowHeadersVisible = false;
            this._dvgOutputColumns.Size = new Size(375, 310);
            this._dvgOutputColumns.TabIndex = 2;
            this._dvgOutputColumns.CurrentCellDirtyStateChanged += new EventHandler(this.OnOutputColumnsCellValueChanged);
            // 
            // _lblOutputFlow
            // 
            this._lblOutputFlow.AutoSize = true;
            this._lblOutputFlow.Location = new Point(2, 10);
            this._lblOutputFlow.Name = "_lblOutputFlow";
            this._lblOutputFlow.Size = new Size(75, 13);
            this._lblOutputFlow.TabIndex = 0;
            this._lblOutputFlow.Text = "";
            // 
            // _tpMisc
            // 
            this._tpMisc.Controls.Add(this._gbLogOutput);
            this._tpMisc.Controls.Add(this._gbStringCompare);
            this._tpMisc.Location = new Point(4, 22);
            this._tpMisc.Name = "_tpMisc";
            this._tpMisc.Padding = new Padding(3);
            this._tpMisc.Size = new Size(388, 354);
            this._tpMisc.TabIndex = 4;
            this._tpMisc.Text = "";
            this._tpMisc.UseVisualStyleBackColor = true;
            // 
            // _gbLogOutput
            // 
            this._gbLogOutput.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
            this._gbLogOutput.Controls.Add(this._cbIncludeInputColumnsInLogOutput);
            this._gbLogOutput.Location = new Point(11, 290);
            this._gbLogOutput.Name = "_gbLogOutput";
            this._gbLogOutput.Size = new Size(365, 55);
            this._gbLogOutput.TabIndex = 8;
            this._gbLogOutput.TabStop = false;
            this._gbLogOutput.Text = "";
            this._gbLogOutput.Visible = true;
            // 
            // _gbStringCompare
            // 
            this._gbStringCompare.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right)));
            this._gbStringCompare.AutoSize = true;
            this._gbStringCompare.Controls.Add(this._cbSortSensivity);
            this._gbStringCompare.Controls.Add(this._cbIgnoreSymbols);
            this._gbStringCompare.Controls.Add(this._cbIgnoreNonSpace);
            this._gbStringCompare.Controls.Add(this._cbIgnoreWidth);
            this._gbStringCompare.Controls.Add(this._cbIgnoreKana);
            this._gbStringCompare.Controls.Add(this._cbIgnoreCase);
            this._gbStringCompare.Controls.Add(this._lblCultureId);
            this._gbStringCompare.Controls.Add(this._tbCultureId);
            this._gbStringCompare.Location = new Point(11, 16);
            this._gbStringCompare.Name = "_gbStringCompare";
            this._gbStringCompare.Size = new Size(365, 272);
            this._gbStringCompare.TabIndex = 3;
            this._gbStringCompare.TabStop = false;
            this._gbStringCompare.Text = "";
            // 
            // _lblCultureId
            // 
            this._lblCultureId.AutoSize = true;
            this._lblCultureId.Location = new Point(15, 28);
            this._lblCultureId.Name = "_lblCultureId";
            this._lblCultureId.Size = new Size(89, 13);
            this._lblCultureId.TabIndex = 0;
            this._lblCultureId.Text = "";
            // 
            // _tpWarnings
            // 
            this._tpWarnings.Controls.Add(this._dgvWarnings);
            this._tpWarnings.Font = new Font("", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this._tpWarnings.Location = new Point(4, 22);
            this._tpWarnings.Name = "_tpWarnings";
            this._tpWarnings.Padding = new Padding(3);
            this._tpWarnings.Size = new Size(388, 354);
            this._tpWarnings.TabIndex = 3;
            this._tpWarnings.Text = "";
            this._tpWarnings.UseVisualStyleBackColor = true;
            // 
            // _dgvWarnings
            // 
            this._dgvWarnings.AllowUserToAddRows = false;
            this._dgvWarnings.AllowUserToDeleteRows = false;
            this._dgvWarnings.AllowUserToResizeRows = false;
            warningsAlternatingStyle.BackColor = SystemColors.Info;
            this._dgvWarnings.AlternatingRowsDefaultCellStyle = warningsAlternatingStyle;
            this._dgvWarnings.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right)));
            this._dgvWarnings.BorderStyle = BorderStyle.Fixed3D;
            this._dgvWarnings.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this._dgvWarnings.Location = new Point(5, 8);
            this._dgvWarnings.Name = "_dgvWarnings";
            this._dgvWarnings.RowHeadersVisible = false;
            this._dgvWarnings.Size = new Size(375, 350);
            this._dgvWarnings.TabIndex = 3;
            // 
            // _outputColumnTypesBindingSource
            // 
            this._outputColumnTypesBindingSource.CurrentItemChanged += new EventHandler(this.OnRefreshOutputColumns);
            // 
            // _outputFlowsBindingSource
            // 
            this._outputFlowsBindingSource.CurrentItemChanged += new EventHandler(this.OnRefreshLinkedOutputFlowOutputs);
            // 
            // _lblSeparator
            // 
            this._lblSeparator.Anchor = ((AnchorStyles)(((AnchorStyles.Bottom | AnchorStyles.Left) | AnchorStyles.Right)));
            this._lblSeparator.BorderStyle = BorderStyle.Fixed3D;
            this._lblSeparator.Location = new Point(8, 400);
            this._lblSeparator.Name = "_lblSeparator";
            this._lblSeparator.Size = new Size(622, 2);
            this._lblSeparator.TabIndex = 11;
            // 
            // _btnHelp
            // 
            this._btnHelp.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this._btnHelp.AutoSize = true;
            this._btnHelp.Location = new Point(8, 432);
            this._btnHelp.Name = "_btnHelp";
            this._btnHelp.Size = new Size(75, 23);
            this._btnHelp.TabIndex = 12;
            this._btnHelp.Text = "";
            this._btnHelp.UseVisualStyleBackColor = true;
            this._btnHelp.Click += new EventHandler(this.OnHelp);
            // 
            // _lblOutputInfo
            // 
            this._lblOutputInfo.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this._lblOutputInfo.AutoSize = true;
            this._lblOutputInfo.Location = new Point(400, 393);
            this._lblOutputInfo.Name = "_lblOutputInfo";
            this._lblOutputInfo.Size = new Size(84, 13);
            this._lblOutputInfo.TabIndex = 13;
            this._lblOutputInfo.Text = "";
            // 
            // TableDifferenceForm
            // 
            this.AcceptButton = this._btnOK;
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this._btnCancel;
            this.ClientSize = new Size(640, 464);
            this.Controls.Add(this._linkOutput);
            this.Controls.Add(this._lblOutputInfo);
            this.Controls.Add(this._btnHelp);
            this.Controls.Add(this._lblSeparator);
            this.Controls.Add(this._tabControl);
            this.Controls.Add(this._btnCancel);
            this.Controls.Add(this._btnOK);
            this.Font = new Font("", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.MinimumSize = new Size(650, 500);
            this.Name = "TableDifferenceForm";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "";
            ((ISupportInitialize)(this._dataSet)).EndInit();
            ((ISupportInitialize)(this._dtOutputColumnTypes)).EndInit();
            ((ISupportInitialize)(this._dtCheckOptions)).EndInit();
            this._tabControl.ResumeLayout(false);
            this._tpOutputColumnTypes.ResumeLayout(false);
            ((ISupportInitialize)(this._dgvOutputColumns)).EndInit();
            this._tpOutputFlows.ResumeLayout(false);
            ((ISupportInitialize)(this._dgvOutputFlows)).EndInit();
            this._tpOutputColumns.ResumeLayout(false);
            this._tpOutputColumns.PerformLayout();
            ((ISupportInitialize)(this._dvgOutputColumns)).EndInit();
            this._dvgOutputColumns.ResumeLayout(false);
            this._tpMisc.ResumeLayout(false);
            this._tpMisc.PerformLayout();
            this._gbLogOutput.ResumeLayout(false);
            this._gbLogOutput.PerformLayout();
            this._gbStringCompare.ResumeLayout(false);
            this._gbStringCompare.PerformLayout();
            this._tpWarnings.ResumeLayout(false);
            ((ISupportInitialize)(this._dgvWarnings)).EndInit();
            ((ISupportInitialize)(this._outputColumnTypesBindingSource)).EndInit();
            ((ISupportInitialize)(this._outputColumnsBindingSource)).EndInit();
            ((ISupportInitialize)(this._outputFlowsBindingSource)).EndInit();
            ((ISupportInitialize)(this._warningsBindingSource)).EndInit();
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Container disposed in Dispose, which also disposes the components registered with it.
        /// </summary>
        IContainer components;
        Button _btnOK;
        Button _btnCancel;
        DataSet _dataSet;
        DataTable _dtOutputColumnTypes;
        DataColumn _dcName;
        DataColumn _dcTolerance;
        DataColumn _dcCompare;
        DataColumn _dcCheckOption;
        DataTable _dtCheckOptions;
        DataColumn _dcId;
        DataColumn _dcCheckOptionText;
        ToolTip _toolTip;
        LinkLabel _linkOutput;
        TabControl _tabControl;
        TabPage _tpOutputColumnTypes;
        TabPage _tpOutputFlows;
        TabPage _tpOutputColumns;
        ComboBox _cmbOutputFlows;
        Label _lblOutputFlow;
        /// <summary>
        /// Per-flow column grid on the third tab that hosts _cbSelectAll; not the same control as
        /// _dgvOutputColumns.
        /// </summary>
        DataGridView _dvgOutputColumns;
        BindingSource _outputColumnTypesBindingSource;
        BindingSource _outputColumnsBindingSource;
        BindingSource _outputFlowsBindingSource;
        /// <summary>
        /// Column-types grid on the first tab, bound to OutputColumnTypes.
        /// </summary>
        DataGridView _dgvOutputColumns;
        DataGridView _dgvOutputFlows;
        TabPage _tpWarnings;
        DataGridView _dgvWarnings;
        BindingSource _warningsBindingSource;
        TabPage _tpMisc;
        TextBox _tbCultureId;
        Label _lblCultureId;
        GroupBox _gbStringCompare;
        CheckBox _cbIgnoreCase;
        GroupBox _gbLogOutput;
        CheckBox _cbIncludeInputColumnsInLogOutput;
        Label _lblSeparator;
        Button _btnHelp;
        Label _lblOutputInfo;
        CheckBox _cbIgnoreKana;
        CheckBox _cbIgnoreNonSpace;
        CheckBox _cbIgnoreWidth;
        CheckBox _cbIgnoreSymbols;
        CheckBox _cbSortSensivity;
        /// <summary>
        /// Hosted inside _dvgOutputColumns at the top-left, over the checkbox column header. Its
        /// three display states are set only by RefreshSelectAllState.
        /// </summary>
        CheckBox _cbSelectAll;
    }
}
