/*
 * Holds the SSIS designer logic that opens the Oftp connection editor. New and Edit both end in
 * EditInternal, which shows OftpConnectionManagerForm on an OftpConnection acquired from the
 * current ConnectionManager. Only an OK result writes anything back: first the connection string
 * through a reflected SetProperty call, then four properties one by one. During a paste, New skips
 * the dialog and returns true. Otherwise New names the connection before showing it.
 */
using System.Reflection;
using Microsoft.DataTransformationServices.Design;
using System.ComponentModel;
using Microsoft.SqlServer.Dts.Runtime.Design;
using Microsoft.SqlServer.Dts.Runtime;
using System.Windows.Forms;


namespace WelreRio.SqlServer.SSIS
{
    [EditorBrowsable(EditorBrowsableState.Never)]
	public class OftpConnectionManagerUI : ConnectionManagerUI
	{
        public OftpConnectionManagerUI()
            : base()
        {
        }

        //---------------------------
        // this method displays the editor dialog when an existing connection is being edited
        public override bool Edit(IWin32Window parentWindow, Connections connections, ConnectionManagerUIArgs connectionUIArg)
        {
            // Editing an existing connection needs no naming step, so it goes straight to the
            // shared dialog path.
            return EditInternal(parentWindow);
        }

        //-------------------------------------------------------------------------------
        // this method displays the editor dialog when a new connection is being created
        public override bool New(IWin32Window parentWindow, Connections connections, ConnectionManagerUIArgs connectionUIArg)
        {
            if (UtilsUI.IsPasteActive(ServiceProvider))
            {
                // if the clipboard is is being pasted we do not need any UI here
                return true;
            }

            // Set Name for this connection manager.
            UtilsUI.SetConnectionName(connections, ConnectionManager, Res.Connections.OftpDisplayName);

            return EditInternal(parentWindow);
        }

        private bool EditInternal(IWin32Window parentWindow)
        {
            bool returnValue = false;
            using (OftpConnectionManagerForm form = new OftpConnectionManagerForm(ConnectionManager, ServiceProvider))
            {
                // The form edits this OftpConnection object, and the values read after the dialog
                // come from form.Connection, so it must be assigned before ShowDialog.
                form.Connection = (OftpConnection)UtilsUI.AcquireIndependentConnection(ConnectionManager);

                DialogResult dialogResult = DesignUtils.ShowDialog(form, parentWindow, ServiceProvider);
                if (dialogResult == DialogResult.OK)
                {

                    // ErrorCollectionService is looked up as a non-public instance property on
                    // GetType().BaseType, the ConnectionManagerUI type. If no such member is
                    // found, InvokeMember throws MissingMemberException.
                    Microsoft.SqlServer.Dts.Design.IErrorCollectionService errorCollectionService = (Microsoft.SqlServer.Dts.Design.IErrorCollectionService)GetType().BaseType.InvokeMember("ErrorCollectionService", BindingFlags.GetProperty | BindingFlags.NonPublic | BindingFlags.NonPublic | BindingFlags.Instance, null, this, new object[] { });
                    // InvokeMember binds by the argument array, so the order of manager, edited
                    // m_connectionString and error service must match SetProperty's parameters.
                    typeof(ConnectionManagerUtils).InvokeMember("SetProperty", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.InvokeMethod, null, null, new object[] { ConnectionManager, form.Connection.m_connectionString, errorCollectionService });

                    // These four values are assigned to named manager properties after the
                    // connection string is set. Each key must name a property the connection
                    // manager exposes.
                    ConnectionManager.Properties["TLSCertPass"].SetValue(ConnectionManager, form.Connection.TLSCertPass);
                    ConnectionManager.Properties["Password"].SetValue(ConnectionManager, form.Connection.SSIDPassword);
                    ConnectionManager.Properties["LocalCertPass"].SetValue(ConnectionManager, form.Connection.LocalCertPass);
                    ConnectionManager.Properties["RemoteCertPass"].SetValue(ConnectionManager, form.Connection.RemoteCertPass);

                    returnValue = true;
                }
            }
            return returnValue;
        }

	}
}
