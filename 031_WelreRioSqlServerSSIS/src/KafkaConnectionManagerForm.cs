/*
 * Edits a Kafka connection for an SSIS connection manager in a tabbed Windows Forms dialog. On
 * Load, the protocol and SASL mechanism combos are bound to enums, the fields are filled from
 * m_connection, and the credential and SSL controls are shown or enabled to suit the chosen
 * protocol and mechanism; changing either combo repeats that check. StoreProps copies every field
 * back into a Connection, either into m_connection on save or into a separate instance for the
 * Test button. The logging checkboxes round-trip through a comma-separated scope string.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Microsoft.SqlServer.Dts.Design;
using WelreRio.Kafka;

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// The base form supplies m_connection and calls the IsValid and StoreProps overrides below.
	/// </summary>
	[HelpContext("http://www.welrerio.com/ssis/kafka-connection")]
	internal sealed class KafkaConnectionManagerForm : BaseConnectionForm<Connection>
	{
		/// <summary>
		/// Holds designer components for disposal in Dispose.
		/// </summary>
		private System.ComponentModel.IContainer components = null;
		private System.Windows.Forms.Button btnOK;
		private System.Windows.Forms.Button btnCancel;
		private System.Windows.Forms.Button btnHelp;
		private CheckBox chkCheckCertRevocation;
		private GroupBox groupBox2;
		private TextBox txtSslKeyStoreLocation;
		private TextBox txtSslKeyPassword;
		private Label lblKeyPassword;
		private Label lblKeyStoreLocation;
		/// <summary>
		/// Used only for the key store location; openFileDialog1 is shared by the key and
		/// certificate browse buttons.
		/// </summary>
		private OpenFileDialog ofdStore;
		private Button btnTest;
		private TabPage tabCustomProperties;
		private Label lblKafkaCustomProperties;
		private GroupBox groupBox4;
		private TextBox txtCustomProperties;
		private TabPage tabConnectionTimeout;
		private Label lblTimeout2;
		private NumericUpDown numTimeout;
		private Label lblTimeout1;
		private TextBox txtServer;
		private Label lblServerHost;
		private GroupBox groupBox3;
		private ComboBox cbMechanism;
		private Label lblProtocol;
		private TextBox txtPassword;
		private Label lblPassword;
		private TextBox txtUsername;
		private Label lblUsername;
		private TabControl tabControl;
		private GroupBox groupBox5;
		private Label label2;
		private LinkLabel linkLinkLabel;
		private ComboBox cbProtocol;
		private Label lblMechanism;
		private TextBox txtOptionsInfo;
		private TextBox txtSslKeyStorePassword;
		private Label lblKeyStorePassword;
		private TabPage tabSSLAuthentification;
		private GroupBox groupBox6;
		private Button btBrowseLocationKey;
		private TextBox txtSslKeyLocation;
		private Label lblKeyLocation;
		private Panel panel1;
		private OpenFileDialog openFileDialog1;
		private Button btBrowseLocationCert;
		private TextBox txtSslCertificateLocation;
		private Label lblCertLocation;
		private TabPage tabLoggingCriteria;
		private Button btnBrowseLogFile;
		private TextBox txtLogFile;
		private Label lblLogFile;
		private RadioButton rbtnShowCustomChecks;
		private RadioButton rbtnShowAllChecks;
		private CheckBox chkGetDock;
		private CheckBox chkUnsubscribe;
		private CheckBox chkConfig;
		private CheckBox chkSend;
		private CheckBox chkRecv;
		private CheckBox chkDelivery;
		private CheckBox chkProtocol;
		private CheckBox chkMsg;
		private CheckBox chkSubscribe;
		private CheckBox chkGenericConsumer;
		private CheckBox chkConsumerAssignments;
		private CheckBox chkConsumerBackOffOnMsg;
		private CheckBox chkConsumerBackOffOnCommit;
		private CheckBox chkConsumerBackOff;
		private CheckBox chkAssignor;
		private CheckBox chkConsMsg;
		private CheckBox chkBroker;
		private CheckBox chkTopic;
		private CheckBox chkMetadata;
		private Panel panel4;
		private Label lblFilterCriteria;
		private Button btnBrowseKeyStore;

		public KafkaConnectionManagerForm(Microsoft.SqlServer.Dts.Runtime.ConnectionManager connectionManager, System.IServiceProvider serviceProvider)
			: base(Res.Connections.KafkaIcon, Res.Connections.KafkaBanner, OnLoadHandling.None, connectionManager, serviceProvider)
		{
			InitializeComponent();
			// Scaling runs after InitializeComponent so that every control already exists.
			ScaleByDpi();
		}

		/// <summary>
		/// The combos must be filled before InitialProps, or the enum values assigned to
		/// SelectedValue would have no matching item; the two Update calls then apply the
		/// visibility and clearing rules to the loaded values.
		/// </summary>
		private void InitializeForm(object sender, EventArgs e)
		{
			FillProtocols();
			FillSASLMechanisms();

			InitialProps();
			UpdateCredentials();
			UpdateSSLComponents();
		}

		private void UpdateUIProtocol()
		{
			// Only the key store group, the key group and the revocation checkbox are toggled; the
			// certificate location box stays enabled.
			var enabled = Kafka.Connection.IsSslApplicable(SelectedProtocol);

			chkCheckCertRevocation.Enabled = enabled;
			groupBox2.Enabled = enabled;
			groupBox6.Enabled = enabled;
		}

		private void UpdateUICredentials()
		{
			bool bEnabled = Connection.AreCredentialsApplicable(SelectedProtocol, SelectedMechanism);

			// Credentials are hidden rather than disabled.
			lblUsername.Visible = txtUsername.Visible = bEnabled;
			lblPassword.Visible = txtPassword.Visible = bEnabled;
		}

		private void UpdateCredentials()
		{
			// SelectedProtocol and SelectedMechanism unbox SelectedValue, so this guard prevents a
			// cast of null while a combo is still empty.
			if (cbMechanism.SelectedValue == null || cbProtocol.SelectedValue == null)
				return;

			UpdateUICredentials();

			if (!Connection.AreCredentialsApplicable(SelectedProtocol, SelectedMechanism))
			{
				txtUsername.Text = string.Empty;
				txtPassword.Text = string.Empty;
			}
		}

		private void UpdateSSLComponents()
		{
			if (cbProtocol.SelectedValue == null)
				return;

			UpdateUIProtocol();

			// Only the key store location and the key password are cleared here.
			if (!Connection.IsSslApplicable(SelectedProtocol))
			{
				txtSslKeyStoreLocation.Text = string.Empty;
				txtSslKeyPassword.Text = string.Empty;
			}
		}

		private void FillProtocols()
		{
			cbProtocol.BindEnumToCombobox<KafkaConnectionManager.SecurityProtocolType>();
		}
		private void FillSASLMechanisms()
		{
			cbMechanism.BindEnumToCombobox<KafkaConnectionManager.SaslMechanismType>();
		}

		protected override bool IsValid()
		{
			// The server host is the only field checked; on failure, its tab is selected, the box
			// is focused and the message is shown.
			bool bVal = true;
			string sErMsg = String.Empty;
			Control cWithError = null;
			TabPage tabWithError = null;

			if (String.IsNullOrEmpty(txtServer.Text))
			{
				tabWithError = tabConnectionTimeout;
				cWithError = txtServer;
				sErMsg = Res.Connections.InvalidServerHost;
				bVal = false;
			}

			if (!bVal)
			{
				tabControl.SelectedTab = tabWithError;
				cWithError.Focus();
				UtilsUI.ShowException(sErMsg);
			}

			return bVal;
		}

		private async void btnTest_Click(object sender, EventArgs e)
		{
			if (!IsValid())
				return;

			// The test runs against a fresh Connection built from the current fields, so
			// m_connection is left unchanged even if the test fails.
			Connection conn = new Connection();
			try
			{
				StoreProps(conn);
				await UtilsUI.TestConnection(btnTest, conn.VerifyConnectivity, conn.Close);
			}
			catch (Exception ex)
			{
				UtilsUI.ShowException(ex);
			}
		}

		private void InitialProps()
		{
			// A null m_connection leaves the designer defaults in place.
			if (m_connection == null)
				return;

			txtServer.Text = m_connection.Broker;
			// Setting SelectedValue raises SelectedIndexChanged, so the Update methods run here
			// before the username and password below are assigned.
			cbMechanism.SelectedValue = m_connection.SelectedSaslMechanism;
			cbProtocol.SelectedValue = m_connection.SelectedSecurityProtocol;

			txtUsername.Text = m_connection.Username;
			txtPassword.Text = m_connection.Password;

			// NumericUpDown throws if the stored value falls outside its 1 to 3600 range.
			numTimeout.Value = m_connection.ServerTimeoutInSeconds;

			chkCheckCertRevocation.Checked = m_connection.CheckClientCertificateRevocation;
			txtSslKeyLocation.Text = m_connection.SslKeyLocation;
			txtSslKeyPassword.Text = m_connection.SslKeyPassword;

			txtSslCertificateLocation.Text = m_connection.SslCertificateLocation;

			txtSslKeyStoreLocation.Text = m_connection.SslKeyStoreLocation;
			txtSslKeyStorePassword.Text = m_connection.SslKeyStorePassword;

			txtCustomProperties.Text = m_connection.AdditionalOptions;

			txtLogFile.Text = m_connection.LogFile;
			FilterLoggingCriteria(m_connection.LoggingScope);
		}

		/// <summary>
		/// Writes every field whether it applies or not; the fields that don't apply were already
		/// emptied by UpdateCredentials or UpdateSSLComponents.
		/// </summary>
		private void StoreProps(Connection conn)
		{
			conn.Broker = txtServer.Text;
			conn.SelectedSecurityProtocol = SelectedProtocol;
			conn.SelectedSaslMechanism = SelectedMechanism;

			conn.Username = txtUsername.Text;
			conn.Password = txtPassword.Text;

			conn.ServerTimeoutInSeconds = Convert.ToInt32(numTimeout.Value);

			conn.CheckClientCertificateRevocation = chkCheckCertRevocation.Checked;
			conn.SslKeyLocation = txtSslKeyLocation.Text;
			conn.SslKeyPassword = txtSslKeyPassword.Text;

			conn.SslCertificateLocation = txtSslCertificateLocation.Text;

			conn.SslKeyStoreLocation = txtSslKeyStoreLocation.Text;
			conn.SslKeyStorePassword = txtSslKeyStorePassword.Text;

			conn.AdditionalOptions = txtCustomProperties.Text;

			conn.LogFile = txtLogFile.Text;
			conn.LoggingScope = GetCommaSeparatedChecks();

			var connectionString = conn.ConnectionString;
			return;
		}
		protected override void StoreProps()
		{
			if (m_connection != null)
				StoreProps(m_connection);
		}

		/// <summary>
		/// Throws if cbProtocol has no selection; callers check SelectedValue first.
		/// </summary>
		private KafkaConnectionManager.SecurityProtocolType SelectedProtocol
		{
			get { return (KafkaConnectionManager.SecurityProtocolType)cbProtocol.SelectedValue; }
		}

		private KafkaConnectionManager.SaslMechanismType SelectedMechanism
		{
			get { return (KafkaConnectionManager.SaslMechanismType)cbMechanism.SelectedValue; }
		}

		private void cbProtocol_SelectedIndexChanged(object sender, EventArgs e)
		{
			UpdateSSLComponents();
			UpdateCredentials();
		}

		private void botBrowseLocation_Click(object sender, EventArgs e)
		{
			// Wired to the key location button; btBrowseLocation_Click serves the certificate
			// button.
			BrowseLocation1(txtSslKeyLocation);
		}

		private void btBrowseLocation_Click(object sender, EventArgs e)
		{
			BrowseLocation1(txtSslCertificateLocation);
		}

		/// <summary>
		/// Opens at the current text, and the box changes only when the user confirms, so Cancel
		/// keeps the old path.
		/// </summary>
		private void BrowseLocation1(TextBox txtTextBox)
		{
			openFileDialog1.FileName = txtTextBox.Text;

			if (openFileDialog1.ShowDialog() == DialogResult.OK)
				txtTextBox.Text = openFileDialog1.FileName;
		}

		private void btnBrowseLocation_Click(object sender, EventArgs e)
		{
			ofdStore.FileName = txtSslKeyStoreLocation.Text;

			if (ofdStore.ShowDialog() == DialogResult.OK)
				txtSslKeyStoreLocation.Text = ofdStore.FileName;
		}

		private void rbtnShowAllChecks_CheckedChanged(object sender, EventArgs e)
		{
			CrossVisibility(rbtnShowAllChecks.Checked);
		}

		private void CrossVisibility(bool showAll)
		{
			// Only direct children of the logging tab are scanned; the radio buttons sit inside
			// panel4 and are never touched.
			foreach (var c in tabLoggingCriteria.Controls)
			{
				var chk = c as CheckBox;
				if (chk != null)
					chk.Visible = !showAll;
			}
		}

		void FilterLoggingCriteria(string commaSeparatedChecks)
		{
			// An empty scope or the all-checks flag leaves the "all" radio selected and the boxes
			// hidden.
			if (String.IsNullOrEmpty(commaSeparatedChecks) || commaSeparatedChecks == CSVLogViewer.sAllChecksFlag)
			{
				CrossVisibility(true);
				return;
			}
			// Checking this radio raises rbtnShowAllChecks CheckedChanged, which makes the boxes
			// visible again.
			rbtnShowCustomChecks.Checked = true;

			var checks = commaSeparatedChecks.Split(',').ToList();

			foreach (var c in tabLoggingCriteria.Controls)
			{
				var chk = c as CheckBox;
				if (chk != null)
					chk.Checked = checks.Contains(chk.Text.ToLower());
			}
		}

		string GetCommaSeparatedChecks()
		{
			// Without a log file, no scope is stored, whatever boxes are ticked.
			if (String.IsNullOrEmpty(txtLogFile.Text))
				return String.Empty;

			if (rbtnShowAllChecks.Checked)
				return CSVLogViewer.sAllChecksFlag;

			var lst = new List<String>();
			foreach (var c in tabLoggingCriteria.Controls)
			{
				if (c is CheckBox chk && chk.Checked)
					lst.Add(chk.Text.ToLower());
			}

			// Items follow the order of the tab's Controls collection, so ticking Config and Send
			// yields their lowercased texts joined by a comma, which FilterLoggingCriteria reads
			// back.
			return String.Join(",", lst);
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
				components.Dispose();

			base.Dispose(disposing);
		}

		/// <summary>
		/// Sets the timeout range to 1 to 3600 seconds, selects the "all checks" radio by default,
		/// and hooks Load to InitializeForm so that loading happens after the base form is
		/// constructed.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(KafkaConnectionManagerForm));
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnHelp = new System.Windows.Forms.Button();
			this.chkCheckCertRevocation = new System.Windows.Forms.CheckBox();
			this.groupBox2 = new System.Windows.Forms.GroupBox();
			this.txtSslKeyStorePassword = new System.Windows.Forms.TextBox();
			this.lblKeyStorePassword = new System.Windows.Forms.Label();
			this.btnBrowseKeyStore = new System.Windows.Forms.Button();
			this.txtSslKeyStoreLocation = new System.Windows.Forms.TextBox();
			this.lblKeyStoreLocation = new System.Windows.Forms.Label();
			this.txtSslKeyPassword = new System.Windows.Forms.TextBox();
			this.lblKeyPassword = new System.Windows.Forms.Label();
			this.ofdStore = new System.Windows.Forms.OpenFileDialog();
			this.btnTest = new System.Windows.Forms.Button();
			this.tabCustomProperties = new System.Windows.Forms.TabPage();
			this.groupBox5 = new System.Windows.Forms.GroupBox();
			this.txtOptionsInfo = new System.Windows.Forms.TextBox();
			this.label2 = new System.Windows.Forms.Label();
			this.linkLinkLabel = new System.Windows.Forms.LinkLabel();
			this.lblKafkaCustomProperties = new System.Windows.Forms.Label();
			this.groupBox4 = new System.Windows.Forms.GroupBox();
			this.txtCustomProperties = new System.Windows.Forms.TextBox();
			this.tabConnectionTimeout = new System.Windows.Forms.TabPage();
			this.panel1 = new System.Windows.Forms.Panel();
			this.lblTimeout1 = new System.Windows.Forms.Label();
			this.numTimeout = new System.Windows.Forms.NumericUpDown();
			this.lblTimeout2 = new System.Windows.Forms.Label();
			this.txtServer = new System.Windows.Forms.TextBox();
			this.lblServerHost = new System.Windows.Forms.Label();
			this.groupBox3 = new System.Windows.Forms.GroupBox();
			this.cbProtocol = new System.Windows.Forms.ComboBox();
			this.lblMechanism = new System.Windows.Forms.Label();
			this.cbMechanism = new System.Windows.Forms.ComboBox();
			this.lblProtocol = new System.Windows.Forms.Label();
			this.txtPassword = new System.Windows.Forms.TextBox();
			this.lblPassword = new System.Windows.Forms.Label();
			this.txtUsername = new System.Windows.Forms.TextBox();
			this.lblUsername = new System.Windows.Forms.Label();
			this.tabControl = new System.Windows.Forms.TabControl();
			this.tabSSLAuthentification = new System.Windows.Forms.TabPage();
			this.btBrowseLocationCert = new System.Windows.Forms.Button();
			this.groupBox6 = new System.Windows.Forms.GroupBox();
			this.btBrowseLocationKey = new System.Windows.Forms.Button();
			this.txtSslKeyLocation = new System.Windows.Forms.TextBox();
			this.lblKeyLocation = new System.Windows.Forms.Label();
			this.txtSslCertificateLocation = new System.Windows.Forms.TextBox();
			this.lblCertLocation = new System.Windows.Forms.Label();
			this.tabLoggingCriteria = new System.Windows.Forms.TabPage();
			this.panel4 = new System.Windows.Forms.Panel();
			this.rbtnShowAllChecks = new System.Windows.Forms.RadioButton();
			this.rbtnShowCustomChecks = new System.Windows.Forms.RadioButton();
			this.chkGetDock = new System.Windows.Forms.CheckBox();
			this.chkAssignor = new System.Windows.Forms.CheckBox();
			this.chkUnsubscribe = new System.Windows.Forms.CheckBox();
			this.chkConfig = new System.Windows.Forms.CheckBox();
			this.chkSend = new System.Windows.Forms.CheckBox();
			this.chkRecv = new System.Windows.Forms.CheckBox();
			this.chkDelivery = new System.Windows.Forms.CheckBox();
			this.chkProtocol = new System.Windows.Forms.CheckBox();
			this.chkMsg = new System.Windows.Forms.CheckBox();
			this.chkSubscribe = new System.Windows.Forms.CheckBox();
			this.chkGenericConsumer = new System.Windows.Forms.CheckBox();
			this.chkConsumerAssignments = new System.Windows.Forms.CheckBox();
			this.chkConsumerBackOffOnMsg = new System.Windows.Forms.CheckBox();
			this.chkBroker = new System.Windows.Forms.CheckBox();
			this.chkTopic = new System.Windows.Forms.CheckBox();
			this.chkMetadata = new System.Windows.Forms.CheckBox();
			this.chkConsumerBackOffOnCommit = new System.Windows.Forms.CheckBox();
			this.chkConsumerBackOff = new System.Windows.Forms.CheckBox();
			this.chkConsMsg = new System.Windows.Forms.CheckBox();
			this.btnBrowseLogFile = new System.Windows.Forms.Button();
			this.txtLogFile = new System.Windows.Forms.TextBox();
			this.lblFilterCriteria = new System.Windows.Forms.Label();
			this.lblLogFile = new System.Windows.Forms.Label();
			this.openFileDialog1 = new System.Windows.Forms.OpenFileDialog();
			this.groupBox2.SuspendLayout();
			this.tabCustomProperties.SuspendLayout();
			this.groupBox5.SuspendLayout();
			this.groupBox4.SuspendLayout();
			this.tabConnectionTimeout.SuspendLayout();
			this.panel1.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numTimeout)).BeginInit();
			this.groupBox3.SuspendLayout();
			this.tabControl.SuspendLayout();
			this.tabSSLAuthentification.SuspendLayout();
			this.groupBox6.SuspendLayout();
			this.tabLoggingCriteria.SuspendLayout();
			this.panel4.SuspendLayout();
			this.SuspendLayout();
			// 
			// btnOK
			// 
			this.btnOK.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.Location = new System.Drawing.Point(311, 309);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(75, 23);
			this.btnOK.TabIndex = 102;
			this.btnOK.Text = "";
			this.btnOK.UseVisualStyleBackColor = true;
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(392, 309);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.TabIndex = 103;
			this.btnCancel.Text = "";
			this.btnCancel.UseVisualStyleBackColor = true;
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// btnHelp
			// 
			this.btnHelp.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			this.btnHelp.Location = new System.Drawing.Point(12, 309);
			this.btnHelp.Name = "btnHelp";
			this.btnHelp.Size = new System.Drawing.Size(75, 23);
			this.btnHelp.TabIndex = 100;
			this.btnHelp.Text = "";
			this.btnHelp.UseVisualStyleBackColor = true;
			this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
			// 
			// chkCheckCertRevocation
			// 
			this.chkCheckCertRevocation.AutoSize = true;
			this.chkCheckCertRevocation.Location = new System.Drawing.Point(6, 10);
			this.chkCheckCertRevocation.Name = "chkCheckCertRevocation";
			this.chkCheckCertRevocation.Size = new System.Drawing.Size(177, 17);
			this.chkCheckCertRevocation.TabIndex = 0;
			this.chkCheckCertRevocation.Text = "";
			this.chkCheckCertRevocation.UseVisualStyleBackColor = true;
			// 
			// groupBox2
			// 
			this.groupBox2.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.groupBox2.Controls.Add(this.txtSslKeyStorePassword);
			this.groupBox2.Controls.Add(this.lblKeyStorePassword);
			this.groupBox2.Controls.Add(this.btnBrowseKeyStore);
			this.groupBox2.Controls.Add(this.txtSslKeyStoreLocation);
			this.groupBox2.Controls.Add(this.lblKeyStoreLocation);
			this.groupBox2.Location = new System.Drawing.Point(6, 166);
			this.groupBox2.Name = "groupBox2";
			this.groupBox2.Size = new System.Drawing.Size(435, 74);
			this.groupBox2.TabIndex = 20;
			this.groupBox2.TabStop = false;
			this.groupBox2.Text = "";
			// 
			// txtSslKeyStorePassword
			// 
			this.txtSslKeyStorePassword.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.txtSslKeyStorePassword.Location = new System.Drawing.Point(81, 45);
			this.txtSslKeyStorePassword.Name = "txtSslKeyStorePassword";
			this.txtSslKeyStorePassword.Size = new System.Drawing.Size(335, 21);
			this.txtSslKeyStorePassword.TabIndex = 14;
			this.txtSslKeyStorePassword.UseSystemPasswordChar = true;
			// 
			// lblKeyStorePassword
			// 
			this.lblKeyStorePassword.AutoSize = true;
			this.lblKeyStorePassword.Location = new System.Drawing.Point(9, 48);
			this.lblKeyStorePassword.Name = "lblKeyStorePassword";
			this.lblKeyStorePassword.Size = new System.Drawing.Size(66, 13);
			this.lblKeyStorePassword.TabIndex = 44;
			this.lblKeyStorePassword.Text = "";
			// 
			// btnBrowseKeyStore
			// 
			this.btnBrowseKeyStore.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			this.btnBrowseKeyStore.Location = new System.Drawing.Point(388, 17);
			this.btnBrowseKeyStore.Name = "btnBrowseKeyStore";
			this.btnBrowseKeyStore.Size = new System.Drawing.Size(28, 19);
			this.btnBrowseKeyStore.TabIndex = 12;
			this.btnBrowseKeyStore.Text = "";
			this.btnBrowseKeyStore.UseVisualStyleBackColor = true;
			this.btnBrowseKeyStore.Click += new System.EventHandler(this.btnBrowseLocation_Click);
			// 
			// txtSslKeyStoreLocation
			// 
			this.txtSslKeyStoreLocation.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.txtSslKeyStoreLocation.Location = new System.Drawing.Point(81, 18);
			this.txtSslKeyStoreLocation.Name = "txtSslKeyStoreLocation";
			this.txtSslKeyStoreLocation.Size = new System.Drawing.Size(301, 21);
			this.txtSslKeyStoreLocation.TabIndex = 11;
			// 
			// lblKeyStoreLocation
			// 
			this.lblKeyStoreLocation.AutoSize = true;
			this.lblKeyStoreLocation.Location = new System.Drawing.Point(9, 21);
			this.lblKeyStoreLocation.Name = "lblKeyStoreLocation";
			this.lblKeyStoreLocation.Size = new System.Drawing.Size(51, 13);
			this.lblKeyStoreLocation.TabIndex = 4;
			this.lblKeyStoreLocation.Text = "";
			// 
			// txtSslKeyPassword
			// 
			this.txtSslKeyPassword.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.txtSslKeyPassword.Location = new System.Drawing.Point(81, 46);
			this.txtSslKeyPassword.Name = "txtSslKeyPassword";
			this.txtSslKeyPassword.Size = new System.Drawing.Size(335, 21);
			this.txtSslKeyPassword.TabIndex = 13;
			this.txtSslKeyPassword.UseSystemPasswordChar = true;
			// 
			// lblKeyPassword
			// 
			this.lblKeyPassword.AutoSize = true;
			this.lblKeyPassword.Location = new System.Drawing.Point(9, 50);
			this.lblKeyPassword.Name = "lblKeyPassword";
			this.lblKeyPassword.Size = new System.Drawing.Size(66, 13);
			this.lblKeyPassword.TabIndex = 7;
			this.lblKeyPassword.Text = "";
			// 
			// ofdStore
			// 
			this.ofdStore.Filter = "";
			// 
			// btnTest
			// 
			this.btnTest.Anchor = System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right;
			this.btnTest.Location = new System.Drawing.Point(191, 309);
			this.btnTest.Name = "btnTest";
			this.btnTest.Size = new System.Drawing.Size(102, 23);
			this.btnTest.TabIndex = 101;
			this.btnTest.Text = "";
			this.btnTest.UseVisualStyleBackColor = true;
			this.btnTest.Click += new System.EventHandler(this.btnTest_Click);
			// 
			// tabCustomProperties
			// 
			this.tabCustomProperties.Controls.Add(this.groupBox5);
			this.tabCustomProperties.Controls.Add(this.lblKafkaCustomProperties);
			this.tabCustomProperties.Controls.Add(this.groupBox4);
			this.tabCustomProperties.Location = new System.Drawing.Point(4, 22);
			this.tabCustomProperties.Name = "tabCustomProperties";
			this.tabCustomProperties.Padding = new System.Windows.Forms.Padding(3);
			this.tabCustomProperties.Size = new System.Drawing.Size(447, 254);
			this.tabCustomProperties.TabIndex = 0;
			this.tabCustomProperties.Text = "";
			this.tabCustomProperties.UseVisualStyleBackColor = true;
			// 
			// groupBox5
			// 
			this.groupBox5.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.groupBox5.Controls.Add(this.txtOptionsInfo);
			this.groupBox5.Controls.Add(this.label2);
			this.groupBox5.Controls.Add(this.linkLinkLabel);
			this.groupBox5.Location = new System.Drawing.Point(4, 126);
			this.groupBox5.Name = "groupBox5";
			this.groupBox5.Size = new System.Drawing.Size(441, 118);
			this.groupBox5.TabIndex = 62;
			this.groupBox5.TabStop = false;
			this.groupBox5.Text = "";
			// 
			// txtOptionsInfo
			// 
			this.txtOptionsInfo.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.txtOptionsInfo.Location = new System.Drawing.Point(6, 33);
			this.txtOptionsInfo.Multiline = true;
			this.txtOptionsInfo.Name = "txtOptionsInfo";
			this.txtOptionsInfo.ReadOnly = true;
			this.txtOptionsInfo.ScrollBars = System.Windows.Forms.ScrollBars.Both;
			this.txtOptionsInfo.Size = new System.Drawing.Size(428, 79);
			this.txtOptionsInfo.TabIndex = 7;
			this.txtOptionsInfo.TabStop = false;
			this.txtOptionsInfo.Text = resources.GetString("txtOptionsInfo.Text");
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(2, 17);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(99, 13);
			this.label2.TabIndex = 4;
			this.label2.Text = "";
			// 
			// linkLinkLabel
			// 
			this.linkLinkLabel.AutoSize = true;
			this.linkLinkLabel.Location = new System.Drawing.Point(110, 17);
			this.linkLinkLabel.Name = "linkLinkLabel";
			this.linkLinkLabel.Size = new System.Drawing.Size(196, 13);
			this.linkLinkLabel.TabIndex = 5;
			this.linkLinkLabel.TabStop = true;
			this.linkLinkLabel.Text = "";
			this.linkLinkLabel.LinkClicked += (s, e) => System.Diagnostics.Process.Start("https://docs.example/kafka/configuration");
			// 
			// lblKafkaCustomProperties
			// 
			this.lblKafkaCustomProperties.AutoSize = true;
			this.lblKafkaCustomProperties.ForeColor = System.Drawing.SystemColors.HotTrack;
			this.lblKafkaCustomProperties.Location = new System.Drawing.Point(6, 106);
			this.lblKafkaCustomProperties.Name = "lblKafkaCustomProperties";
			this.lblKafkaCustomProperties.Size = new System.Drawing.Size(305, 13);
			this.lblKafkaCustomProperties.TabIndex = 2;
			this.lblKafkaCustomProperties.Text = "";
			// 
			// groupBox4
			// 
			this.groupBox4.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.groupBox4.Controls.Add(this.txtCustomProperties);
			this.groupBox4.Location = new System.Drawing.Point(6, 6);
			this.groupBox4.Name = "groupBox4";
			this.groupBox4.Size = new System.Drawing.Size(441, 97);
			this.groupBox4.TabIndex = 60;
			this.groupBox4.TabStop = false;
			this.groupBox4.Text = "";
			// 
			// txtCustomProperties
			// 
			this.txtCustomProperties.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.txtCustomProperties.Location = new System.Drawing.Point(6, 20);
			this.txtCustomProperties.Multiline = true;
			this.txtCustomProperties.Name = "txtCustomProperties";
			this.txtCustomProperties.Size = new System.Drawing.Size(428, 71);
			this.txtCustomProperties.TabIndex = 61;
			// 
			// tabConnectionTimeout
			// 
			this.tabConnectionTimeout.Controls.Add(this.panel1);
			this.tabConnectionTimeout.Controls.Add(this.lblTimeout2);
			this.tabConnectionTimeout.Controls.Add(this.txtServer);
			this.tabConnectionTimeout.Controls.Add(this.lblServerHost);
			this.tabConnectionTimeout.Controls.Add(this.groupBox3);
			this.tabConnectionTimeout.Location = new System.Drawing.Point(4, 22);
			this.tabConnectionTimeout.Name = "tabConnectionTimeout";
			this.tabConnectionTimeout.Padding = new System.Windows.Forms.Padding(3);
			this.tabConnectionTimeout.Size = new System.Drawing.Size(447, 254);
			this.tabConnectionTimeout.TabIndex = 0;
			this.tabConnectionTimeout.Text = "";
			this.tabConnectionTimeout.UseVisualStyleBackColor = true;
			// 
			// panel1
			// 
			this.panel1.Controls.Add(this.lblTimeout1);
			this.panel1.Controls.Add(this.numTimeout);
			this.panel1.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.panel1.Location = new System.Drawing.Point(3, 219);
			this.panel1.Name = "panel1";
			this.panel1.Size = new System.Drawing.Size(441, 32);
			this.panel1.TabIndex = 51;
			// 
			// lblTimeout1
			// 
			this.lblTimeout1.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			this.lblTimeout1.AutoSize = true;
			this.lblTimeout1.Location = new System.Drawing.Point(3, 7);
			this.lblTimeout1.Name = "lblTimeout1";
			this.lblTimeout1.Size = new System.Drawing.Size(103, 13);
			this.lblTimeout1.TabIndex = 15;
			this.lblTimeout1.Text = "";
			// 
			// numTimeout
			// 
			this.numTimeout.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left;
			this.numTimeout.Location = new System.Drawing.Point(141, 5);
			this.numTimeout.Maximum = new decimal(new int[] { 3600, 0, 0, 0 });
			this.numTimeout.Minimum = new decimal(new int[] { 1, 0, 0, 0 });
			this.numTimeout.Name = "numTimeout";
			this.numTimeout.Size = new System.Drawing.Size(65, 21);
			this.numTimeout.TabIndex = 50;
			this.numTimeout.TextAlign = System.Windows.Forms.HorizontalAlignment.Right;
			this.numTimeout.Value = new decimal(new int[] { 1, 0, 0, 0 });
			// 
			// lblTimeout2
			// 
			this.lblTimeout2.AutoSize = true;
			this.lblTimeout2.ForeColor = System.Drawing.SystemColors.HotTrack;
			this.lblTimeout2.Location = new System.Drawing.Point(112, 38);
			this.lblTimeout2.Name = "lblTimeout2";
			this.lblTimeout2.Size = new System.Drawing.Size(249, 13);
			this.lblTimeout2.TabIndex = 2;
			this.lblTimeout2.Text = "";
			// 
			// txtServer
			// 
			this.txtServer.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.txtServer.Location = new System.Drawing.Point(113, 16);
			this.txtServer.Name = "txtServer";
			this.txtServer.Size = new System.Drawing.Size(325, 21);
			this.txtServer.TabIndex = 10;
			// 
			// lblServerHost
			// 
			this.lblServerHost.AutoSize = true;
			this.lblServerHost.Location = new System.Drawing.Point(5, 19);
			this.lblServerHost.Name = "lblServerHost";
			this.lblServerHost.Size = new System.Drawing.Size(90, 13);
			this.lblServerHost.TabIndex = 1;
			this.lblServerHost.Text = "";
			// 
			// groupBox3
			// 
			this.groupBox3.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.groupBox3.Controls.Add(this.cbProtocol);
			this.groupBox3.Controls.Add(this.lblMechanism);
			this.groupBox3.Controls.Add(this.cbMechanism);
			this.groupBox3.Controls.Add(this.lblProtocol);
			this.groupBox3.Controls.Add(this.txtPassword);
			this.groupBox3.Controls.Add(this.lblPassword);
			this.groupBox3.Controls.Add(this.txtUsername);
			this.groupBox3.Controls.Add(this.lblUsername);
			this.groupBox3.Location = new System.Drawing.Point(8, 57);
			this.groupBox3.Name = "groupBox3";
			this.groupBox3.Size = new System.Drawing.Size(430, 145);
			this.groupBox3.TabIndex = 20;
			this.groupBox3.TabStop = false;
			this.groupBox3.Text = "";
			// 
			// cbProtocol
			// 
			this.cbProtocol.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.cbProtocol.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbProtocol.FormattingEnabled = true;
			this.cbProtocol.Location = new System.Drawing.Point(107, 19);
			this.cbProtocol.Name = "cbProtocol";
			this.cbProtocol.Size = new System.Drawing.Size(305, 21);
			this.cbProtocol.TabIndex = 21;
			this.cbProtocol.SelectedIndexChanged += new System.EventHandler(this.cbProtocol_SelectedIndexChanged);
			// 
			// lblMechanism
			// 
			this.lblMechanism.AutoSize = true;
			this.lblMechanism.Location = new System.Drawing.Point(9, 51);
			this.lblMechanism.Name = "lblMechanism";
			this.lblMechanism.Size = new System.Drawing.Size(88, 13);
			this.lblMechanism.TabIndex = 14;
			this.lblMechanism.Text = "";
			// 
			// cbMechanism
			// 
			this.cbMechanism.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.cbMechanism.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.cbMechanism.FormattingEnabled = true;
			this.cbMechanism.Location = new System.Drawing.Point(107, 48);
			this.cbMechanism.Name = "cbMechanism";
			this.cbMechanism.Size = new System.Drawing.Size(305, 21);
			this.cbMechanism.TabIndex = 22;
			this.cbMechanism.SelectedIndexChanged += (s, e) => UpdateCredentials();
			// 
			// lblProtocol
			// 
			this.lblProtocol.AutoSize = true;
			this.lblProtocol.Location = new System.Drawing.Point(9, 22);
			this.lblProtocol.Name = "lblProtocol";
			this.lblProtocol.Size = new System.Drawing.Size(92, 13);
			this.lblProtocol.TabIndex = 6;
			this.lblProtocol.Text = "";
			// 
			// txtPassword
			// 
			this.txtPassword.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.txtPassword.Location = new System.Drawing.Point(107, 107);
			this.txtPassword.Name = "txtPassword";
			this.txtPassword.Size = new System.Drawing.Size(305, 21);
			this.txtPassword.TabIndex = 24;
			this.txtPassword.UseSystemPasswordChar = true;
			// 
			// lblPassword
			// 
			this.lblPassword.AutoSize = true;
			this.lblPassword.Location = new System.Drawing.Point(9, 110);
			this.lblPassword.Name = "lblPassword";
			this.lblPassword.Size = new System.Drawing.Size(57, 13);
			this.lblPassword.TabIndex = 11;
			this.lblPassword.Text = "";
			// 
			// txtUsername
			// 
			this.txtUsername.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.txtUsername.Location = new System.Drawing.Point(107, 81);
			this.txtUsername.Name = "txtUsername";
			this.txtUsername.Size = new System.Drawing.Size(305, 21);
			this.txtUsername.TabIndex = 23;
			// 
			// lblUsername
			// 
			this.lblUsername.AutoSize = true;
			this.lblUsername.Location = new System.Drawing.Point(9, 84);
			this.lblUsername.Name = "lblUsername";
			this.lblUsername.Size = new System.Drawing.Size(59, 13);
			this.lblUsername.TabIndex = 8;
			this.lblUsername.Text = "";
			// 
			// tabControl
			// 
			this.tabControl.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.tabControl.Controls.Add(this.tabConnectionTimeout);
			this.tabControl.Controls.Add(this.tabSSLAuthentification);
			this.tabControl.Controls.Add(this.tabLoggingCriteria);
			this.tabControl.Controls.Add(this.tabCustomProperties);
			this.tabControl.Location = new System.Drawing.Point(12, 12);
			this.tabControl.Name = "tabControl";
			this.tabControl.SelectedIndex = 0;
			this.tabControl.Size = new System.Drawing.Size(455, 280);
			this.tabControl.TabIndex = 0;
			// 
			// tabSSLAuthentification
			// 
			this.tabSSLAuthentification.Controls.Add(this.btBrowseLocationCert);
			this.tabSSLAuthentification.Controls.Add(this.groupBox6);
			this.tabSSLAuthentification.Controls.Add(this.txtSslCertificateLocation);
			this.tabSSLAuthentification.Controls.Add(this.groupBox2);
			this.tabSSLAuthentification.Controls.Add(this.lblCertLocation);
			this.tabSSLAuthentification.Controls.Add(this.chkCheckCertRevocation);
			this.tabSSLAuthentification.Location = new System.Drawing.Point(4, 22);
			this.tabSSLAuthentification.Name = "tabSSLAuthentification";
			this.tabSSLAuthentification.Padding = new System.Windows.Forms.Padding(3);
			this.tabSSLAuthentification.Size = new System.Drawing.Size(447, 254);
			this.tabSSLAuthentification.TabIndex = 1;
			this.tabSSLAuthentification.Text = "";
			this.tabSSLAuthentification.UseVisualStyleBackColor = true;
			// 
			// btBrowseLocationCert
			// 
			this.btBrowseLocationCert.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			this.btBrowseLocationCert.Location = new System.Drawing.Point(406, 127);
			this.btBrowseLocationCert.Name = "btBrowseLocationCert";
			this.btBrowseLocationCert.Size = new System.Drawing.Size(28, 20);
			this.btBrowseLocationCert.TabIndex = 3;
			this.btBrowseLocationCert.Text = "";
			this.btBrowseLocationCert.UseVisualStyleBackColor = true;
			this.btBrowseLocationCert.Click += new System.EventHandler(this.btBrowseLocation_Click);
			// 
			// groupBox6
			// 
			this.groupBox6.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.groupBox6.Controls.Add(this.btBrowseLocationKey);
			this.groupBox6.Controls.Add(this.txtSslKeyLocation);
			this.groupBox6.Controls.Add(this.lblKeyLocation);
			this.groupBox6.Controls.Add(this.lblKeyPassword);
			this.groupBox6.Controls.Add(this.txtSslKeyPassword);
			this.groupBox6.Location = new System.Drawing.Point(6, 39);
			this.groupBox6.Name = "groupBox6";
			this.groupBox6.Size = new System.Drawing.Size(435, 74);
			this.groupBox6.TabIndex = 1;
			this.groupBox6.TabStop = false;
			this.groupBox6.Text = "";
			// 
			// btBrowseLocationKey
			// 
			this.btBrowseLocationKey.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right;
			this.btBrowseLocationKey.Location = new System.Drawing.Point(388, 17);
			this.btBrowseLocationKey.Name = "btBrowseLocationKey";
			this.btBrowseLocationKey.Size = new System.Drawing.Size(28, 20);
			this.btBrowseLocationKey.TabIndex = 2;
			this.btBrowseLocationKey.Text = "";
			this.btBrowseLocationKey.UseVisualStyleBackColor = true;
			this.btBrowseLocationKey.Click += new System.EventHandler(this.botBrowseLocation_Click);
			// 
			// txtSslKeyLocation
			// 
			this.txtSslKeyLocation.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.txtSslKeyLocation.Location = new System.Drawing.Point(81, 18);
			this.txtSslKeyLocation.Name = "txtSslKeyLocation";
			this.txtSslKeyLocation.Size = new System.Drawing.Size(301, 21);
			this.txtSslKeyLocation.TabIndex = 1;
			// 
			// lblKeyLocation
			// 
			this.lblKeyLocation.AutoSize = true;
			this.lblKeyLocation.Location = new System.Drawing.Point(9, 21);
			this.lblKeyLocation.Name = "lblKeyLocation";
			this.lblKeyLocation.Size = new System.Drawing.Size(51, 13);
			this.lblKeyLocation.TabIndex = 4;
			this.lblKeyLocation.Text = "";
			// 
			// txtSslCertificateLocation
			// 
			this.txtSslCertificateLocation.Anchor = System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left | System.Windows.Forms.AnchorStyles.Right;
			this.txtSslCertificateLocation.Location = new System.Drawing.Point(87, 128);
			this.txtSslCertificateLocation.Name = "txtSslCertificateLocation";
			this.txtSslCertificateLocation.Size = new System.Drawing.Size(313, 21);
			this.txtSslCertificateLocation.TabIndex = 2;
			// 
			// lblCertLocation
			// 
			this.lblCertLocation.AutoSize = true;
			this.lblCertLocation.Location = new System.Drawing.Point(12, 131);
			this.lblCertLocation.Name = "lblCertLocation";
			this.lblCertLocation.Size = new System.Drawing.Size(55, 13);
			this.lblCertLocation.TabIndex = 23;
			this.lblCertLocation.Text = "";
			// 
			// tabLoggingCriteria
			// 
			this.tabLoggingCriteria.Controls.Add(this.panel4);
			this.tabLoggingCriteria.Controls.Add(this.chkGetDock);
			this.tabLoggingCriteria.Controls.Add(this.chkAssignor);
			this.tabLoggingCriteria.Controls.Add(this.chkUnsubscribe);
			this.tabLoggingCriteria.Controls.Add(this.chkConfig);
			this.tabLoggingCriteria.Controls.Add(this.chkSend);
			this.tabLoggingCriteria.Controls.Add(this.chkRecv);
			this.tabLoggingCriteria.Controls.Add(this.chkDelivery);
			this.tabLoggingCriteria.Controls.Add(this.chkProtocol);
			this.tabLoggingCriteria.Controls.Add(this.chkMsg);
			this.tabLoggingCriteria.Controls.Add(this.chkSubscribe);
			this.tabLoggingCriteria.Controls.Add(this.chkGenericConsumer);
			this.tabLoggingCriteria.Controls.Add(this.chkConsumerAssignments);
			this.tabLoggingCriteria.Controls.Add(this.chkConsumerBackOffOnMsg);
			this.tabLoggingCriteria.Controls.Add(this.chkBroker);
			this.tabLoggingCriteria.Controls.Add(this.chkTopic);
			this.tabLoggingCriteria.Controls.Add(this.chkMetadata);
			this.tabLoggingCriteria.Controls.Add(this.chkConsumerBackOffOnCommit);
			this.tabLoggingCriteria.Controls.Add(this.chkConsumerBackOff);
			this.tabLoggingCriteria.Controls.Add(this.chkConsMsg);
			this.tabLoggingCriteria.Controls.Add(this.btnBrowseLogFile);
			this.tabLoggingCriteria.Controls.Add(this.txtLogFile);
			this.tabLoggingCriteria.Controls.Add(this.lblFilterCriteria);
			this.tabLoggingCriteria.Controls.Add(this.lblLogFile);
			this.tabLoggingCriteria.Location = new System.Drawing.Point(4, 22);
			this.tabLoggingCriteria.Name = "tabLoggingCriteria";
			this.tabLoggingCriteria.Padding = new System.Windows.Forms.Padding(3);
			this.tabLoggingCriteria.Size = new System.Drawing.Size(447, 254);
			this.tabLoggingCriteria.TabIndex = 2;
			this.tabLoggingCriteria.Text = "";
			this.tabLoggingCriteria.UseVisualStyleBackColor = true;
			// 
			// panel4
			// 
			this.panel4.Controls.Add(this.rbtnShowAllChecks);
			this.panel4.Controls.Add(this.rbtnShowCustomChecks);
			this.panel4.Location = new System.Drawing.Point(88, 41);
			this.panel4.Margin = new System.Windows.Forms.Padding(0);
			this.panel4.Name = "panel4";
			this.panel4.Size = new System.Drawing.Size(353, 26);
			this.panel4.TabIndex = 9;
			// 
			// rbtnShowAllChecks
			// 
			this.rbtnShowAllChecks.AutoSize = true;
			this.rbtnShowAllChecks.Checked = true;
			this.rbtnShowAllChecks.Location = new System.Drawing.Point(4, 4);
			this.rbtnShowAllChecks.Name = "rbtnShowAllChecks";
			this.rbtnShowAllChecks.Size = new System.Drawing.Size(77, 17);
			this.rbtnShowAllChecks.TabIndex = 1;
			this.rbtnShowAllChecks.TabStop = true;
			this.rbtnShowAllChecks.Text = "";
			this.rbtnShowAllChecks.UseVisualStyleBackColor = true;
			this.rbtnShowAllChecks.CheckedChanged += new System.EventHandler(this.rbtnShowAllChecks_CheckedChanged);
			// 
			// rbtnShowCustomChecks
			// 
			this.rbtnShowCustomChecks.AutoSize = true;
			this.rbtnShowCustomChecks.Location = new System.Drawing.Point(86, 4);
			this.rbtnShowCustomChecks.Name = "rbtnShowCustomChecks";
			this.rbtnShowCustomChecks.Size = new System.Drawing.Size(143, 17);
			this.rbtnShowCustomChecks.TabIndex = 2;
			this.rbtnShowCustomChecks.Text = "";
			this.rbtnShowCustomChecks.UseVisualStyleBackColor = true;
			// 
			// chkGetDock
			// 
			this.chkGetDock.AutoSize = true;
			this.chkGetDock.Location = new System.Drawing.Point(279, 192);
			this.chkGetDock.Name = "chkGetDock";
			this.chkGetDock.Size = new System.Drawing.Size(54, 17);
			this.chkGetDock.TabIndex = 17;
			this.chkGetDock.Text = "";
			this.chkGetDock.UseVisualStyleBackColor = true;
			// 
			// chkAssignor
			// 
			this.chkAssignor.AutoSize = true;
			this.chkAssignor.Location = new System.Drawing.Point(186, 84);
			this.chkAssignor.Name = "chkAssignor";
			this.chkAssignor.Size = new System.Drawing.Size(56, 17);
			this.chkAssignor.TabIndex = 8;
			this.chkAssignor.Text = "";
			this.chkAssignor.UseVisualStyleBackColor = true;
			// 
			// chkUnsubscribe
			// 
			this.chkUnsubscribe.AutoSize = true;
			this.chkUnsubscribe.Location = new System.Drawing.Point(186, 192);
			this.chkUnsubscribe.Name = "chkUnsubscribe";
			this.chkUnsubscribe.Size = new System.Drawing.Size(64, 17);
			this.chkUnsubscribe.TabIndex = 12;
			this.chkUnsubscribe.Text = "";
			this.chkUnsubscribe.UseVisualStyleBackColor = true;
			// 
			// chkConfig
			// 
			this.chkConfig.AutoSize = true;
			this.chkConfig.Location = new System.Drawing.Point(95, 192);
			this.chkConfig.Name = "chkConfig";
			this.chkConfig.Size = new System.Drawing.Size(62, 17);
			this.chkConfig.TabIndex = 7;
			this.chkConfig.Text = "";
			this.chkConfig.UseVisualStyleBackColor = true;
			// 
			// chkSend
			// 
			this.chkSend.AutoSize = true;
			this.chkSend.Location = new System.Drawing.Point(279, 165);
			this.chkSend.Name = "chkSend";
			this.chkSend.Size = new System.Drawing.Size(72, 17);
			this.chkSend.TabIndex = 16;
			this.chkSend.Text = "";
			this.chkSend.UseVisualStyleBackColor = true;
			// 
			// chkRecv
			// 
			this.chkRecv.AutoSize = true;
			this.chkRecv.Location = new System.Drawing.Point(187, 165);
			this.chkRecv.Name = "chkRecv";
			this.chkRecv.Size = new System.Drawing.Size(47, 17);
			this.chkRecv.TabIndex = 11;
			this.chkRecv.Text = "";
			this.chkRecv.UseVisualStyleBackColor = true;
			// 
			// chkDelivery
			// 
			this.chkDelivery.AutoSize = true;
			this.chkDelivery.Location = new System.Drawing.Point(95, 165);
			this.chkDelivery.Name = "chkDelivery";
			this.chkDelivery.Size = new System.Drawing.Size(72, 17);
			this.chkDelivery.TabIndex = 6;
			this.chkDelivery.Text = "";
			this.chkDelivery.UseVisualStyleBackColor = true;
			// 
			// chkProtocol
			// 
			this.chkProtocol.AutoSize = true;
			this.chkProtocol.Location = new System.Drawing.Point(279, 138);
			this.chkProtocol.Name = "chkProtocol";
			this.chkProtocol.Size = new System.Drawing.Size(54, 17);
			this.chkProtocol.TabIndex = 15;
			this.chkProtocol.Text = "";
			this.chkProtocol.UseVisualStyleBackColor = true;
			// 
			// chkMsg
			// 
			this.chkMsg.AutoSize = true;
			this.chkMsg.Location = new System.Drawing.Point(187, 138);
			this.chkMsg.Name = "chkMsg";
			this.chkMsg.Size = new System.Drawing.Size(65, 17);
			this.chkMsg.TabIndex = 10;
			this.chkMsg.Text = "";
			this.chkMsg.UseVisualStyleBackColor = true;
			// 
			// chkSubscribe
			// 
			this.chkSubscribe.AutoSize = true;
			this.chkSubscribe.Location = new System.Drawing.Point(95, 138);
			this.chkSubscribe.Name = "chkSubscribe";
			this.chkSubscribe.Size = new System.Drawing.Size(49, 17);
			this.chkSubscribe.TabIndex = 5;
			this.chkSubscribe.Text = "";
			this.chkSubscribe.UseVisualStyleBackColor = true;
			// 
			// chkGenericConsumer
			// 
			this.chkGenericConsumer.AutoSize = true;
			this.chkGenericConsumer.Location = new System.Drawing.Point(279, 111);
			this.chkGenericConsumer.Name = "chkGenericConsumer";
			this.chkGenericConsumer.Size = new System.Drawing.Size(79, 17);
			this.chkGenericConsumer.TabIndex = 14;
			this.chkGenericConsumer.Text = "";
			this.chkGenericConsumer.UseVisualStyleBackColor = true;
			// 
			// chkConsumerAssignments
			// 
			this.chkConsumerAssignments.AutoSize = true;
			this.chkConsumerAssignments.Location = new System.Drawing.Point(186, 111);
			this.chkConsumerAssignments.Name = "chkConsumerAssignments";
			this.chkConsumerAssignments.Size = new System.Drawing.Size(45, 17);
			this.chkConsumerAssignments.TabIndex = 9;
			this.chkConsumerAssignments.Text = "";
			this.chkConsumerAssignments.UseVisualStyleBackColor = true;
			// 
			// chkConsumerBackOffOnMsg
			// 
			this.chkConsumerBackOffOnMsg.AutoSize = true;
			this.chkConsumerBackOffOnMsg.Location = new System.Drawing.Point(95, 111);
			this.chkConsumerBackOffOnMsg.Name = "chkConsumerBackOffOnMsg";
			this.chkConsumerBackOffOnMsg.Size = new System.Drawing.Size(57, 17);
			this.chkConsumerBackOffOnMsg.TabIndex = 4;
			this.chkConsumerBackOffOnMsg.Text = "";
			this.chkConsumerBackOffOnMsg.UseVisualStyleBackColor = true;
			// 
			// chkBroker
			// 
			this.chkBroker.AutoSize = true;
			this.chkBroker.Location = new System.Drawing.Point(375, 165);
			this.chkBroker.Name = "chkBroker";
			this.chkBroker.Size = new System.Drawing.Size(47, 17);
			this.chkBroker.TabIndex = 21;
			this.chkBroker.Text = "";
			this.chkBroker.UseVisualStyleBackColor = true;
			// 
			// chkTopic
			// 
			this.chkTopic.AutoSize = true;
			this.chkTopic.Location = new System.Drawing.Point(375, 138);
			this.chkTopic.Name = "chkTopic";
			this.chkTopic.Size = new System.Drawing.Size(66, 17);
			this.chkTopic.TabIndex = 20;
			this.chkTopic.Text = "";
			this.chkTopic.UseVisualStyleBackColor = true;
			// 
			// chkMetadata
			// 
			this.chkMetadata.AutoSize = true;
			this.chkMetadata.Location = new System.Drawing.Point(375, 111);
			this.chkMetadata.Name = "chkMetadata";
			this.chkMetadata.Size = new System.Drawing.Size(50, 17);
			this.chkMetadata.TabIndex = 19;
			this.chkMetadata.Text = "";
			this.chkMetadata.UseVisualStyleBackColor = true;
			// 
			// chkConsumerBackOffOnCommit
			// 
			this.chkConsumerBackOffOnCommit.AutoSize = true;
			this.chkConsumerBackOffOnCommit.Location = new System.Drawing.Point(375, 84);
			this.chkConsumerBackOffOnCommit.Name = "chkConsumerBackOffOnCommit";
			this.chkConsumerBackOffOnCommit.Size = new System.Drawing.Size(43, 17);
			this.chkConsumerBackOffOnCommit.TabIndex = 18;
			this.chkConsumerBackOffOnCommit.Text = "";
			this.chkConsumerBackOffOnCommit.UseVisualStyleBackColor = true;
			// 
			// chkConsumerBackOff
			// 
			this.chkConsumerBackOff.AutoSize = true;
			this.chkConsumerBackOff.Location = new System.Drawing.Point(279, 84);
			this.chkConsumerBackOff.Name = "chkConsumerBackOff";
			this.chkConsumerBackOff.Size = new System.Drawing.Size(51, 17);
			this.chkConsumerBackOff.TabIndex = 13;
			this.chkConsumerBackOff.Text = "";
			this.chkConsumerBackOff.UseVisualStyleBackColor = true;
			// 
			// chkConsMsg
			// 
			this.chkConsMsg.AutoSize = true;
			this.chkConsMsg.Location = new System.Drawing.Point(95, 84);
			this.chkConsMsg.Name = "chkConsMsg";
			this.chkConsMsg.Size = new System.Drawing.Size(61, 17);
			this.chkConsMsg.TabIndex = 3;
			this.chkConsMsg.Text = "";
			this.chkConsMsg.UseVisualStyleBackColor = true;
			// 
			// btnBrowseLogFile
			// 
			this.btnBrowseLogFile.Location = new System.Drawing.Point(413, 11);
			this.btnBrowseLogFile.Name = "btnBrowseLogFile";
			this.btnBrowseLogFile.Size = new System.Drawing.Size(28, 20);
			this.btnBrowseLogFile.TabIndex = 2;
			this.btnBrowseLogFile.Text = "";
			this.btnBrowseLogFile.UseVisualStyleBackColor = true;
			this.btnBrowseLogFile.Click += (s, e) =>
			{
				using (var ofd = new OpenFileDialog())
				{
					if (ofd.ShowDialog() == DialogResult.OK)
						txtLogFile.Text = ofd.FileName;
				}
			};
			// 
			// txtLogFile
			// 
			this.txtLogFile.Location = new System.Drawing.Point(88, 10);
			this.txtLogFile.Name = "txtLogFile";
			this.txtLogFile.Size = new System.Drawing.Size(319, 21);
			this.txtLogFile.TabIndex = 0;
			// 
			// lblFilterCriteria
			// 
			this.lblFilterCriteria.AutoSize = true;
			this.lblFilterCriteria.Location = new System.Drawing.Point(6, 47);
			this.lblFilterCriteria.Name = "lblFilterCriteria";
			this.lblFilterCriteria.Size = new System.Drawing.Size(79, 13);
			this.lblFilterCriteria.TabIndex = 0;
			this.lblFilterCriteria.Text = "";
			// 
			// lblLogFile
			// 
			this.lblLogFile.AutoSize = true;
			this.lblLogFile.Location = new System.Drawing.Point(6, 15);
			this.lblLogFile.Name = "lblLogFile";
			this.lblLogFile.Size = new System.Drawing.Size(45, 13);
			this.lblLogFile.TabIndex = 0;
			this.lblLogFile.Text = "";
			// 
			// openFileDialog1
			// 
			this.openFileDialog1.Filter = "";
			// 
			// KafkaConnectionManagerForm
			// 
			this.AcceptButton = this.btnOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(477, 338);
			this.Controls.Add(this.tabControl);
			this.Controls.Add(this.btnTest);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnHelp);
			this.Font = new System.Drawing.Font("", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.MinimizeBox = false;
			this.Name = "KafkaConnectionManagerForm";
			this.Text = DisplayName;
			this.Load += new System.EventHandler(this.InitializeForm);
			this.groupBox2.ResumeLayout(false);
			this.groupBox2.PerformLayout();
			this.tabCustomProperties.ResumeLayout(false);
			this.tabCustomProperties.PerformLayout();
			this.groupBox5.ResumeLayout(false);
			this.groupBox5.PerformLayout();
			this.groupBox4.ResumeLayout(false);
			this.groupBox4.PerformLayout();
			this.tabConnectionTimeout.ResumeLayout(false);
			this.tabConnectionTimeout.PerformLayout();
			this.panel1.ResumeLayout(false);
			this.panel1.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.numTimeout)).EndInit();
			this.groupBox3.ResumeLayout(false);
			this.groupBox3.PerformLayout();
			this.tabControl.ResumeLayout(false);
			this.tabSSLAuthentification.ResumeLayout(false);
			this.tabSSLAuthentification.PerformLayout();
			this.groupBox6.ResumeLayout(false);
			this.groupBox6.PerformLayout();
			this.tabLoggingCriteria.ResumeLayout(false);
			this.tabLoggingCriteria.PerformLayout();
			this.panel4.ResumeLayout(false);
			this.panel4.PerformLayout();
			this.ResumeLayout(false);
		}
	}
}
