/*
 * Shows a modal message box with the given text, one OK button and the hand icon, titled with the
 * Error constant held in the nested Consts class.
 */
namespace WelreRio.VS.Helpers
{
    using System.Windows.Forms;

    public static class ErrorMessageHelper
    {
        public static void ShowErrorMessage(string errorMessage)
        {
            MessageBox.Show(
                errorMessage,
                Consts.Error,
                MessageBoxButtons.OK,
                MessageBoxIcon.Hand);
        }

        public class Consts
        {
            public const string Error = "Error";
        }
    }
}
