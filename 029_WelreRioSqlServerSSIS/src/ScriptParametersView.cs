/*
 * Parameters view for the script task. It builds and releases the script object through TaskUtils,
 * passing the hosted ScriptTaskPlus, the connections and the task host's variable dispenser, and
 * it runs the base disposal first.
 */
using Microsoft.SqlServer.Dts.Design;
using Microsoft.SqlServer.Dts.Runtime;

namespace WelreRio.SqlServer.SSIS
{
  [HelpContext("http://www.ssisplus.example/ssis/script-task")]
  internal sealed class ScriptParametersView : ParametersView
  {
    public ScriptParametersView()
    {
    }

    public override object GetScriptObject(Connections connections)
    {
      return TaskUtils.GetScript(_GetScriptTask(), connections, ((DtsContainer)TaskHost).VariableDispenser);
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
}
