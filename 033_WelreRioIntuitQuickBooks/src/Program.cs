using System;
using System.Windows.Forms;

namespace WelreRio.Intuit.QuickBooks
{
    static class Program
    {
        [STAThread]
        static void Main()
        {
            Application.EnableVisualStyles();
            Application.Run(new MainDlg());
        }
    }
}
