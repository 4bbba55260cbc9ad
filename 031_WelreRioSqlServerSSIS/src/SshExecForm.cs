/*
 * Hosts the editor window for an SSH execute task. It checks that the host wraps an SshExecTask
 * and that connections were passed, adds one General view, and selects that view's tree node so it
 * shows first. Cancel closes the window directly, and the closing override does nothing.
 */
using System;
using System.Windows.Forms;
using dts = Microsoft.SqlServer.Dts.Runtime;

namespace WelreRio.SqlServer.SSIS
{
	internal sealed class SshExecForm : BaseTaskUI
	{
		internal SshExecForm(dts.TaskHost taskHost, object connections)
			:
			base(Res.SshExec.Title, Res.SshExec.TaskIcon, Res.SshExec.Description, taskHost, connections)
		{
			if (taskHost == null || !(taskHost.InnerObject is SshExecTask))
				throw new ArgumentNullException("taskHost", Res.SshExec.CantInitializeNonTask);
			if (connections == null)
				throw new ArgumentNullException("connections");

			TreeNode node = DTSTaskUIHost.AddView(Res.SshExec.GeneralTab, new SshExecView(), null);
	
			((TreeView)Controls["panelBase"].Controls["panelTreeView"]).SelectedNode = node;
		}

		protected override void OnOK(object sender, EventArgs e)
		{
			base.OnOK(sender, e);
		}

		protected override void OnCancel(object sender, EventArgs e)
		{
			Close();
		}

		protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
		{
		}
	}
}
