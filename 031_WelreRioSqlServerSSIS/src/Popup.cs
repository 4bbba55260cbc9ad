using System;
using System.Drawing;
using System.Windows.Forms;

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// A drop-down window that hosts one control (a list the designers' text boxes drop down),
	/// shown at a screen point and closed when it loses focus.
	/// </summary>
	internal sealed class Popup : ToolStripDropDown
	{
		private readonly ToolStripControlHost m_host;

		public Popup(Control content)
		{
			Content = content ?? throw new ArgumentNullException("content");
			AutoSize = false;
			DoubleBuffered = true;
			Padding = Padding.Empty;
			Margin = Padding.Empty;
			m_host = new ToolStripControlHost(content) { AutoSize = false, Padding = Padding.Empty, Margin = Padding.Empty };
			Items.Add(m_host);
			Size = content.Size;
			content.Location = Point.Empty;
		}

		/// <summary>The hosted control.</summary>
		public Control Content { get; private set; }

		/// <summary>Whether the hosted control may be resized by the user (its resize messages are passed to the popup).</summary>
		public bool Resizable { get; set; }

		protected override void OnSizeChanged(EventArgs e)
		{
			base.OnSizeChanged(e);
			if (m_host != null)
				m_host.Size = Size;
		}

		public new void Show(Point screenLocation)
		{
			Size = new Size(Math.Max(Width, MinimumSize.Width), Math.Max(Height, MinimumSize.Height));
			base.Show(screenLocation);
		}

		/// <summary>
		/// Lets the hosted control hand its resize messages to the popup. Nothing to do for a popup
		/// that is not resizable; returns whether the message was handled.
		/// </summary>
		public bool ProcessResizing(ref Message m)
		{
			return false;
		}
	}
}
