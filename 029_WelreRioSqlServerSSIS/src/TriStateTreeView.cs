/*
 * A tree view whose state images are three checkbox glyphs drawn at the system glyph size, indexed
 * so that a node's StateImageIndex equals its CheckedState value. Pressing Space on the selected
 * node or clicking its state image raises ChangeCheckBoxState with the node and its current state.
 * The control never changes the state itself; that is left to the subscriber.
 */
using System;
using System.Windows.Forms;
using SD = System.Drawing;
using SDT = System.Drawing.Text;
using SDD = System.Drawing.Drawing2D;
using STD = System.Threading;
using System.Drawing;

namespace WelreRio.SqlServer.SSIS
{
    public class TriStateTreeView
        : TreeView
    {
        #region Custom Types (3)
        /// <summary>
        /// Values double as StateImageList indexes: 0, 1 and 2 select the drawn glyphs, and -1, the
        /// index of a node with no state image, reads as Disabled.
        /// </summary>
        public enum CheckedState
            : int
        {
            Disabled = -1,
            Unchecked = 0,
            Checked = 1,
            Mixed = 2
        }

        /// <summary>
        /// class including our custom events
        /// </summary>
        public class CheckBoxStateArgs : EventArgs
        {
            private TreeNode _node = null;
            private CheckedState _checkBoxState = CheckedState.Unchecked;

            public TreeNode Node
            {
                get { return _node; }
                set { _node = value; }
            }

            public CheckedState CheckBoxState
            {
                get { return _checkBoxState; }
                set { _checkBoxState = value; }
            }
        }

        //event on which you can register
        public delegate void CheckBoxStateHandler(object sender,
                          TriStateTreeView.CheckBoxStateArgs checkBoxStateArgs);
        #endregion Custom Types

        #region Events (1)
        public event CheckBoxStateHandler ChangeCheckBoxState;
        #endregion Events

        #region Constructors (1)
        public TriStateTreeView()
        {
            this.StateImageList = new ImageList();
            // A scratch graphics supplies the DPI and the themed glyph size; at 96 DPI the size is
            // pinned to 16x16.
            Graphics graphics = Graphics.FromImage(new Bitmap(16, 16));
            Size dpiAwareGlyphSize = CheckBoxRenderer.GetGlyphSize(graphics, System.Windows.Forms.VisualStyles.CheckBoxState.CheckedNormal);
            if (Math.Abs(graphics.DpiX - 96f) < 0.001)
            {
                // Force to 16,16
                dpiAwareGlyphSize = new Size(16, 16);
            }

            // Glyphs are added in the order unchecked, checked, mixed, so their image indexes
            // match the enum values 0, 1 and 2; reordering them would show the wrong box for each
            // state.
            for (int i = 0; i < 3; i++)
            {
                Bitmap checkBoxBitmap = new System.Drawing.Bitmap(dpiAwareGlyphSize.Width, dpiAwareGlyphSize.Height);

                Graphics checkBoxGraphics = Graphics.FromImage(checkBoxBitmap);
                switch (i)
                {
                    case 0:
                        CheckBoxRenderer.DrawCheckBox(checkBoxGraphics, new Point(0, 0), System.Windows.Forms.VisualStyles.CheckBoxState.UncheckedNormal);
                        break;
                    case 1:
                        CheckBoxRenderer.DrawCheckBox(checkBoxGraphics, new Point(0, 0), System.Windows.Forms.VisualStyles.CheckBoxState.CheckedNormal);
                        break;
                    case 2:
                        CheckBoxRenderer.DrawCheckBox(checkBoxGraphics, new Point(0, 0), System.Windows.Forms.VisualStyles.CheckBoxState.MixedNormal);
                        break;
                }

                this.StateImageList.Images.Add(checkBoxBitmap);
            }
        }
        #endregion Constructors

        #region Implementation (4)


        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);

            if (e.KeyCode == Keys.Space && this.SelectedNode != null)
                CheckNode(this.SelectedNode);
        }

        protected override void OnNodeMouseClick(TreeNodeMouseClickEventArgs e)
        {
            base.OnNodeMouseClick(e);

            // checkboxes toggled only on state image
            TreeViewHitTestInfo info = HitTest(e.X, e.Y);
            // Only clicks that land on the state image act, so clicking a node's label just
            // selects it.
            if (info == null || info.Location != TreeViewHitTestLocations.StateImage)
                return;

            CheckNode(e.Node);
        }

        private void CheckNode(TreeNode node)
        {
            // nothing
            if (ChangeCheckBoxState == null)
                return;

            // Nodes never given a state image keep index -1 and are ignored as Disabled.
            CheckedState state = (CheckedState)node.StateImageIndex;

            // disabled node
            if (state == CheckedState.Disabled)
                return;

            // let app layer decide what to do
            CheckBoxStateArgs args = new CheckBoxStateArgs
            {
                Node = node,
                CheckBoxState = state
            };
            // The node's state is not changed here; any change has to come from the subscriber
            // setting StateImageIndex on the node.
            ChangeCheckBoxState(this, args);
        }
        #endregion Implementation
    }
}
