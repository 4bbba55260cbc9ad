/*
 * Provides the design-time editor for the DBPartitions task. The designer calls Initialize on
 * DBPartitionsUI with the task host and a service provider, then calls GetView to build the
 * dialog. Initialize checks that the host wraps a DBPartitions object and gets the connection
 * service; GetView throws if Initialize has not succeeded. DBPartitionsForm copies the host's name
 * and description and the task's Connection and Database into a general view. It adds a partition
 * view that shares that same config object, and on OK it writes the general values back to the
 * host and task.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using Microsoft.SqlServer.Dts.Design;

using DBPartitionsResources = WelreRio.SqlServer.SSIS.Res.DBPartitions;
using Microsoft.SqlServer.Dts.Runtime;

namespace WelreRio.SqlServer.SSIS
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class DBPartitionsUI : Microsoft.SqlServer.Dts.Runtime.Design.IDtsTaskUI
    {
        /// <summary>
        /// Set only by Initialize after every check passes; GetView treats null here as "not
        /// initialized".
        /// </summary>
        private Microsoft.SqlServer.Dts.Runtime.TaskHost m_task;
        /// <summary>
        /// Obtained in Initialize and passed to the form as its connections object.
        /// </summary>
        private Microsoft.SqlServer.Dts.Runtime.Design.IDtsConnectionService m_connectionService;

        public DBPartitionsUI()
        {
        }

        public void Delete(IWin32Window parentWindow)
        {
        }

        public ContainerControl GetView()
        {
            if (m_task == null)
            {
                throw new Exception(DBPartitionsResources.TaskNotInitialized);
            }
            return new DBPartitionsForm(m_task, m_connectionService);
        }
        public void Initialize(TaskHost taskHost, IServiceProvider serviceProvider)
        {
            if (taskHost == null)
            {
                throw new ArgumentNullException("taskHost", Res.Common.CantInitializeToNull);
            }
            // The form later casts InnerObject to DBPartitions, so any other task type is rejected
            // here.
            if (!(taskHost.InnerObject is DBPartitions))
            {
                throw new ArgumentException(DBPartitionsResources.MustInitializeToTask, "taskHost");
            }
            if (serviceProvider == null)
            {
                throw new ApplicationException(Res.Common.ServiceProviderRequired);
            }

            // The "as" cast turns a missing or wrong-typed service into null, which is reported
            // just below.
            m_connectionService = serviceProvider.GetService(typeof(Microsoft.SqlServer.Dts.Runtime.Design.IDtsConnectionService)) as Microsoft.SqlServer.Dts.Runtime.Design.IDtsConnectionService;

            if (m_connectionService == null)
            {
                throw new ApplicationException(string.Format(Res.Common.CantAccess, "IDtsConnectionService"));
            }

            // Assigned last, so a throw above leaves m_task null and GetView keeps refusing.
            m_task = taskHost;
        }

        public void New(IWin32Window parentWindow)
        {
        }
    }

    internal class DBPartitionsForm : BaseTaskUI
    {
        /// <summary>
        /// Node of the general view, kept so OnOK can fetch that same view instance back from the
        /// UI host.
        /// </summary>
        private System.Windows.Forms.TreeNode m_genNode;

        internal DBPartitionsForm(TaskHost task, object connections)
            : base(DBPartitionsResources.Title, DBPartitionsResources.TaskIcon, DBPartitionsResources.Description, task, connections)
        {
            // Checked again because the constructor casts InnerObject to DBPartitions below.
            if (task == null || !(task.InnerObject is DBPartitions))
            {
                throw new ArgumentNullException("task", DBPartitionsResources.CantInitializeNonTask);
            }
            if (connections == null)
            {
                throw new ArgumentNullException("connections");
            }

            // Seeds the general view from the current host and task values, so the dialog opens
            // with the saved settings.
            GeneralView genView = new GeneralView();
            TaskHost th = (TaskHost)TaskHost;
            genView.Config.Name = th.Name;
            genView.Config.Description = th.Description;

            DBPartitions dbPartitions = (DBPartitions)th.InnerObject;
            genView.Config.Connection = dbPartitions.Connection;
            genView.Config.Database = dbPartitions.Database;
            
            m_genNode = base.DTSTaskUIHost.AddView(DBPartitionsResources.GeneralTab, genView, null);

            PartitionView partView = new PartitionView();
            // Config is a class, so the partition view gets the same object rather than a copy,
            // and it sees edits made on the general tab.
            partView.GeneralConfig = genView.Config;
            base.DTSTaskUIHost.AddView(DBPartitionsResources.PartitionTab, partView, null);
        }

        protected override void OnOK(object sender, EventArgs e)
        {
            // The base handler runs first and decides DialogResult; values are written back only
            // when it is OK.
            base.OnOK(sender, e);
            if (base.DialogResult == DialogResult.OK)
            {
                TaskHost th = (TaskHost)TaskHost;

                GeneralView genView = (GeneralView)base.DTSTaskUIHost.GetView(m_genNode);
                try
                {
                    th.Name = genView.Config.Name;
                    // Trims the name as read back from the host; a null name stays null.
                    if (th.Name != null)
                    {
                        th.Name = th.Name.Trim();
                    }
                    th.Description = genView.Config.Description;

                    DBPartitions dbPartitions = (DBPartitions)th.InnerObject;
                    dbPartitions.Connection = genView.Config.Connection;
                    dbPartitions.Database = genView.Config.Database;
                }
                catch (Exception ex)
                {
                    // Any exception while writing back is shown rather than thrown. Properties
                    // assigned before it keep their new values.
                    UtilsUI.ShowException(ex);
                }
            }
        }

        protected override void OnCancel(object sender, EventArgs e)
        {
            base.Close();
        }

        /// <summary>
        /// The empty override means the base closing logic never runs.
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
        }
    }
}
