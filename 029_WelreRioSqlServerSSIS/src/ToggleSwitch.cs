/*
 * A check box that paints itself as a rounded track with a round knob. When checked, the track is
 * dark gray and a dark red knob sits at the right edge; when unchecked, the track is light gray
 * and a white knob sits at the left.
 */
namespace WelreRio.SqlServer.SSIS
{
    using System.Drawing;
    using System.Drawing.Drawing2D;
    using System.Windows.Forms;

    /// <summary>
    /// Check box drawn as an on/off switch.
    /// </summary>
    public class ToggleSwitch : CheckBox
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public ToggleSwitch()
        {
            // UserPaint makes OnPaint draw everything, replacing the standard check box glyph and
            // text.
            this.SetStyle(ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint, true);
            this.Padding = new Padding(6);
        }

        /// <summary>
        /// Draws the track and the knob.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            this.OnPaintBackground(e);
            e.Graphics.SmoothingMode = SmoothingMode.AntiAlias;

            using (GraphicsPath path = new GraphicsPath())
            {
                int padding = this.Padding.All;
                // The track is a pill made of two half-circle arcs joined by CloseFigure. With
                // Height 30 and Padding 6, size is 18, the left arc starts at x 6 and the right
                // arc at Width minus 24.
                int size = this.Height - 2 * padding;
                path.AddArc(padding, padding, size, size, 90f, 180f);
                path.AddArc(this.Width - size - padding, padding, size, size, -90f, 180f);
                path.CloseFigure();
                e.Graphics.FillPath(Checked ? Brushes.DarkGray : Brushes.LightGray, path);

                // The knob's diameter is Height minus 1, so it overhangs the thinner track; when
                // checked it sits 1 pixel in from the right edge.
                size = this.Height - 1;
                Rectangle knob = Checked
                    ? new Rectangle(this.Width - size - 1, 0, size, size)
                    : new Rectangle(0, 0, size, size);
                e.Graphics.FillEllipse(Checked ? Brushes.DarkRed : Brushes.WhiteSmoke, knob);
            }
        }
    }
}
