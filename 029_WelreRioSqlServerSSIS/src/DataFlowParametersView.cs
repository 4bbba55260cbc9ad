/*
 * Parameters page for a task host that holds a DataFlowTaskPlus. It passes the embedded script
 * task to TaskUtils to build and dispose the script object. On commit it writes the edited setup
 * object into the data flow inside a designer transaction, then lets the base class finish its own
 * commit.
 */
using Microsoft.DataWarehouse.Design;
using Microsoft.DataWarehouse.Interfaces;
using Microsoft.SqlServer.Dts.Design;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;
using Microsoft.SqlServer.VSTAHosting;
using Microsoft.VisualStudio.Shell.Interop;
using System.ComponentModel.Design;
using System.Resources;

namespace WelreRio.SqlServer.SSIS
{
    internal sealed class DataFlowParametersView : ParametersView
    {
        public DataFlowParametersView()
        {
        }

        public override object GetScriptObject(Connections connections)
        {
            // Builds the script object from the embedded script task, the given connections and
            // the task host's variable dispenser.
            return TaskUtils.GetScript(ScriptTask, connections, ((DtsContainer)TaskHost).VariableDispenser);
        }

        public override void DisposeScript()
        {
            // Base cleanup runs first, then the embedded script task's script is disposed.
            base.DisposeScript();
            TaskUtils.DisposeScript(ScriptTask);
        }

        public override void OnCommit(object selection)
        {
            // The changes below are grouped in one designer transaction, and the component is
            // marked as changed before anything is set.
            using (Cud.Transaction transaction = Cud.BeginTransaction(TaskHost))
            {
                transaction.ChangeComponent(TaskHost);
                // Both the connection service and the designer host come from the task host's
                // site.
                IDtsConnectionService site = (IDtsConnectionService)((DtsContainer)TaskHost).Site.GetService(typeof(IDtsConnectionService));
                DataFlowSetup dataFlowSetup = new DataFlowSetup()
                {
                    Connections = site.GetConnections(),
                    DataFlow = (DataFlowTaskPlus)TaskHost.InnerObject
                };
                IDesignerHost designerHost = (IDesignerHost)((DtsContainer)TaskHost).Site.GetService(typeof(IDesignerHost));
                dataFlowSetup.DataFlowDesigner = (IDesigner)designerHost.GetDesigner(TaskHost);
                // Applies the setup object edited on this page to the data flow.
                dataFlowSetup.Set(ParamsNode.SetupObject);
                transaction.Commit();
            }
            // Runs only after the transaction has been committed and disposed.
            base.OnCommit(selection);
        }

        private ScriptTaskPlus ScriptTask
        {
            // Every script call in this class goes through this embedded script task of the data
            // flow.
            get { return (TaskHost.InnerObject as DataFlowTaskPlus).ScriptTask as ScriptTaskPlus; }
        }
    }
}
