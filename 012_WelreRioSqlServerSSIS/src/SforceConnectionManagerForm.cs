/*
 * Provides a three-tab dialog (Server, Advanced, Proxy) that edits an SforceConnection object in
 * place. When the form loads, it copies the connection's properties into the controls. OK checks
 * the user name, the optional server URL and the password, then writes the controls back into the
 * same object. Test Connection writes the on-screen values into the connection, connects and
 * closes, then reassigns the earlier connection string. The Connection property must be set before
 * the form is shown, because loading and storing act on whatever object it holds at that moment.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Text.RegularExpressions;

using Microsoft.DataTransformationServices.Design;
using Microsoft.DataWarehouse;
using Microsoft.SqlServer.Dts.Design;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Runtime.Design;

namespace WelreRio.SqlServer.SSIS
{
    [Microsoft.SqlServer.Dts.Design.HelpContextAttribute("http://www.product-help.example/ssis/salesforce-connection")]
    internal class SforceConnectionManagerForm : BaseForm
    {
        private IServiceProvider m_serviceProvider = null;
        /// <summary>
        /// The object being edited: _LoadProps reads from it and _StoreProps writes to it, and both
        /// do nothing while it is null.
        /// </summary>
        private SforceConnection m_connection = null;

        private GroupBox groupBox1;
        private GroupBox groupBox2;
        private TextBox textServerPwd;
        private TextBox textServerUser;
        private Label label3;
        private Button btnOK;
        private Button btnCancel;
        private Button btnHelp;
        private TabControl tabControl;
        private TabPage tabServer;
        private Button btnTestConnection;
        private Label label11;
        private NumericUpDown numServerTimeout;
        private TabPage tabAdvanced;
        private ComboBox comboServerURL;
        private Label label1;
        private TabPage tabProxy;
        private GroupBox gbProxy;
        private NumericUpDown numProxyPort;
        private Label label2;
        private TextBox textProxyHost;
        private Label label4;
        private GroupBox groupBox3;
        private TextBox textProxyPwd;
        private Label label5;
        private TextBox textProxyUser;
        private Label label9;
        private TextBox textOrganizationId;
        private Label label6;
        private TextBox textPortalId;
        private Label label7;
        private CheckBox cbAllowFieldTruncation;
        private CheckBox cbAllowDuplicatesSave;
        private CheckBox cbCommitAllOrNone;
        private TextBox textAssignmentRule;
        private Label label8;
        private Label label13;

        public SforceConnectionManagerForm(IServiceProvider serviceProvider)
            : base(Res.Connections.SforceIcon, Res.Connections.SforceBanner)
        {
            InitializeComponent();

            m_serviceProvider = serviceProvider;
        }

        public SforceConnection Connection
        {
            get { return m_connection; }
            set { m_connection = value; }
        }

        #region Windows Form Designer generated code

        /// <summary>
        /// The timeout spinner allows 0 to 3600 seconds and the proxy port spinner allows 0 to
        /// 65535. OK and Cancel are the form's accept and cancel buttons, so Enter and Esc trigger
        /// them.
        /// </summary>
        private void InitializeComponent()
        {
            this.groupBox1 = new GroupBox();
            this.numServerTimeout = new NumericUpDown();
            this.label13 = new Label();
            this.btnTestConnection = new Button();
            this.groupBox2 = new GroupBox();
            this.textServerPwd = new TextBox();
            this.label11 = new Label();
            this.textServerUser = new TextBox();
            this.label3 = new Label();
            this.btnOK = new Button();
            this.btnCancel = new Button();
            this.btnHelp = new Button();
            this.tabControl = new TabControl();
            this.tabServer = new TabPage();
            this.tabAdvanced = new TabPage();
            this.textAssignmentRule = new TextBox();
            this.label8 = new Label();
            this.cbCommitAllOrNone = new CheckBox();
            this.cbAllowFieldTruncation = new CheckBox();
            this.cbAllowDuplicatesSave = new CheckBox();
            this.textOrganizationId = new TextBox();
            this.textPortalId = new TextBox();
            this.label7 = new Label();
            this.label6 = new Label();
            this.comboServerURL = new ComboBox();
            this.label1 = new Label();
            this.tabProxy = new TabPage();
            this.gbProxy = new GroupBox();
            this.numProxyPort = new NumericUpDown();
            this.label2 = new Label();
            this.textProxyHost = new TextBox();
            this.label4 = new Label();
            this.groupBox3 = new GroupBox();
            this.textProxyPwd = new TextBox();
            this.label5 = new Label();
            this.textProxyUser = new TextBox();
            this.label9 = new Label();
            this.groupBox1.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numServerTimeout)).BeginInit();
            this.groupBox2.SuspendLayout();
            this.tabControl.SuspendLayout();
            this.tabServer.SuspendLayout();
            this.tabAdvanced.SuspendLayout();
            this.tabProxy.SuspendLayout();
            this.gbProxy.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numProxyPort)).BeginInit();
            this.groupBox3.SuspendLayout();
            this.SuspendLayout();
            // 
            // groupBox1
            // 
            this.groupBox1.Controls.Add(this.numServerTimeout);
            this.groupBox1.Controls.Add(this.label13);
            this.groupBox1.Controls.Add(this.btnTestConnection);
            this.groupBox1.Controls.Add(this.groupBox2);
            this.groupBox1.Location = new Point(5, 15);
            this.groupBox1.Name = "groupBox1";
            this.groupBox1.Size = new Size(309, 180);
            this.groupBox1.TabIndex = 1;
            this.groupBox1.TabStop = false;
            this.groupBox1.Text = " Server settings";
            // 
            // numServerTimeout
            // 
            this.numServerTimeout.Location = new Point(105, 146);
            this.numServerTimeout.Maximum = new decimal(new int[] { 3600, 0, 0, 0 });
            this.numServerTimeout.Name = "numServerTimeout";
            this.numServerTimeout.Size = new Size(60, 21);
            this.numServerTimeout.TabIndex = 19;
            // 
            // label13
            // 
            this.label13.AutoSize = true;
            this.label13.Location = new Point(15, 148);
            this.label13.Name = "label13";
            this.label13.Size = new Size(85, 13);
            this.label13.TabIndex = 18;
            this.label13.Text = "Time-out (secs):";
            // 
            // btnTestConnection
            // 
            this.btnTestConnection.Location = new Point(189, 146);
            this.btnTestConnection.Name = "btnTestConnection";
            this.btnTestConnection.Size = new Size(102, 23);
            this.btnTestConnection.TabIndex = 20;
            this.btnTestConnection.Text = "Test Connection";
            this.btnTestConnection.UseVisualStyleBackColor = true;
            this.btnTestConnection.Click += new EventHandler(this.btnTestConnection_Click);
            // 
            // groupBox2
            // 
            this.groupBox2.Controls.Add(this.textServerPwd);
            this.groupBox2.Controls.Add(this.label11);
            this.groupBox2.Controls.Add(this.textServerUser);
            this.groupBox2.Controls.Add(this.label3);
            this.groupBox2.Location = new Point(18, 20);
            this.groupBox2.Name = "groupBox2";
            this.groupBox2.Size = new Size(273, 117);
            this.groupBox2.TabIndex = 2;
            this.groupBox2.TabStop = false;
            this.groupBox2.Text = " Credentials ";
            // 
            // textServerPwd
            // 
            this.textServerPwd.Location = new Point(13, 84);
            this.textServerPwd.Name = "textServerPwd";
            this.textServerPwd.Size = new Size(250, 21);
            this.textServerPwd.TabIndex = 6;
            this.textServerPwd.UseSystemPasswordChar = true;
            // 
            // label11
            // 
            this.label11.AutoSize = true;
            this.label11.Location = new Point(10, 68);
            this.label11.Name = "label11";
            this.label11.Size = new Size(147, 13);
            this.label11.TabIndex = 5;
            this.label11.Text = "Password (+ security token):";
            // 
            // textServerUser
            // 
            this.textServerUser.Location = new Point(13, 44);
            this.textServerUser.Name = "textServerUser";
            this.textServerUser.Size = new Size(250, 21);
            this.textServerUser.TabIndex = 4;
            // 
            // label3
            // 
            this.label3.AutoSize = true;
            this.label3.Location = new Point(10, 25);
            this.label3.Name = "label3";
            this.label3.Size = new Size(97, 13);
            this.label3.TabIndex = 3;
            this.label3.Text = "User name (email):";
            // 
            // btnOK
            // 
            this.btnOK.DialogResult = DialogResult.OK;
            this.btnOK.Location = new Point(185, 250);
            this.btnOK.Name = "btnOK";
            this.btnOK.Size = new Size(75, 23);
            this.btnOK.TabIndex = 36;
            this.btnOK.Text = "OK";
            this.btnOK.UseVisualStyleBackColor = true;
            this.btnOK.Click += new EventHandler(this.btnOK_Click);
            // 
            // btnCancel
            // 
            this.btnCancel.DialogResult = DialogResult.Cancel;
            this.btnCancel.Location = new Point(266, 250);
            this.btnCancel.Name = "btnCancel";
            this.btnCancel.Size = new Size(75, 23);
            this.btnCancel.TabIndex = 37;
            this.btnCancel.Text = "Cancel";
            this.btnCancel.UseVisualStyleBackColor = true;
            this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
            // 
            // btnHelp
            // 
            this.btnHelp.Location = new Point(10, 250);
            this.btnHelp.Name = "btnHelp";
            this.btnHelp.Size = new Size(75, 23);
            this.btnHelp.TabIndex = 35;
            this.btnHelp.Text = "Help";
            this.btnHelp.UseVisualStyleBackColor = true;
            this.btnHelp.Click += new EventHandler(this.btnHelp_Click);
            // 
            // tabControl
            // 
            this.tabControl.Controls.Add(this.tabServer);
            this.tabControl.Controls.Add(this.tabAdvanced);
            this.tabControl.Controls.Add(this.tabProxy);
            this.tabControl.Location = new Point(10, 10);
            this.tabControl.Name = "tabControl";
            this.tabControl.SelectedIndex = 0;
            this.tabControl.Size = new Size(331, 230);
            this.tabControl.TabIndex = 0;
            // 
            // tabServer
            // 
            this.tabServer.Controls.Add(this.groupBox1);
            this.tabServer.Location = new Point(4, 22);
            this.tabServer.Name = "tabServer";
            this.tabServer.Padding = new Padding(3);
            this.tabServer.Size = new Size(323, 204);
            this.tabServer.TabIndex = 0;
            this.tabServer.Text = "Server";
            this.tabServer.UseVisualStyleBackColor = true;
            // 
            // tabAdvanced
            // 
            this.tabAdvanced.Controls.Add(this.textAssignmentRule);
            this.tabAdvanced.Controls.Add(this.label8);
            this.tabAdvanced.Controls.Add(this.cbCommitAllOrNone);
            this.tabAdvanced.Controls.Add(this.cbAllowFieldTruncation);
            this.tabAdvanced.Controls.Add(this.cbAllowDuplicatesSave);
            this.tabAdvanced.Controls.Add(this.textOrganizationId);
            this.tabAdvanced.Controls.Add(this.textPortalId);
            this.tabAdvanced.Controls.Add(this.label7);
            this.tabAdvanced.Controls.Add(this.label6);
            this.tabAdvanced.Controls.Add(this.comboServerURL);
            this.tabAdvanced.Controls.Add(this.label1);
            this.tabAdvanced.Location = new Point(4, 22);
            this.tabAdvanced.Name = "tabAdvanced";
            this.tabAdvanced.Padding = new Padding(3);
            this.tabAdvanced.Size = new Size(323, 204);
            this.tabAdvanced.TabIndex = 1;
            this.tabAdvanced.Text = "Advanced";
            this.tabAdvanced.UseVisualStyleBackColor = true;
            // 
            // textAssignmentRule
            // 
            this.textAssignmentRule.Location = new Point(96, 142);
            this.textAssignmentRule.Name = "textAssignmentRule";
            this.textAssignmentRule.Size = new Size(136, 21);
            this.textAssignmentRule.TabIndex = 31;
            // 
            // label8
            // 
            this.label8.AutoSize = true;
            this.label8.Location = new Point(6, 145);
            this.label8.Name = "label8";
            this.label8.Size = new Size(87, 13);
            this.label8.TabIndex = 30;
            this.label8.Text = "Assignment rule:";
            // 
            // cbCommitAllOrNone
            // 
            this.cbCommitAllOrNone.AutoSize = true;
            this.cbCommitAllOrNone.Location = new Point(10, 119);
            this.cbCommitAllOrNone.Name = "cbCommitAllOrNone";
            this.cbCommitAllOrNone.Size = new Size(114, 17);
            this.cbCommitAllOrNone.TabIndex = 29;
            this.cbCommitAllOrNone.Text = "Commit all or none";
            this.cbCommitAllOrNone.UseVisualStyleBackColor = true;
            // 
            // cbAllowFieldTruncation
            // 
            this.cbAllowFieldTruncation.AutoSize = true;
            this.cbAllowFieldTruncation.Location = new Point(10, 96);
            this.cbAllowFieldTruncation.Name = "cbAllowFieldTruncation";
            this.cbAllowFieldTruncation.Size = new Size(126, 17);
            this.cbAllowFieldTruncation.TabIndex = 28;
            this.cbAllowFieldTruncation.Text = "Allow field truncation";
            this.cbAllowFieldTruncation.UseVisualStyleBackColor = true;
            // 
            // cbAllowDuplicatesSave
            // 
            this.cbAllowDuplicatesSave.AutoSize = true;
            this.cbAllowDuplicatesSave.Location = new Point(10, 73);
            this.cbAllowDuplicatesSave.Name = "cbAllowDuplicatesSave";
            this.cbAllowDuplicatesSave.Size = new Size(128, 17);
            this.cbAllowDuplicatesSave.TabIndex = 27;
            this.cbAllowDuplicatesSave.Text = "Allow duplicates save";
            this.cbAllowDuplicatesSave.UseVisualStyleBackColor = true;
            // 
            // textOrganizationId
            // 
            this.textOrganizationId.Location = new Point(96, 46);
            this.textOrganizationId.Name = "textOrganizationId";
            this.textOrganizationId.Size = new Size(85, 21);
            this.textOrganizationId.TabIndex = 24;
            // 
            // textPortalId
            // 
            this.textPortalId.Location = new Point(232, 46);
            this.textPortalId.Name = "textPortalId";
            this.textPortalId.Size = new Size(85, 21);
            this.textPortalId.TabIndex = 26;
            // 
            // label7
            // 
            this.label7.AutoSize = true;
            this.label7.Location = new Point(179, 49);
            this.label7.Name = "label7";
            this.label7.Size = new Size(53, 13);
            this.label7.TabIndex = 25;
            this.label7.Text = "Portal ID:";
            // 
            // label6
            // 
            this.label6.AutoSize = true;
            this.label6.Location = new Point(6, 49);
            this.label6.Name = "label6";
            this.label6.Size = new Size(86, 13);
            this.label6.TabIndex = 23;
            this.label6.Text = "Organization ID:";
            // 
            // comboServerURL
            // 
            this.comboServerURL.DropDownWidth = 300;
            this.comboServerURL.Items.AddRange(new object[] {
                "https://login.salesforce.com/services/Soap/u/20.0",
                "https://test.salesforce.com/services/Soap/u/20.0"});
            this.comboServerURL.Location = new Point(126, 14);
            this.comboServerURL.Name = "comboServerURL";
            this.comboServerURL.Size = new Size(191, 21);
            this.comboServerURL.TabIndex = 22;
            // 
            // label1
            // 
            this.label1.AutoSize = true;
            this.label1.Location = new Point(6, 17);
            this.label1.Name = "label1";
            this.label1.Size = new Size(114, 13);
            this.label1.TabIndex = 21;
            this.label1.Text = "Server URL (optional):";
            // 
            // tabProxy
            // 
            this.tabProxy.Controls.Add(this.gbProxy);
            this.tabProxy.Location = new Point(4, 22);
            this.tabProxy.Name = "tabProxy";
            this.tabProxy.Size = new Size(323, 204);
            this.tabProxy.TabIndex = 2;
            this.tabProxy.Text = "Proxy";
            this.tabProxy.UseVisualStyleBackColor = true;
            // 
            // gbProxy
            // 
            this.gbProxy.Controls.Add(this.numProxyPort);
            this.gbProxy.Controls.Add(this.label2);
            this.gbProxy.Controls.Add(this.textProxyHost);
            this.gbProxy.Controls.Add(this.label4);
            this.gbProxy.Controls.Add(this.groupBox3);
            this.gbProxy.Location = new Point(5, 15);
            this.gbProxy.Name = "gbProxy";
            this.gbProxy.Size = new Size(309, 168);
            this.gbProxy.TabIndex = 27;
            this.gbProxy.TabStop = false;
            this.gbProxy.Text = " Proxy settings ";
            // 
            // numProxyPort
            // 
            this.numProxyPort.Location = new Point(243, 36);
            this.numProxyPort.Maximum = new decimal(new int[] { 65535, 0, 0, 0 });
            this.numProxyPort.Name = "numProxyPort";
            this.numProxyPort.Size = new Size(48, 21);
            this.numProxyPort.TabIndex = 29;
            // 
            // label2
            // 
            this.label2.AutoSize = true;
            this.label2.Location = new Point(240, 20);
            this.label2.Name = "label2";
            this.label2.Size = new Size(31, 13);
            this.label2.TabIndex = 28;
            this.label2.Text = "Port:";
            // 
            // textProxyHost
            // 
            this.textProxyHost.Location = new Point(18, 36);
            this.textProxyHost.Name = "textProxyHost";
            this.textProxyHost.Size = new Size(219, 21);
            this.textProxyHost.TabIndex = 27;
            // 
            // label4
            // 
            this.label4.AutoSize = true;
            this.label4.Location = new Point(15, 20);
            this.label4.Name = "label4";
            this.label4.Size = new Size(33, 13);
            this.label4.TabIndex = 26;
            this.label4.Text = "Host:";
            // 
            // groupBox3
            // 
            this.groupBox3.Controls.Add(this.textProxyPwd);
            this.groupBox3.Controls.Add(this.label5);
            this.groupBox3.Controls.Add(this.textProxyUser);
            this.groupBox3.Controls.Add(this.label9);
            this.groupBox3.Location = new Point(18, 63);
            this.groupBox3.Name = "groupBox3";
            this.groupBox3.Size = new Size(273, 90);
            this.groupBox3.TabIndex = 30;
            this.groupBox3.TabStop = false;
            this.groupBox3.Text = " Credentials ";
            // 
            // textProxyPwd
            // 
            this.textProxyPwd.Location = new Point(83, 52);
            this.textProxyPwd.Name = "textProxyPwd";
            this.textProxyPwd.Size = new Size(170, 21);
            this.textProxyPwd.TabIndex = 34;
            this.textProxyPwd.UseSystemPasswordChar = true;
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
            // textProxyUser
            // 
            this.textProxyUser.Location = new Point(83, 22);
            this.textProxyUser.Name = "textProxyUser";
            this.textProxyUser.Size = new Size(170, 21);
            this.textProxyUser.TabIndex = 32;
            // 
            // label9
            // 
            this.label9.AutoSize = true;
            this.label9.Location = new Point(10, 25);
            this.label9.Name = "label9";
            this.label9.Size = new Size(62, 13);
            this.label9.TabIndex = 31;
            this.label9.Text = "User name:";
            // 
            // SforceConnectionManagerForm
            // 
            this.AcceptButton = this.btnOK;
            this.CancelButton = this.btnCancel;
            this.ClientSize = new Size(350, 280);
            this.Controls.Add(this.tabControl);
            this.Controls.Add(this.btnHelp);
            this.Controls.Add(this.btnCancel);
            this.Controls.Add(this.btnOK);
            this.Font = new Font("Tahoma", 8.25F, FontStyle.Regular, GraphicsUnit.Point, ((byte)(0)));
            this.FormBorderStyle = FormBorderStyle.FixedSingle;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "SforceConnectionManagerForm";
            this.ShowInTaskbar = false;
            this.Text = "Salesforce Connection Manager";
            this.Load += new EventHandler(this.SforceConnectionManagerForm_Load);
            this.groupBox1.ResumeLayout(false);
            this.groupBox1.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numServerTimeout)).EndInit();
            this.groupBox2.ResumeLayout(false);
            this.groupBox2.PerformLayout();
            this.tabControl.ResumeLayout(false);
            this.tabServer.ResumeLayout(false);
            this.tabAdvanced.ResumeLayout(false);
            this.tabAdvanced.PerformLayout();
            this.tabProxy.ResumeLayout(false);
            this.gbProxy.ResumeLayout(false);
            this.gbProxy.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)(this.numProxyPort)).EndInit();
            this.groupBox3.ResumeLayout(false);
            this.groupBox3.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

        #region Events

        private void SforceConnectionManagerForm_Load(object sender, EventArgs e)
        {
            // Controls are filled on Load rather than in the constructor, because Connection is
            // only assigned after construction.
            _LoadProps();
        }

        private void btnOK_Click(object sender, EventArgs e)
        {
            // btnOK carries DialogResult.OK, so any click would close the dialog. Setting None on
            // a failed check keeps it open, and properties are stored only once validation passes.
            if (_Validate())
            {
                _StoreProps();
                DialogResult = DialogResult.OK;
            }
            else
                DialogResult = DialogResult.None;
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            // Nothing is written back to the connection on this path, because _StoreProps is not
            // called.
            Close();
        }

        private void btnHelp_Click(object sender, EventArgs e)
        {
            UtilsUI.ShowHelp(this, UtilsUI.ShowException);
        }

        #endregion

        #region Handlers

        /// <summary>
        /// Checks run in a fixed order (user name, then server URL, then password), and only the
        /// first failure is reported: its resource message is shown and focus moves to that
        /// control. Only the URL may be left empty.
        /// </summary>
        private bool _Validate()
        {
            bool retVal = false;

            // General - Server.
            string message = string.Empty;
            Control control = null;

            if (string.IsNullOrEmpty(textServerUser.Text))
            {
                control = textServerUser;
                message = Res.Connections.InvalidServerUser;
            }
            else if (!string.IsNullOrEmpty(comboServerURL.Text) &&
                !Regex.IsMatch(comboServerURL.Text, @"^https://[^/?]+\.(sales|visual\.)force\.com/services/(S|s)(O|o)(A|a)(P|p)/(u|c)/.*"))
            {
                control = comboServerURL;
                message = Res.Connections.InvalidServerHost;
            }
            else if (string.IsNullOrEmpty(textServerPwd.Text))
            {
                control = textServerPwd;
                message = Res.Connections.InvalidServerPwd;
            }
            else
                retVal = true;

            // control is never null here, because every failing branch assigns it together with
            // message.
            if (!retVal)
            {
                UtilsUI.ShowException(message);
                control.Focus();
            }

            return retVal;
        }

        private void btnTestConnection_Click(object sender, EventArgs e)
        {
            // Stores the on-screen values first, so the test uses what is typed rather than what
            // was saved. The finally block reassigns the earlier connection string whether Connect
            // succeeds or throws, and restores the cursor.
            Cursor = Cursors.WaitCursor;
            string old = m_connection.ConnectionString;
            old = m_connection.m_connectionString;
            _StoreProps();
            try
            {
                m_connection.RetainSameConnection = false;
                m_connection.Connect();
                m_connection.Close();
                UtilsUI.ShowInfo(Res.Connections.TestConnectionSuccess);
            }
            catch (Exception ex)
            {
                UtilsUI.ShowException(ex);
            }
            finally
            {
                m_connection.ConnectionString = old;
                Cursor = Cursors.Default;
            }
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Copies each connection property into its control. Assigning the spinners throws if the
        /// stored timeout or port lies outside the designer ranges (0 to 3600 and 0 to 65535).
        /// </summary>
        private void _LoadProps()
        {
            if (m_connection != null)
            {
                textServerUser.Text = m_connection.ServerUser;
                textServerPwd.Text = m_connection.ServerPassword;
                numServerTimeout.Value = m_connection.ServerTimeout;
                comboServerURL.Text = m_connection.ServerUrl;

                textOrganizationId.Text = m_connection.OrganizationId;
                textPortalId.Text = m_connection.PortalId;
                cbAllowDuplicatesSave.Checked = m_connection.AllowDuplicatesSave;
                cbAllowFieldTruncation.Checked = m_connection.AllowFieldTruncation;
                cbCommitAllOrNone.Checked = m_connection.CommitAllOrNone;
                textAssignmentRule.Text = m_connection.AssignmentRule;

                textProxyHost.Text = m_connection.ProxyHost;
                numProxyPort.Value = m_connection.ProxyPort;
                textProxyUser.Text = m_connection.ProxyUser;
                textProxyPwd.Text = m_connection.ProxyPassword;
            }
        }

        /// <summary>
        /// Reverse of _LoadProps. The spinners have no decimal places, so the int casts yield whole
        /// numbers, such as a port of 8080.
        /// </summary>
        private void _StoreProps()
        {
            if (m_connection != null)
            {
                m_connection.ServerUser = textServerUser.Text;
                m_connection.ServerPassword = textServerPwd.Text;
                m_connection.ServerTimeout = (int)numServerTimeout.Value;
                m_connection.ServerUrl = comboServerURL.Text;

                m_connection.OrganizationId = textOrganizationId.Text;
                m_connection.PortalId = textPortalId.Text;
                m_connection.AllowDuplicatesSave = cbAllowDuplicatesSave.Checked;
                m_connection.AllowFieldTruncation = cbAllowFieldTruncation.Checked;
                m_connection.CommitAllOrNone = cbCommitAllOrNone.Checked;
                m_connection.AssignmentRule = textAssignmentRule.Text;

                m_connection.ProxyHost = textProxyHost.Text;
                m_connection.ProxyPort = (int)numProxyPort.Value;
                m_connection.ProxyUser = textProxyUser.Text;
                m_connection.ProxyPassword = textProxyPwd.Text;

                string x = m_connection.ConnectionString;
            }
        }

        #endregion
    }
}
