/*
 * Designer entry point for the PGP task: Initialize checks the task host, fetches the connection
 * service and stores both, and GetView then builds a PgpForm from them. Delete and New do nothing.
 */
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;
using System;
using System.ComponentModel;
using System.Windows.Forms;
using WelreRio.SqlServer.SSIS;

namespace WelreRio.SqlServer.SSIS
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class PgpTaskUI : IDtsTaskUI
	{
		private TaskHost th;
		private IDtsConnectionService cs;

		public PgpTaskUI()
		{
		}

		public void Delete(IWin32Window parentWindow)
		{
		}

		public ContainerControl GetView()
		{
			// Calling this before a successful Initialize throws, since the host is assigned only
			// after every check passes.
			if (this.th == null)
				throw new Exception(Res.Pgp.TaskNotInitialized);
			return new PgpForm(this.th, this.cs);
		}

		public void Initialize(TaskHost taskHost, System.IServiceProvider serviceProvider)
		{
			if (taskHost == null)
				throw new ArgumentNullException("taskHost", Res.Common.CantInitializeToNull);
			if (!(taskHost.InnerObject is PgpTask))
				throw new ArgumentException(Res.Pgp.MustInitializeToTask, "taskHost");

            if (serviceProvider == null)
                throw new System.ApplicationException(Res.Common.ServiceProviderRequired);

            // A missing connection service throws here rather than leaving the view without
            // connections.
            this.cs = serviceProvider.GetService(typeof(IDtsConnectionService)) as IDtsConnectionService;
			if (this.cs == null)
				throw new System.ApplicationException(string.Format(Res.Common.CantAccess, "IDtsConnectionService"));

			th = taskHost;
		}

		public void New(IWin32Window parentWindow)
		{
		}
	}
}
