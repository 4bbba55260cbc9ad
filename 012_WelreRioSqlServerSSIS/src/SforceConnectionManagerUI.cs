/*
 * Connects the Salesforce dialog to the SSIS connection manager designer. New names the connection
 * and Edit opens the dialog, and both go through _EditConnection. _EditConnection gives the form
 * the live SforceConnection from AcquireConnection. On OK, it passes the form's connection string
 * to the connection manager through a designer utility.
 */
using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;

using Microsoft.DataTransformationServices.Design;
using Microsoft.SqlServer.Dts.Design;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;

namespace WelreRio.SqlServer.SSIS
{
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class SforceConnectionManagerUI : ConnectionManagerUI
    {
        public SforceConnectionManagerUI()
        {
        }

        public override bool Edit(IWin32Window parentWindow, Connections connections, ConnectionManagerUIArgs connectionUIArg)
        {
            return _EditConnection(parentWindow);
        }

        public override bool New(IWin32Window parentWindow, Connections connections, ConnectionManagerUIArgs connectionUIArg)
        {
            // While a paste is in progress, the copied connection is accepted as is, without
            // naming it or showing the dialog.
            if (UtilsUI.IsPasteActive(ServiceProvider))
                return true;

            UtilsUI.SetConnectionName(connections, ConnectionManager, Res.Connections.SforceDisplayName);

            return _EditConnection(parentWindow);
        }

        private bool _EditConnection(IWin32Window parentWindow)
        {
            bool retVal = false;

            using (SforceConnectionManagerForm form = new SforceConnectionManagerForm(ServiceProvider))
            {
                // Get connection properties.
                DtsConnectionAttribute attr = (DtsConnectionAttribute)(ConnectionManager.InnerObject.GetType().
                    GetCustomAttributes(typeof(DtsConnectionAttribute), false)[0]);
                // The window title comes from the first DtsConnectionAttribute on the inner
                // object's type, so that type must carry one or the [0] index throws.
                form.Text = attr.DisplayName;
                // The form edits this object directly, so its setters run as the user stores
                // values.
                form.Connection = (SforceConnection)ConnectionManager.AcquireConnection(null);

                if (DesignUtils.ShowDialog(form, parentWindow, ServiceProvider) == DialogResult.OK)
                {
                    // Both the non-public ErrorCollectionService property and SetConnectionString
                    // are reached by name through InvokeMember, so a missing member shows up only
                    // at run time as an exception.
                    IErrorCollectionService errorSvi = (IErrorCollectionService)GetType().BaseType.InvokeMember("ErrorCollectionService",
                        BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.GetProperty, null, this, new object[] { });

                    typeof(ConnectionManagerUtils).InvokeMember("SetConnectionString",
                        BindingFlags.NonPublic | BindingFlags.Public | BindingFlags.Static | BindingFlags.InvokeMethod, 
                        null, null, new object[] { ConnectionManager, form.Connection.m_connectionString, errorSvi });

                    retVal = true;
                }
            }

            // True only when the dialog closed with OK.
            return retVal;
        }
    }
}
