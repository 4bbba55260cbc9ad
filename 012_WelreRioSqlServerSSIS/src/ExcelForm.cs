using System;
using System.ComponentModel;
using Microsoft.SqlServer.Dts.Runtime;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// The top level part of the task user interface
    /// </summary>
	internal class ExcelForm : BaseTaskUI
    {
        #region Construction

        /// <summary>
        /// Initializes a new instance of <see cref="ExcelForm"/> class.
        /// </summary>
        /// <param name="task">Task to edit.</param>
        /// <param name="connections">Connections that will be shown.</param>
        internal ExcelForm(TaskHost task, object connections)
            : base(Res.Excel.Title, Res.Excel.TaskIcon, Res.Excel.Description, task, connections)
		{
			// A null task and a host wrapping some other task both throw ArgumentNullException
			// here.
			if (task == null || !(task.InnerObject is ExcelTask))
			{
                // The base constructor has already run with these arguments before this check.
                throw new ArgumentNullException("task", Res.Excel.CantInitializeNonTask);
			}
			if (connections == null)
			{
				throw new ArgumentNullException("connections");
			}

            // add views
            DTSTaskUIHost.AddView(Res.Excel.GeneralTab, new ExcelView(), null);
		}

		#endregion

		#region OnOK

		/// <summary>
		/// Called when the UI is about to be closed with OK.
		/// </summary>
		protected override void OnOK(object sender, EventArgs e)
		{
			// Delegates to the base class, which handles committing and closing.
			base.OnOK(sender, e);
		}

		#endregion

		#region OnCancel

		/// <summary>
		/// Called when the UI is about to be closed with Cancel.
		/// </summary>
		protected override void OnCancel(object sender, EventArgs e)
		{
			// Closes the form directly instead of calling base.OnCancel.
			base.Close();
		}

		#endregion

		#region OnClosing

		/// <summary>
		/// Called when the UI is about to be closed.
		/// </summary>
		protected override void OnClosing(CancelEventArgs e)
		{
			// Nothing for now.
		}
		#endregion
	}
}
