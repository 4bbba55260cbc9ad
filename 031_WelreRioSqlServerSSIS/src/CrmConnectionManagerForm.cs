/*
 * Provides the design-time editor dialog for a Dynamics CRM connection manager in an SSIS package,
 * with a Server tab and a Proxy tab. On load, LoadProps copies the wrapped connection's properties
 * into the controls. The version and deployment combo boxes then reshape the rest of the form
 * through their change handlers. StoreProps writes the controls back to the connection, both when
 * the dialog is accepted and temporarily for the Test Connection button and the organization
 * lookup. Those two actions save the connection string first and restore it afterwards, so trying
 * out settings does not commit them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Design;
using Microsoft.DataWarehouse.Controls;
using WelreRio.Dynamics.Crm;

namespace WelreRio.SqlServer.SSIS
{
    [HelpContext("http://www.vendor-help.example/ssis/dynamics-crm-connection")]
    internal sealed class CrmConnectionManagerForm : BaseConnectionForm<WelreRio.Dynamics.Crm.Connection>
    {
        /// <summary>
        /// Holds display strings shared by the combo boxes and the switch statements, so the item
        /// text and the case labels always match exactly.
        /// </summary>
        private static class Consts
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

        private Button btnOK;
        private Button btnCancel;
        private TabPage tabProxy;
        private GroupBox groupProxy;
        private NumericUpDown txtProxyPort;
        private Label label4;
        private TextBox txtProxyHost;
        private Label label3;
        private GroupBox groupProxyServer;
        private TextBox txtProxyPass;
        private Label label5;
        private TextBox txtProxyUser;
        private Label label6;
        private TabPage tabServer;
        private GroupBox groupServerCsv;
        private NumericUpDown txtServerTimeout;
        private Label lblServerTimeout;
        private Button btnTest;
        private GroupBox groupServerDb;
        private TextBox txtServerPass;
        private Label lblServerPass;
        private TextBox txtServerUser;
        private Label lblServerUser;
        private TabControl tabControl;
        private GroupBox authO365;
        private Label label11;
        private Label label12;
        private ComboBox cbDeploymentType;
        private Label label1;
        private Label label2;
        private TextBox txtServerHost;
        private ComboBox cbOrganization;
        private Label lblOrganization;
        private ComboBox cbVersion;
        private Label label16;
        private CheckBox ckAppOnly;
        private TextBox txtProxyBypassList;
        private Label label10;
        private CheckBox checkBypassLocal;
        private Button btnHelp;

        public CrmConnectionManagerForm (ConnectionManager ConnectionManager, IServiceProvider ServiceProvider)
            : base (Res.Connections.DynamicsIcon, Res.Connections.CrmBanner, BaseForm.OnLoadHandling.AutoScale, ConnectionManager, ServiceProvider)
        {
            // Setting SelectedIndex on the next lines raises cbVersion_SelectedIndexChanged, so
            // the handlers must be wired up before it runs.
            InitializeComponent ();

            // This is one time only.
            cbVersion.Items.AddRange (new object[] { Consts.Crm2011, Consts.Crm4, Consts.Crm3 });
            // Selecting the first entry makes CRM 2011+ the default and fills the deployment list
            // with its Office 365 / Premise / Live choices.
            cbVersion.SelectedIndex = 0;

        }

        /// <summary>
        /// Builds the control tree. Proxy port is limited to 0–65535 and timeout to 0–3600 seconds
        /// by the NumericUpDown bounds. The deployment combo starts disabled until a version is
        /// chosen.
        /// </summary>
        private void InitializeComponent()
        {
            this.btnOK = new Button();
            this.btnCancel = new Button();
            this.btnHelp = new Button();
            this.tabProxy = new TabPage();
            this.groupProxy = new GroupBox();
            this.txtProxyPort = new NumericUpDown();
            this.label4 = new Label();
            this.txtProxyHost = new TextBox();
            this.label3 = new Label();
            this.groupProxyServer = new GroupBox();
            this.txtProxyPass = new TextBox();
            this.label5 = new Label();
            this.txtProxyUser = new TextBox();
            this.label6 = new Label();
            this.tabServer = new TabPage();
            this.cbVersion = new ComboBox();
            this.label16 = new Label();
            this.cbDeploymentType = new ComboBox();
            this.label1 = new Label();
            this.groupServerCsv = new GroupBox();
            this.cbOrganization = new ComboBox();
            this.lblOrganization = new Label();
            this.txtServerHost = new TextBox();
            this.label2 = new Label();
            this.txtServerTimeout = new NumericUpDown();
            this.lblServerTimeout = new Label();
            this.btnTest = new Button();
            this.groupServerDb = new GroupBox();
            this.ckAppOnly = new CheckBox();
            this.txtServerPass = new TextBox();
            this.lblServerPass = new Label();
            this.txtServerUser = new TextBox();
            this.lblServerUser = new Label();
            this.tabControl = new TabControl();
            this.authO365 = new GroupBox();
            this.label11 = new Label();
            this.label12 = new Label();
            this.txtProxyBypassList = new TextBox();
            this.label10 = new Label();
            this.checkBypassLocal = new CheckBox();
            this.tabProxy.SuspendLayout();
            this.groupProxy.SuspendLayout();
            ((ISupportInitialize)this.txtProxyPort).BeginInit();
            this.groupProxyServer.SuspendLayout();
            this.tabServer.SuspendLayout();
            this.groupServerCsv.SuspendLayout();
            ((ISupportInitialize)this.txtServerTimeout).BeginInit();
            this.groupServerDb.SuspendLayout();
            this.tabControl.SuspendLayout();
            this.authO365.SuspendLayout();
            this.SuspendLayout();
            // 
            // btnOK
            // 
            this.btnOK.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnOK.DialogResult = DialogResult.OK;
            this.btnOK.Location = new Point(185, 323);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new Size(75, 23);
            this.btnOK.TabIndex = 51;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(266, 323);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(75, 23);
            this.btnCancel.TabIndex = 52;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
            // 
            // btnHelp
            // 
            this.btnHelp.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
            this.btnHelp.Location = new Point(10, 323);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Size = new Size(75, 23);
            this.btnHelp.TabIndex = 50;
            this.btnHelp.Text = "Help";
            this.btnHelp.UseVisualStyleBackColor = true;
            this.btnHelp.Click += new EventHandler(this.btnHelp_Click);
            // 
            // tabProxy
            // 
            this.tabProxy.Controls.Add(this.groupProxy);
            this.tabProxy.Location = new Point(4, 22);
            this.tabProxy.Name = "tabProxy";
            this.tabProxy.Size = new Size(323, 277);
            this.tabProxy.TabIndex = 2;
            this.tabProxy.Text = "Proxy";
            this.tabProxy.UseVisualStyleBackColor = true;
            // 
            // groupProxy
            // 
            this.groupProxy.Controls.Add(this.txtProxyBypassList);
            this.groupProxy.Controls.Add(this.txtProxyPort);
            this.groupProxy.Controls.Add(this.label10);
            this.groupProxy.Controls.Add(this.label4);
            this.groupProxy.Controls.Add(this.checkBypassLocal);
            this.groupProxy.Controls.Add(this.txtProxyHost);
            this.groupProxy.Controls.Add(this.label3);
            this.groupProxy.Controls.Add(this.groupProxyServer);
            this.groupProxy.Location = new Point(5, 15);
            this.groupProxy.Name = "groupProxy";
            this.groupProxy.Size = new Size(309, 245);
            this.groupProxy.TabIndex = 26;
            this.groupProxy.TabStop = false;
            this.groupProxy.Text = "Proxy Server";
            // 
            // txtProxyPort
            // 
            this.txtProxyPort.Location = new Point(243, 36);
            this.txtProxyPort.Maximum = new decimal(new int[] { 65535, 0, 0, 0 });
            this.txtProxyPort.Name = "txtProxyPort";
            this.txtProxyPort.Size = new Size(48, 21);
            this.txtProxyPort.TabIndex = 29;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new Point(240, 20);
            this.label4.Name = "label4";
            this.label4.Size = new Size(31, 13);
            this.label4.TabIndex = 28;
            this.label4.Text = "Port:";
            // 
            // txtProxyHost
            // 
            this.txtProxyHost.Location = new Point(18, 36);
            this.txtProxyHost.Name = "txtProxyHost";
            this.txtProxyHost.Size = new Size(219, 21);
            this.txtProxyHost.TabIndex = 27;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new Point(15, 20);
            this.label3.Name = "label3";
            this.label3.Size = new Size(33, 13);
            this.label3.TabIndex = 26;
            this.label3.Text = "Host:";
            // 
            // groupProxyServer
            // 
            this.groupProxyServer.Controls.Add(this.txtProxyPass);
            this.groupProxyServer.Controls.Add(this.label5);
            this.groupProxyServer.Controls.Add(this.txtProxyUser);
            this.groupProxyServer.Controls.Add(this.label6);
            this.groupProxyServer.Location = new Point(18, 63);
            this.groupProxyServer.Name = "groupProxyServer";
            this.groupProxyServer.Size = new Size(273, 90);
            this.groupProxyServer.TabIndex = 30;
            this.groupProxyServer.TabStop = false;
            this.groupProxyServer.Text = "Authentication";
            // 
            // txtProxyPass
            // 
            this.txtProxyPass.Location = new Point(83, 52);
            this.txtProxyPass.Name = "txtProxyPass";
            this.txtProxyPass.Size = new Size(170, 21);
            this.txtProxyPass.TabIndex = 34;
            this.txtProxyPass.UseSystemPasswordChar = true;
            // 
            // label5
            // 
            this.label5.AutoSize = true;
            this.label5.Location = new Point(10, 55);
            this.label5.Name = "label5";
            this.label5.Size = new Size(57, 13);
            this.label5.TabIndex = 33;
            this.label5.Text = "Password:";
            // 
            // txtProxyUser
            // 
            this.txtProxyUser.Location = new Point(83, 22);
            this.txtProxyUser.Name = "txtProxyUser";
            this.txtProxyUser.Size = new Size(170, 21);
            this.txtProxyUser.TabIndex = 32;
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new Point(10, 25);
            this.label6.Name = "label6";
            this.label6.Size = new Size(62, 13);
            this.label6.TabIndex = 31;
            this.label6.Text = "User name:";
            // 
            // tabServer
            // 
            this.tabServer.Controls.Add(this.cbVersion);
            this.tabServer.Controls.Add(this.label16);
            this.tabServer.Controls.Add(this.cbDeploymentType);
            this.tabServer.Controls.Add(this.label1);
            this.tabServer.Controls.Add(this.groupServerCsv);
            this.tabServer.Location = new Point(4, 22);
            this.tabServer.Name = "tabServer";
            this.tabServer.Padding = new Padding(3);
            this.tabServer.Size = new Size(323, 277);
            this.tabServer.TabIndex = 0;
            this.tabServer.Text = "Server";
            this.tabServer.UseVisualStyleBackColor = true;
            // 
            // cbVersion
            // 
            this.cbVersion.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbVersion.FormattingEnabled = true;
            this.cbVersion.Location = new Point(51, 8);
            this.cbVersion.Name = "cbVersion";
            this.cbVersion.Size = new Size(88, 21);
            this.cbVersion.TabIndex = 2;
            this.cbVersion.SelectedIndexChanged += new EventHandler(this.cbVersion_SelectedIndexChanged);
            // 
            // label16
            // 
            this.label16.AutoSize = true;
            this.label16.Location = new Point(5, 11);
            this.label16.Name = "label16";
            this.label16.Size = new Size(43, 13);
            this.label16.TabIndex = 1;
            this.label16.Text = "Version:";
            // 
            // cbDeploymentType
            // 
            this.cbDeploymentType.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbDeploymentType.Enabled = false;
            this.cbDeploymentType.FormattingEnabled = true;
            this.cbDeploymentType.Location = new Point(213, 8);
            this.cbDeploymentType.Name = "cbDeploymentType";
            this.cbDeploymentType.Size = new Size(94, 21);
            this.cbDeploymentType.TabIndex = 4;
            this.cbDeploymentType.SelectedIndexChanged += new EventHandler(this.cbDeploymentType_SelectedIndexChanged);
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new Point(139, 11);
            this.label1.Name = "label1";
            this.label1.Size = new Size(68, 13);
            this.label1.TabIndex = 3;
            this.label1.Text = "Deployment:";
            // 
            // groupServerCsv
            // 
            this.groupServerCsv.Controls.Add(this.cbOrganization);
            this.groupServerCsv.Controls.Add(this.lblOrganization);
            this.groupServerCsv.Controls.Add(this.txtServerHost);
            this.groupServerCsv.Controls.Add(this.label2);
            this.groupServerCsv.Controls.Add(this.txtServerTimeout);
            this.groupServerCsv.Controls.Add(this.lblServerTimeout);
            this.groupServerCsv.Controls.Add(this.btnTest);
            this.groupServerCsv.Controls.Add(this.groupServerDb);
            this.groupServerCsv.Location = new Point(5, 38);
            this.groupServerCsv.Name = "groupServerCsv";
            this.groupServerCsv.Size = new Size(309, 233);
            this.groupServerCsv.TabIndex = 5;
            this.groupServerCsv.TabStop = false;
            this.groupServerCsv.Text = "Server";
            // 
            // cbOrganization
            // 
            this.cbOrganization.DropDownStyle = ComboBoxStyle.DropDownList;
            this.cbOrganization.FormattingEnabled = true;
            this.cbOrganization.Location = new Point(93, 167);
            this.cbOrganization.Name = "cbOrganization";
            this.cbOrganization.Size = new Size(198, 21);
            this.cbOrganization.TabIndex = 15;
            this.cbOrganization.DropDown += new EventHandler(this.cbOrganization_DropDown);
            // 
            // lblOrganization
            // 
            this.lblOrganization.AutoSize = true;
            this.lblOrganization.Location = new Point(15, 170);
            this.lblOrganization.Name = "lblOrganization";
            this.lblOrganization.Size = new Size(72, 13);
            this.lblOrganization.TabIndex = 14;
            this.lblOrganization.Text = "Organization:";
            // 
            // txtServerHost
            // 
            this.txtServerHost.Location = new Point(18, 41);
            this.txtServerHost.Name = "txtServerHost";
            this.txtServerHost.Size = new Size(273, 21);
            this.txtServerHost.TabIndex = 7;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new Point(15, 25);
            this.label2.Name = "label2";
            this.label2.Size = new Size(43, 13);
            this.label2.TabIndex = 6;
            this.label2.Text = "Server:";
            // 
            // txtServerTimeout
            // 
            this.txtServerTimeout.Location = new Point(115, 197);
            this.txtServerTimeout.Maximum = new decimal(new int[] { 3600, 0, 0, 0 });
            this.txtServerTimeout.Name = "txtServerTimeout";
            this.txtServerTimeout.Size = new Size(50, 21);
            this.txtServerTimeout.TabIndex = 17;
            // 
            // lblServerTimeout
            // 
            this.lblServerTimeout.AutoSize = true;
            this.lblServerTimeout.Location = new Point(15, 199);
            this.lblServerTimeout.Name = "lblServerTimeout";
            this.lblServerTimeout.Size = new Size(85, 13);
            this.lblServerTimeout.TabIndex = 16;
            this.lblServerTimeout.Text = "Timeout (secs):";
            // 
            // btnTest
            // 
            this.btnTest.Location = new Point(189, 197);
            this.btnTest.Name = "btnTest";
            this.btnTest.Size = new Size(102, 23);
            this.btnTest.TabIndex = 18;
            this.btnTest.Text = "Test Connection";
            this.btnTest.UseVisualStyleBackColor = true;
            this.btnTest.Click += new EventHandler(this.btnTest_Click);
            // 
            // groupServerDb
            // 
            this.groupServerDb.Controls.Add(this.ckAppOnly);
            this.groupServerDb.Controls.Add(this.txtServerPass);
            this.groupServerDb.Controls.Add(this.lblServerPass);
            this.groupServerDb.Controls.Add(this.txtServerUser);
            this.groupServerDb.Controls.Add(this.lblServerUser);
            this.groupServerDb.Location = new Point(18, 68);
            this.groupServerDb.Name = "groupServerDb";
            this.groupServerDb.Size = new Size(273, 90);
            this.groupServerDb.TabIndex = 8;
            this.groupServerDb.TabStop = false;
            this.groupServerDb.Text = "Authentication";
            // 
            // ckAppOnly
            // 
            this.ckAppOnly.AutoSize = true;
            this.ckAppOnly.BackColor = SystemColors.Window;
            this.ckAppOnly.Location = new Point(83, 0);
            this.ckAppOnly.Name = "ckAppOnly";
            this.ckAppOnly.Size = new Size(120, 17);
            this.ckAppOnly.TabIndex = 9;
            this.ckAppOnly.Text = "Use current user";
            this.ckAppOnly.UseVisualStyleBackColor = false;
            this.ckAppOnly.Visible = false;
            this.ckAppOnly.CheckedChanged += new EventHandler(this.ckAppOnly_CheckedChanged);
            // 
            // txtServerPass
            // 
            this.txtServerPass.Location = new Point(83, 52);
            this.txtServerPass.Name = "txtServerPass";
            this.txtServerPass.Size = new Size(170, 21);
            this.txtServerPass.TabIndex = 13;
            this.txtServerPass.UseSystemPasswordChar = true;
            // 
            // lblServerPass
            // 
            this.lblServerPass.AutoSize = true;
            this.lblServerPass.Location = new Point(10, 55);
            this.lblServerPass.Name = "lblServerPass";
            this.lblServerPass.Size = new Size(57, 13);
            this.lblServerPass.TabIndex = 12;
            this.lblServerPass.Text = "Password:";
            // 
            // txtServerUser
            // 
            this.txtServerUser.Location = new Point(83, 22);
            this.txtServerUser.Name = "txtServerUser";
            this.txtServerUser.Size = new Size(170, 21);
            this.txtServerUser.TabIndex = 11;
            // 
            // lblServerUser
            // 
            this.lblServerUser.AutoSize = true;
            this.lblServerUser.Location = new Point(10, 25);
            this.lblServerUser.Name = "lblServerUser";
            this.lblServerUser.Size = new Size(62, 13);
            this.lblServerUser.TabIndex = 10;
            this.lblServerUser.Text = "User name:";
            // 
            // tabControl
            // 
            this.tabControl.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
            this.tabControl.Controls.Add(this.tabServer);
            this.tabControl.Controls.Add(this.tabProxy);
            this.tabControl.Location = new Point(10, 10);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            this.tabControl.Size = new Size(331, 303);
            this.tabControl.TabIndex = 0;
            // 
            // authO365
            // 
            this.authO365.Controls.Add(this.label11);
            this.authO365.Controls.Add(this.label12);
            this.authO365.Location = new Point(18, 63);
            this.authO365.Name = "authO365";
            this.authO365.Size = new Size(273, 90);
            this.authO365.TabIndex = 30;
            this.authO365.TabStop = false;
            this.authO365.Text = "Authentication";
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new Point(10, 55);
            this.label11.Name = "label11";
            this.label11.Size = new Size(56, 13);
            this.label11.TabIndex = 33;
            this.label11.Text = "Password:";
            // 
            // label12
            // 
            this.label12.AutoSize = true;
            this.label12.Location = new Point(10, 25);
            this.label12.Name = "label12";
            this.label12.Size = new Size(61, 13);
            this.label12.TabIndex = 31;
            this.label12.Text = "User name:";
            // 
            // txtProxyBypassList
            // 
            this.txtProxyBypassList.Location = new Point(133, 187);
            this.txtProxyBypassList.Name = "txtProxyBypassList";
            this.txtProxyBypassList.Size = new Size(158, 21);
            this.txtProxyBypassList.TabIndex = 40;
            // 
            // label10
            // 
            this.label10.AutoSize = true;
            this.label10.Location = new Point(15, 190);
            this.label10.Name = "label10";
            this.label10.Size = new Size(114, 13);
            this.label10.TabIndex = 39;
            this.label10.Text = "Bypass addresses:";
            // 
            // checkBypassLocal
            // 
            this.checkBypassLocal.AutoSize = true;
            this.checkBypassLocal.Location = new Point(18, 163);
            this.checkBypassLocal.Name = "checkBypassLocal";
            this.checkBypassLocal.Size = new Size(153, 17);
            this.checkBypassLocal.TabIndex = 38;
            this.checkBypassLocal.Text = "Bypass for local addresses";
            this.checkBypassLocal.UseVisualStyleBackColor = true;
            // 
            // CrmConnectionManagerForm
            // 
            this.AutoScaleDimensions = new SizeF(6F, 13F);
            this.AutoScaleMode = AutoScaleMode.Font;
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(350, 353);
            this.Controls.Add(this.tabControl);
            this.Controls.Add(this.btnHelp);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "CrmConnectionManagerForm";
            this.Text = DisplayName;
            this.Load += new EventHandler(this.CrmConnectionManagerForm_Load);
            this.tabProxy.ResumeLayout(false);
            this.groupProxy.ResumeLayout(false);
            this.groupProxy.PerformLayout();
            ((ISupportInitialize)this.txtProxyPort).EndInit();
            this.groupProxyServer.ResumeLayout(false);
            this.groupProxyServer.PerformLayout();
            this.tabServer.ResumeLayout(false);
            this.tabServer.PerformLayout();
            this.groupServerCsv.ResumeLayout(false);
            this.groupServerCsv.PerformLayout();
            ((ISupportInitialize)this.txtServerTimeout).EndInit();
            this.groupServerDb.ResumeLayout(false);
            this.groupServerDb.PerformLayout();
            this.tabControl.ResumeLayout(false);
            this.authO365.ResumeLayout(false);
            this.authO365.PerformLayout();
            this.ResumeLayout(false);
        }

        #region Base Interface

        /// <summary>
        /// Checks only the fields the selected version needs and reports the first missing one. It
        /// shows a message and moves focus to that control so the user can correct it.
        /// </summary>
        protected override bool IsValid ()
        {
            bool valid = false;
            string msg = string.Empty;
            Control ctrl = null;

            switch (cbVersion.Text)
            {
                case Consts.Crm2011:
                    if (string.IsNullOrEmpty(txtServerHost.Text))
                    {
                        ctrl = txtServerHost;
                        msg = Res.Connections.InvalidServerHost;
                    }
                    else
                        valid = true;
                    break;
                case Consts.Crm4:
                    // For CRM 4.0 on premise, the host alone is enough. Live and Hosted also need
                    // user, password and organization, checked in that order.
                    if (cbDeploymentType.Text == Consts.Premise)
                    {
                        if (string.IsNullOrEmpty(txtServerHost.Text))
                        {
                            ctrl = txtServerHost;
                            msg = Res.Connections.InvalidServerHost;
                        }
                        else
                            valid = true;
                    }
                    else
                    {
                        if (string.IsNullOrEmpty(txtServerHost.Text))
                        {
                            ctrl = txtServerHost;
                            msg = Res.Connections.InvalidServerHost;
                        }
                        else
                        {
                            if (string.IsNullOrEmpty(txtServerUser.Text))
                            {
                                ctrl = txtServerUser;
                                msg = Res.Connections.InvalidServerUser;
                            }
                            else
                            {
                                if (string.IsNullOrEmpty(txtServerPass.Text))
                                {
                                    ctrl = txtServerPass;
                                    msg = Res.Connections.InvalidServerPwd;
                                }
                                else
                                {
                                    if (string.IsNullOrEmpty (cbOrganization.Text))
                                    {
                                        ctrl = cbOrganization;
                                        msg = Res.Connections.InvalidOrganization;
                                    }
                                    else
                                        valid = true;
                                }
                            }
                        }
                    }
                    break;
                case Consts.Crm3:
                    if (string.IsNullOrEmpty(txtServerHost.Text))
                    {
                        ctrl = txtServerHost;
                        msg = Res.Connections.InvalidServerHost;
                    }
                    else
                        valid = true;
                    break;
            }

            // ctrl is set on every branch that leaves valid false, so focus lands on the field
            // named in the message.
            if (!valid)
            {
                UtilsUI.ShowException(msg);
                ctrl.Focus();
            }

            return valid;
        }

        #endregion

        #region Members

        private void CrmConnectionManagerForm_Load(object sender, EventArgs e)
        {
            LoadProps();
        }

        /// <summary>
        /// Tests the current form values without committing them. The values are stored into
        /// m_connection, copied into an independent connection, and the original connection string
        /// is restored in finally. Exceptions are caught here because the method is async void and
        /// nothing above could observe them.
        /// </summary>
        async private void btnTest_Click(object sender, EventArgs e)
        {
            string cs = m_connection.ConnectionString;
            cs = m_connection.m_connectionString;
            StoreProps();

            try
            {
                // Clearing RetainSameConnection before acquiring the independent connection keeps
                // the test from reusing a shared connection.
                m_connection.RetainSameConnection = false;
                WelreRio.Dynamics.Crm.Connection connection = (WelreRio.Dynamics.Crm.Connection)UtilsUI.AcquireIndependentConnection(ConnectionManager);
                connection.ConnectionString = m_connection.m_connectionString;
                // TestConnection receives the button together with the Connect and Close
                // delegates, so it drives the whole open/close cycle of the test.
                await UtilsUI.TestConnection(btnTest, connection.Connect, connection.Close);

            }
            catch (Exception ex)
            { 
                UtilsUI.ShowException(ex);
            }
            finally
            {
                m_connection.ConnectionString = cs;
            }
        }

        /// <summary>
        /// Every version change wipes the host, organization and deployment list. This means a
        /// server address entered for one version is never carried over to another.
        /// </summary>
        private void cbVersion_SelectedIndexChanged(object sender, EventArgs e)
        {
            cbDeploymentType.Items.Clear();
            cbDeploymentType.Text = string.Empty;
            txtServerHost.Text = string.Empty;
            cbOrganization.Text = string.Empty;

            switch (cbVersion.Text)
            {
                case Consts.Crm2011:
                    cbDeploymentType.Enabled = true;
                    cbOrganization.Enabled = true;
                    // For CRM 4.0, the order here must follow the DeploymentTypes enum: LoadProps
                    // and StoreProps convert between the enum and SelectedIndex by casting.
                    cbDeploymentType.Items.AddRange(new object[] { Consts.O365, Consts.Premise, Consts.Live });
                    break;
                case Consts.Crm4:
                    cbDeploymentType.Enabled = true;
                    cbOrganization.Enabled = true;
                    cbDeploymentType.Items.AddRange(new object[] { Consts.Premise, Consts.Live, Consts.Hosted });
                    break;
                // CRM 3.0 has neither deployment choices nor organizations, so both controls are
                // disabled and left empty.
                case Consts.Crm3:
                    cbDeploymentType.Enabled = false;
                    cbOrganization.Enabled = false;
                    break;
            }
        }

        private void cbDeploymentType_SelectedIndexChanged(object sender, EventArgs e)
        {

            // Hides and unchecks the "current user" option on each change. Unchecking raises
            // ckAppOnly_CheckedChanged, which re-enables the credential boxes. Only the Premise
            // cases show the option again.
            ckAppOnly.Visible = false;
            ckAppOnly.Checked = false;

            switch (cbVersion.Text)
            {
                case Consts.Crm2011:
                    switch (cbDeploymentType.Text)
                    {
                        case Consts.O365:
                            // Keeps a host the user already entered if it looks like an Office 365
                            // discovery host. Any other host is replaced with the default one.
                            if (!Regex.IsMatch(txtServerHost.Text, Consts.O365Match))
                                txtServerHost.Text = "<office365-discovery-host>";
                            break;
                        case Consts.Premise:
                            ckAppOnly.Visible = true;
                            break;
                        case Consts.Live:
                            if (!Regex.IsMatch(txtServerHost.Text, Consts.LiveMatch))
                                txtServerHost.Text = "<live-discovery-host>";
                            break;
                    }
                    break;
                case Consts.Crm4:
                    switch (cbDeploymentType.Text)
                    {
                        case Consts.Premise:
                            ckAppOnly.Visible = true;
                            break;
                        case Consts.Live:
                            if (!Regex.IsMatch(txtServerHost.Text, "<crm4-live-host-pattern>"))
                                txtServerHost.Text = "<crm4-live-host>";
                            break;
                        case Consts.Hosted:
                            break;
                    }
                    break;
            }
        }

        private void ckAppOnly_CheckedChanged(object sender, EventArgs e)
        {
            // With "Use current user" checked, no explicit credentials apply, so both boxes are
            // disabled. StoreProps also blanks them.
            txtServerUser.Enabled = txtServerPass.Enabled = !ckAppOnly.Checked;
        }

        /// <summary>
        /// Fills the organization list from the server each time the list is opened. The current
        /// form values are applied first, and the original connection string is restored afterwards
        /// whether or not the lookup succeeds.
        /// </summary>
        private void cbOrganization_DropDown(object sender, EventArgs e)
        {
            WaitCursor wait = new WaitCursor();
            string[] orgs = null;
            string cs = m_connection.ConnectionString;
            cs = m_connection.m_connectionString;
            StoreProps();

            // Clears the organization name so the lookup does not depend on the organization
            // already selected.
            m_connection.OrganizationName = string.Empty;
            try
            {
                m_connection.RetainSameConnection = false;
                m_connection.Connect();
                orgs = m_connection.GetOrganizations();
                m_connection.Close();
            }
            catch (Exception ex)
            {
                UtilsUI.ShowException(ex);
            }
            finally
            {
                m_connection.ConnectionString = cs;
                wait.Dispose();
            }

            // orgs stays null if the lookup threw, and then the existing list is kept. Otherwise
            // the list is rebuilt and the previous text is put back.
            if (orgs != null)
            {
                string s = cbOrganization.Text;
                cbOrganization.Items.Clear();
                foreach (string org in orgs)
                    cbOrganization.Items.Add(org);
                cbOrganization.Text = s;
            }
        }

        #endregion

        #region Support

        /// <summary>
        /// Order matters here. Setting cbVersion.Text can raise cbVersion_SelectedIndexChanged,
        /// which clears the host. Setting the deployment type can write a default host. The saved
        /// host is therefore assigned only after the switch.
        /// </summary>
        private void LoadProps()
        {
            if (m_connection == null)
                return;

            switch (m_connection.DeploymentType)
            {
                case CrmConnectionManager.DeploymentTypes.Crm3:
                    cbVersion.Text = Consts.Crm3;
                    break;
                // Only the version is stored for CRM 2011+, so Office 365, Live or Premise is
                // derived again from the host. For example, a host containing
                // "dev.crm.dynamics.com" selects Live, and a host matching neither pattern selects
                // Premise.
                case CrmConnectionManager.DeploymentTypes.Crm2011:
                    cbVersion.Text = Consts.Crm2011;
                    if (Regex.IsMatch(m_connection.ServerHost, Consts.O365Match))
                        cbDeploymentType.Text = Consts.O365;
                    else if (Regex.IsMatch(m_connection.ServerHost, Consts.LiveMatch))
                        cbDeploymentType.Text = Consts.Live;
                    else
                        cbDeploymentType.Text = Consts.Premise;
                    break;
                // Any other DeploymentTypes value is treated as CRM 4.0. The enum's integer value
                // selects the Premise/Live/Hosted entry by position.
                default:
                    cbVersion.Text = Consts.Crm4;
                    cbDeploymentType.SelectedIndex = (int)m_connection.DeploymentType;
                    break;
            }

            txtServerHost.Text = m_connection.ServerHost;
            txtServerUser.Text = m_connection.ServerUser;
            txtServerPass.Text = m_connection.ServerPassword;
            // Adds the saved organization as an item because the combo is a drop-down list, and
            // that text can only be shown once it is in the list.
            cbOrganization.Items.Add(m_connection.OrganizationName);
            cbOrganization.Text = m_connection.OrganizationName;
            // The saved timeout must fall within the control's 0–3600 range. A NumericUpDown
            // rejects values outside its bounds with ArgumentOutOfRangeException.
            txtServerTimeout.Value = m_connection.ServerTimeout;

            if (cbDeploymentType.Text == Consts.Premise)
            {
                ckAppOnly.Visible = true;
                // An empty saved user name on a Premise connection means "current user". This
                // mirrors StoreProps, which blanks the user when that option is checked.
                ckAppOnly.Checked = string.IsNullOrEmpty(m_connection.ServerUser);
            }

            txtProxyHost.Text = m_connection.ProxyHost;
            txtProxyPort.Value = m_connection.ProxyPort;
            txtProxyUser.Text = m_connection.ProxyUser;
            txtProxyPass.Text = m_connection.ProxyPassword;
            txtProxyBypassList.Text = m_connection.ProxyBypassList;
            checkBypassLocal.Checked = m_connection.ProxyBypassLocal;
        }

        /// <summary>
        /// Called on OK and also temporarily by the test and organization handlers. It copies every
        /// control into m_connection.
        /// </summary>
        protected override void StoreProps()
        {
            if (m_connection == null)
                return;

            // Clears the credential text boxes themselves, not just the stored values, so the
            // empty user name written below is what LoadProps later reads as "current user".
            if (cbDeploymentType.Text == Consts.Premise && ckAppOnly.Checked)
            {
                txtServerUser.Text = string.Empty;
                txtServerPass.Text = string.Empty;
            }

            switch (cbVersion.Text)
            {
                case Consts.Crm2011:
                    m_connection.DeploymentType = CrmConnectionManager.DeploymentTypes.Crm2011;
                    break;
                case Consts.Crm4:
                    // For CRM 4.0 the selected position is cast directly to DeploymentTypes, the
                    // reverse of the cast in LoadProps.
                    m_connection.DeploymentType = (CrmConnectionManager.DeploymentTypes)cbDeploymentType.SelectedIndex;
                    break;
                case Consts.Crm3:
                    m_connection.DeploymentType = CrmConnectionManager.DeploymentTypes.Crm3;
                    break;
            }

            m_connection.ServerHost = txtServerHost.Text;
            m_connection.ServerUser = txtServerUser.Text;
            m_connection.ServerPassword = txtServerPass.Text;
            m_connection.OrganizationName = cbOrganization.Text;
            // The NumericUpDown bounds keep these casts within 0–3600 for the timeout and 0–65535
            // for the port.
            m_connection.ServerTimeout = (int)txtServerTimeout.Value;

            m_connection.ProxyHost = txtProxyHost.Text;
            m_connection.ProxyPort = (int)txtProxyPort.Value;
            m_connection.ProxyUser = txtProxyUser.Text;
            m_connection.ProxyPassword = txtProxyPass.Text;
            m_connection.ProxyBypassList = txtProxyBypassList.Text;
            m_connection.ProxyBypassLocal = checkBypassLocal.Checked;

            string sTest = m_connection.ConnectionString;
        }

        #endregion
    }
}
