/*
 * Builds the editor dialog for a PowerShellTask: a code editor tab, a Project tab that holds the
 * host's views, and a row of import, export and unlink buttons. The constructor copies the task's
 * saved properties into EditedProperties, then builds the controls in a fixed order because each
 * step uses controls made by the one before. Script text moves from the editor into
 * EditedProperties on OK, on switching to the Project tab and on import; ApplyUserEdits is called
 * when the user confirms. The exit flag, shared by OnOK, OnCancel and OnClosing, tells OnClosing
 * that a button handler has already dealt with unsaved changes.
 */
using EnvDTE80;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;
using System.Windows.Forms.Integration;

using Microsoft.DataTransformationServices.Controls;
using Microsoft.SqlServer.Dts.Design;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;

namespace WelreRio.SqlServer.SSIS
{
    [HelpContextAttribute("http://help.example/ssis/powershell-task")]
    internal sealed class PowerShellForm : BaseTaskUI
    {
        #region Fields

        private IDtsConnectionService connectionService;
        private DTE2 vsApplication;
        private EnvDTE.Project vsProject;
        private IServiceProvider serviceProvider;
        /// <summary>
        /// Temp file that the embedded editor opens; it is seeded from
        /// EditedProperties.PowerShellCode when the editor is created.
        /// </summary>
        private string scriptProjectFilename;
        private VSEditorUtils ezSourceCodeEditor;
        private TabControl tabControl;
        private ToolTip toolTip;
        private TreeView treeView;
        private TreeNode generalTab;
        private ElementHost wf;
        /// <summary>
        /// Set while OnOK or OnCancel runs, so that the Close they trigger does not ask about
        /// unsaved changes a second time.
        /// </summary>
        private bool exit;
        private PowerShellStreamsView progressTabControl;
        /// <summary>
        /// True only when the editor reports IsVS2017; then the editor's marks are invalidated on
        /// each resize.
        /// </summary>
        private bool isWinHost;

        #endregion

        #region Constructors

        internal PowerShellForm(TaskHost taskHost, object connections, DTE2 dte, EnvDTE.Project project, IServiceProvider serviceProvider)
            : base(Res.PowerShell.Title, Res.PowerShell.TaskIcon, Res.PowerShell.Description, taskHost, connections)
        {
            // Both a null host and a host whose inner object is not a PowerShellTask are rejected
            // with the same exception.
            if (taskHost == null || !(taskHost.InnerObject is PowerShellTask))
                throw new ArgumentNullException("taskHost", Res.PowerShell.CantInitializeNonTask);

            var powerShell = (PowerShellTask)taskHost.InnerObject;

            if (connections == null)
                throw new ArgumentNullException("connections");

            // The connections argument must be an IDtsConnectionService; any other object fails
            // this cast.
            this.connectionService = (IDtsConnectionService)connections;
            this.vsApplication = dte;
            this.vsProject = project;
            this.serviceProvider = serviceProvider;

            // Linked code is loaded into the saved properties with the current connections before
            // the copy, so EditedProperties starts from the loaded state and later edits leave
            // SavedProperties untouched.
            powerShell.SavedProperties.LoadLinkedCode(connectionService.GetConnections(), null, false);
            powerShell.EditedProperties = new PowerShellPropertiesStorage(powerShell.SavedProperties);

            // The order matters: the views need the editor's host control, the tabs embed that
            // host, and the extension buttons are placed relative to the tab control.
            CreateEditorControl();
            CreateViewControls();
            CreateFormControls();
            CreateExtensions();

            this.SizeChanged += PowerShellForm_SizeChanged;
        }

        #endregion

        #region Event Handlers

        protected override void OnOK(object sender, EventArgs e)
        {
            // Raised before base.OnOK, which may close the form, so that OnClosing skips its
            // unsaved-changes prompt.
            exit = true;

            // The editor text is copied first so that the commit and ApplyUserEdits below see the
            // latest script.
            PowerShell.EditedProperties.PowerShellCode = ezSourceCodeEditor.GetText();
            base.OnOK(sender, e);

            this.progressTabControl.CommitData();

            PowerShell.ApplyUserEdits();

            DisplayValidationMessages();

            // If the dialog was not accepted, the flag is cleared so a later close still asks
            // about unsaved script changes.
            if (DialogResult == DialogResult.OK)
            {
                ezSourceCodeEditor.CloseEditor();
                var generalView = (GeneralView)DTSTaskUIHost.GetView(generalTab);
                try
                {
                    var taskHost = (TaskHost)TaskHost;
                    taskHost.Name = generalView.Config.Name;
                    // The name from the General view is trimmed before being stored; a null name
                    // is kept as null.
                    if (taskHost.Name != null)
                        taskHost.Name = taskHost.Name.Trim();
                    taskHost.Description = generalView.Config.Description;
                }
                catch (Exception exc)
                {
                    UtilsUI.ShowException(exc);
                }
            }
            else
            {
                exit = false;
            }
        }

        protected override void OnCancel(object sender, EventArgs e)
        {
            exit = true;

            var text = ezSourceCodeEditor.GetText();
            // The prompt appears only for an unlinked script whose editor text differs from the
            // saved code. A linked script is read-only, so it is closed without asking.
            if (!PowerShell.EditedProperties.IsLinkedToTask && PowerShell.SavedProperties.PowerShellCode != text)
            {
                var dlgRes = MessageBox.Show(Res.PowerShell.ScriptChangedSaveQuestion, Res.PowerShell.Task,
                        MessageBoxButtons.YesNoCancel);
                if (dlgRes == DialogResult.Yes)
                {
                    ezSourceCodeEditor.CloseEditor();
                    // Yes keeps only the new script text; the storage is rebuilt from
                    // SavedProperties, so other edits made in this session are dropped.
                    PowerShell.EditedProperties = new PowerShellPropertiesStorage(PowerShell.SavedProperties)
                    {
                        PowerShellCode = text
                    };
                    PowerShell.ApplyUserEdits();
                    this.DialogResult = DialogResult.OK;
                    this.Close();
                }
                else if (dlgRes == DialogResult.Cancel)
                {
                    // Cancel on the prompt sets DialogResult to None, so the dialog remains open.
                    this.DialogResult = DialogResult.None;
                }
                else
                {
                    ezSourceCodeEditor.CloseEditor();
                    this.Close();
                }
            }
            else
            {
                ezSourceCodeEditor.CloseEditor();
                this.Close();
            }

            // Cleared once the handler's own Close has run, so later closes are checked again.
            exit = false;
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            // A button handler has already handled the script, so only the editor filter is
            // removed.
            if (exit)
            {
                ezSourceCodeEditor.RemoveFilter();
                return;
            }
            var text = ezSourceCodeEditor.GetText();
            // Same check as OnCancel, for closes that bypass the buttons, such as the window's
            // close box.
            if (!PowerShell.EditedProperties.IsLinkedToTask && PowerShell.SavedProperties.PowerShellCode != text)
            {
                var dlgRes = MessageBox.Show(Res.PowerShell.ScriptChangedSaveQuestion, Res.PowerShell.Task,
                        MessageBoxButtons.YesNoCancel);
                if (dlgRes == DialogResult.Yes)
                {
                    ezSourceCodeEditor.CloseEditor();
                    PowerShell.EditedProperties = new PowerShellPropertiesStorage(PowerShell.SavedProperties)
                    {
                        PowerShellCode = text
                    };
                    PowerShell.ApplyUserEdits();
                    // Yes saves the script and marks the dialog as accepted, without closing it
                    // again, because it is already closing.
                    this.DialogResult = DialogResult.OK;
                }
                else if (dlgRes == DialogResult.Cancel)
                {
                    // Cancel on the prompt aborts the close, and the editor stays open.
                    e.Cancel = true;
                }
                else
                {
                    ezSourceCodeEditor.CloseEditor();
                }
            }
            else
            {
                ezSourceCodeEditor.CloseEditor();
            }
            ezSourceCodeEditor.RemoveFilter();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);

            if (ezSourceCodeEditor.IsVS2017)
            {
                isWinHost = true;
            }
        }

        private void PowerShellForm_SizeChanged(object sender, EventArgs e)
        {
            if (isWinHost)
            {
                ezSourceCodeEditor.InvalidateMarks();
            }
        }

        #endregion

        #region Helper Methods

        /// <summary>
        /// Re-read from the task host on every access; it returns null if the inner object is not a
        /// PowerShellTask, which the constructor rules out.
        /// </summary>
        private PowerShellTask PowerShell
        {
            get { return ((TaskHost)TaskHost).InnerObject as PowerShellTask; }
        }

        private void CreateEditorControl()
        {
            scriptProjectFilename = Utils.ProvideTempFile(Res.PowerShell.ScriptNameIntoEditor, PowerShell.EditedProperties.PowerShellCode);

            ezSourceCodeEditor = new VSEditorUtils(serviceProvider, scriptProjectFilename);

            ezSourceCodeEditor.SetupEditor();

            // A script linked to a task is shown read-only and can only be replaced by import or
            // unlink.
            ezSourceCodeEditor.IsReadOnly = PowerShell.EditedProperties.IsLinkedToTask;
        }

        private void CreateViewControls()
        {
            progressTabControl = new PowerShellStreamsView();
            // Raised when the streams view changes the script file: the editor is reloaded from
            // EditedProperties, its read-only state is reset, the Code tab is selected, the unlink
            // button follows the link state and the messages are refreshed.
            progressTabControl.PowerShellFileChanged += new EventHandler(
                delegate
                {
                    // SetText would fail on a read-only editor, so the lock is lifted first and
                    // then restored from IsLinkedToTask.
                    if (ezSourceCodeEditor.IsReadOnly)
                    {
                        // Allow modifications when updating the field
                        ezSourceCodeEditor.IsReadOnly = false;
                    }
                    ezSourceCodeEditor.SetText(PowerShell.EditedProperties.PowerShellCode);
                    ezSourceCodeEditor.IsReadOnly = PowerShell.EditedProperties.IsLinkedToTask;
                    tabControl.SelectedTab = textEditorView;
                    ((Button)Controls[BTN_DISCONNECT]).Enabled = PowerShell.EditedProperties.IsLinkedToTask;
                    DisplayValidationMessages();
                });


            DTSTaskUIHost.AddView(Res.PowerShell.ScriptViewTitle, progressTabControl, null);

            GeneralView generalView = new GeneralView();
            TaskHost taskHost = (TaskHost)TaskHost;
            generalView.Config.ShowDatabase = false;
            generalView.Config.Name = taskHost.Name;
            generalView.Config.Description = taskHost.Description;
            // The General view is filled from the task host's current name and description; OnOK
            // writes them back.
            generalTab = DTSTaskUIHost.AddView(Res.DataFlowTaskPlus.GeneralTab, generalView, null);

            // The DPI scale is measured on a temporary Form, because the editor host is created
            // before this dialog is shown.
            float dpiScale = HighDpiHelper.GetDpiScale(new Form());
            wf = ezSourceCodeEditor.CreateHost(dpiScale);

            Control ctlTopLevel = Controls[DTS_TASK_CONTAINER];
            treeView = (TreeView)ctlTopLevel.Controls[DTS_TREE_VIEW];
            // Selects the first view in the host's tree, so the Project tab opens on it.
            treeView.SelectedNode = treeView.Nodes[0];

        }

        /// <summary>
        /// The Code tab, kept as a field so the file-change handler can switch to it.
        /// </summary>
        private TabPage textEditorView;
        private void CreateFormControls()
        {
            // Top level screen
            Control ctlDialogButtons = Controls[BTN_TEST_CONNECTION];
            Control ctlDtsTaskContainer = Controls[DTS_TASK_CONTAINER];

            // Create tab control
            TabPage headerView = new TabPage();
            textEditorView = new TabPage();
            tabControl = new TabControl();
            tabControl.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            tabControl.Controls.Add(headerView);
            tabControl.Controls.Add(textEditorView);
            tabControl.Location = new Point(ctlDtsTaskContainer.Left, ctlDtsTaskContainer.Top);
            tabControl.Name = "tabControl1";
            tabControl.SelectedIndex = 0;
            tabControl.Size = new Size(ctlDtsTaskContainer.Width, ctlDtsTaskContainer.Height);
            // Tab order continues after the dialog buttons: tabControl, then Project, then Code,
            // and CreateExtensions continues from the tab control.
            tabControl.TabIndex = ctlDialogButtons.TabIndex + 1;
            tabControl.Selected += new TabControlEventHandler(tabControl1_Selected);

            // Header View
            headerView.Location = new Point(0, 0);
            headerView.Name = "headerView";
            headerView.Padding = new Padding(3);
            headerView.Size = new Size(ctlDtsTaskContainer.Width, ctlDtsTaskContainer.Height);
            headerView.TabIndex = tabControl.TabIndex + 1;
            headerView.Text = "Project";
            headerView.UseVisualStyleBackColor = true;

            // Code Editor Tab View
            textEditorView.Location = new Point(0, 0);
            textEditorView.Name = "codeView";
            textEditorView.Padding = new Padding(3);
            textEditorView.Size = new Size(ctlDtsTaskContainer.Width, ctlDtsTaskContainer.Height);
            textEditorView.TabIndex = headerView.TabIndex + 1;
            textEditorView.Text = "Code";
            textEditorView.UseVisualStyleBackColor = true;
            textEditorView.Controls.Add(wf);
            // Focus events of the hosted editor are passed to the editor helper.
            ezSourceCodeEditor.AttachFocusEvents(wf.Child);

            // Setup the property sheet
            ctlDtsTaskContainer.Parent = headerView;
            ctlDtsTaskContainer.Dock = DockStyle.Fill;
            ctlDtsTaskContainer.Location = new Point(0, 0);
            ctlDtsTaskContainer.Size = new System.Drawing.Size(ctlDtsTaskContainer.Width, ctlDtsTaskContainer.Height);

            Controls.Add(tabControl);
        }

        private void CreateExtensions()
        {
            Control ctlTestConnections = Controls[BTN_TEST_CONNECTION];
            Control ctlValidationErrors = Controls[VALIDATION_ERRORS];
            // The validation-errors control is moved 5 pixels below the test-connection button and
            // stretched to that button's right edge.
            ctlValidationErrors.Top = ctlTestConnections.Bottom + 5;
            ctlValidationErrors.Width = ctlTestConnections.Right - ctlValidationErrors.Left;

            // add tool tip
            toolTip = new ToolTip();
            toolTip.AutoPopDelay = 5000;
            toolTip.InitialDelay = 1000;
            toolTip.ReshowDelay = 500;
            toolTip.ShowAlways = true;

            // Three 26x23 icon buttons sit in a row starting at the tab control's left edge, level
            // with the test-connection button, with 5-pixel gaps. Their names are the keys that
            // ResetPositions and the file-change handler use to find them.
            Button import = new Button();
            import.BackgroundImage = Res.PowerShell.ImportPic;
            import.BackgroundImageLayout = ImageLayout.Zoom;
            import.Location = new Point(tabControl.Left, ctlTestConnections.Top);
            import.Size = new Size(26, 23);
            import.TabStop = ctlTestConnections.TabStop;
            import.TabIndex = tabControl.TabIndex + 1;
            import.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            import.DialogResult = DialogResult.None;
            import.CausesValidation = false;
            import.Name = BTN_IMPORT;
            import.Click += new EventHandler(onImportClick);
            toolTip.SetToolTip(import, Res.PowerShell.ImportScript);
            Controls.Add(import);

            Button export = new Button();
            export.BackgroundImage = Res.PowerShell.ExportPic;
            export.BackgroundImageLayout = ImageLayout.Zoom;
            export.Location = new Point(import.Right + 5, ctlTestConnections.Top);
            export.Size = new Size(26, 23);
            export.TabStop = ctlTestConnections.TabStop;
            export.TabIndex = import.TabIndex + 1;
            export.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            export.DialogResult = DialogResult.None;
            export.CausesValidation = false;
            export.Name = BTN_EXPORT;
            export.Click += new EventHandler((s, e) => { onExportClick(ezSourceCodeEditor.GetText()); });
            toolTip.SetToolTip(export, Res.PowerShell.ExportScript);
            Controls.Add(export);

            Button unlink = new Button();
            unlink.BackgroundImage = Res.PowerShell.UnlinkPic;
            unlink.BackgroundImageLayout = ImageLayout.Zoom;
            unlink.Location = new Point(export.Right + 5, ctlTestConnections.Top);
            unlink.Size = new Size(26, 23);
            unlink.TabStop = ctlTestConnections.TabStop;
            unlink.TabIndex = export.TabIndex + 1;
            unlink.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            unlink.DialogResult = DialogResult.None;
            unlink.CausesValidation = false;
            unlink.Name = BTN_DISCONNECT;
            unlink.Click += new EventHandler(OnDisconnectClick);
            // Unlink is enabled only while the script is linked to a task.
            unlink.Enabled = PowerShell.EditedProperties.IsLinkedToTask;
            toolTip.SetToolTip(unlink, Res.PowerShell.DisconnectLinkedTask);
            Controls.Add(unlink);

            // Set last, because selecting a tab runs DisplayValidationMessages and ResetPositions,
            // which look up the three buttons added above.
            tabControl.SelectedTab = textEditorView;
        }

        /// <summary>
        /// Lays the three buttons out again from the tab control and test-connection positions. For
        /// example, with tabControl.Left = 10, import is at x 10, export at 41 and unlink at 72.
        /// </summary>
        private void ResetPositions()
        {
            Control ctlTestConnections = Controls[BTN_TEST_CONNECTION];
            Button import = (Button)Controls[BTN_IMPORT];
            Button export = (Button)Controls[BTN_EXPORT];
            Button unlink = (Button)Controls[BTN_DISCONNECT];

            import.Location = new Point(tabControl.Left, ctlTestConnections.Top);
            export.Location = new Point(import.Right + 5, ctlTestConnections.Top);
            unlink.Location = new Point(export.Right + 5, ctlTestConnections.Top);
        }

        /// <summary>
        /// Gathers the edited properties' error text into the validation control and repositions
        /// the buttons. At most one message is collected now, and multiple messages would be joined
        /// with new lines.
        /// </summary>
        private void DisplayValidationMessages()
        {
            var powerShellTask = PowerShell;
            var validationLabel = (DtsDialogErrorControl)Controls[VALIDATION_ERRORS];

            var messages = new List<string>();
            var anyErrors = string.Empty;

            if (powerShellTask.EditedProperties.PropertyError != PowerShellPropertyError.None)
                messages.Add(powerShellTask.EditedProperties.PropertyErrorText);

            for (var i = 0; i < messages.Count; i++)
            {
                if (i > 0) anyErrors += Environment.NewLine;
                anyErrors += messages[i];
            }

            // With no property error the text is empty, which clears any earlier message.
            validationLabel.ErrorText = anyErrors;

            ResetPositions();
        }

        /// <summary>
        /// Writes the given text to a file the user picks and returns that path, or null if the
        /// dialog is cancelled.
        /// </summary>
        private string onExportClick(string content)
        {
            SaveFileDialog saveFileDialog = new SaveFileDialog { Filter = Res.PowerShell.FileType };
            // The project folder is offered as the start folder only on the task's first import or
            // export; InitialFolderUsed is shared by both dialogs.
            if (!PowerShell.InitialFolderUsed)
            {
                saveFileDialog.InitialDirectory = Path.GetDirectoryName(vsProject.FullName);
                PowerShell.InitialFolderUsed = true;
            }
            string path = null;
            if (saveFileDialog.ShowDialog() == DialogResult.OK)
            {
                using (StreamWriter outfile = new StreamWriter(saveFileDialog.FileName))
                {
                    outfile.Write(content);
                }
                path = saveFileDialog.FileName;
            }
            return path;
        }

        #endregion

        #region Tab Related

        /// <summary>
        /// With two tabs, TabCount - 1 is 1, so only index 0, the Project tab, copies the editor
        /// text into EditedProperties and shows the package editor. Selecting Code only refreshes
        /// messages.
        /// </summary>
        private void tabControl1_Selected(object sender, TabControlEventArgs e)
        {
            try
            {
                if (e.TabPageIndex < tabControl.TabCount - 1) // Not the last tab
                    PowerShell.EditedProperties.PowerShellCode = ezSourceCodeEditor.GetText();
                DisplayValidationMessages();
                if (e.TabPageIndex < tabControl.TabCount - 1) // Not the last tab
                    ezSourceCodeEditor.ShowDtsxEditor();
            }
            catch (Exception exc)
            {
                UtilsUI.ShowException(exc);
            }
        }

        /// <summary>
        /// Asks for confirmation before replacing a linked script or an editor holding real
        /// content; otherwise the file dialog opens directly.
        /// </summary>
        private void onImportClick(object sender, EventArgs e)
        {
            DialogResult res = DialogResult.Yes;
            if (PowerShell.EditedProperties.IsLinkedToTask)
            {
                res = MessageBox.Show(Res.PowerShell.ScriptLinkedImportQuestion, Res.PowerShell.Task,
                        MessageBoxButtons.YesNo);
            }
            else if (IsEditorUsed())
            {
                res = MessageBox.Show(Res.PowerShell.ScriptImportQuestion, Res.PowerShell.Task,
                        MessageBoxButtons.YesNo);
            }

            if (res == DialogResult.Yes)
            {
                OpenFileDialog openFileDialog = new OpenFileDialog();
                openFileDialog.Filter = Res.PowerShell.FileType;
                if (!PowerShell.InitialFolderUsed)
                {
                    openFileDialog.InitialDirectory = Path.GetDirectoryName(vsProject.FullName);
                    PowerShell.InitialFolderUsed = true;
                }
                if (openFileDialog.ShowDialog() == DialogResult.OK)
                {
                    using (StreamReader infile = new StreamReader(openFileDialog.FileName))
                    {
                        PowerShell.EditedProperties.PowerShellCode = infile.ReadToEnd();
                    }

                    // The imported text is stored in EditedProperties and passed to the streams
                    // view node, which leads back to the file-change handler that reloads the
                    // editor.
                    progressTabControl.Node.ImportFileSelected(PowerShell.EditedProperties.PowerShellCode);
                }
            }
        }

        /// <summary>
        /// On Yes, the current code goes through the same ImportFileSelected path as an import, so
        /// the streams view handles the change in link state.
        /// </summary>
        private void OnDisconnectClick(object sender, EventArgs e)
        {
            if (MessageBox.Show(Res.PowerShell.ScriptLinkedDisconnectQuestion, Res.PowerShell.Task,
                    MessageBoxButtons.YesNo) == DialogResult.Yes)
            {
                progressTabControl.Node.ImportFileSelected(PowerShell.EditedProperties.PowerShellCode);
            }
        }

        /// <summary>
        /// Empty text and text equal to the stock template both count as unused, so an import
        /// replaces them without asking.
        /// </summary>
        private bool IsEditorUsed()
        {
            var editoValue = ezSourceCodeEditor.GetText();
            return !string.IsNullOrEmpty(editoValue) && editoValue != Res.PowerShell.Template;
        }
        #endregion
    }
}
