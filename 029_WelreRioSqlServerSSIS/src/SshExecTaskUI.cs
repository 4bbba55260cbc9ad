/*
 * Entry point the designer uses for the SSH execute task's editor. Initialize must run first: it
 * checks the host and fetches the connection service. GetView then builds the editor form from
 * those two stored values.
 */
using System;
using System.Windows.Forms;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;
using System.ComponentModel;

namespace WelreRio.SqlServer.SSIS
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class SshExecTaskUI : IDtsTaskUI
	{
		#region Fields

		private TaskHost m_taskHost;
		private IDtsConnectionService m_connSvc;

		#endregion

		#region Constructors

		public SshExecTaskUI()
		{
		}

		#endregion

		#region IDtsTaskUI

		public void Delete(IWin32Window parentWindow)
		{
		}

		public ContainerControl GetView()
		{
			// Only a successful Initialize sets this field, so GetView is rejected before
			// initialisation.
			if (m_taskHost == null)
				throw new Exception(Res.SshExec.TaskNotInitialized);

			return new SshExecForm(m_taskHost, m_connSvc);
		}

		public void Initialize(TaskHost taskHost, IServiceProvider serviceProvider)
		{
			if (taskHost == null)
			{
				throw new ArgumentNullException("taskHost", Res.Common.CantInitializeToNull);
			}
			if (!(taskHost.InnerObject is SshExecTask))
			{
				throw new ArgumentException(Res.SshExec.MustInitializeToTask, "taskHost");
			}
			if (serviceProvider == null)
			{
				throw new ApplicationException(Res.Common.ServiceProviderRequired);
			}
			// The as cast yields null for a missing or mismatched service, and the next check
			// turns that into an exception.
			m_connSvc = serviceProvider.GetService(typeof(IDtsConnectionService)) as IDtsConnectionService;
			if (m_connSvc == null)
			{
				throw new ApplicationException(string.Format(Res.Common.CantAccess, "connection service"));
			}
			m_taskHost = taskHost;
		}

		public void New(IWin32Window parentWindow)
		{
		}
		#endregion
	}
}
