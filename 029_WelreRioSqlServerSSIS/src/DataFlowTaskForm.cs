/*
 * Provides the editor dialog for a DataFlowTaskPlus task held by a TaskHost, plus a forwarding
 * wrapper for an object host. The constructor first snapshots the task's script as XML, then
 * registers the General and Script views with the task UI host. It then wraps the two parameter
 * views and the existing node panel in a three-page tab control, and adds Export, Link and
 * go-to-data-flow buttons. Linking loads a chosen file into the pipeline and rebuilds the
 * designer's component records through reflection. OK validates and commits both parameter views
 * before copying name and description; Cancel reloads the script snapshot.
 */
using System;
using System.Drawing;
using System.Collections;
using System.Windows.Forms;
using Microsoft.SqlServer.MSXML6;
using System.ComponentModel.Design.Serialization;
using System.Reflection;
using System.Runtime.InteropServices;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.IO;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.CSharp;
using System.Xml;
using Microsoft.SqlServer.Dts.Runtime.Design;
using Microsoft.DataTransformationServices;
using Microsoft.DataTransformationServices.Design;
using Microsoft.DataTransformationServices.Design.Serialization;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using Microsoft.DataWarehouse.Interfaces;
using Microsoft.DataWarehouse.Design;
using Microsoft.DataTransformationServices.Controls;
using Ctl = Microsoft.DataTransformationServices.Controls;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Editor dialog whose constructor builds its controls in a fixed order: InitializeTabs creates
    /// the views and finds the node tree, InitializeLinkingOnScript needs those views, and Init
    /// needs the tab control and script view for button and label placement.
    /// </summary>
    internal sealed class DataFlowTaskForm : BaseTaskUI
    {
        private IDtsConnectionService m_connectionService;

        private DataFlowTaskPlusUI m_dataFlowTaskPlusUI;

        private TreeNode m_generalNode;
        private TreeView m_nodeTree;

        /// <summary>
        /// Script task XML captured at construction; OnCancel and the go-to-data-flow button reload
        /// it so edits made in the dialog are discarded.
        /// </summary>
        private String m_oldScript;

        private IServiceProvider m_serviceProvider;

        private TabControl m_tabControl;
        private System.Windows.Forms.ToolTip m_toolTip;

        /// <summary>
        /// Declared as ParametersView but always holds a DataFlowParametersView; it sits on the
        /// first tab page and is validated and committed first on OK.
        /// </summary>
        private ParametersView params_dt;
        private DataFlowDynamicView params_dyn;

        private IDTSTaskUIView m_scriptView;
        /// <summary>
        /// View that last received OnSelection from the tab control, so it can be told it lost
        /// selection on the next tab change; null until the first change or when the Parameters
        /// page was chosen.
        /// </summary>
        private IDTSTaskUIView m_lastUIView;

        private System.Windows.Forms.Label m_labelScript;
        private System.Windows.Forms.Label m_labelLinkScript;

        public DataFlowTaskForm(TaskHost taskHost, DataFlowTaskPlusUI dataFlowTaskPlusUI, object connections, IServiceProvider sp)
            : base(Res.DataFlowTaskPlus.Title, Res.DataFlowTaskPlus.TaskIcon, Res.DataFlowTaskPlus.Description, taskHost, connections)
        {
            // Both a null host and a host wrapping any other task type raise ArgumentNullException
            // with the same message.
            if (taskHost == null || !(taskHost.InnerObject is DataFlowTaskPlus))
                throw new ArgumentNullException("taskHost", Res.DataFlowTaskPlus.CantInitializeNonTask);

            if (connections == null)
                throw new ArgumentNullException("connections");

            // The connections argument must implement IDtsConnectionService, otherwise the cast
            // throws here.
            m_connectionService = (IDtsConnectionService)connections;

            m_dataFlowTaskPlusUI = dataFlowTaskPlusUI;

            // Taken before any view is built, so the snapshot reflects the task as it was when the
            // dialog opened.
            m_oldScript = GetOldScript();

            m_serviceProvider = sp;

            InitializeTabs(); 
            InitializeLinkingOnScript();
            Init();
        }

        public void DisposeScript()
        {
            params_dt.DisposeScript();
        }

        protected override void Dispose(bool disposing)
        {
            // Nulled after disposal so a second Dispose call does not dispose the UI helper again.
            if (m_dataFlowTaskPlusUI != null)
            {
                m_dataFlowTaskPlusUI.Dispose();
                m_dataFlowTaskPlusUI = null;
            }    

            base.Dispose(disposing);
        }

        protected override void OnOK(object sender, EventArgs e)
        {
            bool valid = true;
            string msg = string.Empty;

            // The dynamic view is validated only if the parameters view passed, so msg holds the
            // first failure only.
            params_dt.OnValidate(ref valid, ref msg);
            if (valid)
                params_dyn.OnValidate(ref valid, ref msg);

            // Neither view is committed unless both validated; each commit writes into the same
            // TaskHost.
            if (valid)
            {
                params_dt.OnCommit(TaskHost);
                params_dyn.OnCommit(TaskHost);
                base.OnOK(sender, e);
            }
            else
            {
                // DialogResult.None keeps the dialog open so the user can correct the error shown
                // in the errorControl.
                DialogResult = DialogResult.None;
                ((DtsDialogErrorControl)Controls["errorControl"]).ErrorText = msg;
            }

            if (DialogResult == DialogResult.OK)
            {
                // Because we don't use reflection on TaskHost class we
                // need a copy of 'UpdateObjectName' code to update Name/Description correctly here.
                TaskHost th = (TaskHost)TaskHost;
                // The General view is looked up through the node it was registered under in
                // InitializeTabs.
                GeneralView gv = (GeneralView)DTSTaskUIHost.GetView(m_generalNode);
                try
                {
                    // The name is trimmed after assignment, so " Load " becomes "Load"; a failure
                    // while setting name or description is shown to the user but leaves
                    // DialogResult unchanged.
                    th.Name = gv.Config.Name;
                    if (th.Name != null)
                        th.Name = th.Name.Trim();
                    th.Description = gv.Config.Description;
                }
                catch (Exception ex)
                {
                    UtilsUI.ShowException(ex);
                }
            }
        }
        protected override void OnCancel(object sender, EventArgs e)
        {
            // Restore disposes the UI helper and reloads the script snapshot before the dialog
            // closes.
            Restore(m_oldScript);
            Close();
        }

        private DataFlowTaskPlus GetDataFlowTask()
        {
            return (DataFlowTaskPlus)((TaskHost)TaskHost).InnerObject;
        }
        /// <summary>
        /// Refreshes every control that depends on whether the task has a DataFlowLink: the link
        /// button image and tooltip, the script view's enabled state, and the linked-notice label.
        /// </summary>
        private void UpdateLinkingText()
        {
            Button btnLink = ((Button)Controls["btnLink"]);
            Label lblScriptLinked = ((Label)Controls["lblScriptLinked"]);
            String dataflowLink = GetDataFlowTask().DataFlowLink;
            // A link counts as present only when DataFlowLink is a non-empty string.
            bool bLinked = !String.IsNullOrEmpty(dataflowLink);
            if (bLinked)
            {
                btnLink.BackgroundImage = Res.DataFlowTaskPlus.UnlinkPic;
                this.m_toolTip.SetToolTip(btnLink, string.Format(Res.DataFlowTaskPlus.RemoveLinkDataFlowTT_1P, (object)dataflowLink));
            }
            else
            {
                btnLink.BackgroundImage = Res.DataFlowTaskPlus.LinkPic;
                m_toolTip.SetToolTip(btnLink, Res.DataFlowTaskPlus.LinkDataFlowTT);
            }
            ((Control)m_scriptView).Enabled = !bLinked;
            // The notice shows only when all four conditions hold, for example linked, second tab
            // page selected and the tree node titled "DataFlow".
            lblScriptLinked.Visible = (m_tabControl.SelectedIndex == 1) && (m_nodeTree.SelectedNode != null) &&
                                      (m_nodeTree.SelectedNode.Text == "DataFlow") && bLinked;
        }

        /// <summary>
        /// Registers the General and Script views with the task UI host and locates the node tree
        /// inside the "tabPanel" control.
        /// </summary>
        private void InitializeTabs()
        {
            GeneralView generalView = new GeneralView();
            TaskHost network = (TaskHost)TaskHost;
            // Seeds the General view with the host's current name and description; OnOK copies the
            // edited values back.
            generalView.Config.ShowDatabase = false;
            generalView.Config.Name = network.Name;
            generalView.Config.Description = network.Description;
            m_generalNode = DTSTaskUIHost.AddView(Res.DataFlowTaskPlus.GeneralTab, generalView, null);

            // Params... 
            params_dt = new DataFlowParametersView();params_dt.LocalDT = m_dataFlowTaskPlusUI.m_localDT;
            params_dyn = new DataFlowDynamicView();

            m_scriptView = new DataFlowScriptView(m_dataFlowTaskPlusUI);
            DTSTaskUIHost.AddView(Res.DataFlowTaskPlus.ScriptTab, m_scriptView, null);

            Control node = Controls["tabPanel"];
            m_nodeTree = (TreeView)node.Controls["nodesTree"];
            // Selects the first node so the tree starts on the General view.
            m_nodeTree.SelectedNode = m_nodeTree.Nodes[0];
        }
        /// <summary>
        /// Builds a three-page tab control: page 0 holds the parameters view, page 1 the dynamic
        /// view, and page 2 takes over the existing "tabPanel" node panel; each page also carries a
        /// centred notice label.
        /// </summary>
        private void InitializeLinkingOnScript()
        {
            m_labelScript = CreateTabLabel();
            m_labelScript.Text = "Script View is not available when task is linked.";
            m_labelLinkScript = CreateTabLabel();
            m_labelLinkScript.Text = "Parameter View is not vailable when task is linked.";
            Control panel = Controls["componentTabs"];
            // The tab control copies this panel's position and size, so it appears where the node
            // panel was before it is moved into the Parameters page.
            Control tab = Controls["tabPanel"];

            TabPage tabScript = new TabPage();
            TabPage tabLinkedScript = new TabPage();
            TabPage tabParams = new TabPage();

            tabScript.Controls.Add(m_labelScript);
            tabLinkedScript.Controls.Add(m_labelLinkScript);

            m_tabControl = new TabControl();
            m_tabControl.Anchor = (AnchorStyles.Bottom | AnchorStyles.Left) | AnchorStyles.Right | AnchorStyles.Top;
            m_tabControl.Controls.Add(tabScript);
            m_tabControl.Controls.Add(tabLinkedScript);
            m_tabControl.Controls.Add(tabParams);
            m_tabControl.Location = new Point(tab.Left, tab.Top);
            m_tabControl.Name = "componentTabs";
            m_tabControl.SelectedIndex = 0;
            m_tabControl.Size = new Size(tab.Width, tab.Height);
            m_tabControl.TabIndex = panel.TabIndex + 1;
            // Subscribed before the initial selection at the end of this method, so tab changes
            // drive view selection and linking text.
            m_tabControl.Selected += new TabControlEventHandler(this.OnTabControl_SelectionChanged);

            tabScript.Location = new Point(0, 0);
            tabScript.Name = "tabPage1";
            tabScript.Padding = new Padding(3);
            tabScript.Size = new Size(tab.Width, tab.Height);
            tabScript.TabIndex = m_tabControl.TabIndex + 1;
            tabScript.Text = "Script View";
            tabScript.UseVisualStyleBackColor = true;
            tabScript.Controls.Add(params_dt);

            tabLinkedScript.Location = new Point(0, 0);
            tabLinkedScript.Name = "tabPage2";
            tabLinkedScript.Padding = new Padding(3);
            tabLinkedScript.Size = new Size(tab.Width, tab.Height);
            tabLinkedScript.TabIndex = tabScript.TabIndex + 1;
            tabLinkedScript.Text = "Linked Script View";
            tabLinkedScript.UseVisualStyleBackColor = true;
            tabLinkedScript.Controls.Add(params_dyn);

            tabParams.Location = new Point(0, 0);
            tabParams.Name = "tabPage3";
            tabParams.Padding = new Padding(3);
            tabParams.Size = new Size(tab.Width, tab.Height);
            tabParams.TabIndex = tabLinkedScript.TabIndex + 1;
            tabParams.Text = "Parameters";
            tabParams.UseVisualStyleBackColor = true;
            
            params_dt.Dock = DockStyle.Fill;
            params_dt.Location = new Point(0, 0);
            params_dt.Name = "parametersViewPlus";
            params_dt.Size = new Size(tab.Width, tab.Height);
            params_dt.TabIndex = tabParams.TabIndex + 1;
            // The script page's notice label appears whenever the property grid's data source
            // becomes null.
            params_dt.PropertyGridDataSourceChanged += params_dt_PropertyGridDataSourceChanged;

            // The parameters view is initialized and selected at once, while the dynamic view is
            // only initialized and waits for a tab change to be selected.
            params_dt.OnInitialize(DTSTaskUIHost, null, TaskHost, m_connectionService);
            params_dt.OnSelection();

            params_dyn.Dock = DockStyle.Fill;
            params_dyn.Location = new Point(0, 0);
            params_dyn.Name = "dynamicView";
            params_dyn.Size = new Size(tab.Width, tab.Height);
            params_dyn.TabIndex = params_dt.TabIndex + 1;
            params_dyn.OnInitialize(DTSTaskUIHost, null, TaskHost, m_connectionService);

            // Reparents the original node panel into the Parameters page and fills it, so the tree
            // and views are reached through the third tab.
            tab.Parent = tabParams;
            tab.Dock = DockStyle.Fill;
            tab.Location = new Point(0, 0);
            tab.Size = new Size(tab.Width, tab.Height);   

            Controls.Add(m_tabControl);

            // Labels are brought in front of the views that share their pages so the notice covers
            // the view when visible.
            m_labelScript.BringToFront();
            m_labelLinkScript.BringToFront();

            // The linked-page notice is shown only when the dynamic view has no content.
            m_labelLinkScript.Visible = params_dyn.IsEmpty;

            m_tabControl.SelectedTab = tabLinkedScript;
            
        }
        /// <summary>
        /// Wires tree selection to UpdateLinkingText and adds the Export, Link and go-to-data-flow
        /// buttons in a row, followed by the linked-notice label.
        /// </summary>
        private void Init()
        {
            Control tabScript = Controls["componentTabs"];

            m_nodeTree.AfterSelect += new TreeViewEventHandler(this.OnTree_SelectionChanged);
            m_toolTip = new System.Windows.Forms.ToolTip();
            m_toolTip.AutoPopDelay = 5000;
            m_toolTip.InitialDelay = 1000;
            m_toolTip.ReshowDelay = 500;
            m_toolTip.ShowAlways = true;

            Button btnExport = new Button();
            btnExport.BackgroundImage = Res.DataFlowTaskPlus.ExportPic;
            btnExport.BackgroundImageLayout = ImageLayout.Zoom;
            // Buttons are anchored bottom-left and laid out side by side with a 5-pixel gap; the
            // link button is 26 by 23, like Export.
            btnExport.Location = new Point(m_tabControl.Left, tabScript.Top);
            btnExport.Size = new Size(26, 23);
            btnExport.TabStop = tabScript.TabStop;
            btnExport.TabIndex = params_dyn.TabIndex + 1;
            btnExport.Anchor = (AnchorStyles.Left | AnchorStyles.Bottom);
            btnExport.DialogResult = DialogResult.None;
            // CausesValidation false lets these buttons act without triggering form validation.
            btnExport.CausesValidation = false;
            btnExport.Name = "export";

            Controls.Add(btnExport);

            btnExport.Click += delegate(object sender, EventArgs e)
            {
                SaveFileDialog saveFileDialog = new SaveFileDialog();
                saveFileDialog.Filter = GetFileFilter();
                saveFileDialog.FilterIndex = 1;
                saveFileDialog.RestoreDirectory = true;
                if (saveFileDialog.ShowDialog() == DialogResult.OK)
                {
                    IXMLDOMDocument pkgXml = new DOMDocumentClass();
                    // The link is cleared for the duration of the save so the exported XML carries
                    // no DataFlowLink, then restored in finally even if saving or writing fails.
                    string sDFLinkTemp = GetDataFlowTask().DataFlowLink;
                    GetDataFlowTask().DataFlowLink = String.Empty;
                    try
                    {
                        GetDataFlowTask().SaveToXML(pkgXml, null);
                        XmlTextWriter xmlTextWriter = new XmlTextWriter(saveFileDialog.OpenFile(), null);
                        xmlTextWriter.Formatting = Formatting.Indented;
                        // The MSXML document is reparsed into a System.Xml document so it can be
                        // written with indentation to the chosen file stream.
                        Utils.LoadXmlDocSafe(pkgXml.documentElement.xml).Save(xmlTextWriter);
                        xmlTextWriter.Flush();
                        xmlTextWriter.Close();
                    }
                    finally
                    {
                        GetDataFlowTask().DataFlowLink = sDFLinkTemp;
                        Marshal.ReleaseComObject(pkgXml);
                    }
                }
            };

            m_toolTip.SetToolTip(btnExport, Res.DataFlowTaskPlus.ExportDataFlowTT);

            Button btnLink = new Button();
            btnLink.BackgroundImageLayout = ImageLayout.Zoom;
            btnLink.Location = new Point(btnExport.Left + btnExport.Width + 5, tabScript.Top );
            btnLink.Size = btnExport.Size;
            btnLink.TabStop = tabScript.TabStop;
            btnLink.TabIndex = btnExport.TabIndex + 1;
            btnLink.Anchor = (AnchorStyles.Left | AnchorStyles.Bottom);
            btnLink.DialogResult = DialogResult.None;
            btnLink.CausesValidation = false;
            btnLink.Name = "btnLink";

            Controls.Add(btnLink);

            btnLink.Click += new EventHandler(this.OnBtnLink_Click);

            Button btnGoToDataflow = new Button();
            btnGoToDataflow.BackgroundImage = Res.DataFlowTaskPlus.DataFlow;
            btnGoToDataflow.BackgroundImageLayout = ImageLayout.Zoom;
            btnGoToDataflow.Location = new Point(btnLink.Right + 5, tabScript.Top);
            btnGoToDataflow.Size = btnExport.Size;
            btnGoToDataflow.TabStop = tabScript.TabStop;
            btnGoToDataflow.TabIndex = btnExport.TabIndex + 2;
            btnGoToDataflow.Anchor = (AnchorStyles.Left | AnchorStyles.Bottom);
            btnGoToDataflow.DialogResult = DialogResult.None;
            btnGoToDataflow.CausesValidation = false;
            btnGoToDataflow.Name = "btnGoToDataflow";
            btnGoToDataflow.Click += new EventHandler(OnBtnGoToDataflow_Click);

            m_toolTip.SetToolTip(btnGoToDataflow, Res.DataFlowTaskPlus.GoToDataFlow);
            Controls.Add(btnGoToDataflow);

            Label lblScriptLinked = new Label();
            lblScriptLinked.Location = new Point(m_nodeTree.Left + m_nodeTree.Width + 25, m_tabControl.Top - 12);
            lblScriptLinked.Size = new Size(((Control)m_scriptView).Width, 18);
            lblScriptLinked.Name = "lblScriptLinked";
            lblScriptLinked.Text = Res.DataFlowTaskPlus.DataFlowLinkedText;
            lblScriptLinked.Visible = false;
            Controls.Add(lblScriptLinked);

            UpdateLinkingText();
        }
        private static Label CreateTabLabel()
        {
            return new Label() { Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter };
        }
        /// <summary>
        /// Toggles linking: with no link, it asks for a file and loads it into the pipeline; with a
        /// link, it asks for confirmation and clears the link.
        /// </summary>
        private void OnBtnLink_Click(object sender, EventArgs e)
        {
            DataFlowTaskPlus df = GetDataFlowTask();
            if (String.IsNullOrEmpty(df.DataFlowLink))
            {
                OpenFileDialog openFileDialog = new OpenFileDialog();
                openFileDialog.Filter = GetFileFilter();
                openFileDialog.FilterIndex = 1;
                openFileDialog.RestoreDirectory = true;
                if (openFileDialog.ShowDialog() == DialogResult.OK)
                {
                    // The UI helper is disposed before the pipeline is replaced.
                    this.m_dataFlowTaskPlusUI.Dispose();
                    using (new Microsoft.DataWarehouse.Controls.WaitCursor())
                    {
                        IXMLDOMDocument pkgXml = new DOMDocumentClass();
                        // The current task is saved first as a backup so a failed load can be
                        // rolled back through the catch block.
                        df.SaveToXML(pkgXml, null);
                        IXMLDOMDocument dFXml = new DOMDocumentClass();
                        try
                        {
                            string sFile = openFileDialog.FileName;
                            dFXml.load(sFile);
                            // Stores the chosen path in the loaded XML, so the task's DataFlowLink
                            // becomes the file path after the load.
                            dFXml.documentElement.setAttribute("DataFlowLink", sFile);
                            Update_DataFlowLinks(dFXml.documentElement);
                            RefreshScript();
                            Controls["componentTabs"].Text = Res.DataFlowTaskPlus.CloseText;
                            Controls["delete"].Enabled = false;
                        }
                        catch (Exception ex)
                        {
                            // Reloads the backup XML so the pipeline returns to its state before
                            // the link attempt, then reports the error.
                            Update_DataFlowLinks(pkgXml.documentElement);
                            UtilsUI.ShowException(ex);
                        }
                        finally
                        {
                            Marshal.ReleaseComObject(dFXml);
                            Marshal.ReleaseComObject(pkgXml);
                        }
                    }

                }
            } 
            else if (MessageBox.Show(Res.DataFlowTaskPlus.RemoveLink, Res.DataFlowTaskPlus.Task, MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
                df.DataFlowLink = string.Empty;

            // Runs on every path, including a cancelled file dialog or confirmation, so the button
            // always matches the current link state.
            UpdateLinkingText();
        }

        private void OnBtnGoToDataflow_Click(object sender, EventArgs e)
        {
            DtsxEditorUtils dtsxEditorUtils = new DtsxEditorUtils(m_serviceProvider);
            dtsxEditorUtils.SelectDataFlowTask((TaskHost)TaskHost);
            // Leaving for the data flow follows the same path as Cancel, so unsaved script edits
            // are reverted.
            OnCancel(sender, e);
        }
        private void OnTree_SelectionChanged(object sender, TreeViewEventArgs e)
        {
            UpdateLinkingText();
        }

        /// <summary>
        /// For each executable whose DTS:IDRef equals "Package\" plus the task title, replaces the
        /// first child of every DataFlow element typed DataFlow with an empty Pipeline element of
        /// version 0.
        /// </summary>
        private void Hide_CreationName(IXMLDOMDocument pkgXml)
        {
            IXMLDOMNode xmlNodeExecutable = pkgXml.documentElement.selectSingleNode("DTS:Executables");
            IXMLDOMNodeList xmlTaskHost = xmlNodeExecutable.selectNodes("DTS:Executable");
            foreach (IXMLDOMElement item in xmlTaskHost)
            {
                if ((string)item.getAttribute("DTS:IDRef") == "Package\\" + Res.DataFlowTaskPlus.Title)
                {
                    IXMLDOMNode props = item.selectSingleNode("DTS:ObjectData");
                    IXMLDOMNodeList dares = props.selectNodes("DataFlow");

                    foreach (IXMLDOMElement dare in dares)
                        if ((string)dare.getAttribute("xsi:type") == "DataFlow")
                        {
                            dare.removeChild(dare.firstChild);
                            IXMLDOMElement v = pkgXml.createElement("Pipeline");
                            v.setAttribute("version", 0);
                            dare.appendChild(v);
                        }
                    Marshal.ReleaseComObject(dares);
                    Marshal.ReleaseComObject(props);
                }
            }
            Marshal.ReleaseComObject(xmlTaskHost);
            Marshal.ReleaseComObject(xmlNodeExecutable);
        }
        /// <summary>
        /// Removes every DTS:PrecedenceConstraint directly under DTS:Executables, releasing each
        /// removed COM node.
        /// </summary>
        private void Update_Pkg(IXMLDOMDocument pkgXml)
        {
            IXMLDOMNode xmlNodeExec = pkgXml.documentElement.selectSingleNode("DTS:Executables");
            IXMLDOMNodeList xmlExecsSpecial = xmlNodeExec.selectNodes("DTS:PrecedenceConstraint");

            foreach (IXMLDOMNode item in xmlExecsSpecial)
            {
                xmlNodeExec.removeChild(item);
                Marshal.ReleaseComObject((object)item);
            }
            Marshal.ReleaseComObject(xmlExecsSpecial);
            Marshal.ReleaseComObject(xmlNodeExec);
        }
        /// <summary>
        /// Replaces the pipeline with the given XML while keeping the designer in step, using
        /// reflection on the designer serialization types. It backs up persist info, removes the
        /// designer components for pipeline components and paths, clears metadata and paths, loads
        /// the XML, registers the new components, rebuilds the diagram and reattaches events.
        /// </summary>
        private void Update_DataFlowLinks(IXMLDOMElement pkgXml)
        {
            DataFlowTaskPlus dataFlowTask = GetDataFlowTask();

            TaskHost th = (TaskHost)TaskHost;
            IDesignerHost designerHost = (IDesignerHost)((DtsContainer)th).Site.GetService(typeof(IDesignerHost));
            IDesignerSerializationManager context = (IDesignerSerializationManager)designerHost.GetService(typeof(IDesignerSerializationManager));
            DtsBaseDesigner designer = (DtsBaseDesigner)designerHost.GetDesigner(th);
            // Numbering for the new components starts one past the current component count and
            // rises by one for each component added below.
            int count = designerHost.Container.Components.Count + 1;
            Assembly serAssembly = Assembly.GetAssembly(typeof(DtrDesignerSerializer));
            Type dtrType = serAssembly.GetType("Microsoft.DataTransformationServices.Design.Serialization.DtrSerializationManager");
            Type pipeType = serAssembly.GetType("Microsoft.SqlServer.Dts.Runtime.Design.DataFlowComponentDesigner");
            Hashtable compMap = new Hashtable();

            dtrType.InvokeMember("BackupPersistInfo", BindingFlags.InvokeMethod | BindingFlags.Static | BindingFlags.Public, null, null, new object[] { ((DtsContainer)th).Parent, compMap });

            // Iterates backwards because components are removed from the same collection during
            // the loop.
            for (int i = designerHost.Container.Components.Count - 1; i >= 0; i--)
            {
                IComponent comp = designerHost.Container.Components[i];
                // Only components of the pipeline designer type or PipelinePath that the designer
                // itself tracks are removed.
                if (comp.GetType() == pipeType || comp.GetType() == typeof(PipelinePath))
                    if (this.IsValueInListbyObj(designer, comp))
                        designerHost.Container.Remove(comp);
            }
            DataFlowTaskPlus pipeLine = dataFlowTask;
            ((IDTSPipeline100)pipeLine).ComponentMetaDataCollection.RemoveAll();
            ((IDTSPipeline100)pipeLine).PathCollection.RemoveAll();

            // The collections are emptied first so the loaded XML fully replaces the existing
            // components and paths.
            dataFlowTask.LoadFromXML(pkgXml, null);

            ArrayList persiInfo = new ArrayList();
            dtrType.InvokeMember("GetPersistInfo", BindingFlags.InvokeMethod | BindingFlags.Static | BindingFlags.NonPublic, null, null, new object[] { persiInfo, th });

            foreach (IComponent item in persiInfo)
            {
                Type type = item.GetType();
                if (type == pipeType || type == typeof(PipelinePath))
                {
                    dtrType.InvokeMember("AddComponentInfo", BindingFlags.InvokeMethod | BindingFlags.Static | BindingFlags.NonPublic, null, null, new object[] { context, item, count });
                    count++;
                }
            }
            this.FixScriptLinking(designer);

            ArrayList parentData = new ArrayList();
            parentData.Add(th);
            // Events are reattached with the parent and the component map saved before the reload.
            dtrType.InvokeMember("AttachComponentEvents", BindingFlags.InvokeMethod | BindingFlags.Static | BindingFlags.Public, null, null, new object[] { context, ((DtsContainer)th).Parent, parentData, compMap });
        }
        /// <summary>
        /// Serializes only the task's ScriptTask to an XML string; Restore parses that string back.
        /// </summary>
        private string GetOldScript()
        {
            System.Xml.XmlDocument xmlDocument = new System.Xml.XmlDocument();
            GetDataFlowTask().ScriptTask.SaveToXML(xmlDocument, null);
            return xmlDocument.InnerXml;
        }
        private void Restore(string _oldScript)
        {
            m_dataFlowTaskPlusUI.Dispose();
            StringReader reader = new StringReader(_oldScript);
            System.Xml.XmlDocument xmlDoc = new System.Xml.XmlDocument();
            xmlDoc.Load(reader);
            GetDataFlowTask().ScriptTask.LoadFromXML(xmlDoc.DocumentElement, null);
        }
        /// <summary>
        /// Through reflection on the diagram's grandparent type, reinitializes the component
        /// diagram, takes its m_graphModel, sets that field to null, then calls
        /// set_SvgCanvasToModel on the old model.
        /// </summary>
        private void FixScriptLinking(DtsBaseDesigner designer)
        {
            ComponentDiagram compDiag = (ComponentDiagram)UtilsUI.GetProperty(designer, "ComponentDiagram");
            compDiag.GetType().BaseType.BaseType.InvokeMember("InitializeDiagram", BindingFlags.InvokeMethod | BindingFlags.NonPublic | BindingFlags.Instance, null, compDiag, new object[]{});

            object graphModel = compDiag.GetType().BaseType.BaseType.InvokeMember("m_graphModel", BindingFlags.GetField | BindingFlags.NonPublic | BindingFlags.Instance, null, compDiag, new object[]{});
            compDiag.GetType().BaseType.BaseType.InvokeMember("m_graphModel", BindingFlags.SetField | BindingFlags.NonPublic | BindingFlags.Instance, null, compDiag, new object[1]);
            graphModel.GetType().InvokeMember("set_SvgCanvasToModel", BindingFlags.InvokeMethod | BindingFlags.NonPublic | BindingFlags.Instance, null, graphModel, new object[]{});

        }
        /// <summary>
        /// Searches the designer's m_pipelinePathEditor values for a PipelinePath and its
        /// m_objectEditor values for any other component, matching by Equals.
        /// </summary>
        private bool IsValueInListbyObj(DtsBaseDesigner designer, IComponent value)
        {
            bool found = false;

            if (value.GetType() == typeof(PipelinePath))
            {
                foreach (IComponent item in ((IDictionary)
                    UtilsUI.GetProperty(designer, "m_pipelinePathEditor")).Values)
                {
                    if (item.Equals(value))
                    {
                        found = true;
                        break;
                    }
                }
            }
            else
            {
                foreach (IComponent item in ((IDictionary) UtilsUI.GetProperty(designer, "m_objectEditor")).Values)
                {
                    if (item.Equals(value))
                    {
                        found = true;
                        break;
                    }
                }
            }

            return found;
        }
        /// <summary>
        /// Page 0 maps to the parameters view and page 1 to the dynamic view; page 2 maps to no
        /// view, so nothing is selected there.
        /// </summary>
        private void OnTabControl_SelectionChanged(object sender, TabControlEventArgs e)
        {
            IDTSTaskUIView uiView = null;
            switch (e.TabPageIndex)
            {
                case 0:
                    uiView = params_dt;
                    break;
                case 1:
                    uiView = params_dyn;
                    break;
            }

            if (uiView !=null)
                uiView.OnSelection();


            // The previous view is told it lost selection after the new one is selected; its
            // validity result and message are ignored.
            if (m_lastUIView !=null)
            {
                bool _b = true;
                string _s = string.Empty;
                m_lastUIView.OnLoseSelection(ref _b, ref _s);                
            }
            
            m_lastUIView = uiView;

            UpdateLinkingText();
        }
        /// <summary>
        /// Disposes the parameters view's script and reselects the view so it reloads from the
        /// newly linked task.
        /// </summary>
        private void RefreshScript()
        {
            params_dt.DisposeScript();
            params_dt.OnSelection();
            UpdateLinkingText();
        }

        private string GetFileFilter()
        {
            return Res.DataFlowTaskPlus.DataFlowFilter11;
        }

        /// <summary>
        /// The script page's notice label is visible exactly while the property grid has no data
        /// source.
        /// </summary>
        private void params_dt_PropertyGridDataSourceChanged(object sender, object obj)
        {
            m_labelScript.Visible = (obj == null);
        }
    }

    /// <summary>
    /// Forwards DelayValidation and HostType to the wrapped host; InnerObject is forwarded unless
    /// the caller is named SaveToXML.
    /// </summary>
    internal sealed class DataFlowTaskObjectHostHack : IDTSObjectHost100
    {
        IDTSObjectHost100 m_objectHost;
        public DataFlowTaskObjectHostHack(IDTSObjectHost100 objectHost)
        {
            m_objectHost = objectHost;
        }
        #region IDTSObjectHost100 Members

        public bool DelayValidation
        {
            get
            {
                return m_objectHost.DelayValidation;
            }
            set
            {
                m_objectHost.DelayValidation = value;
            }
        }
        public Microsoft.SqlServer.Dts.Runtime.Wrapper.DTSObjectHostType HostType
        {
            get
            {
                return m_objectHost.HostType;
            }
        }
        public object InnerObject
        {
            get 
            {
                object res = null;
                // Frame 3 is the method three calls above this getter; when that method is named
                // SaveToXML, InnerObject returns null instead of the wrapped object.
                var callingMethodName = new System.Diagnostics.StackTrace().GetFrame(3).GetMethod().Name;
                if (callingMethodName != "SaveToXML")
                    res = m_objectHost.InnerObject;
                return res;
            }
        }

        #endregion
    }
}
