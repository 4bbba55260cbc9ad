/*
 * Dialog that edits a Sage Connection held in the base form's m_connection. On load, LoadProps
 * copies the connection's server, application, contract, data set and proxy values into the
 * controls, and StoreProps writes them back. IsValid requires a server host and an application
 * name before the dialog is accepted. The test button first stores the current edits into the same
 * connection, then connects on a worker thread.
 */
using System;
using System.Windows.Forms;
using Microsoft.SqlServer.Dts.Runtime;
using WelreRio.Sage;

namespace WelreRio.SqlServer.SSIS
{
	[Microsoft.SqlServer.Dts.Design.HelpContext("http://www.welrerio.com/ssis/sage-connection")]
	internal sealed partial class SageConnectionManagerForm : BaseConnectionForm<Connection>
	{
    #region Constructors

    public SageConnectionManagerForm(ConnectionManager conMan, IServiceProvider serviceProvider)
      : base(Res.Connections.SageIcon, Res.Connections.SageBanner, OnLoadHandling.None, conMan, serviceProvider)
    {
      InitializeComponent();
      ScaleByDpi();
    }

    #endregion

    #region Event Handlers

    private void SageConnectionManagerForm_Load(object sender, EventArgs e)
    {
      // Filling the controls at Load rather than in the constructor lets a connection assigned
      // after construction, as the UI class does, appear in the dialog.
      LoadProps();
    }

    protected override bool IsValid()
    {
      bool isOK = false;
      string errorMessage = string.Empty;
      Control focusControl = null;
      // Checks run in order, so when both host and application are empty only the host error is
      // shown and the host box gets focus.
      if (string.IsNullOrEmpty(tbServerHost.Text))
      {
        focusControl = tbServerHost;
        errorMessage = Res.Connections.InvalidServerHost;
      }
      else if (string.IsNullOrEmpty(tbApplication.Text))
      {
        focusControl = tbApplication;
        errorMessage = Res.Connections.InvalidApplication;
      }
      else
      {
        isOK = true;
      }

      if (!isOK)
      {
        UtilsUI.ShowException(errorMessage);
        // focusControl is set in every branch that leaves isOK false, so it is never null here.
        focusControl.Focus();
      }

      return isOK;
    }

    private async void btnTest_Click(object sender, EventArgs e)
		{
      StoreProps();

      // This is the same object as m_connection, so the test uses exactly the values StoreProps
      // just wrote from the controls.
      Connection independentConnection = m_connection;
      try
      {
        // Connect runs on a thread-pool thread so the dialog stays responsive; the await resumes
        // on the UI thread before the message box is shown, and any exception from Connect is
        // caught below and its message displayed.
        await System.Threading.Tasks.Task.Run(() => independentConnection.Connect());
        MessageBoxEx.Show(this, Res.Connections.TestSuccess, System.Windows.Forms.Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Information);
      }
      catch (Exception ex)
      {
        MessageBoxEx.Show(this, ex.Message, System.Windows.Forms.Application.ProductName, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
      }
    }
    #endregion
    #region Private Methods

    private void LoadProps()
    {
      if (m_connection == null)
      {
        return;
      }

      tbServerHost.Text = m_connection.ServerHost;
      tbServerUser.Text = m_connection.ServerUser;
      tbServerPassword.Text = m_connection.ServerPassword;
      // NumericUpDown.Value throws ArgumentOutOfRangeException if the stored timeout is outside
      // the designer range of 0 to 3600; the proxy port likewise must lie between 0 and 65535.
      numServerTimeout.Value = m_connection.ServerTimeout;

      tbApplication.Text = m_connection.ApplicationName;

      tbContract.Text = m_connection.ContractName;
      tbDataSet.Text = m_connection.DataSet;

      tbProxyHost.Text = m_connection.ProxyHost;
      numProxyPort.Value = m_connection.ProxyPort;
      tbProxyUser.Text = m_connection.ProxyUser;
      m_tbProxyPassword.Text = m_connection.ProxyPassword;
    }

		protected override void StoreProps()
		{
			if (m_connection == null)
			{
				return;
      }

      m_connection.ServerHost = tbServerHost.Text;
      m_connection.ServerUser = tbServerUser.Text;
      m_connection.ServerPassword = tbServerPassword.Text;
      // The up-down controls keep zero decimal places, so the decimal-to-int cast drops nothing;
      // for example, 30 becomes 30.
      m_connection.ServerTimeout = (int)numServerTimeout.Value;

      m_connection.ApplicationName = tbApplication.Text;

      m_connection.ContractName = tbContract.Text;
      m_connection.DataSet = tbDataSet.Text;

      m_connection.ProxyHost = tbProxyHost.Text;
      m_connection.ProxyPort = (int)numProxyPort.Value;
      m_connection.ProxyUser = tbProxyUser.Text;
      m_connection.ProxyPassword = m_tbProxyPassword.Text;

			// The result is discarded; only evaluating the getter after all properties are set is
			// wanted.
			_ = m_connection.ConnectionString;
    }

    #endregion
  }
}
