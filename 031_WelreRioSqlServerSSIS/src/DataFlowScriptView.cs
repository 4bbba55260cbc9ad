/*
 * Script page of the DataFlowTaskPlus editor, which shows the embedded script task's language,
 * entry point and variable lists in a property grid. OnInitialize copies the script task into a
 * ScriptNode, and the grid edits that copy. OnValidate and the browse button both resolve the
 * node's language internal name through VSTAScriptLanguages. OnCommit turns it back into a display
 * name and copies every field onto the script task. The browse button applies the language to the
 * owning DataFlowTaskPlusUI and opens the IDE, after which the grid no longer lets the language
 * change.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using Microsoft.SqlServer.Dts.Design;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Tasks.ScriptTask;
using Microsoft.DataTransformationServices.Controls;
using Microsoft.SqlServer.VSTAHosting;

namespace WelreRio.SqlServer.SSIS
{
    [HelpContext("sql17.dts.designer.scripttask.script.f1")]
    internal sealed class DataFlowScriptView : UserControl, IDTSTaskUIView
    {
        /// <summary>
        /// Stays null until OnInitialize runs, so OnValidate, OnCommit and the browse button all
        /// depend on initialization happening first.
        /// </summary>
        private DataFlowScriptView.ScriptNode _node;
        private TaskHost _th;
        private IDTSTaskUIHost _uiHost;
        /// <summary>
        /// The owning editor, used to apply the chosen language, open the IDE and dispose its VSTA
        /// helper on commit.
        /// </summary>
        private DataFlowTaskPlusUI _dataFlowTaskUI;

        /// <summary>
        /// Detached copy of the script task's settings, so edits stay here until OnCommit.
        /// SortProperties lists ScriptLanguage before EntryPoint in the grid.
        /// </summary>
        [SortProperties(new string[] { "ScriptLanguage", "EntryPoint" })]
        public sealed class ScriptNode
        {
            private string m_entryPoint;
            private string m_readOnlyVariables;
            private string m_readWriteVariables;
            private string m_ScriptLanguage;
            private bool m_scriptLanguageEnabled;

            public ScriptNode(TaskHost th)
            {
                DataFlowTaskPlus dt = th.InnerObject as DataFlowTaskPlus;
                // The script task stores a display name, but the node keeps the internal name,
                // which the later lookups by internal name expect.
                m_ScriptLanguage = VSTAScriptLanguages.GetLanguageInfoByDisplayName(((ScriptTask)
                            dt.ScriptTask).ScriptLanguage).InternalName;
                m_entryPoint = ((ScriptTask)dt.ScriptTask).EntryPoint;
                m_readOnlyVariables = ((ScriptTask)dt.ScriptTask).ReadOnlyVariables;
                m_readWriteVariables = ((ScriptTask)dt.ScriptTask).ReadWriteVariables;
                // The language stays editable only while no script has been loaded into the task.
                this.m_scriptLanguageEnabled = !((ScriptTask)dt.ScriptTask).ScriptLoaded;
            }

            [LocalizablePropertyDescription(typeof(Res.DataFlowTaskPlus), "EntryPointDesc")]
            [LocalizablePropertyCategory(typeof(Res.DataFlowTaskPlus), "ScriptCategory")]
            public string EntryPoint
            {
                get { return this.m_entryPoint; }
                set { this.m_entryPoint = value; }
            }

            [LocalizablePropertyDescription(typeof(Res.DataFlowTaskPlus), "ReadOnlyVariablesDesc")]
            [LocalizablePropertyCategory(typeof(Res.DataFlowTaskPlus), "ScriptCategory")]
            public string ReadOnlyVariables
            {
                get { return this.m_readOnlyVariables; }
                set { this.m_readOnlyVariables = value; }
            }

            [LocalizablePropertyDescription(typeof(Res.DataFlowTaskPlus), "ReadWriteVariablesDesc")]
            [LocalizablePropertyCategory(typeof(Res.DataFlowTaskPlus), "ScriptCategory")]
            public string ReadWriteVariables
            {
                get { return this.m_readWriteVariables; }
                set { this.m_readWriteVariables = value; }
            }

            // ScriptingLanguages supplies the grid's language values, and EnableDisable makes the
            // field editable only when ScriptLanguageEnabled is true.
            [LocalizablePropertyDescription(typeof(Res.DataFlowTaskPlus), "ScriptLanguageDesc")]
            [TypeConverter(typeof(ScriptingLanguages))]
            [EnableDisable("ScriptLanguageEnabled", true)]
            [LocalizablePropertyCategory(typeof(Res.DataFlowTaskPlus), "ScriptCategory")]
            public string ScriptLanguage
            {
                get { return this.m_ScriptLanguage; }
                set { this.m_ScriptLanguage = value; }
            }

            // Hidden from the grid, but RefreshProperties.All makes the grid re-read every
            // property when this changes, so the language field's enabled state updates.
            [RefreshProperties(RefreshProperties.All)]
            [Browsable(false)]
            public bool ScriptLanguageEnabled
            {
                get { return m_scriptLanguageEnabled; }
                set { m_scriptLanguageEnabled = value; }
            }
        }

        private Button browseButton;
        private LocalizablePropertyGrid localizablePropertyGrid;

        /// <summary>
        /// The owning UI is stored before the controls are built, because the browse handler
        /// created there calls into it.
        /// </summary>
        public DataFlowScriptView(DataFlowTaskPlusUI dataFlowTaskUI)
        {
            _dataFlowTaskUI = dataFlowTaskUI;
            this.InitializeComponent();
        }

        /// <summary>
        /// Message sent when the user enters this view.  Use it to populate the user interface and enforce run-time properties
        /// that may have changed while the user was in other views.
        /// </summary>
        /// <param name="treeHost">The host that will contain this view.</param>
        /// <param name="node">The node in this view to select when enterring.</param>
        /// <param name="taskHost">The DTSTask being edited.</param>
        /// <param name="connections">The collection of connections in this package.</param>
        public void OnInitialize(IDTSTaskUIHost treeHost, System.Windows.Forms.TreeNode node, object taskHost, object connections)
        {
            _uiHost = treeHost;
            //
            // Sanity check
            //
            if (taskHost == null)
            {
                throw new System.ArgumentNullException("TaskHost", Res.Common.CantInitializeToNull);
            }

            // Set Member _th to TaskHost object - set by IDTSTaskUIHost
            _th = (TaskHost)taskHost;

            // Sanity check
            if (!(_th.InnerObject is DataFlowTaskPlus))
            {
                // Rejects any host whose inner object is not a DataFlowTaskPlus, since ScriptNode
                // casts to that type.
                throw new System.ArgumentException("TaskHost", Res.DataFlowTaskPlus.CantInitializeNonTask);
            }

            // A fresh node is built on every initialization, and any uncommitted edits in the
            // previous node are dropped.
            _node = new DataFlowScriptView.ScriptNode(_th);

            // Populate the page
            this.localizablePropertyGrid.LocalizableSelectedObject = _node;
        }

        /// <summary>
        /// Message sent when the user leaves this view.
        /// </summary>
        public void OnLoseSelection(ref bool pbCanLeaveView, ref string strError)
        {
        }

        /// <summary>
        /// Message sent when the user selects this view.
        /// </summary>
        public void OnSelection()
        {
            _dataFlowTaskUI.ResetShowIDE();
        }

        /// <summary>
        /// Message sent when the parent UI validated the connections, called to ensure this view is valid.
        /// </summary>
        /// <param name="valid">Flag indicating if the view is valid.</param>
        /// <param name="message">Message to display if the control is invalid.</param>
        public void OnValidate(ref bool valid, ref string message)
        {
            valid = true;
            // Null, empty and whitespace-only names fail before the lookup runs; for example, "  "
            // trims to length 0.
            if (_node.ScriptLanguage == null || _node.ScriptLanguage.Trim().Length == 0)
            {
                valid = false;
                message = Res.DataFlowTaskPlus.InvalidScriptLanguage;
                // Switches the host back to this view so the user lands on the invalid field.
                _uiHost.SelectView(this);
                return;
            }

            try
            {
                // The result is discarded, because the call serves only to throw for an unknown
                // internal name.
                VSTAScriptLanguages.GetLanguageInfoByInternalName(_node.ScriptLanguage);
            }
            catch (UnrecognizedScriptLanguageException)
            {
                valid = false;
                message = Res.DataFlowTaskPlus.InvalidScriptLanguage;
                _uiHost.SelectView(this);
            }
        }

        /// <summary>
        /// The browse handler resolves the language and, if the name is unknown, shows the error
        /// and returns without opening the IDE. Otherwise it applies the language, shows the IDE,
        /// disables the language field and refreshes the grid so the field shows as locked.
        /// </summary>
        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(DataFlowScriptView));
            this.browseButton = new System.Windows.Forms.Button();
            this.localizablePropertyGrid = new Microsoft.DataTransformationServices.Controls.LocalizablePropertyGrid();
            this.SuspendLayout();
            // 
            // browseButton
            // 
            resources.ApplyResources(this.browseButton, "browseButton");
            this.browseButton.Name = "browseButton";
            this.browseButton.Click += (s, e) => {
                VSTAScriptLanguageInfoBasic info;
                try
                {
                    info = VSTAScriptLanguages.GetLanguageInfoByInternalName(_node.ScriptLanguage);
                }
                catch (UnrecognizedScriptLanguageException ex)
                {
                    UtilsUI.ShowException(new ApplicationException(Res.DataFlowTaskPlus.InvalidScriptLanguage, ex));
                    return;
                }

                _dataFlowTaskUI.ApplyChanges(info);
                _dataFlowTaskUI.ShowIDE();

                _node.ScriptLanguageEnabled = false;
                localizablePropertyGrid.Refresh();
            };
            // 
            // localizablePropertyGrid
            // 
            resources.ApplyResources(this.localizablePropertyGrid, "localizablePropertyGrid");
            this.localizablePropertyGrid.CommandsVisibleIfAvailable = false;
            this.localizablePropertyGrid.LocalizableSelectedObject = null;
            this.localizablePropertyGrid.Name = "localizablePropertyGrid";
            this.localizablePropertyGrid.PropertySort = System.Windows.Forms.PropertySort.Categorized;
            this.localizablePropertyGrid.ToolbarVisible = false;
            // 
            // DataFlowScriptView
            // 
            this.Controls.Add(this.localizablePropertyGrid);
            this.Controls.Add(this.browseButton);
            resources.ApplyResources(this, "$this");
            this.Name = "DataFlowScriptView";
            this.ResumeLayout(false);
        }

        public void OnCommit(object taskHost)
        {
            // Reverses the conversion made in ScriptNode by storing the display name. An unknown
            // internal name throws here, because this method does not catch
            // UnrecognizedScriptLanguageException.
            DataFlowTaskPlus dt = ((TaskHost)taskHost).InnerObject as DataFlowTaskPlus;
            ((ScriptTask)dt.ScriptTask).ScriptLanguage = VSTAScriptLanguages.GetLanguageInfoByInternalName(_node.ScriptLanguage).DisplayName;
            ((ScriptTask)dt.ScriptTask).EntryPoint = _node.EntryPoint;
            ((ScriptTask)dt.ScriptTask).ReadOnlyVariables = _node.ReadOnlyVariables;
            ((ScriptTask)dt.ScriptTask).ReadWriteVariables = _node.ReadWriteVariables;

            // Runs only after every value has been copied back onto the script task.
            _dataFlowTaskUI.m_localDT.DisposeVstaHelper();
        }
    }
}
