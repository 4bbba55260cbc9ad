/*
 * Draws unchecked, checked and mixed check boxes into the state image list at indexes 0, 1 and 2,
 * matching CheckedState, so a node's StateImageIndex is its check state. Pressing Space on the
 * selected node, or clicking a node's state image, raises ChangeCheckBoxState with that node and
 * its current state. The view never changes the image itself, so a handler must set
 * StateImageIndex to show a new state.
 */
using System;
using System.Windows.Forms;

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// Tree view with three-state check boxes.
	/// </summary>
	public class TriStateTreeView : TreeView
	{
		public enum CheckedState
		{
			/// <summary>
			/// -1 is the index that shows no state image; such nodes raise no event.
			/// </summary>
			Disabled = -1,
			Unchecked = 0,
			Checked = 1,
			Mixed = 2
		};

		public class CheckBoxStateArgs : EventArgs
		{
			TreeNode nd;
			CheckedState s;

			public CheckBoxStateArgs ()
			{
			}

			public TreeNode Node
			{
				get { return this.nd; }
				set { this.nd = value; }
			}

			public CheckedState CheckBoxState
			{
				get { return this.s; }
				set { this.s = value; }
			}
			
		}
		public delegate void CheckBoxStateHandler(object sender, CheckBoxStateArgs checkBoxStateArgs);

		private CheckBoxStateHandler cbsh;

		public event CheckBoxStateHandler ChangeCheckBoxState
		{
			add { this.cbsh = (CheckBoxStateHandler) Delegate.Combine(this.cbsh, value); }
			remove { this.cbsh = (CheckBoxStateHandler) Delegate.Remove(this.cbsh, value); }
		}

		public TriStateTreeView()
		{
			this.StateImageList = new ImageList();

			System.Drawing.Graphics g = System.Drawing.Graphics.FromImage(new System.Drawing.Bitmap(16, 16));

			// Glyph size comes from the check box renderer; at 96 DPI it is forced to 16x16.
			System.Drawing.Size sz = System.Windows.Forms.CheckBoxRenderer.GetGlyphSize(g, System.Windows.Forms.VisualStyles.CheckBoxState.CheckedNormal);

			if (Math.Abs(g.DpiX - 96.0f) < 0.001)
			{
				sz = new System.Drawing.Size(16, 16);
			}

			// Images are added in loop order, so image index 0, 1 and 2 equals the CheckedState
			// value it draws.
			for (int i = 0; i < 3; ++i)
			{
				System.Drawing.Bitmap b = new System.Drawing.Bitmap(sz.Width, sz.Height);
				System.Drawing.Graphics g1 = System.Drawing.Graphics.FromImage(b);
				
				switch (i)
				{
					case 0:
						System.Windows.Forms.CheckBoxRenderer.DrawCheckBox(g1, new System.Drawing.Point(0,0), System.Windows.Forms.VisualStyles.CheckBoxState.UncheckedNormal);
						break;
					case 1:
						System.Windows.Forms.CheckBoxRenderer.DrawCheckBox(g1, new System.Drawing.Point(0,0), System.Windows.Forms.VisualStyles.CheckBoxState.CheckedNormal);
						break;
					case 2:
						System.Windows.Forms.CheckBoxRenderer.DrawCheckBox(g1, new System.Drawing.Point(0,0), System.Windows.Forms.VisualStyles.CheckBoxState.MixedNormal);
						break;
				}

				this.StateImageList.Images.Add(b);
			}
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);

			// With no node selected, e.g. in an empty tree, Space does nothing.
			if (e.KeyCode == Keys.Space && this.SelectedNode != null)
			{
				OnUpdateCheckBoxState(this.SelectedNode);
			}
		}
		
		protected override void OnNodeMouseClick(TreeNodeMouseClickEventArgs e)
		{
			base.OnNodeMouseClick(e);

			// Only clicks that hit-test onto the state image count; clicks on the label or the
			// expander are ignored.
			TreeViewHitTestInfo info = this.HitTest(e.X, e.Y);

			if (info == null || info.Location != TreeViewHitTestLocations.StateImage)
			{
				return;
			}

			OnUpdateCheckBoxState(e.Node);
		}

		private void OnUpdateCheckBoxState(TreeNode node)
		{
			// With no subscribers nothing is read; StateImageIndex is cast straight to
			// CheckedState.
			if (cbsh != null)
			{
				CheckedState chs = (CheckedState)node.StateImageIndex;

				if (chs == CheckedState.Disabled)
				{
					return;
				}

				CheckBoxStateArgs s = new CheckBoxStateArgs();
				s.Node = node;

				s.CheckBoxState = chs;

				cbsh(this, s);
			}
		}
	}
}
