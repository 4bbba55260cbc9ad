/*
 * Provides the editor dialog for a DataFlowTaskPlus task inside the SSIS designer. The constructor
 * first saves the script task's XML, then registers General and Script views in the base form's
 * tree, moves that tree into an Advanced tab beside Setup (parameters) and Dynamic tabs, and adds
 * export and link buttons. OK validates and commits the parameters view and then the dynamic view
 * before copying the name and description from the General view; Cancel reloads the saved script
 * XML. Linking loads an external XML file into the task and rebuilds the designer's pipeline
 * components through reflection on designer internals, restoring a backup if that fails.
 * _UpdateLinkState runs after every selection or link change to keep the button icon, tooltip,
 * script view and status label in step with DataFlowLink.
 */
using System;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.IO;
using System.Collections;
using System.Reflection;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.DataWarehouse.Design;
using Microsoft.DataWarehouse.Controls;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using Microsoft.DataTransformationServices.Controls;
using Microsoft.SqlServer.Dts.Design;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Design;
using System.Xml;
using Microsoft.SqlServer.MSXML6;
using System.ComponentModel.Design;
using System.ComponentModel;
using System.ComponentModel.Design.Serialization;
using Microsoft.DataTransformationServices.Design;
using Microsoft.DataTransformationServices.Design.Serialization;

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// Hosts three tabs (Setup, Dynamic, Advanced) in place of the base form's tree panel and keeps
	/// them in step with the task's link state.
	/// </summary>
	internal class DataFlowTaskForm : BaseTaskUI
	{
		/// <summary>
		/// Found inside the base form's treePanelHost; its selected node's text decides whether the
		/// link status label is shown.
		/// </summary>
		System.Windows.Forms.TreeView	m_idTreeView;
		System.Windows.Forms.ToolTip	m_tooltip;

		/// <summary>
		/// The connections argument cast to IDtsConnectionService, passed to both tab views when
		/// they are initialized.
		/// </summary>
		IDtsConnectionService			m_connService;
		/// <summary>
		/// Disposed before the script configuration is reloaded, before linking, and once in
		/// Dispose.
		/// </summary>
		DataFlowTaskPlusUI				m_dataFlowTaskUI;

		// keep track of the old configuration in case the user does
		// decide to click cancel...at which time we revert back to
		// the orignal configuration
		string  m_scriptConfig;
		TabControl m_tabControl;
		/// <summary>
		/// Node returned by AddView for the General view; OnOK uses it to fetch that view back.
		/// </summary>
		TreeNode m_genNode;

		ParametersView m_paramsView;
		DataFlowDynamicView m_dynamicView;
		IDTSTaskUIView m_scriptView;
		/// <summary>
		/// View of the previously selected tab, told to lose selection on the next tab change; null
		/// while the Advanced tab is selected.
		/// </summary>
		IDTSTaskUIView m_prevView;
		/// <summary>
		/// Hint labels that fill a tab and show when it has nothing to display.
		/// </summary>
		Label m_emptySetupTabLabel;
		Label m_emptyDynamicTabLabel;

		public DataFlowTaskForm(TaskHost taskHost,DataFlowTaskPlusUI dataFlowTaskUI,object connections) :
			base(Res.DataFlowTaskPlus.Title,
			Res.DataFlowTaskPlus.TaskIcon,
			Res.DataFlowTaskPlus.Description,
			taskHost,connections)
		{
			// Only a host whose inner object is a DataFlowTaskPlus is accepted, so the cast in
			// _Task cannot fail later.
			if(taskHost == null || !(taskHost.InnerObject is DataFlowTaskPlus))
			{
				throw new ArgumentNullException("taskHost",Res.DataFlowTaskPlus.CantInitializeNonTask);
			}

			if(connections == null)
			{
				throw new ArgumentNullException("connections");
			}

			// Throws InvalidCastException if the object does not implement IDtsConnectionService.
			m_connService	= (Microsoft.SqlServer.Dts.Runtime.Design.IDtsConnectionService)connections;
			m_dataFlowTaskUI = dataFlowTaskUI;

			// Taken before any view exists, so OnCancel can restore the script task as it was when
			// the dialog opened.
			m_scriptConfig	= _GetScriptConfig();
			
			// The order matters: _SetupViews fills m_idTreeView and m_scriptView, which
			// _InitializeTab moves and _InitializeControls reads. _InitializeControls ends with
			// _UpdateLinkState, which needs m_tabControl and m_tooltip.
			_SetupViews();
			_InitializeTab();
			_InitializeControls();
		}

		/// <summary>
		/// Unwraps the task from the host; safe to cast because the constructor checked the type.
		/// </summary>
		DataFlowTaskPlus _Task
		{
			get
			{
				TaskHost host = (TaskHost)TaskHost;
				return (DataFlowTaskPlus)host.InnerObject;
			}
		}

		void _UpdateLinkState()
		{
			Button	linkButton	= (Button)Controls[@"linkButton"];
			Label	labelStatus	= (Label)Controls[@"labelStatus"];

			DataFlowTaskPlus task	= _Task;
			string	link		= task.DataFlowLink;

			// A task counts as linked whenever DataFlowLink is non-empty; a null link and an empty
			// link both mean unlinked.
			bool isLinked	= !String.IsNullOrEmpty(link);

			// button
			if(isLinked)
			{
				linkButton.Image = Res.DataFlowTaskPlus.UnlinkIcon.ToBitmap();
				m_tooltip.SetToolTip(linkButton,String.Format(Res.DataFlowTaskPlus.RemoveLinkDataFlowTT_1P,link));
			}
			else
			{
				linkButton.Image = Res.DataFlowTaskPlus.LinkIcon.ToBitmap();
				m_tooltip.SetToolTip(linkButton,Res.DataFlowTaskPlus.LinkDataFlowTT);
			}

			// view
			((Control)m_scriptView).Enabled	= !isLinked;

			// label
			labelStatus.Visible		= m_tabControl.SelectedIndex == 1
				&& m_idTreeView.SelectedNode!=null
				&& m_idTreeView.SelectedNode.Text == @"Script"
				&& isLinked
				;
		}

		private void _SetupViews()
		{
			// The General view hides the database field and starts from the host's current name
			// and description. OnOK reads it back through m_genNode.
			GeneralView view				= new GeneralView();
			TaskHost host					= (TaskHost)TaskHost;
			view.Config.ShowDatabase		= false;
			view.Config.Name				= host.Name;
			view.Config.Description			= host.Description;
			m_genNode						= DTSTaskUIHost.AddView(Res.DataFlowTaskPlus.GeneralTab, view, null);

			// Build header items
			m_paramsView = new DataFlowParametersView();
			m_dynamicView = new DataFlowDynamicView();

			m_scriptView = new DataFlowScriptView(m_dataFlowTaskUI);
			DTSTaskUIHost.AddView(Res.DataFlowTaskPlus.ScriptTab, m_scriptView, null);

			// get tree view control
			System.Windows.Forms.Control	panel	= Controls[@"treePanelHost"];
			// Selects the first node (General) so the tree shows a view from the start.
			m_idTreeView			= (System.Windows.Forms.TreeView)panel.Controls[@"idTreeView"];
			m_idTreeView.SelectedNode	= (TreeNode)m_idTreeView.Nodes[0];
		}

		private void _InitializeTab()
		{
			m_emptySetupTabLabel = _CreateLabelForNoDataHint();
			// Shown while the parameters view's property grid has no data source.
			m_emptySetupTabLabel.Text = @"There are no parameters defined." + System.Environment.NewLine
				+ @"The Data Flow Task Plus can be parameterized via scripting (see 'Advanced' >> 'Script' tab)";

			m_emptyDynamicTabLabel = _CreateLabelForNoDataHint();
			m_emptyDynamicTabLabel.Text = @"There are no components in the data flow.";

			System.Windows.Forms.Control	helpButton	= Controls[@"helpButton"];
			System.Windows.Forms.Control	treePanel	= Controls[@"treePanelHost"];

			TabPage tabSetup = new TabPage();
			TabPage tabDynamic = new TabPage();
			TabPage tabAdvanced = new TabPage();
			tabSetup.Controls.Add(m_emptySetupTabLabel);
			tabDynamic.Controls.Add(m_emptyDynamicTabLabel);

			m_tabControl = new TabControl();
			// Anchoring on all four sides makes the tab control resize with the form.
			m_tabControl.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom)
				| AnchorStyles.Left)
				| AnchorStyles.Right)
				);
			m_tabControl.Controls.AddRange(new Control[] { tabSetup, tabDynamic, tabAdvanced });
			// The tab control takes the tree panel's position and size because the panel is moved
			// into the Advanced tab below.
			m_tabControl.Location = new System.Drawing.Point(treePanel.Left, treePanel.Top);
			m_tabControl.Name = "tabControl";
			m_tabControl.SelectedIndex = 0;
			m_tabControl.Size = new System.Drawing.Size(treePanel.Width, treePanel.Height);
			// Tab order continues after the help button, and each later control takes the previous
			// index plus one.
			m_tabControl.TabIndex = helpButton.TabIndex + 1;
			m_tabControl.Selected += new
				System.Windows.Forms.TabControlEventHandler(this.tabControl_Selected);

			// 
			// tabSetup
			// 
			tabSetup.Location = new System.Drawing.Point(0, 0);
			tabSetup.Name = "tabSetup";
			tabSetup.Padding = new System.Windows.Forms.Padding(3);
			tabSetup.Size = new System.Drawing.Size(treePanel.Width, treePanel.Height);
			tabSetup.TabIndex = m_tabControl.TabIndex + 1;
			tabSetup.Text = "Setup";
			tabSetup.UseVisualStyleBackColor = true;
			tabSetup.Controls.Add(m_paramsView);

			// 
			// tabDynamic
			// 
			tabDynamic.Location = new System.Drawing.Point(0, 0);
			tabDynamic.Name = "tabDynamic";
			tabDynamic.Padding = new System.Windows.Forms.Padding(3);
			tabDynamic.Size = new System.Drawing.Size(treePanel.Width, treePanel.Height);
			tabDynamic.TabIndex = tabSetup.TabIndex + 1;
			tabDynamic.Text = "Dynamic";
			tabDynamic.UseVisualStyleBackColor = true;
			tabDynamic.Controls.Add(m_dynamicView);

			// 
			// tabAdvanced
			// 
			tabAdvanced.Location = new System.Drawing.Point(0, 0);
			tabAdvanced.Name = "tabAdvanced";
			tabAdvanced.Padding = new System.Windows.Forms.Padding(3);
			tabAdvanced.Size = new System.Drawing.Size(treePanel.Width, treePanel.Height);
			tabAdvanced.TabIndex = tabDynamic.TabIndex + 1;
			tabAdvanced.Text = "Advanced";
			tabAdvanced.UseVisualStyleBackColor = true;

			// 
			// paramsView
			// 
			m_paramsView.Dock = System.Windows.Forms.DockStyle.Fill;
			m_paramsView.Location = new System.Drawing.Point(0, 0);
			m_paramsView.Name = "paramsView";
			m_paramsView.Size = new System.Drawing.Size(treePanel.Width, treePanel.Height);
			m_paramsView.TabIndex = tabAdvanced.TabIndex + 1;

			// Keeps the hint visible only while the grid has nothing bound.
			m_paramsView.PropertyGridDataSourceChanged += delegate(object sender, object dataSource)
			{
				this.m_emptySetupTabLabel.Visible = dataSource == null;
			};

			// Setup is tab 0 and is selected at start, so its view is initialized and selected
			// here. m_prevView stays null, so the first tab change does not call OnLoseSelection
			// on this view.
			m_paramsView.OnInitialize(DTSTaskUIHost, null, TaskHost, m_connService);
			m_paramsView.OnSelection();

			// 
			// dynamicView
			// 
			m_dynamicView.Dock = System.Windows.Forms.DockStyle.Fill;
			m_dynamicView.Location = new System.Drawing.Point(0, 0);
			m_dynamicView.Name = "dynamicView";
			m_dynamicView.Size = new System.Drawing.Size(treePanel.Width, treePanel.Height);
			m_dynamicView.TabIndex = m_paramsView.TabIndex + 1;
			m_dynamicView.OnInitialize(DTSTaskUIHost, null, TaskHost, m_connService);

			// put the IdTreeView control inside tabAdvanced
			treePanel.Parent = tabAdvanced;
			treePanel.Dock = System.Windows.Forms.DockStyle.Fill;
			treePanel.Location = new System.Drawing.Point(0, 0);
			treePanel.Size = new System.Drawing.Size(treePanel.Width, treePanel.Height);

			Controls.Add(m_tabControl);

			// need to bring the label to front otherwise it'll be hidden under other widgets
			m_emptySetupTabLabel.BringToFront();
			m_emptyDynamicTabLabel.BringToFront();

			// IsEmpty is read once here; nothing else in the form updates this label.
			m_emptyDynamicTabLabel.Visible = m_dynamicView.IsEmpty;
		}

		/// <summary>
		/// Creates a label that fills its parent and centres its text, used for both empty-tab
		/// hints.
		/// </summary>
		private static Label _CreateLabelForNoDataHint()
		{
			Label label = new Label();
			label.Dock = System.Windows.Forms.DockStyle.Fill;
			label.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
			return label;
		}

		private void _InitializeControls()
		{
			//
			// show the components.
			//
			Control helpButton		= Controls[@"helpButton"];

			// Switching between General and Script changes whether the status label should show.
			m_idTreeView.AfterSelect += new TreeViewEventHandler(idTreeView_AfterSelect);

			m_tooltip = new ToolTip();
			// Delays are in milliseconds: 1 second before a tip appears, 5 seconds shown, and 0.5
			// seconds between tips.
			m_tooltip.AutoPopDelay = 5000;
			m_tooltip.InitialDelay = 1000;
			m_tooltip.ReshowDelay = 500;
			m_tooltip.ShowAlways = true;

			// crete export button
			Button	exportButton			= new Button();
			exportButton.Image				= Res.DataFlowTaskPlus.ExportIcon.ToBitmap();
			// Aligned with the tab control's left edge and level with the help button.
			exportButton.Location			= new System.Drawing.Point(m_tabControl.Left,helpButton.Top);
			exportButton.Size				= new System.Drawing.Size(26,23);
			exportButton.TabStop			= helpButton.TabStop;
			exportButton.TabIndex			= m_dynamicView.TabIndex + 1;
			exportButton.Anchor				= AnchorStyles.Bottom|AnchorStyles.Left;
			// DialogResult.None and no validation, so clicking never closes the dialog or triggers
			// view validation.
			exportButton.DialogResult		= DialogResult.None;
			exportButton.CausesValidation	= false;
			exportButton.Name				= @"exportButton";
			Controls.Add(exportButton);
			exportButton.Click				+= new EventHandler(exportButton_Click);
			m_tooltip.SetToolTip(exportButton,Res.DataFlowTaskPlus.ExportDataFlowTT);

			// create link button
			Button	linkButton			= new Button();
			// Placed 5 pixels right of the export button. For example, export at x=12 with width
			// 26 puts the link button at x=43.
			linkButton.Location			= new System.Drawing.Point(exportButton.Left+exportButton.Width+5,helpButton.Top);
			linkButton.Size				= exportButton.Size;
			linkButton.TabStop			= helpButton.TabStop;
			linkButton.TabIndex			= exportButton.TabIndex + 1;
			linkButton.Anchor			= AnchorStyles.Bottom|AnchorStyles.Left;
			linkButton.DialogResult		= DialogResult.None;
			linkButton.CausesValidation	= false;
			linkButton.Name				= @"linkButton";
			Controls.Add(linkButton);
			linkButton.Click			+= new EventHandler(linkButton_Click);

			// create a status label
			Label	labelLink			= new Label();
			// Placed 25 pixels right of the tree view and 12 pixels above the tab control; hidden
			// until _UpdateLinkState shows it.
			labelLink.Location			= new System.Drawing.Point(m_idTreeView.Left + m_idTreeView.Width + 25,m_tabControl.Top - 12);
			labelLink.Size				= new System.Drawing.Size(((Control)m_scriptView).Width,18);
			labelLink.Name				= @"labelStatus";
			labelLink.Text				= Res.DataFlowTaskPlus.DataFlowLinkedText;
			labelLink.Visible			= false;
			Controls.Add(labelLink);

			// initialize link controls
			_UpdateLinkState();
		}

		public void DisposeScript()
		{
			m_paramsView.DisposeScript();
		}

		/// <summary>
		/// Releases the script UI at most once; the field is nulled so a second Dispose skips it.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( m_dataFlowTaskUI != null )
			{
				m_dataFlowTaskUI.Dispose();
				m_dataFlowTaskUI = null;
			}

			base.Dispose( disposing );
		}

		// user clicked OK button
		protected override void OnOK(object sender, EventArgs e)
		{
			// We should only commit the changes made if
			// none of the views did not fail validation
			bool tabsValidatedOk = true;
			string msg = string.Empty;
			m_paramsView.OnValidate(ref tabsValidatedOk, ref msg);
			if (tabsValidatedOk)
			{
				m_dynamicView.OnValidate(ref tabsValidatedOk, ref msg);
			}

			// lets try committing
			if (tabsValidatedOk)
			{
				//
				// Call commit on connections/variables/configs because I am exiting
				// the dialog with an OK.
				//
				m_paramsView.OnCommit(TaskHost);
				m_dynamicView.OnCommit(TaskHost);
				base.OnOK(sender, e);
			}
			else
			{
				// display issues to user
				DialogResult = DialogResult.None;
				DtsDialogErrorControl errorCtrl = (DtsDialogErrorControl)Controls["DialogErrorControl"];
				errorCtrl.ErrorText = msg;
			}

			// Name and description are copied only when the dialog is closing with OK. The name is
			// trimmed, and any exception from the setters is shown to the user rather than thrown.
			if (DialogResult == DialogResult.OK)
			{
				TaskHost Task = (TaskHost)TaskHost;
				GeneralView genView = (GeneralView)DTSTaskUIHost.GetView(m_genNode);

				try
				{
					Task.Name = genView.Config.Name;
					if (Task.Name != null)
						Task.Name = Task.Name.Trim();
					Task.Description = genView.Config.Description;
				}
				catch (Exception exc)
				{
					UtilsUI.ShowException(exc);
				}
			}
		}

		// user clicked cancel button, so revert back to the properties of
		// the task when the dialog was first opened.
		protected override void OnCancel(object sender, EventArgs e)
		{
			// revert to old configuration
			_SetScriptConfig(m_scriptConfig);

			Close();
		}

		private void exportButton_Click(object sender, EventArgs e)
		{
			SaveFileDialog saveFileDialog = new SaveFileDialog();
			saveFileDialog.Filter = _GetFileFilter();
			saveFileDialog.FilterIndex = 1 ;
			saveFileDialog.RestoreDirectory = true ;

			if (saveFileDialog.ShowDialog() == DialogResult.OK)
			{
				IXMLDOMDocument pDoc	= new DOMDocumentClass();

				DataFlowTaskPlus task	= _Task;

				// The link is cleared during the save so the exported XML carries no link, and the
				// finally block restores it even if writing fails.
				string	link			= task.DataFlowLink;
				task.DataFlowLink		= string.Empty;

				try
				{
					task.SaveToXML(pDoc,null);
					// The MSXML root is reparsed into an XmlDocument so it can be written indented
					// through XmlTextWriter.
					XmlTextWriter writer	= new XmlTextWriter(saveFileDialog.OpenFile(),null);
					writer.Formatting		= Formatting.Indented;
					XmlDocument xmlDoc		= new XmlDocument();
					xmlDoc.LoadXml(pDoc.documentElement.xml);
					xmlDoc.Save(writer);
					writer.Flush();
					writer.Close();
				}
				finally
				{
					task.DataFlowLink		= link;
					Marshal.ReleaseComObject(pDoc);
				}
			}
		}

		/// <summary>
		/// Toggles the link. Unlinked: pick a file and load it into the pipeline. Linked: after
		/// confirmation, clear DataFlowLink.
		/// </summary>
		private void linkButton_Click(object sender, EventArgs e)
		{
			DataFlowTaskPlus task	= _Task;

			if(String.IsNullOrEmpty(task.DataFlowLink))
			{
				OpenFileDialog openFileDialog = new OpenFileDialog();
				openFileDialog.Filter = _GetFileFilter();
				openFileDialog.FilterIndex = 1 ;
				openFileDialog.RestoreDirectory = true ;

				if (openFileDialog.ShowDialog() == DialogResult.OK)
				{
					// kill current dialog
					m_dataFlowTaskUI.Dispose();

					using(WaitCursor wait = new WaitCursor())
					{
						// Snapshot of the current task XML; the catch block reloads it so a failed
						// link leaves the pipeline as it was.
						IXMLDOMDocument	pBackup		= new DOMDocumentClass();
						task.SaveToXML(pBackup,null);
						IXMLDOMDocument	pDoc		= new DOMDocumentClass();

						try
						{
							string	link			= openFileDialog.FileName;
							pDoc.load(link);
							// Stores the chosen file path as a Linked attribute on the loaded root
							// before it is applied to the task.
							pDoc.documentElement.setAttribute("Linked",link);
							_InitPipeline(pDoc.documentElement);
							_RefreshDialog();
							// After linking, OK reads as Close and Cancel is disabled, so
							// OnCancel's script restore cannot run against the replaced pipeline.
							Controls["okButton"].Text		= Res.DataFlowTaskPlus.CloseText;
							Controls["cancelButton"].Enabled= false;
						}
						catch(Exception ex)
						{
							_InitPipeline(pBackup.documentElement);
							UtilsUI.ShowException(ex);
						}
						finally
						{
							Marshal.ReleaseComObject(pDoc);
							Marshal.ReleaseComObject(pBackup);
						}
					}
				}
			}
			else if (MessageBox.Show(Res.DataFlowTaskPlus.RemoveLink,Res.DataFlowTaskPlus.Task,MessageBoxButtons.OKCancel,MessageBoxIcon.Question) == DialogResult.OK)
			{
				// Unlinking only clears the property; the loaded pipeline content stays in the
				// task.
				task.DataFlowLink		= string.Empty;
			}

			// Runs on every path, including a cancelled dialog, so the controls always reflect the
			// current link.
			_UpdateLinkState();
		}

		private void idTreeView_AfterSelect(object sender, TreeViewEventArgs e)
		{
			_UpdateLinkState();
		}

		private void _RemoveComponentsBinary(IXMLDOMDocument pDoc)
		{
			IXMLDOMNode		pComponents	= pDoc.documentElement.selectSingleNode(@"components");
			IXMLDOMNodeList	pList		= pComponents.selectNodes(@"component");

			foreach(IXMLDOMElement pComponent in pList)
			{
				string	id	= (string)pComponent.getAttribute(@"componentClassID");
				if(id!=@"{BF01D463-7089-41EE-8F05-0A6DC17CE633}")
					continue;
			
				IXMLDOMNode pProperties = pComponent.selectSingleNode(@"properties");
				IXMLDOMNodeList	pProps	= pProperties.selectNodes(@"property");

				foreach(IXMLDOMElement pProperty in pProps)
				{
					string	prop		= (string)pProperty.getAttribute("name");
					if(prop!=@"BinaryCode")
						continue;
				
					pProperty.removeChild(pProperty.firstChild);

					IXMLDOMElement pChild;
					pChild				= pDoc.createElement(@"arrayElements");
					pChild.setAttribute(@"arrayElementCount",0);
					pProperty.appendChild(pChild);
				}

				Marshal.ReleaseComObject(pProps);
				Marshal.ReleaseComObject(pProperties);
			}

			Marshal.ReleaseComObject(pList);
			Marshal.ReleaseComObject(pComponents);
		}

		private void _RemoveScriptBinary(IXMLDOMDocument pDoc)
		{
			IXMLDOMNode		pScript		= pDoc.documentElement.selectSingleNode(@"ScriptProject");
			IXMLDOMNodeList	pList		= pScript.selectNodes(@"BinaryItem");

			foreach(IXMLDOMNode pItem in pList)
			{
				pScript.removeChild(pItem);
				Marshal.ReleaseComObject(pItem);
			}
			
			Marshal.ReleaseComObject(pList);
			Marshal.ReleaseComObject(pScript);
		}

		/// <summary>
		/// Replaces the task's pipeline with rootElement and rebuilds the designer's components.
		/// The steps are: save design-time properties, remove this designer's metadata and path
		/// components, clear and reload the pipeline, re-add the new components, drop the diagram
		/// watermark, then restore the saved properties.
		/// </summary>
		private void _InitPipeline(IXMLDOMElement	rootElement)
		{
			DataFlowTaskPlus task				= _Task;
			TaskHost	host					= (TaskHost)TaskHost;

			IDesignerHost designerHost			= (IDesignerHost)host.Site.GetService(typeof(IDesignerHost));
			IDesignerSerializationManager idsm	= (IDesignerSerializationManager)designerHost.GetService(typeof(IDesignerSerializationManager));
			DtsBaseDesigner designer			= (DtsBaseDesigner)designerHost.GetDesigner((IComponent)host);

			// saving components that are getting deleted and restore later
			int			componentsAdded			= designerHost.Container.Components.Count + 1;
			// DtsSerialization and PipelineComponentMetadata are reached by name through the
			// assembly that defines DtrDesignerSerializer.
			Assembly	assembly				= Assembly.GetAssembly(typeof(DtrDesignerSerializer));
			Type		cfType					= assembly.GetType(@"Microsoft.DataTransformationServices.Design.Serialization.DtsSerialization");
			Type		pipeMetaData			= assembly.GetType(@"Microsoft.DataTransformationServices.PipelineComponentMetadata");
			Hashtable	propMap					= new Hashtable();
			// Fills propMap from host.Parent; RestoreDesignTimeProperties at the end of the method
			// reads it back.
			cfType.InvokeMember(
				@"CollectDesignTimeProperties",
				BindingFlags.Public|BindingFlags.Static|BindingFlags.InvokeMethod,
				null,
				null,
				new object [] {host.Parent,propMap}
				);

			int			componentCount	= designerHost.Container.Components.Count;

			// remove all components while keeping track of which components need to be restored
			for(int i=componentCount-1;i>=0;i--)
			{
				IComponent component	= designerHost.Container.Components[i];
				Type		cType		= component.GetType();
				// Only metadata and path components that this designer holds in DtsComponents or
				// DtsPaths are removed.
				if(cType == pipeMetaData || cType == typeof(PipelinePath))
				{
					if(_ContainsComponent(designer,component))
						designerHost.Container.Remove(component);
				}
			}

			// clear parts of the pipeline
			IDTSPipeline90	pDesigner			= task;
			pDesigner.ComponentMetaDataCollection.RemoveAll();
			pDesigner.PathCollection.RemoveAll();

			task.LoadFromXML(rootElement,null);

			ArrayList collection	= new ArrayList();
			// Fills collection with the host's components; only metadata and path objects are
			// passed on to AddComponent.
			cfType.InvokeMember(
				@"GetContainerComponents",
				BindingFlags.NonPublic|BindingFlags.Static|BindingFlags.InvokeMethod,
				null,
				null,
				new object [] {collection,host}
				);

			// add back all components to the visual designer display
			foreach (IComponent currentObject in collection)
			{
				Type currentType = currentObject.GetType();
				if (currentType == pipeMetaData || currentType == typeof(PipelinePath))
				{
					cfType.InvokeMember(
						@"AddComponent",
						BindingFlags.NonPublic|BindingFlags.Static|BindingFlags.InvokeMethod,
						null,
						null,
						new object [] {idsm,currentObject,componentsAdded}
						);
					++componentsAdded;
				}
			}

			_RemoveDiagramWatermark(designer);

			// Restores properties only for this host, using the map collected before the
			// components were removed.
			ArrayList arrayList = new ArrayList();
			arrayList.Add(host);
			cfType.InvokeMember(
				@"RestoreDesignTimeProperties",
				BindingFlags.Public|BindingFlags.Static|BindingFlags.InvokeMethod,
				null,
				null,
				new object [] {idsm,host.Parent,arrayList,propMap}
				);
		}

		/// <summary>
		/// Serialises the script task to an XML string, used as the snapshot for OnCancel.
		/// </summary>
		private string _GetScriptConfig()
		{
			XmlDocument doc = new XmlDocument();
			_Task.ScriptTask.SaveToXML(doc, null);
			return doc.InnerXml;
		}

		/// <summary>
		/// Disposes the script UI, parses the string, and loads the result into the script task.
		/// </summary>
		private void _SetScriptConfig(string config)
		{
			// kill current dialog
			m_dataFlowTaskUI.Dispose();

			StringReader sr = new StringReader(config);
			XmlDocument doc = new XmlDocument();
			doc.Load(sr);
			_Task.ScriptTask.LoadFromXML(doc.DocumentElement,null);
		}

		/// <summary>
		/// Works on non-public members declared two base classes above the diagram's own type. The
		/// field is read before it is set to null so the old watermark object can still be disposed
		/// afterwards.
		/// </summary>
		private void _RemoveDiagramWatermark(DtsBaseDesigner designer)
		{
			ComponentDiagram diagram = (ComponentDiagram)UtilsUI.GetProperty(designer,"DtsDataFlowDiagram");

			// uninit watermark
			diagram.GetType().BaseType.BaseType.InvokeMember(
				@"UninitializeWatermark",
				BindingFlags.InvokeMethod|BindingFlags.NonPublic|BindingFlags.Instance,
				null,
				diagram,
				new object[]{}
				);

			// dispose
			object watermark = diagram.GetType().BaseType.BaseType.InvokeMember(
				@"watermark",
				BindingFlags.GetField|BindingFlags.NonPublic|BindingFlags.Instance,
				null,
				diagram,
				new object[]{}
				);

			// remove
			diagram.GetType().BaseType.BaseType.InvokeMember(
				@"watermark",
				BindingFlags.SetField|BindingFlags.NonPublic|BindingFlags.Instance,
				null,
				diagram,
				new object[]{null}
				);

			watermark.GetType().InvokeMember(
				@"Dispose",
				BindingFlags.InvokeMethod|BindingFlags.NonPublic|BindingFlags.Instance,
				null,
				watermark,
				new object[]{}
				);
		}

		/// <summary>
		/// Path components are looked up among the designer's DtsPaths values and all others among
		/// DtsComponents, by Equals in a linear scan.
		/// </summary>
		private bool _ContainsComponent(DtsBaseDesigner designer,System.ComponentModel.IComponent component)
		{
			bool containsComponent = false;

			if (component.GetType() == typeof(PipelinePath))
			{
				IDictionary dictionary = (IDictionary)UtilsUI.GetProperty(designer,"DtsPaths");
				foreach (IComponent currentObject in dictionary.Values)
				{
					if (currentObject.Equals(component))
					{
						containsComponent = true;
						break;
					}
				}
			}
			else
			{
				IDictionary dictionary = (IDictionary)UtilsUI.GetProperty(designer,"DtsComponents");
				foreach (IComponent currentObject in dictionary.Values)
				{
					if (currentObject.Equals(component))
					{
						containsComponent = true;
						break;
					}
				}
			}

			return containsComponent;
		}

		void tabControl_Selected(object sender, TabControlEventArgs e)
		{
			IDTSTaskUIView view = null;
			// Index 0 maps to the parameters view and 1 to the dynamic view; the Advanced tab
			// leaves view null, so no OnSelection call is made.
			switch (e.TabPageIndex)
			{
				case 0:
					view = m_paramsView;
					break;

				case 1:
					view = m_dynamicView;
					break;

			}

			if (view != null)
			{
				view.OnSelection();
			}

			// The newly selected view gets OnSelection before the previous one gets
			// OnLoseSelection.
			if (m_prevView != null)
			{
				bool loseSelectionOk = true;
				String msg = string.Empty;
				m_prevView.OnLoseSelection(ref loseSelectionOk, ref msg);
			}

			m_prevView = view;

			// reflect state of diagram link in UI
			_UpdateLinkState();
		}

		/// <summary>
		/// Called after a successful link: resets the parameters view's script and reselects the
		/// view so it shows the reloaded task, then updates the link controls.
		/// </summary>
		void _RefreshDialog()
		{
			m_paramsView.DisposeScript();
			m_paramsView.OnSelection();

			// reflect new state of read-only
			_UpdateLinkState();
		}

		/// <summary>
		/// One filter from the resources is shared by the export and link file dialogs.
		/// </summary>
		private string _GetFileFilter()
		{
			return Res.DataFlowTaskPlus.DataFlowFilter;
		}
	}
}
