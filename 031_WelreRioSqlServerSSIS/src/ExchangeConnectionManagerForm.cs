/*
 * Dialog for editing an Exchange connection, with a General tab and a Proxy tab. On Load, UpdateUI
 * copies the held connection into the controls; on save, IsValid checks the inputs and StoreProps
 * writes them back. The deployment combo decides which credential group is shown: user name and
 * password with Autodiscover for on-premise, or the token box for online. Its index is cast to and
 * from DeploymentTypes, so the item order must match those values. Test Connection fills a
 * separate ExchangeConnection through the same StoreProps.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Design;
using System.Threading.Tasks;
using Microsoft.DataWarehouse.Controls;

namespace WelreRio.SqlServer.SSIS
{
	[HelpContext("http://www.help.example/ssis/exchange-connection")]
	internal sealed class ExchangeConnectionManagerForm : BaseConnectionForm<ExchangeConnection>
	{
		private GroupBox grpServer;
		private Label lblServiceHost;
		private TextBox tbServiceHost;
		private GroupBox grpCredentialsOnPremise;
		private TextBox tbPassword;
		private TextBox tbUser;
		private Label lblUser;
		private Button btnOK;
		private Button btnCancel;
		private Button btnHelp;
		private TextBox tbProxyPort;
		private Label lblProxyPort;
		private TextBox tbProxyHost;
		private Label lblProxyHost;
		private GroupBox grpProxyCredentials;
		private Label lblProxyPassword;
		private TextBox tbProxyUser;
		private Label lblProxyUser;
		private TabControl tabControl;
		private TabPage tabGeneral;
		private TabPage tabProxy;
		private TextBox tbServerTimeout;
		private Label lblServerTimeout;
		private TextBox tbProxyPassword;
		private GroupBox grpProxy;
		private Button btnTest;
		private Label lblPassword;
		private TextBox tbMailbox;
		private CheckBox ckbAutoDiscover;
		private GroupBox grpCredentialsOnline;
		private TokenBox tokenBox;
		private ComboBox cmbType;
		private Label lblType;
		private Label lblMailbox;

		public ExchangeConnectionManagerForm(ConnectionManager connectionManager, System.IServiceProvider serviceProvider)
			: base(Res.Connections.ExchangeIcon, Res.Connections.ExchangeBanner, BaseForm.OnLoadHandling.None, connectionManager, serviceProvider)
		{
			InitializeComponent();
			// Raises SelectedIndexChanged, so the on-premise controls are shown before any
			// connection is loaded.
			cmbType.SelectedIndex = 0;
			tokenBox.ServiceProvider = m_serviceProvider;
			// The lambda reads the host box each time it is called, so the token box uses whatever
			// host is typed at that moment.
			tokenBox.GetRestConnection = () => ExchangeConnection.GetRestConnection(tbServiceHost.Text);
			ScaleByDpi();
		}
		/// <summary>
		/// Both credential groups sit at the same spot with the same tab index;
		/// cmbType_SelectedIndexChanged keeps only one of them visible.
		/// </summary>
		private void InitializeComponent()
		{
			tbProxyPassword = new TextBox();
			grpServer = new GroupBox();
			grpCredentialsOnPremise = new GroupBox();
			tbPassword = new TextBox();
			lblPassword = new Label();
			tbUser = new TextBox();
			lblUser = new Label();
			grpCredentialsOnline = new GroupBox();
			tokenBox = new TokenBox();
			tbMailbox = new TextBox();
			lblMailbox = new Label();
			btnTest = new Button();
			tbServerTimeout = new TextBox();
			lblServerTimeout = new Label();
			tbServiceHost = new TextBox();
			lblServiceHost = new Label();
			ckbAutoDiscover = new CheckBox();
			btnOK = new Button();
			btnCancel = new Button();
			btnHelp = new Button();
			grpProxy = new GroupBox();
			tbProxyPort = new TextBox();
			lblProxyPort = new Label();
			tbProxyHost = new TextBox();
			lblProxyHost = new Label();
			grpProxyCredentials = new GroupBox();
			lblProxyPassword = new Label();
			tbProxyUser = new TextBox();
			lblProxyUser = new Label();
			tabControl = new TabControl();
			tabGeneral = new TabPage();
			cmbType = new ComboBox();
			lblType = new Label();
			tabProxy = new TabPage();
			grpServer.SuspendLayout();
			grpCredentialsOnPremise.SuspendLayout();
			grpCredentialsOnline.SuspendLayout();
			grpProxy.SuspendLayout();
			grpProxyCredentials.SuspendLayout();
			tabControl.SuspendLayout();
			tabGeneral.SuspendLayout();
			tabProxy.SuspendLayout();
			SuspendLayout();
			// tbProxyPassword
			tbProxyPassword.Location = new Point(83, 52);
			tbProxyPassword.Name = "tbProxyPassword";
			tbProxyPassword.Size = new Size(170, 21);
			tbProxyPassword.TabIndex = 34;
			tbProxyPassword.UseSystemPasswordChar = true;
			// grpServer
			grpServer.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			grpServer.Controls.Add(grpCredentialsOnline);
			grpServer.Controls.Add(grpCredentialsOnPremise);
			grpServer.Controls.Add(tbMailbox);
			grpServer.Controls.Add(lblMailbox);
			grpServer.Controls.Add(btnTest);
			grpServer.Controls.Add(tbServerTimeout);
			grpServer.Controls.Add(lblServerTimeout);
			grpServer.Controls.Add(tbServiceHost);
			grpServer.Controls.Add(lblServiceHost);
			grpServer.Controls.Add(ckbAutoDiscover);
			grpServer.Location = new Point(5, 39);
			grpServer.Name = "grpServer";
			grpServer.Size = new Size(309, 224);
			grpServer.TabIndex = 10;
			grpServer.TabStop = false;
			grpServer.Text = "Server";
			// grpCredentialsOnPremise
			grpCredentialsOnPremise.Controls.Add(tbPassword);
			grpCredentialsOnPremise.Controls.Add(lblPassword);
			grpCredentialsOnPremise.Controls.Add(tbUser);
			grpCredentialsOnPremise.Controls.Add(lblUser);
			grpCredentialsOnPremise.Location = new Point(18, 65);
			grpCredentialsOnPremise.Name = "grpCredentialsOnPremise";
			grpCredentialsOnPremise.Size = new Size(273, 84);
			grpCredentialsOnPremise.TabIndex = 14;
			grpCredentialsOnPremise.TabStop = false;
			grpCredentialsOnPremise.Text = "Credentials";
			// tbPassword
			tbPassword.Location = new Point(78, 46);
			tbPassword.Name = "tbPassword";
			tbPassword.Size = new Size(180, 21);
			tbPassword.TabIndex = 18;
			tbPassword.UseSystemPasswordChar = true;
			// lblPassword
			lblPassword.AutoSize = true;
			lblPassword.Location = new Point(4, 49);
			lblPassword.Name = "lblPassword";
			lblPassword.Size = new Size(57, 13);
			lblPassword.TabIndex = 17;
			lblPassword.Text = "Password:";
			// tbUser
			tbUser.Location = new Point(78, 20);
			tbUser.Name = "tbUser";
			tbUser.Size = new Size(180, 21);
			tbUser.TabIndex = 16;
			// lblUser
			lblUser.AutoSize = true;
			lblUser.Location = new Point(4, 23);
			lblUser.Name = "lblUser";
			lblUser.Size = new Size(62, 13);
			lblUser.TabIndex = 15;
			lblUser.Text = "User name:";
			// grpCredentialsOnline
			grpCredentialsOnline.Controls.Add(tokenBox);
			grpCredentialsOnline.Location = new Point(18, 65);
			grpCredentialsOnline.Name = "grpCredentialsOnline";
			grpCredentialsOnline.Size = new Size(273, 84);
			grpCredentialsOnline.TabIndex = 14;
			grpCredentialsOnline.TabStop = false;
			grpCredentialsOnline.Text = "Token";
			grpCredentialsOnline.Visible = false;
			// tokenBox
			tokenBox.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
			tokenBox.Font = new Font("Tahoma", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
			tokenBox.Location = new Point(7, 20);
			tokenBox.Name = "tokenBox";
			tokenBox.Size = new Size(260, 58);
			tokenBox.TabIndex = 15;
			// tbMailbox
			tbMailbox.Location = new Point(68, 155);
			tbMailbox.MaxLength = 50;
			tbMailbox.Name = "tbMailbox";
			tbMailbox.Size = new Size(223, 21);
			tbMailbox.TabIndex = 21;
			// lblMailbox
			lblMailbox.AutoSize = true;
			lblMailbox.Location = new Point(15, 158);
			lblMailbox.Name = "lblMailbox";
			lblMailbox.Size = new Size(47, 13);
			lblMailbox.TabIndex = 20;
			lblMailbox.Text = "Mailbox:";
			// btnTest
			btnTest.Location = new Point(189, 187);
			btnTest.Name = "btnTest";
			btnTest.Size = new Size(102, 23);
			btnTest.TabIndex = 24;
			btnTest.Text = "Test Connection";
			btnTest.UseVisualStyleBackColor = true;
			btnTest.Click += new EventHandler(btnTest_Click);
			// tbServerTimeout
			tbServerTimeout.Location = new Point(108, 188);
			tbServerTimeout.Name = "tbServerTimeout";
			tbServerTimeout.Size = new Size(75, 21);
			tbServerTimeout.TabIndex = 23;
			// lblServerTimeout
			lblServerTimeout.AutoSize = true;
			lblServerTimeout.Location = new Point(15, 191);
			lblServerTimeout.Name = "lblServerTimeout";
			lblServerTimeout.Size = new Size(85, 13);
			lblServerTimeout.TabIndex = 22;
			lblServerTimeout.Text = "Timeout (secs):";
			// tbServiceHost
			tbServiceHost.Location = new Point(18, 39);
			tbServiceHost.Name = "tbServiceHost";
			tbServiceHost.Size = new Size(273, 21);
			tbServiceHost.TabIndex = 13;
			// lblServiceHost
			lblServiceHost.AutoSize = true;
			lblServiceHost.Location = new Point(15, 23);
			lblServiceHost.Name = "lblServiceHost";
			lblServiceHost.Size = new Size(33, 13);
			lblServiceHost.TabIndex = 12;
			lblServiceHost.Text = "Host:";
			// ckbAutoDiscover
			ckbAutoDiscover.AutoSize = true;
			ckbAutoDiscover.Location = new Point(200, 21);
			ckbAutoDiscover.Name = "ckbAutoDiscover";
			ckbAutoDiscover.Size = new Size(89, 17);
			ckbAutoDiscover.TabIndex = 11;
			ckbAutoDiscover.Text = "Autodiscover";
			ckbAutoDiscover.UseVisualStyleBackColor = true;
			ckbAutoDiscover.CheckedChanged += new EventHandler(ckbAutoDiscover_CheckedChanged);
			// btnOK
			btnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			btnOK.DialogResult = DialogResult.OK;
			btnOK.Location = new Point(185, 320);
			btnOK.Name = "btnOK";
			btnOK.Size = new Size(75, 23);
			btnOK.TabIndex = 36;
			btnOK.Text = "OK";
			btnOK.UseVisualStyleBackColor = true;
			btnOK.Click += new EventHandler(btnOK_Click);
			// btnCancel
			btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			btnCancel.DialogResult = DialogResult.Cancel;
			btnCancel.Location = new Point(266, 320);
			btnCancel.Name = "btnCancel";
			btnCancel.Size = new Size(75, 23);
			btnCancel.TabIndex = 37;
			btnCancel.Text = "Cancel";
			btnCancel.UseVisualStyleBackColor = true;
			btnCancel.Click += new EventHandler(btnCancel_Click);
			// btnHelp
			btnHelp.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			btnHelp.Location = new Point(10, 320);
			btnHelp.Name = "btnHelp";
			btnHelp.Size = new Size(75, 23);
			btnHelp.TabIndex = 35;
			btnHelp.Text = "Help";
			btnHelp.UseVisualStyleBackColor = true;
			btnHelp.Click += new EventHandler(btnHelp_Click);
			// grpProxy
			grpProxy.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			grpProxy.Controls.Add(tbProxyPort);
			grpProxy.Controls.Add(lblProxyPort);
			grpProxy.Controls.Add(tbProxyHost);
			grpProxy.Controls.Add(lblProxyHost);
			grpProxy.Controls.Add(grpProxyCredentials);
			grpProxy.Location = new Point(5, 15);
			grpProxy.Name = "grpProxy";
			grpProxy.Size = new Size(309, 225);
			grpProxy.TabIndex = 25;
			grpProxy.TabStop = false;
			grpProxy.Text = "Proxy Server";
			// tbProxyPort
			tbProxyPort.Location = new Point(243, 36);
			tbProxyPort.Name = "tbProxyPort";
			tbProxyPort.Size = new Size(48, 21);
			tbProxyPort.TabIndex = 29;
			// lblProxyPort
			lblProxyPort.AutoSize = true;
			lblProxyPort.Location = new Point(240, 20);
			lblProxyPort.Name = "lblProxyPort";
			lblProxyPort.Size = new Size(31, 13);
			lblProxyPort.TabIndex = 28;
			lblProxyPort.Text = "Port:";
			// tbProxyHost
			tbProxyHost.Location = new Point(18, 36);
			tbProxyHost.Name = "tbProxyHost";
			tbProxyHost.Size = new Size(219, 21);
			tbProxyHost.TabIndex = 27;
			// lblProxyHost
			lblProxyHost.AutoSize = true;
			lblProxyHost.Location = new Point(15, 20);
			lblProxyHost.Name = "lblProxyHost";
			lblProxyHost.Size = new Size(33, 13);
			lblProxyHost.TabIndex = 26;
			lblProxyHost.Text = "Host:";
			// grpProxyCredentials
			grpProxyCredentials.Controls.Add(tbProxyPassword);
			grpProxyCredentials.Controls.Add(lblProxyPassword);
			grpProxyCredentials.Controls.Add(tbProxyUser);
			grpProxyCredentials.Controls.Add(lblProxyUser);
			grpProxyCredentials.Location = new Point(18, 63);
			grpProxyCredentials.Name = "grpProxyCredentials";
			grpProxyCredentials.Size = new Size(273, 90);
			grpProxyCredentials.TabIndex = 30;
			grpProxyCredentials.TabStop = false;
			grpProxyCredentials.Text = "Credentials";
			// lblProxyPassword
			lblProxyPassword.AutoSize = true;
			lblProxyPassword.Location = new Point(10, 55);
			lblProxyPassword.Name = "lblProxyPassword";
			lblProxyPassword.Size = new Size(57, 13);
			lblProxyPassword.TabIndex = 33;
			lblProxyPassword.Text = "Password:";
			// tbProxyUser
			tbProxyUser.Location = new Point(83, 22);
			tbProxyUser.Name = "tbProxyUser";
			tbProxyUser.Size = new Size(170, 21);
			tbProxyUser.TabIndex = 32;
			// lblProxyUser
			lblProxyUser.AutoSize = true;
			lblProxyUser.Location = new Point(10, 25);
			lblProxyUser.Name = "lblProxyUser";
			lblProxyUser.Size = new Size(62, 13);
			lblProxyUser.TabIndex = 31;
			lblProxyUser.Text = "User name:";
			// tabControl
			tabControl.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			tabControl.Controls.Add(tabGeneral);
			tabControl.Controls.Add(tabProxy);
			tabControl.Location = new Point(10, 10);
			tabControl.Name = "tabControl";
			tabControl.SelectedIndex = 0;
			tabControl.Size = new Size(331, 295);
			tabControl.TabIndex = 0;
			// tabGeneral
			tabGeneral.Controls.Add(cmbType);
			tabGeneral.Controls.Add(lblType);
			tabGeneral.Controls.Add(grpServer);
			tabGeneral.Location = new Point(4, 22);
			tabGeneral.Name = "tabGeneral";
			tabGeneral.Padding = new Padding(3);
			tabGeneral.Size = new Size(323, 269);
			tabGeneral.TabIndex = 0;
			tabGeneral.Text = "General";
			tabGeneral.UseVisualStyleBackColor = true;
			// cmbType
			cmbType.DropDownStyle = ComboBoxStyle.DropDownList;
			cmbType.FormattingEnabled = true;
			cmbType.Items.AddRange(new object[] { "On-Premise", "Online (Microsoft)" });
			cmbType.Location = new Point(73, 12);
			cmbType.Name = "cmbType";
			cmbType.Size = new Size(121, 21);
			cmbType.TabIndex = 3;
			cmbType.SelectedIndexChanged += new EventHandler(cmbType_SelectedIndexChanged);
			// lblType
			lblType.AutoSize = true;
			lblType.Location = new Point(5, 15);
			lblType.Name = "lblType";
			lblType.Size = new Size(68, 13);
			lblType.TabIndex = 2;
			lblType.Text = "Deployment:";
			// tabProxy
			tabProxy.Controls.Add(grpProxy);
			tabProxy.Location = new Point(4, 22);
			tabProxy.Name = "tabProxy";
			tabProxy.Padding = new Padding(3);
			tabProxy.Size = new Size(323, 269);
			tabProxy.TabIndex = 1;
			tabProxy.Text = "Proxy";
			tabProxy.UseVisualStyleBackColor = true;
			// ExchangeConnectionManagerForm
			AcceptButton = btnOK;
			AutoScaleDimensions = new SizeF(6f, 13f);
			AutoScaleMode = AutoScaleMode.Font;
			CancelButton = btnCancel;
			ClientSize = new Size(351, 352);
			Controls.Add(tabControl);
			Controls.Add(btnHelp);
			Controls.Add(btnCancel);
			Controls.Add(btnOK);
			Font = new Font("Tahoma", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
			FormBorderStyle = FormBorderStyle.FixedSingle;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = "ExchangeConnectionManagerForm";
			Text = DisplayName;
			Load += new EventHandler(ExchangeConnectionManagerForm_Load);
			grpServer.ResumeLayout(false);
			grpServer.PerformLayout();
			grpCredentialsOnPremise.ResumeLayout(false);
			grpCredentialsOnPremise.PerformLayout();
			grpCredentialsOnline.ResumeLayout(false);
			grpCredentialsOnline.PerformLayout();
			grpProxy.ResumeLayout(false);
			grpProxy.PerformLayout();
			grpProxyCredentials.ResumeLayout(false);
			grpProxyCredentials.PerformLayout();
			tabControl.ResumeLayout(false);
			tabGeneral.ResumeLayout(false);
			tabGeneral.PerformLayout();
			tabProxy.ResumeLayout(false);
			ResumeLayout(false);
		}
		private void ExchangeConnectionManagerForm_Load(object sender, EventArgs e)
		{
			UpdateUI();
		}
		protected override bool IsValid()
		{
			string valMsg = string.Empty;
			Control valCtrl = null;
			// Checks run in order and the first failure wins; the timeout is checked only after
			// the deployment checks pass, and any index other than 0 or 1 skips those checks.
			switch (cmbType.SelectedIndex)
			{
				case 0:
					if (!ckbAutoDiscover.Checked && string.IsNullOrEmpty(tbServiceHost.Text))
					{
						valCtrl = tbServiceHost;
						valMsg = Res.Connections.InvalidServerHost;
					}
					break;
				case 1:
					if (string.IsNullOrEmpty(tbServiceHost.Text))
					{
						valCtrl = tbServiceHost;
						valMsg = Res.Connections.InvalidServerHost;
					}
					else if (string.IsNullOrEmpty(tokenBox.FileOrId))
					{
						valCtrl = tokenBox;
						valMsg = Res.Connections.InvalidTokenFileId;
					}
					else if (string.IsNullOrEmpty(tokenBox.Password))
					{
						valCtrl = tokenBox;
						valMsg = Res.Connections.InvalidTokenPwd;
					}
					break;
			}
			if (string.IsNullOrEmpty(valMsg))
			{
				// Example: "30" passes, while "30s" or an empty box fails and moves focus to the
				// timeout box.
				if (string.IsNullOrEmpty(tbServerTimeout.Text) || !int.TryParse(tbServerTimeout.Text, out _))
				{
					valCtrl = tbServerTimeout;
					valMsg = Res.Connections.InvalidServerTimeout;
				}
			}
			if (!string.IsNullOrEmpty(valMsg))
			{
				UtilsUI.ShowException(valMsg);
				valCtrl.Focus();
			}
			return string.IsNullOrEmpty(valMsg);
		}
		private async void btnTest_Click(object sender, EventArgs e)
		{
			using (new WaitCursor())
			{
				btnTest.Enabled = false;
				try
				{
					// A separate connection keeps a test from changing the managed connection; it
					// is disposed before the success message shows.
					using (var independentConnection = new ExchangeConnection())
					{
						// If the timeout text is not a number, Convert.ToInt32 throws here and the
						// catch below reports it like a failed connection.
						StoreProps(independentConnection);
						// Connect runs on the thread pool so the dialog stays responsive; the
						// button stays disabled until it ends.
						await System.Threading.Tasks.Task.Run(() => independentConnection.Connect());
					}
					UtilsUI.ShowMessageBoxConnectionTestSucceeded();
				}
				catch (Exception ex)
				{
					UtilsUI.ShowException(Utils.FormatTestConnectionException(ex));
				}
				finally
				{
					btnTest.Enabled = true;
				}
			}
		}
		private void UpdateUI()
		{
			if (m_connection == null) return;
			tbServiceHost.Text = m_connection.ServerHost;
			tbMailbox.Text = m_connection.Mailbox;
			tbServerTimeout.Text = m_connection.ServerTimeout.ToString();
			switch (m_connection.DeploymentType)
			{
				case ExchangeConnectionManager.DeploymentTypes.Premise:
					ckbAutoDiscover.Checked = m_connection.AutoDiscover;
					tbUser.Text = m_connection.ServerUser;
					tbPassword.Text = m_connection.ServerPassword;
					break;
				case ExchangeConnectionManager.DeploymentTypes.Online:
					tokenBox.TokenStoreType = m_connection.TokenStoreType;
					// In file mode ServerUser and ServerPassword hold the token file and password;
					// otherwise ServerUser holds the token connection string, and the shown id is
					// built by Utils.AppendServerHost, which StoreProps reads back with
					// Utils.ExtractTokenId.
					if (m_connection.TokenStoreType == WelreRio.Rest.Connection.Consts.TokenStoreFile)
					{
						tokenBox.FileOrId = m_connection.ServerUser;
						tokenBox.Password = m_connection.ServerPassword;
					}
					else
					{
						tokenBox.TokenConnectionString = m_connection.ServerUser;
						tokenBox.FileOrId = Utils.AppendServerHost(m_connection.TokenId, m_connection.ServerUser);
						tokenBox.Password = m_connection.ServerPassword;
					}
					break;
			}
			// Set after the fields above because it raises SelectedIndexChanged, which shows the
			// matching credential group and, for online with an empty host, fills in the default
			// service host.
			cmbType.SelectedIndex = (int)m_connection.DeploymentType;
			tbProxyHost.Text = m_connection.ProxyHost;
			tbProxyPort.Text = m_connection.ProxyPort.ToString();
			tbProxyUser.Text = m_connection.ProxyUser;
			tbProxyPassword.Text = m_connection.ProxyPassword;
		}
		protected override void StoreProps()
		{
			if (m_connection == null) return;
			StoreProps(m_connection);
		}
		/// <summary>
		/// Shared by saving and by Test Connection. Only the branch for the chosen deployment is
		/// written, so fields used just by the other type, such as AutoDiscover or TokenId, keep
		/// their values.
		/// </summary>
		private void StoreProps(ExchangeConnection connection)
		{
			connection.DeploymentType = (ExchangeConnectionManager.DeploymentTypes)cmbType.SelectedIndex;
			connection.ServerHost = tbServiceHost.Text;
			connection.Mailbox = tbMailbox.Text;
			// Convert.ToInt32 throws on non-numeric text; IsValid checks the timeout, and the
			// proxy port below keeps its current value when the text is not a number.
			connection.ServerTimeout = Convert.ToInt32(tbServerTimeout.Text);
			switch (connection.DeploymentType)
			{
				case ExchangeConnectionManager.DeploymentTypes.Premise:
					connection.AutoDiscover = ckbAutoDiscover.Checked;
					connection.ServerUser = tbUser.Text;
					connection.ServerPassword = tbPassword.Text;
					break;
				case ExchangeConnectionManager.DeploymentTypes.Online:
					connection.TokenStoreType = tokenBox.TokenStoreType;
					if (tokenBox.TokenStoreType == WelreRio.Rest.Connection.Consts.TokenStoreFile)
					{
						connection.ServerUser = tokenBox.FileOrId;
						connection.ServerPassword = tokenBox.Password;
					}
					else
					{
						connection.TokenId = Utils.ExtractTokenId(tokenBox.FileOrId);
						connection.ServerUser = tokenBox.TokenConnectionString;
						connection.ServerPassword = tokenBox.Password;
					}
					break;
			}
			connection.ProxyHost = tbProxyHost.Text;
			// Example: "8080" stores 8080, while "abc" or an empty box keeps the connection's
			// current port.
			connection.ProxyPort = int.TryParse(tbProxyPort.Text, out var proxyPort) ? proxyPort : connection.ProxyPort;
			connection.ProxyUser = tbProxyUser.Text;
			connection.ProxyPassword = tbProxyPassword.Text;
			var _ = connection.ConnectionString;
		}
		private void ckbAutoDiscover_CheckedChanged(object sender, EventArgs e)
		{
			// The host box is disabled while Autodiscover is ticked, in line with IsValid
			// accepting an empty host in that case.
			tbServiceHost.Enabled = !ckbAutoDiscover.Checked;
		}
		private void cmbType_SelectedIndexChanged(object sender, EventArgs e)
		{
			var isOnPremise = cmbType.SelectedIndex == 0;
			var isOnline = cmbType.SelectedIndex == 1;
			ckbAutoDiscover.Visible = isOnPremise;
			grpCredentialsOnPremise.Visible = isOnPremise;
			grpCredentialsOnline.Visible = isOnline;
			// The default host is filled in only when the box is empty, so a host typed earlier
			// survives switching to online.
			if(isOnline && string.IsNullOrEmpty(tbServiceHost.Text))
			{
				tbServiceHost.Text = "https://outlook.example/api/";
			}
		}
	}
}
