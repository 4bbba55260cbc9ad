/*
 * Lets the SSIS designer create or edit a CRM connection manager through a modal form. New and
 * Edit both end in RunCrmConnectionManagerUi, but New first names the connection and skips the
 * dialog entirely while a paste is active. The form works on a connection acquired from the
 * connection manager. Only when the user confirms with OK are the connection string and the two
 * passwords written back to the connection manager.
 */
using System.Windows.Forms;

using Microsoft.DataTransformationServices.Design;
using Microsoft.SqlServer.Dts.Design;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;

using WelreRio.Dynamics.Crm;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// CRM Connection Manager UI class
    /// Contains methods for showing
    /// UI and other base stuff
    /// </summary>
    [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
    public class CrmConnectionManagerUI :
        ConnectionManagerUI
    {
        #region Constructor
        /// <summary>
        /// CRM Connection Manager UI constructor
        /// </summary>
        public CrmConnectionManagerUI()
            :
            base()
        {
        }
        #endregion

        #region ConnectionManagerUI Methods
        /// <summary>
        /// Show UI to edit existing CRM connection manager
        /// </summary>
        /// <param name="parentWindow">Parent window</param>
        /// <param name="connections">Available connections</param>
        /// <param name="connectionUIArg">Connection settings</param>
        /// <returns>Resulting success</returns>
        public override bool Edit(
            IWin32Window parentWindow,
            Connections connections,
            ConnectionManagerUIArgs connectionUIArg)
        {
            return RunCrmConnectionManagerUi(parentWindow);
        }

        /// <summary>
        /// Show UI to create new CRM connection manager
        /// </summary>
        /// <param name="parentWindow">Parent window</param>
        /// <param name="connections">Available connections</param>
        /// <param name="connectionUIArg">Connection settings</param>
        /// <returns>Resulting success</returns>
        public override bool New(
            IWin32Window parentWindow,
            Connections connections,
            ConnectionManagerUIArgs connectionUIArg)
        {
            // During a paste the connection manager is accepted as it is, with no dialog and no
            // naming step.
            if (UtilsUI.IsPasteActive(ServiceProvider))
            {
                return true;
            }
            // Passes the existing connections and the CRM display name so the new connection
            // manager is named before the form opens.
            UtilsUI.SetConnectionName(connections, ConnectionManager, Res.Connections.CrmDisplayName);
            return RunCrmConnectionManagerUi(parentWindow);
        }
        #endregion

        #region Private Methods
        private bool RunCrmConnectionManagerUi(IWin32Window parentWindow)
        {
            bool result = false;

            using (CrmConnectionManagerForm ui = new CrmConnectionManagerForm(ConnectionManager, ServiceProvider))
            {
                // The form edits the connection returned by AcquireIndependentConnection, and
                // nothing is written back to ConnectionManager unless the dialog returns OK.
                ui.Connection = (Connection)UtilsUI.AcquireIndependentConnection(ConnectionManager);
                if (DesignUtils.ShowDialog(ui, parentWindow, ServiceProvider) == DialogResult.OK)
                {
                    // base.GetType() still returns the runtime type, so BaseType here is
                    // ConnectionManagerUI. Its non-public ErrorCollectionService property is read
                    // by reflection, and this call throws if that member is not found.
                    IErrorCollectionService errorCollectionService = (IErrorCollectionService)base.GetType().BaseType.InvokeMember("ErrorCollectionService", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.GetProperty, null, this, new object[] { });

                    // Invokes the non-public static UpdateConnectionString by reflection, handing
                    // it the form's connection string and the error service obtained above.
                    typeof(ConnectionManagerUtils).InvokeMember("UpdateConnectionString",
                        System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.InvokeMethod | System.Reflection.BindingFlags.Public, null, null, new object[] { ConnectionManager, ui.Connection.m_connectionString, errorCollectionService });

                    // Both passwords are stored through their own properties after the connection
                    // string update, not as part of it.
                    ConnectionManager.Properties["ServerPassword"].SetValue(ConnectionManager, ui.Connection.ServerPassword);
                    ConnectionManager.Properties["ProxyPassword"].SetValue(ConnectionManager, ui.Connection.ProxyPassword);

                    result = true;
                }
            }

            // False whenever the dialog closes with anything other than OK.
            return result;
        }
        #endregion
    }
}
