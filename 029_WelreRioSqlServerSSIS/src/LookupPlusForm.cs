/*
 * A Windows Forms dialog that edits a list of lookup definitions for a pipeline component: each
 * grid row takes an input column, looks it up through a reference (table, SQL or expression
 * source), and writes a named result column with defaults for null and no-match cases. Before
 * showing the dialog, the caller sets InputColumnsInfo, ComponentName, Description and Lookups.
 * OnLoad binds the input-column combo and fills the grid, and user edits flow back cell by cell
 * into the same LookupDef objects, so row i always stands for _lookups[i]. The _isLoading flag
 * silences the change, removal and validation handlers while the grid is filled by code. Rows are
 * checked before focus leaves them, Refresh re-reads reference metadata to update result types,
 * and copy/paste moves serialized definitions through the clipboard.
 */
using System;
using System.Collections;
using System.Windows.Forms;
using System.ComponentModel;
using Microsoft.SqlServer.Dts.Runtime.Design;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using DtsDataType = Microsoft.SqlServer.Dts.Runtime.Wrapper.DataType;
using Microsoft.SqlServer.Dts.Pipeline.Design;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.DataWarehouse.Controls;
using Microsoft.SqlServer.Dts.Runtime;
using System.Drawing;
using System.Reflection;
using Microsoft.DataTransformationServices.Design;
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace WelreRio.SqlServer.SSIS
{
	using LookupsList = LookupPlus.LookupsList;
	using LookupDef = LookupPlus.LookupDef;
	using ReferenceDef = LookupPlus.ReferenceDef;
	using ResultDef = LookupPlus.ResultDef;

	[Microsoft.SqlServer.Dts.Design.HelpContext(@"http://www.vendor-docs.example/ssis/lookup")]
	internal sealed class LookupPlusForm : BaseForm
	{
		/// <summary>
		/// Each ColumnInfo's tag is cast to IDTSVirtualInputColumn100; this must be set before the
		/// form loads, because InputColumns and FindInput read it then.
		/// </summary>
		public ColumnInfo[] InputColumnsInfo;

		/// <summary>
		/// Read into the edit box on load and written back only when OK passes Validate;
		/// Description below works the same way.
		/// </summary>
		public string ComponentName = string.Empty;
		public string Description = string.Empty;

		private DtsComponentUI _ui;
		/// <summary>
		/// The caller's list, edited in place; grid row indexes map one to one onto its entries.
		/// </summary>
		private LookupsList _lookups;
		private IDtsConnectionService _cs;
		private bool _isLoading;
		/// <summary>
		/// Set when GetLookup appends a blank definition, and cleared once a row passes validation;
		/// Escape in the grid uses it to discard an unvalidated new row.
		/// </summary>
		private bool _isDirty;
        /// <summary>
        /// Evaluates SQL-typed reference sources, which may use package variables, before Refresh
        /// queries them.
        /// </summary>
        private ExpressionEvaluator _evaluator;

        /// <summary>
        /// Distance from the bottom of the client area to the button row, measured once in OnLoad.
        /// </summary>
        private int _bottomOffset;

		private System.ComponentModel.IContainer components = null;

		private Button OK;
		private Button CancelBtn;
		private Label label3;
		private Label label4;
		private TextBox ComponentNameEdit;
		private TextBox DescriptionEdit;
		private Label label5;
		private Button ManageBtn;
		private DataGridView Mapping;
		private Label hLine;
		private DialogErrorControl dialogErrorControl1;
		private ToolTip toolTip1;
		private DataGridViewComboBoxColumn InputColumn;
		private DataGridViewAdvancedEditColumn ReferenceColumn;
		private DataGridViewTextBoxColumn ResultColumn;
		private DataGridViewTextBoxColumn OnNullColumn;
		private DataGridViewTextBoxColumn NoMatchColumn;
		private ContextMenuStrip contextMenuStrip1;
		private ToolStripMenuItem DeleteRow;
		private ToolStripMenuItem CopyRow;
		private ToolStripMenuItem PasteRow;
		private Button RefreshButton;

		/// <summary>
		/// The column indexes must match the order of Columns.AddRange in InitializeComponent. In
		/// each default array, index 0 means ignore and index 1 means fail.
		/// </summary>
		private static class Consts
		{
			public const int ColumnInput = 0;
			public const int ColumnRef = 1;
			public const int ColumnResult = 2;
			public const int ColumnOnNull = 3;
			public const int ColumnNoMatch = 4;

			/// <summary>
			/// Parenthesized tokens rather than literal values; IsDefValValid accepts any
			/// parenthesized text, so these pass for every result type.
			/// </summary>
			public static string[] DefaultOnNull = new string[] { "(null ignore)", "(null fail)" };
			public static string[] DefaultNoMatch = new string[] { "(no match ignore)", "(no match fail)" };
		};

		public LookupPlusForm(DtsComponentUI ui)
			: base(Res.LookupPlus.LookupIcon, Res.LookupPlus.Description, OnLoadHandling.AutoScale)
		{
			_ui = ui;
			_cs = _ui.ServiceProvider.GetService(typeof(IDtsConnectionService)) as IDtsConnectionService;

		    // Reads the non-public _runtimeObject field of the UI's base type by reflection to
		    // reach its TaskHost, whose variable dispenser the evaluator needs.
		    TaskHost th = (TaskHost) UtilsUI.GetProperty(_ui.GetType().BaseType.InvokeMember("_runtimeObject", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.GetField, null, _ui, null), "TaskHost");
            _evaluator = new ExpressionEvaluator(_ui.ComponentObject.LocaleID, DtsConvert.GetExtendedInterface(th.VariableDispenser));

		    _isLoading = true;
			_isDirty = false;

			InitializeComponent();

            RefreshButton.BackgroundImage = Res.LookupPlus.Refresh.ToBitmap();

            dialogErrorControl1 = new DialogErrorControl();
            dialogErrorControl1.AdjustUnderLabel(hLine);
            // Placed under hLine, then lifted by the height of the form's hLine1 control.
            dialogErrorControl1.Top -= this.Controls["hLine1"].Height;

            ErrorRichTextBox.AddTo(dialogErrorControl1);
        }

		private void InitializeComponent()
		{
            this.components = new System.ComponentModel.Container();
            System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
            this.OK = new System.Windows.Forms.Button();
            this.CancelBtn = new System.Windows.Forms.Button();
            this.ManageBtn = new System.Windows.Forms.Button();
            this.label3 = new System.Windows.Forms.Label();
            this.label4 = new System.Windows.Forms.Label();
            this.ComponentNameEdit = new System.Windows.Forms.TextBox();
            this.DescriptionEdit = new System.Windows.Forms.TextBox();
            this.label5 = new System.Windows.Forms.Label();
            this.Mapping = new System.Windows.Forms.DataGridView();
            this.InputColumn = new System.Windows.Forms.DataGridViewComboBoxColumn();
            this.ReferenceColumn = new WelreRio.SqlServer.SSIS.DataGridViewAdvancedEditColumn();
            this.ResultColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.OnNullColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.NoMatchColumn = new System.Windows.Forms.DataGridViewTextBoxColumn();
            this.contextMenuStrip1 = new System.Windows.Forms.ContextMenuStrip(this.components);
            this.DeleteRow = new System.Windows.Forms.ToolStripMenuItem();
            this.CopyRow = new System.Windows.Forms.ToolStripMenuItem();
            this.PasteRow = new System.Windows.Forms.ToolStripMenuItem();
            this.hLine = new System.Windows.Forms.Label();
            this.RefreshButton = new System.Windows.Forms.Button();
            this.toolTip1 = new System.Windows.Forms.ToolTip(this.components);
            ((System.ComponentModel.ISupportInitialize)(this.Mapping)).BeginInit();
            this.contextMenuStrip1.SuspendLayout();
            this.SuspendLayout();
            // 
            // OK
            // 
            this.OK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.OK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.OK.Location = new System.Drawing.Point(516, 429);
            this.OK.Name = "OK";
            this.OK.Size = new System.Drawing.Size(75, 23);
            this.OK.TabIndex = 9;
            this.OK.Text = "OK";
            this.OK.UseVisualStyleBackColor = true;
            this.OK.Click += new System.EventHandler(this.OK_Click);
            // 
            // CancelBtn
            // 
            this.CancelBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.CancelBtn.CausesValidation = false;
            this.CancelBtn.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.CancelBtn.Location = new System.Drawing.Point(597, 429);
            this.CancelBtn.Name = "CancelBtn";
            this.CancelBtn.Size = new System.Drawing.Size(75, 23);
            this.CancelBtn.TabIndex = 10;
            this.CancelBtn.Text = "&Cancel";
            this.CancelBtn.UseVisualStyleBackColor = true;
            this.CancelBtn.Click += new System.EventHandler(this.CancelBtn_Click);
            // 
            // ManageBtn
            // 
            this.ManageBtn.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.ManageBtn.Location = new System.Drawing.Point(12, 429);
            this.ManageBtn.Name = "ManageBtn";
            this.ManageBtn.Size = new System.Drawing.Size(75, 23);
            this.ManageBtn.TabIndex = 8;
            this.ManageBtn.Text = "&Manage >>";
            this.ManageBtn.UseVisualStyleBackColor = true;
            this.ManageBtn.Click += new System.EventHandler(this.Manage_Click);
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new System.Drawing.Point(9, 9);
            this.label3.Name = "label3";
            this.label3.Size = new System.Drawing.Size(38, 13);
            this.label3.TabIndex = 0;
            this.label3.Text = "Name:";
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new System.Drawing.Point(9, 49);
            this.label4.Name = "label4";
            this.label4.Size = new System.Drawing.Size(64, 13);
            this.label4.TabIndex = 2;
            this.label4.Text = "Description:";
            // 
            // ComponentNameEdit
            // 
            this.ComponentNameEdit.Location = new System.Drawing.Point(12, 25);
            this.ComponentNameEdit.Name = "ComponentNameEdit";
            this.ComponentNameEdit.Size = new System.Drawing.Size(200, 21);
            this.ComponentNameEdit.TabIndex = 1;
            // 
            // DescriptionEdit
            // 
            this.DescriptionEdit.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.DescriptionEdit.Location = new System.Drawing.Point(12, 65);
            this.DescriptionEdit.Name = "DescriptionEdit";
            this.DescriptionEdit.Size = new System.Drawing.Size(660, 21);
            this.DescriptionEdit.TabIndex = 3;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new System.Drawing.Point(9, 95);
            this.label5.Name = "label5";
            this.label5.Size = new System.Drawing.Size(50, 13);
            this.label5.TabIndex = 5;
            this.label5.Text = "Mapping:";
            // 
            // Mapping
            // 
            dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Info;
            this.Mapping.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
            this.Mapping.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.Mapping.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.Mapping.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
            this.Mapping.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
            this.InputColumn,
            this.ReferenceColumn,
            this.ResultColumn,
            this.OnNullColumn,
            this.NoMatchColumn});
            this.Mapping.ContextMenuStrip = this.contextMenuStrip1;
            this.Mapping.Location = new System.Drawing.Point(12, 111);
            this.Mapping.Name = "Mapping";
            this.Mapping.RowTemplate.Height = 30;
            this.Mapping.Size = new System.Drawing.Size(660, 304);
            this.Mapping.TabIndex = 6;
            this.Mapping.CellContentDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.Mapping_CellContentDoubleClick);
            this.Mapping.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.Mapping_CellValueChanged);
            this.Mapping.RowsRemoved += new System.Windows.Forms.DataGridViewRowsRemovedEventHandler(this.Mapping_RowsRemoved);
            this.Mapping.RowValidating += new System.Windows.Forms.DataGridViewCellCancelEventHandler(this.Mapping_RowValidating);
            this.Mapping.KeyUp += new System.Windows.Forms.KeyEventHandler(this.Mapping_KeyUp);
            // 
            // InputColumn
            // 
            this.InputColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.InputColumn.HeaderText = "Input column";
            this.InputColumn.MinimumWidth = 70;
            this.InputColumn.Name = "InputColumn";
            // 
            // ReferenceColumn
            // 
            this.ReferenceColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.ReferenceColumn.Buttons = new string[] {
        "..."};
            this.ReferenceColumn.HeaderText = "Lookup";
            this.ReferenceColumn.Name = "ReferenceColumn";
            // 
            // ResultColumn
            // 
            this.ResultColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.ResultColumn.HeaderText = "Result column";
            this.ResultColumn.MaxInputLength = 250;
            this.ResultColumn.Name = "ResultColumn";
            this.ResultColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // OnNullColumn
            // 
            this.OnNullColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.OnNullColumn.HeaderText = "On null";
            this.OnNullColumn.MaxInputLength = 250;
            this.OnNullColumn.Name = "OnNullColumn";
            this.OnNullColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // NoMatchColumn
            // 
            this.NoMatchColumn.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
            this.NoMatchColumn.HeaderText = "On no match";
            this.NoMatchColumn.MaxInputLength = 250;
            this.NoMatchColumn.Name = "NoMatchColumn";
            this.NoMatchColumn.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
            // 
            // contextMenuStrip1
            // 
            this.contextMenuStrip1.Items.AddRange(new System.Windows.Forms.ToolStripItem[] {
            this.DeleteRow,
            this.CopyRow,
            this.PasteRow});
            this.contextMenuStrip1.Name = "contextMenuStrip1";
            this.contextMenuStrip1.Size = new System.Drawing.Size(103, 70);
            // 
            // DeleteRow
            // 
            this.DeleteRow.Name = "DeleteRow";
            this.DeleteRow.Size = new System.Drawing.Size(102, 22);
            this.DeleteRow.Text = "Delete";
            this.DeleteRow.Click += new System.EventHandler(this.Delete_Click);
            // 
            // CopyRow
            // 
            this.CopyRow.Name = "CopyRow";
            this.CopyRow.Size = new System.Drawing.Size(102, 22);
            this.CopyRow.Text = "Copy";
            this.CopyRow.Click += new System.EventHandler(this.Copy_Click);
            // 
            // PasteRow
            // 
            this.PasteRow.Name = "PasteRow";
            this.PasteRow.Size = new System.Drawing.Size(102, 22);
            this.PasteRow.Text = "Paste";
            this.PasteRow.Click += new System.EventHandler(this.Paste_Click);
            // 
            // hLine
            // 
            this.hLine.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.hLine.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            this.hLine.Location = new System.Drawing.Point(12, 422);
            this.hLine.Name = "hLine";
            this.hLine.Size = new System.Drawing.Size(660, 2);
            this.hLine.TabIndex = 7;
            // 
            // RefreshButton
            // 
            this.RefreshButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.RefreshButton.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
            this.RefreshButton.Location = new System.Drawing.Point(644, 86);
            this.RefreshButton.Name = "RefreshButton";
            this.RefreshButton.Size = new System.Drawing.Size(28, 25);
            this.RefreshButton.TabIndex = 4;
            this.toolTip1.SetToolTip(this.RefreshButton, "Refresh lookup\'s metadata connected to lookups");
            this.RefreshButton.UseVisualStyleBackColor = true;
            this.RefreshButton.Click += new System.EventHandler(this.Refresh_Click);
            // 
            // LookupPlusForm
            // 
            this.AcceptButton = this.OK;
            this.CancelButton = this.CancelBtn;
            this.ClientSize = new System.Drawing.Size(684, 464);
            this.Controls.Add(this.RefreshButton);
            this.Controls.Add(this.hLine);
            this.Controls.Add(this.Mapping);
            this.Controls.Add(this.label5);
            this.Controls.Add(this.DescriptionEdit);
            this.Controls.Add(this.ComponentNameEdit);
            this.Controls.Add(this.label4);
            this.Controls.Add(this.label3);
            this.Controls.Add(this.ManageBtn);
            this.Controls.Add(this.CancelBtn);
            this.Controls.Add(this.OK);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(500, 350);
            this.Name = "LookupPlusForm";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Look Up (Plus)";
            ((System.ComponentModel.ISupportInitialize)(this.Mapping)).EndInit();
            this.contextMenuStrip1.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();

		}

		/// <summary>
		/// Write-only; the reference is stored without copying, so every edit lands in the caller's
		/// list.
		/// </summary>
		public LookupsList Lookups
		{
			set
			{
				_lookups = value;
			}
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);

		    float scale = HighDpiHelper.GetDpiScale(this);
            // Scales the designer row height for the screen DPI, e.g. 30 at scale 1.25 gives
            // ceil(37.5) = 38.
            Mapping.RowTemplate.Height = (int)Math.Ceiling(Mapping.RowTemplate.Height * scale);

            // Measured after base.OnLoad has auto-scaled the layout, so the offset matches the
            // scaled buttons.
            _bottomOffset = ClientSize.Height - ManageBtn.Top;

			// bind the combo
			object[] inputColumns = InputColumns();
			InputColumn.DataSource = inputColumns;
			// With no input columns there is nothing to map, so the grid is disabled.
			Mapping.Enabled = inputColumns.Length > 0;

			ComponentNameEdit.Text = ComponentName;
			DescriptionEdit.Text = Description;

			// fill the mapping grid
			OnSetMappingGrid();

			// Cleared last so the grid handlers react only to user edits from here on.
			_isLoading = false;
		}

		protected override void OnClientSizeChanged(EventArgs e)
		{
			base.OnClientSizeChanged (e);

			// Skipped during loading because _bottomOffset has not been measured yet.
			if (_isLoading)
				return;

			ManageBtn.Top = ClientSize.Height - _bottomOffset;
			OK.Top = ClientSize.Height - _bottomOffset;
			CancelBtn.Top = ClientSize.Height - _bottomOffset;
		}

		private void OK_Click(object sender, EventArgs e)
		{
			if (Validate())
			{
				ComponentName = ComponentNameEdit.Text;
				Description = DescriptionEdit.Text;
				DialogResult = DialogResult.OK;
			}
			else
			{
				// The OK button has DialogResult.OK set by default; None keeps the dialog open.
				DialogResult = DialogResult.None;
			}
		}

		private void CancelBtn_Click(object sender, EventArgs e)
		{
			// Answering No resets the button's preset Cancel result, so the dialog stays open.
			if (MessageBox.Show(Res.Common.CancelEdit, Res.LookupPlus.DisplayName, MessageBoxButtons.YesNo, MessageBoxIcon.Question) == DialogResult.No)
				DialogResult = DialogResult.None;
		}

		private void Manage_Click(object sender, EventArgs e)
		{
			// Opens help for this dialog; errors from the help call go to ShowException.
			UtilsUI.ShowHelp(this, new UtilsUI.ShowF1HelpErrorHandler(UtilsUI.ShowException));
		}

		/// <summary>
		/// Hides Form.Validate; it only requires a component name that isn't blank after trimming.
		/// </summary>
		private bool Validate()
		{
			bool ret = true;
			string errorMessage = string.Empty;
			if (string.IsNullOrEmpty(ComponentNameEdit.Text.Trim()))
			{
				errorMessage = Res.LookupPlus.ErrInvalidComponentName;
			}

			if (!string.IsNullOrEmpty(errorMessage))
			{
				ret = false;
				UtilsUI.ShowException(errorMessage);
			}
			return ret;
		}

		private void Mapping_KeyUp(object sender, KeyEventArgs e)
		{
			// Escape removes the current row only if it holds a newly appended, unvalidated
			// definition; that removal goes through Mapping_RowsRemoved, which drops the matching
			// list entry.
			if (e.KeyCode == Keys.Escape)
				if (_isDirty)
					if (Mapping.IsCurrentRowDirty)
						Mapping.Rows.RemoveAt(Mapping.CurrentRow.Index);
		}

		private void Mapping_RowsRemoved(object sender, DataGridViewRowsRemovedEventArgs e)
		{
			if (_isLoading)
				return;

			for (int i = 0; i < e.RowCount; i++)
			{
				// Calls RemoveAt on the same index RowCount times, because each removal shifts the
				// later entries down; e.g. rows 2 to 4 removed means RemoveAt(2) three times.
				_lookups.RemoveAt(e.RowIndex);
			}
			dialogErrorControl1.ErrorText = string.Empty;
		}

		/// <summary>
		/// Rebuilds every row from _lookups in order. Callers keep _isLoading set meanwhile, since
		/// Rows.Clear raises RowsRemoved, which would otherwise delete the list entries being
		/// shown.
		/// </summary>
		private void OnSetMappingGrid()
		{
			if (_lookups != null)
			{
					((ISupportInitialize)Mapping).BeginInit();
					try
					{
						Mapping.ClearSelection();
						Mapping.Rows.Clear();

						foreach (LookupDef def in _lookups)
						{
							int rowNum = Mapping.Rows.Add();
							DataGridViewRow row = Mapping.Rows[rowNum];

							row.Cells[Consts.ColumnNoMatch].Value = def.NoMatch;
							row.Cells[Consts.ColumnOnNull].Value = def.OnNull;
							row.Cells[Consts.ColumnResult].Value = def.Result.Name;
                            row.Cells[Consts.ColumnRef].Value = GetSourceDisplayString(def.Reference);
                            row.Cells[Consts.ColumnRef].ToolTipText = GetReferenceToolTip(def.Reference);

                            IDTSVirtualInputColumn100 input = FindInput(def.InputColumnName);
							// An input name that no longer matches a current input column leaves
							// the cell empty rather than putting an unknown value into the combo.
							if (input != null)
							{
								row.Cells[Consts.ColumnInput].Value = input.Name;
							}
						}
					}
					finally
					{
						((ISupportInitialize)Mapping).EndInit();
					}
			}
		}

        private string GetSourceDisplayString(ReferenceDef reference)
        {
            // SQL sources show a fixed banner instead of the query text; table and expression
            // sources show Source itself.
            if (reference.SourceType == ReferenceDef.SourceTypes.Sql)
                return Res.LookupPlus.SqlBanner;

            return reference.Source;
        }

        private string GetReferenceToolTip(ReferenceDef reference)
        {
			string conName = string.Empty;

            // The connection name stays empty when the reference has no runtime connection or its
            // connection manager is unresolved.
            if (!string.IsNullOrEmpty(reference.RuntimeConnectionName))
            {
                IDTSRuntimeConnection100 rc = _ui.ComponentObject.RuntimeConnectionCollection[reference.RuntimeConnectionName];
                if (rc.ConnectionManager != null)
					conName = rc.ConnectionManager.Name;
            }
            return string.Format(Res.LookupPlus.ReferenceTT_4P, conName, reference.Source, reference.KeyColumn, reference.ValueColumn);
        }

        private void Mapping_CellValueChanged(object sender, DataGridViewCellEventArgs e)
		{
			DataGridViewRow row = Mapping.CurrentRow;
			if (row == null || _isLoading)
				return;

			// Editing the grid's new row appends blank definitions, so this index always exists.
			LookupDef lookup = GetLookup(e.RowIndex);

			string value = string.Empty;
			object objVal = row.Cells[e.ColumnIndex].Value;
			if (objVal != null)
				value = objVal.ToString();

			switch (e.ColumnIndex)
			{
				case Consts.ColumnInput:
					lookup.InputColumnName = value;
					break;
				case Consts.ColumnRef:
					// Reference changes are stored only through the double-click dialog, so typing
					// in this cell has no effect on the model.
					break;
				case Consts.ColumnResult:
					lookup.Result.Name = value;
					break;
				case Consts.ColumnOnNull:
					lookup.OnNull = value;
					break;
				case Consts.ColumnNoMatch:
					lookup.NoMatch = value;
					break;
				default:
					throw new ApplicationException("Unknown mapping column.");
			}

			// fill
			DataGridViewCell c = null;

			// Filling an empty default raises this handler again for that column, which stores the
			// default in the definition; e.g. a DT_GUID result gets "(null fail)" and "(no match
			// fail)", and other types get the ignore tokens.
			c = row.Cells[Consts.ColumnOnNull];
			if (c.Value == null)
				c.Value = lookup.Result.DataType == DtsDataType.DT_GUID ? Consts.DefaultOnNull[1] : Consts.DefaultOnNull[0];

			c = row.Cells[Consts.ColumnNoMatch];
			if (c.Value == null)
				c.Value = lookup.Result.DataType == DtsDataType.DT_GUID ? Consts.DefaultNoMatch[1] : Consts.DefaultNoMatch[0];
		}

		/// <summary>
		/// Names in InputColumnsInfo order, used as the data source of the input combo.
		/// </summary>
		private object[] InputColumns()
		{
			ArrayList arrayList = new ArrayList();
			foreach (ColumnInfo cf in InputColumnsInfo)
			{
				IDTSVirtualInputColumn100 col = (IDTSVirtualInputColumn100)cf.tag;
				arrayList.Add(col.Name);
			}

			return arrayList.ToArray();
		}

		IDTSVirtualInputColumn100 FindInput(string columnName)
		{
			IDTSVirtualInputColumn100 res = null;

            // Exact, case-sensitive name match; returns null when no column has that name.
            int pos = Array.FindIndex(InputColumnsInfo, (b) => ((IDTSVirtualInputColumn100)b.tag).Name == columnName);

			if (pos != -1)
				res = (IDTSVirtualInputColumn100)InputColumnsInfo[pos].tag;
			return res;
		}

		LookupDef GetLookup(int row)
		{
			// Appends blank definitions until the index exists, e.g. Count 3 and row 4 adds two.
			while (row >= _lookups.Count)
			{
				_lookups.Add(new LookupDef());
				_isDirty = true;
			}
			return _lookups[row];
		}

		/// <summary>
		/// True when any other definition has the same non-empty result name, compared
		/// case-insensitively.
		/// </summary>
		bool IsDupCol(int idx)
		{
			bool res = false;

			LookupDef lookup = _lookups[idx];
			for (int i = 0, last = _lookups.Count; i < last; i++)
			{
				LookupDef def = _lookups[i];
				if (i != idx)
				{
					if (!string.IsNullOrEmpty(def.Result.Name))
						if (def.Result.Name.Equals(lookup.Result.Name, StringComparison.OrdinalIgnoreCase))
						{
							res = true;
							break;
						}
				}
			}
			return res;
		}

		bool IsDefValValid(string name, DtsDataType type)
		{
			bool valid = true;

			// Blank values and values containing parenthesized text (as anywhere in "abc(x)")
			// pass, so the default tokens are accepted for every type.
			if (name == null || string.IsNullOrEmpty(name.Trim()))
				return valid;

			if (Regex.IsMatch(name, "\\(.+\\)"))
				return valid;

			// String and binary types accept any text; other types must parse under the current
			// culture, and an unlisted type throws.
			switch (type)
			{
				case DtsDataType.DT_BYTES:
				case DtsDataType.DT_STR:
				case DtsDataType.DT_WSTR:
				case DtsDataType.DT_IMAGE:
				case DtsDataType.DT_TEXT:
				case DtsDataType.DT_NTEXT:
					break;
				case DtsDataType.DT_DBTIMESTAMP:
                case DtsDataType.DT_DBDATE:
				case DtsDataType.DT_DATE:
				case DtsDataType.DT_DBTIMESTAMP2:
				case DtsDataType.DT_DBTIME:
				case DtsDataType.DT_DBTIME2:
					DateTime dt;
					valid = DateTime.TryParse(name, out dt);
					break;
				case DtsDataType.DT_DBTIMESTAMPOFFSET:
					DateTimeOffset dto;
					valid = DateTimeOffset.TryParse(name, out dto);
					break;
				case DtsDataType.DT_NUMERIC:
                case DtsDataType.DT_DECIMAL:
				case DtsDataType.DT_CY:
					decimal dec;
					valid = decimal.TryParse(name, out dec);
					break;
				case DtsDataType.DT_I1:
					sbyte i1;
					valid = sbyte.TryParse(name, out i1);
					break;
				case DtsDataType.DT_I2:
					short i2;
					valid = short.TryParse(name, out i2);
					break;
				case DtsDataType.DT_I4:
					int i4;
					valid = int.TryParse(name, out i4);
					break;
				case DtsDataType.DT_I8:
					long i8;
					valid = long.TryParse(name, out i8);
					break;
				case DtsDataType.DT_BOOL:
					bool boolVal;
					valid = bool.TryParse(name, out boolVal);
					break;
				case DtsDataType.DT_R4:
					Single r4;
					valid = Single.TryParse(name, out r4);
					break;
				case DtsDataType.DT_R8:
					Double r8;
					valid = Double.TryParse(name, out r8);
					break;
				case DtsDataType.DT_UI1:
					byte ui1;
					valid = byte.TryParse(name, out ui1);
					break;
				case DtsDataType.DT_UI2:
					UInt16 ui2;
					valid = UInt16.TryParse(name, out ui2);
					break;
				case DtsDataType.DT_UI4:
					UInt32 ui4;
					valid = UInt32.TryParse(name, out ui4);
					break;
				case DtsDataType.DT_UI8:
					UInt64 ui8;
					valid = UInt64.TryParse(name, out ui8);
					break;
				case DtsDataType.DT_GUID:
					try
					{
						// The Guid constructor throws on malformed text, which marks the value
						// invalid.
						Guid guid = new Guid(name);
					}
					catch
					{
						valid = false;
					}
					break;
				default:
					throw new ApplicationException(Res.LookupPlus.ErrUnknownDataType);
			}
			return valid;
		}

		private void Refresh_Click(object sender, EventArgs e)
		{
			WaitCursor wc = new WaitCursor();
			try
			{
				_cs.GetConnections();

				// For each definition, resolves its runtime connection and queries the reference's
				// columns. If both the key and value columns exist, the value column's type,
				// length, precision, scale and code page are copied into Result; otherwise the row
				// is flagged.
				for (int i = 0, last = _lookups.Count; i < last; i++)
				{
					LookupDef def = _lookups[i];
					ReferenceDef referenceDef = def.Reference;

					bool ok = true;
					IDTSRuntimeConnection100 rc = _ui.ComponentObject.RuntimeConnectionCollection[referenceDef.RuntimeConnectionName];
					ok = rc.ConnectionManager != null;
					if (ok)
					{
						ConnectionManager cm = Utils.GetConnectionManager(rc.ConnectionManager);
						string query = GetSqlSource(referenceDef);
						// Expression sources yield an empty query and are skipped, and their row's
						// error text is left as it was.
						if (string.IsNullOrEmpty(query))
							continue;
					
						SortedList allAvailableColumns = null;
						using (SsisConnection rs = new SsisConnection())
						{
							rs.ConnectionManager = cm;
							if (rs.Init(false))
								allAvailableColumns = rs.GetSortedColumns(referenceDef.SourceType == ReferenceDef.SourceTypes.Table, query);
						}

						if (allAvailableColumns == null || !allAvailableColumns.ContainsKey(referenceDef.KeyColumn))
							ok = false;					
						else if (!allAvailableColumns.ContainsKey(referenceDef.ValueColumn))
							ok = false;
						else
						{
							SsisConnection.Column column = (SsisConnection.Column)allAvailableColumns[referenceDef.ValueColumn];
							ResultDef resultDef = def.Result;
							resultDef.DataType = column.DataType;
							resultDef.Length = column.Length;
							resultDef.Precision = column.Precision;
							resultDef.Scale = column.Scale;
							resultDef.CodePage = column.CodePage;
						}
					}
					if (ok)
						Mapping.Rows[i].ErrorText = string.Empty;
					else
					{
						string errMessage = Res.LookupPlus.ErrInvalidLookupReference;
						Mapping.Rows[i].ErrorText = errMessage;
						dialogErrorControl1.ErrorText = errMessage;
					}
				}

				// Shown once the loop ends, even if some rows were flagged; any exception stops
				// the loop and is reported instead.
				UtilsUI.ShowInfo(Res.LookupPlus.SuccessLookupsRefresh);
			}
			catch (Exception ex)
			{
				UtilsUI.ShowException(ex);
			}
			finally
			{
				wc.Dispose();
			}
		}

		/// <summary>
		/// Table sources return the table name as is, SQL sources are evaluated with package
		/// variables, and expression sources return an empty string.
		/// </summary>
		string GetSqlSource(ReferenceDef rd)
		{
			string sqlSource = string.Empty;
			switch (rd.SourceType)
			{
				case ReferenceDef.SourceTypes.Table:
					sqlSource = rd.Source;
					break;
				case ReferenceDef.SourceTypes.Sql:
					sqlSource = _evaluator.Evaluate(rd.Source);
					break;
                case ReferenceDef.SourceTypes.Expression:
					break;
				default:
					throw new Exception(Res.LookupPlus.ErrInvalidSourceType);
			}
			return sqlSource;
		}

		protected override bool ProcessDialogKey(Keys keyData)
		{
			// While a cell editor has focus, keys such as Enter and Escape go to the editor
			// instead of triggering the Accept and Cancel buttons.
			if (ActiveControl is IDataGridViewEditingControl)
				return false;

			return base.ProcessDialogKey(keyData);
		}

		private void Delete_Click(object sender, EventArgs e)
		{
			// Copies before removing, so Delete acts as a cut; Mapping_RowsRemoved drops each
			// removed row's definition.
			Copy_Click(sender, e);
			if (Mapping.SelectedRows.Count > 0)
			{
				foreach (DataGridViewRow row in Mapping.SelectedRows)
				{
					try
					{
						// Errors from removing a row, such as the grid's new row, are ignored so
						// the remaining rows are still processed.
						Mapping.Rows.Remove(row);
					}
					catch
					{

					}
				}
			}
		}

		private void Copy_Click(object sender, EventArgs e)
		{
			LookupsList lookups = new LookupsList();
			
			// Walks the selection backwards and skips the new row, which has no definition behind
			// it.
			for (int i = Mapping.SelectedRows.Count - 1; i >= 0; i--)
			{
				DataGridViewRow row = Mapping.SelectedRows[i];
				if (!row.IsNewRow)
					lookups.Add(_lookups[row.Index]);
			}

			Clipboard.SetText(LookupPlus.SerializeLookupMetadata(lookups));
		}

		private void Paste_Click(object sender, EventArgs e)
		{
			try
			{
				LookupsList lookups = LookupPlus.DeserializeLookupMetadata(null, null, Clipboard.GetText());
				// Pasted definitions go in before the current row, or at the start when there is
				// none.
				int idx = Mapping.CurrentRow != null ? Mapping.CurrentRow.Index : 0;
				_lookups.InsertRange(idx, lookups);

				_isLoading = true;
				try
				{
					OnSetMappingGrid();
				}
				catch (Exception ex)
				{
					UtilsUI.ShowException(ex);
				}
				finally
				{
					_isLoading = false;
				}
			}
			catch
			{
			}
		}

		private void Mapping_RowValidating(object sender, DataGridViewCellCancelEventArgs e)
		{
			DataGridViewRow row = Mapping.CurrentRow;
			// The checks below run in order, and the first failure sets the message.
			if (_isLoading || row.IsNewRow)
				return;

			string msg = string.Empty;

			row.ErrorText = string.Empty;
			dialogErrorControl1.ErrorText = string.Empty;

			LookupDef def = _lookups[e.RowIndex];

			if (!def.IsInputColumnValid())
			{
				msg = Res.LookupPlus.ErrInputColumnNotSpecified;
			}
			else if (!def.Reference.IsValid())
			{
				msg = Res.LookupPlus.ErrInvalidLookupReference;
			}
			else if (string.IsNullOrEmpty(def.Result.Name))
			{
				msg = Res.LookupPlus.ErrInvalidLookupResult;
			}
			else if (IsDupCol(e.RowIndex))
			{
				msg = Res.LookupPlus.ErrDuplicateResultColumn;
			}
			else if (!IsDefValValid(def.OnNull, def.Result.DataType))
			{
				msg = string.Format(Res.LookupPlus.ErrInvalidOnNull_1P, def.Result.DataType.ToString());
			}
			else if (!IsDefValValid(def.NoMatch, def.Result.DataType))
			{
				msg = string.Format(Res.LookupPlus.ErrInvalidNoMatch_1P, def.Result.DataType.ToString());
			}

			if (!string.IsNullOrEmpty(msg))
			{
				// Cancelling keeps focus on the invalid row until it is fixed or removed.
				e.Cancel = true;
				row.ErrorText = msg;
				dialogErrorControl1.ErrorText = msg;
			}
			else
			{
				// A valid row is no longer treated as new, so Escape will not delete it.
				_isDirty = false;
			}
		}

		private void Mapping_CellContentDoubleClick(object sender, DataGridViewCellEventArgs e)
		{
			if (e.ColumnIndex != Consts.ColumnRef)
				return;

			// Edits a clone, so cancelling the reference dialog leaves the stored definition
			// untouched.
			LookupDef def = (LookupDef)GetLookup(e.RowIndex).Clone();

			using (ReferenceDlg f = new ReferenceDlg(_ui))
			{
				f.Lookup = def;
				if (f.ShowDialog(this) == DialogResult.OK)
				{
					_lookups[e.RowIndex] = def;
                    string val = GetSourceDisplayString(def.Reference);
					// While the cell editor is open its value would overwrite the cell on commit,
					// so the display string is written into the editor instead.
					if (Mapping.EditingControl != null)
						((IDataGridViewEditingControl)Mapping.EditingControl).EditingControlFormattedValue = val;
					else
						Mapping.CurrentCell.Value = val;

                    Mapping.CurrentCell.ToolTipText = GetReferenceToolTip(def.Reference);

                    // When no result name is set, it defaults to the reference's value column;
                    // setting the cell stores it through Mapping_CellValueChanged.
                    if (string.IsNullOrEmpty(def.Result.Name))
						Mapping.CurrentRow.Cells[Consts.ColumnResult].Value = def.Reference.ValueColumn;

				}
			}
		}
	}
}
