using System;
using System.Windows.Forms;
using System.ComponentModel;

using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;
using System.Resources;
using Microsoft.DataTransformationServices.Controls;
using System.Diagnostics.CodeAnalysis;

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// Task UI form for the Excel Task
	/// </summary>
	internal sealed class ExcelForm :
		BaseTaskUI
	{
		/// <summary>
		/// Initializes a new instance of the ExcelForm class.
		/// </summary>
		/// <param name="taskHost">Task host instance.</param>
		/// <param name="serviceProvider">Service provider instance.</param>
		internal ExcelForm
			(TaskHost taskHost,
			object serviceProvider)
			: base
				  (Res.Excel.Title, Res.Excel.TaskIcon, Res.Excel.Description, taskHost, serviceProvider)
		{
			// A host holding any other task type is rejected as well; the views below expect an
			// ExcelTask.
			if (taskHost == null || !(taskHost.InnerObject is ExcelTask))
			{
				throw new ArgumentNullException(Constants.vTaskHost, Res.Excel.CantInitializeNonTask);
			}

			if (serviceProvider == null)
			{
				throw new ArgumentNullException(Constants.vServiceProvider);
			}
			// The view is added before its node is selected, because selecting the node is what
			// shows the view.
			TreeNode generalNode = DTSTaskUIHost.AddView(Res.Excel.GeneralTab, new ExcelView(), null);


			((TreeView)Controls[Constants.vGeneral].Controls[Constants.vTreeView]).SelectedNode =
				generalNode;
		}

		/// <summary>
		/// OK button event handler, validates and saves the user input.
		/// </summary>
		/// <param name="sender">Sender of this event.</param>
		/// <param name="e">Standard event arguments.</param>
		protected override void OnOK(object sender, EventArgs e)
		{
			base.OnOK(sender, e);
		}

		/// <summary>
		/// Cancel button event handler, unvalidated user input is
		/// lost after pressing cancel.
		/// </summary>
		/// <param name="sender">Sender of this event.</param>
		/// <param name="e">Standard event arguments.</param>
		/// <exclude/>
		[SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0#",
			Justification = "No need to check")]
		protected override void OnCancel(object sender, EventArgs e)
		{
			// Closes without saving and skips the base cancel handling, so any edits not yet
			// applied are lost.
			base.Close();
		}

		#region OnClosing

		/// <summary>
		/// Empty override: the base closing logic does not run, and e.Cancel is left as it is, so
		/// closing always goes ahead.
		/// </summary>
		protected override void OnClosing(CancelEventArgs e)

		{
		}

		#endregion
	}
}
