/*
 * Grid editing control made of a borderless text box plus buttons that the cell adds at its right
 * edge. PrepareEditingControlForEdit loads the cell value and stores it as a snapshot.
 * CheckSetValueChanged compares the text with that snapshot; on a difference it flags the change
 * and marks the grid's current cell dirty. The check runs on lost focus, on Return, after a button
 * click and through CommitChange. A button click raises the grid's non-public OnCellEdit by
 * reflection, so handlers can act before the text is rechecked.
 */
#region USING DIRECTIVES
using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
#endregion

namespace WelreRio.SqlServer.SSIS
{
    //Combines a textbox control with buttons.
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class DataGridViewAdvancedEditControl : UserControl, IDataGridViewEditingControl
    {
        DataGridView m_DataGridView;
        int m_RowIndex;
        bool m_ValueChanged;
        /// <summary>
        /// Text as it stood when editing began; every change check compares against it.
        /// </summary>
        string m_OldValue;
        IContainer components;

        #region [ CTR, DTR ]
        public DataGridViewAdvancedEditControl()
        {
            InitializeComponent();
            this.textBox.LostFocus += new System.EventHandler(textBox_LostFocus);
            this.textBox.KeyDown += new KeyEventHandler(textBox_KeyDown);
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();

            base.Dispose(disposing);
        }
        #endregion
       
        #region BUTTONS
        public Button AddButton(int index, int xPos, string text)
        {
            Button button = new Button();
            button.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            button.Font = new System.Drawing.Font("Tahoma", 6.25F);
            button.Name = String.Format("button{0}", index);
            // Tab order starts at 1 because the text box holds index 0.
            button.TabIndex = 1 + index;
            button.Text = text;
            button.Click += new System.EventHandler(button_Click);
            Controls.Add(button);
            
            //one-step setup of button to get real size...
            button.Size = new Size(1, 1);
            button.AutoSize = true;

            //note size of button, which will be used to set x positioning of other buttons.
            xPos -= button.Width - 1;
            button.Location = new System.Drawing.Point(xPos, -1);
 
            // The caller uses the returned Location.X as the right edge for the next button, and
            // the last one as the text box width.
            return button;
        }
        #endregion

        #region Component Designer generated code
        void InitializeComponent()
        {
            this.textBox = new AdvancedEditCellTextBox();
            this.SuspendLayout();
            this.textBox.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom)
                        | AnchorStyles.Left)
                        | AnchorStyles.Right));
            this.textBox.BackColor = System.Drawing.SystemColors.Window;
            this.textBox.BorderStyle = System.Windows.Forms.BorderStyle.None;
            this.textBox.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.textBox.Location = new Point(0, 0);
            this.textBox.Name = "textBox";
            this.textBox.Size = new System.Drawing.Size(108, 18);
            this.textBox.TabIndex = 0;
            this.BackColor = SystemColors.ControlLightLight;
            this.Controls.Add(this.textBox);
            this.Name = "AdvancedTextBoxEditControl";
            this.Size = new System.Drawing.Size(108, 18);
            this.ResumeLayout(false);
            this.PerformLayout();
        }
        AdvancedEditCellTextBox textBox;
        #endregion

        //apparently needed to commit changes from all editors.
        public void CommitChange()
        {
            if (!textBox.ReadOnly)
                CheckSetValueChanged();
        }

        #region DataGridView EVENTS
        void textBox_LostFocus(object sender, EventArgs e)
        {
            //User has exited the edit, see if any changes.
            CheckSetValueChanged();
        }

        void textBox_KeyDown(object sender, KeyEventArgs e)
        {
            if (e.KeyCode == System.Windows.Forms.Keys.Return )
                //User accepted value, see if any changes.
                CheckSetValueChanged();
        }

        void button_Click(object sender, EventArgs e)
        {
            try
            {
                //Reset m_ValueChanged to support emulation of 
                //CheckSetValueChanged conventions.
                m_ValueChanged = false;

                //gather up details about the cell being edited
                AdvancedEditCellEventArgs buttonArgs = new AdvancedEditCellEventArgs((Button)sender, m_DataGridView.CurrentCell.ColumnIndex, m_DataGridView.CurrentCell.RowIndex);
                //Fire CellEdit Event.
                m_DataGridView.GetType().InvokeMember("OnCellEdit", System.Reflection.BindingFlags.InvokeMethod | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance, null, m_DataGridView, new Object[] { buttonArgs });
                //Check if the buttonclick event changed the text value.
                CheckSetValueChanged();
            }
            catch (Exception ex)
            {
                // Any failure, including one thrown by a CellEdit handler, is shown to the user
                // instead of propagating.
                UtilsUI.ShowException(ex);
            }
        }

        /// <summary>
        /// This never clears m_ValueChanged; the flag stays set until the grid resets
        /// EditingControlValueChanged or a button click resets it.
        /// </summary>
        void CheckSetValueChanged()
        {
            if (this.textBox.Text != m_OldValue)
            {
                m_ValueChanged = true;
                // Marking the cell dirty lets the grid pick up the new text when the edit is
                // committed.
                m_DataGridView.NotifyCurrentCellDirty(true);
            }
        }
        #endregion
            
        #region IDataGridViewEditingControl Implementation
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
            get { return m_DataGridView; }
            set { m_DataGridView = value; }
        }
        public Object EditingControlFormattedValue
        {
            get { return this.textBox.Text; }
            set { this.textBox.Text = value.ToString(); }
        }
        public Int32 EditingControlRowIndex
        {
            get { return m_RowIndex; }
            set { m_RowIndex = value; }
        }
        public Boolean EditingControlValueChanged
        {
            get { return m_ValueChanged; }
            set { m_ValueChanged = value; }
        }
        /// <summary>
        /// True keeps the key in the text box, and false hands it to the grid. keyData includes
        /// modifiers, so Shift+Tab, for example, misses the Tab case and falls to the default.
        /// </summary>
        public Boolean EditingControlWantsInputKey(Keys keyData, Boolean dataGridViewWantsInputKey)
        {
            switch (keyData)
            {
                case Keys.Tab:
                    return true;
                case Keys.Home:
                case Keys.End:
                case Keys.Left:
                    // With the whole text selected, these keys go to the grid for cell navigation;
                    // otherwise they move the caret.
                    if (this.textBox.SelectionLength == this.textBox.Text.Length)
                        return false;
                    return true;
                case Keys.Right:
                    return true;
                case Keys.Delete:
                    // In read-only mode Delete clears the text and keeps the key; in editable mode
                    // the grid handles Delete.
                    if (textBox.ReadOnly)
                    {
                        textBox.Text = String.Empty;
                        return true;
                    }
                    return false;
                case Keys.Return:
                    // Returning false lets the grid process Return after any change has been
                    // flagged.
                    CheckSetValueChanged();
                    return false;
                default:
                    return true;
            }
        }
        public Object GetEditingControlFormattedValue(DataGridViewDataErrorContexts context)
        {
            return this.textBox.Text;
        }
        public void PrepareEditingControlForEdit(Boolean selectAll)
        {
            // Cleared first so that a null cell value shows as empty text rather than the previous
            // cell's text.
            this.textBox.Text = String.Empty;

            if( m_DataGridView.CurrentCell.Value != null)
                this.textBox.Text = m_DataGridView.CurrentCell.Value.ToString();
            
            if (selectAll)
                this.textBox.SelectAll();
            else
            {
                // Without selectAll, the caret goes to the end, but only when the text is
                // editable.
                if (!this.textBox.ReadOnly)
                    this.textBox.Select(this.textBox.Text.Length, 0);
            }

            //save the original value at the time of opening the textbox.
            m_OldValue = this.textBox.Text;
        }
        public Boolean RepositionEditingControlOnValueChange
        {
            get { return false; }
        }
        #endregion
    }
}
