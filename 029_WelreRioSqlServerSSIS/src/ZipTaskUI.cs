/*
 * Serves as the designer entry point for the ZipTask editor. Initialize checks the host and
 * fetches the connection service from the service provider. GetView then builds a ZipForm from the
 * stored host and connections. GetView refuses to run until Initialize has succeeded. New and
 * Delete do nothing.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;
using WelreRio.SqlServer.SSIS.Properties;

namespace WelreRio.SqlServer.SSIS
{
	#region Task UI
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class ZipTaskUI : IDtsTaskUI
	{
		#region Fields
		private TaskHost			taskHost;
		private IDtsConnectionService	connections;
		#endregion
		#region Ctor
		public ZipTaskUI()
		{
		}
		#endregion
		#region IDtsTaskUI Members
		public void Delete(IWin32Window parentWindow)
		{
		}

		public ContainerControl GetView()
		{
			// taskHost is null until Initialize completes, so this guard fires when Initialize was
			// skipped or threw.
			if(taskHost == null)
				throw new Exception(Res.Zip.TaskNotInitialized);
			return new ZipForm(taskHost, connections);
		}

		public void Initialize(TaskHost taskHost, IServiceProvider serviceProvider)
		{
			// test task
			if(taskHost == null)
				throw new ArgumentNullException("taskHost", Res.Common.CantInitializeToNull);
			if(!(taskHost.InnerObject is ZipTask))
				throw new ArgumentException(Res.Zip.MustInitializeToTask);
			//
			if(serviceProvider == null)
				throw new ApplicationException(Res.Common.ServiceProviderRequired);
			// The host is stored only after every check passes, so a failed Initialize leaves
			// taskHost null and GetView keeps throwing.
			connections	= serviceProvider.GetService(typeof(IDtsConnectionService)) as IDtsConnectionService;
			if(connections == null)
				throw new ApplicationException( string.Format(Res.Common.CantAccess, "IDtsConnectionService"));
			//
			this.taskHost = taskHost;
		}

		public void New(IWin32Window parentWindow)
		{
		}
		#endregion
	}
	#endregion
}
