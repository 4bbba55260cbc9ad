/*
 * Supplies the design-time UI that creates and edits an SSH connection manager. Edit and New both
 * end in _EditConnection, which shows a dialog seeded with the connection the manager acquires
 * and, on OK, writes the dialog's connection string back. New first names the connection, unless a
 * paste is active.
 */
using System.ComponentModel;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.DataTransformationServices.Controls;
using Microsoft.DataTransformationServices.Design;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;
using Microsoft.SqlServer.Dts.Runtime.Localization;
using Microsoft.SqlServer.Dts.Design;
using WelreRio.Dynamics;

namespace WelreRio.SqlServer.SSIS
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class SshConnectionManagerUI : ConnectionManagerUI
	{
		public SshConnectionManagerUI()
		{
		}

		public override bool Edit(IWin32Window parentWindow, Connections connections, ConnectionManagerUIArgs connectionUIArg)
		{
			return _EditConnection(parentWindow);
		}

		public override bool New(IWin32Window parentWindow, Connections connections, ConnectionManagerUIArgs connectionUIArg)
		{
			// During a paste, returns true without naming the connection or showing the dialog.
			if (UtilsUI.IsPasteActive(ServiceProvider))
			{
				return true;
			}

			UtilsUI.SetConnectionName(connections, ConnectionManager, Res.Connections.SshDisplayName);

			return _EditConnection(parentWindow);
		}

		private bool _EditConnection(IWin32Window parentWindow)
		{
			bool _res = false;

			using (SshConnectionManagerForm _f = new SshConnectionManagerForm(ServiceProvider))
			{
				{
					// The form title comes from the DtsConnectionAttribute on the inner object's
					// type; that attribute must be present or indexing [0] throws.
					DtsConnectionAttribute _attrConn = (DtsConnectionAttribute)ConnectionManager.InnerObject.GetType().GetCustomAttributes(typeof(DtsConnectionAttribute), false)[0];
					_f.Text = _attrConn.DisplayName;
				}

				_f.Connection = (SshClientConnection)ConnectionManager.AcquireConnection(null);

				if (DesignUtils.ShowDialog(_f, parentWindow, ServiceProvider) == System.Windows.Forms.DialogResult.OK)
				{
					// Reads the base class's non-public ErrorCollectionService property by
					// reflection, so it can be handed to the helper below.
					IErrorCollectionService errorService = (IErrorCollectionService)this.GetType().BaseType.InvokeMember("ErrorCollectionService", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.GetProperty, null, this, new object[] { });

					typeof(Microsoft.DataTransformationServices.Design.ConnectionManagerUtils).InvokeMember("SetConnectionString", BindingFlags.InvokeMethod | BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public, null, null, new object[] { ConnectionManager, _f.Connection.m_connectionString, errorService });

					_res = true;
				}
			}

			// Stays false on any dialog result but OK, and the write-back is skipped.
			return _res;
		}
	}
}
