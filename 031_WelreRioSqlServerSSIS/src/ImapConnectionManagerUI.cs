/*
 * Designer dialog host for the IMAP connection manager. New gives the connection a default name
 * and then opens the same editor as Edit, unless a paste is in progress. The form works on an
 * independent copy of the connection. Only when the dialog returns OK are the connection string
 * and the user and password properties written back to the real manager. A cancelled dialog leaves
 * the manager untouched and returns false.
 */
using Microsoft.DataTransformationServices.Design;
using Microsoft.SqlServer.Dts.Design;
using Microsoft.SqlServer.Dts.Runtime;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;

namespace WelreRio.SqlServer.SSIS
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class ImapConnectionManagerUI : ConnectionManagerUI
    {
        //======================================================================
        public ImapConnectionManagerUI()
        {
        }

        //======================================================================
        public override bool Edit(IWin32Window parentWindow, Connections connections, Microsoft.SqlServer.Dts.Runtime.Design.ConnectionManagerUIArgs connectionUIArg)
        {
            return Edit(parentWindow);
        }

        //======================================================================
        public override bool New(IWin32Window parentWindow, Connections connections, Microsoft.SqlServer.Dts.Runtime.Design.ConnectionManagerUIArgs connectionUIArg)
        {
            // During a paste, no name is set and no dialog is shown, and the method reports
            // success at once.
            if (UtilsUI.IsPasteActive(ServiceProvider))
                return true;

            // The default display name is set before the dialog opens, so the form shows it.
            UtilsUI.SetConnectionName(connections, ConnectionManager, Res.Connections.ImapDisplayName);

            return Edit(parentWindow);
        }

        //======================================================================

        private bool Edit(IWin32Window owner)
        {
            bool ok = false;

            // The using block disposes the form whether or not the user confirms.
            using (ImapConnectionManagerForm form = new ImapConnectionManagerForm(ConnectionManager, ServiceProvider))
            {
                // create copy so we can modify it without changing actual connection
                form.Connection = (ImapConnection)UtilsUI.AcquireIndependentConnection(ConnectionManager);
                // Changes are copied back only on OK. Cancel leaves the real ConnectionManager as
                // it was.
                if (DesignUtils.ShowDialog(form, owner, ServiceProvider) == DialogResult.OK)
                {
                    // ErrorCollectionService is a non-public property of the base class, so it is
                    // read through reflection on GetType().BaseType.
                    IErrorCollectionService errorCollectionService = (IErrorCollectionService)GetType().BaseType.InvokeMember(
                        "ErrorCollectionService",
                        BindingFlags.GetProperty | BindingFlags.Instance | BindingFlags.NonPublic, null, this, new object[0]);

                    // very unclean but well
                    typeof(ConnectionManagerUtils).InvokeMember(
                        "SetStringPropertyWithExpressionIfNeeded",
                           BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Static | BindingFlags.InvokeMethod, null, null,
                           new object[] { ConnectionManager, form.Connection.m_connectionString, errorCollectionService });

                    // These three values are set one by one from the edited copy, after the
                    // connection string has been applied.
                    ConnectionManager.Properties["ServerPassword"].SetValue(ConnectionManager, form.Connection.ServerPassword);
                    ConnectionManager.Properties["ServerUser"].SetValue(ConnectionManager, form.Connection.ServerUser);
                    ConnectionManager.Properties["ProxyPassword"].SetValue(ConnectionManager, form.Connection.ProxyPassword);

                    ok = true;
                }
            }

            // False unless the dialog was confirmed.
            return ok;
        }
    }
}
