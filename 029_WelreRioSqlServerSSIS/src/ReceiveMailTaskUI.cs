using System;
using System.Windows.Forms;
using System.ComponentModel;

using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;

namespace WelreRio.SqlServer.SSIS
{
    using WelreRio.SSISPlus;

    /// <summary>
    /// ReceiveMailTaskUI implements IDtsTaskUI. It is used to handle the UI and configuration of the associated task.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class ReceiveMailTaskUI : IDtsTaskUI
    {
        #region Member Variables

        /// <summary>
        /// A reference to the internal TaskHost object for the ReceiveMail task.
        /// </summary>
        private TaskHost taskHost;

        /// <summary>
        /// A reference to the internal ConnectionService object for the ReceiveMail task.
        /// </summary>
        private IDtsConnectionService connService;

        #endregion

        #region IDTSTaskUI Members

        /// <summary>
        /// Perform actions when the task is deleted.
        /// </summary>
        /// <param name="parentWindow"></param>
        public void Delete(IWin32Window parentWindow)
        {
            // Do nothing
        }

        /// <summary>
        /// Return an instance of the UI's form.
        /// </summary>
        /// <returns></returns>
        public ContainerControl GetView()
        {
            // GetView is valid only after Initialize has succeeded, because taskHost is set last
            // there.
            if (taskHost == null)
                throw new Exception(Res.ReceiveMail.TaskNotInitialized);

            // The connection service is handed over as the connections argument, which the form
            // requires to be non-null.
            return new ReceiveMailForm(taskHost, connService);
        }

        /// <summary>
        /// Initialize is called by the DTS run-time (or dtshost) to pass the task's runtime wrapper and other
        /// important Integration Services variables to the UI.
        /// </summary>
        /// <param name="taskHost"></param>
        /// <param name="serviceProvider"></param>
        public void Initialize(TaskHost taskHost, IServiceProvider serviceProvider)
        {
            if (taskHost == null)
            {
                throw new ArgumentNullException("taskHost", Res.Common.CantInitializeToNull);
            }

            // Only hosts wrapping ReceiveMailTask are accepted, the same check the form makes.
            if (!(taskHost.InnerObject is ReceiveMailTask))
            {
                throw new ArgumentException(Res.ReceiveMail.MustInitializeToTask, "taskHost");
            }
            if (serviceProvider == null)
            {
                throw new ApplicationException(Res.Common.ServiceProviderRequired);
            }

            // The as-cast gives null when the service is missing or of another type, which is
            // reported as an error below.
            connService = serviceProvider.GetService(typeof(IDtsConnectionService)) as IDtsConnectionService;
            if (connService == null)
            {
                throw new ApplicationException(string.Format(Res.Common.CantAccess, "connService"));
            }

            // Set only after every check has passed, so a failed Initialize leaves GetView
            // refusing to build a form.
            this.taskHost = taskHost;
        }

        /// <summary>
        /// Called when a new instance of the task is created.
        /// </summary>
        /// <param name="parentWindow"></param>
        public void New(IWin32Window parentWindow)
        {
            // Do nothing
        }

        #endregion
    }
}
