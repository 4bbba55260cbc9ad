/*
 * Design-time entry point that opens the Nav form for new and existing connection managers. New
 * returns true at once during a paste. Otherwise it names the manager and, like Edit, goes through
 * EditConnection. EditConnection shows the form against an independent connection. Only on OK does
 * it push the edited connection string, then both passwords, back to the manager.
 */
using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.DataTransformationServices.Design;
using Microsoft.SqlServer.Dts.Design;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;
using WelreRio.Dynamics.Nav;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Design-time UI for the Nav connection manager.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class NavConnectionManagerUI : ConnectionManagerUI
    {
        public NavConnectionManagerUI()
        {
        }

        public override bool Edit(IWin32Window parentWindow, Connections connections, ConnectionManagerUIArgs connectionUIArg)
        {
            return this.EditConnection(parentWindow);
        }

        public override bool New(IWin32Window parentWindow, Connections connections, ConnectionManagerUIArgs connectionUIArg)
        {
            // During a paste the manager already carries its properties, so no dialog is shown.
            if (UtilsUI.IsPasteActive(base.ServiceProvider))
            {
                return true;
            }

            UtilsUI.SetConnectionName(connections, base.ConnectionManager, Res.Connections.NavDisplayName);
            return this.EditConnection(parentWindow);
        }

        private bool EditConnection(IWin32Window parentWindow)
        {
            bool result = false;

            using (NavConnectionManagerForm form = new NavConnectionManagerForm(base.ConnectionManager, base.ServiceProvider))
            {
                // The form edits a separate connection object, so Cancel leaves the manager
                // unchanged.
                form.Connection = (Connection)UtilsUI.AcquireIndependentConnection(base.ConnectionManager);

                if (DesignUtils.ShowDialog(form, parentWindow, base.ServiceProvider) == DialogResult.OK)
                {
                    // Reads the base class's non-public ErrorCollectionService property through
                    // reflection so it can be passed on below.
                    IErrorCollectionService errorService = (IErrorCollectionService)this.GetType().BaseType.InvokeMember(
                        "ErrorCollectionService",
                        BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.GetProperty,
                        null,
                        this,
                        new object[0]);

                    // Calls SetConnectionString through reflection, with the non-public binding
                    // flags included, to apply the edited string with error reporting.
                    typeof(ConnectionManagerUtils).InvokeMember(
                        "SetConnectionString",
                        BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.InvokeMethod,
                        null,
                        null,
                        new object[] { base.ConnectionManager, form.Connection.m_connectionString, errorService });

                    // The passwords are set as separate manager properties after the connection
                    // string has been applied.
                    base.ConnectionManager.Properties["ServerPassword"].SetValue(base.ConnectionManager, form.Connection.ServerPassword);
                    base.ConnectionManager.Properties["ProxyPassword"].SetValue(base.ConnectionManager, form.Connection.ProxyPassword);

                    result = true;
                }
            }

            return result;
        }
    }
}
