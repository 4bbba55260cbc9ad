/*
 * Provides the dialog for editing a Dynamics AX connection: the constructor builds a two-tab form,
 * and its Load handler copies the edited connection (m_connection, held by the base form) into the
 * text boxes. StoreProps copies the fields back into a connection. The test button copies the
 * fields into a separate connection and connects on a worker thread, so a test never changes the
 * connection being edited.
 */
using System;
using System.Windows.Forms;
using System.Data.Common;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Microsoft.SqlServer.Dts.Runtime;
using Microsoft.SqlServer.Dts.Design;
using Microsoft.DataTransformationServices.Design;
using WelreRio.SqlServer.SSIS;

namespace WelreRio.SqlServer.SSIS
{
	[HelpContext("http://www.welrerio.com/ssis/dynamics-ax-connection")]
	sealed class AxConnectionManagerForm : BaseConnectionForm<WelreRio.Dynamics.AX.Connection>
	{
		/// <summary>
		/// ScaleByDpi comes after InitializeComponent so that it acts on controls that already
		/// exist.
		/// </summary>
		public AxConnectionManagerForm(ConnectionManager instance, IServiceProvider serviceProvider)
			: base(Res.Connections.DynamicsIcon, Res.Connections.AxBanner
				, OnLoadHandling.None
				, instance, serviceProvider)
		{
			InitializeComponent();
			ScaleByDpi();
		}

		/// <summary>
		/// The fields are filled from the Load handler wired at the end, not here, so a caller can
		/// set Connection after construction and before showing the form. Layout is suspended on
		/// each container during setup and resumed at the end, so positions are applied once.
		/// </summary>
		private void InitializeComponent()
		{
			btnOK = new Button();
			btnCancel = new Button();
			btnHelp = new Button();
			tabPage2 = new TabPage();
			tbxStatement = new TextBox();
			tbxConfig = new TextBox();
			tbxCompany = new TextBox();
			lblConfig = new Label();
			tbxObjectServer = new TextBox();
			lblObjectServer = new Label();
			lblServer = new Label();
			lblCompany = new Label();
			groupBox2 = new GroupBox();
			tbxProxyDomain = new TextBox();
			label6 = new Label();
			lblServerPort = new Label();
			label3 = new Label();
			tabPage1 = new TabPage();
			groupBox1 = new GroupBox();
			tbxUsername = new TextBox();
			label1 = new Label();
			btnTestConnection = new Button();
			tbxPassword = new TextBox();
			label2 = new Label();
			tabCtrl = new TabControl();
			tbxPasswordProxy = new TextBox();
			tbxServerProxy = new TextBox();
			tbxUsernameProxy = new TextBox();
			tabPage2.SuspendLayout();
			groupBox2.SuspendLayout();
			tabPage1.SuspendLayout();
			groupBox1.SuspendLayout();
			tabCtrl.SuspendLayout();
			SuspendLayout();
			// 
			// btnOK
			// 
			btnOK.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
			btnOK.DialogResult = DialogResult.OK;
			btnOK.Location = new System.Drawing.Point(149, 264);
			btnOK.Name = i.S.A.ha(1031300653);
			btnOK.Size = new System.Drawing.Size(75, 23);
			btnOK.TabIndex = 46;
			btnOK.Text = i.S.A.ha(1031300002);
			btnOK.UseVisualStyleBackColor = true;
			btnOK.Click += btnOK_Click;
			// 
			// btnCancel
			// 
			btnCancel.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Right)));
			btnCancel.DialogResult = DialogResult.Cancel;
			btnCancel.Location = new System.Drawing.Point(230, 264);
			btnCancel.Name = i.S.A.ha(1031299995);
			btnCancel.Size = new System.Drawing.Size(75, 23);
			btnCancel.TabIndex = 47;
			btnCancel.Text = i.S.A.ha(1031299979);
			btnCancel.UseVisualStyleBackColor = true;
			btnCancel.Click += btnCancel_Click;
			// 
			// btnHelp
			// 
			btnHelp.Anchor = ((AnchorStyles)((AnchorStyles.Bottom | AnchorStyles.Left)));
			btnHelp.Location = new System.Drawing.Point(10, 264);
			btnHelp.Name = i.S.A.ha(1031301382);
			btnHelp.Size = new System.Drawing.Size(75, 23);
			btnHelp.TabIndex = 45;
			btnHelp.Text = i.S.A.ha(1031300867);
			btnHelp.UseVisualStyleBackColor = true;
			btnHelp.Click += btnHelp_Click;
			// 
			// tabPage2
			// 
			tabPage2.Controls.Add(tbxStatement);
			tabPage2.Controls.Add(tbxConfig);
			tabPage2.Controls.Add(tbxCompany);
			tabPage2.Controls.Add(lblConfig);
			tabPage2.Controls.Add(tbxObjectServer);
			tabPage2.Controls.Add(lblObjectServer);
			tabPage2.Controls.Add(lblServer);
			tabPage2.Controls.Add(lblCompany);
			tabPage2.Controls.Add(groupBox2);
			tabPage2.Location = new System.Drawing.Point(4, 22);
			tabPage2.Name = i.S.A.ha(1031293174);
			tabPage2.Size = new System.Drawing.Size(287, 222);
			tabPage2.TabIndex = 2;
			tabPage2.Text = i.S.A.ha(1031293163);
			tabPage2.UseVisualStyleBackColor = true;
			// 
			// tbxStatement
			// 
			tbxStatement.Location = new System.Drawing.Point(237, 132);
			tbxStatement.Name = i.S.A.ha(1031293146);
			tbxStatement.Size = new System.Drawing.Size(40, 21);
			tbxStatement.TabIndex = 40;
			// 
			// tbxConfig
			// 
			tbxConfig.Location = new System.Drawing.Point(86, 186);
			tbxConfig.Name = i.S.A.ha(1031293129);
			tbxConfig.Size = new System.Drawing.Size(190, 21);
			tbxConfig.TabIndex = 44;
			// 
			// tbxCompany
			// 
			tbxCompany.Location = new System.Drawing.Point(64, 132);
			tbxCompany.Name = i.S.A.ha(1031293242);
			tbxCompany.Size = new System.Drawing.Size(112, 21);
			tbxCompany.TabIndex = 38;
			// 
			// lblConfig
			// 
			lblConfig.AutoSize = true;
			lblConfig.Location = new System.Drawing.Point(3, 189);
			lblConfig.Name = i.S.A.ha(1031293220);
			lblConfig.Size = new System.Drawing.Size(76, 13);
			lblConfig.TabIndex = 43;
			lblConfig.Text = i.S.A.ha(1031293210);
			// 
			// tbxObjectServer
			// 
			tbxObjectServer.Location = new System.Drawing.Point(86, 159);
			tbxObjectServer.Name = i.S.A.ha(1031293191);
			tbxObjectServer.Size = new System.Drawing.Size(190, 21);
			tbxObjectServer.TabIndex = 42;
			// 
			// lblObjectServer
			// 
			lblObjectServer.AutoSize = true;
			lblObjectServer.Location = new System.Drawing.Point(3, 162);
			lblObjectServer.Name = i.S.A.ha(1031293300);
			lblObjectServer.Size = new System.Drawing.Size(78, 13);
			lblObjectServer.TabIndex = 41;
			lblObjectServer.Text = i.S.A.ha(1031293290);
			// 
			// lblServer
			// 
			lblServer.AutoSize = true;
			lblServer.Location = new System.Drawing.Point(177, 135);
			lblServer.Name = i.S.A.ha(1031293271);
			lblServer.Size = new System.Drawing.Size(58, 13);
			lblServer.TabIndex = 39;
			lblServer.Text = i.S.A.ha(1031293253);
			// 
			// lblCompany
			// 
			lblCompany.AutoSize = true;
			lblCompany.Location = new System.Drawing.Point(3, 135);
			lblCompany.Name = i.S.A.ha(1031292463);
			lblCompany.Size = new System.Drawing.Size(56, 13);
			lblCompany.TabIndex = 37;
			lblCompany.Text = i.S.A.ha(1031293365);
			// 
			// groupBox2
			// 
			groupBox2.Controls.Add(tbxProxyDomain);
			groupBox2.Controls.Add(label6);
			groupBox2.Controls.Add(tbxServerProxy);
			groupBox2.Controls.Add(lblServerPort);
			groupBox2.Controls.Add(tbxPasswordProxy);
			groupBox2.Controls.Add(label3);
			groupBox2.Location = new System.Drawing.Point(3, 10);
			groupBox2.Name = i.S.A.ha(1031293348);
			groupBox2.Size = new System.Drawing.Size(273, 110);
			groupBox2.TabIndex = 30;
			groupBox2.TabStop = false;
			groupBox2.Text = i.S.A.ha(1031293332);
			// 
			// tbxProxyDomain
			// 
			tbxProxyDomain.Location = new System.Drawing.Point(83, 79);
			tbxProxyDomain.Name = i.S.A.ha(1031293438);
			tbxProxyDomain.Size = new System.Drawing.Size(170, 21);
			tbxProxyDomain.TabIndex = 36;
			// 
			// label6
			// 
			label6.AutoSize = true;
			label6.Location = new System.Drawing.Point(10, 82);
			label6.Name = i.S.A.ha(1031300565);
			label6.Size = new System.Drawing.Size(46, 13);
			label6.TabIndex = 35;
			label6.Text = i.S.A.ha(1031293412);
			// 
			// lblServerPort
			// 
			lblServerPort.AutoSize = true;
			lblServerPort.Location = new System.Drawing.Point(10, 55);
			lblServerPort.Name = i.S.A.ha(1031291267);
			lblServerPort.Size = new System.Drawing.Size(57, 13);
			lblServerPort.TabIndex = 33;
			lblServerPort.Text = i.S.A.ha(1031301604);
			// 
			// label3
			// 
			label3.AutoSize = true;
			label3.Location = new System.Drawing.Point(10, 25);
			label3.Name = i.S.A.ha(1031301205);
			label3.Size = new System.Drawing.Size(62, 13);
			label3.TabIndex = 31;
			label3.Text = i.S.A.ha(1031302709);
			// 
			// tabPage1
			// 
			tabPage1.Controls.Add(groupBox1);
			tabPage1.Location = new System.Drawing.Point(4, 22);
			tabPage1.Name = i.S.A.ha(1031302679);
			tabPage1.Padding = new Padding(3);
			tabPage1.Size = new System.Drawing.Size(287, 222);
			tabPage1.TabIndex = 0;
			tabPage1.Text = i.S.A.ha(1031302663);
			tabPage1.UseVisualStyleBackColor = true;
			// 
			// groupBox1
			// 
			groupBox1.Anchor = ((AnchorStyles)((AnchorStyles.Top | AnchorStyles.Left | AnchorStyles.Right)));
			groupBox1.Controls.Add(tbxPassword);
			groupBox1.Controls.Add(label2);
			groupBox1.Controls.Add(btnTestConnection);
			groupBox1.Controls.Add(tbxUsername);
			groupBox1.Controls.Add(label1);
			groupBox1.Location = new System.Drawing.Point(5, 5);
			groupBox1.Name = i.S.A.ha(1031301634);
			groupBox1.Size = new System.Drawing.Size(276, 205);
			groupBox1.TabIndex = 3;
			groupBox1.TabStop = false;
			groupBox1.Text = i.S.A.ha(1031302032);
			// 
			// tbxUsername
			// 
			tbxUsername.Location = new System.Drawing.Point(88, 37);
			tbxUsername.Name = i.S.A.ha(1031301434);
			tbxUsername.Size = new System.Drawing.Size(170, 21);
			tbxUsername.TabIndex = 8;
			// 
			// label1
			// 
			label1.AutoSize = true;
			label1.Location = new System.Drawing.Point(15, 40);
			label1.Name = i.S.A.ha(1031301415);
			label1.Size = new System.Drawing.Size(62, 13);
			label1.TabIndex = 7;
			label1.Text = i.S.A.ha(1031302709);
			// 
			// btnTestConnection
			// 
			btnTestConnection.Location = new System.Drawing.Point(161, 165);
			btnTestConnection.Name = i.S.A.ha(1031301151);
			btnTestConnection.Size = new System.Drawing.Size(102, 23);
			btnTestConnection.TabIndex = 15;
			btnTestConnection.Text = i.S.A.ha(1031301127);
			btnTestConnection.UseVisualStyleBackColor = true;
			btnTestConnection.Click += OnTestConnection;
			// 
			// tbxPassword
			// 
			tbxPassword.Location = new System.Drawing.Point(88, 67);
			tbxPassword.Name = i.S.A.ha(1031293402);
			tbxPassword.Size = new System.Drawing.Size(170, 21);
			tbxPassword.TabIndex = 10;
			// 
			// label2
			// 
			label2.AutoSize = true;
			label2.Location = new System.Drawing.Point(15, 70);
			label2.Name = i.S.A.ha(1031301338);
			label2.Size = new System.Drawing.Size(46, 13);
			label2.TabIndex = 9;
			label2.Text = i.S.A.ha(1031293412);
			// 
			// tabCtrl
			// 
			tabCtrl.Anchor = ((AnchorStyles)((((AnchorStyles.Top | AnchorStyles.Bottom | AnchorStyles.Left) 
				| AnchorStyles.Right))));
			tabCtrl.Controls.Add(tabPage1);
			tabCtrl.Controls.Add(tabPage2);
			tabCtrl.Location = new System.Drawing.Point(10, 10);
			tabCtrl.Name = i.S.A.ha(1031302694);
			tabCtrl.SelectedIndex = 0;
			tabCtrl.Size = new System.Drawing.Size(295, 248);
			tabCtrl.TabIndex = 0;
			// 
			// tbxPasswordProxy
			// 
			tbxPasswordProxy.Location = new System.Drawing.Point(83, 52);
			tbxPasswordProxy.Name = i.S.A.ha(1031302053);
			tbxPasswordProxy.Size = new System.Drawing.Size(170, 20);
			tbxPasswordProxy.TabIndex = 34;
			tbxPasswordProxy.UseSystemPasswordChar = true;
			// 
			// tbxServerProxy
			// 
			tbxServerProxy.Location = new System.Drawing.Point(83, 22);
			tbxServerProxy.Name = i.S.A.ha(1031301588);
			tbxServerProxy.Size = new System.Drawing.Size(170, 20);
			tbxServerProxy.TabIndex = 32;
			// 
			// tbxUsernameProxy
			// 
			tbxUsernameProxy.Location = new System.Drawing.Point(18, 36);
			tbxUsernameProxy.Name = i.S.A.ha(1031301542);
			tbxUsernameProxy.Size = new System.Drawing.Size(219, 20);
			tbxUsernameProxy.TabIndex = 27;
			// 
			// AxConnectionManagerForm
			// 
			AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			AutoScaleMode = AutoScaleMode.Font;
			AcceptButton = btnOK;
			CancelButton = btnCancel;
			ClientSize = new System.Drawing.Size(314, 294);
			Controls.Add(tabCtrl);
			Controls.Add(btnHelp);
			Controls.Add(btnCancel);
			Controls.Add(btnOK);
			Font = new System.Drawing.Font(i.S.A.ha(1031299635), 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			FormBorderStyle = FormBorderStyle.FixedSingle;
			MaximizeBox = false;
			MinimizeBox = false;
			Name = i.S.A.ha(1031293377);
			Text = DisplayName;

			Load += (sender, e) => { DisplayConnectionData(); };
			tabPage2.ResumeLayout(false);
			tabPage2.PerformLayout();
			groupBox2.ResumeLayout(false);
			groupBox2.PerformLayout();
			tabPage1.ResumeLayout(false);
			groupBox1.ResumeLayout(false);
			groupBox1.PerformLayout();
			tabCtrl.ResumeLayout(false);
			ResumeLayout(false);
		}

		/// <summary>
		/// Every set of field values counts as valid.
		/// </summary>
		protected override bool IsValid()
		{
			return true;
		}

		/// <summary>
		/// The handler is async void, so Connect runs on a thread-pool thread while the form stays
		/// responsive. Any exception from Connect is rethrown at the await and caught below, and
		/// the message box then shows on the UI thread.
		/// </summary>
		async void OnTestConnection(object sender, EventArgs e)
		{
			string message = null;
			// Writing the fields into this connection instead of m_connection keeps the test's
			// values away from the connection being edited.
			var independentConnection = (WelreRio.Dynamics.AX.Connection)UtilsUI.AcquireIndependentConnection(ConnectionManager);
			// The separate connection takes the values currently in the fields.
			StoreProps(independentConnection);
			try
			{
				await Task.Run(() => { independentConnection.Connect(); });
			}
			catch (Exception ex)
			{
				message = ex.Message;
			}

			// A null message means Connect returned without throwing.
			if (message == null)
			{
				MessageBox.Show(Res.Connections.TestConnectionSucceed, Res.Connections.AxDisplayName
					, MessageBoxButtons.OK, MessageBoxIcon.Information);
			}
			else
			{
				MessageBox.Show(message, Res.Connections.AxDisplayName
					, MessageBoxButtons.OK, MessageBoxIcon.Error);
			}
		}

		/// <summary>
		/// If no connection is set, the fields stay empty.
		/// </summary>
		private void DisplayConnectionData()
		{
			if (m_connection == null)
				return;

			tbxUsername.Text = m_connection.ServerUser;
			tbxPassword.Text = m_connection.ServerDomain;

			tbxServerProxy.Text = m_connection.ProxyUser;
			tbxPasswordProxy.Text = m_connection.ProxyPassword;
			tbxProxyDomain.Text = m_connection.ProxyDomain;

			tbxCompany.Text = m_connection.Company;
			tbxStatement.Text = m_connection.Language;
			tbxObjectServer.Text = m_connection.ObjectServer;
			tbxConfig.Text = m_connection.Configuration;
		}

		/// <summary>
		/// Does nothing when no connection is set.
		/// </summary>
		protected override void StoreProps()
		{
			if (m_connection == null)
				return;

			StoreProps(m_connection);

			var connectionString = m_connection.ConnectionString;
		}

		/// <summary>
		/// Writes the fields' values to a connection: the one being edited, or the test's separate
		/// one.
		/// </summary>
		private void StoreProps(WelreRio.Dynamics.AX.Connection connection)
		{
			connection.ServerUser = tbxUsername.Text;
			connection.ServerDomain = tbxPassword.Text;

			connection.ProxyUser = tbxServerProxy.Text;
			connection.ProxyPassword = tbxPasswordProxy.Text;
			connection.ProxyDomain = tbxProxyDomain.Text;

			connection.Company = tbxCompany.Text;
			connection.Language = tbxStatement.Text;
			connection.ObjectServer = tbxObjectServer.Text;
			connection.Configuration = tbxConfig.Text;
		}

		#region Controls declaration

		/// <summary>
		/// InitializeComponent creates these controls, and DisplayConnectionData and StoreProps
		/// read and write the text boxes.
		/// </summary>
		Button btnOK;
		Button btnCancel;
		Button btnHelp;
		TabPage tabPage2;
		TextBox tbxPasswordProxy;
		TextBox tbxProxyDomain;
		Label lblServer;
		Label lblCompany;
		GroupBox groupBox2;
		TextBox tbxServerProxy;
		TextBox tbxUsernameProxy;
		Label label6;
		Label lblServerPort;
		Label label3;
		TextBox tbxStatement;
		TextBox tbxConfig;
		TextBox tbxCompany;
		Label lblConfig;
		TextBox tbxObjectServer;
		Label lblObjectServer;
		TabPage tabPage1;
		GroupBox groupBox1;
		TextBox tbxUsername;
		Label label1;
		Button btnTestConnection;
		TextBox tbxPassword;
		Label label2;
		TabControl tabCtrl;
		#endregion
	}
}
