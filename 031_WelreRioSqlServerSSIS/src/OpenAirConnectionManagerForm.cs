/*
 * Modal editor for a WelreRio.NetSuite.OpenAir.Connection, with General, Advanced and Proxy tabs
 * whose controls map field for field onto the connection's properties. The Load event fills the
 * controls from m_connection; StoreProps writes them back through StoreConnectionProps, which Test
 * Connection also uses. IsValid and StoreProps override hooks of the base form, which also
 * supplies m_connection and m_connectionManager. Test Connection fills a separate independent
 * connection, so testing never alters m_connection.
 */
using System;
using System.Drawing;
using Microsoft.SqlServer.Dts.Runtime;
using WelreRio.NetSuite.OpenAir;
using System.Windows.Forms;

namespace WelreRio.SqlServer.SSIS
{
    [Microsoft.SqlServer.Dts.Design.HelpContext("http://www.welrerio.com/ssis/openair-connection")]
    internal sealed class OpenAirConnectionManagerForm : WelreRio.SqlServer.SSIS.BaseConnectionForm<WelreRio.NetSuite.OpenAir.Connection>
    {
        private Button btnOK;
        private Button btnCancel;
        private TabPage tpProxy;
        private GroupBox grpProxy;
        private NumericUpDown nudProxyPort;
        private Label lblProxyPort;
        private Label lblProxyHost;
        private GroupBox grpAuthenticationProxy;
        private TextBox tbProxyPassword;
        private Label lblProxyPassword;
        private TextBox tbProxyUser;
        private Label lblProxyUser;
        private TabPage tpGeneral;
        private GroupBox grpServer;
        private NumericUpDown nudTimeout;
        private Label lblConnectionTimeout;
        private Button btnConnect;
        private GroupBox grpAuthentication;
        private TextBox tbPassword;
        private Label lblPassword;
        private TextBox tbUsername;
        private Label lblUsername;
        private TabControl tbcMain;
        private TextBox tbApiKey;
        private Label lblApiKey;
        private TextBox tbCompany;
        private Label lblCompany;
        private TextBox tbProxyHost;
        private TabPage tpAdvanced;
        private Label lblApiNamespace;
        private TextBox tbApiNamespace;
        private Label lblServerHost;
        private TextBox tbServerHost;
        private Button btnHelp;

        /// <summary>
        /// The icon and banner go to the base form; loading of values is done by OnFormLoad, which
        /// InitializeComponent wires to Load.
        /// </summary>
        public OpenAirConnectionManagerForm(ConnectionManager a_connection, IServiceProvider a_serviceProvider)
            : base(Res.Connections.OpenAirIcon, Res.Connections.OpenAirBanner, BaseForm.OnLoadHandling.None, a_connection, a_serviceProvider)
        {
            InitializeComponent();

            ScaleByDpi();
        }

        /// <summary>
        /// Builds the layout; the proxy port range is 0 to 65535 and the timeout range 0 to 3600,
        /// since NumericUpDown minimums default to 0.
        /// </summary>
        private void InitializeComponent()
        {
            btnOK = new Button();
            btnCancel = new Button();
            btnHelp = new Button();
            tpProxy = new TabPage();
            grpProxy = new GroupBox();
            nudProxyPort = new NumericUpDown();
            lblProxyPort = new Label();
            tbProxyHost = new TextBox();
            lblProxyHost = new Label();
            grpAuthenticationProxy = new GroupBox();
            tbProxyPassword = new TextBox();
            lblProxyPassword = new Label();
            tbProxyUser = new TextBox();
            lblProxyUser = new Label();
            tpGeneral = new TabPage();
            grpServer = new GroupBox();
            tbServerHost = new TextBox();
            lblServerHost = new Label();
            tbCompany = new TextBox();
            nudTimeout = new NumericUpDown();
            lblConnectionTimeout = new Label();
            lblCompany = new Label();
            btnConnect = new Button();
            grpAuthentication = new GroupBox();
            tbPassword = new TextBox();
            lblPassword = new Label();
            tbUsername = new TextBox();
            lblUsername = new Label();
            tbApiKey = new TextBox();
            lblApiKey = new Label();
            tbcMain = new TabControl();
            tpAdvanced = new TabPage();
            tbApiNamespace = new TextBox();
            lblApiNamespace = new Label();
            this.tpProxy.SuspendLayout();
            this.grpProxy.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudProxyPort)).BeginInit();
            this.grpAuthenticationProxy.SuspendLayout();
            this.tpGeneral.SuspendLayout();
            this.grpServer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudTimeout)).BeginInit();
            this.grpAuthentication.SuspendLayout();
            this.tbcMain.SuspendLayout();
            this.tpAdvanced.SuspendLayout();
            base.SuspendLayout();
            this.btnOK.Anchor = ((AnchorStyles)(AnchorStyles.Bottom | AnchorStyles.Right));
            this.btnOK.DialogResult = DialogResult.OK;
            this.btnOK.Location = new Point(185, 309);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new Size(75, 23);
            this.btnOK.TabIndex = 41;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            this.btnCancel.Anchor = ((AnchorStyles)(AnchorStyles.Bottom | AnchorStyles.Right));
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(266, 309);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(75, 23);
            this.btnCancel.TabIndex = 42;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
            this.btnHelp.Anchor = ((AnchorStyles)(AnchorStyles.Bottom | AnchorStyles.Left));
            this.btnHelp.Location = new Point(10, 309);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Size = new Size(75, 23);
            this.btnHelp.TabIndex = 40;
            this.btnHelp.Text = "Help";
            this.btnHelp.UseVisualStyleBackColor = true;
            this.btnHelp.Click += new EventHandler(this.btnHelp_Click);
            this.tpProxy.Controls.Add(this.grpProxy);
            this.tpProxy.Location = new Point(4, 22);
            this.tpProxy.Name = "tpProxy";
            this.tpProxy.Size = new Size(323, 263);
            this.tpProxy.TabIndex = 2;
            this.tpProxy.Text = "Proxy";
            this.tpProxy.UseVisualStyleBackColor = true;
            this.grpProxy.Controls.Add(this.nudProxyPort);
            this.grpProxy.Controls.Add(this.lblProxyPort);
            this.grpProxy.Controls.Add(this.tbProxyHost);
            this.grpProxy.Controls.Add(this.lblProxyHost);
            this.grpProxy.Controls.Add(this.grpAuthenticationProxy);
            this.grpProxy.Location = new Point(5, 15);
            this.grpProxy.Name = "grpProxy";
            this.grpProxy.Size = new Size(309, 168);
            this.grpProxy.TabIndex = 26;
            this.grpProxy.TabStop = false;
            this.grpProxy.Text = "Proxy";
            this.nudProxyPort.Location = new Point(243, 36);
            this.nudProxyPort.Maximum = new decimal(new int[]
            {
            65535,
            0,
            0,
            0});
            this.nudProxyPort.Name = "nudProxyPort";
            this.nudProxyPort.Size = new Size(48, 21);
            this.nudProxyPort.TabIndex = 30;
            this.lblProxyPort.AutoSize = true;
            this.lblProxyPort.Location = new Point(240, 20);
            this.lblProxyPort.Name = "lblProxyPort";
            this.lblProxyPort.Size = new Size(31, 13);
            this.lblProxyPort.TabIndex = 29;
            this.lblProxyPort.Text = "Port";
            this.tbProxyHost.Location = new Point(18, 36);
            this.tbProxyHost.Name = "tbProxyHost";
            this.tbProxyHost.Size = new Size(219, 21);
            this.tbProxyHost.TabIndex = 28;
            this.lblProxyHost.AutoSize = true;
            this.lblProxyHost.Location = new Point(15, 20);
            this.lblProxyHost.Name = "lblProxyHost";
            this.lblProxyHost.Size = new Size(33, 13);
            this.lblProxyHost.TabIndex = 27;
            this.lblProxyHost.Text = "Host";
            this.grpAuthenticationProxy.Controls.Add(this.tbProxyPassword);
            this.grpAuthenticationProxy.Controls.Add(this.lblProxyPassword);
            this.grpAuthenticationProxy.Controls.Add(this.tbProxyUser);
            this.grpAuthenticationProxy.Controls.Add(this.lblProxyUser);
            this.grpAuthenticationProxy.Location = new Point(18, 63);
            this.grpAuthenticationProxy.Name = "grpAuthenticationProxy";
            this.grpAuthenticationProxy.Size = new Size(273, 95);
            this.grpAuthenticationProxy.TabIndex = 31;
            this.grpAuthenticationProxy.TabStop = false;
            this.grpAuthenticationProxy.Text = "Authentication";
            this.tbProxyPassword.Location = new Point(83, 52);
            this.tbProxyPassword.Name = "tbProxyPassword";
            this.tbProxyPassword.Size = new Size(170, 21);
            this.tbProxyPassword.TabIndex = 35;
            this.tbProxyPassword.UseSystemPasswordChar = true;
            this.lblProxyPassword.AutoSize = true;
            this.lblProxyPassword.Location = new Point(10, 55);
            this.lblProxyPassword.Name = "lblProxyPassword";
            this.lblProxyPassword.Size = new Size(57, 13);
            this.lblProxyPassword.TabIndex = 34;
            this.lblProxyPassword.Text = "Password";
            this.tbProxyUser.Location = new Point(83, 22);
            this.tbProxyUser.Name = "tbProxyUser";
            this.tbProxyUser.Size = new Size(170, 21);
            this.tbProxyUser.TabIndex = 33;
            this.lblProxyUser.AutoSize = true;
            this.lblProxyUser.Location = new Point(10, 25);
            this.lblProxyUser.Name = "lblProxyUser";
            this.lblProxyUser.Size = new Size(62, 13);
            this.lblProxyUser.TabIndex = 32;
            this.lblProxyUser.Text = "Username";
            this.tpGeneral.Controls.Add(this.grpServer);
            this.tpGeneral.Location = new Point(4, 22);
            this.tpGeneral.Name = "tpGeneral";
            this.tpGeneral.Padding = new Padding(3);
            this.tpGeneral.Size = new Size(323, 263);
            this.tpGeneral.TabIndex = 0;
            this.tpGeneral.Text = "General";
            this.tpGeneral.UseVisualStyleBackColor = true;
            this.grpServer.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right));
            this.grpServer.Controls.Add(this.tbServerHost);
            this.grpServer.Controls.Add(this.lblServerHost);
            this.grpServer.Controls.Add(this.tbCompany);
            this.grpServer.Controls.Add(this.nudTimeout);
            this.grpServer.Controls.Add(this.lblConnectionTimeout);
            this.grpServer.Controls.Add(this.lblCompany);
            this.grpServer.Controls.Add(this.btnConnect);
            this.grpServer.Controls.Add(this.grpAuthentication);
            this.grpServer.Controls.Add(this.tbApiKey);
            this.grpServer.Controls.Add(this.lblApiKey);
            this.grpServer.Location = new Point(5, 15);
            this.grpServer.Name = "grpServer";
            this.grpServer.Size = new Size(309, 242);
            this.grpServer.TabIndex = 1;
            this.grpServer.TabStop = false;
            this.grpServer.Text = "Server";
            this.tbServerHost.Location = new Point(65, 27);
            this.tbServerHost.Name = "tbServerHost";
            this.tbServerHost.Size = new Size(226, 21);
            this.tbServerHost.TabIndex = 3;
            this.lblServerHost.AutoSize = true;
            this.lblServerHost.Location = new Point(16, 30);
            this.lblServerHost.Name = "lblServerHost";
            this.lblServerHost.Size = new Size(43, 13);
            this.lblServerHost.TabIndex = 2;
            this.lblServerHost.Text = "Server:";
            this.tbCompany.Location = new Point(101, 176);
            this.tbCompany.Name = "tbCompany";
            this.tbCompany.Size = new Size(170, 21);
            this.tbCompany.TabIndex = 12;
            this.nudTimeout.Anchor = ((AnchorStyles)(AnchorStyles.Bottom | AnchorStyles.Left));
            this.nudTimeout.Location = new Point(105, 205);
            this.nudTimeout.Maximum = new decimal(new int[]
            {
            3600,
            0,
            0,
            0});
            this.nudTimeout.Name = "nudTimeout";
            this.nudTimeout.Size = new Size(60, 21);
            this.nudTimeout.TabIndex = 14;
            this.lblConnectionTimeout.Anchor = ((AnchorStyles)(AnchorStyles.Bottom | AnchorStyles.Left));
            this.lblConnectionTimeout.AutoSize = true;
            this.lblConnectionTimeout.Location = new Point(15, 207);
            this.lblConnectionTimeout.Name = "lblConnectionTimeout";
            this.lblConnectionTimeout.Size = new Size(85, 13);
            this.lblConnectionTimeout.TabIndex = 13;
            this.lblConnectionTimeout.Text = "Server Timeout:";
            this.lblCompany.AutoSize = true;
            this.lblCompany.Location = new Point(36, 179);
            this.lblCompany.Name = "lblCompany";
            this.lblCompany.Size = new Size(56, 13);
            this.lblCompany.TabIndex = 11;
            this.lblCompany.Text = "Company:";
            this.btnConnect.Anchor = ((AnchorStyles)(AnchorStyles.Bottom | AnchorStyles.Left));
            this.btnConnect.Location = new Point(189, 205);
            this.btnConnect.Name = "btnConnect";
            this.btnConnect.Size = new Size(102, 23);
            this.btnConnect.TabIndex = 15;
            this.btnConnect.Text = "Test Connection";
            this.btnConnect.UseVisualStyleBackColor = true;
            this.btnConnect.Click += new EventHandler(this.btnConnect_Click);
            this.grpAuthentication.Controls.Add(this.tbPassword);
            this.grpAuthentication.Controls.Add(this.lblPassword);
            this.grpAuthentication.Controls.Add(this.tbUsername);
            this.grpAuthentication.Controls.Add(this.lblUsername);
            this.grpAuthentication.Location = new Point(18, 54);
            this.grpAuthentication.Name = "grpAuthentication";
            this.grpAuthentication.Size = new Size(273, 90);
            this.grpAuthentication.TabIndex = 4;
            this.grpAuthentication.TabStop = false;
            this.grpAuthentication.Text = "Authentication";
            this.tbPassword.Location = new Point(83, 54);
            this.tbPassword.Name = "tbPassword";
            this.tbPassword.Size = new Size(170, 21);
            this.tbPassword.TabIndex = 8;
            this.tbPassword.UseSystemPasswordChar = true;
            this.lblPassword.AutoSize = true;
            this.lblPassword.Location = new Point(10, 57);
            this.lblPassword.Name = "lblPassword";
            this.lblPassword.Size = new Size(57, 13);
            this.lblPassword.TabIndex = 7;
            this.lblPassword.Text = "Password";
            this.tbUsername.Location = new Point(83, 24);
            this.tbUsername.Name = "tbUsername";
            this.tbUsername.Size = new Size(170, 21);
            this.tbUsername.TabIndex = 6;
            this.lblUsername.AutoSize = true;
            this.lblUsername.Location = new Point(10, 27);
            this.lblUsername.Name = "lblUsername";
            this.lblUsername.Size = new Size(62, 13);
            this.lblUsername.TabIndex = 5;
            this.lblUsername.Text = "Username";
            this.tbApiKey.Location = new Point(101, 150);
            this.tbApiKey.Name = "tbApiKey";
            this.tbApiKey.Size = new Size(170, 21);
            this.tbApiKey.TabIndex = 10;
            this.tbApiKey.UseSystemPasswordChar = true;
            this.lblApiKey.AutoSize = true;
            this.lblApiKey.Location = new Point(36, 153);
            this.lblApiKey.Name = "lblApiKey";
            this.lblApiKey.Size = new Size(49, 13);
            this.lblApiKey.TabIndex = 9;
            this.lblApiKey.Text = "API Key:";
            this.tbcMain.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom) | AnchorStyles.Left) | AnchorStyles.Right));
            this.tbcMain.Controls.Add(this.tpGeneral);
            this.tbcMain.Controls.Add(this.tpAdvanced);
            this.tbcMain.Controls.Add(this.tpProxy);
            this.tbcMain.Location = new Point(10, 9);
            this.tbcMain.Name = "tbcMain";
            this.tbcMain.SelectedIndex = 0;
            this.tbcMain.Size = new Size(331, 289);
            this.tbcMain.TabIndex = 0;
            this.tpAdvanced.Controls.Add(this.tbApiNamespace);
            this.tpAdvanced.Controls.Add(this.lblApiNamespace);
            this.tpAdvanced.Location = new Point(4, 22);
            this.tpAdvanced.Name = "tpAdvanced";
            this.tpAdvanced.Size = new Size(323, 263);
            this.tpAdvanced.TabIndex = 3;
            this.tpAdvanced.Text = "Advanced";
            this.tpAdvanced.UseVisualStyleBackColor = true;
            this.tbApiNamespace.Location = new Point(110, 9);
            this.tbApiNamespace.Name = "tbApiNamespace";
            this.tbApiNamespace.Size = new Size(130, 21);
            this.tbApiNamespace.TabIndex = 17;
            this.lblApiNamespace.AutoSize = true;
            this.lblApiNamespace.Location = new Point(8, 12);
            this.lblApiNamespace.Name = "lblApiNamespace";
            this.lblApiNamespace.Size = new Size(86, 13);
            this.lblApiNamespace.TabIndex = 16;
            this.lblApiNamespace.Text = "API Namespace:";
            base.AcceptButton = this.btnOK;
            base.AutoScaleDimensions = new SizeF(6f, 13f);
            base.AutoScaleMode = AutoScaleMode.Font;
            base.CancelButton = this.btnCancel;
            base.ClientSize = new Size(350, 338);
            base.Controls.Add(this.tbcMain);
            base.Controls.Add(this.btnHelp);
            base.Controls.Add(this.btnCancel);
            base.Controls.Add(this.btnOK);
            this.Font = new Font("Microsoft Sans Serif", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
            base.FormBorderStyle = FormBorderStyle.FixedSingle;
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            base.Name = "ConnectionManagerForm";
            this.Text = base.DisplayName;
            base.Load += new EventHandler(this.OnFormLoad);
            this.tpProxy.ResumeLayout(false);
            this.grpProxy.ResumeLayout(false);
            this.grpProxy.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudProxyPort)).EndInit();
            this.grpAuthenticationProxy.ResumeLayout(false);
            this.grpAuthenticationProxy.PerformLayout();
            this.tpGeneral.ResumeLayout(false);
            this.grpServer.ResumeLayout(false);
            this.grpServer.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.nudTimeout)).EndInit();
            this.grpAuthentication.ResumeLayout(false);
            this.grpAuthentication.PerformLayout();
            this.tbcMain.ResumeLayout(false);
            this.tpAdvanced.ResumeLayout(false);
            this.tpAdvanced.PerformLayout();
            base.ResumeLayout(false);
        }

        /// <summary>
        /// Filling happens on Load rather than in the constructor, so the connection assigned to
        /// the form after construction is the one shown.
        /// </summary>
        private void OnFormLoad(object a_sender, EventArgs e)
        {
            LoadProps();
        }

        /// <summary>
        /// Checks server host, username, password, API key and company in that fixed order,
        /// stopping at the first empty one; API namespace and the proxy fields are optional.
        /// Example: host filled and username empty gives InvalidServerUser, and focus moves to
        /// tbUsername.
        /// </summary>
        protected override bool IsValid()
        {
            bool l_result = false;
            string l_error = string.Empty;
            Control l_control = null;

            if (string.IsNullOrEmpty(tbServerHost.Text))
            {
                l_control = tbServerHost;
                l_error = Res.Connections.InvalidServerHost;
            }
            else if (string.IsNullOrEmpty(tbUsername.Text))
            {
                l_control = tbUsername;
                l_error = Res.Connections.InvalidServerUser;
            }
            else if (string.IsNullOrEmpty(tbPassword.Text))
            {
                l_control = tbPassword;
                l_error = Res.Connections.InvalidServerPwd;
            }
            else if (string.IsNullOrEmpty(tbApiKey.Text))
            {
                l_control = tbApiKey;
                l_error = Res.Connections.InvalidApiKey;
            }
            else if (string.IsNullOrEmpty(tbCompany.Text))
            {
                l_control = tbCompany;
                l_error = Res.Connections.InvalidOrganization;
            }
            else
            {
                l_result = true;
            }

            if (!l_result)
            {
                UtilsUI.ShowException(l_error);
                // l_control is never null here, because every failing branch sets it together with
                // l_error.
                l_control.Focus();
            }


            return l_result;

        }

        /// <summary>
        /// An async void handler: it writes the current fields into a fresh independent connection
        /// and connects with that, leaving m_connection unchanged whatever the outcome.
        /// </summary>
        private async void btnConnect_Click(object a_sender, EventArgs e)
        {
            WelreRio.NetSuite.OpenAir.Connection independentConnection = (WelreRio.NetSuite.OpenAir.Connection)UtilsUI.AcquireIndependentConnection(m_connectionManager);
            string l_connectionString = StoreConnectionProps(independentConnection);

            // An empty connection string ends the test silently, with no message.
            if (string.IsNullOrEmpty(l_connectionString))
                return;

            try
            {
                // Connect runs on a thread-pool thread so the dialog stays responsive; the await
                // resumes on the UI thread, and an exception from Connect is rethrown there and
                // caught below.
                await System.Threading.Tasks.Task.Run(delegate { ((BaseConnection)independentConnection).Connect(); });

                UtilsUI.ShowMessage(Res.Connections.ConnectionSuccess, "Open Air Connection", MessageBoxIcon.Asterisk);
            }
            catch (Exception ex)
            {
                // The failure resource text is joined directly with the exception message.
                UtilsUI.ShowException(Res.Connections.ConnectionFailure + ex.Message);
            }
        }

        private void LoadProps()
        {
            // With no connection the controls keep their designer defaults.
            if (m_connection == null)
                return;

            tbServerHost.Text = m_connection.ServerHost;
            tbUsername.Text = m_connection.ServerUser;
            tbPassword.Text = m_connection.ServerPassword;
            tbApiNamespace.Text = m_connection.APINamespace;
            tbApiKey.Text = m_connection.APIKey;
            tbCompany.Text = m_connection.Company;
            // NumericUpDown.Value throws ArgumentOutOfRangeException for values outside its range,
            // so a stored timeout above 3600 or a proxy port above 65535 fails here.
            nudTimeout.Value = m_connection.ServerTimeout;
            tbProxyHost.Text = m_connection.ProxyHost;
            nudProxyPort.Value = m_connection.ProxyPort;
            tbProxyUser.Text = m_connection.ProxyUser;
            tbProxyPassword.Text = m_connection.ProxyPassword;
        }

        protected override void StoreProps()
        {
            if (m_connection == null)
                return;

            // The connection string returned by StoreConnectionProps is not used here; only the
            // property writes matter.
            StoreConnectionProps(m_connection);
        }

        /// <summary>Writes the fields into the given connection and returns its connection string.</summary>
        private string StoreConnectionProps(WelreRio.NetSuite.OpenAir.Connection connection)
        {
            connection.ServerHost = tbServerHost.Text;
            connection.ServerUser = tbUsername.Text;
            connection.ServerPassword = tbPassword.Text;
            connection.APINamespace = tbApiNamespace.Text;
            connection.APIKey = tbApiKey.Text;
            connection.Company = tbCompany.Text;
            // DecimalPlaces stays at its default of 0, so these values are whole numbers and the
            // int casts lose nothing.
            connection.ServerTimeout = (int)nudTimeout.Value;
            connection.ProxyHost = tbProxyHost.Text;
            connection.ProxyPort = (int)nudProxyPort.Value;
            connection.ProxyUser = tbProxyUser.Text;
            connection.ProxyPassword = tbProxyPassword.Text;

            // Read only after every setter has run, so the string reflects all fields just
            // written.
            return connection.ConnectionString;
        }
    }
}
