namespace WelreRio.SqlServer.SSIS {
    internal sealed partial class KafkaConnectionManagerForm {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnHelp;
        private System.Windows.Forms.CheckBox cbCheckCertificateRevocation;
        private System.Windows.Forms.GroupBox grpSSLKeyStore;
        private System.Windows.Forms.TextBox txtSSLKeyStore;
        private System.Windows.Forms.TextBox txtSSLKeyStorePassword;
        private System.Windows.Forms.Label lblSSLKeyStore;
        private System.Windows.Forms.Label lblSSLKeyStorePassword;
        private System.Windows.Forms.OpenFileDialog ofdSsl;
        private System.Windows.Forms.Button btnTestConnection;
        private System.Windows.Forms.TabPage pageAdvanced;
        private System.Windows.Forms.Label lblAdvanced;
        private System.Windows.Forms.GroupBox grpAdvanced;
        private System.Windows.Forms.TextBox txtAdvanced;
        private System.Windows.Forms.TabPage pageConnection;
        private System.Windows.Forms.Label lblBrokerInfo;
        private System.Windows.Forms.NumericUpDown nudServerTimeout;
        private System.Windows.Forms.Label lblServerTimeout;
        private System.Windows.Forms.TextBox txtServerParam;
        private System.Windows.Forms.Label lblServerHost;
        private System.Windows.Forms.GroupBox groupBox2;
        private System.Windows.Forms.ComboBox cbSaslMechanisms;
        private System.Windows.Forms.Label lblSaslMechanisms;
        private System.Windows.Forms.TextBox txtPassword;
        private System.Windows.Forms.Label lblPassword;
        private System.Windows.Forms.TextBox txtUsername;
        private System.Windows.Forms.Label lblUsername;
        private System.Windows.Forms.TabControl tcGeneral;
        private System.Windows.Forms.GroupBox grpBroker;
        private System.Windows.Forms.Label lblSecurityProtocol;
        private System.Windows.Forms.LinkLabel linkKafkaServerParams;
        private System.Windows.Forms.ComboBox cbSecurityProtocol;
        private System.Windows.Forms.TextBox lblDocumentAdditional;
        private System.Windows.Forms.TextBox txtSslKeyPassword;
        private System.Windows.Forms.Label lblSslKeyPassword;
        private System.Windows.Forms.Label lblKafkaServerParams;
        private System.Windows.Forms.TabPage pageSecurity;
        private System.Windows.Forms.GroupBox grpSSLAuthentication;
        private System.Windows.Forms.Button btnSslCertificateLocationBrowse;
        private System.Windows.Forms.TextBox txtSSLCertificateLocation;
        private System.Windows.Forms.Label lblSSLCertificateLocation;
        private System.Windows.Forms.Panel pnlTabAlignment;
        private System.Windows.Forms.OpenFileDialog ofdPem;
        private System.Windows.Forms.Button btnSslKeyLocationBrowse;
        private System.Windows.Forms.TextBox txtSslKeyLocation;
        private System.Windows.Forms.Label lblSslKeyLocation;
        private System.Windows.Forms.TabPage pageLogging;
        private System.Windows.Forms.Button btnLogFile;
        private System.Windows.Forms.TextBox txtLogFile;
        private System.Windows.Forms.Label lblLogFile;
        private System.Windows.Forms.CheckBox chbAdvancedLoggingScope;
        private System.Windows.Forms.CheckBox chbGeneralLoggingScope;
        private System.Windows.Forms.CheckBox chbEventLoggingScope;
        private System.Windows.Forms.CheckBox chbProtocolLoggingScope;
        private System.Windows.Forms.CheckBox chbSecurityLoggingScope;
        private System.Windows.Forms.CheckBox chbErrorLoggingScope;
        private System.Windows.Forms.CheckBox chbWarningLoggingScope;
        private System.Windows.Forms.CheckBox chbDebugLoggingScope;
        private System.Windows.Forms.CheckBox chbConsumerGroupLoggingScope;
        private System.Windows.Forms.CheckBox chbMsgLoggingScope;
        private System.Windows.Forms.CheckBox chbInterceptorLoggingScope;
        private System.Windows.Forms.CheckBox chbTopicLoggingScope;
        private System.Windows.Forms.CheckBox chbBrokerLoggingScope;
        private System.Windows.Forms.CheckBox chbFetchLoggingScope;
        private System.Windows.Forms.CheckBox chbFeatureLoggingScope;
        private System.Windows.Forms.CheckBox chbMetadataLoggingScope;
        private System.Windows.Forms.CheckBox chbQueueLoggingScope;
        private System.Windows.Forms.CheckBox chbAdminLoggingScope;
        private System.Windows.Forms.CheckBox chbPluginLoggingScope;
        private System.Windows.Forms.Panel panel1;
        private System.Windows.Forms.RadioButton rbAllLoggingScopes;
        private System.Windows.Forms.RadioButton rbSelectedLoggingScopes;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.Button btnSslKeystorLocationBrowse;

        protected override void Dispose(bool disposing) {
            if (disposing && ( components != null ))
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent() {
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(KafkaConnectionManagerForm));
            btnOK = new System.Windows.Forms.Button();
            btnCancel = new System.Windows.Forms.Button();
            btnHelp = new System.Windows.Forms.Button();
            cbCheckCertificateRevocation = new System.Windows.Forms.CheckBox();
            grpSSLKeyStore = new System.Windows.Forms.GroupBox();
            txtSSLKeyStorePassword = new System.Windows.Forms.TextBox();
            lblSSLKeyStorePassword = new System.Windows.Forms.Label();
            btnSslKeystorLocationBrowse = new System.Windows.Forms.Button();
            txtSSLKeyStore = new System.Windows.Forms.TextBox();
            lblSSLKeyStore = new System.Windows.Forms.Label();
            txtSslKeyPassword = new System.Windows.Forms.TextBox();
            lblSslKeyPassword = new System.Windows.Forms.Label();
            ofdSsl = new System.Windows.Forms.OpenFileDialog();
            btnTestConnection = new System.Windows.Forms.Button();
            pageAdvanced = new System.Windows.Forms.TabPage();
            grpBroker = new System.Windows.Forms.GroupBox();
            lblDocumentAdditional = new System.Windows.Forms.TextBox();
            lblKafkaServerParams = new System.Windows.Forms.Label();
            linkKafkaServerParams = new System.Windows.Forms.LinkLabel();
            lblAdvanced = new System.Windows.Forms.Label();
            grpAdvanced = new System.Windows.Forms.GroupBox();
            txtAdvanced = new System.Windows.Forms.TextBox();
            pageConnection = new System.Windows.Forms.TabPage();
            pnlTabAlignment = new System.Windows.Forms.Panel();
            lblServerTimeout = new System.Windows.Forms.Label();
            nudServerTimeout = new System.Windows.Forms.NumericUpDown();
            lblBrokerInfo = new System.Windows.Forms.Label();
            txtServerParam = new System.Windows.Forms.TextBox();
            lblServerHost = new System.Windows.Forms.Label();
            groupBox2 = new System.Windows.Forms.GroupBox();
            cbSecurityProtocol = new System.Windows.Forms.ComboBox();
            lblSaslMechanisms = new System.Windows.Forms.Label();
            cbSaslMechanisms = new System.Windows.Forms.ComboBox();
            lblSecurityProtocol = new System.Windows.Forms.Label();
            txtPassword = new System.Windows.Forms.TextBox();
            lblPassword = new System.Windows.Forms.Label();
            txtUsername = new System.Windows.Forms.TextBox();
            lblUsername = new System.Windows.Forms.Label();
            tcGeneral = new System.Windows.Forms.TabControl();
            pageSecurity = new System.Windows.Forms.TabPage();
            btnSslCertificateLocationBrowse = new System.Windows.Forms.Button();
            grpSSLAuthentication = new System.Windows.Forms.GroupBox();
            btnSslKeyLocationBrowse = new System.Windows.Forms.Button();
            txtSslKeyLocation = new System.Windows.Forms.TextBox();
            lblSslKeyLocation = new System.Windows.Forms.Label();
            txtSSLCertificateLocation = new System.Windows.Forms.TextBox();
            lblSSLCertificateLocation = new System.Windows.Forms.Label();
            chbErrorLoggingScope = new System.Windows.Forms.CheckBox();
            pageLogging = new System.Windows.Forms.TabPage();
            btnLogFile = new System.Windows.Forms.Button();
            txtLogFile = new System.Windows.Forms.TextBox();
            lblLogFile = new System.Windows.Forms.Label();
            panel1 = new System.Windows.Forms.Panel();
            rbAllLoggingScopes = new System.Windows.Forms.RadioButton();
            rbSelectedLoggingScopes = new System.Windows.Forms.RadioButton();
            chbAdvancedLoggingScope = new System.Windows.Forms.CheckBox();
            chbGeneralLoggingScope = new System.Windows.Forms.CheckBox();
            chbEventLoggingScope = new System.Windows.Forms.CheckBox();
            chbProtocolLoggingScope = new System.Windows.Forms.CheckBox();
            chbSecurityLoggingScope = new System.Windows.Forms.CheckBox();
            chbWarningLoggingScope = new System.Windows.Forms.CheckBox();
            chbDebugLoggingScope = new System.Windows.Forms.CheckBox();
            chbConsumerGroupLoggingScope = new System.Windows.Forms.CheckBox();
            chbMsgLoggingScope = new System.Windows.Forms.CheckBox();
            chbInterceptorLoggingScope = new System.Windows.Forms.CheckBox();
            chbTopicLoggingScope = new System.Windows.Forms.CheckBox();
            chbBrokerLoggingScope = new System.Windows.Forms.CheckBox();
            chbFetchLoggingScope = new System.Windows.Forms.CheckBox();
            chbFeatureLoggingScope = new System.Windows.Forms.CheckBox();
            chbMetadataLoggingScope = new System.Windows.Forms.CheckBox();
            chbQueueLoggingScope = new System.Windows.Forms.CheckBox();
            chbAdminLoggingScope = new System.Windows.Forms.CheckBox();
            chbPluginLoggingScope = new System.Windows.Forms.CheckBox();
            label1 = new System.Windows.Forms.Label();
            ofdPem = new System.Windows.Forms.OpenFileDialog();
            grpSSLKeyStore.SuspendLayout();
            pageAdvanced.SuspendLayout();
            grpBroker.SuspendLayout();
            grpAdvanced.SuspendLayout();
            pageConnection.SuspendLayout();
            pnlTabAlignment.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)nudServerTimeout).BeginInit();
            groupBox2.SuspendLayout();
            tcGeneral.SuspendLayout();
            pageSecurity.SuspendLayout();
            grpSSLAuthentication.SuspendLayout();
            pageLogging.SuspendLayout();
            panel1.SuspendLayout();
            SuspendLayout();
            // 
            // btnOK
            // 
            btnOK.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            btnOK.Location = new System.Drawing.Point(311, 309);
            btnOK.Name = "btnOK";
            btnOK.Size = new System.Drawing.Size(75, 23);
            btnOK.TabIndex = 102;
            btnOK.Text = "OK";
            btnOK.UseVisualStyleBackColor = true;
            btnOK.Click += btnOK_Click;
            // 
            // btnCancel
            // 
            btnCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            btnCancel.Location = new System.Drawing.Point(392, 309);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new System.Drawing.Size(75, 23);
            btnCancel.TabIndex = 103;
            btnCancel.Text = "Cancel";
            btnCancel.UseVisualStyleBackColor = true;
            btnCancel.Click += btnCancel_Click;
            // 
            // btnHelp
            // 
            btnHelp.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            btnHelp.Location = new System.Drawing.Point(12, 309);
            btnHelp.Name = "btnHelp";
            btnHelp.Size = new System.Drawing.Size(75, 23);
            btnHelp.TabIndex = 100;
            btnHelp.Text = "Help";
            btnHelp.UseVisualStyleBackColor = true;
            btnHelp.Click += btnHelp_Click;
            // 
            // cbCheckCertificateRevocation
            // 
            cbCheckCertificateRevocation.AutoSize = true;
            cbCheckCertificateRevocation.Location = new System.Drawing.Point(6, 10);
            cbCheckCertificateRevocation.Name = "cbCheckCertificateRevocation";
            cbCheckCertificateRevocation.Size = new System.Drawing.Size(177, 17);
            cbCheckCertificateRevocation.TabIndex = 0;
            cbCheckCertificateRevocation.Text = "Check client certificate revocation";
            cbCheckCertificateRevocation.UseVisualStyleBackColor = true;
            // 
            // grpSSLKeyStore
            // 
            grpSSLKeyStore.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            grpSSLKeyStore.Controls.Add(txtSSLKeyStorePassword);
            grpSSLKeyStore.Controls.Add(lblSSLKeyStorePassword);
            grpSSLKeyStore.Controls.Add(btnSslKeystorLocationBrowse);
            grpSSLKeyStore.Controls.Add(txtSSLKeyStore);
            grpSSLKeyStore.Controls.Add(lblSSLKeyStore);
            grpSSLKeyStore.Location = new System.Drawing.Point(6, 166);
            grpSSLKeyStore.Name = "grpSSLKeyStore";
            grpSSLKeyStore.Size = new System.Drawing.Size(435, 74);
            grpSSLKeyStore.TabIndex = 20;
            grpSSLKeyStore.TabStop = false;
            grpSSLKeyStore.Text = "SSL KeyStore";
            // 
            // txtSSLKeyStorePassword
            // 
            txtSSLKeyStorePassword.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            txtSSLKeyStorePassword.Location = new System.Drawing.Point(81, 45);
            txtSSLKeyStorePassword.Name = "txtSSLKeyStorePassword";
            txtSSLKeyStorePassword.Size = new System.Drawing.Size(335, 21);
            txtSSLKeyStorePassword.TabIndex = 14;
            txtSSLKeyStorePassword.UseSystemPasswordChar = true;
            // 
            // lblSSLKeyStorePassword
            // 
            lblSSLKeyStorePassword.AutoSize = true;
            lblSSLKeyStorePassword.Location = new System.Drawing.Point(9, 48);
            lblSSLKeyStorePassword.Name = "lblSSLKeyStorePassword";
            lblSSLKeyStorePassword.Size = new System.Drawing.Size(66, 13);
            lblSSLKeyStorePassword.TabIndex = 44;
            lblSSLKeyStorePassword.Text = "Password";
            // 
            // btnSslKeystorLocationBrowse
            // 
            btnSslKeystorLocationBrowse.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            btnSslKeystorLocationBrowse.Location = new System.Drawing.Point(388, 17);
            btnSslKeystorLocationBrowse.Name = "btnSslKeystorLocationBrowse";
            btnSslKeystorLocationBrowse.Size = new System.Drawing.Size(28, 19);
            btnSslKeystorLocationBrowse.TabIndex = 12;
            btnSslKeystorLocationBrowse.Text = "...";
            btnSslKeystorLocationBrowse.UseVisualStyleBackColor = true;
            btnSslKeystorLocationBrowse.Click += btnSslKeystorLocationBrowse_Click;
            // 
            // txtSSLKeyStore
            // 
            txtSSLKeyStore.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            txtSSLKeyStore.Location = new System.Drawing.Point(81, 18);
            txtSSLKeyStore.Name = "txtSSLKeyStore";
            txtSSLKeyStore.Size = new System.Drawing.Size(301, 21);
            txtSSLKeyStore.TabIndex = 11;
            // 
            // lblSSLKeyStore
            // 
            lblSSLKeyStore.AutoSize = true;
            lblSSLKeyStore.Location = new System.Drawing.Point(9, 21);
            lblSSLKeyStore.Name = "lblSSLKeyStore";
            lblSSLKeyStore.Size = new System.Drawing.Size(51, 13);
            lblSSLKeyStore.TabIndex = 4;
            lblSSLKeyStore.Text = "File:";
            // 
            // txtSslKeyPassword
            // 
            txtSslKeyPassword.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            txtSslKeyPassword.Location = new System.Drawing.Point(81, 46);
            txtSslKeyPassword.Name = "txtSslKeyPassword";
            txtSslKeyPassword.Size = new System.Drawing.Size(335, 21);
            txtSslKeyPassword.TabIndex = 13;
            txtSslKeyPassword.UseSystemPasswordChar = true;
            // 
            // lblSslKeyPassword
            // 
            lblSslKeyPassword.AutoSize = true;
            lblSslKeyPassword.Location = new System.Drawing.Point(9, 50);
            lblSslKeyPassword.Name = "lblSslKeyPassword";
            lblSslKeyPassword.Size = new System.Drawing.Size(66, 13);
            lblSslKeyPassword.TabIndex = 7;
            lblSslKeyPassword.Text = "Password";
            // 
            // ofdSsl
            // 
            ofdSsl.Filter = "PFX, PKCS#12, BKS|*.p12;*.pfx;*.bks|All|*.*";
            // 
            // btnTestConnection
            // 
            btnTestConnection.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            btnTestConnection.Location = new System.Drawing.Point(191, 309);
            btnTestConnection.Name = "btnTestConnection";
            btnTestConnection.Size = new System.Drawing.Size(102, 23);
            btnTestConnection.TabIndex = 101;
            btnTestConnection.Text = "Test Connection";
            btnTestConnection.UseVisualStyleBackColor = true;
            btnTestConnection.Click += new System.EventHandler(this.btnTestConnection_Click);
            // 
            // pageAdvanced
            // 
            pageAdvanced.Controls.Add(grpBroker);
            pageAdvanced.Controls.Add(lblAdvanced);
            pageAdvanced.Controls.Add(grpAdvanced);
            pageAdvanced.Location = new System.Drawing.Point(4, 22);
            pageAdvanced.Name = "pageAdvanced";
            pageAdvanced.Padding = new System.Windows.Forms.Padding(3);
            pageAdvanced.Size = new System.Drawing.Size(447, 254);
            pageAdvanced.TabIndex = 0;
            pageAdvanced.Text = "Additional Options";
            pageAdvanced.UseVisualStyleBackColor = true;
            // 
            // grpBroker
            // 
            grpBroker.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            grpBroker.Controls.Add(lblDocumentAdditional);
            grpBroker.Controls.Add(lblKafkaServerParams);
            grpBroker.Controls.Add(linkKafkaServerParams);
            grpBroker.Location = new System.Drawing.Point(4, 126);
            grpBroker.Name = "grpBroker";
            grpBroker.Size = new System.Drawing.Size(441, 118);
            grpBroker.TabIndex = 62;
            grpBroker.TabStop = false;
            grpBroker.Text = "Documentation";
            // 
            // lblDocumentAdditional
            // 
            lblDocumentAdditional.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            lblDocumentAdditional.Location = new System.Drawing.Point(6, 33);
            lblDocumentAdditional.Multiline = true;
            lblDocumentAdditional.Name = "lblDocumentAdditional";
            lblDocumentAdditional.ReadOnly = true;
            lblDocumentAdditional.ScrollBars = System.Windows.Forms.ScrollBars.Both;
            lblDocumentAdditional.Size = new System.Drawing.Size(428, 79);
            lblDocumentAdditional.TabIndex = 7;
            lblDocumentAdditional.TabStop = false;
            lblDocumentAdditional.Text = resources.GetString("lblDocumentAdditional.Text");
            // 
            // lblKafkaServerParams
            // 
            lblKafkaServerParams.AutoSize = true;
            lblKafkaServerParams.Location = new System.Drawing.Point(2, 17);
            lblKafkaServerParams.Name = "lblKafkaServerParams";
            lblKafkaServerParams.Size = new System.Drawing.Size(99, 13);
            lblKafkaServerParams.TabIndex = 4;
            lblKafkaServerParams.Text = "Server parameters:";
            // 
            // linkKafkaServerParams
            // 
            linkKafkaServerParams.AutoSize = true;
            linkKafkaServerParams.Location = new System.Drawing.Point(110, 17);
            linkKafkaServerParams.Name = "linkKafkaServerParams";
            linkKafkaServerParams.Size = new System.Drawing.Size(196, 13);
            linkKafkaServerParams.TabIndex = 5;
            linkKafkaServerParams.TabStop = true;
            linkKafkaServerParams.Text = "Configuration properties";
            linkKafkaServerParams.LinkClicked += linkKafkaServerParams_LinkClicked;
            // 
            // lblAdvanced
            // 
            lblAdvanced.AutoSize = true;
            lblAdvanced.ForeColor = System.Drawing.SystemColors.HotTrack;
            lblAdvanced.Location = new System.Drawing.Point(6, 106);
            lblAdvanced.Name = "lblAdvanced";
            lblAdvanced.Size = new System.Drawing.Size(305, 13);
            lblAdvanced.TabIndex = 2;
            lblAdvanced.Text = "Additional options not covered by [Connection] and [Security] tabs";
            // 
            // grpAdvanced
            // 
            grpAdvanced.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            grpAdvanced.Controls.Add(txtAdvanced);
            grpAdvanced.Location = new System.Drawing.Point(6, 6);
            grpAdvanced.Name = "grpAdvanced";
            grpAdvanced.Size = new System.Drawing.Size(441, 97);
            grpAdvanced.TabIndex = 60;
            grpAdvanced.TabStop = false;
            grpAdvanced.Text = "Document Additional options";
            // 
            // txtAdvanced
            // 
            txtAdvanced.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            txtAdvanced.Location = new System.Drawing.Point(6, 20);
            txtAdvanced.Multiline = true;
            txtAdvanced.Name = "txtAdvanced";
            txtAdvanced.Size = new System.Drawing.Size(428, 71);
            txtAdvanced.TabIndex = 61;
            // 
            // pageConnection
            // 
            pageConnection.Controls.Add(pnlTabAlignment);
            pageConnection.Controls.Add(lblBrokerInfo);
            pageConnection.Controls.Add(txtServerParam);
            pageConnection.Controls.Add(lblServerHost);
            pageConnection.Controls.Add(groupBox2);
            pageConnection.Location = new System.Drawing.Point(4, 22);
            pageConnection.Name = "pageError";
            pageConnection.Padding = new System.Windows.Forms.Padding(3);
            pageConnection.Size = new System.Drawing.Size(447, 254);
            pageConnection.TabIndex = 0;
            pageConnection.Text = "Connection";
            pageConnection.UseVisualStyleBackColor = true;
            // 
            // pnlTabAlignment
            // 
            pnlTabAlignment.Controls.Add(lblServerTimeout);
            pnlTabAlignment.Controls.Add(nudServerTimeout);
            pnlTabAlignment.Dock = System.Windows.Forms.DockStyle.Bottom;
            pnlTabAlignment.Location = new System.Drawing.Point(3, 219);
            pnlTabAlignment.Name = "pnlTabAlignment";
            pnlTabAlignment.Size = new System.Drawing.Size(441, 32);
            pnlTabAlignment.TabIndex = 51;
            // 
            // nudServerTimeout
            // 
            nudServerTimeout.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            nudServerTimeout.Location = new System.Drawing.Point(141, 5);
            nudServerTimeout.Maximum = new decimal(new int[] { 3600, 0, 0, 0 });
            nudServerTimeout.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
            nudServerTimeout.Name = "nudServerTimeout";
            nudServerTimeout.Size = new System.Drawing.Size(65, 21);
            nudServerTimeout.TabIndex = 50;
            nudServerTimeout.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            nudServerTimeout.Value = new decimal(new int[] { 1, 0, 0, 0 });
            // 
            // lblServerTimeout
            // 
            lblServerTimeout.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            lblServerTimeout.AutoSize = true;
            lblServerTimeout.Location = new System.Drawing.Point(3, 7);
            lblServerTimeout.Name = "lblServerTimeout";
            lblServerTimeout.Size = new System.Drawing.Size(103, 13);
            lblServerTimeout.TabIndex = 15;
            lblServerTimeout.Text = "Timeout (in seconds)";
            // 
            // lblBrokerInfo
            // 
            lblBrokerInfo.AutoSize = true;
            lblBrokerInfo.ForeColor = System.Drawing.SystemColors.HotTrack;
            lblBrokerInfo.Location = new System.Drawing.Point(112, 38);
            lblBrokerInfo.Name = "lblBrokerInfo";
            lblBrokerInfo.Size = new System.Drawing.Size(249, 13);
            lblBrokerInfo.TabIndex = 2;
            lblBrokerInfo.Text = "e.g. 'localhost:9092' or 'CONFLUENT_CLOUD_DOMAIN.confluent.cloud:9092'";
            // 
            // txtServerParam
            // 
            txtServerParam.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            txtServerParam.Location = new System.Drawing.Point(113, 16);
            txtServerParam.Name = "txtServerParam";
            txtServerParam.Size = new System.Drawing.Size(325, 21);
            txtServerParam.TabIndex = 10;
            // 
            // lblServerHost
            // 
            lblServerHost.AutoSize = true;
            lblServerHost.Location = new System.Drawing.Point(5, 19);
            lblServerHost.Name = "lblServerHost";
            lblServerHost.Size = new System.Drawing.Size(90, 13);
            lblServerHost.TabIndex = 1;
            lblServerHost.Text = "Server[:Port],...";
            // 
            // groupBox2
            // 
            groupBox2.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            groupBox2.Controls.Add(cbSecurityProtocol);
            groupBox2.Controls.Add(lblSaslMechanisms);
            groupBox2.Controls.Add(cbSaslMechanisms);
            groupBox2.Controls.Add(lblSecurityProtocol);
            groupBox2.Controls.Add(txtPassword);
            groupBox2.Controls.Add(lblPassword);
            groupBox2.Controls.Add(txtUsername);
            groupBox2.Controls.Add(lblUsername);
            groupBox2.Location = new System.Drawing.Point(8, 57);
            groupBox2.Name = "groupBox2";
            groupBox2.Size = new System.Drawing.Size(430, 145);
            groupBox2.TabIndex = 20;
            groupBox2.TabStop = false;
            groupBox2.Text = "Access to Broker";
            // 
            // cbSecurityProtocol
            // 
            cbSecurityProtocol.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            cbSecurityProtocol.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            cbSecurityProtocol.FormattingEnabled = true;
            cbSecurityProtocol.Location = new System.Drawing.Point(107, 19);
            cbSecurityProtocol.Name = "cbSecurityProtocol";
            cbSecurityProtocol.Size = new System.Drawing.Size(305, 21);
            cbSecurityProtocol.TabIndex = 21;
            cbSecurityProtocol.SelectedIndexChanged += new System.EventHandler(OnSecurityProtocolSelectedIndexChanged);
            // 
            // lblSecurityProtocol
            // 
            lblSecurityProtocol.AutoSize = true;
            lblSecurityProtocol.Location = new System.Drawing.Point(9, 22);
            lblSecurityProtocol.Name = "lblSecurityProtocol";
            lblSecurityProtocol.Size = new System.Drawing.Size(92, 13);
            lblSecurityProtocol.TabIndex = 6;
            lblSecurityProtocol.Text = "Security Protocol";
            // 
            // cbSaslMechanisms
            // 
            cbSaslMechanisms.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            cbSaslMechanisms.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            cbSaslMechanisms.FormattingEnabled = true;
            cbSaslMechanisms.Location = new System.Drawing.Point(107, 48);
            cbSaslMechanisms.Name = "cbSaslMechanisms";
            cbSaslMechanisms.Size = new System.Drawing.Size(305, 21);
            cbSaslMechanisms.TabIndex = 22;
            cbSaslMechanisms.SelectedIndexChanged += new System.EventHandler(OnSaslMechanismSelectedIndexChanged);
            // 
            // lblSaslMechanisms
            // 
            lblSaslMechanisms.AutoSize = true;
            lblSaslMechanisms.Location = new System.Drawing.Point(9, 51);
            lblSaslMechanisms.Name = "lblSaslMechanisms";
            lblSaslMechanisms.Size = new System.Drawing.Size(88, 13);
            lblSaslMechanisms.TabIndex = 14;
            lblSaslMechanisms.Text = "Sasl Mechanism";
            // 
            // txtPassword
            // 
            txtPassword.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            txtPassword.Location = new System.Drawing.Point(107, 107);
            txtPassword.Name = "txtPassword";
            txtPassword.Size = new System.Drawing.Size(305, 21);
            txtPassword.TabIndex = 24;
            txtPassword.UseSystemPasswordChar = true;
            // 
            // lblPassword
            // 
            lblPassword.AutoSize = true;
            lblPassword.Location = new System.Drawing.Point(9, 110);
            lblPassword.Name = "lblPassword";
            lblPassword.Size = new System.Drawing.Size(57, 13);
            lblPassword.TabIndex = 11;
            lblPassword.Text = "Password";
            // 
            // txtUsername
            // 
            txtUsername.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            txtUsername.Location = new System.Drawing.Point(107, 81);
            txtUsername.Name = "txtUsername";
            txtUsername.Size = new System.Drawing.Size(305, 21);
            txtUsername.TabIndex = 23;
            // 
            // lblUsername
            // 
            lblUsername.AutoSize = true;
            lblUsername.Location = new System.Drawing.Point(9, 84);
            lblUsername.Name = "lblUsername";
            lblUsername.Size = new System.Drawing.Size(59, 13);
            lblUsername.TabIndex = 8;
            lblUsername.Text = "Username";
            // 
            // tcGeneral
            // 
            tcGeneral.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            tcGeneral.Controls.Add(pageConnection);
            tcGeneral.Controls.Add(pageSecurity);
            tcGeneral.Controls.Add(pageLogging);
            tcGeneral.Controls.Add(pageAdvanced);
            tcGeneral.Location = new System.Drawing.Point(12, 12);
            tcGeneral.Name = "tcGeneral";
            tcGeneral.SelectedIndex = 0;
            tcGeneral.Size = new System.Drawing.Size(455, 280);
            tcGeneral.TabIndex = 0;
            // 
            // pageSecurity
            // 
            pageSecurity.Controls.Add(btnSslCertificateLocationBrowse);
            pageSecurity.Controls.Add(grpSSLAuthentication);
            pageSecurity.Controls.Add(txtSSLCertificateLocation);
            pageSecurity.Controls.Add(grpSSLKeyStore);
            pageSecurity.Controls.Add(lblSSLCertificateLocation);
            pageSecurity.Controls.Add(cbCheckCertificateRevocation);
            pageSecurity.Location = new System.Drawing.Point(4, 22);
            pageSecurity.Name = "pageTrustedRootCa";
            pageSecurity.Padding = new System.Windows.Forms.Padding(3);
            pageSecurity.Size = new System.Drawing.Size(447, 254);
            pageSecurity.TabIndex = 1;
            pageSecurity.Text = "Security";
            pageSecurity.UseVisualStyleBackColor = true;
            // 
            // btnSslCertificateLocationBrowse
            // 
            btnSslCertificateLocationBrowse.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            btnSslCertificateLocationBrowse.Location = new System.Drawing.Point(406, 127);
            btnSslCertificateLocationBrowse.Name = "btnSslCertificateLocationBrowse";
            btnSslCertificateLocationBrowse.Size = new System.Drawing.Size(28, 20);
            btnSslCertificateLocationBrowse.TabIndex = 3;
            btnSslCertificateLocationBrowse.Text = "...";
            btnSslCertificateLocationBrowse.UseVisualStyleBackColor = true;
            btnSslCertificateLocationBrowse.Click += btnSslCertificateLocationBrowse_Click;
            // 
            // grpSSLAuthentication
            // 
            grpSSLAuthentication.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            grpSSLAuthentication.Controls.Add(btnSslKeyLocationBrowse);
            grpSSLAuthentication.Controls.Add(txtSslKeyLocation);
            grpSSLAuthentication.Controls.Add(lblSslKeyLocation);
            grpSSLAuthentication.Controls.Add(lblSslKeyPassword);
            grpSSLAuthentication.Controls.Add(txtSslKeyPassword);
            grpSSLAuthentication.Location = new System.Drawing.Point(6, 39);
            grpSSLAuthentication.Name = "grpSSLAuthentication";
            grpSSLAuthentication.Size = new System.Drawing.Size(435, 74);
            grpSSLAuthentication.TabIndex = 1;
            grpSSLAuthentication.TabStop = false;
            grpSSLAuthentication.Text = "SSL Authentication";
            // 
            // txtSslKeyLocation
            // 
            txtSslKeyLocation.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            txtSslKeyLocation.Location = new System.Drawing.Point(81, 18);
            txtSslKeyLocation.Name = "txtSslKeyLocation";
            txtSslKeyLocation.Size = new System.Drawing.Size(301, 21);
            txtSslKeyLocation.TabIndex = 1;
            // 
            // lblSslKeyLocation
            // 
            lblSslKeyLocation.AutoSize = true;
            lblSslKeyLocation.Location = new System.Drawing.Point(9, 21);
            lblSslKeyLocation.Name = "lblSslKeyLocation";
            lblSslKeyLocation.Size = new System.Drawing.Size(51, 13);
            lblSslKeyLocation.TabIndex = 4;
            lblSslKeyLocation.Text = "File:";
            // 
            // txtSSLCertificateLocation
            // 
            txtSSLCertificateLocation.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            txtSSLCertificateLocation.Location = new System.Drawing.Point(87, 128);
            txtSSLCertificateLocation.Name = "txtSSLCertificateLocation";
            txtSSLCertificateLocation.Size = new System.Drawing.Size(313, 21);
            txtSSLCertificateLocation.TabIndex = 2;
            // 
            // lblSSLCertificateLocation
            // 
            lblSSLCertificateLocation.AutoSize = true;
            lblSSLCertificateLocation.Location = new System.Drawing.Point(12, 131);
            lblSSLCertificateLocation.Name = "lblSSLCertificateLocation";
            lblSSLCertificateLocation.Size = new System.Drawing.Size(55, 13);
            lblSSLCertificateLocation.TabIndex = 23;
            lblSSLCertificateLocation.Text = "Certificate:";
            // 
            // btnSslKeyLocationBrowse
            // 
            btnSslKeyLocationBrowse.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
            btnSslKeyLocationBrowse.Location = new System.Drawing.Point(388, 17);
            btnSslKeyLocationBrowse.Name = "btnSslKeyLocationBrowse";
            btnSslKeyLocationBrowse.Size = new System.Drawing.Size(28, 20);
            btnSslKeyLocationBrowse.TabIndex = 2;
            btnSslKeyLocationBrowse.Text = "...";
            btnSslKeyLocationBrowse.UseVisualStyleBackColor = true;
            btnSslKeyLocationBrowse.Click += btnSslKeyLocationBrowse_Click;
            // 
            // chbErrorLoggingScope
            // 
            chbErrorLoggingScope.AutoSize = true;
            chbErrorLoggingScope.Location = new System.Drawing.Point(95, 138);
            chbErrorLoggingScope.Name = "chbErrorLoggingScope";
            chbErrorLoggingScope.Size = new System.Drawing.Size(49, 17);
            chbErrorLoggingScope.TabIndex = 5;
            chbErrorLoggingScope.Text = "Error";
            chbErrorLoggingScope.UseVisualStyleBackColor = true;
            // 
            // pageLogging
            // 
            pageLogging.Controls.Add(panel1);
            pageLogging.Controls.Add(chbQueueLoggingScope);
            pageLogging.Controls.Add(chbPluginLoggingScope);
            pageLogging.Controls.Add(chbAdminLoggingScope);
            pageLogging.Controls.Add(chbEventLoggingScope);
            pageLogging.Controls.Add(chbProtocolLoggingScope);
            pageLogging.Controls.Add(chbSecurityLoggingScope);
            pageLogging.Controls.Add(chbWarningLoggingScope);
            pageLogging.Controls.Add(chbDebugLoggingScope);
            pageLogging.Controls.Add(chbConsumerGroupLoggingScope);
            pageLogging.Controls.Add(chbErrorLoggingScope);
            pageLogging.Controls.Add(chbInterceptorLoggingScope);
            pageLogging.Controls.Add(chbTopicLoggingScope);
            pageLogging.Controls.Add(chbBrokerLoggingScope);
            pageLogging.Controls.Add(chbFetchLoggingScope);
            pageLogging.Controls.Add(chbFeatureLoggingScope);
            pageLogging.Controls.Add(chbMetadataLoggingScope);
            pageLogging.Controls.Add(chbAdvancedLoggingScope);
            pageLogging.Controls.Add(chbGeneralLoggingScope);
            pageLogging.Controls.Add(chbMsgLoggingScope);
            pageLogging.Controls.Add(btnLogFile);
            pageLogging.Controls.Add(txtLogFile);
            pageLogging.Controls.Add(label1);
            pageLogging.Controls.Add(lblLogFile);
            pageLogging.Location = new System.Drawing.Point(4, 22);
            pageLogging.Name = "pageLogging";
            pageLogging.Padding = new System.Windows.Forms.Padding(3);
            pageLogging.Size = new System.Drawing.Size(447, 254);
            pageLogging.TabIndex = 2;
            pageLogging.Text = "Logging";
            pageLogging.UseVisualStyleBackColor = true;
            // 
            // btnLogFile
            // 
            btnLogFile.Location = new System.Drawing.Point(413, 11);
            btnLogFile.Name = "btnLogFile";
            btnLogFile.Size = new System.Drawing.Size(28, 20);
            btnLogFile.TabIndex = 2;
            btnLogFile.Text = "...";
            btnLogFile.UseVisualStyleBackColor = true;
            btnLogFile.Click += btnLogFile_Click;
            // 
            // txtLogFile
            // 
            txtLogFile.Location = new System.Drawing.Point(88, 10);
            txtLogFile.Name = "txtLogFile";
            txtLogFile.Size = new System.Drawing.Size(319, 21);
            txtLogFile.TabIndex = 0;
            // 
            // lblLogFile
            // 
            lblLogFile.AutoSize = true;
            lblLogFile.Location = new System.Drawing.Point(6, 15);
            lblLogFile.Name = "lblLogFile";
            lblLogFile.Size = new System.Drawing.Size(45, 13);
            lblLogFile.TabIndex = 0;
            lblLogFile.Text = "Log File:";
            // 
            // panel1
            // 
            panel1.Controls.Add(rbAllLoggingScopes);
            panel1.Controls.Add(rbSelectedLoggingScopes);
            panel1.Location = new System.Drawing.Point(88, 41);
            panel1.Margin = new System.Windows.Forms.Padding(0);
            panel1.Name = "panel1";
            panel1.Size = new System.Drawing.Size(353, 26);
            panel1.TabIndex = 9;
            // 
            // rbAllLoggingScopes
            // 
            rbAllLoggingScopes.AutoSize = true;
            rbAllLoggingScopes.Checked = true;
            rbAllLoggingScopes.Location = new System.Drawing.Point(4, 4);
            rbAllLoggingScopes.Name = "rbAllLoggingScopes";
            rbAllLoggingScopes.Size = new System.Drawing.Size(77, 17);
            rbAllLoggingScopes.TabIndex = 1;
            rbAllLoggingScopes.TabStop = true;
            rbAllLoggingScopes.Text = "All Messages";
            rbAllLoggingScopes.UseVisualStyleBackColor = true;
            rbAllLoggingScopes.CheckedChanged += rbAllLoggingScopes_CheckedChanged;
            // 
            // rbSelectedLoggingScopes
            // 
            rbSelectedLoggingScopes.AutoSize = true;
            rbSelectedLoggingScopes.Location = new System.Drawing.Point(86, 4);
            rbSelectedLoggingScopes.Name = "rbSelectedLoggingScopes";
            rbSelectedLoggingScopes.Size = new System.Drawing.Size(143, 17);
            rbSelectedLoggingScopes.TabIndex = 2;
            rbSelectedLoggingScopes.Text = "Only Selected Messages:";
            rbSelectedLoggingScopes.UseVisualStyleBackColor = true;
            // 
            // chbAdvancedLoggingScope
            // 
            chbAdvancedLoggingScope.AutoSize = true;
            chbAdvancedLoggingScope.Location = new System.Drawing.Point(375, 84);
            chbAdvancedLoggingScope.Name = "chbAdvancedLoggingScope";
            chbAdvancedLoggingScope.Size = new System.Drawing.Size(43, 17);
            chbAdvancedLoggingScope.TabIndex = 18;
            chbAdvancedLoggingScope.Text = "Advanced";
            chbAdvancedLoggingScope.UseVisualStyleBackColor = true;
            // 
            // chbGeneralLoggingScope
            // 
            chbGeneralLoggingScope.AutoSize = true;
            chbGeneralLoggingScope.Location = new System.Drawing.Point(279, 84);
            chbGeneralLoggingScope.Name = "chbGeneralLoggingScope";
            chbGeneralLoggingScope.Size = new System.Drawing.Size(51, 17);
            chbGeneralLoggingScope.TabIndex = 13;
            chbGeneralLoggingScope.Text = "General";
            chbGeneralLoggingScope.UseVisualStyleBackColor = true;
            // 
            // chbEventLoggingScope
            // 
            chbEventLoggingScope.AutoSize = true;
            chbEventLoggingScope.Location = new System.Drawing.Point(95, 192);
            chbEventLoggingScope.Name = "chbEventLoggingScope";
            chbEventLoggingScope.Size = new System.Drawing.Size(62, 17);
            chbEventLoggingScope.TabIndex = 7;
            chbEventLoggingScope.Text = "Event";
            chbEventLoggingScope.UseVisualStyleBackColor = true;
            // 
            // chbProtocolLoggingScope
            // 
            chbProtocolLoggingScope.AutoSize = true;
            chbProtocolLoggingScope.Location = new System.Drawing.Point(279, 165);
            chbProtocolLoggingScope.Name = "chbProtocolLoggingScope";
            chbProtocolLoggingScope.Size = new System.Drawing.Size(72, 17);
            chbProtocolLoggingScope.TabIndex = 16;
            chbProtocolLoggingScope.Text = "Protocol";
            chbProtocolLoggingScope.UseVisualStyleBackColor = true;
            // 
            // chbSecurityLoggingScope
            // 
            chbSecurityLoggingScope.AutoSize = true;
            chbSecurityLoggingScope.Location = new System.Drawing.Point(187, 165);
            chbSecurityLoggingScope.Name = "chbSecurityLoggingScope";
            chbSecurityLoggingScope.Size = new System.Drawing.Size(47, 17);
            chbSecurityLoggingScope.TabIndex = 11;
            chbSecurityLoggingScope.Text = "Security";
            chbSecurityLoggingScope.UseVisualStyleBackColor = true;
            // 
            // chbWarningLoggingScope
            // 
            chbWarningLoggingScope.AutoSize = true;
            chbWarningLoggingScope.Location = new System.Drawing.Point(95, 165);
            chbWarningLoggingScope.Name = "chbWarningLoggingScope";
            chbWarningLoggingScope.Size = new System.Drawing.Size(72, 17);
            chbWarningLoggingScope.TabIndex = 6;
            chbWarningLoggingScope.Text = "Warning";
            chbWarningLoggingScope.UseVisualStyleBackColor = true;
            // 
            // chbDebugLoggingScope
            // 
            chbDebugLoggingScope.AutoSize = true;
            chbDebugLoggingScope.Location = new System.Drawing.Point(279, 138);
            chbDebugLoggingScope.Name = "chbDebugLoggingScope";
            chbDebugLoggingScope.Size = new System.Drawing.Size(54, 17);
            chbDebugLoggingScope.TabIndex = 15;
            chbDebugLoggingScope.Text = "Debug";
            chbDebugLoggingScope.UseVisualStyleBackColor = true;
            // 
            // chbConsumerGroupLoggingScope
            // 
            chbConsumerGroupLoggingScope.AutoSize = true;
            chbConsumerGroupLoggingScope.Location = new System.Drawing.Point(187, 138);
            chbConsumerGroupLoggingScope.Name = "chbConsumerGroupLoggingScope";
            chbConsumerGroupLoggingScope.Size = new System.Drawing.Size(65, 17);
            chbConsumerGroupLoggingScope.TabIndex = 10;
            chbConsumerGroupLoggingScope.Text = "ConsumerGroup";
            chbConsumerGroupLoggingScope.UseVisualStyleBackColor = true;
            // 
            // chbMsgLoggingScope
            // 
            chbMsgLoggingScope.AutoSize = true;
            chbMsgLoggingScope.Location = new System.Drawing.Point(95, 84);
            chbMsgLoggingScope.Name = "chbMsgLoggingScope";
            chbMsgLoggingScope.Size = new System.Drawing.Size(61, 17);
            chbMsgLoggingScope.TabIndex = 3;
            chbMsgLoggingScope.Text = "Msg";
            chbMsgLoggingScope.UseVisualStyleBackColor = true;
            // 
            // chbInterceptorLoggingScope
            // 
            chbInterceptorLoggingScope.AutoSize = true;
            chbInterceptorLoggingScope.Location = new System.Drawing.Point(279, 111);
            chbInterceptorLoggingScope.Name = "chbInterceptorLoggingScope";
            chbInterceptorLoggingScope.Size = new System.Drawing.Size(79, 17);
            chbInterceptorLoggingScope.TabIndex = 14;
            chbInterceptorLoggingScope.Text = "Interceptor";
            chbInterceptorLoggingScope.UseVisualStyleBackColor = true;
            // 
            // chbTopicLoggingScope
            // 
            chbTopicLoggingScope.AutoSize = true;
            chbTopicLoggingScope.Location = new System.Drawing.Point(186, 111);
            chbTopicLoggingScope.Name = "chbTopicLoggingScope";
            chbTopicLoggingScope.Size = new System.Drawing.Size(45, 17);
            chbTopicLoggingScope.TabIndex = 9;
            chbTopicLoggingScope.Text = "Topic";
            chbTopicLoggingScope.UseVisualStyleBackColor = true;
            // 
            // chbBrokerLoggingScope
            // 
            chbBrokerLoggingScope.AutoSize = true;
            chbBrokerLoggingScope.Location = new System.Drawing.Point(95, 111);
            chbBrokerLoggingScope.Name = "chbBrokerLoggingScope";
            chbBrokerLoggingScope.Size = new System.Drawing.Size(57, 17);
            chbBrokerLoggingScope.TabIndex = 4;
            chbBrokerLoggingScope.Text = "Broker";
            chbBrokerLoggingScope.UseVisualStyleBackColor = true;
            // 
            // chbFetchLoggingScope
            // 
            chbFetchLoggingScope.AutoSize = true;
            chbFetchLoggingScope.Location = new System.Drawing.Point(375, 165);
            chbFetchLoggingScope.Name = "chbFetchLoggingScope";
            chbFetchLoggingScope.Size = new System.Drawing.Size(47, 17);
            chbFetchLoggingScope.TabIndex = 21;
            chbFetchLoggingScope.Text = "Fetch";
            chbFetchLoggingScope.UseVisualStyleBackColor = true;
            // 
            // chbFeatureLoggingScope
            // 
            chbFeatureLoggingScope.AutoSize = true;
            chbFeatureLoggingScope.Location = new System.Drawing.Point(375, 138);
            chbFeatureLoggingScope.Name = "chbFeatureLoggingScope";
            chbFeatureLoggingScope.Size = new System.Drawing.Size(66, 17);
            chbFeatureLoggingScope.TabIndex = 20;
            chbFeatureLoggingScope.Text = "Feature";
            chbFeatureLoggingScope.UseVisualStyleBackColor = true;
            // 
            // chbMetadataLoggingScope
            // 
            chbMetadataLoggingScope.AutoSize = true;
            chbMetadataLoggingScope.Location = new System.Drawing.Point(375, 111);
            chbMetadataLoggingScope.Name = "chbMetadataLoggingScope";
            chbMetadataLoggingScope.Size = new System.Drawing.Size(50, 17);
            chbMetadataLoggingScope.TabIndex = 19;
            chbMetadataLoggingScope.Text = "Metadata";
            chbMetadataLoggingScope.UseVisualStyleBackColor = true;
            // 
            // chbQueueLoggingScope
            // 
            chbQueueLoggingScope.AutoSize = true;
            chbQueueLoggingScope.Location = new System.Drawing.Point(279, 192);
            chbQueueLoggingScope.Name = "chbQueueLoggingScope";
            chbQueueLoggingScope.Size = new System.Drawing.Size(54, 17);
            chbQueueLoggingScope.TabIndex = 17;
            chbQueueLoggingScope.Text = "Queue";
            chbQueueLoggingScope.UseVisualStyleBackColor = true;
            // 
            // chbAdminLoggingScope
            // 
            chbAdminLoggingScope.AutoSize = true;
            chbAdminLoggingScope.Location = new System.Drawing.Point(186, 192);
            chbAdminLoggingScope.Name = "chbAdminLoggingScope";
            chbAdminLoggingScope.Size = new System.Drawing.Size(64, 17);
            chbAdminLoggingScope.TabIndex = 12;
            chbAdminLoggingScope.Text = "Admin";
            chbAdminLoggingScope.UseVisualStyleBackColor = true;
            // 
            // chbPluginLoggingScope
            // 
            chbPluginLoggingScope.AutoSize = true;
            chbPluginLoggingScope.Location = new System.Drawing.Point(186, 84);
            chbPluginLoggingScope.Name = "chbPluginLoggingScope";
            chbPluginLoggingScope.Size = new System.Drawing.Size(56, 17);
            chbPluginLoggingScope.TabIndex = 8;
            chbPluginLoggingScope.Text = "Plugin";
            chbPluginLoggingScope.UseVisualStyleBackColor = true;
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new System.Drawing.Point(6, 47);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(79, 13);
            label1.TabIndex = 0;
            label1.Text = "Log Messages:";
            // 
            // ofdPem
            // 
            ofdPem.Filter = "PEM|*.pem|All|*.*";
            // 
            // KafkaConnectionManagerForm
            // 
            AcceptButton = btnOK;
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            CancelButton = btnCancel;
            ClientSize = new System.Drawing.Size(477, 338);
            Controls.Add(tcGeneral);
            Controls.Add(btnTestConnection);
            Controls.Add(btnOK);
            Controls.Add(btnCancel);
            Controls.Add(btnHelp);
            Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            MinimizeBox = false;
            Name = "KafkaConnectionManagerForm";
            Text = DisplayName;
            Load += new System.EventHandler(this.KafkaConnectionManagerForm_Load);
            grpSSLKeyStore.ResumeLayout(false);
            grpSSLKeyStore.PerformLayout();
            pageAdvanced.ResumeLayout(false);
            pageAdvanced.PerformLayout();
            grpBroker.ResumeLayout(false);
            grpBroker.PerformLayout();
            grpAdvanced.ResumeLayout(false);
            grpAdvanced.PerformLayout();
            pageConnection.ResumeLayout(false);
            pageConnection.PerformLayout();
            pnlTabAlignment.ResumeLayout(false);
            pnlTabAlignment.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)nudServerTimeout).EndInit();
            groupBox2.ResumeLayout(false);
            groupBox2.PerformLayout();
            tcGeneral.ResumeLayout(false);
            pageSecurity.ResumeLayout(false);
            pageSecurity.PerformLayout();
            grpSSLAuthentication.ResumeLayout(false);
            grpSSLAuthentication.PerformLayout();
            pageLogging.ResumeLayout(false);
            pageLogging.PerformLayout();
            panel1.ResumeLayout(false);
            panel1.PerformLayout();
            ResumeLayout(false);
        }
    }
}
