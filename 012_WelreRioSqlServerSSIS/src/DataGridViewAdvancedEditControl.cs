/*
 * Hosts a grid cell's editing UI: a read-only, borderless text box with buttons added along the
 * right edge at run time. PrepareEditingControlForEdit copies the current cell value and stores it
 * as a baseline. Losing focus, Return, or a button click compares the text with that baseline; on
 * a difference, it marks the value changed and flags the grid's current cell dirty. A button click
 * reaches the grid as a cell-content double-click whose arguments identify the clicked button.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace WelreRio.SqlServer.SSIS
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class DataGridViewAdvancedEditControl : UserControl, IDataGridViewEditingControl
    {
        /// <summary>
        /// Constructor
        /// </summary>
        public DataGridViewAdvancedEditControl()
        {
            InitializeComponent();
            // Leaving the text box is one of the points where a changed value is reported to the
            // grid.
            tbEdit.LostFocus += new EventHandler(tbEdit_LostFocus);
        }

        /// <summary>
        /// Adds a new button to the editing control.
        /// </summary>
        /// <param name="index">Button index</param>
        /// <param name="xPos">X position</param>
        /// <param name="text">Button text</param>
        public Button AddButton(int index, int xPos, string text)
        {
            Button button = new Button();

            // Can't get anchor "None" to work...
            // There are spooky problems with initial settings
            button.Anchor = AnchorStyles.Top | AnchorStyles.Right;

            button.Font = new Font("Tahoma", 6.25f);
            button.Name = String.Format("btn{0}", index);
            // The text box has tab index 0, so buttons follow it in array order.
            button.TabIndex = 1 + index;
            button.Text = text;
            button.Click += new EventHandler(btnEdit_Click);
            Controls.Add(button);
            // The button is shrunk to 1x1 before AutoSize, so it grows only as far as its caption
            // needs.
            button.Size = new Size(1, 1);
            button.AutoSize = true;

            // The trick to stay compatible with WinXP + Classic rendering
            // is adjusting the X-position.
            xPos -= (button.Width - 1);
            button.Location = new Point(xPos, -1);
            return button;
        }

        # region IDataGridViewEditingControl Members
        /// <summary>
        /// The cell style is ignored, and the text box keeps its designer font and colours.
        /// </summary>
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
            get { return m_dataGridView; }
            set { m_dataGridView = value; }
        }

        public object EditingControlFormattedValue
        {
            get { return tbEdit.Text; }
            set { tbEdit.Text = value.ToString(); }
        }

        public int EditingControlRowIndex
        {
            get { return m_rowIndex; }
            set { m_rowIndex = value; }
        }

        public bool EditingControlValueChanged
        {
            get { return m_valueChanged; }
            set { m_valueChanged = value; }
        }

        public bool EditingControlWantsInputKey(Keys keyData, bool dataGridViewWantsInputKey)
        {
            // A return value of true keeps the key in this control, and false lets the grid
            // process it.
            switch (keyData)
            {
                case Keys.Tab:
                    // Let the grid handle the tab key            
                    return true;
                // Return first reports any change, then lets the grid handle the key.
                case Keys.Return:
                    _NotifyChange();
                    return false;
                case Keys.Left:
                case Keys.Home:
                case Keys.End:
                    {
                        // These keys stay in the text box unless all of its text is selected; then
                        // the grid gets them to move between cells.
                        return tbEdit.SelectionLength != tbEdit.Text.Length;
                    }
                case Keys.Right:
                    return true;
                case Keys.Delete:
                    // Delete clears the text even though the box is read-only; the change is
                    // reported later by the baseline comparison.
                    tbEdit.Text = string.Empty;
                    return true;
                default:
                    return false;
            }
        }

        public object GetEditingControlFormattedValue(DataGridViewDataErrorContexts context)
        {
            return tbEdit.Text;
        }

        public void PrepareEditingControlForEdit(bool selectAll)
        {
            // Just clear and copy the contents. This will surely work if there is a string value.
            tbEdit.Text = string.Empty;
            if (null != m_dataGridView.CurrentCell.Value)
                tbEdit.Text = m_dataGridView.CurrentCell.Value.ToString();
            if (selectAll)
                tbEdit.SelectAll();
            // This is the baseline that _NotifyChange compares against.
            m_prevText = tbEdit.Text;
        }

        public bool RepositionEditingControlOnValueChange
        {
            get { return false; }
        }

        # endregion

        #region EventHandlers
        private void tbEdit_LostFocus(object sender, EventArgs e)
        {
            _NotifyChange();
        }

        /// <summary>
        /// A click resets the changed flag and builds arguments holding the clicked button and the
        /// current cell's position. It then calls the grid's non-public OnCellContentDoubleClick
        /// through reflection. CellContentDoubleClick handlers can cast the arguments to
        /// AdvancedEditCellEventArgs to learn which button was pressed.
        /// </summary>
        private void btnEdit_Click(object sender, EventArgs e)
        {
            try
            {
                m_valueChanged = false;
                AdvancedEditCellEventArgs args = new AdvancedEditCellEventArgs(
                    (Button)sender,
                    m_dataGridView.CurrentCell.ColumnIndex,
                    m_dataGridView.CurrentCell.RowIndex
                    );

                // Not the standard .NET way, but does the trick..
                m_dataGridView.GetType().InvokeMember(
                    "OnCellContentDoubleClick",
                    System.Reflection.BindingFlags.NonPublic
                    | System.Reflection.BindingFlags.InvokeMethod
                    | System.Reflection.BindingFlags.Instance,
                    null, m_dataGridView, new object[] { args }
                    );

                _NotifyChange();
            }
            catch (Exception ex)
            {
                UtilsUI.ShowException(ex);
            }
        }

        /// <summary>
        /// Only a difference from the text stored in PrepareEditingControlForEdit sets the flag and
        /// dirties the cell. The baseline is not updated afterwards, so repeated calls notify
        /// again.
        /// </summary>
        private void _NotifyChange()
        {
            if(tbEdit.Text != m_prevText)
            {
                m_valueChanged = true;
                m_dataGridView.NotifyCurrentCellDirty(true);
            }
        }
        #endregion

        #region Member Variables
        private DataGridView m_dataGridView;
        private int m_rowIndex;
        private bool m_valueChanged;
        /// <summary>
        /// This holds the text captured when editing began.
        /// </summary>
        private string m_prevText;
        #endregion

        /// <summary> 
        /// Required designer variable.
        /// </summary>
        private System.ComponentModel.IContainer components;

        /// <summary> 
        /// Clean up any resources being used.
        /// </summary>
        /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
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
            this.tbEdit = new System.Windows.Forms.TextBox();
            this.SuspendLayout();
            // 
            // tbEdit
            // 
            this.tbEdit.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
                        | System.Windows.Forms.AnchorStyles.Left)
                        | System.Windows.Forms.AnchorStyles.Right)));
            this.tbEdit.BackColor = System.Drawing.SystemColors.Window;
            this.tbEdit.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.tbEdit.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tbEdit.Location = new System.Drawing.Point(0, 0);
            this.tbEdit.Name = "tbEdit";
            this.tbEdit.ReadOnly = true;
            this.tbEdit.Size = new System.Drawing.Size(108, 18);
            this.tbEdit.TabIndex = 0;
            // 
            // DataGridViewAdvancedEditControl
            // 
            this.BackColor = System.Drawing.SystemColors.ControlLightLight;
            this.Controls.Add(this.tbEdit);
            this.Name = "DataGridViewAdvancedEditControl";
            this.Size = new System.Drawing.Size(108, 18);
            this.ResumeLayout(false);
            this.PerformLayout();

        }
        #endregion

        /// <summary>
        /// The cell's InitializeEditingControl finds this box by the name "tbEdit", so renaming it
        /// would break that lookup.
        /// </summary>
        private TextBox tbEdit;
    }
}
