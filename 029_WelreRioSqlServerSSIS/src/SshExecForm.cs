/*
 * Editor window for the SSH execute task: it checks its host and connection service, adds a single
 * general view page and selects that page in the base form's tree.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.DataTransformationServices.Design;
using Microsoft.SqlServer.Dts.Runtime;

namespace WelreRio.SqlServer.SSIS
{
	sealed class SshExecForm : BaseTaskUI
	{
		internal SshExecForm(TaskHost taskHost, object connectionService) : base(Res.SshExec.Title, Res.SshExec.TaskIcon, Res.SshExec.Description, taskHost, connectionService)
		{
			if (taskHost == null || !(taskHost.InnerObject is SshExecTask))
			{
				// A null host and a host that wraps any other task type both end here.
				throw new ArgumentNullException("taskUIHost", Res.SshExec.CantInitializeNonTask);
			}
			if (connectionService == null)
			{
				throw new ArgumentNullException("connectionService");
			}
			TreeNode generalNode = DTSTaskUIHost.AddView(Res.SshExec.GeneralTab, new SshExecView(), null);
			((TreeView)(Controls["panel"].Controls["tvNodes"])).SelectedNode = generalNode;
		}
		protected override void OnOK(object sender, EventArgs e)
		{
			base.OnOK(sender, e);
		}
		protected override void OnCancel(object sender, EventArgs e)
		{
			// Closes the form directly instead of calling the base handler.
			Close();
		}
		/// <summary>
		/// Left empty, so the base class's closing handling never runs.
		/// </summary>
		protected override void OnClosing(CancelEventArgs e)
		{
		}
	}
}
