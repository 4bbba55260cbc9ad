/*
 * Parameters page for a DataFlowTaskPlus editor, built on ParametersView. GetScriptObject and
 * DisposeScript both reach the script through GetDataFlowScriptTask, so the task host's inner
 * object must be a DataFlowTaskPlus. OnCommit gathers the package connections, the data flow and
 * its designer, and applies the setup object to the task inside one designer transaction before
 * the base commit runs.
 */
using Microsoft.SqlServer.Dts.Runtime;
using System.Windows.Forms;
using Microsoft.DataWarehouse.Design;


namespace WelreRio.SqlServer.SSIS
{
	internal sealed class DataFlowParametersView : ParametersView
	{
        public DataFlowParametersView()
		{
			
		}


        public override object GetScriptObject(Connections connections)
        {
            return TaskUtils.GetScript(GetDataFlowScriptTask(), connections, ((DtsContainer)TaskHost).VariableDispenser);
        }

        public override void DisposeScript()
        {
            base.DisposeScript();
            // The base view's script is released first, then the data flow's own script task.
            TaskUtils.DisposeScript(GetDataFlowScriptTask());
        }

        public override void OnCommit(object o)
        {
            // Groups the change to the task host into a single designer transaction, and
            // ChangeComponent marks the host before any values are written.
            using (Microsoft.DataWarehouse.Design.Cud.Transaction transaction = Microsoft.DataWarehouse.Design.Cud.BeginTransaction(
                (System.ComponentModel.IComponent)this.TaskHost))
            {
                transaction.ChangeComponent(this.TaskHost);

                // The connection service and, below, the designer host are both taken from the
                // task host's site, so the task must be sited.
                var runtimeConnections = ((Microsoft.SqlServer.Dts.Runtime.Design.IDtsConnectionService)((DtsContainer)TaskHost).Site.GetService(typeof(Microsoft.SqlServer.Dts.Runtime.Design.IDtsConnectionService)));

                var p = new DataFlowSetup();
                p.Connections = runtimeConnections.GetConnections();

                p.DataFlow = (DataFlowTaskPlus)TaskHost.InnerObject;

                var host = (System.ComponentModel.Design.IDesignerHost)((DtsContainer)TaskHost).Site.GetService(typeof(System.ComponentModel.Design.IDesignerHost));
                p.DataFlowDesigner = host.GetDesigner(TaskHost);

                // Needs Connections, DataFlow and DataFlowDesigner set first, because it applies
                // the setup object held by ParamsNode against them.
                p.Set(ParamsNode.SetupObject);

                transaction.Commit();
            }

            // set it after all values from the UI are collected.
            base.OnCommit(o);
        }

        private ScriptTaskPlus GetDataFlowScriptTask()
        {
            // The 'as' cast gives null for any other inner type, so reading ScriptTask then throws
            // NullReferenceException.
            return (TaskHost.InnerObject as DataFlowTaskPlus).ScriptTask;
        }

    }
}
