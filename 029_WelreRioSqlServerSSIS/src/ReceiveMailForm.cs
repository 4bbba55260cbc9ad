/*
 * Builds the settings dialog for the mail-receiving task. The constructor checks that the TaskHost
 * wraps a ReceiveMailTask and that connections is not null. It then adds one general view and
 * selects that view's node in the base form's tree. Cancel closes the form directly.
 */
using System;
using System.Windows.Forms;
using WelreRio.SSISPlus;

using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;

namespace WelreRio.SqlServer.SSIS
{
    internal sealed class ReceiveMailForm : BaseTaskUI
    {
        internal ReceiveMailForm(TaskHost taskHost, object connections)
            : base(Res.ReceiveMail.Title, Res.ReceiveMail.TaskIcon, Res.ReceiveMail.Description, taskHost, connections)
        {
            // A null host and a host that wraps any other task type both raise
            // ArgumentNullException.
            if (taskHost == null || !(taskHost.InnerObject is ReceiveMailTask))
            {
                throw new ArgumentNullException("taskHost", Res.ReceiveMail.CantInitializeNonTask);
            }
            if (connections == null)
            {
                throw new ArgumentNullException("connections");
            }

            // Add general tab
            var generalTab = new ReceiveMailView();
            var node = DTSTaskUIHost.AddView(Res.ReceiveMail.GeneralTab, generalTab, null);
            // The tree is found through the base form's control names containerPanel and
            // leftPanel, and the new node is selected in it.
            var treeView = Controls["containerPanel"].Controls["leftPanel"] as TreeView;
            treeView.SelectedNode = node;
        }

        protected override void OnOK(object sender, EventArgs e)
        {
            base.OnOK(sender, e);
        }

        /// <summary>
        /// Perform tasks when the Cancel button is clicked.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        protected override void OnCancel(object sender, EventArgs e)
        {
            // Closes the form without calling base.OnCancel.
            Close();
        }

        /// <summary>
        /// Nothing runs here, so the base OnClosing is not called.
        /// </summary>
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
        }
    }
}
