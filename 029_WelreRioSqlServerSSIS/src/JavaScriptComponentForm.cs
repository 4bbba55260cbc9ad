/*
 * Designer dialog for a JavaScript pipeline component that adds a hosted script editor tab,
 * Import/Export/Link buttons and an error line to the base script component form. Script text,
 * package connection, linked component and breakpoints move from the editor and properties node
 * into _storage, and on OK into the component's custom properties. SetupDialog needs the
 * parameters view to exist already, and AddScriptPropertiesPage must run before any save, since
 * _SaveProperties reads _propNode. Tab switches, property-node events and parameter validation all
 * pass through _SaveProperties, RefreshParameters and _ProcessErrorMessage to keep storage,
 * mappings and error text in step.
 */
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Windows.Forms.Integration;

using EnvDTE;

using EnvDTE80;

using Microsoft.DataTransformationServices.Design;
using Microsoft.DataWarehouse.Controls;
using Microsoft.DataWarehouse.Design;
using Microsoft.DataWarehouse.VsHost;

using Microsoft.SqlServer.Dts.Design;
using Microsoft.SqlServer.Dts.Pipeline;
using Microsoft.SqlServer.Dts.Pipeline.Design;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;

using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;


using Microsoft.VisualStudio.Shell.Interop;
using System.Collections.Generic;

namespace WelreRio.SqlServer.SSIS
{
    [HelpContext("http://www.vendor.example/ssis/javascript-component")]
    internal sealed class JavaScriptComponentForm : BaseScriptComponentForm
    {
        private JavaScriptComponentUI _ui;
        private JavaScriptComponent _component;
        private JavaScriptComponentStorage _storage;

        /// <summary>
        /// Temporary file the editor opens; _SaveProperties keeps only debugger breakpoints whose
        /// File equals this path.
        /// </summary>
        private string _jsFileName;
        private VSEditorUtils _editor;
        private ElementHost _hostSourceCode;
        private TabPage tabScriptCode;
        private JavaScriptComponentParametersView paramsView;
        private JavaScriptComponentPropertiesPage _propPage;
        private JavaScriptComponentPropertiesNode _propNode;
        private JavaScriptComponentMetadataPage _metadataPage;

        private Button btnImport;
        private Button btnExport;
        private Button btnLink;

        /// <summary>
        /// Shared by Import and Export: whichever opens a file dialog first starts it in the
        /// project folder, and later dialogs keep their default folder.
        /// </summary>
        private bool _isInitialScriptFolder;
        private DTE2 _serviceDTE;
        private Project _project;

        /// <summary>
        /// Display scale from HighDpiHelper; a value of 1 or less skips every high-DPI adjustment.
        /// </summary>
        private float _dpiRatio;
        /// <summary>
        /// Set in OnLoad when _editor.IsVS2017 is true; it makes SizeChanged invalidate the
        /// editor's marks.
        /// </summary>
        private bool _hasMarks;
        private string _ssisProductVersion;
        private string _scriptDocumentation;

        /// <summary>
        /// Resolves the DTE service and the project of the active document up front; the project
        /// path later seeds the starting folder of the Import and Export dialogs.
        /// </summary>
        public JavaScriptComponentForm(JavaScriptComponentUI ui, JavaScriptComponent comp)
            : base(ui, comp, false)
        {
            _ui = ui;
            _component = comp;
            _storage = _component.Storage;

            _serviceDTE = m_serviceProvider.GetService(typeof(DTE)) as DTE2;
            _project = _serviceDTE.ActiveDocument.ProjectItem.ContainingProject;

            _dpiRatio = HighDpiHelper.GetDpiScale(this);

            _ssisProductVersion = UtilsUI.GetVersionFx();

            // Closing with OK commits through ApplyChanges; any other result goes through
            // CancelChanges, which can set e.Cancel to keep the form open.
            FormClosing += delegate (object sender, FormClosingEventArgs e)
            {
                if (DialogResult == DialogResult.OK)
                {
                    ApplyChanges();
                }
                else
                {
                    CancelChanges(e);
                }
            };

            SizeChanged += delegate (object sender, EventArgs e)
            {
                // JS editor selection and breakpoints are not being repainted
                if (_hasMarks)
                {
                    _editor.InvalidateMarks();   // We need direct invalidation
                }
            };
        }

        /// <summary>
        /// Order matters: base setup creates the stock controls, SetupControls reads
        /// paramsView.TabIndex so the parameters view must already exist, and SetupEditor appends
        /// the Script tab last, which tabControl_Selected relies on.
        /// </summary>
        public override void SetupDialog()
        {
            base.SetupDialog();

            // Add custom controls
            SetupControls();

            Button okButton = (Button)Controls[Res.okButton];
            Control cancelButton = Controls[Res.cancelButton];
            Control panel = Controls[Res.panel];

            // Stretches the tab control so it ends at the panel's right edge.
            tabControl.Width = panel.Right - tabControl.Left;

            // Reparents the base advanced page into tabAdvanced at the origin, sized to fill it.
            Control advancedPage = Controls[Res.advancedPage];
            advancedPage.Parent = tabAdvanced;
            advancedPage.Location = new Point(0, 0);
            advancedPage.Size = tabAdvanced.Size;

            IDtsConnectionService cs = (IDtsConnectionService)((DtsContainer)m_taskHost).Site.GetService(typeof(IDtsConnectionService));

            paramsView.Component = _component;
            paramsView.ComponentStorage = _storage;
            // Initialization failures are shown in an error form instead of propagating, so the
            // dialog still opens and OnSelection still runs.
            try
            {
                paramsView.OnInitialize(null, null, m_taskHost, cs);
            }
            catch (Exception ex)
            {
                ScriptUtils.ShowErrorForm(ex, _component.ComponentMetaData.Name, Res.JavaScriptComponent.ExceptionWindowTitle, false);
            }
            paramsView.OnSelection();

            ((TreeView)advancedPage.Controls["advancedTree"]).AfterSelect += new TreeViewEventHandler(advancedTree_AfterSelect);

            tabSetup.Text = "Setup Component";
            tabAdvanced.Text = Res.advancedTitle;

            SetupEditor();

            // When the script declares no parameters, the dialog opens on the Script tab instead
            // of Setup.
            if (!paramsView.HasParameters)
            {
                tabControl.SelectedTab = tabScriptCode;
            }
        }

        /// <summary>
        /// Wires the properties node's commit, refresh and file-changed events to this form and
        /// shows the node in the given page; _SaveProperties, Import and Link all read _propNode.
        /// </summary>
        public void AddScriptPropertiesPage(JavaScriptComponentPropertiesPage page)
        {
            _propNode = new JavaScriptComponentPropertiesNode(m_taskHost, _component);
            _propNode.CommitHandler += _CommitHandler;
            _propNode.RefreshHandler += _RefreshHandler;
            _propNode.FileChangedHandler += _FileChangedHandler;

            _propPage = page;
            _propPage.LocalizableSelectedObject = _propNode;
        }

        public void AddMetadataReportPage(JavaScriptComponentMetadataPage page)
        {
            _metadataPage = page;
        }

        private void SetupControls()
        {
            // btnOK holds the panel control here; the error line is placed 5 pixels below it and
            // stretched to its right edge.
            Control btnOK = Controls[Res.panel];
            Control errorControl = Controls[Res.errorControl];

            // Move Declarations page error control
            errorControl.Top = btnOK.Bottom + 5;
            errorControl.Width = btnOK.Right - errorControl.Left;

            // Create tooltip
            m_tooltip = new ToolTip();
            // Delays are in milliseconds: a tip stays 5000, appears after 1000 and reappears after
            // 500.
            m_tooltip.AutoPopDelay = 5000;
            m_tooltip.InitialDelay = 1000;
            m_tooltip.ReshowDelay = 500;
            m_tooltip.ShowAlways = true;

            // Create [Import] button
            btnImport = new Button();
            btnImport.BackgroundImage = Res.JavaScriptCommon.ImportPic;
            btnImport.BackgroundImageLayout = ImageLayout.Zoom;
            // Import, Export and Link share size, anchor and tab index; DialogResult.None and
            // CausesValidation false let them act without closing or validating the form.
            btnImport.Location = new Point(tabControl.Left, btnOK.Top);
            btnImport.Size = new Size(26, 23);
            btnImport.TabStop = btnOK.TabStop;
            btnImport.TabIndex = paramsView.TabIndex + 1;
            btnImport.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            btnImport.DialogResult = DialogResult.None;
            btnImport.CausesValidation = false;
            btnImport.Name = "btnImport";
            btnImport.Click += (object sender, EventArgs e) =>
            {
                // Starts at Yes so an empty editor, or one still holding the template text,
                // imports without asking; a linked script always asks.
                DialogResult dialogResult = DialogResult.Yes;

                // Ask for confirmation before replacing the current script
                if (_storage.IsLinkedToComponent)
                {
                    dialogResult = MessageBox.Show(Res.JavaScriptCommon.ScriptLinkedImportQuestion, Res.JavaScriptComponent.DisplayName, MessageBoxButtons.YesNo);
                }
                else
                {
                    string s = _editor.GetText();
                    if (!string.IsNullOrEmpty(s) && s != Res.JavaScriptComponent.Template)
                    {
                        dialogResult = MessageBox.Show(Res.JavaScriptCommon.ScriptImportQuestion, Res.JavaScriptComponent.DisplayName, MessageBoxButtons.YesNo);
                    }
                }

                if (dialogResult == DialogResult.Yes)
                {
                    using (JsScriptChooserForm jsSCF = new JsScriptChooserForm())
                    {
                        jsSCF.Icon = this.Icon;
                        jsSCF.JsDownloader = GetScriptsDownloaderFromComponentType(_component);
                        jsSCF.Template = Res.JavaScriptComponent.Template;

                        // Only the first Import or Export sets the project folder as the starting
                        // directory.
                        if (!_isInitialScriptFolder)
                        {
                            jsSCF.InitialDirectory = Path.GetDirectoryName(_project.FullName);
                            _isInitialScriptFolder = true;
                        }

                        DialogResult dr = jsSCF.ShowDialog();
                        if (dr == DialogResult.OK)
                        {
                            // The selected content goes through the properties node rather than
                            // straight into the editor.
                            _propNode.ImportFileSelected(jsSCF.SelectedScriptContent);

                            // force switch to "Setup Component" tab when component has parameters
                            tabControl.SelectedTab = paramsView.HasParameters ? tabSetup : tabScriptCode;
                        }
                    }
                }
            };

            m_tooltip.SetToolTip(btnImport, Res.JavaScriptCommon.ImportScript);

            Controls.Add(btnImport);

            // Create [Export] button
            btnExport = new Button();
            btnExport.BackgroundImage = Res.JavaScriptCommon.ExportPic;
            btnExport.BackgroundImageLayout = ImageLayout.Zoom;
            // Placed 6 pixels right of Import; _ProvideNewButtonsPosition later recomputes all
            // three positions.
            btnExport.Location = new Point(btnImport.Right + 6, btnOK.Top);
            btnExport.Size = new Size(26, 23);
            btnExport.TabStop = btnOK.TabStop;
            btnExport.TabIndex = paramsView.TabIndex + 1;
            btnExport.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            btnExport.DialogResult = DialogResult.None;
            btnExport.CausesValidation = false;
            btnExport.Name = "btnExport";
            btnExport.Click += (object sender, EventArgs e) =>
            {
                DoExportScriptAs(_editor.GetText());
            };

            m_tooltip.SetToolTip(btnExport, Res.JavaScriptCommon.ExportScript);

            Controls.Add(btnExport);

            // Create [Link] button
            btnLink = new Button();
            // Coloured icon when linked, black-and-white otherwise; _FileChangedHandler updates
            // both the icon and Enabled when the link state changes.
            btnLink.BackgroundImage = _storage.IsLinkedToComponent ? Res.JavaScriptCommon.UnlinkPic : Res.JavaScriptCommon.UnlinkBWPic;
            btnLink.BackgroundImageLayout = ImageLayout.Zoom;
            // Starts at the same spot as Export; _ProvideNewButtonsPosition moves it 6 pixels
            // right of Export.
            btnLink.Location = new Point(btnImport.Right + 6, btnOK.Top);
            btnLink.Size = new Size(26, 23);
            btnLink.TabStop = btnOK.TabStop;
            btnLink.TabIndex = paramsView.TabIndex + 1;
            btnLink.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            btnLink.DialogResult = DialogResult.None;
            btnLink.CausesValidation = false;
            btnLink.Name = "btnLink";
            btnLink.Click += (object sender, EventArgs e) =>
            {
                if (MessageBox.Show(Res.JavaScriptCommon.ScriptLinkedDisconnectQuestion, Res.JavaScriptComponent.DisplayName, MessageBoxButtons.YesNo) == DialogResult.Yes)
                {
                    // Re-imports the current stored script text through the same properties-node
                    // call Import uses.
                    _propNode.ImportFileSelected(_storage.JavaScriptCode);
                }
            };
            // Usable only while the script is linked.
            btnLink.Enabled = _storage.IsLinkedToComponent;
            m_tooltip.SetToolTip(btnLink, Res.JavaScriptCommon.DisconnectLinkedTask);

            Controls.Add(btnLink);
        }

        private void SetupEditor()
        {
            // Writes the stored script to a temp file that the editor opens; breakpoints are
            // matched against this file name when saving.
            _jsFileName = Utils.ProvideTempFile(Res.JavaScriptComponent.ScriptNameIntoDebugger, _storage.JavaScriptCode);
            _editor = new VSEditorUtils(m_serviceProvider, _jsFileName);

            _editor.SetupEditor();
            // Linked scripts are shown read-only; _FileChangedHandler reapplies this after
            // reloading text.
            _editor.IsReadOnly = _storage.IsLinkedToComponent;
            // Puts the breakpoints saved on the component back onto the temp file.
            _editor.RestoreBreakpoints(_storage.Breakpoints);

            _hostSourceCode = _editor.CreateHost(_dpiRatio);

            // Script tab
            tabScriptCode = new System.Windows.Forms.TabPage();

            // Added after the base tabs, so Script ends up as the last tab even when Mappings is
            // later inserted at index 1.
            tabControl.Controls.Add(tabScriptCode);
            tabScriptCode.Location = new System.Drawing.Point(0, 0);
            tabScriptCode.Name = "tabScriptCode";
            tabScriptCode.Padding = new System.Windows.Forms.Padding(3);
            tabScriptCode.Size = new System.Drawing.Size(532, 340);
            tabScriptCode.TabIndex = 7;
            tabScriptCode.Text = "Script";
            tabScriptCode.UseVisualStyleBackColor = true;
            tabScriptCode.Controls.Add(_hostSourceCode);

            _editor.AttachFocusEvents(_hostSourceCode.Child);
        }

        /// <summary>
        /// Builds the parameters view for the base form. Each parameter validation refreshes the
        /// error line and takes the window title, description and documentation from the script,
        /// falling back to resource defaults when they are null.
        /// </summary>
        protected override UserControl _CreateParamsView()
        {
            paramsView = new JavaScriptComponentParametersView();
            paramsView.Dock = System.Windows.Forms.DockStyle.Fill;
            paramsView.Location = new System.Drawing.Point(0, 0);
            paramsView.Name = "scriptParamsUI";
            paramsView.Size = new System.Drawing.Size(532, 340);
            paramsView.TabIndex = 0;
            paramsView.OnValidateParameter += (object sender, EventArgs e) =>
            {
                _ProcessErrorMessage();

                // Example: a null ScriptTitle yields the default title followed by the product
                // version string.
                Text = (paramsView.ScriptTitle ?? Res.JavaScriptComponent.Title) + _ssisProductVersion;
                Description = paramsView.ScriptDescription ?? Res.JavaScriptComponent.DescriptionUI;
                _scriptDocumentation = paramsView.ScriptDocumentation;
            };

            return paramsView;
        }

        protected override void tabControl_Selected(object sender, TabControlEventArgs e)
        {
            // Refresh parameters if switch from another tab,
            // because button "Test Script" might changed parameters
            _SaveProperties(false);

            // True for every tab except the last, the Script tab: selecting any other tab
            // refreshes parameters from the edited code and regenerates the metadata report.
            if (e.TabPageIndex < (tabControl.TabCount - 1))
            {
                _editor.ShowDtsxEditor();

                using (WaitCursor wc = new WaitCursor())
                {
                    try
                    {
                        // Refresh errors are shown rather than thrown, so the tab switch
                        // completes.
                        paramsView.RefreshParameters();
                    }
                    catch (Exception ex)
                    {
                        ScriptUtils.ShowErrorForm(ex, _component.ComponentMetaData.Name, Res.JavaScriptComponent.ExceptionWindowTitle, false);
                    }
                }

                // We do it after RefreshParameters() because we
                // rely on cached _parameters field.
                _metadataPage.GenerateReport(_component.ComponentMetaData);
            }

            // For Mappings tab perform AV and INPUT parameters check
            _SetupMappingsTab();
            // Index 1 is the Mappings tab only when ShowMappings is on, since _SetupMappingsTab
            // inserts it there.
            if (paramsView.ShowMappings && e.TabPageIndex == 1)
            {
                _InitMappingsPage();
            }

            // Index 0 is Setup and tells the view it was selected; any other index tells the view
            // it lost selection.
            if (e.TabPageIndex == 0)
            {
                paramsView.OnSelection();
            }
            else
            {
                bool isValid = true;
                string errorMessage = string.Empty;
                paramsView.OnLoseSelection(ref isValid, ref errorMessage);
            }
        }

        protected override void advancedTree_AfterSelect(object sender, TreeViewEventArgs e)
        {
            // Process error message when user selects from left tree
            _ProcessErrorMessage();
        }

        /// <summary>
        /// Commit path for OK: saves with breakpoints, refreshes parameters, closes the editor to
        /// get the final text, then writes the component properties according to the link state.
        /// </summary>
        private void ApplyChanges()
        {
            using (WaitCursor wc = new WaitCursor())
            {
                try
                {
                    // Runs before CloseEditor, while the temp file is still open in the editor and
                    // its debugger breakpoints can be read.
                    _SaveProperties(true);
                    paramsView.RefreshParameters();
                }
                catch (Exception ex)
                {
                    ScriptUtils.ShowErrorForm(ex, _component.ComponentMetaData.Name, Res.JavaScriptComponent.ExceptionWindowTitle, false);
                }
            }

            string js = _editor.CloseEditor();
            // A linked script keeps its connection and linked-component reference and stores an
            // empty CDATA code value; an unlinked one clears both references and stores the editor
            // text.
            if (_storage.IsLinkedToComponent)
            {
                PipelineUtils.GetComponentProperty(_component.ComponentMetaData, "PackageConnection").Value = _storage.PackageConnection;
                PipelineUtils.GetComponentProperty(_component.ComponentMetaData, "JavaScriptLinkedComponent").Value = _storage.JavaScriptLinkedComponent;
                PipelineUtils.GetComponentProperty(_component.ComponentMetaData, "JavaScriptCode").Value = Utils.ConvertStringToCDATAwCRLF(string.Empty);
            }
            else
            {
                PipelineUtils.GetComponentProperty(_component.ComponentMetaData, "PackageConnection").Value = string.Empty;
                PipelineUtils.GetComponentProperty(_component.ComponentMetaData, "JavaScriptLinkedComponent").Value = string.Empty;
                PipelineUtils.GetComponentProperty(_component.ComponentMetaData, "JavaScriptCode").Value = Utils.ConvertStringToCDATAwCRLF(js);
            }

            // Parameter values are committed after the script properties.
            paramsView.OnCommit(m_taskHost);

            // With no breakpoints an empty array is stored; otherwise each breakpoint is
            // serialized to one string, in list order.
            if (_storage.Breakpoints == null)
            {
                PipelineUtils.GetComponentProperty(_component.ComponentMetaData, "Breakpoints").Value = new string[0];
            }
            else
            {
                string[] breakpoints = new string[_storage.Breakpoints.Count];
                for (int index = 0; index < _storage.Breakpoints.Count; index++)
                {
                    string serialized = _storage.Breakpoints[index].Serialize();
                    breakpoints[index] = serialized;
                }
                PipelineUtils.GetComponentProperty(_component.ComponentMetaData, "Breakpoints").Value = breakpoints;
            }

            _editor.RemoveFilter();
        }

        /// <summary>
        /// Prompts only when an unlinked script differs from JavaScriptCodeInitial; answering No
        /// sets e.Cancel so the form stays open with the editor intact. Linked or unchanged scripts
        /// close the editor without asking.
        /// </summary>
        private void CancelChanges(FormClosingEventArgs e)
        {
            string js = _editor.GetText();
            if (!_storage.IsLinkedToComponent && _storage.JavaScriptCodeInitial != js)
            {
                if (DialogResult.Yes == MessageBox.Show(Res.JavaScriptComponent.ScriptChangedCancelQuestion, Res.JavaScriptComponent.DisplayName, MessageBoxButtons.YesNo))
                {
                    _editor.CloseEditor();
                    _editor.RemoveFilter();
                }
                else
                {
                    e.Cancel = true;
                }
            }
            else
            {
                _editor.CloseEditor();
                _editor.RemoveFilter();
            }
        }

        /// <summary>
        /// With isFinal false it stores text, package connection and linked component; with isFinal
        /// true it also rebuilds the breakpoint list.
        /// </summary>
        private void _SaveProperties(bool isFinal)
        {
            _storage.JavaScriptCode = _editor.GetText();
            _storage.PackageConnection = _propNode.PackageConnection;
            _storage.JavaScriptLinkedComponent = _propNode.JavaScriptLinkedComponent;

            if (isFinal)
            {
                List<JavaScriptBreakpoint> breakpoints = new List<JavaScriptBreakpoint>();
                // Scans all debugger breakpoints and keeps those on this dialog's temp file,
                // storing only its file name plus line, column and enabled state; each save
                // assigns fresh GUIDs in brace format.
                foreach (Breakpoint bpoint in _serviceDTE.Debugger.Breakpoints)
                {
                    if (bpoint.File == _jsFileName)
                    {
                        JavaScriptBreakpoint storeBreakpoint = new JavaScriptBreakpoint()
                        {
                            GUID = Guid.NewGuid().ToString("B"),
                            FileName = System.IO.Path.GetFileName(bpoint.File),
                            LineNumber = bpoint.FileLine,
                            ColumnNumber = bpoint.FileColumn,
                            Enabled = bpoint.Enabled
                        };
                        breakpoints.Add(storeBreakpoint);
                    }
                }

                // An empty result is stored as null, which ApplyChanges writes as an empty array.
                _storage.Breakpoints = breakpoints.Count > 0 ? breakpoints : null;
            }
        }

        /// <summary>
        /// Property-node commits save storage; manual ones also redraw the property grid.
        /// </summary>
        private void _CommitHandler(object sender, JavaScriptComponentPropertiesNode.IsFinalEventArgs e)
        {
            _SaveProperties(e.IsFinal);

            if (e.IsManual)
            {
                _RefreshPropertiesGrid();
            }
        }

        private void _RefreshPropertiesGrid()
        {
            _propPage.RefreshGrid();
        }

        private void _RefreshHandler(object sender, JavaScriptComponentPropertiesNode.IsFinalEventArgs e)
        {
            RefreshData(e.IsFinal);
        }

        /// <summary>
        /// Final refreshes do nothing. Otherwise parameters are re-read, with errors shown in a
        /// form, and the Mappings tab is added or removed to match.
        /// </summary>
        public void RefreshData(bool isFinal)
        {
            if (!isFinal)
            {
                using (WaitCursor wc = new WaitCursor())
                {
                    try
                    {
                        paramsView.RefreshParameters();
                    }
                    catch (Exception ex)
                    {
                        ScriptUtils.ShowErrorForm(ex, _component.ComponentMetaData.Name, Res.JavaScriptComponent.ExceptionWindowTitle, false);
                    }
                }

                _SetupMappingsTab();
            }
        }

        /// <summary>
        /// Called when the properties node reports a new script file. The editor is made writable
        /// so SetText can replace the content, then read-only is restored from the link state.
        /// </summary>
        private void _FileChangedHandler(object sender, EventArgs e)
        {
            if (_editor.IsReadOnly)
            {
                _editor.IsReadOnly = false;
            }

            _editor.SetText(_storage.JavaScriptCode);
            _editor.IsReadOnly = _storage.IsLinkedToComponent;

            tabControl.SelectedTab = tabScriptCode;   // Performs _SaveProperties.
            // Link button state follows the new link status.
            btnLink.Enabled = _storage.IsLinkedToComponent;
            btnLink.BackgroundImage = _storage.IsLinkedToComponent ? Res.JavaScriptCommon.UnlinkPic : Res.JavaScriptCommon.UnlinkBWPic;

            _ProcessErrorMessage();
        }

        /// <summary>
        /// The Mappings tab is wanted exactly when ShowMappings is set; the first input's virtual
        /// columns are loaded then, and a failure goes to the error line instead of propagating.
        /// </summary>
        protected override void _SetupMappingsTab()
        {
            bool isNeedMappingsTab = false;

            if (paramsView.ShowMappings)
            {
                isNeedMappingsTab = true;

                // Inputs are not mandatory (Source)
                if (_component.ComponentMetaData.InputCollection.Count > 0)
                {
                    IDTSInput100 input = _component.ComponentMetaData.InputCollection[0];
                    try
                    {
                        _ui.LoadAvailableInputColumns(input.GetVirtualInput());
                    }
                    catch (Exception ex)
                    {
                        _SetErrorMessage(ex.ToString());
                    }
                }
            }

            // Mapping tab UI bug in SSIS: We need to add/remove
            // manually to avoid duplicates.
            if (isNeedMappingsTab)
            {
                // Three pages means Mappings is absent and four means it is present; inserting at
                // index 1 puts it right after Setup, ahead of Advanced and Script.
                if (tabControl.TabPages.Count == 3)
                {
                    tabControl.TabPages.Insert(1, tabMappings);
                }
            }
            else
            {
                if (tabControl.TabPages.Count == 4)
                {
                    tabControl.TabPages.Remove(tabMappings);
                }
            }
        }

        /// <summary>
        /// Gathers the property error, the parameter view errors and a missing process-data
        /// expression, then joins them with ". "; for example A and B become "A. B", and no errors
        /// give an empty string.
        /// </summary>
        private void _ProcessErrorMessage()
        {
            List<string> errorMessages = new List<string>();
            string finalMessage = string.Empty; // Null not allowed for SetErrorMessage

            if (_storage.PropertyError != JavaScriptComponentPropertyError.None)
            {
                errorMessages.Add(_storage.PropertyErrorText);
            }

            if (paramsView.Errors != null)
            {
                errorMessages.AddRange(paramsView.Errors);
            }

            // The missing-expression message is added only when the parameters loaded without an
            // exception.
            if (paramsView.ExceptionOnLoad == null && string.IsNullOrEmpty(JavaScriptComponentStorage.CurrentProcessDataExpressionToExecute((JavaScriptParametersStorage)paramsView.ParametersStorage)))
            {
                errorMessages.Add(Res.JavaScriptComponent.NoProcessDataExpression);
            }

            for (int index = 0; index < errorMessages.Count; index++)
            {
                if (index > 0)
                {
                    finalMessage += ". ";
                }

                finalMessage += errorMessages[index];
            }

            _SetErrorMessage(finalMessage);
            // Then places Import, Export and Link in a row from the tab control's left edge, level
            // with the panel's top.
            _ProvideNewButtonsPosition();
        }

        private void _SetErrorMessage(string error)
        {
            ((DialogErrorControl)Controls[Res.errorControl]).ErrorText = error;
        }

        private void _ProvideNewButtonsPosition()
        {
            Control btnOK = Controls[Res.panel];

            btnImport.Location = new Point(tabControl.Left, btnOK.Top);
            btnExport.Location = new Point(btnImport.Right + 6, btnOK.Top);
            btnLink.Location = new Point(btnExport.Right + 6, btnOK.Top);
        }

        /// <summary>
        /// Chooses the script catalog by shape: no inputs means Sources (even with no outputs),
        /// inputs with no outputs mean Destinations, and anything else Transformations.
        /// </summary>
        internal static JavaScriptDownloader GetScriptsDownloaderFromComponentType(JavaScriptComponent component)
        {
            if (component.ComponentMetaData.InputCollection.Count == 0)
            {
                //It's a source component
                return JavaScriptDownloader.Sources;
            }
            else
            {
                if (component.ComponentMetaData.OutputCollection.Count == 0)
                {
                    //It's a destination component
                    return JavaScriptDownloader.Destinations;
                }
                else
                {
                    //It's a normal transformation component
                    return JavaScriptDownloader.Transformations;
                }
            }
        }

        /// <summary>
        /// Returns the chosen path, or null when the dialog is cancelled; the text is written with
        /// StreamWriter's default UTF-8 encoding, replacing any existing file.
        /// </summary>
        private string DoExportScriptAs(string s)
        {
            SaveFileDialog dialog = new SaveFileDialog()
            {
                Filter = Res.JavaScriptCommon.FileType
            };

            if (!_isInitialScriptFolder)
            {
                dialog.InitialDirectory = Path.GetDirectoryName(_project.FullName);
                _isInitialScriptFolder = true;
            }

            string savedFilePath = null;
            if (dialog.ShowDialog() == DialogResult.OK)
            {
                using (StreamWriter sw = new StreamWriter(dialog.FileName))
                {
                    sw.Write(s);
                }
                savedFilePath = dialog.FileName;
            }

            return savedFilePath;
        }

        /// <summary>
        /// Runs the mappings-tab check and the DPI layout when the form loads; setting _hasMarks
        /// turns on the SizeChanged repaint.
        /// </summary>
        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            _SetupMappingsTab();

            AdjustForHighDPI();

            if (_editor.IsVS2017)
            {
                _hasMarks = true;
            }
        }

        /// <summary>
        /// Only for a scale above 1: the tab control height becomes the client height minus five
        /// panel heights, OK, Cancel and the panel are centred vertically below it, and the
        /// Import/Export/Link row is aligned to the panel.
        /// </summary>
        private void AdjustForHighDPI()
        {
            if (_dpiRatio <= 1)
            {
                return;
            }

            SuspendLayout();

            Control btnOK = Controls[Res.panel];
            tabControl.Height = this.ClientSize.Height - btnOK.Height * 5;

            CenterVAlignControl(ClientSize.Height, tabControl, Controls[Res.okButton]);
            CenterVAlignControl(ClientSize.Height, tabControl, Controls[Res.cancelButton]);
            CenterVAlignControl(ClientSize.Height, tabControl, btnOK);
            // The error line is first centred between the tab control and the panel;
            // AdjustmentForErrors then moves it below the panel.
            CenterVAlignControl(btnOK.Location.Y, tabControl, Controls["errorControl"]);

            btnImport.Location = new Point(btnImport.Location.X, btnOK.Location.Y);

            btnExport.Location = new Point(btnExport.Location.X, btnOK.Location.Y);
            btnLink.Location = new Point(btnLink.Location.X, btnOK.Location.Y);

            // Grows the properties page's grandparent to its own parent's height, less its bottom
            // margin.
            Control panel2 = _propPage.Parent.Parent;
            panel2.Height = panel2.Parent.Height - panel2.Margin.Bottom;

            AdjustmentForErrors();

            ResumeLayout(false);
            PerformLayout();
        }

        /// <summary>
        /// Centres the error line in the gap between the panel's bottom and the client area's
        /// bottom, again only for a scale above 1.
        /// </summary>
        private void AdjustmentForErrors()
        {
            if (_dpiRatio <= 1)
            {
                return;
            }

            DialogErrorControl errorControl = (DialogErrorControl)Controls[Res.errorControl];

            Control btnOK = Controls[Res.panel];
            CenterVAlignControl(ClientSize.Height, btnOK, errorControl);
        }

        /// <summary>
        /// Keeps X and sets Y to the middle of the gap from parentControl.Bottom to containerH,
        /// using integer division; e.g. containerH 600, parent bottom 500 and child height 24 give
        /// Y = 500 + 76/2 = 538. A child taller than the gap gets a Y above the parent's bottom and
        /// overlaps it.
        /// </summary>
        private static void CenterVAlignControl(int containerH, Control parentControl, Control childControl)
        {
            System.Drawing.Point pt;

            pt = new Point();
            pt.X = childControl.Location.X;
            pt.Y = parentControl.Bottom + (containerH - parentControl.Bottom - childControl.Height) / 2;
            childControl.Location = pt;
        }
    }
}
