/*
 * Adapts the shared parameters view to a script task. It builds the task's script object for the
 * view, disposes that script along with the base view's, and clears the task's init text on
 * commit. Each member reaches the task by casting the host's inner object.
 */
using System.Data.SqlClient;
using System.Windows.Forms;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Design;
using Microsoft.SqlServer.Dts.Tasks.ScriptTask;

namespace WelreRio.SqlServer.SSIS
{
    [HelpContext("http://help.vendor.example/ssis/script-task")]
    class ScriptParametersView : ParametersView
    {
        #region Constructors

        /// <summary>
        /// ScriptParametersView constructor
        /// </summary>
        public ScriptParametersView()
        {
        }

        #endregion

        #region IDtsTaskUI Members

        /// <summary>
        /// Return the script object for the task's script.
        /// </summary>
        /// <param name="connections">Collection of connections</param>
        /// <returns>The task's script object.</returns>
        public override object GetScriptObject(Connections connections)
        {
            // The task's init text is stored on ParamsNode before the script is built from the
            // task, its connections and the host's variable dispenser.
            ParamsNode.m_scriptInit = _GetScriptTask().ScriptInit;
            return TaskUtils.GetScript(_GetScriptTask(), connections, TaskHost.VariableDispenser);
        }

        public override void DisposeScript()
        {
            base.DisposeScript();
            TaskUtils.DisposeScript(_GetScriptTask());
        }

        public override void OnCommit(object taskHost)
        {
            // Clearing ScriptInit before the base commit means the committed task carries empty
            // init text.
            _GetScriptTask().ScriptInit = string.Empty;
            base.OnCommit(taskHost);
        }

        public ScriptTaskPlus _GetScriptTask()
        {
			// The as-cast yields null if the host wraps a different task type.
			ScriptTaskPlus task = this.TaskHost.InnerObject as ScriptTaskPlus;

			return task;
        }

        #endregion
    }
}
