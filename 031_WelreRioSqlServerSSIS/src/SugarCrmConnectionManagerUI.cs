using System.Windows.Forms;

using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;

using Microsoft.SqlServer.Dts.Design;

using Microsoft.DataTransformationServices.Design;

namespace WelreRio.SqlServer.SSIS
{
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public class SugarCrmConnectionManagerUI : ConnectionManagerUI
    {
        // Method to create and launch form to create new connection
        // Called from UI when user clicks in add new connection and selects type
        public override bool New(IWin32Window parentWindow, Connections connections, ConnectionManagerUIArgs connectionUIArg)
        {
            if (UtilsUI.IsPasteActive(this.ServiceProvider))
            {
                return true;
            }

            // Set the name of the new connection
            UtilsUI.SetConnectionName(connections, this.ConnectionManager, SugarCrmConnectionManager.ConnectionDisplayName);
            // create the form and finish the job
            return Init(parentWindow);
        }

        // Method to create and launch form for editing existing connection
        // Called from UI when user double-clicks on connection in Connection Managers pane
        public override bool Edit(IWin32Window parentWindow, Connections connections, ConnectionManagerUIArgs connectionUIArg)
        {
            return Init(parentWindow);
        }

        // Creates and displays the form; on OK it has stored the settings into the connection manager
        private bool Init(IWin32Window parentWindow)
        {
            using (var dialog = new ConnectionPropertiesForm<ConnectionManager>(this.ConnectionManager, this.ServiceProvider))
            {
                return DesignUtils.ShowDialog(dialog, parentWindow, this.ServiceProvider) == DialogResult.OK;
            }
        }
    }
}
