/*
 * Replaces the Label inside an error Panel with a read-only, borderless RichTextBox so that error
 * text can be selected and copied. AddTo builds the wrapper, and Init hides the label and puts the
 * box in its place with a matching width and background. Init also hooks the label's events so
 * that later text and size changes on the label are mirrored into the box. The content margin is
 * adjusted through native SendMessage calls on the box's handle, and a context menu offers Select
 * All and Copy.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Drawing;

namespace WelreRio.SqlServer.SSIS
{
	public class ErrorRichTextBox
	{
		#region DllImports

		[DllImportAttribute("User32.dll", EntryPoint = "SendMessage", CharSet = CharSet.Auto)]
		private static extern int SendMessage(IntPtr hWnd, uint Msg, int wParam, ref RECT lParam);

		[DllImport("user32.dll", CharSet = CharSet.Auto)]
		private static extern int SendMessage(IntPtr hWnd, int Msg, IntPtr wParam, ref
		System.Drawing.Rectangle lParam);

		/// <summary>
		/// Native layout of the four edges, filled from a Rectangle's X, Y, Width and Height by the
		/// public constructor.
		/// </summary>
		private struct RECT
		{
			public readonly Int32 Left;
			public readonly Int32 Top;
			public readonly Int32 Right;
			public readonly Int32 Bottom;

			private RECT(Int32 left, Int32 top, Int32 right, Int32 bottom)
			{
				this.Left = left;
				this.Top = top;
				this.Right = right;
				this.Bottom = bottom;
			}

			public RECT(System.Drawing.Rectangle r) : this(r.Left, r.Top, r.Right, r.Bottom) { }
		}

		#endregion

		private Panel m_errorPanel;
		private RichTextBox m_richTextBox;

		private ErrorRichTextBox(Panel errorControl)
		{
			m_errorPanel = errorControl;
			Init();
		}

		public static ErrorRichTextBox AddTo(Panel errorControl)
		{
			return new ErrorRichTextBox(errorControl);
		}

		private void Init()
		{
			// The panel must already hold a Label under the Strings.Label key, because label.Width
			// and label.BackColor are read below.
			Label label = (Label)m_errorPanel.Controls[Strings.Label];

			m_errorPanel.AutoScroll = false;

			m_richTextBox = new RichTextBox();
			InitializeContextMenu();
			m_richTextBox.Location = new Point(26, 0);
			m_richTextBox.Width = label.Width + 5;
			m_richTextBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			m_richTextBox.Name = Strings.RichTextBox;
			m_richTextBox.TabIndex = 1;
			m_richTextBox.BorderStyle = BorderStyle.None;
			m_richTextBox.BackColor = label.BackColor;
			m_richTextBox.ReadOnly = true;
			m_richTextBox.Multiline = true;
			// Reading Handle here creates the window handle before the box is added to the panel.
			SetContentMargin(0, 5, 0, 0);

			// The label stays the source of text, so code that sets the label's Text updates the
			// visible box through this handler.
			label.TextChanged += new EventHandler(Label_TextChanged);
			label.SizeChanged += new EventHandler(Label_SizeChanged);
			m_errorPanel.SizeChanged += new EventHandler(Label_SizeChanged);
			label.Visible = false;
			m_errorPanel.Controls.Add(m_richTextBox);
			m_richTextBox.BringToFront();
		}

		private void Label_TextChanged(Object sender, EventArgs e)
		{
			Label label = (Label)sender;
			m_richTextBox.Text = label.Text;
		}

		private void Label_SizeChanged(Object sender, EventArgs e)
		{
			// Keeps the box 4 pixels shorter than the panel, on both label and panel resizes.
			m_richTextBox.Height = m_errorPanel.Height - 4;
		}

		private Rectangle GetContentMargin()
		{
			Rectangle rect = new System.Drawing.Rectangle();
			// The native call fills the rectangle's four ints in place through ref.
			SendMessage(m_richTextBox.Handle, 0x00B2, (IntPtr)0, ref rect);
			return rect;
		}

		private void SetContentMargin(Rectangle rect)
		{
			RECT r = new RECT(rect);
			SendMessage(m_richTextBox.Handle, 0x00B3, 0, ref r);
		}

		/// <summary>
		/// Sets the margins of the content area in the control. The margins are specified in pixels.
		/// </summary>
		/// <param name="left">Indicates the left margin.</param>
		/// <param name="top">Indicates the top margin.</param>
		/// <param name="right">Indicates the right margin.</param>
		/// <param name="bottom">Indicates the bottom margin.</param>
		private void SetContentMargin(int left, int top, int right, int bottom)
		{
			Rectangle rect = GetContentMargin();
			// Traced from Init's (0, 5, 0, 0): if the read rectangle's Height field holds 100,
			// newRect has Y 5 and Height 95, and RECT turns that into Top 5 and Bottom 100, so
			// only the top edge moves.
			Rectangle newRect = new Rectangle(left, top, rect.Width - left - right, rect.Height - top - bottom);
			SetContentMargin(newRect);
		}

		void InitializeContextMenu()
		{
			if (m_richTextBox.ContextMenuStrip == null)
			{
				ContextMenuStrip m = new ContextMenuStrip();
				m.ShowImageMargin = false;

				ToolStripMenuItem mi = new ToolStripMenuItem(Strings.SelectAll);
				mi.Click += new EventHandler(SelectAll_Click);
				m.Items.Add(mi);

				mi = new ToolStripMenuItem(Strings.Copy);
				mi.Click += new EventHandler(Copy_Click);
				m.Items.Add(mi);

				m_richTextBox.ContextMenuStrip = m;
			}
		}

		void SelectAll_Click(Object sender, EventArgs e)
		{
			m_richTextBox.Focus();
			m_richTextBox.SelectAll();
		}

		void Copy_Click(Object sender, EventArgs e)
		{
			// With nothing selected, Copy puts all of the text on the clipboard.
			if (m_richTextBox.SelectionLength == 0)
				Clipboard.SetText(m_richTextBox.Text);
			else
				m_richTextBox.Copy();
		}

	}
}
