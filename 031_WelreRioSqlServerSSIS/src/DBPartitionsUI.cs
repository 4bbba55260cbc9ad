/*
 * Entry point the designer uses to edit a DBPartitions task. Initialize checks that the host wraps
 * that task and that a connection service can be obtained, then stores both. GetView must be
 * called after Initialize; it builds a new DBPartitionsForm on each call and passes the connection
 * service as the connections. Delete and New do nothing.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;
using Microsoft.SqlServer.Dts.Tasks;
using WelreRio.SqlServer.SSIS;

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// UI entry point
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)] 
	public class DBPartitionsUI : IDtsTaskUI
	{
        TaskHost taskHost;
        IDtsConnectionService connsvc;

		// ctor
		public DBPartitionsUI()
		{
		}

        // IDtsTaskUI methods

        public void Delete(IWin32Window parentWindow)
        {
        }

        public System.Windows.Forms.ContainerControl GetView()
        {
            // Guards against GetView being called before Initialize has succeeded.
            if (taskHost == null)
                throw new Exception(Res.DBPartitions.TaskNotInitialized);

			return new DBPartitionsForm(taskHost, connsvc);
        }

        public void Initialize(TaskHost taskHost,
                               System.IServiceProvider serviceProvider)
        {
            if (taskHost == null)
                throw new System.ArgumentNullException(IM.S.A.a<I>("65694024388558694241546136013367331419131779452842U1"), Res.Common.CantInitializeToNull);

			if (!(taskHost.InnerObject is DBPartitions))
				throw new System.ArgumentException(Res.DBPartitions.MustInitializeToTask, IM.S.A.a<I>("656940243885586942415461360133673226484542432725835294451"));

			if (serviceProvider == null)
				throw new System.ApplicationException(Res.Common.ServiceProviderRequired);

			connsvc = serviceProvider.GetService(typeof(IDtsConnectionService)) as IDtsConnectionService;

			if (connsvc == null)
				throw new System.ApplicationException(string.Format(Res.Common.CantAccess,IM.S.A.a<I>("656940243885586942415461360133672758785727484415461")));

            // The host is stored last, so if a first Initialize fails, the host stays unset and
            // GetView keeps throwing.
            this.taskHost = taskHost;
        }

        public void New(IWin32Window parentWindow)
        {
        }        
	}
}
