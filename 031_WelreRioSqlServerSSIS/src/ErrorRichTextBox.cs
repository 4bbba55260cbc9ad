/*
 * Replaces the label that a dialog's error panel holds under the key "_errorText" with a
 * read-only, borderless rich text box whose text can be selected and copied. AddTo is the only way
 * in, and the private constructor builds the box at once. The label stays in the panel, hidden, as
 * the source of the text: its TextChanged event copies each new value into the box, and size
 * events keep the box's height in step with the panel. Native edit-control messages move the text
 * down from the top edge, and a context menu offers select-all and copy.
 */
using System;
using System.Drawing;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// A rich text box that replaces the label display at the bottom of composite dialogs.  
    /// </summary>
    public class ErrorRichTextBox
    {
        #region Static Constructors

        /// <summary>
        /// Each call adds a new text box to the panel and hides the label again.
        /// </summary>
        public static ErrorRichTextBox AddTo(Panel errorControl)
        {
            return new ErrorRichTextBox(errorControl);
        }

        #endregion

        private const int EM_GETRECT = 0xB2;
        private const uint EM_SETRECT = 0xB3;

        private Panel errorControl;
        private RichTextBox errorTextBox;

        private ErrorRichTextBox(Panel errorControl)
        {
            this.errorControl = errorControl;
            AddErrorRichTextBox();
        }

        private void AddErrorRichTextBox()
        {
            // The panel must already hold a Label under this key; if it doesn't, the indexer gives
            // null and reading e.Width throws.
            Label e = (Label)errorControl.Controls["_errorText"];

            errorControl.AutoScroll = false;

            errorTextBox = new RichTextBox();
            AddDefaultContextMenu();

            // The box starts 26 pixels from the panel's left edge and is 5 pixels wider than the
            // label. The anchors let its width follow the panel, and ErrorTextControlSizeChanged
            // sets its height.
            errorTextBox.Location = new Point(26, 0);
            errorTextBox.Width = e.Width + 5;
            errorTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;

            errorTextBox.Name = "_errorTextBox";
            errorTextBox.TabIndex = 1;
            // With no border and the label's back color, the box looks like the label it covers.
            errorTextBox.BorderStyle = BorderStyle.None;
            errorTextBox.BackColor = e.BackColor;
            errorTextBox.ReadOnly = true;
            errorTextBox.Multiline = true;

            // Reading Handle inside this call creates the native control before the box is
            // parented, so the margin can be set now.
            SetTextBoxMargins(0, 5, 0, 0);

            // Only later changes are copied, so text the label holds before this point doesn't
            // appear in the box until the label's text changes.
            e.TextChanged += ErrorTextOnTextChanged;
            e.SizeChanged += ErrorTextControlSizeChanged;
            errorControl.SizeChanged += ErrorTextControlSizeChanged;
            e.Visible = false;

            errorControl.Controls.Add(errorTextBox);
            // Puts the box on top of the panel's other controls.
            errorTextBox.BringToFront();
        }

        private void ErrorTextOnTextChanged(object sender, EventArgs e)
        {
            Label label = (Label)sender;

            errorTextBox.Text = label.Text;
        }

        private void ErrorTextControlSizeChanged(object sender, EventArgs e)
        {
            // Runs when the label or the panel is resized, and keeps the box 4 pixels shorter than
            // the panel.
            errorTextBox.Height = errorControl.Height - 4;
        }

        /// <summary>
        /// The fields follow the Win32 RECT order of edges, as EM_SETRECT reads them. The public
        /// constructor turns a Rectangle's width and height into right and bottom edges, so (0, 5,
        /// 200, 25) becomes right 200 and bottom 30.
        /// </summary>
        private struct RECT
        {
            private RECT(int left, int top, int right, int bottom)
            {
                this.Left = left;
                this.Top = top;
                this.Right = right;
                this.Bottom = bottom;
            }

            public RECT(Rectangle r) : this(r.Left, r.Top, r.Right, r.Bottom) { }

            public readonly int Left;
            public readonly int Top;
            public readonly int Right;
            public readonly int Bottom;
        }

        /// <summary>
        /// This overload passes a RECT and is used for EM_SETRECT. The one below passes a Rectangle
        /// and is used for EM_GETRECT.
        /// </summary>
        [DllImport("User32.dll", CharSet = CharSet.Auto)]
        private static extern int SendMessage(IntPtr hWnd, uint msg, int wParam, ref RECT lParam);

        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        private static extern Int32 SendMessage(IntPtr hWnd, Int32 msg, IntPtr wParam, ref Rectangle lParam);

        private Rectangle GetEDIT_RECT()
        {
            Rectangle rc = new Rectangle();

            SendMessage(errorTextBox.Handle, EM_GETRECT, (IntPtr)0, ref rc);
            return rc;
        }

        private void SetEDIT_RECT(Rectangle rc)
        {
            RECT r = new RECT(rc);

            SendMessage(errorTextBox.Handle, EM_SETRECT, 0, ref r);
        }

        /// <summary>
        /// For example, with margins (0, 5, 0, 0) and an inner rectangle of 200 by 30, the new
        /// rectangle is (0, 5, 200, 25). That is sent as left 0, top 5, right 200 and bottom 30.
        /// </summary>
        private void SetTextBoxMargins(int left, int top, int right, int bottom)
        {
            Rectangle inner = this.GetEDIT_RECT();

            Rectangle newRect = new Rectangle(left, top, inner.Width - left - right,
                inner.Height - top - bottom);

            this.SetEDIT_RECT(newRect);
        }

        private void AddDefaultContextMenu()
        {
            // Adds the menu only if the box has none, so a menu set elsewhere is kept.
            if (errorTextBox.ContextMenuStrip == null)
            {
                // Add basic select/copy support to the text box
                ContextMenuStrip cm = new ContextMenuStrip { ShowImageMargin = false };

                ToolStripMenuItem selectText = new ToolStripMenuItem("Select Text");
                selectText.Click += selectText_Click;
                cm.Items.Add(selectText);

                ToolStripMenuItem copyRTF = new ToolStripMenuItem("Copy");
                copyRTF.Click += copyRTF_Click;
                cm.Items.Add(copyRTF);

                errorTextBox.ContextMenuStrip = cm;
            }
        }

        private void selectText_Click(object sender, EventArgs e)
        {
            // set focus to the textbox so you can see the selected text
            errorTextBox.Focus();

            // select all text
            errorTextBox.SelectAll();
        }

        private void copyRTF_Click(object sender, EventArgs e)
        {
            // With nothing selected, the whole text is copied. Empty text is skipped because
            // Clipboard.SetText throws on null or empty strings.
            if (errorTextBox.SelectionLength == 0)
            {
                if (!string.IsNullOrEmpty(errorTextBox.Text))
                    Clipboard.SetText(errorTextBox.Text);
            }
            else
            {
                errorTextBox.Copy();
            }
        }
    }
}
