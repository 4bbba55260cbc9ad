/*
 * Shows the Oftp connection dialog for new and existing connection managers, and writes the edited
 * settings back to the manager only after the user presses OK. New returns true straight away
 * during a paste; otherwise it names the manager and, like Edit, calls Display. Display gives the
 * form an independent connection, runs it modally, applies its connection string by reflection,
 * then sets four values as separate manager properties.
 */
using System.Windows.Forms;
using Microsoft.DataTransformationServices.Design;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;
using Microsoft.SqlServer.Dts.Design;
using System.Reflection;
using System.ComponentModel;

namespace WelreRio.SqlServer.SSIS
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class OftpConnectionManagerUI : ConnectionManagerUI
	{
		public OftpConnectionManagerUI()
            : base()
        {
        }

        public override bool Edit(IWin32Window parentWindow, Connections connections, ConnectionManagerUIArgs connectionUIArg)
        {
            return Display(parentWindow);
        }

        public override bool New(IWin32Window parentWindow, Connections connections, ConnectionManagerUIArgs connectionUIArg)
        {
            // A paste accepts the new manager with no dialog and no name change.
            if (UtilsUI.IsPasteActive(this.ServiceProvider))
                return true;

            UtilsUI.SetConnectionName(connections, this.ConnectionManager, Res.Connections.OftpDisplayName);
            return Display(parentWindow);
        }

        private bool Display(IWin32Window a_parentWindow)
        {
            bool l_result = false;
            using (OftpConnectionManagerForm f = new OftpConnectionManagerForm(this.ConnectionManager, this.ServiceProvider))
            {
                // Working on an independent connection means Cancel changes nothing on
                // ConnectionManager; every write sits inside the OK branch.
                f.Connection = (OftpConnection)UtilsUI.AcquireIndependentConnection(this.ConnectionManager);

                if (Microsoft.DataTransformationServices.Design.DesignUtils.ShowDialog(f, a_parentWindow, this.ServiceProvider) == System.Windows.Forms.DialogResult.OK)
                {
                    // Gets the base type's non-public ErrorCollectionService property by
                    // reflection; this depends on ConnectionManagerUI being the direct base of the
                    // runtime type.
                    IErrorCollectionService l_errorCollectionService = (IErrorCollectionService)(this.GetType().BaseType.InvokeMember("ErrorCollectionService", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.GetProperty, null, this, new object[0]));
                    // Static member found with Public and NonPublic flags and invoked on a null
                    // target, passing the manager, the form's connection string and the error
                    // service.
                    typeof(ConnectionManagerUtils).InvokeMember("SetConnectionProperties", BindingFlags.Static | BindingFlags.Public | BindingFlags.InvokeMethod | BindingFlags.NonPublic, null, null, new object[] { this.ConnectionManager, f.Connection.m_connectionString, l_errorCollectionService });

                    // These four values are written individually after the connection string has
                    // been applied.
                    this.ConnectionManager.Properties["PhysicalSslCertificatePassword"].SetValue(this.ConnectionManager, f.Connection.TLSCertPass);
                    this.ConnectionManager.Properties["AuthenticatorPassword"].SetValue(this.ConnectionManager, f.Connection.SSIDPassword);

					this.ConnectionManager.Properties["VirtualFilePassword"].SetValue(this.ConnectionManager, f.Connection.LocalCertPass);
					this.ConnectionManager.Properties["RemoteCertificatePassword"].SetValue(this.ConnectionManager, f.Connection.RemoteCertPass);

					l_result = true;
                }
            }
            // Stays false when the dialog ends with anything but OK.
            return l_result;
        }
    }
}
