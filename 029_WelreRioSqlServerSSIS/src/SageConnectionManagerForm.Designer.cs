namespace WelreRio.SqlServer.SSIS
{
	using Microsoft.SqlServer.Dts.Runtime;
	using System;
	using System.ComponentModel;
	using System.Drawing;
	using System.Windows.Forms;

	internal partial class SageConnectionManagerForm : BaseConnectionForm<WelreRio.Sage.Connection>
	{
		private Button btnOK;
		private Button btnCancel;
		private TabPage tabProxy;
		private GroupBox gbProxyServer;
		private NumericUpDown numProxyPort;
		private Label lblProxyPort;
		private TextBox txtProxyHost;
		private Label lblProxyHost;
		private GroupBox gbProxyAuthentication;
		private TextBox txtProxyPassword;
		private Label lblProxyPassword;
		private TextBox txtProxyUser;
		private Label lblProxyUser;
		private TabPage tabServer;
		private GroupBox gbServerInformation;
		private NumericUpDown numServerTimeout;
		private Label lblServerTimeout;
		private Button btnTokenC;
		private GroupBox gbAuthentication;
		private TextBox txtServerPassword;
		private Label lblServerPassword;
		private TextBox txtServerUser;
		private Label lblServerUser;
		private TabControl tabControl;
		private GroupBox gbConnectionInformation;
		private Label lblPassword;
		private Label lblUser;
		private Label lblServerHost;
		private TextBox txtServerHost;
		private TextBox txtDataSet;
		private Label lblDataSet;
		private TextBox txtContract;
		private Label lblContract;
		private TextBox txtApplication;
		private Label lblApplication;
		private Button btnHelp;
		private void InitializeComponent() {
			btnOK = new Button();
			this.btnCancel = new Button();
			this.btnHelp = new Button();
			this.tabProxy = new TabPage();
			this.gbProxyServer = new GroupBox();
			this.numProxyPort = new NumericUpDown();
			this.lblProxyPort = new Label();
			this.txtProxyHost = new TextBox();
			this.lblProxyHost = new Label();
			this.gbProxyAuthentication = new GroupBox();
			this.txtProxyPassword = new TextBox();
			this.lblProxyPassword = new Label();
			this.txtProxyUser = new TextBox();
			this.lblProxyUser = new Label();
			this.tabServer = new TabPage();
			this.gbServerInformation = new GroupBox();
			this.txtDataSet = new TextBox();
			this.lblDataSet = new Label();
			this.txtContract = new TextBox();
			this.lblContract = new Label();
			this.txtApplication = new TextBox();
			this.lblApplication = new Label();
			this.txtServerHost = new TextBox();
			this.lblServerHost = new Label();
			this.numServerTimeout = new NumericUpDown();
			this.lblServerTimeout = new Label();
			this.btnTokenC = new Button();
			this.gbAuthentication = new GroupBox();
			this.txtServerPassword = new TextBox();
			this.lblServerPassword = new Label();
			this.txtServerUser = new TextBox();
			this.lblServerUser = new Label();
			this.tabControl = new TabControl();
			this.gbConnectionInformation = new GroupBox();
			this.lblPassword = new Label();
			this.lblUser = new Label();
			this.tabProxy.SuspendLayout();
			this.gbProxyServer.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)this.numProxyPort).BeginInit();
			this.gbProxyAuthentication.SuspendLayout();
			this.tabServer.SuspendLayout();
			this.gbServerInformation.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)this.numServerTimeout).BeginInit();
			this.gbAuthentication.SuspendLayout();
			this.tabControl.SuspendLayout();
			this.gbConnectionInformation.SuspendLayout();
			this.SuspendLayout();
			// 
			// btnOK
			// 
			btnOK.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
			btnOK.DialogResult = DialogResult.OK;
			btnOK.Location = new Point(185, 316);
			btnOK.Name = "btnOK";
			btnOK.Size = new Size(75, 23);
			btnOK.TabIndex = 36;
			btnOK.Text = "OK";
			btnOK.UseVisualStyleBackColor = true;
			btnOK.Click += new EventHandler(btnOK_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
			this.btnCancel.DialogResult = DialogResult.Cancel;
			this.btnCancel.Location = new Point(266, 316);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new Size(75, 23);
			this.btnCancel.TabIndex = 37;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			this.btnCancel.Click += new EventHandler(btnCancel_Click);
			// 
			// btnHelp
			// 
			this.btnHelp.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
			this.btnHelp.Location = new Point(10, 316);
			this.btnHelp.Name = "btnHelp";
			this.btnHelp.Size = new Size(75, 23);
			this.btnHelp.TabIndex = 35;
			this.btnHelp.Text = "Help";
			this.btnHelp.UseVisualStyleBackColor = true;
			this.btnHelp.Click += new EventHandler(btnHelp_Click);
			// 
			// tabProxy
			// 
			this.tabProxy.Controls.Add(this.gbProxyServer);
			this.tabProxy.Location = new Point(4, 22);
			this.tabProxy.Name = "tabProxy";
			this.tabProxy.Size = new Size(323, 270);
			this.tabProxy.TabIndex = 2;
			this.tabProxy.Text = "Proxy";
			this.tabProxy.UseVisualStyleBackColor = true;
			// 
			// gbProxyServer
			// 
			this.gbProxyServer.Controls.Add(this.numProxyPort);
			this.gbProxyServer.Controls.Add(this.lblProxyPort);
			this.gbProxyServer.Controls.Add(this.txtProxyHost);
			this.gbProxyServer.Controls.Add(this.lblProxyHost);
			this.gbProxyServer.Controls.Add(this.gbProxyAuthentication);
			this.gbProxyServer.Location = new Point(5, 15);
			this.gbProxyServer.Name = "gbProxyServer";
			this.gbProxyServer.Size = new Size(309, 168);
			this.gbProxyServer.TabIndex = 26;
			this.gbProxyServer.TabStop = false;
			this.gbProxyServer.Text = "Server";
			// 
			// numProxyPort
			// 
			this.numProxyPort.Location = new Point(243, 36);
			this.numProxyPort.Maximum = new decimal(new int[] {
            65535,
            0,
            0,
            0});
			this.numProxyPort.Name = "numProxyPort";
			this.numProxyPort.Size = new Size(48, 21);
			this.numProxyPort.TabIndex = 29;
			// 
			// lblProxyPort
			// 
			this.lblProxyPort.AutoSize = true;
			this.lblProxyPort.Location = new Point(240, 20);
			this.lblProxyPort.Name = "lblProxyPort";
			this.lblProxyPort.Size = new Size(31, 13);
			this.lblProxyPort.TabIndex = 28;
			this.lblProxyPort.Text = "Port";
			// 
			// txtProxyHost
			// 
			this.txtProxyHost.Location = new Point(18, 36);
			this.txtProxyHost.Name = "txtProxyHost";
			this.txtProxyHost.Size = new Size(219, 21);
			this.txtProxyHost.TabIndex = 27;
			// 
			// lblProxyHost
			// 
			this.lblProxyHost.AutoSize = true;
			this.lblProxyHost.Location = new Point(15, 20);
			this.lblProxyHost.Name = "lblProxyHost";
			this.lblProxyHost.Size = new Size(33, 13);
			this.lblProxyHost.TabIndex = 26;
			this.lblProxyHost.Text = "Host";
			// 
			// gbProxyAuthentication
			// 
			this.gbProxyAuthentication.Controls.Add(this.txtProxyPassword);
			this.gbProxyAuthentication.Controls.Add(this.lblProxyPassword);
			this.gbProxyAuthentication.Controls.Add(this.txtProxyUser);
			this.gbProxyAuthentication.Controls.Add(this.lblProxyUser);
			this.gbProxyAuthentication.Location = new Point(18, 63);
			this.gbProxyAuthentication.Name = "gbProxyAuthentication";
			this.gbProxyAuthentication.Size = new Size(273, 90);
			this.gbProxyAuthentication.TabIndex = 30;
			this.gbProxyAuthentication.TabStop = false;
			this.gbProxyAuthentication.Text = "Authentication";
			// 
			// txtProxyPassword
			// 
			this.txtProxyPassword.Location = new Point(83, 52);
			this.txtProxyPassword.Name = "txtProxyPassword";
			this.txtProxyPassword.Size = new Size(170, 21);
			this.txtProxyPassword.TabIndex = 34;
			this.txtProxyPassword.UseSystemPasswordChar = true;
			// 
			// lblProxyPassword
			// 
			this.lblProxyPassword.AutoSize = true;
			this.lblProxyPassword.Location = new Point(10, 55);
			this.lblProxyPassword.Name = "lblProxyPassword";
			this.lblProxyPassword.Size = new Size(57, 13);
			this.lblProxyPassword.TabIndex = 33;
			this.lblProxyPassword.Text = "Password";
			// 
			// txtProxyUser
			// 
			this.txtProxyUser.Location = new Point(83, 22);
			this.txtProxyUser.Name = "txtProxyUser";
			this.txtProxyUser.Size = new Size(170, 21);
			this.txtProxyUser.TabIndex = 32;
			// 
			// lblProxyUser
			// 
			this.lblProxyUser.AutoSize = true;
			this.lblProxyUser.Location = new Point(10, 25);
			this.lblProxyUser.Name = "lblProxyUser";
			this.lblProxyUser.Size = new Size(62, 13);
			this.lblProxyUser.TabIndex = 31;
			this.lblProxyUser.Text = "User name";
			// 
			// tabServer
			// 
			this.tabServer.Controls.Add(this.gbServerInformation);
			this.tabServer.Location = new Point(4, 22);
			this.tabServer.Name = "tabServer";
			this.tabServer.Padding = new Padding(3);
			this.tabServer.Size = new Size(323, 270);
			this.tabServer.TabIndex = 0;
			this.tabServer.Text = "Server";
			this.tabServer.UseVisualStyleBackColor = true;
			// 
			// gbServerInformation
			// 
			this.gbServerInformation.Anchor = ((AnchorStyles)(((AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left) | AnchorStyles.Right)));
			this.gbServerInformation.Controls.Add(this.txtDataSet);
			this.gbServerInformation.Controls.Add(this.lblDataSet);
			this.gbServerInformation.Controls.Add(this.txtContract);
			this.gbServerInformation.Controls.Add(this.lblContract);
			this.gbServerInformation.Controls.Add(this.txtApplication);
			this.gbServerInformation.Controls.Add(this.lblApplication);
			this.gbServerInformation.Controls.Add(this.txtServerHost);
			this.gbServerInformation.Controls.Add(this.lblServerHost);
			this.gbServerInformation.Controls.Add(this.numServerTimeout);
			this.gbServerInformation.Controls.Add(this.lblServerTimeout);
			this.gbServerInformation.Controls.Add(this.btnTokenC);
			this.gbServerInformation.Controls.Add(this.gbAuthentication);
			this.gbServerInformation.Location = new Point(5, 15);
			this.gbServerInformation.Name = "gbServerInformation";
			this.gbServerInformation.Size = new Size(309, 249);
			this.gbServerInformation.TabIndex = 3;
			this.gbServerInformation.TabStop = false;
			this.gbServerInformation.Text = "Server";
			// 
			// txtDataSet
			// 
			this.txtDataSet.Location = new Point(206, 81);
			this.txtDataSet.Name = "txtDataSet";
			this.txtDataSet.Size = new Size(85, 21);
			this.txtDataSet.TabIndex = 11;
			// 
			// lblDataSet
			// 
			this.lblDataSet.AutoSize = true;
			this.lblDataSet.Location = new Point(203, 65);
			this.lblDataSet.Name = "lblDataSet";
			this.lblDataSet.Size = new Size(50, 13);
			this.lblDataSet.TabIndex = 10;
			this.lblDataSet.Text = "Data";
			// 
			// txtContract
			// 
			this.txtContract.Location = new Point(113, 81);
			this.txtContract.Name = "txtContract";
			this.txtContract.Size = new Size(85, 21);
			this.txtContract.TabIndex = 9;
			// 
			// lblContract
			// 
			this.lblContract.AutoSize = true;
			this.lblContract.Location = new Point(112, 65);
			this.lblContract.Name = "lblContract";
			this.lblContract.Size = new Size(53, 13);
			this.lblContract.TabIndex = 8;
			this.lblContract.Text = "Contract";
			// 
			// txtApplication
			// 
			this.txtApplication.Location = new Point(18, 81);
			this.txtApplication.Name = "txtApplication";
			this.txtApplication.Size = new Size(85, 21);
			this.txtApplication.TabIndex = 7;
			// 
			// lblApplication
			// 
			this.lblApplication.AutoSize = true;
			this.lblApplication.Location = new Point(15, 65);
			this.lblApplication.Name = "lblApplication";
			this.lblApplication.Size = new Size(63, 13);
			this.lblApplication.TabIndex = 6;
			this.lblApplication.Text = "Application";
			// 
			// txtServerHost
			// 
			this.txtServerHost.Location = new Point(18, 41);
			this.txtServerHost.Name = "txtServerHost";
			this.txtServerHost.Size = new Size(273, 21);
			this.txtServerHost.TabIndex = 5;
			// 
			// lblServerHost
			// 
			this.lblServerHost.AutoSize = true;
			this.lblServerHost.Location = new Point(15, 25);
			this.lblServerHost.Name = "lblServerHost";
			this.lblServerHost.Size = new Size(43, 13);
			this.lblServerHost.TabIndex = 4;
			this.lblServerHost.Text = "Host";
			// 
			// numServerTimeout
			// 
			this.numServerTimeout.Location = new Point(105, 213);
			this.numServerTimeout.Maximum = new decimal(new int[] {
            3600,
            0,
            0,
            0});
			this.numServerTimeout.Name = "numServerTimeout";
			this.numServerTimeout.Size = new Size(60, 21);
			this.numServerTimeout.TabIndex = 18;
			// 
			// lblServerTimeout
			// 
			this.lblServerTimeout.AutoSize = true;
			this.lblServerTimeout.Location = new Point(15, 215);
			this.lblServerTimeout.Name = "lblServerTimeout";
			this.lblServerTimeout.Size = new Size(85, 13);
			this.lblServerTimeout.TabIndex = 17;
			this.lblServerTimeout.Text = "Timeout (seconds)";
			// 
			// btnTokenC
			// 
			this.btnTokenC.Location = new Point(189, 210);
			this.btnTokenC.Name = "btnTokenC";
			this.btnTokenC.Size = new Size(102, 23);
			this.btnTokenC.TabIndex = 19;
			this.btnTokenC.Text = "Test Connection";
			this.btnTokenC.UseVisualStyleBackColor = true;
			this.btnTokenC.Click += new EventHandler(btnStringC_Click);
			// 
			// gbAuthentication
			// 
			this.gbAuthentication.Controls.Add(this.txtServerPassword);
			this.gbAuthentication.Controls.Add(this.lblServerPassword);
			this.gbAuthentication.Controls.Add(this.txtServerUser);
			this.gbAuthentication.Controls.Add(this.lblServerUser);
			this.gbAuthentication.Location = new Point(18, 108);
			this.gbAuthentication.Name = "gbAuthentication";
			this.gbAuthentication.Size = new Size(273, 90);
			this.gbAuthentication.TabIndex = 12;
			this.gbAuthentication.TabStop = false;
			this.gbAuthentication.Text = "Authentication";
			// 
			// txtServerPassword
			// 
			this.txtServerPassword.Location = new Point(83, 52);
			this.txtServerPassword.Name = "txtServerPassword";
			this.txtServerPassword.Size = new Size(170, 21);
			this.txtServerPassword.TabIndex = 16;
			this.txtServerPassword.UseSystemPasswordChar = true;
			// 
			// lblServerPassword
			// 
			this.lblServerPassword.AutoSize = true;
			this.lblServerPassword.Location = new Point(10, 55);
			this.lblServerPassword.Name = "lblServerPassword";
			this.lblServerPassword.Size = new Size(57, 13);
			this.lblServerPassword.TabIndex = 15;
			this.lblServerPassword.Text = "Password";
			// 
			// txtServerUser
			// 
			this.txtServerUser.Location = new Point(83, 22);
			this.txtServerUser.Name = "txtServerUser";
			this.txtServerUser.Size = new Size(170, 21);
			this.txtServerUser.TabIndex = 14;
			// 
			// lblServerUser
			// 
			this.lblServerUser.AutoSize = true;
			this.lblServerUser.Location = new Point(10, 25);
			this.lblServerUser.Name = "lblServerUser";
			this.lblServerUser.Size = new Size(62, 13);
			this.lblServerUser.TabIndex = 13;
			this.lblServerUser.Text = "User name";
			// 
			// tabControl
			// 
			this.tabControl.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom) 
            | AnchorStyles.Left) 
            | AnchorStyles.Right)));
			this.tabControl.Controls.Add(this.tabServer);
			this.tabControl.Controls.Add(this.tabProxy);
			this.tabControl.Location = new Point(10, 9);
			this.tabControl.Name = "tabControl";
			this.tabControl.SelectedIndex = 0;
			this.tabControl.Size = new Size(331, 296);
			this.tabControl.TabIndex = 0;
			// 
			// gbConnectionInformation
			// 
			this.gbConnectionInformation.Controls.Add(this.lblPassword);
			this.gbConnectionInformation.Controls.Add(this.lblUser);
			this.gbConnectionInformation.Location = new Point(18, 63);
			this.gbConnectionInformation.Name = "gbConnectionInformation";
			this.gbConnectionInformation.Size = new Size(273, 90);
			this.gbConnectionInformation.TabIndex = 30;
			this.gbConnectionInformation.TabStop = false;
			this.gbConnectionInformation.Text = "Authentication";
			// 
			// lblPassword
			// 
			this.lblPassword.AutoSize = true;
			this.lblPassword.Location = new Point(10, 55);
			this.lblPassword.Name = "lblPassword";
			this.lblPassword.Size = new Size(56, 13);
			this.lblPassword.TabIndex = 33;
			this.lblPassword.Text = "Password";
			// 
			// lblUser
			// 
			this.lblUser.AutoSize = true;
			this.lblUser.Location = new Point(10, 25);
			this.lblUser.Name = "lblUser";
			this.lblUser.Size = new Size(61, 13);
			this.lblUser.TabIndex = 31;
			this.lblUser.Text = "User name";
			// 
			// SageConnectionManagerForm
			// 
			this.AutoScaleDimensions = new SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.AcceptButton = btnOK;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new Size(350, 346);
			this.Controls.Add(this.tabControl);
			this.Controls.Add(this.btnHelp);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(btnOK);
			this.Font = new Font(this.Font.FontFamily, 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
			this.FormBorderStyle = FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "SageConnectionManagerForm";
			this.Text = DisplayName;
			this.Load += (s, ev)=> LoadProps();
			this.tabProxy.ResumeLayout(false);
			this.gbProxyServer.ResumeLayout(false);
			this.gbProxyServer.PerformLayout();
			((System.ComponentModel.ISupportInitialize)this.numProxyPort).EndInit();
			this.gbProxyAuthentication.ResumeLayout(false);
			this.gbProxyAuthentication.PerformLayout();
			this.tabServer.ResumeLayout(false);
			this.gbServerInformation.ResumeLayout(false);
			this.gbServerInformation.PerformLayout();
			((System.ComponentModel.ISupportInitialize)this.numServerTimeout).EndInit();
			this.gbAuthentication.ResumeLayout(false);
			this.gbAuthentication.PerformLayout();
			this.tabControl.ResumeLayout(false);
			this.gbConnectionInformation.ResumeLayout(false);
			this.gbConnectionInformation.PerformLayout();
			this.ResumeLayout(false);
			}
	}
}
