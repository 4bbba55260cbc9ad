/*
 * Check box that draws itself as a rounded track with a round knob, sliding the knob right and
 * darkening both when Checked.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace WelreRio.SqlServer.SSIS
{
  public class ToggleSwitch : CheckBox
  {
    public ToggleSwitch()
    {
      // UserPaint with AllPaintingInWmPaint hands all drawing to OnPaint, so the standard check
      // glyph and caption are not drawn.
      SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint, true);
      Padding = new Padding(6);
    }

    /// <summary>
    /// Only the background is painted from the base class; the track and knob come from the path
    /// and ellipse below.
    /// </summary>
    protected override void OnPaint(PaintEventArgs e)
    {
      base.OnPaintBackground(e);
      e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;
      using (GraphicsPath path = new GraphicsPath())
      {
        // fill frame
        int p = Padding.All;
        // With Height 24 and padding 6, d is 12: two 12-pixel half circles at x 6 and Width-18 are
        // joined into a pill-shaped track.
        int d = Height - 2 * p;
        path.AddArc(p, p, d, d, 90, 180);
        path.AddArc(Width - d - p, p, d, d, -90, 180);
        path.CloseFigure();
        e.Graphics.FillPath(Checked ? Brushes.DarkGray : Brushes.LightGray, path);

        // fill circle
        d = Height - 1;
        // The knob is Height-1 across, e.g. 23 for Height 24, placed at x 0 when unchecked or at
        // Width-24 when checked.
        Rectangle r = Checked ? new Rectangle(Width - d - 1, 0, d, d) : new Rectangle(0, 0, d, d);
        e.Graphics.FillEllipse(Checked ? Brushes.DarkRed : Brushes.WhiteSmoke, r);
      }
    }
  }
}
