// Stand-in for the SSIS designer: the task editor frame (DTSBaseTaskUI) with its tree of views, and the base dialog form.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace Microsoft.DataTransformationServices.Controls
{
    /// <summary>A page of a task editor, shown in the editor's tree.</summary>
    public interface IDTSTaskUIView : IDisposable
    {
        void OnInitialize(IDTSTaskUIHost treeHost, TreeNode viewNode, object taskHost, object connections);
        void OnValidate(ref bool bViewIsValid, ref string reason);
        void OnCommit(object taskHost);
        void OnSelection();
        void OnLoseSelection(ref bool bCanLeaveView, ref string reason);
    }

    /// <summary>The tree that holds a task editor's views.</summary>
    public interface IDTSTaskUIHost
    {
        TreeNode AddView(string viewName, IDTSTaskUIView view, TreeNode parentNode);
        TreeNode AddView(string viewName, int imageIndex, IDTSTaskUIView view, TreeNode parentNode);
        IDTSTaskUIView GetView(TreeNode viewNode);
        void SelectView(IDTSTaskUIView view);
        void RemoveView(TreeNode viewNode);
        Control.ControlCollection Controls { get; }
    }

    /// <summary>Base of the dialogs the designer opens.</summary>
    public class DtsForm : Form
    {
        public DtsForm()
        {
            StartPosition = FormStartPosition.CenterParent;
        }

        /// <summary>Once shown (and after the handlers that place it), a dialog that lies outside the screen is centred on it.</summary>
        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            BeginInvoke(new MethodInvoker(KeepOnScreen));
        }

        void KeepOnScreen()
        {
            Rectangle area = Screen.FromPoint(Location).WorkingArea;
            if (!area.Contains(Bounds))
                Location = new Point(area.Left + Math.Max(0, (area.Width - Width) / 2), area.Top + Math.Max(0, (area.Height - Height) / 2));
        }

        /// <summary>Tells the user that the help topic of the dialog could not be shown.</summary>
        protected void ShowF1HelpError(Exception e)
        {
            MessageBox.Show(this, e.Message, Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
        }
    }

    /// <summary>The tree of views on the left and the selected view on the right.</summary>
    internal sealed class DTSTaskUIHostControl : UserControl, IDTSTaskUIHost
    {
        readonly TreeView _viewsTreeView;
        readonly Panel panel;
        readonly Dictionary<TreeNode, IDTSTaskUIView> views = new Dictionary<TreeNode, IDTSTaskUIView>();
        // the same views by node, under the name the script task editor reads
        readonly System.Collections.Hashtable _viewCache = new System.Collections.Hashtable();
        readonly object taskHost;
        readonly object connections;
        TreeNode current;
        bool selecting;

        internal DTSTaskUIHostControl(object taskHost, object connections)
        {
            this.taskHost = taskHost;
            this.connections = connections;
            _viewsTreeView = new TreeView { Name = "tvwTaskHost", Dock = DockStyle.Left, Width = 140, HideSelection = false };
            panel = new Panel { Name = "pnlTaskHost", Dock = DockStyle.Fill };
            Controls.Add(panel);
            Controls.Add(_viewsTreeView);
            _viewsTreeView.BeforeSelect += Tree_BeforeSelect;
            _viewsTreeView.AfterSelect += (s, e) => Show(e.Node);
        }

        /// <summary>The editors of different designer versions look the tree up under other names.</summary>
        protected override ControlCollection CreateControlsInstance() => new AliasedControls(this);

        sealed class AliasedControls : ControlCollection
        {
            public AliasedControls(Control owner) : base(owner) { }

            public override Control this[string key] =>
                base[key == "_treeView" || key == "baseTreeView" ? "tvwTaskHost" : key];
        }

        internal IEnumerable<KeyValuePair<TreeNode, IDTSTaskUIView>> Views => views;
        internal TreeView Tree => _viewsTreeView;

        public TreeNode AddView(string viewName, IDTSTaskUIView view, TreeNode parentNode) => AddView(viewName, -1, view, parentNode);

        public TreeNode AddView(string viewName, int imageIndex, IDTSTaskUIView view, TreeNode parentNode)
        {
            TreeNode node = new TreeNode(viewName) { Name = viewName };
            if (imageIndex >= 0)
                node.ImageIndex = node.SelectedImageIndex = imageIndex;
            (parentNode == null ? _viewsTreeView.Nodes : parentNode.Nodes).Add(node);
            views[node] = view;
            _viewCache[node] = view;
            view.OnInitialize(this, node, taskHost, connections);
            if (_viewsTreeView.SelectedNode == null)
                _viewsTreeView.SelectedNode = node;
            return node;
        }

        public IDTSTaskUIView GetView(TreeNode viewNode) => viewNode != null && views.TryGetValue(viewNode, out var v) ? v : null;

        public void SelectView(IDTSTaskUIView view)
        {
            foreach (var kv in views)
                if (kv.Value == view)
                    _viewsTreeView.SelectedNode = kv.Key;
        }

        public void RemoveView(TreeNode viewNode)
        {
            if (viewNode == null)
                return;
            views.Remove(viewNode);
            _viewCache.Remove(viewNode);
            viewNode.Remove();
        }

        void Tree_BeforeSelect(object sender, TreeViewCancelEventArgs e)
        {
            if (current == null || selecting || current == e.Node)
                return;
            bool canLeave = true;
            string reason = null;
            GetView(current)?.OnLoseSelection(ref canLeave, ref reason);
            if (!canLeave)
            {
                e.Cancel = true;
                (FindForm() as DTSBaseTaskUI)?.ShowMessage(reason);
            }
        }

        void Show(TreeNode node)
        {
            IDTSTaskUIView view = GetView(node);
            if (view == null)
                return;
            current = node;
            panel.Controls.Clear();
            if (view is Control c)
            {
                c.Dock = DockStyle.Fill;
                panel.Controls.Add(c);
            }
            view.OnSelection();
        }

        /// <summary>Validates every view; on failure selects it and returns the reason.</summary>
        internal bool ValidateAll(out string reason)
        {
            reason = null;
            foreach (var kv in views)
            {
                bool valid = true;
                string r = null;
                kv.Value.OnValidate(ref valid, ref r);
                if (!valid)
                {
                    reason = r;
                    selecting = true;
                    try { _viewsTreeView.SelectedNode = kv.Key; } finally { selecting = false; }
                    return false;
                }
            }
            return true;
        }

        internal void CommitAll()
        {
            foreach (var kv in views)
                kv.Value.OnCommit(taskHost);
        }
    }

    /// <summary>An empty panel whose children, by any tree name the editors use or as its first child, are the tree of views.</summary>
    internal sealed class TreeAlias : Panel
    {
        static readonly string[] treeNames = { "ssisUITreeView", "tvwSelectionTree", "tvTabList", "leftTreeView", "tvHost", "treeView", "m_TreeView", "headerSplit", "TreeViewEx", "panelTreeView", "tree" };
        readonly TreeView tree;

        internal TreeAlias(TreeView tree) { this.tree = tree; }

        protected override ControlCollection CreateControlsInstance() =>
            new AliasedControls(this, key => Array.IndexOf(treeNames, key) >= 0 ? tree : null, index => index == 0 ? tree : null);
    }

    /// <summary>An empty control whose child at one index is another control (for editors that count their way to the tree).</summary>
    internal sealed class IndexAlias : Control
    {
        readonly int index;
        readonly Control target;

        internal IndexAlias(int index, Control target) { this.index = index; this.target = target; }

        protected override ControlCollection CreateControlsInstance() => new AliasedControls(this, key => null, i => i == index ? target : null);
    }

    /// <summary>A control collection that answers names of another designer version with the control the stand-in holds.</summary>
    internal sealed class AliasedControls : Control.ControlCollection
    {
        readonly Func<string, Control> alias;
        readonly Func<int, Control> aliasAt;

        internal AliasedControls(Control owner, Func<string, Control> alias, Func<int, Control> aliasAt = null) : base(owner) { this.alias = alias; this.aliasAt = aliasAt; }

        public override Control this[string key] => alias(key) ?? base[key];

        public override Control this[int index] => index >= Count && aliasAt?.Invoke(index) is Control c ? c : base[index];
    }

    /// <summary>The frame of a task editor: header, tree of views, message area, OK / Cancel / Help.</summary>
    public class DTSBaseTaskUI : DtsForm
    {
        readonly DTSTaskUIHostControl host;
        readonly DtsDialogErrorControl messages;
        readonly TreeAlias splitContainer;
        readonly object taskHost;

        public DTSBaseTaskUI(string title, Icon icon, string description, object taskHost, object connections)
            : this(title, icon, description, taskHost, connections, false)
        {
        }

        public DTSBaseTaskUI(string title, Icon icon, string description, object taskHost, object connections, bool showDescription)
        {
            this.taskHost = taskHost;
            Text = title;
            if (icon != null)
                Icon = icon;
            ClientSize = new Size(640, 480);
            MinimizeBox = false;
            ShowInTaskbar = false;

            PictureBox image = new PictureBox { Name = "m_imageTaskImage", Location = new Point(16, 12), Size = new Size(32, 32), SizeMode = PictureBoxSizeMode.StretchImage };
            if (icon != null)
                image.Image = icon.ToBitmap();
            Label desc = new Label { Name = "m_labelTaskDesc", Text = description, Location = new Point(56, 12), Size = new Size(560, 40), Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right };

            host = new DTSTaskUIHostControl(taskHost, connections)
            {
                Name = "innerPanel",
                Location = new Point(16, 70),
                Size = new Size(608, 300),
                Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right
            };

            // the message area; editors of another designer version reach it as "dtsDialogErrorControl1"
            messages = new DtsDialogErrorControl { Name = "panelMessages", Location = new Point(16, 374), Size = new Size(608, 40), Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right };

            GroupBox grpBoxBottom = new GroupBox { Name = "grpBoxBottom", Location = new Point(16, 420), Size = new Size(608, 3), Anchor = AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right };
            Button ok = new Button { Name = "buttonOK", Text = "OK", Location = new Point(380, 440), Size = new Size(76, 23), Anchor = AnchorStyles.Bottom | AnchorStyles.Right };
            Button cancel = new Button { Name = "buttonCancel", Text = "Cancel", Location = new Point(464, 440), Size = new Size(76, 23), Anchor = AnchorStyles.Bottom | AnchorStyles.Right };
            Button help = new Button { Name = "m_buttonHelp", Text = "Help", Location = new Point(548, 440), Size = new Size(76, 23), Anchor = AnchorStyles.Bottom | AnchorStyles.Right };
            ok.Click += (s, e) => OnOK(s, e);
            cancel.Click += (s, e) => OnCancel(s, e);
            help.Click += (s, e) => OnHelpRequested(new HelpEventArgs(Point.Empty));
            AcceptButton = ok;
            CancelButton = cancel;

            // editors of another designer version reach the tree through "splitContainer" (or another frame name, see
            // CreateControlsInstance), as child 1, 0, 0 of the frame's control 0, or as the first child of its control 10
            // once the editors' own frame (BaseTaskUI) has moved the image and the description into its header and added
            // that header and its line (the two empty controls before it keep it there)
            splitContainer = new TreeAlias(host.Tree) { Name = "splitContainer", Visible = false };
            IndexAlias treeLabelContainer = new IndexAlias(0, splitContainer) { Visible = false };
            Controls.AddRange(new Control[] { new IndexAlias(1, treeLabelContainer) { Visible = false }, image, desc, host, messages, grpBoxBottom, ok, cancel, help,
                treeLabelContainer, new Control { Visible = false }, new Control { Visible = false }, splitContainer });
            if ((taskHost as Microsoft.SqlServer.Dts.Runtime.TaskHost)?.InnerObject is Microsoft.SqlServer.Dts.Tasks.ScriptTask.ScriptTask script)
                AddScriptFiles(script);
        }

        /// <summary>A script task's frame: the script project's files in a tree beside the views, and Save As (no script IDE here, so disabled).</summary>
        void AddScriptFiles(Microsoft.SqlServer.Dts.Tasks.ScriptTask.ScriptTask script)
        {
            TreeView files = new TreeView { Name = "treeViewScriptFiles", Dock = DockStyle.Left, Width = 150 };
            TreeNode project = files.Nodes.Add(script.ScriptProjectName);
            foreach (string name in script.ScriptStorage.ScriptFiles.Keys)
                project.Nodes.Add(name);
            project.Expand();
            Panel pane = new Panel { Name = "splitContainerScript", Bounds = host.Bounds, Anchor = host.Anchor };
            host.Dock = DockStyle.Fill;
            pane.Controls.AddRange(new Control[] { host, files });
            Controls.Add(pane);
            Controls.Add(new Button { Name = "buttonSaveAs", Text = "Save As...", Location = new Point(296, 440), Size = new Size(76, 23), Anchor = AnchorStyles.Bottom | AnchorStyles.Right, Enabled = false });
        }

        // the frame names under which editors of other designer versions find the control that holds the tree
        static readonly string[] treeHolderNames = { "tableLayoutHost", "TableLayoutPanel", "treeContainer", "treeViewPanel", "headerGroupBox", "DTSBaseTaskUI", "panelBase", "mainPanel", "general" };

        protected override Control.ControlCollection CreateControlsInstance() =>
            new AliasedControls(this, key => key == "dtsDialogErrorControl1" ? messages : Array.IndexOf(treeHolderNames, key) >= 0 ? splitContainer : null);

        /// <summary>The tree of views; also the control that holds them.</summary>
        public IDTSTaskUIHost DTSTaskUIHost => host;

        /// <summary>The task host being edited.</summary>
        protected object TaskHost => taskHost;

        internal void ShowMessage(string text) => messages.ErrorText = text;

        /// <summary>Validates every view, commits them to the task and closes with OK.</summary>
        protected virtual void OnOK(object sender, EventArgs e)
        {
            if (!host.ValidateAll(out string reason))
            {
                ShowMessage(reason);
                DialogResult = DialogResult.None;
                return;
            }
            host.CommitAll();
            DialogResult = DialogResult.OK;
            Close();
        }

        protected virtual void OnCancel(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
            Close();
        }
    }
}
