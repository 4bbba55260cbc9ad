/*
 * Adds the LDAP connection manager's design-time editing. New names the connection and opens the
 * dialog, while Edit opens it directly, and both use one routine. After OK that routine writes the
 * connection string and ServerPassword back into the manager; Cancel leaves it untouched.
 */
using WelreRio.Ldap;
using Microsoft.DataTransformationServices.Design;
using Microsoft.SqlServer.Dts.Design;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;
using System.ComponentModel;
using System.Windows.Forms;

namespace WelreRio.SqlServer.SSIS
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class LdapConnectionManagerUI : ConnectionManagerUI
	{
		public LdapConnectionManagerUI() :
			base()
		{
		}

		public override bool Edit(IWin32Window parentWindow, Connections connections, ConnectionManagerUIArgs connectionUIArg)
		{
			return _edit(parentWindow);
		}

		public override bool New(IWin32Window parentWindow, Connections connections, ConnectionManagerUIArgs connectionUIArg)
		{
			// A paste in progress accepts the new manager without naming it or showing the dialog.
			if (UtilsUI.IsPasteActive(ServiceProvider))
				return true;

			UtilsUI.SetConnectionName(connections, ConnectionManager, Res.Connections.LdapDisplayName);

			return _edit(parentWindow);
		}

		bool _edit(IWin32Window parentWindow)
		{
			bool rc = false;

			using (LdapConnectionManagerForm form = new LdapConnectionManagerForm(ConnectionManager, ServiceProvider))
			{
				// The form edits the connection returned by UtilsUI.AcquireIndependentConnection.
				form.Connection = (Connection)UtilsUI.AcquireIndependentConnection(ConnectionManager);

				if (DesignUtils.ShowDialog(form, parentWindow, ServiceProvider) == DialogResult.OK)
				{
					// The non-public ErrorCollectionService of the base class is read by
					// reflection.
					IErrorCollectionService es = (IErrorCollectionService)this.GetType().BaseType.InvokeMember(
						"ErrorCollectionService",
						System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.GetProperty |
						System.Reflection.BindingFlags.NonPublic, null, this, new object[] { });

					{
						// The form's m_connectionString field is applied through the reflected
						// SetConnectionManagerProperty.
						typeof(ConnectionManagerUtils).InvokeMember(
							"SetConnectionManagerProperty",
							System.Reflection.BindingFlags.InvokeMethod |
							System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public |
							System.Reflection.BindingFlags.NonPublic, null, null, new object[]
								{
									ConnectionManager,
									form.Connection.m_connectionString,
									es
								});
					}

					// ServerPassword is also stored as its own property.
					ConnectionManager.Properties["ServerPassword"].SetValue(ConnectionManager, form.Connection.ServerPassword);

					rc = true;
				}
			}

			return rc;
		}
	}
}
