using System.Drawing;
using System.Windows.Forms;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Supports a .NET ListView with HideSelection=false.
    /// </summary>
    public class AlwaysSelectListView : ListView
    {
        /// <summary>
        /// Ctor
        /// </summary>
        public AlwaysSelectListView()
        {
        }

        /// <summary>
        /// Preprocess Windows Message
        /// </summary>
        /// <param name="m">Message</param>
        protected override void WndProc(ref Message m)
        {
            // check if the message is a mouse event
            if (m.Msg >= 0x0201 && m.Msg <= 0x0209)
            {
                // For these messages LParam packs the client X in its low word and Y in its high
                // word, which is the layout the Point(int) constructor expects.
                Point p = new Point(m.LParam.ToInt32());
                ListViewHitTestInfo info = this.HitTest(p);
                switch (info.Location)
                {
                    // A click outside any item would normally clear the selection, so these
                    // messages are dropped and the current selection stays.
                    case ListViewHitTestLocations.None:
                    case ListViewHitTestLocations.BelowClientArea:
                    case ListViewHitTestLocations.RightOfClientArea:
                    case ListViewHitTestLocations.LeftOfClientArea:
                    case ListViewHitTestLocations.AboveClientArea:
                        // return without calling base to prevent the LV
                        // from removing the selection
                        return;
                    default:
                        break;
                }
            }

            // pass all messages except those we already returned from to
            // the base WndProc for standard handling
            base.WndProc(ref m);
        }
    }
}
