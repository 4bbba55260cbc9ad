/*
 * Hosts the parameter page of the JavaScript task editor, showing the task's parameter values in a
 * property grid. OnInitialize stores the task host and connection service, then RefreshParameters
 * builds a fresh storage from the task's edited properties, wraps it in a node, validates it,
 * prunes stale values and binds the node to the grid. Node validations are forwarded as
 * OnValidateParameter and refresh the grid. Copy and paste move the parameter values through the
 * clipboard as XML, and a failed paste reapplies the previously copied XML. A label replaces the
 * grid text when there are no parameters.
 */
using System;
using System.Windows.Forms;
using Microsoft.DataTransformationServices.Controls;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;

namespace WelreRio.SqlServer.SSIS
{
	internal sealed partial class JavaScriptSetupParametersView : UserControl, IDTSTaskUIView
	{
        public event EventHandler OnValidateParameter;

        private TaskHost taskHost;
        private JavaScriptParametersValuesStorage storage;
        private JavaScriptSetupParametersNode node;
        private IDtsConnectionService connectionService;

		public JavaScriptSetupParametersView()
		{
			InitializeComponent();
            noPropertiesLabel.Text = Res.JavaScriptCommon.EmptyParametersMessage;
        }

        /// <summary>
        /// Needs OnInitialize to have set taskHost and connectionService. The node subscription is
        /// made after storage.Validate, so that first validation is not forwarded; instead
        /// OnValidateParameter is raised once at the end.
        /// </summary>
        public void RefreshParameters()
        {
            JavaScriptTask task = (JavaScriptTask)taskHost.InnerObject;
            storage = new JavaScriptParametersValuesStorage(true, taskHost.Name, task.EditedProperties.JavaScriptCode, task.EditedProperties.ParametersValues, task.EditedProperties.Validation, connectionService.GetConnections(), taskHost, true);
            // When there is no execution helper, no variables are set up and the script title,
            // description and documentation read as null.
            if (storage.ExecutionHelper != null)
                storage.ExecutionHelper.SetupVariables(taskHost.VariableDispenser);
            node = new JavaScriptSetupParametersNode(taskHost, storage);
            storage.Validate();
            node.OnValidate += node_OnValidate;
            // If loading failed, stored values are left untouched rather than pruned against an
            // incomplete parameter set.
            if (storage.ExceptionOnLoad == null)
                node.RemoveOldValues();
            UpdatePlaceHolders();
            parameterValuePropertyGrid.LocalizableSelectedObject = node;
            // Raised with null EventArgs, so handlers must not rely on the argument.
            if (OnValidateParameter != null)
                OnValidateParameter(this, null);
        }

        public JavaScriptParametersValuesStorage ParametersStorage { get { return storage; } }

        public string ScriptTitle { get { return storage?.ExecutionHelper?.Title; } }
        public string ScriptDescription { get { return storage?.ExecutionHelper?.Description; } }
        public string ScriptDocumentation { get { return storage?.ExecutionHelper?.Documentation; } }

        void node_OnValidate(object sender, EventArgs e)
        {
            if (OnValidateParameter != null)
                OnValidateParameter(sender, e);
            parameterValuePropertyGrid.Refresh();
        }

        private void UpdatePlaceHolders()
        {
            // Reading HasParameters rebuilds the node's descriptors and raises its
            // OnGetProperties.
            noPropertiesLabel.Visible = !this.HasParameters;
        }

        #region IDTSTaskUIView interface implementation

        public void OnInitialize(IDTSTaskUIHost taskUIHost, TreeNode taskNode, object taskHost, object connections)
        {
            if (taskHost == null)
                throw new ArgumentNullException("taskHost", Res.Common.CantInitializeToNull);
            if (connections == null)
                throw new ApplicationException(string.Format(Res.Common.CantAccess, "connections"));

            this.taskHost = (TaskHost)taskHost;
            this.connectionService = connections as IDtsConnectionService;
            this.RefreshParameters();
        }

        /// <summary>
        /// Always reports valid; parameter problems are exposed through Errors instead of blocking
        /// the page.
        /// </summary>
        public void OnValidate(ref bool valid, ref string reason)
        {
            reason = null;
            valid = true;
        }

        public void OnSelection()
        {
            this.parameterValuePropertyGrid.ToolbarVisible = true;
            // Expand options appear only when the storage reports non-essential parameters.
            this.parameterValuePropertyGrid.ShowExpandOptions = node.HasNonEssential;
            this.parameterValuePropertyGrid.ShowCopyPasteOptions = true;

            parameterValuePropertyGrid.Refresh();
        }

        public void OnLoseSelection(ref bool canComplete, ref string reason)
        {
        }

		public void OnCommit(object taskHost)
		{
		}

        #endregion

        public TaskHost TaskHost
        {
            get { return taskHost; }
        }

        public System.Collections.Generic.List<string> Errors
        {
            get { return node.Errors; }
        }

        public Exception ExceptionOnLoad
        {
            get { return node.ExceptionOnLoad; }
        }

        public bool HasParameters
        {
            get { return node.GetProperties().Count > 0; }
        }

        private void ParameterValuePropertyGrid_OnCopy(object sender, EventArgs e)
        {
            // A blank XML result copies nothing and leaves the clipboard as it was.
            string xml = storage.GetParametersValuesAsXml();
            if (!string.IsNullOrWhiteSpace(xml))
            {
                Clipboard.SetText(xml);
            }
        }

        private void ParameterValuePropertyGrid_OnPaste(object sender, EventArgs e)
        {
            // Snapshot taken before the paste so the previous values can be reapplied if it
            // throws.
            var oldParameters = storage.GetParametersValuesAsXml();
            try
            {
                var value = Clipboard.GetText();
                ExecutePaste(value);
            }
            catch (Exception x)
            {
                // The restoring ExecutePaste is not wrapped, so an exception from it leaves this
                // handler.
                ScriptUtils.ShowErrorForm(x, TaskHost.Name, Res.JavaScript.ExceptionWindowTitle, true);
                // return stuff back that was destroyed by the exception
                ExecutePaste(oldParameters);
            }
        }

        private void ParameterValuePropertyGrid_ExtendOnPaste(object sender, BasePropertyGrid.ExtendOnPasteArgs e)
        {
            var props = node.JavaScriptParametersValuesStorage;
            var desc = node.GetProperties();
            var nonEss = new WelreRio.SqlServer.SSIS.Attributes.NonEssentialAttribute();
            foreach (System.Collections.DictionaryEntry val in props.ParametersValues)
            {
                // Extension is requested as soon as one stored value with non-empty text belongs
                // to a property carrying NonEssentialAttribute; Find ignores case. For example, a
                // non-essential "Timeout" holding 30 sets ShouldExtend to true.
                if (!string.IsNullOrEmpty(val.Value?.ToString()) && desc.Find(val.Key.ToString(), true)?.Attributes.Contains(nonEss) == true)
                {
                    e.ShouldExtend = true;
                    return;
                }
            }
            e.ShouldExtend = false;
        }

        private void ExecutePaste(string value)
        {
            // Paste errors are shown one per line as a warning, but processing continues with
            // validation, pruning and notification, as in RefreshParameters.
            var errors = storage.PasteFromClipboard(value);
            if (errors.Count > 0)
            {
                InfoBox.InformationBox.Show(string.Join("\r\n", errors), Res.JavaScript.ExceptionWindowTitle, InfoBox.InformationBoxIcon.Warning);
            }
            storage.Validate();
            if (storage.ExceptionOnLoad == null)
                node.RemoveOldValues();
            UpdatePlaceHolders();
            if (OnValidateParameter != null)
                OnValidateParameter(this, null);
        }
    }
}
