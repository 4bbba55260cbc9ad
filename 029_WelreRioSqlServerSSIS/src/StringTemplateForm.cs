using System;
using System.Windows.Forms;
using System.ComponentModel;

using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Design;

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// Dialog hosting a single general view for a TemplateTask.
	/// </summary>
	sealed internal class StringTemplateForm : BaseTaskUI
	{
		public StringTemplateForm(TaskHost th, object stdServices) : base(Res.Template.Title, Res.Template.TaskIcon, Res.Template.Description, th, stdServices)
		{
			// Verify that the arguments are valid, and throw an exception if not.
			if (th == null || !(th.InnerObject is TemplateTask))
				throw new System.ArgumentNullException("th", Res.Template.CantInitializeNonTask);
			// The base constructor has already received th and stdServices before these checks
			// run.
			if (stdServices == null)
				throw new System.ArgumentNullException("stdServices");

			//
			// This call points the base task wrapper class to the view class that will be used to
			// display the requested information. Using this method, several views can be added to
			// the dialog.
			//
			TreeNode tn = base.DTSTaskUIHost.AddView(Res.Template.GeneralTab, new StringTemplateView(), null);

			((TreeView)base.Controls[0].Controls[0]).SelectedNode = tn;
		}

		protected override void
		OnOK(System.Object sender, System.EventArgs e)
		{
			base.OnOK(sender, e);
		}
		protected override void
		OnCancel(System.Object sender, System.EventArgs e)
		{
			// Cancel closes the dialog without calling the base handler, so nothing is committed.
			base.Close();
		}
		/// <summary>
		/// The override does nothing and does not call the base handler.
		/// </summary>
		protected override
		void OnClosing(System.ComponentModel.CancelEventArgs e)
		{
		}
	}
}
