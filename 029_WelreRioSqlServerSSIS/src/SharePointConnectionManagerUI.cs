/*
 * Hooks the SharePoint connection form into the SSIS designer's create and edit commands. New
 * skips the dialog while a paste is active; otherwise it names the manager and opens the form.
 * Edit opens the form directly. The form works on a connection from AcquireIndependentConnection.
 * Its connection string and secret values are written back to the connection manager only after
 * OK.
 */
using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.DataTransformationServices.Design;
using Microsoft.SqlServer.Dts.Design;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;
using Res = WelreRio.SqlServer.SSIS.Res;
using i.S;

namespace WelreRio.SqlServer.SSIS
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class SharePointConnectionManagerUI : ConnectionManagerUI
	{
		public SharePointConnectionManagerUI()
		{
		}

		public override bool Edit(IWin32Window parentWindow, Connections connections, ConnectionManagerUIArgs connectionUIArg)
		{
			return this.ShowConnectionDialog(parentWindow);
		}

		public override bool New(IWin32Window parentWindow, Connections connections, ConnectionManagerUIArgs connectionUIArg)
		{
			// While a paste is active, returns true with no naming and no dialog.
			if (UtilsUI.IsPasteActive(base.ServiceProvider))
			{
				return true;
			}
			UtilsUI.SetConnectionName(connections, base.ConnectionManager, Res.Connections.SharePointDisplayName);
			return this.ShowConnectionDialog(parentWindow);
		}

		private bool ShowConnectionDialog(IWin32Window parentWindow)
		{
			bool flag = false;
			using (SharePointConnectionManagerForm sharePointConnectionManagerForm = new SharePointConnectionManagerForm(base.ConnectionManager, base.ServiceProvider))
			{
				sharePointConnectionManagerForm.Connection = (WelreRio.SharePoint.Connection)UtilsUI.AcquireIndependentConnection(base.ConnectionManager);
				// Only an OK result changes the manager; on cancel nothing is written and false is
				// returned.
				if (DesignUtils.ShowDialog(sharePointConnectionManagerForm, parentWindow, base.ServiceProvider) == DialogResult.OK)
				{
					// Reads a non-public instance property of the base class by reflection to get
					// the error-collection service. It passes that service, the manager and the
					// edited connection string to a static ConnectionManagerUtils member, which is
					// also found by reflection.
					IErrorCollectionService errorCollectionService = (IErrorCollectionService)base.GetType().BaseType.InvokeMember(A.ha(1031302843), System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.GetProperty, null, this, new object[0]);
					typeof(ConnectionManagerUtils).InvokeMember(A.ha(1031302808), System.Reflection.BindingFlags.InvokeMethod | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Static, null, null, new object[]
					{
						base.ConnectionManager,
						sharePointConnectionManagerForm.Connection.m_connectionString,
						errorCollectionService
					});
					// ServerPassword, Token and ProxyPassword are each set as a separate manager
					// property after the connection string has been applied.
					base.ConnectionManager.Properties[A.ha(1031302786)].SetValue(base.ConnectionManager, sharePointConnectionManagerForm.Connection.ServerPassword);
					base.ConnectionManager.Properties[A.ha(1031304293)].SetValue(base.ConnectionManager, sharePointConnectionManagerForm.Connection.Token);
					base.ConnectionManager.Properties[A.ha(1031302895)].SetValue(base.ConnectionManager, sharePointConnectionManagerForm.Connection.ProxyPassword);
					flag = true;
				}
			}
			return flag;
		}
	}
}
