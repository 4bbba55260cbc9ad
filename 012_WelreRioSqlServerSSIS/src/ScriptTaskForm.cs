/*
 * Hosts a custom Script Task editor dialog inside SSIS: it takes the stock script task form, moves
 * its pages into this form's host, and adds a "Setup" tab for parameters and an "Advanced" tab
 * holding the original tree of pages. A configuration snapshot taken on load is reloaded on
 * Cancel, and validated parameters are committed on OK. Export and link buttons save the task as
 * XML or load it from a file. When the task has a non-empty ScriptLink, the script editor page is
 * disabled and a status label may appear. Construction order matters: views are set up first, then
 * tabs, then the extra controls.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using Microsoft.DataTransformationServices.Controls;
using Microsoft.SqlServer.Dts.Runtime;
using System.Xml;
using Microsoft.SqlServer.Dts.Runtime.Design;
using Microsoft.SqlServer.Dts.Tasks.ScriptTask;
using System.Reflection;

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// The constructor needs a TaskHost wrapping a ScriptTask, plus a connections object that can
	/// be cast to IDtsConnectionService.
	/// </summary>
	internal class ScriptTaskForm : BaseTaskUI
	{
		private IDtsConnectionService m_connService;
		/// <summary>
		/// This form owns the stock form and disposes it with itself.
		/// </summary>
		private DTSBaseTaskUI m_standardTaskForm;
		private ScriptTaskUI m_scriptTaskUI;

		private TreeView m_idTreeView;
		private string m_config;

		private TabControl m_tabControl;

		private ToolTip m_tooltip;

		private IDTSTaskUIView m_scriptView;
		private ParametersView m_paramsView;
		
		public ScriptTaskForm(global::Microsoft.SqlServer.Dts.Runtime.TaskHost task, object connections, DTSBaseTaskUI standardTaskForm)
			: base(Res.ScriptTaskPlus.Title, Res.ScriptTaskPlus.TaskIcon, 
			standardTaskForm.Controls["labelTaskDesc"].Text,
			task, connections)
		{
			if(task == null || !(task.InnerObject is ScriptTask))
				throw new ArgumentNullException("task", Res.ScriptTaskPlus.CantInitializeNonTask);

			if (connections == null)
				throw new ArgumentNullException("connections");

			m_connService = (IDtsConnectionService)connections;
			m_standardTaskForm = (DTSBaseTaskUI)standardTaskForm;
			// Reads a private field of the stock form through reflection; _CloseIDE disposes it
			// later.
			m_scriptTaskUI = (ScriptTaskUI)UtilsUI.GetField(m_standardTaskForm, "m_scriptTaskUI");

			_SetupViews();
			_InitializeTab();
			_InitializeControls();
		}

		/// <summary>
		/// Disposes the wrapped stock form before the base, then clears the field so a second call
		/// skips it.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if(m_standardTaskForm != null)
			{
				m_standardTaskForm.Dispose();
				m_standardTaskForm = null;
			}
			base.Dispose(disposing);
		}

		protected override void OnLoad(EventArgs e)
		{
			base.OnLoad(e);
			// Snapshot used by OnCancel to undo changes; it is empty when the task has no source
			// code.
			m_config = _GetConfig();
		}

		protected override void OnOK(object sender, EventArgs e)
		{
			bool check = true;
			string err = string.Empty;

			// Only the parameters view is validated; if it fails, err carries the message shown
			// below.
			m_paramsView.OnValidate(ref check, ref err);

			if(check)
			{
				// Focuse parameters
				m_paramsView.OnCommit(TaskHost);

				// Close dialog
				base.OnOK(sender, e);
			}
			else
			{
				// DO NOT close dialog
				DialogResult = DialogResult.None;

				// Set error
				DtsDialogErrorControl d = (DtsDialogErrorControl)Controls["DialogErrorControl"];
				// The error control is looked up by name among the base dialog's controls.
				d.ErrorText = err;
			}
		}
		
		/// <summary>
		/// Reloads the task from the load-time snapshot; with an empty snapshot, _SetConfig only
		/// closes the script IDE.
		/// </summary>
		protected override void OnCancel(object sender, EventArgs e)
		{
			// Reset configuration
			_SetConfig(m_config);

			// Close dialog
			Close();
		}

		/// <summary>
		/// Overrides the base closing handler with no body, so the base class's closing logic does
		/// not run.
		/// </summary>
		protected override void OnClosing(CancelEventArgs e)
		{
		}
 
		private void _SetupViews()
		{
            // Reads the stock form's task UI host through reflection so its pages can be reused
            // here.
            IDTSTaskUIHost uih = (IDTSTaskUIHost)UtilsUI.GetProperty(m_standardTaskForm, "DTSTaskUIHost");
            List<KeyValuePair<string, IDTSTaskUIView>> pairs = _GetViews(uih);

			m_paramsView = new ScriptParametersView();

			// Each page is re-registered under its tree-node text in this form's host, in the
			// stock order.
			foreach(KeyValuePair<string, IDTSTaskUIView> kvp in pairs) DTSTaskUIHost.AddView(kvp.Key, kvp.Value, null);
			// The script editor view is taken to be the last top-level page.
			m_scriptView = pairs[pairs.Count - 1].Value;
            
			// Pressing the stock "design script" button makes the parameters view dispose its
			// script.
			Button scriptEdit = (Button)((UserControl)m_scriptView).Controls["designScriptButton"];
			scriptEdit.Click += new EventHandler(ScriptEdit_Click);

            Control treePanelHost = (Control)Controls["treePanelHost"];
			m_idTreeView = (TreeView)treePanelHost.Controls["idTreeView"];
			// Selects the first node so a page is shown; this needs at least one node.
			m_idTreeView.SelectedNode = m_idTreeView.Nodes[0];
		}

		/// <summary>
		/// Pairs each top-level node of the host's private tree with the view stored for it in the
		/// private nodeToView table. Child nodes are not visited, and a node without an entry gives
		/// a null view.
		/// </summary>
		private List<KeyValuePair<string, IDTSTaskUIView>> _GetViews(object taskUIHost)
		{
			List<KeyValuePair<string, IDTSTaskUIView>> pairs = new List<KeyValuePair<string, IDTSTaskUIView>>();
			TreeView idTreeView = (TreeView)UtilsUI.GetField(taskUIHost, "idTreeView");
			Hashtable nodeToView = (Hashtable)UtilsUI.GetField(taskUIHost, "nodeToView");

			int cnt = idTreeView.Nodes.Count;
			for(int i = 0; i < cnt; ++i)
			{
				TreeNode key = idTreeView.Nodes[i];

				KeyValuePair<string, IDTSTaskUIView> view = 
					new KeyValuePair<string, IDTSTaskUIView>(key.Text, (IDTSTaskUIView)nodeToView[key]);

				pairs.Add(view);
			}

			return pairs;
		}

		private void _InitializeTab()
		{
			// Get reference controls
			Control btnHelp = (Control)Controls["helpButton"];
			Control treeHost = (Control)Controls["treePanelHost"];
			
			// Initialize controls
			TabPage tabSetup = new TabPage() { };
			TabPage tabOptions = new TabPage();
			
			// The tab control takes the exact bounds of the tree panel, which then moves into the
			// Advanced tab.
			m_tabControl = new TabControl()
			{
				Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right,
				Controls = { tabSetup, tabOptions },
				Location = new Point(treeHost.Left, treeHost.Top),
				Name = "tabControl",
				SelectedIndex = 0,
				Size = new Size(treeHost.Width, treeHost.Height),
				TabIndex = btnHelp.TabIndex + 1
			};

			m_tabControl.Selected += new TabControlEventHandler(tabControl_Selected);

			tabSetup.Name = "tabSetup";
			tabSetup.Padding = new System.Windows.Forms.Padding(3);
			tabSetup.Size = new Size(treeHost.Width, treeHost.Height);
			tabSetup.Location = new System.Drawing.Point(0, 0);
			tabSetup.TabIndex = m_tabControl.TabIndex + 1;
			tabSetup.Text = "Setup";
			tabSetup.UseVisualStyleBackColor = true;
			tabSetup.Controls.Add(m_paramsView);

			tabOptions.Name = "tabAdvanced";
			tabOptions.Padding = new System.Windows.Forms.Padding(3);
			tabOptions.Size = new System.Drawing.Size(treeHost.Width, treeHost.Height);
			tabOptions.Location = new System.Drawing.Point(0, 0);
			tabOptions.TabIndex = tabSetup.TabIndex + 1;
			tabOptions.Text = "Advanced";
			tabOptions.UseVisualStyleBackColor = true;

			// Configure parameters
			m_paramsView.Dock = DockStyle.Fill;
			m_paramsView.Location = new System.Drawing.Point(0, 0);
			m_paramsView.Name = "paramsView";
			m_paramsView.Size = new System.Drawing.Size(treeHost.Width, treeHost.Height);
			m_paramsView.TabIndex = tabOptions.TabIndex + 1;
			// The view must be initialized before OnSelection is called.
			m_paramsView.OnInitialize(DTSTaskUIHost, null, TaskHost, m_connService);
			m_paramsView.OnSelection();

			// Add tab to dialog
			treeHost.Parent = tabOptions;
			treeHost.Dock = DockStyle.Fill;
			treeHost.Location = new Point(0, 0);		// Strange, but true
			treeHost.Size = new Size(treeHost.Width, treeHost.Height);		// Strange, but true

			Controls.Add(m_tabControl);
		}

		/// <summary>
		/// Adds export and link buttons at the bottom left, level with the help button, and a
		/// hidden status label above the tabs. _UpdateLinkState finds the link button and label by
		/// name, so it runs only after both are added.
		/// </summary>
		private void _InitializeControls()
		{
			// Get reference controls
			Control btnHelp = (Control)Controls["helpButton"];

			// Configure treeview
			m_idTreeView.AfterSelect += new TreeViewEventHandler(idTreeView_AfterSelect);

			// Create our tooltipper
			m_tooltip = new ToolTip() { AutoPopDelay = 5000, InitialDelay = 1000, ReshowDelay = 500, ShowAlways = true };

			// Bottom-left buttons
			Button exportButton = new Button()
			{
				Image = Res.ScriptTaskPlus.ExportIcon.ToBitmap(),
				Location = new System.Drawing.Point(m_tabControl.Left, btnHelp.Top),
				Size = new System.Drawing.Size(26, 23),
				TabStop = btnHelp.TabStop,
				TabIndex = m_paramsView.TabIndex + 1,
				Anchor = AnchorStyles.Bottom | AnchorStyles.Left,
				DialogResult = DialogResult.None,
				CausesValidation = false,
				Name = "exportButton"
			};

			Controls.Add(exportButton);
			exportButton.Click += new EventHandler(exportButton_Click);
			m_tooltip.SetToolTip(exportButton, Res.ScriptTaskPlus.ExportScriptTT);

			Button linkButton = new Button()
			{ 
				Location = new System.Drawing.Point(exportButton.Left + exportButton.Width + 5, btnHelp.Top),
				Size = exportButton.Size,
				TabStop = btnHelp.TabStop,
				TabIndex = exportButton.TabIndex + 1,
				Anchor = AnchorStyles.Bottom | AnchorStyles.Left,
				DialogResult = DialogResult.None,
				CausesValidation = false,
				Name = "linkButton"
			};

			Controls.Add(linkButton);
			linkButton.Click += new EventHandler(linkButton_Click);

			Label labelStatus = new Label()
			{
				Location = new System.Drawing.Point(m_idTreeView.Left + m_idTreeView.Width + 25, m_tabControl.Top - 12),
				Size = new System.Drawing.Size(((Control)m_scriptView).Width, 18),
				Name = "labelStatus",
				Text = Res.ScriptTaskPlus.ScriptLinkedText,
				Visible = false
			};

			Controls.Add(labelStatus);

			_UpdateLinkState();
		}

		private ScriptTaskPlus _Task
		{
			get
			{
				return (ScriptTaskPlus)TaskHost.InnerObject;
			}
		}

		/// <summary>
		/// A task counts as linked when ScriptLink is non-empty. The link button then shows the
		/// unlink icon, with the path in its tooltip, and the script page is disabled.
		/// </summary>
		private void _UpdateLinkState()
		{
			Button linkButton = (Button)Controls["linkButton"];
			Label labelStatus = (Label)Controls["labelStatus"];
			string script = _Task.ScriptLink;
			bool linked = !string.IsNullOrEmpty(script);
			
			// Init state
			if(linked)
			{
				linkButton.Image = Res.ScriptTaskPlus.UnlinkIcon.ToBitmap();
				m_tooltip.SetToolTip(linkButton, string.Format(Res.ScriptTaskPlus.RemoveLinkScriptTT_1P, script));
			}
			else
			{
				linkButton.Image = Res.ScriptTaskPlus.LinkIcon.ToBitmap();
				m_tooltip.SetToolTip(linkButton, Res.ScriptTaskPlus.LinkScriptTT);
			}

			// Script editor visible state
			((Control)m_scriptView).Enabled = !linked;

			// Script linked status
			labelStatus.Visible = m_tabControl.SelectedIndex != 1 || m_idTreeView.SelectedNode == null || m_idTreeView.SelectedNode.Text != "Script" ? false : linked;
		}

		/// <summary>
		/// Disposes the script IDE, then reloads the task from the XML if there is any.
		/// </summary>
		private void _SetConfig(string config)
		{
			_CloseIDE();

			if(!string.IsNullOrEmpty(config))
			{
				StringReader sr = new StringReader(config);
				XmlDocument xd = new XmlDocument();
				xd.Load(sr);

				_Task.LoadFromXML(xd.DocumentElement, null);
			}
		}

		private string _GetConfig()
		{
			string script = string.Empty;

			// Only save to XML if there is source code; an empty snapshot means nothing to restore
			if(((ScriptTask)_Task).CodeProvider.HasSourceCode)
			{
				XmlDocument xd = new XmlDocument();
				_Task.SaveToXML(xd, null);
				return xd.InnerXml;
			}

			return script;			
		}

		private void _CloseIDE()
		{
            m_scriptTaskUI.Dispose();
        }

		#region Event handlers

		/// <summary>
		/// Writes the task's XML to a user-chosen file, with indented formatting; the null encoding
		/// means the writer uses UTF-8.
		/// </summary>
		private void exportButton_Click(object sender, EventArgs e)
		{
			SaveFileDialog fd = new SaveFileDialog()
			{
				Filter = Res.ScriptTaskPlus.ScriptFilter,
				FilterIndex = 1,
				RestoreDirectory = true
			};

			if(fd.ShowDialog() == DialogResult.OK)
			{
				XmlTextWriter xmlWriter = new XmlTextWriter(fd.OpenFile(), null);
				xmlWriter.Formatting = System.Xml.Formatting.Indented;

				// Generate our sfw file
				ScriptTaskPlus t = _Task;
				XmlDocument xd = new XmlDocument();

				// Reflection looks up SaveToXML on the base type of the task and calls it on this
				// instance.
				Type tt = t.GetType().BaseType;
				tt.InvokeMember(
					"SaveToXML",
					BindingFlags.InvokeMethod,
					null, t, new object[] { xd, null });

				xd.Save(xmlWriter);

				xmlWriter.Flush();
				xmlWriter.Close();
			}
		}
		
		/// <summary>
		/// Toggles the link. When the task is unlinked, it loads a chosen file into the task and
		/// records the file path. When it is linked, it asks for confirmation and clears
		/// ScriptLink. The button state is refreshed in both cases.
		/// </summary>
		private void linkButton_Click(object sender, EventArgs e)
		{
			ScriptTaskPlus t = _Task;

			if(string.IsNullOrEmpty(t.ScriptLink))
			{
				// Open file dialog
				OpenFileDialog fd = new OpenFileDialog()
				{
					Filter = Res.ScriptTaskPlus.ScriptFilter,
					FilterIndex = 1,
					RestoreDirectory = true
				};

				if(fd.ShowDialog() == DialogResult.OK)
				{
					_CloseIDE();

					// Remember file path
					string path = fd.FileName;
					XmlDocument xd = new XmlDocument();
					// A null resolver stops the loaded file from pulling in external resources.
					xd.XmlResolver = null;
					xd.Load(path);

					// Make a copy of the code page, in case of scripting engine fail
					XmlDocument xdCopy = new XmlDocument();
					// Snapshot of the current task, reloaded if loading the file throws.
					t.SaveToXML(xdCopy, null);

					try
					{
						// The root gets a "Linked" attribute holding the file path before the task
						// loads it.
						xd.DocumentElement.SetAttribute("Linked", null, path);
						t.LoadFromXML(xd.DocumentElement, null);
						_RefreshDialog();
					}
					catch(Exception ex)
					{
						// Reset from copy
						t.LoadFromXML(xdCopy.DocumentElement, null);
						UtilsUI.ShowException(ex);
					}
				}
			}
			else
			{
				// Remove link request
				if(MessageBox.Show(Res.ScriptTaskPlus.RemoveLink, Res.ScriptTaskPlus.Task, 
					MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
				{
					t.ScriptLink = string.Empty;
				}
			}

			_UpdateLinkState();
		}
	
		private void idTreeView_AfterSelect(object sender, TreeViewEventArgs e)
		{
			_UpdateLinkState();
		}
		
		private void ScriptEdit_Click(object sender, EventArgs e)
		{
			m_paramsView.DisposeScript();
		}

		/// <summary>
		/// The state and err results of OnLoseSelection are not checked, so leaving Setup is never
		/// blocked. Any exception is shown to the user.
		/// </summary>
		private void tabControl_Selected(object sender, TabControlEventArgs e)
		{
			try
			{
				if(e.TabPageIndex == 0)
				{
					// Clicked on tabSetup
					m_paramsView.OnSelection();
				}
				else
				{
					// Clicked on tabAdvanced
					bool state = true;
					string err = string.Empty;

					m_paramsView.OnLoseSelection(ref state, ref err);
				}

				// Update controls
				_UpdateLinkState();
			}
			catch(Exception ex)
			{
				UtilsUI.ShowException(ex);
			}
		}

        #endregion
        /// <summary>
        /// Rebuilds the parameters and script views after the task was loaded from a linked file,
        /// then refreshes the link state.
        /// </summary>
        private void _RefreshDialog()
        {
            m_paramsView.DisposeScript();
            m_paramsView.OnSelection();

            m_scriptView.OnInitialize(DTSTaskUIHost, null, TaskHost, m_connService);

            _UpdateLinkState();
        }
    }
}
