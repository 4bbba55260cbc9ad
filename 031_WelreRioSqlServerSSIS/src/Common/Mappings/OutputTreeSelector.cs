/*
 * Modal dialog that shows dot-separated names as a tree and returns the one picked through
 * SelectedValue. LoadItems builds one node per path segment and reuses a node when the same
 * rebuilt path was seen before. It records every original name in validnames. Only nodes whose Tag
 * is in that set enable OK or close the dialog on double-click. SelectedValue is null after
 * loading and after Cancel, and holds a name only after an accepted choice.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using i.S;

namespace WelreRio.SqlServer.SSIS.Common.Mappings
{
	public class OutputTreeSelector : Form
	{
		private readonly HashSet<string> validnames = new HashSet<string>();

		private string selectedOutput;

		private IContainer components;

		private TreeView tvwOutput;

		private Button btnOk;

		private Button btnCancel;

		public string SelectedValue => selectedOutput;

		public OutputTreeSelector()
		{
			InitializeComponent();
		}

		public OutputTreeSelector(IEnumerable<string> items)
			: this()
		{
			LoadItems(items);
		}

		private void setSelectedValue(string value)
		{
			selectedOutput = value;
		}

		public void LoadItems(IEnumerable<string> items)
		{
			tvwOutput.BeginUpdate();
			try
			{
				tvwOutput.Nodes.Clear();
				validnames.Clear();
				setSelectedValue(null);
				btnOk.Enabled = false;
				// Nodes are keyed by rebuilt path ignoring case, so A.x and a.x share nodes.
				// validnames compares with case.
				Dictionary<string, TreeNode> dictionary = new Dictionary<string, TreeNode>(StringComparer.OrdinalIgnoreCase);
				foreach (string item in items)
				{
					// Null, empty or blank names are skipped; duplicate names add no new nodes.
					if (!string.IsNullOrWhiteSpace(item))
					{
						validnames.Add(item);
						string[] parts = item.Split('.');
						TreeNodeCollection treeNodeCollection = tvwOutput.Nodes;
						string fullPath = null;
						foreach (string text in parts)
						{
							// The running path is joined with a separator fetched at run time and
							// becomes the node's Name and Tag; that Tag is what gets checked
							// against validnames.
							fullPath = ((fullPath == null) ? text : (fullPath + i.S.A.ha(-1439903796) + text));
							if (!dictionary.TryGetValue(fullPath, out var value))
							{
								value = new TreeNode(text)
								{
									Name = fullPath,
									Tag = fullPath
								};
								treeNodeCollection.Add(value);
								dictionary[fullPath] = value;
							}
							treeNodeCollection = value.Nodes;
						}
					}
				}
				if (tvwOutput.Nodes.Count > 0)
				{
					tvwOutput.Nodes[0].Expand();
				}
			}
			finally
			{
				tvwOutput.EndUpdate();
			}
		}

		/// <summary>
		/// Walks down from the root by parts split on '_'. A part matching a node's text exactly
		/// expands and selects that node and moves into its children. A node whose text only starts
		/// with the candidate makes the next part get appended, so one node text can span several
		/// parts. In each collection the first node passing either test wins, so an earlier prefix
		/// match hides a later exact match. A part matching nothing is dropped and the walk stays
		/// at the same level.
		/// </summary>
		public void Expand(string item)
		{
			string[] parts = item.Split('_');
			TreeNodeCollection treeNodeCollection = tvwOutput.Nodes;
			string fullPath = null;
			foreach (string text in parts)
			{
				string candidate = ((fullPath == null) ? text : (fullPath + i.S.A.ha(-1439903788) + text));
				foreach (TreeNode node in treeNodeCollection)
				{
					if (node.Text == candidate)
					{
						node.Expand();
						tvwOutput.SelectedNode = node;
						treeNodeCollection = node.Nodes;
						fullPath = null;
						break;
					}
					if (node.Text.StartsWith(candidate))
					{
						fullPath = candidate;
						break;
					}
				}
			}
		}

		private void tvwOutput_NodeMouseDoubleClick(object sender, TreeNodeMouseClickEventArgs e)
		{
			// Double-clicking an intermediate path node that is not itself a loaded name leaves
			// the dialog open.
			if (e.Node?.Tag is string text && validnames.Contains(text))
			{
				setAndClose(text);
			}
		}

		private void setAndClose(string value)
		{
			setSelectedValue(value);
			base.DialogResult = DialogResult.OK;
			Close();
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		private void InitializeComponent()
		{
			this.tvwOutput = new System.Windows.Forms.TreeView();
			this.btnOk = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.SuspendLayout();
			// 
			// tvwOutput
			// 
			this.tvwOutput.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.tvwOutput.HideSelection = false;
			this.tvwOutput.Location = new System.Drawing.Point(12, 12);
			this.tvwOutput.Name = i.S.A.ha(-1439903780);
			this.tvwOutput.Size = new System.Drawing.Size(360, 350);
			this.tvwOutput.TabIndex = 0;
			this.tvwOutput.AfterSelect += new System.Windows.Forms.TreeViewEventHandler(delegate(object sender, TreeViewEventArgs e)
			{
				string text = e.Node?.Tag as string;
				btnOk.Enabled = text != null && validnames.Contains(text);
			});
			this.tvwOutput.NodeMouseDoubleClick += new System.Windows.Forms.TreeNodeMouseClickEventHandler(this.tvwOutput_NodeMouseDoubleClick);
			// 
			// btnOk
			// 
			this.btnOk.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnOk.Enabled = false;
			this.btnOk.Location = new System.Drawing.Point(216, 368);
			this.btnOk.Name = i.S.A.ha(-1439903950);
			this.btnOk.Size = new System.Drawing.Size(75, 23);
			this.btnOk.TabIndex = 1;
			this.btnOk.Text = i.S.A.ha(-1439903938);
			this.btnOk.UseVisualStyleBackColor = true;
			this.btnOk.Click += new System.EventHandler(delegate
			{
				string text = tvwOutput.SelectedNode?.Tag as string;
				if (text != null && validnames.Contains(text))
				{
					setAndClose(text);
				}
			});
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnCancel.Location = new System.Drawing.Point(297, 368);
			this.btnCancel.Name = i.S.A.ha(-1439903993);
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.TabIndex = 2;
			this.btnCancel.Text = i.S.A.ha(-1439903977);
			this.btnCancel.UseVisualStyleBackColor = true;
			this.btnCancel.Click += new System.EventHandler(delegate
			{
				setSelectedValue(null);
				base.DialogResult = DialogResult.Cancel;
				Close();
			});
			// 
			// OutputTreeSelector
			// 
			this.AcceptButton = this.btnOk;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(384, 403);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOk);
			this.Controls.Add(this.tvwOutput);
			this.MinimizeBox = false;
			this.MaximizeBox = false;
			this.MinimumSize = new System.Drawing.Size(300, 300);
			this.Name = i.S.A.ha(-1439903900);
			this.ShowIcon = false;
			this.ShowInTaskbar = false;
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterParent;
			this.Text = i.S.A.ha(-1439903875);
			this.ResumeLayout(false);

		}
	}
}
