/*
 * Builds the task editor window, which hosts one General tab backed by PgpView. The constructor
 * accepts only a TaskHost wrapping a PgpTask and a non-null connections object. OK defers to the
 * base handler, and Cancel just closes the form.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.SqlServer.Dts.Runtime;

namespace WelreRio.SqlServer.SSIS
{
    class PgpForm : BaseTaskUI
    {
        internal PgpForm(TaskHost task, object connections) : base(Res.Pgp.Title, Res.Pgp.TaskIcon, Res.Pgp.Description, task, connections)
        {
            if (task == null || !(task.InnerObject is PgpTask))
            {
                throw new ArgumentNullException(nameof(task), Res.Pgp.CantInitializeNonTask);
            }

            if (connections == null)
            {
                throw new ArgumentNullException(nameof(connections));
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

        /// <summary>
        /// The body is empty and base.OnClosing is not called, so the base closing handling is
        /// skipped.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {

        }
    }
}
