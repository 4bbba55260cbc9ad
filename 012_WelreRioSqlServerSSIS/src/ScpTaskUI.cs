/*
 * Serves as the designer's entry point to the SCP task editor. Initialize must run first: it
 * checks that the host wraps a ScpTask, obtains the connection service from the service provider
 * and stores both. GetView then builds a ScpForm from those stored values. New and Delete do
 * nothing.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;
using Microsoft.DataTransformationServices.Controls;
using Microsoft.SqlServer.Dts.Design;

namespace WelreRio.SqlServer.SSIS
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class ScpTaskUI : IDtsTaskUI
    {
        private TaskHost m_task;
        private IDtsConnectionService m_connectionService;

        public ScpTaskUI() { }

        public void Delete(IWin32Window parentWindow)
        {
        }

        public ContainerControl GetView()
        {
            // m_task is set only at the end of a successful Initialize, so this throws when
            // Initialize was never called or threw before finishing.
            if (m_task == null)
            {
                throw new Exception(Res.Scp.TaskNotInitialized);
            }

            return new ScpForm(m_task, m_connectionService);
        }

        public void Initialize(TaskHost taskHost, IServiceProvider serviceProvider)
        {
            if (taskHost == null)
            {
                throw new ArgumentNullException("taskHost", Res.Common.CantInitializeToNull);
            }

            if (!(taskHost.InnerObject is ScpTask))
            {
                throw new ArgumentException(Res.Scp.MustInitializeToTask, "taskHost");
            }

            if (serviceProvider == null)
            {
                throw new ApplicationException(Res.Common.ServiceProviderRequired);
            }

            // The 'as' cast yields null when the provider lacks the service or returns another
            // type, and the next check turns that into an exception.
            m_connectionService = serviceProvider.GetService(typeof(IDtsConnectionService)) as IDtsConnectionService;
            if (m_connectionService == null)
            {
                throw new ApplicationException(string.Format(Res.Common.CantAccess, "IDtsConnectionService"));
            }

            // The task is stored last, so a failed service lookup leaves the object uninitialized.
            m_task = taskHost;
        }

        public void New(IWin32Window parentWindow)
        {}
    }

}
