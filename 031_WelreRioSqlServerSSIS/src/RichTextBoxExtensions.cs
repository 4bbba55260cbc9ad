/*
 * Extension helpers for text boxes. One sends rich text box link clicks to the shell. The others
 * use user32 SendMessage on the control's handle to read its inner rectangle and write back a
 * rectangle inset by given margins.
 */
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace WelreRio.SqlServer.SSIS
{
    public static class RichTextBoxExtensions
    {
        [DllImport("User32.dll", CharSet = CharSet.Auto)]
        private static extern int SendMessage(System.IntPtr hWnd, uint msg, int wParam, ref RECT lParam);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern int SendMessage(System.IntPtr hWnd, int msg, System.IntPtr wParam, ref Rectangle lParam);

        /// <summary>
        /// Native rectangle layout that stores right and bottom edges instead of width and height;
        /// it is built only from a Rectangle.
        /// </summary>
        private struct RECT
        {
            public readonly int Left;
            public readonly int Top;
            public readonly int Right;
            public readonly int Bottom;

            private RECT(int left, int top, int right, int bottom)
            {
                Left = left;
                Top = top;
                Right = right;
                Bottom = bottom;
            }

            public RECT(System.Drawing.Rectangle r) : this(r.Left, r.Top, r.Right, r.Bottom) { }
        }

        internal static void EnableOpeningLinksInBrowser(this RichTextBox rtb)
        {
            // The clicked link text is passed straight to Process.Start.
            rtb.LinkClicked += (s, e) => { System.Diagnostics.Process.Start(e.LinkText); };
        }

        /// <summary>
        /// Only the width and height of the current rectangle are used. If they are 200x100 and the
        /// margins are 5,3,5,3, the new rectangle is x 5, y 3, 190 wide and 94 high, and it is sent
        /// as RECT 5,3,195,97.
        /// </summary>
        public static void SetInnerMargins(this TextBoxBase textBox, int left, int top, int right, int bottom)
        {
            var margins = textBox.GetInnerMargins();
            var rect = new System.Drawing.Rectangle(left, top, margins.Width - left - right, margins.Height - top - bottom);
            textBox.SetInnerMargins(rect);
        }

        private static void SetInnerMargins(this TextBoxBase textBox, Rectangle r)
        {
            RECT rect = new RECT(r);
            SendMessage(textBox.Handle, 0xb3, 0, ref rect);
        }

        private static Rectangle GetInnerMargins(this TextBoxBase textBox)
        {
            Rectangle rect = default(Rectangle);
            SendMessage(textBox.Handle, 0xb2, System.IntPtr.Zero, ref rect);
            return rect;
        }
    }
}
