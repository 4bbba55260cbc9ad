/*
 * Serves as the designer entry point for the Pgp task. Initialize must run first: it checks that
 * the host wraps a PgpTask and that a connection service is available, then stores both. GetView
 * relies on that stored state and builds a new PgpForm on each call. New and Delete do nothing.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;

namespace WelreRio.SqlServer.SSIS
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class PgpTaskUI : IDtsTaskUI
    {
        #region IDtsTaskUI Members

        /// <summary>
        /// Null until Initialize succeeds; GetView refuses to build a form while it is unset.
        /// </summary>
        private TaskHost m_task;
        private IDtsConnectionService m_connectionService;

        public PgpTaskUI()
        {
        }

        public void Delete(System.Windows.Forms.IWin32Window parentWindow)
        {
        }

        public ContainerControl GetView()
        {
            if (m_task == null)
            {
                throw new Exception(Res.Pgp.TaskNotInitialized);
            }

            // Each call builds a fresh form and passes the connection service as its connections
            // argument, which PgpForm requires to be non-null.
            return new PgpForm(m_task, m_connectionService);
        }

        public void Initialize(TaskHost taskHost, IServiceProvider serviceProvider)
        {
            if (taskHost == null)
            {
                throw new ArgumentNullException(nameof(taskHost), Res.Common.CantInitializeToNull);
            }

            if (!(taskHost.InnerObject is PgpTask))
            {
                throw new ArgumentException(Res.Pgp.MustInitializeToTask, nameof(taskHost));
            }

            if (serviceProvider == null)
            {
                throw new ApplicationException(Res.Common.ServiceProviderRequired);
            }

            // The 'as' cast yields null when the provider lacks the service, which is then
            // reported as an error.
            m_connectionService = serviceProvider.GetService(typeof(IDtsConnectionService)) as IDtsConnectionService;
            if (m_connectionService == null)
            {
                throw new ApplicationException(string.Format(Res.Common.CantAccess, nameof(IDtsConnectionService)));
            }

            // Assigned only after every check passes, so a failed Initialize leaves GetView still
            // throwing.
            m_task = taskHost;
        }

        public void New(System.Windows.Forms.IWin32Window parentWindow)
        {
        }

        #endregion
    }
}
