/*
 * ListView that keeps its horizontal scroll bar hidden: each time Windows asks it to compute its
 * non-client area, it clears the WS_HSCROLL style before the base handling runs. The GetWindowLong
 * and SetWindowLong helpers pick the 32-bit or 64-bit user32 entry point by pointer size.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Description of ListViewNoHScroll.
    /// </summary>
    public class ListViewNoHScroll : System.Windows.Forms.ListView
    {
        /// <summary>
        /// GetWindowLongPtr and SetWindowLongPtr are exported only by 64-bit user32, so both pairs
        /// of names are imported and chosen at run time.
        /// </summary>
        [DllImport("user32.dll", EntryPoint = "GetWindowLong", CharSet = CharSet.Auto)]
        public static extern IntPtr GetWindowLong32(IntPtr hWnd, int nIndex);

        [DllImport("user32.dll", EntryPoint = "GetWindowLongPtr", CharSet = CharSet.Auto)]
        public static extern IntPtr GetWindowLongPtr64(IntPtr hWnd, int nIndex);

        [DllImport("user32.dll", EntryPoint = "SetWindowLong", CharSet = CharSet.Auto)]
        public static extern IntPtr SetWindowLongPtr32(IntPtr hWnd, int nIndex, int dwNewLong);

        [DllImport("user32.dll", EntryPoint = "SetWindowLongPtr", CharSet = CharSet.Auto)]
        public static extern IntPtr SetWindowLongPtr64(IntPtr hWnd, int nIndex, int dwNewLong);

        /// <summary pguid="{A3363DBF-E96C-48C7-863C-C16F786E0E5C}">
        /// Description of ListViewNoHScroll.ctor.
        /// </summary>
        public ListViewNoHScroll()
        {
        }

        /// <summary pguid="{94B02F14-4BC4-4045-9445-64217F24A678}">
        /// Description of ListViewNoHScroll.ForceResize.
        /// </summary>
        public void ForceResize()
        {
            // Calls OnSizeChanged directly so SizeChanged handlers run as if the control had been
            // resized.
            this.OnSizeChanged(new EventArgs());
        }

        /// <summary pguid="{879A04B4-F04E-416E-B80C-271F72FF91F0}">
        /// Description of ListViewNoHScroll.WndProc.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            const int WM_NCCALCSIZE = 0x83;
            const int GWL_STYLE = (-16);
            const int WS_HSCROLL = 0x00100000;

            switch (m.Msg)
            {
                case WM_NCCALCSIZE:
                    {
                        // The style is cleared before base.WndProc so the non-client calculation
                        // runs without room for the bar; it is written back only when the bit is
                        // actually set.
                        int style = GetWindowLong(this.Handle, GWL_STYLE);
                        if ((style & WS_HSCROLL) == WS_HSCROLL)
                        {
                            SetWindowLong(this.Handle, GWL_STYLE, style & ~WS_HSCROLL);
                        }

                        base.WndProc(ref m);
                        break;
                    }

                default:
                    {
                        base.WndProc(ref m);
                        break;
                    }
            }
        }

        /// <summary pguid="{EA4289CD-F271-4B39-B336-67F2761CDCDF}">
        /// Description of ListViewNoHScroll.GetWindowLong.
        /// </summary>
        public static Int32 GetWindowLong(IntPtr hWnd, int nIndex)
        {
            // IntPtr.Size is 4 in a 32-bit process and 8 in a 64-bit one; the result is cut to 32
            // bits, which is enough for the style flags read here.
            if (IntPtr.Size == 4)
                return (Int32)GetWindowLong32(hWnd, nIndex);
            else
                return (Int32)(long)GetWindowLongPtr64(hWnd, nIndex);
        }

        /// <summary pguid="{F6E90B38-45ED-40B2-8C0F-4DC4653F3B78}">
        /// Description of SetWindowLong.
        /// </summary>
        public static int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong)
        {
            if (IntPtr.Size == 4)
                return (int)SetWindowLongPtr32(hWnd, nIndex, dwNewLong);
            else
                return (int)SetWindowLongPtr64(hWnd, nIndex, dwNewLong);
        }
    }
}
