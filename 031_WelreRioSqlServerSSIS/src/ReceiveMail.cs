/*
 * Provides the design-time editor for a ReceiveMailTask. ReceiveMailTaskUI needs Initialize to be
 * called first: Initialize checks the task host and fetches IDtsConnectionService. GetView then
 * builds a ReceiveMailForm from both of them. The form adds a single General view and selects it
 * in the base class's tree. Delete and New do nothing.
 */
using System;
using System.Windows.Forms;
using Microsoft.SqlServer.Dts.Design;
using System.ComponentModel;
using Microsoft.DataTransformationServices.Controls;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;

namespace WelreRio.SqlServer.SSIS
{
    #region ReceiveMailForm class
    sealed internal class ReceiveMailForm : BaseTaskUI
    {
        #region Initialization
        internal ReceiveMailForm(TaskHost th, object connections)
            : base(
                Res.ReceiveMail.Title, 
                Res.ReceiveMail.TaskIcon, 
                Res.ReceiveMail.Description, 
                th,
                connections)
        {
            // Rejects a missing host, or a host that wraps a different task type, with the same
            // exception type.
            if (th == null || !(th.InnerObject is ReceiveMailTask))
                throw new System.ArgumentNullException("taskHost", Res.ReceiveMail.CantInitializeNonTask);

            if (connections == null)
                throw new ArgumentNullException("connections");

            // Add the tabs
            TreeNode general = base.DTSTaskUIHost.AddView(Res.ReceiveMail.GeneralTab, new ReceiveMailView(), null);
            // Finds the tree view by the control names "DTSBaseTaskUI" and "TreeViewEx"; if either
            // is absent, the as-cast yields null and the next line throws.
            TreeView treeView = base.Controls["DTSBaseTaskUI"].Controls["TreeViewEx"] as TreeView;
            treeView.SelectedNode = general;
        }
        #endregion

        #region Event handling
        protected override void OnOK(object sender, EventArgs e)
        {
            base.OnOK(sender, e);
        }
        /// <summary>
        /// Cancel closes the form directly instead of calling the base cancel handler.
        /// </summary>
        protected override void OnCancel(object sender, System.EventArgs e)
        {
            base.Close();
        }

        /// <summary>
        /// The empty body means the base class's closing handling never runs.
        /// </summary>
        protected override void OnClosing(System.ComponentModel.CancelEventArgs e)
        {
        }

        #endregion
    }
    #endregion

    #region ReceiveMailTaskUI class
    /// <summary>
    /// Provides editing UI for the Task
    /// </summary>
    [System.ComponentModel.EditorBrowsable(EditorBrowsableState.Never)]
    public class ReceiveMailTaskUI : IDtsTaskUI
    {
        /// <summary>
        /// Stays null until Initialize succeeds; GetView throws while it is null.
        /// </summary>
        private TaskHost taskHost = null;
        private IDtsConnectionService svcConnections;

        public ReceiveMailTaskUI()
        {
        }

        #region ReceiveMailForm management
        public void Delete(System.Windows.Forms.IWin32Window parentWindow)
        {
        }
        public System.Windows.Forms.ContainerControl GetView()
        {
            if (taskHost == null)
                throw new System.Exception(Res.ReceiveMail.TaskNotInitialized);

            return new ReceiveMailForm(taskHost, svcConnections);
        }
        public void Initialize(Microsoft.SqlServer.Dts.Runtime.TaskHost taskHost, System.IServiceProvider serviceProvider)
        {
            if (taskHost == null)
                throw new ArgumentNullException("taskHost", Res.Common.CantInitializeToNull);

            if (!(taskHost.InnerObject is ReceiveMailTask))
                throw new ArgumentException(Res.ReceiveMail.MustInitializeToTask, "taskHost");

            if (serviceProvider == null)
                throw new System.ApplicationException(Res.Common.ServiceProviderRequired);

            // The as-cast yields null when the service is missing or of another type, and both
            // cases raise the error below.
            svcConnections = serviceProvider.GetService(typeof(IDtsConnectionService)) as IDtsConnectionService;
            if (svcConnections == null)
                throw new System.ApplicationException(String.Format(Res.Common.CantAccess, "IDtsConnectionService"));

            // Assigned only after every check passes, so a failed first Initialize leaves GetView
            // unusable.
            this.taskHost = taskHost;
        }
        public void New(System.Windows.Forms.IWin32Window parentWindow)
        {
        }
        #endregion
    }
    #endregion
}
