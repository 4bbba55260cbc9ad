/*
 * Hooks the AX connection dialog into the SSIS designer. New and Edit both open the dialog through
 * ShowDialog. Only when the user confirms with OK does ShowDialog write the dialog's connection
 * string into the connection manager, by reflection on non-public designer members, and set the
 * proxy password as a property of its own.
 */
using System.ComponentModel;
using Microsoft.DataTransformationServices.Design;
using System.Windows.Forms;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;
using WelreRio.SqlServer.SSIS;

namespace WelreRio.SqlServer.SSIS
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class AxConnectionManagerUI : ConnectionManagerUI
	{
		public AxConnectionManagerUI()
		{
		}

		/// <summary>
		/// Returns true only when the user closes the dialog with OK.
		/// </summary>
		public override bool Edit(IWin32Window parentWindow, Connections connections, ConnectionManagerUIArgs connectionUIArg)
		{
			return ShowDialog(parentWindow);
		}

		public override bool New(IWin32Window parentWindow, Connections connections, ConnectionManagerUIArgs connectionUIArg)
		{
			// During a paste it returns true at once, without renaming the connection or showing
			// the dialog.
			if (UtilsUI.IsPasteActive(ServiceProvider))
				return true;

			// The connection is named after the AX display name before the dialog opens.
			UtilsUI.SetConnectionName(connections, ConnectionManager, Res.Connections.AxDisplayName);
			return ShowDialog(parentWindow);
		}

		private bool ShowDialog(IWin32Window parentWindow)
		{
			var result = false;

			using (var frm = new AxConnectionManagerForm(ConnectionManager, ServiceProvider))
			{
				// The form edits an independent connection, so Cancel leaves the manager
				// untouched; changes reach the manager only through the OK branch below.
				frm.Connection = (WelreRio.Dynamics.AX.Connection)UtilsUI.AcquireIndependentConnection(ConnectionManager);
				if (DesignUtils.ShowDialog(frm, parentWindow, ServiceProvider) == DialogResult.OK)
				{
					// Reads the base class's non-public ErrorCollectionService property by
					// reflection.
					Microsoft.SqlServer.Dts.Design.IErrorCollectionService errorCollectionService = (Microsoft.SqlServer.Dts.Design.IErrorCollectionService)this.GetType().BaseType.InvokeMember("ErrorCollectionService",
						System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.GetProperty,
						null, this, new object[] { });

					// Calls the static StoreConnectionStringInConnectionManager by reflection,
					// passing the manager, the form's connection string and the error service.
					typeof(ConnectionManagerUtils).InvokeMember("StoreConnectionStringInConnectionManager", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.InvokeMethod,
						null, null, new object[] { ConnectionManager, frm.Connection.m_connectionString, errorCollectionService });

					// The proxy password is set as its own manager property, in addition to the
					// stored connection string.
					ConnectionManager.Properties["ProxyPassword"].SetValue(ConnectionManager, frm.Connection.ProxyPassword);
					result = true;
				}
			}

			return result;
		}
	}
}
