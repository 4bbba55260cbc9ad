/*
 * Extends the stock script task editor dialog with tabs: the first tab holds a
 * ScriptParametersView and the second holds the original script tree and code panel. The
 * constructor takes the stock editor's host, views and scripting engine from the given
 * DTSBaseTaskUI. It then builds the tabs and adds the export and link/unlink buttons, in that
 * order, because each step uses fields that the step before it sets. On load the task is saved as
 * XML so Cancel can restore it, and OK commits the parameters only after they validate. Linking
 * replaces the task's script with one loaded from a chosen file and rolls back on failure.
 */
namespace WelreRio.SqlServer.SSIS;

using Microsoft.DataTransformationServices.Controls;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using Microsoft.SqlServer.Dts.Tasks.ScriptTask;
using Microsoft.SqlServer.VSTAHosting;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using System.Xml;
using System.Linq;
using VSLangProj;

/// <summary>
/// Summary description for ScriptTaskForm.
/// </summary>
sealed class ScriptTaskForm : BaseTaskUI {

    private IDtsConnectionService _connectionService; //provider for connection UI
    private DTSBaseTaskUI _dtsBaseTaskUi; //Script container UI

    private ScriptTaskUI _scriptTaskUi;//Access to script Task UI
    private System.Windows.Forms.TreeView _scriptTaskTreeView; //Access to the tree view script UI
    /// <summary>
    /// Task XML captured in OnLoad, or an empty string when the task had no stored script; OnCancel
    /// restores from it.
    /// </summary>
    private string _loadValue;
    private System.Windows.Forms.TabControl tabControl1;
    private ToolTip _scriptTaskLinkToolTip;
    /// <summary>
    /// First view in the stock host's tree order; it is disabled while the script is linked and
    /// reinitialized by flushView.
    /// </summary>
    private IDTSTaskUIView _customUi;
    private ParametersView _parametersView;
    /// <summary>
    /// Taken from the stock ScriptTaskPropertyDialog view; OnLoad resizes this button and the grid
    /// below it.
    /// </summary>
    private Button _customUiLoadButton;
    private LocalizablePropertyGrid _customUiPropertyGrid;

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="taskHost"></param>
    /// <param name="connections"></param>
    public ScriptTaskForm(TaskHost taskHost, object connections, DTSBaseTaskUI dtsBaseTaskUi) : base(
        Res.ScriptTaskPlus.Title,
        Res.ScriptTaskPlus.TaskIcon,
        dtsBaseTaskUi.Controls["labelDescription"].Text,
        taskHost,
        connections)
    {
        // A null host and a host whose inner object is not a ScriptTask are both reported as
        // ArgumentNullException.
        if (taskHost == null
            || !(taskHost.InnerObject is Microsoft.SqlServer.Dts.Tasks.ScriptTask.ScriptTask))
            throw new ArgumentNullException("taskHost", Res.ScriptTaskPlus.CantInitializeNonTask);

        if (connections == null)
            throw new ArgumentNullException("connections");

        // Throws InvalidCastException unless connections implements IDtsConnectionService.
        _connectionService = (IDtsConnectionService)connections;
        _dtsBaseTaskUi = dtsBaseTaskUi;

        // Private field of the stock UI, read by name; it later supplies the scripting engine and
        // takes the result-changed flag.
        _scriptTaskUi = (ScriptTaskUI)UtilsUI.GetField(_dtsBaseTaskUi, "_scriptTaskUI");

        // Build UI
        InitializeComponents();
        MakeTabbed();
        // Needs tabControl1 from MakeTabbed and the tree view and custom UI from
        // InitializeComponents to place its buttons and label.
        InitializeAdditionalComponents();
    }

    /// <summary>
    /// Dispose
    /// </summary>
    /// <param name="disposing"></param>
    protected override void Dispose(bool disposing) {
        // The wrapped stock UI is disposed whatever the value of disposing, and is set to null so
        // that a second Dispose call skips it.
        if (_dtsBaseTaskUi != null) {
            _dtsBaseTaskUi.Dispose();
            _dtsBaseTaskUi = null;
        }

        base.Dispose(disposing);
    }

    /// <summary>
    /// OnLoad
    /// </summary>
    /// <param name="e"></param>
    protected override void OnLoad(EventArgs e) {
        base.OnLoad(e);
        // Snapshot taken after the base load and before any edit, so Cancel rolls back to this
        // state.
        _loadValue = GetScriptXml();

        // Vertical space between the grid and the load button; it is kept after the button is
        // resized.
        int gap = _customUiLoadButton.Top - _customUiPropertyGrid.Bottom;

        var saveAs = Controls["buttonSaveAs"] as Button;
        // Resizes the load button to the Save As size while keeping its bottom-right corner; e.g.
        // Right 500, Bottom 300 and Save As 75x23 give a location of (425, 277).
        _customUiLoadButton.Location = new Point(_customUiLoadButton.Right - saveAs.Size.Width, _customUiLoadButton.Bottom - saveAs.Size.Height);
        _customUiLoadButton.Size = saveAs.Size;

        // The grid shrinks to keep the old gap above the button; e.g. a gap of 10 and a new button
        // top of 277 make the grid's bottom 267.
        _customUiPropertyGrid.Size = new Size(_customUiPropertyGrid.Size.Width, _customUiLoadButton.Top - gap - _customUiPropertyGrid.Location.Y);
    }

    /// <summary>
    /// OnOk is called when the user closes the form by pressing OK. 
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected override void OnOK(object sender, EventArgs e) {

        // Passed by ref so that OnValidate can report a failure and its message.
        bool nonFatalError = true;
        string messageToDisplay = string.Empty;
        _parametersView.OnValidate(ref nonFatalError, ref messageToDisplay);

        if (nonFatalError) {
            _parametersView.OnCommit(TaskHost);
            base.OnOK(sender, e);
        }
        else {
            // None keeps the dialog open so the error shown in the dialog's error control can be
            // corrected.
            DialogResult = DialogResult.None;
            ((DtsDialogErrorControl)this.Controls["dtsDialogErrorControl1"]).ErrorText = messageToDisplay;
        }
    }

    /// <summary>
    /// OnCancel
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="e"></param>
    protected override void OnCancel(object sender, EventArgs e) {
        // Disposes the VSTA instance and reloads the load-time snapshot, which discards script and
        // link changes made in the dialog.
        RestoreXmlScript(_loadValue);
        Close();
    }

    /// <summary>
    /// OnClosing
    /// </summary>
    /// <param name="e"></param>
    protected override void OnClosing(CancelEventArgs e) {
    }

    #region Private functions

    /// <summary>
    /// Get the DTSBaseTaskUI initialized custom UI and the parameters UI
    /// </summary>
    private void InitializeComponents() {
        // Host of the stock dialog, from which the view tree and view cache are read.
        IDTSTaskUIHost host = (IDTSTaskUIHost)UtilsUI.GetProperty(_dtsBaseTaskUi, "DTSTaskUIHost");
        List<KeyValuePair<string, IDTSTaskUIView>> viewList = ExtraViewList(host);

        _parametersView = new ScriptParametersView();

        // Each stock view is added again to this form's host under its tree text; the
        // ScriptTaskPropertyDialog view also supplies the button and grid that OnLoad resizes.
        foreach (var item in viewList) {
            //extract controls from standard view (ScriptTaskPropertyDialog class)
            if (item.Value.GetType().Name == "ScriptTaskPropertyDialog") {
                UserControl customUi = item.Value as UserControl;
                _customUiLoadButton = customUi.Controls["buttonSelectScript"] as Button;
                _customUiPropertyGrid = customUi.Controls["propertyGridScriptEntryPoint"] as LocalizablePropertyGrid;
            }
            base.DTSTaskUIHost.AddView(item.Key, item.Value, null);
        }
        // The engine is shared with the parameters view; ClearScript later reaches the VSTA
        // project through it.
        var scriptEngine = (VSTATaskScriptingEngine)UtilsUI.GetField(_scriptTaskUi, "_scriptingEngine");
        _parametersView.LocalDT = scriptEngine;
        // The first view in tree order becomes the custom UI, which the link state enables or
        // disables.
        _customUi = viewList[0].Value;

        ((Button)((UserControl)_customUi).Controls["buttonSelectScript"]).Click += new EventHandler(ClearScript);

        Control treePanel = Controls["splitContainerScript"];
        _scriptTaskTreeView = (TreeView)treePanel.Controls["treeViewScriptFiles"];
        // Selects the first script file; Nodes[0] throws if the tree has no nodes.
        _scriptTaskTreeView.SelectedNode = _scriptTaskTreeView.Nodes[0];
    }

    /// <summary>
    /// Get all the views
    /// </summary>
    /// <param name="viewStructObj"></param>
    /// <returns></returns>
    private List<KeyValuePair<string, IDTSTaskUIView>> ExtraViewList(object viewStructObj) {
        List<KeyValuePair<string, IDTSTaskUIView>> set = new List<KeyValuePair<string, IDTSTaskUIView>>();

        // The host's tree of view names and its node-to-view cache are private fields, read by
        // name.
        TreeView viewsTreeView = (TreeView)UtilsUI.GetField(viewStructObj, "_viewsTreeView");

        Hashtable viewCache = (Hashtable)UtilsUI.GetField(viewStructObj, "_viewCache");

        int total = viewsTreeView.Nodes.Count;
        for (int i = 0; i < total; i++) {
            //This gets a TreeNode
            TreeNode viewNode = viewsTreeView.Nodes[i];

            // A node with no cache entry gives a null view, because Hashtable returns null for a
            // missing key.
            KeyValuePair<string, IDTSTaskUIView> tempValue = new KeyValuePair<string, IDTSTaskUIView>(viewNode.Text, (IDTSTaskUIView)viewCache[viewNode]);
            set.Add(tempValue);
        }
        return set;
    }

    /// <summary>
    /// MakeTabbed
    /// </summary>
    private void MakeTabbed() {
        // Save As is the starting point for the tab order, and the split container gives the
        // bounds that the tab control takes over.
        Control buttonControl = Controls["buttonSaveAs"];
        Control treePanel = Controls["splitContainerScript"];

        TabPage tabCozyCustomUI = new TabPage();
        TabPage tabPageScript = new TabPage();

        //Creating tab
        tabControl1 = new TabControl();
        tabControl1.Anchor =   AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
        // Tab 0 is the parameters view and tab 1 is the script tree and code; the Selected handler
        // and AdditionalControls rely on these indexes.
        tabControl1.Controls.Add(tabCozyCustomUI);
        tabControl1.Controls.Add(tabPageScript);
        tabControl1.Location = new Point(treePanel.Left, treePanel.Top);
        tabControl1.Name = "tabControl1";
        tabControl1.SelectedIndex = 0;
        tabControl1.Size = new Size(treePanel.Width, treePanel.Height);
        // Tab order continues from Save As: the tab control, both pages and the parameters view
        // each take the next index.
        tabControl1.TabIndex = buttonControl.TabIndex + 1;
        //restore the symbols and code panel when the user clicks on code/symbols tab
        tabControl1.Selected += new TabControlEventHandler((_, b) => {
            try {
                if (b.TabPageIndex == 0) {//symbols and code tab
                    _parametersView.OnSelection();
                }
                else {
                    // Leaving tab 0 notifies the parameters view; the flag and message it returns
                    // are discarded here.
                    bool nonFatalError = true;
                    string messageToDisplay = string.Empty;
                    _parametersView.OnLoseSelection(ref nonFatalError, ref messageToDisplay);
                }

                // Refreshes after each switch so the link label follows the current tab.
                AdditionalControls();
            }
            catch (Exception ex) {
                // Exceptions are shown instead of escaping the event handler.
                UtilsUI.ShowException(ex);
            }
        });

        tabCozyCustomUI.Location = new Point(0, 0);
        tabCozyCustomUI.Name = "tabCozyCustomUI";
        tabCozyCustomUI.Padding = new Padding(3);
        tabCozyCustomUI.Size = new Size(treePanel.Width, treePanel.Height);
        tabCozyCustomUI.TabIndex = tabControl1.TabIndex + 1;
        tabCozyCustomUI.Text = Res.ScriptTaskPlus.CustomUi;
        tabCozyCustomUI.UseVisualStyleBackColor = true;
        tabCozyCustomUI.Controls.Add(_parametersView);

        tabPageScript.Location = new Point(0, 0);
        tabPageScript.Name = "tabPageScript";
        tabPageScript.Padding = new Padding(3);
        tabPageScript.Size = new Size(treePanel.Width, treePanel.Height);
        tabPageScript.TabIndex = tabCozyCustomUI.TabIndex + 1;
        tabPageScript.Text = Res.ScriptTaskPlus.Script;
        tabPageScript.UseVisualStyleBackColor = true;

        _parametersView.Dock = DockStyle.Fill;
        _parametersView.Location = new Point(0, 0);
        _parametersView.Name = "cozyCustomUIInterface";
        _parametersView.Size = new Size(treePanel.Width, treePanel.Height);
        _parametersView.TabIndex = tabPageScript.TabIndex + 1;
        // Initialized with this form's host, task and connection service, then selected because
        // tab 0 is shown first.
        _parametersView.OnInitialize(base.DTSTaskUIHost, null, TaskHost, _connectionService);
        _parametersView.OnSelection();


        //adding tab
        treePanel.Parent = tabPageScript;
        // The split container, now inside the script tab, fills the tab instead of keeping its old
        // fixed bounds.
        treePanel.Dock = DockStyle.Fill;
        treePanel.Location = new Point(0, 0);
        treePanel.Size = new Size(treePanel.Width, treePanel.Height);

        // Added only after both pages are filled.
        Controls.Add(tabControl1);
    }

    /// <summary>
    /// Adds the export and link buttons and the link label
    /// </summary>
    private void InitializeAdditionalComponents() {
        // The top edge of Save As aligns the new buttons, and its TabStop setting is copied to
        // them.
        Control BaseUi = Controls["buttonSaveAs"];

        _scriptTaskTreeView.AfterSelect += treeview1_AfterSelect;

        //Add tool tips
        _scriptTaskLinkToolTip = new System.Windows.Forms.ToolTip();
        // Delays are in milliseconds: a tip appears after 1 s, hides after 5 s and waits 0.5 s
        // between tips; ShowAlways shows tips even when the form is inactive.
        _scriptTaskLinkToolTip.AutoPopDelay = 5000;
        _scriptTaskLinkToolTip.InitialDelay = 1000;
        _scriptTaskLinkToolTip.ReshowDelay = 500;
        _scriptTaskLinkToolTip.ShowAlways = true;

        //to export assembly
        Button ExportButton = new Button();
        ExportButton.BackgroundImage = Res.JavaScriptCommon.ExportPic;
        ExportButton.BackgroundImageLayout = ImageLayout.Zoom;

        ExportButton.Location = new Point(tabControl1.Left, BaseUi.Top);
        ExportButton.Size = new System.Drawing.Size(26, 23);
        ExportButton.TabStop = BaseUi.TabStop;
        ExportButton.TabIndex = _parametersView.TabIndex + 1;
        ExportButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
        // A DialogResult of None and no validation stop clicks on these buttons from closing the
        // dialog or running validation.
        ExportButton.DialogResult = System.Windows.Forms.DialogResult.None;
        ExportButton.CausesValidation = false;
        ExportButton.Name = "ExportButton";
        Controls.Add(ExportButton);
        ExportButton.Click += new EventHandler(ExportAssembly);
        _scriptTaskLinkToolTip.SetToolTip(ExportButton, Res.ScriptTaskPlus.ExportScriptTT);

        // Clear button
        Button clearScript = new Button();
        clearScript.BackgroundImageLayout = ImageLayout.Zoom;
        // Placed 5 pixels right of the export button; e.g. export at x=10 with width 26 gives
        // x=41.
        clearScript.Location = new Point(ExportButton.Left + ExportButton.Width + 5, BaseUi.Top);
        clearScript.Size = ExportButton.Size;
        clearScript.TabStop = BaseUi.TabStop;
        clearScript.TabIndex = ExportButton.TabIndex + 1;
        clearScript.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
        clearScript.DialogResult = System.Windows.Forms.DialogResult.None;
        clearScript.CausesValidation = false;
        clearScript.Name = "clearButton";
        Controls.Add(clearScript);
        // The image and tooltip are set by AdditionalControls, which finds this button by the name
        // clearButton.
        clearScript.Click += new EventHandler(_scriptTaskLoadClick); ;


        System.Windows.Forms.Label label10 = new System.Windows.Forms.Label();
        // Sits 25 pixels right of the tree view and 12 pixels above the tab control; it stays
        // hidden until AdditionalControls shows it.
        label10.Location = new System.Drawing.Point(_scriptTaskTreeView.Left + _scriptTaskTreeView.Width + 25, tabControl1.Top - 12);
        label10.Size = new Size(((Control)_customUi).Width, 18);
        label10.Name = "labelLinkText";
        label10.Text = Res.ScriptTaskPlus.ScriptLinkedText;
        label10.Visible = false;
        Controls.Add(label10);
        // Sets the initial image, tooltip and enabled state from the task's link.
        AdditionalControls();

    }

    private ScriptTaskPlus GetTask() {
        // The casts throw if the inner object is not a ScriptTaskPlus.
        return (ScriptTaskPlus)((TaskHost)TaskHost).InnerObject;
    }

    /// <summary>
    /// Additional controls
    /// </summary>
    private void AdditionalControls() {
        Button button = (Button)Controls["clearButton"];
        Label text = (Label)Controls["labelLinkText"];

        // A non-empty ScriptLink marks the script as linked; the button then offers unlinking and
        // the custom UI is disabled.
        string scriptLink = GetTask().ScriptLink;

        bool hasLink = !string.IsNullOrEmpty(scriptLink);
        //show image in button
        if (hasLink) {
            button.BackgroundImage = Res.JavaScriptCommon.UnlinkPic;
            _scriptTaskLinkToolTip.SetToolTip(button,
                 string.Format(Res.ScriptTaskPlus.RemoveLinkScriptTT_1P, scriptLink));
        }
        else {
            button.BackgroundImage = Res.JavaScriptCommon.LinkPic;
            _scriptTaskLinkToolTip.SetToolTip(button, Res.ScriptTaskPlus.LinkScriptTT);
        }

        ((Control)_customUi).Enabled = !hasLink;
        // The label shows only on the script tab (index 1), with Main.cs selected, and while
        // linked; e.g. on tab 0 it stays hidden even when a link exists.
        text.Visible = (tabControl1.SelectedIndex == 1
                        && _scriptTaskTreeView.SelectedNode != null
                                    && _scriptTaskTreeView.SelectedNode.Text == "Main.cs")
                        && hasLink;

        // Sets to true the non-public _executeResultChanged field that is declared on the base
        // type of the stock UI.
        _scriptTaskUi.GetType().BaseType.InvokeMember("_executeResultChanged",
            BindingFlags.SetField | BindingFlags.NonPublic | BindingFlags.Instance, null, _scriptTaskUi, new object[] { true });
    }


    /// <summary>
    /// Restores the task from the given XML
    /// </summary>
    private void RestoreXmlScript(string val) {
        // The VSTA instance is released before the task is reloaded or its link is cleared.
        DisposeVstaInstance();

        // An empty snapshot means the task had no stored script at load, so only the link is cleared.
        if (!string.IsNullOrEmpty(val)) {
            StringReader stringReader = new StringReader(val);
            XmlDocument xmlDoc = new XmlDocument();
            xmlDoc.Load(stringReader);
            GetTask().LoadFromXML(xmlDoc.DocumentElement, null);
        }
        else {
            GetTask().ScriptLink = String.Empty;
        }
    }


    /// <summary>
    /// Get the entire object in form of its xml schema
    /// </summary>
    /// <returns></returns>
    private string GetScriptXml() {
        string scriptLoad = string.Empty;
        // Empty storage gives an empty string, and RestoreXmlScript then only clears the link.
        if (!((Microsoft.SqlServer.Dts.Tasks.ScriptTask.ScriptTask)GetTask()).ScriptStorage.IsEmpty) {
            XmlDocument xmlDoc = new XmlDocument();
            GetTask().SaveToXML(xmlDoc, null);
            return xmlDoc.InnerXml;
        }
        return scriptLoad;
    }

    /// <summary>
    /// Dispose the Vsta instance
    /// </summary>
    private void DisposeVstaInstance() {
        // Releases both the stock script UI and the engine's VSTA helper.
        _scriptTaskUi.Dispose();
        ((VSTAScriptingEngine)GetTask().ScriptingEngine).DisposeVstaHelper();
    }

    #endregion

    #region Private events

    /// <summary>
    /// Shows a save dialog, stores/exports the script as a file which the user 
    /// can share with other users
    /// </summary>
    private void ExportAssembly(object sender, EventArgs e) {
        SaveFileDialog saveDialog = new SaveFileDialog();
        saveDialog.Filter = Res.ScriptTaskPlus.ScriptFilter17;
        saveDialog.FilterIndex = 1;
        saveDialog.RestoreDirectory = true;

        if (saveDialog.ShowDialog() == DialogResult.OK) {
            // The writer owns the file stream, so closing it also closes the file.
            XmlTextWriter xmlTextWriter = new XmlTextWriter(saveDialog.OpenFile(), null);
            xmlTextWriter.Formatting = Formatting.Indented;

            ScriptTaskPlus scriptTaskPlus = GetTask();

            XmlDocument xmlDocument = new XmlDocument();
            object[] xmlInputs = new object[2];
            xmlInputs[0] = xmlDocument;
            xmlInputs[1] = null;
            // SaveToXMLVS, looked up on the task's base type, fills xmlDocument; null is passed as
            // its second argument.
            scriptTaskPlus.GetType().BaseType.InvokeMember("SaveToXMLVS", BindingFlags.InvokeMethod,
                                        null, scriptTaskPlus, xmlInputs);
            xmlDocument.Save(xmlTextWriter);

            xmlTextWriter.Flush();
            xmlTextWriter.Close();
        }
    }

    /// <summary>
    /// Links the script to a file, or removes the existing link.
    /// </summary>
    private void _scriptTaskLoadClick(object sender, EventArgs e) {
        ScriptTaskPlus task = GetTask();
        // An empty link means linking: pick a file. Otherwise the user confirms and the link is
        // removed.
        if (string.IsNullOrEmpty(task.ScriptLink)) {
            //load it
            OpenFileDialog openDialog = new OpenFileDialog();
            openDialog.Filter = Res.ScriptTaskPlus.ScriptFilter17;
            openDialog.FilterIndex = 1;
            openDialog.RestoreDirectory = true;

            if (openDialog.ShowDialog() == DialogResult.OK) {
                string filename = openDialog.FileName;

                XmlDocument doc = new XmlDocument();
                try {
                    // If the file fails to load, the error is shown and the task stays unchanged.
                    doc.Load(filename);
                }
                catch (Exception ex) {
                    UtilsUI.ShowException(ex);
                    return;
                }

                string scriptLinkAttribute = doc.DocumentElement.GetAttribute("ScriptLink");
                // Only files whose root element has a non-empty ScriptLink attribute are accepted.
                if (string.IsNullOrEmpty(scriptLinkAttribute)) {
                    UtilsUI.ShowException(Res.ScriptTaskPlus.FailedLinkUpgrade);
                    return;
                }

                DisposeVstaInstance();

                //Store a backup to prevent messing with Original setting
                XmlDocument beforeLoad = new XmlDocument();
                // The full task state is saved so that a failed load can be rolled back.
                task.SaveToXML(beforeLoad, null);
                try {
                    //Sets the script link and loads it from file to XML
                    doc.DocumentElement.SetAttribute("ScriptLink", null, filename);
                    task.LoadFromXML(doc.DocumentElement, null);
                    // A load that leaves the task without code counts as a failure and triggers
                    // the rollback.
                    if (task.ScriptTaskState != ScriptTaskState.HasCode)
                        throw new ApplicationException(Res.ScriptTaskPlus.VSTAScriptFailedToLoad);
                    flushView();
                }
                catch (Exception ex) {
                    // Rollback reloads the state from before the link, then shows the error.
                    task.LoadFromXML(beforeLoad.DocumentElement, null);
                    UtilsUI.ShowException(ex);
                }
            }
        }
        else {
            //clear it
            if (MessageBox.Show(
                Res.ScriptTaskPlus.RemoveLink, Res.ScriptTaskPlus.Task,
                MessageBoxButtons.OKCancel, MessageBoxIcon.Question)
                == DialogResult.OK) {
                // Cleared only after the user confirms with OK.
                task.ScriptLink = String.Empty;
            }
        }
        // Runs on every path that does not return early, including cancelled file and message
        // dialogs.
        AdditionalControls();
    }

    /// <summary>
    /// Refreshes the link controls when another script file is selected
    /// </summary>
    private void treeview1_AfterSelect(object sender, TreeViewEventArgs e) {
        AdditionalControls();
    }

    /// <summary>
    /// This method is called when the user clicks the script button of the standard view
    /// </summary>
    private void ClearScript(object sender, EventArgs e) {
        // The script is disposed on each click of the stock select-script button, before the
        // task's loaded state is checked.
        _parametersView.DisposeScript();
        // Any failure while reaching the project references is swallowed.
        try {
            ScriptTaskPlus task = GetTask();
            if (!((Microsoft.SqlServer.Dts.Tasks.ScriptTask.ScriptTask)task).ScriptLoaded) {
                //Without a loaded script the attributes assembly is added again as a project reference
                (UtilsUI.GetDteObject(_parametersView.LocalDT.VstaHelper).ActiveWindow.Project.Object as VSProject).References.Add(typeof(WelreRio.SqlServer.SSIS.Attributes.InputAttribute).Assembly.FullName);
            }
        }
        catch { }
    }

    /// <summary>
    /// Rebuilds the parameters view and the custom UI after the task was reloaded from a linked
    /// file, then refreshes the link controls.
    /// </summary>
    private void flushView() {
        //Initialize
        _parametersView.DisposeScript();
        _parametersView.OnSelection();
        _customUi.OnInitialize(DTSTaskUIHost, null, TaskHost, _connectionService);
        AdditionalControls();
    }

    #endregion
}
