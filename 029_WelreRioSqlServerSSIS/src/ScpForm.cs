using System;
using System.Windows.Forms;
using System.ComponentModel;

using Microsoft.SqlServer.Dts.Runtime;
using WelreRio.SqlServer.Dts.Design;
using Microsoft.DataTransformationServices.Controls;


namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// TaskForm.
    /// </summary>
    internal sealed class ScpForm : BaseTaskUI
    {
        /// <summary>
        /// TaskForm Constructor.
        /// </summary>
        /// <param name="taskHost">
        /// The task host associated with this task.
        /// </param>
        /// <param name="connections">
        /// Connections available from the HostUI.
        /// </param>
        internal ScpForm(TaskHost taskHost, Object connections)
            : base(Res.Scp.Title, Res.Scp.TaskIcon, Res.Scp.Description, taskHost, connections)
        {
            // A null host and a host wrapping another task type both raise ArgumentNullException
            // here.
            if (taskHost == null || !(taskHost.InnerObject is ScpTask))
                throw new ArgumentNullException("taskHost", Res.Scp.CantInitializeNonTask);

            if (connections == null)
                throw new ArgumentNullException("connections");

            // The general view is the only view added. Selecting its tree node makes it open
            // first.
            TreeNode generalNode = base.DTSTaskUIHost.AddView(Res.Scp.GeneralTab, new ScpView(), null);

            (base.Controls["TaskView"].Controls["TaskViewTree"] as TreeView).SelectedNode = generalNode;
        }

        /// <summary>
        /// Event that occours when user presses OK button.
        /// </summary>
        protected override void OnOK(object sender, EventArgs e)
        {
            base.OnOK(sender, e);
        }

        /// <summary>
        /// Event that occours when user presses Cancel button.
        /// </summary>
        protected override void OnCancel(object sender, EventArgs e)
        {
            // Cancel closes the form without calling the base cancel handler, so OnCommit is not
            // reached and the task stays unchanged.
            base.Close();
        }

        /// <summary>
        /// Event that occours when user presses Close button.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
        }
    }
}
