namespace WelreRio.SqlServer.SSIS
{
	using System;
	using System.Windows.Forms;
	using System.ComponentModel;
	using Microsoft.SqlServer.Dts.Runtime;

	/// <summary>
	/// Task editor dialog for StreamTask with one General view.
	/// </summary>
	internal sealed class StreamForm : BaseTaskUI
	{
		public StreamForm(TaskHost taskHost, object connections) : 
			base(Res.Stream.Title, Res.Stream.TaskIcon, Res.Stream.Description, taskHost, connections)
		{
			// The task must wrap a StreamTask; the check comes before any view is created for it.
			if (taskHost == null || !(taskHost.InnerObject is StreamTask))
				throw new ArgumentNullException("taskHost", Res.Stream.CantInitializeNonTask);

			if (connections == null)
				throw new ArgumentNullException("connections");

			// create view nodes and pass the connections and variables collections to them
			TreeNode tn = this.DTSTaskUIHost.AddView(Res.Stream.GeneralTab, new StreamView(), null);

			// make the first node (General View) the selected node when the form opens
			((TreeView)this.Controls["treeHolderPanel"].Controls["treeView"]).SelectedNode = tn;
		}

		protected override void OnOK(object sender, EventArgs e)
		{
			base.OnOK(sender, e);
		}

		/// <summary>
		/// Cancel only closes the form and skips the base cancel handling.
		/// </summary>
		protected override void OnCancel(object sender, EventArgs e)
		{
			this.Close();
		}

		/// <summary>
		/// Left empty so the base closing logic never runs, whichever way the form is closed.
		/// </summary>
		protected override void OnClosing(CancelEventArgs e)
		{
		}
	}
}
