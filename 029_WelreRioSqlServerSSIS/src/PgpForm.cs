/*
 * Editor dialog for a task host whose inner object is a PgpTask. The constructor rejects any other
 * host or null connections, adds a single General view and selects it in the tree. Cancel just
 * closes the dialog. The closing override has an empty body, so the base closing logic does not
 * run.
 */
using System;
using System.ComponentModel;
using Microsoft.SqlServer.Dts.Design;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;
using System.Windows.Forms;

namespace WelreRio.SqlServer.SSIS
{
    internal sealed class PgpForm : BaseTaskUI
    {
        internal PgpForm(TaskHost taskHost, object connections) :
            base(Res.Pgp.Title, Res.Pgp.TaskIcon, Res.Pgp.Description, taskHost, connections)
        {
            if (taskHost == null || !(taskHost.InnerObject is PgpTask))
            {
                throw new ArgumentNullException("taskHost", Res.Pgp.CantInitializeNonTask);
            }
            if (connections == null)
            {
                throw new ArgumentNullException("connections");
            }

            // Add view
            TreeNode viewNode = DTSTaskUIHost.AddView(Res.Pgp.GeneralTab, new PgpView(), null);

            // Select it
            (Controls["splitMain"].Controls["tvMain"] as TreeView).SelectedNode = viewNode;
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
