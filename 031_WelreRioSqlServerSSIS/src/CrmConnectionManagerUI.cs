/*
 * Supplies the SSIS design-time dialog for a CRM connection manager. Both New and Edit open
 * CrmConnectionManagerForm on a connection acquired from the manager. Only when the dialog returns
 * OK are the connection string and the two passwords written back to ConnectionManager.
 */
using Microsoft.DataTransformationServices.Design;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;

using WelreRio.Dynamics.Crm;
using Microsoft.SqlServer.Dts.Design;

namespace WelreRio.SqlServer.SSIS
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class CrmConnectionManagerUI : ConnectionManagerUI
	{
		public CrmConnectionManagerUI()
		{
		}

		public override bool Edit(IWin32Window parentWindow, Connections connections, ConnectionManagerUIArgs connectionUIArg)
		{
			return NewOrEdit(parentWindow);
		}

		public override bool New(IWin32Window parentWindow, Connections connections, ConnectionManagerUIArgs connectionUIArg)
		{
			// During a paste the dialog is skipped and success is reported, so the pasted manager
			// keeps the settings it already has.
			if (UtilsUI.IsPasteActive(ServiceProvider))
			{
				return true;
			}

			// Always start with default name
			UtilsUI.SetConnectionName(connections, ConnectionManager, Res.Connections.CrmDisplayName);

			return NewOrEdit(parentWindow);
		}

		private bool NewOrEdit(IWin32Window parentWindow)
		{
			bool result = false;

			using (CrmConnectionManagerForm form = new CrmConnectionManagerForm(ConnectionManager, ServiceProvider))
			{
				// Edits made in the form reach ConnectionManager only through the writes below,
				// which run only when the dialog returns OK.
				form.Connection = (Connection)UtilsUI.AcquireIndependentConnection(ConnectionManager);

				if (DesignUtils.ShowDialog(form, parentWindow, ServiceProvider) == DialogResult.OK)
				{
					// Neither the base class's ErrorCollectionService property nor
					// SaveConnectionManagerProperties is called directly here, so both are reached
					// by reflection. The service is passed along with the form's connection string
					// so that save errors can be reported.
					IErrorCollectionService errorCollectionService = (IErrorCollectionService)GetType().BaseType.InvokeMember("ErrorCollectionService", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.GetProperty, null, this, new object[] { });
					typeof(ConnectionManagerUtils).InvokeMember("SaveConnectionManagerProperties", BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.InvokeMethod, null, null, new object[] { ConnectionManager, form.Connection.m_connectionString, errorCollectionService });

					// Save the strip secure password as the real property value.
					ConnectionManager.Properties["ServerPassword"].SetValue(ConnectionManager, form.Connection.ServerPassword);
					ConnectionManager.Properties["ProxyPassword"].SetValue(ConnectionManager, form.Connection.ProxyPassword);

					result = true;
				}
			}

			return result;
		}
	}
}
