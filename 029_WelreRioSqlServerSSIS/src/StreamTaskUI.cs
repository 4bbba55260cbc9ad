/*
 * Provides the designer entry point for the stream task. Initialize must run first: it checks that
 * the host wraps a StreamTask, fetches IDtsConnectionService from the service provider and stores
 * both. GetView then builds a StreamForm from these stored values and throws if Initialize never
 * succeeded. Delete and New do nothing.
 */
namespace WelreRio.SqlServer.SSIS
{
	using System;
	using System.ComponentModel;
	using System.Windows.Forms;
	using Microsoft.SqlServer.Dts.Runtime;
	using Microsoft.SqlServer.Dts.Runtime.Design;

	[EditorBrowsable(EditorBrowsableState.Never)]
	public class StreamTaskUI : IDtsTaskUI
    {
		private TaskHost       taskHost        = null;
		private IDtsConnectionService connections = null;

		public StreamTaskUI()
		{}

		#region IDtsTaskUI Members
		public void Delete(IWin32Window parentWindow)
		{}

		public ContainerControl GetView()
		{
			if (this.taskHost == null)
				throw new Exception(Res.Stream.TaskNotInitialized);

			return new StreamForm(taskHost, connections);
		}

		public void Initialize(TaskHost taskHost, System.IServiceProvider serviceProvider)
		{
			if (taskHost == null)
				throw new ArgumentNullException("taskHost", Res.Common.CantInitializeToNull);

			if (!(taskHost.InnerObject is StreamTask))
				throw new ArgumentException(Res.Stream.MustInitializeToTask, "taskHost");

			if (serviceProvider == null)
				throw new ApplicationException(Res.Common.ServiceProviderRequired);

			// The as cast turns a missing or differently typed service into null, which the next
			// check reports as an ApplicationException.
			this.connections = serviceProvider.GetService(typeof (IDtsConnectionService)) as IDtsConnectionService;
			if (connections == null)
				throw new ApplicationException(string.Format(Res.Common.CantAccess, "IDtsConnectionService"));

			this.taskHost = taskHost;
		}

		public void New(IWin32Window parentWindow)
		{}
		#endregion
	}
}
