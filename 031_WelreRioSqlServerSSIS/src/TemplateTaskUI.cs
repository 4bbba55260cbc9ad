namespace WelreRio.SqlServer.SSIS
{
  using System;
  using System.ComponentModel;
  using System.Windows.Forms;
  using Microsoft.SqlServer.Dts.Runtime;
  using Microsoft.SqlServer.Dts.Runtime.Design;

  /// <summary>
  /// The component extends the task UI.
  /// </summary>
  [EditorBrowsable(EditorBrowsableState.Never)]
  public class TemplateTaskUI: IDtsTaskUI
  {
    /// <summary>
    /// Set only by Initialize, after all checks pass; a null value here means Initialize never
    /// completed, and GetView refuses to build the form.
    /// </summary>
    TaskHost taskHost;
    IDtsConnectionService connections;

    /// <summary>
    /// Creates a new instance of the TemplateTaskUI class.
    /// </summary>
    public TemplateTaskUI()
    {
    }

    /// <summary>
    /// Gets the StringTemplateForm that is used by the task user interface host to display the user interface.
    /// </summary>
    public ContainerControl GetView()
    {
      if (taskHost == null)
      {
        throw new Exception(Res.Template.TaskNotInitialized);
      }
      //Create a new instance of the UI form. Pass the TaskHost and the IDtsConnectionService references to the form.
      return new StringTemplateForm(taskHost, connections);
    }

    /// <summary>
    /// Initializes the task user interface using the specified task host and service provider.
    /// </summary>
    public void Initialize(TaskHost taskHost, System.IServiceProvider serviceProvider)
    {
      if (taskHost == null)
      {
        throw new ArgumentNullException("taskHost", Res.Common.CantInitializeToNull);
      }

      // The host must wrap a TemplateTask; any other inner object is rejected before any state is
      // stored.
      if (!(taskHost.InnerObject is TemplateTask))
      {
        throw new ArgumentException(Res.Template.MustInitializeToTask, "taskHost");
      }

      if (serviceProvider == null)
      {
        throw new ApplicationException(Res.Common.ServiceProviderRequired);
      }

      // The connection service is required; a provider that lacks it makes Initialize throw
      // instead of leaving connections null.
      connections = serviceProvider.GetService(typeof(IDtsConnectionService)) as IDtsConnectionService;

      if (connections == null)
      {
        throw new ApplicationException(string.Format(Res.Common.CantAccess, "IDtsConnectionService"));
      }

      //Save a reference to the specified task host.
      this.taskHost = taskHost;
    }

    /// <summary>
    /// New and Delete do nothing for this task.
    /// </summary>
    public void New(System.Windows.Forms.IWin32Window parentWindow)
    {
    }

    public void Delete(System.Windows.Forms.IWin32Window parentWindow)
    {
    }
  }
}
