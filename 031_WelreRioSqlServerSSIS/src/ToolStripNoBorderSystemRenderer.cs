/*
 * A system-style toolstrip renderer whose border override draws nothing, so strips using it have
 * no outline.
 */
using System.Windows.Forms;
using System.Drawing.Drawing2D;

namespace WelreRio.SqlServer.SSIS
{
    public class ToolStripNoBorderSystemRenderer : ToolStripSystemRenderer
    {
        public ToolStripNoBorderSystemRenderer() : base() { }

        protected override void OnRenderToolStripBorder(ToolStripRenderEventArgs e)
        {
            // do nothing			
        }
    }
}
