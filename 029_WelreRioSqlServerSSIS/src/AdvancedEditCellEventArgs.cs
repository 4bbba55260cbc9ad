using System.Windows.Forms;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// A custom CellEventArgs class for the DataGridViewAdvancedEditor control.
    /// This class also contains a reference to the Extra Button control on the
    /// DataGridViewAdvancedEditor
    /// </summary>
    internal sealed class AdvancedEditCellEventArgs : DataGridViewCellEventArgs
    {
        /// <summary>
        /// This holds the extra button passed to the constructor, and GetButton returns it.
        /// </summary>
        private Button mButton;

        /// <summary>
        /// ctor
        /// </summary>
        /// <param name="button">A reference to the extra button on the control.</param>
        /// <param name="colIndex">Column index.</param>
        /// <param name="rowIndex">Row index.</param>
        public AdvancedEditCellEventArgs(Button button, int colIndex, int rowIndex)
            : base(colIndex, rowIndex)
        {
            SetButton(button);
        }

        /// <summary>
        /// Returns a reference to the button.
        /// </summary>
        /// <returns></returns>
        public Button GetButton()
        {
            return mButton;
        }

        /// <summary>
        /// The button is assigned only through the constructor, so it does not change for the life
        /// of the object.
        /// </summary>
        private void SetButton(Button btn)
        {
            mButton = btn;
        }
    }
}
