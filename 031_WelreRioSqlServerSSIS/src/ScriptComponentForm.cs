/*
 * Extends a script component editor dialog with a parameters view, export of the component's
 * definition to an XML file, and linking of the component to such a file. SetupDialog rearranges
 * the base dialog's controls by name: it moves panelAdvanced into the advanced tab, adds export
 * and link buttons beside Cancel, and hooks the design-script, OK, export, link and tree-selection
 * handlers. Export serializes the component metadata with the pipeline XML serializer and strips
 * some properties before writing it. Linking loads a file's XML into the component after version,
 * class and upstream checks, and prunes connections, inputs and outputs to match the file through
 * reflection. If that fails, it reloads a backup of the earlier XML, and either way the dialog is
 * then left closable only. The mappings tab is inserted or removed depending on whether the
 * parameter setup object carries a column-mappings attribute.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using Microsoft.DataTransformationServices.DataFlowUI;
using Microsoft.DataWarehouse.Controls;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.ScriptComponentUI;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Design;

namespace WelreRio.SqlServer.SSIS
{
    internal sealed class ScriptComponentForm : BaseScriptComponentForm
    {
        // dialog
        private ComponentParametersView m_paramsView;

        // backup for restore
        private DataFlowComponentUI m_backup_ui;
        /// <summary>
        /// The component being edited; its ScriptLink drives the link button's state, and its
        /// metadata is what export serializes and linking overwrites.
        /// </summary>
        private ScriptComponentHostPlus m_backup_component;
        /// <summary>
        /// Read by reflection from the UI object's DesigntimeObjectWrapper property;
        /// _ReloadComponent calls ProvideComponentProperties on it after a script is loaded.
        /// </summary>
        private Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSDesigntimeComponent100 m_ShimDTC;

        public ScriptComponentForm(ScriptComponentUI scriptComponentUI, ScriptComponentHostPlus scriptComponentDTS)
            : base(scriptComponentUI, scriptComponentDTS, true)
        {
            // m_paramsView is not set here; it is assigned only in _CreateParamsView, which must
            // therefore run before SetupDialog uses it.
            m_backup_ui = scriptComponentUI;
            m_backup_component = scriptComponentDTS;
            m_ShimDTC = (Microsoft.SqlServer.Dts.Pipeline.Wrapper.IDTSDesigntimeComponent100)UtilsUI.GetProperty(scriptComponentUI, "DesigntimeObjectWrapper"); 
        }

        public override void SetupDialog()
        {
            Control controlScript = this.Controls["panelBase"].Controls["panelMain"].Controls["panelScript"];
            // The script panel comes in two layouts: panelConnections is either a direct child or
            // sits inside the panel's first child control. bHasMappings is true for the nested
            // layout, and both the lookup and the tab sizing below branch on it.
            bool bHasMappings = controlScript.Controls["panelConnections"] == null;
            connectionsCtrl = bHasMappings ? controlScript.Controls[0].Controls["panelConnections"] : controlScript.Controls["panelConnections"];
            Button buttonOK = (Button)this.Controls["buttonOK"];

            // controls to remove/resize
            Control controlCancel = this.Controls["buttonCancel"];
            Control buttonConnectionManagers = this.Controls["panelAdvanced"];

            base.SetupDialog();

            // In the nested layout the tab control takes panelAdvanced's size; otherwise it is
            // widened so its right edge meets Cancel's right edge, e.g. Left 12 and Cancel.Right
            // 540 give a width of 528.
            if(bHasMappings)
                tabControl.Size = buttonConnectionManagers.Size;
            else
                tabControl.Width = controlCancel.Right - tabControl.Left;

            // parent/setup instruction panel
            buttonConnectionManagers.Parent = null;
            buttonConnectionManagers.Anchor = AnchorStyles.None;
            buttonConnectionManagers.Dock = DockStyle.Fill;
            buttonConnectionManagers.Location = new Point(0, 0);
            buttonConnectionManagers.Size = tabAdvanced.Size;
            buttonConnectionManagers.Parent = tabAdvanced;

            m_paramsView.SetComponent(m_backup_component);
            m_paramsView.SetServiceProvider(m_serviceProvider);

            // The connection service comes from the task host's site, so m_taskHost must be a
            // DtsContainer with a site or this line throws.
            IDtsConnectionService connectionService = (IDtsConnectionService)((Microsoft.SqlServer.Dts.Runtime.DtsContainer)m_taskHost).Site.GetService(typeof(IDtsConnectionService));
            m_paramsView.OnInitialize(null, null, m_taskHost, connectionService);
            m_paramsView.OnSelection();

            Control groupScript = buttonConnectionManagers.Controls["panelMain"].Controls["groupScript"];
            // The design-script button is found either directly in groupScript or inside its first
            // child; a missing name yields null, which lets ?? try the second location.
            buttonDesignScript = (Button)groupScript.Controls["buttonDesignScript"] ?? (Button)groupScript.Controls[0].Controls["buttonDesignScript"];
            // The original caption is kept so _RefreshScriptLink can restore it once a link is
            // removed.
            m_designScriptText = buttonDesignScript.Text;
            buttonDesignScript.Click += new EventHandler(buttonDesignScript_OnClick);

            buttonOK.Click += new EventHandler(buttonOK_OnClick);

            // tooltips
            m_tooltip = new ToolTip();
            // Delays are in milliseconds: a tip shows after 1 s, stays 5 s, and takes 0.5 s to
            // reappear when moving between controls.
            m_tooltip.AutoPopDelay = 5000;
            m_tooltip.InitialDelay = 1000;
            m_tooltip.ReshowDelay = 500;
            m_tooltip.ShowAlways = true;

            // create export button
            {
                Button buttonExport = new Button();
                buttonExport.Image = Res.ScriptComponentPlus.ExportIcon.ToBitmap();
                // The 26x23 export button sits at the tab control's left edge on Cancel's row and
                // comes right after Cancel in tab order. DialogResult None and CausesValidation
                // false let it run without closing the form or triggering validation.
                buttonExport.Location = new Point(tabControl.Left, controlCancel.Top);
                buttonExport.Size = new Size(26, 23);
                buttonExport.TabStop = controlCancel.TabStop;
                buttonExport.TabIndex = controlCancel.TabIndex + 1;
                buttonExport.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
                buttonExport.DialogResult = DialogResult.None;
                buttonExport.CausesValidation = false;
                buttonExport.Name = "buttonExport";
                this.Controls.Add(buttonExport);

                // event
                buttonExport.Click += new EventHandler(buttonExport_OnClick);
                m_tooltip.SetToolTip(buttonExport, Res.ScriptComponentPlus.ExportScriptTT);
            }

            // create script link button
            Button buttonScriptLink = new Button();
            // Offset by the export button's 26 px width plus a 5 px gap, so with tabControl.Left
            // 12 the link button starts at x 43.
            buttonScriptLink.Location = new Point(tabControl.Left + 26 + 5, controlCancel.Top);
            buttonScriptLink.Size = new Size(26, 23);
            buttonScriptLink.TabStop = controlCancel.TabStop;
            buttonScriptLink.TabIndex = controlCancel.TabIndex + 2;
            buttonScriptLink.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            buttonScriptLink.DialogResult = DialogResult.None;
            buttonScriptLink.CausesValidation = false;
            buttonScriptLink.Name = "buttonScriptLink";
            this.Controls.Add(buttonScriptLink);

            // event
            buttonScriptLink.Click += new EventHandler(buttonScriptLink_OnClick);

            // setup advanced tree event
            TreeView treeView = (TreeView)buttonConnectionManagers.Controls["pageTree"];
            treeView.AfterSelect += new TreeViewEventHandler(advancedTree_AfterSelect);

            // Sets the link button's icon and tooltip and the design button's state from the
            // component's current ScriptLink.
            _RefreshScriptLink();
        }

        protected override UserControl _CreateParamsView()
        {
            m_paramsView = new ComponentParametersView();
            m_paramsView.Dock = DockStyle.Fill;
            m_paramsView.Location = new Point(0, 0);
            m_paramsView.Name = "paramsView";
            // Docking fills the parent, so this size only applies until layout takes over.
            m_paramsView.Size = new Size(532, 340);
            m_paramsView.TabIndex = 0;

            return m_paramsView;
        }

        /// <summary>
        /// A non-empty ScriptLink shows the unlink icon and a tooltip with the path, and locks the
        /// design button with the linked caption. A null or empty link restores the link icon, the
        /// saved caption and the enabled state. The button is found by name, so this needs
        /// SetupDialog to have added it.
        /// </summary>
        private void _RefreshScriptLink()
        {
            Button buttonScriptLink = (Button)this.Controls["buttonScriptLink"];
            string link = m_backup_component.ScriptLink;
            if (!string.IsNullOrEmpty(link))
            {
                buttonScriptLink.Image = Res.ScriptComponentPlus.UnlinkIcon.ToBitmap();
                m_tooltip.SetToolTip(buttonScriptLink, string.Format(Res.ScriptComponentPlus.RemoveLinkScriptTT_1P, link));

                buttonDesignScript.Enabled = false;
                buttonDesignScript.Text = Res.ScriptComponentPlus.DesignScriptLinked;
            }
            else
            {
                buttonScriptLink.Image = Res.ScriptComponentPlus.LinkIcon.ToBitmap();
                m_tooltip.SetToolTip(buttonScriptLink, Res.ScriptComponentPlus.LinkScriptTT);

                buttonDesignScript.Enabled = true;
                buttonDesignScript.Text = m_designScriptText;
            }
        }

        protected override void tabControl_Selected(object sender, TabControlEventArgs e)
        {
            try
            {
                // Each tab switch clears any error shown by an earlier action.
                _SetError(string.Empty);

                // Index 0 is the parameters tab. Returning to it reselects the view and rechecks
                // whether the mappings tab should exist, which may insert or remove that tab.
                if (e.TabPageIndex == 0)
                {
                    m_paramsView.OnSelection();


                    _SetupMappingsTab();
                }
                else
                {
                    // The view is told it lost selection, but cancel and status are not read
                    // afterwards, so switching away always proceeds.
                    bool cancel = true;
                    string status = string.Empty;
                    m_paramsView.OnLoseSelection(ref cancel, ref status);

                    // ReloadConnections is a non-public instance method on the connections
                    // control, so it is reached through reflection; a rename there would throw
                    // here and be reported by the catch.
                    connectionsCtrl.GetType().InvokeMember("ReloadConnections",
                     BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.InvokeMethod,
                     null, connectionsCtrl, new object[] { });

                    _RefreshDialog();

                    // refresh mappings
                    if (e.TabPage == tabMappings)
                        m_mappingPage.ShowPage();
                }
            }
            catch (Exception ex)
            {
                // Any failure during the switch is shown to the user instead of escaping the event
                // handler.
                UtilsUI.ShowException(ex);
            }
        }
        private void buttonDesignScript_OnClick(object sender, EventArgs e)
        {
            // Disposes the view's script when the design-script button is clicked.
            m_paramsView.DisposeScript();
        }

        private void buttonOK_OnClick(object sender, EventArgs e)
        {
            // After a link load disables panelButtonsBase, OK returns here without validating or
            // committing anything.
            if (!Controls["panelButtonsBase"].Enabled)
                return;

            // validate
            bool cancel = true;
            string message = string.Empty;
            // cancel starts true, and a true value after OnValidate counts as success and leads to
            // a commit. False keeps the dialog open and shows the returned message.
            m_paramsView.OnValidate(ref cancel, ref message);

            if (cancel)
            {
                // commit pending params
                m_paramsView.OnCommit(m_taskHost);
            }
            else
            {
                _DoNotClose();
                _SetError(message);
            }
        }

        private void buttonExport_OnClick(object sender, EventArgs e)
        {
            SaveFileDialog of = new SaveFileDialog();
            of.Filter = _GetFileFilters();
            of.FilterIndex = 1;
            of.RestoreDirectory = true;

            // Cancelling the save dialog writes nothing.
            if (of.ShowDialog() == DialogResult.OK)
            {
                // close IDE
                try
                {
                    // IDE must be closed for serialization because it monitors changes
                    ((ScriptComponentHost)m_backup_component).CloseIDE();
                }
                catch
                {
                }

                // The writer wraps the chosen file's stream; the finally block closes it even if
                // building or pruning the XML throws.
                XmlTextWriter writer = new XmlTextWriter(of.OpenFile(), null);
                try
                {
                    writer.Formatting = Formatting.Indented;

                    // generate the component XML and write it out
                    XmlElement componentElement = _GetComponentNode();

                    // remove non-serializable properties
                    _RemoveProperty(componentElement, "ModuleID");
                    _RemoveProperty(componentElement, "ModuleUI");
                    _RemoveProperty(componentElement, "_schema");
                    _RemoveProperty(componentElement, "_metadata");
                    _RemoveProperty(componentElement, "_taskHost");
                    // Output-level properties are stripped as well, on top of the component-level
                    // ones removed above.
                    _RemovePropertyOutputData(componentElement);

                    writer.WriteRaw(componentElement.OuterXml);
                    writer.Flush();
                }
                finally
                {
                    writer.Close();
                }
            }
        }

        private void buttonScriptLink_OnClick(object sender, EventArgs e)
        {
            // if no link, need to see if upstream components are attached
            // if there are no upstream components, load the xml
            if (string.IsNullOrEmpty(m_backup_component.ScriptLink))
            {
                // This branch runs only while no link is set; the other branch only offers to
                // clear the link.
                OpenFileDialog of = new OpenFileDialog();
                of.Filter = _GetFileFilters();
                of.FilterIndex = 1;
                of.RestoreDirectory = true;

                if (of.ShowDialog() == DialogResult.OK)
                {
                    WaitCursor waitCursor = new WaitCursor();
                    try
                    {
                        // close IDE
                        try
                        {
                            // IDE must be closed for serialization because it monitors changes
                            ((ScriptComponentHost)m_backup_component).CloseIDE();
                        }
                        catch (Exception)
                        {
                            // non-fatal...this could fail for a variety of reason (e.g. the source code is being edited)
                        }

                        // load file
                        string filename = of.FileName;
                        XmlDocument xmldocToLoad = new XmlDocument();
                        int version;
                        try
                        {
                            xmldocToLoad.Load(filename);
                            // A missing or non-numeric version attribute, like an unreadable file,
                            // makes this throw. The error is reported and the click ends without
                            // touching the component.
                            version = Convert.ToInt32(xmldocToLoad.DocumentElement.GetAttribute("version"));
                        }
                        catch (Exception ex)
                        {
                            UtilsUI.ShowException(ex);
                            return;
                        }

                        // compare version
                        if (version > m_backup_component.ComponentMetaData.Version)
                        {
                            UtilsUI.ShowException(Res.ScriptComponentPlus.FailedLinkIncompatible);
                            return;
                        }
                        if (version < m_backup_component.ComponentMetaData.Version)
                        {
                            UtilsUI.ShowException(Res.ScriptComponentPlus.FailedLinkUpgrade);
                            return;
                        }

                        // compare class
                        if (version == 7)
                        {
                            if (xmldocToLoad.DocumentElement.GetAttribute("componentClass") != m_backup_component.ComponentMetaData.ComponentClassID)
                            {
                                // assume SSIS 2008 script component as source
                                xmldocToLoad.DocumentElement.SetAttribute("componentClass", "Microsoft.SqlServer.Dts.Pipeline.ScriptComponentHostClass");
                            }
                        }
                        else
                        {
                            // check for upstream components
                            foreach (IDTSInput100 input in m_backup_component.ComponentMetaData.InputCollection)
                            {
                                if (input.IsAttached)
                                {
                                    UtilsUI.ShowException(Res.ScriptComponentPlus.FailedUpstreamPresent);
                                    return;
                                }
                            }
                        }

                        // backup current xml
                        XmlElement backupXML = _GetComponentNode();

                        // load script
                        try
                        {
                            // The order matters: load the script, prune what the file lacks,
                            // reload the component, then refresh the UI. ScriptLink is set only
                            // after all of these succeed.
                            m_backup_component.LoadScript(xmldocToLoad.DocumentElement);

                            // remove previous properties
                            _RemovePropertiesNotInXml(xmldocToLoad.DocumentElement);

                            // reload the component so the designer refreshes its nodes
                            _ReloadComponent();

                            // update the dialog to reflect modifications to new component
                            _RefreshDialog();
                            _SetupMappingsTab();

                            // save link path
                            m_backup_component.ScriptLink = filename;

                            // restore the name
                            m_backup_component.ComponentMetaData.Name = backupXML.GetAttribute("name");
                        }
                        catch (Exception ex)
                        {
                            // restore backup
                            m_backup_component.LoadScript(backupXML);

                            // remove previous properties
                            _RemovePropertiesNotInXml(backupXML);

                            // reload the component so the designer refreshes its nodes
                            _ReloadComponent();

                            _SetError(ex.ToString());
                        }
                    }
                    finally
                    {
                        // Disposing in finally restores the cursor on the early returns above as
                        // well.
                        waitCursor.Dispose();
                    }

                    // dialog must be reopened
                    Controls["buttonOK"].Text = Res.ScriptComponentPlus.CloseText;
                    Controls["panelButtonsBase"].Enabled = false;

                    Control scriptTab = m_paramsView.Controls["tabScriptEditor"];
                    scriptTab.Enabled = false;

                    _SetError(Res.ScriptComponentPlus.RestartDialog);
                }
            }
            else
            {
                // Confirming only clears the stored path; the loaded component definition stays as
                // it is.
                if (MessageBox.Show(Res.ScriptComponentPlus.RemoveLink, Res.ScriptComponentPlus.DisplayName, MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
                {
                    m_backup_component.ScriptLink = string.Empty;
                }
            }

            // Runs on every path that reaches the end, so the icon, tooltip and design button
            // follow the new link state.
            _RefreshScriptLink();
        }

        // get component definition xml
        private XmlElement _GetComponentNode()
        {
            // The serializer writes the one-item component list into a fresh document, whose
            // document element's first child is this component's element. The returned element
            // still belongs to that document.
            XmlDocument xmldocPackageDef = new XmlDocument();

            ArrayList components = new ArrayList();
            components.Add(m_backup_component.ComponentMetaData);
            Microsoft.SqlServer.Dts.Pipeline.XmlParser.IDTSSerializerImpl100 serializer = new Microsoft.SqlServer.Dts.Pipeline.XmlParser.IDTSSerializerImpl100();
            serializer.SerializeComponents(components, ref xmldocPackageDef);

            return (XmlElement)xmldocPackageDef.DocumentElement.ChildNodes[0];
        }

        // remove property element
        private void _RemoveProperty(XmlElement xmlElement, string name)
        {
            IDTSCustomPropertyCollection100 props = m_backup_component.ComponentMetaData.CustomPropertyCollection;
            // Finds the first property element, in document order, whose id matches the custom
            // property's ID; props[name] throws if the component has no property of that name.
            XmlNode parentNode = xmlElement.SelectSingleNode(string.Format("(properties/property)[@id='{0}']", props[name].ID));

            XmlNode nextSibling = parentNode.NextSibling;
            // A following empty properties element is removed along with the property, so no empty
            // container is left behind.
            if (nextSibling != null && nextSibling.LocalName == "properties" && string.IsNullOrEmpty(nextSibling.InnerXml))
                parentNode.ParentNode.RemoveChild(nextSibling);

            parentNode.ParentNode.RemoveChild(parentNode);
        }

        private void _RemovePropertyOutputData(XmlElement xmlElement)
        {
            // Assumes every output properties element has a next sibling; that sibling is dropped
            // when its inner XML is empty, then the properties element itself is removed.
            foreach (XmlElement outputElement in xmlElement.SelectNodes("outputs/output"))
            {
                XmlNode propertiesNode = outputElement.SelectSingleNode("properties");
                if (propertiesNode != null)
                {
                    // remove sublist if empty
                    if (string.IsNullOrEmpty(propertiesNode.NextSibling.InnerXml))
                        propertiesNode.ParentNode.RemoveChild(propertiesNode.NextSibling);

                    // remove properties node
                    propertiesNode.ParentNode.RemoveChild(propertiesNode);
                }
            }
        }

        private void _RemovePropertiesNotInXml(XmlElement xmlElement)
        {
            // get script component wrapper
            Type componentType = Utils.GetSsisType("WelreRio.SqlServer.SSIS.ScriptComponentHostPlus");
            // A throwaway ScriptComponentHostPlus is built through its public (IDTSObjectModel100,
            // bool) constructor. Its non-public load methods then write the file's state into the
            // live metadata through the wrapper below.
            object component = componentType.GetConstructor(BindingFlags.Instance | BindingFlags.Public, null,
                new System.Type[] { typeof(IDTSObjectModel100), typeof(bool) }, null).Invoke(new object[] { null, false });

            ComponentMetadataWrapper mc = new ComponentMetadataWrapper(m_backup_component.ComponentMetaData);
            // The wrapper calls _OnHandler, which decides per caller how each change is treated.
            mc.Handler += new ComponentMetadataWrapper.ExternalHandler(_OnHandler);
            object[] parameters = null;
            // Host assemblies with a major version above 11 take an extra null third argument; the
            // same array is reused for LoadInputs and LoadOutputs, while LoadRuntimeConnections
            // always gets two.
            if (componentType.Assembly.GetName().Version.Major > 11)
            {
                // custom version backwards compatibility by removing ModuleID
                string ignored = null;
                parameters = new object[] { xmlElement, mc, ignored };
            }
            else
            {
                parameters = new object[] { xmlElement, mc };
            }
            componentType.InvokeMember("LoadRuntimeState",
                BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.InvokeMethod,
                null, component, parameters);

            // remove connections that are not in the saved xml
            mc.RuntimeConnectionCollection.RemoveAll();
            componentType.InvokeMember("LoadRuntimeConnections",
                BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.InvokeMethod,
                null, component, new object[] { xmlElement, mc });

            // remove inputs that are not in the saved xml
            mc.InputCollection.RemoveAll();
            componentType.InvokeMember("LoadInputs",
                BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.InvokeMethod,
                null, component, parameters);

            // remove outputs that are not in the saved xml
            mc.OutputCollection.RemoveAll();
            componentType.InvokeMember("LoadOutputs",
                BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.InvokeMethod,
                null, component, parameters);

            // create inputid to inputname lookup
            Hashtable hashInputIdToName = new Hashtable();
            // Maps each XML input's refId to its name, because the reloaded inputs get fresh IDs
            // while outputs still carry the IDs read from the file.
            foreach (XmlElement inputElement in xmlElement.SelectNodes("inputs/input"))
                hashInputIdToName[inputElement.GetAttribute("refId")] = inputElement.GetAttribute("name");

            // remap output synchronous input ids to match new input id
            foreach (IDTSOutput100 output in mc.OutputCollection)
            {
                // Zero means the output is not synchronous. Otherwise the stored ID must match an
                // input's refId text, e.g. ID 5 with refId "5" named Input 0 becomes the new ID of
                // the input named Input 0.
                if (output.SynchronousInputID != 0)
                {
                    string inputName = (string)hashInputIdToName[output.SynchronousInputID.ToString()];
                    output.SynchronousInputID = mc.InputCollection[inputName].ID;
                }
            }
        }

        private bool _OnHandler(Object sender, ComponentMetadataWrapper.WrapperEventArgs e)
        {
            // get callee method name
            StackTrace stackTrace = new StackTrace();
            // Frame 0 is this handler and frame 1 is whichever method invoked it; only that
            // method's name is compared, so the result depends on the call chain when the wrapper
            // raises Handler.
            string method = stackTrace.GetFrame(1).GetMethod().Name;

            // because we're removing properties that are not in the xml, we just need to load in required
            // properties and ignore setting in SSIS
            if (method == "LoadRuntimeConnections" || method == "LoadInputs" || method == "LoadOutputs")
                return true;

            return false;
        }

        // cleanup
        private void _ReloadComponent()
        {
            // Disposes the script and reselects the view before asking the design-time wrapper to
            // provide component properties again.
            m_paramsView.DisposeScript();

            // update the designer
            m_paramsView.OnSelection();

            m_ShimDTC.ProvideComponentProperties();
        }

        protected override void _SetupMappingsTab()
        {
            bool hasMappings = false;
            if (m_paramsView.ParamsNode.SetupObject != null)
            {
                // Attribute lookup includes inherited attributes; a setup object without
                // ColumnMappingsAttribute means the mappings tab is removed.
                object[] attributes = m_paramsView.ParamsNode.SetupObject.GetType().GetCustomAttributes(typeof(WelreRio.SqlServer.SSIS.Attributes.ColumnMappingsAttribute), true);
                if (attributes != null && attributes.Length > 0)
                {
                    hasMappings = true;
                    if (((PipelineComponent)m_backup_component).ComponentMetaData.InputCollection.Count > 0)
                    {
                        IDTSInput100 input = ((PipelineComponent)m_backup_component).ComponentMetaData.InputCollection[0];
                        // Only the first input is checked. When it has no external metadata
                        // columns yet, the schema is rebuilt and the available input columns are
                        // loaded from its virtual input before the mapping page is shown.
                        if (input.ExternalMetadataColumnCollection.Count == 0)
                        {
                            // populate script component schema
                            ScriptComponentPlus script = (ScriptComponentPlus)m_paramsView.ParamsNode.SetupObject;
                            try
                            {
                                script.ReinitializeMetaData();
                                m_backup_ui.LoadAvailableInputColumns(input.GetVirtualInput());
                                _RefreshDialog();
                            }
                            catch (Exception ex)
                            {
                                _SetError(ex.ToString());
                            }
                        }

                        // refresh mappings
                        m_mappingPage.ShowPage();
                    }
                }
            }

            if (hasMappings)
            {
                // The tab count decides the action: two tabs means the mappings tab is missing and
                // goes in at index 1, e.g. [parameters, advanced] becomes [parameters, mappings,
                // advanced]. Three tabs means it is present and is removed when no longer needed.
                if (tabControl.TabPages.Count == 2)
                    tabControl.TabPages.Insert(1, tabMappings);

                _InitMappingsPage();
            }
            else
            {
                if (tabControl.TabPages.Count == 3)
                    tabControl.TabPages.Remove(tabMappings);
            }
        }

        protected void _RefreshDialog()
        {
            // Controls are looked up under tabAdvanced, where SetupDialog reparented
            // panelAdvanced, so this must not run before that move.
            Control controlScript = (Panel)tabAdvanced.Controls["panelAdvanced"];
            DataFlowUsageTypePage usagePage = (DataFlowUsageTypePage)controlScript.Controls["panelMain"].Controls["basicsGrid"];

            ComboBox comboBox = (ComboBox)usagePage.Controls["igrid.basics"];
            // The combo's items are cleared before new input names are assigned, so stale entries
            // from the earlier metadata are dropped.
            comboBox.Items.Clear();
            usagePage.InputNames = ComponentHelper.GetInputNames(m_backup_component.ComponentMetaData);

            connectionsCtrl.GetType().InvokeMember("ReloadConnections",
                BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.InvokeMethod,
                null, connectionsCtrl, new object[] { });

            TreeView treeView = (TreeView)controlScript.Controls["pageTree"];
            // Selecting the first tree node makes the advanced tree show its first page after the
            // refresh.
            treeView.SelectedNode = treeView.Nodes[0];
        }

        private void _SetError(string message)
        {
            DialogErrorControl errorWrapper = (DialogErrorControl)Controls["wrapperError"];
            // An empty message clears the error area.
            errorWrapper.ErrorText = message;
        }

        private string _GetFileFilters()
        {
            // The filter string is the only one offered, so the dialogs' FilterIndex 1 selects its
            // first entry.
            return Res.ScriptComponentPlus.ScriptFilter17;
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            // Decides once the form loads whether the mappings tab is shown.
            _SetupMappingsTab();
        }
    }
}
