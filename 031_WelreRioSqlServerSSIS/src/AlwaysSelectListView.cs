/*
 * Drops some window messages before the ListView sees them when they land outside every item and
 * outside the client area.
 */
using System.Drawing;
using System.Windows.Forms;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// This listview will place the focus on an item when clicked.
    /// </summary>
    public class AlwaysSelectListView : ListView
    {
        public AlwaysSelectListView() : base()
        {
        }

        protected override void WndProc(ref Message m)
        {
            // Only messages in this range are tested; for these the LParam is read as a point.
            if (m.Msg >= 0x201 && m.Msg <= 0x209)
            {
                // The low 16 bits become X and the high 16 bits Y, for example 0x00140032 gives
                // (50, 20).
                Point point = new Point(unchecked((int)m.LParam.ToInt64()));
                switch (HitTest(point).Location)
                {
                    case ListViewHitTestLocations.None:
                    case ListViewHitTestLocations.BelowClientArea:
                    case ListViewHitTestLocations.LeftOfClientArea:
                    case ListViewHitTestLocations.RightOfClientArea:
                    case ListViewHitTestLocations.AboveClientArea:
                        // Returning without calling the base handler means the ListView never
                        // processes the message.
                        return;
                }
            }
            base.WndProc(ref m);
        }
    }
}
