/*
 * Dialog for editing a POP3 connection's server, authentication, log-file and proxy settings, laid
 * out on three tabs. On load it fills the two drop-downs with enum values, then copies the
 * connection held in m_connection into the controls. StoreProps copies the controls back, turning
 * numeric text into ints and blank drop-downs into defaults. IsValid checks the numeric and host
 * fields before the values are used. The test button builds a separate Pop3Connection from the
 * current control values and connects on a background task, so testing never writes to
 * m_connection.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Threading.Tasks;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Design;

namespace WelreRio.SqlServer.SSIS
{
	[HelpContext("http://www.welrerio.com/ssis/pop3-connection")]
	internal sealed class Pop3ConnectionManagerForm : BaseConnectionForm<Pop3Connection>
	{
		private System.Windows.Forms.GroupBox gbServer;
		private System.Windows.Forms.Label lblServerHost;
		private System.Windows.Forms.TextBox txtServerPort;
		private System.Windows.Forms.Label lblServerPort;
		private System.Windows.Forms.TextBox txtServerHost;
		private System.Windows.Forms.GroupBox gbAuthentication;
		private System.Windows.Forms.TextBox txtServerPassword;
		private System.Windows.Forms.TextBox txtServerUser;
		private System.Windows.Forms.Label lblServerUser;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Button btnHelp;
		private System.Windows.Forms.TextBox txtProxyPort;
		private System.Windows.Forms.Label lblProxyPort;
		private System.Windows.Forms.TextBox txtProxyServer;
		private System.Windows.Forms.Label lblProxyServer;
		private System.Windows.Forms.GroupBox gbProxyAuthentication;
		private System.Windows.Forms.Label lblProxyPassword;
		private System.Windows.Forms.TextBox txtProxyUser;
		private System.Windows.Forms.Label lblProxyUser;
		private System.Windows.Forms.TabControl tcConnection;
		private System.Windows.Forms.TabPage tpConnection;
		private System.Windows.Forms.TabPage tpAdvanced;
		private System.Windows.Forms.TabPage tpProxy;
		private System.Windows.Forms.TextBox txtServerTimeout;
		private System.Windows.Forms.Label lblServerTimeout;
		private System.Windows.Forms.TextBox txtProxyPassword;
		private System.Windows.Forms.GroupBox gbProxy;
		private System.Windows.Forms.Button btnTest;
		private System.Windows.Forms.Label lblServerPassword;
		/// <summary>
		/// Holds the ConnectionTypes enum values added in onLoad, so its text is always an enum
		/// name that getConnectionType can parse back.
		/// </summary>
		private System.Windows.Forms.ComboBox ddlConnectionType;
		private System.Windows.Forms.Label lblConnectionType;
		private System.Windows.Forms.TextBox txtLogFile;
		private System.Windows.Forms.Button btnBrowse;
		private System.Windows.Forms.CheckBox chkUseLogfile;
		private System.Windows.Forms.ComboBox ddlAuthenticationType;
		private System.Windows.Forms.Label lblAuthenticationType;
		/// <summary>
		/// Its filter comes from a resource string set in InitializeComponent; btnBrowse_Click is
		/// its only user.
		/// </summary>
		private System.Windows.Forms.SaveFileDialog saveFileDialog;

		public Pop3ConnectionManagerForm(ConnectionManager cm, IServiceProvider serviceProvider)
			: base(Res.Connections.Pop3Icon, Res.Connections.Pop3Banner, OnLoadHandling.None, cm, serviceProvider)
		{
			InitializeComponent();
			// Runs after InitializeComponent so that every control already exists when it is
			// scaled.
			ScaleByDpi();
		}

		/// <summary>
		/// Builds the three tab pages. txtLogFile and btnBrowse start disabled until chkUseLogfile
		/// is checked. OK and Cancel carry DialogResult values and are also the form's accept and
		/// cancel buttons.
		/// </summary>
		private void InitializeComponent()
		{
            this.txtProxyPassword = new System.Windows.Forms.TextBox();
            this.gbServer = new System.Windows.Forms.GroupBox();
            this.ddlConnectionType = new System.Windows.Forms.ComboBox();
            this.btnTest = new System.Windows.Forms.Button();
            this.txtServerTimeout = new System.Windows.Forms.TextBox();
            this.lblConnectionType = new System.Windows.Forms.Label();
            this.lblServerTimeout = new System.Windows.Forms.Label();
            this.lblServerHost = new System.Windows.Forms.Label();
            this.txtServerHost = new System.Windows.Forms.TextBox();
            this.lblServerPort = new System.Windows.Forms.Label();
            this.txtServerPort = new System.Windows.Forms.TextBox();
            this.gbAuthentication = new System.Windows.Forms.GroupBox();
            this.txtServerPassword = new System.Windows.Forms.TextBox();
            this.lblServerPassword = new System.Windows.Forms.Label();
            this.txtServerUser = new System.Windows.Forms.TextBox();
            this.lblServerUser = new System.Windows.Forms.Label();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnHelp = new System.Windows.Forms.Button();
            this.gbProxy = new System.Windows.Forms.GroupBox();
            this.txtProxyPort = new System.Windows.Forms.TextBox();
            this.lblProxyPort = new System.Windows.Forms.Label();
            this.txtProxyServer = new System.Windows.Forms.TextBox();
            this.lblProxyServer = new System.Windows.Forms.Label();
            this.gbProxyAuthentication = new System.Windows.Forms.GroupBox();
            this.lblProxyPassword = new System.Windows.Forms.Label();
            this.txtProxyUser = new System.Windows.Forms.TextBox();
            this.lblProxyUser = new System.Windows.Forms.Label();
            this.tcConnection = new System.Windows.Forms.TabControl();
            this.tpConnection = new System.Windows.Forms.TabPage();
            this.tpAdvanced = new System.Windows.Forms.TabPage();
            this.btnBrowse = new System.Windows.Forms.Button();
            this.chkUseLogfile = new System.Windows.Forms.CheckBox();
            this.ddlAuthenticationType = new System.Windows.Forms.ComboBox();
            this.lblAuthenticationType = new System.Windows.Forms.Label();
            this.txtLogFile = new System.Windows.Forms.TextBox();
            this.tpProxy = new System.Windows.Forms.TabPage();
            this.saveFileDialog = new System.Windows.Forms.SaveFileDialog();
            this.gbServer.SuspendLayout();
            this.gbAuthentication.SuspendLayout();
            this.gbProxy.SuspendLayout();
            this.gbProxyAuthentication.SuspendLayout();
            this.tcConnection.SuspendLayout();
            this.tpConnection.SuspendLayout();
            this.tpAdvanced.SuspendLayout();
            this.tpProxy.SuspendLayout();
            this.SuspendLayout();
            // 
            // txtProxyPassword
            // 
            this.txtProxyPassword.Location = new System.Drawing.Point(83, 52);
            this.txtProxyPassword.Name = "txtProxyPassword";
            this.txtProxyPassword.Size = new System.Drawing.Size(170, 21);
            this.txtProxyPassword.TabIndex = 34;
            this.txtProxyPassword.UseSystemPasswordChar = true;
            // 
            // gbServer
            // 
            this.gbServer.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gbServer.Controls.Add(this.ddlConnectionType);
            this.gbServer.Controls.Add(this.btnTest);
            this.gbServer.Controls.Add(this.txtServerTimeout);
            this.gbServer.Controls.Add(this.lblConnectionType);
            this.gbServer.Controls.Add(this.lblServerTimeout);
            this.gbServer.Controls.Add(this.lblServerHost);
            this.gbServer.Controls.Add(this.txtServerHost);
            this.gbServer.Controls.Add(this.lblServerPort);
            this.gbServer.Controls.Add(this.txtServerPort);
            this.gbServer.Controls.Add(this.gbAuthentication);
            this.gbServer.Location = new System.Drawing.Point(5, 15);
            this.gbServer.Name = "gbServer";
            this.gbServer.Size = new System.Drawing.Size(309, 228);
            this.gbServer.TabIndex = 1;
            this.gbServer.TabStop = false;
            this.gbServer.Text = "Server";
            // 
            // ddlConnectionType
            // 
            this.ddlConnectionType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ddlConnectionType.FormattingEnabled = true;
            this.ddlConnectionType.Location = new System.Drawing.Point(115, 20);
            this.ddlConnectionType.Name = "ddlConnectionType";
            this.ddlConnectionType.Size = new System.Drawing.Size(122, 21);
            this.ddlConnectionType.TabIndex = 3;
            // 
            // btnTest
            // 
            this.btnTest.Location = new System.Drawing.Point(189, 188);
            this.btnTest.Name = "btnTest";
            this.btnTest.Size = new System.Drawing.Size(102, 23);
            this.btnTest.TabIndex = 19;
            this.btnTest.Text = "Test connection";
            this.btnTest.UseVisualStyleBackColor = true;
            this.btnTest.Click += new System.EventHandler(this.testConnection);
            // 
            // txtServerTimeout
            // 
            this.txtServerTimeout.Location = new System.Drawing.Point(108, 189);
            this.txtServerTimeout.Name = "txtServerTimeout";
            this.txtServerTimeout.Size = new System.Drawing.Size(75, 21);
            this.txtServerTimeout.TabIndex = 18;
            // 
            // lblConnectionType
            // 
            this.lblConnectionType.AutoSize = true;
            this.lblConnectionType.Location = new System.Drawing.Point(15, 23);
            this.lblConnectionType.Name = "lblConnectionType";
            this.lblConnectionType.Size = new System.Drawing.Size(92, 13);
            this.lblConnectionType.TabIndex = 2;
            this.lblConnectionType.Text = "Connection type:";
            // 
            // lblServerTimeout
            // 
            this.lblServerTimeout.AutoSize = true;
            this.lblServerTimeout.Location = new System.Drawing.Point(15, 192);
            this.lblServerTimeout.Name = "lblServerTimeout";
            this.lblServerTimeout.Size = new System.Drawing.Size(85, 13);
            this.lblServerTimeout.TabIndex = 17;
            this.lblServerTimeout.Text = "Timeout (seconds)";
            // 
            // lblServerHost
            // 
            this.lblServerHost.AutoSize = true;
            this.lblServerHost.Location = new System.Drawing.Point(15, 47);
            this.lblServerHost.Name = "lblServerHost";
            this.lblServerHost.Size = new System.Drawing.Size(33, 13);
            this.lblServerHost.TabIndex = 4;
            this.lblServerHost.Text = "Host:";
            // 
            // txtServerHost
            // 
            this.txtServerHost.Location = new System.Drawing.Point(18, 63);
            this.txtServerHost.Name = "txtServerHost";
            this.txtServerHost.Size = new System.Drawing.Size(219, 21);
            this.txtServerHost.TabIndex = 5;
            // 
            // lblServerPort
            // 
            this.lblServerPort.AutoSize = true;
            this.lblServerPort.Location = new System.Drawing.Point(240, 47);
            this.lblServerPort.Name = "lblServerPort";
            this.lblServerPort.Size = new System.Drawing.Size(31, 13);
            this.lblServerPort.TabIndex = 6;
            this.lblServerPort.Text = "Port:";
            // 
            // txtServerPort
            // 
            this.txtServerPort.Location = new System.Drawing.Point(243, 63);
            this.txtServerPort.Name = "txtServerPort";
            this.txtServerPort.Size = new System.Drawing.Size(48, 21);
            this.txtServerPort.TabIndex = 7;
            // 
            // gbAuthentication
            // 
            this.gbAuthentication.Controls.Add(this.txtServerPassword);
            this.gbAuthentication.Controls.Add(this.lblServerPassword);
            this.gbAuthentication.Controls.Add(this.txtServerUser);
            this.gbAuthentication.Controls.Add(this.lblServerUser);
            this.gbAuthentication.Location = new System.Drawing.Point(18, 89);
            this.gbAuthentication.Name = "gbAuthentication";
            this.gbAuthentication.Size = new System.Drawing.Size(273, 84);
            this.gbAuthentication.TabIndex = 8;
            this.gbAuthentication.TabStop = false;
            this.gbAuthentication.Text = "Authentication";
            // 
            // txtServerPassword
            // 
            this.txtServerPassword.Location = new System.Drawing.Point(78, 46);
            this.txtServerPassword.Name = "txtServerPassword";
            this.txtServerPassword.Size = new System.Drawing.Size(180, 21);
            this.txtServerPassword.TabIndex = 12;
            this.txtServerPassword.UseSystemPasswordChar = true;
            // 
            // lblServerPassword
            // 
            this.lblServerPassword.AutoSize = true;
            this.lblServerPassword.Location = new System.Drawing.Point(4, 49);
            this.lblServerPassword.Name = "lblServerPassword";
            this.lblServerPassword.Size = new System.Drawing.Size(57, 13);
            this.lblServerPassword.TabIndex = 11;
            this.lblServerPassword.Text = "Password:";
            // 
            // txtServerUser
            // 
            this.txtServerUser.Location = new System.Drawing.Point(78, 20);
            this.txtServerUser.Name = "txtServerUser";
            this.txtServerUser.Size = new System.Drawing.Size(180, 21);
            this.txtServerUser.TabIndex = 10;
            // 
            // lblServerUser
            // 
            this.lblServerUser.AutoSize = true;
            this.lblServerUser.Location = new System.Drawing.Point(4, 23);
            this.lblServerUser.Name = "lblServerUser";
            this.lblServerUser.Size = new System.Drawing.Size(62, 13);
            this.lblServerUser.TabIndex = 9;
            this.lblServerUser.Text = "Username:";
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(185, 300);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 36;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(266, 300);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 37;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnHelp
            // 
            this.btnHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnHelp.Location = new System.Drawing.Point(10, 300);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Size = new System.Drawing.Size(75, 23);
            this.btnHelp.TabIndex = 35;
            this.btnHelp.Text = "Help";
            this.btnHelp.UseVisualStyleBackColor = true;
            this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
            // 
            // gbProxy
            // 
            this.gbProxy.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.gbProxy.Controls.Add(this.txtProxyPort);
            this.gbProxy.Controls.Add(this.lblProxyPort);
            this.gbProxy.Controls.Add(this.txtProxyServer);
            this.gbProxy.Controls.Add(this.lblProxyServer);
            this.gbProxy.Controls.Add(this.gbProxyAuthentication);
            this.gbProxy.Location = new System.Drawing.Point(5, 15);
            this.gbProxy.Name = "gbProxy";
            this.gbProxy.Size = new System.Drawing.Size(309, 228);
            this.gbProxy.TabIndex = 25;
            this.gbProxy.TabStop = false;
            this.gbProxy.Text = "Proxy";
            // 
            // txtProxyPort
            // 
            this.txtProxyPort.Location = new System.Drawing.Point(243, 36);
            this.txtProxyPort.Name = "txtProxyPort";
            this.txtProxyPort.Size = new System.Drawing.Size(48, 21);
            this.txtProxyPort.TabIndex = 29;
            // 
            // lblProxyPort
            // 
            this.lblProxyPort.AutoSize = true;
            this.lblProxyPort.Location = new System.Drawing.Point(240, 20);
            this.lblProxyPort.Name = "lblProxyPort";
            this.lblProxyPort.Size = new System.Drawing.Size(31, 13);
            this.lblProxyPort.TabIndex = 28;
            this.lblProxyPort.Text = "Port:";
            // 
            // txtProxyServer
            // 
            this.txtProxyServer.Location = new System.Drawing.Point(18, 36);
            this.txtProxyServer.Name = "txtProxyServer";
            this.txtProxyServer.Size = new System.Drawing.Size(219, 21);
            this.txtProxyServer.TabIndex = 27;
            // 
            // lblProxyServer
            // 
            this.lblProxyServer.AutoSize = true;
            this.lblProxyServer.Location = new System.Drawing.Point(15, 20);
            this.lblProxyServer.Name = "lblProxyServer";
            this.lblProxyServer.Size = new System.Drawing.Size(33, 13);
            this.lblProxyServer.TabIndex = 26;
            this.lblProxyServer.Text = "Host:";
            // 
            // gbProxyAuthentication
            // 
            this.gbProxyAuthentication.Controls.Add(this.txtProxyPassword);
            this.gbProxyAuthentication.Controls.Add(this.lblProxyPassword);
            this.gbProxyAuthentication.Controls.Add(this.txtProxyUser);
            this.gbProxyAuthentication.Controls.Add(this.lblProxyUser);
            this.gbProxyAuthentication.Location = new System.Drawing.Point(18, 63);
            this.gbProxyAuthentication.Name = "gbProxyAuthentication";
            this.gbProxyAuthentication.Size = new System.Drawing.Size(273, 90);
            this.gbProxyAuthentication.TabIndex = 30;
            this.gbProxyAuthentication.TabStop = false;
            this.gbProxyAuthentication.Text = "Authentication";
            // 
            // lblProxyPassword
            // 
            this.lblProxyPassword.AutoSize = true;
            this.lblProxyPassword.Location = new System.Drawing.Point(10, 55);
            this.lblProxyPassword.Name = "lblProxyPassword";
            this.lblProxyPassword.Size = new System.Drawing.Size(57, 13);
            this.lblProxyPassword.TabIndex = 33;
            this.lblProxyPassword.Text = "Password:";
            // 
            // txtProxyUser
            // 
            this.txtProxyUser.Location = new System.Drawing.Point(83, 22);
            this.txtProxyUser.Name = "txtProxyUser";
            this.txtProxyUser.Size = new System.Drawing.Size(170, 21);
            this.txtProxyUser.TabIndex = 32;
            // 
            // lblProxyUser
            // 
            this.lblProxyUser.AutoSize = true;
            this.lblProxyUser.Location = new System.Drawing.Point(10, 25);
            this.lblProxyUser.Name = "lblProxyUser";
            this.lblProxyUser.Size = new System.Drawing.Size(62, 13);
            this.lblProxyUser.TabIndex = 31;
            this.lblProxyUser.Text = "Username:";
            // 
            // tcConnection
            // 
            this.tcConnection.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tcConnection.Controls.Add(this.tpConnection);
            this.tcConnection.Controls.Add(this.tpAdvanced);
            this.tcConnection.Controls.Add(this.tpProxy);
            this.tcConnection.Location = new System.Drawing.Point(10, 10);
            this.tcConnection.Name = "tcConnection";
            this.tcConnection.SelectedIndex = 0;
            this.tcConnection.Size = new System.Drawing.Size(331, 275);
            this.tcConnection.TabIndex = 0;
            // 
            // tpConnection
            // 
            this.tpConnection.Controls.Add(this.gbServer);
            this.tpConnection.Location = new System.Drawing.Point(4, 22);
            this.tpConnection.Name = "tpConnection";
            this.tpConnection.Padding = new System.Windows.Forms.Padding(3);
            this.tpConnection.Size = new System.Drawing.Size(323, 249);
            this.tpConnection.TabIndex = 0;
            this.tpConnection.Text = "Connection";
            this.tpConnection.UseVisualStyleBackColor = true;
            // 
            // tpAdvanced
            // 
            this.tpAdvanced.Controls.Add(this.btnBrowse);
            this.tpAdvanced.Controls.Add(this.chkUseLogfile);
            this.tpAdvanced.Controls.Add(this.ddlAuthenticationType);
            this.tpAdvanced.Controls.Add(this.lblAuthenticationType);
            this.tpAdvanced.Controls.Add(this.txtLogFile);
            this.tpAdvanced.Location = new System.Drawing.Point(4, 22);
            this.tpAdvanced.Name = "tpAdvanced";
            this.tpAdvanced.Padding = new System.Windows.Forms.Padding(3);
            this.tpAdvanced.Size = new System.Drawing.Size(323, 249);
            this.tpAdvanced.TabIndex = 0;
            this.tpAdvanced.Text = "Advanced";
            this.tpAdvanced.UseVisualStyleBackColor = true;
            // 
            // btnBrowse
            // 
            this.btnBrowse.Enabled = false;
            this.btnBrowse.Location = new System.Drawing.Point(286, 63);
            this.btnBrowse.Name = "btnBrowse";
            this.btnBrowse.Size = new System.Drawing.Size(27, 21);
            this.btnBrowse.TabIndex = 22;
            this.btnBrowse.Text = "...";
            this.btnBrowse.UseVisualStyleBackColor = true;
            this.btnBrowse.Click += new System.EventHandler(this.btnBrowse_Click);
            // 
            // chkUseLogfile
            // 
            this.chkUseLogfile.AutoSize = true;
            this.chkUseLogfile.Location = new System.Drawing.Point(13, 65);
            this.chkUseLogfile.Name = "chkUseLogfile";
            this.chkUseLogfile.Size = new System.Drawing.Size(86, 17);
            this.chkUseLogfile.TabIndex = 20;
            this.chkUseLogfile.Text = "Log file:";
            this.chkUseLogfile.UseVisualStyleBackColor = true;
            this.chkUseLogfile.CheckedChanged += new System.EventHandler(this.chkUseLogfile_CheckedChanged);
            // 
            // ddlAuthenticationType
            // 
            this.ddlAuthenticationType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.ddlAuthenticationType.FormattingEnabled = true;
            this.ddlAuthenticationType.Location = new System.Drawing.Point(110, 25);
            this.ddlAuthenticationType.Name = "ddlAuthenticationType";
            this.ddlAuthenticationType.Size = new System.Drawing.Size(130, 21);
            this.ddlAuthenticationType.TabIndex = 19;
            // 
            // lblAuthenticationType
            // 
            this.lblAuthenticationType.AutoSize = true;
            this.lblAuthenticationType.Location = new System.Drawing.Point(10, 28);
            this.lblAuthenticationType.Name = "lblAuthenticationType";
            this.lblAuthenticationType.Size = new System.Drawing.Size(81, 13);
            this.lblAuthenticationType.TabIndex = 18;
            this.lblAuthenticationType.Text = "Authentication type";
            // 
            // txtLogFile
            // 
            this.txtLogFile.Enabled = false;
            this.txtLogFile.Location = new System.Drawing.Point(110, 63);
            this.txtLogFile.Name = "txtLogFile";
            this.txtLogFile.Size = new System.Drawing.Size(170, 21);
            this.txtLogFile.TabIndex = 21;
            // 
            // tpProxy
            // 
            this.tpProxy.Controls.Add(this.gbProxy);
            this.tpProxy.Location = new System.Drawing.Point(4, 22);
            this.tpProxy.Name = "tpProxy";
            this.tpProxy.Padding = new System.Windows.Forms.Padding(3);
            this.tpProxy.Size = new System.Drawing.Size(323, 249);
            this.tpProxy.TabIndex = 1;
            this.tpProxy.Text = "Proxy";
            this.tpProxy.UseVisualStyleBackColor = true;
            // 
            // saveFileDialog
            // 
            this.saveFileDialog.Filter = Res.Connections.LogFilesFilter;
            // 
            // Pop3ConnectionManagerForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(351, 332);
            this.Controls.Add(this.tcConnection);
            this.Controls.Add(this.btnHelp);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "Pop3ConnectionManagerForm";
            this.Text = DisplayName;
            this.Load += new System.EventHandler(this.onLoad);
            this.gbServer.ResumeLayout(false);
            this.gbServer.PerformLayout();
            this.gbAuthentication.ResumeLayout(false);
            this.gbAuthentication.PerformLayout();
            this.gbProxy.ResumeLayout(false);
            this.gbProxy.PerformLayout();
            this.gbProxyAuthentication.ResumeLayout(false);
            this.gbProxyAuthentication.PerformLayout();
            this.tcConnection.ResumeLayout(false);
            this.tpConnection.ResumeLayout(false);
            this.tpAdvanced.ResumeLayout(false);
            this.tpAdvanced.PerformLayout();
            this.tpProxy.ResumeLayout(false);
            this.ResumeLayout(false);

		}

		private void onLoad(object sender, EventArgs e)
		{
			// Items must be added before loadProps runs: with DropDownList style, setting Text
			// only selects an item that already exists, so a reversed order would leave both
			// combos blank.
			Array values = Enum.GetValues(typeof(Pop3ConnectionManager.ConnectionTypes));
			object[] dataSource = new object[values.Length];
			values.CopyTo(dataSource, 0);
			ddlConnectionType.Items.AddRange(dataSource);

			values = Enum.GetValues(typeof(Pop3ConnectionManager.AuthenticationTypes));
			dataSource = new object[values.Length];
			values.CopyTo(dataSource, 0);
			ddlAuthenticationType.Items.AddRange(dataSource);

			// The connection is loaded on Load rather than in the constructor, since the combos
			// are only filled here.
			loadProps();
		}

		/// <summary>
		/// The checks run in order and stop at the first failure, which is reported and given
		/// focus. Only host, server port, timeout and proxy port are checked here.
		/// </summary>
		protected override bool IsValid()
		{
			bool valid = false;

			string message = string.Empty;
			Control control = null;
			// Only an out target: the parsed numbers are thrown away, and StoreProps parses the
			// text again.
			int dummy = 0;
			if (string.IsNullOrEmpty(txtServerHost.Text))
			{
				control = txtServerHost;
				message = Res.Connections.InvalidServerHost;
			}
			else if (string.IsNullOrEmpty(txtServerPort.Text) || !int.TryParse(txtServerPort.Text, out dummy))
			{
				control = txtServerPort;
				message = Res.Connections.InvalidServerPort;
			}
			else if (string.IsNullOrEmpty(txtServerTimeout.Text) || !int.TryParse(txtServerTimeout.Text, out dummy))
			{
				control = txtServerTimeout;
				message = Res.Connections.InvalidServerTimeout;
			}
			else if (!int.TryParse(txtProxyPort.Text, out dummy))
			{
				// The other checked fields sit on the Connection tab. The proxy port is on its own
				// tab, so that tab is selected to make the focused box visible.
				tcConnection.SelectedTab = tpProxy;
				control = txtProxyPort;
				message = Res.Connections.InvalidProxyPort;
			}
			else
				valid = true;

			if (!valid)
			{
				UtilsUI.ShowException(message);
				// Each failing branch sets control, so it is non-null whenever valid is false.
				control.Focus();
			}

			return valid;
		}

		async private void testConnection(object sender, EventArgs e)
		{
			string errorMessage = null;
			try
			{
			// The values are read from the controls, not from m_connection, so an unsaved edit can
			// be tested and Cancel still discards it.
			Pop3Connection independentConnection = new Pop3Connection();
			independentConnection.ConnectionType = getConnectionType();
			independentConnection.ServerHost = txtServerHost.Text;
			// Non-numeric port or timeout text makes Convert.ToInt32 throw FormatException, which
			// the catch below turns into the shown error message.
			independentConnection.ServerPort = Convert.ToInt32(txtServerPort.Text);
			independentConnection.ServerUser = txtServerUser.Text;
			independentConnection.ServerPassword = txtServerPassword.Text;
			independentConnection.ServerTimeout = Convert.ToInt32(txtServerTimeout.Text);
			independentConnection.AuthenticationType = getAuthenticationType();
			independentConnection.LogFile = chkUseLogfile.Checked ? txtLogFile.Text : string.Empty;
			independentConnection.ProxyHost = txtProxyServer.Text;
			independentConnection.ProxyPort = Convert.ToInt32(txtProxyPort.Text);
			independentConnection.ProxyUser = txtProxyUser.Text;
			independentConnection.ProxyPassword = txtProxyPassword.Text;

				// Connect runs on a thread-pool thread to keep the dialog responsive. The await
				// resumes on the UI thread, where the message boxes are shown.
				await System.Threading.Tasks.Task.Run(() =>
				{
					independentConnection.Connect();
				});
			}
			catch (Exception ex)
			{
				// Only the message is kept. Since the handler is async void, catching here keeps
				// any connect failure from escaping the event.
				errorMessage = ex.Message;
			}

			if (errorMessage == null)
				MessageBox.Show(this, Res.Connections.TestConectionSuccessful, Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
			else
				UtilsUI.ShowException(errorMessage);
		}

		private void loadProps()
		{
			// With no connection assigned, the controls keep their designer defaults.
			if (m_connection == null)
				return;

			ddlConnectionType.Text = m_connection.ConnectionType.ToString();
			txtServerHost.Text = m_connection.ServerHost;
			txtServerPort.Text = m_connection.ServerPort.ToString();
			txtServerUser.Text = m_connection.ServerUser;
			txtServerPassword.Text = m_connection.ServerPassword;
			txtServerTimeout.Text = m_connection.ServerTimeout.ToString();
			ddlAuthenticationType.Text = m_connection.AuthenticationType.ToString();
			// The log file counts as enabled exactly when its stored path is non-empty. StoreProps
			// writes an empty string when the box is unchecked, so the setting survives a save and
			// reload.
			chkUseLogfile.Checked = !string.IsNullOrEmpty(m_connection.LogFile);
			txtLogFile.Text = m_connection.LogFile;
			// Setting Checked raises CheckedChanged only when the value changes. The direct call
			// syncs txtLogFile and btnBrowse even when it stays false.
			chkUseLogfile_CheckedChanged(null, null);
			txtProxyServer.Text = m_connection.ProxyHost;
			txtProxyPort.Text = m_connection.ProxyPort.ToString();
			txtProxyUser.Text = m_connection.ProxyUser;
			txtProxyPassword.Text = m_connection.ProxyPassword;
		}

		/// <summary>
		/// Update Connection's properties using inputs from controls.
		/// </summary>
		protected override void StoreProps()
		{
			if (m_connection == null)
				return;

			m_connection.ConnectionType = getConnectionType();
			m_connection.ServerHost = txtServerHost.Text;
			// Convert.ToInt32 throws on text that IsValid rejects, so these conversions depend on
			// the fields having parsed.
			m_connection.ServerPort = Convert.ToInt32(txtServerPort.Text);
			m_connection.ServerUser = txtServerUser.Text;
			m_connection.ServerPassword = txtServerPassword.Text;
			m_connection.ServerTimeout = Convert.ToInt32(txtServerTimeout.Text);
			m_connection.AuthenticationType = getAuthenticationType();
			m_connection.LogFile = chkUseLogfile.Checked ? txtLogFile.Text : string.Empty;
			m_connection.ProxyHost = txtProxyServer.Text;
			m_connection.ProxyPort = Convert.ToInt32(txtProxyPort.Text);
			m_connection.ProxyUser = txtProxyUser.Text;
			m_connection.ProxyPassword = txtProxyPassword.Text;

			string se = m_connection.ConnectionString;
		}

		private Pop3ConnectionManager.ConnectionTypes getConnectionType()
		{
			// An empty selection falls back to Unsecure. Otherwise the text must be an enum name, or
			// Enum.Parse throws.
			Pop3ConnectionManager.ConnectionTypes ct = Pop3ConnectionManager.ConnectionTypes.Unsecure;
			if (!string.IsNullOrEmpty(ddlConnectionType.Text))
				ct = (Pop3ConnectionManager.ConnectionTypes)Enum.Parse(typeof(Pop3ConnectionManager.ConnectionTypes), ddlConnectionType.Text);
			return ct;
		}

		private Pop3ConnectionManager.AuthenticationTypes getAuthenticationType()
		{
			// An empty selection falls back to ClearText (USER/PASS).
			Pop3ConnectionManager.AuthenticationTypes at = Pop3ConnectionManager.AuthenticationTypes.ClearText;
			if (!string.IsNullOrEmpty(ddlAuthenticationType.Text))
				at = (Pop3ConnectionManager.AuthenticationTypes)Enum.Parse(typeof(Pop3ConnectionManager.AuthenticationTypes), ddlAuthenticationType.Text);
			return at;
		}

		private void btnBrowse_Click(object sender, EventArgs e)
		{
			// The dialog opens on the current path. On Cancel, txtLogFile keeps its text.
			saveFileDialog.FileName = txtLogFile.Text;
			if (saveFileDialog.ShowDialog() == DialogResult.OK)
				txtLogFile.Text = saveFileDialog.FileName;
		}

		private void chkUseLogfile_CheckedChanged(object sender, EventArgs e)
		{
			// Both controls follow the checkbox together, so a path can only be typed or browsed
			// while logging is on.
			txtLogFile.Enabled = chkUseLogfile.Checked;
			btnBrowse.Enabled = chkUseLogfile.Checked;
		}
    }
}
