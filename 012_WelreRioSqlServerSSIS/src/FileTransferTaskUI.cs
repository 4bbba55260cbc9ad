/*
 * Connects the SSIS designer to the file transfer dialog. Initialize must run first: it checks the
 * task host and service provider, fetches the connection service, and stores both. GetView then
 * builds a FileTransferForm from them. Delete and New do nothing.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;

using WelreRio.SqlServer.SSIS.Res;

namespace WelreRio.SqlServer.SSIS
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class FileTransferTaskUI : IDtsTaskUI
    {
        /// <summary>
        /// Static, so the SftpTask deprecation notice appears at most once for all instances while
        /// this type stays loaded.
        /// </summary>
        static bool legacySftpWarn = true;
        TaskHost m_task;
        IDtsConnectionService m_connectionService = null;

        public FileTransferTaskUI() { }

        #region IDtsTaskUI Members

        public void Delete(IWin32Window parentWindow) { }

        public ContainerControl GetView()
        {
            // The task is stored only after every check in Initialize passes, so a failed or
            // skipped Initialize makes GetView throw here.
            if (m_task == null)
                throw new Exception(FileTransfer.TaskNotInitialized);
            return new FileTransferForm(m_task, m_connectionService);
        }

        public void Initialize(TaskHost taskHost, IServiceProvider serviceProvider)
        {
            if (taskHost == null)
                throw new ArgumentNullException("taskHost", Common.CantInitializeToNull);
            if (!(taskHost.InnerObject is FileTransferTask))
                throw new ArgumentException(FileTransfer.MustInitializeToTask, "taskHost");

            if (legacySftpWarn)
                if (taskHost.InnerObject is SftpTask) {
                    legacySftpWarn = false;
                    MessageBox.Show("Deprecated. Use File Transfer Task instead.", "SFTP Task", MessageBoxButtons.OK, MessageBoxIcon.Asterisk);
                }

            if (serviceProvider == null)
                throw new ApplicationException(Common.ServiceProviderRequired);
            // The "as" cast turns a missing or wrong-typed service into null, which the next check
            // reports.
            m_connectionService = serviceProvider.GetService(typeof(IDtsConnectionService)) as IDtsConnectionService;
            if (m_connectionService == null)
                throw new ApplicationException(String.Format(Common.CantAccess, "IDtsConnectionService"));

            m_task = taskHost;
        }

        public void New(IWin32Window parentWindow) { }

        #endregion
    }
}
