/*
 * Edits a RabbitMq connection's settings in a dialog. The constructor builds the controls, and the
 * Load handler copies the connection's values into them through LoadProps. Ticking or clearing the
 * SSL box enables or disables the revocation box and client certificate group through UpdateUI.
 * Test Connection first validates the host, then copies the fields into a new connection and runs
 * its connectivity check. The StoreProps override writes the fields back to the connection being
 * edited.
 */
using System;
using System.Windows.Forms;

using Microsoft.SqlServer.Dts.Design;
using Microsoft.SqlServer.Dts.Runtime;

using Microsoft.SqlServer.Graph.Extended;

using Microsoft.DataTransformationServices.Design;

namespace WelreRio.SqlServer.SSIS
{
    [HelpContext("http://www.vendor.example/ssis/rabbitmq-connection")]
    internal sealed class RabbitMqConnectionManagerForm : BaseConnectionForm<WelreRio.RabbitMq.Connection>
    {
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnHelp;
        private System.Windows.Forms.OpenFileDialog selectFileDialog;
        private System.Windows.Forms.TabPage tabConnection;
        private System.Windows.Forms.Label lblConnectionTimeoutInSeconds;
        private System.Windows.Forms.CheckBox cbEncrypt;
        private System.Windows.Forms.TextBox txtVirtualHost;
        private System.Windows.Forms.TextBox txtServer;
        private System.Windows.Forms.Label lblVirtualHost;
        private System.Windows.Forms.NumericUpDown nudConnectionTimeoutInSeconds;
        private System.Windows.Forms.CheckBox cbEnableSslSettings;
        private System.Windows.Forms.Label lblAuthenticationNone;
        private System.Windows.Forms.GroupBox gbClientCertificate;
        private System.Windows.Forms.Button btnBrowse;
        private System.Windows.Forms.TextBox txtClientCertificateFilename;
        private System.Windows.Forms.TextBox txtClientCertificatePassword;
        private System.Windows.Forms.Label lblClientCertificatePassword;
        private System.Windows.Forms.Label lblClientCertificateFilename;
        private System.Windows.Forms.Label lblUserIDCaption;
        private System.Windows.Forms.GroupBox gbCredentials;
        private System.Windows.Forms.TextBox txtPassword;
        private System.Windows.Forms.Label lblPassword;
        private System.Windows.Forms.TextBox txtUserName;
        private System.Windows.Forms.Label lblUserName;
        private System.Windows.Forms.TabControl Tabs;
        private System.Windows.Forms.Button btnTestConnection;

        public RabbitMqConnectionManagerForm(ConnectionManager cm, System.IServiceProvider sp) : base(Res.Connections.RabbitMqIcon, Res.Connections.RabbitMqBanner, BaseForm.OnLoadHandling.None, cm, sp)
        {
            // ==============================
            // Controls created in Front-end
            // ==============================
            InitializeComponent();

            ScaleByDpi();
        }

        private void InitializeComponent()
        {
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnHelp = new System.Windows.Forms.Button();
            this.selectFileDialog = new System.Windows.Forms.OpenFileDialog();
            this.btnTestConnection = new System.Windows.Forms.Button();
            this.tabConnection = new System.Windows.Forms.TabPage();
            this.lblConnectionTimeoutInSeconds = new System.Windows.Forms.Label();
            this.cbEncrypt = new System.Windows.Forms.CheckBox();
            this.txtVirtualHost = new System.Windows.Forms.TextBox();
            this.txtServer = new System.Windows.Forms.TextBox();
            this.lblVirtualHost = new System.Windows.Forms.Label();
            this.nudConnectionTimeoutInSeconds = new System.Windows.Forms.NumericUpDown();
            this.cbEnableSslSettings = new System.Windows.Forms.CheckBox();
            this.lblAuthenticationNone = new System.Windows.Forms.Label();
            this.gbClientCertificate = new System.Windows.Forms.GroupBox();
            this.btnBrowse = new System.Windows.Forms.Button();
            this.txtClientCertificateFilename = new System.Windows.Forms.TextBox();
            this.txtClientCertificatePassword = new System.Windows.Forms.TextBox();
            this.lblClientCertificatePassword = new System.Windows.Forms.Label();
            this.lblClientCertificateFilename = new System.Windows.Forms.Label();
            this.lblUserIDCaption = new System.Windows.Forms.Label();
            this.gbCredentials = new System.Windows.Forms.GroupBox();
            this.txtPassword = new System.Windows.Forms.TextBox();
            this.lblPassword = new System.Windows.Forms.Label();
            this.txtUserName = new System.Windows.Forms.TextBox();
            this.lblUserName = new System.Windows.Forms.Label();
            this.Tabs = new System.Windows.Forms.TabControl();
            this.tabConnection.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudConnectionTimeoutInSeconds)).BeginInit();
            this.gbClientCertificate.SuspendLayout();
            this.gbCredentials.SuspendLayout();
            this.Tabs.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(277, 403);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 102;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(358, 403);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 103;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // btnHelp
            // 
            this.btnHelp.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
            this.btnHelp.Location = new System.Drawing.Point(12, 403);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Size = new System.Drawing.Size(75, 23);
            this.btnHelp.TabIndex = 100;
            this.btnHelp.Text = "Help";
            this.btnHelp.UseVisualStyleBackColor = true;
            this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
            // 
            // selectFileDialog
            // 
            this.selectFileDialog.Filter = "Certificate Files (*.pfx)|*.pfx|All Files (*.*)|*.*";
            // 
            // btnTestConnection
            // 
            this.btnTestConnection.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
            this.btnTestConnection.Location = new System.Drawing.Point(157, 403);
            this.btnTestConnection.Name = "btnTestConnection";
            this.btnTestConnection.Size = new System.Drawing.Size(102, 23);
            this.btnTestConnection.TabIndex = 101;
            this.btnTestConnection.Text = "Test Connection";
            this.btnTestConnection.UseVisualStyleBackColor = true;
            this.btnTestConnection.Click += new System.EventHandler(this.TestConnection);
            // 
            // tabConnection
            // 
            this.tabConnection.Controls.Add(this.lblAuthenticationNone);
            this.tabConnection.Controls.Add(this.cbEnableSslSettings);
            this.tabConnection.Controls.Add(this.txtVirtualHost);
            this.tabConnection.Controls.Add(this.txtServer);
            this.tabConnection.Controls.Add(this.lblVirtualHost);
            this.tabConnection.Controls.Add(this.nudConnectionTimeoutInSeconds);
            this.tabConnection.Controls.Add(this.cbEncrypt);
            this.tabConnection.Controls.Add(this.lblConnectionTimeoutInSeconds);
            this.tabConnection.Controls.Add(this.gbClientCertificate);
            this.tabConnection.Controls.Add(this.lblUserIDCaption);
            this.tabConnection.Controls.Add(this.gbCredentials);
            this.tabConnection.Location = new System.Drawing.Point(4, 22);
            this.tabConnection.Name = "tabConnection";
            this.tabConnection.Padding = new System.Windows.Forms.Padding(3);
            this.tabConnection.Size = new System.Drawing.Size(413, 359);
            this.tabConnection.TabIndex = 0;
            this.tabConnection.Text = "Connection";
            this.tabConnection.UseVisualStyleBackColor = true;
            // 
            // lblConnectionTimeoutInSeconds
            // 
            this.lblConnectionTimeoutInSeconds.AutoSize = true;
            this.lblConnectionTimeoutInSeconds.Location = new System.Drawing.Point(24, 332);
            this.lblConnectionTimeoutInSeconds.Name = "lblConnectionTimeoutInSeconds";
            this.lblConnectionTimeoutInSeconds.Size = new System.Drawing.Size(103, 13);
            this.lblConnectionTimeoutInSeconds.TabIndex = 15;
            this.lblConnectionTimeoutInSeconds.Text = "Connection Timeout";
            // 
            // cbEncrypt
            // 
            this.cbEncrypt.AutoSize = true;
            this.cbEncrypt.Enabled = false;
            this.cbEncrypt.Location = new System.Drawing.Point(21, 203);
            this.cbEncrypt.Name = "cbEncrypt";
            this.cbEncrypt.Size = new System.Drawing.Size(177, 17);
            this.cbEncrypt.TabIndex = 50;
            this.cbEncrypt.Text = "Check certificate revocation list";
            this.cbEncrypt.UseVisualStyleBackColor = true;
            // 
            // txtVirtualHost
            // 
            this.txtVirtualHost.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) 
            | AnchorStyles.Right)));
            this.txtVirtualHost.Location = new System.Drawing.Point(102, 63);
            this.txtVirtualHost.Name = "txtVirtualHost";
            this.txtVirtualHost.Size = new System.Drawing.Size(252, 21);
            this.txtVirtualHost.TabIndex = 20;
            // 
            // txtServer
            // 
            this.txtServer.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) 
            | AnchorStyles.Right)));
            this.txtServer.Location = new System.Drawing.Point(102, 19);
            this.txtServer.Name = "txtServer";
            this.txtServer.Size = new System.Drawing.Size(252, 21);
            this.txtServer.TabIndex = 10;
            // 
            // lblVirtualHost
            // 
            this.lblVirtualHost.AutoSize = true;
            this.lblVirtualHost.Location = new System.Drawing.Point(18, 63);
            this.lblVirtualHost.Name = "lblVirtualHost";
            this.lblVirtualHost.Size = new System.Drawing.Size(66, 13);
            this.lblVirtualHost.TabIndex = 51;
            this.lblVirtualHost.Text = "Virtual Host";
            // 
            // nudConnectionTimeoutInSeconds
            // 
            this.nudConnectionTimeoutInSeconds.Location = new System.Drawing.Point(133, 330);
            this.nudConnectionTimeoutInSeconds.Maximum = new decimal(new int[] {
            3600,
            0,
            0,
            0});
            this.nudConnectionTimeoutInSeconds.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
            this.nudConnectionTimeoutInSeconds.Name = "nudConnectionTimeoutInSeconds";
            this.nudConnectionTimeoutInSeconds.Size = new System.Drawing.Size(65, 21);
            this.nudConnectionTimeoutInSeconds.TabIndex = 70;
            this.nudConnectionTimeoutInSeconds.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
            this.nudConnectionTimeoutInSeconds.Value = new decimal(new int[] {
            10,
            0,
            0,
            0});
            // 
            // cbEnableSslSettings
            // 
            this.cbEnableSslSettings.AutoSize = true;
            this.cbEnableSslSettings.Location = new System.Drawing.Point(21, 180);
            this.cbEnableSslSettings.Name = "cbEnableSslSettings";
            this.cbEnableSslSettings.Size = new System.Drawing.Size(64, 17);
            this.cbEnableSslSettings.TabIndex = 40;
            this.cbEnableSslSettings.Text = "Enable";
            this.cbEnableSslSettings.UseVisualStyleBackColor = true;
            this.cbEnableSslSettings.CheckedChanged += new System.EventHandler(this.cbTrustServerCertificate_CheckedChanged);
            // 
            // lblAuthenticationNone
            // 
            this.lblAuthenticationNone.AutoSize = true;
            this.lblAuthenticationNone.ForeColor = System.Drawing.SystemColors.HotTrack;
            this.lblAuthenticationNone.Location = new System.Drawing.Point(101, 43);
            this.lblAuthenticationNone.Name = "lblAuthenticationNone";
            this.lblAuthenticationNone.Size = new System.Drawing.Size(104, 13);
            this.lblAuthenticationNone.TabIndex = 54;
            this.lblAuthenticationNone.Text = "Leave blank for 'none'";
            // 
            // gbClientCertificate
            // 
            this.gbClientCertificate.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) 
            | AnchorStyles.Right)));
            this.gbClientCertificate.Controls.Add(this.btnBrowse);
            this.gbClientCertificate.Controls.Add(this.txtClientCertificateFilename);
            this.gbClientCertificate.Controls.Add(this.txtClientCertificatePassword);
            this.gbClientCertificate.Controls.Add(this.lblClientCertificatePassword);
            this.gbClientCertificate.Controls.Add(this.lblClientCertificateFilename);
            this.gbClientCertificate.Enabled = false;
            this.gbClientCertificate.Location = new System.Drawing.Point(21, 226);
            this.gbClientCertificate.Name = "gbClientCertificate";
            this.gbClientCertificate.Size = new System.Drawing.Size(370, 95);
            this.gbClientCertificate.TabIndex = 60;
            this.gbClientCertificate.TabStop = false;
            this.gbClientCertificate.Text = "Client Certificate";
            // 
            // btnBrowse
            // 
            this.btnBrowse.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Right)));
            this.btnBrowse.Location = new System.Drawing.Point(305, 28);
            this.btnBrowse.Name = "btnBrowse";
            this.btnBrowse.Size = new System.Drawing.Size(28, 23);
            this.btnBrowse.TabIndex = 44;
            this.btnBrowse.Text = "...";
            this.btnBrowse.UseVisualStyleBackColor = true;
            this.btnBrowse.Click += new System.EventHandler(this.btnSelectPfx_Click);
            // 
            // txtClientCertificateFilename
            // 
            this.txtClientCertificateFilename.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) 
            | AnchorStyles.Left) 
            | AnchorStyles.Right)));
            this.txtClientCertificateFilename.Location = new System.Drawing.Point(81, 29);
            this.txtClientCertificateFilename.Name = "txtClientCertificateFilename";
            this.txtClientCertificateFilename.Size = new System.Drawing.Size(217, 21);
            this.txtClientCertificateFilename.TabIndex = 62;
            // 
            // txtClientCertificatePassword
            // 
            this.txtClientCertificatePassword.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) 
            | AnchorStyles.Left) 
            | AnchorStyles.Right)));
            this.txtClientCertificatePassword.Location = new System.Drawing.Point(81, 60);
            this.txtClientCertificatePassword.Name = "txtClientCertificatePassword";
            this.txtClientCertificatePassword.Size = new System.Drawing.Size(252, 21);
            this.txtClientCertificatePassword.TabIndex = 66;
            this.txtClientCertificatePassword.UseSystemPasswordChar = true;
            // 
            // lblClientCertificatePassword
            // 
            this.lblClientCertificatePassword.AutoSize = true;
            this.lblClientCertificatePassword.Location = new System.Drawing.Point(9, 63);
            this.lblClientCertificatePassword.Name = "lblClientCertificatePassword";
            this.lblClientCertificatePassword.Size = new System.Drawing.Size(66, 13);
            this.lblClientCertificatePassword.TabIndex = 7;
            this.lblClientCertificatePassword.Text = "Password";
            // 
            // lblClientCertificateFilename
            // 
            this.lblClientCertificateFilename.AutoSize = true;
            this.lblClientCertificateFilename.Location = new System.Drawing.Point(9, 32);
            this.lblClientCertificateFilename.Name = "lblClientCertificateFilename";
            this.lblClientCertificateFilename.Size = new System.Drawing.Size(51, 13);
            this.lblClientCertificateFilename.TabIndex = 4;
            this.lblClientCertificateFilename.Text = "Notice";
            // 
            // lblUserIDCaption
            // 
            this.lblUserIDCaption.AutoSize = true;
            this.lblUserIDCaption.Location = new System.Drawing.Point(18, 19);
            this.lblUserIDCaption.Name = "lblUserIDCaption";
            this.lblUserIDCaption.Size = new System.Drawing.Size(33, 13);
            this.lblUserIDCaption.TabIndex = 1;
            this.lblUserIDCaption.Text = "Host";
            // 
            // gbCredentials
            // 
            this.gbCredentials.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Left) 
            | AnchorStyles.Right)));
            this.gbCredentials.Controls.Add(this.txtPassword);
            this.gbCredentials.Controls.Add(this.lblPassword);
            this.gbCredentials.Controls.Add(this.txtUserName);
            this.gbCredentials.Controls.Add(this.lblUserName);
            this.gbCredentials.Location = new System.Drawing.Point(21, 91);
            this.gbCredentials.Name = "gbCredentials";
            this.gbCredentials.Size = new System.Drawing.Size(370, 79);
            this.gbCredentials.TabIndex = 30;
            this.gbCredentials.TabStop = false;
            this.gbCredentials.Text = "Credentials";
            // 
            // txtPassword
            // 
            this.txtPassword.Location = new System.Drawing.Point(81, 47);
            this.txtPassword.Name = "txtPassword";
            this.txtPassword.Size = new System.Drawing.Size(252, 21);
            this.txtPassword.TabIndex = 34;
            this.txtPassword.UseSystemPasswordChar = true;
            // 
            // lblPassword
            // 
            this.lblPassword.AutoSize = true;
            this.lblPassword.Location = new System.Drawing.Point(9, 50);
            this.lblPassword.Name = "lblPassword";
            this.lblPassword.Size = new System.Drawing.Size(57, 13);
            this.lblPassword.TabIndex = 11;
            this.lblPassword.Text = "Password";
            // 
            // txtUserName
            // 
            this.txtUserName.Location = new System.Drawing.Point(81, 21);
            this.txtUserName.Name = "txtUserName";
            this.txtUserName.Size = new System.Drawing.Size(252, 21);
            this.txtUserName.TabIndex = 32;
            // 
            // lblUserName
            // 
            this.lblUserName.AutoSize = true;
            this.lblUserName.Location = new System.Drawing.Point(9, 24);
            this.lblUserName.Name = "lblUserName";
            this.lblUserName.Size = new System.Drawing.Size(59, 13);
            this.lblUserName.TabIndex = 8;
            this.lblUserName.Text = "Username";
            // 
            // Tabs
            // 
            this.Tabs.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) 
            | AnchorStyles.Left) 
            | AnchorStyles.Right)));
            this.Tabs.Controls.Add(this.tabConnection);
            this.Tabs.Location = new System.Drawing.Point(12, 12);
            this.Tabs.Name = "Tabs";
            this.Tabs.SelectedIndex = 0;
            this.Tabs.Size = new System.Drawing.Size(421, 385);
            this.Tabs.TabIndex = 0;
            // 
            // RabbitMqConnectionManagerForm
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(443, 432);
            this.Controls.Add(this.Tabs);
            this.Controls.Add(this.btnTestConnection);
            this.Controls.Add(this.btnOK);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnHelp);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.MinimizeBox = false;
            this.Name = "RabbitMqConnectionManagerForm";
            this.Text = DisplayName;
            this.Load += new System.EventHandler(this.RabbitMqConnectionManagerForm_Load);
            this.tabConnection.ResumeLayout(false);
            this.tabConnection.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudConnectionTimeoutInSeconds)).EndInit();
            this.gbClientCertificate.ResumeLayout(false);
            this.gbClientCertificate.PerformLayout();
            this.gbCredentials.ResumeLayout(false);
            this.gbCredentials.PerformLayout();
            this.Tabs.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        // Form initialization
        private void RabbitMqConnectionManagerForm_Load(object sender, EventArgs e)
        {
            // This runs at Load rather than in the constructor because the caller sets the
            // dialog's Connection after constructing the form and before showing it.
            LoadProps();
        }

        private void UpdateUI()
        {
            // Both controls follow the SSL box. This runs only from its CheckedChanged event, so
            // when SSL stays off they keep the disabled state set in InitializeComponent.
            cbEncrypt.Enabled = cbEnableSslSettings.Checked;
            gbClientCertificate.Enabled = cbEnableSslSettings.Checked;
        }

        protected override bool IsValid()
        {
            bool success = true;

            string error = string.Empty;
            Control errorControl = null;
            TabPage errorTabPage = null;

            // Only the host is required; every other field may be left empty.
            if (string.IsNullOrEmpty(txtServer.Text))
            {
                errorTabPage = tabConnection;
                errorControl = txtServer;
                error = Res.Connections.InvalidServerHost;
                success = false;
            }

            // The tab holding the faulty control is selected first, so the control that gets focus
            // is visible when the message appears.
            if (!success)
            {
                Tabs.SelectedTab = errorTabPage;
                errorControl.Focus();
                UtilsUI.ShowException(error);
            }

            return success;
        }

        private async void TestConnection(object sender, EventArgs e)
        {
            // IsValid has already shown the error, so the handler just stops here.
            if (!IsValid())
            {
                return;
            }

            RabbitMq.Connection testConnection = null;

            try
            {
                // The test uses a new connection object, so unsaved edits never reach the edited
                // connection; OK or Cancel still decides that.
                testConnection = new RabbitMq.Connection();
                StoreProps(testConnection);

                await UtilsUI.TestConnection(btnTestConnection, testConnection.VerifyConnectivity, testConnection.Close);
            }
            catch (Exception ex)
            {
                // An async void handler cannot pass exceptions back to its caller, so failures
                // from building or testing the connection are shown here instead.
                UtilsUI.ShowException(ex);
            }
        }

        private void cbTrustServerCertificate_CheckedChanged(object sender, EventArgs e)
        {
            UpdateUI();
        }

        // Load connection properties from connection manager
        private void LoadProps()
        {
            // With no connection set, the controls keep their designer defaults, for example a 10
            // second timeout.
            if (m_connection == null)
            {
                return;
            }

            txtServer.Text = m_connection.HostAndPort;
            txtVirtualHost.Text = m_connection.VirtualHost;
            txtUserName.Text = m_connection.Username;
            txtPassword.Text = m_connection.Password;
            // NumericUpDown throws ArgumentOutOfRangeException for values outside its 1 to 3600
            // range, so a stored timeout of 0 fails here.
            nudConnectionTimeoutInSeconds.Value = (decimal)m_connection.ServerTimeoutInSeconds;
            // Setting Checked raises CheckedChanged only when the value changes. A true value
            // therefore triggers UpdateUI and enables the SSL controls, while false leaves them
            // disabled.
            cbEnableSslSettings.Checked = m_connection.SslEnabled;
            cbEncrypt.Checked = m_connection.CheckClientCertificateRevocation;

            txtClientCertificateFilename.Text = m_connection.ClientCertificatePath;
            txtClientCertificatePassword.Text = m_connection.ClientCertificatePassword;
        }

        private void StoreProps(WelreRio.RabbitMq.Connection connection)
        {
            connection.HostAndPort = txtServer.Text;
            connection.VirtualHost = txtVirtualHost.Text;

            connection.Username = txtUserName.Text;
            connection.Password = txtPassword.Text;

            // The control shows no decimal places, so its value is already whole; 10 becomes 10.
            connection.ServerTimeoutInSeconds = Convert.ToInt32(nudConnectionTimeoutInSeconds.Value);
            connection.SslEnabled = cbEnableSslSettings.Checked;
            connection.CheckClientCertificateRevocation = cbEncrypt.Checked;

            connection.ClientCertificatePath = txtClientCertificateFilename.Text;
            connection.ClientCertificatePassword = txtClientCertificatePassword.Text;

            var connectionString = connection.ConnectionString;
        }

        // Saves connection properties to connection manager
        protected override void StoreProps()
        {
            // If there is no connection to edit, nothing is saved.
            if (m_connection == null)
            {
                return;
            }

            StoreProps(m_connection);
        }

        private void btnSelectPfx_Click(object sender, EventArgs e)
        {
            // The dialog opens on the current path. The box changes only on OK, so Cancel keeps
            // the old value.
            selectFileDialog.FileName = txtClientCertificateFilename.Text;
            if (selectFileDialog.ShowDialog() == DialogResult.OK)
            {
                txtClientCertificateFilename.Text = selectFileDialog.FileName;
            }
        }
    }
}
