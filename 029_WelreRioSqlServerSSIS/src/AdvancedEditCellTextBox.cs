using System.Windows.Forms;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// A custom TextBox control that handles the Control/Text navigation keydown
    /// events so that it forwards them to the parent control for handling.
    /// </summary>
    public class AdvancedEditCellTextBox : TextBox
    {
        /// <summary>
        /// ctor
        /// </summary>
        public AdvancedEditCellTextBox()
        {

        }

        /// <summary>
        /// Process dialog keys in order to forward Return/Tab to parent control.
        /// </summary>
        /// <param name="keyData">Key pressed</param>
        /// <returns></returns>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            // When the return key is sent to the control, forward this
            // to the parent. This is done because the grid consumes
            // return key messages and will insert a new line into the
            // cell instead of comitting the text.
            if ((keyData & Keys.KeyCode) == Keys.Return)
            {
                ((this.Parent as DataGridViewAdvancedEditControl)
                    .CommitChange());
            }
            // Always call the base method.
            return base.ProcessDialogKey(keyData);
        }
    }
}
