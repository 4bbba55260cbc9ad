/*
 * Editing control that the grid hosts while an ellipsis cell is being edited.
 * PrepareEditingControlForEdit loads the cell value into a read-only text box and remembers it.
 * The "..." button raises the grid's content double-click so that handlers on the grid can edit
 * the value. NotifyChange marks the cell dirty only when the text differs from the remembered
 * value. The grid must set EditingControlDataGridView before any of this runs.
 */
namespace WelreRio.SqlServer.SSIS
{
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using System.ComponentModel;

    [EditorBrowsable(EditorBrowsableState.Never)]
    public class DataGridViewEllipsisControl: UserControl, IDataGridViewEditingControl
	{
        private DataGridView m_dataGridView;
        private int m_rowIndex;
        private bool m_valueChanged;
        private string m_prevText;
		private IContainer components;
		private TextBox tbEdit;
		private Button btnEdit;

        public DataGridViewEllipsisControl()
		{
			InitializeComponent();
			tbEdit.LostFocus += new EventHandler(tbEdit_LostFocus);
		}

		void tbEdit_LostFocus(object sender, EventArgs e)
		{
			NotifyChange();
		}

		/// <summary>
		/// Calls the grid's non-public OnCellContentDoubleClick by reflection, which raises
		/// CellContentDoubleClick as if the user had double-clicked the current cell. Any exception
		/// is shown to the user instead of propagating.
		/// </summary>
		void btnEdit_Click(object sender, EventArgs e)
		{
			try
			{
				m_valueChanged = false;
				
				DataGridViewCellEventArgs args = new DataGridViewCellEventArgs(m_dataGridView.CurrentCell.ColumnIndex, m_dataGridView.CurrentCell.RowIndex);
				m_dataGridView.GetType().InvokeMember(
					"OnCellContentDoubleClick",
					System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.InvokeMethod | System.Reflection.BindingFlags.NonPublic,
					null, m_dataGridView, new object[] { args });

				NotifyChange();
			}
			catch (Exception ex)
			{
				UtilsUI.ShowException(ex);
			}
		}

		/// <summary>
		/// Example: editing began with "a" and the text now reads "b", so the flag is set and the
		/// cell is marked dirty. If the text is still "a", nothing changes.
		/// </summary>
		private void NotifyChange()
		{
			if(tbEdit.Text != m_prevText)
			{
				m_valueChanged = true;
				m_dataGridView.NotifyCurrentCellDirty(true);
			}
		}

		public void ApplyCellStyleToEditingControl(DataGridViewCellStyle dataGridViewCellStyle)
		{
		}

		public Cursor EditingControlCursor
		{
			get { return Cursors.IBeam; }
		}

		public Cursor EditingPanelCursor
		{
			get { return Cursors.IBeam; }
		}

		public DataGridView EditingControlDataGridView
		{
            get
            {
                return m_dataGridView;
            }
            set
            {
                m_dataGridView = value;
            }
		}

		public object EditingControlFormattedValue
		{
			get
			{
				return tbEdit.Text;
			}
			set
			{
				tbEdit.Text = value.ToString();
			}
		}

		public int EditingControlRowIndex
		{
            get
            {
                return m_rowIndex;
            }
            set
            {
                m_rowIndex = value;
            }
		}

		public bool EditingControlValueChanged
		{
            get
            {
                return m_valueChanged;
            }
            set
            {
                m_valueChanged = value;
            }
		}

		/// <summary>
		/// Returning true keeps the key in this control, and false hands it to the grid. Home, End
		/// and Left go to the grid only when all the text is selected. Return first records a
		/// pending change.
		/// </summary>
		public bool EditingControlWantsInputKey(Keys keyData, bool dataGridViewWantsInputKey)
		{
			switch(keyData)
			{
				case Keys.Tab: return true;
				case Keys.Return: NotifyChange(); return false;
				case Keys.Right: return true;
				case Keys.End:
				case Keys.Home:
				case Keys.Left:
					if(tbEdit.SelectionLength == tbEdit.Text.Length)
						return false;
					return true;
				case Keys.Delete:
					// The box is read-only, so this is the one key that alters the text;
					// NotifyChange later sees the empty text as a change.
					tbEdit.Text = "";
					return true;
				case Keys.Up:
				default: return false;
			}
		}

		public object GetEditingControlFormattedValue(DataGridViewDataErrorContexts context)
		{
			return tbEdit.Text;
		}

		/// <summary>
		/// A null cell value leaves the box empty. The text loaded here becomes the baseline for
		/// NotifyChange.
		/// </summary>
		public void PrepareEditingControlForEdit(bool selectAll)
		{
			tbEdit.Text = "";
			if(m_dataGridView.CurrentCell.Value != null)
				tbEdit.Text = m_dataGridView.CurrentCell.Value.ToString();
			if(selectAll)
				tbEdit.SelectAll();
			m_prevText = tbEdit.Text;
		}

		public bool RepositionEditingControlOnValueChange
		{
			get { return false; }
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.tbEdit = new TextBox();
			this.btnEdit = new Button();
			this.SuspendLayout();
			// 
			// tbEdit
			// 
			this.tbEdit.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			this.tbEdit.BackColor = SystemColors.Window;
			this.tbEdit.BorderStyle = BorderStyle.None;
			this.tbEdit.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			this.tbEdit.Location = new Point(3, 4);
			this.tbEdit.Name = "tbEdit";
			this.tbEdit.ReadOnly = true;
			this.tbEdit.Size = new Size(84, 14);
			this.tbEdit.TabIndex = 0;
			// 
			// btnEdit
			// 
			this.btnEdit.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Right;
			this.btnEdit.Font = new Font("Tahoma", 6.25F);
			this.btnEdit.Location = new Point(85, -1);
			this.btnEdit.Name = "btnEdit";
			this.btnEdit.Size = new Size(24, 20);
			this.btnEdit.TabIndex = 1;
			this.btnEdit.Text = "...";
			this.btnEdit.Click += new EventHandler(this.btnEdit_Click);
			// 
			// DataGridViewEllipsisControl
			// 
			this.BackColor = SystemColors.ControlLightLight;
			this.Controls.Add(this.btnEdit);
			this.Controls.Add(this.tbEdit);
			this.Name = "DataGridViewEllipsisControl";
			this.Size = new Size(108, 18);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
    }
}
