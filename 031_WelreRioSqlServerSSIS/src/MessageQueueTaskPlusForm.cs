/*
 * Builds the editor dialog for a MessageQueueTaskPlus task: the constructor checks that the host
 * wraps that task and that a connection service is given, adds one general view, and selects its
 * tree node so the dialog opens on it. Cancel closes the form, and the closing override has an
 * empty body.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;

namespace WelreRio.SqlServer.SSIS
{
	internal sealed class MessageQueueTaskPlusForm : BaseTaskUI
	{
		internal MessageQueueTaskPlusForm(Microsoft.SqlServer.Dts.Runtime.TaskHost taskHost, object connectionService)
			:base(WelreRio.SqlServer.SSIS.Res.MessageQueue.Title
			, WelreRio.SqlServer.SSIS.Res.MessageQueue.TaskIcon
			, WelreRio.SqlServer.SSIS.Res.MessageQueue.Description
			, taskHost, connectionService)
		{
			// A host that wraps any other task type is rejected with the same
			// ArgumentNullException as a null host.
			if (taskHost == null || !(taskHost.InnerObject is MessageQueueTaskPlus))
			{
				throw new ArgumentNullException("taskHost", WelreRio.SqlServer.SSIS.Res.MessageQueue.CantInitializeNonTask);
			}

			if (connectionService == null)
			{
				throw new ArgumentNullException("connectionService");
			}

			TreeNode generalNode = this.DTSTaskUIHost.AddView(WelreRio.SqlServer.SSIS.Res.MessageQueue.GeneralTab, new MessageQueuePlusView(), null);

			// Selecting initially the general view node.
			(this.Controls[0].Controls[1]    // TreeViewSplitContainer
				   .Controls[0] 			 // TreeViewAndNavigationLabelContainer 
				   .Controls[0] as TreeView).SelectedNode = generalNode;       // TreeView    


		}

		#region Base Class Implementation
		protected override void OnCancel(object sender, System.EventArgs e)
		{
			this.Close();
		}


		protected override void OnClosing(CancelEventArgs e)
		{
		}
		#endregion
	}
}
