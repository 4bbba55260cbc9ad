/*
 * A Windows Forms dialog edits the settings of a PostgreSQL connection object handed in through
 * the Connection property. On load it fills the auth-mode and SSL-mode lists, copies the object's
 * values into the controls and adjusts which credential fields are visible. Changing the auth mode
 * shows, hides, moves and clears credential fields. Test Connection validates the fields and
 * probes a separate, fresh connection object. OK runs the same validation and only then writes the
 * controls back into the supplied object.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.SqlServer.Dts.Runtime;
using WelreRio;

namespace WelreRio.SqlServer.SSIS
{
    [Microsoft.SqlServer.Dts.Design.HelpContext("http://www.welrerio.com/ssis/postgresql-connection")]
    internal sealed class PostgreSQLConnectionManagerForm : BaseForm
    {
        private IServiceProvider serviceProvider;
        /// <summary>
        /// The object being edited. OnLoad reads it and only OnOKClick writes to it, so Cancel or
        /// Test Connection leaves it unchanged. A null value leaves the controls at their designer
        /// defaults.
        /// </summary>
        private WelreRio.PostgreSQL.Connection connection;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnHelp;
        private System.Windows.Forms.TabControl tabControl;
        private System.Windows.Forms.TabPage tabPageConnection;
        private System.Windows.Forms.TabPage tabPageOptions;
        private System.Windows.Forms.Button btnTestConnection;
        private System.Windows.Forms.GroupBox grpConnection;
        private System.Windows.Forms.TextBox textBoxServerPwd;
        private System.Windows.Forms.Label lblServerPwd;
        private System.Windows.Forms.TextBox textBoxClientId;
        private System.Windows.Forms.Label lblClientId;
        private System.Windows.Forms.TextBox textBoxAccessKey;
        private System.Windows.Forms.Label lblAccessKey;
        private System.Windows.Forms.TextBox textBoxKeyFile;
        private System.Windows.Forms.Label txtKeyFile;
        private System.Windows.Forms.Button buttonKeyFileBrowse;
        private System.Windows.Forms.TextBox textBoxTenantID;
        private System.Windows.Forms.Label lblTenantId;
        private System.Windows.Forms.TextBox textBoxServerUser;
        private System.Windows.Forms.Label lblServerUser;
        private System.Windows.Forms.TextBox textBoxServerPort;
        private System.Windows.Forms.Label lblServerPort;
        private System.Windows.Forms.TextBox textBoxDatabase;
        private System.Windows.Forms.TextBox textBoxServer;
        private System.Windows.Forms.Label lblServer;
        private System.Windows.Forms.Label lblDatabase;
        private System.Windows.Forms.ComboBox comboAuthModeType;
        private System.Windows.Forms.GroupBox groupBox1;
        private System.Windows.Forms.CheckBox chkPooling;
        private System.Windows.Forms.NumericUpDown numMaxPool;
        private System.Windows.Forms.Label lblMaxPool;
        private System.Windows.Forms.NumericUpDown numMinPool;
        private System.Windows.Forms.Label lblMinPool;
        private System.Windows.Forms.NumericUpDown numKeepAlive;
        private System.Windows.Forms.Label lblKeepAlive;
        private System.Windows.Forms.ComboBox cboSslMode;
        private System.Windows.Forms.Label lblSslMode;

        /// <summary>
        /// InitializeComponent must run before ScaleByDpi, because scaling works on controls that
        /// must already exist.
        /// </summary>
        public PostgreSQLConnectionManagerForm(IServiceProvider serviceProvider)
            : base(Res.Connections.PostgreSQLIcon, Res.Connections.PostgreSQLBanner, OnLoadHandling.None)
        {
            InitializeComponent();
            this.serviceProvider = serviceProvider;ScaleByDpi();
        }

        /// <summary>
        /// Set this before showing the form, because OnLoad reads it once to fill the controls.
        /// </summary>
        public WelreRio.PostgreSQL.Connection Connection
        {
            get { return connection; }
            set { connection = value; }
        }
        /// <summary>
        /// Several credential controls share one spot. Password and Client ID both sit at y 46, and
        /// Key file and Access key both sit at y 69. The auth-mode handler decides which of each
        /// pair is visible. btnOK has DialogResult OK, but OnOKClick can cancel that.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnHelp = new System.Windows.Forms.Button();
            this.tabControl = new System.Windows.Forms.TabControl();
            this.tabPageConnection = new System.Windows.Forms.TabPage();
            this.grpConnection = new System.Windows.Forms.GroupBox();
            this.textBoxServerPwd = new System.Windows.Forms.TextBox();
            this.lblServerPwd = new System.Windows.Forms.Label();
            this.textBoxClientId = new System.Windows.Forms.TextBox();
            this.lblClientId = new System.Windows.Forms.Label();
            this.textBoxAccessKey = new System.Windows.Forms.TextBox();
            this.lblAccessKey = new System.Windows.Forms.Label();
            this.textBoxKeyFile = new System.Windows.Forms.TextBox();
            this.txtKeyFile = new System.Windows.Forms.Label();
            this.buttonKeyFileBrowse = new System.Windows.Forms.Button();
            this.textBoxTenantID = new System.Windows.Forms.TextBox();
            this.lblTenantId = new System.Windows.Forms.Label();
            this.textBoxServerUser = new System.Windows.Forms.TextBox();
            this.lblServerUser = new System.Windows.Forms.Label();
            this.textBoxServerPort = new System.Windows.Forms.TextBox();
            this.lblServerPort = new System.Windows.Forms.Label();
            this.textBoxDatabase = new System.Windows.Forms.TextBox();
            this.textBoxServer = new System.Windows.Forms.TextBox();
            this.lblServer = new System.Windows.Forms.Label();
            this.lblDatabase = new System.Windows.Forms.Label();
            this.comboAuthModeType = new System.Windows.Forms.ComboBox();
            this.tabPageOptions = new System.Windows.Forms.TabPage();
            this.groupBox1 = new System.Windows.Forms.GroupBox();
            this.chkPooling = new System.Windows.Forms.CheckBox();
            this.numMaxPool = new System.Windows.Forms.NumericUpDown();
            this.lblMaxPool = new System.Windows.Forms.Label();
            this.numMinPool = new System.Windows.Forms.NumericUpDown();
            this.lblMinPool = new System.Windows.Forms.Label();
            this.numKeepAlive = new System.Windows.Forms.NumericUpDown();
            this.lblKeepAlive = new System.Windows.Forms.Label();
            this.cboSslMode = new System.Windows.Forms.ComboBox();
            this.lblSslMode = new System.Windows.Forms.Label();
            this.btnTestConnection = new System.Windows.Forms.Button();
            this.tabControl.SuspendLayout();
            this.tabPageConnection.SuspendLayout();
            this.grpConnection.SuspendLayout();
            this.tabPageOptions.SuspendLayout();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numMaxPool)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numMinPool)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.numKeepAlive)).BeginInit();
            this.SuspendLayout();
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(404, 265);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new System.Drawing.Size(75, 23);
            this.btnOK.TabIndex = 32;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new System.EventHandler(this.OnOKClick);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.btnCancel.Location = new System.Drawing.Point(485, 265);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new System.Drawing.Size(75, 23);
            this.btnCancel.TabIndex = 33;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new System.EventHandler((object _, System.EventArgs __) =>
            {
                Close();
            });
            // 
            // btnHelp
            // 
            this.btnHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this.btnHelp.Location = new System.Drawing.Point(10, 265);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Size = new System.Drawing.Size(75, 23);
            this.btnHelp.TabIndex = 30;
            this.btnHelp.Text = "Help";
            this.btnHelp.UseVisualStyleBackColor = true;
            this.btnHelp.Click += new System.EventHandler(this.OnHelpClick);
            // 
            // tabControl
            // 
            this.tabControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tabControl.Controls.Add(this.tabPageConnection);
            this.tabControl.Controls.Add(this.tabPageOptions);
            this.tabControl.Location = new System.Drawing.Point(10, 10);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            this.tabControl.Size = new System.Drawing.Size(550, 241);
            this.tabControl.TabIndex = 0;
            // 
            // tabPageConnection
            // 
            this.tabPageConnection.Controls.Add(this.grpConnection);
            this.tabPageConnection.Controls.Add(this.textBoxServerPort);
            this.tabPageConnection.Controls.Add(this.lblServerPort);
            this.tabPageConnection.Controls.Add(this.textBoxDatabase);
            this.tabPageConnection.Controls.Add(this.textBoxServer);
            this.tabPageConnection.Controls.Add(this.lblServer);
            this.tabPageConnection.Controls.Add(this.lblDatabase);
            this.tabPageConnection.Controls.Add(this.comboAuthModeType);
            this.tabPageConnection.Location = new System.Drawing.Point(4, 26);
            this.tabPageConnection.Name = "tabPageConnection";
            this.tabPageConnection.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageConnection.Size = new System.Drawing.Size(542, 211);
            this.tabPageConnection.TabIndex = 1;
            this.tabPageConnection.Text = "Connection";
            this.tabPageConnection.UseVisualStyleBackColor = true;
            // 
            // grpConnection
            // 
            this.grpConnection.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.grpConnection.Controls.Add(this.textBoxServerPwd);
            this.grpConnection.Controls.Add(this.lblServerPwd);
            this.grpConnection.Controls.Add(this.textBoxClientId);
            this.grpConnection.Controls.Add(this.lblClientId);
            this.grpConnection.Controls.Add(this.textBoxAccessKey);
            this.grpConnection.Controls.Add(this.lblAccessKey);
            this.grpConnection.Controls.Add(this.textBoxKeyFile);
            this.grpConnection.Controls.Add(this.txtKeyFile);
            this.grpConnection.Controls.Add(this.buttonKeyFileBrowse);
            this.grpConnection.Controls.Add(this.textBoxTenantID);
            this.grpConnection.Controls.Add(this.lblTenantId);
            this.grpConnection.Controls.Add(this.textBoxServerUser);
            this.grpConnection.Controls.Add(this.lblServerUser);
            this.grpConnection.Location = new System.Drawing.Point(8, 91);
            this.grpConnection.Name = "grpConnection";
            this.grpConnection.Size = new System.Drawing.Size(527, 120);
            this.grpConnection.TabIndex = 32;
            this.grpConnection.TabStop = false;
            this.grpConnection.Text = "Credentials";
            // 
            // textBoxServerPwd
            // 
            this.textBoxServerPwd.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxServerPwd.Location = new System.Drawing.Point(80, 46);
            this.textBoxServerPwd.Name = "textBoxServerPwd";
            this.textBoxServerPwd.Size = new System.Drawing.Size(443, 24);
            this.textBoxServerPwd.TabIndex = 7;
            this.textBoxServerPwd.UseSystemPasswordChar = true;
            // 
            // lblServerPwd
            // 
            this.lblServerPwd.AutoSize = true;
            this.lblServerPwd.Location = new System.Drawing.Point(3, 49);
            this.lblServerPwd.Name = "lblServerPwd";
            this.lblServerPwd.Size = new System.Drawing.Size(71, 17);
            this.lblServerPwd.TabIndex = 15;
            this.lblServerPwd.Text = "Password:";
            // 
            // textBoxClientId
            // 
            this.textBoxClientId.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxClientId.Location = new System.Drawing.Point(80, 46);
            this.textBoxClientId.Name = "textBoxClientId";
            this.textBoxClientId.Size = new System.Drawing.Size(443, 24);
            this.textBoxClientId.TabIndex = 8;
            // 
            // lblClientId
            // 
            this.lblClientId.AutoSize = true;
            this.lblClientId.Location = new System.Drawing.Point(3, 49);
            this.lblClientId.Name = "lblClientId";
            this.lblClientId.Size = new System.Drawing.Size(64, 17);
            this.lblClientId.TabIndex = 19;
            this.lblClientId.Text = "Client ID:";
            // 
            // textBoxAccessKey
            // 
            this.textBoxAccessKey.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxAccessKey.Location = new System.Drawing.Point(80, 69);
            this.textBoxAccessKey.Name = "textBoxAccessKey";
            this.textBoxAccessKey.Size = new System.Drawing.Size(443, 24);
            this.textBoxAccessKey.TabIndex = 20;
            // 
            // lblAccessKey
            // 
            this.lblAccessKey.AutoSize = true;
            this.lblAccessKey.Location = new System.Drawing.Point(3, 72);
            this.lblAccessKey.Name = "lblAccessKey";
            this.lblAccessKey.Size = new System.Drawing.Size(81, 17);
            this.lblAccessKey.TabIndex = 21;
            this.lblAccessKey.Text = "Access key:";
            // 
            // textBoxKeyFile
            // 
            this.textBoxKeyFile.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxKeyFile.Location = new System.Drawing.Point(80, 69);
            this.textBoxKeyFile.Name = "textBoxKeyFile";
            this.textBoxKeyFile.Size = new System.Drawing.Size(418, 24);
            this.textBoxKeyFile.TabIndex = 7;
            // 
            // txtKeyFile
            // 
            this.txtKeyFile.AutoSize = true;
            this.txtKeyFile.Location = new System.Drawing.Point(3, 73);
            this.txtKeyFile.Name = "txtKeyFile";
            this.txtKeyFile.Size = new System.Drawing.Size(58, 17);
            this.txtKeyFile.TabIndex = 17;
            this.txtKeyFile.Text = "Key file:";
            // 
            // buttonKeyFileBrowse
            // 
            this.buttonKeyFileBrowse.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
            this.buttonKeyFileBrowse.Location = new System.Drawing.Point(500, 69);
            this.buttonKeyFileBrowse.Name = "buttonKeyFileBrowse";
            this.buttonKeyFileBrowse.Size = new System.Drawing.Size(23, 19);
            this.buttonKeyFileBrowse.TabIndex = 7;
            this.buttonKeyFileBrowse.Text = "...";
            this.buttonKeyFileBrowse.UseVisualStyleBackColor = true;
            this.buttonKeyFileBrowse.Click += new System.EventHandler(this.OnKeyFileBrowseClick);
            // 
            // textBoxTenantID
            // 
            this.textBoxTenantID.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxTenantID.Location = new System.Drawing.Point(80, 91);
            this.textBoxTenantID.Name = "textBoxTenantID";
            this.textBoxTenantID.Size = new System.Drawing.Size(443, 24);
            this.textBoxTenantID.TabIndex = 9;
            // 
            // lblTenantId
            // 
            this.lblTenantId.AutoSize = true;
            this.lblTenantId.Location = new System.Drawing.Point(3, 94);
            this.lblTenantId.Name = "lblTenantId";
            this.lblTenantId.Size = new System.Drawing.Size(74, 17);
            this.lblTenantId.TabIndex = 23;
            this.lblTenantId.Text = "Tenant ID:";
            // 
            // textBoxServerUser
            // 
            this.textBoxServerUser.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxServerUser.Location = new System.Drawing.Point(80, 23);
            this.textBoxServerUser.Name = "textBoxServerUser";
            this.textBoxServerUser.Size = new System.Drawing.Size(443, 24);
            this.textBoxServerUser.TabIndex = 6;
            // 
            // lblServerUser
            // 
            this.lblServerUser.AutoSize = true;
            this.lblServerUser.Location = new System.Drawing.Point(3, 25);
            this.lblServerUser.Name = "lblServerUser";
            this.lblServerUser.Size = new System.Drawing.Size(74, 17);
            this.lblServerUser.TabIndex = 13;
            this.lblServerUser.Text = "Username:";
            // 
            // textBoxServerPort
            // 
            this.textBoxServerPort.Location = new System.Drawing.Point(88, 34);
            this.textBoxServerPort.Name = "textBoxServerPort";
            this.textBoxServerPort.Size = new System.Drawing.Size(85, 24);
            this.textBoxServerPort.TabIndex = 3;
            // 
            // lblServerPort
            // 
            this.lblServerPort.AutoSize = true;
            this.lblServerPort.Location = new System.Drawing.Point(12, 37);
            this.lblServerPort.Name = "lblServerPort";
            this.lblServerPort.Size = new System.Drawing.Size(39, 17);
            this.lblServerPort.TabIndex = 29;
            this.lblServerPort.Text = "Port:";
            // 
            // textBoxDatabase
            // 
            this.textBoxDatabase.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxDatabase.Location = new System.Drawing.Point(88, 59);
            this.textBoxDatabase.Name = "textBoxDatabase";
            this.textBoxDatabase.Size = new System.Drawing.Size(443, 24);
            this.textBoxDatabase.TabIndex = 4;
            // 
            // textBoxServer
            // 
            this.textBoxServer.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.textBoxServer.Location = new System.Drawing.Point(87, 10);
            this.textBoxServer.Name = "textBoxServer";
            this.textBoxServer.Size = new System.Drawing.Size(444, 24);
            this.textBoxServer.TabIndex = 2;
            // 
            // lblServer
            // 
            this.lblServer.AutoSize = true;
            this.lblServer.Location = new System.Drawing.Point(12, 13);
            this.lblServer.Name = "lblServer";
            this.lblServer.Size = new System.Drawing.Size(41, 17);
            this.lblServer.TabIndex = 27;
            this.lblServer.Text = "Host:";
            // 
            // lblDatabase
            // 
            this.lblDatabase.AutoSize = true;
            this.lblDatabase.Location = new System.Drawing.Point(11, 61);
            this.lblDatabase.Name = "lblDatabase";
            this.lblDatabase.Size = new System.Drawing.Size(70, 17);
            this.lblDatabase.TabIndex = 31;
            this.lblDatabase.Text = "Database:";
            // 
            // comboAuthModeType
            // 
            this.comboAuthModeType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.comboAuthModeType.FormattingEnabled = true;
            this.comboAuthModeType.Location = new System.Drawing.Point(80, 16);
            this.comboAuthModeType.Name = "comboAuthModeType";
            this.comboAuthModeType.Size = new System.Drawing.Size(180, 25);
            this.comboAuthModeType.TabIndex = 5;
            this.comboAuthModeType.SelectedIndexChanged += new System.EventHandler(this.OnAuthModeSelected);
            // 
            // tabPageOptions
            // 
            this.tabPageOptions.Controls.Add(this.groupBox1);
            this.tabPageOptions.Controls.Add(this.numKeepAlive);
            this.tabPageOptions.Controls.Add(this.lblKeepAlive);
            this.tabPageOptions.Controls.Add(this.cboSslMode);
            this.tabPageOptions.Controls.Add(this.lblSslMode);
            this.tabPageOptions.Location = new System.Drawing.Point(4, 26);
            this.tabPageOptions.Name = "tabPageOptions";
            this.tabPageOptions.Padding = new System.Windows.Forms.Padding(3);
            this.tabPageOptions.Size = new System.Drawing.Size(542, 211);
            this.tabPageOptions.TabIndex = 0;
            this.tabPageOptions.Text = "Advanced Options";
            this.tabPageOptions.UseVisualStyleBackColor = true;
            // 
            // groupBox1
            // 
            this.groupBox1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
            this.groupBox1.Controls.Add(this.chkPooling);
            this.groupBox1.Controls.Add(this.numMaxPool);
            this.groupBox1.Controls.Add(this.lblMaxPool);
            this.groupBox1.Controls.Add(this.numMinPool);
            this.groupBox1.Controls.Add(this.lblMinPool);
            this.groupBox1.Location = new System.Drawing.Point(8, 59);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new System.Drawing.Size(527, 88);
            this.groupBox1.TabIndex = 42;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = "Connection Pooling";
            // 
            // chkPooling
            // 
            this.chkPooling.AutoSize = true;
            this.chkPooling.Location = new System.Drawing.Point(7, 16);
            this.chkPooling.Name = "chkPooling";
            this.chkPooling.Size = new System.Drawing.Size(174, 21);
            this.chkPooling.TabIndex = 13;
            this.chkPooling.Text = "Enable connection pooling";
            this.chkPooling.UseVisualStyleBackColor = true;
            this.chkPooling.CheckedChanged += new System.EventHandler((object _, System.EventArgs __) =>
            {
                SyncPoolingState();
                OnConnectionStringChange(null, EventArgs.Empty);
            });
            // 
            // numMaxPool
            // 
            this.numMaxPool.Location = new System.Drawing.Point(104, 63);
            this.numMaxPool.Maximum = new decimal(new int[] {
            3600,
            0,
            0,
            0});
            this.numMaxPool.Name = "numMaxPool";
            this.numMaxPool.Size = new System.Drawing.Size(85, 24);
            this.numMaxPool.TabIndex = 15;
            this.numMaxPool.TextAlign = HorizontalAlignment.Right;
            // 
            // lblMaxPool
            // 
            this.lblMaxPool.AutoSize = true;
            this.lblMaxPool.Location = new System.Drawing.Point(12, 63);
            this.lblMaxPool.Name = "lblMaxPool";
            this.lblMaxPool.Size = new System.Drawing.Size(95, 17);
            this.lblMaxPool.TabIndex = 27;
            this.lblMaxPool.Text = "Max Pool Size:";
            // 
            // numMinPool
            // 
            this.numMinPool.Location = new System.Drawing.Point(104, 39);
            this.numMinPool.Maximum = new decimal(new int[] {
            3600,
            0,
            0,
            0});
            this.numMinPool.Name = "numMinPool";
            this.numMinPool.Size = new System.Drawing.Size(85, 24);
            this.numMinPool.TabIndex = 14;
            this.numMinPool.TextAlign = HorizontalAlignment.Right;
            // 
            // lblMinPool
            // 
            this.lblMinPool.AutoSize = true;
            this.lblMinPool.Location = new System.Drawing.Point(12, 41);
            this.lblMinPool.Name = "lblMinPool";
            this.lblMinPool.Size = new System.Drawing.Size(90, 17);
            this.lblMinPool.TabIndex = 25;
            this.lblMinPool.Text = "Min Pool Size:";
            // 
            // numKeepAlive
            // 
            this.numKeepAlive.Location = new System.Drawing.Point(112, 36);
            this.numKeepAlive.Maximum = new decimal(new int[] {
            3600,
            0,
            0,
            0});
            this.numKeepAlive.Name = "numKeepAlive";
            this.numKeepAlive.Size = new System.Drawing.Size(85, 24);
            this.numKeepAlive.TabIndex = 40;
            this.numKeepAlive.TextAlign = HorizontalAlignment.Right;
            // 
            // lblKeepAlive
            // 
            this.lblKeepAlive.AutoSize = true;
            this.lblKeepAlive.Location = new System.Drawing.Point(10, 38);
            this.lblKeepAlive.Name = "lblKeepAlive";
            this.lblKeepAlive.Size = new System.Drawing.Size(104, 17);
            this.lblKeepAlive.TabIndex = 41;
            this.lblKeepAlive.Text = "Keep Alive (secs):";
            // 
            // cboSslMode
            // 
            this.cboSslMode.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboSslMode.FormattingEnabled = true;
            this.cboSslMode.Location = new System.Drawing.Point(89, 11);
            this.cboSslMode.Name = "cboSslMode";
            this.cboSslMode.Size = new System.Drawing.Size(109, 25);
            this.cboSslMode.TabIndex = 38;
            // 
            // lblSslMode
            // 
            this.lblSslMode.AutoSize = true;
            this.lblSslMode.Location = new System.Drawing.Point(11, 13);
            this.lblSslMode.Name = "lblSslMode";
            this.lblSslMode.Size = new System.Drawing.Size(73, 17);
            this.lblSslMode.TabIndex = 39;
            this.lblSslMode.Text = "SSL Mode:";
            // 
            // btnTestConnection
            // 
            this.btnTestConnection.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnTestConnection.Location = new System.Drawing.Point(284, 265);
            this.btnTestConnection.Name = "btnTestConnection";
            this.btnTestConnection.Size = new System.Drawing.Size(102, 23);
            this.btnTestConnection.TabIndex = 31;
            this.btnTestConnection.Text = "Test Connection";
            this.btnTestConnection.UseVisualStyleBackColor = true;
            this.btnTestConnection.Click += new System.EventHandler(this.OnTestClick);
            // 
            // PostgreSQLConnectionManagerForm
            // 
            this.AcceptButton = this.btnOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(8F, 17F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(570, 302);
            this.Controls.Add(this.btnTestConnection);
            this.Controls.Add(this.tabControl);
            this.Controls.Add(this.btnHelp);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Font = new System.Drawing.Font("Segoe UI", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "PostgreSQLConnectionManagerForm";
            this.Text = "PostgreSQL Connection Manager";
            this.Load += new System.EventHandler(this.OnLoad);
            this.tabControl.ResumeLayout(false);
            this.tabPageConnection.ResumeLayout(false);
            this.tabPageConnection.PerformLayout();
            this.grpConnection.ResumeLayout(false);
            this.grpConnection.PerformLayout();
            this.tabPageOptions.ResumeLayout(false);
            this.tabPageOptions.PerformLayout();
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numMaxPool)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numMinPool)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.numKeepAlive)).EndInit();
            this.ResumeLayout(false);
        }

        private void OnLoad(object sender, EventArgs e)
        {
            // Measures the "Credentials" group caption so the auth-mode combo can sit just to the
            // right of it, on the group's frame.
            Size sz = TextRenderer.MeasureText(grpConnection.Text, grpConnection.Font);

            // For example, with a 70 px caption and a 1 px border, the combo's left edge is 8 + 70
            // + 4 = 82. It sits 4 px above the group's top so it overlaps the frame line.
            comboAuthModeType.Location = new System.Drawing.Point(grpConnection.Left + sz.Width + SystemInformation.BorderSize.Width * 4, grpConnection.Top - 4);
            comboAuthModeType.BringToFront();

            // The lists must be filled before BindMemebersToControls selects items in them.
            ConfigureAuthMode();
            ConfigureSSLMode();
            BindMemebersToControls();
            // Called explicitly because setting chkPooling.Checked to the value it already has
            // raises no CheckedChanged event.
            SyncPoolingState();
            OnConnectionStringChange(null, EventArgs.Empty);
        }

        private void ConfigureAuthMode()
        {
            comboAuthModeType.Items.Clear();
            // GetAuthMode and BindMemebersToControls treat the item index as the enum value, so
            // this list has to follow the enum's order.
            comboAuthModeType.BindEnumToCombobox<PostgresConnectionManager.PostgresAuthMode>();
        }

        private void ConfigureSSLMode()
        {
            cboSslMode.Items.Clear();
            // The items are boxed enum values, not strings, so SelectedItem comparisons and
            // ToString in UpdateConnection work on the enum itself.
            var values = Enum.GetValues(typeof(PostgresConnectionManager.SSLMode));
            object[] items = new object[values.Length];
            values.CopyTo(items, 0);
            cboSslMode.Items.AddRange(items);
            if (cboSslMode.Items.Count > 0 && cboSslMode.SelectedIndex < 0)
            {
                // Preselects the member whose underlying value is zero. BindMemebersToControls can
                // later replace it with the stored mode.
                cboSslMode.SelectedItem = default(PostgresConnectionManager.SSLMode);
            }
        }

        private void SyncPoolingState()
        {
            // Only the pool size controls follow the checkbox. The checkbox itself stays enabled.
            bool enabled = chkPooling.Checked;
            numMinPool.Enabled = enabled;
            numMaxPool.Enabled = enabled;
            lblMinPool.Enabled = enabled;
            lblMaxPool.Enabled = enabled;
        }

        private void OnConnectionStringChange(object _, EventArgs __)
        {
            // Builds a throwaway connection from the current control values. The edited Connection
            // is not touched.
            var previewConnection = new WelreRio.PostgreSQL.Connection();
            UpdateConnection(previewConnection);
        }

        private void OnOKClick(object sender, EventArgs e)
        {
            // This is field validation only, with no network check. A failure sets DialogResult to
            // None, which keeps the dialog open even though btnOK carries DialogResult OK.
            if (VerifyTestConnection())
            {
                UpdateConnection();
                DialogResult = DialogResult.OK;
            }
            else
                DialogResult = DialogResult.None;
        }

        private void OnHelpClick(object sender, EventArgs e)
        {
            UtilsUI.ShowHelp(this, UtilsUI.ShowException);
        }

        private void OnAuthModeSelected(object sender, EventArgs e)
        {
            // A SelectedIndex of -1 casts to a value that matches no case, so no controls change.
            switch (GetAuthMode())
            {
                case PostgresConnectionManager.PostgresAuthMode.Password:
                    SetControlsForServerAuth(true, "Password:");
                    SetServerAuthLocation(true);
                    // Passing true clears hidden fields, so switching modes discards values typed
                    // for the previous mode.
                    SetControlsForClientId(false, null, true);
                    SetControlsForTenantId(false, true);
                    SetControlsForKeyFile(false, true);
                    SetControlsForAccessKey(false, true);
                    break;
                case PostgresConnectionManager.PostgresAuthMode.AzureEntra:
                    SetControlsForServerAuth(true, "Client Secret:");
                    // For this mode the password box moves to the access-key row, at y 69, below
                    // the visible Client ID box.
                    SetServerAuthLocation(false);
                    SetControlsForClientId(true, "Client ID:", false);
                    SetControlsForTenantId(true, false);
                    SetControlsForKeyFile(false, true);
                    SetControlsForAccessKey(false, true);
                    break;
                case PostgresConnectionManager.PostgresAuthMode.GoogleCloudIam:
                    // Here the password box is hidden and, through SetControlsForServerAuth,
                    // cleared. Its position is left as it was.
                    SetControlsForServerAuth(false, null);
                    SetControlsForClientId(true, "Client Email:", false);
                    SetControlsForTenantId(false, true);
                    SetControlsForKeyFile(true, false);
                    SetControlsForAccessKey(false, true);
                    break;
                case PostgresConnectionManager.PostgresAuthMode.AmazonWebServicesIam:
                    SetControlsForServerAuth(true, "Secret Key:");
                    SetServerAuthLocation(true);
                    SetControlsForClientId(false, null, true);
                    SetControlsForTenantId(false, true);
                    SetControlsForKeyFile(false, true);
                    SetControlsForAccessKey(true, false);
                    break;
            }
            OnConnectionStringChange(null, EventArgs.Empty);
        }

        private void SetControlsForServerAuth(bool visible, string labelText)
        {
            lblServerPwd.Visible = visible;
            textBoxServerPwd.Visible = visible;
            if (labelText != null)
                lblServerPwd.Text = labelText;
            // Clearing only on hide means a visible password keeps its text when the label changes
            // between modes.
            if (!visible)
                textBoxServerPwd.Text = string.Empty;
        }

        private void SetServerAuthLocation(bool bLocation)
        {
            // True puts the secret box in the Client ID slot, used when Client ID is hidden. False
            // puts it on the access-key row.
            if (bLocation)
            {
                lblServerPwd.Location = lblClientId.Location;
                textBoxServerPwd.Location = textBoxClientId.Location;
            }
            else
            {
                lblServerPwd.Location = lblAccessKey.Location;
                textBoxServerPwd.Location = textBoxAccessKey.Location;
            }
        }

        private void SetControlsForClientId(bool visible, string labelText, bool bClear)
        {
            lblClientId.Visible = visible;
            textBoxClientId.Visible = visible;
            if (labelText != null)
                lblClientId.Text = labelText;
            if (bClear)
                textBoxClientId.Text = string.Empty;
        }

        private void SetControlsForTenantId(bool visible, bool bClear = true)
        {
            lblTenantId.Visible = visible;
            textBoxTenantID.Visible = visible;
            if (bClear)
                textBoxTenantID.Text = string.Empty;
        }

        private void SetControlsForKeyFile(bool visible, bool bClear = true)
        {
            buttonKeyFileBrowse.Visible = visible;
            txtKeyFile.Visible = visible;
            textBoxKeyFile.Visible = visible;
            if (bClear)
                textBoxKeyFile.Text = string.Empty;
        }

        private void SetControlsForAccessKey(bool visible, bool bClear = true)
        {
            lblAccessKey.Visible = visible;
            textBoxAccessKey.Visible = visible;
            if (bClear)
                textBoxAccessKey.Text = string.Empty;
        }

        private bool VerifyTestConnection()
        {
            string error = null;
            Control cntrl = null;
            var authMode = GetAuthMode();

            // The checks form one else-if chain, so only the first failure is reported and
            // focused. Host, port, database and username are required for every auth mode.
            if (string.IsNullOrWhiteSpace(textBoxServer.Text))
            {
                error = Res.Connections.InvalidServerHost;
                cntrl = textBoxServer;
            }
            else if (!int.TryParse(textBoxServerPort.Text?.Trim(), out var port) || port <= 0 || port > 65535)
            {
                error = Res.Connections.InvalidServerPort;
                cntrl = textBoxServerPort;
            }
            else if (string.IsNullOrWhiteSpace(textBoxDatabase.Text))
            {
                error = Res.Connections.InvalidDatabase;
                cntrl = textBoxDatabase;
            }
            else if (string.IsNullOrWhiteSpace(textBoxServerUser.Text))
            {
                error = Res.Connections.InvalidServerUser;
                cntrl = textBoxServerUser;
            }
            else if (authMode == PostgresConnectionManager.PostgresAuthMode.Password && string.IsNullOrEmpty(textBoxServerPwd.Text))
            {
                error = Res.Connections.InvalidServerPwd;
                cntrl = textBoxServerPwd;
            }
            else if (authMode == PostgresConnectionManager.PostgresAuthMode.AzureEntra && string.IsNullOrEmpty(textBoxServerPwd.Text))
            {
                error = Res.Connections.InvalidClientSecret;
                cntrl = textBoxServerPwd;
            }
            else if(authMode == PostgresConnectionManager.PostgresAuthMode.AmazonWebServicesIam && string.IsNullOrEmpty(textBoxServerPwd.Text))
            {
                error = Res.Connections.InvalidSecretKey;
                cntrl = textBoxServerPwd;
            }
            else if (authMode == PostgresConnectionManager.PostgresAuthMode.AzureEntra && string.IsNullOrEmpty(textBoxClientId.Text))
            {
                error = Res.Connections.InvalidClientId;
                cntrl = textBoxClientId;
            }
            else if (authMode == PostgresConnectionManager.PostgresAuthMode.AzureEntra && string.IsNullOrEmpty(textBoxTenantID.Text))
            {
                error = Res.Connections.InvalidTenantID;
                cntrl = textBoxTenantID;
            }
            else if (authMode == PostgresConnectionManager.PostgresAuthMode.GoogleCloudIam && string.IsNullOrEmpty(textBoxKeyFile.Text))
            {
                error = Res.Connections.InvalidKeyFile;
                cntrl = textBoxKeyFile;
            }
            else if (authMode == PostgresConnectionManager.PostgresAuthMode.GoogleCloudIam && string.IsNullOrEmpty(textBoxClientId.Text))
            {
                error = Res.Connections.InvalidClientEmail;
                cntrl = textBoxClientId;
            }
            else if (authMode == PostgresConnectionManager.PostgresAuthMode.AmazonWebServicesIam && string.IsNullOrEmpty(textBoxAccessKey.Text))
            {
                error = Res.Connections.InvalidAccessKey;
                cntrl = textBoxAccessKey;
            }
            else if (chkPooling.Checked && numMinPool.Value > numMaxPool.Value)
            {
                error = Res.Connections.InvalidPoolSizeRange;
                cntrl = numMinPool;
            }

            if (error != null)
            {
                // Switches to the Connection tab before focusing the control that failed.
                tabControl.SelectedTab = tabPageConnection;
                cntrl?.Focus();
                UtilsUI.ShowException(error);
                return false;
            }
            return true;
        }

        /// <summary>
        /// This is async void because it is an event handler. The try block catches errors from
        /// both building and testing the connection.
        /// </summary>
        private async void OnTestClick(object sender, EventArgs e)
        {
            if (!VerifyTestConnection())
                return;

            // A separate object keeps the probe away from the edited Connection.
            var testConnection = new WelreRio.PostgreSQL.Connection();
            try
            {
                UpdateConnection(testConnection);
                await UtilsUI.TestConnection(btnTestConnection, testConnection.VerifyConnectivity, testConnection.Close);
            }
            catch (Exception exc)
            {
                UtilsUI.ShowException(exc);
            }
        }

        private void OnKeyFileBrowseClick(object sender, EventArgs e)
        {
            OpenFileDialog ofd = new OpenFileDialog();
            // The pattern offers JSON, P12 and PEM key files, plus all files.
            ofd.Filter = "JSON files (.json)|*.json;|P12 Files (.p12)|*.p12;|Certificate Files (.pem)|*.pem;|All files (*.*)|*.*";
            if (ofd.ShowDialog() == DialogResult.OK)
            {
                textBoxKeyFile.Text = ofd.FileName;
            }
        }

        private void BindMemebersToControls()
        {
            if (connection != null)
            {
                // The mode is chosen first because the SelectedIndexChanged handler clears hidden
                // fields. Filling the text boxes afterwards stops that clearing from wiping the
                // stored values. The cast assumes the stored mode lies within the list's index
                // range.
                comboAuthModeType.SelectedIndex = (int)connection.AuthMode;
                textBoxServer.Text = connection.Host ?? string.Empty;
                textBoxServerPort.Text = connection.Port.ToString();
                textBoxDatabase.Text = connection.Database ?? string.Empty;
                textBoxServerUser.Text = connection.Username ?? string.Empty;
                textBoxServerPwd.Text = connection.Password ?? string.Empty;
                textBoxKeyFile.Text = connection.KeyFile ?? string.Empty;
                textBoxClientId.Text = connection.ClientID ?? string.Empty;
                textBoxTenantID.Text = connection.TenantID ?? string.Empty;
                textBoxAccessKey.Text = connection.AccessKey ?? string.Empty;
                // A stored SSL mode that is empty or unknown leaves the preselected default in
                // place. Parsing ignores case.
                if (!string.IsNullOrEmpty(connection.SslMode) && Enum.TryParse<PostgresConnectionManager.SSLMode>(connection.SslMode, ignoreCase: true, out var parsedSslMode))
                {
                    cboSslMode.SelectedItem = parsedSslMode;
                }
                // Assigning a NumericUpDown value outside Minimum and Maximum throws, so stored
                // values are clamped first.
                numKeepAlive.Value = ClampToNumericRange(connection.KeepAliveSeconds, numKeepAlive.Minimum, numKeepAlive.Maximum);
                // If this changes the checked state, CheckedChanged fires and rebuilds the preview
                // connection.
                chkPooling.Checked = connection.Pooling;
                numMinPool.Value = ClampToNumericRange(connection.MinPoolSize, numMinPool.Minimum, numMinPool.Maximum);
                numMaxPool.Value = ClampToNumericRange(connection.MaxPoolSize, numMaxPool.Minimum, numMaxPool.Maximum);
            }
        }

        /// <summary>
        /// Copies every control into the given connection, whatever the auth mode, including empty
        /// fields for hidden controls. Host, database and username are trimmed, while secrets, the
        /// key file path and the IDs are copied as typed.
        /// </summary>
        private void UpdateConnection(WelreRio.PostgreSQL.Connection conn)
        {
            conn.AuthMode = GetAuthMode();
            conn.Host = textBoxServer.Text?.Trim();
            conn.Database = textBoxDatabase.Text?.Trim();
            conn.Username = textBoxServerUser.Text?.Trim();
            conn.Password = textBoxServerPwd.Text;
            conn.KeyFile = textBoxKeyFile.Text;
            conn.ClientID = textBoxClientId.Text;
            conn.TenantID = textBoxTenantID.Text;
            conn.AccessKey = textBoxAccessKey.Text;
            // Parse default port from TextBox; fall back to 5432 when invalid.
            if (int.TryParse(textBoxServerPort.Text?.Trim(), out var port) && port > 0 && port <= 65535)
            {
                conn.Port = port;
            }
            else
            {
                // For example, an empty box or "99999" gives 5432.
                conn.Port = 5432;
            }
            // Stores the enum member's name, or an empty string if no SSL mode is selected.
            conn.SslMode = cboSslMode.SelectedItem?.ToString() ?? string.Empty;
            conn.KeepAliveSeconds = Convert.ToInt32(numKeepAlive.Value);
            conn.Pooling = chkPooling.Checked;
            conn.MinPoolSize = Convert.ToInt32(numMinPool.Value);
            conn.MaxPoolSize = Convert.ToInt32(numMaxPool.Value);

            // Reads the ConnectionString property after all fields are set and discards the
            // result.
            _ = conn.ConnectionString;
        }

        private decimal ClampToNumericRange(int value, decimal min, decimal max)
        {
            // For example, 5000 becomes 3600 when Maximum is 3600, and -1 becomes 0 when Minimum
            // is 0.
            decimal dv = value;
            if (dv < min)
                return min;
            if (dv > max)
                return max;
            return dv;
        }

        private void UpdateConnection()
        {
            // With no connection supplied, OK validates and closes without storing anything.
            if (connection != null)
            {
                UpdateConnection(connection);
            }
        }

        private PostgresConnectionManager.PostgresAuthMode GetAuthMode()
        {
            // The combo index maps straight to the enum value, so item order and enum order must
            // stay in step.
            return (PostgresConnectionManager.PostgresAuthMode)comboAuthModeType.SelectedIndex;
        }
    }
}
