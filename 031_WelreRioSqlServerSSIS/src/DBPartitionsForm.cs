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
		TreeNode generalPageTreeNode;

		internal DBPartitionsForm(TaskHost taskHost, object connections) : 
			base(Res.DBPartitions.Title, Res.DBPartitions.TaskIcon, Res.DBPartitions.Description, taskHost, connections)
		{
			// Only a task host wrapping a DBPartitions task is accepted; anything else stops
			// construction.
			if (taskHost == null || !(taskHost.InnerObject is DBPartitions))
				throw new System.ArgumentNullException(IM.S.A.a<I>("65693876062702550010511151201376974111931086679087U1"), Res.DBPartitions.CantInitializeNonTask);

			if (connections == null)
				throw new System.ArgumentNullException(IM.S.A.a<I>("65693876062702550010511151201376974111931086679087U1"));

			GeneralView view1 = new GeneralView();
			TaskHost host = (TaskHost)TaskHost;
			// The general view starts from the current task settings, so editing begins from saved
			// values.
			view1.Config.Name = host.Name;
			view1.Config.Description = host.Description;
			DBPartitions t = (DBPartitions)host.InnerObject;
			view1.Config.Connection = t.Connection;
			view1.Config.Database = t.Database;

			// The general node is kept so OnOK can find this view again and read its settings.
			generalPageTreeNode = DTSTaskUIHost.AddView(Res.DBPartitions.GeneralTab, view1, null);

			PartitionView wpView = new PartitionView();
			// The partition view shares the general settings object, so it sees connection and
			// database changes.
			wpView.GeneralConfig = view1.Config;
			DTSTaskUIHost.AddView(Res.DBPartitions.PartitionTab, wpView, null);
		}

		
		// overrides

		protected override void OnOK(object sender, EventArgs e)
		{
			base.OnOK(sender, e);

			// Settings are written back only when the base OK handler left the result at OK.
			if (DialogResult == DialogResult.OK)
			{
				TaskHost host = ((TaskHost)TaskHost);
				GeneralView view1 = ((GeneralView)DTSTaskUIHost.GetView(generalPageTreeNode));

				try
				{
					host.Name = view1.Config.Name;
					// The trimmed name is stored; a null name stays null.
					if (host.Name != null) host.Name = host.Name.Trim();
					host.Description = view1.Config.Description;

					DBPartitions t = (DBPartitions)host.InnerObject;
					t.Connection = view1.Config.Connection;
					t.Database =  view1.Config.Database;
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
			// Cancel just closes the form, leaving the task unchanged.
			Close();
		}

		// OnClosing - Called when the form is closing.
		protected override void OnClosing(CancelEventArgs e)
		{
		}
	}
}
