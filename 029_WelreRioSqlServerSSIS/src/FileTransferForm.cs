/*
 * A task editor form for the file transfer task, built on the base task UI. The constructor
 * rejects hosts that do not wrap that task and adds a single general view, then selects it. It
 * finds the base form's tree view by control name. Cancel closes the form directly, and the empty
 * OnClosing override suppresses the base closing logic.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.DataWarehouse.Controls;
using Microsoft.SqlServer.Dts.Runtime;

namespace WelreRio.SqlServer.SSIS
{
	internal sealed class FileTransferForm : BaseTaskUI
	{
		internal FileTransferForm(TaskHost TaskHost, object parentObject)
			: base(Res.FileTransfer.Title, Res.FileTransfer.TaskIcon, Res.FileTransfer.Description, TaskHost, parentObject)
		{
      // An ArgumentNullException is also thrown when the host is non-null but wraps a different
      // task type.
      if (TaskHost == null || !(TaskHost.InnerObject is FileTransferTask))
      {
        throw new ArgumentNullException("TaskHost", Res.FileTransfer.CantInitializeNonTask);
      }

      if (parentObject == null)
      {
        throw new ArgumentNullException("parentObject");
  	  }


		  // Add UIViews
		  TreeNode node = DTSTaskUIHost.AddView(Res.FileTransfer.GeneralTab, new FileTransferView(), null);

      // Select the added view
      (Controls["panelMain"].Controls["treeView"] as TreeView).SelectedNode = node;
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
    /// An empty override means the base OnClosing never runs, so Closing event handlers are not
    /// raised.
    /// </summary>
    protected override void OnClosing(CancelEventArgs e)
    {
    }
  }
}
