// Stand-in for the SSIS designer: the script task's editor, as far as the editors use it (its default script language).
using System;
using System.Windows.Forms;
using Microsoft.DataTransformationServices.Controls;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;
using Microsoft.SqlServer.VSTAHosting;

namespace Microsoft.SqlServer.Dts.Tasks.ScriptTask
{
    /// <summary>The script task's editor with no script IDE: a page of the task's properties (its entry point and variables).</summary>
    public class ScriptTaskUI : IDtsTaskUI, IDisposable
    {
        TaskHost _taskHost;
        IServiceProvider _serviceProvider;
        protected VSTATaskScriptingEngine _scriptingEngine;
        // set by an editor built on this one when the script's result changed
        bool _executeResultChanged;

        public void Initialize(TaskHost taskHost, IServiceProvider serviceProvider)
        {
            _taskHost = taskHost;
            _serviceProvider = serviceProvider;
            _scriptingEngine = (taskHost.InnerObject as ScriptTask)?.ScriptingEngine as VSTATaskScriptingEngine;
        }

        /// <summary>The editor frame holding the script page; the frame keeps this editor in _scriptTaskUI.</summary>
        public ContainerControl GetView() => new ScriptTaskMainWnd(this, _taskHost, _serviceProvider?.GetService(typeof(IDtsConnectionService)));

        public void New(IWin32Window parentWindow)
        {
        }

        public void Delete(IWin32Window parentWindow)
        {
        }

        public void Dispose()
        {
        }

        sealed class ScriptTaskMainWnd : DTSBaseTaskUI
        {
            readonly ScriptTaskUI _scriptTaskUI;

            public ScriptTaskMainWnd(ScriptTaskUI scriptTaskUI, TaskHost taskHost, object connections)
                : base("Script Task Editor", null, "Runs a script stored with the task.", taskHost, connections)
            {
                _scriptTaskUI = scriptTaskUI;
                Controls.Add(new Label { Name = "labelDescription", Text = "Runs a script stored with the task.", Visible = false });
                DTSTaskUIHost.AddView("Script", new ScriptTaskPropertyDialog(), null);
            }
        }

        /// <summary>The script page: the task's properties in a grid and the button that would open the script.</summary>
        sealed class ScriptTaskPropertyDialog : UserControl, IDTSTaskUIView
        {
            readonly LocalizablePropertyGrid grid = new LocalizablePropertyGrid { Name = "propertyGridScriptEntryPoint", Dock = DockStyle.Fill };

            public ScriptTaskPropertyDialog()
            {
                Controls.Add(grid);
                Controls.Add(new Button { Name = "buttonSelectScript", Text = "Edit Script...", Dock = DockStyle.Bottom, Enabled = false });
            }

            public void OnInitialize(IDTSTaskUIHost treeHost, TreeNode viewNode, object taskHost, object connections) => grid.SelectedObject = ((TaskHost)taskHost).InnerObject;
            public void OnValidate(ref bool bViewIsValid, ref string reason) { }
            public void OnCommit(object taskHost) { }
            public void OnSelection() { }
            public void OnLoseSelection(ref bool bCanLeaveView, ref string reason) { }
        }

        /// <summary>The language a new script starts in: C#, as the designer's own setting defaults to.</summary>
        private static VSTAScriptLanguageInfoBasic GetDefaultScriptLanguage(IServiceProvider serviceProvider)
        {
            return VSTAScriptLanguages.GetLanguageInfoByInternalName(VSTAScriptLanguages.CSharp);
        }
    }

    /// <summary>The load states of a script task, as its editors compare them: nothing loaded yet, script code held, loading failed.</summary>
    public static class ScriptTaskState
    {
        public const int NotLoaded = 0;
        public const int HasCode = 1;
        public const int LoadFailed = 3;
    }

    /// <summary>The script languages a property grid offers: the display names of the languages the script host knows.</summary>
    public class ScriptingLanguages : System.ComponentModel.StringConverter
    {
        public override StandardValuesCollection GetStandardValues(System.ComponentModel.ITypeDescriptorContext context)
        {
            return new StandardValuesCollection(new[]
            {
                VSTAScriptLanguages.GetLanguageInfoByInternalName(VSTAScriptLanguages.CSharp).DisplayName,
                VSTAScriptLanguages.GetLanguageInfoByInternalName(VSTAScriptLanguages.VisualBasic).DisplayName
            });
        }

        public override bool GetStandardValuesExclusive(System.ComponentModel.ITypeDescriptorContext context) { return true; }

        public override bool GetStandardValuesSupported(System.ComponentModel.ITypeDescriptorContext context) { return true; }
    }
}
