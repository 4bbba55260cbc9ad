using Microsoft.SqlServer.Dts.Runtime;
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// This class encapsulates the user interface of a task.  
    /// </summary>
    sealed class ExcelForm : BaseTaskUI
    {
        #region Internal Constructors

        /// <summary>
        /// Called by the designer to initialize a new instance of the form. 
        /// This is required in order to interact with the task instance.
        /// </summary>
        /// <param name="taskHost">
        /// The Task Host managed object for this task.
        /// </param>
        /// <param name="serviceProvider">
        /// Enables access to the connection objects in the package.
        /// </param>
        internal ExcelForm(TaskHost taskHost, object serviceProvider)
            :
                base(Res.Excel.Title, Res.Excel.TaskIcon, Res.Excel.Description, taskHost, serviceProvider)
        {
            // Rejects a missing host and a host holding any other task type; both throw
            // ArgumentNullException.
            if(taskHost is null || !(taskHost.InnerObject is ExcelTask))
                throw new ArgumentNullException(@"task", Res.Excel.CantInitializeNonTask);

            if (serviceProvider is null)
                throw new ArgumentNullException(@"serviceProvider");

            // The returned node is selected below so the dialog opens on the general view.
            var viewExcel = DTSTaskUIHost.AddView(Res.Excel.GeneralTab, new ExcelView(), null);

            (Controls["pnlForm"].Controls["panel1"] as TreeView).SelectedNode = viewExcel;
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Handles the OK button click.
        /// </summary>
        /// <param name="sender">
        /// Source of the event.
        /// </param>
        /// <param name="e">
        /// Event data.
        /// </param>
        protected override void OnOK(object sender, EventArgs e)
        {
            // Adds nothing beyond the base OK handling.
            base.OnOK(sender, e);
        }

        /// <summary>
        /// Handles the Cancel button click.
        /// </summary>
        /// <param name="sender">
        /// Source of the event.
        /// </param>
        /// <param name="e">
        /// Event data.
        /// </param>
        protected override void OnCancel(object sender, EventArgs e)
        {
            // Closes directly; the empty OnClosing override never sets Cancel, so the close is
            // never blocked.
            this.Close();
        }

        /// <summary>
        /// Handles the Closing event.
        /// </summary>
        /// <param name="e">
        /// Event data.
        /// </param>
        protected override void OnClosing(CancelEventArgs e)
        {
        }

        #endregion
    }
}
