/*
 * Designer entry points for creating and editing the Dynamics AX connection manager, both of which
 * end in the same modal form. The form edits a connection acquired from the ConnectionManager. On
 * OK, its connection string is applied through a non-public ConnectionManagerUtils method invoked
 * by reflection, and the proxy password is then set as a separate property.
 */
namespace WelreRio.SqlServer.SSIS
{
    using WelreRio.Dynamics.AX;
    using Microsoft.DataTransformationServices.Design;
    using Microsoft.SqlServer.Dts.Runtime;
    using Microsoft.SqlServer.Dts.Design;
    using System.Reflection;
    using System.Windows.Forms;
    using Microsoft.SqlServer.Dts.Runtime.Design;
    using System.ComponentModel;

    [EditorBrowsable(EditorBrowsableState.Never)]
    public class AxConnectionManagerUI : ConnectionManagerUI
    {
        public AxConnectionManagerUI() : base() { }

        public override bool Edit(IWin32Window parentWindow, Connections connections, ConnectionManagerUIArgs connectionUIArg)
        {
            return ShowConnectionManagerForm(parentWindow);
        }

        public override bool New(IWin32Window parentWindow, Connections connections, ConnectionManagerUIArgs connectionUIArg)
        {
            // While a paste is in progress, the new manager is accepted as it is, with no naming
            // and no dialog.
            if (UtilsUI.IsPasteActive(ServiceProvider))
                return true;

            UtilsUI.SetConnectionName(connections, ConnectionManager, Res.Connections.AxDisplayName);

            return ShowConnectionManagerForm(parentWindow);
        }

        private bool ShowConnectionManagerForm(IWin32Window owner)
        {
            bool ret = false;
            using (AxConnectionManagerForm form = new AxConnectionManagerForm(ConnectionManager, ServiceProvider))
            {
                // This is assigned before the dialog is shown so the form's Load handler can fill
                // its fields from it.
                form.Connection = (Connection)UtilsUI.AcquireIndependentConnection(ConnectionManager);

                if (Microsoft.DataTransformationServices.Design.DesignUtils.ShowDialog(
                    form, owner, ServiceProvider) == DialogResult.OK)
                {
                    // Reflection reaches the non-public ErrorCollectionService property on the
                    // base type, which AcquireConnection then takes as its third argument.
                    IErrorCollectionService ec = (IErrorCollectionService)GetType().BaseType.InvokeMember("ErrorCollectionService",
                        BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.GetProperty, null, this, new object[0]);

                    // acquire connection
                    typeof(ConnectionManagerUtils).InvokeMember("AcquireConnection", BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.InvokeMethod,
                        null, null, new object[] { ConnectionManager, form.Connection.m_connectionString, ec });

                    // For some reason Password is not stored and Encrypted in ConnectionString
                    ConnectionManager.Properties["ProxyPassword"].SetValue(ConnectionManager, form.Connection.ProxyPassword);

                    // The result is true only when the dialog closes with OK. Otherwise nothing is
                    // applied to the manager and false is returned.
                    ret = true;
                }
            }

            return ret;
        }
    }
}
