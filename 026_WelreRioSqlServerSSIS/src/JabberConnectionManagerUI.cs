/*
 * Design-time editor for Jabber connection managers. Both New and Edit end in one shared dialog
 * routine. That routine hands the form the live JabberConnection and, on OK, writes the form's
 * connection string back through non-public SSIS helpers reached by reflection. New first names
 * the manager and marks it dirty. When a paste is in progress, New returns at once.
 */
using System.Windows.Forms;
using System.Reflection;
using System.ComponentModel;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Design;
using Microsoft.SqlServer.Dts.Runtime.Design;
using Microsoft.DataTransformationServices.Design;
using Res = WelreRio.SqlServer.SSIS.Properties.Resources;

namespace WelreRio.SqlServer.SSIS
{
    [EditorBrowsable(EditorBrowsableState.Never)]
	public class JabberConnectionManagerUI : ConnectionManagerUI
	{
        /// <summary>
        /// Returns true only when the dialog is closed with OK; cancelling leaves the connection
        /// string unchanged.
        /// </summary>
        private bool _EditConnection(IWin32Window parentWindow)
        {
            bool retVal = false;

            using (JabberConnectionManagerForm form = 
                new JabberConnectionManagerForm(ServiceProvider))
            {
                // The dialog title comes from the display name of the DtsConnection attribute on
                // the manager's inner object type.
                DtsConnectionAttribute da = (DtsConnectionAttribute)
                    ConnectionManager.InnerObject.GetType().
                        GetCustomAttributes(typeof(DtsConnectionAttribute), 
                            false)[0];

                form.Text = da.DisplayName;
                form.Connection = (JabberConnection)
                    ConnectionManager.AcquireConnection(null);
                    
                if (DesignUtils.ShowDialog(form, parentWindow, ServiceProvider) 
                    == DialogResult.OK)
                {
                    // ErrorCollectionService is a non-public property of the base
                    // ConnectionManagerUI, so it is read by reflection and passed on for reporting
                    // errors while the string is set.
                    IErrorCollectionService ecs =
                        (IErrorCollectionService)this.GetType().BaseType.
                        InvokeMember("ErrorCollectionService", 
                            BindingFlags.NonPublic | BindingFlags.Instance | 
                            BindingFlags.GetProperty, 
                            null, this, new object[] { });
                    
                    typeof(ConnectionManagerUtils).InvokeMember(
                        "SetConnectionString", BindingFlags.NonPublic | 
                        BindingFlags.Static | BindingFlags.Public | 
                        BindingFlags.InvokeMethod, 
                        null, null, new object[] {ConnectionManager, 
                            form.Connection.m_connectionString,
                            ecs });
                    
                    retVal = true;
                }
            }

            return retVal;
        }

        public override bool Edit(IWin32Window parentWindow, 
            Connections connections, 
            ConnectionManagerUIArgs connectionUIArg)
        {
            return this._EditConnection(parentWindow);
        }

        public override bool New(IWin32Window parentWindow, 
            Connections connections, 
            ConnectionManagerUIArgs connectionUIArg)
        {
            IDtsClipboardService dcs = (IDtsClipboardService)
                ServiceProvider.GetService(typeof(IDtsClipboardService));
            // A pasted manager already carries its settings, so it is accepted without renaming or
            // showing the dialog.
            if (dcs != null && dcs.IsPasteActive)
                return true;

            // Produces a name from the Jabber display name that doesn't clash with the existing
            // connections.
            ConnectionManager.Name = 
                ConnectionManagerUtils.GetConnectionName(connections, 
                    Res.Connections.JabberDisplayName);

            DesignUtils.MarkComponentDirty(ConnectionManager);

            return this._EditConnection(parentWindow);
        }
	}
}
