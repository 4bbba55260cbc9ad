/*
 * A task editor window that shows one general tab for a ParallelLoopTask. It rejects a null host,
 * a host holding another task, or null connections. Cancel closes the window directly.
 */
using System;
using System.ComponentModel;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;

namespace WelreRio.SqlServer.SSIS
{
	internal sealed class ParallelLoopForm : BaseTaskUI
	{
		#region Initialize

		internal ParallelLoopForm(TaskHost taskHost, object connections)
			: base(Res.ParallelLoop.Title, Res.ParallelLoop.TaskIcon, Res.ParallelLoop.Description, taskHost, connections)
		{
			if (taskHost == null || !(taskHost.InnerObject is ParallelLoopTask))
				throw new ArgumentNullException("taskHost", Res.ParallelLoop.CantInitializeNonTask);
			if (connections == null)
				throw new ArgumentNullException("connections");

			// Selecting the returned node in the base form's tree view shows this tab when the
			// editor opens.
			var generalView = DTSTaskUIHost.AddView(Res.ParallelLoop.GeneralTab, new ParallelLoopView(), null);

			((System.Windows.Forms.TreeView)Controls["treeViewPanel"].Controls["m_TreeView"]).SelectedNode = generalView;
		}

		#endregion Initialize

		#region Event Handlers

		protected override void OnOK(object sender, EventArgs e)
		{
			base.OnOK(sender, e);
		}

		/// <summary>
		/// Closes without calling base.OnCancel.
		/// </summary>
		protected override void OnCancel(object sender, EventArgs e)
		{
			base.Close();
		}

		/// <summary>
		/// The empty body means base.OnClosing is not run.
		/// </summary>
		protected override void OnClosing(CancelEventArgs e)
		{
		}

		#endregion Event Handlers
	}
}
