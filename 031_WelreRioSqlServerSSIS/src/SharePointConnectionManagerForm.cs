/*
 * Provides the SSIS designer dialog for a SharePoint connection manager and the UI class that
 * opens it. SharePointConnectionManagerUI.New or Edit builds the form, assigns it an independent
 * connection acquired from the manager, and shows it. The form's Load event fills the controls
 * through LoadProps, and StoreProps writes them back into the shared m_connection. The test and
 * browse buttons store the current edits, open a separate connection from the resulting string,
 * then restore the previous string. On OK, the UI class writes the connection string, passwords
 * and token back to the connection manager.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows.Forms;
using Microsoft.DataTransformationServices.Design;
using Microsoft.SqlServer.Dts.Design;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// The form works on the base class's m_connection, which is filled into the controls on Load
    /// and updated by StoreProps.
    /// </summary>
    [HelpContext("http://www.vendor.example/ssis/sharepoint-connection")]
    internal sealed class SharePointConnectionManagerForm : BaseConnectionForm<WelreRio.SharePoint.Connection>
    {
        private Button okButton;

        private Button cancelButton;

        private Button browseButton;

        private TabPage proxyTabPage;

        private GroupBox proxyGroupBox;

        /// <summary>
        /// Accepts 0 through 65535: the Maximum is set in InitializeComponent and the minimum is
        /// the default zero.
        /// </summary>
        private NumericUpDown proxyPortUpDown;

        private Label proxyPortLabel;

        private TextBox proxyHostTextBox;

        private Label proxyHostLabel;

        private GroupBox proxyCredentialsGroupBox;

        private TextBox proxyPasswordTextBox;

        private Label proxyPasswordLabel;

        private TextBox proxyUserTextBox;

        private Label proxyUserLabel;

        private TabPage generalTabPage;

        private GroupBox serverGroupBox;

        /// <summary>
        /// Server timeout, limited to 0 through 3600 by the Maximum set in InitializeComponent.
        /// </summary>
        private NumericUpDown timeoutUpDown;

        private Label timeoutLabel;

        private Button testConnectionButton;

        private GroupBox serverCredentialsGroupBox;

        private TextBox serverPasswordTextBox;

        private Label serverPasswordLabel;

        private TextBox serverUserTextBox;

        private Label serverUserLabel;

        private TabControl tabControl;

        private GroupBox credentialsGroupBox;

        private Label credentialsPasswordLabel;

        private Label credentialsUserLabel;

        private Label serverHostLabel;

        private TextBox serverHostTextBox;

        private Label deploymentTypeLabel;

        /// <summary>
        /// SelectedIndex is cast directly to and from SharePointConnectionManager.DeploymentTypes,
        /// so the item order must match that enum's values; IsValid checks credentials only for
        /// index 1.
        /// </summary>
        private ComboBox deploymentTypeComboBox;

        private TextBox proxyBypassListTextBox;

        private Label proxyBypassListLabel;

        private CheckBox proxyBypassLocalCheckBox;

        private Button helpButton;

        private ToolTip toolTip;

        public SharePointConnectionManagerForm(Microsoft.SqlServer.Dts.Runtime.ConnectionManager connectionManager, IServiceProvider serviceProvider)
            : base(Res.Connections.SharePointIcon, Res.Connections.SharePointBanner, OnLoadHandling.AutoScale, connectionManager, serviceProvider)
        {
            // The controls exist only after InitializeComponent, so the image, tooltip and default
            // selection must come after it.
            InitializeComponent();
            browseButton.Image = new Bitmap(Res.FileTransferUI.Dir.ToBitmap(), 16, 16);
            toolTip.SetToolTip(browseButton, i.S.A.ha(-1439851736));
            // Default for the dialog; LoadProps replaces it from the connection when the form
            // loads.
            deploymentTypeComboBox.SelectedIndex = 0;
        }

        /// <summary>
        /// Creates every control, nests group boxes in tab pages and the tab pages in the tab
        /// control, and wires the button handlers. Layout is suspended during setup and resumed at
        /// the end. Load is hooked to LoadProps, so fields are filled only after the caller has
        /// assigned Connection.
        /// </summary>
        private void InitializeComponent()
        {
            okButton = new System.Windows.Forms.Button();
            cancelButton = new System.Windows.Forms.Button();
            helpButton = new System.Windows.Forms.Button();
            browseButton = new System.Windows.Forms.Button();
            proxyTabPage = new System.Windows.Forms.TabPage();
            proxyGroupBox = new System.Windows.Forms.GroupBox();
            proxyPortUpDown = new System.Windows.Forms.NumericUpDown();
            proxyPortLabel = new System.Windows.Forms.Label();
            proxyHostTextBox = new System.Windows.Forms.TextBox();
            proxyHostLabel = new System.Windows.Forms.Label();
            proxyCredentialsGroupBox = new System.Windows.Forms.GroupBox();
            proxyPasswordTextBox = new System.Windows.Forms.TextBox();
            proxyPasswordLabel = new System.Windows.Forms.Label();
            proxyUserTextBox = new System.Windows.Forms.TextBox();
            proxyUserLabel = new System.Windows.Forms.Label();
            generalTabPage = new System.Windows.Forms.TabPage();
            deploymentTypeComboBox = new System.Windows.Forms.ComboBox();
            deploymentTypeLabel = new System.Windows.Forms.Label();
            serverGroupBox = new System.Windows.Forms.GroupBox();
            serverHostTextBox = new System.Windows.Forms.TextBox();
            serverHostLabel = new System.Windows.Forms.Label();
            timeoutUpDown = new System.Windows.Forms.NumericUpDown();
            timeoutLabel = new System.Windows.Forms.Label();
            testConnectionButton = new System.Windows.Forms.Button();
            serverCredentialsGroupBox = new System.Windows.Forms.GroupBox();
            serverPasswordTextBox = new System.Windows.Forms.TextBox();
            serverPasswordLabel = new System.Windows.Forms.Label();
            serverUserTextBox = new System.Windows.Forms.TextBox();
            serverUserLabel = new System.Windows.Forms.Label();
            tabControl = new System.Windows.Forms.TabControl();
            credentialsGroupBox = new System.Windows.Forms.GroupBox();
            credentialsPasswordLabel = new System.Windows.Forms.Label();
            credentialsUserLabel = new System.Windows.Forms.Label();
            proxyBypassListTextBox = new System.Windows.Forms.TextBox();
            proxyBypassListLabel = new System.Windows.Forms.Label();
            proxyBypassLocalCheckBox = new System.Windows.Forms.CheckBox();
            toolTip = new System.Windows.Forms.ToolTip();
            proxyTabPage.SuspendLayout();
            proxyGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)proxyPortUpDown).BeginInit();
            proxyCredentialsGroupBox.SuspendLayout();
            generalTabPage.SuspendLayout();
            serverGroupBox.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)timeoutUpDown).BeginInit();
            serverCredentialsGroupBox.SuspendLayout();
            tabControl.SuspendLayout();
            credentialsGroupBox.SuspendLayout();
            SuspendLayout();
            okButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            okButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            okButton.Location = new System.Drawing.Point(104, 294);
            okButton.Name = i.S.A.ha(-1439905103);
            okButton.Size = new System.Drawing.Size(75, 23);
            okButton.TabIndex = 51;
            okButton.Text = i.S.A.ha(-1439903938);
            okButton.UseVisualStyleBackColor = true;
            okButton.Click += new System.EventHandler(btnOK_Click);
            cancelButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            cancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            cancelButton.Location = new System.Drawing.Point(185, 294);
            cancelButton.Name = i.S.A.ha(-1439903993);
            cancelButton.Size = new System.Drawing.Size(75, 23);
            cancelButton.TabIndex = 52;
            cancelButton.Text = i.S.A.ha(-1439903977);
            cancelButton.UseVisualStyleBackColor = true;
            cancelButton.Click += new System.EventHandler(btnCancel_Click);
            helpButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
            helpButton.Location = new System.Drawing.Point(266, 294);
            helpButton.Name = i.S.A.ha(-1439906406);
            helpButton.Size = new System.Drawing.Size(75, 23);
            helpButton.TabIndex = 50;
            helpButton.Text = i.S.A.ha(-1439904865);
            helpButton.UseVisualStyleBackColor = true;
            helpButton.Click += new System.EventHandler(btnHelp_Click);
            browseButton.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
            browseButton.Location = new System.Drawing.Point(10, 294);
            browseButton.Name = i.S.A.ha(-1439927204);
            browseButton.Size = new System.Drawing.Size(26, 23);
            browseButton.TabIndex = 53;
            browseButton.UseVisualStyleBackColor = true;
            browseButton.Click += new System.EventHandler(browseButton_Click);
            proxyTabPage.Controls.Add(proxyGroupBox);
            proxyTabPage.Location = new System.Drawing.Point(4, 22);
            proxyTabPage.Name = i.S.A.ha(-1439907096);
            proxyTabPage.Size = new System.Drawing.Size(323, 252);
            proxyTabPage.TabIndex = 2;
            proxyTabPage.Text = i.S.A.ha(-1439907081);
            proxyTabPage.UseVisualStyleBackColor = true;
            proxyGroupBox.Controls.Add(proxyBypassListTextBox);
            proxyGroupBox.Controls.Add(proxyBypassListLabel);
            proxyGroupBox.Controls.Add(proxyBypassLocalCheckBox);
            proxyGroupBox.Controls.Add(proxyPortUpDown);
            proxyGroupBox.Controls.Add(proxyPortLabel);
            proxyGroupBox.Controls.Add(proxyHostTextBox);
            proxyGroupBox.Controls.Add(proxyHostLabel);
            proxyGroupBox.Controls.Add(proxyCredentialsGroupBox);
            proxyGroupBox.Location = new System.Drawing.Point(5, 15);
            proxyGroupBox.Name = i.S.A.ha(-1439906328);
            proxyGroupBox.Size = new System.Drawing.Size(309, 220);
            proxyGroupBox.TabIndex = 26;
            proxyGroupBox.TabStop = false;
            proxyGroupBox.Text = i.S.A.ha(-1439914221);
            proxyPortUpDown.Location = new System.Drawing.Point(243, 36);
            proxyPortUpDown.Maximum = new decimal(new int[4] { 65535, 0, 0, 0 });
            proxyPortUpDown.Name = i.S.A.ha(-1439914134);
            proxyPortUpDown.Size = new System.Drawing.Size(48, 21);
            proxyPortUpDown.TabIndex = 29;
            proxyPortLabel.AutoSize = true;
            proxyPortLabel.Location = new System.Drawing.Point(240, 20);
            proxyPortLabel.Name = i.S.A.ha(-1439905463);
            proxyPortLabel.Size = new System.Drawing.Size(31, 13);
            proxyPortLabel.TabIndex = 28;
            proxyPortLabel.Text = i.S.A.ha(-1439906514);
            proxyHostTextBox.Location = new System.Drawing.Point(18, 36);
            proxyHostTextBox.Name = i.S.A.ha(-1439906502);
            proxyHostTextBox.Size = new System.Drawing.Size(219, 21);
            proxyHostTextBox.TabIndex = 27;
            proxyHostLabel.AutoSize = true;
            proxyHostLabel.Location = new System.Drawing.Point(15, 20);
            proxyHostLabel.Name = i.S.A.ha(-1439896909);
            proxyHostLabel.Size = new System.Drawing.Size(33, 13);
            proxyHostLabel.TabIndex = 26;
            proxyHostLabel.Text = i.S.A.ha(-1439906814);
            proxyCredentialsGroupBox.Controls.Add(proxyPasswordTextBox);
            proxyCredentialsGroupBox.Controls.Add(proxyPasswordLabel);
            proxyCredentialsGroupBox.Controls.Add(proxyUserTextBox);
            proxyCredentialsGroupBox.Controls.Add(proxyUserLabel);
            proxyCredentialsGroupBox.Location = new System.Drawing.Point(18, 63);
            proxyCredentialsGroupBox.Name = i.S.A.ha(-1439898312);
            proxyCredentialsGroupBox.Size = new System.Drawing.Size(273, 90);
            proxyCredentialsGroupBox.TabIndex = 30;
            proxyCredentialsGroupBox.TabStop = false;
            proxyCredentialsGroupBox.Text = i.S.A.ha(-1439906786);
            proxyPasswordTextBox.Location = new System.Drawing.Point(83, 52);
            proxyPasswordTextBox.Name = i.S.A.ha(-1439905991);
            proxyPasswordTextBox.Size = new System.Drawing.Size(170, 21);
            proxyPasswordTextBox.TabIndex = 34;
            proxyPasswordTextBox.UseSystemPasswordChar = true;
            proxyPasswordLabel.AutoSize = true;
            proxyPasswordLabel.Location = new System.Drawing.Point(10, 55);
            proxyPasswordLabel.Name = i.S.A.ha(-1439896289);
            proxyPasswordLabel.Size = new System.Drawing.Size(57, 13);
            proxyPasswordLabel.TabIndex = 33;
            proxyPasswordLabel.Text = i.S.A.ha(-1439906440);
            proxyUserTextBox.Location = new System.Drawing.Point(83, 22);
            proxyUserTextBox.Name = i.S.A.ha(-1439906488);
            proxyUserTextBox.Size = new System.Drawing.Size(170, 21);
            proxyUserTextBox.TabIndex = 32;
            proxyUserLabel.AutoSize = true;
            proxyUserLabel.Location = new System.Drawing.Point(10, 25);
            proxyUserLabel.Name = i.S.A.ha(-1439906615);
            proxyUserLabel.Size = new System.Drawing.Size(62, 13);
            proxyUserLabel.TabIndex = 31;
            proxyUserLabel.Text = i.S.A.ha(-1439907159);
            generalTabPage.Controls.Add(deploymentTypeComboBox);
            generalTabPage.Controls.Add(deploymentTypeLabel);
            generalTabPage.Controls.Add(serverGroupBox);
            generalTabPage.Location = new System.Drawing.Point(4, 22);
            generalTabPage.Name = i.S.A.ha(-1439907189);
            generalTabPage.Padding = new System.Windows.Forms.Padding(3);
            generalTabPage.Size = new System.Drawing.Size(323, 252);
            generalTabPage.TabIndex = 0;
            generalTabPage.Text = i.S.A.ha(-1439907173);
            generalTabPage.UseVisualStyleBackColor = true;
            deploymentTypeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            deploymentTypeComboBox.FormattingEnabled = true;
            deploymentTypeComboBox.Items.AddRange(new object[2]
            {
                i.S.A.ha(-1439914599),
                i.S.A.ha(-1439930291)
            });
            deploymentTypeComboBox.Location = new System.Drawing.Point(80, 8);
            deploymentTypeComboBox.Name = i.S.A.ha(-1439914145);
            deploymentTypeComboBox.Size = new System.Drawing.Size(94, 21);
            deploymentTypeComboBox.TabIndex = 2;
            deploymentTypeLabel.AutoSize = true;
            deploymentTypeLabel.Location = new System.Drawing.Point(6, 11);
            deploymentTypeLabel.Name = i.S.A.ha(-1439906527);
            deploymentTypeLabel.Size = new System.Drawing.Size(68, 13);
            deploymentTypeLabel.TabIndex = 1;
            deploymentTypeLabel.Text = i.S.A.ha(-1439914827);
            serverGroupBox.Controls.Add(serverHostTextBox);
            serverGroupBox.Controls.Add(serverHostLabel);
            serverGroupBox.Controls.Add(timeoutUpDown);
            serverGroupBox.Controls.Add(timeoutLabel);
            serverGroupBox.Controls.Add(testConnectionButton);
            serverGroupBox.Controls.Add(serverCredentialsGroupBox);
            serverGroupBox.Location = new System.Drawing.Point(5, 38);
            serverGroupBox.Name = i.S.A.ha(-1439906146);
            serverGroupBox.Size = new System.Drawing.Size(309, 205);
            serverGroupBox.TabIndex = 3;
            serverGroupBox.TabStop = false;
            serverGroupBox.Text = i.S.A.ha(-1439906036);
            serverHostTextBox.Location = new System.Drawing.Point(18, 41);
            serverHostTextBox.Name = i.S.A.ha(-1439906771);
            serverHostTextBox.Size = new System.Drawing.Size(273, 21);
            serverHostTextBox.TabIndex = 5;
            serverHostLabel.AutoSize = true;
            serverHostLabel.Location = new System.Drawing.Point(15, 25);
            serverHostLabel.Name = i.S.A.ha(-1439898136);
            serverHostLabel.Size = new System.Drawing.Size(43, 13);
            serverHostLabel.TabIndex = 4;
            serverHostLabel.Text = i.S.A.ha(-1439914760);
            timeoutUpDown.Location = new System.Drawing.Point(105, 168);
            timeoutUpDown.Maximum = new decimal(new int[4] { 3600, 0, 0, 0 });
            timeoutUpDown.Name = i.S.A.ha(-1439914810);
            timeoutUpDown.Size = new System.Drawing.Size(60, 21);
            timeoutUpDown.TabIndex = 14;
            timeoutLabel.AutoSize = true;
            timeoutLabel.Location = new System.Drawing.Point(15, 170);
            timeoutLabel.Name = i.S.A.ha(-1439898184);
            timeoutLabel.Size = new System.Drawing.Size(85, 13);
            timeoutLabel.TabIndex = 13;
            timeoutLabel.Text = i.S.A.ha(-1439906602);
            testConnectionButton.Location = new System.Drawing.Point(189, 168);
            testConnectionButton.Name = i.S.A.ha(-1439906685);
            testConnectionButton.Size = new System.Drawing.Size(102, 23);
            testConnectionButton.TabIndex = 15;
            testConnectionButton.Text = i.S.A.ha(-1439906661);
            testConnectionButton.UseVisualStyleBackColor = true;
            testConnectionButton.Click += new System.EventHandler(testConnectionButton_Click);
            serverCredentialsGroupBox.Controls.Add(serverPasswordTextBox);
            serverCredentialsGroupBox.Controls.Add(serverPasswordLabel);
            serverCredentialsGroupBox.Controls.Add(serverUserTextBox);
            serverCredentialsGroupBox.Controls.Add(serverUserLabel);
            serverCredentialsGroupBox.Location = new System.Drawing.Point(18, 68);
            serverCredentialsGroupBox.Name = i.S.A.ha(-1439906802);
            serverCredentialsGroupBox.Size = new System.Drawing.Size(273, 90);
            serverCredentialsGroupBox.TabIndex = 6;
            serverCredentialsGroupBox.TabStop = false;
            serverCredentialsGroupBox.Text = i.S.A.ha(-1439906786);
            serverPasswordTextBox.Location = new System.Drawing.Point(83, 52);
            serverPasswordTextBox.Name = i.S.A.ha(-1439906702);
            serverPasswordTextBox.Size = new System.Drawing.Size(170, 21);
            serverPasswordTextBox.TabIndex = 10;
            serverPasswordTextBox.UseSystemPasswordChar = true;
            serverPasswordLabel.AutoSize = true;
            serverPasswordLabel.Location = new System.Drawing.Point(10, 55);
            serverPasswordLabel.Name = i.S.A.ha(-1439906746);
            serverPasswordLabel.Size = new System.Drawing.Size(57, 13);
            serverPasswordLabel.TabIndex = 9;
            serverPasswordLabel.Text = i.S.A.ha(-1439906440);
            serverUserTextBox.Location = new System.Drawing.Point(83, 22);
            serverUserTextBox.Name = i.S.A.ha(-1439906394);
            serverUserTextBox.Size = new System.Drawing.Size(170, 21);
            serverUserTextBox.TabIndex = 8;
            serverUserLabel.AutoSize = true;
            serverUserLabel.Location = new System.Drawing.Point(10, 25);
            serverUserLabel.Name = i.S.A.ha(-1439906373);
            serverUserLabel.Size = new System.Drawing.Size(62, 13);
            serverUserLabel.TabIndex = 7;
            serverUserLabel.Text = i.S.A.ha(-1439907159);
            tabControl.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
            tabControl.Controls.Add(generalTabPage);
            tabControl.Controls.Add(proxyTabPage);
            tabControl.Location = new System.Drawing.Point(10, 10);
            tabControl.Name = i.S.A.ha(-1439907142);
            tabControl.SelectedIndex = 0;
            tabControl.Size = new System.Drawing.Size(331, 278);
            tabControl.TabIndex = 0;
            credentialsGroupBox.Controls.Add(credentialsPasswordLabel);
            credentialsGroupBox.Controls.Add(credentialsUserLabel);
            credentialsGroupBox.Location = new System.Drawing.Point(18, 63);
            credentialsGroupBox.Name = i.S.A.ha(-1439906533);
            credentialsGroupBox.Size = new System.Drawing.Size(273, 90);
            credentialsGroupBox.TabIndex = 30;
            credentialsGroupBox.TabStop = false;
            credentialsGroupBox.Text = i.S.A.ha(-1439906786);
            credentialsPasswordLabel.AutoSize = true;
            credentialsPasswordLabel.Location = new System.Drawing.Point(10, 55);
            credentialsPasswordLabel.Name = i.S.A.ha(-1439906453);
            credentialsPasswordLabel.Size = new System.Drawing.Size(56, 13);
            credentialsPasswordLabel.TabIndex = 33;
            credentialsPasswordLabel.Text = i.S.A.ha(-1439906440);
            credentialsUserLabel.AutoSize = true;
            credentialsUserLabel.Location = new System.Drawing.Point(10, 25);
            credentialsUserLabel.Name = i.S.A.ha(-1439906468);
            credentialsUserLabel.Size = new System.Drawing.Size(61, 13);
            credentialsUserLabel.TabIndex = 31;
            credentialsUserLabel.Text = i.S.A.ha(-1439907159);
            proxyBypassListTextBox.Location = new System.Drawing.Point(133, 187);
            proxyBypassListTextBox.Name = i.S.A.ha(-1439914998);
            proxyBypassListTextBox.Size = new System.Drawing.Size(158, 21);
            proxyBypassListTextBox.TabIndex = 40;
            proxyBypassListLabel.AutoSize = true;
            proxyBypassListLabel.Location = new System.Drawing.Point(15, 190);
            proxyBypassListLabel.Name = i.S.A.ha(-1439914858);
            proxyBypassListLabel.Size = new System.Drawing.Size(114, 13);
            proxyBypassListLabel.TabIndex = 39;
            proxyBypassListLabel.Text = i.S.A.ha(-1439914908);
            proxyBypassLocalCheckBox.AutoSize = true;
            proxyBypassLocalCheckBox.Location = new System.Drawing.Point(18, 163);
            proxyBypassLocalCheckBox.Name = i.S.A.ha(-1439914944);
            proxyBypassLocalCheckBox.Size = new System.Drawing.Size(153, 17);
            proxyBypassLocalCheckBox.TabIndex = 38;
            proxyBypassLocalCheckBox.Text = i.S.A.ha(-1439914919);
            proxyBypassLocalCheckBox.UseVisualStyleBackColor = true;
            base.AutoScaleDimensions = new System.Drawing.SizeF(6f, 13f);
            base.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            base.AcceptButton = okButton;
            base.CancelButton = cancelButton;
            base.ClientSize = new System.Drawing.Size(350, 324);
            base.Controls.Add(tabControl);
            base.Controls.Add(helpButton);
            base.Controls.Add(cancelButton);
            base.Controls.Add(okButton);
            base.Controls.Add(browseButton);
            Font = new System.Drawing.Font(i.S.A.ha(-1439904081), 8.25f, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, 0);
            base.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
            base.MaximizeBox = false;
            base.MinimizeBox = false;
            base.Name = i.S.A.ha(-1439843025);
            Text = DisplayName;
            Load += delegate
            {
                LoadProps();
            };
            proxyTabPage.ResumeLayout(false);
            proxyGroupBox.ResumeLayout(false);
            proxyGroupBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)proxyPortUpDown).EndInit();
            proxyCredentialsGroupBox.ResumeLayout(false);
            proxyCredentialsGroupBox.PerformLayout();
            generalTabPage.ResumeLayout(false);
            generalTabPage.PerformLayout();
            serverGroupBox.ResumeLayout(false);
            serverGroupBox.PerformLayout();
            ((System.ComponentModel.ISupportInitialize)timeoutUpDown).EndInit();
            serverCredentialsGroupBox.ResumeLayout(false);
            serverCredentialsGroupBox.PerformLayout();
            tabControl.ResumeLayout(false);
            credentialsGroupBox.ResumeLayout(false);
            credentialsGroupBox.PerformLayout();
            ResumeLayout(false);
        }

        /// <summary>
        /// Returns true only when the server host is non-empty and, for deployment index 1, the
        /// user passes Utils.CheckEmail and the password is non-empty. For example, a host with
        /// index 0 passes even with empty credentials. On failure it shows the message for the
        /// first rule that failed and focuses that control.
        /// </summary>
        protected override bool IsValid()
        {
            // Exactly one branch either sets isValid to true or picks the control and message to
            // report, so control is never null when isValid is false.
            bool isValid = false;
            string message = string.Empty;
            Control control = null;
            if (string.IsNullOrEmpty(serverHostTextBox.Text))
            {
                control = serverHostTextBox;
                message = Res.Connections.InvalidServerHost;
            }
            else if (deploymentTypeComboBox.SelectedIndex == 1)
            {
                if (!Utils.CheckEmail(serverUserTextBox.Text))
                {
                    control = serverUserTextBox;
                    message = Res.Connections.InvalidServerUser;
                }
                else if (string.IsNullOrEmpty(serverPasswordTextBox.Text))
                {
                    control = serverPasswordTextBox;
                    message = Res.Connections.InvalidServerPwd;
                }
                else
                {
                    isValid = true;
                }
            }
            else
            {
                isValid = true;
            }
            if (!isValid)
            {
                UtilsUI.ShowException(message);
                control.Focus();
            }
            return isValid;
        }

        /// <summary>
        /// Tests the edits without keeping them. The connection string is saved, StoreProps pushes
        /// the form values into m_connection, and a separate connection built from the resulting
        /// string connects on a worker thread so the dialog stays responsive.
        /// </summary>
        private async void testConnectionButton_Click(object sender, EventArgs e)
        {
            string connectionString = m_connection.ConnectionString;
            try
            {
                StoreProps();
                WelreRio.SharePoint.Connection independentConnection = (WelreRio.SharePoint.Connection)UtilsUI.AcquireIndependentConnection(base.ConnectionManager);
                independentConnection.ConnectionString = m_connection.m_connectionString;
                await Task.Run(delegate
                {
                    independentConnection.Connect();
                });
            }
            catch (Exception exception)
            {
                // A failure thrown by Connect on the worker thread is rethrown by await and
                // reported here, rather than escaping the async void handler.
                UtilsUI.ShowException(exception);
            }
            finally
            {
                // Puts back the saved connection string, whether or not the test succeeded.
                m_connection.ConnectionString = connectionString;
            }
        }

        /// <summary>
        /// Uses the same store-and-restore pattern as the test button, but connects on the UI
        /// thread and passes the result, cast to IFtpClient, to an FtpBrowse dialog.
        /// </summary>
        private void browseButton_Click(object sender, EventArgs e)
        {
            WelreRio.SharePoint.Connection independentConnection = null;
            string connectionString = m_connection.ConnectionString;
            try
            {
                StoreProps();
                independentConnection = (WelreRio.SharePoint.Connection)UtilsUI.AcquireIndependentConnection(base.ConnectionManager);
                independentConnection.ConnectionString = m_connection.m_connectionString;
                using (FtpBrowse ftpBrowse = new FtpBrowse((IFtpClient)independentConnection.Connect()))
                {
                    ftpBrowse.Text = i.S.A.ha(-1439843051);
                    ftpBrowse.SelectedLocation = i.S.A.ha(-1439926593);
                    ftpBrowse.ShowDialog(this);
                }
            }
            catch (Exception exception)
            {
                UtilsUI.ShowException(exception);
            }
            finally
            {
                // The connection is null if the failure came before it was acquired. It is closed
                // before the saved string is restored.
                independentConnection?.Close();
                m_connection.ConnectionString = connectionString;
            }
        }

        /// <summary>
        /// Runs from the Load event and does nothing when no connection has been assigned. Setting
        /// a NumericUpDown Value outside its range throws ArgumentOutOfRangeException, so
        /// ServerTimeout must be 0 to 3600 and ProxyPort 0 to 65535.
        /// </summary>
        private void LoadProps()
        {
            if (m_connection != null)
            {
                deploymentTypeComboBox.SelectedIndex = (int)m_connection.DeploymentType;
                serverHostTextBox.Text = m_connection.ServerHost;
                serverUserTextBox.Text = m_connection.ServerUser;
                serverPasswordTextBox.Text = m_connection.ServerPassword;
                timeoutUpDown.Value = m_connection.ServerTimeout;
                proxyHostTextBox.Text = m_connection.ProxyHost;
                proxyPortUpDown.Value = m_connection.ProxyPort;
                proxyUserTextBox.Text = m_connection.ProxyUser;
                proxyPasswordTextBox.Text = m_connection.ProxyPassword;
                proxyBypassListTextBox.Text = m_connection.ProxyBypassList;
                proxyBypassLocalCheckBox.Checked = m_connection.ProxyBypassLocal;
            }
        }

        /// <summary>
        /// Mirrors LoadProps: the combo index becomes a DeploymentTypes value, and the numeric
        /// values are converted to int.
        /// </summary>
        protected override void StoreProps()
        {
            if (m_connection != null)
            {
                m_connection.DeploymentType = (SharePointConnectionManager.DeploymentTypes)deploymentTypeComboBox.SelectedIndex;
                m_connection.ServerHost = serverHostTextBox.Text;
                m_connection.ServerUser = serverUserTextBox.Text;
                m_connection.ServerPassword = serverPasswordTextBox.Text;
                m_connection.ServerTimeout = (int)timeoutUpDown.Value;
                m_connection.ProxyHost = proxyHostTextBox.Text;
                m_connection.ProxyPort = (int)proxyPortUpDown.Value;
                m_connection.ProxyUser = proxyUserTextBox.Text;
                m_connection.ProxyPassword = proxyPasswordTextBox.Text;
                m_connection.ProxyBypassList = proxyBypassListTextBox.Text;
                m_connection.ProxyBypassLocal = proxyBypassLocalCheckBox.Checked;

                // Reads the getter and discards the value, so any work the getter does runs before
                // the callers use m_connection.m_connectionString.
                _ = m_connection.ConnectionString;
            }
        }
    }

    /// <summary>
    /// Designer entry point for creating and editing this connection manager, hidden from
    /// IntelliSense.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class SharePointConnectionManagerUI : ConnectionManagerUI
    {
        public SharePointConnectionManagerUI()
        {
        }

        /// <summary>
        /// Ignores connections and connectionUIArg and shows the same dialog as New.
        /// </summary>
        public override bool Edit(IWin32Window parentWindow, Microsoft.SqlServer.Dts.Runtime.Connections connections, Microsoft.SqlServer.Dts.Runtime.Design.ConnectionManagerUIArgs connectionUIArg)
        {
            return ShowEditDialog(parentWindow);
        }

        public override bool New(IWin32Window parentWindow, Microsoft.SqlServer.Dts.Runtime.Connections connections, Microsoft.SqlServer.Dts.Runtime.Design.ConnectionManagerUIArgs connectionUIArg)
        {
            // During a paste the dialog is skipped and true is returned, so the pasted manager is
            // kept as it is.
            if (UtilsUI.IsPasteActive(base.ServiceProvider))
            {
                return true;
            }
            // A new manager is named from the SharePoint display name before the dialog opens.
            UtilsUI.SetConnectionName(connections, base.ConnectionManager, Res.Connections.SharePointDisplayName);
            return ShowEditDialog(parentWindow);
        }

        /// <summary>
        /// Returns true only when the user closes the form with OK, and only then is anything
        /// written back to the connection manager.
        /// </summary>
        private bool ShowEditDialog(IWin32Window parentWindow)
        {
            bool result = false;
            using (SharePointConnectionManagerForm sharePointConnectionManagerForm = new SharePointConnectionManagerForm(base.ConnectionManager, base.ServiceProvider))
            {
                // Assigned after construction but before the dialog is shown, so LoadProps sees it
                // when Load fires.
                sharePointConnectionManagerForm.Connection = (WelreRio.SharePoint.Connection)UtilsUI.AcquireIndependentConnection(base.ConnectionManager);
                if (DesignUtils.ShowDialog(sharePointConnectionManagerForm, parentWindow, base.ServiceProvider) == DialogResult.OK)
                {
                    // Reads a non-public instance property of the immediate base type through
                    // reflection to get the error collection service that the next call needs.
                    IErrorCollectionService errorCollectionService = (IErrorCollectionService)GetType().BaseType.InvokeMember(i.S.A.ha(-1439907289), BindingFlags.Instance | BindingFlags.GetProperty | BindingFlags.NonPublic, null, this, new object[0]);
                    // Calls a static ConnectionManagerUtils method through reflection, passing the
                    // manager, the edited connection string and that service.
                    typeof(ConnectionManagerUtils).InvokeMember(i.S.A.ha(-1439907324), BindingFlags.InvokeMethod | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static, null, null, new object[] { base.ConnectionManager, sharePointConnectionManagerForm.Connection.m_connectionString, errorCollectionService });
                    // The server password, token and proxy password are written to named manager
                    // properties separately from the connection string.
                    base.ConnectionManager.Properties[i.S.A.ha(-1439907298)].SetValue(base.ConnectionManager, sharePointConnectionManagerForm.Connection.ServerPassword);
                    base.ConnectionManager.Properties[i.S.A.ha(-1439901447)].SetValue(base.ConnectionManager, sharePointConnectionManagerForm.Connection.Token);
                    base.ConnectionManager.Properties[i.S.A.ha(-1439907213)].SetValue(base.ConnectionManager, sharePointConnectionManagerForm.Connection.ProxyPassword);
                    result = true;
                }
            }
            return result;
        }
    }
}
