/*
 * Designer dialog that edits the ExchangeConnection in m_connection: the Load handler copies its
 * properties into controls, IsValid checks the inputs, and StoreProps writes them back. The
 * deployment combo's index is cast to and from DeploymentTypes. Index 0 uses login and password
 * with optional AutoDiscover, and index 1 uses the TokenBox. Changing the index swaps which
 * authentication group is visible. Test Connection builds a separate ExchangeConnection from the
 * current control values, connects on a worker thread and disconnects at once, leaving
 * m_connection untouched.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.SqlServer.Dts.Design;
using Microsoft.SqlServer.Dts.Runtime;

namespace WelreRio.SqlServer.SSIS
{
    [HelpContext("http://www.vendor.example/ssis/exchange-connection")]
    internal sealed class ExchangeConnectionManagerForm : BaseConnectionForm<ExchangeConnection>
    {
        /// <summary>
        /// Moving the combo from no selection to index 0 raises SelectedIndexChanged, so the
        /// on-premise controls are shown before Load runs. The TokenBox gets the service provider
        /// and a callback that builds its REST connection from the host typed at the time it is
        /// called.
        /// </summary>
        public ExchangeConnectionManagerForm(ConnectionManager connectionManager, IServiceProvider serviceProvider) : base(Res.Connections.ExchangeIcon, Res.Connections.ExchangeBanner, OnLoadHandling.None, connectionManager, serviceProvider)
        {
            InitializeComponent();
            cbDeploymentType.SelectedIndex = 0;
            cProdToken.ServiceProvider = m_serviceProvider;
            cProdToken.GetRestConnection = GetTokenStoreConnection;
            ScaleByDpi();
        }

        /// <summary>
        /// gbAuth and gbProdAuth share the same location and size inside gbServer, so only their
        /// Visible flags, set by the deployment handler, decide which is seen. The form's Load
        /// event is wired here to ExchangeConnectionManagerForm_Load.
        /// </summary>
        private void InitializeComponent()
        {
            txtProxyPassword = new System.Windows.Forms.TextBox();
            gbServer = new System.Windows.Forms.GroupBox();
            gbAuth = new System.Windows.Forms.GroupBox();
            txtPassword = new System.Windows.Forms.TextBox();
            label3 = new System.Windows.Forms.Label();
            txtLogin = new System.Windows.Forms.TextBox();
            label2 = new System.Windows.Forms.Label();
            gbProdAuth = new System.Windows.Forms.GroupBox();
            cProdToken = new TokenBox();
            txtMailbox = new System.Windows.Forms.TextBox();
            label5 = new System.Windows.Forms.Label();
            btnTestConnection = new System.Windows.Forms.Button();
            txtTimeout = new System.Windows.Forms.TextBox();
            label4 = new System.Windows.Forms.Label();
            txtServerHost = new System.Windows.Forms.TextBox();
            label1 = new System.Windows.Forms.Label();
            chkAutodiscover = new System.Windows.Forms.CheckBox();
            btnOK = new System.Windows.Forms.Button();
            btnCancel = new System.Windows.Forms.Button();
            btnHelp = new System.Windows.Forms.Button();
            gbProxy = new System.Windows.Forms.GroupBox();
            txtProxyPort = new System.Windows.Forms.TextBox();
            label6 = new System.Windows.Forms.Label();
            txtProxyHost = new System.Windows.Forms.TextBox();
            label7 = new System.Windows.Forms.Label();
            gbLogin = new System.Windows.Forms.GroupBox();
            lbProxyLogin = new System.Windows.Forms.Label();
            txtProxyLogin = new System.Windows.Forms.TextBox();
            label10 = new System.Windows.Forms.Label();
            tabControl = new System.Windows.Forms.TabControl();
            tabPageConnection = new System.Windows.Forms.TabPage();
            cbDeploymentType = new System.Windows.Forms.ComboBox();
            label11 = new System.Windows.Forms.Label();
            tabPageProxy = new System.Windows.Forms.TabPage();
            gbServer.SuspendLayout();
            gbAuth.SuspendLayout();
            gbProdAuth.SuspendLayout();
            gbProxy.SuspendLayout();
            gbLogin.SuspendLayout();
            tabControl.SuspendLayout();
            tabPageConnection.SuspendLayout();
            tabPageProxy.SuspendLayout();
            SuspendLayout();
            // 
            // txtProxyPassword
            // 
            txtProxyPassword.Location = new System.Drawing.Point(83, 52);
            txtProxyPassword.Name = "txtProxyPassword";
            txtProxyPassword.Size = new System.Drawing.Size(170, 21);
            txtProxyPassword.TabIndex = 34;
            txtProxyPassword.UseSystemPasswordChar = true;
            // 
            // gbServer
            // 
            gbServer.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            gbServer.Controls.Add(gbProdAuth);
            gbServer.Controls.Add(gbAuth);
            gbServer.Controls.Add(txtMailbox);
            gbServer.Controls.Add(label5);
            gbServer.Controls.Add(btnTestConnection);
            gbServer.Controls.Add(txtTimeout);
            gbServer.Controls.Add(label4);
            gbServer.Controls.Add(txtServerHost);
            gbServer.Controls.Add(label1);
            gbServer.Controls.Add(chkAutodiscover);
            gbServer.Location = new System.Drawing.Point(5, 39);
            gbServer.Name = "gbServer";
            gbServer.Size = new System.Drawing.Size(309, 224);
            gbServer.TabIndex = 10;
            gbServer.TabStop = false;
            gbServer.Text = "Exchange server";
            // 
            // gbAuth
            // 
            gbAuth.Controls.Add(txtPassword);
            gbAuth.Controls.Add(label3);
            gbAuth.Controls.Add(txtLogin);
            gbAuth.Controls.Add(label2);
            gbAuth.Location = new System.Drawing.Point(18, 65);
            gbAuth.Name = "gbAuth";
            gbAuth.Size = new System.Drawing.Size(273, 84);
            gbAuth.TabIndex = 14;
            gbAuth.TabStop = false;
            gbAuth.Text = "Authentication";
            // 
            // txtPassword
            // 
            txtPassword.Location = new System.Drawing.Point(78, 46);
            txtPassword.Name = "txtPassword";
            txtPassword.Size = new System.Drawing.Size(180, 21);
            txtPassword.TabIndex = 18;
            txtPassword.UseSystemPasswordChar = true;
            // 
            // label3
            // 
            label3.AutoSize = true;
            label3.Location = new System.Drawing.Point(4, 49);
            label3.Name = "label3";
            label3.Size = new System.Drawing.Size(57, 13);
            label3.TabIndex = 17;
            label3.Text = "Password";
            // 
            // txtLogin
            // 
            txtLogin.Location = new System.Drawing.Point(78, 20);
            txtLogin.Name = "txtLogin";
            txtLogin.Size = new System.Drawing.Size(180, 21);
            txtLogin.TabIndex = 16;
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Location = new System.Drawing.Point(4, 23);
            label2.Name = "label2";
            label2.Size = new System.Drawing.Size(62, 13);
            label2.TabIndex = 15;
            label2.Text = "User Name";
            // 
            // gbProdAuth
            // 
            gbProdAuth.Controls.Add(cProdToken);
            gbProdAuth.Location = new System.Drawing.Point(18, 65);
            gbProdAuth.Name = "gbProdAuth";
            gbProdAuth.Size = new System.Drawing.Size(273, 84);
            gbProdAuth.TabIndex = 14;
            gbProdAuth.TabStop = false;
            gbProdAuth.Text = "Authentication (Token)";
            gbProdAuth.Visible = false;
            // 
            // cProdToken
            // 
            cProdToken.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            cProdToken.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            cProdToken.Location = new System.Drawing.Point(7, 20);
            cProdToken.Name = "cProdToken";
            cProdToken.Size = new System.Drawing.Size(260, 58);
            cProdToken.TabIndex = 15;
            // 
            // txtMailbox
            // 
            txtMailbox.Location = new System.Drawing.Point(68, 155);
            txtMailbox.MaxLength = 50;
            txtMailbox.Name = "txtMailbox";
            txtMailbox.Size = new System.Drawing.Size(223, 21);
            txtMailbox.TabIndex = 21;
            // 
            // label5
            // 
            label5.AutoSize = true;
            label5.Location = new System.Drawing.Point(15, 158);
            label5.Name = "label5";
            label5.Size = new System.Drawing.Size(47, 13);
            label5.TabIndex = 20;
            label5.Text = "Mailbox";
            // 
            // btnTestConnection
            // 
            btnTestConnection.Location = new System.Drawing.Point(189, 187);
            btnTestConnection.Name = "btnTestConnection";
            btnTestConnection.Size = new System.Drawing.Size(102, 23);
            btnTestConnection.TabIndex = 24;
            btnTestConnection.Text = "Test Connection";
            btnTestConnection.UseVisualStyleBackColor = true;
            btnTestConnection.Click += new System.EventHandler(btnTestConnection_Click);
            // 
            // txtTimeout
            // 
            txtTimeout.Location = new System.Drawing.Point(108, 188);
            txtTimeout.Name = "txtTimeout";
            txtTimeout.Size = new System.Drawing.Size(75, 21);
            txtTimeout.TabIndex = 23;
            // 
            // label4
            // 
            label4.AutoSize = true;
            label4.Location = new System.Drawing.Point(15, 191);
            label4.Name = "label4";
            label4.Size = new System.Drawing.Size(85, 13);
            label4.TabIndex = 22;
            label4.Text = "Server Timeout";
            // 
            // txtServerHost
            // 
            txtServerHost.Location = new System.Drawing.Point(18, 39);
            txtServerHost.Name = "txtServerHost";
            txtServerHost.Size = new System.Drawing.Size(273, 21);
            txtServerHost.TabIndex = 13;
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new System.Drawing.Point(15, 23);
            label1.Name = "label1";
            label1.Size = new System.Drawing.Size(33, 13);
            label1.TabIndex = 12;
            label1.Text = "Name";
            // 
            // chkAutodiscover
            // 
            chkAutodiscover.AutoSize = true;
            chkAutodiscover.Location = new System.Drawing.Point(200, 21);
            chkAutodiscover.Name = "chkAutodiscover";
            chkAutodiscover.Size = new System.Drawing.Size(89, 17);
            chkAutodiscover.TabIndex = 11;
            chkAutodiscover.Text = "AutoDiscover";
            chkAutodiscover.UseVisualStyleBackColor = true;
            chkAutodiscover.CheckedChanged += new System.EventHandler(chkAutodiscover_CheckedChanged);
            // 
            // btnOK
            // 
            btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            btnOK.Location = new System.Drawing.Point(185, 320);
            btnOK.Name = "btnOK";
            btnOK.Size = new System.Drawing.Size(75, 23);
            btnOK.TabIndex = 36;
            btnOK.Text = Res.OK;
            btnOK.UseVisualStyleBackColor = true;
            btnOK.Click += new System.EventHandler(btnOK_Click);
            // 
            // btnCancel
            // 
            btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            btnCancel.Location = new System.Drawing.Point(266, 320);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new System.Drawing.Size(75, 23);
            btnCancel.TabIndex = 37;
            btnCancel.Text = Res.Cancel;
            btnCancel.UseVisualStyleBackColor = true;
            btnCancel.Click += new System.EventHandler(btnCancel_Click);
            // 
            // btnHelp
            // 
            btnHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            btnHelp.Location = new System.Drawing.Point(10, 320);
            btnHelp.Name = "btnHelp";
            btnHelp.Size = new System.Drawing.Size(75, 23);
            btnHelp.TabIndex = 35;
            btnHelp.Text = Res.Help;
            btnHelp.UseVisualStyleBackColor = true;
            btnHelp.Click += new System.EventHandler(btnHelp_Click);
            // 
            // gbProxy
            // 
            gbProxy.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            gbProxy.Controls.Add(txtProxyPort);
            gbProxy.Controls.Add(label6);
            gbProxy.Controls.Add(txtProxyHost);
            gbProxy.Controls.Add(label7);
            gbProxy.Controls.Add(gbLogin);
            gbProxy.Location = new System.Drawing.Point(5, 15);
            gbProxy.Name = "gbProxy";
            gbProxy.Size = new System.Drawing.Size(309, 225);
            gbProxy.TabIndex = 25;
            gbProxy.TabStop = false;
            gbProxy.Text = "HTTP proxy";
            // 
            // txtProxyPort
            // 
            txtProxyPort.Location = new System.Drawing.Point(243, 36);
            txtProxyPort.Name = "txtProxyPort";
            txtProxyPort.Size = new System.Drawing.Size(48, 21);
            txtProxyPort.TabIndex = 29;
            // 
            // label6
            // 
            label6.AutoSize = true;
            label6.Location = new System.Drawing.Point(240, 20);
            label6.Name = "label6";
            label6.Size = new System.Drawing.Size(31, 13);
            label6.TabIndex = 28;
            label6.Text = "Port";
            // 
            // txtProxyHost
            // 
            txtProxyHost.Location = new System.Drawing.Point(18, 36);
            txtProxyHost.Name = "txtProxyHost";
            txtProxyHost.Size = new System.Drawing.Size(219, 21);
            txtProxyHost.TabIndex = 27;
            // 
            // label7
            // 
            label7.AutoSize = true;
            label7.Location = new System.Drawing.Point(15, 20);
            label7.Name = "label7";
            label7.Size = new System.Drawing.Size(33, 13);
            label7.TabIndex = 26;
            label7.Text = "Name";
            // 
            // gbLogin
            // 
            gbLogin.Controls.Add(txtProxyPassword);
            gbLogin.Controls.Add(lbProxyLogin);
            gbLogin.Controls.Add(txtProxyLogin);
            gbLogin.Controls.Add(label10);
            gbLogin.Location = new System.Drawing.Point(18, 63);
            gbLogin.Name = "gbLogin";
            gbLogin.Size = new System.Drawing.Size(273, 90);
            gbLogin.TabIndex = 30;
            gbLogin.TabStop = false;
            gbLogin.Text = "Authentication";
            // 
            // lbProxyLogin
            // 
            lbProxyLogin.AutoSize = true;
            lbProxyLogin.Location = new System.Drawing.Point(10, 55);
            lbProxyLogin.Name = "lbProxyLogin";
            lbProxyLogin.Size = new System.Drawing.Size(57, 13);
            lbProxyLogin.TabIndex = 33;
            lbProxyLogin.Text = "Password";
            // 
            // txtProxyLogin
            // 
            txtProxyLogin.Location = new System.Drawing.Point(83, 22);
            txtProxyLogin.Name = "txtProxyLogin";
            txtProxyLogin.Size = new System.Drawing.Size(170, 21);
            txtProxyLogin.TabIndex = 32;
            // 
            // label10
            // 
            label10.AutoSize = true;
            label10.Location = new System.Drawing.Point(10, 25);
            label10.Name = "label10";
            label10.Size = new System.Drawing.Size(62, 13);
            label10.TabIndex = 31;
            label10.Text = "User Name";
            // 
            // tabControl
            // 
            tabControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            tabControl.Controls.Add(tabPageConnection);
            tabControl.Controls.Add(tabPageProxy);
            tabControl.Location = new System.Drawing.Point(10, 10);
            tabControl.Name = "tabControl";
            tabControl.SelectedIndex = 0;
            tabControl.Size = new System.Drawing.Size(331, 295);
            tabControl.TabIndex = 0;
            // 
            // tabPageConnection
            // 
            tabPageConnection.Controls.Add(cbDeploymentType);
            tabPageConnection.Controls.Add(label11);
            tabPageConnection.Controls.Add(gbServer);
            tabPageConnection.Location = new System.Drawing.Point(4, 22);
            tabPageConnection.Name = "tabPageConnection";
            tabPageConnection.Padding = new System.Windows.Forms.Padding(3);
            tabPageConnection.Size = new System.Drawing.Size(323, 269);
            tabPageConnection.TabIndex = 0;
            tabPageConnection.Text = "Connection";
            tabPageConnection.UseVisualStyleBackColor = true;
            // 
            // cbDeploymentType
            // 
            cbDeploymentType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            cbDeploymentType.FormattingEnabled = true;
            cbDeploymentType.Items.AddRange(new object[] { "On-Premise", "Office 365" });
            cbDeploymentType.Location = new System.Drawing.Point(73, 12);
            cbDeploymentType.Name = "cbDeploymentType";
            cbDeploymentType.Size = new System.Drawing.Size(121, 21);
            cbDeploymentType.TabIndex = 3;
            cbDeploymentType.SelectedIndexChanged += new System.EventHandler(cbDeploymentType_SelectedIndexChanged);
            // 
            // label11
            // 
            label11.AutoSize = true;
            label11.Location = new System.Drawing.Point(5, 15);
            label11.Name = "label11";
            label11.Size = new System.Drawing.Size(68, 13);
            label11.TabIndex = 2;
            label11.Text = "Deployment";
            // 
            // tabPageProxy
            // 
            tabPageProxy.Controls.Add(gbProxy);
            tabPageProxy.Location = new System.Drawing.Point(4, 22);
            tabPageProxy.Name = "tabPageProxy";
            tabPageProxy.Padding = new System.Windows.Forms.Padding(3);
            tabPageProxy.Size = new System.Drawing.Size(323, 269);
            tabPageProxy.TabIndex = 1;
            tabPageProxy.Text = "Proxy";
            tabPageProxy.UseVisualStyleBackColor = true;
            // 
            // ExchangeConnectionManagerForm
            // 
            AcceptButton = btnOK;
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            CancelButton = btnCancel;
            ClientSize = new System.Drawing.Size(351, 352);
            Controls.Add(tabControl);
            Controls.Add(btnHelp);
            Controls.Add(btnCancel);
            Controls.Add(btnOK);
            Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "ExchangeConnectionManagerForm";
            Text = DisplayName;
            Load += delegate (object sender, EventArgs e) { ExchangeConnectionManagerForm_Load(); };
            gbServer.ResumeLayout(false);
            gbServer.PerformLayout();
            gbAuth.ResumeLayout(false);
            gbAuth.PerformLayout();
            gbProdAuth.ResumeLayout(false);
            gbProdAuth.PerformLayout();
            gbProxy.ResumeLayout(false);
            gbProxy.PerformLayout();
            gbLogin.ResumeLayout(false);
            gbLogin.PerformLayout();
            tabControl.ResumeLayout(false);
            tabPageConnection.ResumeLayout(false);
            tabPageConnection.PerformLayout();
            tabPageProxy.ResumeLayout(false);
            ResumeLayout(false);

        }

        /// <summary>
        /// Checks run in a fixed order and stop at the first failure: server host, then for index 1
        /// the token file or id and the token password, then the timeout, then the proxy port. On
        /// failure the message is shown, the offending control is focused and false is returned.
        /// </summary>
        protected override bool IsValid()
        {
            string strErrMsg = string.Empty;
            Control ctlFocus = null;

            switch (cbDeploymentType.SelectedIndex)
            {
                case 0:
                    // With AutoDiscover checked the host box is disabled, so an empty host is
                    // accepted only in that case.
                    if (!chkAutodiscover.Checked && string.IsNullOrEmpty(txtServerHost.Text))
                    {
                        ctlFocus = txtServerHost;
                        strErrMsg = Res.Connections.InvalidServerHost;
                    }
                    break;
                case 1:
                    if (string.IsNullOrEmpty(txtServerHost.Text))
                    {
                        ctlFocus = txtServerHost;
                        strErrMsg = Res.Connections.InvalidServerHost;
                    }
                    else if (string.IsNullOrEmpty(cProdToken.FileOrId))
                    {
                        ctlFocus = cProdToken;
                        strErrMsg = Res.Connections.InvalidTokenFileId;
                    }
                    else if (string.IsNullOrEmpty(cProdToken.Password))
                    {
                        ctlFocus = cProdToken;
                        strErrMsg = Res.Connections.InvalidTokenPwd;
                    }
                    break;
            }

            if (string.IsNullOrEmpty(strErrMsg))
            {
                int iTimeout;

                // Example: "30" passes, while "30s" or an empty box fails with the timeout
                // message.
                if (string.IsNullOrEmpty(txtTimeout.Text) ||
                    !int.TryParse(txtTimeout.Text, out iTimeout))
                {
                    ctlFocus = txtTimeout;
                    strErrMsg = Res.Connections.InvalidServerTimeout;
                }
                else
                {
                    int iProxyPort;
                    // The proxy port must parse even when no proxy host is entered, so an empty
                    // port box fails. The Proxy tab is selected first so the focused box is
                    // visible.
                    if (!int.TryParse(txtProxyPort.Text, out iProxyPort))
                    {
                        tabControl.SelectedTab = tabPageProxy;
                        ctlFocus = txtProxyPort;
                        strErrMsg = Res.Connections.InvalidProxyPort;
                    }
                }
            }

            if (!string.IsNullOrEmpty(strErrMsg))
            {
                UtilsUI.ShowException(strErrMsg);
                ctlFocus.Focus();
            }

            return string.IsNullOrEmpty(strErrMsg);
        }

        /// <summary>
        /// async void so the UI thread stays responsive while connecting; an exception from Connect
        /// is shown to the user.
        /// </summary>
        private async void btnTestConnection_Click(object sender, EventArgs e)
        {
            // Validation first guarantees the Convert.ToInt32 on the timeout below gets a parsable
            // value.
            if (!IsValid())
                return;

            using (Utils.ProgressReporter progressReporter = Utils.CreateProgressReporterFromContext(ProductTaskInfo(), m_serviceProvider))
            {
                // For index 1, ServerUser holds the token file path for file stores or the token
                // store connection string otherwise, and the password comes from the TokenBox.
                // TokenId is extracted from FileOrId in both modes.
                var independentConnection = new ExchangeConnection
                {
                    DeploymentType = (ExchangeConnectionManager.DeploymentTypes)cbDeploymentType.SelectedIndex,
                    ServerHost = txtServerHost.Text,
                    Mailbox = txtMailbox.Text,
                    ServerTimeout = Convert.ToInt32(txtTimeout.Text),
                    AutoDiscover = chkAutodiscover.Checked,
                    ServerUser = cbDeploymentType.SelectedIndex == 0 ? txtLogin.Text : (cProdToken.TokenStoreType == TokenStores.File ? cProdToken.FileOrId : cProdToken.TokenConnectionString),
                    ServerPassword = cbDeploymentType.SelectedIndex == 0 ? txtPassword.Text : cProdToken.Password,
                    TokenStoreType = cProdToken.TokenStoreType,
                    TokenId = Utils.ExtractTokenId(cProdToken.FileOrId)
                };


                progressReporter.Start("Connecting");
                try
                {
                    // Connect runs on the thread pool, and the await resumes on the UI thread, so
                    // the message boxes below are shown from it.
                    await System.Threading.Tasks.Task.Run(() => independentConnection.Connect());
                }
                catch (Exception ex)
                {
                    // End is called on both paths so the progress indicator is cleared before any
                    // message appears.
                    progressReporter.End("Connecting");
                    UtilsUI.ShowException(ex.Message);
                    return;
                }
                progressReporter.End("Connecting");

                //// We NEVER leave connections open. We open them in validate, then close right away.
                independentConnection.Disconnect(); // blocking but fast

                MessageBox.Show(this, Res.ConnectionSuccess, "Exchange Connection Manager", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }

        /// <summary>
        /// Nothing is loaded when m_connection is null. Only the fields of the stored deployment
        /// type are copied; for example, AutoDiscover and the login are restored only for
        /// OnPremise.
        /// </summary>
        private void ExchangeConnectionManagerForm_Load()
        {
            if (m_connection == null)
                return;

            txtServerHost.Text = m_connection.ServerHost;
            txtMailbox.Text = m_connection.Mailbox;
            txtTimeout.Text = m_connection.ServerTimeout.ToString();

            switch (m_connection.DeploymentType)
            {
                case ExchangeConnectionManager.DeploymentTypes.OnPremise:
                    chkAutodiscover.Checked = m_connection.AutoDiscover;
                    txtLogin.Text = m_connection.ServerUser;
                    txtPassword.Text = m_connection.ServerPassword;
                    break;
                case ExchangeConnectionManager.DeploymentTypes.Office365:
                    cProdToken.TokenStoreType = m_connection.TokenStoreType;
                    if (m_connection.TokenStoreType == TokenStores.File)
                    {
                        cProdToken.FileOrId = m_connection.ServerUser;
                        cProdToken.Password = m_connection.ServerPassword;
                    }
                    else
                    {
                        cProdToken.TokenConnectionString = m_connection.ServerUser;
                        // For non-file stores the TokenBox shows an id built from TokenId and
                        // ServerUser; StoreProps later extracts TokenId back out of FileOrId.
                        cProdToken.FileOrId = Utils.AppendServerHost(m_connection.TokenId, m_connection.ServerUser);
                        cProdToken.Password = m_connection.ServerPassword;
                    }
                    break;
            }

            // This is set after the host is loaded, so if the change raises the deployment
            // handler, it sees that host and fills in a default only when it is empty.
            cbDeploymentType.SelectedIndex = (int)m_connection.DeploymentType;

            txtProxyHost.Text = m_connection.ProxyHost;
            txtProxyPort.Text = m_connection.ProxyPort.ToString();
            txtProxyLogin.Text = m_connection.ProxyUser;
            txtProxyPassword.Text = m_connection.ProxyPassword;
        }

        /// <summary>
        /// Writes the control values back to m_connection. The timeout and proxy port have been
        /// validated.
        /// </summary>
        protected override void StoreProps()
        {
            if (m_connection == null)
                return;

            m_connection.DeploymentType = (ExchangeConnectionManager.DeploymentTypes)cbDeploymentType.SelectedIndex;
            m_connection.ServerHost = txtServerHost.Text;
            m_connection.Mailbox = txtMailbox.Text;
            // Convert.ToInt32 here and for the proxy port throws on text that IsValid would have
            // rejected, so this depends on IsValid having passed.
            m_connection.ServerTimeout = Convert.ToInt32(txtTimeout.Text);

            switch (m_connection.DeploymentType)
            {
                case ExchangeConnectionManager.DeploymentTypes.OnPremise:
                    m_connection.AutoDiscover = chkAutodiscover.Checked;
                    m_connection.ServerUser = txtLogin.Text;
                    m_connection.ServerPassword = txtPassword.Text;
                    break;
                case ExchangeConnectionManager.DeploymentTypes.Office365:
                    m_connection.TokenStoreType = cProdToken.TokenStoreType;
                    // Mirrors the Load handler: the file path goes into ServerUser, or for other
                    // stores the connection string does and TokenId is kept separately.
                    if (cProdToken.TokenStoreType == TokenStores.File)
                    {
                        m_connection.ServerUser = cProdToken.FileOrId;
                        m_connection.ServerPassword = cProdToken.Password;
                    }
                    else
                    {
                        m_connection.TokenId = Utils.ExtractTokenId(cProdToken.FileOrId);
                        m_connection.ServerUser = cProdToken.TokenConnectionString;
                        m_connection.ServerPassword = cProdToken.Password;
                    }
                    break;
            }

            m_connection.ProxyHost = txtProxyHost.Text;
            m_connection.ProxyPort = Convert.ToInt32(txtProxyPort.Text);
            m_connection.ProxyUser = txtProxyLogin.Text;
            m_connection.ProxyPassword = txtProxyPassword.Text;

            string strDummy = m_connection.ConnectionString;
        }

        private void chkAutodiscover_CheckedChanged(object sender, EventArgs e)
        {
            // Matches IsValid, which skips the host check while AutoDiscover is checked.
            txtServerHost.Enabled = !chkAutodiscover.Checked;
        }

        private void cbDeploymentType_SelectedIndexChanged(object sender, EventArgs e)
        {
            bool on_premise = cbDeploymentType.SelectedIndex == 0;
            bool office_365 = cbDeploymentType.SelectedIndex == 1;

            chkAutodiscover.Visible = on_premise;
            gbAuth.Visible = on_premise;

            gbProdAuth.Visible = office_365;

            // Only an empty host is replaced, so a host typed earlier survives switching to index
            // 1.
            if (office_365 && string.IsNullOrEmpty(txtServerHost.Text))
                txtServerHost.Text = "https://outlook.office365.com/";
        }

        private WelreRio.Rest.Connection GetTokenStoreConnection()
        {
            // The TokenBox calls this on demand, so it uses the host as currently typed, not the
            // value stored in m_connection.
            return ExchangeConnection.GetRestConnection(txtServerHost.Text);
        }

        /// <summary>
        /// Controls created in InitializeComponent; cProdToken is the TokenBox holding the token
        /// store type, file or id, connection string and password for index 1.
        /// </summary>
        private System.Windows.Forms.GroupBox gbServer;
        private System.Windows.Forms.Label label1;
        private System.Windows.Forms.TextBox txtServerHost;
        private System.Windows.Forms.GroupBox gbAuth;
        private System.Windows.Forms.TextBox txtPassword;
        private System.Windows.Forms.TextBox txtLogin;
        private System.Windows.Forms.Label label2;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnHelp;
        private System.Windows.Forms.TextBox txtProxyPort;
        private System.Windows.Forms.Label label6;
        private System.Windows.Forms.TextBox txtProxyHost;
        private System.Windows.Forms.Label label7;
        private System.Windows.Forms.GroupBox gbLogin;
        private System.Windows.Forms.Label lbProxyLogin;
        private System.Windows.Forms.TextBox txtProxyLogin;
        private System.Windows.Forms.Label label10;
        private System.Windows.Forms.TabControl tabControl;
        private System.Windows.Forms.TabPage tabPageConnection;
        private System.Windows.Forms.TabPage tabPageProxy;
        private System.Windows.Forms.TextBox txtTimeout;
        private System.Windows.Forms.Label label4;
        private System.Windows.Forms.TextBox txtProxyPassword;
        private System.Windows.Forms.GroupBox gbProxy;
        private System.Windows.Forms.Button btnTestConnection;
        private System.Windows.Forms.Label label3;
        private System.Windows.Forms.TextBox txtMailbox;
        private System.Windows.Forms.CheckBox chkAutodiscover;
        private System.Windows.Forms.GroupBox gbProdAuth;
        private TokenBox cProdToken;
        private System.Windows.Forms.ComboBox cbDeploymentType;
        private System.Windows.Forms.Label label11;
        private System.Windows.Forms.Label label5;
    }
}
