/*
 * A designer parameters view for a data flow task whose inner object is a DataFlowTaskPlus10. It
 * gets and disposes that task's script task through TaskUtils. On commit it copies the view's
 * setup object into the task inside a designer transaction, and only then lets the base view
 * finish its commit.
 */
using System.ComponentModel.Design;
using Microsoft.SqlServer.Dts.Design;
using Microsoft.SqlServer.Dts.Runtime.Design;
using Microsoft.SqlServer.Dts.Runtime;
using DTSPipelineWrap = Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using RuntimeWrapper = Microsoft.SqlServer.Dts.Runtime.Wrapper;

namespace WelreRio.SqlServer.SSIS
{
    [HelpContext("http://www.etl-tools.example/ssis/data-flow-task")]
    class DataFlowParametersView : ParametersView
    {
        public DataFlowParametersView() : base()
        {
        }

        public override object GetScriptObject(Microsoft.SqlServer.Dts.Runtime.Connections connections)
        {
            // The script object is built from the inner data flow's script task, the given
            // connections and the host container's variable dispenser.
            return TaskUtils.GetScript(this._GetScriptTask(), connections, ((DtsContainer)this.TaskHost).VariableDispenser);
        }

        public override void DisposeScript()
        {
            base.DisposeScript();
            TaskUtils.DisposeScript(this._GetScriptTask());
        }

        #region Event Handlers
        public override void OnCommit(object taskHost)
        {
            // Every change below is grouped in one designer transaction, and ChangeComponent marks
            // the task host as the component being edited before anything is modified.
            using (Microsoft.DataWarehouse.Design.Cud.Transaction trans = Microsoft.DataWarehouse.Design.Cud.BeginTransaction(TaskHost))
            {
                trans.ChangeComponent(TaskHost);
                IDtsConnectionService connectonService = (IDtsConnectionService)((DtsContainer)TaskHost).Site.GetService(typeof(IDtsConnectionService));
                DataFlowSetup setup = new DataFlowSetup();
                setup.Connections = connectonService.GetConnections();
                setup.DataFlow = (DataFlowTaskPlus10)TaskHost.InnerObject;
                IDesignerHost designerHost = (IDesignerHost)((DtsContainer)TaskHost).Site.GetService(typeof(IDesignerHost));
                setup.DataFlowDesigner = designerHost.GetDesigner(TaskHost);
                // The connections, the inner data flow and its designer must all be assigned
                // before Set applies ParamsNode.SetupObject to them.
                setup.Set(ParamsNode.SetupObject);
                // Commit.
                trans.Commit();
            }
            // The base commit runs only after the transaction has been committed and disposed.
            base.OnCommit(taskHost);
        }
        #endregion

        private ScriptTaskPlus _GetScriptTask()
        {
            // The view assumes that the task host wraps a DataFlowTaskPlus10, whose ScriptTask it
            // returns.
            DataFlowTaskPlus10 dataFlow = base.TaskHost.InnerObject as DataFlowTaskPlus10;
            return dataFlow.ScriptTask;
        }
    }
}
