using System;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;

namespace WelreRio.SqlServer.SSIS
{
    ///<summary>
    /// The Editor wire-up for the Parallel Loop Task
    ///</summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class ParallelLoopTaskUI : IDtsTaskUI
    {
        /// <summary>
        /// Both stay null until Initialize succeeds; GetView checks taskHost to enforce that order.
        /// </summary>
        private TaskHost                  taskHost;
        private IDtsConnectionService     connectionService;
        
        /// <summary>
        /// Create and return the view of the Task Editor. All user interface interaction occurs
        /// through the Form this method returns.
        /// </summary>
        public ContainerControl GetView()
        {
            if (null == taskHost)
            {
                throw new Exception(Res.ParallelLoop.TaskNotInitialized);
            }
            // The connection service is passed as the form's service provider, which the form
            // requires to be non-null.
            return new ParallelLoopForm(taskHost, connectionService);
        }

        /// <summary>
        /// Initializes the UI wire-up. The SSIS application invokes this method providing the task associated with this 
        /// Editor and a service provider.
        /// </summary>
        public void Initialize(TaskHost taskHost, IServiceProvider serviceProvider)
        {
            #region Assert Preconditions
            // Preconditions are checked before any field is set, so a failed call leaves the
            // object uninitialized and GetView keeps refusing.
            if (taskHost == null)
            {
                throw new ArgumentNullException(nameof(taskHost), Res.Common.CantInitializeToNull);
            }
            if (!(taskHost.InnerObject is ParallelLoopTask))
            {
                throw new ArgumentException(Res.ParallelLoop.MustInitializeToTask, nameof(taskHost));
            }
            if (serviceProvider == null)
            {
                throw new ApplicationException(Res.Common.ServiceProviderRequired);
            }
            #endregion

            // Get the UI connection service, which shows how tasks share services with the SSIS designer
            connectionService = serviceProvider.GetService(typeof(IDtsConnectionService)) as IDtsConnectionService;
            // The designer must supply IDtsConnectionService; without it the editor cannot be
            // built, so initialization fails here instead of in GetView.
            if (connectionService == null)
            {
                throw new ApplicationException(string.Format(Res.Common.CantAccess, nameof(IDtsConnectionService)));
            }

            //Set the member var.
            this.taskHost   = taskHost;
        }

        /// <summary>
        /// Called when the setup UI is about to be activated. It is given a parent window
        /// that can be used to parent the UI that will be used and a dialog type.
        /// </summary>
        /// <param name="parentWindow"></param>
        public void New(IWin32Window parentWindow)
        {
            
        }

        /// <summary>
        /// Called when the task is about to be deleted and gives the plug-in a chance to clean up.
        /// </summary>
        /// <param name="parentWindow">The window that the UI should use to parent any dialog
        /// boxes it may be creating.</param>
        public void Delete(IWin32Window parentWindow)
        {
            
        }
    }
}
