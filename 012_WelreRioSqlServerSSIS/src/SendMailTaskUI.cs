/*
 * Connects a SendMailTask to its editor. Initialize checks that the host wraps a SendMailTask and
 * that the service provider supplies an IDtsConnectionService, then stores both. GetView builds a
 * SendMailForm from them, so Initialize must run first or GetView throws.
 */
using System;
using System.Windows.Forms;

using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;

namespace WelreRio.SqlServer.SSIS
{
	[System.ComponentModel.EditorBrowsable( System.ComponentModel.EditorBrowsableState.Never )]
	public class SendMailTaskUI : IDtsTaskUI
	{
		TaskHost m_task;
		IDtsConnectionService m_connectionService;

		#region IDtsTaskUI Members

		/// <summary>
		/// Adding or removing the task needs no dialog work, so New and Delete are empty.
		/// </summary>
		public void New(IWin32Window parentWindow)
		{
		}

		public void Delete(IWin32Window parentWindow)
		{
		}

		public void Initialize(TaskHost taskHost, IServiceProvider serviceProvider)
		{
			if ( taskHost == null )
			{
				throw new ArgumentNullException( "taskHost", Res.Common.CantInitializeToNull );
			}
			if ( !( taskHost.InnerObject is SendMailTask ) )
			{
				throw new ArgumentException( Res.SendMail.MustInitializeToTask, "taskHost" );
			}
			if ( serviceProvider == null )
			{
				throw new ApplicationException( Res.Common.ServiceProviderRequired );
			}
			m_connectionService = serviceProvider.GetService( typeof( IDtsConnectionService ) ) as IDtsConnectionService;
			if ( m_connectionService == null )
			{
				throw new ApplicationException( string.Format( Res.Common.CantAccess, "IDtsConnectionService" ) );
			}

			m_task = taskHost;
		}

		public ContainerControl GetView()
		{
			if ( m_task == null )
			{
				throw new Exception( Res.SendMail.TaskNotInitialized );
			}

			return new SendMailForm( m_task, m_connectionService );
		}

		#endregion
	}
}
