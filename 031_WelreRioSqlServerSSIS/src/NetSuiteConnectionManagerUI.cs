using Microsoft.DataTransformationServices.Design;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;
using Microsoft.SqlServer.Dts.Design;
using System.Reflection;
using System.ComponentModel;
using System.Windows.Forms;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Design-time editor of the NetSuite connection manager, which names it in its UITypeName:
    /// opens NetSuiteConnectionManagerForm and, on OK, stores the connection string and the secrets.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class NetSuiteConnectionManagerUI : ConnectionManagerUI
    {
        public override bool Edit(IWin32Window parentWindow, Connections connections, ConnectionManagerUIArgs connectionUIArg)
        {
            return Display(parentWindow);
        }

        public override bool New(IWin32Window parentWindow, Connections connections, ConnectionManagerUIArgs connectionUIArg)
        {
            if (UtilsUI.IsPasteActive(this.ServiceProvider))
                return true;

            UtilsUI.SetConnectionName(connections, this.ConnectionManager, Res.Connections.NetSuiteDisplayName);
            return Display(parentWindow);
        }

        private bool Display(IWin32Window a_parentWindow)
        {
            bool l_result = false;
            using (NetSuiteConnectionManagerForm f = new NetSuiteConnectionManagerForm(this.ConnectionManager, this.ServiceProvider))
            {
                f.Connection = (WelreRio.NetSuite.Connection)UtilsUI.AcquireIndependentConnection(this.ConnectionManager);

                if (DesignUtils.ShowDialog(f, a_parentWindow, this.ServiceProvider) == DialogResult.OK)
                {
                    IErrorCollectionService l_errorCollectionService = (IErrorCollectionService)(this.GetType().BaseType.InvokeMember("ErrorCollectionService", BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.GetProperty, null, this, new object[0]));
                    typeof(ConnectionManagerUtils).InvokeMember("SetConnectionProperties", BindingFlags.Static | BindingFlags.Public | BindingFlags.InvokeMethod | BindingFlags.NonPublic, null, null, new object[] { this.ConnectionManager, f.Connection.m_connectionString, l_errorCollectionService });

                    this.ConnectionManager.Properties["ServerPassword"].SetValue(this.ConnectionManager, f.Connection.ServerPassword);
                    this.ConnectionManager.Properties["ConsumerSecret"].SetValue(this.ConnectionManager, f.Connection.ConsumerSecret);
                    this.ConnectionManager.Properties["TokenId"].SetValue(this.ConnectionManager, f.Connection.TokenId);
                    this.ConnectionManager.Properties["TokenSecret"].SetValue(this.ConnectionManager, f.Connection.TokenSecret);
                    this.ConnectionManager.Properties["ProxyPassword"].SetValue(this.ConnectionManager, f.Connection.ProxyPassword);

                    l_result = true;
                }
            }
            return l_result;
        }
    }
}
