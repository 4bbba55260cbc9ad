/*
 * Validates WinForms text boxes through an ErrorProvider. An empty or whitespace-only box gets a
 * "<name> is required." error and the method returns false, while ClearError removes a control's
 * error by setting an empty string.
 */
namespace WelreRio.VS.Helpers
{
    using System.Windows.Forms;

    public static class WinformsValidationHelper
    {
        public static bool ValidateNonEmptyTextBox(string propertyName, TextBox textBox, ErrorProvider errorProvider)
        {
            if (string.IsNullOrWhiteSpace(textBox.Text))
            {
                errorProvider.SetError(textBox, string.Format("{0} is required.", propertyName));
                return false;
            }
            return true;
        }

        public static void ClearError(Control control, ErrorProvider errorProvider)
        {
            errorProvider.SetError(control, string.Empty);
        }
    }
}
