/*
 * Supplies the designer-side editor for a file transfer task. Initialize checks the task host and
 * fetches the connection service, and GetView then builds a FileTransferForm from both. GetView
 * works only after a successful Initialize, because the task host is stored only once every check
 * has passed. Delete and New do nothing.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;
using Microsoft.VisualStudio.OLE.Interop;
using IServiceProvider = System.IServiceProvider;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// User interface for FTP Task.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class FileTransferTaskUI
        : IDtsTaskUI
    {
        /// <summary>
        /// Shared by all instances, so the rename notice below appears at most once per process;
        /// nothing sets it back to true.
        /// </summary>
        static bool dialog = true;
        /// <summary>
        /// Default Constructor.
        /// </summary>
        public FileTransferTaskUI()
        {
        }

        /// <summary>
        /// Delete the task.
        /// </summary>
        /// <param name="parentWindow">The parent <see cref="IWin32Window"/>.</param>
        public void Delete(IWin32Window parentWindow)
        {
        }

        /// <summary>
        /// Retrieve the custom designer.
        /// </summary>
        public ContainerControl GetView()
        {
            // Stays null until an Initialize call has passed all its checks.
            if (taskHost == null)
            {
                throw new Exception(Res.FileTransfer.TaskNotInitialized);
            }
            // Each call builds a fresh form over the same host and connection service.
            return new FileTransferForm(taskHost, connectionService);
        }

        /// <summary>
        /// Initializes the custom UI.
        /// </summary>
        /// <param name="taskHost"><see cref="TaskHost"/> to be initialized.</param>
        /// <param name="serviceProvider"><see cref="IServiceProvider"/>object.</param>
        public void Initialize(TaskHost taskHost, IServiceProvider serviceProvider)
        {
            if (taskHost == null)
            {
                throw new ArgumentNullException("taskHost", Res.Common.CantInitializeToNull);
            }
            if (!(taskHost.InnerObject is FileTransferTask))
            {
                throw new ArgumentException(Res.FileTransfer.MustInitializeToTask, "taskHost");
            }
            // Reached only when the inner object is a FileTransferTask, so an SftpTask here must
            // be one too. This runs before the service provider check, so the notice can show even
            // if Initialize then throws.
            if (dialog && taskHost.InnerObject is SftpTask)
            {
                dialog = false;
                MessageBox.Show("The new name for the SFTP component is ‘File Transfer’", "Attention", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            
            if (serviceProvider == null)
            {
                throw new ApplicationException(Res.Common.ServiceProviderRequired);
            }

            // The as cast yields null when the provider lacks the service or returns another type,
            // and the next check turns that into an exception.
            this.connectionService = serviceProvider.GetService(typeof(IDtsConnectionService)) as IDtsConnectionService;
            if (connectionService == null)
            {
                throw new ApplicationException(string.Format(Res.Common.CantAccess, "IDtsConnectionService"));
            }

            // Assigned last, so a failing Initialize leaves GetView throwing unless an earlier
            // call succeeded.
            this.taskHost = taskHost;
        }

        /// <summary>
        /// Create a new task.
        /// </summary>
        /// <param name="parentWindow">The parent <see cref="IWin32Window"/>.</param>
        public void New(IWin32Window parentWindow)
        {
        }

        // Private Members

        private TaskHost taskHost;
        private IDtsConnectionService connectionService;
    }
}
