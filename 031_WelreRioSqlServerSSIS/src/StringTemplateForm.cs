/*
 * Builds the editor dialog for a TemplateTask host, adds a StringTemplateView as its general tab
 * and selects it. Cancel closes the dialog directly, and closing runs no base handler.
 */
using System;
using System.ComponentModel;

namespace WelreRio.SqlServer.SSIS
{
	internal sealed class StringTemplateForm : BaseTaskUI
	{
		public StringTemplateForm(Microsoft.SqlServer.Dts.Runtime.TaskHost taskHost, object connections)
			: base(Res.Template.Title,
				Res.Template.TaskIcon,
				Res.Template.Description,
				taskHost,
				connections)
		{
			if ( taskHost == null || !(taskHost.InnerObject is TemplateTask) )
				throw new ArgumentNullException("taskHost", Res.Template.CantInitializeNonTask);
			
			if ( connections == null )
				throw new ArgumentNullException("connections");

			System.Windows.Forms.TreeNode generalTab = DTSTaskUIHost.AddView(
				Res.Template.GeneralTab,
				new StringTemplateView(),
				null);

			((this.Controls[10] as System.Windows.Forms.Panel).Controls[0] as System.Windows.Forms.TreeView).SelectedNode = generalTab;
		}

		protected override void OnOK(object sender, EventArgs e)
		{
			base.OnOK(sender, e);
		}
		protected override void OnCancel(object sender, EventArgs e)
		{
			base.Close();
		}
		/// <summary>
		/// Empty override, so the base OnClosing, and the Closing event it raises, does not run
		/// when the dialog closes.
		/// </summary>
		protected override void OnClosing(CancelEventArgs e)
		{
		}
	}
}
