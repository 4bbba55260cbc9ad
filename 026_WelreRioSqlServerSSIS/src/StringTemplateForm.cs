/*
 * Builds the template task's editor window, checking that the host wraps a TemplateTask and adding
 * a single general tab backed by StringTemplateView.
 */
using System;
using System.ComponentModel;
using Microsoft.SqlServer.Dts.Runtime;

namespace WelreRio.SqlServer.SSIS
{
	internal class StringTemplateForm : BaseTaskUI
	{
		public StringTemplateForm(TaskHost task, object connections) :
			base(Res.Template.Title, Res.Template.TaskIcon, Res.Template.Description, task, connections)
		{
			if (task == null || !(task.InnerObject is TemplateTask))
			{
				throw new ArgumentNullException("task", Res.Template.CantInitializeNonTask);
			}

			if (connections == null)
			{
				throw new ArgumentNullException("connections");
			}

			DTSTaskUIHost.AddView(Res.Template.GeneralTab, new StringTemplateView(), null);

			return;
		}

		protected override void OnOK(object sender, EventArgs e)
		{
			base.OnOK(sender, e);
		}

		protected override void OnCancel(object sender, EventArgs e)
		{
			// Closes the window directly instead of running the base cancel handling.
			base.Close();
		}

		/// <summary>
		/// The override is empty and does not call the base implementation, so closing gets no
		/// extra handling here.
		/// </summary>
		protected override void OnClosing(CancelEventArgs e)
		{
		}
	}
}
