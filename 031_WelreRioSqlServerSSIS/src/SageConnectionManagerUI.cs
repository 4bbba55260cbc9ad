/*
 * Design-time UI that SSIS calls to create or edit a Sage connection manager. New and Edit both
 * open SageConnectionManagerForm on a connection acquired from the manager. When the user
 * confirms, the form's connection string is pushed into the manager by reflection onto non-public
 * SSIS members, and the two passwords are then set as separate properties. New skips the dialog
 * and reports success while UtilsUI reports a paste.
 */
using System.Reflection;
using System.Windows.Forms;
using Microsoft.SqlServer.Dts.Design;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;
using Microsoft.DataTransformationServices.Design;
using WelreRio.Sage;

namespace WelreRio.SqlServer.SSIS
{
	[System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
	public class SageConnectionManagerUI : ConnectionManagerUI
	{
    #region Constructors

    public SageConnectionManagerUI()
      : base()
		{
		}

		#endregion

		#region ConnectionManagerUI interface methods

		/// <summary>
		/// Edit has no naming step and goes straight to the shared dialog path.
		/// </summary>
		public override bool Edit(IWin32Window parentWindow, Connections connections, ConnectionManagerUIArgs connectionUIArg)
		{
      return EditConnectionManger(parentWindow);
		}

		public override bool New(IWin32Window parentWindow, Connections connections, ConnectionManagerUIArgs connectionUIArg)
		{
			if (UtilsUI.IsPasteActive(ServiceProvider))
			{
				return true;
			}

			// The default display name is applied before the dialog opens.
			UtilsUI.SetConnectionName(connections, ConnectionManager, Res.Connections.SageDisplayName);
      return EditConnectionManger(parentWindow);
    }

    #endregion

    #region Private Methods

    private bool EditConnectionManger(IWin32Window parentWindow)
    {
      bool retVal = false;
      using (SageConnectionManagerForm form = new SageConnectionManagerForm(ConnectionManager, ServiceProvider))
      {
        form.Connection = (Connection)UtilsUI.AcquireIndependentConnection(ConnectionManager);
        if (DesignUtils.ShowDialog(form, parentWindow, ServiceProvider) == DialogResult.OK)
        {
          // Reads a non-public instance property of the base type by its name; InvokeMember throws
          // if no such property exists.
          IErrorCollectionService errorCollectionService = (IErrorCollectionService)GetType().BaseType.InvokeMember(
            "System.Windows.Forms.Design.ConnectionManagerUIErrorCollectionService",
            BindingFlags.GetProperty | BindingFlags.Instance | BindingFlags.NonPublic,
            null, this, new object[] { });
          // The static PopulateConnectionManager is likewise found by name and given the manager,
          // the raw connection string and the error service.
          typeof(ConnectionManagerUtils).InvokeMember("PopulateConnectionManager",
            BindingFlags.InvokeMethod | BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic, null, null,
            new object[] { ConnectionManager, form.Connection.m_connectionString, errorCollectionService });

          // Passwords are written after the connection string has been applied, each through its
          // own manager property.
          ConnectionManager.Properties[Res.Connections.ServerPassword].SetValue(ConnectionManager, form.Connection.ServerPassword);
          ConnectionManager.Properties[Res.Connections.ProxyPassword].SetValue(ConnectionManager, form.Connection.ProxyPassword);

          retVal = true;
        }
      }

      // Returns false when the dialog ends with anything other than OK, such as Cancel.
      return retVal;
		}
		#endregion
	}
}
