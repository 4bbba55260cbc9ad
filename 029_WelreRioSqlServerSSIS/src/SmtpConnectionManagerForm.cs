/*
 * A Windows Forms dialog that edits the settings of an SMTP connection held by the base form as
 * m_connection. On load, two drop-downs are filled from the connection-type and
 * authentication-type enums, and populateControls copies the connection's properties into the
 * controls; StoreProps copies them back. The selected authentication type decides whether
 * credentials come from the user/password boxes or from the token box, which reuse the ServerUser
 * and ServerPassword properties differently. IsValid checks the fields in a fixed order, and the
 * test button validates, stores, and then connects a separate copy of the connection.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.SqlServer.Dts.Runtime;
using WelreRio.Rest;
using System.Threading.Tasks;
using Microsoft.SqlServer.Dts.Design;

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// Summary description for SmtpConnectionManagerForm.
	/// </summary>
	[HelpContext("http://www.vendor.example/ssis/smtp-connection")]
	internal sealed class SmtpConnectionManagerForm : BaseConnectionForm<SmtpConnection>
	{
        /// <summary>
        /// Passes the SMTP icon, banner and OnLoadHandling.None to the base form, which supplies
        /// m_connection and m_serviceProvider.
        /// </summary>
        public SmtpConnectionManagerForm(ConnectionManager connection, IServiceProvider serviceProvider) :
			base(Res.Connections.SmtpIcon, Res.Connections.SmtpBanner, OnLoadHandling.None, connection, serviceProvider)
		{
            // Must run first, because the lines below configure controls that it creates.
            InitializeComponent();

            m_saveLog.Filter = Res.Connections.LogFilesFilter;
            m_webTokenBox.ServiceProvider = m_serviceProvider;
            // The token box calls back into getRestConnection, so the REST connection it gets
            // always follows the authentication type selected at that moment.
            m_webTokenBox.GetRestConnection = getRestConnection;

            // Called last so every control built by InitializeComponent already exists when
            // scaling is applied.
            this.ScaleByDpi();
        }

		#region Windows Form Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            m_proxyPassword = new System.Windows.Forms.TextBox();
            groupBox1 = new System.Windows.Forms.GroupBox();
            m_connectionType = new System.Windows.Forms.ComboBox();
            m_testConnection = new System.Windows.Forms.Button();
            m_timeout = new System.Windows.Forms.TextBox();
            label6 = new System.Windows.Forms.Label();
            label5 = new System.Windows.Forms.Label();
            m_serverPort = new System.Windows.Forms.TextBox();
            label1 = new System.Windows.Forms.Label();
            m_serverHost = new System.Windows.Forms.TextBox();
            label4 = new System.Windows.Forms.Label();
            groupBox2 = new System.Windows.Forms.GroupBox();
            m_authPwd = new System.Windows.Forms.TextBox();
            m_authLabel1 = new System.Windows.Forms.Label();
            m_authUser = new System.Windows.Forms.TextBox();
            m_authLabel3 = new System.Windows.Forms.Label();
            _m_webAuthenticationGroup = new System.Windows.Forms.GroupBox();
            m_webTokenBox = new TokenBox();
            button1 = new System.Windows.Forms.Button();
            btnOK = new System.Windows.Forms.Button();
            btnHelp = new System.Windows.Forms.Button();
            groupBoxProxy = new System.Windows.Forms.GroupBox();
            m_proxyPort = new System.Windows.Forms.TextBox();
            m_proxyPortLabel = new System.Windows.Forms.Label();
            m_proxyHost = new System.Windows.Forms.TextBox();
            m_proxyHostLabel = new System.Windows.Forms.Label();
            groupBox3 = new System.Windows.Forms.GroupBox();
            _label1 = new System.Windows.Forms.Label();
            m_proxyUser = new System.Windows.Forms.TextBox();
            label2 = new System.Windows.Forms.Label();
            tabControl1 = new System.Windows.Forms.TabControl();
            tabPage1 = new System.Windows.Forms.TabPage();
            tabPage2 = new System.Windows.Forms.TabPage();
            m_chunking = new System.Windows.Forms.CheckBox();
            m_pipelining = new System.Windows.Forms.CheckBox();
            btnBrowse = new System.Windows.Forms.Button();
            m_saveLogFile = new System.Windows.Forms.CheckBox();
            m_authType = new System.Windows.Forms.ComboBox();
            m_authLabel4 = new System.Windows.Forms.Label();
            m_logFile = new System.Windows.Forms.TextBox();
            tabPage3 = new System.Windows.Forms.TabPage();
            m_saveLog = new System.Windows.Forms.SaveFileDialog();
            groupBox1.SuspendLayout();
            groupBox2.SuspendLayout();
            _m_webAuthenticationGroup.SuspendLayout();
            groupBoxProxy.SuspendLayout();
            groupBox3.SuspendLayout();
            tabControl1.SuspendLayout();
            tabPage1.SuspendLayout();
            tabPage2.SuspendLayout();
            tabPage3.SuspendLayout();
            SuspendLayout();
            // 
            // m_proxyPassword
            // 
            m_proxyPassword.Location = new System.Drawing.Point(83, 52);
            m_proxyPassword.Name = i.S.A.ha(1031302053);
            m_proxyPassword.Size = new System.Drawing.Size(170, 21);
            m_proxyPassword.TabIndex = 34;
            m_proxyPassword.UseSystemPasswordChar = true;
            // 
            // groupBox1
            // 
            groupBox1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            groupBox1.Controls.Add(m_connectionType);
            groupBox1.Controls.Add(m_testConnection);
            groupBox1.Controls.Add(m_timeout);
            groupBox1.Controls.Add(label6);
            groupBox1.Controls.Add(label5);
            groupBox1.Controls.Add(m_serverPort);
            groupBox1.Controls.Add(label1);
            groupBox1.Controls.Add(m_serverHost);
            groupBox1.Controls.Add(label4);
            groupBox1.Controls.Add(groupBox2);
            groupBox1.Controls.Add(_m_webAuthenticationGroup);
            groupBox1.Location = new System.Drawing.Point(5, 15);
            groupBox1.Name = i.S.A.ha(1031301634);
            groupBox1.Size = new System.Drawing.Size(309, 228);
            groupBox1.TabIndex = 1;
            groupBox1.TabStop = false;
            groupBox1.Text = i.S.A.ha(1031302032);
            // 
            // m_connectionType
            // 
            m_connectionType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            m_connectionType.FormattingEnabled = true;
            m_connectionType.Location = new System.Drawing.Point(115, 20);
            m_connectionType.Name = i.S.A.ha(1031299682);
            m_connectionType.Size = new System.Drawing.Size(122, 21);
            m_connectionType.TabIndex = 3;
            // 
            // m_testConnection
            // 
            m_testConnection.Location = new System.Drawing.Point(189, 188);
            m_testConnection.Name = i.S.A.ha(1031301151);
            m_testConnection.Size = new System.Drawing.Size(102, 23);
            m_testConnection.TabIndex = 19;
            m_testConnection.Text = i.S.A.ha(1031301127);
            m_testConnection.UseVisualStyleBackColor = true;
            m_testConnection.Click += new System.EventHandler(m_testConnection_Click);
            // 
            // m_timeout
            // 
            m_timeout.Location = new System.Drawing.Point(108, 189);
            m_timeout.Name = i.S.A.ha(1031301229);
            m_timeout.Size = new System.Drawing.Size(75, 21);
            m_timeout.TabIndex = 18;
            // 
            // label6
            // 
            label6.AutoSize = true;
            label6.Location = new System.Drawing.Point(15, 23);
            label6.Name = i.S.A.ha(1031291267);
            label6.Size = new System.Drawing.Size(92, 13);
            label6.TabIndex = 2;
            label6.Text = i.S.A.ha(1031330028);
            // 
            // label5
            // 
            label5.AutoSize = true;
            label5.Location = new System.Drawing.Point(15, 192);
            label5.Name = i.S.A.ha(1031301205);
            label5.Size = new System.Drawing.Size(85, 13);
            label5.TabIndex = 17;
            label5.Text = i.S.A.ha(1031301194);
            // 
            // m_serverPort
            // 
            m_serverPort.Location = new System.Drawing.Point(243, 63);
            m_serverPort.Name = i.S.A.ha(1031330011);
            m_serverPort.Size = new System.Drawing.Size(48, 21);
            m_serverPort.TabIndex = 7;
            // 
            // label1
            // 
            label1.AutoSize = true;
            label1.Location = new System.Drawing.Point(240, 47);
            label1.Name = i.S.A.ha(1031292463);
            label1.Size = new System.Drawing.Size(31, 13);
            label1.TabIndex = 6;
            label1.Text = i.S.A.ha(1031301554);
            // 
            // m_serverHost
            // 
            m_serverHost.Location = new System.Drawing.Point(18, 63);
            m_serverHost.Name = i.S.A.ha(1031301297);
            m_serverHost.Size = new System.Drawing.Size(219, 21);
            m_serverHost.TabIndex = 5;
            // 
            // label4
            // 
            label4.AutoSize = true;
            label4.Location = new System.Drawing.Point(15, 47);
            label4.Name = i.S.A.ha(1031300565);
            label4.Size = new System.Drawing.Size(33, 13);
            label4.TabIndex = 4;
            label4.Text = i.S.A.ha(1031301278);
            // 
            // groupBox2
            // 
            groupBox2.Controls.Add(m_authPwd);
            groupBox2.Controls.Add(m_authLabel1);
            groupBox2.Controls.Add(m_authUser);
            groupBox2.Controls.Add(m_authLabel3);
            groupBox2.Location = new System.Drawing.Point(18, 89);
            groupBox2.Name = i.S.A.ha(1031301266);
            groupBox2.Size = new System.Drawing.Size(273, 84);
            groupBox2.TabIndex = 8;
            groupBox2.TabStop = false;
            groupBox2.Text = i.S.A.ha(1031301250);
            // 
            // m_authPwd
            // 
            m_authPwd.Location = new System.Drawing.Point(78, 46);
            m_authPwd.Name = i.S.A.ha(1031301358);
            m_authPwd.Size = new System.Drawing.Size(180, 21);
            m_authPwd.TabIndex = 12;
            m_authPwd.UseSystemPasswordChar = true;
            // 
            // m_authLabel1
            // 
            m_authLabel1.AutoSize = true;
            m_authLabel1.Location = new System.Drawing.Point(4, 49);
            m_authLabel1.Name = i.S.A.ha(1031301338);
            m_authLabel1.Size = new System.Drawing.Size(57, 13);
            m_authLabel1.TabIndex = 11;
            m_authLabel1.Text = i.S.A.ha(1031301604);
            // 
            // m_authUser
            // 
            m_authUser.Location = new System.Drawing.Point(78, 20);
            m_authUser.Name = i.S.A.ha(1031301434);
            m_authUser.Size = new System.Drawing.Size(180, 21);
            m_authUser.TabIndex = 10;
            // 
            // m_authLabel3
            // 
            m_authLabel3.AutoSize = true;
            m_authLabel3.Location = new System.Drawing.Point(4, 23);
            m_authLabel3.Name = i.S.A.ha(1031301415);
            m_authLabel3.Size = new System.Drawing.Size(62, 13);
            m_authLabel3.TabIndex = 9;
            m_authLabel3.Text = i.S.A.ha(1031302709);
            // 
            // _m_webAuthenticationGroup
            // 
            _m_webAuthenticationGroup.Controls.Add(m_webTokenBox);
            _m_webAuthenticationGroup.Location = new System.Drawing.Point(18, 89);
            _m_webAuthenticationGroup.Name = i.S.A.ha(1031324746);
            _m_webAuthenticationGroup.Size = new System.Drawing.Size(273, 84);
            _m_webAuthenticationGroup.TabIndex = 8;
            _m_webAuthenticationGroup.TabStop = false;
            _m_webAuthenticationGroup.Text = i.S.A.ha(1031324859);
            _m_webAuthenticationGroup.Visible = false;
            // 
            // m_webTokenBox
            // 
            m_webTokenBox.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            m_webTokenBox.FileOrId = string.Empty;
            m_webTokenBox.Font = new System.Drawing.Font(i.S.A.ha(1031299635), 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            m_webTokenBox.Location = new System.Drawing.Point(7, 24);
            m_webTokenBox.MinimumSize = new System.Drawing.Size(200, 48);
            m_webTokenBox.Name = i.S.A.ha(1031324841);
            m_webTokenBox.Password = string.Empty;
            m_webTokenBox.Size = new System.Drawing.Size(260, 58);
            m_webTokenBox.TabIndex = 9;
            m_webTokenBox.TokenConnectionString = null;
            m_webTokenBox.TokenStoreType = i.S.A.ha(1031304610);
            // 
            // button1
            // 
            button1.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            button1.DialogResult = System.Windows.Forms.DialogResult.OK;
            button1.Location = new System.Drawing.Point(185, 300);
            button1.Name = i.S.A.ha(1031300653);
            button1.Size = new System.Drawing.Size(75, 23);
            button1.TabIndex = 36;
            button1.Text = i.S.A.ha(1031300002);
            button1.UseVisualStyleBackColor = true;
            button1.Click += new System.EventHandler(btnOK_Click);
            // 
            // btnOK
            // 
            btnOK.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            btnOK.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            btnOK.Location = new System.Drawing.Point(266, 300);
            btnOK.Name = i.S.A.ha(1031299995);
            btnOK.Size = new System.Drawing.Size(75, 23);
            btnOK.TabIndex = 37;
            btnOK.Text = i.S.A.ha(1031299979);
            btnOK.UseVisualStyleBackColor = true;
            btnOK.Click += new System.EventHandler(btnCancel_Click);
            // 
            // btnHelp
            // 
            btnHelp.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            btnHelp.Location = new System.Drawing.Point(10, 300);
            btnHelp.Name = i.S.A.ha(1031301382);
            btnHelp.Size = new System.Drawing.Size(75, 23);
            btnHelp.TabIndex = 35;
            btnHelp.Text = i.S.A.ha(1031300867);
            btnHelp.UseVisualStyleBackColor = true;
            btnHelp.Click += new System.EventHandler(btnHelp_Click);
            // 
            // groupBoxProxy
            // 
            groupBoxProxy.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            groupBoxProxy.Controls.Add(m_proxyPort);
            groupBoxProxy.Controls.Add(m_proxyPortLabel);
            groupBoxProxy.Controls.Add(m_proxyHost);
            groupBoxProxy.Controls.Add(m_proxyHostLabel);
            groupBoxProxy.Controls.Add(groupBox3);
            groupBoxProxy.Location = new System.Drawing.Point(5, 15);
            groupBoxProxy.Name = i.S.A.ha(1031301492);
            groupBoxProxy.Size = new System.Drawing.Size(309, 228);
            groupBoxProxy.TabIndex = 25;
            groupBoxProxy.TabStop = false;
            groupBoxProxy.Text = i.S.A.ha(1031277455);
            // 
            // m_proxyPort
            // 
            m_proxyPort.Location = new System.Drawing.Point(243, 36);
            m_proxyPort.Name = i.S.A.ha(1031301457);
            m_proxyPort.Size = new System.Drawing.Size(48, 21);
            m_proxyPort.TabIndex = 29;
            // 
            // m_proxyPortLabel
            // 
            m_proxyPortLabel.AutoSize = true;
            m_proxyPortLabel.Location = new System.Drawing.Point(240, 20);
            m_proxyPortLabel.Name = i.S.A.ha(1031301565);
            m_proxyPortLabel.Size = new System.Drawing.Size(31, 13);
            m_proxyPortLabel.TabIndex = 28;
            m_proxyPortLabel.Text = i.S.A.ha(1031301554);
            // 
            // m_proxyHost
            // 
            m_proxyHost.Location = new System.Drawing.Point(18, 36);
            m_proxyHost.Name = i.S.A.ha(1031301542);
            m_proxyHost.Size = new System.Drawing.Size(219, 21);
            m_proxyHost.TabIndex = 27;
            // 
            // m_proxyHostLabel
            // 
            m_proxyHostLabel.AutoSize = true;
            m_proxyHostLabel.Location = new System.Drawing.Point(15, 20);
            m_proxyHostLabel.Name = i.S.A.ha(1031301522);
            m_proxyHostLabel.Size = new System.Drawing.Size(33, 13);
            m_proxyHostLabel.TabIndex = 26;
            m_proxyHostLabel.Text = i.S.A.ha(1031301278);
            // 
            // groupBox3
            // 
            groupBox3.Controls.Add(m_proxyPassword);
            groupBox3.Controls.Add(_label1);
            groupBox3.Controls.Add(m_proxyUser);
            groupBox3.Controls.Add(label2);
            groupBox3.Location = new System.Drawing.Point(18, 63);
            groupBox3.Name = i.S.A.ha(1031301511);
            groupBox3.Size = new System.Drawing.Size(273, 90);
            groupBox3.TabIndex = 30;
            groupBox3.TabStop = false;
            groupBox3.Text = i.S.A.ha(1031301250);
            // 
            // _label1
            // 
            _label1.AutoSize = true;
            _label1.Location = new System.Drawing.Point(10, 55);
            _label1.Name = i.S.A.ha(1031301623);
            _label1.Size = new System.Drawing.Size(57, 13);
            _label1.TabIndex = 33;
            _label1.Text = i.S.A.ha(1031301604);
            // 
            // m_proxyUser
            // 
            m_proxyUser.Location = new System.Drawing.Point(83, 22);
            m_proxyUser.Name = i.S.A.ha(1031301588);
            m_proxyUser.Size = new System.Drawing.Size(170, 21);
            m_proxyUser.TabIndex = 32;
            // 
            // label2
            // 
            label2.AutoSize = true;
            label2.Location = new System.Drawing.Point(10, 25);
            label2.Name = i.S.A.ha(1031301568);
            label2.Size = new System.Drawing.Size(62, 13);
            label2.TabIndex = 31;
            label2.Text = i.S.A.ha(1031302709);
            // 
            // tabControl1
            // 
            tabControl1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            tabControl1.Controls.Add(tabPage1);
            tabControl1.Controls.Add(tabPage2);
            tabControl1.Controls.Add(tabPage3);
            tabControl1.Location = new System.Drawing.Point(10, 10);
            tabControl1.Name = i.S.A.ha(1031302694);
            tabControl1.SelectedIndex = 0;
            tabControl1.Size = new System.Drawing.Size(331, 275);
            tabControl1.TabIndex = 0;
            // 
            // tabPage1
            // 
            tabPage1.Controls.Add(groupBox1);
            tabPage1.Location = new System.Drawing.Point(4, 22);
            tabPage1.Name = i.S.A.ha(1031302679);
            tabPage1.Padding = new System.Windows.Forms.Padding(3);
            tabPage1.Size = new System.Drawing.Size(323, 249);
            tabPage1.TabIndex = 0;
            tabPage1.Text = i.S.A.ha(1031302663);
            tabPage1.UseVisualStyleBackColor = true;
            // 
            // tabPage2
            // 
            tabPage2.Controls.Add(m_chunking);
            tabPage2.Controls.Add(m_pipelining);
            tabPage2.Controls.Add(btnBrowse);
            tabPage2.Controls.Add(m_saveLogFile);
            tabPage2.Controls.Add(m_authType);
            tabPage2.Controls.Add(m_authLabel4);
            tabPage2.Controls.Add(m_logFile);
            tabPage2.Location = new System.Drawing.Point(4, 22);
            tabPage2.Name = i.S.A.ha(1031296563);
            tabPage2.Padding = new System.Windows.Forms.Padding(3);
            tabPage2.Size = new System.Drawing.Size(323, 249);
            tabPage2.TabIndex = 0;
            tabPage2.Text = i.S.A.ha(1031293163);
            tabPage2.UseVisualStyleBackColor = true;
            // 
            // m_chunking
            // 
            m_chunking.AutoSize = true;
            m_chunking.Location = new System.Drawing.Point(13, 139);
            m_chunking.Name = i.S.A.ha(1031346992);
            m_chunking.Size = new System.Drawing.Size(70, 17);
            m_chunking.TabIndex = 24;
            m_chunking.Text = i.S.A.ha(1031346977);
            m_chunking.UseVisualStyleBackColor = true;
            // 
            // m_pipelining
            // 
            m_pipelining.AutoSize = true;
            m_pipelining.Location = new System.Drawing.Point(13, 102);
            m_pipelining.Name = i.S.A.ha(1031346960);
            m_pipelining.Size = new System.Drawing.Size(70, 17);
            m_pipelining.TabIndex = 23;
            m_pipelining.Text = i.S.A.ha(1031346947);
            m_pipelining.UseVisualStyleBackColor = true;
            // 
            // btnBrowse
            // 
            btnBrowse.Enabled = false;
            btnBrowse.Location = new System.Drawing.Point(286, 63);
            btnBrowse.Name = i.S.A.ha(1031331352);
            btnBrowse.Size = new System.Drawing.Size(27, 21);
            btnBrowse.TabIndex = 22;
            btnBrowse.Text = i.S.A.ha(1031304115);
            btnBrowse.UseVisualStyleBackColor = true;
            btnBrowse.Click += new System.EventHandler(btnBrowse_Click);
            // 
            // m_saveLogFile
            // 
            m_saveLogFile.AutoSize = true;
            m_saveLogFile.Location = new System.Drawing.Point(13, 65);
            m_saveLogFile.Name = i.S.A.ha(1031331337);
            m_saveLogFile.Size = new System.Drawing.Size(86, 17);
            m_saveLogFile.TabIndex = 20;
            m_saveLogFile.Text = i.S.A.ha(1031331453);
            m_saveLogFile.UseVisualStyleBackColor = true;
            m_saveLogFile.CheckedChanged += new System.EventHandler(m_saveLogFile_CheckedChanged);
            // 
            // m_authType
            // 
            m_authType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            m_authType.FormattingEnabled = true;
            m_authType.Location = new System.Drawing.Point(110, 25);
            m_authType.Name = i.S.A.ha(1031331319);
            m_authType.Size = new System.Drawing.Size(130, 21);
            m_authType.TabIndex = 19;
            m_authType.SelectedIndexChanged += new System.EventHandler(m_authType_SelectedIndexChanged);
            // 
            // m_authLabel4
            // 
            m_authLabel4.AutoSize = true;
            m_authLabel4.Location = new System.Drawing.Point(10, 28);
            m_authLabel4.Name = i.S.A.ha(1031293271);
            m_authLabel4.Size = new System.Drawing.Size(81, 13);
            m_authLabel4.TabIndex = 18;
            m_authLabel4.Text = i.S.A.ha(1031331289);
            // 
            // m_logFile
            // 
            m_logFile.Enabled = false;
            m_logFile.Location = new System.Drawing.Point(110, 63);
            m_logFile.Name = i.S.A.ha(1031331432);
            m_logFile.Size = new System.Drawing.Size(170, 21);
            m_logFile.TabIndex = 21;
            // 
            // tabPage3
            // 
            tabPage3.Controls.Add(groupBoxProxy);
            tabPage3.Location = new System.Drawing.Point(4, 22);
            tabPage3.Name = i.S.A.ha(1031302772);
            tabPage3.Padding = new System.Windows.Forms.Padding(3);
            tabPage3.Size = new System.Drawing.Size(323, 249);
            tabPage3.TabIndex = 1;
            tabPage3.Text = i.S.A.ha(1031302763);
            tabPage3.UseVisualStyleBackColor = true;
            // 
            // SmtpConnectionManagerForm
            // 
            AcceptButton = button1;
            AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            CancelButton = btnOK;
            ClientSize = new System.Drawing.Size(351, 332);
            Controls.Add(tabControl1);
            Controls.Add(btnHelp);
            Controls.Add(btnOK);
            Controls.Add(button1);
            Font = new System.Drawing.Font(i.S.A.ha(1031299635), 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            MaximizeBox = false;
            MinimizeBox = false;
            Name = i.S.A.ha(1031347052);
            Text = DisplayName;
            Load += new System.EventHandler(SmtpConnectionManagerForm_Load);
            groupBox1.ResumeLayout(false);
            groupBox1.PerformLayout();
            groupBox2.ResumeLayout(false);
            groupBox2.PerformLayout();
            _m_webAuthenticationGroup.ResumeLayout(false);
            groupBoxProxy.ResumeLayout(false);
            groupBoxProxy.PerformLayout();
            groupBox3.ResumeLayout(false);
            groupBox3.PerformLayout();
            tabControl1.ResumeLayout(false);
            tabPage1.ResumeLayout(false);
            tabPage2.ResumeLayout(false);
            tabPage2.PerformLayout();
            tabPage3.ResumeLayout(false);
            ResumeLayout(false);
        }
		#endregion

		/// <summary>
		/// The combo boxes are filled before populateControls because setting Text on a
		/// DropDownList combo only selects an existing item whose text matches.
		/// </summary>
		private void SmtpConnectionManagerForm_Load(object sender, System.EventArgs e)
		{
			// Items.AddRange takes object[], so the enum Array is copied into one; each item is a
			// boxed enum value whose ToString name is what getConnectionType later parses back.
			Array connectionTypes = Enum.GetValues(typeof(SmtpConnectionManager.ConnectionTypes));
			object[] connTypes = new object[connectionTypes.Length];
			connectionTypes.CopyTo(connTypes, 0);
			m_connectionType.Items.AddRange(connTypes);

			Array authenticationTypes = Enum.GetValues(typeof(SmtpConnectionManager.AuthenticationTypes));
			object[] authTypes = new object[authenticationTypes.Length];
			authenticationTypes.CopyTo(authTypes, 0);
			m_authType.Items.AddRange(authTypes);

			populateControls();
		}

        /// <summary>
        /// Also raised when populateControls sets m_authType.Text, so the right credential group is
        /// shown on load.
        /// </summary>
        private void m_authType_SelectedIndexChanged(object sender, EventArgs e)
        {
            var authType = (SmtpConnectionManager.AuthenticationTypes)m_authType.SelectedItem;
            // Only the two OAuth2 types use the token box; every other type uses the user/password
            // boxes.
            bool isWeb =
                authType == SmtpConnectionManager.AuthenticationTypes.GoogleOAuth2 ||
                authType == SmtpConnectionManager.AuthenticationTypes.MicrosoftOAuth2;

            // groupBox2 and the web authentication group share the same location and size, so
            // exactly one of them is visible at a time.
            groupBox2.Visible = !isWeb;
            _m_webAuthenticationGroup.Visible = isWeb;
        }

        /// <summary>
        /// Checks host, port, timeout and then token fields, and stops at the first failure. For
        /// example, host "smtp" with port "abc" fails the port check, shows InvalidServerPort, and
        /// focuses m_serverPort. Port and timeout only need to parse as int, so "0" or "-5" pass.
        /// Every failing branch sets ctrl, so the Focus call below always has a target.
        /// </summary>
        protected override bool IsValid()
		{
			bool valid = false;
			string error = string.Empty;
			Control ctrl = null;
			int value = 0;

			if (string.IsNullOrEmpty(m_serverHost.Text))
			{
				ctrl = m_serverHost;
				error = Res.Connections.InvalidServerHost;
			}
			else if (string.IsNullOrEmpty(m_serverPort.Text) ||
				!int.TryParse(m_serverPort.Text, out value))
			{
				ctrl = m_serverPort;
				error = Res.Connections.InvalidServerPort;
			}
			else if (string.IsNullOrEmpty(m_timeout.Text) ||
				!int.TryParse(m_timeout.Text, out value))
			{
				ctrl = m_timeout;
				error = Res.Connections.InvalidServerTimeout;
			}
			else
			{
                // Unboxes the selected item, so this step needs an authentication type to be
                // selected.
                SmtpConnectionManager.AuthenticationTypes authType =
                    (SmtpConnectionManager.AuthenticationTypes)m_authType.SelectedItem;

                if (authType == SmtpConnectionManager.AuthenticationTypes.GoogleOAuth2 ||
                    authType == SmtpConnectionManager.AuthenticationTypes.MicrosoftOAuth2)
                {
                    if (string.IsNullOrEmpty(m_webTokenBox.FileOrId))
                    {
                        ctrl = m_webTokenBox;
                        error = Res.Connections.InvalidTokenFileId;
                    }
                    else if (string.IsNullOrEmpty(m_webTokenBox.Password))
                    {
                        ctrl = m_webTokenBox;
                        error = Res.Connections.InvalidTokenPwd;
                    }
                    else
                    {
                        valid = true;
                    }
                }
                else
                {
                    valid = true;
                }
			}

			if (!valid)
			{
				UtilsUI.ShowException(error);
				ctrl.Focus();
			}

			return valid;
		}

        /// <summary>
        /// Validates first so that StoreProps below never hits a non-numeric port or timeout.
        /// </summary>
        private async void m_testConnection_Click(object sender, EventArgs e)
        {
            if (!IsValid())
            {
                return;
            }

            StoreProps();

            // Connect and Dispose act on a separate connection built from the stored values, so
            // m_connection itself is never opened or disposed here.
            SmtpConnection independentConnection = new SmtpConnection();
            independentConnection.JoinValues(m_connection.Values);

            try
            {
                // Runs the blocking Connect on a worker thread to keep the dialog responsive. The
                // continuation returns to the UI thread, so MessageBox is shown from there.
                await System.Threading.Tasks.Task.Run(() => independentConnection.Connect());

                MessageBox.Show(Res.Connections.TestConnectionSuccessful, DisplayName, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message, Res.Connections.TestConnectionFailed, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                // Runs on both success and failure, so the test connection is always released.
                independentConnection.Dispose();
            }
        }

        /// <summary>
        /// Does nothing without a connection.
        /// </summary>
        private void populateControls()
        {
            if (m_connection == null)
            {
                return;
            }

            m_connectionType.Text = m_connection.ConnectionType.ToString();
            m_serverHost.Text = m_connection.ServerHost;
            m_serverPort.Text = m_connection.ServerPort.ToString();

            var auth = m_connection.AuthenticationType;
            if (auth == SmtpConnectionManager.AuthenticationTypes.GoogleOAuth2 ||
                auth == SmtpConnectionManager.AuthenticationTypes.MicrosoftOAuth2)
            {
                // For OAuth2 types the token store type decides how ServerUser is read. For the
                // one store type compared below, ServerUser is the token file or id. For any other
                // store type, ServerUser is the store's connection string and the id shown is
                // TokenId combined with it.
                m_webTokenBox.TokenStoreType = m_connection.TokenStoreType;

                if (m_connection.TokenStoreType == i.S.A.ha(1031304610))
                {
                    m_webTokenBox.FileOrId = m_connection.ServerUser;
                    m_webTokenBox.Password = m_connection.ServerPassword;
                }
                else
                {
                    m_webTokenBox.TokenConnectionString = m_connection.ServerUser;
                    m_webTokenBox.FileOrId = Utils.AppendServerHost(m_connection.TokenId, m_connection.ServerUser);
                    m_webTokenBox.Password = m_connection.ServerPassword;
                }
            }
            else
            {
                m_authUser.Text = m_connection.ServerUser;
                m_authPwd.Text = m_connection.ServerPassword;
            }

            m_timeout.Text = m_connection.ServerTimeout.ToString();
            // Selecting the item here raises m_authType_SelectedIndexChanged, which switches the
            // visible credential group.
            m_authType.Text = m_connection.AuthenticationType.ToString();
            // An empty or null LogFile means logging is off, which matches StoreProps writing an
            // empty string when the box is unchecked.
            m_saveLogFile.Checked = !String.IsNullOrEmpty(m_connection.LogFile);
            m_logFile.Text = m_connection.LogFile;
            // Called directly because setting Checked to its current value raises no
            // CheckedChanged, so the log path and browse button would otherwise keep their
            // designer state.
            m_saveLogFile_CheckedChanged(null, null);
            m_pipelining.Checked = m_connection.Pipelining;
            m_chunking.Checked = m_connection.Chunking;
            m_proxyHost.Text = m_connection.ProxyHost;
            m_proxyPort.Text = m_connection.ProxyPort.ToString();
            m_proxyUser.Text = m_connection.ProxyUser;
            m_proxyPassword.Text = m_connection.ProxyPassword;
        }

        /// <summary>
        /// Mirrors populateControls. Convert.ToInt32 throws on non-numeric port or timeout text,
        /// which IsValid screens out first.
        /// </summary>
        protected override void StoreProps()
        {
            if (m_connection == null)
            {
                return;
            }

            m_connection.ConnectionType = getConnectionType();
            m_connection.ServerHost = m_serverHost.Text;
            m_connection.ServerPort = Convert.ToInt32(m_serverPort.Text);

            var auth = (SmtpConnectionManager.AuthenticationTypes)m_authType.SelectedItem;
            if (auth == SmtpConnectionManager.AuthenticationTypes.GoogleOAuth2 ||
                auth == SmtpConnectionManager.AuthenticationTypes.MicrosoftOAuth2)
            {
                m_connection.TokenStoreType = m_webTokenBox.TokenStoreType;

                if (m_webTokenBox.TokenStoreType == i.S.A.ha(1031304610))
                {
                    m_connection.ServerUser = m_webTokenBox.FileOrId;
                    m_connection.ServerPassword = m_webTokenBox.Password;
                }
                else
                {
                    // For token stores other than the compared one, TokenId is derived from the
                    // displayed value, the reverse direction of Utils.AppendServerHost in
                    // populateControls.
                    m_connection.TokenId = Utils.ExtractTokenId(m_webTokenBox.FileOrId);
                    m_connection.ServerUser = m_webTokenBox.TokenConnectionString;
                    m_connection.ServerPassword = m_webTokenBox.Password;
                }
            }
            else
            {
                m_connection.ServerUser = m_authUser.Text;
                m_connection.ServerPassword = m_authPwd.Text;
                // Non-OAuth2 types clear the token fields so values from an earlier OAuth2 setup
                // are not kept.
                m_connection.TokenStoreType = string.Empty;
                m_connection.TokenId = string.Empty;
            }

            m_connection.ServerTimeout = Convert.ToInt32(m_timeout.Text);
            m_connection.AuthenticationType = getAuthenticationType();
            m_connection.LogFile = m_saveLogFile.Checked ? m_logFile.Text : string.Empty;
            m_connection.Pipelining = m_pipelining.Checked;
            m_connection.Chunking = m_chunking.Checked;
            m_connection.ProxyHost = m_proxyHost.Text;
            int proxyPort;
            // A blank or non-numeric proxy port is stored as 0, because TryParse sets its out
            // value to 0 on failure.
            int.TryParse(m_proxyPort.Text, out proxyPort);
            m_connection.ProxyPort = proxyPort;
            m_connection.ProxyUser = m_proxyUser.Text;
            m_connection.ProxyPassword = m_proxyPassword.Text;

            string connStr = m_connection.ConnectionString;
        }

        private SmtpConnectionManager.ConnectionTypes getConnectionType()
		{
            // Falls back to Unsecure when nothing is selected; otherwise the text must match an
            // enum name or Enum.Parse throws.
            SmtpConnectionManager.ConnectionTypes connType = SmtpConnectionManager.ConnectionTypes.Unsecure;
			if (!string.IsNullOrEmpty(m_connectionType.Text))
			{
				connType = (SmtpConnectionManager.ConnectionTypes)Enum.Parse(typeof(SmtpConnectionManager.ConnectionTypes),
					m_connectionType.Text);
			}

			return connType;
		}

        private SmtpConnectionManager.AuthenticationTypes getAuthenticationType()
		{
            // Falls back to Auto when nothing is selected; otherwise the text must match an enum
            // name exactly.
            SmtpConnectionManager.AuthenticationTypes authType = SmtpConnectionManager.AuthenticationTypes.Auto;
			if (!string.IsNullOrEmpty(m_authType.Text))
			{
                authType = (SmtpConnectionManager.AuthenticationTypes)Enum.Parse(typeof(SmtpConnectionManager.AuthenticationTypes),
					m_authType.Text);
			}
			return authType;
		}

        /// <summary>
        /// Seeds the dialog with the current path and changes the text only when the user confirms
        /// with OK.
        /// </summary>
        private void btnBrowse_Click(object sender, EventArgs e)
        {
            m_saveLog.FileName = m_logFile.Text;
            if (m_saveLog.ShowDialog() == DialogResult.OK)
                m_logFile.Text = m_saveLog.FileName;
        }

        /// <summary>
        /// The log path box and browse button are usable only while log saving is checked.
        /// </summary>
        private void m_saveLogFile_CheckedChanged(object sender, EventArgs e)
        {
            m_logFile.Enabled = m_saveLogFile.Checked;
            btnBrowse.Enabled = m_saveLogFile.Checked;
        }

        /// <summary>
        /// Unboxes the current selection, so it needs an authentication type to be selected when
        /// the token box calls it.
        /// </summary>
        private Connection getRestConnection()
        {
            return SmtpConnection.GetRestConnection((SmtpConnectionManager.AuthenticationTypes)m_authType.SelectedItem);
        }

        #region Private vars

        private GroupBox groupBox1;
        private Label label6;
        private TextBox m_serverHost;
        private Label label4;
        private Button m_testConnection;
        private TextBox m_timeout;
        private Label label5;
        private TextBox m_serverPort;
        private Label label1;
        private ComboBox m_connectionType;
        private GroupBox groupBox2;
        private TextBox m_authPwd;
        private Label m_authLabel1;
        private TextBox m_authUser;
        private Label m_authLabel3;
        private Button button1;
        private Button btnOK;
        private Button btnHelp;
        private GroupBox groupBoxProxy;
        private TextBox m_proxyPort;
        private Label m_proxyPortLabel;
        private TextBox m_proxyHost;
        private Label m_proxyHostLabel;
        private GroupBox groupBox3;
        private TextBox m_proxyPassword;
        private Label _label1;
        private TextBox m_proxyUser;
        private Label label2;
        private TabControl tabControl1;
        private TabPage tabPage1;
        private TabPage tabPage2;
        private TabPage tabPage3;
        private TextBox m_logFile;
        private Label m_authLabel4;
        private ComboBox m_authType;
        private CheckBox m_saveLogFile;
        private CheckBox m_chunking;
        private CheckBox m_pipelining;
        private Button btnBrowse;
        /// <summary>
        /// Its filter is set in the constructor, and it is opened by btnBrowse_Click.
        /// </summary>
        private SaveFileDialog m_saveLog;
        /// <summary>
        /// Shown instead of groupBox2 for the OAuth2 authentication types.
        /// </summary>
        private GroupBox _m_webAuthenticationGroup;
        /// <summary>
        /// Holds the token store type, file or id, password and connection string that StoreProps
        /// maps onto the connection.
        /// </summary>
        private TokenBox m_webTokenBox;

        #endregion
    }
}
