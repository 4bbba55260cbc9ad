/*
 * Provides the design-time dialog for a PostgreSQL connection manager. New and Edit both open a
 * form bound to the manager's current connection object. When the user clicks OK, the form's
 * connection string and password are written back to the manager; otherwise the manager is left
 * unchanged. New also names the manager first, unless a paste is in progress.
 */
using System;
using System.Drawing.Design;
using System.ComponentModel;
using System.Windows.Forms;
using System.Reflection;

using Microsoft.SqlServer.Dts.Runtime;
using DTS2000 = Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;
using Microsoft.DataTransformationServices.Design;
using Microsoft.SqlServer.Dts.Design;
using Microsoft.DataTransformationServices.Controls;
using Microsoft.SqlServer.IntegrationServices.UI;
using WelreRio.PostgreSQL;
using Res = WelreRio.SqlServer.SSIS.Res;

namespace WelreRio.SqlServer.SSIS
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class PostgreSQLConnectionManagerUI : ConnectionManagerUI
    {
        public PostgreSQLConnectionManagerUI()
        {
        }

        #region Public ConnectionManagerUI overrides
        public override bool Edit(IWin32Window parentWindow, Connections connections, ConnectionManagerUIArgs connectionUIArg)
        {
            return ShowForm(parentWindow);
        }

        public override bool New(IWin32Window parentWindow, Connections connections, ConnectionManagerUIArgs connectionUIArg)
        {
            // During a paste this returns true at once, without renaming the manager or showing
            // the form.
            if (UtilsUI.IsPasteActive(base.ServiceProvider))
                return true;

            UtilsUI.SetConnectionName(connections, base.ConnectionManager, Res.Connections.PostgresSQLDisplayName);
            return ShowForm(parentWindow);
        }
        #endregion

        #region Private helper methods
        /// <summary>
        /// Returns true only when the dialog closes with OK; every other result returns false and
        /// writes nothing back.
        /// </summary>
        private bool ShowForm(IWin32Window a_oParent)
        {
            bool blnCreated = false;

            using (PostgreSQLConnectionManagerForm mgrForm =
                        new PostgreSQLConnectionManagerForm(base.ServiceProvider))
            {
                // The form title comes from the first DtsConnectionAttribute on the inner object's
                // type, so that type needs at least one such attribute.
                DtsConnectionAttribute[] attributes =
                    (DtsConnectionAttribute[])base.ConnectionManager.InnerObject.GetType().
                        GetCustomAttributes(typeof(DtsConnectionAttribute), false);
                mgrForm.Text = attributes[0].DisplayName;
#pragma warning disable CS0612 // Type or member is obsolete
                // The form edits this connection object, and the values written back below are
                // read from it.
                mgrForm.Connection = (Connection)base.ConnectionManager.AcquireConnection(null);
#pragma warning restore CS0612 // Type or member is obsolete

                if (DesignUtils.ShowDialog(mgrForm, a_oParent, base.ServiceProvider) == DialogResult.OK)
                {
                    // Reads the non-public instance property ErrorCollectionService by reflection,
                    // from the type just above this object's runtime type.
                    IErrorCollectionService svc = (IErrorCollectionService)base.GetType().BaseType.InvokeMember(
                        "ErrorCollectionService",
                        BindingFlags.GetProperty | BindingFlags.Instance | BindingFlags.NonPublic,
                        null,
                        this,
                        new object[] { });

                    // Calls the static Initialize on ConnectionManagerUtils with the manager, the
                    // form's connection string and the error service.
                    typeof(ConnectionManagerUtils).InvokeMember(
                        "Initialize",
                        BindingFlags.InvokeMethod | BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Static,
                        null,
                        null,
                        new object[] { base.ConnectionManager, mgrForm.Connection.m_connectionString, svc });

                    // The password is set through the manager's Password property after Initialize
                    // has run.
                    base.ConnectionManager.Properties[nameof(PostgresConnectionManager.Password)].SetValue(
                        base.ConnectionManager,
                        mgrForm.Connection.Password);

                    blnCreated = true;
                }
            }
            return blnCreated;
        }
        #endregion
    }
}
