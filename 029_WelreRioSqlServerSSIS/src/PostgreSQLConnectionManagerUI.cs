/*
 * Provides the design-time editor for a PostgreSQL connection manager. New and Edit both lead to
 * EditPostgreSQL, except that New returns at once while a paste is in progress. EditPostgreSQL
 * shows a modal form bound to the manager's live connection. On OK it stores the connection string
 * through an internal helper, then writes the password as a separate property.
 */
using System;
using System.Windows.Forms;
using System.Reflection;
using System.ComponentModel;

using Microsoft.DataTransformationServices.Design;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;
using Microsoft.SqlServer.Dts.Runtime.Localization;
using Microsoft.SqlServer.Dts.Design;
using WelreRio.PostgreSQL;

namespace WelreRio.SqlServer.SSIS
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class PostgreSQLConnectionManagerUI : ConnectionManagerUI
	{
        #region Constructor

        public PostgreSQLConnectionManagerUI()
        {
        }

        #endregion

        #region ConnectionManagerUI Members

        public override bool Edit(IWin32Window parentWindow, Connections connections, ConnectionManagerUIArgs connectionUIArg)
        {
            return EditPostgreSQL(parentWindow);
        }

        public override bool New(IWin32Window parentWindow, Connections connections, ConnectionManagerUIArgs connectionUIArg)
        {
            // A pasted manager already carries its settings, so it is accepted without naming it
            // or opening the dialog.
            if (UtilsUI.IsPasteActive(base.ServiceProvider))
                return true;

            UtilsUI.SetConnectionName(connections, base.ConnectionManager,Res.Connections.PostgresSQLDisplayName);

            return EditPostgreSQL(parentWindow);
        }

        private bool EditPostgreSQL(IWin32Window parentWindow)
        {
            bool ok = false;
            
            using (PostgreSQLConnectionManagerForm connForm = new PostgreSQLConnectionManagerForm(ServiceProvider))
            {
                // The dialog title comes from the first DtsConnectionAttribute declared on the
                // inner object's type, so that type must declare one.
                DtsConnectionAttribute att = (DtsConnectionAttribute)(ConnectionManager.InnerObject.GetType().GetCustomAttributes(typeof(DtsConnectionAttribute), false)[0]);
                connForm.Text = ((DtsLocalizableAttribute)att).DisplayName;
                connForm.Connection = (Connection)this.ConnectionManager.AcquireConnection(null);

                if (DesignUtils.ShowDialog(connForm, parentWindow, ServiceProvider) == DialogResult.OK)
                {
                    // The package error service and the string-setting helper are reached by
                    // reflection because they are non-public. The helper gets the manager, the
                    // form's connection string and that service.
                    var errorProvider = (IErrorCollectionService)GetType().BaseType.InvokeMember("DesignTimePackageErrorService",
                        BindingFlags.GetProperty | BindingFlags.Instance | BindingFlags.NonPublic, null, this, new object[0]);
                    Type uiUtilsType = typeof(ConnectionManagerUtils);
                    uiUtilsType.InvokeMember("CheckMonikerPromptUserIfRequiredAndSetProperty",
                        BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.InvokeMethod,
                        null, null, new object[] {ConnectionManager, connForm.Connection.m_connectionString, errorProvider});
                    ConnectionManager.Properties[(string)"Password"].SetValue(ConnectionManager, connForm.Connection.Password);

                    // Only OK reports true; closing the dialog any other way leaves the manager's
                    // properties unchanged.
                    ok = true;
                }
            }

            return ok;
        }

        #endregion
    }
}
