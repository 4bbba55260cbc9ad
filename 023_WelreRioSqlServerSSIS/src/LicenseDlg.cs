/*
 * Shows a license dialog for two products picked from a combo box, with the machine id and the
 * current license, and lets the user request, load from file, update or remove a license key.
 * Picking a product, whether from the Load handler or by the user, fills the machine id and starts
 * a background load, and every button that changes the license ends by starting the same load. The
 * load thread may download a key first, then reads the license and marshals the result display
 * back to the UI thread. m_error collects messages from the download and from the license
 * library's log callback, and one text box shows them.
 */
using System;
using System.Threading;
using System.Drawing;
using System.Windows.Forms;

namespace WelreRio.SqlServer.SSIS
{
	public class LicenseDlg : System.Windows.Forms.Form
	{
		/// <summary>
		/// The switch statements compare comboApp.Text with these, so SSISApp and SasApp must match
		/// the combo items exactly, and NotLicensed matches the designer's initial licensee text.
		/// </summary>
		private class Consts
		{
			public const string NotLicensed	= "Not licensed";
			public const string SSISApp     = "SSIS+";
			public const string SasApp		= "SAS";
		}

		private AssemblyInfo m_ai = new AssemblyInfo();
		/// <summary>
		/// Holds the license object returned by the selected product's library, or null; _SetupUI
		/// and btnUpdate_Click cast it according to the combo text.
		/// </summary>
		private object		m_license;
		/// <summary>
		/// Error text built up during a load, cleared before each new request and shown by
		/// _ShowError.
		/// </summary>
		private string		m_error = string.Empty;
		/// <summary>
		/// One-shot flag set by btnRequest_Click; _LoadLicense clears it before downloading, so
		/// later loads only read the license.
		/// </summary>
		private bool		m_download = false;
		private System.Windows.Forms.ToolTip		m_tooltip;
		private System.ComponentModel.IContainer components;

		#region Form Initialization

		public LicenseDlg()
		{
			InitializeComponent();
		}
		
		private void LicenseDlg_Load(object sender, System.EventArgs e)
		{
			// AutoScaleMode is None, so the font is scaled back to 96 DPI: at 120 DPI the 8.25
			// point font becomes 8.25 * 96 / 120 = 6.6 points, and the hint gets 80% of that.
			float dpix = CreateGraphics().DpiX;
			float fontSize = Font.Size * 96f / dpix;
			Font = new Font(Font.FontFamily, fontSize, Font.Style, Font.Unit, Font.GdiCharSet, Font.GdiVerticalFont);
			labelHint.Font = new Font(labelHint.Font.FontFamily, fontSize * 0.8f, labelHint.Font.Style, labelHint.Font.Unit, labelHint.Font.GdiCharSet, labelHint.Font.GdiVerticalFont);

			m_tooltip = new ToolTip();
			m_tooltip.AutoPopDelay         = 5000;
			m_tooltip.InitialDelay         = 1000;
			m_tooltip.ReshowDelay          = 500;
			m_tooltip.ShowAlways           = true;
			m_tooltip.SetToolTip(btnRequest, "Request license key from server");
			m_tooltip.SetToolTip(btnOpen, "Deploy license key file");
			textVersion.Text = m_ai.FileVersion;
			// Selecting the first item raises SelectedIndexChanged, which fills the machine id and
			// starts the first license load.
			comboApp.SelectedItem = comboApp.Items[0];
		}
		
		#endregion

		#region Form Controls

		private void btnClose_Click(object sender, System.EventArgs e)
		{
			Close();
		}

		private void btnHelp_Click(object sender, System.EventArgs e)
		{
			System.Diagnostics.Process.Start("http://www.vendor.example/ssis/license");
		}

		#endregion

		#region Private Methods

		private void _SetupLicense()
		{
			// Each call starts a new thread, and nothing waits for or cancels an earlier one.
			Thread thread = new Thread(new ThreadStart(_LoadLicense));
			thread.Start();
		}

		/// <summary>
		/// Log callback handed to both license libraries; it appends the exception message and then
		/// the text, each on its own line, so an empty m_error given exception A and message B
		/// becomes A, newline, B.
		/// </summary>
		private void _LogHandler(Exception e, string message)
		{
			if (e != null)
			{
				if (!string.IsNullOrEmpty(m_error))
					m_error += Environment.NewLine;
				m_error += e.Message;
			}
			if (message != null)
			{
				if (!string.IsNullOrEmpty(m_error))
					m_error += Environment.NewLine;
				m_error += message;
			}
		}
		
		private void _LoadLicense()
		{
			Cursor = Cursors.WaitCursor;
			btnClose.Enabled    = false;
			progress.Visible    = true;
			btnUpdate.Visible   = false;
			btnRemove.Visible   = false;
			labelLicensed.Visible   = false;
			textLicensed.Visible    = false;
			labelExpiration.Visible = false;
			textExpiration.Visible  = false;
			panelLicense.Visible    = false;
			
			// A download error replaces m_error instead of being appended, and the license is
			// still read afterwards, so a key already installed is still shown.
			if (m_download)
			{
				m_download = false;
				try
				{
					_DownloadLicense();
				}
				catch (Exception x)
				{
					m_error = x.Message;
				}
			}

			// A null license means none is installed, so the request panel is shown instead of the
			// details.
			m_license = _GetLicense();
			if (m_license != null)
				Invoke(new MethodInvoker(_SetupUI));
			else
				Invoke(new MethodInvoker(delegate { panelLicense.Visible = true; }));
			// The licensee box can be edited only when there is no license, so the user can type
			// an id for a request.
			textLicensee.ReadOnly = m_license != null;
			Invoke(new MethodInvoker(_ShowError));
			progress.Visible = false;
			btnClose.Enabled = true;
			Cursor = Cursors.Default;
		}
		
		private void _SetupUI()
		{
			btnUpdate.Visible = true;
			btnRemove.Visible = true;
			string[] licensee = null;
			string version    = string.Empty;
			string expiration = string.Empty;
			// The SAS branch never sets a version, so for SAS the licensed version always shows as
			// *.*.
			switch (comboApp.Text)
			{
				case Consts.SSISApp:
				{
					LicenseInfo license = (LicenseInfo)m_license;
					licensee   = License.GetLicensee(license);
					version    = license.Version;
					expiration = License.GetExpiration(license);
					break;
				}
				case Consts.SasApp:
				{
					WelreRio.Sas.LicenseInfo license = (WelreRio.Sas.LicenseInfo)m_license;
					licensee   = WelreRio.Sas.License.GetLicensee(license);
					expiration = WelreRio.Sas.License.GetExpiration(license);
					break;
				}
			}
			// Element 1 of the licensee array is shown with element 0 in parentheses;
			// btnUpdate_Click sends element 0 back as the id.
			textLicensee.Text = string.Format("{0} ({1})", licensee[1], licensee[0]);
			if (string.IsNullOrEmpty(version))
				version = "*.*";
			labelLicensed.Visible = true;
			textLicensed.Visible  = true;
			textLicensed.Text     = version;
			// When the library returns no expiration, the expiration controls stay hidden, as
			// _LoadLicense left them.
			if (!string.IsNullOrEmpty(expiration))
			{
				labelExpiration.Visible = true;
				textExpiration.Visible  = true;
				textExpiration.Text     = expiration;
			}
		}
		
		private void _ShowError()
		{
			textError.Text    = m_error;
			textError.Visible = !string.IsNullOrEmpty(m_error);
		}

		private void id_CheckedChanged(object sender, System.EventArgs e)
		{
			// Both panels sit at the same location, so only one of licensee id or email and
			// payment is visible at a time.
			if (rbLicensee.Checked)
			{
				panelEmail.Visible    = false;
				panelLicensee.Visible = true;
			}
			else
			{
				panelLicensee.Visible = false;
				panelEmail.Visible    = true;
			}
		}

		private void btnRequest_Click(object sender, System.EventArgs e)
		{
			m_error = string.Empty;
			_ShowError();
			// The flag must be set before the thread starts, because _LoadLicense checks it first.
			m_download = true;
			_SetupLicense();
		}

		private void btnUpdate_Click(object sender, System.EventArgs e)
		{
			string[] licensee = null;
			switch (comboApp.Text)
			{
				case Consts.SSISApp:
				{
					licensee = License.GetLicensee((LicenseInfo)m_license);
					break;
				}
				case Consts.SasApp:
				{
					licensee = WelreRio.Sas.License.GetLicensee((WelreRio.Sas.LicenseInfo)m_license);
					break;
				}
			}
			// Reuses the request flow with the installed licensee's id in the box;
			// _DownloadLicense sends that id when rbLicensee is checked.
			textLicensee.Text = licensee[0];
			btnRequest_Click(sender, e);
		}

		private void btnOpen_Click(object sender, System.EventArgs e)
		{
			OpenFileDialog dlg = new OpenFileDialog();
			dlg.Filter           = "WELRERIO license file (*.dat)|*.dat";
			dlg.FileName         = "License.dat";
			dlg.RestoreDirectory = true;
			// Nothing changes if the file dialog is cancelled; after a deploy the license is
			// reloaded so the file's contents are shown.
			if (dlg.ShowDialog() == DialogResult.OK)
			{
				switch (comboApp.Text)
				{
					case Consts.SSISApp:
					{
						License.Deploy(dlg.FileName);
						break;
					}
					case Consts.SasApp:
					{
						WelreRio.Sas.License.Deploy(dlg.FileName);
						break;
					}
				}
				m_error = string.Empty;
				_SetupLicense();
			}
		}
		
		private void btnRemove_Click(object sender, System.EventArgs e)
		{
			// The key is removed and the dialog reloaded only on OK, and the reload shows the
			// request panel if no license remains.
			if (MessageBox.Show("Are you sure you want to remove license key?", m_ai.Product, MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
			{
				switch (comboApp.Text)
				{
					case Consts.SSISApp:
					{
						License.Remove();
						break;
					}
					case Consts.SasApp:
					{
						WelreRio.Sas.License.Remove();
						break;
					}
				}
				textLicensee.Text = Consts.NotLicensed;
				_SetupLicense();
			}
		}

		private void comboApp_SelectedIndexChanged(object sender, System.EventArgs e)
		{
			switch (comboApp.Text)
			{
				case Consts.SSISApp:
				{
					try
					{
						// If the SSIS machine id cannot be read, the dialog closes and returns
						// before any license load starts.
						textMachine.Text = License.GetMachineId();
					}
					catch (Exception x)
					{
						MessageBox.Show(string.Format("{0}\r\nVerify SSIS is installed and that you have licensed SQL Server.", x.Message), m_ai.Product);
						Close();
						return;
					}
					break;
				}
				case Consts.SasApp:
				{
					textMachine.Text = WelreRio.Sas.License.GetMachineId();
					break;
				}
			}
			// Switching product clears errors and the licensee text before the new product's
			// license is loaded.
			m_error = string.Empty;
			textLicensee.Text = Consts.NotLicensed;
			_SetupLicense();
		}

		private void _DownloadLicense()
		{
			switch (comboApp.Text)
			{
				case Consts.SSISApp:
				{
					if (rbLicensee.Checked)
						License.DownloadById(textLicensee.Text, textMachine.Text);
					else
					{
						// An empty or unparsable paid amount leaves paid at 0, so text such as abc
						// is sent as 0; parsing uses the current culture.
						double paid = 0;
						Double.TryParse(textPaid.Text, out paid);
						License.DownloadByEmailAndPay(textEmail.Text, paid, textMachine.Text);
					}
					break;
				}
				case Consts.SasApp:
				{
					if (rbLicensee.Checked)
						WelreRio.Sas.License.DownloadById(textLicensee.Text, textMachine.Text);
					else
					{
						double paid = 0;
						Double.TryParse(textPaid.Text, out paid);
						WelreRio.Sas.License.DownloadByEmailAndPay(textEmail.Text, paid, textMachine.Text);
					}
					break;
				}
			}
		}
		
		private object _GetLicense()
		{
			object o = null;
			switch (comboApp.Text)
			{
				case Consts.SSISApp:
				{
					// Passes _LogHandler so the library's messages end up in m_error; _LoadLicense
					// treats a null result as no license.
					o = License.GetLicense(new License.LogHandler(_LogHandler));
					break;
				}
				case Consts.SasApp:
				{
					o = WelreRio.Sas.License.GetLicense(new WelreRio.Sas.License.LogHandler(_LogHandler));
					break;
				}
			}
			return o;
		}

		#endregion

		#region Dispose

		/// <summary>
		/// Disposes the designer components, such as the image list, before the base form.
		/// </summary>
		protected override void Dispose( bool disposing )
		{
			if( disposing )
			{
				if(components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose( disposing );
		}
		
		#endregion

		#region Windows Form Designer generated code

		private System.Windows.Forms.ImageList imageList;
		private System.Windows.Forms.PictureBox pictureBox1;
		private System.Windows.Forms.Label labelLicensee;
		private System.Windows.Forms.TextBox textLicensee;
		private System.Windows.Forms.Label textExpiration;
		private System.Windows.Forms.Label labelExpiration;
		private System.Windows.Forms.Label label3;
		private System.Windows.Forms.Label label2;
		private System.Windows.Forms.TextBox textMachine;
		private System.Windows.Forms.Label labelLicensed;
		private System.Windows.Forms.Label textLicensed;
		private System.Windows.Forms.Label label4;
		private System.Windows.Forms.Label textVersion;
		private System.Windows.Forms.TextBox textError;
		/// <summary>
		/// Spinner image, shown only while _LoadLicense runs.
		/// </summary>
		private System.Windows.Forms.PictureBox progress;
		private System.Windows.Forms.Panel panelLicense;
		private System.Windows.Forms.Label labelHint;
		private System.Windows.Forms.Button btnRequest;
		private System.Windows.Forms.Button btnOpen;
		private System.Windows.Forms.RadioButton rbEmailPay;
		private System.Windows.Forms.RadioButton rbLicensee;
		private System.Windows.Forms.Panel panelLicensee;
		private System.Windows.Forms.Panel panelEmail;
		private System.Windows.Forms.TextBox textPaid;
		private System.Windows.Forms.Label label6;
		private System.Windows.Forms.TextBox textEmail;
		private System.Windows.Forms.Label label1;
		private System.Windows.Forms.Button btnClose;
		private System.Windows.Forms.Button btnHelp;
		private System.Windows.Forms.Button btnUpdate;
		private System.Windows.Forms.Button btnRemove;
		private System.Windows.Forms.Label label7;
		private System.Windows.Forms.ComboBox comboApp;

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LicenseDlg));
			this.imageList = new System.Windows.Forms.ImageList(this.components);
			this.pictureBox1 = new System.Windows.Forms.PictureBox();
			this.labelLicensee = new System.Windows.Forms.Label();
			this.textLicensee = new System.Windows.Forms.TextBox();
			this.textExpiration = new System.Windows.Forms.Label();
			this.labelExpiration = new System.Windows.Forms.Label();
			this.label3 = new System.Windows.Forms.Label();
			this.label2 = new System.Windows.Forms.Label();
			this.textMachine = new System.Windows.Forms.TextBox();
			this.labelLicensed = new System.Windows.Forms.Label();
			this.textLicensed = new System.Windows.Forms.Label();
			this.label4 = new System.Windows.Forms.Label();
			this.textVersion = new System.Windows.Forms.Label();
			this.textError = new System.Windows.Forms.TextBox();
			this.panelLicense = new System.Windows.Forms.Panel();
			this.rbEmailPay = new System.Windows.Forms.RadioButton();
			this.rbLicensee = new System.Windows.Forms.RadioButton();
			this.btnRequest = new System.Windows.Forms.Button();
			this.btnOpen = new System.Windows.Forms.Button();
			this.labelHint = new System.Windows.Forms.Label();
			this.panelLicensee = new System.Windows.Forms.Panel();
			this.panelEmail = new System.Windows.Forms.Panel();
			this.textPaid = new System.Windows.Forms.TextBox();
			this.label6 = new System.Windows.Forms.Label();
			this.textEmail = new System.Windows.Forms.TextBox();
			this.label1 = new System.Windows.Forms.Label();
			this.btnClose = new System.Windows.Forms.Button();
			this.btnHelp = new System.Windows.Forms.Button();
			this.progress = new System.Windows.Forms.PictureBox();
			this.btnUpdate = new System.Windows.Forms.Button();
			this.btnRemove = new System.Windows.Forms.Button();
			this.label7 = new System.Windows.Forms.Label();
			this.comboApp = new System.Windows.Forms.ComboBox();
			this.panelLicense.SuspendLayout();
			this.panelLicensee.SuspendLayout();
			this.panelEmail.SuspendLayout();
			((System.ComponentModel.ISupportInitialize)(this.progress)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).BeginInit();
			this.SuspendLayout();
			// 
			// imageList
			// 
			this.imageList.ImageStream = ((System.Windows.Forms.ImageListStreamer)(resources.GetObject("imageList.ImageStream")));
			this.imageList.TransparentColor = System.Drawing.Color.Transparent;
			this.imageList.Images.SetKeyName(0, "License.ico");
			// 
			// labelLicensee
			// 
			this.labelLicensee.AutoSize = true;
			this.labelLicensee.Location = new System.Drawing.Point(-3, 3);
			this.labelLicensee.Name = "labelLicensee";
			this.labelLicensee.Size = new System.Drawing.Size(52, 13);
			this.labelLicensee.TabIndex = 3;
			this.labelLicensee.Text = "Licensee:";
			// 
			// textLicensee
			// 
			this.textLicensee.Location = new System.Drawing.Point(56, 0);
			this.textLicensee.MaxLength = 250;
			this.textLicensee.Name = "textLicensee";
			this.textLicensee.ReadOnly = true;
			this.textLicensee.Size = new System.Drawing.Size(216, 21);
			this.textLicensee.TabIndex = 4;
			this.textLicensee.Text = "Not licensed";
			// 
			// textExpiration
			// 
			this.textExpiration.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.textExpiration.Location = new System.Drawing.Point(309, 68);
			this.textExpiration.Name = "textExpiration";
			this.textExpiration.Size = new System.Drawing.Size(104, 18);
			this.textExpiration.TabIndex = 13;
			this.textExpiration.Visible = false;
			// 
			// labelExpiration
			// 
			this.labelExpiration.AutoSize = true;
			this.labelExpiration.Location = new System.Drawing.Point(244, 68);
			this.labelExpiration.Name = "labelExpiration";
			this.labelExpiration.Size = new System.Drawing.Size(59, 13);
			this.labelExpiration.TabIndex = 12;
			this.labelExpiration.Text = "Expiration:";
			this.labelExpiration.Visible = false;
			// 
			// label3
			// 
			this.label3.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			this.label3.Location = new System.Drawing.Point(128, 39);
			this.label3.Name = "label3";
			this.label3.Size = new System.Drawing.Size(2, 90);
			this.label3.TabIndex = 10;
			// 
			// label2
			// 
			this.label2.AutoSize = true;
			this.label2.Location = new System.Drawing.Point(138, 15);
			this.label2.Name = "label2";
			this.label2.Size = new System.Drawing.Size(50, 13);
			this.label2.TabIndex = 0;
			this.label2.Text = "Machine:";
			// 
			// textMachine
			// 
			this.textMachine.Location = new System.Drawing.Point(197, 12);
			this.textMachine.Name = "textMachine";
			this.textMachine.ReadOnly = true;
			this.textMachine.Size = new System.Drawing.Size(216, 21);
			this.textMachine.TabIndex = 1;
			// 
			// labelLicensed
			// 
			this.labelLicensed.AutoSize = true;
			this.labelLicensed.Location = new System.Drawing.Point(138, 68);
			this.labelLicensed.Name = "labelLicensed";
			this.labelLicensed.Size = new System.Drawing.Size(52, 13);
			this.labelLicensed.TabIndex = 10;
			this.labelLicensed.Text = "Licensed:";
			this.labelLicensed.Visible = false;
			// 
			// textLicensed
			// 
			this.textLicensed.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
			this.textLicensed.Location = new System.Drawing.Point(199, 68);
			this.textLicensed.Name = "textLicensed";
			this.textLicensed.Size = new System.Drawing.Size(39, 17);
			this.textLicensed.TabIndex = 11;
			this.textLicensed.Visible = false;
			// 
			// label4
			// 
			this.label4.AutoSize = true;
			this.label4.Location = new System.Drawing.Point(25, 153);
			this.label4.Name = "label4";
			this.label4.Size = new System.Drawing.Size(46, 13);
			this.label4.TabIndex = 9;
			this.label4.Text = "Version:";
			// 
			// textVersion
			// 
			this.textVersion.Location = new System.Drawing.Point(68, 153);
			this.textVersion.Name = "textVersion";
			this.textVersion.Size = new System.Drawing.Size(100, 17);
			this.textVersion.TabIndex = 10;
			// 
			// textError
			// 
			this.textError.BackColor = System.Drawing.Color.FromArgb(((System.Byte)(255)), ((System.Byte)(255)), ((System.Byte)(128)));
			this.textError.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.textError.Location = new System.Drawing.Point(170, 116);
			this.textError.Multiline = true;
			this.textError.Name = "textError";
			this.textError.ReadOnly = true;
			this.textError.ScrollBars = System.Windows.Forms.ScrollBars.Vertical;
			this.textError.Size = new System.Drawing.Size(243, 37);
			this.textError.TabIndex = 21;
			this.textError.Visible = false;
			// 
			// panelLicense
			// 
			this.panelLicense.Controls.Add(this.rbEmailPay);
			this.panelLicense.Controls.Add(this.rbLicensee);
			this.panelLicense.Controls.Add(this.btnRequest);
			this.panelLicense.Controls.Add(this.btnOpen);
			this.panelLicense.Controls.Add(this.labelHint);
			this.panelLicense.Location = new System.Drawing.Point(141, 64);
			this.panelLicense.Name = "panelLicense";
			this.panelLicense.Size = new System.Drawing.Size(272, 51);
			this.panelLicense.TabIndex = 14;
			this.panelLicense.Visible = false;
			// 
			// rbEmailPay
			// 
			this.rbEmailPay.AutoSize = true;
			this.rbEmailPay.Location = new System.Drawing.Point(78, 27);
			this.rbEmailPay.Name = "rbEmailPay";
			this.rbEmailPay.Size = new System.Drawing.Size(115, 17);
			this.rbEmailPay.TabIndex = 16;
			this.rbEmailPay.TabStop = true;
			this.rbEmailPay.Text = "Email and Payment";
			this.rbEmailPay.UseVisualStyleBackColor = true;
			this.rbEmailPay.CheckedChanged += new System.EventHandler(this.id_CheckedChanged);
			// 
			// rbLicensee
			// 
			this.rbLicensee.AutoSize = true;
			this.rbLicensee.Checked = true;
			this.rbLicensee.Location = new System.Drawing.Point(3, 27);
			this.rbLicensee.Name = "rbLicensee";
			this.rbLicensee.Size = new System.Drawing.Size(66, 17);
			this.rbLicensee.TabIndex = 15;
			this.rbLicensee.TabStop = true;
			this.rbLicensee.Text = "Licensee";
			this.rbLicensee.UseVisualStyleBackColor = true;
			this.rbLicensee.CheckedChanged += new System.EventHandler(this.id_CheckedChanged);
			// 
			// btnRequest
			// 
			this.btnRequest.FlatAppearance.BorderSize = 0;
			this.btnRequest.Image = global::WelreRio.SqlServer.SSIS.Properties.Resources.server;
			this.btnRequest.Location = new System.Drawing.Point(200, 22);
			this.btnRequest.Name = "btnRequest";
			this.btnRequest.Size = new System.Drawing.Size(25, 25);
			this.btnRequest.TabIndex = 18;
			this.btnRequest.UseVisualStyleBackColor = true;
			this.btnRequest.Click += new System.EventHandler(this.btnRequest_Click);
			// 
			// btnOpen
			// 
			this.btnOpen.FlatAppearance.BorderSize = 0;
			this.btnOpen.Image = global::WelreRio.SqlServer.SSIS.Properties.Resources.folder;
			this.btnOpen.Location = new System.Drawing.Point(230, 22);
			this.btnOpen.Name = "btnOpen";
			this.btnOpen.Size = new System.Drawing.Size(25, 25);
			this.btnOpen.TabIndex = 19;
			this.btnOpen.UseVisualStyleBackColor = true;
			this.btnOpen.Click += new System.EventHandler(this.btnOpen_Click);
			// 
			// labelHint
			// 
			this.labelHint.Font = new System.Drawing.Font("Tahoma", 7.5F, System.Drawing.FontStyle.Bold);
			this.labelHint.Location = new System.Drawing.Point(-2, 0);
			this.labelHint.Name = "labelHint";
			this.labelHint.Size = new System.Drawing.Size(259, 26);
			this.labelHint.TabIndex = 17;
			this.labelHint.Text = "Enter receipt/subscription number or PO number. For trial license key type-in TRI" +
				"AL.";
			// 
			// panelLicensee
			// 
			this.panelLicensee.Controls.Add(this.textLicensee);
			this.panelLicensee.Controls.Add(this.labelLicensee);
			this.panelLicensee.Location = new System.Drawing.Point(141, 39);
			this.panelLicensee.Name = "panelLicensee";
			this.panelLicensee.Size = new System.Drawing.Size(272, 21);
			this.panelLicensee.TabIndex = 2;
			// 
			// panelEmail
			// 
			this.panelEmail.Controls.Add(this.textPaid);
			this.panelEmail.Controls.Add(this.label6);
			this.panelEmail.Controls.Add(this.textEmail);
			this.panelEmail.Controls.Add(this.label1);
			this.panelEmail.Location = new System.Drawing.Point(141, 39);
			this.panelEmail.Name = "panelEmail";
			this.panelEmail.Size = new System.Drawing.Size(272, 21);
			this.panelEmail.TabIndex = 5;
			this.panelEmail.Visible = false;
			// 
			// textPaid
			// 
			this.textPaid.Location = new System.Drawing.Point(227, 0);
			this.textPaid.MaxLength = 7;
			this.textPaid.Name = "textPaid";
			this.textPaid.Size = new System.Drawing.Size(45, 21);
			this.textPaid.TabIndex = 9;
			// 
			// label6
			// 
			this.label6.AutoSize = true;
			this.label6.Location = new System.Drawing.Point(194, 3);
			this.label6.Name = "label6";
			this.label6.Size = new System.Drawing.Size(31, 13);
			this.label6.TabIndex = 8;
			this.label6.Text = "Paid:";
			// 
			// textEmail
			// 
			this.textEmail.Location = new System.Drawing.Point(38, 0);
			this.textEmail.MaxLength = 250;
			this.textEmail.Name = "textEmail";
			this.textEmail.Size = new System.Drawing.Size(150, 21);
			this.textEmail.TabIndex = 7;
			// 
			// label1
			// 
			this.label1.AutoSize = true;
			this.label1.Location = new System.Drawing.Point(-3, 3);
			this.label1.Name = "label1";
			this.label1.Size = new System.Drawing.Size(35, 13);
			this.label1.TabIndex = 6;
			this.label1.Text = "Email:";
			// 
			// btnClose
			// 
			this.btnClose.DialogResult = System.Windows.Forms.DialogResult.Cancel;
			this.btnClose.Location = new System.Drawing.Point(424, 57);
			this.btnClose.Name = "btnClose";
			this.btnClose.Size = new System.Drawing.Size(52, 23);
			this.btnClose.TabIndex = 21;
			this.btnClose.TabStop = false;
			this.btnClose.Text = "Close";
			this.btnClose.UseVisualStyleBackColor = true;
			this.btnClose.Click += new System.EventHandler(this.btnClose_Click);
			// 
			// btnHelp
			// 
			this.btnHelp.FlatAppearance.BorderSize = 0;
			this.btnHelp.Image = global::WelreRio.SqlServer.SSIS.Properties.Resources.help;
			this.btnHelp.Location = new System.Drawing.Point(138, 118);
			this.btnHelp.Name = "btnHelp";
			this.btnHelp.Size = new System.Drawing.Size(25, 25);
			this.btnHelp.TabIndex = 20;
			this.btnHelp.UseVisualStyleBackColor = true;
			this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
			// 
			// progress
			// 
			this.progress.Image = global::WelreRio.SqlServer.SSIS.Properties.Resources.spinny;
			this.progress.Location = new System.Drawing.Point(390, 121);
			this.progress.Name = "progress";
			this.progress.Size = new System.Drawing.Size(23, 23);
			this.progress.TabIndex = 11;
			this.progress.TabStop = false;
			// 
			// pictureBox1
			// 
			this.pictureBox1.Image = global::WelreRio.SqlServer.SSIS.Properties.Resources.license;
			this.pictureBox1.Location = new System.Drawing.Point(12, 38);
			this.pictureBox1.Name = "pictureBox1";
			this.pictureBox1.Size = new System.Drawing.Size(104, 115);
			this.pictureBox1.TabIndex = 0;
			this.pictureBox1.TabStop = false;
			// 
			// btnUpdate
			// 
			this.btnUpdate.Location = new System.Drawing.Point(138, 91);
			this.btnUpdate.Name = "btnUpdate";
			this.btnUpdate.Size = new System.Drawing.Size(75, 23);
			this.btnUpdate.TabIndex = 14;
			this.btnUpdate.Text = "Update";
			this.btnUpdate.UseVisualStyleBackColor = true;
			this.btnUpdate.Visible = false;
			this.btnUpdate.Click += new System.EventHandler(this.btnUpdate_Click);
			// 
			// btnRemove
			// 
			this.btnRemove.Location = new System.Drawing.Point(218, 91);
			this.btnRemove.Name = "btnRemove";
			this.btnRemove.Size = new System.Drawing.Size(75, 23);
			this.btnRemove.TabIndex = 15;
			this.btnRemove.Text = "Remove";
			this.btnRemove.UseVisualStyleBackColor = true;
			this.btnRemove.Visible = false;
			this.btnRemove.Click += new System.EventHandler(this.btnRemove_Click);
			// 
			// label7
			// 
			this.label7.AutoSize = true;
			this.label7.Location = new System.Drawing.Point(10, 15);
			this.label7.Name = "label7";
			this.label7.Size = new System.Drawing.Size(48, 13);
			this.label7.TabIndex = 22;
			this.label7.Text = "Product:";
			// 
			// comboApp
			// 
			this.comboApp.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			this.comboApp.FormattingEnabled = true;
			this.comboApp.Items.AddRange(new object[] {
            "SSIS+",
            "SAS"});
			this.comboApp.Location = new System.Drawing.Point(58, 12);
			this.comboApp.Name = "comboApp";
			this.comboApp.Size = new System.Drawing.Size(70, 21);
			this.comboApp.TabIndex = 23;
			this.comboApp.SelectedIndexChanged += new System.EventHandler(this.comboApp_SelectedIndexChanged);
			// 
			// LicenseDlg
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.CancelButton = this.btnClose;
			this.ClientSize = new System.Drawing.Size(424, 169);
			this.Controls.Add(this.textVersion);
			this.Controls.Add(this.label4);
			this.Controls.Add(this.comboApp);
			this.Controls.Add(this.label7);
			this.Controls.Add(this.btnRemove);
			this.Controls.Add(this.btnUpdate);
			this.Controls.Add(this.btnHelp);
			this.Controls.Add(this.btnClose);
			this.Controls.Add(this.panelEmail);
			this.Controls.Add(this.labelExpiration);
			this.Controls.Add(this.panelLicensee);
			this.Controls.Add(this.textLicensed);
			this.Controls.Add(this.panelLicense);
			this.Controls.Add(this.labelLicensed);
			this.Controls.Add(this.textError);
			this.Controls.Add(this.textExpiration);
			this.Controls.Add(this.progress);
			this.Controls.Add(this.textMachine);
			this.Controls.Add(this.label2);
			this.Controls.Add(this.label3);
			this.Controls.Add(this.pictureBox1);
			this.Font = new System.Drawing.Font("Tahoma", 8.25F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((System.Byte)(0)));
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedDialog;
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "LicenseDlg";
			this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
			this.Text = "WELRERIO License";
			this.Load += new System.EventHandler(this.LicenseDlg_Load);
			this.panelLicense.ResumeLayout(false);
			this.panelLicense.PerformLayout();
			this.panelLicensee.ResumeLayout(false);
			this.panelLicensee.PerformLayout();
			this.panelEmail.ResumeLayout(false);
			this.panelEmail.PerformLayout();
			((System.ComponentModel.ISupportInitialize)(this.progress)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this.pictureBox1)).EndInit();
			this.ResumeLayout(false);
			this.PerformLayout();

		}
		#endregion
	}
}
