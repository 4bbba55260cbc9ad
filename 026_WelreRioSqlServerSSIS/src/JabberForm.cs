/*
 * Task editor dialog for a JabberTask: the base class builds the window from its title, icon and
 * description, and the constructor adds a single general view.
 */
namespace WelreRio.SqlServer.SSIS
{
	using System;
	using System.ComponentModel;
	using Microsoft.SqlServer.Dts.Runtime;

	internal class JabberForm : BaseTaskUI
	{
		public JabberForm(TaskHost task, object connections) : base(
			Res.Jabber.Title,
			Res.Jabber.TaskIcon, 
			Res.Jabber.Description, 
			task, 
			connections)
		{
			// A missing task, or one wrapping another task type, throws ArgumentNullException, as
			// do null connections.
			if (task == null || !(task.InnerObject is JabberTask))
			{
        		throw new ArgumentNullException("task", Res.Jabber.CantInitializeNonTask);
			}
			if (connections == null)
			{
				throw new ArgumentNullException("connections");
			}

			base.DTSTaskUIHost.AddView(Res.Jabber.GeneralTab, new JabberView(), null);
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
