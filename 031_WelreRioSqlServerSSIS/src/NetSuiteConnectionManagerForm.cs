/*
 * Edits a connection object held by the base form through a tabbed dialog of credential, account,
 * timeout, server URL and proxy fields. Loading the form copies the connection into the controls.
 * The authentication selector then decides which of two stacked credential panels is shown, which
 * fields IsValid checks and which fields StoreProps writes back. The test button runs StoreProps
 * against a clone, so a test does not alter the connection being edited. Validation, storing and
 * panel switching all compare the selector's text to the two strings added in the constructor.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using WelreRio.NetSuite;
using i.S;

namespace WelreRio.SqlServer.SSIS
{
	[global::Microsoft.SqlServer.Dts.Design.HelpContext("http://docs.example/ssis/netsuite-connection")]
	internal sealed class NetSuiteConnectionManagerForm : BaseConnectionForm<global::WelreRio.NetSuite.Connection>
	{
		private static class Consts
		{
			public const string Session = "Session";

			public const string Token = "Token";
		}

		private Button okButton;

		private Button cancelButton;

		private TabPage proxyTabPage;

		private GroupBox proxyGroupBox;

		private Label proxyPortLabel;

		private Label proxyHostLabel;

		private GroupBox proxyCredentialsGroupBox;

		private TextBox proxyPasswordTextBox;

		private Label proxyPasswordLabel;

		private TextBox proxyUserTextBox;

		private Label proxyUserLabel;

		private TabPage generalTabPage;

		private GroupBox serverGroupBox;

		private NumericUpDown timeoutNumericUpDown;

		private Label timeoutLabel;

		private Button testConnectionButton;

		private GroupBox credentialsGroupBox;

		private TextBox serverPasswordTextBox;

		private Label serverPasswordLabel;

		private TextBox serverUserTextBox;

		private Label serverUserLabel;

		private TabControl tabControl;

		private NumericUpDown proxyPortNumericUpDown;

		private TextBox accountIdTextBox;

		private Label accountIdLabel;

		private TextBox roleIdTextBox;

		private Label roleIdLabel;

		private TextBox proxyHostTextBox;

		private TabPage advancedTabPage;

		private Label serverUrlLabel;

		private ComboBox serverUrlComboBox;

		private TextBox applicationIdTextBox;

		private Label applicationIdLabel;

		private Panel tokenPanel;

		private ComboBox authenticationComboBox;

		private Panel sessionPanel;

		private TextBox tokenSecretTextBox;

		private Label tokenSecretLabel;

		private TextBox tokenIdTextBox;

		private Label tokenIdLabel;

		private TextBox consumerSecretTextBox;

		private Label consumerSecretLabel;

		private TextBox consumerKeyTextBox;

		private Label consumerKeyLabel;

		private Button helpButton;

		public NetSuiteConnectionManagerForm(global::Microsoft.SqlServer.Dts.Runtime.ConnectionManager connMgr, System.IServiceProvider helpsp)
			: base(Res.Connections.NetSuiteIcon, Res.Connections.NetSuiteBanner, BaseForm.OnLoadHandling.None, connMgr, helpsp)
		{
			InitializeComponent();
			// The first item stands for the session fields and the second for the token fields.
			// The other methods compare against these same two strings, so changing one here means
			// changing it everywhere.
			authenticationComboBox.Items.AddRange(new object[2]
			{
				i.S.A.ha(-1439943922),
				i.S.A.ha(-1439901447)
			});
			// Selecting index 0 raises SelectedIndexChanged, which shows the session panel.
			// LoadProps may later switch the selection to the token item.
			authenticationComboBox.SelectedIndex = 0;
			ScaleByDpi();
		}

		/// <summary>
		/// Layout is suspended on each container before its children are set and resumed at the
		/// end, so positions are computed once. The session and token panels share one location
		/// inside the credentials group, and only one of them is visible at a time. The timeout box
		/// accepts 0 to 3600 and the proxy port box 0 to 65535.
		/// </summary>
		private void InitializeComponent()
		{
			okButton = new Button();
			cancelButton = new Button();
			helpButton = new Button();
			proxyTabPage = new TabPage();
			proxyGroupBox = new GroupBox();
			proxyPortNumericUpDown = new NumericUpDown();
			proxyPortLabel = new Label();
			proxyHostTextBox = new TextBox();
			proxyHostLabel = new Label();
			proxyCredentialsGroupBox = new GroupBox();
			proxyPasswordTextBox = new TextBox();
			proxyPasswordLabel = new Label();
			proxyUserTextBox = new TextBox();
			proxyUserLabel = new Label();
			generalTabPage = new TabPage();
			serverGroupBox = new GroupBox();
			applicationIdTextBox = new TextBox();
			accountIdTextBox = new TextBox();
			timeoutNumericUpDown = new NumericUpDown();
			authenticationComboBox = new ComboBox();
			accountIdLabel = new Label();
			applicationIdLabel = new Label();
			timeoutLabel = new Label();
			roleIdTextBox = new TextBox();
			testConnectionButton = new Button();
			roleIdLabel = new Label();
			credentialsGroupBox = new GroupBox();
			sessionPanel = new Panel();
			serverUserLabel = new Label();
			serverUserTextBox = new TextBox();
			serverPasswordLabel = new Label();
			serverPasswordTextBox = new TextBox();
			tokenPanel = new Panel();
			tokenSecretTextBox = new TextBox();
			tokenSecretLabel = new Label();
			tokenIdTextBox = new TextBox();
			tokenIdLabel = new Label();
			consumerSecretTextBox = new TextBox();
			consumerSecretLabel = new Label();
			consumerKeyTextBox = new TextBox();
			consumerKeyLabel = new Label();
			tabControl = new TabControl();
			advancedTabPage = new TabPage();
			serverUrlComboBox = new ComboBox();
			serverUrlLabel = new Label();
			proxyTabPage.SuspendLayout();
			proxyGroupBox.SuspendLayout();
			((ISupportInitialize)proxyPortNumericUpDown).BeginInit();
			proxyCredentialsGroupBox.SuspendLayout();
			generalTabPage.SuspendLayout();
			serverGroupBox.SuspendLayout();
			((ISupportInitialize)timeoutNumericUpDown).BeginInit();
			credentialsGroupBox.SuspendLayout();
			sessionPanel.SuspendLayout();
			tokenPanel.SuspendLayout();
			tabControl.SuspendLayout();
			advancedTabPage.SuspendLayout();
			SuspendLayout();
			okButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			okButton.DialogResult = DialogResult.OK;
			okButton.Location = new Point(185, 321);
			okButton.Name = i.S.A.ha(-1439905103);
			okButton.Size = new Size(75, 23);
			okButton.TabIndex = 36;
			okButton.Text = i.S.A.ha(-1439903938);
			okButton.UseVisualStyleBackColor = true;
			okButton.Click += btnOK_Click;
			cancelButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Right;
			cancelButton.DialogResult = DialogResult.Cancel;
			cancelButton.Location = new Point(266, 321);
			cancelButton.Name = i.S.A.ha(-1439903993);
			cancelButton.Size = new Size(75, 23);
			cancelButton.TabIndex = 37;
			cancelButton.Text = i.S.A.ha(-1439903977);
			cancelButton.UseVisualStyleBackColor = true;
			cancelButton.Click += btnCancel_Click;
			helpButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			helpButton.Location = new Point(10, 321);
			helpButton.Name = i.S.A.ha(-1439906406);
			helpButton.Size = new Size(75, 23);
			helpButton.TabIndex = 35;
			helpButton.Text = i.S.A.ha(-1439904865);
			helpButton.UseVisualStyleBackColor = true;
			helpButton.Click += btnHelp_Click;
			proxyTabPage.Controls.Add(proxyGroupBox);
			proxyTabPage.Location = new Point(4, 22);
			proxyTabPage.Name = i.S.A.ha(-1439907096);
			proxyTabPage.Size = new Size(323, 300);
			proxyTabPage.TabIndex = 2;
			proxyTabPage.Text = i.S.A.ha(-1439907081);
			proxyTabPage.UseVisualStyleBackColor = true;
			proxyGroupBox.Controls.Add(proxyPortNumericUpDown);
			proxyGroupBox.Controls.Add(proxyPortLabel);
			proxyGroupBox.Controls.Add(proxyHostTextBox);
			proxyGroupBox.Controls.Add(proxyHostLabel);
			proxyGroupBox.Controls.Add(proxyCredentialsGroupBox);
			proxyGroupBox.Location = new Point(5, 15);
			proxyGroupBox.Name = i.S.A.ha(-1439906328);
			proxyGroupBox.Size = new Size(309, 168);
			proxyGroupBox.TabIndex = 26;
			proxyGroupBox.TabStop = false;
			proxyGroupBox.Text = i.S.A.ha(-1439914221);
			proxyPortNumericUpDown.Location = new Point(243, 36);
			proxyPortNumericUpDown.Maximum = new decimal(new int[4] { 65535, 0, 0, 0 });
			proxyPortNumericUpDown.Name = i.S.A.ha(-1439914134);
			proxyPortNumericUpDown.Size = new Size(48, 21);
			proxyPortNumericUpDown.TabIndex = 29;
			proxyPortLabel.AutoSize = true;
			proxyPortLabel.Location = new Point(240, 20);
			proxyPortLabel.Name = i.S.A.ha(-1439905463);
			proxyPortLabel.Size = new Size(31, 13);
			proxyPortLabel.TabIndex = 28;
			proxyPortLabel.Text = i.S.A.ha(-1439906514);
			proxyHostTextBox.Location = new Point(18, 36);
			proxyHostTextBox.Name = i.S.A.ha(-1439906502);
			proxyHostTextBox.Size = new Size(219, 21);
			proxyHostTextBox.TabIndex = 27;
			proxyHostLabel.AutoSize = true;
			proxyHostLabel.Location = new Point(15, 20);
			proxyHostLabel.Name = i.S.A.ha(-1439896909);
			proxyHostLabel.Size = new Size(33, 13);
			proxyHostLabel.TabIndex = 26;
			proxyHostLabel.Text = i.S.A.ha(-1439906814);
			proxyCredentialsGroupBox.Controls.Add(proxyPasswordTextBox);
			proxyCredentialsGroupBox.Controls.Add(proxyPasswordLabel);
			proxyCredentialsGroupBox.Controls.Add(proxyUserTextBox);
			proxyCredentialsGroupBox.Controls.Add(proxyUserLabel);
			proxyCredentialsGroupBox.Location = new Point(18, 63);
			proxyCredentialsGroupBox.Name = i.S.A.ha(-1439898312);
			proxyCredentialsGroupBox.Size = new Size(273, 90);
			proxyCredentialsGroupBox.TabIndex = 30;
			proxyCredentialsGroupBox.TabStop = false;
			proxyCredentialsGroupBox.Text = i.S.A.ha(-1439906786);
			proxyPasswordTextBox.Location = new Point(83, 52);
			proxyPasswordTextBox.Name = i.S.A.ha(-1439905991);
			proxyPasswordTextBox.Size = new Size(170, 21);
			proxyPasswordTextBox.TabIndex = 34;
			proxyPasswordTextBox.UseSystemPasswordChar = true;
			proxyPasswordLabel.AutoSize = true;
			proxyPasswordLabel.Location = new Point(10, 55);
			proxyPasswordLabel.Name = i.S.A.ha(-1439896289);
			proxyPasswordLabel.Size = new Size(57, 13);
			proxyPasswordLabel.TabIndex = 33;
			proxyPasswordLabel.Text = i.S.A.ha(-1439906440);
			proxyUserTextBox.Location = new Point(83, 22);
			proxyUserTextBox.Name = i.S.A.ha(-1439906488);
			proxyUserTextBox.Size = new Size(170, 21);
			proxyUserTextBox.TabIndex = 32;
			proxyUserLabel.AutoSize = true;
			proxyUserLabel.Location = new Point(10, 25);
			proxyUserLabel.Name = i.S.A.ha(-1439906615);
			proxyUserLabel.Size = new Size(62, 13);
			proxyUserLabel.TabIndex = 31;
			proxyUserLabel.Text = i.S.A.ha(-1439907159);
			generalTabPage.Controls.Add(serverGroupBox);
			generalTabPage.Location = new Point(4, 22);
			generalTabPage.Name = i.S.A.ha(-1439907189);
			generalTabPage.Padding = new Padding(3);
			generalTabPage.Size = new Size(323, 275);
			generalTabPage.TabIndex = 0;
			generalTabPage.Text = i.S.A.ha(-1439907173);
			generalTabPage.UseVisualStyleBackColor = true;
			serverGroupBox.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			serverGroupBox.Controls.Add(accountIdTextBox);
			serverGroupBox.Controls.Add(timeoutNumericUpDown);
			serverGroupBox.Controls.Add(authenticationComboBox);
			serverGroupBox.Controls.Add(accountIdLabel);
			serverGroupBox.Controls.Add(timeoutLabel);
			serverGroupBox.Controls.Add(roleIdTextBox);
			serverGroupBox.Controls.Add(testConnectionButton);
			serverGroupBox.Controls.Add(roleIdLabel);
			serverGroupBox.Controls.Add(credentialsGroupBox);
			serverGroupBox.Location = new Point(5, 15);
			serverGroupBox.Name = i.S.A.ha(-1439906146);
			serverGroupBox.Size = new Size(309, 254);
			serverGroupBox.TabIndex = 3;
			serverGroupBox.TabStop = false;
			serverGroupBox.Text = i.S.A.ha(-1439906036);
			applicationIdTextBox.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			applicationIdTextBox.Location = new Point(84, 60);
			applicationIdTextBox.Name = i.S.A.ha(-1439943908);
			applicationIdTextBox.Size = new Size(170, 21);
			applicationIdTextBox.TabIndex = 13;
			accountIdTextBox.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			accountIdTextBox.Location = new Point(83, 188);
			accountIdTextBox.Name = i.S.A.ha(-1439943828);
			accountIdTextBox.Size = new Size(104, 21);
			accountIdTextBox.TabIndex = 24;
			timeoutNumericUpDown.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			timeoutNumericUpDown.Location = new Point(105, 218);
			timeoutNumericUpDown.Maximum = new decimal(new int[4] { 3600, 0, 0, 0 });
			timeoutNumericUpDown.Name = i.S.A.ha(-1439914810);
			timeoutNumericUpDown.Size = new Size(60, 21);
			timeoutNumericUpDown.TabIndex = 30;
			authenticationComboBox.DropDownStyle = ComboBoxStyle.DropDownList;
			authenticationComboBox.FormattingEnabled = true;
			authenticationComboBox.Location = new Point(120, 22);
			authenticationComboBox.Name = i.S.A.ha(-1439943872);
			authenticationComboBox.Size = new Size(100, 21);
			authenticationComboBox.TabIndex = 6;
			authenticationComboBox.SelectedIndexChanged += authenticationComboBox_SelectedIndexChanged;
			authenticationComboBox.Visible = false;
			accountIdLabel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			accountIdLabel.AutoSize = true;
			accountIdLabel.Location = new Point(15, 191);
			accountIdLabel.Name = i.S.A.ha(-1439898165);
			accountIdLabel.Size = new Size(64, 13);
			accountIdLabel.TabIndex = 23;
			accountIdLabel.Text = i.S.A.ha(-1439943856);
			applicationIdLabel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			applicationIdLabel.AutoSize = true;
			applicationIdLabel.Location = new Point(-3, 63);
			applicationIdLabel.Name = i.S.A.ha(-1439927465);
			applicationIdLabel.Size = new Size(77, 13);
			applicationIdLabel.TabIndex = 12;
			applicationIdLabel.Text = i.S.A.ha(-1439944542);
			timeoutLabel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			timeoutLabel.AutoSize = true;
			timeoutLabel.Location = new Point(15, 220);
			timeoutLabel.Name = i.S.A.ha(-1439898184);
			timeoutLabel.Size = new Size(85, 13);
			timeoutLabel.TabIndex = 29;
			timeoutLabel.Text = i.S.A.ha(-1439906602);
			roleIdTextBox.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			roleIdTextBox.Location = new Point(245, 188);
			roleIdTextBox.Name = i.S.A.ha(-1439927482);
			roleIdTextBox.Size = new Size(45, 21);
			roleIdTextBox.TabIndex = 26;
			testConnectionButton.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			testConnectionButton.Location = new Point(189, 218);
			testConnectionButton.Name = i.S.A.ha(-1439906685);
			testConnectionButton.Size = new Size(102, 23);
			testConnectionButton.TabIndex = 31;
			testConnectionButton.Text = i.S.A.ha(-1439906661);
			testConnectionButton.UseVisualStyleBackColor = true;
			testConnectionButton.Click += testConnectionButton_Click;
			roleIdLabel.Anchor = AnchorStyles.Bottom | AnchorStyles.Left;
			roleIdLabel.AutoSize = true;
			roleIdLabel.Location = new Point(193, 191);
			roleIdLabel.Name = i.S.A.ha(-1439898136);
			roleIdLabel.Size = new Size(46, 13);
			roleIdLabel.TabIndex = 25;
			roleIdLabel.Text = i.S.A.ha(-1439944520);
			credentialsGroupBox.Controls.Add(sessionPanel);
			credentialsGroupBox.Controls.Add(tokenPanel);
			credentialsGroupBox.Location = new Point(18, 25);
			credentialsGroupBox.Name = i.S.A.ha(-1439906802);
			credentialsGroupBox.Size = new Size(273, 155);
			credentialsGroupBox.TabIndex = 4;
			credentialsGroupBox.TabStop = false;
			credentialsGroupBox.Text = i.S.A.ha(-1439944569);
			sessionPanel.Controls.Add(applicationIdTextBox);
			sessionPanel.Controls.Add(serverUserLabel);
			sessionPanel.Controls.Add(serverUserTextBox);
			sessionPanel.Controls.Add(serverPasswordLabel);
			sessionPanel.Controls.Add(serverPasswordTextBox);
			sessionPanel.Controls.Add(applicationIdLabel);
			sessionPanel.Location = new Point(13, 30);
			sessionPanel.Name = i.S.A.ha(-1439944546);
			sessionPanel.Size = new Size(254, 85);
			sessionPanel.TabIndex = 7;
			serverUserLabel.AutoSize = true;
			serverUserLabel.Location = new Point(-3, 3);
			serverUserLabel.Name = i.S.A.ha(-1439906373);
			serverUserLabel.Size = new Size(62, 13);
			serverUserLabel.TabIndex = 8;
			serverUserLabel.Text = i.S.A.ha(-1439907159);
			serverUserTextBox.Location = new Point(84, 0);
			serverUserTextBox.Name = i.S.A.ha(-1439906394);
			serverUserTextBox.Size = new Size(170, 21);
			serverUserTextBox.TabIndex = 9;
			serverPasswordLabel.AutoSize = true;
			serverPasswordLabel.Location = new Point(-3, 33);
			serverPasswordLabel.Name = i.S.A.ha(-1439906746);
			serverPasswordLabel.Size = new Size(57, 13);
			serverPasswordLabel.TabIndex = 10;
			serverPasswordLabel.Text = i.S.A.ha(-1439906440);
			serverPasswordTextBox.Location = new Point(84, 30);
			serverPasswordTextBox.Name = i.S.A.ha(-1439906702);
			serverPasswordTextBox.Size = new Size(170, 21);
			serverPasswordTextBox.TabIndex = 11;
			serverPasswordTextBox.UseSystemPasswordChar = true;
			tokenPanel.Controls.Add(tokenSecretTextBox);
			tokenPanel.Controls.Add(tokenSecretLabel);
			tokenPanel.Controls.Add(tokenIdTextBox);
			tokenPanel.Controls.Add(tokenIdLabel);
			tokenPanel.Controls.Add(consumerSecretTextBox);
			tokenPanel.Controls.Add(consumerSecretLabel);
			tokenPanel.Controls.Add(consumerKeyTextBox);
			tokenPanel.Controls.Add(consumerKeyLabel);
			tokenPanel.Location = new Point(13, 30);
			tokenPanel.Name = i.S.A.ha(-1439944463);
			tokenPanel.Size = new Size(254, 115);
			tokenPanel.TabIndex = 14;
			tokenPanel.Visible = false;
			tokenSecretTextBox.Location = new Point(100, 90);
			tokenSecretTextBox.Name = i.S.A.ha(-1439944510);
			tokenSecretTextBox.Size = new Size(154, 21);
			tokenSecretTextBox.TabIndex = 22;
			tokenSecretTextBox.UseSystemPasswordChar = true;
			tokenSecretLabel.AutoSize = true;
			tokenSecretLabel.Location = new Point(-3, 93);
			tokenSecretLabel.Name = i.S.A.ha(-1439944488);
			tokenSecretLabel.Size = new Size(74, 13);
			tokenSecretLabel.TabIndex = 21;
			tokenSecretLabel.Text = i.S.A.ha(-1439944666);
			tokenIdTextBox.Location = new Point(100, 60);
			tokenIdTextBox.Name = i.S.A.ha(-1439944646);
			tokenIdTextBox.Size = new Size(154, 21);
			tokenIdTextBox.TabIndex = 20;
			tokenIdLabel.AutoSize = true;
			tokenIdLabel.Location = new Point(-3, 63);
			tokenIdLabel.Name = i.S.A.ha(-1439906468);
			tokenIdLabel.Size = new Size(54, 13);
			tokenIdLabel.TabIndex = 19;
			tokenIdLabel.Text = i.S.A.ha(-1439944692);
			consumerSecretTextBox.Location = new Point(100, 30);
			consumerSecretTextBox.Name = i.S.A.ha(-1439944676);
			consumerSecretTextBox.Size = new Size(154, 21);
			consumerSecretTextBox.TabIndex = 18;
			consumerSecretTextBox.UseSystemPasswordChar = true;
			consumerSecretLabel.AutoSize = true;
			consumerSecretLabel.Location = new Point(-3, 33);
			consumerSecretLabel.Name = i.S.A.ha(-1439906453);
			consumerSecretLabel.Size = new Size(93, 13);
			consumerSecretLabel.TabIndex = 17;
			consumerSecretLabel.Text = i.S.A.ha(-1439944587);
			consumerKeyTextBox.Location = new Point(100, 1);
			consumerKeyTextBox.Name = i.S.A.ha(-1439944628);
			consumerKeyTextBox.Size = new Size(154, 21);
			consumerKeyTextBox.TabIndex = 16;
			consumerKeyLabel.AutoSize = true;
			consumerKeyLabel.Location = new Point(-3, 3);
			consumerKeyLabel.Name = i.S.A.ha(-1439906546);
			consumerKeyLabel.Size = new Size(80, 13);
			consumerKeyLabel.TabIndex = 15;
			consumerKeyLabel.Text = i.S.A.ha(-1439944286);
			tabControl.Anchor = AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left | AnchorStyles.Right;
			tabControl.Controls.Add(generalTabPage);
			tabControl.Controls.Add(advancedTabPage);
			tabControl.Controls.Add(proxyTabPage);
			tabControl.Location = new Point(10, 9);
			tabControl.Name = i.S.A.ha(-1439907142);
			tabControl.SelectedIndex = 0;
			tabControl.Size = new Size(331, 301);
			tabControl.TabIndex = 0;
			advancedTabPage.Controls.Add(serverUrlComboBox);
			advancedTabPage.Controls.Add(serverUrlLabel);
			advancedTabPage.Location = new Point(4, 22);
			advancedTabPage.Name = i.S.A.ha(-1439898518);
			advancedTabPage.Size = new Size(323, 300);
			advancedTabPage.TabIndex = 3;
			advancedTabPage.Text = i.S.A.ha(-1439898505);
			advancedTabPage.UseVisualStyleBackColor = true;
			serverUrlComboBox.DropDownWidth = 400;
			serverUrlComboBox.FormattingEnabled = true;
			serverUrlComboBox.Items.AddRange(new object[1] { i.S.A.ha(-1439944266) });
			serverUrlComboBox.Location = new Point(126, 14);
			serverUrlComboBox.Name = i.S.A.ha(-1439944254);
			serverUrlComboBox.Size = new Size(191, 21);
			serverUrlComboBox.TabIndex = 1;
			serverUrlLabel.AutoSize = true;
			serverUrlLabel.Location = new Point(6, 17);
			serverUrlLabel.Name = i.S.A.ha(-1439914858);
			serverUrlLabel.Size = new Size(114, 13);
			serverUrlLabel.TabIndex = 0;
			serverUrlLabel.Text = i.S.A.ha(-1439944233);
			AutoScaleDimensions = new SizeF(6f, 13f);
			AutoScaleMode = AutoScaleMode.Font;
			AcceptButton = okButton;
			CancelButton = cancelButton;
			ClientSize = new Size(350, 351);
			Controls.Add(tabControl);
			Controls.Add(helpButton);
			Controls.Add(cancelButton);
			Controls.Add(okButton);
			Font = new Font(i.S.A.ha(-1439904081), 8.25f, FontStyle.Regular, GraphicsUnit.Point, (byte)0);
			FormBorderStyle = FormBorderStyle.FixedSingle;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = i.S.A.ha(-1439944396);
			Text = DisplayName;
			Load += Form_Load;
			proxyTabPage.ResumeLayout(false);
			proxyGroupBox.ResumeLayout(false);
			proxyGroupBox.PerformLayout();
			((ISupportInitialize)proxyPortNumericUpDown).EndInit();
			proxyCredentialsGroupBox.ResumeLayout(false);
			proxyCredentialsGroupBox.PerformLayout();
			generalTabPage.ResumeLayout(false);
			serverGroupBox.ResumeLayout(false);
			serverGroupBox.PerformLayout();
			((ISupportInitialize)timeoutNumericUpDown).EndInit();
			credentialsGroupBox.ResumeLayout(false);
			sessionPanel.ResumeLayout(false);
			sessionPanel.PerformLayout();
			tokenPanel.ResumeLayout(false);
			tokenPanel.PerformLayout();
			tabControl.ResumeLayout(false);
			advancedTabPage.ResumeLayout(false);
			advancedTabPage.PerformLayout();
			ResumeLayout(false);
		}

		private void Form_Load(object sender, EventArgs e)
		{
			// Controls are filled on Load, after the constructor's default selection, so a stored
			// token connection replaces that default.
			LoadProps();
		}

		/// <summary>
		/// Checks the chosen mode's fields in order and stops at the first empty one. It then
		/// requires the account id only if no earlier error was found. For example, in session mode
		/// with a user but no password, the password box gets focus, its message is shown and false
		/// is returned. If the selector text matches neither item, only the account id is checked.
		/// </summary>
		protected override bool IsValid()
		{
			string text = string.Empty;
			Control control = null;
			string authentication = authenticationComboBox.Text;
			if (authentication == i.S.A.ha(-1439943922))
			{
				if (string.IsNullOrEmpty(serverUserTextBox.Text))
				{
					control = serverUserTextBox;
					text = Res.Connections.InvalidServerUser;
				}
				else if (string.IsNullOrEmpty(serverPasswordTextBox.Text))
				{
					control = serverPasswordTextBox;
					text = Res.Connections.InvalidServerPwd;
				}
				else if (string.IsNullOrEmpty(applicationIdTextBox.Text))
				{
					control = applicationIdTextBox;
					text = Res.Connections.InvalidApplication;
				}
			}
			else if (authentication == i.S.A.ha(-1439901447))
			{
				if (string.IsNullOrEmpty(consumerKeyTextBox.Text))
				{
					control = consumerKeyTextBox;
					text = Res.Connections.InvalidConsumerKey;
				}
				else if (string.IsNullOrEmpty(consumerSecretTextBox.Text))
				{
					control = consumerSecretTextBox;
					text = Res.Connections.InvalidConsumerSecret;
				}
				else if (string.IsNullOrEmpty(tokenIdTextBox.Text))
				{
					control = tokenIdTextBox;
					text = Res.Connections.InvalidTokenId;
				}
				else if (string.IsNullOrEmpty(tokenSecretTextBox.Text))
				{
					control = tokenSecretTextBox;
					text = Res.Connections.InvalidTokenSecret;
				}
			}
			// An empty text here means every mode-specific field passed, so this last check cannot
			// hide an earlier message.
			if (string.IsNullOrEmpty(text) && string.IsNullOrEmpty(accountIdTextBox.Text))
			{
				control = accountIdTextBox;
				text = Res.Connections.InvalidAccountId;
			}
			// control is set together with text in every branch, so it is non-null here.
			if (!string.IsNullOrEmpty(text))
			{
				UtilsUI.ShowException(text);
				control.Focus();
			}
			return string.IsNullOrEmpty(text);
		}

		private async void testConnectionButton_Click(object sender, EventArgs e)
		{
			// The test runs on a clone so that trace settings and the connect attempt leave the
			// edited connection untouched; the clone receives the values currently entered in the
			// form.
			try
			{
				WelreRio.NetSuite.Connection storedConnection = m_connection;
				WelreRio.NetSuite.Connection independentConnection = m_connection.Clone();
				// StoreProps writes only through m_connection, so pointing that field at the clone
				// for the call redirects the form values into the clone.
				m_connection = independentConnection;
				try
				{
					StoreProps();
				}
				finally
				{
					// This is restored in finally so that the dialog keeps the original connection
					// even if StoreProps throws.
					m_connection = storedConnection;
				}
				independentConnection.EnableTrace = WelreRio.SSISPlus.Debugger.Trace;
				// Connect runs on a pool thread to keep the dialog responsive; the await rethrows
				// any connect failure, which is reported below.
				await Task.Factory.StartNew(delegate
				{
					((BaseConnection)independentConnection).Connect();
				}, default(CancellationToken), TaskCreationOptions.None, TaskScheduler.Default);
				UtilsUI.ShowMessageBoxConnectionTestSucceeded();
			}
			catch (Exception ex)
			{
				UtilsUI.ShowException(ex.Message);
			}
		}

		/// <summary>
		/// Leaves the controls unchanged when no connection is held. Any mode other than Token is
		/// shown as session. Setting the selector text on the drop-down list selects the matching
		/// item, which switches the visible panel.
		/// </summary>
		private void LoadProps()
		{
			if (m_connection == null)
			{
				return;
			}
			NetSuiteConnectionManager.AuthenticationTypes authenticationType = m_connection.AuthenticationType;
			if (authenticationType == NetSuiteConnectionManager.AuthenticationTypes.Token)
			{
				consumerKeyTextBox.Text = m_connection.ConsumerKey;
				consumerSecretTextBox.Text = m_connection.ConsumerSecret;
				tokenIdTextBox.Text = m_connection.TokenId;
				tokenSecretTextBox.Text = m_connection.TokenSecret;
				authenticationComboBox.Text = i.S.A.ha(-1439901447);
			}
			else
			{
				serverUserTextBox.Text = m_connection.ServerUser;
				serverPasswordTextBox.Text = m_connection.ServerPassword;
				applicationIdTextBox.Text = m_connection.ApplicationId;
				authenticationComboBox.Text = i.S.A.ha(-1439943922);
			}
			accountIdTextBox.Text = m_connection.AccountId;
			roleIdTextBox.Text = m_connection.RoleId;
			// NumericUpDown throws ArgumentOutOfRangeException if the stored timeout lies outside
			// 0 to 3600. The proxy port below is bounded the same way, by 0 to 65535.
			timeoutNumericUpDown.Value = (decimal)m_connection.ServerTimeout;
			serverUrlComboBox.Text = m_connection.ServerUrl;
			proxyHostTextBox.Text = m_connection.ProxyHost;
			proxyPortNumericUpDown.Value = (decimal)m_connection.ProxyPort;
			proxyUserTextBox.Text = m_connection.ProxyUser;
			proxyPasswordTextBox.Text = m_connection.ProxyPassword;
		}

		/// <summary>
		/// Writes only the credentials of the selected mode, so the other mode's credential
		/// properties keep whatever values the connection already held. Returns without change when
		/// no connection is held.
		/// </summary>
		protected override void StoreProps()
		{
			if (m_connection == null)
			{
				return;
			}
			string text = authenticationComboBox.Text;
			if (text == i.S.A.ha(-1439943922))
			{
				m_connection.AuthenticationType = NetSuiteConnectionManager.AuthenticationTypes.Session;
				m_connection.ServerUser = serverUserTextBox.Text;
				m_connection.ServerPassword = serverPasswordTextBox.Text;
				m_connection.ApplicationId = applicationIdTextBox.Text;
			}
			else if (text == i.S.A.ha(-1439901447))
			{
				m_connection.AuthenticationType = NetSuiteConnectionManager.AuthenticationTypes.Token;
				m_connection.ConsumerKey = consumerKeyTextBox.Text;
				m_connection.ConsumerSecret = consumerSecretTextBox.Text;
				m_connection.TokenId = tokenIdTextBox.Text;
				m_connection.TokenSecret = tokenSecretTextBox.Text;
			}
			m_connection.AccountId = accountIdTextBox.Text;
			m_connection.RoleId = roleIdTextBox.Text;
			// The casts to int drop any fractional part of the decimal values.
			m_connection.ServerTimeout = (int)timeoutNumericUpDown.Value;
			m_connection.ServerUrl = serverUrlComboBox.Text;
			m_connection.ProxyHost = proxyHostTextBox.Text;
			m_connection.ProxyPort = (int)proxyPortNumericUpDown.Value;
			m_connection.ProxyUser = proxyUserTextBox.Text;
			m_connection.ProxyPassword = proxyPasswordTextBox.Text;
			_ = m_connection.ConnectionString;
		}

		/// <summary>
		/// Shows the panel for the chosen mode and hides the other. Text that matches neither item
		/// leaves both panels as they were.
		/// </summary>
		private void authenticationComboBox_SelectedIndexChanged(object sender, EventArgs e)
		{
			string text = authenticationComboBox.Text;
			if (text == i.S.A.ha(-1439943922))
			{
				tokenPanel.Visible = false;
				sessionPanel.Visible = true;
			}
			else if (text == i.S.A.ha(-1439901447))
			{
				sessionPanel.Visible = false;
				tokenPanel.Visible = true;
			}
		}
	}
}
