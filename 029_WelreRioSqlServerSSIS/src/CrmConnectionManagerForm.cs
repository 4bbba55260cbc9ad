/*
 * A dialog that edits the properties of a CRM connection held in m_connection. The constructor
 * builds the controls and picks the first CRM version. On Load, LoadProps copies the connection's
 * values into the controls, and StoreProps writes them back. The test button and the organization
 * drop-down each save the connection string, apply the form's values, connect, then restore the
 * saved string, so nothing is committed until StoreProps runs on its own. IsValid checks the
 * required fields for the chosen version and deployment.
 */
using System;
using System.Windows.Forms;
using Microsoft.DataWarehouse.Controls;
using Microsoft.DataTransformationServices.Controls;
using Microsoft.SqlServer.Dts.Design;
using Microsoft.SqlServer.Dts.Runtime;
using DTS = Microsoft.SqlServer.Dts.Runtime.Wrapper;
using Crm = WelreRio.Dynamics.Crm;

namespace WelreRio.SqlServer.SSIS
{
	[System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling")]
	[HelpContext("https://www.vendor.example/ssis/dynamics-crm-connection")]
	sealed class CrmConnectionManagerForm : BaseConnectionForm<Crm.Connection>
	{
		#region Consts
		/// <summary>
		/// The switches compare combo box Text with these exact strings, so renaming one changes
		/// which branch runs. The two patterns have no anchors and may match anywhere in the host;
		/// \d? allows one optional digit after crm, so "disco.crm4.dynamics.com" matches O365Match.
		/// </summary>
		static class Consts
		{
			public const string Crm2011 = "CRM 2011+";
			public const string Crm4 = "CRM 4.0";
			public const string Crm3 = "CRM 3.0";
			public const string Premise = "Premise";
			public const string Live = "Live";
			public const string Hosted = "Hosted";
			public const string O365 = "Office 365";
			public const string O365Match = @"disco\.crm\d?\.dynamics\.com";
			public const string LiveMatch = @"dev\.crm\d?\.dynamics\.com";
		}
		#endregion

		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.TabPage tabProxy;
		private System.Windows.Forms.GroupBox grpProxy;
		private System.Windows.Forms.NumericUpDown num;
		private System.Windows.Forms.Label lblProxyPort;
		private System.Windows.Forms.TextBox txtProxyHost;
		private System.Windows.Forms.Label lblProxyHost;
		private System.Windows.Forms.GroupBox grpProxyCredentials;
		private System.Windows.Forms.TextBox txtProxyPwd;
		private System.Windows.Forms.Label lblProxyPwd;
		private System.Windows.Forms.TextBox txtProxyUser;
		private System.Windows.Forms.Label lblProxyUser;
		private System.Windows.Forms.TabPage tabGeneral;
		private System.Windows.Forms.GroupBox grpServer;
		private System.Windows.Forms.NumericUpDown numTimeout;
		private System.Windows.Forms.Label lblTimeout;
		private System.Windows.Forms.Button btnTest;
		private System.Windows.Forms.GroupBox grpCredentials;
		private System.Windows.Forms.TextBox txtPwd;
		private System.Windows.Forms.Label lblPwd;
		private System.Windows.Forms.TextBox txtUser;
		private System.Windows.Forms.Label lblUser;
		private System.Windows.Forms.TabControl tabControl;
		private System.Windows.Forms.GroupBox grpLogin;
		private System.Windows.Forms.Label lblLoginPwd;
		private System.Windows.Forms.Label lblLoginUser;
		private System.Windows.Forms.ComboBox cbDeployment;
		private System.Windows.Forms.Label lblDeployment;
		private System.Windows.Forms.Label lblHost;
		private System.Windows.Forms.TextBox txtHost;
		private System.Windows.Forms.ComboBox cbOrganization;
		private System.Windows.Forms.Label lblOrganization;
		private System.Windows.Forms.ComboBox cbSource;
		private System.Windows.Forms.Label lblSource;
		private System.Windows.Forms.CheckBox cbIntegratedAuth;
		private System.Windows.Forms.TextBox txtBypassList;
		private System.Windows.Forms.Label lblBypassList;
		private System.Windows.Forms.CheckBox cbBypassLocal;
		private System.Windows.Forms.Button btnHelp;

		public CrmConnectionManagerForm(
			Microsoft.SqlServer.Dts.Runtime.ConnectionManager connectionManager,
			IServiceProvider serviceProvider) :
			base(
			Res.Connections.DynamicsIcon,
			Res.Connections.CrmBanner,
			OnLoadHandling.AutoScale,
			connectionManager,
			serviceProvider)
		{
			InitializeComponent();
			// Setting SelectedIndex fires cbSource_SelectedIndexChanged, which InitializeComponent
			// wired up, so the deployment list is filled for the first version before Load runs.
			cbSource.Items.AddRange(new string[] { Consts.Crm2011, Consts.Crm4, Consts.Crm3 });
			cbSource.SelectedIndex = 0;
		}

		private void InitializeComponent()
		{
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnHelp = new System.Windows.Forms.Button();
			this.tabProxy = new System.Windows.Forms.TabPage();
			this.grpProxy = new System.Windows.Forms.GroupBox();
			this.num = new System.Windows.Forms.NumericUpDown();
			this.lblProxyPort = new System.Windows.Forms.Label();
			this.txtProxyHost = new System.Windows.Forms.TextBox();
			this.lblProxyHost = new System.Windows.Forms.Label();
			this.grpProxyCredentials = new System.Windows.Forms.GroupBox();
			this.txtProxyPwd = new System.Windows.Forms.TextBox();
			this.lblProxyPwd = new System.Windows.Forms.Label();
			this.txtProxyUser = new System.Windows.Forms.TextBox();
			this.lblProxyUser = new System.Windows.Forms.Label();
			this.tabGeneral = new System.Windows.Forms.TabPage();
			this.cbSource = new System.Windows.Forms.ComboBox();
			this.lblSource = new System.Windows.Forms.Label();
			this.cbDeployment = new System.Windows.Forms.ComboBox();
			this.lblDeployment = new System.Windows.Forms.Label();
			this.grpServer = new System.Windows.Forms.GroupBox();
			this.cbOrganization = new System.Windows.Forms.ComboBox();
			this.lblOrganization = new System.Windows.Forms.Label();
			this.txtHost = new System.Windows.Forms.TextBox();
			this.lblHost = new System.Windows.Forms.Label();
			this.numTimeout = new System.Windows.Forms.NumericUpDown();
			this.lblTimeout = new System.Windows.Forms.Label();
			this.btnTest = new System.Windows.Forms.Button();
			this.grpCredentials = new System.Windows.Forms.GroupBox();
			this.cbIntegratedAuth = new System.Windows.Forms.CheckBox();
			this.txtPwd = new System.Windows.Forms.TextBox();
			this.lblPwd = new System.Windows.Forms.Label();
			this.txtUser = new System.Windows.Forms.TextBox();
			this.lblUser = new System.Windows.Forms.Label();
			this.tabControl = new System.Windows.Forms.TabControl();
			this.grpLogin = new System.Windows.Forms.GroupBox();
			this.lblLoginPwd = new System.Windows.Forms.Label();
			this.lblLoginUser = new System.Windows.Forms.Label();
			this.txtBypassList = new System.Windows.Forms.TextBox();
			this.lblBypassList = new System.Windows.Forms.Label();
			this.cbBypassLocal = new System.Windows.Forms.CheckBox();
			this.tabProxy.SuspendLayout();
			this.grpProxy.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.num)).BeginInit();
			this.grpProxyCredentials.SuspendLayout();
			this.tabGeneral.SuspendLayout();
			this.grpServer.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numTimeout)).BeginInit();
			this.grpCredentials.SuspendLayout();
			this.tabControl.SuspendLayout();
			this.grpLogin.SuspendLayout();
			this.SuspendLayout();
			// 
			// btnOK
			// 
			this.btnOK.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.Location = new System.Drawing.Point(185, 323);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(75, 23);
			this.btnOK.TabIndex = 51;
			this.btnOK.Text = "";
			this.btnOK.UseVisualStyleBackColor = true;
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(266, 323);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.TabIndex = 52;
			this.btnCancel.Text = "";
			this.btnCancel.UseVisualStyleBackColor = true;
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// btnHelp
			// 
			this.btnHelp.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			this.btnHelp.Location = new System.Drawing.Point(10, 323);
			this.btnHelp.Name = "btnHelp";
			this.btnHelp.Size = new System.Drawing.Size(75, 23);
			this.btnHelp.TabIndex = 50;
			this.btnHelp.Text = "";
			this.btnHelp.UseVisualStyleBackColor = true;
			this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
			// 
			// tabProxy
			// 
			this.tabProxy.Controls.Add(this.grpProxy);
			this.tabProxy.Location = new System.Drawing.Point(4, 22);
			this.tabProxy.Name = "tabProxy";
			this.tabProxy.Size = new System.Drawing.Size(323, 277);
			this.tabProxy.TabIndex = 2;
			this.tabProxy.Text = "";
			this.tabProxy.UseVisualStyleBackColor = true;
			// 
			// grpProxy
			// 
			this.grpProxy.Controls.Add(this.txtBypassList);
			this.grpProxy.Controls.Add(this.num);
			this.grpProxy.Controls.Add(this.lblBypassList);
			this.grpProxy.Controls.Add(this.lblProxyPort);
			this.grpProxy.Controls.Add(this.cbBypassLocal);
			this.grpProxy.Controls.Add(this.txtProxyHost);
			this.grpProxy.Controls.Add(this.lblProxyHost);
			this.grpProxy.Controls.Add(this.grpProxyCredentials);
			this.grpProxy.Location = new System.Drawing.Point(5, 15);
			this.grpProxy.Name = "grpProxy";
			this.grpProxy.Size = new System.Drawing.Size(309, 245);
			this.grpProxy.TabIndex = 26;
			this.grpProxy.TabStop = false;
			this.grpProxy.Text = "";
			// 
			// num
			// 
			this.num.Location = new System.Drawing.Point(243, 36);
			this.num.Maximum = new decimal(new int[] { 65535, 0, 0, 0 });
			this.num.Name = "num";
			this.num.Size = new System.Drawing.Size(48, 21);
			this.num.TabIndex = 29;
			// 
			// lblProxyPort
			// 
			this.lblProxyPort.AutoSize = true;
			this.lblProxyPort.Location = new System.Drawing.Point(240, 20);
			this.lblProxyPort.Name = "lblProxyPort";
			this.lblProxyPort.Size = new System.Drawing.Size(31, 13);
			this.lblProxyPort.TabIndex = 28;
			this.lblProxyPort.Text = "";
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
			this.lblProxyHost.Text = "";
			// 
			// grpProxyCredentials
			// 
			this.grpProxyCredentials.Controls.Add(this.txtProxyPwd);
			this.grpProxyCredentials.Controls.Add(this.lblProxyPwd);
			this.grpProxyCredentials.Controls.Add(this.txtProxyUser);
			this.grpProxyCredentials.Controls.Add(this.lblProxyUser);
			this.grpProxyCredentials.Location = new System.Drawing.Point(18, 63);
			this.grpProxyCredentials.Name = "grpProxyCredentials";
			this.grpProxyCredentials.Size = new System.Drawing.Size(273, 90);
			this.grpProxyCredentials.TabIndex = 30;
			this.grpProxyCredentials.TabStop = false;
			this.grpProxyCredentials.Text = "";
			// 
			// txtProxyPwd
			// 
			this.txtProxyPwd.Location = new System.Drawing.Point(83, 52);
			this.txtProxyPwd.Name = "txtProxyPwd";
			this.txtProxyPwd.Size = new System.Drawing.Size(170, 21);
			this.txtProxyPwd.TabIndex = 34;
			this.txtProxyPwd.UseSystemPasswordChar = true;
			// 
			// lblProxyPwd
			// 
			this.lblProxyPwd.AutoSize = true;
			this.lblProxyPwd.Location = new System.Drawing.Point(10, 55);
			this.lblProxyPwd.Name = "lblProxyPwd";
			this.lblProxyPwd.Size = new System.Drawing.Size(57, 13);
			this.lblProxyPwd.TabIndex = 33;
			this.lblProxyPwd.Text = "";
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
			this.lblProxyUser.Text = "";
			// 
			// tabGeneral
			// 
			this.tabGeneral.Controls.Add(this.cbSource);
			this.tabGeneral.Controls.Add(this.lblSource);
			this.tabGeneral.Controls.Add(this.cbDeployment);
			this.tabGeneral.Controls.Add(this.lblDeployment);
			this.tabGeneral.Controls.Add(this.grpServer);
			this.tabGeneral.Location = new System.Drawing.Point(4, 22);
			this.tabGeneral.Name = "tabGeneral";
			this.tabGeneral.Padding = new System.Windows.Forms.Padding(3);
			this.tabGeneral.Size = new System.Drawing.Size(323, 277);
			this.tabGeneral.TabIndex = 0;
			this.tabGeneral.Text = "";
			this.tabGeneral.UseVisualStyleBackColor = true;
			// 
			// cbSource
			// 
			this.cbSource.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbSource.FormattingEnabled = true;
			this.cbSource.Location = new System.Drawing.Point(51, 8);
			this.cbSource.Name = "cbSource";
			this.cbSource.Size = new System.Drawing.Size(88, 21);
			this.cbSource.TabIndex = 2;
			this.cbSource.SelectedIndexChanged += new System.EventHandler(this.cbSource_SelectedIndexChanged);
			// 
			// lblSource
			// 
			this.lblSource.AutoSize = true;
			this.lblSource.Location = new System.Drawing.Point(5, 11);
			this.lblSource.Name = "lblSource";
			this.lblSource.Size = new System.Drawing.Size(43, 13);
			this.lblSource.TabIndex = 1;
			this.lblSource.Text = "";
			// 
			// cbDeployment
			// 
			this.cbDeployment.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbDeployment.Enabled = false;
			this.cbDeployment.FormattingEnabled = true;
			this.cbDeployment.Location = new System.Drawing.Point(213, 8);
			this.cbDeployment.Name = "cbDeployment";
			this.cbDeployment.Size = new System.Drawing.Size(94, 21);
			this.cbDeployment.TabIndex = 4;
			this.cbDeployment.SelectedIndexChanged += new System.EventHandler(this.cbDeployment_SelectedIndexChanged);
			// 
			// lblDeployment
			// 
			this.lblDeployment.AutoSize = true;
			this.lblDeployment.Location = new System.Drawing.Point(139, 11);
			this.lblDeployment.Name = "lblDeployment";
			this.lblDeployment.Size = new System.Drawing.Size(68, 13);
			this.lblDeployment.TabIndex = 3;
			this.lblDeployment.Text = "";
			// 
			// grpServer
			// 
			this.grpServer.Controls.Add(this.cbOrganization);
			this.grpServer.Controls.Add(this.lblOrganization);
			this.grpServer.Controls.Add(this.txtHost);
			this.grpServer.Controls.Add(this.lblHost);
			this.grpServer.Controls.Add(this.numTimeout);
			this.grpServer.Controls.Add(this.lblTimeout);
			this.grpServer.Controls.Add(this.btnTest);
			this.grpServer.Controls.Add(this.grpCredentials);
			this.grpServer.Location = new System.Drawing.Point(5, 38);
			this.grpServer.Name = "grpServer";
			this.grpServer.Size = new System.Drawing.Size(309, 233);
			this.grpServer.TabIndex = 5;
			this.grpServer.TabStop = false;
			this.grpServer.Text = "";
			// 
			// cbOrganization
			// 
			this.cbOrganization.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbOrganization.FormattingEnabled = true;
			this.cbOrganization.Location = new System.Drawing.Point(93, 167);
			this.cbOrganization.Name = "cbOrganization";
			this.cbOrganization.Size = new System.Drawing.Size(198, 21);
			this.cbOrganization.TabIndex = 15;
			this.cbOrganization.DropDown += new System.EventHandler(this.cbOrganization_DropDown);
			// 
			// lblOrganization
			// 
			this.lblOrganization.AutoSize = true;
			this.lblOrganization.Location = new System.Drawing.Point(15, 170);
			this.lblOrganization.Name = "lblOrganization";
			this.lblOrganization.Size = new System.Drawing.Size(72, 13);
			this.lblOrganization.TabIndex = 14;
			this.lblOrganization.Text = "";
			// 
			// txtHost
			// 
			this.txtHost.Location = new System.Drawing.Point(18, 41);
			this.txtHost.Name = "txtHost";
			this.txtHost.Size = new System.Drawing.Size(273, 21);
			this.txtHost.TabIndex = 7;
			// 
			// lblHost
			// 
			this.lblHost.AutoSize = true;
			this.lblHost.Location = new System.Drawing.Point(15, 25);
			this.lblHost.Name = "lblHost";
			this.lblHost.Size = new System.Drawing.Size(43, 13);
			this.lblHost.TabIndex = 6;
			this.lblHost.Text = "";
			// 
			// numTimeout
			// 
			this.numTimeout.Location = new System.Drawing.Point(115, 197);
			this.numTimeout.Maximum = new decimal(new int[] { 3600, 0, 0, 0 });
			this.numTimeout.Name = "numTimeout";
			this.numTimeout.Size = new System.Drawing.Size(50, 21);
			this.numTimeout.TabIndex = 17;
			// 
			// lblTimeout
			// 
			this.lblTimeout.AutoSize = true;
			this.lblTimeout.Location = new System.Drawing.Point(15, 199);
			this.lblTimeout.Name = "lblTimeout";
			this.lblTimeout.Size = new System.Drawing.Size(85, 13);
			this.lblTimeout.TabIndex = 16;
			this.lblTimeout.Text = "";
			// 
			// btnTest
			// 
			this.btnTest.Location = new System.Drawing.Point(189, 197);
			this.btnTest.Name = "btnTest";
			this.btnTest.Size = new System.Drawing.Size(102, 23);
			this.btnTest.TabIndex = 18;
			this.btnTest.Text = "";
			this.btnTest.UseVisualStyleBackColor = true;
			this.btnTest.Click += new System.EventHandler(this.btnTest_Click);
			// 
			// grpCredentials
			// 
			this.grpCredentials.Controls.Add(this.cbIntegratedAuth);
			this.grpCredentials.Controls.Add(this.txtPwd);
			this.grpCredentials.Controls.Add(this.lblPwd);
			this.grpCredentials.Controls.Add(this.txtUser);
			this.grpCredentials.Controls.Add(this.lblUser);
			this.grpCredentials.Location = new System.Drawing.Point(18, 68);
			this.grpCredentials.Name = "grpCredentials";
			this.grpCredentials.Size = new System.Drawing.Size(273, 90);
			this.grpCredentials.TabIndex = 8;
			this.grpCredentials.TabStop = false;
			this.grpCredentials.Text = "";
			// 
			// cbIntegratedAuth
			// 
			this.cbIntegratedAuth.AutoSize = true;
			this.cbIntegratedAuth.BackColor = System.Drawing.SystemColors.Window;
			this.cbIntegratedAuth.Location = new System.Drawing.Point(83, 0);
			this.cbIntegratedAuth.Name = "cbIntegratedAuth";
			this.cbIntegratedAuth.Size = new System.Drawing.Size(120, 17);
			this.cbIntegratedAuth.TabIndex = 9;
			this.cbIntegratedAuth.Text = "";
			this.cbIntegratedAuth.UseVisualStyleBackColor = false;
			this.cbIntegratedAuth.Visible = false;
			this.cbIntegratedAuth.CheckedChanged += new System.EventHandler(this.cbOutput_CheckedChanged);
			// 
			// txtPwd
			// 
			this.txtPwd.Location = new System.Drawing.Point(83, 52);
			this.txtPwd.Name = "txtPwd";
			this.txtPwd.Size = new System.Drawing.Size(170, 21);
			this.txtPwd.TabIndex = 13;
			this.txtPwd.UseSystemPasswordChar = true;
			// 
			// lblPwd
			// 
			this.lblPwd.AutoSize = true;
			this.lblPwd.Location = new System.Drawing.Point(10, 55);
			this.lblPwd.Name = "lblPwd";
			this.lblPwd.Size = new System.Drawing.Size(57, 13);
			this.lblPwd.TabIndex = 12;
			this.lblPwd.Text = "";
			// 
			// txtUser
			// 
			this.txtUser.Location = new System.Drawing.Point(83, 22);
			this.txtUser.Name = "txtUser";
			this.txtUser.Size = new System.Drawing.Size(170, 21);
			this.txtUser.TabIndex = 11;
			// 
			// lblUser
			// 
			this.lblUser.AutoSize = true;
			this.lblUser.Location = new System.Drawing.Point(10, 25);
			this.lblUser.Name = "lblUser";
			this.lblUser.Size = new System.Drawing.Size(62, 13);
			this.lblUser.TabIndex = 10;
			this.lblUser.Text = "";
			// 
			// tabControl
			// 
			this.tabControl.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.tabControl.Controls.Add(this.tabGeneral);
			this.tabControl.Controls.Add(this.tabProxy);
			this.tabControl.Location = new System.Drawing.Point(10, 10);
			this.tabControl.Name = "tabControl";
			this.tabControl.SelectedIndex = 0;
			this.tabControl.Size = new System.Drawing.Size(331, 303);
			this.tabControl.TabIndex = 0;
			// 
			// grpLogin
			// 
			this.grpLogin.Controls.Add(this.lblLoginPwd);
			this.grpLogin.Controls.Add(this.lblLoginUser);
			this.grpLogin.Location = new System.Drawing.Point(18, 63);
			this.grpLogin.Name = "grpLogin";
			this.grpLogin.Size = new System.Drawing.Size(273, 90);
			this.grpLogin.TabIndex = 30;
			this.grpLogin.TabStop = false;
			this.grpLogin.Text = "";
			// 
			// lblLoginPwd
			// 
			this.lblLoginPwd.AutoSize = true;
			this.lblLoginPwd.Location = new System.Drawing.Point(10, 55);
			this.lblLoginPwd.Name = "lblLoginPwd";
			this.lblLoginPwd.Size = new System.Drawing.Size(56, 13);
			this.lblLoginPwd.TabIndex = 33;
			this.lblLoginPwd.Text = "";
			// 
			// lblLoginUser
			// 
			this.lblLoginUser.AutoSize = true;
			this.lblLoginUser.Location = new System.Drawing.Point(10, 25);
			this.lblLoginUser.Name = "lblLoginUser";
			this.lblLoginUser.Size = new System.Drawing.Size(61, 13);
			this.lblLoginUser.TabIndex = 31;
			this.lblLoginUser.Text = "";
			// 
			// txtBypassList
			// 
			this.txtBypassList.Location = new System.Drawing.Point(133, 187);
			this.txtBypassList.Name = "txtBypassList";
			this.txtBypassList.Size = new System.Drawing.Size(158, 21);
			this.txtBypassList.TabIndex = 40;
			// 
			// lblBypassList
			// 
			this.lblBypassList.AutoSize = true;
			this.lblBypassList.Location = new System.Drawing.Point(15, 190);
			this.lblBypassList.Name = "lblBypassList";
			this.lblBypassList.Size = new System.Drawing.Size(114, 13);
			this.lblBypassList.TabIndex = 39;
			this.lblBypassList.Text = "";
			// 
			// cbBypassLocal
			// 
			this.cbBypassLocal.AutoSize = true;
			this.cbBypassLocal.Location = new System.Drawing.Point(18, 163);
			this.cbBypassLocal.Name = "cbBypassLocal";
			this.cbBypassLocal.Size = new System.Drawing.Size(153, 17);
			this.cbBypassLocal.TabIndex = 38;
			this.cbBypassLocal.Text = "";
			this.cbBypassLocal.UseVisualStyleBackColor = true;
			// 
			// CrmConnectionManagerForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.AcceptButton = this.btnOK;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(350, 353);
			this.Controls.Add(this.tabControl);
			this.Controls.Add(this.btnHelp);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.Font = new System.Drawing.Font("", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "CrmConnectionManagerForm";
			this.Text = DisplayName;
			this.Load += new System.EventHandler(this.CrmConnectionManagerForm_Load);
			this.tabProxy.ResumeLayout(false);
			this.grpProxy.ResumeLayout(false);
			this.grpProxy.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.num)).EndInit();
			this.grpProxyCredentials.ResumeLayout(false);
			this.grpProxyCredentials.PerformLayout();
			this.tabGeneral.ResumeLayout(false);
			this.tabGeneral.PerformLayout();
			this.grpServer.ResumeLayout(false);
			this.grpServer.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.numTimeout)).EndInit();
			this.grpCredentials.ResumeLayout(false);
			this.grpCredentials.PerformLayout();
			this.tabControl.ResumeLayout(false);
			this.grpLogin.ResumeLayout(false);
			this.grpLogin.PerformLayout();
			this.ResumeLayout(false);
		}

		/// <summary>
		/// Runs after the constructor, so the stored connection replaces the default version
		/// selection.
		/// </summary>
		private void CrmConnectionManagerForm_Load(object sender, EventArgs e)
		{
			LoadProps();
		}

		/// <summary>
		/// Returns true when the required fields are filled. Otherwise it shows the message for the
		/// first empty field and focuses that field. Only CRM 4.0 with a deployment other than
		/// Premise needs user, password and organization as well as the host.
		/// </summary>
		protected override bool IsValid()
		{
			bool result = false;
			string errMsg = string.Empty;
			Control control = null;
			switch (cbSource.Text)
			{
				case Consts.Crm2011:
					if (string.IsNullOrEmpty(txtHost.Text))
					{
						control = txtHost;
						errMsg = Res.Connections.InvalidServerHost;
					}
					else
						result = true;
					break;
				case Consts.Crm4:
					switch (cbDeployment.Text)
					{
						case Consts.Premise:
							if (string.IsNullOrEmpty(txtHost.Text))
							{
								control = txtHost;
								errMsg = Res.Connections.InvalidServerHost;
							}
							else
								result = true;
							break;
						// Covers Live, Hosted and an empty deployment selection. Fields are
						// checked in order: host, user, password, organization.
						default:
							if (string.IsNullOrEmpty(txtHost.Text))
							{
								control = txtHost;
								errMsg = Res.Connections.InvalidServerHost;
							}
							else
							{
								if (string.IsNullOrEmpty(txtUser.Text))
								{
									control = txtUser;
									errMsg = Res.Connections.InvalidServerUser;
								}
								else
								{
									if (string.IsNullOrEmpty(txtPwd.Text))
									{
										control = txtPwd;
										errMsg = Res.Connections.InvalidServerPwd;
									}
									else
									{
										if (string.IsNullOrEmpty(cbOrganization.Text))
										{
											control = cbOrganization;
											errMsg = Res.Connections.InvalidOrganization;
										}
										else
											result = true;
									}
								}
							}
							break;
					}
					break;
				case Consts.Crm3:
					if (string.IsNullOrEmpty(txtHost.Text))
					{
						control = txtHost;
						errMsg = Res.Connections.InvalidServerHost;
					}
					else
						result = true;
					break;
			}
			if (!result)
			{
				UtilsUI.ShowException(errMsg);
				control.Focus();
			}
			return result;
		}

		/// <summary>
		/// Writes the form's values into m_connection so the test uses them. It then tests a
		/// separate connection acquired from the ConnectionManager and restores the saved string in
		/// finally, whether or not the test succeeds.
		/// </summary>
		private async void btnTest_Click(object sender, EventArgs e)
		{
			// save current props
			string connectionString = m_connection.ConnectionString;
			// The saved value is the m_connectionString field, which replaces the property read on
			// the line above.
			connectionString = m_connection.m_connectionString;
			StoreProps();

			try
			{
				m_connection.RetainSameConnection = false;
				Crm::Connection connection = (Crm::Connection)UtilsUI.AcquireIndependentConnection(ConnectionManager);
				connection.ConnectionString = m_connection.m_connectionString;
				// Connect and Close are passed as delegates, and UtilsUI.TestConnection runs them
				// against the button.
				await UtilsUI.TestConnection(btnTest, connection.Connect, connection.Close);
			}
			catch (Exception ex)
			{
				UtilsUI.ShowException(ex);
			}
			finally
			{
				// restore prev props.
				m_connection.ConnectionString = connectionString;
			}
		}

		/// <summary>
		/// Clears the deployment list, host and organization, then refills the deployment list for
		/// the chosen version. CRM 3.0 leaves the deployment list empty and disables both combos.
		/// LoadProps sets the host after changing the version because this handler wipes it.
		/// </summary>
		private void cbSource_SelectedIndexChanged(object sender, EventArgs e)
		{
			cbDeployment.Items.Clear();
			cbDeployment.Text = string.Empty;
			txtHost.Text = string.Empty;
			cbOrganization.Text = string.Empty;

			switch (cbSource.Text)
			{
				case Consts.Crm2011:
					cbDeployment.Enabled = true;
					cbOrganization.Enabled = true;
					cbDeployment.Items.AddRange(
						new string[]
						{ 
							Consts.O365,
							Consts.Premise,
							Consts.Live
						}
					);
					break;
				case Consts.Crm4:
					cbDeployment.Enabled = true;
					cbOrganization.Enabled = true;
					cbDeployment.Items.AddRange(
						new string[]
						{ 
							Consts.Premise,
							Consts.Live,
							Consts.Hosted
						}
					);
					break;
				case Consts.Crm3:
					cbDeployment.Enabled = false;
					cbOrganization.Enabled = false;
					break;
			}
		}

		/// <summary>
		/// Hides and unchecks integrated auth on every change and shows it only for Premise. For
		/// O365 or Live, a host that fails the matching pattern is replaced by a template address.
		/// For example, "crm.example.com" becomes the Live template.
		/// </summary>
		private void cbDeployment_SelectedIndexChanged(object sender, EventArgs e)
		{
			cbIntegratedAuth.Visible = false;
			cbIntegratedAuth.Checked = false;
			switch (cbSource.Text)
			{
				case Consts.Crm2011:
					switch (cbDeployment.Text)
					{
						case Consts.O365:
							if (!System.Text.RegularExpressions.Regex.IsMatch(txtHost.Text, Consts.O365Match))
								txtHost.Text = "https://server:port/"+Consts.Premise;
							break;
						case Consts.Premise:
							cbIntegratedAuth.Visible = true;
							break;
						case Consts.Live:
							if (!System.Text.RegularExpressions.Regex.IsMatch(txtHost.Text, Consts.LiveMatch))
								txtHost.Text = "https://tenant.api.crm.dynamics.com/xrm.svc";
							break;
					}
					break;
				case Consts.Crm4:
					switch (cbDeployment.Text)
					{
						case Consts.Premise:
							cbIntegratedAuth.Visible = true;
							break;
						case Consts.Live:
							if (!System.Text.RegularExpressions.Regex.IsMatch(txtHost.Text, Consts.LiveMatch))
								txtHost.Text = "https://tenant.dynamics.com";
							break;
						default:
							break;
					}
					break;
			}
		}

		/// <summary>
		/// Unlike the test button, this connects m_connection itself, after clearing its
		/// organization name. If that fails, the error is shown and the list stays as it was. On
		/// success, the list is replaced and the typed text is put back.
		/// </summary>
		private void cbOrganization_DropDown(object sender, EventArgs e)
		{
			using (WaitCursor waitCursor = new WaitCursor())
			{
				// save current props
				string connectionString = m_connection.ConnectionString;
				connectionString = m_connection.m_connectionString;
				StoreProps();
				m_connection.OrganizationName = string.Empty;

				string[] organizations = null;
				try
				{
					m_connection.RetainSameConnection = false;
					m_connection.Connect();
					organizations = m_connection.GetOrganizations();
					m_connection.Close();
				}
				catch (Exception ex)
				{
					UtilsUI.ShowException(ex);
				}
				finally
				{
					// restore prev props.
					m_connection.ConnectionString = connectionString;
				}

				if (null != organizations)
				{
					string currText = cbOrganization.Text;
					cbOrganization.Items.Clear();
					foreach (string organization in organizations)
						cbOrganization.Items.Add(organization);
					cbOrganization.Text = currText;
				}
			}
		}

		/// <summary>
		/// Checked integrated auth disables the user and password boxes.
		/// </summary>
		private void cbOutput_CheckedChanged(object sender, EventArgs e)
		{
			txtUser.Enabled = txtPwd.Enabled = !cbIntegratedAuth.Checked;
		}

		/// <summary>
		/// Has no effect without a connection. With Premise and integrated auth, the user and
		/// password boxes are emptied first, so an empty ServerUser is stored. LoadProps reads that
		/// back as integrated auth.
		/// </summary>
		protected override void StoreProps()
		{
			if (null == m_connection) return;

			if (cbDeployment.Text == Consts.Premise && cbIntegratedAuth.Checked)
			{
				txtUser.Text = string.Empty;
				txtPwd.Text = string.Empty;
			}

			switch (cbSource.Text)
			{
				case Consts.Crm2011:
					// Every CRM 2011+ deployment is stored as O365. LoadProps works out the
					// deployment again from the host patterns.
					m_connection.DeploymentType = CrmConnectionManager.DeploymentTypes.O365;
					break;
				case Consts.Crm4:
					// The list position becomes the enum value: Premise 0, Live 1, Hosted 2.
					// LoadProps casts it back, so the item order here must match the enum.
					m_connection.DeploymentType = (CrmConnectionManager.DeploymentTypes)cbDeployment.SelectedIndex;
					break;
				case Consts.Crm3:
					m_connection.DeploymentType = CrmConnectionManager.DeploymentTypes.Premise3;
					break;
			}
			m_connection.ServerHost = txtHost.Text;
			m_connection.ServerUser = txtUser.Text;
			m_connection.ServerPassword = txtPwd.Text;
			m_connection.OrganizationName = cbOrganization.Text;
			m_connection.ServerTimeout = (int)numTimeout.Value;
			m_connection.ProxyHost = txtProxyHost.Text;
			m_connection.ProxyPort = (int)num.Value;
			m_connection.ProxyUser = txtProxyUser.Text;
			m_connection.ProxyPassword = txtProxyPwd.Text;
			m_connection.ProxyBypassList = txtBypassList.Text;
			m_connection.ProxyBypassLocal = cbBypassLocal.Checked;

			// The value is discarded, so only the effect of the getter is wanted here.
			_ = m_connection.ConnectionString;
		}

		private void LoadProps()
		{
			if (null == m_connection) return;
			switch (m_connection.DeploymentType)
			{
				// Setting cbSource.Text fires the version handler before the deployment is chosen,
				// so the deployment list already holds the needed items.
				case CrmConnectionManager.DeploymentTypes.Premise3:
					cbSource.Text = Consts.Crm3;
					break;
				case CrmConnectionManager.DeploymentTypes.O365:
					cbSource.Text = Consts.Crm2011;
					if (System.Text.RegularExpressions.Regex.IsMatch(m_connection.ServerHost, Consts.O365Match))
						cbDeployment.Text = Consts.O365;
					else if(System.Text.RegularExpressions.Regex.IsMatch(m_connection.ServerHost, Consts.LiveMatch))
						cbDeployment.Text = Consts.Live;
					else
						cbDeployment.Text = Consts.Premise;
					break;
				default:
					cbSource.Text = Consts.Crm4;
					// Inverse of the cast in StoreProps: the enum value selects the item at that
					// position in the CRM 4.0 list.
					cbDeployment.SelectedIndex = (int)m_connection.DeploymentType;
					break;
			}
			// Set after the deployment selection because the deployment handler may overwrite the
			// host with a template.
			txtHost.Text = m_connection.ServerHost;
			txtUser.Text = m_connection.ServerUser;
			txtPwd.Text = m_connection.ServerPassword;
			// A DropDownList only takes Text that matches an item, so the stored name is added
			// first.
			cbOrganization.Items.Add(m_connection.OrganizationName);
			cbOrganization.Text = m_connection.OrganizationName;
			// NumericUpDown throws if Value falls outside its range, which is 0–3600 here and
			// 0–65535 for the proxy port.
			numTimeout.Value = m_connection.ServerTimeout;
			if (cbDeployment.Text == Consts.Premise)
			{
				cbIntegratedAuth.Visible = true;
				// No integrated auth flag is read from the connection. An empty stored user means
				// it was on.
				cbIntegratedAuth.Checked = string.IsNullOrEmpty(m_connection.ServerUser);
			}

			txtProxyHost.Text = m_connection.ProxyHost;
			num.Value = m_connection.ProxyPort;
			txtProxyUser.Text = m_connection.ProxyUser;
			txtProxyPwd.Text = m_connection.ProxyPassword;
			txtBypassList.Text = m_connection.ProxyBypassList;
			cbBypassLocal.Checked = m_connection.ProxyBypassLocal;
		}
	}
}
