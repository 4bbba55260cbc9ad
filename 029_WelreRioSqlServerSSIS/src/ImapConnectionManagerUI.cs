/*
 * Provides the design-time dialog that creates or edits an IMAP connection manager. Both New and
 * Edit end in EditHelper, which shows a form over the connection returned by
 * UtilsUI.AcquireIndependentConnection. Only when the user confirms with OK does it write anything
 * back: first the connection string, through a non-public designer helper reached by reflection,
 * then the password, user and proxy password as separate properties. New returns true without
 * showing the dialog or naming the connection when a paste is in progress.
 */
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;

namespace WelreRio.SqlServer.SSIS
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", "CA1001:TypesThatOwnDisposableFieldsShouldBeDisposable")]
    public class ImapConnectionManagerUI : Microsoft.DataTransformationServices.Design.ConnectionManagerUI
    {
        public ImapConnectionManagerUI()
        {
        }

        public override bool Edit(IWin32Window parentWindow, Connections connections, ConnectionManagerUIArgs connectionUIArg)
        {
            return EditHelper(parentWindow); 
        }

        public override bool New(IWin32Window parentWindow, Connections connections, ConnectionManagerUIArgs connectionUIArg)
        {
            // During a paste no name is assigned and no dialog is shown, and the call still
            // reports success.
            if (UtilsUI.IsPasteActive(base.ServiceProvider))
            {
                return true;
            }

            // The default display name is set before the dialog opens, so the form starts from the
            // named manager.
            UtilsUI.SetConnectionName(connections, ConnectionManager, Res.Connections.ImapDisplayName);

            return EditHelper(parentWindow);
        }

        /// <summary>
        /// Returns true only when the dialog closes with OK; cancelling leaves the connection
        /// manager untouched and returns false.
        /// </summary>
        private bool EditHelper(IWin32Window parentWindow)
        {
            bool flag = false;

            using (ImapConnectionManagerForm form = new ImapConnectionManagerForm(ConnectionManager, ServiceProvider))
            {
                form.Connection = (ImapConnection)UtilsUI.AcquireIndependentConnection(ConnectionManager);

                if (Microsoft.DataTransformationServices.Design.DesignUtils.ShowDialog(form, parentWindow, ServiceProvider) == DialogResult.OK)
                {
                    // The error collection service is a non-public instance property of the
                    // immediate base type, so it is read by reflection and passed to the helper
                    // below.
                    Microsoft.SqlServer.Dts.Design.IErrorCollectionService ecs = (Microsoft.SqlServer.Dts.Design.IErrorCollectionService)GetType().BaseType.InvokeMember("ErrorCollectionService", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.GetProperty, null, this, new object[0]);

                    // Applies the form's connection string through the static designer helper
                    // named here, invoked by reflection with the error collection service so that
                    // failures are captured rather than thrown.
                    typeof(Microsoft.DataTransformationServices.Design.ConnectionManagerUtils).InvokeMember(
                        "SetCMConnectionStringAndCaptureError",
                        BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.InvokeMethod,
                        null,
                        null,
                        new object[] { ConnectionManager, form.Connection.m_connectionString, ecs });

                    // The credentials are written one by one, after the connection string has been
                    // applied.
                    ConnectionManager.Properties[ImapConnection.PasswordProp].SetValue(ConnectionManager, form.Connection.ServerPassword);
                    ConnectionManager.Properties[ImapConnection.UserProp].SetValue(ConnectionManager, form.Connection.ServerUser);
                    ConnectionManager.Properties[ImapConnection.ProxyPasswordProp].SetValue(ConnectionManager, form.Connection.ProxyPassword);

                    flag = true;
                }
            }

            return flag;
        }
    }
}
