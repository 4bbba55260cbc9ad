/*
 * Editor dialog for a PowerShell task, built on the task UI base form. The constructor loads
 * linked code into the saved properties and copies them into an editable storage. It writes the
 * code to a temp file for an embedded editor, then adds a tab control that holds the base form's
 * tree and the editor, plus import, export and unlink buttons. These setup steps must run in
 * order: the editor helper made first is used by the view, whose host is placed by the tabs, and
 * the tab control positions the buttons. Edits reach the task only through ApplyUserEdits, either
 * on OK or when the user answers Yes to the save prompt. m_loadFinished tells OnClosing that OnOK
 * or OnCancel has already dealt with closing.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

using Microsoft.DataTransformationServices.Controls;
using Microsoft.DataTransformationServices.Design;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;
using Microsoft.SqlServer.Dts.Design;
using Res = WelreRio.SqlServer.SSIS.Res;
using EnvDTE80;
using EnvDTE;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// The dialog keeps editor text, the streams view and the General view in step with the task's
    /// EditedProperties, while SavedProperties stays the baseline for detecting unsaved code.
    /// </summary>
    [Microsoft.SqlServer.Dts.Design.HelpContext("http://www.docs.example/ssis/powershell-task")]
    internal sealed class PowerShellForm : BaseTaskUI
    {
        #region Private members
        /// <summary>
        /// Taken from the connections argument; its connections are passed to LoadLinkedCode.
        /// </summary>
        private IDtsConnectionService ConnectionService;
        private DTE2 dte2;
        private EnvDTE.Project project;
        private IServiceProvider serviceProvider;
        /// <summary>
        /// Path of the temp file that holds the initial code and is opened by the editor.
        /// </summary>
        private string tempFileName;
        private VSEditorUtils m_vsEditorUtils;
        private TabPage  tpScriptTask; // editor container tab
        private TabControl tcMain;     // tab control

        private ToolTip ttTooltip = null;

        private TreeView tvMain;
        private TreeNode tnGeneral;

        /// <summary>
        /// Host for the editor returned by CreateHost; it is placed on tpScriptTask.
        /// </summary>
        private System.Windows.Forms.Integration.ElementHost m_eehView;

        /// <summary>
        /// True while OnOK or OnCancel runs, so that a Close they trigger skips the unsaved-code
        /// prompt in OnClosing.
        /// </summary>
        private bool m_loadFinished = false;

        private PowerShellStreamsView m_powerShellStreamsView;

        /// <summary>
        /// Set in OnLoad when IsVS2017 is true; after that, every resize calls InvalidateMarks.
        /// </summary>
        private bool _fixEditorInvalidate;
        #endregion

        #region Constructors
        internal PowerShellForm(TaskHost taskHost, object connections,
                                     DTE2 dte2, EnvDTE.Project project, IServiceProvider serviceProvider)
            : base(Res.PowerShell.Title, Res.PowerShell.TaskIcon, Res.PowerShell.Description, taskHost, connections)
        {
            // Both a null host and a host that does not wrap a PowerShellTask raise
            // ArgumentNullException.
            if (taskHost == null || !(taskHost.InnerObject is PowerShellTask))
            {
                throw new ArgumentNullException("host", Res.PowerShell.CantInitializeNonTask);
            }
            PowerShellTask scriptTask = (PowerShellTask)taskHost.InnerObject;

            if (connections == null)
            {
                throw new ArgumentNullException("connections");
            }

            this.ConnectionService = (IDtsConnectionService)connections;

            this.dte2 = dte2;
            this.project = project;
            this.serviceProvider = serviceProvider;

            // Linked code is loaded into SavedProperties before the copy on the next line, so the
            // editable copy starts from the loaded state.
            scriptTask.SavedProperties.LoadLinkedCode(ConnectionService.GetConnections(), null, false);
            // The dialog edits only this copy; SavedProperties is what OnCancel and OnClosing
            // compare the editor text against.
            scriptTask.EditedProperties = new PowerShellPropertiesStorage(scriptTask.SavedProperties);

            // Order matters: InitializeScriptCode creates m_vsEditorUtils, InitializeScriptView
            // builds m_eehView from it, InitializeTabs places m_eehView and creates tcMain, and
            // InitializeFormControls positions buttons from tcMain.
            InitializeScriptCode();
            InitializeScriptView();
            InitializeTabs();
            InitializeFormControls();

            this.SizeChanged += PowerShellForm_SizeChanged;
        }
        #endregion

        #region BaseTaskUI overrides
        /// <summary>
        /// The steps run in this order: copy the editor text, run the base OK, commit the streams
        /// view, call ApplyUserEdits, then refresh error text. The editor and the name are handled
        /// only if DialogResult ends up OK.
        /// </summary>
        protected override void OnOK(object sender, EventArgs e)
        {
            m_loadFinished = true;

            // The editor's text becomes the code to save; the editor is closed only once the dialog
            // is accepted below.
            this.PowerShellTask.EditedProperties.PowerShellCode = m_vsEditorUtils.GetText();

            // The base handler sets DialogResult, and the branch below reads it.
            base.OnOK(sender, e);

            m_powerShellStreamsView.CommitData();

            this.PowerShellTask.ApplyUserEdits();

            UpdateFormControls();

            // update general node
            if (this.DialogResult == DialogResult.OK)
            {
                m_vsEditorUtils.CloseEditor();
                // The General view is found again through tnGeneral. Its name is trimmed before
                // being stored, and any failure is shown to the user instead of being thrown.
                GeneralView gv = (GeneralView)this.DTSTaskUIHost.GetView(this.tnGeneral);
                try
                {
                    TaskHost th = (TaskHost)this.TaskHost;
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
            else
            {
                // The dialog stays open, so a later close prompts again for unsaved changes.
                m_loadFinished = false;
            }
        }

        /// <summary>
        /// If the code is not linked and the editor text differs from the saved code, the user is
        /// asked whether to save. Otherwise the editor closes and the dialog closes without saving.
        /// </summary>
        protected override void OnCancel(object sender, EventArgs e)
        {
            m_loadFinished = true;

            // warn user that the code has changed and it won't be saved
            string text = m_vsEditorUtils.GetText();
            // Linked code is never prompted for. The editor is read-only in that case, so its text
            // is not treated as an unsaved change.
            if (!this.PowerShellTask.EditedProperties.IsLinkedToTask &&
                this.PowerShellTask.SavedProperties.PowerShellCode != text)
            {
                DialogResult dr = MessageBox.Show(Res.PowerShell.ScriptChangedSaveQuestion, Res.PowerShell.Task, MessageBoxButtons.YesNoCancel);
                if (dr == DialogResult.Yes)
                {
                    m_vsEditorUtils.CloseEditor();
                    // Yes rebuilds EditedProperties from SavedProperties and sets only the code.
                    // Other edits made in this session are dropped, and only the code change is
                    // applied.
                    this.PowerShellTask.EditedProperties = new PowerShellPropertiesStorage(this.PowerShellTask.SavedProperties);
                    this.PowerShellTask.EditedProperties.PowerShellCode = text;
                    this.PowerShellTask.ApplyUserEdits();
                    base.DialogResult = DialogResult.OK;
                    base.Close();
                }
                else if (dr == DialogResult.Cancel)
                { 
                    // With None, the dialog stays open and the edits are kept.
                    base.DialogResult = DialogResult.None;
                }
                else
                {
                    m_vsEditorUtils.CloseEditor();
                    base.Close();
                }
            }
            else
            {
                m_vsEditorUtils.CloseEditor();
                base.Close();
            }

            // The base.Close calls above ran while the flag was true, so OnClosing only removed
            // the filter. Resetting the flag lets a later close prompt again.
            m_loadFinished = false;
        }

        /// <summary>
        /// If OnOK or OnCancel is driving the close, this only removes the editor filter. Any other
        /// close, such as from the window's close box, shows the same save prompt as OnCancel, and
        /// Cancel there sets e.Cancel.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            if (m_loadFinished)
            {
                m_vsEditorUtils.RemoveFilter();
                return;
            }

            // warn user that the code has changed and it won't be saved
            string text = m_vsEditorUtils.GetText();
            if (!this.PowerShellTask.EditedProperties.IsLinkedToTask &&
                this.PowerShellTask.SavedProperties.PowerShellCode != text)
            {
                DialogResult dr = MessageBox.Show(Res.PowerShell.ScriptChangedSaveQuestion, Res.PowerShell.Task, MessageBoxButtons.YesNoCancel);
                if (dr == DialogResult.Yes)
                {
                    m_vsEditorUtils.CloseEditor();
                    this.PowerShellTask.EditedProperties = new PowerShellPropertiesStorage(this.PowerShellTask.SavedProperties);
                    this.PowerShellTask.EditedProperties.PowerShellCode = text;
                    this.PowerShellTask.ApplyUserEdits();
                    base.DialogResult = DialogResult.OK;
                }
                else if (dr == DialogResult.Cancel)
                {
                    e.Cancel = true;
                }
                else
                {
                    m_vsEditorUtils.CloseEditor();
                }
            }
            else
            {
                m_vsEditorUtils.CloseEditor();
            }

            // The filter is removed on every path that reaches here, including when the close was
            // cancelled above.
            m_vsEditorUtils.RemoveFilter();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            // IsVS2017 is checked only once, at load; it enables the resize handling in
            // PowerShellForm_SizeChanged.
            if (m_vsEditorUtils.IsVS2017)
                _fixEditorInvalidate = true;
        }
        #endregion

        #region Event handlers
        private void PowerShellForm_SizeChanged(object sender, EventArgs e)
        {
            if (_fixEditorInvalidate)
                m_vsEditorUtils.InvalidateMarks();
        }
        #endregion

        #region Private helper methods
        /// <summary>
        /// Returns null if the inner object is not a PowerShellTask; the constructor checks this at
        /// the start.
        /// </summary>
        private PowerShellTask PowerShellTask { get { return ((TaskHost)this.TaskHost).InnerObject as PowerShellTask; } }

        private void InitializeScriptCode()
        {
            // The temp file is seeded with the current edited code, and the editor is read-only
            // while that code is linked to the task.
            tempFileName = Utils.ProvideTempFile(Res.PowerShell.ScriptNameIntoEditor, this.PowerShellTask.EditedProperties.PowerShellCode);
            m_vsEditorUtils = new VSEditorUtils(serviceProvider, tempFileName);
            m_vsEditorUtils.SetupEditor();
            m_vsEditorUtils.IsReadOnly = this.PowerShellTask.EditedProperties.IsLinkedToTask;
        }

        private void InitializeScriptView()
        {
            m_powerShellStreamsView = new PowerShellStreamsView();
            // When the streams view reports a file change, read-only is lifted so SetText can
            // replace the text, and then restored from the link state. The handler also switches
            // to the editor tab and enables btnDisc only while the code is linked. It looks up
            // btnDisc by name, so that button must exist before the event fires.
            m_powerShellStreamsView.PowerShellFileChanged += delegate
            {
                if (m_vsEditorUtils.IsReadOnly) m_vsEditorUtils.IsReadOnly = false;
                m_vsEditorUtils.SetText(this.PowerShellTask.EditedProperties.PowerShellCode);
                m_vsEditorUtils.IsReadOnly = this.PowerShellTask.EditedProperties.IsLinkedToTask;
                tcMain.SelectedTab = tpScriptTask;
                ((Button)this.Controls["btnDisc"]).Enabled = this.PowerShellTask.EditedProperties.IsLinkedToTask;
                UpdateFormControls();
            };
            this.DTSTaskUIHost.AddView(Res.PowerShell.ScriptViewTitle, this.m_powerShellStreamsView, null);

            // add General node
            GeneralView gv = new GeneralView();
            TaskHost th = (TaskHost)this.TaskHost;
            gv.Config.ShowDatabase = false;
            gv.Config.Name = th.Name;
            gv.Config.Description = th.Description;
            // The node is kept so that OnOK can get this view back and copy its name and
            // description to the task host.
            tnGeneral = this.DTSTaskUIHost.AddView(Res.DataFlowTaskPlus.GeneralTab, gv, null);

            // The scale is measured on a new Form and passed to CreateHost.
            float dpiScale = HighDpiHelper.GetDpiScale(new Form());
            m_eehView = m_vsEditorUtils.CreateHost(dpiScale);

            // Depends on the base form having a control named TaskEditorHost that contains a
            // TreeView named tv; the first node is then selected.
            Control txexEditor = this.Controls["TaskEditorHost"];
            Control tvMainControl = txexEditor.Controls["tv"];

            tvMain = (TreeView)tvMainControl;
            tvMain.SelectedNode = tvMain.Nodes[0];
        }

        /// <summary>
        /// Builds tcMain over TaskEditorHost's bounds. The first tab takes TaskEditorHost itself,
        /// and the second tab holds the editor host. Tab indexes continue after TaskEditor's.
        /// </summary>
        private void InitializeTabs()
        {
            Control originalPasCodeEditor = this.Controls["TaskEditor"];
            Control originalWorkspaceTree = this.Controls["TaskEditorHost"];

            TabPage tpDesignScriptCopy = new TabPage();

            tpScriptTask = new TabPage();
            tcMain = new TabControl();
            tcMain.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            tcMain.Controls.Add(tpDesignScriptCopy);
            tcMain.Controls.Add(tpScriptTask);
            tcMain.Location = new System.Drawing.Point(originalWorkspaceTree.Left, originalWorkspaceTree.Top);
            tcMain.Name = "tcMode";
            tcMain.SelectedIndex = 0;
            tcMain.Size = new System.Drawing.Size(originalWorkspaceTree.Width, originalWorkspaceTree.Height);
            tcMain.TabIndex = originalPasCodeEditor.TabIndex + 1;
            tcMain.Selected += new TabControlEventHandler(
                    delegate(object sender, TabControlEventArgs e)
                    {
                        try
                        {
                            // The editor tab is the last one, so this test is true for every other
                            // tab. With two tabs, TabCount - 1 is 1: selecting index 0 copies the
                            // editor text into EditedProperties before the error text is
                            // refreshed, while selecting index 1 copies nothing.
                            if (e.TabPageIndex < tcMain.TabCount - 1)
                            {
                                this.PowerShellTask.EditedProperties.PowerShellCode = m_vsEditorUtils.GetText();
                            }

                            UpdateFormControls();

                            // ShowDtsxEditor is called only when a tab other than the editor tab
                            // is selected.
                            if (e.TabPageIndex < tcMain.TabCount - 1)
                                m_vsEditorUtils.ShowDtsxEditor();
                        }
                        catch (Exception ex)
                        {
                            UtilsUI.ShowException(ex);
                        }
                    }
                );

            tpDesignScriptCopy.Location = new System.Drawing.Point(0, 0);
            tpDesignScriptCopy.Name = "tpDesignScriptCopy";
            tpDesignScriptCopy.Padding = new System.Windows.Forms.Padding(3);
            tpDesignScriptCopy.Size = new System.Drawing.Size(originalWorkspaceTree.Width, originalWorkspaceTree.Height);
            tpDesignScriptCopy.TabIndex = tcMain.TabIndex + 1;
            tpDesignScriptCopy.Text = Res.PowerShell.PowerShellTaskTabLabel;
            tpDesignScriptCopy.UseVisualStyleBackColor = true;

            tpScriptTask.Location = new System.Drawing.Point(0, 0);
            tpScriptTask.Name = "tpScriptTask";
            tpScriptTask.Padding = new System.Windows.Forms.Padding(3);
            tpScriptTask.Size = new System.Drawing.Size(originalWorkspaceTree.Width, originalWorkspaceTree.Height);
            tpScriptTask.TabIndex = tpDesignScriptCopy.TabIndex + 1;
            tpScriptTask.Text = Res.PowerShell.PowerShellScriptingTaskTabLabel;
            tpScriptTask.UseVisualStyleBackColor = true;

            tpScriptTask.Controls.Add(m_eehView);
            m_vsEditorUtils.AttachFocusEvents(m_eehView.Child);

            // Reparenting moves the tree and its views from the form into the first tab, filling
            // it.
            originalWorkspaceTree.Parent = tpDesignScriptCopy;
            originalWorkspaceTree.Dock = DockStyle.Fill;
            originalWorkspaceTree.Location = new System.Drawing.Point(0, 0);
            originalWorkspaceTree.Size = new System.Drawing.Size(originalWorkspaceTree.Width, originalWorkspaceTree.Height);
            this.Controls.Add(tcMain);
        }

        /// <summary>
        /// Moves dlgErrorControl 5 pixels below TaskEditor and stretches it to TaskEditor's right
        /// edge. It then adds three 26x23 buttons in a row at TaskEditor's top, starting at
        /// tcMain's left edge and 5 pixels apart, with tab indexes following tcMain's.
        /// </summary>
        private void InitializeFormControls()
        {
            Control originalPasCodeEditor = this.Controls["TaskEditor"];
            Control originalWorkspaceTree = this.Controls["dlgErrorControl"];

            originalWorkspaceTree.Top = originalPasCodeEditor.Bottom + 5;
            originalWorkspaceTree.Width = originalPasCodeEditor.Right - originalWorkspaceTree.Left;

            ttTooltip = new ToolTip();
            ttTooltip.AutoPopDelay = 5000;
            ttTooltip.InitialDelay = 1000;
            ttTooltip.ReshowDelay = 500;
            ttTooltip.ShowAlways = true;

            Button btnImport = new Button();
            btnImport.BackgroundImage = Res.PowerShell.ImportPic;
            btnImport.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            btnImport.Location = new System.Drawing.Point(tcMain.Left, originalPasCodeEditor.Top);
            btnImport.Size = new System.Drawing.Size(26, 23);
            btnImport.TabStop = originalPasCodeEditor.TabStop;
            btnImport.TabIndex = tcMain.TabIndex + 1;
            btnImport.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            btnImport.DialogResult = System.Windows.Forms.DialogResult.None;
            btnImport.CausesValidation = false;
            btnImport.Name = "btnImport";
            btnImport.Click += delegate(object sender, EventArgs e)
            {
                // Import goes ahead without asking unless the code is linked or the editor holds
                // something other than the empty template.
                DialogResult dr = DialogResult.Yes;
                if (this.PowerShellTask.EditedProperties.IsLinkedToTask)
                    dr = MessageBox.Show(Res.PowerShell.ScriptLinkedImportQuestion, Res.PowerShell.Task, MessageBoxButtons.YesNo);
                else if (ScriptExists())
                    dr = MessageBox.Show(Res.PowerShell.ScriptImportQuestion, Res.PowerShell.Task, MessageBoxButtons.YesNo);
                if (dr == DialogResult.Yes)
                {
                    OpenFileDialog fileDialog = new OpenFileDialog();
                    fileDialog.Filter = Res.PowerShell.FileType;
                    // The project folder is offered as the start folder only the first time an
                    // import or export dialog opens for this task; the flag is shared with
                    // ExportPowerShellCode.
                    if (!this.PowerShellTask.InitialFolderUsed)
                    {
                        fileDialog.InitialDirectory = System.IO.Path.GetDirectoryName(project.FullName);
                        this.PowerShellTask.InitialFolderUsed = true;
                    }
                    if (fileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                    {
                        using (StreamReader reader = new StreamReader(fileDialog.FileName))
                        {
                            // The whole file is read into EditedProperties and then handed to the
                            // streams view node.
                            this.PowerShellTask.EditedProperties.PowerShellCode = reader.ReadToEnd();
                        }
                        m_powerShellStreamsView.Node.ImportFileSelected(this.PowerShellTask.EditedProperties.PowerShellCode);
                    }
                }
            };
            ttTooltip.SetToolTip(btnImport, Res.PowerShell.ImportScript);
            this.Controls.Add(btnImport);

            Button btnExport = new Button();
            btnExport.BackgroundImage = Res.PowerShell.ExportPic;
            btnExport.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            btnExport.Location = new System.Drawing.Point(btnImport.Right + 5, originalPasCodeEditor.Top);
            btnExport.Size = new System.Drawing.Size(26, 23);
            btnExport.TabStop = originalPasCodeEditor.TabStop;
            btnExport.TabIndex = btnImport.TabIndex + 1;
            btnExport.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            btnExport.DialogResult = System.Windows.Forms.DialogResult.None;
            btnExport.CausesValidation = false;
            btnExport.Name = "btnExport";
            btnExport.Click += delegate(object sender, EventArgs e)
            {
                // Export writes the live editor text, which may differ from EditedProperties until
                // a tab switch or OK copies it.
                ExportPowerShellCode(m_vsEditorUtils.GetText());
            };
            ttTooltip.SetToolTip(btnExport, Res.PowerShell.ExportScript);
            this.Controls.Add(btnExport);
            
            Button btnDisc = new Button();
            btnDisc.BackgroundImage = Res.PowerShell.UnlinkPic;
            btnDisc.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
            btnDisc.Location = new System.Drawing.Point(btnExport.Right + 5, originalPasCodeEditor.Top);
            btnDisc.Size = new System.Drawing.Size(26, 23);
            btnDisc.TabStop = originalPasCodeEditor.TabStop;
            btnDisc.TabIndex = btnExport.TabIndex + 1;
            btnDisc.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            btnDisc.DialogResult = System.Windows.Forms.DialogResult.None;
            btnDisc.CausesValidation = false;
            btnDisc.Name = "btnDisc";
            // After confirmation, the current edited code is passed to the streams view node, the
            // same call that import uses.
            btnDisc.Click += delegate(object sender, EventArgs e)
            {
                DialogResult dr = MessageBox.Show(Res.PowerShell.ScriptLinkedDisconnectQuestion, Res.PowerShell.Task, MessageBoxButtons.YesNo);
                if (dr == DialogResult.Yes)
                {
                    m_powerShellStreamsView.Node.ImportFileSelected(this.PowerShellTask.EditedProperties.PowerShellCode);
                }
            };
            // Enabled only while the code is linked; the PowerShellFileChanged handler sets this
            // again.
            btnDisc.Enabled = this.PowerShellTask.EditedProperties.IsLinkedToTask;
            ttTooltip.SetToolTip(btnDisc, Res.PowerShell.DisconnectLinkedTask);
            this.Controls.Add(btnDisc);

            // The editor tab is shown first when the dialog opens.
            tcMain.SelectedTab = tpScriptTask;
        }

        /// <summary>
        /// Recomputes the button positions with the same rules as InitializeFormControls; it is
        /// called from UpdateFormControls.
        /// </summary>
        private void RepositionFormControls()
        {
            Control originalPasCodeEditor = this.Controls["TaskEditor"];
            Button btnImport = (Button)this.Controls["btnImport"];
            Button btnExport = (Button)this.Controls["btnExport"];
            Button btnDisc = (Button)this.Controls["btnDisc"];

            btnImport.Location = new System.Drawing.Point(tcMain.Left, originalPasCodeEditor.Top);
            btnExport.Location = new System.Drawing.Point(btnImport.Right + 5, originalPasCodeEditor.Top);
            btnDisc.Location = new System.Drawing.Point(btnExport.Right + 5, originalPasCodeEditor.Top);
        }

        /// <summary>
        /// Writes the task's property error, if any, into dlgErrorControl, or empty text when there
        /// is none, and then realigns the buttons.
        /// </summary>
        private void UpdateFormControls()
        {
            PowerShellTask task = this.PowerShellTask;

            DtsDialogErrorControl ec = (DtsDialogErrorControl)this.Controls["dlgErrorControl"];
            List<string> errors = new List<string>();
            string eStr = string.Empty;
            // At most one message is collected, so the separator loop never adds a separator as
            // things stand.
            if (task.EditedProperties.PropertyError != PowerShellPropertyError.None) errors.Add(task.EditedProperties.PropertyErrorText);
            for (int i = 0; i < errors.Count; i++)
            {
                if (i > 0) eStr += Res.PowerShell.ErrorMessageSeparator;
                eStr += errors[i];
            }
            ec.ErrorText = eStr;

            RepositionFormControls();
        }

        /// <summary>
        /// Returns the chosen file name, or null if the dialog is cancelled; the caller does not
        /// use the result.
        /// </summary>
        private string ExportPowerShellCode(string PowerShellCode)
        {
            SaveFileDialog fileDialog = new SaveFileDialog();
            fileDialog.Filter = Res.PowerShell.FileType;
            if (!this.PowerShellTask.InitialFolderUsed)
            {
                fileDialog.InitialDirectory = System.IO.Path.GetDirectoryName(project.FullName);
                this.PowerShellTask.InitialFolderUsed = true;
            }

            string fileName = null;
            if (fileDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
            {
                using (StreamWriter writer = new StreamWriter(fileDialog.FileName))
                {
                    writer.Write(PowerShellCode);
                }
                fileName = fileDialog.FileName;
            }
            return fileName;
        }

        /// <summary>
        /// False for an empty editor or one that still holds exactly Res.PowerShell.Template; any
        /// other text counts as an existing script.
        /// </summary>
        private bool ScriptExists()
        {
            string curCode = m_vsEditorUtils.GetText();
            return !string.IsNullOrEmpty(curCode) && curCode != Res.PowerShell.Template;
        }
        #endregion
    }
}
