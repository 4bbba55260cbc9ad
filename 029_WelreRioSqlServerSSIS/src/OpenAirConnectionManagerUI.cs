/*
 * Holds the SSIS designer logic that opens the OpenAir connection editor. Both New and Edit funnel
 * into EditInternal, which shows OpenAirConnectionManagerForm over a Connection acquired from the
 * current ConnectionManager. After an OK result, the edited connection string is pushed through
 * ConnectionManagerUtils.SetProperty, found by reflection, and then ServerPassword, APIKey and
 * ProxyPassword are assigned individually. Cancel leaves the manager untouched and returns false.
 */
using System.Reflection;
using Microsoft.DataTransformationServices.Design;
using System.ComponentModel;
using Microsoft.SqlServer.Dts.Runtime.Design;
using Microsoft.SqlServer.Dts.Runtime;
using System.Windows.Forms;
using WelreRio.NetSuite.OpenAir;


namespace WelreRio.SqlServer.SSIS
{
    [EditorBrowsable(EditorBrowsableState.Never)]
	public class OpenAirConnectionManagerUI : ConnectionManagerUI
	{
        public OpenAirConnectionManagerUI()
            : base()
        {
        }

        //---------------------------
        // this method displays the editor dialog when an existing connection is being edited
        public override bool Edit(IWin32Window parentWindow, Connections connections, ConnectionManagerUIArgs connectionUIArg)
        {
            // Edit skips the naming step that New performs and opens the same dialog.
            return EditInternal(parentWindow);
        }

        //-------------------------------------------------------------------------------
        // this method displays the editor dialog when a new connection is being created
        public override bool New(IWin32Window parentWindow, Connections connections, ConnectionManagerUIArgs connectionUIArg)
        {
            // A paste creates the manager without user input, so true is returned without naming
            // or showing the form.
            if (UtilsUI.IsPasteActive(ServiceProvider))
            {
                // if the clipboard is is being pasted we do not need any UI here
                return true;
            }

            // Set Name for this connection manager.
            UtilsUI.SetConnectionName(connections, ConnectionManager, Res.Connections.OpenAirDisplayName);

            return EditInternal(parentWindow);
        }

        private bool EditInternal(IWin32Window parentWindow)
        {
            bool returnValue = false;
            using (OpenAirConnectionManagerForm form = new OpenAirConnectionManagerForm(ConnectionManager, ServiceProvider))
            {
                // The form reads and writes this object, and form.Connection is read again after
                // the dialog closes, so the assignment must precede ShowDialog.
                form.Connection = (Connection)UtilsUI.AcquireIndependentConnection(ConnectionManager);

                DialogResult dialogResult = DesignUtils.ShowDialog(form, parentWindow, ServiceProvider);
                if (dialogResult == DialogResult.OK)
                {

                    // The non-public ErrorCollectionService is read from the ConnectionManagerUI
                    // base type by reflection. A missing member makes InvokeMember throw
                    // MissingMemberException.
                    Microsoft.SqlServer.Dts.Design.IErrorCollectionService errorCollectionService = (Microsoft.SqlServer.Dts.Design.IErrorCollectionService)GetType().BaseType.InvokeMember("ErrorCollectionService", BindingFlags.GetProperty | BindingFlags.NonPublic | BindingFlags.NonPublic | BindingFlags.Instance, null, this, new object[] { });
                    // The object array is bound positionally to SetProperty's parameters: manager,
                    // connection string, error service.
                    typeof(ConnectionManagerUtils).InvokeMember("SetProperty", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.InvokeMethod, null, null, new object[] { ConnectionManager, form.Connection.m_connectionString, errorCollectionService });

                    // These three values are assigned to named properties after the connection
                    // string, and each key must match a property the manager exposes.
                    ConnectionManager.Properties["ServerPassword"].SetValue(ConnectionManager, form.Connection.ServerPassword);
                    ConnectionManager.Properties["APIKey"].SetValue(ConnectionManager, form.Connection.APIKey);
                    ConnectionManager.Properties["ProxyPassword"].SetValue(ConnectionManager, form.Connection.ProxyPassword);

                    returnValue = true;
                }
            }
            return returnValue;
        }

	}
}
