/*
 * Supplies the design-time dialog for creating and editing an EDI connection manager. New and Edit
 * both go through ShowDialog; New first gives the manager a default display name, unless a paste
 * is in progress, in which case it returns true without a dialog. ShowDialog passes the connection
 * acquired from the manager to an EDIConnectionManagerForm, which edits it. On OK, the connection
 * string and four named properties are copied back onto the manager and the method returns true.
 * Any other dialog result leaves the manager unchanged.
 */
using System.Reflection;
using System.Windows.Forms;

using Microsoft.DataTransformationServices.Design;
using Microsoft.SqlServer.Dts.Design;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;

using WelreRio.EDI;

namespace WelreRio.SqlServer.SSIS
{
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public class EDIConnectionManagerUI : ConnectionManagerUI
	{
		public EDIConnectionManagerUI()
			: base()
		{
		}

		public override bool New(IWin32Window parentWindow, Connections connections, ConnectionManagerUIArgs connectionUIArg)
		{
			if (UtilsUI.IsPasteActive(ServiceProvider)) return true;
			UtilsUI.SetConnectionName(connections, ConnectionManager, Res.Connections.EDIDisplayName);
			return ShowDialog(parentWindow, connections);
		}

		public override bool Edit(IWin32Window parentWindow, Connections connections, ConnectionManagerUIArgs connectionUIArg)
		{
			return ShowDialog(parentWindow, connections);
		}

		private bool ShowDialog(IWin32Window parentWindow, Connections connections)
		{
			using (EDIConnectionManagerForm f = new EDIConnectionManagerForm(ServiceProvider))
			{
				// Requires the inner object's type to carry a DtsConnectionAttribute, because the
				// first element of the lookup result is taken directly; its DisplayName becomes
				// the dialog title.
				DtsConnectionAttribute dtsConnectionAttribute =
					(DtsConnectionAttribute)ConnectionManager.InnerObject.GetType().GetCustomAttributes(typeof(DtsConnectionAttribute), false)[0];
				f.Text = dtsConnectionAttribute.DisplayName;
                // The form edits this Connection object, and after OK its values are read back
                // from f.Connection.
                f.Connection = (Connection)ConnectionManager.AcquireConnection(null);

				if (DesignUtils.ShowDialog(f, parentWindow, ServiceProvider) == DialogResult.OK)
				{
					//	do this in order to properly set validate external metadata
					IErrorCollectionService errorCollectionService = (IErrorCollectionService)GetType().BaseType.InvokeMember(
						"ErrorCollectionService",
						BindingFlags.GetProperty | BindingFlags.Instance | BindingFlags.NonPublic,
						null,
						this,
						new object[] { });

					// The target argument is null because the member is static, and the flags
					// include NonPublic so the member is found whatever its visibility; the
					// argument array must match its parameter order of manager, connection string
					// and error service.
					typeof(ConnectionManagerUtils).InvokeMember(
					"SetConnectionString",
						BindingFlags.InvokeMethod | BindingFlags.Public | BindingFlags.Static | BindingFlags.NonPublic,
						null,
						null,
                        new object[] { ConnectionManager, f.Connection.ConnectionString, errorCollectionService });

                    // Properties are looked up by name, so these strings must match property names
                    // the connection manager exposes; the values are written after the connection
                    // string.
                    ConnectionManager.Properties["Configuration"].SetValue(ConnectionManager, f.Connection?.Configuration);
                    ConnectionManager.Properties["ColumnLength"].SetValue(ConnectionManager, f.Connection?.ColumnLength);
                    ConnectionManager.Properties["ConfigurationHash"].SetValue(ConnectionManager, f.Connection?.ConfigurationHash);
                    ConnectionManager.Properties["CodePage"].SetValue(ConnectionManager, f.Connection?.CodePage);
                
                    return true;
				}
			}

			// Reached on Cancel or any non-OK result.
			return false;
		}

	}
}
