/*
 * Design-time UI for an FTPS connection manager. Creating a new manager first gives it a name that
 * does not clash with others in the collection and marks it dirty, then opens the same dialog that
 * Edit opens. During a clipboard paste, no dialog is shown. The dialog's title comes from the
 * inner object's connection attribute, and it edits the FtpsClientConnection acquired from the
 * manager. On OK, the connection string is written back through non-public framework members
 * reached by reflection.
 */
using System.Windows.Forms;
using System.Reflection;
using System.ComponentModel;

using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;
using Microsoft.SqlServer.Dts.Design;
using Microsoft.SqlServer.Dts.Pipeline.Wrapper;
using Microsoft.SqlServer.Dts.Runtime.Localization;
using Microsoft.DataTransformationServices.Design;

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// Summary description for FtpsConnectionManagerUI.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]	
	public class FtpsConnectionManagerUI : ConnectionManagerUI
	{
		public override bool Edit(IWin32Window parentWindow, Connections connections, ConnectionManagerUIArgs connectionUIArg)
		{
			return _EditConnection(parentWindow);
		}

		public override bool New(IWin32Window parentWindow, Connections connections, ConnectionManagerUIArgs connectionUIArg)
		{
			//clipboard paste activation
			IDtsClipboardService dtsClipboard = ServiceProvider.GetService(typeof(IDtsClipboardService)) as IDtsClipboardService;
			// While a paste is active, this returns true without renaming, marking or showing the
			// dialog.
			if (dtsClipboard != null && dtsClipboard.IsPasteActive)
			{
				return true;
			}

			ConnectionManager.Name = ConnectionManagerUtils.GetConnectionName(connections,Res.Connections.FtpsDisplayName);
			DesignUtils.MarkComponentDirty(ConnectionManager);
			return _EditConnection(parentWindow);
		}

		private bool _EditConnection(IWin32Window parentWindow)
		{
			bool retBoolean   = false;

			using (FtpsConnectionManagerForm form = new FtpsConnectionManagerForm(this.ServiceProvider))
			{
				// The inner object's type must carry DtsConnectionAttribute; if it does not,
				// indexing the empty array throws.
				DtsConnectionAttribute attributes = (DtsConnectionAttribute)this.ConnectionManager.InnerObject.GetType().GetCustomAttributes( typeof(DtsConnectionAttribute), false )[0];
				form.Text = attributes.DisplayName;
				// The acquired object must be an FtpsClientConnection, or this cast throws.
				form.Connection = (FtpsClientConnection)this.ConnectionManager.AcquireConnection(null);
				if (DesignUtils.ShowDialog(form, parentWindow, this.ServiceProvider) == DialogResult.OK)
				{
					// Reads the non-public ErrorCollectionService property declared on the
					// immediate base type, so errors from the next call go to the designer's error
					// list.
					IErrorCollectionService errService = (IErrorCollectionService)this.GetType().BaseType.InvokeMember("ErrorCollectionService",
						BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.GetProperty,
						null, 
						this, 
						new object[] {});
					
					// Calls the static SetConnectionString on ConnectionManagerUtils with the
					// manager, the form's connection string and the error service; it runs only
					// when the user confirms.
					typeof(ConnectionManagerUtils).InvokeMember("SetConnectionString",
						BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.InvokeMethod,
						null, 
						null, 
						new object[] {ConnectionManager, form.Connection.m_connectionString, errService});
					retBoolean = true;
				}
			}
			return retBoolean;
		}
	}
}
