/*
 * Shows a dialog that edits the settings of a service connection. On load, SetProps copies the
 * connection's properties into the controls, and cbxAuth_SelectedIndexChanged shows the one
 * authentication group box that matches the chosen type. The four group boxes share the same spot
 * on the General tab. cbxAuth's index doubles as the AuthTypes value, so the order of its items
 * and the enum's order must agree. IsValid checks the fields of the selected type and the server
 * URL, and StoreProps writes the controls back. The test and browse buttons store the current
 * values, run them on an independent connection, then restore the connection string captured
 * beforehand.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using WelreRio.Sforce;
using WelreRio.Sforce.Service;
using Microsoft.SqlServer.Dts.Design;
using Microsoft.SqlServer.Dts.Runtime;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// The dialog edits the connection held in m_connection, which it gets from the base form.
    /// </summary>
    [HelpContext("http://www.vendor.example/ssis/salesforce-connection")]
    internal sealed class SforceConnectionManagerForm : BaseConnectionForm<SforceConnection>
    {
        #region Fields

        private GroupBox gbServer;
        private GroupBox gbAuthPassword;
        private TextBox tbPwd;
        private TextBox tbUser;
        private Label lblUser;
        private GroupBox gbAuth2Legged;
        private Label lblCertFile;
        private TextBox tbCertFile;
        private Button btnCertFile;
        private Label lblCertPwd;
        private TextBox tbCertPwd;
        private Label lblClientId;
        private TextBox tbClientId;
        private Label lblOAuthUser;
        private TextBox tbOAuthUser;
        private GroupBox gbToken;
        /// <summary>
        /// Holds the token-based settings. Its REST connection is produced on demand by the lambda
        /// the constructor assigns.
        /// </summary>
        private TokenBox tokenBoxControl;
        private GroupBox gbAuth3Legged;
        private Label lblClientId3;
        private TextBox tbClientId3;
        private Label lblClientSecret;
        private TextBox tbClientSecret;
        private Button btnOK;
        private Button btnCancel;
        private Button btnHelp;
        private Button btnGetThumbPrint;
        private TabControl tabControl;
        private TabPage tabGeneral;
        private Button btnConnect;
        private Label lblPwd;
        private NumericUpDown numTimeout;
        private TabPage tabAdvanced;
        /// <summary>
        /// An editable combo, so any URL can be typed as well as picked. Its text is trimmed on
        /// each edit and checked against UrlRegex in IsValid.
        /// </summary>
        private ComboBox cbxServerHost;
        private Label lblServerHost;
        private TabPage tabProxy;
        private GroupBox gbProxy;
        private NumericUpDown numProxyPort;
        private Label lblProxyPort;
        private TextBox tbProxyHost;
        private Label lblProxyHost;
        private GroupBox gbProxyCredentials;
        private TextBox tbProxyPwd;
        private Label lblProxyPwd;
        private TextBox tbProxyUser;
        private Label lblProxyUser;
        private TextBox tbOrgId;
        private Label lblOrgId;
        private TextBox tbPortalId;
        private Label lblPortalId;
        private CheckBox cbAllowFieldTruncation;
        private CheckBox cbAllowDuplicatesSave;
        private CheckBox cbCommitAllOrNone;
        private TextBox tbRuleAssignment;
        private Label lblRuleAssignment;
        private Label lblAuth;
        /// <summary>
        /// Its selected index (0 to 3) is cast to and from SforceConnectionManager.AuthTypes in
        /// StoreProps and SetProps.
        /// </summary>
        private ComboBox cbxAuth;
        private TabPage tabRetry;
        private Label lblRetry;
        private NumericUpDown numRetry;
        private Label lblRetryPause;
        private NumericUpDown numRetryPause;
        private Label lblRetryPauseUnit;
        private Label lblRetryError;
        private TextBox tbRetryError;
        private Label lblTimeout;
        private ToolTip toolTip;

        #endregion

        #region Constructors

        /// <summary>
        /// Builds the controls first, because every later line in this constructor touches fields
        /// that InitializeComponent creates.
        /// </summary>
        public SforceConnectionManagerForm(ConnectionManager connectionManager, IServiceProvider serviceProvider)
            : base(
                Res.Connections.SforceIcon,
                Res.Connections.SforceBanner,
                OnLoadHandling.None,
                connectionManager,
                serviceProvider)
        {
            InitializeComponent();

            // Scales the folder icon to 16x16 so it fits the 26x23 button.
            btnGetThumbPrint.Image = new Bitmap(Res.FileTransferUI.Dir.ToBitmap(), 16, 16);
            toolTip.SetToolTip(
                btnGetThumbPrint,
                "Select file or enter folder to get thumbprint.\nRequired for key based and 2 legged OAuth authentication.");

            // Derives the dropdown suggestions from the service proxy's default URL. Each Replace
            // returns the string unchanged when its substring is absent.
            string serverUrl = new SforceService().Url;
            string serverUrlSsl = serverUrl.Replace("http://", "https://");
            string serverUrlTest = serverUrl.Replace("www.salesforce", "test.salesforce");

            cbxServerHost.Items.AddRange(new object[] {serverUrl, serverUrlSsl, serverUrlTest});

            // Passes on the service provider the base form received, so the token control can use
            // the same design-time services.
            tokenBoxControl.ServiceProvider = m_serviceProvider;
            // The token control resolves its REST connection from the host part of whatever server
            // URL is currently typed. An empty URL falls back to the default service URL.
            tokenBoxControl.GetRestConnection = () => SforceConnection.GetRestConnection(new Uri(string.IsNullOrEmpty(cbxServerHost.Text) ? serverUrl : cbxServerHost.Text).Authority, "");
        }

        #endregion

        #region Designer

        /// <summary>
        /// Lays out the form. The four auth group boxes all sit at (18,50) with size 344x138, and
        /// only their Visible flags tell them apart. Layout ends by switching from DPI to font
        /// auto-scaling and calling PerformAutoScale. The numeric ranges set here are timeout
        /// 0–3600, proxy port 0–65535, retry count 0–9999 and retry pause 0–3600.
        /// </summary>
        private void InitializeComponent()
        {
            gbServer = new GroupBox();
            numTimeout = new NumericUpDown();
            lblTimeout = new Label();
            btnConnect = new Button();
            gbAuthPassword = new GroupBox();
            tbPwd = new TextBox();
            lblPwd = new Label();
            tbUser = new TextBox();
            lblUser = new Label();
            gbAuth2Legged = new GroupBox();
            lblCertFile = new Label();
            tbCertFile = new TextBox();
            btnCertFile = new Button();
            lblCertPwd = new Label();
            tbCertPwd = new TextBox();
            lblClientId = new Label();
            tbClientId = new TextBox();
            lblOAuthUser = new Label();
            tbOAuthUser = new TextBox();
            gbToken = new GroupBox();
            tokenBoxControl = new TokenBox();
            gbAuth3Legged = new GroupBox();
            lblClientId3 = new Label();
            tbClientId3 = new TextBox();
            lblClientSecret = new Label();
            tbClientSecret = new TextBox();
            btnOK = new Button();
            btnCancel = new Button();
            btnHelp = new Button();
            btnGetThumbPrint = new Button();
            tabControl = new TabControl();
            tabGeneral = new TabPage();
            tabAdvanced = new TabPage();
            tbRuleAssignment = new TextBox();
            lblRuleAssignment = new Label();
            lblAuth = new Label();
            cbxAuth = new ComboBox();
            cbCommitAllOrNone = new CheckBox();
            cbAllowFieldTruncation = new CheckBox();
            cbAllowDuplicatesSave = new CheckBox();
            tbOrgId = new TextBox();
            tbPortalId = new TextBox();
            lblPortalId = new Label();
            lblOrgId = new Label();
            cbxServerHost = new ComboBox();
            lblServerHost = new Label();
            tabProxy = new TabPage();
            gbProxy = new GroupBox();
            numProxyPort = new NumericUpDown();
            lblProxyPort = new Label();
            tbProxyHost = new TextBox();
            lblProxyHost = new Label();
            gbProxyCredentials = new GroupBox();
            tbProxyPwd = new TextBox();
            lblProxyPwd = new Label();
            tbProxyUser = new TextBox();
            lblProxyUser = new Label();
            tabRetry = new TabPage();
            lblRetry = new Label();
            numRetry = new NumericUpDown();
            lblRetryPause = new Label();
            numRetryPause = new NumericUpDown();
            lblRetryPauseUnit = new Label();
            lblRetryError = new Label();
            tbRetryError = new TextBox();
            toolTip = new ToolTip();
            gbServer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(numTimeout)).BeginInit();
            gbAuthPassword.SuspendLayout();
            gbAuth2Legged.SuspendLayout();
            gbToken.SuspendLayout();
            gbAuth3Legged.SuspendLayout();
            tabControl.SuspendLayout();
            tabGeneral.SuspendLayout();
            tabAdvanced.SuspendLayout();
            tabProxy.SuspendLayout();
            gbProxy.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(numProxyPort)).BeginInit();
            gbProxyCredentials.SuspendLayout();
            tabRetry.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(numRetry)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(numRetryPause)).BeginInit();
            SuspendLayout();
            //
            // gbServer
            //
            gbServer.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            gbServer.Controls.Add(numTimeout);
            gbServer.Controls.Add(lblTimeout);
            gbServer.Controls.Add(btnConnect);
            gbServer.Controls.Add(gbAuthPassword);
            gbServer.Controls.Add(gbAuth2Legged);
            gbServer.Controls.Add(gbAuth3Legged);
            gbServer.Controls.Add(lblAuth);
            gbServer.Controls.Add(cbxAuth);
            gbServer.Controls.Add(gbToken);
            gbServer.Location = new Point(5, 15);
            gbServer.Name = "gbServer";
            gbServer.Size = new Size(380, 225);
            gbServer.TabIndex = 1;
            gbServer.TabStop = false;
            gbServer.Text = "";
            //
            // numTimeout
            //
            numTimeout.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            numTimeout.Location = new Point(105, 194);
            numTimeout.Maximum = new decimal(new int[] {3600, 0, 0, 0});
            numTimeout.Name = "numTimeout";
            numTimeout.Size = new Size(60, 21);
            numTimeout.TabIndex = 19;
            //
            // lblTimeout
            //
            lblTimeout.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            lblTimeout.AutoSize = true;
            lblTimeout.Location = new Point(16, 197);
            lblTimeout.Name = "lblTimeout";
            lblTimeout.Size = new Size(85, 13);
            lblTimeout.TabIndex = 18;
            lblTimeout.Text = "";
            //
            // btnConnect
            //
            btnConnect.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnConnect.Location = new Point(260, 194);
            btnConnect.Name = "btnConnect";
            btnConnect.Size = new Size(102, 23);
            btnConnect.TabIndex = 20;
            btnConnect.Text = "";
            btnConnect.UseVisualStyleBackColor = true;
            btnConnect.Click += btnConnect_Click;
            //
            // lblAuth
            //
            lblAuth.AutoSize = true;
            lblAuth.Location = new Point(25, 25);
            lblAuth.Name = "lblAuth";
            lblAuth.Size = new Size(147, 13);
            lblAuth.TabIndex = 0;
            lblAuth.Text = "";
            //
            // cbxAuth
            //
            cbxAuth.DropDownStyle = ComboBoxStyle.DropDownList;
            cbxAuth.FormattingEnabled = true;
            cbxAuth.Items.AddRange(new object[] {"", "", "", ""});
            cbxAuth.Location = new Point(114, 22);
            cbxAuth.Name = "cbxAuth";
            cbxAuth.Size = new Size(121, 21);
            cbxAuth.TabIndex = 0;
            cbxAuth.SelectedIndexChanged += cbxAuth_SelectedIndexChanged;
            //
            // gbAuthPassword
            //
            gbAuthPassword.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            gbAuthPassword.Controls.Add(tbPwd);
            gbAuthPassword.Controls.Add(lblPwd);
            gbAuthPassword.Controls.Add(tbUser);
            gbAuthPassword.Controls.Add(lblUser);
            gbAuthPassword.Location = new Point(18, 50);
            gbAuthPassword.Name = "gbAuthPassword";
            gbAuthPassword.Size = new Size(344, 138);
            gbAuthPassword.TabIndex = 2;
            gbAuthPassword.TabStop = false;
            gbAuthPassword.Text = "";
            //
            // tbPwd
            //
            tbPwd.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            tbPwd.Location = new Point(13, 102);
            tbPwd.Name = "tbPwd";
            tbPwd.Size = new Size(310, 21);
            tbPwd.TabIndex = 6;
            tbPwd.UseSystemPasswordChar = true;
            //
            // lblPwd
            //
            lblPwd.AutoSize = true;
            lblPwd.Location = new Point(10, 83);
            lblPwd.Name = "lblPwd";
            lblPwd.Size = new Size(147, 13);
            lblPwd.TabIndex = 5;
            lblPwd.Text = "";
            //
            // tbUser
            //
            tbUser.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            tbUser.Location = new Point(13, 44);
            tbUser.Name = "tbUser";
            tbUser.Size = new Size(310, 21);
            tbUser.TabIndex = 4;
            //
            // lblUser
            //
            lblUser.AutoSize = true;
            lblUser.Location = new Point(10, 25);
            lblUser.Name = "lblUser";
            lblUser.Size = new Size(97, 13);
            lblUser.TabIndex = 3;
            lblUser.Text = "";
            //
            // gbAuth2Legged
            //
            gbAuth2Legged.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            gbAuth2Legged.Controls.Add(lblCertFile);
            gbAuth2Legged.Controls.Add(tbCertFile);
            gbAuth2Legged.Controls.Add(btnCertFile);
            gbAuth2Legged.Controls.Add(lblCertPwd);
            gbAuth2Legged.Controls.Add(tbCertPwd);
            gbAuth2Legged.Controls.Add(lblClientId);
            gbAuth2Legged.Controls.Add(tbClientId);
            gbAuth2Legged.Controls.Add(lblOAuthUser);
            gbAuth2Legged.Controls.Add(tbOAuthUser);
            gbAuth2Legged.Location = new Point(18, 50);
            gbAuth2Legged.Name = "gbAuth2Legged";
            gbAuth2Legged.Size = new Size(344, 138);
            gbAuth2Legged.TabStop = false;
            gbAuth2Legged.Text = "";
            //
            // lblOAuthUser
            //
            lblOAuthUser.AutoSize = true;
            lblOAuthUser.Location = new Point(10, 21);
            lblOAuthUser.Name = "lblOAuthUser";
            lblOAuthUser.Size = new Size(97, 13);
            lblOAuthUser.Text = "";
            lblOAuthUser.TabIndex = 5;
            //
            // tbOAuthUser
            //
            tbOAuthUser.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            tbOAuthUser.Location = new Point(74, 19);
            tbOAuthUser.Name = "tbOAuthUser";
            tbOAuthUser.Size = new Size(235, 21);
            tbOAuthUser.TabIndex = 4;
            //
            // lblCertFile
            //
            lblCertFile.AutoSize = true;
            lblCertFile.Location = new Point(10, 50);
            lblCertFile.Name = "lblCertFile";
            lblCertFile.Size = new Size(97, 13);
            lblCertFile.Text = "";
            lblCertFile.TabIndex = 7;
            //
            // tbCertFile
            //
            tbCertFile.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            tbCertFile.Location = new Point(74, 47);
            tbCertFile.Name = "tbCertFile";
            tbCertFile.Size = new Size(192, 21);
            tbCertFile.TabIndex = 6;
            //
            // btnCertFile
            //
            btnCertFile.Anchor = AnchorStyles.Top | AnchorStyles.Right;
            btnCertFile.Location = new Point(270, 46);
            btnCertFile.Name = "btnCertFile";
            btnCertFile.Size = new Size(39, 19);
            btnCertFile.TabIndex = 6;
            btnCertFile.Text = "";
            btnCertFile.UseVisualStyleBackColor = true;
            btnCertFile.Click += (sender, e) =>
            {
                using (OpenFileDialog dlg = new OpenFileDialog())
                {
                    dlg.Title = "";
                    dlg.Filter = "";
                    if (dlg.ShowDialog() == DialogResult.OK)
                        tbCertFile.Text = dlg.FileName;
                }
            };
            //
            // lblCertPwd
            //
            lblCertPwd.AutoSize = true;
            lblCertPwd.Location = new Point(10, 78);
            lblCertPwd.Name = "lblCertPwd";
            lblCertPwd.Size = new Size(97, 13);
            lblCertPwd.Text = "";
            lblCertPwd.TabIndex = 10;
            //
            // tbCertPwd
            //
            tbCertPwd.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            tbCertPwd.Location = new Point(74, 75);
            tbCertPwd.Name = "tbCertPwd";
            tbCertPwd.Size = new Size(235, 21);
            tbCertPwd.TabIndex = 8;
            tbCertPwd.UseSystemPasswordChar = true;
            //
            // lblClientId
            //
            lblClientId.AutoSize = true;
            lblClientId.Location = new Point(10, 106);
            lblClientId.Name = "lblClientId";
            lblClientId.Size = new Size(97, 13);
            lblClientId.Text = "";
            lblClientId.TabIndex = 11;
            //
            // tbClientId
            //
            tbClientId.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            tbClientId.Location = new Point(74, 103);
            tbClientId.Name = "tbClientId";
            tbClientId.Size = new Size(235, 21);
            lblClientId.TabIndex = 12;
            //
            // gbToken
            //
            gbToken.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            gbToken.Controls.Add(tokenBoxControl);
            gbToken.Location = new Point(18, 50);
            gbToken.Name = "gbToken";
            gbToken.Size = new Size(344, 138);
            gbToken.TabIndex = 14;
            gbToken.TabStop = false;
            gbToken.Text = "";
            gbToken.Visible = false;
            //
            // tokenBoxControl
            //
            tokenBoxControl.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            tokenBoxControl.Font = new Font("", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            tokenBoxControl.Location = new Point(12, 25);
            tokenBoxControl.Name = "tokenBoxControl";
            tokenBoxControl.Size = new Size(380, 100);
            tokenBoxControl.TabIndex = 15;
            //
            // gbAuth3Legged
            //
            gbAuth3Legged.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            gbAuth3Legged.Controls.Add(tbClientSecret);
            gbAuth3Legged.Controls.Add(lblClientSecret);
            gbAuth3Legged.Controls.Add(tbClientId3);
            gbAuth3Legged.Controls.Add(lblClientId3);
            gbAuth3Legged.Location = new Point(18, 50);
            gbAuth3Legged.Name = "gbAuth3Legged";
            gbAuth3Legged.Size = new Size(344, 138);
            gbAuth3Legged.TabIndex = 2;
            gbAuth3Legged.TabStop = false;
            gbAuth3Legged.Text = "";
            //
            // tbClientId3
            //
            tbClientId3.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            tbClientId3.Location = new Point(13, 44);
            tbClientId3.Name = "tbClientId3";
            tbClientId3.Size = new Size(310, 21);
            tbClientId3.TabIndex = 4;
            //
            // lblClientId3
            //
            lblClientId3.AutoSize = true;
            lblClientId3.Location = new Point(10, 25);
            lblClientId3.Name = "lblClientId3";
            lblClientId3.Size = new Size(147, 13);
            lblClientId3.TabIndex = 5;
            lblClientId3.Text = "";
            //
            // tbClientSecret
            //
            tbClientSecret.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            tbClientSecret.Location = new Point(13, 102);
            tbClientSecret.Name = "tbClientSecret";
            tbClientSecret.Size = new Size(310, 21);
            tbClientSecret.TabIndex = 6;
            tbClientSecret.UseSystemPasswordChar = true;
            //
            // lblClientSecret
            //
            lblClientSecret.AutoSize = true;
            lblClientSecret.Location = new Point(10, 83);
            lblClientSecret.Name = "lblClientSecret";
            lblClientSecret.Size = new Size(97, 13);
            lblClientSecret.TabIndex = 3;
            lblClientSecret.Text = "";
            //
            // btnOK
            //
            btnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnOK.DialogResult = DialogResult.OK;
            btnOK.Location = new Point(169, 287);
            btnOK.Name = "btnOK";
            btnOK.Size = new Size(75, 23);
            btnOK.TabIndex = 36;
            btnOK.Text = "";
            btnOK.UseVisualStyleBackColor = true;
            btnOK.Click += btnOK_Click;
            //
            // btnCancel
            //
            btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnCancel.DialogResult = DialogResult.Cancel;
            btnCancel.Location = new Point(250, 287);
            btnCancel.Name = "btnCancel";
            btnCancel.Size = new Size(75, 23);
            btnCancel.TabIndex = 37;
            btnCancel.Text = "";
            btnCancel.UseVisualStyleBackColor = true;
            btnCancel.Click += btnCancel_Click;
            //
            // btnHelp
            //
            btnHelp.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            btnHelp.Location = new Point(335, 287);
            btnHelp.Name = "btnHelp";
            btnHelp.Size = new Size(75, 23);
            btnHelp.TabIndex = 35;
            btnHelp.Text = "";
            btnHelp.UseVisualStyleBackColor = true;
            btnHelp.Click += btnHelp_Click;
            //
            // btnGetThumbPrint
            //
            btnGetThumbPrint.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            btnGetThumbPrint.Location = new Point(10, 287);
            btnGetThumbPrint.Name = "btnGetThumbPrint";
            btnGetThumbPrint.Size = new Size(26, 23);
            btnGetThumbPrint.TabIndex = 38;
            btnGetThumbPrint.UseVisualStyleBackColor = true;
            btnGetThumbPrint.Click += btnBrowse_Click;
            //
            // tabControl
            //
            tabControl.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            tabControl.Controls.Add(tabGeneral);
            tabControl.Controls.Add(tabAdvanced);
            tabControl.Controls.Add(tabProxy);
            tabControl.Controls.Add(tabRetry);
            tabControl.Location = new Point(10, 10);
            tabControl.Name = "tabControl";
            tabControl.SelectedIndex = 0;
            tabControl.Size = new Size(400, 270);
            tabControl.TabIndex = 0;
            //
            // tabGeneral
            //
            tabGeneral.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            tabGeneral.Controls.Add(gbServer);
            tabGeneral.Location = new Point(4, 22);
            tabGeneral.Name = "tabGeneral";
            tabGeneral.Padding = new Padding(3);
            tabGeneral.Size = new Size(370, 204);
            tabGeneral.TabIndex = 0;
            tabGeneral.Text = "";
            tabGeneral.UseVisualStyleBackColor = true;
            //
            // tabAdvanced
            //
            tabAdvanced.Controls.Add(tbRuleAssignment);
            tabAdvanced.Controls.Add(lblRuleAssignment);
            tabAdvanced.Controls.Add(cbCommitAllOrNone);
            tabAdvanced.Controls.Add(cbAllowFieldTruncation);
            tabAdvanced.Controls.Add(cbAllowDuplicatesSave);
            tabAdvanced.Controls.Add(tbOrgId);
            tabAdvanced.Controls.Add(tbPortalId);
            tabAdvanced.Controls.Add(lblPortalId);
            tabAdvanced.Controls.Add(lblOrgId);
            tabAdvanced.Controls.Add(cbxServerHost);
            tabAdvanced.Controls.Add(lblServerHost);
            tabAdvanced.Location = new Point(4, 22);
            tabAdvanced.Name = "tabAdvanced";
            tabAdvanced.Padding = new Padding(3);
            tabAdvanced.Size = new Size(323, 204);
            tabAdvanced.TabIndex = 1;
            tabAdvanced.Text = "";
            tabAdvanced.UseVisualStyleBackColor = true;
            //
            // tbRuleAssignment
            //
            tbRuleAssignment.Location = new Point(106, 142);
            tbRuleAssignment.Name = "tbRuleAssignment";
            tbRuleAssignment.Size = new Size(136, 21);
            tbRuleAssignment.TabIndex = 31;
            //
            // lblRuleAssignment
            //
            lblRuleAssignment.AutoSize = true;
            lblRuleAssignment.Location = new Point(6, 145);
            lblRuleAssignment.Name = "lblRuleAssignment";
            lblRuleAssignment.Size = new Size(87, 13);
            lblRuleAssignment.TabIndex = 30;
            lblRuleAssignment.Text = "";
            //
            // cbCommitAllOrNone
            //
            cbCommitAllOrNone.AutoSize = true;
            cbCommitAllOrNone.Location = new Point(10, 119);
            cbCommitAllOrNone.Name = "cbCommitAllOrNone";
            cbCommitAllOrNone.Size = new Size(114, 17);
            cbCommitAllOrNone.TabIndex = 29;
            cbCommitAllOrNone.Text = "";
            cbCommitAllOrNone.UseVisualStyleBackColor = true;
            //
            // cbAllowFieldTruncation
            //
            cbAllowFieldTruncation.AutoSize = true;
            cbAllowFieldTruncation.Location = new Point(10, 96);
            cbAllowFieldTruncation.Name = "cbAllowFieldTruncation";
            cbAllowFieldTruncation.Size = new Size(126, 17);
            cbAllowFieldTruncation.TabIndex = 28;
            cbAllowFieldTruncation.Text = "";
            cbAllowFieldTruncation.UseVisualStyleBackColor = true;
            //
            // cbAllowDuplicatesSave
            //
            cbAllowDuplicatesSave.AutoSize = true;
            cbAllowDuplicatesSave.Location = new Point(10, 73);
            cbAllowDuplicatesSave.Name = "cbAllowDuplicatesSave";
            cbAllowDuplicatesSave.Size = new Size(128, 17);
            cbAllowDuplicatesSave.TabIndex = 27;
            cbAllowDuplicatesSave.Text = "";
            cbAllowDuplicatesSave.UseVisualStyleBackColor = true;
            //
            // tbOrgId
            //
            tbOrgId.Location = new Point(99, 46);
            tbOrgId.Name = "tbOrgId";
            tbOrgId.Size = new Size(85, 21);
            tbOrgId.TabIndex = 24;
            //
            // tbPortalId
            //
            tbPortalId.Location = new Point(235, 46);
            tbPortalId.Name = "tbPortalId";
            tbPortalId.Size = new Size(85, 21);
            tbPortalId.TabIndex = 26;
            //
            // lblPortalId
            //
            lblPortalId.AutoSize = true;
            lblPortalId.Location = new Point(182, 49);
            lblPortalId.Name = "lblPortalId";
            lblPortalId.Size = new Size(53, 13);
            lblPortalId.TabIndex = 25;
            lblPortalId.Text = "";
            //
            // lblOrgId
            //
            lblOrgId.AutoSize = true;
            lblOrgId.Location = new Point(6, 49);
            lblOrgId.Name = "lblOrgId";
            lblOrgId.Size = new Size(86, 13);
            lblOrgId.TabIndex = 23;
            lblOrgId.Text = "";
            //
            // cbxServerHost
            //
            cbxServerHost.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            cbxServerHost.DropDownWidth = 300;
            cbxServerHost.Location = new Point(126, 14);
            cbxServerHost.Name = "cbxServerHost";
            cbxServerHost.Size = new Size(189, 21);
            cbxServerHost.TabIndex = 22;
            cbxServerHost.TextUpdate += (sender, e) => cbxServerHost.Text = cbxServerHost.Text.Trim();
            //
            // lblServerHost
            //
            lblServerHost.AutoSize = true;
            lblServerHost.Location = new Point(6, 17);
            lblServerHost.Name = "lblServerHost";
            lblServerHost.Size = new Size(114, 13);
            lblServerHost.TabIndex = 21;
            lblServerHost.Text = "";
            //
            // tabProxy
            //
            tabProxy.Controls.Add(gbProxy);
            tabProxy.Location = new Point(4, 22);
            tabProxy.Name = "tabProxy";
            tabProxy.Size = new Size(323, 204);
            tabProxy.TabIndex = 2;
            tabProxy.Text = "";
            tabProxy.UseVisualStyleBackColor = true;
            //
            // gbProxy
            //
            gbProxy.Controls.Add(numProxyPort);
            gbProxy.Controls.Add(lblProxyPort);
            gbProxy.Controls.Add(tbProxyHost);
            gbProxy.Controls.Add(lblProxyHost);
            gbProxy.Controls.Add(gbProxyCredentials);
            gbProxy.Location = new Point(5, 15);
            gbProxy.Name = "gbProxy";
            gbProxy.Size = new Size(309, 168);
            gbProxy.TabIndex = 27;
            gbProxy.TabStop = false;
            gbProxy.Text = "";
            //
            // numProxyPort
            //
            numProxyPort.Location = new Point(243, 36);
            numProxyPort.Maximum = new decimal(new int[] {65535, 0, 0, 0});
            numProxyPort.Name = "numProxyPort";
            numProxyPort.Size = new Size(48, 21);
            numProxyPort.TabIndex = 29;
            //
            // lblProxyPort
            //
            lblProxyPort.AutoSize = true;
            lblProxyPort.Location = new Point(240, 20);
            lblProxyPort.Name = "lblProxyPort";
            lblProxyPort.Size = new Size(31, 13);
            lblProxyPort.TabIndex = 28;
            lblProxyPort.Text = "";
            //
            // tbProxyHost
            //
            tbProxyHost.Location = new Point(18, 36);
            tbProxyHost.Name = "tbProxyHost";
            tbProxyHost.Size = new Size(219, 21);
            tbProxyHost.TabIndex = 27;
            //
            // lblProxyHost
            //
            lblProxyHost.AutoSize = true;
            lblProxyHost.Location = new Point(15, 20);
            lblProxyHost.Name = "lblProxyHost";
            lblProxyHost.Size = new Size(33, 13);
            lblProxyHost.TabIndex = 26;
            lblProxyHost.Text = "";
            //
            // gbProxyCredentials
            //
            gbProxyCredentials.Controls.Add(tbProxyPwd);
            gbProxyCredentials.Controls.Add(lblProxyPwd);
            gbProxyCredentials.Controls.Add(tbProxyUser);
            gbProxyCredentials.Controls.Add(lblProxyUser);
            gbProxyCredentials.Location = new Point(18, 63);
            gbProxyCredentials.Name = "gbProxyCredentials";
            gbProxyCredentials.Size = new Size(273, 90);
            gbProxyCredentials.TabIndex = 30;
            gbProxyCredentials.TabStop = false;
            gbProxyCredentials.Text = "";
            //
            // tbProxyPwd
            //
            tbProxyPwd.Location = new Point(83, 52);
            tbProxyPwd.Name = "tbProxyPwd";
            tbProxyPwd.Size = new Size(170, 21);
            tbProxyPwd.TabIndex = 34;
            tbProxyPwd.UseSystemPasswordChar = true;
            //
            // lblProxyPwd
            //
            lblProxyPwd.AutoSize = true;
            lblProxyPwd.Location = new Point(10, 55);
            lblProxyPwd.Name = "lblProxyPwd";
            lblProxyPwd.Size = new Size(57, 13);
            lblProxyPwd.TabIndex = 33;
            lblProxyPwd.Text = "";
            //
            // tbProxyUser
            //
            tbProxyUser.Location = new Point(83, 22);
            tbProxyUser.Name = "tbProxyUser";
            tbProxyUser.Size = new Size(170, 21);
            tbProxyUser.TabIndex = 32;
            //
            // lblProxyUser
            //
            lblProxyUser.AutoSize = true;
            lblProxyUser.Location = new Point(10, 25);
            lblProxyUser.Name = "lblProxyUser";
            lblProxyUser.Size = new Size(62, 13);
            lblProxyUser.TabIndex = 31;
            lblProxyUser.Text = "";
            //
            // tabRetry
            //
            tabRetry.Controls.Add(lblRetry);
            tabRetry.Controls.Add(numRetry);
            tabRetry.Controls.Add(lblRetryPause);
            tabRetry.Controls.Add(numRetryPause);
            tabRetry.Controls.Add(lblRetryPauseUnit);
            tabRetry.Controls.Add(lblRetryError);
            tabRetry.Controls.Add(tbRetryError);
            tabRetry.Location = new Point(4, 22);
            tabRetry.Name = "tabRetry";
            tabRetry.Size = new Size(323, 204);
            tabRetry.TabIndex = 3;
            tabRetry.Text = "";
            tabRetry.UseVisualStyleBackColor = true;
            //
            // lblRetry
            //
            lblRetry.AutoSize = true;
            lblRetry.Location = new Point(6, 48);
            lblRetry.Name = "lblRetry";
            lblRetry.Size = new Size(65, 13);
            lblRetry.TabIndex = 3;
            lblRetry.Text = "";
            //
            // numRetry
            //
            numRetry.Location = new Point(77, 46);
            numRetry.Maximum = new decimal(new int[] {9999, 0, 0, 0});
            numRetry.Name = "numRetry";
            numRetry.Size = new Size(55, 21);
            numRetry.TabIndex = 4;
            //
            // lblRetryPause
            //
            lblRetryPause.AutoSize = true;
            lblRetryPause.Location = new Point(158, 48);
            lblRetryPause.Name = "lblRetryPause";
            lblRetryPause.Size = new Size(40, 13);
            lblRetryPause.TabIndex = 5;
            lblRetryPause.Text = "";
            //
            // numRetryPause
            //
            numRetryPause.Location = new Point(203, 46);
            numRetryPause.Maximum = new decimal(new int[] {3600, 0, 0, 0});
            numRetryPause.Name = "numRetryPause";
            numRetryPause.Size = new Size(55, 21);
            numRetryPause.TabIndex = 6;
            //
            // lblRetryPauseUnit
            //
            lblRetryPauseUnit.AutoSize = true;
            lblRetryPauseUnit.Location = new Point(263, 49);
            lblRetryPauseUnit.Name = "lblRetryPauseUnit";
            lblRetryPauseUnit.Size = new Size(46, 13);
            lblRetryPauseUnit.TabIndex = 7;
            lblRetryPauseUnit.Text = "";
            //
            // lblRetryError
            //
            lblRetryError.AutoSize = true;
            lblRetryError.Location = new Point(6, 17);
            lblRetryError.Name = "lblRetryError";
            lblRetryError.Size = new Size(113, 13);
            lblRetryError.TabIndex = 1;
            lblRetryError.Text = "";
            //
            // tbRetryError
            //
            tbRetryError.Anchor = AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right;
            tbRetryError.Location = new Point(128, 14);
            tbRetryError.Name = "tbRetryError";
            tbRetryError.Size = new Size(184, 21);
            tbRetryError.TabIndex = 2;
            //
            // SforceConnectionManagerForm
            //
            AcceptButton = btnOK;
            AutoScaleDimensions = new SizeF(96F, 96F);
            AutoScaleMode = AutoScaleMode.Dpi;
            CancelButton = btnCancel;
            ClientSize = new Size(420, 320);
            Controls.Add(tabControl);
            Controls.Add(btnHelp);
            Controls.Add(btnCancel);
            Controls.Add(btnOK);
            Controls.Add(btnGetThumbPrint);
            Font = new Font("", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "SforceConnectionManagerForm";
            Text = DisplayName;
            Load += SforceConnectionManagerForm_Load;
            gbServer.ResumeLayout(false);
            gbServer.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(numTimeout)).EndInit();
            gbAuthPassword.ResumeLayout(false);
            gbAuthPassword.PerformLayout();
            gbAuth2Legged.ResumeLayout(false);
            gbAuth2Legged.PerformLayout();
            gbToken.ResumeLayout(false);
            gbToken.PerformLayout();
            gbAuth3Legged.ResumeLayout(false);
            gbAuth3Legged.PerformLayout();
            tabControl.ResumeLayout(false);
            tabGeneral.ResumeLayout(false);
            tabAdvanced.ResumeLayout(false);
            tabAdvanced.PerformLayout();
            tabProxy.ResumeLayout(false);
            gbProxy.ResumeLayout(false);
            gbProxy.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(numProxyPort)).EndInit();
            gbProxyCredentials.ResumeLayout(false);
            gbProxyCredentials.PerformLayout();
            tabRetry.ResumeLayout(false);
            tabRetry.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(numRetry)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(numRetryPause)).EndInit();
            ResumeLayout(false);
            AutoScaleDimensions = new SizeF(6F, 13F);
            AutoScaleMode = AutoScaleMode.Font;
            PerformAutoScale();
        }

        #endregion

        #region Events

        /// <summary>
        /// SetProps must run first so cbxAuth already holds the stored type. The handler is then
        /// called directly, because assigning SelectedIndex fires no change event when the index is
        /// unchanged, and SetProps sets nothing at all when m_connection is null.
        /// </summary>
        private void SforceConnectionManagerForm_Load(object sender, EventArgs e)
        {
            SetProps();
            cbxAuth_SelectedIndexChanged(null, null);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Returns false after showing one message and focusing the control at fault. Within a
        /// type, the first empty field in the listed order decides the message.
        /// </summary>
        protected override bool IsValid()
        {
            bool b = false;
            string message = string.Empty;
            Control c = null;

            switch (cbxAuth.SelectedIndex)
            {
                case 0:
                    if (string.IsNullOrEmpty(tbUser.Text))
                    {
                        c = tbUser;
                        message = Res.Connections.InvalidServerUser;
                    }
                    else if (string.IsNullOrEmpty(tbPwd.Text))
                    {
                        c = tbPwd;
                        message = Res.Connections.InvalidServerPwd;
                    }
                    else
                    {
                        b = true;
                    }
                    break;
                // The certificate password is not required here, so a key file without a password
                // passes.
                case 1:
                    if (string.IsNullOrEmpty(tbCertFile.Text))
                    {
                        c = tbCertFile;
                        message = Res.Connections.InvalidCertificateFilePath;
                    }
                    else if (string.IsNullOrEmpty(tbClientId.Text))
                    {
                        c = tbClientId;
                        message = Res.Connections.InvalidClientId;
                    }
                    else if (string.IsNullOrEmpty(tbOAuthUser.Text))
                    {
                        c = tbOAuthUser;
                        message = Res.Connections.InvalidServerUser;
                    }
                    else
                    {
                        b = true;
                    }
                    break;
                // Both failures point at the token control as a whole, since its inner fields are
                // not exposed.
                case 2:
                    if (string.IsNullOrEmpty(tokenBoxControl.FileOrId))
                    {
                        c = tokenBoxControl;
                        message = Res.Connections.InvalidTokenFileId;
                    }
                    else if (string.IsNullOrEmpty(tokenBoxControl.Password))
                    {
                        c = tokenBoxControl;
                        message = Res.Connections.InvalidTokenPwd;
                    }
                    else
                    {
                        b = true;
                    }
                    break;
                case 3:
                    if (string.IsNullOrEmpty(tbClientId3.Text))
                    {
                        c = tbClientId3;
                        message = Res.Connections.InvalidClientId;
                    }
                    else if (string.IsNullOrEmpty(tbClientSecret.Text))
                    {
                        c = tbClientSecret;
                        message = Res.Connections.InvalidClientSecret;
                    }
                    else
                    {
                        b = true;
                    }
                    break;
            }

            // An empty host passes, because the token lambda falls back to the default URL. A
            // non-empty host that fails the regex replaces any earlier message and control and
            // turns a passing result into a failure.
            if (!string.IsNullOrEmpty(cbxServerHost.Text) && !SforceConnection.Consts.UrlRegex.IsMatch(cbxServerHost.Text))
            {
                c = cbxServerHost;
                message = Res.Connections.InvalidServerHost;
                b = false;
            }

            // Only the last message set reaches the user. For example, an empty user name and a
            // bad host report only the host.
            if (!b)
            {
                UtilsUI.ShowException(message);
                c.Focus();
            }

            return b;
        }

        /// <summary>
        /// Tests the settings as currently typed without committing them. StoreProps writes them
        /// into m_connection, a separate connection receives the resulting string, and Connect runs
        /// on a pool thread so the dialog keeps painting. Exceptions are caught inside, because an
        /// async void handler has no caller to pass them to.
        /// </summary>
        private async void btnConnect_Click(object sender, EventArgs e)
        {
            string connectionString = m_connection.ConnectionString;
            SforceConnection independentConnection = null;

            try
            {
                StoreProps();
                // A separate connection instance is used, so connecting and closing here leave the
                // managed connection's own state alone.
                independentConnection = (SforceConnection) UtilsUI.AcquireIndependentConnection(ConnectionManager);
                independentConnection.ConnectionString = m_connection.m_connectionString;
                await System.Threading.Tasks.Task.Run(() => independentConnection.Connect());
            }
            catch (Exception ex)
            {
                UtilsUI.ShowException(ex);
            }
            finally
            {
                // Closes even after a failed Connect. The null-conditional covers a failure before
                // the connection was acquired.
                independentConnection?.Close();
                // Restoring the captured string discards the values StoreProps wrote; without it,
                // pressing Cancel after a test would still keep the edited settings. Once OK has
                // stored the settings, they are kept.
                if (DialogResult != DialogResult.OK)
                    m_connection.ConnectionString = connectionString;
            }
        }

        /// <summary>
        /// Uses the same store, acquire, restore pattern as the test button, but synchronously, and
        /// opens a modal browse dialog over the connected client. The connection string is always
        /// restored here, with no check of DialogResult.
        /// </summary>
        private void btnBrowse_Click(object sender, EventArgs e)
        {
            string connectionString = m_connection.ConnectionString;
            SforceConnection independentConnection = null;

            try
            {
                StoreProps();
                independentConnection = (SforceConnection) UtilsUI.AcquireIndependentConnection(ConnectionManager);
                independentConnection.ConnectionString = m_connection.m_connectionString;

                // Connect's result is cast to IFtpClient, so a client of any other type throws
                // InvalidCastException, which the catch below reports.
                using (FtpBrowse dlg = new FtpBrowse((IFtpClient)independentConnection.Connect()))
                {
                    dlg.Text = @"Browse";
                    // Sets the folder the browse dialog opens at.
                    dlg.SelectedLocation = @"recordtype/";
                    dlg.ShowDialog(this);
                }
            }
            catch (Exception ex)
            {
                UtilsUI.ShowException(ex);
            }
            finally
            {
                independentConnection?.Close();
                m_connection.ConnectionString = connectionString;
            }
        }

        /// <summary>
        /// Copies stored properties into the controls. Some properties are shared by several types:
        /// ServerPassword fills the password, certificate password, token password or client secret
        /// box, and ServerUser fills the user, OAuth user, token file or token connection string.
        /// </summary>
        private void SetProps()
        {
            if (m_connection == null)
                return;

            // Requires AuthType's numeric value to be 0 to 3. Assigning an index outside the four
            // items throws ArgumentOutOfRangeException.
            cbxAuth.SelectedIndex = (int)m_connection.AuthType;
            switch (m_connection.AuthType)
            {
                case SforceConnectionManager.AuthTypes.Basic:
                    tbUser.Text = m_connection.ServerUser;
                    tbPwd.Text = m_connection.ServerPassword;
                    break;
                case SforceConnectionManager.AuthTypes.OAuth2JWT:
                    tbCertFile.Text = m_connection.KeyFile;
                    tbCertPwd.Text = m_connection.ServerPassword;
                    tbClientId.Text = m_connection.OAuthClientId;
                    tbOAuthUser.Text = m_connection.ServerUser;
                    break;
                case SforceConnectionManager.AuthTypes.OAuth2WS:
                    tokenBoxControl.TokenStoreType = m_connection.TokenStoreType;
                    // For a file store, ServerUser is the token file itself. For other stores, it
                    // holds the token connection string, and the displayed id is combined from
                    // TokenId and that string. StoreProps later splits the id back out with
                    // Utils.ExtractTokenId.
                    if (m_connection.TokenStoreType == WelreRio.Rest.Connection.Consts.TokenStoreFile)
                    {
                        tokenBoxControl.FileOrId = m_connection.ServerUser;
                        tokenBoxControl.Password = m_connection.ServerPassword;
                    }
                    else
                    {
                        tokenBoxControl.TokenConnectionString = m_connection.ServerUser;
                        tokenBoxControl.FileOrId = Utils.AppendServerHost(m_connection.TokenId, m_connection.ServerUser);
                        tokenBoxControl.Password = m_connection.ServerPassword;
                    }
                    break;
                case SforceConnectionManager.AuthTypes.OAuth2CC:
                    tbClientId3.Text = m_connection.OAuthClientId;
                    tbClientSecret.Text = m_connection.ServerPassword;
                    break;
            }

            // NumericUpDown.Value throws when a stored number lies outside the control's range.
            // For example, a stored timeout of 4000 exceeds the maximum of 3600 and fails here.
            numTimeout.Value = m_connection.ServerTimeout;
            cbxServerHost.Text = m_connection.ServerUrl;
            tbOrgId.Text = m_connection.OrganizationId;
            tbPortalId.Text = m_connection.PortalId;
            cbAllowDuplicatesSave.Checked = m_connection.AllowDuplicatesSave;
            cbAllowFieldTruncation.Checked = m_connection.AllowFieldTruncation;
            cbCommitAllOrNone.Checked = m_connection.CommitAllOrNone;
            tbRuleAssignment.Text = m_connection.AssignmentRule;
            tbProxyHost.Text = m_connection.ProxyHost;
            numProxyPort.Value = m_connection.ProxyPort;
            tbProxyUser.Text = m_connection.ProxyUser;
            tbProxyPwd.Text = m_connection.ProxyPassword;
            numRetry.Value = m_connection.Retry;
            numRetryPause.Value = m_connection.RetryPause;
            tbRetryError.Text = m_connection.RetryError;
        }

        /// <summary>
        /// Writes the controls back into m_connection, writing only the fields of the selected
        /// type. The other types' values stay as they were. For example, switching from Basic to
        /// OAuth2CC overwrites ServerPassword with the client secret but leaves the old ServerUser
        /// in place.
        /// </summary>
        protected override void StoreProps()
        {
            if (m_connection == null)
                return;

            // Runs before the switch, so the switch dispatches on the newly chosen type rather
            // than the stored one.
            m_connection.AuthType = (SforceConnectionManager.AuthTypes)cbxAuth.SelectedIndex;
            switch (m_connection.AuthType)
            {
                case SforceConnectionManager.AuthTypes.Basic:
                    m_connection.ServerUser = tbUser.Text;
                    m_connection.ServerPassword = tbPwd.Text;
                    break;
                case SforceConnectionManager.AuthTypes.OAuth2JWT:
                    m_connection.KeyFile = tbCertFile.Text;
                    m_connection.ServerPassword = tbCertPwd.Text;
                    m_connection.OAuthClientId = tbClientId.Text;
                    m_connection.ServerUser = tbOAuthUser.Text;
                    break;
                case SforceConnectionManager.AuthTypes.OAuth2WS:
                    m_connection.TokenStoreType = tokenBoxControl.TokenStoreType;
                    if (tokenBoxControl.TokenStoreType == WelreRio.Rest.Connection.Consts.TokenStoreFile)
                    {
                        m_connection.ServerUser = tokenBoxControl.FileOrId;
                        m_connection.ServerPassword = tokenBoxControl.Password;
                    }
                    else
                    {
                        m_connection.TokenId = Utils.ExtractTokenId(tokenBoxControl.FileOrId);
                        m_connection.ServerUser = tokenBoxControl.TokenConnectionString;
                        m_connection.ServerPassword = tokenBoxControl.Password;
                    }
                    break;
                case SforceConnectionManager.AuthTypes.OAuth2CC:
                    m_connection.OAuthClientId = tbClientId3.Text;
                    m_connection.ServerPassword = tbClientSecret.Text;
                    break;
            }

            // Each decimal fits in an int because the controls' maximums are at most 65535.
            m_connection.ServerTimeout = (int) numTimeout.Value;
            m_connection.ServerUrl = cbxServerHost.Text;
            m_connection.OrganizationId = tbOrgId.Text;
            m_connection.PortalId = tbPortalId.Text;
            m_connection.AllowDuplicatesSave = cbAllowDuplicatesSave.Checked;
            m_connection.AllowFieldTruncation = cbAllowFieldTruncation.Checked;
            m_connection.CommitAllOrNone = cbCommitAllOrNone.Checked;
            m_connection.AssignmentRule = tbRuleAssignment.Text;
            m_connection.ProxyHost = tbProxyHost.Text;
            m_connection.ProxyPort = (int)numProxyPort.Value;
            m_connection.ProxyUser = tbProxyUser.Text;
            m_connection.ProxyPassword = tbProxyPwd.Text;
            m_connection.Retry = (int)numRetry.Value;
            m_connection.RetryPause = (int)numRetryPause.Value;
            m_connection.RetryError = tbRetryError.Text;

            string s = m_connection.ConnectionString;
        }

        /// <summary>
        /// Shows only the group box whose index matches. An index of -1 hides all four.
        /// </summary>
        private void cbxAuth_SelectedIndexChanged(object sender, EventArgs e)
        {
            gbAuthPassword.Visible = cbxAuth.SelectedIndex == 0;
            gbAuth2Legged.Visible = cbxAuth.SelectedIndex == 1;
            gbToken.Visible = cbxAuth.SelectedIndex == 2;
            gbAuth3Legged.Visible = cbxAuth.SelectedIndex == 3;

            if (gbToken.Visible)
            {
                // Shrinks an oversized token box to fit its group with a 40-pixel margin. With the
                // designer sizes, 380 exceeds 344, so the width becomes 304, and the height is
                // kept.
                if (tokenBoxControl.ClientSize.Width > gbToken.ClientSize.Width)
                    tokenBoxControl.ClientSize = new Size(gbToken.ClientSize.Width - 40, tokenBoxControl.ClientSize.Height);
            }
        }

        #endregion
    }
}
