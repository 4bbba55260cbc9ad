/*
 * Tab control whose pages fill the whole control at run time, with no visible tab strip.
 */
using System;
using System.Windows.Forms;

namespace WelreRio.Intuit.QuickBooks.Rest
{
    class WizardTabControl : TabControl
    {
        protected override void WndProc(ref Message m)
        {
            const int TCM_ADJUSTRECT = 0x1328;
            if (m.Msg == TCM_ADJUSTRECT && !DesignMode)
            {
                // Skipping the base handler leaves the display rectangle unshrunk for the tab
                // headers.
                m.Result = IntPtr.Zero;
                return;
            }
            base.WndProc(ref m);
        }
    }
}
