/*
 * Hooks the Sage connection form into the SSIS designer. Both new and edit requests open the form
 * on an independent copy of the connection. Only an OK result writes the edited connection string
 * and passwords back to the connection manager.
 */
namespace WelreRio.SqlServer.SSIS
{
	using Microsoft.DataTransformationServices.Design;
	using Microsoft.SqlServer.Dts.Design;
	using Microsoft.SqlServer.Dts.Runtime;
	using Microsoft.SqlServer.Dts.Runtime.Design;
	using System.ComponentModel;
	using System.Reflection;
	using System.Windows.Forms;


	[EditorBrowsable(EditorBrowsableState.Never)]
	public class SageConnectionManagerUI : ConnectionManagerUI
	{
		public SageConnectionManagerUI() : base()
		{
		}

		public override bool Edit(IWin32Window parentWindow, Connections connections, ConnectionManagerUIArgs connectionUIArg)
		{
			return EditHelper(parentWindow);
		}

		public override bool New(IWin32Window parentWindow, Connections connections, ConnectionManagerUIArgs connectionUIArg)
		{
			// During a paste, no name is set and no dialog is shown, and creation is reported as
			// successful.
			if (UtilsUI.IsPasteActive(ServiceProvider))
				return true;

			UtilsUI.SetConnectionName(connections, ConnectionManager, Res.Connections.SageDisplayName);
			return EditHelper(parentWindow);
		}

		private bool EditHelper(IWin32Window parentWindow)
		{
			bool bModified = false;

			using (SageConnectionManagerForm dlg = new SageConnectionManagerForm(ConnectionManager, ServiceProvider))
			{
				// The form edits this acquired connection rather than the manager, so Cancel
				// leaves the manager unchanged.
				dlg.Connection = (Sage.Connection)UtilsUI.AcquireIndependentConnection(ConnectionManager);
				if (DesignUtils.ShowDialog(dlg, parentWindow, ServiceProvider) == DialogResult.OK)
				{
					// ErrorCollectionService is a non-public property of the base type, so it is
					// read by reflection. It is then passed with the connection string to
					// ClearAndSetExpression, which is also invoked by reflection.
					IErrorCollectionService errorCollectionService = (IErrorCollectionService)GetType().BaseType.InvokeMember("ErrorCollectionService", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.GetProperty, null, this, new object[0]);
					typeof(ConnectionManagerUtils).InvokeMember("ClearAndSetExpression", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.InvokeMethod, null, null, new object[]{ConnectionManager, dlg.Connection.m_connectionString, errorCollectionService});
					// The passwords are written to the manager's properties separately from the
					// connection string.
					ConnectionManager.Properties["ServerPassword"].SetValue(ConnectionManager, dlg.Connection.ServerPassword);
					ConnectionManager.Properties["ProxyPassword"].SetValue(ConnectionManager, dlg.Connection.ProxyPassword);
					bModified = true;
				}
				return bModified;
			}
		}
	}
}
