/*
 * Edits a SharePoint connection in a two-tab dialog. The server tab holds the deployment type,
 * host, credentials, timeout and default-folder button. The proxy tab holds host, port,
 * credentials and bypass rules. LoadProps fills the controls from the connection when the form
 * loads, and StoreProps writes them back. The browse and default-folder buttons both push the
 * current edits through StoreProps, then open a separate connection built from the resulting
 * connection string and show a dialog against it.
 */
using Microsoft.SqlServer.Dts.Design;
using Microsoft.SqlServer.Dts.Runtime;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Threading.Tasks;
using System.Windows.Forms;
using i.S;

namespace WelreRio.SqlServer.SSIS
{
	[HelpContext("http://www.vendor.example/ssis/sharepoint-connection")]
	internal sealed class SharePointConnectionManagerForm : BaseConnectionForm<WelreRio.SharePoint.Connection>
	{
		private System.Windows.Forms.Button btnDefFolder;

		private System.Windows.Forms.Button btnOK;

		private System.Windows.Forms.Button btnBrowse;

		private System.Windows.Forms.TabPage tabProxy;

		private System.Windows.Forms.GroupBox grpProxyAdvanced;

		private System.Windows.Forms.NumericUpDown udPort;

		private System.Windows.Forms.Label lblPort;

		private System.Windows.Forms.TextBox txtProxyHost;

		private System.Windows.Forms.Label lblProxyHost;

		private System.Windows.Forms.GroupBox grpProxyCredentials;

		private System.Windows.Forms.TextBox txtProxyPassword;

		private System.Windows.Forms.Label lblProxyPassword;

		private System.Windows.Forms.TextBox txtProxyUserName;

		private System.Windows.Forms.Label lblProxyUserName;

		private System.Windows.Forms.TabPage tabSharePoint;

		private System.Windows.Forms.GroupBox grpServerAdvanced;

		private System.Windows.Forms.NumericUpDown udTimeout;

		private System.Windows.Forms.Label lblTimeout;

		private System.Windows.Forms.Button btnCancel;

		private System.Windows.Forms.GroupBox grpServerCredentials;

		private System.Windows.Forms.TextBox txtServerPassword;

		private System.Windows.Forms.Label lblServerPassword;

		private System.Windows.Forms.TextBox txtServerUserName;

		private System.Windows.Forms.Label lblServerUserName;

		private System.Windows.Forms.TabControl tabMain;

		private System.Windows.Forms.GroupBox grpCredN;

		private System.Windows.Forms.Label lblDepST;

		private System.Windows.Forms.Label lblServerHost;

		private System.Windows.Forms.Label lblServerAuth;

		private System.Windows.Forms.TextBox txtServerHost;

		private System.Windows.Forms.Label label2;

		private System.Windows.Forms.ComboBox cBxDeployST;

		private System.Windows.Forms.TextBox txtBypassList;

		private System.Windows.Forms.Label label15;

		private System.Windows.Forms.CheckBox ckBypassLocal;

		private System.Windows.Forms.Button btnHelp;

		private System.Windows.Forms.ToolTip tlTipBrowse;

		public SharePointConnectionManagerForm(ConnectionManager connection, IServiceProvider serviceProvider) : base(Res.Connections.SharePointIcon, Res.Connections.SharePointBanner, BaseForm.OnLoadHandling.AutoScale, connection, serviceProvider)
		{
			this.InitializeComponent();
			this.btnBrowse.Image = new Bitmap(Res.FileTransferUI.Dir.ToBitmap(), 16, 16);
			this.tlTipBrowse.SetToolTip(this.btnBrowse, A.ha(1031354292));
			// Index 0 is only a starting choice; Form_Load replaces it with the connection's
			// stored deployment type.
			this.cBxDeployST.SelectedIndex = 0;
		}

		/// <summary>
		/// Besides the layout, this wires the browse button to a handler with four steps. It saves
		/// the original connection string and pushes the form's values with StoreProps. It then
		/// browses through a separate connection built from that string. In finally, it closes that
		/// connection and restores the original string, so browsing leaves no unaccepted edits
		/// behind. The deployment list has two items whose indices serve as DeploymentType values.
		/// udPort allows 0 to 65535 and udTimeout allows 0 to 3600.
		/// </summary>
		private void InitializeComponent()
		{
			this.btnOK = new Button();
			this.btnCancel = new Button();
			this.btnHelp = new Button();
			this.btnBrowse = new Button();
			this.tabProxy = new TabPage();
			this.grpProxyAdvanced = new GroupBox();
			this.udPort = new NumericUpDown();
			this.lblPort = new Label();
			this.txtProxyHost = new TextBox();
			this.lblProxyHost = new Label();
			this.grpProxyCredentials = new GroupBox();
			this.txtProxyPassword = new TextBox();
			this.lblProxyPassword = new Label();
			this.txtProxyUserName = new TextBox();
			this.lblProxyUserName = new Label();
			this.tabSharePoint = new TabPage();
			this.cBxDeployST = new ComboBox();
			this.lblDepST = new Label();
			this.grpServerAdvanced = new GroupBox();
			this.txtBypassList = new TextBox();
			this.label15 = new Label();
			this.ckBypassLocal = new CheckBox();
			this.udTimeout = new NumericUpDown();
			this.lblTimeout = new Label();
			this.btnDefFolder = new Button();
			this.grpCredN = new GroupBox();
			this.txtServerPassword = new TextBox();
			this.lblServerPassword = new Label();
			this.txtServerUserName = new TextBox();
			this.lblServerUserName = new Label();
			this.tabMain = new TabControl();
			this.grpServerCredentials = new GroupBox();
			this.txtServerHost = new TextBox();
			this.lblServerHost = new Label();
			this.lblServerAuth = new Label();
			this.label2 = new Label();
			this.tlTipBrowse = new ToolTip();
			this.tabProxy.SuspendLayout();
			this.grpProxyAdvanced.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)this.udPort).BeginInit();
			this.grpProxyCredentials.SuspendLayout();
			this.tabSharePoint.SuspendLayout();
			this.grpServerAdvanced.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)this.udTimeout).BeginInit();
			this.grpCredN.SuspendLayout();
			this.tabMain.SuspendLayout();
			this.grpServerCredentials.SuspendLayout();
			base.SuspendLayout();
			this.btnOK.Anchor = AnchorStyles.Right | AnchorStyles.Bottom;
			this.btnOK.DialogResult = DialogResult.OK;
			this.btnOK.Location = new Point(104, 294);
			this.btnOK.Name = A.ha(1031300653);
			this.btnOK.Size = new Size(75, 23);
			this.btnOK.TabIndex = 51;
			this.btnOK.Text = A.ha(1031300002);
			this.btnOK.UseVisualStyleBackColor = true;
			this.btnOK.Click += new EventHandler(this.btnOK_Click);
			this.btnCancel.Anchor = AnchorStyles.Right | AnchorStyles.Bottom;
			this.btnCancel.DialogResult = DialogResult.Cancel;
			this.btnCancel.Location = new Point(185, 294);
			this.btnCancel.Name = A.ha(1031299995);
			this.btnCancel.Size = new Size(75, 23);
			this.btnCancel.TabIndex = 52;
			this.btnCancel.Text = A.ha(1031299979);
			this.btnCancel.UseVisualStyleBackColor = true;
			this.btnCancel.Click += new EventHandler(this.btnCancel_Click);
			this.btnHelp.Anchor = AnchorStyles.Right | AnchorStyles.Bottom;
			this.btnHelp.Location = new Point(266, 294);
			this.btnHelp.Name = A.ha(1031301382);
			this.btnHelp.Size = new Size(75, 23);
			this.btnHelp.TabIndex = 50;
			this.btnHelp.Text = A.ha(1031300867);
			this.btnHelp.UseVisualStyleBackColor = true;
			this.btnHelp.Click += new EventHandler(this.btnHelp_Click);
			this.btnBrowse.Anchor = AnchorStyles.Left | AnchorStyles.Bottom;
			this.btnBrowse.Location = new Point(10, 294);
			this.btnBrowse.Name = A.ha(1031329984);
			this.btnBrowse.Size = new Size(26, 23);
			this.btnBrowse.TabIndex = 53;
			this.btnBrowse.UseVisualStyleBackColor = true;
			this.btnBrowse.Click += new EventHandler((object sender, EventArgs e) => {
				string originalConnectionString = base.m_connection.ConnectionString;
				WelreRio.SharePoint.Connection independentConnection = null;
				try
				{
					this.StoreProps();
					independentConnection = (WelreRio.SharePoint.Connection)UtilsUI.AcquireIndependentConnection(this.ConnectionManager);
					independentConnection.ConnectionString = base.m_connection.m_connectionString;
					using (FtpBrowse ftpBrowse = new FtpBrowse((IFtpClient)(object)((BaseConnection)independentConnection).Connect()))
					{
						ftpBrowse.Text = A.ha(1031344521);
						ftpBrowse.SelectedLocation = A.ha(1031330339);
						ftpBrowse.ShowDialog(this);
					}
				}
				catch (Exception ex)
				{
					UtilsUI.ShowException(ex);
				}
				finally
				{
					((BaseConnection)independentConnection)?.Close();
					base.m_connection.ConnectionString = originalConnectionString;
				}
			});
			this.tabProxy.Controls.Add(this.grpProxyAdvanced);
			this.tabProxy.Location = new Point(4, 22);
			this.tabProxy.Name = A.ha(1031302772);
			this.tabProxy.Size = new Size(323, 252);
			this.tabProxy.TabIndex = 2;
			this.tabProxy.Text = A.ha(1031302763);
			this.tabProxy.UseVisualStyleBackColor = true;
			this.grpProxyAdvanced.Controls.Add(this.txtBypassList);
			this.grpProxyAdvanced.Controls.Add(this.label15);
			this.grpProxyAdvanced.Controls.Add(this.ckBypassLocal);
			this.grpProxyAdvanced.Controls.Add(this.udPort);
			this.grpProxyAdvanced.Controls.Add(this.lblPort);
			this.grpProxyAdvanced.Controls.Add(this.txtProxyHost);
			this.grpProxyAdvanced.Controls.Add(this.lblProxyHost);
			this.grpProxyAdvanced.Controls.Add(this.grpProxyCredentials);
			this.grpProxyAdvanced.Location = new Point(5, 15);
			this.grpProxyAdvanced.Name = A.ha(1031301492);
			this.grpProxyAdvanced.Size = new Size(309, 220);
			this.grpProxyAdvanced.TabIndex = 26;
			this.grpProxyAdvanced.TabStop = false;
			this.grpProxyAdvanced.Text = A.ha(1031277455);
			this.udPort.Location = new Point(243, 36);
			this.udPort.Maximum = new decimal(new int[]
			{
				65535,
				0,
				0,
				0
			});
			this.udPort.Name = A.ha(1031277558);
			this.udPort.Size = new Size(48, 21);
			this.udPort.TabIndex = 29;
			this.lblPort.AutoSize = true;
			this.lblPort.Location = new Point(240, 20);
			this.lblPort.Name = A.ha(1031300565);
			this.lblPort.Size = new Size(31, 13);
			this.lblPort.TabIndex = 28;
			this.lblPort.Text = A.ha(1031301554);
			this.txtProxyHost.Location = new Point(18, 36);
			this.txtProxyHost.Name = A.ha(1031301542);
			this.txtProxyHost.Size = new Size(219, 21);
			this.txtProxyHost.TabIndex = 27;
			this.lblProxyHost.AutoSize = true;
			this.lblProxyHost.Location = new Point(15, 20);
			this.lblProxyHost.Name = A.ha(1031292463);
			this.lblProxyHost.Size = new Size(33, 13);
			this.lblProxyHost.TabIndex = 26;
			this.lblProxyHost.Text = A.ha(1031301278);
			this.grpProxyCredentials.Controls.Add(this.txtProxyPassword);
			this.grpProxyCredentials.Controls.Add(this.lblProxyPassword);
			this.grpProxyCredentials.Controls.Add(this.txtProxyUserName);
			this.grpProxyCredentials.Controls.Add(this.lblProxyUserName);
			this.grpProxyCredentials.Location = new Point(18, 63);
			this.grpProxyCredentials.Name = A.ha(1031293348);
			this.grpProxyCredentials.Size = new Size(273, 90);
			this.grpProxyCredentials.TabIndex = 30;
			this.grpProxyCredentials.TabStop = false;
			this.grpProxyCredentials.Text = A.ha(1031301250);
			this.txtProxyPassword.Location = new Point(83, 52);
			this.txtProxyPassword.Name = A.ha(1031302053);
			this.txtProxyPassword.Size = new Size(170, 21);
			this.txtProxyPassword.TabIndex = 34;
			this.txtProxyPassword.UseSystemPasswordChar = true;
			this.lblProxyPassword.AutoSize = true;
			this.lblProxyPassword.Location = new Point(10, 55);
			this.lblProxyPassword.Name = A.ha(1031291267);
			this.lblProxyPassword.Size = new Size(57, 13);
			this.lblProxyPassword.TabIndex = 33;
			this.lblProxyPassword.Text = A.ha(1031301604);
			this.txtProxyUserName.Location = new Point(83, 22);
			this.txtProxyUserName.Name = A.ha(1031301588);
			this.txtProxyUserName.Size = new Size(170, 21);
			this.txtProxyUserName.TabIndex = 32;
			this.lblProxyUserName.AutoSize = true;
			this.lblProxyUserName.Location = new Point(10, 25);
			this.lblProxyUserName.Name = A.ha(1031301205);
			this.lblProxyUserName.Size = new Size(62, 13);
			this.lblProxyUserName.TabIndex = 31;
			this.lblProxyUserName.Text = A.ha(1031302709);
			this.tabSharePoint.Controls.Add(this.cBxDeployST);
			this.tabSharePoint.Controls.Add(this.lblDepST);
			this.tabSharePoint.Controls.Add(this.grpServerAdvanced);
			this.tabSharePoint.Location = new Point(4, 22);
			this.tabSharePoint.Name = A.ha(1031302679);
			this.tabSharePoint.Padding = new Padding(3);
			this.tabSharePoint.Size = new Size(323, 252);
			this.tabSharePoint.TabIndex = 0;
			this.tabSharePoint.Text = A.ha(1031302663);
			this.tabSharePoint.UseVisualStyleBackColor = true;
			this.cBxDeployST.DropDownStyle = ComboBoxStyle.DropDownList;
			this.cBxDeployST.FormattingEnabled = true;
			this.cBxDeployST.Items.AddRange(new object[]
			{
				A.ha(1031276805),
				A.ha(1031324881)
			});
			this.cBxDeployST.Location = new Point(80, 8);
			this.cBxDeployST.Name = A.ha(1031277507);
			this.cBxDeployST.Size = new Size(94, 21);
			this.cBxDeployST.TabIndex = 2;
			this.lblDepST.AutoSize = true;
			this.lblDepST.Location = new Point(6, 11);
			this.lblDepST.Name = A.ha(1031301565);
			this.lblDepST.Size = new Size(68, 13);
			this.lblDepST.TabIndex = 1;
			this.lblDepST.Text = A.ha(1031276585);
			this.grpServerAdvanced.Controls.Add(this.txtServerHost);
			this.grpServerAdvanced.Controls.Add(this.lblServerHost);
			this.grpServerAdvanced.Controls.Add(this.udTimeout);
			this.grpServerAdvanced.Controls.Add(this.lblTimeout);
			this.grpServerAdvanced.Controls.Add(this.btnDefFolder);
			this.grpServerAdvanced.Controls.Add(this.grpCredN);
			this.grpServerAdvanced.Location = new Point(5, 38);
			this.grpServerAdvanced.Name = A.ha(1031301634);
			this.grpServerAdvanced.Size = new Size(309, 205);
			this.grpServerAdvanced.TabIndex = 3;
			this.grpServerAdvanced.TabStop = false;
			this.grpServerAdvanced.Text = A.ha(1031302032);
			this.txtBypassList.Location = new Point(133, 187);
			this.txtBypassList.Name = A.ha(1031276694);
			this.txtBypassList.Size = new Size(158, 21);
			this.txtBypassList.TabIndex = 40;
			this.label15.AutoSize = true;
			this.label15.Location = new Point(15, 190);
			this.label15.Name = A.ha(1031276554);
			this.label15.Size = new Size(114, 13);
			this.label15.TabIndex = 39;
			this.label15.Text = A.ha(1031276792);
			this.ckBypassLocal.AutoSize = true;
			this.ckBypassLocal.Location = new Point(18, 163);
			this.ckBypassLocal.Name = A.ha(1031276764);
			this.ckBypassLocal.Size = new Size(153, 17);
			this.ckBypassLocal.TabIndex = 38;
			this.ckBypassLocal.Text = A.ha(1031276741);
			this.ckBypassLocal.UseVisualStyleBackColor = true;
			this.udTimeout.Location = new Point(105, 168);
			this.udTimeout.Maximum = new decimal(new int[]
			{
				3600,
				0,
				0,
				0
			});
			this.udTimeout.Name = A.ha(1031276634);
			this.udTimeout.Size = new Size(60, 21);
			this.udTimeout.TabIndex = 14;
			this.lblTimeout.AutoSize = true;
			this.lblTimeout.Location = new Point(15, 170);
			this.lblTimeout.Name = A.ha(1031293220);
			this.lblTimeout.Size = new Size(85, 13);
			this.lblTimeout.TabIndex = 13;
			this.lblTimeout.Text = A.ha(1031301194);
			this.btnDefFolder.Location = new Point(189, 168);
			this.btnDefFolder.Name = A.ha(1031301151);
			this.btnDefFolder.Size = new Size(102, 23);
			this.btnDefFolder.TabIndex = 15;
			this.btnDefFolder.Text = A.ha(1031301127);
			this.btnDefFolder.UseVisualStyleBackColor = true;
			this.btnDefFolder.Click += new EventHandler(this.btnDefFolder_Click);
			this.grpCredN.Controls.Add(this.txtServerPassword);
			this.grpCredN.Controls.Add(this.lblServerPassword);
			this.grpCredN.Controls.Add(this.txtServerUserName);
			this.grpCredN.Controls.Add(this.lblServerUserName);
			this.grpCredN.Location = new Point(18, 68);
			this.grpCredN.Name = A.ha(1031301266);
			this.grpCredN.Size = new Size(273, 90);
			this.grpCredN.TabIndex = 6;
			this.grpCredN.TabStop = false;
			this.grpCredN.Text = A.ha(1031301250);
			this.txtServerPassword.Location = new Point(83, 52);
			this.txtServerPassword.Name = A.ha(1031301358);
			this.txtServerPassword.Size = new Size(170, 21);
			this.txtServerPassword.TabIndex = 10;
			this.txtServerPassword.UseSystemPasswordChar = true;
			this.lblServerPassword.AutoSize = true;
			this.lblServerPassword.Location = new Point(10, 55);
			this.lblServerPassword.Name = A.ha(1031301338);
			this.lblServerPassword.Size = new Size(57, 13);
			this.lblServerPassword.TabIndex = 9;
			this.lblServerPassword.Text = A.ha(1031301604);
			this.txtServerUserName.Location = new Point(83, 22);
			this.txtServerUserName.Name = A.ha(1031301434);
			this.txtServerUserName.Size = new Size(170, 21);
			this.txtServerUserName.TabIndex = 8;
			this.lblServerUserName.AutoSize = true;
			this.lblServerUserName.Location = new Point(10, 25);
			this.lblServerUserName.Name = A.ha(1031301415);
			this.lblServerUserName.Size = new Size(62, 13);
			this.lblServerUserName.TabIndex = 7;
			this.lblServerUserName.Text = A.ha(1031302709);
			this.tabMain.Anchor = ((AnchorStyles.Right | AnchorStyles.Left) | AnchorStyles.Top | AnchorStyles.Bottom);
			this.tabMain.Controls.Add(this.tabSharePoint);
			this.tabMain.Controls.Add(this.tabProxy);
			this.tabMain.Location = new Point(10, 10);
			this.tabMain.Name = A.ha(1031302694);
			this.tabMain.SelectedIndex = 0;
			this.tabMain.Size = new Size(331, 278);
			this.tabMain.TabIndex = 0;
			this.grpServerCredentials.Controls.Add(this.lblServerAuth);
			this.grpServerCredentials.Controls.Add(this.label2);
			this.grpServerCredentials.Location = new Point(18, 63);
			this.grpServerCredentials.Name = A.ha(1031301511);
			this.grpServerCredentials.Size = new Size(273, 90);
			this.grpServerCredentials.TabIndex = 30;
			this.grpServerCredentials.TabStop = false;
			this.grpServerCredentials.Text = A.ha(1031301250);
			this.txtServerHost.Location = new Point(18, 41);
			this.txtServerHost.Name = A.ha(1031301297);
			this.txtServerHost.Size = new Size(273, 21);
			this.txtServerHost.TabIndex = 5;
			this.lblServerHost.AutoSize = true;
			this.lblServerHost.Location = new Point(15, 25);
			this.lblServerHost.Name = A.ha(1031293300);
			this.lblServerHost.Size = new Size(43, 13);
			this.lblServerHost.TabIndex = 4;
			this.lblServerHost.Text = A.ha(1031276644);
			this.lblServerAuth.AutoSize = true;
			this.lblServerAuth.Location = new Point(10, 55);
			this.lblServerAuth.Name = A.ha(1031301623);
			this.lblServerAuth.Size = new Size(56, 13);
			this.lblServerAuth.TabIndex = 33;
			this.lblServerAuth.Text = A.ha(1031301604);
			this.label2.AutoSize = true;
			this.label2.Location = new Point(10, 25);
			this.label2.Name = A.ha(1031301568);
			this.label2.Size = new Size(61, 13);
			this.label2.TabIndex = 31;
			this.label2.Text = A.ha(1031302709);
			base.AutoScaleDimensions = new SizeF(6f, 13f);
			base.AutoScaleMode = AutoScaleMode.Font;
			base.AcceptButton = this.btnOK;
			base.CancelButton = this.btnCancel;
			base.ClientSize = new Size(350, 324);
			base.Controls.Add(this.tabMain);
			base.Controls.Add(this.btnHelp);
			base.Controls.Add(this.btnCancel);
			base.Controls.Add(this.btnOK);
			base.Controls.Add(this.btnBrowse);
			this.Font = new Font(A.ha(1031299635), 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
			base.FormBorderStyle = FormBorderStyle.FixedSingle;
			base.MaximizeBox = false;
			base.MinimizeBox = false;
			base.Name = A.ha(1031344563);
			this.Text = this.DisplayName;
			base.Load += new EventHandler(this.Form_Load);
			this.tabProxy.ResumeLayout(false);
			this.grpProxyAdvanced.ResumeLayout(false);
			this.grpProxyAdvanced.PerformLayout();
			((System.ComponentModel.ISupportInitialize)this.udPort).EndInit();
			this.grpProxyCredentials.ResumeLayout(false);
			this.grpProxyCredentials.PerformLayout();
			this.tabSharePoint.ResumeLayout(false);
			this.tabSharePoint.PerformLayout();
			this.grpServerAdvanced.ResumeLayout(false);
			this.grpServerAdvanced.PerformLayout();
			((System.ComponentModel.ISupportInitialize)this.udTimeout).EndInit();
			this.grpCredN.ResumeLayout(false);
			this.grpCredN.PerformLayout();
			this.tabMain.ResumeLayout(false);
			this.grpServerCredentials.ResumeLayout(false);
			this.grpServerCredentials.PerformLayout();
			base.ResumeLayout(false);
		}

		private void Form_Load(object sender, EventArgs e)
		{
			this.LoadProps();
		}

		/// <summary>
		/// The host is always required. Only when deployment index 1 is chosen must the user name
		/// pass Utils.CheckEmail and the password be non-empty. For example, a host is set, index 1
		/// is chosen and the password is empty: the check fails on the password, shows
		/// InvalidServerPwd and focuses that box. Each failing branch sets control, so Focus is
		/// never called on null.
		/// </summary>
		protected override bool IsValid()
		{
			bool result = false;
			string text = string.Empty;
			System.Windows.Forms.Control control = null;
			if (string.IsNullOrEmpty(this.txtServerHost.Text))
			{
				control = this.txtServerHost;
				text = Res.Connections.InvalidServerHost;
			}
			else if (this.cBxDeployST.SelectedIndex == 1)
			{
				if (!Utils.CheckEmail(this.txtServerUserName.Text))
				{
					control = this.txtServerUserName;
					text = Res.Connections.InvalidServerUser;
				}
				else if (string.IsNullOrEmpty(this.txtServerPassword.Text))
				{
					control = this.txtServerPassword;
					text = Res.Connections.InvalidServerPwd;
				}
				else
				{
					result = true;
				}
			}
			else
			{
				result = true;
			}
			if (!result)
			{
				UtilsUI.ShowException(text);
				control.Focus();
			}
			return result;
		}

		/// <summary>
		/// Being async lets Connect run on a worker thread while the UI stays responsive. The await
		/// resumes on the UI thread, where the GetDefFolder dialog is shown. Any failure, including
		/// from Connect, is handled in the catch below.
		/// </summary>
		private async void btnDefFolder_Click(object sender, EventArgs e)
		{
			string userDomain = this.txtServerUserName.Text;
			WelreRio.SharePoint.Connection independentConnection = null;
			try
			{
				this.StoreProps();
				independentConnection = (WelreRio.SharePoint.Connection)UtilsUI.AcquireIndependentConnection(this.ConnectionManager);
				independentConnection.ConnectionString = base.m_connection.m_connectionString;
				await Task.Run(delegate
				{
					((BaseConnection)independentConnection).Connect();
				});
				using (GetDefFolder folderForm = new GetDefFolder(independentConnection))
				{
					folderForm.ShowDialog(this);
				}
			}
			catch (Exception ex)
			{
				UtilsUI.ShowException(ex);
			}
			finally
			{
				// Puts back the user name as it was at the click, whatever StoreProps or the
				// dialog did meanwhile. The separate connection is closed even if connecting
				// failed.
				this.txtServerUserName.Text = userDomain;
				((BaseConnection)independentConnection)?.Close();
			}
		}

		private void LoadProps()
		{
			if (base.m_connection == null)
			{
				return;
			}
			// The enum is cast straight to an index into the two-item list, so a value outside
			// 0..1 throws from the SelectedIndex setter. Likewise, a timeout above 3600 or a port
			// above 65535 throws when assigned to Value.
			this.cBxDeployST.SelectedIndex = (int)base.m_connection.DeploymentType;
			this.txtServerHost.Text = base.m_connection.ServerHost;
			this.txtServerUserName.Text = base.m_connection.ServerUser;
			this.txtServerPassword.Text = base.m_connection.ServerPassword;
			this.udTimeout.Value = (decimal)base.m_connection.ServerTimeout;
			this.txtProxyHost.Text = base.m_connection.ProxyHost;
			this.udPort.Value = (decimal)base.m_connection.ProxyPort;
			this.txtProxyUserName.Text = base.m_connection.ProxyUser;
			this.txtProxyPassword.Text = base.m_connection.ProxyPassword;
			this.txtBypassList.Text = base.m_connection.ProxyBypassList;
			this.ckBypassLocal.Checked = base.m_connection.ProxyBypassLocal;
		}

		protected override void StoreProps()
		{
			if (base.m_connection == null)
			{
				return;
			}
			// This is the inverse of LoadProps. The list index is cast directly to
			// DeploymentTypes, so the item order must match the enum's order.
			base.m_connection.DeploymentType = (SharePointConnectionManager.DeploymentTypes)this.cBxDeployST.SelectedIndex;
			base.m_connection.ServerHost = this.txtServerHost.Text;
			base.m_connection.ServerUser = this.txtServerUserName.Text;
			base.m_connection.ServerPassword = this.txtServerPassword.Text;
			base.m_connection.ServerTimeout = (int)this.udTimeout.Value;
			base.m_connection.ProxyHost = this.txtProxyHost.Text;
			base.m_connection.ProxyPort = (int)this.udPort.Value;
			base.m_connection.ProxyUser = this.txtProxyUserName.Text;
			base.m_connection.ProxyPassword = this.txtProxyPassword.Text;
			base.m_connection.ProxyBypassList = this.txtBypassList.Text;
			base.m_connection.ProxyBypassLocal = this.ckBypassLocal.Checked;
			_ = this.m_connection.ConnectionString;
		}
	}
}
