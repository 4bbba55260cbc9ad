/*
 * Shows a modal picker over a slash-separated path hierarchy whose entries come from the
 * LoadChildren event, loading each level only when a node is first expanded. Each node's Name
 * holds the full path string from the handler and its Text holds the last segment; a value ending
 * in the None marker is a container that gets the folder image and a Loading placeholder child.
 * Typing in the search box swaps the tree for a flat list of matching paths, and SelectedPath
 * reads whichever view is visible. Every selection change runs EnableSelect, which may ask
 * ValidateNode and records whether that handler decided, so the double-click handlers can defer to
 * the Select button's state.
 */
using System;
using System.Linq;
using Microsoft.DataWarehouse.Controls;
using SD = System.Drawing;
using System.Windows.Forms;

namespace WelreRio.SqlServer.SSIS
{
    internal sealed class TreeSelectionDlg
        : BaseForm
    {
        #region Fields

        /// <summary>
        /// Initial path to reveal; OnLoad walks its slash-separated segments after the first level
        /// has been loaded.
        /// </summary>
        private string selectedPath;
        /// <summary>
        /// True when the last EnableSelect got a non-null answer from ValidateNode;
        /// SelectedPathIsOk then trusts the Select button's enabled state instead of its own
        /// container check.
        /// </summary>
        private bool isValidated;

        private System.ComponentModel.IContainer components;
        private Button selectBtn;
        private Button cancelBtn;
        private TreeView treeView;
        private ImageList imageList;
        private Label findLabel;
        private TextBox searchBox;
        private AlwaysSelectListView searchView;
        private ColumnHeader pathColumn;

        #endregion Fields

        #region Constructors (1)

        public TreeSelectionDlg
            (
            string title,
            string banner,
            string selectedPath
            )
            : base(Properties.Resources.TreeSelection, Res.Common.TreeSelectionBanner, OnLoadHandling.None)
        {
            InitializeComponent();
            ShowIcon = false;

            if (!string.IsNullOrWhiteSpace(title))
                Text = title;
            if (!string.IsNullOrWhiteSpace(banner))
                DescriptionHeader = banner;

            this.selectedPath = selectedPath;

            // Lazy loading: a node whose only child is the unnamed Loading placeholder has never
            // been expanded, so its children are fetched now. After loading, the placeholder is
            // gone and later expansions skip this block; an empty result leaves a None child,
            // whose empty Name keeps Select disabled.
            this.treeView.BeforeExpand += delegate(object sender, TreeViewCancelEventArgs e)
            {
                if (e.Node.Nodes.Count == 1 && e.Node.Nodes[0].Text == Consts.Loading && e.Node.Nodes[0].Name == string.Empty)
                {
                    using (new WaitCursor())
                    {
                        CreateNodes(e.Node.Nodes, e.Node.Name);

                        // AddRange appended the new nodes after the placeholder, so index 0 is
                        // still the placeholder.
                        e.Node.Nodes.RemoveAt(0);

                        if (e.Node.Nodes.Count == 0)
                        {
                            e.Node.Nodes.Add(new TreeNode(Consts.None));
                        }
                    }
                }
            };

            this.treeView.NodeMouseDoubleClick += delegate(object sender, TreeNodeMouseClickEventArgs e)
            {
                // Passing false rejects container paths here, so double-clicking a container does
                // not close the dialog.
                if (SelectedPathIsOk(this.treeView.SelectedNode.Name, false))
                {
                    DialogResult = DialogResult.OK;
                    Close();
                }
            };

            this.treeView.AfterSelect += delegate(object sender, TreeViewEventArgs e)
            {
                EnableSelect(e.Node.Name);
            };

            this.searchView.DoubleClick += delegate
            {
                // Search results accept containers (true), since they cannot be expanded from the
                // list.
                if (this.searchView.SelectedItems.Count > 0
                    && SelectedPathIsOk(this.searchView.SelectedItems[0].Text, true))
                {
                    DialogResult = DialogResult.OK;
                    Close();
                }
            };

            this.searchView.ItemSelectionChanged += delegate(object sender, ListViewItemSelectionChangedEventArgs e)
            {
                EnableSelect(this.searchView.SelectedItems.Count > 0 ? this.searchView.SelectedItems[0].Text : string.Empty);
            };

            // An empty box restores the tree; any text hides the tree and rebuilds the result list
            // from it, selecting the first hit so Enter can pick it.
            this.searchBox.TextChanged += delegate
            {
                // nothing for empty string
                if (string.IsNullOrEmpty(this.searchBox.Text))
                {
                    this.treeView.Visible = true;
                    this.searchView.Visible = false;
                }
                else
                {
                    this.treeView.Visible = false;
                    this.searchView.Visible = true;

                    // seach and fill result
                    this.searchView.Items.Clear();
                    // Matching ignores case because both the query and each node Name are
                    // lowercased, e.g. the query "Ab" matches the Name "x/ABc".
                    Search(this.searchBox.Text.ToLower(), this.treeView.Nodes);
                    if (this.searchView.Items.Count > 0)
                    {
                        this.searchView.Items[0].Selected = true;
                        this.searchView.Items[0].Focused = true;
                    }
                }

                // The visible view may have just changed, so the button is re-evaluated for
                // whatever SelectedPath now returns.
                EnableSelect(this.SelectedPath);
            };
        }
        #endregion Constructors

        #region Events (2)
        public delegate void NodeChildrenHandler(object sender, NodeChildrenEventArgs children);

        /// <summary>
        /// Filled by a LoadChildren handler: Parent is the Name of the node being expanded (empty
        /// for the root level), and Values receives full path strings, whose last slash segment
        /// becomes each node's text.
        /// </summary>
        public sealed class NodeChildrenEventArgs
            : EventArgs
        {
            string parent;
            string[] values;

            public NodeChildrenEventArgs(string parent)
            {
                this.parent = parent;
            }

            public string Parent { get { return parent; } set { parent = value; } }
            public string[] Values { get { return values; } set { values = value; } }
        }

        public event NodeChildrenHandler LoadChildren;

        public delegate void NodeValidHandler(object sender, NodeValidEventArgs valid);

        /// <summary>
        /// A ValidateNode handler sets IsValid; leaving it null means no decision, which leaves
        /// Select enabled for a non-empty path.
        /// </summary>
        public sealed class NodeValidEventArgs
            : EventArgs
        {
            string value;
            bool? isValid;

            public NodeValidEventArgs(string value)
            {
                this.value = value;
            }

            public string Value { get { return value; } set { this.value = value; } }
            public bool? IsValid { get { return isValid; } set { isValid = value; } }
        }

        public event NodeValidHandler ValidateNode;
        #endregion Events

        #region Implementation (6)


        /// <summary>
        /// Selected path
        /// </summary>
        public string SelectedPath
        {
            // Reads from the tree when the search box is empty and from the first selected search
            // result otherwise; returns an empty string when the visible view has no selection.
            get
            {
                if (string.IsNullOrEmpty(this.searchBox.Text))
                {
                    if (this.treeView.SelectedNode != null)
                        return this.treeView.SelectedNode.Name;
                }
                else if (this.searchView.SelectedItems.Count > 0)
                    return this.searchView.SelectedItems[0].Text;
                
                return string.Empty;
            }
        }

        /// <summary>
        /// Load nodes on show
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // load nodes
            using (new WaitCursor())
            {
                // The root level is requested with an empty parent; if it yields no nodes, OnLoad
                // returns before anything is selected or focused.
                CreateNodes(this.treeView.Nodes, string.Empty);
                if (this.treeView.Nodes.Count == 0)
                    return;

                // select first node
                this.treeView.SelectedNode = this.treeView.Nodes[0];

                // select matching node
                if (!string.IsNullOrEmpty(selectedPath))
                {
                    TreeNodeCollection nodes = this.treeView.Nodes;
                    // Segments are matched against node Text level by level. For "A/B/C" it
                    // selects A, expands it (which loads its children through BeforeExpand), then
                    // looks for B among them, and so on; the last segment is selected but not
                    // expanded, and the first unmatched segment stops the walk, leaving the
                    // deepest match selected.
                    string[] names = selectedPath.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries);


                    for (int i = 0; i < names.Length; ++i)
                    {
                        string name = names[i];
                        TreeNode node = null;
                        foreach (TreeNode n in nodes)
                        {
                            if (n.Text == name)
                            {
                                node = n;
                                break;
                            }
                        }
                        if (node != null)
                        {
                            this.treeView.SelectedNode = node;
                            if (node.Nodes.Count > 0
                                && i < names.Length - 1)
                            {
                                node.Expand();
                                nodes = node.Nodes;
                            }
                        }
                        else
                            break;
                    }
                }
            }
            ActiveControl = this.treeView;
        }

        /// <summary>
        /// Load nodes
        /// </summary>
        private void CreateNodes(TreeNodeCollection nodes, string parent)
        {
            // Without a LoadChildren subscriber, no nodes are ever created.
            if (LoadChildren == null)
                return;
            NodeChildrenEventArgs children = new NodeChildrenEventArgs(parent);
            LoadChildren(this, children);
            if (children.Values == null || children.Values.Length == 0)
                return;

            // Repainting is suspended while the batch is added.
            this.treeView.BeginUpdate();
            nodes.AddRange(CreateNodes(children.Values));
            this.treeView.EndUpdate();
        }

        private TreeNode[] CreateNodes(string[] values)
        {
            System.Collections.ArrayList nodes = new System.Collections.ArrayList();
            foreach (string v in values)
            {
                // node display text
                string text = v;
                // The None marker itself keeps its text; any other value shows only its last slash
                // segment, e.g. "A/B/C" shows "C".
                if (v != Consts.None)
                    text = v.Split(new char[] { '/' }, StringSplitOptions.RemoveEmptyEntries).Last();

                // selected image
                bool hasParent = v.EndsWith(Consts.None);
                int imageIndex = hasParent ? 1 : 0;

                // add node
                TreeNode node = new TreeNode
                {
                    Text = text,
                    Name = v,
                    ImageIndex = imageIndex,
                    SelectedImageIndex = imageIndex
                };
                if (hasParent)
                {
                    node.Nodes.Add(new TreeNode(Consts.Loading));
                }
                nodes.Add(node);

            }
            return (TreeNode[])nodes.ToArray(typeof(TreeNode));
        }

        private void EnableSelect(string selectedPath)
        {
            bool enabled = false;
            isValidated = false;

            // Without a validator, any non-empty path enables Select. With one, a null IsValid
            // leaves Select enabled and isValidated false, while true or false decides the button
            // directly.
            if (ValidateNode == null)
                enabled = !string.IsNullOrEmpty(selectedPath);
            else if (!string.IsNullOrEmpty(selectedPath))
            {
                NodeValidEventArgs valid = new NodeValidEventArgs(this.SelectedPath);
                ValidateNode(this, valid);
                isValidated = valid.IsValid != null;
                enabled = !isValidated || valid.IsValid.Value;
            }

            this.selectBtn.Enabled = enabled;
        }

        private bool SelectedPathIsOk(string selectedPath, bool allowContainer)
        {
            // When the validator decided, the button state already holds its verdict; otherwise
            // containers (paths ending with the None marker) pass only when allowContainer is
            // true.
            if (isValidated)
                return !string.IsNullOrEmpty(selectedPath) && this.selectBtn.Enabled;
            return !string.IsNullOrEmpty(selectedPath) && (allowContainer || !selectedPath.EndsWith(Consts.None));
        }

        /// <summary>
        /// Search implementation
        /// </summary>
        void Search(string text, TreeNodeCollection nodes)
        {
            // go dfs
            foreach (TreeNode node in nodes)
            {
                // Only nodes already in the tree are visited, so levels that were never expanded
                // are not searched; placeholder nodes have empty Names and never match non-empty
                // text.
                if (node.Name.ToLower().Contains(text))
                    this.searchView.Items.Add(node.Name);
            }
            foreach (TreeNode node in nodes)
            {
                // A collection's matches are listed before any of their descendants.
                Search(text, node.Nodes);
            }
        }

        /// <summary>
        /// Release resources
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }
        #endregion Implementation

        #region Designer

        /// <summary>
        /// The tree and the search list occupy the same bounds and are swapped by visibility; image
        /// list entry 0 is the item icon and entry 1 the folder icon, matching the indexes
        /// CreateNodes assigns.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TreeSelectionDlg));
            this.selectBtn = new Button();
            this.cancelBtn = new Button();
            this.treeView = new TreeView();
            this.imageList = new ImageList(this.components);
            this.findLabel = new Label();
            this.searchBox = new TextBox();
            this.searchView = new AlwaysSelectListView();
            this.pathColumn = new ColumnHeader();
            this.SuspendLayout();
            // 
            // selectBtn
            // 
            this.selectBtn.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.selectBtn.DialogResult = DialogResult.OK;
            this.selectBtn.Location = new SD.Point(316, 426);
            this.selectBtn.Name = "selectBtn";
            this.selectBtn.Size = new SD.Size(75, 23);
            this.selectBtn.TabIndex = 4;
            this.selectBtn.Text = "Select";
            this.selectBtn.UseVisualStyleBackColor = true;
            // 
            // cancelBtn
            // 
            this.cancelBtn.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.cancelBtn.DialogResult = DialogResult.Cancel;
            this.cancelBtn.Location = new SD.Point(397, 426);
            this.cancelBtn.Name = "cancelBtn";
            this.cancelBtn.Size = new SD.Size(75, 23);
            this.cancelBtn.TabIndex = 5;
            this.cancelBtn.Text = "Cancel";
            this.cancelBtn.UseVisualStyleBackColor = true;
            // 
            // treeView
            // 
            this.treeView.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.treeView.HideSelection = false;
            this.treeView.ImageIndex = 0;
            this.treeView.ImageList = this.imageList;
            this.treeView.Location = new SD.Point(13, 38);
            this.treeView.Name = "treeView";
            this.treeView.SelectedImageIndex = 0;
            this.treeView.Size = new SD.Size(459, 382);
            this.treeView.TabIndex = 5;
            // 
            // imageList
            // 
            this.imageList.ImageStream = (ImageListStreamer)resources.GetObject("imageList.ImageStream");
            this.imageList.TransparentColor = SD.Color.Transparent;
            this.imageList.Images.SetKeyName(0, "item");
            this.imageList.Images.SetKeyName(1, "folder");
            // 
            // findLabel
            // 
            this.findLabel.AutoSize = true;
            this.findLabel.Location = new SD.Point(10, 15);
            this.findLabel.Name = "findLabel";
            this.findLabel.Size = new SD.Size(32, 13);
            this.findLabel.TabIndex = 6;
            this.findLabel.Text = "Find:";
            // 
            // searchBox
            // 
            this.searchBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            this.searchBox.Location = new SD.Point(51, 12);
            this.searchBox.Name = "searchBox";
            this.searchBox.Size = new SD.Size(421, 20);
            this.searchBox.TabIndex = 1;
            // 
            // searchView
            // 
            this.searchView.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.searchView.Columns.AddRange(new ColumnHeader[] { this.pathColumn });
            this.searchView.HideSelection = false;
            this.searchView.Location = new SD.Point(13, 38);
            this.searchView.Name = "searchView";
            this.searchView.Size = new SD.Size(459, 382);
            this.searchView.TabIndex = 3;
            this.searchView.UseCompatibleStateImageBehavior = false;
            this.searchView.View = View.List;
            this.searchView.Visible = false;
            // 
            // pathColumn
            // 
            this.pathColumn.Text = "Path";
            this.pathColumn.Width = -1;
            // 
            // TreeSelectionDlg
            // 
            this.AcceptButton = this.selectBtn;
            this.AutoScaleDimensions = new SD.SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.CancelButton = this.cancelBtn;
            this.ClientSize = new SD.Size(484, 461);
            this.Controls.Add(this.searchView);
            this.Controls.Add(this.searchBox);
            this.Controls.Add(this.findLabel);
            this.Controls.Add(this.treeView);
            this.Controls.Add(this.cancelBtn);
            this.Controls.Add(this.selectBtn);
            this.MinimizeBox = false;
            this.MinimumSize = new SD.Size(300, 300);
            this.Name = "TreeSelectionDlg";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.Text = "Tree Selection";
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion Designer

        #region Helpers (1)

        /// <summary>
        /// Loading marks the unexpanded placeholder child; None labels an empty level and, as a
        /// suffix, marks container values.
        /// </summary>
        private static class Consts
        {
            public const string Loading = "<Loading ...>";
            public const string None = "<None>";
        }

        #endregion Helpers
    }
}
