/*
 * Provides the task editor window for a StreamTask. The constructor rejects a host that does not
 * wrap a StreamTask, or a missing service provider, then adds a single StreamView as the general
 * tab and selects it in the base form's tree. OK defers to the base form, and Cancel only closes
 * the window.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using Microsoft.DataTransformationServices.Controls;
using Microsoft.SqlServer.Dts.Runtime;

namespace WelreRio.SqlServer.SSIS
{
  internal sealed class StreamForm : BaseTaskUI
  {
    public StreamForm(TaskHost taskHost, object serviceProvider)
      : base(Res.Stream.Title, Res.Stream.TaskIcon, Res.Stream.Description, taskHost, serviceProvider)
    {
      // Verify we are called by runtime
      if (taskHost == null || taskHost.InnerObject as StreamTask == null)
      {
        throw new ArgumentNullException("taskHost", Res.Stream.CantInitializeNonTask);
      }

      // Verify UI service provider available
      if (serviceProvider == null)
      {
        throw new ArgumentNullException("serviceProvider");
      }

      // Add the general view and select it
      TreeNode m_generalTab = DTSTaskUIHost.AddView(Res.Stream.GeneralTab, new StreamView(), null);

      // This relies on the base form containing controls named "mainPanel" and "tree".
      TreeView tv = Controls["mainPanel"].Controls["tree"] as TreeView;
      tv.SelectedNode = m_generalTab;
    }

    protected override void OnOK(object sender, EventArgs e)
    {
      base.OnOK(sender, e);
    }

    protected override void OnCancel(object sender, EventArgs e)
    {
      Close();
    }

    /// <summary>
    /// Closing is not intercepted, and base.OnClosing is not called.
    /// </summary>
    protected override void OnClosing(CancelEventArgs e)
    {

    }

  }
}
