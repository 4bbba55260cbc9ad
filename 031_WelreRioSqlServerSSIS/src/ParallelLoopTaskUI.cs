/*
 * Design-time entry point that hands SSIS an editor for ParallelLoopTask. Initialize must run
 * first: it checks the host and the service provider, and stores the host along with the
 * connection service. GetView then builds a ParallelLoopForm from the stored values. New and
 * Delete do nothing.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Task UI
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class ParallelLoopTaskUI : IDtsTaskUI
    {
        TaskHost taskHost;                      // reference to the task host
        IDtsConnectionService connectionService; // reference to the DtsConnectionService available on the UI

        #region IDtsTaskUI

        /// <summary>Parallel Loop</summary>
        public ParallelLoopTaskUI()
        {
        }

        public void Delete(System.Windows.Forms.IWin32Window parentWindow)
        {
        }

        /// <summary>
        /// Throws until Initialize has stored a host; each call builds a new form.
        /// </summary>
        public ContainerControl GetView()
        {
            if (taskHost == null)
                throw new Exception(Res.ParallelLoop.TaskNotInitialized);

            return new ParallelLoopForm(taskHost, connectionService);

        }

        public void Initialize(TaskHost taskHost, System.IServiceProvider serviceProvider)
        {
            if (taskHost == null)
                throw new ArgumentNullException("taskHost", Res.Common.CantInitializeToNull);

            // Only a host wrapping a ParallelLoopTask is accepted.
            if (!(taskHost.InnerObject is ParallelLoopTask))
                throw new ArgumentException(Res.ParallelLoop.MustInitializeToTask, "taskHost");

            if (serviceProvider == null)
                throw new ApplicationException(Res.Common.ServiceProviderRequired);

            // The "as" cast turns a missing or wrong-typed service into null, which the next check
            // reports.
            connectionService = serviceProvider.GetService(typeof(IDtsConnectionService)) as IDtsConnectionService;
            if (connectionService == null)
                throw new ApplicationException(string.Format(Res.Common.CantAccess, "IDtsConnectionService"));

            // Stored last, so a failed check leaves the object uninitialized and GetView still
            // refuses to build a form.
            this.taskHost = taskHost;
        }

        public void New(System.Windows.Forms.IWin32Window parentWindow)
        {
        }

        #endregion //IDTSTaskUI
    }
}
