/*
 * Acts as the designer entry point for a StreamTask. The host calls Initialize, which validates
 * the task host and service provider and captures the connection service; GetView then builds a
 * StreamForm from those stored values. Delete and New do nothing.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using Microsoft.DataWarehouse.Controls;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;
using Microsoft.DataWarehouse.Design;

namespace WelreRio.SqlServer.SSIS
{
  [EditorBrowsable(EditorBrowsableState.Never)]
  public class StreamTaskUI : IDtsTaskUI
  {
    /// <summary>
    /// Set only at the end of a successful Initialize; GetView uses its null value to detect that
    /// Initialize has not run.
    /// </summary>
    TaskHost m_taskHost;
    /// <summary>
    /// The connection service obtained in Initialize. It is passed to StreamForm as that form's
    /// service-provider argument.
    /// </summary>
    IDtsConnectionService svcConnections = null;

    public StreamTaskUI()
    {
    }

    #region IDtsTaskUI Members

    public void Delete(IWin32Window parentWindow)
    {
    }

    public ContainerControl GetView()
    {
      if (m_taskHost == null)
      {
        // GetView called before a successful Initialize throws here instead of building a form
        // without a task.
        throw new Exception(Res.Stream.TaskNotInitialized);
      }

      return new StreamForm(m_taskHost, svcConnections);
    }

    public void Initialize(TaskHost taskHost, IServiceProvider serviceProvider)
    {
      // Verify arguments
      if (taskHost == null)
      {
        throw new ArgumentNullException("taskHost", Res.Common.CantInitializeToNull);
      }

      // A host that wraps any other task type is rejected, so the form can assume a StreamTask.
      if (taskHost.InnerObject is StreamTask == false)
      {
        throw new ArgumentException(Res.Stream.MustInitializeToTask, "taskHost");
      }

      // Verify SSIS Service Provider available
      if (serviceProvider == null)
      {
        throw new ApplicationException(Res.Common.ServiceProviderRequired);
      }

      // Get Connection service
      svcConnections = serviceProvider.GetService(typeof(Microsoft.SqlServer.Dts.Runtime.Design.IDtsConnectionService)) as IDtsConnectionService;
      // A provider that lacks IDtsConnectionService fails initialisation, and m_taskHost stays
      // unset.
      if (svcConnections == null)
      {
        throw new ApplicationException(string.Format(Res.Common.CantAccess, "IDtsConnectionService"));
      }

      // Initialize class properties
      m_taskHost = taskHost;
    }

    public void New(IWin32Window parentWindow)
    {
    }

    #endregion
  }
}
