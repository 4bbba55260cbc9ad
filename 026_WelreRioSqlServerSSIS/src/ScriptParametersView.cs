/*
 * Parameters view for the ScriptTaskPlus task. It gets and disposes the task's script object
 * through TaskUtils, passing along the host's variable dispenser.
 */
using Microsoft.SqlServer.Dts.Design;

namespace WelreRio.SqlServer.SSIS
{
    [HelpContext("http://www.vendor.example/ssis/script-task")]
    class ScriptParametersView : ParametersView
    {
        public ScriptParametersView()
        {
        }

        public override object GetScriptObject(Microsoft.SqlServer.Dts.Runtime.Connections connections)
        {
            return TaskUtils.GetScript(_GetScriptTask(), connections, ((Microsoft.SqlServer.Dts.Runtime.DtsContainer)TaskHost).VariableDispenser);
        }

        public override void DisposeScript()
        {
            base.DisposeScript();

            TaskUtils.DisposeScript(_GetScriptTask());
        }

        /// <summary>
        /// Adds nothing to the base commit.
        /// </summary>
        public override void OnCommit(object taskHost)
        {
            base.OnCommit(taskHost);
        }

        public ScriptTaskPlus _GetScriptTask()
        {
            // Yields null when the host wraps anything other than ScriptTaskPlus.
            ScriptTaskPlus task = TaskHost.InnerObject as ScriptTaskPlus;
            return task;
        }
    };
}
