/*
 * Edits the list of lookup definitions for an SSIS data flow component in a Windows Forms dialog.
 * Before showing the form, the caller sets InputColumnsInfo, ComponentName, Description and
 * Lookups. OnLoad fills the input-column combo and builds one grid row per lookup. Edits then flow
 * straight back into that list by row index: cell changes update the entry, row removal deletes
 * it, the reference dialog replaces it, and paste inserts entries and rebuilds the grid.
 * mInLoadMode suppresses these write-backs while the grid is being filled, and OK copies the name
 * and description back only after validation.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Security.Principal;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Design;
using Microsoft.DataWarehouse.Controls;
using Microsoft.DataTransformationServices.Controls;
using Microsoft.DataTransformationServices.Design;

namespace WelreRio.SqlServer.SSIS
{
    [HelpContext("http://www.docs.example/ssis/lookup")]
    internal sealed class LookupPlusForm : BaseForm
    {
        /// <summary>
        /// Set by the caller before the form loads. Each entry's tag is read as an
        /// IDTSVirtualInputColumn100, and both GetInputColumns and GetInputColumn enumerate it, so
        /// it must not be null when OnLoad runs.
        /// </summary>
        public ColumnInfo[] InputColumnsInfo;

        /// <summary>
        /// Read into the text boxes on load and overwritten from them only when OK passes
        /// validation, so after Cancel they keep the caller's values.
        /// </summary>
        public string ComponentName = string.Empty;
        public string Description = string.Empty;

        static class Consts
        {
            /// <summary>
            /// These indexes must match the order in which InitializeComponent adds the columns to
            /// m_listLookups, because cells are addressed by these numbers throughout.
            /// </summary>
            public const int ColumnInput = 0;
            public const int ColumnRef = 1;
            public const int ColumnResult = 2;
            public const int ColumnOnNull = 3;
            public const int ColumnNoMatch = 4;
            
            /// <summary>
            /// Index 1 is the default when the result type is DT_GUID and index 0 otherwise. Both
            /// values are parenthesised, so CheckValueValidity accepts them without parsing.
            /// </summary>
            public static string[] DefaultOnNull = new string[2] { "(null)", "(inherit)" };
            public static string[] DefaultNoMatch = new string[2] { "(redirect)", "(inherit)" };
        }
        
        DtsComponentUI mComponentUI;
        /// <summary>
        /// The list the caller passed through Lookups; entry i always belongs to grid row i, and
        /// every handler relies on that alignment.
        /// </summary>
        LookupPlus.LookupsList mLookups;
        IDtsConnectionService mDtsConnectionService;

        /// <summary>
        /// True from construction until OnLoad finishes, and again while a paste rebuilds the grid.
        /// While it is set, the cell-change, row-removal, row-validation and resize handlers return
        /// at once.
        /// </summary>
        bool mInLoadMode;
        /// <summary>
        /// Set when GetLookup appends an entry for a row typed into the new-row line, and cleared
        /// when a row validates. OnKeyUp uses it to drop that unfinished row on Escape.
        /// </summary>
        bool mSetDirtyFlag;
        ExpressionEvaluator mExpressionEvaluator;
        /// <summary>
        /// Distance from the Help button's top to the bottom of the client area, measured in
        /// OnLoad, so resizing keeps the buttons at that offset.
        /// </summary>
        int mfDialogHeight;

        // controls:..........................................................
        private System.ComponentModel.IContainer components;
        private Button m_okButton;
        private Button m_cancelButton;
        private Label m_nameLabel;
        private Label m_descriptionLabel;
        private TextBox m_ComponentNameTextBox;
        private TextBox m_DescriptionTextBox;
        private Label m_lookupsLabel;
        private Button m_helpButton;
        private DataGridView m_listLookups;
        private Label m_errUnderLbl;
        private DialogErrorControl m_errControl;
        private ToolTip m_toolTip;
        private DataGridViewComboBoxColumn Column_InputColumn;
        private DataGridViewAdvancedEditColumn Column_Reference;
        private DataGridViewTextBoxColumn Column_Result;
        private DataGridViewTextBoxColumn Column_OnNull;
        private DataGridViewTextBoxColumn Column_NoMatch;
        private ContextMenuStrip m_contextMenu;
        private ToolStripMenuItem m_cutMenuItem;
        private ToolStripMenuItem m_copyMenuItem;
        private ToolStripMenuItem m_pasteMenuItem;
        private Button m_refreshBtn;

        public LookupPlusForm(
            DtsComponentUI aComponentUI
        ) : base(
            Res.LookupPlus.LookupIcon,
            Res.LookupPlus.Description, 
            OnLoadHandling.AutoScale
        )
        {
            mComponentUI = aComponentUI;

            // Used by the refresh button before it resolves each lookup's connection.
            mDtsConnectionService = mComponentUI.ServiceProvider.GetService(typeof(IDtsConnectionService)) as IDtsConnectionService;

            // Reads the non-public m_taskHost field of the UI base class by reflection and passes
            // it to UtilsUI.GetProperty with InnerObject to get the TaskHost. Its variable
            // dispenser lets the evaluator resolve query references.
            TaskHost taskHost = (TaskHost)UtilsUI.GetProperty(mComponentUI.GetType().BaseType.InvokeMember("m_taskHost",
                BindingFlags.Instance | BindingFlags.GetField | BindingFlags.NonPublic, null, mComponentUI, null), "InnerObject");
            mExpressionEvaluator = new ExpressionEvaluator(mComponentUI.ComponentObject.LocaleID, DtsConvert.GetExtendedInterface(taskHost.VariableDispenser));

            // Indicate for UI initialization
            mInLoadMode = true;
            // mInLoadMode is set before InitializeComponent, so events raised while the controls
            // are built are ignored by the handlers wired there.
            mSetDirtyFlag = false;

            //
            // Required for Windows Form Designer support
            //
            InitializeComponent();

            m_refreshBtn.BackgroundImage = Res.LookupPlus.Refresh.ToBitmap();

            // Init error handling
            m_errControl = new DialogErrorControl();
            m_errControl.AdjustUnderLabel(m_errUnderLbl);
            // Raised by the height of the buttons so the error area sits above the OK,
            // Cancel and Help buttons (placed on the form itself), not behind them.
            m_errControl.Top -= m_okButton.Height;
            ErrorRichTextBox.AddTo(m_errControl);
        }

        /// <summary>
        /// Builds the layout. The order of the columns added to the grid here fixes the indexes in
        /// Consts, and the grid and menu events wired here drive every edit of the lookups list.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            DataGridViewCellStyle alternatingStyle = new DataGridViewCellStyle();
            this.m_okButton = new Button();
            this.m_cancelButton = new Button();
            this.m_helpButton = new Button();
            this.m_nameLabel = new Label();
            this.m_descriptionLabel = new Label();
            this.m_ComponentNameTextBox = new TextBox();
            this.m_DescriptionTextBox = new TextBox();
            this.m_lookupsLabel = new Label();
            this.m_listLookups = new DataGridView();
            this.Column_InputColumn = new DataGridViewComboBoxColumn();
            this.Column_Reference = new DataGridViewAdvancedEditColumn();
            this.Column_Result = new DataGridViewTextBoxColumn();
            this.Column_OnNull = new DataGridViewTextBoxColumn();
            this.Column_NoMatch = new DataGridViewTextBoxColumn();
            this.m_contextMenu = new ContextMenuStrip(this.components);
            this.m_cutMenuItem = new ToolStripMenuItem();
            this.m_copyMenuItem = new ToolStripMenuItem();
            this.m_pasteMenuItem = new ToolStripMenuItem();
            this.m_errUnderLbl = new Label();
            this.m_refreshBtn = new Button();
            this.m_toolTip = new ToolTip(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.m_listLookups)).BeginInit();
            this.m_contextMenu.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_okButton
            // 
            this.m_okButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.m_okButton.DialogResult = DialogResult.OK;
            this.m_okButton.Location = new Point(516, 429);
            this.m_okButton.Name = "m_okButton";
            this.m_okButton.Size = new Size(75, 23);
            this.m_okButton.TabIndex = 9;
            this.m_okButton.Text = "OK";
            this.m_okButton.UseVisualStyleBackColor = true;
            this.m_okButton.Click += new EventHandler(this.OnOKClicking);
            // 
            // m_cancelButton
            // 
            this.m_cancelButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.m_cancelButton.CausesValidation = false;
            this.m_cancelButton.DialogResult = DialogResult.Cancel;
            this.m_cancelButton.Location = new Point(597, 429);
            this.m_cancelButton.Name = "m_cancelButton";
            this.m_cancelButton.Size = new Size(75, 23);
            this.m_cancelButton.TabIndex = 10;
            this.m_cancelButton.Text = "Cancel";
            this.m_cancelButton.UseVisualStyleBackColor = true;
            this.m_cancelButton.Click += new EventHandler(this.OnCancelClicking);
            // 
            // m_helpButton
            // 
            this.m_helpButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.m_helpButton.Location = new Point(12, 429);
            this.m_helpButton.Name = "m_helpButton";
            this.m_helpButton.Size = new Size(75, 23);
            this.m_helpButton.TabIndex = 8;
            this.m_helpButton.Text = "Help";
            this.m_helpButton.UseVisualStyleBackColor = true;
            this.m_helpButton.Click += new EventHandler(this.OnF1HelpRequested);
            // 
            // m_nameLabel
            // 
            this.m_nameLabel.AutoSize = true;
            this.m_nameLabel.Location = new Point(9, 9);
            this.m_nameLabel.Name = "m_nameLabel";
            this.m_nameLabel.Size = new Size(38, 13);
            this.m_nameLabel.TabIndex = 0;
            this.m_nameLabel.Text = "Name:";
            // 
            // m_descriptionLabel
            // 
            this.m_descriptionLabel.AutoSize = true;
            this.m_descriptionLabel.Location = new Point(9, 49);
            this.m_descriptionLabel.Name = "m_descriptionLabel";
            this.m_descriptionLabel.Size = new Size(64, 13);
            this.m_descriptionLabel.TabIndex = 2;
            this.m_descriptionLabel.Text = "Description:";
            // 
            // m_ComponentNameTextBox
            // 
            this.m_ComponentNameTextBox.Location = new Point(12, 25);
            this.m_ComponentNameTextBox.Name = "m_ComponentNameTextBox";
            this.m_ComponentNameTextBox.Size = new Size(200, 21);
            this.m_ComponentNameTextBox.TabIndex = 1;
            // 
            // m_DescriptionTextBox
            // 
            this.m_DescriptionTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.m_DescriptionTextBox.Location = new Point(12, 65);
            this.m_DescriptionTextBox.Name = "m_DescriptionTextBox";
            this.m_DescriptionTextBox.Size = new Size(660, 21);
            this.m_DescriptionTextBox.TabIndex = 3;
            // 
            // m_lookupsLabel
            // 
            this.m_lookupsLabel.AutoSize = true;
            this.m_lookupsLabel.Location = new Point(9, 95);
            this.m_lookupsLabel.Name = "m_lookupsLabel";
            this.m_lookupsLabel.Size = new Size(50, 13);
            this.m_lookupsLabel.TabIndex = 5;
            this.m_lookupsLabel.Text = "Lookups:";
            // 
            // m_listLookups
            // 
            alternatingStyle.BackColor = SystemColors.Info;
            this.m_listLookups.AlternatingRowsDefaultCellStyle = alternatingStyle;
            this.m_listLookups.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.m_listLookups.BorderStyle = BorderStyle.Fixed3D;
            this.m_listLookups.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.m_listLookups.Columns.AddRange(new DataGridViewColumn[] {
                this.Column_InputColumn,
                this.Column_Reference,
                this.Column_Result,
                this.Column_OnNull,
                this.Column_NoMatch});
            this.m_listLookups.ContextMenuStrip = this.m_contextMenu;
            this.m_listLookups.Location = new Point(12, 111);
            this.m_listLookups.Name = "m_listLookups";
            this.m_listLookups.RowTemplate.Height = 30;
            this.m_listLookups.Size = new Size(660, 304);
            this.m_listLookups.TabIndex = 6;
            this.m_listLookups.CellContentDoubleClick += new DataGridViewCellEventHandler(this.OnCellContentDoubleClick);
            this.m_listLookups.CellValueChanged += new DataGridViewCellEventHandler(this.OnCellValueChanged);
            this.m_listLookups.RowsRemoved += new DataGridViewRowsRemovedEventHandler(this.OnRowsRemoved);
            this.m_listLookups.RowValidating += new DataGridViewCellCancelEventHandler(this.OnRowValidating);
            this.m_listLookups.KeyUp += new KeyEventHandler(this.OnKeyUp);
            // 
            // Column_InputColumn
            // 
            this.Column_InputColumn.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.Column_InputColumn.HeaderText = "Input Column";
            this.Column_InputColumn.MinimumWidth = 70;
            this.Column_InputColumn.Name = "Column_InputColumn";
            // 
            // Column_Reference
            // 
            this.Column_Reference.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.Column_Reference.Buttons = new string[] { "..." };
            this.Column_Reference.HeaderText = "Reference";
            this.Column_Reference.Name = "Column_Reference";
            // 
            // Column_Result
            // 
            this.Column_Result.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.Column_Result.HeaderText = "Result Column";
            this.Column_Result.MaxInputLength = 250;
            this.Column_Result.Name = "Column_Result";
            this.Column_Result.SortMode = DataGridViewColumnSortMode.NotSortable;
            // 
            // Column_OnNull
            // 
            this.Column_OnNull.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.Column_OnNull.HeaderText = "On Null";
            this.Column_OnNull.MaxInputLength = 250;
            this.Column_OnNull.Name = "Column_OnNull";
            this.Column_OnNull.SortMode = DataGridViewColumnSortMode.NotSortable;
            // 
            // Column_NoMatch
            // 
            this.Column_NoMatch.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
            this.Column_NoMatch.HeaderText = "No Match";
            this.Column_NoMatch.MaxInputLength = 250;
            this.Column_NoMatch.Name = "Column_NoMatch";
            this.Column_NoMatch.SortMode = DataGridViewColumnSortMode.NotSortable;
            // 
            // m_contextMenu
            // 
            this.m_contextMenu.Items.AddRange(new ToolStripItem[] {
                this.m_cutMenuItem,
                this.m_copyMenuItem,
                this.m_pasteMenuItem});
            this.m_contextMenu.Name = "m_contextMenu";
            this.m_contextMenu.Size = new Size(103, 70);
            // 
            // m_cutMenuItem
            // 
            this.m_cutMenuItem.Name = "m_cutMenuItem";
            this.m_cutMenuItem.Size = new Size(102, 22);
            this.m_cutMenuItem.Text = "Cut";
            this.m_cutMenuItem.Click += new EventHandler(this.OnMenuItemDelete);
            // 
            // m_copyMenuItem
            // 
            this.m_copyMenuItem.Name = "m_copyMenuItem";
            this.m_copyMenuItem.Size = new Size(102, 22);
            this.m_copyMenuItem.Text = "Copy";
            this.m_copyMenuItem.Click += new EventHandler(this.OnMenuItemCopy);
            // 
            // m_pasteMenuItem
            // 
            this.m_pasteMenuItem.Name = "m_pasteMenuItem";
            this.m_pasteMenuItem.Size = new Size(102, 22);
            this.m_pasteMenuItem.Text = "Paste";
            this.m_pasteMenuItem.Click += new EventHandler(this.OnMenuItemPaste);
            // 
            // m_errUnderLbl
            // 
            this.m_errUnderLbl.Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.m_errUnderLbl.BorderStyle = BorderStyle.Fixed3D;
            this.m_errUnderLbl.Location = new Point(12, 422);
            this.m_errUnderLbl.Name = "m_errUnderLbl";
            this.m_errUnderLbl.Size = new Size(660, 2);
            this.m_errUnderLbl.TabIndex = 7;
            // 
            // m_refreshBtn
            // 
            this.m_refreshBtn.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            this.m_refreshBtn.BackgroundImageLayout = ImageLayout.Center;
            this.m_refreshBtn.Location = new Point(644, 86);
            this.m_refreshBtn.Name = "m_refreshBtn";
            this.m_refreshBtn.Size = new Size(28, 25);
            this.m_refreshBtn.TabIndex = 4;
            this.m_toolTip.SetToolTip(this.m_refreshBtn, "Refresh lookups metadata");
            this.m_refreshBtn.UseVisualStyleBackColor = true;
            this.m_refreshBtn.Click += new EventHandler(this.OnRefreshClicked);
            // 
            // LookupPlusForm
            // 
            this.AcceptButton = this.m_okButton;
            this.CancelButton = this.m_cancelButton;
            this.ClientSize = new Size(684, 464);
            this.Controls.Add(this.m_refreshBtn);
            this.Controls.Add(this.m_errUnderLbl);
            this.Controls.Add(this.m_listLookups);
            this.Controls.Add(this.m_lookupsLabel);
            this.Controls.Add(this.m_DescriptionTextBox);
            this.Controls.Add(this.m_ComponentNameTextBox);
            this.Controls.Add(this.m_descriptionLabel);
            this.Controls.Add(this.m_nameLabel);
            this.Controls.Add(this.m_helpButton);
            this.Controls.Add(this.m_cancelButton);
            this.Controls.Add(this.m_okButton);
            this.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.MinimizeBox = false;
            this.MinimumSize = new Size(500, 350);
            this.Name = "LookupPlusForm";
            this.StartPosition = FormStartPosition.CenterParent;
            this.Text = "Lookup Plus Editor";
            ((System.ComponentModel.ISupportInitialize)(this.m_listLookups)).EndInit();
            this.m_contextMenu.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        // set properties:....................................................
        public LookupPlus.LookupsList Lookups
        {
            set
            {
                // Every later grid edit writes into this list by row index; PopulateLookupList
                // fills nothing while it is null.
                mLookups = value;
            }
        }

        // event handlers:....................................................
        protected override void OnLoad(EventArgs e)
        {
		    base.OnLoad(e);

            float factor = HighDpiHelper.GetDpiScale(this);
            // Scales the designer row height of 30 by the DPI factor and rounds up. For example, a
            // factor of 1.25 gives 37.5, which becomes 38.
            m_listLookups.RowTemplate.Height = (int)Math.Ceiling(m_listLookups.RowTemplate.Height * factor);

            // Measured after scaling. With the designer client height of 464 and the Help button
            // top at 429, this is 35, so after a resize the buttons sit 35 above the bottom edge.
            mfDialogHeight = (this.ClientSize.Height - this.m_helpButton.Top); 

            Column_InputColumn.DataSource = GetInputColumns();

            // With no input columns the grid is disabled, so no lookup can be added without an
            // input column to pick.
            m_listLookups.Enabled = Column_InputColumn.DataSource != null && (Column_InputColumn.DataSource as object[]).Length > 0;
            
            m_ComponentNameTextBox.Text = ComponentName;
            m_DescriptionTextBox.Text = Description;

            // Fill up grid
            PopulateLookupList();

            // Mark loaded
            mInLoadMode = false;
        }
        protected override void OnClientSizeChanged(EventArgs e)
        {
            base.OnClientSizeChanged(e);

            // Skipped during load, before mfDialogHeight has been measured.
            if (mInLoadMode)
                return;

            m_helpButton.Top = this.ClientSize.Height - mfDialogHeight; 
            m_okButton.Top = this.ClientSize.Height - mfDialogHeight; 
            m_cancelButton.Top = this.ClientSize.Height - mfDialogHeight; 
        }
        private void OnOKClicking(object sender, EventArgs e)
        {
            if (!ValidateForm())
            {
                // Resets DialogResult to None so the form stays open despite the OK button's own
                // DialogResult.
                this.DialogResult = DialogResult.None;
                return;
            }

            ComponentName = m_ComponentNameTextBox.Text;
            Description = m_DescriptionTextBox.Text;

            // Ok
            this.DialogResult = DialogResult.OK;
        }

        private void OnCancelClicking(object sender, EventArgs e)
        {
            // Answering No keeps the dialog open by clearing DialogResult; Yes lets the button's
            // Cancel result close it. CausesValidation is false on this button, so an invalid row
            // does not block it.
            if (MessageBox.Show(Res.Common.CancelEdit, Res.LookupPlus.DisplayName, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
                this.DialogResult = DialogResult.None;
        }

        private void OnF1HelpRequested(object sender, EventArgs e)
        {
            UtilsUI.ShowHelp(this, UtilsUI.ShowException);
        }
        private bool ValidateForm()
        {
            bool bSuccess = true;
            string strError = string.Empty;

            // Only the component name is checked here, and a name made only of spaces counts as
            // empty. Per-row checks live in OnRowValidating.
            if (string.IsNullOrEmpty(m_ComponentNameTextBox.Text.Trim()))
                strError = Res.LookupPlus.ErrInvalidComponentName;

            // Show error
            if (!string.IsNullOrEmpty(strError))
            {
                bSuccess = false;
                UtilsUI.ShowException(strError);
            }

            return bSuccess;
        }
        private void OnCellContentDoubleClick(object sender, DataGridViewCellEventArgs e)
        {
            if (e.ColumnIndex != LookupPlusForm.Consts.ColumnRef)
                return;

            // Works on a clone, so cancelling the reference dialog leaves the stored lookup
            // unchanged. GetLookup appends an entry when the click is on the new-row line.
            LookupPlus.LookupDef lookup = (LookupPlus.LookupDef)GetLookup(e.RowIndex).Clone();

            using (ReferenceDlg l_Dlg = new ReferenceDlg(mComponentUI))
            {
                l_Dlg.Lookup = lookup;
                if (l_Dlg.ShowDialog(this) == DialogResult.OK)
                {
                    // Only on OK is the edited copy stored back at the same index.
                    mLookups[e.RowIndex] = lookup;

                    string val = GetReferenceValue(lookup.Reference);
                    // While the cell is being edited, its editing control holds the shown text, so
                    // the value is set there; otherwise it is set on the cell.
                    if (m_listLookups.EditingControl != null)
                        ((IDataGridViewEditingControl)m_listLookups.EditingControl).EditingControlFormattedValue = val;
                    else
                        m_listLookups.CurrentCell.Value = val;

                    // set tooltip
                    m_listLookups.CurrentCell.ToolTipText = GetReferenceTooltip(lookup.Reference);

                    // Defaults the result name to the reference's value column. Setting the cell
                    // raises OnCellValueChanged, which writes that name into the lookup just
                    // stored.
                    if (String.IsNullOrEmpty(lookup.Result.Name))
                        m_listLookups.CurrentRow.Cells[LookupPlusForm.Consts.ColumnResult].Value = lookup.Reference.ValueColumn;
                }
            }
        }
        private void OnKeyUp(object sender, KeyEventArgs e)
        {
            // Escape on a row still being typed, whose lookup GetLookup appended, removes the row.
            // OnRowsRemoved then drops the matching entry from mLookups.
            if (e.KeyCode == Keys.Escape && mSetDirtyFlag)
            {
                if(m_listLookups.IsCurrentRowDirty) 
                    m_listLookups.Rows.RemoveAt(m_listLookups.CurrentRow.Index);
            }
        }
        private void OnRowsRemoved(object sender, DataGridViewRowsRemovedEventArgs e)
        {
            // the grid clears its rows when the closed form is disposed (Mono): the lookups stay
            if (mInLoadMode || Disposing)
                return;

            // Refresh list
            for(int i = 0; i < e.RowCount; i++)
                mLookups.RemoveAt(e.RowIndex);

            // Clear error
            m_errControl.ErrorText = string.Empty;
        }

        private void OnRefreshClicked(object sender, EventArgs e)
        {
            WaitCursor waitCursor = new WaitCursor();
            try
            {
                mDtsConnectionService.GetConnections();

                // Checks each lookup in list order and sets or clears the error on the grid row
                // with the same index. A lookup that yields no SQL is skipped and keeps its row's
                // earlier error text.
                for (int idx = 0, c = mLookups.Count; idx < c; idx++)
                {
                    LookupPlus.LookupDef lookup = mLookups[idx];
                    LookupPlus.ReferenceDef reference = lookup.Reference;
                    bool bValid = true;

                    // Resolved by connection name. A lookup whose runtime connection has no
                    // connection manager is marked invalid without any query.
                    IDTSRuntimeConnection100 rtConnection = mComponentUI.ComponentObject.RuntimeConnectionCollection[reference.RuntimeConnectionName];
                    bValid = rtConnection.ConnectionManager != null;

                    if (bValid)
                    {
                        Microsoft.SqlServer.Dts.Runtime.ConnectionManager cm = Utils.GetConnectionManager(rtConnection.ConnectionManager);

                        string sql = GetReferenceSql(reference);
                        if (string.IsNullOrEmpty(sql))
                            continue;

                        SortedList columns = null;
                        using (SsisConnection connection = new SsisConnection())
                        {
                            connection.ConnectionManager = cm;
                            // If Init fails, columns stays null, which marks the reference invalid
                            // below.
                            if (connection.Init(false))
                                columns = connection.GetSortedColumns(reference.SourceType == LookupPlus.ReferenceDef.SourceTypes.Table, sql);
                        }

                        // Both the key and the value column must exist in the source. Only then
                        // are the result's type, length, precision, scale and code page copied
                        // from the value column; that type later drives the On Null and No Match
                        // checks.
                        if (columns == null || !columns.ContainsKey(reference.KeyColumn))
                            bValid = false;
                        else if (!columns.ContainsKey(reference.ValueColumn))
                            bValid = false;
                        else
                        {
                            // Update result metadata
                            SsisConnection.Column column = (SsisConnection.Column)columns[reference.ValueColumn];
                            LookupPlus.ResultDef result = lookup.Result;
                            result.DataType = column.DataType;
                            result.Length = column.Length;
                            result.Precision = column.Precision;
                            result.Scale = column.Scale;
                            result.CodePage = column.CodePage;
                        }
                    }

                    if (bValid)
                        m_listLookups.Rows[idx].ErrorText = string.Empty;
                    else
                    {
                        string error = Res.LookupPlus.ErrInvalidLookupReference;
                        m_listLookups.Rows[idx].ErrorText = error;
                        m_errControl.ErrorText = error;
                    }
                }

                UtilsUI.ShowInfo(Res.LookupPlus.SuccessLookupsRefresh);
            }
            catch (Exception ex)
            {
                UtilsUI.ShowException(ex);
            }
            finally
            {
                // Disposed in finally, so it ends on the success path and on the exception path
                // alike.
                waitCursor.Dispose();
            }
        }

        private void PopulateLookupList()
        {
            if (mLookups == null)
                return;

            ((System.ComponentModel.ISupportInitialize)m_listLookups).BeginInit();
            try
            {
                m_listLookups.ClearSelection();
                // Rebuilds every row from mLookups in order, so row i shows lookup i. Both callers
                // set mInLoadMode, so the clear and the cell writes below do not flow back into
                // the list.
                m_listLookups.Rows.Clear();

                foreach (LookupPlus.LookupDef lookup in mLookups)
                {
                    int row = m_listLookups.Rows.Add();
                    DataGridViewRow rowObject = m_listLookups.Rows[row];

                    rowObject.Cells[LookupPlusForm.Consts.ColumnNoMatch].Value = lookup.NoMatch;
                    rowObject.Cells[LookupPlusForm.Consts.ColumnOnNull].Value = lookup.OnNull;
                    rowObject.Cells[LookupPlusForm.Consts.ColumnResult].Value = lookup.Result.Name;

                    rowObject.Cells[LookupPlusForm.Consts.ColumnRef].Value = GetReferenceValue(lookup.Reference);
                    rowObject.Cells[LookupPlusForm.Consts.ColumnRef].ToolTipText = GetReferenceTooltip(lookup.Reference);

                    // If the stored input column name is no longer in InputColumnsInfo, the input
                    // cell is left empty, although the lookup keeps the name.
                    IDTSVirtualInputColumn100 vcol = GetInputColumn(lookup.InputColumnName);

                    if (vcol != null)
                        rowObject.Cells[LookupPlusForm.Consts.ColumnInput].Value = vcol.Name;
                }
            }
            finally
            {
                ((System.ComponentModel.ISupportInitialize)m_listLookups).EndInit();
            }
        }

        private string GetReferenceValue(LookupPlus.ReferenceDef source)
        {
            // Query references show a fixed banner instead of their text; every other source type
            // shows its Source string.
            if (source.SourceType == LookupPlus.ReferenceDef.SourceTypes.Query)
                return Res.LookupPlus.SqlBanner;
            else
                return source.Source;
        }
        private string GetReferenceTooltip(LookupPlus.ReferenceDef source)
        {
            string msg = string.Empty;
            string connection = string.Empty;
            // The connection part of the tooltip stays empty when no runtime connection is named
            // or it has no manager.
            if (!string.IsNullOrEmpty(source.RuntimeConnectionName))
            {
                IDTSRuntimeConnection100 cm = mComponentUI.ComponentObject.RuntimeConnectionCollection[source.RuntimeConnectionName];
                if (cm.ConnectionManager != null)
                    connection = (cm.ConnectionManager as IDTSName100).Name;
            }
            return string.Format(Res.LookupPlus.ReferenceTT_4P, connection, source.Source, source.KeyColumn, source.ValueColumn);
        }
        private void OnCellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            // Get active row
            DataGridViewRow l_CurrentRow = m_listLookups.CurrentRow;

            if (l_CurrentRow == null || mInLoadMode)
                return;

            // GetLookup appends entries until the index exists, so typing into the new-row line
            // creates that row's lookup.
            LookupPlus.LookupDef lookup = GetLookup(e.RowIndex);

            string strValue = string.Empty; 
            object objValue = l_CurrentRow.Cells[e.ColumnIndex].Value;

            // A null cell becomes an empty string, so clearing a cell stores an empty value in the
            // lookup.
            if (objValue != null)
                strValue = objValue.ToString();

            switch (e.ColumnIndex)
            {
                case LookupPlusForm.Consts.ColumnInput:
                    // Set input column
                    lookup.InputColumnName = strValue;
                    break;
                // The reference cell only displays the reference; the lookup itself is changed
                // through the reference dialog.
                case LookupPlusForm.Consts.ColumnRef:
                    // do nothing
                    break;
                case LookupPlusForm.Consts.ColumnResult:
                    // Set result column
                    lookup.Result.Name = strValue;
                    break;
                case LookupPlusForm.Consts.ColumnOnNull:
                    lookup.OnNull = strValue;
                    break;
                case LookupPlusForm.Consts.ColumnNoMatch:
                    lookup.NoMatch = strValue;
                    break;
                default:
                    throw new ApplicationException(UtilsUI.BuildAppErrorString(Res.LookupPlus.ErrInvalidColumnIndex_2G, "cbCellValueChanged"));
            }

            // After any edit, blank On Null and No Match cells get defaults, and setting them
            // re-enters this handler, which stores the defaults in the lookup. For example, a
            // DT_I4 result gets (null) and (redirect), while a DT_GUID result gets (inherit) in
            // both.
            DataGridViewCell cell = null;
            cell = l_CurrentRow.Cells[LookupPlusForm.Consts.ColumnOnNull];
            if (cell.Value == null)
            {
                switch(lookup.Result.DataType)
                {
                    case DataType.DT_GUID:
                        cell.Value = LookupPlusForm.Consts.DefaultOnNull[1];
                        break;
                    default:
                        cell.Value = LookupPlusForm.Consts.DefaultOnNull[0];
                        break;
                }
            }
            cell = l_CurrentRow.Cells[LookupPlusForm.Consts.ColumnNoMatch];
            if (cell.Value == null)
            {
                switch (lookup.Result.DataType)
                {
                    case DataType.DT_GUID:
                        cell.Value = LookupPlusForm.Consts.DefaultNoMatch[1];
                        break;
                    default:
                        cell.Value = LookupPlusForm.Consts.DefaultNoMatch[0];
                        break;
                }
            }
        }

        private object[] GetInputColumns()
        {
            // Returns the names in InputColumnsInfo order; OnLoad disables the grid when the array
            // is empty.
            System.Collections.ArrayList arr = new System.Collections.ArrayList();
            foreach(ColumnInfo ci in InputColumnsInfo)
            {
                IDTSVirtualInputColumn100 vcol = (IDTSVirtualInputColumn100)ci.tag;
                arr.Add(vcol.Name);
            }
            return arr.ToArray();
        }

        private IDTSVirtualInputColumn100 GetInputColumn(string sName)
        {
            IDTSVirtualInputColumn100 vcol = null;
            // Uses an exact, case-sensitive name match and returns the first match, or null when
            // none is found.
            int i = Array.FindIndex(InputColumnsInfo,
                (b) =>
                {
                    IDTSVirtualInputColumn100 vci = (IDTSVirtualInputColumn100)b.tag;
                    return vci.Name == sName;
                });

            if (i != -1)
                vcol = (IDTSVirtualInputColumn100)InputColumnsInfo[i].tag;

            return vcol;
        }

        private void OnRowValidating(object sender, DataGridViewCellCancelEventArgs e)
        {
            // Get active row
            DataGridViewRow l_CurrentRow = m_listLookups.CurrentRow;

            // The uncommitted new-row line is never validated.
            if (mInLoadMode || l_CurrentRow.IsNewRow)
                return;

            string l_Error = string.Empty;

            // Clear previous
            l_CurrentRow.ErrorText = string.Empty;
            m_errControl.ErrorText = string.Empty;

            // Get column
            LookupPlus.LookupDef def = mLookups[e.RowIndex];

            // Check for empty input column
            if (!def.IsInputColumnValid())
                l_Error = Res.LookupPlus.ErrInputColumnNotSpecified;
            // Check for valid reference
            else if (!def.Reference.IsValid())
                l_Error = Res.LookupPlus.ErrInvalidLookupReference;
            // Check for valid result col
            else if (String.IsNullOrEmpty(def.Result.Name))
                l_Error = Res.LookupPlus.ErrInvalidLookupResult;
            // Check for duplicate result cols
            else if (CheckForDuplicateResults(e.RowIndex))
                l_Error = Res.LookupPlus.ErrDuplicateResultColumn;
            // check for valid on null
            else if (!CheckValueValidity(def.OnNull, def.Result.DataType))
                l_Error = string.Format(Res.LookupPlus.ErrInvalidOnNull_1P, def.Result.DataType.ToString());
            // check for valid no match
            else if (!CheckValueValidity(def.NoMatch, def.Result.DataType))
                l_Error = string.Format(Res.LookupPlus.ErrInvalidNoMatch_1P, def.Result.DataType.ToString());

            // A passing row clears mSetDirtyFlag, so Escape no longer removes it.
            if (string.IsNullOrEmpty(l_Error))
            {
                // No problems found, exit
                mSetDirtyFlag = false;
                return;
            }

            // Set errors
            e.Cancel = true;
            l_CurrentRow.ErrorText = l_Error;
            m_errControl.ErrorText = l_Error;
        }

        private LookupPlus.LookupDef GetLookup(int nIndex)
        {
            // For example, with 3 lookups and index 4, two empty entries are appended, the dirty
            // flag is set, and the fifth entry is returned.
            while (nIndex >= mLookups.Count)
            {
                mLookups.Add(new LookupPlus.LookupDef());
                mSetDirtyFlag = true;
            }

            return mLookups[nIndex];
        }

        private bool CheckForDuplicateResults(int newRow)
        {
            bool bFound = false;

            LookupPlus.LookupDef newLookup = mLookups[newRow];

            for (int lookupidx = 0, c = mLookups.Count; lookupidx < c; lookupidx++)
            {
                LookupPlus.LookupDef l_CurrLookup = mLookups[lookupidx];

                if (lookupidx != newRow)
                {                    
                    // Result names are compared ignoring case, so Amount and AMOUNT clash. Lookups
                    // whose result name is empty never count as duplicates.
                    if (!String.IsNullOrEmpty(l_CurrLookup.Result.Name) && l_CurrLookup.Result.Name.Equals(newLookup.Result.Name, StringComparison.OrdinalIgnoreCase))
                    {
                        bFound = true;
                        break;
                    }
                }
            }

            return bFound;
        }

        // Checks whether the value can be converted to the data type
        private bool CheckValueValidity(string sValue, DataType datatype)
        {
            bool bValid = true;

            // Empty values are fine
            if (sValue == null || string.IsNullOrEmpty(sValue.Trim()))
                return bValid;

            // Any value wrapped in parentheses, such as the (null) and (redirect) defaults, is
            // accepted as a keyword without parsing. For example, (x) passes, but () goes on to
            // type parsing.
            if (Regex.IsMatch(sValue, @"^\(.+\)$"))
                return bValid;

            // Text and binary types accept any value. The others must parse with their type's
            // TryParse under the current culture; for example, 300 fails for DT_UI1 but passes for
            // DT_I2. Any type not listed throws.
            switch (datatype)
            {
                case DataType.DT_STR:
                case DataType.DT_WSTR:
                case DataType.DT_NTEXT:
                case DataType.DT_TEXT:
                    break;
                case DataType.DT_DATE:
                case DataType.DT_DBDATE:
                case DataType.DT_DBTIMESTAMP:
                case DataType.DT_DBTIMESTAMP2:
                case DataType.DT_DBTIME:
                case DataType.DT_DBTIME2:
                case DataType.DT_FILETIME:
                    DateTime dtValue;
                    bValid = DateTime.TryParse(sValue, out dtValue);
                    break;
                case DataType.DT_DBTIMESTAMPOFFSET:
                    DateTimeOffset dtoValue;
                    bValid = DateTimeOffset.TryParse(sValue, out dtoValue);
                    break;
                case DataType.DT_DECIMAL:
                case DataType.DT_NUMERIC:
                case DataType.DT_CY:
                    decimal decResult;
                    bValid = decimal.TryParse(sValue, out decResult);
                    break;
                case DataType.DT_I1:
                    sbyte sbyteResult;
                    bValid = sbyte.TryParse(sValue, out sbyteResult);
                    break;
                case DataType.DT_I2:
                    Int16 int16Result;
                    bValid = Int16.TryParse(sValue, out int16Result);
                    break;
                case DataType.DT_I4:
                    Int32 int32Result;
                    bValid = Int32.TryParse(sValue, out int32Result);
                    break;
                case DataType.DT_I8:
                    Int64 int64Result;
                    bValid = Int64.TryParse(sValue, out int64Result);
                    break;
                case DataType.DT_BOOL:
                    Boolean boolResult;
                    bValid = Boolean.TryParse(sValue, out boolResult);
                    break;
                case DataType.DT_R4:
                    Single singleResult;
                    bValid = Single.TryParse(sValue, out singleResult);
                    break;
                case DataType.DT_R8:
                    double doubleResult;
                    bValid = double.TryParse(sValue, out doubleResult);
                    break;
                case DataType.DT_UI1:
                    Byte byteResult;
                    bValid = Byte.TryParse(sValue, out byteResult);
                    break;
                case DataType.DT_UI2:
                    UInt16 uint16Result;
                    bValid = UInt16.TryParse(sValue, out uint16Result);
                    break;
                case DataType.DT_UI4:
                    UInt32 uint32Result;
                    bValid = UInt32.TryParse(sValue, out uint32Result);
                    break;
                case DataType.DT_UI8:
                    UInt64 uint64Result;
                    bValid = UInt64.TryParse(sValue, out uint64Result);
                    break;
                case DataType.DT_GUID:
                    try
                    {
                        // The Guid constructor throws on a malformed value; the catch turns that
                        // into invalid.
                        Guid g = new Guid(sValue);
                    }
                    catch
                    {
                        bValid = false;
                    }
                    break;
                case DataType.DT_BYTES:
                case DataType.DT_IMAGE:
                    break;
                default:
                    throw new ApplicationException(Res.LookupPlus.ErrUnknownErrorType);
            }

            return bValid;
        }

        private string GetReferenceSql(LookupPlus.ReferenceDef source)
        {
            string sql = string.Empty;
            // A table reference returns its name, which refresh queries with the table flag set. A
            // query is run through the expression evaluator first. A variable source returns an
            // empty string, which makes refresh skip that lookup.
            switch (source.SourceType)
            {
                case LookupPlus.ReferenceDef.SourceTypes.Table:
                    sql = source.Source;
                    break;
                case LookupPlus.ReferenceDef.SourceTypes.Query:
                    sql = mExpressionEvaluator.Evaluate(source.Source);
                    break;
                case LookupPlus.ReferenceDef.SourceTypes.FromVariable:
                    break;
                default:
                    throw new Exception(Res.LookupPlus.ErrGetLookupSqlCommand);
            }

            return sql;
        }

        protected override bool ProcessDialogKey(Keys keyData)
        {
            // Hot-keys are not supported while a cell is being edited. For example, Esc
            // would otherwise cancel the entire dialog even if the user is still editing a cell.
            if (ActiveControl is IDataGridViewEditingControl)
                return false;

            return base.ProcessDialogKey(keyData);
        }

        private void OnMenuItemDelete(object sender, EventArgs e)
        {
            // Copies the selection to the clipboard first. Each removal then raises OnRowsRemoved,
            // which deletes the matching lookup, and a row the grid refuses to remove, such as the
            // new-row line, is skipped.
            OnMenuItemCopy(sender, e);

            if (m_listLookups.SelectedRows.Count > 0)
                foreach (DataGridViewRow r in m_listLookups.SelectedRows)
                {
                    try
                    {
                        m_listLookups.Rows.Remove(r);
                    }
                    catch
                    {
                        // ignore
                    }
                }
        }

        private void OnMenuItemCopy(object sender, EventArgs e)
        {
            LookupPlus.LookupsList defs = new LookupPlus.LookupsList();
            // New-row lines are left out, because they have no lookup entry; the collected
            // definitions are serialized as text onto the clipboard.
            for (int i = m_listLookups.SelectedRows.Count - 1; i >= 0; i--)
            {
                DataGridViewRow r = m_listLookups.SelectedRows[i];
                if (!r.IsNewRow)
                    defs.Add(mLookups[r.Index]);
            }

            Clipboard.SetText(LookupPlus.SerializeLookupMetadata(defs));
        }

        private void OnMenuItemPaste(object sender, EventArgs e)
        {
            try
            {
                LookupPlus.LookupsList defs = LookupPlus.DeserializeLookupMetadata(null, null, Clipboard.GetText());
                // Inserts the pasted lookups before the current row, or at the top when there is
                // none. Clipboard text that fails to deserialize is ignored by the outer catch.
                int index = m_listLookups.CurrentRow != null ? m_listLookups.CurrentRow.Index : 0;
                mLookups.InsertRange(index, defs);

                // The grid is rebuilt in load mode, so the rows it adds neither append nor change
                // lookups.
                mInLoadMode = true;
                try
                {
                    PopulateLookupList();
                }
                catch (Exception ex)
                {
                    UtilsUI.ShowException(ex);
                }
                finally
                {
                    mInLoadMode = false;
                }
            }
            catch
            {
                // ignore
            }
        }
    }
}
