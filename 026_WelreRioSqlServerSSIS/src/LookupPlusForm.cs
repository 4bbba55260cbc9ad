/*
 * Provides the editor dialog for a lookup data-flow component: a grid where each row ties an
 * upstream input column to a reference source, a result column name, and the text values to use on
 * NULL and when no match is found. The caller supplies InputColumnsInfo, ComponentName,
 * Description and the Lookups list before showing the form. The Load handler fills the grid from
 * that list, and grid events then write each edit straight back into the same list. The m_loading
 * flag silences those handlers while the grid is being filled. On OK, only the name and
 * description are copied back to public fields, because lookup edits are already in the shared
 * list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Design;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.DataTransformationServices.Design;
using DTSRun = Microsoft.SqlServer.Dts.Runtime;
using DTSPipeline = Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.DataWarehouse.Controls;
using Microsoft.NetEnterpriseServers;

namespace WelreRio.SqlServer.SSIS
{
	[Microsoft.SqlServer.Dts.Design.HelpContextAttribute("http://www.welrerio.example/ssis/lookup")]
	internal class LookupPlusForm : BaseForm
	{
		/// <summary>
		/// Supplies the service provider, the variables and the component's runtime connection
		/// collection used by the reference tooltip, the refresh check and the reference dialog.
		/// </summary>
		DtsComponentUI m_componentUI;
        /// <summary>
        /// Must be assigned before the form loads, since Load enumerates it. Every tag is cast to
        /// IDTSVirtualInputColumn100.
        /// </summary>
        public ColumnInfo[] InputColumnsInfo;
		/// <summary>
		/// The caller's list, edited in place. Index i in this list is kept in step with grid row i
		/// by _GetLookup, gridRef_RowsRemoved and the double-click handler.
		/// </summary>
		LookupPlus.LookupsList m_lookups;
        /// <summary>
        /// Used only by the refresh button, which calls GetConnections once before checking every
        /// lookup.
        /// </summary>
        IDtsConnectionService m_connectionService;

		/// <summary>
		/// True from construction until Load has finished filling the grid. While set,
		/// value-change, row-removal and row-validation handlers return early, so populating rows
		/// does not touch or validate m_lookups.
		/// </summary>
		bool m_loading;
		/// <summary>
		/// Set when _GetLookup appends an entry for a grid row that had none yet. Cleared when a
		/// row passes validation. While set, Escape on a dirty current row deletes that row.
		/// </summary>
		bool m_newRow;

		private IContainer components;
		private Button btnOK;
		private Button btnCancel;
		private Label label1;
		private Label label2;
		private TextBox textName;
		private TextBox textDesc;
		private Label label3;
		private Button btnHelp;
		private DataGridView gridRef;
		private Label labelSeparator;
		private DialogErrorControl errorControl;
		private ToolTip toolTip;
		private DataGridViewComboBoxColumn colInput;
		private DataGridViewEllipsisColumn colReference;
		private DataGridViewTextBoxColumn colResult;
		private DataGridViewTextBoxColumn colOnNull;
		private DataGridViewTextBoxColumn colNoMatch;
		private DataGridViewEllipsisColumn dataGridViewEllipsisColumn1;
		private DataGridViewTextBoxColumn dataGridViewTextBoxColumn1;
		private DataGridViewTextBoxColumn dataGridViewTextBoxColumn2;
		private DataGridViewTextBoxColumn dataGridViewTextBoxColumn3;
		private Button btnRefresh;

		/// <summary>
		/// Read by Load to fill the text boxes and overwritten from them only when OK passes
		/// validation.
		/// </summary>
		public string ComponentName = string.Empty;
		public string Description = string.Empty;

		public LookupPlusForm(DtsComponentUI componentUI)
			: base(Res.LookupPlus.LookupIcon, WelreRio.SqlServer.SSIS.Res.LookupPlus.Description)
		{
			m_componentUI = componentUI;
            m_connectionService = m_componentUI.ServiceProvider.GetService(typeof(IDtsConnectionService)) as IDtsConnectionService;
			m_loading = true;
			m_newRow = false;
			InitializeComponent();
			btnRefresh.BackgroundImage = WelreRio.SqlServer.SSIS.Res.LookupPlus.Refresh.ToBitmap();
			errorControl = new DialogErrorControl();
			errorControl.AdjustUnderLabel(labelSeparator);
			// Moves the error control up by the height of the base form's "topBox" control, so it
			// ends up placed under the separator label.
			errorControl.Top -= Controls["topBox"].Height;
		}

		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.Windows.Forms.DataGridViewCellStyle dataGridViewCellStyle1 = new System.Windows.Forms.DataGridViewCellStyle();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnHelp = new System.Windows.Forms.Button();
			this.label1 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.textName = new System.Windows.Forms.TextBox();
			this.textDesc = new System.Windows.Forms.TextBox();
			this.label3 = new System.Windows.Forms.Label();
			this.gridRef = new System.Windows.Forms.DataGridView();
			this.colInput = new System.Windows.Forms.DataGridViewComboBoxColumn();
			this.colReference = new DataGridViewEllipsisColumn();
			this.colResult = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.colOnNull = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.colNoMatch = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.labelSeparator = new System.Windows.Forms.Label();
			this.btnRefresh = new System.Windows.Forms.Button();
			this.dataGridViewEllipsisColumn1 = new DataGridViewEllipsisColumn();
			this.dataGridViewTextBoxColumn1 = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.dataGridViewTextBoxColumn2 = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.dataGridViewTextBoxColumn3 = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.toolTip = new System.Windows.Forms.ToolTip(this.components);
			((System.ComponentModel.ISupportInitialize)(this.gridRef)).BeginInit();
			this.SuspendLayout();
			// 
			// btnOK
			// 
			this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.Location = new System.Drawing.Point(524, 431);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(75, 23);
			this.btnOK.TabIndex = 9;
			this.btnOK.Text = "OK";
			this.btnOK.UseVisualStyleBackColor = true;
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnCancel.CausesValidation = false;
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(605, 431);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.TabIndex = 10;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// btnHelp
			// 
			this.btnHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.btnHelp.Location = new System.Drawing.Point(12, 431);
			this.btnHelp.Name = "btnHelp";
			this.btnHelp.Size = new System.Drawing.Size(75, 23);
			this.btnHelp.TabIndex = 8;
			this.btnHelp.Text = "Help";
			this.btnHelp.UseVisualStyleBackColor = true;
			this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(9, 9);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(38, 13);
			this.label1.TabIndex = 0;
			this.label1.Text = "Name:";
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(9, 49);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(64, 13);
			this.label2.TabIndex = 2;
			this.label2.Text = "Description:";
			// 
			// textName
			// 
			this.textName.Location = new System.Drawing.Point(12, 25);
			this.textName.Name = "textName";
			this.textName.Size = new System.Drawing.Size(200, 21);
			this.textName.TabIndex = 1;
			// 
			// textDesc
			// 
			this.textDesc.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right)));
			this.textDesc.Location = new System.Drawing.Point(12, 65);
			this.textDesc.Name = "textDesc";
			this.textDesc.Size = new System.Drawing.Size(668, 21);
			this.textDesc.TabIndex = 3;
			// 
			// label3
			// 
			this.label3.AutoSize = true;
			this.label3.Location = new System.Drawing.Point(9, 95);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(50, 13);
			this.label3.TabIndex = 5;
			this.label3.Text = "Lookups:";
			// 
			// gridRef
			// 
			dataGridViewCellStyle1.BackColor = System.Drawing.SystemColors.Info;
			this.gridRef.AlternatingRowsDefaultCellStyle = dataGridViewCellStyle1;
			this.gridRef.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
				| System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right)));
			this.gridRef.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.gridRef.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.gridRef.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
			this.colInput,
			this.colReference,
			this.colResult,
			this.colOnNull,
			this.colNoMatch});
			this.gridRef.Location = new System.Drawing.Point(12, 111);
			this.gridRef.MultiSelect = false;
			this.gridRef.Name = "gridRef";
			this.gridRef.RowTemplate.Height = 30;
			this.gridRef.Size = new System.Drawing.Size(668, 306);
			this.gridRef.TabIndex = 6;
			this.gridRef.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.gridRef_CellValueChanged);
			this.gridRef.RowValidating += new System.Windows.Forms.DataGridViewCellCancelEventHandler(this.gridRef_RowValidating);
			this.gridRef.CellContentDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.gridRef_CellContentDoubleClick);
			this.gridRef.KeyUp += new System.Windows.Forms.KeyEventHandler(this.gridRef_KeyUp);
			this.gridRef.RowsRemoved += new System.Windows.Forms.DataGridViewRowsRemovedEventHandler(this.gridRef_RowsRemoved);
			// 
			// colInput
			// 
			this.colInput.HeaderText = "Input Column";
			this.colInput.MinimumWidth = 70;
			this.colInput.Name = "colInput";
			this.colInput.Width = 160;
			// 
			// colReference
			// 
			this.colReference.HeaderText = "Reference";
			this.colReference.Name = "colReference";
			this.colReference.Width = 190;
			// 
			// colResult
			// 
			this.colResult.HeaderText = "Result Column";
			this.colResult.MaxInputLength = 255;
			this.colResult.Name = "colResult";
			this.colResult.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
			this.colResult.Width = 160;
			// 
			// colOnNull
			// 
			this.colOnNull.HeaderText = "On NULL";
			this.colOnNull.MaxInputLength = 10;
			this.colOnNull.Name = "colOnNull";
			this.colOnNull.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
			this.colOnNull.Width = 55;
			// 
			// colNoMatch
			// 
			this.colNoMatch.HeaderText = "No Match";
			this.colNoMatch.MaxInputLength = 10;
			this.colNoMatch.Name = "colNoMatch";
			this.colNoMatch.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
			this.colNoMatch.Width = 60;
			// 
			// labelSeparator
			// 
			this.labelSeparator.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)
				| System.Windows.Forms.AnchorStyles.Right)));
			this.labelSeparator.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.labelSeparator.Location = new System.Drawing.Point(12, 424);
			this.labelSeparator.Name = "labelSeparator";
			this.labelSeparator.Size = new System.Drawing.Size(668, 2);
			this.labelSeparator.TabIndex = 7;
			// 
			// btnRefresh
			// 
			this.btnRefresh.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnRefresh.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Center;
			this.btnRefresh.Location = new System.Drawing.Point(652, 86);
			this.btnRefresh.Name = "btnRefresh";
			this.btnRefresh.Size = new System.Drawing.Size(28, 25);
			this.btnRefresh.TabIndex = 4;
			this.toolTip.SetToolTip(this.btnRefresh, "Refresh lookups reference.");
			this.btnRefresh.UseVisualStyleBackColor = true;
			this.btnRefresh.Click += new System.EventHandler(this.btnRefresh_Click);
			// 
			// dataGridViewEllipsisColumn1
			// 
			this.dataGridViewEllipsisColumn1.HeaderText = "Reference";
			this.dataGridViewEllipsisColumn1.Name = "dataGridViewEllipsisColumn1";
			this.dataGridViewEllipsisColumn1.Width = 190;
			// 
			// dataGridViewTextBoxColumn1
			// 
			this.dataGridViewTextBoxColumn1.HeaderText = "Result Column";
			this.dataGridViewTextBoxColumn1.MaxInputLength = 255;
			this.dataGridViewTextBoxColumn1.Name = "dataGridViewTextBoxColumn1";
			this.dataGridViewTextBoxColumn1.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
			this.dataGridViewTextBoxColumn1.Width = 160;
			// 
			// dataGridViewTextBoxColumn2
			// 
			this.dataGridViewTextBoxColumn2.HeaderText = "On NULL";
			this.dataGridViewTextBoxColumn2.MaxInputLength = 10;
			this.dataGridViewTextBoxColumn2.Name = "dataGridViewTextBoxColumn2";
			this.dataGridViewTextBoxColumn2.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
			this.dataGridViewTextBoxColumn2.Width = 55;
			// 
			// dataGridViewTextBoxColumn3
			// 
			this.dataGridViewTextBoxColumn3.HeaderText = "No Match";
			this.dataGridViewTextBoxColumn3.MaxInputLength = 10;
			this.dataGridViewTextBoxColumn3.Name = "dataGridViewTextBoxColumn3";
			this.dataGridViewTextBoxColumn3.SortMode = System.Windows.Forms.DataGridViewColumnSortMode.NotSortable;
			this.dataGridViewTextBoxColumn3.Width = 60;
			// 
			// LookupPlusForm
			// 
			this.AcceptButton = this.btnOK;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(692, 466);
			this.Controls.Add(this.btnRefresh);
			this.Controls.Add(this.labelSeparator);
			this.Controls.Add(this.gridRef);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.textDesc);
			this.Controls.Add(this.textName);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.label1);
			this.Controls.Add(this.btnHelp);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(500, 350);
			this.Name = "LookupPlusForm";
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = "WelreRio Lookup Plus Editor";
			this.Load += new System.EventHandler(this.LookupPlusForm_Load);
			((System.ComponentModel.ISupportInitialize)(this.gridRef)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();
		}

		/// <summary>
		/// Write-only. The form keeps the reference rather than a copy, so removing or replacing
		/// rows changes the caller's list directly.
		/// </summary>
		public LookupPlus.LookupsList Lookups
		{
			set { m_lookups = value; }
		}

		private void LookupPlusForm_Load(object sender, EventArgs e)
		{
			object[] ics = _GetInputColumns();
			colInput.DataSource = ics;
			// With no upstream columns, the whole grid is disabled, because a lookup row cannot be
			// given an input column.
			gridRef.Enabled = ics.Length > 0;

			textName.Text = ComponentName;
			textDesc.Text = Description;

			_LoadLookups();

			// Cleared last so the row additions made by _LoadLookups do not fire the edit
			// handlers.
			m_loading = false;
		}

		private void btnOK_Click(object sender, EventArgs e)
		{
			if (_Validate())
			{
				ComponentName = textName.Text;
				Description = textDesc.Text;
				// Setting DialogResult to None in the else branch overrides the button's preset OK
				// result and keeps the dialog open after a failed check.
				DialogResult = DialogResult.OK;
			}
			else
				DialogResult = DialogResult.None;
		}

		private void btnCancel_Click(object sender, EventArgs e)
		{
			Close();
		}

		private void btnHelp_Click(object sender, EventArgs e)
		{
			UtilsUI.ShowHelp(this, new UtilsUI.ShowF1HelpErrorHandler(UtilsUI.ShowException));
		}

		bool _Validate()
		{
			bool result = true;
			string msg = string.Empty;
			// Trim makes a name made only of spaces count as empty.
			if (string.IsNullOrEmpty(textName.Text.Trim()))
				msg = Res.LookupPlus.ErrInvalidComponentName;

			if (!string.IsNullOrEmpty(msg))
			{
				result = false;
				UtilsUI.ShowException(msg);
			}
			return result;
		}

		private void gridRef_CellContentDoubleClick(object sender, DataGridViewCellEventArgs e)
		{
			// Column 1 is the reference column (Consts.ColumnRef). Double-clicks elsewhere are
			// ignored.
			if (e.ColumnIndex != 1)
				return;

			// Editing a clone means a cancelled dialog leaves the stored lookup unchanged. On OK,
			// the clone replaces the list entry. _GetLookup also creates the entry if this is a
			// new row.
			LookupPlus.LookupDef lookup = (LookupPlus.LookupDef)_GetLookup(e.RowIndex).Clone();
			using (ReferenceDlg dlg = new ReferenceDlg(m_componentUI))
			{
				dlg.Lookup = lookup;
				if (dlg.ShowDialog(this) == DialogResult.OK)
				{
					// update value
					m_lookups[e.RowIndex] = lookup;

					// update display
					string rt = _GetReferenceText(lookup.Reference);

					// take care of a cell that's being edited
					if (gridRef.EditingControl != null)
					{
						// While a cell is in edit mode, the editing control's text is what gets
						// committed, so the display text has to be written there rather than to
						// the cell value.
						IDataGridViewEditingControl editor = (IDataGridViewEditingControl)gridRef.EditingControl;
						// After the tooltip is set, a lookup whose result has no name gets the
						// reference's value column as its result name, written into grid column 2.
						editor.EditingControlFormattedValue = rt;
					}
					else
						gridRef.CurrentCell.Value = rt;

					// update tooltip
					gridRef.CurrentCell.ToolTipText = _GetReferenceTT(lookup.Reference);

					// set default result column name
					if (string.IsNullOrEmpty(lookup.Result.Name))
						gridRef.CurrentRow.Cells[2].Value = lookup.Reference.ValueColumn;
				}
			}
		}

		private void gridRef_KeyUp(object sender, KeyEventArgs e)
		{
			// Only a row that _GetLookup added during this edit is removed, which also removes its
			// list entry through gridRef_RowsRemoved.
			if (e.KeyCode == Keys.Escape && m_newRow && gridRef.IsCurrentRowDirty)
				gridRef.Rows.RemoveAt(gridRef.CurrentRow.Index);
		}

		private void gridRef_RowsRemoved(object sender, DataGridViewRowsRemovedEventArgs e)
		{
			if (m_loading)
				return;

			// Removing at the same index on every pass works because later items shift down. For
			// example, RowIndex 1 and RowCount 2 removes the items originally at 1 and 2.
			for (int i = 0; i < e.RowCount; i++)
				m_lookups.RemoveAt(e.RowIndex);

			errorControl.ErrorText = string.Empty;
		}

		void _LoadLookups()
		{
			if (m_lookups != null)
			{
				((ISupportInitialize)gridRef).BeginInit();
				try
				{
					// Clearing the rows raises RowsRemoved, but m_loading is still true, so the
					// list is not emptied.
					gridRef.Rows.Clear();
					foreach (LookupPlus.LookupDef lookup in m_lookups)
					{
						// perform initial row population
						int rowIdx = gridRef.Rows.Add();
						DataGridViewRow row = gridRef.Rows[rowIdx];

						row.Cells[Consts.ColumnNoMatch].Value = lookup.NoMatch;
						row.Cells[Consts.ColumnOnNull].Value = lookup.OnNull;
						row.Cells[Consts.ColumnResult].Value = lookup.Result.Name;
						row.Cells[Consts.ColumnRef].Value = _GetReferenceText(lookup.Reference);
						row.Cells[Consts.ColumnRef].ToolTipText = _GetReferenceTT(lookup.Reference);

						// If the stored lineage ID matches no current upstream column, the input
						// cell is left blank and validation will later report it.
						IDTSVirtualInputColumn100 ic = _GetInputColumnByID(lookup.InputColumnID);
						if (ic != null)
							row.Cells[Consts.ColumnInput].Value = ic.Name;
					}
				}
				finally
				{
					((ISupportInitialize)gridRef).EndInit();
				}
			}
		}

		string _GetReferenceText(LookupPlus.ReferenceDef reference)
		{
			// Query references display a fixed banner instead of their SQL text. Table and
			// variable references display the Source string itself.
			return string.Format("{0}", reference.SourceType == LookupPlus.ReferenceDef.SourceTypes.Query ? Res.LookupPlus.SqlBanner : reference.Source);
		}

		string _GetReferenceTT(LookupPlus.ReferenceDef reference)
		{
			// Build connection manager display name
			string sCM = string.Empty;
			string sCMName = string.Empty;
			// -1 stands for no connection assigned. The connection manager name then stays empty
			// in the tooltip.
			if (reference.RuntimeConnectionID != -1)
			{
				IDTSRuntimeConnection100 rc = (IDTSRuntimeConnection100)Utils.GetObjectByID(m_componentUI.ComponentObject.RuntimeConnectionCollection, reference.RuntimeConnectionID);
				if (rc != null && rc.ConnectionManager != null)
					sCMName = rc.ConnectionManager.Name;
			}

			// The format string takes four arguments in this order: connection manager name,
			// source, key column and value column.
			sCM = string.Format(Res.LookupPlus.ReferenceTT_4P, sCMName, reference.Source, reference.KeyColumn, reference.ValueColumn);

			return sCM;
		}

		void gridRef_CellValueChanged(object sender, DataGridViewCellEventArgs e)
		{
			DataGridViewRow currentRow = gridRef.CurrentRow;

			// Skipped while loading, so the initial population does not create or modify list
			// entries.
			if (currentRow == null || m_loading)
				return;

			// Calling _GetLookup here grows m_lookups when the user first types into the new row,
			// which makes the grid and the list the same length.
			LookupPlus.LookupDef lookup = _GetLookup(e.RowIndex);

			string val = string.Empty;
			object curValue = currentRow.Cells[e.ColumnIndex].Value;
			if (curValue != null)
				val = curValue.ToString();

            switch (e.ColumnIndex)
            {
                // The combo box stores the column name. The lookup keeps the matching column's
                // LineageID instead.
                case Consts.ColumnInput:
                    {
                        IDTSVirtualInputColumn100 ic = _GetInputColumnByName(val);
                        lookup.InputColumnID = ic.LineageID;
                        break;
                    }
                // The reference is only changed through the dialog, so a text change in this cell
                // has no effect on the lookup.
                case Consts.ColumnRef:
                    break;
                case Consts.ColumnResult:
                    lookup.Result.Name = val;
                    break;
                case Consts.ColumnOnNull:
                    lookup.OnNull = val;
                    break;
                case Consts.ColumnNoMatch:
                    lookup.NoMatch = val;
                    break;
                default:
                    throw new ApplicationException("Unhandled column.");
            }

            // Note: Here we always ensure a default value since otherwise the cell will be marked as dirty.
            // This will cause datagridview to commit the default values back to our L1 object.
            // That is somehow bad because it will cause the new row to be added to the list with all not-set
            // column set to their defaults.
            // On the other hand since we now always send a default value to these 2 columns, we need to take
            // extra care not to add a new item to the list as we validate the grid. That is we must not validate
            // new rows.
            DataGridViewCell cell = null;

            // the following will always provide correct values as we revalidate them on save
            // but it does fix default issues
            cell = currentRow.Cells[Consts.ColumnOnNull];
            // The cell defaults are written only when empty. Writing them raises this handler
            // again for those columns, which then copies the defaults into OnNull and NoMatch.
            if (cell.Value == null) cell.Value = Consts.DefaultOnNull;

            cell = currentRow.Cells[Consts.ColumnNoMatch];
            if (cell.Value == null) cell.Value = Consts.DefaultNoMatch;
        }

		/// <summary>
		/// Returns names in the order of InputColumnsInfo. These names become the combo box items.
		/// </summary>
		object[] _GetInputColumns()
		{
			ArrayList al = new ArrayList();
            foreach (ColumnInfo ci in InputColumnsInfo)
			{
                IDTSVirtualInputColumn100 input = (IDTSVirtualInputColumn100)ci.tag;
				al.Add(input.Name);
			}
			return al.ToArray();
		}

		IDTSVirtualInputColumn100 _GetInputColumnByName(string name)
		{
			IDTSVirtualInputColumn100 result = null;

			// Matches the name exactly and case-sensitively, and returns the first hit, or null if
			// there is none.
			int idx = Array.FindIndex(InputColumnsInfo, item =>
			{
				IDTSVirtualInputColumn100 input = (IDTSVirtualInputColumn100)item.tag;
				return input.Name == name;
			});
			if (idx != -1)
			{
                ColumnInfo ci = InputColumnsInfo[idx];
                result = (IDTSVirtualInputColumn100)ci.tag;
			}
			return result;
		}

		/// <summary>
		/// Looks up by LineageID, the identifier stored in LookupDef.InputColumnID. Returns null
		/// when no column matches.
		/// </summary>
		IDTSVirtualInputColumn100 _GetInputColumnByID(int ID)
		{
			IDTSVirtualInputColumn100 result = null;

			int idx = Array.FindIndex(InputColumnsInfo, item =>
			{
				IDTSVirtualInputColumn100 input = (IDTSVirtualInputColumn100)item.tag;
				return input.LineageID == ID;
			});
			if (idx != -1)
			{
                ColumnInfo ci = InputColumnsInfo[idx];
                result = (IDTSVirtualInputColumn100)ci.tag;
			}
			return result;
		}

		private void gridRef_RowValidating(object sender, DataGridViewCellCancelEventArgs e)
		{
			DataGridViewRow currentRow = gridRef.CurrentRow;

			// Skipped for the grid's placeholder new row and during loading, so validation never
			// adds an entry to m_lookups.
			if (m_loading || currentRow.IsNewRow)
				return;

			string msg = string.Empty;

			currentRow.ErrorText = string.Empty;
			errorControl.ErrorText = string.Empty;

			// The checks run in order and only the first failure is reported. OnNull and NoMatch
			// are parsed against the result's DataType, which is filled in by the refresh button.
			LookupPlus.LookupDef lookup = m_lookups[e.RowIndex];

			if (!lookup.IsInputColumnValid())
				msg = Res.LookupPlus.ErrInputColumnNotSpecified;
			else if (!lookup.Reference.IsValid())
				msg = Res.LookupPlus.ErrInvalidLookupReference;
			else if (string.IsNullOrEmpty(lookup.Result.Name))
				msg = Res.LookupPlus.ErrInvalidLookupResult;
			else if (_IsResultDuplicate(e.RowIndex))
				msg = Res.LookupPlus.ErrDuplicateResultColumn;
			else if (!_IsValidValue(lookup.OnNull, lookup.Result.DataType))
				msg = string.Format(Res.LookupPlus.ErrInvalidOnNull_1P, lookup.Result.DataType.ToString());
			else if (!_IsValidValue(lookup.NoMatch, lookup.Result.DataType))
				msg = string.Format(Res.LookupPlus.ErrInvalidNoMatch_1P, lookup.Result.DataType.ToString());

			if (string.IsNullOrEmpty(msg))
			{
				m_newRow = false;
				return;
			}

			// report error
			e.Cancel = true;
			// With e.Cancel set, the grid keeps focus on the row until it is fixed. The message
			// shows both on the row and in the dialog's error area.
			currentRow.ErrorText = msg;
			errorControl.ErrorText = msg;
		}

		private LookupPlus.LookupDef _GetLookup(int row)
		{
			// make sure we never got more than one
			while (row >= m_lookups.Count)
			{
				// The loop appends blank entries until the index exists. For example, row 3 with a
				// count of 3 adds one entry and returns m_lookups[3].
				m_lookups.Add(new LookupPlus.LookupDef());
				m_newRow = true;
			}
			return m_lookups[row];
		}

		private bool _IsResultDuplicate(int currentRow)
		{
			// assume we don't have a duplicate name
			bool result = false;

			LookupPlus.LookupDef itemToValidate = m_lookups[currentRow];

			int maxRow = m_lookups.Count;

			// Compares against every other row without regard to case, so "Amount" and "amount"
			// count as duplicates. Rows whose result name is empty never match.
			for (int i = 0; i < maxRow; ++i)
			{
				// skip validating row to itself
				LookupPlus.LookupDef itemToMatch = m_lookups[i];
				// only examine other rows
				if (i != currentRow
					// never return true on empty strings
					&& !string.IsNullOrEmpty(itemToMatch.Result.Name)
					// compare entries ignoring case
					&& itemToMatch.Result.Name.Equals(itemToValidate.Result.Name, StringComparison.OrdinalIgnoreCase))
				{
					result = true;
					break;
				}
			}

			return result;
		}

		/// <summary>
		/// String types accept any text. Other types must parse with the current culture, for
		/// example "-1" fails for DT_UI4. A type not listed is rejected.
		/// </summary>
		private bool _IsValidValue(string value, DataType dt)
		{
			bool result = true;

			switch (dt)
			{
				case DataType.DT_EMPTY:
				case DataType.DT_STR:
				case DataType.DT_WSTR:
				case DataType.DT_TEXT:
				case DataType.DT_NTEXT:
					break;
				case DataType.DT_DATE:
				case DataType.DT_DBTIMESTAMP:
				case DataType.DT_DBDATE:
				case DataType.DT_FILETIME:
					{
						DateTime n;
						result = DateTime.TryParse(value, out n);
						break;
					}
				case DataType.DT_DECIMAL:
				case DataType.DT_NUMERIC:
				case DataType.DT_CY:
					{
						decimal n;
						result = decimal.TryParse(value, out n);
						break;
					}
				case DataType.DT_I1:
					{
						sbyte n;
						result = sbyte.TryParse(value, out n);
						break;
					}
				case DataType.DT_I2:
					{
						short n;
						result = short.TryParse(value, out n);
						break;
					}
				case DataType.DT_I4:
					{
						int n;
						result = int.TryParse(value, out n);
						break;
					}
				case DataType.DT_I8:
					{
						long n;
						result = long.TryParse(value, out n);
						break;
					}
				case DataType.DT_BOOL:
					{
						bool n;
						result = bool.TryParse(value, out n);
						break;
					}
				case DataType.DT_R4:
					{
						float n;
						result = float.TryParse(value, out n);
						break;
					}
				case DataType.DT_R8:
					{
						double n;
						result = double.TryParse(value, out n);
						break;
					}
				case DataType.DT_UI1:
					{
						byte n;
						result = byte.TryParse(value, out n);
						break;
					}
				case DataType.DT_UI2:
					{
						ushort n;
						result = ushort.TryParse(value, out n);
						break;
					}
				case DataType.DT_UI4:
					{
						uint n;
						result = uint.TryParse(value, out n);
						break;
					}
				case DataType.DT_UI8:
					{
						ulong n;
						result = ulong.TryParse(value, out n);
						break;
					}
				// The Guid constructor throws on text it cannot parse, and that exception is
				// turned into false.
				case DataType.DT_GUID:
					try { new Guid(value); }
					catch (Exception) { result = false; }
					break;
				default:
					result = false;
					break;
			}

			return result;
		}

		private void btnRefresh_Click(object sender, EventArgs e)
		{
			using (WaitCursor wc = new WaitCursor())
			{
				try
				{
					// Get connections once
					m_connectionService.GetConnections();
					
					// Row i of the grid is assumed to correspond to m_lookups[i] when ErrorText is
					// set below.
					int maxCount = m_lookups.Count;
					for (int i = 0; i < maxCount; ++i)
					{
						LookupPlus.LookupDef item = m_lookups[i];
						LookupPlus.ReferenceDef rd = item.Reference;

						bool validReference = true;
						// Validate connection manager
						IDTSRuntimeConnection100 rc = (IDTSRuntimeConnection100)Utils.GetObjectByID(m_componentUI.ComponentObject.RuntimeConnectionCollection, rd.RuntimeConnectionID);
						// A lookup is invalid if its connection ID matches no runtime connection
						// or that connection has no manager attached.
						validReference = rc != null && rc.ConnectionManager != null;

						// If connection manager is ok, we continue to check the metadata
						// if there's a table/view or query validate them
						if (validReference)
						{
							DTSRun.ConnectionManager connectionManager = DTSRun.DtsConvert.GetWrapper(rc.ConnectionManager);
							string tableOrViewName = GetReferenceSource(rd, m_componentUI.Variables);

							// When the source resolves to empty text, for example a non-string
							// variable, the row is skipped and its current error text is left
							// unchanged.
							if (string.IsNullOrEmpty(tableOrViewName))
								continue;

							// The boolean argument tells GetColumns whether the name is a table or
							// view rather than a query.
							SortedList columns = DatabaseInfo.GetColumns(connectionManager, m_componentUI.ServiceProvider,
								rd.SourceType == LookupPlus.ReferenceDef.SourceTypes.Table, tableOrViewName);

							if (!columns.ContainsKey(rd.KeyColumn))
								validReference = false;
							else if (!columns.ContainsKey(rd.ValueColumn))
								validReference = false;
							else
							{
								// always passes due to above checks
								DatabaseInfo.Column c = (DatabaseInfo.Column)columns[rd.ValueColumn];
								// Copies the value column's type, length, precision, scale and
								// code page into the result, so OnNull and NoMatch are later
								// checked against the real column type.
								LookupPlus.ResultDef r = item.Result;
								r.DataType = c.DataType;
								r.Length = c.Length;
								r.Precision = c.Precision;
								r.Scale = c.Scale;
								r.CodePage = c.CodePage;
							}
						}

						// update grid status
						if (validReference)
						{
							gridRef.Rows[i].ErrorText = string.Empty;
						}
						else
						{
							// A failed row sets the shared error text. A later valid row clears
							// only its own row error, not this message.
							string msg = Res.LookupPlus.ErrInvalidLookupReference;
							gridRef.Rows[i].ErrorText = msg;
							errorControl.ErrorText = msg;
						}
					}

					// The success message appears after all rows are checked, even when some rows
					// were marked invalid.
					UtilsUI.ShowException(Res.LookupPlus.SuccessLookupsRefresh, ExceptionMessageBoxSymbol.Information);
				}
				catch (Exception ex)
				{
					// Any exception stops the loop. Rows already processed keep their updated
					// metadata and error text.
					UtilsUI.ShowException(ex);
				}
			}
		}

		/// <summary>
		/// Returns the text that names the reference data. For a variable source, this is the
		/// variable's value, and only when the variable is typed String. Otherwise it returns an
		/// empty string.
		/// </summary>
		internal static string GetReferenceSource(LookupPlus.ReferenceDef reference, DTSRun.Variables variables)
		{
			string result = string.Empty;
			switch (reference.SourceType)
			{
				case LookupPlus.ReferenceDef.SourceTypes.Table:
				case LookupPlus.ReferenceDef.SourceTypes.Query:
					result = reference.Source;
					break;
				case LookupPlus.ReferenceDef.SourceTypes.Variable:
					if (!string.IsNullOrEmpty(reference.Source))
					{
						// The variable is looked up by the name stored in Source.
						DTSRun.Variable v = variables[reference.Source];
						if (v.DataType == TypeCode.String)
							result = v.Value.ToString();
					}
					break;
				default:
					throw new Exception("Unhandled reference source type.");
			}
			return result;
		}

		// Implementation helper
		class Consts
		{
			/// <summary>
			/// The column indices follow the order in which InputInitializeComponent adds the grid
			/// columns: input, reference, result, on-null, no-match.
			/// </summary>
			public const int ColumnInput = 0;
			public const int ColumnRef = 1;
			public const int ColumnResult = 2;
			public const int ColumnOnNull = 3;
			public const int ColumnNoMatch = 4;
			/// <summary>
			/// Defaults written into empty OnNull and NoMatch cells. Like any other value, they are
			/// checked by _IsValidValue when the row is validated.
			/// </summary>
			public const string DefaultOnNull = "0";
			public const string DefaultNoMatch = "-1";
		}
	}
}
