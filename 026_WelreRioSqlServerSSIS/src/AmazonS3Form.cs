/*
 * Builds the settings dialog for an AmazonS3Task on top of BaseTaskUI. The base receives the
 * title, icon and description, and this form adds a single AmazonS3View page under the general
 * tab. OK defers to the base. Cancel only closes the form.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.DataTransformationServices.Controls;
using Microsoft.SqlServer.Dts.Runtime;

namespace WelreRio.SqlServer.SSIS
{
	internal class AmazonS3Form : WelreRio.SqlServer.SSIS.BaseTaskUI
	{
		public AmazonS3Form (TaskHost task, object connections) : 
            base (WelreRio.SqlServer.SSIS.Res.AmazonS3.Title, WelreRio.SqlServer.SSIS.Res.AmazonS3.TaskIcon, WelreRio.SqlServer.SSIS.Res.AmazonS3.Description, task, connections)
		{
			// Task
			if (task == null || !(task.InnerObject is AmazonS3Task))
				throw new ArgumentNullException("task", WelreRio.SqlServer.SSIS.Res.AmazonS3.CantInitializeNonTask);

			// Check if connections have been supplied
			if (connections == null)
				throw new ArgumentNullException("connections");
            
            base.DTSTaskUIHost.AddView(WelreRio.SqlServer.SSIS.Res.AmazonS3.GeneralTab, new AmazonS3View(), null);
        }

		protected override void OnOK(object sender, EventArgs e)
		{
			// Apply Parent Changes
			base.OnOK (sender, e);
		}

		protected override void OnCancel(object sender, EventArgs e)
		{
			// Closes directly without calling base.OnCancel.
			base.Close ();
		}

		/// <summary>
		/// The body is empty, so base.OnClosing is not called from here.
		/// </summary>
		protected override void OnClosing(CancelEventArgs e)
		{
		}
	}
}
