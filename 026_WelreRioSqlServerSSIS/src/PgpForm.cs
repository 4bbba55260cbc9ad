/*
 * Editor window for a PgpTask with a single PgpView page under the general tab. The constructor
 * rejects a missing or non-PgpTask host, and also null connections. Cancel closes the form
 * directly. The empty OnClosing override never calls the base, so the base closing logic is
 * skipped.
 */
using System;
using System.Windows.Forms;
using Microsoft.SqlServer.Dts.Runtime.Design;
using Microsoft.SqlServer.Dts.Runtime;

namespace WelreRio.SqlServer.SSIS
{
    class PgpForm: BaseTaskUI
    {
        internal PgpForm(TaskHost task, object connections)
            : base(Res.Pgp.Title, Res.Pgp.TaskIcon, Res.Pgp.Description, task, connections)
        {
            if (task == null || !(task.InnerObject is PgpTask))
            {
                throw new ArgumentNullException("task", Res.Pgp.CantInitializeNonTask);
            }

            if (connections == null)
            {
                throw new ArgumentNullException("connections");
            }

            DTSTaskUIHost.AddView(Res.Pgp.GeneralTab, new PgpView(), null);
        }

        protected override void OnOK(object sender, EventArgs e)
        {
            base.OnOK(sender, e);
        }

        protected override void OnCancel(object sender, EventArgs e)
        {
            Close();
        }

        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
        }
    }
}
