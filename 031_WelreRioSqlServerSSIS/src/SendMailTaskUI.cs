/*
 * Entry point the designer uses to edit a send mail task. Initialize checks that the host wraps a
 * SendMailTask and that an IDtsConnectionService is available, then stores both. GetView builds a
 * SendMailForm from them, so Initialize must succeed first. Delete and New do nothing.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.Windows.Forms;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;

namespace WelreRio.SqlServer.SSIS
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class SendMailTaskUI : IDtsTaskUI
	{
		private TaskHost taskHost;

		private IDtsConnectionService connectionService;

		public SendMailTaskUI()
		{
		}

		public void Delete(IWin32Window parentWindow)
		{
		}

		public ContainerControl GetView()
		{
			if (taskHost == null)
			{
				throw new Exception(Res.SendMail.TaskNotInitialized);
			}
			// The connection service is passed as the form's connections argument, which the form
			// rejects when null.
			return new SendMailForm(taskHost, connectionService);
		}

		public void Initialize(TaskHost taskHost, IServiceProvider serviceProvider)
		{
			if (taskHost == null)
			{
				throw new ArgumentNullException(@"taskHost", Res.Common.CantInitializeToNull);
			}
			if (!(taskHost.InnerObject is SendMailTask))
			{
				throw new ArgumentException(Res.SendMail.MustInitializeToTask, @"taskHost");
			}
			if (serviceProvider == null)
			{
				throw new ApplicationException(Res.Common.ServiceProviderRequired);
			}
			connectionService = serviceProvider.GetService(typeof (IDtsConnectionService)) as IDtsConnectionService;
			if (connectionService == null)
			{
				throw new ApplicationException(string.Format(Res.Common.CantAccess, "IDtsConnectionService"));
			}
			// Set last, so a failed check leaves the object uninitialized and GetView throws.
			this.taskHost = taskHost;
		}

		public void New(IWin32Window parentWindow)
		{
		}
	}
}
