/*
 * Provides the modal editor for an OpenAir connection, built on BaseConnectionForm<Connection>. On
 * Load, RestoreProps copies the connection's properties into the Server, Behavior and Proxy tabs.
 * IsValid and StoreProps override hooks of the base form: one rejects the first empty required
 * field, the other copies control values back into m_connection. The Test Connection button runs
 * Connect off the UI thread and reports the outcome on the button itself.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using Microsoft.SqlServer.Dts.Design;
using Microsoft.SqlServer.Dts.Runtime;
using WelreRio.NetSuite.OpenAir;
using System.Threading.Tasks;
using System.Drawing;

namespace WelreRio.SqlServer.SSIS
{
    [HelpContextAttribute("http://www.welrerio.example/ssis/openair-connection")]
    internal sealed class OpenAirConnectionManagerForm : BaseConnectionForm<Connection>
    {
        /// <summary>
        /// Controls created in InitializeComponent. grpCredentials and grpProxyCredentials sit on
        /// tabServer, txtServerNamespace on tabBehavior, and the proxy fields on tabConnection.
        /// </summary>
        private Button btnOK;
        private Button btnCancel;
        private TabPage tabConnection;
        private GroupBox grpServer;
        private NumericUpDown nudProxyPort;
        private Label lblProxyPort;
        private Label lblProxyHost;
        private GroupBox grpProxy;
        private TextBox txtProxyPassword;
        private Label lblProxyPassword;
        private TextBox txtProxyUser;
        private Label lblProxyUser;
        private TabPage tabServer;
        private GroupBox grpCredentials;
        private NumericUpDown nudServerTimeout;
        private Label lblServerTimeout;
        private Button btnTest;
        private GroupBox grpProxyCredentials;
        private TextBox txtServerPassword;
        private Label lblServerPassword;
        private TextBox txtServerUser;
        private Label lblServerUser;
        private TabControl tabControl;
        private TextBox txtServerAPIKey;
        private Label lblServerAPIKey;
        private TextBox txtServerOrg;
        private Label lblServerOrg;
        private TextBox txtProxyHost;
        private TabPage tabBehavior;
        private Label lblServerNamespace;
        private TextBox txtServerNamespace;
        private Label lblServerHost;
        private TextBox txtServerHost;
        private Button btnHelp;

        /// <summary>
        /// ScaleByDpi runs after InitializeComponent so that the controls it resizes already exist.
        /// </summary>
        public OpenAirConnectionManagerForm(ConnectionManager connectionManager, IServiceProvider serviceProvider)
            : base(Res.Connections.OpenAirIcon, Res.Connections.OpenAirBanner, OnLoadHandling.None, connectionManager, serviceProvider)
        {
            InitializeComponent();
            ScaleByDpi();
        }

        /// <summary>
        /// Builds the layout with child layouts suspended and the NumericUpDown controls inside
        /// BeginInit/EndInit, then resumes them in reverse nesting. nudProxyPort is limited to
        /// 0–65535 and nudServerTimeout to 0–3600. The form's caption comes from DisplayName.
        /// </summary>
        private void InitializeComponent()
        {
            btnOK = new Button();
            btnCancel = new Button();
            btnHelp = new Button();
            tabConnection = new TabPage();
            grpServer = new GroupBox();
            nudProxyPort = new NumericUpDown();
            lblProxyPort = new Label();
            txtProxyHost = new TextBox();
            lblProxyHost = new Label();
            grpProxy = new GroupBox();
            txtProxyPassword = new TextBox();
            lblProxyPassword = new Label();
            txtProxyUser = new TextBox();
            lblProxyUser = new Label();
            tabServer = new TabPage();
            grpCredentials = new GroupBox();
            txtServerHost = new TextBox();
            lblServerHost = new Label();
            txtServerOrg = new TextBox();
            nudServerTimeout = new NumericUpDown();
            lblServerTimeout = new Label();
            lblServerOrg = new Label();
            btnTest = new Button();
            grpProxyCredentials = new GroupBox();
            txtServerPassword = new TextBox();
            lblServerPassword = new Label();
            txtServerUser = new TextBox();
            lblServerUser = new Label();
            txtServerAPIKey = new TextBox();
            lblServerAPIKey = new Label();
            tabControl = new TabControl();
            tabBehavior = new TabPage();
            txtServerNamespace = new TextBox();
            lblServerNamespace = new Label();
            tabConnection.SuspendLayout();
            grpServer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)nudProxyPort).BeginInit();
            grpProxy.SuspendLayout();
            tabServer.SuspendLayout();
            grpCredentials.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)nudServerTimeout).BeginInit();
            grpProxyCredentials.SuspendLayout();
            tabControl.SuspendLayout();
            tabBehavior.SuspendLayout();
            SuspendLayout();
            // 
            // btnOK
            // 
            btnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnOK.DialogResult = DialogResult.OK;
            btnOK.Location = new System.Drawing.Point(185, 309);
            btnOK.Name = "btnOK";
            btnOK.Size = new System.Drawing.Size(75, 23);
            btnOK.TabIndex = 41;
            btnOK.Text = "OK";
            btnOK.UseVisualStyleBackColor = true;
            btnOK.Click += new EventHandler(btnOK_Click);
            // 
            // btnCancel
            // 
            btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.Location = new System.Drawing.Point(266, 309);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new System.Drawing.Size(75, 23);
            btnCancel.TabIndex = 42;
            btnCancel.Text = "Cancel";
            btnCancel.UseVisualStyleBackColor = true;
            btnCancel.Click += new EventHandler(btnCancel_Click);
            // 
            // btnHelp
            // 
            btnHelp.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            btnHelp.Location = new System.Drawing.Point(10, 309);
            btnHelp.Name = "btnHelp";
            btnHelp.Size = new System.Drawing.Size(75, 23);
            btnHelp.TabIndex = 40;
            btnHelp.Text = "Help";
            btnHelp.UseVisualStyleBackColor = true;
            btnHelp.Click += new EventHandler(btnHelp_Click);
            // 
            // tabConnection
            // 
            tabConnection.Controls.Add(grpServer);
            tabConnection.Location = new System.Drawing.Point(4, 22);
            tabConnection.Name = "tabConnection";
            tabConnection.Size = new System.Drawing.Size(323, 263);
            tabConnection.TabIndex = 2;
            tabConnection.Text = "Proxy";
            tabConnection.UseVisualStyleBackColor = true;
            // 
            // grpServer
            // 
            grpServer.Controls.Add(nudProxyPort);
            grpServer.Controls.Add(lblProxyPort);
            grpServer.Controls.Add(txtProxyHost);
            grpServer.Controls.Add(lblProxyHost);
            grpServer.Controls.Add(grpProxy);
            grpServer.Location = new System.Drawing.Point(5, 15);
            grpServer.Name = "grpServer";
            grpServer.Size = new System.Drawing.Size(309, 168);
            grpServer.TabIndex = 26;
            grpServer.TabStop = false;
            grpServer.Text = "Connection";
            // 
            // nudProxyPort
            // 
            nudProxyPort.Location = new System.Drawing.Point(243, 36);
            nudProxyPort.Maximum = new decimal(new int[] { 65535, 0, 0, 0 });
            nudProxyPort.Name = "nudProxyPort";
            nudProxyPort.Size = new System.Drawing.Size(48, 21);
            nudProxyPort.TabIndex = 30;
            // 
            // lblProxyPort
            // 
            lblProxyPort.AutoSize = true;
            lblProxyPort.Location = new System.Drawing.Point(240, 20);
            lblProxyPort.Name = "lblProxyPort";
            lblProxyPort.Size = new System.Drawing.Size(31, 13);
            lblProxyPort.TabIndex = 29;
            lblProxyPort.Text = "Port number";
            // 
            // txtProxyHost
            // 
            txtProxyHost.Location = new System.Drawing.Point(18, 36);
            txtProxyHost.Name = "txtProxyHost";
            txtProxyHost.Size = new System.Drawing.Size(219, 21);
            txtProxyHost.TabIndex = 28;
            // 
            // lblProxyHost
            // 
            lblProxyHost.AutoSize = true;
            lblProxyHost.Location = new System.Drawing.Point(15, 20);
            lblProxyHost.Name = "lblProxyHost";
            lblProxyHost.Size = new System.Drawing.Size(33, 13);
            lblProxyHost.TabIndex = 27;
            lblProxyHost.Text = "URL";
            // 
            // grpProxy
            // 
            grpProxy.Controls.Add(txtProxyPassword);
            grpProxy.Controls.Add(lblProxyPassword);
            grpProxy.Controls.Add(txtProxyUser);
            grpProxy.Controls.Add(lblProxyUser);
            grpProxy.Location = new System.Drawing.Point(18, 63);
            grpProxy.Name = "grpProxy";
            grpProxy.Size = new System.Drawing.Size(273, 95);
            grpProxy.TabIndex = 31;
            grpProxy.TabStop = false;
            grpProxy.Text = "Login";
            // 
            // txtProxyPassword
            // 
            txtProxyPassword.Location = new System.Drawing.Point(83, 52);
            txtProxyPassword.Name = "txtProxyPassword";
            txtProxyPassword.Size = new System.Drawing.Size(170, 21);
            txtProxyPassword.TabIndex = 35;
            txtProxyPassword.UseSystemPasswordChar = true;
            // 
            // lblProxyPassword
            // 
            lblProxyPassword.AutoSize = true;
            lblProxyPassword.Location = new System.Drawing.Point(10, 55);
            lblProxyPassword.Name = "lblProxyPassword";
            lblProxyPassword.Size = new System.Drawing.Size(57, 13);
            lblProxyPassword.TabIndex = 34;
            lblProxyPassword.Text = "Password";
            // 
            // txtProxyUser
            // 
            txtProxyUser.Location = new System.Drawing.Point(83, 22);
            txtProxyUser.Name = "txtProxyUser";
            txtProxyUser.Size = new System.Drawing.Size(170, 21);
            txtProxyUser.TabIndex = 33;
            // 
            // lblProxyUser
            // 
            lblProxyUser.AutoSize = true;
            lblProxyUser.Location = new System.Drawing.Point(10, 25);
            lblProxyUser.Name = "lblProxyUser";
            lblProxyUser.Size = new System.Drawing.Size(62, 13);
            lblProxyUser.TabIndex = 32;
            lblProxyUser.Text = "User name";
            // 
            // tabServer
            // 
            tabServer.Controls.Add(grpCredentials);
            tabServer.Location = new System.Drawing.Point(4, 22);
            tabServer.Name = "tabServer";
            tabServer.Padding = new System.Windows.Forms.Padding(3);
            tabServer.Size = new System.Drawing.Size(323, 263);
            tabServer.TabIndex = 0;
            tabServer.Text = "Server";
            tabServer.UseVisualStyleBackColor = true;
            // 
            // grpCredentials
            // 
            grpCredentials.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            grpCredentials.Controls.Add(txtServerHost);
            grpCredentials.Controls.Add(lblServerHost);
            grpCredentials.Controls.Add(txtServerOrg);
            grpCredentials.Controls.Add(nudServerTimeout);
            grpCredentials.Controls.Add(lblServerTimeout);
            grpCredentials.Controls.Add(lblServerOrg);
            grpCredentials.Controls.Add(btnTest);
            grpCredentials.Controls.Add(grpProxyCredentials);
            grpCredentials.Controls.Add(txtServerAPIKey);
            grpCredentials.Controls.Add(lblServerAPIKey);
            grpCredentials.Location = new System.Drawing.Point(5, 15);
            grpCredentials.Name = "grpCredentials";
            grpCredentials.Size = new System.Drawing.Size(309, 242);
            grpCredentials.TabIndex = 1;
            grpCredentials.TabStop = false;
            grpCredentials.Text = "OpenAir";
            // 
            // txtServerHost
            // 
            txtServerHost.Location = new System.Drawing.Point(65, 27);
            txtServerHost.Name = "txtServerHost";
            txtServerHost.Size = new System.Drawing.Size(226, 21);
            txtServerHost.TabIndex = 3;
            // 
            // lblServerHost
            // 
            lblServerHost.AutoSize = true;
            lblServerHost.Location = new System.Drawing.Point(16, 30);
            lblServerHost.Name = "lblServerHost";
            lblServerHost.Size = new System.Drawing.Size(43, 13);
            lblServerHost.TabIndex = 2;
            lblServerHost.Text = "Address";
            // 
            // txtServerOrg
            // 
            txtServerOrg.Location = new System.Drawing.Point(101, 176);
            txtServerOrg.Name = "txtServerOrg";
            txtServerOrg.Size = new System.Drawing.Size(170, 21);
            txtServerOrg.TabIndex = 12;
            // 
            // nudServerTimeout
            // 
            nudServerTimeout.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            nudServerTimeout.Location = new System.Drawing.Point(105, 205);
            nudServerTimeout.Maximum = new decimal(new int[] { 3600, 0, 0, 0 });
            nudServerTimeout.Name = "nudServerTimeout";
            nudServerTimeout.Size = new System.Drawing.Size(60, 21);
            nudServerTimeout.TabIndex = 14;
            // 
            // lblServerTimeout
            // 
            lblServerTimeout.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            lblServerTimeout.AutoSize = true;
            lblServerTimeout.Location = new System.Drawing.Point(15, 207);
            lblServerTimeout.Name = "lblServerTimeout";
            lblServerTimeout.Size = new System.Drawing.Size(85, 13);
            lblServerTimeout.TabIndex = 13;
            lblServerTimeout.Text = "Server Timeout";
            // 
            // lblServerOrg
            // 
            lblServerOrg.AutoSize = true;
            lblServerOrg.Location = new System.Drawing.Point(36, 179);
            lblServerOrg.Name = "lblServerOrg";
            lblServerOrg.Size = new System.Drawing.Size(56, 13);
            lblServerOrg.TabIndex = 11;
            lblServerOrg.Text = "Company";
            // 
            // btnTest
            // 
            btnTest.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            btnTest.Location = new System.Drawing.Point(189, 205);
            btnTest.Name = "btnTest";
            btnTest.Size = new System.Drawing.Size(102, 23);
            btnTest.TabIndex = 15;
            btnTest.Text = "Test Connection";
            btnTest.UseVisualStyleBackColor = true;
            btnTest.Click += new EventHandler(btnTest_Click);
            // 
            // grpProxyCredentials
            // 
            grpProxyCredentials.Controls.Add(txtServerPassword);
            grpProxyCredentials.Controls.Add(lblServerPassword);
            grpProxyCredentials.Controls.Add(txtServerUser);
            grpProxyCredentials.Controls.Add(lblServerUser);
            grpProxyCredentials.Location = new System.Drawing.Point(18, 54);
            grpProxyCredentials.Name = "grpProxyCredentials";
            grpProxyCredentials.Size = new System.Drawing.Size(273, 90);
            grpProxyCredentials.TabIndex = 4;
            grpProxyCredentials.TabStop = false;
            grpProxyCredentials.Text = "Login";
            // 
            // txtServerPassword
            // 
            txtServerPassword.Location = new System.Drawing.Point(83, 54);
            txtServerPassword.Name = "txtServerPassword";
            txtServerPassword.Size = new System.Drawing.Size(170, 21);
            txtServerPassword.TabIndex = 8;
            txtServerPassword.UseSystemPasswordChar = true;
            // 
            // lblServerPassword
            // 
            lblServerPassword.AutoSize = true;
            lblServerPassword.Location = new System.Drawing.Point(10, 57);
            lblServerPassword.Name = "lblServerPassword";
            lblServerPassword.Size = new System.Drawing.Size(57, 13);
            lblServerPassword.TabIndex = 7;
            lblServerPassword.Text = "Password";
            // 
            // txtServerUser
            // 
            txtServerUser.Location = new System.Drawing.Point(83, 24);
            txtServerUser.Name = "txtServerUser";
            txtServerUser.Size = new System.Drawing.Size(170, 21);
            txtServerUser.TabIndex = 6;
            // 
            // lblServerUser
            // 
            lblServerUser.AutoSize = true;
            lblServerUser.Location = new System.Drawing.Point(10, 27);
            lblServerUser.Name = "lblServerUser";
            lblServerUser.Size = new System.Drawing.Size(62, 13);
            lblServerUser.TabIndex = 5;
            lblServerUser.Text = "User name";
            // 
            // txtServerAPIKey
            // 
            txtServerAPIKey.Location = new System.Drawing.Point(101, 150);
            txtServerAPIKey.Name = "txtServerAPIKey";
            txtServerAPIKey.Size = new System.Drawing.Size(170, 21);
            txtServerAPIKey.TabIndex = 10;
            txtServerAPIKey.UseSystemPasswordChar = true;
            // 
            // lblServerAPIKey
            // 
            lblServerAPIKey.AutoSize = true;
            lblServerAPIKey.Location = new System.Drawing.Point(36, 153);
            lblServerAPIKey.Name = "lblServerAPIKey";
            lblServerAPIKey.Size = new System.Drawing.Size(49, 13);
            lblServerAPIKey.TabIndex = 9;
            lblServerAPIKey.Text = "API Key";
            // 
            // tabControl
            // 
            tabControl.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            tabControl.Controls.Add(tabServer);
            tabControl.Controls.Add(tabBehavior);
            tabControl.Controls.Add(tabConnection);
            tabControl.Location = new System.Drawing.Point(10, 9);
            tabControl.Name = "tabControl";
            tabControl.SelectedIndex = 0;
            tabControl.Size = new System.Drawing.Size(331, 289);
            tabControl.TabIndex = 0;
            // 
            // tabBehavior
            // 
            tabBehavior.Controls.Add(txtServerNamespace);
            tabBehavior.Controls.Add(lblServerNamespace);
            tabBehavior.Location = new System.Drawing.Point(4, 22);
            tabBehavior.Name = "tabBehavior";
            tabBehavior.Size = new System.Drawing.Size(323, 263);
            tabBehavior.TabIndex = 3;
            tabBehavior.Text = "Behavior";
            tabBehavior.UseVisualStyleBackColor = true;
            // 
            // txtServerNamespace
            // 
            txtServerNamespace.Location = new System.Drawing.Point(110, 9);
            txtServerNamespace.Name = "txtServerNamespace";
            txtServerNamespace.Size = new System.Drawing.Size(130, 21);
            txtServerNamespace.TabIndex = 17;
            // 
            // lblServerNamespace
            // 
            lblServerNamespace.AutoSize = true;
            lblServerNamespace.Location = new System.Drawing.Point(8, 12);
            lblServerNamespace.Name = "lblServerNamespace";
            lblServerNamespace.Size = new System.Drawing.Size(86, 13);
            lblServerNamespace.TabIndex = 16;
            lblServerNamespace.Text = "Text case format";
            // 
            // OpenAirConnectionManagerForm
            // 
            AcceptButton = btnOK;
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            CancelButton = btnCancel;
            ClientSize = new System.Drawing.Size(350, 338);
            Controls.Add(tabControl);
            Controls.Add(btnHelp);
            Controls.Add(btnCancel);
            Controls.Add(btnOK);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            FormBorderStyle = FormBorderStyle.FixedSingle;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "OpenAirConnectionManagerForm";
            Text = DisplayName;
            Load += new EventHandler(OpenAirConnectionManagerForm_Load);
            tabConnection.ResumeLayout(false);
            grpServer.ResumeLayout(false);
            grpServer.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)nudProxyPort).EndInit();
            grpProxy.ResumeLayout(false);
            grpProxy.PerformLayout();
            tabServer.ResumeLayout(false);
            grpCredentials.ResumeLayout(false);
            grpCredentials.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)nudServerTimeout).EndInit();
            grpProxyCredentials.ResumeLayout(false);
            grpProxyCredentials.PerformLayout();
            tabControl.ResumeLayout(false);
            tabBehavior.ResumeLayout(false);
            tabBehavior.PerformLayout();
            ResumeLayout(false);
        }

        /// <summary>
        /// Controls are filled on Load rather than in the constructor, because Connection is
        /// assigned after the form is built.
        /// </summary>
        private void OpenAirConnectionManagerForm_Load(object sender, EventArgs e)
        {
            RestoreProps();
        }

        /// <summary>
        /// Only host, user, password, API key and company are required; namespace, timeout and
        /// proxy fields are not checked.
        /// </summary>
        protected override bool IsValid()
        {
            bool isValid = false;
            string message = string.Empty;
            Control control = null;
            // Checks stop at the first empty field. For example, with a host but no user name, the
            // InvalidServerUser message is shown and txtServerUser gets focus.
            if (string.IsNullOrEmpty(txtServerHost.Text))
            {
                control = txtServerHost;
                message = Res.Connections.InvalidServerHost;
            }
            else if (string.IsNullOrEmpty(txtServerUser.Text))
            {
                control = txtServerUser;
                message = Res.Connections.InvalidServerUser;
            }
            else if (string.IsNullOrEmpty(txtServerPassword.Text))
            {
                control = txtServerPassword;
                message = Res.Connections.InvalidServerPwd;
            }
            else if (string.IsNullOrEmpty(txtServerAPIKey.Text))
            {
                control = txtServerAPIKey;
                message = Res.Connections.InvalidApiKey;
            }
            else if (string.IsNullOrEmpty(txtServerOrg.Text))
            {
                control = txtServerOrg;
                message = Res.Connections.InvalidOrganization;
            }
            else
            {
                isValid = true;
            }

            // control is always set when isValid is false, since every failing branch assigns it.
            if (!isValid)
            {
                UtilsUI.ShowException(message);
                control.Focus();
            }
            return isValid;
        }

        /// <summary>
        /// async void keeps the UI responsive. The button is disabled for the whole test so clicks
        /// cannot start overlapping tests.
        /// </summary>
        private async void btnTest_Click(object sender, EventArgs e)
        {
            btnTest.Text = Res.Connections.Testing;
            btnTest.Enabled = false;
            try
            {
                // The tested connection is acquired from ConnectionManager, not from m_connection,
                // so edits not yet stored by StoreProps are not part of this test.
                Connection independentConnection = (Connection)UtilsUI.AcquireIndependentConnection(ConnectionManager);
                // Connect runs on a pool thread; the continuation resumes on the UI thread, where
                // the button text can be changed.
                await Task.Run(() => independentConnection.Connect());
                btnTest.Text = Res.Connections.OK;
                // Leaves "OK" visible for one second before finally restores the button.
                await Task.Delay(1000);
            }
            catch (Exception ex)
            {
                btnTest.Text = Res.Connections.Failed;
                UtilsUI.ShowException(ex.Message);
            }
            finally
            {
                // Runs on success and failure alike; after a failure this happens once the
                // exception message returns.
                btnTest.Text = Res.Connections.Test;
                btnTest.Enabled = true;
            }
        }

        /// <summary>Set the window's controls based on the connection's properties.</summary>
        private void RestoreProps()
        {
            // With no connection assigned, the controls keep their designer defaults.
            if (null == m_connection)
                return;
            txtServerHost.Text = m_connection.ServerHost;
            txtServerUser.Text = m_connection.ServerUser;
            txtServerPassword.Text = m_connection.ServerPassword;
            txtServerNamespace.Text = m_connection.APINamespace;
            txtServerAPIKey.Text = m_connection.APIKey;
            txtServerOrg.Text = m_connection.Company;
            // NumericUpDown.Value throws ArgumentOutOfRangeException for a stored timeout outside
            // 0–3600 or a proxy port outside 0–65535.
            nudServerTimeout.Value = m_connection.ServerTimeout;
            txtProxyHost.Text = m_connection.ProxyHost;
            nudProxyPort.Value = m_connection.ProxyPort;
            txtProxyUser.Text = m_connection.ProxyUser;
            txtProxyPassword.Text = m_connection.ProxyPassword;
        }

        /// <summary>Saves the window's control values into the connection's properties.</summary>
        override protected void StoreProps()
        {
            if (null == m_connection)
                return;
            m_connection.ServerHost = txtServerHost.Text;
            m_connection.ServerUser = txtServerUser.Text;
            m_connection.ServerPassword = txtServerPassword.Text;
            m_connection.APINamespace = txtServerNamespace.Text;
            m_connection.APIKey = txtServerAPIKey.Text;
            m_connection.Company = txtServerOrg.Text;
            // The decimal values are cast to int. They fit because the controls' maxima are 3600
            // and 65535.
            m_connection.ServerTimeout = (int)nudServerTimeout.Value;
            m_connection.ProxyHost = txtProxyHost.Text;
            m_connection.ProxyPort = (int)nudProxyPort.Value;
            m_connection.ProxyUser = txtProxyUser.Text;
            m_connection.ProxyPassword = txtProxyPassword.Text;
            string s = m_connection.ConnectionString;
        }
    }
}
