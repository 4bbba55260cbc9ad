/*
 * Opens the SSH connection dialog when a connection manager is created or edited in the designer
 * and, on OK, writes the edited settings back to that manager. New first names the manager and
 * skips the dialog during a paste. Both paths end in EditInternal.
 */
using System.Windows.Forms;
using Microsoft.SqlServer.Dts.Design;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;
using Microsoft.DataTransformationServices.Design;
using System.ComponentModel;
using System.Reflection;

namespace WelreRio.SqlServer.SSIS
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class SshConnectionManagerUI : ConnectionManagerUI
	{
		#region Constructors
		public SshConnectionManagerUI()
		{
		}
		#endregion

		#region Methods
		public override bool Edit(IWin32Window parentWindow, Connections connections, ConnectionManagerUIArgs connectionUIArg)
		{
			return EditInternal(parentWindow);
		}
		public override bool New(IWin32Window parentWindow, Connections connections, ConnectionManagerUIArgs connectionUIArg)
		{
			// A pasted manager keeps its copied settings and is accepted without showing the
			// dialog.
			if (UtilsUI.IsPasteActive(ServiceProvider))
				return true;

			UtilsUI.SetConnectionName(connections, ConnectionManager, Res.Connections.SshDisplayName);
			return EditInternal(parentWindow);
		}
		private bool EditInternal(IWin32Window parentWindow)
		{
			bool result = false;
			using (SshConnectionManagerForm form = new SshConnectionManagerForm(ConnectionManager, ServiceProvider))
			{
				// The form edits a separate connection object, so ConnectionManager changes only
				// when the user presses OK.
				form.Connection = (SshClientConnection2)UtilsUI.AcquireIndependentConnection(ConnectionManager);
				if (DesignUtils.ShowDialog(form, parentWindow, ServiceProvider) == DialogResult.OK)
				{
					// Reads the base class's non-public error collection, then passes it with the
					// edited connection string to a static helper on ConnectionManagerUtils.
					IErrorCollectionService errors = (IErrorCollectionService)GetType().BaseType.InvokeMember("ConnectionManagerErrors", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.GetProperty, null, this, null);
					typeof(ConnectionManagerUtils).InvokeMember("SetConnectionStringHelper", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.InvokeMethod, null, null, new object[] { ConnectionManager, form.Connection.m_connectionString, errors });
					// The two passwords and the passphrase are set one by one through the
					// Properties collection.
					ConnectionManager.Properties["ServerPassword"].SetValue(ConnectionManager, form.Connection.ServerPassword);
					ConnectionManager.Properties["ServerPassphrase"].SetValue(ConnectionManager, form.Connection.ServerPassphrase);
					ConnectionManager.Properties["ProxyPassword"].SetValue(ConnectionManager, form.Connection.ProxyPassword);
					result = true;
				}
			}
			return result;
		}
		#endregion
	}
}
