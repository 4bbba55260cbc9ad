/*
 * Backs the designer's create and edit actions for a connection manager. Both New and Edit end in
 * ShowConnectionDialog, which opens a form on a connection object taken from the manager. Only
 * when the form closes with OK does it push the connection string and three password values back
 * onto the manager.
 */
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.DataTransformationServices.Design;
using Microsoft.SqlServer.Dts.Design;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;

namespace WelreRio.SqlServer.SSIS
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class FtpsConnectionManagerUI : ConnectionManagerUI
	{
		public FtpsConnectionManagerUI()
		{

		}

		public override bool Edit(IWin32Window parentWindow, Connections connections, ConnectionManagerUIArgs connectionUIArg)
		{
			return ShowConnectionDialog(parentWindow);
		}

		public override bool New(IWin32Window parentWindow, Connections connections, ConnectionManagerUIArgs connectionUIArg)
		{
			// When a paste is in progress it reports success at once, without setting a name or
			// showing the dialog.
			if (UtilsUI.IsPasteActive(base.ServiceProvider))
			{
				return true;
			}
			UtilsUI.SetConnectionName(connections, base.ConnectionManager, Res.Connections.FtpsDisplayName);
			return ShowConnectionDialog(parentWindow);
		}

		private bool ShowConnectionDialog(IWin32Window parentWindow)
		{
			bool result = false;
			using (FtpsConnectionManagerForm form = new FtpsConnectionManagerForm(base.ConnectionManager, base.ServiceProvider))
			{
				// The form edits this connection object, and the manager's properties are written
				// only inside the OK branch below.
				form.Connection = (FtpsClientConnection2)UtilsUI.AcquireIndependentConnection(base.ConnectionManager);
				if (DesignUtils.ShowDialog(form, parentWindow, base.ServiceProvider) == DialogResult.OK)
				{
					// Reads a non-public instance property of the base class through reflection;
					// it yields the error collection service that the next call takes.
					IErrorCollectionService errorService = (IErrorCollectionService)base.GetType().BaseType.InvokeMember(i.S.A.ha(-1439907289), System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.GetProperty, null, this, new object[0]);
					// Calls a static ConnectionManagerUtils method through reflection, passing the
					// manager, the edited connection string and that error service.
					typeof(ConnectionManagerUtils).InvokeMember(i.S.A.ha(-1439907324), System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.InvokeMethod, null, null, new object[] { base.ConnectionManager, form.Connection.m_connectionString, errorService });
					base.ConnectionManager.Properties[i.S.A.ha(-1439907298)].SetValue(base.ConnectionManager, form.Connection.ServerPassword);
					base.ConnectionManager.Properties[i.S.A.ha(-1439927715)].SetValue(base.ConnectionManager, form.Connection.CertificatePassword);
					base.ConnectionManager.Properties[i.S.A.ha(-1439907213)].SetValue(base.ConnectionManager, form.Connection.ProxyPassword);
					result = true;
				}
			}
			return result;
		}
	}
}
