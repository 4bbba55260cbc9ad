/*
 * Shows the OpenAir connection dialog for both new and existing connection managers, and copies
 * the edited settings back onto the manager only when the user confirms with OK. New skips the
 * dialog when a paste is active; otherwise it names the manager and, like Edit, goes through
 * Display. Display hands the form an independent connection, shows it modally, then applies the
 * resulting connection string through reflection and afterwards sets three values as separate
 * manager properties.
 */
using Microsoft.DataTransformationServices.Design;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;
using Microsoft.SqlServer.Dts.Design;
using System.Reflection;
using System.ComponentModel;
using System.Windows.Forms;

namespace WelreRio.SqlServer.SSIS
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class OpenAirConnectionManagerUI : ConnectionManagerUI
    {
        public OpenAirConnectionManagerUI()
            : base()
        {
        }

        public override bool Edit(IWin32Window parentWindow, Connections connections, ConnectionManagerUIArgs connectionUIArg)
        {
            return Display(parentWindow);
        }

        public override bool New(IWin32Window parentWindow, Connections connections, ConnectionManagerUIArgs connectionUIArg)
        {
            // During a paste this accepts the new manager at once, without naming it or showing
            // the dialog.
            if (UtilsUI.IsPasteActive(this.ServiceProvider))
                return true;

            UtilsUI.SetConnectionName(connections, this.ConnectionManager, Res.Connections.OpenAirDisplayName);
            return Display(parentWindow);
        }

        private bool Display(IWin32Window a_parentWindow)
        {
            bool l_result = false;
            using (OpenAirConnectionManagerForm f = new OpenAirConnectionManagerForm(this.ConnectionManager, this.ServiceProvider))
            {
                // The form edits a connection from AcquireIndependentConnection, not the manager
                // itself, so a cancelled dialog leaves ConnectionManager untouched here; only the
                // OK branch writes to it.
                f.Connection = (WelreRio.NetSuite.OpenAir.Connection)UtilsUI.AcquireIndependentConnection(this.ConnectionManager);

                if (Microsoft.DataTransformationServices.Design.DesignUtils.ShowDialog(f, a_parentWindow, this.ServiceProvider) == System.Windows.Forms.DialogResult.OK)
                {
                    // Reads the non-public ErrorCollectionService instance property of the base
                    // type by reflection; BaseType names ConnectionManagerUI only while this class
                    // derives from it directly, so subclassing this class would change which type
                    // is searched.
                    IErrorCollectionService l_errorCollectionService = (IErrorCollectionService)(this.GetType().BaseType.InvokeMember("ErrorCollectionService", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.GetProperty, null, this, new object[0]));
                    // SetConnectionProperties is static, so the target is null; NonPublic is
                    // included in the binding flags.
                    typeof(ConnectionManagerUtils).InvokeMember("SetConnectionProperties", BindingFlags.Static | BindingFlags.Public | BindingFlags.InvokeMethod | BindingFlags.NonPublic, null, null, new object[] { this.ConnectionManager, f.Connection.m_connectionString, l_errorCollectionService });

                    // These three values are set one by one, after the connection string has been
                    // applied.
                    this.ConnectionManager.Properties["ServerPassword"].SetValue(this.ConnectionManager, f.Connection.ServerPassword);
                    this.ConnectionManager.Properties["APIKey"].SetValue(this.ConnectionManager, f.Connection.APIKey);
                    this.ConnectionManager.Properties["ProxyPassword"].SetValue(this.ConnectionManager, f.Connection.ProxyPassword);

                    l_result = true;
                }
            }
            // False when the dialog closes with any result other than OK.
            return l_result;
        }
    }
}
