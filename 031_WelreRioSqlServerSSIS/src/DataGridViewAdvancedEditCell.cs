/*
 * Grid text cell that edits through DataGridViewAdvancedEditControl. It keeps a list of button
 * captions and a typing flag, and lays the buttons out again each time editing starts.
 */
#region USING DIRECTIVES
using System;
using System.ComponentModel;
using System.Windows.Forms;
#endregion

namespace WelreRio.SqlServer.SSIS
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class DataGridViewAdvancedEditCell : DataGridViewTextBoxCell
    {
        string[] m_Buttons;
        /// <summary>
        /// False unless the constructor sets it, so cells made with the parameterless constructor
        /// open read-only.
        /// </summary>
        bool m_AllowTyping;

        public DataGridViewAdvancedEditCell()
            : base()
        { }
        public DataGridViewAdvancedEditCell(bool allowTyping)
            : base()
        {
            m_AllowTyping = allowTyping;
        }
        public override Object Clone()
        {
            DataGridViewAdvancedEditCell cell = (DataGridViewAdvancedEditCell)base.Clone();
            // The captions array is shared by reference with the clone, not copied.
            cell.Buttons = Buttons;
            cell.m_AllowTyping = m_AllowTyping;
            return cell;
        }
        public override Type EditType { get { return typeof(DataGridViewAdvancedEditControl); } }
        public override void InitializeEditingControl(int rowIndex, object initialFormattedValue, DataGridViewCellStyle dataGridViewCellStyle)
        {
            // Always call base
            base.InitializeEditingControl(rowIndex, initialFormattedValue, dataGridViewCellStyle);

            // Get access to Control, if null then just bug out.
            DataGridViewAdvancedEditControl ctrl = this.DataGridView.EditingControl as DataGridViewAdvancedEditControl;
            if (ctrl == null)
                return;

            //Remove the preexisting buttons, if any
            foreach (Control oldBtn in new System.Collections.ArrayList(ctrl.Controls))
                if (oldBtn is Button)
                    ctrl.Controls.Remove(oldBtn);

            TextBox tb = ctrl.Controls["textBox"] as TextBox;
            int buttonPos = ctrl.Width;
            // Buttons are added last index first, each one left of the previous. For example, a
            // control width of 108 and two 20-pixel buttons give X 89, then 70, so the text box
            // width becomes 70.
            if (Buttons != null)
                for (int i = Buttons.Length - 1; i >= 0; i--)
                    buttonPos = ctrl.AddButton(i, buttonPos, Buttons[i]).Location.X;
            tb.Width = buttonPos;

            // and turn typing on/off
            tb.ReadOnly = !m_AllowTyping;
        }
        public string[] Buttons
        {
            get { return m_Buttons; }
            set { m_Buttons = value; }
        }
    }
}
