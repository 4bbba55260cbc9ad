/*
 * Task UI for a ScriptTask that keeps the stock script editor and wraps its view in
 * ScriptTaskForm. Initialize checks the host and the service provider and keeps the connection
 * service. Only then is the base ScriptTaskUI initialized, and GetView depends on this. When the
 * clipboard service reports a paste, New gives the pasted task a unique script project name.
 */
using System;
using System.Windows.Forms;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Tasks.ScriptTask;
using Microsoft.DataTransformationServices.Controls;

namespace WelreRio.SqlServer.SSIS
{
	using Microsoft.SqlServer.Dts.Runtime.Design;
	using Microsoft.SqlServer.Dts.Design;
	using System.ComponentModel;
	using System.Reflection;
	using System.Runtime.CompilerServices;

	[EditorBrowsable(EditorBrowsableState.Never)]
	public class ScriptTaskPlusUI : ScriptTaskUI, IDtsTaskUI
	{
		private IServiceProvider m_serviceProvider;

		private TaskHost m_task;

		private IDtsConnectionService m_connectionService;

		/// <summary>
		/// Runs the static constructor of every type in this assembly, so that registrations such
		/// as FtpBrowserEditor's binding to its attribute are in place.
		/// </summary>
		static ScriptTaskPlusUI()
		{
			foreach (Type type in Assembly.GetExecutingAssembly().GetTypes())
				RuntimeHelpers.RunClassConstructor(type.TypeHandle);
		}

		public  ScriptTaskPlusUI()
		{
		}

		ContainerControl IDtsTaskUI.GetView()
		{
			if (m_task == null)
			{
				throw new Exception(Res.ScriptTaskPlus.TaskNotInitialized);
			}

			// The base class's own view is handed to ScriptTaskForm to reuse.
			ScriptTaskForm sf = new ScriptTaskForm(m_task, m_connectionService, (DTSBaseTaskUI)(object)base.GetView());
			return sf;
		}

		void IDtsTaskUI.Initialize(TaskHost taskHost, System.IServiceProvider serviceProvider)
		{
			if (taskHost == null)
			{
				throw new ArgumentNullException("taskHost", Res.Common.CantInitializeToNull);
			}

			if (!(taskHost.InnerObject is ScriptTask))
			{
				throw new ArgumentException(Res.ScriptTaskPlus.MustInitializeToTask, "taskHost");
			}

			if (serviceProvider == null)
			{
				throw new ApplicationException(Res.Common.ServiceProviderRequired);
			}

			m_serviceProvider = serviceProvider;

			m_connectionService = serviceProvider.GetService(typeof(IDtsConnectionService)) as IDtsConnectionService;

			if (m_connectionService == null)
			{
				throw new ApplicationException(String.Format(Res.Common.CantAccess, "IDtsConnectionService"));
			}

			m_task = taskHost;

			// Base initialization runs last, so a failed check leaves the base uninitialized.
			base.Initialize(taskHost, serviceProvider);
		}

		/// <summary>
		/// Reads the provider stored by Initialize, so Initialize must come first. Only a paste
		/// renames the project.
		/// </summary>
		public void New(IWin32Window parentWindow)
		{
			IDtsClipboardService cs = m_serviceProvider.GetService(typeof(IDtsClipboardService)) as IDtsClipboardService;

			if (cs != null && cs.IsPasteActive)
			{
				ScriptTaskPlus wst = (ScriptTaskPlus)m_task.InnerObject;

				wst.SetUniqueScriptProjectName();
			}
		}
	}
}
