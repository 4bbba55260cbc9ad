/*
 * Modal dialog that lets a designer user set a source component's criteria in one of two ways: as
 * the name of a package variable, or as a grid of field=value pairs. The caller sets FieldsList
 * and Criteria, shows the form, and reads Criteria back after OK. On load, PopulateVariables fills
 * the variable list and then LoadCriteria parses Criteria into grid rows. Because LoadCriteria
 * runs second, parsed rows decide the mode whenever there are any. The grid always keeps one empty
 * trailing row for new input, and every loop, deletion and check skips that row by stopping at
 * RowsNumber - 1. On OK, FormCriteriaString turns the active choice back into a single string
 * whose pairs are joined with " AND ".
 */
using System;
using System.Drawing;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;
using Microsoft.SqlServer.Dts.Design;
using Microsoft.DataWarehouse.Controls;
using Microsoft.DataTransformationServices.Design;

namespace WelreRio.SqlServer.SSIS
{
    [HelpContextAttribute("http://www.vendor.example/ssis/openair-source")]
	internal sealed class OpenAirCriteriaDlg : BaseForm
	{
		/// <summary>
		/// Task host passed in by the caller. Its Variables fill the combo box, and its Site
		/// supplies the variable service that the New button uses.
		/// </summary>
		private TaskHost mdoTaskHost;
		/// <summary>
		/// Backing store for Criteria. It holds either a variable name or text of the form
		/// "field=value AND field=value".
		/// </summary>
		private string mstrCriteria;
		/// <summary>
		/// Shows validation messages under the bottom line. mctrlGrid_MouseButtonClicking sets the
		/// message and DeleteSelectedRows clears it.
		/// </summary>
		private DialogErrorControl mctrlError;
        /// <summary>
        /// Must be set before the form loads. LoadCriteria drops parsed pairs whose field is not in
        /// this list, and the field combo offers only its entries.
        /// </summary>
        public string[] FieldsList;

		#region Windows Form Designer generated code

        private Button btnOK;
        private Button btnCancel;
		private Button btnHelp;
        private Label labelBottomLine;
		private Panel pnlDetails;
		private MenuItem miDelete;
		private DtsTransformGridControl mctrlGrid;
        private RadioButton radioButtonVariable;
        private ComboBox comboBoxVariable;
        private RadioButton radioButtonCriteria;
        private Button buttonAddVariable;
        private ContextMenu contextMenu1;
		#endregion

        /// <summary>
        /// InitializeFieldsList must run before InitializeData, because InitializeData adds the
        /// grid to pnlDetails, which InitializeFieldsList creates.
        /// </summary>
        public OpenAirCriteriaDlg(TaskHost th) : base(Properties.Resources.Editor, Res.OpenAirSource.CriteriaBanner, OnLoadHandling.AutoScale)
		{
			mdoTaskHost = th;
			InitializeFieldsList();
			InitializeData();
			
			// The error control is placed under the bottom line, then moved up by the height of a
			// control named labelAccessDB if the form has one.
			mctrlError = new DialogErrorControl();
			mctrlError.AdjustUnderLabel(labelBottomLine);
			// The indexer returns null when no child control has this name, and the Height access
			// is then skipped.
			Control labelAccessDB = Controls["labelAccessDB"];
			if (labelAccessDB != null)
				mctrlError.Top -= labelAccessDB.Height;
			ErrorRichTextBox.AddTo(mctrlError);
		}

		#region Properties

		public string Criteria
		{
			get
			{
				return mstrCriteria;
			}
			set
			{
				mstrCriteria = value;
			}
		}

		#endregion
		
		#region Windows Form Generated Code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeFieldsList()
		{
            // Creates every control on the form except the grid. Layout stays suspended until the
            // end so that all the positions set below are applied together.
            btnOK = new System.Windows.Forms.Button();
            btnCancel = new System.Windows.Forms.Button();
            btnHelp = new System.Windows.Forms.Button();
            pnlDetails = new System.Windows.Forms.Panel();
            labelBottomLine = new System.Windows.Forms.Label();
            miDelete = new System.Windows.Forms.MenuItem();
            contextMenu1 = new System.Windows.Forms.ContextMenu();
            radioButtonVariable = new System.Windows.Forms.RadioButton();
            comboBoxVariable = new System.Windows.Forms.ComboBox();
            radioButtonCriteria = new System.Windows.Forms.RadioButton();
            buttonAddVariable = new System.Windows.Forms.Button();
            SuspendLayout();
            // 
            // btnOK
            // 
            btnOK.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            btnOK.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            btnOK.Location = new System.Drawing.Point(218, 231);
            btnOK.Name = "btnOK";
            btnOK.Size = new System.Drawing.Size(75, 23);
            btnOK.TabIndex = 6;
            btnOK.Text = "OK";
            // The condition reads as (variable mode with a chosen name) or (criteria mode with at
            // least one filled row). It tests RowsNumber > 1 because the last row is always the
            // empty input row.
            btnOK.Click += (s, e) =>
            {
                if (radioButtonVariable.Checked && !string.IsNullOrEmpty(comboBoxVariable.Text)
                        || radioButtonCriteria.Checked && mctrlGrid.RowsNumber > 1)
                {
                    Criteria = FormCriteriaString();
                    DialogResult = System.Windows.Forms.DialogResult.OK;
                }
                else
                {
                    UtilsUI.ShowException(Res.OpenAirSource.CriteriaNotSpecified);
                    mctrlGrid.Focus();
                    // Setting None overrides the button's OK result, so the form stays open after
                    // the message.
                    DialogResult = System.Windows.Forms.DialogResult.None;
                }
            };
            // 
            // btnCancel
            // 
            btnCancel.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            btnCancel.ImeMode = System.Windows.Forms.ImeMode.NoControl;
            btnCancel.Location = new System.Drawing.Point(299, 231);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new System.Drawing.Size(75, 23);
            btnCancel.TabIndex = 7;
            btnCancel.Text = "Cancel";
            // 
            // btnHelp
            // 
            btnHelp.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            btnHelp.Location = new System.Drawing.Point(12, 231);
            btnHelp.Name = "btnHelp";
            btnHelp.Size = new System.Drawing.Size(75, 23);
            btnHelp.TabIndex = 5;
            btnHelp.Text = "&Help";
            btnHelp.UseVisualStyleBackColor = true;
            btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
            // 
            // pnlDetails
            // 
            pnlDetails.Anchor = ((AnchorStyles)(((((AnchorStyles.Top | AnchorStyles.Bottom)
            | AnchorStyles.Left)
            | AnchorStyles.Right))));
            pnlDetails.Location = new System.Drawing.Point(12, 61);
            pnlDetails.Name = "pnlDetails";
            pnlDetails.Size = new System.Drawing.Size(360, 151);
            pnlDetails.TabIndex = 3;
            // Starts disabled to match the variable mode that is checked below. That assignment
            // happens before CheckedChanged is hooked, so the handler does not run for it.
            pnlDetails.Enabled = false;
            // 
            // labelBottomLine
            // 
            labelBottomLine.Anchor = ((AnchorStyles)(((AnchorStyles.Bottom | AnchorStyles.Left)
            | AnchorStyles.Right)));
            labelBottomLine.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
            labelBottomLine.Location = new System.Drawing.Point(12, 221);
            labelBottomLine.Name = "labelBottomLine";
            labelBottomLine.Size = new System.Drawing.Size(360, 2);
            labelBottomLine.TabIndex = 4;
            // 
            // miDelete
            // 
            miDelete.Index = 0;
            miDelete.Text = Res.Common.MenuDelete;
            miDelete.Click += new System.EventHandler(this.miDelete_Click);
            // 
            // contextMenu1
            // 
            contextMenu1.MenuItems.AddRange(new System.Windows.Forms.MenuItem[] { miDelete });
            // 
            // radioButtonVariable
            // 
            radioButtonVariable.AutoSize = true;
            radioButtonVariable.Location = new System.Drawing.Point(12, 12);
            radioButtonVariable.Name = "radioButtonVariable";
            radioButtonVariable.Size = new System.Drawing.Size(67, 17);
            radioButtonVariable.TabIndex = 0;
            radioButtonVariable.TabStop = true;
            radioButtonVariable.Text = Res.OpenAirSource.Variable;
            radioButtonVariable.UseVisualStyleBackColor = true;
            radioButtonVariable.Checked = true;
            radioButtonVariable.CheckedChanged += new System.EventHandler(this.radioButtonSource_CheckedChanged);
            // 
            // comboBoxVariable
            // 
            comboBoxVariable.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left)
            | AnchorStyles.Right)));
            // DropDownList limits the choice to the variable names that were added to the list.
            comboBoxVariable.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            comboBoxVariable.FormattingEnabled = true;
            comboBoxVariable.Location = new System.Drawing.Point(85, 11);
            comboBoxVariable.Name = "comboBoxVariable";
            comboBoxVariable.Size = new System.Drawing.Size(206, 21);
            comboBoxVariable.TabIndex = 1;
            // 
            // radioButtonCriteria
            // 
            radioButtonCriteria.AutoSize = true;
            radioButtonCriteria.Location = new System.Drawing.Point(12, 38);
            radioButtonCriteria.Name = "radioButtonCriteria";
            radioButtonCriteria.Size = new System.Drawing.Size(57, 17);
            radioButtonCriteria.TabIndex = 2;
            radioButtonCriteria.TabStop = true;
            radioButtonCriteria.Text = Res.OpenAirSource.Criteria;
            radioButtonCriteria.UseVisualStyleBackColor = true;
            radioButtonCriteria.CheckedChanged += new System.EventHandler(this.radioButtonSource_CheckedChanged);
            // 
            // buttonAddVariable
            // 
            buttonAddVariable.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            buttonAddVariable.Location = new System.Drawing.Point(297, 9);
            buttonAddVariable.Name = "buttonAddVariable";
            buttonAddVariable.Size = new System.Drawing.Size(75, 23);
            buttonAddVariable.TabIndex = 8;
            buttonAddVariable.Text = Res.Common.New;
            buttonAddVariable.UseVisualStyleBackColor = true;
            buttonAddVariable.Click += new System.EventHandler(this.buttonAddVariable_Click);
            // 
            // OpenAirCriteriaDlg
            // 
            this.AcceptButton = btnOK;
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 14);
            this.CancelButton = btnCancel;
            this.ClientSize = new System.Drawing.Size(384, 264);
            Controls.Add(buttonAddVariable);
            Controls.Add(radioButtonCriteria);
            Controls.Add(comboBoxVariable);
            Controls.Add(radioButtonVariable);
            Controls.Add(labelBottomLine);
            Controls.Add(btnHelp);
            Controls.Add(btnCancel);
            Controls.Add(btnOK);
            Controls.Add(pnlDetails);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(310, 260);
            this.Name = "OpenAirCriteriaDlg";
            this.ShowIcon = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = Res.OpenAirSource.CriteriaTitle;
            this.ResumeLayout(false);
            this.PerformLayout();

		}
		#endregion

		/// <summary>
		/// Creates the grid inside pnlDetails and wires its events. Columns and rows are added
		/// later, when LoadCriteria runs during OnLoad.
		/// </summary>
		private void InitializeData()
		{
			mctrlGrid = new DtsTransformGridControl();

			pnlDetails.SuspendLayout();
			mctrlGrid.BeginInit();

			mctrlGrid.Dock = DockStyle.Fill;
			mctrlGrid.Name = "gridControlMapping";
			mctrlGrid.TabIndex = pnlDetails.TabIndex;
			mctrlGrid.SelectionType = Microsoft.SqlServer.Management.UI.Grid.GridSelectionType.SingleCell;

			// Fills the editor of the cell about to be edited. For the field column it offers only
			// fields not used in another filled row, so each field can appear once. Example: with
			// fields A, B, C and rows A, B (being edited) and the empty row, the combo shows B and
			// C.
			mctrlGrid.FillControlWithData += delegate(object sender, Microsoft.SqlServer.Management.UI.Grid.FillControlWithDataEventArgs e)
			{
				if (e.ColumnIndex == 0)
				{
                    // Hashtable used as a set of field names that are already taken; only its keys
                    // matter.
                    Hashtable selectedItems = new Hashtable(mctrlGrid.RowsNumber);
					for (int i = 0; i < mctrlGrid.RowsNumber - 1; i++)
					{
						if (i != e.RowIndex)
						{
							string cellValue = mctrlGrid.GetCellString(i, 0);
							selectedItems[cellValue] = null;
						}
					}

                    foreach (string fld in FieldsList)
						if (!selectedItems.ContainsKey(fld))
							e.Control.AddDataAsString(fld);

					// Preselects the cell's existing value so that reopening the combo keeps it.
					string curVal = mctrlGrid.GetCellString(e.RowIndex, 0);
					if (!string.IsNullOrEmpty(curVal))
						e.Control.SetCurSelectionAsString(curVal);
				}
				else
					mctrlGrid.FillCellWithData(e.RowIndex, e.ColumnIndex, e.Control);
			};

			mctrlGrid.EmbeddedControlContentsChanged += new Microsoft.SqlServer.Management.UI.Grid.EmbeddedControlContentsChangedEventHandler(mctrlGrid_EmbeddedControlContentsChanged);

            // Pressing Delete removes the selected rows, the same as the context menu item does.
            mctrlGrid.KeyPressedOnCell += delegate(object sender, Microsoft.SqlServer.Management.UI.Grid.KeyPressedOnCellEventArgs e)
            {
                if (e.Key == Keys.Delete)
                    miDelete_Click(sender, e);
            };
			mctrlGrid.MouseButtonDoubleClicked += new Microsoft.SqlServer.Management.UI.Grid.MouseButtonDoubleClickedEventHandler(mctrlGrid_MouseButtonDoubleClicked);

			// A right click selects the clicked row if it is not already selected, then shows the
			// Delete menu at the cursor.
			mctrlGrid.MouseButtonClicked += delegate(object sender, Microsoft.SqlServer.Management.UI.Grid.MouseButtonClickedEventArgs e)
			{
				if (e.Button == MouseButtons.Right)
				{
					int nRowIndex = (int)e.RowIndex;
					if (!mctrlGrid.IsRowSelected(nRowIndex))
					{
						mctrlGrid.StopCellEdit(true);
						mctrlGrid.SelectRow(nRowIndex);
					}
					mctrlGrid.UpdateGrid(false);
					mctrlGrid.Invalidate();

                    // The trailing empty row cannot be deleted, so the menu item is disabled when
                    // that row was clicked.
                    bool boRowDeletionStatus = (nRowIndex < mctrlGrid.RowsNumber - 1);
                    miDelete.Enabled = boRowDeletionStatus;

					// MousePosition is in screen coordinates, so it is converted to grid client
					// coordinates for Show.
					Point ptCursor = new Point(MousePosition.X, MousePosition.Y);
					Point p = mctrlGrid.PointToClient(ptCursor);
					contextMenu1.Show(mctrlGrid, p);
				}
			};
			mctrlGrid.MouseButtonClicking += new Microsoft.SqlServer.Management.UI.Grid.MouseButtonClickingEventHandler(mctrlGrid_MouseButtonClicking);

			pnlDetails.Controls.Add(mctrlGrid);
			mctrlGrid.EndInit();
			pnlDetails.ResumeLayout(false);
		}

		#region Event handler methods

		/// <summary>
		/// Order matters here. LoadCriteria runs second, so when Criteria parses into rows, the
		/// criteria mode ends up checked even if PopulateVariables checked the variable mode.
		/// </summary>
		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			PopulateVariables();
			LoadCriteria();
		}

		/// <summary>
		/// Processes the click event of the button help
		/// </summary>
		/// <param name="sender">sender</param>
		/// <param name="e">the event arguments</param>
        private void btnHelp_Click(object sender, System.EventArgs e)
        {
            UtilsUI.ShowHelp(this, UtilsUI.ShowException);
        }

		/// <summary>
		/// Example: "Name=Bob AND Id=5", with both names in FieldsList, gives rows Name/Bob, Id/5
		/// and the empty row. Each pair is split at its first '=', so "a=b=c" yields field a and
		/// value b=c. Pairs without '=' or with an unknown field are dropped.
		/// </summary>
		private void LoadCriteria()
		{
			try
			{
				mctrlGrid.BeginInit();
				mctrlGrid.GridColumns.RemoveAll();

				mctrlGrid.GridColumns.AddColumn(Res.OpenAirSource.FieldColumn, 50, Microsoft.DataTransformationServices.Design.GridColumnsContainer.ColumnType.Combo50);
				mctrlGrid.GridColumns.AddColumn(Res.OpenAirSource.CriteriaColumn, 49, Microsoft.DataTransformationServices.Design.GridColumnsContainer.ColumnType.Edit100);

				mctrlGrid.InitializeColumns();
				// This first AddRow creates the empty trailing row. Each accepted pair adds
				// another row and writes at rowIndex, so filled rows stay above the empty one.
				mctrlGrid.AddRow();

                int rowIndex = 0;
				// A null Criteria is treated as empty and yields no rows.
				foreach (string criteria in (Criteria ?? string.Empty).Split(new string[] { " AND "}, StringSplitOptions.RemoveEmptyEntries))
				{
					int eqIndex = criteria.IndexOf("=");
					if (eqIndex != -1)
					{
						string field = criteria.Substring(0, eqIndex);
						string value = criteria.Substring(eqIndex + 1);
						if (Array.IndexOf(FieldsList, field) != -1)
						{
							mctrlGrid.AddRow();
							mctrlGrid.SetCellString(rowIndex, 0, field);
							mctrlGrid.SetCellString(rowIndex, 1, value);
							rowIndex++;
						}
					}
				}

				if (mctrlGrid.RowsNumber > 1)
				{
					radioButtonCriteria.Checked = true;
				}
			}
			finally
			{
				// EndInit sits in finally so that a failure while parsing does not leave the grid
				// in its init state.
				mctrlGrid.EndInit();
			}

			// Selects the first row, which is the empty row when nothing was loaded.
			mctrlGrid.SelectRow(0);
		}

		/// <summary>
		/// In variable mode this returns the chosen name. In criteria mode it joins the filled rows
		/// as field=value with " AND ": rows Name/Bob and Id/5 give "Name=Bob AND Id=5", the format
		/// LoadCriteria parses.
		/// </summary>
		private string FormCriteriaString()
		{
			string criteria = string.Empty;

			if (radioButtonVariable.Checked)
			{
				criteria = comboBoxVariable.Text;
			}
			else
			{
				for (int i = 0; i < mctrlGrid.RowsNumber - 1; i++)
				{
					if (!string.IsNullOrEmpty(criteria))
						criteria += " AND ";

					criteria += string.Format("{0}={1}", mctrlGrid.GetCellString(i, 0), mctrlGrid.GetCellString(i, 1));
				}
			}

			return criteria;
		}

		/// <summary>
		/// Editing the trailing row turns it into a real row, so a new empty row is appended to
		/// keep one at the end.
		/// </summary>
		private void mctrlGrid_EmbeddedControlContentsChanged(object sender, Microsoft.SqlServer.Management.UI.Grid.EmbeddedControlContentsChangedEventArgs e)
		{
			if ((int)e.EmbeddedControl.RowIndex == mctrlGrid.RowsNumber - 1)
				mctrlGrid.AddRow();
		}

		/// <summary>
		/// Double-clicking a column border fits a text column to its contents, but only when the
		/// user is allowed to resize that column.
		/// </summary>
		private void mctrlGrid_MouseButtonDoubleClicked(object sender, Microsoft.SqlServer.Management.UI.Grid.MouseButtonDoubleClickedEventArgs e)
		{
			if (e.HitTest == Microsoft.SqlServer.Management.UI.Grid.HitTestResult.ColumnResize)
			{
				Microsoft.SqlServer.Management.UI.Grid.GridColumnInfo gridColumnInfo = mctrlGrid.GetGridColumnInfo(e.ColumnIndex);
				if (gridColumnInfo.ColumnType == Microsoft.SqlServer.Management.UI.Grid.GridColumnType.Text && gridColumnInfo.IsUserResizable)
					mctrlGrid.ResizeColumnToShowAllContents(e.ColumnIndex);
			}
		}

		private void miDelete_Click(object sender, EventArgs e)
		{
			DeleteSelectedRows();
		}

		private void DeleteSelectedRows()
		{
			// Ends cell editing before any rows are removed.
			mctrlGrid.StopCellEdit(true);

            // Deletes from the highest index down so that earlier deletions do not shift rows
            // still waiting to be deleted. Example: with rows 1 and 3 of 5 selected, row 3 goes
            // first, then row 1. The trailing row is skipped.
            int[] rows = mctrlGrid.GetSelectedRowsSorted();
            for (int i = rows.GetLength(0) - 1; i >= 0; i--)
            {
                int nRow = rows[i];
                if (nRow < mctrlGrid.RowsNumber - 1)
                    mctrlGrid.DeleteRow(nRow);
            }

			mctrlGrid.DeselectAll();
			// Clears any message left by row validation.
			mctrlError.ErrorText = string.Empty;
		}

		/// <summary>
		/// Checks the row being left before a click moves elsewhere. If that row has no field
		/// chosen, ShouldHandle is set to false and the message is shown; otherwise the click goes
		/// ahead and the message is cleared.
		/// </summary>
		private void mctrlGrid_MouseButtonClicking(object sender, Microsoft.SqlServer.Management.UI.Grid.MouseButtonClickingEventArgs e)
		{
			if (!mctrlGrid.IsRowSelected((int)e.RowIndex))
				mctrlGrid.StopCellEdit(true);

			long lCurRowIndex = 0L;
			int iCurColIndex = 0;
			mctrlGrid.GetCurrentCell(out lCurRowIndex, out iCurColIndex);

			// Nothing is checked when there is no current cell, when the click stays on the
			// current row, or when the current row is the trailing one.
			if (lCurRowIndex == -1L || lCurRowIndex == e.RowIndex || lCurRowIndex == mctrlGrid.RowsNumber - 1)
				return;

			string errorText = string.Empty;

            string columnName = mctrlGrid.GetCellString((int)lCurRowIndex, 0);

			if (string.IsNullOrEmpty(columnName))
				errorText = Res.OpenAirSource.FieldNotSelected;

			if (string.IsNullOrEmpty(errorText))
				e.ShouldHandle = true;
			else
				e.ShouldHandle = false;

			mctrlError.ErrorText = errorText;
		}
		#endregion

        /// <summary>
        /// Lists the task host's non-system variables. A non-empty Criteria is put into the combo
        /// text, and non-empty combo text selects variable mode. This runs on load and again after
        /// a new variable is created.
        /// </summary>
        private void PopulateVariables()
        {
            comboBoxVariable.Items.Clear();

            VariableEnumerator en = mdoTaskHost.Variables.GetEnumerator();
            while (en.MoveNext())
            {
                Variable v = en.Current;
                if (!v.SystemVariable)
                    comboBoxVariable.Items.Add(v.Name);
            }
            if (!string.IsNullOrEmpty(Criteria))
            {
                comboBoxVariable.Text = Criteria;
            }
            if (!string.IsNullOrEmpty(comboBoxVariable.Text))
            {
                radioButtonVariable.Checked = true;
            };
        }

        /// <summary>
        /// Both radio buttons share this handler, so each toggle enables only the controls of the
        /// active mode.
        /// </summary>
        private void radioButtonSource_CheckedChanged(object sender, EventArgs e)
        {
            comboBoxVariable.Enabled = buttonAddVariable.Enabled = radioButtonVariable.Checked;
            pnlDetails.Enabled = radioButtonCriteria.Checked;
        }

        /// <summary>
        /// Asks the designer's variable service to prompt for a new variable on the task host. If
        /// one is returned, its name becomes Criteria, and PopulateVariables reloads the list and
        /// puts that name in the combo.
        /// </summary>
        private void buttonAddVariable_Click(object sender, EventArgs e)
        {
            IDtsVariableService vm = (IDtsVariableService)mdoTaskHost.Site.GetService(typeof(IDtsVariableService));
            using (new WaitCursor())
            {
                // Prompt and create a new variable
                Variable v = vm.PromptAndCreateVariable(null, mdoTaskHost);
                if ((DtsObject)v != null)
                {
                    Criteria = v.Name;
                    PopulateVariables();
                }
            }

        }
	}
}
