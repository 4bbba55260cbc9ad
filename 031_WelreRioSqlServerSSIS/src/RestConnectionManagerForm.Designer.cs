using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace WelreRio.SqlServer.SSIS
{
	partial class RestConnectionManagerForm
	{
		/// <summary>
		/// Required designer variable.
		/// </summary>
		private System.ComponentModel.IContainer components = null;

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnHelp = new System.Windows.Forms.Button();
			this.tabProxy = new System.Windows.Forms.TabPage();
			this.gbProxy = new System.Windows.Forms.GroupBox();
			this.label1 = new System.Windows.Forms.Label();
			this.tbHost = new System.Windows.Forms.TextBox();
			this.lPort = new System.Windows.Forms.Label();
			this.nPort = new System.Windows.Forms.NumericUpDown();
			this.gbProxyAuthentication = new System.Windows.Forms.GroupBox();
			this.lUser = new System.Windows.Forms.Label();
			this.tbUser = new System.Windows.Forms.TextBox();
			this.lPwd = new System.Windows.Forms.Label();
			this.tbPwd = new System.Windows.Forms.TextBox();
			this.chkProxyBypassLocal = new System.Windows.Forms.CheckBox();
			this.label7 = new System.Windows.Forms.Label();
			this.tbProxyBypassList = new System.Windows.Forms.TextBox();
			this.tabCustomConfigurations = new System.Windows.Forms.TabPage();
			this.lServerConfig = new System.Windows.Forms.Label();
			this.btnConfig = new System.Windows.Forms.Button();
			this.cbConfiguration = new System.Windows.Forms.ComboBox();
			this.gbServer = new System.Windows.Forms.GroupBox();
			this.btnAuthHelp = new System.Windows.Forms.Button();
			this.lServerHost = new System.Windows.Forms.Label();
			this.tbServerHost = new System.Windows.Forms.RichTextBox();
			this.dgvCustomConfigParams = new System.Windows.Forms.DataGridView();
			this.colParameterName = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.colParameterValue = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.colParameterTag = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.lTimeout = new System.Windows.Forms.Label();
			this.nTimeout = new System.Windows.Forms.NumericUpDown();
			this.btnTest = new System.Windows.Forms.Button();
			this.btnBrowseFiles = new System.Windows.Forms.Button();
			this.tabControl = new System.Windows.Forms.TabControl();
			this.tabSettings = new System.Windows.Forms.TabPage();
			this.cbIgnoreCertificateErrors = new System.Windows.Forms.CheckBox();
			this.cbLog = new System.Windows.Forms.CheckBox();
			this.tbLogFile = new System.Windows.Forms.TextBox();
			this.btnBrowse = new System.Windows.Forms.Button();
			this.lbRequestsPerMinute = new System.Windows.Forms.Label();
			this.nRequestsPerMinute = new System.Windows.Forms.NumericUpDown();
			this.cbRetry = new System.Windows.Forms.CheckBox();
			this.gbRetry = new System.Windows.Forms.GroupBox();
			this.lbRetryCount = new System.Windows.Forms.Label();
			this.nRetryCount = new System.Windows.Forms.NumericUpDown();
			this.lbRetryPause = new System.Windows.Forms.Label();
			this.nRetryPause = new System.Windows.Forms.NumericUpDown();
			this.lbRetryPauseMs = new System.Windows.Forms.Label();
			this.lbRetryError = new System.Windows.Forms.Label();
			this.tbRetryError = new System.Windows.Forms.TextBox();
			this.tabSecurity = new System.Windows.Forms.TabPage();
			this.lbCertificatePass = new System.Windows.Forms.Label();
			this.txCertificatePass = new System.Windows.Forms.TextBox();
			this.btnCertificateBrowse = new System.Windows.Forms.Button();
			this.lbCertificateLocation = new System.Windows.Forms.Label();
			this.txCertificateLocation = new System.Windows.Forms.TextBox();
			this.lbCertificateSearch = new System.Windows.Forms.Label();
			this.txCertificateSearch = new System.Windows.Forms.TextBox();
			this.btnClientCertificteSelect = new System.Windows.Forms.Button();
			this.lbThumbprint = new System.Windows.Forms.Label();
			this.txCertificateThumbprint = new System.Windows.Forms.TextBox();
			this.cbCertificateStore = new System.Windows.Forms.ComboBox();
			this.lbCertificateStore = new System.Windows.Forms.Label();
			this.cbClientCertificatesLoc = new System.Windows.Forms.ComboBox();
			this.lbClientCertificates = new System.Windows.Forms.Label();
			this.btnUserExpression = new System.Windows.Forms.Button();
			this.toolTip = new System.Windows.Forms.ToolTip(this.components);
			this.tabProxy.SuspendLayout();
			this.gbProxy.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.nPort)).BeginInit();
			this.gbProxyAuthentication.SuspendLayout();
			this.tabCustomConfigurations.SuspendLayout();
			this.gbServer.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.dgvCustomConfigParams)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.nTimeout)).BeginInit();
			this.tabControl.SuspendLayout();
			this.tabSettings.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.nRequestsPerMinute)).BeginInit();
			this.gbRetry.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.nRetryCount)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.nRetryPause)).BeginInit();
			this.tabSecurity.SuspendLayout();
			this.SuspendLayout();
			//
			// btnOK
			//
			this.btnOK.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.Location = new System.Drawing.Point(236, 299);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(75, 23);
			this.btnOK.TabIndex = 42;
			this.btnOK.Text = "&OK";
			this.btnOK.UseVisualStyleBackColor = true;
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			//
			// btnCancel
			//
			this.btnCancel.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(317, 299);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.TabIndex = 43;
			this.btnCancel.Text = "&Cancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			//
			// btnHelp
			//
			this.btnHelp.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.btnHelp.Location = new System.Drawing.Point(398, 299);
			this.btnHelp.Name = "btnHelp";
			this.btnHelp.Size = new System.Drawing.Size(75, 23);
			this.btnHelp.TabIndex = 44;
			this.btnHelp.Text = "&Help";
			this.btnHelp.UseVisualStyleBackColor = true;
			this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
			//
			// tabProxy
			//
			this.tabProxy.Controls.Add(this.gbProxy);
			this.tabProxy.Location = new System.Drawing.Point(4, 22);
			this.tabProxy.Name = "tabProxy";
			this.tabProxy.Size = new System.Drawing.Size(459, 253);
			this.tabProxy.TabIndex = 27;
			this.tabProxy.Text = "Networking";
			this.tabProxy.UseVisualStyleBackColor = true;
			//
			// gbProxy
			//
			this.gbProxy.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
			            | System.Windows.Forms.AnchorStyles.Left)
			            | System.Windows.Forms.AnchorStyles.Right)));
			this.gbProxy.Controls.Add(this.label1);
			this.gbProxy.Controls.Add(this.tbHost);
			this.gbProxy.Controls.Add(this.lPort);
			this.gbProxy.Controls.Add(this.nPort);
			this.gbProxy.Controls.Add(this.gbProxyAuthentication);
			this.gbProxy.Controls.Add(this.chkProxyBypassLocal);
			this.gbProxy.Controls.Add(this.label7);
			this.gbProxy.Controls.Add(this.tbProxyBypassList);
			this.gbProxy.Location = new System.Drawing.Point(5, 15);
			this.gbProxy.Name = "gbProxy";
			this.gbProxy.Size = new System.Drawing.Size(446, 220);
			this.gbProxy.TabIndex = 28;
			this.gbProxy.TabStop = false;
			this.gbProxy.Text = "Proxy Details";
			//
			// label1
			//
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(15, 20);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(33, 13);
			this.label1.TabIndex = 29;
			this.label1.Text = "Host";
			//
			// tbHost
			//
			this.tbHost.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
			            | System.Windows.Forms.AnchorStyles.Right)));
			this.tbHost.Location = new System.Drawing.Point(18, 36);
			this.tbHost.Name = "tbHost";
			this.tbHost.Size = new System.Drawing.Size(356, 21);
			this.tbHost.TabIndex = 30;
			//
			// lPort
			//
			this.lPort.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			this.lPort.AutoSize = true;
			this.lPort.Location = new System.Drawing.Point(377, 20);
			this.lPort.Name = "lPort";
			this.lPort.Size = new System.Drawing.Size(31, 13);
			this.lPort.TabIndex = 31;
			this.lPort.Text = "Port";
			//
			// nPort
			//
			this.nPort.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			this.nPort.Location = new System.Drawing.Point(380, 36);
			this.nPort.Maximum = new decimal(new int[] {
			65535,
			0,
			0,
			0});
			this.nPort.Name = "nPort";
			this.nPort.Size = new System.Drawing.Size(48, 21);
			this.nPort.TabIndex = 32;
			//
			// gbProxyAuthentication
			//
			this.gbProxyAuthentication.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
			            | System.Windows.Forms.AnchorStyles.Right)));
			this.gbProxyAuthentication.Controls.Add(this.lUser);
			this.gbProxyAuthentication.Controls.Add(this.tbUser);
			this.gbProxyAuthentication.Controls.Add(this.lPwd);
			this.gbProxyAuthentication.Controls.Add(this.tbPwd);
			this.gbProxyAuthentication.Location = new System.Drawing.Point(18, 63);
			this.gbProxyAuthentication.Name = "gbProxyAuthentication";
			this.gbProxyAuthentication.Size = new System.Drawing.Size(410, 90);
			this.gbProxyAuthentication.TabIndex = 33;
			this.gbProxyAuthentication.TabStop = false;
			this.gbProxyAuthentication.Text = "Authentication";
			//
			// lUser
			//
			this.lUser.AutoSize = true;
			this.lUser.Location = new System.Drawing.Point(10, 25);
			this.lUser.Name = "lUser";
			this.lUser.Size = new System.Drawing.Size(62, 13);
			this.lUser.TabIndex = 34;
			this.lUser.Text = "Username";
			//
			// tbUser
			//
			this.tbUser.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
			            | System.Windows.Forms.AnchorStyles.Right)));
			this.tbUser.Location = new System.Drawing.Point(83, 22);
			this.tbUser.Name = "tbUser";
			this.tbUser.Size = new System.Drawing.Size(307, 21);
			this.tbUser.TabIndex = 35;
			//
			// lPwd
			//
			this.lPwd.AutoSize = true;
			this.lPwd.Location = new System.Drawing.Point(10, 55);
			this.lPwd.Name = "lPwd";
			this.lPwd.Size = new System.Drawing.Size(57, 13);
			this.lPwd.TabIndex = 36;
			this.lPwd.Text = "Password";
			//
			// tbPwd
			//
			this.tbPwd.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
			            | System.Windows.Forms.AnchorStyles.Right)));
			this.tbPwd.Location = new System.Drawing.Point(83, 52);
			this.tbPwd.Name = "tbPwd";
			this.tbPwd.Size = new System.Drawing.Size(307, 21);
			this.tbPwd.TabIndex = 37;
			this.tbPwd.UseSystemPasswordChar = true;
			//
			// chkProxyBypassLocal
			//
			this.chkProxyBypassLocal.AutoSize = true;
			this.chkProxyBypassLocal.Location = new System.Drawing.Point(18, 163);
			this.chkProxyBypassLocal.Name = "chkProxyBypassLocal";
			this.chkProxyBypassLocal.Size = new System.Drawing.Size(153, 17);
			this.chkProxyBypassLocal.TabIndex = 38;
			this.chkProxyBypassLocal.Text = "Bypass proxy server for local addresses";
			this.chkProxyBypassLocal.UseVisualStyleBackColor = true;
			//
			// label7
			//
			this.label7.AutoSize = true;
			this.label7.Location = new System.Drawing.Point(13, 190);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(114, 13);
			this.label7.TabIndex = 39;
			this.label7.Text = "Bypass proxy";
			//
			// tbProxyBypassList
			//
			this.tbProxyBypassList.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
			            | System.Windows.Forms.AnchorStyles.Right)));
			this.tbProxyBypassList.Location = new System.Drawing.Point(133, 187);
			this.tbProxyBypassList.Name = "tbProxyBypassList";
			this.tbProxyBypassList.Size = new System.Drawing.Size(295, 21);
			this.tbProxyBypassList.TabIndex = 40;
			//
			// tabCustomConfigurations
			//
			this.tabCustomConfigurations.Controls.Add(this.lServerConfig);
			this.tabCustomConfigurations.Controls.Add(this.btnConfig);
			this.tabCustomConfigurations.Controls.Add(this.cbConfiguration);
			this.tabCustomConfigurations.Controls.Add(this.gbServer);
			this.tabCustomConfigurations.Location = new System.Drawing.Point(4, 22);
			this.tabCustomConfigurations.Name = "tabCustomConfigurations";
			this.tabCustomConfigurations.Padding = new System.Windows.Forms.Padding(3);
			this.tabCustomConfigurations.Size = new System.Drawing.Size(459, 253);
			this.tabCustomConfigurations.TabIndex = 1;
			this.tabCustomConfigurations.Text = "Custom";
			this.tabCustomConfigurations.UseVisualStyleBackColor = true;
			//
			// lServerConfig
			//
			this.lServerConfig.AutoSize = true;
			this.lServerConfig.Location = new System.Drawing.Point(2, 17);
			this.lServerConfig.Name = "lServerConfig";
			this.lServerConfig.Size = new System.Drawing.Size(76, 13);
			this.lServerConfig.TabIndex = 2;
			this.lServerConfig.Text = "Configuration";
			//
			// btnConfig
			//
			this.btnConfig.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			this.btnConfig.FlatAppearance.BorderSize = 0;
			this.btnConfig.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnConfig.Location = new System.Drawing.Point(426, 13);
			this.btnConfig.Name = "btnConfig";
			this.btnConfig.Size = new System.Drawing.Size(22, 22);
			this.btnConfig.TabIndex = 4;
			this.btnConfig.Text = "Configuration Files";
			this.btnConfig.UseVisualStyleBackColor = true;
			this.btnConfig.Visible = false;
			this.btnConfig.Click += new System.EventHandler(this.btnConfig_Click);
			//
			// cbConfiguration
			//
			this.cbConfiguration.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
			            | System.Windows.Forms.AnchorStyles.Right)));
			this.cbConfiguration.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.SuggestAppend;
			this.cbConfiguration.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.ListItems;
			this.cbConfiguration.FormattingEnabled = true;
			this.cbConfiguration.Location = new System.Drawing.Point(84, 14);
			this.cbConfiguration.Name = "cbConfiguration";
			this.cbConfiguration.Size = new System.Drawing.Size(336, 21);
			this.cbConfiguration.TabIndex = 3;
			this.cbConfiguration.SelectedIndexChanged += new System.EventHandler(this.cbConfiguration_SelectedIndexChanged);
			this.cbConfiguration.LostFocus += new System.EventHandler(this.cbConfiguration_LostFocus);
			//
			// gbServer
			//
			this.gbServer.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
			            | System.Windows.Forms.AnchorStyles.Left)
			            | System.Windows.Forms.AnchorStyles.Right)));
			this.gbServer.Controls.Add(this.btnAuthHelp);
			this.gbServer.Controls.Add(this.lServerHost);
			this.gbServer.Controls.Add(this.tbServerHost);
			this.gbServer.Controls.Add(this.dgvCustomConfigParams);
			this.gbServer.Controls.Add(this.lTimeout);
			this.gbServer.Controls.Add(this.nTimeout);
			this.gbServer.Controls.Add(this.btnTest);
			this.gbServer.Location = new System.Drawing.Point(5, 50);
			this.gbServer.Name = "gbServer";
			this.gbServer.Size = new System.Drawing.Size(445, 197);
			this.gbServer.TabIndex = 5;
			this.gbServer.TabStop = false;
			this.gbServer.Text = "Interact";
			//
			// btnAuthHelp
			//
			this.btnAuthHelp.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			this.btnAuthHelp.Enabled = false;
			this.btnAuthHelp.FlatAppearance.BorderSize = 0;
			this.btnAuthHelp.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
			this.btnAuthHelp.Image = global::WelreRio.SqlServer.SSIS.Properties.Resources.help;
			this.btnAuthHelp.Location = new System.Drawing.Point(405, 12);
			this.btnAuthHelp.Name = "btnAuthHelp";
			this.btnAuthHelp.Size = new System.Drawing.Size(23, 23);
			this.btnAuthHelp.TabIndex = 5;
			this.btnAuthHelp.UseVisualStyleBackColor = true;
			this.btnAuthHelp.Click += new System.EventHandler(this.btnAuthHelp_Click);
			//
			// lServerHost
			//
			this.lServerHost.AutoSize = true;
			this.lServerHost.Location = new System.Drawing.Point(15, 25);
			this.lServerHost.Name = "lServerHost";
			this.lServerHost.Size = new System.Drawing.Size(43, 13);
			this.lServerHost.TabIndex = 6;
			this.lServerHost.Text = "Base URL";
			//
			// tbServerHost
			//
			this.tbServerHost.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
			            | System.Windows.Forms.AnchorStyles.Right)));
			this.tbServerHost.Location = new System.Drawing.Point(18, 41);
			this.tbServerHost.Multiline = false;
			this.tbServerHost.Name = "tbServerHost";
			this.tbServerHost.Size = new System.Drawing.Size(410, 21);
			this.tbServerHost.TabIndex = 7;
			this.tbServerHost.Text = "";
			this.tbServerHost.TextChanged += new System.EventHandler(this.tbServerHost_TextChanged);
			this.tbServerHost.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler(this.tbServerHost_MouseDoubleClick);
			//
			// dgvCustomConfigParams
			//
			this.dgvCustomConfigParams.AllowUserToAddRows = false;
			this.dgvCustomConfigParams.AllowUserToDeleteRows = false;
			this.dgvCustomConfigParams.AllowUserToResizeRows = false;
			this.dgvCustomConfigParams.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
			            | System.Windows.Forms.AnchorStyles.Left)
			            | System.Windows.Forms.AnchorStyles.Right)));
			this.dgvCustomConfigParams.ColumnHeadersHeightSizeMode = System.Windows.Forms.DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dgvCustomConfigParams.ColumnHeadersVisible = false;
			this.dgvCustomConfigParams.Columns.AddRange(new System.Windows.Forms.DataGridViewColumn[] {
			this.colParameterName,
			this.colParameterValue,
			this.colParameterTag});
			this.dgvCustomConfigParams.Location = new System.Drawing.Point(18, 68);
			this.dgvCustomConfigParams.MultiSelect = false;
			this.dgvCustomConfigParams.Name = "dgvCustomConfigParams";
			this.dgvCustomConfigParams.RowHeadersVisible = false;
			this.dgvCustomConfigParams.Size = new System.Drawing.Size(410, 81);
			this.dgvCustomConfigParams.StandardTab = true;
			this.dgvCustomConfigParams.TabIndex = 8;
			this.dgvCustomConfigParams.CellContentDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvCustomConfigParams_CellContentDoubleClick);
			this.dgvCustomConfigParams.CellEnter += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvCustomConfigParams_CellEnter);
			this.dgvCustomConfigParams.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler(this.dgvCustomConfigParams_CellFormatting);
			this.dgvCustomConfigParams.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(this.dgvCustomConfigParams_CellValueChanged);
			this.dgvCustomConfigParams.CurrentCellDirtyStateChanged += new System.EventHandler(this.dgvCustomConfigParams_CurrentCellDirtyStateChanged);
			this.dgvCustomConfigParams.EditingControlShowing += new System.Windows.Forms.DataGridViewEditingControlShowingEventHandler(this.dgvCustomConfigParams_EditingControlShowing);
			this.dgvCustomConfigParams.SelectionChanged += new System.EventHandler(this.dgvCustomConfigParams_SelectionChanged);
			this.dgvCustomConfigParams.Enter += new System.EventHandler(this.dgvCustomConfigParams_Enter);
			//
			// colParameterName
			//
			this.colParameterName.HeaderText = "Name";
			this.colParameterName.Name = "colParameterName";
			this.colParameterName.ReadOnly = true;
			this.colParameterName.Width = 110;
			//
			// colParameterValue
			//
			this.colParameterValue.AutoSizeMode = System.Windows.Forms.DataGridViewAutoSizeColumnMode.Fill;
			this.colParameterValue.HeaderText = "Value";
			this.colParameterValue.Name = "colParameterValue";
			//
			// colParameterTag
			//
			this.colParameterTag.HeaderText = "Value";
			this.colParameterTag.Name = "colParameterTag";
			this.colParameterTag.Visible = false;
			//
			// lTimeout
			//
			this.lTimeout.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
			this.lTimeout.AutoSize = true;
			this.lTimeout.Location = new System.Drawing.Point(13, 163);
			this.lTimeout.Name = "lTimeout";
			this.lTimeout.Size = new System.Drawing.Size(85, 13);
			this.lTimeout.TabIndex = 9;
			this.lTimeout.Text = "Timeout";
			//
			// nTimeout
			//
			this.nTimeout.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
			this.nTimeout.Location = new System.Drawing.Point(105, 161);
			this.nTimeout.Maximum = new decimal(new int[] {
			3600,
			0,
			0,
			0});
			this.nTimeout.Name = "nTimeout";
			this.nTimeout.Size = new System.Drawing.Size(60, 21);
			this.nTimeout.TabIndex = 10;
			//
			// btnTest
			//
			this.btnTest.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right);
			this.btnTest.Location = new System.Drawing.Point(326, 161);
			this.btnTest.Name = "btnTest";
			this.btnTest.Size = new System.Drawing.Size(102, 23);
			this.btnTest.TabIndex = 11;
			this.btnTest.Text = "Test Connection";
			this.btnTest.UseVisualStyleBackColor = true;
			this.btnTest.Click += new System.EventHandler(this.btnTest_Click);
			//
			// btnBrowseFiles
			//
			this.btnBrowseFiles.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
			this.btnBrowseFiles.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
			this.btnBrowseFiles.Location = new System.Drawing.Point(42, 299);
			this.btnBrowseFiles.Name = "btnBrowseFiles";
			this.btnBrowseFiles.Size = new System.Drawing.Size(26, 23);
			this.btnBrowseFiles.TabIndex = 12;
			this.btnBrowseFiles.UseVisualStyleBackColor = true;
			this.btnBrowseFiles.Visible = false;
			this.btnBrowseFiles.Click += new System.EventHandler(this.btnBrowseFiles_Click);
			//
			// tabControl
			//
			this.tabControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
			            | System.Windows.Forms.AnchorStyles.Left)
			            | System.Windows.Forms.AnchorStyles.Right)));
			this.tabControl.Controls.Add(this.tabCustomConfigurations);
			this.tabControl.Controls.Add(this.tabSettings);
			this.tabControl.Controls.Add(this.tabProxy);
			this.tabControl.Controls.Add(this.tabSecurity);
			this.tabControl.Location = new System.Drawing.Point(10, 9);
			this.tabControl.Name = "tabControl";
			this.tabControl.SelectedIndex = 0;
			this.tabControl.Size = new System.Drawing.Size(467, 279);
			this.tabControl.TabIndex = 0;
			//
			// tabSettings
			//
			this.tabSettings.Controls.Add(this.cbIgnoreCertificateErrors);
			this.tabSettings.Controls.Add(this.cbLog);
			this.tabSettings.Controls.Add(this.tbLogFile);
			this.tabSettings.Controls.Add(this.btnBrowse);
			this.tabSettings.Controls.Add(this.lbRequestsPerMinute);
			this.tabSettings.Controls.Add(this.nRequestsPerMinute);
			this.tabSettings.Controls.Add(this.cbRetry);
			this.tabSettings.Controls.Add(this.gbRetry);
			this.tabSettings.Location = new System.Drawing.Point(4, 22);
			this.tabSettings.Name = "tabSettings";
			this.tabSettings.Size = new System.Drawing.Size(459, 253);
			this.tabSettings.TabIndex = 12;
			this.tabSettings.Text = "Settings";
			this.tabSettings.UseVisualStyleBackColor = true;
			//
			// cbIgnoreCertificateErrors
			//
			this.cbIgnoreCertificateErrors.AutoSize = true;
			this.cbIgnoreCertificateErrors.Location = new System.Drawing.Point(11, 173);
			this.cbIgnoreCertificateErrors.Name = "cbIgnoreCertificateErrors";
			this.cbIgnoreCertificateErrors.Size = new System.Drawing.Size(141, 17);
			this.cbIgnoreCertificateErrors.TabIndex = 20;
			this.cbIgnoreCertificateErrors.Text = "Ignore Certificate errors";
			this.cbIgnoreCertificateErrors.UseVisualStyleBackColor = false;
			//
			// cbLog
			//
			this.cbLog.AutoSize = true;
			this.cbLog.Location = new System.Drawing.Point(11, 17);
			this.cbLog.Name = "cbLog";
			this.cbLog.Size = new System.Drawing.Size(86, 17);
			this.cbLog.TabIndex = 13;
			this.cbLog.Text = "Enable logging to file";
			this.cbLog.UseVisualStyleBackColor = true;
			this.cbLog.CheckedChanged += new System.EventHandler(this.cbLog_CheckedChanged);
			//
			// tbLogFile
			//
			this.tbLogFile.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
			            | System.Windows.Forms.AnchorStyles.Right)));
			this.tbLogFile.Enabled = false;
			this.tbLogFile.Location = new System.Drawing.Point(108, 15);
			this.tbLogFile.Name = "tbLogFile";
			this.tbLogFile.Size = new System.Drawing.Size(302, 21);
			this.tbLogFile.TabIndex = 14;
			//
			// btnBrowse
			//
			this.btnBrowse.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			this.btnBrowse.Enabled = false;
			this.btnBrowse.Location = new System.Drawing.Point(416, 14);
			this.btnBrowse.Name = "btnBrowse";
			this.btnBrowse.Size = new System.Drawing.Size(27, 25);
			this.btnBrowse.TabIndex = 15;
			this.btnBrowse.Text = Res.Connections.Browse;
			this.btnBrowse.UseVisualStyleBackColor = true;
			this.btnBrowse.Click += new System.EventHandler(this.btnBrowse_Click);
			//
			// lbRequestsPerMinute
			//
			this.lbRequestsPerMinute.AutoSize = true;
			this.lbRequestsPerMinute.Location = new System.Drawing.Point(10, 50);
			this.lbRequestsPerMinute.Name = "lbRequestsPerMinute";
			this.lbRequestsPerMinute.Size = new System.Drawing.Size(110, 13);
			this.lbRequestsPerMinute.TabIndex = 16;
			this.lbRequestsPerMinute.Text = "Requests per minute";
			//
			// nRequestsPerMinute
			//
			this.nRequestsPerMinute.Location = new System.Drawing.Point(128, 48);
			this.nRequestsPerMinute.Maximum = new decimal(new int[] {
			100000,
			0,
			0,
			0});
			this.nRequestsPerMinute.Name = "nRequestsPerMinute";
			this.nRequestsPerMinute.Size = new System.Drawing.Size(60, 21);
			this.nRequestsPerMinute.TabIndex = 17;
			//
			// cbRetry
			//
			this.cbRetry.AutoSize = true;
			this.cbRetry.BackColor = System.Drawing.SystemColors.Window;
			this.cbRetry.Location = new System.Drawing.Point(22, 76);
			this.cbRetry.Name = "cbRetry";
			this.cbRetry.Size = new System.Drawing.Size(53, 17);
			this.cbRetry.TabIndex = 18;
			this.cbRetry.Text = "Retries";
			this.cbRetry.UseVisualStyleBackColor = false;
			this.cbRetry.CheckedChanged += new System.EventHandler(this.cbRetry_CheckedChanged);
			//
			// gbRetry
			//
			this.gbRetry.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
			            | System.Windows.Forms.AnchorStyles.Right)));
			this.gbRetry.Controls.Add(this.lbRetryCount);
			this.gbRetry.Controls.Add(this.nRetryCount);
			this.gbRetry.Controls.Add(this.lbRetryPause);
			this.gbRetry.Controls.Add(this.nRetryPause);
			this.gbRetry.Controls.Add(this.lbRetryPauseMs);
			this.gbRetry.Controls.Add(this.lbRetryError);
			this.gbRetry.Controls.Add(this.tbRetryError);
			this.gbRetry.Enabled = false;
			this.gbRetry.Location = new System.Drawing.Point(11, 76);
			this.gbRetry.Name = "gbRetry";
			this.gbRetry.Size = new System.Drawing.Size(432, 90);
			this.gbRetry.TabIndex = 19;
			this.gbRetry.TabStop = false;
			//
			// lbRetryCount
			//
			this.lbRetryCount.AutoSize = true;
			this.lbRetryCount.Location = new System.Drawing.Point(7, 26);
			this.lbRetryCount.Name = "lbRetryCount";
			this.lbRetryCount.Size = new System.Drawing.Size(31, 13);
			this.lbRetryCount.TabIndex = 20;
			this.lbRetryCount.Text = "Number of retry attempts";
			//
			// nRetryCount
			//
			this.nRetryCount.Location = new System.Drawing.Point(44, 24);
			this.nRetryCount.Maximum = new decimal(new int[] {
			9999,
			0,
			0,
			0});
			this.nRetryCount.Name = "nRetryCount";
			this.nRetryCount.Size = new System.Drawing.Size(55, 21);
			this.nRetryCount.TabIndex = 21;
			//
			// lbRetryPause
			//
			this.lbRetryPause.AutoSize = true;
			this.lbRetryPause.Location = new System.Drawing.Point(125, 26);
			this.lbRetryPause.Name = "lbRetryPause";
			this.lbRetryPause.Size = new System.Drawing.Size(40, 13);
			this.lbRetryPause.TabIndex = 22;
			this.lbRetryPause.Text = "Pause between retries";
			//
			// nRetryPause
			//
			this.nRetryPause.Location = new System.Drawing.Point(170, 24);
			this.nRetryPause.Maximum = new decimal(new int[] {
			3600,
			0,
			0,
			0});
			this.nRetryPause.Name = "nRetryPause";
			this.nRetryPause.Size = new System.Drawing.Size(55, 21);
			this.nRetryPause.TabIndex = 23;
			//
			// lbRetryPauseMs
			//
			this.lbRetryPauseMs.AutoSize = true;
			this.lbRetryPauseMs.Location = new System.Drawing.Point(230, 26);
			this.lbRetryPauseMs.Name = "lbRetryPauseMs";
			this.lbRetryPauseMs.Size = new System.Drawing.Size(46, 13);
			this.lbRetryPauseMs.TabIndex = 24;
			this.lbRetryPauseMs.Text = "ms";
			//
			// lbRetryError
			//
			this.lbRetryError.AutoSize = true;
			this.lbRetryError.Location = new System.Drawing.Point(7, 58);
			this.lbRetryError.Name = "lbRetryError";
			this.lbRetryError.Size = new System.Drawing.Size(111, 13);
			this.lbRetryError.TabIndex = 25;
			this.lbRetryError.Text = "Log when error ";
			//
			// tbRetryError
			//
			this.tbRetryError.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
			            | System.Windows.Forms.AnchorStyles.Right)));
			this.tbRetryError.Location = new System.Drawing.Point(125, 55);
			this.tbRetryError.Name = "tbRetryError";
			this.tbRetryError.Size = new System.Drawing.Size(291, 21);
			this.tbRetryError.TabIndex = 26;
			//
			// tabSecurity
			//
			this.tabSecurity.Controls.Add(this.lbCertificatePass);
			this.tabSecurity.Controls.Add(this.txCertificatePass);
			this.tabSecurity.Controls.Add(this.btnCertificateBrowse);
			this.tabSecurity.Controls.Add(this.lbCertificateLocation);
			this.tabSecurity.Controls.Add(this.txCertificateLocation);
			this.tabSecurity.Controls.Add(this.lbCertificateSearch);
			this.tabSecurity.Controls.Add(this.txCertificateSearch);
			this.tabSecurity.Controls.Add(this.btnClientCertificteSelect);
			this.tabSecurity.Controls.Add(this.lbThumbprint);
			this.tabSecurity.Controls.Add(this.txCertificateThumbprint);
			this.tabSecurity.Controls.Add(this.cbCertificateStore);
			this.tabSecurity.Controls.Add(this.lbCertificateStore);
			this.tabSecurity.Controls.Add(this.cbClientCertificatesLoc);
			this.tabSecurity.Controls.Add(this.lbClientCertificates);
			this.tabSecurity.Location = new System.Drawing.Point(4, 22);
			this.tabSecurity.Name = "tabSecurity";
			this.tabSecurity.Size = new System.Drawing.Size(459, 253);
			this.tabSecurity.TabIndex = 28;
			this.tabSecurity.Text = "Security";
			this.tabSecurity.UseVisualStyleBackColor = true;
			//
			// lbCertificatePass
			//
			this.lbCertificatePass.AutoSize = true;
			this.lbCertificatePass.Location = new System.Drawing.Point(10, 84);
			this.lbCertificatePass.Name = "lbCertificatePass";
			this.lbCertificatePass.Size = new System.Drawing.Size(57, 13);
			this.lbCertificatePass.TabIndex = 15;
			this.lbCertificatePass.Text = "Password";
			//
			// txCertificatePass
			//
			this.txCertificatePass.Location = new System.Drawing.Point(83, 81);
			this.txCertificatePass.Name = "txCertificatePass";
			this.txCertificatePass.Size = new System.Drawing.Size(150, 21);
			this.txCertificatePass.TabIndex = 16;
			this.txCertificatePass.UseSystemPasswordChar = true;
			//
			// btnCertificateBrowse
			//
			this.btnCertificateBrowse.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			this.btnCertificateBrowse.Location = new System.Drawing.Point(416, 47);
			this.btnCertificateBrowse.Name = "btnCertificateBrowse";
			this.btnCertificateBrowse.Size = new System.Drawing.Size(27, 25);
			this.btnCertificateBrowse.TabIndex = 14;
			this.btnCertificateBrowse.Text = Res.Connections.Browse;
			this.btnCertificateBrowse.UseVisualStyleBackColor = true;
			//
			// lbCertificateLocation
			//
			this.lbCertificateLocation.AutoSize = true;
			this.lbCertificateLocation.Location = new System.Drawing.Point(10, 51);
			this.lbCertificateLocation.Name = "lbCertificateLocation";
			this.lbCertificateLocation.Size = new System.Drawing.Size(27, 13);
			this.lbCertificateLocation.TabIndex = 12;
			this.lbCertificateLocation.Text = "Path";
			//
			// txCertificateLocation
			//
			this.txCertificateLocation.Location = new System.Drawing.Point(83, 48);
			this.txCertificateLocation.Name = "txCertificateLocation";
			this.txCertificateLocation.Size = new System.Drawing.Size(327, 21);
			this.txCertificateLocation.TabIndex = 13;
			//
			// lbCertificateSearch
			//
			this.lbCertificateSearch.AutoSize = true;
			this.lbCertificateSearch.Location = new System.Drawing.Point(10, 84);
			this.lbCertificateSearch.Name = "lbCertificateSearch";
			this.lbCertificateSearch.Size = new System.Drawing.Size(67, 13);
			this.lbCertificateSearch.TabIndex = 5;
			this.lbCertificateSearch.Text = "Subject CN";
			this.lbCertificateSearch.Visible = false;
			//
			// txCertificateSearch
			//
			this.txCertificateSearch.Location = new System.Drawing.Point(83, 81);
			this.txCertificateSearch.Name = "txCertificateSearch";
			this.txCertificateSearch.Size = new System.Drawing.Size(327, 21);
			this.txCertificateSearch.TabIndex = 6;
			this.txCertificateSearch.Visible = false;
			//
			// btnClientCertificteSelect
			//
			this.btnClientCertificteSelect.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right);
			this.btnClientCertificteSelect.Location = new System.Drawing.Point(416, 113);
			this.btnClientCertificteSelect.Name = "btnClientCertificteSelect";
			this.btnClientCertificteSelect.Size = new System.Drawing.Size(27, 25);
			this.btnClientCertificteSelect.TabIndex = 9;
			this.btnClientCertificteSelect.Text = Res.Connections.Browse;
			this.btnClientCertificteSelect.UseVisualStyleBackColor = true;
			this.btnClientCertificteSelect.Visible = false;
			//
			// lbThumbprint
			//
			this.lbThumbprint.AutoSize = true;
			this.lbThumbprint.Location = new System.Drawing.Point(10, 117);
			this.lbThumbprint.Name = "lbThumbprint";
			this.lbThumbprint.Size = new System.Drawing.Size(65, 13);
			this.lbThumbprint.TabIndex = 7;
			this.lbThumbprint.Text = "Thumbprint";
			this.lbThumbprint.Visible = false;
			//
			// txCertificateThumbprint
			//
			this.txCertificateThumbprint.Location = new System.Drawing.Point(83, 114);
			this.txCertificateThumbprint.Name = "txCertificateThumbprint";
			this.txCertificateThumbprint.Size = new System.Drawing.Size(327, 21);
			this.txCertificateThumbprint.TabIndex = 8;
			this.txCertificateThumbprint.Visible = false;
			//
			// cbCertificateStore
			//
			this.cbCertificateStore.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbCertificateStore.FormattingEnabled = true;
			this.cbCertificateStore.Location = new System.Drawing.Point(83, 48);
			this.cbCertificateStore.Name = "cbCertificateStore";
			this.cbCertificateStore.Size = new System.Drawing.Size(200, 21);
			this.cbCertificateStore.TabIndex = 4;
			this.cbCertificateStore.Visible = false;
			//
			// lbCertificateStore
			//
			this.lbCertificateStore.AutoSize = true;
			this.lbCertificateStore.Location = new System.Drawing.Point(10, 51);
			this.lbCertificateStore.Name = "lbCertificateStore";
			this.lbCertificateStore.Size = new System.Drawing.Size(66, 13);
			this.lbCertificateStore.TabIndex = 3;
			this.lbCertificateStore.Text = "Certificate Id";
			this.lbCertificateStore.Visible = false;
			//
			// cbClientCertificatesLoc
			//
			this.cbClientCertificatesLoc.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbClientCertificatesLoc.FormattingEnabled = true;
			this.cbClientCertificatesLoc.Location = new System.Drawing.Point(83, 15);
			this.cbClientCertificatesLoc.Name = "cbClientCertificatesLoc";
			this.cbClientCertificatesLoc.Size = new System.Drawing.Size(200, 21);
			this.cbClientCertificatesLoc.TabIndex = 2;
			//
			// lbClientCertificates
			//
			this.lbClientCertificates.AutoSize = true;
			this.lbClientCertificates.Location = new System.Drawing.Point(10, 21);
			this.lbClientCertificates.Name = "lbClientCertificates";
			this.lbClientCertificates.Size = new System.Drawing.Size(51, 13);
			this.lbClientCertificates.TabIndex = 1;
			this.lbClientCertificates.Text = "Location";
			//
			// btnUserExpression
			//
			this.btnUserExpression.Anchor = (System.Windows.Forms.AnchorStyles)(System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left);
			this.btnUserExpression.BackgroundImage = global::WelreRio.SqlServer.SSIS.Properties.Resources.ShowExpressions;
			this.btnUserExpression.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Zoom;
			this.btnUserExpression.Location = new System.Drawing.Point(10, 299);
			this.btnUserExpression.Name = "btnUserExpression";
			this.btnUserExpression.Size = new System.Drawing.Size(26, 23);
			this.btnUserExpression.TabIndex = 41;
			this.toolTip.SetToolTip(this.btnUserExpression, "User configuration expression");
			this.btnUserExpression.UseVisualStyleBackColor = true;
			this.btnUserExpression.Click += new System.EventHandler(this.btnUserExpression_Click);
			//
			// RestConnectionManagerForm
			//
			this.AcceptButton = this.btnOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(494, 331);
			this.Controls.Add(this.btnUserExpression);
			this.Controls.Add(this.btnBrowseFiles);
			this.Controls.Add(this.tabControl);
			this.Controls.Add(this.btnHelp);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnCancel);
			this.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.MinimizeBox = false;
			this.Name = "RestConnectionManagerForm";
			this.Text = DisplayName;
			this.Load += new System.EventHandler(this.RestConnectionManagerForm_Load);
			this.tabProxy.ResumeLayout(false);
			this.gbProxy.ResumeLayout(false);
			this.gbProxy.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.nPort)).EndInit();
			this.gbProxyAuthentication.ResumeLayout(false);
			this.gbProxyAuthentication.PerformLayout();
			this.tabCustomConfigurations.ResumeLayout(false);
			this.tabCustomConfigurations.PerformLayout();
			this.gbServer.ResumeLayout(false);
			this.gbServer.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.dgvCustomConfigParams)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.nTimeout)).EndInit();
			this.tabControl.ResumeLayout(false);
			this.tabSettings.ResumeLayout(false);
			this.tabSettings.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.nRequestsPerMinute)).EndInit();
			this.gbRetry.ResumeLayout(false);
			this.gbRetry.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.nRetryCount)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.nRetryPause)).EndInit();
			this.tabSecurity.ResumeLayout(false);
			this.tabSecurity.PerformLayout();
			this.ResumeLayout(false);
		}
		#endregion

		private ToolTip toolTip;
		private Button btnOK;
		private Button btnCancel;
		private Button btnHelp;
		private TabPage tabProxy;
		private GroupBox gbProxy;
		private NumericUpDown nPort;
		private Label lPort;
		private TextBox tbHost;
		private Label label1;
		private GroupBox gbProxyAuthentication;
		private TextBox tbPwd;
		private Label lPwd;
		private TextBox tbUser;
		private Label lUser;
		private TabPage tabCustomConfigurations;
		private GroupBox gbServer;
		private NumericUpDown nTimeout;
		private Label lTimeout;
		private Button btnTest;
		private Button btnBrowseFiles;
		private TabControl tabControl;
		private Label lServerHost;
		private RichTextBox tbServerHost;
		private TabPage tabSettings;
		private Label lbRequestsPerMinute;
		private NumericUpDown nRequestsPerMinute;
		private Label lServerConfig;
		private ComboBox cbConfiguration;
		private Button btnHelpDummy_unused_removed_never;
		private DataGridView dgvCustomConfigParams;
		private Button btnBrowse;
		private CheckBox cbLog;
		private TextBox tbLogFile;
		private Button btnAuthHelp;
		private GroupBox gbRetry;
		private CheckBox cbRetry;
		private Label lbRetryPauseMs;
		private NumericUpDown nRetryPause;
		private Label lbRetryPause;
		private NumericUpDown nRetryCount;
		private Label lbRetryCount;
		private TextBox tbRetryError;
		private TextBox tbProxyBypassList;
		private Label label7;
		private CheckBox chkProxyBypassLocal;
		private Button btnConfig;
		private DataGridViewTextBoxColumn colParameterName;
		private DataGridViewTextBoxColumn colParameterValue;
		private DataGridViewTextBoxColumn colParameterTag;
		private TabPage tabSecurity;
		private Button btnClientCertificteSelect;
		private Label lbThumbprint;
		private TextBox txCertificateThumbprint;
		private ComboBox cbCertificateStore;
		private Label lbCertificateStore;
		private ComboBox cbClientCertificatesLoc;
		private Label lbClientCertificates;
		private Label lbCertificateSearch;
		private TextBox txCertificateSearch;
		private Label lbCertificatePass;
		private TextBox txCertificatePass;
		private Button btnCertificateBrowse;
		private Label lbCertificateLocation;
		private TextBox txCertificateLocation;
		private Label lbRetryError;
		private CheckBox cbIgnoreCertificateErrors;
		private Button btnUserExpression;
	}
}
