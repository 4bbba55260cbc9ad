/*
 * Edits the settings of a REST connection in a dialog. It covers the configuration, server host,
 * authentication parameters, request options, proxy and client certificate. On load, the
 * configuration list is filled and `RefreshConfiguration` copies the connection's properties into
 * the controls. Choosing a configuration reloads its definition, resets the host and rebuilds the
 * `dgvSecurity` grid. `StoreProps` writes the controls back to `m_connection`, and `IsValid`
 * checks them before the dialog closes. Most code shares one grid layout: row 0 is the
 * authentication selector, and the rows after it hold either token-store fields or one row per
 * user parameter.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Security.Cryptography.X509Certificates;
using System.Text.RegularExpressions;
using Jurassic.Library;
using Microsoft.DataTransformationServices.Design;

namespace WelreRio.SqlServer.SSIS
{
	/// <summary>
	/// A dialog over a connection manager whose underlying object is the typed Rest connection,
	/// reached through the base class as `m_connection`.
	/// </summary>
	internal sealed class RestConnectionManagerForm : BaseConnectionForm<WelreRio.Rest.Connection>
	{
		private static class Consts
		{
			public const string DefaultName = "REST";

			/// <summary>
			/// Takes one argument, the configuration name; `SetConfigurationName` uses it for the
			/// window title.
			/// </summary>
			public const string RestTitle_1P = "{0} Connection Manager";

			/// <summary>
			/// Display text of the first combo entry. `PopulateConfigurations` pairs it with a null
			/// value, which is how the code tells the custom XML configuration apart from
			/// file-based ones.
			/// </summary>
			public const string CustomConfiguration = "{ Custom }";
		}

		/// <summary>
		/// The order matters: index 0 (file) is the location `Security` selects at start. All later
		/// checks compare the combo text against these same resource strings.
		/// </summary>
		readonly string[] CertificateLocations = new string[]
		{
			Res.Connections.CertLocationFile,
			Res.Connections.CertLocationCurrentUser,
			Res.Connections.CertLocationLocalMachine
		};

		private ToolTip toolTip1;
		private System.ComponentModel.IContainer components;

		/// <summary>
		/// A one-shot request from outside the form. `Load` puts this text in the configuration
		/// combo, locks the combo, then resets the field to null so the next dialog opens normally.
		/// </summary>
		public static string NewConfigurationToSelectOnLoad;

		/// <summary>
		/// Starts as the connection manager's expression for the user-configuration property and is
		/// replaced only when the expressions dialog returns OK.
		/// </summary>
		private string userConfigurationExpression;
		/// <summary>
		/// The XML of the custom configuration, kept in step with `configurationManager`. When it
		/// equals the basic template, the editor button first offers the template chooser.
		/// </summary>
		private string configurationXml;

		internal string UserConfigurationExpression
		{
			get { return this.userConfigurationExpression; }
			set { this.userConfigurationExpression = value; }
		}

		/// <summary>
		/// Parsed form of `configurationXml`; both are reassigned together wherever either changes.
		/// </summary>
		private WelreRio.Rest.Configuration.ConnectionManager configurationManager;
		/// <summary>
		/// The editor position returned by the configuration editor, passed back on the next open
		/// so editing resumes there. It is cleared when the editor is cancelled.
		/// </summary>
		private RestConfigPagePath restCurrentPath;
		/// <summary>
		/// Help address of the current configuration. When it is null, the help button falls back
		/// to the general product page.
		/// </summary>
		private string configurationHelp;
		private string configurationName = string.Empty;
		/// <summary>
		/// The last combo text that loaded without error. It is restored when loading fails or when
		/// the combo loses focus holding text that matches no item.
		/// </summary>
		private string lastValidComboConfigurationText = string.Empty;
		/// <summary>
		/// Caches grid name/value pairs per authentication method name, so switching methods back
		/// and forth can refill the cells. It is set to null whenever a different configuration is
		/// chosen.
		/// </summary>
		private Dictionary<string, System.Collections.Specialized.NameValueCollection> tokenUserConfiguration;
		/// <summary>
		/// Set while `RefreshUserConfigurationDataGrid2` writes cached values, so
		/// `dgvSecurity_CellValueChanged` ignores those writes and does not re-snapshot half-filled
		/// rows.
		/// </summary>
		private bool updatingAutData = false;

		private Button btnOK;
		private Button btnCancel;
		private TabPage tabPageProxy;
		private GroupBox groupBoxProxy;
		private NumericUpDown numProxyPort;
		private Label labelProxyPort;
		private TextBox txtProxyHost;
		private Label labelProxyHost;
		private GroupBox groupBoxProxyCredentials;
		private TextBox txtProxyPassword;
		private Label labelProxyPassword;
		private TextBox txtProxyUser;
		private Label labelProxyUser;
		private TabPage tabLogin;
		private GroupBox groupBoxUserDefined;
		private NumericUpDown numServerTimeout;
		private Label labelServerTimeout;
		private Button btnTestConnection;
		private Button btnFTP;
		private TabControl tabControlREST;
		private Label labelServerHost;
		private RichTextBox txtServerHost;
		private TabPage tabPageOptions;
		private Label labelRequestsPerMinute;
		private NumericUpDown numRequestsPerMinute;
		private Label labelConfiguration;
		private ComboBox comboConfiguration;
		private Button btnHelp;
		private DataGridView dgvSecurity;
		private Button btnLogFileBrowse;
		private CheckBox chkLogFile;
		private TextBox txtLogFile;
		private Button btnDocHelp;
		private GroupBox groupBoxRetry;
		private CheckBox chkRetry;
		private Label labelRetryError;
		private NumericUpDown numRetryPause;
		private Label labelRetryPause;
		private NumericUpDown numRetryCount;
		private Label labelRetryCount;
		private TextBox txtRetryError;
		private TextBox txtProxyBypassList;
		private Label labelProxyBypassList;
		private CheckBox chkProxyBypassLocal;
		private Button btnConfigurationHelp;
		private DataGridViewTextBoxColumn colName;
		private DataGridViewTextBoxColumn colValue;
		private DataGridViewTextBoxColumn colTag;
		private TabPage tabCertificate;
		private Button btnSelectCertWinServer;
		private Label labelCertWinServer;
		private TextBox txtCertWinServer;
		private ComboBox comboCertStoreType;
		private Label labelCertStoreType;
		private ComboBox comboCertStoreName;
		private Label labelCertStoreName;
		private Label labelCertSearch;
		private TextBox txtCertSearch;
		private Label labelCertPasswordPem;
		private TextBox txtCertPasswordPem;
		private Button btnSelectCertOpenServer;
		private Label labelCertOpenServer;
		private TextBox txtCertOpenServer;
		private Label labelRetryException;
		private CheckBox chkIgnoreCertificateErrors;
		private Button btnUserConfigurationExpressions;

		/// <summary>
		/// The expression is read before any control exists. `Authenticate` must run after
		/// `InitializeComponent`, because it adds row 0 to the grid, and every index-based accessor
		/// below assumes that row is first.
		/// </summary>
		public RestConnectionManagerForm(Microsoft.SqlServer.Dts.Runtime.ConnectionManager connectionManager, IServiceProvider serviceProvider)
			: base(
					Res.Connections.RestIcon,
					string.Format(Res.Connections.RestBanner_1P, Consts.DefaultName),
					OnLoadHandling.None,
					connectionManager,
					serviceProvider)
		{
			this.UserConfigurationExpression = connectionManager.GetExpression(WelreRio.Rest.Connection.PropertyUserConfiguration);

			this.InitializeComponent();

			// prepare GUI data
			this.Authenticate();
			// Fills the certificate combos and wires their handlers; see `Security` for the order.
			this.Security();

			btnConfigurationHelp.Text = string.Empty;
			btnConfigurationHelp.Image = Properties.Resources.Editor.ToBitmap();

			// helper buttons
			btnFTP.Image = new Bitmap(Res.FileTransferUI.Dir.ToBitmap(), 16, 16);
			toolTip1.SetToolTip(btnFTP, "Browse folder...");

			ScaleByDpi();

            HighDpiHelper.AdjustButtonImageDpiScale(btnConfigurationHelp);
            HighDpiHelper.AdjustButtonImageDpiScale(btnDocHelp);
            HighDpiHelper.AdjustButtonImageDpiScale(btnFTP);
        }

		/// <summary>
		/// Matches http, https, ws or wss URLs whose host has at least one dot and is followed by
		/// at least one more URL character. It drives the host highlighting, the double-click
		/// selection and `TryValidServerHost`.
		/// </summary>
		private static readonly Regex rxUrl = new Regex(@"\b(?:https?|wss?)://[\w.-]+(?:\.[\w\.-]+)+[\w\-\._~:/?#[\]@!\$&'\(\)\*\+,;=.]+", RegexOptions.Compiled);

		#region TokenManagerDlg

		/// <summary>
		/// Row 0 value cell. The setter silently drops a value missing from the combo's name list,
		/// but accepts any value while the list is null, which is the single-method case where row
		/// 0 stays hidden.
		/// </summary>
		public string Authentication
		{
			get { return Convert.ToString(dgvSecurity[1, 0].Value); }
			set
			{
				// `DataSource` is a `List<string>` only after `RefreshConfigurationAuthentication`
				// found more than one method. For example, with methods "Basic" and "OAuth",
				// setting "ApiKey" is ignored.
				var items = GetLookupDataSource().DataSource as List<string>;
				if (items != null && !items.Contains(value))
					return;
				dgvSecurity[1, 0].Value = value;
			}
		}

		private DataGridViewComboBoxCell GetLookupDataSource()
		{
			return (DataGridViewComboBoxCell)dgvSecurity[1, 0];
		}

		/// <summary>
		/// Rows 1–5 exist only after `RefreshUserConfigurationDataGrid` has built the token layout.
		/// Row 1 is the store type, 2 the file, 3 the variable, 4 the password and 5 a hidden row
		/// holding the token connection string.
		/// </summary>
		public string TokenStoreType
		{
			get { return Convert.ToString(dgvSecurity[1, 1].Value); }
			set { dgvSecurity[1, 1].Value = value; }
		}

		public string TokenFile
		{
			get { return Convert.ToString(dgvSecurity[1, 2].Value); }
			set { dgvSecurity[1, 2].Value = value; }
		}

		public string TokenId
		{
			get { return Convert.ToString(dgvSecurity[1, 3].Value); }
			set { dgvSecurity[1, 3].Value = value; }
		}

		public string TokenPwd
		{
			get { return Convert.ToString(dgvSecurity[1, 4].Value); }
			set { dgvSecurity[1, 4].Value = value; }
		}

		public string TokenConnectionString
		{
			get { return Convert.ToString(dgvSecurity[1, 5].Value); }
			set { dgvSecurity[1, 5].Value = value; }
		}

		/// <summary>
		/// Used to move the current cell onto the token-file row when a dialog switches the store
		/// type, so the path written afterwards lands there.
		/// </summary>
		private DataGridViewAdvancedEditCell CellTokenFile()
		{
			return (DataGridViewAdvancedEditCell)dgvSecurity[1, 2];
		}

		private DataGridViewAdvancedEditCell CellTokenId()
		{
			return (DataGridViewAdvancedEditCell)dgvSecurity[1, 3];
		}
		#endregion

		#region Initialization

		/// <summary>
		/// Besides layout, this wires several inline handlers. The configuration-editor button
		/// works on the basic template: it first offers a chooser (OpenAPI or WSDL import, GraphQL,
		/// OData or a downloaded template), and returns if the import yields nothing or the
		/// template fails to load. After the editor, Cancel restores the original XML and returns
		/// only when the start was the plain template. Otherwise the result is serialized into
		/// `m_connection.Configuration`. The endpoint replaces the host only when the host was
		/// empty or still equal to the old endpoint. The authentication refresh runs with
		/// `CellValueChanged` detached so it does not trigger a second grid rebuild.
		/// </summary>
		private void InitializeComponent()
		{
			components = new System.ComponentModel.Container();
			this.btnOK = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.btnHelp = new System.Windows.Forms.Button();
			this.tabPageProxy = new System.Windows.Forms.TabPage();
			this.groupBoxProxy = new System.Windows.Forms.GroupBox();
			this.labelProxyHost = new System.Windows.Forms.Label();
			this.txtProxyHost = new System.Windows.Forms.TextBox();
			this.labelProxyPort = new System.Windows.Forms.Label();
			this.numProxyPort = new System.Windows.Forms.NumericUpDown();
			this.groupBoxProxyCredentials = new System.Windows.Forms.GroupBox();
			this.labelProxyUser = new System.Windows.Forms.Label();
			this.txtProxyUser = new System.Windows.Forms.TextBox();
			this.labelProxyPassword = new System.Windows.Forms.Label();
			this.txtProxyPassword = new System.Windows.Forms.TextBox();
			this.chkProxyBypassLocal = new System.Windows.Forms.CheckBox();
			this.labelProxyBypassList = new System.Windows.Forms.Label();
			this.txtProxyBypassList = new System.Windows.Forms.TextBox();
			this.tabLogin = new System.Windows.Forms.TabPage();
			this.labelConfiguration = new System.Windows.Forms.Label();
			this.btnConfigurationHelp = new System.Windows.Forms.Button();
			this.comboConfiguration = new System.Windows.Forms.ComboBox();
			this.groupBoxUserDefined = new System.Windows.Forms.GroupBox();
			this.btnDocHelp = new System.Windows.Forms.Button();
			this.labelServerHost = new System.Windows.Forms.Label();
			this.txtServerHost = new System.Windows.Forms.RichTextBox();
			this.dgvSecurity = new System.Windows.Forms.DataGridView();
			this.colName = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.colValue = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.colTag = new System.Windows.Forms.DataGridViewTextBoxColumn();
			this.labelServerTimeout = new System.Windows.Forms.Label();
			this.numServerTimeout = new System.Windows.Forms.NumericUpDown();
			this.btnTestConnection = new System.Windows.Forms.Button();
			this.btnFTP = new System.Windows.Forms.Button();
			this.tabControlREST = new System.Windows.Forms.TabControl();
			this.tabPageOptions = new System.Windows.Forms.TabPage();
			this.chkIgnoreCertificateErrors = new System.Windows.Forms.CheckBox();
			this.chkLogFile = new System.Windows.Forms.CheckBox();
			this.txtLogFile = new System.Windows.Forms.TextBox();
			this.btnLogFileBrowse = new System.Windows.Forms.Button();
			this.labelRequestsPerMinute = new System.Windows.Forms.Label();
			this.numRequestsPerMinute = new System.Windows.Forms.NumericUpDown();
			this.chkRetry = new System.Windows.Forms.CheckBox();
			this.groupBoxRetry = new System.Windows.Forms.GroupBox();
			this.labelRetryCount = new System.Windows.Forms.Label();
			this.numRetryCount = new System.Windows.Forms.NumericUpDown();
			this.labelRetryPause = new System.Windows.Forms.Label();
			this.numRetryPause = new System.Windows.Forms.NumericUpDown();
			this.labelRetryError = new System.Windows.Forms.Label();
			this.labelRetryException = new System.Windows.Forms.Label();
			this.txtRetryError = new System.Windows.Forms.TextBox();
			this.tabCertificate = new System.Windows.Forms.TabPage();
			this.labelCertPasswordPem = new System.Windows.Forms.Label();
			this.txtCertPasswordPem = new System.Windows.Forms.TextBox();
			this.btnSelectCertOpenServer = new System.Windows.Forms.Button();
			this.labelCertOpenServer = new System.Windows.Forms.Label();
			this.txtCertOpenServer = new System.Windows.Forms.TextBox();
			this.labelCertSearch = new System.Windows.Forms.Label();
			this.txtCertSearch = new System.Windows.Forms.TextBox();
			this.btnSelectCertWinServer = new System.Windows.Forms.Button();
			this.labelCertWinServer = new System.Windows.Forms.Label();
			this.txtCertWinServer = new System.Windows.Forms.TextBox();
			this.comboCertStoreType = new System.Windows.Forms.ComboBox();
			this.labelCertStoreType = new System.Windows.Forms.Label();
			this.comboCertStoreName = new System.Windows.Forms.ComboBox();
			this.labelCertStoreName = new System.Windows.Forms.Label();
			this.btnUserConfigurationExpressions = new System.Windows.Forms.Button();
			this.toolTip1 = new System.Windows.Forms.ToolTip(components);
			this.tabPageProxy.SuspendLayout();
			this.groupBoxProxy.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numProxyPort)).BeginInit();
			this.groupBoxProxyCredentials.SuspendLayout();
			this.tabLogin.SuspendLayout();
			this.groupBoxUserDefined.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.dgvSecurity)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numServerTimeout)).BeginInit();
			this.tabControlREST.SuspendLayout();
			this.tabPageOptions.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numRequestsPerMinute)).BeginInit();
			this.groupBoxRetry.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.numRetryCount)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.numRetryPause)).BeginInit();
			this.tabCertificate.SuspendLayout();
			this.SuspendLayout();
			// 
			// btnOK
			// 
			this.btnOK.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnOK.DialogResult = System.Windows.Forms.DialogResult.OK;
			this.btnOK.Location = new System.Drawing.Point(236, 299);
			this.btnOK.Name = "btnOK";
			this.btnOK.Size = new System.Drawing.Size(75, 23);
			this.btnOK.TabIndex = 42;
			this.btnOK.Text = "OK";
			this.btnOK.UseVisualStyleBackColor = true;
			this.btnOK.Click += new System.EventHandler(this.btnOK_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnCancel.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnCancel.Location = new System.Drawing.Point(317, 299);
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Size = new System.Drawing.Size(75, 23);
			this.btnCancel.TabIndex = 43;
			this.btnCancel.Text = "Cancel";
			this.btnCancel.UseVisualStyleBackColor = true;
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// btnHelp
			// 
			this.btnHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnHelp.Location = new System.Drawing.Point(398, 299);
			this.btnHelp.Name = "btnHelp";
			this.btnHelp.Size = new System.Drawing.Size(75, 23);
			this.btnHelp.TabIndex = 44;
			this.btnHelp.Text = "Help";
			this.btnHelp.UseVisualStyleBackColor = true;
			this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
			// 
			// tabPageProxy
			// 
			this.tabPageProxy.Controls.Add(this.groupBoxProxy);
			this.tabPageProxy.Location = new System.Drawing.Point(4, 22);
			this.tabPageProxy.Name = "tabPageProxy";
			this.tabPageProxy.Size = new System.Drawing.Size(459, 253);
			this.tabPageProxy.TabIndex = 27;
			this.tabPageProxy.Text = "Proxy";
			this.tabPageProxy.UseVisualStyleBackColor = true;
			// 
			// groupBoxProxy
			// 
			this.groupBoxProxy.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.groupBoxProxy.Controls.Add(this.labelProxyHost);
			this.groupBoxProxy.Controls.Add(this.txtProxyHost);
			this.groupBoxProxy.Controls.Add(this.labelProxyPort);
			this.groupBoxProxy.Controls.Add(this.numProxyPort);
			this.groupBoxProxy.Controls.Add(this.groupBoxProxyCredentials);
			this.groupBoxProxy.Controls.Add(this.chkProxyBypassLocal);
			this.groupBoxProxy.Controls.Add(this.labelProxyBypassList);
			this.groupBoxProxy.Controls.Add(this.txtProxyBypassList);
			this.groupBoxProxy.Location = new System.Drawing.Point(5, 15);
			this.groupBoxProxy.Name = "groupBoxProxy";
			this.groupBoxProxy.Size = new System.Drawing.Size(446, 220);
			this.groupBoxProxy.TabIndex = 28;
			this.groupBoxProxy.TabStop = false;
			this.groupBoxProxy.Text = "Proxy Server";
			// 
			// labelProxyHost
			// 
			this.labelProxyHost.AutoSize = true;
			this.labelProxyHost.Location = new System.Drawing.Point(15, 20);
			this.labelProxyHost.Name = "labelProxyHost";
			this.labelProxyHost.Size = new System.Drawing.Size(33, 13);
			this.labelProxyHost.TabIndex = 29;
			this.labelProxyHost.Text = "Host:";
			// 
			// txtProxyHost
			// 
			this.txtProxyHost.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.txtProxyHost.Location = new System.Drawing.Point(18, 36);
			this.txtProxyHost.Name = "txtProxyHost";
			this.txtProxyHost.Size = new System.Drawing.Size(356, 21);
			this.txtProxyHost.TabIndex = 30;
			// 
			// labelProxyPort
			// 
			this.labelProxyPort.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.labelProxyPort.AutoSize = true;
			this.labelProxyPort.Location = new System.Drawing.Point(377, 20);
			this.labelProxyPort.Name = "labelProxyPort";
			this.labelProxyPort.Size = new System.Drawing.Size(31, 13);
			this.labelProxyPort.TabIndex = 31;
			this.labelProxyPort.Text = "Port:";
			// 
			// numProxyPort
			// 
			this.numProxyPort.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.numProxyPort.Location = new System.Drawing.Point(380, 36);
			this.numProxyPort.Maximum = new decimal(new int[] {
            65535,
            0,
            0,
            0});
			this.numProxyPort.Name = "numProxyPort";
			this.numProxyPort.Size = new System.Drawing.Size(48, 21);
			this.numProxyPort.TabIndex = 32;
			// 
			// groupBoxProxyCredentials
			// 
			this.groupBoxProxyCredentials.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.groupBoxProxyCredentials.Controls.Add(this.labelProxyUser);
			this.groupBoxProxyCredentials.Controls.Add(this.txtProxyUser);
			this.groupBoxProxyCredentials.Controls.Add(this.labelProxyPassword);
			this.groupBoxProxyCredentials.Controls.Add(this.txtProxyPassword);
			this.groupBoxProxyCredentials.Location = new System.Drawing.Point(18, 63);
			this.groupBoxProxyCredentials.Name = "groupBoxProxyCredentials";
			this.groupBoxProxyCredentials.Size = new System.Drawing.Size(410, 90);
			this.groupBoxProxyCredentials.TabIndex = 33;
			this.groupBoxProxyCredentials.TabStop = false;
			this.groupBoxProxyCredentials.Text = "Credentials";
			// 
			// labelProxyUser
			// 
			this.labelProxyUser.AutoSize = true;
			this.labelProxyUser.Location = new System.Drawing.Point(10, 25);
			this.labelProxyUser.Name = "labelProxyUser";
			this.labelProxyUser.Size = new System.Drawing.Size(62, 13);
			this.labelProxyUser.TabIndex = 34;
			this.labelProxyUser.Text = "User Name:";
			// 
			// txtProxyUser
			// 
			this.txtProxyUser.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.txtProxyUser.Location = new System.Drawing.Point(83, 22);
			this.txtProxyUser.Name = "txtProxyUser";
			this.txtProxyUser.Size = new System.Drawing.Size(307, 21);
			this.txtProxyUser.TabIndex = 35;
			// 
			// labelProxyPassword
			// 
			this.labelProxyPassword.AutoSize = true;
			this.labelProxyPassword.Location = new System.Drawing.Point(10, 55);
			this.labelProxyPassword.Name = "labelProxyPassword";
			this.labelProxyPassword.Size = new System.Drawing.Size(57, 13);
			this.labelProxyPassword.TabIndex = 36;
			this.labelProxyPassword.Text = "Password:";
			// 
			// txtProxyPassword
			// 
			this.txtProxyPassword.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.txtProxyPassword.Location = new System.Drawing.Point(83, 52);
			this.txtProxyPassword.Name = "txtProxyPassword";
			this.txtProxyPassword.Size = new System.Drawing.Size(307, 21);
			this.txtProxyPassword.TabIndex = 37;
			this.txtProxyPassword.UseSystemPasswordChar = true;
			// 
			// chkProxyBypassLocal
			// 
			this.chkProxyBypassLocal.AutoSize = true;
			this.chkProxyBypassLocal.Location = new System.Drawing.Point(18, 163);
			this.chkProxyBypassLocal.Name = "chkProxyBypassLocal";
			this.chkProxyBypassLocal.Size = new System.Drawing.Size(153, 17);
			this.chkProxyBypassLocal.TabIndex = 38;
			this.chkProxyBypassLocal.Text = "Bypass proxy on local hosts";
			this.chkProxyBypassLocal.UseVisualStyleBackColor = true;
			// 
			// labelProxyBypassList
			// 
			this.labelProxyBypassList.AutoSize = true;
			this.labelProxyBypassList.Location = new System.Drawing.Point(13, 190);
			this.labelProxyBypassList.Name = "labelProxyBypassList";
			this.labelProxyBypassList.Size = new System.Drawing.Size(114, 13);
			this.labelProxyBypassList.TabIndex = 39;
			this.labelProxyBypassList.Text = "Bypass proxy on hosts:";
			// 
			// txtProxyBypassList
			// 
			this.txtProxyBypassList.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.txtProxyBypassList.Location = new System.Drawing.Point(133, 187);
			this.txtProxyBypassList.Name = "txtProxyBypassList";
			this.txtProxyBypassList.Size = new System.Drawing.Size(295, 21);
			this.txtProxyBypassList.TabIndex = 40;
			// 
			// tabLogin
			// 
			this.tabLogin.Controls.Add(this.labelConfiguration);
			this.tabLogin.Controls.Add(this.btnConfigurationHelp);
			this.tabLogin.Controls.Add(this.comboConfiguration);
			this.tabLogin.Controls.Add(this.groupBoxUserDefined);
			this.tabLogin.Location = new System.Drawing.Point(4, 22);
			this.tabLogin.Name = "tabLogin";
			this.tabLogin.Padding = new System.Windows.Forms.Padding(3);
			this.tabLogin.Size = new System.Drawing.Size(459, 253);
			this.tabLogin.TabIndex = 1;
			this.tabLogin.Text = "REST";
			this.tabLogin.UseVisualStyleBackColor = true;
			// 
			// labelConfiguration
			// 
			this.labelConfiguration.AutoSize = true;
			this.labelConfiguration.Location = new System.Drawing.Point(2, 17);
			this.labelConfiguration.Name = "labelConfiguration";
			this.labelConfiguration.Size = new System.Drawing.Size(76, 13);
			this.labelConfiguration.TabIndex = 2;
			this.labelConfiguration.Text = "Configuration:";
			// 
			// btnConfigurationHelp
			// 
			this.btnConfigurationHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnConfigurationHelp.FlatAppearance.BorderSize = 0;
			this.btnConfigurationHelp.FlatStyle = FlatStyle.Flat;
			this.btnConfigurationHelp.Location = new System.Drawing.Point(426, 13);
			this.btnConfigurationHelp.Name = "btnConfigurationHelp";
			this.btnConfigurationHelp.Size = new System.Drawing.Size(22, 22);
			this.btnConfigurationHelp.TabIndex = 4;
			this.btnConfigurationHelp.Text = "help";
			this.btnConfigurationHelp.UseVisualStyleBackColor = true;
			this.btnConfigurationHelp.Visible = false;
			this.btnConfigurationHelp.Click += new System.EventHandler((a, b) =>
			{
				var mediator = new RestConfigurationEditMediator(m_serviceProvider);
				CustomConfigStartOption startOption = CustomConfigStartOption.BasicTemplate;

				if (configurationXml == WelreRio.Rest.Connection.ReadBasicConfigurationXml())
				{
					using (var chooser = new RestConfigurationTemplateChooserForm())
					{
						if (chooser.ShowDialog() != DialogResult.OK)
							return;

						switch (chooser.StartOption)
						{
							case CustomConfigStartOption.OpenApiFile:
								{
									startOption = CustomConfigStartOption.OpenApiFile;
									var importerState = ImporterStateFactory.CreateImporterState<WelreRio.Rest.Importer.OpenApi.OpenApiAdapter, WelreRio.Rest.Importer.OpenApi.OpenApiValidator>(WelreRio.Rest.Connection.LoadXmlConfiguration(configurationXml));
									mediator.StartOpenApiImportWizard(importerState, this, false);
									if (importerState.ModifiedConfiguration == null)
										return;
									configurationManager = importerState.ModifiedConfiguration;
									configurationXml = importerState.ModifiedConfigurationXml;
									break;
								}
							case CustomConfigStartOption.WsdlFile:
								{
									startOption = CustomConfigStartOption.WsdlFile;
									var importerState = ImporterStateFactory.CreateImporterState<WelreRio.Rest.Importer.Wsdl.WsdlAdapter, WelreRio.Rest.Importer.Wsdl.WsdlValidator>(WelreRio.Rest.Connection.LoadXmlConfiguration(configurationXml));
									mediator.StartWsdlImportWizard(importerState, this, false);
									if (importerState.ModifiedConfiguration == null)
										return;
									configurationManager = importerState.ModifiedConfiguration;
									configurationXml = importerState.ModifiedConfigurationXml;
									break;
								}
							case CustomConfigStartOption.GraphQL:
								{
									startOption = CustomConfigStartOption.GraphQL;
									string graphQLXml = WelreRio.Rest.Connection.ReadGraphQLConfigurationXml();
									configurationManager = WelreRio.Rest.Connection.LoadXmlConfiguration(graphQLXml);
									configurationXml = WelreRio.Rest.Connection.SerializeConfiguration(configurationManager);
									break;
								}
							case CustomConfigStartOption.OData:
								{
									startOption = CustomConfigStartOption.OData;
									string oDataXml = WelreRio.Rest.Connection.ReadODataConfigurationXml();
									configurationManager = WelreRio.Rest.Connection.LoadXmlConfiguration(oDataXml);
									configurationXml = WelreRio.Rest.Connection.SerializeConfiguration(configurationManager);
									break;
								}
							case CustomConfigStartOption.PreBuildTemplate:
								{
									startOption = CustomConfigStartOption.PreBuildTemplate;
									string selectedConfiguration = chooser.SelectedConfiguration;
									try
									{
										string templateXml = RestConfigurationsDownloader.Instance.GetCachedConfigurationContent(selectedConfiguration);
										configurationManager = WelreRio.Rest.Connection.LoadXmlConfiguration(templateXml);
										configurationXml = WelreRio.Rest.Connection.SerializeConfiguration(configurationManager);
									}
									catch (Exception ex)
									{
										UtilsUI.ShowException(string.Format(Res.Connections.FailedLoadRestTemplateForService_1P, selectedConfiguration), ex);
										return;
									}
									break;
								}
						}
					}
				}

				bool endPointUnchanged = configurationManager.Service.EndPoint == txtServerHost.Text;

				if (mediator.ShowConfigurationEditorForm(this, configurationManager, restCurrentPath) != DialogResult.OK)
				{
					configurationXml = mediator.OriginalConfigXml;
					configurationManager = WelreRio.Rest.Connection.LoadXmlConfiguration(configurationXml);
					restCurrentPath = null;
					if (startOption == CustomConfigStartOption.BasicTemplate)
						return;
				}

				restCurrentPath = mediator.CurrentPath;
				configurationXml = WelreRio.Rest.Connection.SerializeConfiguration(configurationManager);
				m_connection.Configuration = configurationXml;
				SetConfigurationName(configurationManager.Name);
				configurationHelp = configurationManager.Help;

				if (!string.IsNullOrEmpty(configurationManager.Service.EndPoint))
				{
					if (endPointUnchanged || string.IsNullOrEmpty(txtServerHost.Text))
						txtServerHost.Text = configurationManager.Service.EndPoint;
				}

				try
				{
					dgvSecurity.CellValueChanged -= new System.Windows.Forms.DataGridViewCellEventHandler(dgvSecurity_CellValueChanged);
					RefreshConfigurationAuthentication(configurationManager);
				}
				finally
				{
					dgvSecurity.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(dgvSecurity_CellValueChanged);
				}

				RefreshUserConfigurationDataGrid();
				RefreshUserConfigurationDataGrid2();
				RefreshFileManager(configurationManager);
			});
			// 
			// comboConfiguration
			// 
			this.comboConfiguration.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.comboConfiguration.AutoCompleteMode = AutoCompleteMode.SuggestAppend;
			this.comboConfiguration.AutoCompleteSource = AutoCompleteSource.ListItems;
			this.comboConfiguration.FormattingEnabled = true;
			this.comboConfiguration.Location = new System.Drawing.Point(84, 14);
			this.comboConfiguration.Name = "comboConfiguration";
			this.comboConfiguration.Size = new System.Drawing.Size(336, 21);
			this.comboConfiguration.TabIndex = 3;
			this.comboConfiguration.SelectedIndexChanged += new System.EventHandler(this.comboConfiguration_SelectedIndexChanged);
			this.comboConfiguration.LostFocus += new System.EventHandler(this.comboConfiguration_LostFocus);
			// 
			// groupBoxUserDefined
			// 
			this.groupBoxUserDefined.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.groupBoxUserDefined.Controls.Add(this.btnDocHelp);
			this.groupBoxUserDefined.Controls.Add(this.labelServerHost);
			this.groupBoxUserDefined.Controls.Add(this.txtServerHost);
			this.groupBoxUserDefined.Controls.Add(this.dgvSecurity);
			this.groupBoxUserDefined.Controls.Add(this.labelServerTimeout);
			this.groupBoxUserDefined.Controls.Add(this.numServerTimeout);
			this.groupBoxUserDefined.Controls.Add(this.btnTestConnection);
			this.groupBoxUserDefined.Location = new System.Drawing.Point(5, 50);
			this.groupBoxUserDefined.Name = "groupBoxUserDefined";
			this.groupBoxUserDefined.Size = new System.Drawing.Size(445, 197);
			this.groupBoxUserDefined.TabIndex = 5;
			this.groupBoxUserDefined.TabStop = false;
			this.groupBoxUserDefined.Text = "Connection";
			// 
			// btnDocHelp
			// 
			this.btnDocHelp.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnDocHelp.Enabled = false;
			this.btnDocHelp.FlatAppearance.BorderSize = 0;
			this.btnDocHelp.FlatStyle = FlatStyle.Flat;
			this.btnDocHelp.Image = Properties.Resources.help;
			this.btnDocHelp.Location = new System.Drawing.Point(405, 12);
			this.btnDocHelp.Name = "btnDocHelp";
			this.btnDocHelp.Size = new System.Drawing.Size(23, 23);
			this.btnDocHelp.TabIndex = 5;
			this.btnDocHelp.UseVisualStyleBackColor = true;
			this.btnDocHelp.Click += new System.EventHandler(this.btnDocHelp_Click);
			// 
			// labelServerHost
			// 
			this.labelServerHost.AutoSize = true;
			this.labelServerHost.Location = new System.Drawing.Point(15, 25);
			this.labelServerHost.Name = "labelServerHost";
			this.labelServerHost.Size = new System.Drawing.Size(43, 13);
			this.labelServerHost.TabIndex = 6;
			this.labelServerHost.Text = "Server Host:";
			// 
			// txtServerHost
			// 
			this.txtServerHost.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.txtServerHost.Location = new System.Drawing.Point(18, 41);
			this.txtServerHost.Multiline = false;
			this.txtServerHost.Name = "txtServerHost";
			this.txtServerHost.Size = new System.Drawing.Size(410, 21);
			this.txtServerHost.TabIndex = 7;
			this.txtServerHost.Text = "";
			this.txtServerHost.TextChanged += new System.EventHandler(this.txtServerHost_TextChanged);
			this.txtServerHost.MouseDoubleClick += new System.Windows.Forms.MouseEventHandler((a,b) =>
			{
				int index = txtServerHost.GetCharIndexFromPosition(b.Location);
				BeginInvoke(new Action(() => OnServerHostDoubleClick(index)));
			});
			// 
			// dgvSecurity
			// 
			this.dgvSecurity.AllowUserToAddRows = false;
			this.dgvSecurity.AllowUserToDeleteRows = false;
			this.dgvSecurity.AllowUserToResizeRows = false;
			this.dgvSecurity.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
						| System.Windows.Forms.AnchorStyles.Left) 
						| System.Windows.Forms.AnchorStyles.Right)));
			this.dgvSecurity.ColumnHeadersHeightSizeMode = DataGridViewColumnHeadersHeightSizeMode.AutoSize;
			this.dgvSecurity.ColumnHeadersVisible = false;
			this.dgvSecurity.Columns.AddRange(new DataGridViewColumn[]{this.colName,this.colValue,this.colTag});
			this.dgvSecurity.Location = new System.Drawing.Point(18, 68);
			this.dgvSecurity.MultiSelect = false;
			this.dgvSecurity.Name = "dgvSecurity";
			this.dgvSecurity.RowHeadersVisible = false;
			this.dgvSecurity.Size = new System.Drawing.Size(410, 81);
			this.dgvSecurity.StandardTab = true;
			this.dgvSecurity.TabIndex = 8;
			this.dgvSecurity.CellContentDoubleClick += new System.Windows.Forms.DataGridViewCellEventHandler(dgvSecurity_CellContentDoubleClick);
			this.dgvSecurity.CellEnter += new System.Windows.Forms.DataGridViewCellEventHandler(dgvSecurity_CellEnter);
			this.dgvSecurity.CellFormatting += new System.Windows.Forms.DataGridViewCellFormattingEventHandler((a,b) =>
			{
				var dataGridView1 = (DataGridView)a;
				if (dataGridView1.Rows.Count > 0)
				{
					var currentRow = dataGridView1.Rows[b.RowIndex];
					currentRow.Cells[1].Tag = b.Value;
					if (b.ColumnIndex == 1 && !string.IsNullOrEmpty(Convert.ToString(b.Value)) && Convert.ToBoolean(currentRow.Tag))
						b.Value = new string('●', b.Value.ToString().Length);
				}
			});        
			this.dgvSecurity.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(dgvSecurity_CellValueChanged);
			this.dgvSecurity.CurrentCellDirtyStateChanged += new System.EventHandler(dgvSecurity_CurrentCellDirtyStateChanged);
			this.dgvSecurity.EditingControlShowing += new System.Windows.Forms.DataGridViewEditingControlShowingEventHandler((a,b) =>
			{
				var editingControl = b.Control as TextBox;
				if (editingControl == null)
					return;
				var currentRow = ((DataGridView)a).CurrentRow;
				editingControl.UseSystemPasswordChar = Convert.ToBoolean(currentRow.Tag);
				editingControl.Text = Convert.ToString(currentRow.Cells[1].Tag);
			});       
			this.dgvSecurity.SelectionChanged += new System.EventHandler(dgvSecurity_SelectionChanged);
			this.dgvSecurity.Enter += new System.EventHandler(dgvSecurity_Enter);
			// 
			// colName
			// 
			this.colName.HeaderText = "Name";
			this.colName.Name = "colName";
			this.colName.ReadOnly = true;
			this.colName.Width = 110;
			// 
			// colValue
			// 
			this.colValue.AutoSizeMode = DataGridViewAutoSizeColumnMode.Fill;
			this.colValue.HeaderText = "Value";
			this.colValue.Name = "colValue";
			// 
			// colTag
			// 
			this.colTag.HeaderText = "Tag";
			this.colTag.Name = "colTag";
			this.colTag.Visible = false;
			// 
			// labelServerTimeout
			// 
			this.labelServerTimeout.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.labelServerTimeout.AutoSize = true;
			this.labelServerTimeout.Location = new System.Drawing.Point(13, 163);
			this.labelServerTimeout.Name = "labelServerTimeout";
			this.labelServerTimeout.Size = new System.Drawing.Size(85, 13);
			this.labelServerTimeout.TabIndex = 9;
			this.labelServerTimeout.Text = "Request Timeout:";
			// 
			// numServerTimeout
			// 
			this.numServerTimeout.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.numServerTimeout.Location = new System.Drawing.Point(105, 161);
			this.numServerTimeout.Maximum = new decimal(new int[] {
            3600,
            0,
            0,
            0});
			this.numServerTimeout.Name = "numServerTimeout";
			this.numServerTimeout.Size = new System.Drawing.Size(60, 21);
			this.numServerTimeout.TabIndex = 10;
			// 
			// btnTestConnection
			// 
			this.btnTestConnection.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
			this.btnTestConnection.Location = new System.Drawing.Point(326, 161);
			this.btnTestConnection.Name = "btnTestConnection";
			this.btnTestConnection.Size = new System.Drawing.Size(102, 23);
			this.btnTestConnection.TabIndex = 11;
			this.btnTestConnection.Text = "Configure Variables";
			this.btnTestConnection.UseVisualStyleBackColor = true;
			this.btnTestConnection.Click += new System.EventHandler(this.btnTestConnection_Click);
			// 
			// btnFTP
			// 
			this.btnFTP.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.btnFTP.BackgroundImageLayout = ImageLayout.Zoom;
			this.btnFTP.Location = new System.Drawing.Point(42, 299);
			this.btnFTP.Name = "btnFTP";
			this.btnFTP.Size = new System.Drawing.Size(26, 23);
			this.btnFTP.TabIndex = 12;
			this.btnFTP.UseVisualStyleBackColor = true;
			this.btnFTP.Visible = false;
			this.btnFTP.Click += new System.EventHandler((a, b) =>
			{
				string configurationString = m_connection.ConnectionString;
				WelreRio.Rest.Connection independentConnection = null;
				try
				{
					StoreProps();

                    independentConnection = (WelreRio.Rest.Connection)UtilsUI.AcquireIndependentConnection(ConnectionManager);

                    independentConnection.ConnectionString = m_connection.m_connectionString;

					WelreRio.Rest.Configuration.ConnectionManager cm = independentConnection.GetConfiguration();
					if (cm?.FileManager == null || cm.FileManager.Length == 0)
					{
						UtilsUI.ShowInfo("There are no file transfer entries defined for this configuration.");
						return;
					}

					using (FtpBrowse ftpBrowse = new FtpBrowse((IFtpClient)independentConnection.Connect()))
					{
						ftpBrowse.Text = GetFileMangerTitle(cm);
						ftpBrowse.SelectedLocation = "/";
						ftpBrowse.ShowDialog(this);
					}
				}
				catch (Exception ex)
				{
					UtilsUI.ShowException(ex);
				}
				finally
				{
					independentConnection?.Close();
					m_connection.ConnectionString = configurationString;
				}
			});
			// 
			// tabControlREST
			// 
			this.tabControlREST.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom) 
            | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.tabControlREST.Controls.Add(this.tabLogin);
			this.tabControlREST.Controls.Add(this.tabPageOptions);
			this.tabControlREST.Controls.Add(this.tabPageProxy);
			this.tabControlREST.Controls.Add(this.tabCertificate);
			this.tabControlREST.Location = new System.Drawing.Point(10, 9);
			this.tabControlREST.Name = "tabControlREST";
			this.tabControlREST.SelectedIndex = 0;
			this.tabControlREST.Size = new System.Drawing.Size(467, 279);
			this.tabControlREST.TabIndex = 0;
			// 
			// tabPageOptions
			// 
			this.tabPageOptions.Controls.Add(this.chkIgnoreCertificateErrors);
			this.tabPageOptions.Controls.Add(this.chkLogFile);
			this.tabPageOptions.Controls.Add(this.txtLogFile);
			this.tabPageOptions.Controls.Add(this.btnLogFileBrowse);
			this.tabPageOptions.Controls.Add(this.labelRequestsPerMinute);
			this.tabPageOptions.Controls.Add(this.numRequestsPerMinute);
			this.tabPageOptions.Controls.Add(this.chkRetry);
			this.tabPageOptions.Controls.Add(this.groupBoxRetry);
			this.tabPageOptions.Location = new System.Drawing.Point(4, 22);
			this.tabPageOptions.Name = "tabPageOptions";
			this.tabPageOptions.Size = new System.Drawing.Size(459, 253);
			this.tabPageOptions.TabIndex = 12;
			this.tabPageOptions.Text = "Options";
			this.tabPageOptions.UseVisualStyleBackColor = true;
			// 
			// chkIgnoreCertificateErrors
			// 
			this.chkIgnoreCertificateErrors.AutoSize = true;
			this.chkIgnoreCertificateErrors.Location = new System.Drawing.Point(11, 173);
			this.chkIgnoreCertificateErrors.Name = "chkIgnoreCertificateErrors";
			this.chkIgnoreCertificateErrors.Size = new System.Drawing.Size(141, 17);
			this.chkIgnoreCertificateErrors.TabIndex = 20;
			this.chkIgnoreCertificateErrors.Text = "Ignore certificate errors";
			this.chkIgnoreCertificateErrors.UseVisualStyleBackColor = false;
			// 
			// chkLogFile
			// 
			this.chkLogFile.AutoSize = true;
			this.chkLogFile.Location = new System.Drawing.Point(11, 17);
			this.chkLogFile.Name = "chkLogFile";
			this.chkLogFile.Size = new System.Drawing.Size(86, 17);
			this.chkLogFile.TabIndex = 13;
			this.chkLogFile.Text = "Output file:";
			this.chkLogFile.UseVisualStyleBackColor = true;
			this.chkLogFile.CheckedChanged += new System.EventHandler(this.chkLogFile_CheckedChanged);
			// 
			// txtLogFile
			// 
			this.txtLogFile.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.txtLogFile.Enabled = false;
			this.txtLogFile.Location = new System.Drawing.Point(108, 15);
			this.txtLogFile.Name = "txtLogFile";
			this.txtLogFile.Size = new System.Drawing.Size(302, 21);
			this.txtLogFile.TabIndex = 14;
			// 
			// btnLogFileBrowse
			// 
			this.btnLogFileBrowse.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnLogFileBrowse.Enabled = false;
			this.btnLogFileBrowse.Location = new System.Drawing.Point(416, 14);
			this.btnLogFileBrowse.Name = "btnLogFileBrowse";
			this.btnLogFileBrowse.Size = new System.Drawing.Size(27, 25);
			this.btnLogFileBrowse.TabIndex = 15;
			this.btnLogFileBrowse.Text = "...";
			this.btnLogFileBrowse.UseVisualStyleBackColor = true;
			this.btnLogFileBrowse.Click += new System.EventHandler(this.btnLogFileBrowse_Click);
			// 
			// labelRequestsPerMinute
			// 
			this.labelRequestsPerMinute.AutoSize = true;
			this.labelRequestsPerMinute.Location = new System.Drawing.Point(10, 50);
			this.labelRequestsPerMinute.Name = "labelRequestsPerMinute";
			this.labelRequestsPerMinute.Size = new System.Drawing.Size(110, 13);
			this.labelRequestsPerMinute.TabIndex = 16;
			this.labelRequestsPerMinute.Text = "Max requests/minute:";
			// 
			// numRequestsPerMinute
			// 
			this.numRequestsPerMinute.Location = new System.Drawing.Point(128, 48);
			this.numRequestsPerMinute.Maximum = new decimal(new int[] {
            100000,
            0,
            0,
            0});
			this.numRequestsPerMinute.Name = "numRequestsPerMinute";
			this.numRequestsPerMinute.Size = new System.Drawing.Size(60, 21);
			this.numRequestsPerMinute.TabIndex = 17;
			// 
			// chkRetry
			// 
			this.chkRetry.AutoSize = true;
			this.chkRetry.BackColor = System.Drawing.SystemColors.Window;
			this.chkRetry.Location = new System.Drawing.Point(22, 76);
			this.chkRetry.Name = "chkRetry";
			this.chkRetry.Size = new System.Drawing.Size(53, 17);
			this.chkRetry.TabIndex = 18;
			this.chkRetry.Text = "Retry:";
			this.chkRetry.UseVisualStyleBackColor = false;
			this.chkRetry.CheckedChanged += new System.EventHandler(this.chkRetry_CheckedChanged);
			// 
			// groupBoxRetry
			// 
			this.groupBoxRetry.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.groupBoxRetry.Controls.Add(this.labelRetryCount);
			this.groupBoxRetry.Controls.Add(this.numRetryCount);
			this.groupBoxRetry.Controls.Add(this.labelRetryPause);
			this.groupBoxRetry.Controls.Add(this.numRetryPause);
			this.groupBoxRetry.Controls.Add(this.labelRetryError);
			this.groupBoxRetry.Controls.Add(this.labelRetryException);
			this.groupBoxRetry.Controls.Add(this.txtRetryError);
			this.groupBoxRetry.Enabled = false;
			this.groupBoxRetry.Location = new System.Drawing.Point(11, 76);
			this.groupBoxRetry.Name = "groupBoxRetry";
			this.groupBoxRetry.Size = new System.Drawing.Size(432, 90);
			this.groupBoxRetry.TabIndex = 19;
			this.groupBoxRetry.TabStop = false;
			// 
			// labelRetryCount
			// 
			this.labelRetryCount.AutoSize = true;
			this.labelRetryCount.Location = new System.Drawing.Point(7, 26);
			this.labelRetryCount.Name = "labelRetryCount";
			this.labelRetryCount.Size = new System.Drawing.Size(31, 13);
			this.labelRetryCount.TabIndex = 20;
			this.labelRetryCount.Text = "Count:";
			// 
			// numRetryCount
			// 
			this.numRetryCount.Location = new System.Drawing.Point(44, 24);
			this.numRetryCount.Maximum = new decimal(new int[] {
            9999,
            0,
            0,
            0});
			this.numRetryCount.Name = "numRetryCount";
			this.numRetryCount.Size = new System.Drawing.Size(55, 21);
			this.numRetryCount.TabIndex = 21;
			// 
			// labelRetryPause
			// 
			this.labelRetryPause.AutoSize = true;
			this.labelRetryPause.Location = new System.Drawing.Point(125, 26);
			this.labelRetryPause.Name = "labelRetryPause";
			this.labelRetryPause.Size = new System.Drawing.Size(40, 13);
			this.labelRetryPause.TabIndex = 22;
			this.labelRetryPause.Text = "Pause:";
			// 
			// numRetryPause
			// 
			this.numRetryPause.Location = new System.Drawing.Point(170, 24);
			this.numRetryPause.Maximum = new decimal(new int[] {
            3600,
            0,
            0,
            0});
			this.numRetryPause.Name = "numRetryPause";
			this.numRetryPause.Size = new System.Drawing.Size(55, 21);
			this.numRetryPause.TabIndex = 23;
			// 
			// labelRetryError
			// 
			this.labelRetryError.AutoSize = true;
			this.labelRetryError.Location = new System.Drawing.Point(230, 26);
			this.labelRetryError.Name = "labelRetryError";
			this.labelRetryError.Size = new System.Drawing.Size(46, 13);
			this.labelRetryError.TabIndex = 24;
			this.labelRetryError.Text = "Message:";
			// 
			// labelRetryException
			// 
			this.labelRetryException.AutoSize = true;
			this.labelRetryException.Location = new System.Drawing.Point(7, 58);
			this.labelRetryException.Name = "labelRetryException";
			this.labelRetryException.Size = new System.Drawing.Size(111, 13);
			this.labelRetryException.TabIndex = 25;
			this.labelRetryException.Text = "Retry on error status:";
			// 
			// txtRetryError
			// 
			this.txtRetryError.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) 
            | System.Windows.Forms.AnchorStyles.Right)));
			this.txtRetryError.Location = new System.Drawing.Point(125, 55);
			this.txtRetryError.Name = "txtRetryError";
			this.txtRetryError.Size = new System.Drawing.Size(291, 21);
			this.txtRetryError.TabIndex = 26;
			// 
			// tabCertificate
			// 
			this.tabCertificate.Controls.Add(this.labelCertPasswordPem);
			this.tabCertificate.Controls.Add(this.txtCertPasswordPem);
			this.tabCertificate.Controls.Add(this.btnSelectCertOpenServer);
			this.tabCertificate.Controls.Add(this.labelCertOpenServer);
			this.tabCertificate.Controls.Add(this.txtCertOpenServer);
			this.tabCertificate.Controls.Add(this.labelCertSearch);
			this.tabCertificate.Controls.Add(this.txtCertSearch);
			this.tabCertificate.Controls.Add(this.btnSelectCertWinServer);
			this.tabCertificate.Controls.Add(this.labelCertWinServer);
			this.tabCertificate.Controls.Add(this.txtCertWinServer);
			this.tabCertificate.Controls.Add(this.comboCertStoreType);
			this.tabCertificate.Controls.Add(this.labelCertStoreType);
			this.tabCertificate.Controls.Add(this.comboCertStoreName);
			this.tabCertificate.Controls.Add(this.labelCertStoreName);
			this.tabCertificate.Location = new System.Drawing.Point(4, 22);
			this.tabCertificate.Name = "tabCertificate";
			this.tabCertificate.Size = new System.Drawing.Size(459, 253);
			this.tabCertificate.TabIndex = 28;
			this.tabCertificate.Text = "Certificate";
			this.tabCertificate.UseVisualStyleBackColor = true;
			// 
			// labelCertPasswordPem
			// 
			this.labelCertPasswordPem.AutoSize = true;
			this.labelCertPasswordPem.Location = new System.Drawing.Point(10, 84);
			this.labelCertPasswordPem.Name = "labelCertPasswordPem";
			this.labelCertPasswordPem.Size = new System.Drawing.Size(57, 13);
			this.labelCertPasswordPem.TabIndex = 15;
			this.labelCertPasswordPem.Text = "Password:";
			// 
			// txtCertPasswordPem
			// 
			this.txtCertPasswordPem.Location = new System.Drawing.Point(83, 81);
			this.txtCertPasswordPem.Name = "txtCertPasswordPem";
			this.txtCertPasswordPem.Size = new System.Drawing.Size(150, 21);
			this.txtCertPasswordPem.TabIndex = 16;
			this.txtCertPasswordPem.UseSystemPasswordChar = true;
			// 
			// btnSelectCertOpenServer
			// 
			this.btnSelectCertOpenServer.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnSelectCertOpenServer.Location = new System.Drawing.Point(416, 47);
			this.btnSelectCertOpenServer.Name = "btnSelectCertOpenServer";
			this.btnSelectCertOpenServer.Size = new System.Drawing.Size(27, 25);
			this.btnSelectCertOpenServer.TabIndex = 14;
			this.btnSelectCertOpenServer.Text = "...";
			this.btnSelectCertOpenServer.UseVisualStyleBackColor = true;
			// 
			// labelCertOpenServer
			// 
			this.labelCertOpenServer.AutoSize = true;
			this.labelCertOpenServer.Location = new System.Drawing.Point(10, 51);
			this.labelCertOpenServer.Name = "labelCertOpenServer";
			this.labelCertOpenServer.Size = new System.Drawing.Size(27, 13);
			this.labelCertOpenServer.TabIndex = 12;
			this.labelCertOpenServer.Text = "File:";
			// 
			// txtCertOpenServer
			// 
			this.txtCertOpenServer.Location = new System.Drawing.Point(83, 48);
			this.txtCertOpenServer.Name = "txtCertOpenServer";
			this.txtCertOpenServer.Size = new System.Drawing.Size(327, 21);
			this.txtCertOpenServer.TabIndex = 13;
			// 
			// labelCertSearch
			// 
			this.labelCertSearch.AutoSize = true;
			this.labelCertSearch.Location = new System.Drawing.Point(10, 84);
			this.labelCertSearch.Name = "labelCertSearch";
			this.labelCertSearch.Size = new System.Drawing.Size(67, 13);
			this.labelCertSearch.TabIndex = 5;
			this.labelCertSearch.Text = "Search:";
			this.labelCertSearch.Visible = false;
			// 
			// txtCertSearch
			// 
			this.txtCertSearch.Location = new System.Drawing.Point(83, 81);
			this.txtCertSearch.Name = "txtCertSearch";
			this.txtCertSearch.Size = new System.Drawing.Size(327, 21);
			this.txtCertSearch.TabIndex = 6;
			this.txtCertSearch.Visible = false;
			// 
			// btnSelectCertWinServer
			// 
			this.btnSelectCertWinServer.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right)));
			this.btnSelectCertWinServer.Location = new System.Drawing.Point(416, 113);
			this.btnSelectCertWinServer.Name = "btnSelectCertWinServer";
			this.btnSelectCertWinServer.Size = new System.Drawing.Size(27, 25);
			this.btnSelectCertWinServer.TabIndex = 9;
			this.btnSelectCertWinServer.Text = "...";
			this.btnSelectCertWinServer.UseVisualStyleBackColor = true;
			this.btnSelectCertWinServer.Visible = false;
			// 
			// labelCertWinServer
			// 
			this.labelCertWinServer.AutoSize = true;
			this.labelCertWinServer.Location = new System.Drawing.Point(10, 117);
			this.labelCertWinServer.Name = "labelCertWinServer";
			this.labelCertWinServer.Size = new System.Drawing.Size(65, 13);
			this.labelCertWinServer.TabIndex = 7;
			this.labelCertWinServer.Text = "Thumbprint:";
			this.labelCertWinServer.Visible = false;
			// 
			// txtCertWinServer
			// 
			this.txtCertWinServer.Location = new System.Drawing.Point(83, 114);
			this.txtCertWinServer.Name = "txtCertWinServer";
			this.txtCertWinServer.Size = new System.Drawing.Size(327, 21);
			this.txtCertWinServer.TabIndex = 8;
			this.txtCertWinServer.Visible = false;
			// 
			// comboCertStoreType
			// 
			this.comboCertStoreType.DropDownStyle = ComboBoxStyle.DropDownList;
			this.comboCertStoreType.FormattingEnabled = true;
			this.comboCertStoreType.Location = new System.Drawing.Point(83, 48);
			this.comboCertStoreType.Name = "comboCertStoreType";
			this.comboCertStoreType.Size = new System.Drawing.Size(200, 21);
			this.comboCertStoreType.TabIndex = 4;
			this.comboCertStoreType.Visible = false;
			// 
			// labelCertStoreType
			// 
			this.labelCertStoreType.AutoSize = true;
			this.labelCertStoreType.Location = new System.Drawing.Point(10, 51);
			this.labelCertStoreType.Name = "labelCertStoreType";
			this.labelCertStoreType.Size = new System.Drawing.Size(66, 13);
			this.labelCertStoreType.TabIndex = 3;
			this.labelCertStoreType.Text = "Role:";
			this.labelCertStoreType.Visible = false;
			// 
			// comboCertStoreName
			// 
			this.comboCertStoreName.DropDownStyle = ComboBoxStyle.DropDownList;
			this.comboCertStoreName.FormattingEnabled = true;
			this.comboCertStoreName.Location = new System.Drawing.Point(83, 15);
			this.comboCertStoreName.Name = "comboCertStoreName";
			this.comboCertStoreName.Size = new System.Drawing.Size(200, 21);
			this.comboCertStoreName.TabIndex = 2;
			// 
			// labelCertStoreName
			// 
			this.labelCertStoreName.AutoSize = true;
			this.labelCertStoreName.Location = new System.Drawing.Point(10, 21);
			this.labelCertStoreName.Name = "labelCertStoreName";
			this.labelCertStoreName.Size = new System.Drawing.Size(51, 13);
			this.labelCertStoreName.TabIndex = 1;
			this.labelCertStoreName.Text = "Location:";
			// 
			// btnUserConfigurationExpressions
			// 
			this.btnUserConfigurationExpressions.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Left)));
			this.btnUserConfigurationExpressions.BackgroundImage = Properties.Resources.ShowExpressions;
			this.btnUserConfigurationExpressions.BackgroundImageLayout = ImageLayout.Zoom;
			this.btnUserConfigurationExpressions.Location = new System.Drawing.Point(10, 299);
			this.btnUserConfigurationExpressions.Name = "btnUserConfigurationExpressions";
			this.btnUserConfigurationExpressions.Size = new System.Drawing.Size(26, 23);
			this.btnUserConfigurationExpressions.TabIndex = 41;
			this.toolTip1.SetToolTip(this.btnUserConfigurationExpressions, "Set filter for configuration list");
			this.btnUserConfigurationExpressions.UseVisualStyleBackColor = true;
			this.btnUserConfigurationExpressions.Click += new System.EventHandler(this.btnUserConfigurationExpressions_Click);
			// 
			// RestConnectionManagerForm
			// 
			this.AcceptButton = this.btnOK;
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = AutoScaleMode.Font;
			this.CancelButton = this.btnCancel;
			this.ClientSize = new System.Drawing.Size(494, 331);
			this.Controls.Add(this.btnUserConfigurationExpressions);
			this.Controls.Add(this.btnFTP);
			this.Controls.Add(this.tabControlREST);
			this.Controls.Add(this.btnHelp);
			this.Controls.Add(this.btnOK);
			this.Controls.Add(this.btnCancel);
			this.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
			this.MinimizeBox = false;
			this.Name = "RestConnectionManagerForm";
			this.Text = this.DisplayName;
			this.Load += new System.EventHandler(this.OtherConnectionManagerForm_Load);
			this.tabPageProxy.ResumeLayout(false);
			this.groupBoxProxy.ResumeLayout(false);
			this.groupBoxProxy.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.numProxyPort)).EndInit();
			this.groupBoxProxyCredentials.ResumeLayout(false);
			this.groupBoxProxyCredentials.PerformLayout();
			this.tabLogin.ResumeLayout(false);
			this.tabLogin.PerformLayout();
			this.groupBoxUserDefined.ResumeLayout(false);
			this.groupBoxUserDefined.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.dgvSecurity)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numServerTimeout)).EndInit();
			this.tabControlREST.ResumeLayout(false);
			this.tabPageOptions.ResumeLayout(false);
			this.tabPageOptions.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.numRequestsPerMinute)).EndInit();
			this.groupBoxRetry.ResumeLayout(false);
			this.groupBoxRetry.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.numRetryCount)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.numRetryPause)).EndInit();
			this.tabCertificate.ResumeLayout(false);
			this.tabCertificate.PerformLayout();
			this.ResumeLayout(false);

		}

		/// <summary>
		/// Creates row 0, a combo cell that later holds the authentication method names. It stays
		/// hidden until `RefreshConfigurationAuthentication` finds more than one method.
		/// </summary>
		private void Authenticate()
		{
			var row = this.dgvSecurity.Rows[this.dgvSecurity.Rows.Add()];
			row.Cells[0].Value = "Authenticate:";
			var authenticateDataGridViewComboBoxCell = new DataGridViewComboBoxCell();
			authenticateDataGridViewComboBoxCell.FlatStyle = FlatStyle.Flat;
			row.Cells[1] = authenticateDataGridViewComboBoxCell;

			row.Visible = false;
		}

		private void Security()
		{
			// The store-name handler is attached only after `SelectedIndex` is set to 0. That
			// initial selection therefore does not run the handler and clear the certificate
			// fields.
			this.comboCertStoreName.Items.AddRange(CertificateLocations);
			this.comboCertStoreName.SelectedIndex = 0;
			this.comboCertStoreName.SelectedIndexChanged += new System.EventHandler(this.comboCertStoreName_SelectedIndexChanged);
			this.comboCertStoreType.SelectedIndexChanged += new System.EventHandler(this.comboCertStoreType_SelectedIndexChanged);
			// Binds the enum values of `StoreName`, so `SelectedItem` can be cast straight back to
			// `StoreName` in `IsValid` and the thumbprint picker.
			this.comboCertStoreType.DataSource = Enum.GetValues(typeof(StoreName));
			this.btnSelectCertOpenServer.Click += new System.EventHandler(this.btnSelectCertOpenServer_Click);
			this.btnSelectCertWinServer.Click += new System.EventHandler(this.btnSelectCertWinServer_Click);
		}
		#endregion

		/// <summary>
		/// The combo items must exist before `RefreshConfiguration`, because `GetConfigurationKey`
		/// finds the file-based entry by scanning them.
		/// </summary>
		private void OtherConnectionManagerForm_Load(object sender, EventArgs e)
		{
			this.PopulateConfigurations();
			this.RefreshConfiguration();
			if (NewConfigurationToSelectOnLoad != null)
			{
				comboConfiguration.Text = NewConfigurationToSelectOnLoad;
				comboConfiguration.Enabled = false;
				// Reset so a later dialog instance is not forced onto the same configuration.
				NewConfigurationToSelectOnLoad = null;
			}
		}

		private void txtServerHost_TextChanged(object sender, EventArgs e)
		{
			TrackServerHost();
		}

		bool suppressChangedEvent = false;

		/// <summary>
		/// Recolors every URL match in the host box. The flag blocks re-entry while it changes
		/// selections and colors. With no match, the default color comes back once and `DetectUrls`
		/// is turned back on. With a match, `DetectUrls` is switched off, all text is reset to the
		/// window color, each match is painted dark magenta, and the caret is restored.
		/// </summary>
		private void TrackServerHost()
		{
			if (suppressChangedEvent)
				return;
			suppressChangedEvent = true;
			try
			{
				// Remember current caret position (prefix length stays stable).
				int selStart = txtServerHost.SelectionStart;
				int selLen = txtServerHost.SelectionLength;

				if (!rxUrl.IsMatch(txtServerHost.Text))
				{
					if (!txtServerHost.DetectUrls)
					{
						txtServerHost.SelectAll();
						txtServerHost.SelectionColor = SystemColors.WindowText;
						txtServerHost.Select(selStart, selLen);
						txtServerHost.DetectUrls = true;
					}
					return;
				}

				if (txtServerHost.DetectUrls)
					txtServerHost.DetectUrls = false;

				txtServerHost.SelectAll();
				txtServerHost.SelectionColor = SystemColors.WindowText;
				foreach (Match match in rxUrl.Matches(txtServerHost.Text))
				{
					txtServerHost.Select(match.Index, match.Length);
					txtServerHost.SelectionColor = Color.DarkMagenta;
				}

				txtServerHost.Select(selStart, selLen);

				// With an empty selection, `SelectionColor` sets the typing color. Resetting it
				// keeps characters typed right after a URL from coming out magenta.
				if (selLen == 0)
					txtServerHost.SelectionColor = SystemColors.WindowText;
			}
			finally
			{
				suppressChangedEvent = false;
			}
		}

		/// <summary>
		/// Called through `BeginInvoke` from the double-click handler, so it runs after the
		/// control's own word selection. It then widens the selection to the whole URL containing
		/// the clicked character, if any.
		/// </summary>
		private void OnServerHostDoubleClick(int index)
		{
			foreach (Match match in rxUrl.Matches(txtServerHost.Text))
			{
				if (index >= match.Index && index < match.Index + match.Length)
				{
					txtServerHost.Select(match.Index, match.Length);
					return;
				}
			}
		}

		/// <summary>
		/// Empty text gives the invalid-host message. Otherwise the first `rxUrl` match, if any, is
		/// formatted into the placeholder message. The method returns true only when no message was
		/// set.
		/// </summary>
		private bool TryValidServerHost(out string message)
		{
			message = string.Empty;
			if (string.IsNullOrEmpty(txtServerHost.Text))
			{
				message = Res.Connections.InvalidServerHost;
			}
			else
			{
				var match = rxUrl.Match(txtServerHost.Text);
				if (match.Success)
				{
					message = string.Format(Res.Connections.InvalidServerHostPlaceholder_1P, match.Value);
				}
			}
			return string.IsNullOrEmpty(message);
		}

		#region base class

		/// <summary>
		/// Routes F1 to the same logic as the Help button and marks the event handled.
		/// </summary>
		protected override void OnHelpRequested(HelpEventArgs hevent)
		{
			btnHelp_Click(null, EventArgs.Empty);
			hevent.Handled = true;
		}

		// override base to display link
		protected override void btnHelp_Click(object sender, EventArgs e)
		{
			string selectedURL;
			if (configurationHelp != null && tabControlREST.SelectedTab == tabLogin)
			{
				selectedURL = configurationHelp;
			}
			else
			{
				selectedURL = "http://www.welrerio.com/ssis/rest-connection";
				if (tabControlREST.SelectedTab == tabPageOptions)
					selectedURL += "#options";
				else if (tabControlREST.SelectedTab == tabPageProxy)
					selectedURL += "#proxy";
			}
			UtilsUI.OpenProductHelpTopicOnline(selectedURL);
		}

		/// <summary>
		/// Only the first failing check sets a message. A missing configuration is a hard failure
		/// shown as an error. Any other failure asks whether to save incomplete settings: answering
		/// Yes returns true, No returns false. Either way, the offending tab is selected and its
		/// control focused.
		/// </summary>
		protected override bool IsValid()
		{
			string message = string.Empty;
			Control invalidControl = null;
			TabPage invalidTab = null;
			bool forceInvalid = false;

			if (string.IsNullOrEmpty(comboConfiguration.Text) || comboConfiguration.SelectedItem == null)
			{
				invalidControl = comboConfiguration;
				invalidTab = tabLogin;
				message = Res.Connections.InvalidConfiguration;
				forceInvalid = true; // no configuration is not acceptable
			}
			else if (string.IsNullOrEmpty(txtServerHost.Text))
			{
				invalidControl = txtServerHost;
				invalidTab = tabLogin;
				message = Res.Connections.InvalidServerHost;
			}
			else if (!TryValidServerHost(out message))
			{
				invalidControl = txtServerHost;
				invalidTab = tabLogin;
			}
			else // Require auth fields only when the chosen config uses Authentication.
				if (m_connection.GetConfiguration().Authentication != null)
			{
				if (IsTokenAuthentication())
				{
					if (TokenStoreType == WelreRio.Rest.Connection.TokenStoreType_File && string.IsNullOrEmpty(TokenFile))
					{
						invalidControl = dgvSecurity;
						invalidTab = tabLogin;
						message = Res.Connections.InvalidTokenFile;
					}
					else if (TokenStoreType == WelreRio.Rest.Connection.TokenStoreType_Variable && string.IsNullOrEmpty(TokenId))
					{
						invalidControl = dgvSecurity;
						invalidTab = tabLogin;
						message = Res.Connections.InvalidTokenName;
					}
					else if (string.IsNullOrEmpty(TokenPwd))
					{
						invalidControl = dgvSecurity;
						invalidTab = tabLogin;
						message = Res.Connections.InvalidTokenPwd;
					}
					else
					{
						try
						{
							// Loads the token from the file or the database with the entered
							// password. Its stored "config" name must equal the current
							// configuration name. A load error or a name mismatch is thrown, and
							// the catch turns it into the message.
							ObjectInstance token = TokenStoreType == WelreRio.Rest.Connection.TokenStoreType_File ? m_connection.LoadToken(TokenFile, TokenPwd, false) : m_connection.LoadDatabaseToken(TokenConnectionString, Utils.ExtractTokenId(TokenId), TokenPwd);
							string configurationName = Convert.ToString(token["config"]);
							if (configurationName != this.configurationName)
							{
								throw new Exception(string.Format(Res.Connections.DifferentConfigurationInTokenFile_2P, token["config"], this.configurationName));
							}
						}
						catch (Exception exc)
						{
							invalidControl = dgvSecurity;
							invalidTab = tabLogin;
							message = exc.Message;
						}
					}
				}
				else
					foreach (DataGridViewRow dgvRow in dgvSecurity.Rows)
					{
						// Skips row 0 and stops at the first empty value. Rows carrying a
						// `UserParameter` in `Cells[2].Tag` are skipped when the parameter is
						// optional; otherwise its documentation becomes the message. Rows with no
						// parameter report the generic message with the row's name.
						if (dgvSecurity.Rows.IndexOf(dgvRow) != 0 && string.IsNullOrEmpty((string)dgvRow.Cells[1].Value))
						{
							invalidControl = dgvSecurity;
							invalidTab = tabLogin;
							WelreRio.Rest.Configuration.UserParameter up = (WelreRio.Rest.Configuration.UserParameter)dgvRow.Cells[2].Tag;
							if (up != null)
							{
								if (!WelreRio.Rest.Connection.IsRequiredParameter(up))
									continue;
								message = up.Documentation;
							}
							else
							{
								message = string.Format(Res.Connections.ParameterNotSpecified_1P, dgvRow.Cells[0].Value);
							}
							break;
						}
					}
			}

			// Certificate checks run only when every earlier check passed.
			if (string.IsNullOrEmpty(message))
			{
				// Validate user certificate
				try
				{
					if (comboCertStoreName.Text == Res.Connections.CertLocationFile && !string.IsNullOrWhiteSpace(txtCertOpenServer.Text))
					{
						// The object is built only to test the file: the constructor throws when
						// the path cannot be read or the password does not open it.
						new X509Certificate2(txtCertOpenServer.Text, txtCertPasswordPem.Text);
					}
				}
				catch (Exception exc)
				{
					invalidControl = txtCertOpenServer;
					invalidTab = tabCertificate;
					message = exc.Message;
				}

				// A thumbprint must match exactly one certificate in the chosen store and
				// location. Both zero and several matches count as invalid.
				if (comboCertStoreName.Text == Res.Connections.CertLocationCurrentUser || comboCertStoreName.Text == Res.Connections.CertLocationLocalMachine)
				{
					if (!string.IsNullOrWhiteSpace(txtCertWinServer.Text))
					{
						StoreLocation storeLocation = comboCertStoreName.Text == Res.Connections.CertLocationCurrentUser ? StoreLocation.CurrentUser : StoreLocation.LocalMachine;
						X509Store store = new X509Store((StoreName)comboCertStoreType.SelectedItem, storeLocation);
						store.Open(OpenFlags.ReadOnly);
						X509Certificate2Collection discoveredCer = store.Certificates.Find(X509FindType.FindByThumbprint, txtCertWinServer.Text, false);
						store.Close();
						if (discoveredCer.Count == 0)
						{
							invalidControl = txtCertWinServer;
							invalidTab = tabCertificate;
							message = Res.Connections.NoCertificateFound;
						}
						else if (discoveredCer.Count > 1)
						{
							invalidControl = txtCertWinServer;
							invalidTab = tabCertificate;
							message = Res.Connections.MoreThanOneCertificateFound;
						}
					}
				}
			}

			if (!string.IsNullOrEmpty(message))
			{
				if (forceInvalid)
				{
					MessageBox.Show(message, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Error);
				}
				else
				{
					// For example, the user answers Yes: `forceInvalid` stays false, the method
					// returns true, and the settings are kept with the warning acknowledged.
					forceInvalid = DialogResult.No == MessageBox.Show(string.Format(Res.Connections.AskToSaveIncompleteSettings_1P, message), this.Text, MessageBoxButtons.YesNo, MessageBoxIcon.Warning);
				}

				this.tabControlREST.SelectedTab = invalidTab;
				invalidControl.Focus();
			}

			return !forceInvalid;
		}

		/// <summary>
		/// `StoreProps` writes the current controls into `m_connection` so its connection string
		/// reflects unsaved edits. A separate connection receives that string and does the connect
		/// and test request, and the close callback releases it. The finally restores the original
		/// string, so the test leaves the dialog's connection unchanged.
		/// </summary>
		private async void btnTestConnection_Click(object sender, EventArgs e)
		{
			string configurationString = m_connection.ConnectionString;
			try
			{
				StoreProps();

				if (!m_connection.HasTestEndpoint())
				{
					UtilsUI.ShowInfo(Res.Connections.NoTestEndpointSpecified);
					return;
				}

				m_connection.RetainSameConnection = false;

				var independentConnection = (WelreRio.Rest.Connection)UtilsUI.AcquireIndependentConnection(ConnectionManager);
				independentConnection.ConnectionString = m_connection.m_connectionString;

				await UtilsUI.TestConnection(
					btnTestConnection,
					() =>
					{
						independentConnection.Connect();
						independentConnection.SendTestRequest();
					},
					() => independentConnection.Close());
			}
			catch (Exception ex)
			{
				UtilsUI.ShowException(ex);
			}
			finally
			{
				m_connection.ConnectionString = configurationString;
			}
		}

		#endregion

		/// <summary>
		/// Copies `m_connection` into the controls. The configuration and authentication must come
		/// first, because `IsTokenAuthentication` reads row 0 of the grid to decide which fields
		/// follow.
		/// </summary>
		private void RefreshConfiguration()
		{
			if (m_connection == null) return;

			if (m_connection.SourceType == WelreRio.Rest.ConfigurationSourceType.File)
			{
				// For a file source, the stored file name is mapped back to its display key. An
				// unknown file yields an empty text.
				comboConfiguration.Text = GetConfigurationKey(m_connection.Configuration);
			}
			else if (m_connection.SourceType == WelreRio.Rest.ConfigurationSourceType.Xml)
			{
				configurationXml = m_connection.Configuration;
				configurationManager = WelreRio.Rest.Connection.LoadXmlConfiguration(configurationXml);
				comboConfiguration.Text = Consts.CustomConfiguration;
			}

			txtServerHost.Text = m_connection.ServerHost;
			this.Authentication = m_connection.Authentication;

			if (IsTokenAuthentication())
			{
				TokenStoreType = m_connection.TokenStoreType;
				if (m_connection.TokenStoreType == WelreRio.Rest.Connection.TokenStoreType_File)
				{
					TokenFile = m_connection.TokenStore;
					TokenPwd = m_connection.TokenPassword;
				}
				else
				{
					TokenConnectionString = m_connection.TokenStore;
					// The displayed variable combines the stored id with the server from the token
					// connection string; `StoreProps` splits it again with `ExtractTokenId`.
					TokenId = Utils.AppendServerHost(m_connection.TokenId, TokenConnectionString);
					TokenPwd = m_connection.TokenPassword;
				}
			}
			else
			{
				// Each parameter row looks up its value by the row's name in the stored key/value
				// list. Names missing from the list get a null value.
				Hashtable userConfigProperties = Utils.LoadSimpleKeyValueList(m_connection.UserConfiguration);
				foreach (DataGridViewRow dgvRow in dgvSecurity.Rows)
					if (dgvSecurity.Rows.IndexOf(dgvRow) != 0)
						dgvRow.Cells[1].Value = userConfigProperties[dgvRow.Cells[0].Value];
			}

			numServerTimeout.Value = m_connection.ServerTimeout;

			chkLogFile.Checked = !string.IsNullOrEmpty(m_connection.LogFile);
			txtLogFile.Text = m_connection.LogFile;
			// Called directly because assigning `Checked` its current value raises no
			// `CheckedChanged`, which would leave the file box's enabled state stale.
			chkLogFile_CheckedChanged(null, null);

			numRequestsPerMinute.Value = m_connection.RequestsPerMinute;
			// A retry count of 0 means retry is off. Any positive count checks the box and enables
			// the retry group.
			chkRetry.Checked = m_connection.Retry > 0;
			chkRetry_CheckedChanged(null, null);
			numRetryCount.Value = m_connection.Retry;
			numRetryPause.Value = m_connection.RetryPause;
			txtRetryError.Text = m_connection.RetryError;

			chkIgnoreCertificateErrors.Checked = m_connection.IgnoreCertificateErrors;

			txtProxyHost.Text = m_connection.ProxyHost;
			numProxyPort.Value = m_connection.ProxyPort;
			txtProxyUser.Text = m_connection.ProxyUser;
			txtProxyPassword.Text = m_connection.ProxyPassword;
			txtProxyBypassList.Text = m_connection.ProxyBypassList;
			chkProxyBypassLocal.Checked = m_connection.ProxyBypassLocal;

			if (m_connection.ClientCertificateStorageType == WelreRio.Rest.CertificateStorageType.ServerOpen)
			{
				// Changing the location combo runs a handler that clears the certificate text
				// boxes, so the file and password are filled only after the location is set.
				comboCertStoreName.Text = Res.Connections.CertLocationFile;
				txtCertOpenServer.Text = m_connection.ClientCertificateStorage;
				txtCertPasswordPem.Text = m_connection.ClientCertificatePassword;
			}
			else if (m_connection.ClientCertificateStorageType == WelreRio.Rest.CertificateStorageType.WindowsCurrentUser)
			{
				comboCertStoreName.Text = Res.Connections.CertLocationCurrentUser;
			}
			else if (m_connection.ClientCertificateStorageType == WelreRio.Rest.CertificateStorageType.WindowsLocalMachine)
			{
				comboCertStoreName.Text = Res.Connections.CertLocationLocalMachine;
			}

			// Windows-store certificates are stored as store name, separator, thumbprint. The
			// store type is set before the thumbprint because its change handler empties the
			// thumbprint box.
			if (m_connection.ClientCertificateStorageType == WelreRio.Rest.CertificateStorageType.WindowsCurrentUser || m_connection.ClientCertificateStorageType == WelreRio.Rest.CertificateStorageType.WindowsLocalMachine)
			{
				string[] parts = m_connection.ClientCertificateStorage.Split(new string[] { WelreRio.Rest.Connection.CertificateStorageSeparator }, StringSplitOptions.RemoveEmptyEntries);
				StoreName storeName;
				if (parts.Length != 0 && Enum.TryParse<StoreName>(parts[0], out storeName))
					comboCertStoreType.SelectedItem = storeName;
				if (parts.Length > 1)
					txtCertWinServer.Text = parts[1];
			}

			RefreshFileManager(m_connection.GetConfiguration());
		}

		/// <summary>
		/// Sets connection string but doesn't open the connection.
		/// </summary>
		protected override void StoreProps()
		{
			if (m_connection == null) return;

			m_connection.ServerHost = txtServerHost.Text;
			m_connection.Authentication = this.Authentication;

			if (IsTokenAuthentication())
			{
				m_connection.TokenStoreType = TokenStoreType;
				if (TokenStoreType == WelreRio.Rest.Connection.TokenStoreType_File)
				{
					m_connection.TokenStore = TokenFile;
					m_connection.TokenPassword = TokenPwd;
				}
				else
				{
					m_connection.TokenStore = TokenConnectionString;
					m_connection.TokenId = Utils.ExtractTokenId(TokenId);
					m_connection.TokenPassword = TokenPwd;
				}
			}
			else
			{
				Hashtable userConfigProperties = new Hashtable();
				// `EndEdit` commits a value still in the editing control; without it, the last
				// typed parameter would be missed.
				dgvSecurity.EndEdit();
				foreach (DataGridViewRow dgvRow in dgvSecurity.Rows)
					if (dgvSecurity.Rows.IndexOf(dgvRow) != 0)
						userConfigProperties[dgvRow.Cells[0].Value] = dgvRow.Cells[1].Value;
				m_connection.UserConfiguration = Utils.SaveSimpleKeyValueList(userConfigProperties);
			}

			m_connection.ServerTimeout = (int)numServerTimeout.Value;

			m_connection.LogFile = chkLogFile.Checked ? txtLogFile.Text : string.Empty;

			m_connection.RequestsPerMinute = (int)numRequestsPerMinute.Value;
			// When retry is unchecked, 0 is stored whatever the count box holds.
			m_connection.Retry = chkRetry.Checked ? (int)numRetryCount.Value : 0;
			m_connection.RetryPause = (int)numRetryPause.Value;
			m_connection.RetryError = txtRetryError.Text;

			m_connection.IgnoreCertificateErrors = chkIgnoreCertificateErrors.Checked;

			m_connection.ProxyHost = txtProxyHost.Text;
			m_connection.ProxyPort = (int)numProxyPort.Value;
			m_connection.ProxyUser = txtProxyUser.Text;
			m_connection.ProxyPassword = txtProxyPassword.Text;
			m_connection.ProxyBypassList = txtProxyBypassList.Text;
			m_connection.ProxyBypassLocal = chkProxyBypassLocal.Checked;

			if (comboCertStoreName.Text == Res.Connections.CertLocationFile)
			{
				m_connection.ClientCertificateStorageType = WelreRio.Rest.CertificateStorageType.ServerOpen;
				m_connection.ClientCertificateStorage = txtCertOpenServer.Text;
				m_connection.ClientCertificatePassword = txtCertPasswordPem.Text;
			}
			else if (comboCertStoreName.Text == Res.Connections.CertLocationCurrentUser)
			{
				m_connection.ClientCertificateStorageType = WelreRio.Rest.CertificateStorageType.WindowsCurrentUser;
			}
			else if (comboCertStoreName.Text == Res.Connections.CertLocationLocalMachine)
			{
				m_connection.ClientCertificateStorageType = WelreRio.Rest.CertificateStorageType.WindowsLocalMachine;
			}

			if (comboCertStoreName.Text == Res.Connections.CertLocationCurrentUser || comboCertStoreName.Text == Res.Connections.CertLocationLocalMachine)
			{
				// For example, store `My` with thumbprint `AB12` becomes `My`, the separator, then
				// `AB12`. An empty thumbprint stores an empty string.
				m_connection.ClientCertificateStorage = string.IsNullOrWhiteSpace(txtCertWinServer.Text) ? string.Empty : string.Format("{0}{1}{2}", comboCertStoreType.SelectedItem.ToString(), WelreRio.Rest.Connection.CertificateStorageSeparator, txtCertWinServer.Text);
			}

            var connectionString = m_connection.ConnectionString;
        }

		/// <summary>
		/// Item 0 is the custom entry with a null value. Each configuration file becomes a
		/// key/value pair shown by its key, for example "Foo.xml" becomes key "Foo" with value
		/// "Foo.xml".
		/// </summary>
		private void PopulateConfigurations()
		{
			comboConfiguration.DisplayMember = "Key";
			comboConfiguration.Items.Add(new System.Collections.DictionaryEntry(Consts.CustomConfiguration, null));

			var files = WelreRio.Rest.Connection.GetConfigurationFiles();
			foreach (string file in files)
			{
				var item = new System.Collections.DictionaryEntry(
					System.IO.Path.GetFileNameWithoutExtension(file),
					System.IO.Path.GetFileName(file));
				comboConfiguration.Items.Add(item);
			}
		}

		/// <summary>
		/// Compares file names case-insensitively, so a stored path and a bare file name both
		/// match. The custom entry is skipped because its value is null. If several entries match,
		/// the last one wins; no match gives an empty string.
		/// </summary>
		private string GetConfigurationKey(string restConfigurationValue)
		{
			if (string.IsNullOrEmpty(restConfigurationValue)) return string.Empty;

			string value = string.Empty;

			foreach (System.Collections.DictionaryEntry entry in comboConfiguration.Items)
			{
				// find matching configuration in the configuration dropdown list
				// the dropdown contains pairs of names and values
				var restConfigurationColumnValue = (string)entry.Value;
				if (!string.IsNullOrEmpty(restConfigurationColumnValue))
				{
					if (string.Equals(
							Path.GetFileName(restConfigurationColumnValue)
							, Path.GetFileName(restConfigurationValue)
							, StringComparison.OrdinalIgnoreCase))
						value = (string)entry.Key;
				}
			}

			return value;
		}

		/// <summary>
		/// Apart from the empty check, the argument is not used: the value comes from the selected
		/// item, and is null for the custom entry. With no selected item the indexer throws, and
		/// the calling handler's catch restores the last valid text.
		/// </summary>
		private string GetConfigurationValue(string restConfigurationKey)
		{
			if (string.IsNullOrEmpty(restConfigurationKey)) return string.Empty;

			string value = (string)((System.Collections.DictionaryEntry)(comboConfiguration.Items[comboConfiguration.SelectedIndex])).Value;

			return value;
		}

		/// <summary>
		/// The file-transfer button appears only when the configuration defines file manager
		/// entries.
		/// </summary>
		private void RefreshFileManager(WelreRio.Rest.Configuration.ConnectionManager restConfiguration)
		{
			btnFTP.Visible = restConfiguration != null && restConfiguration.FileManager != null && restConfiguration.FileManager.Length != 0;
			UpdateFileManagerLocationXPosition();
		}

		private void UpdateFileManagerLocationXPosition()
		{
			// Places the file-transfer button 6 pixels right of the expressions button, or in its
			// spot when that button is hidden in token mode.
			btnFTP.Left = btnUserConfigurationExpressions.Visible ? btnUserConfigurationExpressions.Right + 6 : btnUserConfigurationExpressions.Left;
		}

		private string GetFileMangerTitle(WelreRio.Rest.Configuration.ConnectionManager cm)
		{
			return (cm != null && !string.IsNullOrWhiteSpace(cm.Name) ? cm.Name : DEFAULT_CONNECTION_NAME) + " - Manage File Transfer";
		}

		/// <summary>
		/// Loads the chosen configuration. The custom entry uses `configurationXml`, falling back
		/// to the basic template, and stores the XML in the connection; a file entry loads the file
		/// and stores its name. The host is then replaced by the configuration's endpoint, and the
		/// grid is rebuilt. On any exception, the error is shown and the combo is reverted to the
		/// last valid text.
		/// </summary>
		private void comboConfiguration_SelectedIndexChanged(object sender, EventArgs e)
		{
			this.Cursor = Cursors.WaitCursor;
			configurationHelp = null;
			try
			{
				tokenUserConfiguration = null;

				WelreRio.Rest.Configuration.ConnectionManager cm = null;
				if (string.IsNullOrEmpty(comboConfiguration.Text))
				{
					SetConfigurationName(Consts.DefaultName);
				}
				else
				{
					string restConfigurationValue = this.GetConfigurationValue(comboConfiguration.Text);
					// The configuration editor button is offered only for the custom entry.
					btnConfigurationHelp.Visible = string.IsNullOrEmpty(restConfigurationValue);
					if (string.IsNullOrEmpty(restConfigurationValue))
					{
						if (string.IsNullOrEmpty(configurationXml))
						{
							configurationXml = WelreRio.Rest.Connection.ReadBasicConfigurationXml();
							configurationManager = WelreRio.Rest.Connection.LoadXmlConfiguration(this.configurationXml);
						}
						cm = configurationManager;
						m_connection.Configuration = configurationXml;
					}
					else
					{
						cm = WelreRio.Rest.Connection.LoadConfigurationFromFile(restConfigurationValue);
						m_connection.Configuration = restConfigurationValue;
					}

					configurationHelp = cm.Help;

					SetConfigurationName(cm.Name);
				}

				lastValidComboConfigurationText = comboConfiguration.Text;

				txtServerHost.Text = cm == null ? string.Empty : cm.Service.EndPoint;

				// and Authentication method
				DataGridViewComboBoxCell authenticate = GetLookupDataSource();
				// Clearing the combo's list makes `RefreshUserConfigurationDataGrid` call
				// `RefreshConfigurationAuthentication` for the new configuration.
				authenticate.DataSource = null;
				authenticate.Value = string.Empty;

				RefreshUserConfigurationDataGrid();
				// With the cache just reset, this records the new grid's default values under the
				// current method name.
				RefreshTokenControl();

				// Documentation for configuration
				btnDocHelp.Enabled = true;

				RefreshFileManager(cm);
			}
			catch (Exception ex)
			{
				UtilsUI.ShowException(ex);

				RefreshFileManager(null);

				if (string.IsNullOrEmpty(lastValidComboConfigurationText))
				{
					comboConfiguration.SelectedIndex = -1;
				}
				comboConfiguration.Text = lastValidComboConfigurationText;
			}
			finally
			{
				this.Cursor = Cursors.Default;
				comboConfiguration.Focus();
			}
		}

		private void comboConfiguration_LostFocus(object sender, EventArgs e)
		{
			if (comboConfiguration.SelectedItem == null && !string.IsNullOrEmpty(lastValidComboConfigurationText))
			{
				comboConfiguration.Text = lastValidComboConfigurationText;
			}
		}

		/// <summary>
		/// The stored name is what `IsValid` compares against the configuration recorded inside a
		/// token.
		/// </summary>
		private void SetConfigurationName(string configurationName)
		{
			// remember connection selected configuration name
			// later for final validation
			this.configurationName = configurationName;

			this.Text = string.Format(Consts.RestTitle_1P, configurationName) + UtilsUI.GetVersionFx();
			DescriptionHeader = string.Format(Res.Connections.RestBanner_1P, configurationName);
		}

		/// <summary>
		/// Evaluates the token authentication switch
		/// </summary>
		private bool IsTokenAuthentication()
		{
			return IsTokenAuthentication(GetCurrentAuthenticationMethod());
		}

		/// <summary>
		/// Evaluates the token authentication switch
		/// </summary>
		private static bool IsTokenAuthentication(WelreRio.Rest.Configuration.Authentication authentication)
		{
			return authentication != null && (authentication.Token != null && authentication.Token.Authorized != null);
		}

		#region event handlers

		/// <summary>
		/// Only advanced-edit cells raise `AdvancedEditCellEventArgs`; other cells return early.
		/// The clicked button's text picks the action: Browse opens a file dialog, or a database
		/// token picker when the store type is a variable. Set Property validates the host, then
		/// runs the authorization dialog on `m_connection`. The resulting path goes to the editing
		/// control if a cell is being edited, or else to the current cell.
		/// </summary>
		private void dgvSecurity_CellContentDoubleClick(object sender, DataGridViewCellEventArgs e)
		{
			if (e.ColumnIndex != 1)
				return;
			bool tokenFileBrowse = false;
			AdvancedEditCellEventArgs eventArg = e as AdvancedEditCellEventArgs;
			if (eventArg == null)
				return;
			var path = string.Empty;
			switch (eventArg.GetButton().Text)
			{
				case Res.Main.Browse:

					tokenFileBrowse = TokenStoreType == WelreRio.Rest.Connection.TokenStoreType_File; // browse file?

					if (tokenFileBrowse || !IsTokenAuthentication()) // browse file or database?
					{
						using (var dlg = new OpenFileDialog())
						{
							if (IsTokenAuthentication())
								dlg.Filter = Res.Connections.RestTokenFilesFilter;

							dlg.FileName = Convert.ToString(dgvSecurity[1, eventArg.RowIndex].Value);

							if (dlg.ShowDialog() == DialogResult.OK)
								path = dlg.FileName;
						}
					}
					else // database
					{
						using (var dlg = new SelectDatabaseToken(m_serviceProvider))
						{
							if (DesignUtils.ShowDialog(dlg, this, m_serviceProvider) == DialogResult.OK)
							{
								TokenConnectionString = dlg.TokenConnectionString;
								path = Utils.AppendServerHost(dlg.TokenId, TokenConnectionString);
							}
						}
					}
					break;
				case Res.Main.SetProperty:

					string restConfigurationValue;

					if (!TryValidServerHost(out restConfigurationValue))
					{
						MessageBox.Show(restConfigurationValue, this.Text, MessageBoxButtons.OK, MessageBoxIcon.Warning);
						tabControlREST.SelectedTab = tabLogin;
						txtServerHost.Focus();
						break;
					}

					using (var dlg = new AuthorizedTokenDlg(m_serviceProvider))
					{
						dlg.IsFileStorage = TokenStoreType == WelreRio.Rest.Connection.TokenStoreType_File;

						m_connection.ServerHost = txtServerHost.Text;
						m_connection.Authentication = Authentication;
						dlg.Connection = m_connection;

						if (DesignUtils.ShowDialog(dlg, this, m_serviceProvider) == DialogResult.OK)
						{
							if (dlg.IsFileStorage)
							{
								if (TokenStoreType != WelreRio.Rest.Connection.TokenStoreType_File)
								{
									// Changing the store type fires
									// `dgvSecurity_CellValueChanged`, which clears all token
									// fields. That is why the path, connection string and password
									// are assigned only after the switch.
									TokenStoreType = WelreRio.Rest.Connection.TokenStoreType_File;
									dgvSecurity.CurrentCell = CellTokenFile();
								}
								path = dlg.TokenFile;
							}
							else
							{
								if (TokenStoreType != WelreRio.Rest.Connection.TokenStoreType_Variable)
								{
									TokenStoreType = WelreRio.Rest.Connection.TokenStoreType_Variable;
									dgvSecurity.CurrentCell = CellTokenId();
								}
								TokenConnectionString = dlg.TokenConnectionString;
								path = Utils.AppendServerHost(dlg.TokenId, TokenConnectionString);
							}
							TokenPwd = dlg.TokenPwd;
						}
					}
					break;
				default:
					MessageBox.Show(string.Format(Res.Common.UnhandledType_1P, eventArg.GetButton().Text));
					break;
			}

			if (string.IsNullOrEmpty(path))
				return;
			// While a cell is in edit mode, its editor would overwrite a direct cell assignment on
			// commit, so the formatted value is set on the editor instead.
			if (dgvSecurity.EditingControl != null)
			{
				((IDataGridViewEditingControl)dgvSecurity.EditingControl).EditingControlFormattedValue = path;
			}
			else
			{
				dgvSecurity.CurrentCell.Value = path;
			}
		}

		/// <summary>
		/// Puts the selection on the first visible value cell: row 0 when several methods exist,
		/// otherwise row 1.
		/// </summary>
		private void dgvSecurity_Enter(object sender, System.EventArgs e)
		{
			if (dgvSecurity.Rows[0].Visible)
			{
				dgvSecurity[1, 0].Selected = true;
			}
			else if (dgvSecurity.Rows.Count > 1)
			{
				dgvSecurity[1, 1].Selected = true;
			}
		}

		/// <summary>
		/// Entering any value cell starts editing at once, so a click or tab lands in the editor.
		/// </summary>
		private void dgvSecurity_CellEnter(object sender, DataGridViewCellEventArgs e)
		{
			if (e.ColumnIndex == 1)
				((DataGridView)sender).BeginEdit(false);
		}

		private void dgvSecurity_SelectionChanged(object sender, EventArgs e)
		{
			((DataGridView)sender).ClearSelection();
		}

		private void btnLogFileBrowse_Click(object sender, EventArgs e)
		{
			using (var dlg = new SaveFileDialog())
			{
				dlg.Filter = Res.Connections.LogFilesFilter;
				dlg.FileName = txtLogFile.Text;

				if (dlg.ShowDialog() == DialogResult.OK)
					txtLogFile.Text = dlg.FileName;
			}
		}

		private void chkLogFile_CheckedChanged(object sender, EventArgs e)
		{
			txtLogFile.Enabled = chkLogFile.Checked;
			btnLogFileBrowse.Enabled = chkLogFile.Checked;
		}

		/// <summary>
		/// Documentation is taken from the first non-empty source, in this order: the token's
		/// authorized part, the token section, then the method itself.
		/// </summary>
		private void btnDocHelp_Click(object sender, EventArgs e)
		{
			WelreRio.Rest.Configuration.Authentication authenticate = GetCurrentAuthenticationMethod();
			if (authenticate == null)
				return;
			string doc = string.Empty;
			if (authenticate.Token != null)
			{
				if (authenticate.Token.Authorized != null)
					doc = authenticate.Token.Authorized.Documentation;

				if (string.IsNullOrEmpty(doc))
					doc = authenticate.Token.Documentation;
			}
			if (string.IsNullOrEmpty(doc))
				doc = authenticate.Documentation;
			DocUtils.DisplayDocumentation(doc);
		}

		private void chkRetry_CheckedChanged(object sender, EventArgs e)
		{
			groupBoxRetry.Enabled = chkRetry.Checked;
		}
		#endregion


		/// <summary>
		/// Returns null when there is no connection, no grid row or no configuration. Otherwise it
		/// resolves the method named in row 0 against the parsed configuration. A failure is shown
		/// to the user and also yields null.
		/// </summary>
		private WelreRio.Rest.Configuration.Authentication GetCurrentAuthenticationMethod()
		{
			WelreRio.Rest.Configuration.Authentication authenticate = null;
			if (m_connection == null)
				return authenticate;
			if (dgvSecurity.Rows.Count == 0)
				return authenticate;
			try
			{
				if (!string.IsNullOrEmpty(m_connection.Configuration))
					authenticate = WelreRio.Rest.Connection.GetAuthentication(m_connection.GetConfiguration(), this.Authentication);
			}
			catch (Exception exc)
			{
				UtilsUI.ShowException(exc);
			}
			return authenticate;
		}

		/// <summary>
		/// Rebuilds every row after row 0 for the current method, with `CellValueChanged` detached
		/// so the rebuild triggers no handlers. Rows are removed from a copied list because
		/// removing from the collection being enumerated is not allowed. The expressions button is
		/// hidden in token mode, and nothing is added when no method resolves.
		/// </summary>
		private void RefreshUserConfigurationDataGrid()
		{
			try
			{
				dgvSecurity.CellValueChanged -= new System.Windows.Forms.DataGridViewCellEventHandler(dgvSecurity_CellValueChanged);
				dgvSecurity.EndEdit();

				// Remove all user configuration rows
				foreach (DataGridViewRow dgvRow in new ArrayList(dgvSecurity.Rows))
				{
					if (dgvSecurity.Rows.IndexOf(dgvRow) != 0)
						dgvSecurity.Rows.Remove(dgvRow);
				}

                var authentication = GetCurrentAuthenticationMethod();

                btnUserConfigurationExpressions.Visible = !IsTokenAuthentication(authentication);

				UpdateFileManagerLocationXPosition();

				if (authentication == null)
					return;

				if (GetLookupDataSource().DataSource == null)
				{
					RefreshConfigurationAuthentication(m_connection.GetConfiguration());
				}

				if (IsTokenAuthentication(authentication)) // Token needs User configuration values too
				{
					// Builds rows 1–5 in the fixed order the token properties index.
					DataGridViewRow rowFile = dgvSecurity.Rows[dgvSecurity.Rows.Add()]; // tokenFile
					rowFile.Cells[0].Value = "Token Store:";

					var cell = new DataGridViewComboBoxCell();
					cell.FlatStyle = FlatStyle.Flat;
					cell.Items.Add(WelreRio.Rest.Connection.TokenStoreType_File);
					cell.Items.Add(WelreRio.Rest.Connection.TokenStoreType_Variable);
					rowFile.Cells[1] = cell;

					// The File default means row 2 (file) is shown and row 3 (variable) starts
					// hidden, matching what the store-type change handler would set.
					rowFile.Cells[1].Value = WelreRio.Rest.Connection.TokenStoreType_File;


					DataGridViewRow rowFilePath = dgvSecurity.Rows[dgvSecurity.Rows.Add()];
					rowFilePath.Cells[0].Value = "Token File:";

					var advCell = new DataGridViewAdvancedEditCell();
					advCell.Buttons = new string[] { Res.Main.Browse, Res.Main.SetProperty };
					rowFilePath.Cells[1] = advCell;

					DataGridViewRow rowId = dgvSecurity.Rows[dgvSecurity.Rows.Add()]; // tokenId
					rowId.Cells[0].Value = "Token Variable:";

					advCell = new DataGridViewAdvancedEditCell();
					advCell.Buttons = new string[] { Res.Main.Browse, Res.Main.SetProperty };
					rowId.Cells[1] = advCell;
					rowId.Visible = false; // hide

					DataGridViewRow rowPwd = dgvSecurity.Rows[dgvSecurity.Rows.Add()];
					// A true row `Tag` masks the value. The cell-formatting handler keeps the raw
					// value in `Cells[1].Tag` and shows one '●' per character, so "abc" shows as
					// "●●●". The editing handler puts the raw text back in the editor with the
					// system password character.
					rowPwd.Tag = true;
					rowPwd.Cells[0].Value = "Token Password:";

					// Row 5 is never shown; it only holds `TokenConnectionString`.
					DataGridViewRow rowStoreTypeChanged = dgvSecurity.Rows[dgvSecurity.Rows.Add()];
					rowStoreTypeChanged.Visible = false;
				}
				else // list all Authorization parameters
				{
					if (authentication.User == null)
						return;

					// Adds one row per user parameter: password types are masked and file types
					// get a Browse button. Defaults fill the value and documentation becomes the
					// tooltip. The `UserParameter` kept in `Cells[2].Tag` is what `IsValid` uses
					// to decide whether an empty value is allowed.
					foreach (var userParameter in authentication.User)
					{
						var userRowIndex = dgvSecurity.Rows.Add();

						DataGridViewRow row = dgvSecurity.Rows[userRowIndex];

						switch (userParameter.Type)
						{
							case WelreRio.Rest.Configuration.UserParameterType.Password:
								row.Tag = true;
								break;
							case WelreRio.Rest.Configuration.UserParameterType.File:
								var fileCell = new DataGridViewAdvancedEditCell();
								fileCell.Buttons = new string[] { Res.Main.Browse };
								row.Cells[1] = fileCell;
								break;
						}

						row.Cells[0].Value = userParameter.Name;
						if (!string.IsNullOrEmpty(userParameter.Default))
						{
							row.Cells[1].Value = userParameter.Default;
						}

						if (!string.IsNullOrEmpty(userParameter.Documentation))
							row.Cells[1].ToolTipText = userParameter.Documentation;

						row.Cells[2].Tag = userParameter;
					}
				}
			}
			finally
			{
				dgvSecurity.CellValueChanged += new System.Windows.Forms.DataGridViewCellEventHandler(dgvSecurity_CellValueChanged);
			}
		}

		private void RefreshConfigurationAuthentication(WelreRio.Rest.Configuration.ConnectionManager cm)
		{
			// With zero or one method, the list is left as is and row 0 stays hidden. With more,
			// the names become the combo list, keeping the current choice if it is still listed,
			// else taking the first.
			bool multipleAuthenthication = cm.Authentication != null && cm.Authentication.Length > 1;

			if (multipleAuthenthication)
			{
				var comboDataGridViewCell = (DataGridViewComboBoxCell)dgvSecurity[1, 0];
				var currentValue = (string)comboDataGridViewCell.Value;

				var authentications = cm.Authentication.Select(it => it.Name).ToList();
				comboDataGridViewCell.DataSource = authentications;
				var isFound = authentications.Contains(currentValue);

				if (isFound)
					comboDataGridViewCell.Value = currentValue;
				else
					comboDataGridViewCell.Value = authentications[0];
			}

			dgvSecurity.Rows[0].Visible = multipleAuthenthication;
		}

		/// <summary>
		/// Commits the authentication and token-store combos as soon as a new item is picked, so
		/// `CellValueChanged` fires right away rather than when the cell is left.
		/// </summary>
		private void dgvSecurity_CurrentCellDirtyStateChanged(object sender, EventArgs e)
		{
			if (!dgvSecurity.IsCurrentCellDirty)
				return;

			var c = dgvSecurity.CurrentCell;

			if (IsDgvAuthenticationCell(c.RowIndex, c.ColumnIndex)
				|| IsDgvTokenStoreCell(c.RowIndex, c.ColumnIndex))
			{
				dgvSecurity.CommitEdit(DataGridViewDataErrorContexts.Commit);
			}
		}

		/// <summary>
		/// A method change rebuilds the grid, refills it from the cache and re-enters edit mode. A
		/// store-type change shows the file row or the variable row and clears every token
		/// credential. Any other edit refreshes the cached values for the current method.
		/// </summary>
		private void dgvSecurity_CellValueChanged(object sender, DataGridViewCellEventArgs e)
		{
			if (updatingAutData)
				return;

			if (IsDgvAuthenticationCell(e.RowIndex, e.ColumnIndex))
			{
				RefreshUserConfigurationDataGrid();
				RefreshUserConfigurationDataGrid2();
				if (dgvSecurity.CurrentCell != null)
					dgvSecurity.BeginEdit(false);
				return;
			}
			else if (IsDgvTokenStoreCell(e.RowIndex, e.ColumnIndex))
			{
				if (TokenStoreType == WelreRio.Rest.Connection.TokenStoreType_File)
				{
					dgvSecurity.Rows[2].Visible = true;
					dgvSecurity.Rows[3].Visible = false;
				}
				else // database variables
				{
					dgvSecurity.Rows[2].Visible = false;
					dgvSecurity.Rows[3].Visible = true;
				}

				// reset credentials
				TokenFile = string.Empty;
				TokenId = string.Empty;
				TokenPwd = string.Empty;
				TokenConnectionString = string.Empty;

				return;
			}

			RefreshTokenControl();
		}

		static bool IsDgvAuthenticationCell(int rowIndex, int colIndex)
		{
			return rowIndex == 0 && colIndex == 1; // Authentication Combobox
		}

		bool IsDgvTokenStoreCell(int rowIndex, int colIndex)
		{
			// Row 1 is the store-type combo only in token mode; in the other mode it is a plain
			// parameter row.
			return IsTokenAuthentication() && rowIndex == 1 && colIndex == 1; // TokenStore Combobox
		}

		// save user configuration values
		private void RefreshTokenControl()
		{
			// Snapshots every row except row 0, hidden rows included, under the method name held
			// in row 0, replacing any earlier snapshot for that method.
			if (dgvSecurity.Rows.Count <= 1)
				return;

			if (tokenUserConfiguration == null)
				tokenUserConfiguration = new Dictionary<string, System.Collections.Specialized.NameValueCollection>();

			var authentication = string.Empty;
			System.Collections.Specialized.NameValueCollection userConfigProperties = new System.Collections.Specialized.NameValueCollection();

			// save token paramters
			foreach (DataGridViewRow dgvRow in dgvSecurity.Rows)
			{
				if (dgvSecurity.Rows.IndexOf(dgvRow) == 0)
				{
					authentication = (string)dgvRow.Cells[1].Value;
				}
				else
				{
					userConfigProperties.Add((string)dgvRow.Cells[0].Value, (string)dgvRow.Cells[1].Value);
				}
			}

			tokenUserConfiguration[authentication] = userConfigProperties;
		}

		/// <summary>
		/// Restores the previous User Configuration name/value pair
		/// </summary>
		private void RefreshUserConfigurationDataGrid2()
		{
			updatingAutData = true;
			try
			{
				if (dgvSecurity.Rows.Count <= 1)
					return;

				if (tokenUserConfiguration == null)
					return;

				string authentication = (string)dgvSecurity.Rows[0].Cells[1].Value;
				System.Collections.Specialized.NameValueCollection userConfigProperties;

				if (!tokenUserConfiguration.TryGetValue(authentication, out userConfigProperties))
					return; // no parameters

				foreach (DataGridViewRow dgvRow in dgvSecurity.Rows)
				{
					if (dgvSecurity.Rows.IndexOf(dgvRow) != 0)
					{
						var key = (string)dgvRow.Cells[0].Value;
						if (string.IsNullOrEmpty((string)dgvRow.Cells[1].Value))
							dgvRow.Cells[1].Value = userConfigProperties[key] ?? string.Empty;
					}
				}
			}
			finally
			{
				updatingAutData = false;
			}
		}

		/// <summary>
		/// While a cell is in edit mode, returning false lets keys reach the editor. Tab in the
		/// grid moves to the next row's value cell; on the last row, base handling moves focus out
		/// of the grid.
		/// </summary>
		protected override bool ProcessDialogKey(Keys keyData)
		{
			if (ActiveControl is IDataGridViewEditingControl)
				return false;

			if (ActiveControl is DataGridView && keyData == Keys.Tab)
			{
				var cell = ((DataGridView)ActiveControl).CurrentCell;
				if (cell != null)
				{
					var r = cell.RowIndex;

					if (r + 1 < dgvSecurity.Rows.Count)
					{
						dgvSecurity[1, r + 1].Selected = true;
						return true;
					}
				}
			}

			return base.ProcessDialogKey(keyData);
		}

		protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
		{
			// The backward counterpart of the Tab handling: inside an editor, this key combination
			// moves to the previous row's value cell. It stops at row 0 when that row is visible,
			// and at row 1 when it is hidden.
			if (msg.Msg == 0x100 || msg.Msg == 0x104)
			{
				if (keyData == (Keys.LButton | Keys.Back | Keys.Shift))
					if (ActiveControl is IDataGridViewEditingControl)
					{
						var cell = dgvSecurity.CurrentCell;
						if (cell != null)
						{
							var r = cell.RowIndex;
							var rowStart = dgvSecurity.Rows[0].Visible ? 0 : 1;

							if (r - 1 >= rowStart)
							{
								dgvSecurity[1, r - 1].Selected = true;
								return true;
							}
						}
					}
			}

			return base.ProcessCmdKey(ref msg, keyData);
		}

		/// <summary>
		/// Shows either the file and password fields or the store, search and thumbprint fields,
		/// then clears all of them. Setting the store type back to index 0 runs its own handler,
		/// which clears the thumbprint as well.
		/// </summary>
		private void comboCertStoreName_SelectedIndexChanged(object sender, EventArgs e)
		{
			var isFile = comboCertStoreName.Text == Res.Connections.CertLocationFile;
			// File
			labelCertOpenServer.Visible = isFile;
			txtCertOpenServer.Visible = isFile;
			btnSelectCertOpenServer.Visible = isFile;
			// Password
			labelCertPasswordPem.Visible = isFile;
			txtCertPasswordPem.Visible = isFile;
			// StoreType
			labelCertStoreType.Visible = !isFile;
			comboCertStoreType.Visible = !isFile;
			// Search
			labelCertSearch.Visible = !isFile;
			txtCertSearch.Visible = !isFile;
			// FindByThumbprint
			labelCertWinServer.Visible = !isFile;
			txtCertWinServer.Visible = !isFile;
			btnSelectCertWinServer.Visible = !isFile;

			// clear values
			txtCertOpenServer.Text = string.Empty;
			txtCertPasswordPem.Text = string.Empty;

			comboCertStoreType.SelectedIndex = 0;
			txtCertSearch.Text = string.Empty;
			txtCertWinServer.Text = string.Empty;
		}

		private void comboCertStoreType_SelectedIndexChanged(object sender, EventArgs e)
		{
			txtCertWinServer.Text = string.Empty;
		}

		private void btnSelectCertOpenServer_Click(object sender, EventArgs e)
		{
			using (var dlg = new OpenFileDialog())
			{
				dlg.Filter = Res.Connections.ClientCertificateFilesFilter;
				dlg.FileName = txtCertOpenServer.Text;

				if (dlg.ShowDialog() == DialogResult.OK)
					txtCertOpenServer.Text = dlg.FileName;
			}
		}

		/// <summary>
		/// Opens the chosen Windows store read-only. With search text, it gathers the union of
		/// `Find` results over many find types, swallowing errors from types that cannot parse the
		/// text. It also adds certificates whose friendly name contains the text, ignoring case,
		/// and `Contains` checks prevent duplicates. With no search text, the whole store is
		/// offered. The picked certificate's thumbprint fills the box.
		/// </summary>
		private void btnSelectCertWinServer_Click(object sender, EventArgs e)
		{
			StoreLocation storeLocation = comboCertStoreName.Text == Res.Connections.CertLocationCurrentUser ? StoreLocation.CurrentUser : StoreLocation.LocalMachine;
			X509Store store = new X509Store((StoreName)comboCertStoreType.SelectedItem, storeLocation);
			store.Open(OpenFlags.ReadOnly);
			X509Certificate2Collection col = store.Certificates;

			if (!string.IsNullOrWhiteSpace(txtCertSearch.Text))
			{
				var findTypes = new X509FindType[] {
				X509FindType.FindByApplicationPolicy, X509FindType.FindByCertificatePolicy,
				X509FindType.FindByExtension, X509FindType.FindByIssuerDistinguishedName,
				X509FindType.FindByIssuerName, X509FindType.FindByKeyUsage,
				X509FindType.FindBySerialNumber, X509FindType.FindBySubjectDistinguishedName,
				X509FindType.FindBySubjectKeyIdentifier, X509FindType.FindBySubjectName,
				X509FindType.FindByTemplateName, X509FindType.FindByThumbprint };

				col = new X509Certificate2Collection();

				foreach (var ft in findTypes)
				{
					try
					{
						var rt = store.Certificates.Find(ft, txtCertSearch.Text, false);
						foreach (X509Certificate2 c in rt)
						{
							if (!col.Contains(c))
								col.Add(c);
						}
					}
					catch (Exception)
					{
					}

					var c2 = txtCertSearch.Text.ToLower();

					foreach (X509Certificate2 c in store.Certificates)
					{
						if (c.FriendlyName.ToLower().Contains(c2) && !col.Contains(c))
							col.Add(c);
					}
				}
			}

			store.Close();

			X509Certificate2Collection scol = X509Certificate2UI.SelectFromCollection(col, Res.Connections.SelectCertificateTitle, Res.Connections.SelectCertificateMessage, X509SelectionFlag.SingleSelection, this.Handle);

			if (scol.Count > 0)
			{
				txtCertWinServer.Text = scol[0].Thumbprint;
			}
		}

		/// <summary>
		/// Only OK replaces the stored expression; Cancel leaves it unchanged.
		/// </summary>
		private void btnUserConfigurationExpressions_Click(object sender, EventArgs e)
		{
			using (var dlg = new global::Rest.UserConfigurationExpressionDlg())
			{
				dlg.ConnectionManager = this.ConnectionManager;
				dlg.AuthParameters = GetAuthenticationParameters();
				dlg.Expression = this.UserConfigurationExpression;
				if (dlg.ShowDialog() == DialogResult.OK)
				{
					this.UserConfigurationExpression = dlg.Expression;
				}
			}
		}

		/// <summary>
		/// Commits any pending edit, then lists every visible row after row 0 that has a name.
		/// Sensitivity comes from the row's mask tag, so hidden token rows are left out.
		/// </summary>
		private List<global::Rest.AuthenticationParameter> GetAuthenticationParameters()
		{
			List<global::Rest.AuthenticationParameter> list = new List<global::Rest.AuthenticationParameter>();
			dgvSecurity.EndEdit();
			foreach (DataGridViewRow dgvRow in dgvSecurity.Rows)
			{
				if (dgvSecurity.Rows.IndexOf(dgvRow) != 0 && dgvRow.Visible)
				{
					var key = Convert.ToString(dgvRow.Cells[0].Value);
					if (!string.IsNullOrEmpty(key))
					{
						list.Add(new global::Rest.AuthenticationParameter
						{
							Name = key,
							Value = Convert.ToString(dgvRow.Cells[1].Value),
							IsSensitive = Convert.ToBoolean(dgvRow.Tag),
						});
					}
				}
			}
			return list;
		}
	}
}
