/*
 * Edits the settings of a Connection in an SSIS designer dialog with General, Security and Proxy
 * tabs. The constructor builds the controls and fills the culture list. On Load, BindProps copies
 * the connection's fields into the controls, and StoreProps copies them back, including before
 * every company lookup. Company names come from the server in two ways: Test Connection uses a
 * separate connection off the UI thread, and opening the company list uses the edited connection
 * itself. Cultures are held as display-name/code pairs, so the box shows display names while the
 * connection stores culture codes.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using System.Windows.Forms;
using Microsoft.DataWarehouse.Controls;
using Microsoft.SqlServer.Dts.Design;
using WelreRio.Dynamics.Gp;
using Connections = WelreRio.SqlServer.SSIS.Res.Connections;

namespace WelreRio.SqlServer.SSIS
{
	[HelpContext("http://www.vendor.example/ssis/dynamics-gp-connection")]
	internal sealed class GpConnectionManagerForm : BaseConnectionForm<Connection>
	{
		#region Windows Form Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnHelp = new System.Windows.Forms.Button();
			this.tpProxy = new System.Windows.Forms.TabPage();
			this.gbProxyServer = new System.Windows.Forms.GroupBox();
			this.nudProxyPort = new System.Windows.Forms.NumericUpDown();
			this.lblProxyPort = new System.Windows.Forms.Label();
			this.txtProxyHost = new System.Windows.Forms.TextBox();
			this.lblProxyHost = new System.Windows.Forms.Label();
			this.gbProxyLogon = new System.Windows.Forms.GroupBox();
			this.txtProxyPassword = new System.Windows.Forms.TextBox();
			this.lblProxyPassword = new System.Windows.Forms.Label();
			this.txtProxyUser = new System.Windows.Forms.TextBox();
			this.lblProxyUser = new System.Windows.Forms.Label();
			this.tpGeneral = new System.Windows.Forms.TabPage();
			this.gbService = new System.Windows.Forms.GroupBox();
			this.cboCompany = new System.Windows.Forms.ComboBox();
			this.lblCompany = new System.Windows.Forms.Label();
			this.txtServerHost = new System.Windows.Forms.TextBox();
			this.lblServerHost = new System.Windows.Forms.Label();
			this.nudServerTimeout = new System.Windows.Forms.NumericUpDown();
			this.lblTimeout = new System.Windows.Forms.Label();
			this.btnConnect = new System.Windows.Forms.Button();
			this.gbIntegrationLogon = new System.Windows.Forms.GroupBox();
			this.txtServerPassword = new System.Windows.Forms.TextBox();
			this.lblServerPassword = new System.Windows.Forms.Label();
			this.txtServerUser = new System.Windows.Forms.TextBox();
			this.lblServerUser = new System.Windows.Forms.Label();
			this.tabCntrlConnection = new System.Windows.Forms.TabControl();
			this.tpSecurity = new System.Windows.Forms.TabPage();
			this.txtRole = new System.Windows.Forms.TextBox();
			this.lblRole = new System.Windows.Forms.Label();
			this.cboCurrency = new System.Windows.Forms.ComboBox();
			this.lblCurrency = new System.Windows.Forms.Label();
			this.cboCulture = new System.Windows.Forms.ComboBox();
			this.lblCulture = new System.Windows.Forms.Label();
			this.txtWorkOnBehalf = new System.Windows.Forms.TextBox();
			this.lblWorkOnBehalf = new System.Windows.Forms.Label();
			this.gbServerLogon = new System.Windows.Forms.GroupBox();
			this.lblNoteLogon = new System.Windows.Forms.Label();
			this.lblNoteUsername = new System.Windows.Forms.Label();
			this.tpProxy.SuspendLayout();
			this.gbProxyServer.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.nudProxyPort)).BeginInit();
			this.gbProxyLogon.SuspendLayout();
			this.tpGeneral.SuspendLayout();
			this.gbService.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.nudServerTimeout)).BeginInit();
			this.gbIntegrationLogon.SuspendLayout();
			this.tabCntrlConnection.SuspendLayout();
			this.tpSecurity.SuspendLayout();
			this.gbServerLogon.SuspendLayout();
			this.SuspendLayout();
			// 
			// btnOK
			// 
			this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.Location = new System.Drawing.Point(185, 300);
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
			this.btnCancel.Location = new System.Drawing.Point(266, 300);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.TabIndex = 37;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// btnHelp
			// 
			this.btnHelp.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left))));
			this.btnHelp.Location = new System.Drawing.Point(10, 300);
			this.btnHelp.Name = "btnHelp";
			this.btnHelp.Size = new System.Drawing.Size(75, 23);
			this.btnHelp.TabIndex = 35;
			this.btnHelp.Text = "Help";
			this.btnHelp.UseVisualStyleBackColor = true;
			this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
			// 
			// tpProxy
			// 
			this.tpProxy.Controls.Add(this.gbProxyServer);
			this.tpProxy.Location = new System.Drawing.Point(4, 22);
			this.tpProxy.Name = "tpProxy";
			this.tpProxy.Size = new System.Drawing.Size(323, 254);
			this.tpProxy.TabIndex = 2;
			this.tpProxy.Text = "Proxy";
			this.tpProxy.UseVisualStyleBackColor = true;
			// 
			// gbProxyServer
			// 
			this.gbProxyServer.Controls.Add(this.nudProxyPort);
			this.gbProxyServer.Controls.Add(this.lblProxyPort);
			this.gbProxyServer.Controls.Add(this.txtProxyHost);
			this.gbProxyServer.Controls.Add(this.lblProxyHost);
			this.gbProxyServer.Controls.Add(this.gbProxyLogon);
			this.gbProxyServer.Location = new System.Drawing.Point(5, 15);
			this.gbProxyServer.Name = "gbProxyServer";
			this.gbProxyServer.Size = new System.Drawing.Size(309, 168);
			this.gbProxyServer.TabIndex = 26;
			this.gbProxyServer.TabStop = false;
			this.gbProxyServer.Text = "Server";
			// 
			// nudProxyPort
			// 
			this.nudProxyPort.Location = new System.Drawing.Point(243, 36);
			this.nudProxyPort.Maximum = new decimal(new int[] {
            65535,
            0,
            0,
            0});
			this.nudProxyPort.Name = "nudProxyPort";
			this.nudProxyPort.Size = new System.Drawing.Size(48, 21);
			this.nudProxyPort.TabIndex = 29;
			// 
			// lblProxyPort
			// 
			this.lblProxyPort.AutoSize = true;
			this.lblProxyPort.Location = new System.Drawing.Point(240, 20);
			this.lblProxyPort.Name = "lblProxyPort";
			this.lblProxyPort.Size = new System.Drawing.Size(31, 13);
			this.lblProxyPort.TabIndex = 28;
			this.lblProxyPort.Text = "Port";
			// 
			// txtProxyHost
			// 
			this.txtProxyHost.Location = new System.Drawing.Point(18, 36);
			this.txtProxyHost.Name = "txtProxyHost";
			this.txtProxyHost.Size = new System.Drawing.Size(219, 21);
			this.txtProxyHost.TabIndex = 27;
			// 
			// lblProxyHost
			// 
			this.lblProxyHost.AutoSize = true;
			this.lblProxyHost.Location = new System.Drawing.Point(15, 20);
			this.lblProxyHost.Name = "lblProxyHost";
			this.lblProxyHost.Size = new System.Drawing.Size(33, 13);
			this.lblProxyHost.TabIndex = 26;
			this.lblProxyHost.Text = "Host";
			// 
			// gbProxyLogon
			// 
			this.gbProxyLogon.Controls.Add(this.txtProxyPassword);
			this.gbProxyLogon.Controls.Add(this.lblProxyPassword);
			this.gbProxyLogon.Controls.Add(this.txtProxyUser);
			this.gbProxyLogon.Controls.Add(this.lblProxyUser);
			this.gbProxyLogon.Location = new System.Drawing.Point(18, 63);
			this.gbProxyLogon.Name = "gbProxyLogon";
			this.gbProxyLogon.Size = new System.Drawing.Size(273, 90);
			this.gbProxyLogon.TabIndex = 30;
			this.gbProxyLogon.TabStop = false;
			this.gbProxyLogon.Text = "Logon";
			// 
			// txtProxyPassword
			// 
			this.txtProxyPassword.Location = new System.Drawing.Point(83, 52);
			this.txtProxyPassword.Name = "txtProxyPassword";
			this.txtProxyPassword.Size = new System.Drawing.Size(170, 21);
			this.txtProxyPassword.TabIndex = 34;
			this.txtProxyPassword.UseSystemPasswordChar = true;
			// 
			// lblProxyPassword
			// 
			this.lblProxyPassword.AutoSize = true;
			this.lblProxyPassword.Location = new System.Drawing.Point(10, 55);
			this.lblProxyPassword.Name = "lblProxyPassword";
			this.lblProxyPassword.Size = new System.Drawing.Size(57, 13);
			this.lblProxyPassword.TabIndex = 33;
			this.lblProxyPassword.Text = "Password";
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
			this.lblProxyUser.Text = "User Name";
			// 
			// tpGeneral
			// 
			this.tpGeneral.Controls.Add(this.gbService);
			this.tpGeneral.Location = new System.Drawing.Point(4, 22);
			this.tpGeneral.Name = "tpGeneral";
			this.tpGeneral.Padding = new System.Windows.Forms.Padding(3);
			this.tpGeneral.Size = new System.Drawing.Size(323, 254);
			this.tpGeneral.TabIndex = 0;
			this.tpGeneral.Text = "General";
			this.tpGeneral.UseVisualStyleBackColor = true;
			// 
			// gbService
			// 
			this.gbService.Controls.Add(this.cboCompany);
			this.gbService.Controls.Add(this.lblCompany);
			this.gbService.Controls.Add(this.txtServerHost);
			this.gbService.Controls.Add(this.lblServerHost);
			this.gbService.Controls.Add(this.nudServerTimeout);
			this.gbService.Controls.Add(this.lblTimeout);
			this.gbService.Controls.Add(this.btnConnect);
			this.gbService.Controls.Add(this.gbIntegrationLogon);
			this.gbService.Location = new System.Drawing.Point(5, 15);
			this.gbService.Name = "gbService";
			this.gbService.Size = new System.Drawing.Size(309, 233);
			this.gbService.TabIndex = 3;
			this.gbService.TabStop = false;
			this.gbService.Text = "Server";
			// 
			// cboCompany
			// 
			this.cboCompany.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboCompany.FormattingEnabled = true;
			this.cboCompany.Location = new System.Drawing.Point(77, 167);
			this.cboCompany.Name = "cboCompany";
			this.cboCompany.Size = new System.Drawing.Size(214, 21);
			this.cboCompany.TabIndex = 12;
			this.cboCompany.DropDown += new System.EventHandler(this.cboCompany_DropDown);
			// 
			// lblCompany
			// 
			this.lblCompany.AutoSize = true;
			this.lblCompany.Location = new System.Drawing.Point(15, 170);
			this.lblCompany.Name = "lblCompany";
			this.lblCompany.Size = new System.Drawing.Size(56, 13);
			this.lblCompany.TabIndex = 11;
			this.lblCompany.Text = "Company";
			// 
			// txtServerHost
			// 
			this.txtServerHost.Location = new System.Drawing.Point(18, 41);
			this.txtServerHost.Name = "txtServerHost";
			this.txtServerHost.Size = new System.Drawing.Size(273, 21);
			this.txtServerHost.TabIndex = 5;
			// 
			// lblServerHost
			// 
			this.lblServerHost.AutoSize = true;
			this.lblServerHost.Location = new System.Drawing.Point(15, 25);
			this.lblServerHost.Name = "lblServerHost";
			this.lblServerHost.Size = new System.Drawing.Size(43, 13);
			this.lblServerHost.TabIndex = 4;
			this.lblServerHost.Text = "Server";
			// 
			// nudServerTimeout
			// 
			this.nudServerTimeout.Location = new System.Drawing.Point(105, 197);
			this.nudServerTimeout.Maximum = new decimal(new int[] {
            3600,
            0,
            0,
            0});
			this.nudServerTimeout.Name = "nudServerTimeout";
			this.nudServerTimeout.Size = new System.Drawing.Size(60, 21);
			this.nudServerTimeout.TabIndex = 14;
			// 
			// lblTimeout
			// 
			this.lblTimeout.AutoSize = true;
			this.lblTimeout.Location = new System.Drawing.Point(15, 199);
			this.lblTimeout.Name = "lblTimeout";
			this.lblTimeout.Size = new System.Drawing.Size(85, 13);
			this.lblTimeout.TabIndex = 13;
			this.lblTimeout.Text = "Timeout (sec)";
			// 
			// btnConnect
			// 
			this.btnConnect.Location = new System.Drawing.Point(189, 197);
			this.btnConnect.Name = "btnConnect";
			this.btnConnect.Size = new System.Drawing.Size(102, 23);
			this.btnConnect.TabIndex = 15;
			this.btnConnect.Text = "Test Connection";
			this.btnConnect.UseVisualStyleBackColor = true;
			this.btnConnect.Click += new System.EventHandler(this.btnConnect_Click);
			// 
			// gbIntegrationLogon
			// 
			this.gbIntegrationLogon.Controls.Add(this.txtServerPassword);
			this.gbIntegrationLogon.Controls.Add(this.lblServerPassword);
			this.gbIntegrationLogon.Controls.Add(this.txtServerUser);
			this.gbIntegrationLogon.Controls.Add(this.lblServerUser);
			this.gbIntegrationLogon.Location = new System.Drawing.Point(18, 68);
			this.gbIntegrationLogon.Name = "gbIntegrationLogon";
			this.gbIntegrationLogon.Size = new System.Drawing.Size(273, 90);
			this.gbIntegrationLogon.TabIndex = 6;
			this.gbIntegrationLogon.TabStop = false;
			this.gbIntegrationLogon.Text = "Logon";
			// 
			// txtServerPassword
			// 
			this.txtServerPassword.Location = new System.Drawing.Point(83, 52);
			this.txtServerPassword.Name = "txtServerPassword";
			this.txtServerPassword.Size = new System.Drawing.Size(170, 21);
			this.txtServerPassword.TabIndex = 10;
			this.txtServerPassword.UseSystemPasswordChar = true;
			// 
			// lblServerPassword
			// 
			this.lblServerPassword.AutoSize = true;
			this.lblServerPassword.Location = new System.Drawing.Point(10, 55);
			this.lblServerPassword.Name = "lblServerPassword";
			this.lblServerPassword.Size = new System.Drawing.Size(57, 13);
			this.lblServerPassword.TabIndex = 9;
			this.lblServerPassword.Text = "Password";
			// 
			// txtServerUser
			// 
			this.txtServerUser.Location = new System.Drawing.Point(83, 22);
			this.txtServerUser.Name = "txtServerUser";
			this.txtServerUser.Size = new System.Drawing.Size(170, 21);
			this.txtServerUser.TabIndex = 8;
			// 
			// lblServerUser
			// 
			this.lblServerUser.AutoSize = true;
			this.lblServerUser.Location = new System.Drawing.Point(10, 25);
			this.lblServerUser.Name = "lblServerUser";
			this.lblServerUser.Size = new System.Drawing.Size(62, 13);
			this.lblServerUser.TabIndex = 7;
			this.lblServerUser.Text = "User Name";
			// 
			// tabCntrlConnection
			// 
			this.tabCntrlConnection.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.tabCntrlConnection.Controls.Add(this.tpGeneral);
			this.tabCntrlConnection.Controls.Add(this.tpSecurity);
			this.tabCntrlConnection.Controls.Add(this.tpProxy);
			this.tabCntrlConnection.Location = new System.Drawing.Point(10, 9);
			this.tabCntrlConnection.Name = "tabCntrlConnection";
			this.tabCntrlConnection.SelectedIndex = 0;
			this.tabCntrlConnection.Size = new System.Drawing.Size(331, 280);
			this.tabCntrlConnection.TabIndex = 0;
			// 
			// tpSecurity
			// 
			this.tpSecurity.Controls.Add(this.txtRole);
			this.tpSecurity.Controls.Add(this.lblRole);
			this.tpSecurity.Controls.Add(this.cboCurrency);
			this.tpSecurity.Controls.Add(this.lblCurrency);
			this.tpSecurity.Controls.Add(this.cboCulture);
			this.tpSecurity.Controls.Add(this.lblCulture);
			this.tpSecurity.Controls.Add(this.lblWorkOnBehalf);
			this.tpSecurity.Controls.Add(this.txtWorkOnBehalf);
			this.tpSecurity.Location = new System.Drawing.Point(4, 22);
			this.tpSecurity.Name = "tpSecurity";
			this.tpSecurity.Padding = new System.Windows.Forms.Padding(3);
			this.tpSecurity.Size = new System.Drawing.Size(323, 254);
			this.tpSecurity.TabIndex = 3;
			this.tpSecurity.Text = "Security";
			this.tpSecurity.UseVisualStyleBackColor = true;
			// 
			// txtRole
			// 
			this.txtRole.Location = new System.Drawing.Point(115, 101);
			this.txtRole.Name = "txtRole";
			this.txtRole.Size = new System.Drawing.Size(200, 21);
			this.txtRole.TabIndex = 23;
			// 
			// lblRole
			// 
			this.lblRole.AutoSize = true;
			this.lblRole.Location = new System.Drawing.Point(62, 104);
			this.lblRole.Name = "lblRole";
			this.lblRole.Size = new System.Drawing.Size(45, 13);
			this.lblRole.TabIndex = 22;
			this.lblRole.Text = "Role";
			// 
			// cboCurrency
			// 
			this.cboCurrency.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboCurrency.FormattingEnabled = true;
			this.cboCurrency.Items.AddRange(new object[] {
            "Functional",
            "Originating"});
			this.cboCurrency.Location = new System.Drawing.Point(115, 74);
			this.cboCurrency.Name = "cboCurrency";
			this.cboCurrency.Size = new System.Drawing.Size(100, 21);
			this.cboCurrency.TabIndex = 21;
			// 
			// lblCurrency
			// 
			this.lblCurrency.AutoSize = true;
			this.lblCurrency.Location = new System.Drawing.Point(52, 77);
			this.lblCurrency.Name = "lblCurrency";
			this.lblCurrency.Size = new System.Drawing.Size(55, 13);
			this.lblCurrency.TabIndex = 20;
			this.lblCurrency.Text = "Currency";
			// 
			// cboCulture
			// 
			this.cboCulture.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cboCulture.FormattingEnabled = true;
			this.cboCulture.Location = new System.Drawing.Point(115, 47);
			this.cboCulture.Name = "cboCulture";
			this.cboCulture.Size = new System.Drawing.Size(200, 21);
			this.cboCulture.TabIndex = 19;
			// 
			// lblCulture
			// 
			this.lblCulture.AutoSize = true;
			this.lblCulture.Location = new System.Drawing.Point(61, 50);
			this.lblCulture.Name = "lblCulture";
			this.lblCulture.Size = new System.Drawing.Size(46, 13);
			this.lblCulture.TabIndex = 18;
			this.lblCulture.Text = "Culture";
			// 
			// txtWorkOnBehalf
			// 
			this.txtWorkOnBehalf.Location = new System.Drawing.Point(115, 20);
			this.txtWorkOnBehalf.Name = "txtWorkOnBehalf";
			this.txtWorkOnBehalf.Size = new System.Drawing.Size(200, 21);
			this.txtWorkOnBehalf.TabIndex = 17;
			// 
			// lblWorkOnBehalf
			// 
			this.lblWorkOnBehalf.AutoSize = true;
			this.lblWorkOnBehalf.Location = new System.Drawing.Point(6, 23);
			this.lblWorkOnBehalf.Name = "lblWorkOnBehalf";
			this.lblWorkOnBehalf.Size = new System.Drawing.Size(101, 13);
			this.lblWorkOnBehalf.TabIndex = 16;
			this.lblWorkOnBehalf.Text = "Work on Behalf Of";
			// 
			// gbServerLogon
			// 
			this.gbServerLogon.Controls.Add(this.lblNoteLogon);
			this.gbServerLogon.Controls.Add(this.lblNoteUsername);
			this.gbServerLogon.Location = new System.Drawing.Point(18, 63);
			this.gbServerLogon.Name = "gbServerLogon";
			this.gbServerLogon.Size = new System.Drawing.Size(273, 90);
			this.gbServerLogon.TabIndex = 30;
			this.gbServerLogon.TabStop = false;
			this.gbServerLogon.Text = "Logon";
			// 
			// lblNoteLogon
			// 
			this.lblNoteLogon.AutoSize = true;
			this.lblNoteLogon.Location = new System.Drawing.Point(10, 55);
			this.lblNoteLogon.Name = "lblNoteLogon";
			this.lblNoteLogon.Size = new System.Drawing.Size(56, 13);
			this.lblNoteLogon.TabIndex = 33;
			this.lblNoteLogon.Text = "Password";
			// 
			// lblNoteUsername
			// 
			this.lblNoteUsername.AutoSize = true;
			this.lblNoteUsername.Location = new System.Drawing.Point(10, 25);
			this.lblNoteUsername.Name = "lblNoteUsername";
			this.lblNoteUsername.Size = new System.Drawing.Size(61, 13);
			this.lblNoteUsername.TabIndex = 31;
			this.lblNoteUsername.Text = "User Name";
			// 
			// GpConnectionManagerForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.AcceptButton = this.btnOK;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(350, 330);
			this.Controls.Add(this.tabCntrlConnection);
			this.Controls.Add(this.btnHelp);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.Font = new System.Drawing.Font("Verdana", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "GpConnectionManagerForm";
			this.Text = DisplayName;
			this.Load += new System.EventHandler(this.GpConnectionManagerForm_Load);
			this.tpProxy.ResumeLayout(false);
			this.gbProxyServer.ResumeLayout(false);
			this.gbProxyServer.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.nudProxyPort)).EndInit();
			this.gbProxyLogon.ResumeLayout(false);
			this.gbProxyLogon.PerformLayout();
			this.tpGeneral.ResumeLayout(false);
			this.gbService.ResumeLayout(false);
			this.gbService.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.nudServerTimeout)).EndInit();
			this.gbIntegrationLogon.ResumeLayout(false);
			this.gbIntegrationLogon.PerformLayout();
			this.tabCntrlConnection.ResumeLayout(false);
			this.tpSecurity.ResumeLayout(false);
			this.tpSecurity.PerformLayout();
			this.gbServerLogon.ResumeLayout(false);
			this.gbServerLogon.PerformLayout();
			this.ResumeLayout(false);

		}
		#endregion Windows Form Designer generated code

		private Button btnOK;
		private Button btnCancel;
		private Button btnHelp;
		private TabPage tpProxy;
		private GroupBox gbProxyServer;
		private NumericUpDown nudProxyPort;
		private Label lblProxyPort;
		private TextBox txtProxyHost;
		private Label lblProxyHost;
		private GroupBox gbProxyLogon;
		private TextBox txtProxyPassword;
		private Label lblProxyPassword;
		private TextBox txtProxyUser;
		private Label lblProxyUser;
		private TabPage tpGeneral;
		private GroupBox gbService;
		private ComboBox cboCompany;
		private Label lblCompany;
		private TextBox txtServerHost;
		private Label lblServerHost;
		private NumericUpDown nudServerTimeout;
		private Label lblTimeout;
		private Button btnConnect;
		private GroupBox gbIntegrationLogon;
		private TextBox txtServerPassword;
		private Label lblServerPassword;
		private TextBox txtServerUser;
		private Label lblServerUser;
		private TabControl tabCntrlConnection;
		private GroupBox gbServerLogon;
		private Label lblNoteLogon;
		private Label lblNoteUsername;
		private TabPage tpSecurity;
		private ComboBox cboCulture;
		private Label lblCulture;
		private TextBox txtWorkOnBehalf;
		private Label lblWorkOnBehalf;
		private ComboBox cboCurrency;
		private Label lblCurrency;
		private TextBox txtRole;
		private Label lblRole;

		#region Ctor
		public GpConnectionManagerForm(Microsoft.SqlServer.Dts.Runtime.ConnectionManager connectionManager, IServiceProvider serviceProvider) :
			base(Connections.DynamicsIcon, Connections.GpBanner, BaseForm.OnLoadHandling.AutoScale, connectionManager, serviceProvider)
		{
			// Cultures are filled after InitializeComponent because cboCulture only exists once
			// the designer code has run.
			InitializeComponent();
			InitializeCultures();
		}
		#endregion Ctor

		/// <summary>
		/// The caller assigns Connection after constructing the form, so binding waits until Load
		/// rather than running in the constructor.
		/// </summary>
		private void GpConnectionManagerForm_Load(object sender, EventArgs e)
		{
			BindProps();
		}

		#region BaseConnectionForm<Connection> Members
		protected override bool IsValid()
		{
			// The checks run in order and stop at the first blank field, so only one message is
			// shown and focus moves to that field.
			bool ok = false;
			string strMsg = string.Empty;
			Control control = null;

			if (String.IsNullOrEmpty(txtServerHost.Text))
			{
				control = txtServerHost;
				strMsg = Connections.InvalidServerHost;
			}
			else if (String.IsNullOrEmpty(cboCompany.Text))
			{
				control = cboCompany;
				strMsg = Connections.InvalidOrganization;
			}
			else
				ok = true;

			if (!ok)
			{
				UtilsUI.ShowException(strMsg);
				control.Focus();
			}

			return ok;
		}

		/// <summary>
		/// Runs against a new Connection built from the form's current values, so m_connection is
		/// never connected by this test.
		/// </summary>
		private async void btnConnect_Click(object sender, EventArgs e)
		{
			var independentConnection = new Connection();
			string[] arrItems = null;
			StoreProps();
			independentConnection.ConnectionString = m_connection.ConnectionString;
			using (var waitCursor = new WaitCursor())
			{
				try
				{
					independentConnection.RetainSameConnection = false;
					// Only Connect runs on the thread pool; after the await, GetCompanies and
					// Close run back on the UI thread.
					await Task.Run(() => independentConnection.Connect());
					arrItems = independentConnection.GetCompanies();
					independentConnection.Close();
				}
				catch (Exception ex)
				{
					UtilsUI.ShowException(ex);
				}
			}
			// arrItems stays null when the connection fails, and the existing company list is then
			// left as it was.
			if (arrItems != null)
			{
				// The current text is kept and set again after refilling, so the same company is
				// selected if the new list contains it.
				var strEntryText = cboCompany.Text;
				cboCompany.Items.Clear();
				foreach (string strItem in arrItems)
					cboCompany.Items.Add(strItem);
				cboCompany.Text = strEntryText;
			}
		}
		#endregion BaseConnectionForm<Connection> Members

		#region Misc
		private void BindProps()
		{
			if (m_connection == null)
				return;

			txtServerHost.Text = m_connection.ServerHost;
			txtServerUser.Text = m_connection.ServerUser;
			txtServerPassword.Text = m_connection.ServerPassword;
			// The stored company is added as the only item because a DropDownList combo can only
			// show text that is in its list.
			cboCompany.Items.Add(m_connection.CompanyName);
			cboCompany.Text = m_connection.CompanyName;
			// NumericUpDown throws if the value is outside its range, so the stored timeout must
			// be 0–3600 and the proxy port 0–65535.
			nudServerTimeout.Value = m_connection.ServerTimeout;
			txtWorkOnBehalf.Text = m_connection.WorkOnBehalfOf;
			// The stored culture code is shown as its display name, and the matching entry in the
			// list is selected.
			cboCulture.Text = TranslateCultureNameCodeToDisplayName(m_connection.CultureName);
			cboCurrency.Text = m_connection.CurrencyType.ToString();
			txtRole.Text = m_connection.RoleId;
			txtProxyHost.Text = m_connection.ProxyHost;
			nudProxyPort.Value = m_connection.ProxyPort;
			txtProxyUser.Text = m_connection.ProxyUser;
			txtProxyPassword.Text = m_connection.ProxyPassword;
		}

		protected override void StoreProps()
		{
			if (m_connection == null)
				return;

			m_connection.ServerHost = txtServerHost.Text;
			m_connection.ServerUser = txtServerUser.Text;
			m_connection.ServerPassword = txtServerPassword.Text;
			m_connection.CompanyName = cboCompany.Text;
			m_connection.ServerTimeout = (int)nudServerTimeout.Value;
			m_connection.WorkOnBehalfOf = txtWorkOnBehalf.Text;
			m_connection.CultureName = TranslateDisplayToCultureNameCode(cboCulture.Text);
			// The currency text must name a CurrencyType member, as BindProps and the two fixed
			// items provide; empty text makes Enum.Parse throw.
			m_connection.CurrencyType = (WelreRio.Dynamics.Gp.Service.CurrencyType)Enum.Parse(typeof(WelreRio.Dynamics.Gp.Service.CurrencyType), cboCurrency.Text);
			m_connection.RoleId = txtRole.Text;
			m_connection.ProxyHost = txtProxyHost.Text;
			m_connection.ProxyPort = (int)nudProxyPort.Value;
			m_connection.ProxyUser = txtProxyUser.Text;
			m_connection.ProxyPassword = txtProxyPassword.Text;
			string str = m_connection.ConnectionString;
		}
		#endregion Misc

		#region Cultures
		/// <summary>
		/// The first entry is a blank pair whose Key and Value are null, so the box can show no
		/// culture. Every other entry pairs a CultureInfo display name (Key, shown via
		/// DisplayMember) with its Name code (Value).
		/// </summary>
		private void InitializeCultures()
		{
			// add the empty default item
			cboCulture.Items.Add(new System.Collections.DictionaryEntry());
			cboCulture.DisplayMember = "Key";
			foreach (System.Globalization.CultureInfo ci in System.Globalization.CultureInfo.GetCultures(System.Globalization.CultureTypes.AllCultures))
			{
				System.Collections.DictionaryEntry newItem = new System.Collections.DictionaryEntry();
				newItem.Key = ci.DisplayName;
				newItem.Value = ci.Name;
				cboCulture.Items.Add(newItem);
			}
		}

		/// <summary>
		/// Scans every entry and compares codes case-insensitively, so "en-us" finds the "en-US"
		/// entry's display name. Entries with an empty code, including the blank first one, are
		/// skipped, and an unknown code yields an empty string.
		/// </summary>
		private string TranslateCultureNameCodeToDisplayName(string value)
		{
			string display = string.Empty;
			if (string.IsNullOrEmpty(value))
				return display;
			foreach (System.Collections.DictionaryEntry item in cboCulture.Items)
			{
				string cultureName = (string)item.Value;
				if (!string.IsNullOrEmpty(cultureName))
					if (cultureName.Equals(value, StringComparison.OrdinalIgnoreCase))
						display = (string)item.Key;
			}
			return display;
		}

		private string TranslateDisplayToCultureNameCode(string value)
		{
			if (string.IsNullOrEmpty(value))
				return string.Empty;
			// The text itself is not looked up: the code comes from the selected entry. This works
			// because choosing an item sets both the text and SelectedIndex.
			return (string)((System.Collections.DictionaryEntry)cboCulture.Items[cboCulture.SelectedIndex]).Value;
		}

		/// <summary>
		/// This lookup runs synchronously on the UI thread, using m_connection itself, after
		/// StoreProps has pushed the form's values into it.
		/// </summary>
		private void cboCompany_DropDown(object sender, EventArgs e)
		{
			string[] arrItems = null;

			var connectionString = m_connection.ConnectionString;
			connectionString = m_connection.m_connectionString;

			StoreProps();
			using (var waitCursor = new WaitCursor())
			{
				try
				{
					m_connection.RetainSameConnection = false;
					m_connection.Connect();
					arrItems = m_connection.GetCompanies();
					m_connection.Close();
				}
				catch (Exception ex)
				{
					UtilsUI.ShowException(ex);
				}
				finally
				{
					// Assigns back the string read from m_connectionString before StoreProps ran,
					// whether or not the lookup succeeded.
					m_connection.ConnectionString = connectionString;
				}
			}
			if (arrItems != null)
			{
				var strEntryText = cboCompany.Text;
				cboCompany.Items.Clear();
				foreach (string strItem in arrItems)
					cboCompany.Items.Add(strItem);
				cboCompany.Text = strEntryText;
			}
		}
		#endregion Cultures
	}
}
