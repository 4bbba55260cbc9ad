/*
 * Builds the design-time dialog for a file transfer task. The constructor requires a host wrapping
 * a FileTransferTask and a non-null connections object, then registers a single general-tab view
 * with the base dialog host. OK defers to the base handler, Cancel only closes, and closing adds
 * nothing.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;

using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Design;
using Microsoft.DataTransformationServices.Controls;

using WelreRio.SqlServer.SSIS.Res;

namespace WelreRio.SqlServer.SSIS
{
    class FileTransferForm : BaseTaskUI
    {
        internal FileTransferForm(TaskHost task, object connections) : base(FileTransfer.Title, FileTransfer.TaskIcon, FileTransfer.Description, task, connections)
        {
            // A null task and a host wrapping another task type both raise ArgumentNullException
            // here.
            if (task == null || !(task.InnerObject is FileTransferTask))
                throw new ArgumentNullException("task", FileTransfer.CantInitializeNonTask);

            if (connections == null)
                throw new ArgumentNullException("connections");

            DTSTaskUIHost.AddView(FileTransfer.GeneralTab, new FileTransferView(), null);
        }

        protected override void OnOK(object sender, EventArgs e)
        {
            base.OnOK(sender, e);
        }

        protected override void OnCancel(object sender, EventArgs e)
        {
            Close();
        }

        protected override void OnClosing(CancelEventArgs e)
        {
        }
    }
}
