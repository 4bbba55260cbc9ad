/*
 * A dialog for editing a Dynamics AX connection. On load it copies the assigned Connection's
 * properties into text boxes across two tabs, and StoreProps writes them back using the same
 * pairing. AxConnectionManagerUI sets Connection after constructing the form and before showing
 * it, so the Load handler can read it. The Try button writes the current text into a second
 * connection and calls Connect on a thread-pool thread. The tab control is removed from the form
 * until that call finishes.
 */
namespace WelreRio.SqlServer.SSIS
{
    using WelreRio.Dynamics.AX;
    using Microsoft.DataTransformationServices.Controls;
    using Microsoft.DataTransformationServices.Design;
    using Microsoft.SqlServer.Dts.Design;
    using Microsoft.SqlServer.Dts.Runtime;
    using System;
    using System.Drawing;
    using System.Runtime.CompilerServices;
    using System.Threading.Tasks;
    using System.Windows.Forms;

    [HelpContext("http://www.help.example/ssis/dynamics-ax-connection")]
    sealed internal class AxConnectionManagerForm : BaseConnectionForm<Connection>
    {
        private Button btnOK;
        private Button btnCancel;
        private TabPage tabStats;
        private GroupBox gbServerInfo;
        private Label label3;
        private Label label1;
        private TabPage tabServer;
        private GroupBox gbServer;
        private Button btnTest;
        private TextBox txtServerDomain;
        private Label label7;
        private TextBox txtServerUser;
        private Label label9;
        private TabControl tab;
        private TextBox textBox2;
        private TextBox txtProxyPassword;
        private TextBox txtProxyUser;
        private TextBox txtObjectServer;
        private Label label8;
        private Label label4;
        private TextBox txtUserID;
        private Label label2;
        private TextBox txtCompany;
        private TextBox txtConfiguration;
        private Label label10;
        private TextBox txtLanguage;
        private Label label11;
        private Button btnDataSource;

        public AxConnectionManagerForm(ConnectionManager cm, IServiceProvider serviceProvider)
            : base(Res.Connections.DynamicsIcon, Res.Connections.AxBanner, OnLoadHandling.None, cm, serviceProvider)
        {
            // The controls must exist before ScaleByDpi runs, so component creation comes first.
            InitializeComponent();

            ScaleByDpi();
        }

        private void InitializeComponent()
        {
            btnOK = new Button();
            btnCancel = new Button();
            btnDataSource = new Button();
            tabStats = new TabPage();
            txtUserID = new TextBox();
            txtLanguage = new TextBox();
            txtCompany = new TextBox();
            label11 = new Label();
            txtObjectServer = new TextBox();
            label8 = new Label();
            label4 = new Label();
            label2 = new Label();
            gbServerInfo = new GroupBox();
            txtConfiguration = new TextBox();
            label10 = new Label();
            label3 = new Label();
            label1 = new Label();
            tabServer = new TabPage();
            gbServer = new GroupBox();
            txtServerDomain = new TextBox();
            label7 = new Label();
            btnTest = new Button();
            txtServerUser = new TextBox();
            label9 = new Label();
            tab = new TabControl();
            textBox2 = new TextBox();
            txtProxyPassword = new TextBox();
            txtProxyUser = new TextBox();
            tabStats.SuspendLayout();
            gbServerInfo.SuspendLayout();
            tabServer.SuspendLayout();
            gbServer.SuspendLayout();
            tab.SuspendLayout();
            SuspendLayout();
            // 
            // btnOK
            // 
            btnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnOK.DialogResult = DialogResult.OK;
            btnOK.Location = new Point(149, 264);
            btnOK.Name = "btnOK";
            btnOK.Size = new Size(75, 23);
            btnOK.TabIndex = 46;
            btnOK.Text = Res.Forms.OK;
            btnOK.UseVisualStyleBackColor = true;
            btnOK.Click += new EventHandler(btnOK_Click);
            // 
            // btnCancel
            // 
            btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.Location = new Point(230, 264);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new Size(75, 23);
            btnCancel.TabIndex = 47;
            btnCancel.Text = Res.Forms.Cancel;
            btnCancel.UseVisualStyleBackColor = true;
            btnCancel.Click += new EventHandler(btnCancel_Click);
            // 
            // btnDataSource
            // 
            btnDataSource.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            btnDataSource.Location = new Point(10, 264);
            btnDataSource.Name = "btnDataSource";
            btnDataSource.Size = new Size(75, 23);
            btnDataSource.TabIndex = 45;
            btnDataSource.Text = Res.Forms.Help;
            btnDataSource.UseVisualStyleBackColor = true;
            btnDataSource.Click += new EventHandler(btnHelp_Click);
            // 
            // tabStats
            // 
            tabStats.Controls.Add(txtUserID);
            tabStats.Controls.Add(txtLanguage);
            tabStats.Controls.Add(txtCompany);
            tabStats.Controls.Add(label11);
            tabStats.Controls.Add(txtObjectServer);
            tabStats.Controls.Add(label8);
            tabStats.Controls.Add(label4);
            tabStats.Controls.Add(label2);
            tabStats.Controls.Add(gbServerInfo);
            tabStats.Location = new Point(4, 22);
            tabStats.Name = "tabStats";
            tabStats.Size = new Size(287, 222);
            tabStats.TabIndex = 2;
            tabStats.Text = Res.Forms.GeneralTabHeader;
            tabStats.UseVisualStyleBackColor = true;
            // 
            // txtUserID
            // 
            txtUserID.Location = new Point(237, 132);
            txtUserID.Name = "txtUserID";
            txtUserID.Size = new Size(40, 21);
            txtUserID.TabIndex = 40;
            // 
            // txtLanguage
            // 
            txtLanguage.Location = new Point(86, 186);
            txtLanguage.Name = "txtLanguage";
            txtLanguage.Size = new Size(190, 21);
            txtLanguage.TabIndex = 44;
            // 
            // txtCompany
            // 
            txtCompany.Location = new Point(64, 132);
            txtCompany.Name = "txtCompany";
            txtCompany.Size = new Size(112, 21);
            txtCompany.TabIndex = 38;
            // 
            // label11
            // 
            label11.AutoSize = true;
            label11.Location = new Point(3, 189);
            label11.Name = "label11";
            label11.Size = new Size(76, 13);
            label11.TabIndex = 43;
            label11.Text = "Langua&ge:";
            // 
            // txtObjectServer
            // 
            txtObjectServer.Location = new Point(86, 159);
            txtObjectServer.Name = "txtObjectServer";
            txtObjectServer.Size = new Size(190, 21);
            txtObjectServer.TabIndex = 42;
            // 
            // label8
            // 
            label8.AutoSize = true;
            label8.Location = new Point(3, 162);
            label8.Name = "label8";
            label8.Size = new Size(78, 13);
            label8.TabIndex = 41;
            label8.Text = "Object S&erver:";
            // 
            // label4
            // 
            label4.AutoSize = true;
            label4.Location = new Point(177, 135);
            label4.Name = "label4";
            label4.Size = new Size(58, 13);
            label4.TabIndex = 39;
            label4.Text = "User&ID:";
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Location = new Point(3, 135);
            label2.Name = "label2";
            label2.Size = new Size(56, 13);
            label2.TabIndex = 37;
            label2.Text = "&Company:";
            // 
            // gbServerInfo
            // 
            gbServerInfo.Controls.Add(txtConfiguration);
            gbServerInfo.Controls.Add(label10);
            gbServerInfo.Controls.Add(txtProxyPassword);
            gbServerInfo.Controls.Add(label3);
            gbServerInfo.Controls.Add(txtProxyUser);
            gbServerInfo.Controls.Add(label1);
            gbServerInfo.Location = new Point(3, 10);
            gbServerInfo.Name = "gbServerInfo";
            gbServerInfo.Size = new Size(273, 110);
            gbServerInfo.TabIndex = 30;
            gbServerInfo.TabStop = false;
            gbServerInfo.Text = "Proxy Server Information";
            // 
            // txtConfiguration
            // 
            txtConfiguration.Location = new Point(83, 79);
            txtConfiguration.Name = "txtConfiguration";
            txtConfiguration.Size = new Size(170, 21);
            txtConfiguration.TabIndex = 36;
            // 
            // label10
            // 
            label10.AutoSize = true;
            label10.Location = new Point(10, 82);
            label10.Name = "label10";
            label10.Size = new Size(46, 13);
            label10.TabIndex = 35;
            label10.Text = "Dom&ain:";
            // 
            // label3
            // 
            label3.AutoSize = true;
            label3.Location = new Point(10, 55);
            label3.Name = "label3";
            label3.Size = new Size(57, 13);
            label3.TabIndex = 33;
            label3.Text = "Passw&ord:";
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new Point(10, 25);
            label1.Name = "label1";
            label1.Size = new Size(62, 13);
            label1.TabIndex = 31;
            label1.Text = "Use&r ID:";
            // 
            // tabServer
            // 
            tabServer.Controls.Add(gbServer);
            tabServer.Location = new Point(4, 22);
            tabServer.Name = "tabServer";
            tabServer.Padding = new Padding(3);
            tabServer.Size = new Size(287, 222);
            tabServer.TabIndex = 0;
            tabServer.Text = "Server Settings";
            tabServer.UseVisualStyleBackColor = true;
            // 
            // gbServer
            // 
            gbServer.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            gbServer.Controls.Add(txtServerDomain);
            gbServer.Controls.Add(label7);
            gbServer.Controls.Add(btnTest);
            gbServer.Controls.Add(txtServerUser);
            gbServer.Controls.Add(label9);
            gbServer.Location = new Point(5, 5);
            gbServer.Name = "gbServer";
            gbServer.Size = new Size(276, 205);
            gbServer.TabIndex = 3;
            gbServer.TabStop = false;
            gbServer.Text = Res.Forms.ServerCredentialsGroup;
            // 
            // txtServerDomain
            // 
            txtServerDomain.Location = new Point(88, 67);
            txtServerDomain.Name = "txtServerDomain";
            txtServerDomain.Size = new Size(170, 21);
            txtServerDomain.TabIndex = 10;
            // 
            // label7
            // 
            label7.AutoSize = true;
            label7.Location = new Point(15, 70);
            label7.Name = "label7";
            label7.Size = new Size(46, 13);
            label7.TabIndex = 9;
            label7.Text = "Dom&ain:";
            // 
            // btnTest
            // 
            btnTest.Location = new Point(161, 165);
            btnTest.Name = "btnTest";
            btnTest.Size = new Size(102, 23);
            btnTest.TabIndex = 15;
            btnTest.Text = "T&ry";
            btnTest.UseVisualStyleBackColor = true;
            btnTest.Click += new EventHandler(btnTest_Click);
            // 
            // txtServerUser
            // 
            txtServerUser.Location = new Point(88, 37);
            txtServerUser.Name = "txtServerUser";
            txtServerUser.Size = new Size(170, 21);
            txtServerUser.TabIndex = 8;
            // 
            // label9
            // 
            label9.AutoSize = true;
            label9.Location = new Point(15, 40);
            label9.Name = "label9";
            label9.Size = new Size(62, 13);
            label9.TabIndex = 7;
            label9.Text = "Use&r ID:";
            // 
            // tab
            // 
            tab.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            tab.Controls.Add(tabServer);
            tab.Controls.Add(tabStats);
            tab.Location = new Point(10, 10);
            tab.Name = "tab";
            tab.SelectedIndex = 0;
            tab.Size = new Size(295, 248);
            tab.TabIndex = 0;
            // 
            // textBox2
            // 
            textBox2.Location = new Point(18, 36);
            textBox2.Name = "textBox2";
            textBox2.Size = new Size(219, 20);
            textBox2.TabIndex = 27;
            // 
            // txtProxyPassword
            // 
            txtProxyPassword.Location = new Point(83, 52);
            txtProxyPassword.Name = "txtProxyPassword";
            txtProxyPassword.Size = new Size(170, 20);
            txtProxyPassword.TabIndex = 34;
            txtProxyPassword.UseSystemPasswordChar = true;
            // 
            // txtProxyUser
            // 
            txtProxyUser.Location = new Point(83, 22);
            txtProxyUser.Name = "txtProxyUser";
            txtProxyUser.Size = new Size(170, 20);
            txtProxyUser.TabIndex = 32;
            // 
            // AxConnectionManagerForm
            // 
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            AcceptButton = btnOK;
            CancelButton = btnCancel;
            ClientSize = new Size(314, 294);
            Controls.Add(tab);
            Controls.Add(btnDataSource);
            Controls.Add(btnCancel);
            Controls.Add(btnOK);
            Font = new Font("Segoe UI", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            FormBorderStyle = FormBorderStyle.FixedSingle;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "AxConnectionManagerForm";
            Text = DisplayName;
            Load += new EventHandler(AxConnectionManagerForm_Load);
            tabStats.ResumeLayout(false);
            tabStats.PerformLayout();
            gbServerInfo.ResumeLayout(false);
            gbServerInfo.PerformLayout();
            tabServer.ResumeLayout(false);
            gbServer.ResumeLayout(false);
            gbServer.PerformLayout();
            tab.ResumeLayout(false);
            ResumeLayout(false);
        }

        private void AxConnectionManagerForm_Load(object sender, EventArgs e)
        {
            // The fields are filled here rather than in the constructor because Connection is only
            // assigned after the form has been constructed.
            AdjustPresentation();
        }

        protected override bool IsValid()
        {
            string message = string.Empty;
            Control control = null;

            bool ret = true;

            if (!ret)
            {
                UtilsUI.ShowException(message);

                control.Focus();
            }

            return ret;
        }

        private async void btnTest_Click(object sender, EventArgs e)
        {
            // The test uses a connection acquired from ConnectionManager rather than Connection,
            // so trying unsaved text does not write it into the connection being edited.
            Connection independentConnection = (Connection)UtilsUI.AcquireIndependentConnection(ConnectionManager);
            // The separate connection takes the values currently in the text boxes.
            StoreProps(independentConnection);

            // from body
            Controls.Remove(tab);

#pragma warning disable UseAsyncFunctionSuffixAnalyzer
            // Connect runs off the UI thread, and the await resumes on the form's synchronization
            // context, which is where the tab control is added back.
            await System.Threading.Tasks.Task.Run(() =>
            {
                independentConnection.Connect();
            });
#pragma warning restore UseAsyncFunctionSuffixAnalyzer

            // back to body
            Controls.Add(tab);
        }

        private void AdjustPresentation()
        {
            // If no Connection is assigned, the fields keep their designer defaults.
            if (Connection == null) return;

            // The field-to-property pairs do not follow the control names: txtUserID holds
            // Language, txtLanguage holds Configuration, and txtConfiguration holds ProxyDomain.
            // StoreProps uses the same pairs, so loading and then storing keeps every value in
            // place. Change both methods together.
            txtServerUser.Text = Connection.ServerUser;
            txtServerDomain.Text = Connection.ServerDomain;
            txtProxyUser.Text = Connection.ProxyUser;
            txtProxyPassword.Text = Connection.ProxyPassword;
            txtConfiguration.Text = Connection.ProxyDomain;
            txtCompany.Text = Connection.Company;
            txtUserID.Text = Connection.Language;
            txtObjectServer.Text = Connection.ObjectServer;
            txtLanguage.Text = Connection.Configuration;
        }

        protected override void StoreProps()
        {
            if (Connection == null) return;

            // This delegates to the shared overload so the edited connection and the test
            // connection get identical field mappings.
            StoreProps(Connection);

            // check connection string
            string sql = Connection.ConnectionString;
        }

        /// <summary>
        /// Writes the text boxes' values to a connection: the one being edited, or the test's
        /// separate one.
        /// </summary>
        private void StoreProps(Connection connection)
        {
            connection.ServerUser = txtServerUser.Text;
            connection.ServerDomain = txtServerDomain.Text;
            connection.ProxyUser = txtProxyUser.Text;
            connection.ProxyPassword = txtProxyPassword.Text;
            connection.ProxyDomain = txtConfiguration.Text;

            connection.Company = txtCompany.Text;
            connection.Language = txtUserID.Text;
            connection.ObjectServer = txtObjectServer.Text;
            connection.Configuration = txtLanguage.Text;
        }
    }
}
