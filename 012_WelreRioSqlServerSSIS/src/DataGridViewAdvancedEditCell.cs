/*
 * Supplies a grid text cell whose editor is the text-box-plus-buttons control, with button
 * captions taken from Buttons. Each time editing starts, old buttons are removed and new ones are
 * laid out right to left from the control's right edge. The text box is then narrowed to end where
 * the leftmost button begins.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.ComponentModel;

namespace WelreRio.SqlServer.SSIS
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class DataGridViewAdvancedEditCell : DataGridViewTextBoxCell
    {
        public DataGridViewAdvancedEditCell()
        { }

        public override object Clone()
        {
            DataGridViewAdvancedEditCell dgvCell = (DataGridViewAdvancedEditCell)base.Clone();
            // The base Clone does not copy this derived property, so without this line cells
            // cloned from the column template would have no buttons; the clone shares the same
            // array.
            dgvCell.Buttons = Buttons; 
            return dgvCell;
        }

        public override Type EditType
        {
            get { return typeof(DataGridViewAdvancedEditControl); }
        }

        public override void InitializeEditingControl(int rowIndex, object initialFormattedValue, DataGridViewCellStyle dataGridViewCellStyle)
        {
            base.InitializeEditingControl(rowIndex, initialFormattedValue, dataGridViewCellStyle);

            DataGridViewAdvancedEditControl dgvEditControl = DataGridView.EditingControl as DataGridViewAdvancedEditControl;
            if (null == dgvEditControl)
                return;

            // Remove all previously added buttons
            System.Collections.ArrayList controlsCollection = new System.Collections.ArrayList(dgvEditControl.Controls);
            // The loop walks a copy, because removing items from Controls while enumerating that
            // collection would invalidate the enumerator.
            foreach (Control ctrl in controlsCollection)
            {
                if (ctrl is Button)
                    dgvEditControl.Controls.Remove(ctrl);
            }

            Control tbEdit = dgvEditControl.Controls["tbEdit"];

            int xPos = dgvEditControl.Width;

            if (null != Buttons)
            {
                int buttonCount = Buttons.Length;
                // Buttons are placed from last to first, and each returned X becomes the right
                // limit for the next. For example, with width 108 and a last button 30 wide, it
                // starts at 79, and the previous button ends there.
                for (int i = buttonCount - 1; i >= 0; i--)
                {
                    Button button = dgvEditControl.AddButton(i, xPos, Buttons[i]);
                    xPos = button.Location.X;
                }
            }

            // If Buttons is null, xPos stays at the full width and the text box fills the control.
            tbEdit.Width = xPos;
        }

        public string[] Buttons { get; set; }
    }

    internal class AdvancedEditCellEventArgs : DataGridViewCellEventArgs
    {
        public AdvancedEditCellEventArgs(Button button, int columnIndex, int rowIndex)
            : base(columnIndex, rowIndex)
        {
            Button = button;
        }

        public Button Button { get; private set; }
    }
}
