/*
 * A dialog that edits the settings of a Salesforce connection held in m_connection. On load,
 * LoadProps copies the connection's properties into the controls, and cbAuth_SelectedIndexChanged
 * then shows the one credential group that matches the selected authentication type. IsValid
 * checks the fields of that type and the server URL. StoreProps copies the controls back, writing
 * credentials only for the selected type. The folder browse button stores the current values,
 * opens a separate connection with them, and finally puts the earlier connection string back.
 */
using WelreRio.Sforce.Service;
using Microsoft.SqlServer.Dts.Runtime;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace WelreRio.SqlServer.SSIS
{
    [Microsoft.SqlServer.Dts.Design.HelpContextAttribute("http://www.welrerio.com/ssis/salesforce-connection")]
    sealed partial class SforceConnectionManagerForm : BaseConnectionForm<SforceConnection>
    {
        #region Controls
        GroupBox gbConnection;
        GroupBox gbLogin;
        TextBox tbLoginUser;
        TextBox tbLoginPassword;
        Label lblLoginUser;
        GroupBox gbOAuth;
        Label lblOAuthCertificateFilePath;
        TextBox tbOAuthCertificateFilePath;
        Button btnBrowseCertificateFilePath;
        Label lblOAuthClientId;
        TextBox tbOAuthClientId;
        Label lblOAuthCertificatePassword;
        TextBox tbOAuthCertificatePassword;
        Label lblOAuthUser;
        TextBox tbOAuthUser;
        GroupBox gbToken;
        /// <summary>
        /// Before it is used, the constructor gives it the service provider and GetRestConnection
        /// as its callback.
        /// </summary>
        TokenBox tbToken;
        GroupBox gbJWT;
        Label lblJWTClientId;
        TextBox tbJWTClientId;
        Label lblJWTClientSecret;
        TextBox tbJWTClientSecret;
        Button btnOK;
        Button btnCancel;
        Button btnHelp;
        Button btnBrowsePortalFolders;
        TabControl tcMain;
        TabPage tpAuth;
        Button btnNetworkCredentials;
        Label lblLoginPassword;
        NumericUpDown numConnectionTimeout;
        TabPage tpConnection;
        ComboBox cbServerUrl;
        Label lblServerUrl;
        ToolTip ttDir;
        TabPage tpProxy;
        TabPage tpExtended;
        GroupBox gbProxy;
        NumericUpDown numProxyPort;
        Label lblProxyPort;
        TextBox tbProxyHost;
        Label lblProxyHost;
        GroupBox gbProxyCredentials;
        TextBox tbProxyPassword;
        Label lblProxyPassword;
        TextBox tbProxyUser;
        Label lblProxyUser;
        NumericUpDown numRetry;
        Label lblRetry;
        Label lblRetryPause;
        Label lblRetryPauseRange;
        NumericUpDown numRetryPause;
        TextBox tbRetryError;
        Label lblRetryError;
        Label lblOrganizationId;
        TextBox tbOrganizationId;
        Label lblPortalId;
        TextBox tbPortalId;
        TextBox tbRuleAssignment;
        Label lblRuleAssignment;
        CheckBox cbRuleTruncateField;
        CheckBox cbRuleAllowDuplicates;
        CheckBox cbRuleCommitAll;
        Label lblAuth;
        /// <summary>
        /// The selected index is cast straight to and from SforceConnectionManager.AuthTypes, so
        /// the four item strings must stay in the same order as the enum values.
        /// </summary>
        ComboBox cbAuth;
        Label lblServerTimeout;
        #endregion             


        /// <summary>
        /// The three endpoint choices are built at run time from the service's default URL, not
        /// from constants.
        /// </summary>
        public SforceConnectionManagerForm(ConnectionManager connection, IServiceProvider serviceProvider)
            : base(Res.Connections.SforceIcon, Res.Connections.SforceBanner, BaseForm.OnLoadHandling.None, connection, serviceProvider)
        {
            InitializeComponent();

            btnBrowsePortalFolders.Image = new Bitmap(Res.FileTransferUI.Dir.ToBitmap(), 16, 16);
            ttDir.SetToolTip(btnBrowsePortalFolders, "Browse");

            // Populate default endpoints.
            // Can't use static methods because federation can change the actual instance urls.
            string ep1 = new SforceService().Url;
            // string.Replace returns the URL unchanged when it does not contain EndpointDefault,
            // so in that case the list would hold three equal entries.
            string ep2 = ep1.Replace(ConnectionString.EndpointDefault, ConnectionString.EndpointSandbox);
            string ep3 = ep1.Replace(ConnectionString.EndpointDefault, ConnectionString.EndpointTest);
            cbServerUrl.Items.AddRange(new object[] { ep1, ep2, ep3 });

            // Both assignments need m_serviceProvider and the controls created by
            // InitializeComponent, so they come after it.
            tbToken.ServiceProvider = m_serviceProvider;
            tbToken.GetRestConnection = GetRestConnection;
        }

        /// <summary>
        /// gbLogin, gbOAuth, gbToken and gbJWT are all placed at (18, 50) with size 344x138 and sit
        /// on top of each other, so the visibility switch in cbAuth_SelectedIndexChanged decides
        /// which one shows. The NumericUpDown maximums set here (timeout 3600, proxy port 65535,
        /// retry 9999, pause 3600) bound the values LoadProps can assign.
        /// </summary>
        void InitializeComponent()
        {
            gbConnection = new GroupBox();
            numConnectionTimeout = new NumericUpDown();
            lblServerTimeout = new Label();
            btnNetworkCredentials = new Button();
            gbLogin = new GroupBox();
            tbLoginPassword = new TextBox();
            lblLoginPassword = new Label();
            tbLoginUser = new TextBox();
            lblLoginUser = new Label();
            lblOAuthUser = new Label();
            gbOAuth = new GroupBox();
            tbOAuthCertificateFilePath = new TextBox();
            btnBrowseCertificateFilePath = new Button();
            lblOAuthCertificateFilePath = new Label();
            lblOAuthClientId = new Label();
            tbOAuthClientId = new TextBox();
            lblOAuthCertificatePassword = new Label();
            tbOAuthCertificatePassword = new TextBox();
            tbOAuthUser = new TextBox();
            gbToken = new GroupBox();
            tbToken = new TokenBox();
            gbJWT = new GroupBox();
            lblJWTClientId = new Label();
            tbJWTClientId = new TextBox();
            lblJWTClientSecret = new Label();
            tbJWTClientSecret = new TextBox();
            btnOK = new Button();
            btnCancel = new Button();
            btnHelp = new Button();
            btnBrowsePortalFolders = new Button();
            tcMain = new TabControl();
            tpAuth = new TabPage();
            tpConnection = new TabPage();
            tbRuleAssignment = new TextBox();
            lblRuleAssignment = new Label();
            cbRuleAllowDuplicates = new CheckBox();
            cbRuleTruncateField = new CheckBox();
            cbRuleCommitAll = new CheckBox();
            tbPortalId = new TextBox();
            lblPortalId = new Label();
            tbOrganizationId = new TextBox();
            lblOrganizationId = new Label();
            lblAuth = new Label();
            cbAuth = new ComboBox();
            lblServerUrl = new Label();
            tpProxy = new TabPage();
            gbProxy = new GroupBox();
            numProxyPort = new NumericUpDown();
            lblProxyPort = new Label();
            gbProxyCredentials = new GroupBox();
            tbProxyPassword = new TextBox();
            lblProxyPassword = new Label();
            tbProxyUser = new TextBox();
            lblProxyUser = new Label();
            tbProxyHost = new TextBox();
            lblProxyHost = new Label();
            cbServerUrl = new ComboBox();
            tpExtended = new TabPage();
            lblRetry = new Label();
            numRetry = new NumericUpDown();
            lblRetryPause = new Label();
            numRetryPause = new NumericUpDown();
            lblRetryPauseRange = new Label();
            lblRetryError = new Label();
            tbRetryError = new TextBox();
            ttDir = new ToolTip();
            gbConnection.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)numConnectionTimeout).BeginInit();
            gbLogin.SuspendLayout();
            gbOAuth.SuspendLayout();
            gbToken.SuspendLayout();
            gbJWT.SuspendLayout();
            tcMain.SuspendLayout();
            tpAuth.SuspendLayout();
            tpConnection.SuspendLayout();
            tpProxy.SuspendLayout();
            gbProxy.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)numProxyPort).BeginInit();
            gbProxyCredentials.SuspendLayout();
            tpExtended.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)numRetry).BeginInit();
            ((System.ComponentModel.ISupportInitialize)numRetryPause).BeginInit();
            SuspendLayout();
            // 
            // gbConnection
            // 
            gbConnection.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            gbConnection.Controls.Add(numConnectionTimeout);
            gbConnection.Controls.Add(lblServerTimeout);
            gbConnection.Controls.Add(btnNetworkCredentials);
            gbConnection.Controls.Add(gbLogin);
            gbConnection.Controls.Add(gbOAuth);
            gbConnection.Controls.Add(gbJWT);
            gbConnection.Controls.Add(lblAuth);
            gbConnection.Controls.Add(cbAuth);
            gbConnection.Controls.Add(gbToken);
            gbConnection.Location = new System.Drawing.Point(5, 15);
            gbConnection.Name = "gbConnection";
            gbConnection.Size = new System.Drawing.Size(380, 225);
            gbConnection.TabIndex = 1;
            gbConnection.TabStop = false;
            gbConnection.Text = "Connection";
            // 
            // numConnectionTimeout
            // 
            numConnectionTimeout.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            numConnectionTimeout.Location = new System.Drawing.Point(105, 194);
            numConnectionTimeout.Maximum = new decimal(new int[] { 3600, 0, 0, 0 });
            numConnectionTimeout.Name = "numConnectionTimeout";
            numConnectionTimeout.Size = new System.Drawing.Size(60, 21);
            numConnectionTimeout.TabIndex = 19;
            // 
            // lblServerTimeout
            // 
            lblServerTimeout.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            lblServerTimeout.AutoSize = true;
            lblServerTimeout.Location = new System.Drawing.Point(16, 197);
            lblServerTimeout.Name = "lblServerTimeout";
            lblServerTimeout.Size = new System.Drawing.Size(85, 13);
            lblServerTimeout.TabIndex = 18;
            lblServerTimeout.Text = "Connect timeout";
            // 
            // btnNetworkCredentials
            // 
            btnNetworkCredentials.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnNetworkCredentials.Location = new System.Drawing.Point(260, 194);
            btnNetworkCredentials.Name = "btnNetworkCredentials";
            btnNetworkCredentials.Size = new System.Drawing.Size(102, 23);
            btnNetworkCredentials.TabIndex = 20;
            btnNetworkCredentials.Text = "Proxy settings...";
            btnNetworkCredentials.UseVisualStyleBackColor = true;
            btnNetworkCredentials.Click += BtnProxySettings_Click;
            // 
            // gbLogin
            // 
            gbLogin.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            gbLogin.Controls.Add(tbLoginPassword);
            gbLogin.Controls.Add(lblLoginPassword);
            gbLogin.Controls.Add(tbLoginUser);
            gbLogin.Controls.Add(lblLoginUser);
            gbLogin.Location = new System.Drawing.Point(18, 50);
            gbLogin.Name = "gbLogin";
            gbLogin.Size = new System.Drawing.Size(344, 138);
            gbLogin.TabIndex = 2;
            gbLogin.TabStop = false;
            gbLogin.Text = "Username and Password";
            // 
            // tbLoginPassword
            // 
            tbLoginPassword.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            tbLoginPassword.Location = new System.Drawing.Point(13, 102);
            tbLoginPassword.Name = "tbLoginPassword";
            tbLoginPassword.Size = new System.Drawing.Size(310, 21);
            tbLoginPassword.TabIndex = 6;
            tbLoginPassword.UseSystemPasswordChar = true;
            // 
            // lblLoginPassword
            // 
            lblLoginPassword.AutoSize = true;
            lblLoginPassword.Location = new System.Drawing.Point(10, 83);
            lblLoginPassword.Name = "lblLoginPassword";
            lblLoginPassword.Size = new System.Drawing.Size(147, 13);
            lblLoginPassword.TabIndex = 5;
            lblLoginPassword.Text = "Password/Token";
            // 
            // tbLoginUser
            // 
            tbLoginUser.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            tbLoginUser.Location = new System.Drawing.Point(13, 44);
            tbLoginUser.Name = "tbLoginUser";
            tbLoginUser.Size = new System.Drawing.Size(310, 21);
            tbLoginUser.TabIndex = 4;
            // 
            // lblLoginUser
            // 
            lblLoginUser.AutoSize = true;
            lblLoginUser.Location = new System.Drawing.Point(10, 25);
            lblLoginUser.Name = "lblLoginUser";
            lblLoginUser.Size = new System.Drawing.Size(97, 13);
            lblLoginUser.TabIndex = 3;
            lblLoginUser.Text = "Username/Email";
            // 
            // lblOAuthUser
            // 
            lblOAuthUser.AutoSize = true;
            lblOAuthUser.Location = new System.Drawing.Point(10, 21);
            lblOAuthUser.Name = "lblOAuthUser";
            lblOAuthUser.Size = new System.Drawing.Size(97, 13);
            lblOAuthUser.Text = "User name";
            lblOAuthUser.TabIndex = 5;
            // 
            // gbOAuth
            // 
            gbOAuth.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            gbOAuth.Controls.Add(lblOAuthCertificateFilePath);
            gbOAuth.Controls.Add(tbOAuthCertificateFilePath);
            gbOAuth.Controls.Add(btnBrowseCertificateFilePath);
            gbOAuth.Controls.Add(lblOAuthCertificatePassword);
            gbOAuth.Controls.Add(tbOAuthCertificatePassword);
            gbOAuth.Controls.Add(lblOAuthClientId);
            gbOAuth.Controls.Add(tbOAuthClientId);
            gbOAuth.Controls.Add(lblOAuthUser);
            gbOAuth.Controls.Add(tbOAuthUser);
            gbOAuth.Location = new System.Drawing.Point(18, 50);
            gbOAuth.Name = "gbOAuth";
            gbOAuth.Size = new System.Drawing.Size(344, 138);
            gbOAuth.TabStop = false;
            gbOAuth.Text = "Security certificate information";
            // 
            // tbOAuthCertificateFilePath
            // 
            tbOAuthCertificateFilePath.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            tbOAuthCertificateFilePath.Location = new System.Drawing.Point(74, 47);
            tbOAuthCertificateFilePath.Name = "tbOAuthCertificateFilePath";
            tbOAuthCertificateFilePath.Size = new System.Drawing.Size(192, 21);
            tbOAuthCertificateFilePath.TabIndex = 6;
            // 
            // btnBrowseCertificateFilePath
            // 
            btnBrowseCertificateFilePath.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnBrowseCertificateFilePath.Location = new System.Drawing.Point(270, 46);
            btnBrowseCertificateFilePath.Name = "btnBrowseCertificateFilePath";
            btnBrowseCertificateFilePath.Size = new System.Drawing.Size(39, 19);
            btnBrowseCertificateFilePath.TabIndex = 6;
            btnBrowseCertificateFilePath.Text = "...";
            btnBrowseCertificateFilePath.UseVisualStyleBackColor = true;
            btnBrowseCertificateFilePath.Click += BtnBrowseCertificateFilePath_Click;
            // 
            // lblOAuthCertificateFilePath
            // 
            lblOAuthCertificateFilePath.AutoSize = true;
            lblOAuthCertificateFilePath.Location = new System.Drawing.Point(10, 50);
            lblOAuthCertificateFilePath.Name = "lblOAuthCertificateFilePath";
            lblOAuthCertificateFilePath.Size = new System.Drawing.Size(97, 13);
            lblOAuthCertificateFilePath.Text = "Load path";
            lblOAuthCertificateFilePath.TabIndex = 7;
            // 
            // lblOAuthCertificatePassword
            // 
            lblOAuthCertificatePassword.AutoSize = true;
            lblOAuthCertificatePassword.Location = new System.Drawing.Point(10, 78);
            lblOAuthCertificatePassword.Name = "lblOAuthCertificatePassword";
            lblOAuthCertificatePassword.Size = new System.Drawing.Size(97, 13);
            lblOAuthCertificatePassword.Text = "Password";
            lblOAuthCertificatePassword.TabIndex = 10;
            // 
            // tbOAuthCertificatePassword
            // 
            tbOAuthCertificatePassword.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            tbOAuthCertificatePassword.Location = new System.Drawing.Point(74, 75);
            tbOAuthCertificatePassword.Name = "tbOAuthCertificatePassword";
            tbOAuthCertificatePassword.Size = new System.Drawing.Size(235, 21);
            tbOAuthCertificatePassword.TabIndex = 8;
            tbOAuthCertificatePassword.UseSystemPasswordChar = true;
            // 
            // lblOAuthClientId
            // 
            lblOAuthClientId.AutoSize = true;
            lblOAuthClientId.Location = new System.Drawing.Point(10, 106);
            lblOAuthClientId.Name = "lblOAuthClientId";
            lblOAuthClientId.Size = new System.Drawing.Size(97, 13);
            lblOAuthClientId.Text = "Client ID";
            lblOAuthClientId.TabIndex = 11;
            // 
            // tbOAuthClientId
            // 
            tbOAuthClientId.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            tbOAuthClientId.Location = new System.Drawing.Point(74, 103);
            tbOAuthClientId.Name = "tbOAuthClientId";
            tbOAuthClientId.Size = new System.Drawing.Size(235, 21);
            lblOAuthClientId.TabIndex = 12;
            // 
            // tbOAuthUser
            // 
            tbOAuthUser.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            tbOAuthUser.Location = new System.Drawing.Point(74, 19);
            tbOAuthUser.Name = "tbOAuthUser";
            tbOAuthUser.Size = new System.Drawing.Size(235, 21);
            tbOAuthUser.TabIndex = 4;
            // 
            // gbToken
            // 
            gbToken.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            gbToken.Controls.Add(tbToken);
            gbToken.Location = new System.Drawing.Point(18, 50);
            gbToken.Name = "gbToken";
            gbToken.Size = new System.Drawing.Size(344, 138);
            gbToken.TabIndex = 14;
            gbToken.TabStop = false;
            gbToken.Text = "Access tokens";
            gbToken.Visible = false;
            // 
            // tbToken
            // 
            tbToken.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            tbToken.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            tbToken.Location = new System.Drawing.Point(12, 25);
            tbToken.Name = "tbToken";
            tbToken.Size = new System.Drawing.Size(380, 100);
            tbToken.TabIndex = 15;
            // 
            // gbJWT
            // 
            gbJWT.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            gbJWT.Controls.Add(tbJWTClientSecret);
            gbJWT.Controls.Add(lblJWTClientSecret);
            gbJWT.Controls.Add(tbJWTClientId);
            gbJWT.Controls.Add(lblJWTClientId);
            gbJWT.Location = new System.Drawing.Point(18, 50);
            gbJWT.Name = "gbJWT";
            gbJWT.Size = new System.Drawing.Size(344, 138);
            gbJWT.TabIndex = 2;
            gbJWT.TabStop = false;
            gbJWT.Text = "Security certificate information";
            // 
            // tbJWTClientId
            // 
            tbJWTClientId.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            tbJWTClientId.Location = new System.Drawing.Point(13, 44);
            tbJWTClientId.Name = "tbJWTClientId";
            tbJWTClientId.Size = new System.Drawing.Size(310, 21);
            tbJWTClientId.TabIndex = 4;
            // 
            // lblJWTClientId
            // 
            lblJWTClientId.AutoSize = true;
            lblJWTClientId.Location = new System.Drawing.Point(10, 25);
            lblJWTClientId.Name = "lblJWTClientId";
            lblJWTClientId.Size = new System.Drawing.Size(147, 13);
            lblJWTClientId.TabIndex = 5;
            lblJWTClientId.Text = "Please specify the connected app client id obtained during setup:";
            // 
            // tbJWTClientSecret
            // 
            tbJWTClientSecret.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            tbJWTClientSecret.Location = new System.Drawing.Point(13, 102);
            tbJWTClientSecret.Name = "tbJWTClientSecret";
            tbJWTClientSecret.Size = new System.Drawing.Size(310, 21);
            tbJWTClientSecret.TabIndex = 6;
            tbJWTClientSecret.UseSystemPasswordChar = true;
            // 
            // lblJWTClientSecret
            // 
            lblJWTClientSecret.AutoSize = true;
            lblJWTClientSecret.Location = new System.Drawing.Point(10, 83);
            lblJWTClientSecret.Name = "lblJWTClientSecret";
            lblJWTClientSecret.Size = new System.Drawing.Size(97, 13);
            lblJWTClientSecret.TabIndex = 3;
            lblJWTClientSecret.Text = "Please specify the connected app client secret obtained during setup:";
            // 
            // btnOK
            // 
            btnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnOK.DialogResult = DialogResult.OK;
            btnOK.Location = new System.Drawing.Point(169, 287);
            btnOK.Name = "btnOK";
            btnOK.Size = new System.Drawing.Size(75, 23);
            btnOK.TabIndex = 36;
            btnOK.Text = "OK";
            btnOK.UseVisualStyleBackColor = true;
            btnOK.Click += btnOK_Click;
            // 
            // btnCancel
            // 
            btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.Location = new System.Drawing.Point(250, 287);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new System.Drawing.Size(75, 23);
            btnCancel.TabIndex = 37;
            btnCancel.Text = "Cancel";
            btnCancel.UseVisualStyleBackColor = true;
            btnCancel.Click += btnCancel_Click;
            // 
            // btnHelp
            // 
            btnHelp.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnHelp.Location = new System.Drawing.Point(335, 287);
            btnHelp.Name = "btnHelp";
            btnHelp.Size = new System.Drawing.Size(75, 23);
            btnHelp.TabIndex = 35;
            btnHelp.Text = "Help";
            btnHelp.UseVisualStyleBackColor = true;
            btnHelp.Click += btnHelp_Click;
            // 
            // btnBrowsePortalFolders
            // 
            btnBrowsePortalFolders.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            btnBrowsePortalFolders.Location = new System.Drawing.Point(10, 287);
            btnBrowsePortalFolders.Name = "btnBrowsePortalFolders";
            btnBrowsePortalFolders.Size = new System.Drawing.Size(26, 23);
            btnBrowsePortalFolders.TabIndex = 38;
            btnBrowsePortalFolders.UseVisualStyleBackColor = true;
            btnBrowsePortalFolders.Click += BtnBrowsePortalFolders_Click;
            // 
            // tcMain
            // 
            tcMain.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            tcMain.Controls.Add(tpAuth);
            tcMain.Controls.Add(tpConnection);
            tcMain.Controls.Add(tpProxy);
            tcMain.Controls.Add(tpExtended);
            tcMain.Location = new System.Drawing.Point(10, 10);
            tcMain.Name = "tcMain";
            tcMain.SelectedIndex = 0;
            tcMain.Size = new System.Drawing.Size(400, 270);
            tcMain.TabIndex = 0;
            // 
            // tpAuth
            // 
            tpAuth.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            tpAuth.Controls.Add(gbConnection);
            tpAuth.Location = new System.Drawing.Point(4, 22);
            tpAuth.Name = "tpAuth";
            tpAuth.Padding = new Padding(3);
            tpAuth.Size = new System.Drawing.Size(370, 204);
            tpAuth.TabIndex = 0;
            tpAuth.Text = "Authentication";
            tpAuth.UseVisualStyleBackColor = true;
            // 
            // tpConnection
            // 
            tpConnection.Controls.Add(tbRuleAssignment);
            tpConnection.Controls.Add(lblRuleAssignment);
            tpConnection.Controls.Add(cbRuleCommitAll);
            tpConnection.Controls.Add(cbRuleTruncateField);
            tpConnection.Controls.Add(cbRuleAllowDuplicates);
            tpConnection.Controls.Add(tbOrganizationId);
            tpConnection.Controls.Add(tbPortalId);
            tpConnection.Controls.Add(lblPortalId);
            tpConnection.Controls.Add(lblOrganizationId);
            tpConnection.Controls.Add(cbServerUrl);
            tpConnection.Controls.Add(lblServerUrl);
            tpConnection.Location = new System.Drawing.Point(4, 22);
            tpConnection.Name = "tpConnection";
            tpConnection.Padding = new Padding(3);
            tpConnection.Size = new System.Drawing.Size(323, 204);
            tpConnection.TabIndex = 1;
            tpConnection.Text = "Server settings";
            tpConnection.UseVisualStyleBackColor = true;
            // 
            // tbRuleAssignment
            // 
            tbRuleAssignment.Location = new System.Drawing.Point(106, 142);
            tbRuleAssignment.Name = "tbRuleAssignment";
            tbRuleAssignment.Size = new System.Drawing.Size(136, 21);
            tbRuleAssignment.TabIndex = 31;
            // 
            // lblRuleAssignment
            // 
            lblRuleAssignment.AutoSize = true;
            lblRuleAssignment.Location = new System.Drawing.Point(6, 145);
            lblRuleAssignment.Name = "lblRuleAssignment";
            lblRuleAssignment.Size = new System.Drawing.Size(87, 13);
            lblRuleAssignment.TabIndex = 30;
            lblRuleAssignment.Text = "Assignment rule";
            // 
            // cbRuleAllowDuplicates
            // 
            cbRuleAllowDuplicates.AutoSize = true;
            cbRuleAllowDuplicates.Location = new System.Drawing.Point(10, 73);
            cbRuleAllowDuplicates.Name = "cbRuleAllowDuplicates";
            cbRuleAllowDuplicates.Size = new System.Drawing.Size(128, 17);
            cbRuleAllowDuplicates.TabIndex = 27;
            cbRuleAllowDuplicates.Text = "Allow duplicate save";
            cbRuleAllowDuplicates.UseVisualStyleBackColor = true;
            // 
            // cbRuleTruncateField
            // 
            cbRuleTruncateField.AutoSize = true;
            cbRuleTruncateField.Location = new System.Drawing.Point(10, 96);
            cbRuleTruncateField.Name = "cbRuleTruncateField";
            cbRuleTruncateField.Size = new System.Drawing.Size(126, 17);
            cbRuleTruncateField.TabIndex = 28;
            cbRuleTruncateField.Text = "Allow field truncation";
            cbRuleTruncateField.UseVisualStyleBackColor = true;
            // 
            // cbRuleCommitAll
            // 
            cbRuleCommitAll.AutoSize = true;
            cbRuleCommitAll.Location = new System.Drawing.Point(10, 119);
            cbRuleCommitAll.Name = "cbRuleCommitAll";
            cbRuleCommitAll.Size = new System.Drawing.Size(114, 17);
            cbRuleCommitAll.TabIndex = 29;
            cbRuleCommitAll.Text = "Commit all or none";
            cbRuleCommitAll.UseVisualStyleBackColor = true;
            // 
            // tbPortalId
            // 
            tbPortalId.Location = new System.Drawing.Point(235, 46);
            tbPortalId.Name = "tbPortalId";
            tbPortalId.Size = new System.Drawing.Size(85, 21);
            tbPortalId.TabIndex = 26;
            // 
            // lblPortalId
            // 
            lblPortalId.AutoSize = true;
            lblPortalId.Location = new System.Drawing.Point(182, 49);
            lblPortalId.Name = "lblPortalId";
            lblPortalId.Size = new System.Drawing.Size(53, 13);
            lblPortalId.TabIndex = 25;
            lblPortalId.Text = "Portal Id.";
            // 
            // tbOrganizationId
            // 
            tbOrganizationId.Location = new System.Drawing.Point(99, 46);
            tbOrganizationId.Name = "tbOrganizationId";
            tbOrganizationId.Size = new System.Drawing.Size(85, 21);
            tbOrganizationId.TabIndex = 24;
            // 
            // lblOrganizationId
            // 
            lblOrganizationId.AutoSize = true;
            lblOrganizationId.Location = new System.Drawing.Point(6, 49);
            lblOrganizationId.Name = "lblOrganizationId";
            lblOrganizationId.Size = new System.Drawing.Size(86, 13);
            lblOrganizationId.TabIndex = 23;
            lblOrganizationId.Text = "Org. Id.";
            // 
            // lblAuth
            // 
            lblAuth.AutoSize = true;
            lblAuth.Location = new System.Drawing.Point(25, 25);
            lblAuth.Name = "lblAuth";
            lblAuth.Size = new System.Drawing.Size(147, 13);
            lblAuth.TabIndex = 0;
            lblAuth.Text = "Authentication type";
            // 
            // cbAuth
            // 
            cbAuth.DropDownStyle = ComboBoxStyle.DropDownList;
            cbAuth.FormattingEnabled = true;
            cbAuth.Items.AddRange(new object[] { "Username and password", "OAuth2 (Security certificate)", "OAuth2 (Access token)", "JWT bearer flow" });
            cbAuth.Location = new System.Drawing.Point(114, 22);
            cbAuth.Name = "cbAuth";
            cbAuth.Size = new System.Drawing.Size(121, 21);
            cbAuth.TabIndex = 0;
            cbAuth.SelectedIndexChanged += new EventHandler(cbAuth_SelectedIndexChanged);
            // 
            // lblServerUrl
            // 
            lblServerUrl.AutoSize = true;
            lblServerUrl.Location = new System.Drawing.Point(6, 17);
            lblServerUrl.Name = "lblServerUrl";
            lblServerUrl.Size = new System.Drawing.Size(114, 13);
            lblServerUrl.TabIndex = 21;
            lblServerUrl.Text = "Salesforce environment";
            // 
            // tpProxy
            // 
            tpProxy.Controls.Add(gbProxy);
            tpProxy.Location = new System.Drawing.Point(4, 22);
            tpProxy.Name = "tpProxy";
            tpProxy.Size = new System.Drawing.Size(323, 204);
            tpProxy.TabIndex = 2;
            tpProxy.Text = "Proxy";
            tpProxy.UseVisualStyleBackColor = true;
            // 
            // gbProxy
            // 
            gbProxy.Controls.Add(numProxyPort);
            gbProxy.Controls.Add(lblProxyPort);
            gbProxy.Controls.Add(tbProxyHost);
            gbProxy.Controls.Add(lblProxyHost);
            gbProxy.Controls.Add(gbProxyCredentials);
            gbProxy.Location = new System.Drawing.Point(5, 15);
            gbProxy.Name = "gbProxy";
            gbProxy.Size = new System.Drawing.Size(309, 168);
            gbProxy.TabIndex = 27;
            gbProxy.TabStop = false;
            gbProxy.Text = "Proxy for https connections";
            // 
            // numProxyPort
            // 
            numProxyPort.Location = new System.Drawing.Point(243, 36);
            numProxyPort.Maximum = new decimal(new int[] { 65535, 0, 0, 0 });
            numProxyPort.Name = "numProxyPort";
            numProxyPort.Size = new System.Drawing.Size(48, 21);
            numProxyPort.TabIndex = 29;
            // 
            // lblProxyPort
            // 
            lblProxyPort.AutoSize = true;
            lblProxyPort.Location = new System.Drawing.Point(240, 20);
            lblProxyPort.Name = "lblProxyPort";
            lblProxyPort.Size = new System.Drawing.Size(31, 13);
            lblProxyPort.TabIndex = 28;
            lblProxyPort.Text = "Port";
            // 
            // gbProxyCredentials
            // 
            gbProxyCredentials.Controls.Add(tbProxyPassword);
            gbProxyCredentials.Controls.Add(lblProxyPassword);
            gbProxyCredentials.Controls.Add(tbProxyUser);
            gbProxyCredentials.Controls.Add(lblProxyUser);
            gbProxyCredentials.Location = new System.Drawing.Point(18, 63);
            gbProxyCredentials.Name = "gbProxyCredentials";
            gbProxyCredentials.Size = new System.Drawing.Size(273, 90);
            gbProxyCredentials.TabIndex = 30;
            gbProxyCredentials.TabStop = false;
            gbProxyCredentials.Text = "Credentials";
            // 
            // tbProxyPassword
            // 
            tbProxyPassword.Location = new System.Drawing.Point(83, 52);
            tbProxyPassword.Name = "tbProxyPassword";
            tbProxyPassword.Size = new System.Drawing.Size(170, 21);
            tbProxyPassword.TabIndex = 34;
            tbProxyPassword.UseSystemPasswordChar = true;
            // 
            // lblProxyPassword
            // 
            lblProxyPassword.AutoSize = true;
            lblProxyPassword.Location = new System.Drawing.Point(10, 55);
            lblProxyPassword.Name = "lblProxyPassword";
            lblProxyPassword.Size = new System.Drawing.Size(57, 13);
            lblProxyPassword.TabIndex = 33;
            lblProxyPassword.Text = "Password";
            // 
            // tbProxyUser
            // 
            tbProxyUser.Location = new System.Drawing.Point(83, 22);
            tbProxyUser.Name = "tbProxyUser";
            tbProxyUser.Size = new System.Drawing.Size(170, 21);
            tbProxyUser.TabIndex = 32;
            // 
            // lblProxyUser
            // 
            lblProxyUser.AutoSize = true;
            lblProxyUser.Location = new System.Drawing.Point(10, 25);
            lblProxyUser.Name = "lblProxyUser";
            lblProxyUser.Size = new System.Drawing.Size(62, 13);
            lblProxyUser.TabIndex = 31;
            lblProxyUser.Text = "User name";
            // 
            // tbProxyHost
            // 
            tbProxyHost.Location = new System.Drawing.Point(18, 36);
            tbProxyHost.Name = "tbProxyHost";
            tbProxyHost.Size = new System.Drawing.Size(219, 21);
            tbProxyHost.TabIndex = 27;
            // 
            // lblProxyHost
            // 
            lblProxyHost.AutoSize = true;
            lblProxyHost.Location = new System.Drawing.Point(15, 20);
            lblProxyHost.Name = "lblProxyHost";
            lblProxyHost.Size = new System.Drawing.Size(33, 13);
            lblProxyHost.TabIndex = 26;
            lblProxyHost.Text = "Host Address";
            // 
            // cbServerUrl
            // 
            cbServerUrl.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            cbServerUrl.DropDownWidth = 300;
            cbServerUrl.Location = new System.Drawing.Point(126, 14);
            cbServerUrl.Name = "cbServerUrl";
            cbServerUrl.Size = new System.Drawing.Size(189, 21);
            cbServerUrl.TabIndex = 22;
            cbServerUrl.TextUpdate += cbServerUrl_TextUpdate;
            // 
            // tpExtended
            // 
            tpExtended.Controls.Add(lblRetry);
            tpExtended.Controls.Add(numRetry);
            tpExtended.Controls.Add(lblRetryPause);
            tpExtended.Controls.Add(numRetryPause);
            tpExtended.Controls.Add(lblRetryPauseRange);
            tpExtended.Controls.Add(lblRetryError);
            tpExtended.Controls.Add(tbRetryError);
            tpExtended.Location = new System.Drawing.Point(4, 22);
            tpExtended.Name = "tpExtended";
            tpExtended.Size = new System.Drawing.Size(323, 204);
            tpExtended.TabIndex = 3;
            tpExtended.Text = "Extended";
            tpExtended.UseVisualStyleBackColor = true;
            // 
            // lblRetry
            // 
            lblRetry.AutoSize = true;
            lblRetry.Location = new System.Drawing.Point(6, 48);
            lblRetry.Name = "lblRetry";
            lblRetry.Size = new System.Drawing.Size(65, 13);
            lblRetry.TabIndex = 3;
            lblRetry.Text = "Retry tries:";
            // 
            // numRetry
            // 
            numRetry.Location = new System.Drawing.Point(77, 46);
            numRetry.Maximum = new decimal(new int[] { 9999, 0, 0, 0 });
            numRetry.Name = "numRetry";
            numRetry.Size = new System.Drawing.Size(55, 21);
            numRetry.TabIndex = 4;
            // 
            // lblRetryPause
            // 
            lblRetryPause.AutoSize = true;
            lblRetryPause.Location = new System.Drawing.Point(158, 48);
            lblRetryPause.Name = "lblRetryPause";
            lblRetryPause.Size = new System.Drawing.Size(40, 13);
            lblRetryPause.TabIndex = 5;
            lblRetryPause.Text = "delay:";
            // 
            // numRetryPause
            // 
            numRetryPause.Location = new System.Drawing.Point(203, 46);
            numRetryPause.Maximum = new decimal(new int[] { 3600, 0, 0, 0 });
            numRetryPause.Name = "numRetryPause";
            numRetryPause.Size = new System.Drawing.Size(55, 21);
            numRetryPause.TabIndex = 6;
            // 
            // lblRetryPauseRange
            // 
            lblRetryPauseRange.AutoSize = true;
            lblRetryPauseRange.Location = new System.Drawing.Point(263, 49);
            lblRetryPauseRange.Name = "lblRetryPauseRange";
            lblRetryPauseRange.Size = new System.Drawing.Size(46, 13);
            lblRetryPauseRange.TabIndex = 7;
            lblRetryPauseRange.Text = " seconds.";
            // 
            // lblRetryError
            // 
            lblRetryError.AutoSize = true;
            lblRetryError.Location = new System.Drawing.Point(6, 17);
            lblRetryError.Name = "lblRetryError";
            lblRetryError.Size = new System.Drawing.Size(113, 13);
            lblRetryError.TabIndex = 1;
            lblRetryError.Text = "Retry on these errors:";
            // 
            // tbRetryError
            // 
            tbRetryError.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            tbRetryError.Location = new System.Drawing.Point(128, 14);
            tbRetryError.Name = "tbRetryError";
            tbRetryError.Size = new System.Drawing.Size(184, 21);
            tbRetryError.TabIndex = 2;
            // 
            // AcceptButton
            // 
            AcceptButton = btnOK;

            // 
            // CancelButton
            // 
            CancelButton = btnCancel;

            // 
            // SforceConnectionForm
            // 
            AutoScaleDimensions = new SizeF(96F, 96F);
            AutoScaleMode = AutoScaleMode.Dpi;
            ClientSize = new System.Drawing.Size(420, 320);
            Controls.Add(tcMain);
            Controls.Add(btnHelp);
            Controls.Add(btnCancel);
            Controls.Add(btnOK);
            Controls.Add(btnBrowsePortalFolders);
            Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "SforceConnectionForm";
            Text = DisplayName;
            Load += SforceConnectionForm_Load;
            gbConnection.ResumeLayout(false);
            gbConnection.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)numConnectionTimeout).EndInit();
            gbLogin.ResumeLayout(false);
            gbLogin.PerformLayout();
            gbOAuth.ResumeLayout(false);
            gbOAuth.PerformLayout();
            gbToken.ResumeLayout(false);
            gbToken.PerformLayout();
            gbJWT.ResumeLayout(false);
            gbJWT.PerformLayout();
            tcMain.ResumeLayout(false);
            tpAuth.ResumeLayout(false);
            tpConnection.ResumeLayout(false);
            tpConnection.PerformLayout();
            tpProxy.ResumeLayout(false);
            gbProxy.ResumeLayout(false);
            gbProxy.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)numProxyPort).EndInit();
            gbProxyCredentials.ResumeLayout(false);
            gbProxyCredentials.PerformLayout();
            tpExtended.ResumeLayout(false);
            tpExtended.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)numRetry).EndInit();
            ((System.ComponentModel.ISupportInitialize)numRetryPause).EndInit();
            ResumeLayout(false);
            base.AutoScaleDimensions = new System.Drawing.SizeF(6, 13);
            base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.PerformAutoScale();
        }

        /// <summary>
        /// If LoadProps returns early, no SelectedIndexChanged event fires. The explicit call
        /// therefore makes the visible group follow the current index in every case.
        /// </summary>
        private void SforceConnectionForm_Load(object sender, EventArgs e)
        {
            LoadProps();
            cbAuth_SelectedIndexChanged(null, null);
        }

        /// <summary>
        /// Within each auth type the first empty field wins, and the message and focus go to that
        /// control. A failing server URL overrides any result from the auth check.
        /// </summary>
        protected override bool IsValid()
        {
            bool vld = false;
            string ermsg = string.Empty;
            Control ctrl = null;

            // Validate.
            switch (cbAuth.SelectedIndex)
            {
                case 0:
                    if (string.IsNullOrEmpty(tbLoginUser.Text))
                    {
                        ctrl = tbLoginUser;
                        ermsg = Res.Connections.InvalidServerUser;
                    }
                    else if (string.IsNullOrEmpty(tbLoginPassword.Text))
                    {
                        ctrl = tbLoginPassword;
                        ermsg = Res.Connections.InvalidServerPwd;
                    }
                    else
                    {
                        vld = true;
                    }
                    break;
                // The certificate password is not checked, so an empty one passes.
                case 1:
                    if (string.IsNullOrEmpty(tbOAuthCertificateFilePath.Text))
                    {
                        ctrl = tbOAuthCertificateFilePath;
                        ermsg = Res.Connections.InvalidCertificateFilePath;
                    }
                    else if (string.IsNullOrEmpty(tbOAuthClientId.Text))
                    {
                        ctrl = tbOAuthClientId;
                        ermsg = Res.Connections.InvalidClientId;
                    }
                    else if (string.IsNullOrEmpty(tbOAuthUser.Text))
                    {
                        ctrl = tbOAuthUser;
                        ermsg = Res.Connections.InvalidServerUser;
                    }
                    else
                    {
                        vld = true;
                    }
                    break;
                // The token box is checked as a whole, and both its file or id and its password
                // must be set.
                case 2:
                    // Validate token.
                    if (string.IsNullOrEmpty(tbToken.FileOrId))
                    {
                        ctrl = tbToken;
                        ermsg = Res.Connections.InvalidTokenFileId;
                    }
                    else if (string.IsNullOrEmpty(tbToken.Password))
                    {
                        ctrl = tbToken;
                        ermsg = Res.Connections.InvalidTokenPwd;
                    }
                    else
                    {
                        vld = true;
                    }
                    break;
                case 3:
                    if (string.IsNullOrEmpty(tbJWTClientId.Text))
                    {
                        ctrl = tbJWTClientId;
                        ermsg = Res.Connections.InvalidClientId;
                    }
                    else if (string.IsNullOrEmpty(tbJWTClientSecret.Text))
                    {
                        ctrl = tbJWTClientSecret;
                        ermsg = Res.Connections.InvalidClientSecret;
                    }
                    else
                    {
                        vld = true;
                    }
                    break;
            }

            // Server url.
            if (!string.IsNullOrEmpty(cbServerUrl.Text) && !SforceConnection.Consts.UrlRegex.IsMatch(cbServerUrl.Text))
            {
                ctrl = cbServerUrl;
                ermsg = Res.Connections.InvalidServerHost;
                vld = false;
            }

            if (!vld)
            {
                UtilsUI.ShowException(ermsg);
                ctrl.Focus();
            }

            return vld;
        }

        /// <summary>
        /// The form's unsaved values must reach the connection before a separate connection can be
        /// opened with them. For this reason StoreProps runs first and the earlier connection
        /// string is restored in finally.
        /// </summary>
        void BtnBrowsePortalFolders_Click(object sender, EventArgs e)
        {
            string connectionString = m_connection.ConnectionString;
            SforceConnection independentConnection = null;

            try
            {
                // Store current props.
                StoreProps();

                independentConnection = (SforceConnection)UtilsUI.AcquireIndependentConnection(ConnectionManager);
                independentConnection.ConnectionString = m_connection.m_connectionString;

                // The object returned by Connect is used as an IFtpClient, and the browse dialog
                // opens at /Reports. The using block disposes the dialog when it closes.
                using (FtpBrowse frm = new FtpBrowse((IFtpClient)independentConnection.Connect()))
                {
                    frm.Text = "Salesforce folders";
                    frm.SelectedLocation = "/Reports";
                    frm.ShowDialog(this);
                }
                return;
            }
            catch (Exception ex)
            {
                UtilsUI.ShowException(ex);
                return;
            }
            finally
            {
                // This runs on success, on error and after the early returns, so the separate
                // connection is closed and m_connection gets its saved string back either way.
                independentConnection?.Close();
                // Restore connection string.
                m_connection.ConnectionString = connectionString;
            }
        }

        /// <summary>
        /// Text is trimmed on each user edit, so leading or trailing spaces never reach IsValid or
        /// StoreProps.
        /// </summary>
        void cbServerUrl_TextUpdate(object sender, EventArgs e)
        {
            cbServerUrl.Text = cbServerUrl.Text.Trim();
        }

        /// <summary>
        /// ServerUser and ServerPassword are shared by several auth types. ServerPassword holds the
        /// login password, certificate password, token password or JWT client secret, so only the
        /// branch for the stored type reads them.
        /// </summary>
        void LoadProps()
        {
            // Make sure we have valid connection.
            if (m_connection == null)
                return;

            // This assignment raises SelectedIndexChanged when the index actually changes, which
            // updates group visibility before the fields are filled.
            cbAuth.SelectedIndex = (int)m_connection.AuthType;

            switch (m_connection.AuthType)
            {
                case SforceConnectionManager.AuthTypes.Plain:
                    tbLoginUser.Text = m_connection.ServerUser;
                    tbLoginPassword.Text = m_connection.ServerPassword;
                    break;
                case SforceConnectionManager.AuthTypes.OAuth2Cert:
                    tbOAuthCertificateFilePath.Text = m_connection.KeyFile;
                    tbOAuthCertificatePassword.Text = m_connection.ServerPassword;
                    tbOAuthClientId.Text = m_connection.OAuthClientId;
                    tbOAuthUser.Text = m_connection.ServerUser;
                    break;
                case SforceConnectionManager.AuthTypes.OAuth2Token:
                    tbToken.TokenStoreType = m_connection.TokenStoreType;
                    // For a file store, ServerUser is the token file path. For other stores,
                    // ServerUser carries the token connection string, and the id shown is combined
                    // from TokenId and that string.
                    if (m_connection.TokenStoreType == "file")
                    {
                        tbToken.FileOrId = m_connection.ServerUser;
                        tbToken.Password = m_connection.ServerPassword;
                    }
                    else
                    {
                        tbToken.TokenConnectionString = m_connection.ServerUser;
                        // StoreProps reads this combined text back through Utils.ExtractTokenId.
                        tbToken.FileOrId = Utils.AppendServerHost(m_connection.TokenId, m_connection.ServerUser);
                        tbToken.Password = m_connection.ServerPassword;
                    }
                    break;
                case SforceConnectionManager.AuthTypes.JWTBearer:
                    tbJWTClientId.Text = m_connection.OAuthClientId;
                    tbJWTClientSecret.Text = m_connection.ServerPassword;
                    break;
            }

            // NumericUpDown.Value throws ArgumentOutOfRangeException outside Minimum..Maximum. For
            // example, a stored timeout of 4000 exceeds the maximum of 3600 set in
            // InitializeComponent.
            numConnectionTimeout.Value = m_connection.ServerTimeout;
            cbServerUrl.Text = m_connection.ServerUrl;
            tbOrganizationId.Text = m_connection.OrganizationId;
            tbPortalId.Text = m_connection.PortalId;
            cbRuleAllowDuplicates.Checked = m_connection.AllowDuplicatesSave;
            cbRuleTruncateField.Checked = m_connection.AllowFieldTruncation;
            cbRuleCommitAll.Checked = m_connection.CommitAllOrNone;
            tbRuleAssignment.Text = m_connection.AssignmentRule;
            tbProxyHost.Text = m_connection.ProxyHost;
            numProxyPort.Value = m_connection.ProxyPort;
            tbProxyUser.Text = m_connection.ProxyUser;
            tbProxyPassword.Text = m_connection.ProxyPassword;
            numRetry.Value = m_connection.Retry;
            numRetryPause.Value = m_connection.RetryPause;
            tbRetryError.Text = m_connection.RetryError;
        }

        /// <summary>
        /// Only the selected type's credential fields are written. Fields of other types keep their
        /// earlier values on the connection, but the shared ServerUser and ServerPassword are
        /// overwritten.
        /// </summary>
        protected override void StoreProps()
        {
            // Make sure we have valid connection.
            if (m_connection == null)
                return;

            m_connection.AuthType = (SforceConnectionManager.AuthTypes)cbAuth.SelectedIndex;

            switch (m_connection.AuthType)
            {
                case SforceConnectionManager.AuthTypes.Plain:
                    m_connection.ServerUser = tbLoginUser.Text;
                    m_connection.ServerPassword = tbLoginPassword.Text;
                    break;
                case SforceConnectionManager.AuthTypes.OAuth2Cert:
                    m_connection.KeyFile = tbOAuthCertificateFilePath.Text;
                    m_connection.ServerPassword = tbOAuthCertificatePassword.Text;
                    m_connection.OAuthClientId = tbOAuthClientId.Text;
                    m_connection.ServerUser = tbOAuthUser.Text;
                    break;
                case SforceConnectionManager.AuthTypes.OAuth2Token:
                    m_connection.TokenStoreType = tbToken.TokenStoreType;
                    // This must mirror the branch in LoadProps, so that each store type reads and
                    // writes the same properties.
                    if (tbToken.TokenStoreType == "file")
                    {
                        m_connection.ServerUser = tbToken.FileOrId;
                        m_connection.ServerPassword = tbToken.Password;
                    }
                    else
                    {
                        m_connection.TokenId = Utils.ExtractTokenId(tbToken.FileOrId);
                        m_connection.ServerUser = tbToken.TokenConnectionString;
                        m_connection.ServerPassword = tbToken.Password;
                    }
                    break;
                case SforceConnectionManager.AuthTypes.JWTBearer:
                    m_connection.OAuthClientId = tbJWTClientId.Text;
                    m_connection.ServerPassword = tbJWTClientSecret.Text;
                    break;
            }

            // The controls keep the default of zero decimal places, so these decimal-to-int casts
            // carry whole numbers within each control's range.
            m_connection.ServerTimeout = (int)numConnectionTimeout.Value;
            m_connection.ServerUrl = cbServerUrl.Text;
            m_connection.OrganizationId = tbOrganizationId.Text;
            m_connection.PortalId = tbPortalId.Text;
            m_connection.AllowDuplicatesSave = cbRuleAllowDuplicates.Checked;
            m_connection.AllowFieldTruncation = cbRuleTruncateField.Checked;
            m_connection.CommitAllOrNone = cbRuleCommitAll.Checked;
            m_connection.AssignmentRule = tbRuleAssignment.Text;
            m_connection.ProxyHost = tbProxyHost.Text;
            m_connection.ProxyPort = (int)numProxyPort.Value;
            m_connection.ProxyUser = tbProxyUser.Text;
            m_connection.ProxyPassword = tbProxyPassword.Text;
            m_connection.Retry = (int)numRetry.Value;
            m_connection.RetryPause = (int)numRetryPause.Value;
            m_connection.RetryError = tbRetryError.Text;

            // Validate.
            string cs = m_connection.ConnectionString;
        }

        /// <summary>
        /// Exactly one group is visible for an index from 0 to 3. For any other index, such as -1,
        /// all four are hidden.
        /// </summary>
        void cbAuth_SelectedIndexChanged(object sender, EventArgs e)
        {
            gbLogin.Visible = cbAuth.SelectedIndex == 0;
            gbOAuth.Visible = cbAuth.SelectedIndex == 1;
            gbToken.Visible = cbAuth.SelectedIndex == 2;
            gbJWT.Visible = cbAuth.SelectedIndex == 3;
            
            if( gbToken.Visible )
            {
                 // The token box is created 380 wide and is only ever shrunk, never grown. If the
                 // group's client width were 344, the box would become 304 wide with its height
                 // kept.
                 if(tbToken.ClientSize.Width > gbToken.ClientSize.Width )
                {
                    tbToken.ClientSize = new System.Drawing.Size( gbToken.ClientSize.Width - 40, tbToken.ClientSize.Height );
                }
            }
        }

        void BtnBrowseCertificateFilePath_Click(object sender, EventArgs e)
        {
            using (var openFileDialog = new OpenFileDialog())
            {
                openFileDialog.Title = "Open security certificate file";
                openFileDialog.Filter = "security certificate file (*.p12)|*.p12|All files (*.*)|*.*";
                // Cancelling the dialog leaves the current path untouched.
                if (openFileDialog.ShowDialog() == DialogResult.OK)
                    tbOAuthCertificateFilePath.Text = openFileDialog.FileName;
            }
        }

        /// <summary>
        /// Builds a REST connection for the token box from the authority (host and port) of the
        /// server URL text. An empty URL falls back to the default service URL.
        /// </summary>
        WelreRio.Rest.Connection GetRestConnection()
        {
            return SforceConnection.GetRestConnection(new Uri(string.IsNullOrEmpty(cbServerUrl.Text) ? new SforceService().Url : cbServerUrl.Text).Authority, "Account");
        }
    }
}
