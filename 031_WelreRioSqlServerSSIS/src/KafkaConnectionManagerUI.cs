/*
 * Adds the Kafka connection manager's design-time editing. New names the connection and opens the
 * dialog, while Edit opens it directly, and both share one routine. That routine shows
 * KafkaConnectionManagerForm over the acquired connection object. Only after OK does it write the
 * connection string and the password properties back into the connection manager.
 */
using WelreRio.Kafka;
using Microsoft.DataTransformationServices.Design;
using Microsoft.SqlServer.Dts.Design;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;
using System.ComponentModel;
using System.Windows.Forms;

namespace WelreRio.SqlServer.SSIS
{
	[EditorBrowsable(EditorBrowsableState.Never)]
	public class KafkaConnectionManagerUI : ConnectionManagerUI
	{
		public KafkaConnectionManagerUI() : base()
		{
		}

		public override bool Edit(IWin32Window parentWindow, Connections connections, ConnectionManagerUIArgs connectionUIArg)
		{
			return _edit(parentWindow);
		}

		public override bool New(IWin32Window parentWindow, Connections connections, ConnectionManagerUIArgs connectionUIArg)
		{
			// While a paste is in progress the new manager is accepted as is: it is not renamed
			// and no dialog opens.
			if (UtilsUI.IsPasteActive(ServiceProvider))
				return true;

			UtilsUI.SetConnectionName(connections, ConnectionManager, Res.Connections.KafkaMQDisplayName);

			return _edit(parentWindow);
		}

		bool _edit(IWin32Window parentWindow)
		{
			bool rc = false;

			using (KafkaConnectionManagerForm form = new KafkaConnectionManagerForm(ConnectionManager, ServiceProvider))
			{
				// The form edits the object returned by AcquireConnection, cast to Connection, and
				// the values written back below are read from that same object.
				form.Connection = (Connection)ConnectionManager.AcquireConnection(null);

				if (DesignUtils.ShowDialog(form, parentWindow, ServiceProvider) == DialogResult.OK)
				{
					// ErrorCollectionService is a non-public property of the base class, so it is
					// read by reflection on BaseType.
					IErrorCollectionService es = (IErrorCollectionService)this.GetType().BaseType.InvokeMember(
						"ErrorCollectionService",
						System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.GetProperty |
						System.Reflection.BindingFlags.NonPublic, null, this, new object[] { });

					{
						// Calls the static SetConnectionManagerProperty by reflection to apply the
						// full connection string, passing the error service so problems can be
						// reported.
						typeof(ConnectionManagerUtils).InvokeMember(
							"SetConnectionManagerProperty",
							System.Reflection.BindingFlags.InvokeMethod |
							System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.Public |
							System.Reflection.BindingFlags.NonPublic, null, null, new object[]
								{
									ConnectionManager,
									form.Connection.FullConnectionString,
									es
								});
					}

					ConnectionManager.Properties["Password"].SetValue(ConnectionManager, form.Connection.Password);

					{
						ConnectionManager.Properties["Password"].SetValue(ConnectionManager, form.Connection.Password);
					}

					// The SSL key and key store passwords are set as their own properties, in
					// addition to the connection string.
					ConnectionManager.Properties["SslKeyPassword"].SetValue(ConnectionManager, form.Connection.SslKeyPassword);
					ConnectionManager.Properties["SslKeyStorePassword"].SetValue(ConnectionManager, form.Connection.SslKeyStorePassword);

					rc = true;
				}
			}

			return rc;
		}
	}
}
