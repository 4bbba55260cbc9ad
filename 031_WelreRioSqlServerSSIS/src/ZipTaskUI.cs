/*
 * Gives the SSIS designer the task's editor. Initialize must run first: it checks that the host
 * wraps a ZipTask and fetches the connection service from the service provider. GetView then
 * builds a ZipForm from the stored host and service. New and Delete do nothing.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Hides the class from editor code completion.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class ZipTaskUI : IDtsTaskUI
    {
        /// <summary>
        /// Set only at the end of a successful Initialize. GetView uses it to detect that
        /// Initialize has not run.
        /// </summary>
        TaskHost _taskHost;
        /// <summary>
        /// Handed to ZipForm as its connections argument, which that form rejects when null.
        /// </summary>
        IDtsConnectionService _connectionsService;

        //##############################################################################
        //
        // LIFETIME FUNCTIONS
        //
        //##############################################################################

        #region Constructors
        public ZipTaskUI()
        {
        }
        #endregion

        #region IDTSTaskUI Members

        //##############################################################################
        //
        // IDTSTaskUI methods
        //
        //##############################################################################
        public void Delete(IWin32Window parentWindow)
        {
        }

        public ContainerControl GetView()
        {
            if (_taskHost == null)
                throw new Exception(Res.Zip.TaskNotInitialized);

            // Builds a new form on every call, each one wrapping the same stored host.
            return (ContainerControl)new ZipForm(_taskHost, _connectionsService);
        }

        public void Initialize(TaskHost taskHost, IServiceProvider serviceProvider)
        {
            #region parameter validation

            if (taskHost == null)
                throw new ArgumentNullException(
 "taskHost",
 Res.Common.CantInitializeToNull);

            if (!(taskHost.InnerObject is ZipTask))
                throw new ArgumentException(
                    Res.Zip.MustInitializeToTask,
                    "taskHost"
                );

            if (serviceProvider == null)
                throw new ApplicationException(Res.Common.ServiceProviderRequired);

            // The "as" cast yields null when the provider has no such service, and the next check
            // turns that null into an exception.
            _connectionsService =
                serviceProvider.GetService(typeof(IDtsConnectionService)) as
                IDtsConnectionService;

            if (_connectionsService == null)
            {
                throw new ApplicationException(
                    String.Format(Res.Common.CantAccess, "IDtsConnectionService")
                );
            }

            #endregion

            // Assigned only after every check passes. So if the first call throws, _taskHost stays
            // null and GetView keeps refusing.
            _taskHost = taskHost;
        }

        public void New(IWin32Window parentWindow)
        {
        }
        #endregion
    }
}
