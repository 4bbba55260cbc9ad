/*
 * Entry point through which the designer opens the PGP task editor. Initialize checks that the
 * host wraps a PgpTask and that a connection service is available, and only then stores both.
 * GetView must follow Initialize or it throws; it builds a new PgpForm on each call. New and
 * Delete do nothing.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.SqlServer.Dts.Runtime;
using IServiceProvider = System.IServiceProvider;
using Microsoft.SqlServer.Dts.Runtime.Design;

namespace WelreRio.SqlServer.SSIS
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class PgpTaskUI : IDtsTaskUI
    {
        TaskHost                 taskHost;
        IDtsConnectionService    connections;

        public PgpTaskUI()
        {
        }

        public void Delete(IWin32Window parentWindow)
        {
        }

        public ContainerControl GetView()
        {
            if (taskHost == null)
                throw new Exception(Res.Pgp.TaskNotInitialized);
            return new PgpForm(taskHost, connections);
        }


        public void Initialize(TaskHost taskHost, IServiceProvider serviceProvider)
        {
            if (taskHost == null)
            {
                throw new ArgumentNullException("taskHost", Res.Common.CantInitializeToNull);
            }
            if (!(taskHost.InnerObject is PgpTask))
            {
                throw new ArgumentException(Res.Pgp.MustInitializeToTask, "taskHost");
            }
            if (serviceProvider == null)
            {
                throw new ApplicationException(Res.Common.ServiceProviderRequired);
            }

            // A missing service is treated the same as a failed lookup and stops initialization.
            connections = serviceProvider.GetService(typeof(IDtsConnectionService)) as IDtsConnectionService;
            if (connections == null)
            {
                throw new ApplicationException(string.Format(Res.Common.CantAccess, "IDtsConnectionService"));
            }

            // Stored last, so a failed check leaves taskHost null and GetView keeps throwing.
            this.taskHost = taskHost;
        }

        public void New(IWin32Window parentWindow)
        {
        }
    }
}
