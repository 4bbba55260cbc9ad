/*
 * Specializes the parameters view for a host whose inner object is a DataFlowTaskPlus. The object
 * shown in the grid comes from that task's embedded script task. Committing writes the grid's
 * setup object back through a DataFlowSetup inside a designer transaction, and then the base class
 * stores the edited values into task variables.
 */
namespace WelreRio.SqlServer.SSIS
{
	using Microsoft.DataTransformationServices.Design;
	using Microsoft.DataWarehouse.Design;
	using Microsoft.SqlServer.Dts.Runtime;
	using Microsoft.SqlServer.Dts.Runtime.Design;
	using System.ComponentModel.Design;

	internal class DataFlowParametersView : ParametersView
	{
		public DataFlowParametersView()
		{
		}

		public override object GetScriptObject(Connections connections)
		{
			return TaskUtils.GetScript(_GetScriptTask(),connections,TaskHost.VariableDispenser);
		}

		public override void DisposeScript()
		{
			base.DisposeScript();
			TaskUtils.DisposeScript(_GetScriptTask());
		}
		
		public override void OnCommit(object taskHost)
		{
			using (Cud.Transaction transaction = Cud.BeginTransaction(TaskHost))
			{
				transaction.ChangeComponent((object)TaskHost);
				IDtsConnectionService connService = (IDtsConnectionService) ((DtsContainer)TaskHost).Site.GetService(typeof(IDtsConnectionService));
				
				DataFlowSetup setup = new DataFlowSetup();
				setup.Connections = connService.GetConnections();
				setup.DataFlow = (DataFlowTaskPlus)TaskHost.InnerObject;
				
				IDesignerHost host = (IDesignerHost) ((DtsContainer)TaskHost).Site.GetService(typeof(IDesignerHost));
				setup.DataFlowDesigner = host.GetDesigner(TaskHost);

				// ParamsNode.SetupObject creates the setup object on first access, or returns the
				// node itself when none can be created, so Set receives whatever the grid was
				// editing.
				setup.Set(ParamsNode.SetupObject);

				transaction.Commit();
			}
			base.OnCommit(taskHost);
		}
		private ScriptTaskPlus _GetScriptTask()
		{
			DataFlowTaskPlus dataFlowTask = TaskHost.InnerObject as DataFlowTaskPlus;
			return dataFlowTask.ScriptTask;
		}
	}
}
