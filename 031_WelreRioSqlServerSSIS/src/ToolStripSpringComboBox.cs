/*
 * A toolstrip combo box that stretches to fill the strip's free horizontal width and shares that
 * width equally with the other spring combo boxes on the same strip.
 */
using System.Drawing;
using System.Windows.Forms;

namespace WelreRio.SqlServer.SSIS
{
    // Simple solution for resizing the toolstrip dynamically

    public class ToolStripSpringComboBox : ToolStripComboBox
    {
        public ToolStripSpringComboBox(): base(){}

        /// <summary>
        /// Starts from the owner's display width and subtracts the overflow button, every other
        /// visible item's width and margin, and each spring box's margin, then splits the rest
        /// among the spring boxes. Example: 500 wide, no overflow, one 30-wide button with margin
        /// 2, two spring boxes with margin 2 each: 500-32-2-2=464, so each gets 232. Owner must be
        /// set.
        /// </summary>
        public override Size GetPreferredSize(Size constrainingSize)
        {
            if (this.IsOnOverflow || this.Owner.Orientation == Orientation.Vertical)
            {
                return DefaultSize;
            }

            int width = this.Owner.DisplayRectangle.Width;
            if (this.Owner.OverflowButton.Visible)
            {
                width = width - this.Owner.OverflowButton.Width - this.Owner.OverflowButton.Margin.Horizontal;
            }

            int springItemsCount = 0;
            foreach (ToolStripItem item in this.Owner.Items)
            {
                if (!item.IsOnOverflow)
                {
                    if (item is ToolStripSpringComboBox)
                    {
                        springItemsCount++;
                        width -= (item as ToolStripSpringComboBox).Margin.Horizontal;
                    }
                    else
                    {
                        // Spring text boxes land here and count as fixed-width items; the result
                        // can go negative if the fixed items are wider than the strip.
                        width = width - item.Width - item.Margin.Horizontal;
                    }
                }
            }

            if (springItemsCount > 1)
                width = width / springItemsCount;

            Size preferredSize = base.GetPreferredSize(constrainingSize);
            preferredSize.Width = width;
            return preferredSize;
        }
    }
}
