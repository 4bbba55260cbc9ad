/*
 * Entry point the designer calls for the SSH execute task's editor. Initialize must come first: it
 * rejects a null host, a host that does not wrap SshExecTask, and a missing service provider or
 * IDtsConnectionService, then stores the host and the service. GetView builds a new SshExecForm
 * from them on every call. New and Delete do nothing.
 */
using System;
using dts = Microsoft.SqlServer.Dts.Runtime;
using System.Windows.Forms;
using System.ComponentModel;

namespace WelreRio.SqlServer.SSIS
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class SshExecTaskUI : Microsoft.SqlServer.Dts.Runtime.Design.IDtsTaskUI
	{
#region Private Variables
		private dts.TaskHost taskHost;
		private Microsoft.SqlServer.Dts.Runtime.Design.IDtsConnectionService connectionService;
#endregion

		public SshExecTaskUI()
		{
		}

		public void Initialize(dts.TaskHost taskHost, IServiceProvider serviceProvider)
		{
			if (taskHost == null)
				throw new ArgumentNullException("taskHost", Res.Common.CantInitializeToNull);

			if (!(taskHost.InnerObject is SshExecTask))
				throw new ArgumentException(Res.SshExec.MustInitializeToTask, "taskHost");

			if (serviceProvider == null)
				throw new ApplicationException(Res.Common.ServiceProviderRequired);

			connectionService = serviceProvider.GetService(typeof(Microsoft.SqlServer.Dts.Runtime.Design.IDtsConnectionService)) as Microsoft.SqlServer.Dts.Runtime.Design.IDtsConnectionService;
			if (this.connectionService == null)
				throw new ApplicationException(String.Format(Res.Common.CantAccess, "IDtsConnectionService"));

			// The host is stored only after every check passes, so a failed Initialize leaves
			// taskHost null and GetView throws.
			this.taskHost = taskHost;
		}

		public void New(System.Windows.Forms.IWin32Window parentWindow)
		{
		}

		public void Delete(IWin32Window parentWindow)
		{
		}

		public ContainerControl GetView()
		{
			if (taskHost == null)
				throw new Exception(Res.SshExec.TaskNotInitialized);

			return new SshExecForm(taskHost, connectionService);
		}
	}
}
