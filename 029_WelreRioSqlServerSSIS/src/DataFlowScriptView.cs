/*
 * Script page of the data flow task editor. ScriptNode copies the embedded script task's language,
 * entry point and variable lists into an object that the property grid edits, and OnCommit writes
 * them back to the task. The node holds the language by its internal name while the task stores
 * the display name, so reads and writes both convert through VSTAScriptLanguages. OnInitialize has
 * to run before the other members, because it creates the node they all read. The edit button
 * applies the language and opens the IDE through the owning DataFlowTaskPlusUI, and after that the
 * language can no longer be changed on this page.
 */
using Microsoft.DataTransformationServices.Controls;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;
using Microsoft.SqlServer.Dts.Tasks.ScriptTask;
using Microsoft.SqlServer.VSTAHosting;
using System;
using System.ComponentModel;
using System.Resources;
using System.Windows.Forms;

namespace WelreRio.SqlServer.SSIS
{
    [global::Microsoft.SqlServer.Dts.Design.HelpContextAttribute("sql11.dts.designer.scripttask.script.f1")]
    internal sealed class DataFlowScriptView : 
        UserControl, 
        IDTSTaskUIView
    {
        /// <summary>
        /// Editable snapshot of the script task settings, null until OnInitialize runs.
        /// </summary>
        private ScriptNode m_node;
        private TaskHost m_taskHost;
        private IDTSTaskUIHost m_taskHostUI;
        /// <summary>
        /// Owner that applies the language and opens the IDE, and whose scripting engine is
        /// released on commit.
        /// </summary>
        private DataFlowTaskPlusUI m_DataFlowTaskPlusUI;
        private Button button1;
        private LocalizablePropertyGrid m_propertyGrid;

        public DataFlowScriptView(DataFlowTaskPlusUI dataFlowTaskPlusUI)
        {
            // The owner is stored before the controls are built, because both the button handler
            // and OnCommit call back into it.
            this.m_DataFlowTaskPlusUI = dataFlowTaskPlusUI;
            this.InitializeComponent();
        }

        public void OnCommit(object objSelection)
        {
            TaskHost obj = (TaskHost)objSelection;
            ScriptTask task = ((DataFlowTaskPlus)obj.InnerObject).ScriptTask as ScriptTask;
            // Converts the node's internal name back to the display name, the form that
            // ScriptNode's constructor read from the task.
            task.ScriptLanguage = VSTAScriptLanguages.GetLanguageInfoByInternalName(this.m_node.ScriptLanguage).DisplayName;
            task.EntryPoint = this.m_node.EntryPoint;
            task.ReadOnlyVariables = this.m_node.ReadOnlyVariables;
            task.ReadWriteVariables = this.m_node.ReadWriteVariables;
            (this.m_DataFlowTaskPlusUI.m_localDT as VSTAScriptingEngine).DisposeVstaHelper();
        }

        public void OnInitialize(IDTSTaskUIHost taskHost, TreeNode viewNode, object taskHostObj, object connections)
        {
            this.m_taskHostUI = taskHost;
            // The host object is checked for null and for a DataFlowTaskPlus inner object before
            // the node is built, since ScriptNode's constructor dereferences both.
            if (taskHostObj == null)
            {
                throw new ArgumentNullException("taskHostObj", global::Res.Common.CantInitializeToNull);
            }
            this.m_taskHost = (TaskHost)taskHostObj;
            if (!(this.m_taskHost.InnerObject is DataFlowTaskPlus))
            {
                throw new ArgumentException(global::Res.DataFlowTaskPlus.CantInitializeNonTask, "taskHostObj");
            }
            this.m_node = new ScriptNode(this.m_taskHost);
            // The grid edits the node directly, so changes reach the task only in OnCommit.
            this.m_propertyGrid.LocalizableSelectedObject = this.m_node;
        }

        public void OnLoseSelection(ref bool valid, ref string errorMessage)
        {
        }

        public void OnSelection()
        {
            this.m_DataFlowTaskPlusUI.ResetShowIDE();
        }

        public void OnValidate(ref bool valid, ref string message)
        {
            // Starts valid and is cleared in either failure case: a null or blank language, or a
            // name VSTAScriptLanguages does not recognize. Both cases use the same message and
            // bring this page into view.
            valid = true;
            if (this.m_node.ScriptLanguage == null || this.m_node.ScriptLanguage.Trim().Length == 0)
            {
                valid = false;
                message = global::Res.DataFlowTaskPlus.InvalidScriptLanguage;
                this.m_taskHostUI.SelectView(this);
            }
            else
            {
                try
                {
                    // Called only for the exception it may throw; the returned info is discarded.
                    VSTAScriptLanguages.GetLanguageInfoByInternalName(this.m_node.ScriptLanguage);
                }
                catch (UnrecognizedScriptLanguageException)
                {
                    valid = false;
                    message = global::Res.DataFlowTaskPlus.InvalidScriptLanguage;
                    this.m_taskHostUI.SelectView(this);
                }
            }
        }

        private void InitializeComponent()
        {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(global::WelreRio.SqlServer.SSIS.DataFlowScriptView));
            this.button1 = new System.Windows.Forms.Button();
            this.m_propertyGrid = new global::Microsoft.DataTransformationServices.Controls.LocalizablePropertyGrid();
            this.SuspendLayout();
            // 
            // button1
            // 
            resources.ApplyResources(this.button1, "button1");
            this.button1.Name = "button1";
            this.button1.Click += new System.EventHandler(this.Button1_Click);
            // 
            // m_propertyGrid
            // 
            resources.ApplyResources(this.m_propertyGrid, "m_propertyGrid");
            this.m_propertyGrid.CommandsVisibleIfAvailable = false;
            this.m_propertyGrid.LocalizableSelectedObject = null;
            this.m_propertyGrid.Name = "m_propertyGrid";
            this.m_propertyGrid.PropertySort = System.Windows.Forms.PropertySort.Categorized;
            this.m_propertyGrid.ToolbarVisible = false;
            // 
            // DataFlowScriptView
            // 
            this.Controls.Add(this.m_propertyGrid);
            this.Controls.Add(this.button1);
            resources.ApplyResources(this, "$this");
            this.Name = "DataFlowScriptView";
            this.ResumeLayout(false);
        }

        private void Button1_Click(object sender, EventArgs e)
        {
            VSTAScriptLanguageInfoBasic languageInfoByInternalName;
            try
            {
                // Resolves the current internal name. An unknown name is reported to the user and
                // nothing else happens.
                languageInfoByInternalName = VSTAScriptLanguages.GetLanguageInfoByInternalName(this.m_node.ScriptLanguage);
            }
            catch (UnrecognizedScriptLanguageException exception)
            {
                UtilsUI.ShowException(new ApplicationException(global::Res.DataFlowTaskPlus.InvalidScriptLanguage, exception));
                return;
            }
            // The language is applied to the owner before the IDE is opened.
            this.m_DataFlowTaskPlusUI.ApplyChanges(languageInfoByInternalName);
            this.m_DataFlowTaskPlusUI.ShowIDE();
            // Once the IDE has been opened the language is locked, matching the constructor's rule
            // that a loaded script disables the choice. The refresh lets the grid show the
            // disabled state.
            this.m_node.ScriptLanguageEnabled = false;
            this.m_propertyGrid.Refresh();
        }

        /// <summary>
        /// Grid-bound copy of the script task settings, with ScriptLanguage and then EntryPoint
        /// sorted first.
        /// </summary>
        [SortProperties(new string[] { "ScriptLanguage", "EntryPoint" })]
        public sealed class ScriptNode
        {
            private string m_entryPoint;
            private string m_readOnlyVariables;
            private string m_readWriteVariables;
            private string m_scriptLanguage;
            private bool m_scriptLanguageEnabled;

            // Reads the task's display-name language and stores its internal name.
            // ScriptLanguageEnabled starts true only while no script is loaded, so a task whose
            // ScriptLoaded is true opens with the language read-only.
            public ScriptNode(TaskHost taskHost)
            {
                DataFlowTaskPlus innerObject = taskHost.InnerObject as DataFlowTaskPlus;
                this.m_scriptLanguage = VSTAScriptLanguages.GetLanguageInfoByDisplayName((innerObject.ScriptTask as ScriptTask).ScriptLanguage).InternalName;
                this.m_entryPoint = (innerObject.ScriptTask as ScriptTask).EntryPoint;
                this.m_readOnlyVariables = (innerObject.ScriptTask as ScriptTask).ReadOnlyVariables;
                this.m_readWriteVariables = (innerObject.ScriptTask as ScriptTask).ReadWriteVariables;
                this.m_scriptLanguageEnabled = !(innerObject.ScriptTask as ScriptTask).ScriptLoaded;
            }

            [LocalizablePropertyCategory(typeof(global::Res.DataFlowTaskPlus), "ScriptCategory"), LocalizablePropertyDescription(typeof(global::Res.DataFlowTaskPlus), "EntryPointDesc")]
            public string EntryPoint
            {
                get
                {
                    return this.m_entryPoint;
                }
                set
                {
                    this.m_entryPoint = value;
                }
            }

            [LocalizablePropertyCategory(typeof(global::Res.DataFlowTaskPlus), "ScriptCategory"), LocalizablePropertyDescription(typeof(global::Res.DataFlowTaskPlus), "ReadOnlyVariablesDesc")]
            public string ReadOnlyVariables
            {
                get
                {
                    return this.m_readOnlyVariables;
                }
                set
                {
                    this.m_readOnlyVariables = value;
                }
            }

            [LocalizablePropertyDescription(typeof(global::Res.DataFlowTaskPlus), "ReadWriteVariablesDesc"), LocalizablePropertyCategory(typeof(global::Res.DataFlowTaskPlus), "ScriptCategory")]
            public string ReadWriteVariables
            {
                get
                {
                    return this.m_readWriteVariables;
                }
                set
                {
                    this.m_readWriteVariables = value;
                }
            }

            // Editable in the grid only while ScriptLanguageEnabled is true; the choices come from
            // the ScriptingLanguages converter.
            [EnableDisable("ScriptLanguageEnabled", new object[] { true }), LocalizablePropertyCategory(typeof(global::Res.DataFlowTaskPlus), "ScriptCategory"), TypeConverter(typeof(ScriptingLanguages)), LocalizablePropertyDescription(typeof(global::Res.DataFlowTaskPlus), "ScriptLanguageDesc")]
            public string ScriptLanguage
            {
                get
                {
                    return this.m_scriptLanguage;
                }
                set
                {
                    this.m_scriptLanguage = value;
                }
            }

            // Hidden from the grid. Changing it refreshes all properties, so the enabled state of
            // ScriptLanguage updates.
            [RefreshProperties(RefreshProperties.All), Browsable(false)]
            public bool ScriptLanguageEnabled
            {
                get
                {
                    return this.m_scriptLanguageEnabled;
                }
                set
                {
                    this.m_scriptLanguageEnabled = value;
                }
            }
        }
    }
}
