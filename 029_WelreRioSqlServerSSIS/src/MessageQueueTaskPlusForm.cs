using System;
using System.Windows.Forms;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.DataTransformationServices.Controls;


namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Form class that merges the TaskUIView into the form
    /// that services the SSIS' custom user-interface.
    /// </summary>
    internal sealed class MessageQueueTaskPlusForm : BaseTaskUI
    {
        /// <summary>
        /// Form's constructor that merges the default
        /// TaskUIView into the managed form
        /// </summary>
        /// <param name="taskHost">
        /// Reference to the task's TaskHost
        /// </param>
        /// <param name="serviceProvider">
        /// ServiceProvider into designer services
        /// </param>
        internal MessageQueueTaskPlusForm(TaskHost taskHost, object serviceProvider)
            : base(WelreRio.SqlServer.SSIS.Res.MessageQueue.Title,
                      WelreRio.SqlServer.SSIS.Res.MessageQueue.TaskIcon,
                      Res.MessageQueue.Description,
                      taskHost,
                      serviceProvider)
        {
            // validate our arguments
            if ((taskHost == null) || !(taskHost.InnerObject is MessageQueueTaskPlus))
            {
                // The same exception type covers both a null host and a host wrapping some other
                // task, so the message comes from the resource rather than the parameter name
                // alone.
                throw new ArgumentNullException("taskHost", Res.MessageQueue.CantInitializeNonTask);
            }
            else if (serviceProvider == null)
            {
                // Checked after the base constructor has already received the provider, so a null
                // here surfaces only once the base has run.
                throw new ArgumentNullException("serviceProvider");
            }
            else
            {
                // add the task UI to the form
                TreeNode generalTabNode = DTSTaskUIHost.AddView(WelreRio.SqlServer.SSIS.Res.MessageQueue.GeneralTab,
                    new MessageQueuePlusView(), null);
                // select the first tab
                (Controls["splitContainer"].Controls["leftTreeView"] as TreeView).SelectedNode = generalTabNode;
            }
        }

        /// <summary>
        /// Called when the user decides to cancel any of their pending changes since the
        /// last save.
        /// </summary>
        /// <param name="sender">
        /// Reference to the object that generated the event
        /// </param>
        /// <param name="e">
        /// Event arguments
        /// </param>
        protected override void OnCancel(object sender, EventArgs e)
        {
            // tell the designer to not save any changes
            this.Close();
        }

        /// <summary>
        /// Suppresses the default closing handling of the base form.
        /// </summary>
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
        }
    }
}
