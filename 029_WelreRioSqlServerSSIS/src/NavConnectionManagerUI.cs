/*
 * Shows a connection form when a connection manager of this kind is created or edited in the SSIS
 * designer. When the user clicks OK, it copies the form's connection string and two passwords back
 * onto the manager. New names the manager first and skips the dialog entirely while a paste is
 * under way. Edit opens the dialog directly. Both return whether the change was accepted, and New
 * always returns true during a paste.
 */
using Microsoft.DataTransformationServices.Controls;
using Microsoft.DataTransformationServices.Design;
using Microsoft.SqlServer.Dts.Design;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;
using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;
using WelreRio.Dynamics.Nav;

namespace WelreRio.SqlServer.SSIS
{
   // Summary description for NavConnectionManagerUI.
   [EditorBrowsable(EditorBrowsableState.Never)]
   public class NavConnectionManagerUI : ConnectionManagerUI
   {
      #region Constructors and destructor

      public NavConnectionManagerUI()
      {
      }

      #endregion

      #region ConnectionManagerUI implementation

      public override bool Edit(IWin32Window parentWindow, Connections connections, ConnectionManagerUIArgs connectionUIArg)
      {
         return ShowConnectionForm(parentWindow);
      }

      public override bool New(IWin32Window parentWindow, Connections connections, ConnectionManagerUIArgs connectionUIArg)
      {
         //
         // Do not show if paste is active
         //
         if (UtilsUI.IsPasteActive(ServiceProvider))
            return true;

         // Gives the new manager a name from the resource display name before the form is built,
         // which only happens inside ShowConnectionForm.
         UtilsUI.SetConnectionName(connections, ConnectionManager, WelreRio.SqlServer.SSIS.Res.Connections.NavDisplayName);

         return ShowConnectionForm(parentWindow);
      }

      #endregion

      #region Implementation details

      private bool ShowConnectionForm(IWin32Window parentWindow)
      {
         bool result = false;

         using (var connectionForm = new NavConnectionManagerForm(ConnectionManager, ServiceProvider))
         {
            // The form edits a connection acquired from the manager, and the manager's properties
            // are written only in the OK branch below, so cancelling leaves them as they were.
            connectionForm.Connection = (Connection) UtilsUI.AcquireIndependentConnection(ConnectionManager);

            if (DesignUtils.ShowDialog((Form) connectionForm, parentWindow, ServiceProvider) == DialogResult.OK)
            {
               // ErrorCollectionService is a non-public property of the base class, so it is read
               // by reflection; GetType().BaseType works only while this class derives directly
               // from ConnectionManagerUI.
               IErrorCollectionService errorCollectionService = (IErrorCollectionService) GetType().BaseType.InvokeMember("ErrorCollectionService", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.GetProperty, null, this, new object[0]);

               // Invokes the non-public static SetConnectionManagerProperties with the manager,
               // the form's connection string and the error service, applying the whole connection
               // string in one call.
               typeof (ConnectionManagerUtils).InvokeMember("SetConnectionManagerProperties", BindingFlags.InvokeMethod | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic, null, null, new object[3]
                {
                    ConnectionManager,
                    connectionForm.Connection.m_connectionString,
                    errorCollectionService
                });
               // The two passwords are set as separate properties after the connection string has
               // been applied.
               ConnectionManager.Properties["ServerPassword"].SetValue(ConnectionManager, connectionForm.Connection.ServerPassword);
               ConnectionManager.Properties["ProxyPassword"].SetValue(ConnectionManager, connectionForm.Connection.ProxyPassword);

               result = true;
            }
         }

         // Stays false when the dialog closes with any result other than OK.
         return result;
      }

      #endregion
   }
}
