/*
 * Supplies the design-time dialog for an FTPS connection manager. New and Edit both open a form
 * that works on a separate connection acquired from the manager. Only when the user presses OK are
 * the form's connection string and three password values written back to the manager. New first
 * gives the manager a default name, and skips the dialog entirely while a paste is in progress.
 * Saving uses reflection to read a non-public error service on the base class and to call a
 * non-public static Save on ConnectionManagerUtils.
 */
using System.ComponentModel;
using System.Reflection;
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
            return EditConnection(parentWindow);
        }

        public override bool New(IWin32Window parentWindow, Connections connections, ConnectionManagerUIArgs connectionUIArg)
        {
            // During a paste this reports success without renaming the manager or showing the
            // dialog.
            if (UtilsUI.IsPasteActive(ServiceProvider))
                return true;

            UtilsUI.SetConnectionName(connections, ConnectionManager, Res.Connections.FtpsDisplayName);

            return EditConnection(parentWindow);
        }

        private bool EditConnection(IWin32Window parentWindow)
        {
            bool __result = false;
            using (FtpsConnectionManagerForm form = new FtpsConnectionManagerForm(ConnectionManager, ServiceProvider))
            {
                // The form edits an independent connection object, so cancelling leaves the
                // manager untouched; it is written only in the OK branch below.
                form.Connection = (FtpsClientConnection2)UtilsUI.AcquireIndependentConnection(ConnectionManager);
                if (DialogResult.OK == DesignUtils.ShowDialog(form, parentWindow, ServiceProvider))
                {
                    // InvokeMember throws if the non-public property is missing from the base
                    // type, so this depends on the base class exposing ErrorCollectionService.
                    IErrorCollectionService ex = (IErrorCollectionService)GetType().BaseType.InvokeMember("ErrorCollectionService", BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.GetProperty, null, this, new object[0]);
                    typeof(ConnectionManagerUtils).InvokeMember("Save", BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.InvokeMethod | BindingFlags.Static, null, null, new object[] { ConnectionManager, form.Connection.m_connectionString, ex });
                    // The three passwords are copied one by one from the edited connection after
                    // the connection string has been saved.
                    ConnectionManager.Properties["ServerPassword"].SetValue(ConnectionManager, form.Connection.ServerPassword);
                    ConnectionManager.Properties["CertificatePassword"].SetValue(ConnectionManager, form.Connection.CertificatePassword);
                    ConnectionManager.Properties["ProxyPassword"].SetValue(ConnectionManager, form.Connection.ProxyPassword);
                    __result = true;
                }
            }
            return __result;
        }
    }
}
