/*
 * An editor form for a FileTransferTask host. After the base form is built, it rejects a null
 * host, a host wrapping another kind of task and a null connections object. It then adds one
 * General view and selects that view in the base form's tree. Cancel closes the form directly, and
 * closing skips the base class handling.
 */
namespace WelreRio.SqlServer.SSIS
{
    using System;
    using System.ComponentModel;
    using System.Windows.Forms;

    using Microsoft.DataTransformationServices.Controls;
    using Microsoft.SqlServer.Dts.Design;
    using Microsoft.SqlServer.Dts.Runtime;

    internal sealed class FileTransferForm : BaseTaskUI
    {
        internal FileTransferForm(TaskHost taskHost, object connections)
            : base(Res.FileTransfer.Title, Res.FileTransfer.TaskIcon, Res.FileTransfer.Description, taskHost, connections)
        {
            // A host that wraps another task type is also reported as ArgumentNullException.
            if (taskHost == null || !(taskHost.InnerObject is FileTransferTask))
                throw new ArgumentNullException("taskHost", Res.FileTransfer.CantInitializeNonTask);

            if (connections == null)
                throw new ArgumentNullException("connections");

            // Add the pages.
            TreeNode generalNode = DTSTaskUIHost.AddView(Res.FileTransfer.GeneralTab, new FileTransferView(), null);

            // Select the first node.
            Control baseForm = Controls["TableLayoutPanel"];
            // The tree is found by control names inside the base form, so these lookups depend on
            // the base form using the names "TableLayoutPanel" and "treeView".
            TreeView tree = baseForm.Controls["treeView"] as TreeView;
            tree.SelectedNode = generalNode;
        }

        protected override void OnOK(object sender, EventArgs e)
        {
            base.OnOK(sender, e);
        }

        protected override void OnCancel(object sender, EventArgs e)
        {
            // Cancel calls Close directly instead of going through the base cancel handling.
            this.Close();
        }

        /// <summary>
        /// Because base.OnClosing is not called, the form's Closing event is not raised.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            // DO NOT use base class.
        }
    }
}
