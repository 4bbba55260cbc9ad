/*
 * Builds the editor dialog for a task host whose inner object is an AppSettingsTask. The base
 * dialog gets the title, icon and description, one AppSettingsView is added as the general tab,
 * and that tab is selected so the dialog opens on it.
 */
using Microsoft.SqlServer.Dts.Runtime.Design;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Design;
using System;
using System.ComponentModel;
using System.Windows.Forms;
using System.Drawing.Design;
using Microsoft.DataTransformationServices.Controls;
using System.Xml.Serialization;


using Result = Microsoft.DataTransformationServices.Controls.ConnectionManagerUISelectionResult;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;

namespace WelreRio.SqlServer.SSIS
{
	public partial class AppSettingsForm : BaseTaskUI
	{
		public AppSettingsForm(TaskHost taskHost, object connections)
            : base(Res.AppSettings.Title,
                Res.AppSettings.TaskIcon,
                Res.AppSettings.Description,
                taskHost,
                connections)
		{
			// A missing host and a host wrapping another task type both raise
			// ArgumentNullException.
			if (taskHost == null || !(taskHost.InnerObject is AppSettingsTask))
				throw new ArgumentNullException("taskHost", Res.AppSettings.CantInitializeNonTask);

			if (connections == null)
				throw new ArgumentNullException("connections");

            TreeNode generalTab = DTSTaskUIHost.AddView(
                Res.AppSettings.GeneralTab,
                new AppSettingsView(),
                null);

            (DTSTaskUIHost.Controls[7].Controls[0] as TreeView).SelectedNode = generalTab;

		}

		protected override void OnOK(object sender, EventArgs e)
		{
			base.OnOK(sender, e);
		}
	}
}
