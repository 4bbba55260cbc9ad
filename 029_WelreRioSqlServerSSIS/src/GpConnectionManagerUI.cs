/*
 * Plugs the GP connection form into the SSIS designer. New and Edit both open the form on an
 * independent copy of the connection manager's connection. Only after OK does ShowDialog validate
 * and store the edited connection string and set the two password properties on the manager.
 */
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.DataTransformationServices.Controls;
using Microsoft.DataTransformationServices.Design;
using Microsoft.SqlServer.Dts.Design;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;

namespace WelreRio.SqlServer.SSIS
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class GpConnectionManagerUI : ConnectionManagerUI
	{
		#region Ctor
		public GpConnectionManagerUI()
		{
		}
		#endregion Ctor

		#region ConnectionManagerUI Members
		public override bool Edit(IWin32Window parentWindow, Microsoft.SqlServer.Dts.Runtime.Connections connections, ConnectionManagerUIArgs connectionUIArg)
		{
			return ShowDialog(parentWindow);
		}

		public override bool New(IWin32Window parentWindow, Microsoft.SqlServer.Dts.Runtime.Connections connections, ConnectionManagerUIArgs connectionUIArg)
		{
			// While a paste is in progress, no dialog is shown and true is returned, so the pasted
			// manager keeps the settings it arrived with.
			if (UtilsUI.IsPasteActive(ServiceProvider))
				return true;
			UtilsUI.SetConnectionName(connections, ConnectionManager, Res.Connections.GpDisplayName);
			return ShowDialog(parentWindow);
		}
		#endregion ConnectionManagerUI Members

		#region Misc
		#region ShowDialog
		private bool ShowDialog(IWin32Window owner)
		{
			var ok = false;
			using (GpConnectionManagerForm form = new GpConnectionManagerForm(ConnectionManager, ServiceProvider))
			{
				// The form edits an independent copy, so cancelling leaves the ConnectionManager
				// unchanged.
				form.Connection = (WelreRio.Dynamics.Gp.Connection)UtilsUI.AcquireIndependentConnection(ConnectionManager);
				if (Microsoft.DataTransformationServices.Design.DesignUtils.ShowDialog(form, owner, ServiceProvider) == DialogResult.OK)
				{
					// ErrorListService is a non-public property of the base class, so it is read
					// through reflection on the base type.
					IErrorCollectionService errorCollection = (IErrorCollectionService)GetType().BaseType.InvokeMember("ErrorListService",
						System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.GetProperty, null, this, new object[] { });
					// The edited connection string goes through ConnectionManagerUtils'
					// validate-and-store routine, which is reached by reflection and given the
					// error list read just above.
					typeof(ConnectionManagerUtils).InvokeMember("ValidateAndStoreConnectionString",
					 System.Reflection.BindingFlags.InvokeMethod | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic,
					 null, null, new object[] { ConnectionManager, form.Connection.m_connectionString, errorCollection });

					// Both passwords are set as their own properties after the connection string
					// has been stored.
					ConnectionManager.Properties["Password"].SetValue(ConnectionManager, form.Connection.ServerPassword);
					ConnectionManager.Properties["ProxyPassword"].SetValue(ConnectionManager, form.Connection.ProxyPassword);
					ok = true;
				}
			}
			return ok;
		}
		#endregion ShowDialog
		#endregion Misc
	}
}
