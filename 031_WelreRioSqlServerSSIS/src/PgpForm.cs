/*
 * Task editor window for the PGP task, built from a task host and a connection object, with one
 * general view selected when it opens.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using Microsoft.SqlServer.Dts.Runtime;
using WelreRio.SqlServer.SSIS;
using Microsoft.DataTransformationServices.Controls;

namespace WelreRio.SqlServer.SSIS
{
	internal sealed class PgpForm : BaseTaskUI
	{
		internal PgpForm(TaskHost t, object o)
			: base(Res.Pgp.Title, Res.Pgp.TaskIcon, Res.Pgp.Description, t, o)
		{
			// A wrong task type also throws ArgumentNullException.
			if (t == null || !(t.InnerObject is PgpTask))
				throw new ArgumentNullException("taskHost", Res.Pgp.CantInitializeNonTask);
			if (o == null)
				throw new ArgumentNullException("connections");

			TreeNode view = this.DTSTaskUIHost.AddView(Res.Pgp.GeneralTab, new PgpView(), null);
			(this.Controls["headerGroupBox"].Controls["headerSplit"] as TreeView).SelectedNode = view;
		}

		protected override void OnOK(object sender, EventArgs e)
		{
			base.OnOK(sender, e);
		}
		/// <summary>
		/// Cancel closes the window directly.
		/// </summary>
		protected override void OnCancel(object sender, EventArgs e)
		{
			this.Close();
		}
		/// <summary>
		/// Left empty, so the base closing logic does not run.
		/// </summary>
		protected override void OnClosing(CancelEventArgs e)
		{
		}
	}
}
