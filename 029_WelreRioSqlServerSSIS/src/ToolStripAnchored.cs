using System;
using System.Windows.Forms;
using System.Drawing;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Tool strip that keeps tooltips current while the mouse moves between items, through private
    /// ToolStrip members reached by reflection. Each private name must exist in the loaded Windows
    /// Forms assembly, or InvokeMember throws.
    /// </summary>
    public class ToolStripAnchored : ToolStrip
    {
        Type ToolStripType = null, ToolStripItemType = null, MouseEventArgsType = null, ToolStripItemInternalLayoutType = null;

        public ToolStripAnchored()
        {
            RenderMode = ToolStripRenderMode.System;
            Renderer = new ToolStripNoBorderSystemRenderer();
        }

        /// <summary>
        /// Force tooltip to redraw for the specified item. Normally tooltip is only redrawn when we leave the 
        /// containing tool strip.
        /// </summary>
        /// <param name="toolStripItem"></param>
        public void RedrawTooltip(ToolStripItem toolStripItem)
        {
            // The reflected types are looked up once and cached on first use.
            SetReflectionMembers();

            // Resets the ToolTip text for the toolstrip
            ToolStripType.InvokeMember(
                "DismissAutomaticToolTip", 
                System.Reflection.BindingFlags.NonPublic |
                System.Reflection.BindingFlags.Instance |
                System.Reflection.BindingFlags.InvokeMethod,
                null, 
                this, 
                null);

            // Hosted controls show their own tooltip, so for them the remembered item is cleared
            // and no strip tooltip is shown.
            ToolStripItem currentItem = toolStripItem is ToolStripControlHost ? null : toolStripItem;

            // Writing lastMouseDownedItem makes the strip treat this item as the one under the
            // mouse, which its tooltip logic keys on.
            ToolStripType.InvokeMember(
                "lastMouseDownedItem", 
                System.Reflection.BindingFlags.NonPublic |
                System.Reflection.BindingFlags.Instance |
                System.Reflection.BindingFlags.SetField,
                null,
                this,
                new object[] { currentItem });

            if (currentItem != null)
            {
                object shownTip = Enum.Parse(this.MouseEventArgsType, "ShowAlways");
                this.ToolStripItemType.InvokeMember(
                    "HandleToolTipShow",
                    System.Reflection.BindingFlags.NonPublic |
                    System.Reflection.BindingFlags.Instance |
                    System.Reflection.BindingFlags.InvokeMethod,
                    null,
                    toolStripItem,
                    new object[] { new EventArgs(), shownTip });
            }

            // The private toolTip member is not read in design mode. SetTool binds the tooltip to
            // the current item, or to none when it is null.
            if (!this.DesignMode)
            {
                object toolTip = ToolStripType.InvokeMember(
                    "toolTip",
                    System.Reflection.BindingFlags.NonPublic |
                    System.Reflection.BindingFlags.Instance |
                    System.Reflection.BindingFlags.GetProperty,
                    null,
                    this,
                    null);

                toolTip.GetType().InvokeMember(
                    "SetTool",
                    System.Reflection.BindingFlags.Public |
                    System.Reflection.BindingFlags.Instance |
                    System.Reflection.BindingFlags.InvokeMethod,
                    null,
                    toolTip,
                    new object[] { currentItem });
            }

            // A null item only dismisses the tooltip. Otherwise its tip is shown again with the
            // ShowAlways option.
            if (toolStripItem != null)
            {
                object itemLocation = Enum.Parse(this.ToolStripItemInternalLayoutType, "Location");
                object itemClientRect = Enum.Parse(this.ToolStripItemInternalLayoutType, "ClientRectangle");
                Point itemCoords = new Point(0, 0);
                MouseEventArgs itemMouseEvents = new MouseEventArgs(MouseButtons.None, 0, itemCoords.X, itemCoords.Y, 0);
                object shownTip = Enum.Parse(this.MouseEventArgsType, "ShowAlways");
                this.ToolStripItemType.InvokeMember(
                    "HandleToolTipShow",
                    System.Reflection.BindingFlags.NonPublic |
                    System.Reflection.BindingFlags.Instance |
                    System.Reflection.BindingFlags.InvokeMethod,
                    null,
                    toolStripItem,
                    new object[] { new EventArgs(), shownTip });
            }
        }

        /// <summary>
        /// Chooses the tooltip on each mouse move, not only when the pointer leaves the strip. A
        /// button named toolStripButtonSpring, found by name, counts as empty space.
        /// </summary>
        protected override void OnMouseMove(MouseEventArgs mea)
        {
            SetReflectionMembers();

            // This is the default name given to the control by the winform designer.
            // You can bind the spring to whatever you like though.
            ToolStripButton springThingamabob = (ToolStripButton)UtilsUI.GetProperty(this, "toolStripButtonSpring");

            // Hit the spring!
            ToolStripItem hit = this.GetItemAt(mea.X, mea.Y);
            ToolStripItem lastHit = (ToolStripItem)ToolStripType.InvokeMember(
                "lastMouseDownedItem", System.Reflection.BindingFlags.NonPublic |
                System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.GetField, null, this, null);

            if (hit == springThingamabob) hit = null;

            // The tooltip is rebuilt only when the item under the pointer changes, which avoids
            // flicker while moving inside one item.
            if (hit != lastHit)
            {
                ToolStripType.InvokeMember(
                    "DismissAutomaticToolTip", System.Reflection.BindingFlags.NonPublic |
                    System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.InvokeMethod,
                    null, this, null);
                // Nulls are hit if you're not quite on an item, (this is by design - what if 50% of the
                // item is covered by a control?) set the hit to null to recreate the interface. It might
                // flicker a bit - replace this with comparison on object type&text if you're concerned
                // about the ToolTip repainting.
                lastHit = hit is ToolStripControlHost ? null : hit;
                ToolStripType.InvokeMember(
                    "lastMouseDownedItem", 
                    System.Reflection.BindingFlags.NonPublic |
                    System.Reflection.BindingFlags.Instance |
                    System.Reflection.BindingFlags.SetField,
                    null,
                    this,
                    new object[] { lastHit }
                );

                if (lastHit != null)
                {
                    object shownTip = Enum.Parse(this.MouseEventArgsType, "ShowAlways");
                    this.ToolStripItemType.InvokeMember(
                        "HandleToolTipShow",
                        System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance |
                        System.Reflection.BindingFlags.InvokeMethod,
                        null,
                        hit,
                        new object[] { new EventArgs(), shownTip });
                }

                if (!this.DesignMode)
                {
                    object toolTip = ToolStripType.InvokeMember(
                        "toolTip",
                        System.Reflection.BindingFlags.NonPublic |
                        System.Reflection.BindingFlags.Instance |
                        System.Reflection.BindingFlags.GetProperty, null, this, null);

                    toolTip.GetType().InvokeMember(
                        "SetTool", 
                        System.Reflection.BindingFlags.Public | 
                        System.Reflection.BindingFlags.Instance | 
                        System.Reflection.BindingFlags.InvokeMethod, 
                        null, 
                        toolTip, 
                        new object[] { lastHit });
                }
            }

            // Converts the pointer to item coordinates with the private TranslatePoint, then asks
            // the item to show its tooltip again.
            if (hit != null)
            {
                object itemLocation = Enum.Parse(this.ToolStripItemInternalLayoutType, "Location");
                object itemClientRect = Enum.Parse(this.ToolStripItemInternalLayoutType, "ClientRectangle");
                Point itemCoords = (Point)this.ToolStripItemType.InvokeMember(
                    "TranslatePoint",
                    System.Reflection.BindingFlags.NonPublic |
                    System.Reflection.BindingFlags.Instance |
                    System.Reflection.BindingFlags.InvokeMethod,
                    null,
                    hit,
                    new object[] { new Point(mea.X, mea.Y), itemLocation, itemClientRect });
                new MouseEventArgs(mea.Button, mea.Clicks, itemCoords.X, itemCoords.Y, mea.Delta);
                object shownTip = Enum.Parse(this.MouseEventArgsType, "ShowAlways");
                this.ToolStripItemType.InvokeMember(
                    "HandleToolTipShow",
                    System.Reflection.BindingFlags.NonPublic |
                    System.Reflection.BindingFlags.Instance |
                    System.Reflection.BindingFlags.InvokeMethod,
                    null,
                    hit,
                    new object[] { new EventArgs(), shownTip });
            }
        }

        /// <summary>
        /// ToolStripType is the direct base class, so this only finds the ToolStrip members while
        /// ToolStripAnchored derives straight from ToolStrip. The other two are internal types,
        /// found by name in the same assembly.
        /// </summary>
        private void SetReflectionMembers()
        {
            if (ToolStripType == null)
            {
                ToolStripType = this.GetType().BaseType;
                ToolStripItemType = typeof(System.Windows.Forms.ToolStripItem);
                MouseEventArgsType = Type.GetType("System.Windows.Forms.ToolStripItemMouseEventArgs," + ToolStripType.Assembly.FullName);
                ToolStripItemInternalLayoutType = Type.GetType("System.Windows.Forms.ToolStripItemInternalLayout+ToolStripItemLayoutOptions," + ToolStripType.Assembly.FullName);
            }
        }
    }

    /// <summary>
    /// Work-around for problem where ToolStrip.Renderer = renderer;
    /// Does not capture the border setting set by the user and does not reapply it.
    /// http://connect.microsoft.com/VisualStudio/feedback/ViewFeedback.aspx?FeedbackID=288040
    /// http://social.msdn.microsoft.com/forums/en/winformsdesigner/thread/5a96d05e-0cf2-43dd-9be4-9d05bab39534
    /// </summary>
    public class ToolStripNoBorderSystemRenderer : ToolStripSystemRenderer
    {
        public ToolStripNoBorderSystemRenderer()
            : base()
        {
        }

        protected override void OnRenderToolStripBorder(ToolStripRenderEventArgs e)
        {
            // Don't render Border
        }
    }

    /// <summary>
    /// Combo box that grows to fill the width the strip's other items leave free.
    /// </summary>
    public class ToolStripSpringComboBox : ToolStripComboBox
    {
        public ToolStripSpringComboBox()
        {
        }

        public override System.Drawing.Size GetPreferredSize(System.Drawing.Size constrainingSize)
        {
            // Overflowed items and vertical strips keep the default size; only a horizontal strip
            // is stretched.
            if (this.IsOnOverflow || this.Owner.Orientation == Orientation.Vertical) return DefaultSize;

            // Declare a variable to store the total available width as 
            // it is calculated, starting with the display width of the 
            // owning ToolStrip.
            int width = this.Owner.DisplayRectangle.Width;

            // Subtract the width of the overflow button if it is displayed. 
            if (this.Owner.OverflowButton.Visible)
            {
                width = width - this.Owner.OverflowButton.Width -
                    this.Owner.OverflowButton.Margin.Horizontal;
            }

            // Declare a variable to maintain a count of ToolStripSpringComboBox 
            // items currently displayed in the owning ToolStrip. 
            int springBoxCount = 0;

            // All other visible items are subtracted at full width, while spring boxes give up
            // only their margins. Example: 500 wide, one 100-wide button with 6 margin, and two
            // spring boxes with 6 margin each leaves 382.
            foreach (ToolStripItem item in this.Owner.Items)
            {
                // Ignore items on the overflow menu.
                if (item.IsOnOverflow) continue;

                if (item is ToolStripSpringComboBox)
                {
                    // For ToolStripSpringComboBox items, increment the count and 
                    // apply the margin width now, deferring the spring width calculation 
                    // until additional passes can be made over all items in the collection.
                    springBoxCount++;
                    width -= item.Margin.Horizontal;
                }
                else
                {
                    // This is a normal non-spring item, so subtract the item width.
                    width = width - item.Width - item.Margin.Horizontal;
                }
            }

            // The free width is shared evenly between spring boxes: 382 split two ways gives 191
            // each. The result can go negative when the other items fill the strip.
            if (springBoxCount > 1)
            {
                // For multiple ToolStripSpringComboBox items displayed, any available width
                // is divided up evenly. This is not prescribed behavior. You can implement 
                // whatever parameters are appropriate for the ToolStripItem.
                width /= springBoxCount;
            }

            // This width is the calculated spring width, so retrieve the 
            // preferred size from the base class and modify the width.
            Size preferredSize = base.GetPreferredSize(constrainingSize);
            // Only the width is replaced; height still comes from the base class.
            preferredSize.Width = width;

            return preferredSize;
        }
    }

    /// <summary>
    /// Text box version of the same stretching logic; it counts only ToolStripSpringTextBox items,
    /// so spring combo boxes on the same strip are subtracted as fixed items.
    /// </summary>
    public class ToolStripSpringTextBox : ToolStripTextBox
    {
        public ToolStripSpringTextBox()
        {
        }

        public override System.Drawing.Size GetPreferredSize(System.Drawing.Size constrainingSize)
        {
            if (this.IsOnOverflow || this.Owner.Orientation == Orientation.Vertical) return DefaultSize;

            // Declare a variable to store the total available width as 
            // it is calculated, starting with the display width of the 
            // owning ToolStrip.
            Int32 width = this.Owner.DisplayRectangle.Width;

            // Subtract the width of the overflow button if it is displayed. 
            if (this.Owner.OverflowButton.Visible)
            {
                width = width - this.Owner.OverflowButton.Width -
                    this.Owner.OverflowButton.Margin.Horizontal;
            }

            // Declare a variable to maintain a count of ToolStripSpringTextBox 
            // items currently displayed in the owning ToolStrip. 
            Int32 springBoxCount = 0;

            foreach (ToolStripItem item in this.Owner.Items)
            {
                // Ignore items on the overflow menu.
                if (item.IsOnOverflow) continue;

                if (item is ToolStripSpringTextBox)
                {
                    // For ToolStripSpringTextBox items, increment the count and 
                    // apply the margin width now, deferring the spring width calculation 
                    // until additional passes can be made over all items in the collection.
                    springBoxCount++;
                    width -= item.Margin.Horizontal;
                }
                else
                {
                    // This is a normal non-spring item, so subtract the item width.
                    width = width - item.Width - item.Margin.Horizontal;
                }
            }

            if (springBoxCount > 1)
            {
                // For multiple ToolStripSpringTextBox items displayed, any available width
                // is divided up evenly. This is not prescribed behavior. You can implement 
                // whatever parameters are appropriate for the ToolStripItem.
                width /= springBoxCount;
            }

            // This width is the calculated spring width, so retrieve the 
            // preferred size from the base class and modify the width.
            Size preferredSize = base.GetPreferredSize(constrainingSize);
            preferredSize.Width = width;

            return preferredSize;
        }
    }
}
