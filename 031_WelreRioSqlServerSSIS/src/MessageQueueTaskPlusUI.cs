/*
 * Connects the designer to the MessageQueueTaskPlus editor dialog. Initialize must run first: it
 * checks the host and the service provider, fetches the connection service and stores both, and
 * GetView then builds the form from them. Delete and New do nothing.
 */
using System;
using System.Windows.Forms;
using Microsoft.SqlServer.Dts.Runtime.Design;
using Microsoft.SqlServer.Dts.Runtime;


namespace WelreRio.SqlServer.SSIS
{
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]	
    public class MessageQueueTaskPlusUI : IDtsTaskUI
	{
		TaskHost taskHost;
		IDtsConnectionService connMgr;

		public MessageQueueTaskPlusUI()
		{}

		public void Delete(IWin32Window parentWindow)
		{
		}

		public ContainerControl GetView()
		{
			// Without a prior successful Initialize, taskHost is still null and no form can be
			// built.
			if(taskHost == null)
			{
				throw new Exception(Res.MessageQueue.TaskNotInitialized);
			}

			return new MessageQueueTaskPlusForm(taskHost, connMgr);
		}

		public void Initialize(TaskHost taskHost, System.IServiceProvider serviceProvider)
		{
			if (taskHost == null)
			{
				throw new ArgumentNullException("taskHost", Res.Common.CantInitializeToNull);
			}

			if(!(taskHost.InnerObject is MessageQueueTaskPlus)) 
			{
				throw new ArgumentException(Res.MessageQueue.MustInitializeToTask, "taskHost");
			}

			if (serviceProvider == null)
			{
				throw new System.ApplicationException(Res.Common.ServiceProviderRequired);
			}

			this.connMgr = serviceProvider.GetService(typeof(IDtsConnectionService)) as IDtsConnectionService;
			if (this.connMgr == null)
			{
				throw new System.ApplicationException(string.Format(Res.Common.CantAccess, "IDtsConnectionService"));
			}

			// The host is stored only after every check has passed, so if the first Initialize
			// fails, GetView still throws.
			this.taskHost = taskHost;
		}

		public void New(IWin32Window parentWindow)
		{
		}
	}
}
