/*
 * Edits a Sage connection in a dialog. On load, LoadProps copies the connection's server and proxy
 * settings into the controls, and StoreProps copies them back before the connection string is
 * rebuilt. IsValid decides whether the entries are accepted, and the test button attempts a live
 * connect on a background task.
 */
namespace WelreRio.SqlServer.SSIS
{
	using Microsoft.SqlServer.Dts.Design;
	using Microsoft.SqlServer.Dts.Runtime;
	using System;
	using System.Threading.Tasks;
	using System.Windows.Forms;

	[HelpContext("http://www.welrerio.com/ssis/sage-connection")]
	internal sealed partial class SageConnectionManagerForm : BaseConnectionForm<WelreRio.Sage.Connection>
	{
		public SageConnectionManagerForm(ConnectionManager connectionManager, IServiceProvider serviceProvider) 
			: base(Res.Connections.SageIcon, Res.Connections.SageBanner, OnLoadHandling.None, connectionManager, serviceProvider)
		{
			InitializeComponent();
			ScaleByDpi();
		}

		/// <summary>
		/// The checks run in a fixed order and only the first failure is reported, so if host and
		/// application are both empty only the host error appears and the host box gets focus.
		/// </summary>
		protected override bool IsValid()
		{
			bool bValid = false;
			string error = string.Empty;
			Control focus = null;

			if (string.IsNullOrEmpty(txtServerHost.Text))
			{
				focus = txtServerHost;
				error = Res.Connections.InvalidServerHost;
			}
			else if (string.IsNullOrEmpty(txtApplication.Text))
			{
				focus = txtApplication;
				error = Res.Connections.InvalidApplication;
			}
			else
			{
				bValid = true;
			}

			if (!bValid)
			{
				UtilsUI.ShowException(error);
				focus.Focus();
			}

			return bValid;
		}

		/// <summary>
		/// The connect runs on a pool thread so the dialog stays responsive. A failure surfaces at
		/// the await and its message is shown; success shows nothing here.
		/// </summary>
		private async void btnStringC_Click(object sender, EventArgs e)
		{
			var independentConnection = ((WelreRio.Sage.Connection)this.Connection);
			Task testTask = new Task(() =>
			{
				independentConnection.Connect();
			});
			testTask.Start();
			try
			{
				await testTask;
			}
			catch (Exception ex)
			{
				UtilsUI.ShowException(ex.Message);
			}
		}

		private void LoadProps()
		{
			if (m_connection == null)
				return;

			txtServerHost.Text = m_connection.ServerHost;
			txtServerUser.Text = m_connection.ServerUser;
			txtServerPassword.Text = m_connection.ServerPassword;
			// Setting Value outside the control's range (0 to 3600 here, 0 to 65535 for the port)
			// throws ArgumentOutOfRangeException.
			numServerTimeout.Value = m_connection.ServerTimeout;
			txtApplication.Text = m_connection.ApplicationName;
			txtContract.Text = m_connection.ContractName;
			txtDataSet.Text = m_connection.DataSet;

			txtProxyHost.Text = m_connection.ProxyHost;
			numProxyPort.Value = m_connection.ProxyPort;
			txtProxyUser.Text = m_connection.ProxyUser;
			txtProxyPassword.Text = m_connection.ProxyPassword;
		}

		protected override void StoreProps()
		{
			if (m_connection == null)
				return;

			m_connection.ServerHost = txtServerHost.Text;
			m_connection.ServerUser = txtServerUser.Text;
			m_connection.ServerPassword = txtServerPassword.Text;
			// The spinner maxima bound these values, so the int conversion cannot overflow.
			m_connection.ServerTimeout = Convert.ToInt32(numServerTimeout.Value);
			m_connection.ApplicationName = txtApplication.Text;
			m_connection.ContractName = txtContract.Text;
			m_connection.DataSet = txtDataSet.Text;

			m_connection.ProxyHost = txtProxyHost.Text;
			m_connection.ProxyPort = Convert.ToInt32(numProxyPort.Value);
			m_connection.ProxyUser = txtProxyUser.Text;
			m_connection.ProxyPassword = txtProxyPassword.Text;
			// This read must come after every assignment above so the rebuilt string reflects all
			// of them.
			string s = m_connection.ConnectionString; // Used to update m_connectionString
		}
	}
}
