/*
 * Defines the LDAP connection dialog. On load it fills the authentication combo with the enum
 * names and copies the connection's host, port, user, password, timeout and authentication type
 * into the controls. StoreProps writes them back, and the test button connects in the background.
 */
using WelreRio.Ldap;
using Microsoft.SqlServer.Dts.Design;
using Microsoft.SqlServer.Dts.Runtime;
using System;
using System.Threading.Tasks;
using System.Windows.Forms;

namespace WelreRio.SqlServer.SSIS
{
	[HelpContext("http://www.vendor.example/ssis/ldap-connection")]
	internal sealed class LdapConnectionManagerForm : BaseConnectionForm<Connection>
	{
		GroupBox m_connectionGroupBox;
		Label m_hostLabel;
		TextBox m_serverHost;
		Label m_portLabel;
		TextBox m_serverPort;
		GroupBox m_credentialsGroupBox;
		TextBox m_serverPassword;
		TextBox m_serverUser;
		Label m_passwordLabel;
		Button btnOK;
		Button btnCancel;
		Button btnHelp;
		private TabControl tabControl1;
		private TabPage generalTab;
		private TabPage advancedTab;
		private TextBox m_serverTimeout;
		private Label label11;
		private Button btnTest;
		private Label m_securityLabel;
		private ComboBox m_connectionAuthType;
		private Label m_xpasswordLabel;

		/// <summary>
		/// InitializeComponent builds the controls before ScaleByDpi adjusts them.
		/// </summary>
		public LdapConnectionManagerForm(ConnectionManager connection, IServiceProvider serviceProvider) :
			base(Res.Connections.LdapIcon, Res.Connections.LdapBanner, OnLoadHandling.None, connection, serviceProvider)
		{
			InitializeComponent();
			ScaleByDpi();
		}

		/// <summary>
		/// The Load handler adds the enum values to the combo before calling ReadProperties, so the
		/// saved authentication name matches an item.
		/// </summary>
		private void InitializeComponent()
		{
			this.m_connectionGroupBox = new System.Windows.Forms.GroupBox();
			this.btnTest = new System.Windows.Forms.Button();
			this.m_serverTimeout = new System.Windows.Forms.TextBox();
			this.label11 = new System.Windows.Forms.Label();
			this.m_serverPort = new System.Windows.Forms.TextBox();
			this.m_portLabel = new System.Windows.Forms.Label();
			this.m_serverHost = new System.Windows.Forms.TextBox();
			this.m_hostLabel = new System.Windows.Forms.Label();
			this.m_credentialsGroupBox = new System.Windows.Forms.GroupBox();
			this.m_serverPassword = new System.Windows.Forms.TextBox();
			this.m_xpasswordLabel = new System.Windows.Forms.Label();
			this.m_serverUser = new System.Windows.Forms.TextBox();
			this.m_passwordLabel = new System.Windows.Forms.Label();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnHelp = new System.Windows.Forms.Button();
			this.tabControl1 = new System.Windows.Forms.TabControl();
			this.generalTab = new System.Windows.Forms.TabPage();
			this.advancedTab = new System.Windows.Forms.TabPage();
			this.m_connectionAuthType = new System.Windows.Forms.ComboBox();
			this.m_securityLabel = new System.Windows.Forms.Label();
			this.m_connectionGroupBox.SuspendLayout();
			this.m_credentialsGroupBox.SuspendLayout();
			this.tabControl1.SuspendLayout();
			this.generalTab.SuspendLayout();
			this.advancedTab.SuspendLayout();
			this.SuspendLayout();
			// 
			// m_connectionGroupBox
			// 
			this.m_connectionGroupBox.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
			this.m_connectionGroupBox.Controls.Add(this.btnTest);
			this.m_connectionGroupBox.Controls.Add(this.m_serverTimeout);
			this.m_connectionGroupBox.Controls.Add(this.label11);
			this.m_connectionGroupBox.Controls.Add(this.m_serverPort);
			this.m_connectionGroupBox.Controls.Add(this.m_portLabel);
			this.m_connectionGroupBox.Controls.Add(this.m_serverHost);
			this.m_connectionGroupBox.Controls.Add(this.m_hostLabel);
			this.m_connectionGroupBox.Controls.Add(this.m_credentialsGroupBox);
			this.m_connectionGroupBox.Location = new System.Drawing.Point(5, 15);
			this.m_connectionGroupBox.Name = "m_connectionGroupBox";
			this.m_connectionGroupBox.Size = new System.Drawing.Size(307, 207);
			this.m_connectionGroupBox.TabIndex = 1;
			this.m_connectionGroupBox.TabStop = false;
			this.m_connectionGroupBox.Text = "LDAP server information";
			// 
			// btnTest
			// 
			this.btnTest.Location = new System.Drawing.Point(189, 168);
			this.btnTest.Name = "btnTest";
			this.btnTest.Size = new System.Drawing.Size(102, 23);
			this.btnTest.TabIndex = 13;
			this.btnTest.Text = "Test connection";
			this.btnTest.UseVisualStyleBackColor = true;
			this.btnTest.Click += new System.EventHandler(this.BtnTest_Click);
			// 
			// m_serverTimeout
			// 
			this.m_serverTimeout.Location = new System.Drawing.Point(108, 169);
			this.m_serverTimeout.Name = "m_serverTimeout";
			this.m_serverTimeout.Size = new System.Drawing.Size(75, 21);
			this.m_serverTimeout.TabIndex = 12;
			// 
			// label11
			// 
			this.label11.AutoSize = true;
			this.label11.Location = new System.Drawing.Point(15, 172);
			this.label11.Name = "label11";
			this.label11.Size = new System.Drawing.Size(85, 13);
			this.label11.TabIndex = 11;
			this.label11.Text = "Time limit (sec):";
			// 
			// m_serverPort
			// 
			this.m_serverPort.Location = new System.Drawing.Point(243, 39);
			this.m_serverPort.Name = "m_serverPort";
			this.m_serverPort.Size = new System.Drawing.Size(48, 21);
			this.m_serverPort.TabIndex = 7;
			// 
			// m_portLabel
			// 
			this.m_portLabel.AutoSize = true;
			this.m_portLabel.Location = new System.Drawing.Point(240, 23);
			this.m_portLabel.Name = "m_portLabel";
			this.m_portLabel.Size = new System.Drawing.Size(31, 13);
			this.m_portLabel.TabIndex = 6;
			this.m_portLabel.Text = "Port:";
			// 
			// m_serverHost
			// 
			this.m_serverHost.Location = new System.Drawing.Point(18, 39);
			this.m_serverHost.Name = "m_serverHost";
			this.m_serverHost.Size = new System.Drawing.Size(219, 21);
			this.m_serverHost.TabIndex = 5;
			// 
			// m_hostLabel
			// 
			this.m_hostLabel.AutoSize = true;
			this.m_hostLabel.Location = new System.Drawing.Point(15, 23);
			this.m_hostLabel.Name = "m_hostLabel";
			this.m_hostLabel.Size = new System.Drawing.Size(33, 13);
			this.m_hostLabel.TabIndex = 4;
			this.m_hostLabel.Text = "Host:";
			// 
			// m_credentialsGroupBox
			// 
			this.m_credentialsGroupBox.Controls.Add(this.m_serverPassword);
			this.m_credentialsGroupBox.Controls.Add(this.m_xpasswordLabel);
			this.m_credentialsGroupBox.Controls.Add(this.m_serverUser);
			this.m_credentialsGroupBox.Controls.Add(this.m_passwordLabel);
			this.m_credentialsGroupBox.Location = new System.Drawing.Point(18, 65);
			this.m_credentialsGroupBox.Name = "m_credentialsGroupBox";
			this.m_credentialsGroupBox.Size = new System.Drawing.Size(273, 84);
			this.m_credentialsGroupBox.TabIndex = 8;
			this.m_credentialsGroupBox.TabStop = false;
			this.m_credentialsGroupBox.Text = "Credentials";
			// 
			// m_serverPassword
			// 
			this.m_serverPassword.Location = new System.Drawing.Point(78, 46);
			this.m_serverPassword.Name = "m_serverPassword";
			this.m_serverPassword.Size = new System.Drawing.Size(180, 21);
			this.m_serverPassword.TabIndex = 12;
			this.m_serverPassword.UseSystemPasswordChar = true;
			// 
			// m_xpasswordLabel
			// 
			this.m_xpasswordLabel.AutoSize = true;
			this.m_xpasswordLabel.Location = new System.Drawing.Point(4, 49);
			this.m_xpasswordLabel.Name = "m_xpasswordLabel";
			this.m_xpasswordLabel.Size = new System.Drawing.Size(57, 13);
			this.m_xpasswordLabel.TabIndex = 11;
			this.m_xpasswordLabel.Text = "Password:";
			// 
			// m_serverUser
			// 
			this.m_serverUser.Location = new System.Drawing.Point(78, 20);
			this.m_serverUser.Name = "m_serverUser";
			this.m_serverUser.Size = new System.Drawing.Size(180, 21);
			this.m_serverUser.TabIndex = 10;
			// 
			// m_passwordLabel
			// 
			this.m_passwordLabel.AutoSize = true;
			this.m_passwordLabel.Location = new System.Drawing.Point(4, 23);
			this.m_passwordLabel.Name = "m_passwordLabel";
			this.m_passwordLabel.Size = new System.Drawing.Size(62, 13);
			this.m_passwordLabel.TabIndex = 9;
			this.m_passwordLabel.Text = "User name:";
			// 
			// btnOK
			// 
			this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.Location = new System.Drawing.Point(183, 279);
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
			this.btnCancel.Location = new System.Drawing.Point(264, 279);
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
			this.btnHelp.Location = new System.Drawing.Point(10, 279);
			this.btnHelp.Name = "btnHelp";
			this.btnHelp.Size = new System.Drawing.Size(75, 23);
			this.btnHelp.TabIndex = 35;
			this.btnHelp.Text = "Help";
			this.btnHelp.UseVisualStyleBackColor = true;
			this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
			// 
			// tabControl1
			// 
			this.tabControl1.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
			this.tabControl1.Controls.Add(this.generalTab);
			this.tabControl1.Controls.Add(this.advancedTab);
			this.tabControl1.Location = new System.Drawing.Point(10, 10);
			this.tabControl1.Name = "tabControl1";
			this.tabControl1.SelectedIndex = 0;
			this.tabControl1.Size = new System.Drawing.Size(329, 254);
			this.tabControl1.TabIndex = 0;
			// 
			// generalTab
			// 
			this.generalTab.Controls.Add(this.m_connectionGroupBox);
			this.generalTab.Location = new System.Drawing.Point(4, 22);
			this.generalTab.Name = "generalTab";
			this.generalTab.Padding = new System.Windows.Forms.Padding(3);
			this.generalTab.Size = new System.Drawing.Size(321, 228);
			this.generalTab.TabIndex = 0;
			this.generalTab.Text = "General";
			this.generalTab.UseVisualStyleBackColor = true;
			// 
			// advancedTab
			// 
			this.advancedTab.Controls.Add(this.m_connectionAuthType);
			this.advancedTab.Controls.Add(this.m_securityLabel);
			this.advancedTab.Location = new System.Drawing.Point(4, 22);
			this.advancedTab.Name = "advancedTab";
			this.advancedTab.Padding = new System.Windows.Forms.Padding(3);
			this.advancedTab.Size = new System.Drawing.Size(323, 228);
			this.advancedTab.TabIndex = 0;
			this.advancedTab.Text = "Advanced";
			this.advancedTab.UseVisualStyleBackColor = true;
			// 
			// m_connectionAuthType
			// 
			this.m_connectionAuthType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.m_connectionAuthType.FormattingEnabled = true;
			this.m_connectionAuthType.Location = new System.Drawing.Point(110, 10);
			this.m_connectionAuthType.Name = "m_connectionAuthType";
			this.m_connectionAuthType.Size = new System.Drawing.Size(130, 21);
			this.m_connectionAuthType.TabIndex = 19;
			// 
			// m_securityLabel
			// 
			this.m_securityLabel.AutoSize = true;
			this.m_securityLabel.Location = new System.Drawing.Point(10, 13);
			this.m_securityLabel.Name = "m_securityLabel";
			this.m_securityLabel.Size = new System.Drawing.Size(81, 13);
			this.m_securityLabel.TabIndex = 18;
			this.m_securityLabel.Text = "Authentication:";
			// 
			// LdapConnectionManagerForm
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.AcceptButton = this.btnOK;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(349, 311);
			this.Controls.Add(this.tabControl1);
			this.Controls.Add(this.btnHelp);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOK);
			this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "LdapConnectionManagerForm";
			this.Text = DisplayName;
			this.Load += delegate (object o, EventArgs e)
			{
				var enums = Enum.GetValues(typeof(LdapConnectionManager.AuthenticationTypes));
				object[] enumsCint = new object[enums.Length];
				enums.CopyTo(enumsCint, 0);

				m_connectionAuthType.Items.AddRange(enumsCint);

				ReadProperties();
			};

			this.m_connectionGroupBox.ResumeLayout(false);
			this.m_connectionGroupBox.PerformLayout();
			this.m_credentialsGroupBox.ResumeLayout(false);
			this.m_credentialsGroupBox.PerformLayout();
			this.tabControl1.ResumeLayout(false);
			this.generalTab.ResumeLayout(false);
			this.advancedTab.ResumeLayout(false);
			this.advancedTab.PerformLayout();
			this.ResumeLayout(false);
		}

		protected override bool IsValid()
		{
			bool isValid = true;

			string message = string.Empty;
			Control ctrl = null;

			if (!isValid)
			{
				UtilsUI.ShowException(message);
				ctrl.Focus();
			}

			return isValid;
		}

		/// <summary>
		/// Connect runs on m_connection through Task.Run, keeping the dialog responsive. Any
		/// exception's message replaces the success text.
		/// </summary>
		private async void BtnTest_Click(object sender, EventArgs e)
		{
			string message;

			try
			{
				{
					await System.Threading.Tasks.Task.Run(() => m_connection.Connect());
				}

				message = Res.Connections.ConnectionSuccess;
			}
			catch (Exception ex)
			{
				message = ex.Message;
			}

			MessageBox.Show(this, message, Text);
		}

		private void ReadProperties()
		{
			if (m_connection == null)
				return;

			m_serverHost.Text = m_connection.ServerHost;
			m_serverPort.Text = m_connection.ServerPort.ToString();
			m_serverUser.Text = m_connection.ServerUser;
			m_serverPassword.Text = m_connection.ServerPassword;
			m_serverTimeout.Text = m_connection.ServerTimeout.ToString();
			// The combo shows the enum name, for example "Kerberos".
			m_connectionAuthType.Text = m_connection.AuthenticationType.ToString();
		}

		/// <summary>
		/// Port and timeout are parsed with Convert.ToInt32, so text such as "" or "abc" throws
		/// FormatException.
		/// </summary>
		protected override void StoreProps()
		{
			if (m_connection == null)
				return;

			m_connection.ServerHost = m_serverHost.Text;
			m_connection.ServerPort = Convert.ToInt32(m_serverPort.Text);

			m_connection.ServerUser = m_serverUser.Text;
			m_connection.ServerPassword = m_serverPassword.Text;
			m_connection.ServerTimeout = Convert.ToInt32(m_serverTimeout.Text);

			m_connection.AuthenticationType = GetAuthenticationType();

			// The ConnectionString getter is read and its value discarded.
			_ = m_connection.ConnectionString;
		}

		/// <summary>
		/// An empty combo defaults to Kerberos; otherwise Enum.Parse maps the name back, for
		/// example "Kerberos" to AuthenticationTypes.Kerberos.
		/// </summary>
		private LdapConnectionManager.AuthenticationTypes GetAuthenticationType()
		{
			var type = LdapConnectionManager.AuthenticationTypes.Kerberos;

			if (!string.IsNullOrEmpty(m_connectionAuthType.Text))
				type = (LdapConnectionManager.AuthenticationTypes)Enum.Parse(typeof(LdapConnectionManager.AuthenticationTypes), m_connectionAuthType.Text);

			return type;
		}
	}
}
