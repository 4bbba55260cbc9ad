/*
 * Hosts the CDC task editor as a tree-navigated form with a single general view, which is selected
 * on open. The constructor rejects a host that does not wrap the CDC task and a null connections
 * object. Cancel just closes the form.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.SqlServer.Dts.Runtime;


namespace WelreRio.SqlServer.SSIS
{
	internal sealed class CDCTaskPlusForm : BaseTaskUI
	{
		internal CDCTaskPlusForm(TaskHost th, object c)
			: base(Res.CDCTaskPlus.Title, Res.CDCTaskPlus.TaskIcon, Res.CDCTaskPlus.Description, th, c)
        {
			if (th == null || !(th.InnerObject is CDCTaskPlus))
			{
				throw new ArgumentNullException("taskHost", Res.CDCTaskPlus.CantInitializeNonTask);
			}
			if (c == null)
			{
				throw new ArgumentNullException("connections");
			}

			// The tree control is found by its control names in the base form, and the new view's
			// node is selected so it shows first.
			TreeNode m = base.DTSTaskUIHost.AddView(Res.CDCTaskPlus.GeneralTab, new CDCPlusView(), null);
			(base.Controls["tableLayoutHost"].Controls["tvHost"] as TreeView).SelectedNode = m;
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
