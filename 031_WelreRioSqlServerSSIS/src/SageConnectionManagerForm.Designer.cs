using System.Windows.Forms;
namespace WelreRio.SqlServer.SSIS
{
	sealed partial class SageConnectionManagerForm
	{
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.TabPage proxyTabPage;
		private System.Windows.Forms.GroupBox proxySettingsGroupBox;
		private System.Windows.Forms.NumericUpDown numProxyPort;
		private System.Windows.Forms.Label proxyPortLabel;
		private System.Windows.Forms.TextBox tbProxyHost;
		private System.Windows.Forms.Label proxyHostLabel;
		private System.Windows.Forms.GroupBox proxyAuthGroupBox;
		private System.Windows.Forms.TextBox m_tbProxyPassword;
		private System.Windows.Forms.Label proxyPasswordLabel;
		private System.Windows.Forms.TextBox tbProxyUser;
		private System.Windows.Forms.Label proxyUserLabel;
		private System.Windows.Forms.TabPage generalTabPage;
		private System.Windows.Forms.GroupBox generalGroupBox;
		private System.Windows.Forms.NumericUpDown numServerTimeout;
		private System.Windows.Forms.Label serverTimeoutLabel;
		private System.Windows.Forms.Button btnTestConnection;
		private System.Windows.Forms.GroupBox serverAuthGroupBox;
		private System.Windows.Forms.TextBox tbServerPassword;
		private System.Windows.Forms.Label serverPasswordLabel;
		private System.Windows.Forms.TextBox tbServerUser;
		private System.Windows.Forms.Label serverUserLabel;
		private System.Windows.Forms.TextBox tbServerHost;
		private System.Windows.Forms.Label serverHostLabel;
		private System.Windows.Forms.TabControl tabControl1;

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
      this.proxyTabPage = new System.Windows.Forms.TabPage();
      this.proxySettingsGroupBox = new System.Windows.Forms.GroupBox();
      this.numProxyPort = new System.Windows.Forms.NumericUpDown();
      this.proxyPortLabel = new System.Windows.Forms.Label();
      this.tbProxyHost = new System.Windows.Forms.TextBox();
      this.proxyHostLabel = new System.Windows.Forms.Label();
      this.proxyAuthGroupBox = new System.Windows.Forms.GroupBox();
      this.tbProxyUser = new System.Windows.Forms.TextBox();
      this.proxyUserLabel = new System.Windows.Forms.Label();
      this.m_tbProxyPassword = new System.Windows.Forms.TextBox();
      this.proxyPasswordLabel = new System.Windows.Forms.Label();
      this.generalTabPage = new System.Windows.Forms.TabPage();
      this.generalGroupBox = new System.Windows.Forms.GroupBox();
      this.tbContract = new System.Windows.Forms.TextBox();
      this.label2 = new System.Windows.Forms.Label();
      this.tbApplication = new System.Windows.Forms.TextBox();
      this.label1 = new System.Windows.Forms.Label();
      this.tbDataSet = new System.Windows.Forms.TextBox();
      this.label3 = new System.Windows.Forms.Label();
      this.numServerTimeout = new System.Windows.Forms.NumericUpDown();
      this.serverTimeoutLabel = new System.Windows.Forms.Label();
      this.btnTestConnection = new System.Windows.Forms.Button();
      this.serverAuthGroupBox = new System.Windows.Forms.GroupBox();
      this.tbServerUser = new System.Windows.Forms.TextBox();
      this.serverUserLabel = new System.Windows.Forms.Label();
      this.tbServerPassword = new System.Windows.Forms.TextBox();
      this.serverPasswordLabel = new System.Windows.Forms.Label();
      this.tbServerHost = new System.Windows.Forms.TextBox();
      this.serverHostLabel = new System.Windows.Forms.Label();
      this.tabControl1 = new System.Windows.Forms.TabControl();
      this.groupBox1 = new System.Windows.Forms.GroupBox();
      this.label5 = new System.Windows.Forms.Label();
      this.label6 = new System.Windows.Forms.Label();
      this.proxyTabPage.SuspendLayout();
      this.proxySettingsGroupBox.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.numProxyPort)).BeginInit();
      this.proxyAuthGroupBox.SuspendLayout();
      this.generalTabPage.SuspendLayout();
      this.generalGroupBox.SuspendLayout();
      ((System.ComponentModel.ISupportInitialize)(this.numServerTimeout)).BeginInit();
      this.serverAuthGroupBox.SuspendLayout();
      this.tabControl1.SuspendLayout();
      this.groupBox1.SuspendLayout();
      this.SuspendLayout();
      // 
      // btnOK
      // 
      this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
      this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
      this.btnOK.Location = new System.Drawing.Point(185, 316);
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
      this.btnCancel.Location = new System.Drawing.Point(266, 316);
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
      this.btnHelp.Location = new System.Drawing.Point(10, 316);
      this.btnHelp.Name = "btnHelp";
      this.btnHelp.Size = new System.Drawing.Size(75, 23);
      this.btnHelp.TabIndex = 35;
      this.btnHelp.Text = "Help";
      this.btnHelp.UseVisualStyleBackColor = true;
      this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
      // 
      // proxyTabPage
      // 
      this.proxyTabPage.Controls.Add(this.proxySettingsGroupBox);
      this.proxyTabPage.Location = new System.Drawing.Point(4, 22);
      this.proxyTabPage.Name = "proxyTabPage";
      this.proxyTabPage.Size = new System.Drawing.Size(323, 270);
      this.proxyTabPage.TabIndex = 2;
      this.proxyTabPage.Text = "Proxy";
      this.proxyTabPage.UseVisualStyleBackColor = true;
      // 
      // proxySettingsGroupBox
      // 
      this.proxySettingsGroupBox.Controls.Add(this.numProxyPort);
      this.proxySettingsGroupBox.Controls.Add(this.proxyPortLabel);
      this.proxySettingsGroupBox.Controls.Add(this.tbProxyHost);
      this.proxySettingsGroupBox.Controls.Add(this.proxyHostLabel);
      this.proxySettingsGroupBox.Controls.Add(this.proxyAuthGroupBox);
      this.proxySettingsGroupBox.Location = new System.Drawing.Point(5, 15);
      this.proxySettingsGroupBox.Name = "proxySettingsGroupBox";
      this.proxySettingsGroupBox.Size = new System.Drawing.Size(309, 168);
      this.proxySettingsGroupBox.TabIndex = 26;
      this.proxySettingsGroupBox.TabStop = false;
      this.proxySettingsGroupBox.Text = "Proxy Settings";
      // 
      // numProxyPort
      // 
      this.numProxyPort.Location = new System.Drawing.Point(243, 36);
      this.numProxyPort.Maximum = new decimal(new int[] {
            65535,
            0,
            0,
            0});
      this.numProxyPort.Name = "numProxyPort";
      this.numProxyPort.Size = new System.Drawing.Size(48, 21);
      this.numProxyPort.TabIndex = 29;
      // 
      // proxyPortLabel
      // 
      this.proxyPortLabel.AutoSize = true;
      this.proxyPortLabel.Location = new System.Drawing.Point(240, 20);
      this.proxyPortLabel.Name = "proxyPortLabel";
      this.proxyPortLabel.Size = new System.Drawing.Size(31, 13);
      this.proxyPortLabel.TabIndex = 28;
      this.proxyPortLabel.Text = "Port:";
      // 
      // tbProxyHost
      // 
      this.tbProxyHost.Location = new System.Drawing.Point(18, 36);
      this.tbProxyHost.Name = "tbProxyHost";
      this.tbProxyHost.Size = new System.Drawing.Size(219, 21);
      this.tbProxyHost.TabIndex = 27;
      // 
      // proxyHostLabel
      // 
      this.proxyHostLabel.AutoSize = true;
      this.proxyHostLabel.Location = new System.Drawing.Point(15, 20);
      this.proxyHostLabel.Name = "proxyHostLabel";
      this.proxyHostLabel.Size = new System.Drawing.Size(33, 13);
      this.proxyHostLabel.TabIndex = 26;
      this.proxyHostLabel.Text = "Host:";
      // 
      // proxyAuthGroupBox
      // 
      this.proxyAuthGroupBox.Controls.Add(this.m_tbProxyPassword);
      this.proxyAuthGroupBox.Controls.Add(this.proxyPasswordLabel);
      this.proxyAuthGroupBox.Controls.Add(this.tbProxyUser);
      this.proxyAuthGroupBox.Controls.Add(this.proxyUserLabel);
      this.proxyAuthGroupBox.Location = new System.Drawing.Point(18, 63);
      this.proxyAuthGroupBox.Name = "proxyAuthGroupBox";
      this.proxyAuthGroupBox.Size = new System.Drawing.Size(273, 90);
      this.proxyAuthGroupBox.TabIndex = 30;
      this.proxyAuthGroupBox.TabStop = false;
      this.proxyAuthGroupBox.Text = "Authentication";
      // 
      // tbProxyUser
      // 
      this.tbProxyUser.Location = new System.Drawing.Point(83, 22);
      this.tbProxyUser.Name = "tbProxyUser";
      this.tbProxyUser.Size = new System.Drawing.Size(170, 21);
      this.tbProxyUser.TabIndex = 32;
      // 
      // proxyUserLabel
      // 
      this.proxyUserLabel.AutoSize = true;
      this.proxyUserLabel.Location = new System.Drawing.Point(10, 25);
      this.proxyUserLabel.Name = "proxyUserLabel";
      this.proxyUserLabel.Size = new System.Drawing.Size(62, 13);
      this.proxyUserLabel.TabIndex = 31;
      this.proxyUserLabel.Text = "Username:";
      // 
      // m_tbProxyPassword
      // 
      this.m_tbProxyPassword.Location = new System.Drawing.Point(83, 52);
      this.m_tbProxyPassword.Name = "m_tbProxyPassword";
      this.m_tbProxyPassword.Size = new System.Drawing.Size(170, 21);
      this.m_tbProxyPassword.TabIndex = 34;
      this.m_tbProxyPassword.UseSystemPasswordChar = true;
      // 
      // proxyPasswordLabel
      // 
      this.proxyPasswordLabel.AutoSize = true;
      this.proxyPasswordLabel.Location = new System.Drawing.Point(10, 55);
      this.proxyPasswordLabel.Name = "proxyPasswordLabel";
      this.proxyPasswordLabel.Size = new System.Drawing.Size(57, 13);
      this.proxyPasswordLabel.TabIndex = 33;
      this.proxyPasswordLabel.Text = "Password:";
      // 
      // generalTabPage
      // 
      this.generalTabPage.Controls.Add(this.generalGroupBox);
      this.generalTabPage.Location = new System.Drawing.Point(4, 22);
      this.generalTabPage.Name = "generalTabPage";
      this.generalTabPage.Padding = new System.Windows.Forms.Padding(3);
      this.generalTabPage.Size = new System.Drawing.Size(323, 270);
      this.generalTabPage.TabIndex = 0;
      this.generalTabPage.Text = "General";
      this.generalTabPage.UseVisualStyleBackColor = true;
      // 
      // generalGroupBox
      // 
      this.generalGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.generalGroupBox.Controls.Add(this.tbDataSet);
      this.generalGroupBox.Controls.Add(this.label3);
      this.generalGroupBox.Controls.Add(this.tbContract);
      this.generalGroupBox.Controls.Add(this.label2);
      this.generalGroupBox.Controls.Add(this.tbApplication);
      this.generalGroupBox.Controls.Add(this.label1);
      this.generalGroupBox.Controls.Add(this.tbServerHost);
      this.generalGroupBox.Controls.Add(this.serverHostLabel);
      this.generalGroupBox.Controls.Add(this.numServerTimeout);
      this.generalGroupBox.Controls.Add(this.serverTimeoutLabel);
      this.generalGroupBox.Controls.Add(this.btnTestConnection);
      this.generalGroupBox.Controls.Add(this.serverAuthGroupBox);
      this.generalGroupBox.Location = new System.Drawing.Point(5, 15);
      this.generalGroupBox.Name = "generalGroupBox";
      this.generalGroupBox.Size = new System.Drawing.Size(309, 249);
      this.generalGroupBox.TabIndex = 3;
      this.generalGroupBox.TabStop = false;
      this.generalGroupBox.Text = "General";
      // 
      // tbContract
      // 
      this.tbContract.Location = new System.Drawing.Point(113, 81);
      this.tbContract.Name = "tbContract";
      this.tbContract.Size = new System.Drawing.Size(85, 21);
      this.tbContract.TabIndex = 9;
      // 
      // label2
      // 
      this.label2.AutoSize = true;
      this.label2.Location = new System.Drawing.Point(112, 65);
      this.label2.Name = "label2";
      this.label2.Size = new System.Drawing.Size(53, 13);
      this.label2.TabIndex = 8;
      this.label2.Text = "Contract";
      // 
      // tbApplication
      // 
      this.tbApplication.Location = new System.Drawing.Point(18, 81);
      this.tbApplication.Name = "tbApplication";
      this.tbApplication.Size = new System.Drawing.Size(85, 21);
      this.tbApplication.TabIndex = 7;
      // 
      // label1
      // 
      this.label1.AutoSize = true;
      this.label1.Location = new System.Drawing.Point(15, 65);
      this.label1.Name = "label1";
      this.label1.Size = new System.Drawing.Size(63, 13);
      this.label1.TabIndex = 6;
      this.label1.Text = "Application";
      // 
      // tbDataSet
      // 
      this.tbDataSet.Location = new System.Drawing.Point(206, 81);
      this.tbDataSet.Name = "tbDataSet";
      this.tbDataSet.Size = new System.Drawing.Size(85, 21);
      this.tbDataSet.TabIndex = 11;
      // 
      // label3
      // 
      this.label3.AutoSize = true;
      this.label3.Location = new System.Drawing.Point(203, 65);
      this.label3.Name = "label3";
      this.label3.Size = new System.Drawing.Size(50, 13);
      this.label3.TabIndex = 10;
      this.label3.Text = "Data set";
      // 
      // numServerTimeout
      // 
      this.numServerTimeout.Location = new System.Drawing.Point(105, 213);
      this.numServerTimeout.Maximum = new decimal(new int[] {
            3600,
            0,
            0,
            0});
      this.numServerTimeout.Name = "numServerTimeout";
      this.numServerTimeout.Size = new System.Drawing.Size(60, 21);
      this.numServerTimeout.TabIndex = 18;
      // 
      // serverTimeoutLabel
      // 
      this.serverTimeoutLabel.AutoSize = true;
      this.serverTimeoutLabel.Location = new System.Drawing.Point(15, 215);
      this.serverTimeoutLabel.Name = "serverTimeoutLabel";
      this.serverTimeoutLabel.Size = new System.Drawing.Size(85, 13);
      this.serverTimeoutLabel.TabIndex = 17;
      this.serverTimeoutLabel.Text = "Timeout, s";
      // 
      // btnTestConnection
      // 
      this.btnTestConnection.Location = new System.Drawing.Point(189, 210);
      this.btnTestConnection.Name = "btnTestConnection";
      this.btnTestConnection.Size = new System.Drawing.Size(102, 23);
      this.btnTestConnection.TabIndex = 19;
      this.btnTestConnection.Text = "Test connection";
      this.btnTestConnection.UseVisualStyleBackColor = true;
      this.btnTestConnection.Click += new System.EventHandler(this.btnTest_Click);
      // 
      // serverAuthGroupBox
      // 
      this.serverAuthGroupBox.Controls.Add(this.tbServerPassword);
      this.serverAuthGroupBox.Controls.Add(this.serverPasswordLabel);
      this.serverAuthGroupBox.Controls.Add(this.tbServerUser);
      this.serverAuthGroupBox.Controls.Add(this.serverUserLabel);
      this.serverAuthGroupBox.Location = new System.Drawing.Point(18, 108);
      this.serverAuthGroupBox.Name = "serverAuthGroupBox";
      this.serverAuthGroupBox.Size = new System.Drawing.Size(273, 90);
      this.serverAuthGroupBox.TabIndex = 12;
      this.serverAuthGroupBox.TabStop = false;
      this.serverAuthGroupBox.Text = "Authentication";
      // 
      // tbServerUser
      // 
      this.tbServerUser.Location = new System.Drawing.Point(83, 22);
      this.tbServerUser.Name = "tbServerUser";
      this.tbServerUser.Size = new System.Drawing.Size(170, 21);
      this.tbServerUser.TabIndex = 14;
      // 
      // serverUserLabel
      // 
      this.serverUserLabel.AutoSize = true;
      this.serverUserLabel.Location = new System.Drawing.Point(10, 25);
      this.serverUserLabel.Name = "serverUserLabel";
      this.serverUserLabel.Size = new System.Drawing.Size(62, 13);
      this.serverUserLabel.TabIndex = 13;
      this.serverUserLabel.Text = "Username:";
      // 
      // tbServerPassword
      // 
      this.tbServerPassword.Location = new System.Drawing.Point(83, 52);
      this.tbServerPassword.Name = "tbServerPassword";
      this.tbServerPassword.Size = new System.Drawing.Size(170, 21);
      this.tbServerPassword.TabIndex = 16;
      this.tbServerPassword.UseSystemPasswordChar = true;
      // 
      // serverPasswordLabel
      // 
      this.serverPasswordLabel.AutoSize = true;
      this.serverPasswordLabel.Location = new System.Drawing.Point(10, 55);
      this.serverPasswordLabel.Name = "serverPasswordLabel";
      this.serverPasswordLabel.Size = new System.Drawing.Size(57, 13);
      this.serverPasswordLabel.TabIndex = 15;
      this.serverPasswordLabel.Text = "Password:";
      // 
      // tbServerHost
      // 
      this.tbServerHost.Location = new System.Drawing.Point(18, 41);
      this.tbServerHost.Name = "tbServerHost";
      this.tbServerHost.Size = new System.Drawing.Size(273, 21);
      this.tbServerHost.TabIndex = 5;
      // 
      // serverHostLabel
      // 
      this.serverHostLabel.AutoSize = true;
      this.serverHostLabel.Location = new System.Drawing.Point(15, 25);
      this.serverHostLabel.Name = "serverHostLabel";
      this.serverHostLabel.Size = new System.Drawing.Size(43, 13);
      this.serverHostLabel.TabIndex = 4;
      this.serverHostLabel.Text = "Host:";
      // 
      // tabControl1
      // 
      this.tabControl1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
      this.tabControl1.Controls.Add(this.generalTabPage);
      this.tabControl1.Controls.Add(this.proxyTabPage);
      this.tabControl1.Location = new System.Drawing.Point(10, 9);
      this.tabControl1.Name = "tabControl1";
      this.tabControl1.SelectedIndex = 0;
      this.tabControl1.Size = new System.Drawing.Size(331, 296);
      this.tabControl1.TabIndex = 0;
      // 
      // groupBox1
      // 
      this.groupBox1.Controls.Add(this.label5);
      this.groupBox1.Controls.Add(this.label6);
      this.groupBox1.Location = new System.Drawing.Point(18, 63);
      this.groupBox1.Name = "groupBox1";
      this.groupBox1.Size = new System.Drawing.Size(273, 90);
      this.groupBox1.TabIndex = 30;
      this.groupBox1.TabStop = false;
      this.groupBox1.Text = "Authentication";
      // 
      // label5
      // 
      this.label5.AutoSize = true;
      this.label5.Location = new System.Drawing.Point(10, 55);
      this.label5.Name = "label5";
      this.label5.Size = new System.Drawing.Size(56, 13);
      this.label5.TabIndex = 33;
      this.label5.Text = "Password:";
      // 
      // label6
      // 
      this.label6.AutoSize = true;
      this.label6.Location = new System.Drawing.Point(10, 25);
      this.label6.Name = "label6";
      this.label6.Size = new System.Drawing.Size(61, 13);
      this.label6.TabIndex = 31;
      this.label6.Text = "Username:";
      // 
      // SageConnectionManagerForm
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
      this.AcceptButton = this.btnOK;
      this.CancelButton = this.btnCancel;
      this.ClientSize = new System.Drawing.Size(350, 346);
      this.Controls.Add(this.tabControl1);
      this.Controls.Add(this.btnHelp);
      this.Controls.Add(this.btnCancel);
      this.Controls.Add(this.btnOK);
      this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
      this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
      this.MaximizeBox = false;
      this.MinimizeBox = false;
      this.Name = "SageConnectionManagerForm";
      this.Text = DisplayName;
      this.Load += new System.EventHandler(this.SageConnectionManagerForm_Load);
      this.proxyTabPage.ResumeLayout(false);
      this.proxySettingsGroupBox.ResumeLayout(false);
      this.proxySettingsGroupBox.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.numProxyPort)).EndInit();
      this.proxyAuthGroupBox.ResumeLayout(false);
      this.proxyAuthGroupBox.PerformLayout();
      this.generalTabPage.ResumeLayout(false);
      this.generalGroupBox.ResumeLayout(false);
      this.generalGroupBox.PerformLayout();
      ((System.ComponentModel.ISupportInitialize)(this.numServerTimeout)).EndInit();
      this.serverAuthGroupBox.ResumeLayout(false);
      this.serverAuthGroupBox.PerformLayout();
      this.tabControl1.ResumeLayout(false);
      this.groupBox1.ResumeLayout(false);
      this.groupBox1.PerformLayout();
      this.ResumeLayout(false);

		}
		#endregion
    private Button btnHelp;
    private TextBox tbApplication;
    private Label label1;
    private TextBox tbContract;
    private Label label2;
    private TextBox tbDataSet;
    private Label label3;
    private GroupBox groupBox1;
    private Label label5;
    private Label label6;
  }
}
