/*
 * The designer dialog for the JavaScript pipeline component. It combines a parameters view, a
 * Visual Studio text-editor tab opened on a temporary copy of the script, import/export/unlink
 * buttons, an optional mappings tab and an error strip. Data moves through the shared storage
 * object: _RefreshData copies the editor text, link settings and (on a final refresh) debugger
 * breakpoints into storage. On an OK close, _CommitData writes storage and the editor text into
 * the component's custom properties. SetupSpecificControls reads mainPanelView, so
 * _CreateParamsView must have run first. AddScriptPropertiesPage and AddMetadataReportPage must be
 * called before tab switches or closing, since those paths use myPropertiesNode and metadataPage.
 */
using WelreRio.SqlServer.SSIS;
using Microsoft.DataTransformationServices.Design;
using Microsoft.DataWarehouse.Controls;
using Microsoft.DataWarehouse.VsIntegration.Shell;
using Microsoft.SqlServer.Dts.Design;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;
using Microsoft.VisualStudio.OLE.Interop;
using Microsoft.VisualStudio.Shell.Interop;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Windows.Forms.Integration;

namespace WelreRio.SqlServer.SSIS
{
    [HelpContext("http://docs.example/ssis/javascript-component")]
    internal sealed class JavaScriptComponentForm : BaseScriptComponentForm
    {
        private JavaScriptComponentUI ui;
        private JavaScriptComponent component;
        private JavaScriptComponentStorage storage;
        /// <summary>
        /// Path of the temporary file opened in the editor. _RefreshData also uses it to pick out
        /// this script's breakpoints from all debugger breakpoints.
        /// </summary>
        private string tempFileName;
        private VSEditorUtils vsEditorUtils;
        private ElementHost mainPanelHost;
        private TabPage mainPanel;
        private JavaScriptComponentParametersView mainPanelView;
        private JavaScriptComponentPropertiesPage myPropertiesPage;
        private JavaScriptComponentPropertiesNode myPropertiesNode;
        private JavaScriptComponentMetadataPage metadataPage;
        private Button importButton;
        private Button exportButton;
        private Button linkedButton;
        /// <summary>
        /// Becomes true the first time the import chooser or the save dialog starts in the project
        /// folder. Later dialogs are then left to pick their own starting folder.
        /// </summary>
        private bool bInternalDownloadDone = false;
        private EnvDTE80.DTE2 dte;
        private EnvDTE.Project project;
        /// <summary>
        /// A scale above 1 turns on the manual layout pass in ResizeFormControl and
        /// ResizeErrorControl.
        /// </summary>
        private float fDpiScale;
        /// <summary>
        /// Set in OnLoad when vsEditorUtils.IsVS2017 is true. While it is set, every size change
        /// asks the editor to redraw its marks.
        /// </summary>
        private bool bInvalidateMarks;
        /// <summary>
        /// Appended to the window title whenever a parameter is validated.
        /// </summary>
        private string strVersionFx;
        private string strDocumentation;

        public JavaScriptComponentForm(JavaScriptComponentUI ui, JavaScriptComponent component) : base(ui, component, false)
        {
            this.ui = ui;
            this.component = component;
            this.storage = this.component.Storage;

            // The DTE service object and the project that owns the active document are used later
            // as the starting folder for import and export dialogs.
            this.dte = m_serviceProvider.GetService(typeof(EnvDTE.DTE)) as EnvDTE80.DTE2;
            this.project = dte.ActiveDocument.ProjectItem.ContainingProject;
            this.fDpiScale = HighDpiHelper.GetDpiScale(this);
            this.strVersionFx = UtilsUI.GetVersionFx();

            this.FormClosing += amServiceForm_FormClosing;
            this.SizeChanged += amServiceForm_SizeChanged;
        }

        /// <summary>
        /// Runs the base setup first, then adds this form's buttons, wires the parameters view, and
        /// appends the editor tab.
        /// </summary>
        public override void SetupDialog()
        {
            base.SetupDialog();

            SetupSpecificControls();
            
            Button okButton = (Button)Controls["okButton"];
            Control btnCancel = Controls["cancelButton"];
            Control mainControl = Controls["mainControl"];
            // Stretches the tab control so its right edge lines up with the right edge of
            // mainControl.
            tabControl.Width = mainControl.Right - tabControl.Left;

            Control attributeTabs = Controls["tabAdvanced"];
            // Moves the advanced-properties control into the Advanced tab page and makes it fill
            // that page.
            attributeTabs.Parent = tabAdvanced;
            attributeTabs.Location = new Point(0, 0);
            attributeTabs.Size = tabAdvanced.Size;

            IDtsConnectionService srv = (IDtsConnectionService)(m_taskHost.Site.GetService(typeof(IDtsConnectionService)));
            mainPanelView.Component = component;
            mainPanelView.ComponentStorage = storage;
            // An initialization failure is reported in an error window but does not stop setup, so
            // OnSelection and the tab setup below still run.
            try
            {
                mainPanelView.OnInitialize(null, null, m_taskHost, srv);
            }
            catch (Exception ex)
            {
                ScriptUtils.ShowErrorForm(ex, component.ComponentMetaData.Name, Res.JavaScriptComponent.ExceptionWindowTitle, false);
            }

            mainPanelView.OnSelection();

            ((TreeView)attributeTabs.Controls["advancedTree"]).AfterSelect += new TreeViewEventHandler(advancedTree_AfterSelect);

            this.tabSetup.Text = Res.JavaScriptComponent.ParametersSetup;
            this.tabAdvanced.Text = Res.JavaScriptComponent.PageAdvanced;

            SetupFormSpecificTabs();
            // A script with no parameters opens straight on the script editor tab.
            if (!mainPanelView.HasParameters) tabControl.SelectedTab = mainPanel;
        }

        /// <summary>
        /// Creates the properties node and routes its events. A commit refreshes storage with the
        /// commit's final flag and, for manual commits, also redraws the property grid. A refresh
        /// request goes to RefreshData, and a file change reloads the editor through
        /// RefreshProperties(object, EventArgs).
        /// </summary>
        public void AddScriptPropertiesPage(JavaScriptComponentPropertiesPage page)
        {
            this.myPropertiesNode = new JavaScriptComponentPropertiesNode(m_taskHost, component);
            this.myPropertiesNode.CommitHandler += (s, e) => { _RefreshData(e.IsFinal); if (e.IsManual) RefreshProperties(); };
            this.myPropertiesNode.RefreshHandler += new JavaScriptComponentPropertiesNode.JSDataChangeHandler(RefreshData);
            this.myPropertiesNode.FileChangedHandler += new JavaScriptComponentPropertiesNode.FileChangeHandler(RefreshProperties);
            this.myPropertiesPage = page;
            this.myPropertiesPage.LocalizableSelectedObject = myPropertiesNode;
        }

        public void AddMetadataReportPage(JavaScriptComponentMetadataPage page)
        {
            this.metadataPage = page;
        }

        /// <summary>
        /// Puts the error strip 5 pixels below mainControl and creates the three 26×23 image
        /// buttons on mainControl's row. All three share the same tab index, one past the
        /// parameters view.
        /// </summary>
        private void SetupSpecificControls()
        {
            Control mainControl = Controls["mainControl"];
            Control errorControl = Controls["dialogerrorcontrol"];
            errorControl.Top = mainControl.Bottom + 5;
            errorControl.Width = mainControl.Right - errorControl.Left;

            m_tooltip = new ToolTip();
            m_tooltip.AutoPopDelay = 5000;
            m_tooltip.InitialDelay = 1000;
            m_tooltip.ReshowDelay = 500;
            m_tooltip.ShowAlways = true;

            importButton = new Button();
            importButton.BackgroundImage = Res.JavaScriptCommon.ImportPic;
            importButton.BackgroundImageLayout = ImageLayout.Zoom;
            importButton.Location = new Point(tabControl.Left, mainControl.Top);
            importButton.Size = new Size(26, 23);
            importButton.TabStop = mainControl.TabStop;
            importButton.TabIndex = mainPanelView.TabIndex + 1;
            importButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            // With DialogResult.None and CausesValidation off, clicking these buttons neither
            // closes the form nor triggers validation of the focused control.
            importButton.DialogResult = DialogResult.None;
            importButton.CausesValidation = false;
            importButton.Name = "importButton";
            importButton.Click += new EventHandler(importButton_Click);
            m_tooltip.SetToolTip(importButton, Res.JavaScriptCommon.ImportScript);
            Controls.Add(importButton);

            exportButton = new Button();
            exportButton.BackgroundImage = Res.JavaScriptCommon.ExportPic;
            exportButton.BackgroundImageLayout = ImageLayout.Zoom;
            exportButton.Location = new Point(importButton.Right + 6, mainControl.Top);
            exportButton.Size = new Size(26, 23);
            exportButton.TabStop = mainControl.TabStop;
            exportButton.TabIndex = mainPanelView.TabIndex + 1;
            exportButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            exportButton.DialogResult = DialogResult.None;
            exportButton.CausesValidation = false;
            exportButton.Name = "exportButton";
            exportButton.Click += new EventHandler(exportButton_Click);
            m_tooltip.SetToolTip(exportButton, Res.JavaScriptCommon.ExportScript);
            Controls.Add(exportButton);

            linkedButton = new Button();
            // The coloured unlink image and the Enabled state both reflect whether the script is
            // linked to another component.
            linkedButton.BackgroundImage = storage.IsLinkedToComponent ? Res.JavaScriptCommon.UnlinkPic : Res.JavaScriptCommon.UnlinkBWPic;
            linkedButton.BackgroundImageLayout = ImageLayout.Zoom;
            // Starts at the same spot as exportButton. _AdvanceButtonLocation later puts the three
            // buttons in a row.
            linkedButton.Location = new Point(importButton.Right + 6, mainControl.Top);
            linkedButton.Size = new Size(26, 23);
            linkedButton.TabStop = mainControl.TabStop;
            linkedButton.TabIndex = mainPanelView.TabIndex + 1;
            linkedButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            linkedButton.DialogResult = DialogResult.None;
            linkedButton.CausesValidation = false;
            linkedButton.Name = "linkedButton";
            // After confirmation, the current storage script is passed to the properties node as
            // if it had been imported from a file.
            linkedButton.Click += (a, b) => { if (MessageBox.Show(Res.JavaScriptCommon.ScriptLinkedDisconnectQuestion, Res.JavaScriptComponent.DisplayName, MessageBoxButtons.YesNo) == DialogResult.Yes) { myPropertiesNode.ImportFileSelected(storage.JavaScriptCode); } };
            linkedButton.Enabled = storage.IsLinkedToComponent;
            m_tooltip.SetToolTip(linkedButton, Res.JavaScriptCommon.DisconnectLinkedTask);
            Controls.Add(linkedButton);
        }

        /// <summary>
        /// Writes the current script to a temporary file and opens a Visual Studio editor on it.
        /// The editor is read-only while the script is linked, and saved breakpoints are restored.
        /// The editor is hosted in a new tab page, which is added last, so tabControl_Selected
        /// treats the last index as the editor tab.
        /// </summary>
        private void SetupFormSpecificTabs()
        {
            tempFileName = Utils.ProvideTempFile(Res.JavaScriptComponent.ScriptNameIntoDebugger, storage.JavaScriptCode);
            vsEditorUtils = new VSEditorUtils(m_serviceProvider, tempFileName);
            vsEditorUtils.SetupEditor();
            vsEditorUtils.IsReadOnly = storage.IsLinkedToComponent;
            vsEditorUtils.RestoreBreakpoints(storage.Breakpoints);
            mainPanelHost = vsEditorUtils.CreateHost(fDpiScale);

            this.mainPanel = new TabPage();
            this.tabControl.Controls.Add(this.mainPanel);
            this.mainPanel.Location = new System.Drawing.Point(0, 0);
            this.mainPanel.Name = "mainPanel";
            this.mainPanel.Padding = new System.Windows.Forms.Padding(3);
            this.mainPanel.Size = new System.Drawing.Size(532, 340);
            this.mainPanel.TabIndex = 7;
            this.mainPanel.Text = Res.JavaScriptComponent.ParametersMain;
            this.mainPanel.UseVisualStyleBackColor = true;
            this.mainPanel.Controls.Add(this.mainPanelHost);

            vsEditorUtils.AttachFocusEvents(mainPanelHost.Child);
        }

        /// <summary>
        /// Builds the parameters view. Its validation event refreshes the error strip, title and
        /// description through panelTsqlCompiler_OnValidateParameter.
        /// </summary>
        protected override UserControl _CreateParamsView()
        {
            mainPanelView = new JavaScriptComponentParametersView();
            mainPanelView.Dock = DockStyle.Fill;
            mainPanelView.Location = new System.Drawing.Point(0, 0);
            mainPanelView.Name = "compilerPanel";
            mainPanelView.Size = new System.Drawing.Size(532, 340);
            mainPanelView.TabIndex = 0;
            mainPanelView.OnValidateParameter += new EventHandler(panelTsqlCompiler_OnValidateParameter);
            return mainPanelView;
        }

        /// <summary>
        /// Every tab switch first copies the editor state into storage without collecting
        /// breakpoints. Selecting any tab except the last (editor) tab shows the package editor,
        /// refreshes parameters, and regenerates the metadata report. The mappings tab is then
        /// added or removed; when shown it sits at index 1. For example, with four pages, selecting
        /// index 1 refreshes and then initializes mappings, while index 3 skips both. Index 0 calls
        /// OnSelection; any other index calls OnLoseSelection, whose accept and message results are
        /// not checked.
        /// </summary>
        protected override void tabControl_Selected(object sender, TabControlEventArgs e)
        {
            _RefreshData(false);

            if (e.TabPageIndex < tabControl.TabCount - 1)
            {
                vsEditorUtils.ShowDtsxEditor();
                using (WaitCursor waitCursor = new WaitCursor())
                {
                    try
                    {
                        mainPanelView.RefreshParameters();
                    }
                    catch (Exception ex)
                    {
                        ScriptUtils.ShowErrorForm(ex, component.ComponentMetaData.Name, Res.JavaScriptComponent.ExceptionWindowTitle, false);
                    }
                }
                metadataPage.GenerateReport(component.ComponentMetaData);
            }

            _SetupMappingsTab();

            if (mainPanelView.ShowMappings && e.TabPageIndex == 1)
                _InitMappingsPage();

            
            if (e.TabPageIndex == 0)
            {
                mainPanelView.OnSelection();
            }
            else
            {
                bool accept = true;
                string message = string.Empty;
                mainPanelView.OnLoseSelection(ref accept, ref message);
            }
        }

        protected override void advancedTree_AfterSelect(object sender, TreeViewEventArgs e)
        {
            _ShowErrors();
        }

        /// <summary>
        /// OK closes commit the data. Any other close goes through _CancelData, which can keep the
        /// form open.
        /// </summary>
        private void amServiceForm_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (DialogResult == DialogResult.OK)
            {
                _CommitData();
            }
            else
            {
                _CancelData(e);
            }
        }

        private void amServiceForm_SizeChanged(object sender, EventArgs e)
        {
            if (bInvalidateMarks)
                vsEditorUtils.InvalidateMarks();
        }

        private void panelTsqlCompiler_OnValidateParameter(object sender, EventArgs e)
        {
            _ShowErrors();
            // Uses the script's own title and description when it supplies them, and the resource
            // defaults otherwise. The version suffix is always appended to the title.
            Text = (mainPanelView.ScriptTitle ?? Res.JavaScriptComponent.Title) + strVersionFx;
            Description = mainPanelView.ScriptDescription ?? Res.JavaScriptComponent.DescriptionUI;
            strDocumentation = mainPanelView.ScriptDocumentation;
        }

        /// <summary>
        /// The final refresh also captures breakpoints. A failure there is only reported, and the
        /// commit continues.
        /// </summary>
        private void _CommitData()
        {
            using (WaitCursor waitCursor = new WaitCursor())
            {
                try
                {
                    _RefreshData(true);
                    mainPanelView.RefreshParameters();
                }
                catch (Exception ex)
                {
                    ScriptUtils.ShowErrorForm(ex, component.ComponentMetaData.Name, Res.JavaScriptComponent.ExceptionWindowTitle, false);
                }
            }

            // The text returned by CloseEditor, not storage.JavaScriptCode, is what gets stored
            // for an unlinked script.
            string script = vsEditorUtils.CloseEditor();

            // A linked component stores the package connection and linked task ID and an empty
            // CDATA script. An unlinked one clears both link properties and stores its own script.
            if (storage.IsLinkedToComponent)
            {
                PipelineUtils.GetComponentProperty(component.ComponentMetaData, Properties.Resources.PropertyNameTaskHost).Value = storage.PackageConnection;
                PipelineUtils.GetComponentProperty(component.ComponentMetaData, Properties.Resources.PropertyNameTaskID).Value = storage.JavaScriptLinkedComponent;
                PipelineUtils.GetComponentProperty(component.ComponentMetaData, Properties.Resources.PropertyNameJavaScriptCode).Value = Utils.ConvertStringToCDATAwCRLF(string.Empty);
            }
            else
            {
                PipelineUtils.GetComponentProperty(component.ComponentMetaData, Properties.Resources.PropertyNameTaskHost).Value = string.Empty;
                PipelineUtils.GetComponentProperty(component.ComponentMetaData, Properties.Resources.PropertyNameTaskID).Value = string.Empty;
                PipelineUtils.GetComponentProperty(component.ComponentMetaData, Properties.Resources.PropertyNameJavaScriptCode).Value = Utils.ConvertStringToCDATAwCRLF(script);
            }

            mainPanelView.OnCommit(m_taskHost);

            // No breakpoints are saved as an empty array. Otherwise each breakpoint is serialized
            // into one string element, in list order.
            if (storage.Breakpoints == null)
            {
                PipelineUtils.GetComponentProperty(component.ComponentMetaData, Properties.Resources.PropertyNameBreakpoints).Value = new string[0];
            }
            else
            {
                string[] breakpoints = new string[storage.Breakpoints.Count];
                for (int i = 0; i < storage.Breakpoints.Count; i++)
                {
                    string serialized = storage.Breakpoints[i].Serialize();
                    breakpoints[i] = serialized;
                }
                PipelineUtils.GetComponentProperty(component.ComponentMetaData, Properties.Resources.PropertyNameBreakpoints).Value = breakpoints;
            }

            vsEditorUtils.RemoveFilter();
        }

        /// <summary>
        /// Only an unlinked script whose editor text differs from its initial text asks before
        /// closing. Answering No sets e.Cancel, which keeps the form and editor open. Every other
        /// path closes the editor and removes the filter.
        /// </summary>
        private void _CancelData(FormClosingEventArgs e)
        {
            string script = vsEditorUtils.GetText();

            if (!storage.IsLinkedToComponent && storage.JavaScriptCodeInitial != script)
            {
                if (MessageBox.Show(Res.JavaScriptComponent.ScriptChangedCancelQuestion, Res.JavaScriptComponent.DisplayName, MessageBoxButtons.YesNo) == DialogResult.Yes)
                {
                    vsEditorUtils.CloseEditor();
                    vsEditorUtils.RemoveFilter();
                }
                else
                {
                    e.Cancel = true;
                }
            }
            else
            {
                vsEditorUtils.CloseEditor();
                vsEditorUtils.RemoveFilter();
            }
        }

        /// <summary>
        /// Copies the editor text and the properties node's link settings into storage. When
        /// isFinal is true, it rebuilds the breakpoint list from the debugger. Only breakpoints in
        /// tempFileName are kept; each gets a fresh GUID and stores just the file name. For
        /// example, two breakpoints in the temp file and one elsewhere give a list of two. An empty
        /// result is stored as null.
        /// </summary>
        private void _RefreshData(bool isFinal)
        {
            storage.JavaScriptCode = vsEditorUtils.GetText();
            storage.PackageConnection = myPropertiesNode.PackageConnection;
            storage.JavaScriptLinkedComponent = myPropertiesNode.JavaScriptLinkedComponent;
            if (isFinal)
            {
                List<JavaScriptBreakpoint> breakpoints = new List<JavaScriptBreakpoint>();
                foreach(EnvDTE.Breakpoint breakpoint in dte.Debugger.Breakpoints)
                {
                    if (breakpoint.File == tempFileName)
                    {
                        JavaScriptBreakpoint bp = new JavaScriptBreakpoint()
                        {
                            GUID = Guid.NewGuid().ToString("B"),
                            FileName = Path.GetFileName(breakpoint.File),
                            LineNumber = breakpoint.FileLine,
                            ColumnNumber = breakpoint.FileColumn,
                            Enabled = breakpoint.Enabled
                        };
                        breakpoints.Add(bp);
                    }
                }
                storage.Breakpoints = breakpoints.Count > 0 ? breakpoints : null;
            }
        }

        private void RefreshProperties()
        {
            myPropertiesPage.RefreshGrid();
        }

        private void RefreshData(object a, JavaScriptComponentPropertiesNode.IsFinalEventArgs e)
        {
            RefreshData(e.IsFinal);
        }

        /// <summary>
        /// A final refresh does nothing here. A non-final one re-reads the parameters, reports
        /// errors in a window, and then rebuilds the mappings tab.
        /// </summary>
        public void RefreshData(bool isFinal)
        {
            if (!isFinal)
            {
                using (WaitCursor waitCursor = new WaitCursor())
                {
                    try
                    {
                        mainPanelView.RefreshParameters();
                    }
                    catch (Exception ex)
                    {
                        ScriptUtils.ShowErrorForm(ex, component.ComponentMetaData.Name, Res.JavaScriptComponent.ExceptionWindowTitle, false);
                    }
                }
                _SetupMappingsTab();
            }
        }

        /// <summary>
        /// Read-only is lifted so SetText can replace the text, then set again from the link state.
        /// The editor tab is selected and the unlink button is updated to match.
        /// </summary>
        private void RefreshProperties(object a, EventArgs e)
        {
            if (vsEditorUtils.IsReadOnly) vsEditorUtils.IsReadOnly = false;
            vsEditorUtils.SetText(storage.JavaScriptCode);
            vsEditorUtils.IsReadOnly = storage.IsLinkedToComponent;
            this.tabControl.SelectedTab = this.mainPanel;
            linkedButton.Enabled = storage.IsLinkedToComponent;
            linkedButton.BackgroundImage = storage.IsLinkedToComponent ? Res.JavaScriptCommon.UnlinkPic : Res.JavaScriptCommon.UnlinkBWPic;
            _ShowErrors();
        }

        /// <summary>
        /// The mappings tab is enabled only when the view asks for mappings. The first input's
        /// virtual columns are then loaded, and a load failure goes to the error strip without
        /// disabling the tab. The page count switches the tab: with 3 pages it is inserted at index
        /// 1, and with 4 it is removed.
        /// </summary>
        protected override void _SetupMappingsTab()
        {
            bool enable = false;
            if (mainPanelView.ShowMappings)
            {
                enable = true;
                if (component.ComponentMetaData.InputCollection.Count > 0)
                {
                    IDTSInput100 input = component.ComponentMetaData.InputCollection[0];
                    try
                    {
                        ui.LoadAvailableInputColumns(input.GetVirtualInput());
                    }
                    catch (Exception ex)
                    {
                        _ShowError(ex.ToString());
                    }
                }
            }
            if (enable)
            {
                if (tabControl.TabPages.Count == 3)
                    tabControl.TabPages.Insert(1, tabMappings);
            }
            else
            {
                if (tabControl.TabPages.Count == 4)
                    tabControl.TabPages.Remove(tabMappings);
            }
        }

        /// <summary>
        /// Collects the storage property error, the view's errors and, only when the view loaded
        /// without an exception, a missing process-data expression. They are joined with newlines,
        /// so errors "a" and "b" give "a\nb" and no errors give an empty string. The buttons are
        /// then realigned.
        /// </summary>
        private void _ShowErrors()
        {
            List<string> errors = new List<string>();
            string strErrors = string.Empty;
            if (storage.PropertyError != JavaScriptComponentPropertyError.None)
                errors.Add(storage.PropertyErrorText);
            if (mainPanelView.Errors != null)
                errors.AddRange(mainPanelView.Errors);
            if (mainPanelView.ExceptionOnLoad == null)
                if (string.IsNullOrEmpty(JavaScriptComponentStorage.CurrentProcessDataExpressionToExecute((JavaScriptParametersStorage)mainPanelView.ParametersStorage)))
                    errors.Add(Res.JavaScriptComponent.NoProcessDataExpression);

            for (int i = 0; i < errors.Count; i++)
            {
                if (i > 0)
                    strErrors += "\n";
                strErrors += errors[i];
            }

            _ShowError(strErrors);
            _AdvanceButtonLocation();
        }

        private void _ShowError(string message)
        {
            ((DialogErrorControl)Controls["dialogerrorcontrol"]).ErrorText = message;
        }

        /// <summary>
        /// Lines the three buttons up from the tab control's left edge along mainControl's top,
        /// with 6-pixel gaps.
        /// </summary>
        private void _AdvanceButtonLocation()
        {
            Control mainControl = Controls["mainControl"];
            importButton.Location = new Point(tabControl.Left, mainControl.Top);
            exportButton.Location = new Point(importButton.Right + 6, mainControl.Top);
            linkedButton.Location = new Point(exportButton.Right + 6, mainControl.Top);
        }

        #region Script action handlers

        /// <summary>
        /// A linked script always asks before import. An unlinked one asks only when the editor
        /// holds text other than the empty string or the template. On OK, the chosen content goes
        /// to the properties node, and the form switches to the setup tab or the editor tab
        /// depending on whether the script has parameters.
        /// </summary>
        private void importButton_Click(object sender, EventArgs e)
        {
            DialogResult result = DialogResult.Yes;
            if (storage.IsLinkedToComponent)
            {
                result = MessageBox.Show(Res.JavaScriptCommon.ScriptLinkedImportQuestion, Res.JavaScriptComponent.DisplayName, MessageBoxButtons.YesNo);
            }
            else
            {
                string code = vsEditorUtils.GetText();
                if (!string.IsNullOrEmpty(code) && code != Res.JavaScriptComponent.Template)
                    result = MessageBox.Show(Res.JavaScriptCommon.ScriptImportQuestion, Res.JavaScriptComponent.DisplayName, MessageBoxButtons.YesNo);
            }
            if (result == DialogResult.Yes)
            {
                using (JsScriptChooserForm c = new JsScriptChooserForm())
                {
                    c.Icon = Icon;
                    c.JsDownloader = GetScriptsDownloaderFromComponentType(component);
                    c.Template = Res.JavaScriptComponent.Template;
                    if (!bInternalDownloadDone)
                    {
                        c.InitialDirectory = System.IO.Path.GetDirectoryName(project.FullName);
                        bInternalDownloadDone = true;
                    }
                        
                    if (c.ShowDialog() == DialogResult.OK)
                    {
                        myPropertiesNode.ImportFileSelected(c.SelectedScriptContent);
                        tabControl.SelectedTab = mainPanelView.HasParameters ? tabSetup : mainPanel;
                    }
                }
            }
        }

        /// <summary>
        /// The script catalogue follows the component's shape. With no inputs it is Sources; with
        /// inputs but no outputs it is Destinations (for example, one input and zero outputs);
        /// otherwise it is Transformations.
        /// </summary>
        internal static JavaScriptDownloader GetScriptsDownloaderFromComponentType(JavaScriptComponent component)
        {
            if (component.ComponentMetaData.InputCollection.Count == 0)
                return JavaScriptDownloader.Sources;
            if (component.ComponentMetaData.OutputCollection.Count == 0)
                return JavaScriptDownloader.Destinations;
            return JavaScriptDownloader.Transformations;
        }

        private void exportButton_Click(object sender, EventArgs e)
        {
            SaveScriptAs(vsEditorUtils.GetText());
        }

        /// <summary>
        /// Writes the text to the chosen file, replacing any existing content, and returns its
        /// path. It returns null when the dialog is cancelled.
        /// </summary>
        private string SaveScriptAs(string strScript)
        {
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            saveFileDialog.Filter = Res.JavaScriptCommon.FileType;
            if (!bInternalDownloadDone)
            {
                saveFileDialog.InitialDirectory = System.IO.Path.GetDirectoryName(project.FullName);
                bInternalDownloadDone = true;
            }

            string pathToPackage = null;
            if (saveFileDialog.ShowDialog() == DialogResult.OK)
            {
                using (StreamWriter file = new StreamWriter(saveFileDialog.FileName))
                {
                    file.Write(strScript);
                }
                pathToPackage = saveFileDialog.FileName;
            }
            return pathToPackage;
        }

        #endregion

        #region Form Resize

        /// <summary>
        /// After the base load, the mappings tab is settled before the high-DPI layout pass, so
        /// that pass measures the final set of pages.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            _SetupMappingsTab();
            ResizeFormControl();
            if (vsEditorUtils.IsVS2017)
            {
                bInvalidateMarks = true;
            }
        }

        /// <summary>
        /// Runs only at a DPI scale above 1. The tab control gets the client height minus five
        /// mainControl heights. The OK and Cancel buttons and mainControl are then centred in the
        /// space below it, and the help button is centred between the tab control and mainControl.
        /// </summary>
        private void ResizeFormControl()
        {
            if (fDpiScale <= 1) return;

            SuspendLayout();

            Control mainControl = Controls["mainControl"];
            tabControl.Height = ClientSize.Height - mainControl.Height * 5;

            SetControlPositionFromTabControl(ClientSize.Height, tabControl, Controls["okButton"]);
            SetControlPositionFromTabControl(ClientSize.Height, tabControl, Controls["cancelButton"]);
            SetControlPositionFromTabControl(ClientSize.Height, tabControl, mainControl);
            SetControlPositionFromTabControl(mainControl.Location.Y, tabControl, Controls["helpButton"]);

            importButton.Location = new Point(importButton.Location.X, mainControl.Location.Y);
            exportButton.Location = new Point(exportButton.Location.X, mainControl.Location.Y);
            linkedButton.Location = new Point(linkedButton.Location.X, mainControl.Location.Y);

            // Stretches the properties page's grandparent container to its own parent's height,
            // minus its bottom margin.
            var v = myPropertiesPage.Parent.Parent;
            v.Height = v.Parent.Height - v.Margin.Bottom;

            ResizeErrorControl();

            ResumeLayout(false);
            PerformLayout();
        }

        /// <summary>
        /// Centres the error strip vertically between mainControl's bottom and the bottom of the
        /// client area.
        /// </summary>
        private void ResizeErrorControl()
        {
            if (fDpiScale <= 1) return;
            Control mainControl = Controls["mainControl"];
            DialogErrorControl errorControl = (DialogErrorControl)Controls["dialogerrorcontrol"];
            SetControlPositionFromTabControl(ClientSize.Height, mainControl, errorControl);
        }

        /// <summary>
        /// Centres c in the gap between parent.Bottom and formHeight, keeping its X position. For
        /// example, with formHeight 600, parent.Bottom 500 and c.Height 30: Y = 500 + (600 − 500 −
        /// 30) / 2 = 535, using integer division.
        /// </summary>
        private static void SetControlPositionFromTabControl(int formHeight, Control parent, Control c)
        {
            Point p = new Point();
            p.X = c.Location.X;
            p.Y = parent.Bottom + (formHeight - parent.Bottom - c.Height) / 2;
            c.Location = p;
        }
        #endregion
    }
}
