/*
 * Provides the design-time editor for script tasks, built on the stock script task editor.
 * Initialize must succeed before GetView: it checks the host and service provider, keeps the
 * connection service and task host, then initializes the base editor. GetView wraps the base
 * editor's view in a ScriptTaskForm. New only acts when the task is created by a paste.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using Microsoft.DataTransformationServices.Controls;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;
using Microsoft.SqlServer.Dts.Tasks.ScriptTask;

namespace WelreRio.SqlServer.SSIS
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class ScriptTaskPlusUI : ScriptTaskUI, IDtsTaskUI
	{
		private IServiceProvider serviceProvider;

		private TaskHost taskHost;

		private IDtsConnectionService connectionService;

		/// <summary>
		/// Forces the type initializer of each type that Utils.GetLoadedTypes returns for this
		/// assembly to run the first time this class is used, before any editor instance exists.
		/// </summary>
		static ScriptTaskPlusUI()
		{
			foreach (var type in Utils.GetLoadedTypes(Assembly.GetExecutingAssembly()))
				RuntimeHelpers.RunClassConstructor(type.TypeHandle);
		}

		public ScriptTaskPlusUI()
		{
		}

		ContainerControl IDtsTaskUI.GetView()
		{
			// taskHost is assigned only at the end of a successful Initialize, so null here means
			// Initialize was not called or threw.
			if (taskHost == null)
			{
				throw new Exception(Res.ScriptTaskPlus.TaskNotInitialized);
			}
			return new ScriptTaskForm(taskHost, connectionService, (DTSBaseTaskUI) base.GetView());
		}

		void IDtsTaskUI.Initialize(TaskHost taskHost, IServiceProvider serviceProvider)
		{
			if (taskHost == null)
			{
				throw new ArgumentNullException(@"taskHost", Res.Common.CantInitializeToNull);
			}
			if (!(taskHost.InnerObject is ScriptTask))
			{
				throw new ArgumentException(Res.ScriptTaskPlus.MustInitializeToTask, "taskHost");
			}
			if (serviceProvider == null)
			{
				throw new ApplicationException(Res.Common.ServiceProviderRequired);
			}
			this.serviceProvider = serviceProvider;
			connectionService = serviceProvider.GetService(typeof (IDtsConnectionService)) as IDtsConnectionService;
			if (connectionService == null)
			{
				throw new ApplicationException(string.Format(Res.Common.CantAccess, "IDtsConnectionService"));
			}
			// Assigned only after every check has passed, which is what GetView's null check
			// relies on.
			this.taskHost = taskHost;
			// The base editor is initialized last, so GetView's call to base.GetView sees the same
			// host.
			base.Initialize(taskHost, serviceProvider);
		}

		public void New(IWin32Window parentWindow)
		{
			// On paste, SetUniqueScriptProjectName is called on the pasted task; serviceProvider
			// must already be set by Initialize.
			if (UtilsUI.IsPasteActive(serviceProvider))
			{
				((ScriptTask) (WelreRio.SqlServer.SSIS.ScriptTaskPlus) taskHost.InnerObject).SetUniqueScriptProjectName();
			}
		}
	}
}
