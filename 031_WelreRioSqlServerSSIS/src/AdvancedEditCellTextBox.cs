using System.Windows.Forms;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Custom TextBox used for advanced table editing cell editing.
    /// Commits the changes and closes the editor when Enter is pressed.
    /// </summary>
    public class AdvancedEditCellTextBox : TextBox
    {
        public AdvancedEditCellTextBox() : base()
        {
        }

        /// <summary>
        /// Commit the changes and close the editing control after
        /// the user presses Enter.
        /// </summary>
        /// <param name="keyData"></param>
        /// <returns></returns>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            // The modifier bits are masked off, so Shift+Enter or Ctrl+Enter commit as well.
            if ((keyData & Keys.KeyCode) == Keys.Enter)
            {
                (Parent as DataGridViewAdvancedEditControl).CommitChange();
            }
            // The key still goes to the base class after the commit, so normal dialog handling is
            // kept.
            return base.ProcessDialogKey(keyData);
        }
    }
}
