using System.Reflection;
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.DataTransformationServices.Design;
using Microsoft.SqlServer.Dts.Runtime.Design;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Design;

namespace WelreRio.SqlServer.SSIS
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class Pop3ConnectionManagerUI : ConnectionManagerUI
	{
		/// <summary>
		/// Called when connection manager dialog is called for modifing existing one.
		/// </summary>
		/// <param name="parentWindow">Parent window.</param>
		/// <param name="connections">Connections.</param>
		/// <param name="connectionUIArg">Connection manager UI arguments.</param>
		/// <returns>True if OK, False if Cancel</returns>
		public override bool Edit(IWin32Window parentWindow, Connections connections, ConnectionManagerUIArgs connectionUIArg)
		{
			// Edit and New share the same dialog flow.
			return doEdit(parentWindow);
		}

		/// <summary>
		/// Called when connection manager dialog is called for adding new one.
		/// </summary>
		/// <param name="parentWindow">Parent window.</param>
		/// <param name="connections">Connections.</param>
		/// <param name="connectionUIArg">Connection manager UI arguments.</param>
		/// <returns>True if OK, False if Cancel</returns>
		public override bool New(IWin32Window parentWindow, Connections connections, ConnectionManagerUIArgs connectionUIArg)
		{
			// ignore if already pasted from configuration
			if (UtilsUI.IsPasteActive(ServiceProvider))
				return true;

			// A new manager gets its default display name before the dialog opens.
			UtilsUI.SetConnectionName(connections, ConnectionManager, Res.Connections.Pop3DisplayName);

			// Proceed with edit.
			return doEdit(parentWindow);
		}

		private bool doEdit(IWin32Window parentWindow)
		{
			bool ret = false;

			// The form works on an independent copy of the connection. The manager changes only
			// when the user confirms with OK.
			using (Pop3ConnectionManagerForm f = new Pop3ConnectionManagerForm(ConnectionManager, ServiceProvider))
			{
				f.Connection = (Pop3Connection)UtilsUI.AcquireIndependentConnection(ConnectionManager);

				// On Cancel nothing is written back, and false is returned.
				if (DialogResult.OK == DesignUtils.ShowDialog(f, parentWindow, ServiceProvider))
				{
					// ErrorCollectionService is not public on the base class, so it is read by
					// reflection. A change to that member's name breaks this call at run time.
					IErrorCollectionService errorCollectionService = (IErrorCollectionService)GetType().BaseType.InvokeMember
					(
						"ErrorCollectionService",
						BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.GetProperty,
						null, this, new object[] { }
					);

					// This pushes the edited connection string into the manager's properties.
					// Parse errors go to the error collection service retrieved above.
					typeof(ConnectionManagerUtils).InvokeMember
					(
						"ParseConnectionString",
						BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.InvokeMethod,
						null, null, new object[] { ConnectionManager, f.Connection.m_connectionString, errorCollectionService }
					);

					// The passwords are written straight to their properties after parsing, not
					// through the connection string, so they are kept apart from it.
					ConnectionManager.Properties["ServerPassword"].SetValue(ConnectionManager, f.Connection.ServerPassword);
                    ConnectionManager.Properties["ProxyPassword"].SetValue(ConnectionManager, f.Connection.ProxyPassword);
                    ret = true;
				}
			}

			return ret;
		}
	}
}
