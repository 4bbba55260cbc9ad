/*
 * Provides the designer dialog for editing an SSIS connection manager's NetSuite settings. On
 * load, LoadProps copies the properties of the base class's m_connection into the controls, and
 * StoreProps writes them back. IsValid checks the required fields of the chosen authentication
 * scheme, then Account Id. The Test Connection button first stores the edits into the connection
 * manager, then connects through a separate Connection on a worker thread. The combo box text
 * "Session" or "Token" drives validation, which panel is shown and which credentials are stored.
 */
using WelreRio.NetSuite;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace WelreRio.SqlServer.SSIS
{
    [Microsoft.SqlServer.Dts.Design.HelpContext("http://www.vendor.example/ssis/netsuite-connection")]
    internal sealed class NetSuiteConnectionManagerForm
        : BaseConnectionForm<NetSuite.Connection>
    {
        /// <summary>
        /// The base receives the icon, banner, OnLoadHandling.None, the connection manager and the
        /// service provider; the controls exist only after InitializeComponent, so the combo box is
        /// filled afterwards.
        /// </summary>
        public NetSuiteConnectionManagerForm(Microsoft.SqlServer.Dts.Runtime.ConnectionManager cm, IServiceProvider serviceProvider)
                    : base(Res.Connections.NetSuiteIcon, Res.Connections.NetSuiteBanner, OnLoadHandling.None, cm, serviceProvider)
        {
            InitializeComponent();

            cbAuthenticationType.Items.AddRange(new object[] { "Session", "Token" });
            // Selecting index 0 raises SelectedIndexChanged, which is already wired in
            // InitializeComponent, so the Session panel is made visible; LoadProps may later
            // switch it to Token.
            cbAuthenticationType.SelectedIndex = 0;

            ScaleByDpi();
        }

        /// <summary>
        /// Reports only the first empty required field. Session needs user, password and
        /// Application Id; Token needs consumer key and secret, token id and token secret. Role Id,
        /// timeout, environment and proxy fields are never checked. For example, with Token
        /// selected, a consumer key filled in and an empty consumer secret, the result is the
        /// InvalidConsumerSecret message, focus on txtConsumerSecret, and false.
        /// </summary>
        protected override bool IsValid()
        {
            string msg = string.Empty;
            Control ctr = null;

            switch (cbAuthenticationType.Text)
            {
                case "Session":

                    if (string.IsNullOrEmpty(txtIdentityUser.Text))
                    {
                        ctr = txtIdentityUser;
                        msg = Res.Connections.InvalidServerUser;
                    }
                    else if (string.IsNullOrEmpty(txtIdentityPass.Text))
                    {
                        ctr = txtIdentityPass;
                        msg = Res.Connections.InvalidServerPwd;
                    }
                    else if (string.IsNullOrEmpty(txtApplicationId.Text))
                    {
                        ctr = txtApplicationId;
                        msg = Res.Connections.InvalidApplication;
                    }
                    break;

                case "Token":

                    if (string.IsNullOrEmpty(txtConsumerKey.Text))
                    {
                        ctr = txtConsumerKey;
                        msg = Res.Connections.InvalidConsumerKey;
                    }
                    else if (string.IsNullOrEmpty(txtConsumerSecret.Text))
                    {
                        ctr = txtConsumerSecret;
                        msg = Res.Connections.InvalidConsumerSecret;
                    }
                    else if (string.IsNullOrEmpty(txtTokenKey.Text))
                    {
                        ctr = txtTokenKey;
                        msg = Res.Connections.InvalidTokenId;
                    }
                    else if (string.IsNullOrEmpty(txtTokenSecret.Text))
                    {
                        ctr = txtTokenSecret;
                        msg = Res.Connections.InvalidTokenSecret;
                    }

                    break;
            }

            // Account Id is required for both schemes but is checked last, so an authentication
            // field error takes precedence over it.
            if (string.IsNullOrEmpty(msg) && string.IsNullOrEmpty(txtAccountId.Text))
            {
                ctr = txtAccountId;
                msg = Res.Connections.InvalidAccountId;
            }

            if (!string.IsNullOrEmpty(msg))
            {
                UtilsUI.ShowException(msg);
                // Each branch that sets msg also sets ctr, so the control to focus matches the
                // reported message.
                ctr.Focus();
            }

            return string.IsNullOrEmpty(msg);
        }

        /// <summary>
        /// The handler is async void, so any exception must be caught here; Connect's exception is
        /// rethrown at the await and shown as a message.
        /// </summary>
        private async void btnTest_Click(object sender, EventArgs e)
        {
            try
            {
                // Copies the current control values into the connection manager first, so the test
                // sees unsaved edits; those values stay stored even if the dialog is later
                // cancelled.
                StoreProps();

                await System.Threading.Tasks.Task.Run(() =>
                {
                    // Builds a new Connection from the same connection manager, passing null as
                    // the second argument, and connects on a thread-pool thread so the dialog
                    // stays responsive.
                    var independentConnection =
                        new WelreRio.NetSuite.Connection(m_connection.ConnectionManager, null);

                    independentConnection.Connect();
                });

            }
            catch (Exception ex)
            {
                ShowMessage("Test Connection", ex.Message);
            }
        }

        /// <summary>
        /// Shows the message of a failed test under the caption.
        /// </summary>
        private static void ShowMessage(string caption, string message)
        {
            UtilsUI.ShowMessage(message, caption, MessageBoxIcon.Error);
        }

        /// <summary>
        /// Both panels sit at the same location inside grpAuthentication, so exactly one is shown
        /// for each of the two known items; any other text leaves the visibility unchanged.
        /// </summary>
        private void cbAuthenticationType_SelectedIndexChanged(object sender, EventArgs e)
        {
            switch (cbAuthenticationType.Text)
            {
                case "Session":
                    pnlToken.Visible = false;
                    pnlSession.Visible = true;
                    break;

                case "Token":
                    pnlSession.Visible = false;
                    pnlToken.Visible = true;
                    break;
            }
        }

        /// <summary>
        /// Runs after the constructor, so the authentication type chosen by LoadProps overrides the
        /// default index 0.
        /// </summary>
        private void NetSuiteConnectionManagerForm_Load(object sender, EventArgs e)
        {
            LoadProps();
        }

        /// <summary>
        /// Leaves the controls at their defaults when there is no connection. Any
        /// AuthenticationType other than Token is treated as Session.
        /// </summary>
        private void LoadProps()
        {
            if (m_connection == null)
                return;

            if (m_connection.AuthenticationType == NetSuiteConnectionManager.AuthenticationTypes.Token)
            {
                txtConsumerKey.Text = m_connection.ConsumerKey;
                txtConsumerSecret.Text = m_connection.ConsumerSecret;
                txtTokenKey.Text = m_connection.TokenId;
                txtTokenSecret.Text = m_connection.TokenSecret;
                // Setting Text on a DropDownList combo selects the matching item and raises
                // SelectedIndexChanged, which swaps the panels; in this branch the selector keeps
                // the hidden state set in InitializeComponent.
                cbAuthenticationType.Text = "Token";
            }
            else
            {
                txtIdentityUser.Text = m_connection.ServerUser;
                txtIdentityPass.Text = m_connection.ServerPassword;
                txtApplicationId.Text = m_connection.ApplicationId;
                cbAuthenticationType.Text = "Session";
                // The type selector, hidden otherwise, is shown so the connection can be moved to
                // Token.
                cbAuthenticationType.Visible = true;
            }
            
            txtAccountId.Text = m_connection.AccountId;
            txtRoleId.Text = m_connection.RoleId;

            // NumericUpDown.Value throws ArgumentOutOfRangeException outside Minimum..Maximum,
            // which is 0..3600 for the timeout and 0..65535 for the proxy port.
            numServerTimeout.Value = m_connection.ServerTimeout;
            cbEnvironment.Text = m_connection.ServerUrl;
            txtProxyServer.Text = m_connection.ProxyHost;
            numProxyPort.Value = m_connection.ProxyPort;
            txtProxyUser.Text = m_connection.ProxyUser;
            txtProxyPass.Text = m_connection.ProxyPassword;
        }

        /// <summary>
        /// These strings must match the combo box items added in the constructor, because
        /// StoreProps matches on them; the other methods repeat the same text as literals.
        /// </summary>
        private static class Consts
        {
            public const string Session = "Session";
            public const string Token = "Token";
        }

        /// <summary>
        /// Writes only the credentials of the selected scheme, so the other scheme's values keep
        /// whatever m_connection already held; the shared server and proxy settings are always
        /// written.
        /// </summary>
        protected override void StoreProps()
        {
            if (m_connection == null)
                return;

            switch (cbAuthenticationType.Text)
            {
                case Consts.Session:
                    m_connection.AuthenticationType = NetSuiteConnectionManager.AuthenticationTypes.Session;
                    m_connection.ServerUser = txtIdentityUser.Text;
                    m_connection.ServerPassword = txtIdentityPass.Text;
                    m_connection.ApplicationId = txtApplicationId.Text;
                    break;

                case Consts.Token:
                    m_connection.AuthenticationType = NetSuiteConnectionManager.AuthenticationTypes.Token;
                    m_connection.ConsumerKey = txtConsumerKey.Text;
                    m_connection.ConsumerSecret = txtConsumerSecret.Text;
                    m_connection.TokenId = txtTokenKey.Text;
                    m_connection.TokenSecret = txtTokenSecret.Text;
                    break;
            }

            m_connection.AccountId = txtAccountId.Text;
            m_connection.RoleId = txtRoleId.Text;
            // The decimal casts to int cannot overflow because the controls cap the values at 3600
            // and 65535.
            m_connection.ServerTimeout = (int)numServerTimeout.Value;
            m_connection.ServerUrl = cbEnvironment.Text;
            m_connection.ProxyHost = txtProxyServer.Text;
            m_connection.ProxyPort = (int)numProxyPort.Value;
            m_connection.ProxyUser = txtProxyUser.Text;
            m_connection.ProxyPassword = txtProxyPass.Text;

            var s = m_connection.ConnectionString;
        }

        /// <summary>
        /// Lays out three tabs, General, Advanced and Proxy. The authentication selector starts
        /// hidden and pnlToken starts invisible, matching the Session default. The environment
        /// combo keeps the editable default style, so a URL other than the single listed item can
        /// be typed.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnHelp = new System.Windows.Forms.Button();
            this.tabProxy = new System.Windows.Forms.TabPage();
            this.grpProxy = new System.Windows.Forms.GroupBox();
            this.numProxyPort = new System.Windows.Forms.NumericUpDown();
            this.lblProxyPort = new System.Windows.Forms.Label();
            this.txtProxyServer = new System.Windows.Forms.TextBox();
            this.lblProxyServer = new System.Windows.Forms.Label();
            this.grpProxyCredentials = new System.Windows.Forms.GroupBox();
            this.txtProxyPass = new System.Windows.Forms.TextBox();
            this.lblProxyPass = new System.Windows.Forms.Label();
            this.txtProxyUser = new System.Windows.Forms.TextBox();
            this.lblProxyUser = new System.Windows.Forms.Label();
            this.tabGeneral = new System.Windows.Forms.TabPage();
            this.grpGeneral = new System.Windows.Forms.GroupBox();
            this.txtApplicationId = new System.Windows.Forms.TextBox();
            this.txtAccountId = new System.Windows.Forms.TextBox();
            this.numServerTimeout = new System.Windows.Forms.NumericUpDown();
            this.cbAuthenticationType = new System.Windows.Forms.ComboBox();
            this.lblAccountId = new System.Windows.Forms.Label();
            this.lblApplicationId = new System.Windows.Forms.Label();
            this.lblServerTimeout = new System.Windows.Forms.Label();
            this.txtRoleId = new System.Windows.Forms.TextBox();
            this.btnTest = new System.Windows.Forms.Button();
            this.lblRoleId = new System.Windows.Forms.Label();
            this.grpAuthentication = new System.Windows.Forms.GroupBox();
            this.pnlSession = new System.Windows.Forms.Panel();
            this.lblIdentityUser = new System.Windows.Forms.Label();
            this.txtIdentityUser = new System.Windows.Forms.TextBox();
            this.lblIdentityPass = new System.Windows.Forms.Label();
            this.txtIdentityPass = new System.Windows.Forms.TextBox();
            this.pnlToken = new System.Windows.Forms.Panel();
            this.txtTokenSecret = new System.Windows.Forms.TextBox();
            this.lblTokenSecret = new System.Windows.Forms.Label();
            this.txtTokenKey = new System.Windows.Forms.TextBox();
            this.lblTokenKey = new System.Windows.Forms.Label();
            this.txtConsumerSecret = new System.Windows.Forms.TextBox();
            this.lblConsumerSecret = new System.Windows.Forms.Label();
            this.txtConsumerKey = new System.Windows.Forms.TextBox();
            this.lblConsumerKey = new System.Windows.Forms.Label();
            this.tabControl = new System.Windows.Forms.TabControl();
            this.tabAdvanced = new System.Windows.Forms.TabPage();
            this.cbEnvironment = new System.Windows.Forms.ComboBox();
            this.lblEnvironment = new System.Windows.Forms.Label();
            this.tabProxy.SuspendLayout();
            this.grpProxy.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numProxyPort)).BeginInit();
            this.grpProxyCredentials.SuspendLayout();
            this.tabGeneral.SuspendLayout();
            this.grpGeneral.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numServerTimeout)).BeginInit();
            this.grpAuthentication.SuspendLayout();
            this.pnlSession.SuspendLayout();
            this.pnlToken.SuspendLayout();
            this.tabControl.SuspendLayout();
            this.tabAdvanced.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(185, 321);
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
            this.btnCancel.Location = new System.Drawing.Point(266, 321);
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
            this.btnHelp.Location = new System.Drawing.Point(10, 321);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Size = new System.Drawing.Size(75, 23);
            this.btnHelp.TabIndex = 35;
            this.btnHelp.Text = "Help";
            this.btnHelp.UseVisualStyleBackColor = true;
            this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
            // 
            // tabProxy
            // 
            this.tabProxy.Controls.Add(this.grpProxy);
            this.tabProxy.Location = new System.Drawing.Point(4, 22);
            this.tabProxy.Name = "tabProxy";
            this.tabProxy.Size = new System.Drawing.Size(323, 300);
            this.tabProxy.TabIndex = 2;
            this.tabProxy.Text = "Proxy";
            this.tabProxy.UseVisualStyleBackColor = true;
            // 
            // grpProxy
            // 
            this.grpProxy.Controls.Add(this.numProxyPort);
            this.grpProxy.Controls.Add(this.lblProxyPort);
            this.grpProxy.Controls.Add(this.txtProxyServer);
            this.grpProxy.Controls.Add(this.lblProxyServer);
            this.grpProxy.Controls.Add(this.grpProxyCredentials);
            this.grpProxy.Location = new System.Drawing.Point(5, 15);
            this.grpProxy.Name = "grpProxy";
            this.grpProxy.Size = new System.Drawing.Size(309, 168);
            this.grpProxy.TabIndex = 26;
            this.grpProxy.TabStop = false;
            this.grpProxy.Text = "Proxy Server";
            // 
            // numProxyPort
            // 
            this.numProxyPort.Location = new System.Drawing.Point(243, 36);
            this.numProxyPort.Maximum = new decimal(new int[] {
            65535,
            0,
            0,
            0});
            this.numProxyPort.Name = "numProxyPort";
            this.numProxyPort.Size = new System.Drawing.Size(48, 21);
            this.numProxyPort.TabIndex = 29;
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
            // grpProxyCredentials
            // 
            this.grpProxyCredentials.Controls.Add(this.txtProxyPass);
            this.grpProxyCredentials.Controls.Add(this.lblProxyPass);
            this.grpProxyCredentials.Controls.Add(this.txtProxyUser);
            this.grpProxyCredentials.Controls.Add(this.lblProxyUser);
            this.grpProxyCredentials.Location = new System.Drawing.Point(18, 63);
            this.grpProxyCredentials.Name = "grpProxyCredentials";
            this.grpProxyCredentials.Size = new System.Drawing.Size(273, 90);
            this.grpProxyCredentials.TabIndex = 30;
            this.grpProxyCredentials.TabStop = false;
            this.grpProxyCredentials.Text = "Credentials";
            // 
            // txtProxyPass
            // 
            this.txtProxyPass.Location = new System.Drawing.Point(83, 52);
            this.txtProxyPass.Name = "txtProxyPass";
            this.txtProxyPass.Size = new System.Drawing.Size(170, 21);
            this.txtProxyPass.TabIndex = 34;
            this.txtProxyPass.UseSystemPasswordChar = true;
            // 
            // lblProxyPass
            // 
            this.lblProxyPass.AutoSize = true;
            this.lblProxyPass.Location = new System.Drawing.Point(10, 55);
            this.lblProxyPass.Name = "lblProxyPass";
            this.lblProxyPass.Size = new System.Drawing.Size(57, 13);
            this.lblProxyPass.TabIndex = 33;
            this.lblProxyPass.Text = "Password:";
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
            this.lblProxyUser.Text = "User name:";
            // 
            // tabGeneral
            // 
            this.tabGeneral.Controls.Add(this.grpGeneral);
            this.tabGeneral.Location = new System.Drawing.Point(4, 22);
            this.tabGeneral.Name = "tabGeneral";
            this.tabGeneral.Padding = new System.Windows.Forms.Padding(3);
            this.tabGeneral.Size = new System.Drawing.Size(323, 275);
            this.tabGeneral.TabIndex = 0;
            this.tabGeneral.Text = "General";
            this.tabGeneral.UseVisualStyleBackColor = true;
            // 
            // grpGeneral
            // 
            this.grpGeneral.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.grpGeneral.Controls.Add(this.txtAccountId);
            this.grpGeneral.Controls.Add(this.numServerTimeout);
            this.grpGeneral.Controls.Add(this.cbAuthenticationType);
            this.grpGeneral.Controls.Add(this.lblAccountId);
            this.grpGeneral.Controls.Add(this.lblServerTimeout);
            this.grpGeneral.Controls.Add(this.txtRoleId);
            this.grpGeneral.Controls.Add(this.btnTest);
            this.grpGeneral.Controls.Add(this.lblRoleId);
            this.grpGeneral.Controls.Add(this.grpAuthentication);
            this.grpGeneral.Location = new System.Drawing.Point(5, 15);
            this.grpGeneral.Name = "grpGeneral";
            this.grpGeneral.Size = new System.Drawing.Size(309, 254);
            this.grpGeneral.TabIndex = 3;
            this.grpGeneral.TabStop = false;
            this.grpGeneral.Text = "Server";
            // 
            // txtApplicationId
            // 
            this.txtApplicationId.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.txtApplicationId.Location = new System.Drawing.Point(84, 60);
            this.txtApplicationId.Name = "txtApplicationId";
            this.txtApplicationId.Size = new System.Drawing.Size(170, 21);
            this.txtApplicationId.TabIndex = 13;
            // 
            // txtAccountId
            // 
            this.txtAccountId.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.txtAccountId.Location = new System.Drawing.Point(83, 188);
            this.txtAccountId.Name = "txtAccountId";
            this.txtAccountId.Size = new System.Drawing.Size(104, 21);
            this.txtAccountId.TabIndex = 24;
            // 
            // numServerTimeout
            // 
            this.numServerTimeout.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.numServerTimeout.Location = new System.Drawing.Point(105, 218);
            this.numServerTimeout.Maximum = new decimal(new int[] {
            3600,
            0,
            0,
            0});
            this.numServerTimeout.Name = "numServerTimeout";
            this.numServerTimeout.Size = new System.Drawing.Size(60, 21);
            this.numServerTimeout.TabIndex = 30;
            // 
            // cbAuthenticationType
            // 
            this.cbAuthenticationType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbAuthenticationType.FormattingEnabled = true;
            this.cbAuthenticationType.Location = new System.Drawing.Point(120, 22);
            this.cbAuthenticationType.Name = "cbAuthenticationType";
            this.cbAuthenticationType.Size = new System.Drawing.Size(100, 21);
            this.cbAuthenticationType.TabIndex = 6;
            this.cbAuthenticationType.SelectedIndexChanged += new System.EventHandler(this.cbAuthenticationType_SelectedIndexChanged);
            this.cbAuthenticationType.Visible = false;
            // 
            // lblAccountId
            // 
            this.lblAccountId.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblAccountId.AutoSize = true;
            this.lblAccountId.Location = new System.Drawing.Point(15, 191);
            this.lblAccountId.Name = "lblAccountId";
            this.lblAccountId.Size = new System.Drawing.Size(64, 13);
            this.lblAccountId.TabIndex = 23;
            this.lblAccountId.Text = "Account Id:";
            // 
            // lblApplicationId
            // 
            this.lblApplicationId.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblApplicationId.AutoSize = true;
            this.lblApplicationId.Location = new System.Drawing.Point(-3, 63);
            this.lblApplicationId.Name = "lblApplicationId";
            this.lblApplicationId.Size = new System.Drawing.Size(77, 13);
            this.lblApplicationId.TabIndex = 12;
            this.lblApplicationId.Text = "Application Id:";
            // 
            // lblServerTimeout
            // 
            this.lblServerTimeout.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblServerTimeout.AutoSize = true;
            this.lblServerTimeout.Location = new System.Drawing.Point(15, 220);
            this.lblServerTimeout.Name = "lblServerTimeout";
            this.lblServerTimeout.Size = new System.Drawing.Size(85, 13);
            this.lblServerTimeout.TabIndex = 29;
            this.lblServerTimeout.Text = "Timeout (secs):";
            // 
            // txtRoleId
            // 
            this.txtRoleId.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.txtRoleId.Location = new System.Drawing.Point(245, 188);
            this.txtRoleId.Name = "txtRoleId";
            this.txtRoleId.Size = new System.Drawing.Size(45, 21);
            this.txtRoleId.TabIndex = 26;
            // 
            // btnTest
            // 
            this.btnTest.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnTest.Location = new System.Drawing.Point(189, 218);
            this.btnTest.Name = "btnTest";
            this.btnTest.Size = new System.Drawing.Size(102, 23);
            this.btnTest.TabIndex = 31;
            this.btnTest.Text = "Test Connection";
            this.btnTest.UseVisualStyleBackColor = true;
            this.btnTest.Click += new System.EventHandler(this.btnTest_Click);
            // 
            // lblRoleId
            // 
            this.lblRoleId.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.lblRoleId.AutoSize = true;
            this.lblRoleId.Location = new System.Drawing.Point(193, 191);
            this.lblRoleId.Name = "lblRoleId";
            this.lblRoleId.Size = new System.Drawing.Size(46, 13);
            this.lblRoleId.TabIndex = 25;
            this.lblRoleId.Text = "Role Id:";
            // 
            // grpAuthentication
            // 
            this.grpAuthentication.Controls.Add(this.pnlSession);
            this.grpAuthentication.Controls.Add(this.pnlToken);
            this.grpAuthentication.Location = new System.Drawing.Point(18, 25);
            this.grpAuthentication.Name = "grpAuthentication";
            this.grpAuthentication.Size = new System.Drawing.Size(273, 155);
            this.grpAuthentication.TabIndex = 4;
            this.grpAuthentication.TabStop = false;
            this.grpAuthentication.Text = "Authentication";
            // 
            // pnlSession
            // 
            this.pnlSession.Controls.Add(this.txtApplicationId);
            this.pnlSession.Controls.Add(this.lblIdentityUser);
            this.pnlSession.Controls.Add(this.txtIdentityUser);
            this.pnlSession.Controls.Add(this.lblIdentityPass);
            this.pnlSession.Controls.Add(this.txtIdentityPass);
            this.pnlSession.Controls.Add(this.lblApplicationId);
            this.pnlSession.Location = new System.Drawing.Point(13, 30);
            this.pnlSession.Name = "pnlSession";
            this.pnlSession.Size = new System.Drawing.Size(254, 85);
            this.pnlSession.TabIndex = 7;
            // 
            // lblIdentityUser
            // 
            this.lblIdentityUser.AutoSize = true;
            this.lblIdentityUser.Location = new System.Drawing.Point(-3, 3);
            this.lblIdentityUser.Name = "lblIdentityUser";
            this.lblIdentityUser.Size = new System.Drawing.Size(62, 13);
            this.lblIdentityUser.TabIndex = 8;
            this.lblIdentityUser.Text = "User name:";
            // 
            // txtIdentityUser
            // 
            this.txtIdentityUser.Location = new System.Drawing.Point(84, 0);
            this.txtIdentityUser.Name = "txtIdentityUser";
            this.txtIdentityUser.Size = new System.Drawing.Size(170, 21);
            this.txtIdentityUser.TabIndex = 9;
            // 
            // lblIdentityPass
            // 
            this.lblIdentityPass.AutoSize = true;
            this.lblIdentityPass.Location = new System.Drawing.Point(-3, 33);
            this.lblIdentityPass.Name = "lblIdentityPass";
            this.lblIdentityPass.Size = new System.Drawing.Size(57, 13);
            this.lblIdentityPass.TabIndex = 10;
            this.lblIdentityPass.Text = "Password:";
            // 
            // txtIdentityPass
            // 
            this.txtIdentityPass.Location = new System.Drawing.Point(84, 30);
            this.txtIdentityPass.Name = "txtIdentityPass";
            this.txtIdentityPass.Size = new System.Drawing.Size(170, 21);
            this.txtIdentityPass.TabIndex = 11;
            this.txtIdentityPass.UseSystemPasswordChar = true;
            // 
            // pnlToken
            // 
            this.pnlToken.Controls.Add(this.txtTokenSecret);
            this.pnlToken.Controls.Add(this.lblTokenSecret);
            this.pnlToken.Controls.Add(this.txtTokenKey);
            this.pnlToken.Controls.Add(this.lblTokenKey);
            this.pnlToken.Controls.Add(this.txtConsumerSecret);
            this.pnlToken.Controls.Add(this.lblConsumerSecret);
            this.pnlToken.Controls.Add(this.txtConsumerKey);
            this.pnlToken.Controls.Add(this.lblConsumerKey);
            this.pnlToken.Location = new System.Drawing.Point(13, 30);
            this.pnlToken.Name = "pnlToken";
            this.pnlToken.Size = new System.Drawing.Size(254, 115);
            this.pnlToken.TabIndex = 14;
            this.pnlToken.Visible = false;
            // 
            // txtTokenSecret
            // 
            this.txtTokenSecret.Location = new System.Drawing.Point(100, 90);
            this.txtTokenSecret.Name = "txtTokenSecret";
            this.txtTokenSecret.Size = new System.Drawing.Size(154, 21);
            this.txtTokenSecret.TabIndex = 22;
            this.txtTokenSecret.UseSystemPasswordChar = true;
            // 
            // lblTokenSecret
            // 
            this.lblTokenSecret.AutoSize = true;
            this.lblTokenSecret.Location = new System.Drawing.Point(-3, 93);
            this.lblTokenSecret.Name = "lblTokenSecret";
            this.lblTokenSecret.Size = new System.Drawing.Size(74, 13);
            this.lblTokenSecret.TabIndex = 21;
            this.lblTokenSecret.Text = "Token Secret:";
            // 
            // txtTokenKey
            // 
            this.txtTokenKey.Location = new System.Drawing.Point(100, 60);
            this.txtTokenKey.Name = "txtTokenKey";
            this.txtTokenKey.Size = new System.Drawing.Size(154, 21);
            this.txtTokenKey.TabIndex = 20;
            // 
            // lblTokenKey
            // 
            this.lblTokenKey.AutoSize = true;
            this.lblTokenKey.Location = new System.Drawing.Point(-3, 63);
            this.lblTokenKey.Name = "lblTokenKey";
            this.lblTokenKey.Size = new System.Drawing.Size(54, 13);
            this.lblTokenKey.TabIndex = 19;
            this.lblTokenKey.Text = "Token Id:";
            // 
            // txtConsumerSecret
            // 
            this.txtConsumerSecret.Location = new System.Drawing.Point(100, 30);
            this.txtConsumerSecret.Name = "txtConsumerSecret";
            this.txtConsumerSecret.Size = new System.Drawing.Size(154, 21);
            this.txtConsumerSecret.TabIndex = 18;
            this.txtConsumerSecret.UseSystemPasswordChar = true;
            // 
            // lblConsumerSecret
            // 
            this.lblConsumerSecret.AutoSize = true;
            this.lblConsumerSecret.Location = new System.Drawing.Point(-3, 33);
            this.lblConsumerSecret.Name = "lblConsumerSecret";
            this.lblConsumerSecret.Size = new System.Drawing.Size(93, 13);
            this.lblConsumerSecret.TabIndex = 17;
            this.lblConsumerSecret.Text = "Consumer Secret:";
            // 
            // txtConsumerKey
            // 
            this.txtConsumerKey.Location = new System.Drawing.Point(100, 1);
            this.txtConsumerKey.Name = "txtConsumerKey";
            this.txtConsumerKey.Size = new System.Drawing.Size(154, 21);
            this.txtConsumerKey.TabIndex = 16;
            // 
            // lblConsumerKey
            // 
            this.lblConsumerKey.AutoSize = true;
            this.lblConsumerKey.Location = new System.Drawing.Point(-3, 3);
            this.lblConsumerKey.Name = "lblConsumerKey";
            this.lblConsumerKey.Size = new System.Drawing.Size(80, 13);
            this.lblConsumerKey.TabIndex = 15;
            this.lblConsumerKey.Text = "Consumer Key:";
            // 
            // tabControl
            // 
            this.tabControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tabControl.Controls.Add(this.tabGeneral);
            this.tabControl.Controls.Add(this.tabAdvanced);
            this.tabControl.Controls.Add(this.tabProxy);
            this.tabControl.Location = new System.Drawing.Point(10, 9);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            this.tabControl.Size = new System.Drawing.Size(331, 301);
            this.tabControl.TabIndex = 0;
            // 
            // tabAdvanced
            // 
            this.tabAdvanced.Controls.Add(this.cbEnvironment);
            this.tabAdvanced.Controls.Add(this.lblEnvironment);
            this.tabAdvanced.Location = new System.Drawing.Point(4, 22);
            this.tabAdvanced.Name = "tabAdvanced";
            this.tabAdvanced.Size = new System.Drawing.Size(323, 300);
            this.tabAdvanced.TabIndex = 3;
            this.tabAdvanced.Text = "Advanced";
            this.tabAdvanced.UseVisualStyleBackColor = true;
            // 
            // cbEnvironment
            // 
            this.cbEnvironment.DropDownWidth = 400;
            this.cbEnvironment.FormattingEnabled = true;
            this.cbEnvironment.Items.AddRange(new object[] {
            "https://webservices.netsuite.com"});
            this.cbEnvironment.Location = new System.Drawing.Point(126, 14);
            this.cbEnvironment.Name = "cbEnvironment";
            this.cbEnvironment.Size = new System.Drawing.Size(191, 21);
            this.cbEnvironment.TabIndex = 1;
            // 
            // lblEnvironment
            // 
            this.lblEnvironment.AutoSize = true;
            this.lblEnvironment.Location = new System.Drawing.Point(6, 17);
            this.lblEnvironment.Name = "lblEnvironment";
            this.lblEnvironment.Size = new System.Drawing.Size(114, 13);
            this.lblEnvironment.TabIndex = 0;
            this.lblEnvironment.Text = "Environment URL:";
            // 
            // NetSuiteConnectionManagerForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(350, 351);
            this.Controls.Add(this.tabControl);
            this.Controls.Add(this.btnHelp);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "NetSuiteConnectionManagerForm";
            this.Text = DisplayName;
            this.Load += new System.EventHandler(this.NetSuiteConnectionManagerForm_Load);
            this.tabProxy.ResumeLayout(false);
            this.grpProxy.ResumeLayout(false);
            this.grpProxy.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numProxyPort)).EndInit();
            this.grpProxyCredentials.ResumeLayout(false);
            this.grpProxyCredentials.PerformLayout();
            this.tabGeneral.ResumeLayout(false);
            this.grpGeneral.ResumeLayout(false);
            this.grpGeneral.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numServerTimeout)).EndInit();
            this.grpAuthentication.ResumeLayout(false);
            this.pnlSession.ResumeLayout(false);
            this.pnlSession.PerformLayout();
            this.pnlToken.ResumeLayout(false);
            this.pnlToken.PerformLayout();
            this.tabControl.ResumeLayout(false);
            this.tabAdvanced.ResumeLayout(false);
            this.tabAdvanced.PerformLayout();
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Each txt*, num* and cb* field holds one connection property that LoadProps and
        /// StoreProps copy in opposite directions; the lbl*, grp*, pnl* and tab* fields only
        /// arrange the layout.
        /// </summary>
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.TabPage tabProxy;
        private System.Windows.Forms.GroupBox grpProxy;
        private System.Windows.Forms.Label lblProxyPort;
        private System.Windows.Forms.Label lblProxyServer;
        private System.Windows.Forms.GroupBox grpProxyCredentials;
        private System.Windows.Forms.TextBox txtProxyPass;
        private System.Windows.Forms.Label lblProxyPass;
        private System.Windows.Forms.TextBox txtProxyUser;
        private System.Windows.Forms.Label lblProxyUser;
        private System.Windows.Forms.TabPage tabGeneral;
        private System.Windows.Forms.GroupBox grpGeneral;
        private System.Windows.Forms.NumericUpDown numServerTimeout;
        private System.Windows.Forms.Label lblServerTimeout;
        private System.Windows.Forms.Button btnTest;
        private System.Windows.Forms.GroupBox grpAuthentication;
        private System.Windows.Forms.TextBox txtIdentityPass;
        private System.Windows.Forms.Label lblIdentityPass;
        private System.Windows.Forms.TextBox txtIdentityUser;
        private System.Windows.Forms.Label lblIdentityUser;
        private System.Windows.Forms.TabControl tabControl;
        private System.Windows.Forms.NumericUpDown numProxyPort;
        private System.Windows.Forms.TextBox txtAccountId;
        private System.Windows.Forms.Label lblAccountId;
        private System.Windows.Forms.TextBox txtRoleId;
        private System.Windows.Forms.Label lblRoleId;
        private System.Windows.Forms.TextBox txtProxyServer;
        private System.Windows.Forms.TabPage tabAdvanced;
        private System.Windows.Forms.Label lblEnvironment;
        private System.Windows.Forms.ComboBox cbEnvironment;
        private System.Windows.Forms.TextBox txtApplicationId;
        private System.Windows.Forms.Label lblApplicationId;
        private System.Windows.Forms.Panel pnlToken;
        private System.Windows.Forms.ComboBox cbAuthenticationType;
        private System.Windows.Forms.Panel pnlSession;
        private System.Windows.Forms.TextBox txtTokenSecret;
        private System.Windows.Forms.Label lblTokenSecret;
        private System.Windows.Forms.TextBox txtTokenKey;
        private System.Windows.Forms.Label lblTokenKey;
        private System.Windows.Forms.TextBox txtConsumerSecret;
        private System.Windows.Forms.Label lblConsumerSecret;
        private System.Windows.Forms.TextBox txtConsumerKey;
        private System.Windows.Forms.Label lblConsumerKey;
        private System.Windows.Forms.Button btnHelp;
    }
}
