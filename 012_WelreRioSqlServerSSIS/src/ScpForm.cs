/*
 * Builds the editor dialog for an SCP task. It first checks that the host wraps a ScpTask and that
 * connections were supplied, then registers a single ScpView page under the general tab; OK defers
 * to the base dialog and Cancel just closes it.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.DataTransformationServices.Controls;

namespace WelreRio.SqlServer.SSIS
{
    internal class ScpForm : BaseTaskUI
    {
        internal ScpForm(TaskHost task, Object connections) : base(Res.Scp.Title, Res.Scp.TaskIcon, Res.Scp.Description, task, connections)
        {
            // The task check fails both for a null host and for a host whose inner object is not a
            // ScpTask, and either case throws ArgumentNullException.
            if ((task == null) || (!(task.InnerObject is ScpTask)))
            {
                throw new ArgumentNullException("task", Res.Scp.CantInitializeNonTask);
            }

            if (connections == null)
            {
                throw new ArgumentNullException("connections");
            }

            this.DTSTaskUIHost.AddView(Res.Scp.GeneralTab, new ScpView(), null);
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
        /// This override has an empty body and does not call the base, so the base class's closing
        /// handling is not run.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {}
    }
}
