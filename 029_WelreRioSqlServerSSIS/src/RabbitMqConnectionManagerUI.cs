using System.Reflection;
using System.Windows.Forms;

using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;

using Microsoft.SqlServer.Dts.Design;

using Microsoft.SqlServer.Graph.Extended;

using Microsoft.DataTransformationServices.Design;

using RabbitMq = WelreRio.RabbitMq;

namespace WelreRio.SqlServer.SSIS
{
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public class RabbitMqConnectionManagerUI : ConnectionManagerUI
    {
        // Method to create and launch form to create new connection
        // Called from UI when user clicks in add new connection and selects type
        public override bool New(IWin32Window parentWindow, Connections connections, ConnectionManagerUIArgs connectionUIArg)
        {
            // During a paste the connection manager already carries its settings, so no dialog is
            // shown and success is reported.
            if (UtilsUI.IsPasteActive(this.ServiceProvider))
            {
                return true;
            }

            // Set the name of the new connection
            UtilsUI.SetConnectionName(connections, this.ConnectionManager, Res.Connections.RabbitMqDisplayName);
            // create the form and finish the job
            return Init(parentWindow);
        }

        // Method to create and launch form for editing existing connection
        // Called from UI when user double-clicks on connection in Connection Managers pane
        public override bool Edit(IWin32Window parentWindow, Connections connections, ConnectionManagerUIArgs connectionUIArg)
        {
            // create the form and finish the job
            return Init(parentWindow);
        }

        // Creates and Displays form and if user clicks OK it updates the connection
        private bool Init(IWin32Window parentWindow)
        {
            // Stays false when the dialog is cancelled, so the caller sees no change and the
            // connection manager is left untouched.
            bool ret = false;

            // create the form
            using (var dialog = new RabbitMqConnectionManagerForm(this.ConnectionManager, this.ServiceProvider))
            {
                // connection is stored in CM, we have to acquire it and pass to form
                dialog.Connection = (RabbitMq.Connection)this.ConnectionManager.AcquireConnection(null);
                // if user clicks OK, we update CM's connection string
                if (DesignUtils.ShowDialog(dialog, parentWindow, this.ServiceProvider) == DialogResult.OK)
                {
                    // The error service is read through reflection as a non-public instance
                    // property of the base UI class, so a change to that type breaks this line at
                    // run time rather than at compile time.
                    Microsoft.SqlServer.Dts.Design.IErrorCollectionService ier = (Microsoft.SqlServer.Dts.Design.IErrorCollectionService)this.GetType().BaseType.InvokeMember("ErrorService", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.GetProperty, null, this, new object[] { });
                    // SetConnectionString is invoked through reflection as a static member that
                    // may be non-public; the full connection string is handed over together with
                    // the error service read above.
                    typeof(ConnectionManagerUtils).InvokeMember("SetConnectionString", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.InvokeMethod, null, null, new object[] { this.ConnectionManager, dialog.Connection.FullConnectionString, ier });

                    // We need to manually take care of Passwords since otherwise they will be stripped out by SetConnectionString
                    ConnectionManager.Properties["Password"].SetValue(this.ConnectionManager, dialog.Connection.Password);
                    // Both password properties must be set after SetConnectionString, because that
                    // call strips passwords and would otherwise leave them empty in the connection
                    // manager.
                    ConnectionManager.Properties["ClientCertificatePassword"].SetValue(this.ConnectionManager, dialog.Connection.ClientCertificatePassword);

                    ret = true;
                }
            }

            return ret;
        }

    }
}
