/*
 * Lets the user pick a '/'-separated path from a tree that is filled lazily: LoadChildren is
 * raised with a parent path (empty for the roots), and returned entries ending with the Loading
 * marker become folders whose children are loaded on first expand. Typing in the search box swaps
 * the tree for a flat list of already loaded paths that contain the text. Every selection change
 * runs OnUpdateNode, which enables or disables Select, optionally by asking ValidateNode.
 * Double-clicks close the dialog only when isNodeValid agrees.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.DataWarehouse.Controls;

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// Generic dialog for choosing from hierarchy tree.
	/// </summary>
	internal sealed class TreeSelectionDlg : BaseForm
	{
		/// <summary>
		/// Parent is the path whose children are wanted; the handler sets Values to the child
		/// paths, and null or an empty array adds no nodes.
		/// </summary>
		public sealed class NodeChildrenEventArgs : EventArgs
		{
			private string parent;
			private string[] values;

			public NodeChildrenEventArgs(string p)
			{
				this.parent = p;
			}

			public string Parent
			{
				get { return this.parent; }
				set { this.parent = value; }
			}

			public string[] Values
			{
				get { return this.values; }
				set { this.values = value; }
			}
		}
		public delegate void NodeChildrenHandler(object sender, NodeChildrenEventArgs e);

		/// <summary>
		/// A handler that leaves IsValid null gives no verdict, which OnUpdateNode treats as valid.
		/// </summary>
		public sealed class NodeValidEventArgs : EventArgs
		{
			private string value;
			private bool? isValid;

			public NodeValidEventArgs(string p)
			{
				this.value = p;
			}

			public string Value
			{
				get { return this.value; }
				set { this.value = value; }
			}

			public bool? IsValid
			{
				get { return this.isValid; }
				set { this.isValid = value; }
			}
		}
		public delegate void NodeValidHandler(object sender, NodeValidEventArgs e);

		private NodeChildrenHandler nodeChildrenHandler;
		private NodeValidHandler nodeValidHandler;
		private string nodeToSelect;
		/// <summary>
		/// True only while the last ValidateNode handler set IsValid; isNodeValid then reuses the
		/// Select button state instead of its own rules.
		/// </summary>
		private bool isValidateLogic;

		private IContainer components;
		private System.Windows.Forms.Button buttonSelect;
		private System.Windows.Forms.Button buttonCancel;
		private System.Windows.Forms.TreeView treeView;
		private System.Windows.Forms.ImageList imageList;
		private System.Windows.Forms.Label labelSystem;
		private System.Windows.Forms.TextBox textBoxSearch;
		private WelreRio.SqlServer.SSIS.AlwaysSelectListView myListView;
		private System.Windows.Forms.ColumnHeader columnHeader1;

		/// <summary>Creates new instance of tree selection dialog</summary>
		public TreeSelectionDlg(string title, string header, string nodeToSelect)
			: base(Properties.Resources.TreeSelection, Res.Common.TreeSelectionBanner, OnLoadHandling.None)
		{
			InitializeComponent();

			this.ShowIcon = false;

			if (!string.IsNullOrWhiteSpace(title))
			{
				this.Text = title;
			}

			if (!string.IsNullOrWhiteSpace(header))
			{
				this.DescriptionHeader = header;
			}

			this.nodeToSelect = nodeToSelect;

			this.treeView.BeforeExpand += new TreeViewCancelEventHandler(TreeView_BeforeExpand);
			this.treeView.NodeMouseDoubleClick += new TreeNodeMouseClickEventHandler(TreeView_NodeMouseDoubleClick);
			this.treeView.AfterSelect += new TreeViewEventHandler(TreeView_AfterSelect);

			this.myListView.DoubleClick += new EventHandler(ListView_DoubleClick);
			this.myListView.ItemSelectionChanged += new ListViewItemSelectionChangedEventHandler(ListView_ItemSelectionChanged);
			this.textBoxSearch.TextChanged += new EventHandler(TextBoxSearch_TextChanged);
		}

		/// <summary>LoadChildren event</summary>
		public event NodeChildrenHandler LoadChildren
		{
			// Explicit accessors keep the combined delegate in a field, so GetChildren can test
			// for subscribers and invoke it directly.
			add { this.nodeChildrenHandler = (NodeChildrenHandler)Delegate.Combine(this.nodeChildrenHandler, value); }
			remove { this.nodeChildrenHandler = (NodeChildrenHandler)Delegate.Remove(this.nodeChildrenHandler, value); }
		}

		/// <summary>ValidateNode event</summary>
		public event NodeValidHandler ValidateNode
		{
			add { this.nodeValidHandler = (NodeValidHandler)Delegate.Combine(this.nodeValidHandler, value); }
			remove { this.nodeValidHandler = (NodeValidHandler)Delegate.Remove(this.nodeValidHandler, value); }
		}

		/// <summary>Selected path</summary>
		public string SelectedPath
		{
			// An empty search box means the tree is showing, so the selected node's Name, which
			// holds the full path, is returned; otherwise the first selected list item is used.
			// Returns an empty string when nothing is selected.
			get
			{
				if (string.IsNullOrEmpty(textBoxSearch.Text))
				{
					if (treeView.SelectedNode != null)
					{
						return treeView.SelectedNode.Name;
					}
				}
				else
				{
					if (myListView.SelectedItems.Count > 0)
					{
						return myListView.SelectedItems[0].Text;
					}
				}

				return string.Empty;
			}
		}

		/// <summary>On form load</summary>
		protected override void OnLoad(EventArgs a)
		{
			base.OnLoad(a);

			using (new WaitCursor())
			{
				// Roots are requested with an empty parent path; with no roots the method returns
				// before focusing the tree.
				GetChildren(treeView.Nodes, string.Empty);

				if (treeView.Nodes.Count == 0)
				{
					return;
				}

				treeView.SelectedNode = treeView.Nodes[0];

				if (!string.IsNullOrEmpty(this.nodeToSelect))
				{
					TreeNodeCollection nodes = treeView.Nodes;
					// Each segment is matched against node Text at one level; expanding fires
					// TreeView_BeforeExpand, which loads real children before the next level is
					// searched. For 'a/b', root 'a' is selected and expanded, then its child 'b'
					// is selected. An unmatched segment stops the walk at the deepest match, and
					// the last segment is never expanded.
					string[] path = this.nodeToSelect.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);

					for (int i = 0; i < path.Length; ++i)
					{
						string name = path[i];
						TreeNode node = null;
						foreach (TreeNode nd in nodes)
						{
							if (nd.Text == name)
							{
								node = nd;
								break;
							}
						}

						if (node == null)
						{
							break;
						}

						treeView.SelectedNode = node;

						if (node.Nodes.Count > 0 && i < path.Length - 1)
						{
							node.Expand();

							nodes = node.Nodes;
						}
					}
				}
			}

			this.ActiveControl = treeView;
		}

		/// <summary>Fills tree nodes with children</summary>
		private void GetChildren(TreeNodeCollection n, string p)
		{
			if (nodeChildrenHandler == null)
			{
				return;
			}

			NodeChildrenEventArgs e = new NodeChildrenEventArgs(p);
			nodeChildrenHandler(this, e);
			if (e.Values != null && e.Values.Length > 0)
			{
				treeView.BeginUpdate();
				n.AddRange(BuildNodes(e.Values));
				treeView.EndUpdate();
			}
		}

		/// <summary>Builds an array of nodes from given paths</summary>
		private TreeNode[] BuildNodes(string[] c)
		{
			System.Collections.ArrayList nodes = new System.Collections.ArrayList();

			foreach (string nsp in c)
			{
				string text = nsp;

				// Text is the last '/' segment, except for an entry equal to the marker; Name
				// keeps the full string, so selections and searches yield paths.
				if (nsp != Consts.Loading)
				{
					string[] names = nsp.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);
					text = names[names.Length - 1];
				}

				// Folder entries get image 1 and a placeholder child, so an expand button shows
				// before anything is loaded.
				bool isFolder = nsp.EndsWith(Consts.Loading);
				int imgIdx = isFolder ? 1 : 0;

				TreeNode node = new TreeNode()
				{
					Text = text,
					Name = nsp,
					ImageIndex = imgIdx,
					SelectedImageIndex = imgIdx
				};

				if (isFolder)
				{
					node.Nodes.Add(new TreeNode(Consts.Loading));
				}

				nodes.Add(node);
			}

			return (TreeNode[])nodes.ToArray(typeof(System.Windows.Forms.TreeNode));
		}

		private void TreeView_BeforeExpand(object sender, TreeViewCancelEventArgs e)
		{
			// Only the placeholder, with the marker as Text and an empty Name, triggers a load.
			// Children are appended after it, the placeholder is then removed from index 0 and
			// never returns, so each folder loads once. A folder with no children shows '<None>'
			// instead.
			if (e.Node.Nodes.Count == 1 && e.Node.Nodes[0].Text == Consts.Loading && e.Node.Nodes[0].Name == string.Empty)
			{
				using (new WaitCursor())
				{
					GetChildren(e.Node.Nodes, e.Node.Name);
					e.Node.Nodes.RemoveAt(0);

					if (e.Node.Nodes.Count == 0)
					{
						e.Node.Nodes.Add(new TreeNode(Consts.None));
					}
				}
			}
		}

		private void TreeView_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
		{
			// Accepts the tree's selected node; folder paths are refused unless a ValidateNode
			// verdict is in force.
			if (isNodeValid(treeView.SelectedNode.Name, false))
			{
				DialogResult = DialogResult.OK;
				Close();
			}
		}

		private void TreeView_AfterSelect(object sender, TreeViewEventArgs e)
		{
			// Placeholder and '<None>' nodes have an empty Name, which disables Select.
			OnUpdateNode(e.Node.Name);
		}

		private void ListView_DoubleClick(object sender, EventArgs e)
		{
			if (myListView.SelectedItems.Count > 0 && isNodeValid(myListView.SelectedItems[0].Text, true))
			{
				DialogResult = DialogResult.OK;
				Close();
			}
		}

		private void ListView_ItemSelectionChanged(object sender, ListViewItemSelectionChangedEventArgs e)
		{
			OnUpdateNode(myListView.SelectedItems.Count > 0 ? myListView.SelectedItems[0].Text : string.Empty);
		}

		private void TextBoxSearch_TextChanged(object sender, EventArgs e)
		{
			if (string.IsNullOrEmpty(textBoxSearch.Text))
			{
				treeView.Visible = true;
				myListView.Visible = false;
				OnUpdateNode(this.SelectedPath);
				return;
			}

			treeView.Visible = false;
			myListView.Visible = true;
			myListView.Items.Clear();

			// Matching is case-insensitive because both sides are lower-cased. Only nodes already
			// loaded into the tree are searched.
			SearchNodes(textBoxSearch.Text.ToLower(), treeView.Nodes);

			if (myListView.Items.Count > 0)
			{
				// Selecting the first match raises ItemSelectionChanged, which updates Select;
				// with no matches Select is disabled directly.
				myListView.Items[0].Selected = true;
				myListView.Items[0].Focused = true;
			}
			else
			{
				OnUpdateNode(string.Empty);
			}
		}

		/// <summary>Lists all nodes whose path contains the search text</summary>
		private void SearchNodes(string v, TreeNodeCollection n)
		{
			// Matches at this level are listed before recursing into each node's children.
			// Placeholder and '<None>' nodes have an empty Name, which never contains non-empty
			// search text.
			foreach (TreeNode node in n)
			{
				if (node.Name.ToLower().Contains(v))
				{
					myListView.Items.Add(node.Name);
				}
			}

			foreach (TreeNode node in n)
			{
				SearchNodes(v, node.Nodes);
			}
		}

		private void OnUpdateNode(string path)
		{
			// Without a ValidateNode handler, any non-empty path enables Select. With a handler,
			// an empty path disables Select without raising the event; otherwise the handler's
			// IsValid decides, and null leaves Select enabled. The event receives SelectedPath,
			// read from whichever control is visible.
			bool isValid = false;
			this.isValidateLogic = false;

			if (nodeValidHandler == null)
			{
				isValid = !string.IsNullOrEmpty(path);
			}
			else
			{
				if (!string.IsNullOrEmpty(path))
				{
					NodeValidEventArgs e = new NodeValidEventArgs(this.SelectedPath);
					nodeValidHandler(this, e);
					isValidateLogic = e.IsValid != null;

					isValid = isValidateLogic ? e.IsValid.Value : true;
				}
			}

			buttonSelect.Enabled = isValid;
		}

		/// <summary>
		/// When the last ValidateNode call gave a verdict, the current Select button state decides.
		/// Otherwise a non-empty path is required; tree double-clicks (eqZ false) also refuse paths
		/// ending with the marker, while list double-clicks (eqZ true) accept any path.
		/// </summary>
		private bool isNodeValid(string path, bool eqZ)
		{
			if (isValidateLogic)
			{
				if (string.IsNullOrEmpty(path))
				{
					return false;
				}

				return buttonSelect.Enabled;
			}
			else
			{
				if (string.IsNullOrEmpty(path))
				{
					return false;
				}

				return eqZ ? true : !path.EndsWith(Consts.Loading);
			}
		}

		/// <summary>
		/// Loading both tags folder entries from LoadChildren and labels the placeholder child;
		/// None labels an expanded folder that has no children.
		/// </summary>
		private static class Consts
		{
			public const string Loading = "<Loading ...>";
			public const string None = "<None>";
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TreeSelectionDlg));
			this.buttonSelect = new System.Windows.Forms.Button();
			this.buttonCancel = new System.Windows.Forms.Button();
			this.treeView = new System.Windows.Forms.TreeView();
			this.imageList = new System.Windows.Forms.ImageList(this.components);
			this.labelSystem = new System.Windows.Forms.Label();
			this.textBoxSearch = new System.Windows.Forms.TextBox();
			this.myListView = new WelreRio.SqlServer.SSIS.AlwaysSelectListView();
			this.columnHeader1 = ((System.Windows.Forms.ColumnHeader)(new System.Windows.Forms.ColumnHeader()));
			this.SuspendLayout();
			// 
			// buttonSelect
			// 
			this.buttonSelect.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonSelect.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.buttonSelect.Location = new System.Drawing.Point(316, 426);
			this.buttonSelect.Name = "buttonSelect";
			this.buttonSelect.Size = new System.Drawing.Size(75, 23);
			this.buttonSelect.TabIndex = 4;
			this.buttonSelect.Text = "&Select";
			this.buttonSelect.UseVisualStyleBackColor = true;
			// 
			// buttonCancel
			// 
			this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.buttonCancel.Location = new System.Drawing.Point(397, 426);
			this.buttonCancel.Name = "buttonCancel";
			this.buttonCancel.Size = new System.Drawing.Size(75, 23);
			this.buttonCancel.TabIndex = 5;
			this.buttonCancel.Text = "Cancel";
			this.buttonCancel.UseVisualStyleBackColor = true;
			// 
			// treeView
			// 
			this.treeView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.treeView.HideSelection = false;
			this.treeView.ImageIndex = 0;
			this.treeView.ImageList = this.imageList;
			this.treeView.Location = new System.Drawing.Point(13, 38);
			this.treeView.Name = "treeView";
			this.treeView.SelectedImageIndex = 0;
			this.treeView.Size = new System.Drawing.Size(459, 382);
			this.treeView.TabIndex = 5;
			// 
			// imageList
			// 
			this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
			this.imageList.TransparentColor = System.Drawing.Color.Transparent;
			this.imageList.Images.SetKeyName(0, "file.gif");
			this.imageList.Images.SetKeyName(1, "folder.gif");
			// 
			// labelSystem
			// 
			this.labelSystem.AutoSize = true;
			this.labelSystem.Location = new System.Drawing.Point(10, 15);
			this.labelSystem.Name = "labelSystem";
			this.labelSystem.Size = new System.Drawing.Size(32, 13);
			this.labelSystem.TabIndex = 6;
			this.labelSystem.Text = "Search";
			// 
			// textBoxSearch
			// 
			this.textBoxSearch.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.textBoxSearch.Location = new System.Drawing.Point(51, 12);
			this.textBoxSearch.Name = "textBoxSearch";
			this.textBoxSearch.Size = new System.Drawing.Size(421, 20);
			this.textBoxSearch.TabIndex = 1;
			// 
			// myListView
			// 
			this.myListView.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.myListView.Columns.AddRange(new System.Windows.Forms.ColumnHeader[] {
            this.columnHeader1});
			this.myListView.HideSelection = false;
			this.myListView.Location = new System.Drawing.Point(13, 38);
			this.myListView.Name = "myListView";
			this.myListView.Size = new System.Drawing.Size(459, 382);
			this.myListView.TabIndex = 3;
			this.myListView.UseCompatibleStateImageBehavior = false;
			this.myListView.View = System.Windows.Forms.View.List;
			this.myListView.Visible = false;
			// 
			// columnHeader1
			// 
			this.columnHeader1.Text = "Column";
			this.columnHeader1.Width = -1;
			// 
			// TreeSelectionDlg
			// 
			this.AcceptButton = this.buttonSelect;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.buttonCancel;
			this.ClientSize = new System.Drawing.Size(484, 461);
			this.Controls.Add(this.myListView);
			this.Controls.Add(this.textBoxSearch);
			this.Controls.Add(this.labelSystem);
			this.Controls.Add(this.treeView);
			this.Controls.Add(this.buttonCancel);
			this.Controls.Add(this.buttonSelect);
			this.MinimizeBox = false;
			this.MinimumSize = new System.Drawing.Size(300, 300);
			this.Name = "TreeSelectionDlg";
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.Text = "Custom UI";
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
