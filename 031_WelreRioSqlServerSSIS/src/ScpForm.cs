using System;
using System.Windows.Forms;
using WelreRio.SqlServer.SSIS;
using Microsoft.DataTransformationServices.Controls;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Represents the UI form for a control.
    /// </summary>
    sealed class ScpForm : BaseTaskUI
    {
        /// <summary>
        /// Creates a new instance of ScpForm
        /// </summary>
        /// <param name="taskHost">The parent task.</param>
        /// <param name="connections">A collection of design time connections</param>
        internal ScpForm(TaskHost taskHost, object connections)
            : base(Res.Scp.Title, Res.Scp.TaskIcon, Res.Scp.Description, taskHost, connections)
        {
            // A host that is null or holds a different task type is rejected here, before any view
            // is added.
            if (taskHost == null || !(taskHost.InnerObject is ScpTask))
            {
                throw new ArgumentNullException("taskHost", Res.Scp.CantInitializeNonTask);
            }

            if (connections == null)
            {
                throw new ArgumentNullException("connections");
            }

            // All nodes are created with the DTSTaskUIHost being passed into the view's constructor for initialization.  
            TreeNode myView = DTSTaskUIHost.AddView(Res.Scp.GeneralTab, new ScpView(), null);
            (((Controls["splitContainer"].Controls["ssisUITreeView"]) as TreeView)).SelectedNode = myView;
        }

        /// <summary>
        /// Accepts the new values in the property grids and saves them to the package.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override void OnOK(System.Object sender, EventArgs e)
        {
            // Calling this will commit changes in the views, then close the form when done.
            base.OnOK(sender, e);
        }

        /// <summary>
        /// Rejects the new values in the property grids.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override void OnCancel(System.Object sender, EventArgs e)
        {
            // Cancel only closes the form. It does not call OnCommit, so edits stay in the view
            // node and never reach the task.
            Close();
        }

        /// <summary>
        /// This override does nothing, so closing the form skips the base closing logic.
        /// </summary>
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
            // No need to perform anything.
        }
    }
}
