/*
 * Supplies the designer dialog for creating and editing the EDI connection manager. New and Edit
 * both go through UI, which shows EDIConnectionManagerForm seeded with the manager's current
 * connection object. New first skips the dialog during a paste and assigns a default name. On OK
 * the form's connection string is pushed back through the designer's own property-assignment
 * helper, reached by reflection, and four more properties are copied onto the manager. The return
 * value tells the designer whether the manager was accepted.
 */
using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.SqlServer.Dts.Runtime.Design;
using Microsoft.SqlServer.Dts.Design;

namespace WelreRio.SqlServer.SSIS
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class EDIConnectionManagerUI : Microsoft.DataTransformationServices.Design.ConnectionManagerUI
	{
		public EDIConnectionManagerUI()
		{
		}

		public override bool New(IWin32Window parentWindow, Microsoft.SqlServer.Dts.Runtime.Connections connections, ConnectionManagerUIArgs connectionUIArg)
		{
			// During a paste the manager already carries its settings, so it is accepted as is
			// without showing the dialog.
			if ( UtilsUI.IsPasteActive( base.ServiceProvider ) )
				return true;

			// Only new managers get a default name here; Edit keeps whatever name already exists.
			UtilsUI.SetConnectionName( connections, base.ConnectionManager, Res.Connections.EDIDisplayName);

			return UI( parentWindow, connections);
		}

		public override bool Edit(IWin32Window parentWindow, Microsoft.SqlServer.Dts.Runtime.Connections connections, ConnectionManagerUIArgs connectionUIArg)
		{
			return UI( parentWindow, connections);
		}

		private bool UI(IWin32Window parentWindow, Microsoft.SqlServer.Dts.Runtime.Connections connections)
		{
			using ( EDIConnectionManagerForm frm = new EDIConnectionManagerForm( base.ServiceProvider ) )
			{
				// The title comes from the DtsConnectionAttribute on the runtime object's type; if
				// that type carries none, the [0] index throws.
				Microsoft.SqlServer.Dts.Runtime.DtsConnectionAttribute connectionAttribute = (Microsoft.SqlServer.Dts.Runtime.DtsConnectionAttribute) base.ConnectionManager.InnerObject.GetType().GetCustomAttributes( typeof( Microsoft.SqlServer.Dts.Runtime.DtsConnectionAttribute ), false )[ 0 ];
				frm.Text = connectionAttribute.DisplayName;

				// The form works on the connection object returned by AcquireConnection, so its
				// fields start from the manager's current state.
				frm.Connection = (WelreRio.EDI.Connection)base.ConnectionManager.AcquireConnection( null );

				if ( Microsoft.DataTransformationServices.Design.DesignUtils.ShowDialog( frm, parentWindow, base.ServiceProvider ) == System.Windows.Forms.DialogResult.OK )
				{
					// base.GetType().BaseType resolves to ConnectionManagerUI, whose non-public
					// ErrorCollection property is read so the helper below can report assignment
					// errors into it.
					IErrorCollectionService errorCollection = (IErrorCollectionService) base.GetType().BaseType.InvokeMember( "ErrorCollection", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.GetProperty, null, this, new object[] { } );
					typeof( Microsoft.DataTransformationServices.Design.ConnectionManagerUtils ).InvokeMember( "TryPropertyAssignment", BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.InvokeMethod, null, null, new object[] { base.ConnectionManager, frm.Connection.ConnectionString, errorCollection } );

					// These four properties are written after the connection string, one SetValue
					// call each, from the form's connection.
					base.ConnectionManager.Properties[ "Configuration" ].SetValue( base.ConnectionManager, frm.Connection?.Configuration );
					base.ConnectionManager.Properties[ "ColumnLength" ].SetValue( base.ConnectionManager, frm.Connection?.ColumnLength );
					base.ConnectionManager.Properties[ "ConfigurationHash" ].SetValue( base.ConnectionManager, frm.Connection?.ConfigurationHash );
					base.ConnectionManager.Properties[ "CodePage" ].SetValue( base.ConnectionManager, frm.Connection?.CodePage );

					return true;
				}
			}
			// Cancel or close leaves the manager as it was and reports false.
			return false;
		}
	}
}
