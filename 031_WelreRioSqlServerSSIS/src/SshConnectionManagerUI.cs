/*
 * Provides the designer dialog for creating and editing an SSH connection manager. New returns at
 * once during a paste; otherwise it names the connection and, like Edit, goes through NewEdit.
 * NewEdit shows SshConnectionManagerForm over a separate connection object. Only on OK does it
 * write the form's connection string into the manager through
 * ConnectionManagerUtils.FillXmlProperty, which is reached by reflection, and then set the three
 * secret values one by one. The result is true only during a paste or after an OK.
 */
using System.Windows.Forms;
using System.ComponentModel;
using Microsoft.DataTransformationServices.Design;
using Microsoft.SqlServer.Dts.Design;
using dts = Microsoft.SqlServer.Dts.Runtime;

namespace WelreRio.SqlServer.SSIS
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class SshConnectionManagerUI : ConnectionManagerUI
	{
		public SshConnectionManagerUI()
		{
		}

		public override bool Edit(IWin32Window parentWindow, dts.Connections connections, dts.Design.ConnectionManagerUIArgs connectionUIArg)
		{
			return NewEdit(parentWindow);
		}

		public override bool New(IWin32Window parentWindow, dts.Connections connections, dts.Design.ConnectionManagerUIArgs connectionUIArg)
		{
			// During a paste this returns true at once, so the pasted manager is neither renamed
			// nor shown in the dialog.
			if (UtilsUI.IsPasteActive(ServiceProvider))
				return true;

			// The manager is named from the SSH display name before the dialog opens; Edit skips
			// this step, so an existing name is kept.
			UtilsUI.SetConnectionName(connections, ConnectionManager, Res.Connections.SshDisplayName);

			return NewEdit(parentWindow);
		}

		private bool NewEdit(IWin32Window parentWindow)
		{
			bool ret = false;

			using (SshConnectionManagerForm form = new SshConnectionManagerForm(ConnectionManager, ServiceProvider))
			{
				// The form edits an object obtained from the manager rather than the manager
				// itself, and nothing is copied back unless the dialog returns OK.
				form.Connection = (SshClientConnection2)UtilsUI.AcquireIndependentConnection(ConnectionManager);

				if (DesignUtils.ShowDialog(form, parentWindow, ServiceProvider) == DialogResult.OK)
				{
					// ErrorService is read as a non-public instance property of BaseType, the
					// direct parent, so a class added between this one and ConnectionManagerUI
					// would make this lookup miss.
					IErrorCollectionService errorCollection = (IErrorCollectionService)this.GetType().BaseType.InvokeMember("ErrorService", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.GetProperty, null, this, null);

					typeof(ConnectionManagerUtils).InvokeMember("FillXmlProperty", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.InvokeMethod, null, null, new object[] {
						ConnectionManager,
						form.Connection.m_connectionString,
						errorCollection
					});

					// After the connection string is filled in, each secret is set by its property
					// name from the form's connection.
					ConnectionManager.Properties["ServerPassword"].SetValue(ConnectionManager, form.Connection.ServerPassword);
					ConnectionManager.Properties["ServerPassphrase"].SetValue(ConnectionManager, form.Connection.ServerPassphrase);
					ConnectionManager.Properties["ProxyPassword"].SetValue(ConnectionManager, form.Connection.ProxyPassword);
					ret = true;
				}
			}

			return ret;
		}
	}
}
