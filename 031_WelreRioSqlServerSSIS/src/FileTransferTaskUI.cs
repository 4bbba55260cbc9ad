/*
 * Provides the designer editor for a file transfer task: Initialize checks the task host and
 * fetches the connection service, then GetView hands both to a new FileTransferForm, so Initialize
 * must run first.
 */
using System;
using System.Windows.Forms;

using Microsoft.SqlServer.Dts.Runtime.Design;
using Microsoft.SqlServer.Dts.Runtime;

namespace WelreRio.SqlServer.SSIS
{
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public class FileTransferTaskUI : IDtsTaskUI
	{
		TaskHost					taskHost;
		IDtsConnectionService		connectionService;

		public FileTransferTaskUI()
		{
		}

		/// <summary>
		/// Static, so the message below appears at most once per process across all instances.
		/// </summary>
		private static bool showLicensePage = true;

		public void Delete(IWin32Window parentWindow)
		{
		}

		public ContainerControl GetView()
		{
			// Still null until Initialize succeeds, because the field is assigned only after every
			// check passes.
			if (taskHost == null)
			{
				throw new Exception(Res.FileTransfer.TaskNotInitialized);
			}
			return new FileTransferForm(taskHost, connectionService);
		}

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
			if (showLicensePage && taskHost.InnerObject is SftpTask)
            {
                // Cleared before the later checks, so the message is not shown again even if
                // Initialize then throws.
                showLicensePage = false;

                MessageBox.Show("You are using a trial version of SFTP task.\nHAPPY USING OUR toolkit!For more information, please browse our website www.welrerio.example.", "Thanks for using WELRERIO Software!", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }

            if (serviceProvider == null)
            {
                throw new ApplicationException(Res.Common.ServiceProviderRequired);
            }

            // The as cast yields null for an absent service or a wrong type; both cases are
            // rejected below.
            connectionService = serviceProvider.GetService(typeof(IDtsConnectionService)) as IDtsConnectionService;  
            if (connectionService == null)
            {
                throw new ApplicationException(string.Format(Res.Common.CantAccess, typeof(IDtsConnectionService).Name));
            }

            // Assigned last, so a failed Initialize keeps any previously stored host.
            this.taskHost			= taskHost;
		}

		public void New(IWin32Window parentWindow)
		{
		}
	}
}
