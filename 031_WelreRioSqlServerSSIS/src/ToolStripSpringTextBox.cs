/*
 * A toolstrip text box that stretches to fill the strip's free horizontal width and shares that
 * width equally with the other spring text boxes on the same strip.
 */
using System.Drawing;
using System.Windows.Forms;

namespace WelreRio.SqlServer.SSIS
{
    // Simple solution for resizing the toolstrip dynamically

    public class ToolStripSpringTextBox : ToolStripTextBox
    {
        public ToolStripSpringTextBox(): base(){}

        /// <summary>
        /// Width is the owner's display width minus the overflow button, minus every other visible
        /// item's width and margin, minus each spring box's margin, then divided by the spring
        /// count. Example: 400 wide, overflow button 12 plus margin 0, three spring boxes with
        /// margin 2: 400-12-6=382, and 382/3=127. Height comes from the base size.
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
                    if (item is ToolStripSpringTextBox)
                    {
                        springItemsCount++;
                        width -= (item as ToolStripSpringTextBox).Margin.Horizontal;
                    }
                    else
                    {
                        // Spring combo boxes are counted here as ordinary fixed items; an item on
                        // the overflow menu takes no width at all.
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
