// The editors' message box over their own window (in no part), written from its callers: the Sage connection
// editor's test result.
using System.Windows.Forms;

namespace WelreRio.SqlServer.SSIS
{
    internal static class MessageBoxEx
    {
        /// <summary>Shows the message over the owner window, once the splash is out of the way.</summary>
        public static DialogResult Show(IWin32Window owner, string text, string caption, MessageBoxButtons buttons, MessageBoxIcon icon)
        {
            SplashForm.DismissWithRestore();
            return MessageBox.Show(owner, text, caption, buttons, icon);
        }
    }
}
