/*
 * Builds the ZipTask editor dialog. The constructor checks the host and connections, adds one
 * ZipView page under the general tab and selects it. OK defers to the base form and Cancel closes
 * it.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;
using Microsoft.DataTransformationServices.Controls;

namespace WelreRio.SqlServer.SSIS
{
	#region Form
	internal sealed class ZipForm : BaseTaskUI
	{
		#region Ctor
		internal ZipForm(TaskHost taskHost, object connections)
			: base(Properties.Res.Zip.Title, Properties.Res.Zip.TaskIcon, Properties.Res.Zip.Description, taskHost, connections)
		{
			if(taskHost == null || !(taskHost.InnerObject is ZipTask))
				throw new ArgumentNullException("taskHost", Properties.Res.Zip.CantInitializeNonTask);
			//
			if(connections == null)
				throw new ArgumentNullException("connections");

			// The selection tree is found by the control names in the base form's layout. If
			// either name is missing, the next line throws.
			TreeNode generalNode = DTSTaskUIHost.AddView(Properties.Res.Zip.GeneralTab, new ZipView(), null);
			((TreeView) this.Controls["splitContainer"].Controls["tvwSelectionTree"]).SelectedNode = generalNode;
		}
		#endregion
		#region Event handlers
		protected override void OnOK(object sender, EventArgs e)
		{
			base.OnOK(sender, e);
		}

		protected override void OnCancel(object sender, EventArgs e)
		{
			Close();
		}

		/// <summary>
		/// This is left empty so the base class's closing handling is not run.
		/// </summary>
		protected override void OnClosing(CancelEventArgs e)
		{
		}
		#endregion
	}
	#endregion
}
