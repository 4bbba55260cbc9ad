/*
 * Provides the design-time editor for the MongoDB connection manager. Creating and editing a
 * connection both open the same dialog, and clicking OK writes the dialog's settings back into the
 * connection manager. A new manager first gets a default display name, but one created by a paste
 * is accepted without showing the dialog.
 */
using System.Windows.Forms;
using Microsoft.DataTransformationServices.Design;
using Microsoft.DataWarehouse.VsIntegration;
using Microsoft.SqlServer.Dts.Design;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;

namespace WelreRio.SqlServer.SSIS
{
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public class MongoDbConnectionManagerUI : ConnectionManagerUI
    {
        public MongoDbConnectionManagerUI()
        { }

        public override bool Edit(IWin32Window parentWindow, Connections connections, ConnectionManagerUIArgs connectionUIArg)
        {
            // The connections collection and the UI arguments are not used, so editing shows the
            // same dialog that New shows after naming.
            return EditInternal(parentWindow);
        }

        public override bool New(IWin32Window parentWindow, Connections connections, ConnectionManagerUIArgs connectionUIArg)
        {
            // is it called from the copy/paste context?
            if (UtilsUI.IsPasteActive(ServiceProvider))
            {
                // Returning true here accepts the pasted manager as it is, with no dialog and no
                // renaming.
                return true;
            }

            UtilsUI.SetConnectionName(connections, ConnectionManager, Res.Connections.MongoDbDisplayName);
            return EditInternal(parentWindow);
        }

        private bool EditInternal(IWin32Window parentWindow)
        {
            bool isOk = false;
            using (MongoDbConnectionManagerForm dlg = new MongoDbConnectionManagerForm(ConnectionManager, ServiceProvider))
            {
                // The dialog starts from the object the manager's AcquireConnection returns, cast
                // to the MongoDb connection type.
                dlg.Connection = (WelreRio.MongoDb.Connection)ConnectionManager.AcquireConnection(null);
                // Only an OK result commits anything; on cancel the manager is left untouched and
                // false is returned.
                if (DesignUtils.ShowDialog(dlg, parentWindow, ServiceProvider) == DialogResult.OK)
                {
                    // update connection manager setttings
                    IErrorCollectionService errorService = (IErrorCollectionService)this.GetType().BaseType.InvokeMember("ErrorCollectionService",
                        System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.GetProperty,
                        null, this, new object[0 /* no parameters */]);
                    // Both the base class's non-public ErrorCollectionService property and the
                    // static RefreshServerInfo are reached through reflection by name.
                    // RefreshServerInfo then gets the manager, the dialog connection's
                    // m_connectionString and that error service.
                    typeof(ConnectionManagerUtils).InvokeMember("RefreshServerInfo",
                        System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.InvokeMethod,
                        null, null, new object[] { this.ConnectionManager, dlg.Connection.m_connectionString, errorService });
                    // The two passwords are copied separately from the dialog's connection into
                    // the manager's Password and ClientCertificatePassword properties after the
                    // refresh.
                    ConnectionManager.Properties["Password"].SetValue(ConnectionManager, dlg.Connection.Password);
                    ConnectionManager.Properties["ClientCertificatePassword"].SetValue(ConnectionManager, dlg.Connection.ClientCertificatePassword);

                    isOk = true;
                }
            }

            return isOk;
        }
    }
}
