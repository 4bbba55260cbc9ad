/*
 * Supplies the design-time editor for an Exchange connection manager. Edit and New both lead to
 * EditProperties, which opens a form on the connection returned by AcquireIndependentConnection.
 * New first returns true without showing anything while a paste is active, and otherwise sets a
 * default connection name before showing the dialog. On OK the connection string goes back through
 * non-public SSIS designer members reached by reflection, and then three credential properties are
 * copied one by one onto the connection manager.
 */
using System.Reflection;

using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Design;
using Microsoft.DataTransformationServices.Design;

using Microsoft.SqlServer.Dts.Runtime;

using Microsoft.SqlServer.Dts.Pipeline.Wrapper;

namespace WelreRio.SqlServer.SSIS
{
  [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
  public class ExchangeConnectionManagerUI : ConnectionManagerUI
  {

    public ExchangeConnectionManagerUI() : base()
        {
        }

        public override bool Edit(
        System.Windows.Forms.IWin32Window parentWindow,
        Connections connections,
        Microsoft.SqlServer.Dts.Runtime.Design.ConnectionManagerUIArgs connectionUIArg)
        {
            return EditProperties(parentWindow);
        }

        public override bool New(
            System.Windows.Forms.IWin32Window parentWindow,
            Connections connections,
            Microsoft.SqlServer.Dts.Runtime.Design.ConnectionManagerUIArgs connectionUIArg)
        {
            // While a paste is active, creation reports success with no dialog and no renaming.
            if (UtilsUI.IsPasteActive(ServiceProvider))
                return true;

            UtilsUI.SetConnectionName(connections,
                ConnectionManager, Res.Connections.ExchangeDisplayName);

            return EditProperties(parentWindow);
        }

        private bool EditProperties(System.Windows.Forms.IWin32Window parent)
        {
            bool result = false;
            // The form is disposed when the block ends, whichever way the dialog closed.
            using (ExchangeConnectionManagerForm exchangeCMForm = new ExchangeConnectionManagerForm(ConnectionManager, ServiceProvider))
            {
                // Values edited in the form reach ConnectionManager only in the OK branch below,
                // so Cancel writes nothing back.
                exchangeCMForm.Connection = (ExchangeConnection)UtilsUI.AcquireIndependentConnection(ConnectionManager);

                if (DesignUtils.ShowDialog(exchangeCMForm, parent, ServiceProvider) == System.Windows.Forms.DialogResult.OK)
                {
                    // The base class's ErrorCollectionService property is non-public, so it is
                    // read by reflection from the immediate base type. SetConnectionString is then
                    // invoked by name with the manager, the form's connection string and that
                    // service.
                    IErrorCollectionService iecs = (IErrorCollectionService)base.GetType().BaseType.InvokeMember("ErrorCollectionService",
                        BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.GetProperty, null, this, new object[] { });
                    typeof(ConnectionManagerUtils).InvokeMember("SetConnectionString",
                        BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.InvokeMethod, null, null,
                        new object[] { ConnectionManager, exchangeCMForm.Connection.m_connectionString, iecs });

                    // The credentials are set as separate properties after the connection string.
                    // Each property is looked up by the name of the matching
                    // ExchangeConnectionManager member.
                    ConnectionManager.Properties[nameof(ExchangeConnectionManager.ServerPassword)]
                        .SetValue(ConnectionManager, exchangeCMForm.Connection.ServerPassword);
                    ConnectionManager.Properties[nameof(ExchangeConnectionManager.ServerUser)]
                        .SetValue(ConnectionManager, exchangeCMForm.Connection.ServerUser);
                    ConnectionManager.Properties[nameof(ExchangeConnectionManager.ProxyPassword)]
                        .SetValue(ConnectionManager, exchangeCMForm.Connection.ProxyPassword);

                    // Only the OK path returns true. Any other dialog result returns false.
                    result = true;
                }
            }
            return result;
        }
    }
}
