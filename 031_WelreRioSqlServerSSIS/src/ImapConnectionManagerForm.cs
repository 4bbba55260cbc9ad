/*
 * Edits an IMAP connection's settings in a dialog with three tabs (General, Advanced, Proxy) and
 * moves them between the controls and m_connection, which comes from the base form. On Load, the
 * two combo boxes are filled from the ConnectionTypes and AuthenticationTypes enums, and
 * ConnectionManagerToForm copies the stored values into the controls. StoreProps copies them back,
 * and IsValid checks the text fields. The selected authentication type decides whether the user
 * name and password boxes or the token box supply the credentials, both on screen and in which
 * properties are read and written. The Authenticate button stores the form, copies the settings
 * into a separate ImapConnection, connects it on a worker task, and then writes the resulting user
 * and password into the credential boxes.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using System.Diagnostics;
using System.Threading.Tasks;
using Microsoft.SqlServer.Dts.Design;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// Form for managing IMAP connection managers.
    /// </summary>
    [HelpContext("http://www.vendor.example/ssis/imap-connection")]
    internal sealed class ImapConnectionManagerForm : BaseConnectionForm<ImapConnection>
    {
        private System.Windows.Forms.GroupBox grpServer;
        private System.Windows.Forms.Label lblServerHost;
        private System.Windows.Forms.TextBox tbServerPort;
        private System.Windows.Forms.Label lblServerPort;
        private System.Windows.Forms.TextBox tbServerHost;
        private System.Windows.Forms.GroupBox grpAuthentication;
        private System.Windows.Forms.TextBox tbServerPassword;
        private System.Windows.Forms.TextBox tbServerUser;
        private System.Windows.Forms.Label lblServerUser;
        private System.Windows.Forms.Button btnOK;
        private System.Windows.Forms.Button btnCancel;
        private System.Windows.Forms.Button btnHelp;
        private System.Windows.Forms.TextBox tbProxyPort;
        private System.Windows.Forms.Label lblProxyPort;
        private System.Windows.Forms.TextBox tbProxyHost;
        private System.Windows.Forms.Label lblProxyHost;
        private System.Windows.Forms.GroupBox grpProxyAuthentication;
        private System.Windows.Forms.Label lblProxyPassword;
        private System.Windows.Forms.TextBox tbProxyUser;
        private System.Windows.Forms.Label lblProxyUser;
        private System.Windows.Forms.TabControl tabControl;
        private System.Windows.Forms.TabPage tabGeneral;
        private System.Windows.Forms.TabPage tabAdvanced;
        private System.Windows.Forms.TabPage tabProxy;
        private System.Windows.Forms.TextBox tbServerTimeout;
        private System.Windows.Forms.Label lblServerTimeout;
        private System.Windows.Forms.TextBox tbProxyPassword;
        private System.Windows.Forms.GroupBox grpProxy;
        private System.Windows.Forms.Button btnRestAuthTest;
        private System.Windows.Forms.Label lblServerPassword;
        private System.Windows.Forms.ComboBox cbConnectionType;
        private System.Windows.Forms.Label lblConnectionType;
        private System.Windows.Forms.TextBox tbLogFile;
        private System.Windows.Forms.Button btnLogFileSave;
        private System.Windows.Forms.CheckBox cbLogFileGroup;
        private System.Windows.Forms.ComboBox cbAuthentication;
        private System.Windows.Forms.Label lblAuthentication;
        private System.Windows.Forms.TextBox tbMailbox;
        private System.Windows.Forms.Label lblMailbox;
        private System.Windows.Forms.SaveFileDialog dlgLogSave;
        /// <summary>
        /// Occupies the same location and size as grpAuthentication. Only one of the two is visible
        /// at a time, as chosen in cbAuthentication_SelectedIndexChanged.
        /// </summary>
        private System.Windows.Forms.GroupBox tokenGroup;
        private TokenBox tokenBox;

        /// <summary>
        /// Passes OnLoadHandling.None to the base form. The fields are filled by this form's own
        /// Load handler, ImapConnectionManagerForm_OnLoad.
        /// </summary>
        public ImapConnectionManagerForm(Microsoft.SqlServer.Dts.Runtime.ConnectionManager connectionManager, IServiceProvider serviceProvider)
            : base(Res.Connections.ImapIcon,
                Res.Connections.ImapBanner,
                OnLoadHandling.None,
                connectionManager,
                serviceProvider)
        {
            // Must run first, because tokenBox is only created inside InitializeComponent.
            InitializeComponent();

            tokenBox.ServiceProvider = m_serviceProvider;
            // The delegate reads cbAuthentication each time tokenBox calls it, so it follows
            // whatever authentication type is selected at that moment. The unboxing cast needs an
            // item to be selected.
            tokenBox.GetRestConnection = () =>
            {
                return ImapConnection.GetRestConnection((ImapConnectionManager.AuthenticationTypes)cbAuthentication.SelectedItem);
            };

            // Set fonts and dimensions based on current resolution.
            ScaleByDpi();
        }

        /// <summary>
        /// Builds the control tree with layout suspended on each container. tokenGroup starts
        /// hidden and sits exactly over grpAuthentication. The log file box and its browse button
        /// start disabled until the checkbox is ticked.
        /// </summary>
        private void InitializeComponent()
        {
            this.tbProxyPassword = new System.Windows.Forms.TextBox();
            this.grpServer = new System.Windows.Forms.GroupBox();
            this.cbConnectionType = new System.Windows.Forms.ComboBox();
            this.btnRestAuthTest = new System.Windows.Forms.Button();
            this.tbServerTimeout = new System.Windows.Forms.TextBox();
            this.lblConnectionType = new System.Windows.Forms.Label();
            this.lblServerTimeout = new System.Windows.Forms.Label();
            this.tbServerPort = new System.Windows.Forms.TextBox();
            this.lblServerPort = new System.Windows.Forms.Label();
            this.tbServerHost = new System.Windows.Forms.TextBox();
            this.lblServerHost = new System.Windows.Forms.Label();
            this.grpAuthentication = new System.Windows.Forms.GroupBox();
            this.tbServerPassword = new System.Windows.Forms.TextBox();
            this.lblServerPassword = new System.Windows.Forms.Label();
            this.tbServerUser = new System.Windows.Forms.TextBox();
            this.lblServerUser = new System.Windows.Forms.Label();
            this.btnOK = new System.Windows.Forms.Button();
            this.btnCancel = new System.Windows.Forms.Button();
            this.btnHelp = new System.Windows.Forms.Button();
            this.grpProxy = new System.Windows.Forms.GroupBox();
            this.tbProxyPort = new System.Windows.Forms.TextBox();
            this.lblProxyPort = new System.Windows.Forms.Label();
            this.tbProxyHost = new System.Windows.Forms.TextBox();
            this.lblProxyHost = new System.Windows.Forms.Label();
            this.grpProxyAuthentication = new System.Windows.Forms.GroupBox();
            this.lblProxyPassword = new System.Windows.Forms.Label();
            this.tbProxyUser = new System.Windows.Forms.TextBox();
            this.lblProxyUser = new System.Windows.Forms.Label();
            this.tabControl = new System.Windows.Forms.TabControl();
            this.tabGeneral = new System.Windows.Forms.TabPage();
            this.tabAdvanced = new System.Windows.Forms.TabPage();
            this.btnLogFileSave = new System.Windows.Forms.Button();
            this.cbLogFileGroup = new System.Windows.Forms.CheckBox();
            this.cbAuthentication = new System.Windows.Forms.ComboBox();
            this.lblAuthentication = new System.Windows.Forms.Label();
            this.tbLogFile = new System.Windows.Forms.TextBox();
            this.tabProxy = new System.Windows.Forms.TabPage();
            this.dlgLogSave = new System.Windows.Forms.SaveFileDialog();
            this.lblMailbox = new System.Windows.Forms.Label();
            this.tbMailbox = new System.Windows.Forms.TextBox();
            this.tokenGroup = new System.Windows.Forms.GroupBox();
            this.tokenBox = new TokenBox();
            this.grpServer.SuspendLayout();
            this.grpAuthentication.SuspendLayout();
            this.tokenGroup.SuspendLayout();
            this.grpProxy.SuspendLayout();
            this.grpProxyAuthentication.SuspendLayout();
            this.tabControl.SuspendLayout();
            this.tabGeneral.SuspendLayout();
            this.tabAdvanced.SuspendLayout();
            this.tabProxy.SuspendLayout();
            this.SuspendLayout();
            // 
            // tbProxyPassword
            // 
            this.tbProxyPassword.Location = new System.Drawing.Point(83, 52);
            this.tbProxyPassword.Name = "tbProxyPassword";
            this.tbProxyPassword.Size = new System.Drawing.Size(170, 21);
            this.tbProxyPassword.TabIndex = 34;
            this.tbProxyPassword.UseSystemPasswordChar = true;
            // 
            // grpServer
            // 
            this.grpServer.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.grpServer.Controls.Add(this.tbMailbox);
            this.grpServer.Controls.Add(this.lblMailbox);
            this.grpServer.Controls.Add(this.cbConnectionType);
            this.grpServer.Controls.Add(this.btnRestAuthTest);
            this.grpServer.Controls.Add(this.tbServerTimeout);
            this.grpServer.Controls.Add(this.lblConnectionType);
            this.grpServer.Controls.Add(this.lblServerTimeout);
            this.grpServer.Controls.Add(this.tbServerPort);
            this.grpServer.Controls.Add(this.lblServerPort);
            this.grpServer.Controls.Add(this.tbServerHost);
            this.grpServer.Controls.Add(this.lblServerHost);
            this.grpServer.Controls.Add(this.grpAuthentication);
            this.grpServer.Controls.Add(this.tokenGroup);
            this.grpServer.Location = new System.Drawing.Point(5, 15);
            this.grpServer.Name = "grpServer";
            this.grpServer.Size = new System.Drawing.Size(309, 245);
            this.grpServer.TabIndex = 1;
            this.grpServer.TabStop = false;
            this.grpServer.Text = "Server";
            // 
            // cbConnectionType
            // 
            this.cbConnectionType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbConnectionType.FormattingEnabled = true;
            this.cbConnectionType.Location = new System.Drawing.Point(115, 20);
            this.cbConnectionType.Name = "cbConnectionType";
            this.cbConnectionType.Size = new System.Drawing.Size(122, 21);
            this.cbConnectionType.TabIndex = 3;
            // 
            // btnRestAuthTest
            // 
            this.btnRestAuthTest.Location = new System.Drawing.Point(189, 211);
            this.btnRestAuthTest.Name = "btnRestAuthTest";
            this.btnRestAuthTest.Size = new System.Drawing.Size(102, 23);
            this.btnRestAuthTest.TabIndex = 13;
            this.btnRestAuthTest.Text = "Authenticate";
            this.btnRestAuthTest.UseVisualStyleBackColor = true;
            this.btnRestAuthTest.Click += new System.EventHandler(this.btnRestAuthTest_Click);
            // 
            // tbServerTimeout
            // 
            this.tbServerTimeout.Location = new System.Drawing.Point(108, 212);
            this.tbServerTimeout.Name = "tbServerTimeout";
            this.tbServerTimeout.Size = new System.Drawing.Size(75, 21);
            this.tbServerTimeout.TabIndex = 12;
            // 
            // lblConnectionType
            // 
            this.lblConnectionType.AutoSize = true;
            this.lblConnectionType.Location = new System.Drawing.Point(15, 23);
            this.lblConnectionType.Name = "lblConnectionType";
            this.lblConnectionType.Size = new System.Drawing.Size(92, 13);
            this.lblConnectionType.TabIndex = 2;
            this.lblConnectionType.Text = "Connection type:";
            // 
            // lblServerTimeout
            // 
            this.lblServerTimeout.AutoSize = true;
            this.lblServerTimeout.Location = new System.Drawing.Point(15, 215);
            this.lblServerTimeout.Name = "lblServerTimeout";
            this.lblServerTimeout.Size = new System.Drawing.Size(85, 13);
            this.lblServerTimeout.TabIndex = 11;
            this.lblServerTimeout.Text = "Timeout (sec):";
            // 
            // tbServerPort
            // 
            this.tbServerPort.Location = new System.Drawing.Point(243, 63);
            this.tbServerPort.Name = "tbServerPort";
            this.tbServerPort.Size = new System.Drawing.Size(48, 21);
            this.tbServerPort.TabIndex = 7;
            // 
            // lblServerPort
            // 
            this.lblServerPort.AutoSize = true;
            this.lblServerPort.Location = new System.Drawing.Point(240, 47);
            this.lblServerPort.Name = "lblServerPort";
            this.lblServerPort.Size = new System.Drawing.Size(31, 13);
            this.lblServerPort.TabIndex = 6;
            this.lblServerPort.Text = "Port:";
            // 
            // tbServerHost
            // 
            this.tbServerHost.Location = new System.Drawing.Point(18, 63);
            this.tbServerHost.Name = "tbServerHost";
            this.tbServerHost.Size = new System.Drawing.Size(219, 21);
            this.tbServerHost.TabIndex = 5;
            // 
            // lblServerHost
            // 
            this.lblServerHost.AutoSize = true;
            this.lblServerHost.Location = new System.Drawing.Point(15, 47);
            this.lblServerHost.Name = "lblServerHost";
            this.lblServerHost.Size = new System.Drawing.Size(33, 13);
            this.lblServerHost.TabIndex = 4;
            this.lblServerHost.Text = "Host:";
            // 
            // grpAuthentication
            // 
            this.grpAuthentication.Controls.Add(this.tbServerPassword);
            this.grpAuthentication.Controls.Add(this.lblServerPassword);
            this.grpAuthentication.Controls.Add(this.tbServerUser);
            this.grpAuthentication.Controls.Add(this.lblServerUser);
            this.grpAuthentication.Location = new System.Drawing.Point(18, 89);
            this.grpAuthentication.Name = "grpAuthentication";
            this.grpAuthentication.Size = new System.Drawing.Size(273, 84);
            this.grpAuthentication.TabIndex = 8;
            this.grpAuthentication.TabStop = false;
            this.grpAuthentication.Text = "Credentials";
            // 
            // tbServerPassword
            // 
            this.tbServerPassword.Location = new System.Drawing.Point(78, 46);
            this.tbServerPassword.Name = "tbServerPassword";
            this.tbServerPassword.Size = new System.Drawing.Size(180, 21);
            this.tbServerPassword.TabIndex = 12;
            this.tbServerPassword.UseSystemPasswordChar = true;
            // 
            // lblServerPassword
            // 
            this.lblServerPassword.AutoSize = true;
            this.lblServerPassword.Location = new System.Drawing.Point(4, 49);
            this.lblServerPassword.Name = "lblServerPassword";
            this.lblServerPassword.Size = new System.Drawing.Size(57, 13);
            this.lblServerPassword.TabIndex = 11;
            this.lblServerPassword.Text = "Password:";
            // 
            // tbServerUser
            // 
            this.tbServerUser.Location = new System.Drawing.Point(78, 20);
            this.tbServerUser.Name = "tbServerUser";
            this.tbServerUser.Size = new System.Drawing.Size(180, 21);
            this.tbServerUser.TabIndex = 10;
            // 
            // lblServerUser
            // 
            this.lblServerUser.AutoSize = true;
            this.lblServerUser.Location = new System.Drawing.Point(4, 23);
            this.lblServerUser.Name = "lblServerUser";
            this.lblServerUser.Size = new System.Drawing.Size(62, 13);
            this.lblServerUser.TabIndex = 9;
            this.lblServerUser.Text = "User name:";
            // 
            // tokenGroup
            // 
            this.tokenGroup.Controls.Add(this.tokenBox);
            this.tokenGroup.Location = new System.Drawing.Point(18, 89);
            this.tokenGroup.Name = "tokenGroup";
            this.tokenGroup.Size = new System.Drawing.Size(273, 84);
            this.tokenGroup.TabIndex = 8;
            this.tokenGroup.TabStop = false;
            this.tokenGroup.Text = "Token";
            this.tokenGroup.Visible = false;
            // 
            // tokenBox
            // 
            this.tokenBox.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tokenBox.Font = new System.Drawing.Font(System.Windows.Forms.Control.DefaultFont.FontFamily, 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.tokenBox.Location = new System.Drawing.Point(7, 24);
            this.tokenBox.Name = "tokenBox";
            this.tokenBox.Size = new System.Drawing.Size(260, 58);
            this.tokenBox.TabIndex = 9;
            // 
            // btnOK
            // 
            this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.btnOK.Location = new System.Drawing.Point(185, 317);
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
            this.btnCancel.Location = new System.Drawing.Point(266, 317);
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
            this.btnHelp.Location = new System.Drawing.Point(10, 317);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Size = new System.Drawing.Size(75, 23);
            this.btnHelp.TabIndex = 35;
            this.btnHelp.Text = "Help";
            this.btnHelp.UseVisualStyleBackColor = true;
            this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
            // 
            // grpProxy
            // 
            this.grpProxy.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.grpProxy.Controls.Add(this.tbProxyPort);
            this.grpProxy.Controls.Add(this.lblProxyPort);
            this.grpProxy.Controls.Add(this.tbProxyHost);
            this.grpProxy.Controls.Add(this.lblProxyHost);
            this.grpProxy.Controls.Add(this.grpProxyAuthentication);
            this.grpProxy.Location = new System.Drawing.Point(5, 15);
            this.grpProxy.Name = "grpProxy";
            this.grpProxy.Size = new System.Drawing.Size(309, 245);
            this.grpProxy.TabIndex = 25;
            this.grpProxy.TabStop = false;
            this.grpProxy.Text = "Proxy server";
            // 
            // tbProxyPort
            // 
            this.tbProxyPort.Location = new System.Drawing.Point(243, 36);
            this.tbProxyPort.Name = "tbProxyPort";
            this.tbProxyPort.Size = new System.Drawing.Size(48, 21);
            this.tbProxyPort.TabIndex = 29;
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
            // tbProxyHost
            // 
            this.tbProxyHost.Location = new System.Drawing.Point(18, 36);
            this.tbProxyHost.Name = "tbProxyHost";
            this.tbProxyHost.Size = new System.Drawing.Size(219, 21);
            this.tbProxyHost.TabIndex = 27;
            // 
            // lblProxyHost
            // 
            this.lblProxyHost.AutoSize = true;
            this.lblProxyHost.Location = new System.Drawing.Point(15, 20);
            this.lblProxyHost.Name = "lblProxyHost";
            this.lblProxyHost.Size = new System.Drawing.Size(33, 13);
            this.lblProxyHost.TabIndex = 26;
            this.lblProxyHost.Text = "Host:";
            // 
            // grpProxyAuthentication
            // 
            this.grpProxyAuthentication.Controls.Add(this.tbProxyPassword);
            this.grpProxyAuthentication.Controls.Add(this.lblProxyPassword);
            this.grpProxyAuthentication.Controls.Add(this.tbProxyUser);
            this.grpProxyAuthentication.Controls.Add(this.lblProxyUser);
            this.grpProxyAuthentication.Location = new System.Drawing.Point(18, 63);
            this.grpProxyAuthentication.Name = "grpProxyAuthentication";
            this.grpProxyAuthentication.Size = new System.Drawing.Size(273, 90);
            this.grpProxyAuthentication.TabIndex = 30;
            this.grpProxyAuthentication.TabStop = false;
            this.grpProxyAuthentication.Text = "Credentials";
            // 
            // lblProxyPassword
            // 
            this.lblProxyPassword.AutoSize = true;
            this.lblProxyPassword.Location = new System.Drawing.Point(10, 55);
            this.lblProxyPassword.Name = "lblProxyPassword";
            this.lblProxyPassword.Size = new System.Drawing.Size(57, 13);
            this.lblProxyPassword.TabIndex = 33;
            this.lblProxyPassword.Text = "Password:";
            // 
            // tbProxyUser
            // 
            this.tbProxyUser.Location = new System.Drawing.Point(83, 22);
            this.tbProxyUser.Name = "tbProxyUser";
            this.tbProxyUser.Size = new System.Drawing.Size(170, 21);
            this.tbProxyUser.TabIndex = 32;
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
            // tabControl
            // 
            this.tabControl.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.tabControl.Controls.Add(this.tabGeneral);
            this.tabControl.Controls.Add(this.tabAdvanced);
            this.tabControl.Controls.Add(this.tabProxy);
            this.tabControl.Location = new System.Drawing.Point(10, 10);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            this.tabControl.Size = new System.Drawing.Size(331, 292);
            this.tabControl.TabIndex = 0;
            // 
            // tabGeneral
            // 
            this.tabGeneral.Controls.Add(this.grpServer);
            this.tabGeneral.Location = new System.Drawing.Point(4, 22);
            this.tabGeneral.Name = "tabGeneral";
            this.tabGeneral.Padding = new System.Windows.Forms.Padding(3);
            this.tabGeneral.Size = new System.Drawing.Size(323, 266);
            this.tabGeneral.TabIndex = 0;
            this.tabGeneral.Text = "General";
            this.tabGeneral.UseVisualStyleBackColor = true;
            // 
            // tabAdvanced
            // 
            this.tabAdvanced.Controls.Add(this.btnLogFileSave);
            this.tabAdvanced.Controls.Add(this.cbLogFileGroup);
            this.tabAdvanced.Controls.Add(this.cbAuthentication);
            this.tabAdvanced.Controls.Add(this.lblAuthentication);
            this.tabAdvanced.Controls.Add(this.tbLogFile);
            this.tabAdvanced.Location = new System.Drawing.Point(4, 22);
            this.tabAdvanced.Name = "tabAdvanced";
            this.tabAdvanced.Padding = new System.Windows.Forms.Padding(3);
            this.tabAdvanced.Size = new System.Drawing.Size(323, 266);
            this.tabAdvanced.TabIndex = 0;
            this.tabAdvanced.Text = "Advanced";
            this.tabAdvanced.UseVisualStyleBackColor = true;
            // 
            // btnLogFileSave
            // 
            this.btnLogFileSave.Enabled = false;
            this.btnLogFileSave.Location = new System.Drawing.Point(286, 63);
            this.btnLogFileSave.Name = "btnLogFileSave";
            this.btnLogFileSave.Size = new System.Drawing.Size(27, 21);
            this.btnLogFileSave.TabIndex = 22;
            this.btnLogFileSave.Text = "...";
            this.btnLogFileSave.UseVisualStyleBackColor = true;
            this.btnLogFileSave.Click += new System.EventHandler(this.btnLogFileSave_Click);
            // 
            // cbLogFileGroup
            // 
            this.cbLogFileGroup.AutoSize = true;
            this.cbLogFileGroup.Location = new System.Drawing.Point(13, 65);
            this.cbLogFileGroup.Name = "cbLogFileGroup";
            this.cbLogFileGroup.Size = new System.Drawing.Size(86, 17);
            this.cbLogFileGroup.TabIndex = 20;
            this.cbLogFileGroup.Text = "Log file:";
            this.cbLogFileGroup.UseVisualStyleBackColor = true;
            this.cbLogFileGroup.CheckedChanged += new System.EventHandler(this.cbLogFileGroup_CheckedChanged);
            // 
            // cbAuthentication
            // 
            this.cbAuthentication.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbAuthentication.FormattingEnabled = true;
            this.cbAuthentication.Location = new System.Drawing.Point(110, 25);
            this.cbAuthentication.Name = "cbAuthentication";
            this.cbAuthentication.Size = new System.Drawing.Size(130, 21);
            this.cbAuthentication.TabIndex = 19;
            this.cbAuthentication.SelectedIndexChanged += new System.EventHandler(this.cbAuthenticationTypes_SelectedIndexChanged);
            // 
            // lblAuthentication
            // 
            this.lblAuthentication.AutoSize = true;
            this.lblAuthentication.Location = new System.Drawing.Point(10, 28);
            this.lblAuthentication.Name = "lblAuthentication";
            this.lblAuthentication.Size = new System.Drawing.Size(81, 13);
            this.lblAuthentication.TabIndex = 18;
            this.lblAuthentication.Text = "Authentication:";
            // 
            // tbLogFile
            // 
            this.tbLogFile.Enabled = false;
            this.tbLogFile.Location = new System.Drawing.Point(110, 63);
            this.tbLogFile.Name = "tbLogFile";
            this.tbLogFile.Size = new System.Drawing.Size(170, 21);
            this.tbLogFile.TabIndex = 21;
            // 
            // tabProxy
            // 
            this.tabProxy.Controls.Add(this.grpProxy);
            this.tabProxy.Location = new System.Drawing.Point(4, 22);
            this.tabProxy.Name = "tabProxy";
            this.tabProxy.Padding = new System.Windows.Forms.Padding(3);
            this.tabProxy.Size = new System.Drawing.Size(323, 266);
            this.tabProxy.TabIndex = 1;
            this.tabProxy.Text = "Proxy";
            this.tabProxy.UseVisualStyleBackColor = true;
            // 
            // lblMailbox
            // 
            this.lblMailbox.AutoSize = true;
            this.lblMailbox.Location = new System.Drawing.Point(15, 182);
            this.lblMailbox.Name = "lblMailbox";
            this.lblMailbox.Size = new System.Drawing.Size(47, 13);
            this.lblMailbox.TabIndex = 9;
            this.lblMailbox.Text = "Mailbox:";
            // 
            // tbMailbox
            // 
            this.tbMailbox.Location = new System.Drawing.Point(68, 179);
            this.tbMailbox.MaxLength = 50;
            this.tbMailbox.Name = "tbMailbox";
            this.tbMailbox.Size = new System.Drawing.Size(223, 21);
            this.tbMailbox.TabIndex = 10;
            // 
            // dlgLogSave
            // 
            this.dlgLogSave.Filter = Res.Connections.LogFilesFilter;
            // 
            // ImapConnectionManagerForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new System.Drawing.Size(351, 349);
            this.Controls.Add(this.tabControl);
            this.Controls.Add(this.btnHelp);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Font = new System.Drawing.Font(System.Windows.Forms.Control.DefaultFont.FontFamily, 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ImapConnectionManagerForm";
            this.Text = DisplayName;
            this.Load += new System.EventHandler(this.ImapConnectionManagerForm_OnLoad);
            this.grpServer.ResumeLayout(false);
            this.grpServer.PerformLayout();
            this.grpAuthentication.ResumeLayout(false);
            this.grpAuthentication.PerformLayout();
            this.tokenGroup.ResumeLayout(false);
            this.tokenGroup.PerformLayout();
            this.grpProxy.ResumeLayout(false);
            this.grpProxy.PerformLayout();
            this.grpProxyAuthentication.ResumeLayout(false);
            this.grpProxyAuthentication.PerformLayout();
            this.tabControl.ResumeLayout(false);
            this.tabGeneral.ResumeLayout(false);
            this.tabAdvanced.ResumeLayout(false);
            this.tabAdvanced.PerformLayout();
            this.tabProxy.ResumeLayout(false);
            this.ResumeLayout(false);
        }

        /// <summary>
        /// Handles the OnLoad event of the ImapConnectionManagerForm control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="T:System.EventArgs"/> instance containing the event data.</param>
        private void ImapConnectionManagerForm_OnLoad(object sender, EventArgs e)
        {
            // Fill connection types combobox.
            Array connectionTypes = Enum.GetValues(typeof(ImapConnectionManager.ConnectionTypes));
            // Enum.GetValues returns boxed enum values. They are copied into an object array for
            // AddRange, so the items are enum values and SelectedItem can be cast straight back to
            // the enum.
            Object[] connectionTypeValues = new Object[connectionTypes.Length];
            connectionTypes.CopyTo(connectionTypeValues, 0);
            cbConnectionType.Items.AddRange(connectionTypeValues);

            // Fill authentication types combobox.
            Array authenticationTypes = Enum.GetValues(typeof(ImapConnectionManager.AuthenticationTypes));
            Object[] authenticationTypeValues = new Object[authenticationTypes.Length];
            authenticationTypes.CopyTo(authenticationTypeValues, 0);
            cbAuthentication.Items.AddRange(authenticationTypeValues);

            // Runs after both combo boxes are filled, because setting their Text on a DropDownList
            // only selects an item that already exists.
            ConnectionManagerToForm();
        }

        /// <summary>
        /// Handles the SelectedIndexChanged event of the cbAuthenticationTypes control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="T:System.EventArgs"/> instance containing the event data.</param>
        void cbAuthenticationTypes_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Example: if MicrosoftOAuth2 is picked, the credentials group is hidden and the token
            // group is shown. If Auto is picked, the reverse happens.
            var authenticationType = (ImapConnectionManager.AuthenticationTypes)cbAuthentication.SelectedItem;
            bool isTokenAuth = authenticationType == ImapConnectionManager.AuthenticationTypes.GoogleOAuth2
                || authenticationType == ImapConnectionManager.AuthenticationTypes.MicrosoftOAuth2;
            grpAuthentication.Visible = !isTokenAuth;
            tokenGroup.Visible = isTokenAuth;
        }

        /// <summary>
        /// Determines whether [is valid].
        /// </summary>
        /// <returns>
        ///   <c>true</c> if [is valid]; otherwise, <c>false</c>.
        /// </returns>
        protected override bool IsValid()
        {
            // Validate form.
            bool isValid = false;
            // The checks run in order, and the first failure sets the message and the control to
            // focus. Example: host "mail" with port "abc" reports InvalidServerPort and never
            // reaches the timeout check.
            string errorMessage = string.Empty;
            Control control = null;
            int temp;

            // The host is only checked for being non-empty. The port and timeout only need to
            // parse as int, so a value such as "-5" passes.
            if (string.IsNullOrEmpty(tbServerHost.Text))
            {
                control = tbServerHost;
                errorMessage = Res.Connections.InvalidServerHost;
            }
            else if (string.IsNullOrEmpty(tbServerPort.Text) || !int.TryParse(tbServerPort.Text, out temp))
            {
                control = tbServerPort;
                errorMessage = Res.Connections.InvalidServerPort;
            }
            else if (string.IsNullOrEmpty(tbServerTimeout.Text) || !int.TryParse(tbServerTimeout.Text, out temp))
            {
                control = tbServerTimeout;
                errorMessage = Res.Connections.InvalidServerTimeout;
            }
            else if (!int.TryParse(tbProxyPort.Text, out temp))
            {
                control = tbProxyPort;
                errorMessage = Res.Connections.InvalidProxyPort;
            }
            else
            {
                // The token fields are checked only for GoogleOAuth2 and MicrosoftOAuth2. For other types the
                // user name and password are not required.
                var authenticationType = (ImapConnectionManager.AuthenticationTypes)cbAuthentication.SelectedItem;
                if (authenticationType == ImapConnectionManager.AuthenticationTypes.GoogleOAuth2
                    || authenticationType == ImapConnectionManager.AuthenticationTypes.MicrosoftOAuth2)
                {
                    // In token mode, both the file or id and the token password must be non-empty.
                    if (string.IsNullOrEmpty(tokenBox.FileOrId))
                    {
                        control = tokenBox;
                        errorMessage = Res.Connections.InvalidTokenFileId;
                    }
                    else if (string.IsNullOrEmpty(tokenBox.Password))
                    {
                        control = tokenBox;
                        errorMessage = Res.Connections.InvalidTokenPwd;
                    }
                    else
                        isValid = true;
                }
                else
                    isValid = true;
            }

            // Notify user about error.
            if (!isValid)
            {
                // Every branch that leaves isValid false also sets control, so Focus always has a
                // target here.
                UtilsUI.ShowException(errorMessage);
                control.Focus();
            }

            return isValid;
        }

        /// <summary>
        /// Handles the Click event of the btnRestAuthTest control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="T:System.EventArgs"/> instance containing the event data.</param>
        private async void btnRestAuthTest_Click(object sender, EventArgs e)
        {
            // Create independant connection to avoid transaction issues.
            var independentConnection = new ImapConnection
            {
                ServiceProvider = null,
                Connections = null
            };
            // Any exception thrown by StoreProps, for example Convert.ToInt32 on a port that is
            // not a number, or rethrown by awaiting the Connect task, is caught below and shown as
            // an error.
            try
            {
                // Writes the current control values into m_connection first, so the test uses what
                // is on screen rather than the last saved values.
                StoreProps();
                // The copy is made property by property. The test connection was built with
                // ServiceProvider and Connections set to null.
                independentConnection.ConnectionType = m_connection.ConnectionType;
                independentConnection.ServerHost = m_connection.ServerHost;
                independentConnection.ServerPort = m_connection.ServerPort;
                independentConnection.AuthenticationType = m_connection.AuthenticationType;
                independentConnection.TokenStoreType = m_connection.TokenStoreType;
                independentConnection.TokenId = m_connection.TokenId;
                independentConnection.ServerUser = m_connection.ServerUser;
                independentConnection.ServerPassword = m_connection.ServerPassword;
                independentConnection.Mailbox = m_connection.Mailbox;
                independentConnection.ServerTimeout = m_connection.ServerTimeout;
                independentConnection.LogFile = m_connection.LogFile;
                independentConnection.ProxyHost = m_connection.ProxyHost;
                independentConnection.ProxyPort = m_connection.ProxyPort;
                independentConnection.ProxyUser = m_connection.ProxyUser;
                independentConnection.ProxyPassword = m_connection.ProxyPassword;

                // Start OAuth on separate thread.
                var task = Task.Factory.StartNew(delegate { independentConnection.Connect(); });
                
                // Wait a little so the socket is created and port is known.
                await Task.Delay(TimeSpan.FromSeconds(4));

                // Wait for OAuth to finish.
                await task;

                // The values are written to the user name and password boxes, which are hidden
                // while a token authentication type is selected.
                tbServerUser.Text = independentConnection.ServerUser;
                tbServerPassword.Text = independentConnection.ServerPassword;

                LogMessage(false, string.Format($"Authenticated.\nUser: ({independentConnection.ServerUser})"));
            }
            catch (Exception ex)
            {
	            LogMessage(true, Utils.DetailedErrorMessage(ex));
            }
        }

        /// <summary>
        /// Shows a message of the sign-in test, as an error or as information.
        /// </summary>
        private void LogMessage(bool isError, string message)
        {
            // Errors go through UtilsUI.ShowException, and other messages through
            // UtilsUI.ShowInfo.
            if (isError)
                UtilsUI.ShowException(message);
            else
                UtilsUI.ShowInfo(message);
        }

        /// <summary>
        /// Put stored properties into UI controls.
        /// </summary>
        private void ConnectionManagerToForm()
        {
            // Populate fields.
            if (m_connection == null)
                return;
            
            // On a DropDownList, setting Text selects the item whose text equals the enum name.
            cbConnectionType.Text = m_connection.ConnectionType.ToString();
            tbServerHost.Text = m_connection.ServerHost;
            tbServerPort.Text = m_connection.ServerPort.ToString();
            // For token types, the File store keeps the file in ServerUser. The other store types
            // keep a token connection string in ServerUser, and FileOrId is built from TokenId and
            // ServerUser by Utils.AppendServerHost.
            if (m_connection.AuthenticationType == ImapConnectionManager.AuthenticationTypes.GoogleOAuth2
                || m_connection.AuthenticationType == ImapConnectionManager.AuthenticationTypes.MicrosoftOAuth2)
            {
                tokenBox.TokenStoreType = m_connection.TokenStoreType;
                if (m_connection.TokenStoreType == WelreRio.SqlServer.SSIS.Res.TokenStoreType.File)
                {
                    tokenBox.FileOrId = m_connection.ServerUser;
                    tokenBox.Password = m_connection.ServerPassword;
                }
                else
                {
                    tokenBox.TokenConnectionString = m_connection.ServerUser;
                    tokenBox.FileOrId = Utils.AppendServerHost(m_connection.TokenId, m_connection.ServerUser);
                    tokenBox.Password = m_connection.ServerPassword;
                }
            }
            else
            {
                tbServerUser.Text = m_connection.ServerUser;
                tbServerPassword.Text = m_connection.ServerPassword;
            }
            tbMailbox.Text = m_connection.Mailbox;
            tbServerTimeout.Text = m_connection.ServerTimeout.ToString();

            // Setting this raises SelectedIndexChanged when the selection changes, which switches
            // between the credentials group and the token group.
            cbAuthentication.Text = m_connection.AuthenticationType.ToString();

            cbLogFileGroup.Checked = !string.IsNullOrEmpty(m_connection.LogFile);
            tbLogFile.Text = m_connection.LogFile;
            // Called directly because setting Checked to its current value raises no
            // CheckedChanged, and the enabled state must still match the checkbox.
            cbLogFileGroup_CheckedChanged(null, null);

            // Proxies
            tbProxyHost.Text = m_connection.ProxyHost;
            // Numeric properties are shown through ToString, and IsValid later parses them back as
            // int.
            tbProxyPort.Text = m_connection.ProxyPort.ToString();
            tbProxyUser.Text = m_connection.ProxyUser;
            tbProxyPassword.Text = m_connection.ProxyPassword;
        }

        /// <summary>
        /// Puts UI control properties into stored properties.
        /// </summary>
        protected override void StoreProps()
        {
            if (m_connection != null)
            {
                // Save fields.
                m_connection.ConnectionType = GetConnectionTypesControl();
                m_connection.ServerHost = tbServerHost.Text;
                // Convert.ToInt32 throws on text that is not a number. IsValid rejects such text
                // before a normal save.
                m_connection.ServerPort = Convert.ToInt32(tbServerPort.Text);
                // Mirrors the branch in ConnectionManagerToForm. In the non-File case, FileOrId
                // passes through Utils.ExtractTokenId, while the load path built it with
                // Utils.AppendServerHost.
                var authenticationType = (ImapConnectionManager.AuthenticationTypes)cbAuthentication.SelectedItem;
                if (authenticationType == ImapConnectionManager.AuthenticationTypes.GoogleOAuth2
                    || authenticationType == ImapConnectionManager.AuthenticationTypes.MicrosoftOAuth2)
                {
                    m_connection.TokenStoreType = tokenBox.TokenStoreType;
                    if (tokenBox.TokenStoreType == WelreRio.SqlServer.SSIS.Res.TokenStoreType.File)
                    {
                        m_connection.ServerUser = tokenBox.FileOrId;
                        m_connection.ServerPassword = tokenBox.Password;
                    }
                    else
                    {
                        m_connection.TokenId = Utils.ExtractTokenId(tokenBox.FileOrId);
                        m_connection.ServerUser = tokenBox.TokenConnectionString;
                        m_connection.ServerPassword = tokenBox.Password;
                    }
                }
                else
                {
                    m_connection.ServerUser = tbServerUser.Text;
                    m_connection.ServerPassword = tbServerPassword.Text;
                    // For non-token types, TokenStoreType and TokenId are cleared, so token
                    // settings from an earlier choice are not kept.
                    m_connection.TokenStoreType = string.Empty;
                    m_connection.TokenId = string.Empty;
                }
                m_connection.Mailbox = tbMailbox.Text;
                m_connection.ServerTimeout = Convert.ToInt32(tbServerTimeout.Text);
                // Reads the type from the combo box text through GetAuthenticationTypesControl,
                // separately from the SelectedItem cast used above.
                m_connection.AuthenticationType = GetAuthenticationTypesControl();
                // An unchecked box saves an empty log file even if the text box still holds a
                // path. On reload, the empty value leaves the box unchecked.
                m_connection.LogFile = cbLogFileGroup.Checked ? tbLogFile.Text : string.Empty;

                // Proxies
                m_connection.ProxyHost = tbProxyHost.Text;
                // Convert.ToInt32 throws on text that is not a number. Like the server port and
                // timeout, the proxy port is checked in IsValid.
                m_connection.ProxyPort = Convert.ToInt32(tbProxyPort.Text);
                m_connection.ProxyUser = tbProxyUser.Text;
                m_connection.ProxyPassword = tbProxyPassword.Text;

                string connectionString = m_connection.ConnectionString;
            }
        }

        /// <summary>
        /// Gets the connection types control.
        /// </summary>
        /// <returns></returns>
        private ImapConnectionManager.ConnectionTypes GetConnectionTypesControl()
        {
            // If the combo box has no text, the result is Unsecure. Otherwise the text must be
            // an exact enum name, or Enum.Parse throws.
            ImapConnectionManager.ConnectionTypes connectionType = ImapConnectionManager.ConnectionTypes.Unsecure;

            if (!string.IsNullOrEmpty(cbConnectionType.Text))
                connectionType = (ImapConnectionManager.ConnectionTypes)Enum.Parse(typeof(ImapConnectionManager.ConnectionTypes), cbConnectionType.Text);

            return connectionType;
        }

        /// <summary>
        /// Gets the authentication types control.
        /// </summary>
        /// <returns></returns>
        private ImapConnectionManager.AuthenticationTypes GetAuthenticationTypesControl()
        {
            // If the combo box has no text, the result is Auto.
            ImapConnectionManager.AuthenticationTypes authenticationType = ImapConnectionManager.AuthenticationTypes.Auto;

            // Enum.Parse throws if the text is not an enum name. The DropDownList style limits the
            // text to the names added in the Load handler.
            if (!string.IsNullOrEmpty(cbAuthentication.Text))
                authenticationType = (ImapConnectionManager.AuthenticationTypes)Enum.Parse(typeof(ImapConnectionManager.AuthenticationTypes), cbAuthentication.Text);

            return authenticationType;
        }

        
        private void btnLogFileSave_Click(object sender, EventArgs e)
        {
            // Seeds the dialog with the current path. Only OK replaces the text, so Cancel keeps
            // the old value.
            dlgLogSave.FileName = tbLogFile.Text;
            if (dlgLogSave.ShowDialog() == DialogResult.OK)
                tbLogFile.Text = dlgLogSave.FileName;
        }

        private void cbLogFileGroup_CheckedChanged(object sender, EventArgs e)
        {
            // The checkbox controls both the path box and its browse button.
            // ConnectionManagerToForm also calls this directly, with null arguments.
            tbLogFile.Enabled = cbLogFileGroup.Checked;
            btnLogFileSave.Enabled = cbLogFileGroup.Checked;
        }
    }
}
