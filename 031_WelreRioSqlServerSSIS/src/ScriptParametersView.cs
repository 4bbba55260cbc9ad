/*
 * Script-task form of ParametersView: it reads the hosted task as ScriptTaskPlus and passes it to
 * TaskUtils, together with the connections and the container's variable dispenser, to create and
 * dispose the script object.
 */
namespace WelreRio.SqlServer.SSIS;

using WelreRio.SqlServer.SSIS;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;

[Microsoft.SqlServer.Dts.Design.HelpContext("http://docs.example/ssis/script-task")]
sealed class ScriptParametersView : ParametersView {

	public ScriptParametersView() {
	}

    public override object GetScriptObject(Microsoft.SqlServer.Dts.Runtime.Connections connections)
	{
		return TaskUtils.GetScript(
			_GetScriptTask(),
			connections,
			((DtsContainer)TaskHost).VariableDispenser);
	}

	public override void DisposeScript()
	{
		base.DisposeScript();
		TaskUtils.DisposeScript(_GetScriptTask());
	}

	public ScriptTaskPlus _GetScriptTask()
	{
		return TaskHost.InnerObject as ScriptTaskPlus;
	}
}
