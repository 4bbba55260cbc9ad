/*
 * Provides a task-editor page for a DataFlowTaskPlus's inner script task: a property grid for its
 * settings and a button that opens the script editor. OnInitialize checks the task host and copies
 * the script task's language, precompile flag, entry point and variable lists into a ScriptNode,
 * which the grid edits. OnCommit writes those five values back to the script task. The button
 * resolves the language to a display name and passes it to the owning task UI before showing the
 * IDE. OnInitialize must run first, because OnCommit and the click handler both read m_scriptNode.
 */
using System;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using Microsoft.DataTransformationServices.Controls;
using Microsoft.NetEnterpriseServers;
using Microsoft.SqlServer.Dts.Design;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Tasks.ScriptTask;

namespace WelreRio.SqlServer.SSIS
{
    [HelpContextAttribute("sql9.dts.designer.scripttask.script.f1")]
    [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "long", Justification = "Part of design, not changing.")]
    internal class DataFlowScriptView : UserControl, IDTSTaskUIView
    {
        /// <summary>
        /// This is the working copy that the grid edits. It stays null until OnInitialize runs, and
        /// edits reach the task only when OnCommit runs.
        /// </summary>
        private ScriptNode m_scriptNode;
        private TaskHost m_taskHost;
        /// <summary>
        /// This is the owning editor, supplied at construction. The button handler uses it to apply
        /// the language and open the IDE.
        /// </summary>
        private DataFlowTaskPlusUI m_dataFlowTaskUI;
        private Button designScriptButton;
        private BasePropertyGrid propertyGridScript;

        public DataFlowScriptView(DataFlowTaskPlusUI dataFlowTaskUI)
        {
            m_dataFlowTaskUI = dataFlowTaskUI;
            InitializeComponent();
        }

        /// <summary>
        /// This relies on OnInitialize having created m_scriptNode and on taskHost wrapping a
        /// DataFlowTaskPlus. ScriptLanguage is written unchanged, so it may be a display name
        /// picked in the grid rather than the language name first read from the task.
        /// </summary>
        public virtual void OnCommit(object taskHost)
        {
            DataFlowTaskPlus dataFlowTask = ((TaskHost)taskHost).InnerObject as DataFlowTaskPlus;
            ((Microsoft.SqlServer.Dts.Tasks.ScriptTask.ScriptTask)dataFlowTask.ScriptTask).ScriptLanguage = m_scriptNode.ScriptLanguage;
            ((Microsoft.SqlServer.Dts.Tasks.ScriptTask.ScriptTask)dataFlowTask.ScriptTask).PreCompile = m_scriptNode.PrecompileScriptIntoBinaryCode;
            ((Microsoft.SqlServer.Dts.Tasks.ScriptTask.ScriptTask)dataFlowTask.ScriptTask).EntryPoint = m_scriptNode.EntryPoint;
            ((Microsoft.SqlServer.Dts.Tasks.ScriptTask.ScriptTask)dataFlowTask.ScriptTask).ReadOnlyVariables = m_scriptNode.ReadOnlyVariables;
            ((Microsoft.SqlServer.Dts.Tasks.ScriptTask.ScriptTask)dataFlowTask.ScriptTask).ReadWriteVariables = m_scriptNode.ReadWriteVariables;
        }

        /// <summary>
        /// The null test comes before the cast, so null gets an ArgumentNullException with a
        /// message. A non-TaskHost argument makes the cast itself throw.
        /// </summary>
        public void OnInitialize(IDTSTaskUIHost treeHost, TreeNode viewNode, object taskHost, object connections)
        {
            if (taskHost == null)
            {
                throw new System.ArgumentNullException("taskHost", Res.Common.CantInitializeToNull);
            }

            m_taskHost = (TaskHost)taskHost;

            // After this check, the ScriptNode constructor and OnCommit can cast InnerObject to
            // DataFlowTaskPlus without it being null.
            if (!(m_taskHost.InnerObject is DataFlowTaskPlus))
            {
                throw new System.ArgumentException("taskHost", Res.DataFlowTaskPlus.CantInitializeNonTask);
            }

            // Node with script related properties
            m_scriptNode = new ScriptNode(m_taskHost);
            // Make the global properties the selected object 
            propertyGridScript.LocalizableSelectedObject = m_scriptNode;
        }

        /// <summary>
        /// This leaves both ref arguments as the caller set them, so the caller's defaults decide
        /// whether the view can be left.
        /// </summary>
        public virtual void OnLoseSelection(ref bool bCanLeaveView, ref string reason)
        {
        }

        public virtual void OnSelection()
        {
        }

        /// <summary>
        /// This sets neither ref argument, so validity is whatever the caller passed in.
        /// </summary>
        public virtual void OnValidate(ref bool bViewIsValid, ref string reason)
        {
        }

        /// <summary>
        /// Control properties are applied by name from this type's resources. Layout is suspended
        /// until both controls are added.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(DataFlowScriptView));
            designScriptButton = new Button();
            propertyGridScript = new BasePropertyGrid();
            SuspendLayout();
            // 
            // designScriptButton
            // 
            resources.ApplyResources(designScriptButton, "designScriptButton");
            designScriptButton.Name = "designScriptButton";
            designScriptButton.Click += new EventHandler(designScriptButton_Click);
            // 
            // propertyGridScript
            // 
            resources.ApplyResources(propertyGridScript, "propertyGridScript");
            propertyGridScript.CommandsVisibleIfAvailable = false;
            propertyGridScript.LocalizableSelectedObject = null;
            propertyGridScript.Name = "propertyGridScript";
            propertyGridScript.PropertySort = PropertySort.Categorized;
            propertyGridScript.ToolbarVisible = false;
            // 
            // DataFlowScriptView
            // 
            Controls.Add(propertyGridScript);
            Controls.Add(designScriptButton);
            resources.ApplyResources(this, "$this");
            Name = "DataFlowScriptView";
            ResumeLayout(false);
        }

        /// <summary>
        /// Nothing is written to the task here. The editor only receives the language and
        /// precompile flag currently held by m_scriptNode.
        /// </summary>
        private void designScriptButton_Click(object sender, EventArgs e)
        {
            string error = null;

            // Get Current language
            string currentLanguage = null;
            try
            {
                // A display name picked in the drop-down is used as is; a language name held by the
                // node is turned back into its display name here; a name that Languages does not
                // recognise raises UnrecognizedScriptLanguageException, and the editor is then not opened.
                currentLanguage = IsDisplayName(m_scriptNode.ScriptLanguage) ? m_scriptNode.ScriptLanguage : Languages.GetLanguageInfo(m_scriptNode.ScriptLanguage).DisplayName;
            }
            catch (UnrecognizedScriptLanguageException)
            {
                error = Res.DataFlowTaskPlus.InvalidScriptLanguage;
            }

            // An unrecognised language leaves currentLanguage null. The handler returns before
            // ApplyChanges, so the IDE never opens with no language.
            if (error != null)
            {
                UtilsUI.ShowException(error, ExceptionMessageBoxSymbol.Information);
                return;
            }

            // The language passed on is always a display name. For example, a node still holding
            // the task's original language name is first mapped through GetLanguageInfo.
            m_dataFlowTaskUI.ApplyChanges(currentLanguage, m_scriptNode.PrecompileScriptIntoBinaryCode);

            m_dataFlowTaskUI.ShowIDE();
        }

        /// <summary>
        /// This does an ordinal, case-sensitive linear scan of Languages.List. A value that differs
        /// from a display name only in case returns false and is then treated as a language name.
        /// </summary>
        private static bool IsDisplayName(string language)
        {
            for (int i = 0; i < Languages.List.Length; i++)
            {
                if (string.Equals(Languages.List[i].DisplayName, language, StringComparison.Ordinal))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// This converter is attached to ScriptNode.ScriptLanguage. It offers every display name in
        /// Languages.List, in list order.
        /// </summary>
        internal class ScriptingLanguages : StringConverter
        {
            public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
            {
                int length = Languages.List.Length;
                string[] displayNames = new string[length];
                for (int i = 0; i < length; i++)
                {
                    displayNames[i] = Languages.List[i].DisplayName;
                }
                return new StandardValuesCollection(displayNames);
            }

            /// <summary>
            /// Returning true makes the grid show a closed drop-down that accepts only the listed
            /// display names, not free text.
            /// </summary>
            public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
            {
                return true;
            }

            /// <summary>
            /// Returning true tells the grid that a value list exists, so a drop-down appears at
            /// all.
            /// </summary>
            public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
            {
                return true;
            }
        }

        /// <summary>
        /// This holds a detached snapshot of the script task's settings for the property grid.
        /// SortProperties fixes the order of the first three properties in the grid.
        /// </summary>
        [SortProperties("ScriptLanguage", "PrecompileScriptIntoBinaryCode", "EntryPoint")]
        [SuppressMessage("Microsoft.Naming", "CA1724:TypeNamesShouldNotMatchNamespaces", MessageId = "Script", Justification = "Script is a well known term in Visual Studio, keeping it for consistency.")]
        public class ScriptNode
        {
            private string m_entryPoint;
            private bool m_precompile;
            private string m_readOnlyVariables;
            private string m_readWriteVariables;
            private string m_scriptLanguage;

            /// <summary>
            /// Values are read once, here. Later changes made directly to the script task are not
            /// seen until a new node is built in OnInitialize.
            /// </summary>
            public ScriptNode(TaskHost taskHost)
            {
                DataFlowTaskPlus dataFlowTask = taskHost.InnerObject as DataFlowTaskPlus;
                m_scriptLanguage = ((Microsoft.SqlServer.Dts.Tasks.ScriptTask.ScriptTask)dataFlowTask.ScriptTask).ScriptLanguage;
                m_precompile = ((Microsoft.SqlServer.Dts.Tasks.ScriptTask.ScriptTask)dataFlowTask.ScriptTask).PreCompile;
                m_entryPoint = ((Microsoft.SqlServer.Dts.Tasks.ScriptTask.ScriptTask)dataFlowTask.ScriptTask).EntryPoint;
                m_readOnlyVariables = ((Microsoft.SqlServer.Dts.Tasks.ScriptTask.ScriptTask)dataFlowTask.ScriptTask).ReadOnlyVariables;
                m_readWriteVariables = ((Microsoft.SqlServer.Dts.Tasks.ScriptTask.ScriptTask)dataFlowTask.ScriptTask).ReadWriteVariables;
            }

            [LocalizablePropertyCategoryAttribute(typeof(Res.DataFlowTaskPlus), "ScriptCategory")]
            [LocalizablePropertyDescriptionAttribute(typeof(Res.DataFlowTaskPlus), "EntryPointDesc")]
            public string EntryPoint
            {
                get { return m_entryPoint; }
                set { m_entryPoint = value; }
            }

            [LocalizablePropertyCategoryAttribute(typeof(Res.DataFlowTaskPlus), "ScriptCategory")]
            [LocalizablePropertyDescriptionAttribute(typeof(Res.DataFlowTaskPlus), "PrecompileDesc")]
            public bool PrecompileScriptIntoBinaryCode
            {
                get { return m_precompile; }
                set { m_precompile = value; }
            }

            [LocalizablePropertyDescriptionAttribute(typeof(Res.DataFlowTaskPlus), "ReadOnlyVariablesDesc")]
            [LocalizablePropertyCategoryAttribute(typeof(Res.DataFlowTaskPlus), "ScriptCategory")]
            public string ReadOnlyVariables
            {
                get { return m_readOnlyVariables; }
                set { m_readOnlyVariables = value; }
            }

            [LocalizablePropertyDescriptionAttribute(typeof(Res.DataFlowTaskPlus), "ReadWriteVariablesDesc")]
            [LocalizablePropertyCategoryAttribute(typeof(Res.DataFlowTaskPlus), "ScriptCategory")]
            public string ReadWriteVariables
            {
                get { return m_readWriteVariables; }
                set { m_readWriteVariables = value; }
            }

            /// <summary>
            /// This holds either the language name loaded from the task or a display name chosen
            /// through ScriptingLanguages. The click handler accepts both forms.
            /// </summary>
            [LocalizablePropertyDescriptionAttribute(typeof(Res.DataFlowTaskPlus), "ScriptLanguageDesc")]
            [LocalizablePropertyCategoryAttribute(typeof(Res.DataFlowTaskPlus), "ScriptCategory")]
            [System.ComponentModel.TypeConverter(typeof(ScriptingLanguages))]
            public string ScriptLanguage
            {
                get { return m_scriptLanguage; }
                set { m_scriptLanguage = value; }
            }
        }
    }
}
