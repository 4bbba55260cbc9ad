using System;
using System.Windows.Forms;

using Microsoft.SqlServer.Dts.Tasks.ScriptTask;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;

using Res = WelreRio.SqlServer.SSIS.Properties.Resources;

namespace WelreRio.SqlServer.SSIS
{
  //
  // One little effect from deriving from the ScriptTaskUI is that we can use all private 
  // methods from it by using reflection. This way we do not need to write a lot of duplicate code.
  //
  [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
  public class ScriptTaskPlusUI : ScriptTaskUI, IDtsTaskUI
  {
    /// <summary>
    /// Running every type's static constructor once forces their static registrations before any
    /// form is built.
    /// </summary>
    static ScriptTaskPlusUI()
    {
      // register instantiatable types to enforce initialization
      foreach (var type in Utils.GetLoadedTypes(System.Reflection.Assembly.GetExecutingAssembly()))
      {
        System.Runtime.CompilerServices.RuntimeHelpers.RunClassConstructor(type.TypeHandle);
      }
    }

    private IServiceProvider serviceProvider;
    private TaskHost taskhost;
    private IDtsConnectionService dtsconnections;

    public ScriptTaskPlusUI()
    {
    }

    /// <summary>
    /// Initialize must have run first; without a task host the custom form cannot be built.
    /// </summary>
    ContainerControl IDtsTaskUI.GetView()
    {
      if (taskhost == null)
      {
        throw new Exception(Res.ScriptTaskPlus.TaskNotInitialized);
      }

      // just override the base one with our custom form
      return new ScriptTaskForm(taskhost, dtsconnections, (Microsoft.DataTransformationServices.Controls.DTSBaseTaskUI)base.GetView());
    }

    void IDtsTaskUI.Initialize(TaskHost taskHost, IServiceProvider serviceProvider)
    {
      if (taskHost == null)
      {
        throw new ArgumentNullException("taskHost", Res.Common.CantInitializeToNull);
      }

      // Any ScriptTask is accepted here; the custom form later assumes ScriptTaskPlus.
      if (!(taskHost.InnerObject is ScriptTask))
      {
        throw new ArgumentException(Res.ScriptTaskPlus.MustInitializeToTask, "taskHost");
      }

      if (serviceProvider == null)
      {
        throw new ApplicationException(Res.Common.ServiceProviderRequired);
      }

      this.serviceProvider = serviceProvider;
      this.dtsconnections = serviceProvider.GetService(typeof(IDtsConnectionService)) as IDtsConnectionService;

      if (dtsconnections == null)
      {
        throw new ApplicationException(string.Format(Res.Common.CantAccess, "IDtsConnectionService"));
      }

      this.taskhost = taskHost;

      // The base UI is initialized last, after every check passes, so it never holds a host this
      // class rejected.
      base.Initialize(taskHost, serviceProvider);
    }

    public void New(IWin32Window parentWindow)
    {
      // A pasted task gets a new script project name so it does not share a project with the task
      // it was copied from.
      if (UtilsUI.IsPasteActive(serviceProvider))
      {
        ((ScriptTaskPlus)taskhost.InnerObject).SetUniqueScriptProjectName();
      }
    }
  }
}
