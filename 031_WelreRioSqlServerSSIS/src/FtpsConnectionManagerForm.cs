/*
 * Edits the settings of an FTPS connection in a tabbed dialog built on BaseConnectionForm. On
 * load, the connection-mode and proxy-type lists are filled from their enums, and LoadProps copies
 * the connection's properties into the controls. StoreProps copies them back, using
 * GetConnectionType and GetProxyType to turn list text into enum values. IsValid checks the
 * required server fields, and checks the proxy fields only when a proxy type past the first is
 * chosen. The two browse handlers store the edits, copy the resulting string into a separate
 * connection, connect, show a directory browser and then restore the connection string.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Threading.Tasks;

namespace WelreRio.SqlServer.SSIS
{
    [Microsoft.SqlServer.Dts.Design.HelpContext("http://www.welrerio.com/ssis/ftps-connection")]
    sealed class FtpsConnectionManagerForm : BaseConnectionForm<FtpsClientConnection2>
    {
		/// <summary>
		/// InitializeComponent has to run first because it creates m_btnBrowse and m_toolTip1,
		/// which the next two lines use. The icon bitmap is scaled to 16 by 16 to fit the 26 by 23
		/// button.
		/// </summary>
		public FtpsConnectionManagerForm(Microsoft.SqlServer.Dts.Runtime.ConnectionManager connection, IServiceProvider serviceProvider)
			: base(Res.Connections.FtpsIcon, Res.Connections.FtpsBanner, BaseForm.OnLoadHandling.AutoScale, connection, serviceProvider)
        {
            this.InitializeComponent();

			m_btnBrowse.Image = new Bitmap(Res.FileTransferUI.Dir.ToBitmap(), 16, 16);
			m_toolTip1.SetToolTip(m_btnBrowse, "Click to show the current server directory content...");
		}

		/// <summary>
		/// The lists must be filled before LoadProps, because LoadProps selects an entry by setting
		/// each combo box's Text to an enum name, which needs a matching item to exist. The values
		/// are copied into object arrays because Items.AddRange takes object[], and each item then
		/// displays its member name.
		/// </summary>
		private void FtpsConnectionManagerForm_Load(object sender, EventArgs e)
		{
			Array types = Enum.GetValues(typeof(FtpsConnectionManager.ConnectionTypes));
			object[] data = new object[types.Length];
			types.CopyTo(data, 0);
			m_ddlConnectionType.Items.AddRange(data);

			Array proxyTypes = Enum.GetValues(typeof(FtpsConnectionManager.ProxyTypes));
			object[] proxyData = new object[proxyTypes.Length];
			proxyTypes.CopyTo(proxyData, 0);
			m_cb_ProxyType.Items.AddRange(proxyData);

			LoadProps();
		}

		/// <summary>
		/// Checks the fields in a fixed order and stops at the first failure. With an empty host
		/// and a bad port, only the host message is shown and focus goes to the host box. Numeric
		/// fields only need to parse as Int32: "21" passes, while "abc" or "" fails. Every failing
		/// branch sets errorControl, so it is never null when Focus is called. Proxy fields count
		/// only when SelectedIndex is above 0, the same rule that enables the proxy group.
		/// </summary>
		protected override bool IsValid()
		{
			bool retval = false;

			string errorMessage = string.Empty;
			Control errorControl = null;

			int x;
			if (string.IsNullOrEmpty(m_edtServerHost.Text))
			{
				errorControl = m_edtServerHost;
				errorMessage = Res.Connections.InvalidServerHost;
			}
			else if (string.IsNullOrEmpty(m_edtServerPort.Text) || !Int32.TryParse(m_edtServerPort.Text, out x))
			{
				errorControl = m_edtServerPort;
				errorMessage = Res.Connections.InvalidServerPort;
			}
			else if (string.IsNullOrEmpty(m_edtServerUser.Text))
			{
				errorControl = m_edtServerUser;
				errorMessage = Res.Connections.InvalidServerUser;
			}
			else if (string.IsNullOrEmpty(m_edtServerPassword.Text))
			{
				errorControl = m_edtServerPassword;
				errorMessage = Res.Connections.InvalidServerPwd;
			}
			else if (string.IsNullOrEmpty(m_edtServerTimeout.Text) || !Int32.TryParse(m_edtServerTimeout.Text, out x))
			{
				errorControl = m_edtServerTimeout;
				errorMessage = Res.Connections.InvalidServerTimeout;
			}
			else if (m_cb_ProxyType.SelectedIndex > 0)
			{
				if (string.IsNullOrEmpty(m_edt_ProxyHost.Text))
				{
					errorControl = m_edt_ProxyHost;
					errorMessage = Res.Connections.InvalidProxyHost;
				}
				else if (string.IsNullOrEmpty(m_edt_ProxyPort.Text) || !Int32.TryParse(m_edt_ProxyPort.Text, out x))
				{
					errorControl = m_edt_ProxyPort;
					errorMessage = Res.Connections.InvalidProxyPort;
				}
				else
				{
					retval = true;
				}
			}
			else
			{
				retval = true;
			}

			if (!retval)
			{
				UtilsUI.ShowException(errorMessage);
				errorControl.Focus();
			}

			return retval;
		}

		/// <summary>
		/// Handles the Browse button on the Connection tab. StoreProps first writes the unsaved
		/// edits into m_connection, so the separate connection receives them through
		/// m_connectionString. Connect runs on a worker thread through Task.Run; after the await,
		/// the browser dialog is shown back on the UI thread. Failures, including a FormatException
		/// from StoreProps, go to UtilsUI.ShowException.
		/// </summary>
		private async void btnBrowse_Click(object sender, EventArgs e)
		{
			string connectionString = m_connection.ConnectionString;
			FtpsClientConnection2 independentConnection = null;
			try
			{
				// OK stays disabled until the original string is restored below.
				m_btnOK.Enabled = false;

				StoreProps();

				independentConnection = (FtpsClientConnection2)UtilsUI.AcquireIndependentConnection(ConnectionManager);
				independentConnection.ConnectionString = m_connection.m_connectionString;

				await Task.Run(()=> independentConnection.Connect());

				using (FtpBrowse dlg = new FtpBrowse(independentConnection))
				{
					dlg.Text = "FTPS Browse";
					dlg.SelectedLocation = "/";
					dlg.ShowDialog(this);
				}
			}
			catch (Exception x)
			{
				UtilsUI.ShowException(x);
			}
			finally
			{
				// Closes the separate connection if one was created and puts back the string read
				// before StoreProps, so browsing does not change the stored connection string. OK
				// is re-enabled whatever happened.
				independentConnection?.Close();
				m_connection.ConnectionString = connectionString;
				m_btnOK.Enabled = true;
			}
		}

		/// <summary>
		/// Handles the icon button at the bottom left. It follows the same steps as
		/// btnBrowse_Click, but Connect runs on the UI thread, the browser receives Connect's
		/// result cast to IFtpClient, and the OK button is not disabled.
		/// </summary>
		private void btnBrowseDirectory_Click(object sender, EventArgs e)
		{
			string connectionString = m_connection.ConnectionString;
			FtpsClientConnection2 independentConnection = null;
			try
			{
				StoreProps();

				independentConnection = (FtpsClientConnection2)UtilsUI.AcquireIndependentConnection(ConnectionManager);
				independentConnection.ConnectionString = m_connection.m_connectionString;

				using (FtpBrowse dlg = new FtpBrowse((IFtpClient)independentConnection.Connect()))
				{
					dlg.Text = "FTPS Browse";
					dlg.SelectedLocation = "/";
					dlg.ShowDialog(this);
				}
			}
			catch (Exception x)
			{
				UtilsUI.ShowException(x);
			}
			finally
			{
				independentConnection?.Close();
				m_connection.ConnectionString = connectionString;
			}
		}

		/// <summary>
		/// Returns without change when there is no connection. Enum and number properties are shown
		/// through ToString, and the log-file box is ticked only for a non-empty LogFile.
		/// </summary>
		private void LoadProps()
		{
			if (m_connection == null)
			{
				return;
			}

			m_ddlConnectionType.Text = m_connection.ConnectionType.ToString();
			m_edtServerHost.Text = m_connection.ServerHost;
			m_edtServerPort.Text = m_connection.ServerPort.ToString();
			m_edtServerUser.Text = m_connection.ServerUser;
			m_edtServerPassword.Text = m_connection.ServerPassword;
			m_edtServerTimeout.Text = m_connection.ServerTimeout.ToString();
			m_edtClientCertificateFile.Text = m_connection.CertificateFile;
			m_edtClientCertificatePassword.Text = m_connection.CertificatePassword;
			m_cbLogFile.Checked = !string.IsNullOrEmpty(m_connection.LogFile);
			m_edtLogFile.Text = m_connection.LogFile;
			// Called directly because setting Checked raises CheckedChanged only when the value
			// changes. This way the enabled state of the log-file box and button is synced in
			// every case.
			cbLogFile_CheckedChanged(null, null);
			m_cbTransferBinary.Checked = m_connection.TransferBinary;
			m_cbPassiveMode.Checked = m_connection.PassiveMode;
			m_cbIgnoreAddress.Checked = m_connection.PassiveIgnoreAddress;
			m_cbClearCommandChannel.Checked = m_connection.ClearCommandChannel;
			m_cbClearDataChannel.Checked = m_connection.ClearDataChannel;
			m_cb_ProxyType.Text = m_connection.ProxyType.ToString();
			m_edt_ProxyHost.Text = m_connection.ProxyHost;
			m_edt_ProxyPort.Text = m_connection.ProxyPort.ToString();
			m_edt_ProxyUser.Text = m_connection.ProxyUser;
			m_edt_ProxyPassword.Text = m_connection.ProxyPassword;
		}

		/// <summary>
		/// The Convert.ToInt32 calls throw FormatException on text that does not parse. The proxy
		/// port, which IsValid does not check when no proxy type is selected, is converted only
		/// when one is.
		/// </summary>
		protected override void StoreProps()
		{
			if (m_connection == null)
			{
				return;
			}

			m_connection.ConnectionType = GetConnectionType();
			m_connection.ServerHost = m_edtServerHost.Text;
			m_connection.ServerPort = Convert.ToInt32(m_edtServerPort.Text);
			m_connection.ServerUser = m_edtServerUser.Text;
			m_connection.ServerPassword = m_edtServerPassword.Text;
			m_connection.ServerTimeout = Convert.ToInt32(m_edtServerTimeout.Text);
			m_connection.CertificateFile = m_edtClientCertificateFile.Text;
			m_connection.CertificatePassword = m_edtClientCertificatePassword.Text;
			// An unticked log-file box stores an empty LogFile even if the text box still holds a
			// path.
			m_connection.LogFile = m_cbLogFile.Checked ? m_edtLogFile.Text : string.Empty;
			m_connection.TransferBinary = m_cbTransferBinary.Checked;
			m_connection.PassiveMode = m_cbPassiveMode.Checked;
			m_connection.PassiveIgnoreAddress = m_cbIgnoreAddress.Checked;
			m_connection.ClearCommandChannel = m_cbClearCommandChannel.Checked;
			m_connection.ClearDataChannel = m_cbClearDataChannel.Checked;
			m_connection.ProxyType = GetProxyType();
			m_connection.ProxyHost = m_edt_ProxyHost.Text;
			if (m_cb_ProxyType.SelectedIndex > 0)
				m_connection.ProxyPort = Convert.ToInt32(m_edt_ProxyPort.Text);
			m_connection.ProxyUser = m_edt_ProxyUser.Text;
			m_connection.ProxyPassword = m_edt_ProxyPassword.Text;
			_ = m_connection.ConnectionString;
		}

        /// <summary>
        /// Builds the three tabs and the buttons, and wires events. The Connection-tab Browse
        /// button goes to btnBrowse_Click, m_btnBrowse goes to btnBrowseDirectory_Click, and the
        /// log-file checkbox goes to cbLogFile_CheckedChanged. A change of proxy type enables the
        /// proxy group only when SelectedIndex is above 0. The log-file box and its button start
        /// disabled until LoadProps syncs them.
        /// </summary>
        private void InitializeComponent()
        {
            this.m_edt_ProxyPassword = new System.Windows.Forms.TextBox();
            this.m_gbServer = new System.Windows.Forms.GroupBox();
            this.m_ddlConnectionType = new System.Windows.Forms.ComboBox();
            this.m_btnServerBrowse = new System.Windows.Forms.Button();
            this.m_edtServerTimeout = new System.Windows.Forms.TextBox();
            this.m_lblConnectionType = new System.Windows.Forms.Label();
            this.m_lblServerTimeout = new System.Windows.Forms.Label();
            this.m_edtServerPort = new System.Windows.Forms.TextBox();
            this.m_lblServerPort = new System.Windows.Forms.Label();
            this.m_edtServerHost = new System.Windows.Forms.TextBox();
            this.m_lblServerHost = new System.Windows.Forms.Label();
            this.m_gbAuthentication = new System.Windows.Forms.GroupBox();
            this.m_edtServerPassword = new System.Windows.Forms.TextBox();
            this.m_lblServerPassword = new System.Windows.Forms.Label();
            this.m_edtServerUser = new System.Windows.Forms.TextBox();
            this.m_lblServerUser = new System.Windows.Forms.Label();
            this.m_btnOK = new System.Windows.Forms.Button();
            this.m_btnCancel = new System.Windows.Forms.Button();
            this.m_btnHelp = new System.Windows.Forms.Button();
            this.m_btnBrowse = new System.Windows.Forms.Button();
            this.m_gbProxy = new System.Windows.Forms.GroupBox();
            this.m_edt_ProxyPort = new System.Windows.Forms.TextBox();
            this.m_lbl_ProxyPort = new System.Windows.Forms.Label();
            this.m_edt_ProxyHost = new System.Windows.Forms.TextBox();
            this.m_lbl_ProxyHost = new System.Windows.Forms.Label();
            this.m_gbProxyAuthentication = new System.Windows.Forms.GroupBox();
            this.m_lbl_ProxyPassword = new System.Windows.Forms.Label();
            this.m_edt_ProxyUser = new System.Windows.Forms.TextBox();
            this.m_lbl_ProxyUser = new System.Windows.Forms.Label();
            this.m_cb_ProxyType = new System.Windows.Forms.ComboBox();
            this.m_tabControl = new System.Windows.Forms.TabControl();
            this.m_tabConnection = new System.Windows.Forms.TabPage();
            this.m_tabAdvanced = new System.Windows.Forms.TabPage();
            this.m_pnlAdvanced = new System.Windows.Forms.Panel();
            this.m_cbClearDataChannel = new System.Windows.Forms.CheckBox();
            this.m_cbClearCommandChannel = new System.Windows.Forms.CheckBox();
            this.m_cbIgnoreAddress = new System.Windows.Forms.CheckBox();
            this.m_cbPassiveMode = new System.Windows.Forms.CheckBox();
            this.m_cbTransferBinary = new System.Windows.Forms.CheckBox();
            this.m_btnLogFileBrowse = new System.Windows.Forms.Button();
            this.m_cbLogFile = new System.Windows.Forms.CheckBox();
            this.m_edtLogFile = new System.Windows.Forms.TextBox();
            this.m_gbCertificate = new System.Windows.Forms.GroupBox();
            this.m_btnClientCertificateBrowse = new System.Windows.Forms.Button();
            this.m_edtClientCertificatePassword = new System.Windows.Forms.TextBox();
            this.m_lblCertificatePassword = new System.Windows.Forms.Label();
            this.m_lblCertificateFile = new System.Windows.Forms.Label();
            this.m_edtClientCertificateFile = new System.Windows.Forms.TextBox();
            this.m_tabProxy = new System.Windows.Forms.TabPage();
            this.m_lblProxyType = new System.Windows.Forms.Label();
            this.m_dlgClientCertificateFile = new System.Windows.Forms.OpenFileDialog();
            this.m_dlgLogFile = new System.Windows.Forms.SaveFileDialog();
            this.m_toolTip1 = new System.Windows.Forms.ToolTip();
            this.m_gbServer.SuspendLayout();
            this.m_gbAuthentication.SuspendLayout();
            this.m_gbProxy.SuspendLayout();
            this.m_gbProxyAuthentication.SuspendLayout();
            this.m_tabControl.SuspendLayout();
            this.m_tabConnection.SuspendLayout();
            this.m_tabAdvanced.SuspendLayout();
            this.m_pnlAdvanced.SuspendLayout();
            this.m_gbCertificate.SuspendLayout();
            this.m_tabProxy.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_edt_ProxyPassword
            // 
            this.m_edt_ProxyPassword.Location = new System.Drawing.Point(83, 52);
            this.m_edt_ProxyPassword.Name = "m_edt_ProxyPassword";
            this.m_edt_ProxyPassword.Size = new System.Drawing.Size(170, 21);
            this.m_edt_ProxyPassword.TabIndex = 34;
            this.m_edt_ProxyPassword.UseSystemPasswordChar = true;
            // 
            // m_gbServer
            // 
            this.m_gbServer.Controls.Add(this.m_ddlConnectionType);
            this.m_gbServer.Controls.Add(this.m_btnServerBrowse);
            this.m_gbServer.Controls.Add(this.m_edtServerTimeout);
            this.m_gbServer.Controls.Add(this.m_lblConnectionType);
            this.m_gbServer.Controls.Add(this.m_lblServerTimeout);
            this.m_gbServer.Controls.Add(this.m_edtServerPort);
            this.m_gbServer.Controls.Add(this.m_lblServerPort);
            this.m_gbServer.Controls.Add(this.m_edtServerHost);
            this.m_gbServer.Controls.Add(this.m_lblServerHost);
            this.m_gbServer.Controls.Add(this.m_gbAuthentication);
            this.m_gbServer.Location = new System.Drawing.Point(5, 15);
            this.m_gbServer.Name = "m_gbServer";
            this.m_gbServer.Size = new System.Drawing.Size(309, 226);
            this.m_gbServer.TabIndex = 1;
            this.m_gbServer.TabStop = false;
            this.m_gbServer.Text = "Server";
            // 
            // m_ddlConnectionType
            // 
            this.m_ddlConnectionType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_ddlConnectionType.FormattingEnabled = true;
            this.m_ddlConnectionType.Location = new System.Drawing.Point(115, 20);
            this.m_ddlConnectionType.Name = "m_ddlConnectionType";
            this.m_ddlConnectionType.Size = new System.Drawing.Size(130, 21);
            this.m_ddlConnectionType.TabIndex = 3;
            // 
            // m_btnServerBrowse
            // 
            this.m_btnServerBrowse.Location = new System.Drawing.Point(189, 195);
            this.m_btnServerBrowse.Name = "m_btnBrowse";
            this.m_btnServerBrowse.Size = new System.Drawing.Size(102, 23);
            this.m_btnServerBrowse.TabIndex = 19;
            this.m_btnServerBrowse.Text = "Browse...";
            this.m_btnServerBrowse.UseVisualStyleBackColor = true;
            this.m_btnServerBrowse.Click += new System.EventHandler(this.btnBrowse_Click);
            // 
            // m_edtServerTimeout
            // 
            this.m_edtServerTimeout.Location = new System.Drawing.Point(111, 195);
            this.m_edtServerTimeout.Name = "m_edtServerTimeout";
            this.m_edtServerTimeout.Size = new System.Drawing.Size(65, 21);
            this.m_edtServerTimeout.TabIndex = 18;
            // 
            // m_lblConnectionType
            // 
            this.m_lblConnectionType.AutoSize = true;
            this.m_lblConnectionType.Location = new System.Drawing.Point(15, 23);
            this.m_lblConnectionType.Name = "m_lblServerTimeout";
            this.m_lblConnectionType.Size = new System.Drawing.Size(92, 13);
            this.m_lblConnectionType.TabIndex = 2;
            this.m_lblConnectionType.Text = "Connection mode:";
            // 
            // m_lblServerTimeout
            // 
            this.m_lblServerTimeout.AutoSize = true;
            this.m_lblServerTimeout.Location = new System.Drawing.Point(15, 198);
            this.m_lblServerTimeout.Name = "m_lblServerTimeout";
            this.m_lblServerTimeout.Size = new System.Drawing.Size(85, 13);
            this.m_lblServerTimeout.TabIndex = 17;
            this.m_lblServerTimeout.Text = "Timeout (ms):";
            // 
            // m_edtServerPort
            // 
            this.m_edtServerPort.Location = new System.Drawing.Point(243, 63);
            this.m_edtServerPort.Name = "m_edtServerPort";
            this.m_edtServerPort.Size = new System.Drawing.Size(48, 21);
            this.m_edtServerPort.TabIndex = 7;
            // 
            // m_lblServerPort
            // 
            this.m_lblServerPort.AutoSize = true;
            this.m_lblServerPort.Location = new System.Drawing.Point(240, 47);
            this.m_lblServerPort.Name = "m_lblServerPort";
            this.m_lblServerPort.Size = new System.Drawing.Size(31, 13);
            this.m_lblServerPort.TabIndex = 6;
            this.m_lblServerPort.Text = "Port:";
            // 
            // m_edtServerHost
            // 
            this.m_edtServerHost.Location = new System.Drawing.Point(18, 63);
            this.m_edtServerHost.Name = "m_edtServerHost";
            this.m_edtServerHost.Size = new System.Drawing.Size(219, 21);
            this.m_edtServerHost.TabIndex = 5;
            // 
            // m_lblServerHost
            // 
            this.m_lblServerHost.AutoSize = true;
            this.m_lblServerHost.Location = new System.Drawing.Point(15, 47);
            this.m_lblServerHost.Name = "m_lblServerHost";
            this.m_lblServerHost.Size = new System.Drawing.Size(33, 13);
            this.m_lblServerHost.TabIndex = 4;
            this.m_lblServerHost.Text = "Host:";
            // 
            // m_gbAuthentication
            // 
            this.m_gbAuthentication.Controls.Add(this.m_edtServerPassword);
            this.m_gbAuthentication.Controls.Add(this.m_lblServerPassword);
            this.m_gbAuthentication.Controls.Add(this.m_edtServerUser);
            this.m_gbAuthentication.Controls.Add(this.m_lblServerUser);
            this.m_gbAuthentication.Location = new System.Drawing.Point(18, 89);
            this.m_gbAuthentication.Name = "m_gbAuthentication";
            this.m_gbAuthentication.Size = new System.Drawing.Size(273, 84);
            this.m_gbAuthentication.TabIndex = 8;
            this.m_gbAuthentication.TabStop = false;
            this.m_gbAuthentication.Text = "Authentication";
            // 
            // m_edtServerPassword
            // 
            this.m_edtServerPassword.Location = new System.Drawing.Point(78, 46);
            this.m_edtServerPassword.Name = "m_edtServerPassword";
            this.m_edtServerPassword.Size = new System.Drawing.Size(180, 21);
            this.m_edtServerPassword.TabIndex = 12;
            this.m_edtServerPassword.UseSystemPasswordChar = true;
            // 
            // m_lblServerPassword
            // 
            this.m_lblServerPassword.AutoSize = true;
            this.m_lblServerPassword.Location = new System.Drawing.Point(4, 49);
            this.m_lblServerPassword.Name = "m_lblServerPassword";
            this.m_lblServerPassword.Size = new System.Drawing.Size(57, 13);
            this.m_lblServerPassword.TabIndex = 11;
            this.m_lblServerPassword.Text = "Password:";
            // 
            // m_edtServerUser
            // 
            this.m_edtServerUser.Location = new System.Drawing.Point(78, 20);
            this.m_edtServerUser.Name = "m_edtServerUser";
            this.m_edtServerUser.Size = new System.Drawing.Size(180, 21);
            this.m_edtServerUser.TabIndex = 10;
            // 
            // m_lblServerUser
            // 
            this.m_lblServerUser.AutoSize = true;
            this.m_lblServerUser.Location = new System.Drawing.Point(4, 23);
            this.m_lblServerUser.Name = "m_lblServerUser";
            this.m_lblServerUser.Size = new System.Drawing.Size(62, 13);
            this.m_lblServerUser.TabIndex = 9;
            this.m_lblServerUser.Text = "Username:";
            // 
            // btnOK
            // 
            this.m_btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.m_btnOK.Location = new System.Drawing.Point(104, 300);
            this.m_btnOK.Name = "btnOK";
            this.m_btnOK.Size = new System.Drawing.Size(75, 23);
            this.m_btnOK.TabIndex = 36;
            this.m_btnOK.Text = "&OK";
            this.m_btnOK.UseVisualStyleBackColor = true;
            this.m_btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.m_btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_btnCancel.Location = new System.Drawing.Point(185, 300);
            this.m_btnCancel.Name = "btnCancel";
            this.m_btnCancel.Size = new System.Drawing.Size(75, 23);
            this.m_btnCancel.TabIndex = 37;
            this.m_btnCancel.Text = "Cancel";
            this.m_btnCancel.UseVisualStyleBackColor = true;
            this.m_btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnHelp
            // 
            this.m_btnHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.m_btnHelp.Location = new System.Drawing.Point(266, 300);
            this.m_btnHelp.Name = "btnHelp";
            this.m_btnHelp.Size = new System.Drawing.Size(75, 23);
            this.m_btnHelp.TabIndex = 35;
            this.m_btnHelp.Text = "&Help";
            this.m_btnHelp.UseVisualStyleBackColor = true;
            this.m_btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
            // 
            // m_btnBrowse
            // 
            this.m_btnBrowse.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.m_btnBrowse.Location = new System.Drawing.Point(10, 300);
            this.m_btnBrowse.Name = "m_btnBrowse";
            this.m_btnBrowse.Size = new System.Drawing.Size(26, 23);
            this.m_btnBrowse.TabIndex = 38;
            this.m_btnBrowse.UseVisualStyleBackColor = true;
            this.m_btnBrowse.Click += new System.EventHandler(this.btnBrowseDirectory_Click);
            // 
            // m_gbProxy
            // 
            this.m_gbProxy.Controls.Add(this.m_edt_ProxyPort);
            this.m_gbProxy.Controls.Add(this.m_lbl_ProxyPort);
            this.m_gbProxy.Controls.Add(this.m_edt_ProxyHost);
            this.m_gbProxy.Controls.Add(this.m_lbl_ProxyHost);
            this.m_gbProxy.Controls.Add(this.m_gbProxyAuthentication);
            this.m_gbProxy.Location = new System.Drawing.Point(5, 38);
            this.m_gbProxy.Name = "m_gbProxy";
            this.m_gbProxy.Size = new System.Drawing.Size(309, 203);
            this.m_gbProxy.TabIndex = 25;
            this.m_gbProxy.TabStop = false;
            this.m_gbProxy.Text = "Proxy server";
            // 
            // m_edt_ProxyPort
            // 
            this.m_edt_ProxyPort.Location = new System.Drawing.Point(243, 36);
            this.m_edt_ProxyPort.Name = "m_edt_ProxyPort";
            this.m_edt_ProxyPort.Size = new System.Drawing.Size(48, 21);
            this.m_edt_ProxyPort.TabIndex = 29;
            // 
            // m_lbl_ProxyPort
            // 
            this.m_lbl_ProxyPort.AutoSize = true;
            this.m_lbl_ProxyPort.Location = new System.Drawing.Point(240, 20);
            this.m_lbl_ProxyPort.Name = "m_lbl_ProxyPort";
            this.m_lbl_ProxyPort.Size = new System.Drawing.Size(31, 13);
            this.m_lbl_ProxyPort.TabIndex = 28;
            this.m_lbl_ProxyPort.Text = "Port:";
            // 
            // m_edt_ProxyHost
            // 
            this.m_edt_ProxyHost.Location = new System.Drawing.Point(18, 36);
            this.m_edt_ProxyHost.Name = "m_edt_ProxyHost";
            this.m_edt_ProxyHost.Size = new System.Drawing.Size(219, 21);
            this.m_edt_ProxyHost.TabIndex = 27;
            // 
            // m_lbl_ProxyHost
            // 
            this.m_lbl_ProxyHost.AutoSize = true;
            this.m_lbl_ProxyHost.Location = new System.Drawing.Point(15, 20);
            this.m_lbl_ProxyHost.Name = "m_lbl_ProxyHost";
            this.m_lbl_ProxyHost.Size = new System.Drawing.Size(33, 13);
            this.m_lbl_ProxyHost.TabIndex = 26;
            this.m_lbl_ProxyHost.Text = "Host:";
            // 
            // m_gbProxyAuthentication
            // 
            this.m_gbProxyAuthentication.Controls.Add(this.m_edt_ProxyPassword);
            this.m_gbProxyAuthentication.Controls.Add(this.m_lbl_ProxyPassword);
            this.m_gbProxyAuthentication.Controls.Add(this.m_edt_ProxyUser);
            this.m_gbProxyAuthentication.Controls.Add(this.m_lbl_ProxyUser);
            this.m_gbProxyAuthentication.Location = new System.Drawing.Point(18, 63);
            this.m_gbProxyAuthentication.Name = "m_gbProxyAuthentication";
            this.m_gbProxyAuthentication.Size = new System.Drawing.Size(273, 90);
            this.m_gbProxyAuthentication.TabIndex = 30;
            this.m_gbProxyAuthentication.TabStop = false;
            this.m_gbProxyAuthentication.Text = "Authentication";
            // 
            // m_lbl_ProxyPassword
            // 
            this.m_lbl_ProxyPassword.AutoSize = true;
            this.m_lbl_ProxyPassword.Location = new System.Drawing.Point(10, 55);
            this.m_lbl_ProxyPassword.Name = "m_lbl_ProxyPassword";
            this.m_lbl_ProxyPassword.Size = new System.Drawing.Size(57, 13);
            this.m_lbl_ProxyPassword.TabIndex = 33;
            this.m_lbl_ProxyPassword.Text = "Password:";
            // 
            // m_edt_ProxyUser
            // 
            this.m_edt_ProxyUser.Location = new System.Drawing.Point(83, 22);
            this.m_edt_ProxyUser.Name = "m_edt_ProxyUser";
            this.m_edt_ProxyUser.Size = new System.Drawing.Size(170, 21);
            this.m_edt_ProxyUser.TabIndex = 32;
            // 
            // m_lbl_ProxyUser
            // 
            this.m_lbl_ProxyUser.AutoSize = true;
            this.m_lbl_ProxyUser.Location = new System.Drawing.Point(10, 25);
            this.m_lbl_ProxyUser.Name = "m_lbl_ProxyUser";
            this.m_lbl_ProxyUser.Size = new System.Drawing.Size(62, 13);
            this.m_lbl_ProxyUser.TabIndex = 31;
            this.m_lbl_ProxyUser.Text = "Username:";
            // 
            // m_cb_ProxyType
            // 
            this.m_cb_ProxyType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_cb_ProxyType.FormattingEnabled = true;
            this.m_cb_ProxyType.Location = new System.Drawing.Point(47, 12);
            this.m_cb_ProxyType.Name = "m_cb_ProxyType";
            this.m_cb_ProxyType.Size = new System.Drawing.Size(121, 21);
            this.m_cb_ProxyType.TabIndex = 24;
            this.m_cb_ProxyType.SelectedIndexChanged += new System.EventHandler((_, __) =>
            {
                this.m_gbProxy.Enabled = m_cb_ProxyType.SelectedIndex > 0;
            });
            // 
            // tabControl1
            //
            this.m_tabControl.Controls.Add(this.m_tabConnection);
            this.m_tabControl.Controls.Add(this.m_tabAdvanced);
            this.m_tabControl.Controls.Add(this.m_tabProxy);
            this.m_tabControl.Location = new System.Drawing.Point(10, 10);
            this.m_tabControl.Name = "tabControl1";
            this.m_tabControl.SelectedIndex = 0;
            this.m_tabControl.Size = new System.Drawing.Size(331, 275);
            this.m_tabControl.TabIndex = 0;
            // 
            // m_grpConnection
            // 
            this.m_tabConnection.Controls.Add(this.m_gbServer);
            this.m_tabConnection.Location = new System.Drawing.Point(4, 22);
            this.m_tabConnection.Name = "m_grpConnection";
            this.m_tabConnection.Padding = new System.Windows.Forms.Padding(3);
            this.m_tabConnection.Size = new System.Drawing.Size(323, 249);
            this.m_tabConnection.TabIndex = 0;
            this.m_tabConnection.Text = "Connection";
            this.m_tabConnection.UseVisualStyleBackColor = true;
            // 
            // grpAdvanced
            // 
            this.m_tabAdvanced.Controls.Add(this.m_pnlAdvanced);
            this.m_tabAdvanced.Controls.Add(this.m_gbCertificate);
            this.m_tabAdvanced.Location = new System.Drawing.Point(4, 22);
            this.m_tabAdvanced.Name = "grpAdvanced";
            this.m_tabAdvanced.Padding = new System.Windows.Forms.Padding(3);
            this.m_tabAdvanced.Size = new System.Drawing.Size(323, 249);
            this.m_tabAdvanced.TabIndex = 0;
            this.m_tabAdvanced.Text = "Advanced";
            this.m_tabAdvanced.UseVisualStyleBackColor = true;
            // 
            // m_pnlAdvanced
            // 
            this.m_pnlAdvanced.Controls.Add(this.m_cbClearDataChannel);
            this.m_pnlAdvanced.Controls.Add(this.m_cbClearCommandChannel);
            this.m_pnlAdvanced.Controls.Add(this.m_cbIgnoreAddress);
            this.m_pnlAdvanced.Controls.Add(this.m_cbPassiveMode);
            this.m_pnlAdvanced.Controls.Add(this.m_cbTransferBinary);
            this.m_pnlAdvanced.Controls.Add(this.m_btnLogFileBrowse);
            this.m_pnlAdvanced.Controls.Add(this.m_cbLogFile);
            this.m_pnlAdvanced.Controls.Add(this.m_edtLogFile);
            this.m_pnlAdvanced.Location = new System.Drawing.Point(18, 109);
            this.m_pnlAdvanced.Name = "m_pnlAdvanced";
            this.m_pnlAdvanced.Size = new System.Drawing.Size(291, 134);
            this.m_pnlAdvanced.TabIndex = 23;
            // 
            // m_cbClearDataChannel
            // 
            this.m_cbClearDataChannel.AutoSize = true;
            this.m_cbClearDataChannel.Location = new System.Drawing.Point(170, 35);
            this.m_cbClearDataChannel.Name = "m_cbClearDataChannel";
            this.m_cbClearDataChannel.Size = new System.Drawing.Size(119, 17);
            this.m_cbClearDataChannel.TabIndex = 31;
            this.m_cbClearDataChannel.Text = "Clear data channel";
            this.m_cbClearDataChannel.UseVisualStyleBackColor = true;
            // 
            // m_cbClearCommandChannel
            // 
            this.m_cbClearCommandChannel.AutoSize = true;
            this.m_cbClearCommandChannel.Location = new System.Drawing.Point(0, 110);
            this.m_cbClearCommandChannel.Name = "m_cbClearCommandChannel";
            this.m_cbClearCommandChannel.Size = new System.Drawing.Size(143, 17);
            this.m_cbClearCommandChannel.TabIndex = 30;
            this.m_cbClearCommandChannel.Text = "Clear command channel";
            this.m_cbClearCommandChannel.UseVisualStyleBackColor = true;
            // 
            // m_cbIgnoreAddress
            // 
            this.m_cbIgnoreAddress.AutoSize = true;
            this.m_cbIgnoreAddress.Location = new System.Drawing.Point(0, 85);
            this.m_cbIgnoreAddress.Name = "m_cbIgnoreAddress";
            this.m_cbIgnoreAddress.Size = new System.Drawing.Size(184, 17);
            this.m_cbIgnoreAddress.TabIndex = 29;
            this.m_cbIgnoreAddress.Text = "Ignore passive address override";
            this.m_cbIgnoreAddress.UseVisualStyleBackColor = true;
            // 
            // m_cbPassiveMode
            // 
            this.m_cbPassiveMode.AutoSize = true;
            this.m_cbPassiveMode.Location = new System.Drawing.Point(0, 60);
            this.m_cbPassiveMode.Name = "m_cbPassiveMode";
            this.m_cbPassiveMode.Size = new System.Drawing.Size(159, 17);
            this.m_cbPassiveMode.TabIndex = 28;
            this.m_cbPassiveMode.Text = "Passive mode data connection";
            this.m_cbPassiveMode.UseVisualStyleBackColor = true;
            // 
            // m_cbTransferBinary
            // 
            this.m_cbTransferBinary.AutoSize = true;
            this.m_cbTransferBinary.Location = new System.Drawing.Point(0, 35);
            this.m_cbTransferBinary.Name = "m_cbTransferBinary";
            this.m_cbTransferBinary.Size = new System.Drawing.Size(119, 17);
            this.m_cbTransferBinary.TabIndex = 27;
            this.m_cbTransferBinary.Text = "Transfer in binary";
            this.m_cbTransferBinary.UseVisualStyleBackColor = true;
            // 
            // m_btnLogFileBrowse
            // 
            this.m_btnLogFileBrowse.Enabled = false;
            this.m_btnLogFileBrowse.Location = new System.Drawing.Point(264, 7);
            this.m_btnLogFileBrowse.Name = "m_btnLogFileBrowse";
            this.m_btnLogFileBrowse.Size = new System.Drawing.Size(27, 21);
            this.m_btnLogFileBrowse.TabIndex = 26;
            this.m_btnLogFileBrowse.Text = "...";
            this.m_btnLogFileBrowse.UseVisualStyleBackColor = true;
            this.m_btnLogFileBrowse.Click += new System.EventHandler(this.btnLogFileBrowse_Click);
            // 
            // m_cbLogFile
            // 
            this.m_cbLogFile.AutoSize = true;
            this.m_cbLogFile.Location = new System.Drawing.Point(0, 10);
            this.m_cbLogFile.Name = "m_cbLogFile";
            this.m_cbLogFile.Size = new System.Drawing.Size(86, 17);
            this.m_cbLogFile.TabIndex = 24;
            this.m_cbLogFile.Text = "Logging file";
            this.m_cbLogFile.UseVisualStyleBackColor = true;
            this.m_cbLogFile.CheckedChanged += new System.EventHandler(this.cbLogFile_CheckedChanged);
            // 
            // m_edtLogFile
            // 
            this.m_edtLogFile.Enabled = false;
            this.m_edtLogFile.Location = new System.Drawing.Point(92, 8);
            this.m_edtLogFile.Name = "m_edtLogFile";
            this.m_edtLogFile.Size = new System.Drawing.Size(166, 21);
            this.m_edtLogFile.TabIndex = 25;
            // 
            // m_gbCertificate
            // 
            this.m_gbCertificate.Controls.Add(this.m_btnClientCertificateBrowse);
            this.m_gbCertificate.Controls.Add(this.m_edtClientCertificatePassword);
            this.m_gbCertificate.Controls.Add(this.m_lblCertificatePassword);
            this.m_gbCertificate.Controls.Add(this.m_lblCertificateFile);
            this.m_gbCertificate.Controls.Add(this.m_edtClientCertificateFile);
            this.m_gbCertificate.Location = new System.Drawing.Point(18, 15);
            this.m_gbCertificate.Name = "m_gbCertificate";
            this.m_gbCertificate.Size = new System.Drawing.Size(291, 88);
            this.m_gbCertificate.TabIndex = 17;
            this.m_gbCertificate.TabStop = false;
            this.m_gbCertificate.Text = "Client certificate";
            // 
            // m_btnClientCertificateBrowse
            // 
            this.m_btnClientCertificateBrowse.Location = new System.Drawing.Point(258, 23);
            this.m_btnClientCertificateBrowse.Name = "m_btnClientCertificateBrowse";
            this.m_btnClientCertificateBrowse.Size = new System.Drawing.Size(27, 21);
            this.m_btnClientCertificateBrowse.TabIndex = 20;
            this.m_btnClientCertificateBrowse.Text = "...";
            this.m_btnClientCertificateBrowse.UseVisualStyleBackColor = true;
            this.m_btnClientCertificateBrowse.Click += new System.EventHandler(this.btnClientCertificateBrowse_Click);
            // 
            // m_edtClientCertificatePassword
            // 
            this.m_edtClientCertificatePassword.Location = new System.Drawing.Point(69, 50);
            this.m_edtClientCertificatePassword.Name = "m_edtClientCertificatePassword";
            this.m_edtClientCertificatePassword.Size = new System.Drawing.Size(183, 21);
            this.m_edtClientCertificatePassword.TabIndex = 22;
            this.m_edtClientCertificatePassword.UseSystemPasswordChar = true;
            // 
            // m_lblCertificatePassword
            // 
            this.m_lblCertificatePassword.AutoSize = true;
            this.m_lblCertificatePassword.Location = new System.Drawing.Point(6, 53);
            this.m_lblCertificatePassword.Name = "m_lblCertificatePassword";
            this.m_lblCertificatePassword.Size = new System.Drawing.Size(57, 13);
            this.m_lblCertificatePassword.TabIndex = 21;
            this.m_lblCertificatePassword.Text = "Password:";
            // 
            // m_lblCertificateFile
            // 
            this.m_lblCertificateFile.AutoSize = true;
            this.m_lblCertificateFile.Location = new System.Drawing.Point(6, 23);
            this.m_lblCertificateFile.Name = "m_lblCertificateFile";
            this.m_lblCertificateFile.Size = new System.Drawing.Size(27, 13);
            this.m_lblCertificateFile.TabIndex = 18;
            this.m_lblCertificateFile.Text = "File:";
            // 
            // m_edtClientCertificateFile
            // 
            this.m_edtClientCertificateFile.Location = new System.Drawing.Point(69, 23);
            this.m_edtClientCertificateFile.Name = "m_edtClientCertificateFile";
            this.m_edtClientCertificateFile.Size = new System.Drawing.Size(183, 21);
            this.m_edtClientCertificateFile.TabIndex = 19;
            // 
            // tabPage1
            // 
            this.m_tabProxy.Controls.Add(this.m_lblProxyType);
            this.m_tabProxy.Controls.Add(this.m_gbProxy);
            this.m_tabProxy.Controls.Add(this.m_cb_ProxyType);

            this.m_tabProxy.Location = new System.Drawing.Point(4, 22);
            this.m_tabProxy.Name = "tabPage1";
            this.m_tabProxy.Padding = new System.Windows.Forms.Padding(3);
            this.m_tabProxy.Size = new System.Drawing.Size(323, 249);
            this.m_tabProxy.TabIndex = 1;
            this.m_tabProxy.Text = "Proxy";
            this.m_tabProxy.UseVisualStyleBackColor = true;
            // 
            // label1
            // 
            this.m_lblProxyType.AutoSize = true;
            this.m_lblProxyType.Location = new System.Drawing.Point(6, 15);
            this.m_lblProxyType.Name = "label1";
            this.m_lblProxyType.Size = new System.Drawing.Size(39, 13);
            this.m_lblProxyType.TabIndex = 23;
            this.m_lblProxyType.Text = "Type:";
            // 
            // m_dlgClientCertificateFile
            // 
            this.m_dlgClientCertificateFile.Filter = Res.Common.AllFilesFilter;
            // 
            // m_dlgLogFile
            // 
            this.m_dlgLogFile.Filter = Res.Connections.LogFilesFilter;
            // 
            // FtpsConnectionManagerForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AcceptButton = this.m_btnOK;
            this.CancelButton = this.m_btnCancel;
            this.ClientSize = new System.Drawing.Size(351, 332);
            this.Controls.Add(this.m_tabControl);
            this.Controls.Add(this.m_btnHelp);
            this.Controls.Add(this.m_btnCancel);
            this.Controls.Add(this.m_btnOK);
            this.Controls.Add(this.m_btnBrowse);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FtpsConnectionManagerForm";
            this.Text = DisplayName;
            this.Load += new System.EventHandler(this.FtpsConnectionManagerForm_Load);
            this.m_gbServer.ResumeLayout(false);
            this.m_gbServer.PerformLayout();
            this.m_gbAuthentication.ResumeLayout(false);
            this.m_gbAuthentication.PerformLayout();
            this.m_gbProxy.ResumeLayout(false);
            this.m_gbProxy.PerformLayout();
            this.m_gbProxyAuthentication.ResumeLayout(false);
            this.m_gbProxyAuthentication.PerformLayout();
            this.m_tabControl.ResumeLayout(false);
            this.m_tabConnection.ResumeLayout(false);
            this.m_tabAdvanced.ResumeLayout(false);
            this.m_pnlAdvanced.ResumeLayout(false);
            this.m_pnlAdvanced.PerformLayout();
            this.m_gbCertificate.ResumeLayout(false);
            this.m_gbCertificate.PerformLayout();
            this.m_tabProxy.ResumeLayout(false);
            this.m_tabProxy.PerformLayout();
            this.ResumeLayout(false);

        }
        
        /// <summary>
        /// An empty selection maps to Unsecure. Any other text must be an exact member name, or
        /// Enum.Parse throws.
        /// </summary>
        private FtpsConnectionManager.ConnectionTypes GetConnectionType()
		{
			FtpsConnectionManager.ConnectionTypes result = FtpsConnectionManager.ConnectionTypes.Unsecure;
			if (!string.IsNullOrEmpty(m_ddlConnectionType.Text))
			{
				result = (FtpsConnectionManager.ConnectionTypes)Enum.Parse(typeof(FtpsConnectionManager.ConnectionTypes), m_ddlConnectionType.Text);
			}
			return result;
		}

		/// <summary>
		/// Mirrors GetConnectionType: an empty selection maps to None, and any other text must be
		/// an exact member name.
		/// </summary>
		private FtpsConnectionManager.ProxyTypes GetProxyType()
		{
			FtpsConnectionManager.ProxyTypes result = FtpsConnectionManager.ProxyTypes.None;
			if (!string.IsNullOrEmpty(m_cb_ProxyType.Text))
			{
				result = (FtpsConnectionManager.ProxyTypes)Enum.Parse(typeof(FtpsConnectionManager.ProxyTypes), m_cb_ProxyType.Text);
			}
			return result;
		}
		
		/// <summary>
		/// The dialog opens on the file named in the text box, and the box changes only when the
		/// user confirms with OK.
		/// </summary>
		private void btnClientCertificateBrowse_Click(object sender, EventArgs e)
		{
			m_dlgClientCertificateFile.FileName = m_edtClientCertificateFile.Text;
			if (m_dlgClientCertificateFile.ShowDialog() == DialogResult.OK)
			{
				m_edtClientCertificateFile.Text = m_dlgClientCertificateFile.FileName;
			}
		}

		/// <summary>
		/// Works like the certificate browse but uses a save dialog, so a log file that does not
		/// exist yet can be named.
		/// </summary>
		private void btnLogFileBrowse_Click(object sender, EventArgs e)
		{
			m_dlgLogFile.FileName = m_edtLogFile.Text;
			if (m_dlgLogFile.ShowDialog() == DialogResult.OK)
			{
				m_edtLogFile.Text = m_dlgLogFile.FileName;
			}
		}

		/// <summary>
		/// Keeps the log-file box and its browse button usable only while the checkbox is ticked.
		/// The path text stays in the box when the checkbox is unticked.
		/// </summary>
		private void cbLogFile_CheckedChanged(object sender, EventArgs e)
		{
			m_edtLogFile.Enabled = m_cbLogFile.Checked;
			m_btnLogFileBrowse.Enabled = m_cbLogFile.Checked;
		}

        /// <summary>
        /// Control fields assigned in InitializeComponent; they are null until the constructor has
        /// called it.
        /// </summary>
        private System.Windows.Forms.GroupBox m_gbServer;
        private System.Windows.Forms.Label m_lblServerHost;
        private System.Windows.Forms.TextBox m_edtServerPort;
        private System.Windows.Forms.Label m_lblServerPort;
        private System.Windows.Forms.TextBox m_edtServerHost;
        private System.Windows.Forms.GroupBox m_gbAuthentication;
        private System.Windows.Forms.TextBox m_edtServerPassword;
        private System.Windows.Forms.TextBox m_edtServerUser;
        private System.Windows.Forms.Label m_lblServerUser;
        private System.Windows.Forms.Button m_btnOK;
        private System.Windows.Forms.Button m_btnCancel;
        private System.Windows.Forms.Button m_btnHelp;
        private System.Windows.Forms.Button m_btnBrowse;
        private System.Windows.Forms.TextBox m_edt_ProxyPort;
        private System.Windows.Forms.Label m_lbl_ProxyPort;
        private System.Windows.Forms.TextBox m_edt_ProxyHost;
        private System.Windows.Forms.Label m_lbl_ProxyHost;
        private System.Windows.Forms.GroupBox m_gbProxyAuthentication;
        private System.Windows.Forms.Label m_lbl_ProxyPassword;
        private System.Windows.Forms.TextBox m_edt_ProxyUser;
        private System.Windows.Forms.Label m_lbl_ProxyUser;
        private System.Windows.Forms.ComboBox m_cb_ProxyType;
        private System.Windows.Forms.TabControl m_tabControl;
        private System.Windows.Forms.TabPage m_tabConnection;
        private System.Windows.Forms.TabPage m_tabAdvanced;
        private System.Windows.Forms.TabPage m_tabProxy;
        private System.Windows.Forms.TextBox m_edtServerTimeout;
        private System.Windows.Forms.Label m_lblServerTimeout;
        private System.Windows.Forms.TextBox m_edt_ProxyPassword;
        private System.Windows.Forms.GroupBox m_gbProxy;
        private System.Windows.Forms.Button m_btnServerBrowse;
        private System.Windows.Forms.Label m_lblServerPassword;
        private System.Windows.Forms.ComboBox m_ddlConnectionType;
        private System.Windows.Forms.Label m_lblConnectionType;
        private System.Windows.Forms.GroupBox m_gbCertificate;
        private System.Windows.Forms.TextBox m_edtClientCertificatePassword;
        private System.Windows.Forms.Label m_lblCertificatePassword;
        private System.Windows.Forms.Label m_lblCertificateFile;
        private System.Windows.Forms.TextBox m_edtClientCertificateFile;
        private System.Windows.Forms.Button m_btnClientCertificateBrowse;
        private System.Windows.Forms.Label m_lblProxyType;
        private System.Windows.Forms.Panel m_pnlAdvanced;
        private System.Windows.Forms.CheckBox m_cbTransferBinary;
        private System.Windows.Forms.Button m_btnLogFileBrowse;
        private System.Windows.Forms.CheckBox m_cbLogFile;
        private System.Windows.Forms.TextBox m_edtLogFile;
        private System.Windows.Forms.CheckBox m_cbPassiveMode;
        private System.Windows.Forms.CheckBox m_cbIgnoreAddress;
        private System.Windows.Forms.CheckBox m_cbClearCommandChannel;
        private System.Windows.Forms.OpenFileDialog m_dlgClientCertificateFile;
        private System.Windows.Forms.CheckBox m_cbClearDataChannel;
        private System.Windows.Forms.SaveFileDialog m_dlgLogFile;
        private System.Windows.Forms.ToolTip m_toolTip1;
    }
}
