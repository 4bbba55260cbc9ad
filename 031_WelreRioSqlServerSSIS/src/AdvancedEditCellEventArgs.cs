using System.Windows.Forms;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Extra event arg information needed for the Advanced Edit button event.
    /// </summary>
    internal sealed class AdvancedEditCellEventArgs : DataGridViewCellEventArgs
    {
        private Button _button;

        public AdvancedEditCellEventArgs(Button button, int rowIndex, int columnIndex) : base(rowIndex, columnIndex)
        {
            // The button is fixed at construction and has no public setter.
            SetButton(button);
        }

        /// <summary>
        /// Returns the advanced edit button.
        /// </summary>
        public Button GetButton()
        {
            return _button;
        }

        /// <summary>
        /// Sets the internal value of the button.
        /// </summary>
        /// <param name="value"></param>
        private void SetButton(Button value)
        {
            _button = value;
        }
    }
}
