using System;
using System.Windows.Forms;
using System.ComponentModel;
using WelreRio.SqlServer.SSIS;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// Codeless UI for a control.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class ScpTaskUI : IDtsTaskUI
	{
		private TaskHost taskHost;
		private IDtsConnectionService connections;

		/// <summary>
		/// Creates a new instance of ScpTaskUI.
		/// </summary>
		public ScpTaskUI()
		{
		}

		/// <summary>
		/// This method is called when a new instance of control is added to the package.
		/// </summary>
		/// <param name="parentWindow">A window to own any forms that are displayed.</param>
		public void New(IWin32Window parentWindow)
		{
		}
		
		/// <summary>
		/// This method is called when a control is being deleted.
		/// </summary>
		/// <param name="parentWindow">A window to own any forms that are displayed.</param>
		public void Delete(IWin32Window parentWindow)
		{
		}

		/// <summary>
		/// This method is called to retrieve a windows forms style UI for the control.
		/// </summary>
		/// <returns></returns>
		public ContainerControl GetView()
		{
			if (taskHost == null)
			{
				// GetView is valid only after Initialize has set the task host.
				throw new Exception(Res.Scp.TaskNotInitialized);
			}

			return new ScpForm(taskHost, connections);
		}

		/// <summary>
		/// This method is called by completion of and after IDtsTaskUI.New() or IDtsTaskUI.Edit().
		/// </summary>
		/// <param name="taskHost">The object hosting the control.</param>
		/// <param name="serviceProvider"></param>
		public void Initialize(TaskHost taskHost, System.IServiceProvider serviceProvider)
		{
			if (taskHost == null)
			{
				throw new ArgumentNullException("taskHost", Res.Common.CantInitializeToNull);
			}

			if (!(taskHost.InnerObject is ScpTask))
			{
				throw new ArgumentException(Res.Scp.MustInitializeToTask, "taskHost");
			}

			if (serviceProvider == null)
			{
				throw new System.ApplicationException(Res.Common.ServiceProviderRequired);
			}

			// The connection service is required; it is passed on through ScpForm to ScpNode,
			// which needs it in its constructor.
			connections = serviceProvider.GetService(typeof(IDtsConnectionService)) as IDtsConnectionService;
			if (connections == null)
			{
				throw new System.ApplicationException(string.Format(Res.Common.CantAccess, "IDtsConnectionService"));
			}

			//** All internal member variables should be initialized here. **// 
			this.taskHost = taskHost;
		}
	}
}
