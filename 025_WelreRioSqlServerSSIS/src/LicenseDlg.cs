/*
 * A Windows Forms dialog that shows the machine id and license state for a chosen product and SQL
 * Server version, and lets the user request a license online, load a license file or remove one.
 * Each action first copies the current UI choices into the shared LicenseProcessor through
 * CollectLicenseSettings. It then calls ProgressLicense, which hides the action panels, shows a
 * spinner and runs LicenseThread on a background thread. That thread loads the license,
 * downloading it first when asked to, and hands the result back through Invoke to OnLicenseSuccess
 * or ShowLicenseDialog, then to OnLicenseEnd. Errors from any step collect in _encounteredErrors
 * through LogHandler and are shown in a yellow box when the work ends.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace WelreRio.SqlServer.SSIS
{
    /// <summary>
    /// License setup dialog.
    /// </summary>
    public class LicenseDlg : Form
    {
        private LicenseProcessor _lp;
        /// <summary>
        /// Set only by the acquire button and read by LicenseThread, which clears it before
        /// downloading so a later reload stays local.
        /// </summary>
        private bool _refreshLicense;
        private ToolTip _toolTip;
        /// <summary>
        /// Stays false until LicenseDlg_Shown finishes, so the combo box SelectedIndexChanged
        /// handlers do not reload registration info while the combos are being filled and preset
        /// during startup.
        /// </summary>
        private bool _doEvents;

        private IContainer components;
        private ImageList _imageList;
        private PictureBox _picLicense;
        private Label _lblLicensee;
        private TextBox _txtLicensee;
        private Label _lblLicenseExp;
        private Label _lblLicenseExpLabel;
        private Label _lblSeparator;
        private Label _lblMachineId;
        private TextBox _txtMachineId;
        private Label _lblLicenseVersionLabel;
        private Label _lblProductVersionLabel;
        private Label _lblProductVersion;
        private TextBox _txtEncounteredErrors;
        private PictureBox _picSpinny;
        private Panel _panelLicense;
        private Label _lblMachineIdInfo;
        private Button _btnSaveLicense;
        private Button _btnLoadLicense;
        private RadioButton _rbPaid;
        private RadioButton _rbProductKey;
        private Panel _panelPaidLicense;
        private TextBox _txtPaid;
        private Label _lblPaid;
        private TextBox _txtEmail;
        private Label _lblEmail;
        private Button _btnCancel;
        private Button _btnHelp;
        private Button _btnDownloadTrial;
        private Button _btnRemoveLicense;
        private Label _lblProduct;
        private ComboBox _cbProduct;
        private ComboBox _cbSqlVersion;
        private Label _lblSqlVersion;
        private Panel _panelFreeLicense;
        private Panel _panelClearLicense;
        private Label _lblLicenseVersion;
        private Label _lblStatus;

        /// <summary>
        /// Newline-separated error text built by LogHandler, cleared at the start of each operation
        /// and copied to the UI by OnLicenseEnd.
        /// </summary>
        private string _encounteredErrors = string.Empty;

        /// <summary>
        /// Constructor
        /// </summary>
        public LicenseDlg()
        {
            InitializeComponent();

            _doEvents = false;
        }

        /// <summary>
        /// Shown event handler
        /// Sets defaults, initilizes tooltip and other preparations
        /// </summary>
        private void LicenseDlg_Shown(object sender, EventArgs e)
        {
            // AutoScaleMode is None and the layout is in fixed pixels, so the point size is scaled
            // back to its 96-DPI pixel size; at 144 DPI, for example, 8.25 * 96 / 144 gives 5.5.
            float font_size_f = Font.Size * 96f / CreateGraphics().DpiX;
            Font = new Font(Font.FontFamily, font_size_f, Font.Style, Font.Unit, Font.GdiCharSet, Font.GdiVerticalFont);
            _lblMachineIdInfo.Font = new Font(_lblMachineIdInfo.Font.FontFamily, font_size_f * 0.8f, _lblMachineIdInfo.Font.Style, _lblMachineIdInfo.Font.Unit, _lblMachineIdInfo.Font.GdiCharSet, _lblMachineIdInfo.Font.GdiVerticalFont);

            _txtMachineId.TextChanged += _txtMachineId_TextChanged;

            _lp = new LicenseProcessor
            {
                Logger = (ex, info) => { LogHandler(ex, info); },
                Mode = LicenseProcessor.LicenseMode.ByMachineId,
                ProductId = LicenseProcessor.LicenseProduct.SSISPlus
            };

            _toolTip = new ToolTip()
            {
                AutoPopDelay = 5000,
                InitialDelay = 1000,
                ReshowDelay = 500,
                ShowAlways = true
            };

            // Set up the ToolTip text
            _toolTip.SetToolTip(_btnSaveLicense, "Requests a trial or a license via online server");
            _toolTip.SetToolTip(_btnLoadLicense, "Load a license already on your disk");

            _lblProductVersion.Text = _lp.ProductVersion;

            // Setting DataSource and SelectedItem below raise SelectedIndexChanged, but _doEvents
            // is still false, so registration info is loaded once, explicitly, at the end of this
            // method.
            _cbSqlVersion.DataSource = LicenseProcessor.GetInstalledVersions();
            if (_cbSqlVersion.Items.Count == 0)
            {
                MessageBox.Show(Consts.ErrSSISInstallation, _lp.ProductName);
                Close();
                return;
            }

            _cbProduct.SelectedItem = _cbProduct.Items[0];

            SelectLatestUsedVersion();

            GetRegistrationInfo();

            _doEvents = true;
        }

        /// <summary>
        /// Selects the latest used SQL version and setup all dialog values according to it.
        /// </summary>
        private void SelectLatestUsedVersion()
        {
            // The machine id stored under the first listed SQL version is taken as the one used
            // last; it is null when no license info exists there or reading it throws.
            string latestMachineId = GetLatestMachineId();

            string firstInstalledSqlVersion = null;

            // Picks the version whose machine id matches latestMachineId; otherwise the first
            // version with any machine id; otherwise the first item. A version whose registry
            // access throws is skipped.
            foreach (string sqlVersion in _cbSqlVersion.Items)
            {
                try
                {
                    // set active registry
                    License.ChangeActiveRegistryBase(sqlVersion);
                    // try loading license
                    string machineId = License.GetMachineId();
                    if (machineId == null)
                        continue;
                    if (firstInstalledSqlVersion == null)
                        firstInstalledSqlVersion = sqlVersion;
                    if (machineId == latestMachineId)
                    {
                        _cbSqlVersion.SelectedItem = sqlVersion;
                        return;
                    }
                }
                catch (Exception)
                {
                    // version skipped on permission error
                }
            }

            _cbSqlVersion.SelectedItem = firstInstalledSqlVersion ?? _cbSqlVersion.Items[0];
        }

        private string GetLatestMachineId()
        {
            // first try to get latest machine id
            try
            {
                License.ChangeActiveRegistryBase((string)_cbSqlVersion.Items[0]);
                LicenseInfo li = License.GetLicenseInfo();
                // Null when no license info is stored, which can never equal a non-null machine id
                // in the loop, so the fallback choice applies.
                return li?.MachineId;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Close button handler
        /// </summary>
        private void _btnCancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Help button handler
        /// </summary>
        private void _btnHelp_Click(object sender, EventArgs e)
        {
            System.Diagnostics.Process.Start(License.UrlTrial);
        }

        /// <summary>
        /// Sets dialog view in load license view, and starts license processing in a seperate thread
        /// </summary>
        private void ProgressLicense()
        {
            Cursor = Cursors.WaitCursor;
            _picSpinny.Visible = true;
            // Both action panels are hidden while the worker runs; which one reappears is decided
            // by LicenseThread.
            _panelClearLicense.Visible = _panelLicense.Visible = _txtEncounteredErrors.Visible = _lblStatus.Visible = false;
            new System.Threading.Thread(LicenseThread).Start();
        }

        private void LogHandler(Exception ex, string info)
        {
            // An exception is logged as its message first, then any info text follows; for
            // example, "A" and then "B" give "A" + newline + "B".
            if (ex != null)
                LogHandler(null, ex.Message);
            if (info != null)
            {
                if (!string.IsNullOrEmpty(_encounteredErrors))
                    _encounteredErrors += Environment.NewLine;
                _encounteredErrors += info;
            }
        }

        /// <summary>
        /// The main thread used to process licensing
        /// </summary>
        private void LicenseThread()
        {
            // catch all exceptions - internal, web, etc.
            try
            {
                // refresh license online
                if (_refreshLicense)
                {
                    _refreshLicense = false;
                    _lp.DownloadLicense();
                }

                _lp.LoadLicense();
            }
            catch (Exception ex)
            {
                LogHandler(ex, null);
            }

            // Runs on the worker thread, so UI updates are marshalled with Invoke; OnLicenseEnd
            // runs after both the success and the no-license path.
            if (_lp.HasLicense)
                Invoke(new MethodInvoker(OnLicenseSuccess));
            else
                Invoke(new MethodInvoker(ShowLicenseDialog));

            // update GUI
            Invoke(new MethodInvoker(OnLicenseEnd));
        }

        private void OnLicenseSuccess()
        {
            _lp.SetupLicenseInfo();
            _panelClearLicense.Visible = true;
            _txtLicensee.Text = _lp.LicenseeString;
            // With a license loaded the licensee box is locked; ShowLicenseDialog unlocks it in
            // the no-license case.
            _txtLicensee.ReadOnly = _lp.HasLicense;
            _lblLicenseVersion.Text = _lp.LicenseVersion;
            _lblLicenseExpLabel.Visible = _lblLicenseExp.Visible = !string.IsNullOrEmpty(_lp.LicenseExpiration);
            _lblLicenseExp.Text = _lp.LicenseExpiration ?? string.Empty;
        }

        private void OnLicenseEnd()
        {
            _txtEncounteredErrors.Text = _encounteredErrors;
            // The nested assignment shows the error box when there is error text and shows the
            // status label only when there is none.
            _lblStatus.Visible = !(_txtEncounteredErrors.Visible = !string.IsNullOrEmpty(_encounteredErrors));
            _picSpinny.Visible = false;
            Cursor = Cursors.Default;
        }

        /// <summary>
        /// Switches display between the trial (Username) and paid (Email) edits.
        /// </summary>
        private void _rbPaidOrTrial_CheckedChanged(object sender, EventArgs e)
        {
            // Both radio buttons share this handler, so it runs twice on each switch; each run
            // reads only _rbProductKey, so both runs set the same state.
            if (_rbProductKey.Checked)
            {
                _panelPaidLicense.Visible = false;
                _panelFreeLicense.Visible = true;

                _lp.Mode = LicenseProcessor.LicenseMode.ByMachineId;
            }
            else
            {
                _panelFreeLicense.Visible = false;
                _panelPaidLicense.Visible = true;

                _lp.Mode = LicenseProcessor.LicenseMode.ByEmailPaid;
            }
        }

        /// <summary>
        /// Requests a new license over the internet, in Paid or Trial mode.
        /// </summary>
        private void _btnAquireLicense_Click(object sender, EventArgs e)
        {
            _encounteredErrors = string.Empty;

            CollectLicenseSettings();

            _refreshLicense = true;

            ProgressLicense();
        }

        private void _btnDownloadTrial_Click(object sender, EventArgs e)
        {
            _encounteredErrors = string.Empty;

            // The text box is filled before the acquire handler runs, because its
            // CollectLicenseSettings copies _txtLicensee into Username.
            _lp.UpdateLicensee();

            _txtLicensee.Text = _lp.Licensee[0];

            _btnAquireLicense_Click(sender, e);
        }

        /// <summary>
        /// Requests a new license from a local license file
        /// </summary>
        private void _btnLoadLicense_Click(object sender, EventArgs e)
        {
            OpenFileDialog ofd = new OpenFileDialog();

            ofd.Filter = "License files (*.lic)|*.lic|All files (*.*)|*.*";
            ofd.FileName = "C:\\";
            ofd.RestoreDirectory = true;

            // Settings are copied before the file is chosen so that DeployLicenseFile targets the
            // currently selected product and SQL version.
            CollectLicenseSettings();

            if (ofd.ShowDialog() == DialogResult.OK)
            {
                try
                {
                    _encounteredErrors = string.Empty;

                    _lp.DeployLicenseFile(ofd.FileName);

                    ProgressLicense();
                }
                catch (Exception ex)
                {
                    LogHandler(ex, null);
                    // A deploy failure shows its errors directly without starting the worker
                    // thread.
                    OnLicenseEnd();
                }
            }
        }

        private void _cbProduct_SelectedIndexChanged(object sender, EventArgs e)
        {
            _lp.SetProductId(_cbProduct.Text);

            // The SQL Server version selector only applies to the SSISPlus product and is hidden
            // for any other product.
            _cbSqlVersion.Visible = _lblSqlVersion.Visible = _lp.ProductId == LicenseProcessor.LicenseProduct.SSISPlus;

            if (_doEvents)
                GetRegistrationInfo();
        }

        private void SelectedIndexChanged(object sender, EventArgs e)
        {
            if (_doEvents)
                GetRegistrationInfo();
        }

        /// <summary>
        /// Reads the machine id for the current choices, resets the licensee text and starts a
        /// local license load, since _refreshLicense is only set by the acquire button.
        /// </summary>
        private void GetRegistrationInfo()
        {
            try
            {
                _encounteredErrors = string.Empty;
                CollectLicenseSettings();
                string machineId = _lp.MachineId;
                // Setting the text fires _txtMachineId_TextChanged, which enables online requests
                // only for a non-empty machine id.
                _txtMachineId.Text = machineId;
            }
            catch (Exception ex)
            {
                LogHandler(ex, string.Format("Verify {0} is installed properly, and that you have licensed SQL Server {1}.", _lp.ProductName, _lp.SqlVersion));
                // During startup the error is only shown in the error box when loading ends; a
                // message box appears only for changes the user makes afterwards.
                if (_doEvents)
                    MessageBox.Show(_encounteredErrors, _lp.ProductName);
                _txtMachineId.Text = string.Empty;
            }

            _txtLicensee.Text = Consts.NotLicensed;

            ProgressLicense();
        }

        /// <summary>
        /// Pushes every UI input into the shared processor; each operation calls it before using
        /// _lp so the processor matches what is on screen.
        /// </summary>
        private void CollectLicenseSettings()
        {
            _lp.SetProductId(_cbProduct.Text);
            _lp.SqlVersion = _cbSqlVersion.Text;
            _lp.Username = _txtLicensee.Text;
            _lp.Email = _txtEmail.Text;
            _lp.SetPaid(_txtPaid.Text);
        }

        static class Consts
        {
            public const string NotLicensed = "Not licensed";
            public const string ErrSSISInstallation = "Verify {0} is installed properly, and that you have licensed SQL Server {1}.";
        }

        /// <summary>
        /// Removes the current license
        /// </summary>
        private void _btnRemoveLicense_Click(object sender, EventArgs e)
        {
            CollectLicenseSettings();

            // Nothing is removed unless the user confirms; on failure the errors are shown without
            // starting the worker.
            if (MessageBox.Show("Remove license?", _lp.ProductName, MessageBoxButtons.OKCancel, MessageBoxIcon.Question) == DialogResult.OK)
            {
                try
                {
                    _encounteredErrors = string.Empty;

                    _lp.RemoveLicense();

                    _txtLicensee.Text = Consts.NotLicensed;

                    ProgressLicense();
                }
                catch (Exception ex)
                {
                    LogHandler(ex, null);
                    OnLicenseEnd();
                }
            }
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
                components.Dispose();

            base.Dispose(disposing);
        }

        /// <summary>
        /// Builds the controls; the trial and paid panels sit at the same spot, as do the action
        /// and license-info panels, and the spinner covers the help button, so the Visible toggles
        /// elsewhere switch between them.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(LicenseDlg));
            _imageList = new ImageList(components);
            _lblLicensee = new Label();
            _txtLicensee = new TextBox();
            _lblLicenseExp = new Label();
            _lblLicenseExpLabel = new Label();
            _lblSeparator = new Label();
            _lblMachineId = new Label();
            _txtMachineId = new TextBox();
            _lblLicenseVersionLabel = new Label();
            _lblProductVersionLabel = new Label();
            _lblProductVersion = new Label();
            _txtEncounteredErrors = new TextBox();
            _panelLicense = new Panel();
            _rbPaid = new RadioButton();
            _rbProductKey = new RadioButton();
            _btnSaveLicense = new Button();
            _btnLoadLicense = new Button();
            _lblMachineIdInfo = new Label();
            _panelPaidLicense = new Panel();
            _txtPaid = new TextBox();
            _lblPaid = new Label();
            _txtEmail = new TextBox();
            _lblEmail = new Label();
            _btnCancel = new Button();
            _btnHelp = new Button();
            _picSpinny = new PictureBox();
            _picLicense = new PictureBox();
            _btnDownloadTrial = new Button();
            _btnRemoveLicense = new Button();
            _lblProduct = new Label();
            _cbProduct = new ComboBox();
            _cbSqlVersion = new ComboBox();
            _lblSqlVersion = new Label();
            _panelFreeLicense = new Panel();
            _panelClearLicense = new Panel();
            _lblLicenseVersion = new Label();
            _lblStatus = new Label();
            _panelLicense.SuspendLayout();
            _panelPaidLicense.SuspendLayout();
            ((ISupportInitialize)_picSpinny).BeginInit();
            ((ISupportInitialize)_picLicense).BeginInit();
            _panelFreeLicense.SuspendLayout();
            _panelClearLicense.SuspendLayout();
            SuspendLayout();
            // 
            // _imageList
            // 
            _imageList.ImageStream = (ImageListStreamer)resources.GetObject("_imageList.ImageStream");
            _imageList.TransparentColor = Color.Transparent;
            _imageList.Images.SetKeyName(0, "license");
            // 
            // _lblLicensee
            // 
            _lblLicensee.AutoSize = true;
            _lblLicensee.Location = new Point(-2, 8);
            _lblLicensee.Name = "_lblLicensee";
            _lblLicensee.Size = new Size(52, 13);
            _lblLicensee.TabIndex = 3;
            _lblLicensee.Text = "Licensee:";
            // 
            // _txtLicensee
            // 
            _txtLicensee.Location = new Point(50, 5);
            _txtLicensee.MaxLength = 250;
            _txtLicensee.Name = "_txtLicensee";
            _txtLicensee.ReadOnly = true;
            _txtLicensee.Size = new Size(254, 21);
            _txtLicensee.TabIndex = 4;
            _txtLicensee.Text = Consts.NotLicensed;
            // 
            // _lblLicenseExp
            // 
            _lblLicenseExp.BorderStyle = BorderStyle.FixedSingle;
            _lblLicenseExp.Location = new Point(213, 2);
            _lblLicenseExp.Name = "_lblLicenseExp";
            _lblLicenseExp.Size = new Size(91, 22);
            _lblLicenseExp.TabIndex = 13;
            // 
            // _lblLicenseExpLabel
            // 
            _lblLicenseExpLabel.AutoSize = true;
            _lblLicenseExpLabel.Location = new Point(153, 6);
            _lblLicenseExpLabel.Name = "_lblLicenseExpLabel";
            _lblLicenseExpLabel.Size = new Size(59, 13);
            _lblLicenseExpLabel.TabIndex = 12;
            _lblLicenseExpLabel.Text = "Expiration:";
            // 
            // _lblSeparator
            // 
            _lblSeparator.BorderStyle = BorderStyle.Fixed3D;
            _lblSeparator.Location = new Point(130, 73);
            _lblSeparator.Name = "_lblSeparator";
            _lblSeparator.Size = new Size(2, 120);
            _lblSeparator.TabIndex = 10;
            // 
            // _lblMachineId
            // 
            _lblMachineId.AutoSize = true;
            _lblMachineId.Location = new Point(138, 42);
            _lblMachineId.Name = "_lblMachineId";
            _lblMachineId.Size = new Size(50, 13);
            _lblMachineId.TabIndex = 0;
            _lblMachineId.Text = "Machine:";
            // 
            // _txtMachineId
            // 
            _txtMachineId.Location = new Point(190, 39);
            _txtMachineId.Name = "_txtMachineId";
            _txtMachineId.ReadOnly = true;
            _txtMachineId.Size = new Size(254, 21);
            _txtMachineId.TabIndex = 1;
            // 
            // _lblLicenseVersionLabel
            // 
            _lblLicenseVersionLabel.AutoSize = true;
            _lblLicenseVersionLabel.Location = new Point(-2, 6);
            _lblLicenseVersionLabel.Name = "_lblLicenseVersionLabel";
            _lblLicenseVersionLabel.Size = new Size(52, 13);
            _lblLicenseVersionLabel.TabIndex = 10;
            _lblLicenseVersionLabel.Text = "License:";
            // 
            // _lblProductVersionLabel
            // 
            _lblProductVersionLabel.AutoSize = true;
            _lblProductVersionLabel.Location = new Point(138, 15);
            _lblProductVersionLabel.Name = "_lblProductVersionLabel";
            _lblProductVersionLabel.Size = new Size(46, 13);
            _lblProductVersionLabel.TabIndex = 9;
            _lblProductVersionLabel.Text = "Version:";
            // 
            // _lblProductVersion
            // 
            _lblProductVersion.Location = new Point(186, 15);
            _lblProductVersion.Name = "_lblProductVersion";
            _lblProductVersion.Size = new Size(197, 22);
            _lblProductVersion.TabIndex = 10;
            // 
            // _txtEncounteredErrors
            // 
            _txtEncounteredErrors.BackColor = Color.FromArgb(255, 255, 128);
            _txtEncounteredErrors.BorderStyle = BorderStyle.None;
            _txtEncounteredErrors.Font = new Font("Tahoma", 7.5f, FontStyle.Bold);
            _txtEncounteredErrors.Location = new Point(141, 156);
            _txtEncounteredErrors.Multiline = true;
            _txtEncounteredErrors.Name = "_txtEncounteredErrors";
            _txtEncounteredErrors.ReadOnly = true;
            _txtEncounteredErrors.ScrollBars = ScrollBars.Vertical;
            _txtEncounteredErrors.Size = new Size(303, 37);
            _txtEncounteredErrors.TabIndex = 21;
            // 
            // _panelLicense
            // 
            _panelLicense.Controls.Add(_rbPaid);
            _panelLicense.Controls.Add(_rbProductKey);
            _panelLicense.Controls.Add(_btnSaveLicense);
            _panelLicense.Controls.Add(_btnLoadLicense);
            _panelLicense.Controls.Add(_lblMachineIdInfo);
            _panelLicense.Location = new Point(141, 91);
            _panelLicense.Name = "_panelLicense";
            _panelLicense.Size = new Size(303, 64);
            _panelLicense.TabIndex = 14;
            _panelLicense.Visible = false;
            // 
            // _rbPaid
            // 
            _rbPaid.AutoSize = true;
            _rbPaid.Location = new Point(104, 41);
            _rbPaid.Name = "_rbPaid";
            _rbPaid.Size = new Size(115, 17);
            _rbPaid.TabIndex = 16;
            _rbPaid.TabStop = true;
            _rbPaid.Text = "Purchased license";
            _rbPaid.UseVisualStyleBackColor = true;
            _rbPaid.CheckedChanged += _rbPaidOrTrial_CheckedChanged;
            // 
            // _rbProductKey
            // 
            _rbProductKey.AutoSize = true;
            _rbProductKey.Checked = true;
            _rbProductKey.Location = new Point(7, 41);
            _rbProductKey.Name = "_rbProductKey";
            _rbProductKey.Size = new Size(66, 17);
            _rbProductKey.TabIndex = 15;
            _rbProductKey.TabStop = true;
            _rbProductKey.Text = "Trial";
            _rbProductKey.UseVisualStyleBackColor = true;
            _rbProductKey.CheckedChanged += _rbPaidOrTrial_CheckedChanged;
            // 
            // _btnSaveLicense
            // 
            _btnSaveLicense.FlatAppearance.BorderSize = 0;
            _btnSaveLicense.Enabled = false;
            _btnSaveLicense.Image = Properties.Resources.server;
            _btnSaveLicense.Location = new Point(239, 33);
            _btnSaveLicense.Name = "_btnSaveLicense";
            _btnSaveLicense.Size = new Size(25, 25);
            _btnSaveLicense.TabIndex = 18;
            _btnSaveLicense.UseVisualStyleBackColor = true;
            _btnSaveLicense.Click += _btnAquireLicense_Click;
            // 
            // _btnLoadLicense
            // 
            _btnLoadLicense.FlatAppearance.BorderSize = 0;
            _btnLoadLicense.Image = Properties.Resources.folder;
            _btnLoadLicense.Location = new Point(271, 33);
            _btnLoadLicense.Name = "_btnLoadLicense";
            _btnLoadLicense.Size = new Size(25, 25);
            _btnLoadLicense.TabIndex = 19;
            _btnLoadLicense.UseVisualStyleBackColor = true;
            _btnLoadLicense.Click += _btnLoadLicense_Click;
            // 
            // _lblMachineIdInfo
            // 
            _lblMachineIdInfo.Font = new Font("Tahoma", 7.5f, FontStyle.Bold);
            _lblMachineIdInfo.Location = new Point(5, 4);
            _lblMachineIdInfo.Name = "_lblMachineIdInfo";
            _lblMachineIdInfo.Size = new Size(259, 40);
            _lblMachineIdInfo.TabIndex = 17;
            _lblMachineIdInfo.Text = "Request a license online or load a license file.";
            // 
            // _panelPaidLicense
            // 
            _panelPaidLicense.Controls.Add(_txtPaid);
            _panelPaidLicense.Controls.Add(_lblPaid);
            _panelPaidLicense.Controls.Add(_txtEmail);
            _panelPaidLicense.Controls.Add(_lblEmail);
            _panelPaidLicense.Location = new Point(140, 61);
            _panelPaidLicense.Name = "_panelPaidLicense";
            _panelPaidLicense.Size = new Size(304, 26);
            _panelPaidLicense.TabIndex = 5;
            _panelPaidLicense.Visible = false;
            // 
            // _txtPaid
            // 
            _txtPaid.Location = new Point(258, 5);
            _txtPaid.MaxLength = 7;
            _txtPaid.Name = "_txtPaid";
            _txtPaid.Size = new Size(46, 21);
            _txtPaid.TabIndex = 9;
            // 
            // _lblPaid
            // 
            _lblPaid.AutoSize = true;
            _lblPaid.Location = new Point(225, 8);
            _lblPaid.Name = "_lblPaid";
            _lblPaid.Size = new Size(31, 13);
            _lblPaid.TabIndex = 8;
            _lblPaid.Text = "Key:";
            // 
            // _txtEmail
            // 
            _txtEmail.Location = new Point(34, 5);
            _txtEmail.MaxLength = 250;
            _txtEmail.Name = "_txtEmail";
            _txtEmail.Size = new Size(185, 21);
            _txtEmail.TabIndex = 7;
            // 
            // _lblEmail
            // 
            _lblEmail.AutoSize = true;
            _lblEmail.Location = new Point(-2, 8);
            _lblEmail.Name = "_lblEmail";
            _lblEmail.Size = new Size(35, 13);
            _lblEmail.TabIndex = 6;
            _lblEmail.Text = "Email:";
            // 
            // _btnCancel
            // 
            _btnCancel.DialogResult = DialogResult.Cancel;
            _btnCancel.Location = new Point(229, 32);
            _btnCancel.Name = "_btnCancel";
            _btnCancel.Size = new Size(75, 28);
            _btnCancel.TabIndex = 21;
            _btnCancel.TabStop = false;
            _btnCancel.Text = "Close";
            _btnCancel.UseVisualStyleBackColor = true;
            _btnCancel.Click += _btnCancel_Click;
            // 
            // _btnHelp
            // 
            _btnHelp.FlatAppearance.BorderSize = 0;
            _btnHelp.Image = Properties.Resources.help;
            _btnHelp.Location = new Point(419, 7);
            _btnHelp.Name = "_btnHelp";
            _btnHelp.Size = new Size(25, 30);
            _btnHelp.TabIndex = 20;
            _btnHelp.UseVisualStyleBackColor = true;
            _btnHelp.Click += _btnHelp_Click;
            // 
            // _picSpinny
            // 
            _picSpinny.Image = Properties.Resources.spinny;
            _picSpinny.Location = new Point(420, 8);
            _picSpinny.Name = "_picSpinny";
            _picSpinny.Size = new Size(23, 28);
            _picSpinny.TabIndex = 11;
            _picSpinny.TabStop = false;
            // 
            // _picLicense
            // 
            _picLicense.Image = Properties.Resources.license;
            _picLicense.Location = new Point(12, 73);
            _picLicense.Name = "_picLicense";
            _picLicense.Size = new Size(104, 120);
            _picLicense.TabIndex = 0;
            _picLicense.TabStop = false;
            // 
            // _btnDownloadTrial
            // 
            _btnDownloadTrial.Location = new Point(0, 31);
            _btnDownloadTrial.Name = "_btnDownloadTrial";
            _btnDownloadTrial.Size = new Size(75, 28);
            _btnDownloadTrial.TabIndex = 14;
            _btnDownloadTrial.Text = "Refresh";
            _btnDownloadTrial.UseVisualStyleBackColor = true;
            _btnDownloadTrial.Click += _btnDownloadTrial_Click;
            // 
            // _btnRemoveLicense
            // 
            _btnRemoveLicense.Location = new Point(113, 31);
            _btnRemoveLicense.Name = "_btnRemoveLicense";
            _btnRemoveLicense.Size = new Size(75, 28);
            _btnRemoveLicense.TabIndex = 15;
            _btnRemoveLicense.Text = "Remove";
            _btnRemoveLicense.UseVisualStyleBackColor = true;
            _btnRemoveLicense.Click += _btnRemoveLicense_Click;
            // 
            // _lblProduct
            // 
            _lblProduct.AutoSize = true;
            _lblProduct.Location = new Point(25, 15);
            _lblProduct.Name = "_lblProduct";
            _lblProduct.Size = new Size(48, 13);
            _lblProduct.TabIndex = 22;
            _lblProduct.Text = "Product:";
            // 
            // _cbProduct
            // 
            _cbProduct.DropDownStyle = ComboBoxStyle.DropDownList;
            _cbProduct.FormattingEnabled = true;
            _cbProduct.Items.AddRange(new object[] { "SSIS+", "Other" });
            _cbProduct.Location = new Point(72, 12);
            _cbProduct.Name = "_cbProduct";
            _cbProduct.Size = new Size(60, 21);
            _cbProduct.TabIndex = 23;
            _cbProduct.SelectedIndexChanged += _cbProduct_SelectedIndexChanged;
            // 
            // _cbSqlVersion
            // 
            _cbSqlVersion.DropDownStyle = ComboBoxStyle.DropDownList;
            _cbSqlVersion.FormattingEnabled = true;
            _cbSqlVersion.Location = new Point(72, 39);
            _cbSqlVersion.Name = "_cbSqlVersion";
            _cbSqlVersion.Size = new Size(60, 21);
            _cbSqlVersion.TabIndex = 25;
            _cbSqlVersion.SelectedIndexChanged += SelectedIndexChanged;
            // 
            // _lblSqlVersion
            // 
            _lblSqlVersion.AutoSize = true;
            _lblSqlVersion.Location = new Point(8, 42);
            _lblSqlVersion.Name = "_lblSqlVersion";
            _lblSqlVersion.Size = new Size(60, 13);
            _lblSqlVersion.TabIndex = 24;
            _lblSqlVersion.Text = "SQL Server:";
            // 
            // _panelFreeLicense
            // 
            _panelFreeLicense.Controls.Add(_txtLicensee);
            _panelFreeLicense.Controls.Add(_lblLicensee);
            _panelFreeLicense.Location = new Point(140, 61);
            _panelFreeLicense.Name = "_panelFreeLicense";
            _panelFreeLicense.Size = new Size(304, 26);
            _panelFreeLicense.TabIndex = 2;
            // 
            // _panelClearLicense
            // 
            _panelClearLicense.Controls.Add(_lblLicenseVersionLabel);
            _panelClearLicense.Controls.Add(_lblLicenseExp);
            _panelClearLicense.Controls.Add(_lblLicenseVersion);
            _panelClearLicense.Controls.Add(_lblLicenseExpLabel);
            _panelClearLicense.Controls.Add(_btnDownloadTrial);
            _panelClearLicense.Controls.Add(_btnRemoveLicense);
            _panelClearLicense.Controls.Add(_btnCancel);
            _panelClearLicense.Location = new Point(140, 91);
            _panelClearLicense.Name = "_panelClearLicense";
            _panelClearLicense.Size = new Size(304, 64);
            _panelClearLicense.TabIndex = 26;
            _panelClearLicense.Visible = false;
            // 
            // _lblLicenseVersion
            // 
            _lblLicenseVersion.BorderStyle = BorderStyle.FixedSingle;
            _lblLicenseVersion.Location = new Point(50, 2);
            _lblLicenseVersion.Name = "_lblLicenseVersion";
            _lblLicenseVersion.Size = new Size(92, 22);
            _lblLicenseVersion.TabIndex = 11;
            // 
            // _lblStatus
            // 
            _lblStatus.AutoSize = true;
            _lblStatus.Font = new Font("Tahoma", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 204);
            _lblStatus.Location = new Point(138, 175);
            _lblStatus.Name = "_lblStatus";
            _lblStatus.Size = new Size(49, 13);
            _lblStatus.TabIndex = 27;
            _lblStatus.Text = "Ready.";
            // 
            // LicenseDlg
            // 
            AutoScaleMode = AutoScaleMode.None;
            CancelButton = _btnCancel;
            ClientSize = new Size(456, 204);
            Controls.Add(_panelClearLicense);
            Controls.Add(_cbSqlVersion);
            Controls.Add(_lblSqlVersion);
            Controls.Add(_lblProductVersion);
            Controls.Add(_lblProductVersionLabel);
            Controls.Add(_cbProduct);
            Controls.Add(_lblProduct);
            Controls.Add(_panelPaidLicense);
            Controls.Add(_panelFreeLicense);
            Controls.Add(_panelLicense);
            Controls.Add(_txtEncounteredErrors);
            Controls.Add(_picSpinny);
            Controls.Add(_txtMachineId);
            Controls.Add(_lblMachineId);
            Controls.Add(_lblSeparator);
            Controls.Add(_picLicense);
            Controls.Add(_lblStatus);
            Controls.Add(_btnHelp);
            Font = new Font("Tahoma", 8.25f, FontStyle.Regular, GraphicsUnit.Point, 0);
            FormBorderStyle = FormBorderStyle.FixedDialog;
            Icon = (Icon)resources.GetObject("$this.Icon");
            MaximizeBox = false;
            MinimizeBox = false;
            Name = "LicenseDlg";
            StartPosition = FormStartPosition.CenterScreen;
            Text = "License";
            Shown += LicenseDlg_Shown;
            _panelLicense.ResumeLayout(false);
            _panelLicense.PerformLayout();
            _panelPaidLicense.ResumeLayout(false);
            _panelPaidLicense.PerformLayout();
            ((ISupportInitialize)_picSpinny).EndInit();
            ((ISupportInitialize)_picLicense).EndInit();
            _panelFreeLicense.ResumeLayout(false);
            _panelFreeLicense.PerformLayout();
            _panelClearLicense.ResumeLayout(false);
            _panelClearLicense.PerformLayout();
            ResumeLayout(false);
            PerformLayout();
        }

        private void _txtMachineId_TextChanged(object sender, EventArgs e)
        {
            // An online request needs a machine id, so the button stays disabled while the id box
            // is empty.
            _btnSaveLicense.Enabled = !string.IsNullOrEmpty(_txtMachineId.Text);
        }

        /// <summary>
        /// Displays the activation panel
        /// </summary>
        private void ShowLicenseDialog()
        {
            // Called through Invoke when no license was loaded; shows the request/load panel and
            // lets a licensee name be typed.
            _panelLicense.Visible = true;
            _txtLicensee.ReadOnly = false;
        }
    }
}
