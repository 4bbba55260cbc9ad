/*
 * Task editor dialog for ReceiveMailTask: the constructor checks its arguments and registers a
 * single general view, OK defers to the base dialog and Cancel just closes it.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using Microsoft.DataTransformationServices.Controls;

namespace WelreRio.SqlServer.SSIS
{
	internal class ReceiveMailForm : BaseTaskUI
	{
		#region Construction / Destruction

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="task">Task associated with this form.</param>
		/// <param name="connections">Connections collection.</param>
		internal ReceiveMailForm(Microsoft.SqlServer.Dts.Runtime.TaskHost task, object connections)
			: base(Res.ReceiveMail.Title, Res.ReceiveMail.TaskIcon, Res.ReceiveMail.Description, task, connections)
		{
			// Rejects a null host and a host that wraps any task other than ReceiveMailTask, both
			// with ArgumentNullException.
			if (task == null || !(task.InnerObject is ReceiveMailTask))
				throw new ArgumentNullException("task", Res.ReceiveMail.CantInitializeNonTask);

			if (connections == null)
				throw new ArgumentNullException("connections");

			// The general tab holds the only view; the third argument is null.
			base.DTSTaskUIHost.AddView(
				Res.ReceiveMail.GeneralTab, 
				new ReceiveMailView(), 
				null);
		}

		protected override void OnOK (
			object sender,
			EventArgs e)
		{
			base.OnOK (sender, e);
		}

		protected override void OnCancel(
			object sender,
			EventArgs e)
		{
			// Closes without calling the base OnCancel.
			Close();
		}

		/// <summary>
		/// The empty override does no closing work, and the base OnClosing is not called.
		/// </summary>
		protected override void OnClosing(
			CancelEventArgs e)
		{
		}

		#endregion
	}
}
