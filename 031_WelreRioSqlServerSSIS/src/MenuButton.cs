/*
 * Turns a button into a drop-down. When a ContextMenuStrip is assigned, a left mouse press opens
 * it and a small arrow is drawn near the right edge.
 */
using System.Windows.Forms;
using System.Drawing;

namespace WelreRio.SqlServer.SSIS
{
	public class MenuButton : Button
	{
		private ContextMenuStrip menu;

		private bool showMenuUnderCursor;

		public ContextMenuStrip Menu
		{
			get
			{
				return this.menu;
			}
			set
			{
				this.menu = value;
			}
		}

		public bool ShowMenuUnderCursor
		{
			get
			{
				return this.showMenuUnderCursor;
			}
			set
			{
				this.showMenuUnderCursor = value;
			}
		}

		protected override void OnMouseDown(MouseEventArgs mevent)
		{
			base.OnMouseDown(mevent);
			if (this.Menu != null && mevent.Button == MouseButtons.Left)
			{
				Point newLocation;
				if (this.ShowMenuUnderCursor)
				{
					newLocation = mevent.Location;
				}
				else
				{
					// Places the menu just below the button's bottom-left corner. Both points are
					// in the button's own coordinates.
					newLocation = new Point(0, base.Height);
				}
				this.Menu.Show(this, newLocation);
			}
		}

		protected override void OnPaint(PaintEventArgs pevent)
		{
			base.OnPaint(pevent);
			if (this.Menu != null)
			{
				// Example for a 75×23 button: arrowX is 61 and arrowY is 10, giving the
				// down-pointing triangle (61,10), (68,10), (64,14). It is drawn after the base
				// paint so it sits on top, and it is grey when the button is disabled.
				int arrowX = base.ClientRectangle.Width - 14;
				int arrowY = base.ClientRectangle.Height / 2 - 1;
				Brush brush = base.Enabled ? SystemBrushes.ControlText : SystemBrushes.ControlDark;
				Point[] points = new Point[]
				{
					new Point(arrowX, arrowY),
					new Point(arrowX + 7, arrowY),
					new Point(arrowX + 3, arrowY + 4)
				};
				pevent.Graphics.FillPolygon(brush, points);
			}
		}
	}
}
