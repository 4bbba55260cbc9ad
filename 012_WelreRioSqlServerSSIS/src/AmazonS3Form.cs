/*
 * Task editor form for AmazonS3Task: the constructor passes the resource title, icon and
 * description to BaseTaskUI, rejects a host whose inner object is not an AmazonS3Task or null
 * connections, and adds one general view. Cancel closes the form directly, and the empty OnClosing
 * override runs none of the base closing logic.
 */
namespace WelreRio.SqlServer.SSIS
{
    using Microsoft.DataTransformationServices.Controls;
    using Microsoft.SqlServer.Dts.Runtime;
    using System;
    using System.ComponentModel;

    internal class AmazonS3Form : BaseTaskUI
    {
        public AmazonS3Form(TaskHost task, object connections)
            : base(Res.AmazonS3.Title, Res.AmazonS3.TaskIcon, Res.AmazonS3.Description, task, connections)
        {
            if (task == null || !(task.InnerObject is AmazonS3Task))
            {
                throw new ArgumentNullException("task", Res.AmazonS3.CantInitializeNonTask);
            }
            if (connections == null)
            {
                throw new ArgumentNullException("connections");
            }

            base.DTSTaskUIHost.AddView(Res.AmazonS3.GeneralTab, new AmazonS3View(), null);
        }

        protected override void OnOK(object sender, EventArgs e)
        {
            base.OnOK(sender, e);
        }

        protected override void OnCancel(object sender, EventArgs e)
        {
            base.Close();
        }

        protected override void OnClosing(CancelEventArgs e)
        {
        }
    }
}
