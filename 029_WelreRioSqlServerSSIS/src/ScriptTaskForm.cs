/*
 * Wraps the stock Script Task editor in a tabbed form that adds a parameters view, an XML export
 * button and linking to a script file. The constructor reads the stock form's private script UI by
 * reflection. It then re-hosts the stock views, builds two tabs (the parameters view on the first,
 * the stock view group box on the second) and adds the export and link buttons, in that order,
 * because each step reads fields the one before it set. OnLoad snapshots the task's XML so Cancel
 * can restore it, and OK validates the parameters view and commits it before closing.
 * RefreshControlState keeps the link button, the link label and the project view in step with
 * ScriptLink, and marks the stock script files dirty.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.IO;
using System.Reflection;

using System.Windows.Forms;
using System.Xml;

using Microsoft.SqlServer.Dts.Tasks.ScriptTask;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Design;
using Microsoft.SqlServer.Dts.Runtime.Design;
using Microsoft.SqlServer.VSTAHosting;

using Microsoft.DataTransformationServices.Controls;
using Microsoft.DataWarehouse.Controls;

using Res = WelreRio.SqlServer.SSIS.Properties.Resources;

namespace WelreRio.SqlServer.SSIS
{
  internal sealed class ScriptTaskForm : BaseTaskUI
  {
    private IDtsConnectionService connections;
    private DTSBaseTaskUI baseForm;
    private ScriptTaskUI scriptUI;
    private TreeView scriptTree;
    /// <summary>
    /// Filled once in OnLoad by GetScript and read only by OnCancel.
    /// </summary>
    private string originalScript;
    private TabControl tabControl;
    private ToolTip toolTip;
    /// <summary>
    /// The view behind the stock tree's first node, taken in InitializeInterface.
    /// RefreshControlState disables it while a script file is linked.
    /// </summary>
    private IDTSTaskUIView scriptProjectView;
    private ParametersView parametersView;

    private Button btnAdvanced;
    private LocalizablePropertyGrid propGridMain;

    public ScriptTaskForm(TaskHost taskHost, object connections, DTSBaseTaskUI baseForm)
      : base(Res.ScriptTaskPlus.Title, Res.ScriptTaskPlus.TaskIcon, baseForm.Controls["generalGBox"].Text, taskHost, connections)
    {
        // A null host and a host whose inner object is not a ScriptTask both raise
        // ArgumentNullException carrying the resource message.
        if (taskHost == null || !(taskHost.InnerObject is global::Microsoft.SqlServer.Dts.Tasks.ScriptTask.ScriptTask))
        {
            throw new ArgumentNullException("taskHost", Res.ScriptTaskPlus.CantInitializeNonTask);
        }
        else if (connections == null)
        {
          throw new ArgumentNullException("connections");
        }

        this.connections = (IDtsConnectionService)connections;
        this.baseForm = baseForm;
        // The stock form keeps its ScriptTaskUI in a private field, which is read by reflection.
        // ClearScript and RefreshControlState act on this same instance.
        this.scriptUI = (ScriptTaskUI)UtilsUI.GetField(this.baseForm, "m_scriptTaskUI");

        // Order matters. InitializeInterface creates parametersView and finds scriptTree,
        // btnAdvanced and propGridMain. InitializeNewControls places parametersView.
        // InitializeProperties hooks scriptTree and reads tabControl and scriptProjectView.
        InitializeInterface();
        InitializeNewControls();
        InitializeProperties();
    }

    protected override void Dispose(bool disposing)
    {
      // The wrapped stock form is owned here. Nulling the field makes a second Dispose call skip
      // it.
      if (this.baseForm != null)
      {
        this.baseForm.Dispose();
        this.baseForm = null;
      }
      base.Dispose(disposing);
    }

    protected override void OnLoad(EventArgs e)
    {
      base.OnLoad(e);

      // Taken after the base load and before any edit, so Cancel replays the task as it was when
      // the form opened.
      originalScript = GetScript();

      // The gap between the grid's bottom and the button's top, measured before the resize so that
      // the grid can be shrunk by the same gap afterwards.
      int splitDistance = btnAdvanced.Top - propGridMain.Bottom;
      Button baseBtnAcept = base.Controls["AcceptButton"] as Button;

      // Keeps the button's bottom-right corner fixed while giving it the Accept button's size. For
      // example, right 300 and bottom 400 with a 75×23 Accept button give a new top-left of (225,
      // 377).
      btnAdvanced.Location = new Point(btnAdvanced.Right - baseBtnAcept.Size.Width, btnAdvanced.Bottom - baseBtnAcept.Size.Height);
      btnAdvanced.Size = baseBtnAcept.Size;

      // resize in order not to hide the button
      propGridMain.Size = new Size(
          propGridMain.Size.Width,
          btnAdvanced.Top - splitDistance - propGridMain.Location.Y);
    }

    protected override void OnOK(object sender, EventArgs e)
    {
      var result = true;

      var error = string.Empty;

      // result starts true and error starts empty, so a view that leaves both untouched counts as
      // valid.
      parametersView.OnValidate(ref result, ref error);

      if (result)
      {
        // validation successfull: commit & accept
        parametersView.OnCommit(TaskHost);

        // Fire off the base class okay handler
        base.OnOK(sender, e);
      }
      else
      {
        // validation failed
        DialogResult = DialogResult.None;
        ((DtsDialogErrorControl)Controls["errorControl"]).ErrorText = error;
      }
    }

    protected override void OnCancel(object sender, EventArgs e)
    {
      // Cancel replays the XML captured in OnLoad; an empty capture clears the script and the link.
      SetScript(originalScript);
      Close();
    }

    /// <summary>
    /// Base OnClosing is not called, so whatever it does on close is skipped for this form.
    /// </summary>
    protected override void OnClosing(CancelEventArgs e)
    {
      // dont do it in OnClosing, do it in OnOK or OnCancel
    }

    private void InitializeInterface()
    {
      // The stock form's view host is private and is read by reflection. Its views are
      // re-registered in this form's own host.
      var viewHost = (IDTSTaskUIHost)UtilsUI.GetProperty(baseForm, "DTSTaskUIHost");
      // A snapshot in stock tree order. Index 0 becomes scriptProjectView below.
      var oldViews = CloneViews(viewHost);

      // create the new view
      parametersView = new ScriptParametersView();

      // add views from the old form
      foreach (var oldView in oldViews)
      {
        // The VSTA project view is matched by type name. Its btnAdvanced and propGridMain are kept
        // for the layout step in OnLoad, which depends on them.
        if (oldView.Value.GetType().Name == "VSTATaskScriptProjectUI")
        {
          var projectUI = oldView.Value as UserControl;

          btnAdvanced = projectUI.Controls["btnAdvanced"] as Button;
          propGridMain = projectUI.Controls["propGridMain"] as LocalizablePropertyGrid;
        }

        // Each stock view is added to this form's host under the text of its stock tree node,
        // keeping the stock order.
        DTSTaskUIHost.AddView(oldView.Key, oldView.Value, null);
      }

      VSTATaskScriptingEngine scriptingEngine;

      // The stock UI's private scripting engine is handed to parametersView, which later reaches
      // the VSTA helper through LocalDT.
      scriptingEngine = (VSTATaskScriptingEngine)UtilsUI.GetField(scriptUI, "scriptingEngine");

      parametersView.LocalDT = scriptingEngine;

      // setup the first view to show script project
      scriptProjectView = oldViews[0].Value;

      ((Button)((UserControl)scriptProjectView).Controls["btnAdvanced"]).Click += (a, b) =>
        {
          // On every click of the first view's Advanced button, the parameters view releases its
          // script object first.
          parametersView.DisposeScript();

          try
          {
            // While the task's script is not loaded, the assembly holding InputAttribute is added
            // as a reference of the active project. Any exception in this block is swallowed, so
            // the click carries on.
            if (!GetScriptTask().ScriptLoaded)
            {
              ((VSLangProj.VSProject)UtilsUI.GetDteObject(parametersView.LocalDT.VstaHelper).ActiveWindow.Project.Object).References.Add(
                typeof(WelreRio.SqlServer.SSIS.Attributes.InputAttribute).Assembly.FullName);
            }        
          }
          catch
          {
          }
        };

      var viewGroupBox = base.Controls["viewGroupBox"];

      scriptTree = (TreeView)viewGroupBox.Controls["scriptTree"];
      // Selects the first tree node so a view is showing. scriptTree is kept for
      // RefreshControlState and its AfterSelect hook.
      scriptTree.SelectedNode = scriptTree.Nodes[0];
    }

    /// <summary>
    /// Pairs each node of the stock host's private tree with the view mapped to that node in its
    /// private views table, in node order. A node missing from the table yields a null view.
    /// </summary>
    private List<KeyValuePair<string, IDTSTaskUIView>> CloneViews(object viewHost)
    {
      var views = new List<KeyValuePair<string, IDTSTaskUIView>>();

      var scriptTree = (TreeView)UtilsUI.GetField(viewHost, "scriptTree");
      var viewMap = (Hashtable)UtilsUI.GetField(viewHost, "views");

      // copy views
      for (int n = scriptTree.Nodes.Count, i = 0; i < n; i++)
      {
        var node = scriptTree.Nodes[i];
        var view = new KeyValuePair<string, IDTSTaskUIView>(node.Text, (IDTSTaskUIView)viewMap[node]);

        views.Add(view);
      }

      return views;
    }

    /// <summary>
    /// Builds a two-tab control covering the stock view group box's area. It puts parametersView on
    /// the Code tab and moves the group box itself onto the Parameters tab.
    /// </summary>
    private void InitializeNewControls()
    {
      var viewGroupBox = base.Controls["viewGroupBox"];
      var btnCancel = base.Controls["Cancel"];

      var tabPageCode = new TabPage();
      var tabPageParameters = new TabPage();

      // this is where the form will display our custom view
      this.tabControl = new TabControl();

      this.tabControl.Anchor = ((AnchorStyles)((AnchorStyles.Top | (AnchorStyles.Bottom | (AnchorStyles.Left | AnchorStyles.Right)))));
      this.tabControl.Controls.Add(tabPageCode);
      this.tabControl.Controls.Add(tabPageParameters);
      this.tabControl.Location = new System.Drawing.Point(viewGroupBox.Left, viewGroupBox.Top);
      this.tabControl.Name = "TABCONTROL";
      this.tabControl.SelectedIndex = 0;
      this.tabControl.Size = new System.Drawing.Size(viewGroupBox.Width, viewGroupBox.Height);
      // Tab order chains up from Cancel: tab control, Code page, Parameters page, parametersView,
      // then the export and link buttons, each one higher.
      this.tabControl.TabIndex = btnCancel.TabIndex + 1;
      this.tabControl.Selected += new TabControlEventHandler(tabControl_Selected);

      tabPageCode.Location = new System.Drawing.Point(0, 0);
      tabPageCode.Name = "tabPageScript";
      tabPageCode.Padding = new Padding(3);
      tabPageCode.Size = new System.Drawing.Size(viewGroupBox.Width, viewGroupBox.Height);
      tabPageCode.TabIndex = this.tabControl.TabIndex + 1;
      tabPageCode.Text = "Code";
      tabPageCode.UseVisualStyleBackColor = true;
      tabPageCode.Controls.Add(parametersView);

      tabPageParameters.Location = new System.Drawing.Point(0, 0);
      tabPageParameters.Name = "tabPageParameters";
      tabPageParameters.Padding = new Padding(3);
      tabPageParameters.Size = new System.Drawing.Size(viewGroupBox.Width, viewGroupBox.Height);
      tabPageParameters.TabIndex = tabPageCode.TabIndex + 1;
      tabPageParameters.Text = "Parameters";
      tabPageParameters.UseVisualStyleBackColor = true;

      parametersView.Dock = DockStyle.Fill;
      parametersView.Location = new System.Drawing.Point(0, 0);
      parametersView.Name = "parametersView";
      parametersView.Size = new System.Drawing.Size(viewGroupBox.Width, viewGroupBox.Height);
      parametersView.TabIndex = tabPageParameters.TabIndex + 1;

      // This is boilerplate code for initializing a custom user control.
      parametersView.OnInitialize(base.DTSTaskUIHost, null, (object)base.TaskHost, this.connections);

      // Now that everything is initialized, display the user control.
      parametersView.OnSelection();

      // Setting Parent takes the group box out of the form's controls and fills the second tab
      // with it.
      viewGroupBox.Parent = tabPageParameters;
      viewGroupBox.Dock = DockStyle.Fill;
      viewGroupBox.Location = new System.Drawing.Point(0, 0);
      viewGroupBox.Size = new System.Drawing.Size(viewGroupBox.Width, viewGroupBox.Height);

      base.Controls.Add(this.tabControl);
    }

    private void InitializeProperties()
    {
      var btnCancel = base.Controls["Cancel"];

      // Choosing a node re-evaluates whether the link label shows.
      scriptTree.AfterSelect += new TreeViewEventHandler(scriptTree_AfterSelect);

      this.toolTip = new ToolTip();
      this.toolTip.AutoPopDelay = 5000;
      this.toolTip.InitialDelay = 1000;
      this.toolTip.ReshowDelay = 500;
      this.toolTip.ShowAlways = true;

      var exportBtn = new Button();
      exportBtn.BackgroundImage = WelreRio.SqlServer.SSIS.Properties.Resources.JavaScriptCommon.ExportPic;
      exportBtn.BackgroundImageLayout = ImageLayout.Zoom;
      exportBtn.Location = new System.Drawing.Point(tabControl.Left, btnCancel.Top);
      exportBtn.Size = new System.Drawing.Size(26, 23);
      exportBtn.TabStop = btnCancel.TabStop;
      exportBtn.TabIndex = parametersView.TabIndex + 1;
      exportBtn.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
      // DialogResult None and CausesValidation false keep a click from closing the form or
      // triggering validation.
      exportBtn.DialogResult = DialogResult.None;
      exportBtn.CausesValidation = false;
      exportBtn.Name = "EXPORTSCRIPT";
      base.Controls.Add(exportBtn);

      exportBtn.Click += (a, b) =>
        {
          var dialog = new SaveFileDialog();
          dialog.Filter = Res.ScriptTaskPlus.ScriptFilter11;
          dialog.FilterIndex = 1;
          dialog.RestoreDirectory = true;

          if (dialog.ShowDialog() == DialogResult.OK)
          {
            var writer = new XmlTextWriter(dialog.OpenFile(), null);
            writer.Formatting = Formatting.Indented;

            var task = GetScriptTask();
            
            var xDoc = new XmlDocument();

            // SaveToXMLHelper is invoked by name on the task's base type through reflection, and
            // it fills xDoc with the task's XML.
            task.GetType().BaseType.InvokeMember("SaveToXMLHelper",
              BindingFlags.InvokeMethod,
              null, task, new object[] { xDoc, null });

            xDoc.Save(writer);
            writer.Flush();
            writer.Close();
          }
        };

      this.toolTip.SetToolTip(exportBtn, Res.ScriptTaskPlus.ExportScriptTT);

      // No image is set here. RefreshControlState chooses the link or the unlink picture from
      // ScriptLink.
      var loadScriptBtn = new Button();
      loadScriptBtn.BackgroundImageLayout = ImageLayout.Zoom;
      loadScriptBtn.Location = new System.Drawing.Point(exportBtn.Left + exportBtn.Width + 5, btnCancel.Top);
      loadScriptBtn.Size = exportBtn.Size;
      loadScriptBtn.TabStop = btnCancel.TabStop;
      loadScriptBtn.TabIndex = exportBtn.TabIndex + 1;
      loadScriptBtn.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
      loadScriptBtn.DialogResult = DialogResult.None;
      loadScriptBtn.CausesValidation = false;
      loadScriptBtn.Name = "LOADSCRIPT";
      base.Controls.Add(loadScriptBtn);

      loadScriptBtn.Click += new EventHandler(loadScriptBtn_Click);

      Label scriptLinkLbl = new Label();
      scriptLinkLbl.Location = new System.Drawing.Point(scriptTree.Left + scriptTree.Width + 25,tabControl.Top - 12);
      scriptLinkLbl.Size = new System.Drawing.Size(scriptProjectView.Width, 18);
      scriptLinkLbl.Name = "LINKSCRIPTLABEL";
      scriptLinkLbl.Text = Res.ScriptTaskPlus.ScriptLinkedText;
      scriptLinkLbl.Visible = false;
      base.Controls.Add(scriptLinkLbl);

      // Called last, because it looks up LOADSCRIPT and LINKSCRIPTLABEL by name and both must
      // already be in Controls.
      RefreshControlState();
    }

    private ScriptTaskPlus GetScriptTask()
    {
      // A hard cast, which throws InvalidCastException when the hosted task is not a
      // ScriptTaskPlus.
      return (ScriptTaskPlus)TaskHost.InnerObject;
    }

    private void RefreshControlState()
    {
      Button loadScriptBtn = (Button)base.Controls["LOADSCRIPT"];
      Label scriptLinkLbl = (Label)base.Controls["LINKSCRIPTLABEL"];

      string scriptLink = GetScriptTask().ScriptLink;

      // A null or empty ScriptLink both count as unlinked, and any other value counts as linked.
      var custom = !string.IsNullOrEmpty(scriptLink);

      if (custom)
      {
        loadScriptBtn.BackgroundImage = WelreRio.SqlServer.SSIS.Properties.Resources.JavaScriptCommon.UnlinkPic;
        this.toolTip.SetToolTip(loadScriptBtn, string.Format(Res.ScriptTaskPlus.RemoveLinkScriptTT_1P, scriptLink));
      }
      else
      {
        loadScriptBtn.BackgroundImage = WelreRio.SqlServer.SSIS.Properties.Resources.JavaScriptCommon.LinkPic;
        this.toolTip.SetToolTip(loadScriptBtn, Res.ScriptTaskPlus.LinkScriptTT);
      }

      // While linked, the project view is disabled, and unlinking enables it again.
      scriptProjectView.Enabled = !custom;

      // The label shows only when the second tab is active, a node is selected, that node's text
      // is Parameters and a link exists.
      scriptLinkLbl.Visible =
        tabControl.SelectedIndex == 1 &&
        scriptTree.SelectedNode != null &&
        scriptTree.SelectedNode.Text == "Parameters" && custom;

      // rebuild script
      scriptUI.GetType().BaseType.InvokeMember("m_scriptFilesDirty", 
          BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.SetField,
          null, scriptUI, new object[] { true });
    }

    /// <summary>
    /// Returns the task's full XML when its script storage holds anything, or an empty string
    /// otherwise.
    /// </summary>
    private string GetScript()
    {
      var script = string.Empty;

      var task = GetScriptTask();

      if (!task.ScriptStorage.IsEmpty)
      {
        var xDoc = new XmlDocument();

        task.SaveToXML(xDoc, null);

        return xDoc.InnerXml;
      }

      return script;
    }

    /// <summary>
    /// Clears the live script, then reloads the task from the given XML. With null or empty input,
    /// it only resets ScriptLink and loads nothing.
    /// </summary>
    private void SetScript(string script)
    {
      // clear the old script if any
      ClearScript();

      if (!string.IsNullOrEmpty(script))
      {
        var stringReader = new StringReader(script);

        var xDoc = new XmlDocument();
        xDoc.Load(stringReader);

        GetScriptTask().LoadFromXML(xDoc.DocumentElement, null);
      }        
      else
        GetScriptTask().ScriptLink = string.Empty;
    }

    private void ClearScript()
    {
      // Disposes the wrapped script UI and the scripting engine's VSTA helper. SetScript and the
      // link handler both call this before loading new XML.
      scriptUI.Dispose();

      ((VSTAScriptingEngine)GetScriptTask().ScriptingEngine).DisposeVstaHelper();
    }

    /// <summary>
    /// Toggles the link. With no link, it loads an XML script file and links the task to that path.
    /// With a link, after confirmation, it clears only the path.
    /// </summary>
    private void loadScriptBtn_Click(object sender, EventArgs e)
    {
      var task = GetScriptTask();

      if (string.IsNullOrEmpty(task.ScriptLink))
      {
        var dialog = new OpenFileDialog();
        dialog.Filter = Res.ScriptTaskPlus.ScriptFilter11;
        dialog.FilterIndex = 1;
        dialog.RestoreDirectory = true;

        if (dialog.ShowDialog() == DialogResult.OK)
        {
          var scriptpath = dialog.FileName;

          var loadDoc = new XmlDocument();
          try
          {
            // A file that fails to parse is reported and the handler returns before the task
            // changes.
            loadDoc.Load(scriptpath);
          }
          catch (Exception ex)
          {
            UtilsUI.ShowException(ex);
            return;
          }

          // Files without a ScriptProject attribute are rejected before anything changes.
          if (string.IsNullOrEmpty(loadDoc.DocumentElement.GetAttribute("ScriptProject")))
          {
            UtilsUI.ShowException(Res.ScriptTaskPlus.FailedLinkUpgrade);
            return;
          }

          // From here the task changes. The current XML is saved after ClearScript and before the
          // new load, so a failed load can be rolled back to it.
          ClearScript();

          // save current content
          var oldDoc = new XmlDocument();
          task.SaveToXML(oldDoc, null);

          try
          {
            // load new content
            task.LoadFromXML(loadDoc.DocumentElement, null);

            // Any state other than Loaded is turned into an exception, so the catch below restores
            // oldDoc and reports the failure.
            if (task.ScriptTaskState != ScriptTaskState.Loaded)
            {
              throw new ApplicationException(Res.ScriptTaskPlus.VSTAScriptFailedToLoad);
            }

            // The path is recorded only after a successful load. RefreshUI then rebuilds the views
            // on the new content.
            task.ScriptLink = scriptpath;

            RefreshUI();
          }
          catch (Exception ex)
          {
            // restore old content
            task.LoadFromXML(oldDoc.DocumentElement, null);
            UtilsUI.ShowException(ex);
          }
        }
      }
      else
      {
        if (MessageBox.Show(Res.ScriptTaskPlus.RemoveLink, Res.ScriptTaskPlus.Task, MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
        {
          // Unlinking clears only the path, and the content loaded from the file stays in the
          // task.
          task.ScriptLink = string.Empty;
        }
      }

      // Runs on every path except the two early returns, including a cancelled file dialog and a
      // refused confirmation.
      RefreshControlState();
    }

    private void scriptTree_AfterSelect(object sender, TreeViewEventArgs e)
    {
      RefreshControlState();
    }

    /// <summary>
    /// Entering the first tab reselects the parameters view. Leaving it calls OnLoseSelection,
    /// whose result and error are never checked, so a tab change is never refused. Exceptions from
    /// either call are shown instead of being thrown.
    /// </summary>
    private void tabControl_Selected(object sender, TabControlEventArgs e)
    {
      try
      {
        if (e.TabPageIndex == 0)
        {
          parametersView.OnSelection();
        }
        else
        {
          bool result = true;

          string error = string.Empty;

          parametersView.OnLoseSelection(ref result, ref error);
        }

        RefreshControlState();

      }
      catch(Exception ex)
      {
        UtilsUI.ShowException(ex);
      }
    }

    /// <summary>
    /// After a new script is loaded, the parameters view drops its old script object and reselects,
    /// and the project view is re-initialized against the same host and connections.
    /// </summary>
    private void RefreshUI()
    {
      // let it release the script resources
      parametersView.DisposeScript();

      // refresh ui
      parametersView.OnSelection();

      scriptProjectView.OnInitialize(DTSTaskUIHost, null, (object)TaskHost, this.connections);

      RefreshControlState();
    }
  }
}
