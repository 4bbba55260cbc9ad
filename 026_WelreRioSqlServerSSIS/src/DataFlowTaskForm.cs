/*
 * Runs the editor dialog for a DataFlowTaskPlus10 task inside the SSIS designer. The base task
 * UI's tree panel, which holds the General and Script views, is moved into an "Advanced" tab next
 * to the "Setup" (parameters) and "Dynamic" tabs. OK validates and commits both tab views and then
 * copies the name and description. Cancel reloads the script task XML captured at construction.
 * Export writes the task XML to a file with its link cleared. Link loads an external data flow
 * file into the pipeline and rebuilds the designer components through reflection on internal DTS
 * serialization types. The constructor must call setup, tab and control initialisation in that
 * order, because each step uses fields and controls created by the one before.
 */
using Microsoft.DataTransformationServices;
using Microsoft.DataTransformationServices.Controls;
using Microsoft.DataTransformationServices.Design;
using Microsoft.DataTransformationServices.Design.Serialization;
using Microsoft.DataWarehouse.Controls;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Security.Permissions;
using System.Windows.Forms;
using System.Xml;
using DWData = Microsoft.DataWarehouse.Design;
using MSXML = Microsoft.SqlServer.MSXML6;

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// Editor form for a TaskHost whose inner object is a DataFlowTaskPlus10; the constructor
	/// enforces this, so the _Task cast always holds afterwards.
	/// </summary>
	internal class DataFlowTaskForm : BaseTaskUI
	{
		#region Private members
		/// <summary>
		/// Cast from the constructor's connections argument and handed to the parameters and
		/// dynamic views when they are initialised.
		/// </summary>
		private IDtsConnectionService m_connService;
		private DataFlowTaskPlusUI m_dataFlowTaskUI;
		/// <summary>
		/// Tree node returned when the General view was added; OnOK uses it to fetch that view back
		/// from the host.
		/// </summary>
		private TreeNode m_genNode;
		private TreeView m_idTreeView;
		/// <summary>
		/// Script task XML captured before any view can change it; OnCancel reloads it.
		/// </summary>
		private String m_scriptConfig;
		private TabControl m_tabControl;
		private ToolTip m_tooltip;
		private ParametersView m_paramsView;
		private DataFlowDynamicView m_dynamicView;
		private IDTSTaskUIView m_scriptView;
		/// <summary>
		/// View of the last selected tab, notified with OnLoseSelection when another tab is chosen;
		/// null after the Advanced tab is selected.
		/// </summary>
		private IDTSTaskUIView m_prevView;
		#endregion

		#region Constructor

		/// <summary>
		/// A host with the wrong inner object type also raises ArgumentNullException. A connections
		/// object that is not an IDtsConnectionService fails the cast with InvalidCastException.
		/// </summary>
		public DataFlowTaskForm(TaskHost taskHost, DataFlowTaskPlusUI dataFlowTaskUI, Object connections) :
			base(Res.DataFlowTaskPlus.Title, Res.DataFlowTaskPlus.TaskIcon, Res.DataFlowTaskPlus.Description, taskHost, connections)
		{
			if (taskHost == null || !(taskHost.InnerObject is DataFlowTaskPlus10)) {
				throw new ArgumentNullException("taskHost", Res.DataFlowTaskPlus.CantInitializeNonTask);
			}

			if (connections == null) {
				throw new ArgumentNullException("connections");
			}

			// Get the connection service
			m_connService = (IDtsConnectionService)connections;

			m_dataFlowTaskUI = dataFlowTaskUI;
			// Captured before the views exist, so Cancel restores the state the dialog opened
			// with.
			m_scriptConfig = _GetScriptConfig();

			// Order matters: _InitializeTab positions the tab control over treePanelHost, and
			// _InitializeControls needs m_tabControl, m_idTreeView and m_scriptView.
			_SetupViews();
			_InitializeTab();
			_InitializeControls();
		}
		#endregion

		#region Public methods
		public void DisposeScript()
		{
			// Forwards to the parameters view, which must already exist, i.e. the constructor has
			// completed.
			m_paramsView.DisposeScript();
		}
		#endregion

		#region Protected methods
		// Dispose
		protected override void Dispose(Boolean disposing)
		{
			// Nulled after disposal so that a second Dispose call skips it.
			if (m_dataFlowTaskUI != null) {
				m_dataFlowTaskUI.Dispose();
				m_dataFlowTaskUI = null;
			}
			base.Dispose(disposing);
		}

		protected override void OnOK(Object sender, EventArgs e)
		{
			Boolean isValid = true;
			String message = String.Empty;

			// Parameters are validated first; the dynamic view is validated only if they pass, so
			// message always holds the first failure.
			m_paramsView.OnValidate(ref isValid, ref message);

			if (isValid) {
				m_dynamicView.OnValidate(ref isValid, ref message);
			}

			if (isValid) {
				// Both views commit only after both validate, then the base completes the OK.
				m_paramsView.OnCommit(TaskHost);
				m_dynamicView.OnCommit(TaskHost);

				base.OnOK(sender, e);
			}
			else {
				// None keeps the dialog open; the message appears in the base form's
				// "DialogErrorControl".
				base.DialogResult = DialogResult.None;
				DtsDialogErrorControl errorControl = (DtsDialogErrorControl)Controls["DialogErrorControl"];
				errorControl.ErrorText = message;
			}

			// Checked after base.OnOK, so the name and description are copied only when the dialog
			// is really closing with OK.
			if (base.DialogResult == DialogResult.OK) {
				TaskHost taskHost = (TaskHost)TaskHost;
				GeneralView genView = (GeneralView)DTSTaskUIHost.GetView(m_genNode);

				try {
					// Set task name and description
					taskHost.Name = genView.Config.Name;
					if (taskHost.Name != null) {
						// Leading and trailing blanks are stripped from the name; a null name is
						// left as null.
						taskHost.Name = taskHost.Name.Trim();
					}
					taskHost.Description = genView.Config.Description;
				}
				catch (System.Exception ex) {
					// Any exception thrown while setting the name or description is shown to the
					// user, not propagated.
					UtilsUI.ShowException(ex);
				}
			}
		}

		protected override void OnCancel(Object sender, EventArgs e)
		{
			// Reverts script edits made during the session by reloading the XML saved in the
			// constructor, then closes the form.
			_SetScriptConfig(m_scriptConfig);
			base.Close();
		}
		#endregion

		#region Private methods
		private DataFlowTaskPlus10 _Task
		{
			get {
				return (DataFlowTaskPlus10)((TaskHost)TaskHost).InnerObject;
			}
		}

		/// <summary>
		/// The task counts as linked when DataFlowLink is non-empty. The button then shows the
		/// unlink icon with the link in its tooltip, and the script view is disabled.
		/// </summary>
		private void _UpdateLinkState()
		{
			Button linkButton = (Button)Controls["linkButton"];
			Label labelStatus = (Label)Controls["labelStatus"];

			String link = _Task.DataFlowLink;
			Boolean isLinked = !String.IsNullOrEmpty(link);

			if (isLinked) {
				linkButton.Image = Res.DataFlowTaskPlus.UnlinkIcon.ToBitmap();
				m_tooltip.SetToolTip(linkButton,
					String.Format(Res.DataFlowTaskPlus.RemoveLinkDataFlowTT_1P, link));
			}
			else {
				linkButton.Image = Res.DataFlowTaskPlus.LinkIcon.ToBitmap();
				m_tooltip.SetToolTip(linkButton,
					Res.DataFlowTaskPlus.LinkDataFlowTT);
			}

			((Control)m_scriptView).Enabled = !isLinked;

			// The label shows only when all of these hold: tab index 1 is selected, the tree's
			// selected node is titled "Script", and the task is linked. For example, tab 0
			// selected gives false whatever the link state.
			labelStatus.Visible = m_tabControl.SelectedIndex != 1 || m_idTreeView.SelectedNode == null ||
				m_idTreeView.SelectedNode.Text != "Script" ?
				false : isLinked;
		}

		private void _SetupViews()
		{
			// General view
			GeneralView genView = new GeneralView();
			TaskHost taskHost = (TaskHost)TaskHost;
			genView.Config.ShowDatabase = false;
			genView.Config.Name = taskHost.Name;
			genView.Config.Description = taskHost.Description;
			m_genNode = DTSTaskUIHost.AddView(Res.DataFlowTaskPlus.GeneralTab, genView, null);

			// Parameters view 
			m_paramsView = new DataFlowParametersView();
			// The parameters view shares the local object held by the UI instance passed to the
			// constructor.
			m_paramsView.LocalDT = m_dataFlowTaskUI.m_localDT;

			// Dynamic view
			m_dynamicView = new DataFlowDynamicView();

			// Script view
			m_scriptView = new DataFlowScriptView(m_dataFlowTaskUI);
			// this will add a node for the view
			DTSTaskUIHost.AddView(Res.DataFlowTaskPlus.ScriptTab, m_scriptView, null);

			// Get the tree view
			Control tpHost = Controls["treePanelHost"];
			// The tree view lives inside the base form's "treePanelHost"; its first node is
			// selected so a view is shown at once.
			m_idTreeView = (TreeView)tpHost.Controls["idTreeView"];
			m_idTreeView.SelectedNode = m_idTreeView.Nodes[0];
		}

		/// <summary>
		/// Lays the tab control exactly where treePanelHost was, then reparents that host into the
		/// Advanced tab. Tab indexes chain upward from the help button's.
		/// </summary>
		private void _InitializeTab()
		{
			Control helpButton = Controls["helpButton"];
			Control tpHost = Controls["treePanelHost"];

			// Tab pages
			TabPage tabParams = new TabPage();
			TabPage tabDynamic = new TabPage();
			TabPage tabDesigner = new TabPage();

			// Setup the tab control
			m_tabControl = new TabControl();
			m_tabControl.Anchor = (AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right);

			// Add the pages to the tab
			m_tabControl.Controls.Add(tabParams);
			m_tabControl.Controls.Add(tabDynamic);
			m_tabControl.Controls.Add(tabDesigner);

			// Position and size the tab control
			m_tabControl.Location = new Point(tpHost.Left, tpHost.Top);
			m_tabControl.Name = "tabControl";
			m_tabControl.SelectedIndex = 0;
			m_tabControl.Size = new Size(tpHost.Width, tpHost.Height);
			// TabIndex values increase by one per control: help button n, tab control n+1, Setup
			// n+2, Dynamic n+3, Advanced n+4.
			m_tabControl.TabIndex = helpButton.TabIndex + 1;
			m_tabControl.Selected += new TabControlEventHandler(tabControl_Selected);

			// Parameters tab
			tabParams.Location = new Point(0, 0);
			tabParams.Name = "tabSetup";
			tabParams.Padding = new Padding(3);
			tabParams.Size = new Size(tpHost.Width, tpHost.Height);
			tabParams.TabIndex = m_tabControl.TabIndex + 1;
			tabParams.Text = "Setup";
			tabParams.UseVisualStyleBackColor = true;
			tabParams.Controls.Add(m_paramsView);

			// Dynamic tab
			tabDynamic.Location = new Point(0, 0);
			tabDynamic.Name = "tabDynamic";
			tabDynamic.Padding = new Padding(3);
			tabDynamic.Size = new Size(tpHost.Width, tpHost.Height);
			tabDynamic.TabIndex = tabParams.TabIndex + 1;
			tabDynamic.Text = "Dynamic";
			tabDynamic.UseVisualStyleBackColor = true;
			tabDynamic.Controls.Add(m_dynamicView);

			// Designer tab
			tabDesigner.Location = new Point(0, 0);
			tabDesigner.Name = "tabAdvanced";
			tabDesigner.Padding = new Padding(3);
			tabDesigner.Size = new Size(tpHost.Width, tpHost.Height);
			tabDesigner.TabIndex = tabDynamic.TabIndex + 1;
			tabDesigner.Text = "Advanced";
			tabDesigner.UseVisualStyleBackColor = true;

			// Parameters view
			m_paramsView.Dock = DockStyle.Fill;
			m_paramsView.Location = new Point(0, 0);
			m_paramsView.Name = "paramsView";
			m_paramsView.Size = new Size(tpHost.Width, tpHost.Height);
			m_paramsView.TabIndex = tabDesigner.TabIndex + 1;
			// The parameters view is initialised and selected now because tab 0 starts selected,
			// and the Selected event does not fire for that initial tab.
			m_paramsView.OnInitialize(DTSTaskUIHost, null, TaskHost, m_connService);
			m_paramsView.OnSelection();

			// Dynamic view
			m_dynamicView.Dock = DockStyle.Fill;
			m_dynamicView.Location = new Point(0, 0);
			m_dynamicView.Name = "dynamicView";
			m_dynamicView.Size = new Size(tpHost.Width, tpHost.Height);
			m_dynamicView.TabIndex = m_paramsView.TabIndex + 1;
			// The dynamic view is only initialised here; OnSelection reaches it through
			// tabControl_Selected.
			m_dynamicView.OnInitialize(DTSTaskUIHost, null, TaskHost, m_connService);

			// Tree panel host
			tpHost.Parent = tabDesigner;
			tpHost.Dock = DockStyle.Fill;
			tpHost.Location = new Point(0, 0);
			tpHost.Size = new Size(tpHost.Width, tpHost.Height);

			// Add it all
			Controls.Add(m_tabControl);
		}

		/// <summary>
		/// Adds the export and link buttons and the status label. These depend on m_tabControl and
		/// m_idTreeView, which exist only after the previous two setup steps.
		/// </summary>
		private void _InitializeControls()
		{
			Control helpButton = Controls["helpButton"];

			// Handle tree selection
			m_idTreeView.AfterSelect += new TreeViewEventHandler(idTreeView_AfterSelect);

			// Init tooltip
			m_tooltip = new ToolTip();
			// Delays are in milliseconds: a tip appears after 1 s, stays 5 s, and reappears after
			// 0.5 s when moving between controls.
			m_tooltip.AutoPopDelay = 5000;
			m_tooltip.InitialDelay = 1000;
			m_tooltip.ReshowDelay = 500;
			m_tooltip.ShowAlways = true;

			// Export button
			Button exportButton = new Button();
			exportButton.Image = Res.DataFlowTaskPlus.ExportIcon.ToBitmap();
			exportButton.Location = new Point(m_tabControl.Left, helpButton.Top);
			exportButton.Size = new Size(26, 23);
			exportButton.TabStop = helpButton.TabStop;
			exportButton.TabIndex = m_dynamicView.TabIndex + 1;
			exportButton.Anchor = (AnchorStyles.Bottom | AnchorStyles.Left);
			// With DialogResult None and no validation, clicking the button neither closes nor
			// validates the form.
			exportButton.DialogResult = DialogResult.None;
			exportButton.CausesValidation = false;
			exportButton.Name = "exportButton";
			Controls.Add(exportButton);
			exportButton.Click += new EventHandler(exportButton_Click);
			m_tooltip.SetToolTip(exportButton, Res.DataFlowTaskPlus.ExportDataFlowTT);

			// Link button
			Button linkButton = new Button();
			// Placed 5 px right of the export button; with export at x=12 and width 26, the link
			// button starts at x=43.
			linkButton.Location = new Point(exportButton.Left + exportButton.Width + 5, helpButton.Top);
			linkButton.Size = exportButton.Size;
			linkButton.TabStop = helpButton.TabStop;
			linkButton.TabIndex = exportButton.TabIndex + 1;
			linkButton.Anchor = (AnchorStyles.Bottom | AnchorStyles.Left);
			linkButton.DialogResult = DialogResult.None;
			linkButton.CausesValidation = false;
			linkButton.Name = "linkButton";
			Controls.Add(linkButton);
			linkButton.Click += new EventHandler(linkButton_Click);

			// Linked label
			Label labelStatus = new Label();
			// Sits 12 px above the tab control and 25 px right of the tree, with the script view's
			// width.
			labelStatus.Location = new Point(m_idTreeView.Left + m_idTreeView.Width + 25, m_tabControl.Top - 12);
			labelStatus.Size = new Size(((Control)m_scriptView).Width, 18);
			labelStatus.Name = "labelStatus";
			labelStatus.Text = Res.DataFlowTaskPlus.DataFlowLinkedText;
			labelStatus.Visible = false;
			Controls.Add(labelStatus);

			// Sets the link button's icon and tooltip, and the status label, for the task's
			// current link state.
			_UpdateLinkState();
		}

		private void exportButton_Click(object sender, EventArgs e)
		{
			SaveFileDialog of = new SaveFileDialog();
			of.Filter = Res.DataFlowTaskPlus.DataFlowFilter;
			of.FilterIndex = 1;
			of.RestoreDirectory = true;
			if (of.ShowDialog() == DialogResult.OK) {
				MSXML.IXMLDOMDocument doc = new MSXML.DOMDocumentClass();
				String link = _Task.DataFlowLink;
				// The link is cleared during serialisation so the exported XML does not carry it;
				// the finally block restores it even if saving fails.
				_Task.DataFlowLink = "";

				try {
					_Task.SaveToXML(doc, null);

					XmlTextWriter writer = new XmlTextWriter(of.OpenFile(), null);
					writer.Formatting = Formatting.Indented;

					// Normalize xml via doc.xml.documentElement.xml
					XmlDocument xdoc = new XmlDocument();
					// Reparsing the root element's XML into an XmlDocument lets the writer emit it
					// indented, without the MSXML document-level content.
					xdoc.LoadXml(doc.documentElement.xml);
					xdoc.Save(writer);

					writer.Flush();
					writer.Close();
				}
				finally {
					_Task.DataFlowLink = link;
					System.Runtime.InteropServices.Marshal.ReleaseComObject(doc);
				}
			}
		}

		/// <summary>
		/// Unlinked: the chosen file is loaded into the pipeline. Linked: after confirmation,
		/// DataFlowLink is cleared. Either way, the button and label are refreshed afterwards.
		/// </summary>
		private void linkButton_Click(object sender, EventArgs e)
		{
			DataFlowTaskPlus10 task = _Task;

			if (String.IsNullOrEmpty(task.DataFlowLink)) {
				OpenFileDialog of = new OpenFileDialog();
				of.Filter = Res.DataFlowTaskPlus.DataFlowFilter;
				of.FilterIndex = 1;
				of.RestoreDirectory = true;
				if (of.ShowDialog() == DialogResult.OK) {
					// Dispose package buffers
					m_dataFlowTaskUI.Dispose();

					// Create wait cursor
					WaitCursor waitCursor = new WaitCursor();

					MSXML.IXMLDOMDocument docInternal = new MSXML.DOMDocumentClass();
					// Snapshot of the current task, reloaded into the pipeline if loading the
					// chosen file fails.
					task.SaveToXML(docInternal, null);

					// Create a doc
					MSXML.IXMLDOMDocument doc = new MSXML.DOMDocumentClass();

					try {
						String fileName = of.FileName;

						// Do the initial loading of the package
						doc.load(fileName);
						// The root element is tagged with a "Linked" attribute holding the chosen
						// path before being loaded.
						doc.documentElement.setAttribute("Linked", fileName);
						_InitPipeline(doc.documentElement);

						// Reload the dialog
						_RefreshDialog();

						// Make custom ok button
						Controls["okButton"].Text = Res.DataFlowTaskPlus.CloseText;

						// Disable cancel button
						Controls["cancelButton"].Enabled = false;
					}
					catch (Exception ex) {
						// Restores the pipeline from the snapshot before reporting the error.
						_InitPipeline(docInternal.documentElement);

						UtilsUI.ShowException(ex);
					}
					finally {
						System.Runtime.InteropServices.Marshal.ReleaseComObject(doc);
						System.Runtime.InteropServices.Marshal.ReleaseComObject(docInternal);

						waitCursor.Dispose();
					}
				}
			}
			else if (MessageBox.Show(Res.DataFlowTaskPlus.RemoveLink,
				Res.DataFlowTaskPlus.Task, MessageBoxButtons.OKCancel,
				MessageBoxIcon.Question) == DialogResult.OK) {
				task.DataFlowLink = "";
			}

			_UpdateLinkState();
		}

		private void idTreeView_AfterSelect(object sender, TreeViewEventArgs e)
		{
			_UpdateLinkState();
		}

		/// <summary>
		/// For each component with the given class ID, replaces the first child of its BinaryCode
		/// property with an empty arrayElements element (count 0). The document must contain
		/// "components", and each matching component must have "properties".
		/// </summary>
		private void _RemoveComponentsBinary(MSXML.IXMLDOMDocument pDoc)
		{
			MSXML.IXMLDOMNode componentsElement = pDoc.documentElement.selectSingleNode("components");
			MSXML.IXMLDOMNodeList components = componentsElement.selectNodes("component");

			foreach (MSXML.IXMLDOMElement comp in components) {
				String componentClassID = (String)comp.getAttribute("componentClassID");

				if (componentClassID == "{BF01D463-7089-41EE-8F05-0A6DC17CE633}") {
					MSXML.IXMLDOMNode properties = comp.selectSingleNode("properties");
					MSXML.IXMLDOMNodeList props = properties.selectNodes("property");

					foreach (MSXML.IXMLDOMElement prop in props) {
						String propName = (String)prop.getAttribute("name");

						if (propName == "BinaryCode") {
							prop.removeChild(prop.firstChild);

							// Add empty array
							MSXML.IXMLDOMElement arrayElements = pDoc.createElement("arrayElements");
							arrayElements.setAttribute("arrayElementCount", 0);
							prop.appendChild(arrayElements);
						}
					}

					System.Runtime.InteropServices.Marshal.ReleaseComObject(props);
					System.Runtime.InteropServices.Marshal.ReleaseComObject(properties);
				}
			}

			System.Runtime.InteropServices.Marshal.ReleaseComObject(components);
			System.Runtime.InteropServices.Marshal.ReleaseComObject(componentsElement);
		}

		/// <summary>
		/// Removes every BinaryItem child of the ScriptProject element; the document must contain
		/// ScriptProject, or selectNodes is called on null.
		/// </summary>
		private void _RemoveScriptBinary(MSXML.IXMLDOMDocument pDoc)
		{
			MSXML.IXMLDOMNode scriptProject = pDoc.documentElement.selectSingleNode("ScriptProject");
			MSXML.IXMLDOMNodeList binaryItems = scriptProject.selectNodes("BinaryItem");

			foreach (MSXML.IXMLDOMNode node in binaryItems) {
				scriptProject.removeChild(node);
				System.Runtime.InteropServices.Marshal.ReleaseComObject(node);
			}

			System.Runtime.InteropServices.Marshal.ReleaseComObject(binaryItems);
			System.Runtime.InteropServices.Marshal.ReleaseComObject(scriptProject);
		}

		/// <summary>
		/// Replaces the pipeline with the XML under rootElement and rebuilds the designer's
		/// component objects. Design-time properties are saved first and restored last.
		/// </summary>
		private void _InitPipeline(MSXML.IXMLDOMElement rootElement)
		{
			DataFlowTaskPlus10 task = _Task;
			TaskHost taskHost = (TaskHost)TaskHost;

			// Obtain services.
			IDesignerHost host = (IDesignerHost)taskHost.Site.GetService(typeof(IDesignerHost));
			IDesignerSerializationManager manager = (IDesignerSerializationManager)host.GetService(typeof(IDesignerSerializationManager));

			// Get the task designer
			DtsBaseDesigner designer = (DtsBaseDesigner)host.GetDesigner(taskHost);

			// Start from index 1 to avoid any name conflicts with some Ole DB components for which
			// there is hard coded the component name. 
			// Default tasks components always start with index 1 but TaskHost already starts with index 1.
			int nextComponentIndex = host.Container.Components.Count + 1;

			// Internal designer types are located by name in the assembly that defines
			// DtrDesignerSerializer and called through reflection.
			Assembly assembly = Assembly.GetAssembly(typeof(DtrDesignerSerializer));
			Type dtsSerializationType = assembly.GetType("Microsoft.DataTransformationServices.Design.Serialization.DtsSerialization");
			Type pipelineComponentMetaDataType = assembly.GetType("Microsoft.DataTransformationServices.PipelineComponentMetadata");

			// Collect DTS design time properties in a Hashtable.
			Hashtable dtsDesignTimeProperties = new Hashtable();
			// Collected before the pipeline is cleared, so the collected properties can be
			// reapplied to the reloaded components at the end.
			dtsSerializationType.InvokeMember("CollectDesignTimeProperties", BindingFlags.InvokeMethod | BindingFlags.Public | BindingFlags.Static,
				null, null, new Object[] { taskHost.Parent, dtsDesignTimeProperties });

			// remove PipelineComponentMetaDataCollection and PathCollection components
			int count = host.Container.Components.Count;
			// Iterates backwards so that removing an item does not shift the indexes still to be
			// visited.
			for (int i = count - 1; i >= 0; i--) {
				IComponent component = host.Container.Components[i];
				Type t = component.GetType();
				if (t == pipelineComponentMetaDataType || t == typeof(PipelinePath)) {
					// Only components the designer tracks are removed from the container.
					if (_ContainsComponent(designer, component)) {
						host.Container.Remove(component);
					}
				}
			}

			// Clear the pipeline and fill it with new content
			IDTSPipeline100 pipeline = task;
			// Both collections are emptied so the loaded XML replaces the current content instead
			// of adding to it.
			pipeline.ComponentMetaDataCollection.RemoveAll();
			pipeline.PathCollection.RemoveAll();

			// Do the initial loading of the package
			task.LoadFromXML(rootElement, null);

			// Add pipeline components
			ArrayList hostedComponents = new ArrayList();
			dtsSerializationType.InvokeMember("GetContainerComponents", BindingFlags.InvokeMethod | BindingFlags.NonPublic | BindingFlags.Static,
				null, null, new Object[] { hostedComponents, taskHost });

			foreach (IComponent hostedComponent in hostedComponents) {
				Type t = hostedComponent.GetType();
				// Only pipeline metadata and path components are added, each with the next index.
				if (t == pipelineComponentMetaDataType || t == typeof(PipelinePath)) {
					dtsSerializationType.InvokeMember("AddComponent", BindingFlags.InvokeMethod | BindingFlags.NonPublic | BindingFlags.Static,
						null, null, new object[] { manager, hostedComponent, nextComponentIndex });
					nextComponentIndex++;
				}
			}

			_RemoveDiagramWatermark(designer);

			// Restore DTS design time properties
			ArrayList containers = new ArrayList();
			containers.Add(taskHost);
			// Restores the saved properties for the single task host container.
			dtsSerializationType.InvokeMember("RestoreDesignTimeProperties", BindingFlags.InvokeMethod | BindingFlags.Public | BindingFlags.Static,
				null, null, new Object[] { manager, taskHost.Parent, containers, dtsDesignTimeProperties });
		}

		/// <summary>
		/// Serialises the script task to an XML string; _SetScriptConfig reverses it.
		/// </summary>
		private String _GetScriptConfig()
		{
			XmlDocument doc = new XmlDocument();
			_Task.ScriptTask.SaveToXML(doc, null);
			return doc.InnerXml;
		}

		private void _SetScriptConfig(String config)
		{
			// Disposes the UI object's resources before the script task is reloaded; malformed XML
			// throws XmlException from Load.
			m_dataFlowTaskUI.Dispose();

			StringReader reader = new StringReader(config);
			XmlDocument doc = new XmlDocument();
			doc.Load(reader);
			_Task.ScriptTask.LoadFromXML(doc.DocumentElement, null);
		}

		/// <summary>
		/// Works on the diagram type's grandparent class: it calls UninitializeWatermark, reads the
		/// watermark field, sets the field to null (the one-element array holds null), and disposes
		/// the old image. The field must hold an object, or GetType on the read value throws.
		/// </summary>
		private void _RemoveDiagramWatermark(DtsBaseDesigner designer)
		{
			DWData.ComponentDiagram diagram = (DWData.ComponentDiagram)UtilsUI.GetProperty(designer, "DtsDataFlowDiagram");
			diagram.GetType().BaseType.BaseType.InvokeMember("UninitializeWatermark", BindingFlags.InvokeMethod | BindingFlags.Instance | BindingFlags.NonPublic, null, diagram, new Object[0]);

			Object watermarkImage = diagram.GetType().BaseType.BaseType.InvokeMember("watermark", BindingFlags.GetField | BindingFlags.Instance | BindingFlags.NonPublic, null, diagram, new Object[0]);
			diagram.GetType().BaseType.BaseType.InvokeMember("watermark", BindingFlags.SetField | BindingFlags.Instance | BindingFlags.NonPublic, null, diagram, new Object[1]);
			watermarkImage.GetType().InvokeMember("Dispose", BindingFlags.InvokeMethod | BindingFlags.Instance | BindingFlags.NonPublic, null, watermarkImage, new Object[0]);
		}

		/// <summary>
		/// Paths are looked up in the designer's DtsPaths dictionary and all other components in
		/// DtsComponents, by linear scan with Equals.
		/// </summary>
		private Boolean _ContainsComponent(DtsBaseDesigner designer, IComponent component)
		{
			Boolean contains = false;

			if (component.GetType() == typeof(PipelinePath)) {
				IDictionary hostedPaths = (IDictionary)UtilsUI.GetProperty(designer, "DtsPaths");
				foreach (IComponent hostedPath in hostedPaths.Values) {
					if (hostedPath.Equals(component)) {
						contains = true;
						break;
					}
				}
			}
			else {
				IDictionary hostedComponents = (IDictionary)UtilsUI.GetProperty(designer, "DtsComponents");
				foreach (IComponent hostedComponent in hostedComponents.Values) {
					if (hostedComponent.Equals(component)) {
						contains = true;
						break;
					}
				}
			}

			return contains;
		}

		private void tabControl_Selected(object sender, TabControlEventArgs e)
		{
			IDTSTaskUIView view = null;
			// Tab 0 maps to the parameters view and tab 1 to the dynamic view; the Advanced tab
			// (2) has no view, so nothing is selected.
			switch (e.TabPageIndex) {
				case 0:
					view = m_paramsView;
					break;
				case 1:
					view = m_dynamicView;
					break;
			}
			if (view != null)
				view.OnSelection();

			// The new view is selected before the previous one loses selection. The validity
			// result is discarded, so switching tabs never blocks. Because m_prevView starts null,
			// the first switch away from Setup notifies no view.
			if (m_prevView != null) {
				Boolean isValid = true;
				String message = String.Empty;
				m_prevView.OnLoseSelection(ref isValid, ref message);
			}

			m_prevView = view;
			_UpdateLinkState();
		}

		/// <summary>
		/// Called after linking: drops the parameters view's script state and reselects the view,
		/// then refreshes the link controls.
		/// </summary>
		private void _RefreshDialog()
		{
			m_paramsView.DisposeScript();
			m_paramsView.OnSelection();
			_UpdateLinkState();
		}
		#endregion
	}
}
