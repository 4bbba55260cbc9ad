using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;
using System.ComponentModel;
using System.Windows.Forms;

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// UI editor for CDC Task Plus.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class CDCTaskUI : IDtsTaskUI
	{
		private TaskHost th;

		private IDtsConnectionService cs;

		/// <summary>
		/// Deleting the task needs no UI work.
		/// </summary>
		public void Delete(IWin32Window parentWindow)
		{
        }

		/// <summary>
		/// Gets the view to use when displaying the task editor.
		/// </summary>
		/// <returns>ContainerControl to use in LoadBuiltInUI.</returns>
		public ContainerControl GetView()
		{
			if (th == null)
			{
				throw new System.Exception(Res.CDCTaskPlus.TaskNotInitialized);
			}
			return new CDCTaskPlusForm(th, cs);
		}

		/// <summary>
		/// Initializes the TaskUI. Called before any other method.
		/// </summary>
		/// <param name="taskHost">The task being edited.</param>
		/// <param name="serviceProvider">A service provider that can be used to get services.</param>
		public void Initialize(TaskHost taskHost, System.IServiceProvider serviceProvider)
		{
			if (taskHost == null)
			{
				throw new System.ArgumentNullException("taskHost", Res.Common.CantInitializeToNull);
			}
			if (!(taskHost.InnerObject is CDCTaskPlus))
			{
				throw new System.ArgumentException(Res.CDCTaskPlus.MustInitializeToTask, "taskHost");
			}
			if (serviceProvider == null)
			{
				throw new System.ApplicationException(Res.Common.ServiceProviderRequired);
			}
			// The connection service is required, and it is passed to the form as its connections
			// argument.
			cs = serviceProvider.GetService(typeof(IDtsConnectionService)) as IDtsConnectionService;
			if (cs == null)
			{
				throw new System.ApplicationException(string.Format(Res.Common.CantAccess, "IDtsConnectionService"));
			}
			th = taskHost;
		}

		/// <summary>
		/// Creating the task needs no UI work.
		/// </summary>
		public void New(IWin32Window parentWindow)
		{
        }
	}
}
