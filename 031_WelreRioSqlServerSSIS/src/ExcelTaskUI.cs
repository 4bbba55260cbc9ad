/*
 * Designer entry point for the Excel task. Initialize must run first: it checks that the host
 * wraps an ExcelTask and fetches the connection service. Only after that does GetView build an
 * ExcelForm from the stored host and service.
 */
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace WelreRio.SqlServer.SSIS
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class ExcelTaskUI : IDtsTaskUI
    {
        private TaskHost taskHost;
        private IDtsConnectionService connectionService;

        /// <summary>
        /// Nothing is done when the task is deleted or created, since New is empty as well.
        /// </summary>
        public void Delete(IWin32Window parentWindow)
        {
        }

        public ContainerControl GetView()
        {
            // A null host here means Initialize was never called or did not finish, because
            // taskHost is stored only after every check passes.
            if (taskHost == null)
                throw new Exception(Res.Excel.TaskNotInitialized);

            return new ExcelForm(this.taskHost, this.connectionService);
        }

        public void Initialize(TaskHost taskHost, IServiceProvider serviceProvider)
        {
            // Validate parameters
            if (taskHost == null)
            {
                throw new ArgumentNullException(nameof(taskHost), Res.Common.CantInitializeToNull);
            }

            if (!(taskHost.InnerObject is ExcelTask))
            {
                throw new ArgumentException(Res.Excel.MustInitializeToTask, nameof(taskHost));
            }

            if (serviceProvider == null)
            {
                throw new ApplicationException(Res.Common.ServiceProviderRequired);
            }

            // The `as` cast yields null when the provider lacks the service, and that null is
            // caught by the check below.
            connectionService = serviceProvider.GetService(typeof(IDtsConnectionService)) as IDtsConnectionService;

            if (connectionService == null)
            {
                throw new ApplicationException(string.Format(Res.Common.CantAccess,"IDtsConnectService"));
            }

            // Initialize data
            this.taskHost = taskHost;
        }

        public void New(IWin32Window parentWindow)
        {
        }
    }
}
