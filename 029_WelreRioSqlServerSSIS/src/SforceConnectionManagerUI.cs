using System.ComponentModel;
using System.Windows.Forms;
using Microsoft.DataTransformationServices.Design;
using Microsoft.SqlServer.Dts.Design;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;
using Microsoft.DataWarehouse.Design;
using Microsoft.DataWarehouse.Controls;
using Microsoft.SqlServer.Management.UI.Design;


namespace WelreRio.SqlServer.SSIS
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class SforceConnectionManagerUI : ConnectionManagerUI
    {
        public SforceConnectionManagerUI()
        {
        }

        /// <summary>
        /// Edits the Connection Manager through a form.
        /// </summary>
        /// <param name="parentWindow">Represents the window that will own our modal dialog box. 
        /// Our dialog will use this to locate itself appropriately over the rest of the designer UI.</param>
        /// <param name="connections">A collection of connections residing in this package. Can be null.</param>
        /// <param name="connectionUIArg">A connection manager object for which this UI is presented.</param>
        /// <returns>True if user presses the OK button otherwise false.</returns>
        public override bool Edit(IWin32Window parentWindow, Microsoft.SqlServer.Dts.Runtime.Connections connections, ConnectionManagerUIArgs connectionUIArg)
        {
            return ShowMyForm(parentWindow);
        }

        /// <summary>
        /// Creates a new Connection Manager through the form.
        /// </summary>
        /// <param name="parentWindow">Represents the window that will own our modal dialog box. 
        /// Our dialog will use this to locate itself appropriately over the rest of the designer UI.</param>
        /// <param name="connections">A collection of connections residing in this package. Can be null.</param>
        /// <param name="connectionUIArg">A connection manager object for which this UI is presented.</param>
        /// <returns>True if user presses the OK button otherwise false.</returns>
        public override bool New(IWin32Window parentWindow, Microsoft.SqlServer.Dts.Runtime.Connections connections, ConnectionManagerUIArgs connectionUIArg)
        {
            // During a paste, no dialog is shown. Returning true only signals that this connection
            // type is supported in the control flow.
            if (UtilsUI.IsPasteActive(ServiceProvider))
            {
                //if paste is active, just return true to show this type of connection is supported in this control flow.
                return true;
            }

            // A default display name is set before the dialog opens, so a new connection never
            // reaches the form unnamed.
            UtilsUI.SetConnectionName(connections, ConnectionManager, Res.Connections.SforceDisplayName);

            return ShowMyForm(parentWindow);
        }

        private bool ShowMyForm(IWin32Window parentWindow)
        {
            bool result = false;

            using (SforceConnectionManagerForm form = new SforceConnectionManagerForm(ConnectionManager, ServiceProvider))
            {
                // The dialog edits an independent copy of the connection, so cancelling leaves the
                // connection manager as it was. Only the OK branch below copies values back.
                form.Connection = (SforceConnection)UtilsUI.AcquireIndependentConnection(ConnectionManager);

                // Nothing is written to the connection manager unless the dialog returns OK, and
                // the method then returns false.
                if (DesignUtils.ShowDialog(form, parentWindow, ServiceProvider) == DialogResult.OK)
                {
                    // Get error service
                    var errorSrv = (IErrorCollectionService)GetType().BaseType.InvokeMember("ErrorCollectionService", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.GetProperty, null, this, new object[] { });

                    // Update connection string and clear runtime connection
                    typeof(ConnectionManagerUtils).InvokeMember("SaveConnectionToConnectionManager", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.InvokeMethod, null, null, new object[] { ConnectionManager, form.Connection.m_connectionString, errorSrv });
                    // The passwords are written as their own properties after the connection
                    // string has been saved, so these two values are applied last.
                    ConnectionManager.Properties["ServerPassword"].SetValue(ConnectionManager, form.Connection.ServerPassword);
                    ConnectionManager.Properties["ProxyPassword"].SetValue(ConnectionManager, form.Connection.ProxyPassword);

                    // True tells the designer that the connection manager changed.
                    result = true;
                }
            }

            return result;
        }
    }
}
