/*
 * Entry point the designer uses to open the task's editor. Initialize checks that the host wraps
 * an ScpTask, fetches IDtsConnectionService from the service provider and stores both; GetView,
 * which needs that earlier call, builds a new ScpForm from them each time it is asked.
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
		private TaskHost					m_task; // my task
		private IDtsConnectionService	m_connectionService; // my connection manager

		public ScpTaskUI()
		{
		}

		#region IDtsTaskUI Members
		/// <summary>
		/// Nothing happens when the task is deleted; New below is empty as well.
		/// </summary>
		public void Delete(IWin32Window parentWindow)
		{
		}

		public ContainerControl GetView()
		{
			if (m_task == null)
				throw new Exception(Res.Scp.TaskNotInitialized);

			return new ScpForm(m_task, m_connectionService);
		}

		public void Initialize(TaskHost taskHost, IServiceProvider serviceProvider)
		{
			if (taskHost == null)
				throw new ArgumentNullException ("taskHost", Res.Common.CantInitializeToNull);

			if (!(taskHost.InnerObject is ScpTask))
				throw new ArgumentException (Res.Scp.MustInitializeToTask, "taskHost");

			if (serviceProvider == null)
				throw new ApplicationException (Res.Common.ServiceProviderRequired);

			// get the connections from the package context
			m_connectionService = serviceProvider.GetService(typeof(IDtsConnectionService)) as IDtsConnectionService;
			if (m_connectionService == null)
				throw new ApplicationException (string.Format (Res.Common.CantAccess, "IDtsConnectionService"));

			m_task = taskHost;
		}

		public void New(IWin32Window parentWindow)
		{
		}
		#endregion IDtsTaskUI Members
	}
}
