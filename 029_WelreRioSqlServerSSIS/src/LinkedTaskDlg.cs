/*
 * Modal picker that lists the tasks of an SSIS package as a tree and returns the
 * backslash-separated path of the task the user chooses. The caller sets Package, TaskType and
 * optionally SkipContent, ContentPath and CheckCandidate handlers, then shows the form. On Load,
 * FillTable walks the package's executables recursively into a flat list of paths, FillLookupTable
 * turns those paths into tree nodes, and any incoming ContentPath is reselected. Selecting a node
 * updates the read-only path box and enables OK only for nodes without the Sequence image. ClickOK
 * validates again and writes the node's FullPath back to ContentPath.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using Microsoft.SqlServer.Dts.Runtime.Design;
using System.Collections.Generic;
using Microsoft.SqlServer.Dts.Runtime;
using ManRes = Microsoft.DataWarehouse.Interfaces.Design.ManagerResources;
using Res = WelreRio.SqlServer.SSIS.Res;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary pguid="{BBE2214F-B74F-4e18-ABB2-54FB4137204B}">
    /// Description of LinkedTaskDlg.
    /// </summary>
    public class LinkedTaskDlg : Form
    {
        // Public members
        public Package Package;

        /// <summary>
        /// Used both ways: it names the task to preselect on load, and on OK it receives the
        /// FullPath of the chosen node. Segments are joined by a backslash, which is TreeView's
        /// default PathSeparator, so the value read on load and the value written on OK share one
        /// format.
        /// </summary>
        public string ContentPath;

        // Private members
        private CheckCandidateContentEventHandler m_CheckCandidateContentEventHandler;

        /// <summary>
        /// Selection node of the hosting editor, kept only to pass to the help call.
        /// </summary>
        private ISelectionNode m_OwnerForm;

        private System.Windows.Forms.Panel panelTitle;
        private System.Windows.Forms.Label labelSubTitle;
        private System.Windows.Forms.Label labelDividerLine;
        private System.Windows.Forms.Button buttonOK;
        private System.Windows.Forms.Button buttonCancel;
        /// <summary>
        /// Holds one node per path segment; OK and validation test each node's image index, not its
        /// position in the tree.
        /// </summary>
        private System.Windows.Forms.TreeView treeViewTasks;
        private System.Windows.Forms.ImageList imageLibrary;
        private System.ComponentModel.IContainer m_components;
        private System.Windows.Forms.TextBox textBoxPath;
        private System.Windows.Forms.Button buttonHelp;

        // Private methods
        internal LinkedTaskDlg(ISelectionNode OwnerForm)
        {
            m_OwnerForm = OwnerForm;

            InitializeComponent();
        }

        /// <summary pguid="{E3020259-68EC-4AE4-B78F-A0225B54831E}">
        /// Description of CheckCandidateContentEventHandler.
        /// </summary>
        public delegate bool CheckCandidateContentEventHandler(object candidateContent);

        /// <summary pguid="{9360A944-86B3-4EC7-8BAC-2B20C8C5671A}">
        /// Description of CheckCandidate.
        /// </summary>
        public event CheckCandidateContentEventHandler CheckCandidate
        {
            // Adds a handler without a lock: the combined delegate is stored only if the field
            // still holds the value that was read, otherwise the loop retries with the newer
            // value, so concurrent subscriptions are not lost.
            add
            {
                CheckCandidateContentEventHandler expected;
                CheckCandidateContentEventHandler current = m_CheckCandidateContentEventHandler;
                do
                {
                    expected = current;
                    current = System.Threading.Interlocked.CompareExchange(ref m_CheckCandidateContentEventHandler, (CheckCandidateContentEventHandler)Delegate.Combine(expected, value), expected);
                } while (current != expected);
            }
            // Same retry loop as add; removing a handler that was never added leaves the
            // invocation list unchanged.
            remove
            {
                CheckCandidateContentEventHandler expected;
                CheckCandidateContentEventHandler current = m_CheckCandidateContentEventHandler;
                do
                {
                    expected = current;
                    current = System.Threading.Interlocked.CompareExchange(ref m_CheckCandidateContentEventHandler, (CheckCandidateContentEventHandler)Delegate.Remove(expected, value), expected);
                } while (current != expected);
            }
        }

        /// <summary pguid="{079DE745-248B-4148-87F3-2C3D4CD18F6B}">
        /// Description of Dispose.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
        }

        // Visual Studio Windows Forms Designer support - avoid manual edit content of this method
        private void InitializeComponent()
        {
            m_components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LinkedTaskDlg));
            this.panelTitle = new System.Windows.Forms.Panel();
            this.labelSubTitle = new System.Windows.Forms.Label();
            this.labelDividerLine = new System.Windows.Forms.Label();
            this.buttonOK = new System.Windows.Forms.Button();
            this.buttonCancel = new System.Windows.Forms.Button();
            this.buttonHelp = new System.Windows.Forms.Button();
            this.treeViewTasks = new System.Windows.Forms.TreeView();
            this.imageLibrary = new System.Windows.Forms.ImageList(m_components);
            this.textBoxPath = new System.Windows.Forms.TextBox();
            this.panelTitle.SuspendLayout();
            this.SuspendLayout();
            // 
            // panelTitle
            // 
            this.panelTitle.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right));
            this.panelTitle.BackColor = Color.White;
            this.panelTitle.Controls.Add(this.labelSubTitle);
            this.panelTitle.Location = new Point(0, 0);
            this.panelTitle.Name = "panelTitle";
            this.panelTitle.Size = new Size(400, 53);
            this.panelTitle.TabIndex = 0;
            // 
            // labelSubTitle
            // 
            this.labelSubTitle.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right));
            this.labelSubTitle.Location = new Point(16, 12);
            this.labelSubTitle.Name = "labelSubTitle";
            this.labelSubTitle.Size = new Size(350, 48);
            this.labelSubTitle.TabIndex = 1;
            this.labelSubTitle.Text = "Sub Title";
            // 
            // labelDividerLine
            // 
            this.labelDividerLine.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right));
            this.labelDividerLine.BorderStyle = BorderStyle.Fixed3D;
            this.labelDividerLine.Location = new Point(-1, 54);
            this.labelDividerLine.Name = "labelDividerLine";
            this.labelDividerLine.Size = new Size(400, 1);
            this.labelDividerLine.TabIndex = 2;
            this.buttonOK.Anchor = ((System.Windows.Forms.AnchorStyles)(AnchorStyles.Bottom | AnchorStyles.Right));
            this.buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.buttonOK.Location = new Point(224, 286);
            this.buttonOK.Name = "buttonOK";
            this.buttonOK.Size = new Size(75, 23);
            this.buttonOK.TabIndex = 6;
            this.buttonOK.Text = "&OK";
            this.buttonOK.UseVisualStyleBackColor = true;
            this.buttonOK.Click += new System.EventHandler(this.ClickOK);
            // 
            // buttonCancel
            // 
            this.buttonCancel.Anchor = ((System.Windows.Forms.AnchorStyles)(AnchorStyles.Bottom | AnchorStyles.Right));
            this.buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.buttonCancel.Location = new Point(305, 286);
            this.buttonCancel.Name = "buttonCancel";
            this.buttonCancel.Size = new Size(75, 23);
            this.buttonCancel.TabIndex = 7;
            this.buttonCancel.Text = "Cancel";
            this.buttonCancel.UseVisualStyleBackColor = true;
            this.buttonCancel.Click += new System.EventHandler(this.ClickCancel);
            // 
            // buttonHelp
            // 
            this.buttonHelp.Anchor = ((System.Windows.Forms.AnchorStyles)(AnchorStyles.Bottom | AnchorStyles.Left));
            this.buttonHelp.Location = new Point(12, 286);
            this.buttonHelp.Name = "buttonHelp";
            this.buttonHelp.Size = new Size(75, 23);
            this.buttonHelp.TabIndex = 5;
            this.buttonHelp.Text = "&Help";
            this.buttonHelp.UseVisualStyleBackColor = true;
            this.buttonHelp.Click += new System.EventHandler(this.ClickHelp);
            // 
            // treeViewTasks
            // 
            this.treeViewTasks.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right)));
            this.treeViewTasks.HideSelection = false;
            this.treeViewTasks.ImageIndex = 0;
            this.treeViewTasks.ImageList = this.imageLibrary;
            this.treeViewTasks.Location = new Point(12, 90);
            this.treeViewTasks.Name = "treeViewTasks";
            this.treeViewTasks.SelectedImageIndex = 0;
            this.treeViewTasks.Size = new Size(368, 190);
            this.treeViewTasks.TabIndex = 4;
            this.treeViewTasks.AfterSelect += (sender, e) =>
            {
                this.buttonOK.Enabled = this.treeViewTasks.SelectedNode != null && this.treeViewTasks.SelectedNode.ImageIndex != (int)ImagesIndex.Sequence;
                if (this.treeViewTasks.SelectedNode != null)
                    this.textBoxPath.Text = this.treeViewTasks.SelectedNode.FullPath;
            };
            // 
            // imageLibrary
            // 
            this.imageLibrary.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageLibrary.ImageStream")));
            this.imageLibrary.TransparentColor = Color.Transparent;
            this.imageLibrary.Images.SetKeyName(0, "TreeFolder.ico");
            this.imageLibrary.Images.SetKeyName(1, "ExpressionTask.ico");
            // 
            // textBoxPath
            // 
            this.textBoxPath.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | AnchorStyles.Left) | AnchorStyles.Right));
            this.textBoxPath.Location = new Point(12, 63);
            this.textBoxPath.Name = "textBoxPath";
            this.textBoxPath.ReadOnly = true;
            this.textBoxPath.Size = new Size(368, 21);
            this.textBoxPath.TabIndex = 3;
            // 
            // LinkedConnectionDlg
            // 
            this.AcceptButton = this.buttonOK;
            this.CancelButton = this.buttonCancel;
            this.ClientSize = new System.Drawing.Size(392, 321);
            this.Controls.Add(this.textBoxPath);
            this.Controls.Add(this.treeViewTasks);
            this.Controls.Add(this.buttonHelp);
            this.Controls.Add(this.buttonCancel);
            this.Controls.Add(this.buttonOK);
            this.Controls.Add(this.labelDividerLine);
            this.Controls.Add(this.panelTitle);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F);
            this.MinimizeBox = false;
            this.MinimumSize = new Size(400, 300);
            this.Name = "LinkedConnectionDlg";
            this.ShowIcon = false;
            this.ShowInTaskbar = false;
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
            this.Text = "Select Task ...";
            this.Load += this.FormLoad;
            this.panelTitle.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        /// <summary>
        /// Runs on Load, so Package must already be set: FillLookupTable reads Package.Executables.
        /// </summary>
        private void FormLoad(object sender, EventArgs e)
        {
            treeViewTasks.Nodes.Clear();
            FillLookupTable();
            treeViewTasks.ExpandAll();

            // Show current selection if available.
            if (!string.IsNullOrEmpty(this.ContentPath))
            {
                // Walks the path one segment at a time from the root. For example, "Seq1\TaskA"
                // finds Seq1 among the root nodes and then TaskA among its children. At the first
                // segment with no matching node the walk stops and the deepest match so far is
                // selected; if even the first segment fails, nothing is selected.
                string[] parts = this.ContentPath.Split(new char[] { '\\' });
                TreeNode treeNode = null;
                for (int i = 0, ic = parts.Length; i < ic; i++)
                {
                    TreeNode currentNode = FindNode(treeNode == null ? this.treeViewTasks.Nodes : treeNode.Nodes, parts[i]);
                    if (currentNode == null)
                        break;
                    treeNode = currentNode;
                }

                if (treeNode != null)
                {
                    treeNode.EnsureVisible();
                    // Setting SelectedNode raises AfterSelect, which fills the path box and sets
                    // the OK button's state.
                    this.treeViewTasks.SelectedNode = treeNode;
                }
            }
        }

        /// <summary>
        /// The OK button's DialogResult is OK, and the form takes it before Click runs; resetting
        /// it to None when validation fails keeps the dialog open.
        /// </summary>
        private void ClickOK(object sender, System.EventArgs e)
        {
            if (!ValidateControls())
                this.DialogResult = System.Windows.Forms.DialogResult.None;
            else
            {
                this.ContentPath = this.treeViewTasks.SelectedNode.FullPath;
                this.DialogResult = System.Windows.Forms.DialogResult.OK;
            }
        }

        private void ClickCancel(object sender, System.EventArgs e)
        {
            this.Close();
        }

        private void ClickHelp(object sender, System.EventArgs e)
        {
            UtilsUI.ShowHelp(m_OwnerForm, new UtilsUI.ShowF1HelpErrorHandler(UtilsUI.ShowException));
        }

        /// <summary>
        /// Applies the same test as the AfterSelect handler: a node must be selected and must not
        /// carry the Sequence image. On failure it shows the InvalidDataFlowDestination resource
        /// text and returns false.
        /// </summary>
        private bool ValidateControls()
        {
            bool isValid = false;
            string errorMessage = string.Empty;

            if (this.treeViewTasks.SelectedNode != null && this.treeViewTasks.SelectedNode.ImageIndex != (int)ImagesIndex.Sequence)
            {
                isValid = true;
            }
            else
            {
                errorMessage = Res.Connections.InvalidDataFlowDestination;
            }

            if (!isValid)
                UtilsUI.ShowException(errorMessage);

            return isValid;
        }

        /// <summary>
        /// Builds the tree from the flat path list. Each path is split on backslash and walked from
        /// the root. A segment with no existing node gets a new one: the TaskIcon image if it is
        /// the last segment, the Sequence image otherwise, and keys N0, N1 and so on from a running
        /// counter. Example: "Seq1\TaskA" and "Seq1\TaskB" create Seq1 (N0, Sequence), TaskA (N1,
        /// TaskIcon) and TaskB (N2, TaskIcon). A node that already exists keeps the image it was
        /// created with.
        /// </summary>
        private void FillLookupTable()
        {
            List<string> table = new List<string>();
            Executables executables = Package.Executables;
            FillTable(executables, string.Empty, table);

            int index = 0;
            int tableCount = table.Count;
            if (tableCount > 0)
                for (int i = 0; i < tableCount; i++)
                {
                    string[] tableParts = table[i].Split(new char[] { '\\' });
                    TreeNode treeNode = null;
                    for (int j = 0, k = tableParts.Length; j < k; j++)
                    {
                        string tableItem = tableParts[j];
                        TreeNodeCollection itemCollection = treeNode == null ? this.treeViewTasks.Nodes : treeNode.Nodes;
                        TreeNode currentNode = FindNode(itemCollection, tableItem);
                        if (currentNode == null)
                        {
                            ImagesIndex imageIndex = ImagesIndex.Sequence;
                            if (j == k - 1)
                                imageIndex = ImagesIndex.TaskIcon;
                            currentNode = itemCollection.Add(string.Format("N{0}", index), tableItem, (int)imageIndex, (int)imageIndex);
                            index++;
                        }

                        treeNode = currentNode;
                    }
                }
        }

        /// <summary>
        /// Recursively collects matching executables into table. A TaskHost is judged by its
        /// InnerObject. An executable is added when it is not the SkipContent object (compared by
        /// reference), when TaskType occurs, ignoring case, in the inner object's
        /// assembly-qualified type name, in the container's Name or in its CreationName, and when
        /// no CheckCandidate handler is attached or the handler accepts the inner object.
        /// </summary>
        private void FillTable(Executables exes, string prefix, List<string> table)
        {
            ExecutableEnumerator epr = exes.GetEnumerator();
            while (epr.MoveNext())
            {
                Executable exe = epr.Current;
                IDTSSequence ips = exe as IDTSSequence;

                object innerObject = exe;
                TaskHost th = exe as TaskHost;
                if (th != null)
                    innerObject = th.InnerObject;

                string taskName = ((DtsContainer)exe).Name;
                string taskCreationName = ((DtsContainer)exe).CreationName;
                // With several CheckCandidate handlers attached, only the last handler's return
                // value decides.
                if (SkipContent == null || SkipContent != innerObject)
                    if ((innerObject.GetType().AssemblyQualifiedName.IndexOf(TaskType, 0, StringComparison.OrdinalIgnoreCase) >= 0
                        || taskName.IndexOf(TaskType, 0, StringComparison.OrdinalIgnoreCase) >= 0
                        || taskCreationName.IndexOf(TaskType, 0, StringComparison.OrdinalIgnoreCase) >= 0)
                        && (m_CheckCandidateContentEventHandler == null || m_CheckCandidateContentEventHandler(innerObject)))
                    {
                        // The path is the prefix of enclosing container names plus this
                        // executable's own name, e.g. "Seq1\TaskA".
                        string currentCondition = string.Format("{0}{1}", prefix, ((DtsContainer)exe).Name);
                        table.Add(currentCondition);
                    }

                // Containers are recursed into whether or not they matched themselves, so a
                // matching sequence can appear both as an entry and as the prefix of its
                // children's entries.
                if (ips != null)
                    FillTable(ips.Executables, prefix + ((IDTSName)ips).Name + "\\", table);
            }
        }

        /// <summary>
        /// Returns the first node whose Text equals text exactly (case-sensitive), or null. Because
        /// the first match wins, sibling executables with the same name share one tree node.
        /// </summary>
        private static TreeNode FindNode(TreeNodeCollection treeNodes, string text)
        {
            TreeNode treeNode = null;
            foreach (TreeNode itemNode in treeNodes)
            {
                if (itemNode.Text == text)
                {
                    treeNode = itemNode;
                    break;
                }
            }

            return treeNode;
        }

        public string Title
        {
            get { return this.Text; }
            set { this.Text = value; }
        }
        public string SubTitle
        {
            get { return this.labelSubTitle.Text; }
            set { this.labelSubTitle.Text = value; }
        }

        /// <summary>
        /// Values match the ImageList positions set in InitializeComponent: 0 is the folder icon
        /// used for containers, 1 the task icon for selectable leaves.
        /// </summary>
        public enum ImagesIndex : int
        {
            Sequence,
            TaskIcon
        }

        private object m_SkipContent;
        /// <summary>
        /// Object to leave out of the list, compared by reference with each executable's inner
        /// object; null leaves nothing out.
        /// </summary>
        public object SkipContent
        {
            get { return m_SkipContent; }
            set { m_SkipContent = value; }
        }

        private string m_TaskType;
        /// <summary>
        /// Substring, matched regardless of case, that an executable's type name, name or creation
        /// name must contain for the executable to be listed.
        /// </summary>
        public string TaskType
        {
            get { return m_TaskType; }
            set { m_TaskType = value; }
        }
    }
}
