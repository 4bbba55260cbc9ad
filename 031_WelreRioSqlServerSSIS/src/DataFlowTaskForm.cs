/*
 * Provides the editor dialog for a DataFlowTaskPlus task and a pass-through wrapper for an
 * IDTSObjectHost100. The dialog takes the BaseTaskUI frame and adds a General view and a Script
 * view to the host tree. It then places a Parameters view, a Dynamic view and the original panel
 * in three tabs, and adds export, link and go-to-data-flow buttons along the bottom. The script
 * task's XML is captured on construction so Cancel can reload it. OK validates the Parameters view
 * and then the Dynamic view, commits both, and copies the name and description to the TaskHost.
 * Linking a data flow file replaces the pipeline and rebuilds the designer's path components by
 * reflection on the designer's serialization types.
 */
using System;
using System.Xml;
using System.Drawing;
using System.Windows.Forms;
using System.Collections;
using System.IO;
using System.Reflection;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Runtime.InteropServices;
using Microsoft.SqlServer.MSXML6;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Design.Controls;
using Microsoft.SqlServer.Dts.Design;
using Microsoft.SqlServer.DtsDesigner.Controls;
using Microsoft.DataWarehouse.Design;
using Microsoft.DataTransformationServices.Controls;
using Microsoft.DataTransformationServices.Design;
using Microsoft.DataTransformationServices.Design.Serialization;
using Microsoft.PackageDesignerBase;
using Microsoft.VisualStudio.PackageDesignerBase;
using Microsoft.DataWarehouse.ComponentModel;
using Microsoft.DataWarehouse.VsIntegration.Shell;
using IServiceProvider = System.IServiceProvider;
using Microsoft.VisualStudio.Shell.Interop;
using Microsoft.DataWarehouse.VsIntegration;
using Microsoft.DataWarehouse.Controls;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// The constructor's call order matters: SetupUI creates the views and finds the tree view,
    /// AddControls places them in tabs, and AddHandlers builds the buttons that UpdateControls
    /// later looks up by name.
    /// </summary>
    internal sealed class DataFlowTaskForm : BaseTaskUI
    {
        /// <summary>
        /// Cast from the constructor's connections argument and passed to both tab views'
        /// OnInitialize.
        /// </summary>
        private Microsoft.SqlServer.Dts.Runtime.Design.IDtsConnectionService m_conSvc;

        /// <summary>
        /// Disposed when the form is disposed, before a script restore and before relinking; its
        /// m_localDT feeds the Parameters view, so SetupUI needs it set.
        /// </summary>
        private DataFlowTaskPlusUI m_ui;
        /// <summary>
        /// Node returned by AddView for the General view; OnOK uses it to get that view back and
        /// read the edited name and description.
        /// </summary>
        private TreeNode m_generalNode;
        private TreeView m_treeView;

        /// <summary>
        /// XML of the script task as it was when the dialog opened; OnCancel reloads it.
        /// </summary>
        private string m_scriptBackup;
        /// <summary>
        /// Service provider handed to DtsxEditorUtils when jumping to the data flow designer.
        /// </summary>
        private IServiceProvider m_sp;

        private TabControl m_tabControl;
        private ToolTip m_tooltip;
        private ParametersView m_parametersView;
        private DataFlowDynamicView m_dynamicView;
        /// <summary>
        /// Script view registered with the task UI host; UpdateControls disables it while a data
        /// flow link is set.
        /// </summary>
        private Microsoft.DataTransformationServices.Controls.IDTSTaskUIView m_baseView;
        /// <summary>
        /// View of the last selected Parameters or Dynamic tab; it is null after the Script tab is
        /// chosen, so OnLoseSelection is only sent to those two views.
        /// </summary>
        private Microsoft.DataTransformationServices.Controls.IDTSTaskUIView m_activeView;
        private Label m_labelScript;
        private Label m_labelDataFlow;

        // complete constructor
        public DataFlowTaskForm(TaskHost taskHost, DataFlowTaskPlusUI ui, object connections, IServiceProvider sp) :
            base(Res.DataFlowTaskPlus.Title, Res.DataFlowTaskPlus.TaskIcon, Res.DataFlowTaskPlus.Description, taskHost, connections)
        {
            // A TaskHost whose inner object is not a DataFlowTaskPlus is rejected with the same
            // exception as a null one, so GetDataFlow's cast can rely on it later.
            if (taskHost == null || !(taskHost.InnerObject is DataFlowTaskPlus))
            {
                throw new ArgumentNullException("taskHost", Res.DataFlowTaskPlus.CantInitializeNonTask);
            }

            if (connections == null)
            {
                throw new ArgumentNullException("connections");
            }

            m_conSvc = (Microsoft.SqlServer.Dts.Runtime.Design.IDtsConnectionService)connections;
            m_ui = ui;
            // Taken before any view is created, so the backup holds the script exactly as loaded,
            // not as edited.
            m_scriptBackup = BackupScript();
            m_sp = sp;

            SetupUI();
            AddControls();
            AddHandlers();
        }

        /// <summary>
        /// Forwards to the Parameters view so the owner can drop its script without closing the
        /// form.
        /// </summary>
        public void DisposeScript()
        {
            m_parametersView.DisposeScript();
        }

        protected override void Dispose(bool disposing)
        {
            // m_ui is set to null after disposal, so a second Dispose call does not dispose it
            // again.
            if (m_ui != null)
            {
                m_ui.Dispose();
                m_ui = null;
            }

            base.Dispose(disposing);
        }

        protected override void OnOK(object sender, EventArgs e)
        {
            bool retval = true;
            string strValidationErrorMessage = string.Empty;
            // The Dynamic view is only validated when the Parameters view passes; the first
            // failing view's message is the one shown.
            m_parametersView.OnValidate(ref retval, ref strValidationErrorMessage);
            if (retval)
            {
                m_dynamicView.OnValidate(ref retval, ref strValidationErrorMessage);
            }

            if (retval)
            {
                // Both views write into the TaskHost before base.OnOK runs, so the base class sees
                // the committed values.
                m_parametersView.OnCommit(TaskHost);
                m_dynamicView.OnCommit(TaskHost);

                base.OnOK(sender, e);
            }
            else
            {
                // Setting DialogResult to None keeps the dialog open while the error text is shown
                // in the panelError control.
                DialogResult = DialogResult.None;
                ((DtsDialogErrorControl)Controls["panelError"]).ErrorText = strValidationErrorMessage;
            }

            // DialogResult is OK only when base.OnOK accepted the dialog, so name and description
            // are copied only on a successful close.
            if (DialogResult == DialogResult.OK)
            {
                Microsoft.SqlServer.Dts.Runtime.TaskHost taskHost = (Microsoft.SqlServer.Dts.Runtime.TaskHost)TaskHost;
                GeneralView generalView = (GeneralView)(object)DTSTaskUIHost.GetView(m_generalNode);
                try
                {
                    taskHost.Name = generalView.Config.Name;
                    if (taskHost.Name != null)
                    {
                        // Surrounding spaces are trimmed, for example "  Load  " is stored as
                        // "Load"; a null name is left as null.
                        taskHost.Name = taskHost.Name.Trim();
                    }
                    taskHost.Description = generalView.Config.Description;
                }
                catch (Exception ex)
                {
                    // A failure while setting the name or description is shown to the user but
                    // does not reopen the dialog.
                    UtilsUI.ShowException(ex);
                }
            }
        }

        protected override void OnCancel(object sender, EventArgs e)
        {
            // Restores the script task to its state at construction, undoing edits made through
            // the views, then closes without calling the base handler.
            RestoreScript(m_scriptBackup);
            Close();
        }

        private DataFlowTaskPlus GetDataFlow()
        {
            // The cast holds because the constructor rejects hosts with any other inner object.
            return (DataFlowTaskPlus)((Microsoft.SqlServer.Dts.Runtime.TaskHost)TaskHost).InnerObject;
        }

        #region GUI
        /// <summary>
        /// Refreshes the link button's picture and tooltip, enables the Script view and sets the
        /// link label's visibility from the current DataFlowLink.
        /// </summary>
        private void UpdateControls()
        {
            Button buttonConnection = (Button)Controls["buttonConnection"];
            // This is the label added under the name labelDataFlow in AddHandlers, not the
            // m_labelDataFlow field placed on the Dynamic tab.
            Label labelDataFlow = (Label)Controls["labelDataFlow"];

            string link = GetDataFlow().DataFlowLink;

            bool linked = !string.IsNullOrEmpty(link);

            if (linked)
            {
                buttonConnection.BackgroundImage = Res.DataFlowTaskPlus.UnlinkPic;
                m_tooltip.SetToolTip(buttonConnection, string.Format(Res.DataFlowTaskPlus.RemoveLinkDataFlowTT_1P, link));
            }
            else
            {
                buttonConnection.BackgroundImage = Res.DataFlowTaskPlus.LinkPic;
                m_tooltip.SetToolTip(buttonConnection, Res.DataFlowTaskPlus.LinkDataFlowTT);
            }

            ((Control)(object)m_baseView).Enabled = !linked;
            // Shown only when all four hold: the Dynamic tab (index 1) is selected, a tree node is
            // selected, its text is "Script", and a link is set.
            labelDataFlow.Visible = m_tabControl.SelectedIndex == 1 && m_treeView.SelectedNode != null && m_treeView.SelectedNode.Text == "Script" && linked;
        }

        /// <summary>
        /// Registers the General and Script views with the task UI host; the Parameters and Dynamic
        /// views are created here but only placed in tabs by AddControls.
        /// </summary>
        private void SetupUI()
        {
            GeneralView generalView = new GeneralView();
            Microsoft.SqlServer.Dts.Runtime.TaskHost taskHost = (Microsoft.SqlServer.Dts.Runtime.TaskHost)TaskHost;
            generalView.Config.ShowDatabase = false;
            generalView.Config.Name = taskHost.Name;
            generalView.Config.Description = taskHost.Description;

            m_generalNode = DTSTaskUIHost.AddView(
                Res.DataFlowTaskPlus.GeneralTab,
                (Microsoft.DataTransformationServices.Controls.IDTSTaskUIView)(object)generalView,
                null);

            m_parametersView = new DataFlowParametersView();
            // The Parameters view gets the data shared through m_ui, so m_ui must be assigned
            // before this runs.
            m_parametersView.LocalDT = m_ui.m_localDT;

            m_dynamicView = new DataFlowDynamicView();

            m_baseView = new DataFlowScriptView(m_ui);
            DTSTaskUIHost.AddView(Res.DataFlowTaskPlus.ScriptTab, m_baseView, null);

            // panelUp holds the host's tree view and view area; AddControls later moves this panel
            // into the Script tab.
            Control control = Controls["panelUp"];
            m_treeView = (TreeView)control.Controls["treeViewTasks"];

            m_treeView.SelectedNode = m_treeView.Nodes[0];
        }

        /// <summary>
        /// Builds a tab control over panelUp's bounds with tabs at index 0 Parameters, 1 Dynamic
        /// and 2 Script, and moves panelUp into the Script tab.
        /// </summary>
        private void AddControls()
        {
            m_labelScript = CreateLabel();
            m_labelScript.Text = Res.DataFlowTaskPlus.UsePropertiesForScript;

            m_labelDataFlow = CreateLabel();
            m_labelDataFlow.Text = Res.DataFlowTaskPlus.DataFlowLinkedText;

            Control baseView = Controls["panelDynamicView"];
            Control baseParent = Controls["panelUp"];

            TabPage tabPageParameters = new TabPage();
            TabPage tabPageDynamic = new TabPage();
            TabPage tabPageBase = new TabPage();

            tabPageParameters.Controls.Add(m_labelScript);
            tabPageDynamic.Controls.Add(m_labelDataFlow);
            m_tabControl = new TabControl();
            m_tabControl.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            m_tabControl.Controls.Add(tabPageParameters);
            m_tabControl.Controls.Add(tabPageDynamic);
            m_tabControl.Controls.Add(tabPageBase);
            m_tabControl.Location = new Point(baseParent.Left, baseParent.Top);
            m_tabControl.Name = "tabControl";
            m_tabControl.SelectedIndex = 0;
            m_tabControl.Size = new Size(baseParent.Width, baseParent.Height);
            m_tabControl.TabIndex = baseView.TabIndex + 1;

            // Tab 0 maps to the Parameters view and tab 1 to the Dynamic view; tab 2 maps to no
            // view, so m_activeView becomes null there.
            m_tabControl.Selected += new TabControlEventHandler(
                delegate (object s, TabControlEventArgs e)
                {
                    Microsoft.DataTransformationServices.Controls.IDTSTaskUIView view = null;

                    switch (e.TabPageIndex)
                    {
                        case 0:
                            view = m_parametersView;
                            break;
                        case 1:
                            view = m_dynamicView;
                            break;
                    }

                    if (view != null)
                    {
                        // The new view is selected before the old one is told it lost selection.
                        view.OnSelection();
                    }

                    if (m_activeView != null)
                    {
                        bool retval = true;
                        string strValidationErrorMessage = string.Empty;
                        // The result and message from OnLoseSelection are not used, so switching
                        // tabs goes ahead even when the old view reports a problem.
                        m_activeView.OnLoseSelection(ref retval, ref strValidationErrorMessage);
                    }

                    m_activeView = view;

                    // Refreshes the link label, whose visibility depends on which tab is selected.
                    UpdateControls();
                }
            );

            tabPageParameters.Location = new Point(0, 0);
            tabPageParameters.Name = "tabPageParameters";
            tabPageParameters.Padding = new Padding(3);
            tabPageParameters.Size = new Size(baseParent.Width, baseParent.Height);
            tabPageParameters.TabIndex = m_tabControl.TabIndex + 1;
            tabPageParameters.Text = "Parameters";
            tabPageParameters.UseVisualStyleBackColor = true;
            tabPageParameters.Controls.Add(m_parametersView);

            tabPageDynamic.Location = new Point(0, 0);
            tabPageDynamic.Name = "tabPageDynamic";
            tabPageDynamic.Padding = new Padding(3);
            tabPageDynamic.Size = new Size(baseParent.Width, baseParent.Height);
            tabPageDynamic.TabIndex = tabPageParameters.TabIndex + 1;
            tabPageDynamic.Text = "Dynamic";
            tabPageDynamic.UseVisualStyleBackColor = true;
            tabPageDynamic.Controls.Add(m_dynamicView);

            tabPageBase.Location = new Point(0, 0);
            tabPageBase.Name = "tabPageBase";
            tabPageBase.Padding = new Padding(3);
            tabPageBase.Size = new Size(baseParent.Width, baseParent.Height);
            tabPageBase.TabIndex = tabPageDynamic.TabIndex + 1;
            tabPageBase.Text = "Script";
            tabPageBase.UseVisualStyleBackColor = true;

            m_parametersView.Dock = DockStyle.Fill;
            m_parametersView.Location = new Point(0, 0);
            m_parametersView.Name = "parametersView";
            m_parametersView.Size = new Size(baseParent.Width, baseParent.Height);
            m_parametersView.TabIndex = tabPageBase.TabIndex + 1;
            m_parametersView.PropertyGridDataSourceChanged += new ParametersView.PropertyGridDataSourceChangedHandler(parametersView_PropertyGridDataSourceChanged);
            // The Parameters view is initialized and selected right away because tab 0 is the
            // selected tab at this point; the Dynamic view is only initialized.
            m_parametersView.OnInitialize(DTSTaskUIHost, null, TaskHost, m_conSvc);
            m_parametersView.OnSelection();

            m_dynamicView.Dock = DockStyle.Fill;
            m_dynamicView.Location = new Point(0, 0);
            m_dynamicView.Name = "dynamicView";
            m_dynamicView.Size = new Size(baseParent.Width, baseParent.Height);
            m_dynamicView.TabIndex = m_parametersView.TabIndex + 1;
            m_dynamicView.OnInitialize(DTSTaskUIHost, null, TaskHost, m_conSvc);

            // Re-parenting panelUp puts the tree view and the host's views, including General and
            // Script, inside the Script tab.
            baseParent.Parent = tabPageBase;

            baseParent.Dock = DockStyle.Fill;
            baseParent.Location = new Point(0, 0);
            // The size is set to its current value; Dock Fill then sizes the panel to the tab
            // page.
            baseParent.Size = new Size(baseParent.Width, baseParent.Height);

            Controls.Add(m_tabControl);

            // Brought to the front so the message labels cover the views docked in the same tab
            // pages.
            m_labelScript.BringToFront();
            m_labelDataFlow.BringToFront();

            // The Dynamic tab's message label is shown only when the Dynamic view has nothing to
            // show.
            m_labelDataFlow.Visible = m_dynamicView.IsEmpty;
            // The dialog opens on the Dynamic tab.
            m_tabControl.SelectedTab = tabPageDynamic;
        }

        /// <summary>
        /// Adds three small buttons along the bottom left, aligned with buttonFinish's top, plus a
        /// tooltip and the link label, then refreshes their state.
        /// </summary>
        private void AddHandlers()
        {
            Control buttonFinish = Controls["buttonFinish"];

            m_treeView.AfterSelect += new TreeViewEventHandler(m_treeView_AfterSelect);

            m_tooltip = new ToolTip();
            m_tooltip.AutoPopDelay = 5000;
            m_tooltip.InitialDelay = 1000;
            m_tooltip.ReshowDelay = 500;
            m_tooltip.ShowAlways = true;

            Button buttonExport = new Button();
            buttonExport.BackgroundImage = Res.DataFlowTaskPlus.ExportPic;
            buttonExport.BackgroundImageLayout = ImageLayout.Zoom;
            // Buttons sit left to right with 5 pixel gaps: if the tab control's left is 10, export
            // is at x 10 (width 26), link at 41 and open data flow at 72.
            buttonExport.Location = new Point(m_tabControl.Left, buttonFinish.Top);
            buttonExport.Size = new Size(26, 23);
            buttonExport.TabStop = buttonFinish.TabStop;
            buttonExport.TabIndex = m_dynamicView.TabIndex + 1;
            buttonExport.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            buttonExport.DialogResult = DialogResult.None;
            buttonExport.CausesValidation = false;
            buttonExport.Name = "buttonExport";
            Controls.Add(buttonExport);
            buttonExport.Click += new EventHandler(delegate (object sender, EventArgs e)
            {
                // Export writes the data flow's XML to a chosen file with indentation.
                SaveFileDialog saveFileDialog = new SaveFileDialog();
                saveFileDialog.Filter = DataFlowFilter;
                saveFileDialog.FilterIndex = 1;
                saveFileDialog.RestoreDirectory = true;

                if (saveFileDialog.ShowDialog() == DialogResult.OK)
                {
                    IXMLDOMDocument xmlDocument = new DOMDocumentClass();
                    string link = GetDataFlow().DataFlowLink;
                    // The link is cleared while saving so the exported XML does not carry it, and
                    // the finally block puts it back even if saving fails.
                    GetDataFlow().DataFlowLink = string.Empty;

                    try
                    {
                        GetDataFlow().SaveToXML(xmlDocument, null);

                        XmlTextWriter xmlTextWriter = new XmlTextWriter(saveFileDialog.OpenFile(), null);
                        xmlTextWriter.Formatting = Formatting.Indented;
                        // The MSXML output is re-parsed into a document that is then saved through
                        // the indented writer.
                        Utils.LoadXmlDocSafe(xmlDocument.documentElement.xml).Save(xmlTextWriter);

                        xmlTextWriter.Flush();
                        xmlTextWriter.Close();
                    }
                    finally
                    {
                        GetDataFlow().DataFlowLink = link;
                        Marshal.ReleaseComObject(xmlDocument);
                    }
                }
            }
            );
            m_tooltip.SetToolTip(buttonExport, Res.DataFlowTaskPlus.ExportDataFlowTT);

            Button buttonConnection = new Button();
            buttonConnection.BackgroundImageLayout = ImageLayout.Zoom;
            buttonConnection.Location = new Point(buttonExport.Left + buttonExport.Width + 5, buttonFinish.Top);
            buttonConnection.Size = buttonExport.Size;
            buttonConnection.TabStop = buttonFinish.TabStop;
            buttonConnection.TabIndex = buttonExport.TabIndex + 1;
            buttonConnection.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            buttonConnection.DialogResult = DialogResult.None;
            buttonConnection.CausesValidation = false;
            buttonConnection.Name = "buttonConnection";
            Controls.Add(buttonConnection);
            buttonConnection.Click += new EventHandler(delegate (object sender, EventArgs e)
            {
                DataFlowTaskPlus dataFlow = GetDataFlow();
                // An empty link means the button links a file; otherwise it offers to remove the
                // existing link.
                if (string.IsNullOrEmpty(dataFlow.DataFlowLink))
                {
                    OpenFileDialog openFileDialog = new OpenFileDialog();
                    openFileDialog.Filter = DataFlowFilter;
                    openFileDialog.FilterIndex = 1;
                    openFileDialog.RestoreDirectory = true;

                    if (openFileDialog.ShowDialog() == DialogResult.OK)
                    {
                        // m_ui is disposed before the pipeline is replaced by the relink.
                        m_ui.Dispose();

                        WaitCursor wc = new WaitCursor();

                        IXMLDOMDocument doc = new DOMDocumentClass();
                        // The current pipeline is saved first so it can be reloaded through
                        // RelinkDataFlow if loading the chosen file fails.
                        dataFlow.SaveToXML(doc, null);

                        IXMLDOMDocument link = new DOMDocumentClass();
                        try
                        {
                            string fileName = openFileDialog.FileName;
                            link.load(fileName);
                            // The chosen path is recorded as the dtsinfopath attribute on the
                            // loaded root before it is loaded into the task.
                            link.documentElement.setAttribute("dtsinfopath", fileName);

                            RelinkDataFlow(link.documentElement);
                            UpdateNewLink();
                            // After a successful link, Finish is disabled and Cancel becomes
                            // Close, so the dialog can only be left through OnCancel.
                            Controls["buttonCancel"].Text = Res.DataFlowTaskPlus.CloseText;
                            Controls["buttonFinish"].Enabled = false;
                        }
                        catch (Exception ex)
                        {
                            // Reloads the pipeline saved before the attempt, then reports the
                            // error.
                            RelinkDataFlow(doc.documentElement);
                            UtilsUI.ShowException(ex);
                        }
                        finally
                        {
                            Marshal.ReleaseComObject(link);
                            Marshal.ReleaseComObject(doc);
                            wc.Dispose();
                        }
                    }
                }
                else
                {
                    DialogResult result = MessageBox.Show(Res.DataFlowTaskPlus.RemoveLink, Res.DataFlowTaskPlus.Task, MessageBoxButtons.OKCancel, MessageBoxIcon.Question);
                    if (result == DialogResult.OK)
                    {
                        // Removing a link only clears DataFlowLink; the pipeline loaded from the
                        // file stays in the task.
                        dataFlow.DataFlowLink = string.Empty;
                    }
                }

                // Runs after every outcome so the button picture, tooltip and Script view state
                // match the current link.
                UpdateControls();
            });

            Button buttonOpenDataFlow = new Button();
            buttonOpenDataFlow.BackgroundImage = Res.DataFlowTaskPlus.DataFlow;
            buttonOpenDataFlow.BackgroundImageLayout = ImageLayout.Zoom;
            buttonOpenDataFlow.Location = new Point(buttonConnection.Right + 5, buttonFinish.Top);
            buttonOpenDataFlow.Size = buttonExport.Size;
            buttonOpenDataFlow.TabStop = buttonFinish.TabStop;
            buttonOpenDataFlow.TabIndex = buttonExport.TabIndex + 2;
            buttonOpenDataFlow.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            buttonOpenDataFlow.DialogResult = DialogResult.None;
            buttonOpenDataFlow.CausesValidation = false;
            buttonOpenDataFlow.Name = "buttonDataFlow";
            buttonOpenDataFlow.Click += new EventHandler(delegate (object sender, EventArgs e)
            {
                DtsxEditorUtils dtsxEditorUtils = new DtsxEditorUtils(m_sp);
                // Selects this task in the data flow designer, then leaves through OnCancel, which
                // restores the script backup and closes.
                dtsxEditorUtils.SelectDataFlowTask((Microsoft.SqlServer.Dts.Runtime.TaskHost)TaskHost);

                OnCancel(sender, e);
            }
            );

            m_tooltip.SetToolTip(buttonOpenDataFlow, Res.DataFlowTaskPlus.GoToDataFlow);
            Controls.Add(buttonOpenDataFlow);

            Label labelDataFlow = new Label();
            // Placed 25 pixels right of the tree view and 12 pixels above the tab control, as wide
            // as the Script view.
            labelDataFlow.Location = new Point(m_treeView.Left + m_treeView.Width + 25, m_tabControl.Top - 12);
            labelDataFlow.Size = new Size(((Control)(object)m_baseView).Width, 18);
            labelDataFlow.Name = "labelDataFlow";
            labelDataFlow.Text = Res.DataFlowTaskPlus.DataFlowLinkedText;
            labelDataFlow.Visible = false;
            Controls.Add(labelDataFlow);

            UpdateControls();
        }

        /// <summary>
        /// Builds a label that fills its parent with centered text, used for the messages laid over
        /// the tab views.
        /// </summary>
        private static Label CreateLabel()
        {
            return new Label
            {
                Dock = DockStyle.Fill,
                TextAlign = ContentAlignment.MiddleCenter
            };
        }
        #endregion

        #region Handlers
        /// <summary>
        /// The link label's visibility depends on the selected tree node, so each selection
        /// refreshes it.
        /// </summary>
        void m_treeView_AfterSelect(object sender, TreeViewEventArgs e)
        {
            UpdateControls();
        }
        #endregion

        #region IO
        /// <summary>
        /// For each executable whose CreationName is the ForEachAdoPlusEnumerator, replaces the
        /// first child of every property named Script with a new DesignTimeProperties element.
        /// </summary>
        private void SaveScript(IXMLDOMDocument xmlDocument)
        {
            IXMLDOMNode nodeExecutables = xmlDocument.documentElement.selectSingleNode("DTS:Executables");
            IXMLDOMNodeList erxecutables = nodeExecutables.selectNodes("DTS:Executable");
            foreach (IXMLDOMElement xmlElement in erxecutables)
            {
                if ((string)xmlElement.getAttribute("DTS:CreationName") == "DTSForEach.ForEachAdoPlusEnumerator")
                {
                    IXMLDOMNode daNode = xmlElement.selectSingleNode("DTS:ObjectData/EnumeratorObject");
                    IXMLDOMNodeList nodeList = daNode.selectNodes("DTS:Property");

                    foreach (IXMLDOMElement node in nodeList)
                    {
                        if ((string)node.getAttribute("DTS:Name") == "Script")
                        {
                            node.removeChild(node.firstChild);

                            IXMLDOMElement newNode = xmlDocument.createElement("DTS:DesignTimeProperties");
                            newNode.setAttribute("xml:space", 0);
                            node.appendChild(newNode);
                        }
                    }

                    // The COM lists and nodes are released explicitly after use rather than left
                    // to the runtime.
                    Marshal.ReleaseComObject(nodeList);
                    Marshal.ReleaseComObject(daNode);
                }
            }

            Marshal.ReleaseComObject(erxecutables);
            Marshal.ReleaseComObject(nodeExecutables);
        }

        /// <summary>
        /// Removes every Executable element under the root's Executables node, releasing each
        /// removed node.
        /// </summary>
        private void RemoveScript(IXMLDOMDocument xmlDocument)
        {
            IXMLDOMNode nodeExecutables = xmlDocument.documentElement.selectSingleNode("DTS:Executables");
            IXMLDOMNodeList erxecutables = nodeExecutables.selectNodes("DTS:Executable");
            foreach (IXMLDOMNode node in erxecutables)
            {
                nodeExecutables.removeChild(node);
                Marshal.ReleaseComObject(node);
            }

            Marshal.ReleaseComObject(erxecutables);
            Marshal.ReleaseComObject(nodeExecutables);
        }

        /// <summary>
        /// Replaces the task's pipeline with the given XML and keeps the designer in step with it.
        /// It removes the old path components the designer tracks, clears and reloads the pipeline,
        /// adds the new path components, rebuilds the connection list and signals the load.
        /// </summary>
        private void RelinkDataFlow(IXMLDOMElement xmlReader)
        {
            DataFlowTaskPlus dataFlow = GetDataFlow();
            Microsoft.SqlServer.Dts.Runtime.TaskHost taskHost = (Microsoft.SqlServer.Dts.Runtime.TaskHost)TaskHost;
            IDesignerHost host = (IDesignerHost)taskHost.Site.GetService(typeof(IDesignerHost));
            IDesignerSerializationManager m_desSerMan = (IDesignerSerializationManager)host.GetService(typeof(IDesignerSerializationManager));
            DtsBaseDesigner designer = (DtsBaseDesigner)(object)host.GetDesigner(taskHost);

            // Taken before any removal; with 12 components in the container the first added
            // component gets 13, and each later one gets one more.
            int uniqueID = host.Container.Components.Count + 1;

            Assembly sqlManasged = Assembly.GetAssembly(typeof(DtrDesignerSerializer));
            // Both types are looked up by name in the assembly containing DtrDesignerSerializer,
            // because the methods called below are reached through reflection.
            Type ds2EDType = sqlManasged.GetType("Microsoft.DataTransformationServices.Design.Serialization.SerializationNotificationHandler");
            Type pathType = sqlManasged.GetType("Microsoft.DataTransformationServices.PipelinePath");
            Hashtable mapping = new Hashtable();

            MethodInfo mi = ds2EDType.GetMethod("SetupSerializationNotificationHandler", BindingFlags.Static | BindingFlags.Public);
            // The mapping table filled here is passed again to OnDesignerLoaded at the end, so
            // both calls share one table.
            mi.Invoke(null, new object[] { taskHost.Parent, mapping });

            // remove old tasks
            for (int i = host.Container.Components.Count - 1; i >= 0; i--)
            {
                IComponent component = host.Container.Components[i];
                Type type = component.GetType();

                // Only path components are considered, and only those that DoesContain finds in
                // the designer's own collections are removed.
                if (type == pathType || type == typeof(Microsoft.DataTransformationServices.PipelinePath))
                {
                    if (DoesContain(designer, component))
                    {
                        host.Container.Remove(component);
                    }
                }
            }

            ((IDTSPipeline100)dataFlow).ComponentMetaDataCollection.RemoveAll();
            ((IDTSPipeline100)dataFlow).PathCollection.RemoveAll();
            // The metadata and path collections are emptied just before this load.
            dataFlow.LoadFromXML(xmlReader, null);

            // add new tasks
            ArrayList al = new ArrayList();
            mi = ds2EDType.GetMethod("GetTaskStatements", BindingFlags.Static | BindingFlags.NonPublic);
            // GetTaskStatements fills the list with the components built for the newly loaded
            // pipeline.
            mi.Invoke(null, new object[] { al, taskHost });
            foreach (IComponent c in al)
            {
                Type type = c.GetType();
                if (type == pathType || type == typeof(Microsoft.DataTransformationServices.PipelinePath))
                {
                    mi = ds2EDType.GetMethod("AddComponentToDesigner", BindingFlags.Static | BindingFlags.NonPublic);
                    mi.Invoke(null, new object[] { m_desSerMan, c, uniqueID });
                    uniqueID++;
                }
            }

            // make sure if connectionWatcher exist
            EnsureConnectionWatcher(designer);

            // call to set Designers Data Sources
            ArrayList sourceArray = new ArrayList();
            // Only this task host is passed as the source for OnDesignerLoaded.
            sourceArray.Add(taskHost);
            mi = ds2EDType.GetMethod("OnDesignerLoaded", BindingFlags.Static | BindingFlags.Public);
            mi.Invoke(null, new object[] { m_desSerMan, taskHost.Parent, sourceArray, mapping });
        }
        #endregion

        #region Helpers
        /// <summary>
        /// Serializes the task's ScriptTask into an XmlDocument and returns it as a string, so it
        /// can be reloaded later.
        /// </summary>
        private string BackupScript()
        {
            XmlDocument doc = new XmlDocument();
            GetDataFlow().ScriptTask.SaveToXML(doc, null);
            return doc.InnerXml;
        }

        /// <summary>
        /// Disposes m_ui first, then parses the saved string and loads it back into the ScriptTask.
        /// </summary>
        private void RestoreScript(string script)
        {
            m_ui.Dispose();

            StringReader read = new StringReader(script);
            XmlDocument doc = new XmlDocument();
            doc.Load(read);
            GetDataFlow().ScriptTask.LoadFromXML(doc.DocumentElement, null);
        }

        /// <summary>
        /// Works on the diagram's grandparent type: it creates a connection watcher, reads it from
        /// fConnectionWatcher, sets that field to null, and then builds the connection list on the
        /// watcher it read.
        /// </summary>
        private void EnsureConnectionWatcher(DtsBaseDesigner designer)
        {
            // make sure if connectionWatcher exist
            ComponentDiagram diagram = (ComponentDiagram)UtilsUI.GetProperty(designer, "Diagram");
            Type diagramType = ((object)diagram).GetType().BaseType.BaseType;
            diagramType.InvokeMember("CreateConnectionWatcher", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.InvokeMethod, null, diagram, new object[] { });
            object fConn = diagramType.InvokeMember("fConnectionWatcher", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.GetField, null, diagram, new object[] { });
            diagramType.InvokeMember("fConnectionWatcher", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.SetField, null, diagram, new object[] { null });

            Type t = fConn.GetType();
            t.InvokeMember("CreateConnectionList", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.InvokeMethod, null, fConn, new object[] { });
        }

        /// <summary>
        /// Compares by Equals. Components of the PipelinePath type are searched in the designer's
        /// PipelineComponentManager values, and all others in its Connections values.
        /// </summary>
        private bool DoesContain(DtsBaseDesigner designer, IComponent component)
        {
            bool found = false;
            if (component.GetType() == typeof(Microsoft.DataTransformationServices.PipelinePath))
            {
                foreach (object obj in ((IDictionary)UtilsUI.GetProperty(designer, "PipelineComponentManager")).Values)
                {
                    if (((IComponent)obj).Equals(component))
                    {
                        found = true;
                        break;
                    }
                }

                return found;
            }

            foreach (object obj in ((IDictionary)UtilsUI.GetProperty(designer, "Connections")).Values)
            {
                if (((IComponent)obj).Equals(component))
                {
                    found = true;
                    break;
                }
            }

            return found;
        }
        #endregion

        /// <summary>
        /// Called after a successful relink: the Parameters view drops its script and is reselected
        /// so it reloads, then the buttons and labels are refreshed.
        /// </summary>
        private void UpdateNewLink()
        {
            m_parametersView.DisposeScript();
            m_parametersView.OnSelection();

            UpdateControls();
        }

        /// <summary>
        /// Shared by the export save dialog and the link open dialog.
        /// </summary>
        private string DataFlowFilter
        {
            get
            {
                return Res.DataFlowTaskPlus.DataFlowFilter17;
            }
        }

        /// <summary>
        /// The script hint label is shown only while the property grid has no object to display.
        /// </summary>
        private void parametersView_PropertyGridDataSourceChanged(object sender, object obj)
        {
            m_labelScript.Visible = obj == null;
        }
    }

    /// <summary>
    /// Wraps another IDTSObjectHost100 and forwards DelayValidation and HostType to it. InnerObject
    /// is forwarded too, except when the calling chain includes a method named ShowScriptException.
    /// </summary>
    internal sealed class DataFlowTaskObjectHostHack : IDTSObjectHost100
    {
        private IDTSObjectHost100 m_conSvc;

        public DataFlowTaskObjectHostHack(IDTSObjectHost100 conSvc)
        {
            m_conSvc = conSvc;
        }

        #region IDTSObjectHost Members
        public bool DelayValidation
        {
            get
            {
                return m_conSvc.DelayValidation;
            }
            set
            {
                m_conSvc.DelayValidation = value;
            }
        }

        public DTSObjectHostType HostType
        {
            get
            {
                return m_conSvc.HostType;
            }
        }

        public object InnerObject
        {
            get
            {
                object innerObject = null;
                // Frame 0 is this getter, so frame 3 is the method three calls above it; when that
                // method is ShowScriptException the getter returns null instead of the wrapped
                // object.
                System.Diagnostics.StackFrame stackFrame = new System.Diagnostics.StackTrace().GetFrame(3);
                if (stackFrame.GetMethod().Name != "ShowScriptException")
                {
                    innerObject = m_conSvc.InnerObject;
                }

                return innerObject;
            }
        }
        #endregion
    }
}
