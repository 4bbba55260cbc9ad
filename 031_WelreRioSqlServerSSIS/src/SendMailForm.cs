/*
 * Editor window for the send mail task. It checks its inputs, adds one general view and selects it
 * in the base form's tree. Cancel only closes the window, and OnClosing is overridden with an
 * empty body, so the base closing logic never runs.
 */
using System;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;

namespace WelreRio.SqlServer.SSIS
{
	internal sealed class SendMailForm : BaseTaskUI
	{
		internal SendMailForm(TaskHost taskHost, object connections)
			: base(
				Res.SendMail.Title,
				Res.SendMail.TaskIcon,
				Res.SendMail.Description,
				taskHost,
				connections
			)
		{
			// A null host and a host holding another task type both raise ArgumentNullException.
			if (taskHost == null || !(taskHost.InnerObject is SendMailTask))
			{
				throw new ArgumentNullException(@"taskHost", Res.SendMail.CantInitializeNonTask);
			}

			if (connections == null)
			{
				throw new ArgumentNullException("connections");
			}

			var treeNode = DTSTaskUIHost.AddView(Res.SendMail.GeneralTab, new SendMailView(), null);
			(this.Controls["innerPanel"].Controls["baseTreeView"] as TreeView).SelectedNode = treeNode;
		}

		protected override void OnOK(object sender, EventArgs e)
		{
			base.OnOK(sender, e);
		}

		protected override void OnCancel(object sender, EventArgs e)
		{
			Close();
		}

		protected override void OnClosing(CancelEventArgs e)
		{
		}
	}
}
