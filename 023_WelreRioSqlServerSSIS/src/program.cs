/*
 * Starts the application with visual styles enabled and runs the license dialog as its main
 * window.
 */
using System;
using System.Windows.Forms;

namespace WelreRio.SqlServer.SSIS
{
    internal static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            Application.Run(new LicenseDlg());
        }
    }
}
