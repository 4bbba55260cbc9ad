/*
 * Entry point for editing an AmazonS3Task. Initialize must succeed before GetView, which builds an
 * AmazonS3Form from the stored task host and connection service. New and Delete do nothing.
 */
namespace WelreRio.SqlServer.SSIS
{
    using Microsoft.SqlServer.Dts.Runtime;
    using Microsoft.SqlServer.Dts.Runtime.Design;
    using System;
    using System.ComponentModel;
    using System.Windows.Forms;

    [EditorBrowsable(EditorBrowsableState.Never)]
    public class AmazonS3TaskUI : IDtsTaskUI
    {
        private TaskHost m_task;
        private IDtsConnectionService m_connectionService;

        public void Delete(IWin32Window parentWindow)
        {
        }

        public ContainerControl GetView()
        {
            if (m_task == null)
            {
                throw new Exception(Res.AmazonS3.TaskNotInitialized);
            }

            return new AmazonS3Form(m_task, m_connectionService);
        }

        /// <summary>
        /// Checks run in order, and each of these throws: a null host, a host wrapping another task
        /// type, a missing service provider, then a missing IDtsConnectionService. m_task is set
        /// last, so if the first Initialize fails, GetView still refuses to build a view.
        /// </summary>
        public void Initialize(TaskHost taskHost, IServiceProvider serviceProvider)
        {
            if (taskHost == null)
            {
                throw new ArgumentNullException("taskHost", Res.Common.CantInitializeToNull);
            }

            if (!(taskHost.InnerObject is AmazonS3Task))
            {
                throw new ArgumentException(Res.AmazonS3.MustInitializeToTask, "taskHost");
            }

            if (serviceProvider == null)
            {
                throw new ApplicationException(Res.Common.ServiceProviderRequired);
            }

            m_connectionService =
                serviceProvider.GetService(typeof(IDtsConnectionService)) as IDtsConnectionService;
            if (m_connectionService == null)
            {
                throw new ApplicationException(string.Format(Res.Common.CantAccess, "IDtsConnectionService"));
            }

            m_task = taskHost;
        }

        public void New(IWin32Window parentWindow)
        {
        }
    }
}
