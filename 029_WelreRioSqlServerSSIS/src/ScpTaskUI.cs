/*
 * Connects the SCP task to the designer's editor. Initialize checks the task host and service
 * provider, then keeps the host and its connection service. GetView builds a new ScpForm from both
 * on each call and throws until Initialize has succeeded. Delete and New do nothing.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;

namespace WelreRio.SqlServer.SSIS
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class ScpTaskUI : IDtsTaskUI
    {
        TaskHost dtsTaskHost = null;
        IDtsConnectionService connections = null;

        public ScpTaskUI()
        { }

        public void Delete(IWin32Window parentWindow)
        {
        }

        public ContainerControl GetView()
        {
            if (dtsTaskHost == null)
                throw new Exception(Res.Scp.TaskNotInitialized);

            return new ScpForm(dtsTaskHost, connections);
        }

        /// <summary>
        /// The checks run in order, so a null host, a host wrapping another task type, a missing
        /// service provider and a missing connection service each fail with their own exception.
        /// Nothing is stored until all pass.
        /// </summary>
        public void Initialize(TaskHost taskHost, IServiceProvider serviceProvider)
        {
            if (taskHost == null)
                throw new ArgumentNullException("taskHost", Res.Common.CantInitializeToNull);
            if (!(taskHost.InnerObject is ScpTask))
                throw new ArgumentException(Res.Scp.MustInitializeToTask, "taskHost");
            if (serviceProvider == null)
                throw new ApplicationException(Res.Common.ServiceProviderRequired);

            connections = serviceProvider.GetService(typeof(IDtsConnectionService)) as IDtsConnectionService;
            if (connections == null)
                throw new ApplicationException(String.Format(Res.Common.CantAccess, "IDtsConnectionService"));

            dtsTaskHost = taskHost;
        }

        public void New(IWin32Window parentWindow)
        {
        }
    }
}
