using System.Reflection;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.DataTransformationServices.Design;
using Microsoft.SqlServer.Dts.Runtime.Design;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Design;

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// Design-time editor of the SMTP connection manager, which names it in its UITypeName: opens
	/// SmtpConnectionManagerForm and, on OK, stores the connection string and both passwords.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class SmtpConnectionManagerUI : ConnectionManagerUI
	{
		public override bool Edit(IWin32Window parentWindow, Connections connections, ConnectionManagerUIArgs connectionUIArg)
		{
			return doEdit(parentWindow);
		}

		public override bool New(IWin32Window parentWindow, Connections connections, ConnectionManagerUIArgs connectionUIArg)
		{
			if (UtilsUI.IsPasteActive(ServiceProvider))
				return true;

			UtilsUI.SetConnectionName(connections, ConnectionManager, Res.Connections.SmtpDisplayName);

			return doEdit(parentWindow);
		}

		private bool doEdit(IWin32Window parentWindow)
		{
			bool ret = false;

			using (SmtpConnectionManagerForm f = new SmtpConnectionManagerForm(ConnectionManager, ServiceProvider))
			{
				f.Connection = (SmtpConnection)UtilsUI.AcquireIndependentConnection(ConnectionManager);

				if (DialogResult.OK == DesignUtils.ShowDialog(f, parentWindow, ServiceProvider))
				{
					IErrorCollectionService errorCollectionService = (IErrorCollectionService)GetType().BaseType.InvokeMember
					(
						"ErrorCollectionService",
						BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.GetProperty,
						null, this, new object[] { }
					);

					typeof(ConnectionManagerUtils).InvokeMember
					(
						"ParseConnectionString",
						BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.InvokeMethod,
						null, null, new object[] { ConnectionManager, f.Connection.m_connectionString, errorCollectionService }
					);

					ConnectionManager.Properties["ServerPassword"].SetValue(ConnectionManager, f.Connection.ServerPassword);
					ConnectionManager.Properties["ProxyPassword"].SetValue(ConnectionManager, f.Connection.ProxyPassword);
					ret = true;
				}
			}

			return ret;
		}
	}
}
