/*
 * Gives the SSIS designer its entry point to the template task's editor. Initialize checks the
 * task host and takes the connection service from the provider; GetView then builds a
 * StringTemplateForm from both. GetView throws until Initialize has succeeded, and New and Delete
 * do nothing.
 */
using System;
using System.ComponentModel;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;

namespace WelreRio.SqlServer.SSIS
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class TemplateTaskUI : IDtsTaskUI
	{
		private TaskHost m_task;
		private IDtsConnectionService m_connectionService;

		public TemplateTaskUI()
		{
		}

		public void Delete(System.Windows.Forms.IWin32Window parentWindow)
		{
		}

		public System.Windows.Forms.ContainerControl GetView()
		{
			if (m_task == null)
			{
				throw new Exception(Res.Template.TaskNotInitialized);
			}

			return new StringTemplateForm(m_task, m_connectionService);
		}

		/// <summary>
		/// Every check runs before the task is stored, so a failed Initialize leaves m_task unset
		/// and GetView keeps refusing.
		/// </summary>
		public void Initialize(TaskHost taskHost, IServiceProvider serviceProvider)
		{
			if (taskHost == null)
			{
				throw new ArgumentNullException("taskHost", Res.Common.CantInitializeToNull);
			}

			if (!(taskHost.InnerObject is TemplateTask))
			{
				throw new ArgumentException(Res.Template.MustInitializeToTask, "taskHost");
			}

			if (serviceProvider == null)
			{
				throw new ApplicationException(Res.Common.ServiceProviderRequired);
			}

			m_connectionService = serviceProvider.GetService(typeof(IDtsConnectionService)) as IDtsConnectionService;
			if (m_connectionService == null)
			{
				throw new ApplicationException(String.Format(Res.Common.CantAccess, "IDtsConnectionService"));
			}

			m_task = taskHost;
		}

		public void New(System.Windows.Forms.IWin32Window parentWindow)
		{
		}
	}
}
