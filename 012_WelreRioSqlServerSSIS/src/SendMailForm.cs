using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Resources;
using Microsoft.Win32;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.DataTransformationServices.Controls;

using RunTime = Microsoft.SqlServer.Dts.Runtime;

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// Represents the form used by TaskUIs that require configuration.
	/// </summary>
    internal class SendMailForm : BaseTaskUI
    {
		/// <summary>
		/// Initializes a new instance of the <see cref="SendMailForm"/> class.
		/// </summary>
		/// <param name="task">The task.</param>
		/// <param name="connections">The connections.</param>
        internal SendMailForm(Microsoft.SqlServer.Dts.Runtime.TaskHost task, System.Object connections)

            : base(Res.SendMail.Title, Res.SendMail.TaskIcon, Res.SendMail.Description, task, connections)
        {
			// Rejects a missing host and a host wrapping any other task type with the same
			// exception, so the view below always edits a SendMailTask.
			if (task == null || !(task.InnerObject is SendMailTask))
			{
				// name of parameter - no need for localization
				throw new ArgumentNullException("task", Res.SendMail.CantInitializeNonTask);
			}
			// The connections object is only passed on to the base dialog, but a null one is
			// refused here before any view is added.
			if (connections == null)
            {
                throw new ArgumentNullException("connections");
            }
			// The general view is the only tab; it is added after both checks so no view exists
			// for an invalid host.
			this.DTSTaskUIHost.AddView(Res.SendMail.GeneralTab, new SendMailView(), null);
		}

		/// <summary>
		/// Handles the OK event.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		protected override void OnOK(object sender, EventArgs e)
		{
			base.OnOK(sender, e);
		}

		/// <summary>
		/// Handles the Cancel event.  
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="System.EventArgs"/> instance containing the event data.</param>
		protected override void OnCancel(object sender, EventArgs e)
		{
			// Cancel closes the dialog directly instead of calling the base handler.
			this.Close();
		}

		/// <summary>
		/// Handles the closing event.
		/// </summary>
		/// <param name="e"></param>
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {

        }
    }
}
