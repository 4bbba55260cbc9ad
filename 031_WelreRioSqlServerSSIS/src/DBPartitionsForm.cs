/*
 * Task editor form for the DBPartitions task. The constructor copies the host's name and
 * description and the task's connection and database into a general view's config, and hands that
 * same config to a partition view. OnOK writes the config back to the host and task only when the
 * dialog result is OK.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using Microsoft.DataTransformationServices.Controls;
using Microsoft.DataWarehouse.Controls;
using WelreRio.SqlServer.SSIS;

namespace WelreRio.SqlServer.SSIS
{
	sealed class DBPartitionsForm : BaseTaskUI
	{
		/// <summary>
		/// Kept so that OnOK can find the general view again.
		/// </summary>
		TreeNode generalPageTreeNode;

		internal DBPartitionsForm(TaskHost taskHost, object connections) : 
			base(Res.DBPartitions.Title, Res.DBPartitions.TaskIcon, Res.DBPartitions.Description, taskHost, connections)
		{
			// A null host and a host that doesn't wrap a DBPartitions task are both rejected with
			// the same exception type.
			if (taskHost == null || !(taskHost.InnerObject is DBPartitions))
				throw new System.ArgumentNullException(IM.S.A.a<I>("65693876062702550010511151201376974111931086679087U1"), Res.DBPartitions.CantInitializeNonTask);

			if (connections == null)
				throw new System.ArgumentNullException(IM.S.A.a<I>("65693876062702550010511151201376974111931086679087U1"));

			GeneralView generalView = new GeneralView();
			TaskHost host = (TaskHost)TaskHost;
			generalView.Config.Name = host.Name;
			generalView.Config.Description = host.Description;
			DBPartitions t = (DBPartitions)host.InnerObject;
			generalView.Config.Connection = t.Connection;
			generalView.Config.Database = t.Database;

			generalPageTreeNode = DTSTaskUIHost.AddView(Res.DBPartitions.GeneralTab, generalView, null);

			PartitionView wpView = new PartitionView();
			// The partition view shares the general view's config object, so it sees the
			// connection and database chosen there.
			wpView.GeneralConfig = generalView.Config;
			DTSTaskUIHost.AddView(Res.DBPartitions.PartitionTab, wpView, null);
		}

		
		// overrides

		protected override void OnOK(object sender, EventArgs e)
		{
			base.OnOK(sender, e);

			// Values are copied back only on an OK result. The name is trimmed when it is not
			// null, and any error is shown rather than thrown.
			if (DialogResult == DialogResult.OK)
			{
				TaskHost host = ((TaskHost)TaskHost);
				GeneralView generalView = ((GeneralView)DTSTaskUIHost.GetView(generalPageTreeNode));

				try
				{
					host.Name = generalView.Config.Name;
					if (host.Name != null) host.Name = host.Name.Trim();
					host.Description = generalView.Config.Description;

					DBPartitions t = (DBPartitions)host.InnerObject;
					t.Connection = generalView.Config.Connection;
					t.Database =  generalView.Config.Database;
				}
				catch (Exception ex)
				{
					UtilsUI.ShowException(ex);
				}
			}
		}

		// OnCancel - Called when the user clicks Cancel to close the form.
		protected override void OnCancel(object sender, System.EventArgs e)
		{
			// Closes the form without writing any values back to the task.
			Close();
		}

		// OnClosing - Called when the form is closing.
		protected override void OnClosing(CancelEventArgs e)
		{
		}
	}
}
