namespace WelreRio.SqlServer.SSIS
{
    using System.Windows.Forms;

    internal sealed partial class SshConnectionManagerForm : BaseConnectionForm<SshClientConnection2>
    {
        private System.Windows.Forms.GroupBox m_groupBoxServer;
        private System.Windows.Forms.Label m_labelServerHost;
        private System.Windows.Forms.TextBox m_textBoxServerHost;
        private System.Windows.Forms.Label m_labelServerPort;
        private System.Windows.Forms.TextBox m_textBoxServerPort;
        private System.Windows.Forms.GroupBox m_groupBoxAuthType;
        private System.Windows.Forms.TextBox m_textBoxPwd;
        private System.Windows.Forms.TextBox m_textBoxUserName;
        private System.Windows.Forms.Label m_labelUserName;
        private System.Windows.Forms.Label m_labelUserPwd;
        private System.Windows.Forms.Button m_buttonTest;
        private System.Windows.Forms.Button m_buttonOK;
        private System.Windows.Forms.Button m_buttonCancel;
        private System.Windows.Forms.Button m_buttonHelp;
        private System.Windows.Forms.Button m_buttonBrowse;
        private System.Windows.Forms.TextBox m_textBoxTimeOut;
        private System.Windows.Forms.Label m_labelTimeOut;
        private System.Windows.Forms.TextBox m_textBoxProxyPort;
        private System.Windows.Forms.GroupBox m_groupBoxProxy;
        private System.Windows.Forms.Label m_labelProxyTypes;
        private System.Windows.Forms.TextBox m_textBoxProxyUser;
        private System.Windows.Forms.Label m_labelProxyUser;
        private System.Windows.Forms.ComboBox m_comboBoxProxyTypes;
        private System.Windows.Forms.TabControl m_tabControl;
        private System.Windows.Forms.TabPage m_tabPageAuthentication;
        private System.Windows.Forms.TabPage m_tabPageProxy;
        private System.Windows.Forms.TextBox m_textBoxProxyPwd;
        private System.Windows.Forms.Label m_labelProxyPwd;
        private System.Windows.Forms.TextBox m_textBoxProxyHost;
        private System.Windows.Forms.GroupBox m_groupBoxProxyAuth;
        private System.Windows.Forms.Button m_buttonBrowseKeyFile;
        private System.Windows.Forms.OpenFileDialog m_openFileDialogKeyFile;
        private System.Windows.Forms.TextBox m_textBoxKeyPassphrase;
        private System.Windows.Forms.TextBox m_textBoxKeyPath;
        private System.Windows.Forms.Label m_labelKeyPath;
        private System.Windows.Forms.Label m_labelKeyPassphrase;
        private System.Windows.Forms.TabPage m_tabPageServer;
        private System.Windows.Forms.Button m_buttonBrowseLogFile;
        private System.Windows.Forms.CheckBox m_checkBoxEnableLog;
        private System.Windows.Forms.TextBox m_textBoxLogFile;
        private System.Windows.Forms.CheckBox m_checkBoxTransferBinary;
        private System.Windows.Forms.Label m_labelProxyPort;
        private System.Windows.Forms.Label m_labelServer;
        private System.Windows.Forms.SaveFileDialog m_saveFileDialogLogFile;
        private System.Windows.Forms.CheckBox m_checkBoxCompression;
        private ToolTip m_toolTip;

        private void InitializeComponent()
        {
            this.m_textBoxProxyPwd = new System.Windows.Forms.TextBox();
            this.m_groupBoxServer = new System.Windows.Forms.GroupBox();
            this.m_buttonTest = new System.Windows.Forms.Button();
            this.m_textBoxTimeOut = new System.Windows.Forms.TextBox();
            this.m_labelTimeOut = new System.Windows.Forms.Label();
            this.m_textBoxServerPort = new System.Windows.Forms.TextBox();
            this.m_labelServerPort = new System.Windows.Forms.Label();
            this.m_textBoxServerHost = new System.Windows.Forms.TextBox();
            this.m_labelServerHost = new System.Windows.Forms.Label();
            this.m_groupBoxAuthType = new System.Windows.Forms.GroupBox();
            this.m_buttonBrowseKeyFile = new System.Windows.Forms.Button();
            this.m_textBoxKeyPassphrase = new System.Windows.Forms.TextBox();
            this.m_labelKeyPassphrase = new System.Windows.Forms.Label();
            this.m_textBoxKeyPath = new System.Windows.Forms.TextBox();
            this.m_labelKeyPath = new System.Windows.Forms.Label();
            this.m_labelUserPwd = new System.Windows.Forms.Label();
            this.m_textBoxPwd = new System.Windows.Forms.TextBox();
            this.m_labelUserName = new System.Windows.Forms.Label();
            this.m_textBoxUserName = new System.Windows.Forms.TextBox();
            this.m_buttonOK = new System.Windows.Forms.Button();
            this.m_buttonCancel = new System.Windows.Forms.Button();
            this.m_buttonHelp = new System.Windows.Forms.Button();
            this.m_buttonBrowse = new System.Windows.Forms.Button();
            this.m_groupBoxProxy = new System.Windows.Forms.GroupBox();
            this.m_textBoxProxyPort = new System.Windows.Forms.TextBox();
            this.m_labelProxyPort = new System.Windows.Forms.Label();
            this.m_textBoxProxyHost = new System.Windows.Forms.TextBox();
            this.m_labelProxyTypes = new System.Windows.Forms.Label();
            this.m_groupBoxProxyAuth = new System.Windows.Forms.GroupBox();
            this.m_labelProxyPwd = new System.Windows.Forms.Label();
            this.m_textBoxProxyUser = new System.Windows.Forms.TextBox();
            this.m_labelProxyUser = new System.Windows.Forms.Label();
            this.m_comboBoxProxyTypes = new System.Windows.Forms.ComboBox();
            this.m_tabControl = new System.Windows.Forms.TabControl();
            this.m_tabPageAuthentication = new System.Windows.Forms.TabPage();
            this.m_tabPageProxy = new System.Windows.Forms.TabPage();
            this.m_tabPageServer = new System.Windows.Forms.TabPage();
            this.m_checkBoxCompression = new System.Windows.Forms.CheckBox();
            this.m_buttonBrowseLogFile = new System.Windows.Forms.Button();
            this.m_checkBoxTransferBinary = new System.Windows.Forms.CheckBox();
            this.m_checkBoxEnableLog = new System.Windows.Forms.CheckBox();
            this.m_textBoxLogFile = new System.Windows.Forms.TextBox();
            this.m_labelServer = new System.Windows.Forms.Label();
            this.m_openFileDialogKeyFile = new System.Windows.Forms.OpenFileDialog();
            this.m_saveFileDialogLogFile = new System.Windows.Forms.SaveFileDialog();
            this.m_toolTip = new System.Windows.Forms.ToolTip();
            this.m_groupBoxServer.SuspendLayout();
            this.m_groupBoxAuthType.SuspendLayout();
            this.m_groupBoxProxy.SuspendLayout();
            this.m_groupBoxProxyAuth.SuspendLayout();
            this.m_tabControl.SuspendLayout();
            this.m_tabPageAuthentication.SuspendLayout();
            this.m_tabPageProxy.SuspendLayout();
            this.m_tabPageServer.SuspendLayout();
            this.SuspendLayout();
            // 
            // m_textBoxProxyPwd
            // 
            this.m_textBoxProxyPwd.Location = new System.Drawing.Point(83, 52);
            this.m_textBoxProxyPwd.Name = "m_textBoxProxyPwd";
            this.m_textBoxProxyPwd.Size = new System.Drawing.Size(170, 21);
            this.m_textBoxProxyPwd.TabIndex = 34;
            this.m_textBoxProxyPwd.UseSystemPasswordChar = true;
            // 
            // m_groupBoxServer
            // 
            this.m_groupBoxServer.Controls.Add(this.m_buttonTest);
            this.m_groupBoxServer.Controls.Add(this.m_textBoxTimeOut);
            this.m_groupBoxServer.Controls.Add(this.m_labelTimeOut);
            this.m_groupBoxServer.Controls.Add(this.m_textBoxServerPort);
            this.m_groupBoxServer.Controls.Add(this.m_labelServerPort);
            this.m_groupBoxServer.Controls.Add(this.m_textBoxServerHost);
            this.m_groupBoxServer.Controls.Add(this.m_labelServerHost);
            this.m_groupBoxServer.Controls.Add(this.m_groupBoxAuthType);
            this.m_groupBoxServer.Location = new System.Drawing.Point(5, 15);
            this.m_groupBoxServer.Name = "m_groupBoxServer";
            this.m_groupBoxServer.Size = new System.Drawing.Size(309, 232);
            this.m_groupBoxServer.TabIndex = 1;
            this.m_groupBoxServer.TabStop = false;
            this.m_groupBoxServer.Text = "Server";
            // 
            // m_buttonTest
            // 
            this.m_buttonTest.Location = new System.Drawing.Point(189, 203);
            this.m_buttonTest.Name = "m_buttonTest";
            this.m_buttonTest.Size = new System.Drawing.Size(102, 23);
            this.m_buttonTest.TabIndex = 22;
            this.m_buttonTest.Text = "Test Connection";
            this.m_buttonTest.UseVisualStyleBackColor = true;
            this.m_buttonTest.Click += new System.EventHandler(this.m_buttonTest_Click);
            // 
            // m_textBoxTimeOut
            // 
            this.m_textBoxTimeOut.Location = new System.Drawing.Point(111, 203);
            this.m_textBoxTimeOut.Name = "m_textBoxTimeOut";
            this.m_textBoxTimeOut.Size = new System.Drawing.Size(65, 21);
            this.m_textBoxTimeOut.TabIndex = 21;
            // 
            // m_labelTimeOut
            // 
            this.m_labelTimeOut.AutoSize = true;
            this.m_labelTimeOut.Location = new System.Drawing.Point(15, 206);
            this.m_labelTimeOut.Name = "m_labelTimeOut";
            this.m_labelTimeOut.Size = new System.Drawing.Size(85, 13);
            this.m_labelTimeOut.TabIndex = 20;
            this.m_labelTimeOut.Text = "Timeout (ms.):";
            // 
            // m_textBoxServerPort
            // 
            this.m_textBoxServerPort.Location = new System.Drawing.Point(243, 36);
            this.m_textBoxServerPort.Name = "m_textBoxServerPort";
            this.m_textBoxServerPort.Size = new System.Drawing.Size(48, 21);
            this.m_textBoxServerPort.TabIndex = 5;
            // 
            // m_labelServerPort
            // 
            this.m_labelServerPort.AutoSize = true;
            this.m_labelServerPort.Location = new System.Drawing.Point(240, 20);
            this.m_labelServerPort.Name = "m_labelServerPort";
            this.m_labelServerPort.Size = new System.Drawing.Size(31, 13);
            this.m_labelServerPort.TabIndex = 4;
            this.m_labelServerPort.Text = "Port:";
            // 
            // m_textBoxServerHost
            // 
            this.m_textBoxServerHost.Location = new System.Drawing.Point(18, 36);
            this.m_textBoxServerHost.Name = "m_textBoxServerHost";
            this.m_textBoxServerHost.Size = new System.Drawing.Size(219, 21);
            this.m_textBoxServerHost.TabIndex = 3;
            // 
            // m_labelServerHost
            // 
            this.m_labelServerHost.AutoSize = true;
            this.m_labelServerHost.Location = new System.Drawing.Point(15, 20);
            this.m_labelServerHost.Name = "m_labelServerHost";
            this.m_labelServerHost.Size = new System.Drawing.Size(33, 13);
            this.m_labelServerHost.TabIndex = 2;
            this.m_labelServerHost.Text = "Host:";
            // 
            // m_groupBoxAuthType
            // 
            this.m_groupBoxAuthType.Controls.Add(this.m_labelKeyPath);
            this.m_groupBoxAuthType.Controls.Add(this.m_labelUserPwd);
            this.m_groupBoxAuthType.Controls.Add(this.m_textBoxUserName);
            this.m_groupBoxAuthType.Controls.Add(this.m_textBoxKeyPath);
            this.m_groupBoxAuthType.Controls.Add(this.m_textBoxKeyPassphrase);
            this.m_groupBoxAuthType.Controls.Add(this.m_labelUserName);
            this.m_groupBoxAuthType.Controls.Add(this.m_textBoxPwd);
            this.m_groupBoxAuthType.Controls.Add(this.m_buttonBrowseKeyFile);
            this.m_groupBoxAuthType.Controls.Add(this.m_labelKeyPassphrase);
            this.m_groupBoxAuthType.Location = new System.Drawing.Point(18, 63);
            this.m_groupBoxAuthType.Name = "m_groupBoxAuthType";
            this.m_groupBoxAuthType.Size = new System.Drawing.Size(273, 134);
            this.m_groupBoxAuthType.TabIndex = 6;
            this.m_groupBoxAuthType.TabStop = false;
            this.m_groupBoxAuthType.Text = "Authentication";
            // 
            // m_buttonBrowseKeyFile
            // 
            this.m_buttonBrowseKeyFile.Location = new System.Drawing.Point(236, 76);
            this.m_buttonBrowseKeyFile.Name = "m_buttonBrowseKeyFile";
            this.m_buttonBrowseKeyFile.Size = new System.Drawing.Size(27, 21);
            this.m_buttonBrowseKeyFile.TabIndex = 13;
            this.m_buttonBrowseKeyFile.Text = "...";
            this.m_buttonBrowseKeyFile.UseVisualStyleBackColor = true;
            this.m_buttonBrowseKeyFile.Click += new System.EventHandler(this.m_buttonBrowseKeyFile_Click);
            // 
            // m_textBoxKeyPassphrase
            // 
            this.m_textBoxKeyPassphrase.Location = new System.Drawing.Point(75, 103);
            this.m_textBoxKeyPassphrase.Name = "m_textBoxKeyPassphrase";
            this.m_textBoxKeyPassphrase.Size = new System.Drawing.Size(188, 21);
            this.m_textBoxKeyPassphrase.TabIndex = 15;
            this.m_textBoxKeyPassphrase.UseSystemPasswordChar = true;
            // 
            // m_labelKeyPassphrase
            // 
            this.m_labelKeyPassphrase.AutoSize = true;
            this.m_labelKeyPassphrase.Location = new System.Drawing.Point(5, 106);
            this.m_labelKeyPassphrase.Name = "m_labelKeyPassphrase";
            this.m_labelKeyPassphrase.Size = new System.Drawing.Size(66, 13);
            this.m_labelKeyPassphrase.TabIndex = 14;
            this.m_labelKeyPassphrase.Text = "Passphrase:";
            // 
            // m_textBoxKeyPath
            // 
            this.m_textBoxKeyPath.Location = new System.Drawing.Point(75, 76);
            this.m_textBoxKeyPath.Name = "m_textBoxKeyPath";
            this.m_textBoxKeyPath.Size = new System.Drawing.Size(160, 21);
            this.m_textBoxKeyPath.TabIndex = 12;
            // 
            // m_labelKeyPath
            // 
            this.m_labelKeyPath.AutoSize = true;
            this.m_labelKeyPath.Location = new System.Drawing.Point(5, 79);
            this.m_labelKeyPath.Name = "m_labelKeyPath";
            this.m_labelKeyPath.Size = new System.Drawing.Size(48, 13);
            this.m_labelKeyPath.TabIndex = 11;
            this.m_labelKeyPath.Text = "Key Path:";
            // 
            // m_labelUserPwd
            // 
            this.m_labelUserPwd.AutoSize = true;
            this.m_labelUserPwd.Location = new System.Drawing.Point(5, 51);
            this.m_labelUserPwd.Name = "m_labelUserPwd";
            this.m_labelUserPwd.Size = new System.Drawing.Size(57, 13);
            this.m_labelUserPwd.TabIndex = 9;
            this.m_labelUserPwd.Text = "Password:";
            // 
            // m_textBoxPwd
            // 
            this.m_textBoxPwd.Location = new System.Drawing.Point(75, 49);
            this.m_textBoxPwd.Name = "m_textBoxPwd";
            this.m_textBoxPwd.Size = new System.Drawing.Size(188, 21);
            this.m_textBoxPwd.TabIndex = 10;
            this.m_textBoxPwd.UseSystemPasswordChar = true;
            // 
            // m_labelUserName
            // 
            this.m_labelUserName.AutoSize = true;
            this.m_labelUserName.Location = new System.Drawing.Point(5, 25);
            this.m_labelUserName.Name = "m_labelUserName";
            this.m_labelUserName.Size = new System.Drawing.Size(62, 13);
            this.m_labelUserName.TabIndex = 7;
            this.m_labelUserName.Text = "User Name:";
            // 
            // m_textBoxUserName
            // 
            this.m_textBoxUserName.Location = new System.Drawing.Point(75, 22);
            this.m_textBoxUserName.Name = "m_textBoxUserName";
            this.m_textBoxUserName.Size = new System.Drawing.Size(188, 21);
            this.m_textBoxUserName.TabIndex = 8;
            // 
            // m_buttonOK
            // 
            this.m_buttonOK.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.m_buttonOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.m_buttonOK.Location = new System.Drawing.Point(104, 300);
            this.m_buttonOK.Name = "m_buttonOK";
            this.m_buttonOK.Size = new System.Drawing.Size(75, 23);
            this.m_buttonOK.TabIndex = 36;
            this.m_buttonOK.Text = "OK";
            this.m_buttonOK.UseVisualStyleBackColor = true;
            this.m_buttonOK.Click += new System.EventHandler(this.btnOK_Click);
            // 
            // m_buttonCancel
            // 
            this.m_buttonCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.m_buttonCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.m_buttonCancel.Location = new System.Drawing.Point(185, 300);
            this.m_buttonCancel.Name = "m_buttonCancel";
            this.m_buttonCancel.Size = new System.Drawing.Size(75, 23);
            this.m_buttonCancel.TabIndex = 37;
            this.m_buttonCancel.Text = "Cancel";
            this.m_buttonCancel.UseVisualStyleBackColor = true;
            this.m_buttonCancel.Click += new System.EventHandler(this.btnCancel_Click);
            // 
            // m_buttonHelp
            // 
            this.m_buttonHelp.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            this.m_buttonHelp.Location = new System.Drawing.Point(266, 300);
            this.m_buttonHelp.Name = "m_buttonHelp";
            this.m_buttonHelp.Size = new System.Drawing.Size(75, 23);
            this.m_buttonHelp.TabIndex = 35;
            this.m_buttonHelp.Text = "&Help";
            this.m_buttonHelp.UseVisualStyleBackColor = true;
            this.m_buttonHelp.Click += new System.EventHandler(this.btnHelp_Click);
            // 
            // m_buttonBrowse
            // 
            this.m_buttonBrowse.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            this.m_buttonBrowse.Location = new System.Drawing.Point(10, 300);
            this.m_buttonBrowse.Name = "m_buttonBrowse";
            this.m_buttonBrowse.Size = new System.Drawing.Size(26, 23);
            this.m_buttonBrowse.TabIndex = 38;
            this.m_buttonBrowse.UseVisualStyleBackColor = true;
            this.m_buttonBrowse.Click += new System.EventHandler(this.m_buttonBrowse_Click);
            // 
            // m_groupBoxProxy
            // 
            this.m_groupBoxProxy.Controls.Add(this.m_textBoxProxyPort);
            this.m_groupBoxProxy.Controls.Add(this.m_labelProxyPort);
            this.m_groupBoxProxy.Controls.Add(this.m_textBoxProxyHost);
            this.m_groupBoxProxy.Controls.Add(this.m_labelProxyTypes);
            this.m_groupBoxProxy.Controls.Add(this.m_groupBoxProxyAuth);
            this.m_groupBoxProxy.Location = new System.Drawing.Point(5, 38);
            this.m_groupBoxProxy.Name = "m_groupBoxProxy";
            this.m_groupBoxProxy.Size = new System.Drawing.Size(309, 168);
            this.m_groupBoxProxy.TabIndex = 25;
            this.m_groupBoxProxy.TabStop = false;
            this.m_groupBoxProxy.Text = ">Parameters";
            // 
            // m_textBoxProxyPort
            // 
            this.m_textBoxProxyPort.Location = new System.Drawing.Point(243, 36);
            this.m_textBoxProxyPort.Name = "m_textBoxProxyPort";
            this.m_textBoxProxyPort.Size = new System.Drawing.Size(48, 21);
            this.m_textBoxProxyPort.TabIndex = 29;
            // 
            // m_labelProxyPort
            // 
            this.m_labelProxyPort.AutoSize = true;
            this.m_labelProxyPort.Location = new System.Drawing.Point(240, 20);
            this.m_labelProxyPort.Name = "m_labelProxyPort";
            this.m_labelProxyPort.Size = new System.Drawing.Size(31, 13);
            this.m_labelProxyPort.TabIndex = 28;
            this.m_labelProxyPort.Text = "Port:";
            // 
            // m_textBoxProxyHost
            // 
            this.m_textBoxProxyHost.Location = new System.Drawing.Point(18, 36);
            this.m_textBoxProxyHost.Name = "m_textBoxProxyHost";
            this.m_textBoxProxyHost.Size = new System.Drawing.Size(219, 21);
            this.m_textBoxProxyHost.TabIndex = 27;
            // 
            // m_labelProxyTypes
            // 
            this.m_labelProxyTypes.AutoSize = true;
            this.m_labelProxyTypes.Location = new System.Drawing.Point(15, 20);
            this.m_labelProxyTypes.Name = "m_labelProxyTypes";
            this.m_labelProxyTypes.Size = new System.Drawing.Size(33, 13);
            this.m_labelProxyTypes.TabIndex = 26;
            this.m_labelProxyTypes.Text = "Host:";
            // 
            // m_groupBoxProxyAuth
            // 
            this.m_groupBoxProxyAuth.Controls.Add(this.m_textBoxProxyPwd);
            this.m_groupBoxProxyAuth.Controls.Add(this.m_labelProxyPwd);
            this.m_groupBoxProxyAuth.Controls.Add(this.m_textBoxProxyUser);
            this.m_groupBoxProxyAuth.Controls.Add(this.m_labelProxyUser);
            this.m_groupBoxProxyAuth.Location = new System.Drawing.Point(18, 63);
            this.m_groupBoxProxyAuth.Name = "m_groupBoxProxyAuth";
            this.m_groupBoxProxyAuth.Size = new System.Drawing.Size(273, 90);
            this.m_groupBoxProxyAuth.TabIndex = 30;
            this.m_groupBoxProxyAuth.TabStop = false;
            this.m_groupBoxProxyAuth.Text = "Authentication";
            // 
            // m_labelProxyPwd
            // 
            this.m_labelProxyPwd.AutoSize = true;
            this.m_labelProxyPwd.Location = new System.Drawing.Point(10, 55);
            this.m_labelProxyPwd.Name = "m_labelProxyPwd";
            this.m_labelProxyPwd.Size = new System.Drawing.Size(57, 13);
            this.m_labelProxyPwd.TabIndex = 33;
            this.m_labelProxyPwd.Text = "Password:";
            // 
            // m_textBoxProxyUser
            // 
            this.m_textBoxProxyUser.Location = new System.Drawing.Point(83, 22);
            this.m_textBoxProxyUser.Name = "m_textBoxProxyUser";
            this.m_textBoxProxyUser.Size = new System.Drawing.Size(170, 21);
            this.m_textBoxProxyUser.TabIndex = 32;
            // 
            // m_labelProxyUser
            // 
            this.m_labelProxyUser.AutoSize = true;
            this.m_labelProxyUser.Location = new System.Drawing.Point(10, 25);
            this.m_labelProxyUser.Name = "m_labelProxyUser";
            this.m_labelProxyUser.Size = new System.Drawing.Size(62, 13);
            this.m_labelProxyUser.TabIndex = 31;
            this.m_labelProxyUser.Text = "User Name:";
            // 
            // m_comboBoxProxyTypes
            // 
            this.m_comboBoxProxyTypes.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.m_comboBoxProxyTypes.FormattingEnabled = true;
            this.m_comboBoxProxyTypes.Location = new System.Drawing.Point(47, 12);
            this.m_comboBoxProxyTypes.Name = "m_comboBoxProxyTypes";
            this.m_comboBoxProxyTypes.Size = new System.Drawing.Size(121, 21);
            this.m_comboBoxProxyTypes.TabIndex = 24;
            this.m_comboBoxProxyTypes.SelectedIndexChanged += new System.EventHandler(this.m_comboBoxProxyTypes_SelectedIndexChanged);
            // 
            // m_tabControl
            // 
            this.m_tabControl.Controls.Add(this.m_tabPageAuthentication);
            this.m_tabControl.Controls.Add(this.m_tabPageServer);
            this.m_tabControl.Controls.Add(this.m_tabPageProxy);
            this.m_tabControl.Location = new System.Drawing.Point(10, 10);
            this.m_tabControl.Name = "m_tabControl";
            this.m_tabControl.SelectedIndex = 0;
            this.m_tabControl.Size = new System.Drawing.Size(331, 284);
            this.m_tabControl.TabIndex = 0;
            // 
            // m_tabPageAuthentication
            // 
            this.m_tabPageAuthentication.Controls.Add(this.m_groupBoxServer);
            this.m_tabPageAuthentication.Location = new System.Drawing.Point(4, 22);
            this.m_tabPageAuthentication.Name = "m_tabPageAuthentication";
            this.m_tabPageAuthentication.Padding = new System.Windows.Forms.Padding(3);
            this.m_tabPageAuthentication.Size = new System.Drawing.Size(323, 258);
            this.m_tabPageAuthentication.TabIndex = 0;
            this.m_tabPageAuthentication.Text = "Authentication";
            this.m_tabPageAuthentication.UseVisualStyleBackColor = true;
            // 
            // m_tabPageProxy
            // 
            this.m_tabPageProxy.Controls.Add(this.m_labelServer);
            this.m_tabPageProxy.Controls.Add(this.m_groupBoxProxy);
            this.m_tabPageProxy.Controls.Add(this.m_comboBoxProxyTypes);
            this.m_tabPageProxy.Location = new System.Drawing.Point(4, 22);
            this.m_tabPageProxy.Name = "m_tabPageProxy";
            this.m_tabPageProxy.Padding = new System.Windows.Forms.Padding(3);
            this.m_tabPageProxy.Size = new System.Drawing.Size(323, 258);
            this.m_tabPageProxy.TabIndex = 1;
            this.m_tabPageProxy.Text = "Proxy";
            this.m_tabPageProxy.UseVisualStyleBackColor = true;
            // 
            // m_tabPageServer
            // 
            this.m_tabPageServer.Controls.Add(this.m_checkBoxCompression);
            this.m_tabPageServer.Controls.Add(this.m_checkBoxTransferBinary);
            this.m_tabPageServer.Controls.Add(this.m_buttonBrowseLogFile);
            this.m_tabPageServer.Controls.Add(this.m_checkBoxEnableLog);
            this.m_tabPageServer.Controls.Add(this.m_textBoxLogFile);
            this.m_tabPageServer.Location = new System.Drawing.Point(4, 22);
            this.m_tabPageServer.Name = "m_tabPageServer";
            this.m_tabPageServer.Size = new System.Drawing.Size(323, 258);
            this.m_tabPageServer.TabIndex = 2;
            this.m_tabPageServer.Text = "Server";
            this.m_tabPageServer.UseVisualStyleBackColor = true;
            // 
            // m_checkBoxCompression
            // 
            this.m_checkBoxCompression.AutoSize = true;
            this.m_checkBoxCompression.Location = new System.Drawing.Point(11, 98);
            this.m_checkBoxCompression.Name = "m_checkBoxCompression";
            this.m_checkBoxCompression.Size = new System.Drawing.Size(87, 17);
            this.m_checkBoxCompression.TabIndex = 27;
            this.m_checkBoxCompression.Text = "Compression";
            this.m_checkBoxCompression.UseVisualStyleBackColor = true;
            // 
            // m_buttonBrowseLogFile
            // 
            this.m_buttonBrowseLogFile.Enabled = false;
            this.m_buttonBrowseLogFile.Location = new System.Drawing.Point(284, 20);
            this.m_buttonBrowseLogFile.Name = "m_buttonBrowseLogFile";
            this.m_buttonBrowseLogFile.Size = new System.Drawing.Size(27, 21);
            this.m_buttonBrowseLogFile.TabIndex = 25;
            this.m_buttonBrowseLogFile.Text = "...";
            this.m_buttonBrowseLogFile.UseVisualStyleBackColor = true;
            this.m_buttonBrowseLogFile.Click += new System.EventHandler(this.m_buttonBrowseLogFile_Click);
            // 
            // m_checkBoxTransferBinary
            // 
            this.m_checkBoxTransferBinary.AutoSize = true;
            this.m_checkBoxTransferBinary.Location = new System.Drawing.Point(11, 60);
            this.m_checkBoxTransferBinary.Name = "m_checkBoxTransferBinary";
            this.m_checkBoxTransferBinary.Size = new System.Drawing.Size(119, 17);
            this.m_checkBoxTransferBinary.TabIndex = 26;
            this.m_checkBoxTransferBinary.Text = "Transfer Binary";
            this.m_checkBoxTransferBinary.UseVisualStyleBackColor = true;
            // 
            // m_checkBoxEnableLog
            // 
            this.m_checkBoxEnableLog.AutoSize = true;
            this.m_checkBoxEnableLog.Location = new System.Drawing.Point(11, 22);
            this.m_checkBoxEnableLog.Name = "m_checkBoxEnableLog";
            this.m_checkBoxEnableLog.Size = new System.Drawing.Size(86, 17);
            this.m_checkBoxEnableLog.TabIndex = 23;
            this.m_checkBoxEnableLog.Text = "Log Traffic";
            this.m_checkBoxEnableLog.UseVisualStyleBackColor = true;
            this.m_checkBoxEnableLog.CheckedChanged += new System.EventHandler(this.m_checkBoxEnableLog_CheckedChanged);
            // 
            // m_textBoxLogFile
            // 
            this.m_textBoxLogFile.Enabled = false;
            this.m_textBoxLogFile.Location = new System.Drawing.Point(108, 20);
            this.m_textBoxLogFile.Name = "m_textBoxLogFile";
            this.m_textBoxLogFile.Size = new System.Drawing.Size(170, 21);
            this.m_textBoxLogFile.TabIndex = 24;
            // 
            // m_labelServer
            // 
            this.m_labelServer.AutoSize = true;
            this.m_labelServer.Location = new System.Drawing.Point(6, 15);
            this.m_labelServer.Name = "m_labelServer";
            this.m_labelServer.Size = new System.Drawing.Size(39, 13);
            this.m_labelServer.TabIndex = 23;
            this.m_labelServer.Text = "Server:";
            // 
            // SshConnectionManagerForm
            // 
            this.AcceptButton = this.m_buttonOK;
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.CancelButton = this.m_buttonCancel;
            this.ClientSize = new System.Drawing.Size(351, 335);
            this.Controls.Add(this.m_tabControl);
            this.Controls.Add(this.m_buttonHelp);
            this.Controls.Add(this.m_buttonCancel);
            this.Controls.Add(this.m_buttonOK);
            this.Controls.Add(this.m_buttonBrowse);
            this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SshConnectionForm";
            this.Text = DisplayName;
            this.Load += new System.EventHandler(this.Load_SshConnectionForm);
            this.m_groupBoxServer.ResumeLayout(false);
            this.m_groupBoxServer.PerformLayout();
            this.m_groupBoxAuthType.ResumeLayout(false);
            this.m_groupBoxAuthType.PerformLayout();
            this.m_groupBoxProxy.ResumeLayout(false);
            this.m_groupBoxProxy.PerformLayout();
            this.m_groupBoxProxyAuth.ResumeLayout(false);
            this.m_groupBoxProxyAuth.PerformLayout();
            this.m_tabControl.ResumeLayout(false);
            this.m_tabPageAuthentication.ResumeLayout(false);
            this.m_tabPageProxy.ResumeLayout(false);
            this.m_tabPageProxy.PerformLayout();
            this.m_tabPageServer.ResumeLayout(false);
            this.m_tabPageServer.PerformLayout();
            this.ResumeLayout(false);
        }
    }
}
