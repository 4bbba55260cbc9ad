/*
 * Connects the SSIS designer to the AmazonS3 task editor. Initialize must run first: it checks the
 * host and service provider, then stores the task host and the IDtsConnectionService. GetView then
 * passes both into a new AmazonS3Form for each call. New and Delete do nothing.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;
using ExceptionMessageBox = Microsoft.NetEnterpriseServers.ExceptionMessageBox;

namespace WelreRio.SqlServer.SSIS {
    [EditorBrowsable(EditorBrowsableState.Never)]
	public class AmazonS3TaskUI : IDtsTaskUI
	{
		#region "Member Variables"
		TaskHost m_task;
		IDtsConnectionService m_connectionService;
		#endregion

		public AmazonS3TaskUI()
		{
		}

		#region "IDtsTaskUI Members"
		public void Delete(IWin32Window parentWindow)
		{
		}
		/// <summary>
		/// m_task is assigned only after every check passes. If any check throws, it stays null and
		/// GetView refuses to build a form.
		/// </summary>
		public void Initialize(TaskHost taskHost, System.IServiceProvider serviceProvider)
		{
            if (taskHost == null)
                throw new ArgumentNullException ("taskHost", Res.Common.CantInitializeToNull);

            if (!(taskHost.InnerObject is AmazonS3Task))
				throw new ArgumentException (Res.AmazonS3.MustInitializeToTask, "taskHost");
			if (serviceProvider == null)
                throw new ApplicationException(Res.Common.ServiceProviderRequired);

            // The form rejects a null connections argument, so this lookup must succeed before a
            // view can be created.
            m_connectionService = serviceProvider.GetService(typeof(IDtsConnectionService)) as IDtsConnectionService;
			if (m_connectionService == null)
				throw new ApplicationException (string.Format(Res.Common.CantAccess, "IDtsConnectionService"));
			m_task = taskHost;
		}
		public System.Windows.Forms.ContainerControl GetView()
		{
			if (m_task == null)
                throw new Exception (Res.AmazonS3.TaskNotInitialized);

			return new AmazonS3Form (m_task, m_connectionService);
		}

		public void New(IWin32Window parentWindow)
		{
		}
		#endregion
	}
}
