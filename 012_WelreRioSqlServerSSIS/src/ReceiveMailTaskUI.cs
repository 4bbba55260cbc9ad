using System;
using System.Windows.Forms;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;
using Microsoft.SqlServer.Dts.Runtime.Wrapper;
using Microsoft.DataTransformationServices.Controls;
using System.ComponentModel;

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// UI for ReceiveMail task.
	/// </summary>
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public class ReceiveMailTaskUI : IDtsTaskUI
	{
		#region Private fields

		private TaskHost m_task;
		private IDtsConnectionService m_connectionService;

		#endregion

		#region IDtsTaskUI Members

		/// <summary>
		/// Process deletion of a Task.
		/// </summary>
		public void Delete(IWin32Window parentWindow)
		{
		}

		/// <summary>
		///	Retrieve the top-level user interface for the configuration of the task.
		/// </summary>
		public ContainerControl GetView()
		{
			// GetView is only valid after Initialize has stored the task host.
			if (m_task == null)
				throw new Exception(Res.ReceiveMail.TaskNotInitialized);

			return new ReceiveMailForm(m_task, m_connectionService);
		}

		/// <summary>
		/// Initialize for panel use.
		/// </summary>
		public void Initialize(TaskHost taskHost, IServiceProvider serviceProvider)
		{
			if (taskHost == null)
				throw new ArgumentNullException("taskHost", Res.Common.CantInitializeToNull);

			// Only hosts wrapping a ReceiveMailTask are accepted, because the form built by
			// GetView requires one.
			if (!(taskHost.InnerObject is ReceiveMailTask))
				throw new ArgumentException(Res.ReceiveMail.MustInitializeToTask, "taskHost");

			if (serviceProvider == null)
				throw new ApplicationException(Res.Common.ServiceProviderRequired);

			// The connection service is required because the form receives it as its connections
			// argument and rejects null.
			m_connectionService = serviceProvider.GetService(typeof(IDtsConnectionService)) as IDtsConnectionService;

			if (m_connectionService == null)
				throw new ApplicationException(string.Format(Res.Common.CantAccess, "IDtsConnectionService"));

			m_task = taskHost;
		}

		/// <summary>
		/// Process the creation of a new Task.
		/// </summary>
		public void New(IWin32Window parentWindow)
		{
		}

		#endregion
	}
}
