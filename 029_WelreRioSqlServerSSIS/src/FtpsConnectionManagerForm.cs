/*
 * Implements a Windows Forms dialog that edits the settings of an FTPS connection manager on three
 * tabs: Server, Options and Proxy. The constructor creates and lays out every control. When the
 * form loads, it fills the two combo boxes with the values of
 * FtpsConnectionManager.ConnectionTypes and ProxyTypes, then calls InitControls to copy the
 * connection's properties into the controls. IsValid checks the required fields in a fixed order.
 * StoreProps writes the control values back, using GetConnectionType and GetProxyType to turn
 * combo text back into enum values. The Test and Browse buttons store the current values, open a
 * separate connection from the resulting connection string, and then put the earlier connection
 * string back under their own rules.
 */
namespace WelreRio.SqlServer.SSIS
{
	using System;
	using System.Collections;
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;
	using Microsoft.SqlServer.Dts.Runtime;
    using System.Security.Cryptography.X509Certificates;
    using Microsoft.SqlServer.Dts.Design;

    [HelpContext("http://www.vendor.example/ssis/ftps-connection")]
    internal sealed class FtpsConnectionManagerForm : BaseConnectionForm<FtpsClientConnection2>
	{
		#region GUI

        /// <summary>
        /// Server tab group holding the connection type, host, port, timeout, the Test button and
        /// the nested account box.
        /// </summary>
        private GroupBox _gboxServer;
        private Label _labelServerHost;
        private TextBox _txtbServerHost;
        private Label _labelServerPort;
        private TextBox _txtbServerPort;
        private GroupBox _gboxServerAccount;
        private TextBox _txtbServerPwd;
        private Label _labelServerPwd;
        private TextBox _txtbServerUser;
        private Label _labelServerUser;
        private Button _btnOK;
        private Button _btnCancel;
        private Button _btnHelp;
        private Button _btnBrowse;
        private Button _btnTest;
        private TextBox _txtbServerTimeout;
        private Label _labelServerTimeout;
        /// <summary>
        /// Proxy host, port and account controls. CmbbProxyType_SelectedIndexChanged enables this
        /// group only while a proxy type past the first list entry is selected.
        /// </summary>
        private GroupBox _gboxProxy;
        private TextBox _txtbProxyPort;
        private Label _labelProxyPort;
        private TextBox _txtbProxyHost;
        private Label _labelProxyHost;
        private GroupBox _gbxProxyAccount;
        private TextBox _txtbProxyPwd;
        private Label _labelProxyPwd;
        private Label _labelProxyType;
        /// <summary>
        /// Filled in the Load handler with ProxyTypes values. Its selected index decides whether
        /// the proxy group is enabled, whether IsValid checks the proxy fields, and whether
        /// StoreProps converts the proxy port.
        /// </summary>
        private ComboBox _cmbbProxyType;
        /// <summary>
        /// Holds the Server, Options and Proxy pages; the order in which they are added sets the
        /// tab order the user sees.
        /// </summary>
        private TabControl _tabControl;
        private TabPage _tabPageServer;
        private TabPage _tabPageProxy;
        private TabPage _tabPageOptions;
        private TextBox _txtbProxyUser;
        private Label _labelProxyUser;
        private GroupBox _gboxClientCert;
        private Button _btnCertificateFile;
        private Label _labelCertificatePassword;
        private TextBox _txtbCertificatePassword;
        private TextBox _txtbCertificateFile;
        private Label _labelCertificateFile;
        /// <summary>
        /// Decides whether the log path controls are enabled, and whether StoreProps keeps the
        /// typed path or stores an empty string.
        /// </summary>
        private CheckBox _chkLogFile;
        private Panel _pnlSessionOptions;
        private CheckBox _chkTransferBinary;
        private Label _labelConnectionType;
        /// <summary>
        /// Filled in the Load handler with ConnectionTypes values; GetConnectionType parses its
        /// text back into the enum.
        /// </summary>
        private ComboBox _cmbConnectionType;
        private Button _btnBrowseLogFile;
        /// <summary>
        /// Used by BtnCertificateFile_Click to pick the client certificate file, with the all-files
        /// filter set in the constructor.
        /// </summary>
        private OpenFileDialog _openFileDialog;
        private CheckBox _chkPassiveIgnoreAddress;
        private CheckBox _chkPassiveMode;
        private CheckBox _chkClearCommandChannel;
        private CheckBox _chkClearDataChannel;
        private TextBox _txtbLogFile;
        /// <summary>
        /// Used by BtnBrowseLogFile_Click; a save dialog lets the user type the name of a log file
        /// that does not exist yet.
        /// </summary>
        private SaveFileDialog _saveFileDialog;
        /// <summary>
        /// Gives the icon-only browse button a hover label, since that button has no text.
        /// </summary>
        private ToolTip _toolTip;

        /// <summary>
        /// Builds the whole control tree in code and passes the FTPS icon, banner, auto-scale load
        /// handling, connection manager and service provider to the base form. Nothing is read from
        /// the connection here; control values arrive only when the Load handler runs InitControls.
        /// </summary>
        public FtpsConnectionManagerForm(ConnectionManager connection, IServiceProvider serviceProvider)
            : base(Res.Connections.FtpsIcon, Res.Connections.FtpsBanner, BaseForm.OnLoadHandling.AutoScale, connection, serviceProvider)
		{
            _tabControl = new System.Windows.Forms.TabControl();
            _txtbProxyPwd = new System.Windows.Forms.TextBox();
            _gboxServer = new System.Windows.Forms.GroupBox();
            _cmbConnectionType = new System.Windows.Forms.ComboBox();
            _btnTest = new System.Windows.Forms.Button();
            _txtbServerTimeout = new System.Windows.Forms.TextBox();
            _labelServerTimeout = new System.Windows.Forms.Label();
            _labelConnectionType = new System.Windows.Forms.Label();
            _labelServerPort = new System.Windows.Forms.Label();
            _txtbServerPort = new System.Windows.Forms.TextBox();
            _labelServerHost = new System.Windows.Forms.Label();
            _txtbServerHost = new System.Windows.Forms.TextBox();
            _gboxServerAccount = new System.Windows.Forms.GroupBox();
            _txtbServerPwd = new System.Windows.Forms.TextBox();
            _labelServerPwd = new System.Windows.Forms.Label();
            _txtbServerUser = new System.Windows.Forms.TextBox();
            _labelServerUser = new System.Windows.Forms.Label();
            _btnOK = new System.Windows.Forms.Button();
            _btnCancel = new System.Windows.Forms.Button();
            _btnHelp = new System.Windows.Forms.Button();
            _btnBrowse = new System.Windows.Forms.Button();
            _gboxProxy = new System.Windows.Forms.GroupBox();
            _txtbProxyUser = new System.Windows.Forms.TextBox();
            _labelProxyUser = new System.Windows.Forms.Label();
            _txtbProxyPort = new System.Windows.Forms.TextBox();
            _labelProxyPort = new System.Windows.Forms.Label();
            _txtbProxyHost = new System.Windows.Forms.TextBox();
            _labelProxyHost = new System.Windows.Forms.Label();
            _gbxProxyAccount = new System.Windows.Forms.GroupBox();
            _labelProxyPwd = new System.Windows.Forms.Label();
            _labelProxyType = new System.Windows.Forms.Label();
            _cmbbProxyType = new System.Windows.Forms.ComboBox();
            _tabPageServer = new System.Windows.Forms.TabPage();
            _tabPageProxy = new System.Windows.Forms.TabPage();
            _tabPageOptions = new System.Windows.Forms.TabPage();
            _gboxClientCert = new System.Windows.Forms.GroupBox();
            _pnlSessionOptions = new System.Windows.Forms.Panel();
            _chkClearDataChannel = new System.Windows.Forms.CheckBox();
            _chkClearCommandChannel = new System.Windows.Forms.CheckBox();
            _chkPassiveIgnoreAddress = new System.Windows.Forms.CheckBox();
            _chkPassiveMode = new System.Windows.Forms.CheckBox();
            _btnBrowseLogFile = new System.Windows.Forms.Button();
            _chkLogFile = new System.Windows.Forms.CheckBox();
            _txtbLogFile = new System.Windows.Forms.TextBox();
            _chkTransferBinary = new System.Windows.Forms.CheckBox();
            _btnCertificateFile = new System.Windows.Forms.Button();
            _txtbCertificateFile = new System.Windows.Forms.TextBox();
            _labelCertificateFile = new System.Windows.Forms.Label();
            _labelCertificatePassword = new System.Windows.Forms.Label();
            _txtbCertificatePassword = new System.Windows.Forms.TextBox();
            _openFileDialog = new System.Windows.Forms.OpenFileDialog();
            _saveFileDialog = new System.Windows.Forms.SaveFileDialog();
            _toolTip = new System.Windows.Forms.ToolTip();
            // Layout is suspended on every container before children, positions and sizes are set,
            // and resumed at the end. The form then lays out once instead of after each property
            // change.
            _gboxServer.SuspendLayout();
            _gboxServerAccount.SuspendLayout();
            _gbxProxyAccount.SuspendLayout();
            _gboxProxy.SuspendLayout();
            _tabControl.SuspendLayout();
            _tabPageServer.SuspendLayout();
            _tabPageProxy.SuspendLayout();
            _tabPageOptions.SuspendLayout();
            _pnlSessionOptions.SuspendLayout();
            _gboxClientCert.SuspendLayout();
            this.SuspendLayout();
            // 
            // TxtbProxyPwd
            // 
            this._txtbProxyPwd.Location = new System.Drawing.Point(83, 52);
            this._txtbProxyPwd.Name = "_txtbProxyPwd";
            this._txtbProxyPwd.Size = new System.Drawing.Size(170, 21);
            this._txtbProxyPwd.TabIndex = 34;
            // Masks the proxy password as it is typed.
            this._txtbProxyPwd.UseSystemPasswordChar = true;
            // 
            // _gboxServer
            // 
            this._gboxServer.Controls.Add(this._cmbConnectionType);
            this._gboxServer.Controls.Add(this._btnTest);
            this._gboxServer.Controls.Add(this._txtbServerTimeout);
            this._gboxServer.Controls.Add(this._labelServerTimeout);
            this._gboxServer.Controls.Add(this._labelConnectionType);
            this._gboxServer.Controls.Add(this._labelServerPort);
            this._gboxServer.Controls.Add(this._txtbServerPort);
            this._gboxServer.Controls.Add(this._labelServerHost);
            this._gboxServer.Controls.Add(this._txtbServerHost);
            this._gboxServer.Controls.Add(this._gboxServerAccount);
            this._gboxServer.Location = new System.Drawing.Point(5, 15);
            this._gboxServer.Name = "_gboxServer";
            this._gboxServer.Size = new System.Drawing.Size(309, 226);
            this._gboxServer.TabIndex = 1;
            this._gboxServer.TabStop = false;
            this._gboxServer.Text = "Server";
            // 
            // _cmbConnectionType
            // 
            this._cmbConnectionType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._cmbConnectionType.FormattingEnabled = true;
            this._cmbConnectionType.Location = new System.Drawing.Point(115, 20);
            this._cmbConnectionType.Name = "_cmbConnectionType";
            this._cmbConnectionType.Size = new System.Drawing.Size(130, 21);
            this._cmbConnectionType.TabIndex = 3;
            // 
            // BtnTest
            // 
            this._btnTest.Location = new System.Drawing.Point(189, 195);
            this._btnTest.Name = "_btnTest";
            this._btnTest.Size = new System.Drawing.Size(102, 23);
            this._btnTest.TabIndex = 19;
            this._btnTest.Text = "Test Connection";
            this._btnTest.UseVisualStyleBackColor = true;
            // BtnTest_Click stores the current values and connects asynchronously with a separate
            // connection.
            this._btnTest.Click += new System.EventHandler(this.BtnTest_Click);
            // 
            // TxtbServerTimeout
            // 
            this._txtbServerTimeout.Location = new System.Drawing.Point(111, 195);
            this._txtbServerTimeout.Name = "_txtbServerTimeout";
            this._txtbServerTimeout.Size = new System.Drawing.Size(65, 21);
            this._txtbServerTimeout.TabIndex = 18;
            // 
            // _labelServerTimeout
            // 
            this._labelServerTimeout.AutoSize = true;
            this._labelServerTimeout.Location = new System.Drawing.Point(15, 198);
            this._labelServerTimeout.Name = "_labelServerTimeout";
            this._labelServerTimeout.Size = new System.Drawing.Size(85, 13);
            this._labelServerTimeout.TabIndex = 17;
            this._labelServerTimeout.Text = "Timeout (sec):";
            // 
            // _labelConnectionType
            // 
            this._labelConnectionType.AutoSize = true;
            this._labelConnectionType.Location = new System.Drawing.Point(15, 23);
            this._labelConnectionType.Name = "_labelConnectionType";
            this._labelConnectionType.Size = new System.Drawing.Size(92, 13);
            this._labelConnectionType.TabIndex = 2;
            this._labelConnectionType.Text = "Connection type:";
            // 
            // _labelServerPort
            // 
            this._labelServerPort.AutoSize = true;
            this._labelServerPort.Location = new System.Drawing.Point(240, 47);
            this._labelServerPort.Name = "_labelServerPort";
            this._labelServerPort.Size = new System.Drawing.Size(31, 13);
            this._labelServerPort.TabIndex = 6;
            this._labelServerPort.Text = "Port:";
            // 
            // _txtbServerPort
            // 
            this._txtbServerPort.Location = new System.Drawing.Point(243, 63);
            this._txtbServerPort.Name = "_txtbServerPort";
            this._txtbServerPort.Size = new System.Drawing.Size(48, 21);
            this._txtbServerPort.TabIndex = 7;
            // 
            // _labelServerHost
            // 
            this._labelServerHost.AutoSize = true;
            this._labelServerHost.Location = new System.Drawing.Point(15, 47);
            this._labelServerHost.Name = "_labelServerHost";
            this._labelServerHost.Size = new System.Drawing.Size(33, 13);
            this._labelServerHost.TabIndex = 4;
            this._labelServerHost.Text = "Host:";
            // 
            // _txtbServerHost
            // 
            this._txtbServerHost.Location = new System.Drawing.Point(18, 63);
            this._txtbServerHost.Name = "_txtbServerHost";
            this._txtbServerHost.Size = new System.Drawing.Size(219, 21);
            this._txtbServerHost.TabIndex = 5;
            // 
            // _gboxServerAccount
            // 
            this._gboxServerAccount.Controls.Add(this._txtbServerPwd);
            this._gboxServerAccount.Controls.Add(this._labelServerPwd);
            this._gboxServerAccount.Controls.Add(this._txtbServerUser);
            this._gboxServerAccount.Controls.Add(this._labelServerUser);
            this._gboxServerAccount.Location = new System.Drawing.Point(18, 89);
            this._gboxServerAccount.Name = "_gboxServerAccount";
            this._gboxServerAccount.Size = new System.Drawing.Size(273, 84);
            this._gboxServerAccount.TabIndex = 8;
            this._gboxServerAccount.TabStop = false;
            this._gboxServerAccount.Text = "Account";
            // 
            // _txtbServerPwd
            // 
            this._txtbServerPwd.Location = new System.Drawing.Point(78, 46);
            this._txtbServerPwd.Name = "_txtbServerPwd";
            this._txtbServerPwd.Size = new System.Drawing.Size(180, 21);
            this._txtbServerPwd.TabIndex = 12;
            // Masks the server password as it is typed.
            this._txtbServerPwd.UseSystemPasswordChar = true;
            // 
            // _labelServerPwd
            // 
            this._labelServerPwd.AutoSize = true;
            this._labelServerPwd.Location = new System.Drawing.Point(4, 49);
            this._labelServerPwd.Name = "_labelServerPwd";
            this._labelServerPwd.Size = new System.Drawing.Size(57, 13);
            this._labelServerPwd.TabIndex = 11;
            this._labelServerPwd.Text = "Password:";
            // 
            // _txtbServerUser
            // 
            this._txtbServerUser.Location = new System.Drawing.Point(78, 20);
            this._txtbServerUser.Name = "_txtbServerUser";
            this._txtbServerUser.Size = new System.Drawing.Size(180, 21);
            this._txtbServerUser.TabIndex = 10;
            // 
            // _labelServerUser
            // 
            this._labelServerUser.AutoSize = true;
            this._labelServerUser.Location = new System.Drawing.Point(4, 23);
            this._labelServerUser.Name = "_labelServerUser";
            this._labelServerUser.Size = new System.Drawing.Size(62, 13);
            this._labelServerUser.TabIndex = 9;
            this._labelServerUser.Text = "Username:";
            // 
            // _btnOK
            // 
            this._btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            // On a modal dialog, a button with DialogResult.OK closes the form with that result.
            // BtnTest_Click checks that result before deciding whether to restore the connection
            // string.
            this._btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
            this._btnOK.Location = new System.Drawing.Point(104, 300);
            this._btnOK.Name = "_btnOK";
            this._btnOK.Size = new System.Drawing.Size(75, 23);
            this._btnOK.TabIndex = 36;
            this._btnOK.Text = "OK";
            this._btnOK.UseVisualStyleBackColor = true;
            this._btnOK.Click += new System.EventHandler(btnOK_Click);
            // 
            // _btnCancel
            // 
            this._btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            // Closes the dialog with DialogResult.Cancel; it is also the form's CancelButton, so
            // Esc does the same.
            this._btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this._btnCancel.Location = new System.Drawing.Point(185, 300);
            this._btnCancel.Name = "_btnCancel";
            this._btnCancel.Size = new System.Drawing.Size(75, 23);
            this._btnCancel.TabIndex = 37;
            this._btnCancel.Text = "Cancel";
            this._btnCancel.UseVisualStyleBackColor = true;
            this._btnCancel.Click += new System.EventHandler(btnCancel_Click);
            // 
            // _btnHelp
            // 
            this._btnHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this._btnHelp.Location = new System.Drawing.Point(266, 300);
            this._btnHelp.Name = "_btnHelp";
            this._btnHelp.Size = new System.Drawing.Size(75, 23);
            this._btnHelp.TabIndex = 35;
            this._btnHelp.Text = "Help";
            this._btnHelp.UseVisualStyleBackColor = true;
            this._btnHelp.Click += new System.EventHandler(btnHelp_Click);
            // 
            // _btnBrowse
            // 
            this._btnBrowse.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
            this._btnBrowse.Location = new System.Drawing.Point(10, 300);
            this._btnBrowse.Name = "_btnBrowse";
            this._btnBrowse.Size = new System.Drawing.Size(26, 23);
            this._btnBrowse.TabIndex = 38;
            this._btnBrowse.UseVisualStyleBackColor = true;
            // BtnBrowse_Click connects with the current form values and shows the FtpBrowse
            // window.
            this._btnBrowse.Click += new System.EventHandler(this.BtnBrowse_Click);
            // 
            // _gboxProxy
            // 
            this._gboxProxy.Controls.Add(this._txtbProxyPort);
            this._gboxProxy.Controls.Add(this._labelProxyPort);
            this._gboxProxy.Controls.Add(this._txtbProxyHost);
            this._gboxProxy.Controls.Add(this._labelProxyHost);
            this._gboxProxy.Controls.Add(this._gbxProxyAccount);
            // Placed below the Type label and combo, which sit directly on the proxy tab rather
            // than inside this group.
            this._gboxProxy.Location = new System.Drawing.Point(5, 38);
            this._gboxProxy.Name = "_gboxProxy";
            this._gboxProxy.Size = new System.Drawing.Size(309, 203);
            this._gboxProxy.TabIndex = 25;
            this._gboxProxy.TabStop = false;
            this._gboxProxy.Text = "Proxy";
            // 
            // _txtbProxyPort
            // 
            this._txtbProxyPort.Location = new System.Drawing.Point(243, 36);
            this._txtbProxyPort.Name = "_txtbProxyPort";
            this._txtbProxyPort.Size = new System.Drawing.Size(48, 21);
            this._txtbProxyPort.TabIndex = 29;
            // 
            // _labelProxyPort
            // 
            this._labelProxyPort.AutoSize = true;
            this._labelProxyPort.Location = new System.Drawing.Point(240, 20);
            this._labelProxyPort.Name = "_labelProxyPort";
            this._labelProxyPort.Size = new System.Drawing.Size(31, 13);
            this._labelProxyPort.TabIndex = 28;
            this._labelProxyPort.Text = "Port:";
            // 
            // _txtbProxyHost
            // 
            this._txtbProxyHost.Location = new System.Drawing.Point(18, 36);
            this._txtbProxyHost.Name = "_txtbProxyHost";
            this._txtbProxyHost.Size = new System.Drawing.Size(219, 21);
            this._txtbProxyHost.TabIndex = 27;
            // 
            // _labelProxyHost
            // 
            this._labelProxyHost.AutoSize = true;
            this._labelProxyHost.Location = new System.Drawing.Point(15, 20);
            this._labelProxyHost.Name = "_labelProxyHost";
            this._labelProxyHost.Size = new System.Drawing.Size(33, 13);
            this._labelProxyHost.TabIndex = 26;
            this._labelProxyHost.Text = "Host:";
            // 
            // _txtbProxyUser
            // 
            this._txtbProxyUser.Location = new System.Drawing.Point(83, 22);
            this._txtbProxyUser.Name = "_txtbProxyUser";
            this._txtbProxyUser.Size = new System.Drawing.Size(170, 21);
            this._txtbProxyUser.TabIndex = 32;
            // 
            // _labelProxyUser
            // 
            this._labelProxyUser.AutoSize = true;
            this._labelProxyUser.Location = new System.Drawing.Point(10, 25);
            this._labelProxyUser.Name = "_labelProxyUser";
            this._labelProxyUser.Size = new System.Drawing.Size(62, 13);
            this._labelProxyUser.TabIndex = 31;
            this._labelProxyUser.Text = "Username:";
            // 
            // _gbxProxyAccount
            // 
            this._gbxProxyAccount.Controls.Add(this._txtbProxyPwd);
            this._gbxProxyAccount.Controls.Add(this._labelProxyPwd);
            this._gbxProxyAccount.Controls.Add(this._txtbProxyUser);
            this._gbxProxyAccount.Controls.Add(this._labelProxyUser);
            this._gbxProxyAccount.Location = new System.Drawing.Point(18, 63);
            this._gbxProxyAccount.Name = "_gbxProxyAccount";
            this._gbxProxyAccount.Size = new System.Drawing.Size(273, 90);
            this._gbxProxyAccount.TabIndex = 30;
            this._gbxProxyAccount.TabStop = false;
            this._gbxProxyAccount.Text = "Account";
            // 
            // _labelProxyPwd
            // 
            this._labelProxyPwd.AutoSize = true;
            this._labelProxyPwd.Location = new System.Drawing.Point(10, 55);
            this._labelProxyPwd.Name = "_labelProxyPwd";
            this._labelProxyPwd.Size = new System.Drawing.Size(57, 13);
            this._labelProxyPwd.TabIndex = 33;
            this._labelProxyPwd.Text = "Password:";
            // 
            // _labelProxyType
            // 
            this._labelProxyType.AutoSize = true;
            this._labelProxyType.Location = new System.Drawing.Point(6, 15);
            this._labelProxyType.Name = "_labelProxyType";
            this._labelProxyType.Size = new System.Drawing.Size(39, 13);
            this._labelProxyType.TabIndex = 23;
            this._labelProxyType.Text = "Type:";
            // 
            // _cmbbProxyType
            // 
            this._cmbbProxyType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this._cmbbProxyType.FormattingEnabled = true;
            this._cmbbProxyType.Location = new System.Drawing.Point(47, 12);
            this._cmbbProxyType.Name = "_cmbbProxyType";
            this._cmbbProxyType.Size = new System.Drawing.Size(121, 21);
            this._cmbbProxyType.TabIndex = 24;
            // Keeps the proxy group's enabled state in step with the selected index, including
            // when InitControls sets the combo text.
            this._cmbbProxyType.SelectedIndexChanged += new System.EventHandler(this.CmbbProxyType_SelectedIndexChanged);
            // 
            // _tabControl
            // 
            this._tabControl.Controls.Add(this._tabPageServer);
            this._tabControl.Controls.Add(this._tabPageOptions);
            this._tabControl.Controls.Add(this._tabPageProxy);
            this._tabControl.Location = new System.Drawing.Point(10, 10);
            this._tabControl.Name = "_tabControl";
            this._tabControl.SelectedIndex = 0;
            this._tabControl.Size = new System.Drawing.Size(331, 275);
            this._tabControl.TabIndex = 0;
            // 
            // _tabPageServer
            // 
            this._tabPageServer.Controls.Add(this._gboxServer);
            this._tabPageServer.Location = new System.Drawing.Point(4, 22);
            this._tabPageServer.Name = "_tabPageServer";
            this._tabPageServer.Padding = new System.Windows.Forms.Padding(3);
            this._tabPageServer.Size = new System.Drawing.Size(323, 249);
            this._tabPageServer.TabIndex = 0;
            this._tabPageServer.Text = "Server";
            this._tabPageServer.UseVisualStyleBackColor = true;
            // 
            // _tabPageProxy
            // 
            this._tabPageProxy.Controls.Add(this._labelProxyType);
            this._tabPageProxy.Controls.Add(this._gboxProxy);
            this._tabPageProxy.Controls.Add(this._cmbbProxyType);
            this._tabPageProxy.Location = new System.Drawing.Point(4, 22);
            this._tabPageProxy.Name = "_tabPageProxy";
            this._tabPageProxy.Padding = new System.Windows.Forms.Padding(3);
            this._tabPageProxy.Size = new System.Drawing.Size(323, 249);
            this._tabPageProxy.TabIndex = 1;
            this._tabPageProxy.Text = "Proxy";
            this._tabPageProxy.UseVisualStyleBackColor = true;
            // 
            // _tabPageOptions
            // 
            this._tabPageOptions.Controls.Add(this._pnlSessionOptions);
            this._tabPageOptions.Controls.Add(this._gboxClientCert);
            this._tabPageOptions.Location = new System.Drawing.Point(4, 22);
            this._tabPageOptions.Name = "_tabPageOptions";
            this._tabPageOptions.Padding = new System.Windows.Forms.Padding(3);
            this._tabPageOptions.Size = new System.Drawing.Size(323, 249);
            this._tabPageOptions.TabIndex = 0;
            this._tabPageOptions.Text = "Options";
            this._tabPageOptions.UseVisualStyleBackColor = true;
            // 
            // _gboxClientCert
            // 
            this._gboxClientCert.Controls.Add(this._txtbCertificatePassword);
            this._gboxClientCert.Controls.Add(this._labelCertificatePassword);
            this._gboxClientCert.Controls.Add(this._btnCertificateFile);
            this._gboxClientCert.Controls.Add(this._txtbCertificateFile);
            this._gboxClientCert.Controls.Add(this._labelCertificateFile);
            this._gboxClientCert.Location = new System.Drawing.Point(18, 15);
            this._gboxClientCert.Name = "_gboxClientCert";
            this._gboxClientCert.Size = new System.Drawing.Size(291, 88);
            this._gboxClientCert.TabIndex = 17;
            this._gboxClientCert.TabStop = false;
            this._gboxClientCert.Text = "Client certificate";
            // 
            // _pnlSessionOptions
            // 
            this._pnlSessionOptions.Controls.Add(this._chkClearDataChannel);
            this._pnlSessionOptions.Controls.Add(this._chkClearCommandChannel);
            this._pnlSessionOptions.Controls.Add(this._chkPassiveIgnoreAddress);
            this._pnlSessionOptions.Controls.Add(this._chkPassiveMode);
            this._pnlSessionOptions.Controls.Add(this._btnBrowseLogFile);
            this._pnlSessionOptions.Controls.Add(this._chkLogFile);
            this._pnlSessionOptions.Controls.Add(this._txtbLogFile);
            this._pnlSessionOptions.Controls.Add(this._chkTransferBinary);
            this._pnlSessionOptions.Location = new System.Drawing.Point(18, 109);
            this._pnlSessionOptions.Name = "_pnlSessionOptions";
            this._pnlSessionOptions.Size = new System.Drawing.Size(291, 134);
            this._pnlSessionOptions.TabIndex = 23;
            // 
            // _chkClearDataChannel
            // 
            this._chkClearDataChannel.AutoSize = true;
            this._chkClearDataChannel.Location = new System.Drawing.Point(170, 35);
            this._chkClearDataChannel.Name = "_chkClearDataChannel";
            this._chkClearDataChannel.Size = new System.Drawing.Size(119, 17);
            this._chkClearDataChannel.TabIndex = 31;
            this._chkClearDataChannel.Text = "Clear data channel";
            this._chkClearDataChannel.UseVisualStyleBackColor = true;
            // 
            // _chkClearCommandChannel
            // 
            this._chkClearCommandChannel.AutoSize = true;
            this._chkClearCommandChannel.Location = new System.Drawing.Point(0, 110);
            this._chkClearCommandChannel.Name = "_chkClearCommandChannel";
            this._chkClearCommandChannel.Size = new System.Drawing.Size(143, 17);
            this._chkClearCommandChannel.TabIndex = 30;
            this._chkClearCommandChannel.Text = "Clear command channel";
            this._chkClearCommandChannel.UseVisualStyleBackColor = true;
            // 
            // _chkPassiveIgnoreAddress
            // 
            this._chkPassiveIgnoreAddress.AutoSize = true;
            this._chkPassiveIgnoreAddress.Location = new System.Drawing.Point(0, 85);
            this._chkPassiveIgnoreAddress.Name = "_chkPassiveIgnoreAddress";
            this._chkPassiveIgnoreAddress.Size = new System.Drawing.Size(184, 17);
            this._chkPassiveIgnoreAddress.TabIndex = 29;
            this._chkPassiveIgnoreAddress.Text = "Passive mode ignore IP address";
            this._chkPassiveIgnoreAddress.UseVisualStyleBackColor = true;
            // 
            // _chkPassiveMode
            // 
            this._chkPassiveMode.AutoSize = true;
            this._chkPassiveMode.Location = new System.Drawing.Point(0, 60);
            this._chkPassiveMode.Name = "_chkPassiveMode";
            this._chkPassiveMode.Size = new System.Drawing.Size(159, 17);
            this._chkPassiveMode.TabIndex = 28;
            this._chkPassiveMode.Text = "Passive mode (disable NAT)";
            this._chkPassiveMode.UseVisualStyleBackColor = true;
            // 
            // _btnBrowseLogFile
            // 
            this._btnBrowseLogFile.Enabled = false;
            this._btnBrowseLogFile.Location = new System.Drawing.Point(264, 7);
            this._btnBrowseLogFile.Name = "_btnBrowseLogFile";
            this._btnBrowseLogFile.Size = new System.Drawing.Size(27, 21);
            this._btnBrowseLogFile.TabIndex = 26;
            this._btnBrowseLogFile.Text = "...";
            this._btnBrowseLogFile.UseVisualStyleBackColor = true;
            this._btnBrowseLogFile.Click += new System.EventHandler(this.BtnBrowseLogFile_Click);
            // 
            // _chkLogFile
            // 
            this._chkLogFile.AutoSize = true;
            this._chkLogFile.Location = new System.Drawing.Point(0, 10);
            this._chkLogFile.Name = "_chkLogFile";
            this._chkLogFile.Size = new System.Drawing.Size(86, 17);
            this._chkLogFile.TabIndex = 24;
            this._chkLogFile.Text = "Enable logging";
            this._chkLogFile.UseVisualStyleBackColor = true;
            // Toggles the log path box and its browse button whenever the check state changes.
            this._chkLogFile.CheckedChanged += new System.EventHandler(this.ChkLogFile_CheckedChanged);
            // 
            // _txtbLogFile
            // 
            this._txtbLogFile.Enabled = false;
            this._txtbLogFile.Location = new System.Drawing.Point(92, 8);
            this._txtbLogFile.Name = "_txtbLogFile";
            this._txtbLogFile.Size = new System.Drawing.Size(166, 21);
            this._txtbLogFile.TabIndex = 25;
            // 
            // _chkTransferBinary
            // 
            this._chkTransferBinary.AutoSize = true;
            this._chkTransferBinary.Location = new System.Drawing.Point(0, 35);
            this._chkTransferBinary.Name = "_chkTransferBinary";
            this._chkTransferBinary.Size = new System.Drawing.Size(119, 17);
            this._chkTransferBinary.TabIndex = 27;
            this._chkTransferBinary.Text = "Binary Mode";
            this._chkTransferBinary.UseVisualStyleBackColor = true;
            // 
            // _btnCertificateFile
            // 
            this._btnCertificateFile.Location = new System.Drawing.Point(258, 23);
            this._btnCertificateFile.Name = "_btnCertificateFile";
            this._btnCertificateFile.Size = new System.Drawing.Size(27, 21);
            this._btnCertificateFile.TabIndex = 20;
            this._btnCertificateFile.Text = "...";
            this._btnCertificateFile.UseVisualStyleBackColor = true;
            this._btnCertificateFile.Click += new System.EventHandler(this.BtnCertificateFile_Click);
            // 
            // _txtbCertificateFile
            // 
            this._txtbCertificateFile.Location = new System.Drawing.Point(69, 23);
            this._txtbCertificateFile.Name = "_txtbCertificateFile";
            this._txtbCertificateFile.Size = new System.Drawing.Size(183, 21);
            this._txtbCertificateFile.TabIndex = 19;
            // 
            // _labelCertificateFile
            // 
            this._labelCertificateFile.AutoSize = true;
            this._labelCertificateFile.Location = new System.Drawing.Point(6, 23);
            this._labelCertificateFile.Name = "_labelCertificateFile";
            this._labelCertificateFile.Size = new System.Drawing.Size(27, 13);
            this._labelCertificateFile.TabIndex = 18;
            this._labelCertificateFile.Text = "Filename:";
            // 
            // _labelCertificatePassword
            // 
            this._labelCertificatePassword.AutoSize = true;
            this._labelCertificatePassword.Location = new System.Drawing.Point(6, 53);
            this._labelCertificatePassword.Name = "_labelCertificatePassword";
            this._labelCertificatePassword.Size = new System.Drawing.Size(57, 13);
            this._labelCertificatePassword.TabIndex = 21;
            this._labelCertificatePassword.Text = "Password:";
            // 
            // _txtbCertificatePassword
            // 
            this._txtbCertificatePassword.Location = new System.Drawing.Point(69, 50);
            this._txtbCertificatePassword.Name = "_txtbCertificatePassword";
            this._txtbCertificatePassword.Size = new System.Drawing.Size(183, 21);
            this._txtbCertificatePassword.TabIndex = 22;
            // Masks the certificate password as it is typed.
            this._txtbCertificatePassword.UseSystemPasswordChar = true;
            // 
            // _openFileDialog
            // 
            this._openFileDialog.Filter = Res.Common.AllFilesFilter;
            // 
            // _saveFileDialog
            // 
            this._saveFileDialog.Filter = Res.Connections.LogFilesFilter;
            // 
            // FtpsConnectionManagerForm
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            // Enter activates OK and Esc activates Cancel.
            this.AcceptButton = this._btnOK;
            this.CancelButton = this._btnCancel;
            this.ClientSize = new System.Drawing.Size(351, 332);
            this.Controls.Add(this._tabControl);
            this.Controls.Add(this._btnHelp);
            this.Controls.Add(this._btnCancel);
            this.Controls.Add(this._btnOK);
            this.Controls.Add(this._btnBrowse);
            // The layout sizes above assume Verdana 8.25pt, which matches the 6x13 scaling
            // baseline.
            this.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            // Fixed single border and no maximize or minimize box, so the dialog keeps its
            // designed size.
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "FtpsConnectionManagerForm";
            // The title comes from the inherited DisplayName; BtnTest_Click reuses this text as
            // the message box caption.
            this.Text = DisplayName;
            // Runs when the form is about to show, after construction. Items are added first and
            // InitControls runs last, because InitControls picks entries by setting combo Text,
            // and a DropDownList can only select an item already in its list.
            this.Load += new System.EventHandler((a, b) =>
                {
                    // Enum.GetValues yields the ConnectionTypes values, copied into object[]
                    // because Items.AddRange takes an array. Each item is a boxed enum value
                    // displayed by its name; for example Explicit shows as "Explicit", which
                    // GetConnectionType later parses back.
                    System.Collections.ICollection connectionTypes = Enum.GetValues(typeof(FtpsConnectionManager.ConnectionTypes));
                    object[] ctypes = new object[connectionTypes.Count];
                    connectionTypes.CopyTo(ctypes, 0);
                    this._cmbConnectionType.Items.AddRange(ctypes);

                    // Enum.GetValues returns values sorted by their underlying number. That order
                    // decides which proxy type lands at index 0, the entry the handler, IsValid
                    // and StoreProps treat as no proxy.
                    System.Collections.ICollection proxyTypes = Enum.GetValues(typeof(FtpsConnectionManager.ProxyTypes));
                    object[] ptypes = new object[proxyTypes.Count];
                    proxyTypes.CopyTo(ptypes, 0);
                    this._cmbbProxyType.Items.AddRange(ptypes);

                    // Copies the connection's stored values into the controls, now that both
                    // combos hold their items.
                    InitControls();
                });
            // Resumes layout on each suspended container. PerformLayout applies pending layout for
            // groups with auto-sized labels and check boxes.
            this._gboxServer.ResumeLayout(false);
            this._gboxServer.PerformLayout();
            this._gboxServerAccount.ResumeLayout(false);
            this._gboxServerAccount.PerformLayout();
            this._gbxProxyAccount.ResumeLayout(false);
            this._gbxProxyAccount.PerformLayout();
            this._gboxProxy.ResumeLayout(false);
            this._gboxProxy.PerformLayout();
            this._tabControl.ResumeLayout(false);
            this._tabPageServer.ResumeLayout(false);
            this._tabPageProxy.ResumeLayout(false);
            this._tabPageProxy.PerformLayout();
            this._tabPageOptions.ResumeLayout(false);
            this._pnlSessionOptions.ResumeLayout(false);
            this._pnlSessionOptions.PerformLayout();
            this._gboxClientCert.ResumeLayout(false);
            this._gboxClientCert.PerformLayout();
            // Resumes the form's own layout last, once all children are settled.
            this.ResumeLayout(false);

            // Converts the Dir icon to a bitmap and scales it into a new 16x16 Bitmap, so it fits
            // the 26x23 browse button.
            this._btnBrowse.Image = new System.Drawing.Bitmap(Res.FileTransferUI.Dir.ToBitmap(), 16, 16);
            // The browse button shows only an image, so the tooltip gives it a name.
            this._toolTip.SetToolTip(this._btnBrowse, "Browse");
        }

        /// <summary>
        /// Checks fields in a fixed order and stops at the first failure: server host, port, user,
        /// password, timeout, then proxy host and port only when a proxy type past index 0 is
        /// selected. A failure shows its message through UtilsUI.ShowException and moves focus to
        /// that box. Every failing branch sets wrongCtrl, so Focus is never called on null. The
        /// method returns true only when all applicable checks pass.
        /// </summary>
        protected override bool IsValid()
        {
            // Starts false; only the two success branches set it to true, so any check that fails
            // leaves the result false.
            bool ok = false;

            string error = string.Empty;
            Control wrongCtrl = null;

            // Receives TryParse output only. The parsed numbers are not kept; StoreProps converts
            // the same text again.
            int number = 0;
            if (string.IsNullOrEmpty(this._txtbServerHost.Text))
            {
                // An empty host is reported first, even if later fields are also wrong.
                wrongCtrl = this._txtbServerHost;
                error = Res.Connections.InvalidServerHost;
            }
            else if (string.IsNullOrEmpty(this._txtbServerPort.Text) || !Int32.TryParse(this._txtbServerPort.Text, out number))
            {
                // Reached when the port box is empty or Int32.TryParse rejects it. For example
                // "990" passes, while "" or "99a" ends up here.
                wrongCtrl = this._txtbServerPort;
                error = Res.Connections.InvalidServerPort;
            }
            else if (string.IsNullOrEmpty(this._txtbServerUser.Text))
            {
                // The server user must be non-empty.
                wrongCtrl = this._txtbServerUser;
                error = Res.Connections.InvalidServerUser;
            }
            else if (string.IsNullOrEmpty(this._txtbServerPwd.Text))
            {
                // The server password must also be non-empty.
                wrongCtrl = this._txtbServerPwd;
                error = Res.Connections.InvalidServerPwd;
            }
            else if (string.IsNullOrEmpty(this._txtbServerTimeout.Text) || !Int32.TryParse(this._txtbServerTimeout.Text, out number))
            {
                // Same parse rule as the port: "30" passes, "" or "3o" fails.
                wrongCtrl = this._txtbServerTimeout;
                error = Res.Connections.InvalidServerTimeout;
            }
            else if (this._cmbbProxyType.SelectedIndex > 0)
            {
                // Reached only when SelectedIndex is above 0; -1 (nothing selected) and 0 go to
                // the final else and skip every proxy check.
                if (string.IsNullOrEmpty(this._txtbProxyHost.Text))
                {
                    wrongCtrl = this._txtbProxyHost;
                    error = Res.Connections.InvalidProxyHost;
                }
                else if (string.IsNullOrEmpty(this._txtbProxyPort.Text) || !Int32.TryParse(this._txtbProxyPort.Text, out number))
                {
                    // Proxy port uses the same Int32 parse rule as the server port. Proxy user and
                    // password are never required.
                    wrongCtrl = this._txtbProxyPort;
                    error = Res.Connections.InvalidProxyPort;
                }
                else
                {
                    // All server fields and both proxy fields passed.
                    ok = true;
                }
            }
            else
            {
                // All server fields passed and no proxy is selected, so the proxy boxes are
                // ignored whatever they contain.
                ok = true;
            }

            if(!ok)
            {
                // Shows the message for the first failed check.
                UtilsUI.ShowException(error);
                // Puts the cursor in the box that failed, so the user can correct it directly.
                wrongCtrl.Focus();
            }

            return ok;
        }

		#endregion

		#region Event handlers

        /// <summary>
        /// Index 0 and -1 disable the proxy group; any later entry enables it. When InitControls
        /// sets the combo text and that changes the selection, this handler runs, so the group
        /// starts out matching the stored proxy type.
        /// </summary>
        private void CmbbProxyType_SelectedIndexChanged(object sender, EventArgs e)
        {
            _gboxProxy.Enabled = _cmbbProxyType.SelectedIndex > 0;
        }

        /// <summary>
        /// Stores the form values into m_connection and builds a separate connection from the
        /// resulting connection string. It connects on a thread-pool task so the dialog stays
        /// responsive. After the await, execution resumes on the UI thread, where the success
        /// message is shown. Any exception is caught and shown instead, including a FormatException
        /// from StoreProps on a non-numeric port or timeout.
        /// </summary>
        private async void BtnTest_Click(object sender, EventArgs e)
        {
            // Keeps the connection string from before this test, so the finally block can put it
            // back.
            var connectionString = m_connection.ConnectionString;

            FtpsClientConnection2 independentConnection = null;
            try
            {
                // Runs without IsValid, so unchecked field values reach the connection here;
                // conversion errors land in the catch below.
                StoreProps();

                // The test uses its own connection object rather than m_connection, so connecting
                // and closing do not touch the manager's own connection.
                independentConnection = (FtpsClientConnection2)UtilsUI.AcquireIndependentConnection(ConnectionManager);
                // Copies in the string that StoreProps just rebuilt, relying on the
                // ConnectionString read at the end of StoreProps.
                independentConnection.ConnectionString = m_connection.m_connectionString;
                // Connect blocks, so it runs off the UI thread; an exception thrown inside the
                // task is rethrown at the await and caught below.
                await System.Threading.Tasks.Task.Run(() => 
                {
                    ((BaseConnection)independentConnection).Connect();
                });
                // Reached only when Connect returned without throwing.
                MessageBox.Show(this, Res.Connections.TestConnectionMsg, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception f)
            {
                UtilsUI.ShowException(f);
            }
            finally
            {
                if (independentConnection != null)
                {
                    // Closes the test connection whether the connect succeeded or failed.
                    independentConnection.Close();
                }

                // The connection string is restored unless the dialog was accepted meanwhile,
                // including after a failed StoreProps or a failed connect, so a cancelled dialog
                // leaves the manager as it was.
                if (this.DialogResult != DialogResult.OK)
                {
                    m_connection.ConnectionString = connectionString;
                }
            }
        }

        /// <summary>
        /// Follows the same store, acquire and connect steps as BtnTest_Click, but synchronously:
        /// Connect runs on the UI thread. The object it returns is cast to IFtpClient and handed to
        /// an FtpBrowse window shown modally. Unlike the test, the earlier connection string is
        /// always put back, so browsing never leaves the form's values in the connection manager.
        /// </summary>
        private void BtnBrowse_Click(object sender, EventArgs e)
        {
            // Saved before StoreProps overwrites the connection's properties.
            var connectionString = m_connection.ConnectionString;

            FtpsClientConnection2 independentConnection = null;
            try
            {
                StoreProps();

                // A separate connection object, as in BtnTest_Click, so m_connection itself is
                // never connected by browsing.
                independentConnection = (FtpsClientConnection2)UtilsUI.AcquireIndependentConnection(ConnectionManager);
                independentConnection.ConnectionString = m_connection.m_connectionString;
                // The using block disposes the browse window once ShowDialog returns; the
                // connection is closed separately in the finally block.
                using (FtpBrowse frm = new FtpBrowse((IFtpClient)((BaseConnection)independentConnection).Connect()))
                {
                    // Sets the window title and the initial location text shown in the browse
                    // window.
                    frm.Text = "Check connection";
                    frm.SelectedLocation = Res.Connections.TestConnectionMsg;
                    // Modal with this form as owner, so the dialog waits until the browse window
                    // closes.
                    frm.ShowDialog(this);
                }
            }
            catch (Exception f)
            {
                // Failures in StoreProps, acquiring the connection, Connect or the browse window
                // are all shown the same way.
                UtilsUI.ShowException(f);
            }
            finally
            {
                if (independentConnection != null)
                {
                    // Closes the browse connection whatever happened above.
                    independentConnection.Close();
                }

                // Restored unconditionally, unlike BtnTest_Click, whatever the dialog result.
                m_connection.ConnectionString = connectionString;
            }
        }

        /// <summary>
        /// Copies each stored property into its control; it returns without changes if m_connection
        /// is null. Numbers are shown with ToString, so port 990 appears as "990". Combo selections
        /// are made by setting Text to the enum name, which picks the matching item added in Load.
        /// </summary>
        private void InitControls()
		{
            if(m_connection == null)
            {
                return;
            }

            // Selects the item whose text equals the stored connection type's name.
            _cmbConnectionType.Text = m_connection.ConnectionType.ToString();
            _txtbServerHost.Text = m_connection.ServerHost;
            _txtbServerPort.Text = m_connection.ServerPort.ToString();
            _txtbServerUser.Text = m_connection.ServerUser;
            _txtbServerPwd.Text = m_connection.ServerPassword;
            // The timeout is shown as plain seconds text, e.g. 30 becomes "30", matching what
            // IsValid and StoreProps parse.
            _txtbServerTimeout.Text = m_connection.ServerTimeout.ToString();
            
            _txtbCertificateFile.Text = m_connection.CertificateFile;
            _txtbCertificatePassword.Text = m_connection.CertificatePassword;

            // A non-empty LogFile means logging is on. StoreProps writes an empty string when the
            // box is unchecked, so the checked state survives a save and reload.
            _chkLogFile.Checked = !string.IsNullOrEmpty(m_connection.LogFile);
            _txtbLogFile.Text = m_connection.LogFile;
            // Runs the handler directly, so the path box and button follow the check box even when
            // setting Checked did not change its value and raised no event.
            ChkLogFile_CheckedChanged(null, null);
            _chkTransferBinary.Checked = m_connection.TransferBinary;
            _chkPassiveMode.Checked = m_connection.PassiveMode;
            _chkPassiveIgnoreAddress.Checked = m_connection.PassiveIgnoreAddress;
            _chkClearCommandChannel.Checked = m_connection.ClearCommandChannel;
            _chkClearDataChannel.Checked = m_connection.ClearDataChannel;

            // Setting the text selects the stored proxy type, and the resulting selection change
            // updates the proxy group's enabled state.
            _cmbbProxyType.Text = m_connection.ProxyType.ToString();
            _txtbProxyHost.Text = m_connection.ProxyHost;
            // The stored proxy port is shown even when no proxy is selected, so switching a proxy
            // on later starts from that value.
            _txtbProxyPort.Text = m_connection.ProxyPort.ToString();
            _txtbProxyUser.Text = m_connection.ProxyUser;
            _txtbProxyPwd.Text = m_connection.ProxyPassword;
        }

		/// <summary>
		/// Writes control values back to m_connection in the same groups InitControls reads them,
		/// and does nothing if m_connection is null. Both button handlers call it before reading
		/// the connection string. It assumes numeric text: Convert.ToInt32 throws FormatException
		/// on "" or "99a", which those handlers catch and show.
		/// </summary>
		protected override void StoreProps()
        {
            if(m_connection == null)
            {
                return;
            }

            // GetConnectionType falls back to Explicit when nothing is selected.
            m_connection.ConnectionType = GetConnectionType();
            m_connection.ServerHost = this._txtbServerHost.Text;
            // Throws on non-numeric text; IsValid rejects such text before this runs on OK, but
            // the button handlers call this without IsValid.
            m_connection.ServerPort = Convert.ToInt32(this._txtbServerPort.Text);
            m_connection.ServerUser = this._txtbServerUser.Text;
            m_connection.ServerPassword = this._txtbServerPwd.Text;
            // Same conversion rule as the port; a failure here leaves the fields above already
            // written to m_connection.
            m_connection.ServerTimeout = Convert.ToInt32(this._txtbServerTimeout.Text);

            m_connection.CertificateFile = _txtbCertificateFile.Text;
            m_connection.CertificatePassword = _txtbCertificatePassword.Text;

            // An unchecked box stores an empty string even when a path is typed, so the typed path
            // is dropped on save.
            m_connection.LogFile = _chkLogFile.Checked ? _txtbLogFile.Text : string.Empty;
            m_connection.TransferBinary = this._chkTransferBinary.Checked;
            m_connection.PassiveMode = this._chkPassiveMode.Checked;
            m_connection.PassiveIgnoreAddress = this._chkPassiveIgnoreAddress.Checked;
            m_connection.ClearCommandChannel = this._chkClearCommandChannel.Checked;
            m_connection.ClearDataChannel = this._chkClearDataChannel.Checked;

            // GetProxyType falls back to None when nothing is selected.
            m_connection.ProxyType = GetProxyType();
            // The proxy host is stored even when no proxy is selected.
            m_connection.ProxyHost = this._txtbProxyHost.Text;
            // The proxy port is converted only when a proxy is chosen. IsValid only checks this
            // field when a proxy type is selected.
            if (this._cmbbProxyType.SelectedIndex > 0)
            {
                m_connection.ProxyPort = Convert.ToInt32(this._txtbProxyPort.Text);
            }
            // User and password are stored whatever proxy type is selected.
            m_connection.ProxyUser = this._txtbProxyUser.Text;
            m_connection.ProxyPassword = this._txtbProxyPwd.Text;

            //ensure connection string is initialised
            var connectionString = m_connection.ConnectionString;
        }

        /// <summary>
        /// Returns Explicit when the combo text is empty, for example before any item is selected.
        /// Otherwise it parses the text, which is one of the names added in Load, so "Explicit"
        /// becomes ConnectionTypes.Explicit.
        /// </summary>
        private FtpsConnectionManager.ConnectionTypes GetConnectionType()
        {
            FtpsConnectionManager.ConnectionTypes connectionType = FtpsConnectionManager.ConnectionTypes.Explicit;
            if (!string.IsNullOrEmpty(this._cmbConnectionType.Text))
            {
                // Enum.Parse throws ArgumentException for a name that is not in the enum; the
                // DropDownList style limits the text to the listed names.
                connectionType = (FtpsConnectionManager.ConnectionTypes)Enum.Parse(typeof(FtpsConnectionManager.ConnectionTypes), this._cmbConnectionType.Text);
            }

            return connectionType;
        }

        /// <summary>
        /// Same rule as GetConnectionType, with ProxyTypes.None as the fallback for empty text.
        /// </summary>
        private FtpsConnectionManager.ProxyTypes GetProxyType()
        {
            FtpsConnectionManager.ProxyTypes proxyType = FtpsConnectionManager.ProxyTypes.None;
            if (!string.IsNullOrEmpty(this._cmbbProxyType.Text))
            {
                // Turns the combo text, such as "None", back into the ProxyTypes value whose name
                // it is.
                proxyType = (FtpsConnectionManager.ProxyTypes)Enum.Parse(typeof(FtpsConnectionManager.ProxyTypes), this._cmbbProxyType.Text);
            }

            return proxyType;
        }

        /// <summary>
        /// Opens the file dialog at the current certificate path and replaces the box text only
        /// when the user confirms with OK.
        /// </summary>
        private void BtnCertificateFile_Click(object sender, EventArgs e)
        {
            _openFileDialog.FileName = _txtbCertificateFile.Text;
            if (_openFileDialog.ShowDialog() == DialogResult.OK)
            {
                _txtbCertificateFile.Text = _openFileDialog.FileName;
            }
        }

        /// <summary>
        /// Same pattern as the certificate picker, but with a save dialog, so a log file that does
        /// not exist yet can be chosen.
        /// </summary>
        private void BtnBrowseLogFile_Click(object sender, EventArgs e)
        {
            _saveFileDialog.FileName = _txtbLogFile.Text;
            if (_saveFileDialog.ShowDialog() == DialogResult.OK)
            {
                _txtbLogFile.Text = _saveFileDialog.FileName;
            }
        }

        /// <summary>
        /// Enables the log path box and its browse button only while logging is checked.
        /// InitControls also calls it directly, with null arguments.
        /// </summary>
        private void ChkLogFile_CheckedChanged(object sender, EventArgs e)
        {
            _txtbLogFile.Enabled = _chkLogFile.Checked;
            _btnBrowseLogFile.Enabled = _chkLogFile.Checked;
        }

		#endregion
		
	}
}
