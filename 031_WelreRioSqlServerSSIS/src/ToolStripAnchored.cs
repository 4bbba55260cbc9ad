/*
 * A ToolStrip that runs its own hover and tooltip tracking by reflecting into non-public WinForms
 * members. Init caches the reflected types once, before either entry point uses them. OnMouseMove
 * does not call the base handler. It compares the item under the mouse with the private
 * lastMouseOver field, and on a change it resets the tooltip, stores the new item, raises the
 * item's mouse-enter and relays the event to the tooltip. It then forwards the move in item
 * coordinates. RedrawTooltip replays the same enter sequence for a given item with no mouse
 * movement. Every reflected name must exist in the loaded framework, or InvokeMember throws.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;

namespace WelreRio.SqlServer.SSIS
{
    public class ToolStripAnchored : ToolStrip
    {
        Type tTS;
        Type tTSItem;
        Type tToolTip;
        Type tTSHitTest;

        public ToolStripAnchored() : base()
        {
            this.RenderMode = ToolStripRenderMode.System;
            this.Renderer = new ToolStripNoBorderSystemRenderer();
        }

        /// <summary>
        /// Lets callers force the tooltip to refresh for an item, for example after changing its
        /// text, without waiting for the mouse to move.
        /// </summary>
        public void RedrawTooltip(ToolStripItem toolStripItem)
        {
            Init();

            tTS.InvokeMember("InvalidateToolTip", BindingFlags.InvokeMethod | BindingFlags.NonPublic | BindingFlags.Instance, null, this, null);

            // Control hosts are stored as null, so they never count as the hovered item.
            ToolStripItem newItem = toolStripItem is ToolStripControlHost ? null : toolStripItem as ToolStripItem;
            tTS.InvokeMember("lastMouseOver", BindingFlags.SetField | BindingFlags.NonPublic | BindingFlags.Instance, null, this, new object[] { newItem });

            if (newItem != null)
            {
                object m1 = Enum.Parse(tToolTip, "MouseEnter");

                tTSItem.InvokeMember("OnMouseEnter", BindingFlags.InvokeMethod | BindingFlags.NonPublic | BindingFlags.Instance, null, toolStripItem, new object[] { new EventArgs(), m1});
            }

            // Relaying to the tooltip happens only at run time, not inside a designer.
            if (!this.DesignMode)
            {
                object tools1 = tTS.InvokeMember("toolTip", BindingFlags.GetProperty | BindingFlags.NonPublic | BindingFlags.Instance, null, this, null);
                tools1.GetType().InvokeMember("RelayEvent", BindingFlags.Public | BindingFlags.InvokeMethod | BindingFlags.Instance, null, tools1, new object[] { newItem });
            }

            // Calls the item's OnMouseEnter again; unlike the earlier call, this one also reaches
            // control hosts.
            if (toolStripItem != null)
            {
                object m1 = Enum.Parse(tTSHitTest, "MouseEnter");
                object m4 = Enum.Parse(tTSHitTest, "MouseHover");

                Point p = new Point();
                MouseEventArgs a1 = new MouseEventArgs(MouseButtons.None, 0, p.X, p.Y, 0);

                object m5 = Enum.Parse(tToolTip, "MouseEnter");
                tTSItem.InvokeMember("OnMouseEnter", BindingFlags.InvokeMethod | BindingFlags.NonPublic | BindingFlags.Instance, null, toolStripItem, new object[] { new EventArgs(), m5 });
            }
        }

        protected override void OnMouseMove(MouseEventArgs mea)
        {
            Init();

            // The item the mouse was pressed on is read through UtilsUI.GetProperty by its field
            // name.
            ToolStripItem mouseDownItem = UtilsUI.GetProperty(this, "mouseDownItem") as ToolStripItem;
            ToolStripItem tsItem1 = GetItemAt(mea.X, mea.Y);
            ToolStripItem tsItem2 = (ToolStripItem)tTS.InvokeMember("lastMouseOver", BindingFlags.GetField | BindingFlags.NonPublic | BindingFlags.Instance, null, this, null);

            // sacrifice mouse operation
            if (tsItem1 == mouseDownItem)
                tsItem1 = null;

            // Because the pressed item was mapped to null above, moving over it counts as leaving
            // it, and its tooltip is reset.
            if (tsItem1 != tsItem2)
            {
                tTS.InvokeMember("InvalidateToolTip", BindingFlags.InvokeMethod | BindingFlags.NonPublic | BindingFlags.Instance, null, this, null);

                ToolStripItem newItem = tsItem1 is ToolStripControlHost ? null : tsItem1 as ToolStripItem;
                tTS.InvokeMember("lastMouseOver", BindingFlags.SetField | BindingFlags.NonPublic | BindingFlags.Instance, null, this, new object[] { newItem });

                if (newItem != null)
                {
                    object m1 = Enum.Parse(tToolTip, "MouseEnter");

                    tTSItem.InvokeMember("OnMouseEnter", BindingFlags.InvokeMethod | BindingFlags.NonPublic | BindingFlags.Instance, null, tsItem1, new object[] { new EventArgs(), m1 });
                }

                if (!this.DesignMode)
                {
                    object tools1 = tTS.InvokeMember("toolTip", BindingFlags.GetProperty | BindingFlags.NonPublic | BindingFlags.Instance, null, this, null);
                    tools1.GetType().InvokeMember("RelayEvent", BindingFlags.Public | BindingFlags.InvokeMethod | BindingFlags.Instance, null, tools1, new object[] { newItem });
                }
            }

            if (tsItem1 != null)
            {
                object fcTTM = Enum.Parse(tTSHitTest, "MouseEnter");
                object fcTTH = Enum.Parse(tTSHitTest, "MouseHover");
                // TranslatePoint converts the strip's mouse position into the item's own
                // coordinates before OnMouseMove is forwarded.
                var point = (Point)tTSItem.InvokeMember("TranslatePoint", BindingFlags.InvokeMethod | BindingFlags.NonPublic | BindingFlags.Instance, null, tsItem1, new object[] { new Point(mea.X, mea.Y), fcTTM, fcTTH});

                MouseEventArgs a1 = new MouseEventArgs(mea.Button, mea.Clicks, point.X, point.Y, mea.Delta);

                tTSItem.InvokeMember("OnMouseMove", BindingFlags.InvokeMethod | BindingFlags.NonPublic | BindingFlags.Instance, null, tsItem1, new object[] { a1 });
            }
        }

        /// <summary>
        /// tTS is the runtime type's base type, which is ToolStrip only while the instance is
        /// exactly ToolStripAnchored.
        /// </summary>
        private void Init()
        {
            if (tTS == null)
            {
                tTS = this.GetType().BaseType;
                tTSItem = typeof(ToolStripItem);
                // Type.GetType looks up nested non-public types by assembly-qualified name. It
                // returns null when a name is absent, and Enum.Parse then throws.
                tToolTip = Type.GetType("System.Windows.Forms.MouseHoverTimer+ToolTipNativeWindow+ToolTipNativeWindowMouseState, " + tTS.Assembly.FullName);
                tTSHitTest = Type.GetType("System.Windows.Forms.ToolStrip+ToolStripHitTestInfo, " + tTS.Assembly.FullName);
            }
        }
    }
}
